/*
 * Builds and serves a shop's reminder list. Most public methods pass straight through to one
 * RemindDAL, and some of them add the ShopCode stored on the instance. CreateRemindList rebuilds
 * the whole reminder table. It loads the shop, calls DelAllRemind, and saves a Remind row for each
 * special reminder and each card-balance row. It then saves rows found under each matching
 * system-config key: arrears, birthday, card expiry, points, stock, reservations, confirmations
 * and suspended reminders. Each source is mapped into the generic Remind fields, so what
 * RemindContent1 to RemindContent6 and RemindTel hold depends on TypeName.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using XManager.Model;
using XManager.DAL;
using System.Collections;
using XManager.Common;
using System.IO;

namespace XManager.Logic
{
    /// <summary>
    /// 提醒控制类
    /// </summary>
    public class RemindControl : LogicBase
    {
        /// <summary>
        /// 建立会员控制类
        /// </summary>
        MemberControl memberControl = MemberControl.Instance();

        /// <summary>
        /// Every wrapper method below forwards through this one instance. CreateRemindList works
        /// through its own local RemindDAL instead.
        /// </summary>
        RemindDAL _remindDAL = new RemindDAL();

        /// <summary>
        /// Leaves the connection choice to LogicBase's parameterless constructor.
        /// </summary>
        public RemindControl() { }
        /// <summary>
        /// Hands connectionTarget to the LogicBase constructor.
        /// </summary>
        public RemindControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        /// <summary>
        /// Overrides LogicBase's entity type and reports Remind.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(Remind); }
        }

        /// <summary>
        /// Returns the DAL's integer result unchanged, with no shop filter applied.
        /// </summary>
        public int GetEveryDayOnOff() 
        {
            return _remindDAL.GetEveryDayOnOff();
        } 

        /// <summary>
        /// Backing field for ShopCode, and it starts empty. Reservations, both storage-limit
        /// queries, the two card queries that take two codes, GetRemindOfDayAndDay, and the stock
        /// and reservation parts of CreateRemindList all filter with whatever value it holds at
        /// call time.
        /// </summary>
        private string _shopCode = "";
        /// <summary>
        /// 门店Code
        /// </summary>
        public string ShopCode
        {
            // Stores the value as given, with no null or trim check.
            set { _shopCode = value; }
            get { return _shopCode; }
        }

        /// <summary>
        /// 得到系统配置表配置信息
        /// </summary>
        public IList<SystemConfig> GetSystemCongfig()
        {
            // Reads the config rows that CreateRemindList walks key by key.
            return _remindDAL.GetSystemCongfig();
        }

        /// <summary>
        /// 查找预约提醒信息
        /// </summary>
        public IList<Reservations> GetReservations(DateTime theDate)
        {
            // Filters by the instance ShopCode rather than a parameter, so theDate is the only
            // per-call input.
            return _remindDAL.GetReservations(theDate,_shopCode);
        }

        /// <summary>
        /// 查找大于库存上限商品
        /// </summary>
        public IList<GoodsStorageInfo> GetGoodsStorageMax()
        {
            // Scoped by the instance ShopCode. CreateRemindList runs the same query when the 库存
            // config row is switched on.
            return _remindDAL.GetGoodsStorageMax(_shopCode);
        }

        /// <summary>
        /// 查找小于库存下限商品
        /// </summary>
        public IList<GoodsStorageInfo> GetGoodsStorageMin()
        {
            // Scoped by the instance ShopCode, the same way as the above-maximum query.
            return _remindDAL.GetGoodsStorageMin(_shopCode);
        }

        /// <summary>
        /// 查询指定门店指定金额充储卡提醒信息
        /// </summary>
        public IList<MemberCardInfo> GetMemberCardInfoMoney(double money, string shopCode)
        {
            // Uses only the shopCode argument. The instance ShopCode is not passed.
            return _remindDAL.GetMemberCardInfoMoney(money, shopCode);
        }

        /// <summary>
        /// 查询指定门店指定金额充储卡提醒信息
        /// </summary>
        public IList NewGetMemberCardInfoMoney(string shopCode)
        {
            // Returns an untyped list. CreateRemindList reads each element as an object[] by
            // column position.
            return _remindDAL.NewGetMemberCardInfoMoney(shopCode);
        }

        /// <summary>
        /// 查询指定门店指定消费总额充储卡提醒信息
        /// </summary>
        public IList<MemberCardInfo> GetMemberCardTotal(decimal money, string shopCode)
        {
            // Uses only the money threshold and the shopCode argument.
            return _remindDAL.GetMemberCardTotal(money, shopCode);
        }

        /// <summary>
        /// 查询指定门店指定消费总额充储卡提醒信息
        /// </summary>
        public IList NewGetMemberCardTotal(decimal money, string shopCode)
        {
            // Passes both the shopCode argument and the instance ShopCode, so the result depends
            // on two shop codes that can differ.
            return _remindDAL.NewGetMemberCardTotal(money, shopCode,_shopCode);
        }

        /// <summary>
        /// 查询指定门店指定天数到期充储卡提醒信息
        /// </summary>
        public IList<MemberCardInfo> GetMemberCardInfoTime(int time, string shopCode)
        {
            // Like NewGetMemberCardTotal, this sends the shopCode argument and the instance
            // ShopCode together.
            return _remindDAL.GetMemberCardInfoTime(time, shopCode, _shopCode);
        }

        /// <summary>
        /// 查询指定门店指定天数到期充储卡提醒信息
        /// </summary>
        public IList<MemberCardInfo> NewGetMemberCardInfoTime(int time,double time2, string shopCode)
        {
            // time and time2 go through unchanged. CreateRemindList fills them from the
            // card-expiry config's Value1 and Value2.
            return _remindDAL.NewGetMemberCardInfoTime(time, time2, shopCode);
        }

        /// <summary>
        /// 查询指定门店指定天数到期次卡提醒信息
        /// </summary>
        public IList<MemberTimesCard> GetMemberTimesCardInfoTime(int time)
        {
            // Takes only the day count. No shop code reaches the DAL.
            return _remindDAL.GetMemberTimesCardInfoTime(time);
        }

        /// <summary>
        /// 查询指定门店指定天数到期次卡提醒信息
        /// </summary>
        public IList<MemberTimesCard> NewGetMemberTimesCardInfoTime(int time ,double time2percent)
        {
            // CreateRemindList calls this with the card-expiry config's Value1 and Value2, using 0
            // when Value2 is empty.
            return _remindDAL.NewGetMemberTimesCardInfoTime(time,time2percent);
        }

        /// <summary>
        /// 查询指定门店指定积分储卡提醒信息
        /// </summary>
        public IList<MemberData> GetMemberData(double integal, string shopCode)
        {
            // integal is passed as is. CreateRemindList calls the DAL directly with the points
            // config's Value1.
            return _remindDAL.GetMemberData(integal, shopCode);
        }

        /// <summary>
        /// 查询指定天数后开卡会员信息
        /// </summary>
        public IList<MemberInfo> GetMemberInfo(int dateNum)
        {
            // Forwards the day count with no shop filter.
            return _remindDAL.GetMemberInfo(dateNum);
        }

        /// <summary>
        /// 取得自带时间和小时数的预约提醒未提醒信息
        /// </summary>
        public IList<Remind> GetRemindOfTimeAndTime_YuYue(double beforeHorses)
        {
            // beforeHorses is passed unchanged as a double hour count.
            return _remindDAL.GetRemindOfTimeAndTime_YuYue(beforeHorses);
        }

        /// <summary>
        /// 取得自带时间和小时数的预约提醒未提醒信息//new
        /// </summary>
        public IList<Remind> NewGetRemindOfTimeAndTime_YuYue(double beforeHorses)
        {
            // Same input as GetRemindOfTimeAndTime_YuYue, but routed to the DAL's New variant.
            return _remindDAL.NewGetRemindOfTimeAndTime_YuYue(beforeHorses);
        }

        /// <summary>
        /// 取得自带时间的预约提醒未提醒信息
        /// </summary>
        public IList<Remind> NewGetRemindOf_TodayYuYue()
        {
            // Takes no arguments. Any date or shop limit comes from the DAL.
            return _remindDAL.NewGetRemindOf_TodayYuYue();
        }

        /// <summary>
        /// 取得自上课时间小于十分钟和未考勤预约信息
        /// </summary>
        public IList GetReservationOf_TodayYuYue()
        {
            // Returns an untyped list straight from the DAL.
            return _remindDAL.GetReservationOf_TodayYuYue();
        }

        /// <summary>
        /// 取得明天开课未确认预约信息
        /// </summary>
        public IList GetReservationOf_TomrrowYuYue()
        {
            // Returns an untyped list. The day it covers is chosen inside the DAL.
            return _remindDAL.GetReservationOf_TomrrowYuYue();
        }

        /// <summary>
        /// 取得自配置时间和小时数的预约提醒未提醒信息//new/
        /// </summary>
        public IList<Remind> NewGetConfigRemindOfTimeAndTime_YuYue(double beforeHorses)
        {
            // Forwards beforeHorses to the config-based New variant.
            return _remindDAL.NewGetConfigRemindOfTimeAndTime_YuYue(beforeHorses);
        }

        /// <summary>
        /// 取得自配置时间和小时数的预约提醒未提醒信息
        /// </summary>
        public IList<Remind> GetConfigRemindOfTimeAndTime_YuYue(double beforeHorses)
        {
            // Forwards beforeHorses to the config-based variant.
            return _remindDAL.GetConfigRemindOfTimeAndTime_YuYue(beforeHorses);
        }

        /// <summary>
        /// 取得自定义时间和小时数的特殊提醒未提醒信息
        /// </summary>
        public IList<Remind> GetRemindOfTimeAndTime_Special(double beforeHorses)
        {
            // Forwards beforeHorses for special reminders.
            return _remindDAL.GetRemindOfTimeAndTime_Special(beforeHorses);
        }

       /// <summary>
        /// 取特殊提醒未提醒信息
       /// </summary>
        public IList<Remind> GetSpecialRemind()
        {
            // Takes no arguments and returns the DAL's list unchanged.
            return _remindDAL.GetSpecialRemind();
        }

        /// <summary>
        /// 取得自定义天数和天数的提醒信息(生日等)
        /// </summary>
        /// <param name="typeName">提醒类型</param>
        public IList<Remind> GetRemindOfDayAndDay(string typeName)
        {
            // typeName selects the reminder kind, and the instance ShopCode scopes it.
            return _remindDAL.GetRemindOfDayAndDay(typeName,_shopCode);
        }

        /// <summary>
        /// 得到特殊提醒列表
        /// </summary>
        public IList<SpecialRemind> GetAllSpecialRemind()
        {
            // The parameterless overload. CreateRemindList calls the same DAL method to copy
            // special reminders into the table.
            return _remindDAL.GetAllSpecialRemind();
        }

        /// <summary>
        /// 得到特殊提醒列表
        /// </summary>
        public IList<SpecialRemind> GetAllSpecialRemind(string shopCode, string startTime, string endTime)
        {
            // startTime and endTime are strings passed unchanged, so any parsing happens in the
            // DAL.
            return _remindDAL.GetAllSpecialRemind(shopCode, startTime, endTime);
        }

        /// <summary> 
        /// 查询欠款客户信息
        /// </summary>
        public IList<MemberData> GetArrearageMember(decimal money, string shopCode)        {
            // CreateRemindList uses this query when the 欠款时间 config entry is missing or switched
            // off.
            return _remindDAL.GetArrearageMember(money, shopCode);
        }

        /// <summary>
        /// 查询欠款客户信息
        /// </summary>
        public IList<MemberData> GetArrearageMemberByDate(decimal money, string shopCode, int oneDay, int twoDay, int threeDay)
        {
            // Passes three separate day counts along with the amount threshold and shop.
            return _remindDAL.GetArrearageMemberByDate(money, shopCode, oneDay, twoDay, threeDay);
        }

        /// <summary>
        /// 查询欠款客户信息
        /// </summary>
        public IList<MemberData> GetNewArrearageMemberByDate(decimal money, string shopCode, int oneDay)
        {
            // CreateRemindList uses this when 欠款时间 is on, with oneDay taken from that entry's
            // Value1.
            return _remindDAL.GetNewArrearageMemberByDate(money, shopCode, oneDay);
        }

        /// <summary>
        /// 删除已经过期的特殊提醒表
        /// </summary>
        public int DelExpiredSpecialRemind()
        {
            // Returns the DAL's int result for the delete.
            return _remindDAL.DelExpiredSpecialRemind();
        }

        /// <summary>
        /// 删除已经过期的预约提醒记录
        /// </summary>
        public int DelExpiredReservations(string reservationsNum)
        {
            // The reservation number is passed as a string and its result returned unchanged.
            return _remindDAL.DelExpiredReservations(reservationsNum);
        }
        /// <summary>
        /// 删除已经过期的预约提醒记录//new
        /// </summary>
        public int NewDelExpiredReservations(string reservationsNum)
        {
            // Same input as DelExpiredReservations, routed to the New variant.
            return _remindDAL.NewDelExpiredReservations(reservationsNum);
        }

        /// <summary>
        /// 删除已经过期的预约提醒记录//new
        /// </summary>
        public int NewConfigDelExpiredReservations(string reservationsNum)
        {
            // Same input again, routed to the config-based New variant.
            return _remindDAL.NewConfigDelExpiredReservations(reservationsNum);
        }

        /// <summary>
        /// 根据预约编号,得到提醒表对象记录
        /// </summary>
        public Remind GetRemindByremindContent4(string reservationsNum)
        {
            // Looks up a single Remind by reservation number. The reservation blocks of
            // CreateRemindList store that number in RemindContent4.
            return _remindDAL.GetRemindByremindContent4(reservationsNum);
        }

        public Remind GetConfigRemindByremindContent4(string reservationsNum) {
            // Config-based counterpart of GetRemindByremindContent4, with the same argument.
            return _remindDAL.GetConfigRemindByremindContent4(reservationsNum);
        }

        /// <summary>
        /// 删除过期特殊提醒
        /// </summary>
        public int DelExpiredSpecial(int id)
        {
            // This int overload returns the DAL's count. The Remind and SpecialRemind overloads
            // below return bool.
            return _remindDAL.DelExpiredSpecial(id);
        }

        /// <summary>
        /// 提醒操作时间
        /// </summary>
        public bool DelExpiredSpecial(Remind remind)
        {
            // Overload on a Remind object that returns the DAL's bool.
            return _remindDAL.DelExpiredSpecial(remind);
        }
        /// <summary>
        /// 删除过期特殊提醒
        /// </summary>
        public bool DelExpiredSpecial(SpecialRemind SpecialRemind)
        {
            // Overload on a SpecialRemind object that returns the DAL's bool.
            return _remindDAL.DelExpiredSpecial(SpecialRemind);
        }

        /// <summary>
        /// 更改预约是否到期
        /// </summary>
        public void UpdateReservation(string reservationCode)
        {
            // Returns nothing, so the caller cannot tell from here whether a row changed.
            _remindDAL.UpdateReservation(reservationCode);
        }

        /// <summary>
        /// CreateRemindList makes the same delete call through its own RemindDAL before refilling
        /// the table.
        /// </summary>
        public int DelAllRemind()
        {
            return _remindDAL.DelAllRemind();
        }

       /// <summary>
        /// 创建提示表数据
       /// </summary>
        public void CreateRemindList()
        {
            // Any exception below is caught at the end and logged. A failure part-way leaves the
            // rows saved so far, and the method still returns normally.
            try
            {
               #region 取得数据并存入提示表

                ShopInfo shopinfo = new ShopInfoDAL().Load();
                // When no shop record loads, the method returns before anything is deleted, so the
                // existing reminders stay.
                if (shopinfo == null)
                    return;
                // Loads the shop a second time to read its code. This shopCode feeds the card,
                // birthday and points queries. Stock and reservations use the instance ShopCode,
                // and arrears use RunTimeData's local shop.
                string shopCode =    new ShopInfoDAL().Load().ShopCode;
                // A fresh DAL for the rebuild. The following steps clear the table with it and
                // then refill it, so afterwards the table holds only what this run saves.
                RemindDAL remindDal = new RemindDAL();
                // Each row starts a new Remind, so no field (such as RemindTel, RemindContent5 or
                // the employee fields) is left from the previous row.
                Remind remin= new Remind();

                //删除以前提示表数据
                remindDal.DelAllRemind();

                #region 取得数据并存入提示表

                //取得特殊提醒数据
                IList<SpecialRemind> specialRemind =  remindDal.GetAllSpecialRemind();
                // A null list skips special reminders, and the rebuild goes on to card balances.
                if (specialRemind != null)
                {
                    foreach (SpecialRemind remindData in specialRemind)
                    {
                        // Special reminders typed 消费提醒 are left out of the table, and every other
                        // type is copied.
                        if (remindData.TypeName != "消费提醒")
                        {
                        
                        remin = new Remind { TypeName = "特殊" };
                        // TypeId and SpcialRemindId both carry the special reminder's Id. The
                        // other sources set SpcialRemindId to 0 or leave it unset.
                        remin.TypeId = Convert.ToInt32(remindData.Id);
                        remin.RemindTime = remindData.RemindTime;
                        remin.RemindPerson = remindData.RemindPerson;

                        remin.RemindContent1 = remindData.RemindContent;
                        // RemindContent2 and RemindContent3 carry the lead amount and its unit
                        // type as stored on the special reminder.
                        remin.RemindContent2 = remindData.RemindBefore.ToString();
                        remin.RemindContent3 = remindData.RemindBeforeType;
                        remin.RemindContent4 = "";

                        remin.SpcialRemindId = remindData.Id;
                        // Formatting to yyyy-MM-dd HH:mm:ss and parsing back drops sub-second
                        // precision, so 10:15:30.742 becomes 10:15:30. Every source below stamps
                        // AddDate the same way.
                        remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        
                        remindDal.Save(remin);
                        }

                    }
                }


                //特殊提醒,生日,卡到期,积分兑换,欠款,库存,预约
                //得到系统配置信息
                IList<SystemConfig> systemCongfig = remindDal.GetSystemCongfig();

                //卡余额提醒
                IList memberCardInfoMoney = remindDal.NewGetMemberCardInfoMoney(shopCode);
                // Each element is read as an object[] row. The fixed column positions used below
                // must match the layout NewGetMemberCardInfoMoney returns.
                if (memberCardInfoMoney != null)
                {
                    foreach (object[] cardMoney in memberCardInfoMoney)
                    {
                        remin = new Remind { TypeName = "卡余额" };
                        remin.TypeId = Convert.ToInt32(cardMoney[0]);
                        // Balance reminders are dated today at midnight rather than from a row
                        // value.
                        remin.RemindTime = DateTime.Now.Date;
                        remin.RemindPerson = cardMoney[3].ToString();

                        remin.RemindContent1 = cardMoney[5].ToString();
                        // Column 11 is converted to DateTime and column 7 to decimal. With the
                        // 0.## format, 120.50 shows as 120.5 and 120.00 as 120.
                        remin.RemindContent2 = Convert.ToDateTime(cardMoney[11]).ToString("yyyy-MM-dd");
                        remin.RemindContent3 = Convert.ToDecimal(cardMoney[7]).ToString("0.##");
                        remin.RemindContent4 = cardMoney[6].ToString();

                        remin.SpcialRemindId = 0;
                        remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        // Column 32 is read, so each row needs at least 33 columns. Otherwise the
                        // index throws and the outer catch ends the rebuild.
                        remin.RemindContent5 = cardMoney[32].ToString();

                        MemberInfo member = new MemberInfo();
                        // Looks up the member by the code in column 2 and the shop code in column
                        // 22.
                        member = new MemberDAL().GetByCode(cardMoney[2].ToString(), cardMoney[22].ToString());
                        // An exception while copying member fields is logged and the row is still
                        // saved. It keeps whichever member fields were set before the throw.
                        try
                        {
                            // When no member is found, the row is saved without phone, employees
                            // or state.
                            if (member != null)
                            {
                                remin.RemindTel = member.Mobile.ToString();
                                remin.ServiceEmployeeCode = member.ServiceEmployeeCode;
                                remin.ServiceEmployeeName = member.ServiceEmployeeName;
                                remin.LastServiceEmployeeCode = member.LastServiceEmployeeCode;
                                remin.LastServiceEmployeeName = member.LastServiceEmployeeName;
                                remin.RemindContent6 = member.MemberState;
                            }
                        }
                        catch (Exception e)
                        {
                            // Appends to AError.txt in the current directory, creating the file if
                            // it does not exist.
                            File.AppendAllText(Environment.CurrentDirectory + "\\AError.txt", string.Format("Application UnhandledError:{0}", e));
                        }

                        remindDal.Save(remin);
                    }
                
                }

                // Walks every config row, and each block below tests KeyName. A row matches at
                // most one block, except 库存, which runs both the below-minimum and above-maximum
                // blocks.
                foreach (SystemConfig syscom in systemCongfig)
                {
                    //欠款提示
                    if (syscom.KeyName == "欠款" && syscom.Value1 != "")
                    {
                        // A second config entry, 欠款时间, is looked up for the running shop and
                        // decides which arrears query runs.
                        ISystemConfig _iSystemConfig = new SystemConfigurationReader_FromDBDAL().Load("欠款时间", RunTimeData.Instance.LocalShop.ShopCode);
                        IList<MemberData> datas = null;
                        // When that entry exists and is switched on, its Value1 becomes the day
                        // limit. Empty or whitespace means 9999, and " 30 " parses to 30.
                        // Otherwise GetArrearageMember runs with no day argument.
                        if (_iSystemConfig != null && _iSystemConfig.OnOff)
                        {
                            // The 欠款 row's Value1 is the amount threshold, converted to decimal. A
                            // non-numeric value throws and stops the rebuild.
                            datas = GetNewArrearageMemberByDate(Convert.ToDecimal(syscom.Value1),
                                                                                    RunTimeData.Instance.LocalShop.ShopCode,
                                                                                    _iSystemConfig.Value1.Trim().ToString() == "" ? 9999 : int.Parse(_iSystemConfig.Value1));
                        }
                        else
                        {
                            datas = GetArrearageMember(Convert.ToDecimal(syscom.Value1), RunTimeData.Instance.LocalShop.ShopCode);
                        }

                        if (datas != null)
                        {
                            foreach (MemberData memberData in datas)
                            {
                                // Arrears rows whose member cannot be found are skipped entirely.
                                // Card rows, by contrast, are saved without member details.
                                MemberInfo member2 = new MemberDAL().GetByCode(memberData.MemberCode, memberData.ShopCode);
                                
                                if (member2 != null)
                                {
                                    remin = new Remind { TypeName = "欠款" };
                                    remin.TypeId = Convert.ToInt32(memberData.Id);
                                    // RemindTime comes from the arrears record's own time, not
                                    // from today.
                                    remin.RemindTime = memberData.ArrearageTime;
                                    remin.RemindPerson = memberData.Name;

                                    // RemindContent1 and RemindContent2 hold the debt and total
                                    // spend, formatted 0.##. RemindContent4 holds ComeOnNum.
                                    remin.RemindContent1 = memberData.Arrearage.ToString("0.##");
                                    remin.RemindContent2 = memberData.ConsumptionSum.ToString("0.##");
                                    remin.RemindContent3 = memberData.EntityCardCode;
                                    remin.RemindContent4 = memberData.ComeOnNum.ToString();
                                    remin.SpcialRemindId = 0;
                                    // RemindTel here holds ComeOnDate formatted yyyy-MM-dd rather
                                    // than a phone number.
                                    remin.RemindTel = memberData.ComeOnDate.ToString("yyyy-MM-dd");
                                    remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                                    remin.ServiceEmployeeCode = member2.ServiceEmployeeCode;
                                    remin.ServiceEmployeeName = member2.ServiceEmployeeName;
                                    remin.LastServiceEmployeeCode = member2.LastServiceEmployeeCode;
                                    remin.LastServiceEmployeeName = member2.LastServiceEmployeeName;
                                    remin.RemindContent6 = member2.MemberState;

                                    remindDal.Save(remin);
                                }                                 
                            }                            
                        }
                    }

                    //生日提示
                    if (syscom.KeyName == "生日" && syscom.Value1 != "")
                    {
                        // Value1 and Value2 are the two day counts passed to the birthday query. An
                        // empty Value2 is treated as 0.
                        IList<MemberInfo> birthDayBefore = remindDal.NewGetBirthDayMember(Convert.ToInt32(syscom.Value1), Convert.ToInt32(syscom.Value2 == "" ? "0" : syscom.Value2), shopCode);
                        // A null birthday list adds nothing and the loop moves on.
                        if (birthDayBefore != null)
                        {
                            foreach (MemberInfo memberInfo in birthDayBefore)
                            {
                                remin = new Remind { TypeName = "生日" };
                                remin.TypeId = Convert.ToInt32(memberInfo.Id);
                                // RemindTime is the stored birth date at midnight. The configured
                                // day window was already applied by the query.
                                remin.RemindTime = memberInfo.Birthday.Date;
                                remin.RemindPerson = memberInfo.Name;
                                // For birthdays the mobile goes in RemindContent1, and RemindTel
                                // is left unset.
                                remin.RemindContent1 = memberInfo.Mobile;
                                // When both flags are set, the lunar label wins because it is
                                // assigned last. When neither is set, there is no label.
                                if (memberInfo.Solar)
                                {
                                    remin.RemindContent2 = "阳历";
                                }
                                if (memberInfo.Lunar)
                                {
                                    remin.RemindContent2 = "阴历";
                                }
                                remin.RemindContent3 = "";
                                remin.RemindContent4 = "";
                                remin.SpcialRemindId = 0;
                                remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                                remin.ServiceEmployeeCode = memberInfo.ServiceEmployeeCode;
                                remin.ServiceEmployeeName = memberInfo.ServiceEmployeeName;
                                remin.LastServiceEmployeeCode = memberInfo.LastServiceEmployeeCode;
                                remin.LastServiceEmployeeName = memberInfo.LastServiceEmployeeName;
                                remin.RemindContent6 = memberInfo.MemberState;

                                remindDal.Save(remin);
                            }
                        }
                    }

                    //卡到期提示
                    if (syscom.KeyName == "卡到期" && syscom.Value1 != "")
                    {
                        // Value1 is the day count, read with Convert.ToInt32, so non-integer text
                        // throws. Value2, with empty meaning 0, is a double. The same pair feeds
                        // both the stored-value card query and the times-card query.
                        IList<MemberCardInfo> memberCardInfo = remindDal.NewGetMemberCardInfoTime(Convert.ToInt32(syscom.Value1),
                                                                                                                            Convert.ToDouble(syscom.Value2 == "" ? "0" : syscom.Value2)
                                                                                                                            , shopCode);

			            // The times-card query goes through this class's wrapper, which uses
			            // _remindDAL rather than the local remindDal.
			            IList<MemberTimesCard> memberTimesCardInfo = NewGetMemberTimesCardInfoTime(Convert.ToInt32(syscom.Value1),
                                                                                                                        Convert.ToDouble(syscom.Value2 == "" ? "0" : syscom.Value2));
                        if (memberCardInfo != null)
                        {
                            foreach (MemberCardInfo memberCard in memberCardInfo)
                            {
                                remin = new Remind { TypeName = "卡到期" };
                                remin.TypeId = Convert.ToInt32(memberCard.Id);
                                // Stored-value cards use NullificationDate as the reminder time.
                                remin.RemindTime = memberCard.NullificationDate;
                                remin.RemindPerson = memberCard.MemberName;
                                // For example, SavingNum 3 and SavingSum 1500.00 give
                                // 充值次数3充值总额1500.
                                remin.RemindContent1 = "充值次数" + memberCard.SavingNum + "充值总额" + memberCard.SavingSum.ToString("0.##");
                                remin.RemindContent2 = memberCard.TransactCardDate.ToString("yyyy-MM-dd");
                                if (memberCard.UnitRebate.ToString() != "")
                                {
                                    // RemindContent3 holds UnitRebate divided by ten.
                                    remin.RemindContent3 = (memberCard.UnitRebate / 10).ToString();
                                }
                                else
                                {
                                    remin.RemindContent3 = memberCard.UnitRebate.ToString();
                                    
                                }
                                // RemindContent4 and RemindContent5 hold the physical card code
                                // and the card type name.
                                remin.RemindContent4 = memberCard.EntityCardCode;
                                remin.RemindContent5 = memberCard.MemberCardTypeName;
                                remin.SpcialRemindId = 0;
                                remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                MemberInfo member = new MemberInfo();
                                // As with card balances, a card whose member is not found is
                                // saved without the member's phone and employees.
                                member = new MemberDAL().GetByCode(memberCard.MemberCode, memberCard.ShopCode);
                                if (member != null)
                                {
                                    remin.RemindTel = member.Mobile.ToString();
                                    remin.ServiceEmployeeCode = member.ServiceEmployeeCode;
                                    remin.ServiceEmployeeName = member.ServiceEmployeeName;
                                    remin.LastServiceEmployeeCode = member.LastServiceEmployeeCode;
                                    remin.LastServiceEmployeeName = member.LastServiceEmployeeName;
                                    remin.RemindContent6 = member.MemberState;
                                }
                                remindDal.Save(remin);

                            }
                        }
                        if (memberTimesCardInfo != null)
                        {
                            foreach (MemberTimesCard memberCard in memberTimesCardInfo)
                            {
                                // Times cards share the 卡到期 type. EndDate is the reminder time,
                                // and StartDate goes in RemindContent2.
                                remin = new Remind { TypeName = "卡到期" };
                                remin.TypeId = Convert.ToInt32(memberCard.Id);
                                remin.RemindTime = memberCard.EndDate;
                                remin.RemindPerson = memberCard.MemberName;
                                // For example, AllTimes 10 and ResidualTimes 4 give 总次数10剩余次数4.
                                remin.RemindContent1 = "总次数" + memberCard.AllTimes.ToString() + "剩余次数" + memberCard.ResidualTimes.ToString();
                                remin.RemindContent2 = memberCard.StartDate.ToString("yyyy-MM-dd");
                                // Times cards carry no rebate, so RemindContent3 is empty.
                                remin.RemindContent3 = "";
                                remin.RemindContent4 = memberCard.EntityCardCode;
                                remin.RemindContent5 = memberCard.CardTypeName;
                                remin.SpcialRemindId = 0;
                                remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                MemberInfo member = new MemberInfo();
                                // The member is looked up by the card's MemberCode and ShopCode,
                                // the same way as for stored-value cards.
                                member = new MemberDAL().GetByCode(memberCard.MemberCode, memberCard.ShopCode);
                                if (member != null)
                                {
                                    remin.RemindTel = member.Mobile.ToString();
                                    remin.ServiceEmployeeCode = member.ServiceEmployeeCode;
                                    remin.ServiceEmployeeName = member.ServiceEmployeeName;
                                    remin.LastServiceEmployeeCode = member.LastServiceEmployeeCode;
                                    remin.LastServiceEmployeeName = member.LastServiceEmployeeName;
                                    remin.RemindContent6 = member.MemberState;
                                }
                                remindDal.Save(remin);

                            }
                        }

                    }

                    //会员积分提示
                    if (syscom.KeyName == "积分" && syscom.Value1 != "")
                    {
                        // The threshold is parsed with Convert.ToSingle and widened to the double
                        // parameter. A value such as 0.1 therefore reaches the query at float
                        // precision, about 0.100000001.
                        IList<MemberData> memberData = remindDal.GetMemberData(Convert.ToSingle(syscom.Value1), shopCode);
                        // Loads every member of the shop once, so each points row is matched in
                        // memory instead of by a lookup per row.
                        IList<MemberInfo> member = remindDal.GetAllMember(shopCode);
                        if (memberData != null)
                        {
                            foreach (MemberData memberDataInfo in memberData)
                            {
                                if (member != null)
                                { 
                                    // Nested scan: m points rows and n members take m×n
                                    // comparisons. Each matching pair saves a row, so a MemberNum
                                    // shared by two members yields two reminders.
                                    foreach (MemberInfo memberInfo in member)
                                    {
                                        // Matches MemberCode against MemberNum. Points rows with
                                        // no matching member are not saved.
                                        if (memberDataInfo.MemberCode == memberInfo.MemberNum)
                                        {

                                            remin = new Remind { TypeName = "积分" };
                                            remin.TypeId =Convert.ToInt32(memberDataInfo.Id);
                                            remin.RemindTime = memberDataInfo.AddDate.Date;
                                            remin.RemindPerson = memberDataInfo.Name;
                                            // ComeOnDate uses ToShortDateString, which follows the
                                            // current culture, unlike the fixed yyyy-MM-dd used
                                            // elsewhere.
                                            remin.RemindContent1 = memberDataInfo.ComeOnDate.ToShortDateString();
                                            remin.RemindContent2 = memberDataInfo.ConsumptionSum.ToString("0.##");
                                            remin.RemindContent3 = memberDataInfo.EntityCardCode;
                                            remin.RemindContent4 = memberDataInfo.Integal.ToString();
                                            remin.SpcialRemindId = 0;
                                            remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                            // RemindContent6 (member state) is not set for points
                                            // reminders.
                                            remin.RemindTel = memberInfo.Mobile.ToString();
                                            remin.ServiceEmployeeCode = memberInfo.ServiceEmployeeCode;
                                            remin.ServiceEmployeeName = memberInfo.ServiceEmployeeName;
                                            remin.LastServiceEmployeeCode = memberInfo.LastServiceEmployeeCode;
                                            remin.LastServiceEmployeeName = memberInfo.LastServiceEmployeeName;
                                            remindDal.Save(remin);
                                        }
                                    }
                                }

                            }
                        }
                    }

                    //库存提示(库存小于下限)
                    if (syscom.KeyName == "库存" && syscom.OnOff)
                    {
                        // The 库存 row is gated by OnOff rather than Value1. Both stock queries use
                        // the instance ShopCode, so if ShopCode was never set they pass an empty
                        // code.
                        IList<GoodsStorageInfo> goodsStorageMin = remindDal.GetGoodsStorageMin(_shopCode);
                        if (goodsStorageMin != null)
                        {
                            foreach (GoodsStorageInfo goodsStorageMinInfo in goodsStorageMin)
                            {
                                // Below-minimum rows are typed 库存小于. The goods name goes in
                                // RemindPerson and the stock quantity in RemindContent4.
                                remin = new Remind { TypeName = "库存小于" };
                                remin.TypeId = Convert.ToInt32(goodsStorageMinInfo.Id);
                                remin.RemindTime = goodsStorageMinInfo.AddDate.Date;
                                remin.RemindPerson = goodsStorageMinInfo.GoodsName;
                                remin.RemindContent1 = goodsStorageMinInfo.GoodsCode;
                                remin.RemindContent2 = goodsStorageMinInfo.HouseCode;
                                remin.RemindContent3 = goodsStorageMinInfo.HouseName;
                                remin.RemindContent4 = goodsStorageMinInfo.StorageNum.ToString();
                                remin.SpcialRemindId = 0;
                                remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                remindDal.Save(remin);
                            }
                        }

                    }

                    //库存提示(库存大于上限)
                    if (syscom.KeyName == "库存" && syscom.OnOff)
                    {
                        // Runs under the same 库存 key as the block above, so one enabled row
                        // produces both lists.
                        IList<GoodsStorageInfo> goodsStorageMax = remindDal.GetGoodsStorageMax(_shopCode);
                        if (goodsStorageMax != null)
                        {
                            foreach (GoodsStorageInfo goodsStorageMaxInfo in goodsStorageMax)
                            {
                                // Above-maximum rows use the same field layout, typed 库存大于.
                                remin = new Remind { TypeName = "库存大于" };
                                remin.TypeId = Convert.ToInt32(goodsStorageMaxInfo.Id);
                                remin.RemindTime = goodsStorageMaxInfo.AddDate.Date;
                                remin.RemindPerson = goodsStorageMaxInfo.GoodsName;
                                remin.RemindContent1 = goodsStorageMaxInfo.GoodsCode;
                                remin.RemindContent2 = goodsStorageMaxInfo.HouseCode;
                                remin.RemindContent3 = goodsStorageMaxInfo.HouseName;
                                remin.RemindContent4 = goodsStorageMaxInfo.StorageNum.ToString();
                                remin.SpcialRemindId = 0;
                                remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                remindDal.Save(remin);
                            }
                        }

                    }

                    //预约
                    if (syscom.KeyName == "预约")
                    {

                        // An empty Value1 skips this config row. The continue moves to the next
                        // row, and no later block would match 预约 anyway.
                        if (syscom.Value1 == "")
                        {
                            continue;
                        }

                        // Value1 is read as hours. At 20:00 with Value1 12, AddHours gives 08:00
                        // the next day, and .Date queries that day's reservations. With 2, the
                        // result stays today.
                        double beforeDay = Convert.ToDouble(syscom.Value1);
                        IList<Reservations> reservations = remindDal.GetReservations(DateTime.Now.AddHours(beforeDay).Date,_shopCode);
                        if (reservations != null)
                        {
                            // Only the first row in each run of equal ReservationsNum is saved, so
                            // a reservation spread over consecutive rows gives one reminder. Equal
                            // numbers that are not adjacent are saved again.
                            string oldReservationsNum = "";
                            foreach (Reservations reservationsInfo in reservations)
                            {
                                // Builds the start time from the date and the first five
                                // characters of TimePeriodArea. For 09:30-10:30 it takes 09 and
                                // 30, giving that date at 09:30. A value shorter than five
                                // characters throws, and the outer catch ends the rebuild.
                                DateTime reminTimePeriodArea = System.Convert.ToDateTime(reservationsInfo.TheDate.ToShortDateString() + " " + reservationsInfo.TimePeriodArea.Substring(0, 2) + ":" + reservationsInfo.TimePeriodArea.Substring(3, 2));
                            
                                if (oldReservationsNum !=reservationsInfo.ReservationsNum )
                                {
                                    oldReservationsNum = reservationsInfo.ReservationsNum;
                                    remin = new Remind { TypeName = "预约" };
                                    remin.TypeId = Convert.ToInt32(reservationsInfo.Id);
                                    remin.RemindTime = reminTimePeriodArea;

                                    remin.RemindPerson = reservationsInfo.MemberName;
                                    remin.RemindContent1 = reservationsInfo.EmployeeName;
                                    // RemindContent2 puts equipment and room on two lines,
                                    // separated by a newline.
                                    remin.RemindContent2 = "需要设备：" + reservationsInfo.Equipment + "\n需要房间：" + reservationsInfo.Room;
                                    remin.RemindContent3 = reservationsInfo.Memo;
                                    // RemindContent4 keeps the reservation number.
                                    remin.RemindContent4 = reservationsInfo.ReservationsNum;
                                    remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                    remindDal.Save(remin);
                                }
                            }
                        }

                    }

                   
                    //确认预约
                    if (syscom.KeyName == "确认预约")
                    {
                        // As with 预约, an empty Value1 skips the row. Otherwise the value is not
                        // used, because confirmations always cover today's reservations.
                        if (syscom.Value1 == "")
                        {
                            continue;
                        }

                       // Queries today's reservations with the instance ShopCode.
                       IList<Reservations> reservations = remindDal.GetReservations(DateTime.Now.Date,_shopCode);
                        if (reservations != null)
                        {
                            string oldReservationsNum = "";
                            foreach (Reservations reservationsInfo in reservations)
                            {
                                DateTime reminTimePeriodArea = System.Convert.ToDateTime(reservationsInfo.TheDate.ToShortDateString() + " " + reservationsInfo.TimePeriodArea.Substring(0, 2) + ":" + reservationsInfo.TimePeriodArea.Substring(3, 2));
                                    // Same adjacent-duplicate rule as the 预约 block. A reservation
                                    // can appear under both types.
                                    if (oldReservationsNum != reservationsInfo.ReservationsNum) 
                                    {
                                        oldReservationsNum = reservationsInfo.ReservationsNum;  
                                        remin = new Remind { TypeName = "确认预约" };
                                        remin.TypeId = Convert.ToInt32(reservationsInfo.Id);
                                        remin.RemindTime = reminTimePeriodArea;

                                        remin.RemindPerson = reservationsInfo.MemberName;
                                        remin.RemindContent1 = reservationsInfo.EmployeeName;
                                        remin.RemindContent2 = "需要设备：" + reservationsInfo.Equipment + "\n需要房间：" + reservationsInfo.Room;
                                        remin.RemindContent3 = reservationsInfo.Memo;
                                        remin.RemindContent4 = reservationsInfo.ReservationsNum;
                                        remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                        remindDal.Save(remin);
                                    }
                            }
                        }

                    }

                    //悬浮框提醒消课的信息(今天)
                    if (syscom.KeyName.Trim() == "提醒" && syscom.OnOff)
                    {
                        // KeyName is trimmed only for this key, so a 提醒 key with stray spaces
                        // still matches.
                        SuspendRemindDAL suspendDAL = new SuspendRemindDAL();
                        // Suspended reminders come from their own DAL rather than from remindDal.
                        IList<SuspendRemind> suspendIList = suspendDAL.LoadInfo();

                        foreach (SuspendRemind sus in suspendIList)
                        {
                            remin = new Remind { TypeName = "提醒" };
                            remin.TypeId =Convert.ToInt32(sus.Id);
                            // The reminder time and start time come from the suspended reminder.
                            // The start time is kept as HH:mm text in RemindContent3, for example
                            // 14:05.
                            remin.RemindTime = sus.remindtime;
                            remin.RemindPerson = "";
                            remin.RemindContent1 = sus.RemindContent;
                            // RemindPerson is left empty, and the ticket code goes in
                            // RemindContent2.
                            remin.RemindContent2 = sus.TicketCode;
                            remin.RemindContent3 = sus.startTime.ToString("HH:mm");
                            remin.RemindContent4 = "";
                            remin.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            remindDal.Save(remin);
                        }

                    }
                }

                #endregion

                #endregion
            }

            catch (Exception ee)
            {
                // Logs the failure with the message 程序执行失败 and swallows it, so callers never see
                // an exception from the rebuild.
                new EventManagement().WriteError("程序执行失败！", ee);
            }
        }

        /// <summary>
        /// 取得所有的会员
        /// </summary>
        public IList<MemberInfo> GetAllMember(string shopCode)
        {
            // Returns every member of the given shop. The points block of CreateRemindList calls
            // the same DAL method.
            return _remindDAL.GetAllMember(shopCode);
        }

        /// <summary>
        /// 查询阴历或阳历生日
        /// </summary>
        public IList<MemberInfo> GetBirthDaayMemberByData(DateTime date1, ChineseCalendarInfo ccl)
        {
            // Passes the date and its ChineseCalendarInfo together so the DAL can match lunar or
            // solar birthdays.
            return _remindDAL.GetBirthDaayMemberByData(date1, ccl);
        }

        /// <summary>
        /// 查询阴历或阳历生日
        /// </summary>
        public IList<MemberInfo> NewGetBirthDaayMemberByData(DateTime date1, DateTime date2,ChineseCalendarInfo ccl, ChineseCalendarInfo ccl2)
        {
            // Two dates and two calendar infos are passed as they are, presumably as a range.
            return _remindDAL.NewGetBirthDaayMemberByData(date1, date2,ccl, ccl2);
        }

        /// <summary>
        /// 查询指定门店生日会员信息
        /// </summary>
        public IList<MemberInfo> GetBirthDayMember(int num, string shopCode)
        {
            // Single day count with an explicit shop code.
            return _remindDAL.GetBirthDayMember(num, shopCode);
        }

        /// <summary>
        /// 查询指定门店生日会员信息
        /// </summary>
        public IList<MemberInfo> NewGetBirthDayMember(int num, int numTwo, string shopCode)
        {
            // num and numTwo are the two day counts. CreateRemindList calls the DAL version with
            // the birthday config's Value1 and Value2.
            return _remindDAL.NewGetBirthDayMember(num, numTwo, shopCode);
        }

        public int DeleteRemind(string executeSQL)
        {
            // Passes executeSQL unchanged to the DAL and returns its int result.
            return _remindDAL.DeleteRemind(executeSQL);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save(object target)
        {
            // Accepts any object. The DAL decides what it can persist.
            _remindDAL.Save(target);
        }

        /// <summary>
        /// 保存修改
        /// </summary>
        public void Update(object target)
        {
            // Like Save, this takes an untyped target and forwards it.
            _remindDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        public void SaveOrUpdate(object target)
        {
            // Forwards the untyped target. The choice between insert and update is made in the
            // DAL.
            _remindDAL.SaveOrUpdate(target);
        }

      /// <summary>
        /// 查询出悬浮框提醒的信息
      /// </summary>
        public ArrayList GetSuspendRemind()
        {
            // Returns the DAL's ArrayList unchanged.
            return _remindDAL.GetSuspendRemind();
        }

        /// <summary>
        /// 删除提醒信息（可批量删除）
        /// </summary>
        public void DelRemind(string Ids)
        {
            // Ids is one string passed unchanged, so its separator format is set by the DAL.
            _remindDAL.DelRemind(Ids);
        }

       /// <summary>
        /// 通过ID查询特殊 提醒的信息
       /// </summary>
        public SpecialRemind GetSpecilRemindById(int id)
        {
            // Looks up one special reminder by its integer id.
            return _remindDAL.GetSpecilRemindById(id);
        }

        /// <summary>
        /// 通过特殊提醒Id查询
        /// </summary>
        public Remind GetRemindBySpecialId(int id)
        { 
                    // Looks up the Remind row linked to a special reminder id. CreateRemindList
                    // stores that id in SpcialRemindId.
                    return _remindDAL.GetRemindBySpecialId(id);
        }

        public IList<SpecialRemind> GetSpecilRemindByMemberCode(string memberCode)
        {
            // Returns the special reminders for one member code, with no shop filter passed.
            return _remindDAL.GetSpecilRemindByMemberCode(memberCode);
        }
    }
}
