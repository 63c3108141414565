using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace ICSharpCode.SharpZipLib.Tools
{
    /// <summary>
    /// 文件夹压缩(交由 SharpZipLib 的 FastZip 处理)
    /// </summary>
    public class ZipClass
    {
        /// <summary>
        /// 压缩文件夹及其子文件夹,条目名称为相对该文件夹的路径
        /// </summary>
        /// <param name="_srcPath">源文件夹</param>
        /// <param name="_zipFileName">压缩包文件名</param>
        /// <param name="_level">压缩级别(0-9)</param>
        public void ZipDir(string _srcPath, string _zipFileName, int _level)
        {
            FastZip l_fastZip = new FastZip();
            l_fastZip.CompressionLevel = (Deflater.CompressionLevel)_level;
            l_fastZip.CreateZip(_zipFileName, _srcPath, true, null);
        }
    }
}
