/*
 * Tests three zip helpers, ZipClass, ZipTool and ZipXml, which share no state. Each test works
 * inside its own TempFolder and round-trips data: files, byte arrays, serialized objects and whole
 * folders are zipped and then unzipped, and the result is compared with the input. Other tests
 * check that failed zips and unzips throw and leave no file handle open. They also check
 * ZipClass's progress callbacks and that an unzip with no target writes under the current
 * directory.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class ZipTests
    {
        /// <summary>
        /// 3003 ASCII bytes, so the UTF-8 length equals the character count. The long run of one
        /// letter compresses well, and the "end" suffix shows the tail survives the round trip.
        /// </summary>
        static readonly byte[] Text = Encoding.UTF8.GetBytes(new string('z', 3000) + "end");

        // 压缩字节以 zip 的结束记录(PK 5 6,无注释时 22 字节)收尾,后面没有多余的字节
        static byte[] EndsWithTheZipEnd(byte[] zip)
        {
            // The four signature bytes are read 22 bytes from the end. If anything followed the
            // record, these positions would hold other bytes and the assertion would fail.
            Assert.Equal(new byte[] { 0x50, 0x4B, 5, 6 }, new[] { zip[zip.Length - 22], zip[zip.Length - 21], zip[zip.Length - 20], zip[zip.Length - 19] });
            return zip;
        }

        /// <summary>
        /// Opening with FileShare.None fails with an IOException while any other handle to the file
        /// is still open. FileMode.Open also requires every listed file to exist.
        /// </summary>
        static void AssertNotOpen(params string[] files)
        {
            foreach (string file in files) new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void ZipClassZipsFilesBytesAndObjects()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("a.txt", "hello zip");
                ZipClass zip = new ZipClass();
                // GetZipFile returns the target path it was given, so the path can be compared
                // directly.
                Assert.Equal(tmp.File("a.zip"), zip.GetZipFile(src, tmp.File("a.zip"), 4));
                zip.GetUnZipFile(tmp.File("a.zip"), tmp.File("out.txt"));
                Assert.Equal("hello zip", File.ReadAllText(tmp.File("out.txt")));
                byte[] zipped = zip.GetZipFileBytes(src, 16);
                zip.GetUnZipFile(zipped, tmp.File("out2.txt"));
                Assert.Equal("hello zip", File.ReadAllText(tmp.File("out2.txt")));
                // The byte overloads round-trip Text in memory with no temp file;
                // EndsWithTheZipEnd checks the zip layout before decompression.
                Assert.Equal(Text, zip.GetUnZipBytes(EndsWithTheZipEnd(zip.GetZipBytes(Text))));
                Dept d = new Dept { Name = "d", Emps = new List<Emp> { new Emp { Name = "a" } } };
                // ReadObjectZip returns object, so the cast recovers the Dept, and the nested list
                // entry proves child objects are restored.
                Assert.Equal("a", ((Dept)zip.ReadObjectZip(zip.SaveObjectZip(d))).Emps[0].Name);
            }
        }

        [Fact]
        public void ZipClassRaisesProgressEvents()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("a.txt", new string('x', 5000));
                List<string> events = new List<string>();
                ZipClass zip = new ZipClass();
                // Progress handlers are plain assignable delegates; each replaces the previous one
                // rather than adding to it.
                zip.BeginProcess = (s, e) => events.Add("begin " + e.Size);
                zip.EndProcess = (s, e) => events.Add("end " + e.ProcessedInSize);
                zip.GetZipFile(src, tmp.File("a.zip"), 1024);
                // When zipping, both Size at begin and ProcessedInSize at end equal the 5000-byte
                // source length.
                Assert.Equal(new[] { "begin 5000", "end 5000" }, events);
                events.Clear();
                long zipSize = new FileInfo(tmp.File("a.zip")).Length;
                zip.GetUnZipFile(tmp.File("a.zip"), tmp.File("b.txt"));
                // When unzipping, the sizes reported equal the compressed file's length, not the
                // 5000 extracted bytes.
                Assert.Equal(new[] { "begin " + zipSize, "end " + zipSize }, events);

                int processing = 0;
                // Delays each zip by over a second at its start. The test expects exactly one
                // Processing call per zip under that delay, so two zips give 2.
                zip.BeginProcess = (s, e) => System.Threading.Thread.Sleep(1100);
                zip.Processing = (s, e) => processing++;
                zip.GetZipFile(src, tmp.File("a.zip"), 1024);
                zip.GetZipFile(src, tmp.File("a.zip"), 1024);
                Assert.Equal(2, processing);
            }
        }

        [Fact]
        public void ZipClassReportsAFailedZip()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("a.txt", "data");
                // Throws requires the exact type System.Exception, unlike ThrowsAny below, which
                // also accepts derived types.
                Assert.Throws<System.Exception>(() => new ZipClass().GetZipFile(src, tmp.File("a.zip"), -1));
            }
        }

        [Fact]
        public void FailedZipsAndUnzipsLeaveNoFileOpen()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("a.txt", "some text to zip");
                Assert.ThrowsAny<System.Exception>(() => new ZipClass().GetZipFile(src, tmp.File("1.zip"), -1));
                Assert.ThrowsAny<System.Exception>(() => ZipTool.GetZipFile(src, tmp.File("2.zip"), "a.txt", -1));
                Assert.ThrowsAny<System.Exception>(() => ZipXml.GetZipFile(src, tmp.File("3.zip"), "a.txt", -1));
                // Checked once after all three failures. Because FileMode.Open needs an existing
                // file, this also requires each failed zip to have left its target file behind,
                // closed.
                AssertNotOpen(src, tmp.File("1.zip"), tmp.File("2.zip"), tmp.File("3.zip"));

                // 本地头里的 CRC 改坏,解压读到条目末尾时出错
                string zip = ZipTool.GetZipFile(src, tmp.File("bad.zip"), "a.txt", 64);
                byte[] bytes = File.ReadAllBytes(zip);
                // Flipping every bit of that byte guarantees the stored checksum no longer matches
                // the data.
                bytes[14] ^= 0xFF;
                File.WriteAllBytes(zip, bytes);
                string target = tmp.File("out.txt");
                // Covers both the path and byte-array overloads of ZipTool and ZipXml, plus
                // ZipClass's byte overload, all writing to the same target.
                System.Action[] unzips = { () => ZipTool.GetUnFile(zip, target), () => ZipTool.GetUnFile(bytes, target), () => ZipXml.GetUnFile(zip, target), () => ZipXml.GetUnFile(bytes, target), () => new ZipClass().GetUnZipFile(bytes, target) };
                foreach (System.Action unzip in unzips)
                {
                    Assert.ThrowsAny<System.Exception>(unzip);
                    // Run after each attempt, so a handle leaked by one unzip fails right there
                    // instead of hiding behind a later one.
                    AssertNotOpen(zip, target);
                }
            }
        }

        [Fact]
        public void ZipToolZipsFilesBytesAndObjects()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("a.txt", "tool zip");
                ZipTool.GetZipFile(src, tmp.File("a.zip"), "inner.txt", 3);
                ZipTool.GetUnFile(tmp.File("a.zip"), tmp.File("out.txt"));
                Assert.Equal("tool zip", File.ReadAllText(tmp.File("out.txt")));
                byte[] zipped = ZipTool.GetZipFileBytes(src, tmp.File("b.zip"), "inner.txt", 64);
                ZipTool.GetUnFile(zipped, tmp.File("out2.txt"));
                Assert.Equal("tool zip", File.ReadAllText(tmp.File("out2.txt")));
                Assert.Equal(Text, ZipTool.GetUnZipBytes(EndsWithTheZipEnd(ZipTool.GetZipBytes(Text))));
                // Unlike ZipXml, ZipTool's ReadObjectZip takes no type argument.
                Assert.Equal("d", ((Dept)ZipTool.ReadObjectZip(ZipTool.SaveObjectZip(new Dept { Name = "d" }))).Name);
            }
        }

        [Fact]
        public void ZipXmlZipsFilesBytesAndObjects()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("a.txt", "xml zip");
                ZipXml.GetZipFile(src, tmp.File("a.zip"), "inner.txt", 5);
                ZipXml.GetUnFile(tmp.File("a.zip"), tmp.File("out.txt"));
                Assert.Equal("xml zip", File.ReadAllText(tmp.File("out.txt")));
                ZipXml.GetUnFile(ZipXml.GetZipFileBytes(src, tmp.File("b.zip"), "inner.txt", 64), tmp.File("out2.txt"));
                Assert.Equal("xml zip", File.ReadAllText(tmp.File("out2.txt")));
                Assert.Equal(Text, ZipXml.GetUnZipBytes(EndsWithTheZipEnd(ZipXml.GetZipBytes(Text))));
                // ZipXml needs the expected type to read the object back; the nested Addr checks
                // that child objects survive.
                Emp back = (Emp)ZipXml.ReadObjectZip(ZipXml.SaveObjectZip(new Emp { Name = "Ann", Addr = new Addr { City = "R" } }), typeof(Emp));
                Assert.Equal("Ann R", back.Name + " " + back.Addr.City);
            }
        }

        [Fact]
        public void UnzipWithoutATargetWritesEachEntryUnderItsName()
        {
            using (TempFolder tmp = new TempFolder())
            {
                tmp.File("src/a.txt", "A");
                tmp.File("src/b.txt", "B");
                tmp.File("src/sub/c.txt", "C");
                string zip = tmp.File("ab.zip");
                // The zip holds a nested entry, sub/c.txt, so the test also checks that subfolders
                // are recreated on extract.
                ZipTool.GetZipDir(tmp.File("src"), zip);
                byte[] bytes = File.ReadAllBytes(zip);
                System.Action[] unzips = { () => ZipTool.GetUnFile(zip), () => ZipTool.GetUnFile(bytes), () => ZipXml.GetUnFile(zip), () => ZipXml.GetUnFile(bytes), () => new ZipClass().GetUnZipFile(zip), () => new ZipClass().GetUnZipFile(bytes) };
                // The current directory is process-wide, so it is saved here and restored in
                // finally; otherwise other tests would run in a changed directory.
                string cwd = Directory.GetCurrentDirectory();
                try
                {
                    for (int i = 0; i < unzips.Length; i++)
                    {
                        // Each call gets a fresh, empty outN directory as current directory, so
                        // its entries cannot be mistaken for those of an earlier call.
                        Directory.SetCurrentDirectory(Directory.CreateDirectory(tmp.File("out" + i)).FullName);
                        unzips[i]();
                        Assert.Equal("A", File.ReadAllText(tmp.File("out" + i + "/a.txt")));
                        Assert.Equal("B", File.ReadAllText(tmp.File("out" + i + "/b.txt")));
                        Assert.Equal("C", File.ReadAllText(tmp.File("out" + i + "/sub/c.txt")));
                    }
                }
                finally { Directory.SetCurrentDirectory(cwd); }
            }
        }

        [Fact]
        public void EveryZipClassZipsAndUnzipsAFolder()
        {
            using (TempFolder tmp = new TempFolder())
            {
                tmp.File("src/a.txt", "A");
                tmp.File("src/sub/b.txt", "B");
                string src = tmp.File("src");
                // Only ZipClass's folder zip takes a numeric argument; ZipTool and ZipXml are
                // called without one.
                new ZipClass().GetZipDir(src, tmp.File("1.zip"), 1024);
                new ZipClass().GetUnZipDir(tmp.File("1.zip"), tmp.File("out1"));
                ZipTool.GetZipDir(src, tmp.File("2.zip"));
                ZipTool.GetUnZipDir(tmp.File("2.zip"), tmp.File("out2"));
                ZipXml.GetZipDir(src, tmp.File("3.zip"));
                ZipXml.GetUnZipDir(tmp.File("3.zip"), tmp.File("out3"));
                // The three outputs are checked the same way: the top-level file and the nested
                // file must both come back with their content.
                foreach (string outDir in new[] { "out1", "out2", "out3" })
                {
                    Assert.Equal("A", File.ReadAllText(tmp.File(outDir + "/a.txt")));
                    Assert.Equal("B", File.ReadAllText(tmp.File(outDir + "/sub/b.txt")));
                }
            }
        }
    }
}
