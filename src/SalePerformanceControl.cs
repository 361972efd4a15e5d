/*
 * Serves sales-performance data to callers as a logic layer over SalePerformanceDAL. Most public
 * members forward their arguments unchanged to one shared DAL instance and return its result, so
 * lookups by consumption code, card code, date range, employee, position and shop are resolved
 * there. GetUnit, GetServiceMatter, GetPayMoney and GetServiceEmployee build SQL text here
 * instead. They pass every code through EscapeSql, run the query with LoadListFroSQL from
 * LogicBase and, for the first two, map each object[] row to a model by column position. The write
 * members each open a fresh XControl_Writer, queue objects, then save and commit in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 业绩相关
    /// </summary>
    public class SalePerformanceControl : LogicBase
    {
        public SalePerformanceControl()
        {
        }
        /// <summary>
        /// Passes the connection target to LogicBase; the parameterless constructor leaves the base
        /// default in place.
        /// </summary>
        public SalePerformanceControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        /// <summary>
        /// Single DAL instance used by every pass-through member below. It is created with its own
        /// parameterless constructor, so the connection target given to the second constructor is
        /// handed to the base class only, not to this instance.
        /// </summary>
        SalePerformanceDAL _salePerformanceDAL = new SalePerformanceDAL();
        /// <summary>
        /// Reports SalePerformance to LogicBase as this control's model type, although most members
        /// here return other model types.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(SalePerformance); }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal: ab'c becomes
        /// ab''c. A null input returns null, and string concatenation turns null into an empty
        /// string, so the queries below then compare against ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 取得业绩统计数据
        /// </summary>
        /// <returns></returns>
        public IList<ServicePerformance> GetServicePerformance()
        {
            // Returns the DAL's list object directly; this layer neither filters nor wraps it.
            return _salePerformanceDAL.GetServicePerformance();
        }

        /// <summary>
        /// 项目业绩详细
        /// </summary>
        /// <param name="typeCode">类型编码</param>
        /// <param name="employeeCode">员工编码</param>
        /// <returns></returns>
        public IList GetServiceEarningDetails(string typeCode, string employeeCode)
        {
            // typeCode and employeeCode are forwarded in that order; GetServiceEarningGoodsDetails
            // takes the same pair but returns typed result rows instead of an untyped IList.
            return _salePerformanceDAL.GetServiceEarningDetails(typeCode, employeeCode);
        }

        /// <summary>
        /// 项目业绩详细商品
        /// </summary>
        /// <param name="typeCode"></param>
        /// <param name="employeeCode"></param>
        /// <returns></returns>
        public IList<Model.EmployeeServicePerformanceEarningTotal.SalePerformanceResult> GetServiceEarningGoodsDetails(string typeCode, string employeeCode)
        {
            return _salePerformanceDAL.GetServiceEarningGoodsDetails(typeCode, employeeCode);
        }
        /// <summary>
        /// 保存方案结果方法
        /// </summary>
        /// <param name="target"></param>

        public void SaveResult(IList<Model.EmployeeServicePerformanceEarningTotal.SalePerformanceResult> target)
        {
            // All results share one writer, so one Save and one Commit cover the whole list. An
            // empty list still reaches both calls, and a null list throws at the foreach before
            // any writer call.
            XControl_Writer writer = new XControl_Writer();
            foreach(Model.EmployeeServicePerformanceEarningTotal.SalePerformanceResult obj in target)
            {
                writer.AddInsertObject(obj);
            }
            writer.Save();
            writer.Commit();
        }

        /// <summary>
        /// 经营分析-统计详细
        /// </summary>
        /// <param name="typeCode">类型编码</param>
        /// <param name="selaCode"></param>
        /// <param name="Content"></param>
        /// <returns></returns>
        public IList GetServiceEarningDetailsNum(string typeCode, string selaCode, string Content)
        {
            return _salePerformanceDAL.GetServiceEarningDetailsNum(typeCode, selaCode, Content);

        }

        /// <summary>
        /// 计算业绩
        /// </summary>

        public IList<Model.EmployeeServicePerformanceEarningTotal.SalePerformanceResult> GetPerforMance()
        {
            // Returns typed SalePerformanceResult rows, the same type SaveResult accepts, so its
            // output can be passed straight to SaveResult.
            return _salePerformanceDAL.GetPerforMance();
        }

        /// <summary>
        /// 计算方式对象
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public PerformanceCalculation GetSalaPerformanceByCode(string code)
        {
            // Returns one PerformanceCalculation for the code; the result for an unknown code is
            // whatever the DAL gives.
            return _salePerformanceDAL.GetSalaPerformanceByCode(code);
        }


        /// <summary>
        /// 计算绩效明细（挂账商品）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeArrearsUnit(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            // This and the other five-argument GetConsumptionCode... lookups take the date range
            // as plain strings and forward them unparsed, together with employee, position and
            // shop codes, in the same order; any date format rules live in the DAL.
            return _salePerformanceDAL.GetConsumptionCodeArrearsUnit(startDate, endData, employeecode, positionCode, ShopCode);
        }

        /// <summary>
        /// 计算绩效明细（期初挂账商品）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeArrearsFillCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeArrearsFillCard(startDate, endData, employeecode, positionCode, ShopCode);
        }

        /// <summary>
        /// 计算绩效明细（挂账商品（二次消费 次卡））
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeArrearsTimesCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeArrearsTimesCard(startDate, endData, employeecode, positionCode, ShopCode);
        }

        /// <summary>
        /// 计算绩效明细（挂账商品（二次消费 会员卡））
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeArrearsMemberCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeArrearsMemberCard(startDate, endData, employeecode, positionCode, ShopCode);
        }
        /// <summary>
        /// 计算绩效明细（消费商品）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeGood(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeGood(startDate, endData, employeecode, positionCode, ShopCode);
        }

        #region 计算绩效明细（挂账开卡）
        /// <summary>
        /// 计算绩效明细（挂账盒子）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeArrearsBox(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeArrearsBox(startDate, endData, employeecode, positionCode, ShopCode);
        }

        /// <summary>
        /// 计算绩效明细（挂账商品）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeArrearsGood(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeArrearsGood(startDate, endData, employeecode, positionCode, ShopCode);
        }

        /// <summary>
        /// 计算绩效明细（挂账会员卡）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeMemberCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeMemberCard(startDate, endData, employeecode, positionCode, ShopCode);
        }
        /// <summary>
        /// 计算绩效明细（挂帐次数卡）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeTimesCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeTimesCard(startDate, endData, employeecode, positionCode, ShopCode);
        }

        /// <summary>
        /// 计算绩效明细（挂账额充卡）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeFillCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeFillCard(startDate, endData, employeecode, positionCode, ShopCode);
        }

        /// <summary>
        /// 计算绩效明细（挂账开卡盒子）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeBox(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeBox(startDate, endData, employeecode, positionCode, ShopCode);
        }

        /// <summary>
        /// 计算绩效明细（消费项目）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <param name="positionCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetConsumptionCodeUnit(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _salePerformanceDAL.GetConsumptionCodeUnit(startDate, endData, employeecode, positionCode, ShopCode);
        }
        #endregion

        /// <summary>
        /// 计算绩效明细（消费）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endData"></param>
        /// <param name="employeecode"></param>
        /// <returns></returns>
        public IList GetConsumptionCode(string startDate, string endData, string employeecode)
        {
            // Unlike the five-argument variants, this lookup and GetServiceCode filter by date
            // range and employee only, with no position or shop code.
            return _salePerformanceDAL.GetConsumptionCode(startDate, endData, employeecode);
        }

        /// <summary>
        /// 计算服务业绩明细（挂账服务）
        /// </summary>
        /// <param name="startData"></param>
        /// <param name="endDate"></param>
        /// <param name="employeecode"></param>
        /// <returns></returns>
        public IList GetServiceCode(string startData, string endDate, string employeecode)
        {
            return _salePerformanceDAL.GetServiceCode(startData, endDate, employeecode);
        }

        /// <summary>
        /// 计算绩效--取得业绩金额
        /// </summary>
        /// <param name="consumptioncode"></param>
        /// <returns></returns>
        public IList<Model.EmployeeServicePerformanceEarningTotal.ConsumptioniPayTypePart> GetConsumptioniPayTypePart(string consumptioncode)
        { return _salePerformanceDAL.GetConsumptioniPayTypePart(consumptioncode); }

        /// <summary>
        /// 计算绩效--提成人员
        /// </summary>
        /// <param name="consumptioncode"></param>
        /// <returns></returns>
        public IList<Model.EmployeeServicePerformanceEarningTotal.ConsumptionRoyaltPart> GetConsumptionRoyaltPart(string consumptioncode)
        { return _salePerformanceDAL.GetConsumptionRoyaltPart(consumptioncode); }

        /// <summary>
        /// 次卡
        /// </summary>
        /// <param name="cardCode"></param>
        /// <returns></returns>
        public MemberTimesCard GetMemberTimesCard(string cardCode)
        {
            return _salePerformanceDAL.GetMemberTimesCard(cardCode);
        }

        /// <summary>
        /// 次卡项目
        /// </summary>
        /// <param name="cardCode"></param>
        /// <returns></returns>
        public IList<MemberTimesCardItem> GetMemberTimesCardItem(string cardCode)
        {
            // Takes the same card code as GetMemberTimesCard, so the two can be paired to get a
            // card and its items.
            return _salePerformanceDAL.GetMemberTimesCardItem(cardCode);
        }

        /// <summary>
        /// 获取项目标准信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public UnitInfo GetUnitInfo(string code)
        {
            return _salePerformanceDAL.GetUnitInfo(code);
        }

        /// <summary>
        /// 获取商品标准信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public GoodsInfo GetGoodsInfo(string code)
        {
            return _salePerformanceDAL.GetGoodsInfo(code);
        }

        /// <summary>
        /// 疗程卡定制方案
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public CustomizationTimesCardMatter GetCustomizationTimesCardMatter(string code) {
            return _salePerformanceDAL.GetCustomizationTimesCardMatter(code);
        }

        /// <summary>
        /// 删除表tbConsumptionInformation数据
        /// </summary>
        public void TruncateTabel()
        {
            // According to its summary this clears tbConsumptionInformation, the table GetUnit
            // reads, so GetUnit called afterwards finds no rows and returns an empty list unless
            // the table is refilled first.
            _salePerformanceDAL.TruncateTabel();
        }

        /// <summary>
        /// 提成
        /// </summary>
        /// <param name="consumptioncode"></param>
        /// <returns></returns>
        public IList<Model.EmployeeServicePerformanceEarningTotal.CompumptionPart> GetUnit(string consumptioncode)
        {
            // For each '项目' row of one consumption, returns the fraction of that consumption's
            // total sales the row makes up. The self-join pairs each m1 row with every row of the
            // same code in m2, of any type, and grouping by m1's columns makes sum(m2.sales) the
            // consumption total. Example: a 项目 row with sales 30 and a row of another type with 70
            // give the 项目 row 30/100 = 0.3. Codes whose total is 0 are excluded, so the division
            // never divides by zero and such a consumption returns no rows.
            string strSQL = @"select m1.consumptioncode,m1.consumegoodscode,m1.consumegoodsname,m1.sales/sum(m2.sales) as sales,m1.membercardcode,m1.consumptionOrder
                                from  tbConsumptionInformation m1 inner join tbConsumptionInformation  m2 
                           on m1.consumptioncode=m2.consumptioncode where  m1.consumptioncode='" + EscapeSql(consumptioncode) + @"'
                           and m1.consumptiontype='项目'
                           and m2.consumptioncode not in(select t1.consumptioncode from (select sum(sales) as sales,consumptioncode from tbConsumptionInformation   group by consumptioncode) t1 where t1.sales=0) 
                            group by m1.consumptioncode,m1.sales,m1.membercardcode,m1.consumegoodscode,m1.consumegoodsname,m1.consumptionOrder";
            // Each row is read as object[] with columns in SELECT order: code, goods code, goods
            // name, share, member card code, order.
            IList list = base.LoadListFroSQL(strSQL);
            // Capacity is preset to the row count because exactly one part is built per row.
            IList<Model.EmployeeServicePerformanceEarningTotal.CompumptionPart> results = new List<Model.EmployeeServicePerformanceEarningTotal.CompumptionPart>(list.Count);
            foreach (object[] row in list)
            {
                Model.EmployeeServicePerformanceEarningTotal.CompumptionPart result = new Model.EmployeeServicePerformanceEarningTotal.CompumptionPart();
                result.ConsumptionCode = row[0].ToString();
                result.ConsumeGoodsCode = row[1].ToString();
                result.ConsumeGoodsName = row[2].ToString();
                // Sales receives the ratio from the query rather than an amount; with non-negative
                // sales it lies between 0 and 1.
                result.Sales = Convert.ToDecimal(row[3]);
                result.MemberCardCode = row[4].ToString();
                result.ConsumptionOrder = row[5].ToString();
                results.Add(result);
            }
            return results;
        }

        /// <summary>
        /// 疗程卡
        /// </summary>
        /// <param name="consumptioncode"></param>
        /// <returns></returns>
        public IList<Model.EmployeeServicePerformanceEarningTotal.ServiceMatterPart> GetServiceMatter(string consumptioncode)
        {
            // The consumption code is matched against the ticketnum column of
            // tbMemberTimesCardServiceMatter, so one consumption can yield several service rows,
            // each mapped to its own part.
            string strSQL = @"select ticketnum,servicestamp,timescardcode,employeenum,unitcode from tbMemberTimesCardServiceMatter where ticketnum='" + EscapeSql(consumptioncode) + "'";
            IList list = base.LoadListFroSQL(strSQL);
            IList<Model.EmployeeServicePerformanceEarningTotal.ServiceMatterPart> results = new List<Model.EmployeeServicePerformanceEarningTotal.ServiceMatterPart>();
            foreach (object[] row in list)
            {
                Model.EmployeeServicePerformanceEarningTotal.ServiceMatterPart result = new Model.EmployeeServicePerformanceEarningTotal.ServiceMatterPart();
                result.TicketNum = row[0].ToString();
                result.ServiceStamp = row[1].ToString();
                // Property names differ from the columns: TimeCardCode takes timescardcode and
                // EmployeeCode takes employeenum; indices follow the SELECT list.
                result.TimeCardCode = row[2].ToString();
                result.EmployeeCode = row[3].ToString();
                result.UnitCode = row[4].ToString();
                results.Add(result);
            }
            return results;
        }

        /// <summary>
        /// 实际付款
        /// </summary>
        /// <param name="consumptioncode"></param>
        /// <returns></returns>
        public IList GetPayMoney(string consumptioncode)
        {
            // Unlike GetUnit, the rows come back unmapped; each holds pay type code, pay type name
            // and money in that column order.
            string strSQL = @"select paytypecode,paytypename,money from tbConsumptionForPayMatter where consumptioncode='" + EscapeSql(consumptioncode) + "'";
            return base.LoadListFroSQL(strSQL);
        }

        /// <summary>
        /// 服务提成表
        /// </summary>
        /// <param name="consumptioncode"></param>
        /// <param name="consumegoodscode"></param>
        /// <returns></returns>
        public IList GetServiceEmployee(string consumptioncode, string consumegoodscode)
        {
            // Both codes are escaped separately and must both match; each returned row holds a
            // single employeecode column, so several employees on one item give several rows.
            string strSQL = @" select employeecode from tbConsumptionRoyalty  where consumptioncode='" + EscapeSql(consumptioncode) + "' and consumegoodscode='" + EscapeSql(consumegoodscode) + "'";
            return LoadListFroSQL(strSQL);

        }

        public void Save(ServicePerformance target)
        {
            XControl_Writer writer = new XControl_Writer();
            writer.AddInsertObject(target);
            writer.Save();
            // Code is derived after Save, from whatever Id the writer has set by then, padded to
            // at least four digits: Id 7 gives 0007, Id 12345 gives 12345. It is assigned before
            // Commit runs.
            target.Code = target.Id.ToString("0000");
            writer.Commit();
        }
        /// <summary>
        /// Queues the object as an update rather than an insert; otherwise it follows the same Save
        /// then Commit order as Save.
        /// </summary>
        public void Update(object target)
        {
            XControl_Writer writer = new XControl_Writer();
            writer.AddUpdateObject(target);
            writer.Save();
            writer.Commit();
        }

        public void SaveOrUpdate(object target)
        {
            try
            {
                XControl_Writer writer = new XControl_Writer();
                writer.AddInsertOrUpdateObject(target);
                // SaveAndCommit does both steps in one call; the catch rethrows the exception, so
                // a failure still reaches the caller.
                writer.SaveAndCommit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
