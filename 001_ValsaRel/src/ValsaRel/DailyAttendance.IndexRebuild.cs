/*
 * Keeps attendance data in the SQL Server database in order. It rebuilds the indexes on a fixed
 * list of tables, rejects a mobile in/out punch and can e-mail the employee about it, and updates
 * one employee's daily muster row. All three methods share the instance fields sb and mCmd1. Each
 * call prepares mCmd1 through BraneBex.GetCommand, builds SQL text in sb, and hands mCmd1's
 * CommandText and Parameters to objDB.ExecNonQuery. Because these fields are shared, two of these
 * methods must not run at the same time on one instance. Exceptions raised inside each try become
 * a false result, and UpdateAttenMusterData also keeps the exception in
 * GlobalFunctions.gException.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Text;
using TorriTix;
using System.Data.SqlClient;
using System.Linq;
using SpineWorkFlow;
using WebConnection;
using BridaFen;


namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Rebuilds every index on dbo.&lt;tableName&gt; with SQL Server's ALTER INDEX ALL ...
        /// REBUILD and reports whether the statement ran without an exception. The table name goes
        /// straight into the statement text, so it must name an existing table in the dbo schema,
        /// as the fixed names in TableList do.
        /// </summary>
        bool RebuildIndex(string tableName)
        {
            // This call sits outside the try, so an exception from GetCommand reaches the caller
            // instead of producing false.
            BraneBex.GetCommand(ref mCmd1);
            // sb is a shared field, and replacing it here discards whatever SQL text a previous
            // call left in it.
            sb = new StringBuilder();
            try
            {

                // For tableName "Holidays" the finished text is " alter index all on dbo.Holidays
                // Rebuild ". SQL Server ignores the leading and trailing spaces.
                sb.Append(" alter index all on dbo." + tableName);
                sb.Append(" Rebuild ");

                mCmd1.CommandText = sb.ToString();
                // The statement has no ? placeholders, so it needs no parameter values.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception)
            {

                // Every exception maps to false whatever its cause, so callers cannot tell a
                // missing table from a connection failure.
                return false;
            }
        }

        /// <summary>
        /// Calls RebuildIndex once for each table below, in the listed order, and returns true if
        /// at least one rebuild succeeded. A failure on one table never stops the calls for the
        /// rest. For example, if only "Holidays" rebuilds and every other call fails, the result is
        /// still true. False comes back only when every call returned false.
        /// </summary>
        private bool TableList()
        {
            // Starts false and only ever changes to true, so a later failure cannot undo an
            // earlier success.
            bool blnReturn = false;

            #region Table List

            // Each block is independent. Adding a table means adding one more call with the exact
            // dbo table name, and removing one means dropping its block. Each rebuild finishes its
            // own statement through objDB before the next call starts.
            if (RebuildIndex("UserSetup"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("user_info"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("users"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("rights"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("rights1"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpGroup"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpUnit"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpCategory"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("empgrade"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("StateMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("empbranch"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("empdept"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("desigmaster"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("divisionMaster"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("UnionMaster"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("setup"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Holidays"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("BankMaster"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Incremmaster"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("empinfo"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("empuserlogin"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Pfnominee"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("policies"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("pre_exp"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("relinorg"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("socialresp"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("sureties"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("familymem"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("liabilities"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("bankdetail"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TaxProjHis"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("uploadbatch"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("leave_info"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("leave_mast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Leavetrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("lev_det"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("col_mast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("emppay"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("emppayhis"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("slab_mast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("stdreim"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("reim_mas"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("reim_trans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("loanDist"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("loanType"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("emploan"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("loantrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("loanprop"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("loanproptrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("bankstatmast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("month"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("atten"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("atten1"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("suplimen"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Achievements"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Appraisal"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("AppraisalEntry"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("AppraisalTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("job_profile"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Offence"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Medical"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("PersonalDetail"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Qualification"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Rebate"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Recruitment"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("RefInfo"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Prevsal"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("training"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpTransfer"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("promot"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("depttrf"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("desigtrf"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("divisiontrf"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Articles"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("ArticlesTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("shifts"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("ShiftTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("vehiclemast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Latemark"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Leave_rule"))
            {
                blnReturn = true;
            }

            // Apart from letter case, this name matches the Attendence table that
            // RejectMobileIORequest updates. DailyAtten, a few lines down, is the table
            // UpdateAttenMusterData writes. Both tables therefore get their indexes rebuilt here.
            if (RebuildIndex("attendence"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("DailyAtten"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("MonthlyAtten"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("stdcost"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("CostMaster"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("CostTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Cumulative"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("expenses"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("OtherExpense"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("ExpenseDetail"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Expensetrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form12BA"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form16"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form16a"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form16b"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form24"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form3a"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form5a"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form3areport"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form6_info"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("PFtrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("GatePass"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Mukadam"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("set_mas"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("set_det"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TaxSlab"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("perk_mast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("std_ded"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Reminder"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("miscrep"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Scheduler"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("stdNotes"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("SummaryTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("GradeSummary"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("BranchSummary"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("DeptSummary"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("DivisionSummary"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("PFChallan"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("ESICChallan"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpRequest"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("data_vouchentry"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("datano"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("dailylock"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("setno"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("vouchno"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("vouchentry"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TaxProj"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("atten_break"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("col_mast_grbr"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("col_mast_grdept"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("empoff"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form12BAQ"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form16d"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("form16Q"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Form24Q"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("HouseMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("HouseTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("leave_apply"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("letters"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("LTATrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("std_setup"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("VehicleTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("batchmast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("formsetup"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Milestonemast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Milestonerest"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpMilestone"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("CompPolicyDocs"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("PollMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("WebReimMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("MealMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("AppraisalPeriod"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("GoalMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("AppraisalMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("AppraisalValues"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("AppraisalStatus"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("PMSCategory"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("VisaMaster"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpLang"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("SkillMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpSkill"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("ProcessFlow"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("ProcessFlowTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("UserLoginLog"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("SemiCol_Mast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TanMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TanTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("DayWisePropSum"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("OrgChart"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("GroupMultiMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Atten_Basket"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("FieldRange"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("MISMasterDef"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("MISMasterValue"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("MISMasterTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmppayHisArrears"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TRAININGMAST"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TRAININGTRANS"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("LeaveAppRule"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpExitReq"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("HRQueryMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("VisiterLog"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("RequestCategory"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("RequestTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("WebUserGroup"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("AppraisalSubmit"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Action_Mast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Aprlevel_Mast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("WebSetUp"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("WorkFlow_Rule"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("WorkFlow_EmpInfo"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("WorkFlow_Log"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TravelExpenseMast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TravelExpenseTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("WorkLoad_Mast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("WorkLoad_Trans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("PollTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("UserLog_His"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("AttenSwipeTrans"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("TaxRates"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("Controlmast"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpDegree"))
            {
                blnReturn = true;
            }

            if (RebuildIndex("EmpUniversity"))
            {
                blnReturn = true;
            }

            #endregion

            // True means at least one listed table was rebuilt, not that all were, and nothing
            // records which tables failed.
            return blnReturn;
        }

        /// <summary>
        /// Marks one mobile punch as rejected and, when SendEmail is true, e-mails the employee
        /// about it. The row is found by pSrNo, pEmpCode and EntryDateTime together. pAprCode is
        /// stored as a value, and pIOFlag only chooses the wording of the mail. Returns true when
        /// the update and any mail step finished without an exception, and false otherwise.
        /// </summary>
        public bool RejectMobileIORequest(int pSrNo, int pEmpCode, DateTime EntryDateTime, string pIOFlag, int pAprCode, bool SendEmail, string Remark = "")
            {
            try
            {
                // The builder and the command are prepared inside the try. Unlike in the other two
                // methods, a failure while preparing them also returns false.
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                // Both OriIn_out and in_out are set to "X", which overwrites the stored and the
                // original in/out flags alike. Afterwards only the caller's pIOFlag says which
                // direction the punch had.
                sb.Append(" UPDATE Attendence Set OriIn_out=?, AprCode=?, AprDateTime=?, in_out = ? ");
                sb.Append(", MobApprRemark=? ");
                sb.Append(" WHERE SrNo = ? AND Emp_code = ? AND EntryDateTime = ? ");

                mCmd1.CommandText = sb.ToString();

                // OleDb binds ? placeholders by position, not by name. The Add calls must
                // therefore follow the order of the ? marks: four SET values, then the remark,
                // then SrNo, Emp_code and EntryDateTime. The names given here are labels only, and
                // reordering the calls would write values into the wrong columns.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@OrgInOutFlag", OleDbType.VarChar).Value = "X";
                mCmd1.Parameters.Add("@AprCode", OleDbType.Integer).Value = pAprCode;
                // The approval time is taken from GlobalFunctions.getDateTimeNow when the update
                // runs, not from EntryDateTime.
                mCmd1.Parameters.Add("@AprDateTime", OleDbType.DBTimeStamp).Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters.Add("@inoutFlag", OleDbType.VarChar).Value = "X";
                mCmd1.Parameters.Add("@MobApprRemark", OleDbType.VarChar).Value = Remark;

                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = pSrNo;
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = pEmpCode;
                // EntryDateTime is compared as a full timestamp, so it must equal the stored value
                // for the row to match.
                mCmd1.Parameters.Add("@EntryDateTime", OleDbType.DBTimeStamp).Value = EntryDateTime;

                // The value ExecNonQuery returns is ignored. If no row matches the three keys, the
                // method still sends the mail and returns true.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                //--Send Email
                if (SendEmail)
                {
                    string strTo = "";
                    string strBody = "";
                    string strInOutMode = "";
                    string strCaption = "";
                    string strTopMessage = "";

                    string strMailUrl = "";
                    string strAdminMailAdd = "";

                    // strFooterMessage is never assigned, so the template always receives an empty
                    // footer.
                    string strFooterMessage = "";

                    //Get User Setup
                    HRUserSetup.PayslipUserSetUp objUserSetup = new HRUserSetup.PayslipUserSetUp(mProvider);
                    // MailUrl and AdminEmailAdd are read only after both setup loads have run on
                    // objUserSetup.
                    objUserSetup.WebUserSetup();
                    objUserSetup.GetOtherWebUserSetup();

                    strMailUrl = objUserSetup.MailUrl;

                    // When AdminEmailAdd is empty, strAdminMailAdd keeps its empty start value,
                    // and that empty value is passed to SendEMail as the first argument.
                    if (objUserSetup.AdminEmailAdd != "")
                    {
                        strAdminMailAdd = objUserSetup.AdminEmailAdd;
                    }
                    
                    BridaFen.EmpInfo objEmp = new BridaFen.EmpInfo(mProvider);
                    // Loads the employee by pEmpCode; the recipient is whatever EmailAdd holds
                    // after CallFill_EmpInfo.
                    objEmp.CallFill_EmpInfo(pEmpCode);
                    strTo = objEmp.EmailAdd;
                    

                    // Only "I" and "O" are recognised, and the comparison is case-sensitive. Any
                    // other flag, including "i" or null, leaves strInOutMode empty. The caption
                    // then becomes "Mobile Mark " and the subject "Mobile Mark  status." with a
                    // double space.
                    if (pIOFlag == "I")
                    {
                        strInOutMode = "In";

                    }
                    else if (pIOFlag == "O")
                    {
                        strInOutMode = "Out";

                    }

                    strCaption = "Mobile Mark " + strInOutMode;


                    // Reusing sb works because its SQL text was already copied into
                    // mCmd1.CommandText and executed. Clearing it does not touch the command.
                    sb.Clear();
                    sb.Append("Your Mobile <b> Mark ");
                    sb.Append(strInOutMode);
                    sb.Append(" </b> has been rejected.<br /> For Date And Time : <b> ");
                    // EntryDateTime is already a DateTime, so the conversions leave it unchanged.
                    // The format gives a two-digit day, an abbreviated month name, a two-digit
                    // year and a 12-hour time with an AM/PM marker. Month and AM/PM names come
                    // from the current culture.
                    sb.Append(Convert.ToString(Convert.ToDateTime(EntryDateTime).ToString("dd-MMM-yy hh:mm tt")));
                    sb.Append("</b>.<br />");

                    // The remark is added only when it is non-empty. With the default "" the
                    // message ends after the date line.
                    if (Remark != "")
                    {
                        sb.Append(" Remark : ");
                        sb.Append(Remark);
                    }

                    strTopMessage = sb.ToString();

                    // The caption and the top message carry the content, strMailUrl is passed
                    // through from the web user setup, and empty strings fill the remaining slots.
                    strBody = GlobalFunctions.GetEmailTemplate(strCaption, "", strTopMessage, strMailUrl, "", "", strFooterMessage, "");
                    // The subject repeats the in/out mode, for example "Mobile Mark Out status."
                    // when pIOFlag is "O".
                    GlobalFunctions.SendEMail(strAdminMailAdd, strTo, "Mobile Mark " + strInOutMode +
                        " status.", strBody, true);
                }


                // Reached only after the update and, when requested, the mail calls have returned
                // without an exception.
                return true;
            }
            catch (Exception)
            {
                // A failure in the mail step also lands here. False therefore does not mean the
                // row is unchanged, because the update had already run before the mail was built.
                return false;
            }
        }

        /// <summary>
        /// Updates one employee's DailyAtten row for one date. VehicleID is always set, plus
        /// whatever extra SET assignments the caller supplies in sbAfFLags. The values come from
        /// the instance members VehicleId, AF1 to AF10, EmpCode and AttenDate, which must be set
        /// before the call. True means only that no exception occurred. With CheckDaylok true and
        /// the day locked, the method returns true although no row is updated.
        /// </summary>
        public bool UpdateAttenMusterData(string sbAfFLags, ref int UpdateCount, bool CheckDaylok)
        {
            // This call is outside the try, so a failure in GetCommand reaches the caller and
            // gException is not set.
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                sb = new StringBuilder();

                sb.Append(" UPDATE DailyAtten SET VehicleID = ? ");

                // sbAfFLags is placed between "VehicleID = ?" and the WHERE clause, so it must
                // start with a comma. It needs exactly one ? per non-empty AF field, in
                // AF1-to-AF10 order. For example, with only AF2 and AF5 set it needs two ? marks:
                // the first receives AF2 and the second AF5.
                if (sbAfFLags != "")
                {
                    sb.Append(sbAfFLags);
                }

                sb.Append(" WHERE emp_code = ? AND Dt = ? ");

                // With CheckDaylok true, rows whose DayLock is not 0 are left untouched. With
                // false, the lock is ignored and locked days are updated too.
                if (CheckDaylok)
                {
                    sb.Append(" AND DayLock = 0 ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Parameters go in the order of the ? marks: VehicleID first, then the AF values,
                // then emp_code and Dt to match the WHERE clause. OleDb matches them by position
                // only.
                mCmd1.Parameters.Add("@VehicleID", OleDbType.Integer);
                mCmd1.Parameters["@VehicleID"].Value = VehicleId;

                //--Append AF                
                if ((AF1 != "") && AF1 != null)
                {
                    mCmd1.Parameters.Add("@AF1", OleDbType.Double);
                    mCmd1.Parameters["@AF1"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF1));
                }
                // AF2 to AF10 follow the same rule, each adding a parameter only when its text is
                // non-empty. The number of parameters added here must equal the ? marks in
                // sbAfFLags.
                if ((AF2 != "") && AF2 != null)
                {
                    mCmd1.Parameters.Add("@AF2", OleDbType.Double);
                    mCmd1.Parameters["@AF2"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF2));
                }
                if ((AF3 != "") && AF3 != null)
                {
                    mCmd1.Parameters.Add("@AF3", OleDbType.Double);
                    mCmd1.Parameters["@AF3"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF3));
                }
                if ((AF4 != "") && AF4 != null)
                {
                    mCmd1.Parameters.Add("@AF4", OleDbType.Double);
                    mCmd1.Parameters["@AF4"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF4));
                }
                if ((AF5 != "") && AF5 != null)
                {
                    mCmd1.Parameters.Add("@AF5", OleDbType.Double);
                    mCmd1.Parameters["@AF5"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF5));
                }
                if ((AF6 != "") && AF6 != null)
                {
                    mCmd1.Parameters.Add("@AF6", OleDbType.Double);
                    mCmd1.Parameters["@AF6"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF6));
                }
                if ((AF7 != "") && AF7 != null)
                {
                    mCmd1.Parameters.Add("@AF7", OleDbType.Double);
                    mCmd1.Parameters["@AF7"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF7));
                }
                if ((AF8 != "") && AF8 != null)
                {
                    mCmd1.Parameters.Add("@AF8", OleDbType.Double);
                    mCmd1.Parameters["@AF8"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF8));
                }
                if ((AF9 != "") && AF9 != null)
                {
                    mCmd1.Parameters.Add("@AF9", OleDbType.Double);
                    mCmd1.Parameters["@AF9"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF9));
                }
                if ((AF10 != "") && AF10 != null)
                {
                    mCmd1.Parameters.Add("@AF10", OleDbType.Double);
                    mCmd1.Parameters["@AF10"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(AF10));
                }

                // These are added after the AF values because emp_code and Dt come after the SET
                // list in the statement. Their values are assigned after adding, which does not
                // change their position.
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);

                mCmd1.Parameters["@EmpCode"].Value = EmpCode;
                mCmd1.Parameters["@Dt"].Value = AttenDate;

                // UpdateCount is written only here. If ExecNonQuery throws, it keeps the value the
                // caller passed in.
                UpdateCount = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception ex)
            {
                // The exception is kept in GlobalFunctions.gException so that a caller who gets
                // false can read the cause.
                GlobalFunctions.gException = ex;
                return false;
            }
        }

    }
}
