// The client side of DFGrid (DFGrid.GenScript: new UI.DFGrid(table)): the header and the locked columns stay in view
// while the grid scrolls (WebControls.css), and a clicked data row (one with a DataIndex) is marked selected.
UI.DFGrid = function (table) {
    var grid = this;
    this.table = table;
    table.addEventListener('click', function (e) {
        var row = e.target.closest('tr[DataIndex]');
        if (!row || row.closest('table') !== table) return;
        if (grid.selectedRow) grid.selectedRow.classList.remove('DFGrid_Selected');
        grid.selectedRow = row;
        row.classList.add('DFGrid_Selected');
    });
};
