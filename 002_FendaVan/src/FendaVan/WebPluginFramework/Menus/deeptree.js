// deeptree.js
