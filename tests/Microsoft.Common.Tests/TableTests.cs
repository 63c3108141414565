using System.Collections.Generic;
using System.Data;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class TableTests
    {
        static DataTable NodeTable()
        {
            DataTable dt = new DataTable("node");
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("ParentId", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Seq", typeof(int));
            dt.Rows.Add(1, 0, "root", 100);
            dt.Rows.Add(2, 1, "child", 200);
            return dt;
        }

        public class Node
        {
            public int Id { get; set; }
            public int ParentId { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void ConvertTableToTreeRowListReadsTheColumns()
        {
            List<TreeRowData> rows = Table.ConvertTableToTreeRowList<Node>(NodeTable(), "node", "Id", "Name", "ParentId", null, "Seq", true);
            Assert.Equal(2, rows.Count);
            TreeRowData child = rows[1];
            Assert.Equal(new[] { "node", "2", "child", "1" }, new[] { child.Type, child.Id, child.Text, child.ParentId });
            Assert.Equal(200, child.Idx);
            Assert.Equal("child", ((Node)child.Source).Name);
        }

        [Fact]
        public void ConvertRowToDataReadsAJsonColumnIntoAnObject()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Addr");
            dt.Rows.Add("Ann", "{\"City\":\"Paris\"}");
            Emp emp = Table.ConvertRowToData<Emp>(dt.Rows[0], null, null);
            Assert.Equal("Ann", emp.Name);
            Assert.Equal("Paris", emp.Addr.City);
        }
    }
}
