/*
 * Builds one employee's per-day figures for one shop over a date range, for a monthly achievement
 * report. Most report methods return a list with one entry per whole day from StartDate up to
 * EndDate, entry i-1 holding day i; the rest return an empty list. Ticket methods load ticket rows
 * (ticket code, day index) from ConsumptionCodeDAL once per call. For each day they ask
 * MemberCardPerformanceManager for each matching ticket's split by consumption type and pay type,
 * and add the entries of this employee. Count methods add up a value column of DAL rows per day
 * instead. Times-card methods fetch one day of items at a time, group them by ticket, run each
 * group through PerformanceComputer and read the employee's figure after each Compute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.Common.Interface;
using XManager.Model;
using XManager.DAL;
namespace XManager.Logic.AchievementMonthReport
{
    /// <summary>
    /// The base type IAchievementMonthReport takes the date range, employee code, shop code,
    /// performance manager and performance computer in its constructor. The methods here read them
    /// through the inherited StartDate, EndDate, EmployeeCode, ShopCode,
    /// MemberCardPerformanceManager and PerformanceComputer members. The class adds only the field
    /// UnitSeriesht to what it inherits.
    /// </summary>
    public   class AchievementMonthReport_New:IAchievementMonthReport
    {
        /// <summary>
        /// 单品系列
        /// </summary>
        public Hashtable UnitSeriesht = new Hashtable();
        /// <summary>
        /// 对象构造
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="employeeCode">员工编号</param>
        /// <param name="shopCode">分店编号</param>
        /// <param name="manager">会员卡业务量管理器</param>
        /// <param name="computer">业绩计算器</param>
        public AchievementMonthReport_New(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, IMemberCardPerformanceManager manager, IPerformanceComputer computer) : base(startDate, endDate, employeeCode, shopCode, manager, computer)
        {
            // The body runs after the base constructor, so ShopCode can already be read here. The
            // units loaded for that shop become a lookup from unit code to unit series code.
            // UnitSeriesAchievement1 and UnitSeriesAchievement2 pass this lookup to
            // GetEmployeeUnitSeriesPerformance.
            IList<UnitInfo> units = new UnitInfoControl().LoadByUnitInfoList(ShopCode);
            UnitSeriesht.Clear();
            // The table is filled once per instance, and every later call to the series methods
            // reuses it without loading the units again.
            foreach (UnitInfo unitinfo in units)
            {
                // When two units share a code, only the first unit's series is kept: the key check
                // skips later duplicates, where Hashtable.Add would throw ArgumentException. A
                // null Code makes ContainsKey throw ArgumentNullException.
                if (!UnitSeriesht.ContainsKey(unitinfo.Code))
                {
                    // The key is the unit code and the value the unit series code, both stored as
                    // object, so any reader has to cast them back.
                    UnitSeriesht.Add(unitinfo.Code, unitinfo.UnitSeriesCode);
                }

            }

        }

        #region 收银业绩 列名

        /// <summary>
        /// 现金收入(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetCash()
        {
            // Cash-type income per day. Rows from GetComsumptionCode and GetCode add their cash,
            // bank card and deposit shares plus the share under every custom pay type of the shop.
            // GetTicket rows go to GetPerformance_Arrearage_ShopCode and add only cash and bank
            // card. The three lists are loaded once for the whole range and sorted into days
            // inside the loop. They are enumerated without a null check, so a null list throws
            // NullReferenceException; an empty list just gives zeros.
            IList<decimal> list = new List<decimal>();
            //消费单现金

            IList result = new ConsumptionCodeDAL().GetComsumptionCode(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单            
            // The shop's custom pay types are read once for the whole call. A null result skips
            // the custom pay type sums for every ticket and does not throw.
            IList<CustomPayType> custompaytype = new CustomPayTypeDAL().LoadCustomPayTypeInfoCash(ShopCode);

            // The bound compares an int with a double. StartDate on the 1st at 00:00 and EndDate
            // on the 31st at 00:00 give TotalDays 30, so i runs 1..30 and the list gets 30
            // entries. EndDate at 12:00 on the 31st gives 30.5, which still means 30 entries. An
            // EndDate not after StartDate gives an empty list.
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                // sum restarts at zero for each day, so each entry holds that day's total and not
                // a running total for the month.
                decimal sum = 0;
                //消费单现金
                foreach (IList o in result)
                {
                    // Each row is cast to IList, with column 0 the ticket code and column 1 the
                    // day index. int.Parse throws FormatException on non-integer text, and a null
                    // cell fails on ToString. A row whose index lies outside 1..N matches no day
                    // and is left out without error. Every row is checked again on every day, so
                    // the work grows with days times rows.
                    if (int.Parse(o[1].ToString()) == i)
                    {
                        // Each call returns an EmployeeList that may hold several employees. Only
                        // entries whose EmployeeCode equals this report's employee are added, and
                        // the string == comparison is ordinal and case-sensitive.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, "现金").EmployeeList)
                        {
                            if (matter.EmployeeCode == this.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        // The bank card share of the same ticket goes into the same daily sum, so
                        // this figure mixes cash, bank card and deposit.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, "银行卡").EmployeeList)
                        {
                            if (matter.EmployeeCode == this.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        // Deposit is counted in the cash figure in the same way as cash and bank
                        // card.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        // Without custom pay types, a consumption ticket contributes only its
                        // cash, bank card and deposit shares.
                        if (custompaytype != null)
                        {
                            // Each custom pay type makes one more manager call per ticket, with
                            // the type's Name as the pay type string. The number of calls
                            // therefore grows with tickets times custom types.
                            foreach (CustomPayType custom in custompaytype)
                            {
                                foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, custom.Name).EmployeeList)
                                {
                                    if (matter.EmployeeCode == this.EmployeeCode)
                                    {
                                        sum += matter.Performance;
                                    }
                                }
                            }

                        }

                    }
                }
                //挂促销单
                foreach (IList t in result1)
                {
                    // GetTicket rows only take part for cash and bank card. Deposit and custom pay
                    // types are not queried for them.
                    if (int.Parse(t[1].ToString()) == i)
                    {
                    	// 0 is passed in the consumption type position, where the other methods
                    	// name a ConsumptionType member.
                    	foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, 0, "现金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, 0, "银行卡").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }                        
                    }
                }
                //促销补价单
                foreach (IList t in result2)
                {
                    // GetCode rows go to GetPerformance_PremiumDeduction_ShopCode with the same
                    // pay types as the consumption tickets: cash, bank card, deposit and every
                    // custom pay type.
                    if (int.Parse(t[1].ToString()) == i)
                    {
                    	foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, 0, "现金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, 0, "银行卡").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }                        
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, 0, "订金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }                        
                        // This is the same null guard on the custom pay type list that was loaded
                        // before the day loop.
                        if (custompaytype != null)
                        {
                            foreach (CustomPayType paytype in custompaytype)
                            {
                                // The custom pay type's Name is passed as the pay type, as it is
                                // for the consumption tickets above.
                                foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, 0, paytype.Name).EmployeeList)
                                {
                                    if (EmployeeCode == matter.EmployeeCode)
                                    {
                                        sum += matter.Performance;
                                    }
                                }                        
                            
                            }
                        }


                    }
                }
                // The sum is added exactly once per day, after all three ticket sources, so
                // list.Count equals the number of loop days even when a day had no tickets.
                list.Add(sum);
            }
     
            // A new list is built on every call, and nothing is cached between calls or between
            // methods.
            return list;
        }
        #endregion

        #region 会员卡业绩 列名
        /// <summary>
        /// 会员卡前台现金收入(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetCardAchievement()
        {
            // Member card income per day, from four sources. GetConsumptionCodeHuaMemberCard rows
            // give their 会员卡 share through the overload without a consumption type. GetTicket and
            // GetCode rows give their 会员卡 share for both 商品 and 服务. Then each day's Timescard
            // items are grouped per ticket and computed through PerformanceComputer.
            IList<decimal> list = new List<decimal>();
            //消费单购卡            
            IList result = new ConsumptionCodeDAL().GetConsumptionCodeHuaMemberCard(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            // GetTicket and GetCode are the same queries GetCash runs. Each report method loads
            // its own copy, so calling several methods repeats these reads.
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单            
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                //消费单购卡 不选中
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // This overload takes ticket code, shop and pay type but no
                        // ConsumptionType. The arrearage and premium-deduction calls below, by
                        // contrast, ask for 商品 and 服务 separately.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, "会员卡").EmployeeList)
                        {
                            if (matter.EmployeeCode == this.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }                
                //挂账单
                foreach (IList t in result1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // The goods and service shares come from two calls and both are added, so
                        // a ticket with both kinds contributes the sum of the two.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.商品, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        // This is the service half of the same arrearage ticket, added to the same
                        // day total.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                //补价单
                foreach (IList t in result2)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // GetCode rows are handled like the GetTicket rows above: both consumption
                        // types, pay type 会员卡 only.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.商品, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }

                //计次开卡
                IList<MemberTimesCardServiceMatter> consumptionCodelist
                      = new ConsumptionCodeDAL().Timescard(StartDate.AddDays(i - 1), StartDate.AddDays(i), ShopCode);//取得开卡的所有计次项目            
                // Timescard is called once per day with the window StartDate.AddDays(i-1) to
                // StartDate.AddDays(i). For i = 3 and StartDate on the 1st at 00:00, that is the
                // 3rd at 00:00 to the 4th at 00:00. It gets no EmployeeCode; the employee's part
                // is picked out later by GetEmployeePerformance. A null list adds nothing for the
                // day, and the entry is still written.
                if (consumptionCodelist != null)
                {
                    // The dictionary collects the day's items per TicketNum, keeping them in the
                    // order Timescard returned them.
                    Dictionary<string, IList<MemberTimesCardServiceMatter>> dic
                        = new Dictionary<string, IList<MemberTimesCardServiceMatter>>();//保存店面消费记录

                    // The first time a TicketNum is met, every later item with the same TicketNum
                    // is gathered with it, and ContainsKey skips its later occurrences. Example:
                    // tickets A, B, A, C give A:[item0, item2], B:[item1], C:[item3]. The scan is
                    // quadratic in the number of items, and a null TicketNum makes ContainsKey
                    // throw ArgumentNullException.
                    for (int t = 0; t < consumptionCodelist.Count; t++)
                    {
                        if (!dic.ContainsKey(consumptionCodelist[t].TicketNum))
                        {
                            IList<MemberTimesCardServiceMatter> li
                                = new List<MemberTimesCardServiceMatter>();
                            li.Add(consumptionCodelist[t]); //添加第一个消费卡单据

                            for (int p = t + 1; p < consumptionCodelist.Count; p++)
                            {
                                // String == compares ordinally, so ticket numbers that differ only
                                // in case or trailing spaces end up in separate groups.
                                if (consumptionCodelist[t].TicketNum == consumptionCodelist[p].TicketNum)
                                {
                                    li.Add(consumptionCodelist[p]);//保存相等消费单的记录
                                }
                            }
                            dic.Add(consumptionCodelist[t].TicketNum, li);//添加单据
                        }
                    }
                    // Each ticket group is computed on its own and the employee's figures are
                    // added up. Dictionary enumeration order therefore does not change the day
                    // total.
                    foreach (KeyValuePair<string, IList<MemberTimesCardServiceMatter>> dp in dic)
                    {
                        // Compute takes a list of the interface type. IList<T> is invariant, so
                        // the concrete items are copied into a new
                        // List<IMemberTimesCardServiceMatter> and the original list is not passed.
                        IList<IMemberTimesCardServiceMatter> serviceMatterLi
                             = new List<IMemberTimesCardServiceMatter>();
                        //将每一单的计次开卡保存
                        foreach (MemberTimesCardServiceMatter item in dp.Value)
                        {
                            // If adding an item fails, the error is logged under the report name
                            // and that item is left out. The rest of the ticket's items are still
                            // computed.
                            try
                            {
                                serviceMatterLi.Add(item);
                            }
                            catch (Exception e)
                            {

                                XLog.WriteError("业绩月报", e);
                            }

                        }
                        //计算业绩
                        this.PerformanceComputer.Compute(serviceMatterLi, ShopCode);

                        // The read follows Compute for the same ticket group each time. Keep the
                        // two calls together and in this order, because the code relies on that
                        // pairing.
                        decimal temp = this.PerformanceComputer.GetEmployeePerformance(EmployeeCode);

                        // The ticket's times-card figure for the employee joins the same day total
                        // as the ticket-list sums above.
                        sum += temp;
                    }
                }
                // One entry is added per day whether or not Timescard returned any items.
                list.Add(sum);
            }
            
            return list;
        }
        /// <summary>
        /// 会员卡赠送金额(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetSendCardAchievement()
        {
            // Member card gift amount per day. Rows from GetConsumptionCodeHuaSendMemberCard add
            // their 会员卡 share, and the day's PresentTimesCard items add the employee's computed
            // figure. Unlike GetCardAchievement, no GetTicket or GetCode rows are read.
            IList<decimal> list = new List<decimal>();
            //消费卡
            IList result = new ConsumptionCodeDAL().GetConsumptionCodeHuaSendMemberCard(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                // Column 0 is the ticket code and column 1 the day index, the same layout as the
                // other ticket methods. The list must be non-null.
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // This is the three-argument overload as in GetCardAchievement: pay type
                        // 会员卡 and no consumption type.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                //计次开卡
                IList<MemberTimesCardServiceMatter> consumptionCodelist
                      = new ConsumptionCodeDAL().PresentTimesCard(StartDate.AddDays(i - 1), StartDate.AddDays(i), ShopCode);//取得开卡的所有计次项目            
                // PresentTimesCard is queried once per day with the same one-day window Timescard
                // gets in GetCardAchievement. It receives no employee code.
                if (consumptionCodelist != null)
                {
                    Dictionary<string, IList<MemberTimesCardServiceMatter>> dic
                        = new Dictionary<string, IList<MemberTimesCardServiceMatter>>();//保存店面消费记录

                    // This is the same first-occurrence grouping by TicketNum as in
                    // GetCardAchievement; only the source query differs.
                    for (int t = 0; t < consumptionCodelist.Count; t++)
                    {
                        if (!dic.ContainsKey(consumptionCodelist[t].TicketNum))
                        {
                            IList<MemberTimesCardServiceMatter> li
                                = new List<MemberTimesCardServiceMatter>();
                            li.Add(consumptionCodelist[t]); //添加第一个消费卡单据

                            for (int p = t + 1; p < consumptionCodelist.Count; p++)
                            {
                                if (consumptionCodelist[t].TicketNum == consumptionCodelist[p].TicketNum)
                                {
                                    li.Add(consumptionCodelist[p]);//保存相等消费单的记录
                                }
                            }
                            dic.Add(consumptionCodelist[t].TicketNum, li);//添加单据
                        }
                    }
                    foreach (KeyValuePair<string, IList<MemberTimesCardServiceMatter>> dp in dic)
                    {
                        IList<IMemberTimesCardServiceMatter> serviceMatterLi
                             = new List<IMemberTimesCardServiceMatter>();
                        //将每一单的计次开卡保存
                        foreach (MemberTimesCardServiceMatter item in dp.Value)
                        {
                            // A failed add is logged with the message 失败 and the item is skipped;
                            // the rest of the group is still computed.
                            try
                            {
                                serviceMatterLi.Add(item);
                            }
                            catch (Exception ex)
                            {

                                XLog.WriteError("失败", ex);
                            }

                        }
                        //计算业绩
                        this.PerformanceComputer.Compute(serviceMatterLi, ShopCode);

                        // This is paired with the Compute call just before it, for the same ticket
                        // group.
                        decimal temp = this.PerformanceComputer.GetEmployeePerformance(EmployeeCode);

                        // The gift figure for this ticket is added to the day total on top of the
                        // ticket-list sum.
                        sum += temp;
                    }


                }
                list.Add(sum);
            }
            return list;
        }
        /// <summary>
        ///服务提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetServiceAchievement()
        {
            // Service commission per day from five sources. Getsendcard rows give 服务 under cash,
            // bank card and deposit. GetNoSendCard rows give 服务 under those three plus 会员卡.
            // GetTicket and GetCode rows give 服务 under all four pay types. Last comes the day's
            // Timescard items through PerformanceComputer.
            IList<decimal> list = new List<decimal>();
            //促销赠送单包括现金&银行卡&订金
            IList result = new ConsumptionCodeDAL().Getsendcard(StartDate, EndDate, EmployeeCode, ShopCode);
            //非促销赠送单现金&银行卡&订金
            IList result_1 = new ConsumptionCodeDAL().GetNoSendCard(StartDate, EndDate, EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单            
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单
            // This day loop is the same as in GetCash: one entry per whole day between StartDate
            // and EndDate, and none when EndDate is not later.
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                //促销赠送单包括现金&银行卡&订金
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // Only the service part (ConsumptionType.服务) of these tickets is summed,
                        // for cash, bank card and deposit. Their 会员卡 share is not queried.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "现金").EmployeeList)
                        {

                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                //非促销赠送单现金&银行卡&订金&会员卡
                foreach (IList t in result_1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // GetNoSendCard rows get four queries, one more than the Getsendcard rows
                        // above, because 会员卡 is included here.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "现金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        // The 会员卡 service share completes the four pay types for this ticket.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }                          
                    }
                }
                //挂账单
                foreach (IList t in result1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // GetTicket rows here are queried for all four pay types, including
                        // deposit and 会员卡. GetCash reads only cash and bank card for them.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode,
                            ConsumptionType.服务, "现金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode,
                            ConsumptionType.服务, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode,
                             ConsumptionType.服务, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode,
                             ConsumptionType.服务, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                //补价单
                foreach (IList t in result2)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // GetCode rows give their service share under the same four pay types as
                        // the arrearage tickets.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "现金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }	
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(),
                            ShopCode, ConsumptionType.服务, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }	                        
                    }
                }
                //计次开卡
                IList<MemberTimesCardServiceMatter> consumptionCodelist
                      = new ConsumptionCodeDAL().Timescard(StartDate.AddDays(i - 1), StartDate.AddDays(i), ShopCode);//取得开卡的所有计次项目            
                // This per-day Timescard block is the same as in GetCardAchievement, so the
                // times-card figures also go into this service total.
                if (consumptionCodelist != null)
                {
                    Dictionary<string, IList<MemberTimesCardServiceMatter>> dic
                        = new Dictionary<string, IList<MemberTimesCardServiceMatter>>();//保存店面消费记录

                    // This is the same grouping: the first occurrence of a TicketNum collects all
                    // its later items.
                    for (int t = 0; t < consumptionCodelist.Count; t++)
                    {
                        if (!dic.ContainsKey(consumptionCodelist[t].TicketNum))
                        {
                            IList<MemberTimesCardServiceMatter> li
                                = new List<MemberTimesCardServiceMatter>();
                            li.Add(consumptionCodelist[t]); //添加第一个消费卡单据

                            for (int p = t + 1; p < consumptionCodelist.Count; p++)
                            {
                                if (consumptionCodelist[t].TicketNum == consumptionCodelist[p].TicketNum)
                                {
                                    li.Add(consumptionCodelist[p]);//保存相等消费单的记录
                                }
                            }
                            dic.Add(consumptionCodelist[t].TicketNum, li);//添加单据
                        }
                    }
                    foreach (KeyValuePair<string, IList<MemberTimesCardServiceMatter>> dp in dic)
                    {
                        IList<IMemberTimesCardServiceMatter> serviceMatterLi
                             = new List<IMemberTimesCardServiceMatter>();
                        //将每一单的计次开卡保存
                        foreach (MemberTimesCardServiceMatter item in dp.Value)
                        {
                            try
                            {
                                // A failed add is logged and only that item is skipped.
                                serviceMatterLi.Add(item);
                            }
                            catch (Exception ex)
                            {

                                XLog.WriteError("失败", ex);
                            }

                        }
                        //计算业绩
                        this.PerformanceComputer.Compute(serviceMatterLi, ShopCode);

                        // The read is made straight after Compute for this ticket group and is
                        // added to the same day sum.
                        decimal temp = this.PerformanceComputer.GetEmployeePerformance(EmployeeCode);

                        sum += temp;
                    }


                }
                // The day's entry goes into the list after both the ticket sums and the times-card
                // sums.
                list.Add(sum);

            }
            return list;
        }
        /// <summary>
        ///赠送服务提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetSendServiceAchievement()
        {
            // Gift service commission per day. Rows from
            // GetConsumptionCodeSendUnitServiceAchievement add their 服务 share under 会员卡, and the
            // day's PresentTimesCard items add the employee's computed figure. No GetTicket or
            // GetCode rows are read.
            IList<decimal> list = new List<decimal>();
            //消费单服务不选中
            IList result = new ConsumptionCodeDAL().GetConsumptionCodeSendUnitServiceAchievement(StartDate, EndDate, EmployeeCode, ShopCode);
            
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // This is the four-argument overload with ConsumptionType.服务 and 会员卡 as
                        // the only pay type.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.服务, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                //计次开卡
                IList<MemberTimesCardServiceMatter> consumptionCodelist
                      = new ConsumptionCodeDAL().PresentTimesCard(StartDate.AddDays(i - 1), StartDate.AddDays(i), ShopCode);//取得开卡的所有计次项目            
                // This is the PresentTimesCard block of GetSendCardAchievement. The grouping index
                // is called j here, where the other copies call it t; i stays the day counter.
                if (consumptionCodelist != null)
                {
                    Dictionary<string, IList<MemberTimesCardServiceMatter>> dic
                        = new Dictionary<string, IList<MemberTimesCardServiceMatter>>();//保存店面消费记录

                    // Tickets A, A, B become A:[item0, item1] and B:[item2]; the second A is
                    // skipped by the ContainsKey check.
                    for (int j = 0; j < consumptionCodelist.Count; j++)
                    {
                        if (!dic.ContainsKey(consumptionCodelist[j].TicketNum))
                        {
                            IList<MemberTimesCardServiceMatter> li
                                = new List<MemberTimesCardServiceMatter>();
                            li.Add(consumptionCodelist[j]); //添加第一个消费卡单据

                            for (int p = j + 1; p < consumptionCodelist.Count; p++)
                            {
                                if (consumptionCodelist[j].TicketNum == consumptionCodelist[p].TicketNum)
                                {
                                    li.Add(consumptionCodelist[p]);//保存相等消费单的记录
                                }
                            }
                            dic.Add(consumptionCodelist[j].TicketNum, li);//添加单据
                        }
                    }
                    foreach (KeyValuePair<string, IList<MemberTimesCardServiceMatter>> dp in dic)
                    {
                        IList<IMemberTimesCardServiceMatter> serviceMatterLi
                             = new List<IMemberTimesCardServiceMatter>();
                        //将每一单的计次开卡保存
                        foreach (MemberTimesCardServiceMatter item in dp.Value)
                        {
                            try
                            {
                                serviceMatterLi.Add(item);
                            }
                            catch (Exception ex)
                            {

                                XLog.WriteError("失败", ex);
                            }

                        }
                        //计算业绩
                        this.PerformanceComputer.Compute(serviceMatterLi, ShopCode);

                        // This is paired with the Compute call just before it, for group dp.
                        decimal temp = this.PerformanceComputer.GetEmployeePerformance(EmployeeCode);

                        sum += temp;
                    }


                }                
                // One entry is written per day, including days with no gift tickets.
                list.Add(sum);

            }
            return list;
        }
        #endregion

        #region 客单数和客单价
        /// <summary>
        /// 每日会员人数(人)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetAllMembers()
        {
            // Member count per day, read straight from GetMemberSum rows without the performance
            // manager. Column 0 is the day index and column 1 the value. The card and goods count
            // methods further down use the reverse order.
            IList<decimal> list = new List<decimal>();
            // The query runs once for the whole range. Unlike the ticket lists, a null result is
            // accepted here and yields zeros.
            IList result = new ConsumptionCodeDAL().GetMemberSum(StartDate, EndDate,
                 EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal itme = 0;

                // A null result leaves every day at 0 but still produces one entry per day.
                if (result != null)
                {
                    // foreach casts each element to object[]; a row of any other type throws
                    // InvalidCastException.
                    foreach (object[] obj in result)
                    {

                        // A DBNull cell makes Convert.ToInt32 throw InvalidCastException. A null
                        // cell converts to 0, so that row never matches a day, because days start
                        // at 1.
                        if (Convert.ToInt32(obj[0]) == i)
                        {
                            // Rows with the same day index are added together; a null value cell
                            // converts to 0 and changes nothing.
                            itme += Convert.ToDecimal( obj[1]);
                        }
                    }
                }

                list.Add(itme);
            }
            return list;
        }
        /// <summary>
        /// 每日会员消费(元)   idle
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetAllAchievements()
        {
            // One zero is returned per day, so the list has the same length as the per-day lists
            // of the other methods.
            IList<decimal> list = new List<decimal>();

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal itme = 0;

                list.Add(itme);
            }
            return list;
        }
        /// <summary>
        /// 每日男性人数(人)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetMemberOfMan()
        {
            // Male member count per day. Unlike GetAllMembers, GetmanNumber is called once per day
            // with the window StartDate.AddDays(i-1) to StartDate.AddDays(i), so a 30-day range
            // makes 30 DAL calls.
            IList<decimal> list = new List<decimal>();

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                IList result = new ConsumptionCodeDAL().GetmanNumber(StartDate.AddDays(i - 1),
                    StartDate.AddDays(i),
                     EmployeeCode, ShopCode);

                decimal itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {

                        // A row counts only if its column 0 equals the outer loop index i, even
                        // though the query covers only that day. On day 5, for example, the row
                        // has to carry 5.
                        if (Convert.ToInt32(obj[0]) == i)
                        {
                            itme += Convert.ToDecimal(obj[1]);
                        }
                    }
                }

                // A null result or no matching row leaves the day at 0.
                list.Add(itme);

            }
            return list;
        }
        /// <summary>
        /// 每日男性单客消费(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetSingleCustomerValue()
        {
            // Per-day sum of this employee's goods and service shares on tickets from
            // GetManSingleCustomerValue. These calls use the overload that takes a consumption
            // type but no pay type.
            IList<decimal> list = new List<decimal>();
            IList result = new ConsumptionCodeDAL().GetManSingleCustomerValue(StartDate, EndDate, EmployeeCode, ShopCode);
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList o in result)
                {
                    if (int.Parse(o[1].ToString()) == i)
                    {
                        // 商品 and 服务 are queried separately and both added. Other consumption
                        // types, such as 贵宾卡 or 计次卡, are not read here.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode,ConsumptionType.商品).EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        // The service share of the same ticket joins the goods share in the day
                        // sum.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, ConsumptionType.服务).EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                // The figure is a sum for the day; no division by a customer count happens in this
                // method.
                list.Add(sum);
            }

        return list;
        }
        /// <summary>
        /// 每日女性单客消费(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetWomanSingleCustomerValue()
        {
            // This works the same way as GetSingleCustomerValue, with the ticket list from
            // GetWomanSingleCustomerValue.
            IList<decimal> list = new List<decimal>();
            IList result = new ConsumptionCodeDAL().GetWomanSingleCustomerValue(StartDate, EndDate, EmployeeCode, ShopCode);
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
            foreach (IList o in result)
            {
                // Column 1 is read as the day index and column 0 as the ticket code, as in the
                // other ticket methods.
                if (int.Parse(o[1].ToString()) == i)
                {
                    foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, ConsumptionType.商品).EmployeeList) 
                    {
                        if (EmployeeCode == matter.EmployeeCode)
                        {
                            sum += matter.Performance;
                        }
                    }
                    foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, ConsumptionType.服务).EmployeeList) 
                    {
                        if (EmployeeCode == matter.EmployeeCode)
                        {
                            sum += matter.Performance;
                        }
                    }
                }
            }
            // One entry is added per day after the inner loop has covered all rows.
            list.Add(sum);
            }
            return list;
        }
        /// <summary>
        /// 每日客单价(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetCustomerValue()
        {
            // Goods-plus-service sum per day over tickets from GetCustomerValue, which is not
            // split by sex. The result is a plain sum with no division by the number of customers.
            IList<decimal> list = new List<decimal>();
            IList result = new ConsumptionCodeDAL().GetCustomerValue(StartDate, EndDate, EmployeeCode, ShopCode);
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
            foreach (IList o in result)
            {
                if (int.Parse(o[1].ToString()) == i)
                {
                    foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, ConsumptionType.商品).EmployeeList) // 业绩值
                    {
                        if (EmployeeCode == matter.EmployeeCode)
                        {
                            sum += matter.Performance;
                        }
                    }
                    // The service share is added to the goods share of the same ticket.
                    foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, ConsumptionType.服务).EmployeeList) 
                    {
                        if (EmployeeCode == matter.EmployeeCode)
                        {
                            sum += matter.Performance;
                        }
                    }
                }
            }
            list.Add(sum);

        }
            return list;
        }
        #endregion

        #region 每日男性接待人次
        /// <summary>
        /// 每日男性接待人次(人次)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetPointOfMan()
        {
            // One zero is returned per day and no data is read.
            IList<decimal> list = new List<decimal>();

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal itme = 0;

                list.Add(itme);
            }
            return list;
        }
        #endregion

        #region 会员卡统计
        /// <summary>
        /// 每日女性人数(人)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetMemberOfWoman()
        {
            // Female member count per day. Unlike GetMemberOfMan, GetwomanNumber is queried once
            // for the whole range, and its rows are spread over the days by column 0.
            IList<decimal> list = new List<decimal>();
            IList result = new ConsumptionCodeDAL().GetwomanNumber(StartDate, EndDate,
                 EmployeeCode, ShopCode);


            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal itme = 0;

                // A null result yields one zero per day.
                if (result != null)
                {
                    foreach (object[] obj in result)
                    {

                        if (Convert.ToInt32(obj[0]) == i)
                        {
                            // Several rows for the same day are added together, and fractions are
                            // kept by Convert.ToDecimal.
                            itme += Convert.ToDecimal(obj[1]);
                        }
                    }
                }

                list.Add(itme);

            }
            return list;
        }

        /// <summary>
        /// 每日女性接待人次(人次)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetPointOfWoman()
        {
            // This returns an empty list, not one zero per day, so a caller that indexes by day
            // has to check Count first.
            return new List<decimal>();
        }
        #endregion


        #region 计次收入统计表
        /// <summary>
        /// 每日贵宾卡次数(单)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetPoint()
        {
            // Daily count from GetPointNumber rows, with column 0 the day and column 1 the count.
            IList<decimal> list = new List<decimal>();
            IList result = new ConsumptionCodeDAL().GetPointNumber(StartDate, EndDate, EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                // The counter is an int. If a cell holds a decimal or double, Convert.ToInt32
                // rounds it half to even, so 2.5 adds 2 and 3.5 adds 4. The int becomes a decimal
                // when it is added to the list.
                int itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {

                        if (Convert.ToInt32(obj[0]) == i)
                        {
                            itme += Convert.ToInt32(obj[1]);
                        }
                    }
                }

                list.Add(itme);
            }
            return list;
        }

        /// <summary>
        /// 每日计次卡次数(单)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetTurn()
        {
            // This works the same way as GetPoint, with rows from GetTurnNumber and the same
            // column layout.
            IList<decimal> list = new List<decimal>();
            IList result = new ConsumptionCodeDAL().GetTurnNumber(StartDate, EndDate,
                 EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                int itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {

                        // The day index is in column 0 and the count in column 1 here, the same as
                        // in GetPoint.
                        if (Convert.ToInt32(obj[0]) == i)
                        {
                            itme += Convert.ToInt32(obj[1]);
                        }
                    }
                }


                list.Add(itme);
            }
            return list;
        }
        /// <summary>
        ///贵宾卡服务提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> MemberAchievement()
        {
            // Commission per day on the 贵宾卡 part of tickets. GetConsumptionCodeMemberCard and
            // GetCode rows are summed under cash, bank card and deposit. GetTicket rows are summed
            // under cash and bank card only.
            IList<decimal> list = new List<decimal>();
            //消费单贵宾卡
            IList result = new ConsumptionCodeDAL().GetConsumptionCodeMemberCard(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单            
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                //消费单贵宾卡不选中
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        
                        // The consumption type is 贵宾卡, and 会员卡 is not among the pay types queried
                        // in this method.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode( t[0].ToString(), this.ShopCode, ConsumptionType.贵宾卡,  "现金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode( t[0].ToString(), this.ShopCode, ConsumptionType.贵宾卡,  "银行卡").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode( t[0].ToString(), this.ShopCode, ConsumptionType.贵宾卡,  "订金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }

                    }
                }
                //挂账单
                foreach (IList t in result1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                    	// There is no deposit query for arrearage tickets, the same as in GetCash.
                    	foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.贵宾卡, "现金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.贵宾卡, "银行卡").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }                      
                    }
                }
                //补价单
                foreach (IList t in result2)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                    	// Premium-deduction tickets cover all three pay types for the 贵宾卡 part.
                    	foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.贵宾卡, "现金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.贵宾卡, "银行卡").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }                        
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.贵宾卡, "订金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }

                list.Add(sum);
            }
            return list;
        }
        #endregion

        /// <summary>
        /// 每日会员卡张数统计
        /// </summary>
        public override IList<decimal> MemberAchievementCount(string ConsumptionType)
        {

            // Member card count per day from GetMemberCardSum. These count methods read column 1
            // as the day index and column 0 as the count, the reverse of GetAllMembers and
            // GetPoint.
            IList<decimal> list = new List<decimal>();
            //每日的会员卡统计
            IList result = new ConsumptionCodeDAL().GetMemberCardSum(StartDate, EndDate, EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                int itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {

                        // The day is in column 1 and the count in column 0; a fractional count is
                        // rounded half to even by Convert.ToInt32.
                        if (Convert.ToInt32(obj[1]) == i)
                        {
                            itme += Convert.ToInt32(obj[0]);
                        }
                    }
                }

                list.Add(itme);
            }
            return list;
        }
        #region 计次贵宾卡

        /// <summary>
        /// 计次卡服务提成（元）
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> MemberAchievement(string ConsumptionType)
        {
            // Commission per day on the 计次卡 part of tickets from GetConsumptionCodeTimrCard,
            // GetTicket and GetCode. It follows the pay type pattern of MemberAchievement(): three
            // pay types, two for arrearage tickets.
            IList<decimal> list = new List<decimal>();
            IList result = new ConsumptionCodeDAL().GetConsumptionCodeTimrCard(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                    	// ConsumptionType is written fully qualified because the string parameter
                    	// named ConsumptionType hides the enum inside this method. The short form
                    	// would bind to the string and fail to compile.
                    	foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode,  XManager.Common.ConsumptionType.计次卡,"现金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode,  XManager.Common.ConsumptionType.计次卡,"银行卡").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode,  XManager.Common.ConsumptionType.计次卡,"订金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                // GetTicket rows are summed for cash and bank card only.
                foreach (IList t in result1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                    	foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, XManager.Common.ConsumptionType.计次卡,  "现金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, XManager.Common.ConsumptionType.计次卡,  "银行卡").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }                      
                    }
                }
                //补价单
                foreach (IList t in result2)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                    	// The fully qualified enum is needed here too, for the same reason as
                    	// above.
                    	foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, XManager.Common.ConsumptionType.计次卡,  "现金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, XManager.Common.ConsumptionType.计次卡,  "银行卡").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }                        
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, XManager.Common.ConsumptionType.计次卡, "订金").EmployeeList)
						{
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                // One entry is added per day after all three sources.
                list.Add(sum);
            }
            return list;
        }

        /// <summary>
        /// 计次卡开卡项目
        /// </summary>
        public override IList<decimal> GetTimesCard()
        {
            // Times-card figure per day: the 计次卡 share under 会员卡 of rows from GetTimesCard and of
            // GetTicket arrearage rows. No GetCode rows are read in this method.
            IList<decimal> list = new List<decimal>();
            IList result = new ConsumptionCodeDAL().GetTimesCard(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单            

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList o in result)
                {
                    if (int.Parse(o[1].ToString()) == i)
                    {
                        // This uses the four-argument overload with 计次卡 and 会员卡. No enum
                        // qualification is needed, because this method has no parameter named
                        // ConsumptionType.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, ConsumptionType.计次卡, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }

                    }
                }
                foreach (IList o in result1)
                {
                    if (int.Parse(o[1].ToString()) == i)
                    {
                        // The arrearage share of the same consumption type and pay type is added
                        // to the same day.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(o[0].ToString(), this.ShopCode, ConsumptionType.计次卡, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    } 
                }
                list.Add(sum);
            }
            return list;
        }

        /// <summary>
        ///计次卡套数统计
        /// </summary>
        public override IList<decimal> MemberAchievementCount()
        {
            // Times-card count per day from GetMemberTimesCardSum, with column 1 the day and
            // column 0 the count. This parameterless overload reads a different DAL query from the
            // string overload.
            IList<decimal> list = new List<decimal>();
            IList result = new ConsumptionCodeDAL().GetMemberTimesCardSum(StartDate, EndDate, EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                int itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {
                        if (Convert.ToInt32(obj[1]) == i)
                        {
                            itme += Convert.ToInt32(obj[0]);
                        }
                    }
                }
                // One entry is added per day, and a null result gives all zeros.
                list.Add(itme);
            }
            return list;
        }
        #endregion

        #region 添加会员卡业绩
        /// <summary>
        /// 添加会员卡提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> AddCardAchievement()
        {
            // Commission per day on the 添加会员卡 part of tickets. Consumption and GetCode rows are
            // summed under cash, bank card and deposit. GetTicket rows are summed under cash and
            // bank card.
            IList<decimal> list = new List<decimal>();
            //消费单添加会员卡
            IList result = new ConsumptionCodeDAL().GetAddCardAchievement(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                //消费单
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // The three pay type calls per consumption ticket all use
                        // ConsumptionType.添加会员卡.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.添加会员卡, "现金").EmployeeList)
                        {
                            if (matter.EmployeeCode == this.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.添加会员卡, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.添加会员卡, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }

                    }
                }
                //挂账单
                foreach (IList t in result1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // Arrearage tickets add only cash and bank card for this consumption type.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.添加会员卡, "现金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.添加会员卡, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                //补价单
                foreach (IList t in result2)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // Premium-deduction tickets add all three pay types for 添加会员卡.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.添加会员卡, "现金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.添加会员卡, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.添加会员卡, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }

                list.Add(sum);
            }
            return list;
        }

        /// <summary>
        /// 添加会员卡张数统计
        /// </summary>
        public override IList<decimal> AddCardCount()
        {
            // Count per day from GetAddCardNumber, with the same column order as the other card
            // counts: day in column 1, count in column 0.
            IList<decimal> list = new List<decimal>();

            IList result = new ConsumptionCodeDAL().GetAddCardNumber(StartDate, EndDate, EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                int itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {
                        if (Convert.ToInt32(obj[1]) == i)
                        {
                            itme += Convert.ToInt32(obj[0]);
                        }
                    }
                }
                list.Add(itme);
            }
            return list;
        }
        #endregion

        #region 会员购买商品统计
        /// <summary>
        /// 每日会员人数统计(人)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetAllMemberCount()
        {
            // This returns an empty list rather than per-day zeros.
            return new List<decimal>();
        }
        /// <summary>
        /// 会员购买商品统计(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> AllMembersTimesUnit()
        {
            // Per-day sum of GetMemberSumTotal rows, with column 1 the day and column 0 the value.
            IList<decimal> list = new List<decimal>();



            IList result = new ConsumptionCodeDAL().GetMemberSumTotal(StartDate, EndDate,
                 EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                // The value goes through Convert.ToInt32, so a decimal amount loses its fraction
                // by rounding half to even. 12.5 becomes 12 and 3.5 becomes 4, which gives 16 for
                // a day with both.
                int itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {

                        if (Convert.ToInt32(obj[1]) == i)
                        {
                            itme += Convert.ToInt32(obj[0]);
                        }
                    }
                }

                list.Add(itme);
            }
            return list;
        }
        #endregion

        #region 会员商品业绩(现金)
        /// <summary>
        ///商品提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GoodsAchievement()
        {
            // Goods (商品) commission per day. GetGoodsAchievement and GetCode rows are summed under
            // cash, bank card and deposit. GetTicket rows are summed under cash and bank card.
            // GoodsAchievementManOrWoman() returns this list unchanged.
            IList<decimal> list = new List<decimal>();
            //消费单商品
            IList result = new ConsumptionCodeDAL().GetGoodsAchievement(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                //消费单商品不选中
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // These are three manager calls per matching ticket, one for each pay
                        // type.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "现金").EmployeeList)
                        {
                            if (matter.EmployeeCode == this.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }

                    }
                }
                // GetTicket rows go to GetPerformance_Arrearage_ShopCode for the goods share under
                // cash and bank card.
                foreach (IList t in result1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "现金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                //补价单
                foreach (IList t in result2)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // GetCode rows give the goods share under all three pay types.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "现金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                list.Add(sum);
            }
            return list;
        }

        /// <summary>
        ///会员卡商品提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetGoodsCardAchievement()
        {
            // Goods commission paid by member card: the 商品 share under 会员卡 for rows from
            // GetGoodsCardAchievement, GetTicket and GetCode.
            IList<decimal> list = new List<decimal>();
            //消费单会员卡
            IList result = new ConsumptionCodeDAL().GetGoodsCardAchievement(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                foreach (IList t in result1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // The arrearage 会员卡 goods share is added to the consumption-ticket share
                        // of the same day.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    } 
                }
                //补价单
                foreach (IList t in result2)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                list.Add(sum);
            }
            return list;
        }
        /// <summary>
        ///赠送商品提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetGoodsSendCardAchievement()
        {
            // The goods share under 会员卡 of rows from GetGoodsSendCardAchievement only; no
            // arrearage or premium-deduction tickets are read.
            IList<decimal> list = new List<decimal>();
            IList

               result = new ConsumptionCodeDAL().GetGoodsSendCardAchievement(StartDate, EndDate,
               EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.商品, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                list.Add(sum);
            }
            return list;
        }
        /// <summary>
        /// 销售商品张数统计
        /// </summary>
        public override IList<decimal> GoodsCount(bool isBox)
        {
            // Per-day goods count from GetGoodsSum, with column 1 the day and column 0 the count,
            // rounded to int as in the other counts.
            IList<decimal> list = new List<decimal>();
            //每日的作品统计
            IList result = new ConsumptionCodeDAL().GetGoodsSum(StartDate, EndDate, EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                int itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {

                        if (Convert.ToInt32(obj[1]) == i)
                        {
                            itme += Convert.ToInt32(obj[0]);
                        }
                    }
                }

                list.Add(itme);
            }
            return list;
        }
        #endregion

        #region 商品提成（非会员卡，现金、银行卡、会员卡）
        /// <summary>
        ///商品提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GoodsAchievement(string PayTypeName, bool isBox)
        {
            // Commission per day on the 套盒 part of rows from GetBoxAchievement, GetTicket and
            // GetCode. Consumption and GetCode rows use cash, bank card and deposit; GetTicket
            // rows use cash and bank card.
            IList<decimal> list = new List<decimal>();
            //消费单商品
            IList result = new ConsumptionCodeDAL().GetBoxAchievement(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                //消费单商品不选中
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // ConsumptionType.套盒 is used throughout this method, in place of 商品 used
                        // by the other GoodsAchievement overload.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒,  "现金").EmployeeList)
                        {
                            if (matter.EmployeeCode == this.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒,  "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒, "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }

                    }
                }
                foreach (IList t in result1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒,  "现金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒,  "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                //补价单
                foreach (IList t in result2)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // Premium-deduction tickets give the 套盒 share under all three pay types.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒,  "现金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒,  "银行卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒,  "订金").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                list.Add(sum);
            }
            return list;
        }
        #endregion
        #region 会员卡商品提成(会员卡)
        /// <summary>
        ///会员卡商品提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetBoxCardAchievement()
        {
            // The 套盒 share under 会员卡 of rows from GetBoxCardAchievement, GetTicket and GetCode.
            IList<decimal> list = new List<decimal>();
            //消费单会员卡
            IList result = new ConsumptionCodeDAL().GetBoxCardAchievement(StartDate, EndDate,
                 EmployeeCode, ShopCode);
            IList result1 = new ConsumptionCodeDAL().GetTicket(StartDate, EndDate, EmployeeCode, ShopCode);//挂账单
            IList result2 = new ConsumptionCodeDAL().GetCode(StartDate, EndDate, EmployeeCode, ShopCode);//补价单
            
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                foreach (IList t in result1)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_Arrearage_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                foreach (IList t in result2)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        // The premium-deduction 会员卡 share for 套盒 is added to the same day total.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_PremiumDeduction_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒, "会员卡").EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }

                list.Add(sum);
            }
            return list;
        }
        /// <summary>
        ///赠送商品提成(元)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetBoxSendCardAchievement()
        {
            // The 套盒 share under 会员卡 of rows from GetBoxSendCardAchievement only.
            IList<decimal> list = new List<decimal>();
            IList

               result = new ConsumptionCodeDAL().GetBoxSendCardAchievement(StartDate, EndDate,
               EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(t[0].ToString(), this.ShopCode, ConsumptionType.套盒, "会员卡").EmployeeList) 
                        {
                            if (EmployeeCode == matter.EmployeeCode)
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }
                list.Add(sum);
            }
            return list;
        }
       /// <summary>
        /// 会员卡里销售商品张数统计
        /// </summary>
        public override IList<decimal> GoodsCount()
        {
            // Per-day count from GetBoxSum, with the same layout and rounding as GoodsCount(bool).
            IList<decimal> list = new List<decimal>();
            //每日的作品统计
            IList result = new ConsumptionCodeDAL().GetBoxSum(StartDate, EndDate, EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                int itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {

                        if (Convert.ToInt32(obj[1]) == i)
                        {
                            itme += Convert.ToInt32(obj[0]);
                        }
                    }
                }

                list.Add(itme);
            }
            return list;
        }
        #endregion

        #region 单品系列月数据统计

        #region 单品系列月统计:统计系列名称下卖的多少项目
        /// <summary>
        /// 单品系列月统计
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> UnitSeriesCount(string SeriesCode)
        {
            // Per-day count for one series from GetPersionCountOfSeries1. Its rows need at least
            // three cells: column 0 is the day index and column 2 the value, and column 1 is not
            // read.
            IList<decimal> list = new List<decimal>();

            IList result = new ConsumptionCodeDAL().GetPersionCountOfSeries1(SeriesCode, StartDate, EndDate,
                 EmployeeCode, ShopCode);

            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal itme = 0;

                if (result != null)
                {
                    foreach (object[] obj in result)
                    {

                        if (Convert.ToInt32(obj[0]) == i)
                        {
                            // Convert.ToDecimal keeps fractions, unlike the int-based card and
                            // goods counts.
                            itme += Convert.ToDecimal(obj[2]);
                        }
                    }
                }

                list.Add(itme);
            }
            return list;
        }
        #endregion


        #region 系列月业绩:（现金&银行卡&订金）本系列下的收入业绩
        /// <summary>
        /// 单品系列月业绩（现金&银行卡&订金）
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> UnitSeriesAchievement(string SeriesCode)
        {
            // Series income per day under cash, bank card and deposit. Rows come from GetUnitCash
            // for SeriesCode, and each ticket's series split comes from
            // GetPerformance_UnitSeriesCode_ShopCode. That call takes no pay type, so the entries
            // are filtered on both EmployeeCode and their own PayType.
            IList<decimal> list = new List<decimal>();
            //消费单现金
            IList result = new ConsumptionCodeDAL().GetUnitCash(StartDate, EndDate,
                 EmployeeCode, ShopCode,SeriesCode);
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                //消费单现金
                foreach (IList o in result)
                {
                    if (int.Parse(o[1].ToString()) == i)
                    {

                        // The same manager call is repeated once per pay type filter. PayType is
                        // compared with ==, so it must match 现金, 银行卡 or 订金 exactly, including case
                        // and spacing.
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_UnitSeriesCode_ShopCode(o[0].ToString(), this.ShopCode, SeriesCode).EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode && matter.PayType == "现金")
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_UnitSeriesCode_ShopCode(o[0].ToString(), this.ShopCode, SeriesCode).EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode && matter.PayType == "银行卡")
                            {
                                sum += matter.Performance;
                            }
                        }
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_UnitSeriesCode_ShopCode(o[0].ToString(), this.ShopCode, SeriesCode).EmployeeList)
                        {
                            if (EmployeeCode == matter.EmployeeCode && matter.PayType == "订金")
                            {
                                sum += matter.Performance;
                            }
                        }

                    }
                }
                // The day's entry is added after all matching tickets have been summed.
                list.Add(sum);
            }
            return list;
        }
        #endregion

        #region 系列月业绩:会员卡
        /// <summary>
        /// 会员卡月业绩(只显示收入) 只有现金(不计提点)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> UnitSeriesAchievement1(string SeriesCode)
        {
            // Series member-card figure per day. It adds the 会员卡 entries of the series split for
            // rows from GetCardAchievement(…, SeriesCode). It also adds the day's Timescard items,
            // computed through PerformanceComputer and read back per series with
            // GetEmployeeUnitSeriesPerformance.
            IList<decimal> list = new List<decimal>();
            //消费单购卡
            IList result = new ConsumptionCodeDAL().GetCardAchievement(StartDate, EndDate,
                 EmployeeCode, ShopCode,SeriesCode);
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                //消费单购卡 不选中
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_UnitSeriesCode_ShopCode(t[0].ToString(), this.ShopCode, SeriesCode).EmployeeList)
                        {
                            // Only 会员卡 entries of this employee count toward the series figure.
                            if (EmployeeCode == matter.EmployeeCode && matter.PayType == "会员卡")
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }



                //计次开卡
                IList<MemberTimesCardServiceMatter> consumptionCodelist
                      = new ConsumptionCodeDAL().Timescard(StartDate.AddDays(i - 1), StartDate.AddDays(i), ShopCode);//取得开卡的所有计次项目            

                // Timescard is not given SeriesCode. The series is applied afterwards, when
                // GetEmployeeUnitSeriesPerformance receives SeriesCode and the unit-to-series
                // table built in the constructor.
                if (consumptionCodelist != null)
                {
                    Dictionary<string, IList<MemberTimesCardServiceMatter>> dic
                        = new Dictionary<string, IList<MemberTimesCardServiceMatter>>();//保存店面消费记录

                    // This is the same first-occurrence grouping by TicketNum as in the other
                    // times-card blocks.
                    for (int t = 0; t < consumptionCodelist.Count; t++)
                    {
                        if (!dic.ContainsKey(consumptionCodelist[t].TicketNum))
                        {
                            IList<MemberTimesCardServiceMatter> li
                                = new List<MemberTimesCardServiceMatter>();
                            li.Add(consumptionCodelist[t]); //添加第一个消费卡单据

                            for (int p = t + 1; p < consumptionCodelist.Count; p++)
                            {
                                if (consumptionCodelist[t].TicketNum == consumptionCodelist[p].TicketNum)
                                {
                                    li.Add(consumptionCodelist[p]);//保存相等消费单的记录
                                }
                            }
                            dic.Add(consumptionCodelist[t].TicketNum, li);//添加单据
                        }
                    }
                    foreach (KeyValuePair<string, IList<MemberTimesCardServiceMatter>> dp in dic)
                    {
                        IList<IMemberTimesCardServiceMatter> serviceMatterLi
                             = new List<IMemberTimesCardServiceMatter>();
                        //将每一单的计次开卡保存
                        foreach (MemberTimesCardServiceMatter item in dp.Value)
                        {
                            try
                            {
                                serviceMatterLi.Add(item);
                            }
                            catch (Exception ex)
                            {

                                XLog.WriteError("失败", ex);
                            }

                        }
                        //计算业绩
                        this.PerformanceComputer.Compute(serviceMatterLi, ShopCode);

                        // The read follows Compute for this ticket group. UnitSeriesht is a
                        // reference type, so the computer gets the table the constructor filled
                        // and not a copy.
                        decimal temp = this.PerformanceComputer.GetEmployeeUnitSeriesPerformance(EmployeeCode,SeriesCode,UnitSeriesht);

                        sum += temp;
                    }


                }



                list.Add(sum);
            }
            return list;
        }
        #endregion

        #region 系列月业绩:会员卡赠送
        /// <summary>
        /// 会员卡月业绩(只显示收入) 只有现金(不计提点)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> UnitSeriesAchievement2(string SeriesCode)
        {


            // Gift counterpart of UnitSeriesAchievement1. It sums rows from
            // GetSendCardAchievement(…, SeriesCode) under 会员卡 and the day's PresentTimesCard
            // items, read per series.
            IList<decimal> list = new List<decimal>();
            //消费卡
            IList result = new ConsumptionCodeDAL().GetSendCardAchievement(StartDate, EndDate,
                 EmployeeCode, ShopCode,SeriesCode);
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList t in result)
                {
                    if (int.Parse(t[1].ToString()) == i)
                    {
                        foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_UnitSeriesCode_ShopCode(t[0].ToString(), this.ShopCode, SeriesCode).EmployeeList)
                        {
                            // As in UnitSeriesAchievement1, an entry counts only when it belongs
                            // to this employee and carries PayType 会员卡.
                            if (EmployeeCode == matter.EmployeeCode && matter.PayType == "会员卡")
                            {
                                sum += matter.Performance;
                            }
                        }
                    }
                }



                //计次开卡
                IList<MemberTimesCardServiceMatter> consumptionCodelist
                      = new ConsumptionCodeDAL().PresentTimesCard(StartDate.AddDays(i - 1), StartDate.AddDays(i), ShopCode);//取得开卡的所有计次项目            

                // PresentTimesCard gets the one-day window and no series; the series is applied
                // through UnitSeriesht at read time.
                if (consumptionCodelist != null)
                {
                    Dictionary<string, IList<MemberTimesCardServiceMatter>> dic
                        = new Dictionary<string, IList<MemberTimesCardServiceMatter>>();//保存店面消费记录

                    for (int t = 0; t < consumptionCodelist.Count; t++)
                    {
                        if (!dic.ContainsKey(consumptionCodelist[t].TicketNum))
                        {
                            IList<MemberTimesCardServiceMatter> li
                                = new List<MemberTimesCardServiceMatter>();
                            li.Add(consumptionCodelist[t]); //添加第一个消费卡单据

                            for (int p = t + 1; p < consumptionCodelist.Count; p++)
                            {
                                if (consumptionCodelist[t].TicketNum == consumptionCodelist[p].TicketNum)
                                {
                                    li.Add(consumptionCodelist[p]);//保存相等消费单的记录
                                }
                            }
                            dic.Add(consumptionCodelist[t].TicketNum, li);//添加单据
                        }
                    }
                    foreach (KeyValuePair<string, IList<MemberTimesCardServiceMatter>> dp in dic)
                    {
                        IList<IMemberTimesCardServiceMatter> serviceMatterLi
                             = new List<IMemberTimesCardServiceMatter>();
                        //将每一单的计次开卡保存
                        foreach (MemberTimesCardServiceMatter item in dp.Value)
                        {
                            try
                            {
                                serviceMatterLi.Add(item);
                            }
                            catch (Exception ex)
                            {

                                XLog.WriteError("失败", ex);
                            }

                        }
                        //计算业绩
                        this.PerformanceComputer.Compute(serviceMatterLi, ShopCode);

                        // The series-limited figure for this ticket group is read right after its
                        // Compute.
                        decimal temp = this.PerformanceComputer.GetEmployeeUnitSeriesPerformance(EmployeeCode,SeriesCode,UnitSeriesht);

                        sum += temp;
                    }


                }

                list.Add(sum);



            }
            return list;
        }
        #endregion

        #endregion

        #region 单品系列月统计:达人指标数

        #region 统计男女员工月指标数

        /// <summary>
        /// 单品服务月指标数(按男女员工计算)
        /// </summary>
        /// <param name="PayTypeName"></param>
        /// <returns></returns>
        public override IList<decimal> UnitSeriesAchievement(string PayTypeName, string SeriesCode)
        {
            
                // This returns an empty list.
                return new List<decimal>();
        }
        #endregion

        #region 男女员工总服务人次（按男女员工计算）
        /// <summary>
        /// 男女员工总服务人次（按男女员工计算）
        /// </summary>
        /// <param name="Sex"></param>
        /// <returns></returns>
        
        public override IList<decimal> ServiceAchievementManOrWoman(bool Sex)
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion

        #region 商品销售区分男女
        /// <summary>
        /// 商品销售区分男女：the goods part of the tickets of men (Sex true) or women, paid by cash,
        /// bank card or deposit (PayTypeName 现金) or else by member card, as the old report reads PayTypeName.
        /// </summary>
        public override IList<decimal> GoodsAchievementManOrWoman(string PayTypeName, bool Sex)
        {
            // Per-day goods share (商品) of tickets of one sex, for one group of pay types, summed
            // for this employee.
            IList<decimal> list = new List<decimal>();
            // Sex true reads GetManSingleCustomerValue and false reads
            // GetWomanSingleCustomerValue. These are the same lists that feed
            // GetSingleCustomerValue and GetWomanSingleCustomerValue.
            IList result = Sex ? new ConsumptionCodeDAL().GetManSingleCustomerValue(StartDate, EndDate, EmployeeCode, ShopCode)
                : new ConsumptionCodeDAL().GetWomanSingleCustomerValue(StartDate, EndDate, EmployeeCode, ShopCode);
            // Only the exact string 现金 selects cash, bank card and deposit; any other value,
            // including null, selects 会员卡. For example, 现金 makes three manager calls per ticket
            // and 会员卡 makes one.
            string[] payTypes = PayTypeName == "现金" ? new[] { "现金", "银行卡", "订金" } : new[] { "会员卡" };
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal sum = 0;
                foreach (IList o in result)
                {
                    if (int.Parse(o[1].ToString()) == i)
                    {
                        // Each selected pay type is one call for the goods share; the results for
                        // all selected types go into the same day sum.
                        foreach (string payType in payTypes)
                        {
                            foreach (IMemberCardPerformanceResult_EmployeeMatter matter in this.MemberCardPerformanceManager.GetPerformance_ConsumptionCode_ShopCode(o[0].ToString(), this.ShopCode, ConsumptionType.商品, payType).EmployeeList)
                            {
                                if (matter.EmployeeCode == this.EmployeeCode)
                                {
                                    sum += matter.Performance;
                                }
                            }
                        }
                    }
                }
                list.Add(sum);
            }
            return list;
        }

        /// <summary>
        /// 产品销售业绩：the goods figure of this report (GoodsAchievement).
        /// </summary>
        public override IList<decimal> GoodsAchievementManOrWoman()
        {
            // This returns GoodsAchievement's list as is, so changing GoodsAchievement changes
            // this member too.
            return GoodsAchievement();
        }
        #endregion

        #endregion

        #region 单品系列月统计:统计每个系列下的会员数目

        /// <summary>
        /// 单品系列月统计:统计每个系列下的会员数目
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetPersionCountOfSeries(string SeriesCode)
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion


        #region 统计系列月每人次平均数:达人系列月总统计,计算在此系列下的收入总业绩
        /// <summary>
        /// 统计系列月每人次平均数:达人系列月总统计,计算在此系列下的收入总业绩
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetAchievementOfSeries(string SeriesCode)
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion

        #region 统计每个系列下卖多少种卡(卡类型从1开始)
        /// <summary>
        /// 统计每个系列下卖多少种卡(卡类型从1开始)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetSalesOfCard()
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion

        #region 统计每个系列下卖多少张卡(卡)
        /// <summary>
        /// 统计每个系列下卖多少张卡(卡)
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetCountOfCard()
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion
        #region 统计达人系列月每人次平均数:在此系列下卖的种类数
        /// <summary>
        /// 统计达人系列月每人次平均数:在此系列下卖的种类数
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetSelesOfGoods()
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion
        #region 统计系列下卖多少件商品
        /// <summary>
        /// 统计系列下卖多少件商品
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetCountOfGoods()
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion
        #region 每个系列下开会员卡的会员数
        /// <summary>
        /// 每个系列下开会员卡的会员数
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetOpenCardMemberCount()
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion
        #region 每个系列下购买商品的会员数
        /// <summary>
        /// 每个系列下购买商品的会员数
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetMemberCountBuyGoods()
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion
        #region 每个系列下所有的服务员工数
        /// <summary>
        /// 每个系列下所有的服务员工数
        /// </summary>
        /// <returns></returns>
        public override IList<decimal> GetAllServiceEmployeeCount()
        {
            // This returns an empty list.
            return new List<decimal>();
        }
        #endregion		
        #region 测试数据
        public override IList<decimal> GetTest()
        {
            // One zero is returned per day and no data is read.
            IList<decimal> list = new List<decimal>();
            for (int i = 1; i <= (EndDate - StartDate).TotalDays; i++)
            {
                decimal itme = 0;

                list.Add(itme);
            }
            return list;
        }
        #endregion
      }
}
