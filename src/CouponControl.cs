/*
 * Business logic for coupon types and the coupons issued from them. Queries go to a
 * CouPonControlDAL created fresh on each call, except GetCancleFailCouponInfo, which runs its own
 * SQL through LoadListFroSQL. The write methods fill in model objects, often together with a
 * CouponLogInfo audit entry. They queue the objects on an XControl_Writer and commit everything in
 * one SaveAndCommit. Where a generated code or ticket depends on the database Id, the object is
 * inserted and Save is called first, and the value is derived from the Id afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;
using System.Collections;
using XManager.DAL;
using XManager.Common;

namespace XManager.Logic
{
    /// <summary>
    /// 优惠券
    /// </summary>
    public class CouponControl:LogicBase
    {
        protected override Type TargetType
        {
            get { return typeof(CouponTypeInfo); }
        }

        /// <summary>
        /// 根据条件查询优惠券
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<CouponInfo> GetUseCouponInfoList(DateTime startTime, DateTime endTime, string possessMemberCode, string useMemberCode, string couponCode, string shopCode, string updateState)
        {
            // No DAL instance is kept on the class; every query method builds its own
            // CouPonControlDAL and forwards its arguments unchanged.
            return new CouPonControlDAL().GetUseCouponInfoList(startTime, endTime, possessMemberCode, useMemberCode, couponCode, shopCode, updateState);
        }

        /// <summary>
        /// 根据条件查询优惠券
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<CouponInfo> GetCouponInfoList(DateTime startTime, DateTime endTime, string shopCode, string couponName)
        {
            return new CouPonControlDAL().GetCouponInfoList(startTime, endTime, shopCode, couponName);
        }

        /// <summary>
        /// 根据条件查询优惠券
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<CouponInfo> GetCouponInfoListOrByMemberCode(DateTime startTime, DateTime endTime, string shopCode, string couponCode, string memberCode)
        {
            return new CouPonControlDAL().GetCouponInfoListOrByMemberCode(startTime, endTime, shopCode, couponCode, memberCode);
        }
        /// <summary>
        /// 根据条件查询优惠券
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<CouponInfo> GetCouponInfoListOrByMemberCode(DateTime startTime, DateTime endTime, string shopCode, string couponCode, string memberCode,string publishState)
        {
            return new CouPonControlDAL().GetCouponInfoListOrByMemberCode(startTime, endTime, shopCode, couponCode, memberCode, publishState);
        }
        /// <summary>
        /// 根据name查询优惠券分类
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public CouponTypeInfo GetCouponTypeByCode(string shopCode, string code)
        {
            return new CouPonControlDAL().GetCouponTypeByCode(shopCode, code);
        }
        /// <summary>
        /// 根据会员查询优惠券
        /// </summary>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<CouponInfo> GetCouponInfoList(string shopCode, string memberCode)
        {
            return new CouPonControlDAL().GetCouponInfoList(shopCode, memberCode);
        }
        /// <summary>
        /// 查询优惠券分类具体信息
        /// </summary>
        /// <returns></returns>
        public IList<CouponTypeInfo> GetCouponTypeInfoList(string shopCode)
        {
            return new CouPonControlDAL().GetCouponTypeInfoList(shopCode);
        }
        public IList NewGetCouponTypeInfoList(string shopCode)
        {
            return new CouPonControlDAL().NewGetCouponTypeInfoList(shopCode);
        }
        /// <summary>
        /// 查询优惠券分类具体信息
        /// </summary>
        /// <returns></returns>
        public IList<CouponTypeInfo> GetCouponTypeInfoList()
        {
            return new CouPonControlDAL().GetCouponTypeInfoList();
        }
        /// <summary>
        /// 查询优惠券分类具体信息
        /// </summary>
        /// <returns></returns>
        public IList<CouponTypeInfo> GetCouponTypeInfoListByTime(string shopCode)
        {
            return new CouPonControlDAL().GetCouponTypeInfoListByTime(shopCode);
        }
        /// <summary>
        /// 查询优惠券信息集合
        /// </summary>
        /// <returns></returns>
        public CouponInfo GetCouponInfoByTicket(string couponTicket, string shopCode)
        {
            return new CouPonControlDAL().GetCouponInfoByTicket(couponTicket, shopCode);
        }
        /// <summary>
        /// 设置优惠券的创建信息
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Introduce"></param>
        /// <param name="effectiveStartTime"></param>
        /// <param name="effectiveEndTime"></param>
        /// <returns></returns>
        public CouponTypeInfo setCouponTypeInfo(string Name, decimal price,string Introduce, DateTime effectiveStartTime, DateTime effectiveEndTime, string zJM)
        {
            CouponTypeInfo tempCouponTypeInfo = new CouponTypeInfo();
            // Formatting the current time to whole seconds and parsing it back drops the
            // sub-second part, so the stored time carries no milliseconds. Every AddDate,
            // PublishDate and StateChangedDate below uses the same round trip.
            tempCouponTypeInfo.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            tempCouponTypeInfo.DeleteState = false;
            // Only the calendar day of each validity bound is kept: a start of 14:30 becomes
            // midnight of the same day.
            tempCouponTypeInfo.EfficaciousStartTime = DateTime.Parse(effectiveStartTime.ToString("yyyy-MM-dd"));
            tempCouponTypeInfo.EfficaciousEndTime = DateTime.Parse(effectiveEndTime.ToString("yyyy-MM-dd"));
            tempCouponTypeInfo.Name = Name;
            tempCouponTypeInfo.Price = price;
            tempCouponTypeInfo.ZJM = zJM;
            tempCouponTypeInfo.Introduce = Introduce;
            // The code is left empty here because SaveCouponType fills it from the Id once the
            // type has been inserted.
            tempCouponTypeInfo.Code = "";
            return tempCouponTypeInfo;
        }

        /// <summary>
        /// 设置优惠券的创建信息
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Introduce"></param>
        /// <param name="effectiveStartTime"></param>
        /// <param name="effectiveEndTime"></param>
        /// <returns></returns>
        public CouponInfo setCouponInfo(string couponName, string Introduce, DateTime EffectiveStartTime, DateTime EffectiveEndTime, string OptionName,
                                        string OptionCode, enumState State, string Message, DateTime PublishDate, DateTime StateChangedDate, string UseMemberName,
                                        string UseMeberCode, string couponcode, bool deleteState)
        {
            CouponInfo tempCouponInfo = new CouponInfo();
            tempCouponInfo.CouponName = couponName;
            tempCouponInfo.EfficaciousStartTime = EffectiveStartTime;
            tempCouponInfo.EfficaciousEndTime = EffectiveEndTime;
            tempCouponInfo.OptionName = OptionName;
            tempCouponInfo.OptionCode = OptionCode;
            tempCouponInfo.Introduce = Introduce;
            tempCouponInfo.Message = Message;
            tempCouponInfo.PublishDate = PublishDate;
            tempCouponInfo.StateChangedDate = StateChangedDate;
            tempCouponInfo.UseMemberCode = UseMeberCode;
            tempCouponInfo.UseMemberName = UseMemberName;
            // The enum member's name is stored as the state text, the same form the SQL in
            // GetCancleFailCouponInfo compares against.
            tempCouponInfo.State = State.ToString();
            tempCouponInfo.CouponCode = couponcode;
            tempCouponInfo.DeleteState = deleteState;
            // These two assignments overwrite the OptionName and OptionCode arguments set above
            // with the current operator, as SaveCouponInfo records it.
            tempCouponInfo.OptionName = RunTimeData.Instance.CurrentOperator.Name;
            tempCouponInfo.OptionCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
            tempCouponInfo.CousumpTicket = "";
            return tempCouponInfo;
        }
        /// <summary>
        /// 保存优惠券分类
        /// </summary>
        /// <param name="couponType"></param>
        public bool SaveCouponType(CouponTypeInfo couponType)
        {

            // The order matters. The type is queued and Save runs before the commit, so Id is
            // already set when Code is built from it.
            XControl_Writer writer = new XControl_Writer();
            writer.AddInsertObject(couponType).Save();
            // The custom format "0000" pads to at least four digits: Id 7 gives "0007", and Id
            // 12345 gives "12345" with no truncation.
            couponType.Code = couponType.Id.ToString("0000");
            
            // The result of the final commit is what the caller receives; the earlier Save result
            // is not checked.
            return writer.SaveAndCommit();
        }
        /// <summary>
        /// Issues one coupon of the given type to one member and writes a matching log entry. Both
        /// are committed together, and the operator fields come from
        /// RunTimeData.Instance.CurrentOperator.
        /// </summary>
        public bool SaveCouponInfo(string message, CouponTypeInfo couponTypeInfo, MemberInfo memberinfo)
        {
            CouponInfo c = new CouponInfo();
            c.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            c.CouponCode = couponTypeInfo.Code;
            c.CouponName = couponTypeInfo.Name;
            c.CouponTicket = "";
            c.DeleteState = false;
            c.EfficaciousStartTime = couponTypeInfo.EfficaciousStartTime;
            c.EfficaciousEndTime = couponTypeInfo.EfficaciousEndTime;
            c.Introduce = couponTypeInfo.Introduce;
            c.Message = message;
            c.OptionCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
            c.OptionName = RunTimeData.Instance.CurrentOperator.Name;
            c.PossessMemberCode = memberinfo.MemberNum;
            c.PossessMemberName = memberinfo.Name;
            c.PublishDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            c.State = enumState.未使用.ToString();
            // This fixed date is what a freshly issued, unused coupon carries as its state-change
            // date. UpdateCouponInfo replaces it with the current time when a coupon is revoked.
            c.StateChangedDate = DateTime.Parse("1963-01-01");
            c.UseMemberCode = "";
            c.UseMemberName = "";
            c.Price = couponTypeInfo.Price;
            c.CousumpTicket = "";
            //记日志
            CouponLogInfo log = new CouponLogInfo();
            log.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            log.DeleteState = false;
            log.OperatorCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
            log.OperatorName = RunTimeData.Instance.CurrentOperator.Name;
            // The log text names the member, the face value and the coupon type name.
            // Price.ToString() uses the current culture's decimal format.
            log.OperatorContent = "给" + memberinfo.Name + "发布了面值为："+ couponTypeInfo.Price.ToString() +  "优惠券：" + couponTypeInfo.Name;
            XControl_Writer writer = new XControl_Writer();
            // Save runs right after the coupon is queued so that c.Id exists before the ticket is
            // built; the log entry is only queued.
            writer.AddInsertObject(c).Save();
            writer.AddInsertObject(log);
            // The ticket is the current day as yyyyMMdd followed by the Id with no padding: Id 58
            // gives the eight-digit date followed by "58".
            c.CouponTicket = DateTime.Now.ToString("yyyyMMdd") + c.Id.ToString();
            return writer.SaveAndCommit();
        }
        
                /// <summary>
                /// Creates one coupon and one log entry for every pairing of coupon type and
                /// member, with the operator taken from the arguments. Two types and three members
                /// give six coupons and six logs, all committed by one SaveAndCommit at the end.
                /// The created coupons are returned through couponInfoList.
                /// </summary>
                public bool SaveCouponInfoList(string message, IList<CouponTypeInfo> couponTypeInfoList, IList<MemberInfo> memberinfoList, string OperatorCode, string OperatorName, out IList<CouponInfo> couponInfoList)
        {
            // The out list is filled as each coupon is built, so it holds every coupon created
            // even when the final commit fails or returns false.
            couponInfoList = new List<CouponInfo>();
            XControl_Writer writer = new XControl_Writer();
            foreach (CouponTypeInfo couponTypeInfo in couponTypeInfoList)
            {
                foreach (MemberInfo memberinfo in memberinfoList)
                {
                    CouponInfo c = new CouponInfo();
                    c.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    c.CouponCode = couponTypeInfo.Code;
                    c.CouponName = couponTypeInfo.Name;
                    c.CouponTicket = "";
                    c.DeleteState = false;
                    // Unlike SaveCouponInfo, the validity bounds are cut to the calendar day again
                    // here, whatever time the type carries.
                    c.EfficaciousStartTime = DateTime.Parse(couponTypeInfo.EfficaciousStartTime.ToString("yyyy-MM-dd"));
                    c.EfficaciousEndTime = DateTime.Parse(couponTypeInfo.EfficaciousEndTime.ToString("yyyy-MM-dd"));
                    c.Introduce = couponTypeInfo.Introduce;
                    c.Message = message;
                    c.OptionCode = OperatorCode;
                    c.OptionName = OperatorName;
                    c.PossessMemberCode = memberinfo.MemberNum;
                    c.PossessMemberName = memberinfo.Name;
                    c.PublishDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    c.State = enumState.未使用.ToString();
                    c.StateChangedDate = DateTime.Parse("1963-01-01");
                    c.UseMemberCode = "";
                    c.UseMemberName = "";
                    c.Price = couponTypeInfo.Price;
                    c.CousumpTicket = "";
                    // New coupons start as not yet sent and not yet updated.
                    // UpdateSendSuccessCouponInfo and UpdateSendFaildCouponInfo later change
                    // PublishState.
                    c.PublishState = "未发送";
                    c.UpdateState = "未更新";
                    //记日志
                    CouponLogInfo log = new CouponLogInfo();
                    log.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    log.DeleteState = false;
                    log.OperatorCode = OperatorCode;
                    log.OperatorName = OperatorName;
                    log.OperatorContent = "给" + memberinfo.Name + "发布了面值为：" + couponTypeInfo.Price.ToString() + "优惠券：" + couponTypeInfo.Name;
                    writer.AddInsertObject(c).Save();
                    writer.AddInsertObject(log);
                    c.CouponTicket = DateTime.Now.ToString("yyyyMMdd") + c.Id.ToString();
                    couponInfoList.Add(c);
                }

            }
            // Only a failure in the final commit is caught, logged and turned into false. An
            // exception from the Save calls inside the loop reaches the caller.
            try
            {
                return writer.SaveAndCommit();
            }
            catch (Exception ex)
            {
                XLog.WriteError("优惠券保存失败",ex);
                return false;
            }
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="couponType"></param>
        public  bool UpdateCouponType(CouponTypeInfo couponType)
        {
            XControl_Writer writer = new XControl_Writer();
                // Insert-or-update lets the same call store a new type or change an existing one.
                writer.AddInsertOrUpdateObject(couponType);
            return writer.SaveAndCommit();   
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="couponInfo"></param>
        /// <returns></returns>
        public bool UpdateCouponInfo(IList<CouponInfo> couponInfo)
        {
            XControl_Writer writer = new XControl_Writer();
            foreach (CouponInfo item in couponInfo)
            {
            item.DeleteState = true;
            item.State = enumState.撤销.ToString();
            item.StateChangedDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            //记日志
            CouponLogInfo log = new CouponLogInfo();
            log.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            log.DeleteState = false;
            log.OperatorCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
            log.OperatorName = RunTimeData.Instance.CurrentOperator.Name;
            // The log records whose coupon was revoked, the coupon name and its ticket so the
            // entry can be traced back to one coupon.
            log.OperatorContent = "撤销了" + item.PossessMemberName + "的优惠券：" + item.CouponName + "标识为：" + item.CouponTicket;
            writer.AddInsertObject(log);
            writer.AddInsertOrUpdateObject(item);
            }
           if(writer.SaveAndCommit())
           {
               return true;
           }
           
            return false;
        }

        public bool UpdateCancelCouponInfo(IList<CouponInfo> couponInfoList)
        {
            XControl_Writer writer = new XControl_Writer();
            foreach (CouponInfo item in couponInfoList)
            {
                // This method changes no fields; it only writes the items as the caller has
                // already modified them, all in one commit.
                writer.AddUpdateObject(item);
    
            }
            if (writer.SaveAndCommit())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 更改撤销发送失败的优惠券为撤销发送失败
        /// </summary>
        /// <param name="couponInfo"></param>
        /// <returns></returns>
        public bool UpdateSendFaildCouponInfo(IList<CouponInfo> couponInfo)
        {
            XControl_Writer writer = new XControl_Writer();
            foreach (CouponInfo item in couponInfo)
            {
                // Every coupon in the list gets the send-failed text as its publish state before
                // being queued for update.
                item.PublishState = "发送失败";
                writer.AddUpdateObject(item);
            }
            if (writer.SaveAndCommit())
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 更改优惠券为发送成功
        /// </summary>
        /// <param name="couponInfo"></param>
        /// <returns></returns>
        public bool UpdateSendSuccessCouponInfo(IList<CouponInfo> couponInfo)
        {
            XControl_Writer writer = new XControl_Writer();
            foreach (CouponInfo item in couponInfo)
            {
                // The success counterpart of the method above; only PublishState is changed.
                item.PublishState = "发送成功";
                writer.AddUpdateObject(item);
            }
            if (writer.SaveAndCommit())
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 获取撤销失败的优惠券
        /// </summary>
        public IList<CouponInfo> GetCancleFailCouponInfo()
        {
            // string.Format is given no arguments, so the SQL text is used as written. The query
            // selects coupons that are in the revoked state, have deletestate 1 and have the
            // update-failed update state, which is the combination of a revocation whose update
            // did not go through.
            string sql = string.Format(
@"select [id]
      ,[couponcode]
      ,[couponname]
      ,[introduce]
      ,[possessmembername]
      ,[possessmembercode]
      ,[couponticket]
      ,[message]
      ,[optionname]
      ,[optioncode]
      ,[state]
      ,[publishdate]
      ,[statechangeddate]
      ,[usemembername]
      ,[usemembercode]
      ,[adddate]
      ,[deletestate]
      ,[lastmodifiedticks]
      ,[sid]
      ,[shopcode]
      ,[shopname]
      ,[checkcode]
      ,[lastmodifiedshopname]
      ,[lastmodifiedshopcode]
      ,[efficaciousstarttime]
      ,[efficaciousendtime]
      ,[price]
      ,[cousumpticket]
      ,[publishstate]
      ,[updatestate] from tbcouponinfo where state='撤销' and deletestate=1 and updatestate='更新失败'");
            // LoadListFroSQL from LogicBase maps the rows to CouponInfo using the table name given
            // here.
            return LoadListFroSQL<CouponInfo>(sql, "tbcouponinfo");
            
        }
    }
}
