/*
 * Static helpers for System.Data tables: column renaming, trimming, sums, ID lists, grouping,
 * lookup dictionaries, pivots through CrossTableConvertorProcessor, and reflection-based
 * conversion between DataRows and entity objects in both directions. Row-to-entity calls funnel
 * into the private ConvertRowToData, which renames columns through MappingColumns, matches
 * writable properties to columns by name, converts each value by the property's type name, and
 * recurses for CollapseData entries to fill nested objects from the same row. Entity-to-row calls
 * funnel into the private ConvertDataToRow, which builds a table with CreateTable when none is
 * given and ends with RemoveColumnAndMapping. Many methods change the tables they are handed, so
 * later calls see the changed schema.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Reflection;
using System.Collections;
using Microsoft.AjaxJsonEx;

namespace Microsoft.Common
{
    /// <summary>
    /// 欄位對應Entity範例:
    /// "id id," +
    /// "ip_addr ip," +
    /// "username username," +
    /// "mac_addr mac," +
    /// "end_time endTime," +
    /// "start_time startTime," +
    /// "parent_link parentLink," +
    /// "is_static isStatic," +
    /// "start_ip startIp," +
    /// "end_ip endIp," +
    /// "server server," +
    /// "mask mask," +
    /// "dns1 dns1," +
    /// "dns2 dns2," +
    /// "gateway gateway," +
    /// "description description," +
    /// </summary>
    public class Table
    {
        #region 公用欄位

        /// <summary>
        /// The only static state in the class. CreateTable alone uses it, to split a
        /// CollapseData.Fields list on commas; nothing writes to the array after it is created.
        /// </summary>
        private static char[] m_listSeparator = new char[] { ',' };

        #endregion

        #region ---※ 公用方法 --- 》》

        /// <summary>
        /// 進行資料表的欄位名稱對應
        /// </summary>
        /// <param name="_dt">資料表</param>
        /// <param name="_asMapping">欄位對應字,如: a as a,b as bb</param>
        /// <returns></returns>
        public static Dictionary<string, string> MappingColumns(DataTable _dt, string _asMapping)
        {
            // Renames the columns of _dt in place and returns a dictionary keyed by the new name
            // with the old name as value, original case kept. Each comma-separated entry uses only
            // its first and last space-separated tokens, so "a as b" and "a b" both rename column
            // a to b and add {"b":"a"}. Entries whose source column is absent are skipped.
            return MappingColumns(_dt, _asMapping, null, true, false);
        }

        /// <summary>
        /// 進行資料表的欄位名稱對應,並且把指定的欄位此的空白消除
        /// </summary>
        /// <param name="_dt">資料表</param>
        /// <param name="_asMapping">欄位對應字,如: a as a,b as bb</param>
        /// <param name="_trimColumns">欲消除空白的欄位</param>
        /// <returns></returns>
        public static Dictionary<string, string> MappingColumns(DataTable _dt, string _asMapping, string _trimColumns)
        {
            // Same renaming as the two-argument overload, then trims the comma-separated
            // _trimColumns. The trimming runs after the renaming, so those names must already be
            // the new names.
            return MappingColumns(_dt, _asMapping, _trimColumns, true, false);
        }

        /// <summary>
        /// 取得查詢顏腕必備的ID字串
        /// </summary>
        /// <param name="_dt">資料表</param>
        /// <param name="_CN">要取得的欄位名稱</param>
        /// <param name="_isAttachmentSign">是否增加單引號</param>
        /// <returns></returns>
        public static string GetIDS(DataTable _dt, string _CN, bool _isAttachmentSign)
        {
            // Result is a comma-separated list of the distinct, non-null values of column _CN, in
            // first-seen row order. Example: values 3, 5, 3, DBNull give "3,5", or "'3','5'" when
            // _isAttachmentSign is true.
            string ids = "";

            // Used as a set: the key is the value's text, so two values with the same ToString
            // count as one.
            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                DataRow row = _dt.Rows[i];
                // DBNull cells are left out of the list entirely. A column name missing from the
                // table makes the indexer throw ArgumentException.
                if (row[_CN] == DBNull.Value) continue;

                string key = row[_CN].ToString();

                if (!dictionary.ContainsKey(key))
                {
                    if (_isAttachmentSign)
                    {
                        // The value is wrapped in single quotes exactly as its text reads.
                        ids += "," + "'" + row[_CN] + "'";
                    }
                    else
                    {
                        ids += "," + row[_CN];
                    }
                }

                // Marks the key as seen; rewriting an existing key to true has no further effect.
                dictionary[key] = true;
            }
            // Each entry was prefixed with a comma, so the first character is dropped. An empty
            // table or an all-null column leaves "" and skips this.
            if (ids != "")
            {
                ids = ids.Substring(1);
            }
            return ids;
        }

        /// <summary>
        /// 消除數據表中指定欄位的空白字串
        /// </summary>
        /// <param name="_dt">數據表</param>
        /// <param name="_fields">要消除的欄位</param>
        public static void RemoveSpaces(DataTable _dt, string _fields)
        {
            // Field names are split on commas without trimming, so "a, b" looks for a column named
            // " b"; any unknown name makes the row indexer throw ArgumentException.
            string[] aryField = _fields.Split(',');
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                DataRow row = _dt.Rows[i];
                for (int j = 0; j < aryField.Length; j++)
                {
                    if (row[aryField[j]] != DBNull.Value)
                    {
                        // The trimmed text is written back into the same cell; for a non-string
                        // column the DataRow converts that text back to the column's type.
                        row[aryField[j]] = row[aryField[j]].ToString().Trim();
                    }
                }
            }
        }

        /// <summary>
        /// 計算指定欄位內的總和(null值不參與計算)
        /// </summary>
        /// <param name="_dt">數據表</param>
        /// <param name="_colName">欄位名稱</param>
        /// <returns>總和</returns>
        public static decimal GetSum(DataTable _dt, string _colName)
        {
            // A null table yields 0. Each non-null cell goes through its text and decimal.Parse in
            // the current culture, so text that is not a number throws FormatException. Example:
            // 1.5, DBNull, 2 sum to 3.5.
            decimal total = 0;
            if (_dt == null) return 0;
            foreach (DataRow row in _dt.Rows)
            {
                if (row[_colName] == DBNull.Value) continue;
                total += decimal.Parse(row[_colName].ToString());
            }
            return total;
        }

        /// <summary>
        /// 產生交叉表,欄位型態請先行轉換
        /// </summary>
        /// <param name="_srcTable">來源數據表(固定值+迴圈值)</param>
        /// <param name="_fixCNs">固定的欄位名稱陣列</param>
        /// <param name="_crossHeaderCN">動態欄位名稱(欄位名在此迴圈中當固定欄位)</param>
        /// <param name="_crossValueCNs">動態欄位值名稱陣列(每個欄位下掛的值)</param>
        /// <returns>新的數據表</returns>
        public static DataTable ConvertToCrossTable(DataTable _srcTable, string[] _fixCNs, string _crossHeaderCN,
            string[] _crossValueCNs)
        {
            // Packs the arguments into a CrossTableConvertorParameters object and lets
            // CrossTableConvertorProcessor build the table; the result is named after the source
            // plus "_cross", so "Sales" yields "Sales_cross".
            CrossTableConvertorParameters parameters = new CrossTableConvertorParameters();
            parameters.SourceTable = _srcTable;
            parameters.FixColumnNames = _fixCNs;
            parameters.CrossHeaderColumnName = _crossHeaderCN;
            parameters.CrossValueColumnNames = _crossValueCNs;
            parameters.CrossTableName = _srcTable.TableName + "_cross";

            return CrossTableConvertorProcessor.ConvertToCrossTable(parameters);
        }

        /// <summary>
        /// OVERLOADING 產生交叉表,欄位型態請先行轉換
        /// </summary>
        /// <param name="_srcTable">來源數據表(固定值+迴圈值)</param>
        /// <param name="_fixCNs">固定的欄位名稱陣列(以,分隔)</param>
        /// <param name="_crossHeaderCN">動態欄位名稱(欄位名在此迴圈中當固定欄位)</param>
        /// <param name="_crossValueCN">動態欄位值名稱陣列(每個欄位下掛的值)(以,分隔)</param>
        /// <returns>新的數據表</returns>
        public static DataTable ConvertToCrossTable(DataTable _srcTable, string _fixCNs, string _crossHeaderCN,
            string _crossValueCN)
        {
            CrossTableConvertorParameters parameters = new CrossTableConvertorParameters();
            parameters.SourceTable = _srcTable;
            // Comma-separated names become arrays with no trimming, so "a,b" gives {"a","b"},
            // while "a, b" keeps the leading space on the second name.
            parameters.FixColumnNames = _fixCNs.Split(',');
            parameters.CrossHeaderColumnName = _crossHeaderCN;
            parameters.CrossValueColumnNames = _crossValueCN.Split(',');
            parameters.CrossTableName = _srcTable.TableName + "_cross";

            return CrossTableConvertorProcessor.ConvertToCrossTable(parameters);
        }

        /// <summary>
        /// 取得交叉表中來源資料表對應到的數據行陣列
        /// </summary>
        /// <param name="_srcTable">交叉表的來源(最初未做交叉以前的資料表)</param>
        /// <param name="_fixCNs">固定欄位陣列-目前僅支援單一欄</param>
        /// <param name="_crossHeaderCN">交叉表中要查詢的列-取來源該欄位當索引</param>
        /// <param name="_crossRow">交叉表中要查詢的列值</param>
        /// <param name="_crossCN">交叉表中要查詢的欄名-取來源該欄位當索引</param>
        /// <returns>來源表中符合交叉的數據行陣列-可能為NULL</returns>
        public static DataRow[] GetSourceRowForCrossCell(DataTable _srcTable, string _fixCNs, string _crossHeaderCN, DataRow _crossRow, string _crossCN)
        {
            // Returns null for a null source before reaching TableName. No CrossValueColumnNames
            // are set here; only the fixed columns and the header column go to the lookup.
            if (_srcTable == null) return null;

            CrossTableConvertorParameters parameters = new CrossTableConvertorParameters();
            parameters.SourceTable = _srcTable;
            parameters.FixColumnNames = _fixCNs.Split(',');
            parameters.CrossHeaderColumnName = _crossHeaderCN;
            parameters.CrossTableName = _srcTable.TableName + "_cross";
            return CrossTableConvertorProcessor.GetSourceRowForCrossCell(parameters, _crossRow, _crossCN);
        }

        /// <summary>
        /// OVERLOADING 取得交叉表中來源資料表對應到的數據行陣列
        /// </summary>
        /// <param name="_srcTable">交叉表的來源(最初未做交叉以前的資料表)</param>
        /// <param name="_fixCNs">固定欄位陣列</param>
        /// <param name="_crossHeaderCN">交叉表中要查詢的列-取來源該欄位當索引</param>
        /// <param name="_crossRow">交叉表中要查詢的列值</param>
        /// <param name="_crossCN">交叉表中要查詢的欄名-取來源該欄位當索引</param>
        /// <returns>來源表中符合交叉的數據行陣列-可能為NULL</returns>
        public static DataRow[] GetSourceRowForCrossCell(DataTable _srcTable, string[] _fixCNs, string _crossHeaderCN, DataRow _crossRow, string _crossCN)
        {
            // There is no null check in this overload, so _srcTable must be non-null, because its
            // TableName is read to build the parameters.
            CrossTableConvertorParameters parameters = new CrossTableConvertorParameters();
            parameters.SourceTable = _srcTable;
            parameters.FixColumnNames = _fixCNs;
            parameters.CrossHeaderColumnName = _crossHeaderCN;
            parameters.CrossTableName = _srcTable.TableName + "_cross";
            return CrossTableConvertorProcessor.GetSourceRowForCrossCell(parameters, _crossRow, _crossCN);
        }

        /// <summary>
        /// 增加一個(按順序的)自動編號的欄位
        /// </summary>
        /// <param name="_dt">數據表格</param>
        /// <param name="_columnName">欄位名稱</param>
        /// <returns></returns>
        public static DataTable AddColumnNo(DataTable _dt, string _columnName)
        {
            // Adds an int column and numbers rows 1..n in the order of _dt.Rows, not of any
            // DefaultView sort. A name that already exists makes Columns.Add throw
            // DuplicateNameException. The same table instance is returned.
            DataColumn col = new DataColumn(_columnName, typeof(int));

            _dt.Columns.Add(col);

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                _dt.Rows[i][_columnName] = i + 1;
            }
            return _dt;
        }

        /// <summary>
        /// 增加一個數值型態的固定值欄位
        /// </summary>
        /// <param name="_dt">數據表格</param>
        /// <param name="_columnName">欄位名稱</param>
        /// <param name="_type">數據型態</param>
        /// <param name="_value">值</param>
        /// <returns></returns>
        public static DataTable AddColumn(DataTable _dt, string _columnName, Type _type, object _value)
        {
            // Every existing row gets the same _value, which must be convertible to _type; rows
            // added later get the column's default instead.
            DataColumn col = new DataColumn(_columnName, _type);

            _dt.Columns.Add(col);

            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                _dt.Rows[i][_columnName] = _value;
            }
            return _dt;
        }

        /// <summary>
        /// 在數據表的最後增加一行String型態的總和
        /// </summary>
        /// <param name="_dt">數據表</param>
        /// <param name="_captionColumnName">含總和訊息的欄位名稱</param>
        /// <param name="_caption">含總合訊息的值,如「合計」</param>
        /// <param name="_sumColumns">要計算總合的數值欄位</param>
        /// <remarks>
        /// 注意: 欄位型態如含有Express ""空值者 將不會做長度檢查 (如:decimal(18,2))
        /// </remarks>
        public static void AddSumRow(DataTable _dt, string _captionColumnName, string _caption, string _sumColumns)
        {
            // Totals are built on a row created with NewRow but not yet added, so the loop over
            // _dt.Rows never counts the total row itself; it is appended at the end.
            string[] cols = _sumColumns.Split(',');

            DataRow newRow = _dt.NewRow();
            // The caption must be storable in that column; a numeric caption column rejects text
            // such as a label word.
            newRow[_captionColumnName] = _caption;

            foreach (DataRow row in _dt.Rows)
            {
                foreach (string col in cols)
                {
                    DataColumn column = _dt.Columns[col];
                    // Computed columns, whose Expression is not empty, cannot be assigned and are
                    // skipped. A name not in the table returns a null column here, and reading its
                    // Expression throws NullReferenceException.
                    if (column.Expression == "" && row[col] != DBNull.Value)
                        newRow[col] = Convert.ToDouble(newRow[col] == System.DBNull.Value ? 0 : newRow[col])
                                            + Convert.ToDouble(row[col]);
                }
            }
            // Sums accumulate as double: the first non-null value replaces DBNull by adding to 0.
            // Example: 10, DBNull, 2.5 give 12.5. A column whose cells are all DBNull stays DBNull
            // in the total row.
            _dt.Rows.Add(newRow);
        }

        /// <summary>
        /// 在數據表的最後增加一行String型態的總和
        /// </summary>
        /// <param name="_dt">數據表</param>
        /// <param name="_captionColumnName">含總和訊息的欄位名稱</param>
        /// <param name="_caption">含總合訊息的值,如「合計」</param>
        /// <param name="_sumColumns">要計算總合的數值欄位</param>
        /// <param name="_isClearPrimaryKey">是否清除主鍵(目前實作未能有效清除PK預設值，避免該情況，以搬移新表的方案再測試中。。。。。)</param>
        /// <remarks>
        /// 注意: 欄位型態如含有Express ""空值者 將不會做長度檢查 (如:decimal(18,2))
        /// </remarks>
        public static void AddSumRow(DataTable _dt, string _captionColumnName, string _caption, string _sumColumns, bool _isClearPrimaryKey)
        {
            // When asked, the table's constraints and its primary key are cleared before the total
            // row is built, so the row, whose key columns stay empty, is not checked against key
            // rules.
            if (_isClearPrimaryKey)
            {
                _dt.Constraints.Clear();
                _dt.PrimaryKey = null;
            }

            // From here on the steps match the four-argument AddSumRow: accumulate into an
            // unattached row, then add it once.
            string[] cols = _sumColumns.Split(',');

            DataRow newRow = _dt.NewRow();
            newRow[_captionColumnName] = _caption;

            foreach (DataRow row in _dt.Rows)
            {
                foreach (string col in cols)
                {
                    DataColumn column = _dt.Columns[col];
                    if (column.Expression == "" && row[col] != DBNull.Value)
                        newRow[col] = Convert.ToDouble(newRow[col] == System.DBNull.Value ? 0 : newRow[col])
                                            + Convert.ToDouble(row[col]);
                }
            }
            _dt.Rows.Add(newRow);
        }

        /// <summary>
        /// 設定數據行值
        /// </summary>
        /// <param name="_row">數據行</param>
        /// <param name="_CN">欄位名稱</param>
        /// <param name="_value">值</param>
        public static void SetValue(DataRow _row, string _CN, object _value)
        {
            // A column name the table lacks is ignored silently, because Columns[name] returns
            // null instead of throwing.
            if (_row.Table.Columns[_CN] != null)
            {
                // Date columns are found by the type name containing "Date", which covers DateTime
                // and DateTimeOffset.
                if (_row.Table.Columns[_CN].DataType.Name.IndexOf("Date") < 0)
                {
                    _row[_CN] = _value;
                }
                else
                {
                    // For date columns, null or an empty string becomes DBNull, since empty text
                    // cannot be stored in a date column; other values are assigned as given.
                    if (_value == null || string.IsNullOrEmpty(_value.ToString()))
                    {
                        _row[_CN] = DBNull.Value;
                    }
                    else
                    {
                        _row[_CN] = _value;
                    }
                }
            }
        }

        /// <summary>
        /// 設定數據行值
        /// </summary>
        /// <param name="_row">數據行</param>
        /// <param name="_CN">欄位名稱</param>
        /// <param name="_value">值</param>
        /// <param name="_isTrim">是否消除空白</param>
        public static void SetValue(DataRow _row, string _CN, object _value, bool _isTrim)
        {
            // Same rules as the three-argument SetValue, with trimming added for non-date columns.
            if (_row.Table.Columns[_CN] != null)
            {
                if (_row.Table.Columns[_CN].DataType.Name.IndexOf("Date") < 0)
                {
                    if (_isTrim == false)
                    {
                        _row[_CN] = _value;
                    }
                    else if (_value != null)
                    {
                        // Trimming goes through ToString, so a number is written back as its text
                        // and converted by the DataRow. A null value with _isTrim set writes
                        // nothing and the cell keeps its previous content.
                        _row[_CN] = _value.ToString().Trim();
                    }
                }
                else
                {
                    if (_value == null || string.IsNullOrEmpty(_value.ToString()))
                    {
                        _row[_CN] = DBNull.Value;
                    }
                    else
                    {
                        _row[_CN] = _value;
                    }
                }
            }
        }

        /// <summary>
        /// 設定數據行布林值
        /// </summary>
        /// <param name="_row">數據行</param>
        /// <param name="_CN">欄位名稱</param>
        /// <param name="_value">布林值</param>
        /// <param name="_trueValue">true值</param>
        /// <param name="_falseValue">false值</param>
        public static void SetValueBoolean(DataRow _row, string _CN, bool _value, string _trueValue, string _falseValue)
        {
            // Writes one of the two given markers, for example "Y" or "N"; an unknown column is
            // ignored.
            if (_row.Table.Columns[_CN] != null)
            {
                if (_value == true)
                {
                    _row[_CN] = _trueValue;
                }
                else
                {
                    _row[_CN] = _falseValue;
                }
            }
        }

        /// <summary>
        /// 設定數據行布林值
        /// </summary>
        /// <param name="_row">數據行</param>
        /// <param name="_CN">欄位名稱</param>
        /// <param name="_value">布林值</param>
        /// <param name="_trueValue">true值</param>
        /// <param name="_falseValue">false值</param>
        public static void SetValueBoolean(DataRow _row, string _CN, bool _value, int _trueValue, int _falseValue)
        {
            // Integer form of the marker writer, for example 1 for true and 0 for false.
            if (_row.Table.Columns[_CN] != null)
            {
                if (_value == true)
                {
                    _row[_CN] = _trueValue;
                }
                else
                {
                    _row[_CN] = _falseValue;
                }
            }
        }

        /// <summary>
        /// 轉換DataTable內時間為指定格式
        /// </summary>
        /// <param name="_dt">要轉換的DataTable</param>
        /// <param name="_format">時間格式yyyyMMdd HH:mm:ss</param>
        public static void ConvertDateTime(DataTable _dt, string _format)
        {
            // An empty or null format falls back to "yyyy-MM-dd HH:mm:ss".
            if (string.IsNullOrEmpty(_format))
            {
                _format = "yyyy-MM-dd HH:mm:ss";
            }

            // Used as an ordered set of the DateTime column names. The type of a populated column
            // cannot simply be changed, so each one gets a string shadow column named with the
            // suffix "_xxxyyy".
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Columns.Count is read on each pass, so the shadow columns added in this loop are
            // visited too; they are strings and do not match.
            for (int i = 0; i < _dt.Columns.Count; i++)
            {
                DataColumn column = _dt.Columns[i];
                string typeName = column.DataType.Name.ToLower();
                if (typeName == "datetime" || typeName == "smalldatetime" || typeName == "datetime")
                {
                    dictionary.Add(column.ColumnName, null);
                    _dt.Columns.Add(column.ColumnName + "_xxxyyy", typeof(string));
                }
            }

            foreach (DataRow row in _dt.Rows)
            {
                foreach (string cn in dictionary.Keys)
                {
                    if (row[cn] != DBNull.Value)
                    {
                        string date = ((DateTime)row[cn]).ToString(_format);
                        // Null cells leave the shadow cell DBNull. A column named "date" in any
                        // case keeps only the first ten characters, the year-month-day part under
                        // the default format; a format shorter than ten characters makes Substring
                        // throw.
                        row[cn + "_xxxyyy"] = cn.ToLower() == "date" ? date.Substring(0, 10) : date;
                    }
                }
            }
            // Runs only after every row is filled: the original column is removed and the shadow
            // takes its name. The converted columns therefore move to the end of the column order.
            foreach (string cn in dictionary.Keys)
            {
                _dt.Columns.Remove(cn);
                _dt.Columns[cn + "_xxxyyy"].ColumnName = cn;
            }
        }

        #endregion
        #region ---※ 轉換 --- 》》

        #region DataRow 到 Entity (Copy)

        /// <summary>
        /// 把Row的資料轉成Entity
        /// </summary>
        /// <typeparam name="T">要轉換的類型</typeparam>
        /// <param name="_row">數據行</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: fieldName propertyName,fieldName propertyName...</param>
        /// <param name="_excludeFields">要排除的欄位名稱字串</param>
        /// <returns></returns>
        public static T ConvertRowToData<T>(DataRow _row, string _mapping, string _excludeFields) where T : class,new()
        {
            // Creates a new T. The mapping goes through MappingColumns with renaming on, so the
            // columns of the row's table are renamed in place and later calls on that table see
            // the new names. Format: "fieldName propertyName" pairs, comma-separated.
            return ConvertRowToData<T>(_row, default(T), _mapping, GetSplitArr(_excludeFields), null, null,true);
        }

        /// <summary>
        /// 把Row的資料轉成Entity
        /// </summary>
        /// <typeparam name="T">要轉換的類型</typeparam>
        /// <param name="_row">數據行</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: fieldName propertyName,fieldName propertyName...</param>
        /// <param name="_excludeFields">要排除的欄位名稱字串</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        /// <returns></returns>
        public static T ConvertRowToData<T>(DataRow _row, string _mapping, string _excludeFields, List<CollapseData> _collapseList) where T : class,new()
        {
            // Same as the three-argument form, plus collapse settings that let properties of class
            // type be filled from columns of this same row.
            return ConvertRowToData<T>(_row, default(T), _mapping, GetSplitArr(_excludeFields), _collapseList, null, true);
        }

        /// <summary>
        /// 把Row的資料轉成Entity
        /// </summary>
        /// <typeparam name="T">要轉換的類型</typeparam>
        /// <param name="_row">數據行</param>
        /// <param name="_data">要轉換的資料</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: fieldName propertyName,fieldName propertyName...</param>
        /// <param name="_excludeFields">要排除的欄位名稱字串</param>
        public static void CopyRowToData<T>(DataRow _row, T _data, string _mapping, string _excludeFields) where T : class,new()
        {
            // Fills the given instance instead of a new one; properties with no matching non-null
            // column keep their values.
            ConvertRowToData<T>(_row, _data, _mapping, GetSplitArr(_excludeFields), null, null, true);
        }

        /// <summary>
        /// 把Row的資料轉成Entity
        /// </summary>
        /// <typeparam name="T">要轉換的類型</typeparam>
        /// <param name="_row">數據行</param>
        /// <param name="_data">要轉換的資料</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: fieldName propertyName,fieldName propertyName...</param>
        /// <param name="_excludeFields">要排除的欄位名稱字串</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        public static void CopyRowToData<T>(DataRow _row, T _data, string _mapping, string _excludeFields, List<CollapseData> _collapseList) where T : class,new()
        {
            // Fills the given instance with collapse settings; the row's table is renamed in place
            // as in the other overloads.
            ConvertRowToData<T>(_row, _data, _mapping, GetSplitArr(_excludeFields), _collapseList, null, true);
        }
        
        #endregion

        #region Entity 到 DataRow (Copy)

        /// <summary>
        /// 把Entity的資料轉成DataRow,不指定扁平化欄位和排除欄位
        /// </summary>
        /// <param name="_data">Entity資料</param>
        /// <param name="_mapping">將Entity欄位名稱對應數據庫SQL單字串,格式: propertyName fieldName,propertyName fieldName...</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        /// <returns></returns>
        public static DataRow ConvertDataToRow<T>(T _data, string _mapping, string _excludeProperties) where T : class,new()
        {
            // No row or table is given, so ConvertDataToRow creates a fresh table from T's
            // properties, adds one row, then drops excluded columns and applies the mapping. The
            // returned row belongs to that new table. Mapping format here is "propertyName
            // fieldName".
            return ConvertDataToRow<T>(_data, null, _mapping, _excludeProperties, null, null, null);
        }

        /// <summary>
        /// 把Entity的資料轉成DataRow,指定扁平化欄位和不扁平化欄位
        /// </summary>
        /// <param name="_data">Entity資料</param>
        /// <param name="_mapping">將Entity欄位名稱對應數據庫SQL單字串,格式: propertyName fieldName,propertyName fieldName...</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        /// <returns></returns>
        public static DataRow ConvertDataToRow<T>(T _data, string _mapping, string _excludeProperties, List<CollapseData> _collapseList) where T : class,new()
        {
            // As the three-argument form, but collapsed properties are flattened into the columns
            // of their nested type's properties.
            return ConvertDataToRow<T>(_data, null, _mapping, _excludeProperties, _collapseList, null, null);
        }

        /// <summary>
        /// 從Entity的資料複製到DataRow(不造反轉)
        /// 前提: DataRow結構要與Entity同並且設定好name(如為擴展欄位也要)(名稱不對映)
        /// 結果: 和entity相同名稱的欄位將被賦於值(如果Row沒有設定欄位名也不會有任何效果)
        /// </summary>
        /// <param name="_data">Entity資料</param>
        /// <param name="_row">目標DataRow</param>
        public static void CopyDataToRow<T>(T _data, DataRow _row) where T : class,new()
        {
            // Writes only into columns of the row's own table whose names equal property names; no
            // columns are added, removed or renamed.
            ConvertDataToRow<T>(_data, _row, null, null, null, _row.Table, null);
        }
        /// <summary>
        /// 從Entity的資料複製到DataRow(可反轉)
        /// 前提: 不對映時,DataRow和Entity欄位一定一致
        ///		  對映時,要告知兩者欄位不同的名稱
        /// </summary>
        /// <param name="_data">Entity資料</param>
        ///　<param name="_row">目標DataRow</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        public static void CopyDataToRow<T>(T _data, DataRow _row, string _excludeProperties) where T : class,new()
        {
            // Excluded names are removed as columns from the row's table after the copy, so this
            // changes the schema shared by every row of that table.
            ConvertDataToRow<T>(_data, _row, null, _excludeProperties, null, _row.Table, null);
        }
        /// <summary>
        /// 從Entity的資料複製到DataRow(可反轉)
        /// 前提: 不對映時,DataRow和Entity欄位一定一致
        ///	      對映時,要告知兩者欄位不同的名稱
        /// </summary>
        /// <param name="_data">Entity資料</param>
        ///　<param name="_row">目標DataRow</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: propertyName fieldName ,propertyName fieldName...</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        public static void CopyDataToRow<T>(T _data, DataRow _row, string _mapping, string _excludeProperties) where T : class,new()
        {
            // After copying, excluded columns are dropped and the mapping renames columns of the
            // row's table. A second call with the same mapping finds the property-named columns
            // gone, so the copy must happen while names still match properties.
            ConvertDataToRow<T>(_data, _row, _mapping, _excludeProperties, null, _row.Table, null);
        }
        /// <summary>
        /// 從Entity的資料複製到DataRow(可反轉)
        /// 前提: 不對映時,DataRow和Entity欄位一定一致
        ///	      對映時,要告知兩者欄位不同的名稱
        /// </summary>
        /// <param name="_data">Entity資料</param>
        ///　<param name="_row">目標DataRow</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: propertyName fieldName ,propertyName fieldName...</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        public static void CopyDataToRow<T>(T _data, DataRow _row, string _mapping, string _excludeProperties, List<CollapseData> _collapseList) where T : class,new()
        {
            // Collapsed properties are flattened by their nested property names before exclusions
            // and mapping are applied to the row's table.
            ConvertDataToRow<T>(_data, _row, _mapping, _excludeProperties, _collapseList, _row.Table, null);
        }

        #endregion

        #region Table (含扁平化)到 List Entity (轉Entity和Copy)
        /// <summary>
        /// 將Table轉成List&lt; T &gt;
        /// </summary>
        /// <typeparam name="T">要轉換成的Entity</typeparam>
        /// <param name="_table">數據表格</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: fieldName propertyName,fieldName propertyName...</param>
        /// <param name="_excludeFields">要排除的欄位名稱字串</param>
        /// <returns></returns>
        public static List<T> ConvertTableToList<T>(DataTable _table, string _mapping, string _excludeFields) where T : class,new()
        {
            // A null table gives an empty list rather than null.
            if (_table == null) return new List<T>();

            if (!string.IsNullOrEmpty(_mapping))
            {
                // The caller's table is renamed in place here, once, so the per-row conversion
                // below passes no mapping.
                MappingColumns(_table, _mapping);
            }
            string[] excludeFields = null;

            if (!string.IsNullOrEmpty(_excludeFields))
            {
                excludeFields = GetSplitArr(_excludeFields);
            }
            // Property metadata is read once and reused for every row.
            PropertyInfo[] props = typeof(T).GetProperties();

            List<T> list = new List<T>();

            foreach (DataRow row in _table.Rows)
            {
                // default(T) makes each row produce a new instance; the mapping argument is null
                // because the columns were already renamed.
                T data = ConvertRowToData<T>(row, default(T), null, excludeFields, null, props,true);
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// 將Table轉成List&lt; T &gt;
        /// </summary>
        /// <typeparam name="T">要轉換成的Entity</typeparam>
        /// <param name="_table">數據表格</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: fieldName propertyName,fieldName propertyName...</param>
        /// <param name="_excludeFields">要排除的欄位名稱字串</param>
        /// <param name="_filter">過濾條件</param>
        /// <param name="_orderBy">排序條件</param>
        /// <returns></returns>
        public static List<T> ConvertTableToList<T>(DataTable _table, string _mapping, string _excludeFields,
            string _filter, string _orderBy) where T : class,new()
        {
            if (_table == null) return new List<T>();

            // Select applies the filter and sort, and the matches are imported into an empty
            // clone, so the caller's table is not renamed by the mapping, which acts on the clone.
            DataRow[] selrow = _table.Select(_filter, _orderBy);
            DataTable newTable = _table.Clone();
            for (int i = 0; i < selrow.Length; i++)
            {
                newTable.ImportRow(selrow[i]);
            }
            return ConvertTableToList<T>(newTable, _mapping, _excludeFields);
        }

        /// <summary>
        /// 將Table轉成List&lt; T &gt;
        /// </summary>
        /// <typeparam name="T">要轉換成的Entity</typeparam>
        /// <param name="_table">數據表格</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: fieldName propertyName,fieldName propertyName...</param>
        /// <param name="_excludeFields">要排除的欄位名稱字串</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        /// <returns></returns>
        public static List<T> ConvertTableToList<T>(DataTable _table, string _mapping, string _excludeFields, List<CollapseData> _collapseList) where T : class,new()
        {
            // Same flow as the three-argument ConvertTableToList, with collapse settings passed to
            // each row conversion.
            if (_table == null) return new List<T>();

            if (!string.IsNullOrEmpty(_mapping))
            {
                MappingColumns(_table, _mapping);
            }
            string[] excludeFields = null;

            if (!string.IsNullOrEmpty(_excludeFields))
            {
                excludeFields = GetSplitArr(_excludeFields);
            }
            PropertyInfo[] props = typeof(T).GetProperties();

            List<T> list = new List<T>();

            foreach (DataRow row in _table.Rows)
            {
                T data = ConvertRowToData<T>(row, default(T), null, excludeFields, _collapseList, props,true);
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// 將Table轉成List&lt; T &gt;
        /// </summary>
        /// <typeparam name="T">要轉換成的Entity</typeparam>
        /// <param name="_table">數據表格</param>
        /// <param name="_mapping">將數據庫SQL單字串對應Entity欄位名稱,格式: fieldName propertyName,fieldName propertyName...</param>
        /// <param name="_excludeFields">要排除的欄位名稱字串</param>
        /// <param name="_filter">過濾條件</param>
        /// <param name="_orderBy">排序條件</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        /// <returns></returns>
        public static List<T> ConvertTableToList<T>(DataTable _table, string _mapping, string _excludeFields, string _filter, string _orderBy, List<CollapseData> _collapseList) where T : class,new()
        {
            if (_table == null) return new List<T>();

            // The filtered, sorted rows go into a clone, so renaming affects only the clone.
            DataRow[] selrow = _table.Select(_filter, _orderBy);
            DataTable newTable = _table.Clone();
            for (int i = 0; i < selrow.Length; i++)
            {
                newTable.ImportRow(selrow[i]);
            }
            return ConvertTableToList<T>(newTable, _mapping, _excludeFields, _collapseList);
        }

        #endregion

        #region List Entity (含扁平化) 到 Table (轉DataTable和Copy)

        /// <summary>
        /// 將List&lt; T &gt;轉成DataTable
        /// </summary>
        /// <typeparam name="T">要轉換的Entity</typeparam>
        /// <param name="_list">Entity列表</param>
        /// <param name="_mapping">將Entity的欄位名稱對應數據庫SQL單字串,格式: propertyName fieldName,propertyName fieldName...</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        /// <returns></returns>
        public static DataTable ConvertListToTable<T>(IList<T> _list, string _mapping, string _excludeProperties) where T : class,new()
        {
            // A null list returns null, not an empty table.
            if (_list == null) return null;

            PropertyInfo[] props = typeof(T).GetProperties();

            // Columns come from properties in the System namespace, named after the properties.
            DataTable newTable = CreateTable(props, null);

            foreach (T data in _list)
            {
                // Rows are written by property name with no mapping or exclusion, because
                // ConvertDataToRow checks columns by property name; renaming during the loop would
                // stop later entities from matching.
                ConvertDataToRow<T>(data, null, null, null, null, newTable, props);
            }
            // Exclusion and renaming are applied once, after all rows are in.
            RemoveColumnAndMapping(newTable, _excludeProperties, _mapping);

            return newTable;
        }

        /// <summary>
        /// 將List&lt; T &gt;轉成DataTable
        /// </summary>
        /// <typeparam name="T">要轉換的Entity</typeparam>
        /// <param name="_list">Entity列表</param>
        /// <param name="_mapping">將Entity的欄位名稱對應數據庫SQL單字串,格式: propertyName fieldName,propertyName fieldName...</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        /// <returns></returns>
        public static DataTable ConvertListToTable<T>(IList<T> _list, string _mapping, string _excludeProperties, List<CollapseData> _collapseList) where T : class,new()
        {
            if (_list == null) return null;

            PropertyInfo[] props = typeof(T).GetProperties();

            // Collapsed properties contribute their nested type's System-namespace properties as
            // columns instead of a column of their own.
            DataTable newTable = CreateTable(props, _collapseList);

            foreach (T data in _list)
            {
                // The collapse list is passed per entity so nested values land in their flattened
                // columns.
                ConvertDataToRow<T>(data, null, null, null, _collapseList, newTable, props);
            }
            RemoveColumnAndMapping(newTable, _excludeProperties, _mapping);

            return newTable;
        }

        /// <summary>
        /// 把資料從集合複製到數據表格
        /// 前提只能單層，多層copy要記得造反轉，這個方法提供給導出大量數據顯示用
        /// </summary>
        /// <typeparam name="T">要轉換的ENTITY</typeparam>
        /// <param name="_list">要轉換的集合</param>
        /// <param name="_dt">要整入的數據表</param>
        public static DataTable CopyListToTable<T>(IList<T> _list, DataTable _dt) where T : class,new()
        {
            // No mapping and no exclusions; _dt must already have columns named like T's
            // properties.
            return CopyListToTable(_list, _dt, null);
        }
        /// <summary>
        /// 把資料從集合複製到數據表格
        /// 前提只能單層，多層copy要記得造反轉，這個方法提供給導出大量數據顯示用
        /// </summary>
        /// <typeparam name="T">要轉換的ENTITY</typeparam>
        /// <param name="_list">要轉換的集合</param>
        /// <param name="_dt">要整入的數據表</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        public static DataTable CopyListToTable<T>(IList<T> _list, DataTable _dt, string _excludeProperties) where T : class,new()
        {
            // Exclusions are applied to _dt after all rows are added.
            return CopyListToTable(_list, _dt, null, _excludeProperties, null);
        }
        /// <summary>
        /// 把資料從集合複製到數據表格
        /// 前提只能單層，多層copy要記得造反轉，這個方法提供給導出大量數據用
        /// </summary>
        /// <typeparam name="T">要轉換的ENTITY</typeparam>
        /// <param name="_list">要轉換的集合</param>
        /// <param name="_dt">要整入的數據表</param>
        /// <param name="_mapping">將Entity的欄位名稱對應數據庫SQL單字串,格式: propertyName fieldName,propertyName fieldName...</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        public static DataTable CopyListToTable<T>(IList<T> _list, DataTable _dt, string _mapping, string _excludeProperties) where T : class,new()
        {
            // Mapping and exclusions are applied to _dt after all rows are added.
            return CopyListToTable(_list, _dt, _mapping, _excludeProperties, null);
        }

        /// <summary>
        /// 把資料從集合複製到數據表格
        /// 前提只能單層，多層copy要記得造反轉，這個方法提供給導出大量數據用
        /// </summary>
        /// <typeparam name="T">要轉換的ENTITY</typeparam>
        /// <param name="_list">要轉換的集合</param>
        /// <param name="_dt">要整入的數據表</param>
        /// <param name="_mapping">將Entity的欄位名稱對應數據庫SQL單字串,格式: propertyName fieldName,propertyName fieldName...</param>
        /// <param name="_excludeProperties">要排除的欄位名稱字串</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        public static DataTable CopyListToTable<T>(IList<T> _list, DataTable _dt, string _mapping, string _excludeProperties, List<CollapseData> _collapseList) where T : class,new()
        {
            // A null list returns null and leaves _dt untouched.
            if (_list == null) return null;

            foreach (T data in _list)
            {
                DataRow newRow = _dt.NewRow();
                // Mapping and exclusions are held back here, as in ConvertListToTable, so every
                // entity still finds property-named columns.
                CopyDataToRow<T>(data, newRow, null, null, _collapseList);
                _dt.Rows.Add(newRow);
            }
            // Alters the caller's table schema: excluded columns are dropped and mapped ones
            // renamed, which also affects later calls that reuse _dt.
            RemoveColumnAndMapping(_dt, _excludeProperties, _mapping);

            return _dt;
        }

        #endregion

        #region Table 到 TreeRow 樹狀行LIST轉換
        /// <summary>
        /// 專供Tree的Table轉換成TreeRowList
        /// </summary>
        /// <typeparam name="S">Source(來源資料)</typeparam>
        /// <param name="_dt">要轉換的Table</param>
        /// <param name="_typeCN">類型</param>
        /// <param name="_idCN">ID</param>
        /// <param name="_textCN">顯示的文字</param>
        /// <param name="_parentCN">父層ID</param>
        /// <param name="_tipCN">提示</param>
        /// <param name="_idxCN">IDX</param>
        /// <param name="_isAttachmentSource">是否包含來源資料</param>
        /// <returns></returns>
        public static List<TreeRowData> ConvertTableToTreeRowList<S>(DataTable _dt, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, bool _isAttachmentSource) where S : class,new()
        {
            // Forwards with no folder, check, icon or status columns and no collapse settings.
            return ConvertTableToTreeRowList<S>(_dt, _typeCN, _idCN, _textCN, _parentCN, _tipCN, _idxCN, null, null, null, null, null, _isAttachmentSource, null);
        }

        /// <summary>
        /// Appends to the given list instead of a new one; see the fifteen-argument overload for
        /// the null-list rule.
        /// </summary>
        public static List<TreeRowData> ConvertTableToTreeRowList<S>(List<TreeRowData> _list, DataTable _dt, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, bool _isAttachmentSource) where S : class,new()
        {
            return ConvertTableToTreeRowList<S>(_list, _dt, _typeCN, _idCN, _textCN, _parentCN, _tipCN, _idxCN, null, null, null, null, null, _isAttachmentSource, null);
        }

        /// <summary>
        /// Single-row form, forwarding with no folder, check, icon or status columns.
        /// </summary>
        public static TreeRowData ConvertRowToTreeRow<S>(DataRow _row, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, bool _isAttachmentSource) where S : class,new()
        {
            return ConvertRowToTreeRow<S>(_row, _typeCN, _idCN, _textCN, _parentCN, _tipCN, _idxCN, null, null, null, null, null, _isAttachmentSource, null);
        }

        /// <summary>
        /// 專供Tree的Table轉換成TreeRowList
        /// </summary>
        /// <typeparam name="S">Source(來源資料)</typeparam>
        /// <param name="_dt">要轉換的Table</param>
        /// <param name="_typeCN">類型</param>
        /// <param name="_idCN">ID</param>
        /// <param name="_textCN">顯示的文字</param>
        /// <param name="_parentCN">父層ID</param>
        /// <param name="_tipCN">提示</param>
        /// <param name="_idxCN">IDX</param>
        /// <param name="_isAttachmentSource">是否包含來源資料</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        /// <returns></returns>
        public static List<TreeRowData> ConvertTableToTreeRowList<S>(DataTable _dt, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, bool _isAttachmentSource, List<CollapseData> _collapseList) where S : class,new()
        {
            // One TreeRowData per row, in row order.
            List<TreeRowData> list = new List<TreeRowData>();

            foreach (DataRow row in _dt.Rows)
            {
                TreeRowData treeRow = ConvertRowToTreeRow<S>(row, _typeCN, _idCN, _textCN, _parentCN, _tipCN, _idxCN, null, null, null, null, null, _isAttachmentSource, _collapseList);
                list.Add(treeRow);
            }
            return list;
        }

        public static List<TreeRowData> ConvertTableToTreeRowList<S>(List<TreeRowData> _list, DataTable _dt, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, bool _isAttachmentSource, List<CollapseData> _collapseList) where S : class,new()
        {
            // A null list is replaced by a new one, which is the list returned; otherwise the
            // caller's list grows in place.
            if (_list == null) _list = new List<TreeRowData>();

            foreach (DataRow row in _dt.Rows)
            {
                TreeRowData treeRow = ConvertRowToTreeRow<S>(row, _typeCN, _idCN, _textCN, _parentCN, _tipCN, _idxCN, null, null, null, null, null, _isAttachmentSource, _collapseList);
                _list.Add(treeRow);
            }
            return _list;
        }

        /// <summary>
        /// Single-row form with collapse settings, forwarding null for the optional columns.
        /// </summary>
        public static TreeRowData ConvertRowToTreeRow<S>(DataRow _row, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, bool _isAttachmentSource, List<CollapseData> _collapseList) where S : class,new()
        {
            return ConvertRowToTreeRow<S>(_row, _typeCN, _idCN, _textCN, _parentCN, _tipCN, _idxCN, null, null, null, null, null, _isAttachmentSource, _collapseList);
        }

        /// <summary>
        /// 專供Tree的Table轉換成TreeRowList
        /// </summary>
        /// <typeparam name="S">Source(來源資料)</typeparam>
        /// <param name="_dt">要轉換的Table</param>
        /// <param name="_typeCN">類型</param>
        /// <param name="_idCN">ID</param>
        /// <param name="_textCN">顯示的文字</param>
        /// <param name="_parentCN">父層ID</param>
        /// <param name="_tipCN">提示</param>
        /// <param name="_idxCN">IDX</param>
        /// <param name="_folderCN">是否有子層</param>
        /// <param name="_checkCN">是否勾選</param>
        /// <param name="_iconExpandedCN">展開的時候顯示的ICON</param>
        /// <param name="_iconCollapsedCN">收合的時候顯示的ICON</param>
        /// <param name="_statusCN">狀態碼(-1：可複選但是狀態是待刪除，0:就是單純的資料，1:單選,2:多選)</param>
        /// <param name="_isAttachmentSource">是否包含來源資料</param>
        /// <returns></returns>
        public static List<TreeRowData> ConvertTableToTreeRowList<S>(DataTable _dt, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, string _folderCN, string _checkCN,
            string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, bool _isAttachmentSource) where S : class,new()
        {
            // Forwards with no collapse settings.
            return ConvertTableToTreeRowList<S>(_dt, _typeCN, _idCN, _textCN, _parentCN, _tipCN
                , _idxCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _isAttachmentSource, null);
        }

        public static List<TreeRowData> ConvertTableToTreeRowList<S>(List<TreeRowData> _list, DataTable _dt, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, string _folderCN, string _checkCN,
            string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, bool _isAttachmentSource) where S : class,new()
        {
            // Appending form without collapse settings.
            return ConvertTableToTreeRowList<S>(_list, _dt, _typeCN, _idCN, _textCN, _parentCN, _tipCN
                , _idxCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _isAttachmentSource, null);
        }

        public static TreeRowData ConvertRowToTreeRow<S>(DataRow _row, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, string _folderCN, string _checkCN,
            string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, bool _isAttachmentSource) where S : class,new()
        {
            // Single-row form without collapse settings.
            return ConvertRowToTreeRow<S>(_row, _typeCN, _idCN, _textCN, _parentCN, _tipCN
                , _idxCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _isAttachmentSource, null);
        }

        /// <summary>
        /// 專供Tree的Table轉換成TreeRowList
        /// </summary>
        /// <typeparam name="S">Source(來源資料)</typeparam>
        /// <param name="_dt">要轉換的Table</param>
        /// <param name="_typeCN">類型</param>
        /// <param name="_idCN">ID</param>
        /// <param name="_textCN">顯示的文字</param>
        /// <param name="_parentCN">父層ID</param>
        /// <param name="_tipCN">提示</param>
        /// <param name="_idxCN">IDX</param>
        /// <param name="_folderCN">是否有子層</param>
        /// <param name="_checkCN">是否勾選</param>
        /// <param name="_iconExpandedCN">展開的時候顯示的ICON</param>
        /// <param name="_iconCollapsedCN">收合的時候顯示的ICON</param>
        /// <param name="_statusCN">狀態碼(-1：可複選但是狀態是待刪除，0:就是單純的資料，1:單選,2:多選)</param>
        /// <param name="_isAttachmentSource">是否包含來源資料</param>
        /// <param name="_collapseList">要合併的欄位設定</param>
        /// <returns></returns>
        public static List<TreeRowData> ConvertTableToTreeRowList<S>(DataTable _dt, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, string _folderCN, string _checkCN,
            string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, bool _isAttachmentSource, List<CollapseData> _collapseList) where S : class,new()
        {
            // Builds a new list; each row goes through the fourteen-argument ConvertRowToTreeRow.
            List<TreeRowData> list = new List<TreeRowData>();

            foreach (DataRow row in _dt.Rows)
            {
                TreeRowData treeRow = ConvertRowToTreeRow<S>(row, _typeCN, _idCN, _textCN, _parentCN, _tipCN, _idxCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _isAttachmentSource, _collapseList);
                list.Add(treeRow);
            }
            return list;
        }

        public static List<TreeRowData> ConvertTableToTreeRowList<S>(List<TreeRowData> _list, DataTable _dt, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, string _folderCN, string _checkCN,
            string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, bool _isAttachmentSource, List<CollapseData> _collapseList) where S : class,new()
        {
            // A null list is replaced by a new one; the list used is the one returned.
            if (_list == null) _list = new List<TreeRowData>();

            foreach (DataRow row in _dt.Rows)
            {
                TreeRowData treeRow = ConvertRowToTreeRow<S>(row, _typeCN, _idCN, _textCN, _parentCN, _tipCN, _idxCN, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _isAttachmentSource, _collapseList);
                _list.Add(treeRow);
            }
            return _list;
        }

        /// <summary>
        /// The mapping workhorse: each non-empty column name reads that column, and DBNull leaves
        /// the matching TreeRowData property at its default.
        /// </summary>
        public static TreeRowData ConvertRowToTreeRow<S>(DataRow _row, string _typeCN, string _idCN, string _textCN,
            string _parentCN, string _tipCN, string _idxCN, string _folderCN, string _checkCN,
            string _iconExpandedCN, string _iconCollapsedCN, string _statusCN, bool _isAttachmentSource, List<CollapseData> _collapseList) where S : class,new()
        {
            TreeRowData treeRow = new TreeRowData();
            // A _typeCN that is not a column name is used as a literal: passing "node" with no
            // such column sets Type to "node" on every row.
            if (!string.IsNullOrEmpty(_typeCN))
            {
                if (!_row.Table.Columns.Contains(_typeCN))
                {
                    //找不到欄位則使用預設值
                    treeRow.Type = _typeCN;
                }
                else
                {
                    if (_row[_typeCN] != DBNull.Value) treeRow.Type = _row[_typeCN].ToString();
                }
            }
            // Unlike _typeCN, these names must exist in the table when non-empty; a missing column
            // makes the row indexer throw ArgumentException.
            if (!string.IsNullOrEmpty(_idCN) && _row[_idCN] != DBNull.Value) treeRow.Id = _row[_idCN].ToString();
            if (!string.IsNullOrEmpty(_textCN) && _row[_textCN] != DBNull.Value) treeRow.Text = _row[_textCN].ToString();
            if (!string.IsNullOrEmpty(_parentCN) && _row[_parentCN] != DBNull.Value) treeRow.ParentId = _row[_parentCN].ToString();
            if (!string.IsNullOrEmpty(_tipCN) && _row[_tipCN] != DBNull.Value) treeRow.Tip = _row[_tipCN].ToString();
            // Idx uses int.Parse on the cell's text, so "3" works while "3.0" throws
            // FormatException.
            if (!string.IsNullOrEmpty(_idxCN) && _row[_idxCN] != DBNull.Value) treeRow.Idx = int.Parse(_row[_idxCN].ToString());
            if (!string.IsNullOrEmpty(_folderCN) && _row[_folderCN] != DBNull.Value) treeRow.IsFolder = _row[_folderCN].ToString();
            if (!string.IsNullOrEmpty(_checkCN) && _row[_checkCN] != DBNull.Value) treeRow.Checked = _row[_checkCN].ToString();
            if (!string.IsNullOrEmpty(_iconExpandedCN) && _row[_iconExpandedCN] != DBNull.Value) treeRow.IconExpanded = _row[_iconExpandedCN].ToString();
            if (!string.IsNullOrEmpty(_iconCollapsedCN) && _row[_iconCollapsedCN] != DBNull.Value) treeRow.IconCollapsed = _row[_iconCollapsedCN].ToString();
            if (!string.IsNullOrEmpty(_statusCN) && _row[_statusCN] != DBNull.Value) treeRow.Status = _row[_statusCN].ToString();

            // A column literally named IsFolder overrides any value taken from _folderCN; a DBNull
            // there gives an empty string, as DBNull's text is empty.
            if (_row.Table.Columns.Contains("IsFolder")) treeRow.IsFolder = _row["IsFolder"].ToString();
            if (_isAttachmentSource)
            {
                // Source is a fresh S filled from the whole row through the public
                // ConvertRowToData, with no mapping or exclusions.
                treeRow.Source = ConvertRowToData<S>(_row, null, null, _collapseList);
            }

            return treeRow;
        }
        #endregion
        #region 沿用 合拼欄位

        /// <summary>
        /// 把子表的欄位合拼到主表
        /// </summary>
        /// <typeparam name="T">主表實體類型</typeparam>
        /// <param name="_data">主表數據</param>
        /// <param name="_dtChild">子表數據</param>
        /// <param name="_primaryLinkName">主表連結欄位名稱(PropertyName)</param>
        /// <param name="_primaryTextName">主表顯示欄位名稱(PropertyName)</param>
        /// <param name="_primaryValueName">主表值欄位名稱(PropertyName)</param>
        /// <param name="_childLinkName">子表連結名稱(FieldName)</param>
        /// <param name="_childTextName">子表顯示欄位名稱(FieldName)</param>
        /// <param name="_childValueName">子表值欄位名稱(FieldName)</param>
        public static void ConvertTabeToSummary<T>(T _data, DataTable _dtChild, string _primaryLinkName,
            string _primaryTextName, string _primaryValueName,
            string _childLinkName, string _childTextName, string _childValueName) where T : class,new()
        {
            // Wraps the single entity in a throwaway list so the list overload does the work; the
            // Remove only empties that local list.
            List<T> list = new List<T>();
            list.Add(_data);
            ConvertTabeToSummary<T>(list, _dtChild, _primaryLinkName, _primaryTextName, _primaryValueName,
                _childLinkName, _childTextName, _childValueName);
            list.Remove(_data);
        }

        /// <summary>
        /// 把子表的欄位合拼到主表
        /// 前提:
        ///		(1)_primaryLinkName 對應的實體要有值
        ///		(2)須事先設定好主表的_primaryTextName欄位和_primaryValueName欄位的對映欄位名
        /// </summary>
        /// <typeparam name="T">主表實體類型</typeparam>
        /// <param name="_list">主表數據</param>
        /// <param name="_dtChild">子表數據</param>
        /// <param name="_primaryLinkName">主表連結欄位名稱(PropertyName)</param>
        /// <param name="_primaryTextName">主表顯示欄位名稱(PropertyName)</param>
        /// <param name="_primaryValueName">主表值欄位名稱(PropertyName)</param>
        /// <param name="_childLinkName">子表連結名稱(FieldName)</param>
        /// <param name="_childTextName">子表顯示欄位名稱(FieldName)</param>
        /// <param name="_childValueName">子表值欄位名稱(FieldName)</param>
        public static void ConvertTabeToSummary<T>(List<T> _list, DataTable _dtChild, string _primaryLinkName,
            string _primaryTextName, string _primaryValueName,
            string _childLinkName, string _childTextName, string _childValueName) where T : class,new()
        {
            // Child rows grouped by the text of the link column.
            Dictionary<string, List<DataRow>> childList = new Dictionary<string, List<DataRow>>();

            string key;
            List<DataRow> list;

            foreach (DataRow row in _dtChild.Rows)
            {//先把ROW裝到LIST中
                // DBNull becomes "", and rows with an empty link key are skipped at the next
                // check.
                key = row[_childLinkName].ToString();
                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }
                if (!childList.ContainsKey(key))
                {
                    list = new List<DataRow>();
                    childList.Add(key, list);
                }
                else
                {
                    list = childList[key];
                }

                list.Add(row);
            }

            foreach (T item in _list)
            {
                // Entities whose link value is null or has no child rows keep their current text
                // and value properties.
                object linkValue = Entity.GetProperty(item, _primaryLinkName);
                if (linkValue == null || !childList.ContainsKey(linkValue.ToString()))
                {
                    continue;
                }

                list = childList[linkValue.ToString()];
                //按照連結的欄位開始進行對應
                StringBuilder txtBuilder = new StringBuilder();
                // Texts and values are joined separately, each trimmed, with commas. Example:
                // child rows (A,1) and (B,2) for a key give text "A,B" and value "1,2".
                StringBuilder valBuilder = new StringBuilder();

                foreach (DataRow row in list)
                {
                    txtBuilder.Append("," + row[_childTextName].ToString().Trim());
                    valBuilder.Append("," + row[_childValueName].ToString().Trim());
                }

                string txt = txtBuilder.ToString();
                // Drops the leading comma added before the first entry.
                if (!string.IsNullOrEmpty(txt)) txt = txt.Substring(1);

                Entity.SetProperty(item, _primaryTextName, txt);

                string val = valBuilder.ToString();
                if (!string.IsNullOrEmpty(val)) val = val.Substring(1);

                Entity.SetProperty(item, _primaryValueName, val);
            }
        }

        /// <summary>
        /// 迴圈顯示指定值的合拼欄位(限定同層次表格)
        /// </summary>
        /// <typeparam name="T">主表實體類型</typeparam>
        /// <param name="_data">主表數據</param>
        /// <param name="_dtChild">子表數據</param>
        /// <param name="_primaryColumnName">主表索引欄位名稱</param>
        /// <param name="_primaryTextName">主表顯示欄位名稱</param>
        /// <param name="_primaryValueName">主表值欄位名稱</param>
        /// <param name="_topValueColumnName">第一層顯示用欄位名稱(每一次顯示一行)</param>
        /// <param name="_topValue">第一層的值</param>
        /// <param name="_childLinkName">子表連結欄位名稱</param>
        /// <param name="_childPrimaryColName">子表索引欄位名稱</param>
        /// <param name="_childTextName">子表顯示欄位名稱</param>
        /// <param name="_childValueName">子表值欄位名稱</param>
        /// <param name="_childParentName">子表父層欄位名稱</param>
        public static void ConvertTabeToLevelSummary<T>(T _data, DataTable _dtChild,
            string _primaryColumnName, string _primaryTextName, string _primaryValueName,
            string _topValueColumnName, string _topValue,
            string _childLinkName, string _childPrimaryColName, string _childTextName, string _childValueName, string _childParentName) where T : class,new()
        {
            // dtInt collects this entity's top-level child rows: rows whose _topValueColumnName
            // text equals _topValue and whose link column equals the entity's _primaryColumnName
            // value.
            DataTable dtInt = _dtChild.Clone();

            string linkValue = Entity.GetValue<string>(_data, _primaryColumnName);

            foreach (DataRow row in _dtChild.Rows)
            {
                if (row[_topValueColumnName].ToString() == _topValue && row[_childLinkName].ToString() == linkValue)
                {
                    dtInt.ImportRow(row);
                }
            }

            // Returns early only when the child table is empty; if no top-level row matched, the
            // loop below adds nothing and no property is set.
            if (_dtChild.Rows.Count == 0) return;

            StringBuilder textBuilder = new StringBuilder();
            StringBuilder valueBuilder = new StringBuilder();

            // Each top-level row adds its text and value, then its children: non-top rows with the
            // same link whose parent column equals the top row's _childPrimaryColName.
            foreach (DataRow row in dtInt.Rows)
            {
                textBuilder.Append("," + row[_childTextName].ToString());
                valueBuilder.Append("," + row[_childValueName].ToString());

                StringBuilder subText = new StringBuilder();

                foreach (DataRow sub in _dtChild.Rows)
                {
                    if (sub[_topValueColumnName].ToString() == _topValue)
                    {
                        continue;
                    }

                    if (sub[_childLinkName].ToString() == row[_childLinkName].ToString() &&
                        sub[_childParentName].ToString() == row[_childPrimaryColName].ToString())
                    {
                        subText.Append("," + sub[_childTextName].ToString());
                        // Child values go straight into the flat value list, while child texts are
                        // grouped in parentheses after their parent's text.
                        valueBuilder.Append("," + sub[_childValueName].ToString());
                    }
                }
                string str = subText.ToString();
                if (!string.IsNullOrEmpty(str))
                {
                    // Example: top A (1) with children a1 (11) and a2 (12), then top B (2) with
                    // none, gives text "A(a1,a2),B" and value "1,11,12,2".
                    str = "(" + str.Substring(1) + ")";
                }
                textBuilder.Append(str);
            }

            string colstext = textBuilder.ToString();
            string colsvalue = valueBuilder.ToString();
            // Properties are written only when at least one top-level row matched; the leading
            // commas are removed.
            if (!string.IsNullOrEmpty(colstext))
            {
                Entity.SetProperty(_data, _primaryTextName, colstext.Substring(1));
                Entity.SetProperty(_data, _primaryValueName, colsvalue.Substring(1));
            }
        }

        /// <summary>
        /// 迴圈顯示指定值的合拼欄位(限定同層次表格)
        /// </summary>
        /// <typeparam name="T">主表實體類型</typeparam>
        /// <param name="_list">主表數據</param>
        /// <param name="_dtChild">子表數據</param>
        /// <param name="_primaryColumnName">主表索引欄位名稱</param>
        /// <param name="_primaryTextName">主表顯示欄位名稱</param>
        /// <param name="_primaryValueName">主表值欄位名稱</param>
        /// <param name="_topValueColumnName">第一層顯示用欄位名稱(每一次顯示一行)</param>
        /// <param name="_childPrimaryColName">子表索引欄位名稱</param>
        /// <param name="_topValue">第一層的值</param>
        /// <param name="_childLinkName">子表連結欄位名稱</param>
        /// <param name="_childTextName">子表顯示欄位名稱</param>
        /// <param name="_childValueName">子表值欄位名稱</param>
        /// <param name="_childParentName">子表父層欄位名稱</param>
        public static void ConvertTabeToLevelSummary<T>(List<T> _list, DataTable _dtChild,
            string _primaryColumnName, string _primaryTextName, string _primaryValueName,
            string _topValueColumnName, string _topValue, string _childPrimaryColName,
            string _childLinkName, string _childTextName, string _childValueName, string _childParentName) where T : class,new()
        {
            // Argument order differs from the single-entity overload: this one takes
            // _childPrimaryColName before _childLinkName and swaps them back when forwarding, so
            // each name reaches the right parameter.
            foreach (T entity in _list)
            {
                ConvertTabeToLevelSummary(entity, _dtChild, _primaryColumnName, _primaryTextName, _primaryValueName,
                    _topValueColumnName, _topValue, _childLinkName, _childPrimaryColName, _childTextName, _childValueName, _childParentName);
            }
        }
        #endregion

        #region 傳統資料表查詢方法

        /// <summary>
        /// 創建群組字串並以此群組建立新的group表
        /// </summary>
        /// <param name="_dt">要查詢的表</param>
        /// <param name="_groupFields">要群組的欄位,例如：a,b,c</param>
        /// <returns></returns>
        public static Dictionary<string, DataTable> CreateGroupDictionary(DataTable _dt, string _groupFields)
        {
            // Groups rows by the joined text of the group fields; each group is a clone of _dt
            // holding its rows in source order.
            Dictionary<string, DataTable> dictionary = new Dictionary<string, DataTable>();

            string[] groupFields = _groupFields.Split(',');

            foreach (DataRow row in _dt.Rows)
            {
                string key = "";

                foreach (string groupField in groupFields)
                {
                    // Values are joined with "_": fields "a,b" with values 1 and x give "_1_x",
                    // then "1_x" after the leading underscore is dropped. The separator can also
                    // appear inside values, so ("1_2","3") and ("1","2_3") both give "1_2_3" and
                    // share a group.
                    key = key + "_" + row[groupField].ToString();
                }
                key = key.Substring(1);

                if (!dictionary.ContainsKey(key))
                {
                    DataTable dt = _dt.Clone();
                    dt.ImportRow(row);
                    dictionary.Add(key, dt);
                }
                else
                {
                    dictionary[key].ImportRow(row);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// 把整數索引欄位和數據行組件成字典對照(提高查詢速度)
        /// </summary>
        /// <param name="_dv">視圖</param>
        /// <param name="_colName">欄位名稱</param>
        public static Dictionary<int, DataRow> CreateDictionaryInt(DataView _dv, string _colName)
        {
            // Walks the view, so its sort and row filter apply; for duplicate keys the first row
            // in view order wins.
            Dictionary<int, DataRow> dic = new Dictionary<int, DataRow>();

            for (int i = 0; i < _dv.Count; i++)
            {
                DataRow row = _dv[i].Row;
                // An unboxing cast: the column must hold Int32 exactly, and DBNull or any other
                // numeric type throws InvalidCastException.
                int num = (int)row[_colName];
                if (!dic.ContainsKey(num)) dic.Add(num, row);
            }
            // Forces a full garbage collection before returning.
            GC.Collect();
            return dic;
        }

        /// <summary>
        /// 把長整數索引欄位和數據行組件成字典對照(提高查詢速度)
        /// </summary>
        /// <param name="_dv">視圖</param>
        /// <param name="_colName">欄位名稱</param>
        public static Dictionary<long, DataRow> CreateDictionaryLong(DataView _dv, string _colName)
        {
            Dictionary<long, DataRow> dic = new Dictionary<long, DataRow>();

            for (int i = 0; i < _dv.Count; i++)
            {
                DataRow row = _dv[i].Row;
                // The column must hold Int64 exactly; Int32 values or DBNull throw
                // InvalidCastException.
                long num = (long)row[_colName];
                if (!dic.ContainsKey(num)) dic.Add(num, row);
            }
            GC.Collect();
            return dic;
        }

        /// <summary>
        /// 把字符索引欄位和數據行組件成字典對照(提高查詢速度)
        /// </summary>
        /// <param name="_dv">視圖</param>
        /// <param name="_keyColumns">視圖的複合欄位(可以單個,多個以,號隔開)</param>
        public static Dictionary<string, DataRow> CreateDictionary(DataView _dv, string _keyColumns)
        {
            // Keys join the values of the listed columns with "_", for example "10_x" for columns
            // a,b; the first row per key in view order is kept.
            Dictionary<string, DataRow> dic = new Dictionary<string, DataRow>();
            string[] sKeyColumn = _keyColumns.Split(',');
            for (int i = 0; i < _dv.Count; i++)
            {
                DataRow row = _dv[i].Row;
                string key = "";
                foreach (string cn in sKeyColumn)
                {
                    // The separator is skipped while key is still empty, so a first value of ""
                    // followed by "x" gives "x" rather than "_x".
                    if (sKeyColumn.Length == 1 || key == "")
                    {
                        key = key + row[cn].ToString();
                    }
                    else
                    {
                        key = key + "_" + row[cn].ToString();
                    }
                }
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, row);
                }
            }
            GC.Collect();
            return dic;
        }

        /// <summary>
        /// 關聯主從表格
        /// </summary>
        /// <typeparam name="P">主表要轉換的實體類型</typeparam>
        /// <typeparam name="C">從表要轉換的實體類型</typeparam>
        /// <param name="_dtPrimary">主表查詢IN的結果</param>
        /// <param name="_primaryMapping">主表的欄位對應</param>
        /// <param name="_primaryExcludeFields">主表要排除的欄位名</param>
        /// <param name="_dtChild">從表查詢IN的結果</param>
        /// <param name="_childMapping">從表的欄位對應</param>
        /// <param name="_childExcludeFields">從表要排除的欄位名</param>
        /// <param name="_joinId">從表要合併到主表的索引欄位名稱</param>
        /// <param name="_primaryId">主表的索引欄位名稱</param>
        /// <param name="_primaryPropertyName">主表要今加的欄位屬性名稱</param>
        /// <returns></returns>
        public static List<P> JoinTables<P, C>(DataTable _dtPrimary, string _primaryMapping, string _primaryExcludeFields,
                                   DataTable _dtChild, string _childMapping, string _childExcludeFields,
                                   string _joinId, string _primaryId, string _primaryPropertyName)
            where P : class,new()
            where C : class,new()
        {
            // The primary rows are converted from a copy, so the mapping renames only the copy and
            // _dtPrimary keeps the original names used below for _primaryId. list[i] lines up with
            // row i because conversion keeps row order.
            List<P> list = ConvertTableToList<P>(_dtPrimary.Copy(), _primaryMapping, _primaryExcludeFields);
            for (int i = 0; i < _dtPrimary.Rows.Count; i++)
            {
                DataRow row = _dtPrimary.Rows[i];
                //按照IN'ID'的形態去做
                string filter = string.Format("{0}='{1}'", _joinId, row[_primaryId].ToString().Replace("'", "''"));
                // The filter compares _joinId to the quoted primary key text with single quotes
                // doubled, so O'Neil becomes 'O''Neil'.
                DataRow[] arr = _dtChild.Select(filter);

                if (arr.Length == 0)
                {
                    // Entities with no child rows get an empty list, never null.
                    Entity.SetProperty(list[i], _primaryPropertyName, new List<C>());
                }
                else
                {
                    //把找到的放入DataTable中
                    DataTable dt = _dtChild.Clone();
                    // Matching child rows go into a clone so the child mapping renames only that
                    // clone.
                    for (int j = 0; j < arr.Length; j++)
                    {
                        dt.ImportRow(arr[j]);
                    }
                    //把找到的從表資料轉為LIST
                    List<C> mList = ConvertTableToList<C>(dt, _childMapping, _childExcludeFields);
                    //設定主表的集合屬性
                    Entity.SetProperty(list[i], _primaryPropertyName, mList);
                }
            }
            return list;
        }

        /// <summary>
        /// 關聯主從表格,包含複雜關係,實驗性質
        /// </summary>
        /// <typeparam name="P">主表要轉換的實體類型</typeparam>
        /// <typeparam name="C">從表要轉換的實體類型</typeparam>
        /// <param name="_primaryList">主表實體列表</param>
        /// <param name="_primaryPropertyName">主表實體屬性名稱</param>
        /// <param name="_dtChild">從表查詢IN的結果</param>
        /// <param name="_childMapping">從表的欄位對應</param>
        /// <param name="_childExcludeFields">從表要排除的欄位名</param>
        /// <param name="_primaryId">主表的索引欄位名稱</param>
        /// <param name="_joinId">從表要合併到主表的索引欄位名稱</param>
        public static List<P> JoinListTable<P, C>(List<P> _primaryList, string _primaryPropertyName,
                                   DataTable _dtChild, string _childMapping, string _childExcludeFields,
                                   string _primaryId, string _joinId)
            where P : class,new()
            where C : class,new()
        {
            // Same join as JoinTables, but the key is read from each entity's _primaryId property,
            // and the given list is filled in place and returned. A null key property throws
            // NullReferenceException at ToString.
            for (int i = 0; i < _primaryList.Count; i++)
            {
                P data = _primaryList[i];
                //按照IN'ID'的形態去做
                string filter = string.Format("{0}='{1}'", _joinId, Entity.GetProperty(data, _primaryId).ToString().Replace("'", "''"));
                // Selection is done again for every entity, one table scan each.
                DataRow[] arr = _dtChild.Select(filter);

                if (arr.Length == 0)
                {
                    Entity.SetProperty(data, _primaryPropertyName, new List<C>());
                }
                else
                {
                    //把找到的放入DataTable中
                    DataTable dt = _dtChild.Clone();
                    // The matched rows are copied into a clone so that conversion renames only the
                    // clone's columns.
                    for (int j = 0; j < arr.Length; j++)
                    {
                        dt.ImportRow(arr[j]);
                    }
                    //把找到的從表資料轉為LIST
                    List<C> mList = ConvertTableToList<C>(dt, _childMapping, _childExcludeFields);
                    //設定主表的集合屬性
                    Entity.SetProperty(data, _primaryPropertyName, mList);
                }
            }
            return _primaryList;
        }

        /// <summary>
        /// 專門用來設定LIST內給GUID欄位
        /// </summary>
        /// <typeparam name="T">類型</typeparam>
        /// <param name="_list">列表</param>
        /// <param name="_fieldName">GUID欄位名稱</param>
        public static void SetListGuid<T>(List<T> _list, string _fieldName) where T : class,new()
        {
            // Each entity gets its own new GUID as 32 hex characters, hyphens removed.
            foreach (T data in _list)
            {
                Entity.SetProperty(data, _fieldName, Guid.NewGuid().ToString().Replace("-", ""));
            }
        }

        /// <summary>
        /// 是否為空 No GUID
        /// </summary>
        /// <param name="_value">值物件</param>
        public static bool IsEmpty(Object _value)
        {
            // Null, DBNull and text that is blank after trimming count as empty, as does the fixed
            // GUID text compared in the condition.
            if (_value == null ||
            (_value == DBNull.Value || _value.ToString() == "00000000-0000-0000-0000-000000000000") ||
            _value.ToString().Trim() == "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 把指定數據行加入指定數據表中，但是不執行比對(適用於同欄位的表格)
        /// </summary>
        /// <param name="_dtTarget">目標數據表格</param>
        /// <param name="_srcRow">來源數據行</param>
        public static void AddRow(DataTable _dtTarget, DataRow _srcRow)
        {
            // Values are copied by column name, then the row is added, where the target's
            // constraints are checked.
            DataRow targetRow = _dtTarget.NewRow();
            CopyRow(_srcRow, targetRow);
            _dtTarget.Rows.Add(targetRow);
        }

        /// <summary>
        /// 把指定數據表加入指定數據表中，但是不執行比對(適用於同欄位的表格)
        /// </summary>
        /// <param name="_dtTarget">目標數據表格</param>
        /// <param name="_dtSource">來源數據表格</param>
        public static void AddTable(DataTable _dtTarget, DataTable _dtSource)
        {
            // Row-by-row form of AddRow; a constraint failure stops partway with earlier rows
            // already added.
            DataRow targetRow;
            foreach (DataRow srcRow in _dtSource.Rows)
            {
                targetRow = _dtTarget.NewRow();
                CopyRow(srcRow, targetRow);
                _dtTarget.Rows.Add(targetRow);
            }
        }

        /// <summary>
        /// 複製數據行(適用於同欄位的來源)
        /// </summary>
        /// <param name="_srcRow">來源數據行</param>
        /// <param name="_targetRow">目標數據行</param>
        public static void CopyRow(DataRow _srcRow, DataRow _targetRow)
        {
            // Columns are matched by name; source-only columns are skipped and target-only columns
            // keep their defaults, and the DataRow converts values to the target column type.
            for (int i = 0; i < _srcRow.Table.Columns.Count; i++)
            {
                if (_targetRow.Table.Columns[_srcRow.Table.Columns[i].ColumnName] != null)
                {
                    _targetRow[_srcRow.Table.Columns[i].ColumnName] = _srcRow[_srcRow.Table.Columns[i].ColumnName];
                }
            }
        }
        #endregion

        #region 數據表查詢方法

        /// <summary>
        /// 把therow引入到data table，以克服因為主鍵而產生的無值引入的問題
        /// </summary>
        /// <param name="_dtTarget">目標數據表</param>
        /// <param name="_dtSrc">來源數據表</param>
        /// <param name="_isDisableAutoIncrease">在執行此方法前是否要關閉自增量</param>
        public static void ImportTable(DataTable _dtTarget, DataTable _dtSrc, bool _isDisableAutoIncrease = false)
        {
            // Before importing, the target is loosened: MaxLength -1 lifts string length limits
            // and AllowDBNull is set true, so long or null values from the source are accepted.
            foreach (DataColumn column in _dtTarget.Columns)
            {
                if (column.MaxLength > 0)
                {
                    column.MaxLength = -1;
                }
                if (column.AllowDBNull == false)
                {
                    column.AllowDBNull = true;
                }
            }

            foreach (DataRow row in _dtSrc.Rows)
            {
                _dtTarget.ImportRow(row);
            }
            // AutoIncrement is turned off only after every row has been imported, so it affects
            // rows added later, not the import itself.
            foreach (DataColumn column in _dtTarget.Columns)
            {
                if (_isDisableAutoIncrease && column.AutoIncrement == true)
                {
                    column.AutoIncrement = false;
                }
            }
        }

        /// <summary>
        /// 按照給定的欄位抽出數據行陣列(不重複的原素排列)
        /// </summary>
        /// <param name="_dv">視圖</param>
        /// <param name="_columnName">欄位名稱</param>
        public static DataRow[] GetDistinctRows(DataView _dv, string _columnName)
        {
            // Distinct by trimmed text; the first row per value is kept.
            Hashtable hash = new Hashtable();
            string sVal = null;
            for (int i = 0; i < _dv.Count; i++)
            {
                sVal = _dv[i].Row[_columnName].ToString().Trim();
                if (!hash.ContainsKey(sVal))
                {
                    hash.Add(sVal, _dv[i].Row);
                }
            }
            // Rows come out in Hashtable order, which does not follow the view's order.
            DataRow[] rows = new DataRow[hash.Count];
            int j = 0;
            foreach (DataRow row in hash.Values)
            {
                rows[j] = row;
                j++;
            }
            return rows;
        }

        /// <summary>
        /// 按照給定的欄位抽出數值陣列
        /// </summary>
        /// <param name="_dv">視圖</param>
        /// <param name="_columnName">欄位名稱</param>
        public static string[] GetDistinctValues(DataView _dv, string _columnName)
        {
            Hashtable hash = new Hashtable();
            string sVal = null;
            for (int i = 0; i < _dv.Count; i++)
            {
                // Keys are trimmed, so " A" and "A" count as one value.
                sVal = _dv[i].Row[_columnName].ToString().Trim();
                if (!hash.ContainsKey(sVal))
                {
                    hash.Add(sVal, _dv[i].Row);
                }
            }
            string[] values = new string[hash.Count];
            int j = 0;
            foreach (DataRow row in hash.Values)
            {
                // Returns the untrimmed text of the first row seen for each key, so " A" appears
                // if that row came first; order follows the Hashtable.
                values[j] = row[_columnName].ToString();
                j++;
            }
            return values;
        }
        /// <summary>
        /// 裡面的值是否存在(迴圈自身)
        /// </summary>
        /// <param name="_dv">視圖</param>
        /// <param name="_columnName">欄位名稱</param>
        /// <param name="_searchValue">要搜尋的值</param>
        /// <param name="_noIncludeRowIndex">不包含的行索引</param>
        /// <param name="_isCase">是否大小寫分開</param>
        public static bool IsExistValue(DataView _dv, string _columnName, object _searchValue, int _noIncludeRowIndex, bool _isCase)
        {
            // Both sides are trimmed, and upper-cased when _isCase is false. A null _searchValue
            // throws at ToString.
            string _sValue = _searchValue.ToString().Trim();
            if (!_isCase)
            {
                _sValue = _sValue.ToUpper();
            }
            string _sData = null;
            for (int i = 0; i < _dv.Count; i++)
            {
                if (_isCase)
                {
                    _sData = _dv[i][_columnName].ToString().Trim();
                }
                else
                {
                    _sData = _dv[i][_columnName].ToString().Trim().ToUpper();
                }
                // The row at _noIncludeRowIndex is ignored, so a row can be checked against the
                // others; pass -1 to check every row.
                if (_sData == _sValue && i != _noIncludeRowIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 設置指定的數據行的狀態
        /// </summary>
        /// <param name="_row">數據行</param>
        /// <param name="_customRowStatus">要設定的状態類</param>
        public static void SetRowCustomStatus(DataRow _row, CustomRowStatus _customRowStatus)
        {
            // The status is stored as the row's RowError text, which also makes the row report
            // HasErrors; other enum values leave RowError as it was.
            switch (_customRowStatus)
            {
                case CustomRowStatus.Insert:
                    _row.RowError = "Insert";
                    break;
                case CustomRowStatus.Update:
                    _row.RowError = "Update";
                    break;
                case CustomRowStatus.Delete:
                    _row.RowError = "Delete";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 設定指定的數據行的自訂屬性
        /// </summary>
        /// <param name="_row">數據行</param>
        /// <param name="_data">資料物作</param>
        public static void SetRowCustomData(DataRow _row, object _data)
        {
            // Uses reflection to find an instance field named _element on the row's runtime type
            // and stores _data there. If no such field exists, elementField is null and the call
            // throws NullReferenceException; a value of the wrong type makes SetValue throw
            // ArgumentException.
            FieldInfo elementField = _row.GetType().GetField("_element",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.NonPublic |
                BindingFlags.GetField |
                BindingFlags.GetProperty
            );

            elementField.SetValue(_row, _data);
        }

        /// <summary>
        /// 取得指定的數據行的自訂屬性
        /// </summary>
        /// <param name="_row">數據行</param>
        public static object GetRowCustomData(DataRow _row)
        {
            // Reads back the same _element field written by SetRowCustomData.
            FieldInfo elementField = _row.GetType().GetField("_element",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.NonPublic |
                BindingFlags.GetField |
                BindingFlags.GetProperty
            );

            return elementField.GetValue(_row);
        }

        /// <summary>
        /// 移除指定的欄位名
        /// </summary>
        /// <param name="_dt">數據表</param>
        /// <param name="_exFields">要移除的欄位(逗號分割)</param>
        /// <param name="_exLikeFields">要移除的欄位(類似欄位,逗號分割)</param>
        public static void RemoveColumns(DataTable _dt, string _exFields, string _exLikeFields= null)
        {
            //移除大標題欄位
            if (!string.IsNullOrEmpty(_exFields))
            {
                // Exact names; names the table lacks are ignored.
                string[] aryExColumn = _exFields.Split(',');
                foreach (string col in aryExColumn)
                {
                    if (_dt.Columns.Contains(col)) _dt.Columns.Remove(col);//如找不到大標題
                }
            }

            if (!string.IsNullOrEmpty(_exLikeFields))
            {
                // Any column whose name contains an entry is removed, for example "Code" removes
                // both Code and ZipCode. An empty entry, as from a trailing comma, matches every
                // column, because IndexOf of an empty string is 0.
                string[] aryExLikeField = _exLikeFields.Split(',');
                foreach (string likeCol in aryExLikeField)
                {
                    for (int j = 0; j < _dt.Columns.Count; j++)
                    {
                        DataColumn col = _dt.Columns[j];
                        if (col.ColumnName.IndexOf(likeCol) >= 0)
                        {
                            _dt.Columns.RemoveAt(j);
                            // RemoveAt shifts later columns down one place, so the index steps
                            // back to check the column that moved into slot j.
                            j--;//要扣除，否則會跳過
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 把指定的兩行進度表進行合拼(依據群組區分，必須排不等號在下面，排等號在上面)
        /// </summary>
        /// <param name="_dt">要排序的整個表</param>
        /// <param name="_groupFields">要群組的欄位,例如：a,b,c</param>
        /// <param name="_sortFieldName">要排序的欄位名</param>
        /// <param name="_orderModeByFieldName">要判斷表格排序位置的欄位</param>
        /// <param name="_isOddOnAsc">單數是否為ASC</param>
        /// <param name="_tailOrderBy">在群組排序後尾端的排序字串(可為null或empty)</param>
        /// <returns></returns>
        public static DataTable SortSetpLine(DataTable _dt, string _groupFields, string _sortFieldName, string _orderModeByFieldName,
            Boolean _isOddOnAsc, string _tailOrderBy)
        {
            // Rows are grouped by CreateGroupDictionary, then each group is sorted and appended to
            // a clone.
            Dictionary<string, DataTable> dictionary = CreateGroupDictionary(_dt, _groupFields);
            DataTable dt = _dt.Clone();
            foreach (string key in dictionary.Keys)
            {
                DataTable dtChild = dictionary[key];//先取數據列進來
                DataView dvChild = dtChild.DefaultView;
                // The sort mode comes from the group's first row before sorting; int.Parse throws
                // on non-integer text.
                string mode = dvChild[0].Row[_orderModeByFieldName].ToString();
                bool isOdd = int.Parse(mode) % 2 == 1;
                // Example: with _isOddOnAsc true, mode 3 sorts ASC and mode 4 DESC; with false,
                // the reverse. A negative odd mode such as -3 gives -1 for % 2 and is treated as
                // even.
                string modeDirect = isOdd == _isOddOnAsc ? "ASC" : "DESC";
                string orderBy = _sortFieldName + (" " + modeDirect);
                if (!string.IsNullOrEmpty(_tailOrderBy))
                {
                    // The tail is appended after a comma, for example "seq ASC,name".
                    orderBy = orderBy + "," + _tailOrderBy;
                }
                dvChild.Sort = orderBy;//設定排序
                for (int i = 0; i < dvChild.Count; i++)
                {
                    dt.ImportRow(dvChild[i].Row);
                }
            }
            return dt;
        }
        #endregion
        #endregion

        #region ---※ 私有方法 --- 》》

        /// <summary>
        /// 進行資料表的欄位名稱對應
        /// </summary>
        /// <param name="_dt">資料表</param>
        /// <param name="_asMapping">欄位對應字,如: a as a,b as bb</param>
        /// <param name="_trimColumns">欲消除空白的欄位</param>
        /// <param name="_isMapping">是否進行欄位名稱替換</param>
        /// <param name="_isToLower">是否欄位名都轉換成小寫</param>
        /// <returns>具有最新(替換過名稱)的新對照表</returns>
        private static Dictionary<string, string> MappingColumns(DataTable _dt, string _asMapping, string _trimColumns, bool _isMapping, bool _isToLower)
        {
            // Only CR-LF pairs are removed; tabs are replaced by spaces in ConvertRowToData before
            // it calls here.
            _asMapping = _asMapping.Replace("\r\n", "");//消除回車

            string[] arrMapping = _asMapping.Split(',');

            Dictionary<string, string> newMapping = new Dictionary<string, string>();

            foreach (string fromTo in arrMapping)
            {
                // Split on single spaces; extra spaces make empty tokens, but only the first and
                // last token are used, so "a  as   b" still maps a to b.
                string[] arySets = fromTo.Trim().Split(new string[] { " " }, StringSplitOptions.None);
                string from = arySets[0].Trim();
                string to = arySets[arySets.Length - 1];

                // Entries whose source column is absent are skipped, including an empty entry from
                // a trailing comma.
                if (_dt.Columns.Contains(from))
                {
                    if (_isMapping)
                    {
                        // Renaming to a name another column already uses throws
                        // DuplicateNameException.
                        _dt.Columns[from].ColumnName = to;
                    }
                    if (_isToLower)
                    {
                        // Lower-cased keys let ConvertRowToData look up lower-cased property
                        // names. A target name repeated in the mapping makes Add throw
                        // ArgumentException.
                        newMapping.Add(to.ToLower(), from.ToLower());
                    }
                    else
                    {
                        newMapping.Add(to, from);
                    }
                }
            }
            if (!string.IsNullOrEmpty(_trimColumns))
            {
                // Trimming runs after renaming, so _trimColumns uses the new names.
                RemoveSpaces(_dt, _trimColumns);
            }
            return newMapping;
        }

        /// <summary>
        /// 把指定的數據行對應到指定的數據物件中
        /// </summary>
        /// <typeparam name="T">泛型類型</typeparam>
        /// <param name="_row">數據行</param>
        /// <param name="_data">目標類型實體</param>
        /// <param name="_mapping">對應欄位(_isMapping=true 時,來源為數據行欄位名,否則為反轉的目的方)</param>
        /// <param name="_exFields">排除的欄位</param>
        /// <param name="_collapseList">塌陷的欄位(如來批次專案顯示成單選和複選字串)</param>
        /// <param name="_fields">欄位屬性陣列</param>
        /// <param name="_isMapping">是否要執行對應</param>
        /// <returns>目標類型實體</returns>
        private static T ConvertRowToData<T>(DataRow _row, T _data, string _mapping, string[] _exFields, List<CollapseData> _collapseList, PropertyInfo[] _fields, bool _isMapping) where T : class, new()
        {
            // A null row returns null.
            if (_row == null) return default(T);

            if (_mapping != null) _mapping = _mapping.Replace("\t", " ");

            // A null _data means create a new T; otherwise the given instance is filled.
            if (_data == null)
            {
                _data = new T();
            }

            DataTable table = _row.Table;
            Dictionary<string, string> dicMapping = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(_mapping))
            {
                // With _isMapping true the table's columns are renamed in place, so properties
                // find columns by their own names; with false nothing is renamed and the
                // dictionary translates names instead.
                dicMapping = MappingColumns(table, _mapping, null, _isMapping, true);
            }

            // Recursive calls pass the nested type's properties explicitly, since T is object
            // there and has none of its own.
            if (_fields == null) _fields = typeof(T).GetProperties();

            foreach (PropertyInfo property in _fields)
            {
                // Read-only properties are skipped.
                if (!property.CanWrite) continue;

                string propertyName = property.Name;

                string columnName = propertyName.ToLower();
                string fieldName = propertyName;
                // Example with _isMapping false and mapping "cust_nm name": the dictionary is
                // {"name":"cust_nm"}, so property Name reads column cust_nm.
                if (!_isMapping && dicMapping.ContainsKey(columnName))
                    fieldName = dicMapping[columnName];

                bool isExcluded = Tool.ArrayExistValue(_exFields, propertyName, true);
                CollapseData subCollapse = GetCollapseData(propertyName, _collapseList);

                // A property is filled when its column exists, is not DBNull and is not excluded,
                // or whenever it is a collapsed property, even without a column. DataTable column
                // lookup ignores case, so UserName finds username.
                if (!((table.Columns.Contains(fieldName) &&
                    _row[fieldName] != DBNull.Value && !isExcluded) || subCollapse != null))
                {
                    continue;
                }

                try
                {
                    string typeName = property.PropertyType.Name.ToLower();
                    // oval is null only for a collapsed property with no same-named column.
                    object oval = _row.Table.Columns.Contains(fieldName) ? _row[fieldName] : null;

                    if (subCollapse != null)
                    {
                        // If the EmptyField column is DBNull or equals EmptyValue, the property is
                        // left as it was and no nested object is built.
                        if (!string.IsNullOrEmpty(subCollapse.EmptyField))
                        {
                            object emptyFieldValue = _row[subCollapse.EmptyField];
                            if (emptyFieldValue == DBNull.Value || emptyFieldValue.ToString() == subCollapse.EmptyValue)
                            {//如果設定了空白欄位，則不執行轉換，直接回傳實體NULL 
                                continue;
                            }
                        }

                        // GetChildMapping may pick a type and mapping from a discriminator column;
                        // otherwise the property's declared type and the collapse's own Mapping
                        // are used.
                        MappingData mappingData = GetChildMapping(_row, subCollapse);
                        object childData = Assemble.CreateInstance(mappingData == null ? property.PropertyType : mappingData.PropertyType);
                        string childMapping = mappingData == null ? subCollapse.Mapping : mappingData.Mapping;
                        //進入遞回
                        Type type = mappingData == null ? property.PropertyType : mappingData.PropertyType;
                        // Recursion fills the child from this same row with _isMapping false, so
                        // the shared row's columns are never renamed by nested mappings; nested
                        // CollapseList entries allow further levels, and no exclusions are passed
                        // down.
                        ConvertRowToData<object>(_row, childData, childMapping, null,
                                subCollapse.CollapseList, type.GetProperties(), false);
                        //變更屬性
                        property.SetValue(_data, childData, null);
                    }
                    else if (typeName == "string")
                    {
                        if (table.Columns[fieldName].DataType.Name == "DateTime")
                        {
                            // A DateTime column read into a string property is reformatted as
                            // "yyyy/MM/dd HH:mm:ss" after a round trip through its text.
                            property.SetValue(_data, DateTime.Parse(oval.ToString()).ToString("yyyy/MM/dd HH:mm:ss"), null);
                        }
                        else
                        {
                            property.SetValue(_data, oval.ToString(), null);
                        }
                    }
                    else if (typeName == "int32")
                    {
                        if (oval != DBNull.Value && oval.ToString() != "")
                        {
                            // Text is cut at the first dot, so "12.9" becomes 12 and "-3.5"
                            // becomes -3, truncating rather than rounding; values out of Int32
                            // range throw OverflowException.
                            string intPart = oval.ToString().Split('.')[0];
                            property.SetValue(_data, Convert.ToInt32(intPart), null);
                        }
                    }
                    else if (typeName == "int64")
                    {
                        if (oval != DBNull.Value && oval.ToString() != "")
                        {
                            // Same truncation as the Int32 case, into Int64.
                            string intPart = oval.ToString().Split('.')[0];
                            property.SetValue(_data, Convert.ToInt64(intPart), null);
                        }
                    }
                    else if (typeName == "decimal")
                    {
                        if (oval != DBNull.Value && oval.ToString() != "")
                        {
                            // Converted from the value's text in the current culture.
                            property.SetValue(_data, Convert.ToDecimal(oval.ToString()), null);
                        }
                    }
                    else if (typeName == "single" && oval.ToString() != "")
                    {
                        if (oval != DBNull.Value)
                        {
                            // Empty text skips this branch and is tried by the later branches.
                            property.SetValue(_data, Convert.ToSingle(oval.ToString()), null);
                        }
                    }
                    else if (typeName == "double" && oval.ToString() != "")
                    {
                        if (oval != DBNull.Value)
                        {
                            // As with single: non-empty text is converted in the current culture.
                            property.SetValue(_data, Convert.ToDouble(oval.ToString()), null);
                        }
                    }
                    else if (typeName == "boolean")
                    {
                        // Only "1" or "true" in any case give true; anything else, such as "0",
                        // "Y" or "yes", gives false.
                        if (oval != DBNull.Value && (oval.ToString().ToLower() == "1" || oval.ToString().ToLower() == "true"))
                        {
                            property.SetValue(_data, true, null);
                        }
                        else
                        {
                            property.SetValue(_data, false, null);
                        }
                    }
                    else if (typeName == "char")
                    {
                        // char.Parse needs text of exactly one character and throws
                        // FormatException otherwise.
                        property.SetValue(_data, char.Parse(oval.ToString()), null);
                    }
                    else if (property.PropertyType.IsEnum)
                    {
                        // Enum.Parse takes a member name, case-sensitive, or numeric text, so "2"
                        // or "Active" both work for a matching enum.
                        property.SetValue(_data, Enum.Parse(property.PropertyType, oval.ToString()), null);
                    }
                    else if (typeName == "byte[]")
                    {//小圖示用的
                        // Byte arrays are assigned as-is.
                        property.SetValue(_data, oval, null);
                    }
                    else if (property.PropertyType.Name.ToLower().IndexOf("list") > 0 && property.PropertyType.Namespace == "System")//List
                    {
                        // 進行BLANK，因為這個方法是給資料表格寫入DB用的，不需要多層關聯，所以要造反轉
                        property.SetValue(_data, oval, null);
                    }
                    else if (property.PropertyType == typeof(Nullable<Int32>) && oval != null && oval.ToString() != "")
                    {//Int32?
                        // Nullable numbers parse from text; empty text passes over these branches
                        // and leaves the property unchanged.
                        property.SetValue(_data, Int32.Parse(oval.ToString()), null);
                    }
                    else if (property.PropertyType == typeof(Nullable<Int64>) && oval != null && oval.ToString() != "")
                    {//Int64?
                        property.SetValue(_data, Int64.Parse(oval.ToString()), null);
                    }
                    else if (property.PropertyType == typeof(Nullable<Decimal>) && oval != null && oval.ToString() != "")
                    {//Decimal?
                        property.SetValue(_data, Decimal.Parse(oval.ToString()), null);
                    }
                    else if (property.PropertyType == typeof(Nullable<double>) && oval != null && oval.ToString() != "")
                    {//double?
                        property.SetValue(_data, Double.Parse(oval.ToString()), null);
                    }
                    else if (!property.PropertyType.IsClass && !property.PropertyType.IsGenericType)
                    {//不是實體類型
                        // Other value types are assigned raw, and reflection does not convert, so
                        // an Int16 property given an Int32 cell throws ArgumentException.
                        // Properties matching no branch, such as other Nullable types, keep their
                        // values.
                        property.SetValue(_data, oval, null);
                    }
                    else if (property.PropertyType.IsClass && IsJson(oval))
                    {//如果是 JSON 運行反序列化
                        // A class property whose text looks like JSON, per IsJson, is deserialized
                        // through ScriptData into the property's type.
                        ScriptData scriptData = new ScriptData(oval.ToString());
                        object innerData = scriptData.GetObject(property.PropertyType, false);
                        property.SetValue(_data, innerData, null);
                    }
                }
                catch (Exception ex)
                {
                    // Any conversion failure is rethrown as a plain Exception whose message names
                    // the property, the raw value (or the field name when no column exists) and
                    // the detail; the original exception object is not attached, only its message
                    // or its InnerException's message.
                    string errMsg;
                    if (_row.Table.Columns.Contains(fieldName))
                    {
                        errMsg = "错误提示:[" + property.Name + "]转换失败\r\n" + "转换值是:" + _row[fieldName].ToString() + "\r\n" + "详细信息:" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                    }
                    else
                    {
                        errMsg = "错误提示:[" + property.Name + "]转换失败\r\n" + "转换值是:" + fieldName + "\r\n" + "详细信息:" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                    }
                    throw new Exception(errMsg, new Exception(errMsg));
                }
            }
            return _data;
        }

        /// <summary>
        /// 是否為 Json 物件
        /// </summary>
        /// <param name="_oval"></param>
        /// <returns></returns>
        private static bool IsJson(object _oval)
        {
            // A shape check only: text longer than five characters, starting with "{", ending with
            // "}", with a colon past index 1. "{a:1}" is length 5 and fails; "{a:12}" passes.
            if (_oval == null) return false;
            string str = _oval.ToString();
            if (!(str.Length > 5)) return false;
            //以{}開頭結尾使
            if (!(str.Substring(0, 1) == "{" && str.Substring(str.Length - 1, 1) == "}")) return false;
            //有冒號
            if (!(str.IndexOf(":") > 1)) return false;
            return true;
        }

        /// <summary>
        /// 把Entity的資料複製或轉換到DataRow
        /// </summary>
        /// <typeparam name="T">泛型類型</typeparam>
        /// <param name="_data">實體</param>
        /// <param name="_row">數據行</param>
        /// <param name="_mapping">對應欄位名稱(_isMapping=true 時,來源為實體欄位名,否則為反轉的目的方)</param>
        /// <param name="_excludeProperties">排除的欄位名稱字串</param>
        /// <param name="_collapseList">塌陷的欄位(如來批次專案顯示成單選和複選字串)</param>
        /// <param name="_dt">數據表格</param>
        /// <param name="_fields">欄位屬性陣列</param>
        /// <returns>數據行</returns>
        private static DataRow ConvertDataToRow<T>(T _data, DataRow _row, string _mapping, string _excludeProperties, List<CollapseData> _collapseList, DataTable _dt, PropertyInfo[] _fields) where T : class,new()
        {
            // Property metadata is read here unless a caller reuses it across a list.
            if (_fields == null)
            {
                _fields = typeof(T).GetProperties();
            }
            // A table is built only when none is given; every public caller that passes a row also
            // passes that row's table.
            if (_dt == null)//如果同時沒有傳遞ROW和DT，則自動創建出一致的數據表格
            {
                _dt = CreateTable(_fields, _collapseList);
            }
            if (_row == null)
            {
                _row = _dt.NewRow();
                // The new row is added before any value is set, so it stays in the table even if a
                // later assignment throws.
                _dt.Rows.Add(_row);
            }

            foreach (PropertyInfo field in _fields)
            {
                CollapseData subCollapse = GetCollapseData(field.Name, _collapseList);
                if (subCollapse == null)
                {
                    // Only properties with a same-named column are copied; others are ignored.
                    if (_dt.Columns.Contains(field.Name))
                    {
                        _row[field.Name] = field.GetValue(_data, null);
                    }
                }
                else
                {
                    //欄位合併的主體實體
                    PropertyInfo[] subfields = subCollapse.PropertyType.GetProperties();
                    //欄位合併的主體值物件
                    object subvalue = Entity.GetProperty(_data, field.Name);

                    // A null nested object leaves its flattened columns at their defaults. Nested
                    // property names share the table's column space, so a name used at both levels
                    // writes the same column.
                    if (subvalue != null)
                    {
                        foreach (PropertyInfo subfield in subfields)
                        {
                            if (_dt.Columns.Contains(subfield.Name))
                            {
                                _row[subfield.Name] = subfield.GetValue(subvalue, null);
                            }
                        }
                    }
                }
            }

            // Runs on every call, so with per-row copies the exclusions and renames act on the
            // table's schema each time.
            if (!string.IsNullOrEmpty(_excludeProperties) || !string.IsNullOrEmpty(_mapping))
            {//移除不要的欄位和對應欄位
                RemoveColumnAndMapping(_dt, _excludeProperties, _mapping);
            }
            return _row;
        }

        /// <summary>
        /// 移除數據表格中不要的欄位和對應欄位名稱
        /// </summary>
        /// <param name="_dt">數據表格</param>
        /// <param name="_exFields">要排除的欄位</param>
        /// <param name="_mapping">要排除的欄位與對應欄位</param>
        private static void RemoveColumnAndMapping(DataTable _dt, string _exFields, string _mapping)
        {
            // A null table is a no-op.
            if (_dt == null) return;

            if (!string.IsNullOrEmpty(_exFields))
            {
                // Exclusions run before the mapping, so they use the property names, not the
                // mapped names.
                string[] aryExField = _exFields.Split(',');
                foreach (string exField in aryExField)
                {
                    if (_dt.Columns.Contains(exField))
                    {
                        _dt.Columns.Remove(exField);
                    }
                }
            }
            if (!string.IsNullOrEmpty(_mapping))
            {
                // Renames through the public MappingColumns, so pairs read "propertyName
                // fieldName".
                MappingColumns(_dt, _mapping);
            }
        }

        /// <summary>
        /// 嘗試取得合併欄位的設定
        /// </summary>
        /// <param name="_propertyName">搜索的物件屬性名</param>
        /// <param name="_list">集合</param>
        /// <returns></returns>
        private static CollapseData GetCollapseData(string _propertyName, List<CollapseData> _list)
        {
            // Property names match in any case; the first matching entry wins, and a null list
            // gives null.
            if (_list != null)
            {
                foreach (CollapseData colData in _list)
                {
                    if (colData.PropertyName.ToLower().Equals(_propertyName.ToLower()))
                    {
                        return colData;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 創建數據表格(如實體類具有關聯繫統，也會一併創建關聯表)
        /// </summary>
        /// <param name="_fields">欄位陣列</param>
        /// <param name="_collapseList">塌陷的欄位(如來批次專案顯示成單選和複選字串)</param>
        /// <returns>數據表格</returns>
        private static DataTable CreateTable(PropertyInfo[] _fields, List<CollapseData> _collapseList)
        {
            DataTable dt = new DataTable();

            foreach (PropertyInfo field in _fields)
            {
                CollapseData subCollapse = GetCollapseData(field.Name, _collapseList);
                // Only properties of System-namespace types whose name does not start with "list"
                // get columns; collapsed properties and other types such as user classes or
                // List<T> are left out.
                if (subCollapse == null && field.PropertyType.Namespace == "System" && field.PropertyType.Name.ToLower().IndexOf("list") != 0)
                {
                    dt.Columns.Add(new DataColumn(field.Name, field.PropertyType));
                }
            }

            if (_collapseList != null)
            {
                // Every collapse entry adds columns, whether or not T has a matching property.
                foreach (CollapseData subCollapse in _collapseList)
                {
                    PropertyInfo[] subfields = subCollapse.PropertyType.GetProperties();
                    foreach (PropertyInfo sub in subfields)
                    {
                        // A non-empty Fields list limits which nested properties become columns;
                        // names absent from it are skipped.
                        if (!string.IsNullOrEmpty(subCollapse.Fields) && !Tool.ArrayExistValue(subCollapse.Fields.Split(m_listSeparator), sub.Name, true))
                        {
                            continue;
                        }

                        if (sub.PropertyType.Namespace == "System" && sub.PropertyType.Name.ToLower().IndexOf("list") != 0)
                        {
                            // A nested name equal to an existing column makes Columns.Add throw
                            // DuplicateNameException.
                            dt.Columns.Add(new DataColumn(sub.Name, sub.PropertyType));
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 把字串轉換成陣列(隔離有效的""字串)
        /// </summary>
        /// <param name="_strs">要轉換的字串</param>
        /// <returns>返回字串陣列，可能為NULL</returns>
        private static string[] GetSplitArr(string _strs)
        {
            // Null or empty input gives null rather than an empty array; entries are not trimmed,
            // so "a, b" keeps " b".
            string[] arrExFields = null;
            if (!string.IsNullOrEmpty(_strs))
            {
                arrExFields = _strs.Split(',');
            }
            return arrExFields;
        }

        /// <summary>
        /// 如果找到了連結實體欄位，則取得顯示的欄位字串
        /// </summary>
        /// <param name="_row">數據行</param>
        /// <param name="_collapseData">摺疊資料</param>
        /// <returns></returns>
        private static MappingData GetChildMapping(DataRow _row, CollapseData _collapseData)
        {
            // A collapse with a fixed Mapping returns null, so the caller uses that Mapping and
            // the property's declared type.
            if (!string.IsNullOrEmpty(_collapseData.Mapping)) return null;

            string queryField = _collapseData.MappingOptionField;

            if (!string.IsNullOrEmpty(queryField) && _row.Table.Columns.Contains(queryField) &&
                _row[queryField] != DBNull.Value && _collapseData.MappingList != null)
            {
                // The discriminator cell's trimmed text is the key into MappingList, so "A "
                // selects entry "A"; no match, a missing column or DBNull returns null.
                string typeName = _row[queryField].ToString().Trim();
                if (_collapseData.MappingList.ContainsKey(typeName))
                    return _collapseData.MappingList[typeName];
            }

            return null;
        }
        #endregion
    }
}
