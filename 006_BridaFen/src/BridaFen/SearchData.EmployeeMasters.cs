/*
 * Builds the SQL behind the application's search lists for users, states, banks, multi-group
 * types, recruitment budgets and several filtered views of employees. Most methods write a SELECT,
 * the provider name and the connection string into a caller-supplied SqlDataSource, set the ref
 * Colpos, and then pass the data source by reference to IDatabase.GetSqlDataSource. The other
 * methods run their query through IDatabase.ExecDataSet and return a DataSet, or null on failure.
 * A caller filter string is appended after the base WHERE clause, and " And " is put in front of
 * it when it does not already start with "and". The restriction clauses RestrictALL and AllowALL
 * come from session state, and the SQL dialect comes from the shared BraneBex.GDatabaseType.
 * Errors are caught inside each method instead of being thrown.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using System.Web;
using Microsoft.VisualBasic;
using TorriTix;
using PelriZa.Factory;
using PelriZa.Interface;
using System.Web.UI;
using SpineEssData;
using WebConnection;

namespace BridaFen
{

    public partial class SearchData
    {
        /// <summary>
        /// This SQLDataSource For Search Users Master
        /// </summary>
        /// <param name="Colpos">1st Column value on which column search is done here by default takes 0 as a value</param>
        /// <param name="mSqlDataSource">Pass the SqlDataSource</param>
        /// <param name="mProvider">Pass the connection String</param>
        /// <remarks></remarks>
    public static void UsersMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            string mAlias = "";
            // UsersMaster is the only builder here that sets Colpos to 0; every other builder in
            // this class sets it to 1.
            Colpos = 0;

            // The factory is built from the same connection string that is later stored on the
            // data source, so ProviderName and ConnectionString describe the same database.
            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                // Fixed text with no parameters, so the data source's SelectParameters are not
                // touched.
                mAlias = "select user_name as UserName,User_Code from users";
                mSqlDataSource.SelectCommand = mAlias;
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                // The command, provider and connection string are all set before the data source
                // is handed over by reference; every builder in this class follows this order.
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                // The exception is stored rather than rethrown, so the caller returns normally and
                // has to inspect GlobalFunctions.gException. The data source may already hold the
                // new SelectCommand by then.
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// This SQLDataSource For Search StateMast Master
        /// </summary>
        /// <param name="Colpos">1st Column value on which column search is done here by default takes 1 as a value</param>
        /// <param name="mSqlDataSource">Pass the SqlDataSource</param>
        /// <param name="mProvider">Pass the connection String</param>
        public static void StateMast(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            string mAlias = "";

            Colpos = 1;

            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                // Sorted by State_Name so the list reads alphabetically, with the id carried along
                // as the second column.
                mAlias = " select State_Name, State_Id as State_Id from StateMast order by State_Name";
                mSqlDataSource.SelectCommand = mAlias;
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        public static DataSet MultiGroupMaster(string mProvider)
        {
            OleDbCommand Cmd = null;
            DataSet mDs = new DataSet();
            // GetCommand fills Cmd by reference. Only its CommandText and its Parameters
            // collection are used below, and this query adds no parameters.
            BraneBex.GetCommand(ref Cmd);
            StringBuilder strSQL = new StringBuilder();

            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                // Each database type gets the same two query shapes. They differ only in how the
                // numeric suffix of SetupType is cast for ordering.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        // On a web-payroll database the groups come from MultiGroupTypeMaster,
                        // already numbered by ID. Otherwise they are read from UserSetup rows.
                        if (GlobalFunctions.IsWebPayrollDB())
                        {
                            strSQL.Append(" SELECT ID as mSetupType, GroupName as setupValue FROM MultiGroupTypeMaster ");
                            strSQL.Append(" ORDER BY ID ");
                        }
                        else
                        {
                            // 'MultiGroupName' is 14 characters long, so REPLACE strips it and
                            // SUBSTRING from position 15 reads the suffix. For example,
                            // 'MultiGroupName3' yields mSetupType '3' and sort key 3, and
                            // 'MultiGroupName12' yields 12. The integer cast sorts 3 before 12,
                            // which a text sort would reverse.
                            strSQL.Append(" select REPLACE(SetupType,'MultiGroupName','') as mSetupType, setupValue from UserSetup where SetupType like 'MultiGroupName%' ");
                            strSQL.Append(" order by CAST((SUBSTRING(SetupType,15,2)) AS int) ");
                        }
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        if (GlobalFunctions.IsWebPayrollDB())
                        {
                            strSQL.Append(" SELECT ID as mSetupType, GroupName as setupValue FROM MultiGroupTypeMaster ");
                            strSQL.Append(" ORDER BY ID ");
                        }
                        else
                        {
                            strSQL.Append(" select REPLACE(SetupType,'MultiGroupName','') as mSetupType, setupValue from UserSetup where SetupType like 'MultiGroupName%'  ");
                            // Same suffix ordering as the SQL Server branch, using MySQL's
                            // Convert(..., signed Integer).
                            strSQL.Append(" order by Convert((SUBSTRING(SetupType,15,2)),signed Integer) ");
                        }
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        if (GlobalFunctions.IsWebPayrollDB())
                        {
                            strSQL.Append(" SELECT ID as mSetupType, GroupName as setupValue FROM MultiGroupTypeMaster ");
                            strSQL.Append(" ORDER BY ID ");
                        }
                        else
                        {
                            strSQL.Append(" select REPLACE(SetupType,'MultiGroupName','') as mSetupType, setupValue from UserSetup where SetupType like 'MultiGroupName%'  ");

                            // Same suffix ordering, using Oracle's Substr and To_number.
                            strSQL.Append(" order by To_number((Substr(SetupType,15,2)))  ");
                        }
                        break;
                }
                // If GDatabaseType matches none of the three cases, strSQL is still empty at this
                // point.
                Cmd.CommandText = strSQL.ToString();
                mDs = mDb.ExecDataSet(Cmd.CommandText, Cmd.Parameters);
                return mDs;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                // On any failure the method returns null, so callers must null-check the result
                // before reading Tables.
                mDs = null;
                return null;
            }
        }

        public static DataSet MultiGroupMasterValueList(string mProvider, string GroupMultiType)
        {
            OleDbCommand Cmd = null;
            DataSet mDs = new DataSet();
            BraneBex.GetCommand(ref Cmd);
            StringBuilder strSQL = new StringBuilder();

            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                // The group type is bound through the ? placeholder, not concatenated into the
                // text.
                strSQL.Append(" select GroupMultiId, GroupMultiName from GroupMultiMast where GroupMultiType = ? ");
                Cmd.CommandText = strSQL.ToString();
                // Parameters are cleared first so that only the one GroupMultiType value is bound
                // to the single placeholder.
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@GroupMultiType", OleDbType.VarChar).Value = GroupMultiType;
                mDs = mDb.ExecDataSet(Cmd.CommandText, Cmd.Parameters);
                return mDs;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                mDs = null;
                return null;
            }
        }

        /// <summary>
        /// This SQLDataSource For Search BankMaster Master
        /// </summary>
        /// <param name="Colpos">1st Column value on which column search is done here by default takes 1 as a value</param>
        /// <param name="mSqlDataSource">Pass the SqlDataSource</param>
        /// <param name="mProvider">Pass the connection String</param>
        /// <returns>
        /// </returns>
        /// <remarks></remarks>
    public static void BankMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            string mAlias = "";

            Colpos = 1;

            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                // Only rows with Checker='Y' are listed, sorted by BankName. Bankid is renamed
                // Bank_id in the result.
                mAlias = " select BankName,Bankid as Bank_id,Branch,Add1,Add2,Add3,IFSCCode from BankMaster where BankMaster.Checker='Y' order by BankName";
                mSqlDataSource.SelectCommand = mAlias;
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// This SQLDataSource For Search EmployeeMaster Master
        /// </summary>
        /// <param name="Colpos">1st Column value on which column search is done here by default takes 1 as a value</param>
        /// <param name="mSqlDataSource">Pass the SqlDataSource</param>
        /// <param name="mfilter">Pass the conditional clause</param>
        /// <param name="mProvider">Pass the connection String</param>
        /// <returns>
        /// </returns>
        /// <remarks>for this search module emp_code present as a primary key </remarks>
        public static void EmployeeMasterSuccessor(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            StringBuilder strsql = new StringBuilder();
            Colpos = 1;
            // The new Page object is used only to read the Session values RestrictALL and AllowALL
            // further down.
            System.Web.UI.Page page = new System.Web.UI.Page();
            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                // The first column joins the name and the employee code with ' - ' in each
                // dialect's syntax. For example, name 'Name' and code 'E01' give 'Name - E01'. If
                // the type matches none of the three, no SELECT head is written.
                if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.SqlServer)
                {
                    strsql.Append(" SELECT empinfo.emp_name + ' - ' + empinfo.emp_t_code as Employee_Name, ");
                }
                else if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.MySQL)
                {
                    strsql.Append(" SELECT concat(empinfo.emp_name , ' - ' , empinfo.emp_t_code) as Employee_Name, ");
                }
                else if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle)
                {
                    strsql.Append(" SELECT empinfo.emp_name || ' - ' || empinfo.emp_t_code as Employee_Name, ");
                }
                strsql.Append(" empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num, ");
                strsql.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                // Unlike EmployeeMaster, this list is fixed to EmpStatus='A' and does not take a
                // status argument.
                strsql.Append(" empinfo.gr_code as Grade from empinfo where empinfo.checker='Y' and empinfo.EmpStatus='A' ");
                // A filter such as "empinfo.dept='D1'" becomes " And empinfo.dept='D1'", while "
                // and empinfo.dept='D1'" is appended as it is. The check trims the filter and
                // lowercases its first three characters.
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        strsql.Append(" And ");
                    }
                    strsql.Append(mfilter);
                }
                // Check Restriction setting isEmployee = 0 for employee Module else 1
                if (isEmployee == 0)
                {
                    // Both session entries must be present. Their text is appended as raw SQL
                    // conditions, each preceded by " And ".
                    if (page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
                    {
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["RestrictALL"]));
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["AllowALL"]));
                    }
                }
                // Ordered by name here, whereas the other employee lists order by emp_code.
                strsql.Append(" order by empinfo.emp_name asc");
                mSqlDataSource.SelectCommand = strsql.ToString();
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Builds the general employee search. The status filter and optional caller filter come
        /// first, then the session restrictions, then the optional approver and category limits.
        /// Any exception is recorded in GlobalFunctions.gException.
        /// </summary>
        public static void EmployeeMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider, string Status, string mCalfrm = "", string mAprEmpCode = "", string strEmpCategory = "")
        {
            StringBuilder strsql = new StringBuilder();
            Colpos = 1;
            System.Web.UI.Page page = new System.Web.UI.Page();

            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                strsql.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                strsql.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                // When the caller's filter refers to atten.Batchid, atten is joined on emp_code so
                // that the column exists in the query. Otherwise empinfo is queried alone.
                if (mfilter.Contains("atten.Batchid"))
                {
                    strsql.Append(" empinfo.gr_code as Grade from empinfo  ");
                    strsql.Append(" inner join atten on atten.emp_code = empinfo.emp_code ");
                    strsql.Append("  where empinfo.checker='Y' ");
                }
                else
                {
                    strsql.Append(" empinfo.gr_code as Grade from empinfo where empinfo.checker='Y' ");
                }
                // The text returned for Status is placed directly after the checker condition and
                // before the caller filter.
                strsql.Append(GetEmpStatsuFilter(Status));

                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        strsql.Append(" And ");
                    }
                    strsql.Append(mfilter);
                }

                // Check For Payroll User 0 and Restriction setting isEmployee = 0 for employee Module else 1
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0d && isEmployee == 0)
                {
                    if (page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
                    {
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["RestrictALL"]));
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["AllowALL"]));
                    }
                }
                // Only when called with "hod" is the list narrowed to employees whose workflow
                // approver is mAprEmpCode for the WorkModule_ID_TimeSheet module, excluding
                // approval level 1.
                if (mCalfrm == "hod")
                {
                    strsql.Append(" and empinfo.emp_code in ( ");
                    strsql.Append(" Select WorkFlow_EmpInfo.Emp_Code FROM WorkFlow_EmpInfo, WorkFlow_Rule  ");
                    strsql.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    strsql.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code= ? ");
                    // This parameter matches the ? written just above. Parameters are added in the
                    // same order their placeholders appear in the text.
                    mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.String, mAprEmpCode);
                    strsql.Append(" And WorkFlow_Rule.WorkModule_ID=");
                    // WorkModule_ID_TimeSheet is concatenated into the SQL text instead of being
                    // bound.
                    strsql.Append(WorkModule_ID_TimeSheet);
                    strsql.Append(" and WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    strsql.Append(")");
                }
                // strEmpCategory is inserted verbatim into the IN list. For example, "3,7"
                // produces "empinfo.PMSCategoryId in (3,7)".
                if (strEmpCategory != "")
                {
                    strsql.Append(" and empinfo.PMSCategoryId in (");
                    strsql.Append(strEmpCategory);
                    strsql.Append(")");
                }

                strsql.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = strsql.ToString();
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// This SQLDataSource For Search EmployeeMaster Master
        /// </summary>
        /// <param name="Colpos">1st Column value on which column search is done here by default takes 1 as a value</param>
        /// <param name="mSqlDataSource">Pass the SqlDataSource</param>
        /// <param name="mfilter">Pass the conditional clause</param>
        /// <param name="mProvider">Pass the connection String</param>
        /// <returns>
        /// </returns>
        /// <remarks>for this search module emp_code present as a primary key </remarks>
        public static void GetEmployeeForAutoPunch(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider, string Status, string mCalfrm = "", string mAprEmpCode = "")
        {
            StringBuilder strsql = new StringBuilder();
            Colpos = 1;
            System.Web.UI.Page page = new System.Web.UI.Page();

            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                // DISTINCT is needed because the joins return one row per matching ShiftTrans and
                // DailyAtten day. It collapses those rows to one per employee.
                strsql.Append(" SELECT Distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                strsql.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                strsql.Append(" empinfo.gr_code as Grade from empinfo  ");
                // An employee is kept only if a shift assignment uses a shift with
                // IsPunchesThoughUtiliy = 1 and a DailyAtten row exists for the same shift, date
                // and employee.
                strsql.Append(" Inner Join ShiftTrans On empinfo.emp_code = ShiftTrans.emp_code ");
                strsql.Append(" Inner Join Shifts On Shifts.ShiftId = ShiftTrans.ShiftId And Shifts.IsPunchesThoughUtiliy = 1   ");
                strsql.Append(" Inner Join DailyAtten On DailyAtten.ShiftId = ShiftTrans.ShiftId And DailyAtten.Dt = ShiftTrans.Dt  ");
                strsql.Append(" And DailyAtten.emp_code = empinfo.emp_code ");
                // DailyAtten rows must have CardPunch above 0 and DayLock = 0, and the employee
                // must have CardPunch = 2 and checker 'Y'.
                strsql.Append(" where empinfo.CardPunch = 2 And DailyAtten.CardPunch > 0 And DailyAtten.DayLock = 0 And empinfo.checker='Y' ");
                // The status filter text follows the join conditions, and the caller filter and
                // session restrictions come after it, in the same order as EmployeeMaster.
                strsql.Append(GetEmpStatsuFilter(Status));

                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        strsql.Append(" And ");
                    }
                    strsql.Append(mfilter);
                }

                // Check For Payroll User 0 and Restriction setting isEmployee = 0 for employee Module else 1
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0d && isEmployee == 0)
                {
                    if (page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
                    {
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["RestrictALL"]));
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["AllowALL"]));
                    }
                }
                // Same "hod" approver subquery as in EmployeeMaster, with mAprEmpCode bound to its
                // single placeholder.
                if (mCalfrm == "hod")
                {
                    strsql.Append(" and empinfo.emp_code in ( ");
                    strsql.Append(" Select WorkFlow_EmpInfo.Emp_Code FROM WorkFlow_EmpInfo, WorkFlow_Rule  ");
                    strsql.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    strsql.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code= ? ");
                    mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.String, mAprEmpCode);
                    strsql.Append(" And WorkFlow_Rule.WorkModule_ID=");
                    strsql.Append(WorkModule_ID_TimeSheet);
                    strsql.Append(" and WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    strsql.Append(")");
                }
                strsql.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = strsql.ToString();
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        public static void Employee_Users_Master(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider, string strEmpStatus)
        {
            StringBuilder strsql = new StringBuilder();
            Colpos = 1;
            System.Web.UI.Page page = new System.Web.UI.Page();
            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                strsql.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                strsql.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                // The base list is fixed to active ('A'), checked employees, and the status filter
                // is appended later, after the session restrictions.
                strsql.Append(" empinfo.gr_code as Grade from empinfo where empinfo.checker='Y' and empinfo.EmpStatus='A' ");

                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        strsql.Append(" And ");
                    }
                    strsql.Append(mfilter);
                }
                // Check For Payroll User 0 and Restriction setting isEmployee = 0 for employee Module else 1
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0d && isEmployee == 0)
                {
                    if (page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
                    {
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["RestrictALL"]));
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["AllowALL"]));
                    }
                }
                // The status filter is appended after the caller filter and restrictions, so it
                // still belongs to the employee SELECT and not to the union added below.
                strsql.Append(GetEmpStatsuFilter(strEmpStatus));

                // Web users are added only when the trimmed filter has at most three characters,
                // which includes the empty filter. Any longer filter returns employees alone.
                if (!(mfilter.Trim().Length > 3))
                {
                    strsql.Append(" UNION ALL ");
                    // User rows fill the same seven columns. Code is user_code negated, so
                    // user_code 5 appears as -5 and has the opposite sign to the user's own code.
                    // Ticket number, branch, department and grade are null.
                    strsql.Append(" SELECT user_name as Employee_Name, (user_code*-1) as Code, null as Ticket_Num, user_name as Employee_Code, ");
                    strsql.Append(" null as Branch,null as Department, null as Grade ");
                    strsql.Append(" from Users WHERE IswebUser = 1 ");
                }
                // Because the ORDER BY comes after the UNION ALL, it sorts employees and web users
                // together by name.
                strsql.Append(" order by Employee_Name asc ");
                mSqlDataSource.SelectCommand = strsql.ToString();
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// This SQLDataSource For Search EmployeeMaster Master
        /// </summary>
        /// <param name="Colpos">1st Column value on which column search is done here by default takes 1 as a value</param>
        /// <param name="mSqlDataSource">Pass the SqlDataSource</param>
        /// <param name="mfilter">Pass the conditional clause</param>
        /// <param name="mProvider">Pass the connection String</param>
        /// <returns>
        /// </returns>
        /// <remarks>for this search module emp_code present as a primary key</remarks>
    public static void EmployeeMasterOrgChart(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            StringBuilder strsql = new StringBuilder();
            Colpos = 1;
            System.Web.UI.Page page = new System.Web.UI.Page();
            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                strsql.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                strsql.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                strsql.Append(" empinfo.gr_code as Grade from empinfo where empinfo.checker='Y' and empinfo.EmpStatus='A' ");
                // Besides being active and checked, an employee must have a resignation date on or
                // after today.
                strsql.Append(" AND empinfo.do_resign>= ? ");
                // The parameters are cleared first so the do_resign value is the only bound
                // parameter for the single placeholder.
                mSqlDataSource.SelectParameters.Clear();
                // Today's date at midnight is passed as a string and typed as DateTime. For
                // example, any time today becomes today's date with a 00:00 time.
                mSqlDataSource.SelectParameters.Add("do_resign", DbType.DateTime, DateTime.Now.Date.ToString());
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        strsql.Append(" And ");
                    }
                    strsql.Append(mfilter);
                }
                // Check Restriction setting isEmployee = 0 for employee Module else 1
                if (isEmployee == 0)
                {
                    if (page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
                    {
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["RestrictALL"]));
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["AllowALL"]));
                    }
                }
                strsql.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = strsql.ToString();
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// This SQLDataSource For Search EmployeeMaster Master
        /// </summary>
        /// <param name="Colpos">1st Column value on which column search is done here by default takes 1 as a value</param>
        /// <param name="mSqlDataSource">Pass the SqlDataSource</param>
        /// <param name="mfilter">Pass the conditional clause</param>
        /// <param name="mProvider">Pass the connection String</param>
        /// <param name="strEmpStatus">Is Comma Seperate Value</param>
        /// <returns>
        /// </returns>
        /// <remarks>for this search module emp_code present as a primary key</remarks>
        public static void EmployeeMasterTimesheet(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider, string strEmpStatus, bool IsCalfrmDefaultr = false)
        {
            StringBuilder strsql = new StringBuilder();
            Colpos = 1;
            Page page = new Page();
            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                strsql.Append(" SELECT DISTINCT empinfo.emp_name as Employee_Name, empinfo.emp_code as Code, ");
                strsql.Append(" empinfo.ticket_no as Ticket_Num, empinfo.emp_t_code as Employee_Code, ");
                strsql.Append(" empinfo.br_code as Branch, empinfo.dept as Department, ");
                strsql.Append(" empinfo.gr_code as Grade ");
                // To enable/disable inner join with TimeSheetMast (Employees which are not present in TimeSheetMast also needs to show in Flexi Timesheet Default rule field value list)
                if (IsCalfrmDefaultr)  
                {
                    strsql.Append(" FROM empinfo ");
                    // WHERE 1=1 is always true, so the status, filter and restriction clauses that
                    // follow can each start with And, just as they do after the TimeSheetMast join
                    // condition.
                    strsql.Append(" WHERE 1=1 ");
                }
                else
                {
                    // The default path lists only employees that have TimeSheetMast rows. DISTINCT
                    // above collapses employees with several such rows into one.
                    strsql.Append(" FROM empinfo, TimeSheetMast ");
                    strsql.Append(" WHERE empinfo.emp_code = TimeSheetMast.emp_code ");
                }
                // The parameters are cleared before SetEmployeeStatus receives both the data
                // source and the builder, so only parameters added from this call onward remain.
                mSqlDataSource.SelectParameters.Clear();
                GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref strsql, strEmpStatus, "empinfo");

                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        strsql.Append(" And ");
                    }
                    strsql.Append(mfilter);
                }
                // Check Restriction setting isEmployee = 0 for employee Module else 1
                if (isEmployee == 0)
                {
                    if (page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
                    {
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["RestrictALL"]));
                        strsql.Append(" And ");
                        strsql.Append(Convert.ToString(page.Session["AllowALL"]));
                    }
                }
                // The checker condition comes from SetEmpCheckerFilter and is appended after the
                // filter and restrictions, just before ORDER BY.
                strsql.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                strsql.Append(" ORDER BY empinfo.emp_code ASC ");
                mSqlDataSource.SelectCommand = strsql.ToString();
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// This SQLDataSource For Search EmployeeMaster Master Not Vacancy Replace
        /// </summary>
        /// <param name="Colpos">1st Column value on which column search is done here by default takes 1 as a value</param>
        /// <param name="mSqlDataSource">Pass the SqlDataSource</param>
        /// <param name="mfilter">Pass the conditional clause</param>
        /// <param name="mProvider">Pass the connection String</param>
        /// <returns>
        /// </returns>
        /// <remarks>Fetch Only Not Replace Employee</remarks>
        public static void EmployeeMasterVacancyReplace(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider, string mfilter2)
        {
            StringBuilder strSQL = new StringBuilder();
            Colpos = 1;
            System.Web.UI.Page page = new System.Web.UI.Page();

            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                strSQL.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num, ");
                strSQL.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch, empinfo.dept as Department, ");
                strSQL.Append(" empinfo.gr_code as Grade, DesigMaster.DesigName as Designation ");
                strSQL.Append(" FROM empinfo LEFT JOIN DesigMaster ");
                strSQL.Append(" ON empinfo.DesigId = DesigMaster.DesigId WHERE ");
                // Employees already named as the replacement on a vacancy with IsApproved 1 or 0
                // are excluded. The subquery stays open so that an extra condition can be added
                // inside it.
                strSQL.Append(" empinfo.emp_code NOT IN(SELECT replaceEmp_code from VacancyMaster WHERE replaceEmp_code IS NOT NULL ");
                strSQL.Append("  AND  (VacancyMaster.IsApproved =1 OR VacancyMaster.IsApproved =0)   ");
                // A nonzero numeric mfilter2 leaves that vacancy out of the exclusion, so its own
                // replacement employee can still be picked. For example, "12" adds VacancyId <>
                // 12, while an empty string gives Val 0 and adds nothing.
                if (Conversion.Val(mfilter2) != 0d)
                {
                    strSQL.Append(" AND VacancyMaster.VacancyId <> ? ");
                    // This parameter is added without clearing SelectParameters first. It matches
                    // the one ? in this query.
                    mSqlDataSource.SelectParameters.Add("@VacancyId", DbType.Int32, mfilter2);
                }
                // This closes the NOT IN subquery. Caller filters after it apply to empinfo.
                strSQL.Append(" ) ");
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        strSQL.Append(" And ");
                    }
                    strSQL.Append(mfilter);
                }
                // Check Restriction setting isEmployee = 0 for employee Module else 1
                if (isEmployee == 0)
                {
                    if (page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
                    {
                        strSQL.Append(" And ");
                        strSQL.Append(Convert.ToString(page.Session["RestrictALL"]));
                        strSQL.Append(" And ");
                        strSQL.Append(Convert.ToString(page.Session["AllowALL"]));
                    }
                }
                // The checker condition here comes from SetEmpCheckerFilter rather than a literal
                // checker='Y'.
                strSQL.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                strSQL.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = strSQL.ToString();
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        public static void BudgetList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter1, string mfilter2, string mProvider, string CallFrm = "")
        {
            StringBuilder strSQL = new StringBuilder();
            Colpos = 1;

            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                strSQL.Append(" SELECT EmpRecrBudget.BudgetDate, EmpRecrBudget.BudgetId, EmpRecrBudget.Remark, EmpRecrBudget.EmpCount ");
                // WHERE 1=1 lets every optional clause below start with AND, whether or not the
                // vacancy exclusion is added.
                strSQL.Append(" FROM EmpRecrBudget WHERE 1=1 ");
                // The parameters are cleared so the optional VacancyId value is the only bound
                // parameter.
                mSqlDataSource.SelectParameters.Clear();
                // With no CallFrm, budgets already linked to a vacancy are hidden. Any other
                // CallFrm value lists every budget.
                if (CallFrm == "")
                {
                    strSQL.Append(" AND EmpRecrBudget.BudgetId NOT IN(");
                    strSQL.Append(" SELECT VacancyMaster.BudgetId FROM VacancyMaster WHERE VacancyMaster.BudgetId IS NOT NULL");
                    // A nonzero mfilter2 leaves that vacancy out of the exclusion, so the budget
                    // it already uses stays in the list. For example, "8" gives VacancyId <> 8.
                    if (Conversion.Val(mfilter2) != 0d)
                    {
                        strSQL.Append(" AND VacancyMaster.VacancyId <> ? ");
                        mSqlDataSource.SelectParameters.Add("@VacancyId", DbType.Int32, mfilter2);
                    }
                    strSQL.Append(" ) ");
                }
                if (mfilter1 != "")
                {
                    if (mfilter1.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        strSQL.Append(" And ");
                    }
                    strSQL.Append(mfilter1);
                }
                // Newest budgets first.
                strSQL.Append(" order by EmpRecrBudget.BudgetDate desc");
                mSqlDataSource.SelectCommand = strSQL.ToString();
                mSqlDataSource.ProviderName = mDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// This DAtaSet For Search EmployeeMaster Master
        /// </summary>
        /// <param name="mfilter">Pass the conditional clause</param>
        /// <param name="mProvider">Pass the connection String</param>
        /// <returns>
        /// </returns>
        /// <remarks>for this search module emp_code present as a primary key</remarks>
        public static DataSet EmployeeMaster(string mfilter, string mProvider, string strEmpStatus = "")
        {
            OleDbCommand cmd = null;
            // The command is used only as a holder for the query text and for any parameters
            // SetEmployeeStatus adds. Both are passed to ExecDataSet.
            BraneBex.GetCommand(ref cmd);
            StringBuilder strsql = null;
            DataSet empDs = null;

            IDatabase mDb = GalroNor.CreateFactory(mProvider);

            try
            {
                strsql = new StringBuilder();
                strsql.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                strsql.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                strsql.Append(" empinfo.gr_code as Grade from empinfo where empinfo.checker='Y' ");
                // Only checked employees are read, and the status condition is added through the
                // command overload of SetEmployeeStatus instead of a data source.
                GlobalFunctions.SetEmployeeStatus(ref cmd, ref strsql, strEmpStatus, "empinfo");
                if (mfilter != "")
                {
                    // The same "and" prefix rule as the SqlDataSource overloads applies here.
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        strsql.Append(" And ");
                    }
                    strsql.Append(mfilter);
                }
                strsql.Append(" order by empinfo.emp_code asc");
                cmd.CommandText = strsql.ToString();

                empDs = new DataSet();
                // The empty DataSet created on the previous line is replaced by whatever
                // ExecDataSet returns.
                empDs = mDb.ExecDataSet(cmd.CommandText, cmd.Parameters);
                return empDs;
            }
            catch (Exception)
            {
                // Unlike the other methods in this class, a failure here returns null without
                // recording the exception in GlobalFunctions.gException.
                empDs = null;
                return null;
            }
        }
    }
}
