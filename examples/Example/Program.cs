/*
 * Creates a fresh SQLite database file in the temp folder and builds an emp table in it. Inserts
 * five rows through ComEntitySQLite, then reads one page of the rows ordered by Id. It maps that
 * page's table onto Emp objects, prints them, and finally deletes the file.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Microsoft.Common;

namespace Example
{
    /// <summary>
    /// 员工(与 emp 表的列同名)
    /// </summary>
    public class Emp
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int Age { get; set; }
    }

    class Program
    {
        static void Main()
        {
            string file = Path.Combine(Path.GetTempPath(), "example.db");
            // Removing any leftover database first lets the create table statement run without
            // finding an existing emp table.
            if (File.Exists(file)) File.Delete(file);
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + file))
            {
                ComEntitySQLite.Execute("create table emp(Id integer primary key autoincrement, Name text, Age int)", conn);
                string[] names = { "Ann", "Bob", "Cid", "Dee", "Eve" };
                for (int i = 0; i < names.Length; i++)
                {
                    DataRow row = ComEntitySQLite.CreateRow("emp", conn);
                    row["Name"] = names[i];
                    // Ages follow the name order, so Ann is 20 and Eve is 24.
                    row["Age"] = 20 + i;
                    ComEntitySQLite.Insert(row, "Name,Age", conn);
                }
                PaginationData page = ComEntitySQLite.SelectPage("select Id, Name, Age from emp order by Id", null, 1, 2, true, conn);
                Console.WriteLine("page 1 of {0} rows:", page.RecNum);
                foreach (Emp emp in Table.ConvertTableToList<Emp>(page.Table, null, null))
                {
                    Console.WriteLine("{0} {1} {2}", emp.Id, emp.Name, emp.Age);
                }
            }
            // Runs only after the using block has disposed the connection.
            File.Delete(file);
        }
    }
}
