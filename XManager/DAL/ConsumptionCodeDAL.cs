using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 单据号：an employee's valid tickets (those with a commission row of the employee) from start's
    /// day through end's day in a shop, as rows {ticket code, day number} where day 1 is start's
    /// day; the member counts come as rows {day number, members}.
    /// </summary>
    public class ConsumptionCodeDAL : DALBase
    {
        private IList Tickets(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, string condition, params object[] args)
        {
            List<object> all = new List<object> { "start", startDate.Date, "end", endDate.Date.AddDays(1), "employee", employeeCode, "shop", shopCode };
            all.AddRange(args);
            IList<object[]> rows = Query<object[]>("select distinct c.ConsumptionCode, c.ConsumptionDate from ConsumptionInformation c where c.ConsumptionDate >= :start and c.ConsumptionDate < :end and c.ShopCode = :shop"
                + " and exists (from ConsumptionRoyalty r where r.ConsumptionCode = c.ConsumptionCode and r.EmployeeCode = :employee) and " + condition + ConsumptionInfoDAL.ValidLine + " order by c.ConsumptionDate, c.ConsumptionCode", all.ToArray());
            return rows.GroupBy(r => (string)r[0]).Select(g => new object[] { g.Key, ((DateTime)g.First()[1]).Date.Subtract(startDate.Date).Days + 1 }).ToList();
        }

        private static string PaidBy(string payTypes)
        {
            return "exists (from ConsumptionForPayMatter p where p.ConsumptionCode = c.ConsumptionCode and p.PayTypeCode in (" + payTypes + "))";
        }

        /// <summary>
        /// 现金消费：tickets with a payment other than a card, gift or arrears.
        /// </summary>
        public IList GetComsumptionCode(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return Tickets(startDate, endDate, employeeCode, shopCode, "exists (from ConsumptionForPayMatter p where p.ConsumptionCode = c.ConsumptionCode and p.PayTypeCode not in (:card))", "card", new[] { "020", "050", "070" });
        }

        /// <summary>
        /// 划会员卡：tickets paid from a member card.
        /// </summary>
        public IList GetConsumptionCodeHuaMemberCard(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return Tickets(startDate, endDate, employeeCode, shopCode, PaidBy(":card"), "card", new[] { "020" });
        }

        /// <summary>
        /// 划赠送金额：tickets paid with gift money.
        /// </summary>
        public IList GetConsumptionCodeHuaSendMemberCard(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return Tickets(startDate, endDate, employeeCode, shopCode, PaidBy(":card"), "card", new[] { "050" });
        }

        /// <summary>
        /// 赠送服务：tickets with a gifted service line (its card code marked "zs").
        /// </summary>
        public IList GetConsumptionCodeSendUnitServiceAchievement(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return Tickets(startDate, endDate, employeeCode, shopCode, "c.ConsumptionType = '项目' and c.MemberCardCode like '%zs%'");
        }

        /// <summary>
        /// 每日会员人数：members the employee served, per day.
        /// </summary>
        public IList GetMemberSum(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            IList<object[]> rows = Query<object[]>("select distinct c.ConsumptionDate, c.MemberCode from ConsumptionInformation c where c.ConsumptionDate >= :start and c.ConsumptionDate < :end and c.ShopCode = :shop and c.MemberCode <> ''"
                + " and exists (from ConsumptionRoyalty r where r.ConsumptionCode = c.ConsumptionCode and r.EmployeeCode = :employee)" + ConsumptionInfoDAL.ValidLine,
                "start", startDate.Date, "end", endDate.Date.AddDays(1), "shop", shopCode, "employee", employeeCode);
            return rows.GroupBy(r => ((DateTime)r[0]).Date).OrderBy(g => g.Key)
                .Select(g => new object[] { g.Key.Subtract(startDate.Date).Days + 1, g.Select(r => r[1]).Distinct().Count() }).ToList();
        }
    }
}
