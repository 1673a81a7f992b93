/*
 * Static data access for user accounts, each tied to a trial platform by TryPlatformId. platName
 * is filled only by the joined listings and is ignored on insert and update. The single-record
 * lookups project id, name, remark and TryPlatformId and leave platName empty. The listings
 * project platName instead and leave TryPlatformId at its default. Every method opens and disposes
 * its own connection.
 */
using Entitys;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using belvalor.database;
using zalvora.vo;

namespace zalvora.service
{
    public class AccountService
    {
        public static int update(Account account)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // platName is left out of the UPDATE, so a value copied in from a joined read is
                // never written back.
                num += client.Updateable<Account>(account).IgnoreColumns(it => new { it.platName }).ExecuteCommand();
            }
            return num;
        }

        public static int insert(Account account)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // platName is likewise left out of the INSERT.
                num += client.Insertable<Account>(account).IgnoreColumns(it => new { it.platName }).ExecuteCommand();
            }
            return num;
        }

        public static Account get(string name, int TryPlatformId)
        {
            SqlSugarClient client = DBHelper.GetConnection();
            try
            {
                // A null name throws on Trim before any query runs. Only the input is trimmed;
                // stored names are compared as they are. The pair must match both name and
                // platform, so one name may exist on several platforms.
                List<Account> lst = client.Queryable<Account>().Where(it => string.Equals(it.name, name.Trim()) && it.TryPlatformId==TryPlatformId)
                    .Select(st => new Account
                    {
                        id = st.id,
                        name = st.name,
                        remark = st.remark,
                        TryPlatformId = st.TryPlatformId
                    }).ToList();

                // With several matches, the first returned row wins; no order is applied.
                if (lst.Count > 0)
                    return lst[0];

            }
            finally
            {
                if (client != null)
                    client.Dispose();
            }
            // Reached only when no row matched.
            return null;
        }

        public static Account get(int id)
        {
            SqlSugarClient client = DBHelper.GetConnection();
            try
            {
                // Same projection as the name lookup, so platName stays null here.
                List<Account> lst = client.Queryable<Account>().Where(it => it.id == id)
                    .Select(st => new Account
                    {
                        id = st.id,
                        name = st.name,
                        remark = st.remark,
                        TryPlatformId = st.TryPlatformId
                    }).ToList();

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

        public static List<Account> getAll()
        {
            List<Account> lstOut = new List<Account>();

            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // The left join keeps accounts whose platform row is missing, with platName null.
                // TryPlatformId is not projected, so it holds its default value in the results.
                lstOut = client
                    .Queryable<Account, TryPlatform>((st, sc) => new object[]
                    {
                        JoinType.Left, st.TryPlatformId == sc.id
                    })
                    .OrderBy(st => st.id, OrderByType.Desc)
                    .Select((st, sc) => new Account
                    {
                        id = st.id,
                        name = st.name,
                        platName = sc.name,
                        remark = st.remark
                    }).ToList();
            }

            return lstOut;
        }

        internal static int DelById(int id)
        {
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // Deletes by primary key and returns the row count, 0 when the id is absent.
                return client.Deleteable<Account>(id).ExecuteCommand();
            }
        }

        internal static List<Account> getAll(int platId)
        {
            List<Account> lstOut = new List<Account>();

            SqlSugarClient client = DBHelper.GetConnection();
            try
            {
                // An inner join here, so an account whose platform row is missing is dropped even
                // when its TryPlatformId equals platId.
                lstOut = client.Queryable<Account, TryPlatform>((st, sc) => new object[]
                {
                        JoinType.Inner, st.TryPlatformId == sc.id
                })
                .Where(st => st.TryPlatformId == platId)
                .OrderBy(st => st.id, OrderByType.Desc)
                .Select((st, sc) => new Account
                {
                    id = st.id,
                    name = st.name,
                    platName = sc.name,
                    remark = st.remark
                }).ToList();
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
