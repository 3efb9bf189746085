// The dialog of a choice box that names one (ChoiceBox.DialogUrl, the span's dialogUrl): its ▼ opens that page
// (ShowDialog), whose answer "code|text" becomes the choice box's value (ChoiceBoxPopup.open, from DropList_h5.js).
var ChoiceBoxPopup = {
    open: function (dropList) {
        var answer = ShowDialog(dropList.span.getAttribute('dialogUrl'), null, 600, 450);
        if (!answer) return;
        var parts = String(answer).split('|');
        dropList.choose({ key: parts[0], value: parts.length > 1 ? parts[1] : parts[0] });
    }
};
