/*
 * Reads and writes swipe request and punch data for SwipeRequest. It renders one day's punches as
 * an HTML table, looks up the day's shift, checks for existing or recent requests, counts requests
 * against category limits, and configures SqlDataSource queries for approver and alternate-swipe
 * screens. It also sets AltSwipeDt on punches and triggers attendance recalculation after a shift
 * change. Most methods reuse the mCmd1 command and the sb builder fields, refreshing them with
 * GetCommand or a new StringBuilder before building SQL, and run it through objDB. Nearly all
 * methods swallow exceptions and return a default such as 0, false, empty text or null, so callers
 * cannot tell "none" from "failed".
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using WebConnection;
using System.Web.UI.WebControls;
using System.Web.UI;
using TorriTix;
using SpineWorkFlow;
using PelriZa;
using PelriZa.Interface;

namespace ValsaRel
{
	public partial class SwipeRequest : IEmail
	{
		#region pulic methods

		#region " Get Swipe Details "
		/// <summary>
		/// The punch report is asked for EmpCode with FromDate as both start and end, so the table
		/// covers that single day. A value of "N" shows the IP and machine columns, and any other
		/// value hides them. The method returns an empty string when there are no rows, and null,
		/// with ex set, when anything throws.
		/// </summary>
		private string GetSwipeDetails(string pHideIPAddrAndMachName)
		{
			try
			{
				StringBuilder sb;
				DailyAttendance objDatatrans = new DailyAttendance(mProvider);
				System.Web.UI.WebControls.SqlDataSource SqlDataSource1 = new System.Web.UI.WebControls.SqlDataSource();
				sb = new StringBuilder();
				objDatatrans.DailyInOutReport(ref SqlDataSource1, this.EmpCode, Convert.ToDateTime(this.FromDate), Convert.ToDateTime(this.FromDate), false, false);
				bool bflag = objDatatrans.ex == null;
				// Casting to DataView works only when the data source returns a DataView, which is
				// its DataSet mode. Otherwise the cast throws and the method returns null.
				DataTable dt = ((DataView)SqlDataSource1.Select(DataSourceSelectArguments.Empty)).ToTable();
				if (dt != null)
				{
					if (dt.Rows.Count > 0)
					{
                        // The header widths (80% with seven columns, 53% with five) and the body
                        // cells below test the same flag. Both must change together or the columns
                        // misalign.
                        if (pHideIPAddrAndMachName == "N")
                        {
                            sb.Append(" <table border='1' width='80%' cellspacing='0' cellpadding='0' bordercolordark='#FFFFFF'> ");
                            sb.Append(" <tr style='color:White;height:30px;font-weight:bold;'> ");
                            sb.Append(" <td width='10%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>Entry Date</font></td>");
                            sb.Append(" <td width='10%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>Time</font></td>");
                            sb.Append(" <td width='7%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>In/Out</font></td>");
                            sb.Append(" <td width='12%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>IP Address</font></td>");
                            sb.Append(" <td width='14%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>Machine Name</font></td>");
                            sb.Append(" <td width='10%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>Swipe Date</font></td>");
                            sb.Append(" <td width='15%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>Entry DateTime</font></td>");
                            sb.Append(" </tr> ");
                        }
                        else
                        {
                            sb.Append(" <table border='1' width='53%' cellspacing='0' cellpadding='0' bordercolordark='#FFFFFF'> ");
                            sb.Append(" <tr style='color:White;height:30px;font-weight:bold;'> ");
                            sb.Append(" <td width='10%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>Entry Date</font></td>");
                            sb.Append(" <td width='10%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>Time</font></td>");
                            sb.Append(" <td width='8%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>In/Out</font></td>");                           
                            sb.Append(" <td width='10%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>Swipe Date</font></td>");
                            sb.Append(" <td width='15%' bgcolor='#EFEFEF'><font color='#336699' size='3' face='Verdana'>Entry DateTime</font></td>");
                            sb.Append(" </tr> ");
                        }
						for (int i = 0; i < dt.Rows.Count; ++i)
						{
							sb.Append(" <tr> ");
							sb.Append(" <td style='font-size:15px;'> ");
							sb.Append( GlobalFunctions.FormatDate(dt.Rows[i]["Dt"].ToString(),6));
							sb.Append(" </td> ");
							
							sb.Append(" <td style='font-size:15px;'> ");
							sb.Append(GlobalFunctions.FormatTime(dt.Rows[i]["Entry_Time"].ToString(),106));
							sb.Append(" </td> ");

							sb.Append(" <td style='font-size:15px;'> ");
							sb.Append(dt.Rows[i]["In_Out"].ToString());			
							sb.Append(" </td> ");

                            // These two cells are written only under the same "N" test as the
                            // header, so every row has the header's column count.
                            if (pHideIPAddrAndMachName == "N")
                            {
                                sb.Append(" <td style='font-size:15px;'> ");
                                sb.Append(dt.Rows[i]["IP"].ToString());
                                sb.Append(" </td> ");

                                sb.Append(" <td style='font-size:15px;'> ");
                                sb.Append(dt.Rows[i]["Machine"].ToString());
                                sb.Append(" </td> ");
                            }
							sb.Append(" <td style='font-size:15px;'> ");
							sb.Append(GlobalFunctions.FormatDate(dt.Rows[i]["Swipedt"].ToString(), 6));
							sb.Append(" </td> ");
							sb.Append(" <td style='font-size:15px;'> ");
							// The last column formats the date and the time from the same
							// EntryDateTime value and joins them with a space.
							sb.Append(GlobalFunctions.FormatDate(dt.Rows[i]["EntryDateTime"].ToString(), 6) +" "+ GlobalFunctions.FormatTime(dt.Rows[i]["EntryDateTime"].ToString(), 106));
							sb.Append(" </td> ");
							sb.Append(" </tr> ");
						}
						sb.Append(" </table> ");
					}
				}
				return sb.ToString();
			}
			catch (Exception ex1)
			{
				ex = ex1;
				return null;
			}
		}
		#endregion

		#region " getTodaysShiftOnly "
		/// <summary>
		/// The method returns the ShiftId stored in ShiftTrans for the employee on mDate, reading
		/// only the first matching row. It returns 0 when there is no row and when any step throws,
		/// including unparsable mDate or mEmp_Code text.
		/// </summary>
		public int getTodaysShiftOnly(string mEmp_Code, string mDate)
		{
			WebConnection.BraneBex.GetCommand(ref mCmd1);
			DbDataReader objRdrLocal = null;
			int bflag = 0;

			try
			{
				sb = new StringBuilder();
				sb.Append(" SELECT ShiftId FROM ShiftTrans WHERE Dt = ? AND emp_code = ? ");
				mCmd1.CommandText = sb.ToString();
				mCmd1.Parameters.Clear();
				mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(mDate);
				mCmd1.Parameters.Add("@mEmp_Code", OleDbType.Integer).Value = Convert.ToInt32(mEmp_Code);
				objRdrLocal = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

				if (objRdrLocal != null)
				{
					if (objRdrLocal.HasRows)
					{
						objRdrLocal.Read();
						// Appending "" turns a DBNull ShiftId into an empty string.
						// Convert.ToInt32 then throws, so a null shift also returns 0 through the
						// catch.
						bflag = Convert.ToInt32(objRdrLocal["ShiftId"] + "");
					}

					objRdrLocal.Close();
				}

				return bflag;
			}
			catch (Exception ex)
			{
				return 0;
			}
			finally
			{
				// On the normal path the reader is already closed above. The IsClosed check lets
				// the finally close it only when an exception left it open.
				if (objRdrLocal != null)
				{
					if (!objRdrLocal.IsClosed)
					{
						objRdrLocal.Close();
					}
				}
			}
		}
		#endregion

		#region " CheckForSwipeRequestExist "
		/// <summary>
		/// The method returns true when any request for the employee on pFromDate has a status
		/// other than 'R', so in-process, on-hold, approved and lapsed requests all count. FromDate
		/// is compared by equality, so pFromDate must match the stored value exactly, including any
		/// time part.
		/// </summary>
		public bool CheckSwipeRequestExist(int pEmp_Code, DateTime pFromDate)
		{
			WebConnection.BraneBex.GetCommand(ref mCmd1);
			DbDataReader objRdrLocal = null;
			bool isSwipeReqExist = false;

			try
			{
				sb = new StringBuilder();
				sb.Append(" SELECT TransNo  ");
				sb.Append(" FROM AttenSwipeTrans  ");
				sb.Append(" WHERE AppStatus<>'R'  ");
				sb.Append(" AND FromDate=? and Emp_code=? ");

				mCmd1.CommandText = sb.ToString();
				mCmd1.Parameters.Clear();
				mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = pFromDate;
				mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = pEmp_Code;
				objRdrLocal = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

				if (objRdrLocal != null)
				{
					if (objRdrLocal.HasRows)
					{
						isSwipeReqExist = true;
					}

					objRdrLocal.Close();
				}

				return isSwipeReqExist;
			}
			catch (Exception ex)
			{
				return false;
			}
			finally
			{
				if (objRdrLocal != null)
				{
					if (!objRdrLocal.IsClosed)
					{
						objRdrLocal.Close();
					}
				}
			}
		}
		#endregion



		#region " SwipeApplicationworkFlow "
		/// <summary>
		/// Each empty argument drops its filter. The ? conditions add their parameters in text
		/// order (ReqType, the two dates, status), because OleDb binds by position. pFilter is raw
		/// SQL appended between the dates and the status, so it must start with a connector such as
		/// AND and must not contain ? placeholders, or the status value binds to the wrong slot.
		/// </summary>
		public DataSet SwipeApplicationworkFlow(string pStatus, string pFromDate, string pTodate, string pFilter, string pReqType)
		{
			try
			{
				WebConnection.BraneBex.GetCommand(ref mCmd1);
				sb = new StringBuilder();
				sb.Clear();

                mCmd1.Parameters.Clear();
                sb.Append(" SELECT Transno,empinfo.emp_T_Code,empinfo.emp_Name,App_date as AppDate,FromDate,");
				sb.Append(" InOutMode,InTime,OutTime,Remark,ReqType,Appstatus,Stage,Apr_Emp_T_Code,Apr_Emp_Name, ");
				sb.Append(" App_date,Action_ID,Feedback_apr,WorkLogDate,WorkLogTime,AttenSwipeTrans_WorkFlow.emp_Code ");
				sb.Append(" FROM AttenSwipeTrans_WorkFlow ");
                sb.Append(" INNER JOIN empinfo ON  empinfo.emp_code = AttenSwipeTrans_WorkFlow.emp_code ");
				sb.Append(" WHERE 1=1  ");

                if (pReqType != "")
                {
                    sb.Append(" AND ReqType = ? ");
                    mCmd1.Parameters.Add("@ReqType", OleDbType.VarChar).Value = pReqType;
                }
                
                // The date range applies only when both bounds are given. A single non-empty bound
                // is ignored rather than used as an open range.
                if (pFromDate != "" && pTodate != "")
                {
                    sb.Append(" AND FromDate >= ? AND FromDate <= ? ");
                    mCmd1.Parameters.Add("@fromdate", OleDbType.Date).Value = Convert.ToDateTime(pFromDate);
                    mCmd1.Parameters.Add("@Todate", OleDbType.Date).Value = Convert.ToDateTime(pTodate);                
                }

                if (pFilter != "")
                {
                    sb.Append(pFilter);
                }

                if (pStatus != "")
                {
                    sb.Append(" AND ( Appstatus =  ? ) "); mCmd1.Parameters.Add("@Status", OleDbType.VarChar).Value = pStatus;
                }             
               
				// Sorting by transno and then stage keeps each request's workflow stages together,
				// in stage order, within each FromDate.
				sb.Append(" ORDER BY FromDate,transno,stage ");

				mCmd1.CommandText = sb.ToString();

				DataSet ds = new DataSet();

				ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

				return ds;
			}
			catch (Exception e)
			{
				return null;
			}
		}
		#endregion

        #region " GetEmpSqlForHODApply "
        /// <summary>
        /// The method configures msqlDataSource1 for requests assigned to HODEmpCode.
        /// mRequestForShift chooses between shift-change requests (ReqType 2, with current and new
        /// shift columns) and all other request types. Parameters are added in the same order as
        /// their ? placeholders (HOD, status, filter date) because binding is positional.
        /// </summary>
        public void GetEmpSqlForHODApply(ref System.Web.UI.WebControls.SqlDataSource msqlDataSource1,int HODEmpCode,string reportType)
		{
			string filter = "";

			#region "For Payslip Filter"
			HRUserSetup.PayslipUserSetUp obj = new HRUserSetup.PayslipUserSetUp();
			// A non-empty setting from the payslip user setup becomes a lower bound on FromDate,
			// applied below.
			filter = obj.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");
			#endregion

			sb = new StringBuilder();
            sb.Append(" SELECT AttenSwipeTrans.TransNo, AttenSwipeTrans.HODEmpCode, AttenSwipeTrans.Emp_code,empinfo.emp_T_Code,empinfo.emp_name, ");
			sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode,  AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
			if (this.mRequestForShift)
			{
				sb.Append(" Shifts_curr.ShiftCode, Shifts_curr.InTime, Shifts_curr.OutTime, ");
				sb.Append(" Shifts_new.ShiftCode, Shifts_new.InTime, Shifts_new.OutTime, ");
			}
			sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date, ");
			sb.Append(" CASE AppStatus  WHEN 'I' THEN 'In Process' ");
			sb.Append(" WHEN 'O' THEN 'On Hold' ");
			sb.Append(" WHEN 'R' THEN 'Rejected' ");
			sb.Append(" WHEN 'A' THEN 'Approved' ");
            sb.Append(" WHEN 'L' THEN 'Lapsed' END AS AppFlag, ");
			sb.Append(" IsEditable, appr_remark, ");		
			sb.Append(" CASE AttenSwipeTrans.ReqType WHEN 0 THEN 'Swipe' ");
			sb.Append(" WHEN 1 THEN 'Regularization' ");
            sb.Append(" WHEN 3 THEN 'OD' END AS SWIPETYPE, ");
			sb.Append(" AttenSwipeTrans.SwipeReqCategoryId, SwipeReqCategory.SwipeReqCategoryName, AttenSwipeTrans.ReqType ");
			sb.Append(" FROM AttenSwipeTrans ");
			sb.Append(" LEFT JOIN SwipeReqCategory  ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
            sb.Append(" LEFT JOIN EmpInfo EmpInfo1 on AttenSwipeTrans.Appr_Id  = EmpInfo1.emp_code ");
			sb.Append(" LEFT JOIN EmpInfo on AttenSwipeTrans.Emp_code  = EmpInfo.emp_code ");	
			if (this.mRequestForShift)
			{
				// These inner joins drop any shift request whose current or new shift id has no
				// Shifts row, while the other joins are LEFT joins and keep unmatched requests.
				sb.Append(" INNER JOIN Shifts Shifts_curr ");
				sb.Append(" ON AttenSwipeTrans.ShiftId_curr = Shifts_curr.ShiftId INNER JOIN Shifts Shifts_new ");
				sb.Append(" ON AttenSwipeTrans.ShiftId_new = Shifts_new.ShiftId ");
			}

			msqlDataSource1.SelectParameters.Clear();
            Parameter HodP = new Parameter("@HODEmpCode", TypeCode.Int32, HODEmpCode.ToString());
			msqlDataSource1.SelectParameters.Add(HodP);
            sb.Append(" WHERE  AttenSwipeTrans.HODEmpCode = ? ");	
				
			if (this.mRequestForShift)
			{
				sb.Append(" AND AttenSwipeTrans.ReqType = 2 ");
			}
			else
			{
				sb.Append(" AND AttenSwipeTrans.ReqType <> 2 ");
			}

			// "History" applies no status filter. Each listed report name maps to one AppStatus
			// letter. Any other value still adds the status condition but sets no DefaultValue for
			// it.
			if (reportType != "History")
			{
				sb.Append(" AND AppStatus = ? ");
				Parameter p = new Parameter("@AppStatus", TypeCode.String);
				msqlDataSource1.SelectParameters.Add(p);
				if (reportType == "In Process") { p.DefaultValue = "I"; }
				else if (reportType == "On Hold") { p.DefaultValue = "O"; }
				else if (reportType == "Rejected") { p.DefaultValue = "R"; }
				else if (reportType == "Approved") { p.DefaultValue = "A"; }
                else if (reportType == "Lapsed") { p.DefaultValue = "L"; }
			}

			if (filter != "")
			{
				sb.Append(" And AttenSwipeTrans.FromDate >= ? ");
				msqlDataSource1.SelectParameters.Add("@FilterFromDate", System.Data.DbType.Date, filter);
			}
            sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
            sb.Append(" ORDER BY AttenSwipeTrans.FromDate DESC ");

			msqlDataSource1.SelectCommand = sb.ToString();
            msqlDataSource1.ProviderName = objDB.ProviderName;
            msqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref msqlDataSource1);
		}
		#endregion

		#region " CheckMarkIn_OutStatusWithFlag "
		/// <summary>
		/// The method returns the InOutMode of the employee's latest approved, non-shift request
		/// dated today, using two queries. The first finds that TransNo, and the second reads its
		/// mode. With no request today, SwipeRequestno stays 0 and the second query returns ""
		/// unless a row with transno 0 exists.
		/// </summary>
		public string CheckMarkIn_OutStatusWithFlag(int Emp_Code)
		{
			DbDataReader myreader = null;
			int SwipeRequestno = 0;
			string mInoutMOde = "";

			try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // MySQL gets DATE, CURDATE and LIMIT syntax, and every other database type gets
                // SQL Server syntax with TOP, CAST and GETDATE. "Today" is the database server's
                // current date in both.
                switch ((int)WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Append("Select Transno from AttenswipeTrans where Emp_Code=" + Emp_Code + " And AppStatus='A' And ReqType <> 2 ");
                        sb.Append(" And DATE(fromdate) = CURDATE() order by Case When InOutMode in ('O','B') Then ADDTIME(fromdate, TIME(OutTime)) ");
                        sb.Append(" Else ADDTIME(fromdate, TIME(inTime)) End DESC, TransNo Desc LIMIT 1 ");
                        break;
                    default:
                sb.Append("Select Top 1 Transno from AttenswipeTrans ");
                sb.Append(" where Emp_Code=");
                sb.Append(Emp_Code);
                sb.Append(" And  AppStatus='A' And  ReqType <> 2  ");
                // The sort key is the request's effective time: fromdate plus OutTime for modes
                // 'O' and 'B', otherwise fromdate plus InTime. For example, on day D a mode 'O'
                // request with OutTime 18:00 sorts as D 18:00 and ranks above a mode 'I' request
                // with InTime 09:00. Equal keys fall back to the higher TransNo.
                sb.Append(" And CAST(fromdate AS DATE) = CAST(GETDATE() AS DATE) order by Case When InOutMode in ('O','B') Then CAST(fromdate AS DATETIME) + CAST(OutTime AS DATETIME) ");
                sb.Append(" Else CAST(fromdate AS DATETIME) + CAST(inTime AS DATETIME) End DESC ");
                sb.Append(" , TransNo Desc ");
                        break;
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                myreader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (myreader != null)
				{
					if (myreader.HasRows)
					{
						myreader.Read();
						SwipeRequestno = Convert.ToInt32(myreader["transno"]);
					}

					myreader.Close();
				}


				sb.Clear();
				sb.Append(" select InOutMode from AttenswipeTrans ");
				sb.Append(" where Emp_Code=");
				sb.Append(Emp_Code);
				sb.Append(" and transno=");
				sb.Append(SwipeRequestno);
				
				mCmd1.CommandText = sb.ToString();
				mCmd1.Parameters.Clear();
				myreader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

				if (myreader != null)
				{
					if (myreader.HasRows)
					{
						myreader.Read();
						mInoutMOde = Convert.ToString(myreader["InOutMode"] + "");
					}

					myreader.Close();
				}
				
				return mInoutMOde;
			}
			catch (Exception ex)
			{
				// On an exception the method returns whatever mode was read before the failure,
				// which is an empty string unless the second read had already finished.
				return mInoutMOde;
			}
			finally
			{
				if (myreader != null)
				{
					if (!myreader.IsClosed)
					{
						myreader.Close();
					}
				}
			}
		}
		#endregion

		#region " CheckMarkIn_OutStatusWithFlagNew "
		/// <summary>
		/// Unlike the method above, there is no date or status filter. The newest TransNo among
		/// rows with the '[Entry from Dashboard Lite]' remark supplies the mode, because rows are
		/// ordered descending and only the first row is read.
		/// </summary>
		public string CheckMarkIn_OutStatusWithFlagNew(int Emp_Code)
		{
			DbDataReader myreader = null;
			string mInoutMOde = "";

			try
			{
				WebConnection.BraneBex.GetCommand(ref mCmd1);
				sb = new StringBuilder();
				sb.Clear();			

				sb.Append(" select InOutMode from AttenswipeTrans ");
				sb.Append(" where Emp_Code=?  ");
                sb.Append(" And Appr_Remark='[Entry from Dashboard Lite]' Order By transno Desc ");

				mCmd1.CommandText = sb.ToString();
				mCmd1.Parameters.Clear();
				mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = Emp_Code;

				myreader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

				if (myreader != null)
				{
					if (myreader.HasRows)
					{
						myreader.Read();
						mInoutMOde = Convert.ToString(myreader["InOutMode"] + "");
					}

					myreader.Close();
				}

				return mInoutMOde;
			}
			catch (Exception ex)
			{
				return mInoutMOde;
			}
			finally
			{
				if (myreader != null)
				{
					if (!myreader.IsClosed)
					{
						myreader.Close();
					}
				}
			}
		}
		#endregion

		#region " GetMaxNoOfShiftChangeReq "		
		/// <summary>
		/// The method counts the employee's shift-change requests (mode 'X', ReqType 2) that are in
		/// process or approved with FromDate inside the inclusive range. COUNT always returns one
		/// row, so the result is 0 only when none match or when the query throws.
		/// </summary>
		public int GetMaxNoOfShiftChangeReq(int mEmp_Code, DateTime mStartDate , DateTime mEndDate, DateTime mEffectiveDt)
		{
			WebConnection.BraneBex.GetCommand(ref mCmd1);
			DbDataReader objRdrLocal = null;			 
			int NoofShiftChangeRequest = 0;

			try
			{
				sb = new StringBuilder();
				
				sb.Append(" select count(*) ShiftChangeReqCount from AttenSwipeTrans where InOutMode='X' and ReqType=2 ");
				sb.Append(" and AppStatus in ('I','A') and Emp_code= ? and FromDate >= ? and FromDate <= ? ");				

				mCmd1.CommandText = sb.ToString();
				mCmd1.Parameters.Clear();
				mCmd1.Parameters.Add("@mEmp_Code", OleDbType.Integer).Value = Convert.ToInt32(mEmp_Code);
				mCmd1.Parameters.Add("@StartDate", OleDbType.Date).Value = mStartDate;
				mCmd1.Parameters.Add("@EndDate", OleDbType.Date).Value = mEndDate;				
				
				objRdrLocal = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
				if (objRdrLocal != null)
				{
					if (objRdrLocal.HasRows)
					{
						objRdrLocal.Read();
						NoofShiftChangeRequest = Convert.ToInt32(objRdrLocal["ShiftChangeReqCount"] + "");
					}

					objRdrLocal.Close();
				}				

				return NoofShiftChangeRequest;
			}
			catch (Exception ex)
			{
				return 0;
			}
			finally
			{
				if (objRdrLocal != null)
				{
					if (!objRdrLocal.IsClosed)
					{
						objRdrLocal.Close();
					}
				}
			}
		}
		#endregion

		#region " RecalonShiftChangeAppr "
		/// <summary>
		/// The recalculation runs only when this.FromDate is not in the future. Otherwise the
		/// method returns true without doing anything. Attendance is recomputed from EffectiveDate
		/// up to the day before the employee's next later ShiftTrans date. If that next date lies
		/// in the future, or none exists, the range runs up to now.
		/// </summary>
		public bool RecalonShiftChangeAppr(int EmpCode, DateTime EffectiveDate)
		{
			WebConnection.BraneBex.GetCommand(ref mCmd1);
			DbDataReader objRdrLocal = null;
			bool isProcessed = true;
			string EmpFilter = "";

			try
			{
				if (this.FromDate <= DateTime.Now)
				{
					sb = new StringBuilder(); 
					EmpFilter =" and empinfo.emp_code in (" + EmpCode + ")";
					DateTime reProcessedDate = new DateTime(); 
					reProcessedDate = GlobalFunctions.getDateTimeNow();
					
					DailyAttendance objDailyAtten = new DailyAttendance(mProvider);
                    // Each branch selects the earliest ShiftTrans dt strictly after EffectiveDate,
                    // using that database's row-limiting syntax.
                    switch ((int)WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                            sb.Append(" SELECT TOP 1 (dt) LastShiftChangeDate ");
                            sb.Append(" FROM ShiftTrans ");
                            sb.Append(" WHERE Emp_code = ? AND Dt > ? ");
                            sb.Append(" ORDER BY dt  ");
                            break;

                        case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" SELECT LastShiftChangeDate FROM ( SELECT dt LastShiftChangeDate ");
                            sb.Append(" FROM ShiftTrans ");
                            sb.Append(" WHERE Emp_code = ? AND Dt > ? ");
                            sb.Append(" ORDER BY dt ) ");
                            sb.Append(" WHERE rownum = 1 ");
                            break;

                        case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" SELECT dt LastShiftChangeDate ");
                            sb.Append(" FROM ShiftTrans ");
                            sb.Append(" WHERE Emp_code = ? AND Dt > ? ");
                            sb.Append(" ORDER BY dt  ");
                            sb.Append(" LIMIT 1 ");
                            break;
                    }
					
					mCmd1.CommandText = sb.ToString();
					mCmd1.Parameters.Add("@empcode1", OleDbType.Integer);
					mCmd1.Parameters.Add("@Dt", OleDbType.Date);
					mCmd1.Parameters["@empcode1"].Value = EmpCode;
					mCmd1.Parameters["@Dt"].Value = EffectiveDate;					
					objRdrLocal = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

					if (objRdrLocal != null)
					{
						if (objRdrLocal.HasRows)
						{
							objRdrLocal.Read();
							// For example, with EffectiveDate on day 10 and a past ShiftTrans
							// entry on day 15, the end becomes day 14, so days 10 to 14 are
							// recalculated. A null dt makes ToDateTime throw, and the method logs
							// and returns false.
							reProcessedDate = Convert.ToDateTime(objRdrLocal["LastShiftChangeDate"] + "");
							if (reProcessedDate > DateTime.Now)
							{
								reProcessedDate = GlobalFunctions.getDateTimeNow();
							}
							else
							{
								reProcessedDate = reProcessedDate.AddDays(-1);
							}
						}

						objRdrLocal.Close();
					}

					// EmpFilter is an SQL fragment that limits recalculation to this employee. The
					// method's result becomes the return value.
					isProcessed = objDailyAtten.ReCalculateAttendance(EffectiveDate, reProcessedDate, EmpFilter, true);					
				}
				return isProcessed;
			}
			catch (Exception ex)
			{
				GlobalFunctions.ClassExceptionLog("Error while recalculation for shift change request", ex);
				return false;
			}
			finally
			{
				if (objRdrLocal != null)
				{
					if (!objRdrLocal.IsClosed)
						objRdrLocal.Close();
				}
			}
		}
		#endregion

        #region " GetMaxReqAllow "
        /// <summary>
        /// Val turns a null or non-numeric MaxReqAllow into 0. A missing category row, an unset
        /// limit and a failed query therefore all return 0.
        /// </summary>
        public int GetMaxReqAllow(int pSwipeReqCategoryId)
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            DbDataReader objRdrLocal = null;
            int MaxReqAllow = 0;

            try
            {
                sb = new StringBuilder();
                sb.Append(" select MaxReqAllow from SwipeReqCategory ");
                sb.Append(" where SwipeReqCategoryId=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@mEmp_Code", OleDbType.Integer).Value = Convert.ToInt32(pSwipeReqCategoryId);

                objRdrLocal = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (objRdrLocal != null)
                {
                    if (objRdrLocal.HasRows)
                    {
                        objRdrLocal.Read();
                        MaxReqAllow = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(objRdrLocal["MaxReqAllow"] + ""));
                    }

                    objRdrLocal.Close();
                }

                return MaxReqAllow;
            }
            catch (Exception ex)
            {
                return 0;
            }
            finally
            {
                if (objRdrLocal != null)
                {
                    if (!objRdrLocal.IsClosed)
                    {
                        objRdrLocal.Close();
                    }
                }
            }
        }
        #endregion

		#region " ValidateSwipeMaxReqAllow "
		/// <summary>
		/// The method counts the employee's requests in the category with FromDate inside the
		/// inclusive range. When clafrm is "admin" it counts only approved ones, and otherwise it
		/// counts approved and in-process ones. A positive pTransNo excludes that request outside
		/// admin mode. For example, when editing request 57 with two other requests in range, the
		/// count is 2.
		/// </summary>
		public int ValidateSwipeMaxReqAllow(int pEmpCode, int pTransNo, int pSwipeReqCategoryId, DateTime pFromDate, DateTime ptoDate, string clafrm = "")
		{
			WebConnection.BraneBex.GetCommand(ref mCmd1);
			DbDataReader objRdrLocal = null;
			int NoOfCount = 0;
            string Apstatus = "AppStatus in ('I','A')";
            if (clafrm == "admin")
            {
                Apstatus = "AppStatus in ('A')";
            }
			try
			{
				sb = new StringBuilder();
				sb.Append(" select COUNT(TransNo) NoOfCount from AttenSwipeTrans inner join SwipeReqCategory ");
				sb.Append(" on AttenSwipeTrans.SwipeReqCategoryId=SwipeReqCategory.SwipeReqCategoryId ");
				sb.Append(" WHERE ");
                sb.Append(Apstatus);
                sb.Append(" and emp_code=? and SwipeReqCategory.SwipeReqCategoryId=?  ");
				sb.Append(" and FromDate >=? and FromDate <=? ");

                if (pTransNo > 0 && clafrm != "admin")
                {
					sb.Append(" and TransNo <> " + pTransNo.ToString());
				}

				mCmd1.CommandText = sb.ToString();
				mCmd1.Parameters.Clear();
				mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
				mCmd1.Parameters.Add("@SwipeReqCategoryId", OleDbType.Integer).Value = pSwipeReqCategoryId;
				mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = pFromDate;
				mCmd1.Parameters.Add("@todate", OleDbType.Date).Value = ptoDate;
				objRdrLocal = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

				if (objRdrLocal != null)
				{
					if (objRdrLocal.HasRows)
					{
						objRdrLocal.Read();
						NoOfCount = Convert.ToInt32(objRdrLocal["NoOfCount"] + "");
					}

					objRdrLocal.Close();
				}

				return NoOfCount;
			}
			catch (Exception ex)
			{
				// On failure the method returns the count read so far, which is 0 unless the read
				// had already finished.
				return NoOfCount;
			}
			finally
			{
				if (objRdrLocal != null)
                    if (!objRdrLocal.IsClosed)
						objRdrLocal.Close();
			}
		}
		#endregion

		#region " ALternate Swipe Date "
		/// <summary>
		/// Get Swipe as per date range
		/// </summary>
		public void GetAlternateSwipeDT(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, string pFromDate, string pToDate, string pAltSwipeFromDT, string pAltSwipeToDT, string pBasedOnCol, string pInoutMode, string pOrderByCol, string strEmpStatus, string pCallFrom, int pApr_emp_code,bool ShowAltSwipeRec, string pFilter)
		{
			try
			{
				// The base query always excludes 'X' punches and employees whose checker is not
				// 'Y'. Each optional block then adds its conditions and positional parameters in
				// text order.
				sb = new StringBuilder();

				sb.Append(" SELECT srno, emp_t_code, emp_name, EntryDateTime, In_Out, Swipedt, AltSwipeDt ");
				sb.Append(" FROM Attendence INNER JOIN empinfo ON Attendence.emp_code=empinfo.emp_code ");
				sb.Append(" WHERE In_Out <> 'X' And empinfo.checker='Y' ");

				mSqlDataSource1.SelectParameters.Clear();
				if (pFromDate != "" && pToDate != "")
				{
					// pBasedOnCol is inserted as a column name, and both dates are required. The
					// appended times widen the bounds to whole days: from 00:00:00 of the start
					// date to 23:59:59 of the end date, inclusive.
					sb.Append(" And " + pBasedOnCol + " >= ? and " + pBasedOnCol + " <= ? ");
					Parameter FromDateP = new Parameter("@FromDate", System.Data.DbType.DateTime, pFromDate + " " + "00:00:00");
					Parameter ToDateP = new Parameter("@ToDate", System.Data.DbType.DateTime, pToDate + " " + "23:59:59");
					mSqlDataSource1.SelectParameters.Add(FromDateP);
					mSqlDataSource1.SelectParameters.Add(ToDateP);
				}

				if (pAltSwipeFromDT != "" && pAltSwipeToDT != "")
				{
					sb.Append(" And AltSwipeDt >= ? and AltSwipeDt <= ? ");
					Parameter FromDateP = new Parameter("@FromDate", System.TypeCode.DateTime, pAltSwipeFromDT);
					Parameter ToDateP = new Parameter("@ToDate", System.TypeCode.DateTime, pAltSwipeToDT);
					mSqlDataSource1.SelectParameters.Add(FromDateP);
					mSqlDataSource1.SelectParameters.Add(ToDateP);
				}

				if (pInoutMode != "All")
				{
					sb.Append(" and In_Out= ? ");
					Parameter ObjInOut = new Parameter("@In_Out", System.TypeCode.String, pInoutMode);
					mSqlDataSource1.SelectParameters.Add(ObjInOut);
				}

				TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");

				// In "hod" mode the rows are limited to employees for whom pApr_emp_code is an
				// approver above level 1 under a swipe-module workflow rule.
				if (pCallFrom == "hod")
				{
					sb.Append(" AND empinfo.emp_code in ( ");
					sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
					sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
					sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code =");
					sb.Append(pApr_emp_code);
					sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
					sb.Append((int)WorkFlowRules.Modules.Swipe );
					sb.Append(" ) ");
				}

				sb.Append(pFilter);

				// When this flag is true, only punches with no AltSwipeDt are listed.
				if (ShowAltSwipeRec)
				{
					sb.Append(" And AltSwipeDt IS NULL ");
				}

				// pOrderByCol is appended as the ORDER BY text, so it must name at least one
				// column or the statement is incomplete.
				sb.Append(" order by ");
				sb.Append(pOrderByCol);

				mSqlDataSource1.ProviderName = objDB.ProviderName;
				mSqlDataSource1.ConnectionString = mProvider;
				mSqlDataSource1.SelectCommand = sb.ToString();
				objDB.GetSqlDataSource(ref mSqlDataSource1);
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Update Alternate Swipe Date Time
		/// </summary>
		public bool UpdateAlternateSwipeDate(int pSrNo, string pAltSwipeDate)
		{
			// An empty pAltSwipeDate clears AltSwipeDt to NULL, and any other text is passed as
			// the DBDate value. The method returns true whenever the update did not throw, even if
			// no row has that srno.
			try
			{
				sb = new StringBuilder();
				WebConnection.BraneBex.GetCommand(ref mCmd1);

				sb.Append(" update Attendence set AltSwipeDt=? where srno=? ");
				mCmd1.CommandText = sb.ToString();

				mCmd1.Parameters.Clear();
				mCmd1.Parameters.Add("@Swipedt", OleDbType.DBDate);
				mCmd1.Parameters["@Swipedt"].IsNullable = true;
				mCmd1.Parameters.Add("@srno", OleDbType.Integer);
				if (pAltSwipeDate == "")
				{
					mCmd1.Parameters["@Swipedt"].Value = DBNull.Value;
				}
				else
				{
					mCmd1.Parameters["@Swipedt"].Value = pAltSwipeDate;
				}
				mCmd1.Parameters["@srno"].Value = pSrNo;

				objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		/// <summary>
		/// Check Punch pair exist or not for above Swipe.
		/// </summary>
		public bool CheckpunchesFortheswipereq(int emp_code, DateTime dtswipedate)
		{
			// The method returns true when at least one Attendence row exists for the employee on
			// dt. It counts rows and does not check that in and out punches pair up.
			try
			{
				sb = new StringBuilder();
				WebConnection.BraneBex.GetCommand(ref mCmd1);
				DbDataReader objDataReader = null;

				sb.Append(" select count(srno) as NoOfCount from Attendence  ");
				sb.Append(" where emp_code=? and dt=? ");

				mCmd1.CommandText = sb.ToString();
				mCmd1.Parameters.Clear();
				mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;
				mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = dtswipedate;

				objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

				if (objDataReader != null)
				{
					if (objDataReader.HasRows)
					{
						objDataReader.Read();
						if (Convert.ToInt32(objDataReader["NoOfCount"] + "") > 0)
						{
							// The reader is closed before the early return, because the shared
							// close after the if block is skipped on this path.
							objDataReader.Close();
							return true;
						}
					}

					objDataReader.Close();
				}

				return false;
			}
			catch (Exception ex)
			{
				return false;
			}
		}
		#endregion

		#endregion
	}
}
