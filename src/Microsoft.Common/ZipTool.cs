/*
 * Compresses and extracts data in Zip format with SharpZipLib. GetZipFile streams one file into a
 * new single-entry archive and GetZipFileBytes reads that archive back into memory, while the
 * GetUnFile overloads extract every file entry from an archive on disk or in a byte array.
 * GetZipBytes and GetUnZipBytes do a single-entry round trip entirely in memory, and SaveObjectZip
 * and ReadObjectZip put Serial's binary serialization in front of them. The directory methods hand
 * the work to SharpZipLib's ZipClass and UnZipClass.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Tools;


namespace Microsoft.Common
{
    /// <summary>
    /// 压缩解压处理工具
    /// </summary>
    public class ZipTool
    {
        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="_sourceFileName">源文件资源名称</param>
        /// <param name="_zipFileName">压缩保存名称</param>
        /// <param name="_targetFileName">压缩的文件名为什么,解压的时候给出相应提示</param>
        /// <param name="_writeSize">每次压缩的大小</param>
        /// <returns>返回压缩后的文件名称,如果为空,则压缩失败</returns>
        public static string GetZipFile(string _sourceFileName, string _zipFileName, string _targetFileName, int _writeSize)
        {
            GC.Collect();
            // FileShare.ReadWrite lets the source be opened even while another handle has it open
            // for writing.
            using (FileStream _sourceFile = new FileStream(_sourceFileName, FileMode.Open,
                 FileAccess.Read, FileShare.ReadWrite))
            {
                // The old archive is deleted so that the Append mode below starts a fresh file
                // instead of adding to old bytes.
                if (File.Exists(_zipFileName))
                {
                    File.Delete(_zipFileName);
                }
                using (FileStream _zipFile = new FileStream(_zipFileName, FileMode.Append))
                using (ZipOutputStream _os = new ZipOutputStream(_zipFile))
                {
                    // The entry is named _targetFileName, not the source path, so that name is
                    // what extraction sees.
                    _os.PutNextEntry(new ZipEntry(_targetFileName));//创建零时文件
                    int _readSize = 0;
                    byte[] data = new byte[_writeSize];
                    int _length = 0;
                    // Copies in chunks of _writeSize bytes: a 5000-byte file with _writeSize 2048
                    // reads 2048, 2048 and 904 bytes, then 0 ends the loop; a _writeSize of 0
                    // reads nothing and leaves the entry empty.
                    while ((_readSize = _sourceFile.Read(data, 0, _writeSize)) > 0)
                    {
                        _length += _readSize;
                        _os.Write(data, 0, _readSize);
                    }
                }
            }
            // The name passed in is returned unchanged; failures surface as exceptions.
            return _zipFileName;
        }

        /// <summary>
        /// 压缩文件,返回压缩文件的字节
        /// </summary>
        /// <param name="_sourceFileName"></param>
        /// <param name="_zipFileName"></param>
        /// <param name="_targetFileName"></param>
        /// <param name="_writeSize"></param>
        /// <returns></returns>
        public static byte[] GetZipFileBytes(string _sourceFileName, string _zipFileName, string _targetFileName, int _writeSize)
        {
            GetZipFile(_sourceFileName, _zipFileName, _targetFileName, _writeSize);
            // The archive file is left on disk after its bytes are read in a single Read call.
            FileStream _file = new FileStream(_zipFileName, FileMode.Open, FileAccess.Read);
            byte[] _bytes = new byte[_file.Length];
            _file.Read(_bytes, 0, _bytes.Length);
            _file.Close();
            return _bytes;
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="_zipFileName">压缩文件的名称</param>
        public static void GetUnFile(string _zipFileName)
        {
            // Passing null sends each entry to the path ZipXml.GetEntryPath derives from its name.
            GetUnFile(_zipFileName, null);
        }


        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="_zipFileName">压缩文件的名称</param>
        /// <param name="_targetFileName">解压后的文件名</param>
        public static void GetUnFile(string _zipFileName, string _targetFileName)
        {
            using (ZipInputStream _s = new ZipInputStream(File.OpenRead(_zipFileName)))
            {
                ZipEntry _theEntry;

                while ((_theEntry = _s.GetNextEntry()) != null)
                {
                    // Directory entries have an empty file name and are skipped; their folders
                    // come from CreateDirectory below.
                    string _fileName = Path.GetFileName(_theEntry.Name);

                    if (_fileName != String.Empty)
                    {
                        // A given _targetFileName receives every file entry in turn, and
                        // File.Create truncates it each time, so only the last entry's content
                        // remains.
                        string _entryFileName = _targetFileName;
                        if (_entryFileName == null)
                        {
                            // CreateDirectory builds any missing folders of the derived path and
                            // does nothing if they already exist.
                            _entryFileName = ZipXml.GetEntryPath(_theEntry.Name);
                            Directory.CreateDirectory(Path.GetDirectoryName(_entryFileName));
                        }
                        using (FileStream _streamWriter = File.Create(_entryFileName))
                        {
                            int _size = 2048;
                            byte[] data = new byte[_size];
                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, not of the whole
                                // archive; GetNextEntry then moves on to the next one.
                                _size = _s.Read(data, 0, data.Length);
                                if (_size > 0)
                                {
                                    _streamWriter.Write(data, 0, _size);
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
        /// 解开压缩文件
        /// </summary>
        /// <param name="_zipFileBytes">压缩文件的字节组</param>
        public static void GetUnFile(byte[] _zipFileBytes)
        {
            GetUnFile(_zipFileBytes, null);
        }


        /// <summary>
        /// 解开压缩文件
        /// </summary>
        /// <param name="_zipFileBytes">压缩文件的字节组</param>
        /// <param name="_targetFileName">解开压缩包后保存的文件名</param>
        public static void GetUnFile(byte[] _zipFileBytes, string _targetFileName)
        {
            // Same extraction as the file-based overload, with the archive read from memory.
            MemoryStream _ms = new MemoryStream(_zipFileBytes);
            using (ZipInputStream _s = new ZipInputStream(_ms))
            {
                ZipEntry _theEntry;

                while ((_theEntry = _s.GetNextEntry()) != null)
                {
                    string _fileName = Path.GetFileName(_theEntry.Name);

                    if (_fileName != String.Empty)
                    {
                        string _entryFileName = _targetFileName;
                        if (_entryFileName == null)
                        {
                            _entryFileName = ZipXml.GetEntryPath(_theEntry.Name);
                            Directory.CreateDirectory(Path.GetDirectoryName(_entryFileName));
                        }
                        using (FileStream _streamWriter = File.Create(_entryFileName))
                        {
                            int _size = 2048;
                            byte[] data = new byte[_size];
                            while (true)
                            {
                                _size = _s.Read(data, 0, data.Length);
                                if (_size > 0)
                                {
                                    _streamWriter.Write(data, 0, _size);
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
        /// 压缩字节组
        /// </summary>
        /// <param name="_unZipBytes">将要被压缩的字节组</param>
        /// <returns>返回压缩后的字节组</returns>
        public static byte[] GetZipBytes(byte[] _unZipBytes)
        {

            MemoryStream _ms = new MemoryStream();
            ZipOutputStream _os = new ZipOutputStream(_ms);
            // The fixed entry name does not matter on the way back, since GetUnZipBytes reads only
            // the first entry.
            _os.PutNextEntry(new ZipEntry("dummyfile.tmp"));//创建零时文件
            _os.Write(_unZipBytes, 0, _unZipBytes.Length);
            // Closing finishes the archive, writing its central directory, before the bytes are
            // taken; MemoryStream.ToArray still works after the stream is closed.
            _os.Close();
            byte[] bytes = _ms.ToArray();
            _ms.Close();
            return bytes;

        }

        /// <summary>
        /// 解压字节组
        /// </summary>
        /// <param name="_zipBytes">压缩的字节组</param>
        /// <returns>返回解压后的字节组</returns>
        public static byte[] GetUnZipBytes(byte[] _zipBytes)
        {
            MemoryStream _ms = new MemoryStream(_zipBytes);
            ZipInputStream _s = new ZipInputStream(_ms);
            // Only the first entry is read; an archive with no entries yields null.
            ZipEntry _theEntry = _s.GetNextEntry();
            if (_theEntry == null)
            {
                return null;
            }
            // The output buffer is sized from the entry's recorded Size and filled one ReadByte at
            // a time.
            byte[] _outBytes = new byte[_theEntry.Size];
            for (long _i = 0; _i < _outBytes.LongLength; _i++)
            {
                _outBytes[_i] = (byte)_s.ReadByte();
            }
            _s.Close();
            _ms.Close();
            return _outBytes;
        }


        /// <summary>
        /// 将数据对象压缩成内存流
        /// </summary>
        /// <param name="_object"></param>
        public static byte[] SaveObjectZip(object _object)
        {
            // The result is the serialized object packed as a single zip entry, readable by
            // ReadObjectZip.
            byte[] _objectBytes = Serial.SaveObjectBytes(_object);
            //压缩
            return ZipTool.GetZipBytes(_objectBytes);
        }

        /// <summary>
        /// 从字节中重新读取对象
        /// </summary>
        /// <param name="_zipBytes"></param>
        /// <returns></returns>
        public static object ReadObjectZip(byte[] _zipBytes)
        {
            //解压
            byte[] _objectBytes = ZipTool.GetUnZipBytes(_zipBytes);
            // The first entry's bytes, once decompressed, are deserialized with Serial.ReadObject.
            return Serial.ReadObject(_objectBytes);
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="_srcPath">文件夹路径</param>
        /// <param name="_zipFileName">压缩后的文件路径</param>
        public static void GetZipDir(string _srcPath, string _zipFileName)
        {
            ICSharpCode.SharpZipLib.Tools.ZipClass c = new ICSharpCode.SharpZipLib.Tools.ZipClass();
            c.ZipDir(_srcPath, _zipFileName, 1);
        }

        /// <summary>
        /// 解压缩文件夹
        /// </summary>
        /// <param name="_zipFileName">压缩文件名称</param>
        /// <param name="_targetPath">解压缩的路径名称</param>
        public static void GetUnZipDir(string _zipFileName, string _targetPath)
        {
            UnZipClass c = new UnZipClass();
            c.UnZip(_zipFileName, _targetPath);
        }
    }
}
