/*
 * Saves a mobile punch and provides the checks and lookups around attendance: locked days,
 * sandwich settings on grades, attendance-type use and uniqueness, in/out codes, autocomplete
 * lists, and the shift restriction for auto shifts. The save rounds the punch time and inserts the
 * Attendence row under a lock that keeps taking the SrNo and the insert together. It can store the
 * photo under the same SrNo, and it recomputes daily attendance unless the punch is flagged 'Y'.
 * Most methods share the class's command, builder and database object, close any reader in
 * finally, and return false, null or "" instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using TorriTix;
using WebConnection;
using PelriZa.Interface;
using PelriZa.Factory;
using System.Web;
using System.Data.Common;
using BridaFen;
using HRUserSetup;
using System.Web.UI;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Because the lock is static, one lock covers every DailyAttendance object in the process.
        /// It keeps the SrNo taken from DbCommon.GetMaxID and the insert that uses it in one
        /// critical section. As a result, two saves here cannot interleave between reading the id
        /// and writing the row.
        /// </summary>
        private static readonly object mMobileAttenSaveLock = new object();

        /// <summary>
        /// Returns true when DailyAtten has a locked day (DayLock=1) for the employee inside one
        /// transaction row's date range. TableName, Transcolumnname and the two date column names
        /// are put into two scalar subqueries that fetch the row's start and end dates by its key.
        /// AppID is bound twice, once per subquery, under distinct names. For example, a row from
        /// the 3rd to the 5th with only the 4th locked returns true. Any error, such as a subquery
        /// returning several rows, returns false.
        /// </summary>
        public bool chkIsDayLock(int AppID, int mEmpCode, string TableName, string Transcolumnname, string dt1columnname, string dt2columnname)
        {
            DbDataReader mDataReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                bool isdaylock = false;
                sb = new StringBuilder();
                sb.Append(" SELECT srno ");
                sb.Append(" FROM DailyAtten ");
                sb.Append(" WHERE  DayLock=1 ");
                sb.Append(" AND emp_code=? ");
                sb.Append(" AND Dt>=(SELECT  " + dt1columnname + " FROM " + TableName + " WHere " + Transcolumnname + " = ? )");
                sb.Append(" AND Dt<=(SELECT  " + dt2columnname + " FROM " + TableName + " WHere " + Transcolumnname + " = ? )  ");


                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@" + Transcolumnname + "", OleDbType.Integer).Value = AppID;
                mCmd1.Parameters.Add("@" + Transcolumnname + "1", OleDbType.Integer).Value = AppID;

                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader != null)
                {
                    if (mDataReader.HasRows)
                    {
                        isdaylock = true;
                    }
                    mDataReader.Close();
                }
                return isdaylock;

            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                        mDataReader.Close();
                }
            }
        }

        /// <summary>
        /// When the setting Atten_BetweenWOPH is "1", finds grades used by active employees
        /// (empstatus 'A', narrowed by pfilter) that leave any of the eleven sand columns blank or
        /// null. Each such grade makes the method return false and appends ", " plus its gr_code to
        /// pGradeName, so "" with grades G1 and G2 becomes ", G1, G2". When the setting is anything
        /// else it returns true. pfilter goes inside the empinfo subquery, so it must start with
        /// AND. An error returns false, and pGradeName may already be partly filled.
        /// </summary>
        public bool isSandWichLeavesAssigned(ref String pGradeName, string pfilter)
        {
            DbDataReader mDataReader = null;
            try
            {
                bool isSandWichLeavesAssigned = true;

                BraneBex.GetCommand(ref mCmd1);
                PayslipUserSetUp ObjPayslipUserSetup = null;
                ObjPayslipUserSetup = new PayslipUserSetUp(mProvider);
                ObjPayslipUserSetup.getAttendanceSetting();

                if (ObjPayslipUserSetup.Atten_BetweenWOPH == "1")
                {

                    sb = new StringBuilder();
                    sb.Append(" SELECT leave_info.gr_code FROM leave_info INNER JOIN leave_info_extn ");
                    sb.Append(" ON Leave_info.gr_code = Leave_info_extn.gr_code ");
                    sb.Append(" WHERE ( ");
                    sb.Append(" sk_sand = '' OR priv_sand = '' OR cas_sand = '' OR com_sand = '' OR oth_sand = '' OR l1_sand = '' OR l2_sand = '' OR l3_sand = '' OR ");
                    sb.Append(" l4_sand = '' OR l5_sand = '' OR Lwp_sand  = '' ");
                    sb.Append(" OR sk_sand IS NULL OR priv_sand  IS NULL OR cas_sand  IS NULL OR com_sand IS NULL OR oth_sand  IS NULL OR ");
                    sb.Append(" l1_sand IS NULL OR l2_sand IS NULL OR l3_sand IS NULL OR l4_sand  IS NULL OR l5_sand IS NULL OR Lwp_sand IS NULL ");
                    sb.Append(" ) and Leave_info.gr_code in ( Select distinct gr_code from empinfo where  empstatus='A' ");
                    sb.Append(pfilter);
                    sb.Append(" )  ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDataReader != null)
                    {
                        if (mDataReader.HasRows)
                        {
                            while (mDataReader.Read())
                            {
                                isSandWichLeavesAssigned = false;
                                pGradeName = pGradeName + ", " + mDataReader["gr_code"].ToString();
                            }
                        }

                        mDataReader.Close();
                    }
                }

                return isSandWichLeavesAssigned;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Reports whether an attendance type code is already in use. It checks DailyAtten's
        /// DAType1 or DAType2 first and LeaveTrans.AppType only if the first check finds nothing.
        /// The first reader is closed before the variable is reused, and finally closes whichever
        /// reader is still open. An error returns false, the same as not in use.
        /// </summary>
        public bool CheckAttenTypeEntryExists(string UAttenType)
        {
            DbDataReader mDataReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                bool isEntryExist = false;
                sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT DAType1,DAType2 FROM dailyatten ");
                sb.Append(" WHERE (DAType1= ? OR DAType2= ?) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DAType1", OleDbType.VarChar).Value = UAttenType;
                mCmd1.Parameters.Add("@DAType2", OleDbType.VarChar).Value = UAttenType;

                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader != null)
                {
                    if (mDataReader.HasRows)
                    {
                        isEntryExist = true;
                    }

                    mDataReader.Close();
                }

                if (isEntryExist == false)
                {
                    sb.Clear();
                    sb.Append(" SELECT DISTINCT AppType,UserAppType FROM leavetrans ");
                    sb.Append(" WHERE AppType= ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@AppType", OleDbType.VarChar).Value = UAttenType;

                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDataReader != null)
                    {
                        if (mDataReader.HasRows)
                        {
                            isEntryExist = true;
                        }

                        mDataReader.Close();
                    }
                }


                return isEntryExist;


            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }



        /// <summary>
        /// Returns false when another AttenTypeMaster row, with a different AttenTypeId, already
        /// has this UserAttenType, so editing a row never conflicts with itself. An id that matches
        /// no row checks against every row. An error also returns false.
        /// </summary>
        public bool ValidateAttenType(string UAttenType, int AttenTypeId)
        {
            DbDataReader mDataReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                bool isValid = true;
                sb = new StringBuilder();
                sb.Append(" Select AttenTypeId From AttenTypeMaster  ");
                sb.Append(" Where UserAttenType = ? And AttenTypeId <> ? ");


                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@UserAttenType", OleDbType.VarChar).Value = UAttenType;
                mCmd1.Parameters.Add("@AttenTypeId", OleDbType.Integer).Value = AttenTypeId;

                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader != null)
                {
                    if (mDataReader.HasRows)
                    {
                        isValid = false;
                    }
                    mDataReader.Close();
                }

                return isValid;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }



        /// <summary>
        /// Lists each distinct In_Out code with a display name: 'I' shows as In, 'O' as Out, and
        /// any other code, such as 'Y' or 'X', shows as the code itself. Returns null on error.
        /// </summary>
        public DataTable GetInOutList()
        {
            try
            {
                DataTable dataTable = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT In_Out, CASE WHEN In_Out='I' THEN 'In' WHEN In_Out='O' THEN 'Out' ");
                sb.Append(" ELSE In_Out END In_OutName ");
                sb.Append(" FROM attendence ORDER BY In_Out ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dataTable = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dataTable;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        //Get IP Address Lsit for Attendance Search
        public static List<string> GetIPAddressList(string prefixText, string mProvider)
        {
            DbDataReader mDataReader = null;
            try
            {
                // As a static method it builds its own database object from mProvider and its own
                // command instead of using the class members, so it needs no DailyAttendance
                // object.
                IDatabase objDB = GalroNor.CreateFactory(mProvider);
                OleDbCommand mCmd1 = null;
                BraneBex.GetCommand(ref mCmd1);

                StringBuilder sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT UserIPAdd FROM attendence ");
                sb.Append(" WHERE UserIPAdd LIKE ? ");
                sb.Append(" ORDER BY UserIPAdd ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The text is matched as a prefix, so "10." becomes "10.%", and any % or _ in
                // prefixText also acts as a wildcard. No match gives an empty list, and an error
                // gives null.
                mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar).Value = prefixText + "%";

                List<string> customers = new List<string>();
                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader != null)
                {
                    if (mDataReader.HasRows)
                    {
                        while (mDataReader.Read())
                        {
                            customers.Add(mDataReader["UserIPAdd"].ToString());
                        }
                    }
                    mDataReader.Close();
                }
                return customers;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }
        //Get Machine Name Lsit for Attendance Search
        public static List<string> GetMachineNameList(string prefixText, string mProvider)
        {
            DbDataReader mDataReader = null;
            try
            {
                // Works the same as the IP lookup, over distinct UserMacName values: prefix match,
                // an empty list when nothing matches, and null on error.
                IDatabase objDB = GalroNor.CreateFactory(mProvider);
                OleDbCommand mCmd1 = null;
                BraneBex.GetCommand(ref mCmd1);

                StringBuilder sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT UserMacName FROM attendence ");
                sb.Append(" WHERE UserMacName LIKE ? ");
                sb.Append(" ORDER BY UserMacName ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar).Value = prefixText + "%";

                List<string> customers = new List<string>();
                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader != null)
                {
                    if (mDataReader.HasRows)
                    {
                        while (mDataReader.Read())
                        {
                            customers.Add(mDataReader["UserMacName"].ToString());
                        }
                    }
                    mDataReader.Close();
                }

                return customers;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }

        //Lock Employee Attendance Records By Emp Code
        public bool LockEmpAtten(IDatabase pObjDB, OleDbCommand pCmd, int pEmpCode, DateTime pDate)
        {
            // Sets daylock=1 on the employee's DailyAtten row for the date through the caller's
            // pObjDB.ExecTrans and pCmd. The text and parameters already on pCmd are overwritten.
            // True only means no exception occurred, so a date with no row also returns true.
            try
            {
                pCmd.CommandText = "Update DailyAtten Set daylock=1 Where Emp_Code=? AND Dt=? ";
                pCmd.Parameters.Clear();
                pCmd.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = pEmpCode;
                pCmd.Parameters.Add("@Dt", OleDbType.Date).Value = pDate;

                pObjDB.ExecTrans(pCmd.CommandText, pCmd.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Get Auto Shifts for Employee
        /// </summary>
        /// <param name="pEmpCode"></param>
        /// <returns></returns>
        public string GetEmployeeAutoShifts(int pEmpCode, string AutoShiftFor)
        {
            // Builds a SQL fragment that limits shifts for auto shift: " AND Shifts.ShiftId
            // IN(...)", or "" for no limit. AutoShiftFor "Swipe" or "Atten" picks which setting
            // must be "Y"; any other value, or a setting not "Y", returns "". ShiftRestrictMaster
            // then selects the shift column and the employee's matching value. Errors return "".
            try
            {
                OleDbCommand mCmd = null;
                DataTable mDataTable = new DataTable();
                string ShiftRestrictMaster = "";
                string ShiftRestrictBy = "";
                string EmployeeMasterValue = "";
                string ShiftMasterSelectedValues = "";
                string AllowShiftView = "";
                PayslipUserSetUp objPayslipUserSetup = new PayslipUserSetUp(mProvider);
                objPayslipUserSetup.GetAttenSett();
                if (AutoShiftFor == "Swipe")
                {
                    AllowShiftView = Convert.ToString(objPayslipUserSetup.AllowShiftSelectForRegularization == null ? "" : objPayslipUserSetup.AllowShiftSelectForRegularization);
                }
                else if (AutoShiftFor == "Atten")
                {
                    AllowShiftView = Convert.ToString(objPayslipUserSetup.MasterFilterForEmpAutoShift == null ? "" : objPayslipUserSetup.MasterFilterForEmpAutoShift);
                }
                if (AllowShiftView == "Y")
                {
                    ShiftRestrictMaster = Convert.ToString(objPayslipUserSetup.ShiftRestrictMaster == null ? "" : objPayslipUserSetup.ShiftRestrictMaster);
                    EmpInfo objEmpInfo = new EmpInfo(mProvider);
                    objEmpInfo.CallFill_EmpInfo(pEmpCode);

                    if (ShiftRestrictMaster == "Grade")
                    {
                        ShiftRestrictBy = "AllowGrade";
                        EmployeeMasterValue = Convert.ToString(objEmpInfo.Grade == null ? "" : objEmpInfo.Grade);
                    }
                    else if (ShiftRestrictMaster == "Branch")
                    {
                        ShiftRestrictBy = "AllowBranch";
                        EmployeeMasterValue = Convert.ToString(objEmpInfo.Branch == null ? "" : objEmpInfo.Branch);
                    }
                    else if (ShiftRestrictMaster == "Department")
                    {
                        ShiftRestrictBy = "AllowDept";
                        EmployeeMasterValue = Convert.ToString(objEmpInfo.Dept == null ? "" : objEmpInfo.Dept);
                    }
                    else if (ShiftRestrictMaster == "Division")
                    {
                        ShiftRestrictBy = "AllowDivision";
                        EmployeeMasterValue = Convert.ToString(objEmpInfo.DivisionId == null ? "" : objEmpInfo.DivisionId + "");
                    }
                    else if (ShiftRestrictMaster == "Designation")
                    {
                        ShiftRestrictBy = "AllowDesig";
                        EmployeeMasterValue = Convert.ToString(objEmpInfo.DesigId == null ? "" : objEmpInfo.DesigId + "");
                    }
                    else if (ShiftRestrictMaster == "Unit")
                    {
                        ShiftRestrictBy = "AllowUnit";
                        EmployeeMasterValue = Convert.ToString(objEmpInfo.UnitId == null ? "" : objEmpInfo.UnitId + "");
                    }
                    else if (ShiftRestrictMaster == "Category")
                    {
                        ShiftRestrictBy = "AllowCategory";
                        EmployeeMasterValue = Convert.ToString(objEmpInfo.CategoryId == null ? "" : objEmpInfo.CategoryId + "");
                    }
                    else if (ShiftRestrictMaster == "Group")
                    {
                        ShiftRestrictBy = "AllowGroup";
                        EmployeeMasterValue = Convert.ToString(objEmpInfo.GroupId == null ? "" : objEmpInfo.GroupId + "");
                    }
                    else
                    {
                        ShiftRestrictBy = string.Empty;
                        EmployeeMasterValue = string.Empty;
                    }

                    // Both a known master and a non-empty employee value are needed. Otherwise
                    // ShiftMasterSelectedValues stays "" and the method returns "".
                    if (ShiftRestrictBy != string.Empty && EmployeeMasterValue != string.Empty)
                    {
                        StringBuilder mSb = new StringBuilder();
                        mSb.Append(" SELECT ShiftId FROM Shifts WHERE ");

                        // A shift qualifies when its list column contains the value or is NULL,
                        // and it must also have ForAutoShift=1. An empty-string list matches
                        // neither SELECT. SQL Server uses len and Access/MySQL use length for the
                        // non-empty test.
                        switch (BraneBex.GDatabaseType)
                        {
                            case (int)BraneBex.GetDatabaseType.SqlServer:
                                mSb.Append(" len(");
                                break;
                            case (int)BraneBex.GetDatabaseType.MsAccess:
                            case (int)BraneBex.GetDatabaseType.MySQL:
                                mSb.Append(" length(");
                                break;
                            default:
                                break;
                        }
                        mSb.Append(ShiftRestrictBy);
                        mSb.Append(")>0 AND ");
                        mSb.Append(ShiftRestrictBy);
                        mSb.Append(" like ? ");
                        mSb.Append(" AND ForAutoShift=1 ");
                        mSb.Append(" UNION ");
                        mSb.Append(" SELECT ShiftId FROM Shifts WHERE ");
                        mSb.Append(ShiftRestrictBy);
                        mSb.Append(" is null ");
                        mSb.Append(" AND ForAutoShift=1 ");

                        BraneBex.GetCommand(ref mCmd);
                        mCmd.CommandText = mSb.ToString();
                        mCmd.Parameters.Clear();
                        // The value is wrapped in commas, so stored lists need leading and
                        // trailing commas. ",2,5," matches value 5 through "%,5,%", but "2,5" does
                        // not, and 5 never matches 15.
                        mCmd.Parameters.Add("@" + ShiftRestrictBy, OleDbType.VarChar).Value = "%," + EmployeeMasterValue + ",%";
                        mDataTable = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters));
                        if (mDataTable != null)
                        {
                            if (mDataTable.Rows.Count > 0)
                            {
                                for (int i = 0; i < mDataTable.Rows.Count; i++)
                                {
                                    if (ShiftMasterSelectedValues == string.Empty)
                                    {
                                        ShiftMasterSelectedValues = Convert.ToString(mDataTable.Rows[i]["ShiftId"].ToString());   //Shift Ids
                                    }
                                    else
                                    {
                                        ShiftMasterSelectedValues = ShiftMasterSelectedValues + "," + Convert.ToString(mDataTable.Rows[i]["ShiftId"].ToString());
                                    }

                                }

                            }
                        }
                        // When the restriction applies but no shift qualifies, "0" gives " AND
                        // Shifts.ShiftId IN(0)" rather than no restriction. Rows 3 and 7 give "
                        // AND Shifts.ShiftId IN(3,7)".
                        if (ShiftMasterSelectedValues == string.Empty)
                        {
                            ShiftMasterSelectedValues = "0";
                        }

                    }
                    if (ShiftMasterSelectedValues != string.Empty)
                    {
                        ShiftMasterSelectedValues = " AND Shifts.ShiftId IN(" + ShiftMasterSelectedValues + ")";
                    }
                }

                return ShiftMasterSelectedValues;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }




        //*** @MobEmpRemark, @TimezoneId, BodyTemp added to the attendance module 
        #region  SAVE MOBILE ATTENDANCE WITH LOCATION
        public void SaveAttendenceNewFromMobile()
        {
            // Inserts one mobile punch from the class's fields, can store its photo, and
            // recomputes daily attendance. It returns nothing: a failure sets errorMsg and stops,
            // so callers must read errorMsg afterwards. A failed main insert skips both the photo
            // and the daily update.
            try
            {
                // When AllowSecondsForAtten is false, seconds are dropped, so 09:15:45 becomes
                // 09:15:00. When it is true, they are rounded to the nearest minute: 09:15:30
                // becomes 09:16:00 and 09:15:29 becomes 09:15:00. Either way the stored time has
                // zero seconds.
                if (!AllowSecondsForAtten)
                {
                    mEntry_Time = new DateTime(mEntry_Time.Year, mEntry_Time.Month, mEntry_Time.Day, mEntry_Time.Hour, mEntry_Time.Minute, 00);
                }
                else
                {
                    if (mEntry_Time.Second >= 30)
                    {
                        mEntry_Time = new DateTime(mEntry_Time.Year, mEntry_Time.Month, mEntry_Time.Day, mEntry_Time.Hour, mEntry_Time.Minute, 00).AddMinutes(1);
                    }
                    else
                    {
                        mEntry_Time = new DateTime(mEntry_Time.Year, mEntry_Time.Month, mEntry_Time.Day, mEntry_Time.Hour, mEntry_Time.Minute, 00);
                    }
                }
                // mAttenDate is cut to midnight so the dt column holds a plain day.
                mAttenDate = new DateTime(mAttenDate.Year, mAttenDate.Month, mAttenDate.Day, 00, 00, 00);
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                // The time of day is shaped per database. SQL Server gets a TimeSpan bound as
                // DBTime, and MySQL gets a DateTime on 1 Jan 1900. Access gets a DateTime on 30
                // Dec 1899, its zero date, so only the time part carries meaning.
                DateTime dtEntryTime = new DateTime(1900, 1, 1, mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);
                DateTime dtEntryTimeAccess = new DateTime(1899, 12, 30, mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);
                TimeSpan mTimeOfEntryTime = new TimeSpan(mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);


                sb.Append(" INSERT INTO Attendence (SrNo, emp_code, dt, ");
                sb.Append(" in_out, entry_time, OfficeWork,UserIPAdd,UserMacName,LoginSysUser, EntryDateTime, OriIn_out, MobEmpRemark,TimeZoneId,ReqFrom ");
                sb.Append(" ,BodyTemp  "); //On 2021-08-24
                sb.Append(" ) VALUES (  ");
                // Fifteen placeholders match fifteen columns, and the parameters below are added
                // in the same order. Their values are set later by name, so only the Add order
                // matters.
                sb.Append(" ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,?, ? ,?, ?, ? ) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                
                mCmd1.Parameters.Add("@in_out", OleDbType.VarChar);
                // The entry_time parameter type must match the value the second switch, inside the
                // lock, assigns for the same database.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        mCmd1.Parameters.Add("@entry_time", OleDbType.DBTime);
                        break;
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        mCmd1.Parameters.Add("@entry_time", OleDbType.DBTimeStamp);
                        break;
                }
                mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@LoginSysUser", OleDbType.VarChar);
                mCmd1.Parameters.Add("@entryDatetime", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@OriIn_Out", OleDbType.VarChar); //For Gatepass
                mCmd1.Parameters["@OriIn_Out"].IsNullable = true;

                //Emp Remark on 12th Apr 2019
                mCmd1.Parameters.Add("@MobEmpRemark", OleDbType.VarChar);


                //for time zone
                mCmd1.Parameters.Add("@TimezoneId", OleDbType.Integer);
                mCmd1.Parameters.Add("@ReqFrom", OleDbType.Integer);
                //Body Temp on 24th Aug 2021
                mCmd1.Parameters.Add("@BodyTemp", OleDbType.Decimal);

                // The lock covers only taking the SrNo and the insert. The photo insert and daily
                // update run after release and use msrno, which holds this save's id.
                lock (mMobileAttenSaveLock)
                {
                msrno = DbCommon.GetMaxID("Attendence", "SrNo", mProvider);

                mCmd1.Parameters["@SrNo"].Value = msrno;                           //SrNo
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;                   //EmpCode

                mCmd1.Parameters["@dt"].Value = mAttenDate;    //Attend Date                                 
                mCmd1.Parameters["@in_out"].Value = In_Out;    //Attend Type In Out 
                mCmd1.Parameters["@MobEmpRemark"].Value = MobEmpRemark;    //Employee Remark
                mCmd1.Parameters["@TimezoneId"].Value = TimeZoneId;    //Time Zone 
                mCmd1.Parameters["@ReqFrom"].IsNullable = true;
                mCmd1.Parameters["@BodyTemp"].IsNullable = true;
                // Conversion.Val reads a number from ReqFrom's text, so 0, an empty string or
                // non-numeric text all give 0 and store NULL. Such rows are left out of lists
                // filtered on reqfrom=3.
                if (Conversion.Val(ReqFrom) == 0)
                    mCmd1.Parameters["@ReqFrom"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@ReqFrom"].Value = ReqFrom;
                if(DoNotSaveBodyTemp == true)
                    mCmd1.Parameters["@BodyTemp"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@BodyTemp"].Value = BodyTemp;
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        mCmd1.Parameters["@entry_time"].Value = mTimeOfEntryTime;   //Time of In Out 
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        mCmd1.Parameters["@entry_time"].Value = dtEntryTime;   //Time of In Out 
                        break;
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        mCmd1.Parameters["@entry_time"].Value = dtEntryTimeAccess;   //Time of In Out 
                        break;
                }
                mCmd1.Parameters["@OfficeWork"].Value = mOfficeWork;              //Official Work 
                mCmd1.Parameters["@UserIPAdd"].Value = mUserIPAdd;                 //User IP Address
                mCmd1.Parameters["@UserMacName"].Value = mUserMacName;             //User Machine Name  
                // EntryDateTime combines the attendance date with the rounded hour and minute and
                // zero seconds; 5 Mar with 09:16 gives 5 Mar 09:16:00. ApproveMobileIORequest
                // later matches the row on this exact value.
                mCmd1.Parameters["@LoginSysUser"].Value = mLoginSysUser;           //Login System User
                mCmd1.Parameters["@entryDatetime"].Value = new DateTime(mAttenDate.Year, mAttenDate.Month, mAttenDate.Day, mEntry_Time.Hour, mEntry_Time.Minute, 00);  //Date Time of punching in case of manual attendance entry it will be today's date with current time 


                // A null or empty OriIn_Out stores NULL. Approval copies this column back into
                // in_out.
                if (Convert.ToString(OriIn_Out == null ? "" : OriIn_Out) != "")
                {
                    mCmd1.Parameters["@OriIn_Out"].Value = OriIn_Out;
                }
                else
                {
                    mCmd1.Parameters["@OriIn_Out"].Value = DBNull.Value;
                }

                recordStatus = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
                // Returning here skips the photo and the daily update, and errorMsg is the only
                // sign of failure.
                if (recordStatus < 1)
                {
                    errorMsg = "Error can not add Attendance Details.";
                    return;
                }

                PayslipUserSetUp objPayslipUserSetup = new PayslipUserSetUp(mProvider);
                objPayslipUserSetup.GetAttenSett();
                // The photo is stored only when SaveEmpImgMobile is "Y" and EmpImage is not blank
                // after trimming. It reuses msrno, so the approval lists can join Attendence_img
                // on SrNo. A failed photo insert sets errorMsg and returns after the punch is
                // saved, which skips the daily update.
                if (Convert.ToString(objPayslipUserSetup.SaveEmpImgMobile == null ? "" : objPayslipUserSetup.SaveEmpImgMobile) == "Y" && Convert.ToString(EmpImage == null ? "" : EmpImage).Trim() != "")
                {
                    sb.Clear();
                    sb.Append(" INSERT INTO Attendence_img (SrNo, emp_code, dt,EmpImage) ");
                    sb.Append(" VALUES (?, ?, ?, ? ) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@EmpImage", OleDbType.VarChar);

                    mCmd1.Parameters["@SrNo"].Value = msrno;                           //SrNo
                    mCmd1.Parameters["@emp_code"].Value = mEmpCode;                   //EmpCode

                    mCmd1.Parameters["@dt"].Value = mAttenDate;
                    mCmd1.Parameters["@EmpImage"].Value = EmpImage;

                    recordStatus = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    if (recordStatus < 1)
                    {
                        errorMsg = "Error can not add Image.";
                        return;
                    }
                }


                // A punch flagged 'Y' waits for approval, so daily attendance is left unchanged.
                // ApproveMobileIORequest later restores the original flag and calls
                // UpdateDailyAttendance2015. Any other flag updates the day now with the punch
                // time at zero seconds.
                if (Convert.ToString(In_Out == null ? "" : In_Out) != "Y")
                {
                    UpdateDailyAttendance2015(mEmpCode, mAttenDate, In_Out, new DateTime(mAttenDate.Year, mAttenDate.Month, mAttenDate.Day, mEntry_Time.Hour, mEntry_Time.Minute, 00), null, null, false);
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown; its message is added to errorMsg and the
                // exception is kept on this.ex.
                this.ex = e;
                errorMsg = "Error can not add record to destination." + Environment.NewLine;
                errorMsg = errorMsg + "Message : " + e.Message;
            }
            finally
            {
            }

        }



        #endregion


        #region  MOBILE IN-OUT REQUEST
        //Directly Mobile Attendance (IN-OUT)
        public void MobileIORequest_bak(ref SqlDataSource mSqlDataSource, int pAprEmpCode, string pFromDate, string pToDate, string pStatus, string pFilterCond, bool isCallFromHR = false)
        {
            // Binds an approval list like MobileIORequest with fewer options. The SELECT list is
            // written for Access and MySQL, location data is always joined, and there is no order
            // choice, API split or report column. Every call requires empinfo.checker='Y' and an
            // employment window around today. Parameters follow ? order: module and approver
            // (approver views only), the two today dates, then the optional date range.
            sb = new StringBuilder();

            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.MsAccess:
                    sb.Append(" SELECT Distinct Attendence.SrNo, empinfo.emp_code, empinfo.emp_t_code,empinfo.emp_name,datevalue(EntryDateTime) as EntryDate,EntryDateTime As Time,  ");
                    sb.Append(" Attendence.In_Out,Attendence.OriIn_Out,Attendence.AprDateTime,Apr.Emp_T_Code As AprCode,Apr.Emp_Name As AprName,UserMacName,dbms_lob.substr(Attendence_img.EmpImage), ");
                    sb.Append(" LocationStatusList.LatiCoords,  LocationStatusList.LangCoords, LocationStatusList.TransId,LocationStatusList.FenceFlag ");
                    break;
                case (int)BraneBex.GetDatabaseType.MySQL:
                    sb.Append(" SELECT Distinct Attendence.SrNo, empinfo.emp_code, empinfo.emp_t_code,empinfo.emp_name,EntryDateTime as EntryDate,EntryDateTime As Time,  ");
                    sb.Append(" Attendence.In_Out,Attendence.OriIn_Out,Attendence.AprDateTime,Apr.Emp_T_Code As AprCode,Apr.Emp_Name As AprName,UserMacName,Attendence_img.EmpImage, ");
                    sb.Append(" LocationStatusList.LatiCoords,  LocationStatusList.LangCoords, LocationStatusList.TransId,LocationStatusList.FenceFlag ");
                    break;
            }
            
            sb.Append(" FROM empinfo ");
            if (!isCallFromHR)
            {
                sb.Append(" INNER JOIN WorkFlow_EmpInfo ");
                sb.Append(" ON empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id  ");
            }
            sb.Append(" INNER JOIN Attendence ON empinfo.emp_code=Attendence.Emp_Code ");
            sb.Append(" LEFT JOIN empinfo Apr ON Attendence.AprCode=Apr.Emp_Code ");
            sb.Append(" LEFT JOIN Attendence_img  ON Attendence.SrNo=Attendence_img.SrNo ");
            sb.Append(" LEFT JOIN LocationStatusList on LocationStatusList.Srno = Attendence.srno ");
            sb.Append(" WHERE 1=1 ");

            if (!isCallFromHR)
            {
                sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
            }
            sb.Append(" And empinfo.checker='Y' ");
            sb.Append(" And empinfo.do_left >= ? And empinfo.do_join <= ? ");
            if (!isCallFromHR)
            {
                sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1  ");
            }

            // "I" shows pending ('Y') punches, "A" acted-on ones that are not 'X', "R" rejected
            // ('X') ones, and any other value both pending and acted-on punches.
            if (pStatus == "I")
            {
                sb.Append(" AND Attendence.In_Out='Y' "); //Pending
            }
            else if (pStatus == "A")
            {
                sb.Append(" AND Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out <> 'X' "); //Processed

            }
            else if (pStatus == "R")
            {
                sb.Append(" AND Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out = 'X' "); // Rejected

            }
            else
            {
                sb.Append(" AND ( Attendence.In_Out='Y' OR Attendence.AprDateTime IS NOT NULL ) ");

            }

            mSqlDataSource.SelectParameters.Clear();
            if (!isCallFromHR)
            {
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID", TypeCode.Int32, ((int)SpineWorkFlow.WorkFlowRules.Modules.Attendance).ToString());
                mSqlDataSource.SelectParameters.Add("@AprEmpCode", TypeCode.Int32, pAprEmpCode.ToString());
            }
            // Both bounds are today's date as text, so only employees who have joined and whose
            // do_left is today or later appear.
            mSqlDataSource.SelectParameters.Add("@do_left", TypeCode.DateTime, DateTime.Today.Date.ToString());
            mSqlDataSource.SelectParameters.Add("@do_join", TypeCode.DateTime, DateTime.Today.Date.ToString());
            if (pFromDate != "" && pToDate != "")
            {
                sb.Append(" AND Attendence.Dt>=? AND Attendence.Dt<=? ");
                mSqlDataSource.SelectParameters.Add("@FromDate", TypeCode.DateTime, pFromDate.ToString());
                mSqlDataSource.SelectParameters.Add("@ToDate", TypeCode.DateTime, pToDate.ToString());
            }

            // pFilterCond is raw SQL after the bound conditions and must start with AND. The sort
            // is always newest punch first.
            sb.Append(pFilterCond);
            sb.Append(" order by Attendence.EntryDateTime desc ");
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;

            objDB.GetSqlDataSource(ref mSqlDataSource);

        }
        #endregion

    }
}
