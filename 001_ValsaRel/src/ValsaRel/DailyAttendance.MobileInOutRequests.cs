/*
 * Lists, counts and approves attendance punches that wait for approval, and reads or writes locked
 * days, service run dates and a card-punch employee list. Each query is built as text with
 * positional ? placeholders. Parameters are added in the exact order the placeholders appear,
 * because OleDb binds by position and not by name. The command, builder and database object are
 * class members shared by every method, so each method rebuilds the text and clears parameters
 * before use. Approval copies a punch's original flag back and then recomputes that day through
 * UpdateDailyAttendance2015.
 */
#region Import
using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using PelriZa.Interface;
using TorriTix;
using WebConnection;
using System.Data.SqlClient;
using System.Data.Common;
using System.Web.UI.WebControls;

#endregion

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Approves one pending punch: it copies OriIn_out back into in_out, stamps the approver,
        /// time and remark, and then recomputes that day's attendance. The row is matched on SrNo,
        /// Emp_code and EntryDateTime together, so all three must equal the stored values. A
        /// mismatch updates nothing and returns false without touching daily attendance, and any
        /// exception also returns false. pIOFlag is not written to the row; it is only passed on to
        /// UpdateDailyAttendance2015.
        /// </summary>
        public bool ApproveMobileIORequest(int pSrNo, int pEmpCode, DateTime EntryDateTime, string pIOFlag, int pAprCode, string Remark = "")
        {
            try
            {
                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                // in_out=OriIn_out replaces the pending value held in in_out with the flag the
                // employee originally punched. AprDateTime then becomes set, so MobileIORequest
                // shows the row as Approved unless the restored flag is 'X'.
                sb.Append(" UPDATE Attendence Set in_out=OriIn_out, AprCode=?, AprDateTime=? ");

                sb.Append(", MobApprRemark=? ");

                sb.Append(" WHERE SrNo = ? AND Emp_code = ? AND EntryDateTime = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The three SET values are added first and then the three WHERE keys, matching the
                // ? order; any other order would bind values to the wrong columns.
                mCmd1.Parameters.Add("@AprCode", OleDbType.Integer).Value = pAprCode;
                mCmd1.Parameters.Add("@AprDateTime", OleDbType.DBTimeStamp).Value = GlobalFunctions.getDateTimeNow();

                mCmd1.Parameters.Add("@MobApprRemark", OleDbType.VarChar).Value = Remark;

                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = pSrNo;
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@EntryDateTime", OleDbType.DBTimeStamp).Value = EntryDateTime;

                // recordStatus is the affected-row count. Only a positive count triggers the daily
                // recomputation, so a punch that no longer exists leaves daily attendance as it
                // is.
                recordStatus = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                if (recordStatus > 0)
                {
                    // The punch date, with its time stripped, is the attendance day, and the full
                    // EntryDateTime is the punch moment. An exception here is caught below and
                    // returns false even though the row is already updated.
                    UpdateDailyAttendance2015(pEmpCode, EntryDateTime.Date, pIOFlag, EntryDateTime);
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Binds an approval list to mSqlDataSource for one approver's team or, when isCallFromHR
        /// is true, for everyone. CallFor "1" keeps punches whose UserIPAdd is not 'API Data [For
        /// approval]' and adds location columns; any other value keeps only those API rows and
        /// fills the location columns with placeholders. CallForRpt adds applicant, status text and
        /// stage-one approver columns. The method returns nothing; it hands the prepared source to
        /// objDB.GetSqlDataSource.
        /// </summary>
        public void MobileIORequest(ref SqlDataSource mSqlDataSource, int pAprEmpCode, string pFromDate, string pToDate, string pStatus, string pFilterCond, string CallFor, int FenceFlag = 0, bool isCallFromHR = false, string strEmpStatus = "", string strOrderBy = "", bool CallForRpt = false)
        {
            sb = new StringBuilder();
            switch (BraneBex.GDatabaseType)
            {
                // Oracle reads the image through dbms_lob.substr and turns EntryDate into
                // 'DD-MON-YYYY HH:MI' text, while SQL Server and MySQL return EntryDateTime
                // unchanged. Both branches produce the same column names in the same order.
                case (int)BraneBex.GetDatabaseType.Oracle:

                    sb.Append(" SELECT Distinct Attendence.SrNo, dbms_lob.substr(Attendence_img.EmpImage) EmpImage, empinfo.emp_code, empinfo.emp_t_code,empinfo.emp_name, ");

                    if (CallForRpt)
                    {
                        sb.Append(" Appby.Emp_Name Appby_EmpName, Appby.Emp_t_Code Appby_Emp_code, ");
                    }

                    sb.Append(" shifts.shiftcode,shifts.Intime,shifts.Outtime,empinfo.dept, ");
                    sb.Append(" (TO_CHAR(EntryDateTime, 'DD-MON-YYYY HH:MI')) as EntryDate, EntryDateTime As Time,  ");

                    sb.Append(" Attendence.In_Out,Attendence.OriIn_Out, ");

                    if (CallForRpt)
                    {
                        // The status text follows the pStatus filters below. In_Out 'Y' is In
                        // Process; a set AprDateTime with In_Out other than 'X' is Approved, and
                        // with 'X' it is Rejected. API rows match no WHEN and get a NULL Status.
                        sb.Append(" CASE WHEN Attendence.In_Out='Y' AND Attendence.UserIPAdd <> 'API Data [For approval]' Then 'In Process' ");
                        sb.Append(" WHEN Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out <> 'X' AND Attendence.UserIPAdd <> 'API Data [For approval]' Then 'Approved' ");
                        sb.Append(" WHEN Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out = 'X' AND Attendence.UserIPAdd <> 'API Data [For approval]' Then 'Rejected' ");
                        sb.Append(" WHEN (Attendence.OriIn_Out IS NULL OR Attendence.AprDateTime IS NULL) AND Attendence.UserIPAdd <> 'API Data [For approval]' Then 'Approval Not Required' End Status, ");
                    }
                    if (CallForRpt)
                    {
                        // For pending rows the approver comes from the WfeBy subquery, which holds
                        // the workflow's stage-one approver. For rows already acted on it is the
                        // employee stored in Attendence.AprCode.
                        sb.Append(" CASE WHEN Attendence.In_Out='Y' Then WfeBy.AprCode Else Apr.Emp_T_Code End As AprCode,  ");
                        sb.Append(" CASE WHEN Attendence.In_Out='Y' Then WfeBy.AprName Else Apr.Emp_Name End As AprName,  ");
                    }
                    else
                    {
                        sb.Append(" Apr.Emp_T_Code As AprCode,Apr.Emp_Name As AprName,  ");
                    }

                    sb.Append(" UserMacName,  ");
                    // Location columns come from LocationStatusList only when CallFor is "1".
                    // Otherwise literal placeholders keep the column set identical to the other
                    // mode.
                    if (CallFor == "1")
                        sb.Append(" LocationStatusList.LatiCoords,  LocationStatusList.LangCoords, LocationStatusList.TransId,LocationStatusList.FenceFlag ");
                    else
                        sb.Append(" '' LatiCoords,  '' LangCoords, '' TransId,'' FenceFlag ");
                    break;

                case (int)BraneBex.GetDatabaseType.SqlServer:
                case (int)BraneBex.GetDatabaseType.MySQL:
                    sb.Append(" SELECT Distinct Attendence.SrNo,Attendence_img.EmpImage, empinfo.emp_code, empinfo.emp_t_code,empinfo.emp_name, ");
                    if (CallForRpt)
                    {
                        sb.Append(" Appby.Emp_Name Appby_EmpName, Appby.Emp_t_Code Appby_Emp_code, ");
                    }
                    sb.Append(" shifts.shiftcode,shifts.Intime,shifts.Outtime,empinfo.dept, ");
                    sb.Append(" EntryDateTime as EntryDate,EntryDateTime As Time, ");

                    sb.Append(" Attendence.In_Out,Attendence.OriIn_Out, ");

                    if (CallForRpt)
                    {
                        sb.Append(" CASE WHEN Attendence.In_Out='Y' AND Attendence.UserIPAdd <> 'API Data [For approval]' Then 'In Process' ");
                        sb.Append(" WHEN Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out <> 'X' AND Attendence.UserIPAdd <> 'API Data [For approval]' Then 'Approved' ");
                        sb.Append(" WHEN Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out = 'X' AND Attendence.UserIPAdd <> 'API Data [For approval]' Then 'Rejected' ");
                        sb.Append(" WHEN (Attendence.OriIn_Out IS NULL AND Attendence.AprDateTime IS NULL) AND Attendence.UserIPAdd <> 'API Data [For approval]' Then 'Approval Not Required' End Status, ");
                    }
                    if (CallForRpt)
                    {
                        sb.Append(" CASE WHEN Attendence.In_Out='Y' Then WfeBy.AprCode Else Apr.Emp_T_Code End As AprCode,  ");
                        sb.Append(" CASE WHEN Attendence.In_Out='Y' Then WfeBy.AprName Else Apr.Emp_Name End As AprName,  ");
                    }
                    else
                    {
                        sb.Append(" Apr.Emp_T_Code As AprCode,Apr.Emp_Name As AprName, ");
                    }
                    sb.Append(" UserMacName,  ");

                    if (CallFor == "1")
                        sb.Append(" LocationStatusList.LatiCoords,  LocationStatusList.LangCoords, LocationStatusList.TransId,LocationStatusList.FenceFlag ");
                    else
                        sb.Append(" NULL LatiCoords,  NULL LangCoords, NULL TransId,NULL FenceFlag ");


                    break;
            }

            sb.Append(" , MobEmpRemark, MobApprRemark ");

            sb.Append(" ,Attendence.AprDateTime ");

            sb.Append(" ,Attendence.OriIn_Out OrgiIO  ");
            if (CallFor == "1")
                sb.Append(" ,LocationStatusList.ContainmentZone,LocationStatusList.BodyTemp  ");
            else
                sb.Append(" ,NULL ContainmentZone,  NULL BodyTemp ");

            sb.Append(" , Attendence.Dt  ");

            // Daily Attendance DayLock
            sb.Append(" ,DailyAtt.DayLock   ");


            sb.Append(" FROM empinfo ");

            // In approver views the workflow joins limit rows to employees whose workflow record
            // names pAprEmpCode. HR callers skip both these joins and their WHERE conditions.
            if (!isCallFromHR)
            {
                sb.Append(" INNER JOIN WorkFlow_EmpInfo ");
                sb.Append(" ON empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id  ");
            }

            sb.Append(" INNER JOIN Attendence ON empinfo.emp_code=Attendence.Emp_Code ");

            sb.Append(" LEFT JOIN empinfo Apr ON Attendence.AprCode=Apr.Emp_Code ");
            sb.Append(" LEFT JOIN Attendence_img  ON Attendence.SrNo=Attendence_img.SrNo ");
            // LocationStatusList is also joined for reports because the Appby join below reads
            // LocationStatusList.AppliedByEmpCode.
            if (CallFor == "1" || CallForRpt)
            {
                sb.Append(" LEFT JOIN LocationStatusList on LocationStatusList.Srno = Attendence.srno ");
                sb.Append(" and LocationStatusList.emp_code = Attendence.emp_code ");
            }
            sb.Append(" LEFT JOIN ShiftTrans on Attendence.emp_code = ShiftTrans.emp_code and Attendence.dt = Shifttrans.dt  ");
            sb.Append(" LEFT JOIN Shifts on ShiftTrans.ShiftId = Shifts.ShiftId  ");

            sb.Append(" LEFT JOIN empdept ON empinfo.dept = empdept.dept  ");

            if (CallForRpt)
            {
                sb.Append(" LEFT JOIN empinfo Appby on LocationStatusList.AppliedByEmpCode = Appby.Emp_code ");
            }

            // The WfeBy derived table gives each employee's stage-one approver for the attendance
            // module. Its ? is the first placeholder in the whole statement, which is why
            // @WorkModule_ID1 is always added first.
            sb.Append(" LEFT JOIN (  ");
            sb.Append(" Select\tWorkFlow_EmpInfo.Emp_Code,WorkFlow_EmpInfo.Apr_Emp_Code,WfeBy.Emp_T_Code As AprCode,WfeBy.Emp_Name As AprName ");
            sb.Append(" From\tWorkFlow_EmpInfo   ");
            sb.Append(" INNER JOIN WorkFlow_Rule  ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id   ");
            sb.Append(" And WorkFlow_Rule.w_Stage = 1  And WorkFlow_Rule.WorkModule_ID = ? ");
            sb.Append(" LEFT JOIN empinfo WfeBy on WfeBy.Emp_code = WorkFlow_EmpInfo.Apr_Emp_Code  ");
            sb.Append(" ) WfeBy On WfeBy.Emp_code = Attendence.Emp_code   ");

            // Daily Attendance DayLock
            sb.Append(" LEFT JOIN DailyAtten DailyAtt ON DailyAtt.emp_code =Attendence.emp_code and  DailyAtt.Dt=Attendence.Dt  ");


            // WHERE 1=1 lets every later condition, including pFilterCond, start with AND.
            sb.Append(" WHERE 1=1 ");

            if (!isCallFromHR)
            {
                sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
            }

            if (!isCallFromHR)
            {
                sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1  ");
            }
            // pStatus selects the rows: "I" is pending ('Y'), "A" is acted on and not 'X', "R" is
            // rejected ('X'), and "ANR" is rows with neither OriIn_Out nor an approval time. Any
            // other value, such as "", shows pending and acted-on rows together, or all non-API
            // rows for a report. Every branch except ANR also splits API rows from the others by
            // CallFor.
            if (pStatus == "I")
            {
                if (CallFor == "1")
                    sb.Append(" AND Attendence.In_Out='Y' AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
                else
                    sb.Append(" AND Attendence.In_Out='Y' AND Attendence.UserIPAdd = 'API Data [For approval]' ");
            }
            else if (pStatus == "A")
            {
                if (CallFor == "1")
                    sb.Append(" AND Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out <> 'X' AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
                else
                    sb.Append(" AND Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out <> 'X' AND Attendence.UserIPAdd = 'API Data [For approval]' ");
            }
            else if (pStatus == "R")
            {
                if (CallFor == "1")
                    sb.Append(" AND Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out = 'X' AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
                else
                    sb.Append(" AND Attendence.AprDateTime IS NOT NULL AND Attendence.In_Out = 'X' AND Attendence.UserIPAdd = 'API Data [For approval]' ");
            }
            else if (pStatus == "ANR")
            {
                sb.Append(" AND (Attendence.OriIn_Out IS NULL AND Attendence.AprDateTime IS NULL) AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
            }
            else
            {
                if (CallFor == "1")
                    if (CallForRpt)
                    {
                        sb.Append(" AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
                    }
                    else
                    {
                        sb.Append(" AND ( Attendence.In_Out='Y' OR Attendence.AprDateTime IS NOT NULL ) AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
                    }
                else
                    sb.Append(" AND ( Attendence.In_Out='Y' OR Attendence.AprDateTime IS NOT NULL ) AND Attendence.UserIPAdd = 'API Data [For approval]' ");
            }
            mSqlDataSource.SelectParameters.Clear();


            // For an approver view with both dates, FenceFlag 2 and CallFor "1", the parameters
            // are WorkModule_ID1, WorkModule_ID, AprEmpCode, FromDate, ToDate and FenceFlag. They
            // match the ? in the subquery, the two workflow conditions, the two date bounds and
            // the fence condition, in that order.
            mSqlDataSource.SelectParameters.Add("@WorkModule_ID1", TypeCode.Int32, ((int)SpineWorkFlow.WorkFlowRules.Modules.Attendance).ToString());


            if (!isCallFromHR)
            {
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID", TypeCode.Int32, ((int)SpineWorkFlow.WorkFlowRules.Modules.Attendance).ToString());
                mSqlDataSource.SelectParameters.Add("@AprEmpCode", TypeCode.Int32, pAprEmpCode.ToString());
            }



            // The range applies only when both dates are non-empty, and both bounds on
            // Attendence.Dt are inclusive.
            if (pFromDate != "" && pToDate != "")
            {
                sb.Append(" AND Attendence.Dt>=? AND Attendence.Dt<=? ");

                mSqlDataSource.SelectParameters.Add("@FromDate", TypeCode.DateTime, pFromDate.ToString());
                mSqlDataSource.SelectParameters.Add("@ToDate", TypeCode.DateTime, pToDate.ToString());
            }

            // FenceFlag 0 adds no fence filter. A non-zero value is ignored unless CallFor is "1".
            if (FenceFlag != 0)
            {
                if (CallFor == "1")
                {
                    sb.Append(" AND LocationStatusList.FenceFlag = ? AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
                    mSqlDataSource.SelectParameters.Add("@FenceFlag", TypeCode.Int32, FenceFlag.ToString());
                }
            }
            // pFilterCond is raw SQL appended after the bound conditions. It must be empty or
            // start with AND, and it gets no parameters of its own here.
            sb.Append(pFilterCond);
            // SetEmployeeStatus receives the source and the builder by reference after all earlier
            // parameters are in place, so anything it appends comes after them in ? order.
            GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo");

            if (CallFor == "1" || CallForRpt)
            {
                // Location and report lists keep only rows saved with ReqFrom 3.
                // SaveAttendenceNewFromMobile stores NULL when ReqFrom reads as 0, and those rows
                // never match here.
                sb.Append(" and reqfrom=3 ");
            }

            // An empty value or "date" sorts the newest punch first. "EmpName" and "EmpCode" sort
            // by employee and then newest first, and any other value adds no ORDER BY.
            if (strOrderBy == "date" || strOrderBy == "")
            {
                sb.Append(" order by Attendence.EntryDateTime desc ");
            }
            else if (strOrderBy == "EmpName")
            {
                sb.Append(" order by empinfo.Emp_Name asc, Attendence.EntryDateTime desc ");
            }
            else if (strOrderBy == "EmpCode")
            {
                sb.Append(" order by empinfo.emp_code asc, Attendence.EntryDateTime desc ");
            }

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Returns one row per distinct SrNo of pending ('Y') punches waiting for pAprEmpCode in
        /// the attendance workflow, so the row count is the pending count. There is no date filter.
        /// Unlike MobileIORequest, it always requires empinfo.checker='Y' and always passes "1" to
        /// SetEmployeeStatus.
        /// </summary>
        public void MobileIORequestCount(ref SqlDataSource mSqlDataSource, int pAprEmpCode, string CallFor)
        {
            #region QueryBuilding

            sb = new StringBuilder();

            sb.Append(" SELECT Distinct Attendence.SrNo ");
            sb.Append(" FROM empinfo INNER JOIN WorkFlow_EmpInfo ON empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code  ");
            sb.Append(" INNER JOIN WorkFlow_Rule ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
            sb.Append(" INNER JOIN Attendence ON empinfo.emp_code = Attendence.emp_code ");
            sb.Append(" WHERE WorkFlow_Rule.WorkModule_ID = ? And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
            sb.Append(" And empinfo.checker='Y' And WorkFlow_EmpInfo.Apr_level_id <> 1  ");

            if (CallFor == "1")
                sb.Append(" AND Attendence.In_Out='Y' AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
            else
                sb.Append(" AND Attendence.In_Out='Y' AND Attendence.UserIPAdd = 'API Data [For approval]' ");
            #endregion

            mSqlDataSource.SelectParameters.Clear();
            mSqlDataSource.SelectParameters.Add("@WorkModule_ID", TypeCode.Int32, ((int)SpineWorkFlow.WorkFlowRules.Modules.Attendance).ToString());
            mSqlDataSource.SelectParameters.Add("@AprEmpCode", TypeCode.Int32, pAprEmpCode.ToString());
            GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref sb, "1", "empinfo");
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /******************************************* DayLocked Started *******************************************/
        public DataSet getDayLockedData(string strFromDate, string strToDate, string strFilter)
        {
            // Returns locked DailyAtten rows inside an inclusive date range, and strFilter is
            // appended raw, so it must start with AND. If a date string does not parse,
            // Convert.ToDateTime throws and the method returns null. An error during execution
            // returns the empty DataSet already assigned to mSet.
            StringBuilder sb = new StringBuilder();
            DataSet mSet = null;
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" Select DailyAtten.emp_code,dt,daylock  ");
                sb.Append(" from DailyAtten ");
                sb.Append(" INNER JOIN empinfo ON DailyAtten.emp_code = empInfo.emp_code ");
                sb.Append(" LEFT JOIN Shifts ON  DailyAtten.ShiftId = Shifts.Shiftid ");
                sb.Append(" WHERE DailyAtten.dt >= ? and DailyAtten.dt <= ? and DailyAtten.daylock=1 ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate).Value = Convert.ToDateTime(strFromDate);
                mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate).Value = Convert.ToDateTime(strToDate);
                if (strFilter != "")
                {
                    sb.Append(strFilter);
                }
                mCmd1.CommandText = sb.ToString();
                mSet = new DataSet();
                mSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mSet;
            }
            catch (Exception ex)
            {
                return mSet;
            }
        }

        /******************************************* DayLocked End *******************************************/

        /******************************************* Serive run table started *******************************************/
        public bool SaveServiceRunDt(int pModule, DateTime pDt)
        {
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                // Records once per module and date that a service ran. It returns true after
                // inserting and false if a row already exists. The check reuses mCmd1, so the
                // insert sets its text and parameters again afterwards. The check also returns
                // false when it fails, so a failed check still leads to an insert attempt.
                if (CheckServiceRunDtEntryExit(pModule, pDt) == false)
                {
                    sb = new StringBuilder();
                    sb.Append(" INSERT INTO ServiceRunDt (Module, Dt)");
                    sb.Append(" VALUES (?, ?)");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Module", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                    mCmd1.Parameters["@Module"].Value = pModule;
                    mCmd1.Parameters["@Dt"].Value = pDt;
                    // The affected-row count is not checked; true only means the insert did not
                    // throw. An exception is kept in GlobalFunctions.gException.
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                return false;
            }
        }
        /// <summary>
        /// Returns true when ServiceRunDt has any row for the module and date, and false when it
        /// has none or on any error. The reader is closed in the body, and finally closes it only
        /// if it is still open.
        /// </summary>
        public bool CheckServiceRunDtEntryExit(int pModule, DateTime pDt)
        {
            DbDataReader mReader = null;
            try
            {
                bool mRes = false;

                BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT Module, Dt FROM ServiceRunDt ");
                sb.Append(" WHERE Module= ? AND Dt= ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Module", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                mCmd1.Parameters["@Module"].Value = pModule;
                mCmd1.Parameters["@Dt"].Value = pDt;

                mCmd1.CommandText = sb.ToString();

                mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mReader != null)
                {
                    if (mReader.HasRows)
                    {
                        mRes = true;
                    }

                    mReader.Close();
                }

                return mRes;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (mReader != null)
                {
                    if (mReader.IsClosed == false)
                    {
                        mReader.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the latest ServiceRunDt date for a module as text. MAX always yields one row, so
        /// HasRows is true even when the module has no entries. The value is then DBNull, whose
        /// ToString is "", and an error also gives "". A found value is turned into text by
        /// ToString, so its form follows the current culture.
        /// </summary>
        public string GetRecalServiceLastRundt(int ModuleId)
        {
            string strLastRunDt = "";
            DbDataReader mReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                sb.Append(" Select max(dt) LastRunDate from ServiceRunDt where Module = ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Module", OleDbType.Integer);
                mCmd1.Parameters["@Module"].Value = ModuleId;
                mCmd1.CommandText = sb.ToString();

                mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mReader != null)
                {
                    if (mReader.HasRows)
                    {
                        mReader.Read();
                        strLastRunDt = Convert.ToString(mReader["LastRunDate"].ToString());
                    }

                    mReader.Close();
                }

                return strLastRunDt;
            }
            catch (Exception ex)
            {
                return strLastRunDt;
            }
            finally
            {
                if (mReader != null)
                {
                    if (mReader.IsClosed == false)
                    {
                        mReader.Close();
                    }
                }

            }
        }

        /******************************************* Serive run table end *******************************************/

        public DataSet GetCardPuchListForReport(string mStatus, string mFilter, string mCardPucnhFilter)
        {
            // Lists employees ordered by emp_t_code. Parameters are added in placeholder order:
            // cardpunch first and then the date bounds, followed by raw mFilter, which must start
            // with AND. A non-numeric mCardPucnhFilter makes Convert.ToInt32 throw, and the method
            // returns null.
            StringBuilder sb = new StringBuilder();
            DataSet mSet = null;
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" Select emp_code,emp_t_code,emp_name,cardpunch ");
                sb.Append(" From EmpInfo Where 1=1 ");
                mCmd1.Parameters.Clear();
                if (mCardPucnhFilter != "")
                {
                    sb.Append(" and cardpunch = ? ");
                    mCmd1.Parameters.Add("@Cardpuch", OleDbType.Integer).Value = Convert.ToInt32(mCardPucnhFilter);
                }

                // mStatus "1" keeps employees whose resign date is today or later and whose join
                // date is today or earlier. "2" keeps those whose resign date is on or before
                // today, and any other value adds no date filter.
                if (mStatus == "1")
                {
                    sb.Append(" and empinfo.do_resign >= ? and empinfo.do_join <= ? ");


                    mCmd1.Parameters.Add("@do_resign", OleDbType.Date).Value = DateTime.Today.ToString();
                    mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = DateTime.Today.ToString();
                }
                if (mStatus == "2")
                {
                    sb.Append(" and empinfo.do_resign <= ? ");
                    mCmd1.Parameters.Add("@do_resign", OleDbType.Date).Value = DateTime.Today.ToString();
                }

                // for filteration
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                sb.Append(" Order By emp_t_code ");

                mCmd1.CommandText = sb.ToString();
                mSet = new DataSet();
                mSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mSet;
            }
            catch (Exception ex)
            {
                return mSet;
            }
        }

    }
}
