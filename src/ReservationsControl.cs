/*
 * Exposes reservation queries and writes as a thin layer over a single ReservationsDAL instance.
 * Every public method passes its arguments unchanged to the DAL method of the same name and
 * returns that method's result. There is no validation, caching or transaction handling here. The
 * methods share only the DAL field, so they can be called in any order. What happens on null,
 * empty or unmatched arguments is decided entirely by the DAL.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using XManager.Model;
using XManager.DAL;
using XManager.Common;
namespace XManager.Logic
{
    /// <summary>
    /// 预约服务类
    /// </summary>
    public class ReservationsControl : LogicBase
    {
        #region
        /// <summary>
        /// Created by a field initializer, which in C# runs before the base constructor, so one DAL
        /// object serves every call on this instance. It is built with its parameterless
        /// constructor whichever constructor of this class was used.
        /// </summary>
        private ReservationsDAL _reservationsDAL = new ReservationsDAL();
        #endregion

        /// <summary>
        /// Leaves the connection target to LogicBase's default.
        /// </summary>
        public ReservationsControl()
            : base()
        {
        }
        /// <summary>
        /// The connection target goes only to LogicBase; the DAL field above is created the same
        /// way regardless of it.
        /// </summary>
        public ReservationsControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        #region

        /// <summary>
        /// Override of the LogicBase member; it returns the Reservations entity type on every read.
        /// </summary>
        protected override Type TargetType
        {
            get
            {
                return typeof(Reservations);
            }
        }
        #endregion

        #region 获取预约集合
        /// <summary>
        /// 根据日期获取员工的预约集合
        /// </summary>
        /// <param name="Date">日期</param>
        /// <param name="employeeNum">员工编码</param>
        /// <param name="BlSecondDay">是否跨天</param>
        /// <param name="startTime">起始时间</param>
        /// <returns></returns>
        public IList<Reservations> GetReservationsofEmployee(DateTime Date, string employeeNum, bool BlSecondDay, string startTime)
        {
            // BlSecondDay and startTime are forwarded as given, so how a period that crosses
            // midnight is matched is decided by the DAL query.
            return _reservationsDAL.GetReservationsofEmployee(Date, employeeNum, BlSecondDay, startTime);
        }


        //获取新的预约
        public IList<NewReservations> GetNewReservations(DateTime date)
        {
            // Returns NewReservations, a separate model type from Reservations, so results cannot
            // be mixed with the other reservation lists without conversion.
            return _reservationsDAL.GetNewReservations(date);
        }

        //获取数据
        public IList<NewReservationshead> GetNewReservationshead(DateTime date)
        {
            return _reservationsDAL.GetNewReservationshead(date);
        }

        //获取数据
        public IList<int> GetReservationId(DateTime date)
        {
            // Returns plain integers, not entities. It is a different method from GetReservationID
            // below, whose name differs only in letter case and which takes a period area string.
            return _reservationsDAL.GetReservationId(date);
        }

        //获取预约时间
        public IList<string> GetReservationDate(int TimePeriodId)
        {
            return _reservationsDAL.GetReservationDate(TimePeriodId);
        }

        /// <summary>
        /// Not an overload of GetReservationId(DateTime): C# names are case-sensitive. This one
        /// maps a TimePeriodArea string to a single TimePeriod, and the result when nothing matches
        /// comes from the DAL.
        /// </summary>
        public TimePeriod GetReservationID(string TimePeriodArea)
        {
            return _reservationsDAL.GetReservationID(TimePeriodArea);
        }
        /// <summary>
        /// 根据日期段查询预约时段集合
        /// </summary>
        /// <param name="startTime">起始时</param>
        /// <param name="endTime">终止时</param>
        /// <param name="blSecondDay">是否跨天</param>
        /// <returns></returns>
        public IList<TimePeriod> GetTimePeriod(string startTime, string endTime, bool blSecondDay)
        {
            // startTime and endTime are strings passed through unparsed, so their format must
            // match what the DAL query compares against.
            return _reservationsDAL.GetTimePeriod(startTime, endTime, blSecondDay);
        }

        /// <summary>
        /// 获取员工集合
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> GetEmployee()
        {
            return _reservationsDAL.GetEmployee();
        }

        /// <summary>
        /// 获取预约对象集合
        /// </summary>
        /// <returns></returns>
        public IList<ReservationsPerson> GetReservationsPerson()
        {
            return _reservationsDAL.GetReservationsPerson();
        }

        /// <summary>
        /// 根据日期、员工及时段ID查询预约记录
        /// </summary>
        /// <param name="Date">日期</param>
        /// <param name="employeeName">员工编码</param>
        /// <param name="timePeriodId">时段ID</param>
        /// <param name="BlSecondDay">是否跨天</param>
        /// <param name="startTime">起始时间</param>
        /// <returns></returns>
        public IList<Reservations> GetReservationInfo(DateTime Date, string employeeName, int timePeriodId, bool BlSecondDay, string startTime)
        {
            // Takes the same arguments as GetReservationInfoFirstTime below but calls a different
            // DAL query, so the two are not interchangeable.
            return _reservationsDAL.GetReservationInfo(Date, employeeName, timePeriodId, BlSecondDay, startTime);
        }
        public IList<Reservations> GetReservationInfoFirstTime(DateTime Date, string employeeName, int timePeriodId, bool BlSecondDay, string startTime)
        {
            return _reservationsDAL.GetReservationInfoFirstTime(Date, employeeName, timePeriodId, BlSecondDay, startTime); 
        }

        /// <summary>
        /// 根据日期、员工及时段ID查询预约记录
        /// </summary>
        /// <param name="Date">日期</param>
        /// <param name="employeeName">员工编码</param>
        /// <param name="timePeriodId">时段ID</param>
        /// <returns></returns>
        public IList GetReservationTimeperiodarea(DateTime Date, string employeeName, int timePeriodId)
        {
            // Returns a non-generic IList, so callers must cast each element to the type the DAL
            // puts in it.
            return _reservationsDAL.GetReservationTimeperiodarea(Date, employeeName, timePeriodId);
        }

        /// <summary>
        /// 根据预约编码查询预约List
        /// </summary>
        /// <param name="ReservationsNum">预约编码</param>
        /// <returns></returns>
        public IList<Reservations> GetReservationList(string ReservationsNum)
        {
            return _reservationsDAL.GetReservationList(ReservationsNum);
        }
        /// <summary>
        /// 查询联系人是否已被预约
        /// </summary>
        /// <param name="date">预约日期</param>
        /// <param name="timePeriodId">时段ID</param>
        /// <param name="memberName">联系人名称</param>
        /// <returns>存在返回1</returns>
        public int SelectIfExist(DateTime date, int timePeriodId, string memberName)
        {
            // The integer comes back from the DAL unconverted; nothing here turns it into a bool.
            return _reservationsDAL.SelectIfExist(date, timePeriodId, memberName);
        }
        /// <summary>
        /// 根据预约编号查询预约List
        /// </summary>
        /// <param name="reservationsNum">预约编号</param>
        /// <returns></returns>
        public IList<Reservations> GetReservationsArray(string reservationsNum)
        {
            return _reservationsDAL.GetReservationsArray(reservationsNum);
        }
        /// <summary>
        /// 根据预约编号查询预约List(时间排序)
        /// </summary>
        /// <param name="reservationsNum">预约编号</param>
        /// <returns></returns>
        public IList<Reservations> GetReservationsArraySort(string reservationsNum)
        {
            return _reservationsDAL.GetReservationsArraySort(reservationsNum);
        }
        public IList<Reservations> NewGetReservationsArraySort(string reservationsNum)
        {
            // Same signature as GetReservationsArraySort but forwarded to a separately named DAL
            // method, so changing one query does not change the other.
            return _reservationsDAL.NewGetReservationsArraySort(reservationsNum);
        }
        #endregion
        #region 修改预约信息方法
        /// <summary>
        /// 修改预约信息
        /// </summary>
        /// <param name="unitName">项目名称</param>
        /// <param name="unitCode">项目编码</param>
        /// <param name="room">指定房间</param>
        /// <param name="equipment">指定设备</param>
        /// <param name="reservationsNum">预约编码</param>
        /// <returns></returns>
        public int UpdateReservations(string unitName, string unitCode, string room, string equipment, string memo, string reservationsNum)
        {
            // All six parameters are strings, so swapping two arguments compiles without warning.
            // The order must match the DAL signature exactly, with memo placed just before
            // reservationsNum.
            return _reservationsDAL.UpdateReservations(unitName, unitCode, room, equipment, memo, reservationsNum);
        }
        #endregion

        #region 添加更改预约方法  开单时工具表维护
        /// <summary>
        /// 添加更改预约方法  开单时工具表维护
        /// </summary>
        /// <param name="reservations">预约信息表的集合</param>
        /// <param name="reservationsRemind">预约化订的集合</param>
        /// <returns></returns>
        public Boolean ResetRoly(IList<Reservations> reservations, IList<Remind> reservationsRemind)
        {
            // Forwards to the DAL's two-argument overload, not to the four-argument one below, so
            // neither flag is supplied on this path.
            return _reservationsDAL.ResetRoly(reservations, reservationsRemind);
        }

        public bool ResetRoly(IList<Reservations> reservations, IList<Remind> reservationsRemind, bool isSaveRemin, bool isSaveConfigRemind)
        {
            // isSaveRemin and isSaveConfigRemind are passed through untouched; what each flag
            // changes is decided in the DAL.
            return _reservationsDAL.ResetRoly(reservations, reservationsRemind, isSaveRemin, isSaveConfigRemind);
        }
        #endregion
        #region 添加更改预约方法  开单时工具表维护
        /// <summary>
        /// 添加更改预约方法  开单时工具表维护
        /// </summary>
        /// <param name="reservations">预约信息表的集合</param>
        /// <returns></returns>
        public Boolean NewResetRoly(IList<NewReservations> reservations)
        {
            // Works on NewReservations rather than Reservations and returns the DAL's success
            // flag.
            return _reservationsDAL.NewResetRoly(reservations);
        }

        //更新预约
        public Boolean updateReservation(NewReservations reservations)
        {
            return _reservationsDAL.updateReservation(reservations);
        }

        //头部添加
        public Boolean NewHead(IList<NewReservationshead> reservationHead)
        {
            return _reservationsDAL.NewHead(reservationHead);
        }


        //头部更改
        public Boolean updateHead(IList<NewReservationshead> reservationHead)
        {
            return _reservationsDAL.updateHead(reservationHead);
        }


        #endregion
        #region 根据日期查询预约信息
        /// <summary>
        /// 根据日期查询预约信息
        /// </summary>
        /// <param name="ShopCode">店铺编号</param>
        /// <param name="start">起始日期</param>
        /// <param name="end">终止日期</param>
        /// <param name="employeecode">员工编号</param>
        /// <param name="reservationstate">预约状态</param>
        /// <returns></returns>
        public IList<Reservations> GetReservationsByDate(string ShopCode, DateTime start, DateTime end, string employeecode, string reservationstate)
        {
            // The range travels as DateTime values, while employeecode and reservationstate are
            // strings forwarded as given; all filtering happens in the DAL.
            return _reservationsDAL.GetReservationsByDate(ShopCode, start, end, employeecode, reservationstate);
        }

        public TimePeriod GetTimePeriodById(int id)
        {
            return _reservationsDAL.GetTimePeriodById(id);
        }
        #endregion
        #region 基础方法
        /// <summary>
        /// Save, Update and SaveOrUpdate accept any object, so nothing at compile time ties them to
        /// Reservations; the DAL receives the object as is.
        /// </summary>
        public void Save(object target)
        {
            _reservationsDAL.Save(target);
        }
        public void Update(object target)
        {
            _reservationsDAL.Update(target);
        }

        /// <summary>
        /// Unlike the void writers around it, this returns the DAL's bool for the whole list, which
        /// callers can check.
        /// </summary>
        public bool UpdateList(IList<Reservations> reservationList)
        {
            return _reservationsDAL.UpdateList(reservationList);
        }
        public void SaveOrUpdate(object target)
        {
            _reservationsDAL.SaveOrUpdate(target);
        }

        public IList<Reservations> LoadAllByEmployeeCode(string EmployeeCode)
        {
            return _reservationsDAL.LoadAllByEmployeeCode(EmployeeCode);
        }

        public IList<ReservationsPerson> LoadAllReservationsPersonByEmployeeCode(string EmployeeCode)
        {
            return _reservationsDAL.LoadAllReservationsPersonByEmployeeCode(EmployeeCode);
        }
        #endregion

        #region 服务设置
        public IList LoadEmployeeDutyInfoByDate(string date)
        {
            // The date arrives as a string, unlike the DateTime parameters elsewhere in this
            // class, so its format must suit the DAL query.
            return _reservationsDAL.LoadEmployeeDutyInfoByDate(date);
        }
        #endregion

        #region WebService(2012-8-2):根据时间查询预约信息
        public IList<Reservations> GetReservationListByMemberCode(string startTime, string endTime,string memberCode)
        {
            // Both time bounds are strings passed through unparsed.
            return _reservationsDAL.GetReservationListByMemberCode(startTime,endTime, memberCode);
        }
        #endregion

        #region 预约时用到的方法
        /// <summary>
        /// 获取总预约数
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns></returns>
        public int GetReservationsTotal(DateTime date)
        {
            // Each of the date counters below is a separate DAL call, so reading them one after
            // another can see data change in between.
            return _reservationsDAL.GetReservationsTotal(date);
        }
        /// <summary>
        /// 获取预约成功数
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns></returns>
        public int GetReservationsHaveto(DateTime date)
        {
            return _reservationsDAL.GetReservationsHaveto(date);
        }
        /// <summary>
        /// 获取失效预约数
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns></returns>
        public int GetReservationRemove(DateTime date)
        {
            return _reservationsDAL.GetReservationRemove(date);
        }


        /// <summary>
        /// 获取今日全部有误预约数
        /// </summary>
        /// <param name="datetime">日期</param>
        /// <returns></returns>
        public int GetReservationNotime(DateTime datetime)
        {
            return _reservationsDAL.GetReservationNotime(datetime);
        }

        public IList GetReservationCount(DateTime date, string state)
        {
         // Returns a non-generic IList for a date and a state string; the element type is set by
         // the DAL.
         return _reservationsDAL.GetReservationCount(date, state);
        }

        public IList<Reservations> GetReservationNotimeNo(DateTime date)
        {
            // Returns entities, where GetReservationNotime returns only an integer for the date.
            return _reservationsDAL.GetReservationNotimeNo(date);
        }
        #endregion
   
    }
}
