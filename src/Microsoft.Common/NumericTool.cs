/*
 * Checks, extracts and removes decimal digits in strings with regular expressions. Each method is
 * static and stands alone, so no state is shared and calls can come in any order.
 */
#region 导入的函数库
using System.Text.RegularExpressions;
#endregion

namespace Microsoft.Common
{
    /// <summary>
    /// 数字相关的字符串处理
    /// </summary>
    public class NumericTool
    {
        /// <summary>
        /// 判断是否是数字型字符(可带小数部分)
        /// </summary>
        /// <param name="_str">来源字符串</param>
        /// <param name="_isIncludeSign">是否允许前导的正负号</param>
        /// <returns>是数字返回true</returns>
        public static bool IsNumeric(string _str, bool _isIncludeSign)
        {
            // Null or empty input is rejected before the pattern runs. A lone sign fails, and so
            // do a leading or trailing dot, exponents and digit grouping. "-1.5" passes only when
            // _isIncludeSign is true, while ".5" and "1." never pass.
            if (string.IsNullOrEmpty(_str)) return false;
            return Regex.IsMatch(_str, _isIncludeSign ? @"^[+-]?[0-9]+(\.[0-9]+)?$" : @"^[0-9]+(\.[0-9]+)?$");
        }

        /// <summary>
        /// 从字符串中提取数字
        /// </summary>
        /// <param name="_str">来源字符串</param>
        /// <param name="_isIncludeSign">是否保留前导的正负号</param>
        /// <returns>依次提取到的数字</returns>
        public static string GetNumber(string _str, bool _isIncludeSign)
        {
            // The sign is kept only when it is the first character. For "-a1.2b" with the flag
            // set, the result is "-" followed by "12", that is "-12". Dots are dropped too, so the
            // fraction merges into the digits.
            string l_sign = _isIncludeSign && Regex.IsMatch(_str, "^[+-]") ? _str.Substring(0, 1) : "";
            return l_sign + Regex.Replace(_str, "[^0-9]", "");
        }

        /// <summary>
        /// 从字符串中移除数字
        /// </summary>
        /// <param name="_str">来源字符串</param>
        /// <returns>移除数字后的字符串</returns>
        public static string RemoveNumber(string _str)
        {
            return Regex.Replace(_str, "[0-9]", "");
        }
    }
}
