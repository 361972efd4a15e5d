namespace XManager.Logic
{
    /// <summary>
    /// Builds placeholder tags for custom text messages.
    /// </summary>
    public class CustomSMSControl
    {
        /// <summary>
        /// 组装标签
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string GenTag(string text)
        {
            // Wraps the text unchanged, with no escaping; for example "Name" becomes "{##Name##}",
            // and null gives "{####}".
            return "{##" + text + "##}";
        }
    }
}
