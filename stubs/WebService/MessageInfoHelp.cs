// Stand-in for the message web service helper (XManager.WebService.MessageInfoHelp) that stores
// push-message records (MessageInfo as a JSON list) on the server. The stand-in keeps each call in
// MessageInfoHelp.Saved; a text that is not a JSON list is refused (nothing kept), as the service
// could not read it.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace XManager.WebService
{
    /// <summary>
    /// 推送日志服务
    /// </summary>
    public class MessageInfoHelp
    {
        private static readonly List<Batch> _saved = new List<Batch>();

        /// <summary>
        /// One SaveMessageInfo call.
        /// </summary>
        public class Batch
        {
            public DateTime Time { get; set; }
            public string Json { get; set; }
            public int Type { get; set; }
        }

        public static IList<Batch> Saved
        {
            get { lock (_saved) { return _saved.ToArray(); } }
        }

        internal static void Reset()
        {
            lock (_saved)
            {
                _saved.Clear();
            }
        }

        /// <summary>
        /// 保存推送日志
        /// </summary>
        public void SaveMessageInfo(string json, int type)
        {
            if (!WebServiceJson.IsArray(json))
            {
                return;
            }
            lock (_saved)
            {
                _saved.Add(new Batch { Time = DateTime.Now, Json = json, Type = type });
            }
        }
    }

    internal static class WebServiceJson
    {
        internal static bool IsArray(string json)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json ?? ""))
                {
                    return document.RootElement.ValueKind == JsonValueKind.Array;
                }
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
