/*
 * A read-only text box that opens a WebSocket to a local port when the page loads and writes each
 * received message into itself. OnPreRender fills a jQuery template with the port, the client ID
 * and the bindings from GenClientEventsScript, then registers it once per control ID. Triggering
 * change after each message lets change handlers react to the new value.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using Forks.Utils;
using Forks.Utils.TypeDescs;

namespace FendaVan.WebControls2
{
    public class DFWebSocketInput: DFTextBox
    {
        public DFWebSocketInput(int port)
        {
            mPort = port;
            // Users cannot type here; the value comes only from socket messages.
            this.Attributes["readonly"] = "readonly";
        }
        private int mPort;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The try/catch swallows client errors, such as a failed WebSocket construction, and
            // leaves a plain read-only box.
            string template = @"

$(function(){
  try{
  var ws = $(new WebSocket('WS://127.0.0.1:{Port}'));
  var input = $('#{ClientID}');
  {ClientEventsScript}
  }catch(e){ }
});
";
            template = template.Replace("{Port}", mPort.ToString()).Replace("{ClientEventsScript}",
                GenClientEventsScript()).Replace("{ClientID}", this.ClientID);
            // Keying the block on ClientID plus "_init" lets several inputs on one page each
            // register their own script.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "_init", template,true);
          
        }

        private string GenClientEventsScript()
        {
            var ret = new StringBuilder();
            // The colours show connection state: black with green text while open, cleared on
            // close.
            ret.AppendLine(@"ws.bind('open',function(){
          input.css('background','black');
          input.css('color','green');
      });");

            ret.AppendLine(@"ws.bind('close',function(){
          input.css('background','');
          input.css('color','');
      });");

            ret.AppendLine(@"ws.bind('open',function(){console.log('websocket open');});");
            ret.AppendLine(@"ws.bind('close',function(){console.log('websocket close');});");

            ret.AppendLine(@"ws.bind('message',function(e){console.log(e.originalEvent.data);});");

            // Setting the value and then triggering change makes each message behave like user
            // input for any change handlers.
            ret.AppendLine(@"
  ws.bind('message',function(e){
    var message = e.originalEvent.data;
    input.val(message);
    input.trigger('change');
  });");

            return ret.ToString();
        }
    }
}
