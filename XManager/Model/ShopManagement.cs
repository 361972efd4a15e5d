namespace XManager.Model
{
    /// <summary>
    /// 店务管理：an entry of a management type; Isuse marks the ones in use.
    /// </summary>
    public class ShopManagement : BasicInfo
    {
        public virtual string Title { get; set; }

        public virtual string Content { get; set; }

        public virtual string ShopManagementTypeCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool Isuse { get; set; }
    }
}
