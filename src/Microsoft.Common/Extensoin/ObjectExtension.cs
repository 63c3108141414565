using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Microsoft.Common.Extensoin
{
    public static class ObjectExtension
    {
        /// <summary>
        /// 获取 List或者数组的行数 或者DataTable的行数
        /// </summary>
        /// <param name="_o"></param>
        /// <returns></returns>
        public static int GetCount(this object _o)
        {
            // A null input counts as zero rather than throwing.
            if (_o == null) return 0;
            // The runtime type's short name is lower-cased and matched exactly, so a type derived
            // from DataTable or DataView with another name skips those branches.
            string typeName = _o.GetType().Name.ToLower();
            // The IEnumerable test runs first, so lists, dictionaries, arrays and strings are all
            // counted here by walking every item. A string yields its character count.
            if (_o is IEnumerable)
            {
                IEnumerable items = _o as IEnumerable;
                int count = 0;
                foreach (var t in items)
                {
                    count++;
                }
                return count;
            }
            else if (typeName == "datatable")
            {
                return (_o as DataTable).Rows.Count;
            }
            else if (typeName == "dataview")
            {
                return (_o as DataView).Count;
            }
            else if (typeName.IndexOf("dictionary") >= 0 || typeName.IndexOf("list") >= 0)
            {
                // Reached only by types that are not IEnumerable but whose name contains
                // "dictionary" or "list". The value comes from their "Count" member.
                return Entity.GetValue<int>(_o, "Count");
            }
            // Any other object counts as zero.
            return 0;

        }
        /// <summary>
        /// 值拼串ID
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_o"></param>
        /// <param name="_idColName"></param>
        /// <param name="_isIncludeSign"></param>
        /// <returns></returns>
        public static string GetIDS<T>(this object _o, string _idColName, bool _isIncludeSign = false) where T : class, new()
        {
            // The empty string stands for "no IDs" when the input is null.
            if (_o == null) return "";
            // The `as` cast yields null when the object is not a List<T>, and that null is what
            // Entity receives.
            return Entity.GetIDS<T>(_o as List<T>, _idColName, _isIncludeSign);
        }
        /// <summary>
        /// 获取值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_o"></param>
        /// <param name="_idColName"></param>
        /// <param name="_isIncludeSign"></param>
        /// <returns></returns>
        public static string GetValues<T>(this object _o, string _valueColName, bool _isIncludeSign = false) where T : class, new()
        {
            if (_o == null) return "";
            // This reuses Entity.GetIDS with the value column in place of the ID column, so the
            // output has the same shape as GetIDS.
            return Entity.GetIDS<T>(_o as List<T>, _valueColName, _isIncludeSign);
        }
        /// <summary>
        /// 取得过虑后的ID串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_o"></param>
        /// <param name="_idColName"></param>
        /// <param name="_filterColName"></param>
        /// <param name="_filterValue"></param>
        /// <param name="_isIncludeSign"></param>
        /// <returns></returns>
        public static string GetIDS<T>(this object _o, string _idColName, string _filterColName, string _filterValue, bool _isIncludeSign = false) where T : class, new()
        {
            if (_o == null) return "";
            return Entity.GetIDS<T>(_o as List<T>, _idColName, _filterColName, _filterValue, _isIncludeSign);
        }
        /// <summary>
        ///  获取过滤后的子级对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_pValue"></param>
        /// <param name="_pChildValue"></param>
        /// <param name="_filterName"></param>
        /// <param name="_filterValue"></param>
        /// <returns></returns>
        public static T GetChildObject<T>(this object _o, string _filterName, string _filterValue, string _compareSign = "=") where T : class
        {
            if (_o == null) return null;
            return Entity.GetChildObject<T>(_o as List<T>, _filterName, _filterValue, _compareSign);
        }
        /// <summary>
        /// 获取过滤后的子属性的List
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_pValue"></param>
        /// <param name="_pChildValue"></param>
        /// <param name="_filterName"></param>
        /// <param name="_filterValue"></param>
        /// <param name="_compareSign"></param>
        /// <returns></returns>
        public static List<T> GetChildList<T>(this object _o, string _filterName, string _filterValue, string _compareSign = "=")
        {
            // Unlike the other overloads there is no null check here, so a null or non-List<T>
            // input reaches Entity as a null list.
            return Entity.GetChildList<T>(_o as List<T>, _filterName, _filterValue, _compareSign);
        }

        /// <summary>
        /// 值累加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_o"></param>
        /// <param name="_idColName"></param>
        /// <returns></returns>
        public static decimal GetSumValue<T>(this object _o, string _idColName) where T : class, new()
        {
            // A null input sums to zero.
            if (_o == null) return new decimal(0);
            return Entity.GetSumValue<T>(_o as List<T>, _idColName);
        }

        /// <summary>
        /// 值累加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_o"></param>
        /// <param name="_idColName"></param>
        /// <param name="_filterColName"></param>
        /// <param name="_filterValue"></param>
        /// <returns></returns>
        public static decimal GetSumValue<T>(this object _o, string _idColName, string _filterColName, string _filterValue) where T : class, new()
        {
            if (_o == null) return new decimal(0);
            return Entity.GetSumValue<T>(_o as List<T>, _idColName, _filterColName, _filterValue);
        }

        public static void Remove<T>(this object _o, string _filterColName, string _filterValue) where T : class, new()
        {
            if (_o == null) return;
            // The list passed to Entity is the same list object, so Entity's removal changes the
            // caller's list.
            Entity.Remove<T>(_o as List<T>, _filterColName, _filterValue);
        }
        /// <summary>
        /// 取得拼装后的字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_o"></param>
        /// <param name="_textColName"></param>
        /// <param name="_appendSign"></param>
        /// <returns></returns>
        public static string GetValueString(this object _o, string _textColName, bool _isIncludeSign = false)
        {
            // The object is passed uncast, so it is not limited to List<T> as the generic helpers
            // are.
            return Entity.GetValueString(_o, _textColName, null, null, null, null, _isIncludeSign);

        }
        /// <summary>
        /// 获取去重后的字符串
        /// </summary>
        /// <param name="_list"></param>
        /// <param name="_colName"></param>
        /// <param name="_tailColName"></param>
        /// <param name="_isIncludeSign"></param>
        /// <returns></returns>
        public static string GetDistinctValueString(this object _list, string _colName, string _tailColName = null, bool _isIncludeSign = false)
        {
            return Entity.GetDistinctValueString(_list, _colName,_tailColName, _isIncludeSign);
        }
        /// <summary>
        /// 取得拼装后的字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_o"></param>
        /// <param name="_textColName"></param>
        /// <param name="_filterColName"></param>
        /// <param name="_filterValue"></param>
        /// <param name="_appendSign"></param>
        /// <returns></returns>
        public static string GetValueString(this object _o, string _textColName, string _filterColName, string _filterValue,bool _isIncludeSign = false)
        {
            return Entity.GetValueString(_o, _textColName, null, _filterColName, _filterValue, null, _isIncludeSign);
        }


    }
}
