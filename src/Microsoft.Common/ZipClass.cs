/*
 * Compresses and extracts files, folders and byte arrays with SharpZipLib, reporting progress
 * through three delegate fields. GetZipFile, GetUnZipFile with a file name and GetUnZipDir each
 * follow the same path. They reset the shared start time and last-report second, take a size from
 * the file on disk and raise BeginProcess. They then stream the data through ZipEntry or
 * UnZipEntry, which raise Processing at most once per whole second, and finally raise EndProcess.
 * These fields live on the instance, so a call that starts overwrites the figures of any earlier
 * one. Extraction paths go through GetEntryPath, which refuses entries landing outside the target
 * folder.
 */
#region 导入的函数库
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
#endregion

namespace Microsoft.Common
{
    /// <summary>
    /// 压缩解压过程参数
    /// </summary>
    public class ZipArgs : EventArgs
    {
        #region 私有属性
        /// <summary>
        /// ZipClass fills these figures in before each event. Size is a file length in bytes,
        /// Seconds and SpanSeconds are whole seconds, and Speed is bytes per second.
        /// </summary>
        private long m_Size = 0;
        private long m_ProcessedInSize = 0;
        private long m_ProcessedOutSize = 0;
        private int m_Seconds = 0;
        private int m_TotalSeconds = 0;
        private int m_WaitSeconds = 0;
        private int m_Speed = 0;
        private int m_SpanSeconds = 0;
        #endregion

        #region 公共属性
        /// <summary>
        /// 文件总大小;
        /// </summary>
        public long Size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// 已经压缩或解压的大小
        /// </summary>
        public long ProcessedInSize
        {
            get { return m_ProcessedInSize; }
            set { m_ProcessedInSize = value; }
        }

        /// <summary>
        /// 已经输出的大小
        /// </summary>
        public long ProcessedOutSize
        {
            get { return m_ProcessedOutSize; }
            set { m_ProcessedOutSize = value; }
        }

        /// <summary>
        /// 已经过的秒数
        /// </summary>
        public int Seconds
        {
            get { return m_Seconds; }
            set { m_Seconds = value; }
        }

        /// <summary>
        /// 总共应该使用的秒数
        /// </summary>
        public int TotalSeconds
        {
            get { return m_TotalSeconds; }
            set { m_TotalSeconds = value; }
        }

        /// <summary>
        /// 等待的秒数
        /// </summary>
        public int WaitSeconds
        {
            get { return m_WaitSeconds; }
            set { m_WaitSeconds = value; }
        }
        
        /// <summary>
        /// 速度
        /// </summary>
        public int Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        /// <summary>
        /// 距离上一次事件的时间间隔
        /// </summary>
        public int SpanSeconds
        {
            get { return m_SpanSeconds; }
            set { m_SpanSeconds = value; }
        }
        #endregion

    }
    
    /// <summary>
    /// 压缩解压过程事件
    /// </summary>
    public delegate void ZipHandler(object sender, ZipArgs e);

    /// <summary>
    /// 大文件压缩操作类
    /// </summary>
    public class ZipClass
    {
        #region 私有属性
        /// <summary>
        /// Holds the length of the file being processed. It is set at the start of an operation
        /// only when that file exists; otherwise the value from the previous operation stays.
        /// </summary>
        private long m_fileSize = 0;
        /// <summary>
        /// Holds the whole second of the last Processing report. It is reset to 0 at each start, so
        /// the first report comes only once at least one second has passed.
        /// </summary>
        private int m_lastSeconds = 0;
        /// <summary>
        /// Marks the start of the current operation; Seconds in every event is measured from here.
        /// </summary>
        private DateTime m_startTime;
        #endregion

        #region 事件定义
        /// <summary>
        /// These are public delegate fields rather than events, so a caller may assign or invoke
        /// them directly. Each is checked for null before being raised.
        /// </summary>
        public ZipHandler BeginProcess;
        public ZipHandler Processing;
        public ZipHandler EndProcess;
        #endregion

        #region 公共函数

        /// <summary>
        /// 文件压缩处理
        /// </summary>
        /// <param name="_sourceFileName">源文件名</param>
        /// <param name="_zipFileName">目标文件名</param>
        /// <param name="_writeSize">每次写进度的文件大小</param>
        /// <returns>压缩后的文件</returns>
        public string GetZipFile(string _sourceFileName, string _zipFileName, int _writeSize)
        {
            m_startTime = DateTime.Now;
            m_lastSeconds = 0;
            if (System.IO.File.Exists(_sourceFileName))
            {
                FileInfo l_fi = new FileInfo(_sourceFileName);
                m_fileSize = l_fi.Length;
            }

            //触发开始处理事件
            if (BeginProcess != null)
            {
                ZipArgs l_za = new ZipArgs();
                l_za.Size = m_fileSize;
                BeginProcess(this, l_za);
            }
            //进行压缩处理
            GC.Collect();
            // The old archive is deleted because the stream below opens in Append mode, which
            // would otherwise write after its bytes.
            if (File.Exists(_zipFileName))
            {
                //对同名的压缩文件删除, 防止加到原压缩文件中
                File.Delete(_zipFileName);
            }

            // FileMode.Append on a path that was just deleted creates a new, empty file.
            FileStream l_zipFileStream = new FileStream(_zipFileName, FileMode.Append);
            ZipOutputStream l_zipOutputStream = new ZipOutputStream(l_zipFileStream);

            try
            {
                // Writes one entry named after the source file, raising Processing as blocks are
                // copied.
                ZipEntry(l_zipOutputStream, _sourceFileName, _writeSize, "file");
            }
            finally
            {
                // Closing the ZipOutputStream finishes the archive, including its central
                // directory, so it has to come before the file stream is closed.
                l_zipOutputStream.Close();
                l_zipFileStream.Close();
            }

            //触发结束处理事件
            if (EndProcess != null)
            {
                // EndProcess reports the whole file as processed with zero seconds left,
                // regardless of what the last Processing event said.
                int l_seconds = (int)(DateTime.Now - m_startTime).TotalSeconds;
                ZipArgs l_za = new ZipArgs();
                l_za.Size = m_fileSize;
                l_za.ProcessedInSize = m_fileSize;
                l_za.Seconds = l_seconds;
                l_za.WaitSeconds = 0;
                EndProcess(this, l_za);
            }

            return _zipFileName;
        }

        /// <summary>
        /// 文件压缩处理
        /// </summary>
        /// <param name="_sourceFileName">源文件名</param>
        /// <param name="_writeSize">每次写进度的文件大小</param>
        /// <returns>压缩后的文件Bytes</returns>
        public byte[] GetZipFileBytes(string _sourceFileName, int _writeSize)
        {
            // The archive is written next to the source with ".zip" appended and then read back
            // whole. That file stays on disk and replaces any earlier file of the same name.
            string l_tempFileName = _sourceFileName + ".zip";
            this.GetZipFile(_sourceFileName, l_tempFileName, _writeSize);
            //文件流
            FileStream l_File = new FileStream(l_tempFileName, FileMode.Open, FileAccess.Read);
            //读取文件的byte[]
            byte[] l_bytes = new byte[l_File.Length];
            l_File.Read(l_bytes, 0, l_bytes.Length);
            l_File.Close();

            return l_bytes;
        }

        /// <summary>
        /// 文件解压处理 [以压缩文件内的名为最终文件名]
        /// </summary>
        /// <param name="_zipFileName">压缩后的文件名</param>
        public void GetUnZipFile(string _zipFileName)
        {
            // A null target means each entry keeps its own name and folder path under the current
            // directory.
            this.GetUnZipFile(_zipFileName, null);
        }

        /// <summary>
        /// 文件解压处理
        /// </summary>
        /// <param name="_zipFileName">压缩后的文件名</param>
        /// <param name="_targetFileName">指定新文件名,为null则用默认名</param>
        public void GetUnZipFile(string _zipFileName, string _targetFileName)
        {
            m_startTime = DateTime.Now;
            m_lastSeconds = 0;
            if (System.IO.File.Exists(_zipFileName))
            {
                FileInfo l_fi = new FileInfo(_zipFileName);
                m_fileSize = l_fi.Length;
            }

            //触发开始处理事件
            if (BeginProcess != null)
            {
                ZipArgs l_za = new ZipArgs();
                l_za.Size = m_fileSize;
                BeginProcess(this, l_za);
            }
            ZipInputStream l_zipStream = new ZipInputStream(File.OpenRead(_zipFileName));
            try
            {
                ZipEntry l_zipEntry = null;
                // Entries are read in archive order. Each GetNextEntry positions the stream at
                // that entry's data, which UnZipEntry then consumes.
                while ((l_zipEntry = l_zipStream.GetNextEntry()) != null)
                {
                    string l_fileName = Path.GetFileName(l_zipEntry.Name);
                    // Entries whose name ends in a folder separator have no file name and are
                    // skipped. Folders are created as needed from the file paths instead.
                    if (l_fileName != string.Empty)
                    {
                        //指定目标文件名字
                        string l_targetFileName = _targetFileName;
                        // When a target name is given, every file entry is written to that one
                        // path, so in a multi-file archive only the last entry remains.
                        if (l_targetFileName == null)
                        {
                            // The entry name, which may hold subfolders, is resolved under the
                            // current directory and checked by GetEntryPath. Its folder is created
                            // first because File.Create does not create folders.
                            l_targetFileName = GetEntryPath(Directory.GetCurrentDirectory(), l_zipEntry.Name);
                            Directory.CreateDirectory(Path.GetDirectoryName(l_targetFileName));
                        }
                        UnZipEntry(l_zipStream, l_zipEntry, l_targetFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                l_zipStream.Close();
            }

            //触发结束处理事件
            if (EndProcess != null)
            {
                int l_seconds = (int)(DateTime.Now - m_startTime).TotalSeconds;
                ZipArgs l_za = new ZipArgs();
                l_za.Size = m_fileSize;
                l_za.ProcessedInSize = m_fileSize;
                l_za.Seconds = l_seconds;
                l_za.WaitSeconds = 0;
                EndProcess(this, l_za);
            }
        }

        /// <summary>
        /// 文件解压处理 [以压缩文件内的名为最终文件名]
        /// </summary>
        /// <param name="_zipFileBytes">压缩后的文件bytes</param>
        public void GetUnZipFile(byte[] _zipFileBytes)
        {
            this.GetUnZipFile(_zipFileBytes, null);
        }

        /// <summary>
        /// Handles entries the same way as the file overload, but reads from memory, raises no
        /// events and copies each entry in 2048-byte blocks.
        /// </summary>
        public void GetUnZipFile(byte[] _zipFileBytes, string _targetFileName)
        {
            MemoryStream l_ms = new MemoryStream(_zipFileBytes);
            ZipInputStream l_zipStream = new ZipInputStream(l_ms);

            ZipEntry l_entry = null;
            while ((l_entry = l_zipStream.GetNextEntry()) != null)
            {
                string l_fileName = Path.GetFileName(l_entry.Name);
                if (l_fileName != string.Empty)
                {
                    //指定目标文件名字
                    string l_targetFileName = _targetFileName;
                    if (l_targetFileName == null)
                    {
                        l_targetFileName = GetEntryPath(Directory.GetCurrentDirectory(), l_entry.Name);
                        Directory.CreateDirectory(Path.GetDirectoryName(l_targetFileName));
                    }
                    FileStream l_fs = File.Create(l_targetFileName);
                    try
                    {
                        int l_readPageSize = 2048;
                        byte[] l_readBytes = new byte[l_readPageSize];
                        while (true)
                        {
                            // Read returns 0 at the end of the current entry, which ends the copy.
                            // The outer loop then moves on to the next entry.
                            l_readPageSize = l_zipStream.Read(l_readBytes, 0, l_readBytes.Length);
                            if (l_readPageSize > 0)
                            {
                                l_fs.Write(l_readBytes, 0, l_readPageSize);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    finally
                    {
                        l_fs.Close();
                    }
                }
            }
            l_zipStream.Close();
        }

        /// <summary>
        /// 根据一个字节数组被压缩后的字节流数组
        /// </summary>
        /// <param name="_unZipBytes">未压缩的字节数组</param>
        /// <returns>压缩后的字节流数组</returns>
        public byte[] GetZipBytes(byte[] _unZipBytes)
        {
            MemoryStream l_ms = new MemoryStream();
            ZipOutputStream l_outputStream = new ZipOutputStream(l_ms);
            // The archive holds one entry with a fixed name. GetUnZipBytes reads back only the
            // first entry, so the name plays no part in reading.
            ZipEntry l_ze = new ZipEntry("dummyfile.tmp");
            l_outputStream.PutNextEntry(l_ze);
            l_outputStream.Write(_unZipBytes, 0, _unZipBytes.Length);
            // Closing finishes the archive and also closes the MemoryStream, but ToArray still
            // returns the contents of a closed MemoryStream.
            l_outputStream.Close();
            byte[] l_zipByte = l_ms.ToArray();
            l_ms.Close();
            return l_zipByte;
        }

        /// <summary>
        /// 从压缩的字节数组中取出解压后的字节数组
        /// </summary>
        /// <param name="_zipBytes">压缩的字节数组</param>
        /// <returns>被压缩的字节数组</returns>
        public byte[] GetUnZipBytes(byte[] _zipBytes)
        {
            MemoryStream l_ms = new MemoryStream(_zipBytes);
            ZipInputStream l_rawStream = new ZipInputStream(l_ms);
            // Only the first entry is read, and an archive with no entries yields null.
            ZipEntry l_ze = l_rawStream.GetNextEntry();
            if (l_ze == null)
            {
                return null;
            }
            else
            {
                // The buffer is sized from the uncompressed Size in the entry header and filled
                // one byte at a time.
                byte[] l_bytes = new byte[((int)l_ze.Size)];
                for (int i = 0; i < l_bytes.Length; i++)
                {
                    l_bytes[i] = ((byte)l_rawStream.ReadByte());
                }
                l_rawStream.Close();
                l_ms.Close();

                return l_bytes;
            }
        }

        /// <summary>
        /// 保存对象到Zip的字节流
        /// </summary>
        /// <param name="_object">对象</param>
        /// <returns>字节数组</returns>
        public byte[] SaveObjectZip(Object _object)
        {
            // Serial.SaveObjectBytes turns the object into bytes, which are then stored as the
            // single entry of an in-memory archive. ReadObjectZip reverses both steps through
            // GetUnZipBytes and Serial.ReadObject.
            byte[] l_objectBytes = Serial.SaveObjectBytes(_object);
            return this.GetZipBytes(l_objectBytes);
        }

        /// <summary>
        /// 从Zip字节流读取对象
        /// </summary>
        /// <param name="_zipBytes">压缩后的字节流</param>
        /// <returns>对象</returns>
        public object ReadObjectZip(Byte[] _zipBytes)
        {
            //取出压缩后的数据
            byte[] l_bytes = this.GetUnZipBytes(_zipBytes);
            //取得对象
            return Serial.ReadObject(l_bytes);
        }

        /// <summary>
        /// 文件夹压缩处理
        /// </summary>
        /// <param name="_srcPath">目标文件夹</param>
        /// <param name="_zipFileName">压缩的文件保存处</param>
        /// <param name="_writeSize">写入数据流尺寸</param>
        public void GetZipDir(string _srcPath, string _zipFileName, int _writeSize)
        {
            // The whole folder is passed to ICSharpCode.SharpZipLib.Tools.ZipClass.ZipDir with a
            // third argument of 1, and no progress events are raised here.
            ICSharpCode.SharpZipLib.Tools.ZipClass l_zipTool = new ICSharpCode.SharpZipLib.Tools.ZipClass();
            l_zipTool.ZipDir(_srcPath, _zipFileName, 1);
        }

        /// <summary>
        /// 文件夹解压处理
        /// </summary>
        /// <param name="_zipFileName">压缩的文件保存处</param>
        /// <param name="_targetPath">释放文件夹</param>
        public void GetUnZipDir(string _zipFileName, string _targetPath)
        {
            // The archive is opened before the try, so a missing archive throws the file-open
            // exception directly and BeginProcess is never raised.
            ZipInputStream l_zipStream = new ZipInputStream(File.OpenRead(_zipFileName));
            try
            {
                m_startTime = DateTime.Now;
                m_lastSeconds = 0;
                if (System.IO.File.Exists(_zipFileName))
                {
                    FileInfo l_fi = new FileInfo(_zipFileName);
                    m_fileSize = l_fi.Length;
                }

                //触发开始处理事件
                if (BeginProcess != null)
                {
                    ZipArgs l_za = new ZipArgs();
                    l_za.Size = m_fileSize;
                    BeginProcess(this, l_za);
                }

                if (!Directory.Exists(_targetPath))
                {
                    Directory.CreateDirectory(_targetPath);
                }
                ZipEntry l_zipEntry;
                while ((l_zipEntry = l_zipStream.GetNextEntry()) != null)
                {
                    if (Path.GetFileName(l_zipEntry.Name) != String.Empty)
                    {
                        // Each entry path is resolved under the target folder and rejected if it
                        // leaves it. Intermediate folders are created because File.Create needs
                        // them.
                        string l_fileName = GetEntryPath(_targetPath, l_zipEntry.Name);
                        string l_dirName = Path.GetDirectoryName(l_fileName);
                        if (!Directory.Exists(l_dirName))
                        {
                            Directory.CreateDirectory(l_dirName);
                        }
                        UnZipEntry(l_zipStream, l_zipEntry, l_fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message survives; the original exception type and stack trace are
                // replaced by a plain Exception.
                throw new Exception(ex.Message);
            }
            finally
            {
                l_zipStream.Close();
            }

            //触发结束处理事件
            if (EndProcess != null)
            {
                int l_seconds = (int)(DateTime.Now - m_startTime).TotalSeconds;
                ZipArgs l_za = new ZipArgs();
                l_za.Size = m_fileSize;
                l_za.ProcessedInSize = m_fileSize;
                l_za.Seconds = l_seconds;
                l_za.WaitSeconds = 0;
                EndProcess(this, l_za);
            }
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// 取得压缩条目在目标文件夹内的完整路径
        /// </summary>
        /// <param name="_basePath">目标文件夹</param>
        /// <param name="_entryName">压缩条目名</param>
        /// <returns>完整路径</returns>
        private static string GetEntryPath(string _basePath, string _entryName)
        {
            // Both paths are made absolute, so relative targets and ".." segments are resolved
            // before the comparison.
            string l_basePath = Path.GetFullPath(_basePath);
            // The trailing separator stops a sibling folder such as C:\out2 from passing as inside
            // C:\out.
            if (!l_basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                l_basePath += Path.DirectorySeparatorChar;
            }
            string l_fullPath = Path.GetFullPath(Path.Combine(l_basePath, _entryName));
            if (!l_fullPath.StartsWith(l_basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("压缩条目路径超出目标文件夹:" + _entryName);
            }
            return l_fullPath;
        }

        /// <summary>
        /// 处理文件压缩条目
        /// </summary>
        /// <param name="_zipOutputStream">压缩流</param>
        /// <param name="_sourceFileName">文件入口名</param>
        /// <param name="_writeSize">写数据块大小(当前)</param>
        /// <param name="_type">类型【文件】</param>
        private void ZipEntry(ZipOutputStream _zipOutputStream, string _sourceFileName, int _writeSize, string _type)
        {
            // FileShare.ReadWrite lets the source be read while another process still has it open
            // for writing.
            FileStream l_fileStreamIn = new FileStream(_sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {
                // Only the file name goes into the entry, so the archive holds no folder path.
                ZipEntry l_zipEntry = new ZipEntry(Path.GetFileName(_sourceFileName));
                _zipOutputStream.PutNextEntry(l_zipEntry);
                int l_size = 0;
                // _writeSize is both the buffer length and the read size. With 0 nothing is read
                // and the entry stays empty, and a negative size throws.
                byte[] l_buffer = new byte[_writeSize];
                long l_processedInSize = 0;

                while ((l_size = l_fileStreamIn.Read(l_buffer, 0, _writeSize)) > 0)
                {
                    l_processedInSize += l_size;

                    _zipOutputStream.Write(l_buffer, 0, l_size);
                    //触发处理中事件
                    if (Processing != null)
                    {
                        ZipArgs l_za = new ZipArgs();
                        l_za.Size = m_fileSize;

                        // After 2 seconds with 5,000,000 of 10,000,000 bytes read, Speed is
                        // 2,500,000, TotalSeconds is 4 and WaitSeconds is 2. While Seconds is
                        // still 0, Speed and TotalSeconds stay 0.
                        l_za.Seconds = (int)(DateTime.Now - m_startTime).TotalSeconds;
                        l_za.SpanSeconds = l_za.Seconds - m_lastSeconds;
                        l_za.ProcessedInSize = l_processedInSize;
                        if (l_za.Seconds != 0)
                        {
                            l_za.Speed = (int)(l_za.ProcessedInSize / l_za.Seconds);
                        }
                        if (l_za.Speed != 0)
                        {
                            l_za.TotalSeconds = (int)(l_za.Size / l_za.Speed);
                        }
                        l_za.WaitSeconds = l_za.TotalSeconds - l_za.Seconds;

                        // Seconds are whole numbers, so this test means at least one whole second
                        // since the last report. Blocks in between compute figures but send
                        // nothing.
                        if ((l_za.Seconds - m_lastSeconds) > 0.3)
                        {
                            Processing(this, l_za);
                            m_lastSeconds = l_za.Seconds;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                l_fileStreamIn.Close();
            }
        }

        /// <summary>
        /// 处理文件解压条目
        /// </summary>
        /// <param name="_zipStream">压缩流</param>
        /// <param name="_zipEntry">文件入口名</param>
        /// <param name="_targetFileName">目标文件名字</param>
        private void UnZipEntry(ZipInputStream _zipStream, ZipEntry _zipEntry, string _targetFileName)
        {
            // Directory entries carry no file name and produce no file.
            string l_fileName = Path.GetFileName(_zipEntry.Name);
            if (l_fileName == String.Empty)
            {
                return;
            }

            FileStream l_fs = File.Create(_targetFileName);
            try
            {
                // The buffer holds at most 8129 bytes, or the entry's size if smaller. A zero-size
                // entry gets an empty buffer, so the first Read returns 0 and an empty file is
                // created.
                long l_writeSize = (_zipEntry.Size > 8129 ? 8129 : _zipEntry.Size);
                byte[] l_bytes = new byte[l_writeSize];

                int l_readPageSize = 0;
                long l_entrySize = _zipEntry.Size;
                int l_processedInSize = 0;

                while (true)
                {
                    l_readPageSize = _zipStream.Read(l_bytes, 0, l_bytes.Length);
                    if (l_readPageSize <= 0)
                    {
                        break;
                    }
                    l_fs.Write(l_bytes, 0, l_readPageSize);

                    l_processedInSize += l_readPageSize;
                    // When the remaining bytes can fit, the buffer is reallocated to the entry
                    // size minus this read's length. For a 10,000-byte entry, the first read takes
                    // 8,129 bytes and the buffer shrinks to 1,871, the exact remainder.
                    if (l_readPageSize + 8129 >= l_entrySize)
                    {
                        l_bytes = new byte[l_entrySize - l_readPageSize];
                    }

                    //触发处理中事件
                    if (Processing != null)
                    {
                        ZipArgs l_za = new ZipArgs();
                        l_za.Size = m_fileSize;

                        l_za.Seconds = (int)(DateTime.Now - m_startTime).TotalSeconds;
                        l_za.SpanSeconds = l_za.Seconds - m_lastSeconds;
                        // ProcessedInSize takes the zip stream's Position rather than the bytes
                        // written for this entry, while Size here is the length of the archive
                        // file.
                        l_za.ProcessedInSize = _zipStream.Position;
                        if (l_za.Seconds != 0)
                        {
                            l_za.Speed = (int)(l_za.ProcessedInSize / l_za.Seconds);
                        }
                        if (l_za.Speed != 0)
                        {
                            l_za.TotalSeconds = (int)(l_za.Size / l_za.Speed);
                        }
                        l_za.WaitSeconds = l_za.TotalSeconds - l_za.Seconds;

                        if ((l_za.Seconds - m_lastSeconds) > 0.3)
                        {
                            Processing(this, l_za);
                            m_lastSeconds = l_za.Seconds;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The output file is closed even when reading fails, and it keeps whatever was
                // written so far.
                l_fs.Close();
            }
        }
        #endregion
    }
}
