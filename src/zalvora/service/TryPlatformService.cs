/*
 * Static data access for trial platforms, the records that accounts point to through
 * TryPlatformId. Each call opens and disposes its own SqlSugar connection. Platforms are found by
 * trimmed name or by id, listed newest first, and written or deleted with row counts returned.
 * Deleting a platform here does not touch accounts that reference it.
 */
using Entitys;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using belvalor.database;

namespace zalvora.service
{
    public class TryPlatformService
    {
        public static int update(TryPlatform platform)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                num += client.Updateable<TryPlatform>(platform).ExecuteCommand();
            }
            return num;
        }

        public static int insert(TryPlatform platform)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                num += client.Insertable<TryPlatform>(platform).ExecuteCommand();
            }
            return num;
        }

        public static TryPlatform getTryPlatform(string name)
        {
            SqlSugarClient client = DBHelper.GetConnection();
            try
            {
                // A null name throws on Trim. The first of any duplicate-named platforms is
                // returned, in no set order.
                List<TryPlatform> lst = client.Queryable<TryPlatform>().Where(it => string.Equals(it.name, name.Trim())).ToList();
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

        public static TryPlatform getTryPlatform(int id)
        {
            SqlSugarClient client = DBHelper.GetConnection();
            try
            {
                // Null comes back when no platform has this id.
                List<TryPlatform> lst = client.Queryable<TryPlatform>().Where(it => it.id == id).ToList();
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

        public static List<TryPlatform> getAll()
        {
            List<TryPlatform> lstOut = new List<TryPlatform>();

            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // Sorted by id descending, so the newest platform is first.
                lstOut = client.Queryable<TryPlatform>().OrderBy(it => it.id, OrderByType.Desc).ToList();
            }

            return lstOut;
        }

        internal static int DelById(int id)
        {
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // Affected row count, 0 when the id is absent.
                return client.Deleteable<TryPlatform>(id).ExecuteCommand();
            }
        }
    }
}
