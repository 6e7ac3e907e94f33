/*
 * Stores geofence rectangles as four corner X/Y pairs in FenceMaster, links fences to employees
 * through EmpFenceTrans and to shifts through FenceTrans, and finds employees with late, early or
 * absent DailyAtten rows whose AttenNotification flag is still zero or null. Every data method
 * first calls BraneBex.GetCommand on the shared mCmd1, rebuilds the shared sb, clears parameters
 * and runs through objDB, so all calls on one instance reuse the same command and builder. The
 * grid methods instead fill a caller's SqlDataSource with SQL, provider name and mProvider.
 * Writing a nonzero flag with SaveAttenNotification removes that employee and date from later
 * notification queries.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using TorriTix;
using WebConnection;
using PelriZa;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        #region Methods

        /// <summary>
        /// Links one employee to one fence by inserting an EmpFenceTrans row keyed by the ID
        /// returned from DbCommon.GetMaxID, and that ID is also left in the fenceTransID field.
        /// Returns true once ExecNonQuery finishes without throwing and false on any exception, so
        /// callers get no error detail. CheckExistingFence reports whether the pair is already
        /// linked.
        /// </summary>
        public bool ImportFenceMaster(int fenceID, int empcode)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection
            sb = new StringBuilder();

            try
            {
                sb.Append(" INSERT INTO EmpFenceTrans (TransID,FenceID,Emp_code) ");
                sb.Append(" VALUES (?,?,?) ");

                fenceTransID = DbCommon.GetMaxID("EmpFenceTrans", "TransID",mProvider);

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OleDb binds ? placeholders by position, not by name, so these Add calls must
                // stay in the same order as the column list; the names only serve as keys for
                // setting the values below.
                mCmd1.Parameters.Add("@TransID", OleDbType.Integer);
                mCmd1.Parameters.Add("@FenceID", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);

                mCmd1.Parameters["@TransID"].Value = fenceTransID;
                mCmd1.Parameters["@FenceID"].Value = fenceID;
                mCmd1.Parameters["@Emp_code"].Value = empcode;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Inserts or updates one FenceMaster row from the instance fields. A fenceID of zero means
        /// a new fence, and any other value updates that fence. CallfromAppr adds HR_emp_code and
        /// ActionOn to the update. Returns true when the statement runs and false on any exception.
        /// </summary>
        public bool SaveFenceMasterForMobile(bool CallfromAppr)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection
            sb = new StringBuilder();

            try
            {
                if (fenceID == 0)
                {
                    // FenceID is the last column here and also the last placeholder in the
                    // UPDATE's WHERE clause, which lets one parameter list serve both statements.
                    sb.Append(" INSERT INTO FenceMaster (FenceName,NEX,NEY,NWX,NWY,SEX,SEY,SWX,SWY,emp_code,createdOn,ReqStatus,FenceID) ");
                    sb.Append(" VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?) ");
                    // Assigning the field rather than a local leaves the new key in fenceID, so
                    // after a true return the field identifies the saved row.
                    fenceID = DbCommon.GetMaxID("FenceMaster", "FenceID",mProvider);
                }
                else
                {
                    sb.Append(" UPDATE FenceMaster SET FenceName=?, NEX=?, NEY=?, NWX=?, NWY=?, SEX=?, SEY=?, SWX=?, SWY=? ");
                    sb.Append(" ,emp_code = ?,createdOn = ? ");
                    // HR_emp_code and ActionOn sit between createdOn and ReqStatus, matching where
                    // their parameters are added below; moving one without the other shifts every
                    // later value by two positions.
                    if (CallfromAppr)
                    {
                        sb.Append(" ,HR_emp_code = ?, ActionOn = ? ");
                    }
                    sb.Append(" ,ReqStatus = ? ");
                    sb.Append(" WHERE FenceID = ? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // This is the binding order: name, the four corner X/Y pairs as doubles, emp_code,
                // created date, the optional HR pair, ReqStatus, then FenceID.
                mCmd1.Parameters.Add("@FenceName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@NEX", OleDbType.Double);
                mCmd1.Parameters.Add("@NEY", OleDbType.Double);
                mCmd1.Parameters.Add("@NWX", OleDbType.Double);
                mCmd1.Parameters.Add("@NWY", OleDbType.Double);
                mCmd1.Parameters.Add("@SEX", OleDbType.Double);
                mCmd1.Parameters.Add("@SEY", OleDbType.Double);
                mCmd1.Parameters.Add("@SWX", OleDbType.Double);
                mCmd1.Parameters.Add("@SWY", OleDbType.Double);
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters.Add("@createdDt", OleDbType.Date);
                if (CallfromAppr)
                {
                    mCmd1.Parameters.Add("@HRempcode", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ActionDt", OleDbType.Date);
                }
                mCmd1.Parameters.Add("@ReqStatus", OleDbType.Integer);
                mCmd1.Parameters.Add("@FenceID", OleDbType.Integer);

                mCmd1.Parameters["@FenceName"].Value = fenceName;
                mCmd1.Parameters["@NEX"].Value = NEX;
                mCmd1.Parameters["@NEY"].Value = NEY;
                mCmd1.Parameters["@NWX"].Value = NWX;
                mCmd1.Parameters["@NWY"].Value = NWY;
                mCmd1.Parameters["@SEX"].Value = SEX;
                mCmd1.Parameters["@SEY"].Value = SEY;
                mCmd1.Parameters["@SWX"].Value = SWX;
                mCmd1.Parameters["@SWY"].Value = SWY;
                mCmd1.Parameters["@empcode"].Value = emp_code;
                // FenceCreatedDate is written on updates too, so an edit sets createdOn to
                // whatever the field holds at that moment.
                mCmd1.Parameters["@createdDt"].Value = FenceCreatedDate;
                if (CallfromAppr)
                {
                    mCmd1.Parameters["@HRempcode"].Value = Emp_code_HR;
                    mCmd1.Parameters["@ActionDt"].Value = FenceActionDate;
                }
                mCmd1.Parameters["@ReqStatus"].Value = FenceReqStatus;
                mCmd1.Parameters["@FenceID"].Value = fenceID;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when at least one FenceMaster row has this name under the database's
        /// comparison rules, judged by HasRows without reading any row. On an exception it returns
        /// false, the same value as for an unused name.
        /// </summary>
        public bool checkFencemasterExists(string FenceName)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new System.Text.StringBuilder();
            DbDataReader mReader = null;
            bool RecExists = false;

            try
            {
                sb.Append(" SELECT FenceName FROM FenceMaster WHERE fencename = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FenceName", OleDbType.VarChar).Value = FenceName;

                mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // The reader is closed here on the normal path. The finally block checks IsClosed,
                // so it only closes a reader left open, for example when HasRows throws.
                if (mReader != null)
                {
                    if (mReader.HasRows)
                        RecExists = true;

                    mReader.Close();
                }
                return RecExists;
            }
            catch (Exception ex)
            {
                return RecExists;
            }
            finally
            {
                if (mReader != null)
                {
                    if (!mReader.IsClosed)
                    {
                        mReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a fence by ID. With callFromMobile, the delete also requires the row's emp_code
        /// to equal the instance field emp_code, and otherwise nothing is deleted. Returns true
        /// whenever the statement runs, even if no row matched, and false on an exception. Rows in
        /// EmpFenceTrans, FenceTrans or LocationStatusList that name the fence are left as they
        /// are, and CheckFenceInUse reports on the last of these.
        /// </summary>
        public bool DeleteFence(int fenceID, bool callFromMobile = false)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new StringBuilder();
            try
            {
                mCmd1.Parameters.Clear();
                sb.Append(" DELETE FROM FenceMaster WHERE FenceID = ? ");
                if (callFromMobile)
                {
                    sb.Append(" AND emp_code = ? ");
                }

                mCmd1.CommandText = sb.ToString();
                // FenceID is added before emp_code to match the order of the two placeholders in
                // the text.
                mCmd1.Parameters.Add("@FenceID", OleDbType.Integer);
                mCmd1.Parameters["@FenceID"].Value = fenceID;
                if (callFromMobile)
                {
                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                    mCmd1.Parameters["@empcode"].Value = emp_code;
                }

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reports whether any LocationStatusList row refers to the fence. RecExists starts true
        /// and is only cleared when the reader has no rows. Any exception, including one raised
        /// while opening the reader, therefore makes the method answer true.
        /// </summary>
        public bool CheckFenceInUse(int fenceID)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new System.Text.StringBuilder();
            DbDataReader mReader = null;
            bool RecExists = true;

            try
            {
                sb.Append(" SELECT fenceID FROM LocationStatusList WHERE FenceID = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FenceID", OleDbType.Integer);
                mCmd1.Parameters["@FenceID"].Value = fenceID;

                mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // The reader is not closed on this path; the finally block closes it after the
                // return value has been decided.
                if (!mReader.HasRows)
                    RecExists = false;

                return RecExists;
            }
            catch (Exception ex)
            {
                return RecExists;
            }
            finally
            {
                if (mReader != null)
                {
                    if (!mReader.IsClosed)
                    {
                        mReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the fence's ID, name and four corner coordinates as a DataTable that
        /// TorriTix.GlobalFunctions.getDataTable builds from the result set. Returns null if
        /// anything throws.
        /// </summary>
        public DataTable getFenceDetails(string fenceid)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new StringBuilder();
            DataTable mTbl = null;

            try
            {
                sb.Append(" Select FenceID,FenceName,NEX,NEY,NWX,NWY,SEX,SEY,SWX,SWY ");
                sb.Append(" From FenceMaster ");
                sb.Append(" WHERE FenceID = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FenceID", OleDbType.Integer);
                // Text such as "12a" makes Convert.ToInt32 throw, which leads to a null result,
                // while a null string converts to 0 and queries FenceID 0.
                mCmd1.Parameters["@FenceID"].Value = Convert.ToInt32(fenceid);
                mTbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return mTbl;
            }
            catch (Exception ex)
            {
                return mTbl;
            }
        }


        /// <summary>
        /// Looks up the EmpFenceTrans rows that already link this fence to this employee. A table
        /// with rows means the pair is assigned, and its TransID is the key that DeleteassignFence
        /// expects. Returns null if the query throws.
        /// </summary>
        public DataTable CheckExistingFence(int fenceid, int emp_code)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new StringBuilder();
            DataTable mTbl = null;

            try
            {
                sb.Append(" select TransID from EmpFenceTrans");
                sb.Append(" WHERE FenceID = ? and emp_code = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FenceID", OleDbType.Integer);
                mCmd1.Parameters["@FenceID"].Value = fenceid;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = emp_code;

                mTbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return mTbl;
            }
            catch (Exception ex)
            {
                return mTbl;
            }
        }

        /// <summary>
        /// Removes one employee-fence link by its TransID. A true result means the statement ran,
        /// whether or not a row matched.
        /// </summary>
        public bool DeleteassignFence(int TransID)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new StringBuilder();

            try
            {
                sb.Append(" DELETE FROM EmpFenceTrans WHERE  TransID = ?  ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TransID", OleDbType.Integer);
                mCmd1.Parameters["@TransID"].Value = Convert.ToInt32(TransID);

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes every fence link of one employee in a single statement. A true result means the
        /// statement ran, even if the employee had no links.
        /// </summary>
        public bool DeleteAssignFenceEmp(int emp_code)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new StringBuilder();

            try
            {
                sb.Append(" DELETE FROM EmpFenceTrans WHERE  emp_code = ?  ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(emp_code);

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the caller's SqlDataSource to list every employee-fence link with its TransID,
        /// employee code and name, and fence name, then passes it to objDB.GetSqlDataSource. The
        /// inner joins drop links whose employee or fence row no longer exists, such as after
        /// DeleteFence.
        /// </summary>
        public void AssignEmpFence(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource)
        {
            sb = new StringBuilder();

            sb.Append(" select TransID,empinfo.emp_t_code,empinfo.emp_name,FenceMaster.FenceName ");
            sb.Append(" from    EmpFenceTrans ");
            sb.Append(" inner join empinfo on empinfo.emp_code=EmpFenceTrans.Emp_code ");
            sb.Append(" inner join FenceMaster on FenceMaster.FenceID=EmpFenceTrans.FenceID ");

            mSqlDataSource.SelectParameters.Clear();
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Together with FenceShiftAssigned, splits the fences whose ReqStatus is not 3 into those
        /// not yet linked to the shift (this list) and those already linked.
        /// </summary>
        public void FenceShiftAvailable(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, int shiftID)
        {
            sb = new StringBuilder();

            sb.Append(" SELECT fenceid,fenceName FROM Fencemaster ");
            sb.Append(" WHERE fenceID NOT IN (SELECT FenceTrans.Fenceid FROM FenceTrans WHERE Shiftid = ? ) ");
            // A NULL ReqStatus also fails <> 3 in SQL, so such fences appear in neither this list
            // nor FenceShiftAssigned.
            sb.Append(" and ReqStatus <> 3 ");

            mSqlDataSource.SelectParameters.Clear();
            // The single positional parameter fills the ? inside the subquery. Its value is passed
            // as text and typed as Int32 by the data source.
            mSqlDataSource.SelectParameters.Add("@ShiftID", TypeCode.Int32, shiftID.ToString());
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Lists the fences linked to the shift along with the FenceTrans TransID of each link,
        /// which RemoveAssignedFence takes to unlink one.
        /// </summary>
        public void FenceShiftAssigned(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, int shiftID)
        {
            sb = new StringBuilder();

            sb.Append(" SELECT FenceMaster.fenceid,FenceTrans.TransID,FenceMaster.fenceName ");
            sb.Append(" FROM FenceTrans ");
            sb.Append(" INNER JOIN FenceMaster on FenceMaster.FenceID = FenceTrans.FenceID ");
            sb.Append(" WHERE FenceTrans.ShiftId = ? ");
            sb.Append(" and ReqStatus <> 3 ");

            mSqlDataSource.SelectParameters.Clear();
            mSqlDataSource.SelectParameters.Add("@ShiftID", TypeCode.Int32, shiftID.ToString());
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Links a fence to a shift by inserting a FenceTrans row keyed by the ID from
        /// DbCommon.GetMaxID. FenceShiftAvailable and ShiftsAvailable both leave out pairs already
        /// present in FenceTrans. Returns false on any exception.
        /// </summary>
        public bool SaveAvailableFenceForShit(int FenceID, int ShiftID)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection
            sb = new StringBuilder();
            int TransID = 0;

            try
            {
                TransID = DbCommon.GetMaxID("FenceTrans", "TransID",mProvider);

                sb = new StringBuilder();
                sb.Append(" INSERT INTO FenceTrans (TransID,FenceID,ShiftID) ");
                sb.Append(" VALUES (?,?,?) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TransID", OleDbType.Integer);
                mCmd1.Parameters.Add("@FenceID", OleDbType.Integer);
                mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);

                mCmd1.Parameters["@TransID"].Value = TransID;
                mCmd1.Parameters["@FenceID"].Value = FenceID;
                mCmd1.Parameters["@ShiftID"].Value = ShiftID;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes one fence-shift link by the TransID returned from FenceShiftAssigned or
        /// ShiftsAssigned. A true result means the statement ran.
        /// </summary>
        public bool RemoveAssignedFence(int Transid)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new StringBuilder();
            try
            {
                sb.Append(" DELETE FROM FenceTrans WHERE Transid = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Transid", OleDbType.Integer);
                mCmd1.Parameters["@Transid"].Value = Transid;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors FenceShiftAvailable from the fence side, listing the shifts that have no
        /// FenceTrans row for this fence. Unlike the fence lists, it has no ReqStatus filter.
        /// </summary>
        public void ShiftsAvailable(ref System.Web.UI.WebControls.SqlDataSource SqlDataSource1, int FenceID)
        {
            sb = new StringBuilder();

            sb.Append(" SELECT ShiftId,ShiftCode FROM Shifts ");
            sb.Append(" WHERE shiftid NOT IN( SELECT FenceTrans.Shiftid FROM fenceTrans WHERE FenceId = ? ) ");

            SqlDataSource1.SelectParameters.Clear();
            SqlDataSource1.SelectParameters.Add("@FenceID", TypeCode.Int32, Convert.ToString(FenceID));
            SqlDataSource1.SelectCommand = sb.ToString();
            SqlDataSource1.ProviderName = objDB.ProviderName;
            SqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref SqlDataSource1);
        }

        /// <summary>
        /// Lists the shifts linked to one fence, with the TransID of each link for
        /// RemoveAssignedFence.
        /// </summary>
        public void ShiftsAssigned(ref System.Web.UI.WebControls.SqlDataSource SqlDataSource1, int FenceID)
        {
            sb = new StringBuilder();

            sb.Append(" SELECT Shifts.ShiftID,FenceTrans.TransID,Shifts.ShiftCode ");
            sb.Append(" From FenceTrans ");
            sb.Append(" Inner join Shifts on FenceTrans.ShiftID = Shifts.ShiftID ");
            sb.Append(" Where FenceTrans.FenceID = ? ");

            SqlDataSource1.SelectParameters.Clear();
            SqlDataSource1.SelectParameters.Add("@FenceId", TypeCode.Int32, Convert.ToString(FenceID));
            SqlDataSource1.SelectCommand = sb.ToString();
            SqlDataSource1.ProviderName = objDB.ProviderName;
            SqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref SqlDataSource1);
        }

        /// <summary>
        /// Returns the employees to notify about lateness for one day, and returns null on an
        /// exception. callFrom picks the test column, the AttenNotification flag and the date,
        /// using case-sensitive matches. "LateMark" gives LateMark &gt; 0, mail_sent_latetime and
        /// today. "LateGoing" gives LateHrs &gt; 0, mail_sent_lategoing_today and today.
        /// "latemarkyest" gives LateHrs &gt; 0, mail_sent_lategoing_yest and yesterday. Any other
        /// value gives LateHrs and mail_sent_lategoing_yest with today's date.
        /// </summary>
        public DataSet GetEmployeeWithLateMark(string callFrom)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new StringBuilder();
            DataSet mDataSet = null;
            
            try
            {
                sb.Append(" SELECT DISTINCT DailyAtten.emp_code,EmpInfo.Email,EmpInfo.emp_name,EmpInfo.emp_T_Code,DailyAtten.dt ");
                sb.Append(" FROM DailyAtten ");
                // The LEFT JOIN keeps employees who have no AttenNotification row for that date.
                // Their flag columns come back null, which the "is null" test below accepts, so a
                // first-time case is included.
                sb.Append(" LEFT JOIN AttenNotification ON DailyAtten.Emp_code = AttenNotification.Emp_code ");
                sb.Append(" AND AttenNotification.dt=DailyAtten.dt ");
                sb.Append(" INNER JOIN Empinfo ON Dailyatten.emp_code = Empinfo.Emp_code ");
                if (callFrom == "LateMark")
                    sb.Append(" WHERE  LateMark > 0  ");
                else
                    sb.Append(" WHERE  LateHrs > 0  ");
                sb.Append(" AND DailyAtten.dt = ? ");
                if (callFrom == "LateMark")
                {
                    sb.Append(" AND (mail_sent_latetime = 0 OR mail_sent_latetime is null) ");
                }
                else if (callFrom == "LateGoing")
                {
                    sb.Append(" AND (mail_sent_lategoing_today = 0 OR mail_sent_lategoing_today is null) ");
                }
                else
                {
                    sb.Append(" AND (mail_sent_lategoing_yest = 0 OR mail_sent_lategoing_yest is null) ");
                }
                mCmd1.Parameters.Clear();
                // @dt is added before SetEmployeeStatus receives the command and builder, so it
                // stays first in the positional list, matching the only ? written so far.
                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                mCmd1.Parameters["@dt"].Value = callFrom == "latemarkyest" ? DateTime.Now.Date.AddDays(-1) : DateTime.Now.Date;
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");
                // ORDER BY is appended after SetEmployeeStatus has used the builder, so any
                // condition it adds lands before the ordering clause.
                sb.Append(" ORDER BY DailyAtten.Emp_Code ");
                mCmd1.CommandText = sb.ToString();
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception ex)
            {
                return mDataSet;
            }
        }

        /// <summary>
        /// Returns the employees with EarlyHrs &gt; 0 on one day whose early-going flag is zero or
        /// null. "today" uses today's date and mail_sent_earlygoing_today, while "yesterday" uses
        /// the previous date and mail_sent_earlygoing_yday. Unlike GetEmployeeWithLateMark, it
        /// applies no SetEmployeeStatus filter. Returns null on an exception.
        /// </summary>
        public DataSet GetEmployeesForEarlyGoing(string callFor)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new StringBuilder();
            DataSet mDataSet = null;

            try
            {
                sb.Append(" SELECT DISTINCT DailyAtten.emp_code,EmpInfo.Email,EmpInfo.emp_name,EmpInfo.emp_T_Code,DailyAtten.dt ");
                sb.Append(" FROM DailyAtten ");
                sb.Append(" LEFT JOIN AttenNotification ON DailyAtten.Emp_code = AttenNotification.Emp_code ");
                sb.Append(" AND AttenNotification.dt = DailyAtten.dt");
                sb.Append(" INNER JOIN Empinfo ON Dailyatten.emp_code = Empinfo.Emp_code ");
                sb.Append(" WHERE EarlyHrs > 0 AND DailyAtten.dt = ? ");
                // Only the exact values "today" and "yesterday" add a flag condition here and a
                // date value below.
                if (callFor == "today")
                {
                    sb.Append(" AND (mail_sent_earlygoing_today = 0 OR mail_sent_earlygoing_today is null) ");
                }
                else if (callFor == "yesterday")
                {
                    sb.Append(" AND (mail_sent_earlygoing_yday = 0 OR mail_sent_earlygoing_yday is null) ");
                }
                sb.Append(" ORDER BY DailyAtten.Emp_Code ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.Date);

                if (callFor == "today")
                {
                    // DateTime.Now.Date is already midnight of the server's local day, and the
                    // yesterday branch subtracts one day from it.
                    mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(DateTime.Now.Date);
                }
                else if (callFor == "yesterday")
                {
                    mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(DateTime.Now.Date).AddDays(-1);
                }
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception ex)
            {
                return mDataSet;
            }
        }

        /// <summary>
        /// Finds employees with a CardPunch of at least 1 whose DailyAtten DAType1 is 'ABS',
        /// skipping dates already flagged. "yesterday" returns one row per employee and date for
        /// the single date that lies days back. "x" counts ABS rows per employee over a window and
        /// keeps those whose count equals days. Returns null on an exception.
        /// </summary>
        public DataSet GetListOfAbsForR7(string callfor, int days)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new StringBuilder();
            DataSet mDataSet = null;
            
            try
            {
                if (callfor == "yesterday")
                {
                    sb.Append(" SELECT DISTINCT DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code,empinfo.Email,DailyAtten.dt ");
                    sb.Append(" FROM DailyAtten ");
                    sb.Append(" INNER JOIN empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                    sb.Append(" LEFT JOIN AttenNotification ON DailyAtten.Emp_code = AttenNotification.Emp_code ");
                    sb.Append(" AND AttenNotification.dt = DailyAtten.dt ");
                    sb.Append(" WHERE empinfo.CardPunch>=1 and ((DailyAtten.DAType1 in ('ABS'))) ");
                    // For "yesterday" both bounds get the same date, so the range covers a single
                    // day; with days = 1 that day is the previous date.
                    sb.Append(" AND DailyAtten.Dt>=? and  DailyAtten.Dt<=? ");
                    sb.Append(" AND (mail_sent_nopunch_yday = 0 OR mail_sent_nopunch_yday is null) ");
                }
                else if (callfor == "x")
                {
                    sb.Append(" SELECT DISTINCT COUNT(DaType1) DaType,DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code,empinfo.Email ");
                    sb.Append(" From DailyAtten ");
                    sb.Append(" INNER JOIN empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                    sb.Append(" LEFT JOIN AttenNotification ON DailyAtten.Emp_code = AttenNotification.Emp_code ");
                    sb.Append(" AND AttenNotification.dt=DailyAtten.dt ");
                    sb.Append(" WHERE empinfo.CardPunch>=1 and ((DailyAtten.DAType1 in ('ABS'))) ");
                    sb.Append(" AND DailyAtten.Dt>=? and  DailyAtten.Dt<=? ");
                    // Flags are read per joined date row, so in "x" a date that is already flagged
                    // drops out of the count rather than removing the whole employee.
                    sb.Append(" AND (mail_sent_nopunch_xday = 0 OR mail_sent_nopunch_xday is null) ");
                    sb.Append(" Group by DailyAtten.emp_code,DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code,empinfo.Email ");
                    // The window runs from today minus days through today inclusive, which is days
                    // + 1 dates. With days = 3 the window covers four dates, and an employee is
                    // kept only with exactly three matching ABS rows in it.
                    sb.Append(" having Count(DaType1)  = ? ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                mCmd1.Parameters.Add("@dt2", OleDbType.Date);
                if (callfor == "yesterday")
                {
                    mCmd1.Parameters["@dt1"].Value = Convert.ToDateTime(DateTime.Now.Date.AddDays(-days));
                    mCmd1.Parameters["@dt2"].Value = Convert.ToDateTime(DateTime.Now.Date.AddDays(-days));
                }
                else if (callfor == "x")
                {
                    mCmd1.Parameters["@dt1"].Value = Convert.ToDateTime(DateTime.Now.Date.AddDays(-days));
                    mCmd1.Parameters["@dt2"].Value = Convert.ToDateTime(DateTime.Now.Date);
                    // @days is added after both dates because the HAVING placeholder follows the
                    // two WHERE placeholders in the text.
                    mCmd1.Parameters.Add("@days", OleDbType.Integer);
                    mCmd1.Parameters["@days"].Value = days;
                }
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception ex)
            {
                return mDataSet;
            }
        }

        /// <summary>
        /// Sets one AttenNotification flag column for an employee and date, inserting the row when
        /// none exists and updating it otherwise. For example, columnName "mail_sent_latetime" with
        /// ColumnValue 1 either inserts (emp_code, dt, 1) or sets that column to 1 on the existing
        /// row, after which GetEmployeeWithLateMark no longer returns that pair. dt is parsed with
        /// Convert.ToDateTime under the current culture; text that cannot be parsed throws, and the
        /// method returns false.
        /// </summary>
        public bool SaveAttenNotification(int empcode, string dt, string columnName, int ColumnValue)
        {
            BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

            sb = new System.Text.StringBuilder();
            bool RecExists = false;

            try
            {
                // A column name cannot be bound as a ? parameter, so it is concatenated into the
                // SQL. This check first limits it to letters, digits and underscores, and a
                // rejected name returns false before any query runs.
                if (!IsValidColumnName(columnName))
                    return false;

                sb.Append(" SELECT emp_code FROM AttenNotification WHERE emp_code = ? AND dt = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = empcode;
                mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(dt);
                DbDataReader mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // Only presence matters here, and the row read is not used. The reader is closed
                // before the same command is reused for the write.
                if (mReader.HasRows)
                {
                    mReader.Read();
                    RecExists = true;
                }
                mReader.Close();

                sb = new System.Text.StringBuilder();

                if (!RecExists)
                {
                    sb.Append(" INSERT INTO AttenNotification (emp_code,dt, ");
                    sb.Append(columnName + " )");
                    sb.Append(" VALUES (?,?,?) ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                    mCmd1.Parameters.Add("@dt", OleDbType.Date);
                    mCmd1.Parameters.Add("@colval", OleDbType.Integer);

                    mCmd1.Parameters["@empcode"].Value = empcode;
                    mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(dt);
                    mCmd1.Parameters["@colval"].Value = ColumnValue;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
                else
                {
                    // SET comes before WHERE, so the column value is bound first here, followed by
                    // emp_code and dt, whereas in the INSERT it comes last.
                    sb.Append(" UPDATE AttenNotification SET ");
                    sb.Append(columnName + " = ? ");
                    sb.Append(" WHERE emp_code = ? AND dt = ? ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@colval", OleDbType.Integer);
                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                    mCmd1.Parameters.Add("@dt", OleDbType.Date);

                    mCmd1.Parameters["@colval"].Value = ColumnValue;
                    mCmd1.Parameters["@empcode"].Value = empcode;
                    mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(dt);
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts a name only if it is non-empty and every character is a letter, digit or
        /// underscore; char.IsLetterOrDigit also admits non-ASCII letters. "mail_sent_latetime"
        /// passes, while "a b", "x;y" and "" fail.
        /// </summary>
        private static bool IsValidColumnName(string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
                return false;

            foreach (char c in columnName)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the distinct In_Out values found in Attendence as a DataTable. It is the only
        /// method here that keeps the caught exception, storing it in this.ex before returning
        /// null.
        /// </summary>
        public DataTable GetListForFlag()
        {
            try
            {
                DataTable mTable = null;

                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1); //For Opening a Connection

                sb.Append(" SELECT DISTINCT In_Out FROM Attendence ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mTable = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mTable;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        #endregion Methods
    }
}
