/*
 * Checks the SQL Server and Oracle helpers without a database. The connection tests aim at a local
 * port with no listener and expect the failure prefix. Order-by qualifying and table-valued
 * parameter building are checked as plain string and object results.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class ServerTests
    {
        /// <summary>
        /// Returns a port the OS just handed out and released, so nothing is listening there and a
        /// connect attempt fails fast.
        /// </summary>
        static int ClosedPort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void SqlServerTestConnectionGivesTheFailure()
        {
            // Connect Timeout=1 keeps the refused connection from stalling the test.
            string msg = ComEntitySQL.TestConnection("Data Source=127.0.0.1," + ClosedPort() + ";Initial Catalog=db;User ID=sa;Password=x;Connect Timeout=1");
            Assert.StartsWith("测试结果：测试失败!\r\n错误信息：", msg);
        }

        [Fact]
        public void OracleTestConnectionGivesTheFailure()
        {
            string msg = ComEntityOracle.TestConnection("Data Source=127.0.0.1:" + ClosedPort() + "/xe;User Id=a;Password=b");
            Assert.StartsWith("测试结果：测试失败!\r\n错误信息：", msg);
        }

        [Fact]
        public void ConvertOrderByQualifiesTheKeyColumns()
        {
            // Items naming a key column (id, name) gain the "emp." prefix; age is not a key and
            // e.name is already qualified, so both stay as given.
            Assert.Equal("emp.id desc,age,e.name", ComEntitySQL.ConvertOrderBy("emp", "id,name", "id desc,age,e.name"));
            // "Name" still matches the key "name", so the match ignores case while the given
            // spelling is kept.
            Assert.Equal("emp.Name", ComEntitySQL.ConvertOrderBy("emp", "id,name", "Name"));
        }

        [Fact]
        public void TableValuedParametersCarryTheTable()
        {
            DataTable dt = new DataTable();
            SqlParameter one = (SqlParameter)ComEntitySQL.CreateTableParameter(dt, "dbo.EmpType");
            Assert.Equal("@tb", one.ParameterName);
            Assert.Equal(SqlDbType.Structured, one.SqlDbType);
            Assert.Equal("dbo.EmpType", one.TypeName);
            Assert.Same(dt, one.Value);
            List<DbParameter> existing = new List<DbParameter> { new SqlParameter("@id", 1) };
            List<DbParameter> all = ComEntitySQL.CreateTableParameters(dt, "dbo.EmpType", existing);
            // The parameter is appended to the passed list, which comes back as the same instance
            // with @id still first.
            Assert.Same(existing, all);
            Assert.Equal("dbo.EmpType", ((SqlParameter)all[1]).TypeName);
            // Without a list, a new one holding only the table parameter is returned.
            Assert.Single(ComEntitySQL.CreateTableParameters(dt, "dbo.EmpType"));
        }
    }
}
