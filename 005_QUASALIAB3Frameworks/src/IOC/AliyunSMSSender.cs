using System;

namespace QUASALIA.B3Frameworks.IOC
{
    /// <summary>
    /// Sends a templated SMS through Aliyun's SMS service: the receiver's number, the template code
    /// and the template's parameters.
    /// </summary>
    internal class AliyunSMSSender
    {
        public void Send(string receiver, string templateCode, string content)
        {
            throw new NotImplementedException("阿里云短信服务的客户端不在本系统中");
        }
    }
}
