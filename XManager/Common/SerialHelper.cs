using System;
using Newtonsoft.Json;

namespace XManager.Common
{
    /// <summary>
    /// 序列化：objects to JSON text and back (Deserialize reads what Serialiaze wrote).
    /// </summary>
    public static class SerialHelper
    {
        public static string Serialiaze(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static string Serialiaze_JSON(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static object Deserialize(string text, Type type)
        {
            return JsonConvert.DeserializeObject(text, type);
        }
    }
}
