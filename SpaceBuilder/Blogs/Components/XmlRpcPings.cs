using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using TunyNet.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Blogs.Configuration;

namespace SpaceBuilder.Blogs.Components
{
    /// <summary>
    /// 通知更新服务博客有了新文章：向设置中的每个服务发送 XML-RPC 的 weblogUpdates.ping
    /// Tells the update services that a weblog has a new article: sends XML-RPC
    /// weblogUpdates.ping (the weblog's name and address) to each service in the settings.
    /// </summary>
    public static class XmlRpcPings
    {
        private static readonly string PingRequest =
            "<?xml version=\"1.0\"?><methodCall><methodName>weblogUpdates.ping</methodName><params>" +
            "<param><value>{0}</value></param><param><value>{1}</value></param></params></methodCall>";

        /// <summary>
        /// 发送通知，asynchronous 为 true 时在后台线程发送
        /// Sends the pings; in the background when asynchronous is true.
        /// </summary>
        public static void SendPings(Weblog weblog, bool asynchronous)
        {
            string request = string.Format(PingRequest, SecurityElement.Escape(weblog.SectionName),
                SecurityElement.Escape(WebUtils.FullPath(UserUrls.Instance().BlogHome(weblog.ApplicationKey))));
            string[] services = WeblogConfiguration.Instance().PingServices.ToArray();

            if (asynchronous)
                ThreadPool.QueueUserWorkItem(delegate { Send(services, request); });
            else
                Send(services, request);
        }

        private static void Send(string[] services, string request)
        {
            byte[] body = Encoding.UTF8.GetBytes(request);
            foreach (string service in services)
            {
                try
                {
                    HttpWebRequest web = (HttpWebRequest)WebRequest.Create(service);
                    web.Method = "POST";
                    web.ContentType = "text/xml";
                    web.Timeout = 10000;
                    using (Stream stream = web.GetRequestStream())
                        stream.Write(body, 0, body.Length);
                    web.GetResponse().Close();
                }
                catch (Exception ex)
                {
                    new SBException(SBExceptionType.UnknownError, "Ping to " + service + " failed.", ex).Log();
                }
            }
        }
    }
}
