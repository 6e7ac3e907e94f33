/*
 * Windows service that moves punches into attendance on a timer. Each tick stops the timer, checks
 * the service key again, and reads the databases listed by the admin connection. For each active
 * ApiConfig row it takes punches either from the attendance API through APIBL or from a client
 * table through its select query. `PushData` then saves every punch not already stored for a known
 * employee, and marks client-table rows as read through the update query. Every outcome is written
 * to the shared transfer log instead of being thrown, and each database and each pass is isolated
 * by its own try block.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using ValsaRel;

namespace SpineDailyAttenAPI
{
    /// <summary>
    /// Service DailyAttenAPI: reads the punches of each client database's ApiConfig sources
    /// (the attendance API or a client table) and pushes them into its attendance.
    /// </summary>
    public partial class SpineDailyAttenAPI : ServiceBase
    {
        /// <summary>
        /// Fires every `ScheduleTime` minutes. It is stopped for the length of each run so runs
        /// never overlap.
        /// </summary>
        private System.Timers.Timer Scheduler;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The Elapsed handler is attached only when the key is valid and `ScheduleTime` is
        /// non-zero.
        /// </summary>
        public SpineDailyAttenAPI()
        {
            InitializeComponent();
            Scheduler = new System.Timers.Timer();
            int dbConnector = 0;
            string msg = string.Empty;
            if (!ValidateKey(ref msg, ref dbConnector))
            {
                writeTransferLog(-1, msg);
                StopScheduler();
            }
            else
            {
                double ScheduleTime = Conversion.Val(ConfigurationManager.AppSettings["ScheduleTime"] ?? "");

                if (ScheduleTime != 0)
                {
                    // `ScheduleTime` is in minutes and the timer takes milliseconds, so 15 becomes
                    // 900000.
                    this.Scheduler.Interval = ScheduleTime * 60 * 1000;
                    Scheduler.Elapsed += new System.Timers.ElapsedEventHandler(Scheduler_Elapsed);
                }
                else
                {
                    this.Scheduler.Enabled = false;
                    writeTransferLog(-1, "Process could not be started as Interval time is not defined.");
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "DailyAttenAPI";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnStart(string[] args)
        {
            // Culture settings apply only to the current thread. Timer callbacks run on other
            // threads, so `StartProcess` sets them again.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";

            int dbConnector = 0;
            string msg = string.Empty;
            if (!ValidateKey(ref msg, ref dbConnector))
            {
                writeTransferLog(-1, msg);
                StopScheduler();
            }
            else if (this.Scheduler.Interval > 0)
            {
                StartScheduler();
                writeTransferLog(-1, "Service Started");
            }
        }

        protected override void OnStop()
        {
            StopScheduler();
            writeTransferLog(-1, "Service Stopped");
        }

        public void StartScheduler()
        {
            Scheduler.Start();
        }

        public void StopScheduler()
        {
            Scheduler.Stop();
        }

        /// <summary>
        /// Stopping first keeps a long run from being re-entered by the next tick. Restarting
        /// afterwards makes the next run start a full interval after this one ends.
        /// </summary>
        private void Scheduler_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            StopScheduler();
            StartProcess();
            StartScheduler();
        }

        /// <summary>
        /// The service key is validated as for the recalculation service (SpineEssData.ValidateAttenAPIRecalc).
        /// </summary>
        private bool ValidateKey(ref string pMsg, ref int pDBConnector)
        {
            return DailyAttenRecalc.SpineDailyAttenRecalc.ValidateKey(ref pMsg, ref pDBConnector);
        }

        /// <summary>
        /// The process function of the timer: the key is checked again, then the data transferred.
        /// </summary>
        private void StartProcess()
        {
            // Set on each run's thread so that date text parses as MM/dd/yyyy. It also makes `/`
            // the separator in the dd/MM/yyyy API dates.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
            // The trailing separator lets the log writer append a file name directly.
            TorriTix.GlobalFunctions.LogFilePath = DailyAttenRecalc.SpineDailyAttenRecalc.GetLogFilePath() + Path.DirectorySeparatorChar;

            int dbConnector = 0;
            string msg = string.Empty;

            if (!ValidateKey(ref msg, ref dbConnector))
            {
                writeTransferLog(-1, msg);
                return;
            }
            // A passed key check can still return no database type. Zero means there is no usable
            // admin connection type.
            if (dbConnector == 0)
            {
                writeTransferLog(-1, "Can not connect to database. [" + msg + "]");
                return;
            }
            if (ConfigurationManager.ConnectionStrings["dbAdminConn"] == null)
            {
                writeTransferLog(-1, "Connection string not found, a connection string with name dbAdminConn should exist in App.config file.");
                return;
            }
            // The admin string is passed exactly as configured. The per-database provider strings
            // are encoded below so that both reach `TestDbConn` in the same form.
            TransferData(Convert.ToString(ConfigurationManager.ConnectionStrings["dbAdminConn"].ConnectionString ?? "").Trim(), dbConnector);
        }

        /// <summary>
        /// For each database of ServerInfo and each active ApiConfig row: read the punches and push them.
        /// </summary>
        internal void TransferData(string provider, int dbConnector)
        {
            string adminMsg = string.Empty;
            try
            {
                if (!DBGlobal.TestDbConn(provider, dbConnector, ref adminMsg))
                {
                    writeTransferLog(-1, "DBAdmin connection " + adminMsg);
                    return;
                }

                // A null table means the admin query failed, with the reason in `adminMsg`.
                DataTable dt = new ReadApiSettings(provider, dbConnector).getDBAdminList(ref adminMsg);
                if (dt == null)
                {
                    writeTransferLog(-1, "DB Admin details not available." + Environment.NewLine + "Error : " + adminMsg);
                    return;
                }
                if (dt.Rows.Count == 0)
                {
                    // An empty list is only logged; the loop below then does nothing.
                    writeTransferLog(-1, "No record found in DB Admin.");
                }

                foreach (DataRow row in dt.Rows)
                {
                    // The `" for Database <code>"` prefix is added to every log line for this
                    // database.
                    string msg = " for Database " + Convert.ToString(row["CompanyCode"]).Trim();
                    // Per-database try: an error logs and moves on to the next database. A thrown
                    // error also ends the remaining config rows of this database.
                    try
                    {
                        string dbProvider = TorriTix.GlobalFunctions.ServerEncodeData(Convert.ToString(row["ProviderName"]).Trim());
                        // `DataBaseId` is used as the database type for the connection test. Zero
                        // skips the database.
                        int dataBaseId = Convert.ToInt32(Conversion.Val(row["DataBaseId"]));
                        adminMsg = string.Empty;

                        if (dataBaseId == 0 || !DBGlobal.TestDbConn(dbProvider, dataBaseId, ref adminMsg))
                        {
                            writeTransferLog(-1, msg + " connection " + adminMsg);
                            continue;
                        }

                        ReadApiSettings objSettings = new ReadApiSettings(dbProvider, dataBaseId);
                        // Databases below the latest upgrade number are skipped with a log entry.
                        if (!objSettings.checkUpgradeNo(SpineWorkFlow.WebUpgrade.latestMinor_daversion))
                        {
                            writeTransferLog(-1, msg + " Your system is not properly upgraded, Please upgrade your system. ");
                            continue;
                        }

                        // The result is not kept, so this line acts only through its constructor.
                        // It runs for the company code with the admin provider before the config
                        // rows are read.
                        new WebConnection.SpineOLEDB(Convert.ToString(row["CompanyCode"]).Trim(), provider);
                        DataTable dtConfig = objSettings.getApiConfigList(ref adminMsg);
                        if (dtConfig == null)
                        {
                            writeTransferLog(-1, msg + " " + adminMsg);
                            continue;
                        }

                        foreach (DataRow config in dtConfig.Rows)
                        {
                            int pushed = 0;
                            // The API result is pushed even when the status is not Success. A null
                            // list pushes nothing and a partial list pushes what was read.
                            if (Convert.ToString(config["UserConnStr"]).Trim() == string.Empty)
                            {
                                // No client database: the source is the attendance API named by UserDbName (code_clientno).
                                APIBL objAPI = new APIBL(Convert.ToString(config["UserDbName"]).Trim(), "");
                                objAPI.AddDataInAttenInfo();
                                if (objAPI.APIStatus != "Success")
                                {
                                    writeTransferLog(-1, "Attendance API not read. " + objAPI.ErrorMsg, msg + " API " + objAPI.APICode);
                                }
                                pushed = PushData(objSettings, dbProvider, objAPI.aPIFinalDataList, null, null, msg);
                            }
                            else
                            {
                                // Client connection strings are encoded the same way as database
                                // providers. `SelQueryStr` must return EmpCode, EntryTime and the
                                // `UserKeyField` column, and may return InOutFlag.
                                int userDbType = Convert.ToInt32(Conversion.Val(config["UserDbType"]));
                                string userConn = TorriTix.GlobalFunctions.ServerEncodeData(Convert.ToString(config["UserConnStr"]).Trim());
                                string userKeyField = Convert.ToString(config["UserKeyField"]).Trim();
                                ReadAttenInfoData objRead = new ReadAttenInfoData(userConn, userDbType);
                                DataTable dtSrc = objRead.getDataList(Convert.ToString(config["SelQueryStr"]), ref adminMsg);
                                if (dtSrc == null)
                                {
                                    writeTransferLog(-1, adminMsg, msg + " " + Convert.ToString(config["UserTabName"]));
                                    // A failed select skips this config's count line in the log.
                                    continue;
                                }

                                List<APIFinalData> lst = new List<APIFinalData>();
                                List<int> keys = new List<int>();
                                foreach (DataRow src in dtSrc.Rows)
                                {
                                    // A DBNull or unparsable EntryTime throws, which abandons this
                                    // database's remaining configs.
                                    DateTime entryTime = Convert.ToDateTime(src["EntryTime"]);
                                    lst.Add(new APIFinalData()
                                    {
                                        EmpCode = Convert.ToString(src["EmpCode"]).Trim(),
                                        EntryDate = entryTime.Date,
                                        InOutFlag = dtSrc.Columns.Contains("InOutFlag") ? Convert.ToString(src["InOutFlag"]).Trim() : "Z",
                                        EntryTime = entryTime,
                                    });
                                    // `keys` stays parallel to `lst` by index, and `PushData`
                                    // marks the row `keys[i]` for punch `i`. A non-numeric key
                                    // becomes 0.
                                    keys.Add(Convert.ToInt32(Conversion.Val(src[userKeyField])));
                                }
                                pushed = PushData(objSettings, dbProvider, lst, objRead, Convert.ToString(config["UpQueryStr"]), msg, keys);
                            }
                            // The pushed count is passed as the record counter; -1 marks a message
                            // that carries no count.
                            writeTransferLog(pushed, msg + " : " + pushed + " punch(es) pushed.");
                        }
                    }
                    catch (Exception ex)
                    {
                        writeTransferLog(-1, "Error " + msg + " Message : " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                writeTransferLog(-1, "Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Saves the punches as swipes of the employees whose code they carry; a punch of an unknown
        /// employee, or one already saved, is skipped. A client table's row is marked as read (updateData).
        /// </summary>
        internal int PushData(ReadApiSettings objSettings, string dbProvider, List<APIFinalData> lst, ReadAttenInfoData objRead, string upQueryStr, string forDB, List<int> keys = null)
        {
            // A client-table row is marked read after an unknown employee, an already-saved punch
            // or a successful save. Only a failed save skips the update, through the `continue`.
            int pushed = 0;
            if (lst == null)
            {
                return pushed;
            }

            for (int i = 0; i < lst.Count; i++)
            {
                int empCode = 0;
                string empName = string.Empty, empTCode = string.Empty, errMsg = string.Empty;
                DateTime? doResign = null, doJoin = null;
                BridaFen.EmpInfoBO objEmpInfoBO = null;

                // A punch whose code matches no employee leaves `empCode` at 0, with the reason in
                // `errMsg`.
                objSettings.getEmpDetails(lst[i].EmpCode ?? "", "", false, ref empCode, ref empName, ref empTCode, ref errMsg, ref doResign, ref doJoin, ref objEmpInfoBO);
                if (empCode == 0)
                {
                    writeTransferLog(-1, errMsg.Trim() + " Employee code " + lst[i].EmpCode + " skipped.", forDB);
                }
                else if (!IsPunchSaved(dbProvider, empCode, lst[i]))
                {
                    DailyAttendance objAtten = new DailyAttendance(dbProvider);
                    objAtten.EmpCode = empCode;
                    objAtten.AttenDate = lst[i].EntryDate.Date;
                    objAtten.InOutType = lst[i].InOutFlag;
                    objAtten.EntryTime = lst[i].EntryTime;
                    objAtten.OfficeWork = "N";
                    // Tags every saved swipe as coming from this service.
                    objAtten.UserMacName = "[Attendance API]";
                    objAtten.SaveAttendenceNew();
                    // Save errors come back through `objAtten.ex` rather than being thrown. Each
                    // failure is logged per employee and the loop carries on.
                    if (objAtten.ex != null)
                    {
                        writeTransferLog(-1, "Error : " + objAtten.ex.Message, forDB + " employee " + lst[i].EmpCode);
                        continue;
                    }
                    pushed++;
                }

                // Runs only on the client-table path. The API path passes null for `objRead` and
                // `keys`.
                if (objRead != null && keys != null && !objRead.updateData(upQueryStr, keys[i], ref errMsg))
                {
                    writeTransferLog(-1, errMsg, forDB);
                }
            }
            return pushed;
        }

        /// <summary>
        /// Treats a punch as already saved when the same employee has a row at the exact date and
        /// minute `SaveAttendenceNew` would store.
        /// </summary>
        private bool IsPunchSaved(string dbProvider, int empCode, APIFinalData punch)
        {
            System.Data.OleDb.OleDbCommand mCmd1 = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            // The EntryDateTime SaveAttendenceNew writes: the punch's date at its minute (the nearest minute where seconds are allowed).
            DateTime entryTime = new DateTime(2000, 1, 1, punch.EntryTime.Hour, punch.EntryTime.Minute, 0).AddMinutes(new DailyAttendance(dbProvider).AllowSecondsForAtten && punch.EntryTime.Second >= 30 ? 1 : 0);
            mCmd1.CommandText = " SELECT SrNo FROM Attendence WHERE emp_code = ? AND EntryDateTime = ? ";
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer).Value = empCode;
            // The timestamp is rebuilt from the punch's own date plus the rounded time of day.
            // Only `TimeOfDay` of the value above is used.
            mCmd1.Parameters.Add("@EntryDateTime", System.Data.OleDb.OleDbType.DBTimeStamp).Value = punch.EntryDate.Date + entryTime.TimeOfDay;
            DataTable dt = TorriTix.GlobalFunctions.getDataTable(PelriZa.Factory.GalroNor.CreateFactory(dbProvider).ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            // A null result counts as not saved, so the punch is then written.
            return dt != null && dt.Rows.Count > 0;
        }

        /// <summary>
        /// Log of the service: the day's file under LogFiles, written as the recalculation service writes its own.
        /// </summary>
        private void writeTransferLog(int recCounter, string Msg, string forTable = "")
        {
            DailyAttenRecalc.SpineDailyAttenRecalc.writeTransferLog(recCounter, Msg, forTable);
        }
    }
}
