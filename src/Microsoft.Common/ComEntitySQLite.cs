/*
 * Gives SQLite-specific static entry points over the shared data-access helpers of ComEntityBase.
 * Most public overloads only fill in nulls for the connection, transaction, parameter list, field
 * list or fill-table name and forward to a fuller Select, SelectTables, Insert, InsertTreeRow,
 * InsertTreeRowNoParent, InsertBatch or GetSequence. Every identity variant passes the SQLite
 * command SELECT last_insert_rowid() as the appended command, and the insert methods use it to
 * return the new row id. Paging appends LIMIT/OFFSET text to the caller's query, and batch insert
 * builds one multi-row parameterised INSERT shaped by the live table structure. Where a method
 * opens a closed connection itself it closes it again in finally, while an already open connection
 * or a transaction is left for the caller to finish.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Data.SQLite;

namespace Microsoft.Common
{
    /// <summary>
    /// Has no instance state: every member is static, and the only fields declared here are two SQL
    /// text strings. Overloads typed with SQLiteConnection or SQLiteTransaction narrow the
    /// DbConnection/DbTransaction parameters of the general methods, so callers of those overloads
    /// must pass SQLite objects.
    /// </summary>
    public class ComEntitySQLite : ComEntityBase
    {
        #region 查询
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, DbConnection _conn)
        {
            // Forwards with no parameters, no transaction and no fill-table name. The trailing
            // true is passed unchanged to the six-argument Select, while the private SelectPage
            // below passes false in the same slot.
            return Select(_sqlStr, null, _conn, null, null, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_conn">数据库连接</param>
        /// <param name="_fillTableName">生成的临时表名</param> 
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, DbConnection _conn, string _fillTableName)
        {
            // Same as the two-argument form, except that the resulting table is filled under
            // _fillTableName instead of a null name.
            return Select(_sqlStr, null, _conn, null, _fillTableName, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, DbTransaction _trans)
        {
            // Only a transaction is given, so the connection argument is passed as null, which
            // leaves _trans as the only database handle for the fuller Select.
            return Select(_sqlStr, null, null, _trans, null, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <param name="_fillTableName">生成的临时表名</param> 
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, DbTransaction _trans, string _fillTableName)
        {
            // Transaction-only form that also names the filled table. As above, the connection
            // slot is null.
            return Select(_sqlStr, null, null, _trans, _fillTableName, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_conn">数据库连接</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, DbConnection _conn, DbTransaction _trans)
        {
            // Passes both handles unchanged. Nothing here checks that _trans belongs to _conn, so
            // a matching pair is up to the caller.
            return Select(_sqlStr, null, _conn, _trans, null, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_conn">数据库连接</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <param name="_fillTableName">生成的临时表名</param> 
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, DbConnection _conn, DbTransaction _trans, string _fillTableName)
        {
            // Fullest parameterless form: connection, transaction and fill-table name all go
            // through, with null parameters.
            return Select(_sqlStr, null, _conn, _trans, _fillTableName, true);
        }
        /// <summary>
        /// 查询多张表数据
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_conn">数据库连接</param>
        /// <param name="_tableNames">生成的各个临时表名集合</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        public static SQLData SelectTables(string _sqlStr, DbConnection _conn, string _tableNames)
        {
            // _tableNames is one string handed on unchanged. How it is split into names for the
            // several result tables is left to the five-argument SelectTables.
            return SelectTables(_sqlStr, null, _conn, _tableNames, true);
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">SQL参数集合</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn)
        {
            // _parameters is forwarded as given. A null list behaves like the parameterless
            // overloads above, which pass null in the same position.
            return Select(_sqlStr, _parameters, _conn, null, null, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">SQL参数集合</param>
        /// <param name="_conn">数据库连接</param>
        /// <param name="_fillTableName">生成的临时表名</param> 
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, string _fillTableName)
        {
            // Parameterised form with a named fill table and no transaction.
            return Select(_sqlStr, _parameters, _conn, null, _fillTableName, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">SQL参数集合</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbTransaction _trans)
        {
            // Parameterised form that runs only through the transaction. The connection slot is
            // null.
            return Select(_sqlStr, _parameters, null, _trans, null, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">SQL参数集合</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <param name="_fillTableName">生成的临时表名</param> 
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbTransaction _trans, string _fillTableName)
        {
            // Parameterised transaction form that also names the filled table.
            return Select(_sqlStr, _parameters, null, _trans, _fillTableName, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">SQL参数集合</param>
        /// <param name="_conn">数据库连接</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, DbTransaction _trans)
        {
            // Parameterised form passing both handles. As with the parameterless version, the
            // pairing of _conn and _trans is not checked here.
            return Select(_sqlStr, _parameters, _conn, _trans, null, true);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">SQL参数集合</param>
        /// <param name="_conn">数据库连接</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <param name="_fillTableName">生成的临时表名</param> 
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, DbTransaction _trans, string _fillTableName)
        {
            // Public twin of the six-argument Select with the final flag fixed to true.
            return Select(_sqlStr, _parameters, _conn, _trans, _fillTableName, true);
        }
        /// <summary>
        /// 查询多张表数据
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">SQL参数集合</param>
        /// <param name="_conn">数据库连接</param>
        /// <param name="_tableNames">生成的各个临时表名集合</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        public static SQLData SelectTables(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, string _tableNames)
        {
            // Parameterised multi-table query. The bound parameters apply to the whole _sqlStr
            // batch that produces the several tables.
            return SelectTables(_sqlStr, _parameters, _conn, _tableNames, true);
        }
        #endregion

        #region 分页查询
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">参数集合</param>
        /// <param name="_startPageIndex">起始页码</param>
        /// <param name="_pageSize">每页记录数</param>
        /// <param name="_isGetRows">是否获取返回的记录数</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>包括当前页记录的分页数据对象</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static PaginationData SelectPage(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, DbConnection _conn)
        {
            // Reorders the public arguments into the private SelectPage order (index, size, count
            // flag, fill name, connection, transaction, parameters), with no transaction and no
            // fill-table name.
            return SelectPage(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, _parameters);
        }
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">参数集合</param>
        /// <param name="_startPageIndex">起始页码</param>
        /// <param name="_pageSize">每页记录数</param>
        /// <param name="_isGetRows">是否获取返回的记录数</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>包括当前页记录的分页数据对象</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static PaginationData SelectPage(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, DbTransaction _trans)
        {
            // Transaction-only form: the private SelectPage receives a null connection, so it
            // skips its own open and close steps and relies on _trans.
            return SelectPage(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, _parameters);
        }
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">参数集合</param>
        /// <param name="_startPageIndex">起始页码</param>
        /// <param name="_pageSize">每页记录数</param>
        /// <param name="_isGetRows">是否获取返回的记录数</param>
        /// <param name="_fillTableName">生成的临时表名</param> 
        /// <param name="_conn">数据库连接</param>
        /// <returns>包括当前页记录的分页数据对象</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static PaginationData SelectPage(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex,
            int _pageSize, bool _isGetRows, string _fillTableName, DbConnection _conn)
        {
            // Connection form with a named fill table. A closed _conn is opened and closed again
            // inside the private SelectPage.
            return SelectPage(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, _parameters);
        }
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="_sqlStr">查询的SQL语句</param>
        /// <param name="_parameters">参数集合</param>
        /// <param name="_startPageIndex">起始页码</param>
        /// <param name="_pageSize">每页记录数</param>
        /// <param name="_isGetRows">是否获取返回的记录数</param>
        /// <param name="_fillTableName">生成的临时表名</param> 
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>包括当前页记录的分页数据对象</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static PaginationData SelectPage(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex,
            int _pageSize, bool _isGetRows, string _fillTableName, DbTransaction _trans)
        {
            // Transaction form with a named fill table. The null connection means nothing is
            // opened or closed by the paging code.
            return SelectPage(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, _parameters);
        }

        #endregion

        #region 增加
        /// <summary>
        /// 增加数据表中的一行
        /// </summary>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Insert(DataRow _row, SQLiteConnection _conn)
        {
            // Passes null as the appended command, so no follow-up statement is added and the
            // result holds only what the base Insert returns for a plain INSERT.
            return ComEntityBase.Insert(_row, null, _conn, null, null);
        }
        /// <summary>
        /// 增加数据表中的一行并返回新增后的标识值
        /// </summary>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData InsertWithIdentity(DataRow _row, SQLiteConnection _conn)
        {
            // Appends SELECT last_insert_rowid(), the SQLite function that returns the rowid of
            // the most recent successful INSERT on the same connection, so the new id can come
            // back in the result's first cell.
            return ComEntityBase.Insert(_row, null, _conn, null, "SELECT last_insert_rowid()");
        }
        /// <summary>
        /// 增加数据表中的一行
        /// </summary>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_asFieldsList">表字段列表</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Insert(DataRow _row, string _asFieldsList, SQLiteConnection _conn)
        {
            // _asFieldsList selects the columns used for the insert. The all-columns overloads
            // pass null in this position.
            return ComEntityBase.Insert(_row, _asFieldsList, _conn, null, null);
        }
        /// <summary>
        /// 增加数据表中的一行并返回新增后的标识值
        /// </summary>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_asFieldsList">表字段列表</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData InsertWithIdentity(DataRow _row, string _asFieldsList, SQLiteConnection _conn)
        {
            // Field-list form of the identity insert, with the same last_insert_rowid() follow-up
            // as the other identity overloads.
            return ComEntityBase.Insert(_row, _asFieldsList, _conn, null, "SELECT last_insert_rowid()");
        }

        /// <summary>
        /// 增加数据表中的一行
        /// </summary>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Insert(DataRow _row, SQLiteTransaction _trans)
        {
            // Transaction form with null connection. The insert runs inside the caller's
            // transaction, and commit or rollback stays with the caller.
            return ComEntityBase.Insert(_row, null, null, _trans, null);
        }
        /// <summary>
        /// 增加数据表中的一行并返回新增后的标识值
        /// </summary>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData InsertWithIdentity(DataRow _row, SQLiteTransaction _trans)
        {
            // Identity insert inside a transaction. last_insert_rowid() reads the transaction's
            // connection, so the id belongs to this insert unless another insert runs in between
            // on that connection.
            return ComEntityBase.Insert(_row, null, null, _trans, "SELECT last_insert_rowid()");
        }
        /// <summary>
        /// 增加数据表中的一行
        /// </summary>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_asFieldsList">表字段列表</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData Insert(DataRow _row, string _asFieldsList, SQLiteTransaction _trans)
        {
            // Transaction form restricted to the listed fields.
            return ComEntityBase.Insert(_row, _asFieldsList, null, _trans, null);
        }
        /// <summary>
        /// 增加数据表中的一行并返回新增后的标识值
        /// </summary>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_asFieldsList">表字段列表</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>SQLData对象，包括生成的表和该表的第一行第一列的值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static SQLData InsertWithIdentity(DataRow _row, string _asFieldsList, SQLiteTransaction _trans)
        {
            // Transaction form restricted to the listed fields that also returns the new rowid.
            return ComEntityBase.Insert(_row, _asFieldsList, null, _trans, "SELECT last_insert_rowid()");
        }
        #endregion

        #region 增加树行
        /// <summary>
        /// 增加一个树型数据表行并返回新增后的标识值，所有字段作为树行
        /// </summary>
        /// <typeparam name="S">数据表对应的Class</typeparam>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_primaryCN">ID字段名称</param>
        /// <param name="_textCN">文本字段名称</param>
        /// <param name="_parentCN">父对象ID字段名称</param>
        /// <param name="_sortCN">排序字段名称</param>
        /// <param name="_tipCN">提示字段名称</param>
        /// <param name="_typeCN">类型字段名</param>
        /// <param name="_refreshWhere">刷新时查询条件</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>TreeRowData对象，包括刷新信息</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static TreeRowData InsertTreeRowWithIdentity<S>(DataRow _row, string _primaryCN, string _textCN, string _parentCN, string _sortCN,
            string _tipCN, string _typeCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // The five extended-tree column names (folder, check, both icons, status) are passed
            // as null, so only the basic tree columns take part. _refreshWhere and _trans pass
            // through unchanged, and the last argument is the same last_insert_rowid() command
            // used by InsertWithIdentity.
            return InsertTreeRow<S>(_row, null, _primaryCN, _textCN, _parentCN, _sortCN, _tipCN,
                _typeCN, null, null, null, null, null, _refreshWhere, _trans, "SELECT last_insert_rowid()");
        }
        /// <summary>
        /// 增加一个树型数据表行并返回新增后的标识值
        /// </summary>
        /// <typeparam name="S">数据表对应的Class</typeparam>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_asFieldList">表字段列表</param>
        /// <param name="_primaryCN">ID字段名称</param>
        /// <param name="_textCN">文本字段名称</param>
        /// <param name="_parentCN">父对象ID字段名称</param>
        /// <param name="_sortCN">排序字段名称</param>
        /// <param name="_tipCN">提示字段名称</param>
        /// <param name="_typeCN">类型字段名</param>
        /// <param name="_refreshWhere">刷新时查询条件</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>TreeRowData对象，包括刷新信息</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static TreeRowData InsertTreeRowWithIdentity<S>(DataRow _row, string _asFieldList, string _primaryCN, string _textCN, string _parentCN, string _sortCN,
            string _tipCN, string _typeCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Same as the previous overload, but with _asFieldList restricting the inserted
            // columns instead of the null that means all fields.
            return InsertTreeRow<S>(_row, _asFieldList, _primaryCN, _textCN, _parentCN, _sortCN, _tipCN,
                _typeCN, null, null, null, null, null, _refreshWhere, _trans, "SELECT last_insert_rowid()");
        }
        /// <summary>
        /// 增加一个扩展树型数据表行并返回新增后的标识值，所有字段作为树行
        /// </summary>
        /// <typeparam name="S">数据表对应的Class</typeparam>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_primaryCN">ID字段名称</param>
        /// <param name="_textCN">文本字段名称</param>
        /// <param name="_parentCN">父对象ID字段名称</param>
        /// <param name="_sortCN">排序字段名称</param>
        /// <param name="_tipCN">提示字段名称</param>
        /// <param name="_typeCN">类型字段名</param>
        /// <param name="_folderCN">是否目录字段名称</param>
        /// <param name="_checkCN">复选标志字段名称</param>
        /// <param name="_iconExpandedCN">图标字段名称（展开时）</param>
        /// <param name="_iconCollapsedCN">图标字段名称（折叠时）</param>
        /// <param name="_statusCN">状态字段名称</param>
        /// <param name="_refreshWhere">刷新时查询条件</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>TreeRowData对象，包括刷新信息</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static TreeRowData InsertTreeRowWithIdentity<S>(DataRow _row, string _primaryCN, string _textCN, string _parentCN, string _sortCN,
            string _tipCN, string _typeCN, string _folderCN, string _checkCN, string _iconExpandedCN, string _iconCollapsedCN, string _statusCN,
            string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Extended-tree form: all five extra column names are forwarded alongside the basic
            // ones, with a null field list.
            return InsertTreeRow<S>(_row, null, _primaryCN, _textCN, _parentCN, _sortCN, _tipCN,
                _typeCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _refreshWhere, _trans, "SELECT last_insert_rowid()");
        }
        /// <summary>
        /// 增加一个扩展树型数据表行并返回新增后的标识值
        /// </summary>
        /// <typeparam name="S">数据表对应的Class</typeparam>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_asFieldList">表字段列表</param>
        /// <param name="_primaryCN">ID字段名称</param>
        /// <param name="_textCN">文本字段名称</param>
        /// <param name="_parentCN">父对象ID字段名称</param>
        /// <param name="_sortCN">排序字段名称</param>
        /// <param name="_tipCN">提示字段名称</param>
        /// <param name="_typeCN">类型字段名</param>
        /// <param name="_folderCN">是否目录字段名称</param>
        /// <param name="_checkCN">复选标志字段名称</param>
        /// <param name="_iconExpandedCN">图标字段名称（展开时）</param>
        /// <param name="_iconCollapsedCN">图标字段名称（折叠时）</param>
        /// <param name="_statusCN">状态字段名称</param>
        /// <param name="_refreshWhere">刷新时查询条件</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>TreeRowData对象，包括刷新信息</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static TreeRowData InsertTreeRowWithIdentity<S>(DataRow _row, string _asFieldList, string _primaryCN, string _textCN, string _parentCN, string _sortCN,
            string _tipCN, string _typeCN, string _folderCN, string _checkCN, string _iconExpandedCN, string _iconCollapsedCN,
            string _statusCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Fullest parented tree form: field list, basic and extended column names, refresh
            // condition, transaction and identity command all forwarded.
            return InsertTreeRow<S>(_row, _asFieldList, _primaryCN, _textCN, _parentCN, _sortCN, _tipCN, _typeCN, _folderCN,
                _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _refreshWhere, _trans, "SELECT last_insert_rowid()");
        }


        /// <summary>
        /// 增加一个无父对象的树型数据表行并返回新增后的标识值，所有字段作为树行
        /// </summary>
        /// <typeparam name="S">数据表对应的Class</typeparam>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_primaryCN">ID字段名称</param>
        /// <param name="_textCN">文本字段名称</param>
        /// <param name="_sortCN">排序字段名称</param>
        /// <param name="_tipCN">提示字段名称</param>
        /// <param name="_typeCN">类型字段名</param>
        /// <param name="_refreshWhere">刷新时查询条件</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>TreeRowData对象，包括刷新信息</returns>
        public static TreeRowData InsertTreeRowWithIdentityNoParent<S>(DataRow _row, string _primaryCN, string _textCN, string _sortCN,
            string _tipCN, string _typeCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Goes to InsertTreeRowNoParent, so no parent-column name is taken. The extended
            // columns and the field list are null.
            return InsertTreeRowNoParent<S>(_row, null, _primaryCN, _textCN, _sortCN,
                _tipCN, _typeCN, null, null, null, null, null, _refreshWhere, _trans, "SELECT last_insert_rowid()");
        }
        /// <summary>
        /// 增加一个无父对象的树型数据表行并返回新增后的标识值
        /// </summary>
        /// <typeparam name="S">数据表对应的Class</typeparam>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_asFieldList">表字段列表</param>
        /// <param name="_primaryCN">ID字段名称</param>
        /// <param name="_textCN">文本字段名称</param>
        /// <param name="_sortCN">排序字段名称</param>
        /// <param name="_tipCN">提示字段名称</param>
        /// <param name="_typeCN">类型字段名</param>
        /// <param name="_refreshWhere">刷新时查询条件</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>TreeRowData对象，包括刷新信息</returns>
        public static TreeRowData InsertTreeRowWithIdentityNoParent<S>(DataRow _row, string _asFieldList, string _primaryCN, string _textCN, string _sortCN,
            string _tipCN, string _typeCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Parentless tree insert limited to the columns in _asFieldList.
            return InsertTreeRowNoParent<S>(_row, _asFieldList, _primaryCN, _textCN, _sortCN,
                _tipCN, _typeCN, null, null, null, null, null, _refreshWhere, _trans, "SELECT last_insert_rowid()");
        }
        /// <summary>
        /// 增加一个无父对象的扩展树型数据表行并返回新增后的标识值，所有字段作为树行
        /// </summary>
        /// <typeparam name="S">数据表对应的Class</typeparam>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_primaryCN">ID字段名称</param>
        /// <param name="_textCN">文本字段名称</param>
        /// <param name="_sortCN">排序字段名称</param>
        /// <param name="_tipCN">提示字段名称</param>
        /// <param name="_typeCN">类型字段名</param>
        /// <param name="_folderCN">是否目录字段名称</param>
        /// <param name="_checkCN">复选标志字段名称</param>
        /// <param name="_iconExpandedCN">图标字段名称（展开时）</param>
        /// <param name="_iconCollapsedCN">图标字段名称（折叠时）</param>
        /// <param name="_statusCN">状态字段名称</param>
        /// <param name="_refreshWhere">刷新时查询条件</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>TreeRowData对象，包括刷新信息</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static TreeRowData InsertTreeRowWithIdentityNoParent<S>(DataRow _row, string _primaryCN, string _textCN, string _sortCN,
            string _tipCN, string _typeCN, string _folderCN, string _checkCN, string _iconExpandedCN, string _iconCollapsedCN, string _statusCN,
            string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Parentless extended-tree form with all five extra column names and a null field
            // list.
            return InsertTreeRowNoParent<S>(_row, null, _primaryCN, _textCN, _sortCN, _tipCN,
                _typeCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _refreshWhere, _trans, "SELECT last_insert_rowid()");
        }
        /// <summary>
        /// 增加一个无父对象的扩展树型数据表行并返回新增后的标识值
        /// </summary>
        /// <typeparam name="S">数据表对应的Class</typeparam>
        /// <param name="_row">DataRow对象，包含新增数据</param>
        /// <param name="_asFieldList">表字段列表</param>
        /// <param name="_primaryCN">ID字段名称</param>
        /// <param name="_textCN">文本字段名称</param>
        /// <param name="_sortCN">排序字段名称</param>
        /// <param name="_tipCN">提示字段名称</param>
        /// <param name="_typeCN">类型字段名</param>
        /// <param name="_folderCN">是否目录字段名称</param>
        /// <param name="_checkCN">复选标志字段名称</param>
        /// <param name="_iconExpandedCN">图标字段名称（展开时）</param>
        /// <param name="_iconCollapsedCN">图标字段名称（折叠时）</param>
        /// <param name="_statusCN">状态字段名称</param>
        /// <param name="_refreshWhere">刷新时查询条件</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>TreeRowData对象，包括刷新信息</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static TreeRowData InsertTreeRowWithIdentityNoParent<S>(DataRow _row, string _asFieldList, string _primaryCN, string _textCN, string _sortCN,
            string _tipCN, string _typeCN, string _folderCN, string _checkCN, string _iconExpandedCN, string _iconCollapsedCN,
            string _statusCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Fullest parentless form: every argument is forwarded together with the
            // last_insert_rowid() command.
            return InsertTreeRowNoParent<S>(_row, _asFieldList, _primaryCN, _textCN, _sortCN, _tipCN, _typeCN, _folderCN,
                _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _refreshWhere, _trans, "SELECT last_insert_rowid()");
        }
        #endregion

        #region 批量增加
        /// <summary>
        /// 批量增加，全部字段一起
        /// </summary>
        /// <param name="_dt">DataTable对象，包含新增数据</param>
        /// <param name="_conn">数据库连接实例</param>
        /// <param name="_isGetResult">是否返回插入的数据</param>
        /// <returns>批量增加的结果</returns>
        public static SQLData InsertBatch(DataTable _dt, SQLiteConnection _conn, bool _isGetResult)
        {
            // With neither a field list nor an appended command, the protected InsertBatch adds
            // RETURNING * to the INSERT when _isGetResult is true, so the inserted rows come back.
            return InsertBatch(_dt, null, _conn, null, null, _isGetResult);
        }
        /// <summary>
        /// 批量增加并返回新增后的标识值，全部字段一起
        /// </summary>
        /// <param name="_dt">DataTable对象，包含新增数据</param>
        /// <param name="_conn">数据库连接实例</param>
        /// <param name="_isGetResult">是否返回插入的数据</param>
        /// <returns>批量增加的结果</returns>
        public static SQLData InsertBatchWithIdentity(DataTable _dt, SQLiteConnection _conn, bool _isGetResult)
        {
            // With last_insert_rowid() as the appended command, RETURNING * is never added. After
            // a multi-row INSERT that function gives the rowid of the last row inserted, e.g. the
            // third row of a three-row batch.
            return InsertBatch(_dt, null, _conn, null, "SELECT last_insert_rowid()", _isGetResult);
        }
        /// <summary>
        /// 批量增加
        /// </summary>
        /// <param name="_dt">DataTable对象，包含新增数据</param>
        /// <param name="_asFieldsList">表字段列表</param>
        /// <param name="_conn">数据库连接实例</param>
        /// <param name="_isGetResult">是否返回插入的数据</param>
        /// <returns>批量增加的结果</returns>
        public static SQLData InsertBatch(DataTable _dt, string _asFieldsList, SQLiteConnection _conn, bool _isGetResult)
        {
            // Field-list batch without an identity command, so RETURNING * is used when
            // _isGetResult is true.
            return InsertBatch(_dt, _asFieldsList, _conn, null, null, _isGetResult);
        }
        /// <summary>
        /// 批量增加并返回新增后的标识值
        /// </summary>
        /// <param name="_dt">DataTable对象，包含新增数据</param>
        /// <param name="_asFieldsList">表字段列表</param>
        /// <param name="_conn">数据库连接实例</param>
        /// <param name="_isGetResult">是否返回插入的数据</param>
        /// <returns>批量增加的结果</returns>
        public static SQLData InsertBatchWithIdentity(DataTable _dt, string _asFieldsList, SQLiteConnection _conn, bool _isGetResult)
        {
            // Field-list batch whose follow-up reads last_insert_rowid() instead of returning
            // rows.
            return InsertBatch(_dt, _asFieldsList, _conn, null, "SELECT last_insert_rowid()", _isGetResult);
        }
        /// <summary>
        /// 批量增加，全部字段一起
        /// </summary>
        /// <param name="_dt">DataTable对象，包含新增数据</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <param name="_isGetResult">是否返回插入的数据</param>
        /// <returns>批量增加的结果</returns>
        public static SQLData InsertBatch(DataTable _dt, SQLiteTransaction _trans, bool _isGetResult)
        {
            // Transaction form: the protected InsertBatch gets a null connection, reads the table
            // structure through the transaction and runs the INSERT through it.
            return InsertBatch(_dt, null, null, _trans, null, _isGetResult);
        }
        /// <summary>
        /// 批量增加并返回新增后的标识值，全部字段一起
        /// </summary>
        /// <param name="_dt">DataTable对象，包含新增数据</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <param name="_isGetResult">是否返回插入的数据</param>
        /// <returns>批量增加的结果</returns>
        public static SQLData InsertBatchWithIdentity(DataTable _dt, SQLiteTransaction _trans, bool _isGetResult)
        {
            // Transaction batch returning the last inserted rowid through the appended command.
            return InsertBatch(_dt, null, null, _trans, "SELECT last_insert_rowid()", _isGetResult);
        }
        /// <summary>
        /// 批量增加
        /// </summary>
        /// <param name="_dt">DataTable对象，包含新增数据</param>
        /// <param name="_asFieldsList">表字段列表</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <param name="_isGetResult">是否返回插入的数据</param>
        /// <returns>批量增加的结果</returns>
        public static SQLData InsertBatch(DataTable _dt, string _asFieldsList, SQLiteTransaction _trans, bool _isGetResult)
        {
            // Transaction batch limited to the listed fields.
            return InsertBatch(_dt, _asFieldsList, null, _trans, null, _isGetResult);
        }
        /// <summary>
        /// 批量增加并返回新增后的标识值
        /// </summary>
        /// <param name="_dt">DataTable对象，包含新增数据</param>
        /// <param name="_asFieldsList">表字段列表</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <param name="_isGetResult">是否返回插入的数据</param>
        /// <returns>批量增加的结果</returns>
        public static SQLData InsertBatchWithIdentity(DataTable _dt, string _asFieldsList, SQLiteTransaction _trans, bool _isGetResult)
        {
            // Transaction batch limited to the listed fields with the identity follow-up.
            return InsertBatch(_dt, _asFieldsList, null, _trans, "SELECT last_insert_rowid()", _isGetResult);
        }
        #endregion

        #region 序列
        /// <summary>
        /// 生成序列号SQL Server2000中，_tbName参数必须指定用户拥有者dbo,例如：dbo.pat_org
        /// </summary>
        /// <param name="_tbName">生成序列的表名</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>生成的序列号</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static long GetSequence(string _tbName, SQLiteConnection _conn)
        {
            // Requests a single value by passing a count of 1, with no transaction.
            return GetSequence(_tbName, 1, _conn, null);
        }
        /// <summary>
        /// 生成序列号SQL Server2000中，_tbName参数必须指定用户拥有者dbo,例如：dbo.pat_org
        /// </summary>
        /// <param name="_tbName">生成序列的表名</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>生成的序列号</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static long GetSequence(string _tbName, SQLiteTransaction _trans)
        {
            // Only _trans is given. The private GetSequence replaces the null connection with
            // _trans.Connection before building the command.
            return GetSequence(_tbName, 1, null, _trans);
        }
        /// <summary>
        /// 生成序列号SQL Server2000中，_tbName参数必须指定用户拥有者dbo,例如：dbo.pat_org
        /// </summary>
        /// <param name="_tbName">生成序列的表名</param>
        /// <param name="_count">生成序列个数</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>生成的序列首值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static long GetSequence(string _tbName, int _count, SQLiteConnection _conn)
        {
            // Reserves _count values in one call, and the single long returned is the first of
            // them.
            return GetSequence(_tbName, _count, _conn, null);
        }
        /// <summary>
        /// 生成序列号SQL Server2000中，_tbName参数必须指定用户拥有者dbo,例如：dbo.pat_org
        /// </summary>
        /// <param name="_tbName">生成序列的表名</param>
        /// <param name="_count">生成序列个数</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <returns>生成的序列首值</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static long GetSequence(string _tbName, int _count, SQLiteTransaction _trans)
        {
            // Multi-value request run through the transaction's connection.
            return GetSequence(_tbName, _count, null, _trans);
        }
        #endregion

        #region 特殊处理

        private static string m_killConnSQL = @"create proc customer_stopConnections   
@dbname varchar(200) --要关闭进程的数据库名   
as 
declare @programName nvarchar(200),   
@spid nvarchar(20)   
declare cDblogin cursor for   
select cast(spid as varchar(20)) AS spid from master..sysprocesses where dbid=db_id(@dbname)   
open cDblogin  
fetch next from cDblogin into  @spid   
while @@fetch_status=0   
begin      
--防止自己终止自己的进程    
--否则会报错不能用KILL 来终止您自己的进程。     
IF @spid <> @@SPID  
   exec( 'kill   '+@spid)   
fetch next from cDblogin into @spid   
end       
close cDblogin   
deallocate cDblogin";

        private static string m_connectionedProcessSQL = @"select  COUNT(*) from  master..sysprocesses where spid>50 and db_name(dbid)=@dbName";

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        /// <param name="_serverName">服务器名</param>
        /// <param name="_loginName">用户名</param>
        /// <param name="_password">口令</param>
        /// <param name="_databaseName">数据库名</param>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static void KillConnections(string _serverName, string _loginName, string _password, string _databaseName)
        {
            // Template filled in order with server, catalog, user and password. The catalog is
            // fixed to master, and the target database appears only as the procedure parameter.
            string _connStr = @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";
            string _cnstr = string.Format(_connStr, _serverName, "master", _loginName, _password);

            SQLiteConnection _conn = new SQLiteConnection(_cnstr);
            try
            {
                _conn.Open();
                string _strSql = "SELECT count(*) FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[customer_stopConnections]') and OBJECTPROPERTY(id, N'IsProcedure') = 1";
                object _obj = Select(_strSql, _conn, true).Value;
                // A null, DBNull or zero count means the procedure is absent, so the creation
                // script runs first. A positive count takes the empty branch and goes straight to
                // calling the procedure.
                if (_obj != DBNull.Value && _obj != null && int.Parse(_obj.ToString()) > 0)
                {

                }
                else
                {
                    Execute(m_killConnSQL, _conn);
                }
                _strSql = "exec customer_stopConnections @dbname";
                List<DbParameter> _parameters = new List<DbParameter>();
                // A null database name becomes DBNull.Value, so the parameter is bound as SQL NULL
                // instead of having no value.
                _parameters.Add(new SQLiteParameter("@dbname", (object)_databaseName ?? DBNull.Value));
                Execute(_strSql, _parameters, _conn);
            }
            catch (Exception _ex)
            {
                throw _ex;
            }
            finally
            {
                // The connection is created inside this method, so closing it here on every path
                // (success or failure) is always this method's job. The state check skips the
                // close when Open itself failed.
                if (_conn.State == ConnectionState.Open)
                {
                    _conn.Close();
                }
            }
        }
        /// <summary>
        /// 检查当前数据库连接数
        /// </summary>
        /// <param name="_serverName">服务器名</param>
        /// <param name="_loginName">用户名</param>
        /// <param name="_password">口令</param>
        /// <param name="_databaseName">数据库名</param>
        /// <returns>当前连接数</returns>
        /// <exception cref="Exception">当发生数据库访问错误时抛出异常</exception>
        public static int GetCountForConnectioned(string _serverName, string _loginName, string _password, string _databaseName)
        {
            string _connStr = @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";
            string _cnstr = string.Format(_connStr, _serverName, "master", _loginName, _password);

            SQLiteConnection _conn = new SQLiteConnection(_cnstr);
            int _result = 0;
            try
            {
                _conn.Open();
                string _strSql = m_connectionedProcessSQL;
                List<DbParameter> _parameters = new List<DbParameter>();
                _parameters.Add(new SQLiteParameter("@dbName", (object)_databaseName ?? DBNull.Value));
                // Value is the first cell of the first row, the COUNT(*) result. A null Value
                // would throw on ToString, and the catch passes that on.
                _result = int.Parse(Select(_strSql, _parameters, _conn).Value.ToString());
            }
            catch (Exception _ex)
            {
                throw _ex;
            }
            finally
            {
                if (_conn.State == ConnectionState.Open)
                {
                    _conn.Close();
                }
            }
            return _result;
        }
        /// <summary>
        /// 根据数据库连接字符串，判断能否连接指定的数据库
        /// </summary>
        /// <param name="_str">数据库连接字符串</param>
        /// <returns>Null，验证通过，否则输出错误信息</returns>
        public static string TestConnection(string _str)
        {
            // Fixes the provider key to "sqlite". Everything else about the test, including the
            // returned message, comes from the two-argument TestConnection.
            return TestConnection(_str, "sqlite");
        }
        /// <summary>
        /// 判断表名对应的表是否存在
        /// </summary>
        /// <param name="_tableName">表名称</param>
        /// <param name="_conn">数据库连接</param>
        /// <returns>boolean值</returns>
        public static bool IsExistTable(string _tableName, SQLiteConnection _conn)
        {
            // sqlite_master lists schema objects, and type='table' excludes indexes, views and
            // triggers. COLLATE NOCASE makes the name comparison ignore ASCII case, e.g. Users
            // matches users.
            string _strSql = "SELECT name FROM sqlite_master WHERE type='table' AND name = @tableName COLLATE NOCASE";
            List<DbParameter> _parameters = new List<DbParameter>();
            _parameters.Add(new SQLiteParameter("@tableName", (object)_tableName ?? DBNull.Value));
            object _obj = Select(_strSql, _parameters, _conn).Value;
            // A null or empty first cell means no matching row, which maps to false. Any returned
            // name means the table exists.
            if (_obj == null || _obj.ToString() == "")
                return false;
            else
                return true;
        }
        /// <summary>
        /// 注册函数：重新设置当前数据库内的全部表的自定义用户类型
        /// </summary>
        /// <param name="_trans">处理事务实例</param>
        public static void RegisterTableTypes(SQLiteTransaction _trans)
        {
            try
            {
                //所有表
                string _sql2 = "select [TABLE_SCHEMA]+'.' + [TABLE_Name] as tableName,[TABLE_SCHEMA] as [schema], [TABLE_Name] as tableShortName from information_schema.tables order by TABLE_SCHEMA, TABLE_NAME";
                // The table list is read through ComEntitySQL.Select, not this class. Each row
                // carries the schema-qualified name, the schema and the short name.
                DataTable _dtTables = ComEntitySQL.Select(_sql2, _trans).Table;

                //表结构
                string _sql4 = @"select a.name, b.name as type, a.length, a.prec, a.scale from syscolumns a
left join systypes b on a.xusertype=b.xusertype 
where id=object_id('{0}')";

                //对应的用户类型
                string _sql3 = @"CREATE TYPE {2} AS TABLE({3})";

                //先处理删除
                string _sql1 = "SELECT b.name as schemaName,a.name FROM sys.table_types a left join sys.schemas b on a.schema_id=b.schema_id";
                // Every existing table type is dropped before any is created, so each type can be
                // recreated under the same name without a name clash.
                DataTable _dt1 = Select(_sql1, _trans).Table;
                foreach (DataRow _dr in _dt1.Rows)
                {
                    string _sql5 = string.Format("DROP TYPE {0}.{1}", _dr["schemaName"].ToString(), _dr["name"].ToString());
                    Execute(_sql5, _trans);
                }

                //逐张表创建用户类型
                foreach (DataRow _dr in _dtTables.Rows)
                {
                    // _sql4 gets the schema-qualified table name, e.g. dbo.T, as the argument of
                    // object_id, and returns one row per column with its type name, length,
                    // precision and scale.
                    string _sql4a = string.Format(_sql4, _dr["tableName"].ToString());
                    DataTable _dt4 = Select(_sql4a, _trans).Table;
                    StringBuilder _sbColumn = new StringBuilder();
                    foreach (DataRow _dr4 in _dt4.Rows)
                    {
                        string _fdName = _dr4["name"].ToString();
                        string _fdType = _dr4["type"].ToString();
                        // Only types whose name contains char or binary keep a length. For
                        // example, int yields "" and varchar with length 50 yields "50".
                        string _fdLength = (_fdType.IndexOf("char") >= 0 || _fdType.IndexOf("binary") >= 0) ? _dr4["length"].ToString() : "" ;
                        string _fdPrec = _dr4["prec"].ToString();
                        string _fdScale = _dr4["scale"].ToString();
                        //用户类型加入的数据类型没有n
                        if (_fdType.Substring(0, 1) == "n" && _fdLength != "-1" && _fdLength != "")
                        {
                            _fdLength = System.Convert.ToString(int.Parse(_fdLength) / 2);
                        }
                        // -1 marks a max-length column, so varchar with length -1 is written as
                        // varchar (max).
                        if (_fdLength == "-1") _fdLength = "max";
                        if (_fdLength != "") _fdLength = "(" + _fdLength + ")"; 
                        switch (_fdType)
                        {
                            case "decimal":
                                // decimal never carries a length because its name has neither char
                                // nor binary, so this writes precision and scale, e.g. ",[price]
                                // decimal  (18,2)".
                                _sbColumn.AppendFormat(",[{0}] {1} {2} ({3},{4})\r\n", _fdName, _fdType, _fdLength, _fdPrec, _fdScale);
                                break;
                            default:
                                // For other types, e.g. ",[name] nvarchar (50)". Every entry
                                // starts with a comma and ends with CRLF.
                                _sbColumn.AppendFormat(",[{0}] {1} {2}\r\n", _fdName, _fdType, _fdLength);
                                break;
                        }
                    }
                    // Substring(1) drops the leading comma of the first column. A table with no
                    // rows from _sql4 leaves an empty string here, and Substring(1) then throws.
                    string _fdColumn = _sbColumn.ToString().Substring(1);
                    string _schemaName = _dr["schema"].ToString();
                    string _tbShortName = _dr["tableShortName"].ToString();
                    string _tbName = _dr["tableName"].ToString();
                    // _sql3 refers only to {2} and {3}, so the type is named after the
                    // schema-qualified table, e.g. CREATE TYPE dbo.T AS TABLE([id] int ...).
                    string _sql3a = string.Format(_sql3, _tbShortName, _schemaName, _tbName, _fdColumn);
                    Execute(_sql3a, _trans);
                }
            }
            catch (Exception _ex)
            {
                throw _ex;
            }

        }
        /// <summary>
        /// 取得全部的表
        /// </summary>
        /// <param name="_conn">数据库访问连接</param>
        /// <returns>表列表</returns>
        public static DataTable GetTables(SQLiteConnection _conn)
        {
            //所有表
            bool _isTrans = true;
            // _isTrans records whether the connection was already open. Only a connection opened
            // here is closed in finally, so a caller's open connection is left as found.
            if (_conn.State == ConnectionState.Closed)
            {
                _conn.Open();
                _isTrans = false;
            }
            try
            {
                // 'main' is the name SQLite gives the primary database and is reported as the
                // schema. In LIKE the underscore matches any single character, so every name
                // starting with sqlite plus one more character is left out, the internal sqlite_
                // tables included.
                string _sql1 = @"select 'main' as [Schema], name as TableName
from sqlite_master where type='table' and name not like 'sqlite_%' order by name";
                // The DataTable is fully loaded before finally runs, so closing the connection
                // afterwards does not affect the returned rows.
                DataTable _dt = ComEntitySQL.Select(_sql1, _conn).Table;
                return _dt;
            }
            finally
            {
                if (!_isTrans)
                {
                    _conn.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Pages with SQLite LIMIT/OFFSET text, and the page index is zero-based: index 2 with size
        /// 20 appends " limit 20 offset 40" and returns rows 41 to 60.
        /// </summary>
        private static PaginationData SelectPage(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows,
            string _fillTableName, DbConnection _conn, DbTransaction _trans, List<DbParameter> _parameters)
        {
            bool _isTrans = true;
            // Only a non-null closed connection is opened here. A null connection (the transaction
            // overloads) or an already open one is left to the caller.
            if (_conn != null && _conn.State == ConnectionState.Closed)
            {
                _conn.Open();
                _isTrans = false;
            }

            try
            {
                PaginationData _pdata = new PaginationData();
                _pdata.PageIndex = _startPageIndex;
                _pdata.PageSize = _pageSize;
                _pdata.RecNum = 0;
                // The clause is appended directly, so _sqlStr must end where LIMIT can follow,
                // with no trailing semicolon and no LIMIT of its own.
                string _strSql = _sqlStr + string.Format(" limit {0} offset {1}", _pageSize, _startPageIndex*_pageSize);
                // Passes false as the last Select argument, unlike the public Select overloads,
                // which all pass true.
                SQLData _dataResult = Select(_strSql, _parameters, _conn, _trans, _fillTableName, false);
                _pdata.Table = _dataResult.Table;
                if (_isGetRows)
                {
                    // The total uses the original _sqlStr without the limit, so RecNum counts
                    // every matching row, e.g. 95 rows while the page holds 20. RecNum stays 0
                    // when _isGetRows is false.
                    _pdata.RecNum = GetRecNum(_sqlStr, _parameters, _conn, _trans);
                }
                return _pdata;
            }
            finally
            {
                // Closes only what this method opened. A connection that was open on entry stays
                // open.
                if (_conn != null && !_isTrans)
                    _conn.Close();
            }

        }

        /// <summary>
        /// Reads one scalar through a command from CreateCommand. The parameters are created from
        /// the command itself, so their type matches the command's provider.
        /// </summary>
        private static long GetSequence(string _tbName, int _count, DbConnection _conn, DbTransaction _trans)
        {
            // _conn and _trans must not both be null. A null _conn is replaced by the
            // transaction's connection before the command is built.
            if (_conn == null)
                _conn = _trans.Connection;
            // A name without a dot gets the dbo. prefix, so orders becomes dbo.orders. A name that
            // already has a dot is passed as is.
            if (_tbName.IndexOf(".") < 0)
                _tbName = "dbo." + _tbName;
            string _strSql = "GetSequence @tbName,@count";
            DbCommand _comm = CreateCommand(_strSql, _conn, _trans);
            DbParameter _pName = _comm.CreateParameter();
            _pName.ParameterName = "@tbName";
            _pName.Value = _tbName;
            _comm.Parameters.Add(_pName);
            DbParameter _pCount = _comm.CreateParameter();
            _pCount.ParameterName = "@count";
            _pCount.Value = _count;
            _comm.Parameters.Add(_pCount);
            // Same open-and-close pattern as SelectPage: the connection is opened inside try only
            // if it was closed and is closed in finally only in that case.
            bool _isTrans = true;
            long _seqValue = 0;
            try
            {
                if (_conn.State == ConnectionState.Closed)
                {
                    _conn.Open();
                    _isTrans = false;
                }
                // The first cell of the result is parsed as long. A null result or non-numeric
                // text throws and is reported through the wrapped error below.
                _seqValue = long.Parse(_comm.ExecuteScalar().ToString());
            }
            catch (Exception ex)
            {
                // Wraps any failure in a new Exception built from m_errMessage, filled with the
                // method name, the SQL text and the inner message. The original exception is not
                // attached as InnerException.
                throw new Exception(string.Format(m_errMessage, "GetSequence()", _strSql, ex.Message));
            }
            finally
            {
                if (!_isTrans)
                    _conn.Close();
            }
            return _seqValue;

        }

        /// <summary>
        /// 处理表结构
        /// </summary>
        /// <param name="_dtSrc">表</param>
        /// <param name="_asFieldList">表字段</param>
        /// <param name="_conn">数据库连接</param>
        /// <param name="_trans">数据库访问事务管理</param>
        /// <param name="_appendCommand">附加命令</param>
        /// <param name="_isGetResult">是否获取返回</param>
        /// <returns>返回结果</returns>
        protected static SQLData InsertBatch(DataTable _dtSrc, string _asFieldList, DbConnection _conn, DbTransaction _trans,
                string _appendCommand, bool _isGetResult)
        {
            #region 修正传入的实体DataTable的结构，以myDataTable对象为标准
            // Each comma-separated item is split on spaces: the first word is taken as the
            // database column and the last as the DataTable column, so an item "c1 AS f1" gives c1
            // and f1.
            string _tmpCode = ConvertTableToAsList(_dtSrc, _asFieldList);          //转换列表
            string[] _args = _tmpCode.Split(',');                                     //各个列
            DataTable _dtConst;
            // The structure is fetched by _dtSrc.TableName, through the transaction when one is
            // given and otherwise through the connection. The source table's name must therefore
            // be the database table name.
            if (_trans == null)
            {
                _dtConst = GetTableStruct(_dtSrc.TableName, _conn);                      //取得表结构
            }
            else
            {
                _dtConst = GetTableStruct(_dtSrc.TableName, _trans);                      //取得表结构
            }
            // DataColumnCollection.Contains and the indexer fall back to case-insensitive
            // matching, so a source column username is renamed to the structure's UserName before
            // rows are imported.
            foreach (DataColumn _dc in _dtConst.Columns)
            {
                if (_dtSrc.Columns.Contains(_dc.ColumnName))
                {
                    _dtSrc.Columns[_dc.ColumnName].ColumnName = _dc.ColumnName;                         //修正列名大小写
                }
            }
            // Clone copies columns and constraints without rows. ImportRow then copies values by
            // column name, so extra source columns are dropped and missing ones take their
            // defaults.
            DataTable _dtData = _dtConst.Clone();                                         //按表结构导入数据
            foreach (DataRow _dr in _dtSrc.Rows)
            {
                _dtData.ImportRow(_dr);
            }
            // From here on _dtSrc refers to the restructured copy. The caller's DataTable is not
            // read again, although its column names may have been changed above.
            _dtSrc = _dtData;
            #endregion

            #region 处理是否存在自增字段
            StringBuilder _sb = new StringBuilder("");
            List<string> _dtFields = new List<string>();
            for (int i = 0; i < _args.Length; i++)
            {
                string _tmpCode1 = _args[i].Trim();
                string[] _arg1 = _tmpCode1.Split(' ');
                string _dbField = _arg1[0].Trim();
                string _dtField = _arg1[_arg1.Length - 1];
                // The last word of every list item must name a column in the structure. Otherwise
                // dc is null and the AutoIncrement check throws.
                DataColumn dc = _dtConst.Columns[_dtField];
                // Auto-increment columns are left out of the INSERT so the database assigns them.
                // Items id, name and age with id auto-increment give the field list [name],[age].
                if (dc.AutoIncrement)                                   //自增？
                {
                }
                else
                {
                    _sb = _sb.Append(",[" + _dbField + "]");             //增加
                    _dtFields.Add(_dtField);
                }
            }
            #endregion

            #region 拼凑命令
            // Substring(1) strips the leading comma, so at least one column that is not
            // auto-increment is required or this throws.
            string _fieldsList = _sb.ToString().Substring(1);
            List<DbParameter> _parameters = new List<DbParameter>();
            StringBuilder _sbValues = new StringBuilder("");
            // Each cell gets its own parameter named @p{row}_{column}. Two rows of two columns
            // give VALUES (@p0_0,@p0_1),(@p1_0,@p1_1) and four parameters in row order.
            for (int r = 0; r < _dtSrc.Rows.Count; r++)
            {
                StringBuilder _sbRow = new StringBuilder("");
                for (int c = 0; c < _dtFields.Count; c++)
                {
                    _sbRow.Append(",@p" + r + "_" + c);
                    _parameters.Add(new SQLiteParameter("@p" + r + "_" + c, _dtSrc.Rows[r][_dtFields[c]]));
                }
                _sbValues.Append(",(" + _sbRow.ToString().Substring(1) + ")");
            }
            // A source table with no rows leaves _sbValues empty, so Substring(1) throws before
            // any SQL is sent.
            string _sql2 = "VALUES " + _sbValues.ToString().Substring(1);                  //每行一组SQL参数
            // The table name comes from the structure table, and the bracketed [col] form in the
            // field list is quoting that SQLite accepts for identifiers.
            string _strSql = string.Format("INSERT INTO {0} ({1}) {2}", _dtConst.TableName, _fieldsList, _sql2);
            // An appended command wins: with last_insert_rowid() the INSERT and the SELECT go out
            // as one ';'-separated batch. RETURNING * is added only when there is no appended
            // command and results are requested.
            if (!string.IsNullOrEmpty(_appendCommand))
            {
                _strSql += ";" + _appendCommand;
            }
            else
            {
                if (_isGetResult)
                    _strSql += " RETURNING *";
            }
            #endregion

            SQLData _resultData = new SQLData();
            bool _isTrans = true;
            try
            {
                // Only a non-null closed connection is opened here. Transaction calls pass a null
                // connection and skip this.
                if (_conn != null && _conn.State == ConnectionState.Closed)
                {
                    _conn.Open();
                    _isTrans = false;
                }
                if (_trans == null)
                {
                    // With _isGetResult the text runs through Select, so the RETURNING rows or the
                    // last_insert_rowid() value fill the result table. Otherwise Execute runs it.
                    if (_isGetResult) //xml or 执行行数
                    {
                        _resultData = Select(_strSql, _parameters, _conn);
                    }
                    else
                    {
                        _resultData = Execute(_strSql, _parameters, _conn);
                    }
                }
                else
                {
                    // Transaction path: the same Select-or-Execute choice, but bound to _trans so
                    // the insert joins the caller's unit of work.
                    if (_isGetResult)
                    {
                        _resultData = Select(_strSql, _parameters, _trans);
                    }
                    else
                    {
                        _resultData = Execute(_strSql, _parameters, _trans);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message reports Insert() as the method together with the full batch SQL,
                // including every parameter placeholder.
                throw new Exception(string.Format(m_errMessage, "Insert()", _strSql, ex.Message));
            }
            finally
            {
                // Closes only a connection opened by this call. A connection open on entry, or one
                // belonging to a transaction, stays open.
                if (_conn != null && !_isTrans)
                    _conn.Close();
                // _dtConst is disposed on every path. The rows were imported into its clone, which
                // is a separate table and is not disposed here.
                _dtConst.Dispose();
            }
            return _resultData;
        }

        /// <summary>
        /// Connection-and-transaction form that forwards to the base Insert with the same
        /// last_insert_rowid() command as the public InsertWithIdentity overloads.
        /// </summary>
        private static SQLData InsertWithIdentity(DataRow _row, string _asFieldsList, SQLiteConnection _conn, SQLiteTransaction _trans)
        {
            return Insert(_row, _asFieldsList, _conn, _trans, "SELECT last_insert_rowid()");
        }
    }
}
