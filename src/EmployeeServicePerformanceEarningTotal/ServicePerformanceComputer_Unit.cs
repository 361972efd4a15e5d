/*
 * Computes service performance for plain consumption lines, then splits each line's amount among
 * its employees. 分类业绩计算 stores the ServicePerformance and FullyConsumptionTicket in instance
 * fields. It builds one PerformanceResult per consumption line, its amount summed over the
 * ticket's payment types, each weighted by a percent from dicPay. 职位运算 reads the stored ticket's
 * RoyaltyList, so it depends on 分类业绩计算 having run first on the same instance. It returns a fresh
 * list of copied rows, one per royalty entry with a share token, and also overwrites fields on the
 * input rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;
using XManager.Model.EmployeeServicePerformanceEarningTotal;

namespace XManager.Logic.EmployeeServicePerformanceEarningTotal
{
     public class ServicePerformanceComputer_Unit
    {
        private ServicePerformance _servicePerformance;
        /// <summary>
        /// 职位运算 dereferences this ticket, so it must be set by a prior 分类业绩计算 call on this
        /// instance.
        /// </summary>
        private FullyConsumptionTicket _fullyConsumption;
        #region 对单个消费项目业绩比额 计算各个相关职员所进行的运算
        /// <summary>
        /// For each input row, the method gathers royalty entries with the same stamp and item code
        /// and sends up to three employees to SearchEmployeeType. It builds the same "code-type"
        /// tokens as the times-card calculator, then writes the input row and copies it once per
        /// matched entry. Copies carry their entry's employee; the input row ends up holding the
        /// last one.
        /// </summary>
        public IList<PerformanceResult> 职位运算(IList<PerformanceResult> performanceResultListForTicket, string servicePerformanceCode, string shopCode)
        {
            IList<PerformanceResult> prList = new List<PerformanceResult>();
            foreach (PerformanceResult performancePesult in performanceResultListForTicket)
            {
                #region 获取关联员工信息并进行运算
                string employee1 = "";
                string employee2 = "";
                string employee3 = "";
                // Only the first three matching royalty entries fill employee1 to employee3.
                int k = 0;
                foreach (var item in _fullyConsumption.RoyaltyList)
                {
                    // Employees are gathered by service stamp and item code, as the loop below
                    // matches them, so items sharing a stamp keep their own employees.
                    if (performancePesult.服务辨认值 == item.ConsumptionOrder && performancePesult.项目编号 == item.ConsumeGoodsCode)
                    {
                        if (k == 0)
                        {
                            employee1 = item.EmployeeCode;
                        }
                        if (k == 1)
                        {
                            employee2 = item.EmployeeCode;
                        }
                        if (k == 2)
                        {
                            employee3 = item.EmployeeCode;
                        }
                        k++;
                    }
                }
                // An input row with no matching royalty entry, or only empty codes among the first
                // three, contributes no rows to the result.
                if (employee1 != "" || employee2 != "" || employee3 != "")
                {
                   
                    int k1 = 0;
                    decimal m = 0;//记录平分人数

                    List<string> employeeList = new List<string>();
                    employeeList.Add(employee1);
                    employeeList.Add(employee2);
                    employeeList.Add(employee3);

                    IList<EmployeeResult> employeeResultList = new SaleEmployeePerformanceCalculation().SearchEmployeeType(employeeList, shopCode, "服务", servicePerformanceCode);
                    // An empty lookup result also yields no rows for this input row.
                    if (employeeResultList.Count != 0)
                    {
                        // m counts the 平分 tokens and serves as the divisor for every even-split
                        // share of this row.
                        string strEmployeetype = "";
                        foreach (EmployeeResult empvet in employeeResultList)
                        {
                            if (empvet.是否平分 == "平分")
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
                            else if (empvet.是否平分 != "未选")
                            {
                                strEmployeetype = strEmployeetype + empvet.员工编号 + "-";
                                strEmployeetype = strEmployeetype + empvet.提成额 + ",";
                            }
                        }
                        strEmployeetype = strEmployeetype.TrimEnd(',');//用于运算数组
                        string[] strs = strEmployeetype.Split(',');

                        foreach (var item in _fullyConsumption.RoyaltyList)
                        {
                            if (item.ConsumptionOrder == performancePesult.服务辨认值 && item.ConsumeGoodsCode == performancePesult.项目编号)
                            {
                                #region 获取单个消费对应职工的业绩额计算分配及真是存储

                                string strEmployeetypeString = "";
                                for (int j = 0; j < strs.Length; j++)
                                {
                                    // The first token containing the entry's code is taken, a
                                    // substring match as in the times-card calculator.
                                    if (strs[j].Contains(item.EmployeeCode))
                                    {
                                        strEmployeetypeString = strs[j];
                                        break;
                                    }
                                }
                                // An employee the lookup did not return (past the first three)
                                // gets no row.
                                if (strEmployeetypeString == "")
                                {
                                    continue;
                                }
                                if (!strEmployeetypeString.Contains("未选"))
                                {
                                    // pr is a separate object copied field by field from the
                                    // just-updated input row, so later iterations that rewrite the
                                    // input row leave rows already added unchanged.
                                    PerformanceResult pr = new PerformanceResult();
                                    if (strEmployeetypeString.Contains("平分"))
                                    {                                       
                                        performancePesult.服务员工编号 = strEmployeetypeString.Substring(0, strEmployeetypeString.IndexOf('-'));
                                        EmployeeInfo itemEmp = new EmployeeControl().Load(performancePesult.服务员工编号);
                                        if (itemEmp != null)
                                        {
                                            performancePesult.服务员工名称 = itemEmp.Name;
                                            performancePesult.职位编号 = itemEmp.JobCode;
                                            performancePesult.职位名称 = itemEmp.JobName;
                                        }
                                        // 点排轮排 is taken from the royalty entry, replacing the
                                        // value held on the input row.
                                        performancePesult.点排轮排 = item.IsAppoint;                                        
                                        // Example: m = 3 gives "33.33%", and with 服务类别业绩 "90.00"
                                        // the amount is 90 × (100 / 3) / 100, which formats to
                                        // "30.00".
                                        performancePesult.职位业绩比率 = (new decimal(100) / m).ToString("0.00") + "%";
                                        performancePesult.职位业绩额 = ((Convert.ToDecimal(performancePesult.服务类别业绩) * (Convert.ToDecimal(100) / m)) / 100).ToString("0.00");
                                        pr.类别编号 = performancePesult.类别编号;
                                        pr.类别名称 = performancePesult.类别名称;
                                        pr.消费单号 = performancePesult.消费单号;
                                        pr.支付方式编号 = performancePesult.支付方式编号;
                                        pr.支付方式名称 = performancePesult.支付方式名称;
                                        pr.服务类别业绩 = performancePesult.服务类别业绩;
                                        pr.项目编号 = performancePesult.项目编号;
                                        pr.服务辨认值 = performancePesult.服务辨认值;
                                        pr.服务员工编号 = performancePesult.服务员工编号;
                                        pr.服务员工名称 = performancePesult.服务员工名称;
                                        pr.点排轮排 = performancePesult.点排轮排;
                                        pr.职位编号 = performancePesult.职位编号;
                                        pr.职位名称 = performancePesult.职位名称;                                                                          
                                        pr.职位业绩比率 = performancePesult.职位业绩比率;
                                        pr.职位业绩额 = performancePesult.职位业绩额;
                                        prList.Add(pr);                                        
                                    }                                    
                                    else
                                    {
                                        // The text after the dash is the percentage. Example:
                                        // "B-40" on "50.00" gives "40%" and 50 × 40 / 100 = 20,
                                        // with plain ToString() formatting.
                                        string empNumber = strEmployeetypeString.Substring(strEmployeetypeString.IndexOf('-') + 1);//业绩额
                                        performancePesult.服务员工编号 = strEmployeetypeString.Substring(0, strEmployeetypeString.IndexOf('-'));
                                        EmployeeInfo itemEmp = new EmployeeControl().Load(performancePesult.服务员工编号);
                                        if (itemEmp != null)
                                        {
                                            performancePesult.服务员工名称 = itemEmp.Name;
                                            performancePesult.职位编号 = itemEmp.JobCode;
                                            performancePesult.职位名称 = itemEmp.JobName;
                                        }
                                        performancePesult.职位业绩比率 = empNumber + "%";
                                        performancePesult.职位业绩额 = (Convert.ToDecimal(performancePesult.服务类别业绩) * Convert.ToDecimal(empNumber) / 100).ToString();
                                        performancePesult.点排轮排 = item.IsAppoint;
                                        pr.类别编号 = performancePesult.类别编号;
                                        pr.类别名称 = performancePesult.类别名称;
                                        pr.消费单号 = performancePesult.消费单号;
                                        pr.支付方式编号 = performancePesult.支付方式编号;
                                        pr.支付方式名称 = performancePesult.支付方式名称;
                                        pr.服务类别业绩 = performancePesult.服务类别业绩;
                                        pr.项目编号 = performancePesult.项目编号;
                                        pr.服务辨认值 = performancePesult.服务辨认值;
                                        pr.服务员工编号 = performancePesult.服务员工编号;
                                        pr.服务员工名称 = performancePesult.服务员工名称;
                                        pr.点排轮排 = performancePesult.点排轮排;
                                        pr.职位编号 = performancePesult.职位编号;
                                        pr.职位名称 = performancePesult.职位名称;
                                        pr.职位业绩比率 = performancePesult.职位业绩比率;
                                        pr.职位业绩额 = performancePesult.职位业绩额;
                                        prList.Add(pr);
                                    }
                                }
                                else
                                {
                                    // A 未选 employee still gets an output row with name and job
                                    // filled in, but with rate "0%" and amount "0".
                                    performancePesult.服务员工编号 = strEmployeetypeString.Substring(0, strEmployeetypeString.IndexOf('-'));
                                    PerformanceResult pr = new PerformanceResult();
                                    EmployeeInfo itemEmp = new EmployeeControl().Load(performancePesult.服务员工编号);
                                    if (itemEmp != null)
                                    {
                                        performancePesult.服务员工名称 = itemEmp.Name;
                                        performancePesult.职位编号 = itemEmp.JobCode;
                                        performancePesult.职位名称 = itemEmp.JobName;
                                    }
                                    performancePesult.点排轮排 = item.IsAppoint;
                                    performancePesult.职位业绩比率 = "0%";
                                    performancePesult.职位业绩额 = "0";
                                  
                                    pr.类别编号 = performancePesult.类别编号;
                                    pr.类别名称 = performancePesult.类别名称;
                                    pr.消费单号 = performancePesult.消费单号;
                                    pr.支付方式编号 = performancePesult.支付方式编号;
                                    pr.支付方式名称 = performancePesult.支付方式名称;
                                    pr.服务类别业绩 = performancePesult.服务类别业绩;
                                    pr.项目编号 = performancePesult.项目编号;
                                    pr.服务辨认值 = performancePesult.服务辨认值;
                                    pr.服务员工编号 = performancePesult.服务员工编号;
                                    pr.服务员工名称 = performancePesult.服务员工名称;
                                    pr.点排轮排 = performancePesult.点排轮排;
                                    pr.职位编号 = performancePesult.职位编号;
                                    pr.职位名称 = performancePesult.职位名称;
                                    pr.职位业绩比率 = performancePesult.职位业绩比率;
                                    pr.职位业绩额 = performancePesult.职位业绩额;
                                    prList.Add(pr);
                                }
                                // k1 is the position of this royalty entry within the stamp.
                                k1++;
                                #endregion
                            }
                        }
                    }
                    #endregion
                }
            }
            // Holds only the copied rows, so the result can have more or fewer rows than the input
            // list.
            return prList;
        }
        #endregion

        #region 单个消费（无次卡，无休费）
        /// <summary>
        /// Builds one row per ConsumptionList line, with empty employee and position fields, for
        /// 职位运算 to split. It adds Sales × payment Money × percent / 100 per pay type, taking the
        /// percent from dicPay by pay type code. The service ServicePerformance and ticket are kept
        /// in fields for 职位运算.
        /// </summary>
        public IList<PerformanceResult> 分类业绩计算(ServicePerformance servicePerformance, FullyConsumptionTicket fullyConsumption, Dictionary<string, decimal> dicPay)
        {
            IList<PerformanceResult> performanceResultList = new List<PerformanceResult>();
            _servicePerformance = servicePerformance;
            _fullyConsumption = fullyConsumption;
            #region 收款流水帐方式的分配,会造成获取的员工信息为空，创建此类改变了创建的顺序，进行以操作
            foreach (var item in fullyConsumption.ConsumptionList)
            {
                PerformanceResult performancePsesult = new PerformanceResult();

                performancePsesult.类别编号 = servicePerformance.Code;
                performancePsesult.类别名称 = servicePerformance.Name;
                performancePsesult.消费单号 = item.ConsumptionCode;
                performancePsesult.服务员工编号 = "";
                performancePsesult.服务员工名称 = "";

                performancePsesult.职位编号 = "";
                performancePsesult.职位名称 = "";
                performancePsesult.职位业绩比率 = "";
                performancePsesult.职位业绩额 = "";
                performancePsesult.支付方式编号 = "";
                performancePsesult.支付方式名称 = "";
                performancePsesult.服务类别业绩 = "0.00";
                performancePsesult.项目编号 = item.ConsumeGoodsCode;
                performancePsesult.服务辨认值 = item.ConsumptionOrder;
                #region 业绩计算

                // money accumulates across all of the ticket's pay types for this one line.
                decimal money = 0;
                string strbPayType = "";
                string strPayTypeName = "";
                foreach (var payType in fullyConsumption.PayTypeList)
                {
                    // A "020" payment never adds to 支付方式编号. On a card code containing "zs", it
                    // replaces the name built so far with "为赠送", and after that later pay types no
                    // longer append names or codes.
                    if (payType.PayTypeCode == "020")
                    {
                        if (item.MemberCardCode.Contains("zs"))
                        {
                            strPayTypeName = "为赠送";
                        }
                    }
                    else
                    {
                        if (strPayTypeName != "为赠送")
                        {
                            strbPayType = strbPayType + payType.PayTypeCode + ",";
                            strPayTypeName = strPayTypeName + payType.PayTypeName + ",";
                        }
                    }

                    // With an empty Unitpay, no pay type contributes and the amount stays "0.00".
                    if (servicePerformance.Unitpay != "")
                    {
                        foreach (var dic in dicPay)
                        {
                            // A "020" payment on a "zs" card is also matched against the "051"
                            // percent key, not only its own code.
                            if (payType.PayTypeCode == dic.Key || (payType.PayTypeCode == "020" && dic.Key == "051" && item.MemberCardCode.Contains("zs")))
                            {
                                if (payType.PayTypeCode == "020")
                                {
                                    if (item.MemberCardCode.Contains("zs"))//赠送项目
                                    {
                                        if (dicPay.ContainsKey("051"))
                                        {
                                            money = money + (Convert.ToDecimal(item.Sales) * Convert.ToDecimal(payType.Money) * dicPay["051"] / 100);
                                        }
                                    }
                                    else if (dicPay.ContainsKey("020"))
                                    {
                                        money = money + (Convert.ToDecimal(item.Sales) * Convert.ToDecimal(payType.Money) * dic.Value / 100);
                                    }
                                }
                                else
                                {
                                    // Example: Sales 1, payment Money 80 and percent 50 add 1 × 80
                                    // × 50 / 100 = 40 to money.
                                    money = money + (Convert.ToDecimal(item.Sales) * Convert.ToDecimal(payType.Money) * dic.Value / 100);
                                }
                            }
                        }
                    }

                }

                // Codes and names keep their trailing commas, for example "010,030,".
                performancePsesult.支付方式编号 = strbPayType;
                performancePsesult.支付方式名称 = strPayTypeName;
                performancePsesult.服务类别业绩 = money.ToString("0.00");
                #endregion
                performanceResultList.Add(performancePsesult);
            }
            #endregion
            return performanceResultList;
        }
        #endregion
    }
}
