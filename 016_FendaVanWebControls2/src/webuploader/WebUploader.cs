/*
 * A label that serves as the pick button of the WebUploader client library. A chosen file uploads
 * at once to UploadUrl, and progress and errors are written into a span rendered after the label.
 * A successful upload posts back and raises UploadSuccess on the server. OnPreRender registers the
 * library and a startup script filled in by placeholder replacement; Render adds the state span
 * that the script looks up.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.webuploader
{
    public class WebUploader:Label,IPostBackEventHandler
    {
        public WebUploader()
        {
            // Default caption of the label that the script uses as the file picker.
            Text = "上传";
        }

        public int MaxFileSize
        {
            get
            {
                return mMaxFileSize;
            }
            set
            {
                mMaxFileSize = value;
            }
        }
        /// <summary>
        /// In kilobytes; the script receives MaxFileSize * 1024 bytes, so the default 5 * 1024
        /// allows 5,242,880 bytes (5 MB).
        /// </summary>
        int mMaxFileSize = 5 * 1024;

        public string UploadUrl { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            AspUtil.RegisterWebControlEnvironment(Page);
            Page.ClientScript.RegisterClientScriptInclude(GetType(),
                "webuploader",
                TSWebResource.GetUrl("FendaVan.WebControls2.webuploader.webuploader.withoutimage.min.js", GetType().Assembly));
            // Accepts one file and uploads it automatically once queued. A server reply with an
            // error object triggers uploadError and sets existError, so uploadSuccess does not
            // post back. Progress shows 99.9% at exactly 1; otherwise it shows two decimals, e.g.
            // 0.12345 becomes 12.34%.
            var js = @"
$(function(){
var uploader = WebUploader.create({
    fileNumLimit:1,
    auto:true,
    multiple:false,
    swf: '{SWFUrl}',
    server: '{UploadUrl}',
    pick: '#{ClientID}',
    resize: false,
    fileSizeLimit:{MaxFileSize}
});

var $state = $('#{ClientID}_State');

uploader.on('error',function(error){
  switch(error){
    case 'Q_EXCEED_SIZE_LIMIT':
      $state.text('文件大小超出限制');
      break;
    case 'Q_EXCEED_NUM_LIMIT':
      $state.text('选择文件数超出限制');     
      break;
    case 'Q_TYPE_DENIED':
      $state.text('所选择的文件类型不允许上传');
      break;
    default:
      $state.text(error);
      break;
  }
});

var existError = false;
uploader.on('uploadAccept',function(obj,ret){
  if(ret.error){
    existError = true;
    uploader.trigger('uploadError',obj.file,ret.error.message);
  }
});

uploader.on( 'fileQueued', function( file ) {
    $state.text(file.name +'等待上传...');
});

uploader.on('uploadError', function( file,reason ) {
    $state.text(file.name +'上传出错:' + reason);
});

uploader.on('uploadProgress',function(file,percentage){
  if(percentage == 1){
    $state.text(file.name +'已上传' + '99.9%');
  }else{
    $state.text(file.name +'已上传' + Math.floor(percentage*10000)/100 + '%');
  }
});

uploader.on('uploadSuccess', function( file ) {
  if(!existError){
    {Postback};
  }
});

});

".Replace("{SWFUrl}", TSWebResource.GetUrl("FendaVan.WebControls2.webuploader.Uploader.swf", GetType().Assembly))
        .Replace("{UploadUrl}", AspUtil.ToGlobal(UploadUrl))
        .Replace("{ClientID}", ClientID)
        .Replace("{MaxFileSize}", (MaxFileSize*1024).ToString())
        .Replace("{Postback}", this.Page.ClientScript.GetPostBackEventReference(this, ""));
          
            // Keyed by ClientID, so each uploader on a page registers its own script.
            Page.ClientScript.RegisterStartupScript(GetType(), ClientID, js, true);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            // The span ID must be ClientID plus "_State" to match the $state selector in the
            // script.
            var stateId = ClientID + "_State";
            writer.AddAttribute("ID", stateId);
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.RenderEndTag();
        }

        public event EventHandler<EventArgs> UploadSuccess;

        /// <summary>
        /// The generated postback sends an empty argument, which is ignored; any postback to this
        /// control raises UploadSuccess.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (UploadSuccess != null)
            {
                UploadSuccess(this, EventArgs.Empty);
            }
        }
    }
}
