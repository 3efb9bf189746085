// The browser layer of 016's scripts for browsers other than Internet Explorer (AspUtil.RegisterHALScript): events by
// their IE names ("onclick") and a notice to the server that needs no answer.
var hal = {
    attachEvent: function (element, name, handler) {
        element.addEventListener(name.replace(/^on/, ''), handler, false);
    },
    detachEvent: function (element, name, handler) {
        element.removeEventListener(name.replace(/^on/, ''), handler, false);
    },
    // The element that an event happened on, and the key it carries.
    srcElement: function (e) { return e.target; },
    keyCode: function (e) { return e.keyCode || e.which; },
    cancel: function (e) { e.preventDefault(); e.stopPropagation(); return false; }
};

// Calls the URL without waiting for its answer, even while the page unloads (ServerPage: its view state is dropped).
function addNotify(url) {
    if (navigator.sendBeacon && navigator.sendBeacon(url)) return;
    new Image().src = url;
}
