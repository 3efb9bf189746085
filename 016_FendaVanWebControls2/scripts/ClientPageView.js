// The client side of ClientTab: panels switched by their pager cells without a post. The server sets
// ClientPageView_ClientTabs (the panels), ClientPageView_CurrentPanel, ClientPageView_CurrentPager and
// ClientPageView_TabIndexField (the hidden field that posts the active tab's index).
var ClientPageView_ClientTabs = [];
var ClientPageView_CurrentPanel = null;
var ClientPageView_CurrentPager = null;
var ClientPageView_TabIndexField = null;

// A panel shows with the class ClientPageView_Tab, hides with ClientPageView_Tab_DisplyNone (ClientTab.Render).
function ClientPageView_SwitchToPanel(pager, panel) {
    if (ClientPageView_CurrentPanel) ClientPageView_CurrentPanel.className = 'ClientPageView_Tab_DisplyNone';
    if (ClientPageView_CurrentPager) ClientPageView_CurrentPager.className = 'ClientPageView_Normal';
    panel.className = 'ClientPageView_Tab';
    pager.className = 'ClientPageView_Selected';
    ClientPageView_CurrentPanel = panel;
    ClientPageView_CurrentPager = pager;
    var field = document.getElementsByName(ClientPageView_TabIndexField)[0];
    if (field) field.value = ClientPageView_ClientTabs.indexOf(panel);
}

// With the tabs at the bottom, the current panel fills the window above them.
function ClientPageView_BodyResize() {
    if (!ClientPageView_CurrentPanel) return;
    var pager = document.querySelector('.ClientPageView_Pager');
    var top = ClientPageView_CurrentPanel.getBoundingClientRect().top;
    var height = window.innerHeight - top - (pager ? pager.offsetHeight : 0) - 4;
    ClientPageView_ClientTabs.forEach(function (panel) {
        if (panel) panel.style.height = Math.max(height, 0) + 'px';
    });
}
