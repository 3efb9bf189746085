// SelectionExtender.js
