using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 售后信息数据访问
    /// </summary>
    public class AftermartetDAL : DALBase
    {
        /// <summary>
        /// The newest after-sales record, or null.
        /// </summary>
        public Aftermarket load()
        {
            return QueryFirst<Aftermarket>("from Aftermarket order by Id desc");
        }
    }
}
