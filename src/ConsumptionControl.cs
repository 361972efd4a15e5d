/*
 * Gathers the parts of one sale (item lines, cross-shop lines, royalties, sale employees and
 * payment lines) and writes them together under one transaction code. Callers construct it, chain
 * SetMemberData, SetMemberCard, SetGoodsCode and the Add or AddRange overloads, then call Save or
 * SaveCross once. Both save methods stamp the same code on every collected record, queue each one
 * on the XControl_Writer, update the member data and card figures held in memory, and then call
 * the writer's Save. The five lists are created only by the constructors that take a session or a
 * writer. Save and SaveCross use _writer, which only the writer constructor sets.
 */
using System;
using System.Collections.Generic;

using XManager.DAL;
using XManager.Model;
using XManager.Common;
using NHibernate;


namespace XManager.Logic
{
#pragma warning disable 1591

    public class ConsumptionControl : LogicBase
    {
        /// <summary>
        /// The DAL supplies new transaction codes, royalty rows and the presenter lookup. Each
        /// control holds its own instance.
        /// </summary>
        private ConsumptionDAL _consumptionDAL = new ConsumptionDAL();

        /// <summary>
        /// Opens a session through the base class. It creates none of the lists and sets no writer.
        /// </summary>
        public ConsumptionControl()
        {
            _session = this.OpenSession();
        }

        /// <summary>
        /// The base constructor receives the connection target first, so the session opened here is
        /// for that target.
        /// </summary>
        public ConsumptionControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
            _session = this.OpenSession();
        }

        /// <summary>
        /// Returns this so calls can be chained. When member data stays null, the save methods
        /// leave visit count, points, arrearage, largess and consumption sums untouched.
        /// </summary>
        public ConsumptionControl SetMemberData(MemberData memberData)
        {
            _memberData = memberData;
            return this;
        }

        /// <summary>
        /// The card's Code is stamped on item and cross-shop lines, and cash payments reduce its
        /// CardBalance.
        /// </summary>
        public ConsumptionControl SetMemberCard(MemberCardInfo memberCard)
        {
            _memberCard = memberCard;
            return this;
        }

        /// <summary>
        /// Reads royalties from the DAL. It does not return the royalties collected with Add.
        /// </summary>
        public IList<ConsumptionRoyalty> GetConsumptionRoyalty()
        {
            return _consumptionDAL.GetConsumptionRoyalty();
        }

        /// <summary>
        /// Tells LogicBase which entity type this control works on.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(ConsumptionInformation); }
        }

        private ISession _session;

        /// <summary>
        /// 商品列表
        /// </summary>
        private IList<ConsumptionInformation> _infoList;
        /// <summary>
        /// 跨店消费列表
        /// </summary>
        private IList<CrossShopConsumptionInfo> _crossinfoList;
        /// <summary>
        /// 提成列表
        /// </summary>
        private IList<ConsumptionRoyalty> _royaltyList;
        /// <summary>
        /// 销售员列表
        /// </summary>
        private IList<ConsumptionSaleEmployee> _saleemployeeList;
        /// <summary>
        /// 支付方式列表
        /// </summary>
        private IList<ConsumptionForPayMatter> _matterList;

        /// <summary>
        /// 卡信息
        /// </summary>
        private MemberData _memberData;

        /// <summary>
        /// 卡信息
        /// </summary>
        private MemberCardInfo _memberCard;

        /// <summary>
        /// Queues the insert objects that the save methods add and commits them when its Save is
        /// called. Only the writer constructor sets it.
        /// </summary>
        private XControl_Writer _writer;

        /// <summary>
        /// Uses the caller's session rather than opening one. The lists are ready, but _writer
        /// stays unset.
        /// </summary>
        public ConsumptionControl(ISession session)
        {
            this._session = session;
            this._infoList = new List<ConsumptionInformation>();
            this._crossinfoList = new List<CrossShopConsumptionInfo>();
            this._royaltyList = new List<ConsumptionRoyalty>();
            this._saleemployeeList = new List<ConsumptionSaleEmployee>();
            this._matterList = new List<ConsumptionForPayMatter>();
        }

        /// <summary>
        /// The only constructor that sets everything the save methods use: the writer, all five
        /// lists and a newly opened session.
        /// </summary>
        public ConsumptionControl(XControl_Writer writer)
        {
            this._writer = writer;
            this._infoList = new List<ConsumptionInformation>();
            this._crossinfoList = new List<CrossShopConsumptionInfo>();
            this._royaltyList = new List<ConsumptionRoyalty>();
            this._saleemployeeList = new List<ConsumptionSaleEmployee>();
            this._matterList = new List<ConsumptionForPayMatter>();
            this._session = this.OpenSession();
        }

        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="consumptionInfo"></param>
        /// <returns></returns>
        public ConsumptionControl Add(ConsumptionInformation consumptionInfo)
        {
            // List.Contains compares with the item type's Equals. An item equal to one already
            // held is skipped, and the list keeps the order of first adds.
            if (!this._infoList.Contains(consumptionInfo))
            {
                this._infoList.Add(consumptionInfo);
            }
            return this;
        }

        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="crossconsumptionInfo"></param>
        /// <returns></returns>
        public ConsumptionControl Add(CrossShopConsumptionInfo crossconsumptionInfo)
        {
            // Applies the same duplicate check to cross-shop lines, which are held apart from
            // ordinary item lines.
            if (!this._crossinfoList.Contains(crossconsumptionInfo))
            {
                this._crossinfoList.Add(crossconsumptionInfo);
            }
            return this;
        }

        /// <summary>
        /// 添加提成信息
        /// </summary>
        /// <param name="royalty"></param>
        /// <returns></returns>
        public ConsumptionControl Add(ConsumptionRoyalty royalty)
        {
            // A royalty equal to one already held is skipped, so each royalty is saved once per
            // sale.
            if (!this._royaltyList.Contains(royalty))
            {
                this._royaltyList.Add(royalty);
            }
            return this;
        }

        /// <summary>
        /// Same duplicate rule for sale employees. A repeated employee row is not queued twice.
        /// </summary>
        public ConsumptionControl Add(ConsumptionSaleEmployee saleemployee)
        {
            if (!this._saleemployeeList.Contains(saleemployee))
            {
                this._saleemployeeList.Add(saleemployee);
            }
            return this;
        }

        /// <summary>
        /// 添加支付信息
        /// </summary>
        /// <param name="matter"></param>
        /// <returns></returns>
        public ConsumptionControl Add(ConsumptionForPayMatter matter)
        {
            // A payment line equal to one already held is dropped. Two separate payment objects
            // that compare equal therefore count as one.
            if (!this._matterList.Contains(matter))
            {
                this._matterList.Add(matter);
            }
            return this;
        }

        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="infoList"></param>
        /// <returns></returns>
        public ConsumptionControl AddRange(IList<ConsumptionInformation> infoList)
        {
            // This overload has no null check, unlike the royalty and sale-employee overloads, so
            // the list passed in must not be null.
            foreach (ConsumptionInformation i in infoList)
            {
                if (!this._infoList.Contains(i))
                {
                    this._infoList.Add(i);
                }
            }

            return this;
        }

        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="crossinfoList"></param>
        /// <returns></returns>
        public ConsumptionControl AddRange(IList<CrossShopConsumptionInfo> crossinfoList)
        {
            // Also has no null check. Items that are already present or repeated inside the
            // argument are added once.
            foreach (CrossShopConsumptionInfo i in crossinfoList)
            {
                if (!this._crossinfoList.Contains(i))
                {
                    this._crossinfoList.Add(i);
                }
            }

            return this;
        }

        /// <summary>
        /// 添加提成信息
        /// </summary>
        /// <param name="royaltyList"></param>
        /// <returns></returns>
        public ConsumptionControl AddRange(IList<ConsumptionRoyalty> royaltyList)
        {
            // A null list is accepted and leaves the royalties unchanged.
            if (royaltyList != null)
            {
                foreach (ConsumptionRoyalty i in royaltyList)
                {
                    if (!this._royaltyList.Contains(i))
                    {
                        this._royaltyList.Add(i);
                    }
                }
            }

            return this;
        }

        public ConsumptionControl AddRange(IList<ConsumptionSaleEmployee> saleemployeeList)
        {
            // A null list is accepted here as well, and the instance is returned unchanged.
            if (saleemployeeList != null)
                foreach (ConsumptionSaleEmployee i in saleemployeeList)
                {
                    if (!this._saleemployeeList.Contains(i))
                    {
                        this._saleemployeeList.Add(i);
                    }
                }

            return this;
        }

        /// <summary>
        /// 添加支付信息
        /// </summary>
        /// <param name="matterList"></param>
        /// <returns></returns>
        public ConsumptionControl AddRange(IList<ConsumptionForPayMatter> matterList)
        {
            // Each payment line passes the same Contains check as the single-item Add.
            foreach (ConsumptionForPayMatter i in matterList)
            {
                if (!this._matterList.Contains(i))
                {
                    this._matterList.Add(i);
                }
            }

            return this;
        }


        /// <summary>
        /// Goods code chosen for the sale. It stays null until SetGoodsCode is called.
        /// </summary>
        private string _goodsCode;

        /// <summary>
        /// 如果选择了商品，此处进行保存
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public ConsumptionControl SetGoodsCode(string code)
        {
            // A null or empty code makes the save methods keep whatever ConsumeGoodsCode each line
            // already has.
            _goodsCode = code;
            return this;
        }

        public void Save()
        {
            // Counts at most one visit per calendar day. Dates are compared as yyyy-MM-dd text, so
            // a second sale on the same day leaves ComeOnNum unchanged. A member whose count is
            // still 0 always gets their first visit counted.
            if (_memberData != null)
            {
                _memberData.LargessSum += decimal.Zero;
                if (_memberData.ComeOnDate.ToString("yyyy-MM-dd") != DateTime.Now.ToString("yyyy-MM-dd") || _memberData.ComeOnNum == 0)
                {
                    _memberData.ComeOnNum++;
                    // Formatting to whole seconds and parsing back drops the sub-second part of
                    // the current time.
                    _memberData.ComeOnDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }

            // The code is fetched once so that every record queued below shares it. It is fetched
            // even when no member data is set.
            string consumptionCode = GetConsumptionCode();

            //先保存信息消费
            foreach (ConsumptionInformation i in _infoList)
            {
                //设置交易编码
                i.ConsumptionCode = consumptionCode;
                //设置选中商品
                if (_goodsCode != null && _goodsCode.Length > 0)
                {
                    i.ConsumeGoodsCode = _goodsCode;
                }
                //计算出积分
                if (_memberData != null)
                {
                    // Points add up over the items. For example, items with GetAppoint 5 and 3
                    // raise Integal by 8.
                    _memberData.Integal += i.GetAppoint;
                }
                //设置会员卡卡号
                if (_memberCard != null)
                {
                    i.MemberCardCode = _memberCard.Code;
                }
                //添加到保存序列
                _writer.AddInsertObject(i);
            }

            // Cross-shop lines get the code, goods code and card code, but they add no points.
            foreach (CrossShopConsumptionInfo i in _crossinfoList)
            {
                i.ConsumptionCode = consumptionCode;
                if (_goodsCode != null && _goodsCode.Length > 0)
                {
                    i.ConsumeGoodsCode = _goodsCode;
                }
                if (_memberCard != null)
                {
                    i.MemberCardCode = _memberCard.Code;
                }
                _writer.AddInsertObject(i);
            }
            //保存提成信息
            foreach (ConsumptionRoyalty i in _royaltyList)
            {
                i.ConsumptionCode = consumptionCode;
                _writer.AddInsertObject(i);
            }
            //保存销售员信息
            foreach (ConsumptionSaleEmployee i in _saleemployeeList)
            {
                i.ConsumptionCode = consumptionCode;
                _writer.AddInsertObject(i);
            }
            //保存支付信息
            foreach (ConsumptionForPayMatter i in _matterList)
            {
                // Each payment line gets the shared code before its type is checked.
                i.ConsumptionCode = consumptionCode;

                // Arrearage and gift payments match on the CodeName code, cash and subscription on
                // the PayType text, which is the same code.
                if (_memberData != null && i.PayTypeCode == ((CodeName)PayType.Arrearage).Code.ToString())
                {
                    // The payment branches move member figures only when member data is set:
                    // MemberControl's sales set none and pass figures already worked out.
                    _memberData.Arrearage += i.Money;
                }
                // Gift payments add their Money to LargessSum.
                if (_memberData != null && i.PayTypeCode == ((CodeName)PayType.Largess).Code.ToString())
                {
                    _memberData.LargessSum += i.Money;
                }
                // The type checks are separate ifs, so a code that matches none of them only gets
                // its row inserted. A cash payment of 30 lowers ConsumptionSum by 30 and, when a
                // card is set, lowers a CardBalance of 100 to 70.
                if (_memberData != null && i.PayTypeCode == PayType.Cash.ToString())
                {
                    _memberData.ConsumptionSum -= i.Money;

                    //扣除会员卡余额
                    if (_memberCard != null)
                    {
                        _memberCard.CardBalance -= i.Money;
                    }
                }
                // Subscription payments raise ConsumptionSum, the opposite direction from cash.
                if (_memberData != null && i.PayTypeCode == PayType.Subscription.ToString())
                {
                    _memberData.ConsumptionSum += i.Money;
                }
                _writer.AddInsertObject(i);
            }

            // Commits every queued insert at once. Member data and card are changed in memory, but
            // they are not added to the writer here.
            _writer.Save();
        }

        /// <summary>
        /// Follows Save step for step. The only difference is how the transaction code is chosen.
        /// </summary>
        public void SaveCross()
        {
            if (_memberData != null)
            {
                _memberData.LargessSum += decimal.Zero;
                if (_memberData.ComeOnDate.ToString("yyyy-MM-dd") != DateTime.Now.ToString("yyyy-MM-dd") || _memberData.ComeOnNum == 0)
                {
                    _memberData.ComeOnNum++;
                    _memberData.ComeOnDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }

            // If the lookup below finds no mapping, the code stays empty and every record is
            // stamped with it.
            string consumptionCode = "";
            // If the first item's code already ends with "-", this sale continues an earlier
            // cross-shop sale. The dash is stripped (e.g. "A123-" becomes "A123") and looked up
            // with that item's shop code. The mapped local code is reused with the dash added
            // back. A sale of cross-shop entries alone draws a fresh code.
            if (_infoList.Count > 0 && _infoList[0].ConsumptionCode.Trim().EndsWith("-"))
            {
                // The first item's code and ShopCode decide the mapping for the whole sale. Later
                // items are not looked at.
                CrossConsumptionCode cc = new ConsumptionInfoControlDAL().LoadCrossConsumptionCode(_infoList[0].ConsumptionCode.Trim().Substring(0, _infoList[0].ConsumptionCode.Trim().Length - 1), _infoList[0].ShopCode);

                if (cc != null)
                {
                    consumptionCode = cc.LocalConsumptionCode + "-";
                }
            }
            else
            {
                // A fresh cross-shop code is also drawn when the first item's code has no trailing
                // dash.
                consumptionCode = GetCrossConsumptionCode();
            }


            //先保存信息消费
            foreach (ConsumptionInformation i in _infoList)
            {
                //设置交易编码
                i.ConsumptionCode = consumptionCode;
                //设置选中商品
                if (_goodsCode != null && _goodsCode.Length > 0)
                {
                    i.ConsumeGoodsCode = _goodsCode;
                }
                //计算出积分
                if (_memberData != null)
                {
                    // Points come from ordinary item lines only, the same as in Save.
                    _memberData.Integal += i.GetAppoint;
                }
                //设置会员卡卡号
                if (_memberCard != null)
                {
                    i.MemberCardCode = _memberCard.Code;
                }
                //添加到保存序列
                _writer.AddInsertObject(i);
            }

            foreach (CrossShopConsumptionInfo i in _crossinfoList)
            {
                i.ConsumptionCode = consumptionCode;
                if (_goodsCode != null && _goodsCode.Length > 0)
                {
                    i.ConsumeGoodsCode = _goodsCode;
                }
                if (_memberCard != null)
                {
                    // The card code goes on cross-shop lines as well, when a card is set.
                    i.MemberCardCode = _memberCard.Code;
                }
                _writer.AddInsertObject(i);
            }
            //保存提成信息
            foreach (ConsumptionRoyalty i in _royaltyList)
            {
                // Royalties and sale employees simply take the shared code, whichever way it was
                // chosen.
                i.ConsumptionCode = consumptionCode;
                _writer.AddInsertObject(i);
            }
            //保存销售员信息
            foreach (ConsumptionSaleEmployee i in _saleemployeeList)
            {
                i.ConsumptionCode = consumptionCode;
                _writer.AddInsertObject(i);
            }
            //保存支付信息
            foreach (ConsumptionForPayMatter i in _matterList)
            {
                i.ConsumptionCode = consumptionCode;

                // The payment rules are the same as in Save: arrearage and gift payments match on
                // the CodeName code, while cash and subscription match on the PayType text.
                if (_memberData != null && i.PayTypeCode == ((CodeName)PayType.Arrearage).Code.ToString())
                {
                    _memberData.Arrearage += i.Money;
                }
                if (_memberData != null && i.PayTypeCode == ((CodeName)PayType.Largess).Code.ToString())
                {
                    _memberData.LargessSum += i.Money;
                }
                if (_memberData != null && i.PayTypeCode == PayType.Cash.ToString())
                {
                    _memberData.ConsumptionSum -= i.Money;

                    //扣除会员卡余额
                    if (_memberCard != null)
                    {
                        // Only cash payments reduce the card balance. The other payment types
                        // leave it unchanged.
                        _memberCard.CardBalance -= i.Money;
                    }
                }
                if (_memberData != null && i.PayTypeCode == PayType.Subscription.ToString())
                {
                    _memberData.ConsumptionSum += i.Money;
                }
                _writer.AddInsertObject(i);
            }

            // Commits the queued inserts. Member and card figures stay in memory only.
            _writer.Save();
        }

        /// <summary>
        /// 取得交易编码
        ///</summary>
        /// <returns></returns>
        public string GetConsumptionCode()
        {
            // A new code comes from the DAL on each call. Save calls this once per sale.
            return _consumptionDAL.GetConsumptionCode();
        }

        /// <summary>
        /// 取得跨店交易编码
        ///</summary>
        /// <returns></returns>
        public string GetCrossConsumptionCode()
        {
            // Draws a cross-shop code from the DAL. SaveCross uses it when no earlier cross-shop
            // sale is being continued.
            return _consumptionDAL.GetCrossConsumptionCode();
        }

        public string GetMemberCardIsPresenter(string consumpCode, string shopCode)
        {
            // Passes the transaction code and shop code to the DAL and returns its string result
            // unchanged.
            return _consumptionDAL.GetMemberCardIsPresenter(consumpCode, shopCode);
        }
    }

#pragma warning restore 1591
}
