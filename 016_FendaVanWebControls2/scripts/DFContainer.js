// The client side of DFContainer (DFContainer.cs: var __x = new DFContainer(); __x.link(field, element)) and of the
// grid rows (DetailBandBase.GenClientExtFuncs: gridRowLink, DFValue): the fields of a form or a row by name, their
// values read from the linked inputs, and getQueryString for a choice box's argument (ChoiceBox.SetDFContainerParameters).
function DFValue(value) {
    this.value = value;
}

DFValue.prototype.get_value = function () {
    return this.value;
};

function DFContainer() {
    this.fields = {};
}

DFContainer.prototype.link = function (name, element) {
    this.fields[name] = element;
};

// The field shown in cell colIndex of a grid row.
DFContainer.prototype.gridRowLink = function (name, row, colIndex) {
    this.fields[name] = row.cells[colIndex];
};

DFContainer.valueOf = function (element) {
    if (!element) return null;
    if (element instanceof DFValue) return element.get_value();
    if (element.behind) return element.behind.get_value();
    if (element.type === 'checkbox') return element.checked ? 'True' : 'False';
    if (/^(INPUT|SELECT|TEXTAREA)$/.test(element.tagName)) return element.value;
    var input = element.querySelector && element.querySelector('input:not([type=hidden]),select,textarea,.dropList');
    if (input) return DFContainer.valueOf(input);
    return (element.textContent || '').trim();
};

DFContainer.prototype.get = function (name) {
    return DFContainer.valueOf(this.fields[name]);
};

// "name=value&..." of the named fields, each under its new name where renames gives one.
DFContainer.prototype.getQueryString = function (names, renames) {
    var parts = [];
    for (var i = 0; i < names.length; i++) {
        var name = (renames && renames[names[i]]) || names[i];
        parts.push(encodeURIComponent(name) + '=' + encodeURIComponent(this.get(names[i]) || ''));
    }
    return parts.join('&');
};
