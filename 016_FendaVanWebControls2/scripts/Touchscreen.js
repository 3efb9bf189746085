// The number pad of a touch screen (AspUtil.RegisterTouchscreen): VKeyboard.Current.SetTarget(input, pad) binds the pad,
// a click in an input (VKeyboard.OnInputClick, MemoInput) shows it under that input, and its keys (VKeyboard.VKey)
// type into the input: digits, '.', Backspace, Del, Clear, Enter (which leaves the pad and moves on).
var VKeyboard = {
    Current: {
        target: null,
        pad: null,
        SetTarget: function (input, pad) {
            if (pad) this.pad = pad;
            this.target = input;
            if (!input || !this.pad) return;
            var rect = input.getBoundingClientRect();
            this.pad.style.left = (rect.left + window.pageXOffset) + 'px';
            this.pad.style.top = (rect.bottom + window.pageYOffset) + 'px';
            this.pad.style.display = 'block';
        }
    },
    OnInputClick: function (e) {
        var input = (e || window.event || {}).target || document.activeElement;
        if (input && input.tagName === 'INPUT') VKeyboard.Current.SetTarget(input);
    },
    VKey: function (key) {
        var input = VKeyboard.Current.target;
        if (!input) return;
        if (key === 'Enter') {
            VKeyboard.Close();
            input.dispatchEvent(new Event('change', { bubbles: true }));
            return;
        }
        if (key === 'Backspace') input.value = input.value.slice(0, -1);
        else if (key === 'Del' || key === 'Clear') input.value = '';
        else input.value += key;
        input.focus();
    },
    Close: function () {
        if (VKeyboard.Current.pad) VKeyboard.Current.pad.style.display = 'none';
        VKeyboard.Current.target = null;
    }
};
