// WebSocket with jQuery events: $.websocket(url, { open: fn, message: fn, close: fn }) gives the socket wrapped by jQuery,
// whose bind, send and close the barcode inputs use (DFWebSocketInput, AspUtil.SendWebsocketMessage).
(function ($) {
    $.websocket = function (url, events) {
        var socket = new WebSocket(url);
        var ws = $(socket);
        $.each(events || {}, function (name, handler) { ws.bind(name, handler); });
        ws.send = function (data) { socket.send(data); };
        ws.close = function () { socket.close(); };
        return ws;
    };
})(jQuery);
