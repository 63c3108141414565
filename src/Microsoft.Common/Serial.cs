/*
 * Converts objects to and from BinaryFormatter form held in byte arrays, MemoryStreams or files,
 * and makes deep copies by a round trip. SaveObjectBytes builds on SaveObjectMS,
 * ReadObject(byte[]) on ReadObject(MemoryStream), and both Copy methods on that pair. A
 * SerializationException is rethrown with a Chinese prefix and only the original message; other
 * exceptions pass through unchanged. Every object in a saved graph must be marked [Serializable].
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Microsoft.Common
{
    /// <summary>
    /// 序列化对象的能力,以及反序列化的能力
    /// </summary>
    public class Serial
    {
        /// <summary>
        /// 将对象以二进制流保存字节组
        /// </summary>
        /// <param name="_object"></param>
        /// <returns></returns>
        public static byte[] SaveObjectBytes(object _object)
        {
            MemoryStream _ms = SaveObjectMS(_object);
            // ToArray copies the whole buffer regardless of the stream's position, which Serialize
            // leaves at the end.
            byte[] bytes = _ms.ToArray();
            _ms.Close();
            return bytes;
        }

        /// <summary>
        /// 将对象以二进制流保存到内存流
        /// </summary>
        /// <param name="_object"></param>
        /// <returns></returns>
        public static MemoryStream SaveObjectMS(object _object)
        {
            // The returned stream is positioned at its end; ReadObject(MemoryStream) rewinds it
            // before reading.
            MemoryStream _ms = new MemoryStream();
            BinaryFormatter _bf = new BinaryFormatter();
            try
            {
                _bf.Serialize(_ms, _object);
            }
            catch (SerializationException e)
            {
                // Only the message is carried over; the original exception is not attached as
                // InnerException.
                throw new SerializationException("保存对象失败:" + e.Message);
            }
            return _ms;
        }
        /// <summary>
        /// 将对象以二进制格式保存到文件
        /// </summary>
        /// <param name="_object"></param>
        /// <param name="_override">是否重写文件存储</param>
        /// <returns>返回文件存储的路径</returns>
        public static string SaveObjectFile(object _object, bool _override)
        {
            return SaveObjectFile(_object, null, _override);
        }

        /// <summary>
        /// 将对象以二进制格式保存到文件
        /// </summary>
        /// <param name="_object"></param>
        /// <param name="_fileName"></param>
        /// <param name="_override">是否重写文件存储</param>
        /// <returns>返回文件存储的绝对路径</returns>
        public static string SaveObjectFile(object _object, string _fileName, bool _override)
        {
            // Without _override, an existing named file is returned as is and nothing is written,
            // so it keeps whatever content it had.
            if (!_override && _fileName != null && _fileName != "")
            {
                if (File.Exists(_fileName))
                {
                    return _fileName;
                }
            }

            if (_fileName == null || _fileName == "")
            {
                // GetTempFileName creates an empty file with a unique name, which FileMode.Create
                // below truncates and fills.
                _fileName = Path.GetTempFileName();
            }

            FileStream _file = new FileStream(_fileName, FileMode.Create);
            BinaryFormatter _bf = new BinaryFormatter();
            try
            {
                _bf.Serialize(_file, _object);
            }
            catch (SerializationException e)
            {
                throw new SerializationException("保存对象失败:" + e.Message);
            }
            finally
            {
                // Closed on every path; if Serialize fails, the truncated, partly written file
                // stays on disk.
                _file.Close();
            }
            return _fileName;
        }

        /// <summary>
        /// 将字节组还原成对象
        /// </summary>
        /// <param name="_bytes"></param>
        /// <returns></returns>
        public static object ReadObject(byte[] _bytes)
        {
            MemoryStream _ms = new MemoryStream(_bytes);
            return ReadObject(_ms);
        }

        /// <summary>
        /// 内存流还原成对象
        /// </summary>
        /// <param name="_ms"></param>
        /// <returns></returns>
        public static object ReadObject(MemoryStream _ms)
        {
            object _object = null;
            try
            {
                // Rewinding lets a stream straight from SaveObjectMS, still at its end, be read
                // from the start.
                _ms.Position = 0;
                BinaryFormatter _bf = new BinaryFormatter();
                _object = _bf.Deserialize(_ms);
            }
            catch (SerializationException e)
            {
                throw new SerializationException("取得对象失败:" + e.Message);
            }
            finally
            {
                // The caller's stream is closed here, even on failure, so it cannot be reused
                // afterwards.
                _ms.Close();
            }

            return _object;

        }

        /// <summary>
        /// 通过文件名称恢复对象
        /// </summary>
        /// <param name="_fileName"></param>
        /// <returns></returns>
        public static object ReadObject(string _fileName)
        {
            FileStream _file = new FileStream(_fileName, FileMode.Open, FileAccess.Read);
            object _object = null;
            try
            {
                BinaryFormatter _bf = new BinaryFormatter();
                _object = _bf.Deserialize(_file);
            }
            catch (SerializationException e)
            {
                throw new SerializationException("取得对象失败:" + e.Message);
            }
            finally
            {
                _file.Close();
            }
            return _object;
        }

        /// <summary>
        /// 将对象复制一个相同的对象返回
        /// </summary>
        /// <param name="_data"></param>
        /// <returns></returns>
        public static object Copy(object _data)
        {
            if (_data == null) return null;
            // Deep copy: every object reachable from _data is serialized and rebuilt, so the
            // result shares no references with the input.
            return Serial.ReadObject(Serial.SaveObjectBytes(_data));
        }

        /// <summary>
        /// 将对象复制一个相同的对象返回
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_data"></param>
        /// <returns></returns>
        public static List<T> Copy<T>(object _data) where T : class
        {
            if (_data == null) return null;
            // The as cast returns null when the copied object is not a List<T>, for instance an
            // array of T.
            return Serial.ReadObject(Serial.SaveObjectBytes(_data)) as List<T>;
        }
    }
}
