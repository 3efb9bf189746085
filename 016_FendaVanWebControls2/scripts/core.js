// The core of 016's scripts: the UI namespace that the controls' scripts fill, element lookup, JSON, and the client
// states that each submit carries in the hidden field __clientStates (AspUtil.RegisterWebControlEnvironment).
var UI = window.UI || {};

function $ID(id) {
    return document.getElementById(id);
}

var core = {
    toJsonString: function (value) {
        return JSON.stringify(value === undefined ? null : value);
    },
    parseJson: function (text) {
        return text ? JSON.parse(text) : null;
    },
    // Runs a script that the server put in an attribute (postBackScript, onbeforedrop, ...) with this as given.
    evalAttribute: function (element, name, self) {
        var script = element.getAttribute(name);
        if (script) return new Function(script).call(self || element);
    }
};

// The states of the controls on the client, by name; submitted as JSON.
UI.clientStates = {
    mStates: {},
    set: function (name, state) { this.mStates[name] = state; },
    get: function () { return this.mStates; }
};
