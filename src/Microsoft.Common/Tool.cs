/*
 * Gathers static helpers for strings, numbers, reflection and expressions, which share no state
 * except the operator list and the template table used by the evaluator. Calculate evaluates an
 * expression through DataColumn.Expression on a one-row DataTable. The object overload first cuts
 * the expression into property names, looks up each value on the given object and splices the
 * values in as quoted literals. The other helpers are independent conversions: padding codes with
 * zeros, splitting and joining delimited lists, building SQL IN lists, folding full-width
 * characters to ASCII, reading flat JSON and pulling {field} names out of templates. Numeric
 * checks and digit handling are passed to NumericTool.
 */
#region 导入的函数库
using System;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Collections.Generic;
#endregion

namespace Microsoft.Common
{
    /// <summary>
    /// 工具类
    /// </summary>
    public class Tool
    {
        /// <summary>
        /// These are the operator strings Calculate(object, string) splits on to isolate operands.
        /// Empty pieces are removed there, so listing '&gt;' before '&gt;=' does not change the
        /// resulting pieces.
        /// </summary>
        private static string[] m_operators = { "||", "&&", ">", ">=", "==", "<", "<=", "=", "!=" };

        #region 反射执行对象方法
        /// <summary>
        /// 执行反射
        /// </summary>
        /// <param name="_object">当前对象</param>
        /// <param name="_methodName">方法名</param>
        /// <param name="_paras">参数</param>
        /// <returns>返回参数值</returns>
        public static object InvokeMember(object _object, string _methodName, object[] _paras)
        {
            // The method is found by name on the object's runtime type and bound to the supplied
            // arguments by the default binder. An exception thrown inside the target comes back
            // wrapped in a TargetInvocationException.
            return _object.GetType().InvokeMember(_methodName, BindingFlags.InvokeMethod, null, _object, _paras);
        }

        /// <summary>
        /// 执行反射(用于多编程语言的方法执行)
        /// </summary>
        /// <param name="_assemblyName">程序集名</param>
        /// <param name="_classFullName">类全名</param>
        /// <param name="_methodName">方法名</param>
        /// <param name="_paras">参数</param>
        /// <returns>返回参数值</returns>
        public static object InvokeMember(string _assemblyName, string _classFullName, string _methodName, object[] _paras)
        {
            // The instance comes from Assemble.CreateInstance with the assembly and class names,
            // and the method is then invoked on it as in the overload above.
            object l_object = Assemble.CreateInstance(_assemblyName, _classFullName);
            return l_object.GetType().InvokeMember(_methodName, BindingFlags.InvokeMethod, null, l_object, _paras);
        }
        #endregion

        #region 判断某字符串是否数值型
        // 判断是否是数字型字符 
        public static bool IsNumeric(string _srcStr, bool _isIncludeSign)
        {
            return NumericTool.IsNumeric(_srcStr, _isIncludeSign);
        }
        #endregion

        #region 判断某字符串是否日期型
        // 判断是否是日期 
        public static bool IsDateTime(string _dateStr)
        {
            // Parsing uses the current culture, so the same text can pass on one machine and fail
            // on another. Null input and any format error both land in the catch and yield false.
            bool l_return = true;
            try
            {
                DateTime.Parse(_dateStr);
            }
            catch
            {
                l_return = false;
            }
            return l_return;
        }
        #endregion

        #region 获取字符串字节长度
        /// <summary>
        /// 获取字符串字节长度
        /// </summary>
        /// <param name="_str">字符串</param>
        /// <returns>字节数</returns>
        public static int GetStringLen(string _str)
        {
            // Bytes are counted in the platform's default encoding, so the result depends on the
            // environment. An ASCII letter counts 1, while a CJK character counts 2 under a
            // double-byte code page and 3 under UTF-8. Null input throws.
            byte[] l_bytes = System.Text.Encoding.Default.GetBytes(_str);
            return l_bytes.Length;
        }
        #endregion

        #region 判断一个字符串是否为合法Email地址
        /// <summary>
        /// 判断一个字符串是否为合法Email地址
        /// </summary>
        /// <param name="_eamilAddress">Email地址字符串</param>
        /// <returns></returns>
        public static bool ValidEmail(string _eamilAddress)
        {
            return Regex.IsMatch(_eamilAddress, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }
        #endregion

        #region 表达式运算
        /// <summary>
        /// This template table has a single string column. It is created on first use and shared by
        /// both Calculate overloads, and it never receives an expression or rows itself.
        /// </summary>
        private static DataTable m_dtCalculate;
        /// <summary>
        /// 表达式运算
        /// </summary>
        /// <param name="_expression">表达式</param>
        /// <returns>运算结果.如果是布尔表达式,返回值为True/False</returns>
        public static string Calculate(string _expression)
        {
            if (m_dtCalculate == null)
            {
                DataTable l_table = new DataTable();

                DataColumn l_expression = new DataColumn("expression", typeof(string));
                l_table.Columns.Add(l_expression);
                m_dtCalculate = l_table;        //建好列后再共享,各次运算用它的副本
            }

            // Clone copies only the column schema, so each call gets a fresh table and the
            // expression set below never touches the shared template.
            DataTable l_dataTable = m_dtCalculate.Clone();
            // Setting Expression turns the column into a computed column. Because the column is
            // typed string, the result is converted to text, so 1+2 gives "3" and 2>1 gives
            // "True".
            l_dataTable.Columns[0].Expression = _expression;
            l_dataTable.Rows.Add(l_dataTable.NewRow());
            // Adding one empty row is what produces a computed value, which cell [0][0] then
            // returns.
            return l_dataTable.Rows[0][0].ToString();
        }

        /// <summary>
        /// 表达式运算
        /// </summary>
        /// <param name="_expression">表达式</param>
        /// <returns>运算结果.如果是布尔表达式,返回值为True/False</returns>
        public static bool Calculate(object _data, string _expression)
        {
            if (m_dtCalculate == null)
            {
                DataTable l_table = new DataTable();

                DataColumn l_expression = new DataColumn("expression", typeof(string));
                l_table.Columns.Add(l_expression);
                m_dtCalculate = l_table;        //建好列后再共享,各次运算用它的副本
            }

            DataTable l_dataTable = m_dtCalculate.Clone();

            // Parentheses are removed only for splitting; the expression actually evaluated below
            // keeps them.
            string l_expression1 = _expression.Replace("(", "").Replace(")", "");
            // The pieces are expected to alternate property name and value. For
            // (Age>18)&&(Name=="Tom") the pieces are Age, 18, Name and "Tom".
            string[] l_strs = l_expression1.Split(m_operators, StringSplitOptions.RemoveEmptyEntries);
            string[] l_fields = new string[l_strs.Length / 2];
            // Only even-indexed pieces are kept as property names, so the example yields Age and
            // Name. The expression is therefore assumed to consist of name-operator-value pairs.
            for (int i = 0; i < l_strs.Length; i++)
            {
                if (i % 2 == 0)
                {
                    int j = i / 2;
                    l_fields[j] = l_strs[i];
                }
            }
            
            // C-style operators become DataTable syntax and double quotes become single quotes, so
            // the example turns into (Age>18) AND (Name='Tom'). The quote conversion has to come
            // first because the regex below recognises literals only in single quotes.
            string l_dbexpression = _expression.Replace("||", " OR ").Replace("&&", " AND ").Replace("==", "=").Replace("\"", "'").Replace("!=", "<>");
            foreach (string l_field in l_fields)
            {
                // Spaces are stripped so that Age > 18 still yields the name Age.
                string l_propertyName = l_field.Replace(" ", "");
                // The current value is read through Entity.GetComplexProperty<string> using the
                // name as written in the expression.
                string l_replaceValue = Entity.GetComplexProperty<string>(_data, l_propertyName);
                // Single quotes inside the value are doubled so it stays one literal. A null value
                // ends up as the empty literal ''.
                if (l_replaceValue != null) l_replaceValue = l_replaceValue.Replace("'", "''");
                // Each match is either a quoted literal, which is left as is, or the whole
                // property name with no word character or dot on either side, which is replaced by
                // the quoted value. With Age 30 and Name Tom the example becomes ('30'>18) AND
                // ('Tom'='Tom'). Neither a literal 'Age' nor a longer name such as Age2 is
                // altered.
                l_dbexpression = Regex.Replace(l_dbexpression, "'[^']*'|(?<![\\w.])" + Regex.Escape(l_propertyName) + "(?![\\w.])", m => m.Value.StartsWith("'") ? m.Value : "'" + l_replaceValue + "'");//只替换完整的属性名,不替换字符串常量
            }

            //根据表达式的位置
            l_dataTable.Columns[0].Expression = l_dbexpression;
            // As in the other overload, adding one row is what evaluates the computed column.
            l_dataTable.Rows.Add(l_dataTable.NewRow());
            // Only the exact text "True" counts as true, so a non-boolean result such as a number
            // gives false.
            return (l_dataTable.Rows[0][0].ToString() == "True" ? true : false);
        }
        #endregion

        #region 获取整数2分的结果值
        /// <summary>
        /// 获取整数2分的结果值
        /// </summary>
        /// <param name="_value">整数变量</param>
        /// <returns>整数</returns>
        public static int GetIntDivisionBy2(int _value)
        {
            int l_int;
            // _value / 2.0 keeps the fraction while _value / 2 truncates, so a positive difference
            // means an odd positive value. For 7 that is 3.5 − 3 = 0.5, giving 4, while 8 gives 4.
            // For a negative odd value the difference is negative, so −7 gives −3.
            if (_value / 2.0 - _value / 2 > 0)
            {
                l_int = Convert.ToInt32(_value / 2) + 1;
            }
            else
            {
                l_int = Convert.ToInt32(_value / 2);
            }
            return l_int;
        }
        #endregion

        #region 获取GUID
        /// <summary>
        /// 获取GUID
        /// </summary>
        /// <returns></returns>
        public static string GetGUID()
        {
            //由于首部的约定需要,因此GUID后+F首部
            return "F" + Guid.NewGuid().ToString().Replace("-", "");
        }
        #endregion

        #region 将字符串转换成指定长度的代码
        /// <summary>
        /// 将字符串转换成指定长度的代码
        /// </summary>
        /// <param name="_value">指定的字符串</param>
        /// <param name="_length">长度</param>
        /// <returns>自0开始长度不足部分字符串</returns>
        public static string ConvertToCode(string _value, int _length)
        {
            string l_return = _value;
            // One "0" is prepended per missing character, so ("42", 5) gives "00042". A value
            // already at or beyond the length is returned unchanged and never cut.
            int l_add = _length - l_return.Length;
            for (int i = 0; i < l_add; i++)
            {
                l_return = "0" + l_return;
            }
            return l_return;
        }

        /// <summary>
        /// 将字符串转换成指定长度的代码
        /// </summary>
        /// <param name="_value">指定的字符串</param>
        /// <param name="_length">长度</param>
        /// <returns>自0开始长度不足部分字符串</returns>
        public static string ConvertToCode(decimal _value, int _length)
        {
            // The decimal is formatted with ToString in the current culture before padding, so
            // (12.5m, 6) gives "0012.5" where the decimal separator is a dot.
            return Tool.ConvertToCode(_value.ToString(), _length);
        }
        #endregion

        #region 从字符串中提取数字
        /// <summary>
        /// 从字符串中提取数字
        /// </summary>
        /// <param name="_str">来源字符串</param>
        /// <returns>提取到的数字</returns>
        public static string GetNumber(string _str)
        {
            return NumericTool.GetNumber(_str, false);
        }
        #endregion

        #region 从字符串中移除数字
        /// <summary>
        /// 从字符串中移除数字
        /// </summary>
        /// <param name="_str">来源字符串</param>
        /// <returns>移除数字后的字符串</returns>
        public static string RemoveNumber(string _str)
        {
            return NumericTool.RemoveNumber(_str);
        }
        #endregion

        #region 两个字符串比较
        /// <summary>
        /// 两个字符串比较
        /// </summary>
        /// <param name="_s1">来源字符串1</param>
        /// <param name="_s2">来源字符串2</param>
        /// <returns>比较是否相等</returns>
        public static bool CompareString(string _s1, string _s2)
        {
            // Null and empty are treated as the same value, so (null, "") is true. Otherwise the
            // comparison is ordinal and case-sensitive.
            if (string.IsNullOrEmpty(_s1) && string.IsNullOrEmpty(_s2)) return true;
            else if (string.IsNullOrEmpty(_s1) && !string.IsNullOrEmpty(_s2)) return false;
            else if (!string.IsNullOrEmpty(_s1) && string.IsNullOrEmpty(_s2)) return false;
            else return _s1.Equals(_s2);
        }
        #endregion

        #region 将字符串转换成SQL中In格式
        /// <summary>
        /// 将字符串转换成SQL中In格式
        /// </summary>
        /// <param name="_str">来源字符串</param>
        /// <returns>转换成SQL中In格式</returns>
        public static string ConvertStringToInFormat(string _str)
        {
            // Every space is removed, including spaces inside values, so "a b" becomes "ab".
            string l_str = _str.Replace(" ", "");

            string[] l_strs = l_str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder l_stringBuilder = new StringBuilder();
            foreach (string l_s in l_strs)
            {
                // Each item is single-quoted with embedded quotes doubled and gets a leading
                // comma. For "x, y,,O'Neil" this builds ,'x','y','O''Neil', and the empty item
                // between the two commas is dropped.
                l_stringBuilder.Append(",'" + l_s.Replace("'", "''") + "'");
            }

            string l_inValues = l_stringBuilder.ToString();
            // The leading comma is cut off. Input with no items gives an empty string.
            if (!string.IsNullOrEmpty(l_inValues)) return l_inValues.Substring(1);
            return "";
        }
        #endregion

        #region 判断字符串集合内是否存在某字符
        /// <summary>
        /// 判断字符串集合内是否存在某字符
        /// </summary>
        /// <param name="_arrayList">字符串集合</param>
        /// <param name="_serachObject">待判断的字符串</param>
        /// <returns>有(True)/没有(False)</returns>
        public static bool ArrayListExistValue(System.Collections.ArrayList _arrayList, object _serachObject)
        {
            for (int i = 0; i < _arrayList.Count; i++)
            {
                // Items are compared by their ToString text, so the integer 5 matches the string
                // "5". The loop stops at the first match.
                if (_arrayList[i].ToString() == _serachObject.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断字符串数组内是否存在某字符
        /// </summary>
        /// <param name="_strs">字符串数组</param>
        /// <param name="_serachValue">待判断的字符串</param>
        /// <param name="_ignoreCase">是否忽略大小写</param>
        /// <returns>有(True)/没有(False)</returns>
        public static bool ArrayExistValue(string[] _strs, string _serachValue, bool _ignoreCase)
        {
            if (_strs == null) return false;

            for (int i = 0; i < _strs.Length; i++)
            {
                if (_ignoreCase)
                {
                    // Both sides are trimmed before comparing, and the ignore-case path lowercases
                    // with the current culture.
                    if (_strs[i].Trim().ToLower() == _serachValue.Trim().ToLower())
                    {
                        return true;
                    }
                }
                else
                {
                    if (_strs[i].Trim() == _serachValue.Trim())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Json格式转换
        /// <summary>
        /// Json格式转成哈希表
        /// </summary>
        /// <param name="_json">来源Json串</param>
        /// <returns>转换后的哈希表</returns>
        public static Dictionary<string, string> ConvertJsonStringToDictionary(string _json)
        {
            // Only a flat object is handled. Null or empty input returns null rather than an empty
            // dictionary.
            if (string.IsNullOrEmpty(_json)) return null;

            // When the first character is an opening brace, the last character is assumed to be
            // the closing one, and both are dropped.
            if (_json.Substring(0, 1) == "{") _json = _json.Substring(1, _json.Length - 2);

            Dictionary<string, string> l_dictionary = new Dictionary<string, string>();
            // The lookahead requires an even number of double quotes from the comma to the end, so
            // commas inside quoted strings are kept. For example, "a":"x,y","b":2 splits into two
            // pairs.
            string[] l_strs = Regex.Split(_json, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");//只按引号外的逗号分隔

            foreach (string l_str in l_strs)
            {
                if (l_str.Trim() == "") continue;
                // Splitting at the first colon only keeps colons inside values, such as a time,
                // intact.
                string[] l_params = l_str.Split(new char[] { ':' }, 2);
                // Quotes are stripped from the key, but the value is stored as raw text. The
                // example maps a to "x,y" with its quotes and b to 2, and a repeated key makes Add
                // throw.
                l_dictionary.Add(l_params[0].Trim().Replace("\"", ""), l_params[1].Trim());
            }
            return l_dictionary;
        }
        #endregion

        #region 字符串集合和逗号分隔字符串的互换

        #region 集合转换成字符串
        /// <summary>
        /// 集合转换成字符串
        /// </summary>
        /// <param name="_list">字符串结合</param>
        /// <param name="_spString">间隔字符串</param>
        /// <returns>字符串集合</returns>
        public static string GetStringFromList(List<string> _list, string _spString)
        {
            StringBuilder l_sbColumns = new StringBuilder();
            foreach (string l_s in _list)
            {
                // Every item is preceded by the separator, including the first, so ["a","b"] with
                // ", " builds ", a, b".
                l_sbColumns.Append(_spString + l_s);
            }
            string l_str = l_sbColumns.ToString();
            // Removing one separator length from the front leaves "a, b". An empty list yields an
            // empty string.
            if (!string.IsNullOrEmpty(l_str)) l_str = l_str.Substring(_spString.Length);
            return l_str;
        }
        #endregion

        #region 分隔字符串转换成集合
        /// <summary>
        /// 分隔字符串转换成集合
        /// </summary>
        /// <param name="_value">分隔字符串</param>
        /// <param name="_sp">分隔符</param>
        /// <returns>字符串集合</returns>
        public static List<string> ConvertStringToList(object _value, string _sp)
        {
            List<string> l_List = new List<string>();
            if (_value == null || _value.ToString() == "") return l_List;
            string l_value = _value.ToString();

            // Empty pieces are removed, so "a;;b" with ";" yields a and b, and a separator at
            // either end adds nothing.
            string[] l_strs = l_value.Split(new string[] { _sp }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string l_str in l_strs)
            {
                l_List.Add(l_str);
            }
            return l_List;
        }
        #endregion

        #region 对象属性转换成字符串集合
        /// <summary>
        /// 对象属性转换成字符串集合
        /// </summary>
        /// <param name="_o">对象</param>
        /// <param name="_propertyName">属性名称</param>
        /// <param name="_sp">分隔符</param>
        /// <returns>字符串集合</returns>
        public static List<string> ConvertPropertyToList(object _o, string _propertyName, string _sp)
        {
            List<string> l_List = new List<string>();
            // A null object, an object whose ToString is empty, or a missing property name all
            // give an empty list.
            if (_o == null || _o.ToString() == "" || string.IsNullOrEmpty(_propertyName)) return l_List;
            // The value is read by Entity.GetProperty and then split on the separator, with empty
            // pieces dropped.
            object l_Value = Entity.GetProperty(_o, _propertyName);
            if (l_Value == null || l_Value.ToString() == "") return l_List;

            string l_value = l_Value.ToString();
            string[] l_strs = l_value.Split(new string[] { _sp }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string l_str in l_strs)
            {
                l_List.Add(l_str);
            }
            return l_List;
        }
        #endregion


        #region 值转换成字符串集合
        /// <summary>
        /// 值转换成字符串集合
        /// </summary>
        /// <param name="_value">待转换成字符串的值</param>
        /// <param name="_sp">分隔符</param>
        /// <returns>字符串集合</returns>
        public static List<string> ConvertValueToList(string _value, string _sp)
        {
            List<string> l_List = new List<string>();
            // _value is already a string, so ToString here returns it unchanged.
            if (_value == null || _value.ToString() == "") return l_List;

            string l_value = _value.ToString();
            string[] l_strs = l_value.Split(new string[] { _sp }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string l_str in l_strs)
            {
                l_List.Add(l_str);
            }
            return l_List;
        }
        #endregion

        #endregion

        #region 将含有双字节字符的字符串转换为单字符的字符串
        /// <summary>
        /// 将含有双字节字符的字符串转换为单字符的字符串
        /// </summary>
        /// <param name="_str">输入的字符串</param>
        /// <returns>输出的单字节字符串</returns>
        public static string ConvertDoublueByteChar(string _str)
        {
            // Null and empty input are returned as given. Otherwise, separators of both widths are
            // first folded into ASCII commas and ASCII spaces are removed, so "a、b / c" becomes
            // "a,b,,c".
            if (string.IsNullOrEmpty(_str)) return _str;

            //将特殊字符都转换为,
            _str = _str.Replace("，", ",").Replace("；", ",").Replace(";", ",").Replace(":", ",").Replace("：", ",").Replace("、", ",").Replace("/", ",").Replace("\\", ",").Replace("|", ",").Replace(" ", "");

            // Full-width Latin capitals, small letters and digits in these lines map one to one
            // onto their ASCII forms. Any other full-width character passes through unchanged.
            _str = _str.Replace("Ａ", "A").Replace("Ｂ", "B").Replace("Ｃ", "C").Replace("Ｄ", "D").Replace("Ｅ", "E").Replace("Ｆ", "F").Replace("Ｇ", "G").Replace("Ｈ", "H").Replace("Ｉ", "I").Replace("Ｊ", "J");
            _str = _str.Replace("Ｋ", "K").Replace("Ｌ", "L").Replace("Ｍ", "M").Replace("Ｎ", "N").Replace("Ｏ", "O").Replace("Ｐ", "P").Replace("Ｑ", "Q").Replace("Ｒ", "R").Replace("Ｓ", "S").Replace("Ｔ", "T");
            _str = _str.Replace("Ｕ", "U").Replace("Ｖ", "V").Replace("Ｗ", "W").Replace("Ｘ", "X").Replace("Ｙ", "Y").Replace("Ｚ", "Z");

            _str = _str.Replace("ａ", "a").Replace("ｂ", "b").Replace("ｃ", "c").Replace("ｄ", "d").Replace("ｅ", "e").Replace("ｆ", "f").Replace("ｇ", "g").Replace("ｈ", "h").Replace("ｉ", "i").Replace("ｊ", "j");
            _str = _str.Replace("ｋ", "k").Replace("ｌ", "l").Replace("ｍ", "m").Replace("ｎ", "n").Replace("ｏ", "o").Replace("ｐ", "p").Replace("ｑ", "q").Replace("ｒ", "r").Replace("ｓ", "s").Replace("ｔ", "t");
            _str = _str.Replace("ｕ", "u").Replace("ｖ", "v").Replace("ｗ", "w").Replace("ｘ", "x").Replace("ｙ", "y").Replace("ｚ", "z");

            _str = _str.Replace("０", "0").Replace("１", "1").Replace("２", "2").Replace("３", "3").Replace("４", "4").Replace("５", "5").Replace("６", "6").Replace("７", "7").Replace("８", "8").Replace("９", "9");

            return _str;
        }
        #endregion

        #region 获取表达式中需要的属性
        /// <summary>
        /// 获取表达式中需要的属性
        /// </summary>
        /// <param name="_expression">表达式</param>
        /// <returns>属性列表</returns>
        public static string GetExpressionFields(string _expression)
        {
            StringBuilder l_sb = new StringBuilder();
            // Each pass cuts the text just past the next "{" and records everything up to the
            // following "}", so "{A}+{B.C}" yields "A,B.C". A "{" with no "}" after it makes
            // Substring throw.
            int l_index = _expression.IndexOf("{");
            while (l_index >= 0)
            {
                _expression = _expression.Substring(l_index + 1);
                string l_field = _expression.Substring(0, _expression.IndexOf('}'));
                l_sb.Append("," + l_field);
                l_index = _expression.IndexOf("{");
            }
            string l_str = l_sb.ToString();
            // The leading comma is removed, and text with no braces gives "".
            return string.IsNullOrEmpty(l_str) ? "" : l_str.Substring(1);
        }
        #endregion
    }
}
