using System;
using System.Collections.Generic;
using NHibernate;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 联盟店传输数据访问：the league-shop transfer log. The filters take a date range (the end day
    /// included) and which states to include: successful and/or failed, transferred and/or not.
    /// </summary>
    public class Transfer_LeagueShopDAL : DALBase
    {
        private const string Filter = " from TransferInfo_LeagueShop where TransferDate >= :start and TransferDate < :end"
            + " and (IsSuccessful = 1 and :successful = 1 or IsSuccessful = 0 and :failed = 1)"
            + " and (IsTransfer = 1 and :transfer = 1 or IsTransfer = 0 and :noTransfer = 1)";

        public bool Save(TransferInfo_LeagueShop transferInfo)
        {
            return Save(transferInfo, id => transferInfo.CommitId = id);
        }

        public bool Save(TransferInfo transferInfo)
        {
            return Save(transferInfo, id => transferInfo.CommitId = id);
        }

        /// <summary>
        /// Gives the record the next CommitId of its table and inserts it, in one transaction.
        /// </summary>
        private bool Save(object transferInfo, Action<long> setCommitId)
        {
            return TryWrite("保存传输记录失败", session =>
            {
                long? max = session.CreateQuery("select max(t.CommitId) from " + transferInfo.GetType().Name + " t").UniqueResult<long?>();
                setCommitId((max ?? 0) + 1);
                session.Save(transferInfo);
            });
        }

        public long GetCount()
        {
            return Query<long>("select count(*) from TransferInfo_LeagueShop")[0];
        }

        /// <summary>
        /// 银盛星联消票号 of a local ticket number; empty when it has none.
        /// </summary>
        public string GetELROLINConsumptionCode(string localConsumptionCode)
        {
            TransferInfo_LeagueShop transfer = QueryFirst<TransferInfo_LeagueShop>(
                "from TransferInfo_LeagueShop where CheckCode1 = :code order by Id", "code", localConsumptionCode);
            return transfer == null ? "" : transfer.CheckCode;
        }

        /// <summary>
        /// 清空传输记录
        /// </summary>
        public void ClearData()
        {
            Execute("delete from TransferInfo_LeagueShop");
        }

        public IList<TransferInfo_LeagueShop> LoadTransferList()
        {
            return Query<TransferInfo_LeagueShop>("from TransferInfo_LeagueShop order by Id");
        }

        public IList<TransTable> LoadTransTableList()
        {
            return Query<TransTable>("from TransTable order by Id");
        }

        /// <summary>
        /// One page: up to pageSize records after endID (the last Id of the page before); count is
        /// how many match in all.
        /// </summary>
        public IList<TransferInfo_LeagueShop> LoadTransferList(DateTime start, DateTime end, bool containesSuccessful, bool containesFailed,
            bool containesTransfer, bool containesNoTransfer, long endID, long pageSize, out long count)
        {
            object[] args = Args(start, end, containesSuccessful, containesFailed, containesTransfer, containesNoTransfer, "id", endID);
            count = LoadCount(start, end, containesSuccessful, containesFailed, containesTransfer, containesNoTransfer);
            using (ISession session = OpenSession())
            {
                return Bind(session.CreateQuery(Filter + " and Id > :id order by Id"), args).SetMaxResults((int)pageSize).List<TransferInfo_LeagueShop>();
            }
        }

        /// <summary>
        /// The records with Ids from startid to endid, both included.
        /// </summary>
        public IList<TransferInfo_LeagueShop> LoadTransferList(DateTime start, DateTime end, long startid, long endid, bool containesSuccessful,
            bool containesFailed, bool containesTransfer, bool containesNoTransfer)
        {
            return Query<TransferInfo_LeagueShop>(Filter + " and Id >= :startId and Id <= :endId order by Id",
                Args(start, end, containesSuccessful, containesFailed, containesTransfer, containesNoTransfer, "startId", startid, "endId", endid));
        }

        public long LoadCount(DateTime start, DateTime end, bool containesSuccessful, bool containesFailed, bool containesTransfer, bool containesNoTransfer)
        {
            return Query<long>("select count(*)" + Filter, Args(start, end, containesSuccessful, containesFailed, containesTransfer, containesNoTransfer))[0];
        }

        /// <summary>
        /// The smallest Id matching, 0 when none does.
        /// </summary>
        public long getMinId(DateTime start, DateTime end, bool containesSuccessful, bool containesFailed, bool containesTransfer, bool containesNoTransfer)
        {
            return Query<long?>("select min(Id)" + Filter, Args(start, end, containesSuccessful, containesFailed, containesTransfer, containesNoTransfer))[0] ?? 0;
        }

        /// <summary>
        /// 传输是否完成：no record is left waiting to be transferred.
        /// </summary>
        public bool CheckTrnasferOver()
        {
            return Query<long>("select count(*) from TransferInfo_LeagueShop where IsTransfer = :no", "no", false)[0] == 0;
        }

        private static object[] Args(DateTime start, DateTime end, bool successful, bool failed, bool transfer, bool noTransfer, params object[] more)
        {
            List<object> args = new List<object> { "start", start.Date, "end", end.Date.AddDays(1),
                "successful", successful, "failed", failed, "transfer", transfer, "noTransfer", noTransfer };
            args.AddRange(more);
            return args.ToArray();
        }
    }
}
