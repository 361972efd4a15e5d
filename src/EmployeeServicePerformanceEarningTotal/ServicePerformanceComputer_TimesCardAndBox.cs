/*
 * Computes service performance for times-card and box consumption on a ticket, then splits each
 * amount among the serving employees. 分类业绩计算器 loads each ServiceMatterPart's times card and items
 * through the shared service field. It picks a formula by the card's RestrictCode, or takes the
 * box path when any card item has no UnitInfo. It scales the result by the ZS or FZS percent from
 * a configuration string and emits one PerformanceResult per part, with the position fields blank.
 * 职位业绩计算器 takes such rows, groups them by 服务辨认值, and fills employee, job and share fields on the
 * same rows in place, reading the 服务类别业绩 decimal string the first step wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;
using XManager.Model.EmployeeServicePerformanceEarningTotal;

namespace XManager.Logic.EmployeeServicePerformanceEarningTotal
{
    public class ServicePerformanceComputer_TimesCardAndBox
    {
        /// <summary>
        /// Only 分类业绩计算器 uses this data-access object, reusing it for card, card item, unit, goods
        /// and customised card lookups; 职位业绩计算器 never touches it.
        /// </summary>
        ServicePerformanceControl service = new ServicePerformanceControl();

        public ServicePerformanceComputer_TimesCardAndBox()
        { 
        
        }
     

        #region 职位运算
        /// <summary>
        /// Updates each row with its employee's name, job and share, then returns the same list
        /// instance. For each distinct 服务辨认值, the employee codes of the first three rows in list
        /// order go to SearchEmployeeType. Each returned employee becomes a "code-type" token: 平分
        /// for an even split, 未选 for no share, otherwise its 提成额 used as a percentage. A row then
        /// gets 100/m percent, where m counts the 平分 employees, or its own percentage, or zero.
        /// </summary>
        public IList<PerformanceResult> 职位业绩计算器(IList<PerformanceResult> performanceResultListForTicket, string shopCode, string servicePerformanceCode)
        {
            // Serves only as a set of distinct 服务辨认值 keys; the empty-string values are never read.
            IDictionary<string, string> dic = new Dictionary<string, string>();

            foreach (PerformanceResult res in performanceResultListForTicket)
            {
                if (!dic.ContainsKey(res.服务辨认值))
                {
                    dic.Add(res.服务辨认值, "");
                }
            }
            foreach (var item in dic)
            {
                string employee1 = "";
                string employee2 = "";
                string employee3 = "";
                // k counts the rows with this stamp; only the first three fill employee1 to
                // employee3, so later rows with the stamp are not sent to the lookup.
                int k = 0;
                foreach (var pr in performanceResultListForTicket)
                {
                    if(item.Key==pr.服务辨认值)
                    {
                        if (k == 0)
                        {
                            employee1 = pr.服务员工编号;
                        } 
                        if (k == 1)
                        {
                            employee2 = pr.服务员工编号;
                        }
                        if (k == 2)
                        {
                            employee3 = pr.服务员工编号;
                        }
                        k++;
                    }
                }
                // A group whose first three rows all carry an empty employee code is left
                // unchanged.
                if (employee1 != "" || employee2 != "" || employee3 != "")
                {
                    decimal m = 0;//记录平分人数
                    int k1 = 0;

                    // Empty slots are still added, so the lookup always receives three entries.
                    List<string> employeeList = new List<string>();
                    employeeList.Add(employee1);
                    employeeList.Add(employee2);
                    employeeList.Add(employee3);

                    // The lookup is keyed by shopCode, the fixed category "服务" and the performance
                    // code; its 是否平分 values choose each token below.
                    IList<EmployeeResult> employeeResultList = new SaleEmployeePerformanceCalculation().SearchEmployeeType(employeeList, shopCode, "服务", servicePerformanceCode);
                    // Example: employees A and B returned with 平分 and C with 提成额 30 build
                    // "A-平分,B-平分,C-30," and m = 2.
                    string strEmployeetype = "";
                    foreach (EmployeeResult empvet in employeeResultList)
                    {
                        if (empvet.是否平分=="平分")
                        {
                            strEmployeetype = strEmployeetype + empvet.员工编号 + "-";                           
                            strEmployeetype += "平分" + ",";
                            m = m + 1;
                        }
                        else if (empvet.是否平分 == "未选")
                        {
                            strEmployeetype = strEmployeetype + empvet.员工编号 + "-";
                            strEmployeetype += "未选" + ",";
                        }
                        else if (empvet.是否平分 != "未选" )
                        {
                            // Any 是否平分 value other than 平分 or 未选 lands here and stores 提成额 after
                            // the dash, later read as a percent of 服务类别业绩.
                            strEmployeetype = strEmployeetype + empvet.员工编号 + "-";
                          strEmployeetype =  strEmployeetype + empvet.提成额+ ",";
                        }
                       
                    }
                    strEmployeetype = strEmployeetype.TrimEnd(',');//用于运算数组
                    // One token per returned employee; an empty lookup result leaves a single
                    // empty token.
                    string[] strs = strEmployeetype.Split(',');
                  
                    foreach (PerformanceResult pr in performanceResultListForTicket)
                    {
                        if (item.Key == pr.服务辨认值)
                        {
                            string strEmployeetypeString = "";
                            for (int j = 0; j < strs.Length; j++)
                            {
                                // The first token whose text contains this row's code is taken;
                                // the check below then requires the text before the dash to equal
                                // the code exactly.
                                if (strs[j].Contains(pr.服务员工编号))
                                {
                                    strEmployeetypeString = strs[j];
                                    break;
                                }
                            }
                            // The dash position is read from the matched entry itself. If no entry
                            // matched, Substring on the empty string throws an exception.
                            if (pr.服务员工编号 == strEmployeetypeString.Substring(0, strEmployeetypeString.IndexOf('-')))//等于服务工编号
                            {
                               
                                // 未选 is tested first, then 平分; any other token is read as a
                                // percentage.
                                if (!strEmployeetypeString.Contains("未选"))
                                {                                    
                                    if (strEmployeetypeString.Contains("平分"))
                                    {
                                        // Name and job are filled only when the employee record
                                        // loads; the share is set either way.
                                        EmployeeInfo itemEmp = new EmployeeControl().Load(pr.服务员工编号);
                                        if (itemEmp != null)
                                        {
                                            pr.服务员工名称 = itemEmp.Name;
                                            pr.职位编号 = itemEmp.JobCode;
                                            pr.职位名称 = itemEmp.JobName;
                                        }
                                        // m is at least 1 here, because this token was counted
                                        // when it was built. Example: m = 2 gives "50.00%", and
                                        // with 服务类别业绩 "80.00" the amount is 80 × 50 / 100 =
                                        // "40.00".
                                        pr.职位业绩比率 = (new decimal(100) / m).ToString("0.00") + "%";
                                        pr.职位业绩额 = ((Convert.ToDecimal(pr.服务类别业绩) * (Convert.ToDecimal(100) / m)) / 100).ToString("0.00");
                                    }
                                    else 
                                    {
                                        // The text after the dash is the percentage. Example:
                                        // token "A-30" on 服务类别业绩 "80.00" gives "30%" and 80 × 30 /
                                        // 100 = 24. This amount uses plain ToString(), so it is
                                        // not fixed to two decimals like the even-split amount.
                                        string empNumber = strEmployeetypeString.ToString().Substring(strEmployeetypeString.IndexOf('-') + 1);//业绩额
                                        // Writes back the code taken from the token, which the
                                        // equality check above has already matched to the current
                                        // value.
                                        pr.服务员工编号 = strEmployeetypeString.ToString().Substring(0, strEmployeetypeString.IndexOf('-'));
                                        EmployeeInfo itemEmp = new EmployeeControl().Load(pr.服务员工编号);
                                        if (itemEmp != null)
                                        {
                                            pr.服务员工名称 = itemEmp.Name;
                                            pr.职位编号 = itemEmp.JobCode;
                                            pr.职位名称 = itemEmp.JobName;
                                        }
                                        pr.职位业绩比率 = empNumber + "%";
                                        pr.职位业绩额 = (Convert.ToDecimal(pr.服务类别业绩) * Convert.ToDecimal(empNumber) / 100).ToString();
                                    }
                                }
                                else
                                {
                                    // A 未选 employee keeps the row with name and job filled, but
                                    // its rate is "0%" and its amount "0".
                                    EmployeeInfo itemEmp = new EmployeeControl().Load(pr.服务员工编号);
                                    if (itemEmp != null)
                                    {
                                        pr.服务员工名称 = itemEmp.Name;
                                        pr.职位编号 = itemEmp.JobCode;
                                        pr.职位名称 = itemEmp.JobName;
                                    }
                                    pr.职位业绩比率 = "0%";
                                    pr.职位业绩额 = "0";
                                }

                            }
                            k1++;
                        }                   
                    }
                }
            }
        
            // The returned list is the input itself; rows were edited in place and none were added
            // or removed.
            return performanceResultListForTicket;
        }
        #endregion

        #region 次卡运算
        /// <summary>
        /// Builds one PerformanceResult per ServiceMatterPart, in part order, with 服务类别业绩 set and
        /// the employee code copied from the part. Position fields stay empty for 职位业绩计算器 to fill.
        /// If any part's times card fails to load, the method returns null and drops the rows
        /// already built.
        /// </summary>
        public IList<PerformanceResult> 分类业绩计算器(ServicePerformance servicePerformance, FullyServiceMatterTicket fullyserviceMatter)
        {            
            IList<PerformanceResult> performanceResultList = new List<PerformanceResult>();  
          
            foreach (ServiceMatterPart serviceMatter_Ticket in fullyserviceMatter.ServiceMatterList)//计算整单中各个次卡的消费比额
            {       

                MemberTimesCard memberTimesCard = service.GetMemberTimesCard(serviceMatter_Ticket.TimeCardCode);
                if (memberTimesCard == null)//当次卡有被删除时,查询出来的次卡编号为空,无法做其他运算
                {
                    // The caller gets null rather than a partial list, even if earlier parts
                    // succeeded.
                    return null;
                }
                decimal Performance = 0;//服务类别业绩,用于存放给个分类的分类业绩
                bool del = false;//当次卡内有项目被删除时,导致此卡的业绩也将流失
                // The items are loaded once and reused by the missing-unit check, the fixed-item
                // totals and the box path.
                IList<MemberTimesCardItem> memberTimesCardItems = service.GetMemberTimesCardItem(serviceMatter_Ticket.TimeCardCode);
                // A single item with no UnitInfo is enough to send the whole card to the box
                // branch below.
                foreach (var item in memberTimesCardItems)
                {
                    UnitInfo Unit = service.GetUnitInfo(item.UnitTypeCode);
                    if (Unit==null)//判断此次卡内的项目是否有被删除的,有就舍去次卡
                    {
                        del = true;
                        break;
                    }
                }
                if (!del)
                {
                    #region 次卡项目
                    if (servicePerformance.Timescardservice != "")//按照均摊服务计算业绩分配条件
                    {
                        Dictionary<string, decimal> dataWork_Time = new Dictionary<string, decimal>();
                        // Timescardservice holds ';'-separated "key,percent" pairs such as
                        // "ZS,50;FZS,100". Empty segments, such as the one after a trailing ';',
                        // are skipped. A repeated key throws on Add, and a segment with no comma
                        // throws in Substring.
                        string[] str = servicePerformance.Timescardservice.Split(';');//服务业绩系数配置
                        for (int i = 0; i < str.Length; i++)
                        {
                            if (str[i] != "")
                            {
                                dataWork_Time.Add(str[i].Substring(0, str[i].IndexOf(",")), Convert.ToDecimal(str[i].Substring(str[i].IndexOf(",") + 1)));
                            }
                        }


                        // RestrictCode is zero-padded to three digits before comparing, so 10
                        // matches "010". A card that matches none of the branches below and fails
                        // the final 赠送项目 test adds no row for this part.
                        if (memberTimesCard.RestrictCode.ToString("000") == "010" || memberTimesCard.RestrictCode.ToString("000") == "020")//固定项目直接计算分类的业绩,计次和计次/赠送
                        {
                            decimal sum = 0;//存放整张次卡的实付总额
                            decimal CountMoney = 0;//存放固定次卡内某种项目的实付总额
                            int count = 0;//次卡内某项目的总次数
                            foreach (var item in memberTimesCardItems)
                            {
                                UnitInfo Unit = service.GetUnitInfo(item.UnitTypeCode);
                                // Every item adds its Price, passed through Convert.ToInt64, times
                                // its AllTimes to sum; only items with the served unit code also
                                // feed CountMoney and count.
                                sum += (Convert.ToInt64(Unit.Price) * item.AllTimes);
                                if (serviceMatter_Ticket.UnitCode == item.UnitTypeCode)
                                {
                                    // CountMoney and count both add up every item with the unit
                                    // code.
                                    CountMoney += (Convert.ToInt64(Unit.Price) * item.AllTimes);
                                    count = count + item.AllTimes;
                                }                              
                            }
                            // If no item has the served unit (count 0), or the card totals zero,
                            // Performance stays 0 and the row is still added with "0.00".
                            if (sum != 0 && count != 0)
                            {
                                // Example: items 100 × 5 and 50 × 10, with the first being served,
                                // give sum = 1000, CountMoney = 500 and count = 5. With Sales 800
                                // the per-visit amount is (500 / 1000) × 800 / 5 = 80, before the
                                // coefficient.
                                Performance = ((CountMoney / sum) * memberTimesCard.Sales) / count;//次卡某种项目的实付总额/次卡实付金额 ＝相对于次卡的比例，比例*消费实付总额/数量＝业绩总额
                                // A Source containing "赠送" uses the ZS percent; any other Source
                                // uses FZS. A missing key zeroes the amount instead of leaving it
                                // unscaled. Example: 80 with FZS 50 gives 40.
                                if (memberTimesCard.Source.Contains("赠送"))
                                {
                                    if (dataWork_Time.ContainsKey("ZS"))
                                    {
                                        Performance = Performance * dataWork_Time["ZS"] / 100;
                                    }
                                    else
                                    {
                                        Performance = 0;
                                    }
                                }
                                else
                                {
                                    if (dataWork_Time.ContainsKey("FZS"))
                                    {
                                        Performance = Performance * dataWork_Time["FZS"] / 100;
                                    }
                                    else
                                    {
                                        Performance = 0;
                                    }
                                }
                            }
                            // The row carries category, ticket, payment tag, amount, item code,
                            // stamp, employee code and 点排轮排; name and position fields are left
                            // empty for the position step.
                            PerformanceResult performancePsesult = new PerformanceResult();
                            performancePsesult.类别编号 = servicePerformance.Code;
                            performancePsesult.类别名称 = servicePerformance.Name;
                            performancePsesult.消费单号 = serviceMatter_Ticket.TicketNum;
                            // 支付方式编号 applies the same Source test as the coefficient choice, so
                            // "ZS" rows are exactly those scaled by the ZS percent.
                            performancePsesult.支付方式编号 = memberTimesCard.Source.Contains("赠送") == true ? "ZS" : "FZS";
                            performancePsesult.支付方式名称 = memberTimesCard.Source.Contains("赠送") == true ? "为赠送" : "非赠送";
                            performancePsesult.服务类别业绩 = Performance.ToString("0.00");
                            performancePsesult.项目编号 = serviceMatter_Ticket.UnitCode;
                            performancePsesult.服务辨认值 = serviceMatter_Ticket.ServiceStamp;
                            performancePsesult.服务员工编号 = serviceMatter_Ticket.EmployeeCode;
                            performancePsesult.服务员工名称 = "";
                            performancePsesult.点排轮排 = serviceMatter_Ticket.IsAppoint;
                            performancePsesult.职位编号 = "";
                            performancePsesult.职位名称 = "";
                            performancePsesult.职位业绩比率 = "";
                            performancePsesult.职位业绩额 = "";
                            performanceResultList.Add(performancePsesult);
                        }
                        else if (memberTimesCard.RestrictCode.ToString("000") == "030")//自定义计算此次卡的业绩
                        {
                            // The customised matter's Performance for the card's CardTypeCode is
                            // used as a whole, with no per-visit division, and then scaled by the
                            // coefficient.
                            Performance = service.GetCustomizationTimesCardMatter(memberTimesCard.CardTypeCode).Performance;
                            if (memberTimesCard.Source.Contains("赠送"))
                            {
                                if (dataWork_Time.ContainsKey("ZS"))
                                {
                                    Performance = Performance * dataWork_Time["ZS"] / 100;
                                }
                                else
                                {
                                    Performance = 0;
                                }
                            }
                            else
                            {
                                if (dataWork_Time.ContainsKey("FZS"))
                                {
                                    Performance = Performance * dataWork_Time["FZS"] / 100;
                                }
                                else
                                {
                                    Performance = 0;
                                }
                            }
                            PerformanceResult performancePsesult = new PerformanceResult();
                            performancePsesult.类别编号 = servicePerformance.Code;
                            performancePsesult.类别名称 = servicePerformance.Name;
                            performancePsesult.消费单号 = serviceMatter_Ticket.TicketNum;
                            performancePsesult.支付方式编号 = memberTimesCard.Source.Contains("赠送") == true ? "ZS" : "FZS";
                            performancePsesult.支付方式名称 = memberTimesCard.Source.Contains("赠送") == true ? "为赠送" : "非赠送";
                            performancePsesult.服务类别业绩 = Performance.ToString("0.00");
                            performancePsesult.项目编号 = serviceMatter_Ticket.UnitCode;
                            performancePsesult.服务辨认值 = serviceMatter_Ticket.ServiceStamp;
                            performancePsesult.服务员工编号 = serviceMatter_Ticket.EmployeeCode;
                            performancePsesult.服务员工名称 = "";
                            performancePsesult.点排轮排 = serviceMatter_Ticket.IsAppoint;
                            performancePsesult.职位编号 = "";
                            performancePsesult.职位名称 = "";
                            performancePsesult.职位业绩比率 = "";
                            performancePsesult.职位业绩额 = "";
                            performanceResultList.Add(performancePsesult);
                        }                    
                        else if (memberTimesCard.RestrictCode.ToString("000") == "040" || memberTimesCard.RestrictCode.ToString("000") == "050")
                        {
                            int k = 0;
                            // Limited-count cards spread the card's Sales evenly over the card's
                            // own AllTimes. Example: Sales 600 over 12 visits gives 50 before the
                            // coefficient. An AllTimes of 0 makes the decimal division throw.
                            k = memberTimesCard.AllTimes;
                             //如果为限次次卡,可用团购卡,可用通用卡 用卡总额/次数
                                Performance =  memberTimesCard.Sales / k;
                                if (memberTimesCard.Source.Contains("赠送"))
                                {
                                    if (dataWork_Time.ContainsKey("ZS"))
                                    {
                                        Performance = Performance * dataWork_Time["ZS"] / 100;
                                    }
                                    else
                                    {
                                        Performance = 0;
                                    }
                                }
                                else
                                {
                                    if (dataWork_Time.ContainsKey("FZS"))
                                    {
                                        Performance = Performance * dataWork_Time["FZS"] / 100;
                                    }
                                    else
                                    {
                                        Performance = 0;
                                    }
                                }
                                PerformanceResult performancePsesult = new PerformanceResult();
                                performancePsesult.类别编号 = servicePerformance.Code;
                                performancePsesult.类别名称 = servicePerformance.Name;
                                performancePsesult.消费单号 = serviceMatter_Ticket.TicketNum;
                                performancePsesult.支付方式编号 = memberTimesCard.Source.Contains("赠送") == true ? "ZS" : "FZS";
                                performancePsesult.支付方式名称 = memberTimesCard.Source.Contains("赠送") == true ? "为赠送" : "非赠送";
                                performancePsesult.服务类别业绩 = Performance.ToString("0.00");
                                performancePsesult.项目编号 = serviceMatter_Ticket.UnitCode;
                                performancePsesult.服务辨认值 = serviceMatter_Ticket.ServiceStamp;
                                performancePsesult.服务员工编号 = serviceMatter_Ticket.EmployeeCode;
                                performancePsesult.服务员工名称 = "";
                                performancePsesult.点排轮排 = serviceMatter_Ticket.IsAppoint;
                                performancePsesult.职位编号 = "";
                                performancePsesult.职位名称 = "";
                                performancePsesult.职位业绩比率 = "";
                                performancePsesult.职位业绩额 = "";
                                performanceResultList.Add(performancePsesult);
                                
                        }
                        else if (memberTimesCard.RestrictName == "" && memberTimesCard.Source=="赠送项目")
                        {
                            // Reached only when RestrictCode matches none of the codes above,
                            // RestrictName is empty and Source is exactly "赠送项目". The amount is
                            // the sum of the item unit prices, with AllTimes ignored, and only the
                            // ZS percent applies.
                            foreach (var item in memberTimesCardItems)
                            {
                                UnitInfo Unit = service.GetUnitInfo(item.UnitTypeCode);
                                Performance = Performance + Unit.Price;
                            }                            
                            if (dataWork_Time.ContainsKey("ZS"))
                            {
                                Performance = Performance * dataWork_Time["ZS"] / 100;
                            }
                            else
                            {
                                Performance = 0;
                            }
                                PerformanceResult performancePsesult = new PerformanceResult();
                                performancePsesult.类别编号 = servicePerformance.Code;
                                performancePsesult.类别名称 = servicePerformance.Name;
                                performancePsesult.消费单号 = serviceMatter_Ticket.TicketNum;
                                performancePsesult.支付方式编号 = memberTimesCard.Source.Contains("赠送") == true ? "ZS" : "FZS";
                                performancePsesult.支付方式名称 = memberTimesCard.Source.Contains("赠送") == true ? "为赠送" : "非赠送";
                                performancePsesult.服务类别业绩 = Performance.ToString("0.00");
                                performancePsesult.项目编号 = serviceMatter_Ticket.UnitCode;
                                performancePsesult.服务辨认值 = serviceMatter_Ticket.ServiceStamp;
                                performancePsesult.服务员工编号 = serviceMatter_Ticket.EmployeeCode;
                                performancePsesult.服务员工名称 = "";
                                performancePsesult.点排轮排 = serviceMatter_Ticket.IsAppoint;
                                performancePsesult.职位编号 = "";
                                performancePsesult.职位名称 = "";
                                performancePsesult.职位业绩比率 = "";
                                performancePsesult.职位业绩额 = "";
                                performanceResultList.Add(performancePsesult);                                
                        }
                    }
                    else
                    {
                        //如果服务业绩明细配置不存在，就为为0 不作为计算
                        PerformanceResult performancePsesult = new PerformanceResult();
                        // With no Timescardservice configured, a row is still emitted for the
                        // part, with its amount fixed at "0.00".
                        performancePsesult.类别编号 = servicePerformance.Code;
                        performancePsesult.类别名称 = servicePerformance.Name;
                        performancePsesult.消费单号 = serviceMatter_Ticket.TicketNum;
                        performancePsesult.支付方式编号 = memberTimesCard.Source.Contains("赠送") == true ? "ZS" : "FZS";
                        performancePsesult.支付方式名称 = memberTimesCard.Source.Contains("赠送") == true ? "为赠送" : "非赠送";
                        performancePsesult.服务类别业绩 = "0.00";
                        performancePsesult.项目编号 = serviceMatter_Ticket.UnitCode;
                        performancePsesult.服务辨认值 = serviceMatter_Ticket.ServiceStamp;
                        performancePsesult.服务员工编号 = serviceMatter_Ticket.EmployeeCode;
                        performancePsesult.服务员工名称 = "";
                        performancePsesult.点排轮排 = serviceMatter_Ticket.IsAppoint;
                        performancePsesult.职位编号 = "";
                        performancePsesult.职位名称 = "";
                        performancePsesult.职位业绩比率 = "";
                        performancePsesult.职位业绩额 = "";
                        performanceResultList.Add(performancePsesult);
                    }
                    #endregion
                }
                else
                {                 
                    // The box path is reached when some card item has no UnitInfo. Amounts then
                    // come from GoodsInfo, and the percent comes from Boxservice.
                    if (servicePerformance.Boxservice != "")//按照均摊服务计算业绩分配条件
                    {                          
                            decimal sum = memberTimesCard.Sales;//存放整张次卡的实付总额
                            // Only items whose code equals the served unit are read. When several
                            // match, the last one sets Performance; when none match, it stays 0.
                            foreach (var item in memberTimesCardItems)
                            {
                                if (item.UnitTypeCode != serviceMatter_Ticket.UnitCode)
                                {
                                    continue;
                                }
                                GoodsInfo Unit = service.GetGoodsInfo(item.UnitTypeCode);
                                //判断是否为休费项目并且做数据运算
                                if (Unit.BoxValidTimes > 0)
                                {
                                    //判定休次休时的计件类型
                                    if (Unit.BoxServiceAchievementType== "平均值")
                                    {
                                        // Only the serviced box's item is read. With the average
                                        // type it is the card's sale amount divided by that item's
                                        // visits; item.AllTimes = 0 throws.
                                        Performance = (sum / item.AllTimes);
                                    }
                                    else
                                    {
                                        // Box goods whose achievement type is not "平均值" use the
                                        // goods record's fixed Results.
                                        Performance = Unit.Results;
                                    }
                                }
                                else
                                {
                                    // Goods with no BoxValidTimes use Results directly, whatever
                                    // their achievement type.
                                    Performance = Unit.Results;
                                }                              
                            }                         
                          
                            //均摊休费项目服务业绩页面计算
                            Dictionary<string, decimal> dataBox = new Dictionary<string, decimal>();
                            // Uses the same "key,percent" format as Timescardservice, with the
                            // same handling of empty, repeated or comma-less segments.
                            string[] str = servicePerformance.Boxservice.Split(';');//服务业绩系数配置
                            for (int i = 0; i < str.Length; i++)
                            {
                                if (str[i] != "")
                                {
                                    dataBox.Add(str[i].Substring(0, str[i].IndexOf(",")), Convert.ToDecimal(str[i].Substring(str[i].IndexOf(",") + 1)));
                                }
                            }
                            // The ZS/FZS choice here tests the Source of the first card item, or
                            // "" for an empty item list, which selects FZS. The row's 支付方式编号 below
                            // still tests the card's own Source.
                            string xx = "";
                            foreach (var item in memberTimesCardItems)
                            {
                                xx = item.Source;
                                break;
                            }
                            if (xx.Contains("赠送"))
                            {
                                if (dataBox.ContainsKey("ZS"))
                                {
                                    Performance = Performance * dataBox["ZS"] / 100;
                                }
                                else
                                {
                                    Performance = 0;
                                }
                            }
                            else
                            {
                                if (dataBox.ContainsKey("FZS"))
                                {
                                    Performance = Performance * dataBox["FZS"] / 100;
                                }
                                else
                                {
                                    Performance = 0;
                                }
                            }
                            PerformanceResult performancePsesult = new PerformanceResult();
                            performancePsesult.类别编号 = servicePerformance.Code;
                            performancePsesult.类别名称 = servicePerformance.Name;
                            performancePsesult.消费单号 = serviceMatter_Ticket.TicketNum;
                            performancePsesult.支付方式编号 = memberTimesCard.Source.Contains("赠送") == true ? "ZS" : "FZS";
                            performancePsesult.支付方式名称 = memberTimesCard.Source.Contains("赠送") == true ? "为赠送" : "非赠送";
                            performancePsesult.服务类别业绩 = Performance.ToString("0.00");
                            performancePsesult.项目编号 = serviceMatter_Ticket.UnitCode;
                            performancePsesult.服务辨认值 = serviceMatter_Ticket.ServiceStamp;
                            performancePsesult.服务员工编号 = serviceMatter_Ticket.EmployeeCode;
                            performancePsesult.服务员工名称 = "";
                            performancePsesult.点排轮排 = serviceMatter_Ticket.IsAppoint;
                            performancePsesult.职位编号 = "";
                            performancePsesult.职位名称 = "";
                            performancePsesult.职位业绩比率 = "";
                            performancePsesult.职位业绩额 = "";
                            performanceResultList.Add(performancePsesult);
                    }
                    else
                    {

                        // With no Boxservice configured, the box part still yields a row whose
                        // amount is "0.00".
                        PerformanceResult performancePsesult = new PerformanceResult();
                        performancePsesult.类别编号 = servicePerformance.Code;
                        performancePsesult.类别名称 = servicePerformance.Name;
                        performancePsesult.消费单号 = serviceMatter_Ticket.TicketNum;
                        performancePsesult.支付方式编号 = memberTimesCard.Source.Contains("赠送") == true ? "ZS" : "FZS";
                        performancePsesult.支付方式名称 = memberTimesCard.Source.Contains("赠送") == true ? "为赠送" : "非赠送";
                        performancePsesult.服务类别业绩 = "0.00";
                        performancePsesult.项目编号 = serviceMatter_Ticket.UnitCode;
                        performancePsesult.服务辨认值 = serviceMatter_Ticket.ServiceStamp;
                        performancePsesult.服务员工编号 = serviceMatter_Ticket.EmployeeCode;

                        performancePsesult.服务员工名称 = "";
                        performancePsesult.点排轮排 = serviceMatter_Ticket.IsAppoint;
                performancePsesult.职位编号 = "";
                performancePsesult.职位名称 = "";
                performancePsesult.职位业绩比率 = "";
                performancePsesult.职位业绩额 = "";
                        performanceResultList.Add(performancePsesult);
                    }
                }
            }
            // Each emitted row maps to one part, in part order; a part whose card matches no
            // RestrictCode branch is absent.
            return performanceResultList;
        }
        #endregion
    }
}
