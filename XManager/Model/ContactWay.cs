/*
 * Stores one contact entry, a name, phone and address, tied to its shop only through ShopCode.
 */
namespace XManager.Model
{
    /// <summary>
    /// 联系方式：a shop's contact details.
    /// </summary>
    public class ContactWay : BasicInfo
    {
        public virtual string Name { get; set; }

        public virtual string Phone { get; set; }

        public virtual string Address { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
