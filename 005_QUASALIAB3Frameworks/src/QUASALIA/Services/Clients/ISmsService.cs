using System;
using System.ServiceModel;

namespace Quasalia.Services.Clients
{
    [ServiceContractAttribute(ConfigurationName = "ServiceReference1.ISmsService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface ISmsService
    {
        [OperationContractAttribute(Action = "http://tempuri.org/ISmsService/Send", ReplyAction = "http://tempuri.org/ISmsService/SendResponse")]
        Int32 Send(String userName, Byte[] password, String receiver, String content);

        [OperationContractAttribute(Action = "http://tempuri.org/ISmsService/Receive", ReplyAction = "http://tempuri.org/ISmsService/ReceiveResponse")]
        ReceivedSmsMessage[] Receive(String userName, Byte[] password);

        [OperationContractAttribute(Action = "http://tempuri.org/ISmsService/Clear", ReplyAction = "http://tempuri.org/ISmsService/ClearResponse")]
        void Clear(String userName, Byte[] password, String key);

    }
}
