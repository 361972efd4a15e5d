/*
 * Computes sales performance and commission for one shop over a date range, in two public passes
 * that share the control objects held in fields. Compute walks six sales categories (goods,
 * projects, member cards, times cards, card top-ups, boxes) and then the same six for arrears
 * repayments. For each enabled category it loads ticket codes, builds the full ticket, splits its
 * performance by category and position through SalePerformanceComputer_Goods, and saves the rows
 * through sala. ComputeEarning takes the rows from sala.GetPerforMance and picks a commission
 * method for each row from the employee royalty setting. It prices the row with ComputeOne (per
 * item) or ComputeSubsection (tiered) and saves the whole batch through Sale in one call.
 * ChangeStr turns setting text into the quoted code lists that the tiered totals are queried with.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using XManager.Model;
using XManager.Common;
using XManager.Model.EmployeeServicePerformanceEarningTotal;

namespace XManager.Logic.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 销售业绩提成计算方法
    /// </summary>
    public class SalePerformanceComputer
    {
        /// <summary>
        /// Calculation settings: the on/off switch and the category string for each of the six
        /// sales kinds, plus the Code passed to every full-ticket load in Compute. The constructor
        /// replaces this initial instance.
        /// </summary>
        private PerformanceCalculation _customType = new PerformanceCalculation();
        /// <summary>
        /// Start and end dates are kept as strings and passed unchanged to each GetConsumptionCode*
        /// query in Compute.
        /// </summary>
        private string _startDate = "";
        private string _endDate = "";
        /// <summary>
        /// Employee and position filters, passed only to the ticket-code queries in Compute.
        /// ComputeEarning takes employee and position from each performance row instead.
        /// </summary>
        private string _employeeCode = "";
        private string _positionCode = "";
        /// <summary>
        /// Shop code scopes every lookup in this class: royalty settings, cards, goods, projects,
        /// ticket codes and full tickets.
        /// </summary>
        private string _ShopCode = "";
        /// <summary>
        /// Used by Compute to fetch ticket codes and save performance rows, and by ComputeEarning
        /// to read the performance rows it prices.
        /// </summary>
        SalePerformanceControl sala = new SalePerformanceControl();
        /// <summary>
        /// Read side of the commission pass: it supplies the employee totals and row counts behind
        /// the tiered methods.
        /// </summary>
        PerformanceCalculationControl saleRes = new PerformanceCalculationControl();
        /// <summary>
        /// A separate instance of the same control type, used only once, to save the finished
        /// commission list.
        /// </summary>
        PerformanceCalculationControl Sale = new PerformanceCalculationControl();
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="customType">查询条件</param>
        /// <param name="startDate">起始日期</param>
        /// <param name="endDate">截止日期</param>
        /// <param name="employeeCode">员工编号</param>
        /// <param name="PositionCode">职位编号</param>
        /// <param name="ShopCode">店铺编号</param>
        public SalePerformanceComputer(PerformanceCalculation customType, string startDate, string endDate, string employeeCode, string PositionCode, string ShopCode)
        {
            // Stores the arguments as given. Nothing is checked here, so empty strings or a null
            // settings object only surface when Compute or ComputeEarning use them.
            _customType = customType;
            _startDate = startDate;
            _endDate = endDate;
            _employeeCode = employeeCode;
            _positionCode = PositionCode;
            _ShopCode = ShopCode;
        }

        /// <summary>
        /// 获得消费内容的数组，并格式化
        /// </summary>
        /// <param name="strText">格式化内容</param>
        /// <param name="IsTimesCard">是否是次卡判断</param>
        /// <returns></returns>
        private string ChangeStr(string strText, bool IsTimesCard)
        {
            // Turns setting text made of ';'-separated entries, each with a code before the first
            // '-', into a comma-separated list of single-quoted codes. For example "A-x;B-y;"
            // becomes "'A','B'". With IsTimesCard the codes are card type codes, and the result
            // lists the codes of the times cards of those types in this shop instead.
            if (!IsTimesCard)
            {
                // Every non-empty entry must contain a '-'; IndexOf would return -1 and Substring
                // would throw. Empty pieces, such as the one after a trailing ';', are skipped.
                string[] s1 = strText.Split(';');
                string s2 = "";
                for (int i = 0; i < s1.Length; i++)
                {
                    if (s1[i] != "")
                    {
                        // Only the part before the first '-' is kept. Any single quote inside it
                        // is doubled, as in SQL string literals, before it is wrapped in quotes.
                        s2 += "'" + s1[i].Substring(0, s1[i].IndexOf('-')).Replace("'", "''") + "',";
                    }
                }
                // When there are no entries, the result is a pair of quotes standing for one empty
                // literal, so the list never comes back as an empty string.
                if (s2 == "")
                {
                    s2 = "''";
                }
                // Removes the comma left after the last literal. The "''" case has no comma, so it
                // passes through unchanged.
                s2 = s2.TrimEnd(new char[] { ',' });
                return s2;
            }
            else
            {
                // Builds the same quoted list of card type codes as the other branch. That list is
                // then used as the filter for the card lookup, not returned.
                string[] s1 = strText.Split(';');
                string s2 = "";
                for (int i = 0; i < s1.Length; i++)
                {
                    if (s1[i] != "")
                    {
                        s2 += "'" + s1[i].Substring(0, s1[i].IndexOf('-')).Replace("'", "''") + "',";
                    }
                }

                if (s2 == "")
                {
                    s2 = "''";
                }
                s2 = s2.TrimEnd(new char[] { ',' });

                string s3 = "";

                // Looks up the times cards whose type is in the quoted list within this shop; the
                // card codes, not the type codes, become the result.
                MemberCardControl card = new MemberCardControl();
                IList<MemberTimesCard> list = card.LoadMemberTimesCardListByCardTypeCode(s2, _ShopCode);
                if (list != null && list.Count > 0)
                {
                    foreach (MemberTimesCard ScoreExchangeInfo in list)
                    {
                        // A card with a null Code adds an empty literal instead of failing.
                        s3 += "'" + (ScoreExchangeInfo.Code ?? "").Replace("'", "''") + "',";
                    }
                }

                // With no matching cards, or a null list, the result falls back to the single
                // empty literal, as in the other branch.
                if (s3 == "")
                {
                    s3 = "''";
                }
                s3 = s3.TrimEnd(new char[] { ',' });
                return s3;
            }
        }

        /// <summary>
        /// 计算业绩
        /// </summary>
        public void ComputeEarning()
        {

            // The "as" cast yields null if GetPerforMance returns anything other than a List of
            // rows. In that case nothing is priced or saved.
            List<SalePerformanceResult> result = sala.GetPerforMance() as List<SalePerformanceResult>;
            if (result != null)
            {
                // Commission rows are collected here for every performance row that matches a
                // branch below and are saved together at the end. A row whose method or sales type
                // matches no branch gets no commission row.
                IList<SelaEarningResult> list = new List<SelaEarningResult>();
                foreach (SalePerformanceResult item in result)
                {
                    // Royalty setting for this shop, row category and row position, for the "销售"
                    // kind. A null result sends the row to the per-item method.
                    EmployeeServiceRoyaltySetInfo set = new EmployeeServiceRoyaltySetControl().GetEmployeeServiceRoyaltySetJobCode(_ShopCode, item.类别编号, item.职位编号, "销售");
                    // The record copies the row's fields before any pricing. ComputeOne later
                    // rewrites item.销售类型, but 销售类型 stored here keeps the original value.
                    SelaEarningResult earning = new SelaEarningResult();
                    earning.类别编号 = item.类别编号;
                    earning.类别名称 = item.类别名称;
                    earning.消费单号 = item.消费单号;
                    earning.商品编号 = item.商品编号;
                    earning.销售员工编号 = item.销售员工编号;
                    earning.销售员工名称 = item.销售员工名称;
                    earning.职位编号 = item.职位编号;
                    earning.职位名称 = item.职位名称;
                    // Default commission. Branches that find no total leave it at zero; the others
                    // overwrite it with a rounded amount.
                    earning.提成额 = "0";
                    earning.销售类型 = item.销售类型;
                    earning.成交价 = item.成交价;
                    earning.日期 = item.日期;
                    earning.数量 = item.数量;

                    earning.消费内容 = item.消费内容;
                    // The position's share of the performance is the base that the ratio and
                    // tiered methods multiply.
                    earning.业绩 = item.职位业绩额;

                    #region 欠款

                    // Ticket codes starting with "qk" take this arrears branch before any royalty
                    // setting is consulted. The code must be at least two characters, or Substring
                    // throws.
                    if (item.消费单号.Substring(0, 2) == "qk")
                    {
                        // Collects every row of the same category, ticket and employee, including
                        // this one, so the ticket's royalty can be shared among them by price.
                        var test = result.FindAll(t => t.类别编号 == item.类别编号 && t.消费单号 == item.消费单号 && t.销售员工编号 == item.销售员工编号);
                        decimal temp = test.Sum(t => t.成交价);

                        // Loads the royalty already recorded for this arrears ticket and employee.
                        // With no record the commission stays "0".
                        ConsumptionRoyalty Money = new ConsumptionInfoControl().LoadRoyalty(item.消费单号, item.销售员工编号, _ShopCode);

                        earning.提成方式 = "单个";
                        // Each row gets the royalty weighted by its price over the group's total
                        // price. For example, a royalty of 30 over rows priced 100 and 200 gives
                        // 10 and 20. Math.Round to one decimal on a double rounds halves to even
                        // by default.
                        earning.提成额 = Money == null ? "0" : Convert.ToString(Math.Round(Convert.ToDouble(Money.MoneyOfRoyalty * item.成交价 / temp), 1));

                        list.Add(earning);
                    }

                    #endregion

                    #region 提成方式--单个

                    else if (set == null)
                    {
                        // No setting for this category and position: the row is priced on its own
                        // by the per-item rules, and the result is rounded to one decimal.
                        decimal money = ComputeOne(item);
                        earning.提成方式 = "单个";
                        earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                        list.Add(earning);
                    }
                    else if (set.RoyaltyTypeName == "单个")
                    {
                        // The setting names the per-item method explicitly; the pricing is the
                        // same as in the no-setting branch.
                        decimal money = ComputeOne(item);
                        earning.提成方式 = "单个";
                        earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                        list.Add(earning);
                    }

                    #endregion

                    #region 提成方式--分段

                    else if (set.RoyaltyTypeName == "分段")
                    {
                        // Tiered: the employee's total for this category and sales type picks the
                        // tier. The row's own performance is then multiplied by that tier's rate.
                        decimal sum = saleRes.GetSalePerformance(item.销售员工编号, item.类别编号, item.销售类型);
                        // When the count of rows behind the total is zero, the row is recorded
                        // under this method with zero commission, and no tier is looked up.
                        if (saleRes.GetSelaPerformanceCount(item.销售员工编号, item.类别编号, item.销售类型) == 0)
                        {
                            earning.提成方式 = "分段";
                            earning.提成额 = "0";
                            list.Add(earning);
                        }
                        else
                        {
                            // For example, with a total of 3000 and tiers "1-1000,5;1001-5000,8;",
                            // the 8% tier applies, so a row whose performance is 200 earns 16.
                            decimal money = ComputeSubsection(sum, "分段提成", set, item);
                            earning.提成方式 = "分段";
                            earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                            list.Add(earning);
                        }
                    }

                    #endregion

                    #region 提成方式--分段累加

                    else if (set.RoyaltyTypeName == "分段累加")
                    {
                        // Cumulative tiers: the same employee total and count as the tiered
                        // branch, but each slice of the total is charged at its own tier's rate.
                        decimal sum = saleRes.GetSalePerformance(item.销售员工编号, item.类别编号, item.销售类型);
                        if (saleRes.GetSelaPerformanceCount(item.销售员工编号, item.类别编号, item.销售类型) == 0)
                        {
                            earning.提成方式 = "分段累加";
                            earning.提成额 = "0";
                            list.Add(earning);
                        }
                        else
                        {
                            // ComputeSubsection returns the commission on the whole total here.
                            // For example, a total of 3000 earning 210, with this row's
                            // performance at 600, gives a share of 42.
                            decimal money = ComputeSubsection(sum, "分段累加", set, item);
                            earning.提成方式 = "分段累加";
                            // The commission on the employee's total is shared over their lines
                            // by each line's performance, as the service run does.
                            earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(sum == 0 ? 0 : money * Convert.ToDecimal(item.职位业绩额) / sum), 1));
                            list.Add(earning);
                        }
                    }

                    #endregion

                    #region 提成方式--多数分段少数单个

                    else if (set.RoyaltyTypeName == "多数分段少数单个")
                    {
                        // Mostly tiered, a few per item: for goods, a code listed in the goods
                        // special text is priced per item, and every other goods row is tiered.
                        if (item.销售类型 == "商品")
                        {
                            // This is a substring test on the raw setting text, not a match
                            // against parsed entries.
                            if (set.SpecialGoods.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                // All six special texts are converted each time, whatever the
                                // row's own sales type, because the total query takes all six
                                // lists. Only the times-card list is mapped to card codes.
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                // 取得该消费日期前提成对象的员工的业绩累加
                                decimal sum = saleRes.GetSalePerformanceMoney(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);
                                // A zero count gives zero commission. Otherwise the total picks
                                // the tier, as in the plain tiered method. The method is recorded
                                // as "分段" rather than the setting's name.
                                if (saleRes.GetSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    // The total comes from GetSalePerformanceMoney, filtered by
                                    // the six lists, not from the category-and-type total used by
                                    // the plain tiered method.
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        else if (item.销售类型 == "项目")
                        {
                            // For projects, the special list checked is SpecialUnit; the rest of
                            // the flow is the same as for goods.
                            if (set.SpecialUnit.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                // The total and its count are queried with the same eight
                                // arguments, so they describe the same set of rows.
                                decimal sum = saleRes.GetSalePerformanceMoney(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);

                                if (saleRes.GetSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        else if (item.销售类型 == "办会员卡")
                        {
                            // Member card rows are checked against SpecialMemberCard using the
                            // row's item code.
                            if (set.SpecialMemberCard.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                decimal sum = saleRes.GetSalePerformanceMoney(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);

                                if (saleRes.GetSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        else if (item.销售类型 == "办次卡")
                        {
                            // The row's item code is a card code, while SpecialTimesCard holds
                            // card type codes. The card is therefore loaded first, and the type of
                            // the first card returned is tested.
                            MemberCardControl ContrMemberTimesCard = new MemberCardControl();
                            IList<MemberTimesCard> result2 = ContrMemberTimesCard.LoadMemberTimesCardListCode(item.商品编号, _ShopCode);
                            // This matches how ChangeStr maps the times-card list from type codes
                            // to card codes for the total query.
                            if (set.SpecialTimesCard.Contains(result2[0].CardTypeCode))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                decimal sum = saleRes.GetSalePerformanceMoney(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);
                                if (saleRes.GetSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        else if (item.销售类型 == "卡充值")
                        {
                            // Card top-up rows are checked against SpecialFillCard.
                            if (set.SpecialFillCard.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                decimal sum = saleRes.GetSalePerformanceMoney(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);

                                if (saleRes.GetSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        else if (item.销售类型 == "套盒")
                        {
                            // Box rows are checked against SpecialBox. This is the last sales type
                            // this method handles; any other type adds no record.
                            if (set.SpecialBox.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                decimal sum = saleRes.GetSalePerformanceMoney(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);
                                if (saleRes.GetSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                    }

                    #endregion

                    #region 提成方式--多数单个少数分段

                    else if (set.RoyaltyTypeName == "多数单个少数分段")
                    {
                        // Mostly per item, a few tiered: the test is inverted, so a code that is
                        // not in the special text is priced per item and a listed code is tiered.
                        if (item.销售类型 == "商品")
                        {
                            // Same substring test on the raw setting text as in the opposite
                            // method, with the result negated.
                            if (!set.SpecialGoods.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                // Tiered rows under this method take their total and count from
                                // the GetSingleSalePerformanceMoney* queries rather than the ones
                                // used by the opposite method.
                                decimal sum = saleRes.GetSingleSalePerformanceMoneyDuo(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);
                                if (saleRes.GetSingleSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        // 是项目
                        else if (item.销售类型 == "项目")
                        {
                            // For projects, the SpecialUnit text decides; unlisted projects are
                            // priced per item.
                            if (!set.SpecialUnit.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                decimal sum = saleRes.GetSingleSalePerformanceMoneyDuo(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);

                                if (saleRes.GetSingleSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        // 办会员卡
                        else if (item.销售类型 == "办会员卡")
                        {
                            // Unlisted member cards are priced per item; listed ones are tiered on
                            // the Duo total.
                            if (!set.SpecialMemberCard.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                decimal sum = saleRes.GetSingleSalePerformanceMoneyDuo(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);
                                if (saleRes.GetSingleSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        // 办次卡
                        else if (item.销售类型 == "办次卡")
                        {
                            MemberCardControl ContrMemberTimesCard = new MemberCardControl();
                            IList<MemberTimesCard> result2 = ContrMemberTimesCard.LoadMemberTimesCardListCode(item.商品编号, _ShopCode);
                            // As in the opposite method, the card is resolved to its type before
                            // the list is tested, here with the result negated.
                            if (!set.SpecialTimesCard.Contains(result2[0].CardTypeCode))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                decimal sum = saleRes.GetSingleSalePerformanceMoneyDuo(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);

                                if (saleRes.GetSingleSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        else if (item.销售类型 == "卡充值")
                        {
                            // Unlisted top-ups are priced per item.
                            if (!set.SpecialFillCard.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                decimal sum = saleRes.GetSingleSalePerformanceMoneyDuo(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);
                                if (saleRes.GetSingleSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }
                        else if (item.销售类型 == "套盒")
                        {
                            // Unlisted boxes are priced per item; listed boxes are tiered. Other
                            // sales types add no record under this method.
                            if (!set.SpecialBox.Contains(item.商品编号))
                            {
                                decimal money = ComputeOne(item);
                                earning.提成方式 = "单个";
                                earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                list.Add(earning);
                            }
                            else
                            {
                                //转码
                                string s1 = "";
                                string s2 = "";
                                string s3 = "";
                                string s4 = "";
                                string s5 = "";
                                string s6 = "";
                                s1 = ChangeStr(set.SpecialBox, false);
                                s2 = ChangeStr(set.SpecialUnit, false);
                                s3 = ChangeStr(set.SpecialFillCard, false);
                                s4 = ChangeStr(set.SpecialGoods, false);
                                s5 = ChangeStr(set.SpecialMemberCard, false);
                                s6 = ChangeStr(set.SpecialTimesCard, true);

                                decimal sum = saleRes.GetSingleSalePerformanceMoneyDuo(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1);
                                if (saleRes.GetSingleSalePerformanceMoneyNum(item.销售员工编号, item.类别编号, s4, s2, s5, s6, s3, s1) == 0)
                                {
                                    earning.提成方式 = "分段";
                                    earning.提成额 = "0";
                                    list.Add(earning);
                                }
                                else
                                {
                                    decimal money = ComputeSubsection(sum, "分段提成", set, item);
                                    earning.提成方式 = "分段";
                                    earning.提成额 = Convert.ToString(Math.Round(Convert.ToDouble(money), 1));
                                    list.Add(earning);
                                }
                            }
                        }

                        #endregion
                    }
                }
                // Saving is skipped when no row produced a record, including when the performance
                // list was empty.
                if (list.Count != 0)
                {
                    Sale.SaveEarningResult(list);
                }
            }
        }

        /// <summary>
        /// 分段方法
        /// </summary>
        /// <param name="money">传入在这段时间的累积业绩</param>
        /// <param name="type">提成方式</param>
        /// <param name="set">业绩提成类</param>
        /// <param name="item">详细模型</param>
        /// <returns></returns>
        public decimal ComputeSubsection(decimal money, string type, EmployeeServiceRoyaltySetInfo set, SalePerformanceResult item)
        {

            // Tier text is ';'-separated entries of the form "begin-end,rate", with the rate in
            // percent. Any type other than "分段提成" takes the cumulative branch.
            if (type == "分段提成")
            {
                decimal RoyaltyResult = 0;
                // A trailing ';' leaves an empty last piece, which the filter below skips.
                string[] str = set.RoyaltyRatio.Split(';');
                foreach (string str1 in str)
                {
                    // Skips empty pieces and the entry "1-,", which has no end or rate and could
                    // not be parsed.
                    if (str1 != "" && str1 != "1-,")
                    {
                        // An entry without a '-' or a ',' makes IndexOf return -1, and the
                        // Substring or Parse calls throw.
                        decimal begin = decimal.Parse(str1.Substring(0, str1.IndexOf('-')));
                        decimal end = decimal.Parse(str1.Substring(str1.IndexOf('-') + 1, str1.IndexOf(',') - str1.IndexOf('-') - 1));
                        RoyaltyResult = decimal.Parse(str1.Substring(str1.IndexOf(',') + 1, str1.Length - str1.IndexOf(',') - 1));
                        // The rate is assigned before the range test, so the first tier whose end
                        // is at or above the total wins. If the total is above every end, the last
                        // tier's rate stays.
                        if (money > end)
                        {
                            continue;
                        }
                        break;
                    }
                }
                // Only the rate depends on the total; the amount is the row's own position
                // performance times that rate. A total of 3000 with "1-1000,5;1001-5000,8;"
                // selects 8%.
                return (Convert.ToDecimal(item.职位业绩额) * RoyaltyResult) / 100;
            }
            // leijia
            else
            {
                // Money holds the part of the total not yet charged; the loop takes one slice of
                // it per tier.
                decimal Money = money;
                decimal result = 0;
                string[] str = set.RoyaltyRatio.Split(';');
                // Counts parsed entries. It is compared with the piece count minus one, which
                // marks the last tier when the text ends with a single ';' and contains no skipped
                // "1-," entry.
                int number = 0;
                foreach (string str1 in str)
                {
                    if (str1 != "" && str1 != "1-,")
                    {
                        number++;
                        decimal begin = decimal.Parse(str1.Substring(0, str1.IndexOf('-')));
                        decimal end = decimal.Parse(str1.Substring(str1.IndexOf('-') + 1, str1.IndexOf(',') - str1.IndexOf('-') - 1));
                        decimal RoyaltyResult = decimal.Parse(str1.Substring(str1.IndexOf(',') + 1, str1.Length - str1.IndexOf(',') - 1));
                        // Before the last tier, a total at or beyond a tier's end charges that
                        // tier's full width of end minus begin plus one.
                        if (money >= end && number != str.Length - 1)
                        {
                            // For example, with "1-1000,5;1001-5000,8;5001-99999,10;" and a total
                            // of 3000, the first tier charges 1000 at 5% = 50 and leaves 2000.
                            result = result + (end - begin + 1) * RoyaltyResult / 100;
                            Money = Money - (end - begin + 1);
                        }
                        else
                        {
                            // The remainder is charged at the tier it falls in and the loop ends:
                            // continuing the example, 2000 at 8% = 160, for a commission of 210.
                            result = result + Money * RoyaltyResult / 100;
                            break;
                        }
                    }
                }
                // The result is the commission on the whole total, which ComputeEarning then
                // shares out by row.
                return result;
            }
        }

        /// <summary>
        /// 计算单个方式的提成
        /// </summary>
        /// <param name="item">传入的业绩详细类中有写明是项目还是商品等，和写明人员等</param>
        /// <returns></returns>
        private decimal ComputeOne(SalePerformanceResult item)
        {
            // Per-item pricing: loads the commission rule for the row's sales type, item, position
            // and category, then applies the rule's type. A null rule list gives 0, and so do an
            // empty list and an unknown type.
            IList<ConsumptionTypeRoyalty> result = null;
            ConsumptionTypeRoyaltyControl Control = new ConsumptionTypeRoyaltyControl();
            decimal rs = 0;//用来存储提成的变量
            // 在手动录单的同时产生新的充值卡，在这边销售类型为办会员卡，查询时没有提成。这样的处理时为了这种相反的情况能查出提成
            // 将标准化的销售类型为办会员卡变为会员卡。

            if (item.销售类型 == "办会员卡" || item.销售类型 == "会员卡")
            {
                // The row's sales type is rewritten to the card name, so the rule lookup finds
                // rules stored under "会员卡" for rows labelled either way.
                item.销售类型 = "会员卡";
                result = Control.Load(_ShopCode, item.销售类型, item.商品编号, item.职位编号, "销售", item.类别编号);
            }
            else if (item.销售类型 == "办次卡" || item.销售类型 == "次卡")
            {
                // Times cards are normalized the same way. Their rule is found by the card type
                // name rather than by the card code.
                item.销售类型 = "次卡";
                MemberCardControl ContrMemberTimesCard = new MemberCardControl();
                IList<MemberTimesCard> result2 = ContrMemberTimesCard.LoadMemberTimesCardListCode(item.商品编号, _ShopCode);
                // Load1 is called without the "销售" argument that the other lookups pass. It takes
                // the type name of the first card found for the row's code.
                result = Control.Load1(_ShopCode, item.销售类型, result2[0].CardTypeName, item.职位编号, item.类别编号);
            }
            else
            {
                result = Control.Load(_ShopCode, item.销售类型, item.商品编号, item.职位编号, "销售", item.类别编号);
            }
            // Returns zero before the rule type is read; nothing in the row has been priced yet.
            if (result == null)
            {
                return 0;
            }

            if (result.Count != 0)
            {
                // Only the first rule returned is used.
                if (result[0].RoyaltyType == "固定")
                {
                    // A fixed amount per unit, times the quantity, times the position's
                    // performance ratio. The ratio text must end in one character such as '%': a
                    // value of 10, quantity "3" and "50%" give 15.
                    rs = result[0].RoyaltyVale * int.Parse(item.数量) * decimal.Parse(item.职位业绩比率.Substring(0, item.职位业绩比率.Length - 1)) / 100;
                }
                else if (result[0].RoyaltyType == "比例")
                {
                    // The two objects created here are not read by this branch.
                    ConsumptionInfoControl consump = new ConsumptionInfoControl();
                    ConsumptionInformation num = new ConsumptionInformation();
                    decimal ratio = result[0].RoyaltyVale / 100;
                    // A percentage of the position's performance: 200 at a rule value of 5 gives
                    // 10.
                    rs = Convert.ToDecimal(item.职位业绩额) * ratio;
                }
                // 我记得现在取得的成本不准确（商品的售价是指价格类型为零售的价格）
                else if (result[0].RoyaltyType == "去成本比例")
                {
                    // Cost-deducted ratio: the row's cost is taken out of its performance before
                    // the rate is applied. Only goods, boxes and projects are handled; other types
                    // give 0.
                    if (item.销售类型 == "商品")
                    {
                        GoodsInfo goodsInfo = new GoodsInfo();
                        ConsumptionInfoControl consump = new ConsumptionInfoControl();
                        GoodsControl goodsControl = new GoodsControl();
                        // The goods record supplies a purchase price and a sale price, whose ratio
                        // scales the row's performance into a cost.
                        goodsInfo = goodsControl.NewLoadByGoods(item.商品编号, _ShopCode);

                        decimal cost = 0;
                        // When either price is missing or not positive, cost stays zero and the
                        // whole performance is charged.
                        if (goodsInfo != null && goodsInfo.PurchasePrice > 0 && goodsInfo.Price > 0)
                        {
                            cost = Convert.ToDecimal(item.职位业绩额) * goodsInfo.PurchasePrice / goodsInfo.Price;
                        }
                        decimal ratio = result[0].RoyaltyVale / 100;
                        // Performance of zero or less leaves the result at zero. For example, 200
                        // with purchase 60 and price 100 gives a cost of 120, and (200-120) at 10%
                        // gives 8.
                        if (Convert.ToDecimal(item.职位业绩额) > 0)
                        {
                            rs = (Convert.ToDecimal(item.职位业绩额) - cost) * ratio;
                        }
                    }
                    else if (item.销售类型 == "套盒")
                    {
                        GoodsInfo goodsInfo = new GoodsInfo();
                        ConsumptionInfoControl consump = new ConsumptionInfoControl();
                        // Boxes load their prices through the box lookup and then follow the goods
                        // calculation.
                        goodsInfo = new GoodsControl().LoadByGoodsBox(item.商品编号, _ShopCode);

                        decimal cost = 0;
                        if (goodsInfo != null && goodsInfo.PurchasePrice > 0 && goodsInfo.Price > 0)
                        {
                            cost = Convert.ToDecimal(item.职位业绩额) * goodsInfo.PurchasePrice / goodsInfo.Price;
                        }

                        decimal ratio = result[0].RoyaltyVale / 100;
                        if (Convert.ToDecimal(item.职位业绩额) > 0)
                        {
                            rs = (Convert.ToDecimal(item.职位业绩额) - cost) * ratio;
                        }
                    }
                    else if (item.销售类型 == "项目")
                    {
                        // A project's cost is either a percentage of its price or a fixed amount,
                        // depending on CostType.
                        decimal cost = 0;
                        UnitInfo info1 = new UnitInfo();
                        ConsumptionInfoControl consump = new ConsumptionInfoControl();
                        UnitInfoControl ControlUnitPrice = new UnitInfoControl();
                        info1 = ControlUnitPrice.LoadUnitPrice(item.商品编号, _ShopCode);
                        if (info1 != null)
                        {
                            // For example, price 300 with CostType "%" and CostNum 20 gives a cost
                            // of 60; any other CostType uses CostNum as the amount.
                            if (info1.CostType == "%")
                            {
                                cost = info1.Price * (info1.CostNum / 100);
                            }
                            else
                            {
                                cost = info1.CostNum;
                            }
                        }

                        decimal cost1 = 0;
                        // The cost is scaled by performance over price. A performance of 150
                        // against price 300 and cost 60 gives 30. When no project is found, cost
                        // stays zero and this is skipped.
                        if (cost > 0 && info1.Price > 0)
                        {
                            cost1 = Convert.ToDecimal(item.职位业绩额) * cost / info1.Price;
                        }
                        decimal ratio = result[0].RoyaltyVale / 100;
                        if (Convert.ToDecimal(item.职位业绩额) > 0)
                        {
                            // Continuing the example, (150-30) at a 10% rule gives 12.
                            rs = (Convert.ToDecimal(item.职位业绩额) - cost1) * ratio;
                        }
                    }
                }
            }
            // rs stays zero for empty rule lists, unknown rule types and the unhandled
            // cost-deducted types.
            return rs;
        }

        /// <summary>
        /// 计算入口
        /// </summary>
        public void Compute()
        {
            // Entry point for the performance pass. Each enabled category is processed ticket by
            // ticket, and each ticket's rows are saved before the next ticket is loaded.
            SalePerformanceComputer_Goods SalePerComputerGoods = new SalePerformanceComputer_Goods();

            #region 商品部分有效单据操作
            // A category runs only when its switch is on and its category string is not empty.
            if (_customType.GoodsOnOff && _customType.Good != "")
            {
                // The shared field is overwritten by each section and read only inside that
                // section.
                _validConsumpionListUnit = sala.GetConsumptionCodeGood(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var item in _validConsumpionListUnit)
                    {
                        // 传入有效的单据号
                        FullyConsumptionTicket fullIns = new FullyConsumptionTicket(item.ToString(), _ShopCode).LoadSaleGoodsConsumptionFully(_customType.Code);
                        // Tickets with no consumption lines or no royalty lines are skipped
                        // without saving anything.
                        if (fullIns.ConsumptionList.Count > 0 && fullIns.RoyaltyList.Count > 0)
                        {
                            // Splits the ticket's performance by category for goods. A null or
                            // empty result skips the position step.
                            IList<SalePerformanceResult> list = SalePerComputerGoods.分类业绩计算(_customType, fullIns, "商品");
                            if (list != null && list.Count > 0)
                            {
                                // Spreads the category rows over positions; the returned rows are
                                // what gets saved.
                                IList<SalePerformanceResult> relist = SalePerComputerGoods.职位运算(list, "商品", _ShopCode);
                                // Rows are saved per ticket, so tickets already processed stay
                                // saved if a later ticket throws.
                                sala.SaveResult(relist);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 项目部分
            // Projects follow the same steps, with the project ticket-code query and loader.
            if (_customType.UnitOnOff && _customType.Unit != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeUnit(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var u in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns1 = new FullyConsumptionTicket(u.ToString(), _ShopCode).LoadSaleUnitConsumptionFully(_customType.Code);
                        if (fullIns1.ConsumptionList.Count > 0 && fullIns1.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list1 = SalePerComputerGoods.分类业绩计算(_customType, fullIns1, "项目");
                            if (list1 != null && list1.Count > 0)
                            {
                                IList<SalePerformanceResult> relist1 = SalePerComputerGoods.职位运算(list1, "项目", _ShopCode);
                                sala.SaveResult(relist1);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 会员办卡部分
            // Member card sales, gated by MemberCardOnOff and Transactmembercard.
            if (_customType.MemberCardOnOff && _customType.Transactmembercard != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeMemberCard(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var c in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns2 = new FullyConsumptionTicket(c.ToString(), _ShopCode).LoadSaleMemberCardConsumptionFully(_customType.Code);
                        if (fullIns2.ConsumptionList.Count > 0 && fullIns2.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list2 = SalePerComputerGoods.分类业绩计算(_customType, fullIns2, "办会员卡");
                            if (list2 != null && list2.Count > 0)
                            {
                                IList<SalePerformanceResult> relist2 = SalePerComputerGoods.职位运算(list2, "办会员卡", _ShopCode);
                                sala.SaveResult(relist2);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 次卡部分
            // Times card sales, labelled "办次卡" for the split and position steps.
            if (_customType.TimesCardOnOff && _customType.Transacttimescard != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeTimesCard(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var b in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns3 = new FullyConsumptionTicket(b.ToString(), _ShopCode).LoadSaleTimesCardConsumptionFully(_customType.Code);
                        if (fullIns3.ConsumptionList.Count > 0 && fullIns3.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list3 = SalePerComputerGoods.分类业绩计算(_customType, fullIns3, "办次卡");
                            if (list3 != null && list3.Count > 0)
                            {
                                IList<SalePerformanceResult> relist3 = SalePerComputerGoods.职位运算(list3, "办次卡", _ShopCode);
                                sala.SaveResult(relist3);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 卡充值部分
            // Card top-ups, labelled "卡充值".
            if (_customType.FillCardOnOff && _customType.Fillmembercard != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeFillCard(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var a in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns = new FullyConsumptionTicket(a.ToString(), _ShopCode).LoadSaleRechargeConsumptionFully(_customType.Code);
                        if (fullIns.ConsumptionList.Count > 0 && fullIns.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list3 = SalePerComputerGoods.分类业绩计算(_customType, fullIns, "卡充值");
                            if (list3 != null && list3.Count > 0)
                            {
                                IList<SalePerformanceResult> relist3 = SalePerComputerGoods.职位运算(list3, "卡充值", _ShopCode);
                                sala.SaveResult(relist3);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 套盒部分
            // Boxes, the last of the six ordinary categories, run before any arrears section.
            if (_customType.BoxOnOff && _customType.Box != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeBox(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var a in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns = new FullyConsumptionTicket(a.ToString(), _ShopCode).LoadSaleBoxConsumptionFully(_customType.Code);
                        if (fullIns.ConsumptionList.Count > 0 && fullIns.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list3 = SalePerComputerGoods.分类业绩计算(_customType, fullIns, "套盒");
                            if (list3 != null && list3.Count > 0)
                            {
                                IList<SalePerformanceResult> relist3 = SalePerComputerGoods.职位运算(list3, "套盒", _ShopCode);
                                sala.SaveResult(relist3);
                            }
                        }
                    }
                }
            }
            #endregion

            #region 品种欠款
            // 商品欠款还款部分

            if (_customType.GoodsOnOff && _customType.ArrearsGood != "")
            {
                // Arrears repayments for goods reuse GoodsOnOff but need their own category
                // string. They go through the 还欠款 variants of the split and position steps.
                _validConsumpionListUnit = sala.GetConsumptionCodeArrearsGood(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var item in _validConsumpionListUnit)
                    {
                        // 传入有效的单据号
                        FullyConsumptionTicket fullIns = new FullyConsumptionTicket(item.ToString(), _ShopCode).LoadSaleArrearsGoodsConsumptionFully(_customType.Code);
                        if (fullIns.ConsumptionList.Count > 0 && fullIns.RoyaltyList.Count > 0)
                        {
                            // The repayment rows saved by these sections are the ones that
                            // ComputeEarning prices by sharing a recorded royalty.
                            IList<SalePerformanceResult> list = SalePerComputerGoods.还欠款分类业绩计算(_customType, fullIns, "商品");
                            if (list != null && list.Count > 0)
                            {
                                IList<SalePerformanceResult> relist = SalePerComputerGoods.还欠款职位运算(list, "商品", _ShopCode);
                                sala.SaveResult(relist);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 项目欠款部分
            // Project arrears, gated by UnitOnOff and ArrearsUnit.
            if (_customType.UnitOnOff && _customType.ArrearsUnit != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeArrearsUnit(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var u in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns = new FullyConsumptionTicket(u.ToString(), _ShopCode).LoadSaleArrearsUnitConsumptionFully(_customType.Code);
                        if (fullIns.ConsumptionList.Count > 0 && fullIns.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list1 = SalePerComputerGoods.还欠款分类业绩计算(_customType, fullIns, "项目");
                            if (list1 != null && list1.Count > 0)
                            {
                                IList<SalePerformanceResult> relist = SalePerComputerGoods.还欠款职位运算(list1, "项目", _ShopCode);
                                sala.SaveResult(relist);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 会员办卡欠款还款部分
            // Member card arrears, gated by MemberCardOnOff and ArrearsTransactmembercard.
            if (_customType.MemberCardOnOff && _customType.ArrearsTransactmembercard != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeArrearsMemberCard(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var c in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns = new FullyConsumptionTicket(c.ToString(), _ShopCode).LoadSaleArrearsMemberCardConsumptionFully(_customType.Code);
                        if (fullIns.ConsumptionList.Count > 0 && fullIns.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list = SalePerComputerGoods.还欠款分类业绩计算(_customType, fullIns, "办会员卡");
                            if (list != null && list.Count > 0)
                            {
                                IList<SalePerformanceResult> relist = SalePerComputerGoods.还欠款职位运算(list, "办会员卡", _ShopCode);
                                sala.SaveResult(relist);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 次卡欠款还款部分
            // Times card arrears, loaded through LoadSaleTArrearsTimesCardConsumptionFully.
            if (_customType.TimesCardOnOff && _customType.ArrearsTransacttimescard != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeArrearsTimesCard(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var b in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns = new FullyConsumptionTicket(b.ToString(), _ShopCode).LoadSaleTArrearsTimesCardConsumptionFully(_customType.Code);
                        if (fullIns.ConsumptionList.Count > 0 && fullIns.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list = SalePerComputerGoods.还欠款分类业绩计算(_customType, fullIns, "办次卡");
                            if (list != null && list.Count > 0)
                            {
                                IList<SalePerformanceResult> relist = SalePerComputerGoods.还欠款职位运算(list, "办次卡", _ShopCode);
                                sala.SaveResult(relist);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 卡充值欠款还款部分
            // Card top-up arrears, loaded through LoadSaleTArrearsRechargeConsumptionFully.
            if (_customType.FillCardOnOff && _customType.ArrearsFillmembercard != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeArrearsFillCard(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var a in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns = new FullyConsumptionTicket(a.ToString(), _ShopCode).LoadSaleTArrearsRechargeConsumptionFully(_customType.Code);
                        if (fullIns.ConsumptionList.Count > 0 && fullIns.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list = SalePerComputerGoods.还欠款分类业绩计算(_customType, fullIns, "卡充值");
                            if (list != null && list.Count > 0)
                            {
                                IList<SalePerformanceResult> relist = SalePerComputerGoods.还欠款职位运算(list, "卡充值", _ShopCode);
                                sala.SaveResult(relist);
                            }
                        }
                    }
                }
            }
            #endregion
            #region 套盒欠款还款部分
            // Box arrears, the last section before Compute returns.
            if (_customType.BoxOnOff && _customType.ArrearsBox != "")
            {
                _validConsumpionListUnit = sala.GetConsumptionCodeArrearsBox(_startDate, _endDate, _employeeCode, _positionCode, _ShopCode);
                if (_validConsumpionListUnit != null)
                {
                    foreach (var a in _validConsumpionListUnit)
                    {
                        FullyConsumptionTicket fullIns = new FullyConsumptionTicket(a.ToString(), _ShopCode).LoadSaleArrearsBoxConsumptionFully(_customType.Code);
                        if (fullIns.ConsumptionList.Count > 0 && fullIns.RoyaltyList.Count > 0)
                        {
                            IList<SalePerformanceResult> list = SalePerComputerGoods.还欠款分类业绩计算(_customType, fullIns, "套盒");
                            if (list != null && list.Count > 0)
                            {
                                IList<SalePerformanceResult> relist = SalePerComputerGoods.还欠款职位运算(list, "套盒", _ShopCode);
                                sala.SaveResult(relist);
                            }
                        }
                    }
                }
            }
            #endregion

        }

        #region 私有变量
        IList _validConsumpionList;
        /// <summary>
        /// Holds the ticket codes of the section that is running; each section reloads it before
        /// iterating.
        /// </summary>
        IList _validConsumpionListUnit;
        #endregion

    }
}
