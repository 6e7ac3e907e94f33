/*
 * Covers family-member passport and driving-licence records, the employee onboarding workflow, and
 * single-request detail lookups. The family-record path is driven by a DataView of ControlName,
 * DataTypeID and fldValue rows. UpdatePassportFamilyDetails checks for an existing row with
 * CheckPassportFam or CheckDrivingLicFam, then builds an UPDATE or INSERT from that view. Table
 * and column names are placed into the SQL text only after IsSafeIdentifier passes them. The
 * onboarding methods read and write EmpInfo_Onboard for this object's emp_code, with Apr_Emp_code
 * as the assigned HR employee. Like the other parts of the class, they share mCmd1, sb and objDB.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Linq;
using System.Web.UI.WebControls;
using PelriZa.Interface;
using System.Data.Common;
using Microsoft.VisualBasic;

namespace BridaFen
{
    public partial class EmpInfoEdit
    {

        #region EnumDeclaration
        /// <summary>
        /// EmployeeMaster Header Type
        /// </summary>
        public enum EmpMasterType
        {
            /// <summary>
            /// These values match the request screens' header numbering. Several later names are
            /// aliases that share a value, so converting a number back to this enum may return
            /// either name.
            /// </summary>
            EmployeeMaster = 1,
            PersonalDetails = 2,
            PassportDetails = 18,
            DrivingLicenseDetails = 19,
            // the names EmpInfoEdit's requests give them, and the employee's address, a header of its own
            PersonalDetail_PersonalData = PersonalDetails,
            PersonalDetail_PassportData = PassportDetails,
            PersonalDetailReq_DrivingLicenseData = DrivingLicenseDetails,
            /// <summary>
            /// This name refers to EmployeeFlagSett, declared below. C# allows the forward
            /// reference, and both names equal 17.
            /// </summary>
            EmpFlagSettings = EmployeeFlagSett,
            Employee_Address = 3,
            EmployeeFlagSett = 17
        }
        /// <summary>
        /// Data Type to get
        /// </summary>
        public enum Datatype
        {
            /// <summary>
            /// These codes are the DataTypeID values that UpdatePassportFamilyDetails tests to
            /// choose each parameter's OleDb type.
            /// </summary>
            Text = 1,
            Date = 2,
            Time = 3,
            Integer = 4,
            Byte = 5
        }


        /// <summary>
        /// Represents the ReqDate variable with type DateTime.
        /// </summary>
        public DateTime ReqDate
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Gets and sets emp_code value.
        /// </summary>
        public int emp_code
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets Apr_Emp_code value.
        /// </summary>
        public int? Apr_Emp_code
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets MemName
        /// </summary>
        public string MemName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets MemId
        /// </summary>
        public int MemId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets PassportNo
        /// </summary>
        public string PassportNo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets DrvLicenseNo
        /// </summary>
        public string DrvLicenseNo
        {
            get;
            set;
        }

        #region Methods
        public DataTable getVisaMaster_FamilyMemIDsForCheck()
        {
            DataTable mResult = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                // The query has no WHERE clause, so it returns every employee's visa family-member
                // pairs. The caller must filter them. Null is returned on failure.
                sb.Append(" SELECT emp_code,mem_id FROM VisaMaster_Family ");
                mCmd1.CommandText = sb.ToString();
                mResult = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mResult;
            }
            catch (Exception)
            {
                return mResult;
            }
        }

        /// <summary>
        /// for bind chk FamilyMember List
        /// </summary>
        public DataTable getFamilyMemDetlForVisa(int EmpCode)
        {
            DataTable mResult = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                // Lists one employee's family members by id and name. Null is returned on failure,
                // not an empty table.
                sb.Append(" Select mem_id,MemName from FamilyMem where emp_code = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Empcode", OleDbType.Integer).Value = EmpCode;
                mResult = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mResult;
            }
            catch (Exception)
            {
                return mResult;
            }
        }

        /// <summary>
        /// Returns the next serial number for emp_code in tablename: one more than the current
        /// maximum SrNo. It returns -1 if the name fails IsSafeIdentifier or the read throws. The
        /// caller's command is used and read through objDB.TransReader.
        /// </summary>
        public int GetMaxSrNo(int emp_code, string tablename, ref OleDbCommand mCmd1)
        {
            DbDataReader mDataReader = null;
            try
            {
                if (!IsSafeIdentifier(tablename))
                    return -1;
                int mResult = 0;
                sb = new StringBuilder();
                sb.Append(" SELECT max(SrNo) as SrNo FROM ");
                sb.Append(tablename);
                sb.Append(" WHERE emp_code=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;
                mDataReader = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader != null)
                {
                    if (mDataReader.HasRows)
                    {
                        mDataReader.Read();
                        // A NULL maximum, meaning the employee has no rows, becomes an empty
                        // string. Val turns that into 0, so the first number handed out is 1.
                        mResult = Convert.ToInt32((Conversion.Val(mDataReader["SrNo"] + "")));
                    }

                    mDataReader.Close();
                }

                // For example, if the highest SrNo for this employee is 4, the result is 5.
                return mResult = mResult + 1;
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                // The reader is closed on the success path already. This check covers the path
                // where an exception skipped that close.
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                        mDataReader.Close();
                }
            }
        }


        /// <summary>
        /// Writes one family member's passport or licence row from dv1. Each row of dv1 gives a
        /// column name, a DataTypeID and a value. An existing row for the employee and member is
        /// updated by SrNo; otherwise a new row is inserted. Returns false on a bad name or any
        /// exception. The command and builder used here are the caller's, passed by ref.
        /// </summary>
        public bool UpdatePassportFamilyDetails(ref OleDbCommand mCmd1, ref StringBuilder sb, DataView dv1, int EmpCode, string tabName)
        {
            try
            {
                // The table name and every ControlName become SQL text, not parameters. A single
                // name that fails the check rejects the whole save before anything runs.
                if (!IsSafeIdentifier(tabName) || dv1.Cast<DataRowView>().Any(x => !IsSafeIdentifier(Convert.ToString(x["ControlName"]))))
                    return false;
                DataTable dt = new DataTable();
                int MaxSrno = 0;
                string Val = "";
                // The member id is taken from the row whose ControlName is mem_id, matched in any
                // letter case. If there is no such row, MemID is empty, the lookup's integer
                // conversion throws, and the method returns false.
                string MemID = Convert.ToString(dv1.Cast<DataRowView>().Where(x => Convert.ToString(x["ControlName"]).ToLower() == "mem_id").Select(x => x["fldValue"]).FirstOrDefault());
                string strColumn = "";
                bool isUpdate = false;
                // Only PassportDetail_Family selects the passport lookup. Any other table name is
                // checked against the driving-licence table.
                if (tabName == "PassportDetail_Family")
                {
                    dt = CheckPassportFam(EmpCode, MemID);
                }
                else
                {
                    dt = CheckDrivingLicFam(EmpCode, MemID);
                }

                // The builder is emptied after the lookup, so the statement starts clean whatever
                // the caller left in it.
                sb.Clear();
                if (dt.Rows.Count > 0)
                {
                    isUpdate = true;
                    MaxSrno = Convert.ToInt32(dt.Rows[0]["SrNo"] + "");
                    // The names are joined with "= ?, " and the ForMem piece is cut out. For
                    // example, Mem_Id, ForMem and PassportNo become "Mem_Id= ?,  PassportNo"; the
                    // line below adds " = ? WHERE SrNo = ?" to finish the SET list.
                    Val = string.Join("= ?, ", dv1.Cast<DataRowView>().Select(x => x["ControlName"]));
                    Val = Val.Replace("ForMem= ?,", "");
                    sb.Append(" UPDATE ");
                    sb.Append(tabName);
                    sb.Append(" SET ");
                    sb.Append(Val);
                    sb.Append(" = ? WHERE SrNo = ?  ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                }
                else
                {

                    // A new row's SrNo comes from DbCommon.GetMaxID, using the connection string
                    // rather than the open command.
                    MaxSrno = WebConnection.DbCommon.GetMaxID(tabName, "SrNo", mProvider);
                    Val = string.Join(",", dv1.Cast<DataRowView>().Select(x => x["ControlName"]));
                    Val = Val.Replace("ForMem,", "");
                    // For example, Mem_Id, ForMem and PassportNo become "Mem_Id,PassportNo".
                    // SetParamString gives " ?, ?,", and the trailing comma is removed so the
                    // placeholder count equals the column count.
                    var mPara = SetParamString(Val);
                    mPara.Remove(mPara.Length - 1, 1);
                    sb.Append(" Insert INTO ");
                    sb.Append(tabName);
                    sb.Append(" (SrNo,emp_code, ");
                    sb.Append(Val);
                    sb.Append(" ) Values (?,?, ");
                    sb.Append(mPara);
                    sb.Append(" ) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    // For an insert, SrNo and emp_code lead both the column list and the
                    // parameters. The view's columns follow in view order.
                    mCmd1.Parameters.Add("@Srno", OleDbType.Integer);
                    mCmd1.Parameters["@Srno"].Value = MaxSrno;
                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                    mCmd1.Parameters["@empcode"].Value = EmpCode;
                }

                // Parameters are added in view order and ForMem is skipped, mirroring how the
                // column list was built. The positional ? therefore line up with the right
                // columns.
                for (int i = 0, loopTo = dv1.Count - 1; i <= loopTo; i++)
                {
                    if (Convert.ToString(dv1[i]["ControlName"] + "") != "ForMem")
                    {
                        strColumn = "@" + dv1[i]["ControlName"];
                        // DataTypeID 1 is text, 2 and 3 are date and time, 4 is integer, and 5 is
                        // a byte, as in the Datatype enum. Any other code is also treated as a
                        // byte.
                        if (Convert.ToString(dv1[i]["DataTypeID"]) == "1")
                        {
                            mCmd1.Parameters.Add(strColumn, OleDbType.VarChar);
                            mCmd1.Parameters[strColumn].Value = Convert.ToString(dv1[i]["fldValue"]);
                        }
                        else if (Convert.ToString(dv1[i]["DataTypeID"]) == "2")
                        {
                            mCmd1.Parameters.Add(strColumn, WebConnection.BraneBex.OleDbDateTime());
                            mCmd1.Parameters[strColumn].Value = Convert.ToDateTime(dv1[i]["fldValue"]);
                        }
                        else if (Convert.ToString(dv1[i]["DataTypeID"]) == "3")
                        {
                            mCmd1.Parameters.Add(strColumn, WebConnection.BraneBex.OleDbDateTime());
                            mCmd1.Parameters[strColumn].Value = Convert.ToDateTime(dv1[i]["fldValue"]);
                        }
                        else if (Convert.ToString(dv1[i]["DataTypeID"]) == "4")
                        {
                            mCmd1.Parameters.Add(strColumn, OleDbType.Integer);
                            mCmd1.Parameters[strColumn].Value = Convert.ToInt32(dv1[i]["fldValue"]);
                        }
                        else if (Convert.ToString(dv1[i]["DataTypeID"]) == "5")
                        {
                            mCmd1.Parameters.Add(strColumn, OleDbType.TinyInt);
                            mCmd1.Parameters[strColumn].Value = Convert.ToByte(dv1[i]["fldValue"]);
                        }
                        else
                        {
                            mCmd1.Parameters.Add(strColumn, OleDbType.TinyInt);
                            mCmd1.Parameters[strColumn].Value = Convert.ToByte(dv1[i]["fldValue"]);
                        }
                    }
                }

                // For an update, the SrNo parameter is added after all the column values because
                // its ? comes last, in the WHERE clause.
                if (isUpdate)
                {
                    mCmd1.Parameters.Add("@Srno", OleDbType.Integer);
                    mCmd1.Parameters["@Srno"].Value = MaxSrno;
                }

                // This runs through ExecNonQuery, not the transaction calls. The write is not part
                // of any transaction begun with objDB.BeginTrans.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the passport row for one employee and family member, or an empty table if there
        /// is none. There is no try block, so a non-numeric MemId or a query failure reaches the
        /// caller.
        /// </summary>
        public DataTable CheckPassportFam(int EmpCode, string MemId)
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataTable dtresult = null;
            sb.Append(" SELECT SrNo,emp_code,Mem_Id,PassportNo,IssuedDate,IssuePlace,Emigration,ExpiryDate,Passport_Nationality   ");
            sb.Append(" FROM PassportDetail_Family WHERE emp_code = ? and mem_Id = ?  ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@Empcode", OleDbType.Integer).Value = EmpCode;
            // The two parameters share a name, but OleDb binds by position: the employee code
            // fills the first ? and the member id the second.
            mCmd1.Parameters.Add("@Empcode", OleDbType.Integer).Value = Convert.ToInt32(MemId);
            dtresult = new DataTable();
            dtresult = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            return dtresult;
        }

        /// <summary>
        /// This is the driving-licence counterpart of CheckPassportFam. It has the same arguments,
        /// the same positional binding, and the same lack of error handling.
        /// </summary>
        public DataTable CheckDrivingLicFam(int EmpCode, string MemId)
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataTable dtresult = null;
            sb.Append(" SELECT SrNo,emp_code,Mem_Id,DrvLicenseNo,LicIssueDate,LicExpDate,TwoWheeler,ThreeWheeler,FourWheeler,VehicleDet ");
            sb.Append(" FROM DrivingLicDetail_Family WHERE emp_code = ? and mem_Id = ?  ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@Empcode", OleDbType.Integer).Value = EmpCode;
            mCmd1.Parameters.Add("@Empcode", OleDbType.Integer).Value = Convert.ToInt32(MemId);
            dtresult = new DataTable();
            dtresult = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            return dtresult;
        }
        /// <summary>
        /// Inserts a row holding only SrNo, emp_code and Mem_Id; all other columns are left at
        /// their defaults. Returns false if the table name is rejected or the insert throws.
        /// </summary>
        public bool AddPassportFamData(int EmpCode, int MemId, string tabName)
        {

            try
            {
                if (!IsSafeIdentifier(tabName))
                    return false;
                int MaxSrno = 0;
                sb = new StringBuilder();
                MaxSrno = WebConnection.DbCommon.GetMaxID(tabName, "SrNo", mProvider);
                sb.Append(" Insert INTO ");
                sb.Append(tabName);
                sb.Append(" (SrNo,emp_code,Mem_Id) Values (?,?,?) ");
                // mCmd1 is not fetched here. An earlier call on this object must already have
                // obtained a command through BraneBex.GetCommand.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Srno", OleDbType.Integer);
                mCmd1.Parameters["@Srno"].Value = MaxSrno;
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters["@empcode"].Value = EmpCode;
                mCmd1.Parameters.Add("@MemId", OleDbType.Integer);
                mCmd1.Parameters["@MemId"].Value = MemId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Turns a comma-separated list into one " ?," per item by replacing each whole item with
        /// the placeholder. For example, "A,B,C" gives " ?, ?, ?,". An empty item, as from a
        /// doubled comma, makes Replace throw.
        /// </summary>
        private static StringBuilder SetParamString(string CommaSepVal)
        {

            string[] SplitCommaVal = CommaSepVal.Split(',').ToArray();
            var mResult = new StringBuilder();
            for (int i = 0, loopTo = SplitCommaVal.Count() - 1; i <= loopTo; i++)
                mResult.Append(SplitCommaVal[i].Replace(Convert.ToString(SplitCommaVal[i]), " ?,"));
            return mResult;
        }

        /// <summary>
        /// Accepts only a non-empty name made of letters, digits and underscores. Spaces, quotes,
        /// dots and brackets all fail.
        /// </summary>
        private static bool IsSafeIdentifier(string name)
        {
            return !string.IsNullOrEmpty(name) && name.All(c => char.IsLetterOrDigit(c) || c == '_');
        }
        #endregion

        #region On Board Methods
        /// <summary>
        /// Lists employees with their onboarding HR code and status, ordered by code. Null is
        /// returned on failure. strFilter is appended as raw text and must start with a connective
        /// such as AND.
        /// </summary>
        public DataTable getEmployeeOnboard(string strFilter, string strEmpStatus, bool isNotAssigned, bool isPending, string strFromDate, string strToDate)
        {
            DataTable mResult = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();
                sb.Append(" Select empinfo.emp_code,empinfo.emp_t_code,empinfo.emp_name,EmpInfo_Onboard.HR_Onboard_EmpCode,EmpInfo_Onboard.Onboard_Status ");
                // A left join is used, so employees with no onboarding row still appear, with null
                // HR code and status.
                sb.Append(" From empinfo left join EmpInfo_Onboard on empinfo.emp_code=EmpInfo_Onboard.Onboard_EmpCode ");
                sb.Append("where 1=1 ");
                sb.Append(strFilter);
                // A not-assigned employee has no onboarding row or an empty HR code. Both cases
                // are matched here.
                if (isNotAssigned)
                    sb.Append(" and ( EmpInfo_Onboard.HR_Onboard_EmpCode is null or EmpInfo_Onboard.HR_Onboard_EmpCode='' )");
                if (isPending)
                    sb.Append(" and empinfo.WebFlag = 0 ");
                // Both dates must be non-empty for the range to apply. The two values are
                // converted as given, with no time added.
                if ((strFromDate != "" & strToDate != ""))
                {
                    sb.Append(" AND empinfo.do_join >= ? AND empinfo.do_join <= ? ");
                    mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = Convert.ToDateTime(strFromDate);
                    mCmd1.Parameters.Add("@do_join2", OleDbType.Date).Value = Convert.ToDateTime(strToDate);
                }

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" ORDER BY emp_t_code ");
                mCmd1.CommandText = sb.ToString();
                mResult = new DataTable();
                mResult = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception)
            {
                mResult = null;
            }

            return mResult;
        }

        /// <summary>
        /// Points the SqlDataSource at employees whose WebUserGroupIds list contains the group id
        /// in the pattern below, ordered by code. A failure is recorded in
        /// GlobalFunctions.gException.
        /// </summary>
        public void getOnboardHr(ref SqlDataSource mSqlDataSource)
        {
            try
            {
                sb = new StringBuilder();
                mSqlDataSource.SelectParameters.Clear();
                // Each database type gets its own string-concatenation syntax for the same test.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                        {
                            sb.Append(" select emp_code,Emp_name from empinfo where 1=1 AND ");
                            // The stored list is wrapped in commas so the match is on a whole
                            // item. For example, "5,19,22" becomes ",5,19,22," and matches, while
                            // "119" becomes ",119," and does not.
                            sb.Append(" (',' + WebUserGroupIds + ',') like '%,19,%' ");
                            break;
                        }
                    case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                        {
                            sb.Append(" select emp_code,Emp_name from empinfo where 1=1 AND ");
                            sb.Append(" (',' || WebUserGroupIds || ',') like '%,19,%' ");
                            break;
                        }
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        {
                            sb.Append(" select emp_code,Emp_name from empinfo where 1=1 AND ");
                            sb.Append(" CONCAT(',', WebUserGroupIds, ',') like '%,19,%' ");
                            break;
                        }
                }

                sb.Append(" order by emp_t_code ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Assigns the HR employee in Apr_Emp_code to the employee in emp_code. It updates the
        /// existing onboarding row, or inserts one with status 1. Errors are stored in
        /// GlobalFunctions.gException and false is returned.
        /// </summary>
        public bool UpdateOnboardHR(ref string strErr)
        {
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb.Append(" select Onboard_Status From EmpInfo_Onboard where Onboard_EmpCode=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = this.emp_code;
                DataTable dtResult = new DataTable();
                dtResult = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                sb.Clear();
                mCmd1.Parameters.Clear();
                // The existence check is a separate query before the write, with no lock between
                // them. Two concurrent calls for the same employee could both choose the insert.
                if (dtResult?.Rows.Count > 0)
                {
                    sb.Append(" Update EmpInfo_Onboard set HR_Onboard_EmpCode=? where Onboard_EmpCode=? ");
                }
                else
                {
                    sb.Append(" Insert into EmpInfo_Onboard ( ");
                    sb.Append(" HR_Onboard_EmpCode, Onboard_EmpCode, Onboard_Status ) Values ( ");
                    sb.Append(" ?,?, 1 ) ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Both statements take the HR code first and the employee code second. The one
                // pair of parameters below therefore serves either statement.
                mCmd1.Parameters.Add("@HR_Onboard_EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@HR_Onboard_EmpCode"].Value = this.Apr_Emp_code;
                mCmd1.Parameters["@emp_code"].Value = this.emp_code;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return false;
            }
        }

        /// <summary>
        /// Returns true only if the employee's onboarding row has an HR code greater than 0. Any
        /// error also returns false.
        /// </summary>
        public bool isOnBoardHrAllocated()
        {
            bool mResult = false;
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb.Append(" Select Onboard_Status from EmpInfo_Onboard  ");
                sb.Append(" where Onboard_EmpCode=? and HR_Onboard_EmpCode > 0   ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = this.emp_code;
                DataTable dtResult = new DataTable();
                dtResult = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                sb.Clear();
                mCmd1.Parameters.Clear();
                mResult = dtResult?.Rows.Count > 0;
            }
            catch (Exception)
            {
                mResult = false;
            }

            return mResult;
        }

        /// <summary>
        /// Returns a DataSet with two tables. "Open" holds the count of employees with WebFlag 0.
        /// "All" holds the onboarding rows, limited to Apr_Emp_code when it is positive. Null is
        /// returned if either query fails.
        /// </summary>
        public DataSet GetDashBoardDetails()
        {
            DataSet mResult = null;
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb.Append(" Select Count(emp_code) DashOpen from empinfo where WebFlag = 0 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = this.emp_code;
                DataTable dtOpen = new DataTable();
                dtOpen = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dtOpen.TableName = "Open";
                mResult = new DataSet();
                mResult.Tables.Add(dtOpen);
                sb.Clear();
                mCmd1.Parameters.Clear();
                sb.Append(" Select HR_Onboard_EmpCode, Onboard_EmpCode, Onboard_Status from EmpInfo_Onboard ");
                // The null check adds nothing once the value is positive. A null or zero
                // Apr_Emp_code leaves out the WHERE, so every HR's rows come back.
                if ((Apr_Emp_code ?? 0) > 0 & Apr_Emp_code != null)
                {
                    sb.Append(" where HR_Onboard_EmpCode=? ");
                    mCmd1.Parameters.Add("@HR_Onboard_EmpCode", OleDbType.Integer);
                    mCmd1.Parameters["@HR_Onboard_EmpCode"].Value = this.Apr_Emp_code;
                }

                mCmd1.CommandText = sb.ToString();
                dtOpen = new DataTable();
                dtOpen = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dtOpen.TableName = "All";
                mResult.Tables.Add(dtOpen);
            }
            catch (Exception)
            {
                mResult = null;
            }

            return mResult;
        }

        /// <summary>
        /// Sets the onboarding status for emp_code. It returns true once the statement runs,
        /// whether or not a row matched, and false with gException set if it throws.
        /// </summary>
        public bool UpdateOnboardStatus(int intStatus)
        {
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb.Append(" Update EmpInfo_Onboard set Onboard_Status=? where Onboard_EmpCode=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Onboard_Status", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@Onboard_Status"].Value = intStatus;
                mCmd1.Parameters["@emp_code"].Value = this.emp_code;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return false;
            }
        }

        /// <summary>
        /// Answers whether any onboarding is still in progress. It checks either EmpInfo_Onboard
        /// statuses or login flags on employees with WebFlag 0. The default and any error both give
        /// true, so a failure counts as ongoing.
        /// </summary>
        public bool isAnyOnboardEmpsOngoing(bool CheckOnboardStatusTable = false)
        {

            bool mResult = true;
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                if (CheckOnboardStatusTable)
                {
                    // Rows whose status is NULL are not counted, because a NULL never satisfies a
                    // != comparison in SQL.
                    sb.Append(" Select Onboard_EmpCode from EmpInfo_Onboard where Onboard_Status!=4 ");
                }
                else
                {
                    // This counts employees still at WebFlag 0 who have agreed or submitted
                    // details, read from EmpUserLogin.
                    sb.Append(" Select CheckAgree,SubmitDetails,*  ");
                    sb.Append(" From EmpUserLogin Inner Join Empinfo  ");
                    sb.Append(" on EmpUserLogin.emp_code= Empinfo.emp_code ");
                    sb.Append(" where WebFlag=0 and (CheckAgree=1 or SubmitDetails=1) ");
                }

                mCmd1.CommandText = sb.ToString();
                DataTable dtResult = new DataTable();
                dtResult = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                sb.Clear();
                mCmd1.Parameters.Clear();
                mResult = dtResult?.Rows.Count > 0;
            }
            catch (Exception)
            {
                mResult = true;
            }

            return mResult;
        }

        /// <summary>
        /// Returns the stored fields of one request, chosen by type. "D" is driving licence, "Pass"
        /// is passport, "P" is personal details (stored ReqType 'R'), and "C" is contact details.
        /// The request id and employee code are both required to match. Null is returned on
        /// failure.
        /// </summary>
        public DataTable GetEmpUserProfileDetails(int mReqId, int mEmpCode, string mReqType)
        {
            DataTable mResult = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();
                if (mReqType == "D")
                {
                    sb.Append(" SELECT PersonalDetailReq.ReqId,PersonalDetailReq.ReqDate, DrvLicenseNo,LicIssueDate,LicExpDate, ");
                    // ForMem shows 'Self' when Mem_Id is 0. Otherwise it shows the family member's
                    // name, found by matching both employee code and member id.
                    sb.Append(" TwoWheeler, PersonalDetailReq.ApproveFlag, case when PersonalDetailReq.Mem_Id =0 then 'Self' else familyMem.memname end ForMem ");
                    sb.Append(" ,ThreeWheeler, FourWheeler, VehicleDet ");
                    sb.Append(" FROM (empinfo INNER JOIN PersonalDetailReq ON empinfo.emp_code = PersonalDetailReq.emp_code) ");
                    sb.Append(" LEFT JOIN empinfo ApproverInfo ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code ");
                    sb.Append(" left join familyMem on familyMem.emp_code = PersonalDetailReq.emp_code ");
                    sb.Append(" and familyMem.Mem_Id = PersonalDetailReq.Mem_Id ");
                    sb.Append(" where PersonalDetailReq.ReqType='D' ");
                    sb.Append(" And PersonalDetailReq.ReqId=? And PersonalDetailReq.emp_code=? ");
                    mCmd1.Parameters.Add("@ReqId", OleDbType.Integer).Value = mReqId;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                }

                // The "D" test above stands apart from this if/else chain. A "D" request builds
                // its query there and then passes through this chain without matching.
                if (mReqType == "Pass")
                {
                    sb.Append(" SELECT PersonalDetailReq.ReqId,PersonalDetailReq.ReqDate, PassportNo,IssuedDate,  Expirydate,issuePlace, ");
                    sb.Append(" Emigration, Passport_Nationality, PersonalDetailReq.PassportDoc ,PersonalDetailReq.ApproveFlag ");
                    sb.Append(" ,case when PersonalDetailReq.Mem_Id =0 then 'Self' else familyMem.memname end ForMem ");
                    sb.Append(" FROM (empinfo INNER JOIN PersonalDetailReq ON empinfo.emp_code = PersonalDetailReq.emp_code) ");
                    sb.Append(" LEFT JOIN empinfo ApproverInfo ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code ");
                    sb.Append(" left join familyMem on familyMem.emp_code = PersonalDetailReq.emp_code ");
                    sb.Append(" and familyMem.Mem_Id = PersonalDetailReq.Mem_Id ");
                    sb.Append(" where PersonalDetailReq.ReqType='P' ");
                    sb.Append(" And PersonalDetailReq.ReqId =? And PersonalDetailReq.emp_code=? ");
                    mCmd1.Parameters.Add("@ReqId", OleDbType.Integer).Value = mReqId;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                }
                else if (mReqType == "P")
                {
                    sb.Append(" SELECT PersonalDetailReq.ReqId, PersonalDetailReq.ReqDate, PersonalDetailReq.PlaceofBirth,PersonalDetailReq.BloodGroup, ");
                    sb.Append(" PersonalDetailReq.KneeName, PersonalDetailReq.Nationality, PersonalDetailReq.Religion,PersonalDetailReq.Caste, ");
                    sb.Append(" PersonalDetailReq.SubCaste, PersonalDetailReq.languages, PersonalDetailReq.AnvDt, ");
                    sb.Append(" PersonalDetailReq.Height, PersonalDetailReq.Weight,PersonalDetailReq.ApproveFlag, ");
                    sb.Append(" PersonalDetailReq.IdentificationMark,PersonalDetailReq.Handicappe,PersonalDetailReq.HcNature,PersonalDetailReq.HcPercentage, ");
                    sb.Append(" PersonalDetailReq.EmpName_Bank,PersonalDetailReq.EmpName_Pan,PersonalDetailReq.EmpName_Aadhaar,PersonalDetailReq.disabilitytype ");
                    sb.Append(" FROM (empinfo INNER JOIN PersonalDetailReq ON empinfo.emp_code = PersonalDetailReq.emp_code) ");
                    sb.Append(" LEFT JOIN empinfo ApproverInfo ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code ");
                    // The caller's type "P" selects stored ReqType 'R'. The stored 'P' belongs to
                    // passports, which callers request as "Pass".
                    sb.Append(" where PersonalDetailReq.ReqType='R' And PersonalDetailReq.ReqId = ? ");
                    sb.Append(" And PersonalDetailReq.emp_code=? ");
                    mCmd1.Parameters.Add("@ReqId", OleDbType.Integer).Value = mReqId;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                }
                else if (mReqType == "C")
                {
                    // The contact request comes from EmpInfoReq, not PersonalDetailReq, so no
                    // ReqType condition is needed. The request id and employee code alone pick the
                    // row.
                    sb.Append(" SELECT EmpInfoReq.ReqId, EmpInfoReq.ReqDate, EmpInfoReq.loc_Add1, EmpInfoReq.loc_Add2, EmpInfoReq.loc_Add3, EmpInfoReq.loc_Add4, ");
                    sb.Append(" EmpInfoReq.per_Add1, EmpInfoReq.per_Add2, EmpInfoReq.per_Add3, EmpInfoReq.per_Add4, EmpInfoReq.off_tel, EmpInfoReq.ext_no, ");
                    sb.Append(" EmpInfoReq.mob_tel, EmpInfoReq.Marital_status, EmpInfoReq.Cityname, EmpInfoReq.DistrictName, EmpInfoReq.stateName, EmpInfoReq.PinCode, ");
                    sb.Append(" EmpInfoReq.p_Pin, EmpInfoReq.p_city, EmpInfoReq.p_dist, EmpInfoReq.p_state, ApproveFlag, ");
                    sb.Append(" EmpInfoReq.Email,EmpInfoReq.AltemailID, EmpInfoReq.Child, EmpInfoReq.father_name, EmpInfoReq.bank_acno, EmpInfoReq.Husband_name, ");
                    sb.Append(" EmpInfoReq.AadharNo_New, EmpInfoReq.pan_no_new, EmpInfoReq.tel_no, EmpInfoReq.UanNo,EmpInfoReq.per_tel  ");
                    sb.Append(" FROM (empinfo INNER JOIN EmpInfoReq ON empinfo.emp_code = EmpInfoReq.emp_code ) LEFT JOIN empinfo ApproverInfo ");
                    sb.Append(" ON EmpInfoReq.ApproverCode = ApproverInfo.emp_code ");
                    sb.Append(" Where EmpInfoReq.ReqId =? And EmpInfoReq.emp_code=? ");
                    mCmd1.Parameters.Add("@ReqId", OleDbType.Integer).Value = mReqId;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                }

                mCmd1.CommandText = sb.ToString();
                mResult = new DataTable();
                mResult = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception)
            {
                mResult = null;
            }

            return mResult;
        }

        #endregion

    }
}
