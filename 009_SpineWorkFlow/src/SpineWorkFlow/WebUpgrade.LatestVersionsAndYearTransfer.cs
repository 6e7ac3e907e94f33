/*
 * Moves aged rows from live tables into matching _2024 archive tables, then empties two work
 * tables, all between one BeginTrans and one CommitTrans or RollbackTrans on objDB. For each table
 * pair, TransferData first counts the rows already in the archive. Only when that count is zero
 * does it copy the rows older than a fixed cutoff into the archive and then delete those same rows
 * from the live table. One flag, blnTransfer, runs through every section: any failure clears it,
 * which skips all later sections and ends in a rollback instead of a commit. The shared mCmd1
 * command carries the count queries, and mCmd3 carries the inserts, deletes and truncates.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using TorriTix;
using PelriZa.Interface;
using WebConnection;

namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        /// <summary>
        /// These are static, so the whole process shares one value for each, read through the class
        /// rather than an instance. They are plain fields rather than constants, so code can change
        /// them at run time.
        /// </summary>
        public static int payroll_MajorWebversion = 411; //Indicates Major Version of web Assembly.
        public static int payroll_MinorWebversion = 4114;//Indicates Minor Version of web Assembly. 
        public static int latestMajor_webversion = 608;  // Indicates Latest Web Version available
        public static string latestMajor_webversion_str = "6.0.8";  // Indicates Latest Web Version available
        public static int latestMinor_webversion = 6804; // Indicates Latest Web Minor Version available
        public static string hrms_UpgradeColor = "#f93434";   //Red: f93434

        public static int latestMinor_daversion = 6401; // Indicates Latest DailyAttendance Minor Version available
        public static int latestMinor_darversion = 6400; // Indicates Latest DashBoard Report Minor Version available
        public static int latestMinor_edsversion = 6403; // Indicates Latest EDS Minor Version available

        /// <summary>
        /// Starts false. Being static, it is one flag for the whole process, not one per WebUpgrade
        /// instance. TransferData does not read or set it.
        /// </summary>
        public static bool isUpgradeInProgress = false;


        /// <summary>
        /// Returns true when every section either moved its rows or was skipped because its archive
        /// already held rows. Returns false after a rollback as soon as anything fails. The order
        /// of sections is fixed, and a failed section stops every section after it, including the
        /// two truncates at the end. Calling it again after success moves nothing, because each
        /// archive count is then non-zero.
        /// </summary>
        public bool TransferData()
        {
            System.Text.StringBuilder strBld = new System.Text.StringBuilder();
            DataTable dtNew = new DataTable();
            // Starts null and is passed by ref, so GetCommand can hand back the command object
            // that every insert, delete and truncate below reuses.
            OleDbCommand mCmd3 = null;
           BraneBex.GetCommand(ref mCmd3);

            // Starts true, so a section skipped because its archive already has rows counts as
            // success. Every catch below sets it false and nothing sets it back to true. One
            // failure therefore gates off all later work and decides the rollback at the end.
            bool blnTransfer = true;


            try
            {
                #region Webstats Transfer
                // strBld is reused for every statement, so each one starts with Clear. Without the
                // Clear, the new SQL would be appended to the text of the previous statement.
                strBld.Clear();
                // Counts the rows already in the archive, and the alias cnt is the column read
                // back below. A non-zero count means the move has already happened, so a second
                // run does not copy the same rows twice.
                strBld.Append(" select Count(emp_code) cnt from WebStats_2024 ");
                mCmd1.CommandText = strBld.ToString();
                // The count takes no parameters. Clearing the collection keeps a parameter left
                // over from an earlier statement from being sent along with it.
                mCmd1.Parameters.Clear();

                // BeginTrans is called once, before the first section. Every statement after it
                // goes through objDB.ExecTrans until the single CommitTrans or RollbackTrans at
                // the end. It sits inside the outer try, so if it throws, the outer catch records
                // the error and returns false.
                objDB.BeginTrans();
                try
                {
                    dt = new DataTable();
                    // ExecDataSet runs the count and getDataTable takes the table out of its
                    // result. dt is the shared field, and every section reassigns it.
                    dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                    // An empty result is treated like a filled archive: nothing is moved and
                    // blnTransfer stays true.
                    if (dt.Rows.Count > 0)
                    {
                        // Example: a count of 0 copies and deletes the WebStats rows, while a
                        // count of 12 skips the whole section, delete included, and leaves the
                        // flag true.
                        if (Convert.ToInt32(dt.Rows[0]["cnt"]) == 0)
                        {

                            //Records not found in Mast Year Table and will be transferred from Current to Previous Year Tables;

                            strBld.Clear();
                            strBld.Append(" Insert INTO WebStats_2024 ( emp_code, dt, UrlName, VisitTime, PageDesc,HODEmpCode ) ");
                            strBld.Append(" Select emp_code, dt, UrlName, VisitTime, PageDesc,HODEmpCode from WebStats ");
                            // OleDb binds parameters by position, not by name. The single ?
                            // therefore takes the one parameter added below whatever it is called,
                            // and a statement with two ? marks would need two parameters added in
                            // the same order.
                            strBld.Append(" where WebStats.dt < ? ");
                            mCmd3.Parameters.Clear();
                            // Rows strictly before this cutoff are copied, and a row stamped
                            // exactly at the cutoff stays live. The delete below must use the same
                            // value and the same < comparison, or rows would be deleted without a
                            // copy, or copied and then left behind as duplicates.
                            mCmd3.Parameters.Add("@dt", OleDbType.Date).Value = new DateTime(2024,1,1,0,0,0);
                            // The ORDER BY is appended after the parameter was added. That is
                            // harmless, because the parameter binds to the ? only when the command
                            // runs. It makes the insert read rows in date order.
                            strBld.Append(" ORDER BY WebStats.dt ");
                            mCmd3.CommandText = strBld.ToString();

                            try
                            {
                                // If the insert throws, the flag is cleared and the delete below
                                // never runs, so live rows are removed only after they were
                                // copied.
                                objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                            }
                            catch (Exception ex)
                            {
                                blnTransfer = false;
                            }

                            if (blnTransfer)
                            {
                                strBld.Clear();
                                // Removes exactly the rows just copied: same table, same date
                                // column, same cutoff and comparison as the insert.
                                strBld.Append(" Delete from WebStats where dt < ? ");
                                mCmd3.Parameters.Clear();
                                // The parameters are rebuilt rather than reused, because the
                                // collection was cleared just above. The value has to stay
                                // identical to the insert's cutoff.
                                mCmd3.Parameters.Add("@dt", OleDbType.Date).Value = new DateTime(2024,1,1,0,0,0);
                                mCmd3.CommandText = strBld.ToString();

                                try
                                {
                                    objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                }
                                catch (Exception ex)
                                {
                                    // A failed delete leaves the copied rows in the archive as
                                    // well as in the live table until the rollback at the end
                                    // decides their fate.
                                    blnTransfer = false;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This catches a failure of the count query itself. Exceptions caught at this
                    // level only clear the flag: GlobalFunctions.gException is set only by the
                    // outer catch.
                    blnTransfer = false;
                }
                #endregion

                #region Attendance Transfer
                // Runs only if every earlier section succeeded or was skipped. Each later section
                // opens with the same gate.
                if (blnTransfer)
                {
                    strBld.Clear();
                    // Same pattern as WebStats: count the archive rows on srno, and move data only
                    // when the count is zero.
                    strBld.Append(" select Count(srno) cnt from Attendence_2024 ");
                    mCmd1.CommandText = strBld.ToString();
                    mCmd1.Parameters.Clear();

                    try
                    {
                        dt = new DataTable();
                        dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        if (dt.Rows.Count > 0)
                        {
                            if (Convert.ToInt32(dt.Rows[0]["cnt"]) == 0)
                            {
                                //Records not found in Mast Year Table and will be transferred from Current to Previous Year Tables;

                                strBld.Clear();
                                // INSERT ... SELECT pairs columns by position, so the insert list
                                // and the select list must match one to one and in the same order.
                                // Adding a column to one list means adding it at the same spot in
                                // the other.
                                strBld.Append(" Insert INTO Attendence_2024 (srno, emp_code, Dt, ShiftId, In_Out, Entry_Time, OfficeWork, OriIn_out, SwipeUsed, Swipedt, ");
                                strBld.Append(" UserIPAdd, UserMacName, LoginSysUser, EntryDateTime, AprCode, AprDateTime, MobEmpRemark, MobApprRemark,");
                                strBld.Append(" Timezoneid, BodyTemp, ReqFrom, AltSwipeDt) Select  srno, emp_code, Dt, ShiftId, In_Out, Entry_Time, OfficeWork, ");
                                strBld.Append(" OriIn_out, SwipeUsed, Swipedt, UserIPAdd, UserMacName, LoginSysUser, EntryDateTime, AprCode, AprDateTime, MobEmpRemark, MobApprRemark,");
                                strBld.Append(" Timezoneid, BodyTemp, ReqFrom, AltSwipeDt  from Attendence ");
                                // Uses <= rather than <, so a row dated exactly on the cutoff is
                                // moved too. The delete below repeats <= with the same value.
                                strBld.Append(" where Attendence.Dt <= ? ");
                                strBld.Append(" ORDER BY Attendence.Dt ");
                                mCmd3.Parameters.Clear();
                                // This cutoff is earlier than the one WebStats uses, so each table
                                // keeps its own span of live rows.
                                mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2023,3,31,0,0,0);
                                mCmd3.CommandText = strBld.ToString();

                                try
                                {
                                    objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                }
                                catch (Exception ex)
                                {
                                    blnTransfer = false;
                                }

                                if (blnTransfer)
                                {
                                    strBld.Clear();
                                    // It must mirror the insert's filter exactly, including <=, so
                                    // that no row is deleted without having been copied.
                                    strBld.Append(" Delete from Attendence where Attendence.Dt <= ? ");
                                    mCmd3.Parameters.Clear();
                                    mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2023,3,31,0,0,0);
                                    mCmd3.CommandText = strBld.ToString();

                                    try
                                    {
                                        objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                    }
                                    catch (Exception ex)
                                    {
                                        // As in every section, the exception object is dropped
                                        // here and only the flag carries the failure onward.
                                        blnTransfer = false;
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        blnTransfer = false;
                    }
                }
                #endregion

                #region DailyAttendance Transfer
                if (blnTransfer)
                {
                    strBld.Clear();
                    // Counts DailyAtten_2024 on srno. Only an empty archive lets the copy and
                    // delete below run.
                    strBld.Append(" select Count(srno) cnt from DailyAtten_2024 ");
                    mCmd1.CommandText = strBld.ToString();
                    mCmd1.Parameters.Clear();

                    try
                    {
                        dt = new DataTable();
                        dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        if (dt.Rows.Count > 0)
                        {
                            if (Convert.ToInt32(dt.Rows[0]["cnt"]) == 0)
                            {
                                strBld.Clear();
                                // The column list is split over several Append calls. Each piece
                                // starts or ends with a space or comma, so the joined text stays
                                // valid SQL; a change to any piece must keep that.
                                strBld.Append(" Insert INTO DailyAtten_2024 ( srno, emp_code, Dt, ShiftId, ShiftInTime, ShiftOutTime, InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ");
                                strBld.Append(" ExtraHrs, OtHrs, DAType1, Portion, DAType2, Remarks, VehicleID, LateMark, gr_code, br_code, dept, CardPunch, InTimeApprov, ");
                                strBld.Append(" OutTimeApprov, InOTApprov, OutOTApprov, nOtHrs, UploadId, UDAType1, UDAType2, IsTransferred, Co_plus_credit, LM_ABS, ActOTHrs, ");
                                strBld.Append(" EffectiveHrs, mnth_year, BusRouteId, EffectiveHrsOT, EffectiveHrsShift, CompMinHrs, LatemarkIn, LatemarkOut, DayLock, InLateMark, ");
                                strBld.Append(" OutLateMark, AF1, AT1, AF2, AT2, AF3, AT3, AF4, AT4, AF5, AT5, AF6, AT6, AF7, AT7, AF8, AT8, AF9, AT9, AF10, AT10, emp_code_HR, ModDate");
                                strBld.Append(" ,IsWO, IsPH, IsLeave, ISSwipe, IsFirstHalfDP, IsSecondHalfDP, CutOffRollOverTime, OldDaType1, OldDaType2, BodyTemp )");
                                strBld.Append(" Select  srno, emp_code, Dt, ShiftId, ShiftInTime, ShiftOutTime, InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ExtraHrs, OtHrs, DAType1, ");
                                strBld.Append(" Portion, DAType2, Remarks, VehicleID, LateMark, gr_code, br_code, dept, CardPunch, InTimeApprov, OutTimeApprov, InOTApprov, OutOTApprov, ");
                                strBld.Append(" nOtHrs, UploadId, UDAType1, UDAType2, IsTransferred, Co_plus_credit, LM_ABS, ActOTHrs, EffectiveHrs, mnth_year, BusRouteId, EffectiveHrsOT, ");
                                strBld.Append(" EffectiveHrsShift, CompMinHrs, LatemarkIn, LatemarkOut, DayLock, InLateMark, OutLateMark, AF1, AT1, AF2, AT2, AF3, AT3, AF4, AT4, AF5, AT5, ");
                                strBld.Append(" AF6, AT6, AF7, AT7, AF8, AT8, AF9, AT9, AF10, AT10, emp_code_HR, ModDate  ");
                                strBld.Append(" ,IsWO, IsPH, IsLeave, ISSwipe, IsFirstHalfDP, IsSecondHalfDP, CutOffRollOverTime, OldDaType1, OldDaType2, BodyTemp ");
                                strBld.Append(" from DailyAtten ");
                                // Uses <= with the same cutoff as Attendance, so both attendance
                                // tables are trimmed to the same range of days.
                                strBld.Append(" where DailyAtten.Dt <= ? ");
                                strBld.Append(" ORDER BY DailyAtten.Dt ");
                                mCmd3.Parameters.Clear();
                                mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2023, 3, 31, 0, 0, 0);
                                mCmd3.CommandText = strBld.ToString();

                                try
                                {
                                    objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                }
                                catch (Exception ex)
                                {
                                    blnTransfer = false;
                                }

                                if (blnTransfer)
                                {
                                    strBld.Clear();
                                    // Mirrors the DailyAtten insert filter, so only the rows now
                                    // present in DailyAtten_2024 are removed.
                                    strBld.Append(" Delete from DailyAtten where DailyAtten.Dt <= ? ");
                                    mCmd3.Parameters.Clear();
                                    mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2023, 3, 31, 0, 0, 0);
                                    mCmd3.CommandText = strBld.ToString();

                                    try
                                    {
                                        objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                    }
                                    catch (Exception ex)
                                    {
                                        blnTransfer = false;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        blnTransfer = false;
                    }

                }
                #endregion

                #region Attendence_img Transfer
                if (blnTransfer)
                {
                    strBld.Clear();
                    // Counts the image archive on srno, with the same zero-count rule as the other
                    // sections.
                    strBld.Append(" select Count(srno) cnt from Attendence_img_2024 ");
                    mCmd1.CommandText = strBld.ToString();
                    mCmd1.Parameters.Clear();

                    try
                    {
                        dt = new DataTable();
                        dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        if (dt.Rows.Count > 0)
                        {
                            if (Convert.ToInt32(dt.Rows[0]["cnt"]) == 0)
                            {
                                strBld.Clear();
                                strBld.Append(" Insert INTO Attendence_img_2024 (srno, emp_code, Dt, EmpImage) ");
                                // Uses strict <, so an image row dated exactly on the cutoff stays
                                // in Attendence_img. The delete below uses the same comparison and
                                // value, which keeps the two statements matched.
                                strBld.Append(" Select  srno, emp_code, Dt, EmpImage from Attendence_img where Attendence_img.Dt < ? ");
                                strBld.Append(" ORDER BY Attendence_img.Dt ");
                                mCmd3.Parameters.Clear();
                                mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2023, 3, 31, 0, 0, 0);
                                mCmd3.CommandText = strBld.ToString();

                                try
                                {
                                    objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                }
                                catch (Exception ex)
                                {
                                    blnTransfer = false;
                                }

                                if (blnTransfer)
                                {
                                    strBld.Clear();
                                    // Must keep the < and the cutoff of the insert above, or image
                                    // rows would be dropped without an archived copy.
                                    strBld.Append(" Delete from Attendence_img where Attendence_img.Dt < ? ");
                                    mCmd3.Parameters.Clear();
                                    mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2023, 3, 31, 0, 0, 0);
                                    mCmd3.CommandText = strBld.ToString();

                                    try
                                    {
                                        objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                    }
                                    catch (Exception ex)
                                    {
                                        blnTransfer = false;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        blnTransfer = false;
                    }

                }
                #endregion

                #region LocationStatusList Transfer
                if (blnTransfer)
                {
                    strBld.Clear();
                    // LocationStatusList_2024 is counted on TransId. A non-zero count skips both
                    // statements below.
                    strBld.Append(" select Count(TransId) cnt from LocationStatusList_2024 ");
                    mCmd1.CommandText = strBld.ToString();
                    mCmd1.Parameters.Clear();

                    try
                    {
                        dt = new DataTable();
                        dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        if (dt.Rows.Count > 0)
                        {
                            if (Convert.ToInt32(dt.Rows[0]["cnt"]) == 0)
                            {
                                strBld.Clear();
                                strBld.Append(" Insert INTO LocationStatusList_2024 (TransId,emp_code,LatiCoords,LangCoords,locationInfo,EntryDt,EntryTime,InOutFlag ");
                                strBld.Append(" ,SrNo,FenceFlag,FenceId,Timezoneid,ContainmentZone,BodyTemp,AppliedBy,AppliedByEmpCode ) ");
                                strBld.Append(" Select  TransId,emp_code,LatiCoords,LangCoords,locationInfo,EntryDt,EntryTime,InOutFlag ");
                                strBld.Append(" ,SrNo,FenceFlag,FenceId,Timezoneid,ContainmentZone,BodyTemp,AppliedBy,AppliedByEmpCode from LocationStatusList ");
                                // Filters on EntryDt, and the cutoff matches the one used for
                                // WebStats, UserWebLog and UA_UserAudit.
                                strBld.Append(" where EntryDt < ? ");
                                strBld.Append(" ORDER BY EntryDt ");
                                mCmd3.Parameters.Clear();
                                mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2024, 1, 1, 0, 0, 0);
                                mCmd3.CommandText = strBld.ToString();

                                try
                                {
                                    objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                }
                                catch (Exception ex)
                                {
                                    blnTransfer = false;
                                }

                                if (blnTransfer)
                                {
                                    strBld.Clear();
                                    // Same column, comparison and cutoff as the insert, so the
                                    // delete removes exactly the copied rows.
                                    strBld.Append(" Delete from LocationStatusList where EntryDt < ? ");
                                    mCmd3.Parameters.Clear();
                                    mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2024, 1, 1, 0, 0, 0);
                                    mCmd3.CommandText = strBld.ToString();

                                    try
                                    {
                                        objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                    }
                                    catch (Exception ex)
                                    {
                                        blnTransfer = false;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        blnTransfer = false;
                    }

                }
                #endregion

                #region UserWebLog Transfer
                if (blnTransfer)
                {
                    strBld.Clear();
                    // UserWebLog_2024 is counted on SrId. The move runs only when that archive is
                    // still empty.
                    strBld.Append(" select Count(SrId) cnt from UserWebLog_2024 ");
                    mCmd1.CommandText = strBld.ToString();
                    mCmd1.Parameters.Clear();

                    try
                    {
                        dt = new DataTable();
                        dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        if (dt.Rows.Count > 0)
                        {
                            if (Convert.ToInt32(dt.Rows[0]["cnt"]) == 0)
                            {
                                strBld.Clear();
                                strBld.Append(" Insert INTO UserWebLog_2024 (SrId,Emp_code,UserType,TopMenuName,ModuleName,LogDesc,LogDate,ActionId,UserIP  ) ");
                                strBld.Append(" Select  SrId,Emp_code,UserType,TopMenuName,ModuleName,LogDesc,LogDate,ActionId,UserIP ");
                                strBld.Append(" From UserWebLog ");
                                // Rows are selected by LogDate with a strict <, matching the
                                // delete further down.
                                strBld.Append(" where LogDate < ? ");
                                strBld.Append(" ORDER BY LogDate ");
                                mCmd3.Parameters.Clear();
                                mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2024, 1, 1, 0, 0, 0);
                                mCmd3.CommandText = strBld.ToString();

                                try
                                {
                                    objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                }
                                catch (Exception ex)
                                {
                                    blnTransfer = false;
                                }

                                if (blnTransfer)
                                {
                                    strBld.Clear();
                                    // Mirrors the LogDate filter of the insert, so no unarchived
                                    // log row is removed.
                                    strBld.Append(" Delete from UserWebLog where LogDate < ? ");
                                    mCmd3.Parameters.Clear();
                                    mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2024, 1, 1, 0, 0, 0);
                                    mCmd3.CommandText = strBld.ToString();

                                    try
                                    {
                                        objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                    }
                                    catch (Exception ex)
                                    {
                                        blnTransfer = false;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        blnTransfer = false;
                    }

                }
                #endregion

                #region WorkFlow Log Transfer
                if (blnTransfer)
                {
                    strBld.Clear();
                    // WorkFlow_Log_2024 is counted on App_ID, with the same zero-count rule as the
                    // other sections.
                    strBld.Append(" select Count(App_ID) cnt from WorkFlow_Log_2024 ");
                    mCmd1.CommandText = strBld.ToString();
                    mCmd1.Parameters.Clear();

                    try
                    {
                        dt = new DataTable();
                        dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        if (dt.Rows.Count > 0)
                        {
                            if (Convert.ToInt32(dt.Rows[0]["cnt"]) == 0)
                            {
                                strBld.Clear();
                                strBld.Append(" Insert INTO WorkFlow_Log_2024 (App_ID,WorkModule_ID,w_Stage,App_Date,Apr_Emp_Code,Action_ID,Exp_Date,emp_code,Enabled_Flag,Approved_Flag,Viewed_Flag  ");
                                strBld.Append(" ,WorkLogDate,WorkLogTime,Feedback_Apr,QSheet_Id,Apr_Emp_Code_Actual,AvlbApproverList,App_Details ) ");
                                strBld.Append(" Select  App_ID,WorkModule_ID,w_Stage,App_Date,Apr_Emp_Code,Action_ID,Exp_Date,emp_code,Enabled_Flag,Approved_Flag,Viewed_Flag ");
                                strBld.Append(" ,WorkLogDate,WorkLogTime,Feedback_Apr,QSheet_Id,Apr_Emp_Code_Actual,AvlbApproverList,App_Details ");
                                strBld.Append(" From WorkFlow_Log ");
                                // Filters on App_Date with a strict <. The delete below repeats
                                // the same filter.
                                strBld.Append(" where App_Date < ? ");
                                strBld.Append(" ORDER BY App_Date ");
                                mCmd3.Parameters.Clear();
                                // This is the earliest cutoff of all the sections, so WorkFlow_Log
                                // keeps more history live than the other tables.
                                mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2021, 1, 1, 0, 0, 0);
                                mCmd3.CommandText = strBld.ToString();

                                try
                                {
                                    objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                }
                                catch (Exception ex)
                                {
                                    blnTransfer = false;
                                }

                                if (blnTransfer)
                                {
                                    strBld.Clear();
                                    // Must match the insert's App_Date filter and cutoff exactly,
                                    // or rows would be lost or left duplicated.
                                    strBld.Append(" Delete from WorkFlow_Log where App_Date < ? ");
                                    mCmd3.Parameters.Clear();
                                    mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2021, 1, 1, 0, 0, 0);
                                    mCmd3.CommandText = strBld.ToString();

                                    try
                                    {
                                        objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                    }
                                    catch (Exception ex)
                                    {
                                        blnTransfer = false;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        blnTransfer = false;
                    }
                }
                #endregion

                #region UserAudit Log Transfer
                if (blnTransfer)
                {

                    strBld.Clear();
                    // UA_UserAudit_2024 is counted on UsersAuditID. This is the last table moved
                    // before the work tables are emptied.
                    strBld.Append(" select Count(UsersAuditID) cnt from UA_UserAudit_2024 ");
                    mCmd1.CommandText = strBld.ToString();
                    mCmd1.Parameters.Clear();

                    try
                    {
                        dt = new DataTable();
                        dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        if (dt.Rows.Count > 0)
                        {
                            if (Convert.ToInt32(dt.Rows[0]["cnt"]) == 0)
                            {
                                strBld.Clear();
                                strBld.Append(" Insert INTO UA_UserAudit_2024 (UsersAuditID,UserID,SessionID,IPAddress,PageAccessed,LoggedInAt,LoggedOutAt,LoginStatus,ControllerName,ActionName ) ");
                                strBld.Append(" Select  UsersAuditID,UserID,SessionID,IPAddress,PageAccessed,LoggedInAt,LoggedOutAt,LoginStatus,ControllerName,ActionName ");
                                strBld.Append(" From UA_UserAudit ");
                                // Selects by LoggedInAt with a strict <, matching the delete
                                // below.
                                strBld.Append(" where LoggedInAt < ? ");
                                strBld.Append(" ORDER BY LoggedInAt ");
                                mCmd3.Parameters.Clear();
                                mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2024, 1, 1, 0, 0, 0);
                                mCmd3.CommandText = strBld.ToString();

                                try
                                {
                                    objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                }
                                catch (Exception ex)
                                {
                                    blnTransfer = false;
                                }

                                if (blnTransfer)
                                {
                                    strBld.Clear();
                                    // Removes only the audit rows whose LoggedInAt falls before
                                    // the cutoff just archived.
                                    strBld.Append(" Delete from UA_UserAudit where LoggedInAt < ? ");
                                    mCmd3.Parameters.Clear();
                                    mCmd3.Parameters.Add("@Dt", OleDbType.Date).Value = new DateTime(2024, 1, 1, 0, 0, 0);
                                    mCmd3.CommandText = strBld.ToString();

                                    try
                                    {
                                        objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                                    }
                                    catch (Exception ex)
                                    {
                                        blnTransfer = false;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        blnTransfer = false;
                    }
                }
                #endregion

                #region truncate tables
                // The work tables are emptied only after every move succeeded or was skipped. A
                // failure at this point still reaches the rollback through the shared flag.
                if (blnTransfer)
                {
                    strBld.Clear();
                    // TRUNCATE has no WHERE clause and no ? marks. That is why the parameter
                    // collection is emptied just above, before the statement is sent.
                    strBld.Append(" Truncate Table DataNo_WebNew ");
                    mCmd3.Parameters.Clear();
                    mCmd3.CommandText = strBld.ToString();

                    try
                    {
                        objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                    }
                    catch (Exception ex)
                    {
                        blnTransfer = false;
                    }
                }

                // Under the same gate, YrSumTemp is emptied only if clearing DataNo_WebNew did not
                // fail.
                if (blnTransfer)
                {
                    strBld.Clear();
                    strBld.Append(" Truncate Table YrSumTemp ");
                    mCmd3.Parameters.Clear();
                    mCmd3.CommandText = strBld.ToString();

                    try
                    {
                        objDB.ExecTrans(mCmd3.CommandText, mCmd3.Parameters);
                    }
                    catch (Exception ex)
                    {
                        blnTransfer = false;
                    }
                }
                #endregion

                // This is the one place where the transaction opened by BeginTrans ends: it
                // commits when every section passed, and otherwise rolls back.
                if (blnTransfer)
                {
                    objDB.CommitTrans(true);
                }
                else
                {
                    objDB.RollbackTrans(true);
                }

                // True means each section ran or was skipped. False means RollbackTrans has
                // already been called.
                return blnTransfer;
            }
            catch (Exception ex)
            {
                // Only exceptions that escape the inner catches land here, such as one thrown by
                // BeginTrans, CommitTrans or RollbackTrans. The exception is stored in
                // GlobalFunctions.gException before the rollback.
                GlobalFunctions.gException = ex;
                objDB.RollbackTrans(true);
                // Failure is reported through the return value and gException, not by rethrowing.
                return false;
            }
            finally
            {
            }
        }
    }
}
