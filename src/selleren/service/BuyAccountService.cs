/*
 * Static data access for buyer-account records. Each method opens its own connection from
 * DBHelper.GetConnection, runs one SqlSugar command and disposes the client before it returns. No
 * state is shared between calls, so they can run in any order. The unfiltered listing joins in
 * display names. The overload that takes an account id returns plain entities for that account
 * only.
 */
using Entitys;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using belvalor.database;
using zalvora.vo;

namespace selleren.service
{
    public class BuyAccountService
    {
        public static int update(BuyAccount buyAccount)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // ExecuteCommand returns the number of rows written, so 0 means no row carried
                // this entity's key.
                num += client.Updateable<BuyAccount>(buyAccount).ExecuteCommand();
            }
            return num;
        }

        public static int insert(BuyAccount buyAccount)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                num += client.Insertable<BuyAccount>(buyAccount).ExecuteCommand();
            }
            return num;
        }

        public static BuyAccount get(int id)
        {
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // Null comes back when no row has this id; callers must check before use.
                return new SimpleClient<BuyAccount>(client).GetById(id);
            }
        }


        public static List<BuyAccountDTO> getAll()
        {
            List<BuyAccountDTO> lstOut = new List<BuyAccountDTO>();

            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // The platform is reached through the owning account (t1.TryPlatformId), not
                // through the buyer account. LEFT JOINs keep a buyer account whose account row is
                // missing, with accountName and platName both null.
                lstOut = client
                    .SqlQueryable<BuyAccountDTO>(@"
                        SELECT
	                        t.*,t1.name as accountName ,t2.name as platName
                        FROM
	                        BuyAccount t
                        LEFT JOIN Account t1 ON t1.id=t.AccountId
                        LEFT JOIN TryPlatform t2 ON t1.TryPlatformId=t2.id
                        ORDER BY
	                        t.id DESC").ToList();
            }

            return lstOut;
        }

        internal static bool DelById(int id)
        {
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // True only when at least one row was deleted.
                return new SimpleClient<BuyAccount>(client).DeleteById(id);
            }
        }

        internal static List<BuyAccount> getAll(int accId)
        {
            List<BuyAccount> lstOut = new List<BuyAccount>();
            // try/finally disposes the client the same way a using block would.
            SqlSugarClient client = DBHelper.GetConnection();
            try
            {
                // No names are joined here, and an account with no buyer accounts yields an empty
                // list.
                lstOut = client.Queryable<BuyAccount>().Where(it => it.AccountId == accId).ToList();
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }
            return lstOut;
        }
    }
}
