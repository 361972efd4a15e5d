using XManager.Common;

namespace XManager.Model
{
    /// <summary>
    /// 数据写入器 for a chosen connection target, such as the GSI server.
    /// </summary>
    public class DataWriter : XControl_Writer
    {
        public DataWriter()
        {
        }

        public DataWriter(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
    }
}
