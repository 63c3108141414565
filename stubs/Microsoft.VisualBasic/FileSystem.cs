// 替代件(stand-in):Debian 的 Mono 没有运行时的 Microsoft.VisualBasic.dll,NuGet 的 Microsoft.VisualBasic 包也没有 FileSystem,
// 这里只提供 Microsoft.Common 的 FileTransaction 调用的 FileSystem.Rename,由本项目自己编写,真实地完成文件或文件夹的重命名/移动。
using System.IO;

namespace Microsoft.VisualBasic
{
    /// <summary>
    /// 文件系统操作(只含 FileTransaction 用到的成员)
    /// </summary>
    public static class FileSystem
    {
        /// <summary>
        /// 重命名或移动文件、文件夹;新名称已存在时抛出 IOException
        /// </summary>
        /// <param name="OldPath">原有的文件或文件夹</param>
        /// <param name="NewPath">新的名称(可含别的目录)</param>
        public static void Rename(string OldPath, string NewPath)
        {
            if (Directory.Exists(OldPath))
            {
                Directory.Move(OldPath, NewPath);
            }
            else
            {
                File.Move(OldPath, NewPath);
            }
        }
    }
}
