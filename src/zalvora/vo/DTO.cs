/*
 * List rows that add joined names to buy accounts and withdrawals. platId is int?, so unlike the
 * tables' int ids it can be null.
 */
using Entitys;

namespace zalvora.vo
{
    public class BuyAccountDTO : BuyAccount
    {
        public string accountName { get; set; }
        public string platName { get; set; }
    }

    public class DrawMoneyDTO : DrawMoney
    {
        public string accountName { get; set; }
        public int? platId { get; set; }
        public string platName { get; set; }
    }
}
