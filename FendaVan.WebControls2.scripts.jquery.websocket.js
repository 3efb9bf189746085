// jquery.websocket.js: the client side of 016's controls (FendaVan.WebControls2).
