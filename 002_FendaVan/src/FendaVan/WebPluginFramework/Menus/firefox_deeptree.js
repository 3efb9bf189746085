// firefox_deeptree.js
