// The script calls of 016's small controls: hot keys (HotKey: AddHotKey, OnKeyPressed), the input box of
// InputBoxButton (WPF_InputBox), the previous and next record (NextPrevEntityAction: turnToNextPrevPage, with the
// list's _ListQuery and EntityIDService.aspx), the float popup (FloatPopupSpan) and a grid cell's callback URL
// (DetailBrowseBand: openCallbackUrl).

// The application's root, from the browser context that BrowserContext.RegisterContext writes.
core.appPath = function () {
    var context = window.browserContext || { SubSystem: 'MainSystem', MainSystemRootUrl: '/' };
    return context.SubSystem === 'MainSystem' ? context.MainSystemRootUrl : context.MainSystemRootUrl + 'O/' + context.SubSystem + '/';
};

// Hot keys: the key code with the modifier bits of KeyModify (Shift 0x10000, Ctrl 0x20000, Alt 0x40000).
var HotKeys = {};

function AddHotKey(key, script) {
    HotKeys[key] = script;
}

function OnKeyPressed(e) {
    e = e || window.event;
    var key = e.keyCode | (e.shiftKey ? 0x10000 : 0) | (e.ctrlKey ? 0x20000 : 0) | (e.altKey ? 0x40000 : 0);
    if (!HotKeys[key]) return;
    e.preventDefault();
    new Function(HotKeys[key])();
}

function WPF_InputBox(prompt, defaultValue) {
    return window.prompt(prompt, defaultValue || '');
}

function turnToNextPrevPage(isNext, entityID) {
    var list = window.opener || (window.parent !== window ? window.parent : null);
    var query = list && list._ListQuery;
    if (!query || !entityID) {
        alert(isNext ? '没有后单' : '没有前单');
        return;
    }
    var request = new XMLHttpRequest();
    request.open('POST', core.appPath() + 'EntityIDService.aspx', false);
    request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    request.send('q=' + query + '&d=' + (isNext ? 'n' : 'p') + '&id=' + encodeURIComponent(entityID));
    var id = request.responseText;
    if (!id || id === 'undefined') {
        alert(isNext ? '已经是最后一单' : '已经是第一单');
        return;
    }
    var url = location.href.replace(/([?&])ID=[^&]*/i, '$1ID=' + encodeURIComponent(id));
    location.href = url === location.href ? url + (url.indexOf('?') < 0 ? '?' : '&') + 'ID=' + id : url;
}

// FloatPopupSpan: its panel shows beside it while the mouse is over the span or the panel.
var FloatPopup_Timers = {};

function FloatPopup_Init(popupID, spanID) {
    var popup = $ID(popupID);
    popup.classList.add('FloatPopup');
    popup.floatPopupOwner = $ID(spanID);
}

function FloatPopup_onmouseover(popupID) {
    clearTimeout(FloatPopup_Timers[popupID]);
    var popup = $ID(popupID);
    var rect = popup.floatPopupOwner.getBoundingClientRect();
    popup.style.left = (rect.left + window.pageXOffset) + 'px';
    popup.style.top = (rect.bottom + window.pageYOffset) + 'px';
    popup.style.display = 'block';
}

function FloatPopup_onmouseout(popupID) {
    FloatPopup_Timers[popupID] = setTimeout(function () { $ID(popupID).style.display = 'none'; }, 300);
}

// The answer of a grid cell's callback is the URL of the page to open.
function openCallbackUrl(url) {
    if (url) OpenFullScreen(url);
}
