using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 上传批次数据访问
    /// </summary>
    public class UploadInfoDAL : DALBase
    {
        /// <summary>
        /// 生成GroupID：one more than the largest stored, 1 for the first batch.
        /// </summary>
        public long GenericGroupID()
        {
            return (QueryFirst<object>("select max(GroupID) from UploadInfo") as long? ?? 0) + 1;
        }
    }
}
