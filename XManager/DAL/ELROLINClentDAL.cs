using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 会员编码池数据访问：a code is free while no member number (顾客编号) is written on it.
    /// </summary>
    public class ELROLINClentDAL : DALBase
    {
        private const string Free = "from ELROLINMemberCode where 顾客编号 is null or 顾客编号 = ''";

        /// <summary>
        /// 剩余编码数
        /// </summary>
        public int GetResidualCode()
        {
            return (int)Query<long>("select count(*) " + Free)[0];
        }

        public ELROLINMemberCode Load(string memberCode)
        {
            return QueryFirst<ELROLINMemberCode>("from ELROLINMemberCode where 会员编码 = :code order by Id", "code", memberCode);
        }

        /// <summary>
        /// 申请正式编码：the first free code, or null when the pool is used up. It is taken when the
        /// member saved with it gets its number written on it.
        /// </summary>
        public ELROLINMemberCode ApplyMemberCode()
        {
            return QueryFirst<ELROLINMemberCode>(Free + " order by Id");
        }
    }
}
