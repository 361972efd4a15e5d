/*
 * Builds SQL text for daily staff and shop report figures, runs it through the base class's
 * LoadListFroSQL and returns the raw rows; LoadList and Save read and write stored
 * AchievementMonthReport records through HQL. Each report method escapes its string arguments with
 * EscapeSql. It then takes an employee branch when the employee code is not "", and an all-staff
 * branch otherwise. Overloads take a year and month, a date range, or a range plus a shop code,
 * and a range ends at 23:59:59 on the end day. Two-query methods append the second query's rows
 * after the first's. The only state is the connection target handed to LogicBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    /// <summary>
    /// Each query method returns rows whose column order is set by its SELECT list. The two
    /// branches of one method often return different columns, so editing a SELECT changes the row
    /// layout handed back in that branch only.
    /// </summary>
    public class AchievementMonthReportControl_Old : LogicBase
    {
        /// <summary>
        /// Leaves the choice of connection target to LogicBase's parameterless constructor.
        /// </summary>
        public AchievementMonthReportControl_Old()
            : base()
        { 
        }

        /// <summary>
        /// Hands connectionTarget straight to LogicBase; this class stores nothing of its own.
        /// </summary>
        public AchievementMonthReportControl_Old(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        /// <summary>
        /// Reports AchievementMonthReport as the model type to LogicBase; LoadList and Save query
        /// the same class by its full name in their HQL.
        /// </summary>
        protected override Type TargetType
        {
            get
            {
                return typeof(Model.AchievementMonthReport);
            }
        }

        /// <summary>
        /// Doubles every single quote so that a value pasted between quotes in the SQL or HQL text
        /// stays one literal, e.g. ab'c becomes ab''c. Null comes back as null and "" as "". This
        /// matters because the methods below compare the escaped result with "" to pick their
        /// branch, and escaping never turns a non-empty value into "".
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 运营报表，员工业绩
        /// <summary>
        /// 现金量
        /// </summary>
        public IList GetCash(int year, int month, string employeeCode)
        {
            // Cash ('现金') payment rows for one month, either on tickets where the employee has
            // royalty rows or for all staff. A null employeeCode stays null through EscapeSql and
            // is not equal to "", so it takes the employee branch, where string.Format writes it
            // as empty text and the query matches EmployeeCode=''.
            employeeCode = EscapeSql(employeeCode);
            string HQL = "";
            // A non-empty code selects the per-employee query that joins royalty rows; "" selects
            // the all-staff query that reads tbConsumptionForPayMatter alone.
            if (employeeCode != "")
            {
                // Joining tbConsumptionRoyalty repeats a payment once for each royalty row of the
                // employee on that ticket. The distinct over code, date text and amount folds
                // those repeats, so one cash payment of 50 with two royalty rows gives a single
                // row of 50. A ticket is dropped when its code ends in '-' or when royalty holds a
                // code one character longer. subString(code,0,len(code)) returns the first len-1
                // characters, so 'A1-' yields 'A1' and removes ticket 'A1'. The outer SELECT
                // reorders the columns to Money, day of month, code.
                HQL = string.Format(@"select Money,day(ConsumptionDate) as Day,ConsumptionCode  from (select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate,Money as Money from 
                        tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  on m.ConsumptionCode=r.ConsumptionCode
                        where PayTypeName='现金' and EmployeeCode='{2}'  and m.ConsumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where ConsumptionCode in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode)) 
                        from tbConsumptionRoyalty ))
                        and m.consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and year(m.AddDate)='{0}' and month(m.AddDate)='{1}') as t1", year, month, employeeCode);
            }
            else
            {
                // All-staff rows come straight from tbConsumptionForPayMatter with no royalty
                // join, so each cash payment row in the month appears once. The nested subquery
                // removes codes that have a one-character-longer twin in tbConsumptionInformation,
                // and the next one removes codes ending in '-'. The month test reads AddDate
                // directly rather than a truncated date text.
                HQL = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and  
                        ConsumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        ConsumptionCode in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode)) 
                        from tbConsumptionInformation))
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and year(AddDate)='{0}' and month(AddDate)='{1}' ", year, month);
            }
            // Rows are per payment, not per day; no summing happens here.
            return base.LoadListFroSQL(HQL);
        }

         /// <summary>
         /// Date-range, per-shop form of GetCash. Its employee branch counts cash, bank card and
         /// deposit payments as shares of the employee's royalty price and adds '业绩补扣' arrears
         /// tickets. Its all-staff branch still lists plain cash payments only, so the two branches
         /// measure different things.
         /// </summary>
         public IList GetCash1(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            // Both strings are escaped before either is pasted in. shopCode is never tested, so ""
            // or null is written as shopcode='' and matches only rows stored with an empty shop
            // code.
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            // The employee query unions two sources into t1: payments on tickets where this
            // employee has a royalty row, and tickets in tbArrearageInfo tied to a '业绩补扣' row for
            // this employee in tbpremiumroyaltydeduction. Both parts emit code, date, pay type and
            // amount in that order, and UNION also removes rows that are identical in all four.
            if (employeeCode != "")
            {
                // Each payment's amount is the royalty price times that payment over the ticket's
                // paid total, and the total leaves out '免单', '代金券' and '欠款'. A ticket paid 60
                // cash, 40 bank card and a 20 voucher has a total of 100, so a royalty price of
                // 200 yields 120 and 80. The decimal(20,6) casts keep six places in the ratio. The
                // arrears part applies the same share to a.TheMoney, and its distinct plus group
                // by fold join repeats. Tickets whose first 13 characters match a shop ticket
                // ending in '-' are skipped.
                HQL = string.Format(@"select Money,day(ConsumptionDate) as Day,ConsumptionCode from (
                         select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate,m.PayTypeName
                        ,r.price*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter a where a.ConsumptionCode=m.ConsumptionCode and a.PayTypeName<>'免单' and a.PayTypeName<>'代金券' and a.PayTypeName<>'欠款' )))) as Money  from 
                        tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  
                        on m.ConsumptionCode=r.ConsumptionCode where 
                        (PayTypeName='现金' or PayTypeName='银行卡' or PayTypeName='订金')  
                        and EmployeeCode='{2}' and m.shopcode='{3}' and r.shopcode='{3}' 
                        and m.ConsumptionCode not in   
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='{3}' )  
                         and m.consumptionCode not in   
                        (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-')   
                        and m.AddDate between '{0}' and '{1}' 
                        union 
                        select a.Ticket,a.adddate,a.PayTypeName,a.TheMoney*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter b where b.ConsumptionCode=a.Ticket and b.PayTypeName<>'免单' and b.PayTypeName<>'代金券' and b.PayTypeName<>'欠款' )))) as Money  
                        from  
                        ( 
                        select distinct  * from  
                        ( 
                        select a.Ticket,a.adddate,a.TheMoney, 
                        b.EmployeeCode,c.PayTypeName,c.Money  
                        from tbArrearageInfo a,tbpremiumroyaltydeduction b,tbConsumptionForPayMatter c  where 
                        a.Ticket=b.ArrearageTicket and a.Ticket=c.ConsumptionCode and  
                        a.shopcode='{3}' and b.shopcode='{3}' and c.shopcode='{3}' and b.typename='业绩补扣' and b.EmployeeCode='{2}' and (c.PayTypeName='现金' or c.PayTypeName='银行卡' )   and   a.adddate between '{0}' and '{1}' 
                        AND left(a.Ticket,13) not in(select left(Ticket,13) from  tbArrearageInfo a  where shopcode='{3}'  and right(Ticket,1)='-' ) 
                        ) a 
                        ) a
                        group by a.Ticket,a.adddate,a.TheMoney,a.Money,a.PayTypeName 
                                 ) as t1 ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode, shopCode);
            }
            else
            {
                // All-staff rows are the shop's cash payments in the range, without royalty shares
                // or arrears rows. Twin and trailing '-' codes are excluded using
                // tbConsumptionInformation; the shopcode test written twice is the same condition
                // both times.
                HQL = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and shopcode='{2}'  and
                        ConsumptionCode not in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionInformation where shopcode='{2}') 
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and shopcode='{2}'  and AddDate between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            // Rows: amount, day of month, code; one day can have many rows.
            return base.LoadListFroSQL(HQL);
        }
         /// <summary>
         /// 刷卡业绩
         /// </summary>
        public IList GetCardAchievement(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            // Member-card ('会员卡') achievement for a date range and shop, plus '次卡服务' royalty rows.
            // The queries here are built by concatenation rather than string.Format, so every
            // occurrence of shopCode and employeeCode below pastes the escaped value directly.
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            // A non-empty employee code adds the EmployeeCode filters and an arrears part; ""
            // drops both.
            if (employeeCode != "")
            {
                // Three parts are unioned. The first turns member-card payments into shares of the
                // employee's royalty price, using the same ratio as GetCash1, and skips royalty
                // rows whose ConsumeGoodsCode is an IsBox=1 code in tbGoodsInfo. The second adds
                // '业绩补扣' arrears tickets paid by member card. The third adds the employee's '次卡服务'
                // royalty rows at their Price, dropping rows whose first 15 characters match any
                // royalty code ending in '-'. Each part emits code, date, amount, and the outer
                // SELECT returns Money, day, code.
                HQL = @"select Money,day(ConsumptionDate) as Day,ConsumptionCode from (
                    select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate 
                    ,r.price*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter a where a.ConsumptionCode=m.ConsumptionCode and a.PayTypeName<>'免单' and a.PayTypeName<>'代金券' and a.PayTypeName<>'欠款' )))) as Money  from 
                    tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  
                    on m.ConsumptionCode=r.ConsumptionCode where 
                    (PayTypeName='会员卡' )  
                    and EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"' 
                    and m.ConsumptionCode not in   
                    (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                     and m.consumptionCode not in   
                    (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-')   
                    and 
                    r.ConsumeGoodsCode not in 
                    (select code from tbGoodsInfo a where a.IsBox=1) 
                    and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    union 
                    select a.Ticket,a.adddate,a.TheMoney*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter b where b.ConsumptionCode=a.Ticket and b.PayTypeName<>'免单' and b.PayTypeName<>'代金券' and b.PayTypeName<>'欠款' )))) as Money   
                    from  
                    ( 
                    select distinct  * from  
                    ( 
                    select a.Ticket,a.adddate,a.TheMoney, 
                    b.EmployeeCode,c.PayTypeName,c.Money  
                    from tbArrearageInfo a,tbpremiumroyaltydeduction b,tbConsumptionForPayMatter c  where 
                    a.Ticket=b.ArrearageTicket and a.Ticket=c.ConsumptionCode and  
                    a.shopcode='" + shopCode + @"' and b.shopcode='" + shopCode + @"' and c.shopcode='" + shopCode + @"' and b.typename='业绩补扣' and b.EmployeeCode='" + employeeCode + @"' and (c.PayTypeName='会员卡' )   and   a.adddate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    AND left(a.Ticket,13) not in(select left(Ticket,13) from  tbArrearageInfo a  where shopcode='" + shopCode + @"'  and right(Ticket,1)='-' ) 

                    ) a 
                    ) a group by a.Ticket,a.adddate,a.TheMoney,a.Money,a.PayTypeName 

                    union 
                    select ConsumptionCode,convert(varchar(10),AddDate,120) as  ConsumptionDate,Price as Money from dbo.tbConsumptionRoyalty  
                    where EmployeeCode='" + employeeCode + @"' and ConsumptionType='次卡服务' and shopcode='" + shopCode + @"' and AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    and left(ConsumptionCode,15) not in(select left(consumptioncode,15) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-') ) a";
            }
            else
            {
                // The all-staff form drops the arrears part and the EmployeeCode filters. Its
                // ratio is written without the decimal(20,6) casts, so the scale of the ratio
                // follows the column types. The '次卡服务' part returns every royalty row of that type
                // in the shop and range.
                HQL = @"select Money,day(ConsumptionDate) as Day,ConsumptionCode from (
                    select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate 
                    ,r.price*(Money/(select sum(Money) from tbConsumptionForPayMatter a where a.ConsumptionCode=m.ConsumptionCode and a.PayTypeName<>'免单' and a.PayTypeName<>'代金券' and a.PayTypeName<>'欠款' )) as Money  from 
                    tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  
                    on m.ConsumptionCode=r.ConsumptionCode where 
                    (PayTypeName='会员卡' )  
                    and m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"' 
                    and m.ConsumptionCode not in   
                    (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                     and m.consumptionCode not in   
                    (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-')   
                    and 
                    r.ConsumeGoodsCode not in 
                    (select code from tbGoodsInfo a where a.IsBox=1) 
                    and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    union 
                    select ConsumptionCode,convert(varchar(10),AddDate,120) as  ConsumptionDate,Price from dbo.tbConsumptionRoyalty  
                    where ConsumptionType='次卡服务' and shopcode='" + shopCode + @"' and AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    and left(ConsumptionCode,15) not in(select left(consumptioncode,15) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-')) a";
            }
            // Rows: amount, day of month, code; several rows may share a day.
            return base.LoadListFroSQL(HQL);       

        }
        /// <summary>
        /// 服务业绩
        /// </summary>
        public IList GetServiceAchievement(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            // Service ('项目') achievement for a date range and shop, plus '次卡服务' royalty rows. The
            // employee branch also takes '业绩补扣' arrears entries whose arrearagetype is '项目'.
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // For '项目' rows the amount is r.CalculateMoney rather than a pay-type share, so no
                // pay-type filter applies; joining payments only repeats rows, which the distinct
                // then folds. The arrears part takes b.Money from tbpremiumroyaltydeduction and
                // selects '' as PayTypeName, and its outer select keeps just ticket, date and
                // money. The '次卡服务' part uses Price with the 15-character prefix exclusion. Rows:
                // Money, day, code.
                HQL = @"select Money,day(ConsumptionDate) as Day,ConsumptionCode from (
                    select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate
                    ,r.CalculateMoney as Money  from 
                    tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  
                    on m.ConsumptionCode=r.ConsumptionCode where 
                    EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"' 
                    and m.ConsumptionCode not in   
                    (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                     and m.consumptionCode not in   
                    (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-')   
                    and 
                    ConsumptionType='项目' 
                    and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    union
                    select a.Ticket,a.adddate,a.Money   
                    from  
                    ( 
                    select distinct  * from  
                    ( 
                    select a.Ticket,a.adddate,a.TheMoney, 
                    b.EmployeeCode,'' as PayTypeName,b.Money  
                    from tbArrearageInfo a,tbpremiumroyaltydeduction b  where 
                    a.Ticket=b.ArrearageTicket and  
                    a.shopcode='" + shopCode + @"' and b.shopcode='" + shopCode + @"' and b.typename='业绩补扣' and b.arrearagetype='项目' and b.EmployeeCode='" + employeeCode + @"'    and   a.adddate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    AND left(a.Ticket,13) not in(select left(Ticket,13) from  tbArrearageInfo a  where shopcode='" + shopCode + @"'  and right(Ticket,1)='-' ) 

                    ) a 
                    ) a group by a.Ticket,a.adddate,a.Money,a.PayTypeName 
                    union 
                    select ConsumptionCode,convert(varchar(10),AddDate,120) as  ConsumptionDate,  Price from dbo.tbConsumptionRoyalty  
                    where EmployeeCode='" + employeeCode + @"' and ConsumptionType='次卡服务' and shopcode='" + shopCode + @"' and AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    and left(ConsumptionCode,15) not in(select left(consumptioncode,15) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-')) a";
            }
            else
            {
                // The all-staff form uses r.price for '项目' rows instead of CalculateMoney and has
                // no arrears part. Its '次卡服务' part is the same as the employee one, without the
                // employee filter.
                HQL = @"select Money,day(ConsumptionDate) as Day,ConsumptionCode from (
                    select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate 
                    ,r.price  as Money  from 
                    tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  
                    on m.ConsumptionCode=r.ConsumptionCode where 
                    m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"' 
                    and m.ConsumptionCode not in   
                    (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                     and m.consumptionCode not in   
                    (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-')   
                    and 
                    ConsumptionType='项目' 
                    and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    union 
                    select ConsumptionCode,convert(varchar(10),AddDate,120) as  ConsumptionDate,Price from dbo.tbConsumptionRoyalty  
                    where ConsumptionType='次卡服务' and shopcode='" + shopCode + @"' and AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    and left(ConsumptionCode,15) not in(select left(consumptioncode,15) from dbo.tbConsumptionRoyalty where right(consumptioncode,1)='-')) a";
            }
            return base.LoadListFroSQL(HQL);       

        }

        /// <summary>
        /// 消费业绩
        /// </summary>
        public IList GetAllAchievements(int year, int month, string employeeCode)
        {
            // Consumption achievement for one month. The employee branch returns one summed row
            // per day, while the all-staff branch returns one row per consumption row, so the two
            // branches hand back rows of different shape.
            employeeCode = EscapeSql(employeeCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // A row is kept when its type is one of '项目', '商品', '办次卡', '办会员卡' and '充值', its
                // code does not end in '-', no code one character longer exists, and the employee
                // has a royalty row on it. substring(code,1,len(code)-1) gives the same prefix as
                // subString(code,0,len(code)) elsewhere. Style 120 cuts ConsumptionDate to
                // 'yyyy-mm-dd' text, so rows group by calendar day, and the year and month test
                // runs on that text. Sales of every line of a kept ticket is summed, not only the
                // employee's lines.
                HQL = string.Format(@"select sum(Sales) as money,day(ConsumptionDateOnly) as day  from (
                                    select convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly,tbConsumptionInformation.*  from tbConsumptionInformation  
                                    where  ConsumptionType in ('项目','商品','办次卡','办会员卡','充值') 
                                    and ConsumptionCode not like '%-' 
                                    and ConsumptionCode not in 
                                    (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation)
                                    and ConsumptionCode in 
                                    (select ConsumptionCode from  tbConsumptionRoyalty where EmployeeCode='{2}')
                                    ) as t1  where  Year(ConsumptionDateOnly)=
                                    '{0}' and Month(ConsumptionDateOnly)=
                                    '{1}' 
                                    Group by ConsumptionDateOnly 
                                    order by ConsumptionDateOnly", year, month, employeeCode);
            }
            else
            {
                // Returns Price, day and code for every consumption row in the month, with no type
                // filter. The last subquery has no FROM, so it reads the outer row's own code and
                // returns it only when that code ends in '-'; NOT IN then drops exactly those
                // rows.
                HQL = string.Format(@"select Price,day(AddDate) as Day,consumptionCode from tbConsumptionInformation
                where ConsumptionCode not in 
                (select ConsumptionCode from tbConsumptionInformation where 
                ConsumptionCode in 
                (select subString(ConsumptionCode,0,len(ConsumptionCode)) 
                from tbConsumptionInformation))
                and consumptionCode not in 
                (select ConsumptionCode where 
                subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                and year(AddDate)='{0}' and month(AddDate)='{1}' ", year, month);
            }
            return base.LoadListFroSQL(HQL);
        }
         /// <summary>
         /// Date-range form of GetAllAchievements with the same filters; only the outer date test
         /// changes.
         /// </summary>
         public IList GetAllAchievements1(DateTime startDate, DateTime endDate, string employeeCode)
        {
            employeeCode = EscapeSql(employeeCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // ConsumptionDateOnly is 10-character text compared as text with BETWEEN. A value
                // equal to the end day sorts below the end day followed by ' 23:59:59', so the
                // last day is kept and the next day is not. Rows: daily Sales sum and day, ordered
                // by date text.
                HQL = string.Format(@"select sum(Sales) as money,day(ConsumptionDateOnly) as day  from (
                                    select convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly,tbConsumptionInformation.*  from tbConsumptionInformation  
                                    where  ConsumptionType in ('项目','商品','办次卡','办会员卡','充值') 
                                    and ConsumptionCode not like '%-' 
                                    and ConsumptionCode not in 
                                    (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation)
                                    and ConsumptionCode in 
                                    (select ConsumptionCode from  tbConsumptionRoyalty where EmployeeCode='{2}')
                                    )  as t1 where ConsumptionDateOnly between '{0}' 
                                     and  '{1}' 
                                    Group by ConsumptionDateOnly 
                                    order by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode);
            }
            else
            {
                // All-staff rows per consumption row (Price, day, code) in the range. The
                // FROM-less last subquery reads the outer row's code and so removes rows whose own
                // code ends in '-'.
                HQL = string.Format(@"select Price,day(AddDate) as Day,consumptionCode from tbConsumptionInformation
                where ConsumptionCode not in 
                (select ConsumptionCode from tbConsumptionInformation where 
                ConsumptionCode in 
                (select subString(ConsumptionCode,0,len(ConsumptionCode)) 
                from tbConsumptionInformation))
                and consumptionCode not in 
                (select ConsumptionCode where 
                subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                and AddDate between '{0}' and  '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
            }
            return base.LoadListFroSQL(HQL);
        }

         /// <summary>
         /// Shop form of GetAllAchievements1. Every table read, including the twin-code subqueries,
         /// is limited to shopCode, so a twin code recorded in another shop does not remove a
         /// ticket here.
         /// </summary>
         public IList GetAllAchievements1(DateTime startDate, DateTime endDate, string employeeCode,string shopCode)
        {
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // The same daily Sales sum as the other overloads, with shopcode tests on the main
                // rows, on the twin list and on the employee's royalty codes. Format slots: {0}
                // start, {1} end, {2} employee, {3} shop.
                HQL = string.Format(@"select sum(Sales) as money,day(ConsumptionDateOnly) as day  from (
                                    select convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly,tbConsumptionInformation.*  from tbConsumptionInformation  
                                    where  ConsumptionType in ('项目','商品','办次卡','办会员卡','充值') and shopcode='{3}' 
                                    and ConsumptionCode not like '%-' 
                                    and ConsumptionCode not in 
                                    (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{3}')
                                    and ConsumptionCode in 
                                    (select ConsumptionCode from  tbConsumptionRoyalty where EmployeeCode='{2}' and shopcode='{3}')
                                    )  as t1 where ConsumptionDateOnly between '{0}' 
                                     and  '{1}' 
                                    Group by ConsumptionDateOnly 
                                    order by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode,shopCode);
            }
            else
            {
                // All-staff rows of the shop: Price, day and code per consumption row in the
                // range. Codes with a one-character-longer twin in the shop are excluded, and so
                // are codes ending in '-' in any shop's consumption rows.
                HQL = string.Format(@"select Price,day(AddDate) as Day,consumptionCode from tbConsumptionInformation where shopcode='{2}' and 
                ConsumptionCode not in 
                (select ConsumptionCode from tbConsumptionInformation where shopcode='{2}' and
                ConsumptionCode in 
                (select subString(ConsumptionCode,0,len(ConsumptionCode)) 
                from tbConsumptionInformation where shopcode='{2}'))
                and consumptionCode not in 
                (select ConsumptionCode from tbConsumptionInformation where shopcode='{2}' and 
                subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                and AddDate between '{0}' and  '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"),shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }

        /// <summary>
        /// 每日不重复客户个数
        /// </summary>
        public IList GetAllMembersUnit(int year, int month, string employeeCode)
        {
            // Distinct tickets per day for one month ('每日不重复客户个数'). The subquery keeps one row per
            // ticket code and date text, and the outer query counts those rows per date.
            employeeCode = EscapeSql(employeeCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // A ticket counts when its type is one of the five listed, its code does not end
                // in '-', no code one character longer exists, and the employee has a royalty row
                // on it. Because distinct runs on code and day together, a ticket counts once per
                // day; three such tickets on one day give the row (day, 3). Rows: day, count,
                // ordered by date.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
                 ( 
                 select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
                  from tbConsumptionInformation  where ConsumptionType in('项目','商品','办次卡','办会员卡','充值') and 
                 ConsumptionCode not like '%-' and ConsumptionCode not in 
                   (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation)
                 and ConsumptionCode in 
                 ( select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}' ) 
                  ) as t1  where Year(ConsumptionDateOnly)='{0}'
                    and Month(ConsumptionDateOnly)=
                   '{1}' Group by ConsumptionDateOnly 
                    order by ConsumptionDateOnly ", year, month, employeeCode);
            }
            else
            {
                // The all-staff form applies the same type, trailing '-' and twin filters, without
                // the employee's royalty test.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
            ( 
            select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
            from tbConsumptionInformation  where ConsumptionType in ('项目','商品','办次卡','办会员卡','充值') and 
            ConsumptionCode not like '%-' and ConsumptionCode not in 
            (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation)
            and ConsumptionCode in  
            (select ConsumptionCode from tbConsumptionInformation ) 
            ) as t1  where Year(ConsumptionDateOnly)='{0}'
            and Month(ConsumptionDateOnly) = '{1}'
            Group by ConsumptionDateOnly 
            order by ConsumptionDateOnly ", year, month);
            }
            return base.LoadListFroSQL(HQL);
        }
         /// <summary>
         /// Date-range form of GetAllMembersUnit: the same ticket filters, with BETWEEN on the date
         /// text in place of the year and month tests.
         /// </summary>
         public IList GetAllMembersUnit1(DateTime startDate, DateTime endDate, string employeeCode)
        {
            employeeCode = EscapeSql(employeeCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // Counts the employee's qualifying tickets per day in the range. Rows: day, count,
                // ordered by date.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
                 ( 
                 select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
                  from tbConsumptionInformation  where ConsumptionType in('项目','商品','办次卡','办会员卡','充值') and 
                 ConsumptionCode not like '%-' and ConsumptionCode not in 
                   (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation)
                 and ConsumptionCode in 
                 ( select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}' ) 
                  ) as t1  where ConsumptionDateOnly between '{0}' and '{1}' Group by ConsumptionDateOnly 
                    order by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode);
            }
            else
            {
                // All-staff count of qualifying tickets per day in the range.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
            ( 
            select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
            from tbConsumptionInformation  where ConsumptionType in ('项目','商品','办次卡','办会员卡','充值') and 
            ConsumptionCode not like '%-' and ConsumptionCode not in 
            (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation)
            and ConsumptionCode in  
            (select ConsumptionCode from tbConsumptionInformation ) 
            ) as t1  where ConsumptionDateOnly between '{0}' and '{1}'
            Group by ConsumptionDateOnly 
            order by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
            }
            return base.LoadListFroSQL(HQL);
        }
         /// <summary>
         /// Shop form. Unlike the other overloads, its employee branch counts distinct member codes
         /// per day rather than tickets, while its all-staff branch still counts tickets.
         /// </summary>
         public IList GetAllMembersUnit1(DateTime startDate, DateTime endDate, string employeeCode,string shopCode)
        {
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // The first part keeps each distinct non-empty MemberCode per day, and the UNION
                // part adds rows whose MemberCode is ''. UNION removes duplicates, so all
                // blank-member tickets on one day collapse into a single row. A day with members
                // M1, M1, M2 and three blank tickets therefore counts 3. Both parts apply the same
                // type, shop, trailing '-', twin and employee royalty filters. Format slots: {2}
                // employee, {3} shop.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from(
                    select  distinct MemberCode,  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly from tbConsumptionInformation  
                    where ConsumptionType in('项目','商品','办次卡','办会员卡','充值') and shopcode ='{3}' and  
                    ConsumptionCode not like '%-' and ConsumptionCode not in 
                    (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{3}')
                    and ConsumptionCode in 
                    ( select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}' and shopcode='{3}'  ) 
                  and MemberCode<>''
                     union  select  MemberCode,  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
                      from tbConsumptionInformation  where ConsumptionType in
                    ('项目','商品','办次卡','办会员卡','充值') and shopcode ='{3}' and  
                    ConsumptionCode not like '%-' and ConsumptionCode not in 
                    (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{3}')
                    and ConsumptionCode in 
                    ( select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}' and shopcode='{3}'  ) 
                    and MemberCode='' 
                    )  as t1 where ConsumptionDateOnly between '{0}' and '{1}' Group by ConsumptionDateOnly 
                    order by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode,shopCode);
            }
            else
            {
                // All-staff shop count of distinct qualifying tickets per day; {2} is the shop
                // code here.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
            ( 
            select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
            from tbConsumptionInformation  where ConsumptionType in ('项目','商品','办次卡','办会员卡','充值') and shopcode='{2}' and 
            ConsumptionCode not like '%-' and ConsumptionCode not in 
            (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{2}')
            and ConsumptionCode in  
            (select ConsumptionCode from tbConsumptionInformation where shopcode='{2}' ) 
            ) as t1  where ConsumptionDateOnly between '{0}' and '{1}'
            Group by ConsumptionDateOnly 
            order by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"),shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }
        /// <summary>
        /// 每日不重复客户个数
        /// </summary>
        public IList GetAllMembersCount(int year, int month, string employeeCode)
        {
            // Distinct qualifying tickets per day for one month. It differs from GetAllMembersUnit
            // in how the trailing '-' test is written, as the last character via substring rather
            // than NOT LIKE, and in the order of the type list.
            employeeCode = EscapeSql(employeeCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // substring(code,len(code),1) reads the last character; for 'A1-' it gives '-', so
                // that ticket is skipped. Rows: day, count, ordered by date.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
                ( 
                select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly 
                from tbConsumptionInformation  where ConsumptionType in('项目','商品','办会员卡','办次卡','充值') and 
                substring(ConsumptionCode,len(ConsumptionCode),1) != '-' 
                and ConsumptionCode  not  in 	
                 (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                 from  tbConsumptionInformation)
                                    and ConsumptionCode in 
                                    ( select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}' ) 
                ) as t1  where Year(ConsumptionDateOnly)='{0}'
                and Month(ConsumptionDateOnly)= '{1}'
                Group by ConsumptionDateOnly 
                order by ConsumptionDateOnly ", year, month, employeeCode);
            }
            else
            {
                // The all-staff form applies the type, last-character and twin filters, without an
                // employee royalty filter.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
            ( 
            select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
             from tbConsumptionInformation  where ConsumptionType in ('项目','商品','办会员卡','办次卡','充值') and 
            substring(ConsumptionCode,len(ConsumptionCode),1) != '-' 
            and ConsumptionCode  not  in 	
            (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
            from  tbConsumptionInformation)
                and ConsumptionCode in  
                (select ConsumptionCode from tbConsumptionInformation ) 
            ) as t1  where Year(ConsumptionDateOnly)='{0}'
            and Month(ConsumptionDateOnly) = '{1}'
            Group by ConsumptionDateOnly 
            order by ConsumptionDateOnly ", year, month);
            }
            return base.LoadListFroSQL(HQL);
        }

         /// <summary>
         /// Date-range form of GetAllMembersCount with the same ticket filters and BETWEEN on the
         /// date text.
         /// </summary>
         public IList GetAllMembersCount1(DateTime startDate, DateTime endDate, string employeeCode)
        {
            employeeCode = EscapeSql(employeeCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // Employee count per day in the range; the ticket needs a royalty row for the
                // employee.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
                ( 
                select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly 
                from tbConsumptionInformation  where ConsumptionType in('项目','商品','办会员卡','办次卡','充值') and 
                substring(ConsumptionCode,len(ConsumptionCode),1) != '-' 
                and ConsumptionCode  not  in 	
                 (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                 from  tbConsumptionInformation)
                                    and ConsumptionCode in 
                                    ( select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}' ) 
                ) as t1  where ConsumptionDateOnly  between '{0}' and '{1}' Group by ConsumptionDateOnly 
                order by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode);
            }
            else
            {
                // All-staff count per day in the range.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
            ( 
            select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
             from tbConsumptionInformation  where ConsumptionType in ('项目','商品','办会员卡','办次卡','充值') and 
            substring(ConsumptionCode,len(ConsumptionCode),1) != '-' 
            and ConsumptionCode  not  in 	
            (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
            from  tbConsumptionInformation)
                and ConsumptionCode in  
                (select ConsumptionCode from tbConsumptionInformation ) 
            ) as t1  where ConsumptionDateOnly between '{0}' and  '{1}'
            Group by ConsumptionDateOnly 
            order by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
            }
            return base.LoadListFroSQL(HQL);
        }
         /// <summary>
         /// Shop form: the main rows, the twin list and the royalty list are all limited to the
         /// shop.
         /// </summary>
         public IList GetAllMembersCount1(DateTime startDate, DateTime endDate, string employeeCode,string shopCode)
        {
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // Format slots: {0} start, {1} end, {2} employee, {3} shop. Counts distinct
                // qualifying tickets per day.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
                ( 
                select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly 
                from tbConsumptionInformation  where ConsumptionType in('项目','商品','办会员卡','办次卡','充值') and shopcode='{3}' and 
                substring(ConsumptionCode,len(ConsumptionCode),1) != '-' 
                and ConsumptionCode  not  in 	
                 (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                 from  tbConsumptionInformation where shopcode='{3}')
                                    and ConsumptionCode in 
                                    ( select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}' and shopcode='{3}' ) 
                ) as t1  where ConsumptionDateOnly  between '{0}' and '{1}' Group by ConsumptionDateOnly 
                order by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode,shopCode);
            }
            else
            {
                // All-staff shop count per day; {2} is the shop code.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
            ( 
            select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
             from tbConsumptionInformation  where ConsumptionType in ('项目','商品','办会员卡','办次卡','充值') and shopcode='{2}' and 
            substring(ConsumptionCode,len(ConsumptionCode),1) != '-' 
            and ConsumptionCode  not  in 	
            (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
            from  tbConsumptionInformation where shopcode='{2}')
                and ConsumptionCode in  
                (select ConsumptionCode from tbConsumptionInformation where shopcode='{2}' ) 
            ) as t1  where ConsumptionDateOnly between '{0}' and  '{1}'
            Group by ConsumptionDateOnly 
            order by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }

        /// <summary>
        /// 每日服务记录人次统计
        /// </summary>
        public IList GetAllMembersTimesCardService(int year, int month, string employeeCode)
        {
            // Counts times-card service tickets per day and unit series for one month
            // ('每日服务记录人次统计').
            employeeCode = EscapeSql(employeeCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // The left join to live units (DeleteState=0) attaches UnitSeriesCode to each
                // service line. The distinct over ticket, date text and series counts a ticket
                // once per series per day: two lines in the same series count once, and lines in
                // two series count once in each. Lines without a series are removed after the join
                // by the outer != '' and is not null tests. Rows: day, series, count, ordered by
                // date then series.
                HQL = string.Format(@"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from 
                ( select distinct (tbMemberTimesCardServiceMatter.TicketNum),
                 convert(varchar(10),ServiceTime,120)  as ServiceTimeOnly,t2.UnitSeriesCode  from tbMemberTimesCardServiceMatter 
                 left join (select * from tbUnitInfo  where DeleteState=0) as t2
                  on tbMemberTimesCardServiceMatter.UnitCode = 
                  t2.Code where TicketNum not like '%-'  
                 and EmployeeNum='{2}' and tbMemberTimesCardServiceMatter.UnitCode != ''  ) as t1 where Year(ServiceTimeOnly)= '{0}' 
                  and Month(ServiceTimeOnly)= '{1}' 
                  and UnitSeriesCode !='' and UnitSeriesCode is not null
                  group by ServiceTimeOnly,UnitSeriesCode
                   order by ServiceTimeOnly,UnitSeriesCode ", year, month, employeeCode);
            }
            else
            {
                // All-staff form without the EmployeeNum filter, with the same series grouping.
                HQL = string.Format(@"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from 
                ( select distinct (tbMemberTimesCardServiceMatter.TicketNum),
                 convert(varchar(10),ServiceTime,120)  as ServiceTimeOnly,t2.UnitSeriesCode  from tbMemberTimesCardServiceMatter 
                 left join (select * from tbUnitInfo  where DeleteState=0) as t2
                  on tbMemberTimesCardServiceMatter.UnitCode = 
                  t2.Code where TicketNum not like '%-'  
                  and tbMemberTimesCardServiceMatter.UnitCode != ''  ) as t1 where Year(ServiceTimeOnly)= '{0}' 
                  and Month(ServiceTimeOnly)= '{1}' 
                  and UnitSeriesCode !='' and UnitSeriesCode is not null
                  group by ServiceTimeOnly,UnitSeriesCode
                   order by ServiceTimeOnly,UnitSeriesCode ", year, month);
            }
            return base.LoadListFroSQL(HQL);
        }
         /// <summary>
         /// Date-range form. Unlike the month form, it keeps service lines whose unit has no
         /// series.
         /// </summary>
         public IList GetAllMembersTimesCardService1(DateTime startDate, DateTime endDate, string employeeCode)
        {
            employeeCode = EscapeSql(employeeCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // Employee rows keep lines with no series and report them as '' through isnull.
                // The left join to IsBox=1 goods adds no output column, and any repeat it causes
                // is folded by the distinct on ticket, date text and series. Rows: day, series,
                // count.
                HQL = string.Format(@"select Day(ServiceTimeOnly),isnull(UnitSeriesCode,''),count(*)  as ServiceCount from 
                ( select distinct (tbMemberTimesCardServiceMatter.TicketNum),
                 convert(varchar(10),ServiceTime,120)  as ServiceTimeOnly,t2.UnitSeriesCode  from tbMemberTimesCardServiceMatter 
                 left join (select * from tbUnitInfo  where DeleteState=0) as t2
                  on tbMemberTimesCardServiceMatter.UnitCode = 
                  t2.Code left Join (select * from tbGoodsInfo where IsBox=1) as t3
                 On tbMemberTimesCardServiceMatter.UnitCode=t3.Code
                 where TicketNum not like '%-'  
                 and EmployeeNum='{2}' and tbMemberTimesCardServiceMatter.UnitCode != ''  ) as t1 where ServiceTimeOnly between '{0}' and '{1}'
                  group by ServiceTimeOnly,UnitSeriesCode
                   order by ServiceTimeOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode);
            }
            else
            {
                // The all-staff form returns UnitSeriesCode without isnull, so lines with no
                // series appear with a NULL series.
                HQL = string.Format(@"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from 
                ( select distinct (tbMemberTimesCardServiceMatter.TicketNum),
                 convert(varchar(10),ServiceTime,120)  as ServiceTimeOnly,t2.UnitSeriesCode  from tbMemberTimesCardServiceMatter 
                 left join (select * from tbUnitInfo  where DeleteState=0) as t2
                  on tbMemberTimesCardServiceMatter.UnitCode = 
                  t2.Code left Join (select * from tbGoodsInfo where IsBox=1) as t3 
                 On tbMemberTimesCardServiceMatter.UnitCode=t3.Code
                 where TicketNum not like '%-'   
                  and tbMemberTimesCardServiceMatter.UnitCode != ''  ) as t1 where ServiceTimeOnly between '{0}' and '{1}'
                  group by ServiceTimeOnly,UnitSeriesCode
                   order by ServiceTimeOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
            }
            return base.LoadListFroSQL(HQL);
        }
         /// <summary>
         /// Shop form that groups by member number instead of unit series.
         /// </summary>
         public IList GetAllMembersTimesCardService1(DateTime startDate, DateTime endDate, string employeeCode,string shopCode)
        {
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // The inner distinct keeps ticket, date text, series and member per line, and the
                // middle distinct narrows this to date and member, so each member appears once per
                // day. Grouping again by date and member then gives groups of one row each. isnull
                // turns a missing member number into ''. The unit and IsBox joins are shop-limited
                // but add no output column.
                HQL = string.Format(@"select Day(ServiceTimeOnly),isnull(Membernum,'') as Membernum,count(*)  as ServiceCount from 
                (select distinct ServiceTimeOnly,Membernum from(select distinct (tbMemberTimesCardServiceMatter.TicketNum),
                 convert(varchar(10),ServiceTime,120)  as ServiceTimeOnly,t2.UnitSeriesCode,Membernum  from tbMemberTimesCardServiceMatter 
                 left join (select * from tbUnitInfo  where DeleteState=0 and shopcode='{3}') as t2
                  on tbMemberTimesCardServiceMatter.UnitCode = 
                  t2.Code left Join (select * from tbGoodsInfo where IsBox=1 and shopcode='{3}' ) as t3
                 On tbMemberTimesCardServiceMatter.UnitCode=t3.Code
                 where TicketNum not like '%-' and 
                  tbMemberTimesCardServiceMatter.shopcode='{3}'  and EmployeeNum='{2}' 
                  and tbMemberTimesCardServiceMatter.UnitCode != ''
)  a
) as t1 where ServiceTimeOnly between '{0}' and '{1}'
                  group by ServiceTimeOnly,Membernum
                   order by ServiceTimeOnly,Membernum ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode,shopCode);
            }
            else
            {
                // All-staff shop form; missing member numbers stay NULL here because no isnull is
                // applied.
                HQL = string.Format(@"select Day(ServiceTimeOnly),Membernum as Membernum,count(*)  as ServiceCount from 
                (select distinct ServiceTimeOnly,Membernum from ( select distinct (tbMemberTimesCardServiceMatter.TicketNum),
                 convert(varchar(10),ServiceTime,120)  as ServiceTimeOnly,t2.UnitSeriesCode,Membernum  from tbMemberTimesCardServiceMatter 
                 left join (select * from tbUnitInfo  where DeleteState=0 and shopcode='{2}') as t2
                  on tbMemberTimesCardServiceMatter.UnitCode = 
                  t2.Code left Join (select * from tbGoodsInfo where IsBox=1 and shopcode='{2}') as t3 
                 On tbMemberTimesCardServiceMatter.UnitCode=t3.Code
                 where TicketNum not like '%-' and tbMemberTimesCardServiceMatter.shopcode='{2}'  
                  and tbMemberTimesCardServiceMatter.UnitCode != '') a 
                  ) as t1 where ServiceTimeOnly between '{0}' and '{1}'
                  group by ServiceTimeOnly,Membernum
                   order by ServiceTimeOnly,Membernum ",
startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"),shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }
        /// <summary>
        /// 客流统计(男女）
        /// </summary>
        public IList GetMemberOfManOrWoman(int year,int month,string _employeeCode, bool isMan)
        {
            // Customer flow by sex for one month ('客流统计(男女）'). isMan picks Sex=1 and the name
            // '男散客', otherwise Sex=0 and '女散客'. Two queries run and their rows are put into one
            // list.
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // Counts distinct royalty ticket codes per day. Each code's date comes from one
                // tbConsumptionInformation row with the same code, picked with top 1. A code
                // qualifies when it does not end in '-', has no one-character-longer twin, the
                // employee has a royalty row on it, and the ticket's member has the chosen sex or
                // is named the matching '散客' name. Rows: day, '', count.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10),
                                        (select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode)
                                        ,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where royalty.ConsumptionCode not like '%-' and royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation) 
                                        and royalty.ConsumptionCode in 
                                        (select ConsumptionCode from tbConsumptionInformation as con12
                                        left join tbMemberInfo as member on con12.MemberCode = member.MemberNum
                                        where MemberName = '{3}' or member.Sex={2}) 
                                        and EmployeeCode='{4}' 
                                        ) as t1 
                                        where Year(ConsumptionDateOnly) ='{0}' and Month(ConsumptionDateOnly) =
                                        '{1}' 
                                        group by ConsumptionDateOnly ", year, month, isMan ? "1" : "0", isMan ? "男散客" : "女散客",_employeeCode);
                // Counts the employee's times-card service rows per day whose member has the
                // chosen sex. Every service row counts, so a ticket with three lines counts three.
                // The inner join drops service rows that have no member record, and tickets ending
                // in '-' are skipped.
                HQL1 = string.Format(@"select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        ( select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
						on service.MemberNum = member.MemberNum where member.sex = {2}  and service.EmployeeNum='{3}' and service.TicketNum not like '%-') as t1 
                        where Year(ConsumptionDateOnly)='{0}' and Month(ConsumptionDateOnly) = '{1}' group by ConsumptionDateOnly",year,month,isMan ? "1" : "0",_employeeCode);
            }
            else
            {
                // All-staff form of the royalty count, without the employee filter; slots {2} and
                // {3} hold the sex digit and the name.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10), 
					(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode) 
					,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where royalty.ConsumptionCode not like '%-' and royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation) 
                                        and royalty.ConsumptionCode in 
					(select ConsumptionCode from tbConsumptionInformation as con12 
					left join tbMemberInfo as member on con12.MemberCode = member.MemberNum 
					where MemberName = '{3}' or member.Sex={2})
                                        ) as t1 
                                        where Year(ConsumptionDateOnly) ='{0}' and Month(ConsumptionDateOnly) =
                                        '{1}' 
                                        group by ConsumptionDateOnly ", year, month, isMan ? "1" : "0", isMan ? "男散客" : "女散客");
                // All-staff service count by sex per day, without the EmployeeNum filter.
                HQL1 = string.Format(@"select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        ( select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
						on service.MemberNum = member.MemberNum where member.sex = {2}  and service.TicketNum not like '%-') as t1 
                        where Year(ConsumptionDateOnly)='{0}' and Month(ConsumptionDateOnly) = '{1}' group by ConsumptionDateOnly", year, month, isMan ? "1" : "0");
            }
            // HQL runs before HQL1. The loops below cast each element to object[], so both result
            // lists have to hold object[] rows.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            // The merged list gets HQL's rows first, then HQL1's. Counts for the same day are not
            // added together, so a day found by both queries appears twice.
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;
        }

        #region 运营统计 3.0
         /// <summary>
         /// Date-range form of GetMemberOfManOrWoman with the same filters and the same two-list
         /// merge.
         /// </summary>
         public IList GetMemberOfManOrWoman1(DateTime startDate, DateTime endDate, string _employeeCode, bool isMan)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // Royalty ticket count per day for the chosen sex, limited to the employee, with
                // BETWEEN on the date text. Slots: {2} sex digit, {3} name, {4} employee.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10),
                                        (select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode)
                                        ,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where royalty.ConsumptionCode not like '%-' and royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation) 
                                        and royalty.ConsumptionCode in 
                                        (select ConsumptionCode from tbConsumptionInformation as con12
                                        left join tbMemberInfo as member on con12.MemberCode = member.MemberNum
                                        where MemberName = '{3}' or member.Sex={2}) 
                                        and EmployeeCode='{4}' 
                                        ) as t1 
                                        where ConsumptionDateOnly between '{0}' and '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isMan ? "1" : "0", isMan ? "男散客" : "女散客", _employeeCode);
                // Service-row count per day for the chosen sex and employee in the range.
                HQL1 = string.Format(@"select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        ( select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
						on service.MemberNum = member.MemberNum where member.sex = {2}  and service.EmployeeNum='{3}' and service.TicketNum not like '%-') as t1 
                        where ConsumptionDateOnly between '{0}' and '{1}' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"),endDate.Date.ToString("yyyy-MM-dd 23:59:59"),isMan ? "1" : "0",_employeeCode);
            }
            else
            {
                // All-staff royalty count for the chosen sex in the range.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10), 
					(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode) 
					,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where royalty.ConsumptionCode not like '%-' and royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation) 
                                        and royalty.ConsumptionCode in 
					(select ConsumptionCode from tbConsumptionInformation as con12 
					left join tbMemberInfo as member on con12.MemberCode = member.MemberNum 
					where MemberName = '{3}' or member.Sex={2})
                                        ) as t1 
                                        where ConsumptionDateOnly between  '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isMan ? "1" : "0", isMan ? "男散客" : "女散客");
                // All-staff service-row count for the chosen sex in the range.
                HQL1 = string.Format(@"select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        ( select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
						on service.MemberNum = member.MemberNum where member.sex = {2}  and service.TicketNum not like '%-') as t1 
                        where ConsumptionDateOnly between '{0}' and  '{1}' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isMan ? "1" : "0");
            }
            // Royalty rows come first in the merged list, then service rows; no per-day adding
            // takes place.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;        
        }

         /// <summary>
         /// Shop form. Shop tests are added to the date lookup, the royalty rows, the twin list,
         /// the consumption rows and the member rows. The sex-or-name test is put in parentheses so
         /// the shop tests apply to both sides of the OR.
         /// </summary>
         public IList GetMemberOfManOrWoman1(DateTime startDate, DateTime endDate, string _employeeCode, bool isMan,string shopCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // Slots: {0} start, {1} end, {2} sex digit, {3} name, {4} employee, {5} shop.
                // Counts the employee's qualifying royalty tickets per day.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10),
                                        (select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode and con11.shopcode='{5}')
                                        ,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where royalty.ConsumptionCode not like '%-' and royalty.shopcode='{5}' and royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation where shopcode='{5}') 
                                        and royalty.ConsumptionCode in 
                                        (select ConsumptionCode from tbConsumptionInformation as con12
                                        left join tbMemberInfo as member on con12.MemberCode = member.MemberNum
                                        where (MemberName = '{3}' or member.Sex={2}) and con12.shopcode='{5}' and member.shopcode='{5}' ) 
                                        and EmployeeCode='{4}' 
                                        ) as t1 
                                        where ConsumptionDateOnly between '{0}' and '{1}' 
                                        group by ConsumptionDateOnly ", 
                                        startDate.Date.ToString("yyyy-MM-dd"),endDate.Date.ToString("yyyy-MM-dd 23:59:59"), 
                                        isMan ? "1" : "0", isMan ? "男散客" : "女散客", _employeeCode,shopCode);
                // Service rows for the employee and chosen sex, limited to the shop on both
                // service and member, counted per day.
                HQL1 = string.Format(@"select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        ( select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
						on service.MemberNum = member.MemberNum where member.sex = {2}  and service.EmployeeNum='{3}' and service.TicketNum not like '%-' and service.shopcode='{4}' and member.shopcode='{4}' ) as t1 
                        where ConsumptionDateOnly between '{0}' and '{1}' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"),endDate.Date.ToString("yyyy-MM-dd 23:59:59"),isMan ? "1" : "0",_employeeCode,shopCode);
            }
            else
            {
                // All-staff shop royalty count; here {4} is the shop code because no employee
                // argument is passed.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10), 
					(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode and con11.shopcode='{4}') 
					,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where royalty.ConsumptionCode not like '%-' and royalty.shopcode='{4}'  and royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation where shopcode='{4}') 
                                        and royalty.ConsumptionCode in 
					(select ConsumptionCode from tbConsumptionInformation as con12 
					left join tbMemberInfo as member on con12.MemberCode = member.MemberNum 
					where (MemberName = '{3}' or member.Sex={2}) and con12.shopcode='{4}' and member.shopcode='{4}')
                                        ) as t1 
                                        where ConsumptionDateOnly between '{0}' and '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"),endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isMan ? "1" : "0", isMan ? "男散客" : "女散客",shopCode);
                // All-staff shop service count in two steps. The inner query groups by date and
                // ticket number, giving one row per ticket per day, and the outer query counts
                // those rows per day. Unlike the employee branch, a ticket with three lines
                // therefore counts once: ticket A on three lines and ticket B on one line make a
                // count of 2.
                HQL1 = string.Format(@"select  d,'' as Code,count(*) as Count1 from (select Day(ConsumptionDateOnly) d,'' as Code,count(*) as Count1,ticketnum from 
                        ( select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
						on service.MemberNum = member.MemberNum where member.sex = {2}  and service.TicketNum not like '%-' and member.shopcode='{3}' and service.shopcode='{3}' ) as t1 
                        where ConsumptionDateOnly between '{0}' and '{1}' group by ConsumptionDateOnly,ticketnum ) a group by d", 
                        startDate.Date.ToString("yyyy-MM-dd"),endDate.Date.ToString("yyyy-MM-dd 23:59:59"), 
                        isMan ? "1" : "0",shopCode);
                       
            }
            // Merge order matches the other overloads: royalty counts first, then service counts.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;        
        }
        /// <summary>
        /// 点钟
        /// </summary>
        public IList GetPointOfManOrWoman(int year, int month, string _employeeCode, bool isMan)
        {
            // Appointed ('点钟') counts by sex for one month. It has the same two-query shape as
            // GetMemberOfManOrWoman, limited to royalty rows with TurnOrAppoint=1 and service rows
            // with IsAppoint=1.
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // Distinct royalty ticket codes per day with TurnOrAppoint=1 for the employee,
                // filtered by sex or walk-in name as in GetMemberOfManOrWoman.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10),
                                        (select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode)
                                        ,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where TurnOrAppoint=1 
                                        and Royalty.ConsumptionCode not like '%-' and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation) 
                                        and royalty.ConsumptionCode in 
                                        (select ConsumptionCode from tbConsumptionInformation as con12
                                        left join tbMemberInfo as member on con12.MemberCode = member.MemberNum
                                        where MemberName = '{3}' or member.Sex={2}) 
                                        and EmployeeCode='{4}' 
                                        ) as t1 
                                        where Year(ConsumptionDateOnly) ='{0}' and Month(ConsumptionDateOnly) =
                                        '{1}' 
                                        group by ConsumptionDateOnly ", year, month, isMan ? "1" : "0", isMan ? "男散客" : "女散客",_employeeCode);
                // Service rows with IsAppoint=1 for the employee and sex. Here the trailing '-'
                // test sits in the outer WHERE on t1's TicketNum, which keeps the same rows as
                // testing it inside.
                HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.*  from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
                         on service.MemberNum = member.MemberNum  where member.sex = {2} and service.IsAppoint=1 and service.EmployeeNum='{3}') as t1 
                         where Year(ConsumptionDateOnly)='{0}' and Month(ConsumptionDateOnly) = '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly",year,month,isMan ? "1" : "0",_employeeCode);
           
            }
            else
            {
                // All-staff royalty form. The sex test and the name test are written in the
                // opposite order, which does not change the OR.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10), 
					(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode) 
					,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where TurnOrAppoint=1 
                                        and Royalty.ConsumptionCode not like '%-'  and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation) 
                                        and royalty.ConsumptionCode in 
					(select ConsumptionCode from tbConsumptionInformation as con12 
						left join tbMemberInfo as member on con12.MemberCode = member.MemberNum 
						 where  member.Sex={2}  or  MemberName = '{3}')
                                        ) as t1 
                                        where Year(ConsumptionDateOnly) ='{0}' and Month(ConsumptionDateOnly) =
                                        '{1}' 
                                        group by ConsumptionDateOnly ", year, month, isMan ? "1" : "0", isMan ? "男散客" : "女散客");
                // All-staff appointed service rows by sex, counted per day.
                HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* 
                        from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
                         on service.MemberNum = member.MemberNum where member.sex = {2} and service.IsAppoint=1) as t1 
                         where Year(ConsumptionDateOnly)='{0}' and Month(ConsumptionDateOnly) = '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly", year, month, isMan ? "1" : "0");
            }
            // Royalty counts first, then service counts, with no merging of days.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;
        }
        /// <summary>
        /// Date-range form of GetPointOfManOrWoman with the same appointment and sex filters.
        /// </summary>
        public IList GetPointOfManOrWoman1(DateTime startDate, DateTime endDate, string _employeeCode, bool isMan)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // Appointed royalty tickets per day for the employee and sex in the range.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10),
                                        (select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode)
                                        ,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where TurnOrAppoint=1 
                                        and Royalty.ConsumptionCode not like '%-' and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation) 
                                        and royalty.ConsumptionCode in 
                                        (select ConsumptionCode from tbConsumptionInformation as con12
                                        left join tbMemberInfo as member on con12.MemberCode = member.MemberNum
                                        where MemberName = '{3}' or member.Sex={2}) 
                                        and EmployeeCode='{4}' 
                                        ) as t1 
                                        where ConsumptionDateOnly  between '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isMan ? "1" : "0", isMan ? "男散客" : "女散客", _employeeCode);
                // Appointed service rows per day for the employee and sex in the range.
                HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.*  from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
                         on service.MemberNum = member.MemberNum  where member.sex = {2} and service.IsAppoint=1 and service.EmployeeNum='{3}') as t1 
                         where ConsumptionDateOnly between '{0}' and '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly",startDate.Date.ToString("yyyy-MM-dd"),endDate.Date.ToString("yyyy-MM-dd 23:59:59"),isMan ? "1" : "0",_employeeCode);

            }
            else
            {
                // All-staff appointed royalty tickets per day for the chosen sex.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10), 
					(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode) 
					,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where TurnOrAppoint=1 
                                        and Royalty.ConsumptionCode not like '%-'  and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation) 
                                        and royalty.ConsumptionCode in 
					(select ConsumptionCode from tbConsumptionInformation as con12 
						left join tbMemberInfo as member on con12.MemberCode = member.MemberNum 
						 where  member.Sex={2}  or  MemberName = '{3}')
                                        ) as t1 
                                        where ConsumptionDateOnly between '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isMan ? "1" : "0", isMan ? "男散客" : "女散客");
                // All-staff appointed service rows per day for the chosen sex.
                HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* 
                        from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
                         on service.MemberNum = member.MemberNum where member.sex = {2} and service.IsAppoint=1) as t1 
                         where ConsumptionDateOnly  between  '{0}' and  '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isMan ? "1" : "0");
            }
            // HQL's rows go first, then HQL1's; each element has to be an object[] for the casts
            // in the loops.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;        
        }
        /// <summary>
        /// Shop form of GetPointOfManOrWoman1; the sex-or-name test is put in parentheses so the
        /// shop tests apply to both sides of the OR.
        /// </summary>
        public IList GetPointOfManOrWoman1(DateTime startDate, DateTime endDate, string _employeeCode, bool isMan, string shopCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // Slots: {2} sex digit, {3} name, {4} employee, {5} shop. Appointed royalty
                // tickets per day within the shop.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10),
                                        (select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode and con11.shopcode='{5}')
                                        ,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where TurnOrAppoint=1 and  royalty.shopcode='{5}'
                                        and Royalty.ConsumptionCode not like '%-' and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation where shopcode='{5}') 
                                        and royalty.ConsumptionCode in 
                                        (select ConsumptionCode from tbConsumptionInformation as con12
                                        left join tbMemberInfo as member on con12.MemberCode = member.MemberNum
                                        where (MemberName = '{3}' or member.Sex={2}) and con12.shopcode='{5}' and member.shopcode='{5}')
                                        and EmployeeCode='{4}' 
                                        ) as t1 
                                        where ConsumptionDateOnly  between '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isMan ? "1" : "0", isMan ? "男散客" : "女散客", _employeeCode,shopCode);
                // Appointed service rows for the employee and sex, with both member and service
                // limited to the shop.
                HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.*  from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
                         on service.MemberNum = member.MemberNum  where member.sex = {2} and service.IsAppoint=1 and service.EmployeeNum='{3}' and member.shopcode='{4}' and service.shopcode='{4}' ) as t1 
                         where ConsumptionDateOnly between '{0}' and '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly",startDate.Date.ToString("yyyy-MM-dd"),endDate.Date.ToString("yyyy-MM-dd 23:59:59"),isMan ? "1" : "0",_employeeCode,shopCode);

            }
            else
            {
                // All-staff shop form; {4} is the shop code here.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10), 
					(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode and con11.shopcode='{4}') 
					,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where TurnOrAppoint=1 and royalty.shopcode='{4}' 
                                        and Royalty.ConsumptionCode not like '%-'  and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation where shopcode='{4}') 
                                        and royalty.ConsumptionCode in 
					(select ConsumptionCode from tbConsumptionInformation as con12 
						left join tbMemberInfo as member on con12.MemberCode = member.MemberNum 
						 where  (member.Sex={2}  or  MemberName = '{3}') and con12.shopcode='{4}' and member.shopcode='{4}')
                                        ) as t1 
                                        where ConsumptionDateOnly  between  '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isMan ? "1" : "0", isMan ? "男散客" : "女散客",shopCode);
                // All-staff appointed service rows per day in the shop; {3} is the shop code.
                HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* 
                        from tbMemberTimesCardServiceMatter as service inner join tbMemberInfo as member 
                         on service.MemberNum = member.MemberNum where member.sex = {2} and service.IsAppoint=1 and service.shopcode='{3}' and member.shopcode='{3}') as t1 
                         where ConsumptionDateOnly  between  '{0}' and  '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly",startDate.Date.ToString("yyyy-MM-dd"),endDate.Date.ToString("yyyy-MM-dd 23:59:59"),isMan ? "1" : "0",shopCode);
            }
            // Merged list: royalty counts, then service counts.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;        
        }
        /// <summary>
        /// 统计点钟或非点钟客户
        /// </summary>
        public IList GetPointOrTurn(DateTime startDate, DateTime endDate, string _employeeCode, bool isPoint, string shopCode)
        {
            // Appointed or non-appointed counts with no sex filter ('统计点钟或非点钟客户'). isPoint writes
            // 1, otherwise 0, into both the TurnOrAppoint and the IsAppoint tests.
            _employeeCode = EscapeSql(_employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // Distinct royalty ticket codes per day in the shop whose TurnOrAppoint equals the
                // chosen digit, for the employee. Tickets ending in '-' and tickets with a
                // one-character-longer twin in the shop's consumption rows are left out.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10),
                                        (select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode and con11.shopcode='{4}')
                                        ,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where TurnOrAppoint={2} and  royalty.shopcode='{4}'
                                        and Royalty.ConsumptionCode not like '%-' and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation where shopcode='{4}') 
                                        and EmployeeCode='{3}' 
                                        ) as t1 
                                        where ConsumptionDateOnly  between '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isPoint ? "1" : "0",   _employeeCode, shopCode);
                // Service rows per day with IsAppoint equal to the chosen digit, for the employee
                // and shop. Every line counts, and tickets ending in '-' are skipped.
                HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.*  from tbMemberTimesCardServiceMatter as service 
                         where service.IsAppoint={2} and service.EmployeeNum='{3}'  and service.shopcode='{4}' ) as t1 
                         where ConsumptionDateOnly between '{0}' and '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isPoint ? "1" : "0", _employeeCode, shopCode);

            }
            else
            {
                // All-staff shop form of the royalty count; {3} is the shop code here.
                HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10), 
					(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode and con11.shopcode='{3}') 
					,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where TurnOrAppoint={2} and royalty.shopcode='{3}' 
                                        and Royalty.ConsumptionCode not like '%-'  and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
                                          from tbConsumptionInformation where shopcode='{3}') 
                                        ) as t1 
                                        where ConsumptionDateOnly  between '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isPoint ? "1" : "0", shopCode);
                // All-staff shop service rows with the chosen IsAppoint value, counted per day.
                HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.* 
                        from tbMemberTimesCardServiceMatter as service where service.IsAppoint={2} and service.shopcode='{3}' ) as t1 
                         where ConsumptionDateOnly  between  '{0}' and  '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), isPoint ? "1" : "0", shopCode);
            }
            // Royalty counts first, then service counts, copied row by row into a new list.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;
        }
        #endregion
        #endregion

        #region 运营统计 3.0
        /// <summary>
        /// 基础业绩
        /// </summary>
        public IList GetMemberAchievement(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, string ConsumptionType)
        {
            // Base achievement ('基础业绩') for one consumption type, date range and shop.
            // ConsumptionType is escaped as well because it is pasted into both r.ConsumptionType
            // and b.arrearagetype.
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            ConsumptionType = EscapeSql(ConsumptionType);
            string HQL = "";
            if (employeeCode != "")
            {
                // The same two-part shape as GetCash1's employee query, with both parts limited to
                // the given type. The first part takes payments by cash, bank card or deposit as
                // shares of the employee's royalty price. The second takes '业绩补扣' arrears entries
                // of that arrearagetype paid by cash or bank card. Slots: {2} employee, {3} shop,
                // {4} type. Rows: Money, day, code.
                HQL = string.Format(@"select Money,day(ConsumptionDate) as Day,ConsumptionCode from 
                    ( 
                    select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate,m.PayTypeName, r.price*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter a where a.ConsumptionCode=m.ConsumptionCode and a.PayTypeName<>'免单' and a.PayTypeName<>'代金券' and a.PayTypeName<>'欠款' )))) as Money  from 
                    tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  on m.ConsumptionCode=r.ConsumptionCode where
                     (PayTypeName='现金' or PayTypeName='银行卡' or PayTypeName='订金') 
                     and ConsumptionType='{4}' and 
                     EmployeeCode='{2}' and m.shopcode='{3}' and r.shopcode='{3}' 
                    and m.ConsumptionCode not in   
                    (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='{3}' )  
                    and m.consumptionCode not in   
                    (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-')  
                    and m.AddDate between '{0}' and '{1}' 
                    union 
                    select a.Ticket,a.adddate,a.PayTypeName,a.TheMoney*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter b where b.ConsumptionCode=a.Ticket and b.PayTypeName<>'免单' and b.PayTypeName<>'代金券' and b.PayTypeName<>'欠款' )))) as Money   
                    from  
                    ( select distinct  * from  
                    ( select a.Ticket,a.adddate,a.TheMoney,c.Money, b.EmployeeCode  ,c.PayTypeName from tbArrearageInfo a,tbpremiumroyaltydeduction b,tbConsumptionForPayMatter c   where 
                    a.Ticket=b.ArrearageTicket and a.Ticket=c.ConsumptionCode and  
                    a.shopcode='{3}' and b.shopcode='{3}' and c.shopcode='{3}' and b.typename='业绩补扣' and b.arrearagetype='{4}' and 
                    b.EmployeeCode='{2}'  and (c.PayTypeName='现金' or c.PayTypeName='银行卡' )  and a.adddate between '{0}' and '{1}'  AND left(a.Ticket,13) not in(select left(Ticket,13) from  tbArrearageInfo a  where shopcode='{3}'  and right(Ticket,1)='-' )
                     ) a 
                    ) a
                    group by a.Ticket,a.adddate,a.TheMoney,a.Money,a.PayTypeName 
                                 ) as t1 ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode, shopCode, ConsumptionType);
            }
            else
            {
                // The all-staff branch ignores ConsumptionType and returns the shop's plain cash
                // payment rows in the range.
                HQL = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and shopcode='{2}'  and
                        ConsumptionCode not in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionInformation where shopcode='{2}') 
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and shopcode='{2}'  and AddDate between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }

        //基础业绩 条数
        public IList GetMemberAchievementCount(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, string ConsumptionType)
        {
            // Number of distinct tickets per day behind GetMemberAchievement's first part; arrears
            // entries are not counted.
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            ConsumptionType = EscapeSql(ConsumptionType);
            string HQL = "";
            if (employeeCode != "")
            {
                // Keeps one row per ticket code and date text for the type, pay group and
                // employee. Selecting '' as PayTypeName lets payments made by several methods fold
                // into one row, so a ticket paid partly in cash and partly by bank card counts
                // once. Rows: day, count, ordered by date.
                HQL = @"select day(ConsumptionDate) as Day1,count(*) from  
                            ( 
                            select distinct(m.ConsumptionCode),convert(varchar(10),m.AddDate,120) as  ConsumptionDate, '' PayTypeName 
                            from  tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  on m.ConsumptionCode=r.ConsumptionCode 
                            where (PayTypeName='现金' or PayTypeName='银行卡' or PayTypeName='订金')  and ConsumptionType='" + ConsumptionType + @"' and 
                             EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"' 
                            and m.ConsumptionCode not in   
                            (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                            and m.consumptionCode not in  
                             (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-')  
                            and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"' 
                            ) 
                             t1 group by t1.ConsumptionDate order by t1.ConsumptionDate";
            }
            else
            {
                // The all-staff branch returns the shop's cash payment rows (Money, day, code)
                // rather than counts.
                HQL = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and shopcode='{2}'  and
                        ConsumptionCode not in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionInformation where shopcode='{2}') 
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and shopcode='{2}'  and AddDate between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }

        /// <summary>
        /// 产品及零售
        /// </summary>
        public IList GetGoodsAchievement(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, string PayTypeName, bool isBox)
        {
            // Goods and retail achievement ('产品及零售'). PayTypeName is not escaped because it is
            // never pasted in; it only chooses one of two fixed SQL fragments.
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            // Exactly "现金" selects the group of cash, bank card and deposit. Any other value, null
            // included, selects member card only.
            if (PayTypeName == "现金")
            {
                PayTypeName = " (PayTypeName='现金' or PayTypeName='银行卡' or PayTypeName='订金')  ";
                // HQL is used here as the pay-type fragment for the arrears part, where payments
                // carry alias c; it does not hold the query text.
                HQL = @"(c.PayTypeName='现金' or c.PayTypeName='银行卡' or c.PayTypeName='订金')  ";
            }
            else
            {
                PayTypeName = " PayTypeName='会员卡' ";
                HQL = @" c.PayTypeName='会员卡' ";
            }
            // HQL1 holds the final query text.
            string HQL1 = "";
            if (employeeCode != "")
            {
                #region
                // isBox picks the goods set: IsBox=0 goods with arrearagetype '商品', or IsBox=1
                // goods with arrearagetype '套盒' plus a third part for deduction rows.
                if (!isBox)
                {
                    // All filters, including the pay-type fragment, sit in the ON clause of the
                    // inner join, which filters rows the same way a WHERE would. A goods row
                    // counts when ConsumeGoodsCode is an IsBox=0 code or is ''. The arrears part
                    // takes the share of a.TheMoney for '商品' arrears entries that match the
                    // fragment in HQL. Rows: Money, day, code.
                    HQL1 = @"select Money,day(ConsumptionDate) as Day,ConsumptionCode from (

                    select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate, m.PayTypeName,
                     r.price*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter a where a.ConsumptionCode=m.ConsumptionCode and a.PayTypeName<>'免单' and a.PayTypeName<>'代金券' and a.PayTypeName<>'欠款' )))) as Money
                      from  tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  on m.ConsumptionCode=r.ConsumptionCode and 
                     " + PayTypeName + @"
                     and EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"'   and 
                    r.ConsumptionType='商品' and (ConsumeGoodsCode in(select Code from tbGoodsInfo where IsBox=0) or ConsumeGoodsCode='') and
                    m.ConsumptionCode not in   
                    (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                    and m.consumptionCode not in   
                    (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                     and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"' 
                    union 
                    select a.Ticket,a.adddate,a.PayTypeName,a.TheMoney*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter b where b.ConsumptionCode=a.Ticket and b.PayTypeName<>'免单' and b.PayTypeName<>'代金券' and b.PayTypeName<>'欠款' )))) as Money 
                     from 
                     ( select distinct  * from  
                    ( select a.Ticket,a.adddate,a.TheMoney, b.EmployeeCode,c.PayTypeName,c.Money  from tbArrearageInfo a,tbpremiumroyaltydeduction b,tbConsumptionForPayMatter c  
                    where a.Ticket=b.ArrearageTicket and a.Ticket=c.ConsumptionCode and   a.shopcode='" + shopCode + @"' and b.shopcode='" + shopCode + @"' and  c.shopcode='" + shopCode + @"'  and b.typename='业绩补扣'  and b.arrearagetype='商品'
                    and b.EmployeeCode='" + employeeCode + @"'  and  " + HQL + @" and  a.adddate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  AND left(a.Ticket,13) 
                    not in(select left(Ticket,13) from  tbArrearageInfo a  where shopcode='" + shopCode + @"'  and right(Ticket,1)='-' )
                     ) a ) a group by a.Ticket,a.adddate,a.TheMoney,a.Money,a.PayTypeName

                    ) as t1 ";
                }
                else
                {
                    // Box-set form: IsBox=1 goods, '套盒' arrears entries, and a third part. The
                    // third part sums payment money per deduction code, date and pay type for the
                    // employee's '套盒' '业绩补扣' rows in tbPremiumRoyaltyDeduction, linked to payments
                    // through a.code. All three parts emit code, date, pay type and amount before
                    // the outer SELECT reorders them.
                    HQL1 = @"select Money,day(ConsumptionDate) as Day,ConsumptionCode from (

                    select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate,m.PayTypeName,
                     r.price*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter a where a.ConsumptionCode=m.ConsumptionCode and a.PayTypeName<>'免单' and a.PayTypeName<>'代金券' and a.PayTypeName<>'欠款' )))) as Money
                      from  tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  on m.ConsumptionCode=r.ConsumptionCode and 
                     " + PayTypeName + @"
                     and EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"'   and 
                    r.ConsumptionType='商品' and (ConsumeGoodsCode in(select Code from tbGoodsInfo where IsBox=1) or ConsumeGoodsCode='') and
                    m.ConsumptionCode not in   
                    (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                    and m.consumptionCode not in   
                    (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                     and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"' 
                    union 
                    select a.Ticket,a.adddate,a.PayTypeName,a.TheMoney*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter b where b.ConsumptionCode=a.Ticket and b.PayTypeName<>'免单' and b.PayTypeName<>'代金券' and b.PayTypeName<>'欠款' )))) as Money 
                     from 
                     ( select distinct  * from  
                    ( select a.Ticket,a.adddate,a.TheMoney, b.EmployeeCode,c.PayTypeName,c.Money   from tbArrearageInfo a,tbpremiumroyaltydeduction b,tbConsumptionForPayMatter c  
                    where a.Ticket=b.ArrearageTicket and a.Ticket=c.ConsumptionCode and   a.shopcode='" + shopCode + @"' and b.shopcode='" + shopCode + @"' and  c.shopcode='" + shopCode + @"'  and b.typename='业绩补扣'  and b.arrearagetype='套盒'
                    and b.EmployeeCode='" + employeeCode + @"'  and  " + HQL + @" and  a.adddate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  AND left(a.Ticket,13) 
                    not in(select left(Ticket,13) from  tbArrearageInfo a  where shopcode='" + shopCode + @"'  and right(Ticket,1)='-' )
                     ) a ) a group by a.Ticket,a.adddate,a.TheMoney,a.Money,a.PayTypeName

                    union 

                    select a.code,a.adddate,b.PayTypeName,sum(b.money) as Money  
                    from dbo.tbPremiumRoyaltyDeduction a ,tbConsumptionForPayMatter b
                    where  
                    a.code=b.ConsumptionCode and a.shopcode='" + shopCode + @"' and b.shopcode='" + shopCode + @"' 
                    and  a.adddate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'  
                    and a.EmployeeCode='" + employeeCode + @"' and a.typename='业绩补扣' and  a.arrearagetype='套盒' and 
                    " + PayTypeName + @"
                    group by a.code,a.adddate ,b.PayTypeName
                    ) as t1 ";
                }
                #endregion

            }
            else
            {
                // The all-staff branch ignores isBox and the pay type and returns the shop's plain
                // cash payment rows.
                HQL1 = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and shopcode='{2}'  and
                        ConsumptionCode not in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionInformation where shopcode='{2}') 
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and shopcode='{2}'  and AddDate between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL1);
        }

        /// <summary>
        /// Distinct goods tickets per day for the employee and shop; isBox picks IsBox=0 or IsBox=1
        /// goods, and no pay-type filter applies.
        /// </summary>
        public IList GetGoodsCount(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, bool isBox)
        {
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            if (employeeCode != "")
            {
                if (!isBox)
                {
                    // The non-box count also skips royalty rows whose ConsumptionName starts with
                    // the four characters '业绩补扣'. It counts a ticket once per day through the
                    // distinct on code and date text, and '' goods codes count as well. Rows: day,
                    // count, ordered by date.
                    HQL = @"select day(ConsumptionDate) as Day ,count(*) from (

                    select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate
                     
                      from  tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  on m.ConsumptionCode=r.ConsumptionCode 
                     and EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"'   and 
                    r.ConsumptionType='商品' and left(ConsumptionName,4)<>'业绩补扣' and (ConsumeGoodsCode in(select Code from tbGoodsInfo where IsBox=0) or ConsumeGoodsCode='') and
                    m.ConsumptionCode not in   
                    (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                    and m.consumptionCode not in   
                    (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                     and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"' 

                    ) as t1 group by t1.ConsumptionDate order by t1.ConsumptionDate ";
                }
                else
                {
                    // Box count: IsBox=1 goods or '' codes, without the ConsumptionName test.
                    HQL = @"select day(ConsumptionDate) as Day ,count(*) from (

                    select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate
                     
                      from  tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  on m.ConsumptionCode=r.ConsumptionCode 
                     and EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"'   and 
                    r.ConsumptionType='商品'  and (ConsumeGoodsCode in(select Code from tbGoodsInfo where IsBox=1) or ConsumeGoodsCode='') and
                    m.ConsumptionCode not in   
                    (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                    and m.consumptionCode not in   
                    (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                     and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"' 

                    ) as t1 group by t1.ConsumptionDate order by t1.ConsumptionDate ";
                }
            }
            else
            {
                // The all-staff branch returns the shop's cash payment rows (Money, day, code),
                // not counts.
                HQL = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and shopcode='{2}'  and
                        ConsumptionCode not in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionInformation where shopcode='{2}') 
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and shopcode='{2}'  and AddDate between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }

        /// <summary>
        /// Item achievement for one unit series: royalty rows of type '项目' whose ConsumeGoodsCode
        /// belongs to a tbUnitInfo row with the given UnitSeriesCode. PayTypeName chooses the pay
        /// group as in GetGoodsAchievement and is not escaped, since only fixed fragments are
        /// pasted.
        /// </summary>
        public IList GetUnitSeriesAchievement(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, string PayTypeName, string SeriesCode)
        {
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            SeriesCode = EscapeSql(SeriesCode);
            #region
            // "现金" maps to cash, bank card and deposit; any other value maps to member card.
            if (PayTypeName == "现金")
            {
                PayTypeName = " (PayTypeName='现金' or PayTypeName='银行卡' or PayTypeName='订金')  ";
            }
            else
            {
                PayTypeName = " PayTypeName='会员卡' ";
            }
            #endregion
            string HQL = "";
            if (employeeCode != "")
            {
                // Each matching payment's amount is the royalty price times its share of the
                // ticket's paid total, leaving out '免单', '代金券' and '欠款', with the usual trailing
                // '-' and twin exclusions. There is no arrears part here. Rows: Money, day, code.
                HQL = @"select Money,day(ConsumptionDate) as Day,ConsumptionCode from 
                            ( 

                            select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate, m.PayTypeName,
                            r.price*convert(decimal(20,6),(Money/convert(decimal(20,6),(select sum(Money) from tbConsumptionForPayMatter a where a.ConsumptionCode=m.ConsumptionCode and a.PayTypeName<>'免单' and a.PayTypeName<>'代金券' and a.PayTypeName<>'欠款' )))) as Money  
                            from  tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  on m.ConsumptionCode=r.ConsumptionCode where
                             " + PayTypeName + @" and r.ConsumptionType='项目' 
                            and ConsumeGoodsCode in(select code from dbo.tbUnitInfo where UnitSeriesCode='" + SeriesCode + @"')
                             and EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and 
                            r.shopcode='" + shopCode + @"'   and m.ConsumptionCode not in   
                            (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                            and m.consumptionCode not in   
                            (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                             and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"' 


                             ) as t1 ";
            }
            else
            {
                // The all-staff branch ignores the series and the pay type and returns the shop's
                // cash payment rows.
                HQL = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and shopcode='{2}'  and
                        ConsumptionCode not in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionInformation where shopcode='{2}') 
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and shopcode='{2}'  and AddDate between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }

        /// <summary>
        /// Distinct '项目' tickets per day in one unit series for the employee and shop, with no
        /// pay-type filter.
        /// </summary>
        public IList GetUnitSeriesCount(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, string SeriesCode)
        {
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            SeriesCode = EscapeSql(SeriesCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // One row per ticket code and date text, then counted per date. Rows: day, count,
                // ordered by date.
                HQL = @"select day(ConsumptionDate) as Day,count(*) from 
                            ( 

                            select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as  ConsumptionDate
                            from  tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  on m.ConsumptionCode=r.ConsumptionCode where
                            r.ConsumptionType='项目' 
                            and ConsumeGoodsCode in(select code from dbo.tbUnitInfo where UnitSeriesCode='" + SeriesCode + @"')
                             and EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and 
                            r.shopcode='" + shopCode + @"'   and m.ConsumptionCode not in   
                            (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionRoyalty where shopcode='" + shopCode + @"' )  
                            and m.consumptionCode not in   
                            (select ConsumptionCode from tbConsumptionInformation where   subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                             and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"' 


                             ) as t1 group by t1.ConsumptionDate order by t1.ConsumptionDate";
            }
            else
            {
                // The all-staff branch returns the shop's cash payment rows instead of counts.
                HQL = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and shopcode='{2}'  and
                        ConsumptionCode not in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionInformation where shopcode='{2}') 
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and shopcode='{2}'  and AddDate between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }

        //服務統計
        public IList GetServiceAchievementManOrWoman(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, bool Sex)
        {
            // Service achievement by sex ('服務統計'). Sex1 turns the bool into 0 or 1, and that
            // number is written unquoted into the member sex tests.
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            int Sex1 = 0;
            if (!Sex)
            {
                Sex1 = 0;
            }
            else
            {
                Sex1 = 1;
            }

            string HQL = "";
            if (employeeCode != "")
            {
                // Two parts are unioned. The first gives '项目' royalty rows at r.Price for tickets
                // whose member, found through tbConsumptionInformation in the shop, has sex Sex1.
                // The second gives times-card service lines at sm.Price for members of that sex.
                // Both drop codes ending in '-' and codes with a one-character-longer twin. UNION
                // removes duplicates over the five selected columns, so two lines of one ticket
                // with the same price and day become one row, even though the inner distinct kept
                // them apart by ServiceStamp. Rows are ordered by date text.
                HQL = "select money,day(ConsumptionDate) as Day,ConsumptionCode from(	" +
	                            @"select distinct m.ConsumptionCode,convert(varchar(10),m.AddDate,120) as ConsumptionDate,m.PayTypeName
		                            ,r.Price as money,S.Sex
	                            from tbConsumptionForPayMatter m Join tbConsumptionRoyalty r
		                            on m.ConsumptionCode = r.ConsumptionCode
		                            join (
			                            select distinct ConsumptionCode,Sex
			                            from tbConsumptionInformation info join  tbMemberInfo mem 
				                            on mem.MemberNum = info.MemberCode
			                            where mem.shopCode = '" + shopCode + @"' and info.shopCode = '" + shopCode + @"'
		                            )S on s.ConsumptionCode = m.ConsumptionCode and Sex = " + Sex1 + " " +
	                            @"where EmployeeCode = '" + employeeCode + @"' and m.ShopCode = '" + shopCode + @"' and r.ShopCode = '" + shopCode + @"' 
	                            and m.ConsumptionCode not in (
		                            select distinct SubString(ConsumptionCode,0,len(ConsumptionCode)) 
		                            from tbConsumptionRoyalty where ShopCode = '" + shopCode + @"'
	                            )
	                            and m.ConsumptionCode not in(
		                            select distinct ConsumptionCode 
		                            from tbConsumptionInformation
		                            where  ShopCode = '" + shopCode + @"'
		                            and SubString(ConsumptionCode,len(ConsumptionCode),1)='-' 
	                            )
	                            and r.ConsumptionType = '项目'
	                            and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"' 	
                            union
	                            select TicketNum,ConsumptionDate,'' as PayTypeName,Money,Sex from(
		                            select  distinct sm.TicketNum,convert(varchar(10),sm.AddDate,120) as ConsumptionDate
			                            ,sm.Price as Money,mem.Sex,ServiceStamp
		                            from tbMemberTimesCardServiceMatter sm join tbMemberInfo mem 
			                            on sm.MemberNum = mem.MemberNum and mem.Sex = " + Sex1 + @"
		                            where EmployeeNum = '" + employeeCode + @"' and sm.ShopCode = '" + shopCode + @"' and mem.shopCode = '" + shopCode + @"'
		                            and sm.TicketNum not in(
			                            select distinct SubString(TicketNum,0,len(TicketNum))
			                            from tbMemberTimesCardServiceMatter where shopCode = '" + shopCode + @"'
		                            )
		                            and sm.TicketNum not in(
			                            select distinct TicketNum from tbMemberTimesCardServiceMatter 
			                            where shopCode = '" + shopCode + @"'
			                            and SubString(TicketNum,len(TicketNum),1)='-'
		                            )
		                            and sm.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"'
	                            )t
                            )t order by ConsumptionDate asc"; 
            }
            else
            {
                // The all-staff branch returns the shop's cash payment rows whatever the Sex
                // argument.
                HQL = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and shopcode='{2}'  and
                        ConsumptionCode not in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionInformation where shopcode='{2}') 
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and shopcode='{2}'  and AddDate between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
                
            }
            return base.LoadListFroSQL(HQL);
        }

        //產品統計
        public IList GetGoodsAchievementManOrWoman(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, string PayTypeName, bool Sex)
        {
            // Goods achievement by sex ('產品統計') for IsBox=0 goods; Sex1 holds 0 or 1 taken from
            // the bool.
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            int Sex1 = 0;
            if (!Sex)
            {
                Sex1 = 0;
            }
            else
            {
                Sex1 = 1;
            }

            // The fragment begins with " and " because it is appended directly after the first
            // join's ON condition. "现金" selects cash, bank card and deposit; any other value
            // selects member card.
            if (PayTypeName == "现金")
            {
                PayTypeName = " and  (PayTypeName='现金' or PayTypeName='银行卡' or PayTypeName='订金')  ";
            }
            else
            {
                PayTypeName = " and PayTypeName='会员卡' ";
            }
            string HQL = "";
            if (employeeCode != "")
            {
                // All filters on m and r sit in the first join's ON clause. The second join to S
                // keeps only tickets whose member, looked up through tbConsumptionInformation in
                // the shop, has sex Sex1. Unlike GetGoodsAchievement, goods with '' codes do not
                // count here and there is no arrears part. The amount is the royalty price times
                // the payment's share of the ticket total. Rows: Money, day, code, ordered by date
                // text.
                HQL = @"
                         select Money,day(ConsumptionDate) as Day,ConsumptionCode from (
	                        select distinct m.ConsumptionCode,
		                        convert(varchar(10),m.AddDate,120) as  ConsumptionDate,m.PayTypeName,
		                        r.price*convert(decimal(20,6),(Money/convert(decimal(20,6),(
			                        select sum(Money) 
			                        from tbConsumptionForPayMatter a 
			                        where a.ConsumptionCode=m.ConsumptionCode and a.PayTypeName<>'免单' and a.PayTypeName<>'代金券' and a.PayTypeName<>'欠款' )))
		                        ) as Money,s.Sex
	                        from  tbConsumptionForPayMatter as m  Join tbConsumptionRoyalty as r  
		                        on m.ConsumptionCode=r.ConsumptionCode 
	                        " + PayTypeName + @"
	                         and EmployeeCode='" + employeeCode + @"' and m.shopcode='" + shopCode + @"' and r.shopcode='" + shopCode + @"'  
	                        and r.ConsumptionType='商品' 
	                        and (
		                        ConsumeGoodsCode in(
			                        select Code 
			                        from tbGoodsInfo 
			                        where IsBox=0) 		                        
	                        ) 
	                        and m.ConsumptionCode not in (
		                        select subString(ConsumptionCode,0,len(ConsumptionCode))  
		                        from tbConsumptionRoyalty 
		                        where shopcode='" + shopCode + @"' 
	                        )  
	                        and m.consumptionCode not in   
	                        (
		                        select ConsumptionCode 
		                        from tbConsumptionInformation 
		                        where   subString(ConsumptionCode,len(ConsumptionCode),1)='-'
		                        and shopCode = '" + shopCode + @"'
	                        ) 
	                         and m.AddDate between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' and '" + endDate.Date.ToString("yyyy-MM-dd 23:59:59") + @"' 
	                        join (
			                        select distinct ConsumptionCode,Sex
			                        from tbConsumptionInformation info join  tbMemberInfo mem 
				                        on mem.MemberNum = info.MemberCode
			                        where mem.shopCode = '" + shopCode + @"' and info.shopCode = '" + shopCode + @"'
	                        )S on s.ConsumptionCode = m.ConsumptionCode and Sex = " + Sex1 + @"
                        ) as t1 order by ConsumptionDate asc";
            }
            else
            {
                // The all-staff branch returns the shop's cash payment rows, with no sex or
                // pay-type filter.
                HQL = string.Format(@"select Money,day(AddDate) as Day,consumptionCode from 
                        tbConsumptionForPayMatter where PayTypeName='现金' and shopcode='{2}'  and
                        ConsumptionCode not in 
                        (select subString(ConsumptionCode,0,len(ConsumptionCode))  from tbConsumptionInformation where shopcode='{2}') 
                        and consumptionCode not in 
                        (select ConsumptionCode from tbConsumptionInformation where 
                        subString(ConsumptionCode,len(ConsumptionCode),1)='-') 
                        and shopcode='{2}'  and AddDate between '{0}' and '{1}' ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }
        #endregion

        /// <summary>
        /// Per-day count of the employee's royalty tickets in a shop and date range.
        /// </summary>
        public IList GetAllMembersTimesUnit(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            employeeCode = EscapeSql(employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            if (employeeCode != "")
            {
                // Distinct code and AddDate pairs are grouped by the full AddDate value, time
                // included. One ticket recorded at two different times therefore counts in two
                // groups, and several groups can share a day number. Rows: day, count, ordered by
                // AddDate.
                HQL = string.Format(@"select Day(AddDate),  count(*) as UnitCount from
                 ( 
                 select  distinct consumptioncode ,adddate from  tbConsumptionRoyalty 
                 where EmployeeCode='{2}' and shopcode='{3}'  
                  ) as t1  where AddDate between '{0}' and '{1}' Group by AddDate 
                    order by AddDate ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), employeeCode, shopCode);
            }
            else
            {
                // All-staff shop count of distinct qualifying consumption tickets per day, the
                // same query as the all-staff branch of GetAllMembersUnit1's shop overload.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),  count(*) as UnitCount from
            ( 
            select  distinct(tbConsumptionInformation.ConsumptionCode),  convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly
            from tbConsumptionInformation  where ConsumptionType in ('项目','商品','办次卡','办会员卡','充值') and shopcode='{2}' and 
            ConsumptionCode not like '%-' and ConsumptionCode not in 
            (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{2}')
            and ConsumptionCode in  
            (select ConsumptionCode from tbConsumptionInformation where shopcode='{2}' ) 
            ) as t1  where ConsumptionDateOnly between '{0}' and '{1}'
            Group by ConsumptionDateOnly 
            order by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }
        /// <summary>
        /// Per-day counts in one unit series for a month from two sources, '项目' consumption tickets
        /// and times-card service tickets, merged into one list.
        /// </summary>
        public IList GetPersionCountOfSeries(string SeriesCode, int year, int month, string _employeeCode)
        {
            SeriesCode = EscapeSql(SeriesCode);
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // The inner join to live units (DeleteState=0) on ConsumeGoodsCode keeps '项目' rows
                // in the series, and the distinct on code, date text and series counts each ticket
                // once per day. The ticket also needs a royalty row for the employee and passes
                // the usual trailing '-' and twin exclusions. Rows: day, series, count.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),UnitSeriesCode,count(*)  as UnitCount from 
                ( select   distinct(tbConsumptionInformation.ConsumptionCode),  
				convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly,t2.UnitSeriesCode
				  from tbConsumptionInformation inner join  (select * from tbUnitInfo where DeleteState=0) 
				as t2 
					on t2.Code = tbConsumptionInformation.ConsumeGoodsCode
				  where ConsumptionType='项目' and t2.UnitSeriesCode='{2}' and ConsumptionCode not like '%-' 
                and ConsumptionCode not in 
                (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
				from tbConsumptionInformation) 
				and ConsumptionCode in 
				(select ConsumptionCode from  tbConsumptionRoyalty  where EmployeeCode='{3}' )
               ) as t1 where Year(ConsumptionDateOnly)= '{0}' 
                and Month(ConsumptionDateOnly)= '{1}' 
                Group by ConsumptionDateOnly,UnitSeriesCode 
                order by ConsumptionDateOnly,UnitSeriesCode ", year, month, SeriesCode, _employeeCode);
                // Distinct date text, series and ticket number among the employee's service lines,
                // counted per day for the chosen series; several lines of one ticket in that
                // series count once.
                HQL1 = string.Format(@"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from 
                                (
                                 select distinct 
                                 convert(varchar(10),ServiceTime,120) as  ServiceTimeOnly,t2.UnitSeriesCode, tbMemberTimesCardServiceMatter.TicketNum 
                                 from tbMemberTimesCardServiceMatter 
                                 left join (select * from tbUnitInfo where DeleteState=0)  as t2 
                                 on tbMemberTimesCardServiceMatter.UnitCode  = 
                                 t2.Code where TicketNum not like '%-'  
                                 and EmployeeNum='{3}'  and   tbMemberTimesCardServiceMatter.UnitCode != ''   
                                 ) 
                                 as t1 where Year(ServiceTimeOnly)= '{0}' 
                                 and Month(ServiceTimeOnly) = '{1}' 
                                 and UnitSeriesCode ='{2}' and UnitSeriesCode is not null
                                 group by  ServiceTimeOnly,UnitSeriesCode 
                                  order by ServiceTimeOnly,UnitSeriesCode ", year, month, SeriesCode, _employeeCode);
            }
            else
            {
                // All-staff form; the ticket only has to appear somewhere in tbConsumptionRoyalty.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),UnitSeriesCode,count(*)  as UnitCount from 
                ( select   distinct(tbConsumptionInformation.ConsumptionCode),  
				convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly,t2.UnitSeriesCode
				  from tbConsumptionInformation inner join  (select * from tbUnitInfo where DeleteState=0) 
				as t2 
					on t2.Code = tbConsumptionInformation.ConsumeGoodsCode
				  where ConsumptionType='项目' and t2.UnitSeriesCode='{2}' and ConsumptionCode not like '%-' 
                and ConsumptionCode not in 
                (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
				from tbConsumptionInformation) 
				and ConsumptionCode in 
				(select ConsumptionCode from  tbConsumptionRoyalty  )
               ) as t1 where Year(ConsumptionDateOnly)= '{0}' 
                and Month(ConsumptionDateOnly)= '{1}' 
                Group by ConsumptionDateOnly,UnitSeriesCode 
                order by ConsumptionDateOnly,UnitSeriesCode ", year, month, SeriesCode);
                // All-staff service tickets per day in the series.
                HQL1 = string.Format(@"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from 
                                (
                                 select distinct 
                                 convert(varchar(10),ServiceTime,120) as  ServiceTimeOnly,t2.UnitSeriesCode, tbMemberTimesCardServiceMatter.TicketNum 
                                 from tbMemberTimesCardServiceMatter 
                                 left join (select * from tbUnitInfo where DeleteState=0)  as t2 
                                 on tbMemberTimesCardServiceMatter.UnitCode  = 
                                 t2.Code where TicketNum not like '%-'   
                                  and   tbMemberTimesCardServiceMatter.UnitCode != ''   
                                 ) 
                                 as t1 where Year(ServiceTimeOnly)= '{0}' 
                                 and Month(ServiceTimeOnly) = '{1}' 
                                 and UnitSeriesCode ='{2}' and UnitSeriesCode is not null
                                 group by  ServiceTimeOnly,UnitSeriesCode 
                                  order by ServiceTimeOnly,UnitSeriesCode ", year, month, SeriesCode);
            }
            // Consumption counts come first, then service counts; a day can appear once from each.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;
        }


         /// <summary>
         /// Date-range form of GetPersionCountOfSeries with the same two sources.
         /// </summary>
         public IList GetPersionCountOfSeries1(string SeriesCode, DateTime startDate, DateTime endDate, string _employeeCode)
        {
            SeriesCode = EscapeSql(SeriesCode);
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // Employee's series tickets per day in the range; slots {2} series, {3} employee.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),UnitSeriesCode,count(*)  as UnitCount from 
                ( select   distinct(tbConsumptionInformation.ConsumptionCode),  
				convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly,t2.UnitSeriesCode
				  from tbConsumptionInformation inner join  (select * from tbUnitInfo where DeleteState=0) 
				as t2 
					on t2.Code = tbConsumptionInformation.ConsumeGoodsCode
				  where ConsumptionType='项目' and t2.UnitSeriesCode='{2}' and ConsumptionCode not like '%-' 
                and ConsumptionCode not in 
                (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
				from tbConsumptionInformation) 
				and ConsumptionCode in 
				(select ConsumptionCode from  tbConsumptionRoyalty  where EmployeeCode='{3}' )
               ) as t1 where ConsumptionDateOnly between '{0}' and '{1}' 
                Group by ConsumptionDateOnly,UnitSeriesCode 
                order by ConsumptionDateOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode, _employeeCode);
                // Employee's series service tickets per day in the range.
                HQL1 = string.Format(@"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from 
                                (
                                 select distinct 
                                 convert(varchar(10),ServiceTime,120) as  ServiceTimeOnly,t2.UnitSeriesCode, tbMemberTimesCardServiceMatter.TicketNum 
                                 from tbMemberTimesCardServiceMatter 
                                 left join (select * from tbUnitInfo where DeleteState=0)  as t2 
                                 on tbMemberTimesCardServiceMatter.UnitCode  = 
                                 t2.Code where TicketNum not like '%-'  
                                 and EmployeeNum='{3}'  and   tbMemberTimesCardServiceMatter.UnitCode != ''   
                                 ) 
                                 as t1 where ServiceTimeOnly between '{0}'  and  '{1}' 
                                 and UnitSeriesCode ='{2}' and UnitSeriesCode is not null
                                 group by  ServiceTimeOnly,UnitSeriesCode 
                                  order by ServiceTimeOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode, _employeeCode);
            }
            else
            {
                // All-staff series tickets per day in the range.
                HQL = string.Format(@"select Day(ConsumptionDateOnly),UnitSeriesCode,count(*)  as UnitCount from 
                ( select   distinct(tbConsumptionInformation.ConsumptionCode),  
				convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly,t2.UnitSeriesCode
				  from tbConsumptionInformation inner join  (select * from tbUnitInfo where DeleteState=0) 
				as t2 
					on t2.Code = tbConsumptionInformation.ConsumeGoodsCode
				  where ConsumptionType='项目' and t2.UnitSeriesCode='{2}' and ConsumptionCode not like '%-' 
                and ConsumptionCode not in 
                (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
				from tbConsumptionInformation) 
				and ConsumptionCode in 
				(select ConsumptionCode from  tbConsumptionRoyalty  )
               ) as t1 where ConsumptionDateOnly between '{0}' and  '{1}' 
                Group by ConsumptionDateOnly,UnitSeriesCode 
                order by ConsumptionDateOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode);
                // All-staff series service tickets per day in the range.
                HQL1 = string.Format(@"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from 
                                (
                                 select distinct 
                                 convert(varchar(10),ServiceTime,120) as  ServiceTimeOnly,t2.UnitSeriesCode, tbMemberTimesCardServiceMatter.TicketNum 
                                 from tbMemberTimesCardServiceMatter 
                                 left join (select * from tbUnitInfo where DeleteState=0)  as t2 
                                 on tbMemberTimesCardServiceMatter.UnitCode  = 
                                 t2.Code where TicketNum not like '%-'   
                                  and   tbMemberTimesCardServiceMatter.UnitCode != ''   
                                 ) 
                                 as t1 where ServiceTimeOnly between '{0}'  and  '{1}' 
                                 and UnitSeriesCode ='{2}' and UnitSeriesCode is not null
                                 group by  ServiceTimeOnly,UnitSeriesCode 
                                  order by ServiceTimeOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode);
            }
            // The merged list holds consumption rows, then service rows.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;
        }

         /// <summary>
         /// Shop form: the unit lookup, the consumption rows, the twin list, the royalty list and
         /// the service rows are all limited to the shop.
         /// </summary>
         public IList GetPersionCountOfSeries1(string SeriesCode, DateTime startDate, DateTime endDate, string _employeeCode,string shopCode)
         {
             SeriesCode = EscapeSql(SeriesCode);
             _employeeCode = EscapeSql(_employeeCode);
             shopCode = EscapeSql(shopCode);
             string HQL = "";
             string HQL1 = "";
             if (_employeeCode != "")
             {
                 // Slots: {2} series, {3} employee, {4} shop. Employee's series tickets per day in
                 // the shop.
                 HQL = string.Format(@"select Day(ConsumptionDateOnly),UnitSeriesCode,count(*)  as UnitCount from 
                ( select   distinct(tbConsumptionInformation.ConsumptionCode),  
				convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly,t2.UnitSeriesCode
				  from tbConsumptionInformation inner join  (select * from tbUnitInfo where DeleteState=0 and shopcode='{4}') 
				as t2 
					on t2.Code = tbConsumptionInformation.ConsumeGoodsCode
				  where ConsumptionType='项目' and t2.UnitSeriesCode='{2}' and tbConsumptionInformation.shopcode='{4}' 
                and ConsumptionCode not like '%-' 
                and ConsumptionCode not in 
                (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
				from tbConsumptionInformation where shopcode='{4}') 
				and ConsumptionCode in 
				(select ConsumptionCode from  tbConsumptionRoyalty  where EmployeeCode='{3}' and shopcode='{4}' )
               ) as t1 where ConsumptionDateOnly between '{0}' and '{1}' 
                Group by ConsumptionDateOnly,UnitSeriesCode 
                order by ConsumptionDateOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode, _employeeCode, shopCode);
                 // Employee's series service tickets per day in the shop.
                 HQL1 = string.Format(@"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from 
                                (
                                 select distinct 
                                 convert(varchar(10),ServiceTime,120) as  ServiceTimeOnly,t2.UnitSeriesCode, tbMemberTimesCardServiceMatter.TicketNum 
                                 from tbMemberTimesCardServiceMatter 
                                 left join (select * from tbUnitInfo where DeleteState=0 and shopcode='{4}')  as t2 
                                 on tbMemberTimesCardServiceMatter.UnitCode  = 
                                 t2.Code where TicketNum not like '%-'  
                                  and tbMemberTimesCardServiceMatter.shopcode='{4}'  and EmployeeNum='{3}'  and   tbMemberTimesCardServiceMatter.UnitCode != ''   
                                 ) 
                                 as t1 where ServiceTimeOnly between '{0}'  and  '{1}' 
                                 and UnitSeriesCode ='{2}' and UnitSeriesCode is not null
                                 group by  ServiceTimeOnly,UnitSeriesCode 
                                  order by ServiceTimeOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode, _employeeCode,shopCode);
             }
             else
             {
                 // All-staff shop form; {3} is the shop code here.
                 HQL = string.Format(@"select Day(ConsumptionDateOnly),UnitSeriesCode,count(*)  as UnitCount from 
                ( select   distinct(tbConsumptionInformation.ConsumptionCode),  
				convert(varchar(10),ConsumptionDate,120)  as ConsumptionDateOnly,t2.UnitSeriesCode
				  from tbConsumptionInformation inner join  (select * from tbUnitInfo where DeleteState=0 and shopcode='{3}') 
				as t2 
					on t2.Code = tbConsumptionInformation.ConsumeGoodsCode
				  where ConsumptionType='项目' and t2.UnitSeriesCode='{2}' and tbConsumptionInformation.shopcode='{3}'  and ConsumptionCode not like '%-' 
                and ConsumptionCode not in 
                (select substring(ConsumptionCode,1 ,len(ConsumptionCode) -1) 
				from tbConsumptionInformation where shopcode='{3}') 
				and ConsumptionCode in 
				(select ConsumptionCode from  tbConsumptionRoyalty where shopcode='{3}'  )
               ) as t1 where ConsumptionDateOnly between '{0}' and  '{1}' 
                Group by ConsumptionDateOnly,UnitSeriesCode 
                order by ConsumptionDateOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode, shopCode);
                 // All-staff series service tickets per day in the shop.
                 HQL1 = string.Format(@"select Day(ServiceTimeOnly),UnitSeriesCode,count(*)  as ServiceCount from 
                                (
                                 select distinct 
                                 convert(varchar(10),ServiceTime,120) as  ServiceTimeOnly,t2.UnitSeriesCode, tbMemberTimesCardServiceMatter.TicketNum 
                                 from tbMemberTimesCardServiceMatter 
                                 left join (select * from tbUnitInfo where DeleteState=0 and shopcode='{3}')  as t2 
                                 on tbMemberTimesCardServiceMatter.UnitCode  = 
                                 t2.Code where TicketNum not like '%-' and tbMemberTimesCardServiceMatter.shopcode='{3}'   
                                  and   tbMemberTimesCardServiceMatter.UnitCode != ''   
                                 ) 
                                 as t1 where ServiceTimeOnly between '{0}'  and  '{1}' 
                                 and UnitSeriesCode ='{2}' and UnitSeriesCode is not null
                                 group by  ServiceTimeOnly,UnitSeriesCode 
                                  order by ServiceTimeOnly,UnitSeriesCode ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode, shopCode);
             }
             // Consumption counts first, then service counts.
             IList list = base.LoadListFroSQL(HQL);
             IList list1 = base.LoadListFroSQL(HQL1);
             IList iNewList = new List<object>();
             foreach (object[] w in list)
             {
                 iNewList.Add(w);
             }
             foreach (object[] w in list1)
             {
                 iNewList.Add(w);
             }
             return iNewList;
         }
        /// <summary>
        /// Amounts in one unit series for a month: royalty Price rows from '项目' tickets and
        /// times-card service Price rows, merged. Rows are per line, not summed.
        /// </summary>
        public IList GetAchievementOfSeries(string SeriesCode, int year, int month, string _employeeCode)
        {
            SeriesCode = EscapeSql(SeriesCode);
            _employeeCode = EscapeSql(_employeeCode);
             string HQL = "";
            string HQL1 = "";
            if (_employeeCode != "")
            {
                // Format arguments are year, month, employee, series, so {2} is the employee and
                // {3} the series. Royalty rows join tbUnitInfo on ConsumeGoodsCode. The ticket has
                // to be a '项目' row in tbConsumptionInformation dated in the month and pass the
                // usual exclusions, but the returned day comes from the royalty's AddDate. Rows:
                // day, price.
                HQL = string.Format(@"select Day(tbConsumptionRoyalty.AddDate),  tbConsumptionRoyalty.Price 
from tbConsumptionRoyalty 
 Join tbUnitInfo on  tbUnitInfo.Code=tbConsumptionRoyalty.ConsumeGoodsCode
where tbUnitInfo.UnitSeriesCode='{3}' and 
EmployeeCode='{2}' and ConsumptionCode in 
( select ConsumptionCode from  tbConsumptionInformation as con where 
ConsumptionType='项目' and ConsumptionCode not like '%-' 
and ConsumptionCode not in 
 (select substring(ConsumptionCode,1
,len(ConsumptionCode) -1) from  tbConsumptionInformation )
and ConsumptionCode in (select ConsumptionCode from  tbConsumptionRoyalty )
and Year(ConsumptionDate)= '{0}'
and Month(ConsumptionDate)= '{1}')", year, month, _employeeCode, SeriesCode);
                // Service lines joined to tbUnitInfo on UnitCode for the series and employee in
                // the month, skipping tickets ending in '-'; each line gives day and Price.
                HQL1 = string.Format(@"select Day(ServiceTime),tbMemberTimesCardServiceMatter.Price
from tbMemberTimesCardServiceMatter 
 Join tbUnitInfo
 on  tbUnitInfo.Code = tbMemberTimesCardServiceMatter.UnitCode
where tbUnitInfo.UnitSeriesCode='{3}' 
and EmployeeNum='{2}'
and TicketNum not like '%-'
 and Year(ServiceTime)= '{0}'
and Month(ServiceTime)= '{1}'",year,month,_employeeCode,SeriesCode);
            }
            else
            {
                // All-staff form; here {2} is the series.
                HQL = string.Format(@"select Day(tbConsumptionRoyalty.AddDate),  tbConsumptionRoyalty.Price 
from tbConsumptionRoyalty 
Join tbUnitInfo on  tbUnitInfo.Code=tbConsumptionRoyalty.ConsumeGoodsCode
where tbUnitInfo.UnitSeriesCode='{2}' and 
 ConsumptionCode in 
( select ConsumptionCode from  tbConsumptionInformation as con where 
ConsumptionType='项目' and ConsumptionCode not like '%-' 
and ConsumptionCode not in 
 (select substring(ConsumptionCode,1
,len(ConsumptionCode) -1) from  tbConsumptionInformation )
and ConsumptionCode in (select ConsumptionCode from  tbConsumptionRoyalty )
and Year(ConsumptionDate)= '{0}'
and Month(ConsumptionDate)= '{1}')", year, month, SeriesCode);
                // All-staff service lines in the series for the month, day and Price per line.
                HQL1 = string.Format(@"select Day(ServiceTime),tbMemberTimesCardServiceMatter.Price
from tbMemberTimesCardServiceMatter 
 Join tbUnitInfo
 on  tbUnitInfo.Code = tbMemberTimesCardServiceMatter.UnitCode
where tbUnitInfo.UnitSeriesCode='{2}' 
and TicketNum not like '%-'
 and Year(ServiceTime)= '{0}'
and Month(ServiceTime)= '{1}'", year, month, SeriesCode);
            }
            // Royalty price rows first, then service price rows.
            IList list = base.LoadListFroSQL(HQL);
            IList list1 = base.LoadListFroSQL(HQL1);
            IList iNewList = new List<object>();
            foreach (object[] w in list)
            {
                iNewList.Add(w);
            }
            foreach (object[] w in list1)
            {
                iNewList.Add(w);
            }
            return iNewList;
        }


         /// <summary>
         /// Date-range form of GetAchievementOfSeries; its second query reads royalty rows rather
         /// than service lines.
         /// </summary>
         public IList GetAchievementOfSeries1(string SeriesCode, DateTime startDate, DateTime endDate, string _employeeCode)
         {
             SeriesCode = EscapeSql(SeriesCode);
             _employeeCode = EscapeSql(_employeeCode);
             string HQL = "";
             string HQL1 = "";
             if (_employeeCode != "")
             {
                 // Employee royalty rows in the series whose '项目' ticket is dated in the range;
                 // rows are day and Price.
                 HQL = string.Format(@"select Day(tbConsumptionRoyalty.AddDate),  tbConsumptionRoyalty.Price 
from tbConsumptionRoyalty 
 Join tbUnitInfo on  tbUnitInfo.Code=tbConsumptionRoyalty.ConsumeGoodsCode
where tbUnitInfo.UnitSeriesCode='{3}' and 
EmployeeCode='{2}' and ConsumptionCode in 
( select ConsumptionCode from  tbConsumptionInformation as con where 
ConsumptionType='项目' and ConsumptionCode not like '%-' 
and ConsumptionCode not in 
 (select substring(ConsumptionCode,1
,len(ConsumptionCode) -1) from  tbConsumptionInformation )
and ConsumptionCode in (select ConsumptionCode from  tbConsumptionRoyalty )
and ConsumptionDate between  '{0}' and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, SeriesCode);
                 // The second query reads tbConsumptionRoyalty: royalty rows in the series with
                 // type '项目' or '次卡服务', AddDate in the range and code not ending in '-', returning
                 // day and Price.
                 HQL1 = string.Format(@"select Day(royalty.AddDate),royalty.Price 
from tbConsumptionRoyalty as royalty 
  Join tbUnitInfo as info 
 on  royalty.ConsumeGoodsCode=info.Code  
where info.UnitSeriesCode='{3}' and EmployeeCode='{2}' 
 and royalty.ConsumptionCode not like '%-'  
 and royalty.AddDate between '{0}' 
 and  '{1}' 
 and ConsumptionType in ('项目','次卡服务')
 select * from tbUnitInfo", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, SeriesCode);
             }
             else
             {
                 // All-staff royalty rows in the series whose '项目' ticket is dated in the range.
                 HQL = string.Format(@"select Day(tbConsumptionRoyalty.AddDate),  tbConsumptionRoyalty.Price 
from tbConsumptionRoyalty 
Join tbUnitInfo on  tbUnitInfo.Code=tbConsumptionRoyalty.ConsumeGoodsCode
where tbUnitInfo.UnitSeriesCode='{2}' and 
 ConsumptionCode in 
( select ConsumptionCode from  tbConsumptionInformation as con where 
ConsumptionType='项目' and ConsumptionCode not like '%-' 
and ConsumptionCode not in 
 (select substring(ConsumptionCode,1
,len(ConsumptionCode) -1) from  tbConsumptionInformation )
and ConsumptionCode in (select ConsumptionCode from  tbConsumptionRoyalty )
and ConsumptionDate between '{0}' and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode);
                 // All-staff royalty rows of type '项目' or '次卡服务' in the series by AddDate.
                 HQL1 = string.Format(@"select Day(royalty.AddDate),royalty.Price
from tbConsumptionRoyalty as royalty  
 Join tbUnitInfo as info 
 on  royalty.ConsumeGoodsCode=info.Code  
where info.UnitSeriesCode='{2}' 
 and royalty.ConsumptionCode not like '%-'   
 and royalty.AddDate between '{0}' 
 and  '{1}' 
 and ConsumptionType in ('项目','次卡服务')
 select * from tbUnitInfo", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode);
             }
             // Both lists are copied into one, first query first.
             IList list = base.LoadListFroSQL(HQL);
             IList list1 = base.LoadListFroSQL(HQL1);
             IList iNewList = new List<object>();
             foreach (object[] w in list)
             {
                 iNewList.Add(w);
             }
             foreach (object[] w in list1)
             {
                 iNewList.Add(w);
             }
             return iNewList;
         }
         /// <summary>
         /// Shop form: royalty, unit and consumption rows are all limited to the shop.
         /// </summary>
         public IList GetAchievementOfSeries1(string SeriesCode, DateTime startDate, DateTime endDate, string _employeeCode, string shopCode)
         {
             SeriesCode = EscapeSql(SeriesCode);
             _employeeCode = EscapeSql(_employeeCode);
             shopCode = EscapeSql(shopCode);
             string HQL = "";
             string HQL1 = "";
             if (_employeeCode != "")
             {
                 // Slots: {2} employee, {3} series, {4} shop. Employee royalty rows in the series
                 // and shop.
                 HQL = string.Format(@"select Day(tbConsumptionRoyalty.AddDate),  tbConsumptionRoyalty.Price 
from tbConsumptionRoyalty 
 Join tbUnitInfo on  tbUnitInfo.Code=tbConsumptionRoyalty.ConsumeGoodsCode
where tbUnitInfo.UnitSeriesCode='{3}' and tbConsumptionRoyalty.shopcode='{4}' and tbUnitInfo.shopcode='{4}' and 
EmployeeCode='{2}' and ConsumptionCode in 
( select ConsumptionCode from  tbConsumptionInformation as con where 
ConsumptionType='项目' and con.shopcode='{4}' and ConsumptionCode not like '%-' 
and ConsumptionCode not in 
 (select substring(ConsumptionCode,1
,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{4}' )
and ConsumptionCode in (select ConsumptionCode from  tbConsumptionRoyalty where shopcode='{4}' )
and ConsumptionDate between  '{0}' and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, SeriesCode, shopCode);
                 // Employee royalty rows of type '项目' or '次卡服务' in the series and shop by AddDate.
                 HQL1 = string.Format(@"select Day(royalty.AddDate),royalty.Price 
from tbConsumptionRoyalty as royalty  
 Join tbUnitInfo as info 
 on  royalty.ConsumeGoodsCode=info.Code  
where info.UnitSeriesCode='{3}' and EmployeeCode='{2}' and royalty.shopcode='{4}' and 
 info.shopcode='{4}'  and royalty.ConsumptionCode not like '%-'  
 and royalty.AddDate between '{0}' 
 and  '{1}' 
 and ConsumptionType in ('项目','次卡服务')
 select * from tbUnitInfo where shopcode='{4}'", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, SeriesCode,shopCode);
             }
             else
             {
                 // All-staff shop form; {2} is the series and {3} the shop.
                 HQL = string.Format(@"select Day(tbConsumptionRoyalty.AddDate),  tbConsumptionRoyalty.Price 
from tbConsumptionRoyalty 
Join tbUnitInfo on  tbUnitInfo.Code=tbConsumptionRoyalty.ConsumeGoodsCode
where tbUnitInfo.UnitSeriesCode='{2}' and tbConsumptionRoyalty.shopcode='{3}' and tbUnitInfo.shopcode='{3}' and 
 ConsumptionCode in 
( select ConsumptionCode from  tbConsumptionInformation as con where 
ConsumptionType='项目' and con.shopcode='{3}'  and ConsumptionCode not like '%-' 
and ConsumptionCode not in 
 (select substring(ConsumptionCode,1
,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{3}')
and ConsumptionCode in (select ConsumptionCode from  tbConsumptionRoyalty where shopcode='{3}' )
and ConsumptionDate between '{0}' and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode, shopCode);
                 // All-staff shop royalty rows of type '项目' or '次卡服务' in the series.
                 HQL1 = string.Format(@"select Day(royalty.AddDate),royalty.Price
from tbConsumptionRoyalty as royalty  
 Join tbUnitInfo as info 
 on  royalty.ConsumeGoodsCode=info.Code  
where info.UnitSeriesCode='{2}' and royalty.shopcode='{3}' and info.shopcode='{3}' 
 and royalty.ConsumptionCode not like '%-'   
 and royalty.AddDate between '{0}' 
 and  '{1}' 
 and ConsumptionType in ('项目','次卡服务')
 select * from tbUnitInfo where shopcode='{3}'", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), SeriesCode, shopCode);
             }
             // First query's rows first, then the second's.
             IList list = base.LoadListFroSQL(HQL);
             IList list1 = base.LoadListFroSQL(HQL1);
             IList iNewList = new List<object>();
             foreach (object[] w in list)
             {
                 iNewList.Add(w);
             }
             foreach (object[] w in list1)
             {
                 iNewList.Add(w);
             }
             return iNewList;
         }
        /// <summary>
        /// Card sales per day for a month: opening member cards ('办会员卡') and times cards ('办次卡').
        /// </summary>
        public IList GetSalesOfCard(int year, int month, string _employeeCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Sums the employee's royalty Price per day of the royalty AddDate, for tickets of
                // those types dated in the month with the usual exclusions. The month test reads
                // ConsumptionDate while the grouping reads AddDate. Rows: day, total, ordered by
                // day.
                HQL = string.Format(@"select Day(AddDate) as day1,sum(Price) as price from tbConsumptionRoyalty where 
                 EmployeeCode='{2}' and 
                 ConsumptionCode in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType in ('办会员卡','办次卡')
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 

                 and Year(ConsumptionDate)= '{0}'
                 and Month(ConsumptionDate)= '{1}')
                 group by day(adddate) order by day(adddate)", year, month, _employeeCode);
            }
            else
            {
                // The all-staff form sums Sales of the qualifying consumption rows per day of
                // AddDate. Year and month are passed as strings, which produces the same text as
                // passing the numbers.
                HQL = string.Format(@"select day(AddDate) as day1,sum(sales) as price from  tbConsumptionInformation as con   where 
                ConsumptionType in ('办会员卡','办次卡') and  
                ConsumptionCode not like '%-'  
                and ConsumptionCode not in  
                 (select substring(ConsumptionCode,1 
                   ,len(ConsumptionCode) -1)  
                 from  tbConsumptionInformation)
                and   Year(ConsumptionDate)= '{0}' 
                and Month(ConsumptionDate)= '{1}'  
                group by day(AddDate)  
                order by day(AddDate) ", year.ToString(), month.ToString());
            }
            return base.LoadListFroSQL(HQL);
        }


         /// <summary>
         /// Date-range form of GetSalesOfCard.
         /// </summary>
         public IList GetSalesOfCard1(DateTime startDate, DateTime endDate, string _employeeCode)
         {
             _employeeCode = EscapeSql(_employeeCode);
             string HQL = "";
             if (_employeeCode != "")
             {
                 // Employee royalty Price summed per AddDate day for card tickets dated in the
                 // range.
                 HQL = string.Format(@"select Day(AddDate) as day1,sum(Price) as price from tbConsumptionRoyalty where 
                 EmployeeCode='{2}' and 
                 ConsumptionCode in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType in ('办会员卡','办次卡')
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 

                 and ConsumptionDate between '{0}' and  '{1}')
                 group by day(adddate) order by day(adddate)", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);
             }
             else
             {
                 // All-staff Sales summed per AddDate day for card tickets in the range.
                 HQL = string.Format(@"select day(AddDate) as day1,sum(sales) as price from  tbConsumptionInformation as con   where 
                ConsumptionType in ('办会员卡','办次卡') and  
                ConsumptionCode not like '%-'  
                and ConsumptionCode not in  
                 (select substring(ConsumptionCode,1 
                   ,len(ConsumptionCode) -1)  
                 from  tbConsumptionInformation)
                and   ConsumptionDate between  '{0}' and  '{1}'  
                group by day(AddDate)  
                order by day(AddDate) ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
             }
             return base.LoadListFroSQL(HQL);
         }

         /// <summary>
         /// Shop form: royalty rows, consumption rows and the twin list are limited to the shop.
         /// </summary>
         public IList GetSalesOfCard1(DateTime startDate, DateTime endDate, string _employeeCode,string shopCode)
         {
             _employeeCode = EscapeSql(_employeeCode);
             shopCode = EscapeSql(shopCode);
             string HQL = "";
             if (_employeeCode != "")
             {
                 // Slots: {2} employee, {3} shop. Daily royalty Price totals for the employee's
                 // card tickets.
                 HQL = string.Format(@"select Day(AddDate) as day1,sum(Price) as price from tbConsumptionRoyalty where 
                 EmployeeCode='{2}' and shopcode='{3}' and 
                 ConsumptionCode in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where shopcode='{3}' and
                 ConsumptionType in ('办会员卡','办次卡')
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{3}') 

                 and ConsumptionDate between '{0}' and  '{1}')
                 group by day(adddate) order by day(adddate)", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, shopCode);
             }
             else
             {
                 // All-staff shop Sales totals per day; {2} is the shop code.
                 HQL = string.Format(@"select day(AddDate) as day1,sum(sales) as price from  tbConsumptionInformation as con   where shopcode='{2}' and
                ConsumptionType in ('办会员卡','办次卡') and  
                ConsumptionCode not like '%-'  
                and ConsumptionCode not in  
                 (select substring(ConsumptionCode,1 
                   ,len(ConsumptionCode) -1)  
                 from  tbConsumptionInformation where shopcode='{2}')
                and    ConsumptionDate between '{0}' and  '{1}'  
                group by day(AddDate)  
                order by day(AddDate) ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
             }
             return base.LoadListFroSQL(HQL);
         }
        /// <summary>
        /// 开卡客户数统计
        /// </summary>
        public IList GetOpenCardMemberCount(int year, int Month, string _employeeCode)
        {
            // New-card customers per day ('开卡客户数统计') for a month.
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // The subquery keeps distinct member, date text and ticket code for card-opening
                // tickets. Joining the employee's royalty rows then gives one row per matching
                // royalty row, so the count is of joined rows per date. Rows: day, count.
                HQL = string.Format(@"select day(cDate) as day1,Count(*) as 人数 
                     from 
                    (select distinct MemberCode, 
                 convert(varchar(10),ConsumptionDate,120) as cDate,ConsumptionCode 
                 from tbConsumptionInformation as con 
                 where ConsumptionType in ('办会员卡','办次卡') 
                 and ConsumptionCode not like '%-'
                 and ConsumptionCode not in 
                  (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) 
                 from  tbConsumptionInformation)  
                  and Year(ConsumptionDate)= '{0}' 
                 and Month(ConsumptionDate)= '{1}') as t1
                 Join tbConsumptionRoyalty as tr 
                 on t1.ConsumptionCode =tr.ConsumptionCode 
                 where EmployeeCode='{2}'
                 Group by cDate", year, Month, _employeeCode);
            }
            else
            {
                // The all-staff form leaves the ticket code out of the distinct, so each member
                // counts once per day however many cards were opened; one member opening two cards
                // on a day counts 1.
                HQL = string.Format(@"select day(cDate) as day1,Count(*) as 人数 
                     from 
                    (select distinct MemberCode, 
                 convert(varchar(10),ConsumptionDate,120) as cDate 
                 from tbConsumptionInformation as con 
                 where ConsumptionType in ('办会员卡','办次卡') 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1 
                 ,len(ConsumptionCode) -1) 
                 from  tbConsumptionInformation)  
                  and Year(ConsumptionDate)= '{0}' 
                 and Month(ConsumptionDate)= '{1}') as t1
                 Group by cDate", year, Month, _employeeCode);
            }
            return base.LoadListFroSQL(HQL);
        }
       

         /// <summary>
         /// Date-range form of GetOpenCardMemberCount.
         /// </summary>
         public IList GetOpenCardMemberCount1(DateTime startDate, DateTime endDate, string _employeeCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Employee form over the range, counting joined royalty rows per date.
                HQL = string.Format(@"select day(cDate) as day1,Count(*) as 人数 
                     from 
                    (select distinct MemberCode, 
                 convert(varchar(10),ConsumptionDate,120) as cDate,ConsumptionCode 
                 from tbConsumptionInformation as con 
                 where ConsumptionType in ('办会员卡','办次卡') 
                 and ConsumptionCode not like '%-'
                 and ConsumptionCode not in 
                  (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) 
                 from  tbConsumptionInformation)  
                  and ConsumptionDate between '{0}' and  '{1}') as t1
                 Join tbConsumptionRoyalty as tr 
                 on t1.ConsumptionCode =tr.ConsumptionCode 
                 where EmployeeCode='{2}'
                 Group by cDate", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);
            }
            else
            {
                // All-staff form over the range, counting distinct members per date.
                HQL = string.Format(@"select day(cDate) as day1,Count(*) as 人数 
                     from 
                    (select distinct MemberCode, 
                 convert(varchar(10),ConsumptionDate,120) as cDate 
                 from tbConsumptionInformation as con 
                 where ConsumptionType in ('办会员卡','办次卡') 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1 
                 ,len(ConsumptionCode) -1) 
                 from  tbConsumptionInformation)  
                  and ConsumptionDate between '{0}' and  '{1}') as t1
                 Group by cDate", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);
            }
            return base.LoadListFroSQL(HQL);
        }

         /// <summary>
         /// Shop form: consumption rows, the twin list and the royalty rows are limited to the
         /// shop.
         /// </summary>
         public IList GetOpenCardMemberCount1(DateTime startDate, DateTime endDate, string _employeeCode,string shopCode)
         {
             _employeeCode = EscapeSql(_employeeCode);
             shopCode = EscapeSql(shopCode);
             string HQL = "";
             if (_employeeCode != "")
             {
                 // Slots: {2} employee, {3} shop; counts joined royalty rows per date.
                 HQL = string.Format(@"select day(cDate) as day1,Count(*) as 人数 
                     from 
                    (select distinct MemberCode, 
                 convert(varchar(10),ConsumptionDate,120) as cDate,ConsumptionCode 
                 from tbConsumptionInformation as con 
                 where con.shopcode='{3}' and  ConsumptionType in ('办会员卡','办次卡') 
                 and ConsumptionCode not like '%-'
                 and ConsumptionCode not in 
                  (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) 
                 from  tbConsumptionInformation where shopcode='{3}')  
                  and ConsumptionDate between '{0}' and  '{1}') as t1
                 Join tbConsumptionRoyalty as tr 
                 on t1.ConsumptionCode =tr.ConsumptionCode 
                 where EmployeeCode='{2}'
                 and tr.shopcode='{3}'
                 Group by cDate", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, shopCode);
             }
             else
             {
                 // All-staff shop form; the shop sits in slot {3} because the employee code still
                 // fills slot {2}.
                 HQL = string.Format(@"select day(cDate) as day1,Count(*) as 人数 
                     from 
                    (select distinct MemberCode, 
                 convert(varchar(10),ConsumptionDate,120) as cDate 
                 from tbConsumptionInformation as con 
                 where con.shopcode='{3}' and  ConsumptionType in ('办会员卡','办次卡') 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1 
                 ,len(ConsumptionCode) -1) 
                 from  tbConsumptionInformation where shopcode='{3}')  
                  and ConsumptionDate between '{0}' and  '{1}') as t1
                 Group by cDate", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, shopCode);
             }
             return base.LoadListFroSQL(HQL);
         }
        /// <summary>
        /// 原卡客户数统计
        /// </summary>
        public IList GetCountOfCard(int year, int month, string _employeeCode)
        {
            // Card quantity lines ('原卡客户数统计') for a month; each row is day and Number, not summed.
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Joins consumption rows to the employee's royalty rows, so a line appears once
                // per matching royalty row. The ticket has to be a card-opening ticket in the
                // month and pass the usual exclusions.
                HQL = string.Format(@"select Day(ConsumptionDate),Number 
                 from tbConsumptionInformation 
                 join tbConsumptionRoyalty on 
                  tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode

                 where  tbConsumptionRoyalty.EmployeeCode='{2}' and 
                 tbConsumptionInformation.ConsumptionCode  in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType in ('办会员卡','办次卡')
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 
                 and ConsumptionCode in 
                (select ConsumptionCode from  tbConsumptionRoyalty ) 
                 and Year(ConsumptionDate)= '{0}'
                 and Month(ConsumptionDate)= '{1}')", year, month, _employeeCode);
            }
            else
            {
                // All-staff rows: day of AddDate and Number for each qualifying card-opening line;
                // the month test reads ConsumptionDate.
                HQL = string.Format(@"select day(addDate) as day1,Number from  tbConsumptionInformation as con   where 
                ConsumptionType in ('办会员卡','办次卡') and  
                ConsumptionCode not like '%-'  
                and ConsumptionCode not in  
                 (select substring(ConsumptionCode,1 
                   ,len(ConsumptionCode) -1)  
                 from  tbConsumptionInformation)  
                and   year(ConsumptionDate)='{0}' and  month(consumptiondate) = '{1}' ", year, month, _employeeCode);
            }
            return base.LoadListFroSQL(HQL);
        }

        /// <summary>
        /// Date-range form of GetCountOfCard.
        /// </summary>
        public IList GetCountOfCard1(DateTime startDate, DateTime endDate, string _employeeCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Employee card lines in the range, one row per matching royalty row.
                HQL = string.Format(@"select Day(ConsumptionDate),Number 
                 from tbConsumptionInformation 
                 join tbConsumptionRoyalty on 
                  tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode

                 where  tbConsumptionRoyalty.EmployeeCode='{2}' and 
                 tbConsumptionInformation.ConsumptionCode  in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType in ('办会员卡','办次卡')
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 
                 and ConsumptionCode in 
                (select ConsumptionCode from  tbConsumptionRoyalty ) 
                 and ConsumptionDate between  '{0}' and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);
            }
            else
            {
                // All-staff card lines in the range, day of AddDate and Number.
                HQL = string.Format(@"select day(addDate) as day1,Number from  tbConsumptionInformation as con   where 
                ConsumptionType in ('办会员卡','办次卡') and  
                ConsumptionCode not like '%-'  
                and ConsumptionCode not in  
                 (select substring(ConsumptionCode,1 
                   ,len(ConsumptionCode) -1)  
                 from  tbConsumptionInformation)  
                and ConsumptionDate between  '{0}' and  '{1}'", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
            }
            return base.LoadListFroSQL(HQL);
        }

         /// <summary>
         /// Shop form with shop tests on every table read.
         /// </summary>
         public IList GetCountOfCard1(DateTime startDate, DateTime endDate, string _employeeCode,string shopCode)
         {
             _employeeCode = EscapeSql(_employeeCode);
             shopCode = EscapeSql(shopCode);
             string HQL = "";
             if (_employeeCode != "")
             {
                 // Slots: {2} employee, {3} shop.
                 HQL = string.Format(@"select Day(ConsumptionDate),Number 
                 from tbConsumptionInformation 
                 join tbConsumptionRoyalty on 
                  tbConsumptionRoyalty.ConsumptionCode=tbConsumptionInformation.ConsumptionCode

                 where  tbConsumptionRoyalty.EmployeeCode='{2}' and tbConsumptionInformation.shopcode='{3}' and tbConsumptionRoyalty.shopcode='{3}' and
                 tbConsumptionInformation.ConsumptionCode  in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where shopcode='{3}' and
                 ConsumptionType in ('办会员卡','办次卡')
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{3}') 
                 and ConsumptionCode in 
                (select ConsumptionCode from  tbConsumptionRoyalty where shopcode='{3}' ) 
                 and ConsumptionDate between '{0}' and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, shopCode);
             }
             else
             {
                 // All-staff shop card lines; {2} is the shop code.
                 HQL = string.Format(@"select day(addDate) as day1,Number from  tbConsumptionInformation as con   where shopcode='{2}' and  ConsumptionType in ('办会员卡','办次卡') and  
                ConsumptionCode not like '%-'  
                and ConsumptionCode not in  
                 (select substring(ConsumptionCode,1 
                   ,len(ConsumptionCode) -1)  
                 from  tbConsumptionInformation where shopcode='{2}')  
                and ConsumptionDate between  '{0}' and  '{1}'", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
             }
             return base.LoadListFroSQL(HQL);
         }

        /// <summary>
        /// Goods sales lines for a month: royalty Price for the employee, or consumption Sales for
        /// all staff, one row per line.
        /// </summary>
        public IList GetSelesOfGoods(int year, int month, string _employeeCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Royalty rows of the employee on '商品' tickets dated in the month with the usual
                // exclusions; the day comes from the royalty's AddDate.
                HQL = string.Format(@" select Day(AddDate),Price  from tbConsumptionRoyalty where 
                EmployeeCode='{2}' and 
                 ConsumptionCode in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType='商品' 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 
                 and ConsumptionCode in 
                (select ConsumptionCode from  tbConsumptionRoyalty ) 
                 and Year(ConsumptionDate)= '{0}'
                 and Month(ConsumptionDate)= '{1}')", year, month, _employeeCode);
            }
            else
            {
                // Consumption rows belonging to qualifying '商品' tickets in the month, with day of
                // AddDate and Sales.
                HQL = string.Format(@" select Day(AddDate),Sales  from tbConsumptionInformation where   ConsumptionCode in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType='商品' 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 
                 and ConsumptionCode in 
                (select ConsumptionCode from  tbConsumptionInformation ) 
                 and Year(ConsumptionDate)= '{0}'
                 and Month(ConsumptionDate)= '{1}')", year, month);
            }
            return base.LoadListFroSQL(HQL);
        }

        /// <summary>
        /// Date-range form of GetSelesOfGoods.
        /// </summary>
        public IList GetSelesOfGoods1(DateTime startDate, DateTime endDate, string _employeeCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Employee royalty Price rows on goods tickets dated in the range.
                HQL = string.Format(@" select Day(AddDate),Price  from tbConsumptionRoyalty where 
                EmployeeCode='{2}' and 
                 ConsumptionCode in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType='商品' 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 
                 and ConsumptionCode in 
                (select ConsumptionCode from  tbConsumptionRoyalty ) 
                 and ConsumptionDate between '{0}'
                 and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);
            }
            else
            {
                // All-staff Sales rows on goods tickets dated in the range.
                HQL = string.Format(@" select Day(AddDate),Sales  from tbConsumptionInformation where   ConsumptionCode in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType='商品' 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 
                 and ConsumptionCode in 
                (select ConsumptionCode from  tbConsumptionInformation ) 
                 and ConsumptionDate between '{0}'
                 and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
            }
            return base.LoadListFroSQL(HQL);
        }


         /// <summary>
         /// Shop form with shop tests on royalty and consumption rows.
         /// </summary>
         public IList GetSelesOfGoods1(DateTime startDate, DateTime endDate, string _employeeCode,string shopCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Slots: {2} employee, {3} shop.
                HQL = string.Format(@" select Day(AddDate),Price  from tbConsumptionRoyalty where 
                EmployeeCode='{2}' and shopcode='{3}'  and
                 ConsumptionCode in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where con.shopcode='{3}' and
                 ConsumptionType='商品' 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{3}') 
                 and ConsumptionCode in 
                (select ConsumptionCode from  tbConsumptionRoyalty where shopcode='{3}' ) 
                 and ConsumptionDate between '{0}'
                 and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, shopCode);
            }
            else
            {
                // All-staff shop Sales rows; {2} is the shop code.
                HQL = string.Format(@" select Day(AddDate),Sales  from tbConsumptionInformation where  shopcode='{2}' and ConsumptionCode in 
                (
                 select ConsumptionCode from  tbConsumptionInformation as con where con.shopcode='{2}' and
                 ConsumptionType='商品' 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{2}') 
                 and ConsumptionCode in 
                (select ConsumptionCode from  tbConsumptionInformation where shopcode='{2}') 
                 and ConsumptionDate between '{0}'
                 and  '{1}')", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }
        /// <summary>
        /// Goods buyers per day for a month.
        /// </summary>
        public IList GetMemberCountBuyGoods(int year, int month, string _employeeCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Distinct member, date text and ticket code among goods tickets, kept only when
                // the ticket has a royalty row for the employee. COUNT(MemberCode) skips NULL
                // member codes and counts a member once per ticket. Rows: day, count.
                HQL = string.Format(@"select Day(cDate) as day1, Count(MemberCode)
  from  
 (select distinct MemberCode, convert(varchar(10),ConsumptionDate,120) as cDate,ConsumptionCode from tbConsumptionInformation as con  
 where ConsumptionType='商品'  
 and ConsumptionCode not like '%-' 
 and  ConsumptionCode not in 
    (select substring(ConsumptionCode,1 
    ,len(ConsumptionCode) -1) 
 from  tbConsumptionInformation) 
 and  Year(ConsumptionDate)= '{0}'
 and Month(ConsumptionDate)= '{1}') as t1 where ConsumptionCode in(
 select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}') 
 group by  Day(cDate) ", year, month, _employeeCode);
            }
            else
            {
                // All-staff distinct member and date pairs, so each member counts once per day;
                // NULL member codes are not counted.
                HQL = string.Format(@"select Day(cDate) as day1, Count(MemberCode)
  from  
 (select distinct MemberCode, convert(varchar(10),ConsumptionDate,120) as cDate from tbConsumptionInformation as con  
 where ConsumptionType='商品'  
 and ConsumptionCode not like '%-' 
 and  ConsumptionCode not in 
    (select substring(ConsumptionCode,1 
    ,len(ConsumptionCode) -1) 
 from  tbConsumptionInformation) 
 and  Year(ConsumptionDate)= '{0}'
 and Month(ConsumptionDate)= '{1}') as t1
 group by  Day(cDate) ", year, month, _employeeCode);
            }
            return base.LoadListFroSQL(HQL);
        }

         /// <summary>
         /// Date-range form of GetMemberCountBuyGoods.
         /// </summary>
         public IList GetMemberCountBuyGoods1(DateTime startDate, DateTime endDate, string _employeeCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Employee form: members counted once per goods ticket per day in the range.
                HQL = string.Format(@"select Day(cDate) as day1, Count(MemberCode)
  from  
 (select distinct MemberCode, convert(varchar(10),ConsumptionDate,120) as cDate,ConsumptionCode from tbConsumptionInformation as con  
 where ConsumptionType='商品'  
 and ConsumptionCode not like '%-' 
 and  ConsumptionCode not in 
    (select substring(ConsumptionCode,1 
    ,len(ConsumptionCode) -1) 
 from  tbConsumptionInformation) 
 and  ConsumptionDate between '{0}'  and '{1}') as t1 where ConsumptionCode in(
 select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}') 
 group by  Day(cDate) ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);
            }
            else
            {
                // All-staff form: members counted once per day in the range.
                HQL = string.Format(@"select Day(cDate) as day1, Count(MemberCode)
  from  
 (select distinct MemberCode, convert(varchar(10),ConsumptionDate,120) as cDate from tbConsumptionInformation as con  
 where ConsumptionType='商品'  
 and ConsumptionCode not like '%-' 
 and  ConsumptionCode not in 
    (select substring(ConsumptionCode,1 
    ,len(ConsumptionCode) -1) 
 from  tbConsumptionInformation) 
 and  ConsumptionDate between '{0}'  
 and  '{1}') as t1
 group by  Day(cDate) ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);
            }
            return base.LoadListFroSQL(HQL);
        }

         /// <summary>
         /// Shop form with shop tests on consumption and royalty rows.
         /// </summary>
         public IList GetMemberCountBuyGoods1(DateTime startDate, DateTime endDate, string _employeeCode,string shopCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            shopCode = EscapeSql(shopCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Slots: {2} employee, {3} shop.
                HQL = string.Format(@"select Day(cDate) as day1, Count(MemberCode)
  from  
 (select distinct MemberCode, convert(varchar(10),ConsumptionDate,120) as cDate,ConsumptionCode from tbConsumptionInformation as con  
 where ConsumptionType='商品' and shopcode='{3}' 
 and ConsumptionCode not like '%-' 
 and  ConsumptionCode not in 
    (select substring(ConsumptionCode,1 
    ,len(ConsumptionCode) -1) 
 from  tbConsumptionInformation where shopcode='{3}') 
 and  ConsumptionDate between '{0}'  and '{1}') as t1 where ConsumptionCode in(
 select ConsumptionCode from tbConsumptionRoyalty  where EmployeeCode='{2}' and shopcode='{3}') 
 group by  Day(cDate) ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, shopCode);
            }
            else
            {
                // All-staff shop members per day; {2} is the shop code.
                HQL = string.Format(@"select Day(cDate) as day1, Count(MemberCode)
  from  
 (select distinct MemberCode, convert(varchar(10),ConsumptionDate,120) as cDate from tbConsumptionInformation as con  
 where con.shopcode='{2}' and ConsumptionType='商品'  
 and ConsumptionCode not like '%-' 
 and  ConsumptionCode not in 
    (select substring(ConsumptionCode,1 
    ,len(ConsumptionCode) -1) 
 from  tbConsumptionInformation where shopcode='{2}') 
 and  ConsumptionDate between '{0}'  
 and  '{1}') as t1
 group by  Day(cDate) ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
            }
            return base.LoadListFroSQL(HQL);
        }
        /// <summary>
        /// Goods quantity per day: the sum of Number over qualifying goods lines.
        /// </summary>
        public IList GetCountOfGoods(int year, int month, string _employeeCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // The employee form groups by the full ConsumptionDate value, so lines with
                // different times on one day come back as separate rows with the same day number.
                // The ticket needs a royalty row for the employee.
                HQL = string.Format(@"select Day(ConsumptionDate) as day1,sum(Number) as price 
 from tbConsumptionInformation  where  tbConsumptionInformation.ConsumptionCode  in 
                (select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType='商品' 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 
                 and ConsumptionCode in 
                  (select ConsumptionCode from    tbConsumptionRoyalty )  
                  and Year(ConsumptionDate)= '{0}'
                 and Month(ConsumptionDate)= '{1}') and 
 consumptionCode in (select ConsumptionCode from tbConsumptionRoyalty where EmployeeCode='{2}')
 group by ConsumptionDate", year, month, _employeeCode);
            }
            else
            {
                // The all-staff form groups by Day(ConsumptionDate), so each day gives one row.
                HQL = string.Format(@" select Day(ConsumptionDate) as day1,sum(Number) as price 
 from  tbConsumptionInformation as con   where ConsumptionType='商品' 
 and ConsumptionCode not like '%-'
 and  ConsumptionCode not in   
 (select substring(ConsumptionCode,1 
   ,len(ConsumptionCode) -1) 
    from  tbConsumptionInformation) 
  and   Year(ConsumptionDate)= '{0}'
  and Month(ConsumptionDate)= '{1}' 
 group by  Day(ConsumptionDate) ", year.ToString(), month.ToString());
            }
            return base.LoadListFroSQL(HQL);
        }


         /// <summary>
         /// Date-range form of GetCountOfGoods.
         /// </summary>
         public IList GetCountOfGoods1(DateTime startDate, DateTime endDate, string _employeeCode)
        {
            _employeeCode = EscapeSql(_employeeCode);
            string HQL = "";
            if (_employeeCode != "")
            {
                // Employee form over the range, grouped by full ConsumptionDate.
                HQL = string.Format(@"select Day(ConsumptionDate) as day1,sum(Number) as price 
 from tbConsumptionInformation  where  tbConsumptionInformation.ConsumptionCode  in 
                (select ConsumptionCode from  tbConsumptionInformation as con where 
                 ConsumptionType='商品' 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation) 
                 and ConsumptionCode in 
                  (select ConsumptionCode from    tbConsumptionRoyalty )  
                  and ConsumptionDate between '{0}' 
                  and '{1}') and 
 consumptionCode in (select ConsumptionCode from tbConsumptionRoyalty where EmployeeCode='{2}')
 group by ConsumptionDate", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);
            }
            else
            {
                // All-staff form over the range, one row per day number.
                HQL = string.Format(@" select Day(ConsumptionDate) as day1,sum(Number) as price 
 from  tbConsumptionInformation as con   where ConsumptionType='商品' 
 and ConsumptionCode not like '%-'
 and  ConsumptionCode not in   
 (select substring(ConsumptionCode,1 
   ,len(ConsumptionCode) -1) 
    from  tbConsumptionInformation) 
  and   ConsumptionDate  between '{0}' 
  and  '{1}' 
 group by  Day(ConsumptionDate) ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
            }
            return base.LoadListFroSQL(HQL);
        }


         /// <summary>
         /// Shop form with shop tests on every table read.
         /// </summary>
         public IList GetCountOfGoods1(DateTime startDate, DateTime endDate, string _employeeCode, string shopCode)
         {
             _employeeCode = EscapeSql(_employeeCode);
             shopCode = EscapeSql(shopCode);
             string HQL = "";
             if (_employeeCode != "")
             {
                 // Slots: {2} employee, {3} shop; grouped by full ConsumptionDate.
                 HQL = string.Format(@"select Day(ConsumptionDate) as day1,sum(Number) as price 
 from tbConsumptionInformation  where shopcode='{3}' and  tbConsumptionInformation.ConsumptionCode  in 
                (select ConsumptionCode from  tbConsumptionInformation as con where con.shopcode='{3}' and
                 ConsumptionType='商品' 
                 and ConsumptionCode not like '%-' 
                 and ConsumptionCode not in 
                 (select substring(ConsumptionCode,1
                 ,len(ConsumptionCode) -1) from  tbConsumptionInformation where shopcode='{3}') 
                 and ConsumptionCode in 
                  (select ConsumptionCode from    tbConsumptionRoyalty where shopcode='{3}' )  
                  and ConsumptionDate between '{0}' 
                  and '{1}') and 
 consumptionCode in (select ConsumptionCode from tbConsumptionRoyalty where EmployeeCode='{2}' and shopcode='{3}')
 group by ConsumptionDate", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, shopCode);
             }
             else
             {
                 // All-staff shop totals per day number; {2} is the shop code.
                 HQL = string.Format(@" select Day(ConsumptionDate) as day1,sum(Number) as price 
 from  tbConsumptionInformation as con   where ConsumptionType='商品' and shopcode='{2}' 
 and ConsumptionCode not like '%-'
 and  ConsumptionCode not in   
 (select substring(ConsumptionCode,1 
   ,len(ConsumptionCode) -1) 
    from  tbConsumptionInformation where shopcode='{2}') 
  and   ConsumptionDate  between '{0}' 
  and  '{1}' 
 group by  Day(ConsumptionDate) ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
             }
             return base.LoadListFroSQL(HQL);
         }


        /// <summary>
        /// Loads stored reports for one employee whose ReportDate falls in the given month.
        /// </summary>
        public IList<Model.AchievementMonthReport> LoadList(int year, int month, string employeeCode)
        {
            // new DateTime throws ArgumentOutOfRangeException when month is outside 1..12 or year
            // outside 1..9999.
            DateTime reportDate = new DateTime(year, month, 1);
            // The range is half-open: from the first of the month up to, but not including, the
            // first of the next month. AddMonths(1) on December rolls into January of the
            // following year.
            string hql = string.Format("from XManager.Model.AchievementMonthReport where ReportDate >= '{0}' and ReportDate < '{1}' and EmployeeCode='{2}'",
                reportDate.ToString("yyyy-MM-dd"),
                reportDate.AddMonths(1).ToString("yyyy-MM-dd"), EscapeSql(employeeCode));
            return LoadListFromHQL<Model.AchievementMonthReport>(hql);
        }

         /// <summary>
         /// The same as the other LoadList, with an extra ShopCode filter.
         /// </summary>
         public IList<Model.AchievementMonthReport> LoadList(int year, int month, string employeeCode,string shopcode)
         {
             DateTime reportDate = new DateTime(year, month, 1);
             // Slots: {0} month start, {1} next month start, {2} employee, {3} shop.
             string hql = string.Format("from XManager.Model.AchievementMonthReport where ShopCode = '{3}' and ReportDate >= '{0}' and ReportDate < '{1}' and EmployeeCode='{2}'",
                 reportDate.ToString("yyyy-MM-dd"),
                 reportDate.AddMonths(1).ToString("yyyy-MM-dd"), EscapeSql(employeeCode), EscapeSql(shopcode));
             return LoadListFromHQL<Model.AchievementMonthReport>(hql);
         }

         /// <summary>
         /// Inserts a report or, when one already exists for the same ReportDate and EmployeeCode,
         /// updates only its NewData.
         /// </summary>
         public void Save(Model.AchievementMonthReport achievementOfMonth)
         {
             // The lookup key is ReportDate formatted as day text plus EmployeeCode; ShopCode
             // takes no part in it.
             string hql = string.Format("from XManager.Model.AchievementMonthReport where ReportDate = '{0}' and EmployeeCode='{1}' ", achievementOfMonth.ReportDate.ToString("yyyy-MM-dd"), EscapeSql(achievementOfMonth.EmployeeCode));
             // The 'as' cast yields null when nothing is found or the result is another type, and
             // null leads to the insert branch.
             Model.AchievementMonthReport maor = LoadObjectFromHQL(hql) as Model.AchievementMonthReport;
             if (maor != null)
             {
                 // Only NewData is copied onto the stored object; its other fields keep their
                 // stored values.
                 maor.NewData = achievementOfMonth.NewData;
                 // Each branch builds its own XControl_Writer and calls SaveLocal after queuing
                 // the object.
                 new XControl_Writer().AddUpdateObject(maor).SaveLocal();
             }
             else
             {
                 new XControl_Writer().AddInsertObject(achievementOfMonth).SaveLocal();
             }
         }
        /// <summary>
        /// 上岗统计
        /// </summary>
         public IList GetAllServiceEmplopyeeCount(DateTime startDate, DateTime endDate, string _employeeCode)
         {
             // Staff-on-duty counts ('上岗统计') per day: royalty tickets and times-card service rows,
             // merged into one list.
             _employeeCode = EscapeSql(_employeeCode);
             string HQL = "";
             string HQL1 = "";
             if (_employeeCode != "")
             {
                 // Counts distinct royalty ticket codes per day, each dated from one matching
                 // consumption row. Codes ending in '-' are skipped, tested both by LIKE and by
                 // right(). Also skipped are codes equal to a '-' royalty code minus its last
                 // character, where that '-' row is this employee's and was added in the range.
                 HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10),
                                        (select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode)
                                        ,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where Royalty.ConsumptionCode not like '%-' and right(Royalty.ConsumptionCode,1)!='-' and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,0 ,len(ConsumptionCode)) from tbConsumptionRoyalty where right(ConsumptionCode,1)='-' and EmployeeCode='{2}' and AddDate between '{0}' and '{1}' ) 
                                        ) as t1 
                                        where ConsumptionDateOnly  between '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);
                 // Counts the employee's service rows per day in the range, skipping tickets
                 // ending in '-'.
                 HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.*  from tbMemberTimesCardServiceMatter as service 
                         where service.EmployeeNum='{2}') as t1 
                         where ConsumptionDateOnly between '{0}' and '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode);

             }
             else
             {
                 // All-staff royalty count limited to TurnOrAppoint=1, with the '-' twin list read
                 // from tbConsumptionInformation rows dated in the range.
                 HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10), 
					(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode) 
					,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where TurnOrAppoint=1 
                                        and Royalty.ConsumptionCode not like '%-'  and  right(Royalty.ConsumptionCode,1)!='-' and  Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,0 ,len(ConsumptionCode))  from tbConsumptionInformation  where right(ConsumptionCode,1)='-' and ConsumptionDate between '{0}' and  '{1}' )
                                        ) as t1 
                                        where ConsumptionDateOnly between '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
                 // Every service row per day in the range, skipping tickets ending in '-'.
                 HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.*  from tbMemberTimesCardServiceMatter as service 
                         ) as t1 
                         where ConsumptionDateOnly  between  '{0}' and  '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"));
             }
             // Royalty counts first, then service counts.
             IList list = base.LoadListFroSQL(HQL);
             IList list1 = base.LoadListFroSQL(HQL1);
             IList iNewList = new List<object>();
             foreach (object[] w in list)
             {
                 iNewList.Add(w);
             }
             foreach (object[] w in list1)
             {
                 iNewList.Add(w);
             }
             return iNewList;
         }

         /// <summary>
         /// Shop form of GetAllServiceEmplopyeeCount.
         /// </summary>
         public IList GetAllServiceEmplopyeeCount(DateTime startDate, DateTime endDate, string _employeeCode, string shopCode)
         {
             _employeeCode = EscapeSql(_employeeCode);
             shopCode = EscapeSql(shopCode);
             string HQL = "";
             string HQL1 = "";
             if (_employeeCode != "")
             {
                 // Royalty rows are limited to the shop and the employee, and the twin list to the
                 // employee's '-' rows in the shop and range. Slots: {2} employee, {3} shop.
                 HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10),
                                        (select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode and con11.shopcode='{3}')
                                        ,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where royalty.shopcode='{3}' and royalty.EmployeeCode='{2}' and Royalty.ConsumptionCode not like '%-' and right(Royalty.ConsumptionCode,1)!='-' and Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,0 ,len(ConsumptionCode)) from tbConsumptionRoyalty where right(ConsumptionCode,1)='-' and EmployeeCode='{2}' and shopcode='{3}' and AddDate between '{0}' and '{1}' ) 
                                        ) as t1 
                                        where ConsumptionDateOnly  between '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, shopCode);
                 // The employee's service rows per day in the shop and range.
                 HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.*  from tbMemberTimesCardServiceMatter as service 
                         where service.EmployeeNum='{2}' and service.shopcode='{3}') as t1 
                         where ConsumptionDateOnly between '{0}' and '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), _employeeCode, shopCode);

             }
             else
             {
                 // All-staff shop royalty count with TurnOrAppoint=1; {2} is the shop code.
                 HQL = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,isnull(count(*),0) As Count from 
                                        (
                                        select distinct ConsumptionCode,convert(varchar(10), 
					(select top 1 ConsumptionDate from tbConsumptionInformation as con11 where con11.ConsumptionCode
                                        = royalty.ConsumptionCode and con11.shopcode='{2}') 
					,120) as ConsumptionDateOnly from tbConsumptionRoyalty as royalty 
                                        where royalty.shopcode='{2}' and  TurnOrAppoint=1 
                                        and Royalty.ConsumptionCode not like '%-'  and  right(Royalty.ConsumptionCode,1)!='-' and  Royalty.ConsumptionCode not in
                                         (select substring(ConsumptionCode,0 ,len(ConsumptionCode))  from tbConsumptionInformation  where right(ConsumptionCode,1)='-' and shopcode='{2}' and ConsumptionDate between '{0}' and  '{1}' )
                                        ) as t1 
                                        where ConsumptionDateOnly between '{0}' and  '{1}' 
                                        group by ConsumptionDateOnly ", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
                 // All service rows in the shop per day in the range.
                 HQL1 = string.Format(@" select Day(ConsumptionDateOnly),'' as Code,count(*) as Count1 from 
                        (  select convert(varchar(10),ServiceTime,120) as ConsumptionDateOnly,service.*  from tbMemberTimesCardServiceMatter as service where shopcode='{2}' 
                         ) as t1 
                         where ConsumptionDateOnly  between  '{0}' and  '{1}'  and TicketNum not like '%-' group by ConsumptionDateOnly", startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.ToString("yyyy-MM-dd 23:59:59"), shopCode);
             }
             // HQL's rows come first, then HQL1's, with no per-day adding.
             IList list = base.LoadListFroSQL(HQL);
             IList list1 = base.LoadListFroSQL(HQL1);
             IList iNewList = new List<object>();
             foreach (object[] w in list)
             {
                 iNewList.Add(w);
             }
             foreach (object[] w in list1)
             {
                 iNewList.Add(w);
             }
             return iNewList;
         }
    }
}
