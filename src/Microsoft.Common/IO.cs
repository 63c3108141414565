using System.IO;

namespace Microsoft.Common
{
    /// <summary>
    /// 文件读写
    /// </summary>
    public class IO
    {
        /// <summary>
        /// 读取文件的全部字节
        /// </summary>
        /// <param name="_fileName">文件名</param>
        /// <returns>文件的字节组</returns>
        public static byte[] GetBytes(string _fileName)
        {
            return File.ReadAllBytes(_fileName);
        }
    }
}
