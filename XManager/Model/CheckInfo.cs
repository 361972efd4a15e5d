/*
 * Stock-take line stored in tbCheckInfo; the lines of one stock-take share Code, each naming one
 * goods item and house with its book, counted and difference figures.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 盘点：one goods line of a stock-take (Code groups the lines of one stock-take).
    /// </summary>
    public class CheckInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string GoodsCode { get; set; }

        public virtual string GoodsName { get; set; }

        public virtual string HouseCode { get; set; }

        public virtual string HouseName { get; set; }

        /// <summary>账面数</summary>
        public virtual int StorageNum { get; set; }

        /// <summary>实盘数</summary>
        public virtual int CheckNum { get; set; }

        /// <summary>盈亏数（实盘 - 账面）</summary>
        public virtual int DiffNum { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        /// <summary>
        /// ShopCode and ShopName, like OperatorCode and OperatorName, are stored on each line, so
        /// every line of one stock-take repeats them.
        /// </summary>
        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string Memo { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
