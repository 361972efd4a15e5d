namespace XManager.Model
{
    public class UnitType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual int Level { get; set; }

        public virtual string Name { get; set; }

        public virtual string ParentCode { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
