/*
 * Holds the points settings as a single IntegralSetupInfo cached in static state, and derives from
 * it the rates and multipliers used when a purchase earns points. Instrance loads the first stored
 * settings record into the cache, and Refresh clears it. Save(IntegralSetupInfo) writes new
 * settings and then clears the cache, so the next Instrance call reloads them. The percent
 * properties and GetTimesIntegral read the cache directly, so Instrance must have run since the
 * last Refresh or they hit a null reference. GetTimesIntegral tries up to five bonus rules in a
 * configured priority order and returns the first matching rule's multiplier, or 1 if no rule
 * matches.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;
using System.Collections;
using System.Globalization;
using XManager.Common;

namespace XManager.Logic
{
    /// <summary>
    /// 积分设置类
    /// </summary>
    public class IntergralControl : LogicBase
    {
        /// <summary>
        /// Cached settings shared by every instance; null means they have not been loaded yet or
        /// Refresh has cleared them.
        /// </summary>
        private static IntegralSetupInfo _info;
        /// <summary>
        /// Shared control returned by Instrance. It is assigned before _info, so whenever _info is
        /// non-null a control exists too.
        /// </summary>
        private static IntergralControl _control;
        public IntergralControl() { }

        public IntergralControl(XManager.Common.ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        protected override Type TargetType { get { return typeof(IntegralSetupInfo); } }

        /// <summary>
        /// Writes the settings as insert-or-update in one commit, then calls Refresh so the stale
        /// cache is dropped. This overload runs only when the argument's static type is
        /// IntegralSetupInfo; an argument typed as object goes to Save(Object), which leaves the
        /// cache alone.
        /// </summary>
        public void Save(IntegralSetupInfo intergral)
        {
            XControl_Writer _writer = new XControl_Writer();
            _writer.AddInsertOrUpdateObject(intergral);
            _writer.SaveAndCommit();
            IntergralControl.Refresh();
        }

        /// <summary>
        /// Loads settings only when the cache is empty, and always returns the shared control
        /// rather than a new one.
        /// </summary>
        public static IntergralControl Instrance()
        {
            if (XManager.Logic.IntergralControl._info == null)
            {
                if (XManager.Logic.IntergralControl._control == null)
                    XManager.Logic.IntergralControl._control = new IntergralControl();
                // LoadAll is inherited from LogicBase and runs on the shared control, whose
                // TargetType is IntegralSetupInfo.
                IList plist = XManager.Logic.IntergralControl._control.LoadAll();
                // A null or empty result still fills the cache, with a new IntegralSetupInfo, so
                // later reads do not fail on a missing row.
                if (plist == null || plist.Count == 0)
                    XManager.Logic.IntergralControl._info = new IntegralSetupInfo();
                else
                {
                    // Only the first stored record is used. If that record is not an
                    // IntegralSetupInfo, the as-cast leaves _info null and the next call tries to
                    // load again.
                    XManager.Logic.IntergralControl._info = plist[0] as IntegralSetupInfo;
                }
            }
            return XManager.Logic.IntergralControl._control;
        }
        /// <summary>
        /// 刷新
        /// </summary>
        public static void Refresh()
        {
            // Clearing both fields makes the next Instrance call build a new control and reload
            // the settings from storage.
            _info = null;
            _control = null;
        }
        /// <summary>
        /// 购物赠送积分百分比
        /// </summary>
        public decimal BuyGoodsPercent { get { return decimal.Parse(_info.BuyGoodsIntegral.ToString()) / 100; } }
        /// <summary>
        /// 购次数赠送积分百分比
        /// </summary>
        public decimal BuyUnitPercent { get { return decimal.Parse(_info.BuyUnitIntegral.ToString()) / 100; } }
        /// <summary>
        /// 次数卡消费积分比例
        /// </summary>
        public decimal BuyTimesCardPercent { get { return decimal.Parse(_info.BuyTimesIntegral.ToString()) / 100; } }
        /// <summary>
        /// 积分倍数
        /// </summary>
        public decimal GetTimesIntegral(int discountValue, decimal SaleMoney, int SolarOrLunar, string Birthday, ref string IntegralLaw)
        {
            // JustPrecede lists one priority digit per rule, separated by commas, where the k-th
            // entry is the priority of rule k. Example: "3,1,2,4,5" becomes "31245". Priority 1
            // sits at index 1, so rule 2 is tried first; then rule 3 (priority 2 at index 2); then
            // rule 1 (priority 3 at index 0).
            string InJustPrecede = _info.JustPrecede;
            // -1 means that no rule has applied yet.
            decimal theintime = -1;

            // The number of entries bounds the loop, so a priority larger than the entry count is
            // never looked up.
            string[] strvalue = InJustPrecede.Split(',');
            //去掉'，'
            InJustPrecede = InJustPrecede.Replace(",", "");
            //按倍积分优先度
            for (int i = 1; i <= strvalue.Length; i++)
            {
                // IndexOf + 1 turns the priority's position into a rule number from 1 to 5. A
                // priority missing from the string gives 0, which falls to the default case and
                // returns -1, so the loop moves on to the next priority.
                theintime = CalculateIntergralTimes(InJustPrecede.IndexOf(i.ToString()) + 1, discountValue, SaleMoney, SolarOrLunar, Birthday, ref IntegralLaw);
                // The first rule whose conditions hold wins; later rules are not evaluated and
                // cannot overwrite IntegralLaw.
                if (theintime != -1) break;
            }

            // When no rule applies, points are earned at the plain rate of 1, and IntegralLaw is
            // left as the caller passed it.
            if (theintime == -1)
                return 1;
            return theintime;
        }
        /// <summary>
        /// 积分倍数
        /// </summary>
        public decimal GetTimesIntegral(int discountValue, decimal SaleMoney, int SolarOrLunar, string Birthday, ref string IntegralLaw, int type)
        {
            // Same priority walk as the overload above, except that the card type is passed on so
            // that rule 2 reads the setting for that type.
            string InJustPrecede = _info.JustPrecede;
            decimal theintime = -1;

            string[] strvalue = InJustPrecede.Split(',');
            //去掉'，'
            InJustPrecede = InJustPrecede.Replace(",", "");
            //按倍积分优先度
            for (int i = 1; i <= strvalue.Length; i++)
            {
                theintime = CalculateIntergralTimes(InJustPrecede.IndexOf(i.ToString()) + 1, discountValue, SaleMoney, SolarOrLunar, Birthday, ref IntegralLaw, type);
                if (theintime != -1) break;
            }

            if (theintime == -1)
                return 1;
            return theintime;
        }

        /// <summary>
        /// 计算积分倍数
        /// </summary>
        /// <param name="discountValue">当次折扣</param>
        /// <param name="SaleMoney">当次消费了</param>
        /// <param name="SolarOrLunar">阴历还是阳历</param>
        /// <param name="Birthday">生日</param>
        /// <param name="IntegralLaw">赠送积分原则</param>
        /// <returns></returns>
        private decimal CalculateIntergralTimes(int JustPrecede, int discountValue, decimal SaleMoney, int SolarOrLunar, string Birthday, ref string IntegralLaw)
        {
            // Each case leaves -1 unless its setting string has the expected number of
            // comma-separated fields and its condition holds; only the matching case writes
            // IntegralLaw.
            decimal integraltimes = -1;
            switch (JustPrecede)
            {
                case 1:
                    // BasicSet1 holds a begin date, an end date and a multiplier; any other field
                    // count skips the rule.
                    string[] SetTime1Str = _info.BasicSet1.Trim().Split(',');
                    if (SetTime1Str.Length == 3)
                    {
                        string beg_date1 = SetTime1Str[0];
                        string end_date1 = SetTime1Str[1];
                        string times1 = SetTime1Str[2];

                        // Both ends are inclusive and only the date parts are compared, so the
                        // whole end day still qualifies. Convert.ToDateTime parses with the
                        // current culture, and an unparsable date throws instead of skipping the
                        // rule.
                        if (System.DateTime.Now.Date >= System.Convert.ToDateTime(beg_date1.ToString()).Date &&
                            System.DateTime.Now.Date <= System.Convert.ToDateTime(end_date1.ToString()).Date)
                        {
                            integraltimes = decimal.Parse(times1.ToString());
                            // The text records the range and multiplier that were applied, with
                            // both dates reformatted as yyyy-MM-dd.
                            IntegralLaw = ",从" + System.Convert.ToDateTime(SetTime1Str[0].ToString()).Date.ToString("yyyy-MM-dd")
                                + "至" + System.Convert.ToDateTime(SetTime1Str[1].ToString()).Date.ToString("yyyy-MM-dd")
                                + "得" + integraltimes + "倍积分";
                        }
                    }
                    break;
                case 2:
                    // BasicSet2 holds a discount threshold and a multiplier.
                    string[] SetDiscountValueStr = _info.BasicSet2.Split(',');
                    if (SetDiscountValueStr.Length == 2)
                    {
                        // The threshold is multiplied by 10 before the comparison, and a discount
                        // of zero or less never matches. Example: with setting "8,2" and
                        // discountValue 75, the test is 75 <= 80, so the multiplier is 2; with
                        // discountValue 85 the result stays -1.
                        if (discountValue > 0 && decimal.Parse(discountValue.ToString()) <= decimal.Parse(SetDiscountValueStr[0]) * 10)
                        {
                            integraltimes = decimal.Parse(SetDiscountValueStr[1].ToString());
                            IntegralLaw = SetDiscountValueStr[0].ToString() + "折以下(含" + SetDiscountValueStr[0].ToString() + ")折时得"
                                + integraltimes + "倍积分";
                        }
                    }
                    break;
                case 3:
                    // BasicSet3 holds a sale-amount ceiling and a multiplier.
                    string[] SetMoneyStr = _info.BasicSet3.Split(',');
                    if (SetMoneyStr.Length == 2)
                    {
                        // Example: with setting "100,1.5", a sale of 80 or exactly 100 gives 1.5,
                        // while a sale of 120 or of zero leaves -1.
                        if (SaleMoney > 0 && SaleMoney <= decimal.Parse(SetMoneyStr[0].ToString()))
                        {
                            integraltimes = decimal.Parse(SetMoneyStr[1].ToString());
                            IntegralLaw = ",成交价低于" + SetMoneyStr[0].ToString() + "时得" + integraltimes + "倍积分";
                        }
                    }
                    break;
                case 4:
                    // BasicSet4 holds only the multiplier; an empty value turns the birthday rule
                    // off.
                    string InSetTime = _info.BasicSet4.Trim();
                    // The current time is formatted and parsed back before the lunar conversion,
                    // which drops fractions of a second.
                    ChineseCalendarInfo c = new ChineseCalendarInfo(System.DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    // Month and day are zero-padded to two digits so they can be compared as text
                    // with a birthday stored in MM-dd form.
                    string LunarDate = c.LunarMonth.ToString("00") + "-" + c.LunarDay.ToString("00");
                    if (InSetTime != "")
                    {
                        // SolarOrLunar 1 compares the birthday with today's Gregorian month and
                        // day, and 2 compares it with today's lunar month and day; any other value
                        // never matches. The comparison is exact text, so a birthday stored
                        // without zero padding never matches.
                        if ((SolarOrLunar == 1 && Birthday == System.DateTime.Now.ToString("MM-dd")) || (SolarOrLunar == 2 && Birthday == LunarDate))
                        {
                            integraltimes = decimal.Parse(InSetTime);
                            IntegralLaw = ",顾客生日时得" + integraltimes + "倍积分";
                        }
                    }
                    break;
                case 5:
                    // BasicSet5 holds a start weekday name, an end weekday name, a start hour, an
                    // end hour and a multiplier.
                    string[] SetTimeDayStr = _info.BasicSet5.Split(',');
                    if (SetTimeDayStr.Length == 5)
                    {
                        DateTimeFormatInfo _formatInfo = CultureInfo.CurrentCulture.DateTimeFormat;
                        // Today's weekday name in the current culture is turned into a number by
                        // ChineseCalendarInfo.GetIntWeekDay, the same conversion applied to the
                        // two stored names. The stored names must therefore be in a form that
                        // method recognises.
                        int _intwday = ChineseCalendarInfo.GetIntWeekDay(_formatInfo.GetDayName(System.DateTime.Now.DayOfWeek));
                        int _intbeginwday = ChineseCalendarInfo.GetIntWeekDay(SetTimeDayStr[0].ToString());
                        int _intendwday = ChineseCalendarInfo.GetIntWeekDay(SetTimeDayStr[1].ToString());
                        // Current hour on a 0 to 23 clock.
                        int _inthour = int.Parse(System.DateTime.Now.ToString("HH"));
                        // An empty hour field counts as hour 0; if both are empty, only the
                        // midnight hour qualifies.
                        if (SetTimeDayStr[2] == "")
                            SetTimeDayStr[2] = "00";
                        if (SetTimeDayStr[3] == "")
                            SetTimeDayStr[3] = "00";
                        int _beginhour = int.Parse(SetTimeDayStr[2].ToString());
                        int _endhour = int.Parse(SetTimeDayStr[3].ToString());
                        // Weekdays and hours are checked as separate inclusive ranges, so the
                        // window repeats each qualifying day rather than running continuously from
                        // the start day to the end day. Example: hours 9 and 18 match from 09:00
                        // until 18:59. A range whose start is after its end matches nothing.
                        if (_intwday >= _intbeginwday && _intwday <= _intendwday
                            && _inthour >= _beginhour
                            && _inthour <= _endhour)
                        {
                            integraltimes = decimal.Parse(SetTimeDayStr[4].ToString());
                            IntegralLaw = ",从" + SetTimeDayStr[0].ToString() + "到"
                                + SetTimeDayStr[1].ToString() + "的" + SetTimeDayStr[2].ToString() + "时至"
                                + SetTimeDayStr[3].ToString() + "时时得" + integraltimes + "倍积分";
                        }
                    }
                    break;
                default:
                    break;
            }
            return integraltimes;
        }
        /// <summary>
        /// 计算积分倍数
        /// </summary>
        /// <param name="discountValue">当次折扣</param>
        /// <param name="SaleMoney">当次消费了</param>
        /// <param name="SolarOrLunar">阴历还是阳历</param>
        /// <param name="Birthday">生日</param>
        /// <param name="IntegralLaw">赠送积分原则</param>
        /// <returns></returns>
        private decimal CalculateIntergralTimes(int JustPrecede, int discountValue, decimal SaleMoney, int SolarOrLunar, string Birthday, ref string IntegralLaw, int type)
        {
            // Applies the same rules as the overload above; only rule 2 differs, choosing its
            // setting by card type.
            decimal integraltimes = -1;
            switch (JustPrecede)
            {
                case 1:
                    string[] SetTime1Str = _info.BasicSet1.Trim().Split(',');
                    if (SetTime1Str.Length == 3)
                    {
                        string beg_date1 = SetTime1Str[0];
                        string end_date1 = SetTime1Str[1];
                        string times1 = SetTime1Str[2];

                        if (System.DateTime.Now.Date >= System.Convert.ToDateTime(beg_date1.ToString()).Date &&
                            System.DateTime.Now.Date <= System.Convert.ToDateTime(end_date1.ToString()).Date)
                        {
                            integraltimes = decimal.Parse(times1.ToString());
                            IntegralLaw = ",从" + System.Convert.ToDateTime(SetTime1Str[0].ToString()).Date.ToString("yyyy-MM-dd")
                                + "至" + System.Convert.ToDateTime(SetTime1Str[1].ToString()).Date.ToString("yyyy-MM-dd")
                                + "得" + integraltimes + "倍积分";
                        }
                    }
                    break;
                case 2:
                    // type 1 reads BasicSet2, type 2 reads BasicSet2_2, and any other value reads
                    // BasicSet2_3. Each branch then applies the same test, comparing the threshold
                    // times 10 with discountValue.
                    if (type == 1)
                    {
                        //会员卡的积分基本设置
                        string[] SetDiscountValueStr = _info.BasicSet2.Split(',');
                        if (SetDiscountValueStr.Length == 2)
                        {
                            if (discountValue > 0 && decimal.Parse(discountValue.ToString()) <= decimal.Parse(SetDiscountValueStr[0]) * 10)
                            {
                                integraltimes = decimal.Parse(SetDiscountValueStr[1].ToString());
                                IntegralLaw = SetDiscountValueStr[0].ToString() + "折以下(含" + SetDiscountValueStr[0].ToString() + ")折时得"
                                    + integraltimes + "倍积分";
                            }
                        }
                    }
                    else if (type == 2)
                    {
                        //次数卡的积分基本设置
                        string[] SetDiscountValueStr = _info.BasicSet2_2.Split(',');
                        if (SetDiscountValueStr.Length == 2)
                        {
                            if (discountValue > 0 && decimal.Parse(discountValue.ToString()) <= decimal.Parse(SetDiscountValueStr[0]) * 10)
                            {
                                integraltimes = decimal.Parse(SetDiscountValueStr[1].ToString());
                                IntegralLaw = SetDiscountValueStr[0].ToString() + "折以下(含" + SetDiscountValueStr[0].ToString() + ")折时得"
                                    + integraltimes + "倍积分";
                            }
                        }

                    }
                    else
                    { //储值卡的积分基本设置
                        string[] SetDiscountValueStr = _info.BasicSet2_3.Split(',');
                        if (SetDiscountValueStr.Length == 2)
                        {
                            if (discountValue > 0 && decimal.Parse(discountValue.ToString()) <= decimal.Parse(SetDiscountValueStr[0]) * 10)
                            {
                                integraltimes = decimal.Parse(SetDiscountValueStr[1].ToString());
                                IntegralLaw = SetDiscountValueStr[0].ToString() + "折以下(含" + SetDiscountValueStr[0].ToString() + ")折时得"
                                    + integraltimes + "倍积分";
                            }
                        }
                    }
                    break;
                case 3:
                    string[] SetMoneyStr = _info.BasicSet3.Split(',');
                    if (SetMoneyStr.Length == 2)
                    {
                        if (SaleMoney > 0 && SaleMoney <= decimal.Parse(SetMoneyStr[0].ToString()))
                        {
                            integraltimes = decimal.Parse(SetMoneyStr[1].ToString());
                            IntegralLaw = ",成交价低于" + SetMoneyStr[0].ToString() + "时得" + integraltimes + "倍积分";
                        }
                    }
                    break;
                case 4:
                    string InSetTime = _info.BasicSet4.Trim();
                    // Unlike the other overload, DateTime.Now is passed to the lunar conversion
                    // directly, without the format-and-parse round trip.
                    ChineseCalendarInfo c = new ChineseCalendarInfo(System.DateTime.Now);
                    string LunarDate = c.LunarMonth.ToString("00") + "-" + c.LunarDay.ToString("00");
                    if (InSetTime != "")
                    {
                        if ((SolarOrLunar == 1 && Birthday == System.DateTime.Now.ToString("MM-dd")) || (SolarOrLunar == 2 && Birthday == LunarDate))
                        {
                            integraltimes = decimal.Parse(InSetTime);
                            IntegralLaw = ",顾客生日时得" + integraltimes + "倍积分";
                        }
                    }
                    break;
                case 5:
                    string[] SetTimeDayStr = _info.BasicSet5.Split(',');
                    if (SetTimeDayStr.Length == 5)
                    {
                        DateTimeFormatInfo _formatInfo = CultureInfo.CurrentCulture.DateTimeFormat;
                        int _intwday = ChineseCalendarInfo.GetIntWeekDay(_formatInfo.GetDayName(System.DateTime.Now.DayOfWeek));
                        int _intbeginwday = ChineseCalendarInfo.GetIntWeekDay(SetTimeDayStr[0].ToString());
                        int _intendwday = ChineseCalendarInfo.GetIntWeekDay(SetTimeDayStr[1].ToString());
                        int _inthour = int.Parse(System.DateTime.Now.ToString("HH"));
                        if (SetTimeDayStr[2] == "")
                            SetTimeDayStr[2] = "00";
                        if (SetTimeDayStr[3] == "")
                            SetTimeDayStr[3] = "00";
                        int _beginhour = int.Parse(SetTimeDayStr[2].ToString());
                        int _endhour = int.Parse(SetTimeDayStr[3].ToString());
                        // As above, weekday and hour ranges are inclusive and checked separately.
                        if (_intwday >= _intbeginwday && _intwday <= _intendwday
                            && _inthour >= _beginhour
                            && _inthour <= _endhour)
                        {
                            integraltimes = decimal.Parse(SetTimeDayStr[4].ToString());
                            IntegralLaw = ",从" + SetTimeDayStr[0].ToString() + "到"
                                + SetTimeDayStr[1].ToString() + "的" + SetTimeDayStr[2].ToString() + "时至"
                                + SetTimeDayStr[3].ToString() + "时时得" + integraltimes + "倍积分";
                        }
                    }
                    break;
                default:
                    break;
            }
            return integraltimes;
        }
        /// <summary>
        /// 购储值卡消费积分比例
        /// </summary>
        public decimal SavingCardPercent { get { return decimal.Parse(_info.SavingIntegral.ToString()) / 100; } }

        /// <summary>
        /// Insert-only write committed at once. Unlike Save(IntegralSetupInfo), it does not call
        /// Refresh, so the cached settings stay as they were.
        /// </summary>
        public void Save(Object target)
        {
            XControl_Writer xwriter = new XControl_Writer();

            xwriter.AddInsertObject(target);

            xwriter.SaveAndCommit();
        }

        /// <summary>
        /// Update-only counterpart of Save(Object); it also leaves the cache untouched.
        /// </summary>
        public void Update(Object target)
        {
            XControl_Writer xwriter = new XControl_Writer();

            xwriter.AddUpdateObject(target);

            xwriter.SaveAndCommit();
        }

        /// <summary>
        /// Insert-or-update through a new writer. Any exception from the writer is rethrown to the
        /// caller, and the cache is not refreshed.
        /// </summary>
        public void SaveOrUpdate(Object target)
        {
            try
            {
                XControl_Writer xwriter = new XControl_Writer();

                xwriter.AddInsertOrUpdateObject(target);

                xwriter.SaveAndCommit();
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }
    }
}
