/*
 * Unit checks for the payroll helpers, run in the shared "db" collection with a new database
 * session for each test: date and money arithmetic, month-year parsing, the day's XML exception
 * log, spread cell types, and GlobalFunctions' formatting, encoding, templates and logs. Mail and
 * SMS are sent to small loopback listeners that run on the thread pool. The sending code runs in a
 * child application domain through DoCallBack, and because a callback returns nothing, it hands
 * back its result through the domain's data, which the test reads before the domain is unloaded.
 * The log tests expect one file per day, named ddMMyyyy with .xml or .txt.
 */
extern alias spine;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using SylaTec;
using TorriTix;
using Xunit;
using GlobalFunctions = TorriTix.GlobalFunctions;
using OleDbCommand = spine::System.Data.OleDb.OleDbCommand;

namespace Spine.Tests
{
    // Parts 003 and 007: payroll arithmetic and dates, the exception log, grid cell types, GlobalFunctions.
    [Collection("db")]
    public class HelperTests
    {
        private readonly SpineDb db;
        /// <summary>
        /// xUnit builds a fresh instance for each test, so NewSession runs before every test in
        /// this class.
        /// </summary>
        public HelperTests(SpineDb db) { this.db = db; db.NewSession(); }

        // Y1: ages, retirement, service, financial years, month ids, rounding, number to words, lists.
        [Fact]
        public void PayrollArithmeticAndDates()
        {
            // Thirty years and two months back has passed the thirtieth birthday, so the age is
            // 30. One day short of thirty years, as in the next line, gives 29.
            Assert.Equal(30, QuameTia.CalculateAge(DateTime.Today.AddYears(-30).AddMonths(-2)));
            Assert.Equal(29, QuameTia.CalculateAge(DateTime.Today.AddYears(-30).AddDays(1)));
            // Born 15 Jun 1965 with a retirement age of 60 gives the same day and month sixty
            // years on, 15 Jun 2025.
            Assert.Equal(new DateTime(2025, 6, 15), QuameTia.CalculateRetireDate(new DateTime(1965, 6, 15), 60));
            // The later date comes first: 1 Apr 2023 through 31 Mar 2024 counts as 12 whole
            // months.
            Assert.Equal(12, QuameTia.CalculateServiceMonth(new DateTime(2024, 3, 31), new DateTime(2023, 4, 1)));
            // The financial year turns on 1 April: 31 Mar 2025 still falls in 2024-2025, and 1 Apr
            // 2025 opens 2025-2026.
            Assert.Equal("2024-2025", QuameTia.GetFinancialYear(new DateTime(2025, 3, 31)));
            Assert.Equal("2025-2026", QuameTia.GetFinancialYear(new DateTime(2025, 4, 1)));
            Assert.Equal("03", QuameTia.GetMonthID(3));
            // A month id is year times 100 plus month: 2024 and 3 give 202403.
            Assert.Equal(202403, QuameTia.MonthYear(2024, 3));
            // Month id 202402 ends on 29 Feb because 2024 is a leap year.
            Assert.Equal(new DateTime(2024, 2, 29), QuameTia.GetLastDateOfMonth(202402));
            int toYear = 0;
            // The integer overload returns the first month id and gives the last through the ref
            // argument: April 2024 to March 2025.
            Assert.Equal(202404, QuameTia.ReturnPeriod(QuameTia.YearPatternType.Financial, 2024, ref toYear));
            Assert.Equal(202503, toYear);
            DateTime mayTo = default(DateTime);
            // The DateTime overload with the May pattern spans 1 May 2024 to 30 Apr 2025.
            Assert.Equal(new DateTime(2024, 5, 1), QuameTia.ReturnPeriod(QuameTia.YearPatternType.May, 2024, ref mayTo));
            Assert.Equal(new DateTime(2025, 4, 30), mayTo);
            Assert.Equal(1240, QuameTia.roundRupee(1235.40));
            Assert.Equal(1240, QuameTia.roundRupee(1231.40, 2));
            Assert.Equal(4, QuameTia.ReturnWklyOff(12, 2026));
            // NextToRupee rounds up any fraction, even .01. NearTo10Rupee takes 1234.4 to 1230.
            // PriorToRupee drops the fraction and leaves a whole amount unchanged.
            Assert.Equal(1235, QuameTia.RoundOffNetSalary(1234.4, QuameTia.RndOffNetSalary.NextToRupee));
            Assert.Equal(1235, QuameTia.RoundOffNetSalary(1234.01, QuameTia.RndOffNetSalary.NextToRupee));
            Assert.Equal(1230, QuameTia.RoundOffNetSalary(1234.4, QuameTia.RndOffNetSalary.NearTo10Rupee));
            Assert.Equal(1235, QuameTia.RoundOffNetSalary(1235.99, QuameTia.RndOffNetSalary.PriorToRupee));
            Assert.Equal(1235, QuameTia.RoundOffNetSalary(1235, QuameTia.RndOffNetSalary.PriorToRupee));
            // Only the start is pinned, so the wording after "Fifty" is free. The amount uses
            // lacs, not millions.
            Assert.StartsWith("Twelve Lacs Thirty Four Thousand Five Hundred Sixty Seven Rupees and Fifty",
                QuameTia.ConvertNumberToWord(1, 1234567.5));
            // The empty entry between two commas is skipped, not read as zero.
            Assert.Equal(new List<int> { 1, 2, 3 }, CsharpHelper.ConvertToListInt("1,2,,3"));
            Assert.Equal("'a','b'", CsharpHelper.ConvertToSingleQuoteString(new List<string> { "a", "b" }));
        }

        // Y1: a month-year is checked before it is read.
        [Fact]
        public void MonthYearTextIsValidatedBeforeItIsRead()
        {
            int mnthYear = 0;
            Assert.True(QuameTia.ValidateMonthYear("Mar-2024", ref mnthYear));
            // The parsed value comes out as a month id through the ref argument.
            Assert.Equal(202403, mnthYear);
            // Only a three-letter month followed by a hyphen is accepted, so a full month name or
            // a missing hyphen is refused.
            Assert.False(QuameTia.ValidateMonthYear("March-2024", ref mnthYear));
            Assert.False(QuameTia.ValidateMonthYear("Mar2024", ref mnthYear));
        }

        // Y2: an exception is written to the day's log file, and so is a query that fails in the
        // MySQL layer; T1: GlobalFunctions' own exception log writes into the same folder.
        [Fact]
        public void ExceptionLogWritesTheDaysFile()
        {
            // BaseDirectory is joined to "ErrorInfo" by plain string concatenation, so it must end
            // with a separator. Deleting the file first means the reads below see only what this
            // test writes.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "ErrorInfo", DateTime.Now.ToString("ddMMyyyy") + ".xml");
            if (File.Exists(file)) File.Delete(file);
            SpineException.ExceptionLog("Payslip failed", new InvalidOperationException("no salary"), typeof(HelperTests), SpineException.SpineExceptionType.BusinessLogic);
            // A null exception and a null type still produce an entry.
            SpineException.ExceptionLog("Second", null, null, SpineException.SpineExceptionType.Handled);
            // The cast picks the DbParameterCollection overload for the null argument. The query
            // on a missing table throws, and the MySQL layer logs the failure before it does.
            Assert.ThrowsAny<Exception>(() => PelriZa.Factory.GalroNor.CreateFactory(db.Provider).ExecDataSet("select * from NoSuchTable", (System.Data.Common.DbParameterCollection)null));
            GlobalFunctions.ClassExceptionLog("File not found", new IOException("no file"));
            string xml = File.ReadAllText(file);
            Assert.Contains("<UserMsg>Payslip failed</UserMsg>", xml);
            Assert.Contains("<exMsg>no salary</exMsg>", xml);
            Assert.Contains("<SpineExceptionType>Handled</SpineExceptionType>", xml);
            // These two entries come from the failed query above, not from the direct log calls.
            Assert.Contains("<UserMsg>Query fail to execute [MySql DataAdapter].</UserMsg>", xml);
            Assert.Contains("<Type>PelriZa.SpineMySql</Type>", xml);
            Assert.Contains("<UserMsg>File not found</UserMsg>", xml);
        }

        // Y3: the cell types a payroll sheet uses, and locking and reading its cells.
        [Fact]
        public void SpreadCellTypesAndCells()
        {
            // Three decimals go into both the number format and the error text, and the range is
            // plus or minus 9999999999.
            var money = SpineFPSpread.CurrencyCellType(3);
            Assert.Equal(3, money.NumberFormat.CurrencyDecimalDigits);
            Assert.Equal(9999999999m, money.MaximumValue);
            Assert.Equal("Value(ex:12345.50), Range between -9999999999 and 9999999999. Upto 3 decimals allowed.", money.ErrorMessage);
            Assert.Equal(new[] { "Y", "N" }, SpineFPSpread.Yes_NoComboBoxCellType().ListItems.Select(i => i.Value));

            var sheet = new FarPoint.Mvc.Spread.FpSpread();
            SpineFPSpread.LockCurrencyCell(sheet, 1, 2);
            // Only the cell named by the row and column passed in is checked, here row 1, column
            // 2.
            Assert.True(sheet.ActiveSheetView.Cells[1, 2].Locked);
            sheet.ActiveSheetView.Cells[0, 0].Value = "12.5abc";
            sheet.ActiveSheetView.Cells[0, 1].Value = "1";
            // The leading number is read from "12.5abc". "1" reads as true, and an empty cell
            // reads as false.
            Assert.Equal(12.5, SpineFPSpread.GetCellValue<double>(sheet, 0, 0));
            Assert.True(SpineFPSpread.GetCellValue<bool>(sheet, 0, 1));
            Assert.False(SpineFPSpread.GetCellValue<bool>(sheet, 0, 2));
        }

        // T1: formatting, encoding of connection strings and passwords, data tables, employee filters.
        [Fact]
        public void GlobalFunctionsFormatEncodeAndFilter()
        {
            Assert.Equal("05-Mar-2024", GlobalFunctions.FormatDate(new DateTime(2024, 3, 5), 133));
            // An HTML non-breaking space, as a blank grid cell holds, formats to an empty string.
            Assert.Equal("", GlobalFunctions.FormatDate("&nbsp;", 133));
            string enc = GlobalFunctions.ServerEncodeData("server=db;pwd=x");
            // The encoded form differs from plain Base64 of the UTF-8 text, yet ServerDecodeData
            // restores it exactly.
            Assert.NotEqual(Convert.ToBase64String(Encoding.UTF8.GetBytes("server=db;pwd=x")), enc);
            Assert.Equal("server=db;pwd=x", GlobalFunctions.ServerDecodeData(enc));
            string pwd = GlobalFunctions.EnCodePwd("Secret1", 27);
            Assert.NotEqual("Secret1", pwd);
            // Decoding with the same second argument reverses the encoding. With 1, as the next
            // line shows, the text is returned unchanged.
            Assert.Equal("Secret1", GlobalFunctions.dCodePwd(pwd, 27));
            Assert.Equal("plain", GlobalFunctions.EnCodePwd("plain", 1));
            Assert.Equal(1240, GlobalFunctions.roundRupee(1235.40));

            var ds = new DataSet();
            ds.Tables.Add(new DataTable("first"));
            DataTable t = GlobalFunctions.getDataTable(ds);
            Assert.Equal("first", t.TableName);
            // A second call on the same set gives null, so the result depends on what earlier
            // calls did.
            Assert.Null(GlobalFunctions.getDataTable(ds));

            OleDbCommand cmd = null;
            // GetCommand fills the null command through the ref argument before parameters are
            // added to it.
            WebConnection.BraneBex.GetCommand(ref cmd);
            var sb = new StringBuilder();
            // Status "1" with alias "e" adds a resign and join condition with two placeholders and
            // adds a parameter for each one.
            GlobalFunctions.SetEmployeeStatus(ref cmd, ref sb, "1", "e");
            Assert.Contains(" and e.Do_resign >= ? and e.do_join <= ? ", sb.ToString());
            Assert.Equal(2, cmd.Parameters.Count);
        }

        // T1: an e-mail is sent through SMTP to the server of the configuration, here a small one of
        // the test's own on this machine. The mail settings come from the program's configuration, as
        // in a service: in a domain of its own, where no web configuration stands in for it.
        [Fact]
        public void EmailIsSentThroughSmtp()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 2525);
            // The listener must be started before sending, or the client's connection would be
            // refused.
            listener.Start();
            var received = System.Threading.Tasks.Task.Run(() => ReceiveOneMail(listener));
            // The child domain copies this domain's setup, so it reads the same base directory and
            // configuration file.
            AppDomain domain = AppDomain.CreateDomain("mail", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(SendMails);
                // The real address sends and returns True. "not an address" returns False instead
                // of throwing.
                Assert.Equal("True|False", domain.GetData("sent"));
            }
            finally { AppDomain.Unload(domain); listener.Stop(); }
            // Ten seconds at most, so a client that never connects fails the test instead of
            // hanging it.
            Assert.True(received.Wait(10000));
            Assert.Contains("RCPT TO:<asha@localhost>", received.Result);
            Assert.Contains("Subject: Payslip ready", received.Result);
        }

        // Answers one SMTP session and gives back what the client said.
        private static string ReceiveOneMail(System.Net.Sockets.TcpListener listener)
        {
            using (var client = listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                var said = new StringBuilder();
                // Greets with 220 and answers every command with 250, except DATA (354) and QUIT
                // (221, then stop).
                writer.WriteLine("220 localhost");
                bool data = false;
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    // Message body lines are recorded as well, which is how the Subject header
                    // reaches the assertion.
                    said.AppendLine(line);
                    // Inside DATA, lines are only collected until a lone "." ends the message. The
                    // session ends on QUIT or when the client closes the stream.
                    if (data) { if (line == ".") { data = false; writer.WriteLine("250 queued"); } continue; }
                    string verb = line.Split(' ')[0].ToUpperInvariant();
                    if (verb == "DATA") { data = true; writer.WriteLine("354 go on"); }
                    else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 ok");
                }
                return said.ToString();
            }
        }

        /// <summary>
        /// Static with no captured state, so it can serve as the cross-domain callback. It stores
        /// its outcome as domain data.
        /// </summary>
        private static void SendMails()
        {
            bool sent = GlobalFunctions.SendEMailAsyncro("hr@localhost", "asha@localhost", "Payslip ready", "Your payslip for March", false);
            bool badAddress = GlobalFunctions.SendEMailAsyncro("hr@localhost", "not an address", "x", "y", false);
            AppDomain.CurrentDomain.SetData("sent", sent + "|" + badAddress);
        }

        // T1: an SMS goes to the URL of the settings, a listener of the test's own on this machine,
        // with the number and the text in its query. Outside a web server the web configuration is
        // the program's own configuration file, which Mono looks for as System.Web.dll.config where
        // no program is the entry (as in the tests): the test project's App.config, under that name,
        // read afresh in an application domain of its own with the application's paths set.
        [Fact]
        public void SmsIsSentToTheUrlOfTheSettings()
        {
            string webConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System.Web.dll.config");
            // Overwrites any earlier copy. The finally block deletes it again so later tests do
            // not read it.
            File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, webConfig, true);
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 2526);
            listener.Start();
            AppDomain domain = AppDomain.CreateDomain("sms", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var received = System.Threading.Tasks.Task.Run(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        // Keeps only the request line. Headers are read up to the blank line, then
                        // a 200 reply with an empty body closes the exchange.
                        string request = reader.ReadLine();
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(ok, 0, ok.Length);
                        return request;
                    }
                });
                domain.DoCallBack(SendSms);
                Assert.True((bool)domain.GetData("sent"));
                Assert.True(received.Wait(10000));
                // The number gains a leading 91. The HTML tags are stripped from the text, and
                // spaces become '+'.
                Assert.Equal("GET /sms?to=919876543210&text=Leave+approved&from=SPINE HTTP/1.1", received.Result);
            }
            finally { AppDomain.Unload(domain); listener.Stop(); File.Delete(webConfig); }
        }

        private static void SendSms()
        {
            // Setting the virtual and physical application paths lets the web configuration be
            // found outside a web server.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData("sent", GlobalFunctions.SendSMS("", "", "", "", "9876543210", "Leave <b>approved</b>"));
        }

        // T1: e-mail and SMS texts built from their templates; the log writes where it is set.
        [Fact]
        public void MessageTemplatesAndTheLog()
        {
            string mail = GlobalFunctions.GetEmailTemplate("Leave Request", "Asha (E007)", " has applied for leave.", "http://localhost/login",
                "http://localhost/approve?id=5", "", "Acme", "Approve_Reject");
            Assert.Contains(" HR Alert - Leave Request", mail);
            // With the sixth argument empty, the Approve_Reject template shows only the Approve
            // link.
            Assert.Contains("href='http://localhost/approve?id=5'>Approve</a>", mail);
            Assert.DoesNotContain(">Reject</a>", mail);
            // Rejected text is drawn in the red #CF4D4D.
            Assert.Contains("color: #CF4D4D;", GlobalFunctions.GetEmailTemplate("Leave", "", "Leave rejected", "", "", "", "", ""));

            // The SMS prefix is the session's company name. The sentence about checking by login
            // is replaced with "Please do login with this link".
            HttpContext.Current.Session["companyname"] = "Acme";
            Assert.Matches("^Acme - Leave approved +Please do login with this link http://localhost/login$",
                GlobalFunctions.GetSMSTemplate("http://localhost/login", "Leave approved You can check by login with this link http://localhost/login"));

            // A unique folder per run, with a trailing slash because the file name is appended by
            // concatenation.
            string dir = Path.Combine(Path.GetTempPath(), "spine-log-" + Guid.NewGuid().ToString("N")) + "/";
            // LogFilePath is static, so this setting applies to every later log call in the
            // process.
            GlobalFunctions.LogFilePath = dir;
            GlobalFunctions.WriteLog("Recalculated 2 employees", "Attendance");
            GlobalFunctions.WriteLog(new Exception("boom"), "Attendance");
            string log = File.ReadAllText(dir + DateTime.Now.ToString("ddMMyyyy") + ".xml");
            Assert.Contains("<Msg>Recalculated 2 employees</Msg>", log);
            Assert.Contains("<exMsg>boom</exMsg>", log);
        }

        // T1: GlobalFunctions.WriteLogText adds each message to the day's text log, keeping the earlier ones.
        [Fact]
        public void TextLogKeepsTheDaysEarlierMessages()
        {
            string dir = Path.Combine(Path.GetTempPath(), "spine-log-" + Guid.NewGuid().ToString("N")) + "/";
            GlobalFunctions.LogFilePath = dir;
            GlobalFunctions.WriteLogText("Recalculation started");
            GlobalFunctions.WriteLogText("Recalculation ended");
            // Both lines are present and in order, so the second write appended to the day's file
            // instead of replacing it.
            Assert.Equal(new[] { "Recalculation started", "Recalculation ended" }, File.ReadAllLines(dir + DateTime.Now.ToString("ddMMyyyy") + ".txt"));
        }

        // GlobalFunctions.ValidateTime and Numeric_Lostfocus: a time with a letter in it is refused, not thrown on; a numeric text is rounded to the decimals asked.
        [Fact]
        public void TimeWithALetterIsRefusedAndNumericTextIsRounded()
        {
            // A letter in the hours gives false instead of an exception.
            Assert.False(GlobalFunctions.ValidateTime("9a:30", false));
            Assert.True(GlobalFunctions.ValidateTime("09:30", false));
            // The expected text is built with ToString("0.00"), so it uses the same decimal
            // separator as the current culture.
            Assert.Equal(1234.57.ToString("0.00"), GlobalFunctions.Numeric_Lostfocus("1234.5678", 2));
        }
    }
}
