/*
 * Static Oracle helpers built on ComEntityBase. They create blank DataRows whose ID column already
 * holds the next value of an Oracle sequence, page any SELECT statement through nested ROWNUM
 * queries, fetch sequence values, and forward inserts and connection tests. Most public methods
 * are thin overloads: they fill in null for the connection, transaction, parameter list,
 * fill-table name or FROM tag, then call the nine-argument Select, the three-argument
 * GetIdentityID or the private four-argument Insert. Callers supply an OracleConnection, an
 * OracleTransaction or both. A connection that arrives closed is opened for the call and closed
 * again afterwards, and database failures are rethrown as a new Exception whose message is built
 * from m_errMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;

/// <summary>
/// 提供Oracle数据操作方法，用于直接操作数据库
/// </summary>
namespace Microsoft.Common
{
    /// <summary>
    /// 提供Oracle数据操作方法，用于直接操作数据库
    /// </summary>
    public class ComEntityOracle : ComEntityBase
    {
        #region 方法一、CreateRowWithID
        /// <summary>
        /// 方法一、CreateRowWithID
        /// 创建新行对象，自动生成ID
        /// </summary>
        /// <param name="_dbTableName">数据库表名称</param>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_increaseColName">自增列名称</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>DataRow对象</returns>
        public static DataRow CreateRowWithID(string _dbTableName, string _seqName, string _increaseColName, OracleConnection _conn)
        {
            // The row comes from NewRow on the structure table returned by GetTableStruct, so it
            // has that table's columns but is detached: nothing here adds it to the table or
            // writes it to the database.
            DataRow _row = GetTableStruct(_dbTableName, _conn).NewRow();
            // The sequence is advanced at once, so the ID is used up even if the row is never
            // inserted. The named column must exist in the fetched structure, or the DataRow
            // indexer throws ArgumentException.
            _row[_increaseColName] = GetIdentityID(_seqName, _conn);
            return _row;
        }
        /// <summary>
        /// 方法一、CreateRowWithID
        /// 创建新行对象，自动生成ID
        /// </summary>
        /// <param name="_dbTableName">数据库表名称</param>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_increaseColName">自增列名称</param>
        /// <param name="_dbFieldList">字段列表</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>DataRow对象</returns>
        public static DataRow CreateRowWithID(string _dbTableName, string _seqName, string _increaseColName, string _dbFieldList, OracleConnection _conn)
        {
            // Passes "*" as the table field list and puts the caller's list in the alias slot. The
            // argument order is the same as the three-list overload below, with the first list
            // fixed to "*".
            DataRow _row = GetTableStruct(_dbTableName, "*", _dbFieldList, _conn).NewRow();
            _row[_increaseColName] = GetIdentityID(_seqName, _conn);
            return _row;
        }
        /// <summary>
        /// 方法一、CreateRowWithID
        /// 创建新行对象，自动生成ID
        /// </summary>
        /// <param name="_dbTableName">数据库表名称</param>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_increaseColName">自增列名称</param>
        /// <param name="_dtFieldList">表字段列表</param>
        /// <param name="_asFieldList">别名字段列表</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>DataRow对象</returns>
        public static DataRow CreateRowWithID(string _dbTableName, string _seqName, string _increaseColName, string _dtFieldList, string _asFieldList, OracleConnection _conn)
        {
            // The column named by _increaseColName must be among the columns that this field list
            // and alias list produce, otherwise assigning the ID fails.
            DataRow _row = GetTableStruct(_dbTableName, _dtFieldList, _asFieldList, _conn).NewRow();
            _row[_increaseColName] = GetIdentityID(_seqName, _conn);
            return _row;
        }
        /// <summary>
        /// 方法一、CreateRowWithID
        /// 创建新行对象，自动生成ID
        /// </summary>
        /// <param name="_dbTableName">数据库表名称</param>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_increaseColName">自增列名称</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>DataRow对象</returns>
        public static DataRow CreateRowWithID(string _dbTableName, string _seqName, string _increaseColName, OracleTransaction _trans)
        {
            // With only a transaction, GetIdentityID takes _trans.Connection and attaches _trans
            // to the command, so the ID is fetched inside that transaction. An Oracle sequence
            // value is not given back if the transaction rolls back.
            DataRow _row = GetTableStruct(_dbTableName, _trans).NewRow();
            _row[_increaseColName] = GetIdentityID(_seqName, _trans);
            return _row;
        }
        /// <summary>
        /// 方法一、CreateRowWithID
        /// 创建新行对象，自动生成ID
        /// </summary>
        /// <param name="_dbTableName">数据库表名称</param>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_increaseColName">自增列名称</param>
        /// <param name="_dbFieldList">字段列表</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>DataRow对象</returns>
        public static DataRow CreateRowWithID(string _dbTableName, string _seqName, string _increaseColName, string _dbFieldList, OracleTransaction _trans)
        {
            DataRow _row = GetTableStruct(_dbTableName, "*", _dbFieldList, _trans).NewRow();
            _row[_increaseColName] = GetIdentityID(_seqName, _trans);
            return _row;
        }
        /// <summary>
        /// 方法一、CreateRowWithID
        /// 创建新行对象，自动生成ID
        /// </summary>
        /// <param name="_dbTableName">数据库表名称</param>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_increaseColName">自增列名称</param>
        /// <param name="_dtFieldList">表字段列表</param>
        /// <param name="_asFieldList">别名字段列表</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>DataRow对象</returns>
        public static DataRow CreateRowWithID(string _dbTableName, string _seqName, string _increaseColName, string _dtFieldList, string _asFieldList, OracleTransaction _trans)
        {
            DataRow _row = GetTableStruct(_dbTableName, _dtFieldList, _asFieldList, _trans).NewRow();
            _row[_increaseColName] = GetIdentityID(_seqName, _trans);
            return _row;
        }
        /// <summary>
        /// 方法一、CreateRowWithID
        /// 创建新行对象，自动生成ID
        /// </summary>
        /// <param name="_dbTableName">数据库表名称</param>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_increaseColName">自增列名称</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>DataRow对象</returns>
        public static DataRow CreateRowWithID(string _dbTableName, string _seqName, string _increaseColName, OracleConnection _conn, OracleTransaction _trans)
        {
            // When both are given, GetIdentityID runs on _conn and attaches _trans to the command,
            // so _conn is expected to be the connection that _trans belongs to.
            DataRow _row = GetTableStruct(_dbTableName, _conn, _trans).NewRow();
            _row[_increaseColName] = GetIdentityID(_seqName, _conn, _trans);
            return _row;
        }
        /// <summary>
        /// 方法一、CreateRowWithID
        /// 创建新行对象，自动生成ID
        /// </summary>
        /// <param name="_dbTableName">数据库表名称</param>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_increaseColName">自增列名称</param>
        /// <param name="_dbFieldList">字段列表</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>DataRow对象</returns>
        public static DataRow CreateRowWithID(string _dbTableName, string _seqName, string _increaseColName, string _dbFieldList, OracleConnection _conn, OracleTransaction _trans)
        {
            DataRow _row = GetTableStruct(_dbTableName, "*", _dbFieldList, _conn, _trans).NewRow();
            _row[_increaseColName] = GetIdentityID(_seqName, _conn, _trans);
            return _row;
        }
        /// <summary>
        /// 方法一、CreateRowWithID
        /// 创建新行对象，自动生成ID
        /// </summary>
        /// <param name="_dbTableName">数据库表名称</param>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_increaseColName">自增列名称</param>
        /// <param name="_dtFieldList">表字段列表</param>
        /// <param name="_asFieldList">别名字段列表</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>DataRow对象</returns>
        public static DataRow CreateRowWithID(string _dbTableName, string _seqName, string _increaseColName, string _dtFieldList, string _asFieldList, OracleConnection _conn, OracleTransaction _trans)
        {
            DataRow _row = GetTableStruct(_dbTableName, _dtFieldList, _asFieldList, _conn, _trans).NewRow();
            _row[_increaseColName] = GetIdentityID(_seqName, _conn, _trans);
            return _row;
        }
        #endregion


        #region 方法二、Select
        #region 方法二.1、Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, OracleConnection _conn)

        /// <summary>
        /// 方法二.1、Select
        /// TableName:PageTempTableXXXX
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, OracleConnection _conn)
        {
            // Wrapper with no bind parameters, no fill-table name and no FROM tag. The core Select
            // therefore splits on " from " and names the result after the first word following it.
            return Select(_sqlStr, null, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, null);
        }
        #endregion

        #region 方法二.2、Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, OracleTransaction _trans)
        /// <summary>
        /// 方法二.2、Select
        /// 通过连接对象 创建命令对象执行SQL语句，用于查询
        /// TableName:PageTempTableXXXX
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, OracleTransaction _trans)
        {
            // Transaction wrapper: _conn is null here, and the core Select takes the connection
            // from _trans.
            return Select(_sqlStr, null, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, null);
        }
        #endregion

        #region 方法二.3、Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleConnection _conn)
        /// <summary>
        /// 方法二.3、Select
        /// 通过连接对象 创建命令对象执行SQL语句，用于查询
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_fillTableName">填充的表名称</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleConnection _conn)
        {
            // A non-empty _fillTableName becomes the name of the returned DataTable instead of the
            // name parsed from the SQL.
            return Select(_sqlStr, null, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, null);
        }
        #endregion

        #region 方法二.4、Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleTransaction _trans)
        /// <summary>
        /// 方法二.4、Select
        /// 通过连接对象 创建命令对象执行SQL语句，用于查询
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_fillTableName">填充的表名称</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleTransaction _trans)
        {
            return Select(_sqlStr, null, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, null);
        }
        #endregion

        #region 方法二.5、Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, OracleConnection _conn, string _fromTag)
        /// <summary>
        /// 方法二.5、Select
        /// 用指定的FROM标识符FROM Tag，用于查询
        /// TableName:PageTempTableXXXX
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_fromTag">FROM标识符</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, OracleConnection _conn, string _fromTag)
        {
            // _fromTag replaces the default " from " separator in the core Select. It is found
            // with string.IndexOf, which is case-sensitive and takes the first occurrence. It must
            // therefore match the main FROM exactly, spaces included. This helps when the select
            // list itself contains " from ", for example in a scalar subquery.
            return Select(_sqlStr, null, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, _fromTag);
        }
        #endregion

        #region 方法二.6、Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, OracleTransaction _trans, string _fromTag)
        /// <summary>
        /// 方法二.6、Select
        /// 用指定的FROM标识符FROM Tag，用于查询
        /// TableName:PageTempTableXXXX
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <param name="_fromTag">FROM标识符</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, OracleTransaction _trans, string _fromTag)
        {
            return Select(_sqlStr, null, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, _fromTag);
        }
        #endregion

        #region 方法二.7、Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleConnection _conn, string _fromTag)
        /// <summary>
        /// 方法二.7、Select
        /// 用指定的FROM标识符FROM Tag，用于查询
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_fillTableName">填充的表名称</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_fromTag">FROM标识符</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleConnection _conn, string _fromTag)
        {
            return Select(_sqlStr, null, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, _fromTag);
        }
        #endregion

        #region 方法二.8、Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleTransaction _trans, string _fromTag)
        /// <summary>
        /// 方法二.8、Select
        /// 用指定的FROM标识符FROM Tag，用于查询
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_fillTableName">填充的表名称</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <param name="_fromTag">FROM标识符</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleTransaction _trans, string _fromTag)
        {
            return Select(_sqlStr, null, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, _fromTag);
        }
        #endregion

        #region 方法二.9、Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, OracleConnection _conn)

        /// <summary>
        /// 方法二.9、Select
        /// TableName:PageTempTableXXXX
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_parameters">DbParameter参数列表</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, OracleConnection _conn)
        {
            // This eight-argument call binds to overload 2.15, with the fill-table name and FROM
            // tag both null, which in turn forwards to the core Select. Overload 2.11 below routes
            // the same way.
            return Select(_sqlStr, _parameters, _startPageIndex, _pageSize, _isGetRows, null, _conn, null);
        }
        #endregion

        #region 方法二.10、Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, OracleTransaction _trans)
        /// <summary>
        /// 方法二.10、Select
        /// 通过连接对象 创建命令对象执行SQL语句，用于查询
        /// TableName:PageTempTableXXXX
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_parameters">DbParameter参数列表</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, OracleTransaction _trans)
        {
            return Select(_sqlStr, _parameters, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, null);
        }
        #endregion

        #region 方法二.11、Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleConnection _conn)
        /// <summary>
        /// 方法二.11、Select
        /// 通过连接对象 创建命令对象执行SQL语句，用于查询
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_parameters">DbParameter参数列表</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_fillTableName">填充的表名称</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleConnection _conn)
        {
            return Select(_sqlStr, _parameters, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null);
        }
        #endregion

        #region 方法二.12、Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleTransaction _trans)
        /// <summary>
        /// 方法二.12、Select
        /// 通过连接对象 创建命令对象执行SQL语句，用于查询
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_parameters">DbParameter参数列表</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_fillTableName">填充的表名称</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleTransaction _trans)
        {
            return Select(_sqlStr, _parameters, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, null);
        }
        #endregion

        #region 方法二.13、Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, OracleConnection _conn, string _fromTag)
        /// <summary>
        /// 方法二.13、Select
        /// 用指定的FROM标识符FROM Tag，用于查询
        /// TableName:PageTempTableXXXX
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_parameters">DbParameter参数列表</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_fromTag">FROM标识符</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, OracleConnection _conn, string _fromTag)
        {
            return Select(_sqlStr, _parameters, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, _fromTag);
        }
        #endregion

        #region 方法二.14、Select(string _sqlStr,List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, OracleTransaction _trans, string _fromTag)
        /// <summary>
        /// 方法二.14、Select
        /// 用指定的FROM标识符FROM Tag，用于查询
        /// TableName:PageTempTableXXXX
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_parameters">DbParameter参数列表</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <param name="_fromTag">FROM标识符</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, OracleTransaction _trans, string _fromTag)
        {
            return Select(_sqlStr, _parameters, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, _fromTag);
        }
        #endregion

        #region 方法二.15、Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleConnection _conn, string _fromTag)
        /// <summary>
        /// 方法二.15、Select
        /// 用指定的FROM标识符FROM Tag，用于查询
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_parameters">DbParameter参数列表</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_fillTableName">填充的表名称</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_fromTag">FROM标识符</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleConnection _conn, string _fromTag)
        {
            // Forwards to the core Select with _trans null, so _conn must be non-null there.
            return Select(_sqlStr, _parameters, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, _fromTag);
        }
        #endregion

        #region 方法二.16、Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleTransaction _trans, string _fromTag)
        /// <summary>
        /// 方法二.16、Select
        /// 用指定的FROM标识符FROM Tag，用于查询
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_parameters">DbParameter参数列表</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_fillTableName">填充的表名称</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <param name="_fromTag">FROM标识符</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleTransaction _trans, string _fromTag)
        {
            return Select(_sqlStr, _parameters, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, _fromTag);
        }
        #endregion
        #endregion

        #region 方法三、Insert(DataRow _row, OracleConnection _conn)
        /// <summary>
        /// 方法三、Insert
        /// 执行插入SQL
        /// </summary>
        /// <param name="_row">要插入的行对象</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>SQLData结构</returns>
        public static SQLData Insert(DataRow _row, OracleConnection _conn)
        {
            // All four Insert overloads funnel into the private four-argument Insert, with
            // whichever of connection or transaction is absent set to null.
            return Insert(_row, null, _conn, null);
        }
        /// <summary>
        /// 方法三、Insert
        /// 执行插入SQL
        /// </summary>
        /// <param name="_row">要插入的行对象</param>
        /// <param name="_asFieldsList">字段列表(needChange)</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>SQLData结构</returns>
        public static SQLData Insert(DataRow _row, string _asFieldsList, OracleConnection _conn)
        {
            // _asFieldsList passes through unchanged to the core Insert; the list-less overloads
            // send null in its place.
            return Insert(_row, _asFieldsList, _conn, null);
        }
        /// <summary>
        /// 方法三、Insert
        /// 执行插入SQL
        /// </summary>
        /// <param name="_row">要插入的行对象</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>SQLData结构</returns>
        public static SQLData Insert(DataRow _row, OracleTransaction _trans)
        {
            return Insert(_row, null, null, _trans);
        }
        /// <summary>
        /// 方法三、Insert
        /// 执行插入SQL
        /// </summary>
        /// <param name="_row">要插入的行对象</param>
        /// <param name="_asFieldsList">字段列表(needChange)</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>SQLData结构</returns>
        public static SQLData Insert(DataRow _row, string _asFieldsList, OracleTransaction _trans)
        {
            return Insert(_row, _asFieldsList, null, _trans);
        }
        #endregion

        #region 方法四、GetIdentityID
        #region 方法四.1、GetIdentityID(string _seqName, OracleConnection _conn)
        /// <summary>
        /// 方法四.1、GetIdentityID
        /// 获得序列的下一个值
        /// </summary>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <returns>Int类型的新的自增ID</returns>
        public static int GetIdentityID(string _seqName, OracleConnection _conn)
        {
            // Delegates with no transaction. The core method then opens _conn if it is Closed and
            // closes it again when done.
            return GetIdentityID(_seqName, _conn, null);
        }
        #endregion

        #region 方法四.2、GetIdentityID(string _seqName, OracleTransaction _trans)
        /// <summary>
        /// 方法四.2、GetIdentityID
        /// 获得序列的下一个值
        /// </summary>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>Int类型的新的自增ID</returns>
        public static int GetIdentityID(string _seqName, OracleTransaction _trans)
        {
            // A null connection makes the core method use _trans.Connection and attach _trans to
            // the command. Whoever owns the transaction keeps control of that connection's open
            // state.
            return GetIdentityID(_seqName, null, _trans);
        }
        #endregion

        #region 方法四.3、GetIdentityID(string _seqName, OracleConnection _conn, OracleTransaction _trans)
        /// <summary>
        /// 方法四.3、GetIdentityID
        /// 获得序列的下一个值
        /// </summary>
        /// <param name="_seqName">序列名称</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>Int类型的新的自增ID</returns>
        public static int GetIdentityID(string _seqName, OracleConnection _conn, OracleTransaction _trans)
        {
            // The sequence name goes into the statement text unquoted, so it must be a valid
            // Oracle identifier, optionally schema-qualified. For example, "seq_order" gives
            // "select seq_order.nextval from dual". Each call advances the sequence.
            string _strSQL = string.Format("select {0}.nextval from dual", _seqName);
            // _isNeedClose becomes false only when this method opens the connection itself. The
            // finally block closes it in exactly that case and leaves an already open connection,
            // or one taken from _trans, as found.
            bool _isNeedClose = true;
            // At least one of _conn and _trans must be non-null; with both null, reading
            // _trans.Connection throws NullReferenceException.
            if (_conn == null)
            {
                _conn = _trans.Connection;
            }
            else
            {
                // A connection in any state other than Closed is used as it is.
                if (_conn.State == ConnectionState.Closed)
                {
                    _conn.Open();
                    _isNeedClose = false;
                }
            }
            OracleCommand _cmd = new OracleCommand(_strSQL, _conn);
            // Placeholder only: every failure is rethrown below, so a value this method returns
            // always comes from ExecuteScalar.
            int _id = -100;
            try
            {
                if (_trans != null)
                {
                    // Attaching _trans makes the sequence query run inside that transaction.
                    // Without one, the command runs on its own.
                    _cmd.Transaction = _trans;
                }
                // ExecuteScalar returns the single NEXTVAL as a numeric value. A sequence value
                // above 2,147,483,647 makes Convert.ToInt32 throw OverflowException, which the
                // catch below rewraps.
                _id = Convert.ToInt32(_cmd.ExecuteScalar());
            }
            catch (Exception ex)
            {
                // Only the original message is kept. It is formatted into m_errMessage along with
                // the method name and the SQL text, and the original exception object is not
                // attached.
                throw new Exception(string.Format(m_errMessage, "GetIdentityID()", _strSQL, ex.Message));
            }
            finally
            {
                // Runs on success and on failure, so a connection opened above is closed either
                // way.
                if (_isNeedClose == false)
                    _conn.Close();
            }
            return _id;
        }
        #endregion
        #endregion

        #region 方法五、TestConnection(string _str)
        /// <summary>
        /// 方法五、TestConnection
        /// 测试数据库连接
        /// </summary>
        /// <param name="_str">数据库连接字符串</param>
        /// <returns>若成功返回null,否则返回错误信息</returns>
        public static string TestConnection(string _str)
        {
            // Delegates to the two-argument TestConnection with the provider string "oracle".
            return TestConnection(_str, "oracle");
        }
        #endregion

        #region 4.2 核心部分
        #region 1、Select
        #region 方法1.1、Select
        /// <summary>
        /// 方法1.1、核心部分、Select
        /// TableName:PageTempTableXXXX
        /// </summary>
        /// <param name="_sqlStr">SQL表达式</param>
        /// <param name="_parameters">DbParameter参数列表</param>
        /// <param name="_startPageIndex">起始页码（0为第一页）</param>
        /// <param name="_pageSize">每页行数</param>
        /// <param name="_isGetRows">是否返回总行数</param>
        /// <param name="_fillTableName">填充的表名称</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <param name="_fromTag">FROM标识符</param>
        /// <returns>分页数据对象</returns>
        public static PaginationData Select(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, OracleConnection _conn, OracleTransaction _trans, string _fromTag)
        {
            // ConvertSQL rewrites the statement first. Every later step, including the row count,
            // all keyword searches and the fallback wrapper, works on the rewritten text.
            _sqlStr = ConvertSQL(_sqlStr);
            // -999 is the RecNum reported when _isGetRows is false, so no count was taken.
            int _recNum = -999;
            if (_isGetRows == true)
            {
                // The count is taken by a separate call before the page query, using the same
                // parameters, connection, transaction and FROM tag.
                _recNum = GetRecNum(_sqlStr, _parameters, _conn, _trans, _fromTag);
            }
            // ROWNUM bounds, compared with strict inequalities. For page 2 with 10 rows per page,
            // _firstIndex is 20 and _lastIndex is (2+1)*10+1 = 31, so RecordNO>20 AND RecordNO<31
            // keeps rows 21 to 30. Page 0 gives rows 1 to 10.
            int _firstIndex = _startPageIndex * _pageSize;
            // A _pageSize of 0 gives bounds 0 and 1, which no RecordNO satisfies, so the page is
            // empty.
            int _lastIndex = (_startPageIndex + 1) * _pageSize + 1;
            // A null or empty tag falls back to " from " with spaces on both sides. A FROM written
            // in capitals, or next to a line break or tab, is then not matched.
            _fromTag = (string.IsNullOrEmpty(_fromTag) == true) ? " from " : _fromTag;
            string _sqlStr2 = "";
            // The first occurrence of the tag is taken as the main FROM, and the where, group by
            // and order by searches start from it. The tag must be present: an index of -1 used as
            // the start of the next IndexOf throws ArgumentOutOfRangeException.
            int _fromTagIndex = _sqlStr.IndexOf(_fromTag);
            // These are the first matches after FROM, which may lie inside a subquery of the FROM
            // clause. Only one branch below uses them, checked in the order where, group by, order
            // by.
            int _whereTagIndex = _sqlStr.IndexOf(" where ", _fromTagIndex);
            int _groupTagIndex = _sqlStr.IndexOf(" group by ", _fromTagIndex);
            int _orderTagIndex = _sqlStr.IndexOf(" order by ", _fromTagIndex);

            // Statements containing " union " skip the split and are wrapped whole by the fallback
            // below.
            if (_sqlStr.IndexOf(" union ") < 0)
            {
                // Skips seven characters, the length of "select ", so the statement must start
                // with exactly that prefix. For example, "select a, b from t where x=1" has its
                // tag at index 11, so Substring(7, 4) gives "a, b".
                string _selectTag = _sqlStr.Substring(7, _fromTagIndex - 7);
                if (_whereTagIndex >= 0)
                {
                    // _fromContent runs from the FROM tag up to " where ". _clauseContent is
                    // everything after the seven-character " where ", including any later group by
                    // or order by. Continuing the example, they are " from t" and "x=1".
                    string _fromContent = _sqlStr.Substring(_fromTagIndex, _whereTagIndex - _fromTagIndex);
                    string _clauseContent = _sqlStr.Substring(_whereTagIndex + 7);
                    // ROWNUM is numbered in the middle query after the inner query, and any ORDER
                    // BY in it, has produced its rows. The RecordNO filter is therefore applied
                    // one level further out.
                    _sqlStr2 = string.Format("SELECT * FROM (SELECT ROWNUM RecordNO, PageTempTableXXXX.* FROM (SELECT {0} {1} where {4}) PageTempTableXXXX ) WHERE RecordNO>{2} AND RecordNO<{3}",
                        _selectTag, _fromContent, _firstIndex, _lastIndex, _clauseContent);
                }
                else if (_groupTagIndex >= 0)
                {
                    // Reached only when there is no WHERE after FROM; the ten characters skipped
                    // are the length of " group by ".
                    string _fromContent = _sqlStr.Substring(_fromTagIndex, _groupTagIndex - _fromTagIndex);
                    string _clauseContent = _sqlStr.Substring(_groupTagIndex + 10);
                    _sqlStr2 = string.Format("SELECT * FROM (SELECT ROWNUM RecordNO, PageTempTableXXXX.* FROM (SELECT {0} {1} group by {4}) PageTempTableXXXX ) WHERE RecordNO>{2} AND RecordNO<{3}",
                        _selectTag, _fromContent, _firstIndex, _lastIndex, _clauseContent);
                }
                else if (_orderTagIndex >= 0)
                {
                    // Reached only with neither WHERE nor GROUP BY. For example, "select a from t
                    // order by a" gives _fromContent " from t" and _clauseContent "a".
                    string _fromContent = _sqlStr.Substring(_fromTagIndex, _orderTagIndex - _fromTagIndex);
                    string _clauseContent = _sqlStr.Substring(_orderTagIndex + 10);
                    _sqlStr2 = string.Format("SELECT * FROM (SELECT ROWNUM RecordNO, PageTempTableXXXX.* FROM (SELECT {0} {1} order by {4}) PageTempTableXXXX ) WHERE RecordNO>{2} AND RecordNO<{3}",
                        _selectTag, _fromContent, _firstIndex, _lastIndex, _clauseContent);
                }
            }
            // Fallback for unions, and for statements with none of the three keywords after FROM:
            // the whole rewritten statement becomes the inner query unchanged.
            if (string.IsNullOrEmpty(_sqlStr2))
            {
                _sqlStr2 = string.Format("SELECT * FROM (SELECT ROWNUM RecordNO, PageTempTableXXXX.* FROM ({0}) PageTempTableXXXX ) WHERE RecordNO>{1} AND RecordNO<{2}",
                    _sqlStr, _firstIndex, _lastIndex);
            }
            #region 处理填充表的名称
            // Without an explicit name, the table is named after the first space-separated word
            // following the first FROM tag. For example, "select * from emp e where ..." gives
            // "emp", and "from (select ..." gives "(select".
            if (string.IsNullOrEmpty(_fillTableName) == true)
            {
                string _left = _sqlStr.Substring(_sqlStr.IndexOf(_fromTag) + _fromTag.Length).Trim();
                _fillTableName = _left.Split(' ')[0];
            }
            #endregion
            PaginationData _pData = new PaginationData();
            #region 创建连接
            // _isNeedClose turns false only when this method opens the connection, and only then
            // is the connection closed in finally.
            bool _isNeedClose = true;
            // A supplied transaction replaces _conn entirely, and the connection's state is not
            // checked. Without a transaction, _conn must be non-null.
            if (_trans != null)
            {
                _conn = _trans.Connection;
            }
            else if (_conn.State == ConnectionState.Closed)
            {
                _conn.Open();
                _isNeedClose = false;
            }
            #endregion
            // The adapter runs the paged statement _sqlStr2, not the caller's statement, on the
            // connection chosen above.
            OracleDataAdapter _adp = new OracleDataAdapter(_sqlStr2, _conn);
            // Maps the adapter's default source table name "Table" to the fill name.
            _adp.TableMappings.Add("Table", _fillTableName);
            if (_trans != null)
            {
                _adp.SelectCommand.Transaction = _trans;
            }
            // Bind parameters are copied onto the select command. Their names must match
            // placeholders in the paged statement, which carries the clauses of the rewritten
            // _sqlStr.
            CopyParameters(_adp.SelectCommand, _parameters);
            try
            {
                // The filled table has an extra leading RecordNO column from the outer query,
                // ahead of the original columns.
                using (DataTable _dt = new DataTable(_fillTableName))
                {
                    _adp.Fill(_dt);
                    _pData.Table = _dt;
                    _pData.PageIndex = _startPageIndex;
                    _pData.PageSize = _pageSize;
                    // RecNum is the GetRecNum count or -999, and PageIndex and PageSize repeat the
                    // inputs as given.
                    _pData.RecNum = _recNum;
                }
            }
            catch (Exception ex)
            {
                // The error message carries _sqlStr2, the generated paged SQL, rather than the
                // caller's statement.
                throw new Exception(string.Format(m_errMessage, "Select()", _sqlStr2, ex.Message));
            }
            finally
            {
                if (_isNeedClose == false)
                {
                    _conn.Close();
                }
            }
            return _pData;
        }
        #endregion
        #endregion

        #region 2、Insert
        #region 方法3.3、Insert(DataRow _row, string _asFieldList, OracleConnection _conn, OracleTransaction _trans)
        /// <summary>
        /// 方法三.3、核心部分、Insert
        /// 执行插入SQL
        /// </summary> 
        /// <param name="_row">要插入的行对象</param>
        /// <param name="_asFieldList">字段列表(needChange)</param>
        /// <param name="_conn">数据库连接对象</param>
        /// <param name="_trans">数据库事务对象</param>
        /// <returns>SQLData结构</returns>
        private static SQLData Insert(DataRow _row, string _asFieldList, OracleConnection _conn, OracleTransaction _trans)
        {
            // Adds a null fifth argument and forwards to the five-argument Insert; the public
            // Insert overloads above reach it only through this method.
            return Insert(_row, _asFieldList, _conn, _trans, null);
        }
        #endregion
        #endregion
        #endregion
    }
}
