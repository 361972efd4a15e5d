/*
 * Reads and saves PerformanceCalculationCash records by forwarding every call unchanged to one DAL
 * field. The readers come in pairs: consumption versus arrears, and a PO-prefixed form versus a
 * plain one. The list readers take no arguments, while the single-record readers take one string.
 * Nothing is held between calls.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using XManager.DAL;
using XManager.Common;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    public class PerformanceCalculationCashControl : LogicBase
    {
        /// <summary>
        /// Built without a connection target; only LogicBase receives the second constructor's
        /// target.
        /// </summary>
        private PerformanceCalculationCashDAL _performanceCalculationCashDAL = new PerformanceCalculationCashDAL();

        protected override Type TargetType
        {
            get { return typeof(PerformanceCalculationCash); }
        }

        public PerformanceCalculationCashControl()
             { }

        public PerformanceCalculationCashControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }
        /// <summary>
        /// 获取提成数据
        /// </summary>
        /// <returns></returns>
        public IList<PerformanceCalculationCash> GetPracticalOperationConsumePerformanceCalculation()
        {
            // No parameter narrows this query, so any filtering happens inside the DAL.
            return _performanceCalculationCashDAL.GetPracticalOperationConsumePerformanceCalculation();
        }

        /// <summary>
        /// 获取提成信息
        /// </summary>
        /// <returns></returns>
        public IList<PerformanceCalculationCash> GetConsumePerformanceCalculation()
        {
            return _performanceCalculationCashDAL.GetConsumePerformanceCalculation();
        }

        /// <summary>
        /// 获取提成数据-欠款
        /// </summary>
        /// <returns></returns>
        public IList<PerformanceCalculationCash> GetPracticalOperationArrearsPerformanceCalculation()
        {
            return _performanceCalculationCashDAL.GetPracticalOperationArrearsPerformanceCalculation();
        }

        /// <summary>
        /// 获取提成信息-欠款
        /// </summary>
        /// <returns></returns>
        public IList<PerformanceCalculationCash> GetArrearsPerformanceCalculation()
        {
            return _performanceCalculationCashDAL.GetArrearsPerformanceCalculation();
        }



        /// <summary>
        /// 根据对象保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(PerformanceCalculationCash target)
        {
            // Takes the typed record, unlike Update, which accepts any object; a caller holding
            // only an object must cast before saving.
            _performanceCalculationCashDAL.Save(target);
        }

        /// <summary>
        /// 根据对象更新
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _performanceCalculationCashDAL.Update(target);
        }

        /// <summary>
        /// 根据消费单号检索：按照现金计算提成的方式，、
        /// </summary>
        /// <param name="shopcode">门店单号</param>
        public PerformanceCalculationCash GetPOConsumePayType(string shopcode)
        {
            // The string is passed on unchanged, and the single record returned is whatever the
            // DAL yields.
            return _performanceCalculationCashDAL.GetPOConsumePayType(shopcode);
        }

        /// <summary>
        /// 根据欠款单号检索：按照现金计算提成的方式，、
        /// </summary>
        /// <param name="shopcode">门店单号</param>
        public PerformanceCalculationCash GetPOArrearagePayType(string shopcode)
        {
            // Arrears counterpart of the PO consumption lookup above, with the same one-string
            // contract.
            return _performanceCalculationCashDAL.GetPOArrearagePayType(shopcode);
        }

        /// <summary>
        /// 根据消费单号检索：按照现金计算提成的方式，、
        /// </summary>
        /// <param name="shopcode">门店单号</param>
        public PerformanceCalculationCash GetConsumePayType(string shopcode)
        {
            // Plain form of the consumption lookup; choose it or the PO form to match the records
            // being read.
            return _performanceCalculationCashDAL.GetConsumePayType(shopcode);
        }

        /// <summary>
        /// 根据欠款单号检索：按照现金计算提成的方式，、
        /// </summary>
        /// <param name="shopcode">门店单号</param>
        public PerformanceCalculationCash GetArrearagePayType(string shopcode)
        {
            // Plain form of the arrears lookup.
            return _performanceCalculationCashDAL.GetArrearagePayType(shopcode);
        }
    }
}
