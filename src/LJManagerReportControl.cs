/*
 * Builds T-SQL report queries over consumption, royalty, times-card service, member-card, goods
 * and business income/expense tables. Results come back as an untyped IList of rows, a single
 * decimal, or UnitType entities read through NHibernate HQL. Each public method stands alone: it
 * assembles one query from its arguments and passes it to the inherited LoadListFroSQL or
 * ExecuteSQLForSingle, with a parameter dictionary where one is built. There is no shared state
 * and no required call order. AddCodeParameters is the one shared helper. Most queries drop codes
 * that end in '-' and codes matched by such a code, and write dates as yyyy-MM-dd text.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using XManager.Common;
using NHibernate.Criterion;
using XManager.Model;
using System.Collections;
using System.Data.SqlClient;

namespace XManager.Logic
{
    /// <summary>
    /// 统计报表-经理报表之经理业绩表
    /// </summary>
    public class LJManagerReportControl : LogicBase
    {
        public LJManagerReportControl()
        {
        }

        /// <summary>
        /// Forwards the connection target to LogicBase. The parameterless constructor above calls
        /// the base class's parameterless constructor instead.
        /// </summary>
        public LJManagerReportControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        /// <summary>
        /// Overrides the base type hook with ConsumptionInformation. No method in this class reads
        /// TargetType itself.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(ConsumptionInformation); }
        }

        /// <summary>
        /// Adds each code of a comma-separated list as a parameter and returns their :names.
        /// </summary>
        private static string[] AddCodeParameters(IDictionary<string, object> parameters, string codes)
        {
            // Split keeps every piece, empty ones included. "3,,5" gives three entries, and the
            // middle one becomes an empty-string parameter; an empty input gives one empty entry.
            // Most callers check for an empty list before calling, but LoadSeriesTypeList does
            // not.
            string[] names = codes.Split(',');
            for (int i = 0; i < names.Length; i++)
            {
                // Keys are code0, code1 and so on, in split order, and values are trimmed, so " 3,
                // 5" binds code0="3" and code1="5". Dictionary.Add throws when a key already
                // exists, so the dictionary passed in must not already hold codeN keys. Every
                // caller here passes a fresh dictionary that holds at most shop and job.
                parameters.Add("code" + i, names[i].Trim());
                // The array slot is overwritten with the parameter name. The returned array
                // therefore holds ":code0", ":code1" and so on rather than the codes, and callers
                // splice these names into IN lists or charindex calls.
                names[i] = ":code" + i;
            }
            // The returned array has one name per split piece, so the number of names spliced into
            // the SQL always equals the number of values bound.
            return names;
        }


        #region 获取单项毛利
        /// <summary>
        /// Returns one row per service name for the shop between start and end. Each row has summed
        /// sales, net profit, profit rate, summed unit cost and summed royalty, ordered by name.
        /// DepartMentCode is a comma-separated list of unit type codes; an empty string applies no
        /// type filter.
        /// </summary>
        public IList GetUnitProfit(string ShopCode,string DepartMentCode, DateTime start, DateTime end)
        {
            string sUnitCode = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("shop", ShopCode);
            // Only an exact empty string skips the filter. A null DepartMentCode fails this
            // comparison and reaches AddCodeParameters, where calling Split on null throws.
            if (DepartMentCode != "")
            {
                // Example: "3,5" binds code0=3 and code1=5 and yields " and
                // tbUnitInfo.unittypecode in (:code0,:code1) ". The same fragment is spliced into
                // both halves of the union, so both halves reuse the same parameter names and
                // values.
                sUnitCode = " and tbUnitInfo.unittypecode in (" + string.Join(",", AddCodeParameters(parameters, DepartMentCode)) + ") ";
            }
            // Subquery a stacks service rows from tbConsumptionInformation and times-card rows
            // from tbMemberTimesCardServiceMatter, each with a per-row cost and profit. For cost
            // type '%', cost is sales*costnum/100; otherwise it is costnum itself. Sales 200 with
            // '%' and 30 gives cost 60 and profit 140; a fixed 50 gives cost 50 and profit 150.
            // Times-card rows use unitsales-unitcostprice. A service code X is kept only when it
            // does not end in '-' and no X- row exists. UNION keeps one copy of rows equal in all
            // ten columns.
            string sql = @" select consumegoodsname,sales=sum(sales),profit= ISNULL(sum(profit)-sum(royalty),sum(profit)) ,profitrate=ISNULL((sum(profit)-sum(royalty))/(case when sum(sales) = 0 then 1 else sum(sales) end)*100,(sum(profit))/(case when sum(sales) = 0 then 1 else sum(sales) end)*100),"+
                           @"sumcost=SUM(unitcost),roy=isnull(SUM(royalty),0)"+
                           @" from (select consumptioncode,tbConsumptionInformation.consumegoodscode,tbConsumptionInformation.consumegoodsname,sales,tbConsumptionInformation.price,consumptiondate,"+
                           @" costnum,costtype,profit=(CASE  costtype  WHEN '%'  THEN sales-sales*costnum/100  ELSE  sales-costnum END )"+
                           @" ,unitcost=(CASE  costtype  WHEN '%'  THEN sales*costnum/100  ELSE  costnum END )"+
                           @" from dbo.tbConsumptionInformation,tbUnitInfo where tbConsumptionInformation.consumegoodscode=tbunitinfo.code "+
                           @" and tbConsumptionInformation.shopcode=tbunitinfo.shopcode and consumptiontype='项目' and tbConsumptionInformation.sales<>0 "+
                           @" and tbConsumptionInformation.shopcode=:shop" + sUnitCode +
                           @" and consumptioncode not like '%-' and consumptioncode+'-' not in (select consumptioncode from tbConsumptionInformation where "+
                           @"   consumptioncode like '%-' ) and consumptiondate>='" + start.ToString("yyyy-MM-dd") + @"' and consumptiondate<='" + end.ToString("yyyy-MM-dd") + @"'  union 
                              select distinct ticketnum,unitcode,unitname,unitsales,tbMemberTimesCardServiceMatter.price,
 servicetime,unitcostprice,costtype='',profit=(unitsales-unitcostprice),unitcostprice AS unitcost 
  from tbMemberTimesCardServiceMatter,tbunitinfo where tbMemberTimesCardServiceMatter.unitcode=tbunitinfo.code 
 and tbMemberTimesCardServiceMatter.shopcode=tbunitinfo.shopcode and ticketnum not like '%-' "
                           + @" and tbMemberTimesCardServiceMatter.shopcode=:shop "
                            + sUnitCode
                           + @" and ticketnum+'-' not in (select ticketnum from tbMemberTimesCardServiceMatter where "+
"   ticketnum like '%-' ) and servicetime>='" + start.ToString("yyyy-MM-dd") + @"' and servicetime<='" + end.ToString("yyyy-MM-dd") + @"' 
  and  tbunitinfo.price<>0 and tbMemberTimesCardServiceMatter.shopcode=:shop "
  + @"   ) a"
 + @" left join (select consumptioncode,consumegoodscode,sum(moneyofroyalty) as royalty from dbo.tbConsumptionRoyalty group by consumptioncode,consumegoodscode ) b on "
                           + @" a.consumptioncode=b.consumptioncode    and a.consumegoodscode=b.consumegoodscode group by  consumegoodsname order by consumegoodsname";
            // Royalty is summed per consumption code and item in b and left-joined.
            // ISNULL(sum(profit)-sum(royalty), sum(profit)) falls back to plain profit when no row
            // of the name has royalty: profit 500 with royalty 80 gives 420, and with no royalty
            // it gives 500. The rate divides by summed sales, or by 1 when they sum to 0, so 420
            // on sales 1000 gives 42.
            return LoadListFroSQL(sql, parameters);

        }
        #endregion
        #region 获取单项毛利求和
        /// <summary>
        /// Returns a single row: the total of the per-name net profits for the shop and date range,
        /// built with the same profit and royalty rules as GetUnitProfit. When no row qualifies,
        /// the SQL sum is NULL rather than 0.
        /// </summary>
        public IList GetUnitsProfit(string ShopCode,string DepartMentCode, DateTime start, DateTime end)
        {
            string sUnitCode = "";
            if (DepartMentCode != "")
            {
                // DepartMentCode is written into the IN list as it stands, so it must already be
                // comma-separated SQL literals. GetUnitProfit, by contrast, binds each code as a
                // parameter.
                sUnitCode = " and tbUnitInfo.unittypecode in (" + DepartMentCode + ") ";
            }
            // The inner grouping follows GetUnitProfit but has no unit-cost column, and its lookup
            // of '-' service codes considers only '项目' rows. The shop is written in as a quoted
            // literal rather than bound. The outer select reads only the profit column and adds it
            // over every name.
            string sql = @"select sum(profit) from ( select consumegoodsname,sales=sum(sales),profit= ISNULL(sum(profit)-sum(royalty),sum(profit)) ,profitrate=ISNULL((sum(profit)-sum(royalty))/sum(sales)*100,(sum(profit))/sum(sales)*100) " +
                           @" from (select consumptioncode,tbConsumptionInformation.consumegoodscode,tbConsumptionInformation.consumegoodsname,sales,tbConsumptionInformation.price,consumptiondate," +
                           @" costnum,costtype,profit=(CASE  costtype  WHEN '%'  THEN sales-sales*costnum/100  ELSE  sales-costnum END ) " +
                           @" from dbo.tbConsumptionInformation,tbUnitInfo where tbConsumptionInformation.consumegoodscode=tbunitinfo.code " +
                           @" and tbConsumptionInformation.shopcode=tbunitinfo.shopcode and consumptiontype='项目' and tbConsumptionInformation.sales<>0 " +
                           @" and ConsumptionCode not like '%-' and ConsumptionCode+'-' not in (select ConsumptionCode from tbConsumptionInformation where " +
                           @"   ConsumptionCode like '%-' and consumptiontype = '项目') " + sUnitCode +
                           @"and consumptiondate>='" + start.ToString("yyyy-MM-dd") + @"' and consumptiondate<='" + end.ToString("yyyy-MM-dd") + @"' and tbConsumptionInformation.shopcode='" + ShopCode + @"'
  union 
  select distinct ticketnum,unitcode,unitname,unitsales,tbMemberTimesCardServiceMatter.price,
 servicetime,unitcostprice,costtype='',profit=(unitsales-unitcostprice) 
  from tbMemberTimesCardServiceMatter,tbunitinfo where tbMemberTimesCardServiceMatter.unitcode=tbunitinfo.code 
 and tbMemberTimesCardServiceMatter.shopcode=tbunitinfo.shopcode and ticketnum not like '%-'  " + sUnitCode +
                           @"and ticketnum+'-' not in (select ticketnum from tbMemberTimesCardServiceMatter where " +
"   ticketnum like '%-' )  and servicetime>='" + start.ToString("yyyy-MM-dd") + @"' and servicetime<='" + end.ToString("yyyy-MM-dd") + @"' " +
"  and  tbunitinfo.price<>0 and tbMemberTimesCardServiceMatter.shopcode='" + ShopCode + @"' " + @"   ) a" +
" left join (select consumptioncode,consumegoodscode,sum(moneyofroyalty) as royalty from dbo.tbConsumptionRoyalty group by consumptioncode,consumegoodscode ) b on " +
                           @" a.consumptioncode=b.consumptioncode    and a.consumegoodscode=b.consumegoodscode group by  consumegoodsname ) ComputeJobPerformance";
            return LoadListFroSQL(sql);

        }
        #endregion

        #region 获取单个商品毛利
        /// <summary>
        /// Returns one row per goods name sold in the shop in the date range. Each row has summed
        /// sales, profit (sales minus purchase price per row), profit rate and summed purchase
        /// price, shown as costnum.
        /// </summary>
        public IList GetGoodProfit(string ShopCode, string DepartMentCode, DateTime start, DateTime end)
        {
            string sUnitCode = "";
            if (DepartMentCode != "")
            {
                // DepartMentCode filters tbGoodsInfo.typecode. It is spliced in as written, so it
                // must already be SQL literals.
                sUnitCode = "AND tbGoodsInfo.typecode IN (" + DepartMentCode + ") ";
            }
            // Rows with sales <= 0 are removed before grouping, so each group's sales sum is
            // positive and the rate's division cannot meet zero. Example: one row with sales 300
            // and purchase price 120 gives profit 180 and rate 60. The '-' lookup checks only '商品'
            // rows; a code X is kept when it does not end in '-' and no goods row X- exists.
            string sql = @"SELECT
        consumegoodsname,
        sales = SUM(sales),
        profit = SUM(profit),
        profitrate = SUM(profit)/ SUM(sales) * 100,costnum=sum(purchaseprice)
        
               FROM
            (
                SELECT
                  consumptioncode,
                  tbConsumptionInformation.consumegoodscode,
                  tbConsumptionInformation.consumegoodsname,
                  sales,
                  tbConsumptionInformation.price,
                  consumptiondate,
                  purchaseprice,
                  profit = sales -purchaseprice 
                   FROM
                  dbo.tbConsumptionInformation,
                  tbGoodsInfo 
                  WHERE
                    tbConsumptionInformation.consumegoodscode = tbGoodsInfo.code 
                    AND tbConsumptionInformation.shopcode = tbGoodsInfo.shopcode 
                    AND consumptiontype = '商品' 
                    and consumptioncode not like '%-' and consumptioncode+'-' not in (select consumptioncode from tbConsumptionInformation where consumptioncode like '%-' and consumptiontype = '商品')   " + sUnitCode +
                        @"AND consumptiondate >= '" + start.ToString("yyyy-MM-dd") + @"' 
                    AND consumptiondate <= '" + end.ToString("yyyy-MM-dd") + @"' and tbConsumptionInformation.shopcode='" + ShopCode + @"'
              ) a where a.sales>0
               GROUP BY
               consumegoodsname ";
            return LoadListFroSQL(sql);

        }
        #endregion
        #region 获取单个商品毛利求和
        /// <summary>
        /// Returns one row: the total goods profit over every name that GetGoodProfit lists for the
        /// same arguments. It is NULL when no goods row qualifies.
        /// </summary>
        public IList GetGoodsProfit(string ShopCode, string DepartMentCode, DateTime start, DateTime end)
        {
            string sUnitCode = "";
            if (DepartMentCode != "")
            {
                sUnitCode = "AND tbGoodsInfo.typecode IN (" + DepartMentCode + ") ";
            }
            // The inner select repeats GetGoodProfit's grouping, including its sales > 0 filter,
            // and the outer select reads only its profit column.
            string sql = @"select sum(profit) from (SELECT
        consumegoodsname,
        sales = SUM(sales),
        profit = SUM(profit),
        profitrate = SUM(profit)/ SUM(sales) * 100
               FROM
            (
                SELECT
                  consumptioncode,
                  tbConsumptionInformation.consumegoodscode,
                  tbConsumptionInformation.consumegoodsname,
                  sales,
                  tbConsumptionInformation.price,
                  consumptiondate,
                  purchaseprice,
                  profit = sales -purchaseprice 
                   FROM
                  dbo.tbConsumptionInformation,
                  tbGoodsInfo 
                  WHERE
                    tbConsumptionInformation.consumegoodscode = tbGoodsInfo.code 
                    AND tbConsumptionInformation.shopcode = tbGoodsInfo.shopcode 
                    AND consumptiontype = '商品' and consumptioncode not like '%-' and consumptioncode+'-' not in (select consumptioncode from tbConsumptionInformation where consumptioncode like '%-' and consumptiontype = '商品')  " + sUnitCode +
                        @"AND consumptiondate >= '" + start.ToString("yyyy-MM-dd") + @"' 
                    AND consumptiondate <= '" + end.ToString("yyyy-MM-dd") + @"' and tbConsumptionInformation.shopcode='" + ShopCode + @"' 
              ) a where a.sales>0
               GROUP BY
               consumegoodsname ) ComputeJobPerformance ";
            return LoadListFroSQL(sql);

        }
        #endregion
        #region 总耗用成本
        /// <summary>
        /// Returns one row with the sum of total over goods change notes whose OperateType is '耗用',
        /// for the shop and date range. DepartMentCode, spliced in raw, can limit the goods type
        /// codes. With no qualifying note the sum is NULL.
        /// </summary>
        public IList GetUsedCostSum(string ShopCode,string DepartMentCode, DateTime start, DateTime end)
        {
            string sUnitCode = "";
            if (DepartMentCode != "")
            {
                sUnitCode = " AND tbGoodsInfo.typecode IN (" + DepartMentCode + ")  ";
            }
            // tbGoodsInfo is matched on code only; the shop test applies to the change note. Both
            // adddate bounds are bare yyyy-MM-dd text, which compares as midnight of that day, so
            // a note stamped later on the end day falls outside the range.
            string sql = @"SELECT
   SUM(total) AS tol
FROM
      tbGoodsChangeNoteRegister,
      tbGoodsInfo
WHERE
     tbGoodsChangeNoteRegister.GoodsCode = tbGoodsInfo.Code
     AND OperateType = '耗用'
    " + sUnitCode + @"
    AND tbGoodsChangeNoteRegister.adddate >= '" + start.ToString("yyyy-MM-dd") + @"'
     AND tbGoodsChangeNoteRegister.adddate <= '" + end.ToString("yyyy-MM-dd") + @"' and tbGoodsChangeNoteRegister.shopcode='" + ShopCode + @"'";
            return LoadListFroSQL(sql);

        }
        #endregion
        #region 后台人员产出情况
        /// <summary>
        /// Returns the summed royalty Price per employee, highest first, for service items in the
        /// shop and date range. A service item is one whose consumegoodscode is found in tbUnitInfo
        /// under a level-1 mUnitType. Card-opening and recharge types are left out, and rows whose
        /// Price is not above 0 are dropped before summing.
        /// </summary>
        public IList GetEmployeeServiceCost(string ShopCode,string DepartMentCode, DateTime start, DateTime end)
        {
            string sUnitCode = "";
            if (DepartMentCode != "")
            {
                // The codes go into the IN list unquoted, exactly as given in DepartMentCode.
                sUnitCode = " AND tbUnitInfo.UnitTypeCode IN (" + DepartMentCode + ") ";
            }
            // Every joined table is pinned to the shop, so a royalty row matches only when its
            // employee, unit and unit type are recorded under that shop. The '-' lookup uses the
            // same shop, range and excluded types as the outer rows: code X is kept only when it
            // does not end in '-' and no qualifying X- exists.
            string sql = @"SELECT
      EmployeeCode,
      EmployeeName,
      SUM(Price) Price
   FROM
        (
             SELECT tbConsumptionRoyalty.shopcode,
                   tbConsumptionRoyalty.ConsumptionCode,
                   tbConsumptionRoyalty.EmployeeCode,
                  tbConsumptionRoyalty.EmployeeName,
                 tbConsumptionRoyalty.Price,
                tbConsumptionRoyalty.AddDate,
               mUnitType.code,
              mUnitType.name,
             tbEmployeeInfo.JobCode,
            tbEmployeeInfo.JobName 
        FROM
            tbConsumptionRoyalty,
           tbEmployeeInfo,
           mUnitType,
           tbUnitInfo
        WHERE
           tbConsumptionRoyalty.employeecode = tbEmployeeInfo.employeenum
           AND tbConsumptionRoyalty.consumegoodscode = tbUnitInfo.code
           AND tbUnitInfo.UnitTypeCode = mUnitType.code
           AND mUnitType.level = 1 and tbConsumptionRoyalty.ConsumptionCode not like '%-' and tbConsumptionRoyalty.ConsumptionCode + '-' not in (select consumptioncode from tbConsumptionRoyalty where 
   ConsumptionCode like  '%-' and shopcode = '" + ShopCode + @"' and adddate >= '" + start.ToString("yyyy-MM-dd") + @"'  
   AND adddate <= '" + end.ToString("yyyy-MM-dd") + @"' and ConsumptionType NOT IN ('办次卡', '办会员卡', '充值')  ) 
           AND tbConsumptionRoyalty.ConsumptionType NOT IN ('办次卡', '办会员卡', '充值')
           " + sUnitCode + @"
         AND tbConsumptionRoyalty.adddate >= '" + start.ToString("yyyy-MM-dd") + @"'  
   AND tbConsumptionRoyalty.adddate <= '" + end.ToString("yyyy-MM-dd") + @"' and tbConsumptionRoyalty.shopcode='" + ShopCode + @"' 
  and tbEmployeeInfo.shopcode='" + ShopCode + @"' and mUnitType.shopcode='" + ShopCode + @"' and tbUnitInfo.shopcode='" + ShopCode + @"' 
     ) a where price>0 
GROUP BY
      EmployeeCode,
      EmployeeName order by price desc";
            return LoadListFroSQL(sql);

        }
        /// <summary>
        /// Returns one row holding the total of the per-employee sums that GetEmployeeServiceCost
        /// builds. Rows are not filtered by Price &gt; 0 here, so the total covers every price the
        /// inner filters keep.
        /// </summary>
        public IList GetEmployeesServiceCost(string ShopCode, string DepartMentCode, DateTime start, DateTime end)
        {
            string sUnitCode = "";
            if (DepartMentCode != "")
            {
                sUnitCode = " AND tbUnitInfo.UnitTypeCode IN (" + DepartMentCode + ") ";
            }
            string sql = @"SELECT SUM(Price)  as price FROM (SELECT
      EmployeeCode,
      EmployeeName,
      SUM(Price) Price
   FROM
        (
             SELECT tbConsumptionRoyalty.shopcode,
                   tbConsumptionRoyalty.ConsumptionCode,
                   tbConsumptionRoyalty.EmployeeCode,
                  tbConsumptionRoyalty.EmployeeName,
                 tbConsumptionRoyalty.Price,
                tbConsumptionRoyalty.AddDate,
               mUnitType.code,
              mUnitType.name,
             tbEmployeeInfo.JobCode,
            tbEmployeeInfo.JobName 
        FROM
            tbConsumptionRoyalty,
           tbEmployeeInfo,
           mUnitType,
           tbUnitInfo
        WHERE
           tbConsumptionRoyalty.employeecode = tbEmployeeInfo.employeenum
           AND tbConsumptionRoyalty.consumegoodscode = tbUnitInfo.code
           AND tbUnitInfo.UnitTypeCode = mUnitType.code
           AND mUnitType.level = 1 and tbConsumptionRoyalty.ConsumptionCode not like '%-' and tbConsumptionRoyalty.ConsumptionCode + '-' not in (select consumptioncode from tbConsumptionRoyalty where 
   ConsumptionCode like  '%-' and shopcode = '" + ShopCode + @"' and adddate >= '" + start.ToString("yyyy-MM-dd") + @"'  
   AND adddate <= '" + end.ToString("yyyy-MM-dd") + @"' and ConsumptionType NOT IN ('办次卡', '办会员卡', '充值')   )
           AND tbConsumptionRoyalty.ConsumptionType NOT IN ('办次卡', '办会员卡', '充值')
           " + sUnitCode + @"
         AND tbConsumptionRoyalty.adddate >= '" + start.ToString("yyyy-MM-dd") + @"'  
   AND tbConsumptionRoyalty.adddate <= '" + end.ToString("yyyy-MM-dd") + @"' and tbConsumptionRoyalty.shopcode='" + ShopCode + @"'
  and tbEmployeeInfo.shopcode='" + ShopCode + @"' and mUnitType.shopcode='" + ShopCode + @"' and tbUnitInfo.shopcode='" + ShopCode + @"' 
     )  a
GROUP BY
      EmployeeCode,
      EmployeeName ) ComputeJobPerformance";
            return LoadListFroSQL(sql);

        }
        #endregion

        #region 按人员、部门统计利润率

        /// <summary>
        /// Returns a profit rate in percent for each employee. It draws on three sources: service
        /// sales (u), goods sales (g) and times-card services (ck). Each sale's share is weighted
        /// by the employee's part of the royalty on that sale. Department is a comma-separated list
        /// of type codes matched with charindex; an empty string applies no department filter.
        /// </summary>
        public IList GetEmployeesProfitRate(string ShopCode, DateTime start, DateTime end, string Department)
        {
            // Both scopes start as a single space. When Department is empty, splicing them into
            // the SQL adds only whitespace.
            string strDepartmentScope = " ";
            string strDepartment = " ";
            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                foreach (string stemp in shopCodesArray)
                {
                    // Each trimmed code goes in unquoted, so charindex receives it as a SQL
                    // literal. UnitTypeCode is tested in the service and times-card parts, and
                    // TypeCode in the goods part.
                    strDepartmentScope += "charindex(" + stemp.Trim() + ",UnitTypeCode)>0 or ";
                    strDepartment += "charindex(" + stemp.Trim() + ",TypeCode)>0 or ";
                }
                if (strDepartmentScope != "")
                {
                    // Cuts the final "or " from the loop output and wraps the rest. Example:
                    // "01,02" builds " charindex(01,UnitTypeCode)>0 or
                    // charindex(02,UnitTypeCode)>0 or " and becomes " and (
                    // charindex(01,UnitTypeCode)>0 or charindex(02,UnitTypeCode)>0 )".
                    strDepartmentScope = " and (" + strDepartmentScope.Substring(0, strDepartmentScope.Length - 3) + ")";
                    strDepartment = " and (" + strDepartment.Substring(0, strDepartment.Length - 3) + ")";
                }

            }
           
            // The outer rate is (profit+profitc)/(sales+price)*100. A missing sales or price
            // becomes 0.0000001 in the denominator and 0 in the numerator. NULLIF turns a zero
            // denominator into NULL, so the rate comes out NULL instead of raising a divide error.
            // In u and g, the weight is the employee's moneyofroyalty over the royalty summed for
            // that code, or 0 when that sum is 0 or NULL. Royalties of 30 and 70 give weights 0.3
            // and 0.7, so sales of 500 split into 150 and 350. Service profit subtracts the code's
            // royalty total before weighting.
            string sql = "select employeecode=isnull(ug.employeecode,ck.employeecode),profitRate=(isnull(profit,0)+isnull(profitc,0))/nullif((isnull(sales,0.0000001)+isnull(price,0.0000001)),0)*100 FROM " +
           @"(select employeecode=isnull(u.employeecode,g.employeecode),profit=(isnull(profitu,0)+isnull(profitg,0)),sales=isnull(salesu,0)+isnull(salesg,0) FROM " +
           @"(select employeecode,salesu=sum(sales*royaltyratio), profitu= sum((profit-sumroyalty)*royaltyratio) from (" +
           @"  select c.consumptioncode,c.consumegoodscode,c.consumegoodsname,sales,  " +
           @"  c.price,consumptiondate,  " +
           @"  t.costnum,t.costtype,profit=(CASE  costtype  WHEN '%'  THEN sales-sales*costnum/100  ELSE  sales-costnum END ),employeecode,sumroyalty,royaltyRatio  " +
           @"  from tbConsumptionInformation c ,tbUnitInfo t,(" +
           @"  select a.consumptioncode,employeecode,sumroyalty,royaltyRatio=(case isnull(sumroyalty,0) when 0 then 0 else isnull(moneyofroyalty/nullif(sumroyalty,0),0) end),a.consumegoodscode from " +
           @"  (SELECT consumptioncode,employeecode,moneyofroyalty,consumegoodscode FROM tbConsumptionRoyalty WHERE adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<='" + end.ToString("yyyy-MM-dd") + @"' ) a " +
           @"  left join " +
           @"  (SELECT consumptioncode,sum(moneyofroyalty) as sumroyalty FROM tbConsumptionRoyalty WHERE consumptiontype ='项目' and adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<='" + end.ToString("yyyy-MM-dd") + @"'  " +
           @"  group by consumptioncode) b on a.consumptioncode=b.consumptioncode  " +
           @"  ) r where c.consumptioncode=r.consumptioncode and   " +
           @"  c.consumegoodscode=t.code and r.consumegoodscode=t.code and consumptiontype='项目'  and left(c.consumptioncode,13) not in   " +
           @"  (select left(consumptioncode,13) from tbConsumptionInformation where consumptiontype='项目'   " +
           @"  and right(consumptioncode,1)='-')  AND c.shopcode='" + ShopCode + @"' " + strDepartmentScope + @" ) s group by employeecode) u " +
           @" FULL JOIN  " +
           @" (select employeecode,salesg=sum(sales*royaltyratio), profitg= sum(profit*royaltyratio) from (" +
           @"  select c.consumptioncode,  " +
           @"  c.consumegoodscode, c.consumegoodsname,  " +
           @"  sales,  " +
           @"  c.price,  " +
           @"  consumptiondate,  " +
           @"  purchaseprice,  " +
           @"  profit = sales -purchaseprice  ,employeecode,sumroyalty,royaltyRatio  " +
           @"  from tbConsumptionInformation c ,tbgoodsInfo g,(" +
           @"  select a.consumptioncode,employeecode,sumroyalty,royaltyRatio=(case isnull(sumroyalty,0) when 0 then 0 else isnull(moneyofroyalty/nullif(sumroyalty,0),0) end),a.consumegoodscode from " +
           @"  (SELECT consumptioncode,employeecode,moneyofroyalty,consumegoodscode FROM tbConsumptionRoyalty WHERE adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<='" + end.ToString("yyyy-MM-dd") + @"' ) a " +
           @"  left JOIN " +
           @"  (SELECT consumptioncode,sum(moneyofroyalty) as sumroyalty FROM tbConsumptionRoyalty WHERE consumptiontype ='商品' and adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<='" + end.ToString("yyyy-MM-dd") + @"'  " +
           @"  group by consumptioncode) b on a.consumptioncode=b.consumptioncode  " +
           @"  ) r where c.consumptioncode=r.consumptioncode and   " +
           @"  c.consumegoodscode=g.code and r.consumegoodscode=g.code and consumptiontype='商品'  and left(c.consumptioncode,13) not in   " +
           @"  (select left(consumptioncode,13) from tbConsumptionInformation where consumptiontype='商品'   " +
           @"  and right(consumptioncode,1)='-')  AND c.shopcode='" + ShopCode + @"'" + strDepartment + @" ) s group by employeecode) g "+
           @" ON u.employeecode=g.employeecode) ug  "+
           @"  FULL JOIN  " +
           @"  (select employeecode,price=SUM(price*isnull(royaltyratio,0)), profitc= sum((isnull(profit,0)-isnull(sumroyalty,0))*isnull(royaltyratio,0)) from (" +
           @"  select c.ticketnum,c.unitcode,  " +
           @"  c.price,profit=c.Price-c.unitcostprice  " +
           @"  ,employeecode,sumroyalty,royaltyRatio   " +
           @"  from tbMemberTimesCardServiceMatter c, (" +
		   @"  select a.consumptioncode,a.employeecode,sumroyalty=(case sumroyaltyItem-sumroyalty when 0 then moneyofroyalty else sumroyaltyItem end),royaltyRatio=(case sumroyaltyItem-sumroyalty when 0 then moneyofroyalty/nullif(sumroyalty,0) else moneyofroyalty/nullif(sumroyaltyItem,0) end),a.consumegoodscode from " +
           @"  (SELECT consumptioncode,employeecode,moneyofroyalty,consumegoodscode FROM  tbConsumptionRoyalty, tbUnitInfo "+
			@"where  tbConsumptionRoyalty.ConsumeGoodsCode=tbUnitInfo.Code and  "+
			@"tbConsumptionRoyalty.adddate>='" + start.ToString("yyyy-MM-dd") + @"'  "+ 
		   @"  and tbConsumptionRoyalty.adddate<='" + end.ToString("yyyy-MM-dd") + @"'"+
			@"AND ConsumptionType  IN('项目','次卡服务') " + strDepartmentScope + @") a " +
           @"  left join " +
           @"  (SELECT consumptioncode,sum(moneyofroyalty) as sumroyalty,employeecode FROM  tbConsumptionRoyalty, tbUnitInfo "+
			@"where  tbConsumptionRoyalty.ConsumeGoodsCode=tbUnitInfo.Code and  "+
			@"tbConsumptionRoyalty.adddate>='" + start.ToString("yyyy-MM-dd") + @"' and tbConsumptionRoyalty.adddate<='" + end.ToString("yyyy-MM-dd") + @"'   "+
			@" AND ConsumptionType  IN('项目','次卡服务') " + strDepartmentScope + @"
  group by consumptioncode,employeecode) b on a.consumptioncode=b.consumptioncode AND a. employeecode=b.employeecode " +
           @" LEFT JOIN    "+
           @"( SELECT distinct consumptioncode,sum(moneyofroyalty) as sumroyaltyItem FROM  tbConsumptionRoyalty, tbUnitInfo "+
			@"where    tbConsumptionRoyalty.ConsumeGoodsCode=tbUnitInfo.Code and  "+
			@"tbConsumptionRoyalty.adddate>='" + start.ToString("yyyy-MM-dd") + @"'  "+ 
		   @"  and tbConsumptionRoyalty.adddate<='" + end.ToString("yyyy-MM-dd") + @"'"+
			@"AND ConsumptionType  IN('项目','次卡服务')   "+
  @" group by consumptioncode,consumptionorder) c  "+
  @"  ON   c.consumptioncode=b.consumptioncode AND a.consumptioncode=c.consumptioncode  " +
  @"  AND   a.employeecode=b.employeecode AND a.employeecode=b.employeecode   " +
           @" ) r where c.ticketnum=r.consumptioncode and   " +
           @" c.UnitCode=r.consumegoodscode  AND r.employeecode=c.EmployeeNum " +
           @" and left(c.ticketnum,15) not in   " +
           @" (select left(ticketnum,15) from tbMemberTimesCardServiceMatter where   " +
           @"  right(ticketnum,1)='-')  AND c.shopcode='" + ShopCode + @"' " +
           @" ) s group by employeecode) ck ON ug.employeecode=ck.employeecode";
            // In ck, royalty is summed per code and employee (sumroyalty) and per code and
            // consumption order (sumroyaltyItem). When the two totals are equal, the weight is
            // moneyofroyalty over sumroyalty, and the row's own moneyofroyalty is used as
            // sumroyalty. Otherwise the weight is moneyofroyalty over sumroyaltyItem, so a row of
            // 40 against an item total of 100 gives 0.4. Matter profit is Price minus
            // unitcostprice minus sumroyalty, then weighted. The FULL JOINs keep employees present
            // in any one source.
            return LoadListFroSQL(sql);
        }

        #endregion

        #region 前台人员接待次数

        /// <summary>
        /// Returns, for each employee, the count of '项目' and '次卡服务' royalty rows in the shop (num)
        /// and the same count over all employees (snum). It also returns num as a percent of snum;
        /// 3 of 12 rows gives 25.
        /// </summary>
        public IList GetEmployeesServiceNumInAll(string ShopCode,DateTime start,DateTime end)
        {
            // The end bound uses < against a bare date, so rows on the end day are not counted. A
            // row is kept when its code does not end in '-' and is not what remains of a
            // qualifying '-' code once its last character is removed. Subquery b yields one row,
            // so the comma join attaches snum to every employee. Casting both counts to decimal
            // avoids integer division.
            string sql = "  select employeecode, num,snum,rate=cast(num as decimal)/cast(snum as decimal)*100 from  "+
                         " (select employeecode,num=count(consumptioncode) from dbo.tbConsumptionRoyalty   "+
	                         "where consumptiontype in ('项目','次卡服务') and shopcode='"+ShopCode+@"' and adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<'" + end.ToString("yyyy-MM-dd") + @"' and right(consumptioncode,1) <>'-' and consumptioncode not in   "+
                             "(select left(consumptioncode,len(consumptioncode)-1) from tbConsumptionRoyalty where   "+
	                             "right(consumptioncode,1)='-' and consumptiontype in ('项目','次卡服务') and shopcode='"+ShopCode+@"' and adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<'" + end.ToString("yyyy-MM-dd") + @"') "+
                         "group by employeecode ) a, "+
                         " (select snum=count(consumptioncode) from dbo.tbConsumptionRoyalty   "+
	                         "where consumptiontype in ('项目','次卡服务') and shopcode='"+ShopCode+@"' and adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<'" + end.ToString("yyyy-MM-dd") + @"' and right(consumptioncode,1) <>'-' and consumptioncode not in   "+
                             "(select left(consumptioncode,len(consumptioncode)-1) from tbConsumptionRoyalty where   "+
	                             "right(consumptioncode,1)='-' and consumptiontype in ('项目','次卡服务') and shopcode='"+ShopCode+@"' and adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<'" + end.ToString("yyyy-MM-dd") + @"') "+
                         ") b ";

            return LoadListFroSQL(sql);

        }
        #endregion

        #region 按门店统计利润率
        /// <summary>
        /// Returns one row with the shop-wide profit rate in percent. It uses the same three
        /// sources as GetEmployeesProfitRate but sums profits and sales across employees before
        /// dividing. Department works the same way: a comma-separated list tested with charindex,
        /// empty for no filter.
        /// </summary>
        public IList ShopProfitRate(string ShopCode, DateTime start, DateTime end, string Department)
        {
            string strDepartmentScope = " ";
            string strDepartment = " ";
            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                foreach (string stemp in shopCodesArray)
                {
                    strDepartmentScope += "charindex(" + stemp.Trim() + ",UnitTypeCode)>0 or ";
                    strDepartment += "charindex(" + stemp.Trim() + ",TypeCode)>0 or ";
                }
                if (strDepartmentScope != "")
                {
                    // Same trimming as in GetEmployeesProfitRate: the three characters "or " are
                    // cut before the condition is wrapped in " and (...)".
                    strDepartmentScope = " and (" + strDepartmentScope.Substring(0, strDepartmentScope.Length - 3) + ")";
                    strDepartment = " and (" + strDepartment.Substring(0, strDepartment.Length - 3) + ")";
                }

            }

            // Differences from GetEmployeesProfitRate change the results. A missing sum becomes
            // 0.0001. The service weight is 1 when sumroyalty is 0, while goods stays 0; a NULL
            // sumroyalty matches no CASE branch and gives a NULL weight. The times-card part also
            // requires c.servicestamp to equal consumptionorder, and it groups both royalty totals
            // by consumptionorder. Example: profits 300 and 100 over sales 1000 and prices 600
            // give 400/1600*100 = 25.
            string sql = "select profitRate=(isnull(sum(profit),0)+isnull(sum(profitc),0))/(isnull(sum(sales),0.0001)+isnull(sum(price),0.0001))*100 FROM "+
            @"(select employeecode=isnull(u.employeecode,g.employeecode),profit=(isnull(profitu,0)+isnull(profitg,0)),sales=isnull(salesu,0)+isnull(salesg,0) FROM " +
            @"(select employeecode,salesu=sum(sales*royaltyratio), profitu= sum((profit-sumroyalty)*royaltyratio) from (" +
            @"  select c.consumptioncode,c.consumegoodscode,c.consumegoodsname,sales,  " +
            @"  c.price,consumptiondate,  " +
            @"  t.costnum,t.costtype,profit=(CASE  costtype  WHEN '%'  THEN sales-sales*costnum/100  ELSE  sales-costnum END ),employeecode,sumroyalty,royaltyRatio  " +
            @"  from tbConsumptionInformation c ,tbUnitInfo t,(" +
            @"  select a.consumptioncode,employeecode,sumroyalty,royaltyRatio=(case sumroyalty when 0 then 1 else moneyofroyalty/nullif(sumroyalty,0) end),a.consumegoodscode from " +
            @"  (SELECT consumptioncode,employeecode,moneyofroyalty,consumegoodscode FROM tbConsumptionRoyalty WHERE adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<='" + end.ToString("yyyy-MM-dd") + @"' ) a " +
            @"  left join " +
            @"  (SELECT consumptioncode,sum(moneyofroyalty) as sumroyalty FROM tbConsumptionRoyalty WHERE consumptiontype ='项目' and adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<='" + end.ToString("yyyy-MM-dd") + @"'  " +
            @"  group by consumptioncode) b on a.consumptioncode=b.consumptioncode  " +
            @"  ) r where c.consumptioncode=r.consumptioncode and   " +
            @"  c.consumegoodscode=t.code and r.consumegoodscode=t.code and consumptiontype='项目'  and left(c.consumptioncode,13) not in   " +
            @"  (select left(consumptioncode,13) from tbConsumptionInformation where consumptiontype='项目'   " +
            @"  and right(consumptioncode,1)='-')  AND c.shopcode='" + ShopCode + @"' " + strDepartmentScope + @" ) s group by employeecode) u " +
            @" FULL JOIN  " +
            @" (select employeecode,salesg=sum(sales*royaltyratio), profitg= sum(profit*royaltyratio) from (" +
            @"  select c.consumptioncode,  " +
            @"  c.consumegoodscode, c.consumegoodsname,  " +
            @"  sales,  " +
            @"  c.price,  " +
            @"  consumptiondate,  " +
            @"  purchaseprice,  " +
            @"  profit = sales -purchaseprice  ,employeecode,sumroyalty,royaltyRatio  " +
            @"  from tbConsumptionInformation c ,tbgoodsInfo g,(" +
            @"  select a.consumptioncode,employeecode,sumroyalty,royaltyRatio=(case sumroyalty when 0 then 0 else moneyofroyalty/nullif(sumroyalty,0) end),a.consumegoodscode from " +
            @"  (SELECT consumptioncode,employeecode,moneyofroyalty,consumegoodscode FROM tbConsumptionRoyalty WHERE adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<='" + end.ToString("yyyy-MM-dd") + @"' ) a " +
            @"  left JOIN " +
            @"  (SELECT consumptioncode,sum(moneyofroyalty) as sumroyalty FROM tbConsumptionRoyalty WHERE consumptiontype ='商品' and adddate>='" + start.ToString("yyyy-MM-dd") + @"' and adddate<='" + end.ToString("yyyy-MM-dd") + @"'  " +
            @"  group by consumptioncode) b on a.consumptioncode=b.consumptioncode  " +
            @"  ) r where c.consumptioncode=r.consumptioncode and   " +
            @"  c.consumegoodscode=g.code and r.consumegoodscode=g.code and consumptiontype='商品'  and left(c.consumptioncode,13) not in   " +
            @"  (select left(consumptioncode,13) from tbConsumptionInformation where consumptiontype='商品'   " +
            @"  and right(consumptioncode,1)='-')  AND c.shopcode='" + ShopCode + @"'" + strDepartment + @" ) s group by employeecode) g " +
            @" ON u.employeecode=g.employeecode) ug  " +
            @"  FULL JOIN  " +
            @"  (select employeecode,price=SUM(price*royaltyratio), profitc= sum((profit-sumroyalty)*royaltyratio) from (" +
            @"  select c.ticketnum,c.unitcode,  " +
            @"  c.price,profit=c.Price-c.unitcostprice  " +
            @"  ,employeecode,sumroyalty,royaltyRatio   " +
            @"  from tbMemberTimesCardServiceMatter c, (" +
            @"  select a.consumptioncode,a.consumptionorder,a.employeecode,sumroyalty=(case sumroyaltyItem-sumroyalty when 0 then moneyofroyalty else sumroyaltyItem end),royaltyRatio=(case sumroyaltyItem-sumroyalty when 0 then moneyofroyalty/nullif(sumroyalty,0) else moneyofroyalty/nullif(sumroyaltyItem,0) end),a.consumegoodscode from " +
            @"  (SELECT consumptioncode,employeecode,moneyofroyalty,consumegoodscode,consumptionorder  FROM tbConsumptionRoyalty , tbUnitInfo "+
			@"where  "+
			@"tbConsumptionRoyalty.ConsumeGoodsCode=tbUnitInfo.Code and  "+
			@"tbConsumptionRoyalty.adddate>='" + start.ToString("yyyy-MM-dd") + @"'  "+ 
			@"and tbConsumptionRoyalty.adddate<='" + end.ToString("yyyy-MM-dd") + @"'"+strDepartmentScope +
			@") a " +
           @"  left join " +
           @"  (SELECT  consumptioncode,sum(moneyofroyalty) as sumroyalty,employeecode,consumptionorder FROM  tbConsumptionRoyalty, tbUnitInfo "+
			@"where  "+
			@"tbConsumptionRoyalty.ConsumeGoodsCode=tbUnitInfo.Code and  "+
			@"tbConsumptionRoyalty.adddate>='" + start.ToString("yyyy-MM-dd") + @"' and tbConsumptionRoyalty.adddate<='" + end.ToString("yyyy-MM-dd") + @"'   "+
			@" AND ConsumptionType  IN('项目','次卡服务') " + strDepartmentScope +
  @" group by consumptioncode,employeecode,consumptionorder) b on a.consumptioncode=b.consumptioncode AND a. employeecode=b.employeecode " +
           @" LEFT JOIN    "+
           @"( SELECT distinct consumptioncode,sum(moneyofroyalty) as sumroyaltyItem ,consumptionorder FROM  tbConsumptionRoyalty, tbUnitInfo "+
			@"where    "+
			@"tbConsumptionRoyalty.ConsumeGoodsCode=tbUnitInfo.Code and  "+
			@"tbConsumptionRoyalty.adddate>='" + start.ToString("yyyy-MM-dd") + @"'  "+ 
		   @"  and tbConsumptionRoyalty.adddate<='" + end.ToString("yyyy-MM-dd") + @"'"+
			@"AND ConsumptionType  IN('项目','次卡服务')   "+
  @" group by consumptioncode,consumptionorder) c  "+
  @"  ON   c.consumptioncode=b.consumptioncode AND a.consumptioncode=c.consumptioncode   " +
  @"  AND   a.employeecode=b.employeecode AND a.employeecode=b.employeecode     " +
  @"  and c.consumptionorder=a.consumptionorder and c.consumptionorder=b.consumptionorder" +
           @" ) r where c.ticketnum=r.consumptioncode and c.servicestamp=r.consumptionorder and   " +
           @" c.UnitCode=r.consumegoodscode  AND r.employeecode=c.EmployeeNum " +
           @" and left(c.ticketnum,15) not in   " +
           @" (select left(ticketnum,15) from tbMemberTimesCardServiceMatter where   " +
           @"  right(ticketnum,1)='-')  AND c.shopcode='" + ShopCode + @"' " +
           @" ) s group by employeecode) ck ON ug.employeecode=ck.employeecode";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 开会员卡数量
        /// <summary>
        /// Returns royalty rows with consumption details from v_ConsumptionInformation, ordered by
        /// consumption date. It covers member consumptions, member-card openings and walk-in
        /// consumptions. Department, when given, is a comma-separated SQL list matched against
        /// DepartMentCode; an empty Department applies no department filter. An empty shopcode
        /// means all shops.
        /// </summary>
        public IList GetEmployeeoncecard(DateTime start1, DateTime end1,string shopcode, string Department)
        {
            // Both bounds become text with a time attached, so a BETWEEN over them covers start1's
            // day from 00:00:00 to end1's day at 23:59:59. Any time part carried by the arguments
            // is ignored.
            string start=start1.ToString("yyyy-MM-dd")+" 00:00:00";
            string end= end1.ToString("yyyy-MM-dd") + " 23:59:59";
            string sql = "";
            // Both branches build the same three-part UNION ALL. The department branch below also
            // restricts parts one and three by v.DepartMentCode.
            if (Department == "")
            {
                // Part one joins royalty rows to the view on code, shop and consumption order, for
                // types '商品', '项目' and '办次卡' with a member code. The date range applies only
                // inside the membercode subquery. A member with any qualifying consumption in
                // range therefore brings in matching rows from any date.
                sql = @" select * from (
 select  r.employeecode,r.employeename, v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate 
,v.DepartMentCode,v.consumptiontype 
  from  tbConsumptionRoyalty as r inner join v_ConsumptionInformation as v on r.consumptioncode=v.consumptioncode 
 and r.shopcode=v.shopcode and v.consumptiontype in  ('商品','项目','办次卡') 
 and v.membercode!=''
 and r.consumptionorder=v.consumptionorder
 and v.membercode in (select distinct(membercode)
 from tbConsumptionInformation where 
 consumptiondate 
 between '" + start + "' and '" + end + "' and membercode!=''  ";
                // The shop test inside the subquery is optional. With an empty shopcode, members
                // are looked up across every shop.
                if (shopcode != "")
                {
                    sql = sql + " and shopcode='" + shopcode + "'";
                }
                // Closes the membercode subquery and the join, then filters the royalty rows. A
                // code ending in '-' is dropped, and so is any code that equals a '-' code with
                // its last character removed. The subquery applies the same rule to
                // tbConsumptionInformation codes.
                sql += " and right(ConsumptionCode,1)!='-'"
                    + "and ConsumptionCode not in"
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + "from tbConsumptionInformation "
                   + "where right(ConsumptionCode,1)='-'))"
                   + "  where right(r.ConsumptionCode,1)!='-'"
                    + "and " 
                   + " r.ConsumptionCode not in "
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + " from tbConsumptionRoyalty "
                   + " where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and r.shopcode='" + shopcode + "' ";
                }
                // Part two repeats part one for '办会员卡' rows. Parts one and two differ by
                // consumption type, and part three takes only empty member codes, so no row
                // qualifies in two parts.
                sql = sql + " union all "
                 + "  select  r.employeecode,r.employeename, v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate "
                 + ",v.DepartMentCode,v.consumptiontype "
                 + "  from  tbConsumptionRoyalty as r inner join v_ConsumptionInformation as v on r.consumptioncode=v.consumptioncode "
                  + "   and r.shopcode=v.shopcode and v.consumptiontype in  ('办会员卡') "
                + "  and v.membercode!=''"
                + "  and r.consumptionorder=v.consumptionorder"
                + "  and v.membercode in (select distinct(membercode) "
                  + "  from tbConsumptionInformation where consumptiondate "
                 + "   between  '" + start + "' and '" + end + "' and membercode!='' ";
                if (shopcode != "")
                {
                    sql = sql + "  and shopcode='" + shopcode + "'";
                }
                sql += " and right(ConsumptionCode,1)!='-'"
                    + "and ConsumptionCode not in "
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + "from tbConsumptionInformation "
                  + " where right(ConsumptionCode,1)='-'))"
                  + "  where right(r.ConsumptionCode,1)!='-'"
                   + "and "
                  + "  r.ConsumptionCode not in "
                 + "   (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                  + "  from tbConsumptionRoyalty "
                 + "   where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and r.shopcode='" + shopcode + "' ";
                }
                // Part three takes walk-in rows with an empty member code. Unlike parts one and
                // two, it filters the view's own consumptiondate by the range.
                sql = sql + "  union all "
                 + " select r.employeecode,r.employeename, v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate "
                 + ",v.DepartMentCode ,v.consumptiontype "
                 + "  from  tbConsumptionRoyalty as r inner join v_ConsumptionInformation as v on r.consumptioncode=v.consumptioncode  "
                + "  and r.shopcode=v.shopcode "
                + " and v.membercode=''"
                + "   and r.consumptionorder=v.consumptionorder "
                 + "  and v.consumptiondate  "
                 + "   between  '" + start + "' and '" + end + "' "
                  + "  where right(r.ConsumptionCode,1)!='-'"
                   + "and "
                   + " r.ConsumptionCode not in "
                 + "   (select left(ConsumptionCode,len(ConsumptionCode)-1) "
                  + "  from tbConsumptionRoyalty "
                + "    where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and r.shopcode='" + shopcode + "' ";
                }
                // The union is wrapped in a derived table so that one ORDER BY sorts all parts
                // together by consumptiondate.
                sql += ")ComputeJobPerformance order by consumptiondate ";
            }
            else
            {
                // Department branch: the IN list is applied to v.DepartMentCode in parts one and
                // three. Part two, for member-card openings, is not filtered by department.
                sql = @" select * from (
 select  r.employeecode,r.employeename, v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate 
,v.DepartMentCode,v.consumptiontype 
  from  tbConsumptionRoyalty as r inner join v_ConsumptionInformation as v on r.consumptioncode=v.consumptioncode 
 and r.shopcode=v.shopcode and v.consumptiontype in  ('商品','项目','办次卡') 
 and v.membercode!=''  and v.DepartMentCode in (" + Department + @") 
 and r.consumptionorder=v.consumptionorder
 and v.membercode in (select distinct(membercode)
 from tbConsumptionInformation where 
 consumptiondate 
 between '" + start + "' and '" + end + "' and membercode!=''  ";
                if (shopcode != "")
                {
                    sql = sql + " and shopcode='" + shopcode + "'";
                }
                sql += " and right(ConsumptionCode,1)!='-'"
                    + "and ConsumptionCode not in"
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + "from tbConsumptionInformation "
                   + "where right(ConsumptionCode,1)='-'))"
                   + "  where right(r.ConsumptionCode,1)!='-'"
                    + "and "
                   + " r.ConsumptionCode not in "
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + " from tbConsumptionRoyalty "
                   + " where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and r.shopcode='" + shopcode + "' ";
                }
                sql = sql + " union all "
                 + "  select  r.employeecode,r.employeename, v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate "
                 + ",v.DepartMentCode,v.consumptiontype "
                 + "  from  tbConsumptionRoyalty as r inner join v_ConsumptionInformation as v on r.consumptioncode=v.consumptioncode "
                  + "   and r.shopcode=v.shopcode and v.consumptiontype in  ('办会员卡') "
                + "  and v.membercode!=''  and r.consumptionorder=v.consumptionorder "
                + "  and v.membercode in (select distinct(membercode) "
                  + "  from tbConsumptionInformation where consumptiondate "
                 + "   between  '" + start + "' and '" + end + "' and membercode!='' ";
                if (shopcode != "")
                {
                    sql = sql + "  and shopcode='" + shopcode + "'";
                }
                sql += " and right(ConsumptionCode,1)!='-'"
                    + "and ConsumptionCode not in "
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + "from tbConsumptionInformation "
                  + " where right(ConsumptionCode,1)='-'))"
                  + "  where right(r.ConsumptionCode,1)!='-'"
                   + "and "
                  + "  r.ConsumptionCode not in "
                 + "   (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                  + "  from tbConsumptionRoyalty "
                 + "   where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and r.shopcode='" + shopcode + "' ";
                }
                sql = sql + "  union all "
                 + " select r.employeecode,r.employeename, v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate "
                 + ",v.DepartMentCode ,v.consumptiontype "
                 + "  from  tbConsumptionRoyalty as r inner join v_ConsumptionInformation as v on r.consumptioncode=v.consumptioncode  "
                + "  and r.shopcode=v.shopcode "
                + " and v.membercode=''  and v.DepartMentCode in (" + Department + @") "
                + "   and r.consumptionorder=v.consumptionorder "
                 + "  and v.consumptiondate  "
                 + "   between  '" + start + "' and '" + end + "' "
                  + "  where right(r.ConsumptionCode,1)!='-'"
                   + "and "
                   + " r.ConsumptionCode not in "
                 + "   (select left(ConsumptionCode,len(ConsumptionCode)-1) "
                  + "  from tbConsumptionRoyalty "
                + "    where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and r.shopcode='" + shopcode + "' ";
                }
                sql += ")ComputeJobPerformance order by consumptiondate ";
            }

            return LoadListFroSQL(sql);
        }
        #endregion
        #region 开次卡数量
        /// <summary>
        /// Returns consumption rows from v_ConsumptionInformation, without royalty data, ordered by
        /// consumption date. With a department there are three parts as in GetEmployeeoncecard:
        /// member rows of types '商品', '项目' and '办次卡' in the departments, member-card openings of
        /// any department, and walk-ins in the departments. Without a department there are two
        /// parts: member rows of any type and walk-ins. An empty shopcode means all shops.
        /// </summary>
        public IList Getshoponcecard(DateTime start1, DateTime end1, string shopcode, string Department)
        {
            string start = start1.ToString("yyyy-MM-dd") + " 00:00:00";
            string end = end1.ToString("yyyy-MM-dd") + " 23:59:59";
            string sql = "";
            if (Department != "")
            {
                sql = @" select * from (
 select  v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate 
,v.DepartMentCode,v.consumptiontype 
  from   v_ConsumptionInformation as v 
  where  v.consumptiontype in  ('商品','项目','办次卡') 
 and v.membercode!=''  and v.DepartMentCode in (" + Department + @") 
 and v.membercode in (select distinct(membercode)
 from tbConsumptionInformation where 
 consumptiondate 
 between '" + start + "' and '" + end + "' and membercode!=''  ";
                if (shopcode != "")
                {
                    sql = sql + " and shopcode='" + shopcode + "'";
                }
                // The '-' rule runs twice. It runs inside the member subquery against
                // tbConsumptionInformation codes, and on the view rows themselves against the
                // view's own '-' codes.
                sql += " and right(ConsumptionCode,1)!='-'"
                    + "and ConsumptionCode not in"
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + "from tbConsumptionInformation "
                   + "where right(ConsumptionCode,1)='-'))"
                   + " and  right(v.ConsumptionCode,1)!='-'"
                   +"and  v.ConsumptionCode not in "
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + " from v_ConsumptionInformation "
                   + " where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and v.shopcode='" + shopcode + "' ";
                }
                sql = sql + " union all "
                 + "  select  v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate "
                 + ",v.DepartMentCode,v.consumptiontype "
                 + "  from v_ConsumptionInformation as v "
                + "  where v.consumptiontype in  ('办会员卡') "
                + "  and v.membercode!=''"
                + "  and v.membercode in (select distinct(membercode) "
                  + "  from tbConsumptionInformation where consumptiondate "
                 + "   between  '" + start + "' and '" + end + "' and membercode!='' ";
                if (shopcode != "")
                {
                    sql = sql + "  and shopcode='" + shopcode + "'";
                }
                sql += " and right(ConsumptionCode,1)!='-'"
                    + "and ConsumptionCode not in "
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + "from tbConsumptionInformation "
                  + " where right(ConsumptionCode,1)='-'))"
                   + " and right(v.ConsumptionCode,1)!='-'"
                  + "  and  v.ConsumptionCode not in "
                 + "   (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                  + "  from v_ConsumptionInformation "
                 + "   where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and v.shopcode='" + shopcode + "' ";
                }
                // Walk-in part: empty member code, department IN list, and the view's
                // consumptiondate within the whole-day range.
                sql = sql + "  union all "
                 + " select  v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate "
                 + ",v.DepartMentCode ,v.consumptiontype "
                 + "  from v_ConsumptionInformation as v "
                + "  where "
                + " v.membercode=''  and v.DepartMentCode in (" + Department + @") "
                 + "  and v.consumptiondate  "
                 + "   between  '" + start + "' and '" + end + "' "
                   + " and right(v.ConsumptionCode,1)!='-'"
                  + " and v.ConsumptionCode not in "
                 + "   (select left(ConsumptionCode,len(ConsumptionCode)-1) "
                  + "  from v_ConsumptionInformation "
                + "    where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and v.shopcode='" + shopcode + "' ";
                }
                sql += ")ComputeJobPerformance order by consumptiondate ";
            }
            else
            {
                // Without a department, the member part has no type filter, so member-card
                // openings are included in it.
                sql = @" select * from (
 select  v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate 
,v.DepartMentCode,v.consumptiontype 
  from   v_ConsumptionInformation as v 
  where   v.membercode!=''  
 and v.membercode in (select distinct(membercode)
 from tbConsumptionInformation where 
 consumptiondate 
 between '" + start + "' and '" + end + "' and membercode!=''  ";
                if (shopcode != "")
                {
                    sql = sql + " and shopcode='" + shopcode + "'";
                }
                sql += " and right(ConsumptionCode,1)!='-'"
                    + "and ConsumptionCode not in"
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + "from tbConsumptionInformation "
                   + "where right(ConsumptionCode,1)='-'))"
                   + " and  right(v.ConsumptionCode,1)!='-'"
                   + "and  v.ConsumptionCode not in "
                   + "  (select left(ConsumptionCode,len(ConsumptionCode)-1)"
                   + " from v_ConsumptionInformation "
                   + " where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and v.shopcode='" + shopcode + "' ";
                }
                // Walk-in part without a department: any empty-member-code row whose view date
                // falls within the whole-day range.
                sql = sql + "  union all "
                 + " select  v.consumptioncode,v.membercode,v.shopcode,v.consumptiondate "
                 + ",v.DepartMentCode ,v.consumptiontype "
                 + "  from v_ConsumptionInformation as v "
                + "  where "
                + " v.membercode=''   "
                 + "  and v.consumptiondate  "
                 + "   between  '" + start + "' and '" + end + "' "
                   + " and right(v.ConsumptionCode,1)!='-'"
                  + " and v.ConsumptionCode not in "
                 + "   (select left(ConsumptionCode,len(ConsumptionCode)-1) "
                  + "  from v_ConsumptionInformation "
                + "    where right(ConsumptionCode,1)='-' ) ";
                if (shopcode != "")
                {
                    sql = sql + "  and v.shopcode='" + shopcode + "' ";
                }
                sql += ")ComputeJobPerformance order by consumptiondate ";
            }

            return LoadListFroSQL(sql);
        }
        #endregion

        #region 取得企业现金和刷卡回收情况以及营业外现金和刷卡回收情况

        /// <summary>
        /// Returns the distinct BusinessName values in tbBusinessOutBalanceAndPay for the given
        /// nature, across all shops.
        /// </summary>
        public IList GetAllShopColumnsBusinessOutBalanceAndPayInfo(DateTime start, DateTime end,string nature)
        {
            // AddDate runs from midnight of start's day to midnight of the day after end, and
            // BETWEEN includes both ends. Only the date part of end is used, because the format
            // drops the time.
            string sql = String.Format(@"select distinct BusinessName from tbBusinessOutBalanceAndPay where AddDate between '{0}'  and '{1}' and nature='{2}' ",start.Date.ToString("yyyy-MM-dd"),end.AddDays(1).ToString("yyyy-MM-dd"),nature);
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 人员会员卡、项目、商品销售查询
        /// <summary>
        /// Returns, for each employee, the summed royalty Price, row count and average price,
        /// highest total first. It covers services, goods, times-card openings and member-card
        /// openings or recharges paid with pay type '010' or '040'. Only rows in the shop between
        /// the whole days of start and end count. JobCode and Department narrow the rows when they
        /// are not empty.
        /// </summary>
        public IList GetEmployeeMoneyAchievement(DateTime start, DateTime end, string shopcode, string JobCode, string Department)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("shop", shopcode);
            // Four branches feed subquery a, and each exposes its department code in column code.
            // That code is mUnitType.code for services and goods, the times-card type's
            // UnitTypeCode, or the card level's departmentforcardcode. The payment join repeats a
            // royalty row for each matching payment, and UNION then keeps one copy of rows equal
            // in all ten columns. A code is excluded when its first 13 characters match those of a
            // royalty code ending in '-'. The average is the decimal total over the count: 900
            // over 4 gives 225.
            string sql = "select EmployeeCode,EmployeeName,sum(Price) Price,count(*) as Moneycount,CONVERT(decimal(10,2),sum(Price))/count(*) as MoneyUnitPrice"
            + " from ("

            + " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "
            + " from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo ,tbConsumptionForPayMatter"
            + " where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum "
            + " and tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 "
            + " and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode"
            + " AND (tbConsumptionForPayMatter.paytypecode='010' or tbConsumptionForPayMatter.paytypecode='040') "
            +"and left(tbConsumptionRoyalty.ConsumptionCode,13) not in"
            +"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "           
            +"and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') "
            + "and tbConsumptionRoyalty.shopcode=:shop "
            + " and tbEmployeeInfo.shopcode=:shop and mUnitType.shopcode=:shop and tbUnitInfo.shopcode=:shop "
            + " and tbConsumptionForPayMatter.shopcode=:shop"
           
            + " union "

            + " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode, tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "
            + " from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbGoodsInfo " +
            @"  ,tbConsumptionForPayMatter where " + "  tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbGoodsInfo.code and tbGoodsInfo.TypeCode=mUnitType.code and mUnitType.level=1  " +
               " and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode" +
            @" AND (tbConsumptionForPayMatter.paytypecode='010' or tbConsumptionForPayMatter.paytypecode='040') and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
             @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-')  " +
             @"and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值')  and tbConsumptionRoyalty.shopcode=:shop " +
             @" and tbEmployeeInfo.shopcode=:shop and mUnitType.shopcode=:shop  and tbGoodsInfo.shopcode=:shop" +
             @" and tbConsumptionForPayMatter.shopcode=:shop" +
             @" union " +

            @" select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,tbCustomizationTimesCardInfo.UnitTypeCode,tbCustomizationTimesCardInfo.UnitTypeName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberTimesCard,tbCustomizationTimesCardInfo " +
            @" ,tbConsumptionForPayMatter  where " + "  tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.ConsumeGoodsCode=tbMemberTimesCard.code and tbMemberTimesCard.CardTypeCode=tbCustomizationTimesCardInfo.Code " +
            @" and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode" +
            @" AND (tbConsumptionForPayMatter.paytypecode='010' or tbConsumptionForPayMatter.paytypecode='040') and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType in ('办次卡') and tbConsumptionRoyalty.shopcode=:shop " +
            @" and tbEmployeeInfo.shopcode=:shop" +
            @" and tbConsumptionInformation.shopcode=:shop and tbMemberTimesCard.shopcode=:shop " +
             @" and tbConsumptionForPayMatter.shopcode=:shop and tbCustomizationTimesCardInfo.shopcode=:shop" +
            @" union" +

            @" select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode, tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo " +
            @" ,mMemberCardLevelSetup,tbConsumptionForPayMatter " + " where " +
            @"  tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum
               and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode and tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code " +
            @" AND (tbConsumptionForPayMatter.paytypecode='010' or tbConsumptionForPayMatter.paytypecode='040') and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code"
            + "  and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " +
            @" and tbConsumptionRoyalty.ConsumptionType in ('办会员卡','充值') and tbConsumptionRoyalty.shopcode=:shop " +
            @" and tbEmployeeInfo.shopcode=:shop" +
            @" and tbConsumptionInformation.shopcode=:shop and tbMemberCardInfo.shopcode=:shop " +
            @" and mMemberCardLevelSetup.shopcode=:shop " +
             @" and tbConsumptionForPayMatter.shopcode=:shop" +
            @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode=:shop ";
            // JobCode binds as :job and is compared with subquery a's JobCode column. An empty
            // string skips the filter.
            if (JobCode != "")
            {
                sql = sql + @" and JobCode=:job";
                parameters.Add("job", JobCode);
            }

            if (Department != "")
            {
                // Department codes become :code0, :code1 and so on. charindex keeps a row when a
                // code's text occurs anywhere in code, so code "1" also matches "12".
                string[] shopCodesArray = AddCodeParameters(parameters, Department);
                string strtemp = " ";
                foreach (string stemp in shopCodesArray)
                {
                    strtemp += "charindex(" + stemp.Trim() + ",code)>0 or ";
                }
                if (strtemp != "")
                {
                    // Cuts the trailing "or " and wraps the rest. "A,B" yields " and (
                    // charindex(:code0,code)>0 or charindex(:code1,code)>0 )".
                    sql = sql + " and (" + strtemp.Substring(0, strtemp.Length - 3) + ")";
                }
            }

            // Grouping is appended only after every optional filter, so the job and department
            // conditions stay in the outer WHERE, ahead of GROUP BY.
            sql = sql + @" group by EmployeeCode,EmployeeName order by Price DESC";
            return LoadListFroSQL(sql, parameters);
        }
        #endregion

        #region 门店会员卡、项目、商品销售查询
        /// <summary>
        /// Returns one row for the shop with the total of per-employee sums and the number of
        /// employee rows, since count(*) counts grouped employees. It also returns the total
        /// divided by that number. Unlike GetEmployeeMoneyAchievement, the branches do not pin each
        /// table to the shop; only the outer a.shopcode test applies. With no employee rows, isnull
        /// reports Price as 0.
        /// </summary>
        public IList ShopMoneyAchievement(DateTime start, DateTime end, string shopcode, string Department)
        {
            string sql = "select isnull(sum(price),0) Price,count(*) as Moneycount,CONVERT(decimal(10,2),sum(Price))/count(*) as MoneyUnitPrice from("
            + " select EmployeeCode,EmployeeName,sum(Price) Price from ("

            + " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "
            + " from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo "
            + " ,tbConsumptionForPayMatter where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum "
            + " and tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1  "
            + " and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode"
            + " AND (tbConsumptionForPayMatter.paytypecode='010' or tbConsumptionForPayMatter.paytypecode='040') "
            +"and left(tbConsumptionRoyalty.ConsumptionCode,13) not in"
            +"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "           
            + "and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') "
            
            + " union "

            + " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode, tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "
            + " from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbGoodsInfo " +
            @"  ,tbConsumptionForPayMatter where " + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbGoodsInfo.code and tbGoodsInfo.TypeCode=mUnitType.code and mUnitType.level=1  " +
               " and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode" +
            @" AND (tbConsumptionForPayMatter.paytypecode='010' or tbConsumptionForPayMatter.paytypecode='040') and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
             @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-')  " +
             @"and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') " +

             @" union " +

            @" select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,tbCustomizationTimesCardInfo.UnitTypeCode,tbCustomizationTimesCardInfo.UnitTypeName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberTimesCard,tbCustomizationTimesCardInfo " +
            @" ,tbConsumptionForPayMatter  where " + "  tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.ConsumeGoodsCode=tbMemberTimesCard.code and tbMemberTimesCard.CardTypeCode=tbCustomizationTimesCardInfo.Code " +
            @" and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode" +
            @" AND (tbConsumptionForPayMatter.paytypecode='010' or tbConsumptionForPayMatter.paytypecode='040') and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType in ('办次卡') " +
            @" union" +

            @" select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode, tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo " +
            @" ,mMemberCardLevelSetup,tbConsumptionForPayMatter " + " where " +
            @"  tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum
               and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode and tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code " +
            @" AND (tbConsumptionForPayMatter.paytypecode='010' or tbConsumptionForPayMatter.paytypecode='040') and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code"
            + "  and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " +
            @" and tbConsumptionRoyalty.ConsumptionType in ('办会员卡','充值') "+
            @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' ";

            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                string strtemp = " ";
                foreach (string stemp in shopCodesArray)
                {
                    // Each trimmed code is wrapped in single quotes, so charindex looks for that
                    // text anywhere inside code.
                    strtemp += "charindex('" + stemp.Trim() + "',code)>0 or ";
                }
                if (strtemp != "")
                {
                    sql = sql + " and (" + strtemp.Substring(0, strtemp.Length - 3) + ")";
                }
            }
            // Closes the per-employee grouping; the outer select then aggregates those employee
            // rows into a single row.
            sql = sql + @" group by EmployeeCode,EmployeeName) a";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 人员次卡服务查询
        /// <summary>
        /// Returns the summed royalty Price per employee in the shop and whole-day range, highest
        /// first. It covers services and goods paid with pay type '020' on a member card, plus
        /// '次卡服务' royalties.
        /// </summary>
        public IList GetEmployeeCardAchievement(DateTime start, DateTime end, string shopcode, string JobCode, string Department)
        {
            // The first two branches require a non-empty MemberCardCode and apply the 13-character
            // '-' prefix rule. The times-card branch uses a 15-character prefix and has no payment
            // join. UNION drops rows equal in all ten columns, including copies made when one code
            // has several '020' payments.
            string sql = "select EmployeeCode,EmployeeName,sum(Price) Price from("

            + " select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "
            + " from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo,tbConsumptionInformation,tbConsumptionForPayMatter where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
            + " tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode and "
            + " mUnitType.level=1 and "
            +"left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " 
            + "and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') "
            + " and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionForPayMatter.PayTypeCode='020' union "

            + " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbGoodsInfo,tbConsumptionInformation,tbConsumptionForPayMatter where " + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbGoodsInfo.code and tbGoodsInfo.TypeCode=mUnitType.code and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode and" +
            @" mUnitType.level=1  and  left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') " +
            @" and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionForPayMatter.PayTypeCode='020' union " +

            @" select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo where " + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and" +
            @" left(tbConsumptionRoyalty.ConsumptionCode,15) not in" +
            @"(select left(consumptioncode,15) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType in ('次卡服务') " +
            @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' ";

            if (JobCode != "")
            {
                // JobCode is appended without quotes, so the comparison uses whatever SQL literal
                // its text forms.
                sql = sql + " and JobCode=" + JobCode;
            }

            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                string strtemp = " ";
                foreach (string stemp in shopCodesArray)
                {
                    // Codes are appended unquoted, as given; the trailing "or " is cut below, as
                    // in the other department filters.
                    strtemp += "charindex(" + stemp.Trim() + ",code)>0 or ";
                }
                if (strtemp != "")
                {
                    sql = sql + " and (" + strtemp.Substring(0, strtemp.Length - 3) + ")";
                }
            }

            sql = sql + " group by EmployeeCode,EmployeeName order by Price DESC";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 门店次卡服务查询
        /// <summary>
        /// Returns one row with the shop total of the per-employee sums that
        /// GetEmployeeCardAchievement builds, or 0 when there are none. There is no job filter, and
        /// Department codes are quoted before charindex.
        /// </summary>
        public IList ShopCardAchievement(DateTime start, DateTime end, string shopcode, string Department)
        {
            string sql = "select isnull(sum(price),0) Price from( " +
            "select EmployeeCode,EmployeeName,sum(Price) Price from("

            + " select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "
            + " from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo,tbConsumptionInformation,tbConsumptionForPayMatter where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
            + " tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode and "
            + " mUnitType.level=1 and "
            +"left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " 
            + "and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') "
            + " and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionForPayMatter.PayTypeCode='020' union "

            +  " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbGoodsInfo,tbConsumptionInformation,tbConsumptionForPayMatter where " + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbGoodsInfo.code and tbGoodsInfo.TypeCode=mUnitType.code and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode and tbConsumptionRoyalty.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode and" +
            @" mUnitType.level=1  and  left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') " +
            @" and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionForPayMatter.PayTypeCode='020' union " +

            @" select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo where " + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and" +
            @" left(tbConsumptionRoyalty.ConsumptionCode,15) not in" +
            @"(select left(consumptioncode,15) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType in ('次卡服务') " +
            @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' ";

            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                string strtemp = " ";
                foreach (string stemp in shopCodesArray)
                {
                    strtemp += "charindex('" + stemp.Trim() + "',code)>0 or ";
                }
                if (strtemp != "")
                {
                    sql = sql + " and (" + strtemp.Substring(0, strtemp.Length - 3) + ")";
                }
            }
            sql = sql + " group by EmployeeCode,EmployeeName ) a";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 人员单数、服务总次数查询
        /// <summary>
        /// Returns, for each employee, the number of '项目' and '次卡服务' royalty rows with
        /// TurnOrAppoint = 1 (Appoint) and the number of all such rows (TurnOrAppoint). It also
        /// returns the first as a percent of the second, highest first; 3 of 12 gives 25.00.
        /// </summary>
        public IList GetEmployeeTurnOrAppoint(DateTime start, DateTime end, string shopcode, string JobCode, string Department)
        {
            // count(TurnOrAppoint) counts only non-NULL values, so a row with a NULL TurnOrAppoint
            // adds to neither count.
            string sql = "select b.EmployeeCode,b.EmployeeName,TurnOrAppoint Appoint,TurnOrAppoint1 TurnOrAppoint ,CONVERT(DECIMAL(8,2), convert(DECIMAL(8,2),TurnOrAppoint)/convert(DECIMAL(8,2),TurnOrAppoint1)*100) TurnOrAppointRate " +
            @" from (select EmployeeCode,EmployeeName,count(TurnOrAppoint) TurnOrAppoint from(select tbConsumptionRoyalty.shopcode,"+
            @"tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.TurnOrAppoint,tbConsumptionRoyalty.AddDate,"+
        @"mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "+
        @"from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "+
        @"tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and "+
        @"mUnitType.level=1 and "+
        @" left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
        @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType in ('项目','次卡服务') and TurnOrAppoint=1  " +
        @") a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' ";

            if (JobCode != "")
            {
                sql = sql + " and JobCode=" + JobCode;
            }
            if (Department != "")
            {
                // Department is spliced in as an IN list over mUnitType.code and must already be
                // comma-separated SQL literals. The same list goes into both subqueries, so the
                // numerator and denominator cover the same departments.
                sql = sql + " and code in(" + Department + ")";
            }
            sql = sql + " group by EmployeeCode,EmployeeName ) b, ";
            // Subquery c applies the same joins and filters without TurnOrAppoint=1, so it counts
            // every qualifying row.
            sql = sql + @"(select EmployeeCode,EmployeeName,count(TurnOrAppoint) TurnOrAppoint1 from( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.TurnOrAppoint,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and  mUnitType.level=1 and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType in ('项目','次卡服务') ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' ";

            if (JobCode != "")
            {
                sql = sql + " and JobCode=" + JobCode;
            }
            if (Department != "")
            {
                sql = sql + " and code in(" + Department + ")";
            }
            sql = sql + @" group by EmployeeCode,EmployeeName) c ";
            // The comma join keeps only employees present in both b and c. An employee with no
            // appointed row is missing from the result rather than shown with 0.
            sql = sql + "where b.EmployeeCode=c.EmployeeCode  ORDER BY TurnOrAppointRate DESC";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 人员项目查询
        /// <summary>
        /// Returns, for each employee, the summed royalty Price with NULL taken as 0, the row count
        /// and the average. It covers items in tbUnitInfo under a level-1 type, excludes card
        /// openings and recharges, and keeps rows in the shop and whole-day range.
        /// </summary>
        public IList GetEmployeeItemAchievement(DateTime start, DateTime end, string shopcode, string JobCode, string Department)
        {

            // count(*) includes rows whose Price is NULL, so they lower the average: prices 100,
            // 200 and NULL give total 300, count 3 and average 100.
            string sql = @"select EmployeeCode,EmployeeName,sum(isnull(a.Price,0)) Price,count(*) as Moneycount,CONVERT(decimal(10,2),sum(isnull(a.Price,0)))/count(*) as MoneyUnitPrice  from( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
@" from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and" +
@" tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and " +
@" left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
@"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') " +
            @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' ";

            if (JobCode != "")
            {
                sql = sql + " and JobCode=" + JobCode;
            }

            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                string strtemp = " ";
                foreach (string stemp in shopCodesArray)
                {
                    // Codes are quoted, so each is matched as text anywhere inside code.
                    strtemp += "charindex('" + stemp.Trim() + "',code)>0 or ";
                }
                if (strtemp != "")
                {
                    sql = sql + " and (" + strtemp.Substring(0, strtemp.Length - 3) + ")";
                }
            }
            sql = sql + @" group by EmployeeCode,EmployeeName ";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 门店人员项目查询
        /// <summary>
        /// Uses the same rows as GetEmployeeItemAchievement, grouped by shop instead of employee.
        /// Because the outer filter keeps a single shopcode, at most one row comes back.
        /// </summary>
        public IList GetShopEmployeeItemAchievement(DateTime start, DateTime end, string shopcode, string JobCode, string Department)
        {
            string sql = @"select shopcode,sum(Price) Price,count(*) as Moneycount,CONVERT(decimal(10,2),sum(Price))/count(*) as MoneyUnitPrice  from( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and" +
            @" tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and " +
            @" left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') " +
            @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' ";

            // JobCode is appended unquoted, as in the per-employee version.
            if (JobCode != "")
            {
                sql = sql + " and JobCode=" + JobCode;
            }

            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                string strtemp = " ";
                foreach (string stemp in shopCodesArray)
                {
                    strtemp += "charindex('" + stemp.Trim() + "',code)>0 or ";
                }
                if (strtemp != "")
                {
                    sql = sql + " and (" + strtemp.Substring(0, strtemp.Length - 3) + ")";
                }
            }
            sql = sql + @" group by shopcode order by Price DESC";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 人员商品销售查询
        /// <summary>
        /// Returns, for each employee, the summed MoneyOfRoyalty and Price, the row count and the
        /// average Price, highest Price first. It covers goods items found through tbGoodsInfo
        /// under a level-1 type, excludes card openings and recharges, and keeps rows in the shop
        /// and whole-day range.
        /// </summary>
        public IList GetEmployeeSaleGoodsRoyalty(DateTime start, DateTime end, string shopcode, string JobCode, string Department)
        {
            string sql = "select EmployeeCode,EmployeeName,sum(MoneyOfRoyalty) MoneyOfRoyalty,sum(Price) as Price,count(*) as Moneycount,CONVERT(decimal(10,2),sum(Price))/count(*)  as MoneyUnitPrice from( select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.MoneyOfRoyalty,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionRoyalty.Price from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbGoodsInfo where " +
            @" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and" +
            @" tbConsumptionRoyalty.consumegoodscode=tbGoodsInfo.code and tbGoodsInfo.TypeCode=mUnitType.code and mUnitType.level=1 and" +
            @" left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') " +
             @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' ";

            if (JobCode != "")
            {
                sql = sql + " and JobCode=" + JobCode;
            }

            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                string strtemp = " ";
                foreach (string stemp in shopCodesArray)
                {
                    strtemp += "charindex('" + stemp.Trim() + "',code)>0 or ";
                }
                if (strtemp != "")
                {
                    sql = sql + " and (" + strtemp.Substring(0, strtemp.Length - 3) + ")";
                }
            }
            sql = sql + " group by EmployeeCode,EmployeeName order by Price DESC";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 门店人员商品销售查询
        /// <summary>
        /// Shop-level version of GetEmployeeSaleGoodsRoyalty with no job filter. It returns one row
        /// for the shop, with NULL prices taken as 0 in both the sum and the average.
        /// </summary>
        public IList GetShopEmployeeSaleGoodsRoyalty(DateTime start, DateTime end, string shopcode, string Department)
        {
            string sql = "select ShopCode,sum(MoneyOfRoyalty) MoneyOfRoyalty,sum(isnull(a.Price,0)) as Price,count(*) as Moneycount,CONVERT(decimal(10,2),sum(isnull(a.Price,0)))/count(*) as MoneyUnitPrice from( select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.MoneyOfRoyalty,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbGoodsInfo where " +
            @" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and" +
            @" tbConsumptionRoyalty.consumegoodscode=tbGoodsInfo.code and tbGoodsInfo.TypeCode=mUnitType.code and mUnitType.level=1 and" +
            @" left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') " +
             @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' ";

            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                string strtemp = " ";
                foreach (string stemp in shopCodesArray)
                {
                    strtemp += "charindex('" + stemp.Trim() + "',code)>0 or ";
                }
                if (strtemp != "")
                {
                    sql = sql + " and (" + strtemp.Substring(0, strtemp.Length - 3) + ")";
                }
            }
            sql = sql + " group by ShopCode";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 获取公司门店收入和支出日报
        /// <summary>
        /// Returns summed Money from tbBusinessOutBalanceAndPay for the nature and shop. The range
        /// runs from midnight of start's day to midnight of the day after end. Passing "全部" as
        /// businessname lists every business name together with its shop name; any other value
        /// returns only that name.
        /// </summary>
        public IList GetBusinessOutBalanceAndPayInfo(DateTime start, DateTime end,string businessname,string nature,string ShopCode)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("nature", nature);
            parameters.Add("shop", ShopCode);
            // An exact comparison: any other text, including an empty string, is treated as a
            // business name.
            if (businessname != "全部")
            {
                parameters.Add("name", businessname);
                string sql = String.Format(@"select Businessname,sum(Money) Money from tbBusinessOutBalanceAndPay where AddDate between '{0}'  and '{1}' and businessname=:name and nature=:nature and ShopCode=:shop group by Businessname ", start.Date.ToString("yyyy-MM-dd"), end.AddDays(1).ToString("yyyy-MM-dd"));
                return LoadListFroSQL(sql, parameters);
            }
            else
            {
                // No name parameter is added on this path, so the dictionary holds only nature and
                // shop, matching the two names the query uses.
                string sql = String.Format(@"select shopname, Businessname,sum(Money) Money from tbBusinessOutBalanceAndPay where AddDate between '{0}' and '{1}' and  nature=:nature and ShopCode=:shop  group by shopname,Businessname ", start.Date.ToString("yyyy-MM-dd"), end.AddDays(1).ToString("yyyy-MM-dd"));
                return LoadListFroSQL(sql, parameters);
            }
            
        }
        #endregion

        #region 人员充值率

        /// <summary>
        /// Returns, for each employee in the shop, the member-card consumption count (ItemCount),
        /// the recharge count, and recharges as a percent of consumptions. Department is a
        /// comma-separated list matched against the card level's departmentforcardcode with
        /// charindex. The codes go in unquoted.
        /// </summary>
        public IList GetEmployeeRechargeRate(DateTime start, DateTime end, string shopcode, string Department)
        {
            string strDepartment = "";
            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                foreach (string stemp in shopCodesArray)
                {
                    strDepartment += "charindex(" + stemp + ",mMemberCardLevelSetup.departmentforcardcode)>0 or ";
                }
                if (strDepartment != "")
                {
                    // "1,2" gives " and
                    // (charindex(1,mMemberCardLevelSetup.departmentforcardcode)>0 or
                    // charindex(2,...)>0 ) ". The fragment is spliced into both b and c, so both
                    // counts use the same departments.
                    strDepartment = " and (" + strDepartment.Substring(0, strDepartment.Length - 3) + ") ";
                }

            }
            // b counts one item per distinct shop, code, employee, name and add-date group, so
            // several royalty rows on one consumption count once. c counts recharge rows and is
            // matched to b on employee code alone; without a match, RechargeCount is 0. Example: 2
            // recharges against 8 items gives 25.00. The shop filter applies to b after the join.
            string sql = "select b.shopcode,b.EmployeeCode,b.EmployeeName,isnull(RechargeCount,0) RechargeCount,ItemCount, CONVERT(decimal(10,2),CONVERT(decimal(10,2), isnull(c.RechargeCount,0))/CONVERT(decimal(10,2), b.ItemCount)*100) RechargeRate"
            + " from "
	        + " (select shopcode,EmployeeCode,EmployeeName,count(*) ItemCount from ("
		    + " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.AddDate"
		    + " from tbConsumptionRoyalty,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup"
		    + " where tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionRoyalty.ConsumptionOrder=tbConsumptionInformation.ConsumptionOrder and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code "
		    + "  and tbConsumptionInformation.MemberCardCode<>''"
            + " and left(tbConsumptionRoyalty.ConsumptionCode,13) not in"
            + "(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " + strDepartment
         + " and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59'"
         + " group by tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.AddDate) a group by a.shopcode,a.EmployeeCode,a.EmployeeName) b"

        + " left join"
        + " ("
        + " select shopcode,EmployeeCode,EmployeeName,count(Price) RechargeCount from "
        + " (select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
        @" from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where " +
        @" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and" +
        @" tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code " +
        @" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
        @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " +
        @" and tbConsumptionRoyalty.ConsumptionType in ('充值') " + strDepartment +
        @" and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' ) b group by shopcode,EmployeeCode,EmployeeName) c on " +
        @" b.EmployeeCode=c.EmployeeCode where b.shopcode='" + shopcode + @"' ";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 门店充值额

        /// <summary>
        /// Returns, for each employee in the shop, the sum and count of '充值' royalty rows on member
        /// cards in the whole-day range. Department limits the rows by departmentforcardcode, as in
        /// GetEmployeeRechargeRate.
        /// </summary>
        public IList GetEmployeeRechargeMoney(DateTime start, DateTime end, string shopcode, string Department)
        {
            string strDepartment = "";
            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                foreach (string stemp in shopCodesArray)
                {
                    strDepartment += "charindex(" + stemp + ",mMemberCardLevelSetup.departmentforcardcode)>0 or ";
                }
                if (strDepartment != "")
                {
                    strDepartment = " and (" + strDepartment.Substring(0, strDepartment.Length - 3) + ") ";
                }

            }

            // The shop filter is applied to derived table b after the joins. The inner joins drop
            // recharge rows whose employee, card or card level has no match.
            string sql = @"select shopcode,EmployeeCode,EmployeeName,sum(Price) RechargePrice,count(*) as RechargeCount from "
            + " (select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where " +
            @" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and" +
            @" tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code " +
            @" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " +
            @" and tbConsumptionRoyalty.ConsumptionType in ('充值') " + strDepartment +
            @" and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' ) b " +
            @" where b.shopcode='" + shopcode + @"' group by shopcode,EmployeeCode,EmployeeName";

            return LoadListFroSQL(sql);
        }
        /// <summary>
        /// Uses the same rows as GetEmployeeRechargeMoney, grouped by shop. The shop filter leaves
        /// at most one row.
        /// </summary>
        public IList GetShopEmployeeRechargeMoney(DateTime start, DateTime end, string shopcode, string Department)
        {
            string strDepartment = "";
            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                foreach (string stemp in shopCodesArray)
                {
                    strDepartment += "charindex(" + stemp + ",mMemberCardLevelSetup.departmentforcardcode)>0 or ";
                }
                if (strDepartment != "")
                {
                    strDepartment = " and (" + strDepartment.Substring(0, strDepartment.Length - 3) + ") ";
                }

            }

            string sql = @"select shopcode,sum(Price) RechargePrice,count(*) as RechargeCount from "
            + " (select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where " +
            @" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and" +
            @" tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code " +
            @" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " +
            @" and tbConsumptionRoyalty.ConsumptionType in ('充值') " + strDepartment +
            @" and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' ) b " +
            @" where b.shopcode='" + shopcode + @"' group by shopcode";

            return LoadListFroSQL(sql);
        }
        #endregion

        #region 门店充值率
        /// <summary>
        /// Returns one row with the shop's recharge rate: recharge counts summed over its
        /// employees, divided by item counts summed the same way, as a percent. The CASE yields '0'
        /// when the shop has no royalty rows at all or the item count is 0, so the division runs
        /// only with a non-zero count. Example: 3 recharges over 12 items gives 25.00.
        /// </summary>
        public IList GetShopRechargeRate(DateTime start, DateTime end, string shopcode, string Department)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (Department != "")
            {
                // Department is reused to hold the SQL fragment. Unlike GetEmployeeRechargeRate,
                // the codes bind as :code0, :code1 and so on, and departmentforcardcode is matched
                // by equality with IN, not by substring. With no department, the dictionary stays
                // empty.
                Department = " and mMemberCardLevelSetup.departmentforcardcode in(" + string.Join(",", AddCodeParameters(parameters, Department)) + ") ";
            }

            // Both counts are summed across b's employee rows before dividing, so the result is
            // the shop total rather than an average of per-employee rates. Empty sums become 0
            // through isnull.
            string sql = "select RechargeRate = case when '" + shopcode + "' in (select distinct shopcode from tbConsumptionRoyalty) and ItemCount <> 0 then CONVERT(decimal(10,2),CONVERT(decimal(10,2), isnull(RechargeCount,0))/CONVERT(decimal(10,2), ItemCount)*100) else '0' end from "
            + "( select isnull(sum(RechargeCount),0) RechargeCount,isnull(sum(ItemCount),0) ItemCount "
	        + " from ( select b.shopcode,b.EmployeeCode,b.EmployeeName,isnull(RechargeCount,0) RechargeCount,ItemCount, CONVERT(decimal(10,2),CONVERT(decimal(10,2), isnull(c.RechargeCount,0))/CONVERT(decimal(10,2), b.ItemCount)*100) RechargeRate"
            + " from "
            + " (select shopcode,EmployeeCode,EmployeeName,count(*) ItemCount from ("
            + " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.AddDate"
            + " from tbConsumptionRoyalty,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup"
            + " where tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionRoyalty.ConsumptionOrder=tbConsumptionInformation.ConsumptionOrder and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code and tbConsumptionInformation.MemberCardCode<>''"
            + " and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " + Department
            + " and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59'"
            + " group by tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.AddDate) a group by a.shopcode,a.EmployeeCode,a.EmployeeName) b"
            + " left join"
            + " ("
            + " select shopcode,EmployeeCode,EmployeeName,count(Price) RechargeCount from "
            + " (select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName " +
            @" from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where " +
            @" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and" +
            @" tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code " +
            @" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') " +
            @" and tbConsumptionRoyalty.ConsumptionType in ('充值') " + Department +
            @" and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' ) b group by shopcode,EmployeeCode,EmployeeName) c on " +
            @" b.EmployeeCode=c.EmployeeCode where b.shopcode='" + shopcode + @"' ) d )e ";
            return LoadListFroSQL(sql, parameters);
        }
        #endregion

        #region 人员服务水疗率

        /// <summary>
        /// Loads level-2, non-deleted UnitType entities for the shop. When sDepartment is not
        /// empty, only entities whose ParentCode equals it are loaded. The query is HQL over the
        /// mapped class, so Level, DeleteState and ParentCode are mapped properties.
        /// </summary>
        public IList<UnitType> LoadUnitTypeList(string shopcode, string sDepartment)
        {
            ISession session = OpenSession();
            IList<UnitType> list = null;
            if (sDepartment == "")
            {
                list = session.CreateQuery("from XManager.Model.UnitType where Level=2  and DeleteState=0 and shopcode='" + shopcode + "'").List<UnitType>();
            }
            else
            {
                list = session.CreateQuery("from XManager.Model.UnitType where Level=2  and DeleteState=0 and shopcode='" + shopcode + "' and ParentCode='" + sDepartment + "'").List<UnitType>();
            }
            // List has already run the query before the session is closed and disposed. Lazy
            // associations on the returned entities cannot be loaded afterwards through this
            // session.
            session.Close();
            session.Dispose();
            return list;
        }

        /// <summary>
        /// Loads level-1, non-deleted UnitType entities of every shop, leaving out the one whose
        /// code is '999'.
        /// </summary>
        public IList<UnitType> LoadUnitTypeList()
        {
            ISession session = OpenSession();
            IList<UnitType> list = session.CreateQuery("from XManager.Model.UnitType where Level=1  and DeleteState=0 and code<>'999'").List<UnitType>();
            session.Close();
            session.Dispose();
            return list;
        }

        #endregion

        #region 获取门店收入
        /// <summary>
        /// 获取门店收入
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="shopcode">门店编号</param>
        public IList GetShopIncome(DateTime start, DateTime end, string shopcode)
        {
            // Sums '项目' and '商品' sales from tbConsumptionInformation plus times-card matter prices
            // for the shop, giving 0 when nothing qualifies. UNION ALL keeps equal rows from the
            // two sources; DISTINCT applies only to the times-card rows. AddDate runs from
            // midnight of start to midnight of end, so nothing after midnight on the end day is
            // counted. Prefix rules use 13 characters for consumptions and 15 for tickets, matched
            // against '-' codes of the same shop.
            string sql = String.Format("SELECT isnull(SUM(sales),0) sumsales FROM ( SELECT shopcode,ConsumptionCode,tci.Sales Sales,tci.AddDate "
                + "FROM tbConsumptionInformation tci "
                + "WHERE consumptiontype IN ('项目','商品') and left(tci.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionInformation where right(consumptioncode,1)='-'and shopcode='{0}') "
                + "UNION ALL "
                + "SELECT DISTINCT shopcode,ticketnum,price Sales,tmtcsm.AddDate "
                + "FROM tbMemberTimesCardServiceMatter tmtcsm "
                + "WHERE left(tmtcsm.TicketNum,15) not in(select left(TicketNum,15) from dbo.tbMemberTimesCardServiceMatter where right(TicketNum,1)='-'and shopcode='{0}') ) a "
                + " where a.shopcode='{0}' and  a.adddate between '{1} 00:00:00' and '{2} 00:00:00'", shopcode,start.Date.ToString("yyyy-MM-dd"),end.Date.ToString("yyyy-MM-dd"));
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 获取门店成本
        /// <summary>
        /// 获取门店成本
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="shopcode">门店编号</param>
        public IList GetShopGoodsCosts(DateTime start, DateTime end, string shopcode)
        {
            // Sums PurchasePrice over change notes of types '前台销售' and '耗用' for the shop, giving 0
            // when nothing matches. Both tables are pinned to the shop. The range runs midnight to
            // midnight, as in GetShopIncome.
            string sql = String.Format("select isnull(sum(PurchasePrice),0) PurchasePrice from tbGoodsChangeNoteRegister,tbGoodsInfo where "
                + "tbGoodsChangeNoteRegister.GoodsCode=tbGoodsInfo.Code and tbGoodsChangeNoteRegister.shopcode='{0}' and tbGoodsInfo.shopcode='{0}' and "
                + "tbGoodsChangeNoteRegister.adddate  between '{1} 00:00:00' and '{2} 00:00:00' and OperateType in ('前台销售','耗用')", shopcode,start.Date.ToString("yyyy-MM-dd"),end.Date.ToString("yyyy-MM-dd"));
            return LoadListFroSQL(sql);
        }
        #endregion
        #region 人员系列数
        /// <summary>
        /// Returns, for each employee in the shop, the number of '项目' and '次卡服务' royalty rows whose
        /// item belongs to unit series unitseriescode, over the whole-day range.
        /// </summary>
        public IList GetEmployeeUnitSeries(DateTime start, DateTime end, string shopcode, string unitseriescode)
        {
            string sql = "select shopcode,Employeecode,EmployeeName,count(UnitSeriesCode) UnitSeriesCount from ("
            + " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.MoneyOfRoyalty,tbConsumptionRoyalty.AddDate,tbUnitInfo.UnitSeriesCode,tbUnitInfo.UnitSeriesName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "
            + " from dbo.tbConsumptionRoyalty,dbo.tbEmployeeInfo,dbo.tbUnitInfo where "
            + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code "
            + " and dbo.tbConsumptionRoyalty.consumptiontype in ('项目','次卡服务')"
            +"and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "           
            +"and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59'"
            + " ) a where shopcode='" + shopcode + @"' and unitseriescode='" + unitseriescode + @"' group by shopcode,Employeecode,EmployeeName";
            return LoadListFroSQL(sql);
        }
        #endregion
        #region 人员标准完成指数
        /// <summary>
        /// Returns a completion index per employee, ascending. It divides services in series
        /// unitseriescode (UnitSeriesCount) by a customer count (counter) for department Department
        /// and expresses the result as a percent. All three inputs bind as parameters, so
        /// Department is one code compared by equality.
        /// </summary>
        public IList GetEmployeeUnitTypeRate(DateTime start, DateTime end, string shopcode, string unitseriescode, string Department)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("shop", shopcode);
            parameters.Add("series", unitseriescode);
            parameters.Add("department", Department);
            // e counts distinct (shop, code, employee, name, series) rows, so several royalty rows
            // on one consumption in the series count once.
            string sql = @" SELECT isnull(f.EmployeeCode,e.EmployeeCode) as EmployeeCode ,isnull(f.EmployeeName,e.EmployeeName) as  EmployeeName"
+ ",isnull(e.UnitSeriesCount,0) as UnitSeriesCount,isnull(f.counter,0) as counter" 
+ ", CONVERT(decimal(10,2),CONVERT(decimal(10,2), isnull(UnitSeriesCount,0))/CONVERT(decimal(10,2), counter)*100) as UnitTypeRate "
 + "  from "
    +"(select shopcode,Employeecode,EmployeeName,count(UnitSeriesCode) UnitSeriesCount from ("
        + " SELECT DISTINCT shopcode,ConsumptionCode,Employeecode,EmployeeName,UnitSeriesCode from "
        +"( select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.MoneyOfRoyalty,tbConsumptionRoyalty.AddDate,tbUnitInfo.UnitSeriesCode,tbUnitInfo.UnitSeriesName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "
            + " from dbo.tbConsumptionRoyalty,dbo.tbEmployeeInfo,dbo.tbUnitInfo where "
            + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code "
            + " and dbo.tbConsumptionRoyalty.consumptiontype in ('项目','次卡服务')"
            +"and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "           
            +"and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59'"
            + " ) a) a1 where shopcode=:shop and unitseriescode=:series group by shopcode,Employeecode,EmployeeName ) e"
 + " full join "

+"(SELECT isnull(d.EmployeeCode,c.EmployeeCode) as EmployeeCode "
+",isnull(d.EmployeeName,c.EmployeeName) as  EmployeeName" 
+",isnull(c.[counter],0)+isnull(d.[counter],0) AS counter "
+" FROM "
+"( select  EmployeeCode,EmployeeName,counter=count(MemberCardCode)  " 
+" from ( select distinct MemberCardCode, EmployeeCode,EmployeeName from( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo,tbConsumptionInformation where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
+" tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and "
+" left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+" and tbConsumptionRoyalty.ConsumptionType in ('项目')"
+" and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionRoyalty.shopcode=:shop"
+" and tbConsumptionRoyalty.Adddate between "
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mUnitType.code=:department "
+" union select tbMemberTimesCardServiceMatter.shopcode, tbMemberTimesCardServiceMatter.TicketNum  as ConsumptionCode,tbMemberTimesCardServiceMatter.EmployeeNum as EmployeeCode,tbMemberTimesCardServiceMatter.EmployeeName,tbMemberTimesCardServiceMatter.Price,tbMemberTimesCardServiceMatter.ServiceTime,tbUnitInfo.UnitTypeCode,tbUnitInfo.UnitTypeName,tbMemberTimesCardServiceMatter.JobCode,tbMemberTimesCardServiceMatter.JobName,tbMemberTimesCardServiceMatter.TimesCardCode as MemberCardCode from tbMemberTimesCardServiceMatter,tbUnitInfo where tbMemberTimesCardServiceMatter.UnitCode=tbUnitInfo.Code and"
+" left(tbMemberTimesCardServiceMatter.TicketNum,15) not in(select left(TicketNum,15) from dbo.tbMemberTimesCardServiceMatter where right(TicketNum,1)='-') "
+" and tbMemberTimesCardServiceMatter.shopcode=:shop "
+" and tbMemberTimesCardServiceMatter.ServiceTime between "
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and EmployeeNum<>'' and tbUnitInfo.UnitTypeCode=:department  "
+" union select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,tbCustomizationTimesCardInfo.UnitTypeCode,tbCustomizationTimesCardInfo.UnitTypeName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberTimesCard,tbCustomizationTimesCardInfo where "
+" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
+" tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.ConsumeGoodsCode=tbMemberTimesCard.code and tbMemberTimesCard.CardTypeCode=tbCustomizationTimesCardInfo.Code"
+" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+" and tbConsumptionRoyalty.ConsumptionType in ('办次卡') and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionRoyalty.shopcode=:shop "
+" and tbConsumptionRoyalty.Adddate between "
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and tbCustomizationTimesCardInfo.UnitTypeCode=:department  "
+" union select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where " 
+" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code"
+" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+" and tbConsumptionRoyalty.ConsumptionType in ('办会员卡','充值') and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionRoyalty.shopcode=:shop "
+" and tbConsumptionRoyalty.Adddate between "
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mMemberCardLevelSetup.departmentforcardcode=:department  )a ) b group by EmployeeCode,EmployeeName ) c "

+" full join " 
+" ( select  EmployeeCode,EmployeeName,count(MemberCardCode) counter from " 
+" ( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo,tbConsumptionInformation where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
+" tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and "
+" left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+" and tbConsumptionRoyalty.ConsumptionType in ('项目','次卡服务') "
+" and tbConsumptionInformation.MemberCardCode='' and tbConsumptionRoyalty.shopcode=:shop and tbConsumptionRoyalty.Adddate between "
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mUnitType.code=:department  union select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,tbCustomizationTimesCardInfo.UnitTypeCode,tbCustomizationTimesCardInfo.UnitTypeName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberTimesCard,tbCustomizationTimesCardInfo where "
+" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
+" tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.ConsumeGoodsCode=tbMemberTimesCard.code and tbMemberTimesCard.CardTypeCode=tbCustomizationTimesCardInfo.Code "
+" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+" and tbConsumptionRoyalty.ConsumptionType in ('办次卡') "
+" and tbConsumptionInformation.MemberCardCode='' and tbConsumptionRoyalty.shopcode=:shop "
+" and tbConsumptionRoyalty.Adddate between "
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and tbCustomizationTimesCardInfo.UnitTypeCode=:department  "
+" union select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where "
+" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
+" tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code"
+" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+" and tbConsumptionRoyalty.ConsumptionType in ('办会员卡','充值') and tbConsumptionInformation.MemberCardCode='' and tbConsumptionRoyalty.shopcode=:shop "
+" and tbConsumptionRoyalty.Adddate between " 
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mMemberCardLevelSetup.departmentforcardcode=:department  "
+" ) a group by EmployeeCode,EmployeeName ) d  " 
+" on c.EmployeeCode=d.EmployeeCode ) f on e.EmployeeCode=f.EmployeeCode order by UnitTypeRate  ";
            // counter adds two parts per employee. c counts distinct member cards served across
            // services, times-card services, times-card openings and member-card openings or
            // recharges in the department. d counts walk-in rows with an empty card, without
            // DISTINCT. FULL JOINs keep employees found on only one side. Example: 6 series
            // services over 4 cards plus 8 walk-ins gives 6/12*100 = 50.00. An employee with no
            // counter row gets a NULL rate.
            return LoadListFroSQL(sql, parameters);
        }
        #endregion
        #region 人员标准完成指数（客单价）
        /// <summary>
        /// Money version of GetEmployeeUnitTypeRate. It divides the employee's series price total
        /// (Price) by a department price total (counter) as a percent, and adds the series row
        /// count (UnitCount) and average price (UnitPrice). shopcode, unitseriescode and Department
        /// are inserted as written, with Department unquoted.
        /// </summary>
        public IList GetEmployeeUnitTypeRateMoneyAchievement(DateTime start, DateTime end, string shopcode, string unitseriescode, string Department)
        {           
            // e sums Price over distinct (shop, code, employee, name, price) rows, so two royalty
            // rows on one code with the same price count once. counter adds c, prices over
            // distinct member-card rows from services and times-card services, and d, walk-in
            // service prices. Example: series Price 300 over 3 rows gives UnitPrice 100, and a
            // counter of 1200 makes the rate 25.00.
            string sql = @" SELECT isnull(f.EmployeeCode,e.EmployeeCode) as EmployeeCode ,isnull(f.EmployeeName,e.EmployeeName) as  EmployeeName"
+ ",isnull(e.Price,0) as Price,isnull(f.counter,0) as counter"
+ ", CONVERT(decimal(10,2),CONVERT(decimal(10,2), isnull(Price,0))/CONVERT(decimal(10,2), counter)*100) as UnitTypeRateMoneyAchievement,e.co as UnitCount"
+ " , CONVERT(decimal(10,2), isnull(Price,0))/CONVERT(decimal(10,2), e.co) as UnitPrice "
 + "  from "
   + "(select shopcode,Employeecode,EmployeeName,sum(Price) Price,COUNT(*) AS co from ("
       + " SELECT DISTINCT shopcode,ConsumptionCode,Employeecode,EmployeeName,Price from "
       + "( select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.MoneyOfRoyalty,tbConsumptionRoyalty.AddDate,tbUnitInfo.UnitSeriesCode,tbUnitInfo.UnitSeriesName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionRoyalty.Price "
            + " from dbo.tbConsumptionRoyalty,dbo.tbEmployeeInfo,dbo.tbUnitInfo where "
           + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code "
           + " and dbo.tbConsumptionRoyalty.consumptiontype in ('项目','次卡服务')"
           + "and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
           + "and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' "
           + "and unitseriescode='" + unitseriescode + @"'"
            + " ) a) a1 where shopcode='" + shopcode + @"' group by shopcode,Employeecode,EmployeeName ) e "
+ " full join "

+ "(SELECT isnull(d.EmployeeCode,c.EmployeeCode) as EmployeeCode "
+ ",isnull(d.EmployeeName,c.EmployeeName) as  EmployeeName"
+ ",isnull(c.[counter],0)+isnull(d.[counter],0) AS counter "
+ " FROM "
+ "( select  EmployeeCode,EmployeeName,counter=sum(Price)  "
+ " from ( select distinct MemberCardCode, EmployeeCode,EmployeeName,Price from( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo,tbConsumptionInformation where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
+ " tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and "
+ " left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+ " and tbConsumptionRoyalty.ConsumptionType in ('项目')"
+ " and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionRoyalty.shopcode='" + shopcode + "'"
+ " and tbConsumptionRoyalty.Adddate between "
+ " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mUnitType.code=" + Department + " "
+ " union select tbMemberTimesCardServiceMatter.shopcode, tbMemberTimesCardServiceMatter.TicketNum  as ConsumptionCode,tbMemberTimesCardServiceMatter.EmployeeNum as EmployeeCode,tbMemberTimesCardServiceMatter.EmployeeName,tbMemberTimesCardServiceMatter.Price,tbMemberTimesCardServiceMatter.ServiceTime,tbUnitInfo.UnitTypeCode,tbUnitInfo.UnitTypeName,tbMemberTimesCardServiceMatter.JobCode,tbMemberTimesCardServiceMatter.JobName,tbMemberTimesCardServiceMatter.TimesCardCode as MemberCardCode from tbMemberTimesCardServiceMatter,tbUnitInfo where tbMemberTimesCardServiceMatter.UnitCode=tbUnitInfo.Code and"
+ " left(tbMemberTimesCardServiceMatter.TicketNum,15) not in(select left(TicketNum,15) from dbo.tbMemberTimesCardServiceMatter where right(TicketNum,1)='-') "
+ " and tbMemberTimesCardServiceMatter.shopcode='" + shopcode + "' "
+ " and tbMemberTimesCardServiceMatter.ServiceTime between "
+ " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and EmployeeNum<>'' and tbUnitInfo.UnitTypeCode=" + Department + "  "
+" ) a ) b group by EmployeeCode,EmployeeName ) c "

+ " full join "
+ " ( select  EmployeeCode,EmployeeName,sum(Price) counter from "
+ " ( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo,tbConsumptionInformation where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
+ " tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionRoyalty.ConsumptionOrder=tbConsumptionInformation.ConsumptionOrder and "
+ " left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+ " and tbConsumptionRoyalty.ConsumptionType in ('项目') "
+ " and tbConsumptionInformation.MemberCardCode='' and tbConsumptionRoyalty.shopcode='" + shopcode + "' and tbConsumptionRoyalty.Adddate between "
+ " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mUnitType.code=" + Department + "  "
+ " ) a group by EmployeeCode,EmployeeName ) d  "
+ " on c.EmployeeCode=d.EmployeeCode ) f on e.EmployeeCode=f.EmployeeCode order by UnitTypeRateMoneyAchievement  ";
            return LoadListFroSQL(sql);
        } 
       #endregion
        #region 查询系列列表
       /// <summary>
       /// Loads level-2, non-deleted UnitType entities for the shop whose ParentCode contains any
       /// of the comma-separated codes in unitTypeCode. This caller does not test for an empty
       /// list, so an empty unitTypeCode binds one empty code.
       /// </summary>
       public IList<UnitType> LoadSeriesTypeList(string unitTypeCode,string shopcode)
       {
           Dictionary<string, object> parameters = new Dictionary<string, object>();
           parameters.Add("shop", shopcode);
           // The dictionary holds "shop" before the codes are added, so the codeN keys cannot
           // collide with it.
           string[] DepartmentArry = AddCodeParameters(parameters, unitTypeCode);
           string sDepartmentScope = "";
           foreach (string stemp in DepartmentArry)
           {
               // Example: "A,B" builds "charindex(:code0,ParentCode)>0 or
               // charindex(:code1,ParentCode)>0 or ", which is trimmed and put in parentheses
               // below.
               sDepartmentScope = sDepartmentScope + "charindex(" + stemp.Trim() + ",ParentCode)>0 or ";
           }
           if (sDepartmentScope != "")
           {
               sDepartmentScope = "(" + sDepartmentScope.Substring(0, sDepartmentScope.Length - 3) + ")";
           }
            ISession session = OpenSession();
            // The scope is the last clause of the HQL, so it must not be empty. AddCodeParameters
            // returns at least one name for any non-null input, which keeps the clause filled.
            IQuery query = session.CreateQuery("from XManager.Model.UnitType where Level=2  and DeleteState=0 and shopcode=:shop and " + sDepartmentScope);
            // Binds shop and every codeN from the same dictionary, so the names in the HQL and the
            // bound keys stay in step.
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                query.SetParameter(parameter.Key, parameter.Value);
            }
            IList<UnitType> list = query.List<UnitType>();
            session.Close();
            session.Dispose();
            return list;
        }

        /// <summary>
        /// Returns the distinct names of level-2, non-deleted mUnitType rows over all shops.
        /// </summary>
        public IList ShopSeriesTypeList()
        {
                string sql = "select distinct name from mUnitType where Level=2  and DeleteState=0" ;
            return LoadListFroSQL(sql);
        }

        /// <summary>
        /// Loads level-2, non-deleted UnitType entities for the shop with exactly the given name,
        /// binding both values as strings.
        /// </summary>
        public IList<UnitType> ShopLoadSeriesTypeList(string unitTypeName,string shopcode)
        {
            ISession session = OpenSession();
            IList<UnitType> list = session.CreateQuery("from XManager.Model.UnitType where Level=2  and DeleteState=0 and shopcode=:shop and name=:name").SetString("shop", shopcode).SetString("name", unitTypeName).List<UnitType>();
            session.Close();
            session.Dispose();
            return list;
        }
        #endregion

        #region 人员标准完成指数（前2名）
        /// <summary>
        /// Computes the same index as GetEmployeeUnitTypeRate, with inline values and an optional
        /// job filter, sorted highest first. The query applies no row limit, so every employee with
        /// data is returned. When JobCode is given, it filters e and the member-card part c of
        /// counter, but not the walk-in part d.
        /// </summary>
        public IList GetEmployeeTopTenUnitTypeRate(DateTime start, DateTime end, string shopcode,string JobCode, string unitseriescode, string Department)
         {

            string scopejobcode = "";
            if (JobCode != "")
            {
                // The job code is quoted and prefixed with " and ", so it can be appended directly
                // after any WHERE condition.
                scopejobcode = " and jobcode='" + JobCode + "' " ;
            }
            // Department goes in unquoted and is compared by equality in every branch of counter,
            // so it must be a single literal. Example: 9 series services over a counter of 12
            // gives 75.00.
            string sql =
" SELECT isnull(f.EmployeeCode,e.EmployeeCode) as EmployeeCode ,isnull(f.EmployeeName,e.EmployeeName) as  EmployeeName"
+ ",isnull(e.UnitSeriesCount,0) as UnitSeriesCount,isnull(f.counter,0) as counter" 
+ ", CONVERT(decimal(10,2),CONVERT(decimal(10,2), isnull(UnitSeriesCount,0))/CONVERT(decimal(10,2), counter)*100) as UnitTypeRate "
 + "  from "
   +"(select shopcode,Employeecode,EmployeeName,count(UnitSeriesCode) UnitSeriesCount from ("
       + " SELECT DISTINCT shopcode,ConsumptionCode,Employeecode,EmployeeName,UnitSeriesCode from "
       +"( select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.MoneyOfRoyalty,tbConsumptionRoyalty.AddDate,tbUnitInfo.UnitSeriesCode,tbUnitInfo.UnitSeriesName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName "
           + " from dbo.tbConsumptionRoyalty,dbo.tbEmployeeInfo,dbo.tbUnitInfo where "
          + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code "
          + " and dbo.tbConsumptionRoyalty.consumptiontype in ('项目','次卡服务')"
          + "and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
          + "and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' "+
          scopejobcode+ " "
            + " ) a) a1 where shopcode='" + shopcode + @"' and unitseriescode='" + unitseriescode + @"' group by shopcode,Employeecode,EmployeeName ) e"
+ " full join "
+"(SELECT isnull(d.EmployeeCode,c.EmployeeCode) as EmployeeCode "
+",isnull(d.EmployeeName,c.EmployeeName) as  EmployeeName" 
+",isnull(c.[counter],0)+isnull(d.[counter],0) AS counter "
+" FROM "
+"( select  EmployeeCode,EmployeeName,counter=count(MemberCardCode)  " 
+" from ( select distinct MemberCardCode, EmployeeCode,EmployeeName from( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo,tbConsumptionInformation where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
   + " tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and "
   + " left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+ " and tbConsumptionRoyalty.ConsumptionType in ('项目') "
 + " and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionRoyalty.shopcode='" + shopcode + "'  and tbConsumptionRoyalty.Adddate between"
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mUnitType.code=" + Department + scopejobcode + "  "
+" union select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,tbCustomizationTimesCardInfo.UnitTypeCode,tbCustomizationTimesCardInfo.UnitTypeName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberTimesCard,tbCustomizationTimesCardInfo where "
+" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
+" tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.ConsumeGoodsCode=tbMemberTimesCard.code and tbMemberTimesCard.CardTypeCode=tbCustomizationTimesCardInfo.Code"
+" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+" and tbConsumptionRoyalty.ConsumptionType in ('办次卡') and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionRoyalty.shopcode='"+ shopcode +"'  and tbConsumptionRoyalty.Adddate between"
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and tbCustomizationTimesCardInfo.UnitTypeCode=" + Department + scopejobcode + "  "
+" union select tbMemberTimesCardServiceMatter.shopcode, tbMemberTimesCardServiceMatter.TicketNum as ConsumptionCode,tbMemberTimesCardServiceMatter.EmployeeNum as EmployeeCode,tbMemberTimesCardServiceMatter.EmployeeName,tbMemberTimesCardServiceMatter.Price,tbMemberTimesCardServiceMatter.ServiceTime,tbUnitInfo.UnitTypeCode,tbUnitInfo.UnitTypeName,tbMemberTimesCardServiceMatter.JobCode,tbMemberTimesCardServiceMatter.JobName,tbMemberTimesCardServiceMatter.TimesCardCode as MemberCardCode from tbMemberTimesCardServiceMatter,tbUnitInfo where tbMemberTimesCardServiceMatter.UnitCode=tbUnitInfo.Code and"
+" left(tbMemberTimesCardServiceMatter.TicketNum,15) not in(select left(TicketNum,15) from dbo.tbMemberTimesCardServiceMatter where right(TicketNum,1)='-') "
+" and tbMemberTimesCardServiceMatter.shopcode='" + shopcode + "'  and tbMemberTimesCardServiceMatter.ServiceTime between"
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and EmployeeNum<>'' and tbUnitInfo.UnitTypeCode=" + Department + scopejobcode + "  "
+" union select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where "
+" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
+" tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code"
+" and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
+" and tbConsumptionRoyalty.ConsumptionType in ('办会员卡','充值') and tbConsumptionInformation.MemberCardCode<>'' and tbConsumptionRoyalty.shopcode='"+ shopcode +"'  and tbConsumptionRoyalty.Adddate between"
+" '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mMemberCardLevelSetup.departmentforcardcode=" + Department + scopejobcode + "  "
 + " ) a ) b group by EmployeeCode,EmployeeName ) c "
+ " full join "
 + " ( select  EmployeeCode,EmployeeName,count(MemberCardCode) counter from " 
 + " ( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo,tbConsumptionInformation where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
 + " tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and "
 + " left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
 + " and tbConsumptionRoyalty.ConsumptionType in ('项目') "
 + " and tbConsumptionInformation.MemberCardCode='' and tbConsumptionRoyalty.shopcode='"+ shopcode +"'  and tbConsumptionRoyalty.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mUnitType.code=" + Department + "  union select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,tbCustomizationTimesCardInfo.UnitTypeCode,tbCustomizationTimesCardInfo.UnitTypeName,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberTimesCard,tbCustomizationTimesCardInfo where "
 + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
 + " tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.ConsumeGoodsCode=tbMemberTimesCard.code and tbMemberTimesCard.CardTypeCode=tbCustomizationTimesCardInfo.Code "
 + " and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
 + " and tbConsumptionRoyalty.ConsumptionType in ('办次卡') "
 + " and tbConsumptionInformation.MemberCardCode='' and tbConsumptionRoyalty.shopcode='"+ shopcode +"'  and tbConsumptionRoyalty.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and tbCustomizationTimesCardInfo.UnitTypeCode=" + Department + "  union select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mMemberCardLevelSetup.departmentforcardcode,mMemberCardLevelSetup.departmentforcard,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName,tbConsumptionInformation.MemberCardCode from tbConsumptionRoyalty,tbEmployeeInfo,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where "
 + " tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and "
 + " tbConsumptionRoyalty.consumptioncode=tbConsumptionInformation.consumptioncode and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code"
 + " and left(tbConsumptionRoyalty.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') "
 + " and tbConsumptionRoyalty.ConsumptionType in ('办会员卡','充值') and tbConsumptionInformation.MemberCardCode='' and tbConsumptionRoyalty.shopcode='"+ shopcode +"'  and tbConsumptionRoyalty.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mMemberCardLevelSetup.departmentforcardcode=" + Department + "  "
 + " ) a group by EmployeeCode,EmployeeName ) d  "
+ " on c.EmployeeCode=d.EmployeeCode ) f on e.EmployeeCode=f.EmployeeCode order by UnitTypeRate DESC  ";
            return LoadListFroSQL(sql);
        
        }
        #endregion

        #region 门店标准完成指数
        /// <summary>
        /// Returns one row for the shop. It gives the number of consumption and ticket codes in
        /// series unitseriescode (consumptioncode), the number in department Department
        /// (consumptioncode1), and the first as a percent of the second. Department is inserted
        /// unquoted and compared by equality.
        /// </summary>
        public IList GetShopUnitTypeRate(DateTime start, DateTime end, string shopcode, string unitseriescode, string Department)
        {
            // UNION works on (shop, code) pairs, so a code with several rows counts once on each
            // side. The department side also counts times-card openings and member-card openings
            // or recharges, using their own department columns. Both sides filter AddDate over
            // whole days and apply the 13- and 15-character '-' prefix rules. Example: 5 series
            // codes over 20 department codes gives 25.00. FULL JOIN keeps a shop found on only one
            // side.
            string sql = @"select isnull(b.shopcode,c.shopcode) as shopcode,isnull(b.consumptioncode,0) as consumptioncode,isnull(c.consumptioncode1,0) as consumptioncode1, CONVERT(decimal(10,2),CONVERT(decimal(10,2), isnull(consumptioncode,0))/CONVERT(decimal(10,2), consumptioncode1)*100) as UnitTypeRate "
 + " from "
 + " ( select shopcode,count(consumptioncode) consumptioncode from (" 
 + " select tbConsumptionInformation.shopcode,"
 + " tbConsumptionInformation.consumptioncode from tbConsumptionInformation,mUnitType,tbUnitInfo "
 + " where   tbConsumptionInformation.consumegoodscode=tbUnitInfo.code"
 + " and  tbUnitInfo.UnitTypeCode=mUnitType.code "
 + " and dbo.tbConsumptionInformation.consumptiontype ='项目' "
 + " and left(tbConsumptionInformation.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionInformation where right(consumptioncode,1)='-') "
 + " and tbConsumptionInformation.shopcode='"+ shopcode +"' "
 + " and tbConsumptionInformation.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' "
 + " and tbUnitInfo.UnitSeriesCode='" + unitseriescode + @"'"

 + " union select tbMemberTimesCardServiceMatter.shopcode, tbMemberTimesCardServiceMatter.TicketNum as ConsumptionCode from tbMemberTimesCardServiceMatter,mUnitType,tbUnitInfo "
 + " where   tbMemberTimesCardServiceMatter.UnitCode=tbUnitInfo.code"
 + " and  tbUnitInfo.UnitTypeCode=mUnitType.code " 
 + " and left(tbMemberTimesCardServiceMatter.TicketNum,15) not in(select left(TicketNum,15) from dbo.tbMemberTimesCardServiceMatter where right(TicketNum,1)='-') "
 + " and tbMemberTimesCardServiceMatter.shopcode='"+ shopcode +"' "
 + " and tbMemberTimesCardServiceMatter.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' "
 + " and tbUnitInfo.UnitSeriesCode='"+ unitseriescode +"'"               
               
 + " ) a  group by shopcode) b full join " 
+" (select shopcode,count(consumptioncode) consumptioncode1 from (" 
 + " select tbConsumptionInformation.shopcode,"
 + " tbConsumptionInformation.ConsumptionCode from tbConsumptionInformation,mUnitType,tbUnitInfo "
 + " where   tbConsumptionInformation.consumegoodscode=tbUnitInfo.code"
 + " and  tbUnitInfo.UnitTypeCode=mUnitType.code "
 + " and   left(tbConsumptionInformation.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionInformation where right(consumptioncode,1)='-') "
 + " and tbConsumptionInformation.ConsumptionType in ('项目') " 
 + " and tbConsumptionInformation.shopcode='"+ shopcode +"' "
 + " and tbConsumptionInformation.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' "
 + " and mUnitType.code=" + Department + " "

 + " union select tbMemberTimesCardServiceMatter.shopcode, tbMemberTimesCardServiceMatter.TicketNum from tbMemberTimesCardServiceMatter,mUnitType,tbUnitInfo "
 + " where   tbMemberTimesCardServiceMatter.UnitCode=tbUnitInfo.code"
 + " and  tbUnitInfo.UnitTypeCode=mUnitType.code "
 + " and   left(tbMemberTimesCardServiceMatter.TicketNum,15) not in(select left(TicketNum,15) from dbo.tbMemberTimesCardServiceMatter where right(TicketNum,1)='-') "
 + " and tbMemberTimesCardServiceMatter.shopcode='"+ shopcode +"' "
 + " and tbMemberTimesCardServiceMatter.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' "
 + " and mUnitType.code=" + Department + " "
  
 + " union select tbConsumptionInformation.shopcode,tbConsumptionInformation.ConsumptionCode from tbConsumptionInformation,tbMemberTimesCard,tbCustomizationTimesCardInfo where " 
 + " tbConsumptionInformation.ConsumeGoodsCode=tbMemberTimesCard.code and tbMemberTimesCard.CardTypeCode=tbCustomizationTimesCardInfo.Code "
 + " and  left(tbConsumptionInformation.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionInformation where right(consumptioncode,1)='-') "
 + " and tbConsumptionInformation.ConsumptionType in ('办次卡') "
 + " and tbConsumptionInformation.shopcode='"+ shopcode +"' and tbConsumptionInformation.Adddate between "
 + "'" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and tbCustomizationTimesCardInfo.UnitTypeCode=" + Department + " "
 + " union " 
 + " select tbConsumptionInformation.shopcode,tbConsumptionInformation.ConsumptionCode from tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup "
 + " where  tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.code AND tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code "
 + " and  left(tbConsumptionInformation.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionInformation where right(consumptioncode,1)='-') "
 + " and tbConsumptionInformation.ConsumptionType in ('办会员卡','充值') and tbConsumptionInformation.shopcode='"+ shopcode +"' and tbConsumptionInformation.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and mMemberCardLevelSetup.departmentforcardcode=" + Department + "  "
 + " ) a group by shopcode ) c on b.shopcode=c.shopcode ";
            return LoadListFroSQL(sql);
        }
        #endregion
        #region 门店标准完成指数（客单价）
        /// <summary>
        /// Money version of GetShopUnitTypeRate. It returns royalty Price totals for the series
        /// (Price) and the department (Sales1), their ratio as a percent, the series row count
        /// (UnitCount) and the average (UnitPrice).
        /// </summary>
        public IList GetShopUnitTypeRateMoneyAchievement(DateTime start, DateTime end, string shopcode, string unitseriescode, string Department)
        {
            // Service rows are joined to royalty rows by code, so a consumption with several
            // royalty rows contributes each royalty Price. UNION over (shop, code, price) merges
            // rows that agree on all three, so two equal royalties on one code count once.
            // Example: series Sales of 400 over 4 rows gives UnitPrice 100, and against Sales1 of
            // 1600 the rate is 25.00.
            string sql = "select isnull(b.shopcode,c.shopcode) as shopcode,isnull(b.Sales,0) as Price,isnull(c.Sales1,0) as Sales1, CONVERT(decimal(10,2),CONVERT(decimal(10,2), isnull(Sales,0))/CONVERT(decimal(10,2), Sales1)*100) as UnitTypeRateMoneyAchievement,b.co as UnitCount "
+ ", CONVERT(decimal(10,2), isnull(b.Sales,0))/CONVERT(decimal(10,2), b.co) as UnitPrice "
+ " from "
+ " ( select shopcode,sum(Sales) as Sales,COUNT(*) AS co from (" 
+ " select tbConsumptionInformation.shopcode,"
+ " tbConsumptionInformation.consumptioncode,tbConsumptionRoyalty.Price as  Sales from tbConsumptionInformation,tbConsumptionRoyalty,mUnitType,tbUnitInfo "
+ " where tbConsumptionInformation.consumptioncode=tbConsumptionRoyalty.consumptioncode and   tbConsumptionInformation.consumegoodscode=tbUnitInfo.code"
+ " and  tbUnitInfo.UnitTypeCode=mUnitType.code"
+ " and dbo.tbConsumptionInformation.consumptiontype ='项目'"
+ " and  tbConsumptionRoyalty.consumptiontype ='项目'"
+ " and left(tbConsumptionInformation.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionInformation where right(consumptioncode,1)='-') "
+ " and tbConsumptionInformation.shopcode='"+ shopcode +"' "
+ " and tbConsumptionInformation.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59'"
+ " and tbUnitInfo.UnitSeriesCode='" + unitseriescode + @"'"

+ " union select tbMemberTimesCardServiceMatter.shopcode, tbMemberTimesCardServiceMatter.TicketNum as ConsumptionCode,tbMemberTimesCardServiceMatter.Price from tbMemberTimesCardServiceMatter,mUnitType,tbUnitInfo "
 + " where   tbMemberTimesCardServiceMatter.UnitCode=tbUnitInfo.code"
 + " and  tbUnitInfo.UnitTypeCode=mUnitType.code " 
 + " and left(tbMemberTimesCardServiceMatter.TicketNum,15) not in(select left(TicketNum,15) from dbo.tbMemberTimesCardServiceMatter where right(TicketNum,1)='-') "
+ " and tbMemberTimesCardServiceMatter.shopcode='" + shopcode + "' "
 + " and tbMemberTimesCardServiceMatter.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' "
+ " and tbUnitInfo.UnitSeriesCode='" + unitseriescode + @"'"              
              
 + " ) a  group by shopcode) b full join " 
+" (select shopcode,sum(Sales) as Sales1,COUNT(*) AS co from ("
 + " select tbConsumptionInformation.shopcode,"
 + " tbConsumptionInformation.ConsumptionCode,tbConsumptionRoyalty.Price as  Sales from tbConsumptionInformation,tbConsumptionRoyalty,mUnitType,tbUnitInfo "
 + " where  tbConsumptionInformation.consumptioncode=tbConsumptionRoyalty.consumptioncode and "
 + " tbConsumptionInformation.consumegoodscode=tbUnitInfo.code "
 + " and  tbUnitInfo.UnitTypeCode=mUnitType.code "
 + " and   left(tbConsumptionInformation.ConsumptionCode,13) not in(select left(consumptioncode,13) from dbo.tbConsumptionInformation where right(consumptioncode,1)='-') "
 + " and tbConsumptionInformation.ConsumptionType in ('项目') " 
 + " and  tbConsumptionRoyalty.consumptiontype ='项目'  " 
 + " and tbConsumptionInformation.shopcode='" + shopcode + "'  "
 + " and tbConsumptionInformation.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' "
 + " and mUnitType.code=" + Department + " "
            
 + " union select tbMemberTimesCardServiceMatter.shopcode, tbMemberTimesCardServiceMatter.TicketNum,tbMemberTimesCardServiceMatter.Price " 
 + " from tbMemberTimesCardServiceMatter,mUnitType,tbUnitInfo "
 + " where   tbMemberTimesCardServiceMatter.UnitCode=tbUnitInfo.code"
 + " and  tbUnitInfo.UnitTypeCode=mUnitType.code "
 + " and   left(tbMemberTimesCardServiceMatter.TicketNum,15) not in(select left(TicketNum,15) from dbo.tbMemberTimesCardServiceMatter where right(TicketNum,1)='-') "
 + " and tbMemberTimesCardServiceMatter.shopcode='" + shopcode + "' "
  + " and tbMemberTimesCardServiceMatter.Adddate between "
 + " '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' "
 + " and mUnitType.code=" + Department + " " 
            
 + " ) a group by shopcode ) c on b.shopcode=c.shopcode ";
            return LoadListFroSQL(sql);
        } 
        #endregion

        #region 查询销售占比
        /// <summary>
        /// Returns the summed Money of the payment rows for one consumption code in the shop. With
        /// IsMoney true, only pay types '010' and '040' count; otherwise every pay type counts.
        /// </summary>
        public decimal GetMoneyAchievement(string consumptioncode,string shopcode,bool IsMoney)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("code", consumptioncode);
            parameters.Add("shop", shopcode);
            string sql = "";
            if (IsMoney)
            {
                sql = "select isnull(sum(isnull(Money,0)),0) as Money from tbConsumptionForPayMatter where ConsumptionCode=:code and shopcode=:shop and (PayTypeCode='010' or PayTypeCode='040')";
            }
            else
            {
                sql = "select isnull(sum(isnull(Money,0)),0) as Money from tbConsumptionForPayMatter where ConsumptionCode=:code and shopcode=:shop";
            }
            // An aggregate without GROUP BY always returns one row, and isnull turns its NULL into
            // 0. Index 0 therefore exists and holds a number even when no payment matches.
            return Convert.ToDecimal(LoadListFroSQL(sql, parameters)[0]);
        }
        #endregion

        #region 查询提成
        /// <summary>
        /// Returns the summed royalty Price for one consumption code, shop and employee, or 0 when
        /// there is none.
        /// </summary>
        public decimal GetItemRoyaltyPrice(string consumptioncode, string shopcode, string EmployeeCode)
        {
            string sql = "select isnull(sum(isnull(Price,0)),0) as Money from tbConsumptionRoyalty where ConsumptionCode='" + consumptioncode + "' and shopcode='" + shopcode + "' and EmployeeCode='"+EmployeeCode+"'";
            // The query's isnull turns an empty sum into 0, so the cast receives a number rather
            // than a database null.
            return (decimal)ExecuteSQLForSingle(sql);
        }
        #endregion

        #region 人员服务查询
        /// <summary>
        /// Returns the summed royalty Price for one employee in the shop and whole-day range. It
        /// covers service items under a level-1 type and excludes card openings and recharges.
        /// </summary>
        public IList GetEmployeeServiceAchievement(DateTime start, DateTime end, string shopcode, string EmployeeCode)
        {
            string sql = "select EmployeeCode,EmployeeName,sum(Price) Price from( select tbConsumptionRoyalty.shopcode, tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName  from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbUnitInfo where tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and " +
@" tbConsumptionRoyalty.consumegoodscode=tbUnitInfo.code and tbUnitInfo.UnitTypeCode=mUnitType.code and mUnitType.level=1 and" +
@" left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
@"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') " +
            @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' and EmployeeCode='" + EmployeeCode + @"' ";
            sql = sql + @" group by EmployeeCode,EmployeeName order by Price DESC";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 查询开卡提成
        public IList GetEmployeeApplyCardsAchievement(DateTime start, DateTime end, string shopcode, string EmployeeCode)
        {
            // Sums the employee's '办次卡' and '办会员卡' royalty Price in the shop and whole-day range.
            // The sum column is left without a name.
            string sql = "select EmployeeCode,EmployeeName,sum(Price) from dbo.tbConsumptionRoyalty where shopcode='" + shopcode + "'" +
                         "  and EmployeeCode='" + EmployeeCode + "' and ConsumptionType  in ('办次卡','办会员卡') and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
                             "(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' ";
            sql = sql + @" group by EmployeeCode,EmployeeName ";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region  查询充值提成
        public IList GetEmployeeRechargeAchievement(DateTime start, DateTime end, string shopcode, string EmployeeCode)
        {
            // Works like GetEmployeeApplyCardsAchievement but for '充值' rows; the sum column is
            // likewise unnamed.
            string sql = "select EmployeeCode,EmployeeName,sum(Price) from dbo.tbConsumptionRoyalty where shopcode='" + shopcode + "'" +
                         "  and EmployeeCode='" + EmployeeCode + "' and ConsumptionType  in ('充值') and left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
                             "(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' ";
            sql = sql + @" group by EmployeeCode,EmployeeName ";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 人员带走商品查询
        public IList GetEmployeeTakeawayAchievement(DateTime start, DateTime end, string shopcode, string EmployeeCode)
        {
            // Sums the employee's royalty Price for goods items found through tbGoodsInfo under a
            // level-1 type, in the shop and whole-day range. Card openings and recharges are
            // excluded.
            string sql = "select EmployeeCode,EmployeeName,sum(Price) Price from( select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.ConsumptionCode,tbConsumptionRoyalty.Price,tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.EmployeeName,tbConsumptionRoyalty.MoneyOfRoyalty,tbConsumptionRoyalty.AddDate,mUnitType.code,mUnitType.name,tbEmployeeInfo.JobCode,tbEmployeeInfo.JobName from tbConsumptionRoyalty,tbEmployeeInfo,mUnitType,tbGoodsInfo where " +
            @" tbConsumptionRoyalty.employeecode=tbEmployeeInfo.employeenum and" +
            @" tbConsumptionRoyalty.consumegoodscode=tbGoodsInfo.code and tbGoodsInfo.TypeCode=mUnitType.code and mUnitType.level=1 and" +
            @" left(tbConsumptionRoyalty.ConsumptionCode,13) not in" +
            @"(select left(consumptioncode,13) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') and tbConsumptionRoyalty.ConsumptionType not in ('办次卡','办会员卡','充值') " +
             @" ) a where a.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and shopcode='" + shopcode + @"' and EmployeeCode='" + EmployeeCode + @"' ";
            sql = sql + @" group by EmployeeCode,EmployeeName order by Price DESC";
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 人员开卡金额查询
        /// <summary>
        /// Returns, for each employee in the shop, the summed royalty Price and row count for
        /// member-card and times-card openings. Department is a comma-separated list matched by
        /// charindex against the member-card level's department code and the times-card type's
        /// UnitTypeCode.
        /// </summary>
        public IList GetEmployeeApplyCardsMoney(DateTime start, DateTime end, string shopcode, string Department)
        {
            string strDepartment = "";
            string strDepartmentTime = "";
            int i = 1;
            int j = 1;
            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                foreach (string stemp in shopCodesArray)
                {
                    // i and j count the codes already written. Every code but the last ends with "
                    // or ", and the last one closes the group. "A,B" gives " and
                    // (charindex('A',...)>0 or charindex('B',...)>0) ", and a lone "A" gives " and
                    // (charindex('A',...)>0) ".
                    if (i < shopCodesArray.Length)
                    {
                        strDepartment = strDepartment + "charindex('" + stemp.Trim() + "',mMemberCardLevelSetup.departmentforcardcode)>0 or ";
                        i++;
                    }
                    else if (i == shopCodesArray.Length)
                    {
                        strDepartment = " and (" + strDepartment + "charindex('" + stemp.Trim() + "',mMemberCardLevelSetup.departmentforcardcode)>0) ";
                    }
                    if (j < shopCodesArray.Length)
                    {
                        strDepartmentTime = strDepartmentTime + "charindex('" + stemp.Trim() + "',tbCustomizationTimesCardInfo.UnitTypeCode)>0 or ";
                        j++;
                    }
                    else if (j == shopCodesArray.Length)
                    {
                        strDepartmentTime = " and (" + strDepartmentTime + "charindex('" + stemp.Trim() + "',tbCustomizationTimesCardInfo.UnitTypeCode)>0) ";
                    }
                }


            }
            // The first branch takes openings whose consumption carries a member card. The second
            // takes openings whose consumed item is a times card. Each table is joined on shop as
            // well as code. UNION compares whole rows of employee code, price and department code
            // before counting.
            string sql = @"select a.EmployeeCode,sum(isnull(a.Price,0)) as Price ,count(*) as ApplyCardsCount from ( select tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.Price,mMemberCardLevelSetup.departmentforcardcode as departmentforcardcode from tbConsumptionRoyalty,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode and tbConsumptionRoyalty.shopcode=tbConsumptionInformation.shopcode " +
                         " and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.Code and tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.Code and  " +
                         " tbConsumptionRoyalty.consumptiontype in ('办次卡','办会员卡') and tbConsumptionInformation.shopcode=tbMemberCardInfo.shopcode and tbMemberCardInfo.shopcode=mMemberCardLevelSetup.shopcode and " + 
                         " tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and " +
                         " tbConsumptionRoyalty.shopcode='" + shopcode + "' " + strDepartment + " "
        + " union "
                          + " select tbConsumptionRoyalty.EmployeeCode,tbConsumptionRoyalty.Price,tbCustomizationTimesCardInfo.UnitTypeCode as departmentforcardcode from tbConsumptionRoyalty,tbConsumptionInformation,tbMemberTimesCard,tbCustomizationTimesCardInfo where tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode and tbConsumptionRoyalty.shopcode=tbConsumptionInformation.shopcode and tbConsumptionInformation.ConsumeGoodsCode=tbMemberTimesCard.Code and tbMemberTimesCard.CardTypeCode=tbCustomizationTimesCardInfo.Code and tbConsumptionRoyalty.consumptiontype in ('办次卡','办会员卡') and "
                         + " tbConsumptionInformation.shopcode=tbMemberTimesCard.shopcode and tbMemberTimesCard.shopcode=tbCustomizationTimesCardInfo.shopcode and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and " +
                         " tbConsumptionRoyalty.shopcode='" + shopcode + "' " + strDepartmentTime +") a";
            sql += " group by EmployeeCode";    
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 门店开卡金额查询
        /// <summary>
        /// Shop-level version of GetEmployeeApplyCardsMoney with the same department handling,
        /// grouped by shop. The shop filter leaves at most one row.
        /// </summary>
        public IList GetShopEmployeeApplyCardsMoney(DateTime start, DateTime end, string shopcode, string Department)
        {
            string strDepartment = "";
            string strDepartmentTime = "";
            int i = 1;
            int j = 1;
            if (Department != "")
            {
                string[] shopCodesArray = Department.Split(',');
                foreach (string stemp in shopCodesArray)
                {
                    if (i < shopCodesArray.Length)
                    {
                        strDepartment = strDepartment + "charindex('" + stemp.Trim() + "',mMemberCardLevelSetup.departmentforcardcode)>0 or ";
                        i++;
                    }
                    else if (i == shopCodesArray.Length)
                    {
                        strDepartment = " and (" + strDepartment + "charindex('" + stemp.Trim() + "',mMemberCardLevelSetup.departmentforcardcode)>0) ";
                    }
                    if (j < shopCodesArray.Length)
                    {
                        strDepartmentTime = strDepartmentTime + "charindex('" + stemp.Trim() + "',tbCustomizationTimesCardInfo.UnitTypeCode)>0 or ";
                        j++;
                    }
                    else if (j == shopCodesArray.Length)
                    {
                        strDepartmentTime = " and (" + strDepartmentTime + "charindex('" + stemp.Trim() + "',tbCustomizationTimesCardInfo.UnitTypeCode)>0) ";
                    }
                }


            }
            string sql = @"select a.shopcode,sum(isnull(a.Price,0)) as Price ,count(*) as ApplyCardsCount from ( select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.Price,mMemberCardLevelSetup.departmentforcardcode as departmentforcardcode from tbConsumptionRoyalty,tbConsumptionInformation,tbMemberCardInfo,mMemberCardLevelSetup where tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode and tbConsumptionRoyalty.shopcode=tbConsumptionInformation.shopcode " +
                         " and tbConsumptionInformation.MemberCardCode=tbMemberCardInfo.Code and tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.Code and  " +
                         " tbConsumptionRoyalty.consumptiontype in ('办次卡','办会员卡') and tbConsumptionInformation.shopcode=tbMemberCardInfo.shopcode and tbMemberCardInfo.shopcode=mMemberCardLevelSetup.shopcode and " + 
                         " tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and " +
                         " tbConsumptionRoyalty.shopcode='" + shopcode + "' " + strDepartment + " "
        + " union "
                          + " select tbConsumptionRoyalty.shopcode,tbConsumptionRoyalty.Price,tbCustomizationTimesCardInfo.UnitTypeCode as departmentforcardcode from tbConsumptionRoyalty,tbConsumptionInformation,tbMemberTimesCard,tbCustomizationTimesCardInfo where tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode and tbConsumptionRoyalty.shopcode=tbConsumptionInformation.shopcode and tbConsumptionInformation.ConsumeGoodsCode=tbMemberTimesCard.Code and tbMemberTimesCard.CardTypeCode=tbCustomizationTimesCardInfo.Code and tbConsumptionRoyalty.consumptiontype in ('办次卡','办会员卡') and "
                         + " tbConsumptionInformation.shopcode=tbMemberTimesCard.shopcode and tbMemberTimesCard.shopcode=tbCustomizationTimesCardInfo.shopcode and tbConsumptionRoyalty.Adddate between '" + start.ToString("yyyy-MM-dd") + @" 00:00:00' and '" + end.ToString("yyyy-MM-dd") + @" 23:59:59' and " +
                         " tbConsumptionRoyalty.shopcode='" + shopcode + "' " + strDepartmentTime +") a";
            sql += " group by shopcode";    
            return LoadListFroSQL(sql);
        }
        #endregion

        #region 获取会员人数和会员服务
        /// <summary>
        /// 获取会员人数
        /// </summary>
        public IList GetAllMembersCount(DateTime startDate, DateTime endDate, string employeeCode, string shopCode) {
            string sql="";
            // Counts distinct (consumption code, day) pairs of the listed types in the shop that
            // have a royalty row for employeeCode. The NOT IN list strips the last character from
            // every code of the shop, so a code is dropped whenever another code there equals it
            // plus one character. ConsumptionDateOnly is yyyy-mm-dd text, from style 120, so
            // BETWEEN compares text. The end bound with " 23:59:59" sorts after the bare end date,
            // which keeps the end day in range.
            sql = string.Format(@"select  count(*) as UnitCount from 
                                 (
	                                select  distinct(tbConsumptionInformation.ConsumptionCode), 
	                                     convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly 
	                                from tbConsumptionInformation 
	                                where ConsumptionType
	                                in('项目','商品','办会员卡','办次卡','充值') and shopcode='{3}' and 
	                                     substring(ConsumptionCode,len(ConsumptionCode),1) != '-' 
	                                     and ConsumptionCode  not  in
	                                     (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
	                                      from  tbConsumptionInformation where shopcode='{3}')
                                          and ConsumptionCode in 
	                                        (select ConsumptionCode from tbConsumptionRoyalty 
	                                         where EmployeeCode='{2}' and shopcode='{3}' )                    
                                 ) as t1 where ConsumptionDateOnly between '{0}' and '{1}'",startDate.Date.ToString("yyyy-MM-dd"),endDate.Date.ToString("yyyy-MM-dd 23:59:59"),employeeCode,shopCode);
            return LoadListFroSQL(sql);
        }

        /// <summary>
        /// 获取会员人数
        /// </summary>
        public IList GetShopAllMembersCount(DateTime startDate, DateTime endDate, string shopCode)
        {
            string sql = "";
            // Shop-wide version of GetAllMembersCount: the same counting and range rules, with any
            // royalty row in the shop qualifying a code.
            sql = string.Format(@"select  count(*) as UnitCount from 
                                 (
	                                select  distinct(tbConsumptionInformation.ConsumptionCode), 
	                                     convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly 
	                                from tbConsumptionInformation 
	                                where ConsumptionType
	                                in('项目','商品','办会员卡','办次卡','充值') and shopcode='{2}' and 
	                                     substring(ConsumptionCode,len(ConsumptionCode),1) != '-' 
	                                     and ConsumptionCode  not  in
	                                     (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
	                                      from  tbConsumptionInformation where shopcode='{2}')
                                          and ConsumptionCode in 
	                                        (select ConsumptionCode from tbConsumptionRoyalty
	                                          where  shopcode='{2}' )                    
                                 ) as t1 where ConsumptionDateOnly between '{0}' and '{1}'", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            return LoadListFroSQL(sql);
        }


        /// <summary>
        /// 获取会员次卡服务次数
        /// </summary>
        public IList GetAllMembersTimesCardService(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            string sql = "";
            // Counts distinct (ticket, day, unit series) rows of times-card services by
            // employeeCode in the shop over the whole-day text range. Tickets ending in '-' and
            // empty unit codes are left out. The left joins keep tickets whose unit is missing
            // from tbUnitInfo, with a NULL series, and DISTINCT removes repeats the joins produce.
            sql = string.Format(@"select count(*)  as ServiceCount from
                                   (
                                    select distinct (tbMemberTimesCardServiceMatter.TicketNum),
                                           convert(varchar(10),ServiceTime,120)  as ServiceTimeOnly,t2.UnitSeriesCode 
                                     from tbMemberTimesCardServiceMatter  
                                     left join (select * from tbUnitInfo 
                                                where DeleteState=0 and shopcode='{3}') as t2
                                      on tbMemberTimesCardServiceMatter.UnitCode =  t2.Code
                                         left Join (select * from tbGoodsInfo where IsBox=1 and shopcode='{3}' ) as t3 
                                  On tbMemberTimesCardServiceMatter.UnitCode=t3.Code 
	                                 where TicketNum not like '%-' and 
	                                       tbMemberTimesCardServiceMatter.shopcode='{3}' 
                                           and EmployeeNum='{2}' and tbMemberTimesCardServiceMatter.UnitCode != ''
                                   ) as t1 where ServiceTimeOnly between '{0}' and '{1}' ",startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode, shopCode);
            return LoadListFroSQL(sql);
        }

        /// <summary>
        /// 获取会员次卡服务次数
        /// </summary>
        public IList GetShopAllMembersTimesCardService(DateTime startDate, DateTime endDate, string shopCode)
        {
            string sql = "";
            // Shop-wide version of GetAllMembersTimesCardService without the employee filter.
            sql = string.Format(@"select count(*)  as ServiceCount from
                                   (
                                    select distinct (tbMemberTimesCardServiceMatter.TicketNum),
                                           convert(varchar(10),ServiceTime,120)  as ServiceTimeOnly,t2.UnitSeriesCode 
                                     from tbMemberTimesCardServiceMatter  
                                     left join (select * from tbUnitInfo 
                                                where DeleteState=0 and shopcode='{2}') as t2
                                      on tbMemberTimesCardServiceMatter.UnitCode =  t2.Code
                                         left Join (select * from tbGoodsInfo where IsBox=1 and shopcode='{2}' ) as t3 
                                  On tbMemberTimesCardServiceMatter.UnitCode=t3.Code 
	                                 where TicketNum not like '%-' and 
	                                       tbMemberTimesCardServiceMatter.shopcode='{2}' 
                                           and tbMemberTimesCardServiceMatter.UnitCode != ''
                                   ) as t1 where ServiceTimeOnly between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            return LoadListFroSQL(sql);
        }
        #endregion
    }
}
