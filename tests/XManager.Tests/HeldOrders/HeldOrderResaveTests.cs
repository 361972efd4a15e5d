/*
 * Holds an order with one staff member and then holds it again with only new content. The staff
 * row is expected to stay and only the content to change. Handing UpdateAndSave a ticket no held
 * order has yet adds it as a second held order, listed after the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.HeldOrders
{
    public class HeldOrderResaveTests : DatabaseTest
    {
        [Fact]
        public void HoldingAgainWithoutStaffKeepsTheStaffAndAnUnknownTicketIsAdded()
        {
            StartShop();
            OperationSuspendControl control = new OperationSuspendControl();
            OperationSuspend order = new OperationSuspend { OperationType = "开单", MemberName = "张三", ShopCode = "S001", Content = "U1x1" };
            Assert.True(control.Suspend(order, new List<EmployeeWorkingState> { new EmployeeWorkingState { EmployeeCode = "E1", ShopCode = "S001" } }));
            order.Content = "U2x1";

            // Without a staff list the existing staff rows are expected to stay.
            Assert.True(control.Suspend(order));
            // No held order has ticket "gd9" yet, so this call adds one.
            control.UpdateAndSave(new OperationSuspend { TicketCode = "gd9", OperationType = "开单", ShopCode = "S001", AddDate = DateTime.Now });

            Assert.Equal("E1", new EmployeeWorkingControl().LoadList(order.TicketCode).Single().EmployeeCode);
            Assert.Equal("U2x1", control.LoadList(order.TicketCode).Single().Content);
            Assert.Equal(new[] { order.TicketCode, "gd9" }, control.Load().Select(o => o.TicketCode));
        }
    }
}
