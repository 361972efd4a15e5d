/*
 * Tests held orders and their reminders. The Hold helper saves an order with any staff given. The
 * first test finds the order several ways and then deletes it along with its reminder. The second
 * test replaces an order's staff and content, then archives every held order with UpdateAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.HeldOrders
{
    public class HeldOrderTests : DatabaseTest
    {
        private readonly OperationSuspendControl _control = new OperationSuspendControl();

        /// <summary>
        /// Suspend fills in TicketCode on the passed order, which the tests read afterwards.
        /// </summary>
        private OperationSuspend Hold(string member, params EmployeeWorkingState[] states)
        {
            OperationSuspend order = new OperationSuspend { OperationType = "开单", MemberCode = member, MemberName = member + "名", ShopCode = "S001", Content = "U1x1" };
            Assert.True(_control.Suspend(order, states.ToList()));
            return order;
        }

        [Fact]
        public void AnOrderIsHeldWithItsStaffFoundAndReleased()
        {
            StartShop();
            OperationSuspend order = Hold("张三", new EmployeeWorkingState { EmployeeCode = "E1", MemberCode = "M1", UnitItemCode = "U1", ShopCode = "S001" });
            string ticket = order.TicketCode;
            SuspendRemindControl reminds = new SuspendRemindControl();
            Assert.True(reminds.SaveSuspendRemind(new[] { new SuspendRemind { TicketCode = ticket, RemindContent = "加钟", remindtime = DateTime.Now, startTime = DateTime.Now } }));

            // The first ticket of the day is "gd", the date and a three-digit sequence.
            Assert.Equal("gd" + DateTime.Today.ToString("yyyyMMdd") + "001", ticket);
            // MemberName is "张三名", so this lookup matches part of the name.
            Assert.Equal(ticket, _control.LoadTF("张").Single().TicketCode);
            Assert.Equal(ticket, _control.Load("开单").Single().TicketCode);
            Assert.Single(_control.LoadByDateTime("S001", DateTime.Now));
            Assert.Equal("E1", new EmployeeWorkingControl().LoadList(ticket).Single().EmployeeCode);
            Assert.Equal("加钟", reminds.LoadInfo(ticket).Single().RemindContent);

            Assert.True(reminds.DelSuspendRemind(ticket));
            Assert.True(_control.Delete(ticket));

            Assert.Empty(_control.LoadList(ticket));
            Assert.Empty(reminds.LoadInfo());
            // Deleting reminders that no longer exist still returns true.
            Assert.True(reminds.DelSuspendRemind(ticket));
        }

        [Fact]
        public void HeldOrdersAreArchivedAndAHoldIsReplacedByItsTicket()
        {
            StartShop();
            OperationSuspend first = Hold("张三");
            Hold("李四");
            // Suspending the same order again with E2 gives it E2 as its only staff row.
            Assert.True(_control.Suspend(first, new List<EmployeeWorkingState> { new EmployeeWorkingState { EmployeeCode = "E2", ShopCode = "S001" } }));
            Assert.Equal("E2", new EmployeeWorkingControl().LoadList(first.TicketCode).Single().EmployeeCode);

            _control.UpdateAndSave(new OperationSuspend { TicketCode = first.TicketCode, OperationType = "开单", MemberName = "张三", Content = "U2x1", ShopCode = "S001", AddDate = DateTime.Now });
            Assert.Equal("U2x1", _control.LoadList(first.TicketCode).Single().Content);

            // UpdateAll archives every held order. The unarchived list is then empty, and both
            // orders are listed under state 1.
            _control.UpdateAll();

            Assert.Empty(_control.Load());
            Assert.Equal(2, _control.Load("开单", 1).Count);
        }
    }
}
