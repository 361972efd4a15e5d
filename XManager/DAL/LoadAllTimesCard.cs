namespace XManager.DAL
{
    /// <summary>
    /// 计次卡显示行：one item of a times card as text (card code, card name, item name, end date
    /// yyyy-MM-dd, all and remaining times), shown as the Logic class of this name shows them: "无限制"
    /// for end years 9999/9998 and for counts above 99999.
    /// </summary>
    public class LoadAllTimesCard
    {
        public string CardType { get; set; }

        public string CardTypeName { get; set; }

        public string UnitTypeName { get; set; }

        public string EndDate { get; set; }

        public string AllTimes { get; set; }

        public string ResidualTimes { get; set; }
    }
}
