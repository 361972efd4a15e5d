/*
 * Gives the logic layer access to service performance, earning and royalty data through one
 * ServicePerformanceDAL held per instance. Each public method passes its arguments to the DAL
 * method of the same name and returns the result unchanged. The class computes, validates and
 * caches nothing itself. The reads fall into groups: performance definitions, consumption and
 * pay-type breakdowns, item lookups by code, per-employee totals, and item lists by consumption
 * code. The writes are Save, SaveResult, SaveEarningResult, Update, SaveOrUpdate and the two
 * TruncateTabel methods, and none of them returns a value here.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System.Collections;
using XManager.Model.EmployeeServicePerformanceEarningTotal;
using Newtonsoft.Json.Linq;
namespace XManager.Logic
{
    public class ServicePerformanceControl : LogicBase
    {
        /// <summary>
        /// Created by the field initializer for both constructors, so the connection target reaches
        /// only LogicBase.
        /// </summary>
        private ServicePerformanceDAL _servicePerformanceDAL = new ServicePerformanceDAL();

        public ServicePerformanceControl()
        { 
        }

        public ServicePerformanceControl(ConnectionTargetType connectionTarget)
            :base(connectionTarget)
        {
        }

        protected override System.Type TargetType
        {
            get { return typeof(ServicePerformance); }
        }

        public IList<ServicePerformance> GetServicePerformance()
        {
            return _servicePerformanceDAL.GetServicePerformance();
        }

        public ServicePerformance GetServicePerformanceByCode(string code)
        {
            return _servicePerformanceDAL.GetServicePerformanceByCode(code);
        }

        /// <summary>
        /// Dates arrive here as strings, not DateTime, and are forwarded without parsing or
        /// validation.
        /// </summary>
        public IList GetConsumptionCode(string startDate, string endData, string employeecode)
        {
            return _servicePerformanceDAL.GetConsumptionCode(startDate, endData, employeecode);
        }

        public IList GetServiceCode(string startData, string endDate, string employeecode)
        {
            return _servicePerformanceDAL.GetServiceCode(startData, endDate, employeecode);
        }
        
        /// <summary>
        /// Takes typeCode and employeeCode, with no date range, unlike the two lookups above.
        /// </summary>
        public IList GetServiceEarningDetails(string typeCode, string employeeCode)
        {
            return _servicePerformanceDAL.GetServiceEarningDetails(typeCode, employeeCode);
        }

        public IList GetConsumptionInfo(string consumptioncode, string unitCode)
        {
            return _servicePerformanceDAL.GetConsumptionInfo(consumptioncode, unitCode);
        }

        /// <summary>
        /// Adds consumptionorder to the two keys used by GetConsumptionInfo. All three strings are
        /// passed on as given.
        /// </summary>
        public IList GetConsumptionUnitInfo(string consumptioncode, string unitCode, string consumptionorder)
        {
            return _servicePerformanceDAL.GetConsumptionUnitInfo(consumptioncode, unitCode, consumptionorder);
        }

        /// <summary>
        /// Returns a decimal straight from the DAL for the same three keys as
        /// GetConsumptionUnitInfo.
        /// </summary>
        public decimal GetSales(string consumptioncode, string unitCode, string consumptionorder)
        {
            return _servicePerformanceDAL.GetSales(consumptioncode, unitCode, consumptionorder);
        }

        /// <summary>
        /// Shop-scoped variant. GetConsumptioniPayTypePart below takes only the consumption code.
        /// </summary>
        public IList<ConsumptioniPayTypePart> GetSaleConsumptioniPayTypePart(string consumptioncode, string ShopCode) 
        {
            return _servicePerformanceDAL.GetSaleConsumptioniPayTypePart(consumptioncode, ShopCode); 
        }

        public IList<ConsumptioniPayTypePart> GetConsumptioniPayTypePart(string consumptioncode)
        {
            return _servicePerformanceDAL.GetConsumptioniPayTypePart(consumptioncode);
        }

        /// <summary>
        /// Of the royalty-part reads that follow, only GetSaleArrearsRoyaltPart also takes
        /// customType. GetFillSaleConsumptionRoyaltPart at the end of the class takes only the
        /// consumption code.
        /// </summary>
        public IList<ConsumptionRoyaltPart> GetUnitSaleConsumptionRoyaltPart(string consumptioncode, string ShopCode)
        {
            return _servicePerformanceDAL.GetUnitSaleConsumptionRoyaltPart(consumptioncode, ShopCode);
        }

        public IList<ConsumptionRoyaltPart> GetSaleConsumptionRoyaltPart(string consumptioncode, string ShopCode)
        {
            return _servicePerformanceDAL.GetSaleConsumptionRoyaltPart(consumptioncode, ShopCode);
        }

        public IList<ConsumptionRoyaltPart> GetSaleArrearsRoyaltPart(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetSaleArrearsRoyaltPart(consumptioncode, customType, ShopCode);
        }

        public IList<ConsumptionRoyaltPart> GetConsumptionRoyaltPart(string consumptioncode, string ShopCode)
        {
            return _servicePerformanceDAL.GetConsumptionRoyaltPart(consumptioncode, ShopCode);
        }

        /// <summary>
        /// The card and its item list are fetched by separate calls that use the same cardCode.
        /// </summary>
        public MemberTimesCard GetMemberTimesCard(string cardCode)
        {
            return _servicePerformanceDAL.GetMemberTimesCard(cardCode);
        }

        public IList<MemberTimesCardItem> GetMemberTimesCardItem(string cardCode)
        {
            return _servicePerformanceDAL.GetMemberTimesCardItem(cardCode);
        }

        /// <summary>
        /// GetUnitInfo and GetGoodsInfo each have a shop-scoped overload and an overload keyed by
        /// code alone.
        /// </summary>
        public UnitInfo GetUnitInfo(string code, string ShopCode)
        {
            return _servicePerformanceDAL.GetUnitInfo(code, ShopCode);
        }
        public UnitInfo GetUnitInfo(string code)
        {
            return _servicePerformanceDAL.GetUnitInfo(code);
        }

        public GoodsInfo GetGoodsInfo(string code, string ShopCode)
        {
            return _servicePerformanceDAL.GetGoodsInfo(code, ShopCode);
        }
        public GoodsInfo GetGoodsInfo(string code)
        {
            return _servicePerformanceDAL.GetGoodsInfo(code);
        }

        public CustomizationTimesCardMatter GetCustomizationTimesCardMatter(string code)
        {
            return _servicePerformanceDAL.GetCustomizationTimesCardMatter(code);
        }

        /// <summary>
        /// Both truncate methods take no arguments and return nothing, so there is no result to
        /// check here; they only forward the call.
        /// </summary>
        public void TruncateTabel()
        {
            _servicePerformanceDAL.TruncateTabel();
        }
        public void TruncateTabel1()
        {
            _servicePerformanceDAL.TruncateTabel1();
        }

        /// <summary>
        /// Per-employee figures keyed by employeecode and typecode: amounts come back as decimal
        /// and counts as int.
        /// </summary>
        public decimal GetPerformance(string employeecode, string typecode)
        {
            return _servicePerformanceDAL.GetPerformance(employeecode, typecode);
        }

        public decimal GetEarning(string employeecode, string typecode)
        {
            return _servicePerformanceDAL.GetEarning(employeecode, typecode);
        }

        public int GetPerformanceCount(string employeecode, string typecode)
        {
            return _servicePerformanceDAL.GetPerformanceCount(employeecode, typecode);
        }

        /// <summary>
        /// The spUnit methods come in pairs of amount and count, each with a NotspUnit variant that
        /// takes the same three arguments.
        /// </summary>
        public decimal GetPerformanceMoney(string employeecode, string typecode, string spUnit)
        {
            return _servicePerformanceDAL.GetPerformanceMoney(employeecode, typecode, spUnit);
        }

        public int GetPerformanceMoneyNum(string employeecode, string typecode, string spUnit)
        {
            return _servicePerformanceDAL.GetPerformanceMoneyNum(employeecode, typecode, spUnit);
        }

        public decimal GetPerformanceMoneyNotspUnit(string employeecode, string typecode, string spUnit)
        {
            return _servicePerformanceDAL.GetPerformanceMoneyNotspUnit(employeecode, typecode, spUnit);
        }

        public int GetPerformanceMoneyNumNotspUnit(string employeecode, string typecode, string spUnit)
        {
            return _servicePerformanceDAL.GetPerformanceMoneyNumNotspUnit(employeecode, typecode, spUnit);
        }

        /// <summary>
        /// The type and string dates are passed straight through, and the int count comes back
        /// unchanged.
        /// </summary>
        public int GetEmployeeTurnOrAppointNum(string employeecode, string startDate, string endDate, string type)
        {
            return _servicePerformanceDAL.GetEmployeeTurnOrAppointNum(employeecode, startDate, endDate, type);
        }

        /// <summary>
        /// The CompumptionPart methods from here to GetRecharge share the parameters
        /// consumptioncode, customType and ShopCode and differ only in the DAL method they call.
        /// </summary>
        public IList<CompumptionPart> GetGoods(string consumptioncode, string customType, string ShopCode) 
        { 
            return _servicePerformanceDAL.GetGoods(consumptioncode, customType, ShopCode); 
        }

        /// <summary>
        /// Arrears lists cover box, goods, fill card, times card, member card, unit and service
        /// unit. The non-arrears lists are GetGoods above and GetBox through GetRecharge below.
        /// </summary>
        public IList<CompumptionPart> GetArrearsBox(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetArrearsBox(consumptioncode, customType, ShopCode);
        }
        public IList<CompumptionPart> GetArrearsGoods(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetArrearsGoods(consumptioncode, customType, ShopCode);
        }
        public IList<CompumptionPart> GetArrearsFillCard(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetArrearsFillCard(consumptioncode, customType, ShopCode);
        }
        public IList<CompumptionPart> GetArrearsTimesCard(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetArrearsTimesCard(consumptioncode, customType, ShopCode);
        }
        public IList<CompumptionPart> GetArrearsMemberCard(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetArrearsMemberCard(consumptioncode, customType, ShopCode);
        }
        public IList<CompumptionPart> GetArrearsUnit(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetArrearsUnit(consumptioncode, customType, ShopCode);
        }
        public IList<CompumptionPart> GetServiceArrearsUnit(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetServiceArrearsUnit(consumptioncode, customType, ShopCode);
        }




        public IList<CompumptionPart> GetBox(string consumptioncode, string customType, string ShopCode) 
        { 
            return _servicePerformanceDAL.GetBox(consumptioncode, customType, ShopCode); 
        }

        public IList<CompumptionPart> GetUnit(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetUnit(consumptioncode, customType, ShopCode);
        }

        public IList<CompumptionPart> GetServiceUnit(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetServiceUnit(consumptioncode, customType, ShopCode);
        }

        public IList<CompumptionPart> GetMemberCard(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetMemberCard(consumptioncode, customType, ShopCode);
        }

        public IList<CompumptionPart> GetTimeCard(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetTimeCard(consumptioncode, customType, ShopCode);
        }

        public IList<CompumptionPart> GetRecharge(string consumptioncode, string customType, string ShopCode)
        {
            return _servicePerformanceDAL.GetRecharge(consumptioncode, customType, ShopCode);
        }

        /// <summary>
        /// Takes serviceperformance as its second key instead of customType.
        /// </summary>
        public IList<ServiceMatterPart> GetServiceMatter(string consumptioncode, string serviceperformance, string shopcode)
        {
            return _servicePerformanceDAL.GetServiceMatter(consumptioncode, serviceperformance, shopcode);
        }

        /// <summary>
        /// Takes no arguments and returns PerformanceResult rows, the same type that SaveResult
        /// writes.
        /// </summary>
        public IList<PerformanceResult> GetPerforMance()
        {
            return _servicePerformanceDAL.GetPerforMance();
        }

        public ServicePerformance GetServicePerformanceByName(string name)
        {
            return _servicePerformanceDAL.GetServicePerformanceByName(name);
        }

        /// <summary>
        /// Untyped IList, so callers cast the elements themselves.
        /// </summary>
        public IList GetPayMoney(string consumptioncode)
        {
            return _servicePerformanceDAL.GetPayMoney(consumptioncode);
        }

        public IList GetServiceEmployee(string consumptioncode, string consumegoodscode) 
        { 
            return _servicePerformanceDAL.GetServiceEmployee(consumptioncode, consumegoodscode); 
        }

        /// <summary>
        /// Save accepts only a ServicePerformance, while Update and SaveOrUpdate accept any object
        /// and pass it on untyped.
        /// </summary>
        public void Save(ServicePerformance target)
        { 
            _servicePerformanceDAL.Save(target); 
        }

        public void SaveResult(IList<PerformanceResult> target)
        {
            _servicePerformanceDAL.SaveResult(target);
        }

        /// <summary>
        /// EarningResult counterpart of SaveResult; both hand a whole list to the DAL in one call.
        /// </summary>
        public void SaveEarningResult(IList<EarningResult> target)
        {
            _servicePerformanceDAL.SaveEarningResult(target);
        }

        /// <summary>
        /// Returns nothing, unlike MobilePurviewControl.Update, which returns a bool.
        /// </summary>
        public void Update(object target)
        {
            _servicePerformanceDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        { 
            _servicePerformanceDAL.SaveOrUpdate(target); 
        }

        /// <summary>
        /// Takes only the consumption code, with no ShopCode, unlike most of the royalty-part reads
        /// above.
        /// </summary>
        public IList<ConsumptionRoyaltPart> GetFillSaleConsumptionRoyaltPart(string consumptioncode)
        { 
            return _servicePerformanceDAL.GetFillSaleConsumptionRoyaltPart(consumptioncode); 
        }

    }
}
