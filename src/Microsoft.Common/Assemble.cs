/*
 * Creates objects and invokes instance methods through reflection, either on a type or object
 * already in hand or on a class loaded by full name from an assembly file path. Every path-based
 * Call overload runs the same sequence: load the file with Assembly.LoadFrom, create the class
 * through its public parameterless constructor, then invoke the named method on that new instance.
 * Each call therefore works on a fresh object, and nothing is kept between calls. The binding
 * flags used throughout match public and non-public instance methods, but not static ones.
 */
using System;

namespace Microsoft.Common
{
    /// <summary>
    /// 动态加载程序集
    /// </summary>
    public class Assemble
    {
        /// <summary>
        /// 建立一个实例
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public static object CreateInstance(Type _type)
        {
            // Returns null instead of an instance for a null type and for anything that is not a
            // class, such as structs, enums or interfaces. It also returns null for any class
            // whose simple name is String, in any namespace, which covers System.String with its
            // lack of a parameterless constructor.
            if (_type == null || !_type.IsClass || (_type.Name == "String"))
            {
                return null;
            }
            // The type is looked up again by full name in its own assembly.
            // Assembly.CreateInstance calls the public parameterless constructor and returns null
            // when no type of that name is found.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(_type);
            return assembly.CreateInstance(_type.FullName);
        }

        /// <summary>
        /// 建立一个实例
        /// </summary>
        /// <param name="_list">List集合实体</param>
        /// <returns></returns>
        public static object CreateInstance(object _list)
        {
            // Takes the first generic argument of the object's runtime type, so a List<Foo> yields
            // a new Foo. A non-generic argument gives an empty array, and the index throws
            // IndexOutOfRangeException. A null argument throws NullReferenceException.
            Type itemType = _list.GetType().GetGenericArguments()[0];
            return CreateInstance(itemType);
        }

        /// <summary>
        /// 建立实例
        /// </summary>
        /// <param name="_assemblyFullName">程序集文件全路径名</param>
        /// <param name="_classFullName">类名包括类全路径</param>
        /// <returns></returns>
        public static object CreateInstance(string _assemblyFullName, string _classFullName)
        {
            // LoadFrom takes a file path, and the class name must be namespace-qualified. A name
            // not found in the file yields null rather than an exception.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(_assemblyFullName);
            return assembly.CreateInstance(_classFullName);
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="_assemblyFullName">程序集文件全路径名</param>
        /// <param name="_classFullName">类名包括类全路径</param>
        /// <param name="_methodName">方法名称</param>
        /// <param name="_para">要传入的参数</param>
        /// <returns>对象</returns>
        public static object Call(string _assemblyFullName, string _classFullName, string _methodName, object _para)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(_assemblyFullName);//加载了一个指定程序集
            // A class name not found in the file makes CreateInstance return null, so the GetType
            // call on the next line then throws NullReferenceException.
            object instance = assembly.CreateInstance(_classFullName);//创建实例
            Type type = instance.GetType();//得到实例类型
            // The single argument is wrapped in a one-element array, so a null _para still selects
            // a one-parameter method. A caller passing an object[] binds at compile time to the
            // overload below, whose array is spread over the method's parameters.
            return type.InvokeMember(_methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, instance, new object[] { _para });
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="_assemblyFullName">程序集文件全路径名</param>
        /// <param name="_classFullName">类名包括类全路径</param>
        /// <param name="_methodName">方法名称</param>
        /// <param name="_paraList">要传入的参数</param>
        /// <returns>对象</returns>
        public static object Call(string _assemblyFullName, string _classFullName, string _methodName, object[] _paraList)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(_assemblyFullName);//加载了一个指定程序集
            object instance = assembly.CreateInstance(_classFullName);//创建实例
            Type type = instance.GetType();//得到实例类型
            return type.InvokeMember(_methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, instance, _paraList);
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="_assemblyFullName">程序集文件全路径名</param>
        /// <param name="_classFullName">类名包括类全路径</param>
        /// <param name="_methodName">方法名称</param>
        /// <returns>对象</returns>
        public static object Call(string _assemblyFullName, string _classFullName, string _methodName)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(_assemblyFullName);//加载了一个指定程序集
            object instance = assembly.CreateInstance(_classFullName);//创建实例
            Type type = instance.GetType();//得到实例类型
            // Passing null as the argument array makes InvokeMember look for a method with no
            // parameters.
            return type.InvokeMember(_methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, instance, null);
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="_object">对象</param>
        /// <param name="_methodName">方法名称</param>
        /// <returns>对象</returns>
        public static object Call(object _object, string _methodName)
        {
            return _object.GetType().InvokeMember(_methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, _object, null);
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="_object">对象</param>
        /// <param name="_methodName">方法名称</param>
        /// <param name="_para">要传入的参数</param>
        /// <returns>对象</returns>
        public static object Call(object _object, string _methodName, object _para)
        {
            return _object.GetType().InvokeMember(_methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, _object, new object[] { _para });
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="_object">对象</param>
        /// <param name="_methodName">方法名称</param>
        /// <param name="_paraList">要传入的参数</param>
        /// <returns>对象</returns>
        public static object Call(object _object, string _methodName, object[] _paraList)
        {
            return _object.GetType().InvokeMember(_methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, _object, _paraList);
        }
    }

}
