/*
 * Builds one employee's performance figures for a single month from consumption, royalty and
 * course-card service tables, by formatting the month window and employee code into SQL and
 * running it through LogicBase. The three-argument constructor sets the period and employee, and
 * every query derives its bounds from GetStatisticStartDate. The daily methods turn rows into
 * Result1 values through ConverToResult1List. Some of them fold course-card rows into the royalty
 * or cash rows by date, or by date and code. The report methods return raw object[] rows, with the
 * two query results appended one after the other. Save, Update and SaveOrUpdate each commit one
 * object through a new XControl_Writer.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    /// <summary>
    /// 统计员工月度业绩情况逻辑类
    /// </summary>
    public class ManagerReport_EmployeeAchievements : LogicBase
    {
        /// <summary>
        /// Year and month of the report period, combined with day 1 in GetStatisticStartDate. The
        /// parameterless and connection-target constructors leave both at 0, and any query then
        /// throws ArgumentOutOfRangeException from new DateTime.
        /// </summary>
        private int _statisticYear;//统计的年份
        private int _statisticMonth;//统计的月份
        /// <summary>
        /// Placed directly into every query text with its single quotes already doubled by the
        /// constructor, so it must not be escaped a second time.
        /// </summary>
        private string _employeeCode;//统计的员工代码

        /// <summary>
        /// Leaves period and employee unset; only the three-argument constructor prepares an
        /// instance for the query methods.
        /// </summary>
        public ManagerReport_EmployeeAchievements()
        { }

        public ManagerReport_EmployeeAchievements(ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        /// <summary>
        /// 统计月时间
        /// </summary>
        /// <param name="statisticYear"></param>
        /// <param name="statisticMonth"></param>
        /// <param name="employeeCode"></param>
        public ManagerReport_EmployeeAchievements(int statisticYear, int statisticMonth, string employeeCode)
        {
            this._statisticYear = statisticYear;
            this._statisticMonth = statisticMonth;
            // The code goes between '...' in SQL through string.Format, so each ' becomes '' to
            // keep the literal closed; for example ab'c is stored as ab''c. A null code stays
            // null, and string.Format writes nothing in its slot.
            this._employeeCode = employeeCode == null ? null : employeeCode.Replace("'", "''");
        }
        #region 当日数据查询
        /// <summary>
        /// 当日客数
        /// </summary>
        /// <returns></returns>
        public IList<Result1> Get当日客数List()
        {
            // Counts the employee's distinct '项目' consumption codes per day and unit series,
            // leaving out any code that has a reversal row (the same code with '-' appended). It
            // then adds course-card service tickets, so both sources land in one Result1 list.
            IList<Result1> result = new List<Result1>();
            //查询现金消费表，能匹配到服务员工
            string sql = "select ConsumptionDateOnly,UnitSeriesCode,count(*) as UnitCount from ( select " +
                " distinct(tbConsumptionInformation.ConsumptionCode), convert(varchar(10),ConsumptionDate,120) as ConsumptionDateOnly,t2.UnitSeriesCode"
                + " from tbConsumptionInformation inner join (select * from tbUnitInfo where DeleteState=0) as t2 "
                + " on t2.Code = tbConsumptionInformation.ConsumeGoodsCode where ConsumptionType='项目' and ConsumptionCode not in "
                + " (select ConsumptionCode+'-' from tbConsumptionInformation) and ConsumptionCode in "
                + " (select ConsumptionCode from tbConsumptionRoyalty where EmployeeCode='{2}') ) as t1 where "
                + "ConsumptionDateOnly >= '{0}' and ConsumptionDateOnly < '{1}' Group by ConsumptionDateOnly,UnitSeriesCode"
                + " order by ConsumptionDateOnly,UnitSeriesCode ";
            // The window runs from the first day of the month (inclusive) to the first day of the
            // next month (exclusive). AddMonths carries the year, so for month 12 the upper bound
            // is January 1 of the following year. Style 120 gives zero-padded yyyy-mm-dd text, so
            // comparing these strings orders them as dates.
            sql = string.Format(sql, GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), _employeeCode);
            // ConverToResult1List reads the columns by position: date text, unit series, count.
            IList<Result1> by现金 = ConverToResult1List(this.LoadListFroSQL(sql));
            //查询扣疗程数据
            string sql2 = "select ServiceTimeOnly,UnitSeriesCode,count(*) as ServiceCount from ( select distinct " +
                " convert(varchar(10),ServiceTime,120) as ServiceTimeOnly,t2.UnitSeriesCode, tbMemberTimesCardServiceMatter.TicketNum  " +
                "from tbMemberTimesCardServiceMatter  "
                + " left join (select * from tbUnitInfo where DeleteState=0) as t2  "
                + " on tbMemberTimesCardServiceMatter.UnitCode = t2.Code where TicketNum not like '%-'  and EmployeeNum='{2}' "
                + "and tbMemberTimesCardServiceMatter.UnitCode != ''  ) "
                + "as t1 where ServiceTimeOnly >= '{0}' and ServiceTimeOnly < '{1}'  and UnitSeriesCode !=''"
                + "  and UnitSeriesCode is not null group by ServiceTimeOnly,UnitSeriesCode"
                + " order by ServiceTimeOnly,UnitSeriesCode ";
            // Uses the same window and employee. Tickets ending in '-' are dropped, and only rows
            // with a non-empty, non-null unit series remain, so every course entry has a Code to
            // match.
            sql2 = string.Format(sql2, GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), _employeeCode);
            IList<Result1> by疗程 = ConverToResult1List(this.LoadListFroSQL(sql2));
            
            //添加到完整列表
            // Each course-card entry is added to the cash entry of the same day and category, or
            // appended when there is none.
            foreach (Result1 x in by疗程)
            {
                // True once a cash entry with equal Code and date has absorbed this course entry.
                // For example, cash (day 3, A, 2) plus course (day 3, A, 1) and (day 5, A, 4)
                // gives (day 3, A, 3) and an appended (day 5, A, 4). Appended rows therefore come
                // after the date-ordered cash rows.
                bool bo = false;
                for (int i = 0; i < by现金.Count; i++)
                {
                    Result1 需要添加的对象 = by现金[i];
                    if (需要添加的对象.Code == x.Code && 需要添加的对象.StatisticDate.CompareTo(x.StatisticDate) == 0)
                    {
                        bo = true;
                        需要添加的对象.Value += x.Value;
                        // Result1 is a struct, so 需要添加的对象 is a copy; without this write-back the
                        // added Value would be lost.
                        by现金[i] = 需要添加的对象;
                    }
                }
                if (!bo)
                {
                    by现金.Add(x);
                }
            }
            // Never null, because ConverToResult1List returns an empty list when a query yields no
            // rows.
            return by现金;
        }
        /// <summary>
        /// 当日业绩
        /// </summary>
        /// <returns></returns>
        public IList<Result1> Get当日业绩List()
        {
            IList<Result1> result = new List<Result1>();
            // Sums Sales per day and unit series for the employee's non-reversed '项目'
            // consumptions. It adds every row of a code rather than counting distinct codes, and
            // no course-card data is added. The sum column is unnamed, which is harmless because
            // conversion reads by position.
            string sql = @"select ConsumptionDateOnly,UnitSeriesCode,sum(Sales) from ( select 
convert(varchar(10),ConsumptionDate,120) as ConsumptionDateOnly,tbConsumptionInformation.* ,t2.UnitSeriesCode
 from tbConsumptionInformation inner join (select * from tbUnitInfo where DeleteState=0) as t2 
	on t2.Code = tbConsumptionInformation.ConsumeGoodsCode where ConsumptionType='项目' and ConsumptionCode not in
	(select ConsumptionCode+'-' from tbConsumptionInformation) and ConsumptionCode in 
	(select ConsumptionCode from tbConsumptionRoyalty where EmployeeCode='{2}') ) as t1 where 
ConsumptionDateOnly >= '{0}' and ConsumptionDateOnly < '{1}' Group by ConsumptionDateOnly,UnitSeriesCode
 order by ConsumptionDateOnly,UnitSeriesCode";
            sql = string.Format(sql, GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), _employeeCode);
            result = ConverToResult1List(this.LoadListFroSQL(sql));
            
            return result;
        }
        /// <summary>
        /// 当日次卡
        /// </summary>
        /// <returns></returns>
        public IList<Result1> Get当日次卡List()
        {
            // Counts distinct '办次卡' consumption codes per day whose goods code matches a
            // non-deleted tbMemberTimesCard row. The constant '' fills the second column, so every
            // resulting Result1 has an empty Code.
            string sql = @"select ConsumptionDateOnly,'' as Code,count(*) as Count1 from (  select 
 distinct(tbConsumptionInformation.ConsumptionCode), convert(varchar(10),ConsumptionDate,120) as ConsumptionDateOnly from tbConsumptionInformation 
 inner join (select * from tbMemberTimesCard where DeleteState=0) as t2 
	on t2.Code = tbConsumptionInformation.ConsumeGoodsCode 
 where ConsumptionType='办次卡' and  tbConsumptionInformation.ConsumptionCode not in 
	(select ConsumptionCode + '-' from tbConsumptionInformation) 
 and tbConsumptionInformation.ConsumptionCode in 
 (select ConsumptionCode from tbConsumptionRoyalty where EmployeeCode='{2}') ) as t1 
 where ConsumptionDateOnly >= '{0}' and ConsumptionDateOnly < '{1}' 
 Group by ConsumptionDateOnly 
  order by ConsumptionDateOnly";
            sql = string.Format(sql, GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), _employeeCode);
            return ConverToResult1List(this.LoadListFroSQL(sql));
        }
        /// <summary>
        /// 当日会员卡
        /// </summary>
        /// <returns></returns>
        public IList<Result1> Get当日会员卡List()
        {
            // Same daily count for '办会员卡' consumptions, but the match is MemberCardCode against
            // non-deleted tbMemberCardInfo rows.
            string sql = @"select ConsumptionDateOnly,'' as Code,count(*) as Count1 from ( select 
            distinct(tbConsumptionInformation.ConsumptionCode), convert(varchar(10),ConsumptionDate,120) as ConsumptionDateOnly from tbConsumptionInformation 
            inner join (select * from tbMemberCardInfo where DeleteState=0) as t2 
            	on t2.Code = tbConsumptionInformation.MemberCardCode where ConsumptionType='办会员卡' and tbConsumptionInformation.ConsumptionCode not in 
            	(select ConsumptionCode+'-' from tbConsumptionInformation) and ConsumptionCode in 
            	(select ConsumptionCode from tbConsumptionRoyalty where EmployeeCode='{2}') ) as t1 
            where ConsumptionDateOnly >= '{0}' and ConsumptionDateOnly < '{1}' 
            Group by ConsumptionDateOnly
             order by ConsumptionDateOnly ";
            sql = string.Format(sql, GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), _employeeCode);
            return ConverToResult1List(this.LoadListFroSQL(sql));
        }
        /// <summary>
        /// 当日劳动业绩
        /// </summary>
        /// <returns></returns>
        public IList<Result1> Get当日劳动业绩List()
        {
            // Sums Sales per day over consumptions of every type that carry a royalty row for the
            // employee, excluding only reversed codes. There is no unit-table join, so items
            // without a unit record still count.
            string sql = @"select ConsumptionDateOnly,'' as Code,sum(Sales) from ( select 
convert(varchar(10),ConsumptionDate,120) as ConsumptionDateOnly,tbConsumptionInformation.* 
 from tbConsumptionInformation where ConsumptionCode not in 
	(select ConsumptionCode+'-' from tbConsumptionInformation) and ConsumptionCode in 
	(select ConsumptionCode from tbConsumptionRoyalty where EmployeeCode='{2}') ) as t1 where 
ConsumptionDateOnly >= '{0}' and ConsumptionDateOnly < '{1}' Group by ConsumptionDateOnly
 order by ConsumptionDateOnly ";
            sql = string.Format(sql, GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), _employeeCode);
            return ConverToResult1List(this.LoadListFroSQL(sql));
        }
        /// <summary>
        /// 指定点单的客数
        /// </summary>
        /// <returns></returns>
        public IList<Result1> Get是否指定客数List(bool appointOrTurn)
        {
            // Each royalty row takes its day from a consumption row with the same code. The query
            // counts royalty rows rather than distinct codes, so two rows for one sale add 2 to
            // that day.
            string sql = @"select ConsumptionDateOnly,'' as Code,isnull(count(*),0) As Count from ( select 
convert(varchar(10), 
	(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode = royalty.ConsumptionCode) 
	,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
 where TurnOrAppoint={2} and EmployeeCode='{3}') as t1 
where ConsumptionDateOnly >='{0}' and ConsumptionDateOnly < '{1}' group by ConsumptionDateOnly";
            // Slots: {0} and {1} are the month window, {2} is 1 when appointOrTurn is true and 0
            // otherwise, and {3} is the employee code.
            sql = string.Format(sql,GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), appointOrTurn ? "1" : "0", _employeeCode);
            IList<Result1> a = ConverToResult1List(this.LoadListFroSQL(sql));

            // Course-card side: services whose IsAppoint equals the same flag, counted per service
            // day.
            string sql2 = @"select ConsumptionDateOnly ,'' as Code, Count(*) as Count1 from ( select 
convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,IsAppoint from tbMemberTimesCardServiceMatter where IsAppoint={2} and EmployeeNum='{3}') as t1 
			where ConsumptionDateOnly >='{0}' and ConsumptionDateOnly < '{1}' Group by ConsumptionDateOnly";
            sql2 = string.Format(sql2,GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), appointOrTurn ? "1" : "0", _employeeCode);
            IList<Result1> by疗程 = ConverToResult1List(this.LoadListFroSQL(sql2));

            // As in the cash merge above, a course day with no matching royalty day is appended.
            // The result therefore covers days from either source.
            if (by疗程 != null && by疗程.Count > 0)
            {
                for (int i = 0; i < by疗程.Count; i++)
                {
                    Result1 需要添加的对象 = by疗程[i];
                    bool bo = false;
                    // Matches on date alone because both lists carry an empty Code.
                    for (int j = 0; j < a.Count; j++)
                    {
                        Result1 x = a[j];
                        if (需要添加的对象.StatisticDate.CompareTo(x.StatisticDate) == 0)
                        {
                            bo = true;
                            x.Value += 需要添加的对象.Value;
                            // Same struct write-back as in the cash merge; without it the sum
                            // would be discarded.
                            a[j] = x;
                        }
                    }
                    if (!bo) {
                        a.Add(需要添加的对象);
                    }
                }
            }
            return a;
        }
        /// <summary>
        /// 指定点的业绩金额
        /// </summary>
        /// <returns></returns>
        public decimal Get是否指定客数的业绩额Value(bool appointOrTurn) {
            // Sums royalty Price for the chosen flag within the month. isnull turns an empty month
            // into 0 instead of DBNull. The unboxing cast below still requires the scalar to be a
            // boxed decimal.
            string sql = @"select isnull(sum(Price),0) As Count1 from ( select
convert(varchar(10),  
	(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode = royalty.ConsumptionCode) 
	,120) as ConsumptionDateOnly,Price from tbConsumptionRoyalty as royalty 
 where TurnOrAppoint={2} and EmployeeCode='{3}' ) as t1
 where ConsumptionDateOnly >='{0}' and ConsumptionDateOnly < '{1}' ";
            sql = string.Format(sql, GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), appointOrTurn ? "1" : "0", _employeeCode);
            return (decimal)this.ExecuteSQLForSingle(sql);
        }

        /// <summary>
        /// 男女客指名客数
        /// </summary>
        /// <param name="isMan"></param>
        /// <returns></returns>
        public IList<Result1> Get男女客指名客数List(bool isMan)
        {
            // Counts appointed royalty rows (TurnOrAppoint=1) per day. A row counts when its
            // consumption's member has the walk-in name in {3} or a Sex equal to {2}. The left
            // join keeps consumptions with no member row, but their null MemberName and Sex never
            // satisfy either test.
            string sql = @"select ConsumptionDateOnly,'' as Code,isnull(count(*),0) As Count from ( select 
convert(varchar(10), 
	(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode = royalty.ConsumptionCode) 
	,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
 where TurnOrAppoint=1 and 
	royalty.ConsumptionCode in 
	(select ConsumptionCode from tbConsumptionInformation as con12 
		left join tbMemberInfo as member on con12.MemberCode = member.MemberNum 
		 where MemberName = '{3}' or member.Sex={2}) and EmployeeCode='{4}' ) as t1 
where ConsumptionDateOnly >='{0}' and ConsumptionDateOnly < '{1}' group by ConsumptionDateOnly ";
            // isMan selects both the Sex value (1 or 0) and the walk-in name, so the two always
            // refer to the same sex. {4} is the employee code.
            sql = string.Format(sql, GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), isMan ? "1" : "0", isMan ? "男散客" : "女散客", _employeeCode);
            IList<Result1> a = ConverToResult1List(this.LoadListFroSQL(sql));

            // Appointed course-card services of members whose sex matches. The inner join drops
            // services whose MemberNum has no tbMemberInfo row.
            string sql2 = @"select ConsumptionDateOnly,'' as Code,count(*) as Count1 from ( select 
convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
	on service.MemberNum = member.MemberNum where member.sex = {2}  and service.IsAppoint=1 and service.EmployeeNum='{3}') as t1
			where ConsumptionDateOnly >='{0}' and ConsumptionDateOnly < '{1}' group by ConsumptionDateOnly";
            sql2 = string.Format(sql2,GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), isMan ? "1" : "0", _employeeCode);
            IList<Result1> by疗程 = ConverToResult1List(this.LoadListFroSQL(sql2));

            if (by疗程 != null && by疗程.Count > 0)
            {
                if (by疗程 != null && by疗程.Count > 0)
                {
                    // Folds course counts into the royalty counts by date, using the same copy,
                    // add and write-back pattern on the Result1 struct.
                    for (int i = 0; i < by疗程.Count; i++)
                    {
                        Result1 需要添加的对象 = by疗程[i];
                        bool bo = false;
                        for (int j = 0; j < a.Count; j++)
                        {
                            Result1 x = a[j];
                            if (需要添加的对象.StatisticDate.CompareTo(x.StatisticDate) == 0)
                            {
                                bo = true;
                                x.Value += 需要添加的对象.Value;
                                a[j] = x;
                            }
                        }
                        if (!bo)
                        {
                            a.Add(需要添加的对象);
                        }
                    }
                }
            }
            return a;
        }
        /// <summary>
        /// 当日实际客数
        /// </summary>
        /// <returns></returns>
        public IList<Result1> Get实际客数List()
        {
            // Counts every royalty row of the employee per day of its AddDate, with no reversal
            // exclusion and no consumption join. The bounds are compared to AddDate directly, so
            // times during the last day of the month are still included.
            string sql = @"select ConsumptionDateOnly,'' as Code,count(*) as Count1 from ( select 
 convert(varchar(10),AddDate,120) as ConsumptionDateOnly from tbConsumptionRoyalty 
 where EmployeeCode = '{2}' and AddDate >='{0}' and AddDate <'{1}' ) as t1 group by ConsumptionDateOnly ";
            sql = string.Format(sql,GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), _employeeCode);
            return ConverToResult1List(this.LoadListFroSQL(sql));
        }
        /// <summary>
        /// 销售商品提成金额
        /// </summary>
        /// <returns></returns>
        public decimal Get销售商品Value()
        {
            // Sums the employee's MoneyOfRoyalty on '商品' consumptions dated inside the month.
            // isNull yields 0 when nothing matches, so the cast receives a number.
            string sql = @"select isNull(sum(MoneyOfRoyalty),0) from tbConsumptionRoyalty where EmployeeCode='{2}' and ConsumptionCode in ( 
select ConsumptionCode from tbConsumptionInformation as con where ConsumptionType='商品' and
			ConsumptionDate >= '{0}' and ConsumptionDate < '{1}') ";
            sql = string.Format(sql, GetStatisticStartDate().ToString("yyyy-MM-dd"), GetStatisticStartDate().AddMonths(1).ToString("yyyy-MM-dd"), _employeeCode);
            return (decimal)this.ExecuteSQLForSingle(sql);
        }
        #endregion

        #region 当月数据用于报表
        /// <summary>
        /// 查询卡的统计结果用于报表
        /// </summary>
        /// <param name="cardType"></param>
        /// <returns></returns>
        public IList GetCountOfCard(string cardType)
        {
            // Returns raw [day of month, Number] rows, one per matching royalty row, for
            // consumptions whose type is in the given list. Codes ending in '-' are excluded, and
            // so are codes that have such a reversal. For example, a row C1- produces C1 in the
            // substring list, which removes C1 as well.
            string sql = string.Format(
                @"select Day(ConsumptionDate),Number  from tbConsumptionInformation 
 join tbConsumptionRoyalty on  tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode
 where  tbConsumptionRoyalty.EmployeeCode='{2}' and 
 tbConsumptionInformation.ConsumptionCode  in 
( select 
	ConsumptionCode from  tbConsumptionInformation as con 
	where  ConsumptionType in ('{3}') and ConsumptionCode not like '%-'  
 	and ConsumptionCode not in  (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from 
	tbConsumptionInformation) and ConsumptionCode in 
	(select ConsumptionCode from  tbConsumptionRoyalty ) 
	and Year(ConsumptionDate)= '{0}' and Month(ConsumptionDate)= '{1}')",
                new object[]{GetStatisticStartDate().Year,GetStatisticStartDate().Month,_employeeCode, QuoteInListValues(cardType)});
            return LoadListFroSQL(sql);
        }

        /// <summary>
        /// 处理 in ('...') 列表中的各个值(以 ',' 分隔)中的单引号
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string QuoteInListValues(string values)
        {
            // A null list stays null, and string.Format then writes nothing inside the quotes of
            // in ('').
            if (values == null)
            {
                return null;
            }
            // Splitting on the separator and doubling quotes only within each piece keeps the
            // separators intact. For example, a','b'c becomes a','b''c, which SQL reads as the
            // values a and b'c.
            string[] parts = values.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Replace("'", "''");
            }
            return string.Join("','", parts);
        }
        /// <summary>
        /// 项目分类次数统计
        /// </summary>
        /// <returns></returns>
        public IList GetUnitMemberCount()
        {
            // Per day and unit series, counts the employee's distinct non-reversed '项目' codes. The
            // first column is Day(...), so rows carry a day-of-month number rather than a date and
            // are left as raw rows.
            string sql = @"select Day(ConsumptionDateOnly),UnitSeriesCode,count(*)  as UnitCount from ( select 
  distinct(tbConsumptionInformation.ConsumptionCode), 
convert(varchar(10),ConsumptionDate,120) 
 as ConsumptionDateOnly,t2.UnitSeriesCode 
 from tbConsumptionInformation inner join 
 (select * from tbUnitInfo where DeleteState=0) 
 as t2 
	on t2.Code = tbConsumptionInformation.ConsumeGoodsCode where ConsumptionType='项目' 
 and ConsumptionCode not like '%-'  
 and ConsumptionCode not in (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
 from tbConsumptionInformation) and ConsumptionCode in 
	(select ConsumptionCode from 
 tbConsumptionRoyalty 
 where EmployeeCode='{2}' )
 ) as t1 where Year(ConsumptionDateOnly)= '{0}'
 and Month(ConsumptionDateOnly)= '{1}'  
 Group by ConsumptionDateOnly,UnitSeriesCode 
 order by ConsumptionDateOnly,UnitSeriesCode ";
            sql = string.Format(sql, GetStatisticStartDate().Year,GetStatisticStartDate().Month,_employeeCode);
            // Course-card tickets per day and unit series for the same month. Here the only
            // unit-series filter is is not null, and UnitCode must be non-empty.
            string sql2 = @"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from ( select 
distinct  
convert(varchar(10),ServiceTime,120) as 
 ServiceTimeOnly,t2.UnitSeriesCode, tbMemberTimesCardServiceMatter.TicketNum 
 from tbMemberTimesCardServiceMatter 
  left join (select * from tbUnitInfo where DeleteState=0) 
 as t2 
	on tbMemberTimesCardServiceMatter.UnitCode 
 = t2.Code where TicketNum not like '%-' 
  and EmployeeNum='{2}' 
 and 
  tbMemberTimesCardServiceMatter.UnitCode != '' 
 ) 
 as t1 where Year(ServiceTimeOnly)= '{0}' 
 and Month(ServiceTimeOnly) = '{1}' 
 and UnitSeriesCode is not null group by 
 ServiceTimeOnly,UnitSeriesCode 
 order by ServiceTimeOnly,UnitSeriesCode ";
            sql2 = string.Format(sql2, GetStatisticStartDate().Year, GetStatisticStartDate().Month, _employeeCode);

            IList it1 = LoadListFroSQL(sql);
            IList it2 = LoadListFroSQL(sql2);
            // The two result sets are appended, not merged, so one day and series can appear once
            // from each query, and a consumer must add them. Each element must be an object[], or
            // the foreach cast throws InvalidCastException.
            IList query = new List<object>();
            foreach (object[] o in it1)
            {
                query.Add(o);
            }
            foreach (object[] o in it2)
            {
                query.Add(o);
            }
            return query;
        }
        /// <summary>
        /// 查询报表日视图的指定客和点料数量
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public IList GetPointPeople(bool point)
        {
            // Counts per day the distinct non-reversed consumption codes that carry a royalty row
            // of the employee with the given flag. The member left join filters nothing beyond
            // requiring the code to exist in tbConsumptionInformation.
            string sql = @" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
 ( 
	select distinct ConsumptionCode,convert(varchar(10), 
	(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode = royalty.ConsumptionCode) 
	,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
 where TurnOrAppoint={2} 
 and royalty.ConsumptionCode not like '%-' 
 
 and royalty.ConsumptionCode not in 
  (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from tbConsumptionInformation) 
 and royalty.ConsumptionCode in 
	(select ConsumptionCode from tbConsumptionInformation as con12 
	 left join tbMemberInfo as member on con12.MemberCode = member.MemberNum ) and EmployeeCode='{3}' 
 ) as t1 
 where Year(ConsumptionDateOnly) ='{0}' and Month(ConsumptionDateOnly) = '{1}' 
 group by ConsumptionDateOnly ";

            sql = string.Format(sql, GetStatisticStartDate().Year, GetStatisticStartDate().Month, point ? "1" : "0",_employeeCode);

            // Course-card services of known members whose IsAppoint equals the flag, excluding
            // tickets ending in '-'.
            string sql2 = @"select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from ( select 
	convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
	on service.MemberNum = member.MemberNum where service.IsAppoint={2} and service.EmployeeNum='{3}') as t1
			where Year(ConsumptionDateOnly)='{0}' and Month(ConsumptionDateOnly) = '{1}' 
 and  TicketNum not like '%-' group by ConsumptionDateOnly";
            sql2 = string.Format(sql2, GetStatisticStartDate().Year, GetStatisticStartDate().Month, point ? "1" : "0", _employeeCode);

            IList it1 = LoadListFroSQL(sql);
            IList it2 = LoadListFroSQL(sql2);
            // Same append-without-merge as GetUnitMemberCount; a day may appear in both parts.
            IList query = new List<object>();
            foreach (object[] o in it1)
            {
                query.Add(o);
            }
            foreach (object[] o in it2)
            {
                query.Add(o);
            }
            return query;
        }
        #endregion

        /// <summary>
        /// 获得统计开始的时间
        /// </summary>
        /// <returns></returns>
        private DateTime GetStatisticStartDate()
        {
            // A month outside 1 to 12, or year 0, throws ArgumentOutOfRangeException here.
            return new DateTime(_statisticYear, _statisticMonth, 1);
        }

        /// <summary>
        /// 转换List
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private IList<Result1> ConverToResult1List(IList list)
        {
            // An empty list instead of null lets callers count, loop and Add without null checks.
            if (list == null || list.Count == 0)
            {
                return new List<Result1>();
            }
            IList<Result1> result = new List<Result1>();
            foreach (object[] o in list)
            {
                // Column 0 is parsed by DateTime.Parse under the current culture, fed yyyy-mm-dd
                // text by the daily queries. Column 1 is taken as text, and a DBNull code becomes
                // an empty string. Column 2 must parse as decimal, so a DBNull value makes
                // decimal.Parse throw FormatException.
                result.Add(new Result1(DateTime.Parse(o[0].ToString()), o[1].ToString(), decimal.Parse(o[2].ToString())));
            }
            return result;
        }



        /// <summary>
        /// The model type this logic class declares to LogicBase.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(ConsumptionInformation); }
        }

        /// <summary>
        /// Each write method uses its own writer and commits its single object at once. Save queues
        /// an insert, Update an update, and SaveOrUpdate an insert-or-update.
        /// </summary>
        public void Save(object target)
        {
            XControl_Writer writer = new XControl_Writer();
            writer.AddInsertObject(target);
            writer.SaveAndCommit();
        }

        public void Update(object target)
        {
            XControl_Writer writer = new XControl_Writer();
            writer.AddUpdateObject(target);
            writer.SaveAndCommit();
        }
        public void SaveOrUpdate(object target)
        {
            try
            {
                XControl_Writer XWriter = new XControl_Writer();
                XWriter.AddInsertOrUpdateObject(target);
                XWriter.SaveAndCommit();
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// A value type: reading one from a list yields a copy, which is why the merge loops assign
        /// the changed copy back by index. Code is empty for queries that select '' as Code.
        /// </summary>
        public struct Result1
        {
            private DateTime _statisticDate;
            private string _code;
            private decimal _value;

            public Result1(DateTime statisticDate, string code, decimal value)
            {
                this._statisticDate = statisticDate;
                this._code = code;
                this._value = value;
            }
            public DateTime StatisticDate
            {
                get { return _statisticDate; }
                set { _statisticDate = value; }
            }
            public string Code
            {
                get { return _code; }
                set { _code = value; }
            }
            public decimal Value
            {
                get { return _value; }
                set { _value = value; }
            }
        }


    }


}
