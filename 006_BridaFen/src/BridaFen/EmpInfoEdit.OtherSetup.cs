/*
 * Builds and runs the SQL behind two HR screens and saves one of them. EmpProfileDetails_All
 * merges four kinds of employee-change requests into one list that can be filtered.
 * GetOtherSetupEmpList fills a SqlDataSource with each employee's group, shift, team and category
 * assignments. SaveOtherWebSetup writes those assignments back in a single transaction. Every
 * method uses the shared fields mCmd1, sb/sb1 and objDB, so the calls must not overlap on one
 * instance. Placeholders are positional ?, so parameters are always added in the order their ?
 * appear in the SQL text.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelriZa;
using PelriZa.Interface;
using TorriTix;
using WebConnection;
using System.Data.OleDb;
using System.Text;

namespace BridaFen
{
    public partial class EmpInfoEdit
    {
        #region Request Details
        /// <summary>
        /// Returns every request from the four request sources in one shared column layout, newest
        /// first, or null if building or running the query throws. A blank string filter or an
        /// empCode of 0 turns that filter off. The string arguments are trimmed, so they must not
        /// be null.
        /// </summary>
        public DataTable EmpProfileDetails_All(int moduleID, int empCode, string mAppStatus, string mFromDt, string mToDt, string mApprFromDt, string mApprToDt,
          string mJoinFromDt, string mJoinToDt, string mFilter, string strEmpStatus)
        {
            DataTable dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                // Every ? is bound by position, so parameters left on the shared command by an
                // earlier query would shift all the new ones. They are cleared before any are
                // added.
                mCmd1.Parameters.Clear();

                sb1 = new StringBuilder();
                // The four branches are wrapped in one derived table so the outer WHERE, mFilter
                // and SetEmployeeStatus can filter on the union's column names, whichever branch a
                // row came from.
                sb1.Append(" SELECT * FROM ( ");
                sb1.Append(" SELECT EmpInfo.gr_code, ");
                // UNION ALL matches columns by position, not by name. Each branch must list the
                // same columns in the same order: gr_code, emp_code, codes, ModuleName, request
                // and approval dates and times, approver, org units, join/resign dates, CompId,
                // checker.
                sb1.Append(" EmpInfoReq.emp_code, empinfo.emp_t_code, empinfo.emp_name, 'CONTACT DETAILS' ModuleName, ");
                sb1.Append(" EmpInfoReq.ReqDate, EmpInfoReq.ReqTime, ");
                sb1.Append(" EmpInfoReq.ApproveFlag AS AppStatus,EmpInfoReq.ApproveDate, ");
                sb1.Append(" EmpInfoReq.ApproveTime, ApproverInfo.emp_name as Appr_name, ");
                sb1.Append(" ApproverInfo.emp_t_code AS Appr_t_code, EmpInfoReq.ApproverCode AS Appr_Code, ");
                sb1.Append(" empbranch.branch, divisionmaster.DivisionName, ");
                sb1.Append(" UnitName, CategoryName, empdept.dept, empgroup.GroupName, EmpInfo.do_join, EmpInfo.Do_resign ");
                sb1.Append(" , empinfo.CompId ");
                sb1.Append(" ,empinfo.checker ");
                sb1.Append(" FROM (empinfo INNER JOIN EmpInfoReq ");
                sb1.Append(" ON empinfo.emp_code = EmpInfoReq.emp_code) LEFT JOIN empinfo ApproverInfo ");
                sb1.Append(" ON EmpInfoReq.ApproverCode = ApproverInfo.emp_code LEFT JOIN empcategory ");
                sb1.Append(" ON empinfo.CategoryID=empcategory.CategoryID LEFT JOIN empdept ");
                sb1.Append(" ON empinfo.dept=empdept.dept LEFT JOIN empgroup ");
                sb1.Append(" ON empinfo.GroupID=empgroup.GroupID LEFT JOIN empbranch ");
                sb1.Append(" ON empinfo.br_code=empbranch.Branch LEFT JOIN divisionmaster ");
                sb1.Append(" ON empinfo.DivisionId=divisionmaster.DivisionId LEFT JOIN empunit ");
                sb1.Append(" ON empinfo.UnitID=empunit.UnitID ");
                // The branches have no filters of their own. Every condition is appended after the
                // union, so it applies to all four sources at once.
                sb1.Append(" WHERE 1=1 ");

                sb1.Append(" UNION ALL ");
                sb1.Append(" SELECT EmpInfo.gr_code, ");
                sb1.Append(" PersonalDetailReq.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                // A PersonalDetailReq row is labelled by its ReqType: 'R' is personal data, 'P' is
                // passport, and any other value falls to the driving-licence label.
                sb1.Append(" case when ReqType='R' then 'PersonalDetails' when ReqType='P' then 'PASSPORT DETAILS' ");
                sb1.Append(" else 'DrivingLicenseDetails' end ModuleName,PersonalDetailReq.ReqDate, ");
                sb1.Append(" PersonalDetailReq.ReqTime, PersonalDetailReq.ApproveFlag AS AppStatus, ");
                sb1.Append(" PersonalDetailReq.ApproveDate, PersonalDetailReq.ApproveTime, ");
                sb1.Append(" ApproverInfo.emp_name as Appr_name, ");
                sb1.Append(" ApproverInfo.emp_t_code AS Appr_t_code, PersonalDetailReq.ApproverCode AS Appr_Code, ");
                sb1.Append(" empbranch.branch, divisionmaster.DivisionName, UnitName, CategoryName, ");
                sb1.Append(" empdept.dept, empgroup.GroupName, EmpInfo.do_join, EmpInfo.Do_resign  ");
                sb1.Append(" , empinfo.CompId ");
                sb1.Append(" ,empinfo.checker ");
                sb1.Append(" FROM (empinfo INNER JOIN PersonalDetailReq ");
                sb1.Append(" ON empinfo.emp_code = PersonalDetailReq.emp_code) LEFT JOIN empinfo ApproverInfo ");
                sb1.Append(" ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code LEFT JOIN empcategory ");
                sb1.Append(" ON empinfo.CategoryID=empcategory.CategoryID left join empdept ");
                sb1.Append(" ON empinfo.dept=empdept.dept LEFT JOIN empgroup ");
                sb1.Append(" ON empinfo.GroupID=empgroup.GroupID LEFT JOIN empbranch ");
                sb1.Append(" ON empinfo.br_code=empbranch.Branch LEFT JOIN divisionmaster ");
                sb1.Append(" ON empinfo.DivisionId=divisionmaster.DivisionId LEFT JOIN empunit ");
                sb1.Append(" ON empinfo.UnitID=empunit.UnitID ");
                sb1.Append(" WHERE 1=1 ");

                sb1.Append(" UNION ALL ");
                sb1.Append(" SELECT EmpInfo.gr_code, ");
                sb1.Append(" TempUpdateReq.emp_code, EmpInfo.Emp_t_Code, EmpInfo.Emp_Name, ");
                // The CASE and the IN list at the end of this branch hold the same menu ids. Every
                // row kept by the IN list therefore gets a label; an id added to only one of them
                // would give NULL labels or drop rows.
                sb1.Append(" case when menuId=123 then 'Family Details' when menuId=246 then 'NOMINEE DETAILS' when menuId=247 then 'Skills' ");
                sb1.Append(" when menuId=185 then 'Languages' when menuId=549 then 'Qualification Details' when menuId=550 then 'Previous Experience Details' ");
                sb1.Append(" when menuId=779 then 'Visa Details' end ModuleName, ");
                // This branch and the next have no separate time columns here. Their date column
                // fills both the date and time slots so the union keeps its shape.
                sb1.Append(" ReqDate, ReqDate AS ReqTime, AppStatus, ApproveDt AS ApproveDate, ApproveDt AS ApproveTime, ");
                sb1.Append(" appr_empinfo.emp_name Appr_name, appr_empinfo.emp_t_code Appr_t_code , TempUpdateReq.Apr_Emp_code AS Appr_Code, ");
                sb1.Append(" empbranch.branch, divisionmaster.DivisionName, UnitName, CategoryName, ");
                sb1.Append(" empdept.dept, empgroup.GroupName, EmpInfo.do_join , EmpInfo.Do_resign ");
                sb1.Append(" , empinfo.CompId ");
                sb1.Append(" ,empinfo.checker ");
                // This branch joins menu_info with an INNER JOIN. A TempUpdateReq row whose menuId
                // has no menu_info row is left out, even if its id is in the IN list.
                sb1.Append(" FROM TempUpdateReq INNER JOIN EmpInfo ");
                sb1.Append(" ON TempUpdateReq.Emp_Code = EmpInfo.Emp_Code INNER JOIN menu_info ");
                sb1.Append(" ON TempUpdateReq.menuId = menu_info.SrId LEFT JOIN empinfo appr_empinfo ");
                sb1.Append(" ON TempUpdateReq.Apr_Emp_code = appr_empinfo.emp_code LEFT JOIN empcategory ");
                sb1.Append(" ON empinfo.CategoryID=empcategory.CategoryID LEFT JOIN empdept ");
                sb1.Append(" ON empinfo.dept=empdept.dept LEFT JOIN empgroup ");
                sb1.Append(" ON empinfo.GroupID=empgroup.GroupID LEFT JOIN empbranch ");
                sb1.Append(" ON empinfo.br_code=empbranch.Branch LEFT JOIN divisionmaster ");
                sb1.Append(" ON empinfo.DivisionId=divisionmaster.DivisionId LEFT JOIN empunit ");
                sb1.Append(" ON empinfo.UnitID=empunit.UnitID ");
                sb1.Append(" WHERE 1=1 " + " and TempUpdateReq.menuId in (123,246,247,185,549,550,779) ");

                sb1.Append(" UNION ALL ");
                sb1.Append(" SELECT EmpInfo.gr_code, ");
                // Flag-setting requests take a fixed label and reuse ReqDate and ApproveDate for
                // the time columns, like the branch above.
                sb1.Append(" EmpflagSett_req.emp_code, EmpInfo.Emp_t_Code, EmpInfo.Emp_Name,'EMPLOYEE FLAG SETTINGS' ModuleName, ");
                sb1.Append(" ReqDate, ReqDate AS ReqTime, ");
                sb1.Append(" ApproveFlag AS AppStatus, ApproveDate, ApproveDate AS ApproveTime, ");
                sb1.Append(" appr_empinfo.emp_name Appr_name, appr_empinfo.emp_t_code Appr_t_code, EmpflagSett_req.ApproverCode AS Appr_Code, ");
                sb1.Append(" empbranch.branch, divisionmaster.DivisionName, ");
                sb1.Append(" UnitName, CategoryName, empdept.dept, empgroup.GroupName,EmpInfo.do_join ,EmpInfo.Do_resign  ");
                sb1.Append(" , empinfo.CompId ");
                sb1.Append(" ,empinfo.checker ");
                sb1.Append(" FROM EmpflagSett_req INNER JOIN EmpInfo ");
                sb1.Append(" ON EmpflagSett_req.Emp_Code = EmpInfo.Emp_Code LEFT JOIN empinfo appr_empinfo ");
                sb1.Append(" ON EmpflagSett_req.ApproverCode = appr_empinfo.emp_code LEFT JOIN empcategory ");
                sb1.Append(" ON empinfo.CategoryID=empcategory.CategoryID LEFT JOIN empdept ");
                sb1.Append(" ON empinfo.dept=empdept.dept LEFT JOIN empgroup ");
                sb1.Append(" ON empinfo.GroupID=empgroup.GroupID LEFT JOIN empbranch ");
                sb1.Append(" ON empinfo.br_code=empbranch.Branch LEFT JOIN divisionmaster ");
                sb1.Append(" ON empinfo.DivisionId=divisionmaster.DivisionId LEFT JOIN empunit ");
                sb1.Append(" ON empinfo.UnitID=empunit.UnitID ");
                sb1.Append(" WHERE 1=1 ");

                // The derived table is aliased empinfo because SetEmployeeStatus is told to
                // qualify its columns with that name.
                sb1.Append(" )empinfo ");
                
                sb1.Append(" WHERE 1=1 ");

                // An empCode of 0 keeps all employees. Any other value limits the rows to that one
                // employee.
                if (empCode != 0)
                {
                    sb1.Append(" And emp_code = ? ");
                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = empCode;
                }

                if (mAppStatus.Trim() != string.Empty)
                {
                    sb1.Append(" AND AppStatus=? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = mAppStatus;
                }

                // Both ends must be non-blank or the range is skipped. The start gets 00:00:00 and
                // the end 23:59:59, so requests made at any time on the end day are included.
                if (mFromDt.Trim() != string.Empty && mToDt.Trim() != string.Empty)
                {
                    sb1.Append(" AND (ReqDate>=? AND ReqDate<=?) ");
                    mCmd1.Parameters.Add("@ReqDate1", OleDbType.Date).Value = Convert.ToDateTime(mFromDt + " 00:00:00");
                    mCmd1.Parameters.Add("@ReqDate2", OleDbType.Date).Value = Convert.ToDateTime(mToDt + " 23:59:59");
                }

                if (mApprFromDt.Trim() != string.Empty && mApprToDt.Trim() != string.Empty)
                {
                    sb1.Append(" AND (ApproveDate>=? AND ApproveDate<=?) ");
                    mCmd1.Parameters.Add("@ApproveDate1", OleDbType.Date).Value = Convert.ToDateTime(mApprFromDt + " 00:00:00");
                    mCmd1.Parameters.Add("@ApproveDate2", OleDbType.Date).Value = Convert.ToDateTime(mApprToDt + " 23:59:59");
                }

                // The join-date range is neither trimmed nor given times. Both values are
                // converted as given, so a time-less end date cuts off at midnight at the start of
                // that day.
                if (mJoinFromDt != "" && mJoinToDt != "")
                {
                    sb1.Append(" AND ( do_join>=? AND do_join<=? ) ");
                    mCmd1.Parameters.Add("@do_join1", OleDbType.Date).Value = Convert.ToDateTime(mJoinFromDt);
                    mCmd1.Parameters.Add("@do_join2", OleDbType.Date).Value = Convert.ToDateTime(mJoinToDt);
                }

                // mFilter is appended as raw text inside the outer WHERE. It must start with a
                // connective such as AND, must use only the union's column names, and must carry
                // no ? placeholders.
                sb1.Append(mFilter);

                // This runs after every other filter and before ORDER BY. It gets both the command
                // and the builder by ref, so any text and parameters it adds stay in step with the
                // earlier ones.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb1, strEmpStatus, "empinfo");

                sb1.Append(" ORDER BY ReqDate desc, ReqTime desc");

                mCmd1.CommandText = sb1.ToString();

                // The query runs from the command's text and parameter collection. The command
                // object itself only serves as a holder for them.
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }

            catch (Exception)
            {
                // Any failure, including an unparsable date string, ends here. Callers must check
                // for null rather than an empty table.
                dt = null;
                return null;
            }
            finally
            {
            }

        }
        #endregion

        /// <summary>
        /// Configures the passed SqlDataSource with a query listing each employee and their
        /// assignments, then binds it through objDB.GetSqlDataSource. Nothing is returned; a
        /// failure is recorded in GlobalFunctions.gException instead of being thrown.
        /// </summary>
        public void GetOtherSetupEmpList(ref SqlDataSource mSqlDataSource, string Filtercondition,bool ShowTeam, bool ShowShift,bool ShowDiscussion,string strEmpStatus)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                // DISTINCT only merges rows that are identical in every column. An employee with
                // two different team, shift or discussion-group rows still appears once per
                // combination.
                sb.Append(" Select Distinct empinfo.emp_name,empinfo.emp_code,empinfo.emp_t_code ");
                if (ShowTeam)
                {
                    sb.Append(" ,TeamTrans.TeamId,TeamMast.TeamName ");
                }
                else
                {
                    sb.Append(" ,0 TeamID ");
                }
                sb.Append(" ,AttenGroupMaster.AttenGroupId,AttenGroupMaster.AttenGroupName ");
                if (ShowShift)
                {
                    sb.Append(" ,ShiftTrans.ShiftId,shifts.ShiftCode,AltShift.ShiftID AltShiftID ,AltShift.ShiftCode AltShiftCode  ");
                }
                else
                {
                    sb.Append(" ,0 ShiftId, 0 AltShiftID ");
                }
                sb.Append(" ,empinfo.CardPunch ");
                sb.Append(" ,EmpUserLogin.ExpenseGroupID,ExpenseGroupMast.ExpenseGroupName ");
                sb.Append(" ,empinfo.PMSCategoryId,PMSCategory.PMSCategoryName ");
                sb.Append(" ,EmpUserLogin.TravelRequestGroupId,TravelRequestGroupMast.TravelRequestGroupName ");
                sb.Append(" ,EmpUserLogin.QueryRequestGroupId,QueryRequestGroupMast.QueryRequestGroupName ");
                sb.Append(" ,EmpUserLogin.TrGroupId,TrainingGroupMast.TrGroupName ");
                if (ShowDiscussion)
                {
                    sb.Append(" ,DiscussGroupTrans.DGId,DiscussGroupMast.DGName ");
                }
                else
                {
                    sb.Append(" ,0 DGId,'' DGName ");
                }
                sb.Append(" ,FundGroup.FundGroupId, FundGroup.FundGroupName ");
                sb.Append(",empinfo.do_join");
                sb.Append(" FROM empinfo ");
                // Several group columns live on EmpUserLogin. An employee with no login row still
                // appears, but with those group fields null.
                sb.Append(" LEFT JOIN EmpUserLogin ON EmpUserLogin.emp_code = empinfo.emp_code ");
                if (ShowTeam)
                {
                    sb.Append(" LEFT JOIN TeamTrans ON TeamTrans.Emp_code = empinfo.emp_code ");
                    sb.Append(" LEFT JOIN TeamMast ON TeamMast.TeamId = TeamTrans.TeamId ");
                }
                sb.Append(" LEFT JOIN EmpAttenGroup ON EmpInfo.Emp_Code=EmpAttenGroup.Emp_code ");
                sb.Append(" LEFT JOIN AttenGroupMaster ON EmpAttenGroup.AttenGroupID = AttenGroupMaster.AttenGroupId ");
                if (ShowShift)
                {
                    sb.Append(" LEFT JOIN ShiftTrans ON ShiftTrans.emp_code = EmpInfo.emp_code ");
                    sb.Append(" LEFT JOIN Shifts ON ShiftTrans.ShiftId = shifts.ShiftId ");
                    // Shifts is joined twice. The second copy, AltShift, resolves SaturdayShiftId,
                    // so one row shows both the regular and the alternate shift code.
                    sb.Append(" LEFT JOIN Shifts AltShift ON ShiftTrans.SaturdayShiftId = AltShift.ShiftId ");
                }
                sb.Append(" LEFT JOIN ExpenseGroupMast ON EmpUserLogin.ExpenseGroupId = ExpenseGroupMast.ExpenseGroupId ");
                sb.Append(" LEFT JOIN PMSCategory ON empinfo.PMSCategoryId  = PMSCategory.PMSCategoryId ");
                sb.Append(" LEFT JOIN TravelRequestGroupMast ON EmpUserLogin.TravelRequestGroupId = TravelRequestGroupMast.TravelRequestGroupId ");
                sb.Append(" LEFT JOIN QueryRequestGroupMast on EmpUserLogin.QueryRequestGroupId = QueryRequestGroupMast.QueryRequestGroupId ");
                sb.Append(" LEFT JOIN TrainingGroupMast on EmpUserLogin.TrGroupId = TrainingGroupMast.TrGroupId ");
                if (ShowDiscussion)
                {
                    sb.Append(" LEFT JOIN DiscussGroupTrans on Empinfo.Emp_code = DiscussGroupTrans.Emp_code ");
                    sb.Append(" LEFT JOIN DiscussGroupMast on DiscussGroupMast.DGid = DiscussGroupTrans.DGId ");
                }
                sb.Append(" LEFT JOIN FundGroup on EmpUserLogin.FundGroupId = FundGroup.FundGroupId ");
                sb.Append(" WHERE 1=1 ");
                // Filtercondition is appended as raw text after WHERE 1=1. It must begin with a
                // connective such as AND and must not contain ? placeholders.
                if (Filtercondition != "")
                {
                    sb.Append(Filtercondition);
                }

                // Select parameters left from an earlier binding are cleared first, so
                // SetEmployeeStatus is the only source of parameters for this query.
                mSqlDataSource.SelectParameters.Clear();
                
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo");
                      
                sb.Append(" ORDER BY emp_t_code ");

                mSqlDataSource.SelectCommand = sb.ToString();
                // The data source takes its provider and connection string from this object, so it
                // queries the same database as the rest of the class.
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;

                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// These values feed SaveOtherWebSetup. Each one is written only when its matching Check
        /// flag is on. TeamTransID and ShiftTransId are filled in by the save itself.
        /// </summary>
        public int AttenGroupId { get; set; }
        public int CardPunch { get; set; }
        public int ExpGroupId { get; set; }
        public int PMSCategoryId { get; set; }
        public int TravelGrpId { get; set; }
        public int RequestDeskGrpId { get; set; }
        public int TrGroupId { get; set; }
        public int FundGroupID { get; set; }
        public int DGID { get; set; }
        public int TeamTransID { get; set; }
        public int TeamID { get; set; }
        public int ShiftTransId { get; set; }
        public int ShiftId { get; set; }
        public int AltShiftId { get; set; }
        public DateTime doj { get; set; }

        /// <summary>
        /// Saves the chosen assignments for emp_code in one transaction, in a fixed order:
        /// attendance group, EmpInfo, EmpUserLogin groups, discussion group, team, shift. Any
        /// exception rolls back every earlier step and returns false; true means all steps
        /// committed.
        /// </summary>
        public bool SaveOtherWebSetup()
        {
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                string tblName = "";
                string tblField = "";
                string tblWhere = "";
                string tblWhere1 = "";

                // Every statement below goes through ExecTrans inside this transaction. A later
                // failure therefore also undoes the earlier statements.
                objDB.BeginTrans();

                if (CheckAttenGroup)
                {
                    tblName = "EmpAttenGroup";
                    tblField = "Emp_Code";
                    tblWhere = Convert.ToString(emp_code);
                    // isRecordExist is set true only when the lookup finds a row and leaves
                    // tblWhere1 empty. Otherwise it keeps the value it already had on this object,
                    // which decides between UPDATE and INSERT.
                    if (DbCommon.CheckDuplicateRecord(tblName, tblField, tblWhere, objDB, ref tblWhere1))
                    {
                        if (tblWhere1 == "")
                            isRecordExist = true;
                    }

                    if (isRecordExist)
                    {
                        // Both statements list the group id before the employee code, so one pair
                        // of parameters serves whichever statement was chosen.
                        sb.Append(" UPDATE EmpAttenGroup SET AttenGroupId = ? WHERE Emp_Code = ? ");
                    }
                    else
                    {
                        sb.Append(" INSERT INTO EmpAttenGroup (AttenGroupId, Emp_Code) Values(?,?) ");
                    }

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    (mCmd1.Parameters.Add("@AttenGroupId", OleDbType.Integer)).Value = AttenGroupId;
                    (mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer)).Value = emp_code;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                sb = new StringBuilder();
                // CardPunch is always written, whatever the flags. PMSCategoryId joins the SET
                // list only when CheckPMSCategory is on, and its parameter is added only under the
                // same condition so the positions stay aligned.
                sb.Append(" UPDATE EmpInfo SET CardPunch = ? ");
                if (CheckPMSCategory)
                {
                    sb.Append(" ,PMSCategoryId = ? ");
                }
                sb.Append(" WHERE Emp_code = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                (mCmd1.Parameters.Add("@CardPunch", OleDbType.Integer)).Value = CardPunch;
                if (CheckPMSCategory)
                {
                    (mCmd1.Parameters.Add("@PMSCategoryId", OleDbType.Integer)).Value = PMSCategoryId;
                }
                (mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer)).Value = emp_code;


                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                if (UpdateEmpUserLogin)
                {
                    bool mAdd = false;
                    sb = new StringBuilder();
                    sb.Append(" UPDATE EmpUserLogin SET  ");
                    if (CheckExpenseGroup)
                    {
                        sb.Append(" ExpenseGroupID = ? ");
                        mAdd = true;
                    }

                    if (CheckTravelRequestGroup)
                    {
                        // mAdd records whether a column is already in the SET list, so commas go
                        // only between columns. For example, with only the expense and fund flags
                        // on, the text becomes SET ExpenseGroupID = ? , FundGroupID = ? WHERE
                        // Emp_code = ?.
                        if (mAdd == true)
                            sb.Append(",");
                        sb.Append(" TravelRequestGroupId = ? ");
                        mAdd = true;
                    }

                    if (CheckRequestDeskGroupId)
                    {
                        if (mAdd == true)
                            sb.Append(",");
                        sb.Append(" QueryRequestGroupId = ? ");
                        mAdd = true;
                    }

                    if(CheckTrnGrpId)
                    {
                        if (mAdd == true)
                            sb.Append(",");
                        sb.Append(" TrGroupId = ? ");
                        mAdd = true;
                    }

                    if (CheckFundGroupID)
                    {
                        if (mAdd == true)
                            sb.Append(",");
                        sb.Append(" FundGroupID = ? ");
                        mAdd = true;
                    }                    
                    sb.Append(" WHERE Emp_code = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    // The parameters are added in the same flag order as the SET columns above,
                    // with the employee code last for the WHERE. Reordering either list would bind
                    // values to the wrong columns.
                    if (CheckExpenseGroup)
                    {
                        (mCmd1.Parameters.Add("@ExpenseGroupID", OleDbType.Integer)).IsNullable = true;
                        // An id of zero or less is stored as NULL, not 0. The same rule applies to
                        // every group id in this statement.
                        if (ExpGroupId > 0)
                            (mCmd1.Parameters["@ExpenseGroupID"]).Value = ExpGroupId;
                        else
                            (mCmd1.Parameters["@ExpenseGroupID"]).Value = DBNull.Value;
                    }

                    if (CheckTravelRequestGroup)
                    {
                        (mCmd1.Parameters.Add("@TravelGrpId", OleDbType.Integer)).IsNullable = true;
                        if (TravelGrpId > 0)
                            (mCmd1.Parameters["@TravelGrpId"]).Value = TravelGrpId;
                        else
                            (mCmd1.Parameters["@TravelGrpId"]).Value = DBNull.Value;
                    }

                    if (CheckRequestDeskGroupId)
                    {
                        (mCmd1.Parameters.Add("@ReqGrpID", OleDbType.Integer)).IsNullable = true;
                        if (RequestDeskGrpId > 0)
                            (mCmd1.Parameters["@ReqGrpID"]).Value = RequestDeskGrpId;
                        else
                            (mCmd1.Parameters["@ReqGrpID"]).Value = DBNull.Value;
                    }

                    if (CheckTrnGrpId)
                    {
                        (mCmd1.Parameters.Add("@TrGroupId", OleDbType.Integer)).IsNullable = true;
                        if (TrGroupId > 0)
                            (mCmd1.Parameters["@TrGroupId"]).Value = TrGroupId;
                        else
                            (mCmd1.Parameters["@TrGroupId"]).Value = DBNull.Value;
                    }

                    if (CheckFundGroupID)
                    {
                        (mCmd1.Parameters.Add("@FundGroupID", OleDbType.Integer)).IsNullable = true;
                        if (FundGroupID > 0)
                            (mCmd1.Parameters["@FundGroupID"]).Value = FundGroupID;
                        else
                            (mCmd1.Parameters["@FundGroupID"]).Value = DBNull.Value;
                    }

                    (mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer)).Value = emp_code;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                if (CheckDiscussionGroup)
                {
                    tblName = "DiscussGroupTrans";
                    tblField = "Emp_Code";
                    tblWhere = Convert.ToString(emp_code);

                    // Unlike the attendance-group check, this check sets isRecordExist both ways,
                    // so the UPDATE or INSERT choice here does not depend on earlier state.
                    if (DbCommon.CheckDuplicateRecord(tblName, tblField, tblWhere, objDB, ref tblWhere1))
                    {
                        isRecordExist = true;
                    }
                    else
                    {
                        isRecordExist = false;
                    }

                    sb = new StringBuilder();

                    if (isRecordExist)
                    {
                        sb.Append(" UPDATE DiscussGroupTrans SET DGId = ? WHERE Emp_code = ? ");
                    }
                    else
                    {
                        sb.Append(" INSERT INTO DiscussGroupTrans (DGId,Emp_Code) VALUES (?,?) ");
                    }

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    (mCmd1.Parameters.Add("@DGID", OleDbType.Integer)).Value = DGID;
                    (mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer)).Value = emp_code;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                // Team and shift always insert a new row; an existing row is never updated. The
                // team row is always saved with IsPublic set to 1.
                if (CheckTeam)
                {
                    sb = new StringBuilder();
                    sb.Append(" INSERT INTO TeamTrans(TeamTransId,TeamId,Emp_code,IsPublic) ");
                    sb.Append(" Values (?,?,?,?) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@TransID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@TeamID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                    mCmd1.Parameters.Add("@IsPublic", OleDbType.Integer);

                    // The new row's key comes from DbCommon.GetMaxID and is also kept in
                    // TeamTransID for the caller to read after the save.
                    TeamTransID = DbCommon.GetMaxID("TeamTrans", "TeamTransId", objDB);
                    (mCmd1.Parameters["@TransID"]).Value = TeamTransID;
                    (mCmd1.Parameters["@TeamID"]).Value = TeamID;
                    (mCmd1.Parameters["@EmpCode"]).Value = emp_code;
                    (mCmd1.Parameters["@IsPublic"]).Value = 1;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                if (CheckShift)
                {
                    sb = new StringBuilder();
                    sb.Append(" INSERT INTO ShiftTrans (TransID,emp_code,ShiftId,Dt,SaturdayShiftId,AltShiftDays) ");
                    sb.Append(" Values(?,?,?,?,?,?) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@TransID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@dt", OleDbType.Date);
                    mCmd1.Parameters.Add("@SatShift", OleDbType.Integer);
                    mCmd1.Parameters.Add("@AltShiftDays", OleDbType.Integer);
                    // The shift row's key is also kept in ShiftTransId. Its date column takes doj,
                    // and its Saturday shift column takes AltShiftId.
                    ShiftTransId = DbCommon.GetMaxID("ShiftTrans", "TransID", objDB);
                    (mCmd1.Parameters["@TransID"]).Value = ShiftTransId;
                    (mCmd1.Parameters["@empCode"]).Value = emp_code;
                    (mCmd1.Parameters["@ShiftId"]).Value = ShiftId;
                    (mCmd1.Parameters["@dt"]).Value = doj;
                    (mCmd1.Parameters["@SatShift"]).Value = AltShiftId;
                    (mCmd1.Parameters["@AltShiftDays"]).Value = 7;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception)
            {
                objDB.RollbackTrans(true);
                return false;
            }
        }
    }
}
