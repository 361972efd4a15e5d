/*
 * Packs one member's records from the local database into a single string and unpacks such a
 * string back into the database. Each segment is serialized with SerialHelper and segments are
 * joined by the \x0003 control character. GetCustomerInfo and GetCustomerInfo1 build the string in
 * a fixed segment order, and SaveCustomerInfo relies on that order: index 0 is MemberInfo, 1
 * MemberData, 2 cards, 3 times cards, 4 times card items, 5 consumptions, 6 times card service
 * matters and 7 payments. On save, cards and balances are also adjusted, and everything goes
 * through one XControl_Writer committed once at the end. The remaining queries read Transmit rows
 * still marked unsent, and members of this shop that are locked by another shop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using XManager.Common;
using System.Collections;
using XManager.Model;
using System.Reflection;
using MemberInfo = XManager.Model.MemberInfo;
using XManager.DAL;
using XManager.WebService;

namespace XManager.Logic
{
    /// <summary>
    /// 获取顾客信息或储存顾客信息
    /// </summary>
    public class GetOrSaveCustomerInfo:LogicBase
    {
        #region  构造方法
        /// <summary>
        /// Reports MemberData to LogicBase as the entity type this logic class works with.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(MemberData); }
        }

        /// <summary>
        /// Passes the chosen connection target to LogicBase, so every HQL load in this class runs
        /// against that connection.
        /// </summary>
        public GetOrSaveCustomerInfo(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        /// <summary>
        /// Leaves the connection choice to LogicBase's parameterless constructor.
        /// </summary>
        public GetOrSaveCustomerInfo()
        {
        }
        #endregion
        #region 方法
        /// <summary>
        /// 获取顾客信息
        /// </summary>
        /// <param name="shopcode">门店编码</param>
        /// <param name="membercode">会员编码</param>
        /// <param name="num">交易序列号（6位）</param>
        /// <param name="smits">用于生成日志文件的字符串</param>
        /// <returns>冒号分开的字符串 </returns>
        public string GetCustomerInfo(string shopcode, string membercode,int num,out string smits)
        {
            string result = "";//顾客信息
            string result1 = "";//交易信息
            string newmembercode = "";
            ArrayList ar = new ArrayList();
            // The lookup runs with the raw, unescaped codes. Every later query uses the MemberCode
            // stored on the returned entity, not the caller's membercode, so the two may differ.
            MemberData memberentity = MemberControl.Instance().NewLoadMemberData(membercode, shopcode);//获得对应的顾客编码
            // When no member matches, the method returns null and sets smits to empty, and no
            // other query runs.
            if (memberentity != null)
                newmembercode = EscapeHql(memberentity.MemberCode);
            else
            {
                smits = "";
                return null;
            }
            // Escaping happens after the lookup so that only the HQL text gets doubled quotes.
            shopcode = EscapeHql(shopcode);

            #region 分割顾客表信息

            //顾客资料表
            string hql = "";
            // Values are pasted into the HQL text rather than bound as parameters, which is why
            // both codes are run through EscapeHql first.
            hql = string.Format("from XManager.Model.MemberInfo where ShopCode='{0}' and MemberNum='{1}'", shopcode, newmembercode);
            List<MemberInfo> listmem = LoadListFromHQL<MemberInfo>(hql) as List<MemberInfo>;

            // Only more than one row is rejected here. The message is logged and thrown, and it
            // carries the HQL so the duplicated shop and member codes can be seen.
            if (listmem.Count > 1)
            {
                string msg = string.Format("生成日志时遇到严重错误。发现非法的顾客数据 - 顾客编号重复:[{0}]", hql);
                //记录日志
                XLog.WriteLog(msg);
                //抛出异常
                throw new Exception(msg);
            }
            // Unlike the card segments, this segment is one serialized entity, not a list, which
            // matches how SaveCustomerInfo deserializes index 0 into MemberInfo.
            string meminfo = SerialHelper.Serialiaze(listmem[0]);

            // Properties are read by name through reflection, so renaming ShopCode, ShopName or
            // MemberNum on MemberInfo would make GetProperty return null here.
            PropertyInfo pa = listmem[0].GetType().GetProperty("ShopCode");
            // smits grows into a comma-terminated log line, for example S01,ShopA,M001, after
            // these three reads.
            smits = pa.GetValue(listmem[0], null) + ",";
            pa = listmem[0].GetType().GetProperty("ShopName");
            smits += pa.GetValue(listmem[0], null) + ",";
            pa = listmem[0].GetType().GetProperty("MemberNum");
            smits += pa.GetValue(listmem[0], null) + ",";


            // Segment 0 ends here. \x0003 is the ASCII ETX character and is the only separator
            // SaveCustomerInfo splits on.
            result += meminfo + "\x0003";
            //会员表

            hql = string.Format("from XManager.Model.MemberData where ShopCode='{0}' and MemberCode='{1}'", shopcode, newmembercode);
            // Segment 1 is the MemberData row, again serialized as one entity and checked for
            // duplicates in the same way.
            List<MemberData> listmember = LoadListFromHQL<MemberData>(hql) as List<MemberData>;
            if (listmember.Count > 1)
            {
                string msg = string.Format("生成日志时遇到严重错误。发现非法的顾客数据 - 顾客编号重复:[{0}]", hql);
                //记录日志
                XLog.WriteLog(msg);
                //抛出异常
                throw new Exception(msg);
            }
            string memberdata = SerialHelper.Serialiaze(listmember[0]);
            result += memberdata + "\x0003";

            //会员卡
            hql = string.Format("from XManager.Model.MemberCardInfo where ShopCode='{0}' and MemberCode='{1}'", shopcode, newmembercode);
            // Segment 2 is the whole list of member cards. An empty list is still serialized, so
            // the segment position does not shift.
            string membercardinfo = SerialHelper.Serialiaze(LoadListFromHQL<MemberCardInfo>(hql) as List<MemberCardInfo>);
            result += membercardinfo + "\x0003";

            //顾客次卡
            hql = string.Format("from XManager.Model.MemberTimesCard where ShopCode='{0}' and MemberCode='{1}'", shopcode, newmembercode);
            // Segment 3 holds the times cards, and SaveCustomerInfo later updates their residual
            // counts.
            string membercardtimes = SerialHelper.Serialiaze(LoadListFromHQL<MemberTimesCard>(hql) as List<MemberTimesCard>);
            result += membercardtimes + "\x0003";

            hql = string.Format("from XManager.Model.MemberTimesCardItem where ShopCode='{0}' and MemberCode='{1}'", shopcode, newmembercode);
            string membercardtimesitem = SerialHelper.Serialiaze(LoadListFromHQL<MemberTimesCardItem>(hql) as List<MemberTimesCardItem>);

            // Segment 4 gets no trailing separator. The separator between the customer part and
            // the transaction part is added in the return statements instead.
            result = result+membercardtimesitem ;

            #endregion

            #region 分割交易信息

            //当前Id最大的消费记录
            hql = string.Format("from XManager.Model.ConsumptionInformation consum where consum.ConsumptionCode=(select cc.ConsumptionCode from XManager.Model.ConsumptionInformation as cc where cc.Id= (select max(ma.Id) from XManager.Model.ConsumptionInformation ma where ma.MemberShopCode='{0}' and ma.MemberCode='{1}')) and consum.ConsumptionCode not in (select trans.Info  from XManager.Model.Transmit as trans where targetshopcode='{0}' and MemberCode='{1}' )", shopcode, newmembercode);
            // The nested subqueries pick the ConsumptionCode of the member's row with the highest
            // Id, then load every row sharing that code. Codes already listed in Transmit.Info for
            // this target shop and member are excluded, so an already sent transaction yields an
            // empty list.
            List<ConsumptionInformation> listconsu = LoadListFromHQL<ConsumptionInformation>(hql) as List<ConsumptionInformation>;
            string consumdata = SerialHelper.Serialiaze(listconsu);
            // Transaction segment 5 always exists and ends with a separator, even when the list is
            // empty.
            result1 = result1 +consumdata + "\x0003";

            //当前Id最大的次卡消费记录
            hql = string.Format("from XManager.Model.MemberTimesCardServiceMatter ti where  ti.TicketNum=(select tb.TicketNum from XManager.Model.MemberTimesCardServiceMatter as tb where tb.Id=(select max(tc.Id) from XManager.Model.MemberTimesCardServiceMatter as tc where tc.MemberShopCode='{0}' and tc.MemberNum='{1}' )) and ti.TicketNum not in (select trans.Info  from XManager.Model.Transmit as trans where targetshopcode='{0}' and MemberCode='{1}' )", shopcode, newmembercode);
            // Times card usage is chosen the same way, by the TicketNum of the highest Id row for
            // this member, minus tickets already recorded in Transmit.
            List<MemberTimesCardServiceMatter> listConsumptionForPayMatter = LoadListFromHQL<MemberTimesCardServiceMatter>(hql) as List<MemberTimesCardServiceMatter>;
            string timescon = SerialHelper.Serialiaze(listConsumptionForPayMatter);
            // Segment 6 is appended with no separator after it. A separator follows only if the
            // payment segment is added below.
            result1 += timescon;
            //添加支付信息
            if (listconsu != null && listconsu.Count != 0)
            {

                // Segment 7, the payments, is written only when a consumption was found. Otherwise
                // the string ends after segment 6, and SaveCustomerInfo leaves its payment array
                // null.
                result1 = result1 + "\x0003";
                // The payment lookup keys on the found ConsumptionCode, placeholder {2}, and
                // filters Transmit by SourceShopCode rather than targetshopcode.
                hql = string.Format("from XManager.Model.ConsumptionForPayMatter consum where consum.ConsumptionCode='{2}' and consum.ConsumptionCode not in (select trans.Info  from XManager.Model.Transmit as trans where SourceShopCode='{0}' and MemberCode='{1}' )", shopcode, newmembercode, EscapeHql(listconsu[0].ConsumptionCode));
                string consumpay = SerialHelper.Serialiaze(LoadListFromHQL<ConsumptionForPayMatter>(hql) as List<ConsumptionForPayMatter>);
                result1 = result1 + consumpay;
            }

            #endregion
            // Every query above has already run, but with num 5 only segments 0 to 4 are returned,
            // and smits keeps just the three member fields.
            if (num == 5)//判断交易序列号是否为5。为5代表只取顾客信息
                return result;
            // With no transaction rows there is no code to log, so smits is not extended and the
            // empty transaction segments are still returned.
            if (listconsu.Count == 0 && listConsumptionForPayMatter.Count == 0)
                return result + "\x0003" + result1;

            //生成相对应的日志文件
            if (listconsu.Count == 0)
                pa = listConsumptionForPayMatter[0].GetType().GetProperty("TicketNum");
            else
                pa = listconsu[0].GetType().GetProperty("ConsumptionCode");
            // A consumption takes priority over a times card ticket. For example, smits
            // S01,ShopA,M001, becomes S01,ShopA,M001,C123, when the consumption code is C123.
            smits = smits + pa.GetValue(listconsu.Count == 0 ? listConsumptionForPayMatter[0] : listconsu[0], null).ToString() + ",";
            // Joining with one more \x0003 puts the consumption list at index 5, matching the
            // switch in SaveCustomerInfo.
            return result + "\x0003" + result1;
        }
        //<param name="ConsumptionCode">交易码</param>
        public string GetCustomerInfo1(string shopcode, string membercode, int num,string ConsumptionCode,out string smits)
        {
            // Same layout and return contract as GetCustomerInfo, except that the transaction
            // segments come from the given ConsumptionCode instead of the member's latest record.
            string result = "";//顾客信息
            string result1 = "";//交易信息
            string newmembercode = "";
            ArrayList ar = new ArrayList();
            MemberData memberentity = MemberControl.Instance().NewLoadMemberData(membercode, shopcode);//获得对应的顾客编码
            if (memberentity != null)
                newmembercode = EscapeHql(memberentity.MemberCode);
            else
            {
                smits = "";
                return null;
            }
            shopcode = EscapeHql(shopcode);
            // The caller-supplied transaction code is pasted into two queries below, so it is
            // escaped along with the shop code.
            ConsumptionCode = EscapeHql(ConsumptionCode);

            #region 分割顾客表信息

            //顾客资料表
            string hql = "";
            // Customer segments 0 to 4 are built exactly as in GetCustomerInfo, including the
            // duplicate check and the three smits fields.
            hql = string.Format("from XManager.Model.MemberInfo where ShopCode='{0}' and MemberNum='{1}'", shopcode, newmembercode);
            List<MemberInfo> listmem = LoadListFromHQL<MemberInfo>(hql) as List<MemberInfo>;

            if (listmem.Count > 1)
            {
                string msg = string.Format("生成日志时遇到严重错误。发现非法的顾客数据 - 顾客编号重复:[{0}]", hql);
                //记录日志
                XLog.WriteLog(msg);
                //抛出异常
                throw new Exception(msg);
            }
            string meminfo = SerialHelper.Serialiaze(listmem[0]);

            PropertyInfo pa = listmem[0].GetType().GetProperty("ShopCode");
            smits = pa.GetValue(listmem[0], null) + ",";
            pa = listmem[0].GetType().GetProperty("ShopName");
            smits += pa.GetValue(listmem[0], null) + ",";
            pa = listmem[0].GetType().GetProperty("MemberNum");
            smits += pa.GetValue(listmem[0], null) + ",";


            result += meminfo + "\x0003";
            //会员表

            hql = string.Format("from XManager.Model.MemberData where ShopCode='{0}' and MemberCode='{1}'", shopcode, newmembercode);
            List<MemberData> listmember = LoadListFromHQL<MemberData>(hql) as List<MemberData>;
            if (listmember.Count > 1)
            {
                string msg = string.Format("生成日志时遇到严重错误。发现非法的顾客数据 - 顾客编号重复:[{0}]", hql);
                //记录日志
                XLog.WriteLog(msg);
                //抛出异常
                throw new Exception(msg);
            }
            string memberdata = SerialHelper.Serialiaze(listmember[0]);
            result += memberdata + "\x0003";

            //会员卡
            hql = string.Format("from XManager.Model.MemberCardInfo where ShopCode='{0}' and MemberCode='{1}'", shopcode, newmembercode);
            string membercardinfo = SerialHelper.Serialiaze(LoadListFromHQL<MemberCardInfo>(hql) as List<MemberCardInfo>);
            result += membercardinfo + "\x0003";

            //顾客次卡
            hql = string.Format("from XManager.Model.MemberTimesCard where ShopCode='{0}' and MemberCode='{1}'", shopcode, newmembercode);
            string membercardtimes = SerialHelper.Serialiaze(LoadListFromHQL<MemberTimesCard>(hql) as List<MemberTimesCard>);
            result += membercardtimes + "\x0003";

            hql = string.Format("from XManager.Model.MemberTimesCardItem where ShopCode='{0}' and MemberCode='{1}'", shopcode, newmembercode);
            string membercardtimesitem = SerialHelper.Serialiaze(LoadListFromHQL<MemberTimesCardItem>(hql) as List<MemberTimesCardItem>);

            result = result + membercardtimesitem;

            #endregion

            #region 分割交易信息

            //当前交易码消费记录
            hql = string.Format("from XManager.Model.ConsumptionInformation consum where consum.ConsumptionCode='{0}' ", ConsumptionCode);
            // This selects by code alone. There is no member or shop filter and no Transmit
            // exclusion, so a transaction that was already sent is returned again.
            List<ConsumptionInformation> listconsu = LoadListFromHQL<ConsumptionInformation>(hql) as List<ConsumptionInformation>;
            string consumdata = SerialHelper.Serialiaze(listconsu);
            result1 = result1 + consumdata + "\x0003";

            //当前交易码的消费记录
            hql = string.Format("from XManager.Model.MemberTimesCardServiceMatter ti where  ti.TicketNum='{0}'  ", ConsumptionCode);
            // The same code is matched against TicketNum, so a single argument can select either a
            // consumption or a times card usage.
            List<MemberTimesCardServiceMatter> listConsumptionForPayMatter = LoadListFromHQL<MemberTimesCardServiceMatter>(hql) as List<MemberTimesCardServiceMatter>;
            string timescon = SerialHelper.Serialiaze(listConsumptionForPayMatter);
            result1 += timescon;
            //添加支付信息
            if (listconsu != null && listconsu.Count != 0)
            {

                result1 = result1 + "\x0003";
                // Unlike the two queries above, the payment query still excludes codes already in
                // Transmit for this source shop and member.
                hql = string.Format("from XManager.Model.ConsumptionForPayMatter consum where consum.ConsumptionCode='{2}' and consum.ConsumptionCode not in (select trans.Info  from XManager.Model.Transmit as trans where SourceShopCode='{0}' and MemberCode='{1}' )", shopcode, newmembercode, EscapeHql(listconsu[0].ConsumptionCode));
                string consumpay = SerialHelper.Serialiaze(LoadListFromHQL<ConsumptionForPayMatter>(hql) as List<ConsumptionForPayMatter>);
                result1 = result1 + consumpay;
            }

            #endregion

            // As in GetCustomerInfo, num 5 returns only the customer part, after all the queries
            // have run.
            if (num == 5)//判断交易序列号是否为5。为5代表只取顾客信息
                return result;
            if (listconsu.Count == 0 && listConsumptionForPayMatter.Count == 0)
                return result + "\x0003" + result1;

            //生成相对应的日志文件
            if (listconsu.Count == 0)
                pa = listConsumptionForPayMatter[0].GetType().GetProperty("TicketNum");
            else
                pa = listconsu[0].GetType().GetProperty("ConsumptionCode");
            // The logged code is the consumption code when one was found, otherwise the first
            // ticket number. Usually this is the ConsumptionCode argument itself.
            smits = smits + pa.GetValue(listconsu.Count == 0 ? listConsumptionForPayMatter[0] : listconsu[0], null).ToString() + ",";
            return result + "\x0003" + result1;
        }

        /// <summary>
        /// 把实体里的信息写入本地数据库
        /// </summary>
        /// <param name="shopcode">门店编码</param>
        /// <param name="shopname">门店名称</param>
        /// <param name="membercode">会员编码</param>
        /// <param name="num">交易序列号</param>
        /// <param name="infostr">返回的字符串信息</param>
        /// <param name="mem">更新的会员编码</param>
        /// <param name="tick">交易编码或估消编码</param>
        /// <param name="entitycode">卡编码</param>
        /// <returns></returns>
        public bool SaveCustomerInfo(string shopcode, string shopname, string membercode, int num, string infostr, out string mem, out string tick, out string entitycode)
        {
            // mem and entitycode stay empty unless segment 1 deserializes to a non-null
            // MemberData. tick is always assigned after the loop.
            mem = "";
            entitycode = "";
            bool flag = false;
            string banben = "";//存储交易码
            string tikvar = "";//存储估消码
            string mshopcode = "";
            XControl_Writer writer = new XControl_Writer();
            // Segment positions must follow the order produced by GetCustomerInfo. A string with
            // fewer segments leaves the later arrays null, and the code after the loop checks them
            // before use.
            string[] prostr = infostr.Split('\x0003');
            MemberTimesCard[] mttentity = null;
            MemberTimesCardItem[] mttientity = null;
            MemberTimesCardServiceMatter[] mttsmentity = null;
            ConsumptionForPayMatter[] cfpmentity = null;
            ConsumptionInformation[] consumentity = null;
            for (int i = 0; i < prostr.Length; i++)
            {
                // Indexing through IList returns object, hence the ToString calls on each segment
                // below.
                IList getstr = prostr;
                switch (i)
                {
                    case 0://会员中的 MemberInfo
                        #region 会员信息
                        // Each insert is only queued on the writer. Nothing reaches the database
                        // until SaveAndCommit1 at the end.
                        MemberInfo membeentity = (MemberInfo)SerialHelper.Deserialize(getstr[i].ToString(), typeof(MemberInfo));
                        writer.NewAddInsertObject(membeentity);
                        #endregion
                        break;
                    case 1://会员中的 MemberData
                        #region 会员信息
                        // The saved MemberData also supplies the member code and shop code that
                        // are passed to ClearMemberConsumptionInfo1 after the loop.
                        MemberData meentity = (MemberData)SerialHelper.Deserialize(getstr[i].ToString(), typeof(MemberData));
                        writer.NewAddInsertObject(meentity);
                        //给实体赋值
                        if (meentity != null)
                        {
                            mem = meentity.MemberCode;
                            entitycode = meentity.EntityCardCode;
                            mshopcode = meentity.ShopCode;
                        }
                        #endregion
                        break;
                    case 2://会员卡
                        // Cards are queued as an array in one call, unlike segments 0 and 1, which
                        // are single entities.
                        MemberCardInfo[] memberentity = (MemberCardInfo[])SerialHelper.Deserialize(getstr[i].ToString(), typeof(MemberCardInfo[]));
                        writer.NewAddInsertObject(memberentity);
                        break;
                    case 3://会员次卡
                        // Times cards and their items are only kept here. They drive the residual
                        // count updates after the loop rather than being inserted directly.
                        mttentity = (MemberTimesCard[])SerialHelper.Deserialize(getstr[i].ToString(), typeof(MemberTimesCard[]));
                        break;
                    case 4://会员次卡产品信息
                        mttientity = (MemberTimesCardItem[])SerialHelper.Deserialize(getstr[i].ToString(), typeof(MemberTimesCardItem[]));
                        break;
                    case 5://交易信息
                        // Incoming consumptions are not stored as ConsumptionInformation. Each one
                        // is copied field by field into a CrossShopConsumptionInfo record.
                        consumentity = (ConsumptionInformation[])SerialHelper.Deserialize(getstr[i].ToString(), typeof(ConsumptionInformation[]));
                        if (consumentity != null && consumentity.Length != 0)
                        {
                            foreach (ConsumptionInformation entity in consumentity)
                            {
                                CrossShopConsumptionInfo entity1 = new CrossShopConsumptionInfo();
                                entity1.AddDate = entity.AddDate;
                                entity1.CancellationState = entity.CancellationState;
                                entity1.CardCode = entity.CardCode;
                                entity1.CheckCode = entity.CheckCode;
                                entity1.ConsumeGoodsCode = entity.ConsumeGoodsCode;
                                entity1.ConsumeGoodsName = entity.ConsumeGoodsName;
                                entity1.ConsumptionCode = entity.ConsumptionCode;
                                entity1.ConsumptionDate = entity.ConsumptionDate;
                                entity1.ConsumptionOrder = entity.ConsumptionOrder;
                                entity1.ConsumptionType = entity.ConsumptionType;
                                // The shop roles are swapped: the sender's last modifying shop
                                // becomes the cross shop, and the record's own shop becomes the
                                // last modifier.
                                entity1.CrossShopCode = entity.LastModifiedShopCode;//插入最后修改方为门店编码
                                entity1.CrossShopName = entity.LastModifiedShopName;
                                entity1.Discount = entity.Discount;
                                entity1.GetAppoint = entity.GetAppoint;
                                entity1.Largess = entity.Largess;
                                entity1.LastModifiedShopCode = entity.ShopCode;
                                entity1.LastModifiedShopName = entity.ShopName;
                                entity1.LastModifiedTicks = entity.LastModifiedTicks;
                                entity1.MemberCardCode = entity.MemberCardCode;
                                entity1.MemberCode = entity.MemberCode;
                                entity1.MemberName = entity.MemberName;
                                entity1.MemberShopCode = entity.MemberShopCode;
                                entity1.MemberShopName = entity.MemberShopName;
                                entity1.Memo = entity.Memo;
                                entity1.Number = entity.Number;
                                entity1.OperatorCode = entity.OperatorCode;
                                entity1.OperatorName = entity.OperatorName;
                                entity1.Price = entity.Price;
                                entity1.Sales = entity.Sales;
                                entity1.ShopCode = entity.ShopCode;
                                entity1.ShopName = entity.ShopName;
                                entity1.SID = entity.SID;
                                entity1.UnitsCode = entity.UnitsCode;
                                entity1.UnitsName = entity.UnitsName;
                                // Only the last consumption's code survives the loop. It becomes
                                // tick unless it is empty.
                                banben = entity.ConsumptionCode;
                                writer.NewAddInsertObject(entity1);//添加或修改
                            }//end foreach
                        }
                        break;
                    case 6://交易信息
                        // Times card usages get the same treatment as consumptions, copied into
                        // CrossMemberTimesCardServiceMatter records with the same swap of cross
                        // shop and last modifier.
                        mttsmentity = (MemberTimesCardServiceMatter[])SerialHelper.Deserialize(getstr[i].ToString(), typeof(MemberTimesCardServiceMatter[]));
                        if (mttsmentity != null && mttsmentity.Length != 0)
                        {
                            foreach (MemberTimesCardServiceMatter entity in mttsmentity)
                            {
                                CrossMemberTimesCardServiceMatter entity1 = new CrossMemberTimesCardServiceMatter();
                                entity1.AddDate = entity.AddDate;
                                entity1.CheckCode = entity.CheckCode;
                                entity1.CrossShopCode = entity.LastModifiedShopCode;
                                entity1.CrossShopName = entity.LastModifiedShopName;
                                entity1.EmployeeName = entity.EmployeeName;
                                entity1.EmployeeNum = entity.EmployeeNum;
                                entity1.EntityCardCode = entity.EntityCardCode;
                                entity1.IsAppoint = entity.IsAppoint;
                                entity1.JobCode = entity.JobCode;
                                entity1.JobName = entity.JobName;
                                entity1.LastModifiedShopCode = entity.ShopCode;
                                entity1.LastModifiedShopName = entity.ShopName;
                                entity1.LastModifiedTicks = entity.LastModifiedTicks;
                                entity1.MemberName = entity.MemberName;
                                entity1.MemberNum = entity.MemberNum;
                                entity1.MemberShopCode = entity.MemberShopCode;
                                entity1.MemberShopName = entity.MemberShopName;
                                entity1.OperatorCode = entity.OperatorCode;
                                entity1.OperatorName = entity.OperatorName;
                                entity1.Price = entity.Price;
                                entity1.RoayltyValue = entity.RoayltyValue;
                                entity1.RoyaltyTypeCode = entity.RoyaltyTypeCode;
                                entity1.RoyaltyTypeName = entity.RoyaltyTypeName;
                                entity1.ServiceStamp = entity.ServiceStamp;
                                entity1.ServiceTime = entity.ServiceTime;
                                entity1.ShopCode = entity.ShopCode;
                                entity1.ShopName = entity.ShopName;
                                entity1.SID = entity.SID;
                                entity1.TicketNum = entity.TicketNum;
                                entity1.TimesCardCode = entity.TimesCardCode;
                                entity1.UnitCode = entity.UnitCode;
                                entity1.UnitName = entity.UnitName;
                                // As with banben, tikvar ends up holding the last ticket in the
                                // array.
                                tikvar = entity.TicketNum;
                                writer.NewAddInsertObject(entity1);//添加或修改
                            }//end foreach
                        }
                        break;
                    case 7://付款信息
                        // Payments are not saved. They are only used below to lower the stored
                        // value card balance.
                        cfpmentity = (ConsumptionForPayMatter[])SerialHelper.Deserialize(getstr[i].ToString(), typeof(ConsumptionForPayMatter[]));
                        break;
                    default:
                        break;
                }
            }


            // The consumption code wins. For example, banben "" and tikvar "T9" give tick "T9".
            tick = banben == "" ? tikvar : banben;
            MemberDataWriterForCross writerforcross = new MemberDataWriterForCross();
            // Runs right away through its own writer object, before this method's writer commits,
            // so it happens even if the later commit fails.
            writerforcross.ClearMemberConsumptionInfo1(mem, mshopcode);
            //对会员卡进行充值 -消费的是储值卡的金额 进行账户的储值金额的改变(只有储值时。才更新储值卡金额。)
            if (consumentity != null && consumentity.Length != 0)
            {
                MemberCardControl MCControl = new MemberCardControl();
                foreach (ConsumptionInformation entity in consumentity)
                {

                    // Because of the break at the end of this loop body, only the first
                    // consumption's card is looked up.
                    MemberCardInfo temcar = MCControl.LoadMemberCardFromShop(entity.MemberCardCode, entity.MemberShopCode);
                    if (temcar != null)
                    {
                        if (cfpmentity != null && cfpmentity.Length != 0)
                        {
                            foreach (ConsumptionForPayMatter cfpm in cfpmentity)
                            {
                                // Only payment lines whose PayTypeCode equals the string "020"
                                // change the balance. For example, balance 500 with two such
                                // payments of 120 and 30 becomes 350.
                                if (cfpm.PayTypeCode == "020")
                                {
                                    temcar.CardBalance -= cfpm.Money;
                                }
                            }
                            // The card is queued for update only when a payment array exists, even
                            // if no payment matched "020".
                            writer.NewAddUpdateObject(temcar);//添加或修改
                        }
                    }
                    // Ends the loop after its first pass whether or not a card was found.
                    break;
                }
            }
            //对顾客次卡信息进行保存，对顾客次卡服务产品进行保存。
            if (mttentity != null && mttentity.Length != 0)
            {
                // Each incoming times card is matched to the local one by code and shop. Incoming
                // cards with no local match are skipped.
                TimesCardControl TimesCard = new TimesCardControl();
                foreach (MemberTimesCard entity in mttentity)
                {
                    MemberTimesCard mtEntity = TimesCard.LoadByCode1(entity.Code, entity.ShopCode);
                    // The local items are loaded before the null check. Their residual counts and
                    // balances are changed in memory and queued below.
                    IList<MemberTimesCardItem> ienum = TimesCard.GetMemberTimesCardItemList(entity.Code, entity.ShopCode);
                    if (mtEntity != null)
                    {
                        #region 判断该交易记录是使用还是解锁
                        #region 限制类型为套餐类型时
                        // RestrictCode 50 and, when RestrictCode is 0, a custom card type both
                        // count uses on the card itself. Every other case counts them on the
                        // card's items, matched by unit type.
                        if (entity.RestrictCode != 0)
                        {
                            if (entity.RestrictCode == 50)
                            {
                                if (mttsmentity != null && mttsmentity.Length != 0)
                                {
                                    foreach (MemberTimesCardServiceMatter meini in mttsmentity)
                                    {

                                        if (mtEntity.Code == meini.TimesCardCode)
                                        {
                                            // A 15-character TicketNum counts as a use and any
                                            // other length as an unlock. For example, residual 10
                                            // with two matching 15-character tickets becomes 8.
                                            if (meini.TicketNum.Length == 15)
                                                mtEntity.ResidualTimes -= 1;
                                            else
                                                mtEntity.ResidualTimes += 1;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (mttsmentity != null && mttsmentity.Length != 0)
                                {
                                    foreach (MemberTimesCardItem meini in ienum)
                                    {
                                        foreach (MemberTimesCardServiceMatter me in mttsmentity)
                                        {
                                            // An item is adjusted once for each usage whose card
                                            // code and UnitCode match its own card code and
                                            // UnitTypeCode.
                                            if (meini.TimesCardCode == me.TimesCardCode && meini.UnitTypeCode == me.UnitCode)
                                            {
                                                if (me.TicketNum.Length == 15)
                                                    meini.ResidualTimes -= 1;
                                                else
                                                    meini.ResidualTimes += 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        #endregion
                        #region 限制类型为自定义类型时
                        else
                        {
                            // With RestrictCode 0, TimesCardControl decides from the card type
                            // code and shop whether the card-level count applies.
                            if (TimesCard.getCustomTimeCardByCardTypeCode(mtEntity.CardTypeCode, mtEntity.ShopCode))
                            {
                                if (mttsmentity != null && mttsmentity.Length != 0)
                                {
                                    foreach (MemberTimesCardServiceMatter meini in mttsmentity)
                                    {

                                        if (mtEntity.Code == meini.TimesCardCode)
                                        {
                                            if (meini.TicketNum.Length == 15)
                                                mtEntity.ResidualTimes -= 1;
                                            else
                                                mtEntity.ResidualTimes += 1;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (mttsmentity != null && mttsmentity.Length != 0)
                                {
                                    foreach (MemberTimesCardItem meini in ienum)
                                    {
                                        foreach (MemberTimesCardServiceMatter me in mttsmentity)
                                        {
                                            if (meini.TimesCardCode == me.TimesCardCode && meini.UnitTypeCode == me.UnitCode)
                                            {
                                                if (me.TicketNum.Length == 15)
                                                    meini.ResidualTimes -= 1;
                                                else
                                                    meini.ResidualTimes += 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #endregion
                        // Balances are not derived from usages. They are copied as sent, first
                        // onto the card and then onto each item that matches by card code and unit
                        // type.
                        mtEntity.BalanceValue = entity.BalanceValue;//金额类型次卡
                        foreach (MemberTimesCardItem mcitementity in ienum)
                        {
                            // The incoming item array from segment 4 is read here without a null
                            // check.
                            foreach (MemberTimesCardItem mci in mttientity)
                            {
                                if (mcitementity.TimesCardCode == mci.TimesCardCode && mcitementity.UnitTypeCode == mci.UnitTypeCode)
                                    mcitementity.BalanceValue = mci.BalanceValue;
                            }
                            // Every local item of the card is queued for update, including ones
                            // whose counts did not change.
                            writer.NewAddUpdateObject(mcitementity);//添加或修改
                        }

                        // Queued after its items. The order of the queued objects is the order the
                        // writer receives them.
                        writer.NewAddUpdateObject(mtEntity);//添加或修改
                    }
                }
            }
            // The method returns true only when the single commit of all queued inserts and
            // updates succeeds.
            if (writer.SaveAndCommit1())
            {
                flag = true;
            }
            return flag;
        }
        //查找传输日志表中未网络服务器的信息
        public List<Transmit> tramistlist()
        {
            string hql = "";
            // Selects unsent Transmit rows, those with issuccessful '0', excluding the target shop
            // code 99999999, ordered by id and then adddate.
            hql = string.Format("from XManager.Model.Transmit where issuccessful='0' and targetshopcode!='99999999' order by id,adddate");
            return LoadListFromHQL<Transmit>(hql) as List<Transmit>;
        }
        //得到特定条件下未已传送的集合
        public List<Transmit> Newtramistlist(string targetshopcode, string sourceshopcode, string membercode)
        {
            string hql = "";
            // string.Format has no placeholders here. The three escaped codes are concatenated,
            // narrowing the unsent rows to one target shop, source shop and member.
            hql = string.Format("from XManager.Model.Transmit where issuccessful='0' and targetshopcode='" + EscapeHql(targetshopcode) + "'  and sourceshopcode='" + EscapeHql(sourceshopcode) + "' and membercode='" + EscapeHql(membercode) + "' order by id,adddate");
            return LoadListFromHQL<Transmit>(hql) as List<Transmit>;
        }
        public List<Transmit> GetAllNoTransmitCrossData()
        {
            string hql = "";
            // Same filter as tramistlist but without ordering, so the row order is whatever the
            // query returns.
            hql = string.Format("from XManager.Model.Transmit where issuccessful='0' and targetshopcode != '99999999'");
            return LoadListFromHQL<Transmit>(hql) as List<Transmit>;
        }
        /// <summary>
        /// 得到门店异店，且门店本身被锁定并等待网络重新抓取的会员集合
        /// </summary>
        /// <returns></returns>
        public List<MemberInfo> GetLockCustomers()
        {
            string hql = "";
            // The local shop record sets the scope. If no shop record exists, the method returns
            // null instead of a list.
            ShopInfo shopentity = new ShopInfoControl().Load();
            if (shopentity != null)
            {
                // Matches members owned by this shop with IsLocked '1' whose lock belongs to a
                // different shop.
                hql = string.Format("from XManager.Model.MemberInfo where IsLocked='1' and shopcode='" + EscapeHql(shopentity.ShopCode) + "' and lockedshopcode<>'" + EscapeHql(shopentity.ShopCode) + "'");
                return LoadListFromHQL<MemberInfo>(hql) as List<MemberInfo>;
            }
            else
                return null;

        }

        /// <summary>
        /// 转义HQL字符串中的单引号
        /// </summary>
        private static string EscapeHql(string value)
        {
            // Doubles each single quote, the HQL way to write a quote inside a quoted literal. For
            // example, a'b becomes a''b, and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}
