namespace XManager.Model
{
    public class EmployeeJobInFo : BasicInfo
    {
        public virtual string JobCode { get; set; }
    }
}
