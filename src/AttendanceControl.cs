/*
 * Logic-layer wrapper for Attendance records: nearly every method forwards its arguments to one
 * AttendanceDAL field and returns the DAL's result unchanged. The one piece of logic here is
 * ExistsData, which decides whether a day already has attendance data by loading that day's full
 * list through LoadListByDay and checking its count. Recomputation, range queries, employee
 * removal and the generic save methods all run inside the DAL.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using XManager.DAL;
using XManager.Model;


namespace XManager.Logic
{
    public class AttendanceControl : LogicBase
    {
        #region 构造函数

        public AttendanceControl()
        {
        }

        /// <summary>
        /// Passes the connection target to LogicBase only; _attendanceDAL is created by its field
        /// initializer without it.
        /// </summary>
        public AttendanceControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        #endregion

        /// <summary>
        /// Override of the base class's TargetType, reporting Attendance as the model type this
        /// control handles.
        /// </summary>
        protected override Type TargetType
        {
            get
            {
                return typeof(Attendance);
            }
        }
        
        private AttendanceDAL _attendanceDAL=new AttendanceDAL();
        

        /// <summary>
        /// 检查某日期是否已经创建了考勤数据
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool ExistsData(DateTime date)
        {
            // Loads every record for the date just to count them: one or more rows gives true, an
            // empty list gives false. Because it goes through LoadListByDay, it sees exactly what
            // that query returns for the date.
            return LoadListByDay(date).Count > 0;
        }

        /// <summary>
        /// Overload without a shop code; the DAL call receives only the date range.
        /// </summary>
        private void UpdateAttendanceCode(DateTime startDate, DateTime enddate)
        {
            _attendanceDAL.UpdateAttendanceCode(startDate, enddate);
        }
        /// <summary>
        /// Same update, with shopCode also passed to the DAL.
        /// </summary>
        private void UpdateAttendanceCode(DateTime startDate, DateTime enddate, string shopCode)
        {
            _attendanceDAL.UpdateAttendanceCode(startDate, enddate, shopCode);
        }


        /// <summary>
        /// 获取某天的考勤数据
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public IList<Attendance> LoadListByDay(DateTime date)
        {
            return _attendanceDAL.LoadListByDay(date);
        }

        /// <summary>
        /// 重新计算考勤数据
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="shopcode">门店编号</param>
        public void RecomputeAttendanceData(DateTime startDate, DateTime endDate, string shopcode)
        {
            // Recomputation of the whole range happens in the DAL; the method is void, so a caller
            // learns of failure only through an exception.
            _attendanceDAL.RecomputeAttendanceData(startDate, endDate, shopcode);
        }

        /// <summary>
        /// 以员工和日期为条件查询考勤数据
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<Attendance> LoadListByDayArea(DateTime startDate, DateTime endDate, string shopCode)
        {
            return _attendanceDAL.LoadListByDayArea(startDate, endDate, shopCode);
        }
        /// <summary>
        /// 以员工和日期为条件查询考勤数据
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="employeeCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<Attendance> LoadListByDayArea(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
           // Adds employeeCode to the range query; arguments go to the DAL in the order (start,
           // end, employee, shop).
           return _attendanceDAL.LoadListByDayArea(startDate, endDate, employeeCode,shopCode);
        }
        /// <summary>
        /// 以日期和员工为条件查询考勤数据
        /// </summary>
        /// <param name="date">指定日期</param>
        /// <param name="employeeCode">员工编码</param>
        /// <returns></returns>
        public Attendance Load(DateTime date, string employeeCode)
        {
            // Returns the single record the DAL resolves for one date and one employee.
            return _attendanceDAL.Load(date, employeeCode);
        }

        /// <summary>
        /// 此处暂时为从中心到店的员工给与删除，可以修改
        /// </summary>
        public void DeleteEmployee()
        { 
            // Takes no parameters, so which employees are removed is decided entirely inside the
            // DAL.
            _attendanceDAL.DeleteEmployee();
        }
        /// <summary>
        /// 查询考勤最近一次上班的日期
        /// </summary>
        /// <param name="attendanceCode"></param>
        /// <returns></returns>
        public DateTime loadOnDutyDay(string attendanceCode)
        { 
           // DateTime is a value type, so the DAL must supply some date even when no on-duty day
           // is found.
           return _attendanceDAL.loadOnDutyDay(attendanceCode);
        }
        /// <summary>
        /// 根据当前月份和员工查询员工员工信息
        /// </summary>
        /// <param name="EmployeeCode"></param>
        /// <returns></returns>
        public bool ExistsDataOnOneEmployee(DateTime date,string EmployeeCode,string shopcode)
        {
            // date, EmployeeCode and shopcode are forwarded in that order; the bool is the DAL's.
            return _attendanceDAL.ExistsDataOnOneEmployee(date,EmployeeCode,shopcode);

        }
        /// <summary>
        /// 根据当前月份和员工查询员工员工信息
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="shopcode"></param>
        /// <param name="employeecode"></param>
        /// <returns></returns>
        public IList ExistsDataOnOneEmployeeList(DateTime startDate, DateTime endDate, string shopcode, string employeecode)
        {
            // Returns a non-generic IList whose element type is whatever the DAL puts in it.
            return _attendanceDAL.ExistsDataOnOneEmployeeList(startDate,endDate,shopcode,employeecode);
            
        }
        
        /// <summary>
        /// Generic persistence entry points taking object; no check against TargetType is made
        /// here.
        /// </summary>
        public void Save(object target)
        {
            _attendanceDAL.Save(target);
        }
        public void Update(object target)
        {
            _attendanceDAL.Update(target);
        }
        public void SaveOrUpdate(object target)
        {
            _attendanceDAL.SaveOrUpdate(target);
        }
    }
}
