using ICSharpCode.SharpZipLib.Zip;

namespace ICSharpCode.SharpZipLib.Tools
{
    /// <summary>
    /// 压缩包解压(交由 SharpZipLib 的 FastZip 处理)
    /// </summary>
    public class UnZipClass
    {
        /// <summary>
        /// 将压缩包解压到文件夹(不存在时创建),含子文件夹
        /// </summary>
        /// <param name="_zipFileName">压缩包文件名</param>
        /// <param name="_targetPath">解压到的文件夹</param>
        public void UnZip(string _zipFileName, string _targetPath)
        {
            new FastZip().ExtractZip(_zipFileName, _targetPath, null);
        }
    }
}
