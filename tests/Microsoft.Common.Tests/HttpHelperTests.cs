/*
 * Runs a real loopback HTTP server for each test and checks what HttpHelper sends and how it
 * reports replies. TestHttpServer binds a port the OS has just freed and serves requests on a
 * background thread. It writes each request back as its method, path with query and body, so the
 * assertions can compare the exact wire format. The paths /emp, /fail and /gone swap in a JSON
 * entity, a 500 and a 404. Each test wraps the server in using, so Dispose stops the listener and
 * ends the serving thread.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Microsoft.Common.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 (a free port): /fail answers 500 "boom", every other path
    /// answers "METHOD path?query|body", or the JSON of an Emp for /emp.
    /// </summary>
    public sealed class TestHttpServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public TestHttpServer()
        {
            // Binding port 0 lets the OS pick an unused port; the probe is stopped at once so the
            // HttpListener can take the same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // A background thread lets the test run exit without waiting on the blocking
            // GetContext loop.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose stops the listener; returning here ends the
                // thread.
                try { ctx = listener.GetContext(); } catch { return; }
                // Errors while answering one request are dropped so the loop keeps serving the
                // next one.
                try { Answer(ctx); } catch (Exception) { }
            }
        }

        static void Answer(HttpListenerContext ctx)
        {
            // The body is read first; a GET sends none, so its echo ends with a bare "|".
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = ctx.Request.Url.AbsolutePath;
            string reply = ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + "|" + body;
            if (path == "/emp") reply = "{\"Name\":\"Ann\",\"Age\":33,\"Addr\":{\"City\":\"Rome\"}}";
            if (path == "/fail") { ctx.Response.StatusCode = 500; reply = "boom"; }
            // /gone keeps the echo text but with status 404, unlike /fail, which also replaces the
            // body.
            if (path == "/gone") ctx.Response.StatusCode = 404;
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public void Dispose() { listener.Stop(); listener.Close(); }
    }

    public class HttpHelperTests
    {
        [Fact]
        public void SelectInUrlAndPostModes()
        {
            using (TestHttpServer server = new TestHttpServer())
            {
                // A Hashtable in the default mode becomes a query string, giving "GET /q?id=7|".
                HttpResult get = HttpHelper.Select(server.Url + "q", new Hashtable { { "id", "7" } });
                Assert.Equal("GET /q?id=7|", get.Data);
                Assert.Null(get.Error);
                HttpResult post = HttpHelper.Select(server.Url + "p", new Hashtable { { "id", "7" } }, RequestParameterMode.Post);
                // Post mode moves the parameters into a single-quoted JSON-like body and leaves
                // the path without a query.
                Assert.Equal("POST /p|{'id':'7'}", post.Data);
                Assert.Equal("GET /q?id=7&n=a|", HttpHelper.Select(server.Url + "q", "id=7&n=a").Data);
                // "a&b c" must arrive as a%26b%20c so the ampersand is not read as a second
                // parameter.
                Assert.Equal("GET /q?n=a%26b%20c|", HttpHelper.Select(server.Url + "q", new Hashtable { { "n", "a&b c" } }).Data);
                // A null value still yields the key, with an empty value.
                Assert.Equal("GET /q?n=|", HttpHelper.Select(server.Url + "q", new Hashtable { { "n", null } }).Data);
                Assert.Equal("POST /p|{'id':'it\\u0027s'}", HttpHelper.Select(server.Url + "p", new Hashtable { { "id", "it's" } }, RequestParameterMode.Post).Data);
            }
        }

        [Fact]
        public void SelectPutsAnErrorReplyIntoErrorMessage()
        {
            using (TestHttpServer server = new TestHttpServer())
            {
                HttpResult result = HttpHelper.Select(server.Url + "fail", null);
                // For a 500 the test expects the reply body in ErrorMessage, the exception in
                // Error and no Data.
                Assert.Equal("boom", result.ErrorMessage);
                Assert.NotNull(result.Error);
                Assert.Null(result.Data);
            }
        }

        [Fact]
        public void InsertPostsXmlAsData()
        {
            using (TestHttpServer server = new TestHttpServer())
            {
                string reply = HttpHelper.Insert(server.Url + "ins", new Hashtable { { "Name", "Ann & Bob" } }, "Emp");
                // Everything after the first "|" is the request body the server echoed.
                string body = reply.Substring(reply.IndexOf('|') + 1);
                Assert.StartsWith("POST /ins|data=", reply);
                // Substring(5) skips "data="; after unescaping, the XML must carry the Emp root
                // and the ampersand escaped as &amp;.
                Assert.Equal("<?xml version='1.0' encoding='utf-8'?><Emp><Name>Ann &amp; Bob</Name></Emp>", Uri.UnescapeDataString(body.Substring(5)));
                // A 500 reply returns its body "boom", while the 404 below is expected to throw
                // WebException.
                Assert.Equal("boom", HttpHelper.Insert(server.Url + "fail", "<x/>"));
                Assert.Throws<WebException>(() => HttpHelper.Insert(server.Url + "gone", "<x/>"));
            }
        }

        [Fact]
        public void ConvertToSqlResultFillsDataOrTheError()
        {
            using (TestHttpServer server = new TestHttpServer())
            {
                SQLResult<Emp> ok = HttpHelper.ConvertToSQLResult<Emp>(HttpHelper.Select(server.Url + "emp", null));
                // The /emp JSON must fill the nested Addr as well as the flat fields.
                Assert.Equal("Ann 33 Rome", ok.Data.Name + " " + ok.Data.Age + " " + ok.Data.Addr.City);
                Assert.Null(ok.ErrMessage);
                SQLResult<Emp> failed = HttpHelper.ConvertToSQLResult<Emp>(HttpHelper.Select(server.Url + "fail", null));
                Assert.Null(failed.Data);
                Assert.Equal("boom", failed.ErrMessage);
                // Tag keeps the exception behind the failed Select.
                Assert.IsType<WebException>(failed.Tag);
            }
        }
    }
}
