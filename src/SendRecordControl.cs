/*
 * Reads and writes member send records directly through LogicBase and XControl_Writer, without a
 * DAL class. SendInfo is a plain holder for a phone number, name, reason text and send time. The
 * read builds an HQL query by concatenation, and each write creates its own writer and commits at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Logic;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// Every property is a string over a backing field with no validation; even the send time is
    /// kept as a string, not a DateTime.
    /// </summary>
    public class SendInfo
    {
        private string _tel;

        public string Tel
        {
            get { return _tel; }
            set { _tel = value; }
        }
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _resion;

        public string Resion
        {
            get { return _resion; }
            set { _resion = value; }
        }
        private string _sendTime;

        public string SendTime
        {
            get { return _sendTime; }
            set { _sendTime = value; }
        }
    }


    /// <summary>
    /// 会员发送记录
    /// </summary>
    public class SendRecordControl : LogicBase
    {
        public SendRecordControl()
            : base()
        {

        }
        public SendRecordControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {

        }
        protected override Type TargetType
        {
            get
            {
                return typeof(SendRecords);
            }
        }

        /// <summary>
        /// 根据日期、门店获取会员发送记录
        /// </summary>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="ShopCode">门店编码</param>
        /// <returns></returns>
        public IList<SendRecords> GetSendRecords(DateTime start, DateTime end, string ShopCode)
        {
            // Doubles single quotes so the shop code stays inside its quoted literal; a null code
            // becomes an empty literal after concatenation.
            string safeShopCode = ShopCode == null ? null : ShopCode.Replace("'", "''");
            // The upper bound is midnight of the day after end, and BETWEEN includes both ends, so
            // the whole end day is covered, plus anything stamped exactly at that next midnight.
            // The time of day on start and end is dropped.
            string hqlWhere = "from XManager.Model.SendRecords where SendDate between '" + start.Date.ToString("yyyy-MM-dd")
                + "' and '" + end.AddDays(1).ToString("yyyy-MM-dd") + "' and shopcode='" + safeShopCode + "' order by id";
            return base.LoadListFromHQL<SendRecords>(hqlWhere);
        }

        /// <summary>
        /// 保存会员发送记录
        /// </summary>
        /// <param name="target"></param>
        public void Save(Object target)
        {
            // Each call uses a new writer and commits immediately, so separate saves are not
            // grouped into one commit.
            XControl_Writer _writer = new XControl_Writer();
            _writer.AddInsertObject(target);
            _writer.SaveAndCommit();
        }
        /// <summary>
        /// 更新会员发送记录
        /// </summary>
        /// <param name="target"></param>
        public void Update(Object target)
        {
            XControl_Writer _writer = new XControl_Writer();
            _writer.AddUpdateObject(target);
            _writer.SaveAndCommit();
        }
        /// <summary>
        /// 保存或更新会员发送记录
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(Object target)
        {
            // Exceptions from the writer are rethrown to the caller.
            try
            {
                XControl_Writer _writer = new XControl_Writer();
                _writer.AddInsertOrUpdateObject(target);
                _writer.SaveAndCommit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
