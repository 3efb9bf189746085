/*
 * Renders a read-only text box whose value comes from a local listener rather than from typing. On
 * page load, script adds a hidden iframe that points at the local machine on the configured port,
 * then registers a callback for that port through registerDoCometMessage. The callback ignores
 * 'ping'. On 'open' and 'close' it turns the box's green-on-black styling on or off, and for any
 * other message it writes the message as the value and fires the change event.
 */
using System;
using System.Text;
using Forks.Utils;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// Comet方式采集条码输入源给定的控件
    /// </summary>
    public class DFCometInput : DFTextBox
    {
        private int mPort;
        /// <summary>
        /// 带一个端口号的构造
        /// </summary>
        /// <param name="port"></param>
        public DFCometInput(int port)
        {
            mPort = port;
            // The readonly attribute stops a scanner's keystrokes from landing in the box.
            // TSTextBox also checks this attribute, so no touch keyboard hook is added.
            Attributes["readonly"] = "readonly";//为了防止扫枪直接输入文本
        }

        #region 重载

        /// <summary>
        /// OnPreRender
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string script = @"

$(function(){
    var ifrDiv = document.createElement(""div"");
    document.body.appendChild(ifrDiv);
    ifrDiv.innerHTML = ""<iframe style='display:none' src='http://localhost:{Port}'></iframe>"";
  var input = $('#{ClientID}');
  {ClientEventsScript}
});
";
            // {Port} is replaced before the events script is spliced in, so GenClientEventsScript
            // has to substitute the port in its own text.
            script = script
                .Replace("{Port}", mPort.ToString())
                .Replace("{ClientEventsScript}", GenClientEventsScript())
                .Replace("{ClientID}", ClientID);

            // Keying the block on ClientID gives each instance its own init script, registered
            // once per page.
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), ClientID+"_init", script, true);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// 生成客户端脚本
        /// </summary>
        /// <returns></returns>
        private string  GenClientEventsScript()
        {
            StringBuilder sb = new StringBuilder(
@"
        registerDoCometMessage({Port},function(message){
          if(message == 'ping'){
          }
          else if(message == 'open'){
            input.css('background','black');
            input.css('color','#00fe00');            
          }else if(message == 'close'){
            input.css('background','');
            input.css('color','');
          }else{
            input.val(message);
            input.trigger('change');
          }
        });");
            // For example, port 9000 produces registerDoCometMessage(9000, ...).
            sb.Replace("{Port}", mPort.ToString());
            return sb.ToString();
        }


        #endregion

    }
}
