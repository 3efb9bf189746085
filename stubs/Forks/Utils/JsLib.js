// The Forks script library (JsLibContext.RegisterJsLibScripts): windows and messages between them. ShowDialog opens a
// page as a modal dialog and gives what it returns; OpenFullScreen and OpenUrlInTopTabOrFullScreen open a page;
// registerDoPostMessage and registerDoCometMessage call a handler for the messages another window posts to this one.

// Without Internet Explorer's modal dialog (showModalDialog), ShowDialog(url, args, width, height) opens url in a frame
// over the page and gives back null at once, so the click that called it does nothing yet. The dialog's window gets
// args as its dialogArguments; when it closes with a returnValue (window.close(), or posting 'returnValue1' as
// EditDialog does), the element that was clicked is clicked again, and this time ShowDialog gives back that value.
function ShowDialog(url, args, width, height) {
    if (window.showModalDialog)
        return window.showModalDialog(url, args, 'dialogWidth:' + (width || 600) + 'px;dialogHeight:' + (height || 400) + 'px');
    if (ShowDialog.answer !== undefined) {
        var answer = ShowDialog.answer;
        ShowDialog.answer = undefined;
        return answer;
    }
    var clicked = window.event && window.event.target;
    var cover = document.createElement('div');
    cover.style.cssText = 'position:fixed;left:0;top:0;right:0;bottom:0;z-index:2000;background:rgba(0,0,0,0.3);display:flex;align-items:center;justify-content:center';
    var frame = document.createElement('iframe');
    frame.style.cssText = 'background:#fff;border:1px solid #7d96b8;max-width:95vw;max-height:95vh';
    frame.style.width = (width || 600) + 'px';
    frame.style.height = (height || 400) + 'px';
    frame.dialogArguments = args;
    var onMessage = function (e) {
        if (e.source === frame.contentWindow && e.data === 'returnValue1') frame.dialogClose(1);
    };
    frame.dialogClose = function (value) {
        if (!cover.parentNode) return;
        window.removeEventListener('message', onMessage);
        cover.parentNode.removeChild(cover);
        if (value !== undefined && value !== null && clicked) {
            ShowDialog.answer = value;
            clicked.click();
        }
    };
    window.addEventListener('message', onMessage);
    frame.src = url;
    cover.appendChild(frame);
    document.body.appendChild(cover);
    return null;
}

// In a dialog that ShowDialog opened in a frame: the dialog's arguments, and closing it gives its returnValue back.
if (window.frameElement && window.frameElement.dialogClose) {
    window.dialogArguments = window.frameElement.dialogArguments;
    window.close = function () { window.frameElement.dialogClose(window.returnValue); };
}

function OpenFullScreen(url) {
    return window.open(url, '_blank', 'left=0,top=0,width=' + screen.availWidth + ',height=' + screen.availHeight);
}

function OpenUrlInTopTabOrFullScreen(url) {
    if (top.openTab) top.openTab(url);
    else OpenFullScreen(url);
}

// Messages that another window posts ({ type: ..., ... } or its JSON), handled by their type.
function registerDoPostMessage(type, handler) {
    window.addEventListener('message', function (e) {
        var message = e.data;
        if (typeof message === 'string') {
            try { message = JSON.parse(message); } catch (err) { return; }
        }
        if (message && message.type === type) handler(message);
    });
}

// The messages of a device helper on this computer (a barcode reader), posted by its page at http://localhost:port.
function registerDoCometMessage(port, handler) {
    window.addEventListener('message', function (e) {
        if (e.origin === 'http://localhost:' + port) handler(e.data);
    });
}
