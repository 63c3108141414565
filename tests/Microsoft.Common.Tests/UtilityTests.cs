/*
 * Tests the shared utility classes: Tool's string, number, JSON and expression helpers; reflection
 * calls through Tool and Assemble; binary and XML serialization through Serial and SerialXml;
 * Pic's image resizing and conversion; FileTransaction's commit and rollback; and the SQLData and
 * PaginationData holders. File work happens inside a TempFolder. Several tests reopen a written
 * file with FileShare.None to show that the helper released its handle, even after failing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace Microsoft.Common.Tests
{
    /// <summary>
    /// Greeter has no Serializable attribute, which the binary failure case relies on. Its two
    /// Hello overloads show overload choice by argument count.
    /// </summary>
    public class Greeter
    {
        public string Hello(string name) { return "hi " + name; }
        public string Hello(string a, string b) { return a + "&" + b; }
        public string Ping() { return "pong"; }
    }

    public class UtilityTests
    {
        [Fact]
        public void NumberDateAndEmailChecks()
        {
            Assert.True(Tool.IsNumeric("12.5", false));
            // The flag admits a leading minus sign. Without it, -12.5 fails; the empty string
            // fails either way.
            Assert.False(Tool.IsNumeric("-12.5", false));
            Assert.True(Tool.IsNumeric("-12.5", true));
            Assert.False(Tool.IsNumeric("1a", true));
            Assert.False(Tool.IsNumeric("", true));
            Assert.True(Tool.IsDateTime("2024-02-29"));
            // 2024 is a leap year and 2023 is not, so only the first February 29 is accepted.
            Assert.False(Tool.IsDateTime("2023-02-29"));
            Assert.True(Tool.ValidEmail("ann.lee@mail.example.com"));
            Assert.False(Tool.ValidEmail("ann@"));
        }

        [Fact]
        public void StringHelpers()
        {
            // Values are left-padded with zeros to the given length, whether given as text or as a
            // decimal.
            Assert.Equal("007", Tool.ConvertToCode("7", 3));
            Assert.Equal("012", Tool.ConvertToCode(12m, 3));
            Assert.Equal("2024", Tool.GetNumber("a20b24c"));
            Assert.Equal("abc", Tool.RemoveNumber("a20b24c"));
            // Null and the empty string count as equal, but "a" does not equal null.
            Assert.True(Tool.CompareString(null, ""));
            Assert.False(Tool.CompareString("a", null));
            // Items are split on commas and trimmed, empty ones are dropped, and each is quoted
            // with inner single quotes doubled, ready for an SQL in list.
            Assert.Equal("'a','b','o''k'", Tool.ConvertStringToInFormat("a, b,,o'k"));
            // With the flag set, "A " matches "a" despite the case and the trailing space; with
            // the flag cleared, there is no match.
            Assert.True(Tool.ArrayExistValue(new[] { "A ", "b" }, "a", true));
            Assert.False(Tool.ArrayExistValue(new[] { "A ", "b" }, "a", false));
            // Items are compared as text, so the int 2 matches "2".
            Assert.True(Tool.ArrayListExistValue(new ArrayList { 1, 2 }, "2"));
            Assert.Equal(new[] { "a", "b" }, Tool.ConvertStringToList("a;;b", ";"));
            Assert.Empty(Tool.ConvertValueToList("", ","));
            Assert.Equal(new[] { "x", "y" }, Tool.ConvertPropertyToList(new Emp { Name = "x|y" }, "Name", "|"));
            Assert.Equal("a, b", Tool.GetStringFromList(new List<string> { "a", "b" }, ", "));
            // Full-width letters, digits and punctuation become their ASCII forms, and the
            // full-width semicolon becomes a comma like the full-width comma.
            Assert.Equal("A1,b,c", Tool.ConvertDoublueByteChar("Ａ１，ｂ；c"));
            Assert.Equal("a,b", Tool.GetExpressionFields("{a}+{b}*2"));
            // Halving rounds up on odd numbers: 5 gives 3, and 4 gives 2.
            Assert.Equal(3, Tool.GetIntDivisionBy2(5));
            Assert.Equal(2, Tool.GetIntDivisionBy2(4));
            string guid = Tool.GetGUID();
            Assert.Equal(33, guid.Length);
            Assert.StartsWith("F", guid);
            Assert.Equal(3, Tool.GetStringLen("abc"));
            // Values are kept as raw JSON text: the number 1 reads as "1", and the string keeps
            // its quotes. The last call shows that colons and commas inside a quoted string do not
            // split it.
            Dictionary<string, string> json = Tool.ConvertJsonStringToDictionary("{\"a\":1, \"b\":\"x\"}");
            Assert.Equal("1", json["a"]);
            Assert.Equal("\"x\"", json["b"]);
            Assert.Empty(Tool.ConvertJsonStringToDictionary("{}"));
            Assert.Equal("\"a:b, c\"", Tool.ConvertJsonStringToDictionary("{\"u\":\"a:b, c\",\"v\":2}")["u"]);
        }

        [Fact]
        public void CalculateExpressions()
        {
            Assert.Equal("7", Tool.Calculate("1+2*3"));
            Emp emp = new Emp { Name = "Ann", Age = 30 };
            // Property names in the expression stand for the object's values, so the conditions
            // see Name as Ann and Age as 30.
            Assert.True(Tool.Calculate(emp, "Name==\"Ann\" && Age>20"));
            Assert.False(Tool.Calculate(emp, "Name==\"Bob\" || Age<20"));
            // Name inside the quoted literal stays text rather than becoming Ann, so the
            // comparison is false.
            Assert.False(Tool.Calculate(emp, "Name==\"Name\""));
            // Id is also the tail of DeptId. Both conditions hold only if replacing Id does not
            // rewrite DeptId.
            Assert.True(Tool.Calculate(new Emp { Id = 1, DeptId = 2 }, "Id==1 && DeptId==2"));
            // Two hundred parallel calls must each get their own sum, so concurrent evaluations
            // must not mix results.
            System.Threading.Tasks.Parallel.For(0, 200, i => Assert.Equal((i + 1).ToString(), Tool.Calculate(i + "+1")));
        }

        [Fact]
        public void CreateAndCallByReflection()
        {
            string asm = typeof(Greeter).Assembly.Location;
            string cls = typeof(Greeter).FullName;
            // Calls go either through an instance or through an assembly path and a full class
            // name. The overload of Hello is chosen by argument count.
            Assert.Equal("hi a", Tool.InvokeMember(new Greeter(), "Hello", new object[] { "a" }));
            Assert.Equal("hi b", Tool.InvokeMember(asm, cls, "Hello", new object[] { "b" }));
            Assert.IsType<Greeter>(Assemble.CreateInstance(typeof(Greeter)));
            // string has no parameterless constructor, and CreateInstance gives null for it rather
            // than throwing.
            Assert.Null(Assemble.CreateInstance(typeof(string)));
            // Given a list, CreateInstance makes an instance of the list's element type.
            Assert.IsType<Emp>(Assemble.CreateInstance(new List<Emp>()));
            Assert.IsType<Greeter>(Assemble.CreateInstance(asm, cls));
            Assert.Equal("hi c", Assemble.Call(asm, cls, "Hello", "c"));
            // An object array passes its items as separate arguments, which reaches the
            // two-parameter Hello.
            Assert.Equal("x&y", Assemble.Call(asm, cls, "Hello", new object[] { "x", "y" }));
            Assert.Equal("pong", Assemble.Call(asm, cls, "Ping"));
            Assert.Equal("pong", Assemble.Call(new Greeter(), "Ping"));
            Assert.Equal("hi d", Assemble.Call(new Greeter(), "Hello", "d"));
            Assert.Equal("1&2", Assemble.Call(new Greeter(), "Hello", new object[] { "1", "2" }));
        }

        [Fact]
        public void BinarySerialization()
        {
            using (TempFolder tmp = new TempFolder())
            {
                Dept d = new Dept { Id = 1, Name = "d", Emps = new List<Emp> { new Emp { Name = "a", Addr = new Addr { City = "R" } } } };
                // A byte round trip keeps the whole object graph, down to the nested address.
                Assert.Equal("R", ((Dept)Serial.ReadObject(Serial.SaveObjectBytes(d))).Emps[0].Addr.City);
                Assert.Equal("d", ((Dept)Serial.ReadObject(Serial.SaveObjectMS(d))).Name);
                string file = tmp.File("d.bin");
                Assert.Equal(file, Serial.SaveObjectFile(d, file, true));
                // With overwrite false and the file present, the path is still returned, but the
                // file keeps d, as the next read shows.
                Assert.Equal(file, Serial.SaveObjectFile(new Dept { Name = "other" }, file, false));
                Assert.Equal("d", ((Dept)Serial.ReadObject(file)).Name);
                Assert.Equal(File.ReadAllBytes(file), Serial.SaveObjectBytes(d));
                // Reading works while another reader holds the file, so ReadObject opens it with
                // read sharing.
                using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read)) Assert.Equal("d", ((Dept)Serial.ReadObject(file)).Name);
                // Without a path, the object goes to a new temporary file whose path is returned,
                // and the caller deletes that file.
                string temp = Serial.SaveObjectFile(d, false);
                Assert.Equal("d", ((Dept)Serial.ReadObject(temp)).Name);
                File.Delete(temp);
                Dept copy = (Dept)Serial.Copy(d);
                // The copy is deep: its employees are new objects, not the originals.
                Assert.NotSame(d.Emps[0], copy.Emps[0]);
                Assert.Equal("a", Serial.Copy<Emp>(d.Emps)[0].Name);
                // Greeter lacks Serializable, so the formatter's SerializationException reaches
                // the caller.
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Serial.SaveObjectBytes(new Greeter()));
            }
        }

        [Fact]
        public void XmlSerialization()
        {
            using (TempFolder tmp = new TempFolder())
            {
                Emp e = new Emp { Id = 2, Name = "Ann", Addr = new Addr { City = "R" } };
                Assert.Equal("R", ((Emp)SerialXml.ReadObject(SerialXml.SaveObjectBytes(e), typeof(Emp))).Addr.City);
                Assert.Equal("Ann", ((Emp)SerialXml.ReadObject(SerialXml.SaveObjectMS(e), typeof(Emp))).Name);
                Assert.Equal(SerialXml.SaveObjectMS(e).ToArray(), SerialXml.SaveObjectBytes(e));
                string file = SerialXml.SaveObjectFile(e, tmp.File("e.xml"), true);
                Assert.Contains("<Name>Ann</Name>", File.ReadAllText(file));
                Assert.Equal(2, ((Emp)SerialXml.ReadObject(file, typeof(Emp))).Id);
                using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read)) Assert.Equal(2, ((Emp)SerialXml.ReadObject(file, typeof(Emp))).Id);
                string bad = tmp.File("bad.xml", "keep");
                // A dictionary cannot be serialized as XML, so the save onto the existing file
                // fails. The exclusive open after it shows that the failed save left no handle on
                // the file.
                Assert.ThrowsAny<Exception>(() => SerialXml.SaveObjectFile(new Dictionary<string, int>(), bad, true));
                new FileStream(bad, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                // Reading an Emp document as Dept must throw exactly System.Exception, because
                // Assert.Throws rejects derived types.
                Assert.Throws<Exception>(() => SerialXml.ReadObject(file, typeof(Dept)));
            }
        }

        static byte[] Png(int width, int height)
        {
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp)) g.FillRectangle(Brushes.Red, 0, 0, width, height);
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Image.FromFile keeps the file locked until the image is disposed, so the size is read
        /// and the image released at once.
        /// </summary>
        static Size SizeOf(string file)
        {
            using (Image img = Image.FromFile(file)) return img.Size;
        }

        [Fact]
        public void PicturesResizeAndConvert()
        {
            using (TempFolder tmp = new TempFolder())
            {
                byte[] png = Png(40, 20);
                // One size bounds the longer side and keeps the aspect ratio: 40x20 becomes 10x5,
                // and 20x40 becomes 5x10.
                Pic.SavePicture(tmp.File("a.png"), new MemoryStream(png), 10);
                Assert.Equal(new Size(10, 5), SizeOf(tmp.File("a.png")));
                Pic.SavePicture(tmp.File("b.png"), Png(20, 40), 10);
                Assert.Equal(new Size(5, 10), SizeOf(tmp.File("b.png")));
                // Two sizes set width and height outright, here 8x8 from 40x20. Passing -1 for
                // both keeps the original 40x20.
                Pic.SavePicture(tmp.File("c.png"), new MemoryStream(png), 8, 8);
                Assert.Equal(new Size(8, 8), SizeOf(tmp.File("c.png")));
                Pic.SavePicture(tmp.File("d.png"), png, -1, -1);
                Assert.Equal(new Size(40, 20), SizeOf(tmp.File("d.png")));

                File.WriteAllBytes(tmp.File("src.png"), png);
                // GetBytes reads the file and returns it resized to 10x5 as image bytes.
                using (Image img = Image.FromStream(new MemoryStream(Pic.GetBytes(tmp.File("src.png"), 10, 5)))) Assert.Equal(new Size(10, 5), img.Size);

                using (Image img = Pic.ConvertToImage(png))
                {
                    Assert.Equal(new Size(40, 20), img.Size);
                    using (Image back = Pic.ConvertToImage(Pic.ConvertToBytes(img))) Assert.Equal(img.Size, back.Size);
                    // After a base64 round trip, the pixel at 3,3 is still opaque red.
                    using (Bitmap fromBase64 = (Bitmap)Pic.ConvertToImage(Pic.ConvertToBase64(img))) Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), fromBase64.GetPixel(3, 3).ToArgb());
                    // ConvertToBase64 encodes the same bytes that Serial writes for the image, so
                    // its output is the binary-serialized image in base64.
                    Assert.Equal(File.ReadAllBytes(Serial.SaveObjectFile(img, tmp.File("img.bin"), true)), Convert.FromBase64String(Pic.ConvertToBase64(img)));
                }
                // Null input gives null rather than an exception, in both directions.
                Assert.Null(Pic.ConvertToBytes(null));
                Assert.Null(Pic.ConvertToImage((byte[])null));
            }
        }

        [Fact]
        public void PictureSaveFailureLeavesNoFileOpen()
        {
            using (TempFolder tmp = new TempFolder())
            using (Bitmap bmp = new Bitmap(16, 16))
            {
                // 图标能读不能按原格式存,保存时出错
                MemoryStream ico = new MemoryStream();
                Icon.FromHandle(bmp.GetHicon()).Save(ico);
                byte[] bytes = ico.ToArray();
                string file = tmp.File("out.ico");
                // All four SavePicture overloads must throw: stream or bytes, with one size or
                // two, and -1,-1 to keep the size. After each one, opening the file with
                // FileShare.None proves that no handle was left open.
                System.Action[] saves = { () => Pic.SavePicture(file, new MemoryStream(bytes), 8), () => Pic.SavePicture(file, bytes, 8), () => Pic.SavePicture(file, new MemoryStream(bytes), 8, 8), () => Pic.SavePicture(file, bytes, -1, -1) };
                foreach (System.Action save in saves)
                {
                    Assert.ThrowsAny<Exception>(save);
                    new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                }
            }
        }

        [Fact]
        public void FileTransactionCopyDeleteThenCommit()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("new.txt", "new");
                string target = tmp.File("target.txt", "old");
                string gone = tmp.File("gone.txt", "x");
                // Temp$ files in the working directory are counted first, so the end of the test
                // can show that none were added there.
                int temps = Directory.GetFiles(Directory.GetCurrentDirectory(), "Temp$*").Length;
                FileTransaction trans = new FileTransaction();
                trans.Copy(src, target);
                trans.Copy(src, tmp.File("fresh.txt"));
                trans.Delete(gone);
                // Delete removes the file at once, before commit.
                Assert.False(File.Exists(gone));
                // While the transaction is pending, two Temp$ files sit in the folder next to the
                // targets.
                Assert.Equal(2, Directory.GetFiles(tmp.Path, "Temp$*").Length);
                trans.Commit();
                Assert.Equal("new", File.ReadAllText(target));
                Assert.Equal("new", File.ReadAllText(tmp.File("fresh.txt")));
                Assert.False(File.Exists(gone));
                Assert.Equal(temps, Directory.GetFiles(Directory.GetCurrentDirectory(), "Temp$*").Length);
            }
        }

        [Fact]
        public void FileTransactionCopyThenRollbackRestoresTheOldFile()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string src = tmp.File("new.txt", "new");
                string target = tmp.File("target.txt", "old");
                string gone = tmp.File("gone.txt", "x");
                FileTransaction trans = new FileTransaction();
                trans.Copy(src, target);
                // This is a second copy onto the same target. Rollback must bring back the content
                // from before the first copy, not the intermediate new one.
                trans.Copy(tmp.File("newer.txt", "newer"), target);
                trans.Copy(src, tmp.File("fresh.txt"));
                trans.Delete(gone);
                Assert.Equal("newer", File.ReadAllText(target));
                trans.Rollback();
                Assert.Equal("old", File.ReadAllText(target));
                // Rollback also removes a file that the transaction created and restores a deleted
                // file with its content.
                Assert.False(File.Exists(tmp.File("fresh.txt")));
                Assert.Equal("x", File.ReadAllText(gone));
            }
        }

        [Fact]
        public void DataHolders()
        {
            DataTable dt = new DataTable("t");
            dt.Columns.Add("v");
            dt.Rows.Add("first");
            SQLData data = new SQLData();
            // With no table in the DataSet, Row is null instead of throwing.
            Assert.Null(data.Row);
            data.DataSet.Tables.Add(dt);
            // Table, Row and Value read the first table, its first row and that row's first cell,
            // and Data returns the table.
            Assert.Same(dt, data.Table);
            Assert.Equal("first", data.Row["v"]);
            Assert.Equal("first", data.Value);
            Assert.Same(dt, data.Data);
            data.Value = 5;
            Assert.Equal(5, data.Value);

            PaginationData page = new PaginationData { PageSize = 4, RecNum = 9 };
            // PageCount rounds up: 9 records at 4 per page give 3 pages.
            Assert.Equal(3, page.PageCount);
            page.DataSet.Tables.Add(dt.Copy());
            Assert.Equal("first", page.Row["v"]);
            // A table that is already in a DataSet keeps it, so setting Table to dt makes either
            // holder report data's DataSet.
            Assert.Same(data.DataSet, new PaginationData { Table = dt }.DataSet);
            Assert.Same(data.DataSet, new SQLData { Table = dt }.DataSet);
            Assert.Equal("first", page.Value);
            // With no page size set, PageCount is 0 rather than dividing by zero.
            Assert.Equal(0, new PaginationData().PageCount);
        }

        [Fact]
        public void FilterDataParametersInAQuery()
        {
            using (TestDatabase db = new TestDatabase("create table emp(id integer, age integer)", "insert into emp values(1, 10), (2, 20), (3, 30)"))
            {
                SQLFilterData filter = new SQLFilterData { Where = "age > @age" };
                filter.Parameters.Add(new SQLiteParameter("@age", 15));
                // The where text and its parameters travel separately in SQLFilterData and are
                // joined into the select here. Age over 15 matches ids 2 and 3, and SQLite
                // integers come back as long.
                DataTable dt = ComEntitySQLite.Select("select id from emp where " + filter.Where + " order by id", filter.Parameters, db.Conn).Table;
                Assert.Equal(2, dt.Rows.Count);
                Assert.Equal(2L, dt.Rows[0]["id"]);
            }
        }
    }
}
