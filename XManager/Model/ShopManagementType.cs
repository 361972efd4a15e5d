/*
 * A type of shop-management entry; ShopManagement rows refer to its Code through
 * ShopManagementTypeCode.
 */
namespace XManager.Model
{
    /// <summary>
    /// 店务管理类型
    /// </summary>
    public class ShopManagementType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }
    }
}
