/*
 * Plain row classes for six tables, plus a list row for orders. Each table class has an int id
 * that the SqlSugar attribute marks as an identity key, so inserts leave that key to the database.
 * Ints named TryPlatformId, AccountId, accountId, platId and BuyAccountId hold the ids of other
 * rows. EditForm turns properties with exactly those names into drop-downs that pick a row by its
 * name.
 */
using SqlSugar;

namespace Entitys
{
    //试用平台
    public class TryPlatform
    {
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
        public int id { get; set; }
        public string name { get; set; }
    }

    //网店
    public class WebShop
    {
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
        public int id { get; set; }
        public string name { get; set; }
    }

    //账号
    public class Account
    {
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
        public int id { get; set; }
        public string name { get; set; }
        public string remark { get; set; }
        public int TryPlatformId { get; set; }
        //平台名称，只由联表查询填写，不是表中的列
        public string platName { get; set; }
    }

    //买号
    public class BuyAccount
    {
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
        public int id { get; set; }
        public string name { get; set; }
        public int AccountId { get; set; }
    }

    //订单任务
    public class OrderTask
    {
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
        public int id { get; set; }
        public int accountId { get; set; }
        public int platId { get; set; }
        public int BuyAccountId { get; set; }
    }

    //提现
    public class DrawMoney
    {
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
        public int id { get; set; }
        public int accountId { get; set; }
        public decimal money { get; set; }
    }

    /// <summary>
    /// Adds the account, platform and buy-account names that the order list shows next to the three
    /// ids. The tests read it from OrderService.getAll, while editing works on plain OrderTask
    /// objects.
    /// </summary>
    public class OrderDTO : OrderTask
    {
        public string accountName { get; set; }
        public string platName { get; set; }
        public string buyAccountName { get; set; }
    }
}
