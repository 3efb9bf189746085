using System;
using System.ServiceModel;
using System.IO;

namespace ClientTest.ServiceReference1
{
    /// <summary>
    /// 传输数据的消息类
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "FileStreamMessage", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class FileStreamMessage
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public global::System.Guid AttachmentID;

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public string FileName;

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public string Password;

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
        public string Username;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public System.IO.Stream Data;

        public FileStreamMessage()
        {
        }
        
        public FileStreamMessage(global::System.Guid AttachmentID, string FileName, string Password, string Username, System.IO.Stream Data)
        {
            this.AttachmentID = AttachmentID;
            this.FileName = FileName;
            this.Password = Password;
            this.Username = Username;
            this.Data = Data;
        }
    }

    /// <summary>
    /// 返回结果的消息类
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UploadResult", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class UploadResult
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public string Path;

        public UploadResult()
        {
        }

        public UploadResult(string Path)
        {
            this.Path = Path;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class StorageServiceClient : System.ServiceModel.ClientBase<IStorageService>, IStorageService
    {

        public StorageServiceClient()
        {
        }

        public StorageServiceClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public StorageServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public StorageServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public StorageServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadResult IStorageService.Upload(FileStreamMessage request)
        {
            return base.Channel.Upload(request);
        }

        public string Upload(global::System.Guid AttachmentID, string FileName, string Password, string Username, System.IO.Stream Data)
        {
            FileStreamMessage inValue = new FileStreamMessage();
            inValue.AttachmentID = AttachmentID;
            inValue.FileName = FileName;
            inValue.Password = Password;
            inValue.Username = Username;
            inValue.Data = Data;
            UploadResult retVal = ((IStorageService)(this)).Upload(inValue);
            return retVal.Path;
        }

        public void Delete(string username, string password, global::System.Guid attachmentID, string path)
        {
            base.Channel.Delete(username, password, attachmentID, path);
        }
    }
}
