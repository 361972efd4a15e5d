/*
 * Mostly forwards calls: the ticket, card, item and goods methods go to one ServicePerformanceDAL
 * held in _service, and the ticket methods pass a fixed sale-kind text to TicketCodes or
 * ArrearsCodes. Its own queries read PerformanceCalculation schemes and the two stored result
 * entities, SalePerformanceResult and SelaEarningResult. TruncateTabel empties both result
 * entities. The date, employee, position and shop arguments of the forwarding methods are passed
 * through unchanged as text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;
using XManager.Model.EmployeeServicePerformanceEarningTotal;

namespace XManager.DAL
{
    /// <summary>
    /// 销售业绩数据访问：the tickets of a period by kind of sale (and their arrears repayments), the
    /// calculation schemes and the stored sale performance and commission rows. Ticket parts and
    /// card, item and goods lookups are those of ServicePerformanceDAL.
    /// </summary>
    public class SalePerformanceDAL : DALBase
    {
        /// <summary>
        /// Created with each instance and never replaced, so every forwarding call goes to the same
        /// object.
        /// </summary>
        private readonly ServicePerformanceDAL _service = new ServicePerformanceDAL();

        public IList<ServicePerformance> GetServicePerformance()
        {
            // Returns the ServicePerformanceDAL result object itself, unlike GetPerforMance, which
            // copies.
            return _service.GetServicePerformance();
        }

        public PerformanceCalculation GetSalaPerformanceByCode(string code)
        {
            // When several schemes share the code, the one with the lowest Id is returned.
            return QueryFirst<PerformanceCalculation>("from PerformanceCalculation p where p.Code = :code order by p.Id", "code", code);
        }

        #region 结果

        public IList<SalePerformanceResult> GetPerforMance()
        {
            // All rows, in Id order, are copied into a fresh List, so the caller can change the
            // result without touching the list that Query returned.
            return new List<SalePerformanceResult>(Query<SalePerformanceResult>("from SalePerformanceResult p order by p.Id"));
        }

        /// <summary>
        /// 提成明细 of a category and employee.
        /// </summary>
        public IList GetServiceEarningDetails(string typeCode, string employeeCode)
        {
            // ToList turns the typed result into a List of SelaEarningResult, which the
            // non-generic IList return type accepts.
            return Query<SelaEarningResult>("from SelaEarningResult e where e.类别编号 = :type and e.销售员工编号 = :employee order by e.Id", "type", typeCode, "employee", employeeCode).ToList();
        }

        /// <summary>
        /// 商品业绩明细 of a category and employee.
        /// </summary>
        public IList<SalePerformanceResult> GetServiceEarningGoodsDetails(string typeCode, string employeeCode)
        {
            // Only rows whose 销售类型 is 商品 are kept, in Id order.
            return Query<SalePerformanceResult>("from SalePerformanceResult p where p.类别编号 = :type and p.销售员工编号 = :employee and p.销售类型 = '商品' order by p.Id", "type", typeCode, "employee", employeeCode);
        }

        /// <summary>
        /// 提成明细 of a category and employee for one content (消费内容).
        /// </summary>
        public IList GetServiceEarningDetailsNum(string typeCode, string selaCode, string Content)
        {
            // Works like GetServiceEarningDetails, narrowed to one 消费内容; selaCode is matched
            // against 销售员工编号.
            return Query<SelaEarningResult>("from SelaEarningResult e where e.类别编号 = :type and e.销售员工编号 = :employee and e.消费内容 = :content order by e.Id", "type", typeCode, "employee", selaCode, "content", Content).ToList();
        }

        /// <summary>
        /// Clears the stored sale performance and commission rows.
        /// </summary>
        public void TruncateTabel()
        {
            // Both result tables are emptied with no filter, SalePerformanceResult first; nothing
            // is returned.
            Execute("delete from SalePerformanceResult");
            Execute("delete from SelaEarningResult");
        }

        #endregion

        #region 单据

        public IList GetConsumptionCodeGood(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            // This method and the five after it differ only in the kind text passed to
            // TicketCodes: 商品, 项目, 套盒, 充值, 办次卡 or 办会员卡.
            return _service.TicketCodes("商品", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeUnit(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.TicketCodes("项目", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeBox(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.TicketCodes("套盒", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeFillCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.TicketCodes("充值", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeTimesCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.TicketCodes("办次卡", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeMemberCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.TicketCodes("办会员卡", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeArrearsGood(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            // The arrears methods mirror the ticket ones with the same six kind texts, but call
            // ArrearsCodes instead.
            return _service.ArrearsCodes("商品", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeArrearsUnit(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.ArrearsCodes("项目", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeArrearsBox(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.ArrearsCodes("套盒", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeArrearsFillCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.ArrearsCodes("充值", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeArrearsTimesCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.ArrearsCodes("办次卡", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCodeArrearsMemberCard(string startDate, string endData, string employeecode, string positionCode, string ShopCode)
        {
            return _service.ArrearsCodes("办会员卡", startDate, endData, employeecode, positionCode, ShopCode);
        }

        public IList GetConsumptionCode(string startDate, string endData, string employeecode)
        {
            // Takes no kind, position or shop, unlike the methods above, and forwards its three
            // texts as given.
            return _service.GetConsumptionCode(startDate, endData, employeecode);
        }

        public IList GetServiceCode(string startData, string endDate, string employeecode)
        {
            return _service.GetServiceCode(startData, endDate, employeecode);
        }

        public IList<ConsumptioniPayTypePart> GetConsumptioniPayTypePart(string consumptioncode)
        {
            // Returns the payment parts of one ticket, exactly as ServicePerformanceDAL returns
            // them.
            return _service.GetConsumptioniPayTypePart(consumptioncode);
        }

        public IList<ConsumptionRoyaltPart> GetConsumptionRoyaltPart(string consumptioncode)
        {
            // Returns the royalty parts of one ticket; the second argument of RoyaltyParts is left
            // null here.
            return _service.RoyaltyParts(consumptioncode, null);
        }

        #endregion

        #region 卡、项目、商品

        public MemberTimesCard GetMemberTimesCard(string cardCode)
        {
            // The card, item and goods lookups below forward their code unchanged and return the
            // ServicePerformanceDAL result as it is.
            return _service.GetMemberTimesCard(cardCode);
        }

        public IList<MemberTimesCardItem> GetMemberTimesCardItem(string cardCode)
        {
            // Returns the items of the times card with this code, from ServicePerformanceDAL.
            return _service.GetMemberTimesCardItem(cardCode);
        }

        public UnitInfo GetUnitInfo(string code)
        {
            return _service.GetUnitInfo(code);
        }

        public GoodsInfo GetGoodsInfo(string code)
        {
            return _service.GetGoodsInfo(code);
        }

        public CustomizationTimesCardMatter GetCustomizationTimesCardMatter(string code)
        {
            return _service.GetCustomizationTimesCardMatter(code);
        }

        #endregion
    }
}
