namespace XManager.Model
{
    /// <summary>
    /// 照片类型：photo categories of the mobile app.
    /// </summary>
    public class MobilePhotoType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
