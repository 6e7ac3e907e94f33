/*
 * Supplies the home page's expiry reminders, calendar entries, alerts and policy acceptances for
 * an employee. Most methods build OLE DB SQL with positional ? markers, bind parameters in the
 * same order as those markers, and run the text through objDB. The seven calendar and dashboard
 * queries share one shape: get a command into the shared mCmd1, clear its parameters, build SQL in
 * the shared sb, append any caller filter, then execute. On any exception they store it in
 * GlobalFunctions.gException and return null. GetAlertsListForEmail and
 * UpdateEmailFlagApproverWise use the same window, so the flag update covers the rows that were
 * listed.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Data.OleDb;
using HRUserSetup;
using WebConnection;
using TorriTix;
using PelriZa.Interface;
using Microsoft.VisualBasic;
using System.Collections;
using System.Web.UI.WebControls;

namespace BridaFen
{
	public partial class HomePageComp
	{
		/// <summary>
		/// Returns a Hashtable keyed "D" for the driving licence and "P" for the passport, each
		/// holding an HTML message. A key is added only when today falls inside the reminder window
		/// that ends on that document's expiry day. The table is empty when neither applies.
		/// </summary>
		public Hashtable ExpiryDateReminder(int mEmpCode)
		{
			int Rebefore = 0;
			DateTime? mExpDate = null;
			DateTime? mPPExpDate = null;
			StringBuilder sb1 = new StringBuilder();
			Hashtable Hash1 = new Hashtable();
			try {
				EmpPersonalDetail objPers = new EmpPersonalDetail(mProvider);
				PayslipUserSetUp objSetUp = new PayslipUserSetUp(mProvider);
				objSetUp.GetOtherWebUserSetup();

				// Negated so that AddDays moves back from the expiry date. For example, a setting
				// of 15 gives -15, so the window runs from 15 days before expiry through the
				// expiry day itself.
				Rebefore = objSetUp.ExpDateRemindBefore * -1;
				// The personal details must be loaded before the HasValue checks below, because
				// those checks read the values filled here.
				objPers.CallFill_PersonalDetail(mEmpCode);
				if (objPers.LicexpDate.HasValue) {
					mExpDate = Convert.ToDateTime(objPers.LicexpDate).AddDays(Rebefore);
					// Both bounds are inclusive. A document that has already expired, or one still
					// further out than the setting, produces no entry.
					if (DateAndTime.Today.Date >= mExpDate && DateAndTime.Today.Date <= Convert.ToDateTime(objPers.LicexpDate)) {
						// Hashtable.Add throws on a duplicate key. Each key is added at most once
						// per call, so that cannot happen here.
						Hash1.Add("D", "Your Licence No. <b>" + objPers.DrvlicenseNo + "</b> expires on <b>" + GlobalFunctions.FormatDate(Convert.ToDateTime(objPers.LicexpDate), GlobalFunctions.gFormatDate.MonthCharYear) + "</b>");
					}
				}
				
				if (objPers.PPExpirydate.HasValue) {
					mPPExpDate = Convert.ToDateTime(objPers.PPExpirydate).AddDays(Rebefore);
					if (DateAndTime.Today.Date >= mPPExpDate && DateAndTime.Today.Date <= Convert.ToDateTime(objPers.PPExpirydate)) {
						Hash1.Add("P", "Your Passport No. <b>" + objPers.Passportno + "</b> expires on <b>" + GlobalFunctions.FormatDate(Convert.ToDateTime(objPers.PPExpirydate), GlobalFunctions.gFormatDate.MonthCharYear) + "</b>");
					}
				}

				return Hash1;
			} catch (Exception) {
				// Returns whatever was added before the failure. For example, the licence entry is
				// kept if the passport part throws.
				return Hash1;
			} finally {
			}

		}

		/// <summary>
		/// Lists daily attendance rows joined to employee info, ordered by date. The date range
		/// applies only when both strings are non-empty, and mEmpCode 0 returns every employee.
		/// </summary>
		public DataSet DailyAttendenceDashboard(int mEmpCode, string mFromDate, string mToDate, string mFilterCond)
		{
			DataSet ds = new DataSet();
			BraneBex.GetCommand(ref mCmd1);
			sb = new StringBuilder();
			try {
				mCmd1.Parameters.Clear();
				sb.Append(" SELECT DailyAtten.emp_code, emp_t_code, emp_name, ");
				sb.Append(" Dt, InTime, OutTime, ShiftInTime, ShiftOutTime, UDAType1, ");
				sb.Append(" DailyAtten.Portion, UDAType2, LateMark, DAType1,DAType2, TotHrs, LateHrs, OtHrs, InLateMark, OutLateMark, LateMark, ");
				// The same master table is joined twice under two aliases, so each of the two
				// attendance type codes gets its own description, colour and type. LEFT JOIN keeps
				// days whose codes have no master row.
				sb.Append(" AttenTypeMaster1.TypeDesc \"TypeDesc1\", AttenTypeMaster1.ColourValue \"ColourValue1\", ");
				sb.Append(" AttenTypeMaster1.UserAttenType \"UserAttenType1\", ");
				sb.Append(" AttenTypeMaster2.TypeDesc \"TypeDesc2\", AttenTypeMaster2.ColourValue \"ColourValue2\", ");
				sb.Append(" AttenTypeMaster2.UserAttenType \"UserAttenType2\" ");
				sb.Append(" FROM DailyAtten INNER JOIN Empinfo ");
				sb.Append(" ON DailyAtten.emp_code = Empinfo.emp_code ");
				sb.Append(" LEFT JOIN AttenTypeMaster AttenTypeMaster1 ");
				sb.Append(" ON DailyAtten.UDAType1 = AttenTypeMaster1.UserAttenType ");
				sb.Append(" LEFT JOIN AttenTypeMaster AttenTypeMaster2 ");
				sb.Append(" ON DailyAtten.UDAType2 = AttenTypeMaster2.UserAttenType ");
				// The always-true condition lets each optional clause below begin with AND.
				sb.Append(" WHERE 1 =1 ");
				if (mFromDate != "" && mToDate != "") {
					// The date parameters are added before the employee parameter because OLE DB
					// matches ? markers by position, not by name.
					sb.Append(" AND DailyAtten.dt >= ? AND DailyAtten.dt <= ? ");
					mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
					mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
					// Convert.ToDateTime throws on text it cannot parse. The catch then records
					// the exception and the method returns null.
					mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
					mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);
				}
				if (mEmpCode != 0) {
					sb.Append(" AND DailyAtten.emp_code = ? ");
					mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
					mCmd1.Parameters["@Empcode"].Value = mEmpCode;
				}
				if (mFilterCond != "") {
					// mFilterCond is appended as raw SQL after the bound conditions, so it must
					// begin with its own AND. Any ? inside it would have no matching parameter.
					sb.Append(mFilterCond);
				}
				// ORDER BY is appended last, so the caller's filter must be a plain WHERE
				// condition.
				sb.Append(" ORDER BY Dt ASC ");
				mCmd1.CommandText = sb.ToString();
				ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
				return ds;
			} catch (Exception ex) {
				GlobalFunctions.gException = ex;
				ds = null;
				return null;
			}
		}

		/// <summary>
		/// Returns an employee's actual in and out times with the shift code. The range is filtered
		/// on ShiftInTime rather than on the attendance date.
		/// </summary>
		public DataSet getActualInOutCalendar(int mEmpCode, string mFromDate, string mToDate, string mFilterCond)
		{
			DataSet ds = new DataSet();
			BraneBex.GetCommand(ref mCmd1);
			sb = new StringBuilder();
			try {
				mCmd1.Parameters.Clear();
				sb.Append(" SELECT DailyAtten.Dt, DailyAtten.InTime, DailyAtten.OutTime, ShiftCode  ");
				sb.Append(" FROM DailyAtten INNER JOIN Shifts ");
				sb.Append(" ON Shifts.shiftid = DailyAtten.shiftId ");
				sb.Append(" WHERE emp_code = ? AND ShiftInTime >= ? AND ShiftInTime <= ? ");
				mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
				mCmd1.Parameters.Add("@FromDt", OleDbType.Date);
				mCmd1.Parameters.Add("@ToDt", OleDbType.Date);
				mCmd1.Parameters["@Empcode"].Value = mEmpCode;
				// The start keeps the parsed value, and the end is pushed to 23:59:59 of the
				// to-date. A shift beginning at any time on the last day therefore still matches.
				mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate).AddHours(0).AddMinutes(0).AddSeconds(0);
				mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate).AddHours(23).AddMinutes(59).AddSeconds(59);
				if (mFilterCond != "") {
					sb.Append(mFilterCond);
				}
				mCmd1.CommandText = sb.ToString();
				return objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
			} catch (Exception ex) {
				GlobalFunctions.gException = ex;
				ds = null;
				return null;
			}
		}

		/// <summary>
		/// Returns interview rounds assigned to the employee, with the vacancy heading as title and
		/// the round date as dt. The inner join to InterviewPanelCategory drops rounds whose
		/// PanelCatID has no category row.
		/// </summary>
		public DataSet getInterviewerSchedule(int mEmpCode, string mFromDate, string mToDate, string mFilterCond)
		{
			DataSet ds = new DataSet();
			BraneBex.GetCommand(ref mCmd1);
			sb = new StringBuilder();
			try {
				mCmd1.Parameters.Clear();
				sb.Append(" Select VacancyMaster.jobhead as title, InterviewRoundTrans.RoundDt as dt , InterviewRoundTrans.Roundtime ");
				sb.Append(" From InterviewRoundTrans Inner Join  InterviewMaster  ");
				sb.Append(" On InterviewMaster.InterviewID =InterviewRoundTrans.InterviewID Inner Join VacancyMaster ");
				sb.Append(" On VacancyMaster.VacancyId =InterviewMaster.VacancyId Inner Join InterviewPanelCategory ");
				sb.Append(" On InterviewRoundTrans.PanelCatID=InterviewPanelCategory.PanelCatID ");
				sb.Append(" Where InterviewRoundTrans.Emp_Code=? and InterviewRoundTrans.RoundDt >= ? and InterviewRoundTrans.RoundDt <=? ");
				mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
				mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
				mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
				mCmd1.Parameters["@Empcode"].Value = mEmpCode;
				mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
				mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);
				if (mFilterCond != "") {
					sb.Append(mFilterCond);
				}
				mCmd1.CommandText = sb.ToString();
				return objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
			} catch (Exception ex) {
				GlobalFunctions.gException = ex;
				ds = null;
				return null;
			}
		}

		/// <summary>
		/// Returns the employee's trainings, excluding status N or D and keeping only TT_WILLING
		/// values 1 or 3. A training qualifies when its start date or its end date lies inside the
		/// requested range.
		/// </summary>
		public DataSet getTrainingSchedule(int mEmpCode, string mFromDate, string mToDate, string mFilterCond)
		{
			DataSet ds = new DataSet();
			BraneBex.GetCommand(ref mCmd1);
			sb = new StringBuilder();
			try {
				mCmd1.Parameters.Clear();
				sb.Append(" SELECT TR_NAME, tr_startdate, TR_ENDDATE ,TRAININGMAST.TR_TIMING ");
				sb.Append(" FROM TRAININGMAST INNER JOIN TRAININGTRANS ");
				sb.Append(" ON TRAININGMAST.TR_ID = TRAININGTRANS.TT_TR_ID ");
				sb.Append(" WHERE TRAININGMAST.TR_STATUS NOT IN ('N','D') ");
				sb.Append(" AND ( TT_WILLING=1  Or TT_WILLING=3 ) ");
				sb.Append(" AND TRAININGTRANS.EMP_CODE = ? AND  ");
				sb.Append(" (TRAININGMAST.TR_STARTDATE >= ? AND  TRAININGMAST.TR_STARTDATE <=?  ");
				// AND binds tighter than OR. The parentheses keep the employee and status
				// conditions applying to both date tests.
				sb.Append(" OR TRAININGMAST.TR_ENDDATE >= ?  AND TRAININGMAST.TR_ENDDATE <=? ) ");
				mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
				mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
				mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
				// Positional markers cannot be reused, so the range is bound twice. The order is
				// employee, from, to, from, to.
				mCmd1.Parameters.Add("@FromDt2", OleDbType.DBDate);
				mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate);
				mCmd1.Parameters["@Empcode"].Value = mEmpCode;
				mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
				mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);
				mCmd1.Parameters["@FromDt2"].Value = Convert.ToDateTime(mFromDate);
				mCmd1.Parameters["@ToDt2"].Value = Convert.ToDateTime(mToDate);
				if (mFilterCond != "") {
					sb.Append(mFilterCond);
				}
				mCmd1.CommandText = sb.ToString();
				return objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
			} catch (Exception ex) {
				GlobalFunctions.gException = ex;
				ds = null;
				return null;
			}
		}

		/// <summary>
		/// Returns expected visitors for the employee in the date range, with ExpectedDt aliased as
		/// dt for the calendar.
		/// </summary>
		public DataSet getVisitorSchedule(int mEmpCode, string mFromDate, string mToDate, string mFilterCond)
		{
			DataSet ds = new DataSet();
			BraneBex.GetCommand(ref mCmd1);
			sb = new StringBuilder();
			try {
				mCmd1.Parameters.Clear();
				sb.Append(" Select ExpectedDt as dt, ExpectedTime,VisiterName,VisitPurpose  ");
				sb.Append(" from visiterlog ");
				sb.Append(" Where Emp_code=? and ExpectedDt >= ? and ExpectedDt <=? ");
				mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
				mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
				mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
				mCmd1.Parameters["@Empcode"].Value = mEmpCode;
				mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
				mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);
				if (mFilterCond != "") {
					sb.Append(mFilterCond);
				}
				mCmd1.CommandText = sb.ToString();
				return objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
			} catch (Exception ex) {
				GlobalFunctions.gException = ex;
				ds = null;
				return null;
			}
		}

		/// <summary>
		/// Returns approved, uncancelled travel requests for the employee that start or end inside
		/// the range, ordered by start date.
		/// </summary>
		public DataSet getTravelSchedule(int mEmpCode, string mFromDate, string mToDate, string mFilterCond)
		{
			DataSet ds = new DataSet();
			BraneBex.GetCommand(ref mCmd1);
			sb = new StringBuilder();
			try {
				mCmd1.Parameters.Clear();
				sb.Append(" SELECT emp_code, FromDate, ToDate,  ");
				// Scalar subqueries look up the origin and destination names separately. The inner
				// join below still drops requests whose destination CityID has no city row.
				sb.Append(" (select CityName from ExpenseCityMaster where CityID=TravelReq.FromCityID) FromCityName, ");
				sb.Append(" (select CityName from ExpenseCityMaster where CityID=TravelReq.CityID) ToCityName ");
				sb.Append(" , TravelPurpose  ");
				sb.Append(" FROM TravelReq INNER JOIN ExpenseCityMaster ON TravelReq.CityID= ExpenseCityMaster.CityID ");
				sb.Append(" WHERE emp_code=? AND ( FromDate >= ? AND FromDate <= ? OR ToDate >= ? AND ToDate <= ? )  ");
				// A null IsCancel counts as not cancelled. Without the IS NULL branch, the <> test
				// would exclude those rows.
				sb.Append(" AND AppStatus='A' and (IsCancel <> 1 or IsCancel is null) ");
				mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
				mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
				mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
				mCmd1.Parameters.Add("@FromDt1", OleDbType.DBDate);
				mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate);
				mCmd1.Parameters["@Empcode"].Value = mEmpCode;
				mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
				mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);
				mCmd1.Parameters["@FromDt1"].Value = Convert.ToDateTime(mFromDate);
				mCmd1.Parameters["@ToDt1"].Value = Convert.ToDateTime(mToDate);
				if (mFilterCond != "") {
					sb.Append(mFilterCond);
				}
				// Appended after the caller filter, so the filter must not contain its own ORDER
				// BY.
				sb.Append(" Order By FromDate ");
				mCmd1.CommandText = sb.ToString();
				return objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
			} catch (Exception ex) {
				GlobalFunctions.gException = ex;
				ds = null;
				return null;
			}
		}

		/// <summary>
		/// Returns approved asset bookings ('A') for the employee in the date range, with slot mode
		/// and times. The inner joins keep only bookings whose asset has both a category and a
		/// category head.
		/// </summary>
		public DataSet getAssetSchedule(int mEmpCode, string mFromDate, string mToDate, string mFilterCond)
		{
			DataSet ds = new DataSet();
			BraneBex.GetCommand(ref mCmd1);
			sb = new StringBuilder();
			try {
				mCmd1.Parameters.Clear();
				sb.Append(" SELECT DISTINCT Empinfo.emp_code,BK_AssetsMaster.BK_AssetsName,BK_AssetsAvailability.bk_date, ");
				sb.Append(" BK_AssetsSlots.BK_PeriodTypeMode,BK_AssetsSlots.BK_FromTime,BK_AssetsSlots.BK_ToTime ");
				sb.Append(" FROM BK_AssetsAvailability ");
				sb.Append(" INNER JOIN BK_AssetsSlots on BK_AssetsSlots.BK_AssetsSlotId = BK_AssetsAvailability.BK_AssetsSlotId  ");
				sb.Append(" INNER JOIN BK_AssetsMaster on BK_AssetsMaster.BK_AssetsId = BK_AssetsSlots.BK_AssetsId  ");
				sb.Append(" INNER JOIN BK_AssetsCategory on BK_AssetsCategory.AssetsCategoryId = BK_AssetsMaster.AssetsCategoryId  ");
				sb.Append(" INNER JOIN BK_AssetsCategoryHead on BK_AssetsCategoryHead.AssetsCategoryHeadId = BK_AssetsCategory.AssetsCategoryHeadId  ");
				sb.Append(" INNER JOIN empinfo on empinfo.emp_code = BK_AssetsAvailability.BK_emp_code  ");
				sb.Append(" WHERE BK_AssetsAvailability.Bk_ApproveStatus = 'A' AND BK_AssetsAvailability.BK_emp_code = ?  ");
				sb.Append(" AND BK_AssetsAvailability.bk_date >= ? AND BK_AssetsAvailability.bk_date <= ? ");
				mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
				mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
				mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
				mCmd1.Parameters["@Empcode"].Value = mEmpCode;
				mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
				mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);
				if (mFilterCond != "") {
					sb.Append(mFilterCond);
				}
				mCmd1.CommandText = sb.ToString();
				return objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
			} catch (Exception ex) {
				GlobalFunctions.gException = ex;
				ds = null;
				return null;
			}
		}

		/// <summary>
		/// Returns unviewed notifications, newest first, filtered by the web notification setup.
		/// mEmpCode 0 returns them for all approvers.
		/// </summary>
		public DataSet GetAlerts(int mEmpCode)
		{
			DataSet ds = new DataSet();
			BraneBex.GetCommand(ref mCmd1);
			sb = new StringBuilder();
			try {
				WebSetUp objWeb = new WebSetUp();
				objWeb.ReturnNotificationSetup();
				string condi = "";
				StringBuilder sbNoti = new StringBuilder();
				sbNoti.Clear();
				// Any value other than "1", including empty, hides that alert type by excluding
				// its OnAction text.
				if (objWeb.GradeTransNoti != "1") {
					sbNoti.Append(" And OnAction != 'GRADE TRANSFER' ");
				}
				if (objWeb.BranchTransNoti != "1") {
					sbNoti.Append(" And OnAction != 'BRANCH TRANSFER' ");
				}
				if (objWeb.DeptTransNoti != "1") {
					sbNoti.Append(" And OnAction != 'DEPARTMENT TRANSFER' ");
				}
				if (objWeb.DivisionTransNoti != "1") {
					// Division and group settings each exclude two OnAction values. Disabling
					// group notifications also hides PROJECT TRANSFER.
					sbNoti.Append(" And OnAction != 'DivisionTransfer' And OnAction != 'DIVISION TRANSFER' ");
				}
				if (objWeb.GroupTransNoti != "1") {
					sbNoti.Append(" And OnAction != 'GROUP TRANSFER' And OnAction != 'PROJECT TRANSFER' ");
				}
				if (objWeb.CategoryTransNoti != "1") {
					sbNoti.Append(" And OnAction != 'CATEGORY TRANSFER' ");
				}
				if (objWeb.DesigTransNoti != "1") {
					sbNoti.Append(" And OnAction != 'DESIGNATION TRANSFER' ");
				}
				if (objWeb.UnitTransNoti != "1") {
					sbNoti.Append(" And OnAction != 'UNIT TRANSFER' ");
				}
				if (objWeb.EmpStatusNoti != "1") {
					sbNoti.Append(" And OnAction != 'RESIGN' ");
				}

				condi = sbNoti.ToString();
				sb.Append(" Select NoteId, Apr_Emp_code, OnAction, AlertNote, ");
				sb.Append(" IsViewed, AddedDate, ViewedDate, smsflag, ");
				sb.Append(" EntryFrom, Ipadd, UserId from NotificationMast ");
				sb.Append(" Where IsViewed=0 ");
				mCmd1.Parameters.Clear();
				// The parameter is added only with its ? marker, keeping the collection in step
				// with the SQL.
				if (mEmpCode != 0) {
					sb.Append(" And Apr_Emp_code = ? ");
					mCmd1.Parameters.Add("@Apr_Emp_code", OleDbType.Integer);
					mCmd1.Parameters["@Apr_Emp_code"].Value = mEmpCode;
				}
				//Conditions depends on Web Setup Notification Setup
				if (condi != "") {
					sb.Append(condi);
				}
				sb.Append(" ORDER BY AddedDate DESC ");
				mCmd1.CommandText = sb.ToString();

				ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
				return ds;
			} catch (Exception ex) {
				GlobalFunctions.gException = ex;
				ds = null;
				return null;
			}
		}

		/// <summary>
		/// Marks one notification viewed, with the current time. It returns true whenever the
		/// update runs without an exception, even if no row had that NoteId. It returns false only
		/// on an exception.
		/// </summary>
		public bool UpdateViewAlert(int notiId)
		{
			OleDbCommand oleCmd = null;
			try {
				System.Web.UI.Page objWeb = new System.Web.UI.Page();
				BraneBex.GetCommand(ref oleCmd);
				StringBuilder sb = new StringBuilder();
				sb.Append(" Update NotificationMast set IsViewed=?, ViewedDate=? ");
				sb.Append(" Where NoteId=? ");
				oleCmd.CommandText = sb.ToString();
				oleCmd.Parameters.Clear();
				// Added in the order of the ? markers: IsViewed, ViewedDate, NoteId.
				oleCmd.Parameters.Add("@IsViewed", OleDbType.TinyInt);
				oleCmd.Parameters.Add("@ViewedDate", OleDbType.DBTimeStamp);
				oleCmd.Parameters.Add("@NoteId", OleDbType.Integer);
				oleCmd.Parameters["@IsViewed"].Value = 1;
				oleCmd.Parameters["@ViewedDate"].Value = GlobalFunctions.getDateTimeNow();
				oleCmd.Parameters["@NoteId"].Value = notiId;
				objDB.ExecNonQuery(Convert.ToString(oleCmd.CommandText), oleCmd.Parameters);
				return true;
			} catch (Exception) {
				return false;
			} finally {
			}
		}

		/// <summary>
		/// Records that the session's employee accepted a policy document. The existing row is
		/// checked first, so a repeat acceptance returns true without inserting a second row.
		/// </summary>
		public bool savePolicyDocAcceptance(int docId)
		{
			OleDbCommand oleCmd = null;
			DataSet ds = new DataSet();
			try {
				System.Web.UI.Page objWeb = new System.Web.UI.Page();
				BraneBex.GetCommand(ref oleCmd);
				StringBuilder sb = new StringBuilder();
				sb.Clear();
				sb.Append(" Select Emp_Code From\tPolicyDocAcceptance ");
				sb.Append(" Where\tdocId = ? And Emp_Code = ?  ");
				oleCmd.Parameters.Clear();
				oleCmd.Parameters.Add("@docId", OleDbType.Integer);
				oleCmd.Parameters.Add("@Emp_Code", OleDbType.Integer);
				oleCmd.Parameters["@docId"].Value = docId;
				// The employee code comes from the EmpCode session value. The insert below uses
				// the same value.
				oleCmd.Parameters["@Emp_Code"].Value = Convert.ToInt32(objWeb.Session["EmpCode"]);
				oleCmd.CommandText = sb.ToString();
				ds = objDB.ExecDataSet(oleCmd.CommandText, oleCmd.Parameters);
				if (ds.Tables[0].Rows.Count == 0) {
					sb.Clear();
					sb.Append(" Insert into PolicyDocAcceptance(srno,Emp_code,docId,ipaddress,AccDatetime) values(?,?,?,?,?) ");
					oleCmd.CommandText = sb.ToString();
					oleCmd.Parameters.Clear();
					oleCmd.Parameters.Add("@srno", OleDbType.Integer);
					oleCmd.Parameters.Add("@Emp_code", OleDbType.Integer);
					oleCmd.Parameters.Add("@docId", OleDbType.Integer);
					oleCmd.Parameters.Add("@ipaddress", OleDbType.VarChar);
					oleCmd.Parameters.Add("@AccDatetime", OleDbType.DBTimeStamp);
					// srno is taken from DbCommon.GetMaxID for PolicyDocAcceptance.srno. The
					// client address comes from the current request's UserHostAddress.
					oleCmd.Parameters["@srno"].Value = DbCommon.GetMaxID("PolicyDocAcceptance", "srno", mProvider);
					oleCmd.Parameters["@Emp_code"].Value = Convert.ToInt32(objWeb.Session["EmpCode"]);
					oleCmd.Parameters["@docId"].Value = docId;
					oleCmd.Parameters["@ipaddress"].Value = HttpContext.Current.Request.UserHostAddress;
					oleCmd.Parameters["@AccDatetime"].Value = GlobalFunctions.getDateTimeNow();
					objDB.ExecNonQuery(oleCmd.CommandText, oleCmd.Parameters);
				}
				return true;
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Lists unviewed, un-emailed notifications with each approver's name and email for
		/// sending. Both are joined from EmpInfo on Apr_Emp_Code.
		/// </summary>
		public DataSet GetAlertsListForEmail()
		{
			DataSet ds = new DataSet();
			BraneBex.GetCommand(ref mCmd1);
			DateTime fromDate, todate;
			// The window runs from midnight two days ago through 23:59:59 today, which is three
			// calendar days. For example, on day D it covers D-2 00:00 to D 23:59:59.
			fromDate = System.DateTime.Today.AddDays(-2);
			todate = new DateTime(System.DateTime.Now.Date.Year, System.DateTime.Now.Date.Month, System.DateTime.Now.Date.Day, 23, 59, 59);

			sb = new StringBuilder();
			try {
				StringBuilder sbList = new StringBuilder();
				sbList.Clear();
				sb.Append(" Select\tEmpInfo.Emp_Code, EmpInfo.Emp_Name , Email, OnAction,AlertNote, AddedDate From\tNotificationMast ");
				sb.Append(" Inner Join EmpInfo On EmpInfo.Emp_Code = NotificationMast.Apr_Emp_Code ");
				sb.Append(" Where\tEmailFlag = 0 And IsViewed = 0 And AddedDate >= ? And AddedDate <= ? ");
				mCmd1.Parameters.Clear();
				mCmd1.Parameters.Add("@FromDate", OleDbType.DBTimeStamp);
				mCmd1.Parameters["@FromDate"].Value = fromDate;

				mCmd1.Parameters.Add("@ToDate", OleDbType.DBTimeStamp);
				mCmd1.Parameters["@ToDate"].Value = todate;

				// Grouping on every selected column collapses notifications that are identical in
				// all listed fields into one row.
				sb.Append(" Group By EmpInfo.Emp_Code, EmpInfo.Emp_Name , Email, OnAction,AlertNote, AddedDate ");
				mCmd1.CommandText = sb.ToString();
				ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
				return ds;
			} catch (Exception ex) {
				GlobalFunctions.gException = ex;
				ds = null;
				return null;
			}
		}

		/// <summary>
		/// Sets EmailFlag to 1 for one approver's unviewed, un-emailed notifications. It uses a
		/// window computed by the same formula as GetAlertsListForEmail. The window is recomputed
		/// when this runs, not carried over from the list call.
		/// </summary>
		public bool UpdateEmailFlagApproverWise(int empCode)
		{
			sb = new StringBuilder();
			DateTime fromDate, todate;
			fromDate = System.DateTime.Today.AddDays(-2);
			todate = new DateTime(System.DateTime.Now.Date.Year, System.DateTime.Now.Date.Month, System.DateTime.Now.Date.Day, 23, 59, 59);
			try {
				BraneBex.GetCommand(ref mCmd1);
				sb.Append(" Update NotificationMast set EmailFlag = 1 ");
				sb.Append(" Where\tEmailFlag = 0 And IsViewed = 0 And Apr_Emp_Code = ? And AddedDate >= ? And AddedDate <= ? ");
				mCmd1.Parameters.Clear();
				// Added in marker order: approver code, then the two window bounds.
				mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = empCode;
				mCmd1.Parameters.Add("@FromDate", OleDbType.DBTimeStamp);
				mCmd1.Parameters["@FromDate"].Value = fromDate;

				mCmd1.Parameters.Add("@ToDate", OleDbType.DBTimeStamp);
				mCmd1.Parameters["@ToDate"].Value = todate;

				mCmd1.CommandText = sb.ToString();
				objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
				return true;
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Configures the passed SqlDataSource with the control list for a module, ordered by
		/// OrderNo, instead of returning data. OriginalName is always returned as an empty string.
		/// </summary>
		public void FillControlList(ref SqlDataSource mSqlDataSource1, int mModuleId, bool GCClic = true)
		{
			sb = new StringBuilder();
			try {
				sb.Append("Select ControlID,ModuleID,ControlName, '' OriginalName, DisplayName, ");
				sb.Append("DataTypeID,WebFlag,OrderNo,AtRow,AtCol ");
				sb.Append("From ControlMast Where ModuleID=? ");
				// Only for module 6 with GCClic false, the nine controls whose names end in _UAE
				// are left out of the list.
				if (mModuleId == 6 && !GCClic) {
					sb.Append(" and ControlName not in ('SponsorId_UAE','EmiratesId_UAE','CardNumber_UAE','IssueDate_UAE','ExpiryDate_UAE','PayMode_UAE', ");
					sb.Append(" 'ExitType_UAE','MotherName_UAE','ContractType_UAE') ");
				}
				sb.Append("Order By OrderNo ");
				mSqlDataSource1.SelectParameters.Clear();
				// The single ? marker gets one Int32 parameter, passed as a string that the data
				// source converts.
				mSqlDataSource1.SelectParameters.Add("@Module_ID", System.TypeCode.Int32, mModuleId.ToString());
				mSqlDataSource1.SelectCommand = sb.ToString();
				mSqlDataSource1.ProviderName = objDB.ProviderName;
				mSqlDataSource1.ConnectionString = mProvider;
				objDB.GetSqlDataSource(ref mSqlDataSource1);
			} catch (Exception ex) {
				// On failure the exception is only recorded, and the data source keeps whatever
				// settings were applied before the error.
				GlobalFunctions.gException = ex;
			}
		}
	}
}
