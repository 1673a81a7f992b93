/*
 * Database tests for the record services, using the MySQL connection named miravel. Every test
 * shares the same six tables, so the constructor empties them all and parallel test runs are
 * turned off for the assembly. The tests expect listings newest first, name lookups that ignore
 * surrounding spaces, update and delete row counts, joined names, and pages counted from 1.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Dapper;
using Entitys;
using MySqlConnector;
using selleren.service;
using Xunit;
using zalvora.service;
using zalvora.vo;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    public class RecordTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. In MySQL,
        /// TRUNCATE also resets AUTO_INCREMENT, so ids start again at 1, and the order test relies
        /// on this.
        /// </summary>
        public RecordTests()
        {
            using (MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["miravel"].ConnectionString))
                connection.Execute("TRUNCATE TryPlatform; TRUNCATE WebShop; TRUNCATE Account; TRUNCATE BuyAccount; TRUNCATE OrderTask; TRUNCATE DrawMoney;");
        }

        /// <summary>
        /// Reads the id back by name, because insert returns a row count rather than the new id.
        /// </summary>
        private static int platform(string name)
        {
            TryPlatformService.insert(new TryPlatform { name = name });
            return TryPlatformService.getTryPlatform(name).id;
        }

        private static int account(string name, int platId)
        {
            AccountService.insert(new Account { name = name, TryPlatformId = platId });
            return AccountService.get(name, platId).id;
        }

        [Fact]
        public void TryPlatformsAreListedNewestFirstFoundByTrimmedNameEditedAndDeleted()
        {
            platform("a");
            platform("b");
            Assert.Equal(new[] { "b", "a" }, TryPlatformService.getAll().Select(p => p.name));
            // Passing " b " must still find "b", so the lookup is expected to trim spaces.
            TryPlatform b = TryPlatformService.getTryPlatform(" b ");
            b.name = "c";
            Assert.Equal(1, TryPlatformService.update(b));
            Assert.Equal("c", TryPlatformService.getTryPlatform(b.id).name);
            Assert.Equal(1, TryPlatformService.DelById(b.id));
            // Deleting the same id a second time affects no row and gives 0.
            Assert.Equal(0, TryPlatformService.DelById(b.id));
            Assert.Null(TryPlatformService.getTryPlatform(b.id));
        }

        [Fact]
        public void WebShopsAreListedNewestFirstFoundByTrimmedNameEditedAndDeleted()
        {
            WebShopService.insert(new WebShop { name = "a" });
            WebShopService.insert(new WebShop { name = "b" });
            Assert.Equal(new[] { "b", "a" }, WebShopService.getAll().Select(p => p.name));
            WebShop b = WebShopService.getWebShop("b ");
            b.name = "c";
            Assert.Equal(1, WebShopService.update(b));
            Assert.Equal("c", WebShopService.getWebShop(b.id).name);
            Assert.Equal(1, WebShopService.DelById(b.id));
            Assert.Equal(0, WebShopService.DelById(b.id));
        }

        [Fact]
        public void AccountsAreListedWithPlatformNamesFoundEditedAndDeleted()
        {
            int plat = platform("p");
            // platName is set but is not a column, so inserting 1 row shows that the service
            // leaves it out of the written columns; update below repeats this check.
            Assert.Equal(1, AccountService.insert(new Account { name = "x", remark = "r", TryPlatformId = plat, platName = "not a column" }));
            Account x = AccountService.get(" x ", plat);
            Assert.Equal("r", x.remark);
            // The same name under another platform must not match.
            Assert.Null(AccountService.get("x", plat + 1));
            x.remark = "r2";
            x.platName = "not a column";
            Assert.Equal(1, AccountService.update(x));
            Assert.Equal("r2", AccountService.get(x.id).remark);
            // The filtered listing fills platName from the platform row.
            Assert.Equal("p", AccountService.getAll(plat).Single().platName);
            Assert.Equal(1, AccountService.DelById(x.id));
            Assert.Equal(0, AccountService.DelById(x.id));
        }

        [Fact]
        public void AnAccountWhosePlatformIsGoneIsKeptByGetAllButDroppedByThePlatformListing()
        {
            int plat = platform("p");
            account("kept", plat);
            account("orphan", plat);
            // After the platform is deleted, getAll still lists both accounts, newest first, with
            // a null platName. Listing by that platform id gives nothing.
            TryPlatformService.DelById(plat);
            List<Account> all = AccountService.getAll();
            Assert.Equal(new[] { "orphan", "kept" }, all.Select(a => a.name));
            Assert.All(all, a => Assert.Null(a.platName));
            Assert.Empty(AccountService.getAll(plat));
        }

        [Fact]
        public void BuyAccountsAreListedWithAccountAndPlatformNamesFoundEditedAndDeleted()
        {
            int acc = account("a", platform("p"));
            int other = account("b", platform("q"));
            BuyAccountService.insert(new BuyAccount { name = "buyer", AccountId = acc });
            BuyAccountService.insert(new BuyAccount { name = "other", AccountId = other });
            // Under newest-first order, Last is the earliest insert, "buyer". Its account name and
            // platform name come through its account.
            BuyAccountDTO listed = BuyAccountService.getAll().Last();
            Assert.Equal(new[] { "buyer", "a", "p" }, new[] { listed.name, listed.accountName, listed.platName });
            // Filtering by account id leaves out "other", which belongs to a different account.
            BuyAccount buyer = BuyAccountService.getAll(acc).Single();
            buyer.name = "renamed";
            Assert.Equal(1, BuyAccountService.update(buyer));
            Assert.Equal("renamed", BuyAccountService.get(buyer.id).name);
            // This service's DelById returns a bool rather than a count.
            Assert.True(BuyAccountService.DelById(buyer.id));
            Assert.False(BuyAccountService.DelById(buyer.id));
            Assert.Null(BuyAccountService.get(buyer.id));
        }

        [Fact]
        public void OrderTasksArePagedNewestFirstWithNamesEditedAndDeleted()
        {
            int plat = platform("p");
            int acc = account("a", plat);
            BuyAccountService.insert(new BuyAccount { name = "buyer", AccountId = acc });
            for (int i = 0; i < 3; i++)
                OrderService.insert(new OrderTask { accountId = acc, platId = plat, BuyAccountId = i + 1 });
            int total = 0;
            // Page 2 with size 2 over 3 rows skips 2 and keeps 1: the oldest order, whose
            // BuyAccountId 1 gives the name "buyer".
            OrderDTO oldest = OrderService.getAll(2, 2, ref total).Single();
            Assert.Equal(3, total);
            Assert.Equal(new[] { "a", "p", "buyer" }, new[] { oldest.accountName, oldest.platName, oldest.buyAccountName });
            OrderTask order = OrderService.get(oldest.id);
            // No buy account has id 3, yet the update is expected to change 1 row.
            order.BuyAccountId = 3;
            Assert.Equal(1, OrderService.update(order));
            Assert.Equal(3, OrderService.get(order.id).BuyAccountId);
            Assert.True(OrderService.DelById(order.id));
            Assert.False(OrderService.DelById(order.id));
        }

        [Fact]
        public void WithdrawalsArePagedNewestFirstWithNamesThroughTheAccountEditedAndDeleted()
        {
            int plat = platform("p");
            int acc = account("a", plat);
            for (int i = 1; i <= 3; i++)
                DrawMoneyService.insert(new DrawMoney { accountId = acc, money = i * 1.5m });
            int total = 0;
            DrawMoneyDTO oldest = DrawMoneyService.getAll(2, 2, ref total).Single();
            Assert.Equal(3, total);
            Assert.Equal(1.5m, oldest.money);
            // DrawMoney stores only the account id, so platId and both names are expected to come
            // through the account.
            Assert.Equal(plat, oldest.platId);
            Assert.Equal(new[] { "a", "p" }, new[] { oldest.accountName, oldest.platName });
            DrawMoney draw = DrawMoneyService.get(oldest.id);
            // 9.25 is expected to come back from the database unchanged.
            draw.money = 9.25m;
            Assert.Equal(1, DrawMoneyService.update(draw));
            Assert.Equal(9.25m, DrawMoneyService.get(draw.id).money);
            Assert.True(DrawMoneyService.DelById(draw.id));
            Assert.False(DrawMoneyService.DelById(draw.id));
        }
    }
}
