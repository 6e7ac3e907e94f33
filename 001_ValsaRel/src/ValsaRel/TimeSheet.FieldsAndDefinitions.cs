/*
 * Stores and lists time-sheet period definitions (TimeSheetDef rows), and the employee sheets
 * (TimeSheetMast rows) filed against them, for an ASP.NET web app. The instance methods share one
 * reused command object (mCmd1) and StringBuilder (sb), and they route SQL through objDB, which a
 * constructor builds from the provider string. The list methods do not run queries themselves.
 * They fill an SqlDataSource with a select statement and positional "?" parameters, so every Add
 * call must match the order of the placeholders. Failures are usually caught and stored in the
 * public ex field rather than thrown.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConnection;
using System.Data.OleDb;
using System.Data.Common;
using System.Collections.Generic;

namespace ValsaRel
{
    public partial class TimeSheet
    {
        /// <summary>
        /// Fields of one TimeSheetDef row. SaveTimeSheetDef writes them and fillTimeSheetDef loads
        /// them. IsActive is stored as a byte, and TimeSheetDefList shows 1 as Active and any other
        /// value as Deactive.
        /// </summary>
        public int SheetId { get; set; }
        public DateTime FromDt { get; set; }
        public DateTime ToDt { get; set; }
        public string SheetDesc { get; set; }
        public byte IsActive { get; set; }

        /// <summary>
        /// Fields of one employee sheet (a TimeSheetMast row) that is tied to a definition through
        /// SheetId.
        /// </summary>
        public int SheetMastId { get; set; }
        public int emp_code { get; set; }
        public byte IsEditable { get; set; }
        public DateTime AppDate { get; set; }
        public DateTime AppTime { get; set; }
        /// <summary>
        /// Nullable because a sheet has no approval date or time until it is approved.
        /// </summary>
        public DateTime? ApproveDate { get; set; }
        public DateTime? ApproveTime { get; set; }


        public string AppStatus { get; set; }
        public string Remark { get; set; }

        public bool IsApprover { get; set; }
        public byte SubmitToHOD1 { get; set; }

        public bool TssShowFromToTime { get; set; }

        /// <summary>
        /// Shared working state. Each instance method fetches mCmd1 through BraneBex.GetCommand and
        /// rebuilds sb before use, so these carry nothing between calls.
        /// </summary>
        OleDbCommand mCmd1 = null;
        OleDbConnection mCon = null;
        StringBuilder sb = null;


        /// <summary>
        /// Fixed index values grouped by prefix, probably grid column positions. The d-prefixed
        /// values follow the column order selected by the instance TimeSheetDefList, starting at 2.
        /// The m-prefixed values follow the column order of TimeSheetMastList, from FromDt through
        /// SubmitToHOD1, also starting at 2.
        /// </summary>
        public const byte tMastId = 0;
        public const byte tMastName = 1;
        public const byte tMastType = 2;

        public const byte dFromDt = 2;
        public const byte dToDt = 3;
        public const byte dSheetDesc = 4;
        public const byte dIsActive = 5;
        public const byte dSheetId = 6;

        public const byte mFromDt = 2;
        public const byte mToDt = 3;
        public const byte mSheetDesc = 4;
        public const byte mAppDate = 5;
        public const byte mAppTime = 6;
        public const byte mAppStatus = 7;
        public const byte mTotalCount = 8;
        public const byte mRemark = 9;
        public const byte mSheetMastId = 10;
        public const byte mSheetId = 11;
        public const byte mIsEditable = 12;
        public const byte mSubmitToHOD1 = 13;

        /// <summary>
        /// The a-prefixed indexes run from 1 to 13 and then jump to 15 for aSubmitToHOD1. Keep the
        /// values as they are when adding a column.
        /// </summary>
        public const byte aEmpTCode = 1;
        public const byte aEmpName = 2;
        public const byte aFromDt = 3;
        public const byte aToDt = 4;
        public const byte aAppDt = 5;
        public const byte aAppTime = 6;
        public const byte aRemark = 7;
        public const byte aAppStatus = 8;
        public const byte aSheetMastId = 9;
        public const byte aSheetId = 10;
        public const byte aEmpCode = 11;
        public const byte aSheetDesc = 12;
        public const byte aAction_ID = 13;
        public const byte aSubmitToHOD1 = 15;

        /// <summary>
        /// Table and column names of the grouping master. Both constructors set MasterType to "G",
        /// so these always end up naming the EmpGroup columns.
        /// </summary>
        private string MasterTable = "", MasterName = "", MasterId = "";
        public string MasterType { get; set; }
        public GridView mTransGrid = null;
        public Exception ex = null;
        private string mProvider = "";
        private string compCode = "", compName = "";


        private int mFinalApproverEmpCode = 0;

        public string ProjectIds { get; set; }

        public int? ActualApproverCode { get; set; }

        public string ApproverEmail { get; set; }
        public string ApproverName { get; set; }
        public string ApproverMobile { get; set; }
        public string ApproverTCode { get; set; }

        public string EmpEmail_WF { get; set; }
        public string EmpName_WF { get; set; }
        public string EmpMobile_WF { get; set; }
        public string EmpTcode_WF { get; set; }

        public string MailUrl { get; set; }
        public string SendEmailToAppr { get; set; }
        public string SendSMSToAppr { get; set; }
        public string SendEmailToEmp { get; set; }
        public string SendSMSToEmp { get; set; }




        /// <summary>
        /// Database access object built from mProvider. Every query in the instance methods goes
        /// through its ExecNonQuery, ExecReader or GetSqlDataSource.
        /// </summary>
        PelriZa.Interface.IDatabase objDB = null;

        SpineWorkFlow.WorkFlowRules objWorkflow = null;


        /// <summary>
        /// Takes the provider, company code and company name from the session of a new Page. Use
        /// this constructor only while an HTTP request with a session is active. Convert.ToString
        /// turns a missing session key into an empty string.
        /// </summary>
        public TimeSheet()
        {
            Page page = new Page();
            mProvider = Convert.ToString(page.Session["Provider"]);
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            compCode = Convert.ToString(page.Session["CompanyCode"]);
            compName = Convert.ToString(page.Session["CompanyName"]);

            // MasterType is assigned "G" just before the test, so the "G" branch is the one that
            // runs. The "D" branch only matters if this assignment changes.
            MasterType = "G";
            if (MasterType == "G")
            {
                MasterTable = "EmpGroup";
                MasterName = "EmpGroup.GroupName";
                MasterId = "EmpGroup.GroupId";
            }
            else if (MasterType == "D")
            {
                MasterTable = "DivisionMaster";
                MasterName = "DivisionMaster.DivisionName";
                MasterId = "DivisionMaster.DivisionId";
            }
        }

        /// <summary>
        /// For callers that already hold the provider string. Unlike the parameterless constructor,
        /// this one leaves compCode and compName empty.
        /// </summary>
        public TimeSheet(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);

            MasterType = "G";
            if (MasterType == "G")
            {
                MasterTable = "EmpGroup";
                MasterName = "EmpGroup.GroupName";
                MasterId = "EmpGroup.GroupId";
            }
            else if (MasterType == "D")
            {
                MasterTable = "DivisionMaster";
                MasterName = "DivisionMaster.DivisionName";
                MasterId = "DivisionMaster.DivisionId";
            }
        }

        /// <summary>
        /// Inserts a new definition when id is 0 and otherwise updates the row whose SheetId equals
        /// id. In both cases the values come from FromDt, ToDt, SheetDesc and IsActive. SheetId is
        /// assigned before the write, so it holds the new or updated key even if the write then
        /// fails. Failures are stored in ex, and nothing is thrown or returned.
        /// </summary>
        public void SaveTimeSheetDef(int id)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                if (id == 0)
                {
                    sb.Append(" Insert into TimeSheetDef( ");
                    sb.Append(" FromDt, ToDt, SheetDesc, IsActive, SheetId )");
                    sb.Append(" Values ");
                    sb.Append(" (?, ?, ?, ?, ?)");

                    // A new row takes its key from GetMaxID on TimeSheetDef.SheetId, computed here
                    // rather than by the database.
                    SheetId = WebConnection.DbCommon.GetMaxID("TimeSheetDef", "SheetId", mProvider);
                }
                else
                {
                    sb.Append(" Update TimeSheetDef Set ");
                    sb.Append(" FromDt=?, ");
                    sb.Append(" ToDt=?, ");
                    sb.Append(" SheetDesc=?, ");
                    sb.Append(" IsActive=? ");
                    sb.Append(" where SheetId=? ");

                    SheetId = id;
                }

                // OleDb binds "?" placeholders by position, not by name. One parameter order
                // serves both statements because both list FromDt, ToDt, SheetDesc and IsActive
                // first, with SheetId last: as the inserted key in one and as the where key in the
                // other.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@SheetDesc", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsActive", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);

                mCmd1.Parameters["@FromDt"].Value = FromDt;
                mCmd1.Parameters["@ToDt"].Value = ToDt;
                mCmd1.Parameters["@SheetDesc"].Value = SheetDesc;
                mCmd1.Parameters["@IsActive"].Value = IsActive;
                mCmd1.Parameters["@SheetId"].Value = SheetId;

                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception lex)
            {
                ex = lex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Deletes each definition in a comma-separated id list that no TimeSheetMast row refers
        /// to. It returns the total rows deleted. For "3,,7", empty entries are dropped, so ids 3
        /// and 7 are checked. If 3 has a sheet and 7 does not, only 7 is deleted and the result is
        /// 1. A non-numeric id throws inside the loop, so the count reached so far is returned and
        /// earlier deletes stay in place.
        /// </summary>
        public int DeleteTimeSheetDef(string ids)
        {
            bool lDelete = false;
            DbDataReader lReader = null;
            int iCnt = 0, lCount = 0;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                // RemoveEmptyEntries lets trailing or doubled commas pass without a conversion
                // error.
                string[] id = ids.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                for (iCnt = 0; iCnt < id.Length; iCnt++)
                {
                    SheetId = Convert.ToInt32(id[iCnt]);

                    mCmd1.CommandText = "Select SheetId from TimeSheetMast Where SheetId = ? ";
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                    mCmd1.Parameters["@SheetId"].Value = SheetId;


                    lReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    // Any sheet filed against the definition blocks its delete, so existing
                    // employee sheets never lose their period.
                    if (lReader.HasRows)
                    {
                        lDelete = false;
                    }
                    else
                    {
                        lDelete = true;
                    }
                    lReader.Close();

                    if (lDelete)
                    {

                        // No parameters are reset here. The @SheetId parameter from the usage
                        // check is still in the collection, so it binds to this query's single
                        // placeholder.
                        mCmd1.CommandText = " SELECT SheetDesc from TimeSheetDef Where SheetId=? ";
                        lReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                        String vStrdesc = "";
                        if (lReader.HasRows)
                        {
                            if (lReader.Read())
                            {
                                vStrdesc = Convert.ToString(lReader["SheetDesc"]);
                            }
                        }
                        lReader.Close();

                        mCmd1.CommandText = "Delete from TimeSheetDef Where SheetId = ? ";
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                        mCmd1.Parameters["@SheetId"].Value = SheetId;

                        // The per-id row counts are added together, so the return value is the
                        // total across all ids.
                        lCount = lCount + objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        StringBuilder strbld = new StringBuilder();
                        strbld.Clear();
                        strbld.Append("Description : ");
                        strbld.Append(vStrdesc);
                        strbld.Append(", deleted. ");
                        // Each deletion writes a log entry with the description read before the
                        // row was removed. With a blank description the text reads "Description :
                        // , deleted. ".
                        saveSettingsDeleteRoster(Convert.ToString(strbld));
                    }
                }
                return lCount;
            }
            catch (Exception lex)
            {
                // The exception is discarded here rather than stored in ex. Callers only see the
                // partial count.
                return lCount;
            }
            finally
            {
                if (lReader != null)
                {
                    if (!lReader.IsClosed)
                    {
                        lReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Loads one definition into FromDt, ToDt, SheetDesc and IsActive. If no row matches, those
        /// properties keep their previous values and only SheetId changes, so callers cannot tell a
        /// missing row from a real one without other checks.
        /// </summary>
        public void fillTimeSheetDef(int id)
        {
            DbDataReader lReader = null;

            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                SheetId = id;

                sb.Append(" SELECT SheetId,FromDt,ToDt,SheetDesc,IsActive ");
                sb.Append(" from TimeSheetDef ");
                sb.Append(" Where SheetId = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                mCmd1.Parameters["@SheetId"].Value = SheetId;

                lReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // Only the first row is read. SheetId is the lookup key, so at most one row is
                // expected.
                if (lReader.HasRows)
                {
                    lReader.Read();

                    FromDt = Convert.ToDateTime(lReader["FromDt"]);
                    ToDt = Convert.ToDateTime(lReader["ToDt"]);
                    SheetDesc = Convert.ToString(lReader["SheetDesc"]);
                    IsActive = Convert.ToByte(lReader["IsActive"]);

                }
                lReader.Close();

            }
            catch (Exception lex)
            {
                ex = lex;
            }
            finally
            {
                if (lReader != null)
                {
                    if (!lReader.IsClosed)
                    {
                        lReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Writes a user web log entry for the "Define Week" screen, using the employee code from
        /// the session and the client address of the current request. Any failure is swallowed, so
        /// a logging error never changes the result of DeleteTimeSheetDef.
        /// </summary>
        private static void saveSettingsDeleteRoster(string strdesc)
        {

            try
            {
                Page page = new Page();
                UserWebLog mObjUserWebLog = new UserWebLog();
                BridaFen.HomePageComp obj = new BridaFen.HomePageComp();
                mObjUserWebLog.LogDesc = strdesc;
                mObjUserWebLog.TopMenuName = "Time";
                mObjUserWebLog.ModuleName = "Manage Time Sheet > Define Week";
                mObjUserWebLog.Emp_code = Convert.ToInt32(page.Session["EmpCode"]);
                mObjUserWebLog.UserType = 2;
                // Rebuilds the current time from whole fields, which drops the fractional seconds.
                // For example, 10:15:30.842 is logged as 10:15:30.
                mObjUserWebLog.LogDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month,
                    DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                mObjUserWebLog.ActionId = 3;
                mObjUserWebLog.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;
                mObjUserWebLog.saveUserWebLog(false);
            }
            catch (Exception lex)
            {


            }
        }

        /// <summary>
        /// Fills the caller's data source with every definition, newest FromDt first. mProvider is
        /// used as both the connection string and the input to the factory. Errors go to ex.
        /// </summary>
        public void TimeSheetDefList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1)
        {
            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT FromDt,ToDt,SheetDesc,IsActive,SheetId ");
                sb.Append(" from TimeSheetDef ");
                sb.Append(" order by FromDt desc ");

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);

            }
            catch (Exception lex)
            {
                ex = lex;
            }
        }

        /// <summary>
        /// Lists the employee sheets joined to their definitions, newest sheet first. Unlike the
        /// other methods, it builds its own database object from mProvider1, so no instance is
        /// needed. Errors are swallowed without a trace.
        /// </summary>
        public static void TimeSheetDefProjIdList(System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, string mFilterCond, string mProvider1, string mCallfrm)
        {
            PelriZa.Interface.IDatabase objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider1);
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(" SELECT TimeSheetDef.SheetDesc, TimeSheetMast.SheetMastId, ");
                sb.Append(" TimeSheetDef.SheetId as Sheet_id, TimeSheetDef.FromDt, TimeSheetDef.ToDt ");
                sb.Append(" FROM TimeSheetDef, TimeSheetMast ");
                sb.Append(" WHERE TimeSheetDef.SheetId = TimeSheetMast.SheetId ");
                if (mCallfrm == "dialyentry")
                {
                    sb.Append(" AND (TimeSheetMast.AppStatus = 'I' OR TimeSheetMast.AppStatus = 'R') ");
                    sb.Append(" AND SubmitToHOD1 = 0 ");
                }
                mSqlDataSource1.SelectParameters.Clear();
                // mFilterCond carries an employee code as text and is bound as an Int32. An empty
                // string means the list covers all employees.
                if (mFilterCond != "")
                {
                    sb.Append(" AND TimeSheetMast.emp_code = ? ");
                    mSqlDataSource1.SelectParameters.Add("@emp_code", System.Data.DbType.Int32, mFilterCond);
                }
                sb.Append(" ORDER BY TimeSheetMast.SheetMastId DESC, TimeSheetDef.FromDt DESC ");

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider1;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Lists definitions with a readable Status column. When mFilterCond holds an employee
        /// code, the list drops periods that employee has already filed a sheet for, and periods
        /// that ended before the employee joined.
        /// </summary>
        public static void TimeSheetDefList(System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, string mFilterCond, string mProvider1)
        {
            PelriZa.Interface.IDatabase objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider1);
            try
            {
                string lStrJDate = string.Empty; //Joining Date
                // The joining date is fetched only when an employee code is given. An empty result
                // turns the date filter off further down.
                if (mFilterCond.Trim() != string.Empty)
                {
                    lStrJDate = GetEmployeeDo_JoinDate(mFilterCond, mProvider1);
                }

                StringBuilder sb = new StringBuilder();
                sb.Append(" SELECT FromDt, ToDt, SheetDesc, SheetId as Sheet_id, ");
                sb.Append(" CASE IsActive WHEN 1 THEN 'Active' ELSE 'Deactive' END AS \"Status\" ");
                sb.Append(" FROM TimeSheetDef WHERE 1=1 ");

                mSqlDataSource1.SelectParameters.Clear();
                if (mFilterCond.Trim() != string.Empty)
                {

                    // The parameters are added in the same order as the placeholders: the employee
                    // code first, then the joining date three times.
                    sb.Append(" AND SheetId NOT IN ");
                    sb.Append(" (SELECT SheetId FROM TimeSheetMast WHERE emp_code = ?) ");
                    mSqlDataSource1.SelectParameters.Add("@emp_code", System.Data.DbType.Int32, mFilterCond);


                    if (lStrJDate.Trim() != string.Empty)
                    {
                        sb.Append(" AND ");
                        // Keeps a period that contains the joining date or starts on or after it.
                        // For a period running Monday to Sunday and a Wednesday joining date, the
                        // first test holds and the period is kept. A period that ended the Sunday
                        // before fails both tests and is dropped.
                        sb.Append(" ((FromDt <= ? AND ToDt >= ?) OR FromDt >= ?) ");
                        mSqlDataSource1.SelectParameters.Add("@FromDt", System.Data.DbType.Date, lStrJDate);
                        mSqlDataSource1.SelectParameters.Add("@ToDt", System.Data.DbType.Date, lStrJDate);
                        mSqlDataSource1.SelectParameters.Add("@FromDt1", System.Data.DbType.Date, lStrJDate);
                    }
                }

                sb.Append(" ORDER BY FromDt DESC");

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider1;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns the employee's do_join value from empinfo as trimmed text. It returns an empty
        /// string for a blank code, for no matching row, for a null date, or when any error occurs.
        /// Val reads the leading number, so "12abc" looks up employee 12.
        /// </summary>
        public static string GetEmployeeDo_JoinDate(string mEmp_code, string mProvider1)
        {
            PelriZa.Interface.IDatabase objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider1);
            DbDataReader lReader = null;
            try
            {
                string lStrJDate = string.Empty;
                if (mEmp_code.Trim() != string.Empty)
                {
                    OleDbCommand lCmd = null;
                    WebConnection.BraneBex.GetCommand(ref lCmd);
                    StringBuilder sb = new StringBuilder();
                    sb.Append(" SELECT do_join FROM empinfo WHERE emp_code = ? ");
                    lCmd.Parameters.Clear();
                    lCmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mEmp_code));
                    lCmd.CommandText = sb.ToString();
                    lReader = objDB.ExecReader(lCmd.CommandText, lCmd.Parameters);
                    if (lReader.HasRows)
                    {
                        // If more than one row matched, the last one read wins.
                        while (lReader.Read())
                        {
                            lStrJDate = Convert.ToString(lReader["do_join"]).Trim();
                        }
                        lReader.Close();
                    }
                }
                return lStrJDate;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
            finally
            {
                if (lReader != null)
                {
                    if (!lReader.IsClosed) lReader.Close();
                }
            }
        }

        /// <summary>
        /// Builds the employee's sheet list for the status named in reportType. The list is limited
        /// by a "Current" flag in cIsChecked ("True" restricts it to periods that include today), a
        /// configured earliest FromDt, and the joining date. The result goes into the caller's data
        /// source, newest period first. Errors are stored in ex.
        /// </summary>
        public void TimeSheetMastList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, int empCode, string reportType, string cIsChecked)
        {

            string filter = "";
            string lStrPeriod = "";

            string lStrJDate = string.Empty; //Joining Date

            try
            {
                HRUserSetup.PayslipUserSetUp obj = new HRUserSetup.PayslipUserSetUp();
                // Configured lower bound for FromDt. An empty value means no bound.
                lStrPeriod = obj.getWebDataFilter("TimeWebDataFilter", "TimeSheetDtFilter");

                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                lStrJDate = GetEmployeeDo_JoinDate(Convert.ToString(empCode), mProvider);


                // The report names map to AppStatus codes. "History", or any name not listed here,
                // leaves filter empty, which means every status.
                if (reportType == "In Process")
                {
                    filter = "I";
                }
                else if (reportType == "On Hold")
                {
                    filter = "O";
                }
                else if (reportType == "Rejected")
                {
                    filter = "R";
                }
                else if (reportType == "Approved")
                {
                    filter = "A";
                }
                else if (reportType == "Lapsed")
                {
                    filter = "L";
                }
                else if (reportType == "History")
                {
                    filter = "";
                }

                mSqlDataSource1.SelectParameters.Clear();

                // Closed statuses (A, R, L) without the current-period flag need only the
                // employee's filed sheets, with a single employee-code parameter.
                if ((filter == "A" || filter == "R" || filter == "L") && cIsChecked == "False")
                {
                    sb.Append(" SELECT FromDt, ToDt, SheetDesc, AppDate, AppTime, AppStatus, 0 as TotalCount, TimeSheetMast.Remark, ");
                    sb.Append(" SheetMastId, TimeSheetMast.SheetId, IsEditable, SubmitToHOD1, ");
                    sb.Append(" HODEmpCode, EmpInfo.Emp_T_Code AS HODCode,EmpInfo.Emp_Name AS HODName  ");
                    sb.Append(" FROM TimeSheetDef INNER JOIN TimeSheetMast ");
                    sb.Append(" ON TimeSheetDef.SheetId= TimeSheetMast.SheetId ");
                    sb.Append(" Left Join EmpInfo ON ");
                    sb.Append(" HODEmpCode=EmpInfo.emp_Code");
                    sb.Append(" where TimeSheetMast.emp_code = ? ");

                    mSqlDataSource1.SelectParameters.Add("@empCode", System.Data.DbType.Int32, empCode.ToString());

                }
                else
                {
                    // In Process and History also show periods the employee has not filed yet:
                    // active definitions with no TimeSheetMast row for this employee. These come
                    // first and are joined to the filed sheets by UNION.
                    if (filter == "I" || filter == "")
                    {
                        // Constants fill the columns a definition row does not have, such as an
                        // empty AppStatus and SheetMastId 0. This makes the column list match the
                        // filed-sheet select after the UNION.
                        sb.Append(" SELECT FromDt, ToDt, SheetDesc,null as AppDate, null as AppTime,'' as AppStatus,  0 as TotalCount, ");
                        sb.Append(" '' as Remark, 0 as SheetMastId, SheetId, 0 as IsEditable, 0 as SubmitToHOD1, ");
                        sb.Append(" Null as HODEmpCode, Null AS HODCode,Null AS HODName  ");
                        sb.Append(" FROM TimeSheetDef WHERE  ");

                        // fromdt1 and todt1 both bind today's date, so only the period that
                        // includes today is left.
                        if (cIsChecked == "True")
                        {
                            sb.Append(" (fromdt <= ? AND todt >= ?) AND ");
                            mSqlDataSource1.SelectParameters.Add("@fromdt1", System.Data.DbType.Date, System.DateTime.Today.ToString());
                            mSqlDataSource1.SelectParameters.Add("@todt1", System.Data.DbType.Date, System.DateTime.Today.ToString());
                        }

                        sb.Append(" SheetId NOT IN(SELECT SheetId FROM TimesheetMast ");
                        sb.Append(" WHERE emp_code= ?) ");
                        sb.Append("  AND IsActive=1 ");

                        mSqlDataSource1.SelectParameters.Add("@empCode", System.Data.DbType.Int32, empCode.ToString());

                        if (lStrPeriod != "")
                        {
                            sb.Append(" And FromDt >= ? ");
                            mSqlDataSource1.SelectParameters.Add("@FilterFromDate", System.Data.DbType.Date, lStrPeriod);
                        }

                        if (lStrJDate.Trim() != string.Empty)
                        {
                            sb.Append(" AND ");
                            sb.Append(" ((timeSheetDef.FromDt <= ? AND timeSheetDef.ToDt >= ?) OR timeSheetDef.FromDt >= ?) ");
                            mSqlDataSource1.SelectParameters.Add("@JoinFromDt", System.Data.DbType.Date, lStrJDate);
                            mSqlDataSource1.SelectParameters.Add("@JoinToDt", System.Data.DbType.Date, lStrJDate);
                            mSqlDataSource1.SelectParameters.Add("@JoinFromDt1", System.Data.DbType.Date, lStrJDate);
                        }



                        // Every placeholder before this point belongs to the unfiled branch, so
                        // its parameters are already in order. Everything appended afterwards
                        // binds to the filed-sheet select.
                        sb.Append(" UNION ");
                    }

                    // The filed-sheet select is used by every report except the closed-status case
                    // without the flag. It left-joins EmpInfo to add the HOD's code and name.
                    sb.Append(" SELECT FromDt, ToDt, SheetDesc, AppDate, AppTime, AppStatus, 0 as TotalCount, Remark, ");
                    sb.Append(" SheetMastId, TimeSheetMast.SheetId, IsEditable, SubmitToHOD1, ");
                    sb.Append(" HODEmpCode, EmpInfo.Emp_T_Code AS HODCode,EmpInfo.Emp_Name AS HODName  ");
                    sb.Append(" FROM TimeSheetDef INNER JOIN TimeSheetMast ");
                    sb.Append(" ON TimeSheetDef.SheetId= TimeSheetMast.SheetId ");
                    sb.Append(" Left Join EmpInfo ON ");
                    sb.Append(" HODEmpCode=EmpInfo.emp_Code");
                    sb.Append(" where 1=1 AND ");
                    if (cIsChecked == "True")
                    {
                        sb.Append(" (fromdt <= ? AND todt >= ? ) AND ");
                        mSqlDataSource1.SelectParameters.Add("@fromdt2", System.Data.DbType.Date, System.DateTime.Today.ToString());
                        mSqlDataSource1.SelectParameters.Add("@todt2", System.Data.DbType.Date, System.DateTime.Today.ToString());
                    }
                    sb.Append(" TimeSheetMast.emp_code = ?  ");

                    mSqlDataSource1.SelectParameters.Add("@mempCode", System.Data.DbType.Int32, empCode.ToString());


                }
                // SQL attaches this condition, and the period and join-date conditions below, to
                // the last select only. For "In Process", the unfiled rows (AppStatus '')
                // therefore stay, and only filed sheets must have status I.
                if (filter != "")
                {
                    sb.Append(" And AppStatus = ? ");
                    mSqlDataSource1.SelectParameters.Add("@AppStatus", System.Data.DbType.String, filter);
                }

                if (lStrPeriod != "")
                {
                    sb.Append(" And FromDt >= ? ");
                    mSqlDataSource1.SelectParameters.Add("@FilterFromDate", System.Data.DbType.Date, lStrPeriod);
                }

                // Trace for "Approved" with the flag "True": there is no union, and the parameters
                // are today, today, empCode, "A", then the optional period date and three joining
                // dates, matching the placeholders in order.
                if (lStrJDate.Trim() != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(" ((timeSheetDef.FromDt <= ? AND timeSheetDef.ToDt >= ?) OR timeSheetDef.FromDt >= ?) ");
                    mSqlDataSource1.SelectParameters.Add("@JoinFromDt", System.Data.DbType.Date, lStrJDate);
                    mSqlDataSource1.SelectParameters.Add("@JoinToDt", System.Data.DbType.Date, lStrJDate);
                    mSqlDataSource1.SelectParameters.Add("@JoinFromDt1", System.Data.DbType.Date, lStrJDate);
                }

                TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo");

                // With a UNION, this order applies to the combined result.
                sb.Append(" ORDER BY FromDt DESC ");

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception lex)
            {

                ex = lex;

            }
            finally
            {

            }
        }

        /// <summary>
        /// Fields of one time entry: its project, dates, start and end time, and hours. ToTime is
        /// nullable, so an entry can have a start time without an end time.
        /// </summary>
        public int SrNo { get; set; }
        public int ProjId { get; set; }
        public DateTime EffectiveDt { get; set; }
        public DateTime ActualDt { get; set; }

        public DateTime FromTime { get; set; }
        public DateTime? ToTime { get; set; }
        public double workHrs { get; set; }
        public double TotalworkHrs { get; set; }
        public string TSRemark { get; set; }

        public byte Invoiceable { get; set; }

        public string HrRemark { get; set; }
        public int HrEmp_code { get; set; }

        /// <summary>
        /// Client-side ids of page controls, kept as text for the page code that uses them.
        /// </summary>
        public string SrvGridClientId { get; set; }
        public string GridCounterCLientId { get; set; }
        public string HdnCLientId { get; set; }
        public string HdnProjIDsCLientId { get; set; }
        public string PStartDtCLientId { get; set; }
        public string PEndDtCLientId { get; set; }

        public double ItemVal { get; set; }

        public string RequestFrom { get; set; }

        public string AddTransRecords { get; set; }

        /// <summary>
        /// Both flags are backed by private fields that start as false.
        /// </summary>
        public bool TimesheetAutoApproveOnSubmit
        {
            get { return mTimesheetAutoApproveOnSubmit; }
            set { mTimesheetAutoApproveOnSubmit = value; }
        }
        private bool mTimesheetAutoApproveOnSubmit = false;

        public bool IsCallfromMobile = false;

        public bool IsCallFromHOD
        {
            get { return mIsCallFromHOD; }
            set { mIsCallFromHOD = value; }
        }
        private bool mIsCallFromHOD = false;

        public int HODEmpCode { get; set; }

        public int? Apr_emp_code { get; set; }

        public int ProjectDeptId { get; set; }
        public string ProjectDepartmentName { get; set; }
        public string ProjectDepartmentDesc { get; set; }
        /// <summary>
        /// The lists are created with the object, so callers can add to them without a null check.
        /// </summary>
        public List<int> lstProjectName = new List<int>();
        public List<int> lstEmpCode = new List<int>();
    }
}
