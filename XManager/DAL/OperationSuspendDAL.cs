using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 挂单数据访问. A held order (OperationSuspend) is kept under its TicketCode ("gd", the date and
    /// a number of the day) with the working states of the employees serving it; State 0 is held, 1
    /// archived. Lists are oldest first.
    /// </summary>
    public class OperationSuspendDAL : RecordDAL
    {
        private const int Held = 0;
        private const int Archived = 1;

        private IList<OperationSuspend> List(HqlFilter filter)
        {
            return Query<OperationSuspend>(filter.Text("order by o.AddDate, o.Id"), filter.Args);
        }

        private static HqlFilter Where(string condition, params object[] args)
        {
            return new HqlFilter("from OperationSuspend o where " + condition, args);
        }

        /// <summary>
        /// 挂起：the order (a new ticket when it has none, held) and the working states, filed under
        /// its ticket in place of those it had, in one transaction.
        /// </summary>
        public bool Suspend(OperationSuspend operationSuspend, List<EmployeeWorkingState> employeeStateList)
        {
            if (string.IsNullOrEmpty(operationSuspend.TicketCode))
            {
                operationSuspend.TicketCode = NextTicket("gd", 3, "TicketCode", "OperationSuspend");
            }
            if (operationSuspend.AddDate == DateTime.MinValue)
            {
                operationSuspend.AddDate = DateTime.Now;
            }
            operationSuspend.State = Held;
            return TryWrite("挂单失败：" + operationSuspend.TicketCode, session =>
            {
                Put(session, operationSuspend);
                if (employeeStateList != null)
                {
                    session.CreateQuery("delete from EmployeeWorkingState w where w.SuspendTicketCode = :ticket").SetParameter("ticket", operationSuspend.TicketCode).ExecuteUpdate();
                    foreach (EmployeeWorkingState state in employeeStateList)
                    {
                        state.SuspendTicketCode = operationSuspend.TicketCode;
                        session.Save(state);
                    }
                }
            });
        }

        public bool Suspend(OperationSuspend operationSuspend)
        {
            return Suspend(operationSuspend, null);
        }

        /// <summary>
        /// 挂着的单
        /// </summary>
        public IList<OperationSuspend> Load()
        {
            return List(Where("o.State = :state", "state", Held));
        }

        public IList<OperationSuspend> Load(string operationType)
        {
            return Load(operationType, Held);
        }

        /// <summary>
        /// The orders of the type in state bo (0 held, 1 archived).
        /// </summary>
        public IList<OperationSuspend> Load(string operationType, int bo)
        {
            return List(Where("o.OperationType = :type and o.State = :state", "type", operationType, "state", bo));
        }

        public IList<OperationSuspend> LoadList(string suspendTicketCode)
        {
            return List(Where("o.TicketCode = :ticket", "ticket", suspendTicketCode));
        }

        /// <summary>
        /// 解挂：deletes the ticket's orders; true when that ran, whether or not there were any.
        /// </summary>
        public bool Delete(string suspendTicketCode)
        {
            return TryWrite("删除挂单失败：" + suspendTicketCode, session => session.CreateQuery("delete from OperationSuspend o where o.TicketCode = :ticket").SetParameter("ticket", suspendTicketCode).ExecuteUpdate());
        }

        /// <summary>
        /// 按客户名字模糊查询挂着的单
        /// </summary>
        public IList<OperationSuspend> LoadTF(string suspendmembername)
        {
            return List(Where("o.State = :state", "state", Held).AndLike("o.MemberName like :name", "name", suspendmembername));
        }

        /// <summary>
        /// 更新所有数据至档案库：every held order becomes archived.
        /// </summary>
        public void UpdateAll()
        {
            Execute("update OperationSuspend set State = :archived where State = :held", "archived", Archived, "held", Held);
        }

        /// <summary>
        /// 更新并保存：the order replaces the stored one of its ticket (keeping its key), or is added.
        /// </summary>
        public void UpdateAndSave(object target)
        {
            OperationSuspend order = (OperationSuspend)target;
            OperationSuspend stored = QueryFirst<OperationSuspend>("from OperationSuspend o where o.TicketCode = :ticket order by o.Id", "ticket", order.TicketCode);
            if (stored == null)
            {
                Save(order);
                return;
            }
            order.Id = stored.Id;
            order.SID = stored.SID;
            Write(session => session.Merge(order));
        }

        /// <summary>
        /// 门店某天挂的单
        /// </summary>
        public IList<OperationSuspend> LoadByDateTime(string shopcode, DateTime datetime)
        {
            return List(Where("o.AddDate >= :day and o.AddDate < :next", "day", datetime.Date, "next", datetime.Date.AddDays(1)).And("o.ShopCode = :shop", "shop", shopcode));
        }
    }
}
