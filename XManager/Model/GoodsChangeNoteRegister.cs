using System;

namespace XManager.Model
{
    /// <summary>
    /// 库存变动记录：one change of one goods' stock in one storeroom HouseCode (ChangeNum is signed:
    /// + in, - out; StorageNum is the stock after it). A transfer (调拨) leaves one row: HouseCode
    /// the storeroom it leaves, InHouseCode the one it enters, ChangeNum the quantity moved.
    /// </summary>
    public class GoodsChangeNoteRegister : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string ConsumptionCode { get; set; }

        public virtual string GoodsCode { get; set; }

        public virtual string OperateType { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string Ticket { get; set; }

        public virtual string GoodsName { get; set; }

        public virtual string HouseCode { get; set; }

        public virtual string HouseName { get; set; }

        /// <summary>调入仓库（调拨）</summary>
        public virtual string InHouseCode { get; set; }

        public virtual string InHouseName { get; set; }

        public virtual int ChangeNum { get; set; }

        public virtual int StorageNum { get; set; }

        public virtual decimal Price { get; set; }

        public virtual decimal Total { get; set; }

        /// <summary>经手人</summary>
        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string Memo { get; set; }
    }
}
