/*
 * Reads and writes EmployeeInfo rows by joining shared HQL fragments. Valid means not deleted, and
 * Working also drops departed employees. InShop adds a shop condition, Order sorts by employee
 * number then Id, and RoyaltyJob keeps employees whose job in their own shop is marked for
 * royalty. Lookups go through Query and QueryFirst, and writes go through Save, TryWrite and
 * Execute. The departure-tracking methods follow PreEmployeeNum links between the records of one
 * person. The turnover methods sum payments or times-card service values over half-open day
 * windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 员工数据访问：valid = not deleted; the working lists also leave out departed (离职) employees.
    /// The built-in server accounts have EmployeeNum "A" / "B"; a shop's A account is named after
    /// the shop.
    /// </summary>
    public class EmployeeDAL : DALBase
    {
        /// <summary>
        /// Stored in EmployeeNum. Creating the A account, updating its password and the except-A
        /// lists all match on this value.
        /// </summary>
        public const string ServerA = "A";
        public const string ServerB = "B";

        /// <summary>
        /// Every fragment uses alias e. InShop, Order and RoyaltyJob refer to e, so they can only
        /// be appended after Valid or Working.
        /// </summary>
        private const string Valid = "from EmployeeInfo e where e.DeleteState = false";
        private const string Working = Valid + " and e.IsSeparation = false";
        /// <summary>
        /// Starts with " and ", so it must follow a where clause. It binds parameter shop, which
        /// each caller passes.
        /// </summary>
        private const string InShop = " and e.ShopCode = :shop";
        /// <summary>
        /// Id after EmployeeNum keeps rows with the same number in a fixed order, which decides the
        /// row QueryFirst returns.
        /// </summary>
        private const string Order = " order by e.EmployeeNum, e.Id";
        /// <summary>
        /// Correlated on e.ShopCode, so a job code marked for royalty in one shop does not qualify
        /// an employee of another shop.
        /// </summary>
        private const string RoyaltyJob = " and e.JobCode in (select j.Code from JobInfo j where j.ShopCode = e.ShopCode and j.IsRoyalty = true)";

        #region 服务器账号

        /// <summary>
        /// Creates the A account only when the shop has no undeleted one, so repeated calls still
        /// leave just one.
        /// </summary>
        public void saveEmployeeForServerA(string shopcode, string shopname)
        {
            // The cast to object calls DALBase.Save rather than this class's Save(EmployeeInfo).
            // The insert therefore skips the code-assigning step, and a failure throws instead of
            // returning false.
            if (QueryFirst<EmployeeInfo>(Valid + InShop + " and e.EmployeeNum = :a", "shop", shopcode, "a", ServerA) == null)
            {
                // No one logs in as A until its password is set (UpdateEmployeeAPassword).
                Save((object)new EmployeeInfo { EmployeeNum = ServerA, Number = ServerA, Name = shopname, ShopCode = shopcode, ShopName = shopname, CanLogin = true, Password = Guid.NewGuid().ToString("N") });
            }
        }

        public void UpdateEmployeeAPassword(string shopcode, string shopname, string newPassword)
        {
            // A bulk HQL update. It changes every undeleted A row of the shop and sets both Name
            // and ShopName to the shop name. With no such row nothing changes and no error is
            // raised.
            Execute("update EmployeeInfo set Password = :password, Name = :name, ShopName = :name where EmployeeNum = :a and ShopCode = :shop and DeleteState = false",
                "password", newPassword, "name", shopname, "a", ServerA, "shop", shopcode);
        }

        /// <summary>
        /// 本店名为 name 的 A 账号，没有时为 null
        /// </summary>
        public EmployeeInfo IsExistsA(string name, string shopcode)
        {
            return QueryFirst<EmployeeInfo>(Valid + InShop + " and e.EmployeeNum = :a and e.Name = :name", "shop", shopcode, "a", ServerA, "name", name);
        }

        public IList LoadValidAllExceptA()
        {
            // Works across all shops and keeps working employees only. LoadValidAllExceptB is the
            // same query without the B account.
            return (IList)Query<EmployeeInfo>(Working + " and e.EmployeeNum <> :a" + Order, "a", ServerA);
        }

        public IList LoadValidAllExceptB()
        {
            return (IList)Query<EmployeeInfo>(Working + " and e.EmployeeNum <> :b" + Order, "b", ServerB);
        }

        /// <summary>
        /// 除A外的员工编号及姓名：rows of object[] { EmployeeNum, Name }.
        /// </summary>
        public IList LoadAllExceptA(string shopcode)
        {
            // Starts from Valid, not Working, so departed employees are kept here, unlike the two
            // lists above.
            return (IList)Query<object[]>("select e.EmployeeNum, e.Name " + Valid + InShop + " and e.EmployeeNum <> :a" + Order, "shop", shopcode, "a", ServerA);
        }

        #endregion

        #region 查询

        /// <summary>
        /// The WithLiZhi variants start from Valid and so include departed employees. LoadValidAll
        /// and LoadEmployeeAll use Working and leave them out.
        /// </summary>
        public IList LoadValidAllWithLiZhi()
        {
            return (IList)Query<EmployeeInfo>(Valid + Order);
        }

        public IList LoadValidAllWithLiZhi(string shopcode)
        {
            return (IList)Query<EmployeeInfo>(Valid + InShop + Order, "shop", shopcode);
        }

        public IList LoadValidAll()
        {
            return (IList)Query<EmployeeInfo>(Working + Order);
        }

        public IList LoadValidAll(string shopcode)
        {
            return (IList)Query<EmployeeInfo>(Working + InShop + Order, "shop", shopcode);
        }

        public IList<EmployeeInfo> LoadEmployeeAll()
        {
            return Query<EmployeeInfo>(Working + Order);
        }

        public IList<EmployeeInfo> LoadEmployeeAll(string shopCode)
        {
            return Query<EmployeeInfo>(Working + InShop + Order, "shop", shopCode);
        }

        public EmployeeInfo LoadEmployeeByTel(string tel)
        {
            // Searches all shops and working employees only. LoadByPhone is limited to the shop
            // but includes departed employees. NewLoadByPhone is limited to the shop and working
            // employees.
            return QueryFirst<EmployeeInfo>(Working + " and e.Phone = :tel" + Order, "tel", tel);
        }

        public EmployeeInfo LoadByPhone(string phone, string shopcode)
        {
            return QueryFirst<EmployeeInfo>(Valid + InShop + " and e.Phone = :phone" + Order, "shop", shopcode, "phone", phone);
        }

        public EmployeeInfo NewLoadByPhone(string phone, string shopcode)
        {
            return QueryFirst<EmployeeInfo>(Working + InShop + " and e.Phone = :phone" + Order, "shop", shopcode, "phone", phone);
        }

        /// <summary>
        /// 按编号读取本店员工，含已删除的
        /// </summary>
        public EmployeeInfo loadByEmployCode(string shopCode, string employCode)
        {
            // Ordering by DeleteState puts undeleted before deleted, so a deleted record is
            // returned only when the shop has no undeleted one with that number.
            return QueryFirst<EmployeeInfo>("from EmployeeInfo e where e.ShopCode = :shop and e.EmployeeNum = :code order by e.DeleteState, e.Id", "shop", shopCode, "code", employCode);
        }

        public EmployeeInfo NewloadByEmployCode(string employCode)
        {
            // Ignores the shop: the first valid employee with the number in any shop, by Id.
            return Load(employCode);
        }

        public EmployeeInfo NewloadByEmployCode(string shopCode, string employCode)
        {
            return Load(employCode, shopCode);
        }

        public IList<EmployeeInfo> NewloadByEmployCodeList(string employCode, string shopCode)
        {
            return Query<EmployeeInfo>(Valid + InShop + " and e.EmployeeNum = :code" + Order, "shop", shopCode, "code", employCode);
        }

        public IList<EmployeeInfo> GetDeleteEmployCodeList(string shopCode)
        {
            // Deleted employees of the shop, departed or not.
            return Query<EmployeeInfo>("from EmployeeInfo e where e.DeleteState = true" + InShop + Order, "shop", shopCode);
        }

        public EmployeeInfo Load(string code)
        {
            return QueryFirst<EmployeeInfo>(Valid + " and e.EmployeeNum = :code" + Order, "code", code);
        }

        public EmployeeInfo Load(string code, string shopcode)
        {
            return QueryFirst<EmployeeInfo>(Valid + InShop + " and e.EmployeeNum = :code" + Order, "shop", shopcode, "code", code);
        }

        public EmployeeInfo Load(long code)
        {
            // Has no order clause because Id matches at most one row. The deleted check still
            // applies.
            return QueryFirst<EmployeeInfo>(Valid + " and e.Id = :id", "id", code);
        }

        public EmployeeInfo Load(long code, string shopcode)
        {
            return QueryFirst<EmployeeInfo>(Valid + InShop + " and e.Id = :id", "shop", shopcode, "id", code);
        }

        public IList<EmployeeInfo> LoadByNumber(string number)
        {
            return Query<EmployeeInfo>(Valid + " and e.Number = :number" + Order, "number", number);
        }

        public EmployeeInfo LoadEmployeeInfo(string name)
        {
            return QueryFirst<EmployeeInfo>(Valid + " and e.Name = :name" + Order, "name", name);
        }

        public EmployeeInfo LoadByAttendance(string attendanceCode)
        {
            return QueryFirst<EmployeeInfo>(Working + " and e.AttendanceNum = :code" + Order, "code", attendanceCode);
        }

        /// <summary>
        /// 模糊查询：name, code, number or phone containing the text.
        /// </summary>
        public IList Search(string text)
        {
            // The trimmed text is wrapped in % on both sides, so a null or empty text matches
            // every valid employee. Any % or _ inside the text also acts as a wildcard.
            return (IList)Query<EmployeeInfo>(Valid + " and (e.Name like :text or e.EmployeeNum like :text or e.Number like :text or e.Phone like :text)" + Order,
                "text", "%" + (text ?? "").Trim() + "%");
        }

        /// <summary>
        /// 员工的最后一条考勤记录
        /// </summary>
        public Attendance LoadDeleteAttendence(EmployeeInfo e)
        {
            // Sorted newest first. Id descending settles ties within the same date. Returns null
            // when the employee has no records in their own shop.
            return QueryFirst<Attendance>("from Attendance a where a.EmployeeCode = :code and a.ShopCode = :shop order by a.AttendanceDate desc, a.Id desc", "code", e.EmployeeNum, "shop", e.ShopCode);
        }

        public IList LoadRebateAll()
        {
            // Rebate jobs are matched in the employee's own shop, the same way RoyaltyJob does for
            // royalty jobs.
            return (IList)Query<EmployeeInfo>(Working + " and e.JobCode in (select j.Code from JobInfo j where j.ShopCode = e.ShopCode and j.IsRebate = true)" + Order);
        }

        public IList<EmployeeInfo> LoadRoyaltyEmployeeList()
        {
            return Query<EmployeeInfo>(Working + RoyaltyJob + Order);
        }

        public IList<EmployeeInfo> LoadRoyaltyEmployeeList(string shopcode)
        {
            return Query<EmployeeInfo>(Working + InShop + RoyaltyJob + Order, "shop", shopcode);
        }

        public IList LoadRoyaltyEmployeeList(string shopcode, string strdepartmentcode)
        {
            return (IList)Query<EmployeeInfo>(Working + InShop + " and e.DepartmentCode = :dept" + RoyaltyJob + Order, "shop", shopcode, "dept", strdepartmentcode);
        }

        public IList<EmployeeInfo> LoadRoyaltyEmployeeListByEmployeeCode(string EmployeeCode, string ShopCode)
        {
            return Query<EmployeeInfo>(Working + InShop + " and e.EmployeeNum = :code" + RoyaltyJob + Order, "shop", ShopCode, "code", EmployeeCode);
        }

        public IList<EmployeeInfo> LoadRoyaltyEmployeeListByJobCode(string JobCode, string ShopCode)
        {
            return Query<EmployeeInfo>(Working + InShop + " and e.JobCode = :job" + RoyaltyJob + Order, "shop", ShopCode, "job", JobCode);
        }

        public IList<EmployeeInfo> LoadDepartmentEmployee(string shopcode, string strdepartmentcode)
        {
            return Query<EmployeeInfo>(Working + InShop + " and e.DepartmentCode = :dept" + Order, "shop", shopcode, "dept", strdepartmentcode);
        }

        public IList<EmployeeInfo> LoadLoginList()
        {
            return Query<EmployeeInfo>(Working + " and e.CanLogin = true" + Order);
        }

        public IList<EmployeeInfo> GetEmployeeWage()
        {
            return LoadEmployeeAll();
        }

        public IList<EmployeeInfo> GetEmployeeWage(string shopcode)
        {
            return LoadEmployeeAll(shopcode);
        }

        public IList<EmployeeInfo> GetEmployeeWage(string shopcode, string Jobcode)
        {
            return Query<EmployeeInfo>(Working + InShop + " and e.JobCode = :job" + Order, "shop", shopcode, "job", Jobcode);
        }

        /// <summary>
        /// 该员工是否有提成记录
        /// </summary>
        public bool HaveEmployeeRoyalty(string employeeCode)
        {
            // Only existence is checked, in any shop, so QueryFirst reads at most one royalty row.
            return QueryFirst<ConsumptionRoyalty>("from ConsumptionRoyalty r where r.EmployeeCode = :code", "code", employeeCode) != null;
        }

        /// <summary>
        /// 检测标识卡号：-1 no valid employee has it, 0 another employee has it, 1 this employee has it.
        /// </summary>
        public int checkAttendanceNum(string AttendanceNum, string EmployeeNum)
        {
            // Departed employees are included, since the query uses Valid.
            IList<EmployeeInfo> bound = Query<EmployeeInfo>(Valid + " and e.AttendanceNum = :num" + Order, "num", AttendanceNum);
            if (bound.Count == 0)
            {
                return -1;
            }
            // The number comparison ignores case. For example, if the card is bound to e01 and E01
            // is passed, the result is 1. If it is bound only to other numbers, the result is 0.
            return bound.Any(e => string.Equals(e.EmployeeNum, EmployeeNum, StringComparison.OrdinalIgnoreCase)) ? 1 : 0;
        }

        #endregion

        #region 登录

        public EmployeeInfo Login(string name, string password)
        {
            return Login(name, password, null);
        }

        /// <summary>
        /// 登录：a working employee allowed to log in, by name or number (in the shop when one is
        /// given), whose password matches exactly; null otherwise.
        /// </summary>
        public EmployeeInfo Login(string name, string password, string shopcode)
        {
            // With a null shopcode the parameter binds as a null string and the shop test passes
            // for every row. The name matches either Name or Number.
            IList<EmployeeInfo> list = Query<EmployeeInfo>(Working + " and e.CanLogin = true and (e.Name = :name or e.Number = :name) and (:shop is null or e.ShopCode = :shop)" + Order,
                "name", name, "shop", shopcode);
            // Passwords are checked in memory in Order's order. Two employees sharing a name can
            // therefore each log in with their own password, and the first match wins.
            return list.FirstOrDefault(e => PasswordMatches(e, password));
        }

        /// <summary>
        /// 工号和密码：the working employees with the number whose password matches exactly.
        /// </summary>
        internal IList<EmployeeInfo> LoadByNumberAndPassword(string number, string password)
        {
            return Query<EmployeeInfo>(Working + " and e.Number = :number" + Order, "number", number).Where(e => PasswordMatches(e, password)).ToList();
        }

        internal static bool PasswordMatches(EmployeeInfo employee, string password)
        {
            // The comparison is case-sensitive, and null on either side counts as empty. An
            // employee without a password matches a null or empty input.
            return string.Equals(employee.Password ?? "", password ?? "", StringComparison.Ordinal);
        }

        #endregion

        #region 保存

        /// <summary>
        /// 保存员工：a new employee without a code gets its Id as "0000".
        /// </summary>
        public bool Save(EmployeeInfo employee)
        {
            // Any exception is logged and turned into false. The row and its generated number go
            // through in one transaction.
            return TryWrite("保存员工失败", session =>
            {
                // Saves first so a new row gets an Id before the number is built from it.
                session.SaveOrUpdate(employee);
                if (string.IsNullOrEmpty(employee.EmployeeNum))
                {
                    // Flushing pushes the insert to the database before Id is read. The new
                    // EmployeeNum is then written when the transaction commits. For example, Id 7
                    // gives 0007 and Id 12345 gives 12345.
                    session.Flush();
                    employee.EmployeeNum = employee.Id.ToString("0000");
                }
            });
        }

        /// <summary>
        /// 删除：marks the employee deleted.
        /// </summary>
        public void Delete(long id)
        {
            // A soft delete by Id. Valid-based queries stop returning the row, but
            // loadByEmployCode and the chain lookups still see it.
            Execute("update EmployeeInfo set DeleteState = true where Id = :id", "id", id);
        }

        #endregion

        #region 离职员工跟踪

        public IList LoadSeparationAllEmployee()
        {
            // Departed but not deleted, in all shops.
            return (IList)Query<EmployeeInfo>(Valid + " and e.IsSeparation = true" + Order);
        }

        /// <summary>
        /// 员工所有信息编号：the codes of the records that continue one another (PreEmployeeNum),
        /// first to last.
        /// </summary>
        public IList loadSeparationEmployeeAllMember(string employeeNum)
        {
            // LoadAnyState ignores DeleteState, so deleted records still link the chain.
            EmployeeInfo first = LoadAnyState(employeeNum);
            HashSet<string> seen = new HashSet<string>();
            // Walks back through PreEmployeeNum to the earliest record. If a number repeats,
            // seen.Add returns false and the walk stops.
            while (first != null && !string.IsNullOrEmpty(first.PreEmployeeNum) && seen.Add(first.EmployeeNum))
            {
                EmployeeInfo previous = LoadAnyState(first.PreEmployeeNum);
                if (previous == null)
                {
                    break;
                }
                first = previous;
            }
            ArrayList chain = new ArrayList();
            // Walks forward by finding the record whose PreEmployeeNum is the current number, the
            // lowest Id if several. For example, with E3 pointing to E2 and E2 to E1, a call with
            // E3 yields E1, E2, E3. An unknown number yields an empty list. chain.Contains stops a
            // cycle.
            for (EmployeeInfo e = first; e != null && !chain.Contains(e.EmployeeNum); e = QueryFirst<EmployeeInfo>("from EmployeeInfo e where e.PreEmployeeNum = :num order by e.Id", "num", e.EmployeeNum))
            {
                chain.Add(e.EmployeeNum);
            }
            return chain;
        }

        public IList loadSeparationEmployeeFirstMember(string employeeNum)
        {
            IList all = loadSeparationEmployeeAllMember(employeeNum);
            // Returns an empty list, rather than null, when the number is unknown.
            return all.Count == 0 ? new ArrayList() : new ArrayList { all[0] };
        }

        public string loadSeparationEmployeeLastMember(string employeeNum)
        {
            IList all = loadSeparationEmployeeAllMember(employeeNum);
            // Returns an empty string when the number is unknown.
            return all.Count == 0 ? "" : (string)all[all.Count - 1];
        }

        /// <summary>
        /// 所有离职信息：the departed records among the codes, in their order.
        /// </summary>
        public ArrayList loadSeparationEmployeeAllMemberInformation(IList allMember)
        {
            ArrayList result = new ArrayList();
            foreach (object code in allMember)
            {
                EmployeeInfo e = LoadAnyState(Convert.ToString(code));
                // Records still at work are skipped, so the result may be shorter than the code
                // list.
                if (e != null && e.IsSeparation)
                {
                    result.Add(e);
                }
            }
            return result;
        }

        /// <summary>
        /// 最后的离职信息：code, name and departure date of the last departed record; empty if none.
        /// </summary>
        public List<string> loadSeparationEmployeeAllMemberLastEmployee(IList allMember)
        {
            ArrayList departed = loadSeparationEmployeeAllMemberInformation(allMember);
            if (departed.Count == 0)
            {
                return new List<string>();
            }
            EmployeeInfo last = (EmployeeInfo)departed[departed.Count - 1];
            // Returns the code, name and departure date, in that order, the date as yyyy-MM-dd.
            return new List<string> { last.EmployeeNum, last.Name, last.SeparationDate.ToString("yyyy-MM-dd") };
        }

        private EmployeeInfo LoadAnyState(string employeeNum)
        {
            return QueryFirst<EmployeeInfo>("from EmployeeInfo e where e.EmployeeNum = :num order by e.Id", "num", employeeNum);
        }

        #endregion

        #region 营业额

        public decimal GetEmpAchivPayMatter(string EmployeeCode, string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            return SumPayMatter(EmployeeCode, Consumptiontype, PayTypeName, ShopCode, start, end, false, false);
        }

        public decimal GetShopAchivPayMatter(string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            return SumPayMatter(null, Consumptiontype, PayTypeName, ShopCode, start, end, false, false);
        }

        /// <summary>
        /// The Goods variants pass withLargess true, so gift lines count, while boxed goods stay
        /// out.
        /// </summary>
        public decimal GetEmpGoodsAchivPayMatter(string EmployeeCode, string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            return SumPayMatter(EmployeeCode, Consumptiontype, PayTypeName, ShopCode, start, end, true, false);
        }

        public decimal GetShopGoodsAchivPayMatter(string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            return SumPayMatter(null, Consumptiontype, PayTypeName, ShopCode, start, end, true, false);
        }

        /// <summary>
        /// The Box variants pass withBox true, so boxed goods count, while gifts stay out.
        /// </summary>
        public decimal GetEmpAchivPayMatterBox(string EmployeeCode, string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            return SumPayMatter(EmployeeCode, Consumptiontype, PayTypeName, ShopCode, start, end, false, true);
        }

        public decimal GetShopAchivPayMatterBox(string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            return SumPayMatter(null, Consumptiontype, PayTypeName, ShopCode, start, end, false, true);
        }

        public decimal GetEmpTimesCardAchiv(string EmployeeCode, string ShopCode, DateTime start, DateTime end, int isBox, int isLargess)
        {
            // Only the value 1 includes box or gift cards. Any other number leaves them out.
            return SumTimesCard(EmployeeCode, ShopCode, start, end, isBox, isLargess);
        }

        public decimal GetShopTimesCardAchiv(string ShopCode, DateTime start, DateTime end, int isBox, int isLargess)
        {
            return SumTimesCard(null, ShopCode, start, end, isBox, isLargess);
        }

        /// <summary>
        /// Money paid with the pay type for the shop's consumptions of the type from the start day
        /// to the end day (those credited to the employee when one is given). Gifts (Largess "1")
        /// and boxed goods (GoodsInfo.IsBox) count only when asked for.
        /// </summary>
        private decimal SumPayMatter(string employeeCode, string consumptionType, string payTypeName, string shopCode, DateTime start, DateTime end, bool withLargess, bool withBox)
        {
            // Sums payments, not line sales. A payment counts once when its ticket has at least
            // one line that passes the type, shop, date, gift and box tests. A ticket with both a
            // gift line and a plain line still qualifies through the plain line. With an employee
            // given, the ticket also needs a royalty row for them.
            string hql = "select sum(p.Money) from ConsumptionForPayMatter p where p.PayTypeName = :pay"
                + " and p.ConsumptionCode in (select c.ConsumptionCode from ConsumptionInformation c where c.ConsumptionType = :type and c.ShopCode = :shop and c.AddDate >= :start and c.AddDate < :end"
                + (withLargess ? "" : " and (c.Largess is null or c.Largess <> :gift)")
                + (withBox ? "" : " and not exists (from GoodsInfo g where g.Code = c.ConsumeGoodsCode and g.IsBox = true)")
                + ") and (:emp is null or p.ConsumptionCode in (select r.ConsumptionCode from ConsumptionRoyalty r where r.EmployeeCode = :emp))";
            // A null employee binds as a null string, so the (:emp is null) test passes for every
            // payment.
            List<object> args = new List<object> { "pay", payTypeName, "type", consumptionType, "shop", shopCode, "start", start.Date, "end", end.Date.AddDays(1), "emp", employeeCode };
            if (!withLargess)
            {
                // Gift is bound only when its condition is in the query text, so the bound names
                // always match the query's parameters.
                args.AddRange(new object[] { "gift", "1" });
            }
            return ToDecimal(Query<object>(hql, args.ToArray()));
        }

        /// <summary>
        /// Value of the times-card services done in the shop from the start day to the end day (by
        /// the employee when one is given). Box cards (no card type) and gift cards (source 赠送…)
        /// count only when isBox / isLargess is 1.
        /// </summary>
        private decimal SumTimesCard(string employeeCode, string shopCode, DateTime start, DateTime end, int isBox, int isLargess)
        {
            // card is an open fragment: each use appends its own test and closes the not exists
            // parenthesis. The card is matched by code and shop. A service line whose card code
            // matches no MemberTimesCard passes both tests.
            string card = "not exists (from MemberTimesCard t where t.Code = m.TimesCardCode and t.ShopCode = m.ShopCode and ";
            string hql = "select sum(m.UnitSales) from MemberTimesCardServiceMatter m where m.ShopCode = :shop and m.AddDate >= :start and m.AddDate < :end and (:emp is null or m.EmployeeNum = :emp)"
                + (isBox == 1 ? "" : " and " + card + "(t.CardTypeCode is null or t.CardTypeCode = ''))")
                + (isLargess == 1 ? "" : " and " + card + "t.Source like '赠送%')");
            return ToDecimal(Query<object>(hql, "shop", shopCode, "start", start.Date, "end", end.Date.AddDays(1), "emp", employeeCode));
        }

        private static decimal ToDecimal(IList<object> result)
        {
            // A sum over no rows comes back as a single null, so both an empty result and null
            // give 0.
            return result.Count == 0 || result[0] == null ? 0m : Convert.ToDecimal(result[0]);
        }

        #endregion
    }
}
