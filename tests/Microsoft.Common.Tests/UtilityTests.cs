using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void NumberChecksAndDigits()
        {
            Assert.True(Tool.IsNumeric("12.5", false));
            Assert.False(Tool.IsNumeric("-12.5", false));
            Assert.True(Tool.IsNumeric("-12.5", true));
            Assert.False(Tool.IsNumeric("1a", true));
            Assert.False(Tool.IsNumeric("", true));
            Assert.Equal("2024", Tool.GetNumber("a20b24c"));
            Assert.Equal("abc", Tool.RemoveNumber("a20b24c"));
        }

        [Fact]
        public void PicGetBytesResizesAFile()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("src.png");
                using (Bitmap bmp = new Bitmap(40, 20)) bmp.Save(src, ImageFormat.Png);
                byte[] bytes = Pic.GetBytes(src, 10, 5);
                using (Image img = Image.FromStream(new MemoryStream(bytes)))
                {
                    Assert.Equal(new Size(10, 5), img.Size);
                }
            }
        }

        [Fact]
        public void ZipToolZipsAndUnzipsAFolderWithSubfolder()
        {
            using (TempFolder tmp = new TempFolder())
            {
                tmp.File("src/a.txt", "A");
                tmp.File("src/sub/b.txt", "B");
                string zip = tmp.File("dir.zip");
                ZipTool.GetZipDir(tmp.File("src"), zip);
                ZipTool.GetUnZipDir(zip, tmp.File("out"));
                Assert.Equal("A", File.ReadAllText(tmp.File("out/a.txt")));
                Assert.Equal("B", File.ReadAllText(tmp.File("out/sub/b.txt")));
            }
        }

        [Fact]
        public void FileTransactionCopyThenRollbackRestoresTheOldFile()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("new.txt", "new");
                string target = tmp.File("target.txt", "old");
                FileTransaction trans = new FileTransaction();
                trans.Copy(src, target);
                Assert.Equal("new", File.ReadAllText(target));
                trans.Rollback();
                Assert.Equal("old", File.ReadAllText(target));
                Assert.Equal(2, Directory.GetFiles(tmp.Path).Length);
            }
        }

        [Fact]
        public void ZipClassRaisesBeginAndEndEvents()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("a.txt", new string('x', 5000));
                List<string> events = new List<string>();
                ZipClass zip = new ZipClass();
                zip.BeginProcess = (s, e) => events.Add("begin " + e.Size);
                zip.EndProcess = (s, e) => events.Add("end " + e.ProcessedInSize);
                zip.GetZipFile(src, tmp.File("a.zip"), 1024);
                Assert.Equal(new[] { "begin 5000", "end 5000" }, events);
            }
        }
    }
}
