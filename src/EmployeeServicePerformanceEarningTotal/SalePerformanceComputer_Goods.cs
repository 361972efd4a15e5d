/*
 * Computes per-category amounts for the lines of one consumption ticket and then splits those
 * amounts among the staff tied to the ticket. The three category methods build one row per
 * consumption line. Each row's amount comes from the line's Sales, the money of each pay type, and
 * a percentage per pay type that is parsed from a rate string on the category settings. The
 * category methods also store the ticket, and the two sales versions also store the settings, in
 * fields that the three staff methods read later. So a category call for a ticket must come before
 * its staff call. The staff methods look up staff through SaleEmployeePerformanceCalculation and
 * EmployeeControl and produce one row per person.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.DAL;
using XManager.Model.EmployeeServicePerformanceEarningTotal;
using XManager.Model;

namespace XManager.Logic.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// The class has no state other than the two fields below, and each category call overwrites
    /// them. The staff methods therefore read whatever the most recent category call stored on this
    /// instance, so calls for different tickets on one instance must not be interleaved.
    /// </summary>
    public class SalePerformanceComputer_Goods
    {
        /// <summary>
        /// Holds the settings passed to the last 分类业绩计算 or 还欠款分类业绩计算 call. 职位运算 and 还欠款职位运算 read
        /// its Code for the employee lookup, so calling either before a category call dereferences
        /// a null field and throws.
        /// </summary>
        private XManager.Model.PerformanceCalculation _salePerformance;
        /// <summary>
        /// Holds the ticket stored by any of the three category methods. Each staff method walks
        /// its RoyaltyList to gather employee codes, so the staff call and the category call must
        /// be for the same ticket.
        /// </summary>
        private FullyConsumptionTicket _fullyConsumption;
        /// <summary>
        /// Turns each sales category row into one row per staff member. For each row it gathers
        /// employee codes from the stored ticket, looks up their entries under "销售" and the stored
        /// category Code, and credits each person 销售类别业绩 × 提成额 / 100. The rate is used in full, or
        /// divided by the number of people when the first entry's 是否平分 is "平分". The input rows are
        /// used as scratch records: after the call, each holds the name, job, rate and share of the
        /// last person processed for it.
        /// </summary>
        public IList<SalePerformanceResult> 职位运算(IList<SalePerformanceResult> performanceResultListForTicket, string SelaType, string ShopCode)
        {
            IList<SalePerformanceResult> salePerformanceResultList = new List<SalePerformanceResult>();

            // Rows are handled one at a time, and a row with no staff is simply skipped. Only the
            // "无业绩" return below stops the whole loop early.
            foreach (var performanceResultListForTickets in performanceResultListForTicket)
            {
                // The list is rebuilt for every row. Nothing here removes duplicates, so an
                // employee who appears twice in RoyaltyList is passed to the lookup twice.
                List<string> EmployeeCode = new List<string>();
                // Every royalty entry of the ticket is visited for each row, so the work grows as
                // rows × entries.
                foreach (var fullyConsumption in this._fullyConsumption.RoyaltyList)
                {

                    // When the goods code starts with "ck", every royalty entry's employee is
                    // taken, whatever its goods code or order. Any other code takes only the
                    // entries that match on both fields. Substring(0, 2) throws
                    // ArgumentOutOfRangeException if 商品编号 has fewer than two characters. The check
                    // runs inside the loop, so an empty RoyaltyList never reaches it.
                    if (performanceResultListForTickets.商品编号.Substring(0, 2) == "ck")
                    {
                        EmployeeCode.Add(fullyConsumption.EmployeeCode);
                    }
                    else
                    {
                        // Both the goods code and ConsumptionOrder must equal the row's values. An
                        // entry for the same goods under a different 服务辨认值 is therefore left out
                        // of this row.
                        if (performanceResultListForTickets.商品编号 == fullyConsumption.ConsumeGoodsCode
                                && performanceResultListForTickets.服务辨认值 == fullyConsumption.ConsumptionOrder)
                        {
                            EmployeeCode.Add(fullyConsumption.EmployeeCode);
                        }

                    }

                }
                // A row with no matching royalty entry produces no output at all. It is not passed
                // through with empty staff fields.
                if (EmployeeCode.Count == 0)
                {
                    continue;
                }
                // A new lookup object is created for each row and filtered by ShopCode, the
                // literal "销售" and the Code stored by the last category call. The order of the
                // list it returns matters: only its first entry is tested for "无业绩" and 是否平分, and
                // output rows follow that order.
                IList<EmployeeResult> EmployeeResultList = new SaleEmployeePerformanceCalculation().SearchEmployeeType(EmployeeCode, ShopCode, "销售", _salePerformance.Code);
                // An empty lookup result skips the row, just as an empty code list does.
                if (EmployeeResultList.Count == 0)
                {
                    continue;
                }

                // i advances once per pass of whichever foreach runs below, so
                // EmployeeResultList[i] is always the same entry as employeeResult. It restarts at
                // zero for every input row.
                int i = 0;
                // Only the first entry is checked. If its 员工编号 is the literal "无业绩", the method
                // returns the rows built so far at once, and no later input row is processed. The
                // continue statements above, by contrast, skip only the current row.
                if (EmployeeResultList[i].员工编号 == "无业绩")
                {
                    return salePerformanceResultList;
                }
                // The first entry's 是否平分 decides the mode for everyone on the row. Any value other
                // than "平分", including an empty one, gives each person their full 提成额. "平分" runs
                // the branch below, where each rate is divided by the head count.
                if (EmployeeResultList[i].是否平分 != "平分")
                {

                    foreach (var employeeResult in EmployeeResultList)
                    {
                        // A new output object is made for each person. The input row, however, is
                        // shared across persons, so the fields written to it next carry over from
                        // one person to the next.
                        SalePerformanceResult salePerformanceResult = new SalePerformanceResult();
                        // If Load returns null, the name and job fields on the input row are left
                        // unchanged. The output then shows the previous person's name and job, or
                        // the row's own values for the first person.
                        EmployeeInfo employeeInfo = new EmployeeControl().Load(EmployeeResultList[i].员工编号);
                        if (employeeInfo != null)
                        {
                            performanceResultListForTickets.销售员工名称 = employeeInfo.Name;
                            performanceResultListForTickets.职位编号 = employeeInfo.JobCode;
                            performanceResultListForTickets.职位名称 = employeeInfo.JobName;
                        }
                        // The rate text is the raw 提成额 with "%" appended, so "15" shows as "15%"
                        // and an empty 提成额 shows as "%".
                        performanceResultListForTickets.职位业绩比率 = EmployeeResultList[i].提成额 + "%";


                        // Only the exact strings "" and "0" take the zero path. Text such as "0.0"
                        // or "0.00" goes through the multiplication below instead.
                        if (EmployeeResultList[i].提成额 == "" || EmployeeResultList[i].提成额 == "0")
                        {
                            performanceResultListForTickets.职位业绩额 = "0.00";
                        }
                        else
                        {
                            // Worked example: 销售类别业绩 "200.00" with 提成额 "15" gives 200.00 × 15 /
                            // 100 = 30. The unformatted decimal text is stored here, and it is
                            // rounded to two places when copied to the output below. Both strings
                            // must parse as decimals under the current culture, or
                            // Convert.ToDecimal throws FormatException.
                            performanceResultListForTickets.职位业绩额 = (Convert.ToDecimal(performanceResultListForTickets.销售类别业绩) * Convert.ToDecimal(EmployeeResultList[i].提成额) / 100).ToString();
                        }


                        // The category, ticket, payment, goods and line fields are copied straight
                        // from the input row, so every person on a row shares them. Only the
                        // staff, job, rate and share fields differ between persons.
                        salePerformanceResult.类别编号 = performanceResultListForTickets.类别编号;
                        salePerformanceResult.类别名称 = performanceResultListForTickets.类别名称;
                        salePerformanceResult.消费单号 = performanceResultListForTickets.消费单号;
                        salePerformanceResult.支付方式编号 = performanceResultListForTickets.支付方式编号;
                        salePerformanceResult.支付方式名称 = performanceResultListForTickets.支付方式名称;
                        salePerformanceResult.销售类别业绩 = performanceResultListForTickets.销售类别业绩;
                        salePerformanceResult.商品编号 = performanceResultListForTickets.商品编号;
                        salePerformanceResult.服务辨认值 = performanceResultListForTickets.服务辨认值;
                        // The employee code comes from the lookup entry, not from EmployeeInfo, so
                        // it is filled in even when Load returned null.
                        salePerformanceResult.销售员工编号 = EmployeeResultList[i].员工编号;
                        salePerformanceResult.销售员工名称 = performanceResultListForTickets.销售员工名称;
                        salePerformanceResult.职位编号 = performanceResultListForTickets.职位编号;
                        salePerformanceResult.职位名称 = performanceResultListForTickets.职位名称;
                        salePerformanceResult.职位业绩比率 = performanceResultListForTickets.职位业绩比率;
                        // Parsing the share and formatting it with "0.00" rounds it to two
                        // decimals, so 12.3456 becomes "12.35". A share that does not parse as a
                        // decimal would throw here, but both paths above write numeric text.
                        salePerformanceResult.职位业绩额 = decimal.Parse(performanceResultListForTickets.职位业绩额).ToString("0.00");
                        // 销售类型 is the caller's SelaType argument, copied unchanged onto every
                        // output row.
                        salePerformanceResult.销售类型 = SelaType;
                        salePerformanceResult.日期 = performanceResultListForTickets.日期;
                        salePerformanceResult.数量 = performanceResultListForTickets.数量;
                        salePerformanceResult.消费内容 = performanceResultListForTickets.消费内容;
                        salePerformanceResult.成交价 = performanceResultListForTickets.成交价;
                        // When the zero path ran, the formatted share is replaced by the row's
                        // whole 销售类别业绩. A person with an empty or "0" rate is therefore credited
                        // the full category amount, not zero. The test compares the text against
                        // "0.00" exactly.
                        if (performanceResultListForTickets.职位业绩额 == "0.00")
                        {
                            salePerformanceResult.职位业绩额 = performanceResultListForTickets.销售类别业绩;
                        }

                        // Output order is input row order, then lookup order within each row.
                        salePerformanceResultList.Add(salePerformanceResult);
                        i++;
                    }
                }
                else
                {
                    // These are the same steps as the branch above. Only the rate text and the
                    // share change: each is based on the person's 提成额 divided by
                    // EmployeeResultList.Count. That count is at least one here, because empty
                    // lists were skipped earlier.
                    foreach (var employeeResult in EmployeeResultList)
                    {
                        SalePerformanceResult salePerformanceResult = new SalePerformanceResult();
                        EmployeeInfo employeeInfo = new EmployeeControl().Load(EmployeeResultList[i].员工编号);
                        if (employeeInfo != null)
                        {
                            performanceResultListForTickets.销售员工名称 = employeeInfo.Name;
                            performanceResultListForTickets.职位编号 = employeeInfo.JobCode;
                            performanceResultListForTickets.职位名称 = employeeInfo.JobName;
                        }
                        // In split mode each person's own 提成额 is divided by the number of staff on
                        // the row; the rates are not pooled. For example, rates of 30 and 20
                        // across two staff become "15.00%" and "10.00%". An empty 提成额 is read as 0
                        // here, so it reaches the zero branch below.
                        performanceResultListForTickets.职位业绩比率 = (decimal.Parse(EmployeeResultList[i].提成额 == "" ? "0" : EmployeeResultList[i].提成额) / EmployeeResultList.Count).ToString("0.00") + "%";


                        // This zero test looks at the undivided 提成额 text, so the choice of path
                        // does not depend on the head count.
                        if (EmployeeResultList[i].提成额 == "" || EmployeeResultList[i].提成额 == "0")
                        {
                            performanceResultListForTickets.职位业绩额 = "0.00";
                        }
                        else
                        {
                            // Worked example: 销售类别业绩 "300.00", three entries and 提成额 "18" give 18
                            // / 3 = 6, then 300.00 × 6 / 100 = 18, which is formatted as "18.00"
                            // below. decimal.Parse throws FormatException for non-numeric text
                            // before Convert.ToDecimal is reached.
                            performanceResultListForTickets.职位业绩额 = (Convert.ToDecimal(performanceResultListForTickets.销售类别业绩) * Convert.ToDecimal(decimal.Parse(EmployeeResultList[i].提成额) / EmployeeResultList.Count) / 100).ToString();
                        }


                        salePerformanceResult.类别编号 = performanceResultListForTickets.类别编号;
                        salePerformanceResult.类别名称 = performanceResultListForTickets.类别名称;
                        salePerformanceResult.消费单号 = performanceResultListForTickets.消费单号;
                        salePerformanceResult.支付方式编号 = performanceResultListForTickets.支付方式编号;
                        salePerformanceResult.支付方式名称 = performanceResultListForTickets.支付方式名称;
                        salePerformanceResult.销售类别业绩 = performanceResultListForTickets.销售类别业绩;
                        salePerformanceResult.商品编号 = performanceResultListForTickets.商品编号;
                        salePerformanceResult.服务辨认值 = performanceResultListForTickets.服务辨认值;
                        // As in the other branch, the code comes from the lookup entry, so it is
                        // set even when Load returned null.
                        salePerformanceResult.销售员工编号 = EmployeeResultList[i].员工编号;
                        salePerformanceResult.销售员工名称 = performanceResultListForTickets.销售员工名称;
                        salePerformanceResult.职位编号 = performanceResultListForTickets.职位编号;
                        salePerformanceResult.职位名称 = performanceResultListForTickets.职位名称;
                        salePerformanceResult.职位业绩比率 = performanceResultListForTickets.职位业绩比率;
                        // The divided share is rounded to two places. With 100.00 split three ways
                        // at 10, for example, 10 / 3 × 100.00 / 100 becomes "3.33".
                        salePerformanceResult.职位业绩额 = decimal.Parse(performanceResultListForTickets.职位业绩额).ToString("0.00");
                        // SelaType is copied here as well, so both modes label rows alike.
                        salePerformanceResult.销售类型 = SelaType;

                        salePerformanceResult.日期 = performanceResultListForTickets.日期;
                        salePerformanceResult.数量 = performanceResultListForTickets.数量;
                        salePerformanceResult.消费内容 = performanceResultListForTickets.消费内容;
                        salePerformanceResult.成交价 = performanceResultListForTickets.成交价;
                        if (performanceResultListForTickets.职位业绩额 == "0.00")
                        {
                            // This is the same full-amount fallback as in the other branch. In
                            // split mode it gives every person with an empty or "0" rate the whole
                            // 销售类别业绩, undivided.
                            salePerformanceResult.职位业绩额 = performanceResultListForTickets.销售类别业绩;
                        }

                        salePerformanceResultList.Add(salePerformanceResult);
                        i++;
                    }
                }
            }

            // Rows skipped for lack of staff are absent from the result. The output can therefore
            // be shorter than the input, or longer when rows have several staff.
            return salePerformanceResultList;

        }

        /// <summary>
        /// Service version of the staff split. It works on PerformanceResult rows and their 服务类别业绩.
        /// Unlike 职位运算, it does not match royalty entries to each row: every employee code in the
        /// stored ticket's RoyaltyList is used for every row. The lookup passes "服务" and the
        /// caller's SalePerformanceCode instead of the stored settings, so only _fullyConsumption
        /// must be set beforehand, which 服务还欠款分类业绩计算 does.
        /// </summary>
        public IList<PerformanceResult> 服务还欠款职位运算(IList<PerformanceResult> performanceResultListForTicket, string SelaType, string ShopCode, string SalePerformanceCode)
        {
            IList<PerformanceResult> salePerformanceResultList = new List<PerformanceResult>();

            foreach (var performanceResultListForTickets in performanceResultListForTicket)
            {
                List<string> EmployeeCode = new List<string>();
                // No per-row filter is applied, so the code list is the same for every row. The
                // count check below therefore skips either every row or none.
                foreach (var fullyConsumption in this._fullyConsumption.RoyaltyList)
                {
                    EmployeeCode.Add(fullyConsumption.EmployeeCode);
                }
                if (EmployeeCode.Count == 0)
                {
                    continue;
                }
                // Here the literal "服务" and the SalePerformanceCode argument are passed, where the
                // sales methods pass "销售" and the stored category Code.
                IList<EmployeeResult> EmployeeResultList = new SaleEmployeePerformanceCalculation().SearchEmployeeType(EmployeeCode, ShopCode, "服务", SalePerformanceCode);
                if (EmployeeResultList.Count == 0)
                {
                    continue;
                }

                int i = 0;
                // As in 职位运算, a first entry of "无业绩" ends the whole method and returns the service
                // rows built so far.
                if (EmployeeResultList[i].员工编号 == "无业绩")
                {
                    return salePerformanceResultList;
                }
                // The first entry's 是否平分 again chooses between full rates and rates divided by the
                // head count.
                if (EmployeeResultList[i].是否平分 != "平分")
                {

                    foreach (var employeeResult in EmployeeResultList)
                    {
                        PerformanceResult salePerformanceResult = new PerformanceResult();
                        EmployeeInfo employeeInfo = new EmployeeControl().Load(EmployeeResultList[i].员工编号);
                        if (employeeInfo != null)
                        {
                            // Names go to 服务员工名称 here, rather than to the sales name field. If
                            // Load returns null, the previous person's name is kept.
                            performanceResultListForTickets.服务员工名称 = employeeInfo.Name;
                            performanceResultListForTickets.职位编号 = employeeInfo.JobCode;
                            performanceResultListForTickets.职位名称 = employeeInfo.JobName;
                        }
                        // Raw rate text with "%" appended, so an empty 提成额 appears as "%".
                        performanceResultListForTickets.职位业绩比率 = EmployeeResultList[i].提成额 + "%";


                        if (EmployeeResultList[i].提成额 == "" || EmployeeResultList[i].提成额 == "0")
                        {
                            performanceResultListForTickets.职位业绩额 = "0.00";
                        }
                        else
                        {
                            // Worked example: 服务类别业绩 "80.00" with 提成额 "25" gives 80.00 × 25 / 100
                            // = 20, shown as "20.00" once formatted below.
                            performanceResultListForTickets.职位业绩额 = (Convert.ToDecimal(performanceResultListForTickets.服务类别业绩) * Convert.ToDecimal(EmployeeResultList[i].提成额) / 100).ToString();
                        }


                        salePerformanceResult.类别编号 = performanceResultListForTickets.类别编号;
                        salePerformanceResult.类别名称 = performanceResultListForTickets.类别名称;
                        salePerformanceResult.消费单号 = performanceResultListForTickets.消费单号;
                        salePerformanceResult.支付方式编号 = performanceResultListForTickets.支付方式编号;
                        salePerformanceResult.支付方式名称 = performanceResultListForTickets.支付方式名称;
                        salePerformanceResult.服务类别业绩 = performanceResultListForTickets.服务类别业绩;
                        // The service row's code is carried in 项目编号. Together with 服务辨认值, it
                        // identifies the ticket line the share belongs to.
                        salePerformanceResult.项目编号 = performanceResultListForTickets.项目编号;
                        salePerformanceResult.服务辨认值 = performanceResultListForTickets.服务辨认值;
                        salePerformanceResult.服务员工编号 = EmployeeResultList[i].员工编号;
                        salePerformanceResult.服务员工名称 = performanceResultListForTickets.服务员工名称;
                        salePerformanceResult.职位编号 = performanceResultListForTickets.职位编号;
                        salePerformanceResult.职位名称 = performanceResultListForTickets.职位名称;
                        salePerformanceResult.职位业绩比率 = performanceResultListForTickets.职位业绩比率;
                        salePerformanceResult.职位业绩额 = decimal.Parse(performanceResultListForTickets.职位业绩额).ToString("0.00");
                        // 点排轮排 is set to "0" only in this full-rate branch. The split branch below
                        // leaves it as a new PerformanceResult has it.
                        salePerformanceResult.点排轮排 = "0";
                        // A zero-path share is replaced by the row's whole 服务类别业绩, as in the sales
                        // methods.
                        if (performanceResultListForTickets.职位业绩额 == "0.00")
                        {
                            salePerformanceResult.职位业绩额 = performanceResultListForTickets.服务类别业绩;
                        }


                        salePerformanceResultList.Add(salePerformanceResult);
                        i++;
                    }
                }
                else
                {
                    // Split mode for service rows: the person's own 提成额 is divided by the number
                    // of lookup entries.
                    foreach (var employeeResult in EmployeeResultList)
                    {
                        PerformanceResult salePerformanceResult = new PerformanceResult();
                        EmployeeInfo employeeInfo = new EmployeeControl().Load(EmployeeResultList[i].员工编号);
                        if (employeeInfo != null)
                        {
                            performanceResultListForTickets.服务员工名称 = employeeInfo.Name;
                            performanceResultListForTickets.职位编号 = employeeInfo.JobCode;
                            performanceResultListForTickets.职位名称 = employeeInfo.JobName;
                        }
                        // Split mode behaves as in 职位运算: the person's own 提成额 is divided by the
                        // staff count, and an empty 提成额 is read as 0 and reaches the zero check.
                        performanceResultListForTickets.职位业绩比率 = (decimal.Parse(EmployeeResultList[i].提成额 == "" ? "0" : EmployeeResultList[i].提成额) / EmployeeResultList.Count).ToString("0.00") + "%";


                        if (EmployeeResultList[i].提成额 == "" || EmployeeResultList[i].提成额 == "0")
                        {
                            performanceResultListForTickets.职位业绩额 = "0.00";
                        }
                        else
                        {
                            // Worked example: 服务类别业绩 "150.00", two entries and 提成额 "40" give 40 /
                            // 2 = 20, then 150.00 × 20 / 100 = 30, shown as "30.00".
                            performanceResultListForTickets.职位业绩额 = (Convert.ToDecimal(performanceResultListForTickets.服务类别业绩) * Convert.ToDecimal(decimal.Parse(EmployeeResultList[i].提成额) / EmployeeResultList.Count) / 100).ToString();
                        }


                        salePerformanceResult.类别编号 = performanceResultListForTickets.类别编号;
                        salePerformanceResult.类别名称 = performanceResultListForTickets.类别名称;
                        salePerformanceResult.消费单号 = performanceResultListForTickets.消费单号;
                        salePerformanceResult.支付方式编号 = performanceResultListForTickets.支付方式编号;
                        salePerformanceResult.支付方式名称 = performanceResultListForTickets.支付方式名称;
                        salePerformanceResult.服务类别业绩 = performanceResultListForTickets.服务类别业绩;
                        salePerformanceResult.项目编号 = performanceResultListForTickets.项目编号;
                        salePerformanceResult.服务辨认值 = performanceResultListForTickets.服务辨认值;
                        salePerformanceResult.服务员工编号 = EmployeeResultList[i].员工编号;
                        salePerformanceResult.服务员工名称 = performanceResultListForTickets.服务员工名称;
                        salePerformanceResult.职位编号 = performanceResultListForTickets.职位编号;
                        salePerformanceResult.职位名称 = performanceResultListForTickets.职位名称;
                        salePerformanceResult.职位业绩比率 = performanceResultListForTickets.职位业绩比率;
                        // Two-decimal rounding of the divided share, as in the full-rate branch.
                        salePerformanceResult.职位业绩额 = decimal.Parse(performanceResultListForTickets.职位业绩额).ToString("0.00");

                        // Again, an empty or "0" rate credits the whole undivided 服务类别业绩.
                        if (performanceResultListForTickets.职位业绩额 == "0.00")
                        {
                            salePerformanceResult.职位业绩额 = performanceResultListForTickets.服务类别业绩;
                        }


                        salePerformanceResultList.Add(salePerformanceResult);
                        i++;
                    }
                }
            }

            // The result holds one row per person per input row that found staff, in input order.
            return salePerformanceResultList;

        }
        /// <summary>
        /// Sales staff split used with the arrears category rows. Its arithmetic, modes and output
        /// fields are the same as 职位运算. Like the service version, it gives every row all the
        /// employee codes from RoyaltyList, with no goods-code, order or "ck" test. The lookup uses
        /// "销售" and the Code stored by the last category call, so a category call must precede it.
        /// </summary>
        public IList<SalePerformanceResult> 还欠款职位运算(IList<SalePerformanceResult> performanceResultListForTicket, string SelaType, string ShopCode)
        {
            IList<SalePerformanceResult> salePerformanceResultList = new List<SalePerformanceResult>();

            foreach (var performanceResultListForTickets in performanceResultListForTicket)
            {
                List<string> EmployeeCode = new List<string>();
                // All royalty employees are collected for each row, and duplicates are kept.
                foreach (var fullyConsumption in this._fullyConsumption.RoyaltyList)
                {
                    EmployeeCode.Add(fullyConsumption.EmployeeCode);
                }
                // This is true only when the stored ticket's RoyaltyList is empty, in which case
                // every row is skipped.
                if (EmployeeCode.Count == 0)
                {
                    continue;
                }
                // Same lookup arguments as 职位运算, so both methods see the same staff for a given
                // shop and category Code.
                IList<EmployeeResult> EmployeeResultList = new SaleEmployeePerformanceCalculation().SearchEmployeeType(EmployeeCode, ShopCode, "销售", _salePerformance.Code);
                if (EmployeeResultList.Count == 0)
                {
                    continue;
                }

                int i = 0;
                // A first entry of "无业绩" returns the rows built so far and ignores the remaining
                // input rows.
                if (EmployeeResultList[i].员工编号 == "无业绩")
                {
                    return salePerformanceResultList;
                }
                // Mode chosen by the first entry's 是否平分, as in the other staff methods.
                if (EmployeeResultList[i].是否平分 != "平分")
                {

                    foreach (var employeeResult in EmployeeResultList)
                    {
                        SalePerformanceResult salePerformanceResult = new SalePerformanceResult();
                        EmployeeInfo employeeInfo = new EmployeeControl().Load(EmployeeResultList[i].员工编号);
                        if (employeeInfo != null)
                        {
                            performanceResultListForTickets.销售员工名称 = employeeInfo.Name;
                            performanceResultListForTickets.职位编号 = employeeInfo.JobCode;
                            performanceResultListForTickets.职位名称 = employeeInfo.JobName;
                        }
                        // For 提成额 "12", the rate text reads "12%".
                        performanceResultListForTickets.职位业绩比率 = EmployeeResultList[i].提成额 + "%";


                        if (EmployeeResultList[i].提成额 == "" || EmployeeResultList[i].提成额 == "0")
                        {
                            performanceResultListForTickets.职位业绩额 = "0.00";
                        }
                        else
                        {
                            // Worked example: 销售类别业绩 "50.00" with 提成额 "10" gives 50.00 × 10 / 100
                            // = 5, shown as "5.00".
                            performanceResultListForTickets.职位业绩额 = (Convert.ToDecimal(performanceResultListForTickets.销售类别业绩) * Convert.ToDecimal(EmployeeResultList[i].提成额) / 100).ToString();
                        }


                        salePerformanceResult.类别编号 = performanceResultListForTickets.类别编号;
                        salePerformanceResult.类别名称 = performanceResultListForTickets.类别名称;
                        salePerformanceResult.消费单号 = performanceResultListForTickets.消费单号;
                        salePerformanceResult.支付方式编号 = performanceResultListForTickets.支付方式编号;
                        salePerformanceResult.支付方式名称 = performanceResultListForTickets.支付方式名称;
                        salePerformanceResult.销售类别业绩 = performanceResultListForTickets.销售类别业绩;
                        salePerformanceResult.商品编号 = performanceResultListForTickets.商品编号;
                        salePerformanceResult.服务辨认值 = performanceResultListForTickets.服务辨认值;
                        salePerformanceResult.销售员工编号 = EmployeeResultList[i].员工编号;
                        salePerformanceResult.销售员工名称 = performanceResultListForTickets.销售员工名称;
                        salePerformanceResult.职位编号 = performanceResultListForTickets.职位编号;
                        salePerformanceResult.职位名称 = performanceResultListForTickets.职位名称;
                        salePerformanceResult.职位业绩比率 = performanceResultListForTickets.职位业绩比率;
                        salePerformanceResult.职位业绩额 = decimal.Parse(performanceResultListForTickets.职位业绩额).ToString("0.00");
                        // SelaType is copied as given, so the caller decides the sale type label
                        // for arrears rows.
                        salePerformanceResult.销售类型 = SelaType;
                        salePerformanceResult.日期 = performanceResultListForTickets.日期;
                        salePerformanceResult.数量 = performanceResultListForTickets.数量;
                        salePerformanceResult.消费内容 = performanceResultListForTickets.消费内容;
                        salePerformanceResult.成交价 = performanceResultListForTickets.成交价;
                        // The full-amount fallback applies here too, for empty or "0" rates.
                        if (performanceResultListForTickets.职位业绩额 == "0.00")
                        {
                            salePerformanceResult.职位业绩额 = performanceResultListForTickets.销售类别业绩;
                        }


                        salePerformanceResultList.Add(salePerformanceResult);
                        i++;
                    }
                }
                else
                {
                    // Split mode for the arrears sales rows.
                    foreach (var employeeResult in EmployeeResultList)
                    {
                        SalePerformanceResult salePerformanceResult = new SalePerformanceResult();
                        EmployeeInfo employeeInfo = new EmployeeControl().Load(EmployeeResultList[i].员工编号);
                        if (employeeInfo != null)
                        {
                            performanceResultListForTickets.销售员工名称 = employeeInfo.Name;
                            performanceResultListForTickets.职位编号 = employeeInfo.JobCode;
                            performanceResultListForTickets.职位名称 = employeeInfo.JobName;
                        }
                        // Split mode behaves as in 职位运算: the person's own 提成额 is divided by the
                        // staff count, and an empty 提成额 is read as 0 and reaches the zero check.
                        performanceResultListForTickets.职位业绩比率 = (decimal.Parse(EmployeeResultList[i].提成额 == "" ? "0" : EmployeeResultList[i].提成额) / EmployeeResultList.Count).ToString("0.00") + "%";


                        if (EmployeeResultList[i].提成额 == "" || EmployeeResultList[i].提成额 == "0")
                        {
                            performanceResultListForTickets.职位业绩额 = "0.00";
                        }
                        else
                        {
                            // Worked example: 销售类别业绩 "120.00", four entries and 提成额 "20" give 20 /
                            // 4 = 5, then 120.00 × 5 / 100 = 6, shown as "6.00", with rate text
                            // "5.00%".
                            performanceResultListForTickets.职位业绩额 = (Convert.ToDecimal(performanceResultListForTickets.销售类别业绩) * Convert.ToDecimal(decimal.Parse(EmployeeResultList[i].提成额) / EmployeeResultList.Count) / 100).ToString();
                        }


                        salePerformanceResult.类别编号 = performanceResultListForTickets.类别编号;
                        salePerformanceResult.类别名称 = performanceResultListForTickets.类别名称;
                        salePerformanceResult.消费单号 = performanceResultListForTickets.消费单号;
                        salePerformanceResult.支付方式编号 = performanceResultListForTickets.支付方式编号;
                        salePerformanceResult.支付方式名称 = performanceResultListForTickets.支付方式名称;
                        salePerformanceResult.销售类别业绩 = performanceResultListForTickets.销售类别业绩;
                        salePerformanceResult.商品编号 = performanceResultListForTickets.商品编号;
                        salePerformanceResult.服务辨认值 = performanceResultListForTickets.服务辨认值;
                        salePerformanceResult.销售员工编号 = EmployeeResultList[i].员工编号;
                        salePerformanceResult.销售员工名称 = performanceResultListForTickets.销售员工名称;
                        salePerformanceResult.职位编号 = performanceResultListForTickets.职位编号;
                        salePerformanceResult.职位名称 = performanceResultListForTickets.职位名称;
                        salePerformanceResult.职位业绩比率 = performanceResultListForTickets.职位业绩比率;
                        salePerformanceResult.职位业绩额 = decimal.Parse(performanceResultListForTickets.职位业绩额).ToString("0.00");
                        salePerformanceResult.销售类型 = SelaType;

                        salePerformanceResult.日期 = performanceResultListForTickets.日期;
                        salePerformanceResult.数量 = performanceResultListForTickets.数量;
                        salePerformanceResult.消费内容 = performanceResultListForTickets.消费内容;
                        salePerformanceResult.成交价 = performanceResultListForTickets.成交价;
                        if (performanceResultListForTickets.职位业绩额 == "0.00")
                        {
                            // A person whose rate is empty or "0" receives the whole undivided
                            // 销售类别业绩.
                            salePerformanceResult.职位业绩额 = performanceResultListForTickets.销售类别业绩;
                        }

                        salePerformanceResultList.Add(salePerformanceResult);
                        i++;
                    }
                }
            }

            // Rows skipped for lack of staff are absent from the result.
            return salePerformanceResultList;

        }
        /// <summary>
        /// Builds one SalePerformanceResult per consumption line of the ticket for the category
        /// named by TypeName. It stores both arguments in the shared fields before any test, so
        /// they are set even when null comes back. Each TypeName reads its own rate string: 套盒 Box,
        /// 卡充值 Fillmembercard, 办次卡 Transacttimescard, 办会员卡 Transactmembercard, 项目 Unit, 商品 Good. It
        /// returns null for any other TypeName or an empty rate string, and an empty list when the
        /// ticket's ConsumptionCode is empty.
        /// </summary>
        public IList<SalePerformanceResult> 分类业绩计算(XManager.Model.PerformanceCalculation servicePerformance, FullyConsumptionTicket fullyConsumption, string TypeName)
        {
            _salePerformance = servicePerformance;
            _fullyConsumption = fullyConsumption;
            if (TypeName == "套盒")
            {
                // These are declared outside the line loop and reassigned for every pay type. Each
                // row therefore ends up with the code and name of the last entry in PayTypeList,
                // whether or not that pay type had a percentage.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty Box falls through to the final return null, while an empty
                // ConsumptionCode returns an empty list. The two results mean different things to
                // a caller.
                if (servicePerformance.Box != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode yields an empty list before any line is read.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    // Every consumption line produces exactly one row, even when none of its pay
                    // types has a percentage; such a row shows "0.00".
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        // Staff, job, rate and share fields start empty. The staff methods fill
                        // them in on their own output rows.
                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        // These placeholders are overwritten after the pay-type loop below.
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        // Reset for each line, and summed over that line's pay types only.
                        decimal serviceResult = 0;

                        // The dictionary is rebuilt for every line from the same Box text.
                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // Box is read as ';'-separated entries of the form code,percent, so
                        // "A,50;B,30;" gives A → 50 and B → 30. The text before the first comma is
                        // the key, and the rest is converted to a decimal. Empty segments, such as
                        // the one after a trailing ';', are skipped. A segment without a comma
                        // makes IndexOf return -1 and Substring throw. A repeated code makes
                        // Dictionary.Add throw ArgumentException.
                        string[] arrayBox = servicePerformance.Box.Split(';');
                        for (int i = 0; i < arrayBox.Length; i++)
                        {
                            if (arrayBox[i] != "")
                            {
                                numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                            }
                        }
                        // Worked example: for a line with Sales 0.5, a pay type with Money 200 at
                        // 40 percent adds 0.5 × 200 × 40 / 100 = 40. A second pay type with Money
                        // 100 at 10 percent adds 5, so the row reads "45.00". A pay type whose
                        // code has no entry adds nothing.
                        foreach (var payType in fullyConsumption.PayTypeList)
                        {
                            PayTypeCode = payType.PayTypeCode;
                            PayTypeName = payType.PayTypeName;
                            foreach (var service in numberDictionary)
                            {
                                // Codes are compared with ordinal, case-sensitive string equality.
                                // Keys are unique, so the break only ends a search that cannot
                                // match again.
                                if (payType.PayTypeCode == service.Key)
                                {
                                    // Sales and Money are converted with Convert.ToDecimal, so
                                    // text that is not a number throws FormatException.
                                    serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                    break;
                                }
                            }


                        }
                        // These are written after the loop, so they name the last pay type, not
                        // necessarily one that earned anything. With no pay types at all, they
                        // stay "" and the amount stays "0.00".
                        servicePerformanceResult.支付方式编号 = PayTypeCode;
                        servicePerformanceResult.支付方式名称 = PayTypeName;
                        // The "0.00" format rounds the sum to two places, so 33.3333 is shown as
                        // "33.33".
                        servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");

                        servicePerformanceResultList.Add(servicePerformanceResult);

                    }

                    // Returning here means this branch never reaches the final return null.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "卡充值")
            {
                // Same procedure as the 套盒 branch, driven by Fillmembercard. The pay-type name and
                // code again end up as the last entry of PayTypeList.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty Fillmembercard falls through to return null.
                if (servicePerformance.Fillmembercard != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list, as in every branch.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    // One row per consumption line, built with the same placeholder values as the
                    // 套盒 branch.
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // This test repeats the outer branch's condition, so it always holds when
                        // reached. Parsing, summing and the Add call all sit inside it.
                        if (TypeName == "卡充值")
                        {
                            // Fillmembercard uses the same code,percent;… layout as Box, with the
                            // same exceptions for a missing comma or a repeated code.
                            string[] arrayBox = servicePerformance.Fillmembercard.Split(';');
                            for (int i = 0; i < arrayBox.Length; i++)
                            {
                                if (arrayBox[i] != "")
                                {
                                    numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                                }
                            }
                            // Each pay type with a matching code adds Sales × Money × percent /
                            // 100 to this line's total.
                            foreach (var payType in fullyConsumption.PayTypeList)
                            {
                                PayTypeCode = payType.PayTypeCode;
                                PayTypeName = payType.PayTypeName;
                                foreach (var service in numberDictionary)
                                {
                                    if (payType.PayTypeCode == service.Key)
                                    {
                                        serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                        break;
                                    }
                                }


                            }
                            // Last pay type's code and name, then the total rounded to two
                            // decimals.
                            servicePerformanceResult.支付方式编号 = PayTypeCode;
                            servicePerformanceResult.支付方式名称 = PayTypeName;
                            servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                            servicePerformanceResultList.Add(servicePerformanceResult);
                        }

                    }

                    // Rows are in ConsumptionList order.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "办次卡")
            {
                // Same procedure, driven by Transacttimescard.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty Transacttimescard means null is returned.
                if (servicePerformance.Transacttimescard != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // Always true when reached, because the outer branch tested the same
                        // value.
                        if (TypeName == "办次卡")
                        {
                            // Parsed with the same code,percent;… layout and the same exception
                            // cases as the other rate strings.
                            string[] arrayBox = servicePerformance.Transacttimescard.Split(';');
                            for (int i = 0; i < arrayBox.Length; i++)
                            {
                                if (arrayBox[i] != "")
                                {
                                    numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                                }
                            }
                            foreach (var payType in fullyConsumption.PayTypeList)
                            {
                                PayTypeCode = payType.PayTypeCode;
                                PayTypeName = payType.PayTypeName;
                                foreach (var service in numberDictionary)
                                {
                                    if (payType.PayTypeCode == service.Key)
                                    {
                                        // Worked example with a single pay type: Sales 2, Money
                                        // 150 and 30 percent give 2 × 150 × 30 / 100 = 90, shown
                                        // as "90.00".
                                        serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                        break;
                                    }
                                }


                            }
                            // Code and name of the final PayTypeList entry, whether or not it
                            // matched.
                            servicePerformanceResult.支付方式编号 = PayTypeCode;
                            servicePerformanceResult.支付方式名称 = PayTypeName;
                            servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                            // One row per line, added inside the repeated TypeName test.
                            servicePerformanceResultList.Add(servicePerformanceResult);
                        }

                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "办会员卡")
            {
                // Same procedure, driven by Transactmembercard.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty Transactmembercard falls through to return null.
                if (servicePerformance.Transactmembercard != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // Always true here, so the parse, the summing and the Add run for every
                        // line.
                        if (TypeName == "办会员卡")
                        {
                            // The usual code,percent;… parse. A repeated pay-type code throws
                            // ArgumentException from Dictionary.Add.
                            string[] arrayBox = servicePerformance.Transactmembercard.Split(';');
                            for (int i = 0; i < arrayBox.Length; i++)
                            {
                                if (arrayBox[i] != "")
                                {
                                    numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                                }
                            }
                            foreach (var payType in fullyConsumption.PayTypeList)
                            {
                                PayTypeCode = payType.PayTypeCode;
                                PayTypeName = payType.PayTypeName;
                                foreach (var service in numberDictionary)
                                {
                                    if (payType.PayTypeCode == service.Key)
                                    {
                                        // Worked example: Sales 1, Money 99.995 and 50 percent
                                        // give 49.9975, which the "0.00" format below shows as
                                        // "50.00".
                                        serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                        break;
                                    }
                                }


                            }
                            // The last pay type's code and name are stored with the rounded total.
                            servicePerformanceResult.支付方式编号 = PayTypeCode;
                            servicePerformanceResult.支付方式名称 = PayTypeName;
                            servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                            servicePerformanceResultList.Add(servicePerformanceResult);
                        }
                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "项目")
            {
                // Same procedure, driven by Unit. Here the string is parsed before the repeated
                // TypeName test rather than inside it.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty Unit means null is returned.
                if (servicePerformance.Unit != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // Unit is parsed for every line with the same code,percent;… layout and
                        // the same exceptions as the other rate strings.
                        string[] arrayBox = servicePerformance.Unit.Split(';');
                        for (int i = 0; i < arrayBox.Length; i++)
                        {
                            if (arrayBox[i] != "")
                            {
                                numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                            }
                        }
                        // Both this test and the Unit test inside it repeat conditions already
                        // checked on entry, so the pay-type loop always runs in this branch.
                        if (TypeName == "项目")
                        {
                            if (servicePerformance.Unit != "")
                            {
                                foreach (var payType in fullyConsumption.PayTypeList)
                                {
                                    PayTypeCode = payType.PayTypeCode;
                                    PayTypeName = payType.PayTypeName;
                                    foreach (var service in numberDictionary)
                                    {
                                        if (payType.PayTypeCode == service.Key)
                                        {
                                            // Worked example: Sales 3, Money 20 and 25 percent
                                            // give 3 × 20 × 25 / 100 = 15, shown as "15.00".
                                            serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                            break;
                                        }
                                    }


                                }
                            }
                        }
                        // The row names the last pay type and stores the rounded total.
                        servicePerformanceResult.支付方式编号 = PayTypeCode;
                        servicePerformanceResult.支付方式名称 = PayTypeName;
                        servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                        servicePerformanceResultList.Add(servicePerformanceResult);

                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "商品")
            {
                // Same procedure, driven by Good.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty Good falls through to return null.
                if (servicePerformance.Good != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // Always true when reached, matching the outer branch.
                        if (TypeName == "商品")
                        {
                            // Good is parsed with the same layout. A segment without a comma
                            // throws from Substring.
                            string[] arrayBox = servicePerformance.Good.Split(';');
                            for (int i = 0; i < arrayBox.Length; i++)
                            {
                                if (arrayBox[i] != "")
                                {
                                    numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                                }
                            }
                            foreach (var payType in fullyConsumption.PayTypeList)
                            {
                                PayTypeCode = payType.PayTypeCode;
                                PayTypeName = payType.PayTypeName;
                                foreach (var service in numberDictionary)
                                {
                                    if (payType.PayTypeCode == service.Key)
                                    {
                                        // Worked example: Sales 0.8, Money 50 and 15 percent give
                                        // 0.8 × 50 × 15 / 100 = 6, shown as "6.00".
                                        serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                        break;
                                    }
                                }


                            }
                        }
                        // Code and name of the final pay type, then the total rounded to two
                        // decimals.
                        servicePerformanceResult.支付方式编号 = PayTypeCode;
                        servicePerformanceResult.支付方式名称 = PayTypeName;
                        servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                        servicePerformanceResultList.Add(servicePerformanceResult);

                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            // Reached when TypeName matches none of the six literals, or when the matched branch's
            // rate string is empty.
            return null;
        }

        /// <summary>
        /// Arrears version of 分类业绩计算. Rows are built and summed the same way, but each TypeName
        /// reads its Arrears-prefixed rate string: ArrearsBox, ArrearsFillmembercard,
        /// ArrearsTransacttimescard, ArrearsTransactmembercard, ArrearsUnit or ArrearsGood. It
        /// stores both arguments in the shared fields first, so 还欠款职位运算 can follow it with the same
        /// settings and ticket.
        /// </summary>
        public IList<SalePerformanceResult> 还欠款分类业绩计算(XManager.Model.PerformanceCalculation servicePerformance, FullyConsumptionTicket fullyConsumption, string TypeName)
        {
            _salePerformance = servicePerformance;
            _fullyConsumption = fullyConsumption;
            // The same six TypeName literals are accepted, and any other value returns null.
            if (TypeName == "套盒")
            {
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty ArrearsBox falls through to return null.
                if (servicePerformance.ArrearsBox != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    // One row per consumption line, even if no pay type earns anything.
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // ArrearsBox is parsed with the same code,percent;… layout as Box.
                        string[] arrayBox = servicePerformance.ArrearsBox.Split(';');
                        for (int i = 0; i < arrayBox.Length; i++)
                        {
                            if (arrayBox[i] != "")
                            {
                                numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                            }
                        }
                        // Each pay type whose code has a percentage adds Sales × Money × percent /
                        // 100. After the loop, PayTypeCode and PayTypeName hold the last pay type.
                        foreach (var payType in fullyConsumption.PayTypeList)
                        {
                            PayTypeCode = payType.PayTypeCode;
                            PayTypeName = payType.PayTypeName;
                            foreach (var service in numberDictionary)
                            {
                                if (payType.PayTypeCode == service.Key)
                                {
                                    // Worked example: Sales 0.25, Money 400 and 60 percent give
                                    // 0.25 × 400 × 60 / 100 = 60, so the row reads "60.00".
                                    serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                    break;
                                }
                            }


                        }
                        // Code and name of the final pay type, whether it matched or not.
                        servicePerformanceResult.支付方式编号 = PayTypeCode;
                        servicePerformanceResult.支付方式名称 = PayTypeName;
                        servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");

                        servicePerformanceResultList.Add(servicePerformanceResult);

                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "卡充值")
            {
                // Same procedure, driven by ArrearsFillmembercard.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty ArrearsFillmembercard means null is returned.
                if (servicePerformance.ArrearsFillmembercard != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // Always true here, so parsing, summing and the Add run for every line.
                        if (TypeName == "卡充值")
                        {
                            // Usual code,percent;… parse. A repeated code throws
                            // ArgumentException.
                            string[] arrayBox = servicePerformance.ArrearsFillmembercard.Split(';');
                            for (int i = 0; i < arrayBox.Length; i++)
                            {
                                if (arrayBox[i] != "")
                                {
                                    numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                                }
                            }
                            foreach (var payType in fullyConsumption.PayTypeList)
                            {
                                PayTypeCode = payType.PayTypeCode;
                                PayTypeName = payType.PayTypeName;
                                foreach (var service in numberDictionary)
                                {
                                    if (payType.PayTypeCode == service.Key)
                                    {
                                        // Worked example: Sales 1, Money 80 and 5 percent give 4,
                                        // shown as "4.00".
                                        serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                        break;
                                    }
                                }


                            }
                            // Last pay type's code and name with the rounded total.
                            servicePerformanceResult.支付方式编号 = PayTypeCode;
                            servicePerformanceResult.支付方式名称 = PayTypeName;
                            servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                            servicePerformanceResultList.Add(servicePerformanceResult);
                        }

                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "办次卡")
            {
                // Same procedure, driven by ArrearsTransacttimescard.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty ArrearsTransacttimescard falls through to return null.
                if (servicePerformance.ArrearsTransacttimescard != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // Always true when reached.
                        if (TypeName == "办次卡")
                        {
                            // Parsed like the other rate strings. A segment without a comma throws
                            // from Substring.
                            string[] arrayBox = servicePerformance.ArrearsTransacttimescard.Split(';');
                            for (int i = 0; i < arrayBox.Length; i++)
                            {
                                if (arrayBox[i] != "")
                                {
                                    numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                                }
                            }
                            foreach (var payType in fullyConsumption.PayTypeList)
                            {
                                PayTypeCode = payType.PayTypeCode;
                                PayTypeName = payType.PayTypeName;
                                foreach (var service in numberDictionary)
                                {
                                    if (payType.PayTypeCode == service.Key)
                                    {
                                        // Worked example: Sales 4, Money 25 and 12 percent give 4
                                        // × 25 × 12 / 100 = 12, shown as "12.00".
                                        serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                        break;
                                    }
                                }


                            }
                            // Code and name of the final PayTypeList entry.
                            servicePerformanceResult.支付方式编号 = PayTypeCode;
                            servicePerformanceResult.支付方式名称 = PayTypeName;
                            servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                            servicePerformanceResultList.Add(servicePerformanceResult);
                        }

                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "办会员卡")
            {
                // Same procedure, driven by ArrearsTransactmembercard.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty ArrearsTransactmembercard means null is returned.
                if (servicePerformance.ArrearsTransactmembercard != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // Always true here.
                        if (TypeName == "办会员卡")
                        {
                            // Usual code,percent;… parse, with the same exceptions.
                            string[] arrayBox = servicePerformance.ArrearsTransactmembercard.Split(';');
                            for (int i = 0; i < arrayBox.Length; i++)
                            {
                                if (arrayBox[i] != "")
                                {
                                    numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                                }
                            }
                            foreach (var payType in fullyConsumption.PayTypeList)
                            {
                                PayTypeCode = payType.PayTypeCode;
                                PayTypeName = payType.PayTypeName;
                                foreach (var service in numberDictionary)
                                {
                                    if (payType.PayTypeCode == service.Key)
                                    {
                                        // Worked example: Sales 0.5, Money 300 and 20 percent give
                                        // 30, shown as "30.00".
                                        serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                        break;
                                    }
                                }


                            }
                            // Last pay type's code and name, then the rounded total.
                            servicePerformanceResult.支付方式编号 = PayTypeCode;
                            servicePerformanceResult.支付方式名称 = PayTypeName;
                            servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                            servicePerformanceResultList.Add(servicePerformanceResult);
                        }
                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "项目")
            {
                // Same procedure, driven by ArrearsUnit. As in the non-arrears 项目 branch, the
                // string is parsed before the repeated checks.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty ArrearsUnit falls through to return null.
                if (servicePerformance.ArrearsUnit != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // ArrearsUnit is parsed for every line, using the same layout and
                        // exceptions.
                        string[] arrayBox = servicePerformance.ArrearsUnit.Split(';');
                        for (int i = 0; i < arrayBox.Length; i++)
                        {
                            if (arrayBox[i] != "")
                            {
                                numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                            }
                        }
                        // Both this test and the ArrearsUnit test inside it repeat checks made on
                        // entry, so the loop always runs.
                        if (TypeName == "项目")
                        {
                            if (servicePerformance.ArrearsUnit != "")
                            {
                                foreach (var payType in fullyConsumption.PayTypeList)
                                {
                                    PayTypeCode = payType.PayTypeCode;
                                    PayTypeName = payType.PayTypeName;
                                    foreach (var service in numberDictionary)
                                    {
                                        if (payType.PayTypeCode == service.Key)
                                        {
                                            // Worked example: Sales 2, Money 45 and 10 percent
                                            // give 9, shown as "9.00".
                                            serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                            break;
                                        }
                                    }


                                }
                            }
                        }
                        // Code and name of the last pay type, plus the rounded total.
                        servicePerformanceResult.支付方式编号 = PayTypeCode;
                        servicePerformanceResult.支付方式名称 = PayTypeName;
                        servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                        servicePerformanceResultList.Add(servicePerformanceResult);

                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            else if (TypeName == "商品")
            {
                // Same procedure, driven by ArrearsGood.
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty ArrearsGood means null is returned.
                if (servicePerformance.ArrearsGood != "")
                {

                    IList<SalePerformanceResult> servicePerformanceResultList = new List<SalePerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        SalePerformanceResult servicePerformanceResult = new SalePerformanceResult();
                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.日期 = Convert.ToDateTime(formanceTicket.Addtime);
                        servicePerformanceResult.成交价 = formanceTicket.Price;
                        servicePerformanceResult.数量 = formanceTicket.Number;
                        servicePerformanceResult.消费内容 = formanceTicket.ConsumeGoodsName;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.销售类别业绩 = "0.00";
                        servicePerformanceResult.商品编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.销售员工编号 = "";
                        servicePerformanceResult.销售员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // Always true when reached.
                        if (TypeName == "商品")
                        {
                            // Parsed with the usual layout. A repeated code throws from
                            // Dictionary.Add.
                            string[] arrayBox = servicePerformance.ArrearsGood.Split(';');
                            for (int i = 0; i < arrayBox.Length; i++)
                            {
                                if (arrayBox[i] != "")
                                {
                                    numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                                }
                            }
                            foreach (var payType in fullyConsumption.PayTypeList)
                            {
                                PayTypeCode = payType.PayTypeCode;
                                PayTypeName = payType.PayTypeName;
                                foreach (var service in numberDictionary)
                                {
                                    if (payType.PayTypeCode == service.Key)
                                    {
                                        // Worked example: Sales 1.5, Money 60 and 50 percent give
                                        // 45, shown as "45.00".
                                        serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                        break;
                                    }
                                }


                            }
                        }
                        // Code and name of the final pay type, whether it matched or not.
                        servicePerformanceResult.支付方式编号 = PayTypeCode;
                        servicePerformanceResult.支付方式名称 = PayTypeName;
                        servicePerformanceResult.销售类别业绩 = serviceResult.ToString("0.00");
                        servicePerformanceResultList.Add(servicePerformanceResult);

                    }

                    // Returned list, one row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            // Reached for an unknown TypeName, or when the matched arrears rate string is empty.
            return null;
        }

        /// <summary>
        /// Builds service arrears amounts as PerformanceResult rows, filling 服务类别业绩 and 项目编号
        /// instead of the sales fields. Only TypeName "项目" is handled, reading
        /// ServicePerformance.ArrearsUnitPay. Null is returned for any other TypeName or an empty
        /// rate string. It stores the ticket in _fullyConsumption but leaves _salePerformance as it
        /// was. 服务还欠款职位运算 takes the category code as a parameter and reads only the ticket field.
        /// </summary>
        public IList<PerformanceResult> 服务还欠款分类业绩计算(XManager.Model.ServicePerformance servicePerformance, FullyConsumptionTicket fullyConsumption, string TypeName)
        {
            this._fullyConsumption = fullyConsumption;
            // "项目" is the only TypeName accepted here.
            if (TypeName == "项目")
            {
                string PayTypeCode = "";
                string PayTypeName = "";
                // An empty ArrearsUnitPay falls through to return null.
                if (servicePerformance.ArrearsUnitPay != "")
                {

                    IList<PerformanceResult> servicePerformanceResultList = new List<PerformanceResult>();

                    // An empty ConsumptionCode returns an empty list.
                    if (fullyConsumption.ConsumptionCode == "")
                    {
                        return servicePerformanceResultList;
                    }
                    foreach (var formanceTicket in fullyConsumption.ConsumptionList)
                    {

                        // Unlike the sales rows, no date, price, quantity or content is copied
                        // onto these rows.
                        PerformanceResult servicePerformanceResult = new PerformanceResult();

                        servicePerformanceResult.类别编号 = servicePerformance.Code;
                        servicePerformanceResult.类别名称 = servicePerformance.Name;
                        servicePerformanceResult.消费单号 = formanceTicket.ConsumptionCode;
                        servicePerformanceResult.支付方式编号 = "";
                        servicePerformanceResult.支付方式名称 = "";
                        servicePerformanceResult.服务类别业绩 = "0.00";
                        // The line's goods code goes into 项目编号, which 服务还欠款职位运算 later copies onto
                        // each person's row.
                        servicePerformanceResult.项目编号 = formanceTicket.ConsumeGoodsCode;
                        servicePerformanceResult.服务辨认值 = formanceTicket.ConsumptionOrder;
                        servicePerformanceResult.服务员工编号 = "";
                        servicePerformanceResult.服务员工名称 = "";
                        servicePerformanceResult.职位编号 = "";
                        servicePerformanceResult.职位名称 = "";
                        servicePerformanceResult.职位业绩比率 = "";
                        servicePerformanceResult.职位业绩额 = "";


                        decimal serviceResult = 0;

                        Dictionary<string, decimal> numberDictionary = new Dictionary<string, decimal>();
                        // ArrearsUnitPay is parsed with the same code,percent;… layout and the
                        // same exceptions as the sales rate strings.
                        string[] arrayBox = servicePerformance.ArrearsUnitPay.Split(';');
                        for (int i = 0; i < arrayBox.Length; i++)
                        {
                            if (arrayBox[i] != "")
                            {
                                numberDictionary.Add(arrayBox[i].Substring(0, arrayBox[i].IndexOf(",")), Convert.ToDecimal(arrayBox[i].Substring(arrayBox[i].IndexOf(",") + 1)));
                            }
                        }
                        // This repeats the entry check, so the pay-type loop always runs.
                        if (servicePerformance.ArrearsUnitPay != "")
                        {
                            foreach (var payType in fullyConsumption.PayTypeList)
                            {
                                PayTypeCode = payType.PayTypeCode;
                                PayTypeName = payType.PayTypeName;
                                foreach (var service in numberDictionary)
                                {
                                    if (payType.PayTypeCode == service.Key)
                                    {
                                        // Worked example: Sales 1, Money 120 and 25 percent give
                                        // 30, so 服务类别业绩 reads "30.00".
                                        serviceResult += Convert.ToDecimal(formanceTicket.Sales) * Convert.ToDecimal(payType.Money) * service.Value / 100;

                                        break;
                                    }
                                }


                            }
                        }
                        // As elsewhere, these name the last pay type in PayTypeList.
                        servicePerformanceResult.支付方式编号 = PayTypeCode;
                        servicePerformanceResult.支付方式名称 = PayTypeName;
                        servicePerformanceResult.服务类别业绩 = serviceResult.ToString("0.00");
                        servicePerformanceResultList.Add(servicePerformanceResult);

                    }

                    // Returned list, one service row per consumption line.
                    return servicePerformanceResultList;
                }
            }
            // Reached for any TypeName other than "项目", or when ArrearsUnitPay is empty.
            return null;
            }
        }
}
