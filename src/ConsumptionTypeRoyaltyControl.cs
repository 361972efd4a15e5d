/*
 * Loads, saves and deletes per-consumption-type commission settings through one
 * ConsumptionTypeRoyaltyDAL. Each method forwards its arguments unchanged and returns the DAL's
 * list or success flag. Loads filter by shop, consumption type, job, type and type code in
 * different combinations. DeleteJob removes a job's entries, and saving comes in single-object and
 * list forms.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;

using XManager.Common;
using XManager.DAL;
using XManager.Model;


namespace XManager.Logic
{
    public class ConsumptionTypeRoyaltyControl : LogicBase
    {
        /// <summary>
        /// Built with the DAL's parameterless constructor, so a connection target passed to the
        /// second constructor reaches only LogicBase.
        /// </summary>
        private ConsumptionTypeRoyaltyDAL _consumptionTypeRoyaltyDAL = new ConsumptionTypeRoyaltyDAL();

        public ConsumptionTypeRoyaltyControl() { }
        public ConsumptionTypeRoyaltyControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        protected override Type TargetType
        {
            // Reports ConsumptionTypeRoyalty to LogicBase as this control's entity type.
            get { return typeof(ConsumptionTypeRoyalty); }
        }

        /// <summary>
        /// Job-code query; its argument order differs from Load, which takes an item code before
        /// the job code.
        /// </summary>
        public IList<ConsumptionTypeRoyalty> LoadJobcode(string shopCode, string ConsumptionType, string jobCode, string Type, string TypeCode)
        {
            return _consumptionTypeRoyaltyDAL.LoadJobcode(shopCode, ConsumptionType, jobCode, Type, TypeCode);
        }

        /// <summary>
        /// 获取职务的消费类型提成
        /// </summary>
        /// <param name="jobCode">职务编号</param>
        /// <returns>消费类型提成集合</returns>
        public IList<ConsumptionTypeRoyalty> LoadJobList(string jobCode)
        {
            return _consumptionTypeRoyaltyDAL.LoadJobList(jobCode);
        }

        /// <summary>
        /// 移除消费类型提成
        /// </summary>
        /// <param name="jobCode">职务编号</param>
        public void DeleteJob(string jobCode)
        {
            _consumptionTypeRoyaltyDAL.DeleteJob(jobCode);
        }

        /// <summary>
        /// Six filters passed in the given order: shop, consumption type, item code, job code,
        /// type, type code.
        /// </summary>
        public IList<ConsumptionTypeRoyalty> Load(string shopCode, string ConsumptionType, string Code, string JobCode, string Type, string TypeCode)
        {
            return _consumptionTypeRoyaltyDAL.Load(shopCode, ConsumptionType, Code, JobCode, Type, TypeCode);
        }

        /// <summary>
        /// Takes a name and a job name where Load takes codes, and passes them straight through.
        /// </summary>
        public IList<ConsumptionTypeRoyalty> Load1(string shopcode, string type, string name, string JobName, string TypeCode)
        {
            return _consumptionTypeRoyaltyDAL.Load1(shopcode, type, name, JobName, TypeCode);
        }

        /// <summary>
        /// 保存，从产品信息处添加 单个
        /// </summary>
        /// <param name="target">保存的对象</param>
        /// <returns>是否成功</returns>
        public bool Save(object target)
        {
            // Returns the DAL's bool unchanged, with no exception handling here.
            return _consumptionTypeRoyaltyDAL.Save(target);
        }

        public bool Update(object target)
        {
            // Same as Save but calls the DAL's Update.
            return _consumptionTypeRoyaltyDAL.Update(target);
        }
        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="consumptiontyperoyaltylist">消费类型提成集合</param>
        /// <returns>是否成功</returns>
        public bool SaveOrUpdate(IList<ConsumptionTypeRoyalty> consumptiontyperoyaltylist)
        {
            // The whole list goes to the DAL in a single call.
            return _consumptionTypeRoyaltyDAL.SaveOrUpdate(consumptiontyperoyaltylist);
        }


    }
}
