/*
 * Describes one setting found by KeyName: an on/off switch, five free string values and a memo.
 */
namespace XManager.Model
{
    /// <summary>
    /// 系统设置项
    /// </summary>
    public interface ISystemConfig
    {
        string KeyName { get; set; }

        bool OnOff { get; set; }

        string Value1 { get; set; }

        string Value2 { get; set; }

        string Value3 { get; set; }

        string Value4 { get; set; }

        string Value5 { get; set; }

        string Memo { get; set; }
    }
}
