/*
 * Checks the daily figures that `TargetPlanEmployeeMsgControl` builds for an employee's target
 * plan. Reservation, consumption, royalty, arrearage and deduction rows are written straight
 * through `DALBase`. Each count or sum is then read per employee, or per operator, for 5 March.
 */
using System;
using System.Linq;
using Xunit;
using XManager.DAL;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Employees
{
    public class TargetPlanEmployeeMsgControlTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        [Fact]
        public void ThePlanOfTheDayIsFoundAndTheFiguresCountTheEmployeesReservationsAndServices()
        {
            TargetPlanEmployeeMsgControl control = new TargetPlanEmployeeMsgControl();
            control.Save(new TargetPlanEmployeeMsg { EmployeeCode = "0001", ShopCode = "S001", PlanDate = Day, TargetSales = 500m });
            // The lookup ignores the time of day: 10:00 on Day still finds Day's plan, while the
            // next day finds none.
            Assert.Equal(500m, control.GetTargetPlanEmployeeByCode("0001", Day.AddHours(10), "S001").TargetSales);
            Assert.Null(control.GetTargetPlanEmployeeByCode("0001", Day.AddDays(1), "S001"));

            DALBase db = new DALBase();
            // Each tuple is member, reservation state and day offset. M1 (twice, state 2), M2
            // (state 0) and M3 (state 1) fall on Day, and M4 (state 1) falls ten days later, still
            // in March.
            foreach (var r in new[] { ("M1", "2", 0), ("M1", "2", 0), ("M2", "0", 0), ("M3", "1", 0), ("M4", "1", 10) })
            {
                db.Save(new Reservations { EmployeeCode = "0001", MemberCode = r.Item1, ReservationState = r.Item2, ShopCode = "S001", ReservationDate = Day.AddDays(r.Item3).AddHours(10) });
            }
            // Four tickets for members M1 and M2, each of 100 with operator 0002, and each with a
            // royalty row for employee 0001.
            foreach (var c in new[] { ("C1", "M1", "项目"), ("C2", "M1", "次卡服务"), ("C3", "M2", "项目"), ("C4", "M2", "商品") })
            {
                db.Save(new ConsumptionInformation { ConsumptionCode = c.Item1, ConsumptionOrder = "1", MemberCode = c.Item2, ConsumptionType = c.Item3, ShopCode = "S001", AddDate = Day.AddHours(11), Sales = 100m, OperatorCode = "0002" });
                db.Save(new ConsumptionRoyalty { ConsumptionCode = c.Item1, ConsumptionOrder = "1", EmployeeCode = "0001" });
            }

            Assert.Equal(2, control.GetAllEmployeeRevsionCustomerNumber("S001", Day)["0001"]);
            Assert.Equal(1, control.GetAllEmployeeRevsionArriveNumber("S001", Day)["0001"]);
            Assert.Equal(2, control.GetAllEmployeeServiceMemberTimes("S001", Day)["0001"]);
            // Three of the four tickets count as operation items; C4, the one left out, is the
            // only 商品 ticket.
            Assert.Equal(3, control.GetAllEmployeeOperationItem("S001", Day)["0001"]);
            Assert.Equal(2, control.GetAppointCustomerNumber("S001", "0001", Day));
            Assert.Equal(1, control.GetRevsionCancelNumber("S001", "0001", Day));
            Assert.Equal(2, control.GetServiceMemberTimes("S001", "0001", Day));
            // The month count is 3, although March holds five reservations for four members.
            Assert.Equal(3, control.GetMonthAppointMemberTimes("S001", "0001", Day));
            Assert.Equal(4, control.GetToDayConsumptionMsg("S001", "0001", Day).Count);
            // Seen from operator 0002, the four tickets sum to 4 × 100 = 400.
            Assert.Equal(400m, control.GetToDayPOConsumptionMsg("S001", "0002", Day).Sum(m => m.Money));
        }

        [Fact]
        public void EachItemLineOfAValidTicketCountsOnce()
        {
            DALBase db = new DALBase();
            // Five lines come to 3 for employee 0102: x1 with item orders 1 and 2, then x2, x3 and
            // "x3-".
            foreach (var c in new[] { ("x1", "1"), ("x1", "2"), ("x2", "1"), ("x3", "1"), ("x3-", "1") })
            {
                db.Save(new ConsumptionInformation { ConsumptionCode = c.Item1, ConsumptionOrder = c.Item2, MemberCode = "M1", ConsumptionType = "项目", ShopCode = "S001", AddDate = Day.AddHours(11) });
                db.Save(new ConsumptionRoyalty { ConsumptionCode = c.Item1, ConsumptionOrder = c.Item2, EmployeeCode = "0102" });
            }
            Assert.Equal(3, new TargetPlanEmployeeMsgControl().GetAllEmployeeOperationItem("S001", Day)["0102"]);
        }

        [Fact]
        public void ArrearagesFollowTheTicketAndRepaymentsTheirCredit()
        {
            DALBase db = new DALBase();
            // Ticket C1 links the debt to employee 0001 through its royalty row and to operator
            // 0002 as its operator.
            db.Save(new ConsumptionInformation { ConsumptionCode = "C1", ShopCode = "S001", AddDate = Day, OperatorCode = "0002" });
            db.Save(new ConsumptionRoyalty { ConsumptionCode = "C1", EmployeeCode = "0001" });
            db.Save(new ArrearageInfo { Ticket = "C1", Kind = "欠款", TheMoney = 60m, ShopCode = "S001", AddDate = Day.AddHours(12) });
            // Repayment R1 reaches employee 0001 only through the 业绩补扣 deduction row below.
            db.Save(new ArrearageInfo { Ticket = "R1", Kind = "还欠款", TheMoney = 40m, ShopCode = "S001", AddDate = Day.AddHours(13) });
            db.Save(new PremiumRoyaltyDeduction { ArrearageTicket = "R1", EmployeeCode = "0001", TypeName = "业绩补扣" });

            TargetPlanEmployeeMsgControl control = new TargetPlanEmployeeMsgControl();
            Assert.Equal(60m, control.GetToDayArrearageMsg("S001", "0001", Day).Single().Money);
            Assert.Equal("C1", control.GetToDayPOArrearageMsg("S001", "0002", Day).Single().Code);
            // The debt is dated Day, so the following day has none.
            Assert.Empty(control.GetToDayArrearageMsg("S001", "0001", Day.AddDays(1)));
            Assert.Equal(40m, control.GetToDayPerformanceCompensationMsg("S001", "0001", Day).Single().Money);
            // The deduction row names only 0001, so 0002 gets no compensation.
            Assert.Empty(control.GetToDayPerformanceCompensationMsg("S001", "0002", Day));
        }
    }
}
