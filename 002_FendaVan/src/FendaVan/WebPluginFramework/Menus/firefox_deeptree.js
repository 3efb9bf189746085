// The menu tree of DeepTreeView for browsers other than Internet Explorer: the div's TopXmlSrc gives the top level
// (DeepTreeMenuSrc.aspx), its XslSrc the stylesheet that turns a level into a list. A folder opens and closes on a
// click and loads its children from its NodeXmlSrc the first time; a page opens in the div's Target unless its node
// names one; the star beside a page adds it to the user's favourites (AddFavoriteMenu.aspx).
function firefox_deeptree(element) {
    var tree = this;
    this.element = element;
    this.favoriteUrl = element.getAttribute('TopXmlSrc').replace(/DeepTreeMenuSrc\.aspx.*$/, 'AddFavoriteMenu.aspx');
    this.stylesheet = fetch(element.getAttribute('XslSrc'), { credentials: 'same-origin' })
        .then(function (r) { return r.text(); })
        .then(function (text) {
            var processor = new XSLTProcessor();
            processor.importStylesheet(new DOMParser().parseFromString(text, 'application/xml'));
            return processor;
        });
    this.load(element, element.getAttribute('TopXmlSrc'));
    element.addEventListener('click', function (e) { tree.click(e); }, false);
}

// Loads the level at url into the container, after what it holds.
firefox_deeptree.prototype.load = function (container, url) {
    var tree = this;
    return Promise.all([this.stylesheet, fetch(url, { credentials: 'same-origin' }).then(function (r) { return r.text(); })])
        .then(function (loaded) {
            var xml = new DOMParser().parseFromString(loaded[1], 'application/xml');
            var level = loaded[0].transformToFragment(xml, document);
            var target = tree.element.getAttribute('Target');
            Array.prototype.forEach.call(level.querySelectorAll('a.deeptree-link'), function (a) {
                if (!a.getAttribute('target') && target) a.setAttribute('target', target);
            });
            container.appendChild(level);
        });
};

firefox_deeptree.prototype.click = function (e) {
    var node = e.target.closest('li');
    if (!node) return;
    if (e.target.classList.contains('deeptree-favorite')) {
        e.preventDefault();
        this.addFavorite(node, e.target);
    } else if (node.classList.contains('deeptree-folder') && e.target.classList.contains('deeptree-title')) {
        if (!node.getAttribute('loaded')) {
            node.setAttribute('loaded', 'true');
            this.load(node, node.getAttribute('nodexmlsrc'));
        }
        node.classList.toggle('deeptree-open');
    }
};

firefox_deeptree.prototype.addFavorite = function (node, star) {
    var link = node.querySelector('a.deeptree-link');
    var url = this.favoriteUrl + '?id=' + encodeURIComponent(node.getAttribute('hyperid'))
        + '&title=' + encodeURIComponent(link.textContent.trim()) + '&url=' + encodeURIComponent(link.href);
    fetch(url, { credentials: 'same-origin' }).then(function (r) {
        if (!r.ok) return;
        star.textContent = '★';
        star.title = '已加入收藏夹';
    });
};
