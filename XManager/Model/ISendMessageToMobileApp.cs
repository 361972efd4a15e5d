using System.Collections.Generic;

namespace XManager.Model
{
    /// <summary>
    /// 推送给手机端：whether a push type is on, and who receives it.
    /// </summary>
    public interface ISendMessageToMobileApp
    {
        bool CanSend(enumFuntionType type);

        IList<EmployeeInfo> GetEmployeeList(enumFuntionType type);

        IList<EmployeeInfo> GetManagerEmployeeList(enumFuntionType type);

        IList<EmployeeInfo> GetEmployEmployeeList(enumFuntionType type);

        bool SaveEmployee(enumFuntionType type, IList<EmployeeInfo> employeeList);
    }
}
