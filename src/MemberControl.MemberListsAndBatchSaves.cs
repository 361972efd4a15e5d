/*
 * Runs member queries for one shop as hand-built SQL and writes new members and their cards
 * through one batching writer. String arguments go through EscapeSqlText and numbers are formatted
 * in directly. The text is then passed to the base LoadListFroSQL, which returns untyped rows or
 * typed entities. Two loaders return only rows past a last-modified ticks watermark, in ascending
 * order. The save methods queue objects on an XControl_Writer and return the result of
 * SaveAndCommit. SaveList also calls Save inside its loop, because later steps read the Id values.
 * A nested STRMember class carries member details as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 客户控信
    /// </summary>
    public partial class MemberControl : LogicBase
    {
        /// <summary>
        /// 获取在指定周期内欠账激活会员
        /// </summary>
        /// <param name="shopCode">欠账发生门店</param>
        /// <param name="day">欠账激活周期</param>
        /// <returns></returns>
        public IList GetArrearageMember(string shopCode, int day)
        {
            // Joins member info to member data on shop and member code, skipping deleted members,
            // zero or negative arrearage and the 9999-12-31 arrearage time. A row matches when
            // arrearagetime plus day days, cut to yyyy-mm-dd by style 23, equals today's date. For
            // example, with day = 30 a debt recorded exactly 30 days ago matches at any time of
            // day, while one 29 or 31 days old does not.
            string sql = string.Format(@"select mi.name,mi.shopname,mi.mobile,md.Arrearage,md.ArrearageTime from  tbmemberinfo mi
inner join tbmemberData md
on mi.shopcode=md.shopcode and mi.deletestate=0 and mi.membernum=md.membercode and  Arrearage>0 and arrearagetime!='9999-12-31 00:00:00.000' 
 and mi.shopcode='{0}' 
and  CONVERT(varchar(100), (DATEadd([Day],{1}, arrearagetime)), 23) = CONVERT(varchar(100), GETDATE(), 23)",                 
                EscapeSqlText(shopCode), day);
            // The result is untyped, holding the five selected columns per row.
            return base.LoadListFroSQL(sql);
        }

        /// <summary>
        /// 获取指定距离天数流失的客户
        /// </summary>
        /// <param name="oneDate">流失时间最小的一天</param>
        /// <param name="twoDate">流失时间稍微大一点的一天</param>
        /// <returns></returns>
        public IList GetLostMember(string oneDate,string twoDate)
        {
            // md.comeondate is rendered as yyyy-mm-dd text by style 23 and compared with each
            // argument as text, so an argument only matches in that exact form. There is no shop
            // filter, so members of every shop are returned.
            string sql = string.Format(@"select  mi.name,mi.shopname,mi.mobile, md.comeondate from tbmemberinfo mi inner join tbmemberdata md 
            on  mi.shopcode=md.shopcode and mi.deletestate=0 and mi.membernum=md.membercode and  ((CONVERT(varchar(100), '{0}', 23) = CONVERT(varchar(100), md.comeondate, 23)) or  (CONVERT(varchar(100), '{1}', 23) = CONVERT(varchar(100), md.comeondate, 23)))",
                EscapeSqlText(oneDate), EscapeSqlText(twoDate));
            return base.LoadListFroSQL(sql);
        }

        /// <summary>
        /// 获取按客户来自分组的新增客户的对应月的新增人数 按月查找 
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList GetMonthNewMember(int year, int month, string shopcode)
        {
            // tb1 holds the members whose AddDate falls in the given year and month for the shop;
            // the WHERE on tbMemberInfo keeps only data rows that have an info row. tb2 holds that
            // month's consumption records for the shop, dropping codes ending in '-' and any code
            // whose '-'-suffixed twin exists. tb3 supplies the source name. Year and month are
            // compared as quoted text, so month = 3 becomes month(...)='3'.
            string sql = "select " +
                        "tb1.MemberNum," +
                        "tb1.Name," +
                        "tb1.Mobile," +
                        "tb1.ServiceEmployeeName," +
                        "tb1.ParentMemberName," +
                        "tb1.MemberSourceCode," +
                        "tb2.adddate," +
                        "tb2.ConsumeGoodsName," +
                        "tb2.Sales," +
                        "tb3.Name as sourcename " +
                "from  (select tbMemberInfo.* from tbMemberData left join tbMemberInfo on tbMemberData.MemberCode=tbMemberInfo.MemberNum " +
                "and tbMemberData.shopcode=tbMemberInfo.shopcode where  " +
                    "year(tbMemberInfo.AddDate)='" + year + "' " +
                    "and month(tbMemberInfo.AddDate)='" + month + "' " +
                    "and tbMemberData.shopcode='" + EscapeSqlText(shopcode) + "' and tbMemberInfo.shopcode='" + EscapeSqlText(shopcode) + "') tb1 " +
                 "left join " +
                "(select * from tbConsumptionInformation  where ConsumptionCode not like '%-'  " +
                        "and ConsumptionCode+'-' not in  ( select ConsumptionCode from tbConsumptionInformation where ConsumptionCode like  '%-' AND shopcode = '" + EscapeSqlText(shopcode) + "'  )  " +
                    "and  shopcode='" + EscapeSqlText(shopcode) + "' " +
                    "and year(ConsumptionDate)='" + year + "' " +
                    "and month(ConsumptionDate)='" + month + "')  tb2" +
                 " on  tb1.MemberNum=tb2.Membercode and tb1.shopcode=tb2.shopcode " +
                 "left join ( select code,shopcode,name from  mMemberSource where shopcode='" + EscapeSqlText(shopcode) + "') tb3 " +
                 "on tb1.MemberSourceCode=tb3.code and  tb1.shopcode=tb3.shopcode" +
                " where  year(tb1.adddate)='" + year + "' and month(tb1.adddate)='" + month + "' order by tb1.membernum,tb2.adddate asc";
            // Because tb2 is left-joined, a member with no consumption that month still appears
            // once with empty consumption columns. A member with several records appears once per
            // record, ordered by member number and then consumption add date.
            return base.LoadListFroSQL(sql);
        }
        /// <summary>
        /// 获取总部发送的客户信息
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<MemberInfo> GetAllMemberInfoList(string shopCode, long lastmodifiedticks)
        {
            // Only rows with lastmodifiedticks strictly greater than the argument are returned,
            // oldest first. Passing the largest ticks of the previous batch fetches just later
            // changes, and rows with exactly that ticks value are not fetched again.
            string sql = string.Format(@"select * from  tbmemberinfo where shopcode='{0}' and lastmodifiedticks>{1} order by lastmodifiedticks asc ", EscapeSqlText(shopCode), lastmodifiedticks);
            return base.LoadListFroSQL<MemberInfo>(sql, "tbmemberinfo");
        }
        /// <summary>
        /// 获取总部发送的客户档案
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<MemberData> GetAllMemberDataList(string shopCode, long lastmodifiedticks)
        {
            // Uses the same watermark rule as GetAllMemberInfoList, applied to tbmemberdata.
            string sql = string.Format(@"select * from  tbmemberdata where shopcode='{0}'  and lastmodifiedticks>{1} order by lastmodifiedticks asc ", EscapeSqlText(shopCode), lastmodifiedticks);
            return base.LoadListFroSQL<MemberData>(sql, "tbmemberdata");
        }

        /// <summary>
        /// Writes the cards and the member data in one writer and commits them together.
        /// </summary>
        public bool SaveMemberCardInfoList(IList<MemberCardInfo> targetList, IList<MemberData> memberdataList)
        {
            try
            {
                XControl_Writer writer = new XControl_Writer();
                foreach (MemberCardInfo target in targetList)
                {
                    // Every card is queued as a plain insert.
                    writer.AddInsertObject(target);
                }
                foreach (MemberData memberdata in memberdataList)
                {
                    // Member data is queued as insert-or-update, so existing records can be sent
                    // again.
                    writer.AddInsertOrUpdateObject(memberdata);
                }
                // Nothing reaches the commit until both lists are queued; with two empty lists it
                // commits an empty batch.
                return writer.SaveAndCommit();
              
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, so callers see the writer's exception
                // unchanged.
                throw;
            }
        }

        /// <summary>
        /// For each member, writes the info row, a zeroed data record and three largess cards.
        /// Everything is committed once after the loop. An empty list commits nothing.
        /// </summary>
        public bool SaveList(IList<MemberInfo> targetList)
        {
            XControl_Writer writer = new XControl_Writer();
            foreach (MemberInfo info in targetList)
            {
                writer.AddInsertObject(info);
                // The lines below read info.Id, so this Save has to come before them.
                writer.Save();

                // A member number is derived only when it is blank after trimming. Id 42 gives
                // "00042", and an Id of six or more digits is kept in full. MemberNum must not be
                // null here, since Trim is called on it.
                if (info.MemberNum.Trim().Length == 0)
                {
                    info.MemberNum = info.Id.ToString("00000");
                }
                // The new data record starts with zero balances and points and empty card code and
                // password. Its first visit date is the member's add date.
                MemberData memberData = new MemberData();
                memberData.EntityCardCode = "";
                memberData.AddDate = info.AddDate;
                memberData.Arrearage = 0;
                memberData.Password = "";
                memberData.ComeOnDate = info.AddDate;
                memberData.ComeOnNum = 0;
                memberData.ConsumptionSum = 0;
                memberData.LargessSum = 0;
                memberData.Integal = 0;
                memberData.IntegalSum = 0;
                // This reads MemberNum after the fallback above, so a generated number is used.
                memberData.MemberCode = info.MemberNum;
                memberData.Name = info.Name;
                memberData.ShopCode = info.ShopCode;
                memberData.ShopName = info.ShopName;
                memberData.Subscription = 0;

                writer.AddInsertObject(memberData);

                // Each of the three cards starts from NewLargessCard(info) and is queued and saved
                // before its Id is read.
                MemberCardInfo memberCardInfo = NewLargessCard(info);
                writer.AddInsertObject(memberCardInfo);

                writer.Save();
                memberCardInfo.MemberName = info.Name;
                memberCardInfo.MemberCode = info.MemberNum;
                memberCardInfo.MemberCardTypeCode = "999";
                memberCardInfo.MemberCardTypeName = "赠送卡";
                // In a custom numeric format the letters z and s are copied as literals, so Id 7
                // gives "zs00007".
                memberCardInfo.Code = memberCardInfo.Id.ToString("zs00000");

                // The second card differs from the first in type 998 and in clearing
                // OnlyBuyGoodsState.
                memberCardInfo = NewLargessCard(info);
                writer.AddInsertObject(memberCardInfo);
                writer.Save();
                memberCardInfo.OnlyBuyGoodsState = false;
                memberCardInfo.MemberName = info.Name;
                memberCardInfo.MemberCode = info.MemberNum;
                memberCardInfo.MemberCardTypeCode = "998";
                memberCardInfo.MemberCardTypeName = "赠送卡（只能买项目）";
                memberCardInfo.Code = memberCardInfo.Id.ToString("zs00000");

                // The third card is type 997 and clears OnlyBuyUnitState.
                memberCardInfo = NewLargessCard(info);
                writer.AddInsertObject(memberCardInfo);
                writer.Save();
                memberCardInfo.OnlyBuyUnitState = false;
                memberCardInfo.MemberName = info.Name;
                memberCardInfo.MemberCode = info.MemberNum;
                memberCardInfo.MemberCardTypeCode = "997";
                memberCardInfo.MemberCardTypeName = "赠送卡（只能买商品）";
                memberCardInfo.Code = memberCardInfo.Id.ToString("zs00000");
            }
            // Returns whether the final commit succeeded.
            return writer.SaveAndCommit();
        }

        /// <summary>
        /// Both fields are static, so a single value and lock object are shared by every
        /// MemberControl instance.
        /// </summary>
        private static long _maxId = 0;
        private static object _lock = new object();

        /// <summary>
        /// 客户对象
        /// </summary>
        public class STRMember
        {
            /// <summary>
            /// Every member detail, including amounts, dates and points, is kept as a string.
            /// Fields without initializers start as null, unlike the three later fields set to
            /// empty strings.
            /// </summary>
            private string _name;
            private string _sex;
            private string _mobile;
            private string _phone;
            private string _comeOnDate;
            private string _arrearage;
            private string _subscription;
            private string _birthday;
            private string _memberCode;
            private string _memo;
            private string _intergal;
            /// <summary>
            /// _lunar and _solar are separate flags, and nothing here keeps them from both being
            /// true.
            /// </summary>
            private bool _lunar;
            private bool _solar;
            private string _memberState;
            /// <summary>
            ///客户姓名
            /// </summary>
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            /// <summary>
            ///性别
            /// </summary>
            public string Sex
            {
                get { return _sex; }
                set { _sex = value; }
            }
            /// <summary>
            ///手机号码
            /// </summary>
            public string Mobile
            {
                get { return _mobile; }
                set { _mobile = value; }
            }

            /// <summary>
            ///固定电话
            /// </summary>
            public string Phone
            {
                get { return _phone; }
                set { _phone = value; }
            }

            /// <summary>
            ///来店时间
            /// </summary>
            public string ComeOnDate
            {
                get { return _comeOnDate; }
                set { _comeOnDate = value; }
            }

            /// <summary>
            ///欠款额度
            /// </summary>
            public string Arrearage
            {
                get { return _arrearage; }
                set { _arrearage = value; }
            }

            /// <summary>
            ///认购金额
            /// </summary>
            public string Subscription
            {
                get { return _subscription; }
                set { _subscription = value; }
            }

            /// <summary>
            ///生日
            /// </summary>
            public string Birthday
            {
                get { return _birthday; }
                set { _birthday = value; }
            }

            /// <summary>
            ///客户编码
            /// </summary>
            public string MemberCode
            {
                get { return _memberCode; }
                set { _memberCode = value; }
            }

            /// <summary>
            ///备注
            /// </summary>
            public string Memo
            {
                get { return _memo; }
                set { _memo = value; }
            }


            /// <summary>
            ///积分
            /// </summary>
            public string Intergal
            {
                get { return _intergal; }
                set { _intergal = value; }
            }

            /// <summary>
            ///阳历或者阴历
            /// </summary>
            public bool Lunar
            {
                get { return _lunar; }
                set { _lunar = value; }
            }
            /// <summary>
            /// 客户状态
            /// </summary>
            public string MemberState
            {
                get { return _memberState; }
                set { _memberState = value; }
            }
            
            /// <summary>
            ///公历或者农历
            /// </summary>
            public bool Solar
            {
                get { return _solar; }
                set { _solar = value; }
            }

            /// <summary>
            ///服务员
            /// </summary>
            private string _serviceEmployeeName = "";

            /// <summary>
            ///服务员
            /// </summary>
            public string ServiceEmployeeName
            {
                get { return _serviceEmployeeName; }
                set { _serviceEmployeeName = value; }
            }

            /// <summary>
            ///累计消费金额
            /// </summary>
            private string _consumptionSum = "";

            /// <summary>
            ///累计消费金额
            /// </summary>
            public string ConsumptionSum
            {
                get { return _consumptionSum; }
                set { _consumptionSum = value; }
            }

            /// <summary>
            ///卡余额
            /// </summary>
            private string _cardblance = "";

            /// <summary>
            ///卡余额
            /// </summary>
            public string Cardblance
            {
                get { return _cardblance; }
                set { _cardblance = value; }
            }
        }

    }
}
