// The drop list of ChoiceBox and MemoInput (new UI.DropList($ID(id))): the span.dropList holds the text input
// (..._ArgInput), for a choice box the hidden code (..._CodeInput) and code argument (..._Argument2Input), and the ▼
// button. Typing or the button asks the span's dataSourceUrl (ChoiceBoxDataSource.aspx, MemoInputDataSource.aspx) for
// the words (<Rows><Row key value/></Rows>) with the typed text (userArgument) and the code argument (argument, which
// the span's onbeforedrop script may set as this.codeArgument); choosing one sets the code and the text, tells hitUrl
// (DropListOnSelect.aspx) for the smart order and runs the span's postBackScript; emptying the text empties the code.
// span.behind.get_value() is the code.
UI.DropList = function (span) {
    var list = this;
    this.span = span;
    span.behind = this;
    this.text = span.querySelector('input[id$="_ArgInput"]');
    this.code = span.querySelector('input[id$="_CodeInput"]');
    var argument = span.querySelector('input[id$="_Argument2Input"]');
    this.codeArgument = argument ? argument.value : '';
    if (span.getAttribute('readonly') || !this.text) return;
    var button = Array.prototype.filter.call(span.querySelectorAll('span'), function (s) { return s.id.indexOf('$DropButton') > 0; })[0];
    if (button) button.addEventListener('click', function () {
        if (span.getAttribute('dialogUrl')) ChoiceBoxPopup.open(list);
        else { list.text.focus(); list.drop(''); }
    });
    this.text.addEventListener('input', function () {
        if (!list.text.value && list.code) list.code.value = '';
        clearTimeout(list.timer);
        list.timer = setTimeout(function () { list.drop(list.text.value); }, 200);
    });
    this.text.addEventListener('keydown', function (e) { list.keyDown(e); });
    this.text.addEventListener('blur', function () { setTimeout(function () { list.close(); }, 200); });
};

UI.DropList.prototype.get_value = function () {
    return this.code ? this.code.value : this.text.value;
};

UI.DropList.prototype.set_value = function (key, text) {
    if (this.code) this.code.value = key;
    this.text.value = text;
};

UI.DropList.prototype.drop = function (userArgument) {
    var list = this;
    var span = this.span;
    core.evalAttribute(span, 'onbeforedrop', this);
    var url = span.getAttribute('dataSourceUrl') + '&userArgument=' + encodeURIComponent(userArgument || '')
        + '&argument=' + encodeURIComponent(this.codeArgument || '');
    fetch(url, { credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(function (text) {
        var xml = new DOMParser().parseFromString(text, 'application/xml');
        var error = xml.querySelector('Error');
        if (error) {
            alert(error.textContent);
            return;
        }
        var rows = Array.prototype.map.call(xml.querySelectorAll('Row'), function (row) {
            return { key: row.getAttribute('key'), value: row.getAttribute('value') };
        });
        if (span.getAttribute('enableNull')) rows.unshift({ key: '', value: '' });
        list.show(rows);
    });
};

UI.DropList.popup = function () {
    var popup = document.getElementById('__dropListPopup');
    if (!popup) {
        popup = document.createElement('div');
        popup.id = '__dropListPopup';
        popup.className = 'dropList_Popup';
        popup.style.display = 'none';
        document.body.appendChild(popup);
    }
    return popup;
};

UI.DropList.prototype.show = function (rows) {
    var list = this;
    var popup = UI.DropList.popup();
    popup.innerHTML = '';
    rows.forEach(function (row, i) {
        var item = document.createElement('div');
        item.textContent = row.value || '\u00a0';
        item.addEventListener('mousedown', function (e) { e.preventDefault(); list.choose(row); });
        popup.appendChild(item);
    });
    this.rows = rows;
    this.current = -1;
    var rect = this.text.getBoundingClientRect();
    popup.style.left = (rect.left + window.pageXOffset) + 'px';
    popup.style.top = (rect.bottom + window.pageYOffset) + 'px';
    popup.style.display = rows.length ? 'block' : 'none';
    UI.DropList.opened = this;
};

UI.DropList.prototype.close = function () {
    if (UI.DropList.opened === this) UI.DropList.popup().style.display = 'none';
};

UI.DropList.prototype.keyDown = function (e) {
    var popup = UI.DropList.popup();
    var open = UI.DropList.opened === this && popup.style.display !== 'none';
    if (e.keyCode === 40 && !open) {
        this.drop(this.text.value);
    } else if (open && (e.keyCode === 38 || e.keyCode === 40)) {
        this.current = Math.max(0, Math.min(this.rows.length - 1, this.current + (e.keyCode === 40 ? 1 : -1)));
        Array.prototype.forEach.call(popup.children, function (item, i) {
            item.className = i === this.current ? 'dropList_Current' : '';
        }, this);
        popup.children[this.current].scrollIntoView({ block: 'nearest' });
    } else if (open && e.keyCode === 13 && this.current >= 0) {
        this.choose(this.rows[this.current]);
    } else if (e.keyCode === 27) {
        this.close();
        return;
    } else {
        return;
    }
    e.preventDefault();
};

UI.DropList.prototype.choose = function (row) {
    this.set_value(row.key, row.value);
    this.close();
    var hitUrl = this.span.getAttribute('hitUrl');
    var kind = this.span.getAttribute('dataKind');
    if (hitUrl && kind && row.key) fetch(hitUrl + '?k=' + encodeURIComponent(kind) + '&i=' + encodeURIComponent(row.key), { credentials: 'same-origin' });
    core.evalAttribute(this.span, 'postBackScript', this.span);
};
