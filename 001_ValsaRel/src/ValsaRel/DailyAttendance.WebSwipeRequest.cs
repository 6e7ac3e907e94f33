/*
 * Copies approved swipe requests whose start date falls in a given range into the attendance
 * tables. WebSwipeRequest reads the approved rows of AttenSwipeTrans, then branches on each row's
 * ReqType. Types 0 and 3 insert separate in and out swipe rows into Attendence, skipping any
 * direction for which IsSwipeEntryExist returns true. Type 1 instead rewrites and locks the
 * matching DailyAtten day. The command mCmd1 and the builder sb are class members that are rebuilt
 * before each statement, and any exception ends the pass with false.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConnection;
using PelriZa;
using System.Runtime.InteropServices.ComTypes;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using System.Security.AccessControl;
using System.Data.SqlClient;
using System.Data.Common;
using PelriZa.Interface;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns true once every selected row has been handled, including when none match, and
        /// false if anything throws, for example when FromDate or ToDate cannot be parsed as dates.
        /// </summary>
        public bool WebSwipeRequest(string FromDate, string ToDate)
        {
            // mCmd1 is passed by ref, so every statement below uses whatever command GetCommand
            // hands back.
            BraneBex.GetCommand(ref mCmd1);
            DataSet DsedR = null;
            DataSet DsedG = null;
            int SrNo = 0;
            // sb is not declared here but belongs to the class; it is replaced with a fresh
            // builder before each statement so that text from an earlier query never leaks into
            // the next one.
            sb = new StringBuilder();
            DateTime myDateTime;
            DateTime myDateTimeAdd;
            bool WebSwipe;
            try
            {
                // Both bounds are inclusive and apply only to the request's FromDate column, so a
                // request is picked by the day it starts on.
                sb.Append(" SELECT * FROM AttenSwipeTrans WHERE AppStatus='A' ");
                sb.Append(" AND FromDate >= ? ");
                sb.Append(" AND FromDate<= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OLE DB binds '?' markers by position, not by name, so these two parameters must
                // be added in the same order as the markers; the names only need to differ.
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@FromDate1", OleDbType.Date);
                mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@FromDate1"].Value = Convert.ToDateTime(ToDate);

                // The query runs through objDB using the command's text and parameter collection,
                // with mCmd1 acting only as a holder for them.
                DsedR = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // An empty result skips the loop and still reports success.
                if (DsedR.Tables[0].Rows.Count > 0)
                {
                    for (int K = 0; K < DsedR.Tables[0].Rows.Count; K++)
                    {
                        // Conversion.Val reads the leading number of the text, so "3" and " 3"
                        // both match. Any other value, such as 2, falls through every branch and
                        // leaves that row unprocessed.
                        if (Conversion.Val(Convert.ToString(DsedR.Tables[0].Rows[K]["ReqType"])) == 0 || Conversion.Val(Convert.ToString(DsedR.Tables[0].Rows[K]["ReqType"])) == 3)
                        {

                            // Mode "B" handles the in half and the out half separately, so if only
                            // one half already exists, only the missing one is inserted.
                            if (Convert.ToString(DsedR.Tables[0].Rows[K]["InOutMode"]) == "B")
                            {
                                // When the existence check for this row and direction returns
                                // true, the insert below is skipped.
                                WebSwipe = IsSwipeEntryExist(DsedR.Tables[0].Rows[K], "I");
                                if (WebSwipe == false)
                                {
                                    sb = new StringBuilder();
                                    // The serial number is fetched again before every insert
                                    // rather than once per pass, so each value is read after the
                                    // previous insert has been written.
                                    SrNo = DbCommon.GetMaxID("attendence", "SrNo", mProvider);
                                    sb.Append(" INSERT INTO Attendence (SrNo,emp_code,dt, in_out, entry_time, OfficeWork,EntryDateTime) ");
                                    sb.Append(" VALUES (?,?,?,?,?,?,?) ");
                                    // The parameters below are added in the same order as the
                                    // column list, because the '?' markers are positional.
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@dt", OleDbType.Date);
                                    mCmd1.Parameters.Add("@inout", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@entryTime", OleDbType.Date);
                                    mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date);
                                    mCmd1.Parameters["@SrNo"].Value = SrNo;
                                    mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(DsedR.Tables[0].Rows[K]["emp_code"]);
                                    mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]);
                                    mCmd1.Parameters["@inout"].Value = "I";
                                    // entry_time keeps Intime's own calendar date and drops
                                    // seconds: an Intime of 09:37:45 is stored as 09:37:00.
                                    myDateTime = new DateTime(Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Intime"]).Year, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Intime"]).Month, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Intime"]).Day, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Intime"])).Hour, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Intime"])).Minute, 0);
                                    mCmd1.Parameters["@entryTime"].Value = myDateTime;
                                    mCmd1.Parameters["@OfficeWork"].Value = "W";
                                    // EntryDateTime takes its date from the request's FromDate and
                                    // its hour and minute from Intime. For example, FromDate on
                                    // day D with Intime at 09:37:45 gives D 09:37:00, whatever
                                    // date Intime itself carries.
                                    myDateTimeAdd = new DateTime(Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Year, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Month, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Day, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Intime"])).Hour, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Intime"])).Minute, 0);
                                    mCmd1.Parameters["@EntryDateTime"].Value = myDateTimeAdd;
                                    // Each insert is executed immediately, so rows written for
                                    // earlier requests stay in place even if a later row throws.
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }

                                // The out half gets its own existence check, independent of
                                // whether the in row was just inserted.
                                WebSwipe = IsSwipeEntryExist(DsedR.Tables[0].Rows[K], "O");
                                if (WebSwipe == false)
                                {
                                    sb = new StringBuilder();
                                    // A fresh serial number is taken here because the in insert
                                    // above may already have used the previous one.
                                    SrNo = DbCommon.GetMaxID("attendence", "SrNo", mProvider);
                                    sb.Append(" INSERT INTO Attendence ");
                                    sb.Append(" (SrNo, emp_code, dt, ");
                                    sb.Append(" in_out, entry_time, OfficeWork,EntryDateTime ) ");
                                    sb.Append(" VALUES ( ");
                                    sb.Append(" ?,?,?,?,?,?,? ) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@dt", OleDbType.Date);
                                    mCmd1.Parameters.Add("@inout", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@entryTime", OleDbType.Date);
                                    mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date);
                                    mCmd1.Parameters["@SrNo"].Value = SrNo;
                                    mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(DsedR.Tables[0].Rows[K]["emp_code"]);
                                    mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]);
                                    mCmd1.Parameters["@inout"].Value = "O";
                                    // Built the same way as the in time, but from Outtime, with
                                    // seconds dropped.
                                    myDateTime = new DateTime(Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Outtime"]).Year, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Outtime"]).Month, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Outtime"]).Day, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Outtime"])).Hour, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Outtime"])).Minute, 0);
                                    mCmd1.Parameters["@entryTime"].Value = myDateTime;
                                    mCmd1.Parameters["@OfficeWork"].Value = "W";
                                    // The date comes from FromDate even for the out time, so an
                                    // Outtime past midnight is still recorded on the request's
                                    // start day in EntryDateTime.
                                    myDateTimeAdd = new DateTime(Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Year, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Month, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Day, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Outtime"])).Hour, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Outtime"])).Minute, 0);
                                    mCmd1.Parameters["@EntryDateTime"].Value = myDateTimeAdd;
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                            }
                            else if (Convert.ToString(DsedR.Tables[0].Rows[K]["InOutMode"]) == "I")
                            {
                                WebSwipe = IsSwipeEntryExist(DsedR.Tables[0].Rows[K], "I");
                                if (WebSwipe == false)
                                {
                                    sb = new StringBuilder();
                                    SrNo = DbCommon.GetMaxID("attendence", "SrNo", mProvider);
                                    sb.Append(" INSERT INTO Attendence (SrNo,emp_code,dt, in_out, entry_time, OfficeWork,EntryDateTime) ");
                                    sb.Append(" VALUES (?,?,?,?,?,?,?) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@dt", OleDbType.Date);
                                    mCmd1.Parameters.Add("@inout", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@entryTime", OleDbType.Date);
                                    mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date);
                                    mCmd1.Parameters["@SrNo"].Value = SrNo;
                                    mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(DsedR.Tables[0].Rows[K]["emp_code"]);
                                    mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]);
                                    mCmd1.Parameters["@inout"].Value = "I";
                                    myDateTime = new DateTime(Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Intime"]).Year, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Intime"]).Month, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Intime"]).Day, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Intime"])).Hour, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Intime"])).Minute, 0);
                                    mCmd1.Parameters["@entryTime"].Value = myDateTime;
                                    mCmd1.Parameters["@OfficeWork"].Value = "W";
                                    myDateTimeAdd = new DateTime(Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Year, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Month, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Day, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Intime"])).Hour, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Intime"])).Minute, 0);
                                    mCmd1.Parameters["@EntryDateTime"].Value = myDateTimeAdd;
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                            }
                            else if (Convert.ToString(DsedR.Tables[0].Rows[K]["InOutMode"]) == "O")
                            {
                                WebSwipe = IsSwipeEntryExist(DsedR.Tables[0].Rows[K], "O");
                                if (WebSwipe == false)
                                {
                                    sb = new StringBuilder();
                                    SrNo = DbCommon.GetMaxID("attendence", "SrNo", mProvider);
                                    sb.Append(" INSERT INTO Attendence ");
                                    sb.Append(" (SrNo, emp_code, dt, ");
                                    sb.Append(" in_out, entry_time, OfficeWork,EntryDateTime ) ");
                                    sb.Append(" VALUES ( ");
                                    sb.Append(" ?,?,?,?,?,?,? ) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@dt", OleDbType.Date);
                                    mCmd1.Parameters.Add("@inout", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@entryTime", OleDbType.Date);
                                    mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date);
                                    mCmd1.Parameters["@SrNo"].Value = SrNo;
                                    mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(DsedR.Tables[0].Rows[K]["emp_code"]);
                                    mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]);
                                    mCmd1.Parameters["@inout"].Value = "O";
                                    myDateTime = new DateTime(Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Outtime"]).Year, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Outtime"]).Month, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Outtime"]).Day, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Outtime"])).Hour, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Outtime"])).Minute, 0);
                                    mCmd1.Parameters["@entryTime"].Value = myDateTime;
                                    mCmd1.Parameters["@OfficeWork"].Value = "W";
                                    myDateTimeAdd = new DateTime(Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Year, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Month, Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]).Day, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Outtime"])).Hour, Convert.ToDateTime(Convert.ToString(DsedR.Tables[0].Rows[K]["Outtime"])).Minute, 0);
                                    mCmd1.Parameters["@EntryDateTime"].Value = myDateTimeAdd;
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                            }
                        }
                        else if (Conversion.Val(Convert.ToString(DsedR.Tables[0].Rows[K]["ReqType"])) == 1)
                        {

                            sb = new StringBuilder();
                            // The parameters are cleared before the SET clause is built, because
                            // this statement adds a variable number of them depending on
                            // InOutMode.
                            mCmd1.Parameters.Clear();

                            // Setting DayLock=1 together with the DayLock=0 filter below means a
                            // day is rewritten at most once. Running the same range again leaves
                            // an already locked day untouched. The day is marked 'DP' for a full
                            // portion, with every late mark cleared.
                            sb.Append(" Update DailyAtten set DayLock=1, DAType1='DP', UDAType1='DP', DailyAtten.Portion=1, DAType2='---', UDAType2='---', ");
                            sb.Append("  LateMark=0, LatemarkIn=0, LatemarkOut=0 ");
                            if (Convert.ToString(DsedR.Tables[0].Rows[K]["InOutMode"]) == "B")
                            {
                                sb.Append(" ,InTime = ?, OutTime = ?, InTimeApprov='Y', OutTimeApprov='Y' ");
                                mCmd1.Parameters.Add("@InTime", OleDbType.Date);
                                mCmd1.Parameters.Add("@OutTime", OleDbType.Date);
                                // Unlike the insert branches, the full stored Intime and Outtime
                                // values are written here, seconds included.
                                mCmd1.Parameters["@InTime"].Value = Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Intime"]);
                                mCmd1.Parameters["@OutTime"].Value = Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Outtime"]);
                            }
                            else if (Convert.ToString(DsedR.Tables[0].Rows[K]["InOutMode"]) == "I")
                            {
                                sb.Append(" ,InTime = ?,InTimeApprov='Y' ");
                                mCmd1.Parameters.Add("@InTime", OleDbType.Date);
                                mCmd1.Parameters["@InTime"].Value = Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Intime"]);
                            }
                            else if (Convert.ToString(DsedR.Tables[0].Rows[K]["InOutMode"]) == "O")
                            {
                                sb.Append(" ,OutTime = ?,OutTimeApprov='Y' ");
                                mCmd1.Parameters.Add("@OutTime", OleDbType.Date);
                                mCmd1.Parameters["@OutTime"].Value = Convert.ToDateTime(DsedR.Tables[0].Rows[K]["Outtime"]);

                            }
                            // The WHERE parameters are added after the SET parameters to match the
                            // marker order. For mode "B" the order is InTime, OutTime, emp_code,
                            // dt.
                            sb.Append(" WHERE DayLock=0 and emp_code=? AND dt=? ");
                            mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@dt", OleDbType.Date);
                            mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(DsedR.Tables[0].Rows[K]["emp_code"]);
                            mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(DsedR.Tables[0].Rows[K]["FromDate"]);
                            // CommandText is assigned only after every fragment has been appended,
                            // so the text and the parameter list describe the same statement.
                            mCmd1.CommandText = sb.ToString();
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }
                }
                // Reached once every row has been handled, even if some rows matched no branch or
                // were skipped because their entries already existed.
                return true;
            }
            catch (Exception)
            {
                // The exception is discarded and the remaining rows are not processed. This method
                // does nothing to undo statements already executed for earlier rows.
                return false;
            }
        }
        }
}
