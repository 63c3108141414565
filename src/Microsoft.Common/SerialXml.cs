/*
 * Converts any object to and from XML with XmlSerializer, using a byte array, a MemoryStream or a
 * file. Saving to bytes builds on saving to a stream. Reading from bytes wraps the bytes in a
 * stream and passes them to the stream reader. An error thrown inside Serialize or Deserialize is
 * rethrown as a plain Exception that keeps only the original message behind a fixed prefix. A null
 * object fails at GetType before any of that wrapping applies.
 */
#region 导入的函数库
using System;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace Microsoft.Common
{
    /// <summary>
    /// XML序列化操作类
    /// </summary>
    public class SerialXml
    {
        /// <summary>
        /// 保存对象到字节流
        /// </summary>
        /// <param name="_object">对象</param>
        /// <returns>Byte数组</returns>
        public static byte[] SaveObjectBytes(object _object)
        {
            // The returned stream sits at its end after serializing, but ToArray copies the whole
            // buffer whatever the position, so no rewind is needed here.
            MemoryStream l_memoryStream = SaveObjectMS(_object);
            byte[] l_bytes = l_memoryStream.ToArray();
            l_memoryStream.Close();

            return l_bytes;
        }

        /// <summary>
        /// 保存对象到内存流
        /// </summary>
        /// <param name="_object">对象</param>
        /// <returns>内存流</returns>
        public static MemoryStream SaveObjectMS(object _object)
        {
            // The caller owns this stream and must close it. Its Position is left at the end of
            // the XML, which is why ReadObject(MemoryStream) rewinds to 0 before reading.
            MemoryStream l_memoryStream = new MemoryStream();
            // The serializer is built from the runtime type, so the XML root matches the actual
            // object. A failure while constructing it happens outside the try and is not wrapped.
            XmlSerializer mySerializer = new XmlSerializer(_object.GetType());
            try
            {
                mySerializer.Serialize(l_memoryStream, _object);
            }
            catch (Exception ex)
            {
                throw new Exception("保存对象失败:" + ex.Message);
            }
            return l_memoryStream;
        }

        /// <summary>
        /// 保存对象到临时文件
        /// </summary>
        /// <param name="_object">对象</param>
        /// <returns>文件名</returns>
        public static string SaveObjectFile(object _object, bool _override)
        {
            // Passing null as the file name makes the full overload generate a temporary file
            // path.
            return SerialXml.SaveObjectFile(_object, null, _override);
        }

        /// <summary>
        /// 保存对象到文件
        /// </summary>
        /// <param name="_object">对象</param>
        /// <returns>文件名</returns>
        public static string SaveObjectFile(object _object, string _fileName, bool _override)
        {
            //保存到指定文件
            if (!_override && _fileName != null && _fileName != "")
            {
                //存在该文件
                if (System.IO.File.Exists(_fileName))
                {
                    // With overwrite off and a named file that already exists, the existing name
                    // is returned untouched and the object is not written at all.
                    return _fileName;
                }
            }

            //生成临时文件名
            if (_fileName == null || _fileName == "")
            {
                // GetTempFileName creates an empty file on disk. FileMode.Create below then
                // truncates and reuses it.
                _fileName = Path.GetTempFileName();
            }

            XmlSerializer mySerializer = new XmlSerializer(_object.GetType());
            FileStream l_fileStream = new FileStream(_fileName, FileMode.Create);
            try
            {
                mySerializer.Serialize(l_fileStream, _object);
            }
            catch (Exception ex)
            {
                throw new Exception("保存对象失败:" + ex.Message);
            }
            finally
            {
                l_fileStream.Close();
            }
            return _fileName;
        }

        /// <summary>
        /// 从字节流中读取对象
        /// </summary>
        /// <param name="_bytes">字节流</param>
        /// <returns>对象</returns>
        public static object ReadObject(Byte[] _bytes, Type _type)
        {
            MemoryStream l_memoryStream = new MemoryStream(_bytes);
            return ReadObject(l_memoryStream, _type);
        }

        /// <summary>
        /// 从内存流中读取对象
        /// </summary>
        /// <param name="_ms">内存流</param>
        /// <returns>对象</returns>
        public static object ReadObject(MemoryStream _ms, Type _type)
        {
            object l_object = null;

            try
            {
                // The rewind is required because a stream fresh from SaveObjectMS is positioned at
                // its end. The finally block closes the stream, so the caller's MemoryStream
                // cannot be used afterwards.
                _ms.Position = 0;
                XmlSerializer ser = new XmlSerializer(_type);
                l_object = ser.Deserialize(_ms);
            }
            catch (Exception ex)
            {
                throw new Exception("取得对象失败:" + ex.Message);
            }
            finally
            {
                _ms.Close();
            }
            return l_object;
        }

        /// <summary>
        /// 从文件中读取对象
        /// </summary>
        /// <param name="_fileName">文件名</param>
        /// <returns>对象</returns>
        public static object ReadObject(string _fileName, Type _type)
        {
            // The file is opened outside the try, so a missing file surfaces as the FileStream's
            // own exception rather than the prefixed one.
            FileStream l_fileStream = new FileStream(_fileName, FileMode.Open, FileAccess.Read);
            object l_object = null;

            try
            {
                XmlSerializer ser = new XmlSerializer(_type);
                l_object = ser.Deserialize(l_fileStream);
            }
            catch (Exception ex)
            {
                throw new Exception("取得对象失败:" + ex.Message);
            }
            finally
            {
                l_fileStream.Close();
            }
            return l_object;
        }
    }
}
