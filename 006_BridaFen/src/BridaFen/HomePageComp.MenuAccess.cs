/*
 * Reads and writes the menu, control-layout, area-access and document-category records that back
 * the home page's admin screens. It does this through the shared fields sb, mCmd1, dt and ex, and
 * each method rebuilds these, so a call overwrites what the previous one left there. Every query
 * goes through objDB. Read methods either fill a caller's SqlDataSource or return a DataTable that
 * is null on failure. Save methods first call MenuRecordExists to choose between UPDATE and INSERT
 * and then fetch a fresh command. When CallFromAdminUser is 1, the per-user statements are
 * redirected from EmpWebPersonalize to EmpWebPersonalizeAdmin.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web;
using PelriZa.Interface;

namespace BridaFen
{
    public partial class HomePageComp
    {
        /// <summary>
        /// Writes every row of the grid gv back to ControlMast as one UPDATE per row, keyed on
        /// ModuleID plus ControlID. Cells are read by position: 0 ControlID, 1 ModuleID, 2
        /// ControlName, 4 the txtDispName box, 5 DataTypeID, 6 the chkFlag box, 7 OrderNo, 8 txtRow
        /// and 9 txtCol, so changing the grid's column order changes what is saved. The first row
        /// that throws stops the loop. Rows already executed stay written.
        /// </summary>
        public void UpdateControlMast()
        {
            try
            {
                sb = new StringBuilder();
                // Used only for rows whose ModuleID is 17, to turn the typed display name into the
                // label that gets stored.
                EmpInfoEdit objEmpInfo = new EmpInfoEdit(mProvider);                
                // Gives mCmd1 a command once, before the loop; each row then reuses it by
                // resetting its text and parameters.
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                for (int k=0; k<gv.Rows.Count; k++)
                {
                    // Empties the shared builder so each row's statement starts from scratch
                    // instead of appending to the previous row's text.
                    sb.Remove(0, sb.Length);
                    sb.Append("Update ControlMast Set ControlName=?,DisplayName=?, ");
                    sb.Append("DataTypeID=?,WebFlag=?,OrderNo=?,AtRow=?,AtCol=? ");
                    sb.Append("Where ModuleID=? And ControlID=? ");
                    mCmd1.CommandText = sb.ToString();
                    // Parameters are cleared and added again in the same order as the ?
                    // placeholders (the SET columns first, then ModuleID and ControlID), because
                    // the placeholders are positional, not matched by name.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@ControlName", OleDbType.VarChar);
                    mCmd1.Parameters["@ControlName"].Value = gv.Rows[k].Cells[2].Text;
                    mCmd1.Parameters.Add("@DisplayName", OleDbType.VarChar);
                    // The ModuleID cell must hold an integer; blank or non-numeric text throws
                    // here, and the catch below ends the whole save at this row.
                    if (Convert.ToInt32 (gv.Rows[k].Cells[1].Text) == 17)
                    {
                        mCmd1.Parameters["@DisplayName"].Value = objEmpInfo.GetMasterFieldSaveLebel(Convert.ToString((((TextBox)gv.Rows[k].Cells[4].FindControl("txtDispName")).Text)??"")); 
                    }
                    else 
                    { 
                        mCmd1.Parameters["@DisplayName"].Value = Convert.ToString((((TextBox)gv.Rows[k].Cells[4].FindControl("txtDispName")).Text)??""); 
                    }
                    mCmd1.Parameters.Add("@DataTypeID", OleDbType.Integer);
                    mCmd1.Parameters["@DataTypeID"].Value = Convert.ToInt32(gv.Rows[k].Cells[5].Text);
                    mCmd1.Parameters.Add("@WebFlag", OleDbType.Integer);
                    // A checked box stores WebFlag 1, an unchecked one 0; no other value is
                    // written.
                    if (((CheckBox)gv.Rows[k].Cells[6].FindControl("chkFlag")).Checked)
                    { mCmd1.Parameters["@WebFlag"].Value = 1; }
                    else { mCmd1.Parameters["@WebFlag"].Value = 0; }
                    mCmd1.Parameters.Add("@OrderNo", OleDbType.Integer);
                    mCmd1.Parameters["@OrderNo"].Value = Convert.ToInt32(gv.Rows[k].Cells[7].Text);
                    mCmd1.Parameters.Add("@AtRow", OleDbType.Integer);
                    // AtRow and AtCol come from editable text boxes, so an empty box raises a
                    // FormatException and stops the save at this row.
                    mCmd1.Parameters["@AtRow"].Value = Convert.ToInt32(((TextBox)gv.Rows[k].Cells[8].FindControl("txtRow")).Text);
                    mCmd1.Parameters.Add("@AtCol", OleDbType.Integer);
                    mCmd1.Parameters["@AtCol"].Value = Convert.ToInt32(((TextBox)gv.Rows[k].Cells[9].FindControl("txtCol")).Text);
                    mCmd1.Parameters.Add("@ModuleID", OleDbType.Integer);
                    mCmd1.Parameters["@ModuleID"].Value = Convert.ToInt32(gv.Rows[k].Cells[1].Text);
                    mCmd1.Parameters.Add("@ControlID", OleDbType.Integer);
                    mCmd1.Parameters["@ControlID"].Value = Convert.ToInt32(gv.Rows[k].Cells[0].Text);
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText,mCmd1.Parameters);
                }
            }
            catch (Exception ex)
            {
                // The error is kept both on this instance and in GlobalFunctions.gException rather
                // than rethrown, so callers must inspect those to learn that the save stopped.
                this.ex = ex;
                TorriTix.GlobalFunctions.gException = ex;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Removes every ControlMast row for one module and reports success as true or false
        /// instead of throwing. It does not call GetCommand, so it relies on mCmd1 already holding
        /// a command from an earlier call on this instance.
        /// </summary>
        public bool DeleteControlMast(int mModuleId)
        {
            try
            {
                sb = new StringBuilder();
                sb.Append("Delete From ControlMast Where ModuleID=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ModuleID", OleDbType.VarChar);
                mCmd1.Parameters["@ModuleID"].Value = mModuleId;
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText,mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }           

        #region FormMenu
        /// <summary>
        /// MenuIds and MenuRemark are the values saveusermenu writes for the employee in mEmpCode,
        /// so set them before calling it.
        /// </summary>
        public string MenuIds { get; set; }
        public string MenuRemark { get; set; }
        /// <summary>
        /// Passed to ValidateEssKey in GetMenuList; the counts that call produces decide whether
        /// one extra menu entry is hidden.
        /// </summary>
        public string EssKey { get; set; }
        /// <summary>
        /// Configures mSqlDataSource1 to list menu_info entries in menu_order and then hands it to
        /// objDB. The WHERE 1=1 start lets every later condition be appended uniformly with AND.
        /// </summary>
        public void GetMenuList(ref SqlDataSource mSqlDataSource1, string mfilter )
        {
            sb = new StringBuilder();
            // The IsWebPayrollDB flag is read from session through a fresh Page instance. When the
            // key is absent the flag stays false and no payroll restrictions are appended.
            System.Web.UI.Page pg = new System.Web.UI.Page();
            bool isWebPayrollDB = false;
            if (pg.Session["IsWebPayrollDB"] != null)
            {
                isWebPayrollDB = Convert.ToBoolean(pg.Session["IsWebPayrollDB"]);
            }
            
            sb.Append("SELECT SrId, menu_id, menu_title, sub_menu_id FROM menu_info ");
            sb.Append(" WHERE 1=1 ");

            // A non-empty mfilter keeps entries whose menu_id or sub_menu_id starts with those two
            // characters. For example, "05" matches menu_id "0512" or sub_menu_id "0531". The SQL
            // Server branch uses LEFT and the Oracle branch uses SubStr(...,1,2).
            if (mfilter != "")
            {
                switch(WebConnection.BraneBex.GDatabaseType)
                {
                    case 1: //SQLServer 2000
                    case 2: //SQLServer
                    case 4: //SQLServer 2008 
                        sb.Append("  and ( LEFT(menu_id, 2)=? or LEFT(sub_menu_id, 2)=? ) ");
                        break;
                    case 3: //Oracle
                        sb.Append("  and ( SubStr(menu_id, 1, 2)=? or SubStr(sub_menu_id, 1, 2)=? ) ");
                        break;
                }                
                // The two select parameters are added in the same order as the two ? placeholders
                // appended just above, and both receive the same filter value.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@menu_id", System.TypeCode.String, mfilter );
                mSqlDataSource1.SelectParameters.Add("@sub_menu_id", System.TypeCode.String, mfilter);
            }
            // Admin callers only see entries flagged Role2='Y'.
            if (CallFromAdminUser == 1)
            {
                sb.Append(" AND  Role2='Y' ");
            }

            SpineEssData.SpineEssData objEssData = new SpineEssData.SpineEssData();
            objEssData.ValidateEssKey(EssKey);

            // SrId 762 is dropped only when both counts from the validated key are zero. SrId 609
            // is dropped in every case.
            if (objEssData.empCount_REIM == 0 && objEssData.empCount_PMS == 0)
            {
                sb.Append(" AND menu_info.SrId not in(762) ");
            }
            sb.Append(" AND menu_info.SrId not in(609) ");
            if (isWebPayrollDB)
            {
                sb.Append(TorriTix.GlobalFunctions.GetWebPayrollDBRestrictedMenusStr());
            }

            sb.Append(" order by menu_order");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);

        }

        /// <summary>
        /// Lists the people whose menus can be personalised, each with their current MenuIds. The
        /// LEFT JOIN keeps people who have no personalisation row, and for them MenuIds comes back
        /// NULL. mfilter is pasted in as SQL text right after the WHERE conditions, so it must
        /// begin with a connective such as AND.
        /// </summary>
        public void GetMenuEmployee(ref SqlDataSource mSqlDataSource1, string mfilter, string strEmpStatus)
        {
            sb = new StringBuilder();
            mSqlDataSource1.SelectParameters.Clear();
            if (CallFromAdminUser == 1)
            {
                // For admins the caller's filter is rewritten to name the admin table, so a filter
                // written against EmpWebPersonalize still applies to the users query below.
                mfilter = mfilter.Replace("EmpWebPersonalize", "EmpWebPersonalizeAdmin");
                // The admin branch returns users rather than employees. It aliases User_Code and
                // User_Name to emp_code and emp_name and selects NULL as emp_t_code, so both
                // branches give the same column names. Only web users are included, and the user
                // named 'super' is left out.
                sb.Append(" SELECT User_Code emp_code , User_Name emp_name, NULL emp_t_code,EmpWebPersonalizeAdmin.MenuIds ");
                sb.Append(" FROM users LEFT JOIN EmpWebPersonalizeAdmin ");
                sb.Append(" ON users.User_Code = EmpWebPersonalizeAdmin.Emp_Code ");
                sb.Append(" WHERE IsWebUser=1 AND users.User_name<>'super' ");
                sb.Append(mfilter);
                sb.Append(" ORDER BY User_Name ");
            }
            else
            {
                sb.Append("Select EmpInfo.emp_code, EmpInfo.emp_name, EmpInfo.emp_t_code, ");
                sb.Append(" EmpWebPersonalize.MenuIds ");
                sb.Append(" from EmpInfo LEFT JOIN EmpWebPersonalize ");
                sb.Append(" ON EmpInfo.emp_code= EmpWebPersonalize.emp_code where 1=1 ");
                sb.Append(mfilter);
                // SetEmployeeStatus receives both the builder and the data source by ref, so it
                // can append the status condition for strEmpStatus and add any parameters that
                // condition needs before ORDER BY is added.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" ORDER BY EmpInfo.emp_code");
            }
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Answers whether a personalisation row exists for ecode, checking the admin table when
        /// CallFromAdminUser is 1. It leaves the shared sb holding its own query text, which is why
        /// callers clear sb before building their statement. Any exception gives false, so a failed
        /// lookup sends the caller down the INSERT path.
        /// </summary>
        private bool MenuRecordExists(int ecode)
        {
            sb = new StringBuilder();           
            System.Data.Common.DbDataReader objDataReader = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append("Select Emp_code from EmpWebPersonalize where Emp_code=?");
                if (CallFromAdminUser == 1)
                {
                    sb = sb.Replace("EmpWebPersonalize", "EmpWebPersonalizeAdmin");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters["@Emp_code"].Value = ecode;
                objDataReader = objDB.ExecReader(mCmd1.CommandText,mCmd1.Parameters);
                // HasRows is enough here; no row is read, and one or many matches both give true.
                if (objDataReader.HasRows)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // The reader is closed on every exit path, including the early returns, unless it
                // was never opened or is already closed.
                if (objDataReader != null)
                {
                    if (!objDataReader.IsClosed)
                    {
                        objDataReader.Close();
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the top-level menu entries (those with a TopMenuId) ordered by TopMenuId, or
        /// null on any failure. When GDatabaseType matches none of the cases, the command text
        /// stays empty.
        /// </summary>
        public DataTable getModuleNames()
        {
            sb = new StringBuilder();
            dt = new DataTable();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                switch(WebConnection.BraneBex.GDatabaseType)
                {
                    case 1: //SQLServer 2000
                    case 2: //SQLServer
                    case 4: //SQLServer 2008
                        // SQL Server filters on TopMenuId <> '' while Oracle uses IS NOT NULL,
                        // because Oracle stores an empty string as NULL.
                        sb.Append("select distinct(menu_title), TopMenuId, SrId from menu_info where TopMenuId <> ''");
                        if (CallFromAdminUser == 1)
                        {
                            sb.Append(" AND  Role2='Y' ");
                        }
                        sb.Append(" order by TopMenuId");
                        break;
                    case 3: //Oracle
                        sb.Append("select distinct(menu_title), TopMenuId, SrId from menu_info where TopMenuId is not null");
                        if (CallFromAdminUser == 1)
                        {
                            sb.Append(" AND  Role2='Y' ");
                        }
                        sb.Append(" order by TopMenuId");
                        break;                    
                }                
                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText,mCmd1.Parameters));
            }
            catch (Exception)
            {
                dt = null;
            }
            return dt;
        }



        /// <summary>
        /// Saves MenuIds and MenuRemark for mEmpCode, choosing UPDATE when a row exists and INSERT
        /// otherwise. Returns true once the statement runs and false on any exception.
        /// </summary>
        public bool saveusermenu()
        {
            sb = new StringBuilder();            
            bool mExists = false;
            try
            {
                mExists = MenuRecordExists(mEmpCode);
                // A fresh command is fetched after MenuRecordExists, because that call reused
                // mCmd1 for its own query.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                if (mExists)
                {                    
                    // Clears the existence query that MenuRecordExists left in sb.
                    sb.Remove(0, sb.Length);
                    sb.Append("Update EmpWebPersonalize set MenuIds=?, EmpRemark=? where Emp_code=?");
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    // The INSERT lists its columns in the same order as the UPDATE (MenuIds,
                    // EmpRemark, Emp_code), so the one parameter list below serves both
                    // statements.
                    sb.Append("Insert into EmpWebPersonalize(MenuIds,EmpRemark,Emp_code) values(?,?,?)");
                }
                if (CallFromAdminUser == 1)
                {
                    // StringBuilder.Replace changes every occurrence of the table name, turning
                    // the chosen statement into one against EmpWebPersonalizeAdmin.
                    sb = sb.Replace("EmpWebPersonalize", "EmpWebPersonalizeAdmin");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@MenuIds", OleDbType.VarChar);
                mCmd1.Parameters.Add("@EmpRemark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);

                mCmd1.Parameters["@MenuIds"].Value = MenuIds;
                mCmd1.Parameters["@EmpRemark"].Value = MenuRemark;
                mCmd1.Parameters["@Emp_code"].Value = mEmpCode;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {

            }
        }
        #endregion


        #region AreaWiseAccess
        /// <summary>
        /// Returns employees with personalisation rows that carry area allow or restrict settings,
        /// limited to one employee when mEmp_Code is non-zero; 0 means all of them. Returns null on
        /// any failure.
        /// </summary>
        public DataTable dispAreaWiseAllowRestEmp(int mEmp_Code)
        {
            sb = new StringBuilder();
            dt = new DataTable();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 1: //SQLServer 2000
                    case 2: //SQLServer
                    case 4: //SQLServer 2008
                        sb.Append("SELECT empinfo.emp_code, emp_name, emp_t_code,");
                        sb.Append(" AllowGR, AllowBR, AllowDEPT, AllowDIV, AllowGRP, AllowUNIT, AllowCAT,");
                        sb.Append(" RestrictGR, RestrictBR, RestrictDEPT, RestrictDIV, RestrictGRP, RestrictUNIT, RestrictCAT");
                        sb.Append(" FROM empinfo, EmpWebPersonalize");
                        sb.Append(" Where empinfo.Emp_Code = EmpWebPersonalize.Emp_Code ");
                        // The group-id test keeps rows whose WebUserGroupIds is one character
                        // other than '1', three characters whose third is not '2', or longer than
                        // three. For example, "3" and "1,3" pass, while "1" and "1,2" do not.
                        sb.Append(" AND ((LEN(WebUserGroupIds) = 1  AND (SUBSTRING(WebUserGroupIds,1,1) <> '1'))  OR ((LEN(WebUserGroupIds) = 3) ");
                        sb.Append(" AND (SUBSTRING(WebUserGroupIds,3,1) <> '2'))  OR (LEN(WebUserGroupIds) > 3)) ");
                        // This block keeps a row when any of the fourteen Allow or Restrict
                        // columns passes its non-empty test. Oracle has its own block below,
                        // because there an empty string and NULL are the same value.
                        sb.Append(" AND ((AllowGR <> '' OR AllowGR <> null) OR (AllowBR <> '' OR AllowBR <> null) OR (AllowDEPT <> '' OR AllowDEPT <> null) ");
                        sb.Append(" OR (AllowDIV <> '' OR AllowDIV <> null) OR (AllowGRP <> '' OR AllowGRP <> null) OR (AllowUNIT <> '' OR AllowUNIT <> null) ");
                        sb.Append(" OR (AllowCAT <> '' OR AllowCAT <> null) OR (RestrictGR <> '' OR RestrictGR <> null) OR (RestrictBR <> '' OR RestrictBR <> null) ");
                        sb.Append(" OR (RestrictDEPT <> '' OR RestrictDEPT <> null) OR (RestrictDIV <> '' OR RestrictDIV <> null) OR (RestrictGRP <> '' OR RestrictGRP <> null) ");
                        sb.Append(" OR (RestrictUNIT <> '' OR RestrictUNIT <> null) OR (RestrictCAT <> '' OR RestrictCAT <> null) ) ");
                        // Parameters are cleared before the optional employee filter, so that
                        // filter's ? is the only placeholder bound here.
                        mCmd1.Parameters.Clear();
                        if (mEmp_Code != 0)
                        {                            
                            sb.Append(" AND EmpWebPersonalize.Emp_Code = ? ");
                            mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                            mCmd1.Parameters["@Emp_Code"].Value = mEmp_Code;
                        }
                        // The checker filter from GlobalFunctions is appended after the employee
                        // condition and before ORDER BY.
                        sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" ORDER by empinfo.emp_name");
                        break;
                    case 3: //Oracle
                        sb.Append("SELECT empinfo.emp_code, emp_name, emp_t_code,");
                        sb.Append(" AllowGR, AllowBR, AllowDEPT, AllowDIV, AllowGRP, AllowUNIT, AllowCAT,");
                        sb.Append(" RestrictGR, RestrictBR, RestrictDEPT, RestrictDIV, RestrictGRP, RestrictUNIT, RestrictCAT");
                        sb.Append(" FROM empinfo, EmpWebPersonalize");
                        sb.Append(" Where empinfo.Emp_Code = EmpWebPersonalize.Emp_Code ");
                        sb.Append(" AND ((LENGTH(WebUserGroupIds) = 1  AND (SUBSTR(WebUserGroupIds,1,1) <> '1'))  OR ((LENGTH(WebUserGroupIds) = 3) ");
                        sb.Append(" AND (SUBSTR(WebUserGroupIds,3,1) <> '2'))  OR (LENGTH(WebUserGroupIds) > 3)) ");
                        sb.Append(" AND (Not (AllowGR IS NULL) OR (AllowBR  IS NULL) OR (AllowDEPT IS NULL) OR (AllowDIV IS NULL) OR (AllowGRP IS NULL) OR (AllowUNIT IS NULL)");
                        sb.Append(" OR (AllowCAT  IS NULL) OR (RestrictGR IS NULL) OR (RestrictBR IS NULL) OR (RestrictDEPT IS NULL) OR (RestrictDIV IS NULL) ");
                        sb.Append(" OR (RestrictGRP IS NULL) OR (RestrictUNIT IS NULL) OR (RestrictCAT <> NULL) ) ");
                        mCmd1.Parameters.Clear();
                        if (mEmp_Code != 0)
                        {                            
                            sb.Append(" AND EmpWebPersonalize.Emp_Code = ? ");
                            mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                            mCmd1.Parameters["@Emp_Code"].Value = mEmp_Code;
                        }
                        sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" ORDER by empinfo.emp_name");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText,mCmd1.Parameters));
            }
            catch (Exception)
            {
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// Configures mSqlDataSource1 with a UNION of two employee sets, each joined to its
        /// division, unit, category and group names. The first set holds employees who appear as
        /// approvers in workflow_empinfo at a level other than 1. The second holds employees whose
        /// WebUserGroupIds is longer than one character. UNION drops rows that appear in both
        /// halves.
        /// </summary>
        public void getAreaWiseAllowRestEmp(ref SqlDataSource mSqlDataSource1, string mfilter, string strEmpStatus)
        {
            sb = new StringBuilder();
            try
            {   
                mSqlDataSource1.SelectParameters.Clear();
                sb.Append("SELECT distinct emp_t_code, emp_name, empinfo.emp_code, gr_code, ");
                sb.Append(" br_code, dept,  DivisionMaster.DivisionId, DivisionMaster.DivisionName, ");
                sb.Append(" EmpUnit.UnitID, EmpUnit.UnitName, EmpCategory.CategoryID, ");
                sb.Append(" EmpCategory.CategoryName, EmpGroup.GroupId, EmpGroup.GroupName ");
                sb.Append(" FROM empinfo left join DivisionMaster ");
                sb.Append(" on empinfo.DivisionId=DivisionMaster.DivisionId left Join EmpUnit ");
                sb.Append(" on empinfo.UnitID=EmpUnit.UnitID  left join EmpCategory ");
                sb.Append(" on empinfo.CategoryID=EmpCategory.CategoryID  left join EmpGroup ");
                sb.Append(" on empinfo.GroupId=EmpGroup.GroupId inner join workflow_empinfo ");
                sb.Append(" on empinfo.emp_code=workflow_empinfo.apr_emp_code ");
                sb.Append(" where 1=1 and Apr_Level_Id<>1 ");
                // The caller's filter and the status condition are applied separately to each
                // half, so both halves are restricted the same way.
                sb.Append(mfilter);
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" Union ");
                sb.Append("SELECT distinct emp_t_code, emp_name, empinfo.emp_code, gr_code, ");
                sb.Append(" br_code, dept,  DivisionMaster.DivisionId, DivisionMaster.DivisionName, ");
                sb.Append(" EmpUnit.UnitID, EmpUnit.UnitName, EmpCategory.CategoryID, ");
                sb.Append(" EmpCategory.CategoryName, EmpGroup.GroupId, EmpGroup.GroupName ");
                sb.Append(" FROM empinfo left join DivisionMaster ");
                sb.Append(" on empinfo.DivisionId=DivisionMaster.DivisionId left Join EmpUnit ");
                sb.Append(" on empinfo.UnitID=EmpUnit.UnitID  left join EmpCategory ");
                sb.Append(" on empinfo.CategoryID=EmpCategory.CategoryID  left join EmpGroup ");
                sb.Append(" on empinfo.GroupId=EmpGroup.GroupId ");
                sb.Append(" where 1=1 ");
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 1: //SQLServer 2000
                    case 2: //SQLServer
                    case 4: //SQLServer 2008 
                        sb.Append(" And len(WebUserGroupIds)>1 ");
                        break;
                    case 3: //Oracle
                        sb.Append(" And length(WebUserGroupIds)>1 ");
                        break;
                }
                sb.Append(mfilter);
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");
                // The ORDER BY sorts the combined result of the UNION. On SQL Server it names the
                // column as empinfo.emp_name and on Oracle as bare emp_name.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 1: //SQLServer 2000
                    case 2: //SQLServer
                    case 4: //SQLServer 2008 
                        sb.Append(" ORDER BY empinfo.emp_name ");
                        break;
                    case 3: //Oracle
                        sb.Append(" ORDER BY emp_name ");
                        break;
                }

                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);

            }
            catch (Exception er)
            {
                // A failure is only recorded in ex, and objDB.GetSqlDataSource is not reached, so
                // the caller gets no exception.
                ex = er;
            }         

        }

        /// <summary>
        /// Saves the seven Allow* fields for mEmpCode, updating an existing row or inserting a new
        /// one. Returns false on any exception.
        /// </summary>
        public bool SaveAreaWiseAllowEmp()
        {            
            sb = new StringBuilder();
            bool mExists = false;
            try
            {
                mExists = MenuRecordExists(mEmpCode);
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                if (mExists)
                {                    
                    sb.Remove(0, sb.Length);
                    sb.Append("Update EmpWebPersonalize set AllowGR=?, AllowBR=?, AllowDEPT=?,");
                    sb.Append(" AllowDIV=?, AllowGRP=?, AllowUNIT=?, AllowCAT=? ");
                    sb.Append(" where Emp_code=?");
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append("Insert into EmpWebPersonalize(MenuIds, AllowGR, AllowBR, AllowDEPT, AllowDIV,");
                    sb.Append(" AllowGRP, AllowUNIT, AllowCAT, Emp_code) values(?,?,?,?,?,?,?,?,?)");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Only the INSERT has a MenuIds column, and it comes first in its placeholder
                // list, so the MenuIds parameter is added before the others on that path alone.
                // This keeps the positional placeholders aligned.
                if (!mExists)
                {
                    mCmd1.Parameters.Add("@MenuIds", OleDbType.VarChar);
                    mCmd1.Parameters["@MenuIds"].Value = "0";
                }
                mCmd1.Parameters.Add("@AllowGR", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowBR", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowDEPT", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowDIV", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowGRP", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowUNIT", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowCAT", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters["@AllowGR"].Value = AllowGR;
                mCmd1.Parameters["@AllowBR"].Value = AllowBR;
                mCmd1.Parameters["@AllowDEPT"].Value = AllowDEPT;
                mCmd1.Parameters["@AllowDIV"].Value = AllowDIV;
                mCmd1.Parameters["@AllowGRP"].Value = AllowGRP;
                mCmd1.Parameters["@AllowUNIT"].Value = AllowUNIT;
                mCmd1.Parameters["@AllowCAT"].Value = AllowCAT;
                mCmd1.Parameters["@Emp_code"].Value = mEmpCode;
                objDB.ExecNonQuery(mCmd1.CommandText,mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Mirrors SaveAreaWiseAllowEmp for the seven Restrict* fields: UPDATE when a row exists,
        /// otherwise INSERT with a leading MenuIds value.
        /// </summary>
        public bool SaveAreaWiseRestrictEmp()
        {           
            sb = new StringBuilder();
            bool mExists = false;
            try
            {                
                mExists = MenuRecordExists(mEmpCode);
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                if (mExists)
                {                    
                    sb.Remove(0, sb.Length);
                    sb.Append("Update EmpWebPersonalize set RestrictGR=?, RestrictBR=?, RestrictDEPT=?,");
                    sb.Append(" RestrictDIV=?, RestrictGRP=?, RestrictUNIT=?, RestrictCAT=?");
                    sb.Append(" where Emp_code=?");
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append("Insert into EmpWebPersonalize(MenuIds, RestrictGR, RestrictBR, RestrictDEPT, RestrictDIV,");
                    sb.Append(" RestrictGRP, RestrictUNIT, RestrictCAT, Emp_code) values(?,?,?,?,?,?,?,?,?)");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // As in the allow save, MenuIds is bound only on the INSERT path and is added
                // first so it lines up with the first ? of the column list.
                if (!mExists)
                {
                    mCmd1.Parameters.Add("@MenuIds", OleDbType.VarChar);
                    mCmd1.Parameters["@MenuIds"].Value = "";
                }
                mCmd1.Parameters.Add("@RestrictGR", OleDbType.VarChar);
                mCmd1.Parameters.Add("@RestrictBR", OleDbType.VarChar);
                mCmd1.Parameters.Add("@RestrictDEPT", OleDbType.VarChar);
                mCmd1.Parameters.Add("@RestrictDIV", OleDbType.VarChar);
                mCmd1.Parameters.Add("@RestrictGRP", OleDbType.VarChar);
                mCmd1.Parameters.Add("@RestrictUNIT", OleDbType.VarChar);
                mCmd1.Parameters.Add("@RestrictCAT", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters["@RestrictGR"].Value = RestrictGR;
                mCmd1.Parameters["@RestrictBR"].Value = RestrictBR;
                mCmd1.Parameters["@RestrictDEPT"].Value = RestrictDEPT;
                mCmd1.Parameters["@RestrictDIV"].Value = RestrictDIV;
                mCmd1.Parameters["@RestrictGRP"].Value = RestrictGRP;
                mCmd1.Parameters["@RestrictUNIT"].Value = RestrictUNIT;
                mCmd1.Parameters["@RestrictCAT"].Value = RestrictCAT;
                mCmd1.Parameters["@Emp_code"].Value = mEmpCode;
                objDB.ExecNonQuery(mCmd1.CommandText,mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {

            }
        }
        #endregion

        #region PreRequisite
        /// <summary>
        /// Returns the menu entries whose SrId is in the comma-separated mSrIds, optionally limited
        /// to one ModuleID, ordered by ModuleID. Returns null on failure.
        /// </summary>
        public DataTable GetPRModulesReport(string mSrIds,string mModule)
        {
            sb = new StringBuilder();
            dt = new DataTable();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);      
                sb.Append(" Select SrId, menu_title, ModuleID from Menu_Info");
                sb.Append(" where SrId in (");
                List<string> srIdList = new List<string>();
                // Each token is trimmed and kept only if it parses as an integer, and it is
                // written back as the parsed number. For example, "12, x,7" gives "in (12,7)". A
                // null mSrIds is treated as an empty string.
                foreach (string srId in (mSrIds ?? "").Split(','))
                {
                    int id;
                    if (int.TryParse(srId.Trim(), out id))
                    {
                        srIdList.Add(id.ToString());
                    }
                }
                sb.Append(string.Join(",", srIdList));
                sb.Append(")");
                // An empty mModule means every module. Otherwise the module value is bound as the
                // only parameter.
                if (mModule != "")
                {
                    sb.Append(" and ModuleID=?");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@ModuleID", OleDbType.VarChar);
                    mCmd1.Parameters["@ModuleID"].Value = mModule;
                }
                sb.Append(" order by ModuleID");
                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText,mCmd1.Parameters));
            }
            catch (Exception)
            {
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns employees with a non-null MenuIds, ordered by Emp_t_Code, or null on failure.
        /// mFilterCondition is appended as raw SQL after the join condition, so it must begin with
        /// a connective such as "and".
        /// </summary>
        public DataTable GetPREmpReport(string mFilterCondition)
        {
            sb = new StringBuilder();
            dt = new DataTable();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append("Select EmpInfo.Emp_Code, Emp_t_Code, Emp_Name, MenuIds");
                sb.Append(" from EmpWebPersonalize, EmpInfo where ");
                sb.Append(" EmpWebPersonalize.Emp_Code = EmpInfo.Emp_Code and MenuIds is not null ");
                sb.Append(mFilterCondition);
                sb.Append(" Order by Emp_t_Code");
                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText,mCmd1.Parameters));
            }
            catch (Exception)
            {
                dt = null;
            }
            return dt;
        }
        #endregion


        #region DocMast
        /// <summary>
        /// Points mSqlDataSource1 at every DocCategoryMast row, sorted by name, for binding lists
        /// of document categories.
        /// </summary>
        public void FillDocCategory(ref SqlDataSource mSqlDataSource1)
        {
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.SelectCommand = "Select DocCategoryId, DocCategoryName from DocCategoryMast order by DocCategoryName";
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Inserts a document category when DocCategoryId is 0 and updates its name otherwise.
        /// Errors are only kept in ex.
        /// </summary>
        public void SaveDocCategory()
        {
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                if (DocCategoryId == 0)
                {                    
                    // Both statements use the name first and the id second, so the same two
                    // parameters below serve INSERT and UPDATE alike.
                    sb.Append(" Insert into DocCategoryMast (DocCategoryName, ");
                    sb.Append(" DocCategoryId) Values (?, ?) ");
                    // The new id comes from GetMaxID over DocCategoryMast.DocCategoryId and is
                    // stored back into DocCategoryId. A second save on the same instance therefore
                    // takes the UPDATE path.
                    DocCategoryId = WebConnection.DbCommon.GetMaxID("DocCategoryMast", "DocCategoryId",mProvider);
                }
                else
                {                   
                    sb.Append(" Update DocCategoryMast Set DocCategoryName=?");
                    sb.Append(" Where DocCategoryId=? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@DocCategoryName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DocCategoryId", OleDbType.Integer);
                mCmd1.Parameters["@DocCategoryName"].Value = DocCategoryName;
                mCmd1.Parameters["@DocCategoryId"].Value = DocCategoryId;                

                objDB.ExecNonQuery(mCmd1.CommandText,mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {

            }
        }
        #endregion
    }
}
