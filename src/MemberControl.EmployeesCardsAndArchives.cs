/*
 * Reads members, member cards, times cards and archive records for one shop. It builds HQL over
 * mapped models or native SQL over tables, and runs it through the loader helpers LoadListFromHQL,
 * LoadListFroSQL and LoadObjectFromHQL. Text arguments are written into the query as quoted
 * literals after EscapeSqlText, and comma lists go through ToSqlInList. Most methods are single
 * independent queries. GetUnitSalesAndCost is the multi-step one: it reads a times card through
 * MemberCardControl, then picks one of several pricing queries from the card's RestrictCode, its
 * AllTimes and its item rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using NHibernate;

namespace XManager.Logic
{
    public partial class MemberControl : LogicBase
    {
        /// <summary>
        /// Doubles each single quote so the value can sit between single quotes in an HQL or SQL
        /// literal; for example O'Neil becomes O''Neil. Null comes back as null, and concatenating
        /// that null into a query string adds nothing.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list into a quoted IN list. Each item is trimmed, loses one pair
        /// of surrounding quotes with its doubled quotes undone, then is escaped and quoted again.
        /// So both a, b and 'a','b' become 'a','b', and 'it''s' comes back as 'it''s' rather than
        /// being escaped twice.
        /// </summary>
        private static string ToSqlInList(string values)
        {
            // Null or empty input passes through unchanged, so a caller that wraps the result in
            // "in (...)" ends up with nothing between the parentheses.
            if (string.IsNullOrEmpty(values))
            {
                return values;
            }
            List<string> items = new List<string>();
            foreach (string raw in values.Split(','))
            {
                string item = raw.Trim();
                // The length check keeps a lone quote from counting as a wrapped item; a single '
                // is simply escaped and quoted as ''''.
                if (item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'')
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                items.Add("'" + EscapeSqlText(item) + "'");
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// Lists non-deleted members who have largess records of the given LargessType. Each row is
        /// copied into an ExtentMember.
        /// </summary>
        public IList<ExtentMember> LoadbyFromfrmCorrectPresented(string correctpresented)
        {
            ISession s = OpenSession();
            StringBuilder strb = new StringBuilder();
            strb.Append(" from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data ");
            // Members are joined to their data rows on both member code and shop code, so a member
            // with data in two shops yields one row per shop.
            strb.Append(" where info.MemberNum=data.MemberCode and DeleteState=0" + " and info.ShopCode=data.ShopCode " + " and info.MemberNum in (");
            // Largess rows are dropped when SpecialPescription equals the literal shown, when the
            // ticket ends in '-', or when the ticket appears in the Substring subquery over all
            // largess tickets.
            strb.Append("select distinct largess.MemberCode from XManager.Model.LargessInfo as largess where "
                + " largess.LargessType='" + EscapeSqlText(correctpresented) + " '" + " and largess.SpecialPescription<>'配送金额'" + " and largess.Ticket not like '%-'" + "and largess.Ticket not in( "
                + "select Substring(Ticket,0,length(Ticket)) from XManager.Model.LargessInfo) ");
            // Also drops largess whose LinkTicket is a times card item that is deleted, carries
            // the refund memo, or has no residual times. The closing double parenthesis ends both
            // this subquery and the "MemberNum in (" opened earlier.
            strb.Append("and LinkTicket not in (" + "  select membertimes.TimesCardCode from " + " XManager.Model.MemberTimesCardItem as membertimes where membertimes.DeleteState=1 or membertimes.Memo='此卡已退' or membertimes.ResidualTimes<=0 ))");
            IList lst = s.CreateQuery(strb.ToString()).List();
            IList<ExtentMember> selmember = new List<ExtentMember>();
            // Each result row is an object array in select order: index 0 is the MemberInfo and
            // index 1 is the MemberData.
            foreach (object[] ob in lst)
            {
                ExtentMember member = new ExtentMember();
                MemberInfo minfo = ob[0] as MemberInfo;
                MemberData mdata = ob[1] as MemberData;
                member.AddDate = minfo.AddDate;
                member.Address = minfo.Address;
                member.CheckCode = minfo.CheckCode;
                member.Birthday = minfo.Birthday;
                member.DeleteState = minfo.DeleteState;
                // Only EntityCardCode is taken from MemberData; every other copied field comes
                // from MemberInfo.
                member.EntityCardCode = mdata.EntityCardCode;
                member.Id = minfo.Id;
                member.LastModifiedShopCode = minfo.LastModifiedShopCode;
                member.LastModifiedShopName = minfo.LastModifiedShopName;
                member.LastModifiedTicks = minfo.LastModifiedTicks;
                member.LastServerEmployeeName = minfo.LastServerEmployeeName;
                member.LastServiceEmployeeCode = minfo.LastServiceEmployeeCode;
                member.LastServiceEmployeeName = minfo.LastServiceEmployeeName;
                member.Lunar = minfo.Lunar;
                member.MemberNum = minfo.MemberNum;
                member.Memo = minfo.Memo;
                member.Mobile = minfo.Mobile;
                member.Name = minfo.Name;
                member.Nickname = minfo.Nickname;
                member.Phone = minfo.Phone;
                member.Photo = minfo.Photo;
                member.PhotoPath = minfo.PhotoPath;
                member.Sex = minfo.Sex;
                member.ShopCode = minfo.ShopCode;
                member.ShopName = minfo.ShopName;
                member.SID = minfo.SID;
                member.Solar = minfo.Solar;
                member.ServiceEmployeeCode = minfo.ServiceEmployeeCode;
                member.ServiceEmployeeName = minfo.ServiceEmployeeName;
                member.Unit1 = minfo.Unit1;
                member.Unit10 = minfo.Unit10;
                member.Unit2 = minfo.Unit2;
                member.Unit3 = minfo.Unit3;
                member.Unit4 = minfo.Unit4;
                member.Unit5 = minfo.Unit5;
                member.Unit6 = minfo.Unit6;
                member.Unit7 = minfo.Unit7;
                member.Unit8 = minfo.Unit8;
                member.Unit9 = minfo.Unit9;
                member.Zjm = minfo.Zjm;
                selmember.Add(member);
            }
            // The session opened at the start is closed here, after the copy loop finishes.
            s.Close();
            return selmember;
        }

        /// <summary>
        /// An empty employee code returns every non-deleted member of the shop. Any other value
        /// filters by service employee code; a null code is included here, because the escaped null
        /// formats as empty text.
        /// </summary>
        public IList<MemberInfo> GetMemberInfoByEmployeeCode(string employeecode, string shopcode)
        {
            if (employeecode != "")
            {
                string strHql =
                    string.Format(
                        "from XManager.Model.MemberInfo where serviceemployeecode='{0}' and DeleteState=0 and ShopCode='{1}'",
                        EscapeSqlText(employeecode), EscapeSqlText(shopcode));
                return LoadListFromHQL<MemberInfo>(strHql);
            }
            else
            {
                string strHql =
                    string.Format(
                        "from XManager.Model.MemberInfo where DeleteState=0 and ShopCode='{0}'",
                         EscapeSqlText(shopcode));
                return LoadListFromHQL<MemberInfo>(strHql);
            }
        }

        /// <summary>
        /// Native SQL whose derived table t3 recomputes three columns: Unit1 as the sum of
        /// CardBalance over the member's non-deleted cards in the same shop, and Unit2 and Unit3 as
        /// arrearage and comeondate from tbmemberdata. The {t3.*} placeholder with alias "t3" lets
        /// LoadListFroSQL map rows to MemberInfo, so those three properties carry computed values
        /// rather than stored ones.
        /// </summary>
        public IList<MemberInfo> NewGetMemberInfoByEmployeeCodeWX(string employeecode, string shopcode, decimal arreageMoney)
        {
            // Escaping runs before the empty check, so a null code stays null and takes the
            // filtered branch.
            employeecode = EscapeSqlText(employeecode);
            shopcode = EscapeSqlText(shopcode);
            if (employeecode != "")
            {
                string strSql = "select {t3.*} from (select " +
                     "Id ,MemberNum,Name,Zjm,DeleteState,Mobile,Phone,Sex,Birthday,Unit1=(select sum(CardBalance)  from tbMemberCardInfo t2 where t2.DeleteState=0 and t2.shopcode=t1.shopcode and t2.MemberCode=t1.MemberNum), Unit2=(select arrearage from tbmemberdata t4 where t4.membercode=t1.membernum and t4.shopcode =t1.shopcode), Unit3=(select comeondate from tbmemberdata t5 where t5.membercode=t1.membernum and t5.shopcode =t1.shopcode),  Unit4,Unit5,Unit6,Unit7,Unit8,Unit9,Unit10," +
                    "Photo,Memo,Address ,AddDate,solar,lunar,photopath, nickname,serviceemployeecode,serviceemployeename,sid,shopcode,shopname,lastserviceemployeecode, " +
                    " lastserviceemployeename,lastmodifiedticks,checkcode,lastmodifiedshopcode,lastmodifiedshopname, parentmembercode,parentmembername,membersourcecode,memberidcard,membertype,islocked,lockedshopcode, " +
                     " lockedshopname,relevantInfo,MemberState " +
                    " from tbMemberInfo as t1 where t1.serviceemployeecode='" + employeecode + "' ";
                // arreageMoney is concatenated as a number. A member without a tbmemberdata row
                // gets a NULL Unit2, which fails the >= test and drops out; an amount of 0 keeps
                // every member with any recorded arrearage.
                strSql = strSql + " and t1.DeleteState=0 " + " and t1.ShopCode='" + shopcode + "' ) as t3 where t3.unit2>=" + arreageMoney;
                return LoadListFroSQL<MemberInfo>(strSql, "t3");
            }
            else
            {
                string strSql = "select {t3.*} from (select " +
                        "Id ,MemberNum,Name,Zjm,DeleteState,Mobile,Phone,Sex,Birthday,Unit1=(select sum(CardBalance)  from tbMemberCardInfo t2 where t2.DeleteState=0 and t2.shopcode=t1.shopcode and t2.MemberCode=t1.MemberNum), Unit2=(select arrearage from tbmemberdata t4 where t4.membercode=t1.membernum and t4.shopcode =t1.shopcode), Unit3=(select comeondate from tbmemberdata t5 where t5.membercode=t1.membernum and t5.shopcode =t1.shopcode),  Unit4,Unit5,Unit6,Unit7,Unit8,Unit9,Unit10," +
                        "Photo,Memo,Address ,AddDate,solar,lunar,photopath, nickname,serviceemployeecode,serviceemployeename,sid,shopcode,shopname,lastserviceemployeecode, " +
                        " lastserviceemployeename,lastmodifiedticks,checkcode,lastmodifiedshopcode,lastmodifiedshopname, parentmembercode,parentmembername,membersourcecode,memberidcard,membertype,islocked,lockedshopcode, " +
                         " lockedshopname,relevantInfo,MemberState " +
                        " from tbMemberInfo as t1 where " +
                        " t1.DeleteState=0 " +
                        " and t1.ShopCode='" + shopcode + "' ) as t3 " +
                           " where t3.unit2>=" + arreageMoney + " order by membernum";
                // Only this unfiltered branch orders by membernum.
                return LoadListFroSQL<MemberInfo>(strSql, "t3");
            }
        }

        /// <summary>
        /// 获取会员资料(简化查询降低数据量)
        /// </summary>
        /// <param name="employeecode"></param>
        /// <param name="shopcode"></param>
        /// <param name="memberstate"></param>
        /// <returns></returns>
        public IList NewGetMemberInfoByEmployeeCodeToEasy(string employeecode, string shopcode, string memberstate)
        {
            // Returns untyped rows of nine columns in this order: Id, MemberNum, Name, Unit1
            // (summed card balance), Mobile, ServiceEmployeeCode, ServiceEmployeeName, MemberState
            // and the serving employee's number. isnull turns that number into an empty string
            // when the left join finds no employee with that code in the same shop.
            try
            {
                employeecode = EscapeSqlText(employeecode);
                shopcode = EscapeSqlText(shopcode);
                // memberstate is a comma list; for example 1,2 becomes '1','2'. An empty list
                // leaves "in ()" in the query.
                memberstate = ToSqlInList(memberstate);
                // As in the other lookups, an empty employee code means all members of the shop,
                // and only that branch is ordered by membernum.
                if (employeecode != "")
                {
                    string strSql = @"select t3.Id,t3.MemberNum,t3.Name,t3.Unit1,t3.Mobile,t3.ServiceEmployeeCode,t3.ServiceEmployeeName,t3.MemberState,isnull(tbEmployeeInfo.number,'') as number
                                from (select Id ,MemberNum,Name,Zjm,DeleteState,Mobile,Phone,Sex,Birthday,Unit1=(select sum(CardBalance) 
                                from tbMemberCardInfo t2 where t2.DeleteState=0 and t2.shopcode=t1.shopcode and t2.MemberCode=t1.MemberNum),
                                Unit2,Unit3,Unit4,Unit5,Unit6,Unit7,Unit8,Unit9,Unit10,Photo,Memo,Address ,AddDate,solar,lunar,photopath,
                                nickname,serviceemployeecode,serviceemployeename,sid,shopcode,shopname,lastserviceemployeecode,
                                lastserviceemployeename,lastmodifiedticks,checkcode,lastmodifiedshopcode,lastmodifiedshopname,
                                parentmembercode,parentmembername,membersourcecode,memberidcard,membertype,islocked,lockedshopcode,
                                lockedshopname,RelevantInfo,memberstate from tbMemberInfo as t1 where serviceemployeecode='" + employeecode + @"' 
                                and  t1.DeleteState=0 and t1.ShopCode='" + shopcode + @"' and memberstate in (" + memberstate + ")) as t3 left join tbEmployeeInfo on "
                                              + @" t3.serviceemployeecode=tbEmployeeInfo.EmployeeNum and t3.ShopCode=tbEmployeeInfo.ShopCode where t3.shopcode='" + shopcode + "'";

                    return LoadListFroSQL(strSql);
                }
                else
                {
                    string strSql = @"select t3.Id,t3.MemberNum,t3.Name,t3.Unit1,t3.Mobile,t3.ServiceEmployeeCode,t3.ServiceEmployeeName,t3.MemberState,isnull(tbEmployeeInfo.number,'') as number
                            from (select Id ,MemberNum,Name,Zjm,DeleteState,Mobile,Phone,Sex,Birthday,Unit1=(select sum(CardBalance) 
                            from tbMemberCardInfo t2 where t2.DeleteState=0 and t2.shopcode=t1.shopcode and t2.MemberCode=t1.MemberNum),
                            Unit2,Unit3,Unit4,Unit5,Unit6,Unit7,Unit8,Unit9,Unit10,Photo,Memo,Address ,AddDate,solar,lunar,photopath,
                            nickname,serviceemployeecode,serviceemployeename,sid,shopcode,shopname,lastserviceemployeecode,
                            lastserviceemployeename,lastmodifiedticks,checkcode,lastmodifiedshopcode,lastmodifiedshopname,
                            parentmembercode,parentmembername,membersourcecode,memberidcard,membertype,islocked,lockedshopcode,
                            lockedshopname,RelevantInfo,memberstate from tbMemberInfo as t1 where  t1.DeleteState=0 and t1.ShopCode='" + shopcode + @"' 
                            and memberstate in (" + memberstate + ")) as t3 left join tbEmployeeInfo on "
                                         + @"  t3.serviceemployeecode=tbEmployeeInfo.EmployeeNum and t3.ShopCode=tbEmployeeInfo.ShopCode where t3.shopcode='" + shopcode + "'  order by membernum";

                    return LoadListFroSQL(strSql);
                }
            }
            catch (Exception)
            {
                // Any failure, including a rejected query, yields null instead of an exception, so
                // callers must test for null as well as for an empty list.
                return null;
            }
        }


        /// <summary>
        /// 获取会员资料
        /// </summary>
        /// <param name="employeecode"></param>
        /// <param name="shopcode"></param>
        /// <param name="memberstate"></param>
        /// <returns></returns>
        public IList<MemberInfo> NewGetMemberInfoByEmployeeCode(string employeecode, string shopcode, string memberstate)
        {
            // Uses the same filters as the ToEasy variant but maps whole MemberInfo entities
            // through the t3 alias. Unit1 is replaced by the member's summed card balance in this
            // shop, and the other Unit fields stay as stored.
            try
            {
                employeecode = EscapeSqlText(employeecode);
                shopcode = EscapeSqlText(shopcode);
                memberstate = ToSqlInList(memberstate);
                if (employeecode != "")
                {
                    string strSql =
                        "select {t3.*} from (select Id ,MemberNum,Name,Zjm,DeleteState,Mobile,Phone,Sex,Birthday,Unit1=(select sum(CardBalance)  from tbMemberCardInfo t2 where t2.DeleteState=0 and t2.shopcode=t1.shopcode and t2.MemberCode=t1.MemberNum), Unit2,Unit3,Unit4,Unit5,Unit6,Unit7,Unit8,Unit9,Unit10,Photo,Memo,Address ,AddDate,solar,lunar,photopath, nickname,serviceemployeecode,serviceemployeename,sid,shopcode,shopname,lastserviceemployeecode, lastserviceemployeename,lastmodifiedticks,checkcode,lastmodifiedshopcode,lastmodifiedshopname, parentmembercode,parentmembername,membersourcecode,memberidcard,membertype,islocked,lockedshopcode, lockedshopname,RelevantInfo,memberstate from tbMemberInfo as t1 where serviceemployeecode='" + employeecode + @"' and  t1.DeleteState=0 and t1.ShopCode='" + shopcode + @"' and memberstate in (" + memberstate + " )) as t3";

                    return LoadListFroSQL<MemberInfo>(strSql, "t3");
                }
                else
                {
                    string strSql =
                       @"select {t3.*} from (select Id ,MemberNum,Name,Zjm,DeleteState,Mobile,Phone,Sex,Birthday,  Unit1= (select sum(cardbalance)  from tbmemberCardInfo t2 where t2.deletestate=0 and t2.shopcode=t1.shopcode and  t2.membercode=t1.membernum),  Unit2,Unit3,Unit4,Unit5,Unit6,Unit7,Unit8,Unit9,Unit10,Photo,Memo,Address ,AddDate,solar,lunar,photopath, nickname,serviceemployeecode,serviceemployeename,sid,shopcode,shopname,lastserviceemployeecode, lastserviceemployeename,lastmodifiedticks,checkcode,lastmodifiedshopcode,lastmodifiedshopname, parentmembercode,parentmembername,membersourcecode,memberidcard,membertype,islocked,lockedshopcode, lockedshopname,RelevantInfo,memberstate from tbMemberInfo as t1 where " + "  t1.DeleteState=0 and t1.ShopCode='" + shopcode + @"' and memberstate in (" + memberstate + " )) as t3 order by membernum";

                    return LoadListFroSQL<MemberInfo>(strSql, "t3");
                }
            }
            catch (Exception)
            {
                // Failures give null, not an empty list.
                return null;
            }
        }

        /// <summary>
        /// 获取会员卡余额   shopCode门店号，EntityCardCode卡号,Department部门（可以查询多个部门）,name操作员姓名
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="EntityCardCode"></param>
        /// <returns></returns>
        public IList GetMemberCardBalance(string shopCode, string EntityCardCode, string Department, string name)
        {
            // Builds one balance list from three unioned sources: stored-value cards, times cards
            // whose card-level alltimes is 0 (counts kept per item), and times cards whose
            // card-level alltimes is above 0. Department is a comma list matched against
            // UnitTypeCode. The EntityCardCode variable is reused to hold the where clause
            // appended after the union.
            string sqlDepartment = "";
            shopCode = EscapeSqlText(shopCode);
            EntityCardCode = EscapeSqlText(EntityCardCode);
            //创立部门条件
            if (Department != "")
            {
                // Department must not be null; pass an empty string to skip the department filter.
                string[] DepartmentS = Department.Split(',');
                foreach (string DepartMtent in DepartmentS)
                {
                    // charindex matches substrings, so department 1 also matches a UnitTypeCode of
                    // 12.
                    sqlDepartment = sqlDepartment + "charindex('" + EscapeSqlText(DepartMtent.Trim()) + "',UnitTypeCode)>0 or ";
                }
                if (sqlDepartment != "")
                {
                    // Removes the trailing "or " (three characters). Example: A,B gives
                    // (charindex('A',UnitTypeCode)>0 or charindex('B',UnitTypeCode)>0 ).
                    sqlDepartment = "(" + sqlDepartment.Substring(0, sqlDepartment.Length - 3) + ")";
                }
            }
            //创立卡addwhere
            if (EntityCardCode != "")
            {
                // A card number and a department filter are combined with and.
                if (sqlDepartment != "")
                {
                    EntityCardCode = " where MemberCardNum= '" + EntityCardCode + "' and " + sqlDepartment;
                }
                else
                {
                    EntityCardCode = " where MemberCardNum= '" + EntityCardCode + "'";
                }
            }
            else if (sqlDepartment != "")
            {
                EntityCardCode = " where " + sqlDepartment;
            }
            //条件为空，且会员姓名也为空的时候查询所有数据
            else if (sqlDepartment == "" && name != "")
            {
                // With no card number and no department, a non-empty name produces a filter on an
                // empty card number.
                EntityCardCode = " where MemberCardNum= '" + EntityCardCode + "'";
            }

            // The outer select reads the union as derived table g. Column names come from the
            // first select only (MemberCardNum, MemberName, MemberTel, MemberCardTypeName,
            // SumMoney, SumTimes, ConsumeTimes, Balance, Source, UnitTypeCode), so later parts
            // line up by position and their own aliases, such as the repeated ConsumeTimes, are
            // ignored. UNION also removes rows duplicated across parts. Times-card consumption
            // adds this shop's service records to rows from tbcrossmembertimescardservicematter,
            // leaving out tickets that end in '-'.
            string strHql =
//会员卡 
    " select * from "
    + " (select "
    + " MemberCardNum,tbMemberInfo.name as MemberName,Mobile as MemberTel,MemberCardTypeName,SumMoney,'  -  ' as SumTimes,'  -  ' as ConsumeTimes,Balance,Source,departmentforcardcode as UnitTypeCode "
        + " from  "
        + " ( "
        + " select EntityCardCode as MemberCardNum,cardbalance as Balance,savingSum as SumMoney,MemberCardTypeName,'会员卡' as Source,departmentforcardcode  from tbMemberCardInfo,mMemberCardLevelSetup "
+ " where  CardState=1 and MemberCardTypeCode not in ('999','998','997')   and NullificationDate>=getdate() "
            + " and tbMemberCardInfo.ShopCode='" + shopCode + "' and mMemberCardLevelSetup.ShopCode='" + shopCode + "' and tbMemberCardInfo.MemberCardTypeCode=mMemberCardLevelSetup.code "
            + " group by EntityCardCode,cardbalance,savingSum,MemberCardTypeName,departmentforcardcode "
            + " ) a, tbMemberInfo,tbmemberData "
            + " where MemberCardNum=EntityCardCode AND MemberCode=MemberNum "
            + " and tbMemberInfo.ShopCode='" + shopCode + "' and tbmemberData.ShopCode='" + shopCode + "' "
            + " union "
//次卡
    + " SELECT "
    + " a.EntityCardCode as MemberCardNum,b.memberName as  MemberName,d.Mobile as MemberTel, b.UnitTypeName as UnitName, sum(sales) as SumMoney,"
    + " convert(nvarchar(50), sum(case when a.alltimes=0  then b.alltimes else a.alltimes end  )) SumTimes,"
    + " convert(nvarchar(50), sum( isnull(消费次数,0))+sum( isnull(crosstimes,0))) ConsumeTimes,"
    + " sum(case when a.alltimes=0  then b.residualtimes else a.residualtimes end ) ConsumeTimes,"
    + " a.Source,isnull(g.UnitTypeCode,(select TypeCode from tbGoodsInfo  where tbGoodsInfo.code=b.UnitTypeCode)) as UnitTypeCode "
    + " FROM tbMemberTimesCard as a "
    + " left join tbMemberTimesCardItem as b on "
    + "     a.Code = b.TimesCardCode "
    + " and a.EntityCardCode = b.EntityCardCode "
    + " left join ( "
    + " select  entitycardCode,timescardCode,unitCode,count(price) as 消费次数  from ("
    + "select entitycardCode,timescardCode,unitCode ,price "
    + " from tbMemberTimesCardServiceMatter where shopcode='" + shopCode + "'"
    + " and "
    + "  right(ticketnum,1)!='-' "
    + " and ticketnum in  "
    + " (select  CASE WHEN right(ticketnum,1)='-'  THEN  left(ticketnum,len(ticketnum)-1) else ticketnum end  from tbMemberTimesCardServiceMatter where shopcode='" + shopCode + "' "
    + " group by   "
    + " CASE WHEN right(ticketnum,1)='-'  THEN  left(ticketnum,len(ticketnum)-1) else ticketnum END "
    + " having count( CASE WHEN right(ticketnum,1)='-'  THEN  left(ticketnum,len(ticketnum)-1) else ticketnum END) = 1 ) "
    + " and ticketnum not in(select left(ticketnum,len(ticketnum)-1) "
    + " from  "
    + " tbMemberTimesCardServiceMatter where  right(ticketnum,1)='-') "
    + " union all "
    + " select entitycardCode,timescardCode,unitCode ,price from ("
    + " select * from tbMemberTimesCardServiceMatter  where shopcode='" + shopCode + "' "
    + " and "
    + "  id in(select id from  "
    + " tbMemberTimesCardServiceMatter where ticketnum in ("
    + " select ticketnum from tbMemberTimesCardServiceMatter where  shopcode='" + shopCode + "' group by ticketnum having count(ticketnum) > 1) "
    + " and shopcode='" + shopCode + "' group by ticketnum,id) "
    + " ) a where "
    + " right(ticketnum,1)!='-' and ticketnum not in(select "
    + " left(ticketnum,len(ticketnum)-1) "
    + "from  "
    + " tbMemberTimesCardServiceMatter where  right(ticketnum,1)='-')   "
    + " group by ticketnum,servicestamp,entitycardcode,servicetime,timescardcode ,unitCode,price "
    + " ) h "
    + " group by  entitycardCode,timescardCode,unitCode) c on c.EntityCardCode=a.EntityCardCode "
    + " and c.timescardCode=b.timescardCode and c.unitCode=b.unitTypeCode "
    + " left join tbMemberinfo d on a.MemberCode=d.memberNum  "
    + " LEFT JOIN "
    + " (SELECT  "
    + " COUNT(unitname) AS crosstimes,EntityCardCode,timescardCode,unitname "
    + " FROM "
    + " tbcrossmembertimescardservicematter  "
    + " WHERE RIGHT(ticketnum, 1) != '-' "
    + " AND shopcode = '" + shopCode + "' "
    + "	GROUP BY EntityCardCode,timescardCode,unitname) e on e.EntityCardCode = a.EntityCardCode "
    + " AND e.timescardCode = b.timescardCode "
    + " and e.unitname=b.UnitTypeName "
    + " left join tbCustomizationTimesCardInfo g on a.CardTypeCode=g.code "
    + "	where a.shopcode='" + shopCode + "' and d.shopcode='" + shopCode + "' and b.shopcode='" + shopCode + "'  "
    + " and b.DeleteState=0   and  b.ResidualTimes > 0  and b.EndDate >=getdate()  "
    + " and a.alltimes=0  "
    + " group by a.EntityCardCode,b.UnitTypeName,b.memberName,d.Mobile,a.Source,g.UnitTypeCode,b.UnitTypecode "
    + " union "

    + " select distinct MemberCardNum,MemberName,MemberTel,UnitName,SumMoney,SumTimes, convert(nvarchar(50),sum(ConsumeTimes)) as ConsumeTimes,ConsumeTimes1,Source,UnitTypeCode from ("

    + " SELECT "
    + " a.EntityCardCode as MemberCardNum,b.memberName as  MemberName,d.Mobile as MemberTel, b.UnitTypeName as UnitName, sum(sales) as SumMoney, "
    + " convert(nvarchar(50), sum(case when a.alltimes=0  then b.alltimes else a.alltimes end  )) SumTimes, "
    + " sum( isnull(消费次数,0))+sum( isnull(crosstimes,0)) ConsumeTimes, "
    + " sum(case when a.alltimes=0  then b.residualtimes else a.residualtimes end ) ConsumeTimes1, "
    + " a.Source,h.UnitTypeCode "
    + " FROM tbMemberTimesCard as a "
    + " left join tbMemberTimesCardItem as b on "
    + " a.Code = b.TimesCardCode "
    + " and a.EntityCardCode = b.EntityCardCode "
    + " left join ( "
    + " select entitycardCode,timescardCode,unitCode,count(entitycardCode) as 消费次数 from tbMemberTimesCardServiceMatter where right(ticketnum,1)!='-' and shopcode='" + shopCode + "' group by entitycardCode,timescardCode,unitCode) c on c.EntityCardCode=a.EntityCardCode "
    + " and c.timescardCode=b.timescardCode and c.unitCode=b.unitTypeCode "
    + " left join tbMemberinfo d on a.MemberCode=d.memberNum "
    + " LEFT JOIN "
    + " (SELECT "
    + " COUNT(unitname) AS crosstimes,EntityCardCode,timescardCode,unitname "
    + " FROM "
    + " tbcrossmembertimescardservicematter  "
    + " WHERE RIGHT(ticketnum, 1) != '-' "
    + " AND shopcode = '" + shopCode + "' "
    + "	GROUP BY EntityCardCode,timescardCode,unitname) e on e.EntityCardCode = a.EntityCardCode "
    + " AND e.timescardCode = b.timescardCode "
    + " and e.unitname=b.UnitTypeName "
    + " left join tbCustomizationTimesCardInfo h on a.CardTypeCode=h.code "
    + "	where a.shopcode='" + shopCode + "' and d.shopcode='" + shopCode + "' and b.shopcode='" + shopCode + "'  "
    + " and b.DeleteState=0   and  b.ResidualTimes > 0  and b.EndDate >=getdate() "
    + " and a.alltimes>0 "
    + " group by a.EntityCardCode,b.UnitTypeName,a.CardTypeName,b.memberName,d.Mobile,a.Source,h.UnitTypeCode "
    + " ) f group by MemberCardNum,UnitName,MemberTel,MemberName,SumMoney,SumTimes,ConsumeTimes,ConsumeTimes1,Source,UnitTypeCode) g "


    + EntityCardCode
    + " ORDER BY g.SumMoney";

            // Rows come back as object arrays in g's column order, sorted by SumMoney ascending.
            // Stored-value cards show '  -  ' in both times columns; times-card rows carry total
            // times, consumed count and residual times. Only cards with residual times and an end
            // date not yet passed appear.
            return LoadListFroSQL(strHql);
           
        }

        /// <summary>
        /// Loads the single MemberData record for a member in a shop, meaning the whole record
        /// rather than just the card code. The as cast yields null when no MemberData comes back.
        /// </summary>
        public MemberData GetEntityCardCode(string MemberCode,string Shopcode)
        {
            string sqlWhere = "";
            sqlWhere = string.Format("from XManager.Model.MemberData where MemberCode='" + EscapeSqlText(MemberCode) + "' and shopcode='" + EscapeSqlText(Shopcode) + "' ");
            return LoadObjectFromHQL(sqlWhere) as MemberData;
        }
        /// <summary>
        /// 日会员统计
        /// </summary>
        /// <param name="selDate"></param>
        /// <returns></returns>
        public IList GetMemberSourceInfo(string selDate, string ShopCode)
        {
            // Counts non-deleted members with a non-empty MemberSourceCode, grouped by day of
            // month and source, for one month of one shop. Style 23 renders AddDate as yyyy-mm-dd,
            // and SQL Server substring from position 0 with length 8 returns the first seven
            // characters (yyyy-mm), so selDate must use that form.
            string strSql = "select day(AddDate) day , MemberSourceCode,count(MemberSourceCode) AS num "
                        + " from tbMemberInfo "
                      + " where MemberSourceCode!='' and deletestate=0 and  substring(convert(char,AddDate,23),0,8) ='" + EscapeSqlText(selDate) + "' and shopcode='" + EscapeSqlText(ShopCode) + "' group by day(AddDate),MemberSourceCode";
            return LoadListFroSQL(strSql);
        }

        /// <summary>
        /// 载入会员档案信息
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="archivesBookCode">会员档案编号</param>
        /// <param name="shopCode">门店编号</param>
        /// <returns></returns>
        public IList<MemberData> LoadMemberData(string MemberCode, string ArchivesBookCode, string shopCode)
        {
            // Starting with 1=1 lets each optional filter be appended with "and". A blank or
            // whitespace-only argument skips its filter, three blanks return every MemberData row,
            // and a null argument throws on Trim.
            StringBuilder strHql = new StringBuilder();
            strHql.Append("from XManager.Model.MemberData where 1=1");
            if (MemberCode.Trim() != "")
            {
                strHql.Append(" and MemberCode='" + EscapeSqlText(MemberCode) + "'");
            }
            if (ArchivesBookCode.Trim() != "")
            {
                strHql.Append(" and ArchivesBookCode='" + EscapeSqlText(ArchivesBookCode) + "'");
            }
            if (shopCode.Trim() != "")
            {
                strHql.Append(" and shopCode='" + EscapeSqlText(shopCode) + "'");
            }
            return LoadListFromHQL<MemberData>(strHql.ToString());
        }

        /// <summary>
        /// True when any tbMemberData row has an ArchivesBookCode other than '' and '0'. The query
        /// does not filter by shop or by deleted members.
        /// </summary>
        public bool HaveArchivesBook()
        {
            string strSql = " select " +
                            "  id " +
                            "  from tbMemberData where ArchivesBookCode<>'' and ArchivesBookCode<>'0'";
            if (LoadListFroSQL(strSql).Count != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists MemberCode values in the current operator's shop, read from RunTimeData, whose
        /// archive book code is set (neither '' nor '0'). The member number must also belong to a
        /// non-deleted tbmemberinfo row, and that subquery does not check shop.
        /// </summary>
        public ArrayList SelHaveArchivesBookCodeMemberCode()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select t1. * from tbMemberData as t1 where  t1.ArchivesBookCode<>''");
            strSql.Append(" and   t1.ArchivesBookCode<>'0' ");
            strSql.Append(" and t1.shopCode='" + RunTimeData.Instance.CurrentOperator.ShopCode + "'");
            strSql.Append(" and t1.membercode in (select MemberNum from tbmemberinfo where DeleteState=0)");
            IList<MemberData> lstMemberData = LoadListFroSQL<MemberData>(strSql.ToString(), "t1");
            ArrayList lstMemberCode = new ArrayList();
            foreach (MemberData md in lstMemberData)
            {
                lstMemberCode.Add(md.MemberCode);
            }
            return lstMemberCode;
        }

        /// <summary>
        /// Works out the per-use sales amount and cost price of one unit on a times card and writes
        /// them through the ref parameters. On each early return, any ref value not yet assigned
        /// keeps what the caller passed in. Branches are tried in order: RestrictCode 30, then card
        /// AllTimes above 0, then a single boxed-goods item, then a price-weighted share across
        /// items.
        /// </summary>
        public void GetUnitSalesAndCost(string timesCardCode, string shopCode, string unitCode, ref decimal unitSales, ref decimal unitCostPrice)
        {
            MemberCardControl memberCardControl = new MemberCardControl();
            MemberTimesCard timesCard = memberCardControl.CheckTimesCard1(timesCardCode, shopCode);
            // If the card is not found, both outputs stay as passed.
            if (timesCard == null)
            {
                return;
            }
            //限次为零的，取卡类型及项目表中的业绩额
            if (30 == timesCard.RestrictCode)
            {
                // For RestrictCode 30, sales come from the card type's matter for this unit. If no
                // matter exists, an error is logged and both outputs stay as passed.
                CustomizationTimesCardMatter ct = new CustomizationTimesCardDAL().LoadMatter(
                    timesCard.CardTypeCode, unitCode, shopCode);
                if (ct == null)
                {
                    XLog.WriteError("读取卡类型失败！无法找到不限次卡的单次业绩额", null);
                    return;
                }
                try
                {
                    UnitInfo unit = (new UnitInfoDAL()).LoadByCode(unitCode, shopCode);
                    // Cost is a percentage of the unit price when CostType is "%", otherwise the
                    // fixed CostNum. Example: Price 200 with CostNum 15 and "%" gives 200/100*15 =
                    // 30.
                    unitCostPrice = unit.CostType == "%" ? unit.Price / 100M * unit.CostNum : unit.CostNum;
                    unitSales = ct.Performance;
                }
                catch
                {
                    // If loading or reading the unit fails, only unitSales is reset; unitCostPrice
                    // keeps its earlier value.
                    unitSales = 0;
                }
                return;
            }

            // The card's Sales total is spread over uses by the branches below.
            decimal allSales = timesCard.Sales;
            //如有次数，则按卡价格倍以次数所得

            if (timesCard.AllTimes > 0)
            {
                string sql = string.Format(
                    "select  price,a.unittypecode,case when costtype='%' then price*costnum/100 else costnum end costprice from tbMemberTimesCardItem a,tbunitinfo b where  a.unittypecode=b.code and a.timescardcode='{0}' and a.shopcode='{1}' and a.deletestate=0"
                    , EscapeSqlText(timesCardCode), EscapeSqlText(shopCode));

                IList masList = LoadListFroSQL(sql);
                decimal masAll = 0M;
                foreach (object[] mas in masList)
                {
                    masAll += Convert.ToDecimal(mas[0].ToString());
                    // The cost price comes from the last returned row whose unit code matches.
                    if (mas[1].ToString() == unitCode)
                    {
                        decimal unitPrice = Convert.ToDecimal(mas[0].ToString());
                        unitCostPrice = Convert.ToDecimal(mas[2].ToString());
                    }
                }
                try
                {
                    // Sales ignore item prices and divide the card total by AllTimes; for example,
                    // Sales 1000 over AllTimes 10 gives 100.
                    unitSales = allSales / timesCard.AllTimes;
                }
                catch
                {
                    unitSales = 0;
                }
                return;
            }

            //卡上仅一个时
            string sql1 =
                string.Format(
                    "select alltimes, PurchasePrice from tbMemberTimesCardItem a , dbo.tbGoodsInfo b where a.unittypecode=code and  timescardcode='{0}' and a.shopcode='{1}' and a.deletestate=0 and alltimes<100000 and source='前台购买套盒商品'",
                    EscapeSqlText(timesCardCode), EscapeSqlText(shopCode));
            // This runs only when card AllTimes is 0 or less. It needs exactly one front-desk
            // boxed-goods item row with alltimes under 100000; zero or several rows fall through.
            // Example: Sales 600, alltimes 6 and PurchasePrice 120 give sales 100 and cost 20.
            IList list1 = LoadListFroSQL(sql1);
            if (list1 != null && list1.Count == 1)
            {
                object[] list = (object[])list1[0];
                //单数量的服务项目收入为金额除以次数
                try
                {
                    unitSales = allSales / Convert.ToDecimal(list[0].ToString());
                    unitCostPrice = Convert.ToDecimal(list[1].ToString()) / Convert.ToDecimal(list[0].ToString());
                }
                catch
                {
                    // A zero alltimes or an unparsable value resets both outputs to 0.
                    unitSales = 0;
                    unitCostPrice = 0;
                }
                return;
            }

            //非限次且一次购买，业绩额默认为批发额
            string sq2 =
                   string.Format(
                       "select alltimes, PurchasePrice,isnull(results,0) from tbMemberTimesCardItem a , dbo.tbGoodsInfo b where a.unittypecode=code and  timescardcode='{0}' and a.shopcode='{1}' and a.deletestate=0 and alltimes=100000 and source='前台购买套盒商品'",
                       EscapeSqlText(timesCardCode), EscapeSqlText(shopCode));
            // The same single-row rule applies to items with alltimes exactly 100000. Sales come
            // from the results column (0 when null), and cost is PurchasePrice divided by 100000.
            IList list2 = LoadListFroSQL(sq2);
            if (list2 != null && list2.Count == 1)
            {
                object[] list = (object[])list2[0];
                try
                {
                    unitSales = decimal.Parse(list[2].ToString());
                    unitCostPrice = Convert.ToDecimal(list[1].ToString()) / Convert.ToDecimal(list[0].ToString());
                }
                catch
                {
                    unitSales = 0;
                    unitCostPrice = 0;
                }
                return;
            }

            //有多个按价格计算
            string sql2 =
                    string.Format(
                        "select  alltimes,alltimes * price,a.unittypecode,case when costtype='%' then price*costnum/100 else costnum end costprice ,price from tbMemberTimesCardItem a,tbunitinfo b where  a.unittypecode=b.code and a.timescardcode='{1}' and a.shopcode='{0}' and   b.shopcode='{0}' and  a.deletestate=0 and alltimes<100000", EscapeSqlText(shopCode),
                        EscapeSqlText(timesCardCode));

            // Each row gives alltimes, alltimes*price, unit code, cost price and price for items
            // under 100000 times. The placeholders are numbered so that {0} is shopCode and {1} is
            // timesCardCode, matching the argument order.
            IList masList2 = LoadListFroSQL(sql2);
            decimal masAll1 = 0M;
            decimal salesAll = 0M;//某次数乘某价格的总额
            decimal subSales = 0M;//当前项目次数乘价格额
            decimal priceAll = 0M;//某次数乘某价格的总次数

            // masAll1 totals unit prices and salesAll totals alltimes*price over all items. For
            // the item matching unitCode, the loop keeps its alltimes*price, its alltimes and its
            // cost price.
            foreach (object[] mas in masList2)
            {
                masAll1 += Convert.ToDecimal(mas[4].ToString());
                salesAll += Convert.ToDecimal(mas[1].ToString());
                if (mas[2].ToString() == unitCode)
                {
                    subSales = Convert.ToDecimal(mas[1].ToString());
                    priceAll = Convert.ToDecimal(mas[0].ToString());
                    unitCostPrice = Convert.ToDecimal(mas[3].ToString());
                }
            }
            try
            {
                // The card total is split by the item's share of list value, then divided by that
                // item's times. Example: A at 5 times 100 and B at 10 times 50 give salesAll 1000;
                // with Sales 800, unit A gets 500/1000*800/5 = 80. If every price is 0, the total
                // is divided by the item's times alone.
                if (masAll1 == 0M)
                {
                    unitSales = allSales / priceAll;
                }
                else
                    unitSales = subSales / salesAll * allSales / priceAll;
            }
            catch
            {
                // When unitCode matches no row, priceAll stays 0, the division throws, and
                // unitSales becomes 0.
                unitSales = 0;
            }

        }

        /// <summary>
        /// Returns raw rows joining tbmemberData and tbMemberInfo for non-deleted members whose
        /// data row has the given card code. select * yields every column of both tables per row.
        /// The join does not compare shop codes, so a member present in several shops can produce
        /// several rows.
        /// </summary>
        public IList GetMemberDataWithDeleteState(string entityCardCode)
        {
            string strSql = string.Format("select * from tbmemberData as data,tbMemberInfo as info where data.MemberCode=info.MemberNum " +
                " and info.deletestate=0 and entityCardCode='{0}'", EscapeSqlText(entityCardCode));
            return LoadListFroSQL(strSql);
        }
        /// <summary>
        /// Works like the method above but matches the value against either the data row's card
        /// code or the member's mobile number.
        /// </summary>
        public IList GetMemberDataListWithDeleteState(string entityCardCode)
        {
            string strSql = string.Format("select * from tbmemberData as data,tbMemberInfo as info where data.MemberCode=info.MemberNum " +
                " and info.deletestate=0 and (data.entityCardCode='{0}' or info.mobile='{0}')", EscapeSqlText(entityCardCode));
            return LoadListFroSQL(strSql);
        }
    }

}
