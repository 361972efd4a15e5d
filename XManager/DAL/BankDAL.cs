using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 银行数据访问
    /// </summary>
    public class BankDAL : DALBase
    {
        public bool Save(Bank bank)
        {
            Save((object)bank);
            return true;
        }

        /// <summary>
        /// 查询最新记录：the newest bank row with the code.
        /// </summary>
        public Bank Load(string code)
        {
            return QueryFirst<Bank>("from Bank where Code = :code order by Id desc", "code", code);
        }

        public void Delete(long id)
        {
            Execute("delete from Bank where Id = :id", "id", id);
        }
    }
}
