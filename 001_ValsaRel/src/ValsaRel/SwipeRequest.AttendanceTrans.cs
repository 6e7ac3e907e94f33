/*
 * Turns swipe requests into attendance data and manages their stored rows.
 * SaveSwipeRequestAttendanceTrans posts the request's in punch, out punch or both through
 * DailyAttendance. UpdateDailyAtten and SaveShiftTrans write DailyAtten and ShiftTrans through the
 * caller's OleDbCommand, and chkDailyAttenEntry reports whether a DailyAtten row exists and
 * whether it is locked. The two FillSwipeRequest overloads load the AttenSwipeTrans row chosen by
 * Transno into the object's properties, one directly and one through the approval workflow tables
 * for a given approver. DeleteSwipeRequest removes the request and its workflow log in one
 * transaction and then mails a revocation notice. Every method rebuilds the shared sb and mCmd1
 * members before use.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using ValsaRel;
using HRUserSetup;
using SpineWorkFlow;
using PelriZa.Interface;
using TorriTix;
using BridaFen;
using WebConnection;
using Microsoft.VisualBasic;
using System.Data.Common;

namespace ValsaRel
{
    public partial class SwipeRequest: IEmail
    {
        #region Class Methods

        private void SaveSwipeRequestAttendanceTrans(PayslipUserSetUp objsetup)
        {
            DailyAttendance obj = new DailyAttendance(mProvider);
            obj.EmpCode = this.EmpCode;
            obj.AttenDate = this.FromDate;
            // A null category type becomes an empty string, so Trim never sees null.
            obj.SwipeRequestUserAttenType = Convert.ToString(this.SwipeCategoryUserAttenType ?? "").Trim();
            obj.OfficeWork = "W";
            obj.Remark = this.Remark;
            obj.Appr_Remark = this.Appr_Remark;
            if (objsetup.SaveSwipeCatAsMachineName == "Y")
            {
                obj.UserMacName = this.mSwipeReqCatName;
            }

            if (objsetup.CaptureTemp == "Y")
            {
                obj.objAttenCaptureBodyTemp = new AttenCaptureBodyTemp();
                obj.objAttenCaptureBodyTemp.CaptureBodyTemp = true;
                obj.BodyTemp = BodyTemp;
            }
            else
            {
                obj.BodyTemp = decimal.Zero;
            }

            // With mode B both blocks run in order, in first and then out, and the fields set
            // above carry into both saves. Any other mode posts nothing.
            if (InOutMode == "I" || InOutMode == "B")
            {
                obj.UserIPAddress = this.DashboardLightIPAddress;
                obj.InOutType = "I";
                obj.EntryTime = InTime;
                obj.CalcDayInst_WebAtten = "Y";
                obj.SaveAttendenceNew();
            }

            if (InOutMode == "O" || InOutMode == "B")
            {
                obj.UserIPAddress = this.DashboardLightIPAddress;
                obj.InOutType = "O";
                obj.EntryTime = OutTime;
                obj.CalcDayInst_WebAtten = "Y";
                obj.SaveAttendenceNew();
            }
        }

        /// <summary>
        /// Marks the DailyAtten row of mEmp_Code on mFromDt as a locked, full present day and
        /// writes the requested punch times. It returns true when the statement ran and false on
        /// any exception. The time columns depend on mInOutMode, which must be I, O or B. The shift
        /// columns are added only when pUserSelectedAutoShiftId has a value.
        /// </summary>
        public bool UpdateDailyAtten(ref OleDbCommand mCmd1, DateTime mInTime, DateTime mOutTime, string isApproved, int mEmp_Code, DateTime mFromDt, DateTime? mToDt, String mInOutMode, int? pUserSelectedAutoShiftId)
        {
            try
            {
                // The in time takes its date from mFromDt and its clock time from InTime. For
                // example, a FromDate of day D with an InTime of 09:30 gives D 09:30.
                DateTime sInTime = new DateTime(mFromDt.Year, mFromDt.Month, mFromDt.Day, InTime.Hour, InTime.Minute, InTime.Second);
                // The out time takes its date from mToDt, so a request that runs past midnight can
                // end on a later day. For example, a ToDate of D+1 with an out time of 02:00 gives
                // D+1 02:00. mToDt must have a value: .Value on null throws, and the catch then
                // returns false.
                DateTime sOutTime = new DateTime(mToDt.Value.Year, mToDt.Value.Month, mToDt.Value.Day, mOutTime.Hour, mOutTime.Minute, mOutTime.Second);

                sb = new StringBuilder();
                sb.Append("Update DailyAtten set DayLock=1, DAType1='DP', UDAType1='DP', DailyAtten.Portion=1, DAType2='---', UDAType2='---', LateMark=0, LatemarkIn=0, LatemarkOut=0, InLateMark=0, OutLateMark=0, LateHrs=0 , ");
                if (mInOutMode == "I")
                {
                    sb.Append(" InTime=?, ");
                    sb.Append(" InTimeApprov=? ");
                }
                else if (mInOutMode == "O")
                {
                    sb.Append(" OutTime=?, ");
                    sb.Append(" OutTimeApprov=? ");
                }
                else if (mInOutMode == "B")
                {
                    sb.Append(" InTime=?, OutTime=?, InTimeApprov=?, OutTimeApprov=? ");
                }
                if (pUserSelectedAutoShiftId !=null)
                {
                    sb.Append(" ,ShiftId=?, ShiftInTime=?,ShiftOutTime=? ");
                }

                sb.Append(" ,BodyTemp = ? ");

                // DayLock=0 limits the update to unlocked rows, and the SET list sets DayLock=1,
                // so once a row has been updated a later call does not overwrite it.
                sb.Append(" where emp_code=? and Dt=? and DayLock=0 ");

                mCmd1.CommandText = sb.ToString();
                // OleDb binds ? placeholders by position, not by name. The parameters below must
                // therefore be added in the order the placeholders were appended: times, approval
                // flags, shift columns, BodyTemp, then emp_code and Dt.
                mCmd1.Parameters.Clear();

                if (mInOutMode == "I")
                {
                    mCmd1.Parameters.Add("@InTime", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@InTimeApprov", OleDbType.VarChar);
                    mCmd1.Parameters["@InTime"].Value = sInTime;
                    mCmd1.Parameters["@InTimeApprov"].Value = isApproved;
                }
                else if (mInOutMode == "O")
                {
                    mCmd1.Parameters.Add("@OutTime", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@OutTimeApprov", OleDbType.VarChar);
                    mCmd1.Parameters["@OutTime"].Value = sOutTime;
                    mCmd1.Parameters["@OutTimeApprov"].Value = isApproved;
                }
                else if (mInOutMode == "B")
                {
                    mCmd1.Parameters.Add("@InTime", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@OutTime", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@InTimeApprov", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@OutTimeApprov", OleDbType.VarChar);
                    mCmd1.Parameters["@InTime"].Value = sInTime;
                    mCmd1.Parameters["@OutTime"].Value = sOutTime;
                    mCmd1.Parameters["@InTimeApprov"].Value = isApproved;
                    mCmd1.Parameters["@OutTimeApprov"].Value = isApproved;
                }
                if (pUserSelectedAutoShiftId !=null)
                {
                    // The shift's own in and out times are read through CallFillShifts and stored
                    // next to its id.
                    Shifts objshift = new Shifts(mProvider);
                    objshift.CallFillShifts(Convert.ToInt32(pUserSelectedAutoShiftId),null,false);
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ShiftInTime", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@ShiftOutTime", BraneBex.OleDbDateTime());
                    mCmd1.Parameters["@ShiftId"].Value = pUserSelectedAutoShiftId;
                    mCmd1.Parameters["@ShiftInTime"].Value = objshift.InTime;
                    mCmd1.Parameters["@ShiftOutTime"].Value = objshift.OutTime;
                }

                mCmd1.Parameters.Add("@BodyTemp", OleDbType.Double); 
                mCmd1.Parameters["@BodyTemp"].IsNullable = true;
                // A temperature of zero or less is stored as NULL rather than 0.
                if (this.BodyTemp > decimal.Zero)
                {
                    mCmd1.Parameters["@BodyTemp"].Value = BodyTemp;
                }
                else
                {                   
                    mCmd1.Parameters["@BodyTemp"].Value = System.DBNull.Value;
                }

                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                // The row is matched on mFromDt, the request's start date, even when the out time
                // falls on mToDt.
                mCmd1.Parameters["@Dt"].Value = mFromDt;


                // The command is not executed directly; objDB.ExecTrans receives its text and
                // parameters, and the caller's command object is left holding them.
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                // The exception is discarded and not saved to this.ex, so callers see only false.
                return false;
            }
        }

        /// <summary>
        /// Creates or updates the ShiftTrans row for mEmp_Code effective on mEffectiveDate with
        /// shift mShiftId, and returns false on any exception. It first checks for a row with the
        /// same employee and date. It then issues either an INSERT with a new TransId or an UPDATE
        /// of that row.
        /// </summary>
        public Boolean SaveShiftTrans(ref OleDbCommand mCmd1, int mEmp_Code,int mShiftId,DateTime mEffectiveDate)
        {
            try
            {
                int pId = 0;
                Boolean exists = false;
                DbDataReader rd = null;
                
                sb = new StringBuilder();
                sb.Append(" SELECT TransId, emp_code FROM ShiftTrans ");
                sb.Append(" WHERE emp_code = ? AND Dt = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                mCmd1.Parameters["@Dt"].Value = mEffectiveDate;
                rd = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the presence of a row matters; the TransId and emp_code values read are not
                // used.
                if (rd.HasRows)
                {
                    exists = true;                   
                }
                // The reader is closed before the write is issued on the same command.
                rd.Close();
                sb.Clear();

                if (!exists)
                {
                    sb.Append(" INSERT INTO ShiftTrans");
                    sb.Append(" (ShiftId, SaturdayShiftId, UploadId, AltShiftDays, emp_code, Dt, TransId) ");
                    sb.Append(" VALUES ");
                    sb.Append(" (?, ?, ?, ?, ?, ?, ?) ");
                    // A new TransId comes from DbCommon.GetMaxID on ShiftTrans.TransId; the update
                    // path keeps the existing id.
                    pId = DbCommon.GetMaxID("ShiftTrans", "TransId",mProvider);
                }
                else
                {
                    sb.Append(" UPDATE ShiftTrans SET ");
                    sb.Append(" ShiftId = ?, SaturdayShiftId = ?, UploadId = ?, AltShiftDays = ? ");
                    sb.Append(" WHERE emp_code = ? AND Dt = ? ");
                }
                mCmd1.CommandText = sb.ToString();
                // Both statements take their parameters in the same order: ShiftId,
                // SaturdayShiftId, UploadId, AltShiftDays, emp_code, Dt. TransId comes last and
                // only for the INSERT, so one positional list serves both statements.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                mCmd1.Parameters.Add("@AltShiftDays", OleDbType.VarChar);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                if (!exists)
                {
                    mCmd1.Parameters.Add("@TransId", OleDbType.Integer);
                }
                mCmd1.Parameters["@UploadId"].IsNullable = true;
                mCmd1.Parameters["@ShiftId"].Value = mShiftId;
                // The Saturday shift is set to the same shift id, AltShiftDays to the fixed text
                // 7, and UploadId to NULL.
                mCmd1.Parameters["@SaturdayShiftId"].Value = mShiftId;
                mCmd1.Parameters["@UploadId"].Value = System.DBNull.Value; 
                mCmd1.Parameters["@AltShiftDays"].Value = "7";
                mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                mCmd1.Parameters["@Dt"].Value = mEffectiveDate;
                if (!exists)
                {
                    mCmd1.Parameters["@TransId"].Value = pId;
                }
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when a DailyAtten row exists for mEmpCode on mForDt, and copies its DayLock
        /// into mDayLock, writing 0 when the column is NULL. When there is no row, mDayLock keeps
        /// the value the caller passed. An exception also returns false, so a failure looks the
        /// same as a missing row.
        /// </summary>
        public Boolean chkDailyAttenEntry(int mEmpCode, DateTime mForDt, ref byte mDayLock)
        {
            DbDataReader rd=null;

            try
            {
                BraneBex.GetCommand(ref mCmd1); Boolean mAtten = false;
                sb = new StringBuilder();
                sb.Append("Select srno, DayLock from DailyAtten where emp_code=? and Dt=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mForDt;
                rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (rd.HasRows)
                {
                    mAtten = true;
                    if (rd.Read())
                    {
                        // Convert.ToString of DBNull gives an empty string, which is how a NULL
                        // DayLock is detected before the byte conversion.
                        if (Convert.ToString(rd["DayLock"]) != "") { mDayLock = Convert.ToByte(rd["DayLock"]); } else { mDayLock = 0; }
                    }
                }
                rd.Close();
                if (mAtten == false) { return false; } else { return true; }
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                // Closes the reader when an exception skipped the close above.
                if (rd != null)
                {
                    if (!rd.IsClosed) { rd.Close(); }
                }
            }
        }

        /// <summary>
        /// Loads the AttenSwipeTrans row whose TransNo equals Transno into this object's
        /// properties. Because empinfo is inner-joined, a request whose employee is missing returns
        /// no row, and every property then keeps its previous value. The left join keeps requests
        /// that have no category. Exceptions are stored in this.ex instead of being thrown.
        /// </summary>
        public void FillSwipeRequest()
        {
            DbDataReader rd = null;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT AttenSwipeTrans.Emp_code, App_date, FromDate, ");
                sb.Append(" InOutMode, InTime, OutTime, Remark, AppStatus, IsEditable,");
                sb.Append(" Appr_Id, Appr_Remark, Appr_Date, emp_t_code, emp_name, email, mob_tel, ");
                sb.Append(" AttenSwipeTrans.ReqType, AttenSwipeTrans.SwipeReqCategoryId, ");
                sb.Append(" AttenSwipeTrans.ShiftId_curr, AttenSwipeTrans.ShiftId_new, AttenSwipeTrans.UserAttenType, ");
                sb.Append(" AttenSwipeTrans.UserSelectedAutoShiftId, AttenSwipeTrans.ToDate ");
                sb.Append(" ,AttenSwipeTrans.DocName, SwipeReqCategoryName ");
                sb.Append(" ,BodyTemp ");
                sb.Append(" FROM AttenSwipeTrans INNER JOIN empinfo ");
                sb.Append(" on AttenSwipeTrans.Emp_code = empinfo.Emp_code LEFT JOIN SwipeReqCategory ");
                sb.Append(" on AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
                sb.Append(" WHERE TransNo = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                mCmd1.Parameters["@TransNo"].Value = Transno;
              
                rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                
                if (rd.HasRows)
                {
                    rd.Read();
                    // Conversion.Val parses the leading number of the text and gives 0 for an
                    // empty string, so a NULL column becomes 0 instead of throwing.
                    EmpCode = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["Emp_code"])));
                    App_date = Convert.ToDateTime(rd["App_date"]);
                    FromDate = Convert.ToDateTime(rd["FromDate"]); 
                    InOutMode = Convert.ToString(rd["InOutMode"]);
                    // InTime, OutTime and ToDate are converted directly, so a NULL in any of them
                    // throws and the rest of the row stays unloaded.
                    InTime = Convert.ToDateTime(rd["InTime"]);  
                    OutTime = Convert.ToDateTime(rd["OutTime"]);                   
                    Remark = Convert.ToString(rd["Remark"]);
                    AppStatus = Convert.ToString(rd["AppStatus"]);
                    IsEditable = Convert.ToString(rd["IsEditable"]);
                    Appr_Id = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["Appr_Id"])));
                    Appr_Remark = Convert.ToString(rd["Appr_Remark"]);
                    // Empty text means the column is NULL, so Appr_Date becomes null.
                    if (Convert.ToString(rd["Appr_Date"]) == "") { Appr_Date = null; } else { Appr_Date = Convert.ToDateTime(rd["Appr_Date"]); }  
                    EmpName_WF = Convert.ToString(rd["emp_name"]);
                    EmpTcode_WF = Convert.ToString(rd["emp_T_code"]);
                    EmpEmail_WF = Convert.ToString(rd["email"]);
                    EmpMobile_WF = Convert.ToString(rd["mob_tel"]);
                    SwipeReqType = Convert.ToByte(Conversion.Val(Convert.ToString(rd["ReqType"])));
                    SwipeReqCatId = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["SwipeReqCategoryId"])));
                    ShiftId_curr = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["ShiftId_curr"])));
                    ShiftId_new = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["ShiftId_new"])));
                    // ReqType 2 sets mRequestForShift to true, but no other type sets it back to
                    // false; ResetFields clears it.
                    if (SwipeReqType == 2) { mRequestForShift = true; }
                    SwipeCategoryUserAttenType = Convert.ToString(rd["UserAttenType"]);
                    
                    if(rd["UserSelectedAutoShiftId"] == System.DBNull.Value)
                        mUserSelectedAutoShiftId = null;
                    else
                        mUserSelectedAutoShiftId = Convert.ToInt32(rd["UserSelectedAutoShiftId"]);
                    ToDate = Convert.ToDateTime(rd["ToDate"]);
                    DocName = Convert.ToString(rd["DocName"]);
                    SwipeCategoryName = Convert.ToString(rd["SwipeReqCategoryName"]);
                    // A NULL or empty BodyTemp becomes 0 through Conversion.Val.
                    BodyTemp = Convert.ToDecimal(Conversion.Val(Convert.ToString(rd["BodyTemp"])));
                }
                rd.Close();
                
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                if (rd != null) { if (!rd.IsClosed) rd.Close(); }
            }
        }

        /// <summary>
        /// Loads the same request as the parameterless overload, but through the approval workflow,
        /// keeping only Swipe-module log entries where mAppr_Emp_Code is the approver. The approver
        /// id and remark come from WorkFlow_Log rather than from the request row.
        /// UserSelectedAutoShiftId, DocName, category name and BodyTemp are not read. The
        /// comma-separated FROM list acts as a set of inner joins, and when several rows match only
        /// the first is read.
        /// </summary>
        public void FillSwipeRequest(int mAppr_Emp_Code)
        {
            DbDataReader rd=null;

            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT AttenSwipeTrans.Emp_code, AttenSwipeTrans.App_date, FromDate, ");
                sb.Append(" InOutMode, InTime, OutTime, Remark, AppStatus, IsEditable, ");
                sb.Append(" Appr_Id, Appr_Remark, Appr_Date, emp_t_code, emp_name, email, mob_tel, ");
                sb.Append(" AttenSwipeTrans.ReqType, AttenSwipeTrans.SwipeReqCategoryId, ");
                sb.Append(" AttenSwipeTrans.ShiftId_curr, AttenSwipeTrans.ShiftId_new, ");
                sb.Append(" WorkFlow_Log.Apr_Emp_Code, WorkFlow_Log.Feedback_Apr, WorkFlow_Log.Action_ID, AttenSwipeTrans.UserAttenType, ");
                sb.Append(" AttenSwipeTrans.ToDate ");
                sb.Append(" FROM AttenSwipeTrans, empinfo, WorkFlow_Log, WorkflowEmpinfo, WorkFlow_Rule ");
                sb.Append(" WHERE AttenSwipeTrans.Emp_code = empinfo.Emp_code ");
                sb.Append(" AND AttenSwipeTrans.TransNo = WorkFlow_Log.App_ID ");
                sb.Append(" AND WorkflowEmpinfo.emp_code = WorkFlow_Log.emp_code ");
                sb.Append(" AND WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                sb.Append(" AND WorkflowEmpinfo.apr_level_id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" AND WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                sb.Append(" AND WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                sb.Append(" AND TransNo = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                // The module id is the integer value of WorkFlowRules.Modules.Swipe and fills the
                // first placeholder.
                mCmd1.Parameters["@WorkModule_ID"].Value = (int)WorkFlowRules.Modules.Swipe;
                mCmd1.Parameters["@Apr_Emp_Code"].Value = mAppr_Emp_Code;
                mCmd1.Parameters["@TransNo"].Value = Transno;
                
                rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (rd.HasRows)
                {
                    rd.Read();
                    EmpCode = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["Emp_code"])));
                    App_date = Convert.ToDateTime(rd["App_date"]);
                    FromDate = Convert.ToDateTime(rd["FromDate"]);
                    InOutMode = Convert.ToString(rd["InOutMode"]);
                    InTime = Convert.ToDateTime(rd["InTime"]);
                    OutTime = Convert.ToDateTime(rd["OutTime"]);
                    Remark = Convert.ToString(rd["Remark"]);

                    // The workflow action maps to a status letter: 0 gives I, 2 gives A, 3 gives R
                    // and 4 gives L. Any other action, such as 1, leaves AppStatus as it was.
                    if (Conversion.Val(Convert.ToString(rd["Action_ID"])) == 0) { AppStatus = "I"; }
                    else if (Conversion.Val(Convert.ToString(rd["Action_ID"])) == 2) { AppStatus = "A"; }
                    else if (Conversion.Val(Convert.ToString(rd["Action_ID"])) == 3) { AppStatus = "R"; }
                    else if (Conversion.Val(Convert.ToString(rd["Action_ID"])) == 4) { AppStatus = "L"; }
                    
                    IsEditable = Convert.ToString(rd["IsEditable"]);
                    Appr_Id = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["Apr_Emp_Code"])));
                    Appr_Remark = Convert.ToString(rd["Feedback_Apr"]);
                    if (Convert.ToString(rd["Appr_Date"]) == "") { Appr_Date = null; } else { Appr_Date = Convert.ToDateTime(rd["Appr_Date"]); }
                    EmpName_WF = Convert.ToString(rd["emp_name"]);
                    EmpTcode_WF = Convert.ToString(rd["emp_T_code"]);
                    EmpEmail_WF = Convert.ToString(rd["email"]);
                    EmpMobile_WF = Convert.ToString(rd["mob_tel"]);
                    SwipeReqType = Convert.ToByte(Conversion.Val(Convert.ToString(rd["ReqType"])));
                    SwipeReqCatId = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["SwipeReqCategoryId"])));
                    ShiftId_curr = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["ShiftId_curr"])));
                    ShiftId_new = Convert.ToInt32(Conversion.Val(Convert.ToString(rd["ShiftId_new"])));
                    if (SwipeReqType == 2) { mRequestForShift = true; }
                    SwipeCategoryUserAttenType = Convert.ToString(rd["UserAttenType"]);
                    ToDate = Convert.ToDateTime(rd["ToDate"]);
                }
                rd.Close();
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                if (rd != null) { if (!rd.IsClosed) rd.Close(); }
            }
        }

        /// <summary>
        /// Deletes request Transno and its workflow log in one transaction, then, if enabled, mails
        /// a revocation notice to every address returned for the request. Returns true once the
        /// transaction commits, even if mailing fails later. Returns false, after a rollback, when
        /// either delete fails.
        /// </summary>
        public Boolean DeleteSwipeRequest(Boolean isCallFromShiftChange = false)
        {
            int empcode = 0; int appr_user_id = 0; string fromDate = ""; string SwpReason = "";
            DataSet ds = null;
            bool mCommitted = false;
            // Employee, approver, date and reason are fetched before the delete, because the row
            // they come from is gone afterwards. This call sits outside the try, so its exceptions
            // reach the caller.
            ds = GetEmp_ApprDetails(Transno, ref empcode, ref  appr_user_id, ref  fromDate, ref SwpReason, isCallFromShiftChange);

            BraneBex.GetCommand(ref mCmd1);
            try
            {

                mCmd1.CommandText = "Delete from AttenSwipeTrans Where TransNo = ? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                mCmd1.Parameters["@TransNo"].Value = Transno;
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objWorkflow = new WorkFlowRules(objDB, mProvider);
                // The commit depends on DeleteWorkFlowLog returning true; false rolls back the
                // AttenSwipeTrans delete as well.
                if (objWorkflow.DeleteWorkFlowLog((int)WorkFlowRules.Modules.Swipe, Transno) == true)
                {
                    objDB.CommitTrans(true);
                    // mCommitted lets the catch tell a failure during mailing, when the data is
                    // already deleted, apart from a failure before the commit.
                    mCommitted = true;
                    PayslipUserSetUp objsetup = new PayslipUserSetUp(mProvider);
                    objsetup.GetOtherWebUserSetup();
                    objsetup.GetAttenSett();
                    // Only the setting value 1 sends mail.
                    if (objsetup.SwipeRevokeMail == "1")
                    {
                        EmpInfo objempinfo = new EmpInfo(mProvider);
                        objempinfo.CallFill_EmpInfo(empcode);
                        // fromDate is reused to hold the message sentence. The two wordings differ
                        // only in whether the word request follows the reason.
                        if(isCallFromShiftChange == false)
                            fromDate = " had applied an application for " + SwpReason + " request for the date " + fromDate + "<br />has now been revoked.";
                        if(isCallFromShiftChange == true)
                            fromDate = " had applied an application for " + SwpReason + " for the date " + fromDate + "<br />has now been revoked.";
                        string mailbody = GlobalFunctions.GetEmailTemplate(SwpReason, objempinfo.EmpName + " - " + objempinfo.EmpTCode, fromDate, objsetup.MailUrl, "", "", compName, "Delete");
                        if (ds != null)
                        {
                            if (ds.Tables.Count > 0)
                            {
                                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                {
                                    String ToEmailAdd = string.Empty;
                                    ToEmailAdd = Convert.ToString(ds.Tables[0].Rows[i]["Email"]);
                                    // Each recipient gets a separate mail. The sender is the
                                    // administrator address when one is set, and otherwise the
                                    // employee's own address.
                                    GlobalFunctions.SendEMail((objsetup.AdminEmailAdd != "" ? objsetup.AdminEmailAdd : objempinfo.EmailAdd), ToEmailAdd, objempinfo.EmpName + " " + objempinfo.EmpTCode + " Application Revoked", mailbody, true);
                                }
                            }
                        }
                    }
                }
                else
                {
                    objDB.RollbackTrans(true);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                if (mCommitted)
                {
                    // The deletion is already committed, so an error while mailing is kept in
                    // this.ex but the method still returns true.
                    return true;
                }
                objDB.RollbackTrans(true);
                return false;
            }
            finally
            {
            }
        }

        #endregion
    }
}
