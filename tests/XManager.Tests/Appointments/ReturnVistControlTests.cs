/*
 * Covers ReturnVistControl saving and updating follow-up visits, and listing them by code, member,
 * employee, day range, page and change ticket. Visit saves each record right away and asserts that
 * Save succeeded. The second test depends on SetStateDelete changing the LastModifiedTicket that
 * the incremental read compares against.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Appointments
{
    public class ReturnVistControlTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 5, 6);
        private readonly ReturnVistControl _control = new ReturnVistControl();

        /// <summary>
        /// VisitTime is Day plus days, at 15:00. MessageCode joins "MSG", the code and the member,
        /// so R2 and M2 give "MSGR2M2".
        /// </summary>
        private ReturnVisit Visit(string code, string member, string employee, int days, bool done)
        {
            ReturnVisit visit = new ReturnVisit
            {
                ShopCode = "S001", ReturnVisitCode = code, MessageCode = "MSG" + code + member, MemberCode = member, MemberName = "会员" + member,
                EmployeeCode = employee, EmployeeName = "员工" + employee, VisitTime = Day.AddDays(days).AddHours(15), IsReturnVisit = done
            };
            Assert.True(_control.Save(visit));
            return visit;
        }

        [Fact]
        public void AFollowUpIsRecordedAndListed()
        {
            StartShop();
            ReturnVisit first = Visit("R1", "M1", "E1", 0, false);
            Visit("R1", "M1", "E1", 2, false);
            Visit("R2", "M2", "E2", 0, true);
            first.IsReturnVisit = true;
            first.Result = "满意";
            // Saving the same instance again updates it in place rather than adding a row.
            Assert.True(_control.Save(first));

            Assert.Equal("满意", _control.LoadReturnVistMember("S001", "R1").Result);
            Assert.Equal(2, _control.LoadReturnVistMemberList("S001", "R1", "M1").Count);
            Assert.Equal("M2", _control.GetReturnVisitByMessageCode("S001", "MSGR2M2").MemberCode);
            Assert.Single(_control.LoadReturnVistListPC(Day, Day, "E1", true, "S001"));
            // This overload filters on the employee name, not the code. The R1 visit on Day was
            // marked done, so only the later open one is left.
            Assert.Single(_control.LoadReturnVistList(Day, Day.AddDays(2), "员工E1", false, "S001"));
            // An empty employee name leaves that filter open. Both done visits on Day match.
            Assert.Equal(2, _control.LoadReturnVistList(Day, Day, "", true, "S001").Count);
            object[] m1 = (object[])_control.LoadReturnVistMemberList(Day, Day.AddDays(2), "S001")[0];
            // Per member: code, name, then the visit count 2 and the done count 1.
            Assert.Equal(new[] { "M1", "会员M1", "2", "1" }, m1.Select(v => v.ToString()));
            Assert.Equal(2, _control.LoadReturnVistByEmployee("S001", Day).Count);
            // Only the visit on Day plus two days is returned for that day.
            Assert.Equal(Day.AddDays(2).AddHours(15), _control.NewLoadReturnVistByEmployee("S001", Day.AddDays(2)).Single().VisitTime);
        }

        [Fact]
        public void PagesFiltersAndIncrementalReadsSeeDeletions()
        {
            StartShop();
            ReturnVisit a = Visit("R1", "M1", "E1", 0, false);
            Visit("R2", "M1", "E2", 1, true);
            ReturnVisit c = Visit("R3", "M2", "E1", 2, false);
            // This ticket is taken after the last save, so the incremental read starts out empty.
            long ticket = c.LastModifiedTicket;

            IList page2 = _control.GetReturnVisitListByPages("S001", Day, Day.AddDays(2), "", "", null, 2, 2);
            // With page 2 and size 2, the third record comes back, R3. So this listing runs from
            // the earliest visit time.
            Assert.Equal(c.Id, ((ReturnVisit)page2[0]).Id);
            // The New variant gives R1 on the same page, so it runs in the opposite order.
            Assert.Equal(a.Id, ((ReturnVisit)_control.NewGetReturnVisitListByPages("S001", Day, Day.AddDays(2), "", "", null, 2, 2)[0]).Id);
            // The member filter with false keeps M1's open visit. R2 for M1 is done and is
            // dropped.
            Assert.Single(_control.GetReturnVisitListByPages("S001", Day, Day.AddDays(2), "M1", "", false, 1, 10));
            Assert.Equal(2, _control.GetReturnVisitListByPages("S001", Day, Day.AddDays(2), "", "E1", null, 1, 10).Count);

            Assert.Empty(_control.GetReturnListByLastModifiedTicket("S001", ticket));
            Assert.True(_control.SetStateDelete((int)a.Id));
            Assert.False(_control.SetStateDelete(9999));
            // SetStateDelete moves R1's ticket past the saved value, so only R1 shows up. The id
            // 9999 matches no row, and that call returned false.
            Assert.Equal(a.Id, _control.GetReturnListByLastModifiedTicket("S001", ticket).Single().Id);
            Assert.Empty(_control.LoadReturnVistMemberList("S001", "R1"));
            // Only M1's R2 visit remains after R1 was set to deleted.
            Assert.Single(_control.LoadReturnVistMemberListByMemberCode("S001", "M1"));
        }
    }
}
