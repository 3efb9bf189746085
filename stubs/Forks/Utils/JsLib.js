// The Forks script library (JsLibContext.RegisterJsLibScripts): windows and messages between them. ShowDialog opens a
// page as a modal dialog and gives what it returns; OpenFullScreen and OpenUrlInTopTabOrFullScreen open a page;
// registerDoPostMessage and registerDoCometMessage call a handler for the messages another window posts to this one.
//
// Browsers without modal dialogs: the dialog opens in a window of that size (named __ShowDialog, with its
// dialogArguments) and the call gives null at once; when the dialog closes with a window.returnValue, the element whose
// click made the call is clicked again, and that second call gives the dialog's answer.
function ShowDialog(url, args, width, height) {
    if (window.showModalDialog)
        return window.showModalDialog(url, args, 'dialogWidth:' + (width || 600) + 'px;dialogHeight:' + (height || 400) + 'px');
    var answer = ShowDialog.answer;
    ShowDialog.answer = undefined;
    if (answer !== undefined) return answer;
    var dialog = window.open(url, '__ShowDialog', 'width=' + (width || 600) + ',height=' + (height || 400));
    if (dialog) dialog.dialogArguments = args;
    ShowDialog.source = (window.event && window.event.currentTarget) || document.activeElement;
    return null;
}

ShowDialog.answered = function (value) {
    ShowDialog.answer = value;
    var source = ShowDialog.source;
    setTimeout(function () {
        if (source && source.click) source.click();
        else ShowDialog.answer = undefined;
    }, 0);
};

window.addEventListener('pagehide', function () {
    if (window.name === '__ShowDialog' && window.returnValue !== undefined && window.opener && window.opener.ShowDialog)
        window.opener.ShowDialog.answered(window.returnValue);
});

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
