extern alias spine;
using System;
using System.Data;
using System.Linq;
using PelriZa.Factory;
using PelriZa.Interface;
using WebConnection;
using Xunit;
using OleDbCommand = spine::System.Data.OleDb.OleDbCommand;
using OleDbType = spine::System.Data.OleDb.OleDbType;

namespace Spine.Tests
{
    // Parts 005 and 010: database access, connection helpers, user web log, web alerts.
    [Collection("db")]
    public class DataAccessTests
    {
        private readonly SpineDb db;
        public DataAccessTests(SpineDb db) { this.db = db; db.NewSession(); }

        // D1: the factory's MySQL layer runs the code's SQL with positional parameters.
        [Fact]
        public void MySqlRunsQueriesWithPositionalParametersAndGivesMaxIds()
        {
            IDatabase dal = GalroNor.CreateFactory(db.Provider);
            Assert.IsType<PelriZa.SpineMySql>(dal);
            var cmd = new OleDbCommand();
            cmd.Parameters.Add("@TransNo", OleDbType.Integer).Value = 41;
            cmd.Parameters.Add("@TabName", OleDbType.VarChar).Value = "d1_table";
            cmd.Parameters.Add("@FieldName", OleDbType.VarChar).Value = "d1_id";
            Assert.Equal(1, dal.ExecNonQuery("insert into DataNo_WebNew (TransNo, TabName, FieldName) values (?, ?, ?)", cmd.Parameters));

            Assert.Equal(42, PelriZa.DBCommon.GetMaxID("D1_Table", "D1_ID", db.Provider));
            Assert.Equal(43, DbCommon.GetMaxID("d1_table", "d1_id", db.Provider));

            cmd.Parameters.Clear();
            cmd.Parameters.Add("@TabName", OleDbType.VarChar).Value = "d1_table";
            DataSet ds = dal.ExecDataSet("select TransNo from DataNo_WebNew where TabName = ? order by TransNo", cmd.Parameters);
            Assert.Equal(new[] { 41, 42, 43 }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
        }

        // D1: a rolled-back transaction leaves nothing; a committed one stays.
        [Fact]
        public void TransactionsCommitAndRollBack()
        {
            IDatabase dal = GalroNor.CreateFactory(db.Provider);
            var cmd = new OleDbCommand();
            cmd.Parameters.Add("@TabName", OleDbType.VarChar).Value = "trans";
            dal.BeginTrans();
            dal.ExecTrans("insert into DataNo_WebNew (TransNo, TabName, FieldName) values (1, ?, 'x')", cmd.Parameters);
            dal.RollbackTrans(true);
            dal.BeginTrans();
            dal.ExecTrans("insert into DataNo_WebNew (TransNo, TabName, FieldName) values (2, ?, 'x')", cmd.Parameters);
            dal.CommitTrans(true);
            Assert.Equal("2", Convert.ToString(db.Scalar("select group_concat(TransNo) from DataNo_WebNew where TabName = 'trans'")));
        }

        // D1: a SpineParameter declared with a type carries that type.
        [Fact]
        public void SpineParameterKeepsTheTypeItIsDeclaredWith()
        {
            Assert.Equal(new[] { DbType.AnsiString, DbType.Int32, DbType.Double, DbType.Date, DbType.DateTime },
                Enum.GetValues(typeof(PelriZa.SpineParameter.SpineDbType)).Cast<PelriZa.SpineParameter.SpineDbType>().Select(t => new PelriZa.SpineParameter("@p", t).DbType).ToArray());
        }

        // D1: when the counter table has no row, the next id follows the table's own highest key;
        // duplicate and reference checks find what the table holds.
        [Fact]
        public void MaxIdFallsBackToTheTableAndChecksFindExistingValues()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name) values (7, 'E007', 'Asha')");
            Assert.Equal(8, DbCommon.GetMaxID("EmpInfo", "Emp_Code", db.Provider));
            IDatabase dal = GalroNor.CreateFactory(db.Provider);
            string err = "";
            Assert.Equal(1, DbCommon.CheckDuplicateRecord("EmpInfo", "Emp_T_Code", "E007", dal));
            Assert.False(DbCommon.CheckDuplicateRecord("EmpInfo", "Emp_T_Code", "E007", dal, ref err, "Emp_Code", 7));
            Assert.True(DbCommon.CheckRecordReference("EmpInfo", "Emp_Name", "Asha", dal, ref err));
            Assert.False(DbCommon.CheckRecordReference("NoSuchTable", "Emp_Name", "Asha", dal, ref err));
            Assert.Equal("Failed to check record reference", err);
        }

        // D2: connection test, names read from a connection string, a company's database
        // found through ServerInfo, and FAMSCommon's numbering through an OLE DB connection.
        [Fact]
        public void ConnectionHelpersFindTheDatabase()
        {
            string msg = "";
            Assert.True(BraneBex.TestDbConn(db.Provider, 4, ref msg));
            Assert.False(BraneBex.TestDbConn(TorriTix.GlobalFunctions.ServerEncodeData(SpineDb.Server + ";database=no_such_db"), 4, ref msg));
            Assert.StartsWith("Message : ", msg);
            Assert.Equal(db.Name, BraneBex.GetDataBaseNameFromConnectionString(db.ConnStr, 4));
            Assert.Equal("127.0.0.1", BraneBex.GetServerNameFromConnectionString(db.ConnStr, 4));

            db.Exec("insert into ServerInfo (CompanyCode, CompanyName, ProviderName, DataBaseId, clientLogo) values ('C1', 'Acme', '" + db.ConnStr + "', 4, 'acme.png')");
            var conn = new WebConnection.SpineOLEDB("C1", db.Provider);
            Assert.Equal("Acme", conn.ComapnyName);
            Assert.Equal(db.Provider, conn.Provider);
            Assert.Equal(4, conn.DatabaseType);

            db.Exec("create table Data_Fams (TransNo int); create table Fams (FamsId int); insert into Fams values (5)");
            Assert.Equal(6, FAMSCommon.GetMaxID("Fams", "FamsId", db.ConnStr));
            Assert.Equal(7, FAMSCommon.GetMaxID("Fams", "FamsId", db.ConnStr));
        }

        // D3: a user's page visits are saved, then reported by menu, user and date (a visit of the
        // day is in a report from that day to that day); a payroll user's visits are kept under his
        // code negated and reported under his name.
        [Fact]
        public void UserWebLogSavesVisitsAndReportsThem()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name) values (31, 'E031', 'Ravi')");
            var log = new UserWebLog();
            log.Emp_code = 31; log.UserType = 1; log.TopMenuName = "Attendance"; log.ModuleName = "Swipe Request";
            log.LogDesc = "Applied"; log.LogDate = DateTime.Today.AddHours(12); log.ActionId = 1; log.UserIP = "127.0.0.1";
            Assert.True(log.saveUserWebLog());
            Assert.True(log.saveUserRecWebLog(log.SrId, "request 12"));
            log.TopMenuName = "Leave";
            Assert.True(log.saveUserWebLog());

            string day = DateTime.Today.ToString("yyyy-MM-dd");
            DataTable t = log.UserWebLogReport("Attendance", "", "", 31, day, day, "", "", "");
            DataRow row = Assert.Single(t.Rows.Cast<DataRow>());
            Assert.Equal("E031", row["Emp_t_code"]);
            Assert.Equal(1L, Convert.ToInt64(row["RecWebLog"]));
            Assert.Equal(2, log.UserWebLogReport("", "", "", 31, "", "", "", "", "").Rows.Count);

            db.Exec("insert into Users (User_Code, User_Name) values (5, 'payadmin')");
            System.Web.HttpContext.Current.Session["PayrollUser"] = "1";
            log.Emp_code = 5; log.TopMenuName = "Payroll";
            Assert.True(log.saveUserWebLog());
            row = Assert.Single(log.UserWebLogReport("Payroll", "", "", -5, day, day, "", "", "").Rows.Cast<DataRow>());
            Assert.Equal("payadmin", row["Emp_t_code"]);
        }

        // D4: an alert for an approver is stored for the portal to show.
        [Fact]
        public void WebAlertIsStoredForTheApprover()
        {
            Assert.True(DbCommon.AddWebAlert(31, "44", "Leave Applied", new string('x', 300), "127.0.0.1", 0));
            Assert.Equal("44|Leave Applied|255|0", Convert.ToString(db.Scalar(
                "select concat(Apr_Emp_code, '|', OnAction, '|', length(AlertNote), '|', IsViewed) from NotificationMast where emp_code = 31")));
            Assert.False(DbCommon.AddWebAlert(31, "not a number", "Leave Applied", "n", "", 0));
        }

        // D1: an amount sent as a Decimal parameter is stored as it was given.
        [Fact]
        public void MySqlStoresADecimalParameterAsGiven()
        {
            IDatabase dal = GalroNor.CreateFactory(db.Provider);
            var cmd = new OleDbCommand();
            cmd.Parameters.Add("@loan_no", OleDbType.Integer).Value = 81;
            cmd.Parameters.Add("@int_amt", OleDbType.Decimal).Value = 1234567.89m;
            Assert.Equal(1, dal.ExecNonQuery("insert into EmpLoan (loan_no, int_amt) values (?, ?)", cmd.Parameters));
            Assert.Equal(1234567.89m, Convert.ToDecimal(db.Scalar("select int_amt from EmpLoan where loan_no = 81")));
        }

        // D1: a reader asked with a behavior of the caller's own gives its connection back when it is closed.
        [Fact]
        public void ReaderWithACallersBehaviorGivesItsConnectionBack()
        {
            IDatabase dal = GalroNor.CreateFactory(db.Provider);
            Func<long> connections = () => Convert.ToInt64(db.Scalar("select count(*) from information_schema.processlist where db = '" + db.Name + "'"));
            long before = connections();
            for (int i = 0; i < 10; i++)
                using (var r = dal.ExecReader("select Emp_Code from EmpInfo", new OleDbCommand().Parameters, CommandBehavior.KeyInfo)) { r.Read(); }
            Assert.InRange(connections() - before, 0, 1);
        }

        // FAMSCommon.GetMaxID: numbering a table whose Data_ counter table is missing fails at once instead of retrying forever.
        [Fact]
        public void FamsNumberingWithoutItsCounterTableFails()
        {
            var call = System.Threading.Tasks.Task.Run(() => FAMSCommon.GetMaxID("NoSuchFams", "FamsId", db.ConnStr));
            Assert.Throws<AggregateException>(() => call.Wait(10000));
        }
    }
}
