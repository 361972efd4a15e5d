-- Views that src/ reads, in their plainest form; statements are separated by lines holding GO.

CREATE VIEW v_MemberTimesCard AS
SELECT t.Id, t.SID, t.Code AS TimesCardCode, t.EntityCardCode, t.ShopCode, t.MemberCode,
       m.Name AS MemberName, m.Mobile, t.CardTypeCode, t.CardTypeName, t.AllTimes, t.ResidualTimes,
       t.BalanceValue, t.EndDate, t.CardState
FROM tbMemberTimesCard t
LEFT JOIN tbMemberInfo m ON m.MemberNum = t.MemberCode AND m.ShopCode = t.ShopCode AND m.DeleteState = 0
WHERE t.DeleteState = 0
GO
