/*
 * Static data access for web-shop records, using one short-lived SqlSugar connection per call.
 * Shops are looked up by trimmed name or by id, listed newest first, and inserted, updated or
 * deleted with the affected row count returned. The lookups fetch every match and return the
 * first, or null when nothing matches.
 */
using Entitys;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using belvalor.database;

namespace zalvora.service
{
    public class WebShopService
    {
        public static int update(WebShop shop)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                num += client.Updateable<WebShop>(shop).ExecuteCommand();
            }
            return num;
        }

        public static int insert(WebShop shop)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                num += client.Insertable<WebShop>(shop).ExecuteCommand();
            }
            return num;
        }

        public static WebShop getWebShop(string name)
        {
            SqlSugarClient client = DBHelper.GetConnection();
            try
            {
                // A null name throws on Trim. Stored names are matched untrimmed. All matching
                // rows are loaded but only the first is returned, in no set order.
                List<WebShop> lst = client.Queryable<WebShop>().Where(it => string.Equals(it.name, name.Trim())).ToList();
                if (lst.Count > 0)
                    return lst[0];
            }
            finally
            {
                if (client != null)
                    client.Dispose();
            }
            return null;
        }

        public static WebShop getWebShop(int id)
        {
            SqlSugarClient client = DBHelper.GetConnection();
            try
            {
                // id is the key, so at most one row is expected.
                List<WebShop> lst = client.Queryable<WebShop>().Where(it => it.id == id).ToList();
                if (lst.Count > 0)
                    return lst[0];
            }
            finally
            {
                if (client != null)
                    client.Dispose();
            }
            return null;
        }

        public static List<WebShop> getAll()
        {
            List<WebShop> lstOut = new List<WebShop>();

            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // Sorting by id descending puts the most recently inserted shops first, assuming
                // ids only grow.
                lstOut = client.Queryable<WebShop>().OrderBy(it => it.id, OrderByType.Desc).ToList();
            }

            return lstOut;
        }

        internal static int DelById(int id)
        {
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // Returns 0 rather than throwing when the id does not exist.
                return client.Deleteable<WebShop>(id).ExecuteCommand();
            }
        }
    }
}
