// The Forks script library (JsLibContext.RegisterJsLibScripts): windows and messages between them. ShowDialog opens a
// page as a modal dialog and gives what it returns; OpenFullScreen and OpenUrlInTopTabOrFullScreen open a page;
// registerDoPostMessage and registerDoCometMessage call a handler for the messages another window posts to this one.
function ShowDialog(url, args, width, height) {
    if (window.showModalDialog)
        return window.showModalDialog(url, args, 'dialogWidth:' + (width || 600) + 'px;dialogHeight:' + (height || 400) + 'px');
    // Browsers without modal dialogs: the page opens in a window of that size, and its answer comes as a posted message.
    window.open(url, '_blank', 'width=' + (width || 600) + ',height=' + (height || 400));
    return null;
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
