// The menu tree of DeepTreeView for Internet Explorer, which only that browser runs (with deeptree.htc): a blank
// placeholder that names the constructor the page calls.
var UI = window.UI || {};
UI.Deeptree = function (element) { };
