// The menu tree of DeepTreeView for browsers other than Internet Explorer: the div's TopXmlSrc gives the top level
// (DeepTreeMenuSrc.aspx: Tree/TreeNode), each level a list. A folder opens and closes on a click and loads its
// children from its NodeXmlSrc the first time; a page opens in the div's Target unless its node
// names one; the star beside a page adds it to the user's favourites (AddFavoriteMenu.aspx).
function firefox_deeptree(element) {
    var tree = this;
    this.element = element;
    this.favoriteUrl = element.getAttribute('TopXmlSrc').replace(/DeepTreeMenuSrc\.aspx.*$/, 'AddFavoriteMenu.aspx');
    this.load(element, element.getAttribute('TopXmlSrc'));
    element.addEventListener('click', function (e) { tree.click(e); }, false);
}

// Loads the level at url into the container, after what it holds: a list of folders (their children loaded when
// opened) and pages (a link, with its icon, and the star).
firefox_deeptree.prototype.load = function (container, url) {
    var target = this.element.getAttribute('Target');
    return fetch(url, { credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(function (text) {
        var xml = new DOMParser().parseFromString(text, 'application/xml');
        var level = document.createElement('ul');
        level.className = 'deeptree-level';
        Array.prototype.forEach.call(xml.documentElement.children, function (node) {
            var item = document.createElement('li');
            item.setAttribute('hyperid', node.getAttribute('HyperID') || '');
            if (node.getAttribute('NodeXmlSrc')) {
                item.className = 'deeptree-folder';
                item.setAttribute('nodexmlsrc', node.getAttribute('NodeXmlSrc'));
                var title = item.appendChild(document.createElement('span'));
                title.className = 'deeptree-title';
                title.textContent = node.getAttribute('Title');
            } else {
                item.className = 'deeptree-page';
                var link = item.appendChild(document.createElement('a'));
                link.className = 'deeptree-link';
                link.href = node.getAttribute('Href');
                if (node.getAttribute('Target') || target) link.target = node.getAttribute('Target') || target;
                if (node.getAttribute('IconSrc')) {
                    var icon = link.appendChild(document.createElement('img'));
                    icon.className = 'deeptree-icon';
                    icon.src = node.getAttribute('IconSrc');
                    icon.alt = '';
                }
                link.appendChild(document.createTextNode(node.getAttribute('Title')));
                var star = item.appendChild(document.createElement('a'));
                star.className = 'deeptree-favorite';
                star.href = '#';
                star.title = '加入收藏夹';
                star.textContent = '☆';
            }
            level.appendChild(item);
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
