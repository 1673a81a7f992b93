/*
 * SqlSugar 的替身（stand-in）：这里没有任何注册源提供 SqlSugar，所以只写出本项目调用到的成员。
 * 查询把整张表（表名即类名）用 Dapper 读出，再在内存里执行 Where、OrderBy、联表和 Select 的表达式；
 * SqlQueryable 原样执行给出的 SQL；新增、修改、删除按类的属性拼出带参数的 SQL。
 * 主键是标了 [SugarColumn(IsPrimaryKey = true, IsIdentity = true)] 的属性，新增时不写它。
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Dapper;
using MySqlConnector;

namespace SqlSugar
{
    public enum DbType { MySql }

    public enum JoinType { Inner, Left }

    public enum OrderByType { Asc, Desc }

    public class ConnectionConfig
    {
        public string ConnectionString { get; set; }
        public DbType DbType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SugarColumn : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsIdentity { get; set; }
    }

    public class SqlSugarClient : IDisposable
    {
        internal readonly MySqlConnection connection;

        /// <summary>
        /// DbType is ignored here and the client always opens a MySqlConnection, whereas SqlSugar
        /// chooses its database provider from DbType.
        /// </summary>
        public SqlSugarClient(ConnectionConfig config)
        {
            connection = new MySqlConnection(config.ConnectionString);
        }

        public void Dispose()
        {
            connection.Dispose();
        }

        internal static PropertyInfo key(Type type)
        {
            return type.GetProperties().First(p => p.GetCustomAttribute<SugarColumn>()?.IsPrimaryKey == true);
        }

        // 要写的列：除主键和忽略的列以外的属性
        private static List<string> written<T>(string id, List<string> ignored)
        {
            return typeof(T).GetProperties().Select(p => p.Name).Where(c => c != id && !ignored.Contains(c)).ToList();
        }

        /// <summary>
        /// Dapper's buffered Query reads the whole table at this call, and Where, OrderBy and
        /// paging then run in memory. SqlSugar instead builds one SQL statement from them and runs
        /// it on ToList or ToPageList.
        /// </summary>
        public SugarQueryable<T> Queryable<T>()
        {
            return SqlQueryable<T>("SELECT * FROM " + typeof(T).Name);
        }

        public SugarQueryable<T> SqlQueryable<T>(string sql)
        {
            return new SugarQueryable<T>(connection.Query<T>(sql));
        }

        // 联表：逐对求出 new object[] { JoinType, 条件 }；左联没有匹配时配一个空的 T2
        public SugarQueryable<T, T2> Queryable<T, T2>(Expression<Func<T, T2, object[]>> join) where T : new() where T2 : new()
        {
            // The join runs in memory by testing every pair of rows from the two whole tables,
            // where SqlSugar sends a SQL JOIN.
            Func<T, T2, object[]> on = join.Compile();
            JoinType type = (JoinType)on(new T(), new T2())[0];
            List<T2> right = Queryable<T2>().ToList();
            var pairs = Queryable<T>().ToList().SelectMany(st =>
            {
                var matched = right.Where(sc => (bool)on(st, sc)[1]).ToList();
                if (matched.Count == 0 && type == JoinType.Left)
                    matched.Add(new T2());
                return matched.Select(sc => Tuple.Create(st, sc));
            });
            return new SugarQueryable<T, T2>(pairs);
        }

        public SugarCommand<T> Insertable<T>(T obj)
        {
            return new SugarCommand<T>(ignored =>
            {
                List<string> columns = written<T>(key(typeof(T)).Name, ignored);
                return connection.Execute("INSERT INTO " + typeof(T).Name + " (" + string.Join(",", columns)
                    + ") VALUES (" + string.Join(",", columns.Select(c => "@" + c)) + ")", obj);
            });
        }

        public SugarCommand<T> Updateable<T>(T obj)
        {
            return new SugarCommand<T>(ignored =>
            {
                string id = key(typeof(T)).Name;
                List<string> columns = written<T>(id, ignored);
                return connection.Execute("UPDATE " + typeof(T).Name + " SET " + string.Join(",", columns.Select(c => c + "=@" + c))
                    + " WHERE " + id + "=@" + id, obj);
            });
        }

        public SugarCommand<T> Deleteable<T>(object id)
        {
            return new SugarCommand<T>(ignored => connection.Execute("DELETE FROM " + typeof(T).Name + " WHERE " + key(typeof(T)).Name + "=@id", new { id }));
        }
    }

    public class SugarQueryable<T>
    {
        private IEnumerable<T> rows;

        internal SugarQueryable(IEnumerable<T> rows)
        {
            this.rows = rows;
        }

        public SugarQueryable<T> Where(Expression<Func<T, bool>> condition)
        {
            rows = rows.Where(condition.Compile());
            return this;
        }

        public SugarQueryable<T> OrderBy<K>(Expression<Func<T, K>> field, OrderByType type = OrderByType.Asc)
        {
            rows = order(rows, field.Compile(), type);
            return this;
        }

        internal static IEnumerable<R> order<R, K>(IEnumerable<R> rows, Func<R, K> field, OrderByType type)
        {
            return type == OrderByType.Desc ? rows.OrderByDescending(field) : rows.OrderBy(field);
        }

        public SugarQueryable<R> Select<R>(Expression<Func<T, R>> selector)
        {
            return new SugarQueryable<R>(rows.Select(selector.Compile()));
        }

        public List<T> ToList()
        {
            return rows.ToList();
        }

        // pageIndex 从 1 开始，totalCount 是全部行数
        public List<T> ToPageList(int pageIndex, int pageSize, ref int totalCount)
        {
            List<T> all = rows.ToList();
            totalCount = all.Count;
            return all.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
        }
    }

    public class SugarQueryable<T, T2>
    {
        private IEnumerable<Tuple<T, T2>> pairs;

        internal SugarQueryable(IEnumerable<Tuple<T, T2>> pairs)
        {
            this.pairs = pairs;
        }

        public SugarQueryable<T, T2> Where(Expression<Func<T, bool>> condition)
        {
            Func<T, bool> test = condition.Compile();
            pairs = pairs.Where(p => test(p.Item1));
            return this;
        }

        public SugarQueryable<T, T2> OrderBy<K>(Expression<Func<T, K>> field, OrderByType type = OrderByType.Asc)
        {
            Func<T, K> get = field.Compile();
            pairs = SugarQueryable<T>.order(pairs, p => get(p.Item1), type);
            return this;
        }

        public SugarQueryable<R> Select<R>(Expression<Func<T, T2, R>> selector)
        {
            Func<T, T2, R> select = selector.Compile();
            return new SugarQueryable<R>(pairs.Select(p => select(p.Item1, p.Item2)));
        }
    }

    public class SugarCommand<T>
    {
        private readonly Func<List<string>, int> run;
        private readonly List<string> ignored = new List<string>();

        internal SugarCommand(Func<List<string>, int> run)
        {
            this.run = run;
        }

        // it => new { it.a, it.b }：这些列不写
        public SugarCommand<T> IgnoreColumns(Expression<Func<T, object>> columns)
        {
            ignored.AddRange(((NewExpression)columns.Body).Members.Select(m => m.Name));
            return this;
        }

        public int ExecuteCommand()
        {
            return run(ignored);
        }
    }

    public class SimpleClient<T> where T : class
    {
        private readonly SqlSugarClient client;

        public SimpleClient(SqlSugarClient client)
        {
            this.client = client;
        }

        public T GetById(object id)
        {
            return client.connection.QueryFirstOrDefault<T>("SELECT * FROM " + typeof(T).Name + " WHERE " + SqlSugarClient.key(typeof(T)).Name + "=@id", new { id });
        }

        public bool DeleteById(object id)
        {
            return client.Deleteable<T>(id).ExecuteCommand() > 0;
        }
    }
}
