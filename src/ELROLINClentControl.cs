/*
 * Gives the rest of the program one entry point for member-code records. Every method forwards its
 * arguments to one ELROLINClentDAL held in a field and returns whatever that object returns, with
 * no checks or changes in between. TargetType reports ELROLINMemberCode to the LogicBase base
 * class.
 */
using System;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
       /// <summary>
   /// 静态会员本地控制
   /// </summary>
   public class ELROLINClentControl : LogicBase
    {
       /// <summary>
       /// Built by its own field initializer with no arguments, so the connectionTarget given to
       /// the second constructor reaches only the base class and not this DAL.
       /// </summary>
       private ELROLINClentDAL _elroLinClentDAL = new ELROLINClentDAL();

       /// <summary>
       /// 构建实例
       /// </summary>
       public ELROLINClentControl()
           : base()
       {
       }

       public ELROLINClentControl(ConnectionTargetType connectionTarget) : base(connectionTarget)
        {
        }

       public int GetResidualCode()
        {
            return _elroLinClentDAL.GetResidualCode();
        }

       public ELROLINMemberCode Load(string memberCode)
       {
           return _elroLinClentDAL.Load(memberCode);
       }

       //申请正式编码
       public ELROLINMemberCode ApplyMemberCode()
       {
           return _elroLinClentDAL.ApplyMemberCode();
       }
       protected override Type TargetType
       {
           get { return typeof(ELROLINMemberCode); }
       }

       #region   扩展方法
       public void Save(object target)
       {
           _elroLinClentDAL.Save(target);
       }

       public void Update(object target)
       {
           _elroLinClentDAL.Update(target);
       }

       public void SaveOrUpdate(object target)
       {
           _elroLinClentDAL.SaveOrUpdate(target);
       }
       #endregion 
    }
}
