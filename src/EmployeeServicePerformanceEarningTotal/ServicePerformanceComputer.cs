/*
 * Computes employees' service performance for a shop over a date range, then turns the stored
 * performance rows into commissions. Compute works through three sources: consumption tickets,
 * service-matter tickets and arrears repayments. It pairs each ticket code with every service
 * performance category, lets helper computers split the amount first by category and then by job
 * position, and saves all rows in one SaveResult call. ComputeEarning reads performance rows back
 * through the same ServicePerformanceControl, picks a commission rule for each row and writes the
 * results with SaveEarningResult. ComputeSubsection and ComputeOne are the two rule engines it
 * calls: tiered rates on an employee total, and a per-row rate from the category royalty table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.DAL;
using XManager.Common;
using XManager.Model;
namespace XManager.Logic.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 服务业绩计算器
    /// </summary>
    public class ServicePerformanceComputer
    {
        #region ---定义属性和字段
        /// <summary>
        /// Holds the ticket codes Compute is working through. It is filled first with consumption
        /// codes and then overwritten with service-matter codes, so after Compute it holds the
        /// second list.
        /// </summary>
        private IList _validConsumpionList = null;
        /// <summary>
        /// Ticket codes of arrears repayments; Compute treats null as having no repayments.
        /// </summary>
        private IList _validConsumpionListUnit = null;
        /// <summary>
        /// The date range and employee code filter the ticket queries in Compute. The date range
        /// also bounds the appointment counts read in ComputeSubsection, so both calculations use
        /// the period given to the constructor, and the shop code scopes every lookup.
        /// </summary>
        private string _startDate = "";
        private string _endDate = "";
        private string _employeeCode = "";
        private string _shopCode = "";
        /// <summary>
        /// Used only to list arrears-repayment ticket codes.
        /// </summary>
        SalePerformanceControl salarr = new SalePerformanceControl();
        /// <summary>
        /// Shared data access for ticket lists, performance rows, unit and goods lookups, tier
        /// totals and saving; every public method that does real work goes through it.
        /// </summary>
        ServicePerformanceControl service = new ServicePerformanceControl();
        /// <summary>
        /// 员工服务业绩统计器构造方法
        /// </summary>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">截止时间</param>
        /// <param name="employeeCode">员工编号</param>
        public ServicePerformanceComputer(string startDate, string endDate, string employeeCode, string shopCode)
        {
            _startDate = startDate;
            _endDate = endDate;
            _employeeCode = employeeCode;
            _shopCode = shopCode;
        }
        #endregion
        /// <summary>
        /// Builds all performance rows in memory and saves them once at the end, so an exception in
        /// any pass leaves nothing saved.
        /// </summary>
        public void Compute()
        {
            _validConsumpionList = service.GetConsumptionCode(_startDate, _endDate, _employeeCode);
            // The category list is loaded once and reused by all three passes. Each ticket is
            // loaded again for every category, so the work grows as tickets times categories.
            IList<ServicePerformance> ssa = service.GetServicePerformance();
            ServicePerformanceComputer_Unit unitComputer = new ServicePerformanceComputer_Unit();
            ServicePerformanceComputer_TimesCardAndBox timesCardComputer = new ServicePerformanceComputer_TimesCardAndBox();
            IList<XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult> scl = new List<XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult>();
            foreach (object qca in _validConsumpionList)
            {
                foreach (ServicePerformance model in ssa)
                {
                    FullyConsumptionTicket _consumptionTikcet = new FullyConsumptionTicket(qca.ToString(), _shopCode).LoadConsumptionFully(model.Code);
                    Dictionary<string, decimal> ddate = new Dictionary<string, decimal>();
                    // Unitpay holds semicolon-separated "key,value" pairs, and empty entries are
                    // skipped; for example "A,10;B,2.5;" gives A → 10 and B → 2.5. A non-empty
                    // entry without a comma makes IndexOf return -1 and Substring throw, and a
                    // repeated key makes Dictionary.Add throw.
                    if (model.Unitpay != "")
                    {
                        string[] str = model.Unitpay.Split(';');
                        for (int i = 0; i < str.Length; i++)
                        {
                            if (str[i] != "")
                            {
                                ddate.Add(str[i].Substring(0, str[i].IndexOf(",")), Convert.ToDecimal(str[i].Substring(str[i].IndexOf(",") + 1)));
                            }
                        }
                    }
                    // The amount is split by category first and then by job position. Rows are
                    // kept only when both steps return at least one result.
                    IList<XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult> dasd = unitComputer.分类业绩计算(model, _consumptionTikcet, ddate);
                    if (dasd.Count != 0)
                    {
                        IList<XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult> jwe = unitComputer.职位运算(dasd, model.Code, _shopCode);
                        if (jwe.Count != 0)
                        {
                            foreach (XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult staa in jwe)
                            {
                                scl.Add(staa);
                            }
                        }
                    }
                }
            }
            // Second pass, over service-matter tickets, reusing the same field and category list.
            _validConsumpionList = service.GetServiceCode(_startDate, _endDate, _employeeCode);
            foreach (object qca in _validConsumpionList)
            {
                foreach (ServicePerformance model in ssa)
                {
                    FullyServiceMatterTicket _consumptionTikcet = new FullyServiceMatterTicket(qca.ToString()).LoadServiceMatterFully(model.Code, _shopCode);
                    IList<XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult> result = timesCardComputer.分类业绩计算器(model, _consumptionTikcet);
                    if (result != null && result.Count != 0)
                    {
                        // The position step's return value is not read; the list passed to it is
                        // the one added to the output.
                        timesCardComputer.职位业绩计算器(result, _shopCode, model.Code);
                        if (result.Count != 0)
                        {
                            foreach (XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult staa in result)
                            {
                                scl.Add(staa);
                            }
                        }
                    }
                }
            }
            SalePerformanceComputer_Goods ss = new SalePerformanceComputer_Goods();

            // Third pass, over arrears repayments, listed through the sale-side control with an
            // empty fourth argument and the shop code.
            _validConsumpionListUnit = salarr.GetConsumptionCodeArrearsUnit(_startDate, _endDate, _employeeCode,"", _shopCode);
            if (_validConsumpionListUnit != null)
            {
                foreach (object qca in _validConsumpionListUnit)
                {
                    foreach (ServicePerformance model in ssa)
                    {
                        FullyConsumptionTicket _consumptionTikcet = new FullyConsumptionTicket(qca.ToString(), _shopCode).LoadServiceArrearsUnitConsumptionFully(model.Code);
                        // A repayment ticket is used only when it has both consumption lines and
                        // royalty lines for this category.
                        if (_consumptionTikcet.ConsumptionList.Count > 0 && _consumptionTikcet.RoyaltyList.Count > 0)
                        {
                            // Both repayment steps are called with the "项目" kind.
                            IList<XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult> result = ss.服务还欠款分类业绩计算(model, _consumptionTikcet, "项目");
                            if (result != null && result.Count > 0)
                            {
                                IList<XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult> asd = ss.服务还欠款职位运算(result, "项目", _shopCode, model.Code);
                                foreach (XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult staa in asd)
                                {
                                    scl.Add(staa);
                                }
                            }
                        }
                    }
                }
            }
            // All three passes are saved together, even when the list is empty.
            service.SaveResult(scl);
        }

        /// <summary>
        /// For each stored performance row, chooses a commission rule and builds one EarningResult.
        /// Rows whose ticket starts with "qk" share a recorded royalty, and the other rows use the
        /// configured rule, or a per-row calculation when no rule exists. Results are saved only if
        /// at least one row produced one.
        /// </summary>
        public void ComputeEarning()
        {
            // Because of the `as` cast, a null result or any result that is not a
            // List<PerformanceResult> makes this method do nothing.
            List<XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult> performanceList = service.GetPerforMance() as List<XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult>;
            if (performanceList != null)
            {
                //员工服务提成结果集
                IList<XManager.Model.EmployeeServicePerformanceEarningTotal.EarningResult> earningList = new List<XManager.Model.EmployeeServicePerformanceEarningTotal.EarningResult>();
                foreach (XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult item in performanceList)
                {
                    //根据类别名称,职位名称查询对应的提成规则
                    XManager.Model.EmployeeServiceRoyaltySetInfo employeeRoyaltySet = new EmployeeServiceRoyaltySetControl().GetEmployeeServiceRoyaltySetJobCode(_shopCode, item.类别编号, item.职位编号, "服务");
                    XManager.Model.EmployeeServicePerformanceEarningTotal.EarningResult earningResult = new XManager.Model.EmployeeServicePerformanceEarningTotal.EarningResult();
                    earningResult.类别编号 = item.类别编号;
                    earningResult.类别名称 = item.类别名称;
                    earningResult.消费单号 = item.消费单号;
                    earningResult.项目编号 = item.项目编号;
                    earningResult.服务员工编号 = item.服务员工编号;
                    earningResult.服务员工名称 = item.服务员工名称;
                    earningResult.点排轮排 = item.点排轮排;
                    earningResult.职位编号 = item.职位编号;
                    earningResult.职位名称 = item.职位名称;
                    earningResult.服务辨认值 = item.服务辨认值;
                    // The earning row's performance amount is the position share, not the category
                    // amount.
                    earningResult.业绩额 = item.职位业绩额;
                    // This default of "0" is overwritten by each branch that computes a
                    // commission.
                    earningResult.提成额 = "0";
                    // Ticket codes starting with "qk" take the recorded-royalty path; Substring(0,
                    // 2) needs at least two characters or it throws.
                    if (item.消费单号.Substring(0, 2) == "qk")
                    {
                        // Sums the category amounts of every row with the same category, ticket
                        // and employee, this row included, so all of them share one denominator.
                        decimal totalRoyalty = performanceList.FindAll(t => t.类别编号 == item.类别编号 && t.消费单号 == item.消费单号 && t.服务员工编号 == item.服务员工编号).Sum(t => decimal.Parse(t.服务类别业绩));
                        XManager.Model.ConsumptionRoyalty consump = new ConsumptionInfoControl().LoadRoyalty(item.消费单号, item.服务员工编号, _shopCode);
                        earningResult.提成方式 = "单个";
                        // The recorded royalty is shared by each row's part of the total. For
                        // example, a royalty of 100, a row of 30 and a total of 120 give 100 × 30
                        // / 120 = 25.0, rounded to one decimal through double. A zero total or a
                        // missing royalty row gives "0".
                        earningResult.提成额 = consump == null || totalRoyalty == 0 ? "0" : Convert.ToString(Math.Round(Convert.ToDouble(consump.MoneyOfRoyalty * decimal.Parse(item.服务类别业绩) / totalRoyalty), 1));
                        earningList.Add(earningResult);
                    }
                    else
                    {
                        // isUnit records whether the item code is found as a unit; otherwise the
                        // split-rule branches below treat it as a box item.
                        bool isUnit = false;
                        XManager.Model.UnitInfo unit = service.GetUnitInfo(item.项目编号, _shopCode);
                        if (unit != null)
                        {
                            isUnit = true;
                        }
                        XManager.Model.GoodsInfo goods = service.GetGoodsInfo(item.项目编号, _shopCode);
                        //提成设定为空值的情况

                        if (employeeRoyaltySet == null)
                        {
                            // With no rule configured, the row falls back to the per-row
                            // calculation and is labelled "单个".
                            decimal resule = ComputeOne(item, unit, goods);
                            earningResult.提成方式 = "单个";
                            earningResult.提成额 = resule.ToString("0.00");
                            earningList.Add(earningResult);
                        }
                        else
                            //按单个提成时：每个疗程详情都单独计算提成
                            if (employeeRoyaltySet.RoyaltyTypeName == "单个")
                            {
                                decimal resule = ComputeOne(item, unit, goods);
                                earningResult.提成方式 = "单个";
                                earningResult.提成额 = resule.ToString("0.00");
                                earningList.Add(earningResult);
                            }
                            else if (employeeRoyaltySet.RoyaltyTypeName == "分段")
                            { //按分段提成时：每个疗程详情都按照员工总体的业绩计算提成比例（员工服务总提成额/员工总体的提成额 从而得出     详情的提成占总体的比例），单独计算基础提成（详情的员工绩效*提成比例）； 
                                // Tiered rule: the commission is worked out on the employee's
                                // whole total in this category, and its rate is applied to this
                                // row. For example, a total of 1000 whose tiered commission is 80
                                // gives a rate of 0.08, so a row of 200 gets 16.00. A zero total
                                // gives "0" instead of dividing by zero.
                                decimal total = service.GetPerformance(item.服务员工编号, item.类别编号);
                                if (total == 0)
                                {
                                    earningResult.提成方式 = "分段";
                                    earningResult.提成额 = "0";
                                    earningList.Add(earningResult);
                                }
                                else
                                {
                                    decimal result = ComputeSubsection(total, "分段提成", employeeRoyaltySet, item.服务员工编号);
                                    earningResult.提成方式 = "分段";
                                    earningResult.提成额 = (Convert.ToDecimal(item.职位业绩额) * (result / total)).ToString("0.00");
                                    earningList.Add(earningResult);
                                }
                            }
                            else if (employeeRoyaltySet.RoyaltyTypeName == "分段累加")
                            {//按分段累加提成时：每个疗程详情都按照员工总体的业绩计算提成比例（员工服务总提成额/员工总体的提成额 从而得出     详情的提成占总体的比例），单独计算基础提成（详情的员工绩效*提成比例）
                                // Same shape as the tier branch, but ComputeSubsection receives
                                // "分段累加" and takes its cumulative branch; the row still gets its
                                // proportional share of the commission on the total.
                                decimal total = service.GetPerformance(item.服务员工编号, item.类别编号);
                                if (total == 0)
                                {
                                    earningResult.提成方式 = "分段累加";
                                    earningResult.提成额 = "0";
                                    earningList.Add(earningResult);
                                }
                                else
                                {
                                    decimal result = ComputeSubsection(total, "分段累加", employeeRoyaltySet, item.服务员工编号);
                                    earningResult.提成方式 = "分段累加";
                                    earningResult.提成额 = (Convert.ToDecimal(item.职位业绩额) * (result / total)).ToString("0.00");
                                    earningList.Add(earningResult);
                                }
                            }
                            else if (employeeRoyaltySet.RoyaltyTypeName == "多数分段少数单个")
                            {
                                // Mostly-tiered rule: configured special items are paid per row
                                // and all other items go through tiers. Which special list is
                                // checked depends on isUnit.
                                if (isUnit == true)
                                {
                                    // Contains tests the raw SpecialUnit text, so membership is a
                                    // substring match on the stored string, not a comparison entry
                                    // by entry.
                                    if (employeeRoyaltySet.SpecialUnit.Contains(item.项目编号))
                                    {
                                        decimal result = ComputeOne(item, unit, goods);
                                        earningResult.提成方式 = "单个";
                                        earningResult.提成额 = result.ToString("0.00");
                                        earningList.Add(earningResult);
                                    }
                                    else
                                    {
                                        // The special box and unit settings are joined and split
                                        // on ';'. Each non-empty entry contributes the text before
                                        // its first '-', quoted; for example "B1-2;" plus "U1-3;"
                                        // gives "'B1','U1'". An entry without '-' makes Substring
                                        // throw, and with no entries the list becomes "''" so the
                                        // query still receives a value.
                                        string[] specialBoxProject = (employeeRoyaltySet.SpecialBox + employeeRoyaltySet.SpecialUnit).Split(';');
                                        string code = "";
                                        for (int i = 0; i < specialBoxProject.Length; i++)
                                        {
                                            if (specialBoxProject[i] != "")
                                            {
                                                code += "'" + specialBoxProject[i].Substring(0, specialBoxProject[i].IndexOf('-')) + "',";
                                            }
                                        }
                                        if (code == "")
                                        {
                                            code = "''";
                                        }
                                        code = code.TrimEnd(',');
                                        // This total comes from GetPerformanceMoney with the code
                                        // list rather than from GetPerformance, so it can differ
                                        // from the total used by the plain tier branches.
                                        decimal total = service.GetPerformanceMoney(item.服务员工编号, item.类别编号, code);
                                        if (total == 0)
                                        {
                                            // Tiered rows in this branch are labelled "分段" even
                                            // though the rule name differs.
                                            earningResult.提成方式 = "分段";
                                            earningResult.提成额 = "0";
                                            earningList.Add(earningResult);
                                        }
                                        else
                                        {
                                            decimal result = ComputeSubsection(total, "分段提成", employeeRoyaltySet, item.服务员工编号);
                                            earningResult.提成方式 = "分段";
                                            earningResult.提成额 = (Convert.ToDecimal(item.职位业绩额) * (result / total)).ToString("0.00");
                                            earningList.Add(earningResult);
                                        }
                                    }
                                }
                                else
                                {
                                    // For non-unit items, the special list checked is SpecialBox.
                                    if (employeeRoyaltySet.SpecialBox.Contains(item.项目编号))
                                    {
                                        decimal result = ComputeOne(item, unit, goods);
                                        earningResult.提成方式 = "单个";
                                        earningResult.提成额 = result.ToString("0.00");
                                        earningList.Add(earningResult);
                                    }
                                    else
                                    {
                                        string[] specialBoxProject = (employeeRoyaltySet.SpecialBox + employeeRoyaltySet.SpecialUnit).Split(';');
                                        string code = "";
                                        for (int i = 0; i < specialBoxProject.Length; i++)
                                        {
                                            if (specialBoxProject[i] != "")
                                            {
                                                code += "'" + specialBoxProject[i].Substring(0, specialBoxProject[i].IndexOf('-')) + "',";
                                            }
                                        }
                                        if (code == "")
                                        {
                                            code = "''";
                                        }
                                        code = code.TrimEnd(',');
                                        decimal total = service.GetPerformanceMoney(item.服务员工编号, item.类别编号, code);
                                        if (total == 0)
                                        {
                                            earningResult.提成方式 = "分段";
                                            earningResult.提成额 = "0";
                                            earningList.Add(earningResult);
                                        }
                                        else
                                        {
                                            decimal result = ComputeSubsection(total, "分段提成", employeeRoyaltySet, item.服务员工编号);
                                            earningResult.提成方式 = "分段";
                                            earningResult.提成额 = (Convert.ToDecimal(item.职位业绩额) * (result / total)).ToString("0.00");
                                            earningList.Add(earningResult);
                                        }
                                    }
                                }
                            }
                            else if (employeeRoyaltySet.RoyaltyTypeName == "多数单个少数分段")
                            {
                                if (isUnit == true)
                                {
                                    // Mostly-per-row rule, the reverse of the branch above: items
                                    // not in the special list are paid per row and special items
                                    // are tiered.
                                    if (!employeeRoyaltySet.SpecialUnit.Contains(item.项目编号))
                                    {
                                        decimal result = ComputeOne(item, unit, goods);
                                        earningResult.提成方式 = "单个";
                                        earningResult.提成额 = result.ToString("0.00");
                                        earningList.Add(earningResult);
                                    }
                                    else
                                    {
                                        string[] specialBoxProject = (employeeRoyaltySet.SpecialBox + employeeRoyaltySet.SpecialUnit).Split(';');
                                        string code = "";
                                        for (int i = 0; i < specialBoxProject.Length; i++)
                                        {
                                            if (specialBoxProject[i] != "")
                                            {
                                                code += "'" + specialBoxProject[i].Substring(0, specialBoxProject[i].IndexOf('-')) + "',";
                                            }
                                        }
                                        if (code == "")
                                        {
                                            code = "''";
                                        }
                                        code = code.TrimEnd(',');
                                        // This total uses GetPerformanceMoneyNotspUnit with the
                                        // same joined code list.
                                        decimal total = service.GetPerformanceMoneyNotspUnit(item.服务员工编号, item.类别编号, code);
                                        if (total == 0)
                                        {
                                            earningResult.提成方式 = "分段";
                                            earningResult.提成额 = "0";
                                            earningList.Add(earningResult);
                                        }
                                        else
                                        {
                                            decimal result = ComputeSubsection(total, "分段提成", employeeRoyaltySet, item.服务员工编号);
                                            earningResult.提成方式 = "分段";
                                            earningResult.提成额 = (Convert.ToDecimal(item.职位业绩额) * (result / total)).ToString("0.00");
                                            earningList.Add(earningResult);
                                        }
                                    }
                                }
                                else
                                {
                                    // Box items mirror the unit case, checked against SpecialBox.
                                    if (!employeeRoyaltySet.SpecialBox.Contains(item.项目编号))
                                    {
                                        decimal result = ComputeOne(item, unit, goods);
                                        earningResult.提成方式 = "单个";
                                        earningResult.提成额 = result.ToString("0.00");
                                        earningList.Add(earningResult);
                                    }
                                    else
                                    {
                                        string[] specialBoxProject = (employeeRoyaltySet.SpecialBox + employeeRoyaltySet.SpecialUnit).Split(';');
                                        string code = "";
                                        for (int i = 0; i < specialBoxProject.Length; i++)
                                        {
                                            if (specialBoxProject[i] != "")
                                            {
                                                code += "'" + specialBoxProject[i].Substring(0, specialBoxProject[i].IndexOf('-')) + "',";
                                            }
                                        }
                                        if (code == "")
                                        {
                                            code = "''";
                                        }
                                        code = code.TrimEnd(',');
                                        decimal total = service.GetPerformanceMoneyNotspUnit(item.服务员工编号, item.类别编号, code);
                                        if (total == 0)
                                        {
                                            earningResult.提成方式 = "分段";
                                            earningResult.提成额 = "0";
                                            earningList.Add(earningResult);
                                        }
                                        else
                                        {
                                            decimal result = ComputeSubsection(total, "分段提成", employeeRoyaltySet, item.服务员工编号);
                                            earningResult.提成方式 = "分段";
                                            earningResult.提成额 = (Convert.ToDecimal(item.职位业绩额) * (result / total)).ToString("0.00");
                                            earningList.Add(earningResult);
                                        }
                                    }
                                }
                            }
                    }
                }
                // Nothing is saved when no row produced a result.
                if (earningList.Count != 0)
                {
                    //保存到  提成计算器 的提成结果集中
                    service.SaveEarningResult(earningList);
                }
            }
        }

        /// <summary>
        /// 计算员工所占的分段提成
        /// </summary>
        /// <param name="money">业绩金额</param>
        /// <param name="type">提成类型</param>
        /// <param name="set">提成设定对象</param>
        /// <param name="employeeCode">员工编号</param>
        /// <returns></returns>
        public decimal ComputeSubsection(decimal money, string type, EmployeeServiceRoyaltySetInfo set, string employeeCode)
        {
            // Only "分段提成" takes the flat tier branch; any other type string, "分段累加" included,
            // takes the cumulative branch.
            if (type == "分段提成")
            {
                decimal proportion = 0;//提成比例
                string result = "";
                // Starts from the default tier string, which the appointment thresholds below may
                // replace.
                result = set.RoyaltyRatio;
                decimal pointOrTurn = 0;
                decimal pointOrTurn2 = 0;
                // When PointRatioOrNum is true, the raw count for type "1" is used. Otherwise the
                // "1" count becomes a percentage of the "1" and "0" counts together; for example 6
                // and 4 give 60. If both counts are zero, the decimal division throws
                // DivideByZeroException.
                if (set.PointRatioOrNum == true)
                {
                    //获取员工钟点为点钟家数
                    pointOrTurn = (decimal)service.GetEmployeeTurnOrAppointNum(employeeCode, _startDate, _endDate, "1");
                }
                else
                {
                    //获取员工钟点为点钟家数
                    pointOrTurn = (decimal)service.GetEmployeeTurnOrAppointNum(employeeCode, _startDate, _endDate, "1");
                    //获取员工钟点为钟点家数
                    pointOrTurn2 = (decimal)service.GetEmployeeTurnOrAppointNum(employeeCode, _startDate, _endDate, "0");
                    //钟点比例
                    pointOrTurn = pointOrTurn / (pointOrTurn + pointOrTurn2) * 100;
                }
                //获取提成比率         
                if (set.PointRoyaltyRatio1 != "" && pointOrTurn > Convert.ToDecimal(set.PointRoyaltyRatio1))
                {
                    result = set.PointRoyaltyRatioValue1;
                }
                // Thresholds are checked in the order 1, 2, 3, and each one exceeded replaces the
                // tier string, so the last exceeded threshold wins. For example, a measure of 60
                // against 30, 50 and 70 selects PointRoyaltyRatioValue2. An empty threshold is
                // skipped, and a non-numeric one makes Convert.ToDecimal throw.
                if (set.PointRoyaltyRatio2 != "" && pointOrTurn > Convert.ToDecimal(set.PointRoyaltyRatio2))
                {
                    result = set.PointRoyaltyRatioValue2;
                }
                if (set.PointRoyaltyRatio3 != "" && pointOrTurn > Convert.ToDecimal(set.PointRoyaltyRatio3))
                {
                    result = set.PointRoyaltyRatioValue3;
                }
                // A tier string is a list of "lower-upper,percent" entries separated by ';'. Empty
                // entries and the literal "1-," are skipped.
                string[] resultArr = result.Split(';');
                //找到相应的线段
                foreach (string item in resultArr)
                {
                    if (item != "" && item != "1-,")
                    {
                        // Parses the lower bound, upper bound and percent of one entry; a
                        // malformed entry makes Substring or decimal.Parse throw.
                        decimal text = decimal.Parse(item.Substring(0, item.IndexOf('-')));
                        decimal text2 = decimal.Parse(item.Substring(item.IndexOf('-') + 1, item.IndexOf(',') - item.IndexOf('-') - 1));
                        proportion = decimal.Parse(item.Substring(item.IndexOf(',') + 1, item.Length - item.IndexOf(',') - 1));
                        // The first tier whose upper bound reaches the money sets one flat rate
                        // for the whole amount. Past every upper bound, the last tier's rate
                        // remains; for example "1-1000,5;1001-5000,8" with 3000 gives 8 percent,
                        // which is 240.
                        if (money <= text2)
                        {
                            break;
                        }
                    }
                }
                // With no usable tier entry the proportion stays 0, so the result is 0.
                return money * proportion / 100;
            }
            else
            {
                // Cumulative branch: each full band is paid at its own rate, and the remainder at
                // the rate of the band it ends in.
                decimal resultMoney = money;
                decimal totalShare = 0;
                decimal pointOrTurn = 0;
                decimal pointOrTurn2 = 0;
                if (set.PointRatioOrNum == true)
                {
                    //获取员工钟点为点钟家数
                    pointOrTurn = (decimal)service.GetEmployeeTurnOrAppointNum(employeeCode, _startDate, _endDate, "1");
                }
                else
                {
                    //获取员工钟点为点钟家数
                    pointOrTurn = (decimal)service.GetEmployeeTurnOrAppointNum(employeeCode, _startDate, _endDate, "1");
                    //获取员工钟点为钟点家数
                    pointOrTurn2 = (decimal)service.GetEmployeeTurnOrAppointNum(employeeCode, _startDate, _endDate, "0");
                    //钟点比例
                    pointOrTurn = pointOrTurn / (pointOrTurn + pointOrTurn2) * 100;
                }
                string result = "";
                result = set.RoyaltyRatio;
                //获取提成比率         
                if (set.PointRoyaltyRatio1 != "" && pointOrTurn > Convert.ToDecimal(set.PointRoyaltyRatio1))
                {
                    result = set.PointRoyaltyRatioValue1;
                }
                if (set.PointRoyaltyRatio2 != "" && pointOrTurn > Convert.ToDecimal(set.PointRoyaltyRatio2))
                {
                    result = set.PointRoyaltyRatioValue2;
                }
                if (set.PointRoyaltyRatio3 != "" && pointOrTurn > Convert.ToDecimal(set.PointRoyaltyRatio3))
                {
                    result = set.PointRoyaltyRatioValue3;
                }
                string[] resultArr = result.Split(';');
                // i counts only usable entries but is compared with resultArr.Length - 1, which
                // counts every split part. With a trailing ';' that value points at the last
                // usable entry, which then always takes the remainder.
                int i = 0;
                foreach (string item in resultArr)
                {
                    if (item != "" && item != "1-,")
                    {
                        i++;
                        decimal text = decimal.Parse(item.Substring(0, item.IndexOf('-')));
                        decimal text2 = decimal.Parse(item.Substring(item.IndexOf('-') + 1, item.IndexOf(',') - item.IndexOf('-') - 1));
                        decimal proportion = decimal.Parse(item.Substring(item.IndexOf(',') + 1, item.Length - item.IndexOf(',') - 1));
                        // A band is taken in full when the money reaches its upper bound, and its
                        // width is upper - lower + 1. For example, "1-1000,5;1001-5000,8;" with
                        // 3000: the first band adds 1000 × 5% = 50 and leaves 2000, and the second
                        // adds 2000 × 8% = 160, for a total of 210.
                        if (money >= text2 && i != (resultArr.Length - 1))
                        {
                            totalShare += (text2 - text + 1) * proportion / 100;
                            resultMoney -= (text2 - text + 1);
                        }
                        else
                        {
                            totalShare += resultMoney * proportion / 100;
                            break;
                        }
                    }
                }
                // Returns the commission itself, which ComputeEarning divides by the total to get
                // a rate.
                return totalShare;
            }
        }
        /// <summary>
        /// Computes a per-row commission from the first ConsumptionTypeRoyalty row matching shop,
        /// item, job, "服务" and category. The item is read as a unit ("项目") when unit is not null
        /// and as a box ("套盒") otherwise. Fixed, percentage and percentage-after-cost types are
        /// handled; any other type, or no matching row, gives 0, and negative results are raised to
        /// 0.
        /// </summary>
        public decimal ComputeOne(XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult item, XManager.Model.UnitInfo unit, XManager.Model.GoodsInfo goods)
        {
            decimal result = 0m;
            if (unit != null)
            {
                IList<ConsumptionTypeRoyalty> consumptionType = null;
                ConsumptionTypeRoyaltyControl consumptionControl = new ConsumptionTypeRoyaltyControl();
                consumptionType = consumptionControl.Load(_shopCode, "项目", item.项目编号, item.职位编号, "服务", item.类别编号);
                if (consumptionType != null && consumptionType.Count != 0)
                {
                    // Fixed: the appointment or rotation amount is scaled by the position ratio,
                    // whose last character is dropped before parsing. For example, RoyaltyAppoint
                    // 20 with "50%" gives 10.
                    if (consumptionType[0].RoyaltyType == "固定")
                    {
                        if (item.点排轮排 == "点排")
                        {
                            result = consumptionType[0].RoyaltyAppoint * decimal.Parse(item.职位业绩比率.Substring(0, item.职位业绩比率.Length - 1)) / 100;
                        }
                        else
                        {
                            result = consumptionType[0].RoyaltyTurn * decimal.Parse(item.职位业绩比率.Substring(0, item.职位业绩比率.Length - 1)) / 100;
                        }
                    }
                    else if (consumptionType[0].RoyaltyType == "比例")
                    {
                        if (item.点排轮排 == "点排")
                        {
                            // Percentage: the appointment or rotation rate is a percent of the
                            // position amount; for example 15 on 200 gives 30.
                            decimal num = consumptionType[0].RoyaltyAppoint / 100;
                            result = Convert.ToDecimal(item.职位业绩额) * num;
                        }
                        else
                        {
                            decimal num2 = consumptionType[0].RoyaltyTurn / 100;
                            result = Convert.ToDecimal(item.职位业绩额) * num2;
                        }
                    }
                    else if (consumptionType[0].RoyaltyType == "去成本比例")
                    {
                        //单次业绩比例
                        decimal num3 = 0m;
                        // The rate is chosen by appointment versus rotation in the same way, then
                        // applied after the cost share is taken out.
                        if (item.点排轮排 == "点排")
                        {
                            num3 = consumptionType[0].RoyaltyAppoint / 100;
                        }
                        else
                        {
                            num3 = consumptionType[0].RoyaltyTurn / 100;
                        }
                        // The single-use achievement is 0 when no times-card record is found; the
                        // steps that divide by it check that it is positive first.
                        MemberTimesCardItem MemberTimesCard = new TimesCardControl().LoadTimesCardSingleAchievement(item.类别编号, item.消费单号, item.服务辨认值, item.服务员工编号, item.项目编号, _shopCode);
                        decimal singleOperationAchievement = 0;
                        if (MemberTimesCard != null)
                        {
                            singleOperationAchievement = MemberTimesCard.SingleOperationAchievement;
                        }
                        // Tickets starting with "ckxf" measure cost against the single-use
                        // achievement; Substring(0, 4) needs at least four characters or it
                        // throws.
                        if (item.消费单号.Substring(0, 4) == "ckxf")
                        {
                            XManager.Model.UnitInfo model = new XManager.Model.UnitInfo();
                            ConsumptionInfoControl consumInfoService = new ConsumptionInfoControl();
                            UnitInfoControl unitService = new UnitInfoControl();
                            model = unitService.LoadUnitPrice(item.项目编号, _shopCode);
                            if (model != null)
                            {
                                if (model.CostType == "%")
                                {
                                    // Percent cost: amount 200, CostNum 10 and rate 0.3 give (200
                                    // − 20) × 0.3 = 54.
                                    result = (Convert.ToDecimal(item.职位业绩额) - (Convert.ToDecimal(item.职位业绩额) * (model.CostNum / 100))) * num3;
                                }
                                else
                                {
                                    if (model.CostNum == 0)
                                    {
                                        result = Convert.ToDecimal(item.职位业绩额) * num3;
                                    }
                                    else
                                    {
                                        //项目业绩比例 =(每个项目的购卡单价/单次的业绩【次卡消费的单次业绩】)
                                        decimal costMoney = 0;
                                        // Money cost is spread over the single-use achievement;
                                        // for example amount 50, CostNum 20 and single-use 100
                                        // give a cost of 10. Without a positive single-use
                                        // achievement the result stays 0.
                                        if (singleOperationAchievement > 0)
                                        {
                                            costMoney = Convert.ToDecimal(item.职位业绩额) * model.CostNum / singleOperationAchievement;
                                            result = (Convert.ToDecimal(item.职位业绩额) - costMoney) * num3;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other tickets measure cost against the unit price: a percent cost is
                            // turned into money using Price, otherwise CostNum is used as money.
                            decimal tCostNum = 0;
                            XManager.Model.UnitInfo model = new XManager.Model.UnitInfo();
                            ConsumptionInfoControl consumInfoService = new ConsumptionInfoControl();
                            UnitInfoControl unitService = new UnitInfoControl();
                            model = unitService.LoadUnitPrice(item.项目编号, _shopCode);
                            if (model != null)
                            {
                                if (model.CostType == "%")
                                {
                                    tCostNum = model.Price * (model.CostNum / 100);
                                }
                                else
                                {
                                    tCostNum = model.CostNum;
                                }
                            }
                            decimal costMoney = 0;
                            // tCostNum stays 0 when no price record is found, so this check fails
                            // before model.Price is read. For example, Price 100, cost 20 and
                            // amount 50 give a cost share of 10.
                            if (tCostNum > 0 && model.Price > 0)
                            {
                                costMoney = Convert.ToDecimal(item.职位业绩额) * tCostNum / model.Price;
                            }
                            //单个项目提成的时候，项目带出的成本占比
                            if (Convert.ToDecimal(item.职位业绩额) > 0)
                            {
                                // No commission is set when the position amount is zero or
                                // negative.
                                result = (Convert.ToDecimal(item.职位业绩额) - costMoney) * num3;
                            }

                        }
                    }
                }
            }
            else
            {
                IList<ConsumptionTypeRoyalty> consumptionType = null;
                ConsumptionTypeRoyaltyControl consumptionControl = new ConsumptionTypeRoyaltyControl();
                // Box path: the same three royalty types, with cost taken from the goods record
                // loaded below.
                consumptionType = consumptionControl.Load(_shopCode, "套盒", item.项目编号, item.职位编号, "服务", item.类别编号);
                if (consumptionType != null && consumptionType.Count != 0)
                {
                    if (consumptionType[0].RoyaltyType == "固定")
                    {
                        if (item.点排轮排 == "点排")
                        {
                            result = consumptionType[0].RoyaltyAppoint * decimal.Parse(item.职位业绩比率.Substring(0, item.职位业绩比率.Length - 1)) / 100;
                        }
                        else
                        {
                            result = consumptionType[0].RoyaltyTurn * decimal.Parse(item.职位业绩比率.Substring(0, item.职位业绩比率.Length - 1)) / 100;
                        }
                    }
                    else if (consumptionType[0].RoyaltyType == "比例")
                    {
                        if (item.点排轮排 == "点排")
                        {
                            decimal num = consumptionType[0].RoyaltyAppoint / 100;
                            result = Convert.ToDecimal(item.职位业绩额) * num;
                        }
                        else
                        {
                            decimal num2 = consumptionType[0].RoyaltyTurn / 100;
                            result = Convert.ToDecimal(item.职位业绩额) * num2;
                        }
                    }
                    else if (consumptionType[0].RoyaltyType == "去成本比例")
                    {
                        //单次业绩比例
                        decimal num3 = 0m;
                        if (item.点排轮排 == "点排")
                        {
                            num3 = consumptionType[0].RoyaltyAppoint / 100;
                        }
                        else
                        {
                            num3 = consumptionType[0].RoyaltyTurn / 100;
                        }
                        MemberTimesCardItem MemberTimesCard = new TimesCardControl().LoadTimesCardSingleAchievement(item.类别编号, item.消费单号, item.服务辨认值, item.服务员工编号, item.项目编号, _shopCode);
                        decimal singleOperationAchievement = 0;
                        if (MemberTimesCard != null)
                        {
                            singleOperationAchievement = MemberTimesCard.SingleOperationAchievement;
                        }
                        XManager.Model.GoodsInfo model = new XManager.Model.GoodsInfo();
                        ConsumptionInfoControl consumInfoService = new ConsumptionInfoControl();
                        UnitInfoControl unitService = new UnitInfoControl();
                        model = new GoodsControl().Load(item.项目编号, _shopCode);
                        if (model != null)
                        {
                            // A box with no valid-use count measures OneTimesCost against the
                            // single-use achievement, and only when that achievement is positive.
                            if (model.BoxValidTimes <= 0)
                            {
                                if (singleOperationAchievement > 0)
                                {
                                    if (model.OneTimesCost == 0)
                                    {

                                        result = Convert.ToDecimal(item.职位业绩额) * num3;
                                    }
                                    else
                                    {
                                        // For example, single-use 100, OneTimesCost 30, amount 50
                                        // and rate 0.2 give 70 × 50 / 100 × 0.2 = 7.
                                        result = (singleOperationAchievement - model.OneTimesCost) * Convert.ToDecimal(item.职位业绩额) / singleOperationAchievement * num3;
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise the average cost per use is PurchasePrice divided by
                                // BoxValidTimes; it is used unless the box is set to "平均值".
                                decimal ddd = 0;
                                //套盒的平均成本
                                ddd = model.PurchasePrice / (decimal)model.BoxValidTimes;
                                //套盒的平均值时
                                if (model.BoxServiceAchievementType == "平均值")
                                {
                                    //套盒的平均 成本占比
                                    decimal costProportion = 0;
                                    // For "平均值", the cost share is PurchasePrice over Price
                                    // applied to the row amount. For example, purchase 300, price
                                    // 1000 and amount 100 give a cost of 30 and a commission on
                                    // 70. Nothing is set when either price is not positive.
                                    if (model.PurchasePrice > 0 && model.Price > 0)
                                    {
                                        //去成本的计算 = 单个疗程的职位业绩额*(疗程的成本/疗程的售价)=单个疗程成本占的总钱数
                                        costProportion = Convert.ToDecimal(item.职位业绩额) * model.PurchasePrice / model.Price;
                                        result = (Convert.ToDecimal(item.职位业绩额) - costProportion) * num3;
                                    }
                                }
                                else if (singleOperationAchievement > 0)
                                {
                                    // For example, a PurchasePrice of 600 over 10 uses gives 60
                                    // per use; with single-use 100, amount 50 and rate 0.2 that is
                                    // 40 × 50 / 100 × 0.2 = 4.
                                    result = (singleOperationAchievement - ddd) * Convert.ToDecimal(item.职位业绩额) / singleOperationAchievement * num3;
                                }
                            }
                        }
                    }
                }
            }
            result = result < 0 ? 0 : result;
            return result;
        }
        public decimal ComputeOneService(XManager.Model.EmployeeServicePerformanceEarningTotal.PerformanceResult item, string shopCode)
        {
            return new XManager.Model.ConsumptionRoyalty().MoneyOfRoyalty;
        }
    }
}
