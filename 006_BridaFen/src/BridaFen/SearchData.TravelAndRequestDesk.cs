/*
 * Builds SELECT statements for leave, survey and exit question sheets, leave periods, employee
 * lists and travel, skill, city and comment lookups, and binds each one to a SqlDataSource the
 * caller passes in. Every method gets an IDatabase from the provider string through
 * GalroNor.CreateFactory and assembles the SQL in a StringBuilder. It then sets SelectCommand,
 * ProviderName and ConnectionString, in that order, before passing the data source to
 * database.GetSqlDataSource. Many methods finish their WHERE clause the same way: an optional
 * caller filter, then the session's RestrictALL and AllowALL conditions when SearchData.isEmployee
 * is 0, then the fragment from GlobalFunctions.SetEmpCheckerFilter, then ORDER BY. Most of them
 * catch every exception and store it in GlobalFunctions.gException instead of throwing it.
 */
using TorriTix;
using PelriZa.Factory;
using PelriZa.Interface;
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BridaFen
{
	public partial class SearchData
	{
		/// <summary>
		/// Lists leave transactions joined to their employee, newest application date first. In
		/// "emp" mode the result gains QSheet_Id and AppStatus (as Status) and is limited to that
		/// employee's rows that carry a question sheet.
		/// </summary>
		public static void QASLeaveSheet(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, int mEmp_Code, int mApr_Emp_Code, string reqMode, string mWorkModule_Id, string mProvider)
		{
			StringBuilder stringBuilder = null;
			Page page = new Page();
			IDatabase database = GalroNor.CreateFactory(mProvider);
			// Colpos is set before the try, so the caller gets 1 even when building the query
			// fails.
			Colpos = 1;
			try
			{
				// Parameters from an earlier call on the same data source are removed first, so
				// only the ? markers of this query get values.
				mSqlDataSource.SelectParameters.Clear();
				stringBuilder = new StringBuilder();
				stringBuilder.Append(" SELECT TransNo, ");
				if (reqMode == "emp")
				{
					stringBuilder.Append(" QSheet_Id, ");
				}
				stringBuilder.Append(" empinfo.emp_code, empinfo.emp_t_code EmpCode, empinfo.emp_name EmpName, AppDate, ");
				stringBuilder.Append(" LeaveTrans.FromDate, LeaveTrans.ToDate, LeaveTrans.Remarks, ");
				if (reqMode == "emp")
				{
					stringBuilder.Append(" LeaveTrans.AppStatus Status, ");
				}
				stringBuilder.Append(" IsEditable, LeaveTrans.Adminfeedback, LeaveTrans.ApprovedDate ");
				stringBuilder.Append(" FROM LeaveTrans INNER JOIN empinfo ");
				stringBuilder.Append(" ON LeaveTrans.emp_code = empinfo.emp_code ");
				// This is the only WHERE in the query, so later conditions are appended with a
				// leading And. The one ? marker here is filled by the @Emp_Code parameter added
				// next.
				if (reqMode == "emp")
				{
					stringBuilder.Append(" WHERE QSheet_Id IS NOT NULL AND empinfo.emp_code = ? ");
					mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Convert.ToString(mEmp_Code));
				}
				// The caller's filter is raw SQL. It gets an " And " prefix unless its first three
				// characters already read "and" in any case. For example, "dept='X'" becomes " And
				// dept='X'", while " AND dept='X'" is appended as given.
				if (mfilter.Trim() != string.Empty)
				{
					if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
					{
						stringBuilder.Append(" And ");
					}
					stringBuilder.Append(mfilter);
				}
				// Extra restrictions are applied only for a non-employee session that holds both
				// RestrictALL and AllowALL. Each value is appended as a complete condition behind
				// its own And.
				if (SearchData.isEmployee == 0 && page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
				{
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["RestrictALL"] + ""));
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["AllowALL"] + ""));
				}
				// The fragment built for the empinfo table is appended after every WHERE condition
				// and before ORDER BY, so whatever it returns becomes part of the WHERE clause.
				stringBuilder.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
				stringBuilder.Append(" ORDER BY LeaveTrans.Appdate DESC ");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				// The command text, provider and connection string must all be set before this
				// call, because the data source is passed on in its finished state.
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				// The caller gets no exception. The error is kept only in
				// GlobalFunctions.gException, and the data source keeps whatever was set before
				// the failure.
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Lists the distinct question sheets an employee has answered, newest answer date first.
		/// The work module id decides both the query shape and how the employee filter is applied.
		/// </summary>
		public static void QASSurveySheet(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, int mEmp_Code, int mApr_Emp_Code, string reqMode, string mWorkModule_Id, string mProvider)
		{
			StringBuilder stringBuilder = null;
			Page page = new Page();
			IDatabase database = GalroNor.CreateFactory(mProvider);
			Colpos = 1;
			try
			{
				mSqlDataSource.SelectParameters.Clear();
				stringBuilder = new StringBuilder();
				// Module "3000" joins QuestionSheet to add QTitle and writes the module id
				// straight into the text. Any other module filters by module through a subquery
				// instead.
				if (mWorkModule_Id == "3000")
				{
					stringBuilder.Append(" SELECT DISTINCT empinfo.emp_code, EmpAnswer.QSheet_Id, empinfo.emp_t_code EmpCode, ");
					stringBuilder.Append(" empinfo.emp_name EmpName,QTitle, AnsDate FROM EmpAnswer INNER JOIN empinfo ");
					stringBuilder.Append(" ON EmpAnswer.emp_code = empinfo.emp_code inner join QuestionSheet ");
					stringBuilder.Append(" ON EmpAnswer.Qsheet_id = QuestionSheet.Qsheet_id ");
					stringBuilder.Append(" WHERE 1=1 And WorkModule_ID = ");
					stringBuilder.Append(mWorkModule_Id);
					// The employee condition and its parameter are added only for a positive code.
					// A code of 0 lists the answers of every employee in module 3000.
					if (mEmp_Code > 0)
					{
						stringBuilder.Append(" And empinfo.emp_code = ? ");
						mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Convert.ToString(mEmp_Code));
					}
				}
				else
				{
					// DISTINCT collapses the repeated EmpAnswer rows that share the same employee,
					// sheet and answer date into one row.
					stringBuilder.Append(" SELECT DISTINCT empinfo.emp_code, QSheet_Id, empinfo.emp_t_code EmpCode, ");
					stringBuilder.Append(" empinfo.emp_name EmpName, AnsDate ");
					stringBuilder.Append(" FROM EmpAnswer INNER JOIN empinfo ");
					stringBuilder.Append(" ON EmpAnswer.emp_code = empinfo.emp_code ");
					stringBuilder.Append(" WHERE empinfo.emp_code = ? ");
					mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Convert.ToString(mEmp_Code));
					// Two ? markers appear in this query, the employee first and the module
					// second. The parameters are added in that same order because the values are
					// matched to the markers by position.
					stringBuilder.Append(" AND EmpAnswer.Qsheet_id IN ");
					stringBuilder.Append(" (SELECT Qsheet_id FROM QuestionSheet WHERE WorkModule_ID = ");
					stringBuilder.Append(" ? ");
					mSqlDataSource.SelectParameters.Add("@WorkModule_Id", DbType.Int32, mWorkModule_Id);
					stringBuilder.Append(") ");
				}
				if (mfilter.Trim() != string.Empty)
				{
					if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
					{
						stringBuilder.Append(" And ");
					}
					stringBuilder.Append(mfilter);
				}
				if (SearchData.isEmployee == 0 && page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
				{
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["RestrictALL"] + ""));
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["AllowALL"] + ""));
				}
				stringBuilder.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
				stringBuilder.Append(" ORDER BY EmpAnswer.Ansdate DESC ");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Lists exit requests with the employee, the head employee (taken from empinfo under the
		/// alias HODempinfo) and the leave reason. In "emp" mode the sheet and acceptance columns
		/// come from EmpExitReq; in "apr" mode they come from Workflow_Log for one approver. When
		/// checkForPostQas is true, the post question sheet column is used in both the select list
		/// and the filter.
		/// </summary>
		public static void QASExitReqSheet(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, int mEmp_Code, int mApr_Emp_Code, string reqMode, string mWorkModule_Id, string mProvider, bool checkForPostQas = false)
		{
			StringBuilder stringBuilder = null;
			Page page = new Page();
			IDatabase database = GalroNor.CreateFactory(mProvider);
			Colpos = 1;
			// The column name is chosen once and reused in the "emp" select list and its IS NOT
			// NULL test, so the two always refer to the same column.
			string value = "Qsheet_id";
			if (checkForPostQas)
			{
				value = "PostQsheet_id";
			}
			try
			{
				mSqlDataSource.SelectParameters.Clear();
				stringBuilder = new StringBuilder();
				stringBuilder.Append(" SELECT EmpExitReq.SrNo, ");
				// In "apr" mode the column is named QSheet_Id and comes from Workflow_Log instead
				// of EmpExitReq.
				if (reqMode == "emp")
				{
					stringBuilder.Append(" EmpExitReq.");
					stringBuilder.Append(value);
					stringBuilder.Append(",");
				}
				else if (reqMode == "apr")
				{
					stringBuilder.Append(" Workflow_Log.QSheet_Id, ");
				}
				stringBuilder.Append(" empinfo.Emp_Code AS e_code, ");
				stringBuilder.Append(" empinfo.Emp_t_code as EmpCode, empinfo.emp_name as EmpName, ");
				stringBuilder.Append(" EmpExitReq.ResigPropDt ResignProposedDate, HODempinfo.emp_t_code as Aemp_Code, ");
				stringBuilder.Append(" HODempinfo.emp_name as Aemp_Name, EmpExitReq.HeadEmp_code, EmpExitReq.Hrcomments, ");
				stringBuilder.Append(" LeaveReasons.Remark AS Classification, ");
				// Both branches name the column ResignAccepted, so the grid sees one column name
				// in either mode. In "apr" mode it holds Workflow_Log.Action_ID.
				if (reqMode == "emp")
				{
					stringBuilder.Append(" EmpExitReq.ApproveFlag ResignAccepted, ");
				}
				else if (reqMode == "apr")
				{
					stringBuilder.Append(" Workflow_Log.Action_ID ResignAccepted, ");
				}
				stringBuilder.Append(" EmpExitReq.ApprovedDt ResignAcceptedDate, ");
				stringBuilder.Append(" EmpExitReq.IsRevoke, EmpExitReq.RevokeDt, EmpExitReq.Revoke_empcode, EmpExitReq.Revoke_remark ");
				// LEFT OUTER joins keep exit requests that have no head employee, no matching
				// empinfo row or no reason. The missing columns then come back as NULL.
				stringBuilder.Append(" FROM EmpExitReq LEFT OUTER JOIN empinfo HODempinfo ");
				stringBuilder.Append(" ON EmpExitReq.HeadEmp_code = HODempinfo.emp_code LEFT OUTER JOIN empinfo ");
				stringBuilder.Append(" ON EmpExitReq.Emp_code = empinfo.emp_code LEFT OUTER JOIN  LeaveReasons ");
				stringBuilder.Append(" ON EmpExitReq.ReasonId = LeaveReasons.ReasonId ");
				if (reqMode == "emp")
				{
					stringBuilder.Append(" WHERE EmpExitReq.");
					stringBuilder.Append(value);
					stringBuilder.Append(" IS NOT NULL And EmpExitReq.emp_code=? ");
					mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Convert.ToString(mEmp_Code));
				}
				else if (reqMode == "apr")
				{
					// The INNER JOIN to Workflow_Log is placed after the outer joins and before
					// the WHERE clause. Only requests that have a workflow log entry carrying a
					// question sheet remain.
					stringBuilder.Append(" INNER JOIN Workflow_Log ON ");
					stringBuilder.Append(" EmpExitReq.SrNo = Workflow_Log.App_Id ");
					stringBuilder.Append(" WHERE Workflow_Log.QSheet_Id IS NOT NULL AND Workflow_Log.emp_code = ? ");
					stringBuilder.Append(" AND Workflow_Log.Apr_Emp_Code_Actual = ? AND Workflow_Log.WorkModule_Id = ? ");
					// The subquery keeps only the employee's highest SrNo. With exit requests
					// numbered 7 and 12, only the log rows for App_Id 12 remain.
					stringBuilder.Append(" AND Workflow_Log.App_Id in ( SELECT MAX(SrNo) FROM EmpExitReq WHERE EmpExitReq.emp_code = ?) ");
					// Four ? markers appear in this order: employee, approver, module, then the
					// employee again for the subquery. The employee code is therefore added twice,
					// under two parameter names, to match by position.
					mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Convert.ToString(mEmp_Code));
					mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.Int32, Convert.ToString(mApr_Emp_Code));
					mSqlDataSource.SelectParameters.Add("@WorkModule_Id", DbType.Int32, mWorkModule_Id);
					mSqlDataSource.SelectParameters.Add("@emp_code1", DbType.Int32, Convert.ToString(mEmp_Code));
				}
				if (mfilter.Trim() != string.Empty)
				{
					if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
					{
						stringBuilder.Append(" And ");
					}
					stringBuilder.Append(mfilter);
				}
				if (SearchData.isEmployee == 0 && page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
				{
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["RestrictALL"] + ""));
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["AllowALL"] + ""));
				}
				stringBuilder.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
				// The rows are ordered by employee code, not by date.
				stringBuilder.Append(" ORDER BY EmpExitReq.emp_code ");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Lists the distinct leave periods (year1, year2) that are current or still to come. A
		/// period qualifies when ESSDataFilter.LeaveMnthYear falls between year1 and year2, or when
		/// year1 is at or after it. For example, with a value of 5, the periods (3, 8) and (6, 9)
		/// are kept and (1, 4) is dropped.
		/// </summary>
		public static void LeaveStatusPeriod(ref int Colpos, ref SqlDataSource mSqlDataSource, int mEmpCode, string mProvider)
		{
			StringBuilder stringBuilder = new StringBuilder();
			IDatabase database = GalroNor.CreateFactory(mProvider);
			stringBuilder.Append(" SELECT DISTINCT year1, year2 FROM leave_mast ");
			stringBuilder.Append(" WHERE 1=1 ");
			// Employee code 0 means periods of all employees. The ? marker and its parameter are
			// added under the same condition, so their counts always match.
			if (mEmpCode != 0)
			{
				stringBuilder.Append(" AND emp_code = ? ");
			}
			// The LeaveMnthYear value is written into the text three times instead of being bound
			// as a parameter.
			stringBuilder.Append(" and ((year1 <= " + ESSDataFilter.LeaveMnthYear + " and year2 >= " + ESSDataFilter.LeaveMnthYear + ") or " + " year1 >= " + ESSDataFilter.LeaveMnthYear + " ) ");
			stringBuilder.Append(" ORDER BY year1 ");
			// This method has no try/catch, so an exception reaches the caller, and Colpos keeps
			// the value the caller passed in.
			mSqlDataSource.SelectParameters.Clear();
			if (mEmpCode != 0)
			{
				mSqlDataSource.SelectParameters.Add("@emp_code", DbType.Int32, Convert.ToString(mEmpCode));
			}
			mSqlDataSource.SelectCommand = stringBuilder.ToString();
			mSqlDataSource.ProviderName = database.ProviderName;
			mSqlDataSource.ConnectionString = mProvider;
			database.GetSqlDataSource(ref mSqlDataSource);
		}

		/// <summary>
		/// Lists the employees that have a web personalization row with a MenuIds value other than
		/// '0', limited to rows with checker 'Y' and EmpStatus 'A'. Results are ordered by internal
		/// employee code.
		/// </summary>
		public static void PageRestrictEmployeeMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
		{
			StringBuilder stringBuilder = new StringBuilder();
			Colpos = 1;
			Page page = new Page();
			IDatabase database = GalroNor.CreateFactory(mProvider);
			try
			{
				stringBuilder.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
				stringBuilder.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
				stringBuilder.Append(" empinfo.gr_code as Grade FROM empinfo INNER JOIN EmpWebPersonalize ");
				stringBuilder.Append(" ON empinfo.emp_code = EmpWebPersonalize.emp_code ");
				stringBuilder.Append(" WHERE empinfo.checker='Y' and empinfo.EmpStatus='A' AND EmpWebPersonalize.MenuIds <> '0' ");
				// The filter is tested against "" without trimming, unlike the QAS methods. Its
				// leading-And handling is the same.
				if (mfilter != "")
				{
					if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
					{
						stringBuilder.Append(" And ");
					}
					stringBuilder.Append(mfilter);
				}
				if (SearchData.isEmployee == 0 && page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
				{
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["RestrictALL"] + ""));
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["AllowALL"] + ""));
				}
				// No SetEmpCheckerFilter fragment is added here. Checker rows are already selected
				// by the fixed condition above.
				stringBuilder.Append(" order by empinfo.emp_code asc");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Lists the query request groups that at least one user login points to. DISTINCT removes
		/// the repeat rows that come from many logins sharing one group.
		/// </summary>
		public static void QueryRequestGroupMast(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
		{
			try
			{
				StringBuilder stringBuilder = new StringBuilder();
				Colpos = 1;
				IDatabase database = GalroNor.CreateFactory(mProvider);
				stringBuilder.Append(" SELECT DISTINCT QueryRequestGroupMast.QueryRequestGroupName AS GroupName, EmpUserLogin.QueryRequestGroupId AS QueryRequestGroup_Id ");
				stringBuilder.Append(" FROM EmpUserLogin INNER JOIN QueryRequestGroupMast ");
				stringBuilder.Append(" ON EmpUserLogin.QueryRequestGroupId = QueryRequestGroupMast.QueryRequestGroupId ");
				// "WHERE 1=1" gives the optional filter a clause to join with a leading And, even
				// when no other condition exists.
				stringBuilder.Append(" WHERE 1=1 ");
				if (mfilter != "")
				{
					if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
					{
						stringBuilder.Append(" And ");
					}
					stringBuilder.Append(mfilter);
				}
				stringBuilder.Append(" ORDER BY QueryRequestGroupMast.QueryRequestGroupName ");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Lists travel request groups by name. For TraGrpFor "acco" only groups with isAccReq '1'
		/// are returned; any other value returns all groups.
		/// </summary>
		public static void TravelRequestGroupMast(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string TraGrpFor)
		{
			try
			{
				StringBuilder stringBuilder = new StringBuilder();
				Colpos = 1;
				IDatabase database = GalroNor.CreateFactory(mProvider);
				stringBuilder.Append(" SELECT TravelRequestGroupName AS Travel_Request_Group , TravelRequestGroupId AS Group_id  ");
				stringBuilder.Append(" FROM TravelRequestGroupMast ");
				if (TraGrpFor == "acco")
				{
					stringBuilder.Append(" Where isAccReq='1' ");
				}
				stringBuilder.Append(" ORDER BY TravelRequestGroupName ");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Lists the travel categories linked to the given request groups. DISTINCT keeps a
		/// category that belongs to several of those groups to one row.
		/// </summary>
		public static void TravelCategory(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string grpids)
		{
			try
			{
				StringBuilder stringBuilder = new StringBuilder();
				Colpos = 1;
				IDatabase database = GalroNor.CreateFactory(mProvider);
				stringBuilder.Append(" SELECT DISTINCT TravelCategory.TravelCategoryName AS Travel_Category , TravelCategory.TravelCategoryId AS Category_id ");
				stringBuilder.Append(" FROM TravelCategory inner join TravelCategoryGroupMastList ");
				stringBuilder.Append(" ON TravelCategory.TravelCategoryId=TravelCategoryGroupMastList.TravelCategoryId ");
				// grpids is placed into IN ( ) as given, so it must be a comma-separated id list
				// such as "2,5". An empty string drops the WHERE clause, and then every linked
				// category is returned.
				if (grpids != "")
				{
					stringBuilder.Append(" WHERE TravelCategoryGroupMastList.TravelRequestGroupId in ( ");
					stringBuilder.Append(grpids);
					stringBuilder.Append(" ) ");
				}
				stringBuilder.Append(" ORDER BY TravelCategory.TravelCategoryName ");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Returns an AND condition on EmpInfo for an employee status code. "A" tests EmpStatus;
		/// "C" keeps employees whose join date is on or before today and whose resign date is today
		/// or later; "L" keeps those whose resign date is before today. Any other code, including
		/// "", returns an empty string and adds no condition.
		/// </summary>
		public static string GetEmpStatsuFilter(string status)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// The date literal is written as yyyy-MM-dd for MySQL and as dd-MMM-yyyy for every
			// other database type, so that each database can parse it as a quoted string.
			string dateFormat = WebConnection.BraneBex.GDatabaseType == (int)WebConnection.BraneBex.GetDatabaseType.MySQL ? "yyyy-MM-dd" : "dd-MMM-yyyy";
			if (status == "A")
			{
				stringBuilder.Append(" AND EmpInfo.EmpStatus='A' ");
			}
			else if (status == "C")
			{
				stringBuilder.Append("  AND EmpInfo.do_resign>='");
				// DateTime.Now.Date drops the time of day, so today's date compares against the
				// whole day.
				stringBuilder.Append(DateTime.Now.Date.ToString(dateFormat));
				stringBuilder.Append("' AND EmpInfo.do_join <= '");
				stringBuilder.Append(DateTime.Now.Date.ToString(dateFormat));
				stringBuilder.Append("'");
			}
			else if (status == "L")
			{
				stringBuilder.Append("  AND EmpInfo.do_resign < '");
				stringBuilder.Append(DateTime.Now.Date.ToString(dateFormat));
				stringBuilder.Append("'");
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Binds the full skill list, ordered by name, with SkillId exposed as the Skill_Id column.
		/// mFilterCond is not applied to the query.
		/// </summary>
		public static void ShowSkillMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
		{
			StringBuilder stringBuilder = new StringBuilder();
			Colpos = 1;
			IDatabase database = GalroNor.CreateFactory(mProvider);
			try
			{
				stringBuilder.Append(" SELECT SkillName, SkillId Skill_Id   FROM SkillMast ORDER BY SkillName ");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Binds every distinct CommentName from EmpComments in alphabetical order. The query is
		/// fixed, with no try/catch and no change to Colpos.
		/// </summary>
		public static void DistinctComments(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
		{
			IDatabase database = GalroNor.CreateFactory(mProvider);
			string mSql = "Select distinct CommentName from EmpComments order by CommentName";
			mSqlDataSource.SelectCommand = mSql;
			mSqlDataSource.ProviderName = database.ProviderName;
			mSqlDataSource.ConnectionString = mProvider;
			database.GetSqlDataSource(ref mSqlDataSource);
		}

		/// <summary>
		/// Same as DistinctComments but for the distinct Action1 values. Exceptions reach the
		/// caller.
		/// </summary>
		public static void DistinctCommentsActionTaken(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
		{
			IDatabase database = GalroNor.CreateFactory(mProvider);
			string mSql = "Select distinct Action1 from EmpComments order by Action1";
			mSqlDataSource.SelectCommand = mSql;
			mSqlDataSource.ProviderName = database.ProviderName;
			mSqlDataSource.ConnectionString = mProvider;
			database.GetSqlDataSource(ref mSqlDataSource);
		}

		/// <summary>
		/// Lists the employees for whom the given approver appears in the workflow of the listed
		/// modules, excluding approval level 1. The list can also be narrowed by employment status,
		/// the caller filter and the session restrictions.
		/// </summary>
		public static void HODEmployeeListForRequestDesk(ref int Colpos, ref SqlDataSource mSqlDatasource, string mfilter, string mModuleId, string mApproverEmpCode, string mProvider, string Status = "")
		{
			StringBuilder stringBuilder = new StringBuilder();
			Colpos = 1;
			Page page = new Page();
			IDatabase database = GalroNor.CreateFactory(mProvider);
			try
			{
				stringBuilder.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
				stringBuilder.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
				stringBuilder.Append(" empinfo.gr_code as Grade ");
				// The three tables are joined through conditions in the WHERE clause rather than
				// JOIN syntax. DISTINCT keeps an employee to one row when several rules or levels
				// match.
				stringBuilder.Append(" FROM empinfo,WorkFlowEmpInfo ,WorkFlow_Rule ");
				stringBuilder.Append(" Where empinfo.emp_code = WorkFlowEmpInfo.Emp_Code ");
				stringBuilder.Append(" And WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
				// mModuleId goes straight into the IN list, so it is one or more comma-separated
				// ids such as "12,15".
				stringBuilder.Append(" And WorkFlow_Rule.WorkModule_ID IN (");
				stringBuilder.Append(mModuleId);
				stringBuilder.Append(" ) ");
				stringBuilder.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ? ");
				stringBuilder.Append(" And empinfo.checker='Y' And WorkFlowEmpInfo.Apr_level_id <> 1 ");
				// With the default Status "" this adds nothing; see GetEmpStatsuFilter.
				stringBuilder.Append(SearchData.GetEmpStatsuFilter(Status));
				if (mfilter != "")
				{
					if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
					{
						stringBuilder.Append(" And ");
					}
					stringBuilder.Append(mfilter);
				}
				if (SearchData.isEmployee == 0 && page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
				{
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["RestrictALL"] + ""));
					stringBuilder.Append(" And ");
					stringBuilder.Append(Convert.ToString(page.Session["AllowALL"] + ""));
				}
				stringBuilder.Append(" order by empinfo.emp_code asc");
				// Parameters are cleared only after the text is built. The single ? marker, for
				// the approver, is bound from the string code through TypeCode.Int32.
				mSqlDatasource.SelectParameters.Clear();
				mSqlDatasource.SelectParameters.Add("@mApr_Emp_Code", TypeCode.Int32, mApproverEmpCode);
				mSqlDatasource.SelectCommand = stringBuilder.ToString();
				mSqlDatasource.ProviderName = database.ProviderName;
				mSqlDatasource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDatasource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Binds all travel types ordered by name. mFilterCond is not applied to the query.
		/// </summary>
		public static void ShowTravelType(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
		{
			StringBuilder stringBuilder = new StringBuilder();
			Colpos = 1;
			IDatabase database = GalroNor.CreateFactory(mProvider);
			try
			{
				stringBuilder.Append(" SELECT TravelType, TravelTypeID FROM TravelTypeMaster ORDER BY TravelType ");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Binds every city in ExpenseCityMaster ordered by name. ShowCityForEmp narrows the same
		/// list to one employee.
		/// </summary>
		public static void ShowCityName(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
		{
			StringBuilder stringBuilder = new StringBuilder();
			Colpos = 1;
			IDatabase database = GalroNor.CreateFactory(mProvider);
			try
			{
				stringBuilder.Append(" SELECT CityName, CityID FROM ExpenseCityMaster ORDER BY CityName ");
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Lists distinct column codes and names from col_mast, optionally limited to one f_slab
		/// value and to codes starting with A or D. The first-letter test is matched in either
		/// case.
		/// </summary>
		public static void ColumnMasterListAttenBasket(ref int Colpos, ref SqlDataSource mSqlDataSource, string f_slab, string Col_codeType, string mProvider)
		{
			IDatabase database = GalroNor.CreateFactory(mProvider);
			Colpos = 1;
			StringBuilder stringBuilder = new StringBuilder();
			try
			{
				stringBuilder.Append(" SELECT DISTINCT col_name as Column_Name, col_code as Column_Code FROM col_mast ");
				stringBuilder.Append(" WHERE 1=1 ");
				if (f_slab.Trim() != "")
				{
					// f_slab is wrapped in single quotes inside IN, so "X" gives IN ('X'). Several
					// values have to be passed already separated as X','Y.
					stringBuilder.Append(" AND f_slab IN ('");
					stringBuilder.Append(f_slab);
					stringBuilder.Append("')");
				}
				// The SQL function for the first character depends on the database type: Left for
				// types 2 and 4, substr for type 3. For any other type, and for a Col_codeType
				// other than A or D, no prefix condition is added.
				switch (WebConnection.BraneBex.GDatabaseType)
				{
				case 2:
				case 4:
					if (Col_codeType.Trim().ToUpper() == "A")
					{
						stringBuilder.Append(" AND  (Left(Col_code,1)='A' OR  Left(Col_code,1)='a')");
					}
					if (Col_codeType.Trim().ToUpper() == "D")
					{
						stringBuilder.Append(" AND  (Left(Col_code,1)='D' OR  Left(Col_code,1)='d')");
					}
					break;
				case 3:
					if (Col_codeType.Trim().ToUpper() == "A")
					{
						stringBuilder.Append(" AND  (substr(Col_code,1,1)='A' OR  substr(Col_code,1,1)='a')");
					}
					if (Col_codeType.Trim().ToUpper() == "D")
					{
						stringBuilder.Append(" AND  (substr(Col_code,1,1)='D' OR  substr(Col_code,1,1)='d')");
					}
					break;
				}
				stringBuilder.Append(" ORDER BY Column_Code ");
				// The query has no ? markers, so parameters are only cleared and none are added.
				mSqlDataSource.SelectParameters.Clear();
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}

		/// <summary>
		/// Lists the cities whose city type is assigned, through othExpenseAssign, to the expense
		/// group of the given employee's login. The employee code arrives as a string and is bound
		/// as an Int32 parameter.
		/// </summary>
		public static void ShowCityForEmp(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string EmpCode)
		{
			StringBuilder stringBuilder = new StringBuilder();
			Colpos = 1;
			IDatabase database = GalroNor.CreateFactory(mProvider);
			try
			{
				stringBuilder.Append(" SELECT CityName,CityID ");
				stringBuilder.Append(" FROM ExpenseCityMaster ");
				stringBuilder.Append(" WHERE ExpenseCityMaster.CityTypeID IN( ");
				stringBuilder.Append(" SELECT distinct othExpenseAssign.CityTypeID ");
				stringBuilder.Append(" FROM othExpenseAssign ");
				stringBuilder.Append(" INNER JOIN EmpUserLogin ON EmpUserLogin.ExpenseGroupID = othExpenseAssign.ExpenseGroupID ");
				stringBuilder.Append(" WHERE EmpUserLogin.emp_code = ?) ");
				mSqlDataSource.SelectParameters.Clear();
				mSqlDataSource.SelectParameters.Add("@EmpCode", TypeCode.Int32, EmpCode);
				mSqlDataSource.SelectCommand = stringBuilder.ToString();
				mSqlDataSource.ProviderName = database.ProviderName;
				mSqlDataSource.ConnectionString = mProvider;
				database.GetSqlDataSource(ref mSqlDataSource);
			}
			catch (Exception gException)
			{
				GlobalFunctions.gException = gException;
			}
		}
	}
}
