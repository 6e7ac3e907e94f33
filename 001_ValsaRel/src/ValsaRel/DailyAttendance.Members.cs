/*
 * Records one attendance swipe in the Attendence table and exposes the web API paths that save or
 * recalculate a swipe. The constructor builds the database object from the provider string, clears
 * the error state and reads the AllowSeconds setup once. Both SaveAttendence overloads read the
 * fields behind the public properties, so those properties must be set before either call. Each
 * overload builds a positional insert on the shared command, takes the next SrNo, picks the
 * entry_time type and value by database type and runs the insert through objDB. The web API
 * methods copy an AttendanceData into the same properties, then call a shared save or
 * recalculation routine and turn recordStatus and errorMsg into a DBResponse.
 */
using System;
using System.Data;
using System.Text;

using System.Data.OleDb;


using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Web.Mail;
using System.Web.Configuration;
using System.Security.Cryptography;

using WebConnection;
using PelriZa;
using System.Data.Common;
using BridaFen;
using SpineEssData;
using PelriZa.Factory;
using PelriZa.Interface;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        
        public bool doPartialRecalc { get; set; } = false;
        public bool AddSwipeForShortLeave { get; set; } = false;
        public string UtilityTaskId = string.Empty;
        public string UtilityStatus = string.Empty;
        public bool UtilityCancelTask = false;
        DateTime mAttenDate, mEntry_Time;
        /// <summary>
        /// Quoted, comma-separated codes shaped for an SQL IN list; because the quotes are part of
        /// the text, the value has to be concatenated into SQL and cannot be passed as a single
        /// parameter.
        /// </summary>
        const string strLeaveType = "'PL','CL','SL','CO-','OL', 'L1', 'L2', 'L3', 'L4', 'L5', 'LWP','ABS'";

        /// <summary>
        /// One command object shared by every method on this instance; each method calls
        /// GetCommand(ref mCmd1), replaces its text and clears its parameters, so calls on one
        /// instance must not overlap.
        /// </summary>
        OleDbCommand mCmd1 = null;
        OleDbConnection mCon = null;
        String mProvider = "";
        /// <summary>
        /// Both SaveAttendence overloads catch every exception and store it here instead of
        /// rethrowing, so callers learn of a failed insert or recalculation only by checking this
        /// field.
        /// </summary>
        public Exception ex = null;
        IDatabase objDB = null;

        /// <summary>
        /// msrno holds the SrNo given to the row from the latest insert; SaveAttendanceWebApi
        /// returns it as LastAddedSrNo.
        /// </summary>
        int msrno = 0, mEmpCode = 0;
        string In_Out = "", mOfficeWork = "", mUserIPAdd = "";
        string mUserMacName = "", mLoginSysUser = "", mSwipeRequestUserAttenType = string.Empty;
        bool mConsiderSwipeReqUserAttenTypeforRecal = false;
        bool markDefaultDPOnSwipe = false;
        string mEmployeeStatus = string.Empty;
        /// <summary>
        /// objDB must be built before AllowSecondsForAttendance runs, because that query goes
        /// through objDB; any failure in that query leaves AllowSecondsForAtten false.
        /// </summary>
        public DailyAttendance(String mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
            errorMsg = string.Empty;
            recordStatus = 0;
            AllowSecondsForAtten = AllowSecondsForAttendance();
        }
        public int Srno
        {
            get { return msrno; }
            set { msrno = value; }
        }
        public int EmpCode
        {
            get { return mEmpCode; }
            set { mEmpCode = value; }
        }
        public DateTime AttenDate
        {
            get { return mAttenDate; }
            set { mAttenDate = value; }
        }
        public String InOutType
        {
            get { return In_Out; }
            set { In_Out = value; }
        }
        public String OriIn_Out { get; set; }
        public bool AvoidSetupWhileAprReq { get; set; }
        public DateTime EntryTime
        {
            get { return mEntry_Time; }
            set { mEntry_Time = value; }
        }
        public String OfficeWork
        {
            get { return mOfficeWork; }
            set { mOfficeWork = value; }
        }
        public string UserIPAddress
        {
            get { return mUserIPAdd; }
            set { mUserIPAdd = value; }
        }
        public string UserMacName
        {
            get { return mUserMacName; }
            set { mUserMacName = value; }
        }
        public string LoginSysUser
        {
            get { return mLoginSysUser; }
            set { mLoginSysUser = value; }
        }
        public int TimeZoneId { get; set; }
        public string TabName { get; set; }
        public string FieldName { get; set; }
        public string FieldCaption { get; set; }
        public string FieldTitle { get; set; }
        public int IsVisible { get; set; }
        public int OrderNo { get; set; }
        public int ShowTotal { get; set; }
        public string Appr_Remark { get; set; }
        public String CalcDayInst_WebAtten { get; set; }
        /// <summary>
        /// DefaultValueAttribute only informs designers and serializers and does not set the value;
        /// DayLock is 0 because that is the default for a byte.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public byte DayLock { get; set; }
        public GridView gv { get; set; }
        public int recordStatus { get; set; }
        public string errorMsg { get; set; }
        public byte DailyAttenRptType { get; set; }
        public bool AllowSecondsForAtten { get; set; }
        public string SwipeRequestUserAttenType
        {
            get { return mSwipeRequestUserAttenType; }
            set { mSwipeRequestUserAttenType = value; }
        }
        public bool ConsiderSwipeReqUserAttenTypeforRecal
        {
            get { return mConsiderSwipeReqUserAttenTypeforRecal; }
            set { mConsiderSwipeReqUserAttenTypeforRecal = value; }
        }

        public bool deleteAutoShiftForRecal { get; set; }
        public string EmployeeStatus { get { return mEmployeeStatus; } set { mEmployeeStatus = value; } }
        public string EmpImage { get; set; }
        //For CO Plus
        public DataSet dsCoPlus { get; set; }
        public int VehicleId { get; set; }
        public string AF1
        {
            get;set;
        }
        public string AF2
        {
            get; set;
        }
        public string AF3
        {
            get; set;
        }
        public string AF4
        {
            get; set;
        }
        public string AF5
        {
            get; set;
        }

        public string AF6
        {
            get; set;
        }

        public string AF7
        {
            get; set;
        }
        public string AF8
        {
            get; set;
        }
        public string AF9
        {
            get; set;
        }
        public string AF10
        {
            get; set;
        }
        public String SlHlafPayMode
        {
            get;
            set;
        }
        public AttendanceRecalculate objAttendanceRecalculate
        {
            get;
            set;
        }

        public int MacTimeSetupEnabled { get; set; }
        public decimal BodyTemp { get; set; }
        public int ReqFrom { get; set; }
        public int ContainmentZone { get; set; }
        public int AppliedBy { get; set; }
        public int AppliedByEmpCode{ get; set; }
        public bool DoNotSaveBodyTemp { get; set; }
        public AttenCaptureBodyTemp objAttenCaptureBodyTemp { get; set; }
        public string ClientIPAdd { get; set; }
        public int UserLogId { get; set; }
        /// <summary>
        /// Inserts one swipe row from the current field values and, when CalcDayInst_WebAtten is
        /// "Y", recalculates that employee's day; it never throws.
        /// </summary>
        public void SaveAttendence()
        {
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                // Only the time of day is kept, in three forms: tm on the 1900 base date, tmm on
                // the 1899 base date, and a bare TimeSpan. For an entry at 09:15:42, each form
                // holds 09:15:42. The switch below decides which form is sent.
                DateTime tm = new DateTime(1900, 1, 1, EntryTime.Hour, EntryTime.Minute, EntryTime.Second);
                DateTime tmm = new DateTime(1899, 12, 30, mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);

                TimeSpan timeSp = new TimeSpan(mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);

                // OleDb binds ? placeholders by position, not by name, so the parameters below
                // must be added in exactly this column order; the names are used only to look
                // parameters up by indexer.
                sb.Append(" INSERT INTO Attendence (SrNo, emp_code, dt, ");
                sb.Append(" in_out, entry_time, OfficeWork,UserIPAdd,UserMacName,LoginSysUser) VALUES (");
                sb.Append(" ?, ?, ?, ?, ?, ?, ?, ?, ? ) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@in_out", OleDbType.VarChar);
                // Database type 1 gets a DBTime parameter and types 2 to 4 get DBTimeStamp. The
                // value switch below must match this: type 1 sends the TimeSpan, types 2 and 4
                // send the 1900-based DateTime and type 3 sends the 1899-based one.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 1:
                        mCmd1.Parameters.Add("@entry_time", OleDbType.DBTime);
                        break;
                    case 2:
                    case 3:
                    case 4:
                        mCmd1.Parameters.Add("@entry_time", OleDbType.DBTimeStamp);
                        break;
                }
                mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@LoginSysUser", OleDbType.VarChar);
                // The value from GetMaxID becomes the new row's SrNo and is also kept in msrno; it
                // is read just before the insert, not inside it.
                msrno = WebConnection.DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                mCmd1.Parameters["@SrNo"].Value = msrno;
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@dt"].Value = mAttenDate;
                mCmd1.Parameters["@in_out"].Value = In_Out;
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 1:
                        mCmd1.Parameters["@entry_time"].Value = timeSp;
                        break;
                    case 2:
                    case 4:
                        mCmd1.Parameters["@entry_time"].Value = tm;
                        break;
                    case 3:
                        mCmd1.Parameters["@entry_time"].Value = tmm;
                        break;
                }
                mCmd1.Parameters["@OfficeWork"].Value = mOfficeWork;
                mCmd1.Parameters["@UserIPAdd"].Value = mUserIPAdd;
                mCmd1.Parameters["@UserMacName"].Value = mUserMacName;
                mCmd1.Parameters["@LoginSysUser"].Value = mLoginSysUser;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // The ?? "" guards against a null setting. Only the exact, case-sensitive "Y"
                // starts recalculation, and that happens only after the insert succeeded, because
                // a failed insert jumps straight to the catch.
                if (Convert.ToString(CalcDayInst_WebAtten ?? "") == "Y")
                {
                    UpdateDailyAttendance(mEmpCode, mAttenDate, In_Out);
                }
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Runs the same insert as the parameterless overload, but never recalculates the day,
        /// whatever CalcDayInst_WebAtten holds.
        /// </summary>
        public void SaveAttendence(string mFilter)
        {
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                DateTime tm = new DateTime(1900, 1, 1, EntryTime.Hour, EntryTime.Minute, EntryTime.Second);
                DateTime tmm = new DateTime(1899, 12, 30, mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);

                TimeSpan timeSp = new TimeSpan(mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);

                sb.Append(" INSERT INTO Attendence (SrNo, emp_code, dt, ");
                sb.Append(" in_out, entry_time, OfficeWork,UserIPAdd,UserMacName,LoginSysUser ) VALUES (");
                sb.Append(" ?, ?, ?, ?, ?, ?, ?, ?, ? ) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@in_out", OleDbType.VarChar);
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 1:
                        mCmd1.Parameters.Add("@entry_time", OleDbType.DBTime);
                        break;
                    case 2:
                    case 3:
                    case 4:
                        mCmd1.Parameters.Add("@entry_time", OleDbType.DBTimeStamp);
                        break;
                }
                mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@LoginSysUser", OleDbType.VarChar);
                msrno = WebConnection.DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                mCmd1.Parameters["@SrNo"].Value = msrno;
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@dt"].Value = mAttenDate;
                mCmd1.Parameters["@in_out"].Value = In_Out;
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 1:
                        mCmd1.Parameters["@entry_time"].Value = timeSp;
                        break;
                    case 2:
                    case 4:
                        mCmd1.Parameters["@entry_time"].Value = tm;
                        break;
                    case 3:
                        mCmd1.Parameters["@entry_time"].Value = tmm;
                        break;
                }
                mCmd1.Parameters["@OfficeWork"].Value = mOfficeWork;
                mCmd1.Parameters["@UserIPAdd"].Value = mUserIPAdd;
                mCmd1.Parameters["@UserMacName"].Value = mUserMacName;
                mCmd1.Parameters["@LoginSysUser"].Value = mLoginSysUser;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e1)
            {
                ex = e1;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Reads the AllowSeconds row for DefaultSett from UserSetup and returns true only when its
        /// SetupValue is "1". A null reader, no rows, any other value or any exception all give
        /// false.
        /// </summary>
        public bool AllowSecondsForAttendance()
        {
            DbDataReader rsObj = null;
            
            try
            {
                bool isSeconds = false;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT SetupType, SetupValue, DisplayValue ");
                sb.Append(" FROM UserSetup ");
                sb.Append(" WHERE SetupType = 'AllowSeconds' AND DisplayValue = 'DefaultSett' ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                rsObj = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (rsObj != null)
                {
                    if (rsObj.HasRows == true)
                    {
                        // Only the first matching row is read; any further rows are ignored.
                        rsObj.Read();
                        // Appending "" turns a DBNull SetupValue into an empty string, so a null
                        // setting compares as not "1" instead of failing the conversion.
                        if (Convert.ToString(rsObj["SetupValue"] + "") == "1")
                        {
                            isSeconds = true;
                        }
                    }
                    rsObj.Close();
                }
                return isSeconds;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Closes the reader when the exception path left it open; on the normal path it
                // was already closed above, and IsClosed prevents a second close.
                if (rsObj != null)
                {
                    if (rsObj.IsClosed == false)
                        rsObj.Close();
                }
            }
        }
        /// <summary>
        /// Saves a swipe sent through the web API. The properties are filled from the request,
        /// SaveAttendenceNew runs, and its result is read back from recordStatus and msrno.
        /// </summary>
        public DBResponse SaveAttendanceWebApi(AttendanceData objAttendanceData)
        {
            DBResponse objDBResponse = new DBResponse();
            try
            {
                AssignDailyAttendancePropertiesWebApi(objAttendanceData);
                SaveAttendenceNew();
                // Success means recordStatus is at least 1. For example, 0 gives IsSuccess false
                // with SrNo 0, and 1 gives IsSuccess true with the current msrno. recordStatus was
                // first seeded from the request, so its final value depends on what
                // SaveAttendenceNew writes.
                objDBResponse.IsSuccess = recordStatus < 1 ? false : true;
                objDBResponse.LastAddedSrNo = recordStatus < 1 ? 0 : msrno;
                objDBResponse.Message = errorMsg;
                objDBResponse.RecordAffected = recordStatus;
            }
            catch (Exception ex)
            {
                objDBResponse.IsSuccess = false;
                objDBResponse.LastAddedSrNo = 0;
                objDBResponse.Message = ex.Message;
                // -100 marks an exception raised during a save, which separates it from the -200
                // used by the recalculation path.
                objDBResponse.RecordAffected = -100;
            }
            return objDBResponse;
        }
        /// <summary>
        /// Copies the request into the public properties, so the save and recalculation routines
        /// read it through the same fields as the non-API callers. errorMsg and recordStatus are
        /// also seeded from the request, not reset.
        /// </summary>
        private void AssignDailyAttendancePropertiesWebApi(AttendanceData objAttendanceData)
        {
            OfficeWork = objAttendanceData.OfficeWork;
            UserMacName = objAttendanceData.UserMacName;
            UserIPAddress = objAttendanceData.UserIPAdd;
            LoginSysUser = objAttendanceData.LoginSysUser;
            EmpCode = objAttendanceData.Emp_Code;
            AttenDate = objAttendanceData.Dt;
            InOutType = objAttendanceData.In_Out;
            EntryTime = objAttendanceData.Entry_Time;
            OriIn_Out = objAttendanceData.OriIn_Out;
            errorMsg = objAttendanceData.ErrorMsg;
            recordStatus = objAttendanceData.RecordStatus;
        }
        /// <summary>
        /// Recalculates one employee's day from a web API request after normalising the entry time
        /// to whole minutes.
        /// </summary>
        public DBResponse RecalculateAttendanceWebApi(AttendanceData objAttendanceData)
        {
            DBResponse objDBResponse = new DBResponse();
            try
            {
                AssignDailyAttendancePropertiesWebApi(objAttendanceData);
                // When seconds are not allowed, the seconds are dropped, so 09:15:50 becomes
                // 09:15:00. When they are allowed, the time is rounded to the nearest minute with
                // 30 rounding up, so 09:15:30 becomes 09:16:00 and 09:15:29 becomes 09:15:00.
                if (AllowSecondsForAtten == false)
                {
                    mEntry_Time = new DateTime(mEntry_Time.Year, mEntry_Time.Month, mEntry_Time.Day, mEntry_Time.Hour, mEntry_Time.Minute, 0);
                }
                else
                {
                    if (mEntry_Time.Second >= 30)
                    {
                        mEntry_Time = new DateTime(mEntry_Time.Year, mEntry_Time.Month, mEntry_Time.Day, mEntry_Time.Hour, mEntry_Time.Minute, 0).AddMinutes(1);
                    }
                    else
                    {
                        mEntry_Time = new DateTime(mEntry_Time.Year, mEntry_Time.Month, mEntry_Time.Day, mEntry_Time.Hour, mEntry_Time.Minute, 0);
                    }
                }
                // Drops any time part from the attendance date so it can act as a pure day key.
                mAttenDate = new DateTime(mAttenDate.Year, mAttenDate.Month, mAttenDate.Day, 0, 0, 0);
                // The time passed here takes its date from AttenDate and only its hour and minute
                // from EntryTime, which returns the rounded mEntry_Time. For example, 23:59:45
                // with seconds allowed rounds to 00:00 on the next day, but the value passed is
                // 00:00 on AttenDate.
                UpdateDailyAttendance2015(mEmpCode, mAttenDate, In_Out, new DateTime(mAttenDate.Year, mAttenDate.Month, mAttenDate.Day, EntryTime.Hour, EntryTime.Minute, 0), null, null, false);
                // Success is judged only by errorMsg being empty or whitespace after the
                // recalculation; RecordAffected and LastAddedSrNo are always 0 on this path.
                objDBResponse.IsSuccess = Convert.ToString(errorMsg ?? "").Trim() == string.Empty ? true : false;
                objDBResponse.LastAddedSrNo = 0;
                objDBResponse.Message = errorMsg;
                objDBResponse.RecordAffected = 0;
            }
            catch(Exception ex)
            {
                objDBResponse.IsSuccess = false;
                objDBResponse.LastAddedSrNo = 0;
                objDBResponse.Message = ex.Message;
                // -200 marks an exception raised during recalculation.
                objDBResponse.RecordAffected = -200;
            }
            return objDBResponse;
        }
    }
}
