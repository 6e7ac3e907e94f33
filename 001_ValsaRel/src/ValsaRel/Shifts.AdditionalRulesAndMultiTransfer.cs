/*
 * Stores, checks and copies a shift's additional rules, and serves the screens that move many
 * employees to new shifts. Each rule is a row of ShiftAdditionalRules holding raw SQL text:
 * UpdateValues is a SET list and CondValues a condition, both run against DailyAtten by
 * VerifyShiftRule. Rules are saved from the instance fields (RuleId, OrderNo, UpdateValues and so
 * on), numbered per shift by getMaxOrderId, and copied between shifts by CopyShiftAdditionalRules
 * inside one objDB transaction. The transfer side loads each employee's latest ShiftTrans row into
 * SqlDataSource controls and inserts or updates ShiftTrans rows. Most methods reuse the shared sb
 * builder and mCmd1 command, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;
using WebConnection;

namespace ValsaRel
{
    public partial class Shifts
    {
        #region Public Functions

        #region Shift Additional Rules
        /// <summary>
        /// Inserts or updates one rule from the instance fields, using the caller's command and
        /// objDB.ExecTrans so that it can run inside the transaction CopyShiftAdditionalRules
        /// opens. RuleId 0 means a new rule. The new id is stored in RuleId before the parameters
        /// are bound, so after a successful insert the field holds the saved row's id. Any
        /// exception, or a zero id from GetMaxID, returns false without rethrowing.
        /// </summary>
        public bool SaveAdditionalShiftRules(ref OleDbCommand mCmd1)
        {
            try
            {
                sb = new StringBuilder();
                // A zero RuleId chooses INSERT, and any other value chooses an UPDATE of that row.
                // Callers that copy rules reset RuleId to 0 to force an insert.
                if (RuleId == 0)
                {
                    sb.Append(" INSERT INTO ShiftAdditionalRules ");
                    // RuleId is placed last in the column list so that the INSERT uses the same
                    // parameter order as the UPDATE, where RuleId sits in the WHERE clause. This
                    // lets one binding block serve both statements.
                    sb.Append(" (ShiftId, OrderNo, UpdateValues, CondValues,IsActive, RuleRemark, ExecDayLock ,RuleId) ");
                    sb.Append(" VALUES ");
                    sb.Append(" (?, ?, ?, ?, ?, ?, ?, ? ) ");

                    // The INSERT text is already built at this point, but the id is needed before
                    // binding. A zero result aborts the save instead of writing a row with id 0.
                    RuleId = DbCommon.GetMaxID("ShiftAdditionalRules", "RuleId", mProvider);
                    if (RuleId == 0) return false;
                }
                else
                {
                    sb.Append(" UPDATE ShiftAdditionalRules SET ");
                    sb.Append(" ShiftId=?, OrderNo=?, UpdateValues=?, CondValues=?, IsActive=?,RuleRemark= ?,ExecDayLock=? ");
                    sb.Append(" WHERE RuleId=? ");
                }

                mCmd1.CommandText = sb.ToString();
                // OLE DB binds '?' placeholders by position, not by name. The Add calls below must
                // therefore stay in the order of the placeholders. The names are labels only.
                mCmd1.Parameters.Clear();
                // Binds the mShiftId field, not the ShiftId property. CopyShiftAdditionalRules
                // sets mShiftId to each destination shift before it saves.
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = mShiftId;
                mCmd1.Parameters.Add("@OrderNo", OleDbType.Integer).Value = OrderNo;
                mCmd1.Parameters.Add("@UpdateValues", OleDbType.VarChar).Value = UpdateValues;
                mCmd1.Parameters.Add("@CondValues", OleDbType.VarChar).Value = CondValues;
                mCmd1.Parameters.Add("@IsActive", OleDbType.TinyInt).Value = IsActive;
                mCmd1.Parameters.Add("@RuleRemark", OleDbType.VarChar).Value = ShiftAddRuleRemark;
                mCmd1.Parameters.Add("@ExecDayLock", OleDbType.Integer).Value = ExecDayLock;
                mCmd1.Parameters.Add("@RuleId", OleDbType.Integer).Value = RuleId;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes the single rule whose id is in the RuleId field. It runs outside any transaction
        /// through ExecNonQuery and returns false on any exception.
        /// </summary>
        public bool DeleteAdditionalShiftRules()
        {
            try
            {
                sb = new StringBuilder();
                
                sb.Append(" Delete From ShiftAdditionalRules ");
                sb.Append(" WHERE RuleId=? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@RuleId", OleDbType.Integer).Value = RuleId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Test-runs the rule's SQL fragments against DailyAtten, so that a syntax or column error
        /// in UpdateValues or CondValues surfaces before the rule is used. On failure the
        /// database's message is returned through ErrMsg and the method returns false. The
        /// statement carries an emp_code=0 guard, so it only touches rows whose emp_code is 0.
        /// </summary>
        public bool VerifyShiftRule(ref string ErrMsg)
        {
            try
            {
                // Placeholders are replaced with literal values so the text becomes plain SQL. For
                // example, UpdateValues "X = SHIFT_LUNCH + 1" becomes "X = 0 + 1". Replace is
                // case-sensitive, so a placeholder written in other casing is left as it is and
                // the test run will likely fail on it.
                string mUpdateValues = UpdateValues;
                mUpdateValues = mUpdateValues.Replace("SHIFT_LUNCH", "0");
                mUpdateValues = mUpdateValues.Replace("SHIFT_DINNER", "0");
                mUpdateValues = mUpdateValues.Replace("SHIFT_TEA", "0");
                // @@empcode becomes 1 in the SET text but 0 in the condition. Both values only
                // need to be well-formed numbers for the test run.
                mUpdateValues = mUpdateValues.Replace("@@empcode", "1");
                string mCondValues = CondValues;
                mCondValues = mCondValues.Replace("@@empcode", "0");
                // Replaces @@tdate with the current date and time written in the dialect of the
                // configured database. The numbering matches the labelled switch in
                // BindEmployeeWiseShift. For any other type, @@tdate stays in the text unchanged.
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                        mUpdateValues = mUpdateValues.Replace("@@tdate", "convert(datetime ,'" + TorriTix.GlobalFunctions.getDateTimeNow() + "')");
                        mCondValues = mCondValues.Replace("@@tdate", "convert(datetime ,'" + TorriTix.GlobalFunctions.getDateTimeNow() + "')");
                        break;
                    case 3:
                        // This branch keeps only the date part, formatted as dd.MM.yyyy, and
                        // to_date parses it back with the matching pattern.
                        mUpdateValues = mUpdateValues.Replace("@@tdate", "to_date('" + TorriTix.GlobalFunctions.getDateTimeNow().ToString("dd.MM.yyyy") + "', 'dd.MM.YYYY')");
                        mCondValues = mCondValues.Replace("@@tdate", "to_date('" + TorriTix.GlobalFunctions.getDateTimeNow().ToString("dd.MM.yyyy") + "', 'dd.MM.YYYY')");
                        break;
                    case 4:
                        mUpdateValues = mUpdateValues.Replace("@@tdate", "CAST('" + TorriTix.GlobalFunctions.getDateTimeNow().ToString("yyyy-MM-dd HH:mm:ss") + "' AS DATETIME)");
                        mCondValues = mCondValues.Replace("@@tdate", "CAST('" + TorriTix.GlobalFunctions.getDateTimeNow().ToString("yyyy-MM-dd HH:mm:ss") + "' AS DATETIME)");
                        break;
                }
                sb = new StringBuilder();
                sb.Append(" Update DailyAtten SET ");
                sb.Append(mUpdateValues);
                // The condition is wrapped in parentheses so that an OR inside CondValues cannot
                // escape the emp_code=0 guard.
                sb.Append(" Where emp_code=0 AND ("); 
                sb.Append(mCondValues);
                sb.Append(")");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns true when another rule of the same shift (ShiftId property) already uses this
        /// OrderNo. Rows whose id equals RuleId are excluded, so an edited rule does not clash with
        /// itself. For a new rule, RuleId is 0, which excludes no saved rule because saving never
        /// keeps id 0. On error it returns false and keeps the exception in ex.
        /// </summary>
        public bool ShiftOrderExistInRules()
        {
            DbDataReader mReader = null;
            bool EmpCodeExist = false; 
            try
            {
                sb = new StringBuilder();
                sb.Append(" Select RuleId ");
                sb.Append(" From ShiftAdditionalRules ");
                sb.Append(" WHERE ShiftId=? AND  OrderNo=? AND RuleId<>? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = ShiftId;
                mCmd1.Parameters.Add("@OrderNo", OleDbType.Integer).Value = OrderNo;
                mCmd1.Parameters.Add("@RuleId", OleDbType.Integer).Value = RuleId;

                mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mReader != null)
                {
                    if (mReader.HasRows)
                    {
                        // The loop only drains the reader. A single row is enough to set the flag.
                        while (mReader.Read())
                        {
                            EmpCodeExist = true;
                        }
                    }
                    mReader.Close();
                }
                return EmpCodeExist;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
            finally
            {
                // Closes the reader if an exception skipped the Close call inside the try block.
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
        /// Binds the given data source to the distinct shifts that have at least one additional
        /// rule, because the inner join drops shifts without rules. The rows are ordered by InTime.
        /// mFiltrCond is appended straight after "WHERE 1=1", so it must be empty or start with
        /// AND. Errors are kept in ex and not rethrown.
        /// </summary>
        public void FillShiftForShiftRule(ref SqlDataSource mSqlDataSource, string mFiltrCond)
        {
            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT Distinct ShiftCode,Shifts.Shiftid, InTime, OutTime, nshiftcutoff AS CutOffTime ");
                sb.Append(" FROM Shifts INNER JOIN ShiftAdditionalRules ");
                sb.Append(" ON Shifts.shiftid=ShiftAdditionalRules.Shiftid ");
                sb.Append(" WHERE 1=1 ");
                sb.Append(mFiltrCond);
                sb.Append(" ORDER BY InTime ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception e)
            {
                ex = e;
            }
        }
        /// <summary>
        /// Copies every rule of SourceShiftID to each shift in DestShiftList inside one objDB
        /// transaction. Either every copy is committed or all of them are rolled back. Copied rules
        /// get fresh ids and are appended after the destination's existing rules, in source row
        /// order. A null rule table returns false before any transaction begins. The instance
        /// fields are overwritten and end up holding the last copied rule.
        /// </summary>
        public bool CopyShiftAdditionalRules(int SourceShiftID, List<int> DestShiftList, bool DeleteExistingRules)
        {
            try
            {
                DataTable dtable = GetShiftAdditionalRules(SourceShiftID, false);
                if (dtable != null)
                {
                    bool sqlStms = false;
                    BraneBex.GetCommand(ref mCmd1);
                    // The transaction begins after the command is obtained. The delete, the order
                    // lookup and every save below all use this same mCmd1 command.
                    objDB.BeginTrans();

                    for (int j = 0; j < DestShiftList.Count; j++)
                    {
                        mShiftId = DestShiftList[j];

                        // With DeleteExistingRules, the destination's rules are removed inside the
                        // same transaction. A later failure therefore restores them as well.
                        if (DeleteExistingRules)
                        {
                            mCmd1.CommandText = "Delete From ShiftAdditionalRules WHERE ShiftID = ? ";
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer).Value = mShiftId;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }

                        for (int i = 0; i < dtable.Rows.Count; i++)
                        {
                            // Uses the command-taking overload, which reads through
                            // objDB.TransReader and so sees rows inserted earlier in this
                            // transaction. For example, if destination 5 already has orders 1 to 3
                            // and two rules are copied without deleting, the copies get orders 4
                            // and 5. After a delete they get orders 1 and 2.
                            OrderNo = getMaxOrderId(mShiftId, ref mCmd1);
                            UpdateValues = Convert.ToString(dtable.Rows[i]["UpdateValues"]);
                            CondValues = Convert.ToString(dtable.Rows[i]["CondValues"]);                    
                            // IsActive goes through Conversion.Val on the text form. A null or
                            // non-numeric value therefore becomes 0 instead of throwing.
                            IsActive = Convert.ToByte(Conversion.Val(Convert.ToString(dtable.Rows[i]["IsActive"])));
                       ShiftAddRuleRemark = Convert.ToString(dtable.Rows[i]["RuleRemark"]);
                            ExecDayLock = Convert.ToInt32(dtable.Rows[i]["ExecDayLock"]);
                            // Resetting RuleId makes SaveAdditionalShiftRules insert a new row
                            // instead of updating the source rule.
                            RuleId = 0;
                            if (!SaveAdditionalShiftRules(ref mCmd1))
                            {
                                sqlStms = true;
                                // The break leaves only the inner loop. The remaining destination
                                // shifts are still processed, and then the rollback below discards
                                // everything.
                                break;
                            }
                        }
                    }
                    
                    if (sqlStms) 
                    {
                        objDB.RollbackTrans(true);
                        return false;
                    }
                    else
                    {
                        objDB.CommitTrans(true);
                        return true;
                    }
                }
                else return false;
            }
            catch (Exception)
            {
                // Any exception, including one thrown by the delete, rolls back the whole copy.
                objDB.RollbackTrans(true);
                return false;
            }
        }
        #endregion
                
        #region Shift Change Request   
        /// <summary>
        /// Binds mSqlDataSource to employees and their shift state on date pdt for the
        /// multi-transfer grid. With FirstTimeAssign, it lists active employees who have no
        /// ShiftTrans row at all, with zeros in place of the shift columns. Otherwise it lists each
        /// active employee's latest ShiftTrans row on or before pdt. pCallFrm "hr" lists all such
        /// employees. Any other value limits the list to employees whose approver is pEmpCode for
        /// the ShiftsTime work-flow module. Exceptions are swallowed, so the data source may be
        /// left partly configured.
        /// </summary>
        public void EmpShiftsForMultiTransfer(ref SqlDataSource mSqlDataSource, string pdt, string pFilterCond, string pEmpCode, string pCallFrm, bool FirstTimeAssign = false, string strEmpStatus = "")
        {
            try
            {                
                sb = new StringBuilder();                
                // Parameters are cleared first because each branch adds its own positional list.
                // The list must match the order of the '?' placeholders in the text it builds.
                mSqlDataSource.SelectParameters.Clear();                
                                              
                if (pCallFrm == "hr")
                {
                    if (!FirstTimeAssign)
                    {
                        sb.Append(" SELECT empinfo.emp_code,empinfo.emp_t_code,empinfo.emp_name, ShiftTrans.TransId, ");
                        sb.Append(" ShiftTrans.ShiftId, ShiftTrans.SaturdayShiftId, ShiftTrans.AltShiftDays, ShiftTrans.Dt ");
                        sb.Append(" ,DailyAtten.DayLock ");
                        sb.Append(" FROM ShiftTrans INNER JOIN empinfo ON  ShiftTrans.emp_code = empinfo.emp_code ");
                        sb.Append(" left join DailyAtten ON empinfo.emp_code = DailyAtten.emp_code ");
                        // Allowing a null Dt keeps the left join from dropping employees with no
                        // DailyAtten row for pdt. In that case DayLock comes back null.
                        sb.Append(" and (DailyAtten.Dt =? OR DailyAtten.Dt is null) ");
                        sb.Append(" WHERE ShiftTrans.Dt <= ?  AND empinfo.EmpStatus='A' ");
                        // The correlated MAX(Dt) subquery picks the ShiftTrans row in effect on
                        // pdt. For example, with rows dated on the 1st and the 20th of a month and
                        // pdt on the 15th, only the row from the 1st is returned.
                        sb.Append(" AND ShiftTrans.Dt = ");
                        sb.Append(" ( SELECT MAX(ShiftTrans.Dt) FROM ShiftTrans ");
                        sb.Append(" WHERE ShiftTrans.emp_code = empinfo.emp_code AND ShiftTrans.Dt <= ? ) ");
                        // pFilterCond is spliced in after the WHERE conditions, so it must be
                        // empty or begin with AND.
                        sb.Append(pFilterCond);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb,
                            strEmpStatus, "empinfo");
                        sb.Append(" ORDER BY empinfo.emp_t_code ");

                        // The three date parameters, all set to pdt, fill the DailyAtten.Dt,
                        // ShiftTrans.Dt and subquery placeholders in that order.
                        mSqlDataSource.SelectParameters.Add("@TransDate0", TypeCode.DateTime, pdt);
                        mSqlDataSource.SelectParameters.Add("@TransDate1", TypeCode.DateTime, pdt);
                        mSqlDataSource.SelectParameters.Add("@TransDate2", TypeCode.DateTime, pdt);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb,
                            strEmpStatus, "empinfo", "1");
                    }             
                    else
                    {
                        sb.Append(" Select empinfo.emp_code,empinfo.emp_t_code,empinfo.emp_name, 0 as TransId, ");
                        sb.Append("  0 as ShiftId, 0 as SaturdayShiftId, 0 as AltShiftDays, 0 as Dt ");
                        sb.Append(" ,0 as DayLock ");
                        sb.Append(" From EmpInfo ");
                        sb.Append(" Where Emp_Code not in (Select Emp_code From ShiftTrans) ");
                        // The join and leave dates are compared with today's date, not with pdt.
                        // An employee qualifies if they have already joined and have not yet left.
                        sb.Append(" AND EmpStatus = 'A' AND do_left > ? AND do_join <= ? ");
                        sb.Append(pFilterCond);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb,
                            strEmpStatus, "empinfo");
                        sb.Append(" ORDER BY empinfo.emp_t_code ");

                        // Only two parameters are added here because this query has just the
                        // do_left and do_join placeholders. The date is passed as "dd-MMM-yyyy"
                        // text for the DateTime parameter to parse.
                        mSqlDataSource.SelectParameters.Add("@TransDate1", TypeCode.DateTime, DateTime.Now.ToString("dd-MMM-yyyy"));
                        mSqlDataSource.SelectParameters.Add("@TransDate2", TypeCode.DateTime, DateTime.Now.ToString("dd-MMM-yyyy"));
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb,
                            strEmpStatus, "empinfo", "1");
                    }
                }
                else
                {
                    if (!FirstTimeAssign)
                    {
                        sb.Append(" SELECT empinfo.emp_code,empinfo.emp_t_code,empinfo.emp_name, ShiftTrans.TransId, ");
                        sb.Append(" ShiftTrans.ShiftId, ShiftTrans.SaturdayShiftId, ShiftTrans.AltShiftDays, ShiftTrans.Dt ");
                        sb.Append(" ,DailyAtten.DayLock ");
                        sb.Append(" FROM  ShiftTrans INNER JOIN empinfo  ");
                        sb.Append(" ON ShiftTrans.emp_code = empinfo.emp_code INNER JOIN WorkFlow_EmpInfo ");
                        sb.Append(" ON empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code INNER JOIN WorkFlow_Rule ");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id INNER JOIN Shifts ");
                        sb.Append(" ON Shifts.ShiftId = ShiftTrans.ShiftId ");
                        sb.Append(" left join DailyAtten ON empinfo.emp_code = DailyAtten.emp_code ");
                        sb.Append(" and (DailyAtten.Dt =? OR DailyAtten.Dt is null) ");
                        sb.Append(" Where ShiftTrans.Dt <= ? AND empinfo.EmpStatus='A' ");
                        sb.Append(" AND ShiftTrans.Dt = ");
                        sb.Append(" ( SELECT MAX(ShiftTrans.Dt) FROM ShiftTrans ");
                        sb.Append(" WHERE ShiftTrans.emp_code = empinfo.emp_code AND ShiftTrans.Dt <= ? ) ");
                        // The approver filters follow the date conditions, so WorkModule_ID and
                        // Apr_Emp_Code are bound fourth and fifth, after the three dates.
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        // Approval level 1 is excluded, so only rows at higher levels are listed.
                        sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                        sb.Append(pFilterCond);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb,
                           strEmpStatus, "empinfo");
                        sb.Append(" ORDER BY empinfo.emp_t_code ");

                        mSqlDataSource.SelectParameters.Add("@TransDate0", TypeCode.DateTime, pdt);
                        mSqlDataSource.SelectParameters.Add("@TransDate1", TypeCode.DateTime, pdt);
                        mSqlDataSource.SelectParameters.Add("@TransDate2", TypeCode.DateTime, pdt);
                        mSqlDataSource.SelectParameters.Add("@WorkModule_ID", TypeCode.Int32, Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.ShiftsTime).ToString());
                        mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", TypeCode.Int32, pEmpCode);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb,
                           strEmpStatus, "empinfo", "1");
                    }
                    else
                    {
                        sb.Append(" Select empinfo.emp_code,empinfo.emp_t_code,empinfo.emp_name, 0 as TransId, ");
                        sb.Append("  0 as ShiftId, 0 as SaturdayShiftId, 0 as AltShiftDays, 0 as Dt ");
                        sb.Append(" ,DailyAtten.DayLock ");
                        sb.Append(" From EmpInfo ");
                        sb.Append(" left join DailyAtten ON EmpInfo.emp_code = DailyAtten.emp_code ");
                        sb.Append(" and (DailyAtten.Dt =? OR DailyAtten.Dt is null) ");
                        sb.Append(" Where empinfo.emp_code not in (Select Emp_code From ShiftTrans) ");
                        sb.Append(" AND EmpStatus = 'A' AND do_left > ? AND do_join <= ? ");
                        sb.Append(" and empinfo.emp_code in (");
                        sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                        sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                        sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        // In this branch the module id is written into the SQL as a literal rather
                        // than bound. That leaves Apr_Emp_Code as the only placeholder after the
                        // three dates.
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                        sb.Append(Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.ShiftsTime).ToString());
                        sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ? ");
                        sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                        sb.Append(pFilterCond);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb,
                           strEmpStatus, "empinfo");
                        sb.Append(" ORDER BY empinfo.emp_t_code ");

                        // The first date is pdt, for the DailyAtten join. The next two are today's
                        // date, for the do_left and do_join checks.
                        mSqlDataSource.SelectParameters.Add("@TransDate0", TypeCode.DateTime, pdt);
                        mSqlDataSource.SelectParameters.Add("@TransDate1", TypeCode.DateTime, DateTime.Now.ToString("dd-MMM-yyyy"));
                        mSqlDataSource.SelectParameters.Add("@TransDate2", TypeCode.DateTime, DateTime.Now.ToString("dd-MMM-yyyy"));
                        mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", TypeCode.Int32, pEmpCode);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb,
                           strEmpStatus, "empinfo", "1");
                    }
                }
                
                // The command text is assigned only after every branch has finished appending,
                // including the filter text and the status condition.
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Writes one ShiftTrans row per list element, keyed by employee and date. An existing row
        /// for that employee and date is updated, and otherwise a new row is inserted with an id
        /// from GetMaxID. There is no transaction here, so if an element fails, the earlier
        /// elements stay saved and the method returns false.
        /// </summary>
        public bool SaveShiftTransMulti(List<Shifts> lstMultiShifts)
        {
            DbDataReader mReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                for (int i = 0; i < lstMultiShifts.Count; i++)
                {
                    // mTransId is reset for every element, so a missed lookup cannot reuse the
                    // previous employee's row id.
                    mTransId = 0;
                    sb.Clear();
                    sb.Append(" SELECT TransId FROM ShiftTrans ");
                    sb.Append(" WHERE emp_code = ? AND Dt = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = lstMultiShifts[i].EmpCode;
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = lstMultiShifts[i].TransDt;
                    mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mReader != null)
                    {
                        if (mReader.HasRows)
                        {
                            // Only the first matching row is used. If several rows share an
                            // employee and date, the first one returned is updated.
                            mReader.Read();
                            mTransId = Convert.ToInt32(mReader["TransId"]);
                        }
                        mReader.Close();
                    }

                    sb.Clear();
                    if (mTransId == 0)
                    {
                        // TransId is last in both the INSERT column list and the UPDATE's WHERE
                        // clause. This lets one positional binding block below serve both
                        // statements.
                        sb.Append(" INSERT INTO ShiftTrans(emp_code, ShiftId, Dt, SaturdayShiftId, AltShiftDays, TransId) ");
                        sb.Append(" Values (?, ?, ?, ?, ?, ?) ");
                        mTransId = DbCommon.GetMaxID("ShiftTrans", "TransId", mProvider);
                    }
                    else
                    {
                        sb.Append(" UPDATE ShiftTrans SET emp_code = ?, ShiftId = ?, Dt = ?, SaturdayShiftId = ?, AltShiftDays = ? ");
                        sb.Append(" WHERE TransId = ? ");
                    }

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = lstMultiShifts[i].EmpCode;
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = lstMultiShifts[i].ShiftId;
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = lstMultiShifts[i].TransDt;
                    mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer).Value = lstMultiShifts[i].SaturdayShiftId;
                    // AltShiftDays is bound as text, unlike the numeric shift ids.
                    mCmd1.Parameters.Add("@AltShiftDays", OleDbType.VarChar).Value = lstMultiShifts[i].AltShiftDays;
                    mCmd1.Parameters.Add("@TransId", OleDbType.Integer).Value = mTransId;

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }                

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Closes the last reader if an exception left it open. Earlier readers were closed
                // inside the loop.
                if (mReader != null)
                    if (!mReader.IsClosed)
                        mReader.Close();
            }
        }
        /// <summary>
        /// Sets MonthlyToDate to the DtTo of the month row that matches the employee's latest
        /// mnth_year in Atten. If no row matches, MonthlyToDate is left unchanged, and errors are
        /// stored in ex.
        /// </summary>
        public void GetLastProcessDateForPrvMntShiftChangeRequest(string EmpCode)
        {
            DbDataReader mReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    // mnth_year is split as text: its first four characters give the year and its
                    // last two give the month. For example, a value whose first four characters
                    // are the year and whose last two are "03" matches month "03" of that year.
                    // The branch for type 3 takes the same two pieces with substr.
                    case 2:
                    case 4:
                        sb.Append(" SELECT DtTo FROM month where mnth = ");
                        sb.Append(" (Select Right(max(mnth_year),2) From Atten where Emp_code = ?) ");
                        sb.Append(" AND year = (Select Left(max(mnth_year),4) From Atten where Emp_code = ?) ");
                        break;
                    case 3:
                        sb.Append(" SELECT DtTo FROM month where mnth = ");
                        sb.Append(" (Select substr(max(mnth_year),5,2) From Atten where Emp_code = ?) ");
                        sb.Append(" AND year = (Select substr(max(mnth_year),1,4) From Atten where Emp_code = ?) ");
                        break;                        
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The two subqueries each have their own placeholder, so the employee code is
                // bound twice. Convert.ToInt32 throws on non-numeric text, and that error ends up
                // in ex.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(EmpCode);
                mCmd1.Parameters.Add("@emp_code1", OleDbType.Integer).Value = Convert.ToInt32(EmpCode);
                mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mReader != null)
                {
                    if (mReader.HasRows)
                    {
                        mReader.Read();                        
                        MonthlyToDate = Convert.ToDateTime(mReader["DtTo"]);
                    }
                    mReader.Close();
                }
            }
            catch (Exception bdx)
            {
                ex = bdx;
            }            
            finally
            {
                if (mReader != null)
                    if (!mReader.IsClosed)
                        mReader.Close();
            }
        }
        /// <summary>
        /// Returns all shifts. When mEdit is false, it returns only the shifts flagged
        /// IsAvlShiftChange=1. It uses its own local command rather than the shared mCmd1, and
        /// returns null on any error.
        /// </summary>
        public DataTable FillAvalNewShift(bool mEdit = false)
        {
            try
            {
                sb = new StringBuilder();
                OleDbCommand mCmd = null;
                BraneBex.GetCommand(ref mCmd);

                sb.Append(" SELECT shiftid, shiftcode, intime, outtime, nshiftcutoff ");
                sb.Append(" FROM Shifts WHERE 1=1 ");
                if (!mEdit)
                {
                    sb.Append(" AND IsAvlShiftChange=1 ");
                }

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                DataTable dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters));
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns shifts along with an InOutTime display column, built with the string functions
        /// of the configured database. When strCallFrom is exactly "Shift Change" and mEdit is
        /// false, the list is limited to shifts flagged IsAvlShiftChange=1. For any other
        /// strCallFrom, mEdit has no effect. With IsSetupOpted, the list is narrowed to the shift
        /// ids that EmployeeShiftsView gives for emp_code. The method returns null on error.
        /// </summary>
        public DataTable BindEmployeeWiseShift(int emp_code, string strCallFrom, bool mEdit = false, bool IsSetupOpted = false, 
            string mFilterCond = "")
        {
            try
            {
                sb = new StringBuilder();
                OleDbCommand mCmd = null;
                BraneBex.GetCommand(ref mCmd);

                sb.Append(" SELECT shiftid, shiftcode, intime, outtime, nshiftcutoff ");
                switch (BraneBex.GDatabaseType)
                {
                    case 1://mdb                        
                        sb.Append(" , Cstr(InTime)+' ~ '+Cstr(OutTime) as InOutTime");
                        break;
                    case 3://Oracle
                        sb.Append(" , to_char(InTime,'hh:mi AM') ||' ~ '||to_char(OutTime,'hh:mi AM') as InOutTime ");
                        break;
                    case 2://Sql
                        // Takes 8 characters starting at position 12 of each time value's text
                        // form, so that only part of the converted string is shown.
                        sb.Append(" , substring(convert(nvarchar,InTime),12,8)+' ~ '+ ");
                        sb.Append(" substring(convert(nvarchar,OutTime),12,8) as [InOutTime]");
                        break;
                    case 4://Mysql
                        sb.Append(" , concat(substring(convert(InTime,char),12,8),' ~ ',  ");
                        sb.Append(" substring(convert(OutTime,char),12,8)) as InOutTime ");
                        break;
                }
                
                sb.Append(" FROM Shifts WHERE 1=1 ");
                if (strCallFrom == "Shift Change")
                {
                    if (!mEdit)
                    {
                        sb.Append(" AND IsAvlShiftChange=1 ");
                    }
                }
                if (IsSetupOpted)
                {
                    // This is the only placeholder the method can add, so the single emp_code
                    // parameter is bound only on this path.
                    sb.Append(" And ShiftId In (Select ShiftId From EmployeeShiftsView Where emp_code = ?) ");
                    mCmd.Parameters.Clear();
                    mCmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;
                }
                // mFilterCond is appended last, so it must be empty or start with AND.
                sb.Append(mFilterCond);

                mCmd.CommandText = sb.ToString();
                
                DataTable dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters));
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the emp_code values that EmployeeShiftsView lists for one shift, or null on
        /// error.
        /// </summary>
        public DataTable GetShiftWiseEmployee(int shiftid)
        {
            try
            {
                sb = new StringBuilder();
                OleDbCommand mCmd = null;
                BraneBex.GetCommand(ref mCmd);

                sb.Append(" Select emp_code From EmployeeShiftsView Where shiftid = ? ");

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@shiftid", OleDbType.Integer).Value = shiftid;

                DataTable dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters));
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region Common Functions
        /// <summary>
        /// Returns the next free OrderNo for a shift, which is the current maximum plus one.
        /// Convert.ToString turns a database null into an empty string, and Conversion.Val turns
        /// that into 0. A shift with no rules therefore gets 1, and one whose maximum is 4 gets 5.
        /// It returns 0 on error. This version gets its own command and reads outside any
        /// transaction.
        /// </summary>
        public int getMaxOrderId(int shiftid)
        {
            DbDataReader dr = null; int mOrderID = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = "Select max(OrderNo) OID  from  ShiftAdditionalRules where shiftid=?";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@shiftid", OleDbType.Integer).Value = shiftid;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        mOrderID = Convert.ToInt32(Conversion.Val(Convert.ToString(dr[0])));                          
                    }
                    dr.Close();
                }
                return (mOrderID + 1);
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }           
        }
        /// <summary>
        /// Same calculation as the overload above, but it reuses the caller's command and reads
        /// through objDB.TransReader. CopyShiftAdditionalRules relies on this to see the rules it
        /// has just inserted inside its open transaction. The parameter hides the mCmd1 field, so
        /// every use here refers to the caller's command.
        /// </summary>
        public int getMaxOrderId(int shiftid, ref OleDbCommand mCmd1)
        {
            DbDataReader dr = null; int mOrderID = 0;
            try
            {
                mCmd1.CommandText = "Select max(OrderNo) OID  from  ShiftAdditionalRules where shiftid=?";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@shiftid", OleDbType.Integer).Value = shiftid;
                dr = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        mOrderID = Convert.ToInt32(Conversion.Val(Convert.ToString(dr[0])));
                    }
                    dr.Close();
                }
                return (mOrderID + 1);
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Deletes every additional rule of pShiftId outside any transaction. It returns true even
        /// when the shift has no rules, and false only on an exception.
        /// </summary>
        public bool DeleteAddShiftRulesByShiftWise(int pShiftId)
        {
            try
            {
                sb = new StringBuilder();
                sb.Append(" Delete From ShiftAdditionalRules ");
                sb.Append(" WHERE ShiftId=? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = pShiftId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #endregion
    }
}
