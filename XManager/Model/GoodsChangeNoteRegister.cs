namespace XManager.Model
{
    public class GoodsChangeNoteRegister : BasicInfo
    {
        public virtual string ConsumptionCode { get; set; }

        public virtual string Ticket { get; set; }
    }
}
