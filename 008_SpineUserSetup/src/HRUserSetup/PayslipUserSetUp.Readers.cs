/*
 * Copies rows of the UserSetup table into this instance's settings. Each public reader names one
 * or more DisplayValue groups and passes them to FillUserSetup. FillUserSetup walks every row of
 * those groups in the order given and copies SetupValue into the property matching the row's
 * lower-cased SetupType. getWebDataFilter instead runs its own query for a single SetupType
 * through objDB, which the constructor creates, and returns the value. No reader throws: a failure
 * is stored in the public ex field, and any setting assigned before the failure keeps its value.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Microsoft.VisualBasic;
using WebConnection;

namespace HRUserSetup
{
    /// <summary>
    /// The setup readers the attendance, self-service, tax and workflow classes call: each reads
    /// its groups of UserSetup rows (by DisplayValue) into the settings the callers use.
    /// </summary>
    public partial class PayslipUserSetUp
    {
        /// <summary>
        /// Like the other auto-properties here, this starts as null. FillUserSetup gives it a value
        /// only when a row with the matching SetupType is read, so callers see null when no reader
        /// has run or the group has no such row.
        /// </summary>
        public string CaptureTemp { get; set; }
        public string CaptureMaxTemp { get; set; }
        public string SendTempEmailHR { get; set; }
        public string SendTempSmsHR { get; set; }
        public string CaptureIP { get; set; }
        /// <summary>
        /// Filled from the SetupType atten_considersandwichdays. The switch compares lower-cased
        /// names, so the casing stored in the table does not matter.
        /// </summary>
        public string Atten_ConsiderSandwichDays { get; set; }
        public string DoNotExecuteShiftAddRule { get; set; }
        public string SaveSwipeRemarkToMuster { get; set; }
        /// <summary>
        /// Kept as the raw SetupValue string with no date parsing, so whatever format the row
        /// stores reaches the caller unchanged.
        /// </summary>
        public string LeaveIncrementDate { get; set; }
        /// <summary>
        /// Null until a row with SetupType late_earlycomingmanualpunch is read; an existing row
        /// with a DBNull value gives "" instead.
        /// </summary>
        public string Late_EarlyComingManualPunch { get; set; }

        /// <summary>
        /// Web set-up: mail and SMS gateway, approval mails and SMS of swipe and short-leave requests
        /// </summary>
        public void WebUserSetup()
        {
            // A single group, so every SetupType in WebSetUp that the switch lists is assigned
            // exactly as stored, and all other SetupTypes in it are skipped.
            FillUserSetup("WebSetUp");
        }

        /// <summary>
        /// Web set-up with the other web settings (CTC, login requests, temperature capture, anniversaries)
        /// </summary>
        public void GetOtherWebUserSetup()
        {
            // Groups are read in the order given. If OtherWebSetUp holds a SetupType that WebSetUp
            // also holds, its value is assigned last and is the one kept.
            FillUserSetup("WebSetUp", "OtherWebSetUp");
        }

        /// <summary>
        /// Web set-up with the attendance web settings
        /// </summary>
        public void GetAttenSett()
        {
            // Same web base as the other combined readers. A setting present in both groups ends
            // with the AttenWebSetUp value because that group is read second.
            FillUserSetup("WebSetUp", "AttenWebSetUp");
        }

        /// <summary>
        /// Web set-up with the attendance and short leave settings
        /// </summary>
        public void GetShortLeaveSettings()
        {
            // Three groups are read in turn. A SetupType found in more than one of them ends with
            // the value from the last group listed that contains it.
            FillUserSetup("WebSetUp", "AttenWebSetUp", "ShortLeaveSett");
        }

        /// <summary>
        /// Web set-up with the timesheet settings
        /// </summary>
        public void GetTimeSheetSett()
        {
            // Timesheet caption rows such as tsgrpcaption overwrite the default captions the
            // backing fields start with only when the row exists.
            FillUserSetup("WebSetUp", "TsheetWebSetUp");
        }

        /// <summary>
        /// Default settings of leave (late mark leave, short leave half mode)
        /// </summary>
        public void GetDefaultSett()
        {
            // Numeric settings reached through this group go through Conversion.Val, so a
            // non-numeric value becomes 0 instead of failing.
            FillUserSetup("DefaultSett");
        }

        /// <summary>
        /// HR mobile app settings
        /// </summary>
        public void GetHRMobileSett()
        {
            FillUserSetup("HRMobileSett");
        }

        /// <summary>
        /// MIS HR settings (feedback shown to employee and approvers)
        /// </summary>
        public void GetMISHRSett()
        {
            FillUserSetup("MISHRSett");
        }

        /// <summary>
        /// Attendance recalculation settings
        /// </summary>
        public void GetRecalculateAttenSetting()
        {
            FillUserSetup("RecalAttenSetting");
        }

        /// <summary>
        /// Form 16 settings of the tax projection
        /// </summary>
        public void getForm16StdSetup()
        {
            // Only Form16 rows whose SetupType appears among the switch cases change any state;
            // the rest of the group is read and ignored.
            FillUserSetup("Form16");
        }

        /// <summary>
        /// The from-date a web list is filtered by (pSetupType of group pDisplayValue); "" when not set
        /// </summary>
        public string getWebDataFilter(string pDisplayValue, string pSetupType)
        {
            try
            {
                // mCmd1 is passed by ref, so this call may replace the instance that the following
                // lines fill.
                BraneBex.GetCommand(ref mCmd1);
                // OleDb placeholders are positional. The parameters must be added in this order,
                // DisplayValue first and then SetupType, and the names given to them are not used
                // for matching.
                mCmd1.CommandText = "SELECT SetupValue FROM UserSetup WHERE DisplayValue = ? AND SetupType = ?";
                // Clears parameters left on the shared command by an earlier call. Without this,
                // the query would receive stale extra values ahead of or after the two it needs.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar).Value = pDisplayValue;
                mCmd1.Parameters.Add("@SetupType", OleDbType.VarChar).Value = pSetupType;
                // Only the command text and parameter collection are handed to objDB, which runs
                // the query; mCmd1 itself is not executed.
                DataSet mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // When several rows match, only the first one returned is used; with none, the
                // method falls through to "". Appending "" turns a DBNull SetupValue into "", and
                // Trim drops padding, so " 30 " comes back as "30".
                if (mDS.Tables[0].Rows.Count > 0)
                    return Convert.ToString(mDS.Tables[0].Rows[0]["SetupValue"] + "").Trim();
            }
            catch (Exception exception)
            {
                // The failure is recorded in ex instead of thrown. The method then returns "" just
                // as it does for a missing row, so a caller can tell the two apart only through
                // ex.
                ex = exception;
            }
            return "";
        }

        /// <summary>
        /// Shared by every group reader. Each row's SetupType, lower-cased, picks the property to
        /// assign, and that row's SetupValue is stored as given, or as an int for the two numeric
        /// cases.
        /// </summary>
        private void FillUserSetup(params string[] pDisplayValues)
        {
            try
            {
                // SelectMany is lazy, so each group's rows are fetched only when the loop reaches
                // that group. Rows are visited group by group in argument order, and a later row
                // with the same SetupType overwrites an earlier one.
                foreach (DataRow mDR in pDisplayValues.SelectMany(p => getUserSetup(p).Rows.Cast<DataRow>()))
                {
                    // Concatenating with "" maps DBNull to "", so string settings receive ""
                    // rather than failing on a null database value.
                    string mValue = Convert.ToString(mDR["SetupValue"] + "");
                    // Lower-casing makes matching case-insensitive: "CaptureTemp" and
                    // "capturetemp" reach the same case. A DBNull SetupType becomes "" and matches
                    // nothing, and any SetupType without a case falls through with no effect.
                    switch (Convert.ToString(mDR["SetupType"]).ToLower())
                    {
                        // Every case label is written in lower case while the property keeps its
                        // own casing. A new setting needs a lower-case label here, or its row will
                        // never match.
                        case "adminemailadd":
                            AdminEmailAdd = mValue;
                            break;
                        case "mailurl":
                            MailUrl = mValue;
                            break;
                        case "smsurl":
                            SMSUrl = mValue;
                            break;
                        case "smsuserid":
                            SMSUserId = mValue;
                            break;
                        case "smspassword":
                            SMSPassword = mValue;
                            break;
                        case "smssender":
                            SMSSender = mValue;
                            break;
                        case "codeofconduct":
                            CodeOfConduct = mValue;
                            break;
                        case "isonboardrole":
                            IsOnboardRole = mValue;
                            break;
                        case "swipeemailapprove":
                            SwipeEmailApprove = mValue;
                            break;
                        case "emailtohodswipe":
                            EmailToHODSwipe = mValue;
                            break;
                        case "smstohodswipe":
                            SMSToHODSwipe = mValue;
                            break;
                        case "swiperevokemail":
                            SwipeRevokeMail = mValue;
                            break;
                        case "emailsamestgappr_swipe":
                            EmailSameStgAppr_Swipe = mValue;
                            break;
                        case "emailsamestgappr_shiftchg":
                            EmailSameStgAppr_ShiftChg = mValue;
                            break;
                        case "shortleaveemailapprove":
                            ShortLeaveEmailApprove = mValue;
                            break;
                        case "emailtoempshortleave":
                            EmailToEmpShortLeave = mValue;
                            break;
                        case "emailtomanagershortleave":
                            EmailToManagerShortLeave = mValue;
                            break;
                        case "smstoempshortleave":
                            SMSToEmpShortLeave = mValue;
                            break;
                        case "smstomanagershortleave":
                            SMSToManagerShortLeave = mValue;
                            break;
                        case "revokeemailtomanagershortleave":
                            RevokeEmailToManagerShortLeave = mValue;
                            break;
                        case "emailsamestgapprshortleave":
                            EmailSameStgApprShortLeave = mValue;
                            break;
                        case "emailhrloginrequest":
                            EmailHRLoginRequest = mValue;
                            break;
                        case "smshrloginrequest":
                            SMSHRLoginRequest = mValue;
                            break;
                        case "showworkanniversaryasper":
                            ShowWorkAnniversaryAsPer = mValue;
                            break;
                        case "saveswipecatasmachinename":
                            SaveSwipeCatAsMachineName = mValue;
                            break;
                        case "sendmailtoempassignremoveproj":
                            SendMailToEmpAssignRemoveProj = mValue;
                            break;
                        case "sendsmstoempassignremoveproj":
                            SendSMSToEmpAssignRemoveProj = mValue;
                            break;
                        // The temperature, IP and other auto-properties declared at the top of
                        // this part are filled only by cases like these, so they stay null when
                        // the row is absent.
                        case "capturetemp":
                            CaptureTemp = mValue;
                            break;
                        case "capturemaxtemp":
                            CaptureMaxTemp = mValue;
                            break;
                        case "sendtempemailhr":
                            SendTempEmailHR = mValue;
                            break;
                        case "sendtempsmshr":
                            SendTempSmsHR = mValue;
                            break;
                        case "captureip":
                            CaptureIP = mValue;
                            break;
                        case "mobileioapproval":
                            MobileIOApproval = mValue;
                            break;
                        case "saveempimgmobile":
                            SaveEmpImgMobile = mValue;
                            break;
                        case "allocateshftmaxouttmeday":
                            AllocateShftMaxOutTmeDay = mValue;
                            break;
                        case "allocateshiftbasedonintime":
                            AllocateShiftBasedOnInTime = mValue;
                            break;
                        case "allocateshiftifintime":
                            AllocateShiftIfInTime = mValue;
                            break;
                        case "allowshiftselectforregularization":
                            AllowShiftSelectForRegularization = mValue;
                            break;
                        case "altsandwichrule":
                            AltSandwichRule = mValue;
                            break;
                        case "altswipedate":
                            AltSwipeDate = mValue;
                            break;
                        case "asignautosiftforizflag":
                            AsignAutoSiftforIZFlag = mValue;
                            break;
                        case "atten_considersandwichdays":
                            Atten_ConsiderSandwichDays = mValue;
                            break;
                        case "checkmissingswiperecalculate":
                            CheckMissingSwipeRecalculate = mValue;
                            break;
                        case "considerdponswipeinentry":
                            ConsiderDPOnSwipeInentry = mValue;
                            break;
                        case "considerlowercutoff":
                            ConsiderLowercutoff = mValue;
                            break;
                        case "donotconsiderrecordsforswipedt":
                            DoNotConsiderRecordsforSwipeDt = mValue;
                            break;
                        case "donotexecuteshiftaddrule":
                            DoNotExecuteShiftAddRule = mValue;
                            break;
                        case "hideipaddrandmachname":
                            HideIPAddrAndMachName = mValue;
                            break;
                        case "keepoginoutreg":
                            KeepOgInOutReg = mValue;
                            break;
                        case "markinoutasx":
                            MarkInOutAsX = mValue;
                            break;
                        case "masterfilterforempautoshift":
                            MasterFilterForEmpAutoShift = mValue;
                            break;
                        case "saveswiperemarktomuster":
                            SaveSwipeRemarkToMuster = mValue;
                            break;
                        case "sendinoutdetailstoapprover":
                            SendInOutDetailsToApprover = mValue;
                            break;
                        case "shiftrestrictmaster":
                            ShiftRestrictMaster = mValue;
                            break;
                        case "showattenonswipedate":
                            ShowAttenOnSwipeDate = mValue;
                            break;
                        case "suffixleavetype":
                            SuffixLeaveType = mValue;
                            break;
                        case "caleffechrsforzflag":
                            calEffecHrsforZflag = mValue;
                            break;
                        case "leaveincrementdate":
                            LeaveIncrementDate = mValue;
                            break;
                        case "ltleavetype":
                            LtLeaveType = mValue;
                            break;
                        case "slhalfmode":
                            SLHalfMode = mValue;
                            break;
                        case "late_earlycomingmanualpunch":
                            Late_EarlyComingManualPunch = mValue;
                            break;
                        case "tsgrpcaption":
                            TSGrpCaption = mValue;
                            break;
                        case "tsgrpacc1caption":
                            TSGrpAcc1Caption = mValue;
                            break;
                        case "tsgrpacc2caption":
                            TSGrpAcc2Caption = mValue;
                            break;
                        case "tsgrpacc3caption":
                            TSGrpAcc3Caption = mValue;
                            break;
                        case "tsgrpacc4caption":
                            TSGrpAcc4Caption = mValue;
                            break;
                        case "tsgrpacc5caption":
                            TSGrpAcc5Caption = mValue;
                            break;
                        case "recalattexpressmethod":
                            RecalAttExpressMethod = mValue;
                            break;
                        case "recalattcosiderswiperequestdata":
                            RecalAttCosiderSwipeRequestData = mValue;
                            break;
                        case "recalattendeleteattenmusterdata":
                            RecalAttenDeleteAttenMusterData = mValue;
                            break;
                        case "recalattendonotdellockeddata":
                            RecalAttenDoNotDelLockedData = mValue;
                            break;
                        case "deleteautoshiftassgn":
                            DeleteAutoShiftAssgn = mValue;
                            break;
                        case "donotdeleteweekoffshift":
                            DonotDeleteWeekOffShift = mValue;
                            break;
                        case "hideaprfbtoemp":
                            HideAprFBtoEmp = mValue;
                            break;
                        case "hidehigheraprfb":
                            HideHigherAprFB = mValue;
                            break;
                        case "showselffbtoecapr":
                            ShowSelfFBtoECApr = mValue;
                            break;
                        // This assigns the public auto-property named mAddDeductionHPLoss, not a
                        // private field.
                        case "madddeductionhploss":
                            mAddDeductionHPLoss = mValue;
                            break;
                        // Conversion.Val reads the leading number and ignores the rest, so "7x"
                        // gives 7 and "" or "abc" gives 0. Convert.ToInt32 then rounds halves to
                        // even, so "2.5" becomes 2 and "3.5" becomes 4.
                        case "expdateremindbefore":
                            ExpDateRemindBefore = Convert.ToInt32(Conversion.Val(mValue));
                            break;
                        // Same parsing as the case above. A value beyond int range throws in
                        // Convert.ToInt32, the catch below records it, and rows not yet visited
                        // are left unread.
                        case "latemarklwp":
                            LatemarkLWP = Convert.ToInt32(Conversion.Val(mValue));
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // Assignments made before the failing row remain in place, so a failed call can
                // leave the object partly filled, with the remaining settings at their earlier
                // values.
                ex = exception;
            }
        }
    }
}
