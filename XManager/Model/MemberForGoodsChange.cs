namespace XManager.Model
{
    /// <summary>
    /// 收支关联项：an item an income/expense entry can be linked to, by Type.
    /// </summary>
    public class MemberForGoodsChange : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string Type { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
