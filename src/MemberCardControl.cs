/*
 * Business-logic facade over MemberCardDAL for member cards, times cards and their items, logs and
 * reports. Almost every public method passes its arguments unchanged to the same-named method on
 * the single _memberCardDAL field and returns that result as is, so all filtering, counting and
 * persistence happens in the DAL. LoadLargessCardList is the one method that adds logic: it can
 * stamp an entity card code onto each card it returns. The constructors hand an optional
 * connection target to LogicBase, but the DAL fields are built by their own field initializers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;
using XManager.DAL; 
namespace XManager.Logic
{
    /// <summary>
    /// 会员卡控制器
    /// </summary>
    public class MemberCardControl : LogicBase
    {
        /// <summary>
        /// The field initializer creates this for each controller instance before either
        /// constructor body runs. Every data method below calls through this one field, so all
        /// calls on one controller share the same DAL object.
        /// </summary>
        XManager.DAL.MemberCardDAL _memberCardDAL = new XManager.DAL.MemberCardDAL();
        #region 构造器
        XManager.DAL.MemberCardDAL dal = new XManager.DAL.MemberCardDAL();
        /// <summary>
        /// Calls LogicBase's parameterless constructor implicitly. Nothing is set up here because
        /// the DAL field is already initialized.
        /// </summary>
        public MemberCardControl()
        {
        }

        /// <summary>
        /// Gives connectionTarget only to LogicBase. The MemberCardDAL fields use their
        /// parameterless constructor, and no code in this class passes this value to them.
        /// </summary>
        public MemberCardControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { 
        }
        #endregion

        #region 父类抽象方法

        /// <summary>
        /// Supplies the abstract TargetType that LogicBase requires. It reports MemberCardInfo even
        /// though many methods here return times card types.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(MemberCardInfo); }
        }
        #endregion



        #region 会员实体卡
        /// <summary>
        /// The DAL result comes back typed as object, so callers must cast or test it. code and
        /// cardType are passed in that order with no checks.
        /// </summary>
        public object GetCradCode(string code,string cardType)
        {
            return _memberCardDAL.GetCradCode(code, cardType);
        }
        /// <summary>
        /// 获取会员所拥有的会员卡总数
        /// </summary>
        /// <param name="MemberCoe">会员编号</param>
        /// <param name="ShopCode">店铺编号</param>
        /// <returns></returns>
        public IList<XManager.Model.MemberCardInfo> GetMemberCards(string MemberCoe, string ShopCode)
        {
            // Returns the DAL's list of MemberCardInfo as is. A caller wanting a total takes its
            // Count.
            return _memberCardDAL.GetMemberCards(MemberCoe,ShopCode);        
        }

        /// <summary>
        /// 初始化会员卡信息
        /// </summary>
        /// <param name="memberData"></param>
        /// <param name="memberCard"></param>
        /// <param name="largessCardList"></param>
        public void InitMemberCard(MemberData memberData, MemberCardInfo memberCard, IList<MemberCardInfo> largessCardList)
        {
            // Passes the member data, the main card and the largess list to the DAL in one call.
            // No argument is checked or copied here first.
            _memberCardDAL.InitMemberCard(memberData, memberCard, largessCardList);
        }

        /// <summary>
        /// 保存会员实体卡
        /// </summary>
        /// <param name="memberCard"></param>
        /// <returns></returns>
        public void Save(MemberCardInfo memberCard)
        {
            // The static type of the argument decides the overload. A variable typed
            // MemberCardInfo binds here, while anything typed object binds to Save(object) further
            // down, and each passes the same static type on to the DAL.
            _memberCardDAL.Save(memberCard);
        }

        /// <summary>
        /// 加载会员实体卡关联的储物卡
        /// </summary>
        /// <param name="entityCardCode">会员实体卡编码</param>
        /// <returns>储物卡列表</returns>
        public IList LoadMemberCardByEntityCard(string entityCardCode)
        {
            // Returns an untyped IList straight from the DAL. The element type is set by the DAL,
            // so callers cast each entry.
            return _memberCardDAL.LoadMemberCardByEntityCard(entityCardCode);

        }

        /// <summary>
        /// 加载会员实体卡关联的储物卡(不包括 无卡)
        /// </summary>
        /// <param name="entityCardCode">会员实体卡编码</param>
        /// <returns>储物卡列表</returns>
        public IList LoadMemberCardByEntityCardForNoState(string entityCardCode, string shopCode)
        {
            // Unlike LoadMemberCardByEntityCard, this variant also takes shopCode and passes both
            // values. The DAL decides which card states are left out.
            return _memberCardDAL.LoadMemberCardByEntityCardForNoState(entityCardCode, shopCode);
        }

        /// <summary>
        /// 测试会员实体卡编码是否会在会员卡中存在相同的编码
        /// </summary>
        /// <param name="EntityCardCode">会员实体卡</param>
        /// <returns>布尔值，true：存在；false：不存在</returns>
        public Boolean IsSameEntityCardCodeForMemberCard(string EntityCardCode, string shopCode)
        {
            // Passes both codes, and the true/false answer comes entirely from the DAL. The
            // times-card check below takes the same arguments, so callers that need both answers
            // must call both methods.
            return _memberCardDAL.IsSameEntityCardCodeForMemberCard(EntityCardCode, shopCode);
        }


        /// <summary>
        /// 测试会员实体卡编码是否会在计次卡中存在相同的编码
        /// </summary>
        /// <param name="EntityCardCode">会员实体卡</param>
        /// <returns>布尔值，true：存在；false：不存在</returns>
        public Boolean IsSameEntityCardCodeForTimesCard(string EntityCardCode, string shopCode)
        {
            // Same shape as the member-card check above, but it calls the DAL's times-card
            // variant.
            return _memberCardDAL.IsSameEntityCardCodeForTimesCard(EntityCardCode, shopCode);
        }

        /// <summary>
        /// 加载会员实体卡欠费信息
        /// </summary>
        /// <param name="entityCode">实体卡</param>
        /// <param name="shopCode">店铺</param>
        /// <returns>欠费信息列表</returns>
        public IList LoadArrearageInfoByEntityCode(string entityCode, string shopCode)
        {
            // entityCode comes first and shopCode second, the same order used by the log and
            // history loaders that follow. The arrears list comes back untyped.
            return _memberCardDAL.LoadArrearageInfoByEntityCode(entityCode, shopCode);
        }

        /// <summary>
        /// 加载会员实体卡换卡日志
        /// </summary>
        /// <param name="entityCode">会员实体卡</param>
        /// <param name="shopCode">店铺</param>
        /// <returns>换卡日志列表</returns>
        public IList LoadChangeCardLogByEntityCode(string entityCode, string shopCode)
        {
            // Passes the entity code and shop unchanged. An empty or null result is whatever the
            // DAL returns.
            return _memberCardDAL.LoadChangeCardLogByEntityCode(entityCode, shopCode);
        }

        /// <summary>
        /// 加载会员实体卡换等级日志
        /// </summary>
        /// <param name="entityCode">会员实体卡</param>
        /// <param name="shopCode">店铺</param>
        /// <returns>换等级日志列表</returns>
        public IList LoadChangeMemberCardLevellogByEntityCode(string entityCode, string shopCode)
        {
            // Counterpart of LoadChangeCardLogByEntityCode that calls a separate DAL method with
            // the same two arguments.
            return _memberCardDAL.LoadChangeMemberCardLevellogByEntityCode(entityCode, shopCode);
        }

        /// <summary>
        /// 加载会员实体卡消费信息
        /// </summary>
        /// <param name="entityCode">会员实体卡</param>
        /// <param name="shopCode">店铺</param>
        /// <returns>消费信息列表</returns>
        public IList LoadConsumptionInformationByCardCode(string entityCode, string shopCode)
        {
            // The parameter is named entityCode, but the DAL method it reaches is named
            // ByCardCode. The value is passed through with no conversion.
            return _memberCardDAL.LoadConsumptionInformationByCardCode(entityCode, shopCode);
        }

        /// <summary>
        /// 加载会员卡赠送信息
        /// </summary>
        /// <param name="entityCode">会员实体卡</param>
        /// <param name="shopCode">店铺</param>
        /// <returns>赠送信息列表</returns>
        public IList LoadLargessInfoByEntityCardCode(string entityCode, string shopCode)
        {
            // Passes the entity card code and shop code to the DAL and returns its untyped list.
            return _memberCardDAL.LoadLargessInfoByEntityCardCode(entityCode, shopCode);
        }

        /// <summary>
        /// 加载会员计次卡的服务比赛
        /// </summary>
        /// <param name="entityCode">会员实体卡</param>
        /// <param name="shopCode">店铺</param>
        /// <returns>服务事项列表</returns>
        public IList LoadMemberTimesCardServiceMatterByEntityCardCode(string entityCode, string shopCode)
        {
            // Keyed by entity card and shop. Compare LoadTimesCardMatterByEntityCode, which takes
            // no shop code.
            return _memberCardDAL.LoadMemberTimesCardServiceMatterByEntityCardCode(entityCode, shopCode);
        }

        /// <summary>
        /// 加载会员实体卡退款
        /// </summary>
        /// <param name="entityCode">会员实体卡</param>
        /// <param name="shopCode">店铺</param>
        /// <returns>退款列表</returns>
        public IList LoadRefundmentByEntityCode(string entityCode, string shopCode)
        {
            // Selects refund records by entity card and shop. GetRefundment further down selects
            // refunds by a date range instead.
            return _memberCardDAL.LoadRefundmentByEntityCode(entityCode, shopCode);
        }

        /// <summary>
        /// 加载会员实体卡对应的有效的且非挂失会员卡
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>存储卡列表集合</returns>
        public IList LoadMemberCardByEntityCardForValidCardForIsCardOutage(string entityCardCode)
        {
            // Takes only the entity card code, and no shop value is passed. The DAL applies the
            // validity and outage conditions.
            return _memberCardDAL.LoadMemberCardByEntityCardForValidCardForIsCardOutage(entityCardCode);
        }

        /// <summary>
        /// 加载会员实体卡对应的有效会员卡
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>存储卡列表集合</returns>
        public IList LoadMemberCardByEntityCardForValidCard(string entityCardCode)
        {
            // Calls a separate DAL method from the ForIsCardOutage variant above. This class adds
            // no filtering to either, so any difference between the two lists comes from the DAL.
            return _memberCardDAL.LoadMemberCardByEntityCardForValidCard(entityCardCode);
        }

        /// <summary>
        /// 加载实体卡对应的有效会员卡(包含等着开卡的)
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>会员卡列表</returns>
        public IList LoadMemberCardByEntityCardForValidCard1(string entityCardCode)
        {
            // Numbered variant of LoadMemberCardByEntityCardForValidCard that calls its own DAL
            // method. Switching a caller between the two changes only which DAL method runs.
            return _memberCardDAL.LoadMemberCardByEntityCardForValidCard1(entityCardCode);
        }

        /// <summary>
        /// 加载会员实体卡对应的有效会员卡(不含储值卡)
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>存储卡列表集合</returns>
        public IList LoadMemberCardOnlyByEntityCardForValidCard(string entityCardCode)
        {
            // Calls a DAL method distinct from LoadMemberCardByEntityCardForValidCard. No card
            // kind is excluded in this class.
            return _memberCardDAL.LoadMemberCardOnlyByEntityCardForValidCard(entityCardCode);
        }

        /// <summary>
        /// 加载会员实体卡对应的有效会员卡(只含有贵宾卡)
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>存储卡列表集合</returns>
        public IList LoadMemberCardOnlyByEntityCardForValidDateCard(string entityCardCode)
        {
            // Shares the "Only" prefix with the method above but calls the DAL's ValidDateCard
            // method instead. The argument is unchanged.
            return _memberCardDAL.LoadMemberCardOnlyByEntityCardForValidDateCard(entityCardCode);
        }

        /// <summary>
        /// 加载会员实体卡对应的有效会员卡和无效会员卡
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>存储卡列表集合</returns>
        public IList LoadMemberCardByEntityCardForValidCardAndInvalidCard(string entityCardCode)
        {
            // Compare the NotLargessCard and ContainExpiredCard variants further down. They also
            // take an entity card code but reach different DAL methods.
            return _memberCardDAL.LoadMemberCardByEntityCardForValidCardAndInvalidCard(entityCardCode);
        }

        #endregion

        #region 会员卡

        /// <summary>
        /// 根据会员编码加载此会员拥有的有效会员卡
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="shopCode">店铺编号</param>
        /// <returns>会员列表</returns>
        public IList<MemberCardInfo> LoadMemberCardListByMember(string memberCode, string shopCode)
        {
            // Keyed by member rather than by entity card. memberCode and shopCode go to the DAL,
            // and its typed list is returned unchanged.
            return _memberCardDAL.LoadMemberCardListByMember(memberCode, shopCode);
        }

        /// <summary>
        /// 根据会员编码加载会员的有效的和无效会员卡
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="shopCode">店铺编号</param>
        /// <returns>会员列表</returns>
        public IList<MemberCardInfo> LoadMemberCardListByMemberForValidAndInvalid(string memberCode, string shopCode)
        {
            // Takes the same two arguments as LoadMemberCardListByMember but calls a different DAL
            // method.
            return _memberCardDAL.LoadMemberCardListByMemberForValidAndInvalid(memberCode, shopCode);
        }

        /// <summary>
        /// Returns times card items, not cards, for a member in a shop, typed as
        /// MemberTimesCardItem.
        /// </summary>
        public IList<MemberTimesCardItem> LoadMemberTimesCardItemListByMember(string memberCode, string shopCode)
        {
            return _memberCardDAL.LoadMemberTimesCardItemListByMember(memberCode, shopCode);
        }

        /// <summary>
        /// 根据卡类型加载计次卡
        /// </summary>
        /// <param name="CarTypeCodeList">计次卡类型Ids</param>
        /// <param name="shopCode">店铺代码</param>
        /// <returns></returns>
        public IList<MemberTimesCard> LoadMemberTimesCardListByCardTypeCode(string CarTypeCodeList, string shopCode)
        {
            // CarTypeCodeList is a single string, not a collection, so the caller builds whatever
            // content the DAL expects in it.
            return _memberCardDAL.LoadMemberTimesCardListByCardTypeCode(CarTypeCodeList, shopCode);
        }

        /// <summary>
        /// 根据会员编码加载此会员拥有的计次卡
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="shopCode">店铺编号</param>
        /// <returns>会员列表</returns>
        public IList<MemberTimesCard> LoadMemberTimesCardListByMember(string memberCode, string shopCode)
        {
            // Returns cards, whereas LoadMemberTimesCardItemListByMember takes the same two
            // arguments and returns items.
            return _memberCardDAL.LoadMemberTimesCardListByMember(memberCode, shopCode);
        }

        /// <summary>
        /// 根据会员编码加载此会员的有效的和无效计次卡
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="shopCode">店铺编号</param>
        /// <returns>会员列表</returns>
        public IList<MemberTimesCard> LoadMemberTimesCardListByMemberForValidAndInvalid(string memberCode, string shopCode)
        {
            // Passes the same two codes as LoadMemberTimesCardListByMember but calls the DAL's
            // ForValidAndInvalid method.
            return _memberCardDAL.LoadMemberTimesCardListByMemberForValidAndInvalid(memberCode, shopCode);
        }

        /// <summary>
        /// 加载实体卡关联的计次卡
        /// </summary>
        /// <param name="Code">会员编码</param>
        /// <param name="shopCode">店铺编号</param>
        /// <returns>计次卡列表集合</returns>
        public IList<MemberTimesCard> LoadMemberTimesCardListCode(string Code, string shopCode)
        {
            // Passes Code and shopCode to the DAL's LoadMemberTimesCardListCode and returns its
            // typed list.
            return _memberCardDAL.LoadMemberTimesCardListCode(Code, shopCode);
        }

        /// <summary>
        /// 加载实体卡关联的计次卡
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>计次卡列表</returns>
        public IList LoadTimesCardByEntityCard(string entityCardCode)
        {
            // Returns an untyped list. LoadTimesCardByEntityCardAll below returns a typed list
            // from a different DAL method.
            return _memberCardDAL.LoadTimesCardByEntityCard(entityCardCode);
        }

        /// <summary>
        /// 加载实体卡关联的计次卡
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>计次卡列表</returns>
        public IList<MemberTimesCard> LoadTimesCardByEntityCardAll(string entityCardCode)
        {
            // The DAL list is held in retList and returned with no filtering or copying, so
            // callers receive the DAL's own list object.
            IList<MemberTimesCard> retList = _memberCardDAL.LoadTimesCardByEntityCardAll(entityCardCode);

            return retList;
        }


        /// <summary>
        /// 加载实体卡关联的计次卡
        /// </summary>
        /// <param name="Code">计次卡编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>计次卡服务事项列表</returns>
        public IList LoadTimesCardMatter(string timeCardCode, string shopCode)
        {
            // String-keyed overload returning an untyped list. The long overload below returns a
            // single MemberTimesCardItem by id.
            return _memberCardDAL.LoadTimesCardMatter(timeCardCode, shopCode);
        }

        /// <summary>
        /// 根据消费编码查找计次卡的服务条目
        /// </summary>
        /// <param name="consumptionCode">消费编码</param>
        /// <returns></returns>
        public IList<MemberTimesCardItem> LoadTimesCardMatterByConsumptionCode(string consumptionCode)
        {
            // Keyed by consumption code instead of card code, and no shop code is passed.
            return _memberCardDAL.LoadTimesCardMatterByConsumptionCode(consumptionCode);
        }

        /// <summary>
        /// 根据ID查找计次卡的服务条目
        /// </summary>
        /// <param name="Id">ID主键</param>
        /// <returns></returns>
        public MemberTimesCardItem LoadTimesCardMatter(long id)
        {
            // A long argument selects this overload. An int also converts implicitly to long, so
            // LoadTimesCardMatter(5) lands here and not on the string overload.
            return _memberCardDAL.LoadTimesCardMatter(id);
        }

        /// <summary>
        /// 根据名称查找计次卡
        /// </summary>
        /// <param name="timesCardName">名称</param>
        /// <param name="mobile">移动电话</param>
        /// <returns></returns>
        public MemberTimesCard LoadTimesCardByName(string timesCardName, string mobile)
        {
            // Passes the card name and mobile number as given, and returns a single card object
            // from the DAL.
            return _memberCardDAL.LoadTimesCardByName(timesCardName, mobile);
        }
        /// <summary>
        /// 根据名称和会员编码查找会员卡
        /// </summary>
        /// <param name="memberCardName">名称</param>
        /// <param name="mobile">移动电话</param>
        /// <returns></returns>
        public MemberCardInfo LoadMemberCardByname(string memberCardName, string memberCode)
        {
            // The second argument is memberCode. It goes to the DAL in that position, next to the
            // card name.
            return _memberCardDAL.LoadMemberCardByname(memberCardName, memberCode);
        }

        /// <summary>
        /// 加载实体卡关联的计次卡
        /// </summary>
        /// <param name="Code">计次卡编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>计次卡服务事项列表</returns>
        public IList LoadTimesCardMatterByEntityCode(string entityCode)
        {
            // Single-argument entity-code loader. The siblings below cover residual-times and
            // zero-residual cases, and each calls its own DAL method.
            return _memberCardDAL.LoadTimesCardMatterByEntityCode(entityCode);
        }

        /// <summary>
        /// 加载实体卡关联的计次卡
        /// </summary>
        /// <param name="Code">计次卡编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>计次卡服务事项列表</returns>
        public IList LoadTimesCardMatterByEntityCodeForHaveResidualTimes(string entityCode)
        {
            // Overload with no shop code. The two-argument overload below also passes shopCode.
            return _memberCardDAL.LoadTimesCardMatterByEntityCodeForHaveResidualTimes(entityCode);
        }

        /// <summary>
        /// 加载实体卡关联的计次卡
        /// </summary>
        /// <param name="Code">计次卡编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>计次卡服务事项列表</returns>
        public IList LoadTimesCardMatterByEntityCodeForHaveResidualTimes(string entityCode, string shopCode)
        {
            // Shop-scoped overload of the method above. Both go to same-named DAL overloads.
            return _memberCardDAL.LoadTimesCardMatterByEntityCodeForHaveResidualTimes(entityCode, shopCode);
        }

        /// <summary>
        /// 加载计次卡剩余次数大于0的卡类型
        /// </summary>
        /// <param name="entityCode">计次卡编码</param>
        /// <returns>计次卡列表</returns>
        public IList LoadTimesCardForMultiUnitCard(string entityCode)
        {
            // Passes entityCode alone. The two-argument overload below also passes shopCode.
            return _memberCardDAL.LoadTimesCardForMultiUnitCard(entityCode);
        }

        /// <summary>
        /// 加载计次卡剩余次数大于0的卡类型
        /// </summary>
        /// <param name="entityCode">计次卡编码</param>
        /// <returns>计次卡列表</returns>
        public IList LoadTimesCardForMultiUnitCard(string entityCode, string shopCode)
        {
            // Adds shopCode to the call. Otherwise it passes values exactly as the one-argument
            // overload above does.
            return _memberCardDAL.LoadTimesCardForMultiUnitCard(entityCode, shopCode);
        }

        /// <summary>
        /// 根据卡类型加载计次卡
        /// </summary>
        /// <param name="cardTypeCode">卡类型编码</param>
        /// <returns>计次卡列表</returns>
        public IList<MemberTimesCard> LoadTimesCardByCardTypeCode(string cardTypeCode)
        {
            // Returns a typed list of cards for one card type code.
            // LoadTimesCardItemByCardTypeCode returns the items instead.
            return _memberCardDAL.LoadTimesCardByCardTypeCode(cardTypeCode);
        }

        public IList<MemberTimesCardItem> LoadTimesCardItemByCardTypeCode(string cardTypeCode)
        {
            // Items counterpart of LoadTimesCardByCardTypeCode: it takes the same single argument
            // and returns a typed MemberTimesCardItem list.
            return _memberCardDAL.LoadTimesCardItemByCardTypeCode(cardTypeCode);
        }

        /// <summary>
        /// 加载实体卡关联的计次卡
        /// </summary>
        /// <param name="Code">计次卡编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>计次卡服务事项列表</returns>
        public IList LoadTimesCardMatterContainesZeroResidualTimesByEntityCode(string entityCode)
        {
            // Calls the DAL variant whose name says zero-residual entries are kept, unlike
            // ForHaveResidualTimes above.
            return _memberCardDAL.LoadTimesCardMatterContainesZeroResidualTimesByEntityCode(entityCode);
        }

        /// <summary>
        /// 加载实体卡关联的计次卡
        /// </summary>
        /// <param name="Code">计次卡编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>计次卡服务事项列表</returns>
        public IList LoadTimesCardMatterByEntityCodeForAll(string entityCode)
        {
            // Another single-argument entity-code loader, mapped to the DAL's ForAll method. No
            // extra filtering happens here.
            return _memberCardDAL.LoadTimesCardMatterByEntityCodeForAll(entityCode);
        }

        /// <summary>
        /// 根据消费单元编码加载消费单元对应的计次卡服务条目
        /// </summary>
        /// <param name="unitTypeCode">消费单元编码</param>
        /// <returns></returns>
        public IList<MemberTimesCardItem> LoadTimesCardMatterByUnit(string unitTypeCode)
        {
            // Passes no card or shop code, so any narrowing comes only from unitTypeCode in the
            // DAL.
            return _memberCardDAL.LoadTimesCardMatterByUnit(unitTypeCode);
        }

        /// <summary>
        /// 加载实体卡对应的挂失会员卡数量
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>会员卡数量</returns>
        public int GetMemberCardCountForIsCardOutage(string entityCardCode)
        {
            // Returns the int from the DAL unchanged. GetMemberCardCount uses a separate DAL
            // method with no outage condition in its name.
            return _memberCardDAL.GetMemberCardCountForIsCardOutage(entityCardCode);
        }

        /// <summary>
        /// 加载实体卡对应的会员卡数量
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <returns>会员卡数量</returns>
        public int GetMemberCardCount(string entityCardCode)
        {
            // Comes from a different DAL method than the outage count above, with the same single
            // argument.
            return _memberCardDAL.GetMemberCardCount(entityCardCode);
        }

        /// <summary>
        /// 加载会员实体卡对应的计次卡数量
        /// </summary>
        /// <param name="entityCardCode">会员实体卡编码</param>
        /// <returns>计次卡数量</returns>
        public int GetMemberTimesCardCount(string entityCardCode)
        {
            // Returns the DAL's int count for the entity card.
            return _memberCardDAL.GetMemberTimesCardCount(entityCardCode);
        }

        public int NewGetMemberTimesCardCount(string entityCardCode)
        {
            // Same signature as GetMemberTimesCardCount but a separate DAL method. This class
            // shows no relation between the two counts.
            return _memberCardDAL.NewGetMemberTimesCardCount(entityCardCode);
        }

        /// <summary>
        /// 加载会员级别信息
        /// </summary>
        /// <param name="code">会员级别编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>会员级别实体</returns>
        public MemberCardInfo LoadMemberCardFromShop(string code, string shopCode)
        {
            // Two-argument overload. The one-argument overload below leaves out shopCode.
            return _memberCardDAL.LoadMemberCardFromShop(code,shopCode);
        }

        /// <summary>
        /// 加载会员级别信息 给退款用
        /// </summary>
        /// <param name="code">会员级别编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>会员级别实体</returns>
        public MemberCardInfo LoadMemberCardFromShopByBillCancellation(string code, string shopCode)
        {
            // Calls its own DAL method with the same code and shopCode as LoadMemberCardFromShop.
            return _memberCardDAL.LoadMemberCardFromShopByBillCancellation(code, shopCode);
        }

        /// <summary>
        /// 加载会员级别信息
        /// </summary>
        /// <param name="code">会员级别编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>会员级别实体</returns>
        public MemberCardInfo LoadMemberCardFromShop(string code)
        {
            // One-argument overload of LoadMemberCardFromShop, so only code is passed.
            return _memberCardDAL.LoadMemberCardFromShop(code);
        }

        /// <summary>
        /// 根据会员编码以及卡编码获得会员卡
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="cardCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public MemberCardInfo LoadMemberCard(string memberCode, string cardCode, string shopCode)
        {
            // A string first argument selects this overload, and an int first argument selects the
            // id-based overload below.
            return _memberCardDAL.LoadMemberCard(memberCode, cardCode, shopCode);
        }

        public MemberCardInfo LoadMemberCardNoCardStateByCardCode(string memberCode, string cardCode, string shopCode)
        {
            // Passes the member code and card code to the DAL's NoCardState method, keeping the
            // three arguments in this order.
            return _memberCardDAL.LoadMemberCardNoCardStateByCardCode(memberCode, cardCode, shopCode);
        }

        public MemberCardInfo LoadMemberCardNoCardStateByCardType(string memberCode, string cardTypeCode, string shopCode)
        {
            // Works like the method above but is keyed by card type code instead of card code.
            return _memberCardDAL.LoadMemberCardNoCardStateByCardType(memberCode, cardTypeCode, shopCode);
        }

        public MemberCardInfo LoadMemberCardNoCardStateByCardTypeNew(string memberCode, string cardTypeCode, string shopCode)
        {
            // Calls the DAL's New variant with the same three arguments as
            // LoadMemberCardNoCardStateByCardType. Choosing between the two changes only which DAL
            // method runs.
            return _memberCardDAL.LoadMemberCardNoCardStateByCardTypeNew(memberCode, cardTypeCode, shopCode);
        }

        /// <summary>
        /// 加载会员级别信息
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <param name="shopCode">店铺代码</param>
        /// <returns>会员级别实体</returns>
        public MemberCardInfo LoadMemberCard(int id, string entityCardCode, string shopCode)
        {
            // Id-based overload: the id, entity card code and shop code go to the DAL unchanged.
            return _memberCardDAL.LoadMemberCard(id, entityCardCode, shopCode);
        }

        /// <summary>
        /// 加载会员赠送级别信息
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <param name="buyGoods">购买商品</param>
        /// <param name="buyUnit">购买消费单元</param>
        /// <returns>会员级别实体</returns>
        public MemberCardInfo LoadLargessCard(string memberCode, string shopCode, bool buyGoods, bool buyUnit)
        {
            // Passes both flags straight to the DAL, which decides how buyGoods and buyUnit affect
            // the card returned.
            return _memberCardDAL.LoadLargessCard(memberCode, shopCode, buyGoods, buyUnit);
        }

        /// <summary>
        /// 加载会员级别信息
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>会员级别实体列表</returns>
        public IList<MemberCardInfo> LoadLargessCardList(string memberCode, string shopCode, string entityCardCode = "")
        {
            // Fetches the largess cards for the member and shop first. The optional entity card
            // code is applied afterwards, only in this class.
            IList<MemberCardInfo> all = _memberCardDAL.LoadLargessCardList(memberCode, shopCode);

            // A null or empty entityCardCode, including the default "", skips stamping and returns
            // the DAL's list object itself.
            if (!string.IsNullOrEmpty(entityCardCode))
            {
                List<MemberCardInfo> list = new List<MemberCardInfo>();
                // Changes each card object in place before adding it, so the DAL's list holds the
                // same updated objects. For example, code "E1" and three cards give a new
                // three-item list in the same order, each with EntityCardCode "E1".
                foreach (var info in all)
                {
                    info.EntityCardCode = entityCardCode;
                    list.Add(info);
                }
                // Replaces the reference with a new List. Whenever a code is given, callers get
                // this List<MemberCardInfo> instead of the DAL's list instance.
                all = list;
            }

            return all;
        }

        /// <summary>
        /// 加载计次卡信息
        /// </summary>
        /// <param name="code">计次卡编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>计次卡实体</returns>
        public MemberTimesCard LoadTimesCard(string code, string shopCode)
        {
            // String-code overload. LoadTimesCard(int) below looks the card up by id.
            return _memberCardDAL.LoadTimesCard(code, shopCode);
        }

        public IList<MemberTimesCard> LoadTimesCardByConsumptionCodelist(string consumptionCode)
        {
            // Returns a list of times cards for a consumption code. LoadTimesCardByConsumptionCode
            // below returns a single card for the same key.
            return _memberCardDAL.LoadTimesCardByConsumptionCodelist(consumptionCode);
        }
        public MemberTimesCard LoadTimesCardByConsumptionCode(string consumptionCode)
        {
            // Single-card counterpart of the list method above, taking the same argument.
            return _memberCardDAL.LoadTimesCardByConsumptionCode(consumptionCode);
        }

        public IList LoadTimesCardItemListByConsumptionCode(string consumptionCode,string shopcode)
        {
            // Returns an untyped item list for a consumption code in a shop.
            // LoadTimesCardMatterByConsumptionCode returns a typed list and takes no shop code.
            return _memberCardDAL.LoadTimesCardItemListByConsumptionCode(consumptionCode, shopcode);
        }

        /// <summary>
        /// 加载计次卡信息
        /// </summary>
        /// <param name="id">计次卡编码</param>
        /// <returns>计次卡实体</returns>
        public MemberTimesCard LoadTimesCard(int id)
        {
            // An int argument binds here, while the long overload of LoadTimesCardMatter handles
            // id lookups for items.
            return _memberCardDAL.LoadTimesCard(id);
        }
        /// <summary>
        /// 清除计次卡服务事项
        /// </summary>
        /// <returns></returns>
        public string CreatTimesCard(MemberTimesCard timesCard, IList updateList, IList<long> deleteList, IList<CardModifiedLog> logList, IList<MemberTimesCardItem> timesCardItem, XManager.DAL.LogicDelegate.GetTimesCardItemBalanceValueHandle getTimesCardItemBalanceValue, int iCount)
        {
            // Passes all seven arguments to the DAL in the same order. The balance delegate is not
            // invoked in this class, and the string returned is the DAL's result.
            return _memberCardDAL.CreatTimesCard(timesCard, updateList, deleteList, logList, timesCardItem, getTimesCardItemBalanceValue, iCount);
        }

        /// <summary>
        /// 加载计次卡服务列表
        /// </summary>
        /// <param name="Code">计次卡编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>计次卡服务事项列表</returns>
        public IList<MemberTimesCardServiceMatter> LoadTimesCardServiceListNew(string memberNum, string timesCardCode, string shopCode)
        {
            // Passes memberNum, timesCardCode and shopCode in that order to the DAL's New method.
            return _memberCardDAL.LoadTimesCardServiceListNew(memberNum, timesCardCode, shopCode);
        }

        /// <summary>
        /// 查询计次卡消费时间,计算计次卡收费单价等信息报表
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>IList</returns>
        public IList SearchTimesCardChangeInfo(string memberCode, DateTime startDate, DateTime endDate, string shopCode)
        {
            // Passes the date range as DateTime values, and the DAL decides how the bounds and
            // times of day are applied.
            return _memberCardDAL.SearchTimesCardChangeInfo(memberCode, startDate, endDate, shopCode);
        }
        /// <summary>
        ///查询计次卡消费时间
        /// </summary>
        /// <param name="memberCode">会员的编号</param>
        /// <param name="startDate">开始的时间</param>
        /// <param name="endDate">结束的时间</param>
        /// <param name="shopCode">店铺的编号</param>
        /// <param name="departmentcode">部门的编号</param>
        /// <returns>The IList.</returns>
        public IList NewSearchTimesCardChangeInfo(string memberCode, DateTime startDate, DateTime endDate, string shopCode,string departmentcode)
        {
            // Adds departmentcode as a fifth argument, with the same other inputs as
            // SearchTimesCardChangeInfo.
            return _memberCardDAL.NewSearchTimesCardChangeInfo(memberCode, startDate, endDate, shopCode,departmentcode);
        }
        /// <summary>
        /// 根据卡编码获得审核表(计次卡)
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<MemberTimesCardItem> GetMemberTimesCardItemByCardCode(string code, string shopCode)
        {
            // Two-argument overload that returns a list of items for the card. The three-argument
            // overload below returns one item chosen by unit code.
            return _memberCardDAL.GetMemberTimesCardItemByCardCode(code, shopCode);
        }
        /// <summary>
        /// 获得计次卡服务项目
        /// </summary>
        /// <param name="timesCardCode"></param>
        /// <returns></returns>
        public MemberTimesCardItem GetMemberTimesCardItemByCardCode(string timesCardCode, string unitCode, string shopCode)
        {
            // Adding unitCode selects this overload, which returns a single MemberTimesCardItem.
            return _memberCardDAL.GetMemberTimesCardItemByCardCode(timesCardCode, unitCode, shopCode);
        }
        /// <summary>
        /// 找到无卡(会员卡)
        /// </summary>
        /// <param name="entityCardCode"></param>
        /// <returns></returns>
        public IList<MemberCardInfo> GetMemberCardNoUse(string entityCardCode)
        {
            // Takes only entityCardCode and returns the DAL's typed list unchanged.
            return _memberCardDAL.GetMemberCardNoUse(entityCardCode);
        }

        /// <summary>
        /// 通过店铺编码获得对应的会员卡级别信息
        /// </summary>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>会员卡级别集合</returns>
        public IList LoadAllMemberCard(string shopCode)
        {
            // Returns a shop-wide, untyped list straight from the DAL.
            return _memberCardDAL.LoadAllMemberCard(shopCode);
        }

        /// <summary>
        /// 查询定制方案(计次卡，极房卡，储值卡)
        /// </summary>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>会员卡级别集合</returns>
        public IList GetCustomization(string shopCode)
        {
            // Returns the DAL's shop-wide list, untyped.
            return _memberCardDAL.GetCustomization(shopCode);
        }
        /// <summary>
        /// 获得某天计次卡项目消费记录
        /// </summary>
        /// <param name="date"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList GetTimesCardItem(DateTime date, string shopCode)
        {
            // Passes date and shopCode unchanged, and the DAL decides which part of date it uses.
            return _memberCardDAL.GetTimesCardItem(date, shopCode);
        }

        /// <summary>
        /// 获得某天包厢项目消费记录
        /// </summary>
        /// <param name="date"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList GetBoxItem(DateTime date, string shopCode)
        {
            // Takes the same two arguments as GetTimesCardItem but calls the DAL's box method.
            return _memberCardDAL.GetBoxItem(date, shopCode);
        }
        /// <summary>
        /// 获得某天计次卡消费
        /// </summary>
        /// <param name="date"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList GetTimesCardInfo(DateTime date, string shopCode)
        {
            // Two-argument overload. The overload below adds a department code.
            return _memberCardDAL.GetTimesCardInfo(date, shopCode);
        }



        public IList GetTimesCardInfo(DateTime date, string shopCode, string depart)
        {
            // Department-scoped overload, passing depart to the DAL as the third argument.
            return _memberCardDAL.GetTimesCardInfo(date, shopCode, depart);
        }

        /// <summary>
        /// 获得某天计次卡总余值与本日消费
        /// </summary>
        /// <param name="date"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList GetTimesCardResidualTimes(DateTime date, string shopCode)
        {
            // Takes the same date and shop inputs as the other daily reports and returns the DAL's
            // untyped list.
            return _memberCardDAL.GetTimesCardResidualTimes(date, shopCode);
        }

        /// <summary>
        /// 获得某天小票中自定义的计次卡消费情况
        /// </summary>
        /// <param name="date"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<CustomizationTimesCardInfo> GetSpecialTimesCard(string shopCode)
        {
            // Takes only shopCode, with no date argument, and returns the typed list straight from
            // the DAL.
            return _memberCardDAL.GetSpecialTimesCard(shopCode);
        }



        public IList<CustomizationTimesCardInfo> GetSpecialTimesCard(string shopCode, string depart)
        {
            // Adds depart to the one-argument overload above.
            return _memberCardDAL.GetSpecialTimesCard(shopCode, depart);
        }
        /// <summary>
        /// 获得某天的会员记录
        /// </summary>
        /// <param name="date"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<MemberCardInfo> GetMemberCardByDate(DateTime date, string shopCode)
        {
            // Passes date and shopCode. NewGetMemberCardByDate below also passes card type and
            // department.
            return _memberCardDAL.GetMemberCardByDate(date, shopCode);
        }

        /// <summary>
        ///加载某天的会员记录.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="cardtype">The cardtype.</param>
        /// <param name="department">The department.</param>
        /// <returns>The IList.</returns>
        public IList<MemberCardInfo> NewGetMemberCardByDate(DateTime date, string shopCode, string cardtype, string department)
        {
            // Passes four arguments in order: date, shopCode, cardtype, department.
            return _memberCardDAL.NewGetMemberCardByDate(date, shopCode, cardtype, department);
        }

        /// <summary>
        /// 将会员卡更新日志保存,用于查播报表
        /// </summary>
        /// <param name="log"></param>
        public void SaveChangeOpenCardDateLog(CardModifiedLog log)
        {
            // Hands the log object to the DAL as is and returns nothing.
            _memberCardDAL.SaveChangeOpenCardDateLog(log);
        }

        /// <summary>
        /// 获得某天的会员记录
        /// </summary>
        /// <param name="date"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<MemberCardInfo> GetMemberHasCard(string memberCode, string shopCode)
        {
            // Keyed by memberCode and shopCode, with no date argument. Both go to the DAL.
            return _memberCardDAL.GetMemberHasCard(memberCode, shopCode);
        }

        public IList<Refundment> GetRefundment(DateTime start, DateTime end, string shopCode)
        {
            // Passes start, end and shopCode, and returns a typed Refundment list.
            return _memberCardDAL.GetRefundment(start, end, shopCode);
        }

        /// <summary>
        /// 根据计次卡编码，判断该计次卡是否有消费单据或非此计次卡的退款单
        /// </summary>


        public bool GetTimesCardServiceMatter(string cardCode, string shopCode)
        {
            // The DAL computes the boolean from the card code and shop code.
            return _memberCardDAL.GetTimesCardServiceMatter(cardCode, shopCode);
        }

        public bool GetBoxServiceMatter(string consumptionCode, string shopCode)
        {
            // Box counterpart of GetTimesCardServiceMatter, keyed by consumption code instead of
            // card code.
            return _memberCardDAL.GetBoxServiceMatter(consumptionCode, shopCode);
        }


        /// <summary>
        /// 根据计次卡编码，判断该计次卡是否退过款
        /// </summary>


        public int GetMemberCardRefundment(string cardCode, string shopCode)
        {
            // Returns an int rather than a bool, so callers interpret the value the DAL returns.
            return _memberCardDAL.GetMemberCardRefundment(cardCode, shopCode);
        }

        /// <summary>
        /// 获得会员新建的而且正在使用的贵宾卡
        /// </summary>
        public MemberCardInfo getNewMemberCard(string memberCode, string CardTypeCode, string shopCode)
        {
            // Passes the three codes and returns one MemberCardInfo from the DAL.
            return _memberCardDAL.getNewMemberCard(memberCode, CardTypeCode, shopCode);
        }
        /// <summary>
        /// 根据计次卡编码，判断该计次卡是否退过款
        /// </summary>


        public int GetRefundmentAfterFillCard(string cardCode, string shopCode)
        {
            // Returns an int like GetMemberCardRefundment, but from the DAL's AfterFillCard
            // method.
            return _memberCardDAL.GetRefundmentAfterFillCard(cardCode, shopCode);
        }

        /// <summary>
        /// 根据单据编码，判断该单是否补单之后产生的单
        /// </summary>


        public IList GetDisConsumptionAfterFillCard(string consumptionCode, string memberCardCode, string shopCode)
        {
            // Passes the consumption code, member card code and shop code in that order, and
            // returns an untyped list.
            return _memberCardDAL.GetDisConsumptionAfterFillCard(consumptionCode, memberCardCode, shopCode);
        }

        /// <summary>
        /// 根据单据编码，判断该计次单是否补单之后产生的单
        /// </summary>


        public IList GetConsumptionAfterFillCard(string consumptionCode, string memberCardCode, string shopCode)
        {
            // Takes the same three arguments as GetDisConsumptionAfterFillCard but calls a
            // separate DAL method.
            return _memberCardDAL.GetConsumptionAfterFillCard(consumptionCode, memberCardCode, shopCode);
        }

        /// <summary>
        /// 根据计次卡编码，判断该计次卡退卡包厢是否存在
        /// </summary>


        public bool GetRetirementBox(string cardCode, string shopCode)
        {
            // Returns the DAL's bool for the card code and shop code.
            return _memberCardDAL.GetRetirementBox(cardCode, shopCode);
        }


        /// <summary>
        /// 获得实体卡余额为的会员卡
        /// </summary>
        public IList LoadBalanceMemberCardByEntityCard(string entityCardCode)
        {
            // Passes the single entity card code to the DAL and returns its untyped list.
            return _memberCardDAL.LoadBalanceMemberCardByEntityCard(entityCardCode);
        }

        /// <summary>
        /// FB276默认卖单似乎不延长计次卡及贵宾卡的有效期 
        /// 加载会员实体卡对应的有效会员卡和无效会员卡不包括赠送会员卡
        /// </summary>
        public IList LoadMemberCardByEntityCardForValidCardAndInvalidCardNotLargessCard(string entityCardCode, string shopCode)
        {
            // Unlike LoadMemberCardByEntityCardForValidCardAndInvalidCard, this variant also
            // passes shopCode.
            return _memberCardDAL.LoadMemberCardByEntityCardForValidCardAndInvalidCardNotLargessCard(entityCardCode, shopCode);
        }

        /// <summary>
        /// Returns the DAL's untyped list for the entity card code, with no shop argument.
        /// </summary>
        public IList LoadMemberCardByEntityCardForContainExpiredCard(string entityCardCode)
        {
            return _memberCardDAL.LoadMemberCardByEntityCardForContainExpiredCard(entityCardCode);
        }

        #endregion

        #region 常规方法
        /// <summary>
        /// 保存数据到持久化状态
        /// </summary>
        /// <param name="target">需要持久化的数据</param>
        public void Save(object target)
        {
            // Chosen whenever the argument's static type is not MemberCardInfo. The object goes to
            // the DAL untouched.
            _memberCardDAL.Save(target);
        }



        /// <summary>
        /// 更新对象到持久化状态
        /// </summary>
        /// <param name="target">更新的对象</param>
        public void Update(object target)
        {
            // Update counterpart of Save: target reaches the DAL's Update without changes.
            _memberCardDAL.Update(target);
        }
        /// <summary>
        /// Passes target to the DAL's SaveOrUpdate unchanged. Save and Update above call separate
        /// DAL methods.
        /// </summary>
        public void SaveOrUpdate(object target)
        {
            _memberCardDAL.SaveOrUpdate(target);
        }

        #endregion


        #region 会员卡常规方法管理管理

        /// <summary>
        /// 获取店铺编码
        /// </summary>
        /// <param name="entityCode">实体卡编码</param>
        /// <returns>店铺编码</returns>
        public string GetShopCodeFromEntityCard(string entityCode)
        {
            // Returns the shop code string that the DAL finds for the entity card.
            return _memberCardDAL.GetShopCodeFromEntityCard(entityCode);
        }

        /// <summary>
        /// 获取store中实体卡关联的计次卡
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <param name="cardCode">卡编码</param>
        /// <returns>会员卡对象</returns>
        public MemberTimesCard LoadTimesCardByEntityCardAndCardCode(string entityCardCode, string cardCode)
        {
            // Two-argument overload with no shop code. The three-argument overload below adds
            // shopCode.
            return _memberCardDAL.LoadTimesCardByEntityCardAndCardCode(entityCardCode, cardCode);
        }

        /// <summary>
        /// 获取指定店铺实体卡关联的计次卡
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <param name="cardCode">卡编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>会员卡对象</returns>
        public MemberTimesCard LoadTimesCardByEntityCardAndCardCode(string entityCardCode, string cardCode, string shopCode)
        {
            // Shop-scoped overload that passes all three codes.
            return _memberCardDAL.LoadTimesCardByEntityCardAndCardCode(entityCardCode, cardCode, shopCode);
        }

        /// <summary>
        /// 获取store中实体卡关联的会员卡
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <param name="cardCode">卡编码</param>
        /// <returns>会员卡对象</returns>
        public MemberCardInfo LoadMemberCardByEntityCardAndCardCode(string entityCardCode, string cardCode)
        {
            // Member-card counterpart of the times-card lookup above, taking no shop code.
            return _memberCardDAL.LoadMemberCardByEntityCardAndCardCode(entityCardCode, cardCode);
        }

        /// <summary>
        /// 获取指定店铺实体卡关联的会员卡
        /// </summary>
        /// <param name="entityCardCode">实体卡编码</param>
        /// <param name="cardCode">卡编码</param>
        /// <param name="shopCode">店铺</param>
        /// <returns>会员卡对象</returns>
        public MemberCardInfo LoadMemberCardByEntityCardAndCardCode(string entityCardCode, string cardCode, string shopCode)
        {
            // Shop-scoped overload of the member-card lookup, passing all three codes.
            return _memberCardDAL.LoadMemberCardByEntityCardAndCardCode(entityCardCode, cardCode, shopCode);
        }

        /// <summary>
        /// 检查会员卡是否被使用
        /// </summary>
        /// <param name="memberCardCode"></param>
        /// <returns></returns>
        public Boolean CheckMemberCardUsed(string memberCardCode)
        {
            // Passes one card code to the DAL for the usage check. CheckMemberCardUsedNew below
            // also takes the member code.
            return _memberCardDAL.CheckMemberCardUsed(memberCardCode);
        }

        /// <summary>
        /// 检查会员卡是否被使用(包括储值卡)
        /// </summary>
        /// <param name="memberCardCode"></param>
        /// <returns></returns>
        public Boolean CheckMemberCardUsedNew(string memberCardCode,string MemberCode)
        {
            // Passes memberCardCode and then MemberCode to a separate DAL method.
            return _memberCardDAL.CheckMemberCardUsedNew(memberCardCode, MemberCode);
        }
        /// <summary>
        /// 检查计次卡是否被使用
        /// </summary>
        /// <param name="memberTimesCardCode"></param>
        /// <returns></returns>
        public Boolean CheckMemberTimesCardUsed(string memberTimesCardCode)
        {
            // Times-card usage check, with the same single-code shape as CheckMemberCardUsed.
            return _memberCardDAL.CheckMemberTimesCardUsed(memberTimesCardCode);
        }
        /// <summary>
        /// 根据会员编码获得会员
        /// </summary>
        /// <param name="code">会员编码</param>
        /// <returns>MemberInfowu</returns>
        public MemberTimesCard OneMember(string code)
        {
            // One-argument overload whose result type is MemberTimesCard.
            return _memberCardDAL.OneMember(code);
        }
        /// <summary>
        /// 根据会员编码获得会员
        /// </summary>
        /// <param name="code">会员编码</param>
        /// <returns>MemberInfowu</returns>
        public MemberTimesCard OneMember(string code,string shopcode)
        {
            // Adds shopcode to the one-argument overload above.
            return _memberCardDAL.OneMember(code, shopcode);
        }

        #endregion


        /// <summary>
        /// 加载会员实体卡计次卡
        /// </summary>
        /// <param name="entitycardcode">实体卡编码</param>
        /// <param name="scode">店铺编码</param>
        /// <returns>计次卡列表</returns>
        public IList<MemberTimesCardItem> LoadMemberTimesCardItemListByEntityCardCode(string entitycardcode, string scode)
        {
            // Keyed by entity card code and shop. Compare LoadMemberTimesCardItemListByMember,
            // which is keyed by member code.
            return _memberCardDAL.LoadMemberTimesCardItemListByEntityCardCode(entitycardcode, scode);
        }

        /// <summary>
        /// Returns a MemberInfo for the entity card and shop from the DAL's OnetimesInfo.
        /// </summary>
        public MemberInfo OnetimesInfo(string entitycardcode, string shopcode)
        {
           return  _memberCardDAL.OnetimesInfo(entitycardcode, shopcode);
        }
        /// <summary>
        /// Takes the same arguments and returns the same type as OnetimesInfo, but calls a separate
        /// DAL method.
        /// </summary>
        public MemberInfo OneMemberInfo(string entitycardcode, string shopcode)
        {
            return _memberCardDAL.OneMemberInfo(entitycardcode, shopcode);
        }

        /// <summary>
        /// 获取单个项目明细.
        /// </summary>
        /// <param name="timesCardCode">计次卡编码.</param>
        /// <param name="unitname">消费单元名称.</param>
        /// <param name="shopCode">店铺Code.</param>
        /// <returns>消费单元对象.</returns>
        public MemberTimesCardItem GetMemberTimesCardItemByUnitname(string timesCardCode, string unitname, string shopCode)
        {
            // Finds one item by unit name instead of unit code. Compare the three-argument
            // GetMemberTimesCardItemByCardCode.
            return _memberCardDAL.GetMemberTimesCardItemByUnitname(timesCardCode, unitname, shopCode);
        }

        /// <summary>
        /// 加载计次卡条目总余值.
        /// </summary>
        /// <param name="timesCardCode">计次卡编码.</param>
        /// <param name="shopCode">店铺Code.</param>
        /// <returns>消费单元对象.</returns>
        public decimal MemberTimesCardMultiItemTotal(string memberTimesCardCode, string ShopCode)
        {
            // Returns the DAL's decimal total, with no rounding applied here.
            return _memberCardDAL.MemberTimesCardMultiItemTotal(memberTimesCardCode, ShopCode);
        }

        /// <summary>
        /// 判断是否是多消费单元计次卡.
        /// </summary>
        /// <param name="memberTimesCardCode">计次卡编码.</param>
        /// <returns>判断结果(true, or false).</returns>
        public bool IfMemberTimesCardMulti(string memberTimesCardCode, string shopCode)
        {
            // Returns the DAL's bool for the card code and shop code.
            return _memberCardDAL.IfMemberTimesCardMulti(memberTimesCardCode, shopCode);
        }

        /// <summary>
        /// 检查计次卡是否可用.
        /// </summary>
        /// <param name="code">会员编码.</param>
        /// <param name="shopCode">店铺编码.</param>
        /// <returns>计次卡对象.</returns>
        public MemberTimesCard CheckTimesCard(string code, string shopCode)
        {
            // The check result is a MemberTimesCard object from the DAL, not a bool.
            return _memberCardDAL.CheckTimesCard(code, shopCode);
        }

        /// <summary>
        /// Numbered variant of CheckTimesCard that takes the same arguments and calls a separate
        /// DAL method.
        /// </summary>
        public MemberTimesCard CheckTimesCard1(string code, string shopCode)
        {
            return _memberCardDAL.CheckTimesCard1(code, shopCode);
        }

        /// <summary>
        /// adddate is a string passed as is, so any date parsing is left to the DAL.
        /// </summary>
        public TimesCardChangeInfo CheckTimesCardChange(string code, string shopCode, string adddate)
        {
            return _memberCardDAL.CheckTimesCardChange(code, shopCode, adddate);
        }

        /// <summary>
        /// The return type is qualified with XManager.DAL, so it names that namespace's
        /// LoadAllTimesCard and not the XManager.Logic.LoadAllTimesCard display class.
        /// </summary>
        public IList<XManager.DAL.LoadAllTimesCard> LoadAllTimesCardInfo(string EntityCardCode)
        {
            return _memberCardDAL.LoadAllTimesCardInfo(EntityCardCode);
        }

        /// <summary>
        /// Both lists are passed by ref straight through, so the caller's variables see whatever
        /// the DAL assigns or adds. Nothing else is returned.
        /// </summary>
        public void LoadAllTimesUnitTypeNames(string EntityCardCode,ref ArrayList alUnitTypeNames,ref ArrayList alResidualtimes)
        {
            _memberCardDAL.LoadAllTimesUnitTypeNames(EntityCardCode,ref alUnitTypeNames,ref alResidualtimes);
        }

        #region 储值卡扣次
        /// <summary>
        /// 储值卡扣次计算是否允许扣次.
        /// </summary>
        /// <param name="memberCardCode">储值卡卡号.</param>
        /// <returns>true,or false.</returns>
        public bool GetMemberUpCard(string memberCardCode)
        {
            // Returns the DAL's bool for the card code.
            return _memberCardDAL.GetMemberUpCard(memberCardCode);
        }
        /// <summary>
        /// Takes the same single card code as GetMemberUpCard but calls a separate DAL method.
        /// </summary>
        public bool GetMemberCardState(string memberCardCode)
        {
            return _memberCardDAL.GetMemberCardState(memberCardCode);
        }
        #endregion

        /// <summary>
        /// 加载计次卡服务列表.
        /// </summary>
        /// <param name="source">机器的编号.</param>
        /// <param name="memberCode">会员编号.</param>
        /// <returns>计次卡服务事项列表.</returns>
        public IList<MemberTimesCardItem> GetMemberTimesCardItemBySource(string source, string memberCode)
        {
            // Two-argument overload that passes source and then memberCode.
            return _memberCardDAL.GetMemberTimesCardItemBySource(source, memberCode);
        }

        /// <summary>
        /// 加载计次卡服务列表.
        /// </summary>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<MemberTimesCardItem> GetMemberTimesCardItemBySource(string memberCode)
        {
            // Overload taking only memberCode, so no source is passed.
            return _memberCardDAL.GetMemberTimesCardItemBySource(memberCode);
        }

        /// <summary>
        /// 加载会员级别信息
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="shopCode">店铺编码</param>
        /// <returns>会员级别实体列表</returns>
        public IList<MemberCardInfo> LoadMemberCardListByMemberExistLargess(string memberCode, string shopCode)
        {
            // Returns the typed list from the DAL's ExistLargess method for the member and shop.
            return _memberCardDAL.LoadMemberCardListByMemberExistLargess(memberCode, shopCode);
        }

        /// <summary>
        ///根据店号查找余额大于0的会员编码.
        /// </summary>
        /// <param name="shopCode"> 店铺代码.</param>
        /// <returns>会员列表指针.</returns>
        public IList LoadMemberCodeForBalanceMoreThenZero(string shopCode)
        {
            // Returns an untyped list for the shop, straight from the DAL.
            return _memberCardDAL.LoadMemberCodeForBalanceMoreThenZero(shopCode);
        }

        /// <summary>
        /// 根据店号查找余剩余次数大于0计次卡所有会员编码.
        /// </summary>
        /// <param name="shopCode">店铺代码.</param>
        /// <returns>会员列表.</returns>
        public IList LoadMemberCodeForMemberHaveTimesCard(string shopCode)
        {
            // Counterpart of the balance query above, taking the same single shop argument.
            return _memberCardDAL.LoadMemberCodeForMemberHaveTimesCard(shopCode);
        }
        /// <summary>
        /// 根据卡的编码获得会员卡实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MemberCardInfo GetMemberCardInfoById(int id)
        {
            // Passes the int id and returns one MemberCardInfo from the DAL.
            return _memberCardDAL.GetMemberCardInfoById(id);
        }

        /// <summary>
        /// 根据计次卡编码查找审核表
        /// </summary>
        /// <param name="code">编码</param>
        /// <returns></returns>
        public IList<MemberTimesCardServiceMatter> GetMemberTimesCardServiceMatter(string code)
        {
            // Returns a typed list for the code from the DAL, with no shop code passed.
            return _memberCardDAL.GetMemberTimesCardServiceMatter(code);
        }


    }
}
