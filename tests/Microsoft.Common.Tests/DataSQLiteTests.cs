using System.Data;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class DataSQLiteTests
    {
        const string EmpTable = "create table emp(id integer primary key autoincrement, name text not null, age int)";

        [Fact]
        public void SaveCustomTableInsertsUpdatesAndDeletesFlaggedRows()
        {
            using (TestDatabase db = new TestDatabase(EmpTable, "insert into emp(name, age) values('a', 1), ('b', 2)"))
            {
                DataTable dt = ComEntitySQLite.Select("select * from emp order by id", db.Conn, "emp").Table;
                dt.Rows[0]["age"] = 10;
                Table.SetRowCustomStatus(dt.Rows[0], CustomRowStatus.Update);
                Table.SetRowCustomStatus(dt.Rows[1], CustomRowStatus.Delete);
                DataRow row = dt.NewRow();
                row["name"] = "c"; row["age"] = 3;
                dt.Rows.Add(row);
                Table.SetRowCustomStatus(row, CustomRowStatus.Insert);
                ComEntitySQLite.SaveCustomTable(dt, "name,age", db.Conn, null);
                DataTable back = db.Query("select name, age from emp order by id");
                Assert.Equal(2, back.Rows.Count);
                Assert.Equal("a 10", back.Rows[0]["name"] + " " + back.Rows[0]["age"]);
                Assert.Equal("c 3", back.Rows[1]["name"] + " " + back.Rows[1]["age"]);
            }
        }
    }
}
