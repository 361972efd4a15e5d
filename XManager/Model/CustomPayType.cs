namespace XManager.Model
{
    public class CustomPayType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual int OrderVale { get; set; }
    }
}
