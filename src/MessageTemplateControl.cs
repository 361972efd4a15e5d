using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 短信模板控信
    /// </summary>
    public class MessageTemplateControl : LogicBase
    {
        MessageTemplateDAL _messageTemplateDAL = new MessageTemplateDAL();

        /// <summary>
        /// 构造函数
        /// </summary>
        public MessageTemplateControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public MessageTemplateControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }

        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            get { return typeof(XManager.Model.MessageTemplate); }
        }

        /// <summary>
        /// 获取所短信模板列表
        /// </summary>
        /// <returns></returns>
        public IList GetAllMessageTemplate()
        {
            return _messageTemplateDAL.GetAllMessageTemplate();
        }

        /// <summary>
        /// 删除短信模板(将模板删除状态设置为1)
        /// </summary>
        /// <param name="id">要删除的短信模板id</param>
        public void DelMessageTem(int id)
        {
            // This is a soft delete that sets the delete state to 1, so the row stays in the
            // table.
            _messageTemplateDAL.DelMessageTem(id);
        }

        /// <summary>
        /// 保存短信模板
        /// </summary>
        /// <param name="messageTemp">要保存的短信模板实体</param>
        public void SaveTemp(MessageTemplate messageTemp)
        {
            // SaveTemp is the typed save for templates. Save(object) is the generic path.
            _messageTemplateDAL.SaveTemp(messageTemp);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            _messageTemplateDAL.Save(target);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _messageTemplateDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            _messageTemplateDAL.SaveOrUpdate(target);
        }
    }
}
