// SWFUpload, the file upload of SWFUpload.cs, which runs in its Flash movie (swfupload.swf, a blank placeholder: only
// Flash runs it): new SWFUpload(settings) puts the movie in place of the settings' button_placeholder_id; the
// constants are those that the settings' handlers use.
function SWFUpload(settings) {
    this.settings = settings;
    var placeholder = document.getElementById(settings.button_placeholder_id);
    if (!placeholder) return;
    var movie = document.createElement('object');
    movie.type = 'application/x-shockwave-flash';
    movie.data = settings.flash_url;
    movie.width = settings.button_width;
    movie.height = settings.button_height;
    placeholder.parentNode.replaceChild(movie, placeholder);
}

SWFUpload.prototype.startUpload = function () { };

SWFUpload.BUTTON_ACTION = { SELECT_FILE: -100, SELECT_FILES: -110, START_UPLOAD: -120 };
SWFUpload.QUEUE_ERROR = { QUEUE_LIMIT_EXCEEDED: -100, FILE_EXCEEDS_SIZE_LIMIT: -110, ZERO_BYTE_FILE: -120, INVALID_FILETYPE: -130 };
