/*
 * Gives every test class in the "db" collection one throwaway MariaDB database. The constructor
 * creates it, runs each .sql file from the db folder of the test output on it, and points the
 * static database settings of the code under test at it. It then installs an HTTP session that
 * holds the encoded provider. Exec and Scalar each open a new connection per call, and Dispose
 * drops the database.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using MySql.Data.MySqlClient;
using Xunit;

namespace Spine.Tests
{
    // The shared setup of every test: a MariaDB database of its own made from db/spine.sql,
    // database type 4 (MySQL) for the code, and the portal's HTTP session (README, Running on MariaDB and Mono).
    public sealed class SpineDb : IDisposable
    {
        /// <summary>
        /// SPINE_DB_SERVER overrides the server part; no database is named, so CREATE DATABASE can
        /// run on it.
        /// </summary>
        public static readonly string Server = Environment.GetEnvironmentVariable("SPINE_DB_SERVER") ?? "server=127.0.0.1;port=3306;uid=spine;pwd=spine";
        public string Name { get; }
        public string ConnStr { get; }
        // The connection string as the code keeps it: encoded with ServerEncodeData.
        public string Provider { get; }

        public SpineDb()
        {
            // "spine_t" plus the first 10 hex digits of a GUID, so runs sharing one server use
            // different databases.
            Name = "spine_t" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Exec("CREATE DATABASE " + Name, Server);
            // Allow User Variables lets the scripts use @ variables, and Convert Zero Datetime
            // returns zero dates as DateTime.MinValue instead of throwing.
            ConnStr = Server + ";database=" + Name + ";Allow User Variables=true;Convert Zero Datetime=true";
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string sql in Directory.GetFiles(Path.Combine(dir, "db"), "*.sql"))
                using (var c = new MySqlConnection(ConnStr)) { c.Open(); new MySqlScript(c, File.ReadAllText(sql)).Execute(); }
            // Encoded only once the connection string is complete.
            Provider = TorriTix.GlobalFunctions.ServerEncodeData(ConnStr);
            PelriZa.Factory.GalroNor.dbType = 4;
            WebConnection.BraneBex.GDatabaseType = 4;
            WebConnection.BraneBex.GProvider = Provider;
            NewSession();
        }

        // A fresh HTTP session on HttpContext.Current, holding the provider as the portal does.
        public HttpSessionStateBase NewSession()
        {
            // Where ASP.NET would have put the application: its virtual and physical paths.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            var ctx = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            // Session id "id", a 20-minute timeout, a new session using cookies, kept in process
            // and writable.
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("id",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // Code that reads HttpContext.Current.Session now sees this session.
            HttpContext.Current = ctx;
            ctx.Session["Provider"] = Provider;
            return new HttpSessionStateWrapper(ctx.Session);
        }

        public int Exec(string sql) { return Exec(sql, ConnStr); }

        public object Scalar(string sql)
        {
            using (var c = new MySqlConnection(ConnStr)) { c.Open(); return new MySqlCommand(sql, c).ExecuteScalar(); }
        }

        private static int Exec(string sql, string connStr)
        {
            using (var c = new MySqlConnection(connStr)) { c.Open(); return new MySqlCommand(sql, c).ExecuteNonQuery(); }
        }

        public void Dispose()
        {
            // A failed drop is ignored so that cleanup never fails the test run.
            try { Exec("DROP DATABASE " + Name, Server); } catch (MySqlException) { }
        }
    }

    // The tests share one database a run and run one after the other (the code keeps static state).
    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<SpineDb> { }
}
