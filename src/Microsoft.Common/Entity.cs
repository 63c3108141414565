/*
 * Reads and writes members of plain objects, DataRow and DataRowView by name through reflection,
 * and builds on that to copy objects, reshape and filter lists, join parent and child lists,
 * compare objects, and produce joined id strings, dictionaries and tree rows. Reads go through
 * GetProperty, which follows dotted paths, checks DataRow columns first and turns any failure into
 * null. Writes go through SetProperty, which follows dotted paths and converts text to the target
 * member's type by that type's name. Bracket paths such as list[field=value].member are recognised
 * by IsIncludeListChildItemFilter, parsed by GetSummaryExpressionInfo and resolved through
 * GetChildList. The only static state is two separator arrays that are never reassigned, so calls
 * do not depend on each other's order, but several list methods change the lists they are given,
 * as noted on each.
 */
using System;
using System.Data;
using Microsoft.AjaxJsonEx;
using Microsoft.Common.Delegates;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Text;
namespace Microsoft.Common
{
    /// <summary>
    /// 对象操作
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Separator for dotted member paths such as a.b.c; the GetProperty overloads split on it.
        /// </summary>
        private static char[] m_pathSeparator = new char[] { '.' };
        /// <summary>
        /// Separator for comma-joined name lists; ConvertListToDictionary uses it to split
        /// composite key names and GetObjectModifyStatus uses it to split field lists.
        /// </summary>
        private static char[] m_listSeparator = new char[] { ',' };

        #region 获取对象的属性值

        /// <summary>
        /// 获取对象的属性值。
        /// </summary>
        /// <param name="_type">属性所属的类型</param>
        /// <param name="_propertyName">属性名称。</param>
        /// <returns>获取到的属性值，如果子处理发生异常返回null值。</returns>
        public static Object GetProperty(Type _type, String _propertyName)
        {
            // value also serves as the InvokeMember target for the first segment. Because it
            // starts as null, that first read succeeds only for a static member; an instance
            // member with a null target throws, and the catch below turns that into null.
            Object value = null;
            try
            {
                // Covers public and non-public, instance and static members, including statics
                // inherited from base types through FlattenHierarchy. GetField together with
                // GetProperty lets InvokeMember read whichever kind of member the name matches.
                BindingFlags fields = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.GetField | BindingFlags.GetProperty;
                // IndexOf must be greater than 0, so a name that starts with '.' is looked up as
                // one plain name rather than split into a path.
                if (_propertyName.IndexOf(".") > 0)
                {
                    String[] names = _propertyName.Split(m_pathSeparator);
                    for (int i = 0; i < names.Length; i++)
                    {
                        // Each segment must exist on the current type as a property or, failing
                        // that, as a field; otherwise the whole path yields null without invoking
                        // anything.
                        PropertyInfo pinfo = _type.GetProperty(names[i], fields);
                        if (pinfo == null)
                        {
                            FieldInfo finfo = _type.GetField(names[i], fields);
                            if (finfo == null) return null;
                        }
                        // Reads the segment from the value returned by the previous segment; on
                        // the first pass that target is still null.
                        value = _type.InvokeMember(names[i], fields, null, value, null);
                        // A null at any step ends the walk, so 'a.b.c' with a null 'b' returns
                        // null instead of throwing.
                        if (value == null)
                        {
                            return null;
                        }
                        // The next segment is looked up on the runtime type of the value just
                        // read, not on the member's declared type, so members that only a subclass
                        // defines are still reachable.
                        _type = value.GetType();
                    }
                }
                else
                {
                    // Single-name form: the same existence check against properties first, then
                    // fields, before any invocation.
                    PropertyInfo pinfo = _type.GetProperty(_propertyName, fields);
                    if (pinfo == null)
                    {
                        FieldInfo finfo = _type.GetField(_propertyName, fields);
                        if (finfo == null) return null;
                    }
                    // The target is null here as well, so with only a Type given, a single name
                    // resolves only to a static member.
                    value = _type.InvokeMember(_propertyName, fields, null, value, null);
                    if (value == null) return null;
                }
            }
            catch (Exception) { value = null; }//当出现异常则直接返回null

            // Null when the name is missing, when any step is null or when anything throws;
            // otherwise the member value as reflection returns it.
            return value;
        }

        /// <summary>
        /// 获取对象的属性值。
        /// </summary>
        /// <param name="_object">需要获取属性值的对象。</param>
        /// <param name="_propertyName">属性名称。</param>
        /// <returns>获取到的属性值，如果子处理发生异常返回null值。</returns>
        public static Object GetProperty(Object _object, String _propertyName)
        {
            // A null object or an empty name returns null before any reflection runs.
            if (_object == null || string.IsNullOrEmpty(_propertyName)) return null;
            // A DataRowView is unwrapped to its DataRow so that the column lookup below serves
            // both.
            if (_object is DataRowView) _object = ((DataRowView)_object).Row;
            Type _type = _object.GetType();
            // Matches on the simple type name, so only a type named exactly DataRow takes this
            // branch. When the column is absent the code falls through to reflection on the row
            // object itself, so a name such as RowState can still be read from the row.
            if (_type.Name == "DataRow")
            {
                DataRow row = _object as DataRow;
                // Column values come back as stored, including DBNull.Value for empty cells.
                // DBNull is not null, so it passes the null checks that callers make and reaches
                // their conversions.
                if (row.Table.Columns.Contains(_propertyName)) return row[_propertyName];
            }
            Object value = null;
            try
            {
                // Same broad flag set as the Type overload, so non-public and static members are
                // readable too.
                BindingFlags fields = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.GetField | BindingFlags.GetProperty;
                if (_propertyName.IndexOf(".") > 0)
                {
                    String[] names = _propertyName.Split(m_pathSeparator);
                    // Unlike the Type overload, the walk starts from the given instance, so
                    // instance members resolve normally. Example: 'Dept.Name' on an object whose
                    // Dept is null returns null after the first segment.
                    value = _object;
                    for (int i = 0; i < names.Length; i++)
                    {
                        // A segment missing from both properties and fields of the current type
                        // ends the walk with null.
                        PropertyInfo pinfo = _type.GetProperty(names[i], fields);
                        if (pinfo == null)
                        {
                            FieldInfo finfo = _type.GetField(names[i], fields);
                            if (finfo == null) return null;
                        }
                        // Each segment reads from the previous value; a null result stops the
                        // walk, and otherwise the next lookup uses that value's runtime type.
                        value = _type.InvokeMember(names[i], fields, null, value, null);
                        if (value == null) return null;
                        _type = value.GetType();
                    }
                }
                else
                {
                    // Single name: the member must exist as a property or, failing that, a field
                    // on the object's type.
                    PropertyInfo pinfo = _type.GetProperty(_propertyName, fields);
                    if (pinfo == null)
                    {
                        FieldInfo finfo = _type.GetField(_propertyName, fields);
                        if (finfo == null) return null;
                    }
                    // The single-name read targets _object directly.
                    value = _type.InvokeMember(_propertyName, fields, null, _object, null);
                    if (value == null) return null;
                }
            }

            catch (Exception) { value = null; }//当出现异常则直接返回null

            // Null for a missing member, a null value or any exception; callers cannot tell these
            // cases apart.
            return value;
        }



        /// <summary>
        /// 获取复合对象的属性值，通过列表项过滤所需获取的项。属性名称字符串格式：depts[id=3].deptExts
        /// </summary>
        /// <param name="_object">需要获取属性值的对象。</param>
        /// <param name="_propertyName">属性名称。</param>
        /// <returns>获取到的属性值，如果子处理发生异常返回null值。</returns>
        public static Object GetComplexProperty(Object _object, String _propertyName)
        {
            Object value = null;
            // Bracketed form 'depts[id=3].deptExts': the part before '[' ('depts') is read with
            // GetProperty, and the remainder '[id=3].deptExts' is resolved against that list by
            // GetChildListItemPropertyValue, which picks the single item whose id text is '3' and
            // reads deptExts from it.
            if (IsIncludeListChildItemFilter(_propertyName))
            {
                string listName = _propertyName.Substring(0, _propertyName.IndexOf("["));
                object listData = GetProperty(_object, listName);
                string subName = _propertyName.Substring(_propertyName.IndexOf("["));
                value = GetChildListItemPropertyValue(listData, subName);
            }
            else
            {
                // Any name lacking one of '[', ']', '.' or '=' after its first character goes
                // through the plain dotted-path reader.
                value = GetProperty(_object, _propertyName);
            }
            return value;
        }
        /// <summary>
        /// 获取对象的属性值。
        /// </summary>
        /// <typeparam name="T">需要获取值得类型。</typeparam>
        /// <param name="_object">需要获取属性值的对象。</param>
        /// <param name="_propertyName">属性名称。</param>
        public static T GetProperty<T>(Object _object, String _propertyName, T _emptyValue = null) where T : class
        {
            // _emptyValue is returned only when the raw value is null; a DBNull read from a
            // DataRow is not null and goes on to ConvertValue.
            Object value = GetProperty(_object, _propertyName);
            if (value == null) return _emptyValue;
            // For T = string, ConvertValue gives the value's text; for any other reference type
            // the raw value is returned, and 'as T' yields null when it is not a T.
            return ConvertValue<T>(value) as T;
        }

        /// <summary>
        /// 获取对象的属性值。
        /// </summary>
        /// <typeparam name="T">需要获取值得类型。</typeparam>
        /// <param name="_object">需要获取属性值的对象。</param>
        /// <param name="_propertyName">属性名称。</param>
        public static T GetValue<T>(Object _object, String _propertyName)
        {
            // Missing members come back as null, which ConvertValue maps to 0, '\0' or "" for the
            // types it handles.
            Object value = GetProperty(_object, _propertyName);
            // For a value type T that ConvertValue does not handle (for example Guid or a
            // Nullable`1), a null result makes this unboxing cast throw NullReferenceException,
            // and a value of another type throws InvalidCastException.
            return (T)ConvertValue<T>(value);
        }

        /// <summary>
        /// 获取复合对象的属性值，通过列表项过滤所需获取的项。属性名称字符串格式：depts[id=3].deptExts
        /// </summary>
        /// <typeparam name="T">属性值的类型。</typeparam>
        /// <param name="_object">需要获取属性值的对象。</param>
        /// <param name="_propertyName">属性名称。</param>
        public static T GetComplexProperty<T>(Object _object, String _propertyName) where T : class
        {
            // Same bracket-aware read as GetComplexProperty, then the same conversion as
            // GetProperty<T>, but a null result stays null because there is no fallback value
            // here.
            Object value = GetComplexProperty(_object, _propertyName);
            return ConvertValue<T>(value) as T;
        }

        /// <summary>
        /// 获取复合对象的属性值，通过列表项过滤所需获取的项。属性名称字符串格式：depts[id=3].deptExts
        /// </summary>
        /// <typeparam name="T">属性值的类型。</typeparam>
        /// <param name="_object">需要获取属性值的对象。</param>
        /// <param name="_propertyName">属性名称。</param>
        public static T GetComplexValue<T>(Object _object, String _propertyName)
        {
            // Bracket-aware read converted to T; the unboxing rules described for GetValue<T>
            // apply.
            Object value = GetComplexProperty(_object, _propertyName);
            return (T)ConvertValue<T>(value);
        }
        /// <summary>
        /// Chooses a conversion by the simple name of T: Int32, Int64, Decimal and Double are
        /// parsed from the value's ToString text, Char takes its first character and String takes
        /// the text itself; every other T gets the input unchanged. Nullable types are named
        /// Nullable`1 and fall to that last branch. Parsing uses the current culture and throws on
        /// text such as '12.5' for Int32, and no caller in the class catches that.
        /// </summary>
        private static object ConvertValue<T>(object _o)
        {
            Type ptype = typeof(T);
            object rtn = null;
            switch (ptype.Name)
            {
                case "Int32":
                    // Null or empty text gives zero. The literal 0 takes the type of the other
                    // branch, so each numeric case boxes its own type (Int32 here, Int64, Decimal
                    // and Double below), which the (T) unboxing in GetValue needs.
                    rtn = (_o == null || _o.ToString() == "") ? 0 : Int32.Parse(_o.ToString());
                    break;
                case "Int64":
                    // Example: _o = "12" with T = Int64 gives a boxed 12L, and _o = "" gives a
                    // boxed 0L.
                    rtn = (_o == null || _o.ToString() == "") ? 0 : Int64.Parse(_o.ToString());
                    break;
                case "Decimal":
                    rtn = (_o == null || _o.ToString() == "") ? 0 : Decimal.Parse(_o.ToString());
                    break;
                case "Double":
                    rtn = (_o == null || _o.ToString() == "") ? 0 : Double.Parse(_o.ToString());
                    break;
                case "Char":
                    // Char takes only the first character: "abc" gives 'a'; empty text gives '\0'.
                    rtn = (_o == null || _o.ToString() == "") ? default(char) : _o.ToString()[0];
                    break;
                case "String":
                    // String maps both null and empty to "", so GetValue<String> never returns
                    // null.
                    rtn = (_o == null || _o.ToString() == "") ? "" : _o.ToString();
                    break;
                default:

                    // Other types pass through, so GetValue<object> returns the raw member value,
                    // DBNull included.
                    rtn = _o;
                    break;
            }
            return rtn;
        }



        #endregion

        #region 赋值操作

        /// <summary>
        /// 设置指定对象属性值。
        /// </summary>
        /// <param name="_object">需要设置属性值的对象。</param>
        /// <param name="_propertyName">属性名称。</param>
        /// <param name="_value">需要设置的值。</param>
        public static void SetProperty(Object _object, String _propertyName, Object _value)
        {
            // Defaults to writing zero into numeric members when the value is null or empty.
            SetProperty(_object, _propertyName, _value, true);
        }

        /// <summary>
        /// 设置指定对象属性值。
        /// </summary>
        /// <param name="_object">需要设置属性值的对象。</param>
        /// <param name="_propertyName">属性名称。</param>
        /// <param name="_value">需要设置的值。</param>
        public static void SetProperty(Object _object, String _propertyName, Object _value, bool _numericEmptyAsZero)
        {
            // A null target is ignored silently.
            if (_object == null) return;
            Type _type = _object.GetType();
            // DataRow branch: the value is assigned as given, only when the column exists, with no
            // dotted paths and no conversion by this code. A DataRowView is not unwrapped here,
            // unlike in GetProperty, so it takes the reflection branch below.
            if (_type.Name == "DataRow")
            {
                DataRow row = _object as DataRow;
                if (row.Table.Columns.Contains(_propertyName))
                {
                    row[_propertyName] = _value;
                }
            }
            else
            {
                string srcPropName = _propertyName;
                String[] names = _propertyName.Split(new char[] { '.' });
                // Narrower than the read flags: there is no Static or FlattenHierarchy, so static
                // members are not found here.
                BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.GetProperty;
                // For 'a.b.c' the loop reads a, then b, leaving _object as the b instance and
                // _propertyName as 'c'; only that last segment is written. A null intermediate
                // value makes GetType throw, so every parent on the path must already exist;
                // GetPropertyParent and GetPropertyObject create missing parents.
                for (int i = 0; i < names.Length - 1; i++)//用于支持父级属性赋值
                {
                    _object = _type.InvokeMember(names[i], fields, null, _object, new object[] { });
                    _type = _object.GetType();
                    _propertyName = names[i + 1];
                }

                // Fields are tried first; a property is used only when there is no field of that
                // name.
                FieldInfo finfo = _type.GetField(_propertyName, fields);
                if (finfo != null)
                {
                    finfo = _object.GetType().GetField(_propertyName, fields);
                    string typeName = finfo.FieldType.Name;
                    // The conversion is chosen by the lower-cased simple type name of the field,
                    // so nullable fields (named Nullable`1) go to the generic branch at the end.
                    if (typeName.ToLower() == "string")
                    {
                        // String fields receive "" for a null value, whereas the property branch
                        // below stores null.
                        finfo.SetValue(_object, _value == null ? "" : _value.ToString());
                    }
                    else if (typeName.ToLower() == "int32")
                    {
                        // Null or empty input leaves the field unchanged unless
                        // _numericEmptyAsZero is set.
                        if (_value != null && _value.ToString() != "")
                        {
                            // Integer text is cut at the first '.', with no rounding: '12.9'
                            // stores 12 and '-3.5' stores -3.
                            string val = _value.ToString().Split(new char[] { '.' })[0];
                            finfo.SetValue(_object, Int32.Parse(val));
                        }
                        else if (_numericEmptyAsZero)
                        {
                            finfo.SetValue(_object, Int32.Parse("0"));
                        }
                    }
                    else if (typeName.ToLower() == "int64")
                    {
                        if (_value != null && _value.ToString() != "")
                        {
                            // Same truncation for Int64 fields: '42.7' stores 42.
                            string val = _value.ToString().Split(new char[] { '.' })[0];
                            finfo.SetValue(_object, Int64.Parse(val));
                        }
                        else if (_numericEmptyAsZero)
                        {
                            finfo.SetValue(_object, Int32.Parse("0"));
                        }
                    }
                    else if (typeName.ToLower() == "decimal")
                    {
                        if (_value != null && _value.ToString() != "")
                        {
                            // Decimal and double text is parsed whole with the current culture;
                            // text that does not parse throws.
                            finfo.SetValue(_object, Decimal.Parse(_value.ToString()));
                        }
                        else if (_numericEmptyAsZero)
                        {
                            finfo.SetValue(_object, Decimal.Parse("0"));
                        }
                    }
                    else if (typeName.ToLower() == "double")
                    {
                        if (_value != null && _value.ToString() != "")
                        {
                            finfo.SetValue(_object, Double.Parse(_value.ToString()));
                        }
                        else if (_numericEmptyAsZero)
                        {
                            finfo.SetValue(_object, Double.Parse("0"));
                        }
                    }
                    else if (typeName.ToLower() == "boolean")
                    {
                        // Booleans use a direct unboxing cast, so the value must already be a
                        // bool; text such as "true" throws InvalidCastException, and null or empty
                        // leaves the field unchanged.
                        if (_value != null && _value.ToString() != "") finfo.SetValue(_object, (bool)_value);
                    }
                    else
                    {
                        // Any other field type receives the value as given; a type mismatch is
                        // swallowed and the field keeps its old value.
                        try
                        {
                            finfo.SetValue(_object, _value);
                        }
                        catch { }

                    }
                }
                else
                {
                    // Property path: a missing or read-only property ends the call silently.
                    PropertyInfo pinfo = _object.GetType().GetProperty(_propertyName, fields);
                    if (pinfo == null || !pinfo.CanWrite) return;
                    if (pinfo.PropertyType.Name.ToLower() == "string")
                    {
                        // String properties keep null as null; anything else is stored as its
                        // ToString text.
                        pinfo.SetValue(_object, _value == null ? null : _value.ToString(), null);
                    }
                    else if (pinfo.PropertyType.Name.ToLower() == "int32")
                    {
                        // Null or empty input writes zero only when _numericEmptyAsZero is set;
                        // otherwise the property is left alone.
                        if (_value != null && _value.ToString() != "")
                        {
                            // Text is cut at the first '.', so a value of 7.9 stores 7.
                            string val = _value.ToString().Split(new char[] { '.' })[0];
                            pinfo.SetValue(_object, Int32.Parse(val), null);
                        }
                        else if (_numericEmptyAsZero)
                        {
                            pinfo.SetValue(_object, Int32.Parse("0"), null);
                        }
                    }
                    else if (pinfo.PropertyType.Name.ToLower() == "int64")
                    {
                        if (_value != null && _value.ToString() != "")
                        {
                            string val = _value.ToString().Split(new char[] { '.' })[0];
                            pinfo.SetValue(_object, Int64.Parse(val), null);
                        }
                        else if (_numericEmptyAsZero)
                        {
                            pinfo.SetValue(_object, Int32.Parse("0"), null);
                        }
                    }
                    else if (pinfo.PropertyType.Name.ToLower() == "decimal")
                    {
                        if (_value != null && _value.ToString() != "")
                        {
                            // Decimal properties parse the full text with the current culture.
                            pinfo.SetValue(_object, Decimal.Parse(_value.ToString()), null);
                        }
                        else if (_numericEmptyAsZero)
                        {
                            pinfo.SetValue(_object, Decimal.Parse("0"), null);
                        }
                    }
                    else if (pinfo.PropertyType.Name.ToLower() == "double")
                    {
                        if (_value != null && _value.ToString() != "")
                        {
                            pinfo.SetValue(_object, Double.Parse(_value.ToString()), null);
                        }
                        else if (_numericEmptyAsZero)
                        {
                            pinfo.SetValue(_object, Int32.Parse("0"), null);
                        }
                    }
                    else if (pinfo.PropertyType.Name.ToLower() == "boolean")
                    {
                        // Bool properties need an actual bool value, as in the field branch.
                        if (_value != null && _value.ToString() != "") pinfo.SetValue(_object, (bool)_value, null);
                    }
                    else
                    {
                        // Other property types, including nullable ones, take the value as given;
                        // failures are swallowed.
                        try
                        {
                            pinfo.SetValue(_object, _value, null);
                        }
                        catch { }

                    }
                }
            }
        }

        /// <summary>
        /// 设置指定复合对象属性值，通过列表项过滤所需获取的项。属性名称字符串格式：depts[id=3].deptExts
        /// </summary>
        /// <param name="_object">需要设置属性值的对象。</param>
        /// <param name="_propertyName">属性名称。</param>
        /// <param name="_value">需要设置的值。</param>
        public static void SetComplexProperty(Object _object, String _propertyName, Object _value)
        {
            // Bracketed names write into the one list item that the filter selects; every other
            // name goes to SetProperty with empty numerics written as zero. Example:
            // 'items[code=A].qty' reads 'items', finds the single item whose code text is 'A' and
            // sets its qty.
            if (IsIncludeListChildItemFilter(_propertyName))
            {
                string listName = _propertyName.Substring(0, _propertyName.IndexOf("["));
                object listData = GetProperty(_object, listName);
                string subName = _propertyName.Substring(_propertyName.IndexOf("["));
                SetChildListItemPropertyValue(listData, subName, _value);
            }
            else
            {
                SetProperty(_object, _propertyName, _value, true);
            }
        }

        /// <summary>
        /// 根据列表列中的值为指定列设置新值。
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="_list">列表数据源。</param>
        /// <param name="_valuePropertyName">赋值的列名称。</param>
        /// <param name="_value">赋值</param>
        /// <param name="_searchPropertyName">进行查询的列名称。</param>
        /// <param name="_searchValues">查询的值，多个值之前用“，”分隔。</param>
        public static void SetListItemValue<T>(List<T> _list, String _valuePropertyName, String _value, String _searchPropertyName, String _searchValues)
        {
            // Nothing happens for a null list or empty search text.
            if (string.IsNullOrEmpty(_searchValues) || _list == null) return;
            // Splits on plain ',' with no trimming, so the search text '1, 2' yields the parts '1'
            // and ' 2'; each item's value is checked against these parts by Tool.ArrayExistValue.
            string[] values = _searchValues.Split(',');

            foreach (T d in _list)
            {
                // GetValue<String> turns a missing or null member into "".
                String exVal = GetValue<String>(d, _searchPropertyName);
                if (Tool.ArrayExistValue(values, exVal, false))
                {
                    // Writes through the three-argument SetProperty, so an empty _value zeroes
                    // numeric members.
                    Entity.SetProperty(d, _valuePropertyName, _value);
                }
            }
        }

        /// <summary>
        /// 获取对象属性的父对象，属性名称格式：schoolClassExt.teahser.teacherid
        /// </summary>
        /// <param name="_obj">根据源的类型创建的父对象实例</param>
        /// <param name="_isCreateWhenNull">当父对象属性为空时是否需要创建。</param>
        public static object GetPropertyParent(object _obj, string _propertyName, bool _isCreateWhenNull = true)
        {
            string src = _propertyName;
            // Walks every segment except the last and returns the object that owns the final
            // member. Example: 'ext.teacher.teacherid' returns the teacher reached through ext. A
            // segment such as 'items[id=3]' first goes to the list 'items' and then into its item
            // whose id text is '3'.
            string[] parts = src.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string part = parts[i];
                Type type = _obj.GetType();
                PropertyInfo pinfo = null;
                // The '[' must follow a name (index above 0); only the name in front of it is
                // looked up, as a public property, with no custom binding flags.
                if (part.IndexOf("[") > 0)
                {
                    string name = part.Substring(0, part.IndexOf("["));
                    pinfo = type.GetProperty(name);
                }
                else
                {
                    pinfo = type.GetProperty(part);
                }
                // An unknown segment returns null at once, even when creation is allowed.
                if (pinfo == null) return null;
                object val = GetProperty(_obj, pinfo.Name);
                if (val == null)
                {
                    if (_isCreateWhenNull)
                    {
                        // A missing value is replaced with the result of Assemble.CreateInstance
                        // for the property's declared type.
                        val = Assemble.CreateInstance(pinfo.PropertyType);
                    }
                    else { return null; }
                }
                // The value is written back on every step, even when it was already present.
                SetProperty(_obj, pinfo.Name, val);
                if (part.IndexOf("[") > 0) // 包括数据源过滤子值
                {
                    // Parses 'items[id=3]' into FieldName 'id' and FieldValue '3', with single
                    // quotes removed.
                    SummaryExpressionInfo info = GetSummaryExpressionInfo(part);
                    List<object> data = ConvertObjectToList<object>(val);
                    // The first item whose filter member text equals the value is used.
                    object sub = GetChildObject<object>(data, info.FieldName, info.FieldValue);
                    if (sub == null)
                    {
                        if (_isCreateWhenNull)
                        {
                            // A missing item is created from the list type's first generic
                            // argument, seeded with the filter field and value, and appended, so a
                            // later walk over the same path finds it. This needs val to be a
                            // generic type that implements IList.
                            Type subType = val.GetType().GetGenericArguments()[0];
                            sub = Assemble.CreateInstance(subType);
                            SetProperty(sub, info.FieldName, info.FieldValue);
                            ((IList)val).Add(sub);
                        }
                        else { return null; }
                    }
                    val = sub;
                }
                _obj = val;
            }
            // With a single-segment name the loop does not run and _obj itself is returned.
            return _obj;
        }

        /// <summary>
        /// 获取对象属性的父对象，属性名称格式：schoolClassExt.teahser.teacherid
        /// </summary>
        public static object GetPropertyObject(object _obj, string _propertyName)
        {
            string src = _propertyName;
            // Unlike GetPropertyParent, walks every segment and returns the object at the end of
            // the path. Each segment must be a public property name, so bracket filters are not
            // understood.
            string[] parts = src.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                Type type = _obj.GetType();
                PropertyInfo pinfo = type.GetProperty(part);
                if (pinfo == null) return null;
                object val = GetProperty(_obj, part);
                // Missing values are always created, and each value is written back before the
                // walk moves on.
                if (val == null) val = Assemble.CreateInstance(pinfo.PropertyType);
                SetProperty(_obj, part, val);
                _obj = val;
            }
            return _obj;
        }
        #endregion

        #region 创建对象

        /// <summary>
        /// 根据指定的数据类型和数据源创建一个新的对象，根据数据源中列名与对象属性名称匹配，如果匹配则为对象属性赋值。
        /// </summary>
        /// <typeparam name="S">源的类型</typeparam>
        /// <typeparam name="T">新对象的类型</typeparam>
        /// <param name="_src">源数据,类型为DataRow|DataRowView|object。</param>
        /// <returns>一个新类型的对象，如果源数据为空返回null。</returns>
        public static T CreateObject<S, T>(S _src) where S : class, new() where T : class, new()
        {
            // Returns null for a null source; otherwise fills a new T from _src. The type
            // arguments are given in the order RefreshObject expects: target type first, source
            // type second.
            if (_src == null) return null;
            return RefreshObject<T, S>(new T(), _src);
        }

        /// <summary>
        /// 根据另外对象的数据刷新对象数据，刷新的已有属性的值。
        /// </summary>
        /// <typeparam name="S">源的类型</typeparam>
        /// <typeparam name="N">新对象的类型</typeparam>
        /// <param name="_srcData">源对象</param>
        /// <param name="_newData">新对象</param>
        public static S RefreshObject<S, N>(S _srcData, N _newData) where S : class, new()
        where N : class, new()
        {
            // For each public property of the target, copies the same-named value from the source,
            // which may be a plain object, a DataRow or a DataRowView.
            if (_newData == null || _srcData == null) return null;
            Type srcType = _srcData.GetType();
            // Only public properties of the target are enumerated, so target fields are never
            // filled here.
            PropertyInfo[] ps = srcType.GetProperties();
            // The cast goes through object because N is a type parameter; row stays null for
            // ordinary objects.
            DataRow row = _newData is DataRowView ? ((DataRowView)(object)_newData).Row : _newData as DataRow;
            foreach (PropertyInfo p in ps)
            {
                object val = GetProperty(_newData, p.Name);
                // A null value is copied only when the source really has that member: a column for
                // rows, or a public member of that name for objects. So a missing source member
                // keeps the target's value, while a present but null one overwrites it. A DBNull
                // cell is not null and reaches SetProperty, where its empty text gives string
                // members "" and numeric members 0.
                if (val == null && (row != null ? !row.Table.Columns.Contains(p.Name) : _newData.GetType().GetMember(p.Name).Length == 0)) continue;//源数据中没有的属性保留原值
                // Uses SetProperty's defaults, so empty source values also zero numeric target
                // members.
                SetProperty(_srcData, p.Name, val);
            }
            return _srcData as S;
        }




        /// <summary>
        /// 根据指定的数据类型和列表数据创建一个新列表，根据数据源中列名与对象属性名称匹配，如果匹配则为对象属性赋值。
        /// </summary>
        /// <typeparam name="T">新对象的类型</typeparam>
        /// <param name="_osrcList">源对象列表数据，类型为IEnumerable。生成的行数据对象可以是：DataRow、DataRowView或其它类型的对象。</param>
        /// <param name="_newType">行对象的类型。</param>
        /// <param name="_mapping">对于一些特殊的返回结果表明，列名与对象属性不一致，可以使用此参数讲列表明属性名称进行映射表达。格式：返回字段 as 数据类型属性名称，多个映射之间用逗号分隔。</param>
        /// <returns>新类型的数据列表。</returns>
        public static List<T> CreateList<T>(object _osrcList, Type _newType, string _mapping = "", bool _isOnlyMapping = false) where T : class, new()
        {
            // The source may be any IEnumerable; each element is copied into a new instance of
            // _newType, which must be assignable to T or 'as' gives null.
            List<object> srcList = ConvertObjectToList<object>(_osrcList);
            // An empty mapping yields an empty dictionary.
            Dictionary<string, string> dic = CreateMappingDictionary(_mapping);
            List<T> newList = new List<T>();
            foreach (object d in srcList)
            {
                T newData = Assemble.CreateInstance(_newType) as T;
                // Name-based copying runs unless _isOnlyMapping is set together with a non-empty
                // mapping, in which case only the mapped members are filled.
                if (!_isOnlyMapping || string.IsNullOrEmpty(_mapping))
                {
                    newData = RefreshObject<T, object>(newData, d);
                }

                if (!string.IsNullOrEmpty(_mapping))
                {
                    // Mapping entries are applied after the name-based copy, so they override it.
                    // Example: 'dept_name as DeptName' copies the source member dept_name into
                    // DeptName.
                    foreach (string p in dic.Keys)
                    {
                        // GetValue<object> returns the raw source value, so type conversion
                        // happens in SetProperty.
                        object val = GetValue<object>(d, p);
                        SetProperty(newData, dic[p].Trim(), val);
                    }
                }
                newList.Add(newData);
            }
            return newList;
        }
        /// <summary>
        /// 根据指定的数据列表数据创建一个新列表，根据数据源中列名与对象属性名称匹配，如果匹配则为对象属性赋值。
        /// </summary>        
        /// <param name="_osrcList">源对象列表数据，类型为IEnumerable。生成的行数据对象可以是：DataRow、DataRowView或其它类型的对象。</param>
        /// <param name="_newType">行对象的类型。</param>
        /// <param name="_mapping">对于一些特殊的返回结果表明，列名与对象属性不一致，可以使用此参数讲列表明属性名称进行映射表达。格式：返回字段 as 数据类型属性名称，多个映射之间用逗号分隔。</param>
        /// <returns>新类型的数据列表。</returns>
        public static List<object> CreateList(object _osrcList, Type _newType, string _mapping = "")
        {
            // Non-generic form: items are built as _newType and held as object.
            return CreateList<object>(_osrcList, _newType, _mapping, false);

        }
        #endregion

        #region 排序操作

        /// <summary>
        /// 对列表数据进行排序，本方法不对元数据集合进行排序创建新的集合返回。
        /// </summary>
        /// <typeparam name="T">数据列表的类型</typeparam>
        /// <param name="_list">源数据列表</param>
        /// <param name="_sortRules">排序规则，和Sql Order By 后的规则相同。</param>
        /// <returns>排序后新的数据列表。</returns>
        public static List<T> Sort<T>(List<T> _list, String _sortRules) where T : class
        {
            // By default the caller's list is left as it is and a new list is returned.
            return Sort(_list, _sortRules, true);
        }

        /// <summary>
        /// 对列表数据进行排序。
        /// </summary>
        /// <typeparam name="T">数据列表的类型</typeparam>
        /// <param name="_list">源数据列表</param>
        /// <param name="_sortRules">排序规则，和Sql Order By 后的规则相同。</param>
        /// <param name="_isCreateNewInstance">是否创建新的数据集合，如果为false则直接对源数据集合排序并返回。</param>
        /// <returns>排序后新的数据列表。</returns>
        public static List<T> Sort<T>(List<T> _list, String _sortRules, bool _isCreateNewInstance) where T : class
        {
            // Every sort key is compared as text, so '10' sorts before '9'.
            return Sort<T>(_list, _sortRules, typeof(string), _isCreateNewInstance);
        }

        /// <summary>
        /// 对列表数据进行排序。
        /// </summary>
        /// <typeparam name="T">数据列表的类型</typeparam>
        /// <param name="_list">源数据列表。</param>
        /// <param name="_sortRules">排序规则，和Sql Order By 后的规则相同。</param>
        /// <param name="_type">用于排序的字段的类型。</param>
        /// <param name="_isCreateNewInstance">是否创建新的数据集合，如果为false则直接对源数据集合排序并返回。</param>
        /// <returns>排序后新的数据列表。</returns>
        public static List<T> Sort<T>(List<T> _list, String _sortRules, Type _type, bool _isCreateNewInstance) where T : class
        {
            // Each comma-separated rule adds one DataTable column named by its first word; 'Name
            // DESC' becomes the column 'Name'.
            String[] sorts = _sortRules.Split(',');
            System.Data.DataTable dt = new System.Data.DataTable();
            foreach (String sort in sorts)
            {
                String[] rule = sort.Split(' ');
                DataColumn dc = new DataColumn(rule[0], _type);
                dt.Columns.Add(dc);
            }
            // Recno holds each item's original index; it links sorted rows back to list items and,
            // as the last sort key, keeps items with equal keys in their original order.
            DataColumn recnoColumn = new DataColumn("Recno", typeof(Int32));
            dt.Columns.Add(recnoColumn);
            for (int i = 0; i < _list.Count; i++)
            {
                DataRow row = dt.NewRow();
                row["Recno"] = i;
                foreach (String sort in sorts)
                {
                    String cn = sort;
                    String name = cn.Split(' ')[0];
                    // Each key is stored as its ToString text, or as DBNull when the member is
                    // null or missing.
                    row[name] = (object)GetProperty(_list[i], name)?.ToString() ?? DBNull.Value;
                }
                dt.Rows.Add(row);
            }
            DataView dvw = dt.DefaultView;
            // DataView.Sort takes the rules in ADO.NET sort syntax, for example 'Dept ASC, Age
            // DESC'.
            dvw.Sort = _sortRules + ",Recno ASC";
            List<T> rtn = new List<T>();
            for (int i = 0; i < dvw.Count; i++)
            {
                // Items are gathered by Recno in view order. Example: keys 'b','a','b' give the
                // Recno order 1, 0, 2.
                Int32 recno = Int32.Parse(dvw[i]["Recno"].ToString());
                rtn.Add(_list[recno]);
            }
            if (!_isCreateNewInstance)
            {
                // The step i--, i++ leaves i at 0, so the loop keeps removing the head while the
                // list is not empty, which clears it; the sorted items are then added back so that
                // anyone holding _list sees the new order.
                for (int i = 0; i < _list.Count; i--, i++)
                {
                    _list.RemoveAt(0);
                }
                foreach (T t in rtn)
                {
                    _list.Add(t);
                }
                rtn = _list;
            }
            return rtn;

        }

        #endregion

        #region 列表数据连接

        /// <summary>
        /// 通过设置的关联列，将子列表绑定到上级列表行对的象的某个属性上。
        /// </summary>
        /// <typeparam name="M">主对象类型</typeparam>
        /// <typeparam name="N">一对多的子类型</typeparam>
        /// <param name="_primarylist">主数据列表</param>
        /// <param name="_chList">子数据列表</param>
        /// <param name="_propertyName">子列表绑定属性名称</param>
        /// <param name="_primaryLinkName">主列表用于做关联的列名称</param>
        /// <param name="_childLinkName">子列表用于做关联的列名称</param>
        public static void JoinPrimaryChild<M, N>(List<M> _primarylist, List<N> _chList, String _propertyName, String _primaryLinkName, String _childLinkName) where M : class, new()
                                                                                                                                                                  where N : class, new()
        {
            // Decided once from M's declared property type: a List property gets every matching
            // child, any other property gets only the first match.
            Boolean _isList = IsList(typeof(M), _propertyName);
            foreach (M d in _primarylist)
            {
                Object val = GetProperty(d, _propertyName);
                List<N> childValues = val as List<N>;
                // A null list property is replaced by a new, stored list before matching, so every
                // primary item ends with a list even when nothing matches.
                if (_isList && childValues == null)
                {
                    childValues = new List<N>();
                    SetProperty(d, _propertyName, childValues);
                }
                // Single link: keys are compared by ToString text, so the link members must be
                // present and non-null on every item. Each primary item scans the whole child
                // list, so the work grows with the product of the two list sizes.
                if (_primaryLinkName.IndexOf(",") < 0)
                {
                    String pkid = GetProperty(d, _primaryLinkName).ToString();
                    foreach (N ch in _chList)
                    {

                        String childId = GetProperty(ch, _childLinkName).ToString();
                        if (pkid.Equals(childId))
                        {
                            if (_isList)
                            {
                                childValues.Add(ch);
                            }
                            else
                            {

                                // Non-list target: assigns the first matching child and stops
                                // scanning.
                                SetProperty(d, _propertyName, ch);
                                break;
                            }

                        }
                    }
                }
                else
                {
                    // Composite link: 'a,b' on the primary pairs by position with 'x,y' on the
                    // child; different counts throw.
                    String[] primaryLinks = _primaryLinkName.Split(',');
                    String[] childLinks = _childLinkName.Split(',');
                    if (primaryLinks.Length != childLinks.Length) throw new Exception("primary link field and child link field must is same count！");
                    String[] primaryValues = new String[primaryLinks.Length];
                    for (int i = 0; i < primaryLinks.Length; i++)
                    {
                        // Read through GetValue<String>, so missing members compare as "".
                        primaryValues[i] = GetValue<String>(d, primaryLinks[i]);
                    }
                    foreach (N ch in _chList)
                    {
                        Boolean _isValue = true;
                        for (int i = 0; i < childLinks.Length; i++)
                        {
                            String childValue = GetValue<String>(ch, childLinks[i]);
                            // Every position must match for a child to qualify; the first mismatch
                            // rejects it.
                            if (!primaryValues[i].Equals(childValue))
                            {
                                _isValue = false;
                                break;
                            }
                        }
                        if (_isValue)
                        {
                            if (_isList)
                            {
                                childValues.Add(ch);
                            }
                            else
                            {

                                SetProperty(d, _propertyName, ch);
                                break;
                            }

                        }
                    }
                }
            }
        }
        #endregion

        #region 列表与对象集合数据类型转换

        /// <summary>
        /// 将对象转换为普通的树列表元素对象。
        /// </summary>
        /// <typeparam name="T">需要转换的类型</typeparam>
        /// <param name="_srcList">需要转换的数据</param>
        /// <param name="_typeColName">类型属性的列名称。</param>
        /// <param name="_idColName">编号属性的列名称。</param>
        /// <param name="_textColName">显示文本属性的列名称。</param>
        /// <param name="_parentColName">父节点属性的列名称。</param>
        /// <param name="_tipColName">提示信息属性的列名称。</param>
        /// <param name="_idxColName">节点编号属性的列名称。</param>
        /// <returns>返回根据指定列属性转换得到的树节点数据列表。</returns>
        public static List<TreeRowData> ConvertListToTreeRowList<T>(List<T> _srcList, String _typeColName, String _idColName, String _textColName, String _parentColName, String _tipColName, String _idxColName, bool _isAttachmentSource) where T : class, new()
        {
            // Delegates with no folder, check, icon or status columns, building a new list.
            return ConvertListToTreeRowList(_srcList, _typeColName, _idColName, _textColName, _parentColName, _tipColName, _idxColName, null, null, null, null, null, _isAttachmentSource);
        }

        /// <summary>
        /// 将对象转换为普通的树列表元素对象。
        /// </summary>
        /// <typeparam name="T">需要转换的类型</typeparam>
        /// <param name="_list">已经转换过的数据</param>
        /// <param name="_srcList">需要转换的数据</param>
        /// <param name="_typeColName">类型属性的列名称。</param>
        /// <param name="_idColName">编号属性的列名称。</param>
        /// <param name="_textColName">显示文本属性的列名称。</param>
        /// <param name="_parentColName">父节点属性的列名称。</param>
        /// <param name="_tipColName">提示信息属性的列名称。</param>
        /// <param name="_idxColName">节点编号属性的列名称。</param>
        /// <returns>返回根据指定列属性转换得到的树节点数据列表。</returns>
        public static List<TreeRowData> ConvertListToTreeRowList<T>(List<TreeRowData> _list, List<T> _srcList, String _typeColName, String _idColName, String _textColName, String _parentColName, String _tipColName, String _idxColName, bool _isAttachmentSource) where T : class, new()
        {
            // Same as above but appends to _list, or to a new list when _list is null.
            return ConvertListToTreeRowList(_list, _srcList, _typeColName, _idColName, _textColName, _parentColName, _tipColName, _idxColName, null, null, null, null, null, _isAttachmentSource);
        }

        /// <summary>
        /// 将对象转换为普通的树列表元素对象。
        /// </summary>
        /// <typeparam name="T">需要转换的类型</typeparam>
        /// <param name="_data">需要转换的数据</param>
        /// <param name="_typeColName">类型属性的列名称。</param>
        /// <param name="_idColName">编号属性的列名称。</param>
        /// <param name="_textColName">显示文本属性的列名称。</param>
        /// <param name="_parentColName">父节点属性的列名称。</param>
        /// <param name="_tipColName">提示信息属性的列名称。</param>
        /// <param name="_idxColName">节点编号属性的列名称。</param>
        /// <returns>返回根据指定列属性转换得到的树节点数据列表。</returns>
        public static TreeRowData ConvertDataToTreeRow<T>(T _data, String _typeColName, String _idColName, String _textColName, String _parentColName, String _tipColName, String _idxColName, bool _isAttachmentSource) where T : class, new()
        {
            // Single-item form with no folder, check, icon or status columns.
            return ConvertDataToTreeRow(_data, _typeColName, _idColName, _textColName, _parentColName, _tipColName, _idxColName, null, null, null, null, null, _isAttachmentSource);
        }

        /// <summary>
        /// 将对象转换为普通的树列表元素对象。
        /// </summary>
        /// <typeparam name="T">需要转换的类型</typeparam>
        /// <param name="_srcList">需要转换的数据</param>
        /// <param name="_typeColName">类型属性的列名称。</param>
        /// <param name="_idColName">编号属性的列名称。</param>
        /// <param name="_textColName">显示文本属性的列名称。</param>
        /// <param name="_parentColName">父节点属性的列名称。</param>
        /// <param name="_tipColName">提示信息属性的列名称。</param>
        /// <param name="_idxColName">节点编号属性的列名称。</param>
        /// <param name="_folderCN">文件如文件夹,文件夹属性的列名称。</param>
        /// <param name="_checkCN">列名属性的名称。</param>
        /// <param name="_iconExpandedCN">节点打开时状态图片列属性名称。</param>
        /// <param name="_iconCollapsedCN">节点关闭时状态图片列名称。</param>
        /// <param name="_statusCN">节点状态列名称。</param>
        /// <returns>返回根据指定列属性转换得到的树节点数据列表。</returns>
        public static List<TreeRowData> ConvertListToTreeRowList<T>(List<T> _srcList, String _typeColName, String _idColName, String _textColName, String _parentColName, String _tipColName, String _idxColName, String _folderCN, String _checkCN, String _iconExpandedCN, String _iconCollapsedCN, String _statusCN, bool _isAttachmentSource) where T : class, new()
        {
            // Each source item becomes one TreeRowData, in the same order.
            List<TreeRowData> list = new List<TreeRowData>();
            foreach (T d in _srcList)
            {
                TreeRowData row = ConvertDataToTreeRow<T>(d, _typeColName, _idColName, _textColName, _parentColName, _tipColName, _idxColName, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _isAttachmentSource);
                list.Add(row);
            }
            return list;
        }

        /// <summary>
        /// 将对象转换为普通的树列表元素对象。
        /// </summary>
        /// <typeparam name="T">需要转换的类型</typeparam>
        /// <param name="_list">已经转换过的数据列表</param>
        /// <param name="_srcList">需要转换的数据</param>
        /// <param name="_typeColName">类型属性的列名称。</param>
        /// <param name="_idColName">编号属性的列名称。</param>
        /// <param name="_textColName">显示文本属性的列名称。</param>
        /// <param name="_parentColName">父节点属性的列名称。</param>
        /// <param name="_tipColName">提示信息属性的列名称。</param>
        /// <param name="_idxColName">节点编号属性的列名称。</param>
        /// <param name="_folderCN">文件如文件夹,文件夹属性的列名称。</param>
        /// <param name="_checkCN">列名属性的名称。</param>
        /// <param name="_iconExpandedCN">节点打开时状态图片列属性名称。</param>
        /// <param name="_iconCollapsedCN">节点关闭时状态图片列名称。</param>
        /// <param name="_statusCN">节点状态列名称。</param>
        /// <returns>返回根据指定列属性转换得到的树节点数据列表。</returns>
        public static List<TreeRowData> ConvertListToTreeRowList<T>(List<TreeRowData> _list, List<T> _srcList, String _typeColName, String _idColName, String _textColName, String _parentColName, String _tipColName, String _idxColName, String _folderCN, String _checkCN, String _iconExpandedCN, String _iconCollapsedCN, String _statusCN, bool _isAttachmentSource) where T : class, new()
        {
            // Appends to _list, creating it when null, and returns that same list.
            if (_list == null) _list = new List<TreeRowData>();
            foreach (T d in _srcList)
            {
                TreeRowData row = ConvertDataToTreeRow<T>(d, _typeColName, _idColName, _textColName, _parentColName, _tipColName, _idxColName, _folderCN, _checkCN, _iconExpandedCN, _iconCollapsedCN, _statusCN, _isAttachmentSource);
                _list.Add(row);
            }
            return _list;
        }

        /// <summary>
        /// 将对象转换为普通的树列表元素对象。
        /// </summary>
        /// <typeparam name="T">需要转换的类型</typeparam>
        /// <param name="_srcData">需要转换的数据</param>
        /// <param name="_typeColName">类型属性的列名称。</param>
        /// <param name="_idColName">编号属性的列名称。</param>
        /// <param name="_textColName">显示文本属性的列名称。</param>
        /// <param name="_parentColName">父节点属性的列名称。</param>
        /// <param name="_tipColName">提示信息属性的列名称。</param>
        /// <param name="_idxColName">节点编号属性的列名称。</param>
        /// <param name="_folderCN">文件如文件夹,文件夹属性的列名称。</param>
        /// <param name="_checkCN">列名属性的名称。</param>
        /// <param name="_iconExpandedCN">节点打开时状态图片列属性名称。</param>
        /// <param name="_iconCollapsedCN">节点关闭时状态图片列名称。</param>
        /// <param name="_statusCN">节点状态列名称。</param>
        /// <returns>返回根据指定列属性转换得到的树节点数据列表。</returns>
        public static TreeRowData ConvertDataToTreeRow<T>(T _srcData, String _typeColName, String _idColName, String _textColName, String _parentColName, String _tipColName, String _idxColName, String _folderCN, String _checkCN, String _iconExpandedCN, String _iconCollapsedCN, String _statusCN, bool _isAttachmentSource) where T : class, new()
        {
            // Each non-empty column name is looked up as a public or non-public instance property
            // on the item's runtime type. A missing property or a null value leaves that
            // TreeRowData member unset, and values are stored as ToString text.
            TreeRowData row = new TreeRowData();
            BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.GetProperty;
            Type t = _srcData.GetType();
            Object val = null;
            if (!string.IsNullOrEmpty(_typeColName))
            {
                PropertyInfo pinfo = t.GetProperty(_typeColName, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.Type = val.ToString();
                }
                else
                {
                    // The type column name doubles as a literal: when no such property exists, the
                    // name itself becomes row.Type. Example: 'dept' with no dept property gives
                    // Type 'dept'.
                    row.Type = _typeColName;
                }
            }
            if (!string.IsNullOrEmpty(_idColName))
            {
                PropertyInfo pinfo = t.GetProperty(_idColName, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.Id = val.ToString();
                }
            }
            if (!string.IsNullOrEmpty(_textColName))
            {
                PropertyInfo pinfo = t.GetProperty(_textColName, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.Text = val.ToString();
                }
            }
            if (!string.IsNullOrEmpty(_parentColName))
            {
                PropertyInfo pinfo = t.GetProperty(_parentColName, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.ParentId = val.ToString();
                }
            }
            if (!string.IsNullOrEmpty(_tipColName))
            {
                PropertyInfo pinfo = t.GetProperty(_tipColName, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.Tip = val.ToString();
                }
            }

            if (!string.IsNullOrEmpty(_idxColName))
            {
                PropertyInfo pinfo = t.GetProperty(_idxColName, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null)
                    {
                        String sval = val.ToString();
                        // Idx is parsed as Int32; empty text is skipped and non-numeric text
                        // throws.
                        if (!string.IsNullOrEmpty(sval)) row.Idx = Int32.Parse(sval);
                    }
                }
            }
            if (!string.IsNullOrEmpty(_folderCN))
            {
                PropertyInfo pinfo = t.GetProperty(_folderCN, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.IsFolder = val.ToString();
                }
            }
            if (!string.IsNullOrEmpty(_checkCN))
            {
                PropertyInfo pinfo = t.GetProperty(_checkCN, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.Checked = val.ToString();
                }
            }
            if (!string.IsNullOrEmpty(_iconExpandedCN))
            {
                PropertyInfo pinfo = t.GetProperty(_iconExpandedCN, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.IconExpanded = val.ToString();
                }
            }
            if (!string.IsNullOrEmpty(_iconCollapsedCN))
            {
                PropertyInfo pinfo = t.GetProperty(_iconCollapsedCN, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.IconCollapsed = val.ToString();
                }
            }
            if (!string.IsNullOrEmpty(_statusCN))
            {
                PropertyInfo pinfo = t.GetProperty(_statusCN, fields);
                if (pinfo != null)
                {
                    val = pinfo.GetValue(_srcData, null);
                    if (val != null) row.Status = val.ToString();
                }
            }
            // A public instance property named IsFolder in any letter case overrides the value
            // taken from _folderCN.
            PropertyInfo isFolderProperty = t.GetProperty("IsFolder", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

            if (isFolderProperty != null)
            {
                val = isFolderProperty.GetValue(_srcData, null);
                if (val != null)
                {
                    row.IsFolder = val.ToString();
                }
            }
            // Source holds a reference to the original item only when requested.
            if (_isAttachmentSource) row.Source = _srcData;
            return row;
        }

        /// <summary>
        /// 转换选项列表数据为键值对的对象。
        /// </summary>
        /// <param name="_srcData">需要进行转换的数据</param>
        /// <param name="_optionList">配置数据列表对象</param>
        /// <param name="_propertyName">转换后属性名称对应的数据列名</param>
        /// <param name="_valueName">转换后值的对应的数据列名。</param>
        /// <typeparam name="T">需要转换的对象类型.</typeparam>
        public static T ConvertOptionListToData<T>(T _srcData, Object _optionList, string _propertyName, string _valueName) where T : class, new()
        {
            // A null option list returns a new T, not the given _srcData.
            if (_optionList == null) return new T();
            // Items must be enumerable as IEnumerable<Object>, which includes lists of reference
            // types through covariance.
            IEnumerable<Object> collection = _optionList as IEnumerable<Object>;
            if (_srcData == null) _srcData = Assemble.CreateInstance(typeof(T)) as T;
            // Each option item names a member of _srcData through its _propertyName value and
            // supplies the value through _valueName. Example: an item with key 'Age' and val '30',
            // read with names 'key' and 'val', sets _srcData.Age from '30'.
            foreach (Object o in collection)
            {
                Object prop = GetValue<Object>(o, _propertyName);
                Object val = GetValue<Object>(o, _valueName);
                // Every item needs a non-null key member, since its text is taken here.
                SetProperty(_srcData, prop.ToString(), val);
            }
            return _srcData;
        }

        /// <summary>
        /// 将对象转换为某类型的对象集合列表。
        /// </summary>
        /// <typeparam name="T">列表数据类型</typeparam>
        /// <param name="_list">需要转换的数据</param>
        /// <returns>根据类型T的数据列表。</returns>
        public static List<T> ConvertObjectToList<T>(Object _list) where T : class
        {
            // Null gives a new empty list.
            if (_list == null) return new List<T>();
            IEnumerable col = _list as IEnumerable;
            List<T> rtn = new List<T>();
            // The foreach casts each element to T, so an element that is not a T throws
            // InvalidCastException; a non-null argument that is not enumerable leaves col null and
            // the foreach throws.
            foreach (T d in col)
            {
                rtn.Add(d);
            }
            return rtn;
        }

        /// <summary>
        /// 将对象转换为object类型的对象集合列表。
        /// </summary>
        /// <typeparam name="T">列表数据类型</typeparam>
        /// <param name="_list">需要转换的数据</param>
        /// <returns>根据类型object的数据列表。</returns>
        public static List<Object> ConvertToObjectList<T>(List<T> _list) where T : class
        {
            // Null gives an empty list; otherwise the same items are returned typed as object, in
            // the same order.
            if (_list == null) return new List<object>();
            List<object> rtn = new List<object>();
            foreach (T d in _list)
            {
                rtn.Add(d);
            }
            return rtn;
        }

        /// <summary>
        /// 判断某个属性的类型是否为列表。
        /// </summary>
        /// <param name="_type">对象类型</param>
        /// <param name="_propertyName">属性名称</param>
        /// <returns>如果属性类型为列表返回true否则返回false</returns>
        public static Boolean IsList(Type _type, String _propertyName)
        {
            // True only when a public property has exactly this name (case-sensitive) and its
            // type's simple name starts with 'List' and is longer than five characters, such as
            // List`1. Arrays and IList<T> give false, and so does a missing property.
            PropertyInfo[] ps = _type.GetProperties();
            foreach (PropertyInfo p in ps)
            {
                if (p.Name.Equals(_propertyName))
                {

                    String propertyTypeName = _type.GetProperty(_propertyName).PropertyType.Name;
                    if (propertyTypeName.Length > 5 && propertyTypeName.Substring(0, 4) == "List")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取列表项的数据类型
        /// </summary>
        /// <param name="_listType">列表类型</param>
        /// <returns>列表项的数据类型</returns>
        public static System.Type GetListItemType(System.Type _listType)
        {
            // Calls GetGenericArguments on the type through Assemble.Call and takes the first
            // result, so List<Dept> gives Dept.
            Object objGenericArguments = Assemble.Call(_listType, "GetGenericArguments");
            return ((Type[])objGenericArguments)[0];
        }

        /// <summary>
        /// 将列表数据转换成某个属性的值为key的字典。
        /// </summary>
        /// <typeparam name="T">字典中数据的类型。</typeparam>
        /// <param name="_list">需要转换的数据</param>
        /// <param name="_idPropertyName">取可以的属性名称，如果有多个主键，主键名称之间使用，分隔</param>
        /// <returns>根绝编号列的类型为键值的类型的字典集合</returns>
        public static Dictionary<string, T> ConvertListToDictionary<T>(System.Collections.IList _list, string _idPropertyName) where T : class
        {
            // A null or empty list gives an empty dictionary.
            if (_list == null || _list.Count == 0) return new Dictionary<string, T>();
            Dictionary<string, T> rtn = new Dictionary<string, T>();
            // A comma after the first character switches to a composite key.
            bool isGPK = _idPropertyName.IndexOf(",") > 0;
            String[] idNames = null;
            foreach (T d in _list)
            {
                if (!isGPK)
                {
                    // Single key: text from GetValue<String>, so missing or null keys become ""
                    // and all such items share one entry.
                    String id = GetValue<String>(d, _idPropertyName);
                    // The first item with a given key is kept; later duplicates are dropped.
                    if (!rtn.ContainsKey(id))
                    {
                        rtn.Add(id, d);
                    }
                }
                else
                {
                    // The key names are split once, on the first composite item.
                    if (idNames == null) idNames = _idPropertyName.Split(m_listSeparator);
                    String id = "";
                    foreach (String p in idNames)
                    {
                        String val = GetValue<String>(d, p);
                        // Composite key parts are joined with '_': key names 'a,b' with values 3
                        // and 7 give '_3_7', and the leading '_' is removed below to give '3_7'.
                        id = id + "_" + val;
                    }
                    if (!string.IsNullOrEmpty(id)) id = id.Substring(1);
                    if (!rtn.ContainsKey(id))
                    {
                        rtn.Add(id, d);
                    }
                }
            }
            return rtn;
        }


        /// <summary>
        /// 将列表数据转换成某个属性的值为key的字典。
        /// </summary>
        /// <typeparam name="T">字典中数据的类型。</typeparam>
        /// <param name="_list">需要转换的数据</param>
        /// <param name="_idPropertyName">主键可以的属性名称，如果有多个主键，主键名称之间使用，分隔</param>
        /// <returns>根绝编号列的类型为键值的类型的字典集合</returns>
        public static Dictionary<int, T> ConvertListToIntDictionary<T>(System.Collections.IList _list, string _idPropertyName) where T : class
        {
            if (_list == null || _list.Count == 0) return new Dictionary<int, T>();
            Dictionary<int, T> rtn = new Dictionary<int, T>();
            foreach (T d in _list)
            {
                // Keys come from GetValue<Int32>: missing or empty values become 0 and non-integer
                // text throws. The first item with each key is kept.
                int id = GetValue<Int32>(d, _idPropertyName);
                if (!rtn.ContainsKey(id))
                {
                    rtn.Add(id, d);
                }

            }
            return rtn;
        }

        /// <summary>
        /// 将列表数据转换成某个属性的值为key的字典。
        /// </summary>
        /// <typeparam name="T">字典中数据的类型。</typeparam>
        /// <param name="_list">需要转换的数据</param>
        /// <param name="_idPropertyName">主键可以的属性名称，如果有多个主键，主键名称之间使用，分隔</param>
        /// <returns>根绝编号列的类型为键值的类型的字典集合</returns>
        public static Dictionary<long, T> ConvertListToLongDictionary<T>(System.Collections.IList _list, string _idPropertyName) where T : class
        {

            if (_list == null || _list.Count == 0) return new Dictionary<long, T>();
            Dictionary<long, T> rtn = new Dictionary<long, T>();
            foreach (T d in _list)
            {
                // Same as the Int32 form with Int64 keys; text that does not parse as a long
                // throws.
                long id = GetValue<long>(d, _idPropertyName);
                if (!rtn.ContainsKey(id))
                {
                    rtn.Add(id, d);
                }

            }
            return rtn;
        }

        /// <summary>
        /// 将列表数据转换成某个属性的值为key的字典。
        /// </summary>
        /// <typeparam name="T">字典中数据的类型。</typeparam>
        /// <param name="_list">需要转换的数据</param>
        /// <param name="_idPropertyName">主键可以的属性名称，如果有多个主键，主键名称之间使用，分隔</param>
        /// <returns>根绝编号列的类型为键值的类型的字典集合</returns>
        public static Dictionary<Guid, T> ConvertListToGuidDictionary<T>(System.Collections.IList _list, string _idPropertyName) where T : class
        {

            if (_list == null || _list.Count == 0) return new Dictionary<Guid, T>();
            Dictionary<Guid, T> rtn = new Dictionary<Guid, T>();
            foreach (T d in _list)
            {
                // Guid is not a type that ConvertValue converts, so the raw value is unboxed
                // directly: the member must already hold a Guid, and a missing member makes the
                // cast throw.
                Guid id = GetValue<Guid>(d, _idPropertyName);
                if (!rtn.ContainsKey(id))
                {
                    rtn.Add(id, d);
                }

            }
            return rtn;
        }

        /// <summary>
        /// 对列表进行去重处理。
        /// </summary>
        /// <typeparam name="T">待进行去重的数据类型。</typeparam>
        /// <param name="_list">需要进行去重的数据</param>
        /// <param name="_idPropertyName">主键可以的属性名称，如果有多个主键，主键名称之间使用，分隔</param>
        /// <returns>去重后的数据列表。</returns>
        public static List<T> GetDistnctList<T>(System.Collections.IList _list, string _idPropertyName) where T : class
        {
            // Keeps the first item for each key as ConvertListToDictionary builds it, composite
            // keys included.
            Dictionary<String, T> dic = ConvertListToDictionary<T>(_list, _idPropertyName);
            List<T> rtn = new List<T>();
            foreach (T d in dic.Values)
            {
                rtn.Add(d);
            }
            return rtn;
        }

        /// <summary>
        /// 比较两个列表数据，根据完整数据和编辑后的数据得到true被修改的数据，需要做增删改操作的数据列表，方法会根据比较的结果修改源数据的编辑状态编辑状态字段，只要将此列表按实际业务做相应的增删改处理。
        /// </summary>
        /// <typeparam name="T">列表数据的类型</typeparam>
        /// <param name="_srcList">待比较数据列表，会根据比较的结果修改列表中的数据的编辑状态。编辑状态字段。</param>
        /// <param name="_initList">初始完整数据列表</param>
        /// <param name="_idPropertyName">用于两个数据比较的数据单元项的编号字段。</param>
        /// <param name="_statusColName">编辑状态行的列名称。</param>
        /// <param name="_compareHandler">两个数据的差异比较的比较辅助方法。</param>
        /// <param name="_exFields">进行比较时排除的列。</param>
        /// <param name="_isIncluedDeleted">是否比较出删除的数据，如果_srcList的数据不全时不要编辑此参数。</param>
        /// <returns>需要编辑到数据库的数据列表。</returns>
        public static List<T> GetModifyList<T>(List<T> _srcList, List<T> _initList, String _idPropertyName, String _statusColName, EntityCompareDelegate<T> _compareHandler, String _exFields, Boolean _isIncluedDeleted) where T : class
        {
            // Sorts edited items against the initial list by key text. Items whose key is null or
            // not in the initial list are marked 'new'. Initial items missing from the edited list
            // are marked 'delete', only when _isIncluedDeleted is set. Items found in both are
            // marked 'update' when _compareHandler returns true. The status is written with
            // SetComplexProperty, so it may be a dotted or bracketed path.
            Dictionary<String, T> initDic = ConvertListToDictionary<T>(_initList, _idPropertyName);
            // For a dotted status path, the first parent on each edited item is created if
            // missing, so that SetProperty's path walk finds a non-null object; only that first
            // level is created.
            if (_statusColName.IndexOf(".") > 0)
            {
                String parentPropertyName = _statusColName.Substring(0, _statusColName.IndexOf("."));
                foreach (T d in _srcList)
                {
                    Object val = GetProperty(d, parentPropertyName);
                    if (val == null)
                    {
                        // Uses a public property of that name and creates an instance of its
                        // declared type.
                        PropertyInfo pinfo = d.GetType().GetProperty(parentPropertyName);
                        val = Assemble.CreateInstance(pinfo.PropertyType);
                        SetProperty(d, parentPropertyName, val);
                    }
                }
            }
            List<T> rtn = new List<T>();

            //需要新增的数据
            for (int i = 0; i < _srcList.Count; i++)
            {
                T d = _srcList[i];
                Object val = GetProperty(d, _idPropertyName);
                // The raw key's ToString is matched against keys that ConvertListToDictionary
                // built from the same text.
                if (val == null || (val != null && !initDic.ContainsKey(val.ToString())))
                {
                    SetComplexProperty(d, _statusColName, "new");
                    rtn.Add(d);
                    // _srcList is changed: new items are removed from it, and stepping i back
                    // keeps the index on the next unvisited item. Afterwards it holds only items
                    // whose key exists in _initList.
                    _srcList.RemoveAt(i);
                    i--;
                }
            }

            //判断需要删除的数据
            if (_isIncluedDeleted)
            {
                // Built after the removals, so only the remaining edited items count as present.
                // The 'delete' status is written onto the items of _initList, and those are what
                // get returned.
                Dictionary<String, T> srcDic = ConvertListToDictionary<T>(_srcList, _idPropertyName);
                foreach (T d in _initList)
                {
                    Object val = GetProperty(d, _idPropertyName);
                    // Initial items must have a non-null key, since its text is taken here.
                    if (!srcDic.ContainsKey(val.ToString()))
                    {
                        SetComplexProperty(d, _statusColName, "delete");
                        rtn.Add(d);
                    }
                }
            }

            //需要修改的数据
            foreach (T d in _srcList)
            {
                // Every remaining item has a key that initDic contains, so this lookup always
                // succeeds. The returned list holds new items first, then deleted ones, then
                // updated ones.
                string dataId = GetProperty(d, _idPropertyName).ToString();
                if (initDic.ContainsKey(dataId))
                {
                    T initData = initDic[dataId];
                    // The handler is called with the initial item, the edited item and the
                    // excluded field names, and is expected to return true when the item has
                    // changed.
                    if (_compareHandler(initData, d, _exFields))
                    {
                        SetComplexProperty(d, _statusColName, "update");
                        rtn.Add(d);
                    }
                }
            }
            return rtn;
        }

        /// <summary>
        /// 根据编辑列表数据集合中的状态将列表数据拆分到三个列表中，一个需要新增，一个需要修改，一个需要删除。
        /// </summary>
        /// <param name="_srcList">需要进行拆分的数据集合</param>
        /// <param name="_modifyStatusPropertyName">用于判断数据增删改的对象标识属性。</param>
        /// <typeparam name="T">需要进行拆分的数据类型</typeparam>
        /// <returns>根据数据编辑标识拆分好的数据。</returns>
        public static ModifySplitResult<T> SplitModifyList<T>(List<T> _srcList, String _modifyStatusPropertyName) where T : class
        {
            // Matches exact, case-sensitive status text: 'new', 'add' and 'insert' all go to
            // NewList; a null or unrecognised status is skipped.
            ModifySplitResult<T> rtn = new ModifySplitResult<T>();
            foreach (T d in _srcList)
            {
                Object v = GetProperty(d, _modifyStatusPropertyName);
                if (v == null) continue;
                switch (v.ToString())
                {
                    case "new":
                    case "add":
                    case "insert":
                        rtn.NewList.Add(d);
                        break;
                    case "update":
                        rtn.UpdateList.Add(d);
                        break;
                    case "delete":
                        rtn.DeleteList.Add(d);
                        break;
                }
            }
            return rtn;
        }
        #endregion

        #region 列表数据操作
        /// <summary>
        /// 根据数据集合中的编辑状态信息对数据进行分组排序。
        /// </summary>
        /// <param name="_list">需要分组的数据集合</param>
        /// <param name="_groupPropertyName">分组属性的属性名称,支持复合对象属性名称。</param>
        /// <param name="_groupIndexName">分组队列属性名称。</param>
        /// <typeparam name="T">需要分组的数据集合类型</typeparam>
        public static void SetListGroupIndex<T>(List<T> _list, String _groupPropertyName, String _groupIndexName)
        {
            // Numbers runs of equal consecutive values, not distinct values, so the list should
            // already be sorted by the group member. Example: A, A, B, A gives 0, 0, 1, 2.
            if (_list == null) return;
            int groupIdx = 0;
            String lastGroupVal = "";
            for (int i = 0; i < _list.Count; i++)
            {
                T d = _list[i];
                String groupVal = GetValue<String>(d, _groupPropertyName);
                // An empty previous value never raises the index, so the item after an empty value
                // joins its group: A, '', B gives 0, 1, 1.
                if (!string.IsNullOrEmpty(lastGroupVal) && lastGroupVal != groupVal)
                {
                    groupIdx++;
                }
                // Writes an Int32 through SetProperty; a string index member would receive '0',
                // '1' and so on.
                SetProperty(d, _groupIndexName, groupIdx);
                lastGroupVal = groupVal;
            }
        }


        /// <summary>
        /// 计算列表筛选后的数据求和计算。
        /// </summary>
        /// <typeparam name="T">需要求和数据列表的数据类型。</typeparam>
        /// <param name="_list">需要求和的数据。</param>
        /// <param name="_colName">需要求和的列。</param>
        /// <returns>返回计算的求和值。</returns>
        public static decimal GetSumValue<T>(List<T> _list, String _colName) where T : class, new()
        {
            // Sums every item with no filter.
            return GetSumValue(_list, _colName, null, null);
        }

        /// <summary>
        /// 计算列表筛选后的数据求和计算。
        /// </summary>
        /// <typeparam name="T">需要求和数据列表的数据类型。</typeparam>
        /// <param name="_list">需要求和的数据。</param>
        /// <param name="_colName">需要求和的列。</param>
        /// <param name="_filterColName">用于筛选的列名称</param>
        /// <param name="_filterValue">用于筛选的值。</param>
        /// <returns>返回计算的求和值。</returns>
        public static decimal GetSumValue<T>(List<T> _list, String _colName, String _filterColName, String _filterValue) where T : class, new()
        {
            decimal sumValue = 0;
            if (_list == null) return sumValue;
            // A null filter value is treated as "", matching items whose filter member is null or
            // empty.
            if (_filterValue == null) _filterValue = "";
            for (int i = 0; i < _list.Count; i++)
            {
                if (!string.IsNullOrEmpty(_filterColName))
                {
                    Object fv = GetProperty(_list[i], _filterColName);
                    if (fv == null) fv = "";
                    // The filter compares ToString text exactly.
                    if (fv.ToString() != _filterValue) continue;
                }
                Object val = GetProperty(_list[i], _colName);
                // Null or empty values are skipped; others go through Decimal.Parse, which throws
                // on non-numeric text. Example: values '1.5', null and '2' sum to 3.5.
                if (val == null || val.ToString() == "")
                {
                    continue;
                }
                decimal d = Decimal.Parse(val.ToString());
                sumValue = sumValue + d;
            }
            return sumValue;
        }


        /// <summary>
        /// 移除列表数据中的指定数据。
        /// </summary>
        /// <typeparam name="T">列表数据的类型。</typeparam>
        /// <param name="_list">列表数据。</param>
        /// <param name="_filterColName">用于筛选列名称。</param>
        /// <param name="_filterValue">用于筛选的值，通过列名称和值进行筛选，匹配的项不输出，其它项输出。</param>
        public static void Remove<T>(List<T> _list, String _filterColName, String _filterValue) where T : class, new()
        {
            // Removes matching items in place. With an empty filter column every item matches, so
            // the list is emptied.
            if (_list == null) return;
            if (_filterValue == null) _filterValue = "";
            for (int i = 0; i < _list.Count; i++)
            {
                if (!string.IsNullOrEmpty(_filterColName))
                {
                    Object cv = GetProperty(_list[i], _filterColName);
                    if (cv == null) cv = "";
                    // Text comparison against _filterValue, where a null member reads as "".
                    if (cv.ToString() != _filterValue) continue;
                }
                _list.RemoveAt(i);
                // Stepping back after RemoveAt keeps the scan from skipping the item that moved
                // into this slot.
                i--;
            }
        }

        /// <summary>
        /// 用于获取某个编号列的用“,”分隔的字符串。
        /// </summary>
        /// <param name="_list">数据列表</param>
        /// <param name="_isIncludeSign">是否对输出的数据包含字符串标识'</param>
        /// <returns>主键编号用“,”分隔的字符串。</returns>
        public static String GetIDS(List<int> _list, Boolean _isIncludeSign = false)
        {
            // Builds ',1,2' and then drops the leading comma: [1, 2] gives '1,2', or "'1','2'"
            // with signs. Duplicates are kept and an empty list gives "".
            String rtn = "";
            foreach (int id in _list)
            {
                if (_isIncludeSign)
                {
                    rtn = rtn + ",'" + id.ToString() + "'";
                }
                else
                {
                    rtn = rtn + "," + id.ToString();
                }
            }
            if (!string.IsNullOrEmpty(rtn)) rtn = rtn.Substring(1);
            return rtn;
        }

        /// <summary>
        /// 用于获取某个编号列的用“,”分隔的字符串。
        /// </summary>
        /// <typeparam name="T">需要处理的列表类型</typeparam>
        /// <param name="_list">泛型数据列表</param>
        /// <param name="_idColName">编号列名称。</param>
        /// <param name="_isIncludeSign">是否对输出的数据包含字符串标识'</param>
        /// <returns>主键编号用“,”分隔的字符串。</returns>
        public static String GetIDS<T>(List<T> _list, String _idColName, Boolean _isIncludeSign = false) where T : class, new()
        {
            // Delegates with no filter column, so every non-empty id is included.
            return GetIDS(_list, _idColName, null, null, _isIncludeSign);
        }

        /// <summary>
        /// 用于获取某个编号列的用“,”分隔的字符串。
        /// </summary>
        /// <typeparam name="T">需要处理的列表类型</typeparam>
        /// <param name="_list">泛型数据列表</param>
        /// <param name="_idColName">编号列名称。</param>
        /// <param name="_filterColName">筛选列名称。</param>
        /// <param name="_filterValue">筛选列的值。</param>
        /// <param name="_isIncludeSign">是否对输出的数据包含字符串标识'</param>
        /// <returns>主键编号用“,”分隔的字符串。</returns>
        public static String GetIDS<T>(List<T> _list, String _idColName, String _filterColName, String _filterValue, Boolean _isIncludeSign = false) where T : class, new()
        {
            String rtn = "";
            if (_list == null) return rtn;
            // Remembers ids already written, so each distinct id text appears once, in first-seen
            // order.
            Dictionary<String, bool> dic = new Dictionary<string, bool>();
            if (_filterValue == null) _filterValue = "";
            for (int i = 0; i < _list.Count; i++)
            {
                if (!string.IsNullOrEmpty(_filterColName))
                {
                    Object val = GetProperty(_list[i], _filterColName);
                    if (val == null) val = "";
                    if (val.ToString() != _filterValue) continue;
                }
                Object v = GetProperty(_list[i], _idColName);
                // Null or empty ids are skipped.
                if (v == null || v.ToString() == "")
                {
                    continue;
                }
                String id = v.ToString();
                if (!dic.ContainsKey(id))
                {
                    if (_isIncludeSign)
                    {
                        rtn = rtn + ",'" + id + "'";
                    }
                    else
                    {
                        rtn = rtn + "," + id;
                    }
                }
                dic[id] = true;
            }
            // Removes the leading comma. Example: ids 5, 3, 5 give '5,3', or "'5','3'" with signs.
            if (!string.IsNullOrEmpty(rtn)) rtn = rtn.Substring(1);
            return rtn;
        }

        /// <summary>
        /// 用于获取某个编号列的用“,”分隔的字符串。
        /// </summary>
        /// <typeparam name="T">需要处理的列表类型</typeparam>
        /// <param name="_list">泛型数据列表</param>
        /// <param name="_idColName">编号列名称。</param>
        /// <param name="_filterColName">筛选列名称。</param>
        /// <param name="_filterValue">筛选列的值。</param>
        /// <param name="_isIncludeSign">是否对输出的数据包含字符串标识'</param>
        /// <returns>主键编号用“,”分隔的字符串。</returns>
        public static String GetIDS<T>(List<T> _list, String _idColName, String _filterColName, Object _filterValue, Boolean _isIncludeSign = false) where T : class, new()
        {
            // Same as the string overload, except that the filter value is compared through its
            // ToString, so an int 3 matches the text '3'.
            String rtn = "";
            if (_list == null) return rtn;
            Dictionary<String, bool> dic = new Dictionary<string, bool>();
            if (_filterValue == null) _filterValue = "";
            for (int i = 0; i < _list.Count; i++)
            {
                if (!string.IsNullOrEmpty(_filterColName))
                {
                    Object val = GetProperty(_list[i], _filterColName);
                    if (val == null) val = "";
                    if (val.ToString() != _filterValue.ToString()) continue;
                }
                Object v = GetProperty(_list[i], _idColName);
                if (v == null || v.ToString() == "")
                {
                    continue;
                }
                String id = v.ToString();
                if (!dic.ContainsKey(id))
                {
                    if (_isIncludeSign)
                    {
                        rtn = rtn + ",'" + id + "'";
                    }
                    else
                    {
                        rtn = rtn + "," + id;
                    }
                }
                dic[id] = true;
            }
            if (!string.IsNullOrEmpty(rtn)) rtn = rtn.Substring(1);
            return rtn;
        }



        /// <summary>
        /// 针对树数据显示要求，将属性列表中，选择的数据，拼接在属性后边，如果有多个要选择的项，则显示在最后一项中。例子:“员工管理（门诊科，药房）,角色权限（门诊科）”
        /// </summary>
        /// <param name="_list">列表数据。</param>
        /// <param name="_colName">需要拼接的值列。</param>
        /// <param name="_tailColName">用于拼接的值列。</param>
        /// <param name="_isIncludeSign">是否对数据列包含字符串标识',用于SQL生成条件。</param>
        /// <returns>属性集合。</returns>
        public static String GetValueString(Object _list, String _colName, String _tailColName = null, Boolean _isIncludeSign = false)
        {

            // Passes _tailColName through and leaves the filter arguments null, so every item is
            // included.
            return GetValueString(_list, _colName, _tailColName, null, null, _isIncludeSign);
        }

        /// <summary>
        /// 用于获取列表数据为字符串，按数据用“,”做为分隔符，返回类似：“’1‘,’2‘,'3'”的字符串
        /// </summary>
        /// <param name="_list">列表数据。</param>
        /// <param name="_textColName">需要拼接的值列。</param>
        /// <param name="_filterColName">用于筛选的值列。</param>
        /// <param name="_filterValue">筛选的值。</param>
        /// <param name="_isIncludeSign">是否对数据列包含字符串标识',用于SQL生成条件。</param>
        /// <returns>属性结合</returns>
        public static string GetValueString(object _list, string _textColName, string _filterColName, string _filterValue, bool _isIncludeSign = false)
        {
            // Delegates with no tail columns and the default separator.
            return GetValueString(_list, _textColName, null, _filterColName, _filterValue, null, _isIncludeSign);
        }

        /// <summary>
        /// 用于获取列表数据为字符串，按数据用“,”做为分隔符，返回类似：“’1‘,’2‘,'3'”的字符串
        /// </summary>
        /// <param name="_list">列表数据。</param>
        /// <param name="_textColName">需要拼接的值列。</param>
        /// <param name="_tailColName">用于拼接的值列。</param>
        /// <param name="_filterColName">用于筛选的值列。</param>
        /// <param name="_filterValue">筛选的值。</param>
        /// <param name="_isIncludeSign">是否对数据列包含字符串标识',用于SQL生成条件。</param>
        /// <returns>属性结合</returns>
        public static string GetValueString(object _list, string _textColName, string _tailColName, string _filterColName, string _filterValue, bool _isIncludeSign = false)
        {
            // Delegates with the default separator.
            return GetValueString(_list, _textColName, _tailColName, _filterColName, _filterValue, null, _isIncludeSign);
        }
        /// <summary>
        /// 用于获取列表数据为字符串，按数据用“,”做为分隔符，返回类似：“’1‘,’2‘,'3'”的字符串
        /// </summary>
        /// <param name="_list">列表数据。</param>
        /// <param name="_textColName">需要拼接的值列。</param>
        /// <param name="_tailColName">用于拼接的值列。</param>
        /// <param name="_filterColName">用于筛选的值列。</param>
        /// <param name="_filterValue">筛选的值。</param>
        /// <param name="_spChar">分隔符。</param>
        /// <param name="_isIncludeSign">是否对数据列包含字符串标识',用于SQL生成条件。</param>
        /// <returns>属性结合</returns>
        public static string GetValueString(object _list, string _textColName, string _tailColName, string _filterColName, string _filterValue, string _spChar, bool _isIncludeSign = false)
        {
            // Returns "" for null input or input whose ToString is empty.
            if (_list == null || string.IsNullOrEmpty(_list.ToString())) return "";
            StringBuilder rs = new StringBuilder();
            if (_filterValue == null) _filterValue = "";
            string[] tailCols = null;
            // A null or empty separator defaults to ','.
            if (string.IsNullOrEmpty(_spChar)) _spChar = ",";
            if (!string.IsNullOrEmpty(_tailColName))
            {
                // Tail column names are split on ',', and empty entries are dropped.
                tailCols = _tailColName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }

            // DataTable rows are read by column name directly, so every named column must exist or
            // the indexer throws; other inputs are enumerated and read through GetProperty.
            if (_list.GetType().Name == "DataTable")
            {
                DataTable data = _list as DataTable;
                foreach (DataRow row in data.Rows)
                {
                    // The filter compares the column's text exactly with _filterValue.
                    if (!string.IsNullOrEmpty(_filterColName) && row[_filterColName].ToString() != _filterValue.ToString())
                    {
                        continue;
                    }
                    // Values are trimmed; an empty value skips the item, tails included.
                    String value = row[_textColName].ToString();
                    if (String.IsNullOrEmpty(value))
                    {
                        continue;
                    }
                    if (!_isIncludeSign)
                    {
                        rs.Append(_spChar + value.Trim());
                    }
                    else
                    {
                        rs.Append(_spChar + "'" + value.Trim() + "'");
                    }

                    #region 拼接相关数据
                    if (string.IsNullOrEmpty(_tailColName)) continue;

                    // Non-empty tail values are joined with ',' and appended in parentheses right
                    // after the value. Example: text 'Staff' with tails 'A' and 'B' gives
                    // 'Staff(A,B)', and two items give 'Staff(A,B),Roles(A)'.
                    StringBuilder tailSb = new StringBuilder();

                    foreach (String col in tailCols)
                    {
                        String tailValue = row[col].ToString();
                        if (!string.IsNullOrEmpty(tailValue)) tailSb.Append("," + tailValue.Trim());
                    }
                    String tail = tailSb.ToString();
                    if (!string.IsNullOrEmpty(tail))
                    {
                        rs.AppendFormat("({0})", tail.Substring(1));
                    }
                    #endregion
                }
            }
            else
            {
                // Non-table input: each item is filtered and read by member name, with missing
                // members reading as null.
                List<Object> list = ConvertObjectToList<Object>(_list);
                foreach (Object d in list)
                {
                    if (!string.IsNullOrEmpty(_filterColName))
                    {
                        object fv = GetProperty(d, _filterColName);
                        if (fv == null) fv = "";
                        // A missing filter member reads as "", which matches a null or empty
                        // _filterValue.
                        if (fv.ToString() != _filterValue) continue;
                    }
                    object textValue = GetProperty(d, _textColName);
                    if (textValue == null || String.IsNullOrEmpty(textValue.ToString()))
                    {
                        continue;
                    }
                    if (!_isIncludeSign)
                    {
                        rs.Append(_spChar + textValue.ToString().Trim());
                    }
                    else
                    {
                        rs.Append(_spChar + "'" + textValue.ToString().Trim() + "'");
                    }
                    #region 拼接相关数据
                    if (string.IsNullOrEmpty(_tailColName)) continue;

                    StringBuilder tailSb = new StringBuilder();

                    foreach (String col in tailCols)
                    {
                        // Tail values are read through GetValue<String>, so missing members give
                        // "" and are skipped.
                        String tailValue = GetValue<String>(d, col);
                        if (!string.IsNullOrEmpty(tailValue)) tailSb.Append("," + tailValue.Trim());
                    }
                    String tail = tailSb.ToString();
                    if (!string.IsNullOrEmpty(tail))
                    {
                        rs.AppendFormat("({0})", tail.Substring(1));
                    }
                    #endregion
                }
            }
            string rtn = rs.ToString();
            // Drops the leading separator. Substring(1) removes one character, which is the whole
            // separator only when _spChar is a single character.
            if (!string.IsNullOrEmpty(rtn)) rtn = rtn.Substring(1);
            return rtn;
        }

        /// <summary>
        /// 获取指定列表数据的去重复字符串,返回形式：“’1‘,’2‘,'3'”。
        /// </summary>
        /// <param name="_list">需要进行处理的列表数据。</param>
        /// <param name="_colName">需要拼接的列名称。</param>
        /// <param name="_tailColName">用于拼接的值列。</param>
        /// <param name="_isIncludeSign">是否对数据列包含字符串标识',用于SQL生成条件。</param>
        public static string GetDistinctValueString(object _list, string _colName, string _tailColName = null, bool _isIncludeSign = false)
        {
            // Default separator and no filter.
            return GetDistinctValueString(_list, _colName, _tailColName, null, null, _isIncludeSign);
        }

        /// <summary>
        ///获取指定列表数据的去重复字符串,返回形式：“’1‘,’2‘,'3'”。
        /// </summary>
        /// <param name="_list">需要进行处理的列表数据。</param>
        /// <param name="_textColName">需要拼接的值列。</param>
        /// <param name="_filterColName">用于筛选的值列。</param>
        /// <param name="_filterValue">筛选的值。</param>
        /// <param name="_isIncludeSign">是否对数据列包含字符串标识',用于SQL生成条件。</param>
        public static string GetDistinctValueString(object _list, string _textColName, string _filterColName, string _filterValue, bool _isIncludeSign = false)
        {
            // No tail columns and the default separator.
            return GetDistinctValueString(_list, _textColName, null, _filterColName, _filterValue, null, _isIncludeSign);
        }
        /// <summary>
        ///获取指定列表数据的去重复字符串,返回形式：“’1‘,’2‘,'3'”。
        /// </summary>
        /// <param name="_list">需要进行处理的列表数据。</param>
        /// <param name="_textColName">需要拼接的值列。</param>
        /// <param name="_tailColName">用于拼接的值列。</param>
        /// <param name="_filterColName">用于筛选的值列。</param>
        /// <param name="_filterValue">筛选的值。</param>
        /// <param name="_isIncludeSign">是否对数据列包含字符串标识',用于SQL生成条件。</param>
        public static string GetDistinctValueString(object _list, string _textColName, string _tailColName, string _filterColName, string _filterValue, bool _isIncludeSign = false)
        {
            // Default separator.
            return GetDistinctValueString(_list, _textColName, _tailColName, _filterColName, _filterValue, null, _isIncludeSign);
        }

        /// <summary>
        /// 获取指定列表数据的去重复字符串,返回形式：“’1‘,’2‘,'3'”。
        /// </summary>
        /// <param name="_list">需要进行处理的列表数据。</param>
        /// <param name="_textColName">需要拼接的值列。</param>
        /// <param name="_tailColName">用于拼接的值列。,用于拼接的值列。</param>
        /// <param name="_filterColName">用于筛选的值列。</param>
        /// <param name="_filterValue">筛选的值。</param>
        /// <param name="_spChar">分隔符。</param>
        /// <param name="_isIncludeSign">是否对数据列包含字符串标识',用于SQL生成条件。</param>
        public static string GetDistinctValueString(object _list, string _textColName, string _tailColName, string _filterColName, string _filterValue, string _spChar, bool _isIncludeSign = false)
        {
            // Builds the joined string first, then removes duplicates by splitting it on ','.
            // Example: "'1','2','1'" becomes "'1','2'".
            String str = GetValueString(_list, _textColName, _tailColName, _filterColName, _filterValue, _spChar, _isIncludeSign);
            return GetDistinctValueString(str);
        }

        /// <summary>
        /// 获取去除重复后的单位为“，”分隔的编号属性。
        /// </summary>
        /// <param name="_str">字符串值。</param>
        /// <returns>返回去除重复编号的字符串，用“，”分隔。</returns>
        public static string GetDistinctValueString(String _str)
        {
            // Keeps the first occurrence of each piece in order, comparing exact text, so '1' and
            // ' 1' differ. Example: '3,1,3' gives '3,1'.
            String rtn = "";
            if (!string.IsNullOrEmpty(_str))
            {
                String[] ids = _str.Split(',');
                Dictionary<String, Boolean> dic = new Dictionary<string, bool>();
                foreach (String id in ids)
                {
                    if (!dic.ContainsKey(id))
                    {
                        rtn = rtn + "," + id;
                        dic.Add(id, true);
                    }
                }
                // The first piece is always added, so rtn starts with ',' and Substring(1) removes
                // it.
                rtn = rtn.Substring(1);
            }
            return rtn;
        }

        #endregion

        #region 导航数据操作

        /// <summary>
        /// 获取一源一对多，多在一对多的树结构中对树结构中某一级进行过滤，组成新结构的树操作的基础数据,子项子对象必须一致。
        /// </summary>
        /// <typeparam name="P">顶级数据的类型</typeparam>
        /// <typeparam name="C">中间层数据类型</typeparam>
        /// <typeparam name="N">最底层数据类型</typeparam>
        /// <param name="_list">顶级数据列表</param>
        /// <param name="_childListName">中间层向最底层连接的属性的名称。</param>
        /// <param name="_childFilterName">对中间层列表数据进行过滤的属性名称</param>
        /// <param name="_childFilterValue">对中间层列表数据进行过滤的属性值</param>
        /// <param name="_nestListName">最底层向中间层连接的属性的名称。</param>
        /// <param name="_nestFilterName">对最底层列表数据进行过滤的属性名称。</param>
        /// <param name="_nestFilterValue">对最底层列表数据进行过滤的属性值。</param>
        /// <returns>经过层层过滤的树数据对象。</returns>
        public static List<P> GetSourceList<P, C, N>(List<P> _list, string _childListName, string _childFilterName, String _childFilterValue, string _nestListName, string _nestFilterName, String _nestFilterValue)
            where P : class
            where C : class
            where N : class
        {
            // A List's ToString is its type name and never empty, so only a null list gives the
            // empty result.
            if (_list == null || string.IsNullOrEmpty(_list.ToString())) return new List<P>();

            foreach (P d in _list)
            {
                // For each top item, the child list is replaced by a filtered one built by
                // GetSourceList<C, N>: children are filtered by the child filter, and each kept
                // child's nested list is filtered in turn. The top items themselves are not
                // filtered, and the objects are changed in place.
                List<C> cs = GetProperty(d, _childListName) as List<C>;
                if (cs == null) continue;
                cs = Entity.GetSourceList<C, N>(cs, _childFilterName, _childFilterValue, _nestListName, _nestFilterName, _nestFilterValue);
                SetProperty(d, _childListName, cs);
            }
            return _list;
        }

        /// <summary>
        /// 获取二级导航对象的某个子集合为最顶级对象的属性值。
        /// </summary>
        /// <typeparam name="P">顶级对象的类型</typeparam>
        /// <typeparam name="C">二级对象类型</typeparam>
        /// <param name="_list">顶级对象集合</param>
        /// <param name="_filterName">对顶级对象进一步过滤的属性名称。</param>
        /// <param name="_filterValue">对顶级对象进一步过滤的属性值。</param>
        /// <param name="_childListName">二级对象导航属性的属性名称。</param>
        /// <param name="_childFilterName">二级对象进行过滤的属性名称。</param>
        /// <param name="_childFilterValue">二级对象进行过滤的属性值。</param>
        public static List<P> GetSourceList<P, C>(List<P> _list, string _filterName, string _filterValue, string _childListName, string _childFilterName, String _childFilterValue)
            where P : class
            where C : class
        {
            if (_list == null || string.IsNullOrEmpty(_list.ToString())) return new List<P>();
            // Filters the top items by equality, then replaces each kept item's child list with a
            // filtered new list. The items are changed in place, and when no filter name is given
            // the returned list is _list itself.
            List<P> ps = GetChildList(_list, _filterName, _filterValue, "=");
            foreach (P d in ps)
            {
                List<C> cs = GetProperty(d, _childListName) as List<C>;
                if (cs == null) continue;
                // Child filtering uses the default '=' comparison.
                cs = GetChildList<C>(cs, _childFilterName, _childFilterValue);
                SetProperty(d, _childListName, cs);
            }
            return ps;
        }

        /// <summary>
        /// 获取一级向二级导航的二级对象数据。如果数据源一条级对象对应的是一个二级对象则会将结果转换为一个列表集合。
        /// </summary>
        /// <typeparam name="P">一级数据集合的数据类型</typeparam>
        /// <typeparam name="C">二级数据集合的数据类型</typeparam>
        /// <param name="_list">一级数据源集合</param>
        /// <param name="_childName">导航属性的属性名称。</param>
        public static List<C> GetChildList<P, C>(List<P> _list, string _childName)
            where P : class
            where C : class
        {
            // No child filter, so every child is collected.
            return GetChildList<P, C>(_list, _childName, null, null);
        }

        /// <summary>
        ///用于对列表数据的筛选。
        /// </summary>
        /// <typeparam name="T">子集合，导航属性数据的类型。</typeparam>
        /// <param name="_list">需要进行筛选的数据集合。</param>
        /// <param name="_filterName">进行数据筛选的字段。</param>
        /// <param name="_filterValue">进行筛选时期望具有的值。</param>
        /// <param name="_compareSign">进行筛选比较时的符号，可以使用"="：相等，"&lt;&gt;，!="： 不等，"&gt;"：大于，"&gt;="：大于或等于，"&lt;"：小于，"&lt;="：小于或等于。</param>
        /// <returns>通过过滤后的数据列表。</returns>
        public static List<T> GetChildList<T>(List<T> _list, string _filterName, string _filterValue, string _compareSign = "=")
        {
            // An empty filter name returns the input list itself, not a copy.
            if (_list == null || string.IsNullOrEmpty(_list.ToString())) return new List<T>();
            if (string.IsNullOrEmpty(_filterName)) return _list;
            List<T> rtn = new List<T>();
            if (_filterValue == null) _filterValue = "";
            foreach (T d in _list)
            {
                // The filter name may be dotted or bracketed because it is read through
                // GetComplexProperty; a null read compares as "".
                object fieldval = GetComplexProperty(d, _filterName);
                if (fieldval == null) fieldval = "";
                switch (_compareSign)
                {
                    // An empty, '=' or '==' sign tests text equality; any sign not listed here
                    // matches nothing.
                    case "":
                    case "==":
                    case "=":
                        if (fieldval.ToString() == _filterValue)
                        {
                            rtn.Add(d);
                        }
                        break;
                    case "!=":
                    case "<>":
                        if (fieldval.ToString() != _filterValue)
                        {
                            rtn.Add(d);
                        }
                        break;
                    case ">":
                        // Ordered signs use string.CompareTo, a culture-sensitive text ordering
                        // rather than a numeric one, so '10' counts as less than '9'.
                        if (fieldval.ToString().CompareTo(_filterValue.ToString()) > 0)
                        {
                            rtn.Add(d);
                        }
                        break;
                    case ">=":
                        if (fieldval.ToString().CompareTo(_filterValue.ToString()) >= 0)
                        {
                            rtn.Add(d);
                        }
                        break;
                    case "<":
                        if (fieldval.ToString().CompareTo(_filterValue.ToString()) < 0)
                        {
                            rtn.Add(d);
                        }
                        break;
                    case "<=":
                        if (fieldval.ToString().CompareTo(_filterValue.ToString()) <= 0)
                        {
                            rtn.Add(d);
                        }
                        break;
                }
            }
            return rtn;
        }

        /// <summary>
        ///获取一级向二级的导航的子数据。
        /// </summary>
        /// <typeparam name="P">一级数据集合的数据类型</typeparam>
        /// <typeparam name="C">二级数据集合的导航属性的数据类型</typeparam>
        /// <param name="_list">一级数据集合</param>
        /// <param name="_childName">向二级导航的导航属性的属性名称。</param>
        /// <param name="_childFilterName">对二级结果进行筛选的属性名称</param>
        /// <param name="_childFilterValue">对二级结果进行筛选的属性值</param>
        public static List<C> GetChildList<P, C>(List<P> _list, string _childName, string _childFilterName, string _childFilterValue)
            where P : class
            where C : class
        {
            if (_list == null || string.IsNullOrEmpty(_list.ToString())) return new List<C>();
            List<C> rtn = new List<C>();
            foreach (P d in _list)
            {
                // The child is read through GetComplexProperty. A List<C> contributes its filtered
                // items; any other non-null value is added as one element, or as null when it is
                // not a C.
                object val = GetComplexProperty(d, _childName);

                if (val is List<C>)//用于查询出一对多时的数处理
                {
                    List<C> child = GetChildList<C>(val as List<C>, _childFilterName, _childFilterValue);
                    if (child == null) continue;
                    foreach (C ch in child)
                    {
                        rtn.Add(ch);
                    }
                }
                else
                {
                    if (val == null) continue;
                    rtn.Add(val as C);
                }
            }
            return rtn;
        }

        /// <summary>
        /// 获取列表数据中的某个数据的导航列表的某个项，只对数据结果进行一次筛选操作。
        /// </summary>
        /// <typeparam name="T">需要进行筛选的数据类型</typeparam>
        /// <param name="_data">一级数据</param>
        /// <param name="_childListName">一级导航的属性名称</param>
        /// <param name="_comparePropertyName">对数据进行筛选的属性名称</param>
        /// <param name="_compareValue">对数据进行筛选的属性的值。</param>
        /// <param name="_isCreateWhenEmpty">当获取到的对象为空时，是否需要创建，如果为false不创建返回空。</param>
        /// <returns>一级数据中导航属性中某个子数据值。</returns>
        public static T GetChildList<T>(object _data, string _childListName, string _comparePropertyName, string _compareValue, bool _isCreateWhenEmpty = true) where T : class, new()
        {
            // Find-or-create: returns the first item whose compare member text equals
            // _compareValue. When nothing matches and creation is allowed, a new T seeded with
            // that value is appended to the list.
            object list = GetProperty(_data, _childListName);
            // A missing list is created and stored before the search, even when _isCreateWhenEmpty
            // is false.
            if (list == null)
            {
                list = new List<T>();
                Entity.SetProperty(_data, _childListName, list);
            }

            // The property must hold a List<T>; otherwise sublist is null and the foreach throws.
            List<T> sublist = list as List<T>;
            T subdata = null;
            foreach (T d in sublist)
            {
                object val = GetProperty(d, _comparePropertyName);
                // _compareValue must not be null, since its ToString is taken.
                if (val != null && val.ToString() == _compareValue.ToString())
                {
                    subdata = d;
                    break;
                }
            }

            if (subdata == null && _isCreateWhenEmpty)
            {
                subdata = new T();
                Entity.SetProperty(subdata, _comparePropertyName, _compareValue);
                sublist.Add(subdata);
            }
            return subdata;
        }

        /// <summary>
        /// 获取一源一对多，多对多子项的树结构中某一级进行过滤，组成新结构的树的子节点数据列表。
        /// </summary>
        /// <typeparam name="P">顶级数据的类型</typeparam>
        /// <typeparam name="C">中间层数据类型</typeparam>
        /// <typeparam name="N">最底层数据类型</typeparam>
        /// <param name="_list">顶级数据列表</param>
        /// <param name="_childListName">中间层向最底层连接的属性的名称。</param>
        /// <param name="_childFilterName">对中间层列表数据进行过滤的属性名称</param>
        /// <param name="_childFilterValue">对中间层列表数据进行过滤的属性值</param>
        /// <param name="_nestListName">最底层向中间层连接的属性的名称。</param>
        /// <param name="_nestFilterName">对最底层列表数据进行过滤的属性名称。</param>
        /// <param name="_nestFilterValue">对最底层列表数据进行过滤的属性值。</param>
        /// <returns>经过层层过滤的树数据对象的子集合。</returns>
        public static List<C> GetChildList<P, C, N>(List<P> _list, String _childListName, String _childFilterName, String _childFilterValue, String _nestListName, String _nestFilterName, String _nestFilterValue)
            where P : class
            where C : class
            where N : class
        {
            // Returns filtered children whose nested lists are replaced by filtered versions.
            if (_list == null || string.IsNullOrEmpty(_list.ToString())) return new List<C>();
            List<C> cs = GetChildList<P, C>(_list, _childListName, _childFilterName, _childFilterValue);
            // The nested lists are reassigned on the list returned by Serial.Copy, not on the
            // children as gathered from _list.
            cs = Serial.Copy(cs) as List<C>;
            foreach (C sub in cs)
            {
                List<N> nest = GetProperty(sub, _nestListName) as List<N>;
                if (nest == null) continue;
                // Each nested list is filtered by text comparison with the default '=' sign.
                List<N> ns = Entity.GetChildList<N>(nest, _nestFilterName, _nestFilterValue);
                SetProperty(sub, _nestListName, ns);
            }
            return cs;
        }

        /// <summary>
        /// 获取二级对象的子对象数据。
        /// </summary>
        /// <typeparam name="P">二级数据的类型</typeparam>
        /// <typeparam name="C">子数据集合的类型</typeparam>
        /// <typeparam name="N">孙子数据的类型</typeparam>
        /// <param name="_list">二级对象集合</param>
        /// <param name="_childListName">子集合属性的名称。</param>
        /// <param name="_nestListName">孙子集合属性的名称。</param>
        /// <returns>孙子数据集合</returns>
        public static List<N> CopyNestChildList<P, C, N>(List<P> _list, String _childListName, String _nestListName)
            where P : class
            where C : class
            where N : class
        {
            // Same flattening as GetNestChildList with _isCopy set and no filters, so the children
            // go through Serial.Copy before their nested members are read.
            return GetNestChildList<P, C, N>(_list, _childListName, null, null, _nestListName, null, null, true);
        }

        /// <summary>
        /// 获取二级对象的子对象数据。
        /// </summary>
        /// <typeparam name="P">二级数据的类型</typeparam>
        /// <typeparam name="C">子数据集合的类型</typeparam>
        /// <typeparam name="N">孙子数据的类型</typeparam>
        /// <param name="_list">二级数据源对象集合</param>
        /// <param name="_childListName">子集合属性的名称。</param>
        /// <param name="_childFilterName">孙子过滤的属性名称</param>
        /// <param name="_childFilterValue">孙子过滤的属性值</param>
        /// <param name="_nestListName">孙子集合属性的名称。</param>
        /// <param name="_nestFilterName">对孙子集合过滤的属性名称。</param>
        /// <param name="_nestFilterValue">对孙子集合过滤的属性值。</param>
        /// <returns>孙子数据集合</returns>
        public static List<N> CopyNestChildList<P, C, N>(List<P> _list, String _childListName, String _childFilterName, String _childFilterValue, String _nestListName, String _nestFilterName, String _nestFilterValue)
            where P : class
            where C : class
            where N : class
        {
            // Filtered form with _isCopy set.
            return GetNestChildList<P, C, N>(_list, _childListName, _childFilterName, _childFilterValue, _nestListName, _nestFilterName, _nestFilterValue, true);
        }

        /// <summary>
        /// 获取二级对象的子对象数据。
        /// </summary>
        /// <typeparam name="P">二级数据的类型</typeparam>
        /// <typeparam name="C">子数据集合的类型</typeparam>
        /// <typeparam name="N">孙子数据的类型</typeparam>
        /// <param name="_list">二级对象集合</param>
        /// <param name="_childListName">子集合属性的名称。</param>
        /// <param name="_nestListName">孙子集合属性的名称。</param>
        /// <returns>孙子数据集合</returns>
        public static List<N> GetNestChildList<P, C, N>(List<P> _list, String _childListName, String _nestListName)
            where P : class
            where C : class
            where N : class
        {
            // Unfiltered flattening that reads the nested members of the original children.
            return GetNestChildList<P, C, N>(_list, _childListName, null, null, _nestListName, null, null, false);
        }
        /// <summary>
        /// 获取二级对象的子对象数据。
        /// </summary>
        /// <typeparam name="P">二级数据的类型</typeparam>
        /// <typeparam name="C">子数据集合的类型</typeparam>
        /// <typeparam name="N">孙子数据的类型</typeparam>
        /// <param name="_list">二级数据源对象集合</param>
        /// <param name="_childListName">子集合属性的名称。</param>
        /// <param name="_childFilterName">孙子过滤的属性名称</param>
        /// <param name="_childFilterValue">孙子过滤的属性值</param>
        /// <param name="_nestListName">孙子集合属性的名称。</param>
        /// <param name="_nestFilterName">对孙子集合过滤的属性名称。</param>
        /// <param name="_nestFilterValue">对孙子集合过滤的属性值。</param>
        /// <returns>孙子数据集合</returns>
        public static List<N> GetNestChildList<P, C, N>(List<P> _list, String _childListName, String _childFilterName, String _childFilterValue, String _nestListName, String _nestFilterName, String _nestFilterValue)
            where P : class
            where C : class
            where N : class
        {
            // Filtered flattening without copying.
            return GetNestChildList<P, C, N>(_list, _childListName, _childFilterName, _childFilterValue, _nestListName, _nestFilterName, _nestFilterValue, false);
        }

        /// <summary>
        /// 取列表数据中的某项。
        /// </summary>
        ///  <typeparam name="T">需要获取列表数据的类型</typeparam>
        /// <param name="_list">需要进行获取指定具体项的数据列表。</param>
        /// <param name="_filterName">获取指定列表项的列名称。</param>
        /// <param name="_filterValue">进行数据筛选的值。</param>
        /// <param name="_compareSign">进行筛选比较时的符号，可以使用"="：相等，"&lt;&gt;，!="： 不等，"&gt;"：大于，"&gt;="：大于或等于，"&lt;"：小于，"&lt;="：小于或等于。</param>
        /// <returns>取列表中的数据项。如果不存在返回null。</returns>
        public static T GetChildObject<T>(List<T> _list, string _filterName, string _filterValue, string _compareSign = "=") where T : class
        {
            // Returns the first match in list order, or null.
            List<T> rtn = GetChildList<T>(_list, _filterName, _filterValue, _compareSign);
            if (rtn.Count == 0) return null;
            return rtn[0];
        }


        /// <summary>
        /// 取列表数据中的某项并返回指定的类型
        /// </summary>
        /// <typeparam name="R">返回数据的类型</typeparam>
        /// <typeparam name="T">需要获取列表数据的类型</typeparam>
        /// <param name="_list">需要进行获取指定具体项的数据列表。</param>
        /// <param name="_filterName">获取指定列表项的列名称。</param>
        /// <param name="_filterValue">取项的列值，如果值和列名称的数据列表匹配上则返回这一列表的对象，否场返回null。</param>
        public static R GetChildObject<R, T>(List<T> _list, string _filterName, string _filterValue) where R : class where T : class
        {
            // The match is cast with 'as R', so an item that is not an R gives null, just like no
            // match.
            List<T> rtn = GetChildList<T>(_list, _filterName, _filterValue);
            if (rtn.Count == 0) return null;
            return rtn[0] as R;
        }

        /// <summary>
        /// 获取指定项在列表中所处的位置。
        /// </summary>
        /// <typeparam name="T">需要进行获取指定项的列表数据类型。</typeparam>
        /// <param name="_list">需要进行获取指定项的列表数据。</param>
        /// <param name="_filterName">进行匹配的列名称。</param>
        /// <param name="_filterValue">进行匹配的值。</param>
        /// <returns>获取到指定项所处列表中的序列，如果返回-1标识没有找到指定的项。</returns>
        public static int GetChildIndex<T>(List<T> _list, String _filterName, String _filterValue) where T : class
        {
            // Exact, case-sensitive text match on GetValue<String>; missing members read as "", so
            // an empty _filterValue matches the first item that lacks the member.
            if (_list == null) return -1;
            for (int i = 0; i < _list.Count; i++)
            {
                String val = GetValue<String>(_list[i], _filterName);
                if (val.Equals(_filterValue)) return i;
            }
            return -1;
        }

        /// <summary>
        /// 获取一个列表数据的最后一列。
        /// </summary>
        /// <param name="_list">列表数据</param>
        /// <returns>获取到的结果如果为空返回null。</returns>
        public static Object GetLastItem(Object _list)
        {

            // Enumerates to the end and returns the last element; null for a non-enumerable or
            // empty input.
            IEnumerable items = _list as IEnumerable;
            if (items == null) return null;
            Object lastItem = null;
            foreach (Object o in items)
            {
                lastItem = o;
            }
            return lastItem;
        }

        /// <summary>
        /// 获取一个列表数据的最后一列。
        /// </summary>
        /// <param name="_parent">父亲数据对象</param>
        /// <param name="_chListName">需要获取最后一列的列表属性的名称。</param>
        /// <returns>获取到的结果如果为空返回null。</returns>
        public static Object GetLastItem(Object _parent, string _chListName)
        {
            // Reads the list member by name; a missing member or non-enumerable value gives null.
            IEnumerable xlist = GetProperty(_parent, _chListName) as IEnumerable;
            return GetLastItem(xlist);
        }

        /// <summary>
        /// 获取某个数据对象中的列表类型属性中项编号的连接字符串，如果对象为空则从列表数据中额外获取。
        /// </summary>
        /// <typeparam name="C">列表项的类型</typeparam>
        /// <param name="_object">需要获取列表中项编号的对象。</param>
        /// <param name="_idName">项编号列的名称。</param>
        /// <param name="_chList">列表数据</param>
        /// <param name="_childIdName">列表项编号对应的属性名称。</param>
        /// <param name="_isIncludeSign">是否在编号前后加上分隔符’</param>
        public static string GetChildIds<C>(Object _object, string _idName, List<C> _chList, string _childIdName, Boolean _isIncludeSign = false) where C : class, new()
        {
            // With an object, GetValueString enumerates _object itself and reads _idName from each
            // element, so _object must be enumerable. Otherwise ids come from _chList through
            // GetIDS, distinct and in first-seen order.
            string rtn = "";
            if (_object != null)
            {
                rtn = GetValueString(_object, _idName, null, _isIncludeSign);
            }
            else
            {
                rtn = Entity.GetIDS<C>(_chList, _childIdName, _isIncludeSign);
            }
            return rtn;
        }
        #endregion

        #region 数据比较操作

        /// <summary>
        /// 比较两个对象中的所有属性的内容判断是否需要操作增删改。
        /// </summary>
        /// <param name="_initData">完整数据</param>
        /// <param name="_srcData">编辑后的数据。</param>
        /// <param name="_exFields">需要排除的不进行比较的属性，多个属性之间用”,“分隔。</param>
        /// <returns>如果需要编辑返回true否则返回false。</returns>
        public static bool CompareObjectValue(Object _initData, Object _srcData, String _exFields = null)
        {
            // Returns the negation of GetObjectModifyStatus: true when none of the compared
            // properties differ.
            return !GetObjectModifyStatus(_initData, _srcData, _exFields);
        }

        /// <summary>
        /// 比较两个列表中所有数据的内容判断是否需要进行增删改操作。
        /// </summary>
        /// <param name="_initData">完整数据</param>
        /// <param name="_srcData">编辑后的数据。</param>
        /// <param name="_exFields">需要排除的不进行比较的属性，多个属性之间用”,“分隔。</param>
        /// <returns>如果需要编辑返回true否则返回false。</returns>
        public static bool CompareListValue(Object _initData, Object _srcData, String _exFields = null)
        {
            // Two nulls count as equal; exactly one null counts as different.
            if (_initData == null || _srcData == null)
            {
                if (_initData == null && _srcData == null) return true;
                if (_initData != null || _srcData != null) return false;
            }
            List<object> initList = ConvertObjectToList<Object>(_initData);
            List<object> srcList = ConvertObjectToList<Object>(_srcData);
            // Items are paired by position, so the same items in a different order count as
            // different.
            if (initList.Count != srcList.Count) return false;
            for (int i = 0; i < initList.Count; i++)
            {
                if (!Entity.CompareObjectValue(initList[i], srcList[i], _exFields)) return false;

            }
            return true;
        }

        /// <summary>
        /// 比较两个对象中的所有属性的内容判断是否需要操作增删改。
        /// </summary>
        /// <param name="_initData">完整数据</param>
        /// <param name="_srcData">编辑后的数据。</param>
        /// <param name="_fields">需要进行比较的属性，多个属性之间用”,“分隔。</param>
        /// <returns>如果需要编辑返回true否则返回false。</returns>
        public static bool CompareObjectValueByFields(Object _initData, Object _srcData, String _fields = null)
        {
            // Passing _isExFields as false turns _fields into the list of the only properties to
            // compare; for two non-null objects an empty list compares nothing, so the result is
            // true.
            return !GetObjectModifyStatus(_initData, _srcData, _fields, false);
        }

        /// <summary>
        /// 比较两个列表中所有数据的内容判断是否需要进行增删改操作。
        /// </summary>
        /// <param name="_initData">完整数据</param>
        /// <param name="_srcData">编辑后的数据。</param>
        /// <param name="_fields">需要进行比较的属性，多个属性之间用”,“分隔。</param>
        /// <returns>如果需要编辑返回true否则返回false。</returns>
        public static bool CompareListValueByFields(Object _initData, Object _srcData, String _fields = null)
        {
            // Same pairing rules as CompareListValue, comparing only the listed fields.
            if (_initData == null || _srcData == null)
            {
                if (_initData == null && _srcData == null) return true;
                if (_initData != null || _srcData != null) return false;
            }
            List<object> initList = ConvertObjectToList<Object>(_initData);
            List<object> srcList = ConvertObjectToList<Object>(_srcData);
            if (initList.Count != srcList.Count) return false;
            for (int i = 0; i < initList.Count; i++)
            {
                if (!Entity.CompareObjectValueByFields(initList[i], srcList[i], _fields)) return false;

            }
            return true;
        }
        public static SummaryEntityData CreateListSummaryEntity(Object _source, string _textPropertyName, string _valuePropertyName)
        {
            // Joins text and values with no prefix or tail.
            return Entity.CreateListSummaryEntity(_source, _textPropertyName, _valuePropertyName, null, null, null, null);
        }
        public static SummaryEntityData CreateListSummaryEntity(Object _source, string _textPropertyName, string _valuePropertyName, string _prefixFormat, string _prefixProperyName, string _tailFormat, string _tailPropertyName)
        {
            // Compared by simple type name, so only a type named DataTable is read by column.
            bool isTable = _source.GetType().Name == "DataTable" ? true : false;
            StringBuilder text = new StringBuilder();
            StringBuilder value = new StringBuilder();
            if (isTable)
            {
                DataTable data = _source as DataTable;
                foreach (DataRow row in data.Rows)
                {
                    // The text and value columns must exist; prefix and tail columns are optional
                    // and read as "" when absent.
                    String rowText = row [_textPropertyName].ToString();
                    String rowValue = row[_valuePropertyName].ToString();
                    String pre = !string.IsNullOrEmpty(_prefixProperyName)
                       && data.Columns.Contains(_prefixProperyName) ? row[_prefixProperyName].ToString() : "";
                    // Formats use {0} for the column text: the prefix format '[{0}]' with 'A'
                    // gives '[A]'. A format is applied even when the column text is empty.
                    if (!string.IsNullOrEmpty(_prefixFormat)) pre = string.Format(_prefixFormat, pre);
                    String tail = !string.IsNullOrEmpty(_tailPropertyName)
                        && data.Columns.Contains(_tailPropertyName) ? row[_tailPropertyName].ToString() : "";
                    if (!string.IsNullOrEmpty(_tailFormat)) tail = string.Format(_tailFormat, tail);
                    // Text and value are skipped separately when empty, so the two joined strings
                    // can hold different counts.
                    if (!string.IsNullOrEmpty(rowText)) text.Append("," + pre + rowText + tail);
                    if (!string.IsNullOrEmpty(rowValue)) value.Append("," + rowValue);
                }
            }
            else
            {
                List<object> srcdata = Entity.ConvertObjectToList<object>(_source);
                foreach (Object d in srcdata)
                {
                    object txtVal = Entity.GetProperty(d, _textPropertyName);
                    object valVal = Entity.GetProperty(d, _valuePropertyName);
                    // GetProperty<String> gives null for a missing member; string.Format renders
                    // that as an empty placeholder.
                    String pre = !string.IsNullOrEmpty(_prefixProperyName) ? Entity.GetProperty<String>(d, _prefixProperyName) : "";
                    if (!string.IsNullOrEmpty(_prefixFormat)) pre = string.Format(_prefixFormat, pre);
                    String tail = !string.IsNullOrEmpty(_tailPropertyName) ? Entity.GetProperty<String>(d, _tailPropertyName) : "";
                    if (!string.IsNullOrEmpty(_tailFormat)) tail = string.Format(_tailFormat, tail);
                    if (txtVal != null && !string.IsNullOrEmpty(txtVal.ToString())) text.Append("," + pre + txtVal.ToString() + tail);
                    if (valVal != null && !string.IsNullOrEmpty(valVal.ToString())) value.Append("," + valVal.ToString());

                }
            }
            String txt = text.ToString();
            if (!string.IsNullOrEmpty(txt)) txt = txt.Substring(1);
            string val = value.ToString();
            if (!string.IsNullOrEmpty(val)) val = val.Substring(1);
            // Source keeps a reference to the original collection.
            return new SummaryEntityData()
                                        {
                                            Text = txt,
                                            Value = val,
                                            Source = _source
                                        };
        }

        #endregion

        #region 树形菜单版块数据操作

        /// <summary>
        /// 可以对树形菜单的版块或列表数据做为被合并的菜单项，合并为树形菜单。
        /// </summary>
        /// <typeparam name="P">树形菜单的版块的父对象类型。</typeparam>
        /// <typeparam name="C">树形菜单的菜单子项的类型。</typeparam>
        /// <param name="_list">树形菜单的版块的父对象数据列表对象。</param>
        /// <param name="_childListName">菜单的版块的子菜单数据列表对象属性名称。</param>
        /// <returns>合并子菜单项后的列表对象。</returns>
        public static List<C> MergeChildList<P, C>(List<P> _list, string _childListName)
            where P : class
            where C : class
        {
            // Flattens each parent's child member into one list: a List<C> contributes all its
            // items, and any other value is added as one element, which is null when the member is
            // missing or not a C.
            List<C> rtn = new List<C>();
            if (_list != null)
            {
                foreach (P p in _list)
                {
                    object val = GetComplexProperty(p, _childListName);
                    List<C> cs = val as List<C>;
                    if (cs != null)
                    {
                        foreach (C c in cs)
                        {
                            rtn.Add(c);
                        }
                    }
                    else
                    {
                        C child = val as C;
                        rtn.Add(child);
                    }
                }
            }
            return rtn;
        }

        /// <summary>
        ///  可以对树形菜单的版块或列表数据做为被合并的菜单项与树形菜单的菜单版块进行合并。
        /// </summary>
        /// <typeparam name="P">树形菜单的菜单版块的父类型。</typeparam>
        /// <typeparam name="C">树形菜单的菜单子项的类型。</typeparam>
        /// <param name="_data">树形菜单版块的父类型数据对象。</param>
        /// <param name="_list">树形菜单的菜单版块的子类型数据列表对象。</param>
        /// <param name="_childListName">菜单的版块的子菜单数据列表对象属性名称。</param>
        /// <returns>合并子菜单项后的列表对象。</returns>
        public static List<C> MergeChildList<P, C>(P _data, List<P> _list, string _childListName)
            where P : class
            where C : class
        {
            List<C> rtn = null;
            if(_data != null)
            {
                // The list taken from _data is itself the result and receives the appended items,
                // so _data's child list is changed in place; when it is absent, a new list is used
                // and is not attached to _data.
                rtn = GetComplexProperty(_data, _childListName) as List<C>;
            }
            if (rtn == null) rtn = new List<C>();
            if (_list != null)
            {
                foreach (P p in _list)
                {
                    object val = GetComplexProperty(p, _childListName);
                    List<C> cs = val as List<C>;
                    if (cs != null)
                    {
                        foreach (C c in cs)
                        {
                            rtn.Add(c);
                        }
                    }
                    else
                    {
                        C child = val as C;
                        rtn.Add(child);
                    }
                }
            }
            return rtn;
        }
            
        /// <summary>
        /// 获取列表数据的条数。
        /// </summary>
        /// <returns>条数</returns>
        public static int GetListCount(Object _list)
        {
            // A DataTable is counted by its rows; anything else must be enumerable and is counted
            // by copying its items into a list.
            if (_list == null) return 0;
            if (_list.GetType().Name == "DataTable")
            {
                return (_list as DataTable).Rows.Count;
            }
            List<object> items = ConvertObjectToList<object>(_list);
            if(items != null) return items.Count;
            return 0;
        }

        /// <summary>
        /// 用于获取菜单子项的个数，_list：菜单父项数据列表，_propertyName：菜单的属性
        /// </summary>
        /// <typeparam name="P">父类型</typeparam>
        /// <typeparam name="C">菜单项类型</typeparam>
        /// <param name="_list">菜单父项数据列表</param>
        /// <param name="_propertyName">菜单的属性</param>
        /// <returns>菜单子项个数</returns>
        public static int GetChildCount<P, C>(List<P> _list, string _propertyName)
            where P : class
            where C : class
        {
            // Sums list sizes; a non-null value that is not a List<C> counts as 1 and null as 0.
            // Example: a two-item list, a null and a single object give 3. _list must not be null.
            int count = 0;
            foreach (P p in _list)
            {
                object val = GetProperty(p, _propertyName);
                if (val == null) continue;
                List<C> childs = val as List<C>;
                if (childs != null)
                {
                    count = count + childs.Count;
                }
                else
                {
                    count++;
                }
            }
            return count;
        }

        #endregion

        #region 字典数据获取操作
        /// <summary>
        /// 根据键值获取键值的数据。
        /// </summary>
        /// <param name="_dic">字符串为键值类型的字典数据。</param>
        /// <param name="_key">键值</param>
        /// <typeparam name="T">字典中数据的类型。</typeparam>
        /// <returns>根据键值返回的数据，如果找不到则返回null。</returns>
        public static T GetDictionaryData<T>(Object _dic, string _key) where T : class
        {
            // Only Dictionary<string, T> and Dictionary<int, T> are recognised; any other
            // dictionary type, a missing key or an empty key returns null.
            if (_dic is Dictionary<String, T>)
            {
                Dictionary<String, T> dic = _dic as Dictionary<String, T>;
                if (dic == null) return null;
                if (!string.IsNullOrEmpty(_key) && dic.ContainsKey(_key))
                {
                    return dic[_key];
                }
            }
            else if (_dic is Dictionary<int, T>)
            {
                Dictionary<int, T> dic = _dic as Dictionary<int, T>;
                if (dic == null) return null;
                // For int keys the text key is parsed, and non-numeric text throws.
                if (!string.IsNullOrEmpty(_key) && dic.ContainsKey(int.Parse(_key)))
                {
                    return dic[int.Parse(_key)];
                }
            }
            return null;
        }

        /// <summary>
        /// 根据键值获取键值的数据。
        /// </summary>
        /// <param name="_dic">Int32为健值类型的字典数据。</param>
        /// <param name="_key">健值。</param>
        /// <typeparam name="T">字典中数据的类型。</typeparam>
        /// <returns>根据健值返回的数据，如果找不到则返回null。</returns>
        public static T GetDictionaryData<T>(Object _dic, int _key) where T : class
        {

            // The int key is turned into text and parsed back when the dictionary is keyed by int.
            return GetDictionaryData<T>(_dic, _key.ToString());
        }

        #endregion
 
        #region 列表类型筛选操作
        /// <summary>
        /// 判断筛选的字符串格式是否符合列表类型的定义规则。
        /// [Name=SchoolYear,Value=2015]
        /// familyList[expName=2015,expType=2].id
        /// </summary>
        /// <param name="_propertyName">需要进行匹配的属性名称。</param>
        /// <returns>如果符合列表类型的筛选规定的格式返回true。</returns>
        public static bool IsIncludeListChildItemFilter(String _propertyName)
        {
            // Checks only that '[', ']', '.' and '=' each appear somewhere after position 0, not
            // their order, so 'a.b[c=d]' passes as well; a name that starts with '[' fails.
            return _propertyName.IndexOf("[") > 0 && _propertyName.IndexOf("]") > 0 && _propertyName.IndexOf(".") > 0 && _propertyName.IndexOf("=") > 0;
        }
        #endregion

        #region 其它处理操作

        /// <summary>
        /// 获取最小值.
        /// </summary>
        /// <typeparam name="T">数据的类型</typeparam>
        /// <param name="_list">原始数据。</param>
        /// <param name="_propertyName">用于比较的属性名称。</param>
        /// <returns>最小值。</returns>
        public long GetMinValue<T>(List<T> _list, String _propertyName)
            where T : class
        {
            // Starts from the literal initial value, which is returned unchanged for an empty list
            // or when every value is empty.
            long min = 999999999999999999;
            foreach (T d in _list)
            {
                String val = GetValue<String>(d, _propertyName);
                if (!String.IsNullOrEmpty(val))
                {
                    // Values are parsed as long, and non-integer text throws.
                    if (long.Parse(val) < min)
                    {
                        min = long.Parse(val);
                    }
                }
            }
            return min;
        }

        /// <summary>
        /// 根据路径获取指定数据。
        /// </summary>
        /// <typeparam name="T">需要处理的数据的类型。</typeparam>
        /// <param name="_list">需要处理的数据。</param>
        /// <param name="_pathIds">路径Id集合</param>
        /// <param name="_primaryPropertyName">用于筛选的属性的名称。</param>
        /// <param name="_comparePropertyName">用于比较的属性名称。</param>
        /// <param name="_compareValue">进行比较的值。</param>
        /// <param name="_emptyValue">用于比较属性为空时的值。</param>
        /// <returns>比较匹配的结果。</returns>
        public static T GetObjectFromPath<T>(List<T> _list, string _pathIds, string _primaryPropertyName, string _comparePropertyName, String _compareValue, String _emptyValue)
            where T : class
        {
            // Indexes _list by the text of its primary member; primary values must be unique,
            // since Dictionary.Add throws on a repeat.
            Dictionary<String, T> dic = new Dictionary<string, T>();
            foreach (T d in _list)
            {
                String val = GetValue<String>(d, _primaryPropertyName);
                dic.Add(val, d);
            }
            if (_compareValue == null) _compareValue = "";
            List<T> rtn = new List<T>();
            // Walks the comma-separated ids in path order and returns the first item on the path
            // that matches; ids not in the list are skipped. Example: path '1,5,9' where items 5
            // and 9 both match returns item 5.
            String[] ids = _pathIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string id in ids)
            {
                if (dic.ContainsKey(id))
                {
                    String val = GetValue<string>(dic[id], _comparePropertyName);
                    switch (_compareValue)
                    {
                        // 'NotNull' is a keyword: it matches a non-empty value that differs from
                        // _emptyValue. Any other compare value is matched as exact text.
                        case "NotNull":
                            if (!string.IsNullOrEmpty(val) && val != _emptyValue)
                            {
                                return dic[id];
                            }
                            break;
                        default:
                            if (val == _compareValue.ToString())
                            {
                                return dic[id];
                            }
                            break;
                    }
                }

            }
            return null;


        }


        /// <summary>
        /// 用于列表数据中向上或者向下移动一个单元格。
        /// </summary>
        /// <typeparam name="T">需要进行处理的列表数据类型。</typeparam>
        /// <param name="_list">用于进行处理的数据。</param>
        /// <param name="_idx">操作项所在列表中的位置。</param>
        /// <param name="_action">操作动作，up：向上，down：向下。</param>
        /// <returns>操作后操作项在列表中的位置。</returns>
        public static int MoveListItem<T>(List<T> _list, int _idx, String _action) where T : class
        {
            // Returns -1 without moving anything at either edge. Otherwise removes the item and
            // inserts it one step over, returning the new index; any action other than 'up' moves
            // down. Example: index 2 with 'down' in a five-item list ends at index 3.
            if ((_idx == 0 && _action == "up") || (_idx == _list.Count - 1 && _action == "down")) return -1;
            T src = _list[_idx];
            _list.RemoveAt(_idx);
            int newIndex = 0;
            if (_action == "up")
            {
                newIndex = _idx - 1;
                _list.Insert(_idx - 1, src);
            }
            else
            {
                newIndex = _idx + 1;
                _list.Insert(_idx + 1, src);
            }
            return newIndex;
        }

        /// <summary>
        ///用于当对列表数据中的的某一项进行了修改之后，将数据重置到一个数据集合。，对应的列表列表移除掉，再将新数据插入，ref列表中的指定项进行了编辑、删除操作，将 _list中的同样项做相应的处理。
        /// </summary>
        /// <typeparam name="T">数据列表的类型</typeparam>
        /// <param name="_srcList">需要进行修改的源列表数据。</param>
        /// <param name="_action">操作的动作。update：修改，remove：删除，replace：替换。，update：修改，remove：删除，replace：替换。</param>
        /// <param name="_ix">列表中的项。</param>
        /// <param name="_newData">修改后的数据。</param>
        /// <param name="_initList">被修改的源列表。,主列表中的指定项进行了编辑、删除操作，将 _list中的同样项做相应的处理。</param>
        public static void ResetListItem<T>(List<T> _srcList, String _action, int _ix, T _newData, List<T> _initList = null) where T : class
        {
            // Measured before the removal: _initList is changed to match only when both lists had
            // the same length, so that the same index addresses the matching item.
            bool _isSameCount = _initList != null && _initList.Count == _srcList.Count;
            // The item at _ix is always removed; it is put back as _newData only for 'replace' or
            // 'update', so any other action, such as 'remove', deletes it.
            _srcList.RemoveAt(_ix);
            if (_action == "replace" || _action == "update")
                _srcList.Insert(_ix, _newData);
            if (_isSameCount)
            {
                // _initList receives the result of Serial.Copy instead of the _newData instance.
                T cpData = Serial.Copy(_newData) as T;
                _initList.RemoveAt(_ix);
                if (_action == "replace" || _action == "update")
                    _initList.Insert(_ix, cpData);
            }
        }

        /// <summary>
        /// 用于清空列表项
        /// </summary>
        /// <param name="_list">数据列表。</param>
        /// <returns>返回清空后的源数据。</returns>
        public static Object ClearListItems(Object _list)
        {
            // Calls a method named Clear on the object through Assemble.Call and returns the same
            // object.
            Assemble.Call(_list, "Clear");
            return _list;

        }

        /// <summary>
        /// 清空列表数据。
        /// </summary>
        /// <param name="_obj">列表的父对象。</param>
        /// <param name="_listName">列表的属性名称。</param>
        /// <returns>返回清空后的列表结果。</returns>
        public static Object ClearListItems(Object _obj, string _listName)
        {
            // The list is found with the bracket-aware reader and cleared in place.
            Object list = Entity.GetComplexProperty(_obj, _listName);
            ClearListItems(list);
            return list;
        }

        /// <summary>
        ///用于将列表数据添加到另外一个数据列表中。
        /// </summary>
        /// <param name="_srcList">需要将数据添加到的列表。</param>
        /// <param name="_fromList">提供数据的列表。</param>
        public static void ResetListItems(Object _srcList, Object _fromList)
        {
            // Appends every item of _fromList by calling Add on _srcList through Assemble.Call;
            // existing items stay, so clearing first with ClearListItems replaces the contents.
            IEnumerable list = _fromList as IEnumerable;

            foreach (Object d in list)
            {
                Assemble.Call(_srcList, "Add", d);
            }
        }

        #endregion

        #region 分页数据操作
        /// <summary>
        /// 将原始数据对象中的Table属性中列表数据对象转换为JSON序列化的数据列表。
        /// </summary>
        /// <typeparam name="T">需要转换的原始数据</typeparam>
        /// <param name="_srcData">需要转换的原始数据。</param>
        /// <param name="_mapping">返回的json数据结果数据格式</param>
        /// <param name="_cfg">收缩集合配置信息。</param>
        /// <returns>转换后的列表数据类型。</returns>
        public static PaginationResult<List<T>> ConvertToPaginationResult<T>(PaginationData _srcData, string _mapping, List<CollapseData> _cfg) where T : class, new()
        {
            // Copies the paging fields across and converts the Table member with
            // Table.ConvertTableToList, using the mapping and collapse configuration.
            PaginationResult<List<T>> rtn = new PaginationResult<List<T>>();
            rtn.PageIndex = _srcData.PageIndex;
            rtn.PageSize = _srcData.PageSize;
            rtn.RecNum = _srcData.RecNum;
            rtn.PageCount = _srcData.PageCount;
            rtn.ErrMessage = _srcData.ErrMessage;
            rtn.Exception = _srcData.Exception;
            rtn.Data = Table.ConvertTableToList<T>(_srcData.Table, _mapping, null, _cfg);
            return rtn;
        }
        #endregion


        #region  私有方法
        /// <summary>
        /// Returns true when the two objects differ in any compared public property, recursing into
        /// class-typed properties and list items. With _isExFields true, _fields names properties
        /// to skip; with false, it names the only properties to compare. Properties marked with
        /// NotCompareAttribute are skipped in both modes.
        /// </summary>
        private static Boolean GetObjectModifyStatus(Object _initData, Object _srcData, String _fields, bool _isExFields = true)
        {
            // Two nulls count as unchanged.
            if (_initData == null && _srcData == null) return false;
            if (_initData == null || _srcData == null)
            {
                // With one side null, strings are compared by Tool.CompareString; any other type
                // counts as changed.
                Object value = _srcData == null ? _initData : _srcData;
                if (value.GetType().Name == "String")
                {
                    return !Tool.CompareString(_initData as String, _srcData as String);
                }
                if (_initData != null || _srcData != null) return true;
            }
            // Properties come from the edited object's type and are read from both objects, so
            // both are expected to expose them.
            PropertyInfo[] ps = _srcData.GetType().GetProperties();
            Object _initVal = null;
            Object _srcVal = null;
            foreach (PropertyInfo p in ps)
            {
                if (p.IsDefined(typeof(NotCompareAttribute), false))
                {
                    continue;
                }
                // Exclude mode: a listed name is skipped.
                if (_isExFields && !string.IsNullOrEmpty(_fields) && Tool.ArrayExistValue(_fields.Split(m_listSeparator), p.Name, false)) continue;
                // Include mode: an empty list or an unlisted name is skipped.
                if (!_isExFields && (string.IsNullOrEmpty(_fields) || !Tool.ArrayExistValue(_fields.Split(m_listSeparator), p.Name, false))) continue;
                _initVal = p.GetValue(_initData, BindingFlags.Public | BindingFlags.GetProperty, null, null, null);
                _srcVal = p.GetValue(_srcData, BindingFlags.Public | BindingFlags.GetProperty, null, null, null);
                String tname = p.PropertyType.Name;
                String initText = "";
                String srcText = "";
                // Value types and strings compare by ToString text, where null becomes "".
                if (p.PropertyType.IsValueType || tname == "String")
                {
                    if (_initVal != null) initText = _initVal.ToString();
                    if (_srcVal != null) srcText = _srcVal.ToString();
                    // Decimal and Double compare as numbers: 1.50m and 1.5m give the texts '1.50'
                    // and '1.5' but equal values.
                    if (tname == "Decimal" || tname == "Double")
                    {
                        if (Decimal.Parse(initText) != Decimal.Parse(srcText)) return true;
                    }
                    else
                    {
                        if (!initText.Equals(srcText)) return true;
                    }
                }
                else if (p.PropertyType.IsClass)
                {
                    // For class types, one null against one non-null counts as changed; two nulls
                    // count as equal.
                    if (_initVal == null || _srcVal == null)
                    {
                        if (_initVal != null || _srcVal != null) return true;
                    }
                    else if (p.PropertyType.IsGenericType && IsList(_srcData.GetType(), p.Name))
                    {
                        // List properties are compared item by item in order, and a different
                        // count counts as changed.
                        List<Object> initItems = ConvertObjectToList<Object>(_initVal);
                        List<Object> srcItems = ConvertObjectToList<Object>(_srcVal);
                        if (initItems.Count != srcItems.Count) return true;
                        for (int i = 0; i < srcItems.Count; i++)
                        {
                            Boolean isModified = GetObjectModifyStatus(initItems[i], srcItems[i], _fields, _isExFields);

                            if (isModified) return true;
                        }
                    }
                    else
                    {
                        // Other class values are compared recursively with the same field rules,
                        // so a name in _fields applies at every depth.
                        Boolean isModified = GetObjectModifyStatus(_initVal, _srcVal, _fields, _isExFields);
                        if (isModified) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 从列表数据中根据匹配条件获取某个列表项的数据。
        /// </summary>
        /// <param name="_data">父节点对象。</param>
        /// <param name="_propertyName">子数据节点名称，支持子子数据的获取，子子节点中用“。”分，例如：attends[id=1].tag1。</param>
        /// <returns>返回子节点数据</returns>
        private static object GetChildListItemPropertyValue(object _data, string _propertyName)
        {
            // Receives the list and a suffix such as '[id=3].name'. For that suffix the '[' is at
            // index 0, so the list itself is used; an index above 0 means a name still comes first
            // and is read from _data.
            int startSignIndex = _propertyName.IndexOf("[");
            int endSignIndex = _propertyName.IndexOf("]");
            string name = _propertyName.Substring(0, startSignIndex);
            SummaryExpressionInfo info = GetSummaryExpressionInfo(_propertyName);
            // A filter without exactly one '=' returns "".
            if (!info.IsValidate) return "";
            // Everything after the first '.' is the member path read from the matched item:
            // '[id=3].dept.name' gives 'dept.name'.
            string subPro = _propertyName.Substring(_propertyName.IndexOf(".") + 1);
            object val = startSignIndex > 0 ? Entity.GetProperty(_data, name) : _data;
            if (val == null) return "";
            List<object> data = Entity.ConvertObjectToList<object>(val);
            List<object> sub = Entity.GetChildList<object>(data, info.FieldName, info.FieldValue);
            // Exactly one item must match; no match or several matches give null.
            if (sub.Count != 1) return null;
            Object row = sub[0];
            // Read through GetValue<object>, so the member path may be dotted.
            object fieldVal = Entity.GetValue<object>(row, subPro);
            return fieldVal;
        }
        /// <summary>
        /// 为列表数据中的某一项赋值。
        /// </summary>
        /// <param name="_data">父节点对象，根据_propertyName中节点中的‘.’用于获取下级节点的值，把该节点的值赋给_value。</param>
        /// <param name="_propertyName">子节点数据名称，支持子子节点的赋值，子子节点中用“。”分，例如：attends[id=1].tag1。</param>
        /// <param name="_value">用于赋值的值。</param>
        private static void SetChildListItemPropertyValue(object _data, string _propertyName, object _value)
        {
            // Mirrors the reader with the same parsing; it does nothing on an invalid filter, a
            // null list, or when no item or several items match.
            int startSignIndex = _propertyName.IndexOf("[");
            int endSignIndex = _propertyName.IndexOf("]");
            string name = _propertyName.Substring(0, startSignIndex);
            SummaryExpressionInfo info = GetSummaryExpressionInfo(_propertyName);
            if (!info.IsValidate) return;
            string subPro = _propertyName.Substring(_propertyName.IndexOf(".") + 1);

            object val = startSignIndex > 0 ? Entity.GetProperty(_data, name) : _data;
            if (val == null) return;
            List<object> data = Entity.ConvertObjectToList<object>(val);
            List<object> sub = Entity.GetChildList<object>(data, info.FieldName, info.FieldValue);
            if (sub.Count != 1) return;
            Object row = sub[0];
            // Writes with SetProperty's defaults, so empty values zero numeric members.
            Entity.SetProperty(row, subPro, _value);
        }

        /// <summary>
        /// 获取二级对象的导航数据。
        /// </summary>
        /// <typeparam name="P">二级数据的类型</typeparam>
        /// <typeparam name="C">孙子数据集合的类型</typeparam>
        /// <typeparam name="N">曾孙数据集合的类型</typeparam>
        /// <param name="_list">二级数据列表对象</param>
        /// <param name="_childListName">孙子数据集合的属性名称。</param>
        /// <param name="_childFilterName">过滤孙子对象的过滤属性。</param>
        /// <param name="_childFilterValue">过滤孙子对象的过滤值。</param>
        /// <param name="_nestListName">曾孙数据的集合属性名称。</param>
        /// <param name="_nestFilterName">过滤曾孙对象属性名称。</param>
        /// <param name="_nestFilterValue">过滤曾孙对象的过滤值。</param>
        /// <param name="_isCopy">是否进行拷贝，一般在本过程中对子数据集进行拷贝操作。</param>
        /// <returns>曾孙对象的数据列表。</returns>
        public static List<N> GetNestChildList<P, C, N>(List<P> _list, string _childListName, string _childFilterName, String _childFilterValue, string _nestListName, string _nestFilterName, string _nestFilterValue, Boolean _isCopy = false)
            where P : class
            where C : class
            where N : class
        {
            // Flattens the grandchildren of the filtered children into one list: a List<N> member
            // contributes its filtered items, and any other non-null value is added once, or as
            // null when it is not an N.
            List<N> rtn = new List<N>();
            List<C> cs = GetChildList<P, C>(_list, _childListName, _childFilterName, _childFilterValue);
            // With _isCopy, the children are replaced by the Serial.Copy result before their
            // nested members are read.
            if (_isCopy) cs = Serial.Copy(cs) as List<C>;
            if (cs == null) return rtn;
            foreach (C c in cs)
            {
                // The nested member is read by plain dotted name, without bracket filters.
                object nval = GetProperty(c, _nestListName);
                if (nval is List<N>)
                {
                    List<N> ns = nval as List<N>;
                    if (ns == null) continue;
                    List<N> nestList = Entity.GetChildList<N>(ns, _nestFilterName, _nestFilterValue);
                    foreach (N n in nestList)
                    {
                        rtn.Add(n);
                    }
                }
                else if (nval != null)
                {
                    rtn.Add(nval as N);
                }
            }
            return rtn;
        }


      

        /// <summary>
        /// 创建新的属性的合计公式的信息对象。当为一对多时,SchoolDeptExt/deptTypeExts/deptCount为规则。
        /// </summary>
        /// <param name="_propertyName">属性名称。</param>
        /// <returns>如果属性中符合规定则返回其求和的符合信息，否则返回试图空合计公式。</returns>
        private static SummaryExpressionInfo GetSummaryExpressionInfo(String _propertyName)
        {
            // Takes the text between the first '[' and the first ']', or the whole name when there
            // is no '[', and splits it on '='. Exactly two parts make it valid: "a[id='7']" gives
            // FieldName 'id' and FieldValue '7' with the single quotes removed. A value that
            // itself contains '=' makes the expression invalid.
            int startSignIndex = _propertyName.IndexOf("[");
            int endSignIndex = _propertyName.IndexOf("]");
            String exp = "";
            if (startSignIndex < 0)
            {
                exp = _propertyName;
            }
            else
            {
                exp = _propertyName.Substring(startSignIndex + 1, endSignIndex - startSignIndex - 1);
            }
            String[] nameValue = exp.Split('=');
            SummaryExpressionInfo info = new SummaryExpressionInfo();
            if (nameValue.Length != 2)
            {
                info.IsValidate = false;
            }
            else
            {
                info.IsValidate = true;
                info.FieldName = nameValue[0];
                info.FieldValue = nameValue[1].Replace("'", "");
            }
            return info;
        }
        /// <summary>
        /// Parses 'src as Dest, other' into src mapped to Dest and other mapped to itself: entries
        /// are split on ',', words on spaces, and the lower-case word 'as' is dropped. Entries left
        /// with no words or more than two words are ignored, and a repeated source name makes
        /// Dictionary.Add throw.
        /// </summary>
        private static Dictionary<String, String> CreateMappingDictionary(string _mapping)
        {
            // CR LF pairs are removed without adding a space, so a line break works as a divider
            // only after a comma: 'a as\r\nB' becomes 'a asB' and maps a to 'asB'. Tabs become
            // spaces.
            _mapping = _mapping.Replace("\r\n", "").Replace("\t", " ");
            String[] ms = _mapping.Split(',');
            Dictionary<String, String> dics = new Dictionary<string, string>();
            String[] sp = new String[] { " " };
            foreach (String m in ms)
            {
                // Empty words from repeated spaces are removed before 'as' is filtered out, so
                // 'src   as   Dest' still gives two words.
                String[] ps = m.Split(sp, StringSplitOptions.RemoveEmptyEntries).Where(p => p != "as").ToArray();
                if (ps.Length == 2)
                {
                    dics.Add(ps[0].Trim(), ps[1].Trim());
                }
                else if (ps.Length == 1)
                {
                    dics.Add(ps[0].Trim(), ps[0].Trim());
                }
            }
            return dics;
        }
        #endregion

    }
}
