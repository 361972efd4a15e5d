/*
 * Business logic for custom pay types. Reads are forwarded to one CustomPayTypeDAL instance, and
 * writes are queued on an XControl_Writer and committed. SaveNew derives the display code from the
 * database Id after inserting. SetOrderValue loads a record through LogicBase.LoadById and stores
 * it back through SaveOrUpdate.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class CustomPayTypeControl : LogicBase
    {
        private CustomPayTypeDAL _custompaytypedal = new CustomPayTypeDAL();
        #region 构造
        public CustomPayTypeControl() { }
        /// <summary>
        /// This constructor passes the chosen connection target to LogicBase; the parameterless one
        /// keeps the base default.
        /// </summary>
        public CustomPayTypeControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }
        #endregion
        protected override Type TargetType
        {
            get { return typeof(CustomPayType); }
        }

        /// <summary>
        /// 实现按照消费方式编码的正序，获取所有数据
        /// </summary>
        /// <returns></returns>
        public IList<CustomPayType> LoadCustomPayTypeInfoAll(string shopCode)
        {
            return _custompaytypedal.LoadCustomPayTypeInfoAll(shopCode);
        }

        public IList<CustomPayType> LoadCustomPayTypeList(string shopCode)
        {
            return _custompaytypedal.LoadCustomPayTypeList(shopCode);
        }

        /// <summary>
        /// 实现除了现金方式以外的其余消费方式数据
        /// </summary>
        /// <returns></returns>
        public IList<CustomPayType> LoadCustomPayTypeInfoCash(string shopCode)
        {
            return _custompaytypedal.LoadCustomPayTypeInfoCash(shopCode);
        }

        /// <summary>
        /// 根据传入的参数实现编码的最大编码加1
        /// </summary>
        /// <returns></returns>
        public string LoadCustomPayTypeByConsumptionCode(string shopCode)
        {
            return _custompaytypedal.LoadCustomPayTypeByConsumptionCode(shopCode);
        }

        /// <summary>
        /// 根据传入的参数实现名称的最大名称加1
        /// </summary>
        /// <returns></returns>
        public string LoadCustomPayTypeByConsumptionName(string shopCode)
        {
            return _custompaytypedal.LoadCustomPayTypeByConsumptionName(shopCode);
        }

        /// <summary>
        ///  启用
        /// </summary>
        /// <returns></returns>
        public CustomPayType IsEnabled(string code,string shopCode)
        {
            return _custompaytypedal.IsEnabled(code,shopCode);
        }

        /// <summary>
        /// 得到最大的ID
        /// </summary>
        /// <returns></returns>
        public Int64 GetMaximum(string shopCode)
        {
            return _custompaytypedal.GetMaximum(shopCode);
        }

        /// <summary>
        /// 保存新建类
        /// </summary>
        /// <param name="target">要保存的目标对象</param>
        public void Save(object target)
        {
            // The bool returned by SaveAndCommit is not passed on, since the method returns void.
            XControl_Writer writer = new XControl_Writer();
            writer.AddInsertObject(target);
            writer.SaveAndCommit();
        }

        /// <summary>
        /// 保存自定义交易数据
        /// </summary>
        /// <param name="target"></param>
        public void SaveNew(CustomPayType target)
        {
            XControl_Writer writer = new XControl_Writer();
            writer.AddInsertObject(target);
            writer.Save();
            // Save runs twice, once just above and again here; only the result of the second call
            // is checked. A failure is logged and nothing more is done, so Code is only set once
            // the save has succeeded.
            if (!writer.Save())
            {
                EventManagement em = new EventManagement();
                em.WriteError("保存失败！");
                return;
            }
            // In the custom format "C_000", the C and the underscore are copied literally and the
            // zeros pad the Id: Id 7 gives "C_007", and Id 1234 gives "C_1234".
            target.Code = target.Id.ToString("C_000");
            writer.SaveAndCommit();
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            XControl_Writer writer = new XControl_Writer();
            writer.AddUpdateObject(target);
            writer.SaveAndCommit();
        }
        //修改
        public void UpdateNew(CustomPayType unitType)
        {
            XControl_Writer writer = new XControl_Writer();    
            writer.AddUpdateObject(unitType);
            writer.SaveAndCommit();
        }
        //保存或修改
        public void SaveOrUpdate(object target)
        {
            // Any exception from building the writer or committing is thrown again, so callers see
            // the failure rather than a return value.
            try
            {
                XControl_Writer writer = new XControl_Writer();
                writer.AddInsertOrUpdateObject(target);
                writer.SaveAndCommit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 设置客消方式顺序
        /// </summary>
        /// <param name="id">客消方式Id</param>
        /// <param name="orderValue">顺序值</param>
        /// <returns>成功返回true则返回false</returns>
        public bool SetOrderValue(int id,int orderValue)
        {
            // LoadById resolves through TargetType to CustomPayType. The as cast yields null both
            // when no record exists and when the result is of another type, and either case
            // returns false.
            CustomPayType customPayType = LoadById(id) as CustomPayType;
            if (customPayType == null)
            {
                return false;
            }
            customPayType.OrderVale = orderValue;
            // True means no exception was thrown; the outcome of SaveAndCommit inside SaveOrUpdate
            // is not reflected in the result.
            SaveOrUpdate(customPayType);
            return true;

        }
    }
}
