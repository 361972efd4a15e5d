/*
 * Reads and saves job definitions by code, shop, name, rebate flag or royalty flag. Single-job
 * lookups are ordered by Id and take the first row. The LoadAll forms return the generic lists as
 * a non-generic IList.
 */
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 职务信息数据访问
    /// </summary>
    public class JobInfoDAL : DALBase
    {
        public void Save(JobInfo job)
        {
            // The cast selects the base Save(object). Without it, this method would call itself
            // endlessly.
            Save((object)job);
        }

        public JobInfo Load(string jobCode)
        {
            return QueryFirst<JobInfo>("from JobInfo where Code = :code order by Id", "code", jobCode);
        }

        /// <summary>
        /// Unlike Load(jobCode), the same code in another shop does not match.
        /// </summary>
        public JobInfo Load(string jobCode, string shopCode)
        {
            return QueryFirst<JobInfo>("from JobInfo where Code = :code and ShopCode = :shopCode order by Id", "code", jobCode, "shopCode", shopCode);
        }

        public JobInfo LoadByName(string name)
        {
            return QueryFirst<JobInfo>("from JobInfo where Name = :name order by Id", "name", name);
        }

        /// <summary>
        /// 是否返利职务：the job when it takes rebates, else null.
        /// </summary>
        public JobInfo IsRebate(string jobCode, string shopCode)
        {
            // Null when the job is missing in that shop or does not take rebates.
            return QueryFirst<JobInfo>("from JobInfo where Code = :code and ShopCode = :shopCode and IsRebate = true order by Id", "code", jobCode, "shopCode", shopCode);
        }

        public IList<JobInfo> GetAllJobInfo(string shopCode)
        {
            return Query<JobInfo>("from JobInfo where ShopCode = :shopCode order by Code", "shopCode", shopCode);
        }

        /// <summary>
        /// 参与提成的职务
        /// </summary>
        public IList<JobInfo> GetListByRoyaltyAndType()
        {
            // Takes no type, so it returns every royalty job of any type.
            return Query<JobInfo>("from JobInfo where IsRoyalty = true order by Code");
        }

        /// <summary>
        /// 参与提成且为该提成类型的职务
        /// </summary>
        public IList<JobInfo> GetListByRoyaltyAndType(string typeCode)
        {
            return Query<JobInfo>("from JobInfo where IsRoyalty = true and TypeCode = :typeCode order by Code", "typeCode", typeCode);
        }

        public IList LoadAll()
        {
            return (IList)Query<JobInfo>("from JobInfo order by Code");
        }

        public IList LoadAll(string shopcode)
        {
            return (IList)GetAllJobInfo(shopcode);
        }

        /// <summary>
        /// The same list as GetListByRoyaltyAndType() without a type.
        /// </summary>
        public IList LoadRoyaltyJobAll()
        {
            return (IList)GetListByRoyaltyAndType();
        }
    }
}
