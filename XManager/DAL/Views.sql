-- Views that src/ reads, in their plainest form; statements are separated by lines holding GO.

-- Consumption lines with the department (level-1 item type) each counts for: an item's type, a
-- goods' type, a times card's type, or a member card level's department.
create view v_ConsumptionInformation as
select c.*, coalesce(
    (select u.UnitTypeCode from tbUnitInfo u where c.ConsumptionType = '项目' and u.Code = c.ConsumeGoodsCode and u.ShopCode = c.ShopCode limit 1),
    (select g.TypeCode from tbGoodsInfo g where c.ConsumptionType = '商品' and g.Code = c.ConsumeGoodsCode and g.ShopCode = c.ShopCode limit 1),
    (select t.UnitTypeCode from tbMemberTimesCard m, tbCustomizationTimesCardInfo t where c.ConsumptionType = '办次卡' and m.Code = c.ConsumeGoodsCode and m.ShopCode = c.ShopCode and t.Code = m.CardTypeCode and t.ShopCode = m.ShopCode limit 1),
    (select l.DepartmentForCardCode from tbMemberCardInfo m, mMemberCardLevelSetup l where c.ConsumptionType in ('办会员卡', '充值') and m.Code = c.MemberCardCode and m.ShopCode = c.ShopCode and l.Code = m.MemberCardTypeCode and l.ShopCode = m.ShopCode limit 1),
    '') as DepartMentCode
from tbConsumptionInformation c
GO

CREATE VIEW v_MemberTimesCard AS
SELECT t.Id, t.SID, t.Code AS TimesCardCode, t.EntityCardCode, t.ShopCode, t.MemberCode,
       m.Name AS MemberName, m.Mobile, t.CardTypeCode, t.CardTypeName, t.AllTimes, t.ResidualTimes,
       t.BalanceValue, t.EndDate, t.CardState
FROM tbMemberTimesCard t
LEFT JOIN tbMemberInfo m ON m.MemberNum = t.MemberCode AND m.ShopCode = t.ShopCode AND m.DeleteState = 0
WHERE t.DeleteState = 0
GO
