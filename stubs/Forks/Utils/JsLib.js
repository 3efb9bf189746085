// JsLib.js
