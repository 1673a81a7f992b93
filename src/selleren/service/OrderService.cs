/*
 * Static data access for order tasks, each call on its own short-lived SqlSugar connection. The
 * paged listing, newest first, adds display names for the account, the platform and the buyer
 * account stored on each task. Insert and update return affected row counts, get returns null when
 * nothing matches, and delete reports success as a bool.
 */
using Entitys;
using SqlSugar;
using System.Collections.Generic;
using belvalor.database;

namespace selleren.service
{
    public class OrderService
    {
        public static int update(OrderTask order)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                num += client.Updateable<OrderTask>(order).ExecuteCommand();
            }
            return num;
        }

        public static int insert(OrderTask order)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                num += client.Insertable<OrderTask>(order).ExecuteCommand();
            }
            return num;
        }

        public static OrderTask get(int id)
        {
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                return new SimpleClient<OrderTask>(client).GetById(id);
            }
        }

        public static List<OrderDTO> getAll(int pageIndex, int pageSize, ref int totalCount)
        {
            List<OrderDTO> lstOut = new List<OrderDTO>();
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // Each name is a scalar subquery on an id stored in the task itself, so a missing
                // referenced row gives a null name without dropping the task. Unlike withdrawals,
                // the platform comes from t.platId rather than through the account.
                lstOut = client
                    .SqlQueryable<OrderDTO>(@"
                        SELECT t.*, ( SELECT t1.name FROM Account t1 WHERE  t1.id = t.accountId) AS accountName,
	                        (SELECT t2.name FROM TryPlatform t2 WHERE t2.id = t.platId) AS platName,
                            (SELECT t3.name FROM BuyAccount t3 WHERE t3.id = t.BuyAccountId) AS buyAccountName
                        FROM OrderTask t
                        ORDER BY t.id DESC")
                    .ToPageList(pageIndex, pageSize, ref totalCount);
            }
            return lstOut;
        }

        internal static bool DelById(int id)
        {
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                return new SimpleClient<OrderTask>(client).DeleteById(id);
            }
        }
    }
}
