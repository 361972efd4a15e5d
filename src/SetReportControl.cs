/*
 * Reads and saves report layout settings by forwarding each call to one SetReportDAL instance. A
 * setting is found by form name and location, and its item rows are linked by a code.
 * SetRrportSave writes items and header in one call, and both existence checks return the DAL's
 * bool unchanged.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 报表设计
    /// </summary>
    public class SetReportControl:LogicBase
    {
        /// <summary>
        /// One DAL instance from a field initializer; it does not see the connection target.
        /// </summary>
        private SetReportDAL _setReportDAL = new SetReportDAL();
        public SetReportControl():base()
        {
        }
        public SetReportControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        protected override Type TargetType
        {
            get
            {
                return typeof(SetReport);
            }
        }

        /// <summary>
        /// 设置报表信息
        /// </summary>
        /// <param name="formInfo">窗体名</param>
        /// <param name="location">站别</param>
        /// <returns></returns>
        public SetReport Load(string formInfo,string location)
        {
            // Returns one setting for a form and location; LoadByFormInfo below takes only the
            // form name and returns a list.
            return _setReportDAL.Load(formInfo,location);
        }

        public IList<SetReport> LoadByFormInfo(string formInfo)
        {
            return _setReportDAL.LoadByFormInfo(formInfo);
        }

        /// <summary>
        /// 报表设计子表信息
        /// </summary>
        /// <param name="code">关联主键</param>
        /// <returns></returns>
        public IList<SetReportItem> LoadItemByCode(string code)
        {
            return _setReportDAL.LoadItemByCode(code);
        }

        public bool SetRrportSave(IList<SetReportItem> items,SetReport mode)
        {
            // Items come first and the header second; both go to the DAL in one call, which
            // returns its success flag.
            return _setReportDAL.SetRrportSave(items, mode);
        }

        /// <summary>
        /// 获取公式所对应的对象是否是宏
        /// </summary>
        /// <returns></returns>
        public SetReport GetByExpressionName(string formInfo, string dgvname, string expressionName)
        {
            return _setReportDAL.GetByExpressionName(formInfo, dgvname, expressionName);
        }

        public bool TiteleExist(string text, string location)
        {
            return _setReportDAL.TiteleExist(text, location);
        }
        /// <summary>
        /// Checks text together with a numeric id, whereas TiteleExist pairs the text with a
        /// location string.
        /// </summary>
        public bool TextExist(string text, long id)
        {
            return _setReportDAL.TextExist(text, id);
        }
    }
}
