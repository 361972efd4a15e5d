// Stand-in for the WeChat notify service that CheckPurviewMobileSendMesssage posts template
// messages to (setting WeChatNotifyUrl in XManager.settings.xml, read through UserConfig). A small
// local HTTP endpoint for tests and tries: it accepts form posts to its address, keeps each
// accepted post in Posts and answers {"r":"0"}; a post without shopCode, Type, mobile or keyword1
// is refused with {"r":"1",...} and not kept.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace XManager.Stubs.WeChat
{
    public sealed class WeChatNotifyEndpoint : IDisposable
    {
        private static readonly string[] Required = { "shopCode", "Type", "mobile", "keyword1" };
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<IDictionary<string, string>> _posts = new List<IDictionary<string, string>>();
        private readonly string _path;

        private WeChatNotifyEndpoint(string url)
        {
            Uri uri = new Uri(url);
            Url = url;
            _path = uri.AbsolutePath;
            _listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Authority) + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The address it answers on.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Starts the endpoint on the given address (as the setting names it).
        /// </summary>
        public static WeChatNotifyEndpoint Start(string url)
        {
            return new WeChatNotifyEndpoint(url);
        }

        /// <summary>
        /// Starts the endpoint on a free port of this machine.
        /// </summary>
        public static WeChatNotifyEndpoint Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new WeChatNotifyEndpoint("http://127.0.0.1:" + port + "/Admin/Api/SendTemplate.ashx");
        }

        /// <summary>
        /// The accepted posts so far (form fields), oldest first.
        /// </summary>
        public IList<IDictionary<string, string>> Posts
        {
            get { lock (_posts) { return _posts.ToArray(); } }
        }

        /// <summary>
        /// Waits until at least count posts were accepted or the timeout passed.
        /// </summary>
        public bool WaitForPosts(int count, TimeSpan timeout)
        {
            DateTime end = DateTime.Now + timeout;
            while (Posts.Count < count && DateTime.Now < end)
            {
                Thread.Sleep(20);
            }
            return Posts.Count >= count;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string answer;
            if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != _path)
            {
                context.Response.StatusCode = 404;
                answer = "{\"r\":\"1\",\"msg\":\"not found\"}";
            }
            else
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                NameValueCollection form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
                Dictionary<string, string> fields = new Dictionary<string, string>();
                foreach (string key in form.AllKeys)
                {
                    fields[key ?? ""] = form[key];
                }
                string missing = Array.Find(Required, name => !fields.ContainsKey(name) || string.IsNullOrEmpty(fields[name]));
                if (missing == null)
                {
                    lock (_posts)
                    {
                        _posts.Add(fields);
                    }
                    answer = "{\"r\":\"0\",\"msg\":\"ok\"}";
                }
                else
                {
                    answer = "{\"r\":\"1\",\"msg\":\"missing " + missing + "\"}";
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
