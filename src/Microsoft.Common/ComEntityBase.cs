using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace Microsoft.Common
{
	#region  Microsoft.Common.ComEntityBase.cs
	/// <summary>
	/// Microsoft.Common.ComEntityBase.cs 通用数据库基础类库类文件
	///	功能要求：1、支持类表格模式的操作
	///           2、支持两种连接类型：OLE DB； SQL
	///           3、设计可独立单员调试的结构
	///           4、高效率；小巧；易于扩充；
	/// </summary>
	public class ComEntityBase
	{
		/// <summary>
		/// GetTableStruct
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataTable GetTableStruct(string _dbTableName, DbConnection _conn)
		{
			// With no AS list, every column is selected through "*".
			return GetTableStruct(_dbTableName, "*", null, _conn, null);
		}


		/// <summary>
		/// GetTableStruct
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataTable GetTableStruct(string _dbTableName,
												string _dbFieldList,
												DbConnection _conn)
		{
			// The two-list overloads pass "*" as the DataTable list, so the second string is used
			// as the whole select list. For example, "user_name UserName" is selected as written.
			return GetTableStruct(_dbTableName, "*", _dbFieldList, _conn, null);
		}


		/// <summary>
		/// GetTableStruct(string _dbTableName, string _dtFieldList, string _asFieldList, DbConnection _conn)
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataTable GetTableStruct(string _dbTableName,
												string _dtFieldList,
												string _asFieldList,
												DbConnection _conn)
		{
			return GetTableStruct(_dbTableName, _dtFieldList, _asFieldList, _conn, null);
		}


		/// <summary>
		/// GetTableStruct
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataTable GetTableStruct(string _dbTableName,
												DbTransaction _trans)
		{
			// With a transaction, _conn is passed as null and the transaction's connection is
			// used.
			return GetTableStruct(_dbTableName, "*", null, null, _trans);
		}


		/// <summary>
		/// GetTableStruct
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataTable GetTableStruct(string _dbTableName,
												string _dbFieldList,
												DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, "*", _dbFieldList, null, _trans);
		}


		/// <summary>
		/// GetTableStruct(string _dbTableName, string _dtFieldList, string _asFieldList, DbTransaction _trans)
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataTable GetTableStruct(string _dbTableName,
												string _dtFieldList,
												string _asFieldList,
												DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, _dtFieldList, _asFieldList, null, _trans);
		}


		/// <summary>
		/// GetTableStruct
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataTable GetTableStruct(string _dbTableName,
												DbConnection _conn,
												DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, "*", null, _conn, _trans);
		}


		/// <summary>
		/// GetTableStruct
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataTable GetTableStruct(string _dbTableName,
												string _dbFieldList,
												DbConnection _conn,
												DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, "*", _dbFieldList, _conn, _trans);
		}


		/// <summary>
		/// CreateRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataRow CreateRow(string _dbTableName,
										DbConnection _conn)
		{
			// NewRow returns a detached row with the table's schema and defaults. It is not added
			// to the table.
			return GetTableStruct(_dbTableName, _conn).NewRow();
		}


		/// <summary>
		/// CreateRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataRow CreateRow(string _dbTableName,
										string _dbFieldList,
										DbConnection _conn)
		{
			return GetTableStruct(_dbTableName, _dbFieldList, _conn).NewRow();
		}


		/// <summary>
		/// CreateRow(string _dbTableName, string _dtFieldList, string _asFieldList, DbConnection _conn)
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataRow CreateRow(string _dbTableName,
										string _dtFieldList,
										string _asFieldList,
										DbConnection _conn)
		{
			return GetTableStruct(_dbTableName, _dtFieldList, _asFieldList, _conn).NewRow();
		}


		/// <summary>
		/// CreateRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow CreateRow(string _dbTableName,
										DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, _trans).NewRow();
		}


		/// <summary>
		/// CreateRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow CreateRow(string _dbTableName,
										string _dbFieldList,
										DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, _dbFieldList, _trans).NewRow();
		}


		/// <summary>
		/// CreateRow(string _dbTableName, string _dtFieldList, string _asFieldList, DbTransaction _trans)
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow CreateRow(string _dbTableName,
										string _dtFieldList,
										string _asFieldList,
										DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, _dtFieldList, _asFieldList, _trans).NewRow();
		}


		/// <summary>
		/// CreateRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow CreateRow(string _dbTableName,
										DbConnection _conn,
										DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, _conn, _trans).NewRow();
		}


		/// <summary>
		/// CreateRow(string _dbTableName, string _dtFieldList, DbConnection _conn, DbTransaction _trans)
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow CreateRow(string _dbTableName,
										string _dtFieldList,
										DbConnection _conn,
										DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, _dtFieldList, _conn, _trans).NewRow();
		}


		/// <summary>
		/// CreateRow(string _dbTableName, string _dtFieldList, string _asFieldList, DbConnection _conn, DbTransaction _trans)
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow CreateRow(string _dbTableName,
										string _dtFieldList,
										string _asFieldList,
										DbConnection _conn,
										DbTransaction _trans)
		{
			return GetTableStruct(_dbTableName, _dtFieldList, _asFieldList, _conn, _trans).NewRow();
		}


		//-------------------- row function

		/// <summary>
		/// GetRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataRow GetRow(string _dbTableName,
										string _filter,
										DbConnection _conn)
		{
			return GetRow(_dbTableName, "*", null, _filter, _conn, null);
		}


		/// <summary>
		/// GetRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataRow GetRow(string _dbTableName,
										string _dbFieldList,
										string _filter,
										DbConnection _conn)
		{
			// The middle string is passed as the AS list, with "*" as the DataTable list.
			return GetRow(_dbTableName, "*", _dbFieldList, _filter, _conn, null);
		}


		/// <summary>
		/// GetRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataRow GetRow(string _dbTableName,
										string _dtFieldList,
										string _asFieldList,
										string _filter,
										DbConnection _conn)
		{
			return GetRow(_dbTableName, _dtFieldList, _asFieldList, _filter, _conn, null);
		}


		/// <summary>
		/// GetRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_filter"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow GetRow(string _dbTableName,
										string _filter,
										DbTransaction _trans)
		{
			return GetRow(_dbTableName, "*", null, _filter, null, _trans);
		}


		/// <summary>
		/// GetRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_filter"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow GetRow(string _dbTableName,
										string _dbFieldList,
										string _filter,
										DbTransaction _trans)
		{
			return GetRow(_dbTableName, "*", _dbFieldList, _filter, null, _trans);
		}


		/// <summary>
		/// GetRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_filter"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow GetRow(string _dbTableName,
										string _dtFieldList,
										string _asFieldList,
										string _filter,
										DbTransaction _trans)
		{
			return GetRow(_dbTableName, _dtFieldList, _asFieldList, _filter, null, _trans);
		}


		/// <summary>
		/// GetRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow GetRow(string _dbTableName,
										string _filter,
										DbConnection _conn,
										DbTransaction _trans)
		{
			return GetRow(_dbTableName, "*", null, _filter, _conn, _trans);
		}


		/// <summary>
		/// GetRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow GetRow(string _dbTableName,
										string _dbFieldList,
										string _filter,
										DbConnection _conn,
										DbTransaction _trans)
		{
			return GetRow(_dbTableName, "*", _dbFieldList, _filter, _conn, _trans);
		}


		/// <summary>
		/// GetRow
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataRow GetRow(string _dbTableName,
										string _dtFieldList,
										string _asFieldList,
										string _filter,
										DbConnection _conn,
										DbTransaction _trans)
		{
			string m_fieldList = ConvertDtListToAsList(_dtFieldList, _asFieldList);
			DataTable m_dt = new DataTable(_dbTableName);

			// The WHERE keyword is always emitted, so _filter must be a non-empty condition.
			string m_sqlStr = String.Format("SELECT {0} FROM {1} where {2}",
											m_fieldList,
											_dbTableName,
											_filter);

			if (_trans != null)
			{
				// The transaction's own connection overrides _conn, which keeps the command and
				// the transaction on one connection.
				_conn = _trans.Connection;
			}

			//初始化数据适配器
			DbDataAdapter m_adapter = null;
			string m_type = GetDbType(_conn);
			switch (m_type)
			{
				case "SQL":
					m_adapter = new System.Data.SqlClient.SqlDataAdapter(m_sqlStr, _conn as System.Data.SqlClient.SqlConnection);
					break;
				case "Oracle":
					m_adapter = new System.Data.OracleClient.OracleDataAdapter(m_sqlStr, _conn as System.Data.OracleClient.OracleConnection);
					break;
				case "OLEDB":
					m_adapter = new System.Data.OleDb.OleDbDataAdapter(m_sqlStr, _conn as System.Data.OleDb.OleDbConnection);
					break;
				case "SQLite":
					m_adapter = new System.Data.SQLite.SQLiteDataAdapter(m_sqlStr, _conn as System.Data.SQLite.SQLiteConnection);
					break;
			}
			m_adapter.TableMappings.Add("Table", _dbTableName);
			// AddWithKey loads key and column constraints, so the returned row's table carries a
			// PrimaryKey for later key-based updates.
			m_adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
			// CommandTimeout is in seconds and applies to this fill.
			m_adapter.SelectCommand.CommandTimeout = 600;
			if (_trans != null)
			{
				m_adapter.SelectCommand.Transaction = _trans;
			}

			try
			{
				m_adapter.Fill(m_dt);
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "GetRow()", m_sqlStr, iE.Message));
			}

			// Only the first matching row is returned, and null means no row matched.
			if (m_dt.Rows.Count == 0) return null;
			else return m_dt.Rows[0];
		}


		//--------------------

		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
							DbConnection _conn,
							bool _isAddKey)
		{
			return Select(_sqlStr, null, _conn, null, null, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_fillTableName">填入的表名</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
							DbConnection _conn,
							string _fillTableName,
							bool _isAddKey)
		{
			return Select(_sqlStr, null, _conn, null, _fillTableName, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_trans">事务</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
							DbTransaction _trans,
							bool _isAddKey)
		{
			return Select(_sqlStr, null, null, _trans, null, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_trans">事务</param>
		/// <param name="_fillTableName">填入的表名</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
							DbTransaction _trans,
							string _fillTableName,
							bool _isAddKey)
		{
			return Select(_sqlStr, null, null, _trans, _fillTableName, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_trans">事务</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
							DbConnection _conn,
							DbTransaction _trans,
							bool _isAddKey)
		{
			return Select(_sqlStr, null, _conn, _trans, null, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_trans">事务</param>
		/// <param name="_fillTableName">填入的表名</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
							DbConnection _conn,
							DbTransaction _trans,
							string _fillTableName,
							bool _isAddKey)
		{
			return Select(_sqlStr, null, _conn, _trans, _fillTableName, _isAddKey);
		}


		/// <summary>
		/// SelectTables
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_tableNames">按逗号隔开的表名</param>
		/// <param name="_isAddWithKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData SelectTables(string _sqlStr,
									DbConnection _conn,
									String _tableNames,
									bool _isAddWithKey)
		{
			return SelectTables(_sqlStr, null, _conn, _tableNames, _isAddWithKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_parameters">参数集合</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
								List<DbParameter> _parameters,
								DbConnection _conn,
								bool _isAddKey)
		{
			return Select(_sqlStr, _parameters, _conn, null, null, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_parameters">参数集合</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_fillTableName">填入的表名</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
								List<DbParameter> _parameters,
								DbConnection _conn,
								string _fillTableName,
								bool _isAddKey)
		{
			return Select(_sqlStr, _parameters, _conn, null, _fillTableName, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_parameters">参数集合</param>
		/// <param name="_trans">事务</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
								List<DbParameter> _parameters,
								DbTransaction _trans,
								bool _isAddKey)
		{
			return Select(_sqlStr, _parameters, null, _trans, null, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_parameters">参数集合</param>
		/// <param name="_trans">事务</param>
		/// <param name="_fillTableName">填入的表名</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
								List<DbParameter> _parameters,
								DbTransaction _trans,
								string _fillTableName,
								bool _isAddKey)
		{
			return Select(_sqlStr, _parameters, null, _trans, _fillTableName, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_parameters">参数集合</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_trans">事务</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
								List<DbParameter> _parameters,
								DbConnection _conn,
								DbTransaction _trans,
								bool _isAddKey)
		{
			return Select(_sqlStr, _parameters, _conn, _trans, null, _isAddKey);
		}


		/// <summary>
		/// Select
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_parameters">参数集合</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_trans">事务</param>
		/// <param name="_fillTableName">填入的表名</param>
		/// <param name="_isAddWithKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData Select(string _sqlStr,
								List<DbParameter> _parameters,
								DbConnection _conn,
								DbTransaction _trans,
								string _fillTableName,
								bool _isAddWithKey)
		{
			SQLData data = new SQLData();
			bool errState = true;

			//处理填入的表名
			if (_fillTableName == null || _fillTableName == "")
			{
				// The fill table name defaults to the first word after the first " from ". For
				// example, "select * from Users u where u.id=1" gives "Users". The lower-cased
				// copy is used only to find the position, so the original case is kept.
				_fillTableName = _sqlStr.Substring(_sqlStr.ToLower().IndexOf(" from ") + 6).Trim().Split(' ')[0];
			}

			errState = true;
			// The connection is touched only when no transaction is passed, so _conn may be null
			// when a transaction is given. The adapter then takes the transaction's connection.
			if (_trans == null && _conn.State == ConnectionState.Closed)
			{
				_conn.Open();
				errState = false;
			}

			DbDataAdapter adapter = CreateReadDataAdapter(_sqlStr, _conn, _trans, _fillTableName, _isAddWithKey);
			// Parameters are copied as new objects because a parameter that already belongs to one
			// command's collection cannot be added to another.
			CopyParameters(adapter.SelectCommand, _parameters);
			try
			{
				#region 写入SQLData

				//防止因为@开头导致的错误
				if (_fillTableName.Substring(0, 1) == "@")
				{
					_fillTableName = _fillTableName.Substring(1);
				}
				DataTable dt = new DataTable(_fillTableName);
				// CommandTimeout is in seconds and applies to this fill only.
				adapter.SelectCommand.CommandTimeout = 600;
				adapter.Fill(dt);

				data.Table = dt;
				#endregion
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "Select()", _sqlStr, iE.Message));
			}
			finally
			{
				// errState false means this call opened the connection, so only then is it closed.
				// A connection that arrived open stays open.
				if (errState == false) _conn.Close();
			}

			return data;
		}


		/// <summary>
		/// SelectTables
		/// </summary>
		/// <param name="_sqlStr">查询语句</param>
		/// <param name="_parameters">参数集合</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_tableNames">按逗号隔开的表名</param>
		/// <param name="_isAddKey">是否加入主键信息</param>
		/// <returns></returns>
		public static SQLData SelectTables(string _sqlStr,
								List<DbParameter> _parameters,
								DbConnection _conn,
								string _tableNames,
								bool _isAddKey)
		{
			SQLData data = new SQLData();
			bool errState = true;

			errState = true;
			// There is no transaction path here, so _conn must be non-null.
			if (_conn.State == ConnectionState.Closed)
			{
				_conn.Open();
				errState = false;
			}

			DbDataAdapter adapter = CreateTablesReadDataAdapter(_sqlStr, _conn, _isAddKey);
			CopyParameters(adapter.SelectCommand, _parameters);
			try
			{
				#region 写入SQLData

				DataSet ds = new DataSet();
				adapter.SelectCommand.CommandTimeout = 600;
				// A batch of several SELECT statements fills one DataTable per result set, named
				// Table, Table1 and so on until renamed below.
				adapter.Fill(ds);

				#region 修改表名
				//修改表名
				if (!String.IsNullOrEmpty(_tableNames))
				{
					string[] ns = _tableNames.Split(',');
					for (int k = 0; k < ds.Tables.Count; k++)
					{
						// Names are matched to result sets by position, so the list needs at least
						// as many names as there are result sets. Spaces around the names are
						// kept.
						ds.Tables[k].TableName = ns[k];
					}
				}
				#endregion

				data.DataSet = ds;
				#endregion
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "SelectTables()", _sqlStr, iE.Message));
			}
			finally
			{
				if (errState == false) _conn.Close();
			}

			return data;
		}


		//---------------------------Update-----------------------------
		/// <summary>
		/// Insert Tree Row，insert and refresh sort colunm
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_parentCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData InsertTreeRowa<S>(DataRow _row,
											string _primaryCN,
											string _textCN,
											string _parentCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			// The "a" overloads forward with no folder, check, icon or status columns and no
			// append command, so the key column is not filled from the insert.
			return InsertTreeRow<S>(_row,
					null,
					_primaryCN,
					 _textCN,
					 _parentCN,
					 _sortCN,
					 _tipCN,
					 _typeCN,
					 null,
					 null,
					 null,
					 null,
					 null,
					 _refreshWhere,
					 _trans,
					 null);
		}


		/// <summary>
		/// Insert Tree Row，insert and refresh sort colunm
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_parentCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData InsertTreeRowa<S>(DataRow _row,
											string _asFieldList,
											string _primaryCN,
											string _textCN,
											string _parentCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return InsertTreeRow<S>(_row,
					_asFieldList,
					_primaryCN,
					 _textCN,
					 _parentCN,
					 _sortCN,
					 _tipCN,
					 _typeCN,
					 null,
					 null,
					 null,
					 null,
					 null,
					 _refreshWhere,
					 _trans,
					 null);
		}


		/// <summary>
		/// Insert Tree Row，insert and refresh sort colunm
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_parentCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData InsertTreeRow<S>(DataRow _row,
											string _primaryCN,
											string _textCN,
											string _parentCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _folderCN,
											string _checkCN,
											string _iconExpandedCN,
											string _iconCollapsedCN,
											string _statusCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return InsertTreeRow<S>(_row,
					null,
					_primaryCN,
					 _textCN,
					 _parentCN,
					 _sortCN,
					 _tipCN,
					 _typeCN,
					 _folderCN,
					 _checkCN,
					 _iconExpandedCN,
					 _iconCollapsedCN,
					 _statusCN,
					 _refreshWhere,
					 _trans,
					 null);
		}


		/// <summary>
		/// Insert Tree Row，insert and refresh sort colunm
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_parentCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData InsertTreeRow<S>(DataRow _row,
											string _asFieldList,
											string _primaryCN,
											string _textCN,
											string _parentCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _folderCN,
											string _checkCN,
											string _iconExpandedCN,
											string _iconCollapsedCN,
											string _statusCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return InsertTreeRow<S>(_row,
					_asFieldList,
					_primaryCN,
					 _textCN,
					 _parentCN,
					 _sortCN,
					 _tipCN,
					 _typeCN,
					 _folderCN,
					 _checkCN,
					 _iconExpandedCN,
					 _iconCollapsedCN,
					 _statusCN,
					 _refreshWhere,
					 _trans,
					 null);
		}


		/// <summary>
		/// Insert TreeRowNoParent
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData InsertTreeRowNoParent<S>(DataRow _row,
											string _primaryCN,
											string _textCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return InsertTreeRowNoParent<S>(_row,
								null,
								_primaryCN,
								 _textCN,
								 _sortCN,
								 _tipCN,
								 _typeCN,
								 null,
								 null,
								 null,
								 null,
								 null,
								 _refreshWhere,
								 _trans,
								 null);
		}


		/// <summary>
		/// Insert Tree Row NoParent
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData InsertTreeRowNoParent<S>(DataRow _row,
											string _asFieldList,
											string _primaryCN,
											string _textCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return InsertTreeRowNoParent<S>(_row,
							_asFieldList,
							_primaryCN,
							 _textCN,
							 _sortCN,
							 _tipCN,
							 _typeCN,
							 null,
							 null,
							 null,
							 null,
							 null,
							 _refreshWhere,
							 _trans,
							 null);
		}


		/// <summary>
		/// Insert Tree Row NoParent
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData InsertTreeRowNoParent<S>(DataRow _row,
											string _primaryCN,
											string _textCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _folderCN,
											string _checkCN,
											string _iconExpandedCN,
											string _iconCollapsedCN,
											string _statusCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return InsertTreeRowNoParent<S>(_row,
											null,
											_primaryCN,
											 _textCN,
											 _sortCN,
											 _tipCN,
											 _typeCN,
											 _folderCN,
											 _checkCN,
											 _iconExpandedCN,
											 _iconCollapsedCN,
											 _statusCN,
											 _refreshWhere,
											 _trans,
											 null);
		}


		/// <summary>
		/// Insert Tree Row NoParent
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData InsertTreeRowNoParent<S>(DataRow _row,
											string _asFieldList,
											string _primaryCN,
											string _textCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _folderCN,
											string _checkCN,
											string _iconExpandedCN,
											string _iconCollapsedCN,
											string _statusCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return InsertTreeRowNoParent<S>(_row,
											_asFieldList,
											_primaryCN,
											 _textCN,
											 _sortCN,
											 _tipCN,
											 _typeCN,
											 _folderCN,
											 _checkCN,
											 _iconExpandedCN,
											 _iconCollapsedCN,
											 _statusCN,
											 _refreshWhere,
											 _trans,
											 null);
		}


		/// <summary>
		/// Update
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static SQLData Update(DataRow _row, string _where, DbConnection _conn)
		{
			// A null AS list means every DataTable column is written under its own name.
			return Update(_row, null, _where, _conn, null);
		}


		/// <summary>
		/// Update
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static SQLData Update(DataRow _row, string _asFieldList, string _where, DbConnection _conn)
		{
			return Update(_row, _asFieldList, _where, _conn, null);
		}


		/// <summary>
		/// Update
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Update(DataRow _row, string _where, DbTransaction _trans)
		{
			return Update(_row, null, _where, null, _trans);
		}


		/// <summary>
		/// Update
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Update(DataRow _row, string _asFieldList, string _where, DbTransaction _trans)
		{
			return Update(_row, _asFieldList, _where, null, _trans);
		}


		/// <summary>
		/// Update
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Update(DataRow _row, string _where, DbConnection _conn, DbTransaction _trans)
		{
			return Update(_row, null, _where, _conn, _trans);
		}


		/// <summary>
		/// Update
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Update(DataRow _row, string _asFieldList, string _where, DbConnection _conn, DbTransaction _trans)
		{
			// With only a transaction passed, its connection is used, so one of the two must be
			// non-null.
			if (_conn == null)
			{
				_conn = _trans.Connection;
			}
			String _dbType = GetDbType(_conn);

			StringBuilder _dbSetStr = new StringBuilder("");
			// The list holds one entry per DataTable column, either "dbField AS dtField" or a
			// single name. The first word is the database column and the last word is the
			// DataTable column.
			String _asList = ConvertRowToAsList(_row, _asFieldList);
			String[] _fieldArray = _asList.Split(',');
			ArrayList _paraArray = new ArrayList();

			for (int i = 0; i < _fieldArray.Length; i++)
			{
				String _oneField = _fieldArray[i].Trim();
				String[] _fieldPair = _oneField.Split(' ');
				String _dbField = _fieldPair[0].Trim();
				// For example, "user_name AS UserName" splits into user_name, AS and UserName,
				// giving database column user_name and DataTable column UserName. A plain "Price"
				// gives Price for both.
				String _dtField = _fieldPair[_fieldPair.Length - 1];
				DataColumn _dc = _row.Table.Columns[_dtField];
				// Auto-increment columns are left out of the SET list, so the database keeps its
				// own values for them.
				if (_dc.AutoIncrement) continue;

				#region 拼合Parameters
				String _dbPara = null;
				switch (_dbType)
				{
					case "Oracle":
						// Oracle parameters use ":" and the other providers "@". The parameter is
						// named after the DataTable column, while the SET target is the database
						// column.
						_dbPara = ":" + _dc.ColumnName;
						break;
					default:
						_dbPara = "@" + _dc.ColumnName;
						break;
				}

				DbParameter _dbParameter = CreateParameter(_dbType, _dc.DataType.Name, _dbPara, _row[_dtField]);
				_paraArray.Add(_dbParameter);
				// Non-Oracle column names are wrapped in square brackets. Each pair starts with a
				// comma, and the first comma is stripped when the statement is built, for example
				// "[user_name]=@UserName,[price]=@price".
				_dbSetStr = _dbSetStr.Append((_dbType == "Oracle" ? "," + _dbField : ",[" + _dbField + "]") + "=" + _dbPara);
				#endregion
			}

			String _sqlStr = null;
			// With no where clause, the UPDATE applies to every row in the table.
			if (_where != null && _where != "")
			{
				// The DataTable's TableName is used as the database table name.
				_sqlStr = String.Format("UPDATE {0} SET {1} WHERE {2} ",
										_row.Table.TableName,
										_dbSetStr.ToString().Substring(1),
										_where);
			}
			else
			{
				_sqlStr = String.Format("UPDATE {0} SET {1} ",
										_row.Table.TableName,
										_dbSetStr.ToString().Substring(1));
			}

			DbCommand _cmd = CreateCommand(_sqlStr, _conn, _trans);
			for (int j = 0; j < _paraArray.Count; j++)
			{
				_cmd.Parameters.Add(_paraArray[j]);
			}

			SQLData data = new SQLData();
			bool errState = true;
			try
			{
				// The connection is opened only if it was closed. errState false marks that this
				// method opened it and must close it in finally; a connection that arrived open is
				// left open.
				if (_conn.State == ConnectionState.Closed)
				{
					_conn.Open();
					errState = false;
				}

				// data.Value is the affected row count from ExecuteNonQuery.
				data.Value = _cmd.ExecuteNonQuery();
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "Update()", _sqlStr, iE.Message));
			}
			finally
			{
				if (errState == false) _conn.Close();
			}

			return data;
		}


		/// <summary>
		/// UpdateTreeRow
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_parentCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData UpdateTreeRow<S>(DataRow _row,
											string _where,
											string _primaryCN,
											string _textCN,
											string _parentCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return UpdateTreeRow<S>(_row,
					_where,
					null,
					_primaryCN,
					 _textCN,
					 _parentCN,
					 _sortCN,
					 _tipCN,
					 _typeCN,
					 null,
					 null,
					 null,
					 null,
					 null,
					 _refreshWhere,
					 _trans);
		}


		/// <summary>
		/// UpdateTreeRow
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_parentCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData UpdateTreeRow<S>(DataRow _row,
											string _where,
											string _asFieldList,
											string _primaryCN,
											string _textCN,
											string _parentCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return UpdateTreeRow<S>(_row,
					_where,
					_asFieldList,
					_primaryCN,
					 _textCN,
					 _parentCN,
					 _sortCN,
					 _tipCN,
					 _typeCN,
					 null,
					 null,
					 null,
					 null,
					 null,
					 _refreshWhere,
					 _trans);
		}


		/// <summary>
		/// UpdateTreeRow
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_parentCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData UpdateTreeRow<S>(DataRow _row,
											string _where,
											string _primaryCN,
											string _textCN,
											string _parentCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _folderCN,
											string _checkCN,
											string _iconExpandedCN,
											string _iconCollapsedCN,
											string _statusCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return UpdateTreeRow<S>(_row,
					_where,
					null,
					_primaryCN,
					 _textCN,
					 _parentCN,
					 _sortCN,
					 _tipCN,
					 _typeCN,
					 _folderCN,
					 _checkCN,
					 _iconExpandedCN,
					 _iconCollapsedCN,
					 _statusCN,
					 _refreshWhere,
					 _trans);
		}


		/// <summary>
		/// UpdateTreeRow
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_parentCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData UpdateTreeRow<S>(DataRow _row,
											string _where,
											string _asFieldList,
											string _primaryCN,
											string _textCN,
											string _parentCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _folderCN,
											string _checkCN,
											string _iconExpandedCN,
											string _iconCollapsedCN,
											string _statusCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			SQLData _retData = Update(_row, _asFieldList, _where, _trans);
			if (!String.IsNullOrEmpty(_sortCN))
			{
				// Only the siblings under the row's current parent value are renumbered, and only
				// when a sort column is named.
				RefreshTreeChildNodeIdx(_row[_parentCN].ToString(), _row.Table.TableName, _primaryCN, _parentCN, _sortCN, _refreshWhere, _trans);
			}
			return Table.ConvertRowToTreeRow<S>(_row,
									 _typeCN,
									 _primaryCN,
									 _textCN,
									 _parentCN,
									_tipCN,
									_sortCN,
									 _folderCN,
									_checkCN,
									_iconExpandedCN,
									_iconCollapsedCN,
									_statusCN,
									true);
		}


		/// <summary>
		/// UpdateTreeRow
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData UpdateTreeRowNoParent<S>(DataRow _row,
											string _where,
											string _primaryCN,
											string _textCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return UpdateTreeRowNoParent<S>(_row,
											_where,
											null,
											_primaryCN,
											_textCN,
											_sortCN,
											_tipCN,
											_typeCN,
											null,
											null,
											null,
											null,
											null,
											_refreshWhere,
											_trans);
		}


		/// <summary>
		/// UpdateTreeRow
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData UpdateTreeRowNoParent<S>(DataRow _row,
											string _where,
											string _asFieldList,
											string _primaryCN,
											string _textCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return UpdateTreeRowNoParent<S>(_row,
					_where,
					_asFieldList,
					_primaryCN,
					 _textCN,
					 _sortCN,
					 _tipCN,
					 _typeCN,
					 null,
					 null,
					 null,
					 null,
					 null,
					 _refreshWhere,
					 _trans);
		}


		/// <summary>
		/// UpdateTreeRow
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData UpdateTreeRowNoParent<S>(DataRow _row,
											string _where,
											string _primaryCN,
											string _textCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _folderCN,
											string _checkCN,
											string _iconExpandedCN,
											string _iconCollapsedCN,
											string _statusCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			return UpdateTreeRowNoParent<S>(_row,
											_where,
											null,
											_primaryCN,
											_textCN,
											_sortCN,
											_tipCN,
											_typeCN,
											_folderCN,
											_checkCN,
											_iconExpandedCN,
											_iconCollapsedCN,
											_statusCN,
											_refreshWhere,
											_trans);
		}


		/// <summary>
		/// UpdateTreeRow
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_where"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static TreeRowData UpdateTreeRowNoParent<S>(DataRow _row,
											string _where,
											string _asFieldList,
											string _primaryCN,
											string _textCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _folderCN,
											string _checkCN,
											string _iconExpandedCN,
											string _iconCollapsedCN,
											string _statusCN,
											string _refreshWhere,
											DbTransaction _trans) where S : class ,new()
		{
			SQLData _retData = Update(_row, _asFieldList, _where, _trans);
			if (!String.IsNullOrEmpty(_sortCN))
			{
				// Without a parent column, all rows matched by _refreshWhere are renumbered as one
				// list.
				RefreshTreeChildNodeIdx(_row.Table.TableName, _primaryCN, _sortCN, _refreshWhere, _trans);
			}
			return Table.ConvertRowToTreeRow<S>(_row,
									 _typeCN,
									 _primaryCN,
									 _textCN,
									null,
									_tipCN,
									_sortCN,
									 _folderCN,
									_checkCN,
									_iconExpandedCN,
									_iconCollapsedCN,
									_statusCN,
									true);
		}


		//---------------------------Delete-----------------------------


		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static SQLData Delete(string _tableName, DbConnection _conn)
		{
			return Delete(_tableName, null, _conn, null);
		}


		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static SQLData Delete(string _tableName, string _where, DbConnection _conn)
		{
			return Delete(_tableName, _where, _conn, null);
		}


		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Delete(string _tableName, DbTransaction _trans)
		{
			return Delete(_tableName, null, null, _trans);
		}


		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Delete(string _tableName, string _where, DbTransaction _trans)
		{
			return Delete(_tableName, _where, null, _trans);
		}


		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Delete(string _tableName, DbConnection _conn, DbTransaction _trans)
		{
			return Delete(_tableName, null, _conn, _trans);
		}


		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Delete(string _tableName, string _where, DbConnection _conn, DbTransaction _trans)
		{
			string _sqlStr = null;
			// With no where clause, every row of the table is deleted.
			if (_where != null && _where != "")
			{
				_sqlStr = String.Format("DELETE FROM {0} WHERE {1}",
										_tableName,
										_where);
			}
			else
			{
				_sqlStr = String.Format("DELETE FROM {0}",
										_tableName);
			}
			// With only a transaction passed, its connection is used for the command and its open
			// state is checked below.
			if (_conn == null)
			{
				_conn = _trans.Connection;
			}

			DbCommand _cmd = CreateCommand(_sqlStr, _conn, _trans);
			SQLData data = new SQLData();
			bool errState = true;
			try
			{
				if (_conn.State == ConnectionState.Closed)
				{
					_conn.Open();
					errState = false;
				}
				data.Value = _cmd.ExecuteNonQuery();
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "Delete()", _sqlStr, iE.Message));
			}
			finally
			{
				if (errState == false) _conn.Close();
			}

			return data;
		}


		/// <summary>
		/// DeleteOnCache
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataTable DeleteOnCache(string _tableName, string _where, DbConnection _conn)
		{
			return DeleteOnCache(_tableName, _where, _conn, null);
		}


		/// <summary>
		/// DeleteOnCache
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataTable DeleteOnCache(string _tableName, string _where, DbTransaction _trans)
		{
			return DeleteOnCache(_tableName, _where, null, _trans);
		}


		/// <summary>
		/// DeleteOnCache
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DataTable DeleteOnCache(string _tableName, string _where, DbConnection _conn, DbTransaction _trans)
		{
			// The where clause is always inserted, so it must not be empty.
			string _sqlStr = String.Format("select * from {0} where {1}",
											_tableName,
											_where);

			DataTable _srcTbl = ComEntitySQL.Select(_sqlStr, _conn, _trans).Table;
			foreach (DataRow _row in _srcTbl.Rows)
			{
				// Delete on a row loaded as Unchanged only marks it Deleted, so the row stays in
				// Rows and the foreach keeps running. Nothing reaches the database until the
				// returned table is saved.
				_row.Delete();
			}
			return _srcTbl;
		}


		//-------------------------------------delete tree function----------------------------------

		/// <summary>
		/// DeleteTreeNode(string _tableName, string _primaryColName, string _parentColName, object _primaryValue)
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static SQLData DeleteTreeNode(string _tableName,
											string _primaryColName,
											string _parentColName,
											object _primaryValue,
											DbConnection _conn)
		{
			return DeleteTreeNode(_tableName, _primaryColName, _parentColName, _primaryValue, null, _conn, null);
		}


		/// <summary>
		/// DeleteTreeNode(string _tableName, string _primaryColName, string _parentColName, object _primaryValue)
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData DeleteTreeNode(string _tableName, string _primaryColName, string _parentColName, object _primaryValue, DbTransaction _trans)
		{
			return DeleteTreeNode(_tableName, _primaryColName, _parentColName, _primaryValue, null, null, _trans);
		}


		/// <summary>
		/// DeleteTreeNode(string _tableName, string _primaryColName, string _parentColName, object _primaryValue, string _where)
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData DeleteTreeNode(string _tableName,
											string _primaryColName,
											string _parentColName,
											object _primaryValue,
											DbConnection _conn,
											DbTransaction _trans)
		{
			return DeleteTreeNode(_tableName, _primaryColName, _parentColName, _primaryValue, null, _conn, _trans);
		}


		/// <summary>
		/// DeleteTreeNode(string _tableName, string _primaryColName, string _parentColName, object _primaryValue, string _where)
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static SQLData DeleteTreeNode(string _tableName,
											string _primaryColName,
											string _parentColName,
											object _primaryValue,
											string _where,
											DbConnection _conn)
		{
			return DeleteTreeNode(_tableName, _primaryColName, _parentColName, _primaryValue, _where, _conn, null);
		}


		/// <summary>
		/// DeleteTreeNode(string _tableName, string _primaryColName, string _parentColName, object _primaryValue, string _where)
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData DeleteTreeNode(string _tableName,
											string _primaryColName,
											string _parentColName,
											object _primaryValue,
											string _where,
											DbTransaction _trans)
		{
			return DeleteTreeNode(_tableName, _primaryColName, _parentColName, _primaryValue, _where, null, _trans);
		}


		/// <summary>
		/// DeleteTreeNode(string _tableName, string _primaryColName, string _parentColName, object _primaryValue, string _where)
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData DeleteTreeNode(string _tableName,
											string _primaryColName,
											string _parentColName,
											object _primaryValue,
											string _where,
											DbConnection _conn,
											DbTransaction _trans)
		{
			bool _errState = true;
			// The connection may be opened here only when no transaction is passed. With a
			// transaction, its connection replaces _conn and is never closed by this method.
			if (_trans == null)
			{
				if (_conn.State == ConnectionState.Closed)
				{
					_conn.Open();
					_errState = false;
				}
			}
			else
			{
				_conn = _trans.Connection;
			}

			try
			{
				String _primaryType = "int";
				// Any key that is not a System.String is written into the SQL unquoted through
				// ToString.
				if (_primaryValue.GetType() == typeof(String))
				{
					_primaryType = "string";
				}

				String _deleteIDS = null;
				if (_primaryType == "int")
				{//主码为数字类型

					// With self excluded, this returns the IDs from Tree.GetChildTable, already
					// quoted for string keys. Null or "" means none were found.
					String _idsWithParent = GetTreeChildNodeIDS(
																_tableName,
																_primaryColName,
																_parentColName,
																_primaryValue,
																_where,
																_conn,
																_trans,
																false);

					//仍有子节点
					if (_idsWithParent != null && _idsWithParent != "")
					{
						// For example, key column id, parent column pid, value 5 and list "7,9"
						// give "pid in ( 7,9) or id=5".
						_deleteIDS = _parentColName + " in ( " + _idsWithParent + ") or " + _primaryColName + "=" + _primaryValue.ToString();
					}
					else
					{//无子节点
						_deleteIDS = _primaryColName + "=" + _primaryValue.ToString();
					}
				}
				else
				{//主码为字符串类型
					String _idsWithParent = GetTreeChildNodeIDS(
																_tableName,
																_primaryColName,
																_parentColName,
																_primaryValue,
																_where,
																_conn,
																_trans,
																false);

					//仍有子节点
					if (_idsWithParent != null && _idsWithParent != "")
					{
						// Single quotes in the key are doubled so the value stays one SQL string
						// literal.
						_deleteIDS = _parentColName + " in ( " + _idsWithParent + ") or " + _primaryColName + "='" + _primaryValue.ToString().Replace("'", "''") + "'";
					}
					else
					{//无子节点
						_deleteIDS = _primaryColName + "='" + _primaryValue.ToString().Replace("'", "''") + "'";
					}
				}

				//拼合删除条件
				String _deleteCond = !String.IsNullOrEmpty(_where) ? _where + " and " : "";

				// The optional _where is ANDed in front, as in "DELETE FROM t WHERE deleted=0 and
				// (pid in ( 7,9) or id=5)".
				String _sqlCmd = String.Format("DELETE FROM {0} WHERE {1}({2})",
												_tableName,
												_deleteCond,
												_deleteIDS);
				DbCommand _cmd = CreateCommand(_sqlCmd, _conn, _trans);

				SQLData data = new SQLData();
				try
				{
					// data.Value is the deleted row count. A failure is rethrown with the SQL text
					// placed in m_errMessage.
					data.Value = _cmd.ExecuteNonQuery();
				}
				catch (Exception iE)
				{
					throw new Exception(
							String.Format(m_errMessage,
											"DeleteTreeNode()",
											_sqlCmd,
											iE.Message));
				}

				return data;
			}
			finally
			{
				if (_errState == false) _conn.Close();
			}
		}


		//------------------------------Save PUBLIC--------------------------------------------------

		/// <summary>
		/// SaveCustomTable
		/// </summary>
		/// <param name="_dt"></param>
		/// <param name="_conn"></param>
		/// <param name="_insertAppendCommand"></param>
		/// <returns></returns>
		public static SQLData SaveCustomTable(DataTable _dt, DbConnection _conn, String _insertAppendCommand)
		{
			// Without an AS list, columns are saved under their own DataTable names.
			return SaveCustomTable(_dt, null, _conn, null, _insertAppendCommand);
		}


		/// <summary>
		/// SaveCustomTable
		/// </summary>
		/// <param name="_dt"></param>
		/// <param name="_asFieldsList"></param>
		/// <param name="_conn"></param>
		/// <param name="_insertAppendCommand"></param>
		/// <returns></returns>
		public static SQLData SaveCustomTable(DataTable _dt, string _asFieldsList, DbConnection _conn, String _insertAppendCommand)
		{
			return SaveCustomTable(_dt, _asFieldsList, _conn, null, _insertAppendCommand);
		}


		/// <summary>
		/// SaveCustomTable
		/// </summary>
		/// <param name="_dt"></param>
		/// <param name="_trans"></param>
		/// <param name="_insertAppendCommand"></param>
		/// <returns></returns>
		public static SQLData SaveCustomTable(DataTable _dt, DbTransaction _trans, String _insertAppendCommand)
		{
			return SaveCustomTable(_dt, null, null, _trans, _insertAppendCommand);
		}


		/// <summary>
		/// SaveCustomTable
		/// </summary>
		/// <param name="_dt"></param>
		/// <param name="_asFieldsList"></param>
		/// <param name="_trans"></param>
		/// <param name="_insertAppendCommand"></param>
		/// <returns></returns>
		public static SQLData SaveCustomTable(DataTable _dt, string _asFieldsList, DbTransaction _trans, String _insertAppendCommand)
		{
			return SaveCustomTable(_dt, _asFieldsList, null, _trans, _insertAppendCommand);
		}


		/// <summary>
		/// SaveCustomTable
		/// </summary>
		/// <param name="_dt"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_insertAppendCommand"></param>
		/// <returns></returns>
		public static SQLData SaveCustomTable(DataTable _dt, DbConnection _conn, DbTransaction _trans, String _insertAppendCommand)
		{
			return SaveCustomTable(_dt, null, _conn, _trans, _insertAppendCommand);
		}


		/// <summary>
		/// SaveCustomTable
		/// </summary>
		/// <param name="_dt"></param>
		/// <param name="_asFieldsList"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_insertAppendCommand"></param>
		/// <returns></returns>
		public static SQLData SaveCustomTable(DataTable _dt, string _asFieldsList, DbConnection _conn, DbTransaction _trans, String _insertAppendCommand)
		{
			SQLData data = new SQLData();
			bool _isCheckConn = false;
			// A transaction is owned here only when none is passed in. This method then creates,
			// commits and disposes it. A transaction passed by the caller is neither committed nor
			// disposed here.
			bool _isOwnTrans = _trans == null;
			if (_trans == null)
			{
				if (_conn.State == ConnectionState.Closed)
				{
					_conn.Open();
				}
				else
				{
					// The connection was already open, so it belongs to the caller and is left
					// open afterwards.
					_isCheckConn = true;
				}
				_trans = _conn.BeginTransaction();
			}

			try
			{
				foreach (DataRow _row in _dt.Rows)
				{
					// RowError doubles as the per-row operation: "insert", "update" or "delete",
					// in any letter case. Rows with any other text, including none, are skipped.
					switch (_row.RowError.ToLower())
					{
						case "insert":
							data = Insert(_row, _asFieldsList, null, _trans, _insertAppendCommand);
							break;
						case "update":
							// Update and delete are keyed by the row's primary key, using original
							// values where they exist, so the table must have a PrimaryKey.
							data = Update(_row, _asFieldsList, GetWhereByPrimary(_row), null, _trans);
							break;
						case "delete":
							// The delete targets _dt.TableName, and Insert and Update use
							// _row.Table.TableName, so the DataTable name must be the database
							// table name.
							data = Delete(_dt.TableName, GetWhereByPrimary(_row), null, _trans);
							break;
					}
				}

				if (_isOwnTrans)
				{
					_trans.Commit();
				}
			}
			catch (Exception iE)
			{
				throw new Exception(iE.Message);
			}
			finally
			{
				if (_isOwnTrans) _trans.Dispose();      //未提交的自有事务在此回滚
				if (_isOwnTrans && (_isCheckConn == false))
				{
					_conn.Close();
				}
			}

			// Only the SQLData of the last processed row is returned. An empty table, or one whose
			// rows were all skipped, returns a fresh SQLData.
			return data;
		}


		/// <summary>
		/// 更新树状表自动编码和辅助信息
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_codeColName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_rootValue"></param>
		/// <param name="_codeLength"></param>
		/// <param name="_filter"></param>
		/// <param name="_assistList"></param>
		/// <param name="_conn"></param>
		public static void UpdateTreeNodeAssistInfo(string _tableName,
													  string _primaryColName
													  , string _parentColName
													  , string _codeColName
													  , string _levelColName
													  , object _primaryValue
													  , object _rootValue
													  , int _codeLength
													  , string _filter
													  , List<TreeTableAssistInfo> _assistList
													  , DbConnection _conn)
		{
			UpdateTreeNodeAssistInfo(_tableName, _primaryColName, _parentColName, _codeColName, _levelColName, _primaryValue, _rootValue, _codeLength, _filter, _assistList, _conn, null);
		}


		/// <summary>
		/// 更新树状表自动编码和辅助信息
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_codeColName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_rootValue"></param>
		/// <param name="_codeLength"></param>
		/// <param name="_filter"></param>
		/// <param name="_assistList"></param>
		/// <param name="_trans"></param>
		public static void UpdateTreeNodeAssistInfo(string _tableName,	string _primaryColName	, string _parentColName	, string _codeColName
													, string _levelColName, object _primaryValue , object _rootValue , int _codeLength
													, string _filter, List<TreeTableAssistInfo> _assistList	, DbTransaction _trans)
		{
			UpdateTreeNodeAssistInfo(_tableName, _primaryColName, _parentColName, _codeColName, _levelColName, _primaryValue,
								_rootValue, _codeLength, _filter, _assistList, null, _trans);
		}


		/// <summary>
		///  更新树状编码
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_idColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_codeColName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_updateTimeColName"></param>
		/// <param name="_orderBy"></param>
		/// <param name="_rootValue"></param>
		/// <param name="_minCodeLen"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		public static void UpdateTreeNodeAutoCodeAndAssistInfo(string _tableName,
														string _primaryColName,
														string _idColName,
														string _parentColName,
														string _codeColName,
														string _levelColName,
														string _updateTimeColName,
														string _orderBy,
														object _rootValue,
														int _minCodeLen,
														string _filter,
														DbConnection _conn)
		{
			UpdateTreeNodeAutoCodeAndAssistInfo(_tableName, _primaryColName, _idColName, _parentColName, _codeColName, _levelColName,
												_updateTimeColName, _orderBy, _rootValue, _minCodeLen, _filter, _conn, null);
		}


		/// <summary>
		///  更新树状编码
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_idColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_codeColName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_updateTimeColName"></param>
		/// <param name="_orderBy"></param>
		/// <param name="_rootValue"></param>
		/// <param name="_minCodeLen"></param>
		/// <param name="_filter"></param>
		/// <param name="_trans"></param>
		public static void UpdateTreeNodeAutoCodeAndAssistInfo(string _tableName,
														string _primaryColName,
														string _idColName,
														string _parentColName,
														string _codeColName,
														string _levelColName,
														string _updateTimeColName,
														string _orderBy,
														object _rootValue,
														int _minCodeLen,
														string _filter,
														DbTransaction _trans)
		{
			UpdateTreeNodeAutoCodeAndAssistInfo(_tableName, _primaryColName, _idColName, _parentColName, _codeColName, _levelColName,
												_updateTimeColName, _orderBy, _rootValue, _minCodeLen, _filter, null, _trans);
		}


		/// <summary>
		/// create table
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtSrc"></param>
		/// <param name="_isDisableAutoIncrease"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DataTable CreateTable(string _dbTableName, DataTable _dtSrc, bool _isDisableAutoIncrease, DbConnection _conn)
		{
			DataTable _dt = GetTableStruct(_dbTableName, _conn);
			Table.ImportTable(_dt, _dtSrc, _isDisableAutoIncrease);
			return _dt;
		}


		/// <summary>
		/// 拆分表：插入，更新，删除
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_autoIncreaseColName"></param>
		/// <param name="_dtSrc"></param>
		/// <param name="_statusColName"></param>
		/// <param name="_newValue"></param>
		/// <param name="_deleteValue"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static SplitData SplitTable(string _dbTableName, string _autoIncreaseColName, DataTable _dtSrc, string _statusColName, String _newValue, String _deleteValue, DbConnection _conn)
		{
			DataTable _insertTable = GetTableStruct(_dbTableName, _conn);
			DataTable _updateTable = _insertTable.Clone();
			DataTable _deleteTable = _insertTable.Clone();
			int _startValue = 0;

			foreach (DataRow _row in _dtSrc.Rows)
			{
				// Rows are sorted by their status text: _newValue goes to the insert table,
				// _deleteValue to the delete table, and any other value to the update table.
				String _st = _row[_statusColName].ToString();
				if (_st.Equals(_newValue))
				{
					DataRow _newRow = _insertTable.NewRow();
					// NewRow followed by Rows.Add makes each insert row Added. ImportRow, used for
					// the other two tables, keeps the source row's state and values.
					Table.CopyRow(_row, _newRow);

					if (!String.IsNullOrEmpty(_autoIncreaseColName))
					{
						// New rows get 0, 1, 2 and so on in the auto-increment column in source
						// order, so each value is distinct within the insert table.
						_newRow[_autoIncreaseColName] = _startValue++;
					}
					_insertTable.Rows.Add(_newRow);
				}
				else if (_st.Equals(_deleteValue))
				{
					_deleteTable.ImportRow(_row);
				}
				else
				{
					_updateTable.ImportRow(_row);
				}
			}

			SplitData _splitData = new SplitData();
			_splitData.InsertTable = _insertTable;
			_splitData.UpdateTable = _updateTable;
			_splitData.DeleteTable = _deleteTable;

			return _splitData;
		}


		/// <summary>
		/// 拆分表：插入，更新，删除
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_autoIncreaseColName"></param>
		/// <param name="_dtSrc"></param>
		/// <param name="_statusColName"></param>
		/// <param name="_newValue"></param>
		/// <param name="_deleteValue"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SplitData SplitTable(string _dbTableName, string _autoIncreaseColName, DataTable _dtSrc, string _statusColName, String _newValue, String _deleteValue, DbTransaction _trans)
		{
			DataTable _insertTable = GetTableStruct(_dbTableName, _trans);
			DataTable _updateTable = _insertTable.Clone();
			DataTable _deleteTable = _insertTable.Clone();
			int _startValue = 0;

			foreach (DataRow _row in _dtSrc.Rows)
			{
				String _st = _row[_statusColName].ToString();
				if (_st.Equals(_newValue))
				{
					DataRow _newRow = _insertTable.NewRow();
					Table.CopyRow(_row, _newRow);

					if (!String.IsNullOrEmpty(_autoIncreaseColName))
					{
						_newRow[_autoIncreaseColName] = _startValue++;
					}
					_insertTable.Rows.Add(_newRow);
				}
				else if (_st.Equals(_deleteValue))
				{
					_deleteTable.ImportRow(_row);
				}
				else
				{
					_updateTable.ImportRow(_row);
				}
			}

			SplitData _splitData = new SplitData();
			_splitData.InsertTable = _insertTable;
			_splitData.UpdateTable = _updateTable;
			_splitData.DeleteTable = _deleteTable;

			return _splitData;
		}


		/// <summary>
		/// 执行SQL命令返回受影响的行数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static SQLData Execute(string _sqlStr, DbConnection _conn)
		{
			return Execute(_sqlStr, null, _conn, null);
		}


		/// <summary>
		/// 执行SQL命令返回受影响的行数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Execute(string _sqlStr, DbTransaction _trans)
		{
			return Execute(_sqlStr, null, null, _trans);
		}


		/// <summary>
		/// 执行SQL命令返回受影响的行数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Execute(string _sqlStr, DbConnection _conn, DbTransaction _trans)
		{
			return Execute(_sqlStr, null, _conn, _trans);
		}


		/// <summary>
		/// 执行SQL命令返回受影响的行数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_parameters"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static SQLData Execute(String _sqlStr, List<DbParameter> _parameters, DbConnection _conn)
		{
			return Execute(_sqlStr, _parameters, _conn, null);
		}


		/// <summary>
		/// 执行SQL命令返回受影响的行数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_parameters"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Execute(String _sqlStr, List<DbParameter> _parameters, DbTransaction _trans)
		{
			return Execute(_sqlStr, _parameters, null, _trans);
		}


		/// <summary>
		/// 执行SQL命令返回受影响的行数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_parameters"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static SQLData Execute(String _sqlStr, List<DbParameter> _parameters, DbConnection _conn, DbTransaction _trans)
		{
			// With only a transaction passed, its connection is used, so one of the two must be
			// non-null.
			if (_conn == null)
			{
				_conn = _trans.Connection;
			}
			DbCommand _cmd = CreateCommand(_sqlStr, _conn, _trans);
			CopyParameters(_cmd, _parameters);

			SQLData data = new SQLData();
			bool errState = true;
			try
			{
				if (_conn.State == ConnectionState.Closed)
				{
					_conn.Open();
					errState = false;
				}

				data.Value = _cmd.ExecuteNonQuery();
			}
			catch (System.Exception iE)
			{
				throw new System.Exception(String.Format(m_errMessage, "Execute()", _sqlStr, iE.Message));
			}
			finally
			{
				if (errState == false) _conn.Close();
			}

			return data;
		}


		/// <summary>
		/// GetFieldList
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static string GetFieldList(string _dbTableName, DbConnection _conn)
		{
			return GetFieldList(_dbTableName, _conn, null);
		}


		/// <summary>
		/// GetFieldList
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static string GetFieldList(string _dbTableName, DbTransaction _trans)
		{
			return GetFieldList(_dbTableName, null, _trans);
		}


		/// <summary>
		/// GetFieldList
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static string GetFieldList(string _dbTableName, DbConnection _conn, DbTransaction _trans)
		{
			DataTable _dt1 = null;
			if (_trans == null)
			{
				_dt1 = GetTableStruct(_dbTableName, _conn);
			}
			else
			{
				_dt1 = GetTableStruct(_dbTableName, _trans);
			}

			// For example, columns id and name give "[id],[name]". The columns come from
			// GetTableStruct with "*".
			StringBuilder _fieldList1 = new StringBuilder("[" + _dt1.Columns[0].ColumnName + "]");
			for (int _idx1 = 1; _idx1 < _dt1.Columns.Count; _idx1++)
			{
				_fieldList1.Append(",[" + _dt1.Columns[_idx1].ColumnName + "]");
			}

			return _fieldList1.ToString();
		}


		/// <summary>
		/// 获得指定条件的IDS
		/// </summary>
		/// <param name="_dbTableName">表名称</param>
		/// <param name="_idColName">ID字段名</param>
		/// <param name="_where">Where条件</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_isAttachmentSign">是否加'号</param>
		/// <returns>带带撇号，按逗号隔开的IDS</returns>
		public static string GetIDS(string _dbTableName,
									string _idColName,
									string _where,
									DbConnection _conn,
									Boolean _isAttachmentSign)
		{
			return GetIDS(_dbTableName, _idColName, _where, _conn, null, _isAttachmentSign);
		}


		/// <summary>
		/// 获得指定条件的IDS
		/// </summary>
		/// <param name="_dbTableName">表名称</param>
		/// <param name="_idColName">ID字段名</param>
		/// <param name="_where">Where条件</param>
		/// <param name="_trans">事务</param>
		/// <param name="_isAttachmentSign">是否加'号</param>
		/// <returns>带带撇号，按逗号隔开的IDS</returns>
		public static string GetIDS(string _dbTableName,
									string _idColName,
									string _where,
									DbTransaction _trans,
									Boolean _isAttachmentSign)
		{
			return GetIDS(_dbTableName, _idColName, _where, null, _trans, _isAttachmentSign);
		}


		/// <summary>
		/// 获得指定条件的IDS
		/// </summary>
		/// <param name="_dbTableName">表名称</param>
		/// <param name="_idColName">ID字段名</param>
		/// <param name="_where">Where条件</param>
		/// <param name="_conn">数据库连接</param>
		/// <param name="_trans">事务</param>
		/// <param name="_isAttachmentSign">是否加'号</param>
		/// <returns>带带撇号，按逗号隔开的IDS</returns>
		public static string GetIDS(string _dbTableName,
									string _idColName,
									string _where,
									DbConnection _conn,
									DbTransaction _trans,
									Boolean _isAttachmentSign)
		{
			// Only distinct values are returned, and the where clause must be non-empty.
			string _sqlStr = String.Format("select distinct({0}) from {1} where {2}", _idColName, _dbTableName, _where);

			DataTable _dt1 = Select(_sqlStr, _conn, _trans, false).Table;

			return Table.GetIDS(_dt1, _idColName, _isAttachmentSign);
		}


		/// <summary>
		/// 查询总记录数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static int GetRecNum(string _sqlStr, DbConnection _conn)
		{
			return GetRecNum(_sqlStr, null, _conn, null, null);
		}


		/// <summary>
		/// 查询总记录数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static int GetRecNum(string _sqlStr, DbTransaction _trans)
		{
			return GetRecNum(_sqlStr, null, null, _trans, null);
		}


		/// <summary>
		/// 查询总记录数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static int GetRecNum(string _sqlStr, DbConnection _conn, DbTransaction _trans)
		{
			return GetRecNum(_sqlStr, null, _conn, _trans, null);
		}


		/// <summary>
		/// 查询总记录数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_parameters"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static int GetRecNum(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn)
		{
			return GetRecNum(_sqlStr, _parameters, _conn, null, null);
		}


		/// <summary>
		/// 查询总记录数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_parameters"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static int GetRecNum(string _sqlStr, List<DbParameter> _parameters, DbTransaction _trans)
		{
			return GetRecNum(_sqlStr, _parameters, null, _trans, null);
		}


		/// <summary>
		/// 查询总记录数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_parameters"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static int GetRecNum(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, DbTransaction _trans)
		{
			return GetRecNum(_sqlStr, _parameters, _conn, _trans, null);
		}


		/// <summary>
		/// 查询总记录数
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_parameters"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_fromTag"></param>
		/// <returns></returns>
		protected static int GetRecNum(string _sqlStr, List<DbParameter> _parameters, DbConnection _conn, DbTransaction _trans, string _fromTag)
		{
			// _fromTag marks where the FROM clause starts, and its first occurrence is used, so a
			// " from " inside the select list would be taken instead.
			_fromTag = String.IsNullOrEmpty(_fromTag) ? " from " : _fromTag;
			string _countSql = "";
			//有分组
			if (_sqlStr.ToLower().IndexOf("group by") <= 0 && _sqlStr.ToLower().IndexOf("union") <= 0)
			{
				//有order by
				if (_sqlStr.ToLower().LastIndexOf("order by ") > 0)
				{
					// This branch handles queries where "group by" and "union" are absent or
					// appear only at index 0. The count runs over the original FROM and WHERE
					// part, and the last ORDER BY is dropped. For example, "select a from t where
					// x=1 order by a" becomes " Select Count(*)  from t where x=1 ".
					_countSql = " Select Count(*) " + _sqlStr.Substring(_sqlStr.ToLower().IndexOf(_fromTag), _sqlStr.ToLower().LastIndexOf("order by ") - _sqlStr.ToLower().IndexOf(_fromTag));
				}
				else
				{
					// Without ORDER BY, everything from the FROM tag to the end is kept.
					_countSql = " Select Count(*) " + _sqlStr.Substring(_sqlStr.ToLower().IndexOf(_fromTag));
				}
			}
			else
			{
				// Grouped or unioned queries are wrapped as a derived table instead, because
				// counting over their FROM part would give one count per group. SQLite is
				// recognised by the connection's type name.
				if ((_conn != null && _conn.GetType().Name.IndexOf("SQLite") >= 0)
					|| (_trans != null && _trans.Connection.GetType().Name.IndexOf("SQLite") >= 0))
				{
					// SQLite takes a LIMIT clause appended after the inner query.
					_countSql = String.Format(" Select Count(*) from ({0}) com_temp", _sqlStr + " limit 99999999999999");
				}
				else
				{
					// SQL Server rejects ORDER BY inside a derived table unless TOP is present.
					// The first six characters, which must be "select", are replaced by "Select
					// top" and a bound, so "select a from t group by a" becomes "Select top
					// 99999999999999 a from t group by a".
					_countSql = String.Format(" Select Count(*) from ({0}) com_temp", "Select top 99999999999999" + _sqlStr.Substring(6));
				}
			}

			SQLData sd = null;
			if (_trans != null)
			{
				sd = Select(_countSql, _parameters, _trans, false);
			}
			else
			{
				sd = Select(_countSql, _parameters, _conn, false);
			}

			int _recNum = 0;
			if (sd.Value == null)
			{
				// A null Value is treated as failure and its ErrMessage is thrown. Otherwise the
				// count is converted to Int32.
				throw new Exception(sd.ErrMessage);
			}
			_recNum = Convert.ToInt32(sd.Value);

			return _recNum;
		}


		/// <summary>
		/// 取得该字段的最大值
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_colName"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static Int64 GetMaxValue(string _tableName,
								String _colName,
								String _where,
								DbConnection _conn)
		{
			return GetMaxValue(_tableName, _colName, _where, _conn, null);
		}


		/// <summary>
		/// 取得该字段的最大值
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_colName"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static Int64 GetMaxValue(string _tableName,
						String _colName,
						String _where,
						DbTransaction _trans)
		{
			return GetMaxValue(_tableName, _colName, _where, null, _trans);
		}


		/// <summary>
		/// 取得该字段的最大值
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_colName"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		private static Int64 GetMaxValue(string _tableName,
						String _colName,
						String _where,
						DbConnection _conn,
						DbTransaction _trans)
		{
			bool _errState = true;
			// A transaction's connection replaces _conn. It is opened only if closed, and then
			// closed again in finally.
			if (_trans != null)
			{
				_conn = _trans.Connection;
				_errState = true;
			}
			if (_conn.State == ConnectionState.Closed)
			{
				_conn.Open();
				_errState = false;
			}

			String _sqlStr = String.Format("select Max({0}) From {1}", _colName, _tableName);
			if (!String.IsNullOrEmpty(_where))
			{
				_sqlStr = _sqlStr + " where " + _where;
			}
			DbCommand _cmd = CreateCommand(_sqlStr, _conn, _trans);
			Int64 _value = 0;

			try
			{
				Object _obj = _cmd.ExecuteScalar();
				// DBNull, from no rows or only NULLs, yields 0. The maximum is parsed as Int64
				// from its text, so a non-integer maximum makes the call fail with m_errMessage.
				if (_obj != System.DBNull.Value)
				{
					_value = Int64.Parse(_obj.ToString());
				}
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "GetMaxValue()", _sqlStr, iE.Message));
			}
			finally
			{
				if (_errState == false) _conn.Close();
			}

			return _value;
		}


		/// <summary>
		/// <T>GetValue(string _tableName, string _colName, string _filter, DbConnection _conn)</T>
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_colName"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		/// <param name="_nullValue"></param>
		/// <returns></returns>
		public static T GetValue<T>(string _tableName,
								string _colName,
								string _filter,
								DbConnection _conn,
								T _nullValue)
		{
			return GetValue<T>(_tableName, _colName, _filter, _conn, null, _nullValue);
		}


		/// <summary>
		/// GetValue(string _tableName, string _colName, string _filter, DbTransaction _trans)
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_colName"></param>
		/// <param name="_filter"></param>
		/// <param name="_trans"></param>
		/// <param name="_nullValue"></param>
		/// <returns></returns>
		public static T GetValue<T>(string _tableName,
							string _colName,
							string _filter,
							DbTransaction _trans,
							T _nullValue)
		{
			return GetValue<T>(_tableName, _colName, _filter, null, _trans, _nullValue);
		}


		/// <summary>
		/// <T>GetValue(string _tableName, string _colName, string _filter, DbConnection _conn, DbTransaction _trans)</T>
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_colName"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_nullValue"></param>
		/// <returns></returns>
		public static T GetValue<T>(string _tableName,
							string _colName,
							string _filter,
							DbConnection _conn,
							DbTransaction _trans,
							T _nullValue)
		{
			bool errState = true;
			if (_trans != null)
			{
				_conn = _trans.Connection;
				errState = true;
			}
			if (_conn.State == ConnectionState.Closed)
			{
				_conn.Open();
				errState = false;
			}

			String _sqlStr = "";
			if (!String.IsNullOrEmpty(_filter))
			{
				_sqlStr = String.Format("select {0} From {1} where {2}", _colName, _tableName, _filter);
			}
			else
			{
				_sqlStr = String.Format("select {0} From {1}", _colName, _tableName);
			}
			DbCommand _cmd = CreateCommand(_sqlStr, _conn, _trans);
			T _returnValue = _nullValue;

			try
			{
				Object _obj = _cmd.ExecuteScalar();
				if (_obj != null && _obj != System.DBNull.Value)
				{
					// ExecuteScalar gives the first column of the first row, and (T) is an
					// unboxing cast, so T must be the exact stored type; an int column read as
					// long fails. Null or DBNull returns _nullValue.
					_returnValue = (T)_obj;
				}
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "GetValue<T>()", _sqlStr, iE.Message));
			}
			finally
			{
				if (errState == false) _conn.Close();
			}

			return _returnValue;
		}


		//---------------------------Get Tree--------------------------------------

		/// <summary>
		/// 获得子集IDS
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static string GetTreeChildNodeIDS(
													string _tableName,
													string _primaryColName,
													string _parentColName,
													object _primaryValue,
													DbConnection _conn)
		{
			return GetTreeChildNodeIDS(_tableName, _primaryColName, _parentColName, _primaryValue,
										null, _conn, null, false);
		}


		/// <summary>
		/// 获得子集IDS
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static string GetTreeChildNodeIDS(string _tableName,
											string _primaryColName,
											string _parentColName,
											object _primaryValue,
											DbTransaction _trans)
		{
			return GetTreeChildNodeIDS(_tableName, _primaryColName, _parentColName, _primaryValue,
										null, null, _trans, false);
		}


		/// <summary>
		/// 获得子集IDS
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static string GetTreeChildNodeIDS(
													string _tableName,
													string _primaryColName,
													string _parentColName,
													object _primaryValue,
													DbConnection _conn,
													DbTransaction _trans)
		{
			return GetTreeChildNodeIDS(_tableName, _primaryColName, _parentColName, _primaryValue,
										null, _conn, _trans, false);
		}


		/// <summary>
		/// 获得子集IDS
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static string GetTreeChildNodeIDS(
													string _tableName,
													string _primaryColName,
													string _parentColName,
													object _primaryValue,
													string _where,
													DbConnection _conn)
		{
			return GetTreeChildNodeIDS(_tableName, _primaryColName, _parentColName, _primaryValue,
										_where, _conn, null, false);
		}


		/// <summary>
		/// 获得子集IDS
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static string GetTreeChildNodeIDS(
													string _tableName,
													string _primaryColName,
													string _parentColName,
													object _primaryValue,
													string _where,
													DbTransaction _trans)
		{
			return GetTreeChildNodeIDS(_tableName, _primaryColName, _parentColName, _primaryValue,
										_where, null, _trans, false);
		}


		/// <summary>
		/// 获得子集IDS
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <returns></returns>
		protected static string GetTreeChildNodeIDS(
													string _tableName,
													string _primaryColName,
													string _parentColName,
													object _primaryValue,
													string _where,
													DbConnection _conn,
													DbTransaction _trans,
													bool _isIncludeSelf)
		{
			// Only the key and parent columns are read, but every row passing _where is loaded
			// into memory, and the subtree is worked out by Tree.GetChildTable.
			String _sqlStr = String.Format("select {0}, {1} from {2}", _primaryColName, _parentColName, _tableName);
			if (!String.IsNullOrEmpty(_where)) _sqlStr = _sqlStr + " where " + _where;

			bool _errState = true;
			// The connection is opened here only without a transaction, and _errState false means
			// this call must close it.
			if (_trans == null)
			{
				if (_conn.State == ConnectionState.Closed)
				{
					_conn.Open();
					_errState = false;
				}
			}
			else
			{
				_conn = _trans.Connection;
			}

			try
			{
				DataTable _srcTbl = null;
				if (_trans != null)
				{
					_srcTbl = Select(_sqlStr, _trans, false).Table;
				}
				else
				{
					_srcTbl = Select(_sqlStr, _conn, false).Table;
				}
				DataTable _dt = Tree.GetChildTable(_primaryValue, _srcTbl.DefaultView, _primaryColName, _parentColName, true);
				if (_dt == null)
				{
					// Null means Tree.GetChildTable returned no table. DeleteTreeNode treats null
					// and "" alike as no descendants.
					return null;
				}

				String _primaryType = "int";
				// String keys are quoted with doubled single quotes, and keys of every other type
				// are listed bare. For example, keys a'b and c give "'a''b','c'", while 7 and 9
				// give "7,9".
				if (_primaryValue.GetType() == typeof(String))
				{
					_primaryType = "string";
				}

				String _ids = "";
				if (_dt.Rows.Count > 0)
				{
					if (_primaryType == "int")
					{
						_ids = _dt.Rows[0][_primaryColName].ToString();
					}
					else
					{
						_ids = "'" + _dt.Rows[0][_primaryColName].ToString().Replace("'", "''") + "'";
					}
				}

				#region Merge IDS
				for (int _idx1 = 1; _idx1 < _dt.Rows.Count; _idx1++)
				{
					if (_primaryType == "int")
					{
						_ids += "," + _dt.Rows[_idx1][_primaryColName].ToString();
					}
					else
					{
						_ids += ",'" + _dt.Rows[_idx1][_primaryColName].ToString().Replace("'", "''") + "'";
					}
				}
				#endregion

				// If the first key renders as an empty string, the merged list starts with a
				// comma, which is removed here.
				if (_ids != "" && _ids.Substring(0, 1) == ",") _ids = _ids.Substring(1);

				if (_isIncludeSelf)
				{
					String _selfId = _primaryValue.ToString();
					if (_primaryType != "int") _selfId = "'" + _selfId.Replace("'", "''") + "'";
					// With _isIncludeSelf the start node is put first, as in "5,7,9", or stands
					// alone when there are no descendants.
					_ids = String.IsNullOrEmpty(_ids) ? _selfId : _selfId + "," + _ids;
				}

				return _ids;
			}
			finally
			{
				if (_errState == false)
				{
					_conn.Close();
				}
			}
		}


		/// <summary>
		/// Select Tree Child Node
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_conn"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DataTable SelectByNodeId(object _primaryValue,
											   string _sqlStr,
											   string _primaryName,
											   string _parentName,
											   string _levelColName,
											   DbConnection _conn,
											   bool _isIncludeSelf,
											   bool _isAddWithKey)
		{
			// The whole query result is loaded, then narrowed in memory by Tree.GetChildTable.
			DataTable _srcTbl = Select(_sqlStr, _conn, _isAddWithKey).Table;
			return Tree.GetChildTable(_primaryValue, _srcTbl.DefaultView, _primaryName, _parentName, _levelColName, _isIncludeSelf);
		}


		/// <summary>
		/// Select Tree Child Node
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_trans"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DataTable SelectByNodeId(object _primaryValue,
											   string _sqlStr,
											   string _primaryName,
											   string _parentName,
											   string _levelColName,
											   DbTransaction _trans,
											   bool _isIncludeSelf,
											   bool _isAddWithKey)
		{
			DataTable _srcTbl = Select(_sqlStr, _trans, _isAddWithKey).Table;
			return Tree.GetChildTable(_primaryValue, _srcTbl.DefaultView, _primaryName, _parentName, _levelColName, _isIncludeSelf);
		}


		/// <summary>
		/// Select Tree Child Node
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DataTable SelectByNodeId(object _primaryValue,
											string _sqlStr,
											string _primaryName,
											string _parentName,
											string _levelColName,
											DbConnection _conn,
											DbTransaction _trans,
											bool _isIncludeSelf,
											bool _isAddWithKey)
		{
			DataTable _srcTbl = Select(_sqlStr, _conn, _trans, _isAddWithKey).Table;
			return Tree.GetChildTable(_primaryValue, _srcTbl.DefaultView, _primaryName, _parentName, _levelColName, _isIncludeSelf);
		}



		/// <summary>
		/// Select Tree Child Node - 带分页
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_conn"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_pageIndex"></param>
		/// <param name="_pageSize"></param>
		/// <param name="_isAddKey"></param>
		/// <returns></returns>
		public static PaginationData SelectByNodeId(object _primaryValue,
											   string _sqlStr,
											   string _primaryName,
											   string _parentName,
											   string _levelColName,
											   DbConnection _conn,
											   bool _isIncludeSelf,
											   int _pageIndex, int _pageSize,
											   bool _isAddKey)
		{
			DataTable dt = SelectByNodeId(_primaryValue, _sqlStr, _primaryName, _parentName, _levelColName, _conn, _isIncludeSelf, _isAddKey);
			DataTable pageTable = dt.Clone();
			// Pages are 1-based. For example, page 3 of size 10 covers rows 20 to 29, with
			// endIndex clamped to the row count, and a start past the end gives an empty page.
			// RecNum is the full child count, not the page size.
			int startIndex = (_pageIndex - 1) * _pageSize;
			int endIndex;
			if (startIndex + _pageSize > dt.Rows.Count)
			{
				endIndex = dt.Rows.Count;
			}
			else
			{
				endIndex = startIndex + _pageSize;
			}

			for (int k = startIndex; k < endIndex; k++)
			{
				pageTable.ImportRow(dt.Rows[k]);
			}

			PaginationData p = new PaginationData();
			p.PageIndex = _pageIndex;
			p.PageSize = _pageSize;
			p.RecNum = dt.Rows.Count;
			p.Table = pageTable;

			return p;
		}


		/// <summary>
		/// Select Tree Child Node - 带分页
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_trans"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_pageIndex"></param>
		/// <param name="_pageSize"></param>
		/// <param name="_isAddKey"></param>
		/// <returns></returns>
		public static PaginationData SelectByNodeId(object _primaryValue,
											   string _sqlStr,
											   string _primaryName,
											   string _parentName,
											   string _levelColName,
											   DbTransaction _trans,
											   bool _isIncludeSelf,
											   int _pageIndex, int _pageSize,
											   bool _isAddKey)
		{
			DataTable dt = SelectByNodeId(_primaryValue, _sqlStr, _primaryName, _parentName, _levelColName, _trans, _isIncludeSelf, _isAddKey);
			DataTable pageTable = dt.Clone();
			int startIndex = (_pageIndex - 1) * _pageSize;
			int endIndex;
			if (startIndex + _pageSize > dt.Rows.Count)
			{
				endIndex = dt.Rows.Count;
			}
			else
			{
				endIndex = startIndex + _pageSize;
			}

			for (int k = startIndex; k < endIndex; k++)
			{
				pageTable.ImportRow(dt.Rows[k]);
			}

			PaginationData p = new PaginationData();
			p.PageIndex = _pageIndex;
			p.PageSize = _pageSize;
			p.RecNum = dt.Rows.Count;
			p.Table = pageTable;

			return p;
		}


		/// <summary>
		/// Select Tree Child Node
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_parameters"></param>
		/// <param name="_conn"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DataTable SelectByNodeId(object _primaryValue,
											   string _sqlStr,
											   string _primaryName,
											   string _parentName,
											   string _levelColName,
											   List<DbParameter> _parameters,
											   DbConnection _conn,
											   bool _isIncludeSelf,
											   bool _isAddWithKey)
		{
			DataTable _srcTbl = Select(_sqlStr, _parameters, _conn, _isAddWithKey).Table;
			return Tree.GetChildTable(_primaryValue, _srcTbl.DefaultView, _primaryName, _parentName, _levelColName, _isIncludeSelf);
		}


		/// <summary>
		/// Select Tree Child Node
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_parameters"></param>
		/// <param name="_trans"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DataTable SelectByNodeId(object _primaryValue,
											   string _sqlStr,
											   string _primaryName,
											   string _parentName,
											   string _levelColName,
											   List<DbParameter> _parameters,
											   DbTransaction _trans,
											   bool _isIncludeSelf,
											   bool _isAddWithKey)
		{
			DataTable _srcTbl = Select(_sqlStr, _parameters, _trans, _isAddWithKey).Table;
			return Tree.GetChildTable(_primaryValue, _srcTbl.DefaultView, _primaryName, _parentName, _levelColName, _isIncludeSelf);
		}


		/// <summary>
		/// Select Tree Child Node
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_parameters"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DataTable SelectByNodeId(object _primaryValue,
											string _sqlStr,
											string _primaryName,
											string _parentName,
											string _levelColName,
											List<DbParameter> _parameters,
											DbConnection _conn,
											DbTransaction _trans,
											bool _isIncludeSelf,
											bool _isAddWithKey)
		{
			DataTable _srcTbl = Select(_sqlStr, _parameters, _conn, _trans, _isAddWithKey).Table;
			return Tree.GetChildTable(_primaryValue, _srcTbl.DefaultView, _primaryName, _parentName, _levelColName, _isIncludeSelf);
		}

		/// <summary>
		/// Select Tree Child Node - 带分页
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_parameters"></param>
		/// <param name="_conn"></param>
		/// <param name="_pageIndex"></param>
		/// <param name="_pageSize"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_isAddKey"></param>
		/// <returns></returns>
		public static PaginationData SelectByNodeId(object _primaryValue,
											   string _sqlStr,
											   string _primaryName,
											   string _parentName,
											   string _levelColName, List<DbParameter> _parameters,
											   DbConnection _conn,
											   int _pageIndex, int _pageSize,
											   bool _isIncludeSelf,
											   bool _isAddKey)
		{
			DataTable dt = SelectByNodeId(_primaryValue, _sqlStr, _primaryName, _parentName, _levelColName, _parameters, _conn, _isIncludeSelf, _isAddKey);
			DataTable pageTable = dt.Clone();
			int startIndex = (_pageIndex - 1) * _pageSize;
			int endIndex;
			if (startIndex + _pageSize > dt.Rows.Count)
			{
				endIndex = dt.Rows.Count;
			}
			else
			{
				endIndex = startIndex + _pageSize;
			}

			for (int k = startIndex; k < endIndex; k++)
			{
				pageTable.ImportRow(dt.Rows[k]);
			}

			PaginationData p = new PaginationData();
			p.PageIndex = _pageIndex;
			p.PageSize = _pageSize;
			p.RecNum = dt.Rows.Count;
			p.Table = pageTable;

			return p;
		}


		/// <summary>
		/// Select Tree Child Node - 带分页
		/// </summary>
		/// <param name="_primaryValue"></param>
		/// <param name="_sqlStr"></param>
		/// <param name="_primaryName"></param>
		/// <param name="_parentName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_parameters"></param>
		/// <param name="_trans"></param>
		/// <param name="_isIncludeSelf"></param>
		/// <param name="_pageIndex"></param>
		/// <param name="_pageSize"></param>
		/// <param name="_isAddKey"></param>
		/// <returns></returns>
		public static PaginationData SelectByNodeId(object _primaryValue,
											   string _sqlStr,
											   string _primaryName,
											   string _parentName,
											   string _levelColName,
											   List<DbParameter> _parameters,
											   DbTransaction _trans,
											   bool _isIncludeSelf,
											   int _pageIndex,
											   int _pageSize, bool _isAddKey)
		{
			DataTable dt = SelectByNodeId(_primaryValue, _sqlStr, _primaryName, _parentName, _levelColName, _parameters, _trans, _isIncludeSelf, _isAddKey);
			DataTable pageTable = dt.Clone();
			int startIndex = (_pageIndex - 1) * _pageSize;
			int endIndex;
			if (startIndex + _pageSize > dt.Rows.Count)
			{
				endIndex = dt.Rows.Count;
			}
			else
			{
				endIndex = startIndex + _pageSize;
			}

			for (int k = startIndex; k < endIndex; k++)
			{
				pageTable.ImportRow(dt.Rows[k]);
			}

			PaginationData p = new PaginationData();
			p.PageIndex = _pageIndex;
			p.PageSize = _pageSize;
			p.RecNum = dt.Rows.Count;
			p.Table = pageTable;

			return p;
		}


		//-------------------------- PRIVATE FUNCTION --------------------------------


		/// <summary>
		/// 获得路径上的各节点ID，节点ID以逗号(,)为间隔
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static String GetPathIds(string _tableName,
							string _primaryColName,
							string _parentColName,
							object _primaryValue,
							String _where,
							DbConnection _conn)
		{
			return GetPathIds(_tableName, _primaryColName, _parentColName, _primaryValue, _where, _conn, null);
		}


		/// <summary>
		/// 获得路径上的各节点ID，节点ID以逗号(,)为间隔
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static String GetPathIds(string _tableName,
							string _primaryColName,
							string _parentColName,
							object _primaryValue,
							String _where,
							DbTransaction _trans)
		{
			return GetPathIds(_tableName, _primaryColName, _parentColName, _primaryValue, _where, null, _trans);
		}


		/// <summary>
		/// 获得路径上的各节点ID，节点ID以逗号(,)为间隔
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		private static String GetPathIds(string _tableName,
							string _primaryColName,
							string _parentColName,
							object _primaryValue,
							String _where,
							DbConnection _conn,
							DbTransaction _trans)
		{
			String _sqlStr = String.Format("select {0},{1} from {2}", _primaryColName, _parentColName, _tableName);
			if (!String.IsNullOrEmpty(_where))
			{
				_sqlStr = _sqlStr + " where " + _where;
			}

			bool _errState = true;
			if (_trans == null && _conn.State == ConnectionState.Closed)
			{
				_conn.Open();
				_errState = false;
			}

			String _pathIds = "";
			try
			{
				DataTable _srcTbl = Select(_sqlStr, _conn, _trans, false).Table;
				Dictionary<string, string> _hashTable = new Dictionary<string, string>();
				foreach (DataRow _row in _srcTbl.Rows)
				{
					// Dictionary.Add throws on a repeated key, so primary values must be unique as
					// text within the filtered rows.
					_hashTable.Add(_row[_primaryColName].ToString(), _row[_parentColName].ToString());
				}

				StringBuilder _pathIdsBuilder = new StringBuilder();
				string _nextValue = "";
				if (_primaryValue != null) _nextValue = _primaryValue.ToString();
				// The walk follows parent links from the start node until a parent is not itself a
				// key. The links must not form a cycle, or the loop never ends. For example, 5→3,
				// 3→1 and 1→"" yield ",5,3,1".
				while (_hashTable.ContainsKey(_nextValue))
				{
					_pathIdsBuilder.Append("," + _nextValue);
					_nextValue = _hashTable[_nextValue];
				}
				_pathIds = _pathIdsBuilder.ToString();
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "UpdateTreeNodeAssistInfo()", "none", iE.Message));
			}
			finally
			{
				if (_errState == false) _conn.Close();
			}

			// The leading comma is dropped, giving "5,3,1". An unknown or null start node returns
			// "".
			return String.IsNullOrEmpty(_pathIds) ? "" : _pathIds.Substring(1);
		}


		//--------------------------------- PUBLIC SAVE FUNCTION --------------------

		/// <summary>
		/// Save data to database
		/// </summary>
		/// <param name="_dtSrc">data table</param>
		/// <param name="_conn">connection</param>
		/// <returns>update records number</returns>
		public static int SaveTable(DataTable _dtSrc, DbConnection _conn)
		{
			bool _errState = true;
			int _recNum = 0;
			if (_conn.State == ConnectionState.Closed)
			{
				_conn.Open();
				_errState = false;
			}
			try
			{
				// The update adapter is built from the DataTable's name and column list, so both
				// must match the database. Only rows whose RowState is Added, Modified or Deleted
				// are sent.
				DbDataAdapter _adapter = CreateUpdateDataAdapter(_dtSrc.TableName, GetFields(_dtSrc), _conn, null);
				_recNum = _adapter.Update(_dtSrc);
			}
			catch (Exception iE)
			{
				if (_errState == false) _conn.Close();
				throw iE;
			}
			if (_errState == false) _conn.Close();

			return _recNum;
		}


		/// <summary>
		/// Save data to database
		/// </summary>
		/// <param name="_dtSrc"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static int SaveTable(DataTable _dtSrc, DbTransaction _trans)
		{
			int _recNum = 0;
			try
			{
				DbDataAdapter _adapter = CreateUpdateDataAdapter(_dtSrc.TableName, GetFields(_dtSrc), _trans, null);
				_recNum = _adapter.Update(_dtSrc);
			}
			catch (Exception iE)
			{
				throw iE;
			}

			return _recNum;
		}


		/// <summary>
		/// Save data to database
		/// </summary>
		/// <param name="_dtSrc">data table</param>
		/// <param name="_trans">transaction</param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_fromColName"></param>
		/// <param name="_toColName"></param>
		/// <param name="_levelWhere"></param>
		/// <returns>update records number</returns>
		public static int SaveTable(DataTable _dtSrc, DbTransaction _trans,
		string _primaryColName
		, string _parentColName
		, string _fromColName
		, string _toColName
		, string _levelWhere)
		{
			int _recNum = 0;
			try
			{
				DbDataAdapter _adapter = CreateUpdateDataAdapter(_dtSrc.TableName, GetFields(_dtSrc), _trans, null);
				_recNum = _adapter.Update(_dtSrc);

				//从表里读出按级别正排序数据
				string _fields = String.Format("{0},{1},{2},{3}", _primaryColName, _parentColName, _fromColName, _toColName);
				// WHERE is always emitted, so _levelWhere must be a non-empty condition.
				String _sqlStr = String.Format("select * from {0} where {1}"
			  , _dtSrc.TableName
			  , _levelWhere);
				DataTable _dt = ComEntitySQLite.Select(_sqlStr, _trans).Table;

				//注意，重载_dt里面的内容后，因为正排序无法保障父节点先于自身插入表中，所以出少需要更新数据库表
				//          其更新方法很多，常见的有二：直接设值，或者重新查询某字段最大值进行加1。此处采用前者，速度较快。

				//创建查找集合
				Dictionary<string, DataRow> _hashTable = Table.CreateDictionary(_dt.DefaultView, _primaryColName);

				//重算_dt内的fromval和toval，注意，数据的是个额外辅助信息无需保存于数据库，仅供下面显示树用
				foreach (DataRow _row in _dt.Rows)
				{
					//形成正排序，直接设定即可
					string _toValue = _row[_parentColName].ToString();
					// Rows with an empty parent, or a parent outside the reselected rows, keep
					// their to value.
					if (!string.IsNullOrEmpty(_toValue)
						&& _hashTable.ContainsKey(_toValue))
					{
						_row[_toColName] = _hashTable[_toValue][_fromColName];
					}
				}

				//update to database
				_fields = String.Format("{0},{1},{2}", _primaryColName, _fromColName, _toColName);
				// The second adapter writes only the key, from and to columns. The returned count
				// covers the first update only.
				_adapter = CreateUpdateDataAdapter(_dtSrc.TableName, _fields, _trans);
				_adapter.Update(_dt);
			}
			catch (Exception iE)
			{
				throw iE;
			}

			return _recNum;
		}


		/// <summary>
		/// Save data to database
		/// </summary>
		/// <param name="_dtSrc">data table</param>
		/// <param name="_conn">connection</param>
		/// <param name="_trans">transaction</param>
		/// <returns>update records number</returns>
		public static int SaveTable(DataTable _dtSrc, DbConnection _conn, DbTransaction _trans)
		{
			// When both are given, the connection wins and the transaction is not used.
			if (_conn != null)
			{
				return SaveTable(_dtSrc, _conn);
			}
			else
				return SaveTable(_dtSrc, _trans);
		}


		//---------------------------- PUBLIC OTHER FUNCTION ------------------------------

		/// <summary>
		/// 检查记录是否存在
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_where"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static Boolean IsExist(string _tableName,
			string _where,
			DbConnection _conn)
		{
			bool errState = true;
			if (_conn.State == ConnectionState.Closed)
			{
				_conn.Open();
				errState = false;
			}

			Boolean _isOK = false;

			try
			{
				String _sqlStr = String.Format("select * from {0} where {1}"
												, _tableName
												, _where);
				// The where clause is required. The result is true when ComEntitySQL.Select
				// returns a Row.
				SQLData _data = ComEntitySQL.Select(_sqlStr, _conn);
				if (_data.Row != null) _isOK = true;
			}
			catch (Exception iE)
			{
				if (errState == false) _conn.Close();
				throw iE;
			}
			if (errState == false) _conn.Close();

			return _isOK;
		}


		/// <summary>
		/// 检查记录是否存在
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static Boolean IsExist(string _tableName,
										string _where,
										DbTransaction _trans)
		{
			Boolean _isOK = false;

			try
			{
				String _sqlStr = String.Format("select * from {0} where {1}"
												, _tableName
												, _where);
				SQLData _data = ComEntitySQL.Select(_sqlStr, _trans);
				if (_data.Row != null) _isOK = true;
			}
			catch (Exception iE)
			{
				throw iE;
			}

			return _isOK;
		}


		//------------------------------ adapter function ------------------------------------

		/// <summary>
		/// CreateReadDataAdapter
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <param name="_isAddKey"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateReadDataAdapter(string _sqlStr,
														DbConnection _conn,
														bool _isAddKey)
		{
			return CreateReadDataAdapter(_sqlStr, _conn, null, "", _isAddKey);
		}


		/// <summary>
		/// CreateReadDataAdapter
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <param name="_fillTableName"></param>
		/// <param name="_isAddKey"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateReadDataAdapter(string _sqlStr,
														DbConnection _conn,
														string _fillTableName,
														bool _isAddKey)
		{
			return CreateReadDataAdapter(_sqlStr, _conn, null, _fillTableName, _isAddKey);
		}


		/// <summary>
		/// CreateReadDataAdapter
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_trans"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateReadDataAdapter(string _sqlStr,
														DbTransaction _trans,
														bool _isAddWithKey)
		{
			return CreateReadDataAdapter(_sqlStr, null, _trans, "", _isAddWithKey);
		}


		/// <summary>
		/// CreateReadDataAdapter
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_trans"></param>
		/// <param name="_fillTableName"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateReadDataAdapter(string _sqlStr,
														DbTransaction _trans,
														string _fillTableName,
														bool _isAddWithKey)
		{
			return CreateReadDataAdapter(_sqlStr, null, _trans, _fillTableName, _isAddWithKey);
		}


		/// <summary>
		/// CreateReadDataAdapter
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateReadDataAdapter(string _sqlStr,
														DbConnection _conn,
														DbTransaction _trans,
														bool _isAddWithKey)
		{
			return CreateReadDataAdapter(_sqlStr, _conn, _trans, "", _isAddWithKey);
		}


		/// <summary>
		/// CreateReadDataAdapter
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_fillTableName"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateReadDataAdapter(string _sqlStr,
														DbConnection _conn,
														DbTransaction _trans,
														string _fillTableName,
														bool _isAddWithKey)
		{
			//处理填入的表名
			string _tableName = _fillTableName;
			// The table name is derived from the SQL exactly as in Select when no fill name is
			// given.
			if (_fillTableName == null || _fillTableName == "")
			{
				_tableName = _sqlStr.Substring(_sqlStr.ToLower().IndexOf(" from ") + 6).Trim().Split(' ')[0];
			}

			if (_trans != null)
			{
				_conn = _trans.Connection;
			}

			//初始化数据适配器
			DbDataAdapter _adapter = CreateDataAdapter(_sqlStr, _conn);
			if (_trans != null)
			{
				_adapter.SelectCommand.Transaction = _trans;
			}
			// Without the flag, the default MissingSchemaAction Add applies, so no primary key is
			// loaded.
			if (_isAddWithKey)
			{
				_adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
			}
			// The default source table "Table" is mapped to the derived name, so a DataSet fill
			// uses that name.
			_adapter.TableMappings.Add("Table", _tableName);
			_adapter.SelectCommand.CommandTimeout = 600;

			return _adapter;
		}


		/// <summary>
		/// CreateUpdateDataAdapter
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateUpdateDataAdapter(string _dbTableName,
															string _dbFieldList,
															DbConnection _conn)
		{
			// A null, empty or "*" field list is expanded to the bracketed list of all columns
			// before the adapter is built.
			if (_dbFieldList == null || _dbFieldList.Trim() == "" || _dbFieldList.Trim() == "*")
			{
				_dbFieldList = GetFieldList(_dbTableName, _conn);
			}
			return CreateUpdateDataAdapter(_dbTableName, _dbFieldList, null, _conn, null, null);
		}


		/// <summary>
		/// CreateUpdateDataAdapter
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_conn"></param>
		/// <param name="_refreshWhere"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateUpdateDataAdapter(string _dbTableName,
															string _dbFieldList,
															DbConnection _conn,
															string _refreshWhere)
		{
			if (_dbFieldList == null || _dbFieldList.Trim() == "" || _dbFieldList.Trim() == "*")
			{
				_dbFieldList = GetFieldList(_dbTableName, _conn);
			}
			return CreateUpdateDataAdapter(_dbTableName, _dbFieldList, null, _conn, null, _refreshWhere);
		}


		/// <summary>
		/// CreateUpdateDataAdapter
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_conn"></param>
		/// <param name="_refreshWhere"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateUpdateDataAdapter(string _dbTableName,
															string _dtFieldList,
															string _asFieldList,
															DbConnection _conn,
															string _refreshWhere)
		{
			return CreateUpdateDataAdapter(_dbTableName, _dtFieldList, _asFieldList, _conn, null, _refreshWhere);
		}


		/// <summary>
		/// CreateUpdateDataAdapter
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateUpdateDataAdapter(string _dbTableName,
															string _dbFieldList,
															DbTransaction _trans)
		{
			if (_dbFieldList == null || _dbFieldList.Trim() == "" || _dbFieldList.Trim() == "*")
			{
				_dbFieldList = GetFieldList(_dbTableName, _trans);
			}
			return CreateUpdateDataAdapter(_dbTableName, _dbFieldList, null, null, _trans, null);
		}


		/// <summary>
		/// CreateUpdateDataAdapter
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_trans"></param>
		/// <param name="_refreshWhere"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateUpdateDataAdapter(string _dbTableName,
															string _dbFieldList,
															DbTransaction _trans,
															string _refreshWhere)
		{
			if (_dbFieldList == null || _dbFieldList.Trim() == "" || _dbFieldList.Trim() == "*")
			{
				_dbFieldList = GetFieldList(_dbTableName, _trans);
			}
			return CreateUpdateDataAdapter(_dbTableName, _dbFieldList, null, null, _trans, _refreshWhere);
		}


		/// <summary>
		/// CreateUpdateDataAdapter
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_trans"></param>
		/// <param name="_refreshWhere"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateUpdateDataAdapter(string _dbTableName,
															string _dtFieldList,
															string _asFieldList,
															DbTransaction _trans,
															string _refreshWhere)
		{
			return CreateUpdateDataAdapter(_dbTableName, _dtFieldList, _asFieldList, null, _trans, _refreshWhere);
		}


		/// <summary>
		/// CreateUpdateDataAdapter
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dbFieldList"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_refreshWhere"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateUpdateDataAdapter(string _dbTableName,
															string _dbFieldList,
															DbConnection _conn,
															DbTransaction _trans,
															string _refreshWhere)
		{
			if (_dbFieldList == null || _dbFieldList.Trim() == "" || _dbFieldList.Trim() == "*")
			{
				_dbFieldList = GetFieldList(_dbTableName, _conn, _trans);
			}
			return CreateUpdateDataAdapter(_dbTableName, _dbFieldList, null, _conn, _trans, _refreshWhere);
		}


		/// <summary>
		/// CreateUpdateDataAdapter
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_refreshWhere"></param>
		/// <returns></returns>
		public static DbDataAdapter CreateUpdateDataAdapter(string _dbTableName,
															string _dtFieldList,
															string _asFieldList,
															DbConnection _conn,
															DbTransaction _trans,
															string _refreshWhere)
		{
			string _fieldList = ConvertDtListToAsList(_dtFieldList, _asFieldList);
			string _sqlStr = String.Format(" SELECT {0} FROM {1} ", _fieldList, _dbTableName);
			if (_trans != null)
			{
				_conn = _trans.Connection;
			}

			//初始化数据适配器
			DbDataAdapter _adapter = CreateDataAdapter(_sqlStr, _conn);
			_adapter.TableMappings.Add("Table", _dbTableName);
			// The command builder needs key information in the schema to generate the UPDATE and
			// DELETE statements.
			_adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
			if (_trans != null)
			{
				// The transaction is set before the builder runs, because generating commands
				// executes the select for schema, and that must join the pending transaction.
				_adapter.SelectCommand.Transaction = _trans;
			}

			//生成插入、更新、删除命令
			DbCommandBuilder _builder = CreateCommandBuilder(_adapter, _conn);
			_adapter.InsertCommand = _builder.GetInsertCommand();
			_adapter.UpdateCommand = _builder.GetUpdateCommand();
			_adapter.DeleteCommand = _builder.GetDeleteCommand();
			// Generated commands do not inherit the select command's transaction, so each one is
			// assigned here.
			if (_trans != null)
			{
				_adapter.SelectCommand.Transaction = _trans;
				_adapter.InsertCommand.Transaction = _trans;
				_adapter.DeleteCommand.Transaction = _trans;
				_adapter.UpdateCommand.Transaction = _trans;
			}

			//插入后重新读取数据
			if (!String.IsNullOrEmpty(_refreshWhere))
			{
				string _insertSql = _adapter.InsertCommand.CommandText;
				// With _refreshWhere, the insert is followed in the same command by a SELECT of
				// the refresh condition, so the adapter can read the first returned row back into
				// the inserted DataRow.
				string _refreshSql = _insertSql + ";" + String.Format("SELECT {0} FROM {1} WHERE ({2})", _fieldList, _dbTableName, _refreshWhere);
				DbCommand _cmd = CreateCommand(_refreshSql, _conn, _trans);
				if (_trans != null)
				{
					_cmd.Transaction = _trans;
				}
				foreach (DbParameter _para in _adapter.InsertCommand.Parameters)
				{
					// Parameters are cloned because each one already belongs to the generated
					// insert command's collection.
					_cmd.Parameters.Add(((ICloneable)_para).Clone());
				}
				_adapter.InsertCommand = _cmd;
			}

			return _adapter;
		}


		/// <summary>
		/// 将逗号隔开的值列表转换为OR条件
		/// </summary>
		/// <param name="_fieldName"></param>
		/// <param name="_values"></param>
		/// <param name="_isAddSign">是否加'号</param>
		/// <returns></returns>
		public static string ConvertInToOr(string _fieldName, string _values, bool _isAddSign)
		{
			// For example, field f with values "a,b" and quotes gives " OR f='a' OR f='b'".
			// Substring(3) removes " OR" and leaves one leading space. Values are inserted as
			// given.
			String[] _valueArray = _values.Split(',');
			StringBuilder _sb = new StringBuilder();
			foreach (String _value in _valueArray)
			{
				if (_isAddSign)
				{
					_sb.Append(" OR " + _fieldName + "='" + _value + "'");
				}
				else
				{
					_sb.Append(" OR " + _fieldName + "=" + _value);
				}
			}

			String _orStr = _sb.ToString();
			if (!String.IsNullOrEmpty(_orStr))
			{
				return _orStr.Substring(3);
			}
			else
				return "";
		}


		/// <summary>
		/// 重新设定子节点的排序值
		/// </summary>
		/// <param name="_parentId"></param>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_sortColName"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		public static void RefreshTreeChildNodeIdx(string _parentId,
													string _tableName,
													string _primaryColName,
													string _parentColName,
													string _sortColName,
													string _refreshWhere,
													DbTransaction _trans)
		{
			string _where = !String.IsNullOrEmpty(_refreshWhere) ? " and " + _refreshWhere : "";
			// Siblings are found by comparing the right-trimmed parent column with the id as text,
			// with quotes doubled. A null id matches rows whose trimmed parent is ''. Rows are
			// read in their current sort order.
			string _sqlStr = String.Format("select {0}, {1}, {2} from {3} where rtrim({1})='{4}' {5} order by {2}",
											_primaryColName,
											_parentColName,
											_sortColName,
											_tableName,
											_parentId == null ? "" : _parentId.Replace("'", "''"),
											_where);
			DataTable _dt = Select(_sqlStr, _trans, true).Table;

			string _fields = String.Format("{0},{1},{2}", _primaryColName, _parentColName, _sortColName);
			DbDataAdapter _adapter = CreateUpdateDataAdapter(_tableName, _fields, _trans, null);
			for (int _idx1 = 0; _idx1 < _dt.Rows.Count; _idx1++)
			{
				DataRow _row = _dt.Rows[_idx1];
				// Rows are renumbered in steps of 100 in their current order, giving 100, 200 and
				// 300 for three siblings. Every sibling is rewritten, whether or not its value
				// changed.
				_row[_sortColName] = 100 * (_idx1 + 1);
			}
			_adapter.Update(_dt);
		}


		/// <summary>
		/// 重新设定节点的排序值
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_sortColName"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		public static void RefreshTreeChildNodeIdx(string _tableName,
													string _primaryColName,
													string _sortColName,
													string _where,
													DbTransaction _trans)
		{
			// Without _where, the whole table is renumbered as one list.
			string _sqlStr = String.Format("select {0}, {1} from {2}", _primaryColName, _sortColName, _tableName);
			if (!String.IsNullOrEmpty(_where))
			{
				_sqlStr = _sqlStr + " where " + _where;
			}
			_sqlStr = _sqlStr + " order by " + _sortColName;
			DataTable _dt = Select(_sqlStr, _trans, true).Table;

			string _fields = String.Format("{0},{1}", _primaryColName, _sortColName);
			DbDataAdapter _adapter = CreateUpdateDataAdapter(_tableName, _fields, _trans, null);
			for (int _idx1 = 0; _idx1 < _dt.Rows.Count; _idx1++)
			{
				DataRow _row = _dt.Rows[_idx1];
				_row[_sortColName] = 100 * (_idx1 + 1);
			}
			_adapter.Update(_dt);
		}


		/// <summary>
		/// 测试数据库连接
		/// </summary>
		/// <param name="_str">连接字符串</param>
		/// <param name="_type">数据库类型</param>
		/// <returns>成功返回null，失败返回错误信息</returns>
		public static string TestConnection(string _str, string _type)
		{
			string _errMsg = null;
			DbConnection _conn = null;
			try
			{
				// Any type name other than oracle or sqlite, including OLE DB names, opens a
				// SqlConnection.
				switch (_type.ToLower())
				{
					case "oracle":
						_conn = new System.Data.OracleClient.OracleConnection(_str);
						break;
					case "sqlite":
						_conn = new System.Data.SQLite.SQLiteConnection(_str);
						break;
					default:
						_conn = new System.Data.SqlClient.SqlConnection(_str);
						break;
				}
				_conn.Open();
				// A trivial statement per provider shows the connection can run a command: "select
				// 1 from dual" on Oracle, "select 1" on SQLite and "print 1" otherwise. Success
				// returns null, and the connection is closed in finally.
				Select(GetDbType(_conn) == "Oracle" ? "select 1 from dual" : GetDbType(_conn) == "SQLite" ? "select 1" : "print 1", _conn, false);
			}
			catch (Exception iE)
			{
				_errMsg = "测试结果：测试失败!\r\n错误信息：" + iE.Message;
			}
			finally
			{
				if (_conn != null) _conn.Close();
			}

			return _errMsg;
		}


		//------------------------------ protected function ------------------------------------
		/// <summary>
		/// GetTableStruct
		/// </summary>
		/// <param name="_dbTableName"></param>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		protected static DataTable GetTableStruct(string _dbTableName, string _dtFieldList, string _asFieldList, DbConnection _conn, DbTransaction _trans)
		{
			string m_fieldList = ConvertDtListToAsList(_dtFieldList, _asFieldList);
			DataTable m_dt = new DataTable(_dbTableName);

			// 注意：oracle和其他数据库的语句不兼容，会造成构建数据表时候的异常
			//       oracle需要加"rownum=0"，而其他人需要加"top 0"
			if (_trans != null)
			{
				_conn = _trans.Connection;
			}

			String m_type = GetDbType(_conn);
			String m_sqlStr = null;
			// Each provider gets a query that returns columns but no rows: TOP 0 for SQL Server
			// and OLE DB, RowNum < 1 for Oracle and Limit 0 for SQLite. Fill then builds only the
			// schema.
			switch (m_type)
			{
				case "SQL":
					m_sqlStr = String.Format("SELECT TOP 0 {0} FROM {1}", m_fieldList, _dbTableName);
					break;
				case "Oracle":
					m_sqlStr = String.Format("SELECT {0} FROM {1} WHERE RowNum < 1", m_fieldList, _dbTableName);
					break;
				case "OLEDB":
					m_sqlStr = String.Format("SELECT TOP 0 {0} FROM {1}", m_fieldList, _dbTableName);
					break;
				case "SQLite":
					m_sqlStr = String.Format("SELECT {0} FROM {1} Limit 0", m_fieldList, _dbTableName);
					break;
			}

			//创建数据适配器及装载数据表
			DbDataAdapter adapter = CreateDataAdapter(m_sqlStr, _conn);
			adapter.TableMappings.Add("Table", _dbTableName);
			// AddWithKey gives the empty table its primary key, auto-increment flags and other
			// constraints. Insert and Update read AutoIncrement from it, and GetWhereByPrimary
			// reads PrimaryKey.
			adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
			adapter.SelectCommand.CommandTimeout = 600;
			if (_trans != null)
			{
				adapter.SelectCommand.Transaction = _trans;
			}

			try
			{
				adapter.Fill(m_dt);
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "GetTableStruct()", m_sqlStr, iE.Message));
			}

			// 返回加载了表结构的表对象
			return m_dt;
		}


		/// <summary>
		/// Insert Function
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <param name="_appendCommand"></param>
		/// <returns></returns>
		protected static SQLData Insert(DataRow _row, string _asFieldList,
												DbConnection _conn,
												DbTransaction _trans,
												String _appendCommand)
		{
			StringBuilder _dbFieldList = new StringBuilder("");
			StringBuilder _paraFieldList = new StringBuilder("");
			String _asList = ConvertRowToAsList(_row, _asFieldList);
			String[] _fieldArray = _asList.Split(',');
			ArrayList _paraArray = new ArrayList();

			if (_conn == null)
			{
				_conn = _trans.Connection;
			}
			String _dbType = GetDbType(_conn);

			for (int i = 0; i < _fieldArray.Length; i++)
			{
				String _oneField = _fieldArray[i].Trim();
				String[] _fieldPair = _oneField.Split(' ');
				String _dbField = _fieldPair[0].Trim();
				String _dtField = _fieldPair[_fieldPair.Length - 1];
				DataColumn _dc = _row.Table.Columns[_dtField];
				if (_dc.AutoIncrement) continue;

				#region 拼合Parameters
				String _dbPara = null;
				switch (_dbType)
				{
					case "Oracle":
						_dbPara = ":" + _dc.ColumnName;
						break;
					default:
						_dbPara = "@" + _dc.ColumnName;
						break;
				}

				DbParameter _dbParameter = CreateParameter(_dbType, _dc.DataType.Name, _dbPara, _row[_dtField]);
				_paraArray.Add(_dbParameter);
				// Column names follow the same rules as Update: square brackets except for Oracle,
				// and each parameter is named after the DataTable column.
				_dbFieldList = _dbFieldList.Append(_dbType == "Oracle" ? "," + _dbField : ",[" + _dbField + "]");
				_paraFieldList = _paraFieldList.Append("," + _dbPara);
				#endregion
			}

			// For example, table Orders with auto-increment Id plus Name and Price, and no AS
			// list, gives "INSERT INTO Orders ([Name],[Price]) Values (@Name,@Price) ".
			String _sqlStr = String.Format("INSERT INTO {0} ({1}) Values ({2}) ",
											_row.Table.TableName,
											_dbFieldList.ToString().Substring(1),
											_paraFieldList.ToString().Substring(1));
			if (_appendCommand != null && _appendCommand.Trim() != "")
			{
				// The append command runs in the same batch, after the insert.
				_sqlStr = _sqlStr + ";" + _appendCommand;
			}
			DbCommand _cmd = CreateCommand(_sqlStr, _conn, _trans);
			for (int j = 0; j < _paraArray.Count; j++)
			{
				_cmd.Parameters.Add(_paraArray[j]);
			}

			SQLData data = new SQLData();
			bool _errState = true;

			try
			{
				if (_conn.State == ConnectionState.Closed)
				{
					_conn.Open();
					_errState = false;
				}
				if (String.IsNullOrEmpty(_appendCommand))
				{
					data.Value = _cmd.ExecuteNonQuery();
				}
				else
				{
					// With an append command, the first column of its first result is converted to
					// Int32, so it must return the new key as an integer. Without one, Value is
					// the affected count.
					data.Value = Convert.ToInt32(_cmd.ExecuteScalar());
				}
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "Insert()", _sqlStr, iE.Message));
			}
			finally
			{
				if (_errState == false)
				{
					_conn.Close();
				}
			}

			return data;
		}


		/// <summary>
		/// InsertTreeRow，insert and refresh sort colunm
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_parentCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_refreshWhere"></param>
		/// <param name="_trans"></param>
		/// <param name="_appendCommand"></param>
		/// <returns></returns>
		protected static TreeRowData InsertTreeRow<S>(
								DataRow _row,
								string _asFieldList,
								string _primaryCN,
								string _textCN,
								string _parentCN,
								string _sortCN,
								string _tipCN,
								string _typeCN,
								string _folderCN,
								string _checkCN,
								string _iconExpandedCN,
								string _iconCollapsedCN,
								string _statusCN,
								string _refreshWhere,
								DbTransaction _trans,
								String _appendCommand) where S : class ,new()
		{
			SQLData _retData = Insert(_row, _asFieldList, null, _trans, _appendCommand);
			// The key returned by the append command is written into the row first, so the sort
			// refresh and tree-row conversion see the new id.
			if (!String.IsNullOrEmpty(_appendCommand)) _row[_primaryCN] = _retData.Value;
			if (!String.IsNullOrEmpty(_sortCN))
			{
				// After the insert, siblings under the row's parent are renumbered so the new row
				// joins the 100-step order.
				RefreshTreeChildNodeIdx(_row[_parentCN].ToString(), _row.Table.TableName, _primaryCN, _parentCN, _sortCN, _refreshWhere, _trans);
			}
			return Table.ConvertRowToTreeRow<S>(_row,
									_typeCN,
									_primaryCN,
									 _textCN,
									 _parentCN,
									 _tipCN,
									 _sortCN,
									 _folderCN,
									 _checkCN,
									 _iconExpandedCN,
									 _iconCollapsedCN,
									 _statusCN,
									 true);
		}


		/// <summary>
		/// InsertTreeRowNoParent
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <param name="_primaryCN"></param>
		/// <param name="_textCN"></param>
		/// <param name="_sortCN"></param>
		/// <param name="_tipCN"></param>
		/// <param name="_typeCN"></param>
		/// <param name="_folderCN"></param>
		/// <param name="_checkCN"></param>
		/// <param name="_iconExpandedCN"></param>
		/// <param name="_iconCollapsedCN"></param>
		/// <param name="_statusCN"></param>
		/// <param name="_where"></param>
		/// <param name="_trans"></param>
		/// <param name="_appendCommand"></param>
		/// <returns></returns>
		protected static TreeRowData InsertTreeRowNoParent<S>(
											DataRow _row,
											string _asFieldList,
											string _primaryCN,
											string _textCN,
											string _sortCN,
											string _tipCN,
											string _typeCN,
											string _folderCN,
											string _checkCN,
											string _iconExpandedCN,
											string _iconCollapsedCN,
											string _statusCN,
											string _where,
											DbTransaction _trans,
											String _appendCommand) where S : class,new()
		{
			SQLData _retData = Insert(_row, _asFieldList, null, _trans, _appendCommand);
			if (!String.IsNullOrEmpty(_appendCommand)) _row[_primaryCN] = _retData.Value;
			if (!String.IsNullOrEmpty(_sortCN))
			{
				// Without a parent, every row matched by _where is renumbered as one list.
				RefreshTreeChildNodeIdx(_row.Table.TableName, _primaryCN, _sortCN, _where, _trans);
			}
			return Table.ConvertRowToTreeRow<S>(_row,
									 _typeCN,
									 _primaryCN,
									 _textCN,
									 null,
									 _tipCN,
									 _sortCN,
									 _folderCN,
									 _checkCN,
									 _iconExpandedCN,
									 _iconCollapsedCN,
									 _statusCN,
									 true);
		}


		/// <summary>
		/// 更新树状表自动编码和辅助信息
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_codeColName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_primaryValue"></param>
		/// <param name="_rootValue"></param>
		/// <param name="_codeLength"></param>
		/// <param name="_filter"></param>
		/// <param name="_assistList"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		private static void UpdateTreeNodeAssistInfo(string _tableName,
													  string _primaryColName
													  , string _parentColName
													  , string _codeColName
													  , string _levelColName
													  , object _primaryValue
													  , object _rootValue
													  , int _codeLength
													  , string _filter
													  , List<TreeTableAssistInfo> _assistList
													  , DbConnection _conn
													  , DbTransaction _trans)
		{
			bool _errState = true;
			if (_trans == null && _conn.State == ConnectionState.Closed)
			{
				_conn.Open();
				_errState = false;
			}

			try
			{
				Hashtable _hashTable = new Hashtable();
				String _colNames = "";
				#region 依据辅助信息列表获得该表需要检索的字段
				if (_assistList != null)
				{
					foreach (TreeTableAssistInfo _info in _assistList)
					{
						// The hashtable only removes duplicates, so each DesColumn and each Join
						// source column is selected once.
						if (!_hashTable.ContainsKey(_info.DesColumn))
						{
							_colNames = _colNames + "," + _info.DesColumn;
							_hashTable.Add(_info.DesColumn, null);
						}
						if (_info.ValueType == TreeTableValueType.Join && !_hashTable.ContainsKey(_info.Value))
						{
							_colNames = _colNames + "," + _info.Value;
							_hashTable.Add(_info.Value, null);
						}
					}
				}
				#endregion
				String _fields = String.Format("{0},{1},{2}",
										_primaryColName,
										_parentColName,
										_codeColName);
				// The select list always starts with key, parent and code, followed by level when
				// given and then the assist columns.
				if (!String.IsNullOrEmpty(_levelColName)) _fields = _fields + "," + _levelColName;
				if (!String.IsNullOrEmpty(_colNames)) _fields += _colNames;
				String _sqlStr = String.Format("select {0} from {1}", _fields, _tableName);
				if (!String.IsNullOrEmpty(_filter))
				{
					_sqlStr = _sqlStr + " where " + _filter;
				}
				// Key information is requested by the last argument because GetWhereByPrimary
				// later reads this table's PrimaryKey.
				DataTable _dt = SelectByNodeId(_primaryValue,
											   _sqlStr, _primaryColName,
											   _parentColName,
											   _levelColName,
											   _conn, _trans, true, true);

				//注意：必须确保ID与ParentID的值不想等，否则会无限死循环！
				#region 查询数据，创建父节点

				if (_dt.Rows.Count == 0)
				{
					return;
				}
				// The first row returned by SelectByNodeId, which was called with self included,
				// is coded from the database here. The other rows get their codes in the node-list
				// loop below.
				DataRow m_row = _dt.Rows[0];

				//节点的码为空，有父节点则设定父节点的自动编码
				if (!IsEmpty(m_row[_parentColName])
					&& (_rootValue == null || m_row[_parentColName].ToString().Trim() != _rootValue.ToString())
					&& IsEmpty(m_row[_codeColName]))
				{

					//取得父节点的编码
					_sqlStr = String.Format("select {0} from {1} where {2}",
											_fields,
											_tableName,
											"rtrim(" + _primaryColName + ")='" + m_row[_parentColName].ToString().Replace("'", "''") + "'"
										  );
					// This branch runs for a row that has a parent other than _rootValue and no
					// code yet. If the parent row is not found, the row keeps its empty code.
					DataTable _parentTbl = Select(_sqlStr, _conn, _trans, true).Table;
					if (_parentTbl.Rows.Count > 0)
					{
						DataRow m_parentRow = _parentTbl.Rows[0];

						String _parentCode = !IsEmpty(m_parentRow[_codeColName]) ? m_parentRow[_codeColName].ToString().Trim() : "";
						_sqlStr = String.Format("select max({0}) from {1} where rtrim({2})='{3}'",
															_codeColName,
															_tableName,
															_parentColName,
															_parentTbl.Rows[0][_primaryColName].ToString().Replace("'", "''")
															);
						DataTable m_tbl = Select(_sqlStr, _conn, _trans, true).Table;

						String m_nextCode = null;
						// A DBNull or empty maximum means the parent has no coded children yet, so
						// the first child gets the padded "0".
						if (m_tbl.Rows.Count > 0 && m_tbl.Rows[0][0] != System.DBNull.Value && m_tbl.Rows[0][0].ToString() != "")
						{
							// The characters right after the parent code, _codeLength long, are
							// the sibling sequence of the current largest child code. For example,
							// parent code "01", _codeLength 3 and largest child "01004" give
							// "004", which parses to 4, and 5 is handed to Tool.ConvertToCode.
							m_nextCode = m_tbl.Rows[0][0].ToString().Substring(_parentCode.Length, _codeLength);
							m_nextCode = Tool.ConvertToCode((Int32.Parse(m_nextCode) + 1).ToString(), _codeLength);
						}
						else
						{
							m_nextCode = Tool.ConvertToCode("0", _codeLength);
						}
						m_row[_codeColName] = _parentCode + m_nextCode;

						if (_levelColName != null)
						{
							// The parent row must hold a numeric level, because this row's level
							// is that value plus one.
							m_row[_levelColName] = Int32.Parse(m_parentRow[_levelColName].ToString()) + 1;
						}

						//更新辅助信息
						if (_assistList != null)
						{
							foreach (TreeTableAssistInfo _info in _assistList)
							{
								switch (_info.ValueType)
								{
									case TreeTableValueType.Constant:
										m_row[_info.DesColumn] = _info.Value;
										break;
									case TreeTableValueType.Join:
										if (m_parentRow[_info.DesColumn] != System.DBNull.Value && m_row[_info.Value] != System.DBNull.Value)
										{
											// Join values chain down the tree as the parent's
											// DesColumn, then _info.Tag, then this row's Value
											// column. For example, parent "A", tag "/" and own
											// value "B" give "A/B". A DBNull on either side leaves
											// the column unchanged.
											m_row[_info.DesColumn] = m_parentRow[_info.DesColumn].ToString() + _info.Tag + m_row[_info.Value].ToString();
										}
										break;
								}
							}
						}
					}
				}
				else
				{
					object m_codeValue;

					//节点无编码，无父节点自动产生：条件为codeColName is null or parentColName is null/""/默认值及其变体
					if (_rootValue != null)
					{
						// Reached when the row has no parent, its parent equals _rootValue, or it
						// already has a code. Root codes continue from the largest code among rows
						// whose parent matches the root conditions in this query.
						_sqlStr = String.Format("select max({0}) from {1} where {2} is null or rtrim({2}) ='{3}' or {2}='00000000-0000-0000-0000-000000000000'"
									   , _codeColName
									   , _tableName
									   , _parentColName
									   , _rootValue.ToString().Replace("'", "''"));
					}
					else
					{
						_sqlStr = String.Format("select max({0}) from {1} where {2} is null or {2}='00000000-0000-0000-0000-000000000000' or {2}=''"
									   , _codeColName
									   , _tableName
									   , _parentColName);
					}

					DataTable _dt1 = Select(_sqlStr, _conn, _trans, true).Table;

					if (_dt1.Rows.Count == 0 ||
						_dt1.Rows[0][0] == System.DBNull.Value ||
							_dt1.Rows[0][0].ToString() == null ||
								_dt1.Rows[0][0].ToString() == "")
					{
						m_row[_codeColName] = Tool.ConvertToCode("0", _codeLength);
					}
					else
					{
						// An existing numeric code on the row is kept and only re-padded. Max plus
						// one is used only when the row has no code. When no root has a code at
						// all, the row gets the padded "0".
						m_codeValue = m_row[_codeColName];

						Int32 m_code;
						if (m_codeValue != System.DBNull.Value &&
							m_codeValue.ToString() != null &&
								m_codeValue.ToString() != "")
						{
							m_code = Int32.Parse(m_codeValue.ToString());
						}
						else
						{
							m_code = Int32.Parse(_dt1.Rows[0][0].ToString()) + 1;
						}
						m_row[_codeColName] = Tool.ConvertToCode(m_code.ToString(), _codeLength);
					}

					if (_levelColName != null)
					{
						// Roots get level 0 here, while UpdateTreeNodeAutoCodeAndAssistInfo gives
						// roots level 1.
						m_row[_levelColName] = 0;
					}

					//更新辅助信息
					if (_assistList != null)
					{
						foreach (TreeTableAssistInfo _info in _assistList)
						{
							switch (_info.ValueType)
							{
								case TreeTableValueType.Constant:
									m_row[_info.DesColumn] = _info.Value;
									break;
								case TreeTableValueType.Join:
									// For a root, a Join column takes only the row's own value,
									// with no parent prefix and no _info.Tag.
									m_row[_info.DesColumn] = m_row[_info.Value].ToString();
									break;
							}
						}
					}
				}

				#endregion

				List<TreeNodeEx> _nodeList = Tree.GetChildNodeList(_dt.DefaultView, _primaryColName, _parentColName, _primaryValue);
				for (int _idx1 = 0; _idx1 < _nodeList.Count; _idx1++)
				{
					TreeNodeEx _node = _nodeList[_idx1];
					if (_node.Parent == null) continue;

					#region 一般的树中节点
					m_row = _node.Tag as DataRow;
					DataRow m_pRow = (DataRow)_node.Parent.Tag;
					String m_code = null;
					if (m_pRow[_codeColName] != System.DBNull.Value && m_pRow[_codeColName].ToString() != "00000000-0000-0000-0000-000000000000")
					{
						// The child code is the parent's trimmed code plus the parent's Pointer
						// read before it is incremented. Numbering therefore starts at the value
						// Pointer holds for a fresh node, whereas
						// UpdateTreeNodeAutoCodeAndAssistInfo increments first.
						m_code = m_pRow[_codeColName].ToString().Trim() + Tool.ConvertToCode(_node.Parent.Pointer.ToString(), _codeLength);
					}
					else
					{//有父节点的idx值，但父节点本身不是树根。注意：此时正常应该加入到未定义分类项中，暂时无此表
						m_code = Tool.ConvertToCode(_node.Parent.Pointer.ToString(), _codeLength);
					}
					m_row[_codeColName] = m_code;
					if (_levelColName != null)
					{
						String _parentLevel = m_pRow[_levelColName].ToString();
						// An empty parent level counts as 0, so the child gets level 1.
						m_row[_levelColName] = Int32.Parse(String.IsNullOrEmpty(_parentLevel) ? "0" : _parentLevel) + 1;
					}
					// Pointer counts the children already coded under this parent, so each next
					// sibling gets the following number.
					_node.Parent.Pointer = _node.Parent.Pointer + 1;

					//更新辅助信息
					if (_assistList != null)
					{
						foreach (TreeTableAssistInfo _info in _assistList)
						{
							switch (_info.ValueType)
							{
								case TreeTableValueType.Constant:
									m_row[_info.DesColumn] = _info.Value;
									break;
								case TreeTableValueType.Join:
									if (m_pRow[_info.DesColumn] != System.DBNull.Value && m_row[_info.Value] != System.DBNull.Value)
									{
										m_row[_info.DesColumn] = m_pRow[_info.DesColumn].ToString() + _info.Tag + m_row[_info.Value].ToString();
									}
									break;
							}
						}
					}
					#endregion
				}

				//update all changed data
				foreach (DataRow _row in _dt.Rows)
				{
					// RowError is reused as the operation tag that SaveCustomTable switches on.
					// "update" turns each row into an UPDATE keyed by GetWhereByPrimary, which
					// works because the table was selected with key information.
					_row.RowError = "update";
				}
				// The parent column is dropped because the SET list is built from the row's
				// remaining columns. The parent value is therefore never written back; the key,
				// code, level and assist columns are.
				_dt.Columns.Remove(_parentColName);
				// With no transaction, SaveCustomTable opens its own on _conn, so all rows of the
				// subtree commit or roll back together.
				SaveCustomTable(_dt, _conn, _trans, null);

			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "UpdateTreeNodeAssistInfo()", "none", iE.Message));
			}
			finally
			{
				if (_errState == false)
					_conn.Close();
			}
		}


		/// <summary>
		/// 更新树状编码
		/// </summary>
		/// <param name="_tableName"></param>
		/// <param name="_primaryColName"></param>
		/// <param name="_idColName"></param>
		/// <param name="_parentColName"></param>
		/// <param name="_codeColName"></param>
		/// <param name="_levelColName"></param>
		/// <param name="_updateTimeColName"></param>
		/// <param name="_orderBy"></param>
		/// <param name="_rootValue"></param>
		/// <param name="_minCodeLen"></param>
		/// <param name="_filter"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		private static void UpdateTreeNodeAutoCodeAndAssistInfo(string _tableName,
														 string _primaryColName,
														 string _idColName,
														 string _parentColName,
														 string _codeColName,
														 string _levelColName,
														 string _updateTimeColName,
														 string _orderBy,
														 object _rootValue,
														 int _minCodeLen,
														 string _filter,
														 DbConnection _conn,
														 DbTransaction _trans)
		{
			bool _errState = true;
			if (_trans == null && _conn.State == ConnectionState.Closed)
			{
				_conn.Open();
				_errState = false;
			}
			// A null root becomes "" here, so the ToString call in the root filter and the
			// node-list lookup both work on one non-null value.
			if (_rootValue == null) _rootValue = "";

			try
			{
				//获得当前表
				String _fields = String.Format("{0},{1},{2}",
										_primaryColName,
										_parentColName,
										_codeColName);
				if (!String.IsNullOrEmpty(_levelColName))
				{
					_fields = _fields + "," + _levelColName;
				}
				if (!String.IsNullOrEmpty(_updateTimeColName))
				{
					_fields = _fields + "," + _updateTimeColName;
				}
				String _sqlStr = String.Format("select {0} from {1}", _fields, _tableName);
				if (!String.IsNullOrEmpty(_filter))
				{
					_sqlStr = _sqlStr + " where (" + _filter + ")";
				}
				if (!String.IsNullOrEmpty(_orderBy))
				{
					_sqlStr = _sqlStr + " order by " + _orderBy;
				}

				DataTable _dt = Select(_sqlStr, _conn, _trans, false).Table;
				DataTable _uptTbl = _dt.Clone();

				//创建树根的查找语句
				String _rootFilter = String.Format(_rootValue.ToString() == "" ? "{0} is null or {0}=0" : "{0}={1} or {0} is null or {0}=0", _parentColName, _rootValue);
				DataRow[] _rtRows = _dt.Select(_rootFilter);

				//重新设定编码
				int _codeLen = _rtRows.Length.ToString().Length;
				if (_codeLen < _minCodeLen) _codeLen = _minCodeLen;

				for (int _idx1 = 0; _idx1 < _rtRows.Length; _idx1++)
				{
					DataRow _row = _rtRows[_idx1];
					String _code = Tool.ConvertToCode((_idx1 + 1).ToString(), _codeLen);

					//是否需要更新
					bool _isNeedUpdated;
					// A root row is rewritten when its code differs from the expected one, or when
					// a level column exists and its value is not "1". With no level column, only
					// the code decides.
					if (String.IsNullOrEmpty(_levelColName) || _row[_levelColName].ToString() == "1") _isNeedUpdated = false; else _isNeedUpdated = true;
					if (!_row[_codeColName].ToString().Equals(_code) || _isNeedUpdated)
					{

						// The row is imported before any value changes, so the copy starts
						// Unchanged and becomes Modified when its code is set. The adapter in
						// SaveTable then issues an UPDATE for it rather than an INSERT.
						_uptTbl.ImportRow(_row);
						// The new code goes into the source row as well as the copy. Children
						// later in the node list build their code from the parent row's code, and
						// without this write they would be prefixed with the parent's old code.
						_row[_codeColName] = _code;
						DataRow _uptRow = _uptTbl.Rows[_uptTbl.Rows.Count - 1];
						_uptRow[_codeColName] = _code;
						if (!String.IsNullOrEmpty(_levelColName)) _uptRow[_levelColName] = 1;       //设定级别为1
						if (!String.IsNullOrEmpty(_updateTimeColName)) _uptRow[_updateTimeColName] = DateTime.Now;    //设定更新时间
					}
				}

				//列出子节点链表，数中父节点必须在其子节点之前，该算法中各子节点生成的顺序性无法得到保证
				List<TreeNodeEx> _nodeList = Tree.GetChildNodeList(_dt.DefaultView, _idColName, _parentColName, _rootValue);

				for (int _idx1 = 0; _idx1 < _nodeList.Count; _idx1++)
				{
					TreeNodeEx _node = _nodeList[_idx1];
					if (_node.Parent == null) continue;
					DataRow _row = _node.Tag as DataRow; DataRow _parentRow = (DataRow)_node.Parent.Tag;
					// Pointer is advanced before the code is formed, so the first child of a
					// parent gets sequence 1, the second 2, and so on. The number is padded by
					// Tool.ConvertToCode and appended to the parent's code.
					_node.Parent.Pointer = _node.Parent.Pointer + 1;

					//确定码数
					String _siblingsNum = _node.Parent.Nodes.Count.ToString();
					// The sequence width is the digit count of this parent's child count, raised
					// to _minCodeLen. For example, 12 siblings with _minCodeLen 1 give width 2,
					// and 7 siblings with _minCodeLen 3 give width 3. Siblings share one width,
					// but different branches may use different widths.
					_codeLen = _siblingsNum.Length > _minCodeLen ? _siblingsNum.Length : _minCodeLen;

					//编码
					String _code = Tool.ConvertToCode(_node.Parent.Pointer.ToString(), _codeLen);

					//确定级次
					int _level = 0;
					bool _isNeedUpdated = false;
					if (!String.IsNullOrEmpty(_levelColName))
					{
						_level = Tree.GetNodeDeep(_node) + 1;
						// The level is the node depth from Tree.GetNodeDeep plus one. It is
						// compared with the stored level as text to decide whether the row needs
						// rewriting.
						_isNeedUpdated = _level.ToString() != _row[_levelColName].ToString();
					}

					// The full code is the parent row's current code followed by this node's
					// padded sequence.
					_code = _parentRow[_codeColName].ToString() + _code;
					if (!_row[_codeColName].ToString().Equals(_code) || _isNeedUpdated)
					{
						_uptTbl.ImportRow(_row);
						// As for roots, the source row takes the new code so that this node's own
						// children, which come later in the list, append to it.
						_row[_codeColName] = _code;
						DataRow _uptRow = _uptTbl.Rows[_uptTbl.Rows.Count - 1];
						_uptRow[_codeColName] = _code;
						if (!String.IsNullOrEmpty(_levelColName)) _uptRow[_levelColName] = _level;                   //设定级次
						if (!String.IsNullOrEmpty(_updateTimeColName)) _uptRow[_updateTimeColName] = DateTime.Now;   //设定更新时间
					}
				}

				//执行更新
				SaveTable(_uptTbl, _conn, _trans);
			}
			catch (Exception iE)
			{
				throw new Exception(String.Format(m_errMessage, "UpdateTreeNodeAssistInfo()", "none", iE.Message));
			}
			finally
			{
				if (_errState == false)
					_conn.Close();
			}
		}


		//------------------------ 工具函数 ---------------------------------------

		/// <summary>
		/// 将DataTable全部字段转换为AS语句段
		/// </summary>
		/// <param name="_dt"></param>
		/// <param name="_asFieldList"></param>
		/// <returns></returns>
		protected static string ConvertTableToAsList(DataTable _dt, string _asFieldList)
		{
			StringBuilder _sb = new StringBuilder("");
			for (int _idx1 = 0; _idx1 < _dt.Columns.Count; _idx1++)
			{
				// Column names are joined without brackets before being matched against the AS
				// list.
				_sb.Append("," + _dt.Columns[_idx1].ColumnName);
			}

			return ConvertDtListToAsList(_sb.ToString().Substring(1), _asFieldList);
		}


		/// <summary>
		/// 将DataRow的值转换为AS语句段
		/// </summary>
		/// <param name="_row"></param>
		/// <param name="_asFieldList"></param>
		/// <returns></returns>
		protected static string ConvertRowToAsList(DataRow _row, string _asFieldList)
		{
			StringBuilder _sb = new StringBuilder("");
			// Every column of the row's table is listed, so INSERT and UPDATE cover all columns
			// that have an alias, or all columns when no AS list is given.
			for (int _idx1 = 0; _idx1 < _row.Table.Columns.Count; _idx1++)
			{
				_sb.Append("," + _row.Table.Columns[_idx1].ColumnName);
			}

			return ConvertDtListToAsList(_sb.ToString().Substring(1), _asFieldList);
		}


		/// <summary>
		/// 将AS语句段转换为字段列表，已解决集合是否包含衍生字段的问题
		/// 注意：原数据是dtField as dbField的。
		/// </summary>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <returns></returns>
		protected static string ConvertDtListToAsList(string _dtFieldList, string _asFieldList)
		{
			// Without an AS list, the DataTable list is used as is. With an empty or "*" DataTable
			// list, the AS list is used as is.
			if (_asFieldList == null || _asFieldList.Trim() == "")
			{
				return _dtFieldList;
			}
			else if (_dtFieldList == null || _dtFieldList.Trim() == "" || _dtFieldList == "*")
			{
				return _asFieldList;
			}
			else
			{
				// The whole AS list is lowered before parsing, so both aliases and database names
				// come out lower-case. For example, AS list "USER_NAME UserName,Price" with
				// DataTable list "UserName" gives "user_name AS UserName", and Price is dropped
				// because it is not requested.
				Hashtable _htFieldList = ConvertAsFieldListToHashTable(_asFieldList.ToLower());
				String[] _arrFieldListArray = _dtFieldList.Split(',');
				StringBuilder _tmpFieldList = new StringBuilder("");
				for (int i = 0; i < _arrFieldListArray.Length; i++)
				{
					String _lowerItem = _arrFieldListArray[i].Trim().ToLower();
					// DataTable columns without a matching alias are left out, and at least one
					// column must match.
					if (_htFieldList.ContainsKey(_lowerItem))
					{
						_tmpFieldList.Append("," + _htFieldList[_lowerItem].ToString() + " AS " + _arrFieldListArray[i].Trim());
					}
				}

				return _tmpFieldList.ToString().Substring(1);
			}
		}


		/// <summary>
		/// 将AS语句段转换为字段列表，已解决集合是否包含衍生字段的问题
		/// </summary>
		/// <param name="_asFieldList"></param>
		/// <returns></returns>
		protected static Hashtable ConvertAsFieldListToHashTable(String _asFieldList)
		{
			String[] _fieldArray = _asFieldList.Split(',');
			Hashtable _fieldTable = new Hashtable();

			for (int _idx1 = 0; _idx1 < _fieldArray.Length; _idx1++)
			{
				String _onePair = _fieldArray[_idx1].Trim();
				String[] _pair = _onePair.Split(' ');
				// The key is the last word and the value the first, so "db AS dt", "db dt" and a
				// lone "name" all parse. Hashtable.Add throws if two entries share an alias.
				_fieldTable.Add(_pair[_pair.Length - 1].Trim(), _pair[0].Trim());
			}

			return _fieldTable;
		}


		/// <summary>
		/// 将字段及AS段的字段列表转换成数据库中的字段列表，已解决集合是否包含衍生字段的问题
		/// 作废，该函数已不适合asFieldList的词段字结构修改
		/// </summary>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <returns></returns>
		protected static string ConvertStringToDbFields(string _dtFieldList, string _asFieldList)
		{
			Hashtable _hashTable = ConvertAsFieldListToHashTable(_asFieldList.ToLower());
			StringBuilder _sb = new StringBuilder("");

			if (_dtFieldList == "*")
			{
				foreach (string _val in _hashTable.Values)
				{
					_sb.Append("," + _val);
				}
			}
			else
			{
				String[] _arr = _dtFieldList.ToLower().Split(',');
				foreach (string _colName in _arr)
				{
					if (_hashTable.ContainsKey(_colName.Trim()))
					{
						_sb.Append("," + _hashTable[_colName.Trim()].ToString());
					}
				}
			}

			return _sb.ToString().Substring(1);
		}


		/// <summary>
		/// 将字段及AS段的字段列表转换成数据库中的字段与字段名相同而数据源不同的字段列表
		/// 用于数据表之间的映射
		/// 作废，该函数已不适合asFieldList的词段字结构修改
		/// </summary>
		/// <param name="_dtFieldList"></param>
		/// <param name="_asFieldList"></param>
		/// <returns></returns>
		protected static string ConvertStringToAsList(string _dtFieldList, string _asFieldList)
		{
			Hashtable _hashTable = ConvertAsFieldListToHashTable(_asFieldList.ToLower());
			String _newAsFieldList = "";

			if (_dtFieldList == "*")
			{
				_newAsFieldList = _asFieldList;
			}
			else
			{
				String[] _arr = _dtFieldList.ToLower().Split(',');
				foreach (string _colName in _arr)
				{
					if (_hashTable.ContainsKey(_colName.Trim()))
					{
						// For example, AS list "a x,b y" with DataTable list "x,y" builds ",a as
						// x,b as y". The name after "as" is the lower-cased, untrimmed entry.
						_newAsFieldList = _newAsFieldList + "," + _hashTable[_colName.Trim()].ToString() + " as " + _colName;
					}
				}
			}

			// When the DataTable list is "*", the result is the AS list itself, which has no
			// leading comma to strip.
			if (_newAsFieldList != "" && _newAsFieldList != _asFieldList)
			{
				_newAsFieldList = _newAsFieldList.Substring(1);
			}

			return _newAsFieldList;
		}


		/// <summary>
		/// GetWhereByPrimary
		/// </summary>
		/// <param name="_row"></param>
		/// <returns></returns>
		protected static string GetWhereByPrimary(DataRow _row)
		{
			DataColumn[] _primaryKeys = _row.Table.PrimaryKey;
			String _filter = "";
			foreach (DataColumn _col in _primaryKeys)
			{
				String _field = _col.ColumnName;
				String _fieldVal = null;
				// Original values are used when present, so a row whose key was edited still
				// matches the stored row. A Deleted row has no current version and can only be
				// keyed this way.
				if (_row.HasVersion(DataRowVersion.Original))
				{
					_fieldVal = _row[_field, DataRowVersion.Original].ToString();
				}
				else
				{
					_fieldVal = _row[_field].ToString();
				}

				//生成where条件
				if (_col.DataType == typeof(int))
				{
					_filter = _filter + " AND " + _field + " = " + _fieldVal;
				}
				else
				{
					_filter = _filter + " AND " + _field + " = '" + _fieldVal.Replace("'", "''") + "'";
				}
			}

			// For example, keys id 5 and code O'K build " AND id = 5 AND code = 'O''K'", and
			// Substring(4) leaves " id = 5 AND code = 'O''K'". The table must have a PrimaryKey.
			return _filter.Substring(4);
		}


		/// <summary>
		/// 测试值 _value 是否为空，包含了各种DBNull
		/// </summary>
		/// <param name="_value">待测试的值</param>
		/// <returns>空真非假</returns>
		public static Boolean IsEmpty(Object _value)
		{
			return Table.IsEmpty(_value);
		}


		/// <summary>
		/// 判断节点是否是树顶端节点
		/// </summary>
		/// <param name="_value">节点值</param>
		/// <param name="_rootValue">树顶端节点的值</param>
		/// <returns></returns>
		public static Boolean IsTop(Object _value, Object _rootValue)
		{
			// A null root compares as "", and any empty value counts as top whatever the root.
			_rootValue = _rootValue == null ? "" : _rootValue;
			if (IsEmpty(_value))
			{
				return true;
			}
			else if (_value.ToString() == _rootValue.ToString())
			{
				return true;
			}
			else
				return false;
		}


		protected static List<DbParameter> CopyParameters(List<DbParameter> _parameters)
		{
			// Without a command, the copies are only returned, with their names lower-cased.
			return CopyParameters(null, _parameters, true);
		}


		/// <summary>
		/// 复制参数
		/// </summary>
		/// <param name="_cmd">目标数据库命令对象</param>
		/// <param name="_parameters">参数对象集合</param>
		protected static List<DbParameter> CopyParameters(DbCommand _cmd, List<DbParameter> _parameters)
		{
			return CopyParameters(_cmd, _parameters, false);
		}


		/// <summary>
		/// 复制参数
		/// </summary>
		/// <param name="_cmd">目标数据库命令对象</param>
		/// <param name="_parameters">参数对象集合</param>
		/// <param name="_isConvertLower">参数名是否转为小写</param>
		protected static List<DbParameter> CopyParameters(DbCommand _cmd, List<DbParameter> _parameters, bool _isConvertLower)
		{
			// A null list returns null and adds nothing to the command.
			if (_parameters == null) return null;

			List<DbParameter> _cmdParas = new List<DbParameter>();
			DbParameter _para;
			string _nm;
			foreach (DbParameter _dbPara in _parameters)
			{
				_nm = _isConvertLower ? _dbPara.ParameterName.ToLower() : _dbPara.ParameterName;
				// The provider is chosen by the parameter's class name, and any unknown class
				// becomes an OleDbParameter. Only name and value are copied, plus SqlDbType and
				// TypeName for SQL Server, so direction, size and precision take their defaults.
				switch (_dbPara.GetType().Name)
				{
					case "SqlParameter":
						System.Data.SqlClient.SqlParameter _sqlPara = _dbPara as System.Data.SqlClient.SqlParameter;
						System.Data.SqlClient.SqlParameter _sqlPara1 = new System.Data.SqlClient.SqlParameter(_nm, _dbPara.Value);
						_sqlPara1.SqlDbType = _sqlPara.SqlDbType;
						_sqlPara1.TypeName = _sqlPara.TypeName;
						_para = _sqlPara1;

						break;
					case "OracleParameter":
						_para = new System.Data.OracleClient.OracleParameter(_nm, _dbPara.Value);

						break;
					case "SQLiteParameter":
						_para = new System.Data.SQLite.SQLiteParameter(_nm, _dbPara.Value);
						break;

					default:
						_para = new System.Data.OleDb.OleDbParameter(_nm, _dbPara.Value);

						break;
				}

				if (_cmd != null)
				{
					// Fresh objects are added because a parameter already in one command's
					// collection cannot join another.
					_cmd.Parameters.Add(_para);
				}

				_cmdParas.Add(_para);
			}

			return _cmdParas;
		}


		/// <summary>
		/// 清理字符串以备查询时的机理是否为查询类语句
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <returns></returns>
		protected static string ConvertSQL(string _sqlStr)
		{
			String _sql = "";
			char _lastChar = ' ';
			for (int _idx1 = 0; _idx1 < _sqlStr.Length; _idx1++)
			{
				// A space is kept only if the previous kept character is not a space, so runs of
				// spaces collapse to one and leading spaces vanish. For example, "  SELECT   a"
				// becomes "select a". CR LF is replaced after collapsing, so spaces around a line
				// break can stay doubled.
				if ((_sqlStr[_idx1] != ' ') || (_lastChar != ' '))
				{
					_sql += _sqlStr[_idx1].ToString();
					_lastChar = _sqlStr[_idx1];
				}
			}

			return _sql.Replace("\r\n", " ").ToLower();
		}

		#region special private function

		/// <summary>
		/// CreateParent Adapter
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <param name="_isAddWithKey"></param>
		/// <returns></returns>
		private static DbDataAdapter CreateTablesReadDataAdapter(
												string _sqlStr,
												DbConnection _conn,
												bool _isAddWithKey)
		{
			//初始化数据适配器
			DbDataAdapter _adapter = CreateDataAdapter(_sqlStr, _conn);
			// No table mapping is added, so the default names Table, Table1 and so on remain for
			// SelectTables to rename.
			if (_isAddWithKey)
			{
				_adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
			}
			_adapter.SelectCommand.CommandTimeout = 600;

			return _adapter;
		}
		#endregion

		#region 工具函数

		/// <summary>
		/// CreateDataAdapter
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		private static DbDataAdapter CreateDataAdapter(
														string _sqlStr,
														DbConnection _conn)
		{
			String _type = GetDbType(_conn);
			DbDataAdapter _adapter = null;

			switch (_type)
			{
				case "SQL":
					_adapter = new System.Data.SqlClient.SqlDataAdapter(_sqlStr,
																(_conn as System.Data.SqlClient.SqlConnection));
					break;
				case "Oracle":
					_adapter = new System.Data.OracleClient.OracleDataAdapter(_sqlStr,
															(_conn as System.Data.OracleClient.OracleConnection));
					break;
				case "OLEDB":
					_adapter = new System.Data.OleDb.OleDbDataAdapter(_sqlStr,
																(_conn as System.Data.OleDb.OleDbConnection));
					break;
				case "SQLite":
					_adapter = new System.Data.SQLite.SQLiteDataAdapter(_sqlStr,
																(_conn as System.Data.SQLite.SQLiteConnection));
					break;
			}

			return _adapter;
		}


		/// <summary>
		/// CreateCommandBuilder
		/// </summary>
		/// <param name="_adapter"></param>
		/// <param name="_conn"></param>
		/// <returns></returns>
		protected static DbCommandBuilder CreateCommandBuilder(DbDataAdapter _adapter,
																DbConnection _conn)
		{
			String _type = GetDbType(_conn);
			DbCommandBuilder _builder = null;
			switch (_type)
			{
				case "SQL":
					_builder = new System.Data.SqlClient.SqlCommandBuilder(
																(_adapter as System.Data.SqlClient.SqlDataAdapter));
					break;
				case "Oracle":
					_builder = new System.Data.OracleClient.OracleCommandBuilder(
																(_adapter as System.Data.OracleClient.OracleDataAdapter));
					break;
				case "OLEDB":
					_builder = new System.Data.OleDb.OleDbCommandBuilder(
																(_adapter as System.Data.OleDb.OleDbDataAdapter));
					break;
				case "SQLite":
					_builder = new System.Data.SQLite.SQLiteCommandBuilder(
                                (_adapter as System.Data.SQLite.SQLiteDataAdapter));
					break;
			}

			return _builder;
		}


		/// <summary>
		/// CreateCommand
		/// </summary>
		/// <param name="_sqlStr"></param>
		/// <param name="_conn"></param>
		/// <param name="_trans"></param>
		/// <returns></returns>
		protected static DbCommand CreateCommand(string _sqlStr,
												DbConnection _conn,
												DbTransaction _trans)
		{
			String _type = GetDbType(_conn);
			DbCommand _cmd = null;
			switch (_type)
			{
				case "SQL":
					_cmd = new System.Data.SqlClient.SqlCommand(_sqlStr,
																(_conn as System.Data.SqlClient.SqlConnection));
					break;
				case "Oracle":
					_cmd = new System.Data.OracleClient.OracleCommand(_sqlStr,
															(_conn as System.Data.OracleClient.OracleConnection));
					break;
				case "OLEDB":
					_cmd = new System.Data.OleDb.OleDbCommand(_sqlStr,
																(_conn as System.Data.OleDb.OleDbConnection));
					break;
				case "SQLite":
					_cmd = new System.Data.SQLite.SQLiteCommand(_sqlStr,
                                                (_conn as System.Data.SQLite.SQLiteConnection));
					break;
			}

			if (_trans != null)
			{
				// A command on a connection with a pending transaction must have that transaction
				// set, and SqlClient refuses to run it otherwise.
				_cmd.Transaction = _trans;
			}

			return _cmd;
		}


		/// <summary>
		/// 根据DBType类型构建Parameter对象
		/// </summary>
		/// <param name="_dbtype">数据库类型</param>
		/// <param name="_type">变量型类名称</param>
		/// <param name="_name">变量名</param>
		/// <param name="_value">变量值</param>
		/// <returns>返回Parameter对象</returns>
		private static DbParameter CreateParameter(String _dbtype, string _type, string _name, Object _value)
		{
			DbParameter _para = null;
			_type = _type.ToLower();

			switch (_dbtype)
			{
				case "SQL":
					// byte[] columns get a parameter typed as binary up front, while other types
					// are inferred from the value. GetDbType returns only these four strings, so
					// one case always runs.
					if (_type == "byte[]")
						_para = new System.Data.SqlClient.SqlParameter(_name, System.Data.SqlDbType.VarBinary);
					else
						_para = new System.Data.SqlClient.SqlParameter(_name, _value);
					break;
				case "Oracle":
					if (_type == "byte[]")
						_para = new System.Data.OracleClient.OracleParameter(_name, System.Data.DbType.Binary);
					else
						_para = new System.Data.OracleClient.OracleParameter(_name, _value);
					break;
                case "SQLite":
                    if (_type == "byte[]")
						_para = new System.Data.SQLite.SQLiteParameter(_name, System.Data.DbType.Binary);
					else
						_para = new System.Data.SQLite.SQLiteParameter(_name, _value);
                    break;
				case "OLEDB":
					if (_type == "byte[]")
						_para = new System.Data.OleDb.OleDbParameter(_name, System.Data.DbType.Binary);
					else
						_para = new System.Data.OleDb.OleDbParameter(_name, _value);
					break;
			}
			// The value is set after construction for every provider, so binary parameters carry
			// their data too.
			_para.Value = _value;

			return _para;
		}


		/// <summary>
		/// Get Database type
		/// </summary>
		/// <param name="_conn"></param>
		/// <returns></returns>
		protected static string GetDbType(DbConnection _conn)
		{
			// Any other connection type, and a null connection, is reported as "OLEDB".
			if (_conn is System.Data.SqlClient.SqlConnection)
			{
				return "SQL";
			}
			else if (_conn is System.Data.OracleClient.OracleConnection)
			{
				return "Oracle";
			}
            else if (_conn is System.Data.SQLite.SQLiteConnection)
            {
                return "SQLite";
            }
			else
				return "OLEDB";
		}


		/// <summary>
		/// GetFields
		/// </summary>
		/// <param name="_dt"></param>
		/// <returns></returns>
		private static string GetFields(DataTable _dt)
		{
			// A null table gives "*". Otherwise the column names are joined by commas without
			// brackets.
			if (_dt == null) return "*";

			System.Text.StringBuilder _sb = new StringBuilder();
			foreach (DataColumn _col in _dt.Columns)
			{
				_sb.Append("," + _col.ColumnName);
			}

			return _sb.ToString().Substring(1);
		}
		#endregion

		#region Variable
		///CONSTANT DEFINE
		public static string m_errMessage =
			"\r\n============= error message =============" +
			"\r\n* error file   : Microsoft.Common.dll" +
			"\r\n* error method : ComEntity.{0}" +
			"\r\n* SQL command  : {1}" +
			"\r\n* error message: {2}" +
			"\r\n====================================";
		#endregion

	}
	#endregion
}
