// Notifier: a short notice in the page's lower right corner that goes by itself (Notifier.show(text[, seconds])).
var Notifier = {
    show: function (text, seconds) {
        var box = document.createElement('div');
        box.textContent = text;
        box.style.cssText = 'position:fixed;right:12px;bottom:12px;z-index:2000;padding:8px 14px;background:#1a3a63;color:#fff;border-radius:4px;';
        document.body.appendChild(box);
        setTimeout(function () { box.parentNode.removeChild(box); }, (seconds || 4) * 1000);
    }
};
