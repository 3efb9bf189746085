// The client side of the data grids (DFGridBase.GenScript): var g = new UI.DFDataGrid(table); its columns' sums
// (SumRow), hidden columns, tabs of columns (Tab, tabZone.endAddTabs) or update(). The rows and their inputs come from
// the server and post back with the form; here a row is selected by a click or the arrow keys, Enter runs the grid's
// onEnterPressed, a double click opens the grid's DetailPage for the row, each row gets its fields (the table's
// ExtFuncs: row.dfContainer), and a row whose page removed its object goes (RemoveLastOpenerRow).
UI.DFDataGrid = function (table) {
    var grid = this;
    this.front = table;
    this.mItemBeginIndex = parseInt(table.getAttribute('ItemBeginIndex'), 10) || 0;
    this.mItemEndIndex = parseInt(table.getAttribute('ItemEndIndex'), 10) || table.rows.length;
    this.columns = [];
    var count = parseInt(table.getAttribute('cols'), 10) || 0;
    for (var i = 0; i < count; i++) this.columns.push(new UI.DFDataGrid.Column(this, i));
    core.evalAttribute(table, 'ExtFuncs', this);
    table.dfDataGrid = this;
    table.addEventListener('click', function (e) {
        var row = e.target.closest('tr');
        if (!row || row.closest('table') !== table) return;
        grid.select(row.rowIndex);
        if (row === grid.selectedRow) UI.DFDataGrid.LastOpenerRow = row;
    });
    // The detail page gets the row's rowID as ID, in DetailPageTarget or a new window.
    table.addEventListener('dblclick', function (e) {
        var row = e.target.closest('tr'), page = table.getAttribute('DetailPage');
        if (!page || !row || row.closest('table') !== table || !row.hasAttribute('rowID')) return;
        window.open(page + (page.indexOf('?') < 0 ? '?' : '&') + 'ID=' + encodeURIComponent(row.getAttribute('rowID')), table.getAttribute('DetailPageTarget') || '_blank');
    });
    table.addEventListener('keydown', function (e) { grid.keyDown(e); });
    // DefaultSelectedRow: "first", "last" or a row's index among the items.
    var selected = table.getAttribute('DefaultSelectedRow');
    var index = selected === 'first' ? 0 : selected === 'last' ? this.mItemEndIndex - this.mItemBeginIndex - 1 : parseInt(selected, 10);
    if (index >= 0) this.select(this.mItemBeginIndex + index);
};

UI.DFDataGrid.prototype.itemRows = function () {
    return Array.prototype.slice.call(this.front.rows, this.mItemBeginIndex, this.mItemEndIndex);
};

UI.DFDataGrid.prototype.select = function (rowIndex) {
    if (rowIndex < this.mItemBeginIndex || rowIndex >= this.mItemEndIndex) return;
    if (this.selectedRow) this.selectedRow.classList.remove('dfDataGrid_Selected');
    this.selectedRow = this.front.rows[rowIndex];
    this.selectedRow.classList.add('dfDataGrid_Selected');
};

UI.DFDataGrid.prototype.keyDown = function (e) {
    var index = this.selectedRow ? this.selectedRow.rowIndex : this.mItemBeginIndex - 1;
    if (e.keyCode === 38 || e.keyCode === 40) {
        this.select(index + (e.keyCode === 38 ? -1 : 1));
        e.preventDefault();
    } else if (e.keyCode === 13 && !this.front.getAttribute('DisableEnterHotKey')) {
        if (this.front.getAttribute('NextRowOnEnter')) this.select(index + 1);
        else core.evalAttribute(this.front, 'onEnterPressed');
    }
};

// Shows each column's sum and hides the hard-hidden columns.
UI.DFDataGrid.prototype.update = function () {
    if (this.sumRow) this.sumRow.update();
    this.columns.forEach(function (column) { column.show(!column.hardHidden && !column.tabHidden); });
};

UI.DFDataGrid.Column = function (grid, index) {
    this.grid = grid;
    this.index = index;
    this.sum = null;
    this.hardHidden = false;
    this.tabHidden = false;
};

UI.DFDataGrid.Column.prototype.setHardHidden = function () {
    this.hardHidden = true;
};

UI.DFDataGrid.Column.prototype.show = function (visible) {
    var index = this.index;
    Array.prototype.forEach.call(this.grid.front.rows, function (row) {
        var cell = row.cells[index];
        if (cell && row.cells.length === this.grid.columns.length) cell.style.display = visible ? '' : 'none';
    }, this);
};

// The grid's sum row (SumBand's tr.sum, or a new one after the items) shows the columns' sums (column.sum, given by the
// server).
UI.DFDataGrid.SumRow = function (grid) {
    grid.sumRow = this;
    this.grid = grid;
    this.row = grid.front.querySelector('tr.sum') || grid.front.insertRow(grid.mItemEndIndex);
    this.row.classList.add('dfDataGrid_SumRow');
    while (this.row.cells.length < grid.columns.length) this.row.insertCell(-1);
    this.row.cells[0].textContent = '合计';
};

UI.DFDataGrid.SumRow.prototype.update = function () {
    for (var i = 0; i < this.grid.columns.length; i++) {
        var sum = this.grid.columns[i].sum;
        if (sum !== null && sum !== undefined) this.row.cells[i].textContent = sum;
    }
};

// A tab above the grid that shows the given columns only (the others of the tabs are hidden).
UI.DFDataGrid.Tab = function (grid, caption, columnIndexes) {
    var zone = grid.tabZone || (grid.tabZone = new UI.DFDataGrid.TabZone(grid));
    this.zone = zone;
    this.columnIndexes = columnIndexes;
    this.button = document.createElement('span');
    this.button.className = 'dfDataGrid_Tab';
    this.button.textContent = caption;
    var tab = this;
    this.button.addEventListener('click', function () { zone.activate(tab); });
    zone.element.appendChild(this.button);
    zone.tabs.push(this);
};

UI.DFDataGrid.TabZone = function (grid) {
    this.grid = grid;
    this.tabs = [];
    this.element = document.createElement('div');
    this.element.className = 'dfDataGrid_Tabs';
    grid.front.parentNode.insertBefore(this.element, grid.front);
};

UI.DFDataGrid.TabZone.prototype.activate = function (active) {
    var inTabs = {};
    this.tabs.forEach(function (tab) {
        tab.button.classList.toggle('dfDataGrid_ActiveTab', tab === active);
        tab.columnIndexes.forEach(function (i) { inTabs[i] = true; });
    });
    this.grid.columns.forEach(function (column) {
        column.tabHidden = inTabs[column.index] && active.columnIndexes.indexOf(column.index) < 0;
    });
    this.grid.update();
};

UI.DFDataGrid.TabZone.prototype.endAddTabs = function () {
    if (this.tabs.length) this.activate(this.tabs[0]);
};

// The row whose link opened the page that has just removed its object (AspUtil.RegisterDmoRemovedMessageReceiver).
UI.DFDataGrid.RemoveLastOpenerRow = function (id) {
    var row = UI.DFDataGrid.LastOpenerRow;
    if (row && row.parentNode) row.parentNode.removeChild(row);
    UI.DFDataGrid.LastOpenerRow = null;
};

// The header's check box of a multi-selection column: checks or clears that column's boxes in every row.
function DFDataGrid_SelectAll(checkBox) {
    var cell = checkBox.closest('td,th');
    var table = cell.closest('table');
    var index = cell.cellIndex;
    Array.prototype.forEach.call(table.rows, function (row) {
        var box = row.cells[index] && row.cells[index].querySelector('input[type=checkbox]');
        if (box && box !== checkBox && !box.disabled) box.checked = checkBox.checked;
    });
}
