// The browser layer of 016's scripts for Internet Explorer (AspUtil.RegisterHALScript): the same calls as
// hal_mozilla.js, on IE's own event model.
var hal = {
    attachEvent: function (element, name, handler) {
        element.attachEvent(name, handler);
    },
    detachEvent: function (element, name, handler) {
        element.detachEvent(name, handler);
    },
    srcElement: function (e) { return (e || window.event).srcElement; },
    keyCode: function (e) { return (e || window.event).keyCode; },
    cancel: function (e) { e = e || window.event; e.returnValue = false; e.cancelBubble = true; return false; }
};

function addNotify(url) {
    new Image().src = url;
}
