/*
 * Runs the database work behind employee web roles, login settings, monthly attendance publishing
 * and expense approval for one component. The write methods act on the employee held in EmpCode,
 * so callers set EmpCode, WebFlag, WebUserGroupIds and the login properties before calling
 * UpdateRoleManage or UpdateEmailPassword. Every method gets the shared mCmd1 from
 * BraneBex.GetCommand, builds its SQL in the shared sb and runs it through objDB. The ?
 * placeholders are positional, so parameters must be added in the same order as they appear in the
 * SQL. Most methods do not throw: they store the exception in ex or GlobalFunctions.gException, or
 * return null or false.
 */
#region

using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using TorriTix;
using PelriZa;
using PelriZa.Interface;
using WebConnection;

#endregion

namespace BridaFen
{
    public partial class HomePageComp
    {
        /// <summary>
        /// Deletes each document category in a comma-separated id list unless CompPolicyDocs still
        /// refers to it. Returns false at the first category that is still referenced, with
        /// returnMsg set. Categories earlier in the list have already been deleted by then. An id
        /// that is not an integer throws in Convert.ToInt32, which the catch turns into false with
        /// a general message.
        /// </summary>
        public bool DeleteDocCategory(string mIDs, ref string returnMsg)
        {
            try
            {
                sb = new StringBuilder();
                string[] spearator = { "," };
                string[] splitIds;
                DbDataReader dr;
                bool flag = false;
                // RemoveEmptyEntries drops empty pieces, so "4,,7," yields only 4 and 7, and an
                // empty string yields no ids and a return of true.
                splitIds = mIDs.Split(spearator, StringSplitOptions.RemoveEmptyEntries);
                BraneBex.GetCommand(ref mCmd1);
                foreach (string splitId in splitIds)
                {
                    #region Reference Check

                    mCmd1.CommandText = " Select DocCategoryId from CompPolicyDocs Where DocCategoryId=? ";

                    // The parameter list is cleared for each id, because the same command is
                    // reused and the reference check must take only the current id.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@DocCategoryId", OleDbType.Integer);
                    mCmd1.Parameters["@DocCategoryId"].Value = Convert.ToInt32(splitId);
                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    // No rows means no policy document uses this category, so it may be deleted.
                    if (!dr.HasRows)
                    {
                        flag = true;
                    }
                    // The reader is closed before the delete runs on the same command.
                    dr.Close();
                    if (flag)
                    {
                        #region

                        // The delete reuses the @DocCategoryId parameter left from the reference
                        // check. Its ? binds to that same id, so the parameter list must not be
                        // cleared between the two statements.
                        mCmd1.CommandText = " Delete from DocCategoryMast Where DocCategoryId =? ";
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        // The flag is reset so the next id must pass its own reference check.
                        flag = false;

                        #endregion
                    }
                    else
                    {
                        returnMsg = "* Can not delete data, as it is reference to another entry.";
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                returnMsg = "Can not delete data.";
                return false;
            }
            finally
            {
            }
        }

        #endregion

        #region Properties

        public string WebUserGroupIds { get; set; }

        #endregion

        /// <summary>
        /// Lists employees that passed the checker step ('Y'), ordered by emp_t_code and narrowed
        /// by status, a raw SQL fragment, a joining-date range and required roles. Returns null if
        /// anything fails, including a role list that does not parse as integers.
        /// </summary>
        public DataSet ManagerRoleList(string mFilter, string mRoleFilter, string mStatus = "", string pFromDt = "",
            string pToDt = "")
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                DataSet ds = new DataSet();

                #region SQL

                sb.Append(" SELECT emp_code, emp_t_code, emp_name, do_join, ");
                sb.Append(" webusergroupids, webflag FROM empinfo ");
                sb.Append(" WHERE empinfo.checker='Y' ");

                mCmd1.Parameters.Clear();

                // Status "1" keeps employees whose resign date is today or later and whose join
                // date is today or earlier. Status "2" keeps those whose resign date is on or
                // before today. Status "3" keeps EmpStatus 'A'. Any other value adds no status
                // filter.
                if (mStatus == "1")
                {
                    sb.Append(" and empinfo.Do_resign >= ? and empinfo.do_join <= ? ");
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate).Value = DateTime.Today.Date;
                    mCmd1.Parameters.Add("@Do_Join", OleDbType.DBDate).Value = DateTime.Today.Date;
                }
                else if (mStatus == "2")
                {
                    sb.Append(" and empinfo.Do_resign <= ? ");
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate).Value = DateTime.Today.Date;
                }
                else if (mStatus == "3")
                {
                    sb.Append(" AND EmpInfo.EmpStatus='A' ");
                }

                // mFilter is appended verbatim, so it must start with its own AND and be valid
                // SQL.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                // The date range applies only when both bounds are given. Its two parameters
                // follow any status parameters, matching the order of their ? marks in the text.
                if (pFromDt != "" && pToDt != "")
                {
                    sb.Append(" and empinfo.do_join >= ? and empinfo.do_join <= ? ");
                    mCmd1.Parameters.Add("@do_join1", OleDbType.DBDate).Value = pFromDt;
                    mCmd1.Parameters.Add("@do_join2", OleDbType.DBDate).Value = pToDt;
                }

                if (mRoleFilter.Trim() != string.Empty)
                {
                    // int.Parse turns each role id into an integer before it is written into the
                    // SQL text. A blank or non-numeric entry such as "3,,5" throws and the method
                    // returns null.
                    var lstRoles = mRoleFilter.Split(',').Select(int.Parse).ToList();
                    if (lstRoles != null)
                    {
                        if (lstRoles.Count > 0)
                        {
                            sb.Append(" AND (");
                            for (int i = 0; i < lstRoles.Count; i++)
                            {
                                // Roles are joined with AND, so an employee must hold every listed
                                // role, not just one of them.
                                if (i > 0)
                                {
                                    sb.Append(" AND ");
                                }

                                // The stored list is wrapped in commas before matching. For
                                // webusergroupids "3,12" the text becomes ",3,12,". Role 12 then
                                // matches '%,12,%' and role 1 does not, because ",1," is absent.
                                // Each database type needs its own string concatenation syntax.
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int) BraneBex.GetDatabaseType.SqlServer:
                                        sb.Append(" ','+webusergroupids+',' LIKE '%,");
                                        sb.Append(lstRoles[i]);
                                        sb.Append(",%' ");
                                        break;
                                    case (int) BraneBex.GetDatabaseType.MySQL:
                                        sb.Append(" concat(',' , webusergroupids , ',' ) LIKE '%,");
                                        sb.Append(lstRoles[i]);
                                        sb.Append(",%' ");
                                        break;
                                    case (int) BraneBex.GetDatabaseType.Oracle:
                                        sb.Append(" ','||webusergroupids||',' LIKE '%,");
                                        sb.Append(lstRoles[i]);
                                        sb.Append(",%' ");
                                        break;
                                }
                            }

                            sb.Append(") ");
                        }
                    }
                }

                // The ORDER BY is added last so it follows every WHERE condition appended above.
                sb.Append(" ORDER BY emp_t_code ");

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                #endregion
                return ds;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Counts employees per WebUserGroupId from WebUserGroupIdList, joined to Empinfo so the
        /// same status rules as ManagerRoleList can apply. "1" means within the joining-to-resign
        /// window today and "2" means resigned on or before today. Returns null on any failure.
        /// </summary>
        public DataTable GetAssignedRoleCount(string mStatus)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                DataTable dt = new DataTable();

                #region SQL

                sb.Append(" SELECT  WebUserGroupId , Count(WebUserGroupId) AS AssignedCount  ");
                sb.Append(" FROM WebUserGroupIdList  ");
                sb.Append(" INNER JOIN Empinfo on Empinfo.emp_code=WebUserGroupIdList.emp_code ");
                sb.Append(" WHERE 1=1 ");

                if (mStatus == "1")
                {
                    sb.Append(" and empinfo.Do_resign >= ? and empinfo.do_join <= ? ");
                    mCmd1.Parameters.Clear();
                    // Both parameters hold today's date, so their order against the two ? marks
                    // does not change the result.
                    mCmd1.Parameters.Add("@Do_Join", OleDbType.DBDate).Value = DateTime.Today.Date;
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate).Value = DateTime.Today.Date;
                }
                else if (mStatus == "2")
                {
                    sb.Append(" and empinfo.Do_resign <= ? ");
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate).Value = DateTime.Today.Date;
                }

                sb.Append(" GROUP BY  WebUserGroupId ");

                mCmd1.CommandText = sb.ToString();

                // getDataTable takes the table out of the returned DataSet, so callers receive one
                // row per group id with its AssignedCount.
                return (GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters)));

                #endregion
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        #region UserDefined

        /// <summary>
        /// Writes WebFlag and WebUserGroupIds onto the Empinfo row for EmpCode. Failures are stored
        /// in ex rather than thrown, so callers must check ex to see whether the update happened.
        /// </summary>
        public void UpdateRoleManage()
        {
            sb = new StringBuilder();

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append("Update empinfo Set WebFlag=?,WebUserGroupIds=? ");
                sb.Append("Where emp_code=? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@webflag", OleDbType.Integer);
                mCmd1.Parameters["@webflag"].Value = WebFlag;

                mCmd1.Parameters.Add("@WebUserGroupIds", OleDbType.VarChar);
                mCmd1.Parameters["@WebUserGroupIds"].IsNullable = true;
                // A null group list is written as database NULL, which clears the employee's
                // roles. An empty string is stored as it is.
                if (WebUserGroupIds == null)
                {
                    mCmd1.Parameters["@WebUserGroupIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@WebUserGroupIds"].Value = WebUserGroupIds;
                }
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = EmpCode;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e)
            {
                ex = e;
            }
        }

        /// <summary>
        /// Reports whether the employee is named as HR_Onboard_EmpCode on any EmpInfo_Onboard row.
        /// With forCopy, strFilterCondi replaces the EmpCode match and must start with its own AND.
        /// A failure returns true with strErr set, so callers treat an error as "assigned".
        /// </summary>
        public bool isHROnboardEmpAssigned(ref string strErr, bool forCopy = false, string strFilterCondi = "")
        {
            bool isHRonboardEmp = false;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                sb.Append(" select distinct empinfo.emp_code ");
                sb.Append(" from empinfo Inner Join EmpInfo_Onboard ");
                sb.Append(" on empinfo.emp_code = EmpInfo_Onboard.HR_Onboard_EmpCode ");
                sb.Append(" where 1=1 ");

                if (forCopy)
                {
                    sb.Append(strFilterCondi);
                }
                else
                {
                    sb.Append(" and empinfo.emp_code=? ");
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters["@emp_code"].Value = EmpCode;
                }
               
                mCmd1.CommandText = sb.ToString();
                DataTable dt = new DataTable();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // The builder and parameters are cleared so the next caller of the shared command
                // starts empty.
                sb.Clear();
                mCmd1.Parameters.Clear();

                // A null table makes the lifted comparison false, so a missing result counts as
                // not assigned.
                isHRonboardEmp = dt?.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                isHRonboardEmp = true;
                strErr = "Something went wrong!";
            }
            return isHRonboardEmp;
        }

        /// <summary>
        /// Groups attendance rows by mnth_year and webflag with an employee count per group, newest
        /// month first. The empty publish and unpublish columns are placeholders for the caller to
        /// fill. Returns null on failure.
        /// </summary>
        public DataSet FillPublish()
        {
            DataSet ds = null;
            sb = new StringBuilder();

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append("select mnth_year,webflag,count(emp_code) as count, ");
                sb.Append("'' as publish,'' as unpublish ");
                sb.Append("from atten ");
                sb.Append("group by mnth_year,webflag ");
                sb.Append("order by mnth_year desc ");
                mCmd1.CommandText = sb.ToString();

                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                ds = null;
                return ds;
            }
        }

        /// <summary>
        /// Sets webflag on every attendance row of the given month and year, publishing or
        /// unpublishing the whole month at once. Errors go to ex.
        /// </summary>
        public void UpdateAtten(int mWebFlag, int mMnth, int mYear)
        {
            sb = new StringBuilder();

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append("Update atten set webflag=? ");
                sb.Append("Where mnth=? and year=? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@webflag", OleDbType.Integer);
                mCmd1.Parameters["@webflag"].Value = mWebFlag;

                mCmd1.Parameters.Add("@mnth", OleDbType.Integer);
                mCmd1.Parameters["@mnth"].Value = mMnth;

                mCmd1.Parameters.Add("@year", OleDbType.Integer);
                mCmd1.Parameters["@year"].Value = mYear;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e)
            {
                ex = e;
            }
        }

        /// <summary>
        /// Configures the caller's SqlDataSource to select attendance rows of the given months that
        /// have the given webflag, together with employee code and name. The data source runs the
        /// query later, when it is bound.
        /// </summary>
        public void PublishEmp(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, string mMnthYr, int mWebflag,
            string mFilter)
        {
            sb = new StringBuilder();

            try
            {
                // Months are written directly into the IN list, so each comma-separated entry is
                // stripped of spaces and single quotes and kept only if it is all digits. For
                // example "'201901', 201902,abc" becomes "201901,201902".
                string safeMnthYr = string.Join(",", (mMnthYr ?? "").Split(',')
                    .Select(s => s.Trim(' ', '\''))
                    .Where(s => s.Length > 0 && s.All(c => c >= '0' && c <= '9')));

                sb.Append("select atten.emp_code,empinfo.emp_t_code,empinfo.emp_name, ");
                sb.Append("atten.gr_code,atten.br_code,atten.dept,atten.mnth_year ");
                // A left join keeps attendance rows even when no Empinfo row matches, in which
                // case emp_t_code and emp_name come back null.
                sb.Append("from atten left join empinfo ");
                sb.Append("on atten.emp_code=empinfo.emp_code ");
                sb.Append("where atten.mnth_year in (" + safeMnthYr + ") ");
                sb.Append("and atten.webflag=? ");

                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                sb.Append("order by empinfo.emp_t_code ");

                // webflag is the only bound parameter and fills the single ? in the select. Any ?
                // inside mFilter would have no parameter to bind.
                System.Web.UI.WebControls.Parameter parameter =
                    new System.Web.UI.WebControls.Parameter("@webflag", System.TypeCode.Int32, mWebflag.ToString());
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add(parameter);

                mSqlDataSource1.SelectCommand = sb.ToString();
                // The provider and connection string are set before GetSqlDataSource, which
                // receives the configured data source by reference.
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        #endregion

        /// <summary>
        /// This property and the ones that follow hold employee login details that
        /// UpdateEmailPassword writes to Empinfo and EmpUserLogin.
        /// </summary>
        public string email { get; set; }

        public string password { get; set; }

        public string empgreet { get; set; }

        public string nickname { get; set; }

        public string empcalendar { get; set; }

        public string markwebatten { get; set; }

        public string sysusername { get; set; }

        public string webpass { get; set; }

        /// <summary>
        /// EmpUserLogin table Column
        /// </summary>
        public int? LocId { get; set; }

        /// <summary>
        /// Written to EmpUserLogin.AssignAutoShift as a TinyInt.
        /// </summary>
        public byte assignautoshift { get; set; }

        public int LeaveSandGrace { get; set; }

        public int MobiFlag { get; set; }

        public int IsMobileMarkInOut { get; set; }

        #region UserDefined

        /// <summary>
        /// Saves web access, email, password and profile fields for EmpCode in Empinfo. It then
        /// resets the login counter when WebFlag is not 0 or 2, and updates EmpUserLogin. webpass
        /// is written only when updatepass is true. Errors stop the remaining steps and are stored
        /// in ex.
        /// </summary>
        public void UpdateEmailPassword(bool updatepass)
        {
            sb = new StringBuilder();

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append("Update Empinfo Set webflag=?,email=?,password=?");
                if (updatepass)
                {
                    // webpass sits between password and empgreet in both the SQL and the parameter
                    // list, so leaving it out of one but not the other would shift every later
                    // value.
                    sb.Append(",webpass=? ");
                }
                sb.Append(",empgreet=?,nickname=?,empcalendar=?,markwebatten=?,sysusername=? ");
                sb.Append("Where emp_code=? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@webflag", OleDbType.Integer);
                mCmd1.Parameters["@webflag"].Value = WebFlag;
                mCmd1.Parameters.Add("@email", OleDbType.VarChar);
                mCmd1.Parameters["@email"].Value = email;
                mCmd1.Parameters.Add("@password", OleDbType.VarWChar);
                mCmd1.Parameters["@password"].Value = password;
                if (updatepass)
                {
                    mCmd1.Parameters.Add("@webpass", OleDbType.VarWChar);
                    mCmd1.Parameters["@webpass"].Value = webpass;
                }
                mCmd1.Parameters.Add("@empgreet", OleDbType.VarChar);
                mCmd1.Parameters["@empgreet"].Value = empgreet;
                mCmd1.Parameters.Add("@nickname", OleDbType.VarChar);
                mCmd1.Parameters["@nickname"].Value = nickname;

                mCmd1.Parameters.Add("@empcalendar", OleDbType.VarChar);
                mCmd1.Parameters["@empcalendar"].Value = empcalendar;
                mCmd1.Parameters.Add("@markwebatten", OleDbType.VarChar);
                mCmd1.Parameters["@markwebatten"].Value = markwebatten;
                mCmd1.Parameters.Add("@sysusername", OleDbType.VarChar);
                mCmd1.Parameters["@sysusername"].Value = sysusername;
                mCmd1.Parameters.Add("@emp_code", OleDbType.VarChar);
                mCmd1.Parameters["@emp_code"].Value = EmpCode;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                // For WebFlag values other than 0 and 2 the UserPassCnt count is set back to 0.
                // This step has its own try so a failure here does not stop the EmpUserLogin
                // updates below.
                if (WebFlag != 0 && WebFlag != 2)
                {
                    try
                    {
                        mCmd1.CommandText = "Update UserPassCnt set userCount=0 Where emp_code=?";
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        mCmd1.Parameters["@emp_code"].Value = EmpCode;
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                #region added For EmpUserLoginTable

                // A null LocId leaves the stored location unchanged instead of clearing it.
                if (LocId != null)
                {
                    mCmd1.CommandText = "UPDATE EmpUserLogin SET LocId = ?  WHERE emp_code = ?";
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@LocId", OleDbType.Integer).Value = LocId;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = EmpCode;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }

                #endregion

                #region Emp Login Add  Assign Auto shift

                // Shift, grace, mobile and in/out settings are written on every call, so all four
                // properties must hold the intended values, not their defaults.
                mCmd1.CommandText = "UPDATE EmpUserLogin SET AssignAutoShift=? , LeaveSandGrace = ?, MobiFlag=?, IsMobileMarkInOut=? WHERE emp_code = ?";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AssignAutoShift", OleDbType.TinyInt).Value = assignautoshift;
                mCmd1.Parameters.Add("@LeaveSandGrace", OleDbType.Integer).Value = LeaveSandGrace;
                mCmd1.Parameters.Add("@MobiFlag", OleDbType.TinyInt).Value = MobiFlag;
                mCmd1.Parameters.Add("@IsMobileMarkInOut", OleDbType.TinyInt).Value = IsMobileMarkInOut;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = EmpCode;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                #endregion
            }
            catch (Exception e)
            {
                ex = e;
            }
        }

        /// <summary>
        /// Sets webflag on a single employee's attendance row for one mnth_year, unlike
        /// UpdateAtten, which changes the whole month. Errors go to ex.
        /// </summary>
        public void UpdateAttenEmployeeWise(int mWebFlag, int mMnthYear, int mEmpcode)
        {
            sb = new StringBuilder();

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append("Update atten set webflag=? ");
                sb.Append("Where mnth_year=? and emp_code=? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@webflag", OleDbType.Integer);
                mCmd1.Parameters["@webflag"].Value = mWebFlag;

                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                mCmd1.Parameters["@mnth_year"].Value = mMnthYear;

                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = mEmpcode;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e)
            {
                ex = e;
            }
        }

        /// <summary>
        /// Returns the distinct attendance months with their year, newest mnth_year first, or null
        /// on failure.
        /// </summary>
        public DataSet GetMontYear()
        {
            DataSet ds = null;
            string str = "";

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                #region SQL

                str = "select distinct mnth_year,year from atten order by mnth_year desc";

                mCmd1.CommandText = str;
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                #endregion

                return ds;
            }
            catch (Exception ex)
            {
                ds = null;
                return ds;
            }
        }

        /// <summary>
        /// Updates one expenses row, found by sr_no, for an approver's decision on a made (amt) or
        /// declared (decamt) amount. Returns false with ex set on failure. The SQL always has three
        /// ? marks in the same order: the amount, the remark, then sr_no. That lets one parameter
        /// list serve every branch.
        /// </summary>
        public bool UpdateWebPerksAmt(int mSrNo, string mProposedType, double mAmount, double mOrgAmount, string mStatus, string mAppRemark,string pDocname)
        {
            sb = new StringBuilder();

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append("Update expenses set ");

                #region Standard Dec/Rej/Made/Acc Procedure

                // Partial: the proposed web amount is set to 0, the approved amount becomes
                // mAmount, and the original amount is appended to nar as text. For a made claim of
                // 1500 approved at 1200 on SQL Server this gives "webmadeamt = 0, nar = nar + '
                // Org. Made Amt 1500', amt = ?" with 1200 bound to ?.
                if (mStatus == "Partial")
                {
                    // Each database type joins text differently: + for SQL Server and Access,
                    // concat() for MySQL, || for Oracle.
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            if (mProposedType == "Made")
                            {
                                sb.Append(" webmadeamt = 0, nar = nar + ' Org. Made Amt ");
                                sb.Append(mOrgAmount);
                                sb.Append("', amt = ?, ApproverRemark= ?  ");
                            }
                            else if (mProposedType == "Declared")
                            {
                                sb.Append(" webdecamt = 0, nar = nar + ' Org. Dec Amt ");
                                sb.Append(mOrgAmount);
                                sb.Append("', decamt = ?, ApproverRemark= ?  ");
                            }
                            break;
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            if (mProposedType == "Made")
                            {
                                sb.Append(" webmadeamt = 0,");
                                sb.Append(" nar = concat( nar , ");
                                sb.Append("' Org. Made Amt ");
                                sb.Append(mOrgAmount);
                                sb.Append("'),");
                                sb.Append(" amt = ?, ApproverRemark= ?  ");
                            }
                            else if (mProposedType == "Declared")
                            {
                                sb.Append(" webdecamt = 0, ");
                                sb.Append(" nar = concat( nar , ");
                                sb.Append("' Org. Dec Amt ");
                                sb.Append(mOrgAmount);
                                sb.Append("'),");
                                sb.Append(" decamt = ?, ApproverRemark= ?  ");
                            }
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            if (mProposedType == "Made")
                            {
                                sb.Append(" webmadeamt = 0, nar = nar || ' Org. Made Amt ");
                                sb.Append(mOrgAmount);
                                sb.Append("', amt = ?, ApproverRemark= ?  ");
                            }
                            else if (mProposedType == "Declared")
                            {
                                sb.Append(" webdecamt = 0, nar = nar || ' Org. Dec Amt ");
                                sb.Append(mOrgAmount);
                                sb.Append("', decamt = ?, ApproverRemark= ? ");
                            }
                            break;
                    }

                    // A non-empty document name also marks the row as submitted.
                    if (pDocname != "" && pDocname != null)
                    {
                        sb.Append(" , submitflag='Y' ");
                    }

                }
                else if (mStatus == "Reject")
                {
                    // Reject: mAmount goes back into the web amount column and the approved amount
                    // is set to 0. The narration is appended after the remark, but the ? order is
                    // still amount then remark.
                    if (mProposedType == "Made")
                    {
                        sb.Append(" webmadeamt = ?, amt = 0 , ApproverRemark= ? ");
                    }
                    else if (mProposedType == "Declared")
                    {
                        sb.Append(" webdecamt = ?, decamt = 0 , ApproverRemark= ? ");
                    }

                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            sb.Append(", nar = nar + ");
                            if (mProposedType == "Made")
                            {
                                sb.Append("' Org. Made Amt ");
                            }
                            else if (mProposedType == "Declared")
                            {
                                sb.Append("' Org. Dec Amt ");
                            }
                            sb.Append(mOrgAmount);
                            sb.Append("'");
                            break;
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(", nar = concat( nar , ");
                            if (mProposedType == "Made")
                            {
                                sb.Append("' Org. Made Amt ");
                            }
                            else if (mProposedType == "Declared")
                            {
                                sb.Append("' Org. Dec Amt ");
                            }
                            sb.Append(mOrgAmount);
                            sb.Append("')");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(", nar = nar || ");
                            if (mProposedType == "Made")
                            {
                                sb.Append("' Org. Made Amt ");
                            }
                            else if (mProposedType == "Declared")
                            {
                                sb.Append("' Org. Dec Amt ");
                            }
                            sb.Append(mOrgAmount);
                            sb.Append("'");
                            break;
                    }
                }
                else if (mStatus == "Accept")
                {
                    // Accept: only the approved amount and the remark change. The narration and
                    // the web amount are left as they are.
                    if (mProposedType == "Made")
                    {
                        sb.Append(" amt = ? , ApproverRemark= ? ");
                    }
                    else if (mProposedType == "Declared")
                    {
                        sb.Append(" decamt = ?, ApproverRemark= ?  ");
                    }

                    if (pDocname != "" && pDocname != null)
                    {
                        sb.Append(" , submitflag='Y' ");
                    }
                }
                #endregion

                sb.Append(" Where sr_no = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@amount", OleDbType.Double);
                mCmd1.Parameters["@amount"].Value = mAmount;
                mCmd1.Parameters.Add("@ApproverRemark", OleDbType.VarChar);
                mCmd1.Parameters["@ApproverRemark"].IsNullable = true;
                // A blank or null remark is stored as NULL rather than an empty string.
                if (Convert.ToString(mAppRemark ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@ApproverRemark"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@ApproverRemark"].Value = mAppRemark;
                }
                mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                mCmd1.Parameters["@srno"].Value = mSrNo;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
        }

        /// <summary>
        /// Emails the employee in EmpCode the outcome given in mStatus, with a header naming the
        /// employee placed before EmailText. Returns false without sending when the text is blank
        /// and on any error, which is stored in ex.
        /// </summary>
        public bool SendWebPerksAmtRejectEmail(string EmailText, string mStatus)
        {
            try
            {
                if (EmailText.Trim() != "")
                {
                    string mURL = "";
                    string mEmpCode = "";
                    string htmlMessage = "";
                    string mSubject = "";
                    string mcompanyname = "";
                    string mSuperiorMailId = "";
                    string mAdminMailId = "";
                    string mempname = "";
                    System.Web.UI.Page page = new System.Web.UI.Page();

                    // fetch MailUrl, AdminEmailAdd
                    HRUserSetup.PayslipUserSetUp objUS = new HRUserSetup.PayslipUserSetUp(mProvider);
                    // The user setup supplies the mail URL used in the template and the admin
                    // address passed to SendEMail.
                    objUS.GetOtherWebUserSetup();

                    // fetch employee email details
                    EmpInfo objEmpInfo = new EmpInfo(mProvider);
                    // The employee record supplies the recipient address, held in mSuperiorMailId,
                    // and the name and code used in the header.
                    objEmpInfo.CallFill_EmpInfo(EmpCode);
                    mSuperiorMailId = objEmpInfo.EmailAdd;
                    mempname = objEmpInfo.EmpName;
                    mEmpCode = objEmpInfo.EmpTCode;

                    mSubject = "Tax Declaration";
                    // The company name is read from the session through a new Page instance.
                    mcompanyname = Convert.ToString(page.Session["CompanyName"]);
                    mURL = objUS.MailUrl;
                    mAdminMailId = objUS.AdminEmailAdd;
                    // For example, for employee "Ravi" with code "E01" and status "Rejected", the
                    // text starts with "Employee : Ravi - E01<br/> Your Application for below
                    // request has been Rejected<br/> ".
                    EmailText = EmailText.Insert(0, "Employee : " + mempname + " - " + mEmpCode + "<br/> Your Application for below request has been " + mStatus + "<br/> ");
                    htmlMessage = EmailText;
                    // The message is wrapped in the "FinalApp_Status" template under the fixed
                    // subject "Tax Declaration" before it is sent as HTML.
                    htmlMessage = GlobalFunctions.GetEmailTemplate(mSubject, "", htmlMessage, mURL, "", "", mcompanyname, "FinalApp_Status");
                    GlobalFunctions.SendEMail(mAdminMailId, mSuperiorMailId, mSubject, htmlMessage, true);
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
        }

        #endregion


    }
}
