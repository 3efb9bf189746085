// The client side of WebPartZone: new WebPartZone(zone, cols, config, configUrl) lays the zone's parts (div[_caption])
// out in cols columns as its config says (JSON: per column, its parts {caption, visible}), each with a title bar that,
// with its button (WebPart.ToggleButton's images), folds or unfolds it; a change is saved by posting the config to configUrl
// (WebPartConfigHandler.aspx, form field c).
var WebPart = {
    ToggleButton: { Img_Min: '', Img_Max: '', Img_Min_Highlight: '', Img_Max_Highlight: '' }
};

function WebPartZone(zone, cols, config, configUrl) {
    var self = this;
    this.zone = zone;
    this.configUrl = configUrl;
    this.config = JSON.parse(config);
    var parts = {};
    Array.prototype.forEach.call(zone.querySelectorAll('div[_caption]'), function (part) {
        parts[part.getAttribute('_caption')] = part;
    });
    var table = document.createElement('table');
    table.width = '100%';
    var row = table.insertRow(-1);
    this.config.forEach(function (column) {
        var cell = row.insertCell(-1);
        cell.vAlign = 'top';
        cell.style.width = (100 / cols) + '%';
        column.forEach(function (rec) {
            var part = parts[rec.caption];
            if (part) cell.appendChild(self.decorate(part, rec));
        });
    });
    zone.appendChild(table);
}

WebPartZone.prototype.decorate = function (part, rec) {
    var self = this;
    part.className = 'WebPart';
    var titleRow = part.querySelector('table tr');
    var title = titleRow.insertCell(-1);
    title.className = 'WebPart_Title';
    title.textContent = rec.caption;
    var button = document.createElement('img');
    var body = part.children[1];
    var show = function () {
        body.style.display = rec.visible ? '' : 'none';
        button.src = rec.visible ? WebPart.ToggleButton.Img_Min : WebPart.ToggleButton.Img_Max;
    };
    // The title bar, with its button, folds and unfolds the part.
    title.style.cursor = 'pointer';
    title.addEventListener('click', function () {
        rec.visible = !rec.visible;
        show();
        self.save();
    });
    title.appendChild(button);
    show();
    return part;
};

WebPartZone.prototype.save = function () {
    var request = new XMLHttpRequest();
    request.open('POST', this.configUrl, true);
    request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    request.send('c=' + encodeURIComponent(JSON.stringify(this.config)));
};
