namespace XManager.Model
{
    public class EmployeeWorkingState : BasicInfo
    {
    }
}
