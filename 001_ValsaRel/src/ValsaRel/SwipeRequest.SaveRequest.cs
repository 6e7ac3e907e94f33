/*
 * Saves an employee's attendance request (swipe, regularization, shift change or OD) to
 * AttenSwipeTrans and moves it through the approval workflow. SaveSwipeRequest builds a positional
 * OleDb INSERT or UPDATE on mCmd1 and opens a transaction on objDB. Dashboard-lite entries are
 * committed at once; all other requests pass Transno to a WorkFlowRules object that logs the
 * stage. When the workflow reports completion, the row is stamped and attendance or shift data are
 * updated in the same transaction before the commit. After the commit, e-mail, SMS and WhatsApp
 * messages go to the pending approvers or to the employee; failures there are kept in ex and never
 * undo the save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;

namespace ValsaRel
{
    public partial class SwipeRequest: SpineWorkFlow.IEmail
    {
        /// <summary>
        /// Returns true once the data are committed. It also returns true when an exception is
        /// thrown after the commit. It returns false after a rollback, which happens when the
        /// workflow log fails, the shift or attendance save fails, or an exception is thrown before
        /// the commit. IsLapsed skips building and running the AttenSwipeTrans statement, so only
        /// the workflow log and the notifications run for the existing Transno. HRFinalAction is
        /// passed to AddWorkflowLog and suppresses the "[Auto escalated]" tag in message subjects.
        /// </summary>
        public bool SaveSwipeRequest(bool IsLapsed = false,bool HRFinalAction=false)
        {
            // Only types 0 and 3 look up the category name here. Other types keep whatever
            // mSwipeReqCatName already holds, and that value is still used in the same-stage
            // approver e-mail.
            if (SwipeReqType == 0 || SwipeReqType == 3)
            {
                mSwipeReqCatName = GetSwipeReqCatName(SwipeReqCatId);
            }

            int mMaxStage = 0;
            int mStatusCode = 0;
            string mStatMsg = "";
            // mSaveAttenAppSwip and mSaveShiftTransNew together decide commit versus rollback.
            // mSaveShiftTrans only records the result of the recalculation that runs after the
            // commit.
            bool mSaveAttenAppSwip = true;
            bool mSaveShiftTrans = true;
            bool mSaveShiftTransNew = true;
            // Tells the catch block whether the transaction was already committed, so a late
            // exception does not trigger a rollback.
            bool mCommitted = false;
            sb = new StringBuilder();

            // Both times are moved to the fixed date 1900-01-01 so that only the time of day
            // reaches the timestamp columns. For example, an InTime of 09:15:30 on any day becomes
            // 1900-01-01 09:15:30, and its TimeSpan twin becomes 09:15:30 for the Access time
            // column.
            DateTime mInTime = new DateTime(1900, 1, 1, InTime.Hour, InTime.Minute, InTime.Second);
            TimeSpan mInTime1 = new TimeSpan(InTime.Hour, InTime.Minute, InTime.Second);
            DateTime mOutTime = new DateTime(1900, 1, 1, OutTime.Hour, OutTime.Minute, OutTime.Second);
            TimeSpan mOutTime1 = new TimeSpan(OutTime.Hour, OutTime.Minute, OutTime.Second);

            // mCmd1 is filled by reference. It only carries CommandText and the Parameters
            // collection; objDB.ExecTrans runs them.
            WebConnection.BraneBex.GetCommand(ref mCmd1);

            StringBuilder Stb2 = new StringBuilder();


            try
            {


                // A lapsed call assumes the row already exists under Transno, so no statement is
                // built and nothing is executed against AttenSwipeTrans.
                if (!IsLapsed)
                {

                    ///======SWIPE REQUEST===//
                    /// 
                    if (Transno == 0)
                    {
                        // A Transno of 0 means a new request, so an INSERT is built. OleDb binds
                        // each ? by position, so the column list and the placeholder list must
                        // grow together. The optional shift pair and HODEmpCode are added to both
                        // lists under the same flags, giving 20 columns and 20 placeholders when
                        // neither flag is set.
                        sb.Append("Insert into AttenSwipeTrans (Emp_code, App_date, FromDate, InOutMode,");
                        sb.Append("InTime, OutTime, Remark, AppStatus, IsEditable,");
                        sb.Append("Appr_Id, Appr_Remark, Appr_Date, ReqType, SwipeReqCategoryId, UserAttenType, ");
                        if (mRequestForShift)
                        {
                            sb.Append(" ShiftId_curr, ShiftId_new, ");
                        }
                        sb.Append(" UserSelectedAutoShiftId,ToDate, ");
                        sb.Append(" DocName,BodyTemp,TransNo ");
                        if (IsCallFromHOD)
                        {
                            sb.Append(" ,HODEmpCode ");
                        }
                        sb.Append("  ");

                        sb.Append(" ) ");

                        sb.Append(" Values ");

                        sb.Append("(?, ?, ?, ?, ");
                        sb.Append(" ?, ?, ?, ?, ?, ");
                        sb.Append(" ?, ?, ?, ?, ?, ?, ");
                        if (mRequestForShift)
                        {
                            sb.Append(" ?, ?, ");
                        }
                        sb.Append(" ?, ?, ?,? ");
                        if (IsCallFromHOD)
                        {
                            sb.Append(", ? ");
                        }
                        sb.Append(" ,? ");
                        sb.Append(" ) ");

                        // The new key is taken from GetMaxID before the transaction begins. It is
                        // bound to the TransNo parameter and later passed to the workflow log as
                        // the request key.
                        Transno = WebConnection.DbCommon.GetMaxID("AttenSwipeTrans", "TransNo", mProvider);
                    }
                    else
                    {
                        // An existing Transno updates the same columns in the same order, with
                        // TransNo last in the WHERE clause. The parameter list built below serves
                        // both the INSERT and the UPDATE.
                        sb.Append("Update AttenSwipeTrans Set Emp_code=?, App_date=?, FromDate=?, InOutMode=?,");
                        sb.Append("InTime=?, OutTime=?, Remark=?, AppStatus=?, IsEditable=?,");
                        sb.Append("Appr_Id=?, Appr_Remark=?, Appr_Date=?, ReqType=?, SwipeReqCategoryId=?, UserAttenType = ? ");
                        if (mRequestForShift)
                        {
                            sb.Append(" , ShiftId_curr=?, ShiftId_new=? ");
                        }
                        sb.Append(" , UserSelectedAutoShiftId = ? ");
                        sb.Append(" , ToDate = ?, DocName = ? ");
                        sb.Append(" , BodyTemp = ? ");

                        sb.Append(" Where TransNo=? ");
                    }

                    // Parameters are added in placeholder order. Their names only serve as keys
                    // for the value assignments further down.
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@App_date", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@InOutMode", OleDbType.VarChar);
                    // Access receives DBTime parameters that carry TimeSpan values, while SQL
                    // Server, MySQL and Oracle receive DBTimeStamp parameters that carry the
                    // 1900-01-01 DateTime values. The value switch below lists the same engines.
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                            mCmd1.Parameters.Add("@InTime", OleDbType.DBTime);
                            mCmd1.Parameters.Add("@OutTime", OleDbType.DBTime);
                            break;

                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                        case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                            mCmd1.Parameters.Add("@InTime", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@OutTime", OleDbType.DBTimeStamp);
                            break;
                    }

                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Appr_Id", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Appr_Date", OleDbType.DBDate);
                    // IsNullable is set so that DBNull.Value can be assigned when there is no
                    // approval date.
                    mCmd1.Parameters["@Appr_Date"].IsNullable = true;
                    mCmd1.Parameters.Add("@ReqType", OleDbType.Integer);
                    mCmd1.Parameters.Add("@SwipeReqCategoryId", OleDbType.Integer);
                    mCmd1.Parameters["@SwipeReqCategoryId"].IsNullable = true;
                    mCmd1.Parameters.Add("@UserAttenType", OleDbType.VarChar);
                    mCmd1.Parameters["@UserAttenType"].IsNullable = true;
                    if (mRequestForShift)
                    {
                        mCmd1.Parameters.Add("@ShiftId_curr", OleDbType.Integer);
                        mCmd1.Parameters.Add("@ShiftId_new", OleDbType.Integer);

                        // The shift ids get their values right where they are created, because
                        // both are present only for shift requests.
                        mCmd1.Parameters["@ShiftId_curr"].Value = ShiftId_curr;
                        mCmd1.Parameters["@ShiftId_new"].Value = ShiftId_new;
                    }
                    mCmd1.Parameters.Add("@UserSelectedAutoShiftId", OleDbType.Integer);

                    mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);
                    mCmd1.Parameters["@ToDate"].IsNullable = true;

                    mCmd1.Parameters.Add("@DocName", OleDbType.VarChar);
                    mCmd1.Parameters["@DocName"].IsNullable = true;

                    mCmd1.Parameters.Add("@BodyTemp", OleDbType.Decimal);
                    mCmd1.Parameters["@BodyTemp"].IsNullable = true;

                    // TransNo comes after BodyTemp, matching its place in the INSERT column list
                    // and its place in the UPDATE WHERE clause.
                    mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);

                    if (IsCallFromHOD)
                    {
                        // HODEmpCode is added after TransNo, which matches the INSERT column list
                        // where it follows TransNo.
                        mCmd1.Parameters.Add("@HODEmpCode", OleDbType.Integer).Value = HODEmpCode;
                    }

                    mCmd1.Parameters["@Emp_code"].Value = EmpCode;
                    mCmd1.Parameters["@App_date"].Value = App_date;
                    mCmd1.Parameters["@FromDate"].Value = FromDate;
                    mCmd1.Parameters["@InOutMode"].Value = InOutMode;
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                            mCmd1.Parameters["@InTime"].Value = mInTime1;
                            mCmd1.Parameters["@OutTime"].Value = mOutTime1;
                            break;

                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                        case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                        case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                            mCmd1.Parameters["@InTime"].Value = mInTime;
                            mCmd1.Parameters["@OutTime"].Value = mOutTime;
                            break;
                    }
                    mCmd1.Parameters["@Remark"].Value = Remark;
                    // Every saved row starts as pending: status "I", approver 0 and an empty
                    // approver remark. The completion branch later overwrites these values.
                    mCmd1.Parameters["@AppStatus"].Value = "I";
                    mCmd1.Parameters["@IsEditable"].Value = IsEditable;
                    mCmd1.Parameters["@Appr_Id"].Value = 0;
                    mCmd1.Parameters["@Appr_Remark"].Value = "";

                    // A missing approval date is stored as NULL instead of a default DateTime.
                    if (!Appr_Date.HasValue)
                    {
                        mCmd1.Parameters["@Appr_Date"].Value = DBNull.Value;
                    }
                    else
                    {
                        mCmd1.Parameters["@Appr_Date"].Value = Appr_Date;
                    }

                    mCmd1.Parameters["@ReqType"].Value = SwipeReqType;

                    // A missing category id is stored as NULL.
                    if (!SwipeReqCatId.HasValue)
                    {
                        mCmd1.Parameters["@SwipeReqCategoryId"].Value = DBNull.Value;
                    }
                    else
                    {
                        mCmd1.Parameters["@SwipeReqCategoryId"].Value = SwipeReqCatId;
                    }


                    // A null, empty or whitespace-only value is stored as NULL; any other value is
                    // stored trimmed, so " P " becomes "P".
                    if (Convert.ToString(SwipeCategoryUserAttenType ?? "").Trim() == string.Empty)
                    {
                        mCmd1.Parameters["@UserAttenType"].Value = DBNull.Value;
                    }
                    else
                    {
                        mCmd1.Parameters["@UserAttenType"].Value = Convert.ToString(SwipeCategoryUserAttenType ?? "").Trim();
                    }
                    // IsNullable is set so a missing auto-shift id can be bound as DBNull.
                    mCmd1.Parameters["@UserSelectedAutoShiftId"].IsNullable = true;
                    if (!mUserSelectedAutoShiftId.HasValue)
                    {
                        mCmd1.Parameters["@UserSelectedAutoShiftId"].Value = DBNull.Value;
                    }
                    else
                    {
                        mCmd1.Parameters["@UserSelectedAutoShiftId"].Value = mUserSelectedAutoShiftId;
                    }


                    // The property itself is changed here, not only the parameter, so a missing
                    // ToDate means a single-day request. UpdateDailyAtten later receives the same
                    // date for both ends of the range.
                    if (!ToDate.HasValue)
                    {
                        ToDate = FromDate;
                    }

                    mCmd1.Parameters["@ToDate"].Value = ToDate;

                    // Both null and empty document names become NULL in the column.
                    if (DocName == null || DocName == "")
                    {
                        mCmd1.Parameters["@DocName"].Value = DBNull.Value;
                    }
                    else
                    {

                        mCmd1.Parameters["@DocName"].Value = DocName;
                    }

                    // Only a positive temperature is stored, converted to decimal through
                    // Conversion.Val; zero or a negative value becomes NULL.
                    if (BodyTemp > 0)
                    {
                        mCmd1.Parameters["@BodyTemp"].Value = Convert.ToDecimal(Microsoft.VisualBasic.Conversion.Val(BodyTemp));
                    }
                    else
                    {
                        mCmd1.Parameters["@BodyTemp"].Value = DBNull.Value;
                    }



                    mCmd1.Parameters["@TransNo"].Value = this.Transno;


                }


                // The transaction starts only after the statement is built and the new key is
                // fetched. A lapsed call still writes its workflow log inside this transaction.
                objDB.BeginTrans();

                if (!IsLapsed)
                {
                    // A dashboard-lite entry is approved by the employee themself: status "A", not
                    // editable, Appr_Id set to the employee's own code and a fixed marker remark.
                    // These values overwrite the pending ones assigned above, just before
                    // execution.
                    if (mSwipeEntryFromDashBoardLight)
                    {
                        mCmd1.Parameters["@Remark"].Value = string.Empty;
                        mCmd1.Parameters["@AppStatus"].Value = "A";
                        mCmd1.Parameters["@IsEditable"].Value = "N";
                        mCmd1.Parameters["@Appr_Id"].Value = EmpCode;
                        mCmd1.Parameters["@Appr_Remark"].Value = "[Entry from Dashboard Lite]";
                    }

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                // The row statement is done. From here on this flag holds the workflow log result.
                mSaveAttenAppSwip = true;

                // objpuc loads the attendance settings. It later supplies the notification flags,
                // addresses and SMS gateway settings, and it is passed to
                // SaveSwipeRequestAttendanceTrans.
                HRUserSetup.PayslipUserSetUp objpuc = new HRUserSetup.PayslipUserSetUp(mProvider);
                objpuc.GetAttenSett();

                // Dashboard-lite entries commit and return here. They skip the workflow log and
                // every notification, and only type 0 also writes the attendance transaction.
                if (mSwipeEntryFromDashBoardLight)
                {
                    if (SwipeReqType == 0)
                    {
                        SaveSwipeRequestAttendanceTrans(objpuc);
                    }
                    objDB.CommitTrans(true);

                    return true;
                }

                /// =======WORK FLOW======///
                //==================================================

                objWorkflow = new SpineWorkFlow.WorkFlowRules(objDB, mProvider);
                // The request's status letter maps to a workflow code: I→0, A→2, R→3, L→4. Any
                // other letter leaves 0, and code 1 is never produced here.
                if (AppStatus == "I")
                {
                    mStatusCode = 0;
                }
                else if (AppStatus == "A")
                {
                    mStatusCode = 2;
                }
                else if (AppStatus == "R")
                {
                    mStatusCode = 3;
                }
                else if (AppStatus == "L")
                {
                    mStatusCode = 4;
                }
                // The workflow object is set up with the final approver, the user key, the swipe
                // module id, the approver remark and a non-null GUID before any stage lookup.
                objWorkflow.ActualApproverCode = this.FinalApproverEmpCode;
                objWorkflow.UserKey = Userkey;
                objWorkflow.WorkModule_ID = (int)SpineWorkFlow.WorkFlowRules.Modules.SwipeRequest;
                objWorkflow.Feedback_Apr = Appr_Remark;
                objWorkflow.GUID = GUID == null ? "" : GUID;

                objpuc.WebUserSetup();
                objpuc.GetOtherWebUserSetup();
                // A setting of "1" enables e-mail auto-approval in the workflow. The same setting
                // later decides whether approve and reject links are built for approvers.
                if (objpuc.SwipeEmailApprove == "1")
                {
                    objWorkflow.AllowEmailAutoApprove = true;
                }
                else
                {
                    objWorkflow.AllowEmailAutoApprove = false;
                }
                

                // Reads the highest stage already logged for this Transno in Workflow_Log. A
                // result of 0 means this is the first log entry for the request.
                mMaxStage = objWorkflow.GetMaxStage(objWorkflow.WorkModule_ID, Transno, "Workflow_Log", "", 0);
                if (mMaxStage == 0)
                {
                    // A request filed by an HOD is treated as approved at once, at the stage
                    // GetEmployeeStage returns for that HOD, and the HOD becomes the final
                    // approver. Other first submissions start at stage 1.
                    if (IsCallFromHOD)
                    {
                        AppStatus = "A";
                        mStatusCode = 2;
                        mMaxStage = objWorkflow.GetEmployeeStage((int)SpineWorkFlow.WorkFlowRules.Modules.SwipeRequest, HODEmpCode, EmpCode, "");
                        FinalApproverEmpCode = HODEmpCode;
                    }
                    else
                    {
                        mMaxStage = 1;
                    }
                }

                // GetWorkFlowAppDetails fills mdic through ref, and both its text and the
                // dictionary go to the formatter for App_Details.
                Dictionary<string, string> mdic = null;

                objWorkflow.App_Details = TorriTix.GlobalFunctions.FormatWorkFlowAppDetails(GetWorkFlowAppDetails(ref mdic), mdic);
                // Writes the workflow log inside the open transaction. Its result decides commit
                // or rollback, and WorkflowCompleted is only read after this call.
                mSaveAttenAppSwip = objWorkflow.AddWorkflowLog(this.Transno, EmpCode, objWorkflow.WorkModule_ID, mStatusCode, App_date, mMaxStage, HRFinalAction);
                if (mSaveAttenAppSwip)
                {
                    if (objWorkflow.WorkflowCompleted)
                    {
                        // On completion the row gets its final status, editing is locked, and the
                        // final approver, today's date and the approver remark are recorded. The
                        // parameter list is rebuilt because the command text has changed.
                        mCmd1.CommandText = "Update AttenSwipeTrans Set AppStatus=?,IsEditable=?,Appr_Id=?,Appr_Date=?, Appr_Remark=? Where TransNo=?";

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@Appr_Id", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Appr_Date", OleDbType.Date);
                        mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);

                        mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                        mCmd1.Parameters["@IsEditable"].Value = "N";
                        mCmd1.Parameters["@Appr_Id"].Value = FinalApproverEmpCode;
                        mCmd1.Parameters["@Appr_Date"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@Appr_Remark"].Value = Appr_Remark;
                        mCmd1.Parameters["@TransNo"].Value = this.Transno;
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        // Only an approval changes attendance data; a rejection or lapse only
                        // updates the row. Shift requests save the new shift from FromDate, types
                        // 0 and 3 write the attendance transaction, and type 1 updates daily
                        // attendance over FromDate to ToDate.
                        if (AppStatus == "A")
                        {
                            if (mRequestForShift)
                            {
                                mSaveShiftTransNew = SaveShiftTrans(ref mCmd1, EmpCode, ShiftId_new, FromDate);
                            }
                            else
                            {
                                if (SwipeReqType == 0 || SwipeReqType == 3)
                                {
                                    SaveSwipeRequestAttendanceTrans(objpuc);
                                }
                                else if (SwipeReqType == 1)
                                {
                                    // Inside this branch AppStatus is always "A", so the flag
                                    // passed here is always "Y".
                                    mSaveShiftTransNew = UpdateDailyAtten(ref mCmd1, InTime, OutTime, AppStatus == "A" ? "Y" : "N", EmpCode, FromDate, ToDate, InOutMode, mUserSelectedAutoShiftId);
                                }
                                
                            }

                        }
                    }

                    // The commit happens only when both the workflow log and the shift or
                    // attendance update succeeded. mCommitted is set right after, so a later
                    // exception in messaging still returns true.
                    if (mSaveAttenAppSwip && mSaveShiftTransNew)
                    {

                        objDB.CommitTrans(true);
                        mCommitted = true;

                        // The recalculation runs after the commit and outside the transaction. If
                        // it fails, only ErrMsgForRecal is set and the method still returns true.
                        if (AppStatus == "A" && mRequestForShift && objWorkflow.WorkflowCompleted)
                        {
                            mSaveShiftTrans = RecalonShiftChangeAppr(EmpCode, FromDate);
                            if (!mSaveShiftTrans)
                            {
                                ErrMsgForRecal = "Unable to recalculate records";
                            }
                        }

                        // Loads the employee's e-mail, mobile and name, which are used as
                        // recipient, sender or text in the messages below.
                        BridaFen.EmpInfo objempinfo = new BridaFen.EmpInfo(mProvider);
                        objempinfo.CallFill_EmpInfo(EmpCode);
                        EmpEmail_WF = objempinfo.EmailAdd; EmpMobile_WF = objempinfo.Mobile; EmpName_WF = objempinfo.EmpName;
                        string StrStatus = string.Empty;
                        string mdearwith = "";
                        string mreginfo = "";
                        string mswipetype = "";
                        string mswipewhat = "";
                        string mempinfo = "";
                        string mApproveLink = "";
                        string mStatus = "";
                        string mapplfr = "";
                        string msubject = "";
                        string approvedrejected = string.Empty;
                        string MailMsg2 = string.Empty;
                        string FinalMailMsg2 = string.Empty;
                        string SMSTransInfo = string.Empty;
                        string mShiftCatName = string.Empty;

                        // mswipewhat heads the e-mail templates, and mempinfo combines the name
                        // with the code field.
                        mswipewhat = mRequestForShift ? "Shift Change Request" : "Swipe Request";
                        mempinfo = EmpName_WF + " - " + EmpTcode_WF;
                        mapplfr = compName;
                        mreginfo = objpuc.MailUrl;
                        // Maps the request type to message wording: 0 swipe, 1 regularization, 2
                        // shift change, 3 OD. Any other type leaves the wording empty.
                        if (SwipeReqType == 0)
                        {
                            mswipetype = "attendance Swipe";
                        }
                        else if (SwipeReqType == 1)
                        {
                            mswipetype = "attendance Regularization";
                        }
                        else if (SwipeReqType == 2)
                        {
                            mswipetype = "Shift Change";
                        }
                        else if (SwipeReqType == 3)
                        {
                            mswipetype = "attendance OD";
                        }


                        // Only an auto-shift regularization puts "Shift" before "In time" and "Out
                        // time" in the texts. Otherwise that slot is empty, which leaves a double
                        // space.
                        if (AutoShiftKey && SwipeReqType == 1)
                        {
                            mShiftCatName = "Shift";
                        }

                        // A second settings object supplies the swipe-details, IP-hiding and
                        // same-stage e-mail flags.
                        objUserSetUp = new HRUserSetup.PayslipUserSetUp(mProvider);
                        objUserSetUp.GetAttenSett();

                        string swipeMsgForWhatsApp = string.Empty;
                        string mNumber = "";
                        // "%0a" is the URL-encoded line feed used in the plain-text WhatsApp
                        // message, while the HTML e-mail body uses <br/>.
                        string nl = "%0a";

                        // A fresh Page gives access to the session ModuleKey, which is validated
                        // for the mobile or the ESS path before the SaaS and WhatsApp flags are
                        // read. Utility calls skip this validation and never send WhatsApp
                        // messages.
                        System.Web.UI.Page page = new System.Web.UI.Page();
                        SpineEssData.SpineEssData obj = new SpineEssData.SpineEssData();
                        if (!IsCallfromUtility)
                        {
                            if (IsCallfromMobile)
                            {
                                obj.ValidateHRMobile(Convert.ToString(page.Session["ModuleKey"]));
                            }
                            else
                            {
                                obj.ValidateEssKey(Convert.ToString(page.Session["ModuleKey"]));
                            }
                        }




                        // While the workflow is still open, each approver in DsApproverList is
                        // notified. When it is complete, only the employee and the HODs receive
                        // the final status.
                        if (!objWorkflow.WorkflowCompleted)
                        {
                            DataTable app = null;
                            if (objWorkflow.DsApproverList != null)
                            {
                                app = objWorkflow.DsApproverList.ToTable();
                            }

                            // A configured admin address replaces the employee's address in
                            // EmpEmail_WF, which is passed first to SendEMail below.
                            if (objpuc.AdminEmailAdd != "")
                            {
                                EmpEmail_WF = objpuc.AdminEmailAdd;
                            }
                            // Three parallel texts are built. mdearwith is the SMS text,
                            // approvedrejected is the HTML e-mail body with an encoded remark, and
                            // MailMsg2 is the WhatsApp text. An InOutMode of "B" names both times,
                            // while "X" names only the date.
                            mdearwith = EmpName_WF + " has applied " + mswipetype;
                            approvedrejected = " has applied " + mswipetype;
                            if (InOutMode == "I")
                            {
                                mdearwith += " request for the date " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " (" + FromDate.ToString("ddd") + ") for " + mShiftCatName + " In time " + TorriTix.GlobalFunctions.FormatTime(InTime.ToString(), 106);
                                approvedrejected += " request for the date " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " (" + FromDate.ToString("ddd") + ") for " + mShiftCatName + " In time " + TorriTix.GlobalFunctions.FormatTime(InTime.ToString(), 106);
                            }
                            else if (InOutMode == "O")
                            {
                                mdearwith += " request for the date " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " (" + FromDate.ToString("ddd") + ") for " + mShiftCatName + " Out time " + TorriTix.GlobalFunctions.FormatTime(OutTime.ToString(), 106);
                                approvedrejected += " request for the date " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " (" + FromDate.ToString("ddd") + ") for " + mShiftCatName + " Out time " + TorriTix.GlobalFunctions.FormatTime(OutTime.ToString(), 106);
                            }
                            else if (InOutMode == "B")
                            {
                                mdearwith += " request for the date " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " (" + FromDate.ToString("ddd") + ") for " + mShiftCatName + " In time " + TorriTix.GlobalFunctions.FormatTime(InTime.ToString(), 106) + " and " + mShiftCatName + " Out time " + TorriTix.GlobalFunctions.FormatTime(OutTime.ToString(), 106);
                                approvedrejected += " request for the date " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " (" + FromDate.ToString("ddd") + ") for " + mShiftCatName + " In time " + TorriTix.GlobalFunctions.FormatTime(InTime.ToString(), 106) + " and " + mShiftCatName + " Out time " + TorriTix.GlobalFunctions.FormatTime(OutTime.ToString(), 106);
                            }
                            else if (InOutMode == "X")
                            {
                                mdearwith += " request for the date " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " (" + FromDate.ToString("ddd") + ")";
                                approvedrejected += " request for the date " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " (" + FromDate.ToString("ddd") + ")";
                            }
                            // MailMsg2 branches off here so that its category, type and reason
                            // lines can use %0a separators instead of <br/>.
                            MailMsg2 = mdearwith;

                            // Shift change requests (type 2) leave out the category and type
                            // lines.
                            if (SwipeReqType != 2)
                            {
                                mdearwith += "<br/><br/> Swipe Category : " + mSwipeReqCatName;
                                approvedrejected += "<br/> Swipe Category : " + mSwipeReqCatName;

                                mdearwith += "<br/> Swipe Type : " + mswipetype;
                                approvedrejected += "<br/> Swipe Type : " + mswipetype;

                                MailMsg2 += nl + "Swipe Category : " + mSwipeReqCatName;
                                MailMsg2 += nl + "Swipe Type : " + mswipetype;
                            }

                            // Only swipe, regularization and OD requests carry the employee's
                            // reason. It is HTML-encoded only in the e-mail body.
                            if (SwipeReqType == 0 || SwipeReqType == 1 || SwipeReqType == 3)
                            {
                                mdearwith += " Reason : " + Remark;
                                approvedrejected += "<br/><br/>Reason : " + System.Net.WebUtility.HtmlEncode(Remark);
                                MailMsg2 += nl + nl + "Reason : " + Remark;
                            }

                            string SwipeDetailsMsg = string.Empty;
                            SwipeDetailsMsg = approvedrejected;
                            // When approvers should see in and out details, the swipe details are
                            // appended to the e-mail body only, with IP address and machine name
                            // hidden according to the setting.
                            if (objUserSetUp.SendInOutDetailsToApprover == "Y")
                            {
                                if (GetSwipeDetails(Convert.ToString(objUserSetUp.HideIPAddrAndMachName)).Length > 0)
                                {
                                    SwipeDetailsMsg = SwipeDetailsMsg + "<br/> <br/> <b> Swipe Details </b> : " + GetSwipeDetails(Convert.ToString(objUserSetUp.HideIPAddrAndMachName));
                                }
                            }

                            // The login link is appended to the SMS text after MailMsg2 has been
                            // copied. The WhatsApp text adds mStatMsg on its own.
                            mStatMsg = mreginfo != "" ? " Please do login with this link " + mreginfo : "";
                            mdearwith = mdearwith + mStatMsg;

                            // Each approver row supplies the guid, Email and mob_tel columns used
                            // for that approver's links and messages.
                            if (app != null)
                            {
                                for (int i = 0; i < app.Rows.Count; i++)
                                {
                                    // Approve and reject links take the form MailUrl?emid=<encoded
                                    // guid>&cmp=<encoded company code>&reqst=<encoded A or R>. The
                                    // condition is the same for every row, so in mode "X" both
                                    // links stay empty.
                                    if (objpuc.SwipeEmailApprove == "1" && InOutMode != "X")
                                    {
                                        // sb is reused here; the SQL text it held earlier was
                                        // already copied into mCmd1.
                                        sb.Clear();
                                        sb.Append(objpuc.MailUrl);
                                        sb.Append("?emid=");
                                        sb.Append(TorriTix.GlobalFunctions.ServerEncodeData(string.Concat(app.Rows[i]["guid"]).ToString().Trim()));
                                        sb.Append("&cmp=");
                                        sb.Append(TorriTix.GlobalFunctions.ServerEncodeData(compCode));


                                        mApproveLink = string.Empty;
                                        mApproveLink = sb.ToString();
                                        mApproveLink += "&reqst=";
                                        mApproveLink += TorriTix.GlobalFunctions.ServerEncodeData("A");

                                        mStatus = string.Empty;
                                        mStatus = sb.ToString();
                                        mStatus += "&reqst=";
                                        mStatus += TorriTix.GlobalFunctions.ServerEncodeData("R");




                                    }

                                    msubject = string.Empty;
                                    msubject = TorriTix.GlobalFunctions.GetEmailTemplate(mswipewhat, mempinfo, SwipeDetailsMsg, mreginfo, mApproveLink, mStatus, mapplfr, TorriTix.GlobalFunctions.EmailType.Approve_Reject);

                                    // An error while messaging one approver is stored in ex, and
                                    // the loop moves on to the next approver.
                                    try
                                    {
                                        ApproverEmail = string.Empty;
                                        ApproverMobile = string.Empty;

                                        // The e-mail and SMS settings gate their channels
                                        // independently, and WhatsApp is only tried inside the SMS
                                        // branch.
                                        if (objpuc.EmailToHODSwipe == "Y")
                                        {
                                            ApproverEmail = Convert.ToString(string.Concat(app.Rows[i]["Email"])).Trim();
                                            // The subject names the employee, and it is tagged
                                            // "[Auto escalated]" only for a lapsed call that is
                                            // not an HR final action.
                                            TorriTix.GlobalFunctions.SendEMail(EmpEmail_WF, ApproverEmail, (mRequestForShift ? "Shift Change Request : " : "Attendance Swipe Request : ") +
                                                EmpName_WF + (IsLapsed && !HRFinalAction ? " [Auto escalated] " : ""), msubject, true);
                                        }
                                        if (objpuc.SMSToHODSwipe == "Y")
                                        {
                                            ApproverMobile = Convert.ToString(string.Concat(app.Rows[i]["mob_tel"])).Trim();

                                            string SMSMsg = mdearwith;

                                            SMSMsg = TorriTix.GlobalFunctions.GetSMSTemplate(Convert.ToString(mreginfo ?? "").Trim(), SMSMsg);

                                            TorriTix.GlobalFunctions.SendSMS(objpuc.SMSUrl, objpuc.SMSSender, objpuc.SMSUserId, objpuc.SMSPassword, ApproverMobile, SMSMsg);
                                            // Any WhatsApp error is swallowed so it cannot reach
                                            // the surrounding handler.
                                            try
                                            {
                                                if (!IsCallfromUtility)
                                                {
                                                    if (obj.isSaasClient && obj.EnableWhatsAPP)
                                                    {
                                                        swipeMsgForWhatsApp = MailMsg2 + nl + nl + mStatMsg.Trim();
                                                        mNumber = Convert.ToString(string.Concat(app.Rows[i]["mob_tel"])).Trim();
                                                        obj.SendWhatsAPP(swipeMsgForWhatsApp, mNumber, "SKKSPINE");
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {

                                            }
                                        }
                                    }
                                    catch (Exception expEmail)
                                    {
                                        ex = expEmail;
                                    }
                                }
                            }
                        }
                        else if (objWorkflow.WorkflowCompleted)
                        {
                            bool ChkStatus = true;

                            // A configured admin address becomes the sender of the final-status
                            // e-mail. Otherwise ApproverEmail keeps whatever value it already
                            // held.
                            if (objpuc.AdminEmailAdd != "")
                            {
                                ApproverEmail = objpuc.AdminEmailAdd;
                            }


                            // Any status other than A or R is reported as "Lapsed." and leaves
                            // StrStatus empty, so the subjects then carry no status word.
                            mdearwith = "Your " + mswipetype + " request for the date " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " has been ";
                            if (AppStatus == "A")
                            {
                                mdearwith += "Approved. ";
                                StrStatus = "Approved";
                            }
                            else if (AppStatus == "R")
                            {
                                mdearwith += "Rejected. ";
                                StrStatus = "Rejected";
                            }
                            else
                            {
                                mdearwith += "Lapsed. ";
                            }
                            MailMsg2 = mdearwith;
                            // The HTML copy carries the encoded manager remark for e-mail, while
                            // mdearwith carries the raw remark for SMS. MailMsg2 appends the
                            // remark with no separator.
                            string mdearwithHtml = mdearwith;


                            if (SwipeReqType != 2)
                            {
                                mdearwithHtml += "<br/><br/> Manager Remark : " + System.Net.WebUtility.HtmlEncode(Appr_Remark);
                                mdearwith += "<br/><br/> Manager Remark : " + Appr_Remark;
                                MailMsg2 += "Manager Remark : " + Appr_Remark;
                            }


                            // approvedrejected becomes the HTML body of the employee's
                            // final-status e-mail.
                            approvedrejected = " " + mdearwithHtml;
                            msubject = TorriTix.GlobalFunctions.GetEmailTemplate(mswipewhat, "", approvedrejected, mreginfo, "", "", mapplfr, TorriTix.GlobalFunctions.EmailType.FinalApp_Status);

                            // SMSTransInfo is the same body with "Your" removed and the employee's
                            // name and code as the header. FinalMailMsg2 is its subject; both go
                            // to every HOD below.
                            SMSTransInfo = TorriTix.GlobalFunctions.GetEmailTemplate(mswipewhat, objempinfo.EmpName + " - " + objempinfo.EmpTCode, approvedrejected.Replace("Your", ""), mreginfo, "", "", mapplfr, TorriTix.GlobalFunctions.EmailType.FinalApp_Status);
                            FinalMailMsg2 = "Final Approval " + StrStatus + " " + objempinfo.EmpName + " - " + objempinfo.EmpTCode + (mRequestForShift ? " Shift change request" : " Attendance swipe request");

                            try
                            {

                                if (objpuc.EmailToHODSwipe == "Y")
                                {
                                    // The final-status e-mail goes from ApproverEmail to the
                                    // employee's address.
                                    TorriTix.GlobalFunctions.SendEMail(ApproverEmail, EmpEmail_WF,
                                        (mRequestForShift ? "Re : shift change request " : "Re : attendance swipe request ") + StrStatus + " " +
                                        (IsLapsed && !HRFinalAction ? " [Auto escalated] " : ""), msubject, true);
                                }

                                if (objpuc.SMSToHODSwipe == "Y")
                                {

                                    // The SMS goes to the employee's own mobile, wrapped in the
                                    // SMS template together with the login URL.
                                    mdearwith = TorriTix.GlobalFunctions.GetSMSTemplate(mreginfo, mdearwith);
                                    TorriTix.GlobalFunctions.SendSMS(objpuc.SMSUrl, objpuc.SMSSender, objpuc.SMSUserId, objpuc.SMSPassword, EmpMobile_WF, mdearwith);
                                    try
                                    {
                                        if (!IsCallfromUtility)
                                        {
                                            if (obj.isSaasClient && obj.EnableWhatsAPP)
                                            {
                                                // The WhatsApp text joins the login phrase and the
                                                // URL with no space between them.
                                                swipeMsgForWhatsApp = MailMsg2 + nl + nl + "Please do login with this link" + mreginfo;
                                                obj.SendWhatsAPP(swipeMsgForWhatsApp, EmpMobile_WF, "SKKSPINE");
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }

                            }
                            catch (Exception expEmail)
                            {
                                ex = expEmail;
                            }


                            // This call sits outside the try above, so an exception here reaches
                            // the outer catch, which returns true because the commit already
                            // happened.
                            objWorkflow.SendMailAllHODFinalAppStatus(objpuc.AdminEmailAdd, SMSTransInfo, FinalMailMsg2 + (IsLapsed && !HRFinalAction ? " [Auto escalated] " : ""), (int)SpineWorkFlow.WorkFlowRules.Modules.SwipeRequest, EmpCode, "", "N");
                        }

                        // Whether other approvers at the same stage are told of the decision
                        // depends on a separate setting for shift changes and for swipe requests.
                        bool Chk_EmailSentSameStage = false;
                        if ((mRequestForShift && objUserSetUp.EmailSameStgAppr_ShiftChg == "Y"))
                        {
                            Chk_EmailSentSameStage = true;
                        }
                        else if (!mRequestForShift && objUserSetUp.EmailSameStgAppr_Swipe == "Y")
                        {
                            Chk_EmailSentSameStage = true;
                        }

                        // The same-stage notice is never sent for lapsed calls, and it needs a
                        // final approver code other than 0.
                        if (Chk_EmailSentSameStage && !IsLapsed && FinalApproverEmpCode != 0)
                        {
                            string SubjectEmailSameStageTemplate = "";
                            string SubjectEmailSameStage = "";

                            // The body names the employee in bold and leaves the literal
                            // #ApproverName# token in the text passed to
                            // SendEmailSameStageApprover.
                            approvedrejected = "<b>" + mempinfo + "</b> " + mswipetype;
                            if (InOutMode == "I")
                            {
                                approvedrejected += " request for the period " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " for " + mShiftCatName + " In time " + TorriTix.GlobalFunctions.FormatTime(InTime.ToString(), 106);
                            }
                            else if (InOutMode == "O")
                            {
                                approvedrejected += " request for the period " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " for " + mShiftCatName + " Out time " + TorriTix.GlobalFunctions.FormatTime(OutTime.ToString(), 106);
                            }
                            else if (InOutMode == "B")
                            {
                                approvedrejected += " request for the period " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy) + " for " + mShiftCatName + " In time " + TorriTix.GlobalFunctions.FormatTime(InTime.ToString(), 106) + " and " + mShiftCatName + " Out time " + TorriTix.GlobalFunctions.FormatTime(OutTime.ToString(), 106);
                            }
                            else if (InOutMode == "X")
                            {
                                approvedrejected += " request for the period " + TorriTix.GlobalFunctions.FormatDate(FromDate, (int)TorriTix.GlobalFunctions.DateFormat.Format_dd_MMM_yyyy);
                            }

                            // For a status other than A or R, StrStatus keeps the value set
                            // earlier, which may be empty.
                            if (AppStatus == "A")
                            {
                                StrStatus = "Approved";
                            }
                            else if (AppStatus == "R")
                            {
                                StrStatus = "Rejected";
                            }

                            approvedrejected += " is ";
                            approvedrejected += StrStatus;
                            approvedrejected += " by <b> #ApproverName# </b>";

                            approvedrejected += "<br/> Swipe Category : " + mSwipeReqCatName;
                            approvedrejected += "<br/> Swipe Type : " + mswipetype;
                            if (SwipeReqType == 0 || SwipeReqType == 1 || SwipeReqType == 3)
                            {
                                approvedrejected += "<br/><br/>Reason : " + System.Net.WebUtility.HtmlEncode(Remark);
                            }


                            msubject = TorriTix.GlobalFunctions.GetEmailTemplate(mswipewhat, "", approvedrejected, mreginfo, "", "", mapplfr, TorriTix.GlobalFunctions.EmailType.FinalApp_Status);

                            SubjectEmailSameStageTemplate = mRequestForShift ? "Shift Change Request : " : "Attendance Swipe Request : ";
                            SubjectEmailSameStage = SubjectEmailSameStageTemplate + " " + objempinfo.EmpName + " - " + objempinfo.EmpTCode + "  is  " + StrStatus;

                            // The notice is scoped to this module, this employee, the final
                            // approver and mMaxStage.
                            objWorkflow.SendEmailSameStageApprover(msubject, SubjectEmailSameStage, objWorkflow.WorkModule_ID, EmpCode, FinalApproverEmpCode, mMaxStage, objpuc);
                        }
                        // Reached only after the commit, whatever the notification outcomes were.
                        return true;

                    }
                    else
                    {

                        // The shift or attendance update failed, so the row statement and the
                        // workflow log are both undone.
                        objDB.RollbackTrans(true);
                        return false;
                    }
                }
                else
                {
                    // The workflow log failed, so the row statement is undone as well.
                    objDB.RollbackTrans(true);
                    return false;
                }

            }
            catch (Exception expcn)
            {
                // The exception is always kept in ex. After a commit, the saved data stand and
                // true is returned; before a commit, the transaction is rolled back and false is
                // returned.
                ex = expcn;
                if (mCommitted)
                {
                    return true;
                }
                objDB.RollbackTrans(true);
                return false;
            }

        }
    }
}
