// SetTableMoveFocusByArrowKey(table) (AspUtil.RegisTableMoveFocusByArrowKey): the arrow keys move the focus between
// the inputs of a table's cells, up and down within a column, left and right within a row.
function SetTableMoveFocusByArrowKey(table) {
    if (!table) return;
    table.addEventListener('keydown', function (e) {
        var moves = { 37: [0, -1], 38: [-1, 0], 39: [0, 1], 40: [1, 0] };
        var move = moves[e.keyCode];
        var cell = e.target.closest('td,th');
        if (!move || !cell || e.target.tagName !== 'INPUT') return;
        var row = cell.parentNode.rowIndex + move[0], col = cell.cellIndex + move[1];
        while (row >= 0 && row < table.rows.length && col >= 0 && col < table.rows[row].cells.length) {
            var input = table.rows[row].cells[col].querySelector('input:not([type=hidden]),select,textarea');
            if (input) {
                input.focus();
                if (input.select) input.select();
                e.preventDefault();
                return;
            }
            row += move[0];
            col += move[1];
        }
    });
}
