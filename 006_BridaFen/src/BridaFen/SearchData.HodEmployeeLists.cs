/*
 * Builds SQL over the empinfo and workflow approval tables that lists either the employees under a
 * given approver or the approvers themselves. Each method then either fills a SqlDataSource
 * (provider, connection string, select command and parameters, then hands it to the IDatabase made
 * from mProvider) or runs the text at once through ExecDataSet and returns a DataSet. Every query
 * selects the same seven columns and joins workflow rows to rule rows by approval level, skipping
 * level 1. Caller filters are spliced into the text. Values go in through positional ?
 * placeholders, so parameters must be added in the order their placeholders appear. The methods
 * also read session restrictions and BraneBex.GDatabaseType. Failures are caught: some overloads
 * store the exception in GlobalFunctions.gException, some return null, and one ignores it.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
#region IMPORTNS
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using TorriTix;
using WebConnection;
using PelriZa.Interface;
using PelriZa.Factory;
#endregion

using System.Data.SqlClient;
using System.Data.Odbc;

namespace BridaFen
{
    public partial class SearchData
    {
        /// <summary>
        /// Lists employees whose WorkFlow_EmpInfo row names mApproverEmpCode as approver for
        /// mModuleId above level 1. Only rows with checker 'Y' are kept, narrowed further by the
        /// status filter, mfilter, session restrictions and strEmpCategory, and sorted by emp_code.
        /// Colpos is always reset to 1 first. On failure the exception goes to gException and the
        /// data source keeps whatever state it reached.
        /// </summary>
        public static void HODEmployeeList(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mfilter, string mModuleId, string mApproverEmpCode, string mProvider, string mEmpStatus, bool isIncludeSecondaryAppr = true, string strEmpCategory = "")
        {
            var mSQlSting = new StringBuilder();
            Colpos = 1;
            // The Page is created only to reach Session for the RestrictALL and AllowALL values
            // read further down.
            Page page = new Page();
            IDatabase facdb = GalroNor.CreateFactory(mProvider);
            try
            {
                mSQlSting.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mSQlSting.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                mSQlSting.Append(" empinfo.gr_code as Grade ");
                mSQlSting.Append(" FROM empinfo,WorkFlow_EmpInfo ,WorkFlow_Rule ");
                mSQlSting.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                // The two placeholders are positional: module binds to the first parameter added
                // below and approver to the second, so that order must not change.
                mSQlSting.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                mSQlSting.Append(" And empinfo.checker='Y' And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                // Conversion.Val reads only the leading number of mModuleId, so an empty string
                // gives 0. Only the confirmation request module gets the date_cm cutoff. That date
                // is written into the text in dd-MMM-yyyy under the current culture, so it adds no
                // placeholder.
                if (Convert.ToInt32(Conversion.Val(mModuleId)) == WorkModule_ID_ConfirmationRequest)
                {
                    mSQlSting.Append(@" And empinfo.date_cm >'" + System.DateTime.Now.Date.ToString("dd-MMM-yyyy") + @"'");
                }
                mSQlSting.Append(GetEmpStatsuFilter(mEmpStatus));
                // After trimming, a non-empty filter needs at least three characters, or Substring
                // throws and the whole call ends in the catch. A filter not starting with "and" in
                // any case gets " And " put before it: "empinfo.dept='HR'" becomes " And
                // empinfo.dept='HR'", while "AND x=1" is appended as is. The filter binds no
                // parameters, so it must not contain ? placeholders.
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mSQlSting.Append(" And ");
                    }
                    mSQlSting.Append(mfilter);
                }
                // Session restrictions apply only when isEmployee is 0 and both RestrictALL and
                // AllowALL are set. Each value is appended as a raw condition behind " And ". If
                // just one of them is present, neither is used.
                if (isEmployee == 0)
                {
                    if (page.Session["RestrictALL"] != null)
                    {
                        if (page.Session["AllowALL"] != null)
                        {
                            mSQlSting.Append(" And ");
                            mSQlSting.Append((Convert.ToString(page.Session["RestrictALL"])));
                            mSQlSting.Append(" And ");
                            mSQlSting.Append((Convert.ToString(page.Session["AllowALL"])));

                        }
                    }
                }

                // strEmpCategory goes verbatim into an IN list: "4,7" yields " and
                // empinfo.PMSCategoryId in (4,7)". An empty string adds nothing.
                if (strEmpCategory != "")
                {
                    mSQlSting.Append(" and empinfo.PMSCategoryId in (" + strEmpCategory + ")");
                }
                mSQlSting.Append(" order by empinfo.emp_code asc");

                // Clearing first stops parameters left from an earlier call on the same data
                // source from shifting the positional binding.
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@mWorkModule_ID", TypeCode.Int32, mModuleId);
                mSqlDataSource.SelectParameters.Add("@mApr_Emp_Code", TypeCode.Int32, mApproverEmpCode);

                int ModuleId;
                ModuleId = Convert.ToInt32(Conversion.Val(mModuleId));
                // For the listed modules with isIncludeSecondaryAppr true, every
                // "WorkFlow_EmpInfo" in the finished text is changed to "WorkFlowEmpInfo", so
                // "WorkFlow_EmpInfo.Apr_Emp_Code = ?" becomes "WorkFlowEmpInfo.Apr_Emp_Code = ?".
                // The swap also reaches mfilter and session text. It is ordinal and
                // case-sensitive, so a lower-case spelling would stay unchanged. Other modules,
                // and the false case, keep WorkFlow_EmpInfo.
                switch (ModuleId)
                {
                    case 10:
                    case 3:
                    case 25:
                    case 1:
                    case 21:
                    case 17:
                    case 7:
                    case 26:
                    case WorkModule_ID_TravelDesk:
                        if (isIncludeSecondaryAppr)
                        {
                            mSqlDataSource.SelectCommand = mSQlSting.ToString().Replace("WorkFlow_EmpInfo", "WorkFlowEmpInfo");
                        }
                        else
                        {
                            mSqlDataSource.SelectCommand = mSQlSting.ToString();
                        }
                        break;
                    default:
                        mSqlDataSource.SelectCommand = mSQlSting.ToString();
                        break;
                }
                // Provider, connection string, command and parameters are all set before the data
                // source is passed by reference to GetSqlDataSource. mProvider serves both as the
                // factory key and as the connection string.
                mSqlDataSource.ProviderName = facdb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                facdb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {
                // Nothing is rethrown, so the caller learns of a failure only by checking
                // gException.
                GlobalFunctions.gException = Ex;
            }
        }

        /// <summary>
        /// Lists employees who have an AppraisalSubmit row for PeriodID, joined to AppraisalPeriod.
        /// Iscallfrom sets the scope: "HOD" keeps only employees whose module 9 workflow approver
        /// above level 1 is mApproverEmpCode, "HR" adds the session restrictions, and any other
        /// value applies only the period, checker and status conditions. No ORDER BY is added, so
        /// row order is left to the database.
        /// </summary>
        public static void Apr_EmployeeList(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mfilter, string mModuleId, string mApproverEmpCode, string mProvider, string mEmpStatus, bool isIncludeSecondaryAppr = true, string PeriodID = "", string Iscallfrom = "")
        {

            var mSQlSting = new StringBuilder();
            Colpos = 1;
            Page page = new Page();

            IDatabase facdb = GalroNor.CreateFactory(mProvider);

            try
            {
                mSQlSting.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mSQlSting.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                mSQlSting.Append(" empinfo.gr_code as Grade ");
                mSQlSting.Append(" FROM empinfo INNER JOIN AppraisalSubmit ");
                mSQlSting.Append(" ON AppraisalSubmit.emp_code = empinfo.emp_code INNER JOIN AppraisalPeriod ");
                mSQlSting.Append(" ON AppraisalSubmit.PeriodId = AppraisalPeriod.PeriodId ");
                // The period placeholder is always first. In the HOD case the subquery's approver
                // placeholder comes second, which matches the order of the parameters added below.
                mSQlSting.Append(" WHERE AppraisalSubmit.PeriodId = ? ");

                if (Iscallfrom == "HOD")
                {
                    mSQlSting.Append(" and empinfo.emp_code in ( ");
                    mSQlSting.Append(" Select WorkFlow_EmpInfo.Emp_Code FROM WorkFlow_EmpInfo, WorkFlow_Rule ");
                    mSQlSting.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code= ? ");
                    // The module number is concatenated into the text, so it needs no parameter.
                    mSQlSting.Append(" And WorkFlow_Rule.WorkModule_ID= " + 9);
                    mSQlSting.Append(" and WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    mSQlSting.Append(" ) ");
                }

                mSQlSting.Append(" And empinfo.checker='Y' ");
                mSQlSting.Append(GetEmpStatsuFilter(mEmpStatus));

                // Same rule as in HODEmployeeList: both session values must be present. Here it is
                // gated on the "HR" caller instead of isEmployee.
                if (Iscallfrom == "HR")
                {
                    if (page.Session["RestrictALL"] != null)
                    {
                        if (page.Session["AllowALL"] != null)
                        {
                            mSQlSting.Append(" And ");
                            mSQlSting.Append((Convert.ToString(page.Session["RestrictALL"])));
                            mSQlSting.Append(" And ");
                            mSQlSting.Append((Convert.ToString(page.Session["AllowALL"])));

                        }
                    }
                }

                // mfilter is appended with no connector check, so a non-empty filter must bring
                // its own leading "And". StringBuilder.Append adds nothing for an empty or null
                // string.
                mSQlSting.Append(mfilter);

                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@PeriodId", TypeCode.Int32, PeriodID);
                // The approver parameter is added only with the HOD subquery, keeping the
                // parameter count equal to the placeholder count: two for HOD, one otherwise.
                if (Iscallfrom == "HOD")
                {
                    mSqlDataSource.SelectParameters.Add("@mApr_Emp_Code", TypeCode.Int32, mApproverEmpCode);
                }
                mSqlDataSource.SelectCommand = mSQlSting.ToString();
                mSqlDataSource.ProviderName = facdb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                facdb.GetSqlDataSource(ref mSqlDataSource);

            }
            catch (Exception Ex)
            {
                GlobalFunctions.gException = Ex;
            }
        }

        /// <summary>
        /// Same employee-under-approver query as the SqlDataSource overload, but it always reads
        /// WorkFlowEmpInfo, takes integer module and approver codes, and runs at once. It returns
        /// the DataSet from ExecDataSet, or null on any failure, and the exception is not stored
        /// anywhere.
        /// </summary>
        public static DataSet HODEmployeeList(string mfilter, int mModuleId, int mApproverEmpCode, string mProvider, string strEmpStatus = "")
        {
            OleDbCommand mOleDbCommand = null;
            StringBuilder mSQlSting = null;
            DataSet dsData = null;

            IDatabase facdb = GalroNor.CreateFactory(mProvider);
            try
            {
                // The OleDbCommand only carries the text and parameters; execution goes through
                // facdb using its CommandText and Parameters.
                BraneBex.GetCommand(ref mOleDbCommand);

                mSQlSting = new StringBuilder();
                mSQlSting.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mSQlSting.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                mSQlSting.Append(" empinfo.gr_code as Grade ");
                mSQlSting.Append(" FROM empinfo,WorkFlowEmpInfo ,WorkFlow_Rule ");
                mSQlSting.Append(" Where empinfo.emp_code = WorkFlowEmpInfo.Emp_Code ");
                mSQlSting.Append(" And WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                mSQlSting.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                mSQlSting.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ? ");
                mSQlSting.Append(" And empinfo.checker='Y' ");
                mSQlSting.Append(" And WorkFlowEmpInfo.Apr_level_id <> 1  ");

                // The two fixed parameters are added before SetEmployeeStatus, which gets the
                // command and the text by reference. That keeps them lined up with the first two
                // placeholders, and anything that call appends comes after them.
                mOleDbCommand.Parameters.Clear();
                mOleDbCommand.Parameters.Add("@WorkModule_ID", OleDbType.Integer).Value = mModuleId;
                mOleDbCommand.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer).Value = mApproverEmpCode;

                GlobalFunctions.SetEmployeeStatus(ref mOleDbCommand, ref mSQlSting, strEmpStatus, "empinfo");



                // Same filter rule as above: at least three characters after trimming, and " And "
                // is inserted unless the filter already starts with "and".
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mSQlSting.Append(" And ");
                    }
                    mSQlSting.Append(mfilter);
                }
                mSQlSting.Append(" order by empinfo.emp_code asc");
                mOleDbCommand.CommandText = mSQlSting.ToString();

                dsData = new DataSet();
                dsData = facdb.ExecDataSet(mOleDbCommand.CommandText, mOleDbCommand.Parameters);
                return dsData;
            }
            catch (Exception Ex)
            {
                dsData = null;
                return null;
            }
        }

        /// <summary>
        /// Lists active employees under an approver who is identified by T-code, compared against
        /// apr.emp_T_code rather than an internal code. empinfo is joined twice: emp is the listed
        /// employee and apr is the approver. Only EmpStatus 'A' and checker 'Y' rows whose
        /// employment spans today are kept. The module is fixed at "16", and the empty catch leaves
        /// no record of a failure.
        /// </summary>
        public static void HODLoginEmpList(string mfilter, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mApproverEmpCode, string mProvider)
        {
            OleDbCommand mOleDbCommand = null;
            StringBuilder mSQlSting = null;
            DataSet dsData = null;

            IDatabase facdb = GalroNor.CreateFactory(mProvider);
            try
            {
                mSQlSting = new StringBuilder();
                // GDatabaseType picks the concatenation syntax: || for 3, Concat() for 4, +
                // otherwise. Each builds Employee_Name as "T-code - name", so T-code E042 and name
                // X give "E042 - X". Only the last branch uses "as" for the table aliases.
                if (BraneBex.GDatabaseType == 3)
                {
                    mSQlSting.Append(" SELECT distinct emp.emp_t_code || ' - ' || emp.emp_name  as Employee_Name,emp.emp_code as Code, emp.ticket_no as Ticket_Num,");
                    mSQlSting.Append(" emp.emp_t_code as Employee_Code,emp.br_code as Branch,emp.dept as Department,");
                    mSQlSting.Append(" emp.gr_code as Grade ");
                    mSQlSting.Append(" FROM empinfo emp, empinfo apr, WorkFlow_EmpInfo ,WorkFlow_Rule ");
                }
                else if (BraneBex.GDatabaseType == 4)
                {
                    mSQlSting.Append(" SELECT distinct Concat( emp.emp_t_code , ' - ' , emp.emp_name)  as Employee_Name,emp.emp_code as Code, emp.ticket_no as Ticket_Num,");
                    mSQlSting.Append(" emp.emp_t_code as Employee_Code,emp.br_code as Branch,emp.dept as Department,");
                    mSQlSting.Append(" emp.gr_code as Grade ");
                    mSQlSting.Append(" FROM empinfo emp, empinfo apr, WorkFlow_EmpInfo ,WorkFlow_Rule ");
                }
                else
                {
                    mSQlSting.Append(" SELECT distinct emp.emp_t_code + ' - ' + emp.emp_name as Employee_Name,emp.emp_code as Code, emp.ticket_no as Ticket_Num,");
                    mSQlSting.Append(" emp.emp_t_code as Employee_Code,emp.br_code as Branch,emp.dept as Department,");
                    mSQlSting.Append(" emp.gr_code as Grade ");
                    mSQlSting.Append(" FROM empinfo as emp, empinfo as apr, WorkFlow_EmpInfo ,WorkFlow_Rule ");
                }
                mSQlSting.Append(" Where emp.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                mSQlSting.Append(" And apr.emp_code = WorkFlow_EmpInfo.apr_Emp_Code ");
                mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                mSQlSting.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                mSQlSting.Append(" And apr.emp_T_code = ? ");
                mSQlSting.Append(" And emp.checker='Y' and  emp.EmpStatus='A'  ");
                // Both date placeholders receive today's date. An employee appears only if do_left
                // is today or later and do_join is today or earlier.
                mSQlSting.Append(" And emp.do_left >= ? And emp.do_join <= ?  And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mSQlSting.Append(" And ");
                    }
                    mSQlSting.Append(mfilter);
                }
                // This list sorts by T-code, unlike the emp_code order used elsewhere in this
                // file.
                mSQlSting.Append(" order by emp.emp_t_code asc");

                // Parameters follow placeholder order: module, approver, do_left, do_join. The
                // approver is typed String because it is compared with a T-code, and the dates go
                // in as strings of today's date typed DateTime.
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@mWorkModule_ID", TypeCode.Int32, "16");
                mSqlDataSource.SelectParameters.Add("@mApr_Emp_Code", TypeCode.String, mApproverEmpCode);
                mSqlDataSource.SelectParameters.Add("@doleft", TypeCode.DateTime, System.DateTime.Now.Date.ToString());
                mSqlDataSource.SelectParameters.Add("@dojoin", TypeCode.DateTime, DateTime.Now.Date.ToString());
                mSqlDataSource.SelectCommand = mSQlSting.ToString();
                mSqlDataSource.ProviderName = facdb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                facdb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {

            }
        }

        /// <summary>
        /// Same query and rules as the SqlDataSource overload, but it runs at once and returns the
        /// DataSet, or null on any failure. The module comes from WorkModule_ID_HODLogin, and
        /// today's date is bound as a DateTime value, not a string.
        /// </summary>
        public static DataSet HODLoginEmpList(string mfilter, string mApproverEmpCode, string mProvider)
        {

            OleDbCommand mOleDbCommand = null;
            StringBuilder mSQlSting = null;
            DataSet dsGetData = new DataSet();

            IDatabase facdb = GalroNor.CreateFactory(mProvider);
            try
            {
                mSQlSting = new StringBuilder();
                if (BraneBex.GDatabaseType == 3)
                {
                    mSQlSting.Append(" SELECT distinct emp.emp_t_code || ' - ' || emp.emp_name  as Employee_Name,emp.emp_code as Code, emp.ticket_no as Ticket_Num,");
                    mSQlSting.Append(" emp.emp_t_code as Employee_Code,emp.br_code as Branch,emp.dept as Department,");
                    mSQlSting.Append(" emp.gr_code as Grade ");
                    mSQlSting.Append(" FROM empinfo emp, empinfo apr, WorkFlow_EmpInfo ,WorkFlow_Rule ");
                }
                else if (BraneBex.GDatabaseType == 4)
                {
                    mSQlSting.Append(" SELECT distinct Concat( emp.emp_t_code , ' - ' , emp.emp_name)  as Employee_Name,emp.emp_code as Code, emp.ticket_no as Ticket_Num,");
                    mSQlSting.Append(" emp.emp_t_code as Employee_Code,emp.br_code as Branch,emp.dept as Department,");
                    mSQlSting.Append(" emp.gr_code as Grade ");
                    mSQlSting.Append(" FROM empinfo emp, empinfo apr, WorkFlow_EmpInfo ,WorkFlow_Rule ");
                }
                else
                {
                    mSQlSting.Append(" SELECT distinct emp.emp_t_code + ' - ' + emp.emp_name as Employee_Name,emp.emp_code as Code, emp.ticket_no as Ticket_Num,");
                    mSQlSting.Append(" emp.emp_t_code as Employee_Code,emp.br_code as Branch,emp.dept as Department,");
                    mSQlSting.Append(" emp.gr_code as Grade ");
                    mSQlSting.Append(" FROM empinfo as emp, empinfo as apr, WorkFlow_EmpInfo ,WorkFlow_Rule ");
                }
                mSQlSting.Append(" Where emp.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                mSQlSting.Append(" And apr.emp_code = WorkFlow_EmpInfo.apr_Emp_Code ");
                mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                mSQlSting.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                mSQlSting.Append(" And apr.emp_T_code = ? ");
                mSQlSting.Append(" And emp.checker='Y'  and emp.EmpStatus='A'  ");
                mSQlSting.Append(" And emp.do_left >= ? And emp.do_join <= ?  And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mSQlSting.Append(" And ");
                    }
                    mSQlSting.Append(mfilter);
                }
                mSQlSting.Append(" order by emp.emp_t_code asc");

                // The command is fetched only after the text is complete. The parameters are
                // declared and then given values by name, but binding is positional, so the
                // declaration order is what has to match the placeholders.
                BraneBex.GetCommand(ref mOleDbCommand);
                mOleDbCommand.CommandText = mSQlSting.ToString();
                mOleDbCommand.Parameters.Clear();
                mOleDbCommand.Parameters.Add("@mWorkModule_ID", OleDbType.Integer);
                mOleDbCommand.Parameters.Add("@mApr_Emp_Code", OleDbType.VarChar);
                mOleDbCommand.Parameters.Add("@doleft", OleDbType.DBDate);
                mOleDbCommand.Parameters.Add("@dojoin", OleDbType.DBDate);
                mOleDbCommand.Parameters["@mWorkModule_ID"].Value = WorkModule_ID_HODLogin;
                mOleDbCommand.Parameters["@mApr_Emp_Code"].Value = mApproverEmpCode;
                mOleDbCommand.Parameters["@doleft"].Value = System.DateTime.Now.Date;
                mOleDbCommand.Parameters["@dojoin"].Value = System.DateTime.Now.Date;

                dsGetData = facdb.ExecDataSet(mOleDbCommand.CommandText, mOleDbCommand.Parameters);
                return dsGetData;
            }
            catch (Exception Ex)
            {
                dsGetData = null;
                return null;
            }
        }

        /// <summary>
        /// Lists approvers rather than employees: empinfo is matched to
        /// WorkFlow_EmpInfo.apr_Emp_Code. Anyone who approves above level 1 in the module's
        /// workflow, has checker 'Y' and is employed as of today is included. The placeholders are
        /// module, do_left and do_join, and the parameters are added in that order.
        /// </summary>
        public static void HODList(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mfilter, string mModuleId, string mProvider)
        {
            var mSQlSting = new StringBuilder();
            Colpos = 1;

            IDatabase facdb = GalroNor.CreateFactory(mProvider);
            try
            {
                mSQlSting.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mSQlSting.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                mSQlSting.Append(" empinfo.gr_code as Grade ");
                mSQlSting.Append(" FROM empinfo,WorkFlow_EmpInfo ,WorkFlow_Rule ");
                mSQlSting.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.apr_Emp_Code ");
                mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                mSQlSting.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                mSQlSting.Append(" And empinfo.checker='Y' ");
                mSQlSting.Append(" And empinfo.do_left >= ?");
                mSQlSting.Append(" And empinfo.do_join <= ?");
                mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mSQlSting.Append(" And ");
                    }
                    mSQlSting.Append(mfilter);
                }
                mSQlSting.Append(" order by empinfo.emp_code asc");

                // Parameters are cleared after the text is built, so an exception while building
                // leaves the previous parameters in place.
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@mWorkModule_ID", TypeCode.Int32, mModuleId);
                mSqlDataSource.SelectParameters.Add("@doleft", TypeCode.DateTime, DateTime.Now.Date.ToString());
                mSqlDataSource.SelectParameters.Add("@dojoin", TypeCode.DateTime, DateTime.Now.Date.ToString());
                mSqlDataSource.SelectCommand = mSQlSting.ToString();
                mSqlDataSource.ProviderName = facdb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                facdb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {
                GlobalFunctions.gException = Ex;
            }
        }

        /// <summary>
        /// Lists approvers by source: pType "P" reads primary rows in WorkFlow_EmpInfo, "S" reads
        /// WorkFlow_EmpInfo_Extn joined to Aprlevel_Mast, and "A" unions both. The lvlId value "0"
        /// means every level above 1; any other number keeps only that level. A non-numeric lvlId
        /// makes Convert.ToInt32 throw, and the failure ends in gException.
        /// </summary>
        public static void HODList(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mfilter, string mModuleId, string mProvider, string pType, string lvlId)
        {
            var mSQlSting = new StringBuilder();
            Colpos = 1;

            IDatabase facdb = GalroNor.CreateFactory(mProvider);
            try
            {
                // Clearing happens up front because each half below adds its own parameters.
                mSqlDataSource.SelectParameters.Clear();
                if (pType == "P" || pType == "A")
                {
                    mSQlSting.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                    mSQlSting.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                    mSQlSting.Append(" empinfo.gr_code as Grade ");
                    mSQlSting.Append(" FROM empinfo,WorkFlow_EmpInfo ,WorkFlow_Rule ");
                    mSQlSting.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.apr_Emp_Code ");
                    mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    mSQlSting.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    mSQlSting.Append(" And empinfo.checker='Y' ");
                    mSQlSting.Append(" And empinfo.do_join <= ?");
                    mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    // Convert.ToInt32 on a null string returns 0, so a null lvlId also means no
                    // level filter.
                    if (Convert.ToInt32(lvlId) != 0)
                    {
                        mSQlSting.Append(" and WorkFlow_EmpInfo.Apr_Level_Id = ? ");
                    }
                    if (mfilter != "")
                    {
                        if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                        {
                            mSQlSting.Append(" And ");
                        }
                        mSQlSting.Append(mfilter);
                    }
                    // Each half adds parameters in the order of its own placeholders: module, then
                    // do_join, then the level when lvlId is non-zero.
                    mSqlDataSource.SelectParameters.Add("@mWorkModule_ID", TypeCode.Int32, mModuleId);
                    mSqlDataSource.SelectParameters.Add("@dojoin", TypeCode.DateTime, DateTime.Now.Date.ToString());
                    if (Convert.ToInt32(lvlId) != 0)
                    {
                        mSqlDataSource.SelectParameters.Add("@Apr_Level_Id", TypeCode.Int32, lvlId);
                    }


                }
                // Worked example: pType "A" with lvlId "3" gives placeholders module, do_join,
                // level, then after Union module, do_join, level again. Six parameters are added
                // in that same order, each name appearing twice. With lvlId "0" there are four.
                if (pType == "S" || pType == "A")
                {
                    if (pType == "A")
                    {
                        // UNION drops duplicate rows across the halves, so an approver found in
                        // both tables with identical columns appears once.
                        mSQlSting.Append(" Union ");
                    }
                    mSQlSting.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                    mSQlSting.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                    mSQlSting.Append(" empinfo.gr_code as Grade ");
                    mSQlSting.Append(" FROM WorkFlow_Rule, WorkFlow_EmpInfo_Extn, Aprlevel_Mast, empinfo ");
                    mSQlSting.Append(" Where WorkFlow_Rule.Apr_level_Id=WorkFlow_EmpInfo_Extn.Apr_Level_Id  ");
                    mSQlSting.Append(" and WorkFlow_EmpInfo_Extn.Apr_Level_Id=Aprlevel_Mast.Apr_Level_Id  ");
                    mSQlSting.Append(" and empinfo.emp_code=WorkFlow_EmpInfo_Extn.Apr_Emp_Code  ");
                    mSQlSting.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    mSQlSting.Append(" And empinfo.checker='Y' ");
                    mSQlSting.Append(" And empinfo.do_join <= ?");
                    mSQlSting.Append(" And Aprlevel_Mast.Apr_level_id <> 1 ");
                    if (Convert.ToInt32(lvlId) != 0)
                    {
                        mSQlSting.Append(" and Aprlevel_Mast.Apr_Level_Id = ? ");
                    }
                    if (mfilter != "")
                    {
                        if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                        {
                            mSQlSting.Append(" And ");
                        }
                        mSQlSting.Append(mfilter);
                    }
                    mSqlDataSource.SelectParameters.Add("@mWorkModule_ID", TypeCode.Int32, mModuleId);
                    mSqlDataSource.SelectParameters.Add("@dojoin", TypeCode.DateTime, DateTime.Now.Date.ToString());
                    if (Convert.ToInt32(lvlId) != 0)
                    {
                        mSqlDataSource.SelectParameters.Add("@Apr_Level_Id", TypeCode.Int32, lvlId);
                    }
                }
                // Added once after both halves, so in the "A" case it sorts the combined result.
                mSQlSting.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = mSQlSting.ToString();
                mSqlDataSource.ProviderName = facdb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                facdb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {
                GlobalFunctions.gException = Ex;
            }
        }
        /// <summary>
        /// Lists employees under mApproverEmpCode at any level above 1 across all modules, since no
        /// WorkModule_ID condition is added. mStatus "1" keeps those with do_resign on or after
        /// today and do_join on or before today, "2" keeps those with do_resign on or before today,
        /// and any other value adds no date condition.
        /// </summary>
        public static void HODEmployeeListAllModules(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mfilter, string mApproverEmpCode, string mProvider, string mStatus)
        {
            var mSQlSting = new StringBuilder();
            Colpos = 1;
            IDatabase facdb = GalroNor.CreateFactory(mProvider);
            try
            {
                mSQlSting.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mSQlSting.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                mSQlSting.Append(" empinfo.gr_code as Grade ");
                mSQlSting.Append(" FROM empinfo,WorkFlow_EmpInfo ,WorkFlow_Rule ");
                mSQlSting.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                mSQlSting.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mSQlSting.Append(" And ");
                    }
                    mSQlSting.Append(mfilter);
                }

                // The approver parameter is added first because its placeholder comes first.
                // mfilter sits between it and the status placeholders in the text and binds no
                // parameters, so it must contain no ? marks.
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@mApr_Emp_Code", TypeCode.Int32, mApproverEmpCode);
                if (mStatus == "1")
                {
                    // Both status dates are bound to today's date, converted to a string and typed
                    // DateTime, in the same order as the placeholders.
                    mSQlSting.Append(" and empinfo.do_resign >= ? and empinfo.do_join <= ? ");
                    mSqlDataSource.SelectParameters.Add("@do_resign", TypeCode.DateTime, Convert.ToString(DateTime.Now.Date));
                    mSqlDataSource.SelectParameters.Add("@do_join", TypeCode.DateTime, Convert.ToString(DateTime.Now.Date));
                }
                if (mStatus == "2")
                {
                    mSQlSting.Append(" and empinfo.do_resign <= ? ");
                    mSqlDataSource.SelectParameters.Add("@do_resign", TypeCode.DateTime, Convert.ToString(DateTime.Now.Date));
                }
                // The checker condition comes from SetEmpCheckerFilter, not a literal checker='Y',
                // and is placed after the status clause and before the ORDER BY.
                mSQlSting.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                mSQlSting.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = mSQlSting.ToString();
                mSqlDataSource.ProviderName = facdb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                facdb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {
                GlobalFunctions.gException = Ex;
            }
        }
    }
}
