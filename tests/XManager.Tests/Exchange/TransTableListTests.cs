/*
 * Checks that TransTable sync markers saved through Transfer_LeagueShopControl come back from
 * LoadTransTableList in save order, each with its table name and MaxId.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Exchange
{
    public class TransTableListTests : DatabaseTest
    {
        [Fact]
        public void SyncMarkersAreListedInTheOrderTheyWereKept()
        {
            Transfer_LeagueShopControl control = new Transfer_LeagueShopControl();
            control.Save((object)new TransTable { TableName = "tbMemberInfo", MaxId = 3 });
            control.Save((object)new TransTable { TableName = "tbMemberData", MaxId = 10, TransId = 4 });

            // The first marker is saved without a TransId and is still listed.
            Assert.Equal(new[] { "tbMemberInfo:3", "tbMemberData:10" }, control.LoadTransTableList().Select(t => t.TableName + ":" + t.MaxId));
        }
    }
}
