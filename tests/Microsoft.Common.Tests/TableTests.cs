/*
 * Exercises the Table and Tree helpers on small in-memory DataTables built by Make and NodeTable.
 * Each test builds its data inline and calls one family of helpers: column mapping, cross tables,
 * entity and list conversion, summaries, dictionaries, tree walks or group codes. Results are
 * flattened to comma-joined strings through Col, so the expected text checks order as well as
 * content. NodeTable is a five-row tree used by several tests: root A (1) has children A1 (2) and
 * A2 (4), A1a (3) sits under A1, and B (5) is a second root, with Seq giving sibling order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class TableTests
    {
        public class Node
        {
            public int Id { get; set; }
            public int ParentId { get; set; }
            public string Name { get; set; }
        }

        public class Amounts
        {
            public int? I { get; set; }
            public long? L { get; set; }
            public decimal? D { get; set; }
            public double? F { get; set; }
        }

        public class Role
        {
            public int Id { get; set; }
            public string Text { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Builds a table named "t" from a spec such as "id,amt:Decimal": a suffix after ":" is
        /// resolved as System.&lt;name&gt;, and columns without one are strings.
        /// </summary>
        static DataTable Make(string columns, params object[][] rows)
        {
            DataTable dt = new DataTable("t");
            foreach (string c in columns.Split(','))
            {
                string[] p = c.Split(':');
                dt.Columns.Add(p[0], p.Length > 1 ? Type.GetType("System." + p[1]) : typeof(string));
            }
            foreach (object[] r in rows) dt.Rows.Add(r);
            return dt;
        }

        /// <summary>
        /// Joins one column's values with commas; DBNull prints as empty, so a null cell shows as
        /// an empty entry, as in "a,b,,c".
        /// </summary>
        static string Col(DataTable dt, string col)
        {
            List<string> values = new List<string>();
            foreach (DataRow r in dt.Rows) values.Add(r[col].ToString());
            return string.Join(",", values);
        }

        static string Col(IEnumerable<DataRow> rows, string col)
        {
            List<string> values = new List<string>();
            foreach (DataRow r in rows) values.Add(r[col].ToString());
            return string.Join(",", values);
        }

        /// <summary>
        /// Roots carry ParentId 0, which the tree tests pass as the root value.
        /// </summary>
        static DataTable NodeTable()
        {
            DataTable dt = new DataTable("node");
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("ParentId", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Seq", typeof(int));
            dt.Rows.Add(1, 0, "A", 1);
            dt.Rows.Add(2, 1, "A1", 1);
            dt.Rows.Add(3, 2, "A1a", 1);
            dt.Rows.Add(4, 1, "A2", 2);
            dt.Rows.Add(5, 0, "B", 2);
            return dt;
        }

        [Fact]
        public void MappingColumnsRenamesByMapping()
        {
            DataTable dt = Make("emp_id,emp_name,age");
            // Both the "old as New" and the "old New" forms are accepted; the unmapped age keeps
            // its name, and the returned map goes from the new name back to the old one.
            Dictionary<string, string> map = Table.MappingColumns(dt, "emp_id as Id,emp_name Name");
            Assert.Equal("Id,Name,age", dt.Columns[0].ColumnName + "," + dt.Columns[1].ColumnName + "," + dt.Columns[2].ColumnName);
            Assert.Equal("emp_name", map["Name"]);
        }

        [Fact]
        public void GetIdsRemoveSpacesAndSum()
        {
            DataTable dt = Make("id,name,amt:Decimal", new object[] { "1", " a ", 1.5m }, new object[] { "2", "b ", null }, new object[] { "1", null, 2m }, new object[] { null, "c", 1m });
            // The duplicate "1" and the null id are dropped; true wraps each value in single
            // quotes.
            Assert.Equal("'1','2'", Table.GetIDS(dt, "id", true));
            Assert.Equal("1,2", Table.GetIDS(dt, "id", false));
            Table.RemoveSpaces(dt, "name");
            // " a " and "b " are trimmed; the null cell stays empty.
            Assert.Equal("a,b,,c", Col(dt, "name"));
            // The null amt is skipped: 1.5 + 2 + 1 = 4.5.
            Assert.Equal(4.5m, Table.GetSum(dt, "amt"));
        }

        [Fact]
        public void CrossTableAndTheRowsBehindACell()
        {
            DataTable src = Make("dept,month,amt", new object[] { "d1", "1", "10" }, new object[] { "d1", "2", "20" }, new object[] { "d1", "2", "5" }, new object[] { "d2", "1", "30" });
            // There is one row per dept, and each month value becomes a column named amt§§<month>.
            DataTable cross = Table.ConvertToCrossTable(src, "dept", "month", "amt");
            Assert.Equal("t_cross", cross.TableName);
            Assert.Equal("dept|amt§§1|amt§§2", string.Join("|", cross.Columns[0].ColumnName, cross.Columns[1].ColumnName, cross.Columns[2].ColumnName));
            // Two source rows share d1 and month 2, so their amounts are joined as "20,5"; d2 has
            // no month-2 row, so its cell stays empty.
            Assert.Equal("d1|10|20,5", string.Join("|", cross.Rows[0].ItemArray));
            Assert.Equal("d2|30|", string.Join("|", cross.Rows[1].ItemArray));
            Assert.Equal(2, Table.ConvertToCrossTable(src, new[] { "dept" }, "month", new[] { "amt" }).Rows.Count);
            // The cell d1/amt§§2 maps back to both source rows, 20 and 5.
            Assert.Equal("20,5", Col(Table.GetSourceRowForCrossCell(src, "dept", "month", cross.Rows[0], "amt§§2"), "amt"));
            // An empty cell and an unknown column both give null rather than an empty set.
            Assert.Null(Table.GetSourceRowForCrossCell(src, new[] { "dept" }, "month", cross.Rows[1], "amt§§2"));
            Assert.Null(Table.GetSourceRowForCrossCell(src, "dept", "month", cross.Rows[1], "none"));
            src.Rows.Add("d1", "3", "7");
            // A new month for d1 adds a column but no row, so the depts stay d1,d2.
            Assert.Equal("d1,d2", Col(Table.ConvertToCrossTable(src, "dept", "month", "amt"), "dept"));
        }

        [Fact]
        public void AddColumnsAndASumRow()
        {
            DataTable dt = Make("name,amt:Int32", new object[] { "a", 1 }, new object[] { "b", null }, new object[] { "c", 4 });
            Table.AddColumnNo(dt, "No");
            Table.AddColumn(dt, "Kind", typeof(string), "k");
            Assert.Equal("1,2,3", Col(dt, "No"));
            Assert.Equal("k,k,k", Col(dt, "Kind"));
            Table.AddSumRow(dt, "name", "Total", "amt");
            // The null amount is skipped: 1 + 4 = 5, with the label written into the name column.
            Assert.Equal("Total 5", dt.Rows[3]["name"] + " " + dt.Rows[3]["amt"]);
            dt.PrimaryKey = new[] { dt.Columns["name"] };
            Table.AddSumRow(dt, "name", "Total", "amt,No", true);
            // The earlier total row is summed too: amt is 1 + 4 + 5 = 10, while No is 1 + 2 + 3 =
            // 6 because that row has no number.
            Assert.Equal("Total 10 6", dt.Rows[4]["name"] + " " + dt.Rows[4]["amt"] + " " + dt.Rows[4]["No"]);
        }

        [Fact]
        public void SetCellValues()
        {
            DataTable dt = Make("name,day:DateTime,flag,num:Int32", new object[] { "x", DateTime.Today, null, null });
            DataRow row = dt.Rows[0];
            // An empty string in a DateTime column is stored as DBNull.
            Table.SetValue(row, "day", "");
            Table.SetValue(row, "name", " y ");
            // A column the row lacks is ignored rather than throwing.
            Table.SetValue(row, "missing", 1);
            Assert.Equal(DBNull.Value, row["day"]);
            Assert.Equal(" y ", row["name"]);
            Table.SetValue(row, "name", " z ", true);
            // The extra true trims the value before it is stored.
            Assert.Equal("z", row["name"]);
            Table.SetValueBoolean(row, "flag", true, "Y", "N");
            Table.SetValueBoolean(row, "num", false, 1, 0);
            // The flag picks between the true and false values: true writes "Y", and false writes
            // 0.
            Assert.Equal("Y 0", row["flag"] + " " + row["num"]);
        }

        [Fact]
        public void ConvertDateTimeFormatsDates()
        {
            DataTable dt = Make("day:DateTime,date:DateTime", new object[] { new DateTime(2024, 5, 6, 7, 8, 9), new DateTime(2024, 5, 6, 7, 8, 9) });
            Table.ConvertDateTime(dt, "yyyy/MM/dd HH:mm");
            Assert.Equal(typeof(string), dt.Columns["day"].DataType);
            // The column becomes string-typed and holds the formatted text.
            Assert.Equal("2024/05/06 07:08", dt.Rows[0]["day"]);
            // The test expects the column named date to keep only the date part of the format.
            Assert.Equal("2024/05/06", dt.Rows[0]["date"]);
        }

        [Fact]
        public void ConvertRowToDataReadsPlainNullableJsonAndCollapsedValues()
        {
            DataTable dt = Make("Id,Name,Age,City,Addr,Note", new object[] { "3", "Ann", "41.0", "Rome", "{\"City\":\"Paris\"}", "n" });
            Emp emp = Table.ConvertRowToData<Emp>(dt.Rows[0], null, "Note");
            // String cells are converted to the property types ("41.0" ends as 41), and the JSON
            // in Addr fills the nested object; Note is excluded and stays null.
            Assert.Equal("3 Ann 41 Paris", emp.Id + " " + emp.Name + " " + emp.Age + " " + emp.Addr.City);
            Assert.Null(emp.Note);
            List<CollapseData> collapse = new List<CollapseData> { new CollapseData { PropertyName = "Addr", PropertyType = typeof(Addr) } };
            // With a CollapseData entry, Addr is built from the flat City column instead, giving
            // Rome rather than Paris.
            Assert.Equal("Rome", Table.ConvertRowToData<Emp>(dt.Rows[0], null, null, collapse).Addr.City);
            Emp target = new Emp { Status = "keep" };
            Table.CopyRowToData(dt.Rows[0], target, null, "Addr");
            // Copying into an existing object leaves properties with no column, such as Status,
            // untouched.
            Assert.Equal("Ann keep", target.Name + " " + target.Status);

            DataTable nums = Make("I,L,D,F", new object[] { "7", "5000000000", "1.5", "2.25" });
            Amounts a = Table.ConvertRowToData<Amounts>(nums.Rows[0], null, null);
            // 5000000000 exceeds int, so the check shows that the long property is parsed as long
            // and not narrowed.
            Assert.Equal("7 5000000000 1.5 2.25", a.I + " " + a.L + " " + a.D + " " + a.F);
        }

        [Fact]
        public void ConvertTableToListWithMappingFilterAndOrder()
        {
            DataTable dt = Make("emp_id,emp_name", new object[] { "1", "b" }, new object[] { "2", "a" }, new object[] { "3", "c" });
            // The filter and the sort name the original columns; rows 2 and 1 remain, ordered by
            // name, a then b.
            List<Emp> sorted = Table.ConvertTableToList<Emp>(dt, "emp_id Id,emp_name Name", null, "emp_id <> '3'", "emp_name");
            Assert.Equal("2a,1b", string.Join(",", sorted.ConvertAll(e => e.Id + e.Name)));
            List<Emp> all = Table.ConvertTableToList<Emp>(dt, "emp_id Id,emp_name Name", "Name");
            // Name is excluded, so each item prints as its Id alone, and the table order is kept.
            Assert.Equal("1,2,3", string.Join(",", all.ConvertAll(e => e.Id + e.Name)));
        }

        [Fact]
        public void EntityIntoARow()
        {
            Emp emp = new Emp { Id = 1, Name = "Ann", Age = 30, Addr = new Addr { City = "Rome" } };
            // The mapping renames Name to EmpName, and the excluded properties get no column.
            DataRow row = Table.ConvertDataToRow(emp, "Name EmpName", "Note,Status");
            Assert.Equal("Ann", row["EmpName"]);
            Assert.False(row.Table.Columns.Contains("Note"));
            List<CollapseData> collapse = new List<CollapseData> { new CollapseData { PropertyName = "Addr", PropertyType = typeof(Addr) } };
            // Collapsing Addr writes its City property as a column of the row.
            Assert.Equal("Rome", Table.ConvertDataToRow(emp, null, null, collapse)["City"]);
            DataTable dt = Make("Id:Int32,Name,Other", new object[] { 0, null, "o" });
            Table.CopyDataToRow(emp, dt.Rows[0]);
            // Only the columns the row has are filled; Other keeps "o".
            Assert.Equal("1|Ann|o", string.Join("|", dt.Rows[0].ItemArray));
        }

        [Fact]
        public void ListIntoATable()
        {
            List<Emp> emps = new List<Emp> { new Emp { Id = 1, Name = "a", Addr = new Addr { City = "R" } }, new Emp { Id = 2, Name = "b" } };
            DataTable dt = Table.ConvertListToTable(emps, "Name EmpName", "Note");
            Assert.Equal("a,b", Col(dt, "EmpName"));
            List<CollapseData> collapse = new List<CollapseData> { new CollapseData { PropertyName = "Addr", PropertyType = typeof(Addr) } };
            // The second Emp has no Addr, so its City cell is empty.
            Assert.Equal("R,", Col(Table.ConvertListToTable(emps, null, null, collapse), "City"));
            DataTable target = Make("Id:Int32,Name");
            Table.CopyListToTable(emps, target, "Id");
            Assert.Equal("a,b", Col(target, "Name"));
            // The excluded Id column is expected to be gone from the target afterwards.
            Assert.False(target.Columns.Contains("Id"));
            Assert.Equal("a,b", Col(Table.CopyListToTable(emps, Make("Name"), "Name EmpName", null), "EmpName"));
        }

        [Fact]
        public void ConvertTableToTreeRowListReadsTheColumns()
        {
            List<TreeRowData> rows = Table.ConvertTableToTreeRowList<Node>(NodeTable(), "node", "Id", "Name", "ParentId", null, "Seq", true);
            Assert.Equal(5, rows.Count);
            TreeRowData child = rows[1];
            // Rows follow table order, so index 1 is node 2; all fields come out as strings.
            Assert.Equal(new[] { "node", "2", "A1", "1" }, new[] { child.Type, child.Id, child.Text, child.ParentId });
            // Idx comes from the Seq column.
            Assert.Equal(1, child.Idx);
            // The final true stores the source entity, rebuilt as a Node.
            Assert.Equal("A1", ((Node)child.Source).Name);
            DataTable dt = Make("Id,Kind,Name,Folder,Chk,Open,Shut,St,IsFolder", new object[] { "9", "leaf", "x", "1", "0", "o.png", "c.png", "2", "yes" });
            TreeRowData full = Table.ConvertRowToTreeRow<Node>(dt.Rows[0], "Kind", "Id", "Name", null, null, null, "Folder", "Chk", "Open", "Shut", "St", false);
            Assert.Equal("leaf|9|yes|0|o.png|c.png|2", string.Join("|", full.Type, full.Id, full.IsFolder, full.Checked, full.IconExpanded, full.IconCollapsed, full.Status));
            // With false, no source entity is kept.
            Assert.Null(full.Source);
        }

        [Fact]
        public void ConvertRowToDataReadsAJsonColumnIntoAnObject()
        {
            DataTable dt = Make("Name,Addr", new object[] { "Ann", "{\"City\":\"Paris\"}" });
            Emp emp = Table.ConvertRowToData<Emp>(dt.Rows[0], null, null);
            Assert.Equal("Ann", emp.Name);
            Assert.Equal("Paris", emp.Addr.City);
        }

        [Fact]
        public void ChildRowsSummedIntoTheMaster()
        {
            DataTable child = Make("role_id,name,code", new object[] { "1", "Add ", "a" }, new object[] { "2", "Edit", "e" }, new object[] { "1", "Del", "d" });
            List<Role> roles = new List<Role> { new Role { Id = 1 }, new Role { Id = 2 }, new Role { Id = 3 } };
            // For each role, the child rows whose role_id equals Id are joined: names into Text
            // and codes into Value.
            Table.ConvertTabeToSummary(roles, child, "Id", "Text", "Value", "role_id", "name", "code");
            // Role 1 owns the rows "Add " and "Del"; the name is trimmed to Add.
            Assert.Equal("Add,Del|a,d", roles[0].Text + "|" + roles[0].Value);
            Assert.Equal("Edit|e", roles[1].Text + "|" + roles[1].Value);
            // Role 3 has no child rows, so Text is left null, not empty.
            Assert.Null(roles[2].Text);
            Role single = new Role { Id = 2 };
            Table.ConvertTabeToSummary(single, child, "Id", "Text", "Value", "role_id", "name", "code");
            Assert.Equal("Edit", single.Text);
        }

        [Fact]
        public void LevelSummaryNestsTheSubItems()
        {
            DataTable child = Make("role_id,menu_id,parent_id,lvl,name,code",
                new object[] { "1", "10", "0", "1", "Menu", "m" },
                new object[] { "1", "11", "10", "2", "Add", "a" },
                new object[] { "1", "12", "10", "2", "Edit", "e" },
                new object[] { "1", "20", "0", "1", "Report", "r" },
                new object[] { "2", "13", "10", "2", "Other", "o" });
            List<Role> roles = new List<Role> { new Role { Id = 1 } };
            Table.ConvertTabeToLevelSummary(roles, child, "Id", "Text", "Value", "lvl", "1", "menu_id", "role_id", "name", "code", "parent_id");
            // Level-1 rows are the top items; rows whose parent_id matches their menu_id follow in
            // parentheses, and role 2's row is left out by the role filter.
            Assert.Equal("Menu(Add,Edit),Report", roles[0].Text);
            // Value lists all the codes flat, in the same order and without nesting.
            Assert.Equal("m,a,e,r", roles[0].Value);
        }

        [Fact]
        public void GroupingAndLookupDictionaries()
        {
            DataTable dt = Make("id:Int32,big:Int64,grp,sub", new object[] { 1, 10L, "x", "p" }, new object[] { 2, 20L, "y", "p" }, new object[] { 3, 30L, "x", "p" });
            Dictionary<string, DataTable> groups = Table.CreateGroupDictionary(dt, "grp,sub");
            // Group keys join the listed column values with "_": rows 1 and 3 share x and p.
            Assert.Equal("1,3", Col(groups["x_p"], "id"));
            Assert.Equal(2, Table.CreateDictionary(dt.DefaultView, "grp,sub")["y_p"]["id"]);
            // The string-keyed dictionary keys an Int64 value by its text, "30".
            Assert.Equal(3, Table.CreateDictionary(dt.DefaultView, "big")["30"]["id"]);
            // The typed variants key by the column value itself.
            Assert.Equal(20L, Table.CreateDictionaryInt(dt.DefaultView, "id")[2]["big"]);
            Assert.Equal(1, Table.CreateDictionaryLong(dt.DefaultView, "big")[10L]["id"]);
        }

        [Fact]
        public void JoinMasterAndDetailIntoEntities()
        {
            DataTable depts = Make("dept_id,dept_name", new object[] { "1", "Sales" }, new object[] { "2", "Ops" });
            DataTable emps = Make("emp_id,emp_name,dept_id", new object[] { "7", "Ann", "1" }, new object[] { "8", "Bob", "1" });
            List<Dept> list = Table.JoinTables<Dept, Emp>(depts, "dept_id as Id,dept_name as Name", null, emps, "emp_id Id,emp_name Name", null, "dept_id", "dept_id", "Emps");
            // Detail rows match on dept_id; Ops gets an empty Emps list, which ConvertAll can
            // still read.
            Assert.Equal("Sales:Ann,Bob|Ops:", string.Join("|", list.ConvertAll(d => d.Name + ":" + string.Join(",", d.Emps.ConvertAll(e => e.Name)))));
            // The column renames made for the mapping are undone on the source table.
            Assert.Equal("dept_id", depts.Columns[0].ColumnName);
            List<Dept> again = Table.JoinListTable<Dept, Emp>(new List<Dept> { new Dept { Id = 1 } }, "Emps", emps, "emp_id Id,emp_name Name", null, "Id", "dept_id");
            // Here the master is an existing list, matched by its Id property against dept_id.
            Assert.Equal(2, again[0].Emps.Count);
        }

        [Fact]
        public void GuidsAndEmptiness()
        {
            List<Emp> list = new List<Emp> { new Emp(), new Emp() };
            Table.SetListGuid(list, "Status");
            // 32 characters is the length of a Guid written without hyphens; each item gets its
            // own value.
            Assert.Equal(32, list[0].Status.Length);
            Assert.NotEqual(list[0].Status, list[1].Status);
            Assert.True(Table.IsEmpty(null));
            Assert.True(Table.IsEmpty(DBNull.Value));
            Assert.True(Table.IsEmpty("  "));
            // Whitespace-only text and Guid.Empty count as empty, along with null and DBNull.
            Assert.True(Table.IsEmpty(Guid.Empty));
            Assert.False(Table.IsEmpty("x"));
        }

        [Fact]
        public void CopyAndImportRows()
        {
            DataTable src = Make("id:Int32,name", new object[] { 1, "a" }, new object[] { 2, "b" });
            DataTable target = Make("name,extra");
            Table.AddRow(target, src.Rows[0]);
            Table.AddTable(target, src);
            // Only the columns both tables share are copied: row a comes from AddRow, then a and b
            // from AddTable.
            Assert.Equal("a,a,b", Col(target, "name"));
            DataRow row = target.NewRow();
            Table.CopyRow(src.Rows[1], row);
            Assert.Equal("b", row["name"]);
            DataTable keyed = Make("id:Int32,name");
            keyed.Columns["id"].AllowDBNull = false;
            keyed.Columns["id"].AutoIncrement = true;
            // The import flag is passed while the target has an auto-increment id.
            Table.ImportTable(keyed, Make("name", new object[] { "n" }), true);
            // The seed defaults to 0, so the imported row gets id 0.
            Assert.Equal("0 n", keyed.Rows[0]["id"] + " " + keyed.Rows[0]["name"]);
            // The test expects auto-increment to be switched off after the import.
            Assert.False(keyed.Columns["id"].AutoIncrement);
        }

        [Fact]
        public void DistinctRowsValuesAndExistence()
        {
            DataTable dt = Make("name", new object[] { "a " }, new object[] { "b" }, new object[] { "a" }, new object[] { "B" });
            // "a " and "a" count as one row, while "b" and "B" stay apart, leaving 3.
            Assert.Equal(3, Table.GetDistinctRows(dt.DefaultView, "name").Length);
            Assert.Equal(new[] { "B", "a ", "b" }, SortedCopy(Table.GetDistinctValues(dt.DefaultView, "name")));
            // With false, "A" matches "a"; with true, the case must match, and no row does.
            Assert.True(Table.IsExistValue(dt.DefaultView, "name", "A", -1, false));
            Assert.False(Table.IsExistValue(dt.DefaultView, "name", "A", -1, true));
            // Row 1 is the only exact "b"; passing 1 is expected to make the search report none.
            Assert.False(Table.IsExistValue(dt.DefaultView, "name", "b", 1, true));
        }

        /// <summary>
        /// The ordinal sort makes the check independent of the helper's order; "B" sorts before
        /// lowercase letters.
        /// </summary>
        static string[] SortedCopy(string[] values)
        {
            string[] copy = (string[])values.Clone();
            Array.Sort(copy, StringComparer.Ordinal);
            return copy;
        }

        [Fact]
        public void RowCustomStatusAndData()
        {
            DataSet ds = new DataSet("ds");
            DataTable dt = Make("name", new object[] { "a" }, new object[] { "b" });
            ds.Tables.Add(dt);
            Table.SetRowCustomStatus(dt.Rows[0], CustomRowStatus.Update);
            // The status is stored as its name in RowError.
            Assert.Equal("Update", dt.Rows[0].RowError);
            // Before an XmlDataDocument wraps the DataSet, no element exists for the row.
            Assert.Null(Table.GetRowCustomData(dt.Rows[0]));
            XmlDataDocument doc = new XmlDataDocument(ds);
            // Once the document wraps the DataSet, the row's XML element carries its value, a.
            XmlElement element = (XmlElement)Table.GetRowCustomData(dt.Rows[0]);
            Assert.Equal("a", element.InnerText);
            Table.SetRowCustomData(dt.Rows[1], null);
            Assert.Null(Table.GetRowCustomData(dt.Rows[1]));
            Table.SetRowCustomData(dt.Rows[1], element);
            // A stored element comes back as the same instance.
            Assert.Same(element, Table.GetRowCustomData(dt.Rows[1]));
        }

        [Fact]
        public void RemoveColumnsByNameAndLikeness()
        {
            DataTable dt = Make("a,b_x,c_x,d");
            // "a" is removed by name and "none" is ignored; "_x" removes each column whose name
            // contains it.
            Table.RemoveColumns(dt, "a,none", "_x");
            Assert.Single(dt.Columns);
            Assert.Equal("d", dt.Columns[0].ColumnName);
        }

        [Fact]
        public void SortSetpLineAlternatesTheDirection()
        {
            DataTable dt = Make("line:Int32,seat:Int32", new object[] { 1, 1 }, new object[] { 1, 2 }, new object[] { 2, 1 }, new object[] { 2, 2 });
            Assert.Equal("2,1,1,2", Col(Table.SortSetpLine(dt, "line", "seat", "line", false, null), "seat"));
            // True starts the first line ascending instead.
            Assert.Equal("1,2,2,1", Col(Table.SortSetpLine(dt, "line", "seat", "line", true, null), "seat"));
        }

        [Fact]
        public void ChildTableAndIdsOnPaddedKeys()
        {
            DataTable dt = Make("Id,ParentId", new object[] { "1  ", "" }, new object[] { "2  ", "1  " }, new object[] { "3  ", "2  " }, new object[] { "4  ", "" }, new object[] { "", "1  " }, new object[] { "", "" });
            // Keys padded with spaces still match "1"; true includes the start row, and lvl
            // records depth from 0.
            DataTable sub = Tree.GetChildTable("1", dt.DefaultView, "Id", "ParentId", "lvl", true);
            Assert.Equal("1  ,2  ,3  ", Col(sub, "Id"));
            Assert.Equal("0,1,2", Col(sub, "lvl"));
            // Without the start row only 2 and 3 remain; the row with an empty Id is not counted
            // under 1.
            Assert.Equal(2, Tree.GetChildTable("1", dt.DefaultView, "Id", "ParentId", false).Rows.Count);
            // The ids keep their padding inside the quotes.
            Assert.Equal("'2  ','3  '", Tree.GetChildIds("1", dt.DefaultView, "Id", "ParentId", false));
        }

        [Fact]
        public void PathTableAndIds()
        {
            DataTable dt = NodeTable();
            // The path runs from the root down to node 3.
            Assert.Equal("A,A1,A1a", Col(Tree.GetPathTable(3, dt.DefaultView, "Id", "ParentId", true), "Name"));
            // The ids exclude node 3 itself and come out quoted.
            Assert.Equal("'1','2'", Tree.GetPathIds(3, dt.DefaultView, "Id", "ParentId", false));
            dt.Rows[0]["ParentId"] = DBNull.Value;
            // A DBNull parent on the root ends the walk the same way as 0.
            Assert.Equal("A,A1,A1a", Col(Tree.GetPathTable(3, dt.DefaultView, "Id", "ParentId", true), "Name"));
            DataTable byGuid = new DataTable();
            byGuid.Columns.Add("Id", typeof(Guid));
            byGuid.Columns.Add("ParentId", typeof(Guid));
            byGuid.Columns.Add("Name");
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            byGuid.Rows.Add(a, DBNull.Value, "A");
            byGuid.Rows.Add(b, a, "B");
            // Guid keys work too, with a DBNull parent marking the root.
            Assert.Equal("A,B", Col(Tree.GetPathTable(b, byGuid.DefaultView, "Id", "ParentId", true), "Name"));
        }

        [Fact]
        public void NodeTreeFlatListAndDepth()
        {
            DataView view = NodeTable().DefaultView;
            List<TreeNodeEx> tops = Tree.GetChildNodeTree(view, "Id", "ParentId", 0);
            // Parent 0 selects the two roots, A and B.
            Assert.Equal(2, tops.Count);
            // The flat list is depth-first, with each node before its children, and Tag holds the
            // source row.
            Assert.Equal("A,A1,A1a,A2,B", Col(Tree.GetChildNodeList(view, "Id", "ParentId", 0).ConvertAll(n => (DataRow)n.Tag), "Name"));
            List<TreeNodeEx> under = Tree.GetChildNoesList(tops[0], true);
            // True includes A itself before its descendants.
            Assert.Equal("A,A1,A1a,A2", Col(under.ConvertAll(n => (DataRow)n.Tag), "Name"));
            List<TreeNodeEx> collected = new List<TreeNodeEx>();
            Tree.AddChildNoesList(tops[0].Nodes[0], collected);
            // A1 and its only child, A1a, are added.
            Assert.Equal(2, collected.Count);
            // Traced against both calls, the third argument quotes the ids and the fourth leaves
            // out the starting node.
            Assert.Equal("2,3,4", Tree.GetIdsByNode(tops[0], "Id", false, true));
            Assert.Equal("'1','2','3','4'", Tree.GetIdsByNode(tops[0], "Id", true, false));
            // A1a sits two levels below the root node A.
            Assert.Equal(2, Tree.GetNodeDeep(under[2]));
        }

        [Fact]
        public void SortIntoTreeOrder()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Id", typeof(Guid));
            dt.Columns.Add("ParentId", typeof(Guid));
            dt.Columns.Add("Name");
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            dt.Rows.Add(Guid.NewGuid(), a, "A1");
            dt.Rows.Add(b, Guid.Empty, "B");
            dt.Rows.Add(a, Guid.Empty, "A");
            // Roots carry Guid.Empty and keep table order (B before A); each root is followed by
            // its children, so A1 comes after A.
            Assert.Equal("B,A,A1", Col(Tree.SortTreeTable(dt.DefaultView, "Id", "ParentId", null), "Name"));
            List<Node> nodes = new List<Node> { new Node { Id = 3, ParentId = 1, Name = "A1" }, new Node { Id = 1, ParentId = 0, Name = "A" }, new Node { Id = 2, ParentId = 0, Name = "B" } };
            // The root value "0" is matched against ParentId; list order gives A, its child A1,
            // then B.
            Assert.Equal("A,A1,B", string.Join(",", Tree.SortTreeList(nodes, "Id", "ParentId", "0").ConvertAll(n => n.Name)));
        }

        [Fact]
        public void HierarchicalGroupCode()
        {
            DataTable dt = NodeTable();
            // Each level appends its Seq value, padded to 2 digits, to its parent's code.
            Tree.CreateGroupId(dt, "Seq", 2, "Id", "ParentId");
            // A is 01, A1 0101, A1a 010101, A2 (Seq 2) 0102 and B 02.
            Assert.Equal("01,0101,010101,0102,02", Col(dt, "GroupIndex"));
            dt.Rows[0]["ParentId"] = DBNull.Value;
            Tree.CreateGroupId(dt, "Seq", 2, "Id", "ParentId");
            // A DBNull parent gives the same codes as 0.
            Assert.Equal("01,0101,010101,0102,02", Col(dt, "GroupIndex"));
            DataTable again = NodeTable();
            // Codes are built on the fresh table, and the row matching the filter is returned:
            // 0102 is A2.
            Assert.Equal("A2", Tree.GetRowWidthGroupId(again, "Seq", 2, "Id", "ParentId", "GroupIndex='0102'")["Name"]);
        }

        public class Item
        {
            public string ParentId { get; set; }
            public string PathText { get; set; }
            public string PathId { get; set; }
        }

        [Fact]
        public void FillTreePathAndMergeTreeRows()
        {
            // This call passes a null type and no Seq column.
            List<TreeRowData> refs = Table.ConvertTableToTreeRowList<Node>(NodeTable(), null, "Id", "Name", "ParentId", null, null, false);
            List<Item> items = new List<Item> { new Item { ParentId = "3" }, new Item { ParentId = "9" } };
            Tree.FillTreePath(items, "ParentId", "PathText", "PathId", refs, "0");
            // The item under node 3 gets the names and ids from the root down to node 3, joined
            // with ".".
            Assert.Equal("A.A1.A1a|1.2.3", items[0].PathText + "|" + items[0].PathId);
            // An unknown parent, 9, leaves the path null.
            Assert.Null(items[1].PathText);
            List<TreeRowData> merged = Tree.MergeTreeRowList(refs, new List<TreeRowData> { new TreeRowData() });
            // The lists are concatenated: 5 + 1 = 6.
            Assert.Equal(6, merged.Count);
            // With a null first list, the second list itself comes back.
            Assert.Same(refs, Tree.MergeTreeRowList(null, refs));
        }
    }
}
