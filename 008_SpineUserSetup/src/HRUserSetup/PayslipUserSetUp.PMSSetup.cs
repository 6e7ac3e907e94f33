/*
 * Saves the single PMS settings row in the PMSWebSetUp table, keyed by SetUpType 'PMS'. It first
 * queries for that row, then builds either an INSERT or an UPDATE with positional OleDb
 * placeholders and fills them from the class's PMS members. The SQL text and the parameter list
 * are built separately but must stay in the same order, because OleDb binds ? by position. A
 * session flag adds or drops the DecimalValue column in all three places at once. The shared
 * command field mCmd1 carries first the lookup query and then the write.
 */
using PelriZa;
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Text;
using System.Web.UI;
using TorriTix;
namespace HRUserSetup
{
    public partial class PayslipUserSetUp
    {
        #region "Methods"
        /// <summary>
        /// Inserts the PMS setup row if none exists, otherwise updates it, and returns true once
        /// the write has run. Any exception, whether from the session, the lookup or the write, is
        /// caught and reported only as false, so callers cannot tell which step failed. The result
        /// does not depend on how many rows the write touched.
        /// </summary>
        public bool SavePMSSetup()
        {
            // Declared outside the try so the finally block can close it. It stays null if the
            // lookup throws before a reader is returned.
            DbDataReader objReader = null;
            try
            {
                // A new Page is only a way to reach the session for the current request.
                // Convert.ToString turns a missing session entry into an empty string, so
                // DecimalValue is handled only when the entry is exactly "Y".
                Page page = new Page();
                string profileInfo = Convert.ToString(page.Session["PMSDecimalSetup"]);

                // mCmd1 is a field passed by ref, so GetCommand may assign the command that both
                // the lookup and the later write use.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                
                // Holds the INSERT or UPDATE text. It becomes the command text only after the
                // lookup has used mCmd1.
                StringBuilder sb = new StringBuilder();

                // Only whether a row exists matters here; the selected column is never read.
                mCmd1.CommandText = "Select SetUpType from PMSWebSetUp Where SetUpType='PMS' ";

                objReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // No 'PMS' row means this is the first save, so a row is inserted. Otherwise the
                // existing row is updated in place.
                if (objReader.HasRows == false)
                {

                    // The column list and the Values list below must hold the same number of
                    // entries in the same order as the parameters added later. Without
                    // DecimalValue there are 74 columns, 74 placeholders and 74 parameters. With
                    // it there are 75 of each.
                    sb.Append(" Insert into PMSWebSetUp (HederNote, HideGraceCol, HideSelfWtg, ");
                    sb.Append(" ScoreWithoutDesi, EmailToHOD, EmailToNextHOD, EmailToHR,");
                    sb.Append(" SMSToHOD, SMSToNextHOD, SMSToHR, ");
                    sb.Append(" DefaultWtgValue, IsEmpGoal100, ShowHodComment, ");
                    sb.Append(" HideGraceScoreApr, HODCommToEmpRpt, HRCommToEmpRpt, ");
                    sb.Append(" AllowEmpAgreePMS, MaxEmpGoalDef, HideEmpInfoForHOD, ");
                    sb.Append(" HideEmpInfoForHOD_Options, NormForm,AllowEmpSelGoalFrmLib, ");
                    sb.Append(" DoNotAllowToActCal_GoalsInProc, GoalBasedTask, AllowAprSelGoalFrmLib, AllowHRSelGoalFrmLib, ");
                    sb.Append(" ShowHOD1, ShowHOD2, ShowHOD3, ShowHOD4, ShowHOD5, ShowHRValue, ShowCorrectionFactor, AllowPastDaysEntry, ShowHODHRValueforHR, ShowHODKSAKRAGoals, EmpDescMandotary ");
                    sb.Append(" ,CalcHRRating ");

                    // This must agree with the checks that add the matching placeholder and
                    // parameter. If one is skipped, every later value shifts by one column.
                    if (profileInfo == "Y")
                    {
                        sb.Append(" , DecimalValue ");
                    }
                    // With profileInfo "Y", DecimalValue falls between CalcHRRating and
                    // RestrictGoalWithTotWeightage. @DecimalValue is added in the same slot, as
                    // the 39th parameter.
                    sb.Append(" ,RestrictGoalWithTotWeightage ");
                    sb.Append(" ,ShowCorrFactorforKRA, ShowCorrFactorforGoal, CalCorrFactorforKRA, CalCorrFactorforGoal ");
                    sb.Append(" ,AppraisalCommentIsMandatory ");
                    sb.Append(" ,DocSelfAppr ");
                    sb.Append(" ,CalCorrFactorforKRAHOD1,CalCorrFactorforKRAHOD2,CalCorrFactorforKRAHOD3,CalCorrFactorforKRAHOD4,CalCorrFactorforKRAHOD5 ");
                    sb.Append(" ,CalCorrFactorforGoalHOD1,CalCorrFactorforGoalHOD2,CalCorrFactorforGoalHOD3,CalCorrFactorforGoalHOD4,CalCorrFactorforGoalHOD5 ");
                    sb.Append(" ,ShowProgressBar,ShowGoalHeadCategoryWtg,ShowSlabInfoWithRating,ShowKPISectionalScoreCal ");
                    sb.Append(" ,ShowTrainingAndKnowledge,ShowPotentialAssessments,ShowPastAppraisalData,Show9boxData ");
                    sb.Append(" ,ShowmanagerRemarks,ShowFinalassessmentRR ");
                    sb.Append(" ,ShowApprWtgRating ");
                    sb.Append(" ,ShowFeedback ");
                    sb.Append(" , ShowKPIHODLevel1Rating, ShowKPIHODLevel2Rating, ShowKPIHODLevel3Rating, ShowKPIHODLevel4Rating, ShowKPIHODLevel5Rating, ShowKPIAverageScore ");

                    // SetUpType comes last, so the final parameter, @SetUpType set to "PMS", fills
                    // it. This is what lets the lookup find the row on the next save.
                    sb.Append(" ,SetUpType ) ");

                    // The groups of placeholders do not line up with the column lines above, but
                    // the totals do. There are 39 before the optional DecimalValue, matching the
                    // 38 columns through EmpDescMandotary plus CalcHRRating, and 35 after it,
                    // matching the remaining 36 columns minus one. That gives 74 on each side.
                    sb.Append(" Values(?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? , ?, ?  ");
                    // Adds the placeholder for DecimalValue in the same position as its column and
                    // its parameter.
                    if (profileInfo == "Y")
                    {
                        sb.Append(" , ? ");
                    }
                    sb.Append(" ,? ");
                    sb.Append(" ,? ,? ,? ,? ");
                    sb.Append(" ,? ");
                    sb.Append(" ,? ");
                    sb.Append(" ,?, ?, ?, ?, ?, ?, ?, ?, ?, ?");
                    sb.Append(" ,?, ?, ?, ?, ?, ?, ?, ?");
                    sb.Append(" ,?, ?");
                    sb.Append(" ,? ");
                    sb.Append(" ,? ");
                    sb.Append(" ,?,?,?,?,?,? ");
                    sb.Append(" ) ");

                }
                else
                {

                    // The SET list keeps exactly the INSERT column order. This lets one parameter
                    // list serve both statements.
                    sb.Append(" Update PMSWebSetUp set HederNote=?, HideGraceCol=?, HideSelfWtg=?, ");
                    sb.Append(" ScoreWithoutDesi=?, EmailToHOD=?, EmailToNextHOD=?, EmailToHR=?, ");
                    sb.Append(" SMSToHOD=?, SMSToNextHOD=?, SMSToHR=?, ");
                    sb.Append(" DefaultWtgValue=?, IsEmpGoal100=? ,ShowHodComment=?, HideGraceScoreApr=?, ");
                    sb.Append(" HODCommToEmpRpt=?, HRCommToEmpRpt=?, AllowEmpAgreePMS=?, ");
                    sb.Append(" MaxEmpGoalDef=?, HideEmpInfoForHOD=?, HideEmpInfoForHOD_Options=?, ");
                    sb.Append("  NormForm=?,AllowEmpSelGoalFrmLib=?, DoNotAllowToActCal_GoalsInProc=?, ");
                    sb.Append(" GoalBasedTask=?, AllowAprSelGoalFrmLib=?, AllowHRSelGoalFrmLib=?, ");
                    sb.Append(" ShowHOD1=?, ShowHOD2=?, ShowHOD3=?, ShowHOD4=?, ShowHOD5=?, ShowHRValue=?, ");
                    sb.Append("  ShowCorrectionFactor=?, AllowPastDaysEntry=?, ShowHODHRValueforHR=?, ShowHODKSAKRAGoals=? "); 
                    sb.Append(" ,EmpDescMandotary = ? ");
                    sb.Append(" ,CalcHRRating=? ");
                    // The same session flag adds DecimalValue here. When it is not "Y", the stored
                    // DecimalValue is left unchanged rather than reset.
                    if (profileInfo == "Y")
                    {
                        sb.Append(" , DecimalValue = ? ");
                    }
                    sb.Append(" ,RestrictGoalWithTotWeightage=? ");
                    sb.Append(" ,ShowCorrFactorforKRA=?, ShowCorrFactorforGoal=?, CalCorrFactorforKRA=? ,CalCorrFactorforGoal=? ");
                    sb.Append(" ,AppraisalCommentIsMandatory=? ");
                    sb.Append(" ,DocSelfAppr=? ");
                    sb.Append(" ,CalCorrFactorforKRAHOD1=?,CalCorrFactorforKRAHOD2=?,CalCorrFactorforKRAHOD3=?,CalCorrFactorforKRAHOD4=? ");
                    sb.Append(" ,CalCorrFactorforKRAHOD5=?,CalCorrFactorforGoalHOD1=?,CalCorrFactorforGoalHOD2=?,CalCorrFactorforGoalHOD3=?");
                    sb.Append(" ,CalCorrFactorforGoalHOD4=?,CalCorrFactorforGoalHOD5=?");
                    sb.Append(" ,ShowProgressBar=?,ShowGoalHeadCategoryWtg=?,ShowSlabInfoWithRating=?,ShowKPISectionalScoreCal=? ");
                    sb.Append(" ,ShowTrainingAndKnowledge=?,ShowPotentialAssessments=?,ShowPastAppraisalData=?,Show9boxData=? ");
                    sb.Append(" ,ShowmanagerRemarks=?,ShowFinalassessmentRR=? ");
                    sb.Append(" ,ShowApprWtgRating=?");
                    sb.Append(" ,ShowFeedback=?");
                    sb.Append(" , ShowKPIHODLevel1Rating=?, ShowKPIHODLevel2Rating=?, ShowKPIHODLevel3Rating=?, ShowKPIHODLevel4Rating=?, ShowKPIHODLevel5Rating=?, ShowKPIAverageScore=?  ");
                    // The WHERE placeholder is last, so the same final @SetUpType parameter fills
                    // it that fills the SetUpType column in the INSERT. Both statements therefore
                    // take 74 or 75 parameters in the same order.
                    sb.Append(" WHERE SetUpType=? ");
                }

                // The reader was only needed for HasRows. It is closed before the parameters are
                // rebuilt and the write runs on the same command.
                objReader.Close();
                
                // Drops whatever parameters the lookup ran with, so the first parameter added next
                // lines up with the first ? of the write.
                mCmd1.Parameters.Clear();
                // The names below are only keys for setting values later. The provider matches by
                // position, so the order of these Add calls is what decides which column each
                // value reaches.
                mCmd1.Parameters.Add("@HederNote", OleDbType.VarChar);
                mCmd1.Parameters.Add("@HideGraceCol", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@HideSelfWtg", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ScoreWithoutDesi", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@EmailToHOD", OleDbType.VarChar);
                mCmd1.Parameters.Add("@EmailToNextHOD", OleDbType.VarChar);
                mCmd1.Parameters.Add("@EmailToHR", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SMSToHOD", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SMSToNextHOD", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SMSToHR", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DefaultWtgValue", OleDbType.Double);
                mCmd1.Parameters.Add("@IsEmpGoal100", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowHodComment", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@HideGraceScoreApr", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@HODCommToEmpRpt", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@HRCommToEmpRpt", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@AllowEmpAgreePMS", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@MaxEmpGoalDef", OleDbType.Integer);
                mCmd1.Parameters.Add("@HideEmpInfoForHOD", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@HideEmpInfoForHOD_Options", OleDbType.VarChar);                
                mCmd1.Parameters.Add("@NormForm", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowEmpSelGoalFrmLib", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@DoNotAllowToActCal_GoalsInProc", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@GoalBasedTask", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@AllowAprSelGoalFrmLib", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@AllowHRSelGoalFrmLib", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowHOD1", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowHOD2", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowHOD3", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowHOD4", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowHOD5", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowHRValue", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowCorrectionFactor", OleDbType.TinyInt);
                // Nullable so that a missing AllowPastDaysEntry can be stored as NULL. See where
                // its value is set below.
                mCmd1.Parameters.Add("@AllowPastDaysEntry", OleDbType.DBDate);
                mCmd1.Parameters["@AllowPastDaysEntry"].IsNullable = true;
                mCmd1.Parameters.Add("@ShowHODHRValueforHR", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowHODKSAKRAGoals", OleDbType.VarChar);
                mCmd1.Parameters.Add("@EmpDescMandotary", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalcHRRating", OleDbType.VarChar);

                // Third of the three DecimalValue checks. This one must sit between @CalcHRRating
                // and @RestrictGoalWithTotWeightage, as the column and placeholder do.
                if (profileInfo == "Y")
                {
                    mCmd1.Parameters.Add("@DecimalValue", OleDbType.Integer);
                }

                mCmd1.Parameters.Add("@RestrictGoalWithTotWeightage", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ShowCorrFactorforKRA", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowCorrFactorforGoal", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@CalCorrFactorforKRA", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforGoal", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AppraisalCommentIsMandatory", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@DocSelfAppr", OleDbType.VarChar);

                mCmd1.Parameters.Add("@CalCorrFactorforKRAHOD1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforKRAHOD2", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforKRAHOD3", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforKRAHOD4", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforKRAHOD5", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforGoalHOD1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforGoalHOD2", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforGoalHOD3", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforGoalHOD4", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CalCorrFactorforGoalHOD5", OleDbType.VarChar);
                // The lowercase key matches the lookup where its value is set. It lands in
                // ShowProgressBar purely by position.
                mCmd1.Parameters.Add("@showprogressbar", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowGoalHeadCategoryWtg", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowSlabInfoWithRating", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowKPISectionalScoreCal", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowTrainingAndKnowledge", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowPotentialAssessments", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowPastAppraisalData", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@Show9boxData", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowmanagerRemarks", OleDbType.TinyInt);
                // This key differs from the column name ShowFinalassessmentRR. It still fills that
                // column because both are 58th after the optional DecimalValue.
                mCmd1.Parameters.Add("@ShowFinalassessmentRemarkRating", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowApprWtgRating", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowFeedback", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowKPIHODLevel1Rating", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowKPIHODLevel2Rating", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowKPIHODLevel3Rating", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowKPIHODLevel4Rating", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowKPIHODLevel5Rating", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowKPIAverageScore", OleDbType.TinyInt);

                // Must stay last. It supplies the final ? of both the INSERT and the UPDATE.
                mCmd1.Parameters.Add("@SetUpType", OleDbType.VarChar);

                // A null note becomes an empty string before encoding. The field itself is
                // overwritten with the encoded and trimmed text.
                mPMSNote = GlobalFunctions.HtmlEncode(Convert.ToString(mPMSNote ?? ""));

                // Trimming happens after HTML encoding, so encoded entities count toward the
                // limit. For example, an encoded note of 300 characters is cut to its first 255
                // when GDatabaseType is 1, but is kept whole otherwise, since it is under 2500.
                if (WebConnection.BraneBex.GDatabaseType == 1)
                {
                    mPMSNote = ((mPMSNote.Length > 255) ? mPMSNote.Substring(0, 255) : mPMSNote);
                }
                else
                {
                    mPMSNote = ((mPMSNote.Length > 2500) ? mPMSNote.Substring(0, 2500) : mPMSNote);
                }
                
                // Values are set by parameter key, so their order here does not matter; only the
                // Add order above does. Several parameters take members with different names, such
                // as @IsEmpGoal100 from ValidateWtgValue, @HideGraceScoreApr from
                // HideGraceScoreInAppraisal and @ShowApprWtgRating from ShowApprWtgRatingAppr.
                mCmd1.Parameters["@HederNote"].Value = mPMSNote;
                mCmd1.Parameters["@HideGraceCol"].Value = mHideGraceCol;
                mCmd1.Parameters["@HideSelfWtg"].Value = mhideSelfWtg;
                mCmd1.Parameters["@ScoreWithoutDesi"].Value = mScoreWithoutDeci;
                mCmd1.Parameters["@EmailToHOD"].Value = mEmailToHODPMS;
                mCmd1.Parameters["@EmailToNextHOD"].Value = mEmailToNextHODPMS;
                mCmd1.Parameters["@EmailToHR"].Value = mEmailToHRPMS;
                mCmd1.Parameters["@SMSToHOD"].Value = mSMSToHODPMS;
                mCmd1.Parameters["@SMSToNextHOD"].Value = mSMSToNextHODPMS;
                mCmd1.Parameters["@SMSToHR"].Value = mSMSToHRPMS;
                mCmd1.Parameters["@DefaultWtgValue"].Value = DefaultWtgValue;
                mCmd1.Parameters["@IsEmpGoal100"].Value = ValidateWtgValue;
                mCmd1.Parameters["@ShowHodComment"].Value = mShowHodComment;
                mCmd1.Parameters["@HideGraceScoreApr"].Value = HideGraceScoreInAppraisal;
                mCmd1.Parameters["@HODCommToEmpRpt"].Value = mHODCommToEmpRptPMS;
                mCmd1.Parameters["@HRCommToEmpRpt"].Value = mHRCommToEmpRptPMS;
                mCmd1.Parameters["@AllowEmpAgreePMS"].Value = mAllowEmpAgreePMS;
                mCmd1.Parameters["@MaxEmpGoalDef"].Value = mMaxEmpGoalDefPMS;
                mCmd1.Parameters["@HideEmpInfoForHOD"].Value = mHideEmpInfoForHOD;
                mCmd1.Parameters["@HideEmpInfoForHOD_Options"].Value = mHideEmpInfoForHOD_Options;
                // NormForm is HTML-encoded like the note but is not trimmed to any length.
                mCmd1.Parameters["@NormForm"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(mPMSNormForm ?? ""));
                mCmd1.Parameters["@AllowEmpSelGoalFrmLib"].Value = AllowEmpSelGoalFrmLib;
                mCmd1.Parameters["@DoNotAllowToActCal_GoalsInProc"].Value = DoNotAllowToActCal_GoalsInProc;
                mCmd1.Parameters["@GoalBasedTask"].Value = GoalBasedTask;
                mCmd1.Parameters["@AllowAprSelGoalFrmLib"].Value = AllowAprSelGoalFrmLib;
                mCmd1.Parameters["@AllowHRSelGoalFrmLib"].Value = AllowHRSelGoalFrmLib;
                mCmd1.Parameters["@ShowHOD1"].Value = ShowHOD1;
                mCmd1.Parameters["@ShowHOD2"].Value = ShowHOD2;
                mCmd1.Parameters["@ShowHOD3"].Value = ShowHOD3;
                mCmd1.Parameters["@ShowHOD4"].Value = ShowHOD4;
                mCmd1.Parameters["@ShowHOD5"].Value = ShowHOD5;
                mCmd1.Parameters["@ShowHRValue"].Value = ShowHRValue;
                mCmd1.Parameters["@ShowCorrectionFactor"].Value = ShowCorrectionFactor;

                // ADO.NET stores a database NULL only from DBNull.Value. That is why an empty
                // AllowPastDaysEntry is mapped to it, instead of the parameter being left with a
                // plain null.
                if (AllowPastDaysEntry.HasValue)
                {
                    mCmd1.Parameters["@AllowPastDaysEntry"].Value = AllowPastDaysEntry;
                }
                else
                {
                    mCmd1.Parameters["@AllowPastDaysEntry"].Value = DBNull.Value;
                }

                mCmd1.Parameters["@ShowHODHRValueforHR"].Value = ShowHODHRValueforHR;
                mCmd1.Parameters["@ShowHODKSAKRAGoals"].Value = ShowHODKSAKRAGoals;
                mCmd1.Parameters["@EmpDescMandotary"].Value = EmpDescMandotary;
                mCmd1.Parameters["@CalcHRRating"].Value = mPMSCalcHRRating;

                // @DecimalValue exists only when the flag is "Y", so the lookup by key has to be
                // guarded by the same check.
                if (profileInfo == "Y")
                {
                    mCmd1.Parameters["@DecimalValue"].Value = DecimalValue;
                }

                mCmd1.Parameters["@RestrictGoalWithTotWeightage"].Value = RestrictGoalWithTotWeightage;
                mCmd1.Parameters["@ShowCorrFactorforKRA"].Value = ShowCorrFactorforKRA;
                mCmd1.Parameters["@ShowCorrFactorforGoal"].Value = ShowCorrFactorforGoal;
                mCmd1.Parameters["@CalCorrFactorforKRA"].Value = mCalCorrFactorforKRA;
                mCmd1.Parameters["@CalCorrFactorforGoal"].Value = mCalCorrFactorforGoal;
                mCmd1.Parameters["@AppraisalCommentIsMandatory"].Value = AppraisalCommentIsMandatory;
                mCmd1.Parameters["@DocSelfAppr"].Value = DocSelfAppr; 
                mCmd1.Parameters["@CalCorrFactorforKRAHOD1"].Value = CalCorrFactorforKRAHOD1;
                mCmd1.Parameters["@CalCorrFactorforKRAHOD2"].Value = CalCorrFactorforKRAHOD2;
                mCmd1.Parameters["@CalCorrFactorforKRAHOD3"].Value = CalCorrFactorforKRAHOD3;
                mCmd1.Parameters["@CalCorrFactorforKRAHOD4"].Value = CalCorrFactorforKRAHOD4;
                mCmd1.Parameters["@CalCorrFactorforKRAHOD5"].Value = CalCorrFactorforKRAHOD5;
                mCmd1.Parameters["@CalCorrFactorforGoalHOD1"].Value = CalCorrFactorforGoalHOD1;
                mCmd1.Parameters["@CalCorrFactorforGoalHOD2"].Value = CalCorrFactorforGoalHOD2;
                mCmd1.Parameters["@CalCorrFactorforGoalHOD3"].Value = CalCorrFactorforGoalHOD3;
                mCmd1.Parameters["@CalCorrFactorforGoalHOD4"].Value = CalCorrFactorforGoalHOD4;
                mCmd1.Parameters["@CalCorrFactorforGoalHOD5"].Value = CalCorrFactorforGoalHOD5;
                mCmd1.Parameters["@showprogressbar"].Value = showprogressbar;
                mCmd1.Parameters["@ShowGoalHeadCategoryWtg"].Value = ShowGoalHeadCategoryWtg;
                mCmd1.Parameters["@ShowSlabInfoWithRating"].Value = ShowSlabInfoWithRating;
                mCmd1.Parameters["@ShowKPISectionalScoreCal"].Value = ShowKPISectionalScoreCal;
                mCmd1.Parameters["@ShowTrainingAndKnowledge"].Value = ShowTrainingAndKnowledge;
                mCmd1.Parameters["@ShowPotentialAssessments"].Value = ShowPotentialAssessments;
                mCmd1.Parameters["@ShowPastAppraisalData"].Value = ShowPastAppraisalData;
                mCmd1.Parameters["@Show9boxData"].Value = Show9boxData;
                mCmd1.Parameters["@ShowmanagerRemarks"].Value = ShowmanagerRemarks;
                mCmd1.Parameters["@ShowFinalassessmentRemarkRating"].Value = ShowFinalassessmentRemarkRating;
                mCmd1.Parameters["@ShowApprWtgRating"].Value = ShowApprWtgRatingAppr;
                mCmd1.Parameters["@ShowFeedback"].Value = ShowFeedback;
                mCmd1.Parameters["@ShowKPIHODLevel1Rating"].Value = ShowKPIHODLevel1Rating;
                mCmd1.Parameters["@ShowKPIHODLevel2Rating"].Value = ShowKPIHODLevel2Rating;
                mCmd1.Parameters["@ShowKPIHODLevel3Rating"].Value = ShowKPIHODLevel3Rating;
                mCmd1.Parameters["@ShowKPIHODLevel4Rating"].Value = ShowKPIHODLevel4Rating;
                mCmd1.Parameters["@ShowKPIHODLevel5Rating"].Value = ShowKPIHODLevel5Rating;
                mCmd1.Parameters["@ShowKPIAverageScore"].Value = ShowKPIAverageScore;

                // Fixed key for the single PMS settings row. It is the inserted SetUpType in the
                // first case and the WHERE value in the second.
                mCmd1.Parameters["@SetUpType"].Value = "PMS";
                
                // The write text replaces the lookup query only now, after all parameters are in
                // place.
                mCmd1.CommandText = sb.ToString();

                // Runs whichever statement the lookup chose. An error here goes to the catch and
                // makes the method return false.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                
                return true;
            }
            catch (Exception)
            {
                // The exception is discarded, so only the false return signals a failure.
                return false;
            }
            finally
            {
                // Covers a throw between opening the reader and the explicit Close, for example
                // while building the SQL. The IsClosed check avoids closing a reader that has
                // already been closed.
                if (objReader != null)
                {
                    if (objReader.IsClosed == false)
                    { objReader.Close(); }
                }
            }
        }
        #endregion

    }
}
