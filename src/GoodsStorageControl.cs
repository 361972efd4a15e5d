/*
 * Reads and writes stock-account records (GoodsStorageInfo) by forwarding calls to a
 * GoodsStorageDAL. A static Instance method hands out one shared control built with the
 * parameterless constructor. Callers can also create their own controls with a chosen connection
 * target.
 */
using System;
using XManager.Model;
using XManager.DAL;

namespace XManager.Logic
{
    /// <summary>
    /// 库存帐户
    /// </summary>
    public class GoodsStorageControl : LogicBase
    {
        /// <summary>
        /// Backing field for Instance; stays null until the first Instance call and nothing here
        /// resets it.
        /// </summary>
        static GoodsStorageControl _goodsstorage;

        XManager.DAL.GoodsStorageDAL _goodsStorageDAL = new GoodsStorageDAL();
        public GoodsStorageControl()
        { }

        public GoodsStorageControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {

        }

        protected override Type TargetType
        {
            get { return typeof(GoodsStorageInfo); }
        }
        public void Save(Object target)
        {
            _goodsStorageDAL.Save(target);
        }

        public void Update(Object target)
        {
            _goodsStorageDAL.Update(target);
        }

        public void SaveOrUpdate(Object target)
        {
            _goodsStorageDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// Creates the shared control on the first call and returns that same object afterwards. It
        /// always uses the parameterless constructor, so no connection target is passed to
        /// LogicBase.
        /// </summary>
        public static GoodsStorageControl Instance()
        {
            if (_goodsstorage == null)
            {
                _goodsstorage = new GoodsStorageControl();
            }
            return _goodsstorage;
        }
        /// <summary>
        /// 获取库存帐户信息
        /// </summary>
        /// <param name="goodscode"></param>
        /// <param name="shopCode"></param>
        /// <param name="housecode"></param>
        /// <returns></returns>
        public GoodsStorageInfo GetGoodsStorageInfo(string goodscode, string shopCode, string housecode)
        {
            // A stock account is identified by goods, shop and warehouse codes together; the
            // result is whatever the DAL returns for that combination.
            return _goodsStorageDAL.GetGoodsStorageInfo(goodscode, shopCode, housecode);

        }

    }
}
