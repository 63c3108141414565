/*
 * Pivots a DataTable into a cross table. Each distinct combination of fixed-column values becomes
 * one row, and each pair of value column and distinct header-column value becomes one string
 * column named value§§header. CrossTableConvertorParameters only carries the inputs.
 * ConvertToCrossTable first builds the column layout from the source rows and then fills the rows,
 * and both steps read the same parameter object, so SourceTable, FixColumnNames,
 * CrossHeaderColumnName and CrossValueColumnNames must be set before the call. Cells are filled
 * through DataTable.Select filters built from the fixed values and the header value, and
 * GetSourceRowForCrossCell parses a cross column name the same way to find the source rows behind
 * one cell.
 */
using System;
using System.Text;
using System.Data;

namespace Microsoft.Common
{
    /// <summary>
    /// 交叉报表生成器参数类
    /// </summary>
    class CrossTableConvertorParameters
    {
        /// <summary>
        /// All inputs default to null; only CrossTableName may stay empty, in which case the source
        /// table name plus "Cross" is used.
        /// </summary>
        DataTable sourceTable = null;
        string[] fixColumnNames = null;
        string crossHeaderColumnName=null;
        string[] crossValueColumnNames = null;
        string crossTableName =null;


        #region 公共属性

        /// <summary>
        /// 数据源表
        /// </summary>
        public DataTable SourceTable
        {
            get { return sourceTable; }
            set { sourceTable = value; }
        }
        /// <summary>
        /// 固定列
        /// </summary>
        public string[] FixColumnNames
        {
            get { return fixColumnNames; }
            set { fixColumnNames = value; }
        }
        /// <summary>
        /// 交叉表标题列
        /// </summary>
        public string CrossHeaderColumnName
        {
            get { return crossHeaderColumnName; }
            set { crossHeaderColumnName = value; }
        }
        /// <summary>
        /// 交叉表值列
        /// </summary>
        public string[] CrossValueColumnNames
        {
            get { return crossValueColumnNames; }
            set { crossValueColumnNames = value; }
        }
        /// <summary>
        /// 产生的目标交叉表名
        /// </summary>
        public string CrossTableName
        {
            get { return crossTableName; }
            set { crossTableName = value; }
        }
        #endregion

    }

    /// <summary>
    /// 交叉报表生成器处理类
    /// </summary>
    class CrossTableConvertorProcessor
    {
        #region 公共静态方法

        /// <summary>
        /// 表转换为交叉表
        /// </summary>
        /// <param name="_params">参数</param>
        /// <returns>交叉表</returns>
        public static DataTable ConvertToCrossTable(CrossTableConvertorParameters _params)
        {

            // The structure must be built first, because FillCrossTableData walks the columns of
            // dtCross, so a cross column exists only if some source row produced it.
            DataTable dtCross = CreateCrossTableStruct(_params);
            FillCrossTableData(_params, dtCross);
            return dtCross;
        }
        /// <summary>
        /// 取得交叉表某列对应的原表中数据的记录
        /// </summary>
        /// <param name="_params">参数</param>
        /// <param name="_crossRow">交叉表行</param>
        /// <param name="_crossHeaderColValue">交叉表列名</param>
        /// <returns>对应的列</returns>
        public static DataRow[] GetSourceRowForCrossCell(CrossTableConvertorParameters _params, DataRow _crossRow, string _crossHeaderColValue)
        {
            // Returns null when the column name is not a column of the cross table.
            if (!_crossRow.Table.Columns.Contains(_crossHeaderColValue)) return null;

            
 
            // Builds a Select filter that requires equality on every fixed column, doubling single
            // quotes so each value stays one string literal; for example Region=O'Neil gives " and
            // Region='O''Neil'".
            string[] fixColumns = _params.FixColumnNames;
            StringBuilder condition = new StringBuilder();
            for (int i = 0; i < fixColumns.Length; i++)
            {
                condition.Append(string.Format(" and {0}='{1}'", fixColumns[i], _crossRow[fixColumns[i]].ToString().Replace("'", "''")));
            }
            // Substring(5) drops the leading " and "; with no fixed columns the string is empty
            // and Substring throws, so at least one fixed column is required.
            string  sqlcondition = condition.ToString().Substring(5);

            // A cross column name splits into [value column, header value]. For a fixed column
            // name there is no separator, so arrCross has one element, the filter keeps only the
            // fixed-column terms, and every source row behind the cross row is returned.
            string[] arrCross = _crossHeaderColValue.Split(new string[1] { "§§" }, StringSplitOptions.None);
            
             string sql = sqlcondition;
            if (arrCross.Length > 1)
            {
                sql += string.Format(" and {0} = '{1}'",_params.CrossHeaderColumnName , arrCross[1].Replace("'", "''"));
            }
            DataRow[] datarows =  _params.SourceTable.Select(sql);

            // An empty match is reported as null rather than as an empty array, so callers must
            // test for null in both failure cases.
            if (datarows.Length == 0)
            {
                return null;
            }

            return datarows;
        }
        #endregion

        #region 私有静态方法

        /// <summary>
        /// 创建表的结构
        /// </summary>
        /// <param name="_params">参数</param>
        /// <returns>表</returns>
        private static DataTable CreateCrossTableStruct(CrossTableConvertorParameters _params)
        {
            // Example: a source table named Sales with no CrossTableName gives a table named
            // SalesCross.
            string tableName = string.IsNullOrEmpty(_params.CrossTableName) ? _params.SourceTable.TableName + "Cross" : _params.CrossTableName;
            DataTable dtCross = new DataTable(tableName);
            string[] fixColumns = _params.FixColumnNames;
            DataTable tblSource = _params.SourceTable;
            // Fixed columns go first and keep their source data types, and a name listed twice is
            // added once. A name absent from the source makes tblSource.Columns[col] null, and the
            // DataType access then throws.
            foreach (string col in fixColumns)
            {
                if (!dtCross.Columns.Contains(col))
                {
                    DataColumn column = new DataColumn(col, tblSource.Columns[col].DataType);
                    dtCross.Columns.Add(column);
                }
            }
            string headColumn = _params.CrossHeaderColumnName;
            string[] valueColumns = _params.CrossValueColumnNames;
            // Cross columns are created in order of first appearance. For rows (North, Jan) then
            // (North, Feb) with value columns [Sales, Qty], the order is Sales§§Jan, Qty§§Jan,
            // Sales§§Feb, Qty§§Feb. The header value is taken by ToString, so DBNull becomes an
            // empty header.
            foreach (DataRow dr in tblSource.Rows)
            {
                string crossHead;

                foreach (string valueColumn in valueColumns)
                {
                    crossHead = valueColumn + "§§" + dr[headColumn].ToString();
                    // Every cross column is typed string, whether or not the value column exists
                    // in the source, and a cell may hold several comma-joined values.
                    if (!dtCross.Columns.Contains(crossHead))
                    {
                        if (tblSource.Columns[valueColumn] != null)
                        {
                            DataColumn column = new DataColumn(crossHead, typeof(string));
                            dtCross.Columns.Add(column);
                        }
                        else
                        {
                            DataColumn column = new DataColumn(crossHead, typeof(string));
                            dtCross.Columns.Add(column);
                        }
                    }
                }


            }
            return dtCross;
        }
        /// <summary>
        /// 根据原表数据来填充交叉表
        /// </summary>
        /// <param name="_params">参数</param>
        /// <param name="_dtCross">交叉表</param>
        private static void FillCrossTableData(CrossTableConvertorParameters _params, DataTable _dtCross)
        {
            DataTable tblSource = _params.SourceTable;
            string[] fixColumns = _params.FixColumnNames;

            // Starting at true lets the first source row, which has no cross rows to compare
            // against, create one.
            bool isNewRow = true;
            for (int i = 0; i < tblSource.Rows.Count; i++)
            {
                DataRow dr = tblSource.Rows[i];
                //从最后一行往前找已有的交叉行,原表未按固定列排序时也不重复
                for (int j = _dtCross.Rows.Count - 1; j >= 0 && isNewRow; j--)
                {
                    // The scan stops at the first cross row whose fixed values all match as
                    // strings. Because comparison goes through ToString, DBNull and an empty
                    // string count as equal. Each source row scans the existing cross rows, so the
                    // cost grows with source rows times distinct keys.
                    DataRow preDr = _dtCross.Rows[j];
                    isNewRow = false;
                    foreach (string col in fixColumns)
                    {
                        if (dr[col].ToString() != preDr[col].ToString())
                        {
                            isNewRow = true;
                            break;
                        }
                    }
                }
                if (isNewRow)
                {
                    DataRow drNewRow = _dtCross.NewRow();
                    foreach (string col in fixColumns)
                    {
                        // Fixed values are copied with their original types, and value cells stay
                        // DBNull until the second pass.
                        drNewRow[col] = dr[col];
                    }
                    _dtCross.Rows.Add(drNewRow);
                }
                // The reset is needed: if a match left isNewRow false, the next row's scan would
                // not run and that row would never get a cross row.
                isNewRow = true;
            }

            // Second pass: each cross row is filled by querying the source table again for every
            // cross column.
            StringBuilder condition = new StringBuilder();
            foreach (DataRow dr in _dtCross.Rows)
            {
                #region 从原表取得筛选记录;
                condition = new StringBuilder();
                for (int i = 0; i < fixColumns.Length; i++)
                {
                    condition.Append(string.Format(" and {0}='{1}'", fixColumns[i], dr[fixColumns[i]].ToString().Replace("'", "''")));
                }
                // Same filter shape as in GetSourceRowForCrossCell, for example "Region='North'"
                // for one fixed column.
                string expression = condition.ToString().Substring(5);


                #endregion

                #region 根据交叉表的标题选择数据源中指定的数据
                // Cross columns start right after the fixed columns; this index assumes one
                // cross-table column per fixed name.
                int startCol = fixColumns.Length;
                string[] crossInfos;
                string headColumn;
                string crossHead, crossValue;
                DataRow[] drSources;
                for (int i = startCol; i < _dtCross.Columns.Count; i++)
                {
                    // crossInfos[0] is the value column and crossInfos[1] is the header value, as
                    // composed in CreateCrossTableStruct.
                    crossInfos = _dtCross.Columns[i].ColumnName.Split(new string[1] { "§§" }, StringSplitOptions.None);
                    headColumn = _dtCross.Columns[i].ColumnName;
                    crossHead = crossInfos[1];
                    crossValue = crossInfos[0];


                    // Example: "Region='North' and Month = 'Jan'" selects the source rows for cell
                    // Sales§§Jan of the North row.
                    string filter = expression + string.Format(" and {0} = '{1}'",_params.CrossHeaderColumnName , crossHead.Replace("'", "''"));

                    drSources = tblSource.Select(filter);
                    // When no source row has this key and header, the cell is set to DBNull; for
                    // example, South has no Feb row.
                    if (drSources.Length == 0)
                    {
                        dr[headColumn] = DBNull.Value;
                    }
                    else if (tblSource.Columns.Contains(crossValue))
                    {
                        // Matches are joined with commas in the order Select returns them, and
                        // DBNull becomes an empty item: 10 and 15 give "10,15", while 10 and
                        // DBNull give "10,". If the value column is not in the source, the cell is
                        // left untouched.
                        string value = "";
                        foreach (DataRow driSource in drSources)
                        {
                            value += "," + (driSource[crossValue] != DBNull.Value ? driSource[crossValue].ToString() : "");
                        }
                        // Whenever there was a match, value starts with a comma, so this strips
                        // that comma; a single empty item becomes an empty string.
                        if (!string.IsNullOrEmpty(value))
                        {
                            value = value.Substring(1);
                        }
                        dr[headColumn] = value;
                    }
                }
                #endregion
            }
        }
        #endregion


    }
}
