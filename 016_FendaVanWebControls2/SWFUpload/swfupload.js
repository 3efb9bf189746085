// swfupload.js
