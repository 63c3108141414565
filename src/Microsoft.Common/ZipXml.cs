/*
 * Wraps SharpZipLib to build and unpack zip archives on disk and in memory. GetZipFile writes one
 * file into a single-entry archive, and GetZipFileBytes reuses it and reads the result back. The
 * GetUnFile overloads extract every file entry, either to one given path or to paths under the
 * current directory checked by GetEntryPath. GetZipBytes and GetUnZipBytes form a single-entry
 * in-memory pair, and SaveObjectZip and ReadObjectZip chain them with SerialXml serialization,
 * while whole-directory work goes to the library's ZipClass and UnZipClass.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Tools;


namespace Microsoft.Common
{
    /// <summary>
    /// 压缩解压缩工具类
    /// </summary>
    public class ZipXml
    {
        /// <summary>
        /// 将源文件压缩为zip文件，并返回zip文件名
        /// </summary>
        /// <param name="_sourceFileName">源文件</param>
        /// <param name="_zipFileName">zip文件名， 比如：message.zip </param>
        /// <param name="_targetFileName">目标文件名，比如：message.xml</param>
        /// <param name="_writeSize">压缩后的二进制文件的缓冲存储器大小，比如：2048</param>
        /// <returns>zip文件名</returns>
        public static string GetZipFile(string _sourceFileName, string _zipFileName, string _targetFileName, int _writeSize)
        {
            System.GC.Collect();
            //压缩输入流
            using (FileStream fileStreamIn = new FileStream(_sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                //压缩输出流
                if (File.Exists(_zipFileName))
                {
                    // An existing zip is deleted so that opening with FileMode.Append below starts
                    // from an empty file instead of adding to old content.
                    File.Delete(_zipFileName);
                }
                //写压缩文件  
                using (FileStream fileStreamOut = new FileStream(_zipFileName, FileMode.Append))
                using (ZipOutputStream zipFile = new ZipOutputStream(fileStreamOut))
                {
                    //压缩实体、压缩项
                    ZipEntry entry = new ZipEntry(_targetFileName);
                    // The archive holds one entry, named by _targetFileName rather than by the
                    // source file name.
                    zipFile.PutNextEntry(entry);
                    int readSize = 0;
                    // _writeSize sets the chunk size. A value of 0 makes the first Read return 0
                    // and writes an empty entry, and a negative value throws when the buffer is
                    // allocated.
                    byte[] buffer = new byte[_writeSize];
                    int fileSize = 0;
                    // 向zip文件内写内容
                    while ((readSize = fileStreamIn.Read(buffer, 0, _writeSize)) > 0)
                    {
                        fileSize += readSize;
                        // Only the bytes actually read are written, so a short final chunk is not
                        // padded. Disposing ZipOutputStream at the end of its using block finishes
                        // the archive before the file stream closes.
                        zipFile.Write(buffer, 0, readSize);
                    }
                }
            }
            //返回zip文件名
            return _zipFileName;
        }

        /// <summary>
        /// 将源文件压缩为zip文件，并以二进制文件返回
        /// </summary>
        /// <param name="_sourceFileName">源文件</param>
        /// <param name="_zipFileName">zip文件名， 比如：message.zip </param>
        /// <param name="_targetFileName">目标文件名，比如：message.xml</param>
        /// <param name="_writeSize">压缩后的二进制文件的缓冲存储器大小，比如：2048</param>
        /// <returns>zip文件的二进制数组</returns>
        public static byte[] GetZipFileBytes(string _sourceFileName, string _zipFileName, string _targetFileName, int _writeSize)
        {
            // Leaves the zip file on disk at _zipFileName, then reads it back into a byte array
            // sized to the file's length.
            GetZipFile(_sourceFileName, _zipFileName, _targetFileName, _writeSize);
            FileStream FileStreamOut = new FileStream(_zipFileName, FileMode.Open, FileAccess.Read);
            byte[] BytesOut = new byte[FileStreamOut.Length];
            FileStreamOut.Read(BytesOut, 0, BytesOut.Length);
            FileStreamOut.Close();
            return BytesOut;

        }

        /// <summary>
        /// zip文件解压缩
        /// </summary>
        /// <param name="_zipFileName">zip文件名， 比如：message.zip</param>
        public static void GetUnFile(string _zipFileName)
        {
            // A null target means each entry is extracted under the current directory at its own
            // archive path.
            GetUnFile(_zipFileName, null);
        }
        /// <summary>
        /// zip文件解压缩
        /// </summary>
        /// <param name="_zipFileName">zip文件名， 比如：message.zip</param>
        /// <param name="_targetFileName">解压出来的目标文件</param>
        public static void GetUnFile(string _zipFileName, string _targetFileName)
        {
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(_zipFileName)))
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Directory entries have an empty file-name part and are skipped; the folders
                    // are created below from the paths of file entries.
                    string entryFileName = Path.GetFileName(theEntry.Name);
                    if (entryFileName != String.Empty)
                    {
                        // With a given target, every file entry is written to that same path and
                        // File.Create overwrites it, so in a multi-entry archive the last entry
                        // wins; the target's folder must already exist.
                        string fileName = _targetFileName;
                        if (fileName == null)
                        {
                            fileName = GetEntryPath(theEntry.Name);
                            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                        }
                        using (FileStream streamWriter = File.Create(fileName))
                        {
                            int size = 2048;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                // Reads the current entry's decompressed bytes in 2048-byte chunks
                                // until that entry ends.
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// zip文件解压缩
        /// </summary>
        /// <param name="_zipFileBytes">zip文件二进制数组</param>
        public static void GetUnFile(byte[] _zipFileBytes)
        {
            GetUnFile(_zipFileBytes, null);
        }
        /// <summary>
        /// zip文件解压缩
        /// </summary>
        /// <param name="_zipFileBytes">zip文件二进制数组</param>
        /// <param name="_targetFileName">解压出来的目标文件</param>
        public static void GetUnFile(byte[] _zipFileBytes, string _targetFileName)
        {
            // The extraction logic matches the file-name overload; only the source stream differs.
            MemoryStream mem = new MemoryStream(_zipFileBytes);
            using (ZipInputStream s = new ZipInputStream(mem))
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string entryFileName = Path.GetFileName(theEntry.Name);
                    if (entryFileName != String.Empty)
                    {
                        string fileName = _targetFileName;
                        if (fileName == null)
                        {
                            fileName = GetEntryPath(theEntry.Name);
                            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                        }
                        using (FileStream streamWriter = File.Create(fileName))
                        {
                            int size = 2048;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 取得压缩项在当前目录下的完整路径
        /// </summary>
        /// <param name="_entryName">压缩项名称</param>
        /// <returns>完整路径</returns>
        internal static string GetEntryPath(string _entryName)
        {
            // Entries resolve against the current directory, so where files land depends on the
            // process working directory at call time.
            string basePath = Path.GetFullPath(Directory.GetCurrentDirectory());
            // The trailing separator makes the prefix test below exact: without it, a base of
            // C:\app would also accept C:\app2\x.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses .. segments, so an entry such as ../x.xml resolves above
            // basePath and fails the case-insensitive prefix check.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, _entryName));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Zip entry path is outside the target folder: " + _entryName);
            }
            return fullPath;
        }

        /// <summary>
        /// 压缩字节数组
        /// </summary>
        /// <param name="_unZipBytes">压缩以前的字节数组</param>
        /// <returns>压缩之后的字节数组</returns>
        public static byte[] GetZipBytes(byte[] _unZipBytes)
        {
            MemoryStream ms = new MemoryStream();
            ZipOutputStream z = new ZipOutputStream(ms);
            // The entry name is fixed; GetUnZipBytes reads whatever the first entry is, so the
            // name is not needed when unpacking.
            ZipEntry entry = new ZipEntry("dummyfile.tmp");
            z.PutNextEntry(entry);
            z.Write(_unZipBytes, 0, _unZipBytes.Length);
            // Close finishes the archive before ToArray, so the returned bytes hold the complete
            // zip; ToArray still works on a closed MemoryStream.
            z.Close();
            byte[] buffer = ms.ToArray();
            ms.Close();
            return buffer;
        }
        /// <summary>
        /// 非压缩字节数组
        /// </summary>
        /// <param name="_zipBytes">压缩以后的字节数组</param>
        /// <returns>压缩以前的字节数组</returns>
        public static byte[] GetUnZipBytes(byte[] _zipBytes)
        {
            MemoryStream ms = new MemoryStream(_zipBytes);
            ZipInputStream myZip = new ZipInputStream(ms);
            ZipEntry theEntry = myZip.GetNextEntry();
            // An archive with no entries yields null.
            if (theEntry == null) return null;
            // The buffer is sized from the first entry's recorded Size and filled one byte at a
            // time; any later entries are ignored.
            byte[] buffer = new byte[theEntry.Size];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = (byte)myZip.ReadByte();
            }
            myZip.Close();
            ms.Close();
            return buffer;
        }
        /// <summary>
        /// 将对象储存到字节数组中，然后压缩
        /// </summary>
        /// <param name="_object">储存的对象</param>
        /// <returns>压缩以后的字节数组</returns>
        public static byte[] SaveObjectZip(object _object)
        {
            // The object is serialized by SerialXml.SaveObjectBytes and then wrapped as a single
            // zip entry by GetZipBytes.
            byte[] objectBytes = SerialXml.SaveObjectBytes(_object);
            return GetZipBytes(objectBytes);
        }
        /// <summary>
        /// 获取压缩的字节数组，然后解压缩，反序列化
        /// </summary>
        /// <param name="_zipBytes">压缩的字节数组</param>
        /// <param name="_type">对象的类型</param>
        /// <returns>还原后的对象</returns>
        public static object ReadObjectZip(byte[] _zipBytes, Type _type)
        {
            byte[] objectBytes = GetUnZipBytes(_zipBytes);
            // Reverses SaveObjectZip: unzips the first entry with GetUnZipBytes, then deserializes
            // it with SerialXml.ReadObject as _type.
            return SerialXml.ReadObject(objectBytes, _type);
        }
        /// <summary>
        /// 压缩目录下的所有目录和文件
        /// </summary>
        /// <param name="_srcPath">源目录</param>
        /// <param name="_zipFileName">压缩包文件名，比如：D:\\Z.ZIP</param>
        public static void GetZipDir(string _srcPath, string _zipFileName)
        {
            ICSharpCode.SharpZipLib.Tools.ZipClass z = new ICSharpCode.SharpZipLib.Tools.ZipClass();
            // Delegates directory compression to the library's ZipClass.
            z.ZipDir(_srcPath, _zipFileName, 1);
        }
        /// <summary>
        /// 解压缩压缩包
        /// </summary>
        /// <param name="_zipFileName">压缩包文件名，比如：D:\\Z.ZIP</param>
        /// <param name="_targetPath">解压缩后的目录</param>
        public static void GetUnZipDir(string _zipFileName, string _targetPath)
        {
            UnZipClass z = new UnZipClass();
            // Delegates extraction into _targetPath to the library's UnZipClass.
            z.UnZip(_zipFileName, _targetPath);
        }
    }


}
