// The date inputs (DateInput.GenScript: new DateInput(input) for each input.DateInput): a click opens the calendar of
// DateDialog.htm in the page's shared frame #__dateInput (AspUtil.RegisterDateInput) under the input; the day chosen
// there is written in the form the server reads (yyyy-M-d). The input still takes a typed date.
function DateInput(input) {
    if (!input || input.dateInput) return;
    var dateInput = this;
    this.input = input;
    input.dateInput = this;
    input.addEventListener('click', function () { DateInput.open(dateInput); });
    input.addEventListener('keydown', function (e) { if (e.keyCode === 27 || e.keyCode === 9) DateInput.close(); });
}

DateInput.current = null;

DateInput.frame = function () {
    return document.getElementById('__dateInput');
};

DateInput.open = function (dateInput) {
    var frame = DateInput.frame();
    if (!frame || dateInput.input.readOnly || dateInput.input.disabled) return;
    var rect = dateInput.input.getBoundingClientRect();
    frame.style.left = (rect.left + window.pageXOffset) + 'px';
    frame.style.top = (rect.bottom + window.pageYOffset) + 'px';
    frame.style.display = 'block';
    DateInput.current = dateInput;
    var show = function () { frame.contentWindow.showMonth(DateInput.parse(dateInput.input.value) || new Date()); };
    if (frame.contentWindow.showMonth) show();
    else frame.addEventListener('load', show, { once: true });
};

DateInput.close = function () {
    var frame = DateInput.frame();
    if (frame) frame.style.display = 'none';
    DateInput.current = null;
};

// Called by the calendar: a day (month 1-12), or null to clear the input.
DateInput.pick = function (year, month, day) {
    var input = DateInput.current && DateInput.current.input;
    DateInput.close();
    if (!input) return;
    input.value = year ? year + '-' + month + '-' + day : '';
    input.dispatchEvent(new Event('change', { bubbles: true }));
};

// "2024-3-5", "2024/03/05" or "20240305".
DateInput.parse = function (text) {
    var m = /^\s*(\d{4})[-\/.]?(\d{1,2})[-\/.]?(\d{1,2})/.exec(text || '');
    return m ? new Date(+m[1], +m[2] - 1, +m[3]) : null;
};

document.addEventListener('mousedown', function (e) {
    if (DateInput.current && e.target !== DateInput.current.input) DateInput.close();
});
