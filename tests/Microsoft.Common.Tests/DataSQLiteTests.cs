/*
 * Exercises ComEntitySQLite, the SQLite data helpers, against a fresh TestDatabase built from the
 * given create and insert statements. The calls covered are structure and row reads, paging,
 * scalars, inserts, updates and deletes, saves of DataTables, custom row flags, parent/child level
 * columns and data adapters. Most tests seed emp with a, b and c aged 1, 2 and 3, which SQLite
 * autoincrement numbers 1 to 3, and every id, count and order asserted is traced from that seed.
 * Several asserts check that a closed connection stays closed, and that a caller's open connection
 * and transaction stay open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class DataSQLiteTests
    {
        /// <summary>
        /// name is unique, so inserting an existing name fails. The duplicate-key test and the
        /// failing batch in the rollback test rely on this.
        /// </summary>
        const string EmpTable = "create table emp(id integer primary key autoincrement, name text not null unique, age integer)";
        const string ThreeEmps = "insert into emp(name, age) values('a', 1), ('b', 2), ('c', 3)";

        /// <summary>
        /// Each call gives a new database, so no test sees another test's rows. Callers dispose it
        /// with using.
        /// </summary>
        static TestDatabase EmpDb() { return new TestDatabase(EmpTable, ThreeEmps); }

        /// <summary>
        /// Deleted rows print as "-" because reading a column of a deleted DataRow throws. The
        /// joined text, such as "a,b", lets one assert check both the names and their order.
        /// </summary>
        static string Names(DataTable dt)
        {
            List<string> names = new List<string>();
            foreach (DataRow row in dt.Rows) names.Add(row.RowState == DataRowState.Deleted ? "-" : row["name"].ToString());
            return string.Join(",", names);
        }

        [Fact]
        public void TableStructNewRowAndRowByFilter()
        {
            using (TestDatabase db = EmpDb())
            {
                // The structure comes back with no rows, but with the table name and the columns
                // in declaration order.
                DataTable dt = ComEntitySQLite.GetTableStruct("emp", db.Conn);
                Assert.Equal("emp", dt.TableName);
                Assert.Equal(0, dt.Rows.Count);
                Assert.Equal(new[] { "id", "name", "age" }, new[] { dt.Columns[0].ColumnName, dt.Columns[1].ColumnName, dt.Columns[2].ColumnName });
                Assert.Equal(3, ComEntitySQLite.CreateRow("emp", db.Conn).ItemArray.Length);
                // SQLite integers come back as Int64, hence 2L. A filter that matches nothing
                // makes GetRow return null.
                Assert.Equal(2L, ComEntitySQLite.GetRow("emp", "name='b'", db.Conn)["age"]);
                Assert.Null(ComEntitySQLite.GetRow("emp", "name='z'", db.Conn));
            }
        }

        [Fact]
        public void SelectWithParametersInATransactionAndSeveralResultSets()
        {
            using (TestDatabase db = EmpDb())
            {
                // The connection is opened by hand because BeginTransaction needs an open
                // connection. It is closed again before the connection-based SelectTables call.
                db.Conn.Open();
                using (SQLiteTransaction trans = db.Conn.BeginTransaction())
                {
                    List<DbParameter> ps = new List<DbParameter> { new SQLiteParameter("@age", 2) };
                    // age >= 2 keeps b and c. The result table takes the name of the table in the
                    // query.
                    SQLData data = ComEntitySQLite.Select("select * from emp where age >= @age order by id", ps, trans);
                    Assert.Equal("emp", data.Table.TableName);
                    Assert.Equal("b,c", Names(data.Table));
                }
                db.Conn.Close();
                // Two statements give two result sets, named in order from the comma-separated
                // list "first,rest".
                SQLData two = ComEntitySQLite.SelectTables("select * from emp where id=1; select * from emp where id>1", db.Conn, "first,rest");
                Assert.Equal("a", Names(two.DataSet.Tables["first"]));
                Assert.Equal("b,c", Names(two.DataSet.Tables["rest"]));
            }
        }

        [Fact]
        public void SelectPageReadsOnePageAndTheRecordCount()
        {
            using (TestDatabase db = EmpDb())
            {
                // Page index 1 with page size 2 is zero-based, so a and b are skipped and c is
                // returned. With the count flag true, RecNum still counts all 3 rows.
                PaginationData page = ComEntitySQLite.SelectPage("select * from emp order by id", null, 1, 2, true, db.Conn);
                Assert.Equal("c", Names(page.Table));
                Assert.Equal(3, page.RecNum);
                Assert.Equal("a,b", Names(ComEntitySQLite.SelectPage("select * from emp order by id", null, 0, 2, false, db.Conn).Table));
                // A failing query throws, yet the connection must still end up closed, as the next
                // assert checks.
                Assert.ThrowsAny<Exception>(() => ComEntitySQLite.SelectPage("select * from nothere", null, 0, 2, true, db.Conn));
                Assert.Equal(ConnectionState.Closed, db.Conn.State);
            }
        }

        [Fact]
        public void InsertWritesTheRow()
        {
            using (TestDatabase db = EmpDb())
            {
                DataRow row = ComEntitySQLite.CreateRow("emp", db.Conn);
                row["name"] = "d"; row["age"] = 4;
                // Insert reports one affected row. The int 4 is stored and read back as 4L.
                Assert.Equal(1, ComEntitySQLite.Insert(row, "name,age", db.Conn).Value);
                Assert.Equal(4L, db.Scalar("select age from emp where name='d'"));
                // The table is built in memory and named emp so the batch knows its target table.
                // It has no id column, so SQLite assigns the ids.
                DataTable batch = new DataTable("emp");
                batch.Columns.Add("name");
                batch.Columns.Add("age", typeof(int));
                batch.Rows.Add("e", 5);
                batch.Rows.Add("f", 6);
                ComEntitySQLite.InsertBatch(batch, db.Conn, false);
                Assert.Equal("a,b,c,d,e,f", Names(db.Query("select name from emp order by id")));
                // The names are changed before each re-insert because name is unique and reusing e
                // and f would fail.
                batch.Rows[0]["name"] = "g"; batch.Rows[1]["name"] = "h";
                // Ids 1 to 6 are taken by now, so g and h get 7 and 8. The returned value is the
                // last new id, 8.
                Assert.Equal(8L, ComEntitySQLite.InsertBatchWithIdentity(batch, db.Conn, true).Value);
                batch.Rows[0]["name"] = "i"; batch.Rows[1]["name"] = "j";
                // With true, the rows just inserted come back as a table, here i and j.
                Assert.Equal("i,j", Names(ComEntitySQLite.InsertBatch(batch, db.Conn, true).Table));
            }
        }

        [Fact]
        public void InsertWithIdentityReturnsTheNewId()
        {
            using (TestDatabase db = EmpDb())
            {
                DataRow row = ComEntitySQLite.CreateRow("emp", db.Conn);
                row["name"] = "d"; row["age"] = 4;
                // The seed uses ids 1 to 3, so d gets 4. The same row object renamed to e then
                // gets 5 through the transaction overload.
                Assert.Equal(4, ComEntitySQLite.InsertWithIdentity(row, "name,age", db.Conn).Value);
                row["name"] = "e";
                db.InTransaction(trans => Assert.Equal(5, ComEntitySQLite.InsertWithIdentity(row, "name,age", trans).Value));
                // The later query sees id 5, so the insert made inside InTransaction is kept.
                Assert.Equal(5L, db.Scalar("select id from emp where name='e'"));
            }
        }

        [Fact]
        public void DuplicateKeyGivesTheWrappedMessage()
        {
            using (TestDatabase db = EmpDb())
            {
                DataRow row = ComEntitySQLite.CreateRow("emp", db.Conn);
                row["name"] = "a";
                // Assert.Throws requires exactly System.Exception and not a subclass, so the
                // SQLite error must arrive wrapped. The message names ComEntity.Insert() and
                // carries SQLite's UNIQUE text.
                Exception ex = Assert.Throws<Exception>(() => ComEntitySQLite.Insert(row, "name,age", db.Conn));
                Assert.Contains("ComEntity.Insert()", ex.Message);
                Assert.Contains("UNIQUE", ex.Message);
            }
        }

        [Fact]
        public void UpdateByWhere()
        {
            using (TestDatabase db = EmpDb())
            {
                DataRow row = ComEntitySQLite.GetRow("emp", "id=2", db.Conn);
                row["age"] = 20;
                // The where clause picks only row 2, so the ages read back as 1, 20, 3.
                ComEntitySQLite.Update(row, "name,age", "id=2", db.Conn);
                Assert.Equal("1,20,3", string.Join(",", Ages(db)));
            }
        }

        static List<long> Ages(TestDatabase db)
        {
            List<long> ages = new List<long>();
            // SQLite integers read back as long, which is why the cast is to long.
            foreach (DataRow r in db.Query("select age from emp order by id").Rows) ages.Add((long)r[0]);
            return ages;
        }

        [Fact]
        public void DeleteAndDeleteOnCache()
        {
            using (TestDatabase db = EmpDb())
            {
                Assert.Equal(1, ComEntitySQLite.Delete("emp", "id=1", db.Conn).Value);
                // DeleteOnCache only marks the matching row as Deleted in the table it returns.
                // The database keeps 2 rows until SaveTable writes that change.
                DataTable cached = ComEntitySQLite.DeleteOnCache("emp", "id=2", db.Conn);
                Assert.Equal(DataRowState.Deleted, cached.Rows[0].RowState);
                Assert.Equal(2L, db.Scalar("select count(*) from emp"));
                ComEntitySQLite.SaveTable(cached, db.Conn);
                db.Conn.Close();
                Assert.Equal("c", Names(db.Query("select name from emp")));
            }
        }

        [Fact]
        public void SaveTableWritesChangedRows()
        {
            using (TestDatabase db = EmpDb())
            {
                DataTable dt = ComEntitySQLite.Select("select * from emp order by id", db.Conn).Table;
                dt.Rows[0]["age"] = 10;
                dt.Rows[2].Delete();
                dt.Rows.Add(null, "d", 4);
                // Three changes are pending: one modified row, one deleted row, and one added row
                // with a null id that SQLite fills in. SaveTable reports 3.
                Assert.Equal(3, ComEntitySQLite.SaveTable(dt, db.Conn));
                // SaveTable opened and closed the connection itself.
                Assert.Equal(ConnectionState.Closed, db.Conn.State);
                Assert.Equal("a,b,d", Names(db.Query("select name from emp order by id")));
                Assert.Equal(10L, db.Scalar("select age from emp where name='a'"));
            }
        }

        [Fact]
        public void SaveTableWithLevelColumnsCopiesTheParentsFromValue()
        {
            // The lv rows form a chain through parent: 2 points to 1, and 3 points to 2. Each row
            // has its own fromval.
            using (TestDatabase db = new TestDatabase(
                "create table lv(id integer primary key, parent integer, fromval integer, toval integer)",
                "insert into lv values(1, 0, 10, null), (2, 1, 20, null), (3, 2, 30, null)"))
            {
                DataTable dt = ComEntitySQLite.Select("select * from lv order by id", db.Conn, "lv").Table;
                dt.Rows[0]["fromval"] = 11;
                // The named id, parent, from and to columns make each row's toval copy its
                // parent's fromval. Row 2 takes row 1's new 11, and row 3 takes row 2's 20. Row 1
                // has parent 0, which matches no row, so its toval is not asserted.
                db.InTransaction(trans => ComEntitySQLite.SaveTable(dt, trans, "id", "parent", "fromval", "toval", "1=1"));
                DataTable back = db.Query("select fromval, toval from lv order by id");
                Assert.Equal(11L, back.Rows[0]["fromval"]);
                Assert.Equal(new object[] { 11L, 20L }, new[] { back.Rows[1]["toval"], back.Rows[2]["toval"] });
            }
        }

        [Fact]
        public void SaveCustomTableInsertsUpdatesAndDeletesFlaggedRows()
        {
            using (TestDatabase db = EmpDb())
            {
                DataTable dt = ComEntitySQLite.Select("select * from emp order by id", db.Conn, "emp").Table;
                dt.Rows[0]["age"] = 10;
                // The custom save reads the flags set through Table.SetRowCustomStatus, which live
                // in RowError per CustomRowStatus. Here a is updated to age 10, b is deleted, and
                // the new row d is inserted.
                Table.SetRowCustomStatus(dt.Rows[0], CustomRowStatus.Update);
                Table.SetRowCustomStatus(dt.Rows[1], CustomRowStatus.Delete);
                DataRow row = dt.NewRow();
                row["name"] = "d"; row["age"] = 4;
                dt.Rows.Add(row);
                Table.SetRowCustomStatus(row, CustomRowStatus.Insert);
                ComEntitySQLite.SaveCustomTable(dt, "name,age", db.Conn, null);
                Assert.Equal("a,c,d", Names(db.Query("select name from emp order by id")));
                // After the save the names are a, c, d, with ages 10, 3, 4.
                Assert.Equal("10,3,4", string.Join(",", Ages(db)));
            }
        }

        [Fact]
        public void SaveCustomTableLeavesTheCallersTransactionOpen()
        {
            using (TestDatabase db = EmpDb())
            {
                DataTable dt = ComEntitySQLite.Select("select * from emp order by id", db.Conn, "emp").Table;
                Table.SetRowCustomStatus(dt.Rows[0], CustomRowStatus.Delete);
                db.Conn.Open();
                SQLiteTransaction trans = db.Conn.BeginTransaction();
                // With the caller's transaction passed in, SaveCustomTable leaves the connection
                // open and does not finish the transaction. The rollback that follows therefore
                // undoes the delete of a.
                ComEntitySQLite.SaveCustomTable(dt, db.Conn, trans, null);
                Assert.Equal(ConnectionState.Open, db.Conn.State);
                trans.Rollback();
                // Selecting with 1=0 gives an empty table shaped like emp. x is valid, but a
                // clashes with a seeded unique name, so the save must throw.
                DataTable bad = ComEntitySQLite.Select("select * from emp where 1=0", db.Conn, "emp").Table;
                bad.Rows.Add(null, "x", 1);
                bad.Rows.Add(null, "a", 1);
                foreach (DataRow row in bad.Rows) Table.SetRowCustomStatus(row, CustomRowStatus.Insert);
                Assert.Throws<Exception>(() => ComEntitySQLite.SaveCustomTable(bad, "name,age", db.Conn, null));
                // x is absent, so the failed save undid its earlier insert and did not keep part
                // of the batch. The check runs on the connection that is still open.
                Assert.Equal(0L, new SQLiteCommand("select count(*) from emp where name='x'", db.Conn).ExecuteScalar());
                db.Conn.Close();
                // There are still 3 rows, because neither the rolled-back delete nor the failed
                // batch changed anything.
                Assert.Equal(3L, db.Scalar("select count(*) from emp"));
            }
        }

        [Fact]
        public void CreateTableAndSplitTable()
        {
            using (TestDatabase db = EmpDb())
            {
                DataTable src = new DataTable();
                src.Columns.Add("id", typeof(long));
                src.Columns.Add("name");
                src.Columns.Add("st");
                src.Rows.Add(1, "a", "old");
                src.Rows.Add(null, "n", "new");
                src.Rows.Add(2, "b", "del");
                // src has an extra st column and one null id. CreateTable still keeps all three
                // rows, in order, as a table named emp.
                DataTable created = ComEntitySQLite.CreateTable("emp", src, false, db.Conn);
                Assert.Equal("emp", created.TableName);
                Assert.Equal("a,n,b", Names(created));
                // Rows are split by st: "new" goes to inserts, "del" goes to deletes, and any
                // other value goes to updates. So n, b and a each land alone in their table.
                SplitData split = ComEntitySQLite.SplitTable("emp", "id", src, "st", "new", "del", db.Conn);
                Assert.Equal("n", Names(split.InsertTable));
                Assert.Equal("a", Names(split.UpdateTable));
                Assert.Equal("b", Names(split.DeleteTable));
            }
        }

        [Fact]
        public void ExecuteWithAndWithoutParametersInARolledBackTransaction()
        {
            using (TestDatabase db = EmpDb())
            {
                // Run without a transaction, the update touches all 3 rows, and the ages become 2,
                // 3, 4.
                Assert.Equal(3, ComEntitySQLite.Execute("update emp set age = age + 1", db.Conn).Value);
                db.Conn.Open();
                using (SQLiteTransaction trans = db.Conn.BeginTransaction())
                {
                    List<DbParameter> ps = new List<DbParameter> { new SQLiteParameter("@id", 1) };
                    // The parameterised delete reports 1 row, but it is rolled back, so the ages
                    // stay 2, 3, 4.
                    Assert.Equal(1, ComEntitySQLite.Execute("delete from emp where id=@id", ps, trans).Value);
                    trans.Rollback();
                }
                db.Conn.Close();
                Assert.Equal("2,3,4", string.Join(",", Ages(db)));
            }
        }

        [Fact]
        public void Scalars()
        {
            using (TestDatabase db = EmpDb())
            {
                // Field names come back bracketed and comma-joined in column order.
                Assert.Equal("[id],[name],[age]", ComEntitySQLite.GetFieldList("emp", db.Conn));
                // These are the ids of rows with age above 1, quoted because the last flag is
                // true.
                Assert.Equal("'2','3'", ComEntitySQLite.GetIDS("emp", "id", "age>1", db.Conn, true));
                // GetRecNum counts the rows the query returns, here 2. The order by does not
                // change the count.
                Assert.Equal(2, ComEntitySQLite.GetRecNum("select * from emp where age > 1 order by id", db.Conn));
                Assert.Equal(3L, ComEntitySQLite.GetMaxValue("emp", "age", null, db.Conn));
                Assert.Equal("b", ComEntitySQLite.GetValue<string>("emp", "name", "id=2", db.Conn, "none"));
                Assert.True(ComEntitySQLite.IsExist("emp", "name='c'", db.Conn));
                Assert.False(ComEntitySQLite.IsExist("emp", "name='z'", db.Conn));
                Assert.Equal(ConnectionState.Closed, db.Conn.State);
            }
        }

        [Fact]
        public void GetRecNumCountsGroupsAndUnionsWrittenInUpperCase()
        {
            using (TestDatabase db = new TestDatabase(EmpTable, "insert into emp(name, age) values('a', 1), ('b', 1), ('c', 2)"))
            {
                // The count is of result rows, not table rows, even with upper-case keywords.
                // GROUP BY gives 2 groups, ages 1 and 2. UNION gives a, b, c and x, so 4.
                Assert.Equal(2, ComEntitySQLite.GetRecNum("SELECT age FROM emp GROUP BY age", db.Conn));
                Assert.Equal(4, ComEntitySQLite.GetRecNum("SELECT name FROM emp UNION SELECT 'x' FROM emp", db.Conn));
            }
        }

        [Fact]
        public void GetValueWithNoRowGivesTheNullValue()
        {
            using (TestDatabase db = EmpDb())
            {
                Assert.Equal("none", ComEntitySQLite.GetValue<string>("emp", "name", "id=9", db.Conn, "none"));
                // With no matching row, GetValue returns the given fallback, typed as T.
                Assert.Equal(-1L, ComEntitySQLite.GetValue<long>("emp", "age", "id=9", db.Conn, -1L));
            }
        }

        [Fact]
        public void IsExistInATransaction()
        {
            using (TestDatabase db = EmpDb())
            {
                db.Conn.Open();
                using (SQLiteTransaction trans = db.Conn.BeginTransaction())
                {
                    Assert.True(ComEntitySQLite.IsExist("emp", "name='a'", trans));
                    Assert.False(ComEntitySQLite.IsExist("emp", "name='z'", trans));
                }
                db.Conn.Close();
            }
        }

        [Fact]
        public void DataAdaptersFillAndUpdate()
        {
            using (TestDatabase db = EmpDb())
            {
                DataTable dt = new DataTable();
                // With true, the read adapter also fills the primary key, so id becomes
                // dt.PrimaryKey.
                ComEntitySQLite.CreateReadDataAdapter("select * from emp where id < 3", db.Conn, true).Fill(dt);
                Assert.Equal("a,b", Names(dt));
                Assert.Equal("id", dt.PrimaryKey[0].ColumnName);
                DbDataAdapter adapter = ComEntitySQLite.CreateUpdateDataAdapter("emp", "id,name,age", db.Conn);
                DataTable all = new DataTable();
                adapter.Fill(all);
                all.Rows[1]["name"] = "B";
                // The update adapter covers id, name and age, so renaming b to B and calling
                // Update writes it back.
                adapter.Update(all);
                Assert.Equal("a,B,c", Names(db.Query("select name from emp order by id")));
                // The extra clause reads the inserted row back by last_insert_rowid(). That way
                // the new row d gets its id 4 inside the DataTable.
                DbDataAdapter refreshing = ComEntitySQLite.CreateUpdateDataAdapter("emp", "id,name,age", db.Conn, "id=last_insert_rowid()");
                refreshing.Fill(all);
                all.Rows.Add(null, "d", 4);
                refreshing.Update(all);
                Assert.Equal(4L, all.Rows[3]["id"]);
                Assert.Equal("a,B,c,d", Names(db.Query("select name from emp order by id")));
            }
        }

        [Fact]
        public void ConvertInToOrBuildsOrTerms()
        {
            // Each value becomes an OR term with a leading space, and true wraps the values in
            // single quotes.
            Assert.Equal(" id=1 OR id=2", ComEntitySQLite.ConvertInToOr("id", "1,2", false));
            Assert.Equal(" name='a' OR name='b'", ComEntitySQLite.ConvertInToOr("name", "a,b", true));
        }

        [Fact]
        public void TestConnectionGivesNullOrTheMessage()
        {
            using (TestDatabase db = EmpDb())
            {
                // A working connection string gives null. A database path inside a missing folder
                // gives the failure text instead.
                Assert.Null(ComEntitySQLite.TestConnection(db.Conn.ConnectionString));
                string msg = ComEntitySQLite.TestConnection("Data Source=" + db.File("missing/none.db"));
                Assert.StartsWith("测试结果：测试失败!", msg);
            }
        }

        [Fact]
        public void IsExistTableAndGetTables()
        {
            using (TestDatabase db = new TestDatabase(EmpTable, "create table dept(id int)"))
            {
                Assert.True(ComEntitySQLite.IsExistTable("emp", db.Conn));
                // Table names are matched without regard to case.
                Assert.True(ComEntitySQLite.IsExistTable("Emp", db.Conn));
                Assert.False(ComEntitySQLite.IsExistTable("none", db.Conn));
                DataTable tables = ComEntitySQLite.GetTables(db.Conn);
                Assert.Equal("Schema", tables.Columns[0].ColumnName);
                // GetTables has Schema as its first column and lists the tables by name, dept
                // before emp.
                Assert.Equal("dept,emp", string.Join(",", new[] { tables.Rows[0]["TableName"], tables.Rows[1]["TableName"] }));
                Assert.Equal(2, tables.Rows.Count);
            }
        }
    }
}
