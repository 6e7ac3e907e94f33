/*
 * Windows service that checks every minute whether a configured recalculation time has come and,
 * if one has, recalculates attendance for every company database listed in the admin database. The
 * constructor loads the schedule list through StartProcess(true, null) and sets up a one-minute
 * timer, and OnStart checks the date format and the key before starting it. Each tick stops the
 * timer, picks at most one due schedule, runs StartProcess(false, schedule) and restarts the
 * timer. lstSchedulerSettings is shared state that is kept once loaded, and each entry's
 * AccessedDate limits it to one run per day. All outcomes go to a daily text log.
 */
using Microsoft.VisualBasic;
using ValsaRel;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using WebConnection;

namespace DailyAttenRecalc
{
    partial class SpineDailyAttenRecalc : ServiceBase
    {
        /// <summary>
        /// Source of the ticks. Its handler stops it while work runs and restarts it afterwards.
        /// </summary>
        private System.Timers.Timer Scheduler;
        /// <summary>
        /// Filled from SpineSch. Null means not loaded or the load failed, and every tick retries
        /// the load while it stays null.
        /// </summary>
        private List<SchedulerSettings> lstSchedulerSettings = null;
        
        public SpineDailyAttenRecalc()
        {
            Scheduler = new System.Timers.Timer();
            int dbConnector = 0;
            string msg = string.Empty;
            // With a rejected key the timer is stopped and no schedule is loaded. Otherwise the
            // schedule list is read before the timer is configured.
            if (!ValidateKey(ref msg, ref dbConnector))
            {
                writeTransferLog(-1, msg);
                StopScheduler();
            }
            else
            {
                StartProcess(true, null);

                if (lstSchedulerSettings==null)
                {
                    writeTransferLog(-1, "Process could not be started as Schedule settings for Recalculate not available.");
                }
                else if (lstSchedulerSettings.Count == 0)
                {
                    writeTransferLog(-1, "Process could not be started as Schedule settings for Recalculate not defined.");
                }

                // Minutes between ticks. The value 1 gives 1 * 60 * 1000 = 60000 ms, which fits
                // the one-minute window in isScheduleTimeElapsed.
                double ScheduleTime = 1; //change this number to adjust the interval

                if (ScheduleTime != 0)
                {
                    // every minute
                    this.Scheduler.Interval = ScheduleTime * 60 * 1000;
                    this.Scheduler.Enabled = true;
                    // The tick handler is attached here, and OnStart calls Start again once its
                    // own checks pass.
                    Scheduler.Elapsed += new System.Timers.ElapsedEventHandler(Scheduler_Elapsed);
                }
                else
                {
                    this.Scheduler.Enabled = false;
                    writeTransferLog(-1, "Process could not be started as Interval time is not defined.");
                }

                // Sets ServiceName and is reached only on the valid-key path.
                InitializeComponent();
            }
        }

        protected override void OnStart(string[] args)
        {
            // Culture is set per thread, so this affects only the start thread. StartProcess sets
            // it again on the timer threads.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";

            if (!ValidateServerDateFormat())
            {
                writeTransferLog(-1, "Required date format is MM/dd/yyyy, please change the date settings[OnStart]");
                StopScheduler();
            }
            else
            {
                int dbConnector = 0;
                string msg = string.Empty;
                if (!ValidateKey(ref msg, ref dbConnector))
                {
                    writeTransferLog(-1, msg);
                    StopScheduler();
                }
                else
                {
                    StartScheduler();
                    writeTransferLog(-1, "Service Started");
                }
            }
        }

        protected override void OnStop()
        {
            StopScheduler();
            writeTransferLog(-1, "Service Stopped");
        }

        /// <summary>
        /// Function to start Scheduler
        /// </summary>
        /// <returns></returns>
        public void StartScheduler()
        {
            Scheduler.Start();
        }

        /// <summary>
        /// Function to stop scheduler
        /// </summary>
        /// <returns></returns>
        public void StopScheduler()
        {
            Scheduler.Stop();
        }

        /// <summary>
        /// Timer Elapsed used to set the process for Schedule server timer 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void Scheduler_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on pool threads, so stopping first keeps a long
            // recalculation from overlapping the next tick.
            StopScheduler();

            SchedulerSettings obj = isScheduleTimeElapsed();

            if (obj != null)
            {
                StartProcess(false, obj);
            }

            // Restarted on every path, so polling continues after a run and also when nothing was
            // due.
            StartScheduler();
        }

        /// <summary>
        /// Function to validate the schedule server key
        /// </summary>
        /// <returns></returns>
        internal static bool ValidateKey(ref string pMsg, ref int pDBConnector)
        {
            // pMsg and pDBConnector are cleared first. pDBConnector is set from DBConnector only
            // when the serial key is accepted, so 0 means the key was rejected or an exception
            // occurred.
            string skey = string.Empty;
            try
            {
                bool isvalid = true;
                int varDBConn = 0;

                SoftwareLock.SoftwareLock objLock = new SoftwareLock.SoftwareLock();
                SpineEssData.SpineEssData objData = new SpineEssData.SpineEssData();

                pMsg = string.Empty;
                pDBConnector = 0;

                skey = objLock.SerialKey;

                if (Convert.ToString(ConfigurationManager.AppSettings["myDB"] ?? "").Trim() != string.Empty)
                {
                    // Conversion.Val turns the myDB setting into a number, so "3" gives 3, and a
                    // missing or blank setting leaves 0.
                    varDBConn = Convert.ToInt32(Conversion.Val(ConfigurationManager.AppSettings["myDB"] ?? ""));
                }

                objData.InternalDBConnector = varDBConn;

                if (!objData.ValidateAttenAPIRecalc(skey))
                {
                    pMsg = "You are not authorize to run this application, Contact your software vendor. Your Key is " + skey;
                    isvalid = false;
                }
                else
                {
                    pDBConnector = Convert.ToInt32(Conversion.Val(objData.DBConnector));
                }

                // Checked even after a key failure. When both checks fail, this message replaces
                // the key message, and a failure here leaves pDBConnector as it was set above.
                if (!objData.ValidateVer608())
                {
                    pMsg = string.Format("You are not authorize to run this application [Web Version], Contact your software vendor. {0} and Version 608 is {1}", skey, objData.ValidateVer608());
                    isvalid = false;
                }

                return isvalid;
            }
            catch (Exception)
            {
                // skey is still empty in this message if the exception came before the serial key
                // was read.
                pMsg = "Can not validate key " + skey + ", Contact your software vendor.";
                return false;
            }
        }

        /// <summary>
        /// Returns the schedule details which meet current timer
        /// </summary>
        /// <returns></returns>
        private SchedulerSettings isScheduleTimeElapsed()
        {
            try
            {
                SchedulerSettings objSchedule = null;

                // Loads the schedule list on demand when the constructor could not, and logs why
                // it is still missing.
                if (lstSchedulerSettings == null)
                {
                    StartProcess(true, null);

                    if (lstSchedulerSettings == null)
                    {
                        writeTransferLog(-1, "Process could not be started as Schedule settings for Recalculate not available.");
                    }
                    else if (lstSchedulerSettings.Count == 0)
                    {
                        writeTransferLog(-1, "Process could not be started as Schedule settings for Recalculate not defined.");
                    }
                }

                if (lstSchedulerSettings != null)
                {
                    DateTime dt = DateTime.Now;
                    // The window runs from one minute before to one minute after the current whole
                    // minute. At 09:30:45 it spans 09:29:00 to 09:31:00 inclusive, so a 09:30
                    // schedule matches on up to three ticks.
                    DateTime dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0).AddMinutes(-1);
                    DateTime dt2 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0).AddMinutes(1);


                    for (int i = 0; i < lstSchedulerSettings.Count; i++)
                    {
                        DateTime dt3 = lstSchedulerSettings[i].ExecutionTime;

                        // Only the time of day of ExecutionTime counts, because it is moved onto
                        // today's date before the comparison.
                        if (dt.Date + dt3.TimeOfDay >= dt1 && dt.Date + dt3.TimeOfDay <= dt2) 
                        {
                            // A schedule already run today is skipped, which stops the three
                            // matching ticks from running it three times.
                            if (lstSchedulerSettings[i].AccessedDate != null && Convert.ToDateTime(lstSchedulerSettings[i].AccessedDate).Date == DateTime.Now.Date)
                            {
                            }
                            else
                            {
                                // AccessedDate is marked before the run, so a failed run is not
                                // retried that day. The first due entry in list order, which is
                                // SchTime order, wins this tick.
                                lstSchedulerSettings[i].AccessedDate = DateTime.Now;
                                objSchedule = lstSchedulerSettings[i];
                                break;
                            }
                        }
                    }
                }

                return objSchedule;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private bool ValidateServerDateFormat()
        {
            try
            {
                bool isValid = true;

                // Formats a fixed date whose day is 31 with the current culture and splits the
                // text on '/'. A first part of "31" means day-first order and is rejected, while
                // month-first output or text without '/' passes.
                DateTime dt = new DateTime(2016, 12, 31);
                string[] dateFormat = dt.ToString().Split('/');

                if (dateFormat != null)
                {
                    if (dateFormat.Length > 0)
                    {
                        if (dateFormat[0] == "31")
                        {
                            isValid = false;
                        }
                    }
                    else
                    {
                        isValid = false;
                    }
                }
                else
                {
                    isValid = false;
                }

                return isValid;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Exception log. Call after all write process.
        /// </summary>
        /// <param name="recCounter">Record entry counter</param>
        /// <param name="Msg">Exception or status message</param>
        /// <param name="forTable">Table name</param>

        internal static void writeTransferLog(int recCounter, string Msg, string forTable = "")
        {
            try
            {
                // Blank messages write nothing. A null message throws on Trim, and that exception
                // is swallowed by the empty catch along with any file error, so logging never
                // stops the caller.
                if (Msg.Trim() != string.Empty)
                {
                    string pFilepath = string.Empty; string pFilename = string.Empty;
                    string recordEntryStr = string.Empty; string strLogfile = string.Empty;
                    pFilepath = GetLogFilePath() + Path.DirectorySeparatorChar;
                    // One file per day named ddMMyyyy.txt, opened in append mode so every call
                    // adds to that day's file.
                    pFilename = pFilepath + System.DateTime.Now.ToString("ddMMyyyy") + ".txt";

                    recordEntryStr = "[ " + System.DateTime.Now.ToString() + " ]";

                    using (StreamWriter sw = new StreamWriter(pFilename, true))
                    {
                        sw.Write(recordEntryStr);
                        sw.Write(" ");

                        if (forTable.Trim() != string.Empty)
                        {
                            sw.Write(forTable);
                            sw.Write(" ");
                        }

                        if (Msg.Trim() != string.Empty)
                        {
                            sw.WriteLine(Msg);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        internal static string GetLogFilePath()
        {
            string LogFilePath = string.Empty;
            var currentPath = string.Empty;

            // Uses the LogFile setting plus a LogFiles folder when that path's drive root exists.
            // Otherwise it uses a LogFiles folder next to the service executable, so a setting
            // that points to a missing drive falls back to the executable's folder.
            if (Convert.ToString(ConfigurationManager.AppSettings[("LogFile")] ?? "").Trim() != string.Empty)
            {
                LogFilePath = Convert.ToString(ConfigurationManager.AppSettings[("LogFile")] ?? "").Trim() + Path.DirectorySeparatorChar + "LogFiles";

                string drive1 = Path.GetPathRoot(LogFilePath);
                if (!Directory.Exists(drive1))
                {
                    currentPath = Assembly.GetEntryAssembly().Location;
                    LogFilePath = Path.Combine(Path.GetDirectoryName(currentPath), "LogFiles");
                }
            }
            else
            {
                currentPath = Assembly.GetEntryAssembly().Location;
                LogFilePath = Path.Combine(Path.GetDirectoryName(currentPath), "LogFiles");
            }

            if (!Directory.Exists(LogFilePath))
            {
                // Created on demand so that the StreamWriter in writeTransferLog can open its
                // file.
                Directory.CreateDirectory(LogFilePath);
            }

            return LogFilePath;
        }

        private bool AddNotification(bool isProcessStarted, string forDB, string serviceType)
        {
            try
            {
                // Writes the start or completion line for one database run, and the completion
                // line ends with an extra line break to separate runs. writeTransferLog swallows
                // its own errors, so this returns true.
                if (isProcessStarted)
                {
                    writeTransferLog(-1, forDB + " [" + serviceType + "] : Recalculate Service Process Running.....");
                }
                else
                {
                    writeTransferLog(-1, forDB + " [" + serviceType + "] : Recalculate Service Process Completed." + Environment.NewLine);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The process function of the schedule server. Call from schedule server function only. 
        /// </summary> 
        private void StartProcess(bool returnOnlySchedulesetup, SchedulerSettings objSchedulerSetting)
        {
            // Runs on timer threads as well as the start thread, so the culture is set here again.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";

            if (!ValidateServerDateFormat())
            {
                writeTransferLog(-1, "Required date format is MM/dd/yyyy, please change the date settings[StartProcess]");
                StopScheduler();
            }
            else
            {
                // Shares the log folder with GlobalFunctions, with a trailing '/'.
                TorriTix.GlobalFunctions.LogFilePath = GetLogFilePath() + "/";
                DataTable dt = null;
                bool isValid = true;
                bool isTaskBarStatusAdded = false;
                int dbConnector = 0;
                int dataBaseId = 0;
                string msg = string.Empty;
                string provider = string.Empty;
                string adminMsg = string.Empty;
                string dbProvider = string.Empty;
                DBSettings objDBSetting = null;
                DailyAttendance objRecalculate=null;

                /***** admin db */

                try
                {
                    string msg1 = string.Empty;
                    // The bool result is ignored. dbConnector stays 0 when the key is rejected or
                    // validation throws, and that ends the run.
                    ValidateKey(ref msg1, ref dbConnector);

                    if (dbConnector == 0)
                    {
                        writeTransferLog(-1, "Can not connect to database. [" + msg1 + "]");
                        return;
                    }

                    // The admin connection must exist in the config, pass IsConnectionEncrypted,
                    // be non-empty and pass TestDbConn. Each failure is logged and clears isValid.
                    if (ConfigurationManager.ConnectionStrings[("dbAdminConn")] == null)
                    {
                        isValid = false;
                        writeTransferLog(-1, "Connection string not found, a connection string with name dbAdminConn should exist in App.config file.");
                    }
                    else if (!TorriTix.GlobalFunctions.IsConnectionEncrypted(Convert.ToString(ConfigurationManager.ConnectionStrings[("dbAdminConn")].ConnectionString ?? "").Trim()))
                    {
                        isValid = false;
                        writeTransferLog(-1, "Invalid dbAdmin connection string, Failed to connect database server.");
                    }
                    else
                    {
                        provider = Convert.ToString(ConfigurationManager.ConnectionStrings[("dbAdminConn")].ConnectionString ?? "").Trim();

                        if (provider.Trim() == string.Empty)
                        {
                            isValid = false;
                            writeTransferLog(-1, "DBAdmin connection not found.");
                        }
                        else if (dbConnector == 0)
                        {
                            isValid = false;
                            writeTransferLog(-1, "DBAdmin database ID not found.");
                        }
                        else
                        {
                            if (!DBSettings.TestDbConn(provider, dbConnector, ref adminMsg))
                            {
                                isValid = false;
                                writeTransferLog(-1, "DBAdmin connection " + adminMsg);
                            }
                        }
                    }

                    if (isValid)
                    {
                        adminMsg = string.Empty;
                        objDBSetting = new DBSettings(provider, dbConnector);

                        // A setup-only call loads the schedule list into the shared field and
                        // skips all recalculation.
                        if (returnOnlySchedulesetup)
                        {
                            lstSchedulerSettings = objDBSetting.GetSchedulerSettings();
                            return;
                        }

                        if (objSchedulerSetting == null)
                        {
                            writeTransferLog(-1, "Invalid settings provided.");
                            return;
                        }

                        // Each ServerInfo row describes one company database to process.
                        dt = objDBSetting.GetDBAdminList(ref adminMsg);

                        if (dt != null)
                        {
                            if (dt.Rows.Count > 0)
                            {
                                for (int dtRow = 0; dtRow < dt.Rows.Count; dtRow++)
                                {
                                    // The per-row try keeps one company's failure from stopping
                                    // the rest, and the per-row state is reset at the start of
                                    // each row.
                                    try
                                    {
                                        isValid = true;
                                        isTaskBarStatusAdded = false;
                                        dbProvider = string.Empty;
                                        adminMsg = string.Empty;
                                        dataBaseId = 0;
                                        msg = string.Empty;

                                        dbProvider = Convert.ToString(dt.Rows[dtRow]["ProviderName"]).Trim();
                                        // Encoded into the same form as the admin connection
                                        // string, because TestDbConn decodes its argument before
                                        // testing.
                                        dbProvider = TorriTix.GlobalFunctions.ServerEncodeData(dbProvider);
                                        // DataBaseId is passed on as the database type. A blank or
                                        // non-numeric value gives 0, which rejects the row.
                                        dataBaseId = Convert.ToInt32(Conversion.Val(dt.Rows[dtRow]["DataBaseId"]));

                                        msg = " for Database " + Convert.ToString(dt.Rows[dtRow]["CompanyCode"]).Trim();

                                        if (dbProvider.Trim() == string.Empty)
                                        {
                                            isValid = false;
                                            writeTransferLog(-1, msg + " connection not found.");
                                        }
                                        else if (dataBaseId == 0)
                                        {
                                            isValid = false;
                                            writeTransferLog(-1, msg + " database ID not found.");
                                        }
                                        else
                                        {
                                            if (!DBSettings.TestDbConn(dbProvider, dataBaseId, ref adminMsg))
                                            {
                                                isValid = false;
                                                writeTransferLog(-1, msg + " connection " + adminMsg);
                                            }
                                        }

                                        /// check whether the db requirements are completed.
                                        DBSettings objCheckupgrade = new DBSettings(dbProvider, dataBaseId);

                                        // The database must hold a User_Info row with exactly
                                        // latestMinor_darversion. Errors inside checkUpgradeNo
                                        // also count as not upgraded.
                                        if (!objCheckupgrade.checkUpgradeNo(Convert.ToInt32(SpineWorkFlow.WebUpgrade.latestMinor_darversion)))
                                        {
                                            isValid = false;
                                            writeTransferLog(-1, msg + " Your system is not properly upgraded, Please upgrade your system. ");
                                        }

                                        if (isValid)
                                        {
                                            SpineOLEDB gDBServerLink = new SpineOLEDB(Convert.ToString(dt.Rows[dtRow]["CompanyCode"]).Trim(), provider);
                                            objRecalculate = new DailyAttendance(dbProvider);
                                            // Saves today's date as a run date before the
                                            // recalculation starts.
                                            objRecalculate.SaveServiceRunDt(2, DateTime.Now.Date);
                                            // isTaskBarStatusAdded records that the start line was
                                            // written, so the finally block writes the matching
                                            // completion line.
                                            isTaskBarStatusAdded = AddNotification(true, msg, objSchedulerSetting.ServiceType);

                                            /// regular
                                            if (objRecalculate.RecalculateAttendanceFromService(objSchedulerSetting))
                                            {
                                                writeTransferLog(-1, msg + " [" + objSchedulerSetting.ServiceType + "] : Recalculation done successfully. ");
                                            }
                                            else
                                            {
                                                writeTransferLog(-1, msg + " [" + objSchedulerSetting.ServiceType + "] : Recalculation not done, check log files.");
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        writeTransferLog(-1, "Error " + msg + " Message : " + ex.Message);
                                    }
                                    finally
                                    {
                                        // Completion is logged even when the recalculation threw,
                                        // but only if the start line was written.
                                        if (isTaskBarStatusAdded)
                                        {
                                            AddNotification(false, msg, objSchedulerSetting.ServiceType);
                                        }
                                    }
                                }//target dt loop ends
                            }
                            else
                            {
                                writeTransferLog(-1, "No record found in DB Admin.");
                            }
                        }
                        else
                        {
                            // Null from GetDBAdminList means the query failed, and adminMsg
                            // carries its error text.
                            writeTransferLog(-1, "DB Admin details not available." + Environment.NewLine + "Error : " + adminMsg);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors outside the row loop end the whole run with one log line.
                    writeTransferLog(-1, "Error : " + ex.Message);
                }
            }
        }
    }
}
