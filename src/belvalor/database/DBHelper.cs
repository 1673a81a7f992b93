/*
 * Builds a new client on each call. A missing "miravel" entry makes the lookup return null, and
 * reading ConnectionString then throws.
 */
using System.Configuration;
using SqlSugar;

namespace belvalor.database
{
    public class DBHelper
    {
        //连接字符串见 App.config，每条命令执行完即关闭连接
        public static SqlSugarClient GetConnection()
        {
            return new SqlSugarClient(new ConnectionConfig
            {
                ConnectionString = ConfigurationManager.ConnectionStrings["miravel"].ConnectionString,
                DbType = DbType.MySql
            });
        }
    }
}
