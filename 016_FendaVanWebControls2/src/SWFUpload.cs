/*
 * Wraps the SWFUpload browser widget as a label control that uploads one file and reports back to
 * the server. During pre-render it registers the widget script and a startup script whose
 * placeholders are filled from the control's properties, and Render writes a progress span next to
 * the label. When the upload succeeds, the client posts back to this control with the server's
 * reply, which RaisePostBackEvent stores in Result before raising UploadSuccess.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
  /// <summary>
  /// SWFUpload,请使用.net 3.5以上的版本
  /// http://swfupload.org/
  /// 
  /// example: 
  /// SWFUpload swf = new SWFUpload();
  /// swf.UploadSuccess += (sender, e) =>{
  /// MessageBox.ShowAndRedirect(e.Result);
  /// };
  /// UploadPanel.Add(swf);
  /// string url = Request.QueryString["url"];
  /// swf.UploadUrl = "upload.ashx?url=" + url;
  /// </summary>
  public class SWFUpload : Label, IPostBackEventHandler
  {
    /// <summary>
    /// 最大允许的文件尺寸,默认4M
    /// </summary>
    public int MaxFileSize
    {
      get { return mMaxFileSize; }
      set { mMaxFileSize = value; }
    }

    /// <summary>
    /// The value 0x1000 (4096) is written unchanged into the script's file_size_limit.
    /// </summary>
    private int mMaxFileSize = 0x1000;

    public string FlashUrl
    { get { return TSWebResource.GetUrl("FendaVan.WebControls2.SWFUpload.swfupload.swf", GetType().Assembly); } }

    public string ButtonImageUrl
    { get { return TSWebResource.GetUrl("FendaVan.WebControls2.SWFUpload.button_image.png", GetType().Assembly); } }

    /// <summary>
    /// 上传成功后事件
    /// </summary>
    public event EventHandler<EventArgs> UploadSuccess;

    /// <summary>
    /// 上传成功后回传的文件Urls
    /// </summary>
    public string Result { get; set; }

    /// <summary>
    /// 文件上传地址
    /// </summary>
    public string UploadUrl { get; set; }

    /// <summary>
    /// Runs when the client script calls __doPostBack with this control's name; eventArgument is
    /// the upload handler's response text, so Result already holds it when UploadSuccess handlers
    /// run.
    /// </summary>
    public void RaisePostBackEvent(string eventArgument)
    {
      this.Result = eventArgument;
      if (UploadSuccess != null)
      {
        UploadSuccess(this, EventArgs.Empty);
      }
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      Page.ClientScript.RegisterClientScriptInclude("swfupload.js", TSWebResource.GetUrl("FendaVan.WebControls2.SWFUpload.swfupload.js", this.GetType().Assembly));

      // The script keeps the widget and its progress span in page-level variables, queues at most
      // one file and starts the upload as soon as it is queued. Progress shows a rounded-up
      // percent, e.g. 512 of 2048 bytes gives ceil(25) = 25%, and a fully sent file shows the
      // waiting-for-server text.
      string script = @"
swfupload_progress = $('#{button_placeholder_id}_Progress');
swfupload = new SWFUpload(
      {
      debug:false,
      flash_url:'{flash_url}',upload_url:'{upload_url}',button_placeholder_id:'{button_placeholder_id}',
      button_text:'<span class=""swfUploadButton"">{button_text}</span>',
      button_text_style:'.swfUploadButton{font-size:15px;background-color:#ffcc00;}',
      button_action:SWFUpload.BUTTON_ACTION.SELECT_FILE,
      button_image_url:'{button_image_url}',
      button_width:'61',
      button_height:'22',
      file_size_limit:'{MaxFileSize}',
      file_upload_limit:1,
      file_queue_limit:1,
      file_post_name:'files',
      file_queued_handler:function(file){
        console.info(file.name + ' queued');
        swfupload.startUpload();
        },
      file_queue_error_handler:function(file, errorCode, message){
        switch(errorCode){
          case SWFUpload.QUEUE_ERROR.FILE_EXCEEDS_SIZE_LIMIT:
          swfupload_progress.text('文件大小超出限制');
          break;
          case SWFUpload.QUEUE_ERROR.ZERO_BYTE_FILE:
          swfupload_progress.text('零字节的文件');
          break;
          case SWFUpload.QUEUE_ERROR.QUEUE_LIMIT_EXCEEDED:
          alert('只允许上传一个文件');
          break;
          case SWFUpload.QUEUE_ERROR.INVALID_FILETYPE:
          swfupload_progress.text('上传文件的类型不被允许');
          break;
        }
        },
      file_dialog_complete_handler:function(numFilesSelected, numFilesQueued){
        console.info('file dialog complete');
        },
      upload_start_handler:function(file){
        console.info(file.name + ' upload start');
        return true;
        },
      upload_progress_handler:function(file, bytesLoaded, bytesTotal){
        console.info(file.name + 'bytesLoaded:' + bytesLoaded + 'bytesTotal:' + bytesTotal);
        if(bytesLoaded != bytesTotal){
          var percent = Math.ceil((bytesLoaded / bytesTotal) * 100);
          swfupload_progress.text('正在上传中' + percent +'%');
        }
        else{
          swfupload_progress.text('上传完成等待服务器处理');
        }
        },
      upload_success_handler:function(file, server_data, receivedResponse){
        console.info(file.name +' upload success');
        console.info('server_data:' + server_data);
        console.info('response:' + receivedResponse);
        swfupload_progress.text('处理完成');
        __doPostBack('{ClientName}',server_data);
        },
      upload_error_handler:function(file, errorCode, message){
        console.info('upload error' + message);
        swfupload_progress.text('文件上传中出现错误:' + message)
        },
      upload_complete_handler:function(file){
        console.info(file.name + 'upload completed');
        },
      queue_complete_handler:function(numFilesUploaded){
        console.info(numFilesUploaded + 'queue complete');
        }
      }
      
);";

      // UploadUrl and the button text are JavaScript-string encoded because they land inside
      // single-quoted literals; ClientName turns the client id's underscores into dollar signs to
      // form the name passed to __doPostBack.
      script = script.Replace("{flash_url}", this.FlashUrl)
        .Replace("{upload_url}", HttpUtility.JavaScriptStringEncode(AspUtil.ToGlobal(UploadUrl)))
        .Replace("{button_placeholder_id}", this.ClientID)
        .Replace("{button_text}", HttpUtility.JavaScriptStringEncode(this.Text))
        .Replace("{button_image_url}", this.ButtonImageUrl)
        .Replace("{ClientName}", this.ClientID.Replace("_", "$"))
        .Replace("{MaxFileSize}", this.MaxFileSize.ToString());

      // The startup script is keyed by type and a fixed name, so ASP.NET registers it once per
      // page; a second instance on the same page gets no script of its own.
      Page.ClientScript.RegisterStartupScript(this.GetType(), "swfupload", script, true);
    }

    protected override void Render(HtmlTextWriter writer)
    {
      // The span id is ClientID plus "_Progress", which is the element the startup script looks up
      // for its status text.
      writer.Write("<span id='{ClientID}_Progress'></span>".Replace("{ClientID}", this.ClientID));
      base.Render(writer);
    }
  }
}
