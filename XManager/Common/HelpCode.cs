using System.Text;

namespace XManager.Common
{
    /// <summary>
    /// 助记码帮助：pinyin initials of Chinese text.
    /// </summary>
    public static class HelpCode
    {
        /// <summary>
        /// GB2312 codes where each pinyin initial's run of level-1 characters starts; level-1
        /// characters (0xB0A1–0xD7F9) are ordered by pinyin.
        /// </summary>
        private static readonly int[] _starts =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA
        };

        private const string _initials = "ABCDEFGHJKLMNOPQRSTWXYZ";

        static HelpCode()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// 取第一个字的拼音首字母：the initial of the first character, an ASCII letter or digit as
        /// itself, and "?" for a character with no known initial.
        /// </summary>
        public static string GetFiretPinYinOfFirestWord(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            char first = text[0];
            if (first < 128)
            {
                return char.IsLetterOrDigit(first) ? char.ToUpperInvariant(first).ToString() : "?";
            }
            byte[] bytes = Encoding.GetEncoding("GB2312").GetBytes(first.ToString());
            if (bytes.Length == 2)
            {
                int code = bytes[0] * 256 + bytes[1];
                for (int i = 0; i < _initials.Length; i++)
                {
                    if (code >= _starts[i] && code < _starts[i + 1])
                    {
                        return _initials[i].ToString();
                    }
                }
            }
            return "?";
        }
    }
}
