/*
 * Provides SQL Server data access built on ComEntityBase. Thin overloads forward plain queries,
 * single-row inserts and tree-row inserts to shared methods. Paging, batch insert and update
 * through table-valued parameters, sequence numbers, table-type registration and connection
 * administration are built here. Paged reads first pass through ProcessPaginationSQL, which splits
 * off setup and release SQL. They then run either SelectPage, which numbers rows and, when keys
 * are usable, joins a temp table of keys back to the query, or SelectPage_tempTable, which numbers
 * rows with an IDENTITY column in a temp table. InsertBatch and UpdateBatch send a DataTable as
 * one structured parameter whose type name equals the target table's full name, the naming
 * RegisterTableTypes produces. The paging, batch and sequence methods open a closed connection and
 * close it when done; an open connection or a transaction is left as found.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Text;
using System.Data;
using System.Collections;

namespace Microsoft.Common
{
    /// <summary>
    /// Every member is static. The Select and SelectTables overloads below call ComEntityBase
    /// explicitly, so they reach the base implementation instead of resolving back to an overload
    /// in this class.
    /// </summary>
    public class ComEntitySQL : ComEntityBase
    {
        #region 基础数据操作
        /// <summary>
        /// Connection-only form: parameters, transaction and fill table name are passed as null.
        /// The trailing true is passed unchanged by every overload in this group.
        /// </summary>
        public static SQLData Select(string _sqlStr, DbConnection _conn)
        {
            return ComEntityBase.Select(_sqlStr, null, _conn, null, null, true);
        }

        /// <summary>
        /// Same as the connection-only form, but names the DataTable that receives the rows.
        /// </summary>
        public static SQLData Select(string _sqlStr, DbConnection _conn, string _fillTableName)
        {
            return ComEntityBase.Select(_sqlStr, null, _conn, null, _fillTableName, true);
        }

        /// <summary>
        /// Transaction-only form: the connection argument is null, so the base call has only the
        /// transaction to work with.
        /// </summary>
        public static SQLData Select(string _sqlStr, DbTransaction _trans)
        {
            return ComEntityBase.Select(_sqlStr, null, null, _trans, null, true);
        }

        /// <summary>
        /// Transaction form that also names the filled DataTable.
        /// </summary>
        public static SQLData Select(string _sqlStr, DbTransaction _trans, string _fillTableName)
        {
            return ComEntityBase.Select(_sqlStr, null, null, _trans, _fillTableName, true);
        }

        /// <summary>
        /// Both connection and transaction are passed through as given, with no fill table name.
        /// </summary>
        public static SQLData Select(string _sqlStr, DbConnection _conn, DbTransaction _trans)
        {
            return ComEntityBase.Select(_sqlStr, null, _conn, _trans, null, true);
        }

        /// <summary>
        /// Full non-parameterised form: connection, transaction and fill table name all passed
        /// through.
        /// </summary>
        public static SQLData Select(string _sqlStr, DbConnection _conn, DbTransaction _trans, string _fillTableName)
        {
            return ComEntityBase.Select(_sqlStr, null, _conn, _trans, _fillTableName, true);
        }

        /// <summary>
        /// Multi-result form: the _tableNames string is handed to ComEntityBase.SelectTables
        /// unchanged, with no parameters.
        /// </summary>
        public static SQLData SelectTables(string _sqlStr, DbConnection _conn, string _tableNames)
        {
            return ComEntityBase.SelectTables(_sqlStr, null, _conn, _tableNames, true);
        }

        /// <summary>
        /// Parameterised connection form. UpdateBatch and InsertBatch resolve to this overload when
        /// they need rows back and have no transaction.
        /// </summary>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn)
        {
            return ComEntityBase.Select(_sqlStr, _parameters, _conn, null, null, true);
        }

        /// <summary>
        /// Parameterised connection form that names the filled DataTable.
        /// </summary>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, string _fillTableName)
        {
            return ComEntityBase.Select(_sqlStr, _parameters, _conn, null, _fillTableName, true);
        }

        /// <summary>
        /// Parameterised transaction form. UpdateBatch and InsertBatch resolve to this overload
        /// when they need rows back inside a transaction.
        /// </summary>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbTransaction _trans)
        {
            return ComEntityBase.Select(_sqlStr, _parameters, null, _trans, null, true);
        }

        /// <summary>
        /// Parameterised transaction form that names the filled DataTable.
        /// </summary>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbTransaction _trans, string _fillTableName)
        {
            return ComEntityBase.Select(_sqlStr, _parameters, null, _trans, _fillTableName, true);
        }

        /// <summary>
        /// Parameterised form with both connection and transaction passed through.
        /// </summary>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, DbTransaction _trans)
        {
            return ComEntityBase.Select(_sqlStr, _parameters, _conn, _trans, null, true);
        }

        /// <summary>
        /// Fullest Select form: parameters, connection, transaction and fill table name all passed
        /// through.
        /// </summary>
        public static SQLData Select(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, DbTransaction _trans, string _fillTableName)
        {
            return ComEntityBase.Select(_sqlStr, _parameters, _conn, _trans, _fillTableName, true);
        }

        /// <summary>
        /// Parameterised multi-result form; table names are passed unchanged to
        /// ComEntityBase.SelectTables.
        /// </summary>
        public static SQLData SelectTables(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, string _tableNames)
        {
            return ComEntityBase.SelectTables(_sqlStr, _parameters, _conn, _tableNames, true);
        }
        #endregion 基础数据操作

        #region 带分页技术的查询
        #region sqlServer专用、有主键分页查询

        /// <summary>
        /// 有主键SQL分页
        /// 根据查询SQL得到基础数据
        /// 案例：
        /// select  qiyeFullName, fenGongsiFullName ,renji, baoCunRi, shenBaoZhuangTai,banJieRi,banJieRen from grd_fen_shenbaojilu where jiGouDaiMa='140202' order by renji desc
        /// ............效率较差无法查询动态表vs数据视图
        /// WITH dtResult AS (SELECT TOP 10 ROW_NUMBER() over(order by renji desc) as RecNo, qiyeFullName, fenGongsiFullName, renji, baoCunRi, shenBaoZhuangTai, banJieRi, banJieRen FROM grd_fen_shenbaojilu where   jiGouDaiMa='140202')
        /// </summary>
        /// <param name="_sqlStr">SQL</param>
        /// <param name="_primaryKeys">主键字段,多个字段以“,”分隔</param>
        /// <param name="_startPageIndex">页码</param>
        /// <param name="_pageSize">每页多少</param>
        /// <param name="_isGetRows">是否获取总数</param>
        /// <param name="_conn">连接</param>
        /// <returns></returns>
        public static PaginationData SelectByPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, SqlConnection _conn)
        {
            // Keyed paging with default tags (" from ", " where ", " order by "), no fill table
            // name and no parameters.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, null, null, null, null);
        }

        public static PaginationData SelectByPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, SqlTransaction _trans)
        {
            // Transaction form: SelectPage later takes the connection from _trans.Connection, so
            // the null connection here is expected.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, null, null, null, null);
        }

        public static PaginationData SelectByPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, SqlConnection _conn, string _fromTag, string _whereTag, string _orderTag)
        {
            // Custom tags are found with a plain IndexOf in the converted SQL. They must match its
            // text exactly, surrounding spaces and letter case included.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, null, _fromTag, _whereTag, _orderTag);
        }

        public static PaginationData SelectByPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, SqlTransaction _trans, string _fromTag, string _whereTag, string _orderTag)
        {
            // Transaction form with custom from, where and order-by tags.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, null, _fromTag, _whereTag, _orderTag);
        }

        public static PaginationData SelectByPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, SqlConnection _conn)
        {
            // Names the DataTable the page is filled into; this name is also used for the
            // adapter's "Table" mapping.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, null, null, null, null);
        }

        public static PaginationData SelectByPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, SqlTransaction _trans)
        {
            // Transaction form with a named fill table.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, null, null, null, null);
        }

        public static PaginationData SelectByPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, SqlConnection _conn, string _fromTag, string _whereTag, string _orderTag)
        {
            // Connection form with a named fill table and custom tags.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, null, _fromTag, _whereTag, _orderTag);
        }

        public static PaginationData SelectByPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, SqlTransaction _trans, string _fromTag, string _whereTag, string _orderTag)
        {
            // Transaction form with a named fill table and custom tags.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, null, _fromTag, _whereTag, _orderTag);
        }
        #endregion sqlServer有主键专用分页

        #region sqlServer专用、无主键分页查询
        public static PaginationData SelectNoPK(string _sqlStr, int _startPageIndex, int _pageSize,
          bool _isGetRows, SqlConnection _conn)
        {
            // Unkeyed paging: rows are numbered by an IDENTITY column in a temp table, so no key
            // is needed and the query's own order is kept.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, null, null);
        }

        public static PaginationData SelectNoPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize,
           bool _isGetRows, SqlTransaction _trans)
        {
            // Transaction form of temp-table paging with no fill table name and the default from
            // tag.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, null, null);
        }

        public static PaginationData SelectNoPK(string _sqlStr, int _startPageIndex, int _pageSize,
          bool _isGetRows, SqlConnection _conn, string _fromTag)
        {
            // A custom from tag is lowercased and matched against the lowercased SQL, so its
            // letter case does not matter here.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, _fromTag, null);
        }

        public static PaginationData SelectNoPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize,
           bool _isGetRows, SqlTransaction _trans, string _fromTag)
        {
            // Transaction form with a custom from tag.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, _fromTag, null);
        }

        public static PaginationData SelectNoPK(string _sqlStr, int _startPageIndex, int _pageSize,
          bool _isGetRows, string _fillTableName, SqlConnection _conn)
        {
            // When the fill table name is null or blank, SelectPage_tempTable uses the first word
            // after " from " in the lowercased SQL.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, null, null);
        }

        public static PaginationData SelectNoPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize,
           bool _isGetRows, string _fillTableName, SqlTransaction _trans)
        {
            // Transaction form with a named fill table.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, null, null);
        }

        public static PaginationData SelectNoPK(string _sqlStr, int _startPageIndex, int _pageSize,
          bool _isGetRows, string _fillTableName, SqlConnection _conn, string _fromTag)
        {
            // Connection form with a named fill table and a custom from tag.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, _fromTag, null);
        }

        public static PaginationData SelectNoPK(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize,
           bool _isGetRows, string _fillTableName, SqlTransaction _trans, string _fromTag)
        {
            // Transaction form with a named fill table and a custom from tag.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, _fromTag, null);
        }
        #endregion sqlServer专用、无主键分页查询

        #region sqlserver专用 有主键 带参数分页查询
        public static PaginationData SelectByPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, SqlConnection _conn)
        {
            // Parameterised keyed paging. The list is copied for the row count and attached to the
            // page command as well.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, _parameters, null, null, null);
        }

        public static PaginationData SelectByPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, SqlTransaction _trans)
        {
            // Parameterised keyed paging inside a transaction.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, _parameters, null, null, null);
        }

        public static PaginationData SelectByPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, SqlConnection _conn, string _fromTag, string _whereTag, string _orderTag)
        {
            // Parameterised keyed paging with custom tags.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, _parameters, _fromTag, _whereTag, _orderTag);
        }

        public static PaginationData SelectByPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, SqlTransaction _trans, string _fromTag, string _whereTag, string _orderTag)
        {
            // Parameterised keyed paging inside a transaction with custom tags.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, _parameters, _fromTag, _whereTag, _orderTag);
        }

        public static PaginationData SelectByPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, SqlConnection _conn)
        {
            // Parameterised keyed paging with a named fill table.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, _parameters, null, null, null);
        }

        public static PaginationData SelectByPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, SqlTransaction _trans)
        {
            // Parameterised keyed paging with a named fill table inside a transaction.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, _parameters, null, null, null);
        }

        public static PaginationData SelectByPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, SqlConnection _conn, string _fromTag, string _whereTag, string _orderTag)
        {
            // Parameterised keyed paging with a named fill table and custom tags.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, _parameters, _fromTag, _whereTag, _orderTag);
        }

        public static PaginationData SelectByPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize, bool _isGetRows, string _fillTableName, SqlTransaction _trans, string _fromTag, string _whereTag, string _orderTag)
        {
            // Fullest keyed transaction form.
            return SelectPage(_sqlStr, _primaryKeys, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, _parameters, _fromTag, _whereTag, _orderTag);
        }
        #endregion sqlserver专用 有主键 带参数分页查询

        #region sqlServer专用 无主键 带参数分页查询
        public static PaginationData SelectNoPK(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize,
          bool _isGetRows, SqlConnection _conn)
        {
            // Parameterised unkeyed paging. The same list is given both to the row count and to
            // the page command.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, null, _parameters);
        }

        public static PaginationData SelectNoPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize,
           bool _isGetRows, SqlTransaction _trans)
        {
            // Parameterised unkeyed paging inside a transaction.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, null, _parameters);
        }

        public static PaginationData SelectNoPK(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize,
          bool _isGetRows, SqlConnection _conn, string _fromTag)
        {
            // Parameterised unkeyed paging with a custom from tag.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, _conn, null, _fromTag, _parameters);
        }

        public static PaginationData SelectNoPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize,
           bool _isGetRows, SqlTransaction _trans, string _fromTag)
        {
            // Parameterised unkeyed paging inside a transaction with a custom from tag.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, null, null, _trans, _fromTag, _parameters);
        }

        public static PaginationData SelectNoPK(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize,
          bool _isGetRows, string _fillTableName, SqlConnection _conn)
        {
            // Parameterised unkeyed paging with a named fill table.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, null, _parameters);
        }

        public static PaginationData SelectNoPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize,
           bool _isGetRows, string _fillTableName, SqlTransaction _trans)
        {
            // Parameterised unkeyed paging with a named fill table inside a transaction.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, null, _parameters);
        }

        public static PaginationData SelectNoPK(string _sqlStr, List<DbParameter> _parameters, int _startPageIndex, int _pageSize,
          bool _isGetRows, string _fillTableName, SqlConnection _conn, string _fromTag)
        {
            // Parameterised unkeyed paging with a named fill table and a custom from tag.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, _conn, null, _fromTag, _parameters);
        }

        public static PaginationData SelectNoPK(string _sqlStr, List<DbParameter> _parameters, string _primaryKeys, int _startPageIndex, int _pageSize,
           bool _isGetRows, string _fillTableName, SqlTransaction _trans, string _fromTag)
        {
            // Fullest unkeyed transaction form.
            return SelectPage_tempTable(_sqlStr, _startPageIndex, _pageSize, _isGetRows, _fillTableName, null, _trans, _fromTag, _parameters);
        }
        #endregion sqlServer专用 无主键 带参数分页查询
        #endregion 带分页技术的查询

        #region 插入数据
        public static SQLData Insert(DataRow _row, SqlConnection _conn)
        {
            // Forwards one row to the shared Insert with no alias list, no transaction and no
            // extra command.
            return Insert(_row, null, _conn, null, null);
        }

        public static SQLData InsertWithIdentity(DataRow _row, SqlConnection _conn)
        {
            // Passes "SELECT @@IDENTITY" as the trailing command argument, the same text the batch
            // identity variants append after their INSERT.
            return Insert(_row, null, _conn, null, "SELECT @@IDENTITY");
        }

        public static SQLData Insert(DataRow _row, string _asFieldsList, SqlConnection _conn)
        {
            // Alias-list form; the list is handed to the shared Insert unchanged.
            return Insert(_row, _asFieldsList, _conn, null, null);
        }

        public static SQLData InsertWithIdentity(DataRow _row, string _asFieldsList, SqlConnection _conn)
        {
            return Insert(_row, _asFieldsList, _conn, null, "SELECT @@IDENTITY");
        }

        public static SQLData Insert(DataRow _row, SqlTransaction _trans)
        {
            // Transaction form with a null connection and no extra command.
            return Insert(_row, null, null, _trans, null);
        }

        public static SQLData InsertWithIdentity(DataRow _row, SqlTransaction _trans)
        {
            // Transaction form that passes "SELECT @@IDENTITY" as the trailing command.
            return Insert(_row, null, null, _trans, "SELECT @@IDENTITY");
        }

        public static SQLData Insert(DataRow _row, string _asFieldsList, SqlTransaction _trans)
        {
            // Transaction form with an alias list.
            return Insert(_row, _asFieldsList, null, _trans, null);
        }

        public static SQLData InsertWithIdentity(DataRow _row, string _asFieldsList, SqlTransaction _trans)
        {
            // Transaction form with an alias list and the identity command.
            return Insert(_row, _asFieldsList, null, _trans, "SELECT @@IDENTITY");
        }

        /// <summary>
        /// 新增树行记录,并返回自己树行信息（主键值及显示值）
        /// 案例：
        /// TreeRowData tempData = ComEntitySQL.InsertTreeRowWithIdentity<Category>(dr,"category_id","cat_name","parent_id","seq",null,null,null,trans);
        /// </summary>
        /// <typeparam name="S">对象类型,如果ORM的数据集</typeparam>
        /// <param name="_row">数据行</param>
        /// <param name="_primaryCN">数据行主键列名</param>
        /// <param name="_textCN">显示值的列名</param>
        /// <param name="_parentCN">父键列名</param>
        /// <param name="_sortCN">排序列名</param>
        /// <param name="_tipCN">tip列名,可能为空</param>
        /// <param name="_typeCN">类型列名,可能为空</param>
        /// <param name="_refreshWhere">刷新的条件</param>
        /// <param name="_trans">trans对象</param>
        /// <returns>TreeData的数据类型</returns>
        public static TreeRowData InsertTreeRowWithIdentity<S>(DataRow _row, string _primaryCN, string _textCN, string _parentCN, string _sortCN, string _tipCN, string _typeCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Tree insert without the optional folder, check, icon and status columns; those five
            // arguments go to InsertTreeRow as null.
            return InsertTreeRow<S>(_row, null, _primaryCN, _textCN, _parentCN, _sortCN, _tipCN, _typeCN, null, null, null, null, null, _refreshWhere, _trans, "SELECT @@IDENTITY");
        }

        public static TreeRowData InsertTreeRowWithIdentity<S>(DataRow _row, string _asFieldList, string _primaryCN, string _textCN, string _parentCN, string _sortCN, string _tipCN, string _typeCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Same as the short tree form, with an alias list passed through.
            return InsertTreeRow<S>(_row, _asFieldList, _primaryCN, _textCN, _parentCN, _sortCN, _tipCN, _typeCN, null, null, null, null, null, _refreshWhere, _trans, "SELECT @@IDENTITY");
        }

        /// <summary>
        /// 新增树行记录,并返回自己树行信息（主键值及显示值）
        /// 案例：
        /// TreeRowData tempData = ComEntitySQL.InsertTreeRowWithIdentity<Category>(dr,"category_id","cat_name","parent_id","seq",null,null,"folder","Y","local_ico_expanded","local_ico_collapsed","on","seq	>=	300",trans);
        /// </summary>
        /// <typeparam name="S">对象类型,如果ORM的数据集</typeparam>
        /// <param name="_row">数据行</param>
        /// <param name="_primaryCN">数据行主键列名</param>
        /// <param name="_textCN">显示值的列名</param>
        /// <param name="_parentCN">父键列名</param>
        /// <param name="_sortCN">排序列名</param>
        /// <param name="_tipCN">tip列名,可能为空</param>
        /// <param name="_typeCN">类型列名,可能为空</param>
        /// <param name="_folderCN">是否树结点/列名，，是否有儿子,可能为空列名,可能为空</param>
        /// <param name="_checkCN">是check列名,可能为空</param>
        /// <param name="_iconExpandedCN">展开状态的icon列名，可能为空</param>
        /// <param name="_iconCollapsedCN">收缩状态的icon列名，可能为空</param>
        /// <param name="_statusCN">状态列名,可能为空</param>
        /// <param name="_refreshWhere">刷新的条件</param>
        /// <param name="_trans">trans对象</param>
        /// <returns>TreeData的数据类型</returns>
        public static TreeRowData InsertTreeRowWithIdentity<S>(DataRow _row, string _primaryCN, string _textCN, string _parentCN, string _sortCN, string _tipCN, string _typeCN, string _folderCN, string _checkCN, string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Tree insert passing every optional tree column name, any of which may be null, plus
            // the identity command.
            return InsertTreeRow<S>(_row, null, _primaryCN, _textCN, _parentCN, _sortCN, _tipCN, _typeCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _refreshWhere, _trans, "SELECT @@IDENTITY");
        }

        public static TreeRowData InsertTreeRowWithIdentity<S>(DataRow _row, string _asFieldList, string _primaryCN, string _textCN, string _parentCN, string _sortCN, string _tipCN, string _typeCN, string _folderCN, string _checkCN, string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Fullest tree insert form: alias list plus every optional tree column name.
            return InsertTreeRow<S>(_row, _asFieldList, _primaryCN, _textCN, _parentCN, _sortCN, _tipCN, _typeCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _refreshWhere, _trans, "SELECT @@IDENTITY");
        }

        /// <summary>
        /// 新增树行记录,并返回自己树行信息（主键值及显示值）
        /// 适用于无Int数据类型的父节点的树story
        /// 案例：
        /// TreeRowData tempData = ComEntitySQL.InsertTreeRowWithIdentityNoParent<Category>(dr,"category_id","cat_name","seq",null,null,"folder","Y","local_ico_expanded","local_ico_collapsed","on","seq	>=	300",trans);
        /// </summary>
        /// <typeparam name="S">对象类型,如果ORM的数据集</typeparam>
        /// <param name="_row">数据行</param>
        /// <param name="_primaryCN">数据行主键列名</param>
        /// <param name="_textCN">显示值的列名</param>
        /// <param name="_sortCN">排序列名</param>
        /// <param name="_tipCN">tip列名,可能为空</param>
        /// <param name="_typeCN">类型列名,可能为空</param>
        /// <param name="_refreshWhere">刷新的条件</param>
        /// <param name="_trans">trans对象</param>
        /// <returns>TreeData的数据类型</returns>
        public static TreeRowData InsertTreeRowWithIdentityNoParent<S>(DataRow _row, string _primaryCN, string _textCN, string _sortCN, string _tipCN, string _typeCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Parentless tree insert: InsertTreeRowNoParent takes no parent column, and the five
            // optional tree columns are null.
            return InsertTreeRowNoParent<S>(_row, null, _primaryCN, _textCN, _sortCN, _tipCN, _typeCN, null, null, null, null, null, _refreshWhere, _trans, "SELECT @@IDENTITY");
        }

        public static TreeRowData InsertTreeRowWithIdentityNoParent<S>(DataRow _row, string _asFieldList, string _primaryCN, string _textCN, string _sortCN, string _tipCN, string _typeCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Parentless tree insert with an alias list.
            return InsertTreeRowNoParent<S>(_row, _asFieldList, _primaryCN, _textCN, _sortCN, _tipCN, _typeCN, null, null, null, null, null, _refreshWhere, _trans, "SELECT @@IDENTITY");
        }

        /// <summary>
        /// 新增树行记录,并返回自己树行信息（主键值及显示值）
        /// 适用于无Int数据类型的父节点的树story
        /// 案例：
        /// TreeRowData tempData = ComEntitySQL.InsertTreeRowWithIdentityNoParent<Category>(dr,"category_id","cat_name","seq",null,null,"folder","Y","local_ico_expanded","local_ico_collapsed","on","seq	>=	300",trans);
        /// </summary>
        /// <typeparam name="S">对象类型,如果ORM的数据集</typeparam>
        /// <param name="_row">数据行</param>
        /// <param name="_primaryCN">数据行主键列名</param>
        /// <param name="_textCN">显示值的列名</param>
        /// <param name="_sortCN">排序列名</param>
        /// <param name="_tipCN">tip列名,可能为空</param>
        /// <param name="_typeCN">类型列名,可能为空</param>
        /// <param name="_folderCN">是否树结点/列名，，是否有儿子,可能为空列名,可能为空</param>
        /// <param name="_checkCN">是check列名,可能为空</param>
        /// <param name="_iconExpandedCN">展开状态的icon列名，可能为空</param>
        /// <param name="_iconCollapsedCN">收缩状态的icon列名，可能为空</param>
        /// <param name="_statusCN">状态列名,可能为空</param>
        /// <param name="_refreshWhere">刷新的条件</param>
        /// <param name="_trans">trans对象</param>
        /// <returns>TreeData的数据类型</returns>
        public static TreeRowData InsertTreeRowWithIdentityNoParent<S>(DataRow _row, string _primaryCN, string _textCN, string _sortCN, string _tipCN, string _typeCN, string _folderCN, string _checkCN, string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Parentless tree insert passing every optional tree column name.
            return InsertTreeRowNoParent<S>(_row, null, _primaryCN, _textCN, _sortCN, _tipCN, _typeCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _refreshWhere, _trans, "SELECT @@IDENTITY");
        }

        public static TreeRowData InsertTreeRowWithIdentityNoParent<S>(DataRow _row, string _asFieldList, string _primaryCN, string _textCN, string _sortCN, string _tipCN, string _typeCN, string _folderCN, string _checkCN, string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, string _refreshWhere, DbTransaction _trans) where S : class, new()
        {
            // Fullest parentless tree insert form.
            return InsertTreeRowNoParent<S>(_row, _asFieldList, _primaryCN, _textCN, _sortCN, _tipCN, _typeCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _refreshWhere, _trans, "SELECT @@IDENTITY");
        }

        /// <summary>
        /// 批量插入数据
        /// 案例:
        /// ComEntitySQL.InsertBatch(m_dtSrc, conn, false);
        /// 注:必须创建sql类型如下:
        /// IF EXISTS (SELECT * FROM sys.table_types WHERE name = 'TableType_source')  
        /// DROP TYPE [dbo].[TableType_source]  
        /// CREATE TYPE [dbo].[TableType_source] AS TABLE(
        /// 	[file_index] [int] NULL,
        /// 	[receipt_index] [int] NULL,
        /// 	[div_order] [int] NULL,
        /// 	[amount] [money] NULL,
        /// 	[line_text_1] [nvarchar](300) NULL,
        /// 	[line_text_2] [nvarchar](50) NULL,
        /// 	[line_text_3] [nvarchar](50) NULL,
        /// 	[line_text_4] [nvarchar](50) NULL,
        /// 	[line_text_5] [nvarchar](1000) NULL,
        /// 	[line_text_6] [nvarchar](50) NULL,
        /// 	[line_text_7] [nvarchar](50) NULL,
        /// 	[line_text_8] [nvarchar](50) NULL,
        /// 	[line_text_9] [nvarchar](50) NULL,
        /// 	[line_text_10] [nvarchar](50) NULL,
        /// 	[line_full_text] [nvarchar](300) NULL
        /// )
        /// </summary>
        /// <param name="_dt">数据集(列与数据表数据表结构一致)</param>
        /// <param name="_trans">DbTransaction类型</param>
        /// <param name="_isGetResult">是否执行后获取数据</param>
        /// <returns></returns>
        public static SQLData InsertBatch(DataTable _dt, SqlConnection _conn, bool _isGetResult)
        {
            // Connection form with no alias list and no trailing command. With _isGetResult true,
            // the result is the rows that were sent, echoed from the table parameter.
            return InsertBatch(_dt, null, _conn, null, null, _isGetResult);
        }

        public static SQLData InsertBatchWithIdentity(DataTable _dt, SqlConnection _conn, bool _isGetResult)
        {
            // The appended "SELECT @@IDENTITY" takes priority over the echo query in InsertBatch.
            // With _isGetResult true, the result comes from the identity query, not from the rows
            // sent.
            return InsertBatch(_dt, null, _conn, null, "SELECT @@IDENTITY", _isGetResult);
        }

        public static SQLData InsertBatch(DataTable _dt, string _asFieldsList, SqlConnection _conn, bool _isGetResult)
        {
            // Alias-list form; entries are parsed as "alias name" pairs inside InsertBatch.
            return InsertBatch(_dt, _asFieldsList, _conn, null, null, _isGetResult);
        }

        public static SQLData InsertBatchWithIdentity(DataTable _dt, string _asFieldsList, SqlConnection _conn, bool _isGetResult)
        {
            // Alias-list form with the identity command appended.
            return InsertBatch(_dt, _asFieldsList, _conn, null, "SELECT @@IDENTITY", _isGetResult);
        }

        public static SQLData InsertBatch(DataTable _dt, SqlTransaction _trans, bool _isGetResult)
        {
            // Transaction form; the table structure is then read through the transaction.
            return InsertBatch(_dt, null, null, _trans, null, _isGetResult);
        }

        public static SQLData InsertBatchWithIdentity(DataTable _dt, SqlTransaction _trans, bool _isGetResult)
        {
            // Transaction form with the identity command appended.
            return InsertBatch(_dt, null, null, _trans, "SELECT @@IDENTITY", _isGetResult);
        }

        public static SQLData InsertBatch(DataTable _dt, string _asFieldsList, SqlTransaction _trans, bool _isGetResult)
        {
            // Transaction form with an alias list.
            return InsertBatch(_dt, _asFieldsList, null, _trans, null, _isGetResult);
        }

        public static SQLData InsertBatchWithIdentity(DataTable _dt, string _asFieldsList, SqlTransaction _trans, bool _isGetResult)
        {
            // Transaction form with an alias list and the identity command.
            return InsertBatch(_dt, _asFieldsList, null, _trans, "SELECT @@IDENTITY", _isGetResult);
        }
        #endregion 插入数据

        #region 更新数据
        public static SQLData UpdateBatch(DataTable _dt, string _where, DbConnection _conn, bool _isGetResult)
        {
            // Connection form with no alias list. _where must be non-empty or UpdateBatch throws
            // before touching the database.
            return UpdateBatch(_dt, null, _where, _conn, null, _isGetResult);
        }

        public static SQLData UpdateBatch(DataTable _dt, string _asFieldList, string _where, DbConnection _conn, bool _isGetResult)
        {
            // Connection form with an alias list.
            return UpdateBatch(_dt, _asFieldList, _where, _conn, null, _isGetResult);
        }

        public static SQLData UpdateBatch(DataTable _dt, string _where, DbTransaction _trans, bool _isGetResult)
        {
            // Transaction form; the connection argument is null.
            return UpdateBatch(_dt, null, _where, null, _trans, _isGetResult);
        }

        public static SQLData UpdateBatch(DataTable _dt, string _asFieldList, string _where, DbTransaction _trans, bool _isGetResult)
        {
            // Transaction form with an alias list.
            return UpdateBatch(_dt, _asFieldList, _where, null, _trans, _isGetResult);
        }

        public static SQLData UpdateBatch(DataTable _dt, string _where, DbConnection _conn, DbTransaction _trans, bool _isGetResult)
        {
            // Form that passes both connection and transaction with no alias list.
            return UpdateBatch(_dt, null, _where, _conn, _trans, _isGetResult);
        }

        public static SQLData UpdateBatch(DataTable _dtSrc, string _asFieldList, string _where, DbConnection _conn, DbTransaction _trans, bool _isGetResult)
        {
            // The condition is the only link between the target table and the derived table tb, so
            // an empty one is rejected before any database work.
            if (string.IsNullOrEmpty(_where)) throw new Exception("where must be provide!");

            // Produces a comma-separated list whose entries are parsed below: the first
            // space-separated word is the alias, the last is the column looked up in the database
            // structure.
            string convertedColumnList = ConvertTableToAsList(_dtSrc, _asFieldList);
            string[] dataFields = convertedColumnList.Split(new char[] { ',' });

            // Structure is read through the transaction when one is given, otherwise through the
            // connection. Its TableName, for example "dbo.orders", becomes the UPDATE target and
            // the table-type name.
            DataTable dtDBSrc;
            if (_trans == null)
            {
                dtDBSrc = GetTableStruct(_dtSrc.TableName, _conn);
            }
            else
            {
                dtDBSrc = GetTableStruct(_dtSrc.TableName, _trans);
            }

            // Renames matching source columns to the database's spelling. DataColumnCollection
            // lookups fall back to case-insensitive matching, so "QTY" in the source becomes
            // "qty".
            foreach (DataColumn dc in dtDBSrc.Columns)
            {
                if (_dtSrc.Columns.Contains(dc.ColumnName))
                {
                    _dtSrc.Columns[dc.ColumnName].ColumnName = dc.ColumnName;
                }
            }

            // Cloning the database structure and importing each row by column name gives a table
            // with exactly the database's columns and types. Source columns the table lacks are
            // dropped, and columns the source lacks stay empty.
            DataTable dt = dtDBSrc.Clone();
            foreach (DataRow newRow in _dtSrc.Rows)
            {
                dt.ImportRow(newRow);
            }
            _dtSrc = dt;

            // Keeps the text after the first dot: "dbo.orders" gives "orders". With no dot,
            // IndexOf returns -1, so the whole name is kept.
            string tableName = dtDBSrc.TableName.Substring(dtDBSrc.TableName.IndexOf(".") + 1);

            StringBuilder updateString = new StringBuilder("");
            StringBuilder aliasString = new StringBuilder("");
            ArrayList unMappedColumns = new ArrayList();

            // Every entry goes into the derived table's column list. Only non-identity columns get
            // a SET assignment, so an identity key can still be used in the condition without
            // being written.
            for (int i = 0; i < dataFields.Length; i++)
            {
                string colName = dataFields[i].Trim();
                // "code order_code" gives alias "code" and lookup name "order_code"; a single word
                // "qty" serves as both.
                string[] fieldAs = colName.Split(new char[] { ' ' });
                string alias = fieldAs[0].Trim();
                string dataName = fieldAs[fieldAs.Length - 1];
                // The lookup name must be a column of the database table. Otherwise dc is null and
                // reading AutoIncrement throws before the try block.
                DataColumn dc = dtDBSrc.Columns[dataName];

                aliasString.Append(",[" + alias + "]");
                if (dc.AutoIncrement)
                {
                }
                else
                    updateString.Append("," + dtDBSrc.TableName + ".[" + alias + "]=" + "tb.[" + dataName + "]");
            }
            // Substring(1) removes the leading comma. If every listed column were an identity, the
            // SET text would be empty and Substring(1) would throw.
            string fieldupdateString = updateString.ToString().Substring(1);
            string fieldaliasString = aliasString.ToString().Substring(1);
            string selectFields = string.Format("SELECT {0} FROM @{1}", fieldaliasString, tableName);
            string sqlCommand = "Update {0} SET {1} FROM ({2}) tb WHERE {3}";
            // "db." in the condition stands for the target table. With dbo.orders and condition
            // "db.id=tb.id", the command is "Update dbo.orders SET dbo.orders.[qty]=tb.[qty] FROM
            // (SELECT [id],[qty] FROM @orders) tb WHERE dbo.orders.id=tb.id".
            sqlCommand = string.Format(sqlCommand, dtDBSrc.TableName, fieldupdateString, selectFields, _where.Replace("db.", dtDBSrc.TableName + "."));
            // The extra query returns the rows that were sent in the table parameter, not the rows
            // as stored after the update.
            if (_isGetResult) sqlCommand += ";select * from @" + tableName;

            List<DbParameter> parms = new List<DbParameter>();
            // Parameter name is the short table name, and TypeName is the full table name. A table
            // type with the same schema and name as the table must exist, as RegisterTableTypes
            // creates.
            SqlParameter parm = new SqlParameter("@" + tableName, _dtSrc);
            parm.SqlDbType = System.Data.SqlDbType.Structured;
            parm.TypeName = dtDBSrc.TableName;
            parms.Add(parm);

            SQLData returnData = new SQLData();
            // Stays true unless this method opened the connection itself, so a caller's open
            // connection is never closed here.
            bool notNeedCloseConn = true;
            try
            {
                if (_conn != null && _conn.State == System.Data.ConnectionState.Closed)
                {
                    _conn.Open();
                    notNeedCloseConn = false;
                }
                // Picks the Select overload when rows are wanted and Execute otherwise, using the
                // transaction form whenever _trans is set.
                if (_trans == null){
                    if(_isGetResult)
                    {
                        returnData = Select(sqlCommand, parms, _conn);
                    }else
                    {
                        returnData = Execute(sqlCommand, parms, _conn);
                    }
                }
                else{
                    if(_isGetResult)
                    {
                        returnData = Select(sqlCommand, parms, _trans);
                    }else
                    {
                        returnData = Execute(sqlCommand, parms, _trans);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the method name, the generated SQL and the original
                // message formatted through m_errMessage.
                throw new Exception(string.Format(m_errMessage, "UpdateBatch()", sqlCommand, ex.Message));
            }
            finally
            {
                // Closes only a connection this method opened.
                if (_conn != null && !notNeedCloseConn) _conn.Close();				//释放资源

                // Only the structure table is disposed; the cloned data table passed as the
                // parameter value is not.
                dtDBSrc.Dispose();
            }

            return returnData;
        }
        #endregion 更新数据

        #region 获取唯一序号
        public static long GetSequence(string _tbName, SqlConnection _conn)
        {
            // Requests one sequence number through a connection.
            return GetSequence(_tbName, 1, _conn, null);
        }

        public static long GetSequence(string _tbName, SqlTransaction _trans)
        {
            // Requests one sequence number through a transaction; the private overload takes the
            // connection from it.
            return GetSequence(_tbName, 1, null, _trans);
        }

        /// <summary>
        /// 获取可用的唯一序号
        /// </summary>
        /// <param name="_tbName">表名</param>
        /// <returns></returns>
        public static long GetSequence(string _tbName, int _count, SqlConnection _conn)
        {
            // _count is passed to the stored procedure as @count. The single long returned is
            // whatever that procedure yields.
            return GetSequence(_tbName, _count, _conn, null);
        }

        public static long GetSequence(string _tbName, int _count, SqlTransaction _trans)
        {
            // Transaction form of the counted request.
            return GetSequence(_tbName, _count, null, _trans);
        }
        #endregion 获取唯一序号

        #region 执行存储过程 调用电子表单系统视图生成中出问题
        static string m_killConnSQL = @"create proc customer_stopConnections   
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
        /// <summary>
        /// 关闭连接
        /// </summary>
        /// <param name="_serverName"></param>
        /// <param name="_loginName"></param>
        /// <param name="_password"></param>
        /// <param name="_databaseName"></param>
        public static void KillConnections(string _serverName, string _loginName, string _password, string _databaseName)
        {
            // Connects to master with SQL login credentials, so the session doing the killing is
            // not itself a connection to the target database.
            string connectionString = @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";
            connectionString = string.Format(connectionString, _serverName, "master", _loginName, _password);
            SqlConnection tempConn = new SqlConnection(connectionString);
            try
            {
                tempConn.Open();
                // Counts procedures named dbo.customer_stopConnections to decide whether the
                // procedure must be created first.
                string tempSQL = "SELECT count(*) FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[customer_stopConnections]') and OBJECTPROPERTY(id, N'IsProcedure') = 1";
                object rowCount = Select(tempSQL, tempConn,true).Value;
                // A null, DBNull or non-positive count means the procedure is absent, so it is
                // created once on this connection before use.
                if (rowCount == System.DBNull.Value || rowCount == null || int.Parse(rowCount.ToString()) <= 0)
                {
                    Execute(m_killConnSQL, tempConn);
                }
                // The database name is bound as a parameter to the procedure call; a null name is
                // sent as an empty string.
                tempSQL = "exec customer_stopConnections @dbname";
                List<DbParameter> parms = new List<DbParameter>();
                parms.Add(new SqlParameter("@dbname", _databaseName ?? ""));
                Execute(tempSQL, parms, tempConn);
            }
            catch (Exception ex)
            {
                // Errors are rethrown after the finally block has closed the connection.
                throw ex;
            }
            finally
            {
                // Closes the temporary master connection only if Open succeeded.
                if (tempConn.State == ConnectionState.Open)
                {
                    tempConn.Close();
                }
            }
        }

        static string m_connectionedProcessSQL = "select  COUNT(*) from  master..sysprocesses where spid>50 and db_name(dbid)=@dbname";
        public static int GetCountForConnectioned(string _serverName, string _loginName, string _password, string _databaseName)
        {
            // Same master connection string as KillConnections, built from the server name and SQL
            // login.
            string connectionString = @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";
            connectionString = string.Format(connectionString, _serverName, "master", _loginName, _password);
            SqlConnection tempConn = new SqlConnection(connectionString);
            int result;
            try
            {
                tempConn.Open();
                string tempSQL = m_connectionedProcessSQL;
                List<DbParameter> parms = new List<DbParameter>();
                parms.Add(new SqlParameter("@dbname", _databaseName ?? ""));
                // The first value of the count query is parsed as an int; this throws if the query
                // returns no value.
                result = int.Parse(Select(tempSQL, parms, tempConn).Value.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (tempConn.State == ConnectionState.Open)
                {
                    tempConn.Close();
                }
            }
            // Returned only when the count was read; any failure has already been rethrown.
            return result;
        }
        #endregion 执行存储过程

        #region 数据库连接

        #region 连接测试方法

        /// <summary>
        /// 连接测试
        /// </summary>
        /// <param name="_str">数据库连接点字符串</param>
        /// <param></param>
        public static string TestConnection(string _str)
        {
            // Delegates to the shared connection test with the provider name "sqlServer".
            return ComEntityBase.TestConnection(_str, "sqlServer");
        }
        #endregion

        public static bool IsExistTable(string _tableName, SqlConnection _conn)
        {
           // TABLE_NAME is matched without a schema, so a table of that name in any schema counts
           // as existing.
           string tempSQL = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @tableName";
            List<DbParameter> parms = new List<DbParameter>();
            parms.Add(new SqlParameter("@tableName", _tableName ?? ""));
            // Uses the parameterised connection overload. A null or empty first value means no
            // matching table.
            object temp = Select(tempSQL, parms, _conn).Value;
            if (temp == null || temp.ToString() == "") return false;
            return true;
        }

        /// <summary>
        /// 注册表类型
        /// 默认类型名=表名
        /// </summary>
        /// <param name="_trans"></param>
        public static void RegisterTableTypes(SqlTransaction _trans)
        {
            // Recreates every table type to mirror the current tables: all existing table types in
            // every schema are dropped first, then one type per table is created in the caller's
            // transaction.
            try
            {
                // tableName is "schema.table", used both to read columns and as the new type's
                // name; schema and tableShortName are read alongside it.
                string tempSQL = "select [TABLE_SCHEMA]+'.' + [TABLE_Name] as tableName,[TABLE_SCHEMA] as [schema], [TABLE_Name] as tableShortName from information_schema.tables order by TABLE_SCHEMA, TABLE_NAME";
                DataTable dt = Select(tempSQL, _trans).Table;
                // Column name, type name, byte length, precision and scale for one table, looked
                // up by the "schema.table" name through object_id.
                string strSQL1 = @"select a.name, b.name as type, a.length, a.prec, a.scale from syscolumns a
left join systypes b on a.xusertype=b.xusertype 
where id=object_id('{0}')";
                // Only arguments {2} and {3} are used, so the type is named by the full
                // "schema.table" name and body is the column list.
                string strSQL2 = "CREATE TYPE {2} AS TABLE({3})";
                string strSQL3 = "SELECT b.name as schemaName,a.name FROM sys.table_types a left join sys.schemas b on a.schema_id=b.schema_id";
                DataTable dt3 = Select(strSQL3, _trans).Table;
                string tempSQL2;
                // Drops each existing table type by schema and name before any new type is
                // created, so a type already named like a table does not block the CREATE below.
                foreach (DataRow dr3 in dt3.Rows)
                {
                    tempSQL2 = string.Format("DROP TYPE {0}.{1}", dr3["schemaName"].ToString(), dr3["name"].ToString());
                    Execute(tempSQL2, _trans);
                }
                foreach (DataRow dr1 in dt.Rows)
                {
                    //获取表结构
                    tempSQL = string.Format(strSQL1, dr1["tableName"].ToString());
                    DataTable dtColumn = Select(tempSQL, _trans).Table;
                    StringBuilder sbColumn = new StringBuilder();
                    foreach (DataRow dr2 in dtColumn.Rows)
                    {
                        string name = dr2["name"].ToString();
                        string type = dr2["type"].ToString();
                        // A length is written only for types whose name contains "char" or
                        // "binary"; numbers, dates and other types get none.
                        string length = type.IndexOf("char") < 0 && type.IndexOf("binary") < 0 ? "" : dr2["length"].ToString();
                        string prec = dr2["prec"].ToString();
                        string scale = dr2["scale"].ToString();
                        // For types starting with "n", the byte length is halved into characters:
                        // nvarchar with length 100 becomes 50. An empty length or -1 is left as it
                        // is.
                        if (type.Substring(0, 1) == "n" && length != "-1" && length != "")
                        {
                            length = Convert.ToString(int.Parse(length) / 2);
                        }
                        // A length of -1 becomes "max", so nvarchar(-1) is written as nvarchar
                        // (max).
                        if (length == "-1") length = "max";
                        if (length != "")
                            length = "(" + length + ")";
                        // decimal and numeric take precision and scale instead of a length: amount
                        // with precision 18 and scale 2 gives "[amount] decimal  (18,2)".
                        switch (type)
                        {
                            case "decimal":
                            case "numeric":
                                sbColumn.AppendFormat(",[{0}] {1} {2} ({3},{4})\r\n", name, type, length, prec, scale);
                                break;
                            default:
                                sbColumn.AppendFormat(",[{0}] {1} {2}\r\n", name, type, length);
                                break;
                        }
                    }
                    // Drops the leading comma. A table with no columns would leave an empty string
                    // and make Substring(1) throw.
                    string sbColumnString = sbColumn.ToString().Substring(1);
                    string type_name = dr1["tableShortName"].ToString();
                    string type_schema_name = dr1["schema"].ToString();
                    string tableName = dr1["tableName"].ToString();
                    // For dbo.orders this runs "CREATE TYPE dbo.orders AS TABLE([id] int , [name]
                    // nvarchar (50)\r\n)", the type name InsertBatch and UpdateBatch expect.
                    tempSQL = string.Format(strSQL2, type_name, type_schema_name, tableName, sbColumnString);
                    Execute(tempSQL, _trans);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown; rolling back the caller's transaction is left to the
                // caller.
                throw ex;
            }
        }

        public static DataTable GetTables(SqlConnection _conn)
        {
            bool notNeedCloseConn = true;
            // Opens a closed connection and records that this method must close it again.
            if (_conn.State == ConnectionState.Closed)
            {
                _conn.Open();
                notNeedCloseConn = false;
            }
            try
            {
                // Returns Schema and TableName, where TableName is "schema.table", ordered by
                // schema then name.
                string tempSQL = @"select [TABLE_SCHEMA] as [Schema], [TABLE_SCHEMA]+'.' + [TABLE_Name] as TableName
from information_schema.tables order by TABLE_SCHEMA, TABLE_NAME";
                DataTable dt = Select(tempSQL, _conn).Table;
                return dt;
            }
            finally
            {
                // Closes only when this method opened the connection, even if the query throws.
                if (!notNeedCloseConn)
                {
                    _conn.Close();
                }
            }
        }
        #endregion

        #region 特殊数据格式的转换
        /// <summary>
        /// 创建TVP的参数类型
        /// </summary>
        /// <param name="_dt">数据</param>
        /// <param name="_tableTypeName">类型</param>
        /// <param name="_paraList">已存在参数</param>
        /// <returns>返回组合类型集合</returns>
        public static List<DbParameter> CreateTableParameters(DataTable _dt, string _tableTypeName, List<DbParameter> _paraList = null)
        {
            // The parameter is always named @tb, so the SQL must use @tb. Adding a second one to
            // the same list gives two parameters with the same name.
            SqlParameter paramItems = new SqlParameter("@tb", _dt);
            paramItems.SqlDbType = System.Data.SqlDbType.Structured;
            paramItems.TypeName = _tableTypeName;
            // A null list is replaced by a new one, so the return value is always a list that
            // contains the new parameter.
            if (_paraList == null)
            {
                _paraList = new List<DbParameter>();
            }
            _paraList.Add(paramItems);
            return _paraList;
        }

        /// <summary>
        /// 创建TVP的参数
        /// </summary>
        /// <param name="_dt">数据</param>
        /// <param name="_tableTypeName">类型</param>
        /// <returns></returns>
        public static DbParameter CreateTableParameter(DataTable _dt, string _tableTypeName)
        {
            // Single-parameter form with the same fixed name @tb and structured type.
            SqlParameter paramItem = new SqlParameter("@tb", _dt);
            paramItem.SqlDbType = System.Data.SqlDbType.Structured;
            paramItem.TypeName = _tableTypeName;
            return paramItem;
        }
        #endregion 特殊数据格式的转换

        #region 内部方法

        /// <summary>
        /// 带分页技术的语句查询,适用于有主键表
        /// 没有Distinct
        /// 当原Sql查询语句带有子查询等内容，ConvertSQL,为了使用行号分页需对Sql进行改造
        /// </summary>
        /// <param name="_sqlStr">SQL语句</param>
        /// <param name="_primaryKeys">主键字段,多个字段以“,”分隔</param>
        /// <param name="_startPageIndex">初始分页号</param>
        /// <param name="_pageSize">每页记录数</param>
        /// <param name="_isGetRows">是否求总数</param>
        /// <param name="_fillTableName">填充的表名</param>
        /// <param name="_conn">数据连接对象</param>
        /// <param name="_trans">事务对象</param>
        /// <param name="_parameters">参数</param>
        /// <returns>带分页技术的数据对象</returns>
        private static PaginationData SelectPage(string _sqlStr, string _primaryKeys, int _startPageIndex, int _pageSize,
            bool _isGetRows, string _fillTableName, SqlConnection _conn, SqlTransaction _trans, List<DbParameter> _parameters,
            string _fromTag, string _whereTag, string _orderTag)
        {
            // The connection is opened here, before ProcessPaginationSQL, because that may execute
            // setup SQL right away.
            bool notNeedCloseConn = true;
            if (_conn != null && _conn.State == System.Data.ConnectionState.Closed)
            {
                _conn.Open();
                notNeedCloseConn = false;
            }

            try
            {
                // Element 0 is the paging query without its setup and release parts; element 1 is
                // the release SQL, or null.
                string[] _resultSqls = ProcessPaginationSQL(_sqlStr, _conn, _trans);

                _sqlStr = _resultSqls[0];
                string releaseSql = _resultSqls[1];

                // A page index of 0 is treated as page 1; negative values are not adjusted.
                if (_startPageIndex == 0) _startPageIndex = 1;

                // All later positions refer to the converted text, so custom tags must match
                // ConvertSQL's output.
                string tempSQL = ConvertSQL(_sqlStr);
                if (string.IsNullOrEmpty(_fromTag))
                {
                    _fromTag = " from ";
                }
                if (string.IsNullOrEmpty(_whereTag))
                {
                    _whereTag = " where ";
                }
                if (string.IsNullOrEmpty(_orderTag))
                {
                    _orderTag = " order by ";
                }

                // where and order-by are searched only after the from tag, so a "where" inside the
                // select list is ignored. A missing from tag gives -1, and the later IndexOf calls
                // throw.
                int fromPos = tempSQL.IndexOf(_fromTag);
                int wherePos = tempSQL.IndexOf(_whereTag, fromPos);
                int orderPos = tempSQL.IndexOf(_orderTag, fromPos);
                // Skips the 6 characters of "select" and takes the field list up to the from tag:
                // "select a, b from t" gives " a, b ".
                string selectFields = tempSQL.Substring(6, fromPos - 6);
                string fromString;
                // fromString is the query up to where, else up to order by, else the whole query.
                // SelectPage later reuses it for the joined final select.
                if (wherePos >= 0)
                    fromString = tempSQL.Substring(0, wherePos);
                else if (orderPos >= 0)
                    fromString = tempSQL.Substring(0, orderPos);
                else
                    fromString = tempSQL;

                //重新分析tempSQL
                bool isGroup = tempSQL.IndexOf("group by", fromPos) < 0 ? false : true;
                // Group by or union anywhere after the from tag switches to the row-number-only
                // branch, since keys cannot be joined back. Both are detected as lowercase text.
                bool isUnion = tempSQL.IndexOf("union", fromPos) < 0 ? false : true;
                bool isNest = false;
                string primaryTable = null;
                if (!isGroup && !isUnion)
                {
                    // Splits the text after the from tag on single spaces to find the table that
                    // owns the key columns.
                    string tempString = fromString.Substring(fromPos + _fromTag.Length).Trim();
                    string[] tableParts = tempString.Split(' ');
                    // "orders" gives "orders"; "orders o" gives "o". "orders o left join x" gives
                    // alias "o", while "orders left join x" gives "orders". A leading "(" marks a
                    // derived table instead.
                    if (tableParts[0].Substring(0, 1) != "(")
                    {
                        if (tableParts.Length == 1)
                            primaryTable = tableParts[0];
                        else if (tableParts.Length == 2)
                            primaryTable = tableParts[1];
                        else if (tableParts[1] != "left" && tableParts[1] != "inner" && tableParts[1] != "right" && tableParts[1] != "where" && tableParts[1] != "order" && tableParts[1] != "group")
                            primaryTable = tableParts[1];
                        else
                            primaryTable = tableParts[0];
                    }
                    else
                    {
                        // A subquery in the from clause has no table name to qualify keys with, so
                        // the nested branch numbers rows directly.
                        isNest = true;
                    }
                }

                // Skips 10 characters after the order-by tag, the length of the default " order by
                // ". Without an order clause, the key list is used as the ordering.
                string orderBy = orderPos >= 0 ? tempSQL.Substring(orderPos + 10) : _primaryKeys;

                PaginationData returnData = SelectPage(tempSQL, fromString, primaryTable, _primaryKeys, selectFields, orderBy, _startPageIndex, _pageSize,
                    _isGetRows, _fillTableName, _conn, _trans, _parameters, _fromTag, isNest, isGroup, isUnion);

                // Release SQL runs only after the page has been read, so objects prepared by the
                // setup part exist while the page query runs.
                if (!string.IsNullOrEmpty(releaseSql)) Execute(releaseSql, _conn, _trans);
                return returnData;
            }
            finally
            {
                // Closes only a connection opened at the start of this method.
                if (_conn != null && !notNeedCloseConn) _conn.Close();
            }
        }

        /// <summary>
        /// 带分页技术的语句查询,适用于有主键表
        /// 有Distinct
        /// 当原Sql查询语句带有子查询等内容，ConvertSQL,为了使用行号分页需对Sql进行改造
        /// </summary>
        /// <param name="_srcSQL">原sql</param>
        /// <param name="_sumSQL">统计总数sql</param>
        /// <param name="_primaryTable">主查询表名</param>
        /// <param name="_primaryKeys">主键字段,多个字段以“,”分隔</param>
        /// <param name="_fields">查询数据字段</param>
        /// <param name="_orderBy">排序</param>
        /// <param name="_startPageIndex">分页页面序号</param>
        /// <param name="_pageSize">分页尺寸</param>
        /// <param name="_isGetRows">是否获取总数</param>
        /// <param name="_fillTableName">填充表名,自动生成表（自己管理表）/填充自己的表（其它表）</param>
        /// <param name="_conn">SqlConnection</param>
        /// <param name="_trans">SqlTransaction</param>
        /// <param name="_parameters">List表参数</param>
        /// <param name="_fromTag">From位置</param>
        /// <param name="_isNest">是否内查询</param>
        /// <param name="_isGroup">是否分组</param>
        /// <param name="_isUnion">是否合并</param>
        /// <returns>分页数据对象</returns>
        private static PaginationData SelectPage(string _srcSQL, string _sumSQL, string _primaryTable, string _primaryKeys, string _fields, string _orderBy, int _startPageIndex, int _pageSize,
            bool _isGetRows, string _fillTableName, SqlConnection _conn, SqlTransaction _trans, List<DbParameter> _parameters, string _fromTag,
            bool _isNest, bool _isGroup, bool _isUnion)
        {
            // -999 is the RecNum returned when no total was requested.
            int recNum = -999;
            List<DbParameter> parms;
            if (_isGetRows)
            {
                // The row count runs with a copy, so the original parameters can still be attached
                // to the page command below.
                parms = CopyParameters(_parameters);
                recNum = GetRecNum(_srcSQL, parms, _conn, _trans, _fromTag);
            }

            string releaseSql;
            // Page 3 with size 20 gives startRow 41 and endRow 60; TOP endRow limits numbering to
            // the first 60 rows.
            int startRow = ((_startPageIndex - 1) * _pageSize) + 1;
            int endRow = _startPageIndex * _pageSize;
            int fromPos = _srcSQL.IndexOf(_fromTag);

            // A null or empty key string yields no keys, which sends the query down the
            // row-number-only branch.
            string[] primaryKeyFields = string.IsNullOrEmpty(_primaryKeys) ? new string[0] : _primaryKeys.Split(new char[]{','});

            // Grouped, nested, union and unkeyed queries are paged by numbering the full rows and
            // keeping a RecNo range.
            if (_isGroup || _isNest || _isUnion || string.IsNullOrEmpty(_primaryKeys))
            {
                // The field list becomes " TOP 60 ROW_NUMBER() over(order by renji desc) as RecNo,
                // a, b ", so RecNo follows the requested order.
                string positionClause = string.Format(@" TOP {0} ROW_NUMBER() over(order by {2}) as RecNo, {1} ", endRow, _fields, _orderBy);
                string tempSQL;
                if (!_isUnion)
                {
                    // Only the text before the from tag is rewritten, so the same field text
                    // appearing later in the query is left alone.
                    tempSQL = _srcSQL.Substring(0, fromPos).Replace(_fields, positionClause) + _srcSQL.Substring(fromPos);
                }
                else
                {
                    // For a union, every occurrence of the field text is replaced, so each branch
                    // of the union gets the same numbering clause.
                    tempSQL = _srcSQL.Replace(_fields, positionClause);
                }
                // The numbered query is wrapped as dtResult_temp, and rows with RecNo 41 to 60 are
                // selected for page 3 with size 20.
                releaseSql = string.Format("WITH dtResult_temp AS({0})", tempSQL) + "\r\n" + string.Format(" SELECT * from dtResult_temp WHERE RecNo>={0} and RecNo<={1} ", startRow, endRow);
            }
            else
            {
                // A GUID without dashes makes a local temp table name unique to this call, such as
                // "#T" followed by 32 hex digits.
                string _tableName = "#T" + Guid.NewGuid().ToString().Replace("-", "");
                string whereClause = "";
                string orderByFields=null;
                foreach(string tempField in primaryKeyFields)
                {
                    // A table prefix is removed from each key: "o.id" becomes "id". The temp table
                    // holds unprefixed key columns.
                    string fieldKey = tempField.Trim();
                    if (tempField.IndexOf(".") > 0) fieldKey = tempField.Substring(tempField.IndexOf(".") + 1);
                    // Builds the join "o.id=#T….id" per key, joined with " and ", so compound keys
                    // need every column to match.
                    whereClause = whereClause + " and " + _primaryTable + "." + fieldKey + "=" + _tableName + "." + fieldKey;

                    if(orderByFields==null) orderByFields = _primaryTable + "." + fieldKey;
                }
                // Substring(5) removes the leading " and ".
                whereClause = whereClause.Substring(5);
                // "select a from t" becomes "SELECT TOP 20 a from t". The join to the page's keys
                // yields at most one page of rows.
                _sumSQL = "SELECT TOP " + _pageSize + _sumSQL.Substring(6);

                // Only the key columns are numbered in this branch, so the temp table stores keys
                // and RecNo, not the full rows.
                string positionClause = string.Format(@" TOP {0} ROW_NUMBER() over(order by {2}) as RecNo, {1} ", endRow, _primaryKeys, _orderBy);
                string srcSQL = _srcSQL.Substring(0, fromPos).Replace(_fields, positionClause) + _srcSQL.Substring(fromPos);
                // Copies the keys of rows in the page range into the temp table with SELECT INTO.
                string tempSQL = string.Format(@"WITH dtResult_temp AS({0}) 
select * into {1} from dtResult_temp where dtResult_temp.RecNo>={2} and dtResult_temp.RecNo<={3}", srcSQL, _tableName, startRow, endRow);
                // The final select right-joins the source to the page's keys, orders it with key
                // columns qualified by the table alias, and drops the temp table in the same
                // batch.
                releaseSql = tempSQL + string.Format(@"
{0} 
right join {1} on {2} order by {3}
 drop table {1}", _sumSQL, _tableName, whereClause, ConvertOrderBy(_primaryTable, _primaryKeys, _orderBy));
            }

            PaginationData result = new PaginationData();
            bool notNeedCloseConn = true;
            // Inside a transaction, the command must use the transaction's own connection; only a
            // closed connection given without a transaction is opened here.
            if (_trans != null)
            {
                _conn = _trans.Connection;
            }
            else if (_conn.State == ConnectionState.Closed)
            {
                _conn.Open();
                notNeedCloseConn = false;
            }
            SqlDataAdapter da = new SqlDataAdapter(releaseSql, _conn);
            // Maps the adapter's default result name "Table" to the requested fill table name.
            da.TableMappings.Add("Table", _fillTableName);
            // AddWithKey also loads primary-key and constraint information into the filled table's
            // schema.
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            // Allows the page command up to 600 seconds.
            da.SelectCommand.CommandTimeout = 600;
            if (_trans != null)
            {
                da.SelectCommand.Transaction = _trans;
            }
            // Binds the caller's parameters to the page command, which repeats the placeholders
            // used in the counted query.
            CopyParameters(da.SelectCommand, _parameters, true);

            try
            {
                result.Table = new DataTable(_fillTableName);
                result.PageIndex = _startPageIndex;
                result.PageSize = _pageSize;
                // RecNum is the counted total, or -999 when no total was requested.
                result.RecNum = recNum;
                da.Fill(result.Table);

                DataTable tempTable = result.Table;
                foreach (string tempField in primaryKeyFields)
                {
                    // A second result column with the same name is filled as name plus "1". Such
                    // copies of key columns, for example "id1", are removed from the page.
                    if (tempTable.Columns.Contains(tempField + "1"))
                    {
                        tempTable.Columns.Remove(tempField + "1");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the generated paging SQL, which shows the rewrite that
                // actually ran.
                throw new Exception(string.Format(m_errMessage, "SelectPage()", releaseSql, ex.Message));
            }
            finally
            {
                // Closes only when this method opened the connection.
                if (!notNeedCloseConn) _conn.Close();
            }

            return result;
        }

        /// <summary>
        /// 带分页技术的语句查询,适用于无主键
        /// 当原Sql查询语句带有子查询等内容，ConvertSQL,为了使用行号分页需对Sql进行改造
        /// Distinct条件支持不好
        /// </summary>
        /// <param name="_sqlStr">SQL语句</param>
        /// <param name="_startPageIndex">初始分页号</param>
        /// <param name="_pageSize">每页记录数</param>
        /// <param name="_isGetRows">是否求总数</param>
        /// <param name="_fillTableName">填充的表名</param>
        /// <param name="_conn">SqlConnection</param>
        /// <param name="_trans">SqlTransaction</param>
        /// <param name="_fromTag">From位置</param>
        /// <param name="_parameters">List参数集合</param>
        /// <returns>带分页技术的数据对象</returns>
        private static PaginationData SelectPage_tempTable(string _sqlStr, int _startPageIndex, int _pageSize,
            bool _isGetRows, string _fillTableName, SqlConnection _conn, SqlTransaction _trans, string _fromTag, List<DbParameter> _parameters)
        {
            // Any setup part runs now, through the connection or transaction as given.
            string[] _resultSqls = ProcessPaginationSQL(_sqlStr, _conn, _trans);

            _sqlStr = _resultSqls[0];
            string releaseSql = _resultSqls[1];

            // A page index of 0 is treated as page 1, as in SelectPage.
            if (_startPageIndex == 0) _startPageIndex = 1;
            // Line breaks become spaces, so a from tag split across lines in the source still
            // matches " from ".
            _sqlStr = _sqlStr.Replace("\r\n", " ");
            if (string.IsNullOrEmpty(_fromTag)) { _fromTag = " from "; }
            else{_fromTag=_fromTag.ToLower();}

            int recNum = -999;
            if (_isGetRows)
            {
                // The total is counted before the page query, using the original parameter list.
                recNum = GetRecNum(_sqlStr, _parameters, _conn, _trans, _fromTag);
            }

            ArrayList sqlList = new ArrayList();
            string sqlCommand = _sqlStr.Trim();
            // Bracketed global-GUID name such as "[#F…]" gives each call its own local temp table.
            string _tableName = "[#F" + Guid.NewGuid().ToString().Replace("-", "") + "]";
            // Page 3 with size 20 gives endRow 60: the first 60 rows are copied and the last 20
            // are returned.
            int endRow = _startPageIndex * _pageSize;
            string identifySql = "IDENTITY(int, 1,1) AS tempID";
            // The field list lies between "select" (6 characters) and the lowercased from tag;
            // this assumes the query starts with select.
            string selectFields = sqlCommand.Substring(6, sqlCommand.ToLower().IndexOf(_fromTag) - 6).Trim();

            int top = -100;
            // A leading "top N" in the field list is read and removed, because the generated
            // SELECT adds its own TOP.
            if (selectFields.Length > 3 && selectFields.Substring(0, 4).ToLower() == "top ")
            {
                selectFields = selectFields.Substring(4).Trim();
                // The number is the text up to the next space: "top 50 a, b" gives 50 and leaves
                // "a, b".
                top = System.Convert.ToInt32(selectFields.Substring(0, selectFields.IndexOf(" ")));

                // Pages past the query's own TOP are cut short: with TOP 50, page 3 of size 20
                // copies rows up to 50 and returns rows 41 to 50.
                if(endRow>top)
                {
                    endRow =top;
                }

                selectFields = selectFields.Substring(selectFields.IndexOf(" ")).Trim();
            }
            // Everything from the from tag onward, including where and order by, is kept as is, so
            // IDENTITY values follow the query's order.
            string fromSql = sqlCommand.Substring(sqlCommand.ToLower().IndexOf(_fromTag));
            // Builds "SELECT TOP 60 IDENTITY(int, 1,1) AS tempID, a, b INTO [#F…] from t …", which
            // numbers the rows as they are inserted.
            sqlList.Add(string.Format(@"SELECT TOP {0} {1},{2} INTO {3} {4}", endRow.ToString(), identifySql, selectFields, _tableName, fromSql));

            // tempID starts at 1, so "tempID > 40" keeps rows 41 onward for page 3 with size 20.
            string whereSql = " tempID > " + ((_startPageIndex - 1) * _pageSize);
            sqlList.Add(string.Format("SELECT * FROM {0} WHERE {1}", _tableName, whereSql));

            string pageSql = "";
            // Joins the two statements with semicolons into one batch; the adapter fills from the
            // second statement's result.
            for (int i = 0; i < sqlList.Count; i++)
            {
                pageSql += sqlList[i] + ";";
            }

            // A missing fill name is taken from the first word after " from ", lowercased: "select
            // * from Orders o" gives "orders".
            if (_fillTableName == null || _fillTableName.Trim() == "")
            {
                string tableDef = _sqlStr.ToLower().Substring(_sqlStr.ToLower().IndexOf(" from ") + 6).Trim();
                _fillTableName = tableDef.Split(' ')[0];
            }

            bool notNeedCloseConn = true;
            // Inside a transaction, the transaction's connection is used; otherwise a closed
            // connection is opened here.
            if (_trans != null)
            {
                _conn = _trans.Connection;
            }
            else if (_conn.State == ConnectionState.Closed)
            {
                _conn.Open();
                notNeedCloseConn = false;
            }

            SqlDataAdapter da = new SqlDataAdapter(pageSql, _conn);
            da.TableMappings.Add("Table", _fillTableName);
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            da.SelectCommand.CommandTimeout = 600;
            if (_trans != null)
            {
                da.SelectCommand.Transaction = _trans;
            }
            CopyParameters(da.SelectCommand, _parameters, true);

            PaginationData returnValue = new PaginationData();

            try
            {
                // The temporary table is disposed after the fill, so the result holds a copy of
                // it.
                using (DataTable dt = new DataTable(_fillTableName))
                {
                    da.Fill(dt);
                    // The first column is tempID, because the generated SELECT lists it first; it
                    // is removed before the page is returned.
                    dt.Columns.RemoveAt(0);

                    returnValue.Table = dt.Copy();
                    returnValue.PageIndex = _startPageIndex;
                    returnValue.PageSize = _pageSize;

                    // With a query-level TOP smaller than the counted total, RecNum reports the
                    // TOP value. For TOP 50 over 200 rows, RecNum is 50.
                    if (top != -100 && recNum > top)
                    {
                        returnValue.RecNum = top;
                    }
                    else
                    {
                        returnValue.RecNum = recNum;
                    }
                }

                // Release SQL runs after a successful fill; a failing fill skips it.
                if (!string.IsNullOrEmpty(releaseSql)) Execute(releaseSql, _conn, _trans);
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the generated batch text.
                throw new Exception(string.Format(m_errMessage, "SelectPage_tempTable()", pageSql, ex.Message));
            }
            finally
            {
                // Closes only a connection this method opened.
                if (!notNeedCloseConn) _conn.Close();
            }

            return returnValue;
        }
        

        /// <summary>
        /// 分页时SQL的支持
        /// 增加标识
        /// 1\
        /// declare @xx char(1);
        /// set @xx='';
        /// 增加非排序的语句在分页语句前（默认分页头开始，排序语句后结束）
        /// 2\
        /// declare @pageStart char(1);
        /// declare @pageEnd char(1);
        /// </summary>
        /// <param name="_sqlStr"></param>
        /// <param name="_conn"></param>
        /// <param name="_trans"></param>
        /// <returns></returns>
        private static string[] ProcessPaginationSQL(string _sqlStr, SqlConnection _conn, SqlTransaction _trans)
        {
            // preSql is run immediately; releaseSql is returned so the paging caller can run it
            // after the page is read.
            string preSql = null;
            string releaseSql = null;

            //截取declare @pageStart后面的语句
            int startPos = _sqlStr.IndexOf("declare @pageStart char(1)");
            // Text before the start marker is executed at once as setup, for example a statement
            // that creates a temp table the query reads.
            if (startPos >= 0)
            {
                preSql = _sqlStr.Substring(0, startPos).Trim();
                if (!string.IsNullOrEmpty(preSql)) Execute(preSql, _conn, _trans);
            }
            // 26 is the length of "declare @pageStart char(1)". Following semicolons are trimmed,
            // so "; select …" becomes " select …".
            _sqlStr = startPos < 0 ? _sqlStr.Substring(0) : _sqlStr.Substring(startPos + 26).TrimStart(';');

            // The end marker counts only when it is found past the first character of the
            // remaining text.
            int endPos = _sqlStr.IndexOf("declare @pageEnd char(1)");
            if (endPos > 0)
            {
                // 24 is the length of "declare @pageEnd char(1)". "…; declare @pageEnd char(1);
                // drop table #x" gives the release SQL "drop table #x".
                releaseSql = _sqlStr.Substring(endPos + 24).TrimStart(';').Trim();
                _sqlStr = _sqlStr.Substring(0, endPos).Replace("/r/n", " ").Trim();
            }

            // Always returns two elements: the query to page, and the release SQL or null.
            return new string[] { _sqlStr, releaseSql };
        }

        /// <summary>
        /// SQL Server2000 、SQL Server2005
        /// 获取指定表的连续序号,存储过程方式
        /// </summary>
        /// <param name="_conn"></param>
        /// <returns></returns>
        private static long GetSequence(string _tbName,int _count, SqlConnection _conn, SqlTransaction _trans)
        {
            // With no connection given, the transaction's connection is used; one of the two must
            // be non-null.
            if (_conn == null) _conn = _trans.Connection;

            // A name without a schema gets "dbo.": "orders" becomes "dbo.orders".
            if (_tbName.IndexOf(".") < 0) _tbName = "dbo." + _tbName;
            // Calls the stored procedure GetSequence with the table name and count as parameters.
            string tempSQL = "GetSequence @tbName,@count";
            // The command is bound to the connection and the transaction, if one is given.
            DbCommand sqlCmd = CreateCommand(tempSQL, _conn, _trans);
            sqlCmd.Parameters.Add(new SqlParameter("@tbName", _tbName));
            sqlCmd.Parameters.Add(new SqlParameter("@count", _count));
            bool notNeedCloseConn = true;
            long returnValue=0;
            try
            {
                if (_conn.State == System.Data.ConnectionState.Closed)
                {
                    _conn.Open();
                    notNeedCloseConn = false;
                }
                // The scalar result is parsed as a long. A null result fails here and is reported
                // through m_errMessage.
                returnValue= long.Parse(sqlCmd.ExecuteScalar().ToString());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(m_errMessage, "GetSequence()", tempSQL, ex.Message));
            }
            finally
            {
                // Closes only when this method opened the connection.
                if(!notNeedCloseConn) _conn.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// 批量插入数据
        /// 仅SqlServer2008支持
        /// </summary>
        /// <param name="_dt">数据集(列与数据表数据表结构一致)</param>
        /// <param name="_trans">DbTransaction类型</param>
        /// <param name="_asFieldList">导入字段,用于与原数据表数据结构不一致进行转换</param>
        protected static SQLData InsertBatch(DataTable _dtSrc, string _asFieldList, DbConnection _conn, DbTransaction _trans, string _appendCommand,bool _isGetResult)
        {
            // Same column preparation as UpdateBatch: an alias list is parsed, and the source is
            // reshaped to the database table's structure.
            string convertedColumnList = ConvertTableToAsList(_dtSrc, _asFieldList);
            string[] dataFields = convertedColumnList.Split(new char[]{','});

            DataTable dtDBSrc;
            if (_trans == null)
            {
                // The structure is read through the connection when no transaction is given.
                dtDBSrc = GetTableStruct(_dtSrc.TableName, _conn);
            }
            else
            {
                dtDBSrc = GetTableStruct(_dtSrc.TableName, _trans);
            }

            // Source column names are aligned to the database spelling before rows are imported by
            // name.
            foreach (DataColumn dc in dtDBSrc.Columns)
            {
                if (_dtSrc.Columns.Contains(dc.ColumnName))
                {
                    _dtSrc.Columns[dc.ColumnName].ColumnName = dc.ColumnName;
                }
            }

            // The table parameter carries exactly the database table's columns, in its order,
            // whichever columns the caller's DataTable had.
            DataTable dt = dtDBSrc.Clone();
            foreach (DataRow newRow in _dtSrc.Rows)
            {
                dt.ImportRow(newRow);
            }
            _dtSrc = dt;
            StringBuilder aliasString = new StringBuilder("");
            for (int i = 0; i < dataFields.Length; i++)
            {
                string colName = dataFields[i].Trim();
                string[] fieldAs = colName.Split(new char[] { ' ' });
                string alias = fieldAs[0].Trim();
                // The last word is the database column looked up; the first word is the name
                // written into both column lists.
                string dataName = fieldAs[fieldAs.Length - 1];
                DataColumn dc = dtDBSrc.Columns[dataName];

                // Identity columns appear in neither the INSERT list nor the SELECT list, so the
                // server generates their values.
                if (dc.AutoIncrement)
                { }
                else aliasString = aliasString.Append(",[" + alias + "]");
            }

            // "dbo.orders" gives "orders", used for the table parameter's name.
            string tableName = dtDBSrc.TableName.Substring(dtDBSrc.TableName.IndexOf(".") + 1);

            // Drops the leading comma. With only identity columns listed, the string is empty and
            // Substring(1) throws.
            string fieldaliasString = aliasString.ToString().Substring(1);
            string selectFields = string.Format("SELECT {0} FROM @{1}", fieldaliasString, tableName);

            // For dbo.orders with columns name and qty: "INSERT INTO dbo.orders ([name],[qty])
            // SELECT [name],[qty] FROM @orders".
            string sqlCommand = string.Format("INSERT INTO {0} ({1}) {2}", dtDBSrc.TableName, fieldaliasString, selectFields);
            // A trailing command, such as SELECT @@IDENTITY, replaces the echo of the sent rows,
            // so at most one of the two follows the INSERT.
            if (!string.IsNullOrEmpty(_appendCommand))
            {
                sqlCommand += ";" + _appendCommand;
            }
            else
            {
                if (_isGetResult) sqlCommand += ";select * from @" + tableName;
            }

            List<DbParameter> parms = new List<DbParameter>();
            // Named "@" plus the short table name, with TypeName set to the full table name. The
            // table type must share the table's schema and name.
            SqlParameter parm = new SqlParameter("@" + tableName, _dtSrc);
            parm.SqlDbType = System.Data.SqlDbType.Structured;
            parm.TypeName = dtDBSrc.TableName;
            parms.Add(parm);

            SQLData returnData = new SQLData();
            bool notNeedCloseConn = true;
            try
            {
                // Only a closed, non-null connection is opened here; with a transaction, the base
                // Select or Execute is given the transaction alone.
                if (_conn != null && _conn.State == System.Data.ConnectionState.Closed)
                {
                    _conn.Open();
                    notNeedCloseConn = false;
                }
                // Select returns result rows and Execute does not; the choice follows
                // _isGetResult, not whether a trailing command exists.
                if (_trans == null)
                {
                    if(_isGetResult)
                    {
                        returnData = Select(sqlCommand, parms, _conn);
                    }else
                    {
                        returnData = Execute(sqlCommand, parms, _conn);
                    }
                }
                else
                {
                    if (_isGetResult)
                    {
                        returnData = Select(sqlCommand, parms, _trans);
                    }
                    else
                    {
                        returnData = Execute(sqlCommand, parms, _trans);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported under the name "Insert()" together with the generated
                // command.
                throw new Exception(string.Format(m_errMessage,"Insert()",sqlCommand,ex.Message));
            }
            finally
            {
                // Closes only when this method opened the connection; the structure table is
                // always disposed.
                if (_conn!=null && !notNeedCloseConn) _conn.Close();				//释放资源
                dtDBSrc.Dispose();
            }

            return returnData;
        }

        /// <summary>
        /// Sqlserver2000/Sqlserver2005用
        /// 作为其它方法的内部补充,用于在创建连接时同时创建事务
        /// </summary>
        /// <param name="_row"></param>
        /// <param name="_asFieldsList"></param>
        /// <param name="_conn"></param>
        /// <param name="_trans"></param>
        /// <returns>插入后数据行主键</returns>
        private static SQLData InsertWithIdentity(DataRow _row, string _asFieldsList, SqlConnection _conn, SqlTransaction _trans)
        {
            // Passes both connection and transaction, together with the identity command, to the
            // shared Insert.
            return Insert(_row, _asFieldsList, _conn, _trans, "SELECT @@IDENTITY");
        }
        #endregion 内部方法

        /// <summary>
        /// 转化排序字段
        /// </summary>
        /// <param name="_primaryTable"></param>
        /// <param name="_primaryKeys"></param>
        /// <param name="_orderBy"></param>
        /// <returns></returns>
        public static string ConvertOrderBy(string _primaryTable, string _primaryKeys,string _orderBy)
        { 
            //转化
            string[] orderFields=_orderBy.Split(',');
            // Each comma-separated order item is handled separately; the results are rejoined with
            // commas.
            StringBuilder tempBuffer = new StringBuilder();
            string[] keyNames = _primaryKeys.Split(new char[]{','});
            foreach (string orderField in orderFields)
            {
                // The first word of the item is the column: "id desc" gives "id". An item with a
                // leading space, such as " name", gives an empty word and stays unchanged.
                string fieldName = orderField.Split(' ')[0];
                string returnString = orderField;
                // Items that already contain a dot are kept as written, so "o.id desc" is not
                // prefixed twice.
                if (orderField.IndexOf('.') < 0)
                {
                    foreach (string keyName in keyNames)
                    {
                        // The comparison ignores case, so "ID desc" matches key "id". Keys written
                        // with a table prefix never match an unprefixed item.
                        if (fieldName.ToLower().Equals(keyName.ToLower()))
                        {
                            // Prefixes the column with the primary table or alias: table "o", key
                            // "id" and item "id desc" give "o.id desc". This resolves the column
                            // against the source table rather than the joined temp table.
                            returnString = orderField.Replace(fieldName, _primaryTable + "." + fieldName);
                        }
                    }
                }
                tempBuffer.Append("," + returnString);
            }
            // Removes the leading comma; an order string with no commas returns a single converted
            // item.
            return tempBuffer.ToString().Substring(1);
        }
    }
}
