namespace XManager.Model
{
    public class OperationSuspend : BasicInfo
    {
        public virtual string TicketCode { get; set; }
    }
}
