/*
 * Static data access for cash-withdrawal records. Each method opens and disposes its own SqlSugar
 * connection, so calls share no state. The listing is paged, newest first, and adds the account
 * name plus the platform id and name found through that account. Insert, update and delete report
 * how many rows they touched.
 */
using Entitys;
using SqlSugar;
using System.Collections.Generic;
using belvalor.database;
using zalvora.vo;

namespace selleren.service
{
    public class DrawMoneyService
    {
        public static int update(DrawMoney drawMoney)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                num += client.Updateable<DrawMoney>(drawMoney).ExecuteCommand();
            }
            return num;
        }

        public static int insert(DrawMoney drawMoney)
        {
            int num = 0;
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                num += client.Insertable<DrawMoney>(drawMoney).ExecuteCommand();
            }
            return num;
        }

        public static DrawMoney get(int id)
        {
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                return new SimpleClient<DrawMoney>(client).GetById(id);
            }
        }

        /// <summary>
        /// SqlSugar paging counts pageIndex from 1. totalCount is set to the row count of the whole
        /// query, not just this page. With pageSize 20 and totalCount 45, page 2 holds rows 21 to
        /// 40 of the id-descending list, and there are 3 pages.
        /// </summary>
        public static List<DrawMoneyDTO> getAll(int pageIndex, int pageSize, ref int totalCount)
        {
            List<DrawMoneyDTO> lstOut = new List<DrawMoneyDTO>();
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                // platId and platName come from the withdrawal's account, so a withdrawal whose
                // account row is missing gets nulls there but still appears.
                lstOut = client
                    .SqlQueryable<DrawMoneyDTO>(@"
                                            SELECT
	                                            t.*, t1.name AS accountName,
	                                            t2.id AS platId,
	                                            t2.name AS platName
                                            FROM
	                                            DrawMoney t
                                            LEFT JOIN Account t1 ON t1.id = t.accountId
                                            LEFT JOIN TryPlatform t2 ON t1.TryPlatformId = t2.id
                                            ORDER BY t.id DESC")
                    .ToPageList(pageIndex, pageSize, ref totalCount);
            }
            return lstOut;
        }

        internal static bool DelById(int id)
        {
            using (SqlSugarClient client = DBHelper.GetConnection())
            {
                return new SimpleClient<DrawMoney>(client).DeleteById(id);
            }
        }
    }
}
