using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 工作分配：reminder lists of the local shop (RunTimeData.Instance.LocalShop). Each row is a
    /// valid (not deleted) member's, with 会员编号, 姓名, 手机号 and 服务员工, then the figures of the
    /// list; rows come in code order.
    /// </summary>
    public class 工作分配DAL : DALBase
    {
        private static string Shop
        {
            get { return RunTimeData.Instance.LocalShop.ShopCode; }
        }

        private IList<IDictionary<string, object>> Rows<T>(IEnumerable<T> list, Func<T, string> member, Func<T, object[]> figures)
        {
            Dictionary<string, MemberInfo> members = Query<MemberInfo>("from MemberInfo m where m.ShopCode = :shop and m.DeleteState = false order by m.Id", "shop", Shop)
                .Where(m => m.MemberNum != null).GroupBy(m => m.MemberNum).ToDictionary(g => g.Key, g => g.First());
            List<IDictionary<string, object>> rows = new List<IDictionary<string, object>>();
            foreach (T item in list)
            {
                MemberInfo m;
                if (member(item) != null && members.TryGetValue(member(item), out m))
                {
                    Dictionary<string, object> row = new Dictionary<string, object> { { "会员编号", m.MemberNum }, { "姓名", m.Name }, { "手机号", m.Mobile ?? "" }, { "服务员工", m.ServiceEmployeeName ?? "" } };
                    object[] pairs = figures(item);
                    for (int i = 0; i + 1 < pairs.Length; i += 2)
                    {
                        row[(string)pairs[i]] = pairs[i + 1];
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// 欠费顾客：members owing more than money (欠款金额, 欠款时间, 最后到店时间, 实体卡号).
        /// </summary>
        public IList<IDictionary<string, object>> Get欠款顾客List(int money)
        {
            IList<MemberData> data = Query<MemberData>("from MemberData d where d.ShopCode = :shop and d.Arrearage > :money order by d.MemberCode, d.Id", "shop", Shop, "money", (decimal)money);
            return Rows(data, d => d.MemberCode, d => new object[] { "欠款金额", d.Arrearage, "欠款时间", d.ArrearageTime, "最后到店时间", d.ComeOnDate, "实体卡号", d.EntityCardCode ?? "" });
        }

        /// <summary>
        /// 次卡剩余次数：times cards with 1 to times uses left (次卡编号, 实体卡号, 次卡类型, 总次数, 剩余次数,
        /// 到期日期). A card without its own count (AllTimes 0) counts the times of its valid items.
        /// </summary>
        public IList<IDictionary<string, object>> Get次卡剩余次数List(int times)
        {
            IList<MemberTimesCard> cards = Query<MemberTimesCard>("from MemberTimesCard t where t.ShopCode = :shop and t.DeleteState = false order by t.Code, t.Id", "shop", Shop);
            ILookup<string, MemberTimesCardItem> items = Query<MemberTimesCardItem>("from MemberTimesCardItem i where i.ShopCode = :shop and i.DeleteState = false", "shop", Shop).ToLookup(i => i.TimesCardCode);
            Func<MemberTimesCard, long> all = t => t.AllTimes != 0 ? t.AllTimes : items[t.Code].Sum(i => i.AllTimes);
            Func<MemberTimesCard, int> left = t => t.AllTimes != 0 ? t.ResidualTimes : items[t.Code].Sum(i => i.ResidualTimes);
            return Rows(cards.Where(t => left(t) > 0 && left(t) <= times), t => t.MemberCode,
                t => new object[] { "次卡编号", t.Code, "实体卡号", t.EntityCardCode ?? "", "次卡类型", t.CardTypeName ?? "", "总次数", all(t), "剩余次数", left(t), "到期日期", t.EndDate });
        }

        /// <summary>
        /// 会员卡将到期：enabled member cards expiring from today through date's day (卡号, 实体卡号, 卡类型,
        /// 余额, 到期日期).
        /// </summary>
        public IList<IDictionary<string, object>> Get会员卡将到期List(DateTime date)
        {
            IList<MemberCardInfo> cards = Query<MemberCardInfo>("from MemberCardInfo c where c.ShopCode = :shop and c.DeleteState = false and c.CardState = true"
                + " and c.NullificationDate >= :today and c.NullificationDate < :end order by c.Code, c.Id", "shop", Shop, "today", DateTime.Today, "end", date.Date.AddDays(1));
            return Rows(cards, c => c.MemberCode, c => new object[] { "卡号", c.Code, "实体卡号", c.EntityCardCode ?? "", "卡类型", c.MemberCardTypeName ?? "", "余额", c.CardBalance, "到期日期", c.NullificationDate });
        }
    }
}
