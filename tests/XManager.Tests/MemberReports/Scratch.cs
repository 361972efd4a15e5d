using System;
using System.Collections;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Members;
using XManager.Tests.Tickets;

namespace XManager.Tests.MemberReports
{
    public class Scratch : MemberTest
    {
        private readonly ITestOutputHelper _out;
        public Scratch(ITestOutputHelper o) { _out = o; }

        void Try(string name, Func<object> f)
        {
            try
            {
                object r = f();
                string s = r is IEnumerable e && !(r is string) ? string.Join(" | ", e.Cast<object>().Select(x => x is object[] a ? "[" + string.Join(",", a.Select(v => v == null ? "null" : v.GetType().Name + ":" + v)) + "]" : x?.ToString())) : r?.ToString();
                _out.WriteLine("OK " + name + ": " + s);
            }
            catch (Exception ex)
            {
                Exception b = ex; while (b.InnerException != null) b = b.InnerException;
                _out.WriteLine("FAIL " + name + ": " + ex.GetType().Name + " " + ex.Message.Split('\n')[0] + " // " + b.Message.Split('\n')[0]);
            }
        }

        [Fact]
        public void Everything()
        {
            StartShop();
            MemberInfo a = Register("张三", "13900000001", "E01");
            MemberInfo b = Register("李四", "13900000002", "E02");
            a.Address = b.Address = a.Memo = b.Memo = ""; a.Zjm = "zs"; b.Zjm = "ls"; Members.Update(a); Members.Update(b);
            MemberData data = Members.GetMemberData(a.MemberNum, "S001");
            ConsumptionInformation line = TicketTests.Line("项目", "U1", 100, a.MemberNum);
            TicketTests.Sell(data, null, new[] { line }, new[] { TicketTests.Royalty(line, "E1", 10) }, TicketTests.Pay("010", 100, "现金"));
            DateTime t = DateTime.Today, t2 = DateTime.Today.AddDays(1);
            Try("LostA", () => Members.GetMemberListForLost(-5, 100, t, t, t, false, "", "", "", "", t, "", "", "S001", "").Select(m => m.Name + m.ComeOnDate));
            Try("LostA card", () => Members.GetMemberListForLost(-5, 100, t, t, t, true, "张", "139", "", "", t, "", "", "S001", "正常", "x").Select(m => m.Name));
            Try("LostNew", () => Members.NewGetMemberListForLost(0, 1, 2, false, "", "", "", "", t, "", "", "S001").Select(m => m.Name));
            Try("LostB", () => Members.GetMemberListForLost(t2, false, "", "", "", "", t, "", "").Select(m => m.Name));
            Try("LostMember", () => Members.GetLostMember(data.ComeOnDate.ToString("yyyy-MM-dd"), "2000-01-01"));
            Try("Class18", () => Members.GetMemberListForMemberClass(t, t, false, false, 0, "", false, 0, false, 0, false, 0, false, 0, false, 0, "S001", "").Select(m => m.Name + m.ConsumptionSum));
            Try("Class18b", () => Members.GetMemberListForMemberClass(t, t, true, true, 0, "001", true, -1, true, -1, true, -1, true, 10, true, 0, "S001", "x").Select(m => m.Name + m.ConsumptionSum));
            Try("Class13", () => Members.NewGetMemberListForMemberClass("", false, 0, false, 0, false, 0, false, 0, false, 0, "S001", "").Select(m => m.Name));
            Try("Class13b", () => Members.NewGetMemberListForMemberClass("全部", false, 0, false, 0, false, 0, true, 1000, false, 0, "S001", "").Select(m => m.Name));
            Try("Class13c", () => Members.NewGetMemberListForMemberClass("999", false, 0, false, 0, false, 0, false, 0, false, 0, "S001", "").Select(m => m.Name));
            Try("Class13d", () => Members.NewGetMemberListForMemberClass("001", true, -1, true, -1, true, -1, false, 0, true, -1, "S001", "").Select(m => m.Name));
            Try("Class6b", () => Members.NewGetMemberListForMemberClass(t, t, true, false, 0, "S001").Select(m => m.Name));
            Try("Class6c", () => Members.NewGetMemberListForMemberClass(t, t, false, true, 0, "S001").Select(m => m.Name));
            Try("GetNewMember2", () => Members.GetNewMember(t, t));
            Try("GetNewMember3", () => Members.GetNewMember(t, t, "S001"));
            Try("NewPart1", () => Members.NewGetNewMemberPartOne(t, t, "S001", ""));
            Try("NewPart1d", () => Members.NewGetNewMemberPartOne(t, t, "", "01,02"));
            Try("NewPart2", () => Members.NewGetNewMemberPartTwo(t, t, "S001", ""));
            Try("NewGetNew", () => Members.NewGetNewMember(t, t, "S001", "01"));
            Try("NewGetNew2", () => Members.NewGetNewMember2(t, t, "S001", "01"));
            Try("NoCard", () => Members.GetNoCardNewMember(t, t, "S001", "01"));
            Try("Old1", () => Members.NewGetOldMemberPartOne(t, t, "S001", "01"));
            Try("Old2", () => Members.NewGetOldMemberPartTwo(t, t, "S001", "01"));
            Try("Old", () => Members.NewGetOldMember(t, t, "S001", "01"));
            Try("Old ''", () => Members.NewGetOldMember(t, t, "", ""));
            Try("SourceDay", () => Members.GetMemberSourceInfo(t.ToString("yyyy-MM"), "S001"));
            Try("NewCust", () => Members.GetNewCustomerSourceInfo(t, t, "S001", 30));
            Try("NewCustNew", () => Members.GetNewCustomerSourceInfoNew(t, t, "S001", 30));
            Try("SrcInfo", () => Members.NewGetMemberSourceInfo(t, t, "S001"));
            Try("SrcInfoNew", () => Members.NewGetMemberSourceInfoNew(t, t, "S001"));
            Try("SrcEmp", () => Members.NewGetMemberSourceEmployeeInfo(t, t, "S001", "01"));
            Try("Month", () => Members.GetMonthNewMember(t.Year, t.Month, "S001"));
            Try("Visits", () => Members.GetConsumMemNumMemberTimes(t, t, "S001"));
            Try("Balance", () => Members.GetMemberCardBalance("S001", "", "", ""));
            Try("Balance2", () => Members.GetMemberCardBalance("S001", "E01", "01,02", "x"));
            Try("Arrear", () => Members.GetArrearageMember("S001", 0));
            Try("Chain", () => Members.GetMemberInfoForChain("张", "S001", 0).Select(m => m.Name));
            Try("Chain all", () => Members.GetMemberInfoForChain("", "全部", 1).Select(m => m.Name));
            Try("ChainCount", () => Members.GetMemberInfoForChainCount("", "全部"));
            Try("ChainCount2", () => Members.GetMemberInfoForChainCount("139", "S001"));
        }
    }
}
