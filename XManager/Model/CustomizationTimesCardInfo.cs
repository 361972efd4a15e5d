namespace XManager.Model
{
    public class CustomizationTimesCardInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        /// <summary>次卡类型所属部门（项目类别）编码</summary>
        public virtual string UnitTypeCode { get; set; }
    }
}
