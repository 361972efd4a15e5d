/*
 * Serves return-visit records to the logic layer by forwarding every query and write to one
 * ReturnVistDAL held per instance and returning its results unchanged. The shop-scoped queries
 * come in several groups: date-range lists returned as non-generic IList, typed lists keyed by
 * visit or member code, page-based fetches, and a fetch by last-modified timestamp. Save and
 * SetStateDelete are the only writes. The ConnectionTargetType constructor affects only the base
 * class, since the DAL is built the same way either way.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System.Collections;


namespace XManager.Logic
{
    public class ReturnVistControl : LogicBase
    {
        
        /// <summary>
        /// Per-instance DAL created with no arguments by the field initializer, before either
        /// constructor body runs.
        /// </summary>
        ReturnVistDAL _returnVistDAL = new ReturnVistDAL();

        public ReturnVistControl()
        { 
        }

        public ReturnVistControl(ConnectionTargetType connectionTarget)
            :base(connectionTarget)
        {
        }

        protected override System.Type TargetType
        {
            get { return typeof(ReturnVisit); }
        }

        /// <summary>
        /// Filters by employeeName. The PC overload below takes employeeNum in the same position,
        /// and its other parameters are the same.
        /// </summary>
        public IList LoadReturnVistList(DateTime start, DateTime end, string employeeName, bool isReturnVisit, string shopCode)
        {
            return _returnVistDAL.LoadReturnVistList(start, end, employeeName, isReturnVisit, shopCode);
        }

        public IList LoadReturnVistListPC(DateTime start, DateTime end, string employeeNum, bool isReturnVisit, string shopCode)
        {
            return _returnVistDAL.LoadReturnVistListPC(start, end, employeeNum, isReturnVisit, shopCode);
        }

        /// <summary>
        /// Overload without the employee and visit-state filters; only the date range and shopCode
        /// are forwarded.
        /// </summary>
        public IList LoadReturnVistListPC(DateTime start, DateTime end, string shopCode)
        {
            return _returnVistDAL.LoadReturnVistListPC(start, end, shopCode);
        }

        public IList LoadReturnVistMemberList(DateTime start, DateTime end, string shopCode)
        {
            return _returnVistDAL.LoadReturnVistMemberList(start, end, shopCode);
        }
        public IList LoadReturnVistMemberListPC(DateTime start, DateTime end, string shopCode)
        {
            return _returnVistDAL.LoadReturnVistMemberListPC(start, end, shopCode);
        }

        /// <summary>
        /// There are three LoadReturnVistMemberList overloads. This one takes both a visit code and
        /// a member code, the next takes only the visit code, and the earlier one takes a date
        /// range and returns an untyped IList.
        /// </summary>
        public IList<ReturnVisit> LoadReturnVistMemberList(string shopCode, string returnVisitCode, string memberCode)
        {
            return _returnVistDAL.LoadReturnVistMemberList(shopCode, returnVisitCode, memberCode);
        }

        public IList<ReturnVisit> LoadReturnVistMemberListByMemberCode(string shopCode,string memberCode)
        {
            return _returnVistDAL.LoadReturnVistMemberListByMemberCode(shopCode, memberCode);
        }

        public IList<ReturnVisit> LoadReturnVistMemberList(string shopCode, string returnVisitCode)
        {
            return _returnVistDAL.LoadReturnVistMemberList(shopCode, returnVisitCode);
        }

        /// <summary>
        /// Single-record counterpart of the two-argument list overload, taking the same shopCode
        /// and returnVisitCode.
        /// </summary>
        public ReturnVisit LoadReturnVistMember(string shopCode, string returnVisitCode)
        {
            return _returnVistDAL.LoadReturnVistMember(shopCode, returnVisitCode);
        }

        public IList<ReturnVisit> LoadReturnVistByEmployee(string shopCode, DateTime visitTime)
        {
            return _returnVistDAL.LoadReturnVistByEmployee(shopCode, visitTime);
        }

        /// <summary>
        /// Takes the same arguments as LoadReturnVistByEmployee but calls a separate DAL method.
        /// </summary>
        public IList<ReturnVisit> NewLoadReturnVistByEmployee(string shopCode, DateTime visitTime)
        {
            return _returnVistDAL.NewLoadReturnVistByEmployee(shopCode, visitTime);
        }

        public bool Save(ReturnVisit returnVisit)
        {
            return _returnVistDAL.Save(returnVisit);
        }

        /// <summary>
        /// isVisit is nullable, and a null value is forwarded as is rather than mapped to true or
        /// false. pageNum and pageSize are passed on without range checks, so zero or negative
        /// values reach the DAL.
        /// </summary>
        public IList GetReturnVisitListByPages(string shopCode, DateTime startDate, 
            DateTime endDate, string memberCode, string employeeCode, bool? isVisit, int pageNum, int pageSize)
        {
            return _returnVistDAL.GetReturnVisitListByPages(shopCode, startDate, endDate, memberCode,
                employeeCode, isVisit, pageNum, pageSize);
        }

        /// <summary>
        /// Same signature as GetReturnVisitListByPages but routed to a separate DAL method.
        /// </summary>
        public IList NewGetReturnVisitListByPages(string shopCode, DateTime startDate,
            DateTime endDate, string memberCode, string employeeCode, bool? isVisit, int pageNum, int pageSize)
        {
            return _returnVistDAL.NewGetReturnVisitListByPages(shopCode, startDate,
                endDate, memberCode, employeeCode, isVisit, pageNum, pageSize);
        }

        /// <summary>
        /// Takes a numeric id rather than a code, unlike the other methods here. The DAL's bool is
        /// returned unchanged.
        /// </summary>
        public bool SetStateDelete(int id)
        {
            return _returnVistDAL.SetStateDelete(id);
        }

        /// <summary>
        /// 根据回访编码得到会员的信息
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="MessageCode"></param>
        /// <returns></returns>
        public ReturnVisit GetReturnVisitByMessageCode(string shopCode, string MessageCode)
        {
            return _returnVistDAL.GetReturnVisitByMessageCode(shopCode, MessageCode);
        }
        /// <summary>
        /// 根据最后修改时间戳查取回访记录
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="lastModifiedTicket"></param>
        /// <returns></returns>
        public IList<ReturnVisit> GetReturnListByLastModifiedTicket(string shopCode, long lastModifiedTicket)
        {
            return _returnVistDAL.GetReturnListByLastModifiedTicket(shopCode,lastModifiedTicket);
        }
    }
}
