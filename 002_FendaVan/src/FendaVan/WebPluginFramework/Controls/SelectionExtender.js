// SelectionExtender (RoleManage): a click on a title checks all the check boxes of its panel, or clears them all when
// they are all checked already.
function SelectionExtender(title, panel) {
    if (typeof panel === 'string') panel = document.getElementById(panel);
    if (!title || !panel) return;
    title.style.cursor = 'pointer';
    title.addEventListener('click', function () {
        var boxes = Array.prototype.filter.call(panel.querySelectorAll('input[type=checkbox]'), function (b) { return !b.disabled; });
        var check = boxes.some(function (b) { return !b.checked; });
        boxes.forEach(function (b) {
            if (b.checked !== check) b.click();
        });
    });
}
