/*
 * Forwards records of data transfers with league shops to Transfer_LeagueShopDAL. This covers
 * saving records, counting them, looking up the remote consumption code for a local one, clearing
 * data, listing records and transfer tables, and checking whether a transfer has finished. The
 * listing methods share a date range and four bool filters that always come in the same order
 * (successful, failed, transferred, not transferred). Paging uses either an end ID with a page
 * size and an out total, or an explicit start and end ID range, with LoadCount and getMinId giving
 * the count and lowest ID for the same filters. TargetType tells LogicBase that this control
 * handles TransferInfo_LeagueShop.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;
using NHibernate;
using XManager.Common;
namespace XManager.Logic
{
   public class Transfer_LeagueShopControl: LogicBase
    {
        /// <summary>
        /// One DAL instance per control object. Every method below calls it without adding logic of
        /// its own.
        /// </summary>
        Transfer_LeagueShopDAL _transfer_LeagueShopDAL = new Transfer_LeagueShopDAL();
        #region 构造函数
        public Transfer_LeagueShopControl() : base() { }
        public Transfer_LeagueShopControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }
        protected override Type TargetType
        {
            get
            {
                return typeof(TransferInfo_LeagueShop);
            }
        }
        #endregion

        #region tbTransfer_LeagueShop
        /// <summary>
        /// 保存对象
        /// </summary>
        /// <param name="transferInfo">TransferInfo_LeagueShop对象</param>
        /// <returns>是否保存成功</returns>
        public bool Save(TransferInfo_LeagueShop transferInfo)
        {
            // There are three Save overloads. An argument whose static type is object goes to the
            // void Save(object) below, so only calls made with a typed reference get back the bool
            // result.
            return _transfer_LeagueShopDAL.Save(transferInfo);
        }

        public bool Save(TransferInfo transferInfo)
        {
            return _transfer_LeagueShopDAL.Save(transferInfo);
        }
        /// <summary>
        /// 得到数量
        /// </summary>
        /// <returns>数量</returns>
        public long GetCount()
        {
            // The count is whatever the DAL returns, with no date or status filter applied here.
            return _transfer_LeagueShopDAL.GetCount();
        }
        /// <summary>
        /// 获取银盛星联消票号
        /// </summary>
        /// <param name="localConsumptionCode">本地消票号</param>
        /// <returns>银盛星联消票号</returns>
        public string GetELROLINConsumptionCode(string localConsumptionCode)
        {
            // Maps a local consumption code to the remote one by a DAL lookup. What comes back for
            // a code with no match depends on the DAL.
            return _transfer_LeagueShopDAL.GetELROLINConsumptionCode(localConsumptionCode);
        }

        public void ClearData()
        {
            // Clearing is done wholly in the DAL, and no confirmation or filter is applied at this
            // level.
            _transfer_LeagueShopDAL.ClearData();
        }

        public IList<TransferInfo_LeagueShop> LoadTransferList()
        {
            return _transfer_LeagueShopDAL.LoadTransferList();
        }
        public IList<TransTable> LoadTransTableList()
        {
            return _transfer_LeagueShopDAL.LoadTransTableList();
        }

        /// <summary>
        /// Pages by ID: endID and pageSize are passed on, and the DAL sets count through the out
        /// parameter, so a caller gets one page and the total together.
        /// </summary>
        public IList<TransferInfo_LeagueShop> LoadTransferList(DateTime start, DateTime end,
            bool containesSuccessful, bool containesFailed, bool containesTransfer, bool containesNoTransfer, long endID,
            long pageSize, out long count)
        {
            return _transfer_LeagueShopDAL.LoadTransferList(start, end, containesSuccessful, containesFailed, containesTransfer, containesNoTransfer, endID, pageSize, out count);
        }

        /// <summary>
        /// This overload takes an explicit ID range ahead of the four filters, unlike the overload
        /// above, which takes them after the filters.
        /// </summary>
        public IList<TransferInfo_LeagueShop> LoadTransferList(DateTime start, DateTime end, long startid,long endid, bool containesSuccessful, bool containesFailed, bool containesTransfer, bool containesNoTransfer)
        {
            return _transfer_LeagueShopDAL.LoadTransferList(start,end,startid,endid, containesSuccessful, containesFailed, containesTransfer, containesNoTransfer);
        }

        /// <summary>
        /// LoadCount and getMinId take the same date range and filters as the listing overloads, so
        /// passing the same values keeps counts, starting IDs and pages consistent.
        /// </summary>
        public long LoadCount(DateTime start,DateTime end,bool containesSuccessful,bool containesFailed,bool containesTransfer,bool containesNoTransfer)
        {
            return _transfer_LeagueShopDAL.LoadCount(start, end, containesSuccessful, containesFailed, containesTransfer, containesNoTransfer);
        }

        public long getMinId(DateTime start, DateTime end, bool containesSuccessful, bool containesFailed, bool containesTransfer, bool containesNoTransfer)
        {
            return _transfer_LeagueShopDAL.getMinId(start, end, containesSuccessful, containesFailed, containesTransfer, containesNoTransfer);
        }


        /// <summary>
        /// These object-typed methods hand any object to the DAL's generic persistence calls.
        /// </summary>
        public void Save(object target)
        {
            _transfer_LeagueShopDAL.Save(target);
        }

        public void Update(object target)
        {
            _transfer_LeagueShopDAL.Update(target);
        }
       
        public void SaveOrUpdate(object target)
        {
            _transfer_LeagueShopDAL.SaveOrUpdate(target);
        }
        #endregion

        #region 检查数据是否传输完成
        /// <summary>
        /// 检查数据是否传输完成。
        /// </summary>
        /// <returns>是否传输完成</returns>
        public bool CheckTrnasferOver()
        {
            // Reports whether the transfer has finished, using only the DAL's check.
            return _transfer_LeagueShopDAL.CheckTrnasferOver();
        }
        #endregion

       
    }
}
