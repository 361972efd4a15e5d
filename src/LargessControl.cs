/*
 * Records gifts given to members and queries them, forwarding every call unchanged to one
 * LargessDAL. Separate Save_ methods cover each kind of gift: a times card, goods with their stock
 * changes, counts on a times card item, money on a member card, and vouchers. Each Save_ method
 * returns the string the DAL produces. Queries find gifts by link code, ticket number, member or
 * date range, and GetLargessTicket asks the DAL for a voucher number.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;
using System.Collections;

namespace XManager.Logic
{
    public class LargessControl : LogicBase
    {
        /// <summary>
        /// One DAL per control; every method below calls through it.
        /// </summary>
        private LargessDAL _largessDAL = new LargessDAL();
        public LargessControl() { }

        public LargessControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }

        protected override Type TargetType
        {
            get { return typeof(LargessInfo); }
        }

        /// <summary>
        /// 按赠送单编号读取赠送对象
        /// </summary>
        /// <param name="linkCode"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public LargessInfo LoadByLinkCode(string linkCode, string shopcode)
        {
            // The shop code narrows the lookup; the one-argument overload below searches by link
            // code alone.
            return _largessDAL.LoadByLinkCode(linkCode, shopcode);
        }

        public LargessInfo LoadByLinkCode(string linkCode)
        {
            return _largessDAL.LoadByLinkCode(linkCode);
        }
        /// <summary>
        /// Both overloads return the DAL's decimal total, but they are keyed differently: this one
        /// by a member card code, the next by a consumption code together with a shop code.
        /// </summary>
        public decimal GetMemberCardLargessTotal(string memberCardCode)
        {
            return _largessDAL.GetMemberCardLargessTotal(memberCardCode);
        }
        public decimal GetMemberCardLargessTotal(string ConsumptionCode, string shopCode)
        {
            return _largessDAL.GetMemberCardLargessTotal(ConsumptionCode, shopCode);
        }
        /// <summary>
        /// 获取赠送代金券编号
        /// </summary>
        /// <returns></returns>
        public string GetLargessTicket()
        {
            return _largessDAL.GetLargessTicket();
        }

        /// <summary>
        /// Non-generic list of gifts for one member; GetListByMemberAndShopCode adds a shop filter.
        /// </summary>
        public IList GetListByMember(string memberCode)
        {
            return _largessDAL.GetListByMember(memberCode);
        }
        public IList GetListByMemberAndShopCode(string memberCode,string shopCode)
        {
            return _largessDAL.GetListByMemberAndShopCode(memberCode,shopCode);
        }
        /// <summary>
        /// Finds the gift record that belongs to a voucher ticket number.
        /// </summary>
        public LargessInfo GetByTicketnum(string ticketNum)
        {
            return _largessDAL.GetByTicketnum(ticketNum);
        }

        /// <summary>
        /// 赠送次卡
        /// </summary>
        /// <param name="memberData"></param>
        /// <param name="timesCard"></param>
        /// <param name="timesCardItemList"></param>
        /// <param name="largessInfo"></param>
        /// <param name="largessCardList"></param>
        /// <param name="r_memtimescard"></param>
        /// <returns></returns>
        public string Save_LargessTimesCard(MemberData memberData, MemberTimesCard timesCard, IList<MemberTimesCardItem> timesCardItemList, LargessInfo largessInfo, IList<MemberCardInfo> largessCardList,r_MemberTimesCard r_memtimescard)
        {
            // Passes the member, the card, its item list, the gift record, the cards involved and
            // the card link record to the DAL in one call, and returns the DAL's string unchanged.
            return _largessDAL.Save_LargessTimesCard(memberData, timesCard, timesCardItemList, largessInfo, largessCardList,r_memtimescard);
        }
        /// <summary>
        /// 保存赠送商品
        /// </summary>
        /// <param name="memberData"></param>
        /// <param name="goodsStorageList"></param>
        /// <param name="goodsStoreageChange"></param>
        /// <param name="memberTimesCard"></param>
        /// <param name="memberTimesCardItemList"></param>
        /// <param name="largessInfo"></param>
        /// <param name="largessCardList"></param>
        /// <returns></returns>
        public string Save_LargessGoods(MemberData memberData, IList<GoodsStorageInfo> goodsStorageList, GoodsChangeNoteRegister goodsStoreageChange, MemberTimesCard memberTimesCard, IList<MemberTimesCardItem> memberTimesCardItemList, LargessInfo largessInfo, IList<MemberCardInfo> largessCardList)
        {
            // Sends all parts of a goods gift to the DAL in one call: the stock rows, the stock
            // change register, the times card and its items. The shorter Save_LargessGoods
            // overload further down passes only the member and the gift record.
            return _largessDAL.Save_LargessGoods(memberData, goodsStorageList, goodsStoreageChange, memberTimesCard, memberTimesCardItemList, largessInfo, largessCardList);
        }
        /// <summary>
        /// 赠送计次
        /// </summary>
        /// <param name="memberData"></param>
        /// <param name="timesCard"></param>
        /// <param name="timesCardItem"></param>
        /// <param name="largessInfo"></param>
        /// <param name="largessCardList"></param>
        /// <returns></returns>
        public string Save_LargessUnit(MemberData memberData, MemberTimesCard timesCard, MemberTimesCardItem timesCardItem, LargessInfo largessInfo, IList<MemberCardInfo> largessCardList)
        {
            // Takes a single times card item, unlike Save_LargessTimesCard, which takes a list.
            return _largessDAL.Save_LargessUnit(memberData, timesCard, timesCardItem, largessInfo, largessCardList);
        }
        /// <summary>
        /// 赠送钱
        /// </summary>
        /// <param name="memberData"></param>
        /// <param name="memberCard"></param>
        /// <param name="largessInfo"></param>
        /// <param name="largessCardList"></param>
        /// <returns></returns>
        public string Save_LargessMoney(MemberData memberData, MemberCardInfo memberCard, LargessInfo largessInfo, IList<MemberCardInfo> largessCardList)
        {
            // The member card receiving the money is passed separately from largessCardList.
            return _largessDAL.Save_LargessMoney(memberData, memberCard, largessInfo, largessCardList);
        }
        /// <summary>
        /// 赠送代金券
        /// </summary>
        /// <param name="memberData"></param>
        /// <param name="largessInfo"></param>
        /// <returns></returns>
        public string Save_LargessVocher(MemberData memberData, LargessInfo largessInfo)
        {
            // Only the member and the gift record are needed for a voucher gift.
            return _largessDAL.Save_LargessVocher(memberData, largessInfo);
        }
        /// <summary>
        /// 查询赠送信息
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public IList<LargessInfo> GetLargess(DateTime start, DateTime end)
        {
            // Date-range query with no other filter. The overloads that follow add a shop filter,
            // then a member filter, then gift type, serial, name and employee filters.
            return _largessDAL.GetLargess(start, end);
        }
        /// <summary>
        /// 查询赠送信息(按门店)
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<LargessInfo> GetLargess(DateTime start, DateTime end,string shopcode)
        {
            return _largessDAL.GetLargess(start, end, shopcode);
        }
        /// <summary>
        /// From this overload on, the result is a non-generic IList rather than
        /// IList&lt;LargessInfo&gt;.
        /// </summary>
        public IList GetLargess(DateTime start, DateTime end, string memberCode, string shopcode)
        {
            return _largessDAL.GetLargess(start, end, memberCode, shopcode);
        }
        public IList GetLargess(DateTime start, DateTime end, string memberCode, string shopcode, string zsType, string Seri, string name, string employeeCode)
        {
            return _largessDAL.GetLargess(start, end, memberCode, shopcode, zsType, Seri, name, employeeCode);
        }
        public void Save(Object target)
        {
            _largessDAL.Save(target);
        }

        public void Update(Object target)
        {
            _largessDAL.Update(target);
        }

        public void SaveOrUpdate(Object target)
        {
            _largessDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// Takes the same four filters as GetLargess(start, end, memberCode, shopcode), but the DAL
        /// answers through its voucher-based query.
        /// </summary>
        public IList GetLargessFromVouchers(DateTime start, DateTime end, string memberCode, string shopcode)
        { 
             return _largessDAL.GetLargessFromVouchers(start, end, memberCode, shopcode);
        }
        /// <summary>
        ///查询赠送信息
        /// </summary>
        /// <param name="largesstype"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<LargessInfo> loadByMemberCode(string largesstype,string code)
        {
            // Filters by gift type and a code; both strings are passed through without checks.
            return _largessDAL.loadByMemberCode(largesstype, code);
        }
        public string Save_LargessGoods(MemberData memberData, LargessInfo largessInfo)
        {
            return _largessDAL.Save_LargessGoods(memberData, largessInfo);
        }
        /// <summary>
        /// Saves only a goods change register and returns the DAL's string.
        /// </summary>
        public string Save_GoodsChange(GoodsChangeNoteRegister GoodsChange)
        {
            return _largessDAL.Save_GoodsChange(GoodsChange);
        }
    }
}
