/*
 * Builds shift rosters and alternate-employee transfers and reads them back for screens and
 * reports. Roster assignment takes a roster definition (GetRosterDef) and its weekly plan
 * (FillShiftRosterTransList) and turns them into one ShiftTrans row per date through
 * SaveShiftTrans. Every Assign method uses SaveShiftTrans and treats a result above zero as
 * success. Most instance methods share the sb builder, the mCmd1 command and the objDB connection
 * fields, so calls on one instance must not overlap. Failures are mostly absorbed: table readers
 * return null, the approver filter returns an empty string, Assign methods return false with
 * pErrMsg set, and void methods store the exception in the ex field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using PelriZa;
using PelriZa.Interface;
using PelriZa.Factory;
using TorriTix;
using BridaFen;
using HRUserSetup;
using WebConnection;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpineWorkFlow;
using System.Web;

namespace ValsaRel
{
    public partial class Shifts
    {
        /// <summary>
        /// Lists roster assignments whose definition starts within mFromDate to mToDate inclusive,
        /// joined to employee and shift details and ordered by employee and then start date. An
        /// IsGenerated of -1 skips the generated filter; any other value keeps definitions whose
        /// IsGenerated is at least that value, so 1 keeps rows with 1 or more. Returns null on
        /// failure.
        /// </summary>
        public DataTable GetRosterAssignList(DateTime mFromDate, DateTime mToDate, Int32 mEmpCode, Int32 IsGenerated, String mFitlerCond)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT emp_t_code, emp_name, shiftcode, ShiftRosterAssign.ShiftRosterAssignId, ShiftRosterAssign.emp_code, ShiftRosterAssign.ShiftRosterDefId, ShiftRosterAssign.IsGenerated, ");
                sb.Append(" ShiftRosterDef.RosterId, ShiftRosterDef.ShiftId, ShiftRosterDef.RosterStDate, ShiftRosterDef.RWeekId ");
                sb.Append(" FROM ShiftRosterAssign, ShiftRosterDef, empinfo, Shifts ");
                sb.Append(" where ShiftRosterDef.ShiftRosterDefId = ShiftRosterAssign.ShiftRosterDefId ");
                sb.Append(" And ShiftRosterAssign.emp_code = empinfo.emp_code ");
                sb.Append(" And ShiftRosterDef.ShiftId = Shifts.ShiftId ");
                sb.Append(" And ShiftRosterDef.RosterStDate >=? and ShiftRosterDef.RosterStDate <=? ");
                // mFitlerCond must contain no ? markers and start with AND. It sits between the
                // date markers and the optional IsGenerated marker, and the parameters are bound
                // in that order.
                if (mFitlerCond != "")
                {
                    sb.Append(mFitlerCond);
                }

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@frmdt", OleDbType.Date);
                mCmd1.Parameters.Add("@todt", OleDbType.Date);
                mCmd1.Parameters["@frmdt"].Value = mFromDate;
                mCmd1.Parameters["@todt"].Value = mToDate;

                if (IsGenerated != -1)
                {
                    sb.Append(" And ShiftRosterDef.IsGenerated >=? ");
                    mCmd1.Parameters.Add("@IsGenerated", OleDbType.TinyInt);
                    // The value is cast to a byte to match the TinyInt parameter type.
                    mCmd1.Parameters["@IsGenerated"].Value = (Byte)IsGenerated;
                }
                sb.Append(" ORDER by ShiftRosterAssign.emp_code, ShiftRosterDef.RosterStDate ");

                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ec)
            {
                dt = null;
                return dt;
            }
        }

        /// <summary>
        /// Returns the ShiftRosterTrans rows of one roster, each giving week, weekday number and
        /// shift, ordered by week and then day number so that the rows follow the roster cycle. It
        /// takes the first table from the DataSet directly instead of going through getDataTable.
        /// Returns null on failure.
        /// </summary>
        public DataTable FillRosterDefList(Int32 mRosterId)
        {
            try
            {
                DataSet ds;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                ds = new DataSet();

                sb.Append(" SELECT ShiftRosterTransId, RosterId, RWeekId, RWeekDayNo, ShiftId ");
                sb.Append(" FROM ShiftRosterTrans ");
                sb.Append(" where RosterId = ?  ");
                sb.Append(" order by RWeekId, RWeekDayNo ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@mRosterId", OleDbType.Integer);
                mCmd1.Parameters["@mRosterId"].Value = mRosterId;

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                dt = ds.Tables[0];

                return dt;
            }
            catch (Exception ec)
            {
                dt = null;
                return dt;
            }
        }

        /// <summary>
        /// Builds a SQL fragment that limits shift lists to the shifts an approver may use. The
        /// attendance setting ShiftRestrictMaster names the restricting master, which picks one
        /// Allow column on Shifts and the approver's own value for that master; for example,
        /// Department gives AllowDept and the approver's Dept. Shifts whose Allow column contains
        /// that value, plus shifts whose Allow column is null, are returned as " AND Shifts.ShiftId
        /// IN(4,9)". The method is static and builds its own database object from pProvider, so it
        /// needs no instance state.
        /// </summary>
        public static string GetApproverShiftsFilter(int pAppr_EmpCode, string pProvider)
        {
            try
            {
                IDatabase objDBt = GalroNor.CreateFactory(pProvider);
                OleDbCommand cmd = null;
                DataTable dtData = new DataTable();
                string AllowTypeField = "", EmpFieldValue = "", filterCond = "";

                HRUserSetup.PayslipUserSetUp objPayslip = new PayslipUserSetUp(pProvider);
                objPayslip.GetAttenSett();

                string ttt = Convert.ToString(objPayslip.ShiftRestrictMaster ?? "");
                
                BridaFen.EmpInfo empinfo = new BridaFen.EmpInfo(pProvider);
                empinfo.CallFill_EmpInfo(pAppr_EmpCode);

                if (ttt == "Grade" )
                { 
                    AllowTypeField = "AllowGrade"; EmpFieldValue = Convert.ToString(empinfo.Grade ?? ""); 
                }
                else if (ttt == "Branch")
                { 
                    AllowTypeField = "AllowBranch"; EmpFieldValue = Convert.ToString(empinfo.Branch ?? ""); 
                }
                else if (ttt == "Department")
                { 
                    AllowTypeField = "AllowDept"; EmpFieldValue = Convert.ToString(empinfo.Dept ?? ""); 
                }
                else if (ttt == "Division")
                { 
                    AllowTypeField = "AllowDivision"; EmpFieldValue = Convert.ToString(empinfo.DivisionId);
                }
                else if (ttt == "Designation")
                {
                    AllowTypeField = "AllowDesig"; EmpFieldValue = Convert.ToString(empinfo.DesigId); 
                }
                else if (ttt == "Unit")
                {
                    AllowTypeField = "AllowUnit"; EmpFieldValue = Convert.ToString(empinfo.UnitId); 
                }
                else if (ttt == "Category")
                { 
                    AllowTypeField = "AllowCategory"; EmpFieldValue = Convert.ToString(empinfo.CategoryId);
                }
                else if (ttt == "Group")
                {
                    AllowTypeField = "AllowGroup"; EmpFieldValue = Convert.ToString(empinfo.GroupId); 
                }
                else
                {
                    AllowTypeField = string.Empty; EmpFieldValue = string.Empty;
                }
                
                // An unrecognised setting, or an approver with an empty value for the chosen
                // master, skips the query and yields an empty string, which means no restriction.
                if (AllowTypeField != string.Empty && EmpFieldValue != string.Empty)
                {
                    StringBuilder nsb = new StringBuilder();
                    nsb.Append(" SELECT ShiftId FROM Shifts WHERE ");

                    // Types 1 and 2 use len() and types 3 and 4 use length() to require a
                    // non-empty column.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                            nsb.Append(" len(");
                            break;
                        case 3:
                        case 4:
                            nsb.Append(" length(");
                            break;
                    }
                    nsb.Append(AllowTypeField); nsb.Append(")>0 AND ");
                    // The pattern wraps the value in commas, so it matches only whole entries of a
                    // list that is wrapped in commas: for value 12, a column of ",3,12,7," matches
                    // while ",112," does not.
                    nsb.Append(AllowTypeField); nsb.Append(" like ? ");
                    nsb.Append(" UNION ");
                    nsb.Append(" SELECT ShiftId FROM Shifts WHERE ");
                    // Shifts with a null Allow column are open to every approver, and this half of
                    // the union always includes them.
                    nsb.Append(AllowTypeField); nsb.Append(" is null ");

                    BraneBex.GetCommand(ref cmd);
                    cmd.CommandText = nsb.ToString();
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@EmpFieldValue", OleDbType.VarChar).Value = "%," + EmpFieldValue + ",%";

                    dtData = GlobalFunctions.getDataTable(objDBt.ExecDataSet(cmd.CommandText, cmd.Parameters));
                    if (dtData != null)
                    {
                        if (dtData.Rows.Count > 0)
                        {
                            // The ShiftIds are joined with commas, so rows 4 and 9 give "4,9".
                            for (int I = 0; I < dtData.Rows.Count; I++)
                            {
                                if (filterCond == string.Empty)
                                { filterCond = Convert.ToString(dtData.Rows[I]["ShiftId"]); }
                                else
                                { filterCond = filterCond + "," + Convert.ToString(dtData.Rows[I]["ShiftId"]); }

                            }
                        }
                    }
                }

                // If no shift matches, the fragment stays empty instead of becoming IN(), so
                // callers again get no restriction.
                if (filterCond != string.Empty)
                { filterCond = " AND Shifts.ShiftId IN(" + filterCond + ")"; }

                return filterCond;
            }
            catch (Exception ex)
            {
                // Any failure also returns an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// Inserts a ShiftTrans row when pTransId is 0 and otherwise updates the row with that
        /// TransId, returning what pObjDB.ExecTrans returns; callers treat zero or less as failure.
        /// It reuses the shared sb and mCmd1 without creating them, so both must already exist on
        /// the instance. Any exception, including their absence, returns 0.
        /// </summary>
        public int SaveShiftTrans(IDatabase pObjDB, int pTransId, int pEmpCode, int pShiftId, int pSaturdayShiftId, DateTime pDt)
        {
            int RetValue = 0;

            try
            {
                if (pTransId == 0)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append("Insert into ShiftTrans (emp_code,ShiftId,SaturdayShiftId,Dt,TransId) ");
                    sb.Append(" Values (?, ?, ?, ?, ?) ");
                    // The new key comes from DbCommon.GetMaxID and is bound last, matching
                    // TransId's last place in the insert column list.
                    pTransId = DbCommon.GetMaxID("ShiftTrans", "TransId", mProvider);

                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" UPDATE ShiftTrans SET emp_code=?, ShiftId = ?, SaturdayShiftId = ?, ");
                    sb.Append(" Dt = ? Where TransId = ? ");
                }

                // Both statements put emp_code, ShiftId, SaturdayShiftId, Dt and TransId in the
                // same marker order, so one positional parameter list serves both the insert and
                // the update. Reordering either statement means reordering these Adds.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@TransId", OleDbType.Integer);

                mCmd1.Parameters["@emp_code"].Value = pEmpCode;
                mCmd1.Parameters["@ShiftId"].Value = pShiftId;
                mCmd1.Parameters["@SaturdayShiftId"].Value = pSaturdayShiftId;
                mCmd1.Parameters["@Dt"].Value = pDt;
                mCmd1.Parameters["@TransId"].Value = pTransId;

                RetValue = pObjDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                return RetValue;
            }
            catch (Exception ec)
            {
                return RetValue;
            }
        }


        /// <summary>
        /// Reports alternate-employee transfers: the ShiftTrans rows that have an Emp_code_Alt.
        /// Each row shows the assigned employee, the shift times and the alternate employee, found
        /// through a second join to empinfo. An empty pFromDate drops the date range; otherwise
        /// pToDate must also parse as a date, or the result is null. A pShiftCode of "0" or empty
        /// means all shifts. Rows are ordered by date.
        /// </summary>
        public DataTable GetTransferEmpToShiftReport(string pFromDate, string pToDate, string pShiftCode, string pFilterCond)
        {
            sb = new StringBuilder();
            dt = new DataTable();

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" select empinfo.emp_name,empinfo.emp_t_code,Shifts.ShiftCode,Shifts.InTime,Shifts.OutTime,ShiftTrans.Dt,");
                sb.Append(" empalt.emp_name as ExistingEmp_name,empalt.emp_t_code as ExistingEmp_t_code");
                sb.Append(" from ShiftTrans");
                sb.Append(" inner join Shifts on Shifts.ShiftId=ShiftTrans.ShiftId");
                sb.Append(" inner join empinfo on empinfo.emp_code=ShiftTrans.emp_code");
                sb.Append(" left join empinfo empalt on empalt.emp_code=ShiftTrans.Emp_code_Alt where ShiftTrans.Emp_code_Alt is not null ");


                mCmd1.Parameters.Clear();

                // Markers are added in text order, dates first and then the shift id, because OLE
                // DB binds by position. pFilterCond comes last and must not contain markers.
                if (pFromDate != "")
                {
                    sb.Append(" and ( ShiftTrans.Dt>= ? and ShiftTrans.Dt<= ? ) ");
                    mCmd1.Parameters.Add("@pFromDate", OleDbType.Date).Value = Convert.ToDateTime(pFromDate);
                    mCmd1.Parameters.Add("@pToDate", OleDbType.Date).Value = Convert.ToDateTime(pToDate);
                }
                if (pShiftCode != "0" && pShiftCode != "")
                {
                    sb.Append(" and ShiftTrans.ShiftId = ?  ");
                    mCmd1.Parameters.Add("@pShiftCode", OleDbType.Integer).Value = pShiftCode;
                }

                if (pFilterCond != "")
                {
                    sb.Append(pFilterCond);
                }
                sb.Append(" ORDER by ShiftTrans.Dt ");
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ec)
            {
                dt = null;
                return dt;
            }
        }

        /// <summary>
        /// Records alternate employees for shifts in one objDB transaction. TransIds holds
        /// comma-separated pairs of employee code and alternate code joined by a hyphen. For
        /// example, "101-205,102-206" inserts two ShiftTrans rows: emp_code 101 with Emp_code_Alt
        /// 205, then 102 with 206. Shift, Saturday shift and date come from the instance's ShiftId,
        /// SaturdayShiftId and TransDt, so those must be set before the call. After each insert,
        /// that employee's attendance for TransDt is recalculated. Any failure rolls back the
        /// transaction and stores the exception in ex; nothing is returned.
        /// </summary>
        public void TransferAltEmployeeToShift(string TransIds)
        {
            string[] temparr;
            string[] Emparr;
            BraneBex.GetCommand(ref mCmd1);
            temparr = new string[] { "," };
            Emparr = new string[] { "-" };
            sb = new StringBuilder();
            try
            {
                string[] splitTransId = TransIds.Split(temparr, StringSplitOptions.None);//Splitting transIds with ","
                objDB.BeginTrans();
                for (int i = 0; i < splitTransId.Length; i++)
                {
                    // A pair without a hyphen has no second element, so reading EmpTransId[1]
                    // throws and the whole transaction is rolled back.
                    string[] EmpTransId = splitTransId[i].Split(Emparr, StringSplitOptions.None);//Splitting empcode with "-"

                    sb.Clear();

                    sb.Append(" Insert into ShiftTrans( TransId, emp_code, ShiftId, Dt, ");
                    sb.Append(" SaturdayShiftId, AltShiftDays, Emp_code_Alt) ");
                    sb.Append(" values(?, ?, ?, ?,");
                    sb.Append(" ?, ?, ?)");

                    mCmd1.Parameters.Clear();
                    // A new TransId is taken from DbCommon.GetMaxID for each pair.
                    mCmd1.Parameters.Add("@TransId", OleDbType.Integer).Value = DbCommon.GetMaxID("ShiftTrans", "TransId", mProvider);
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = EmpTransId[0];
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = ShiftId;
                    mCmd1.Parameters.Add("@Dt", OleDbType.DBDate).Value = TransDt;
                    mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer).Value = SaturdayShiftId;
                    mCmd1.Parameters.Add("@AltShiftDays", OleDbType.Integer).Value = 7;
                    mCmd1.Parameters.Add("@Emp_code_Alt", OleDbType.Integer).Value = EmpTransId[1];

                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    DailyAttendance objDaily = new DailyAttendance(mProvider);
                    // The recalculation filter is built from the employee code after it is
                    // converted to an int, so a non-numeric code throws before any text reaches
                    // the query.
                    objDaily.ReCalculateAttendance(TransDt, TransDt, " and empinfo.emp_code in (" + Convert.ToInt32(EmpTransId[0]).ToString() + ") AND  1=1 ", true);
                }
                objDB.CommitTrans(true);
            }
            catch (Exception ec)
            {
                objDB.RollbackTrans(true);
                ex = ec;
            }
            finally
            {

            }
        }

        // Select emp list where shift alt transaction not found on given date
        public void GetEmpWithNoShiftTransForDate(ref SqlDataSource mSqlDataSource, string filterCond, DateTime mTransDate, int mEmpApprover, string strEmpStatus = "")
        {
            try
            {
                sb = new StringBuilder();
                // Selects active employees whom mEmpApprover approves for the shift module at a
                // level other than 1 and who have no ShiftTrans row on mTransDate. For each of
                // them, the join keeps only their latest ShiftTrans row dated on or before
                // mTransDate. DayLock comes from that date's DailyAtten row if one exists. TransId
                // is returned as 0 for every row.
                sb.Append(" select distinct 0 as TransId,empinfo.emp_code,empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" ShiftTrans.Dt ");
                sb.Append(" ,DailyAtten.DayLock ");
                sb.Append(" from   empinfo ");
                sb.Append(" inner join  WorkFlow_EmpInfo on empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code    ");
                sb.Append(" inner join  WorkFlow_Rule on WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id   ");
                sb.Append(" inner join ShiftTrans on ShiftTrans.emp_code=empinfo.emp_code ");
                sb.Append(" left join DailyAtten on empinfo.emp_code=DailyAtten.emp_code ");
                sb.Append(" and (DailyAtten.dt=? OR DailyAtten.dt is null) ");
                sb.Append(" where  WorkFlow_Rule.WorkModule_ID = ? And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 and empinfo.empstatus='A' ");
                // The COUNT subquery must be 0, which drops employees who already have a row for
                // the date.
                sb.Append(" AND 0 =(SELECT count(ShiftTrans.Dt) FROM ShiftTrans   ");
                sb.Append(" WHERE ShiftTrans.emp_code = empinfo.emp_code AND ShiftTrans.Dt = ?)   ");
                sb.Append(" AND ShiftTrans.Dt =(SELECT MAX(ShiftTrans.Dt) ");
                sb.Append(" FROM ShiftTrans ");
                sb.Append(" WHERE ShiftTrans.emp_code = empinfo.emp_code ");
                sb.Append(" AND ShiftTrans.Dt <= ? )");
                // filterCond is placed after the last marker and must start with AND.
                sb.Append(filterCond);

                if (strEmpStatus != "")
                {
                    GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo", "");
                }
                
                sb.Append(" Order by emp_t_code asc ");

                // The ? markers are positional, so the five parameters follow their text order:
                // the DailyAtten date, the module, the approver, the COUNT date and the MAX date.
                // Changing the SQL means changing this order too.
                Parameter prmDeductDate = new Parameter("@TransDate0", TypeCode.DateTime, mTransDate.ToString());
                Parameter prmModulesType = new Parameter("@WorkModule_ID", TypeCode.Int32, Convert.ToInt32(WorkFlowRules.Modules.Shift).ToString());
                Parameter prmAppCode = new Parameter("@Apr_Emp_Code", TypeCode.Int32, mEmpApprover.ToString());
                Parameter prmDeductDate1 = new Parameter("@TransDate1", TypeCode.DateTime, mTransDate.ToString());
                Parameter prmDeductDate2 = new Parameter("@TransDate2", TypeCode.DateTime, mTransDate.ToString());

                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add(prmDeductDate);
                mSqlDataSource.SelectParameters.Add(prmModulesType);
                mSqlDataSource.SelectParameters.Add(prmAppCode);
                mSqlDataSource.SelectParameters.Add(prmDeductDate1);
                mSqlDataSource.SelectParameters.Add(prmDeductDate2);

                // This call comes after the five parameters are added, so anything it adds to
                // SelectParameters follows them, as markers later in the text would need.
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo", "1");

                // The caller's data source is filled in place: its command, provider and
                // connection are set before objDB.GetSqlDataSource receives it by reference.
                // Failures are stored in ex.
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ec)
            {
                ex = ec;
            }
        }

        // Select emp list who are allocated given shift id on given date
        public void GetEmpsOfShiftForDate(ref SqlDataSource mSqlDataSource, string pFilterCond, DateTime pTransDate, string pShiftID, bool IsSetupOpted = false)
        {
            try
            {
                sb = new StringBuilder();
                // The label is emp_t_code, then ' - ', then emp_name, written with || for type 3,
                // + for types 1 and 2, and concat() for type 4.
                switch (BraneBex.GDatabaseType)
                {
                    case 3:
                        sb.Append(" select distinct empinfo.emp_t_code,empinfo.emp_t_code || ' - '|| empinfo.emp_name as emp_name,empinfo.emp_code ");
                        break;
                    case 1:
                    case 2:
                        sb.Append(" select distinct empinfo.emp_t_code,empinfo.emp_t_code +' - '+ empinfo.emp_name as emp_name,empinfo.emp_code ");
                        break;
                    case 4:
                        sb.Append(" select distinct empinfo.emp_t_code, concat(empinfo.emp_t_code ,' - ', empinfo.emp_name) as emp_name,empinfo.emp_code ");
                        break;
                }
                sb.Append(" from  empinfo");
                sb.Append(" inner join ShiftTrans on ShiftTrans.emp_code=empinfo.emp_code");

                // With IsSetupOpted, only employees whose EmployeeShiftsView entries include the
                // shift of the matched ShiftTrans row are kept.
                if (IsSetupOpted)
                {
                    sb.Append(" inner join EmployeeShiftsView on EmployeeShiftsView.emp_code=empinfo.emp_code ");
                    sb.Append(" And EmployeeShiftsView.ShiftId=ShiftTrans.ShiftId ");
                }

                // Employees already named as an alternate for this shift on the date are left out.
                // The rest must have this shift on their latest ShiftTrans row dated on or before
                // the date.
                sb.Append(" where ShiftTrans.emp_code not in ");
                sb.Append(" (select distinct Emp_code_Alt from ShiftTrans WHERE ShiftTrans.Dt = ?  and Emp_code_Alt is not null ");
                sb.Append(" and ShiftID = ? ) and empinfo.empstatus='A' and ShiftTrans.ShiftID = ? ");
                sb.Append(" AND ShiftTrans.Dt =(SELECT MAX(ShiftTrans.Dt) ");
                sb.Append(" FROM ShiftTrans ");
                sb.Append(" WHERE ShiftTrans.emp_code = empinfo.emp_code ");
                sb.Append(" AND ShiftTrans.Dt <= ? )");
                // pFilterCond follows the last marker and must start with AND.
                sb.Append(pFilterCond);

                sb.Append(" Order by empinfo.emp_t_code asc ");
                // Parameters follow marker order: the date and shift id for the alternate
                // subquery, the shift id for the main condition, and then the date for the MAX
                // subquery.
                Parameter prmDeductDate1 = new Parameter("@TransDate1", TypeCode.DateTime, pTransDate.ToString());
                Parameter prmshiftid = new Parameter("@ShiftID", TypeCode.Int32, pShiftID.ToString());
                Parameter prmshiftid2 = new Parameter("@ShiftID2", TypeCode.Int32, pShiftID.ToString());
                Parameter prmDeductDate2 = new Parameter("@TransDate2", TypeCode.DateTime, pTransDate.ToString());

                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add(prmDeductDate1);
                mSqlDataSource.SelectParameters.Add(prmshiftid);
                mSqlDataSource.SelectParameters.Add(prmshiftid2);
                mSqlDataSource.SelectParameters.Add(prmDeductDate2);

                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ec)
            {
                ex = ec;
            }
        }

        /// <summary>
        /// Writes one ShiftTrans row per day from pFromDate through pToDate by cycling through the
        /// plan rows returned for the roster's week and the start weekday. With plan shifts A, B
        /// and C and a Monday-to-Friday range, the days get A, B, C, A, B. At least one day is
        /// always written, even when pFromDate is after pToDate, and the same shift fills both
        /// ShiftId and SaturdayShiftId. Returns false with pErrMsg set when the roster has no
        /// definition or plan. A failed save returns false at once, without undoing earlier saves
        /// here.
        /// </summary>
        public Boolean AssignRoster(IDatabase pObjDB, DateTime pFromDate, DateTime pToDate, int pEmpCode, Int32 pRosterId, ref string pErrMsg)
        {
            DataTable dtRosterDef = new DataTable();
            DataTable dtShiftRosterTrans = new DataTable();
            Boolean IsEmpAssigned = true;

            //assign roster day by day
            int DayNo;
            Int32 mResult = 0;
            StringBuilder nsb = new StringBuilder();
            ShiftRosterMast objRM = null;

            try
            {
                dtRosterDef = GetRosterDef(pFromDate, pRosterId, "");
                if (dtRosterDef.Rows.Count == 0)
                {
                    objRM = new ShiftRosterMast(mProvider);
                    objRM.CallfillRosterMaster(pRosterId);
                    pErrMsg = "Roster Implementation  Not found for Roster \"" + objRM.RosterName + "\" on or before " + GlobalFunctions.FormatDate(pFromDate, 6) + ".";
                    return false;
                }

                // DayOfWeek counts Sunday as 0, and the ternary turns that into 7, so weekdays run
                // from Monday as 1 to Sunday as 7.
                dtShiftRosterTrans = FillShiftRosterTransList(pRosterId, Convert.ToInt32(dtRosterDef.Rows[0]["RWeekId"].ToString()), Convert.ToInt32(pFromDate.DayOfWeek) == 0 ? 7 : Convert.ToInt32(pFromDate.DayOfWeek));
                if (dtShiftRosterTrans.Rows.Count == 0)
                {
                    objRM = new ShiftRosterMast(mProvider);
                    objRM.CallfillRosterMaster(pRosterId);
                    pErrMsg = "Roster Plan Not Found for Roster \"" + objRM.RosterName + "\".";
                    return false;
                }

                // The outer loop starts the plan again from its first row each time the inner loop
                // reaches the end; only the date check below ends it.
                while (IsEmpAssigned)
                {
                    for (DayNo = 0; DayNo < dtShiftRosterTrans.Rows.Count; DayNo++)
                    {
                        mResult = SaveShiftTrans(pObjDB, 0, Convert.ToInt32(pEmpCode), Convert.ToInt32(dtShiftRosterTrans.Rows[DayNo]["ShiftId"]), Convert.ToInt32(dtShiftRosterTrans.Rows[DayNo]["ShiftId"]), pFromDate);
                        if (mResult <= 0)
                        { return false; }

                        // The check comes after the save, so the day equal to pToDate is written
                        // before the loop stops.
                        if (pFromDate.Date >= pToDate.Date)
                        {
                            IsEmpAssigned = false;
                            break;
                        }
                        else
                        {
                            pFromDate = pFromDate.AddDays(1);
                        }
                    }
                }
                return true;
            }
            catch (Exception ec)
            {
                ex = ec;
                pErrMsg = "Some Internal Error occurred.";

                return false;
            }
        }

        /// <summary>
        /// Works like AssignRoster but follows the roster's calendar. It walks every day from the
        /// definition's RosterStDate to pToDate and finds the roster week and weekday of each day.
        /// It then drops days before pFromDate and saves the rest. The shift for a date therefore
        /// depends on where that date falls in the cycle that began at RosterStDate, not on
        /// pFromDate. Missing definitions or plans and failed saves behave as in AssignRoster.
        /// </summary>
        public Boolean AssignRosterNew(IDatabase pObjDB, DateTime pFromDate, DateTime pToDate, int pEmpCode, int pRosterId, ref string pErrMsg)
        {
            DataTable dtRosterDef = new DataTable();
            DataTable dtShiftRosterTrans = new DataTable();
            Boolean IsEmpAssigned = true;

            //assign roster day by day
            Int32 mResult = 0;
            StringBuilder nsb = new StringBuilder();
            ShiftRosterMast objRM = null;

            try
            {
                dtRosterDef = GetRosterDef(pFromDate, pRosterId, "");
                if (dtRosterDef.Rows.Count == 0)
                {
                    objRM = new ShiftRosterMast(mProvider);
                    objRM.CallfillRosterMaster(pRosterId);
                    pErrMsg = "Roster Implementation  Not found for Roster \"" + objRM.RosterName + "\" on or before " + GlobalFunctions.FormatDate(pFromDate, 6) + ".";
                    return false;
                }
                dtShiftRosterTrans = FillShiftRosterTransList(pRosterId, Convert.ToInt32(dtRosterDef.Rows[0]["RWeekId"].ToString()), Convert.ToInt32(pFromDate.DayOfWeek) == 0 ? 7 : Convert.ToInt32(pFromDate.DayOfWeek));
                if (dtShiftRosterTrans.Rows.Count == 0)
                {
                    objRM = new ShiftRosterMast(mProvider);
                    objRM.CallfillRosterMaster(pRosterId);
                    pErrMsg = "Roster Plan Not Found for Roster \"" + objRM.RosterName + "\".";
                    return false;
                }


                // Working table of the computed schedule: the formatted date, the weekday from 1
                // to 7 with Sunday as 7, a running week count and the chosen shift.
                DataTable resultTable = new DataTable();
                int weekNumber = 1;
                resultTable.Columns.Add("Date", typeof(string));
                resultTable.Columns.Add("DayOfWeek", typeof(int));
                resultTable.Columns.Add("WeekNumber", typeof(int));
                resultTable.Columns.Add("ShiftId", typeof(int));

                int weekId = Convert.ToInt32(dtRosterDef.Rows[0]["RWeekId"].ToString());
                // getcountweekId gives the upper bound of the week cycle; once weekId passes it,
                // the cycle starts again at week 1.
                var existingRows = getcountweekId(pRosterId);
                var currentDate = Convert.ToDateTime(dtRosterDef.Rows[0]["RosterStDate"]);

                while (IsEmpAssigned)
                {
                    // The wrap runs before the lookup, so a weekId raised past the bound on a
                    // Monday is reset first. With RWeekId 2, a bound of 2 and a Wednesday start,
                    // week 2 runs through Sunday, week 1 from the next Monday, and week 2 again
                    // the Monday after that.
                    if (weekId > existingRows)
                    {
                        weekId = 1;
                    }
                    int dayNumber = (int)currentDate.DayOfWeek;
                    dayNumber = dayNumber == 0 ? 7 : dayNumber;
                    // If the plan has no row for this week and weekday, FirstOrDefault gives 0 and
                    // a ShiftId of 0 is stored for that day.
                    var shiftIdVar = dtShiftRosterTrans.AsEnumerable()
                                   .Where(row => row.Field<int>("RWeekId") == weekId && row.Field<int>("RWeekDayNo") == dayNumber)
                                   .Select(row => row.Field<int>("ShiftId")).FirstOrDefault();

                    resultTable.Rows.Add(GlobalFunctions.FormatDate(currentDate, 6), dayNumber, weekNumber, shiftIdVar);

                    // As in AssignRoster, the day equal to pToDate is added before the loop ends;
                    // the week advances each time the date moves on to a Monday.
                    if (currentDate.Date >= pToDate.Date)
                    {
                        IsEmpAssigned = false;
                        break;
                    }
                    currentDate = currentDate.AddDays(1);
                    if (currentDate.DayOfWeek == DayOfWeek.Monday)
                    {
                        weekId++;
                        weekNumber++;
                    }
                }
                // Dates are stored as text and parsed back to compare with pFromDate, so the
                // FormatDate output must round-trip through DateTime.Parse. If no day is left,
                // CopyToDataTable throws and the catch returns false.
                resultTable = resultTable.AsEnumerable().Where(row => DateTime.Parse(row.Field<string>("Date")) >= pFromDate).CopyToDataTable();

                for (int DayNo = 0; DayNo < resultTable.Rows.Count; DayNo++)
                {
                    // Rows are saved in date order, and the first save returning zero or less ends
                    // the method with false.
                    mResult = SaveShiftTrans(pObjDB, 0, Convert.ToInt32(pEmpCode), Convert.ToInt32(resultTable.Rows[DayNo]["ShiftId"]), Convert.ToInt32(resultTable.Rows[DayNo]["ShiftId"]), Convert.ToDateTime(resultTable.Rows[DayNo]["Date"]));
                    if (mResult <= 0)
                    { return false; }
                }
                return true;
            }
            catch (Exception ec)
            {
                ex = ec;
                pErrMsg = "Some Internal Error occurred.";
                return false;
            }
        }

        /// <summary>
        /// Saves a schedule the caller has already built. Each row of dtShiftRosterTrans needs a
        /// ShiftId and a Date that converts to DateTime, the shape of the table AssignRosterNew
        /// computes. The shift fills both ShiftId and SaturdayShiftId, and the method stops with
        /// false at the first save returning zero or less.
        /// </summary>
        public Boolean AssignSingleRoster(IDatabase pObjDB, DateTime pFromDate, int pEmpCode, DataTable dtShiftRosterTrans, ref string pErrMsg)
        {
            Int32 mResult = 0;
            try
            {
                for (int DayNo = 0; DayNo < dtShiftRosterTrans.Rows.Count; DayNo++)
                {
                    mResult = SaveShiftTrans(pObjDB, 0, Convert.ToInt32(pEmpCode), Convert.ToInt32(dtShiftRosterTrans.Rows[DayNo]["ShiftId"]), Convert.ToInt32(dtShiftRosterTrans.Rows[DayNo]["ShiftId"]), Convert.ToDateTime(dtShiftRosterTrans.Rows[DayNo]["Date"]));
                    if (mResult <= 0)
                    { return false; }
                }

                return true;
            }
            catch (Exception ec)
            {
                ex = ec;
                // In this method the message also carries the full exception text.
                pErrMsg = "Some Internal Error occurred." + ec.ToString();

                return false;
            }
        }
    }
}
