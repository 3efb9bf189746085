// The client side of OutlookBar: OB_switchTo(panel) (a click on an OutlookPanelTitle) opens that panel and closes the
// bar's others (the classes OB_Panel and OB_PanelHidden of OutlookPanel, styled in outlookbar.css).
function OB_switchTo(panel) {
    var bar = panel.closest('.OB_OutlookBar');
    Array.prototype.forEach.call(bar.querySelectorAll('.OB_Panel'), function (other) {
        other.className = 'OB_PanelHidden';
    });
    panel.className = 'OB_Panel';
}
