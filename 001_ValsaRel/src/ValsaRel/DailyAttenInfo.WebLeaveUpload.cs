/*
 * Applies approved and cancelled leave applications from LeaveTrans to each employee's per-day
 * DailyAtten records. UploadWebLeaveNew makes two passes over the matching applications: first
 * those with LeaveType 'O', then all others. For each application it walks every calendar day from
 * the application's FromDate to its ToDate. On each day it either builds an UPDATE for the
 * existing DailyAtten row, honouring punches, half-day edges and day locks, or fills the
 * instance's DAType1, DAType2, UDAType1, UDAType2, Portion, emp_code, Dt and srno members and
 * calls SaveDailyAtten. Per-application counters track how much of the leave has been used, so a
 * fractional remainder becomes a half day and later days fall through to LWP. The shared mCmd1
 * command and sb builder are reused for every statement in sequence, and any exception is stored
 * in ex instead of being thrown.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using Microsoft.VisualBasic;
using static Microsoft.VisualBasic.Conversion;
using PelriZa;
using TorriTix;
using WebConnection;
using ValsaRel;
using HRUserSetup;

namespace ValsaRel
{
	public partial class DailyAttenInfo
	{
   
		#region Function for Upload Web Leave New
		/// <summary>
		/// FromDt and ToDate only decide which applications are loaded; every day of a loaded
		/// application is then processed, even days that fall outside the window. FilterSql is
		/// appended verbatim between the LeaveType condition and ORDER BY. It must therefore be
		/// empty or a fragment that starts with its own AND. The method returns nothing, so after a
		/// call the caller must read ex to learn whether every application was applied.
		/// </summary>
		public void UploadWebLeaveNew(DateTime FromDt, DateTime ToDate,string FilterSql)
		{
			OleDbDataAdapter mAdapter = null;
			// Holds the leave applications of the current pass; it is replaced by a fresh table on
			// each of the two passes.
			DataTable dt=new DataTable();
			int mEmp_Code;
			int i;
			// The calendar day currently being applied, computed as the application's FromDate
			// plus the day index i.
			DateTime dtDt=default(DateTime);
			// Reader over the DailyAtten row of the current day. It is kept at method scope so the
			// finally block can close it when an exception leaves it open mid-day.
			DbDataReader mrow = null;
			// Done flags, one per leave type, become true once that type's used counter equals its
			// target. When a flag is set, that type's branch stops matching, so later days of the
			// application fall to the next qualifying branch or to LWP. Only mL5Done has an
			// initializer; the others are definitely assigned by the per-application reset before
			// any read.
			bool mPlDone , mSlDone, mClDone, mOlDone, mOdDone, mCoMinusDone, mCoPlusDone, mL1Done , mL2Done , mL3Done, mL4Done, mL5Done = false;
			// Target day counts per leave type for the current application, set once per
			// application from AppDay or a per-type column plus mExtraDays. They are zeroed again
			// at the end of each application. Only one target is normally non-zero per
			// application, which decides which branch of the day chain runs. mLateMark holds the
			// LateMark of the day being updated.
			double mPlCount =0, mSlCount=0, mClCount=0, mOlCount=0, mCoMinusCount=0, mCoPlusCount=0, mL1Count=0, mL2Count=0, mL3Count=0, mL4Count=0, mL5Count=0,mLateMark = 0;
			// Used counters, parallel to the targets above. They grow by 1 for a full day and 0.5
			// for a half day, and also grow on punched days that are left unmarked. mOdCount1 is
			// compared with AppDay directly because OD has no target variable.
			double mPlCount1 = 0, mSlCount1 = 0, mClCount1 = 0, mOlCount1 = 0, mOdCount1 = 0, mCoMinusCount1 = 0, mCoPlusCount1 = 0,mL1Count1 = 0, mL2Count1 = 0, mL3Count1 = 0, mL4Count1 = 0, mL5Count1 = 0;
			// mLeaveDays is the inclusive calendar length of the application; mExtraDays is how
			// far that length exceeds AppDay, never negative.
			double mLeaveDays, mExtraDays;
			// Both flags are recomputed for every day: one marks a day that may be written as
			// leave despite a punch, the other marks a half-day edge.
			bool mPresentInSandWnH, mDontDoDefault;
			// Index of the last day of the application, so i == mPeriod identifies the day whose
			// half is governed by Halftype2.
			long mPeriod;
			// Read from the payslip setup; together with an application's slmode it decides
			// whether a full SL day is split into SL and LWP halves.
			int mHalfMode; 
			// Pass selector: false while applying LeaveType 'O' applications, true while applying
			// all others.
			bool mOD;
			// Used only to load the attendance-type table once, before any application is
			// processed.
			DailyAttendance objDailyAtt = new DailyAttendance(this.mProvider);
			try
			{
				// Obtains mCmd1 through BraneBex.GetCommand. The same command object then carries
				// the leave query, each per-day read and each UPDATE, and is passed by reference
				// to SaveDailyAtten and UpdateCancelledLeaves.
				WebConnection.BraneBex.GetCommand(ref mCmd1);
				PayslipUserSetUp objSetUp = new PayslipUserSetUp(this.mProvider);
				// WebUserSetup must run before SLHalfMode is read, because the value comes from
				// the setup object after that call.
				objSetUp.WebUserSetup();
				// Val turns a blank or non-numeric setting into 0. Only the value 1 changes
				// behaviour, and only in the SL branches where the application's slmode is also 1.
				mHalfMode = Convert.ToInt32(Val(objSetUp.SLHalfMode));
				// Attendance-type table loaded once and shared by every ReturnUserAttentype lookup
				// and every UpdateCancelledLeaves call in both passes.
				DataTable dtUserAtten = objDailyAtt.FillAttenType(false).Tables[0];
				// Starting with false makes the first pass load only LeaveType 'O' applications,
				// so every other leave type is written afterwards and overwrites 'O' marks on the
				// same day.
				mOD = false;
				//do once for OFD,End until OFD and do again next time fot OD
				for (int CheckLeave = 1; CheckLeave <= 2; CheckLeave += 1)
				{
					// sb is shared with the per-day UPDATE building below, so it must be cleared
					// here or the previous pass's last UPDATE text would prefix this query.
					sb.Clear();
					// The per-type day amounts are aliased with an m prefix, and the code below
					// reads them under those aliases.
					sb.Append("Select leavetrans.TransNo,leavetrans.emp_code,leavetrans.fromdate,leavetrans.todate,empinfo.emp_name, ");
					sb.Append("leavetrans.PL as mPL,leavetrans.CL as mCL,leavetrans.SL as mSL,leavetrans.OTH as mOTH,leavetrans.CO as mCO, ");
					sb.Append("LeaveTrans.Type1,LeaveTrans.Type2,LeaveTrans.halfType1,LeaveTrans.Halftype2 , ");
					sb.Append("LeaveTrans.LeaveType,LeaveTrans.AppDay,COPlus as mCOPlus, slmode, UserAppType,  ");
					sb.Append("LeaveTrans.L1 as mL1,LeaveTrans.L2 as mL2,LeaveTrans.L3 as mL3,LeaveTrans.L4 as mL4,");
					sb.Append("LeaveTrans.L5 as mL5,LeaveTrans.AppType,LeaveTrans.AppStatus ");
					sb.Append("from LeaveTrans left join empinfo on leavetrans.emp_code = empinfo.emp_code ");
					// The three date pairs select an application when it spans the whole window,
					// when it starts inside the window, or when it was approved inside the window.
					// For example, in a window from day 1 to day 31, an application from day -2 to
					// day 3 is loaded only if its ApprovedDate lies within the window.
					sb.Append("where ((FromDate<=? and ToDate>=?) ");
					sb.Append("or (FromDate>=? and FromDate<=? ) ");
					sb.Append("or (ApprovedDate>=? and Approveddate<=? )) ");
					// Only status A or C rows with no RefTransNo are loaded; C rows are first
					// applied day by day and then passed to UpdateCancelledLeaves.
					sb.Append("and (AppStatus ='A' or AppStatus ='C') and RefTransNo is null");
					// Pass one restricts the query to LeaveType 'O'; pass two to every other
					// LeaveType, so no application is processed twice.
					if(mOD == false)
                    {
						sb.Append(" and LeaveType = 'O' ");
					}
					else
                    {
						sb.Append(" and LeaveType <> 'O' ");
					}
					// Appended as raw SQL text, so any extra condition supplied by the caller
					// joins the WHERE clause.
					sb.Append(FilterSql);
					// Processing by employee and then TransNo means that when two applications
					// cover the same day, the later transaction's UPDATE runs last and its values
					// remain.
					sb.Append(" ORDER BY empinfo.emp_t_code, leavetrans.TransNo ");
					mCmd1.CommandText = sb.ToString();
					// OleDb binds ? placeholders by position, not by name, so the six parameters
					// must be added in exactly the order the placeholders appear: range start,
					// range end, three times.
					mCmd1.Parameters.Clear();
					mCmd1.Parameters.Add("@fromdt1", OleDbType.Date).Value = FromDt;
					mCmd1.Parameters.Add("@todt1", OleDbType.Date).Value = ToDate;
					mCmd1.Parameters.Add("@fromdt2", OleDbType.Date).Value = FromDt;
					mCmd1.Parameters.Add("@todt2", OleDbType.Date).Value = ToDate;
					mCmd1.Parameters.Add("@fromdt3", OleDbType.Date).Value = FromDt;
					mCmd1.Parameters.Add("@todt3", OleDbType.Date).Value = ToDate;
					// The dataset returned by ExecDataSet is reduced to a single DataTable of
					// applications for this pass.
					dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
					// An empty pass skips straight to the pass switch at the bottom of the loop.
					if(dt.Rows.Count > 0)
					{
						// Applications are handled one at a time; every per-application counter,
						// flag and target is reset inside this loop.
						for(int OuterLoop = 0; OuterLoop<=dt.Rows.Count - 1; OuterLoop += 1)
						{
							// Employee code of the application, used as the second key of every
							// DailyAtten read and write below.
							mEmp_Code =Convert.ToInt32(dt.Rows[OuterLoop]["emp_code"]);

							//calulating leave period
							mLeaveDays = DateAndTime.DateDiff
							(
								"d",
								Convert.ToDateTime(dt.Rows[OuterLoop]["FromDate"]),
								Convert.ToDateTime(dt.Rows[OuterLoop]["ToDate"]),
								FirstDayOfWeek.Sunday, 
								FirstWeekOfYear.Jan1
							)+1;
							// Extra days are the inclusive length minus AppDay, floored at 0.
							// Example: a 3-day application with AppDay 2 gives mExtraDays 1; with
							// AppDay 4 it gives 0. Because targets add this back to AppDay, an
							// AppType target equals the larger of AppDay and the calendar length.
							mExtraDays = mLeaveDays - Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) < 0 ? 0 : mLeaveDays - Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"]));

                            //To Get Atten Category for WebLeave
                            if(Convert.ToString(dt.Rows[OuterLoop]["AppType"])=="")
                            {
                                // With a blank AppType, the type is derived from the per-type
                                // columns only when LeaveType is '---'. For any other LeaveType,
                                // such as 'O', no target is set here and UserAppType keeps its
                                // stored value.
                                if(Convert.ToString(dt.Rows[OuterLoop]["LeaveType"]) == "---")
                                {
                                    // The first non-zero column wins in the order PL, SL, CL, OTH,
                                    // CO, COPlus, L1 to L5, so only one target is set. UserAppType
                                    // is written into the in-memory row so every later uDAType
                                    // value for this application uses the chosen label.
                                    if(Val(Convert.ToString(dt.Rows[OuterLoop]["mPl"])) != 0) //"PL"
                                    {
                                        // Example: an mPl column of 1.5 on a 3-day application
                                        // with AppDay 2 gives mExtraDays 1 and a PL target of 2.5.
                                        mPlCount = Val(Convert.ToString(dt.Rows[OuterLoop]["mPl"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"] = "PL";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mSl"])) != 0) //"SL"
                                    {
                                        mSlCount = Val(Convert.ToString(dt.Rows[OuterLoop]["mSl"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"] = "SL";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mCl"])) != 0) //"CL"
                                    {
                                        mClCount = Val(Convert.ToString(dt.Rows[OuterLoop]["mCl"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"]= "CL";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mOth"])) != 0) //"OL"
                                    {
                                        mOlCount = Val(Convert.ToString(dt.Rows[OuterLoop]["mOth"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"] = "OL";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mCO"])) != 0) //"CO-"
                                    {
                                        mCoMinusCount = Val(Convert.ToString(dt.Rows[OuterLoop]["mCO"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"]= "CO-";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mCOPlus"])) != 0) //"CO+" 
                                    {
                                        mCoPlusCount = Val(Convert.ToString(dt.Rows[OuterLoop]["mCOPlus"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"]= "CO+";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mL1"])) != 0) //"L1"
                                    {
                                        mL1Count = Val(Convert.ToString(dt.Rows[OuterLoop]["mL1"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"] = "L1";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mL2"])) != 0) //"L2"
                                    {
                                        mL2Count = Val(Convert.ToString(dt.Rows[OuterLoop]["mL2"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"]= "L2";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mL3"])) != 0) //"L3"
                                    {
                                        mL3Count = Val(Convert.ToString(dt.Rows[OuterLoop]["mL3"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"]= "L3";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mL4"])) != 0) //"L4"
                                    {
                                        mL4Count = Val(Convert.ToString(dt.Rows[OuterLoop]["mL4"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"]= "L4";
                                    }
                                    else if(Val(Convert.ToString(dt.Rows[OuterLoop]["mL5"])) != 0) //"L5"
                                    {
                                        mL5Count = Val(Convert.ToString(dt.Rows[OuterLoop]["mL5"])) + mExtraDays;
                                        dt.Rows[OuterLoop]["UserAppType"] = "L5";
                                    }
                                    else
                                    {
                                        // No target is set for LWP, so every day of this
                                        // application skips the typed branches and reaches the
                                        // final else branch.
                                        dt.Rows[OuterLoop]["UserAppType"] = "LWP"; //"LWP"
                                    }
                                }
                            }
                            else
                            {
                                // A non-blank AppType takes precedence over the per-type columns;
                                // the target becomes AppDay plus mExtraDays for the named type. An
                                // unrecognised AppType sets no target, and the days fall to LWP.
                                if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "PL")
                                {
                                    mPlCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "SL")
                                {
                                    mSlCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "CL")
                                {
                                    mClCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "OL")
                                {
                                    mOlCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "CO")
                                {
                                    // AppType 'CO' feeds the CO- target, while 'CO+' below feeds
                                    // the CO+ target that is only acted on for LeaveType 'O'.
                                    mCoMinusCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "CO+")
                                {
                                    // A CO+ target only matters when LeaveType is 'O'; for other
                                    // LeaveTypes no branch below tests mCoPlusCount.
                                    mCoPlusCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L1")
                                {
                                    mL1Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L2")
                                {
                                    mL2Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L3")
                                {
                                    mL3Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L4")
                                {
                                    mL4Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                                else if(Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L5")
                                {
                                    mL5Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) + mExtraDays;
                                }
                            }

							// Used counters restart at zero for every application, so each
							// application's days are counted only against its own target.
							mPlCount1 =0;
							mSlCount1 =0;
							mClCount1 =0;
							mOlCount1 =0;
							mOdCount1 =0;
							mCoMinusCount1 =0;
							mCoPlusCount1 =0;
							mL1Count1 =0;
							mL2Count1 =0;
							mL3Count1 =0;
							mL4Count1 =0;
							mL5Count1 =0;

							// Done flags restart with the counters; a flag left true from the
							// previous application would skip this application's typed branch
							// entirely.
							mPlDone =false;
							mSlDone =false;
							mClDone =false;
							mOlDone =false;
							mOdDone =false;
							mCoMinusDone =false;
							mCoPlusDone =false;
							mL1Done =false;
							mL2Done =false;
							mL3Done =false;
							mL4Done =false;
							mL5Done =false;

							// Unlike mLeaveDays, this omits the +1, so it is the zero-based index
							// of the last day. Example: an application covering three days gives
							// mPeriod 2, and the day with i == 2 uses Halftype2.
							mPeriod= DateAndTime.DateDiff
							(
								"d",
								Convert.ToDateTime(dt.Rows[OuterLoop]["FromDate"]),
								Convert.ToDateTime(dt.Rows[OuterLoop]["ToDate"]),
								FirstDayOfWeek.Sunday,
								FirstWeekOfYear.Jan1
								);

							// The bound is the same zero-based last index as mPeriod and is
							// inclusive, so a 3-day application runs i = 0, 1, 2. It is evaluated
							// again on every iteration.
							for(i = 0; i <= DateAndTime.DateDiff
								(
								"d",
								Convert.ToDateTime(dt.Rows[OuterLoop]["FromDate"]),
								Convert.ToDateTime(dt.Rows[OuterLoop]["ToDate"]),
								FirstDayOfWeek.Sunday,
								FirstWeekOfYear.Jan1);
								i += 1)
							{
								// Day index i is added to the application's FromDate, giving each
								// calendar day of the application in order.
								dtDt = DateAndTime.DateAdd("d", i, Convert.ToDateTime(dt.Rows[OuterLoop]["FromDate"]));
								sb.Clear();
								// Reads the employee's attendance row for this single day; its
								// existence decides between the UPDATE path and the SaveDailyAtten
								// path.
								sb.Append(" select * from DailyAtten where dt = ? ");
								sb.Append(" and emp_code= ? ");
								mCmd1.CommandText = sb.ToString();
								mCmd1.Parameters.Clear();
								mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = dtDt;
								mCmd1.Parameters.Add("@empCode", OleDbType.Integer).Value = mEmp_Code;
								// The reader stays open while the SET clause is built from its
								// columns and is closed before any UPDATE is sent.
								mrow = this.objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
								// An existing row is updated in place; otherwise the else branch
								// fills the instance fields and calls SaveDailyAtten for the day.
								if(mrow.HasRows)
								{
									// Only the first matching row is read; its values drive the
									// SET clause, while the UPDATE's WHERE clause matches by date
									// and employee.
									mrow.Read();
									// Kept so the UPDATE can also reset LateMark to 0 when the day
									// had a late mark.
									mLateMark = Val(mrow["LateMark"].ToString());
									// From here sb collects only the SET clause; the UPDATE
									// DailyAtten prefix is inserted later, once sb is known to be
									// non-empty.
									sb.Clear();
									// Reset per day so a value from the previous day cannot let a
									// punched day be marked as leave.
									mPresentInSandWnH = false;
									// A blank or null InTime, which Convert.ToString returns as
									// empty, means no punch, and the flag stays false.
									if(Convert.ToString(mrow["InTime"]) != "")
									{
										// The flag becomes true when InTime has zero hour, minute
										// and second, or when the day is the first day with type1
										// 'H' or the last day with type2 'H'. Because && binds
										// tighter than ||, each half-day test pairs its type only
										// with its own date. Example: a midnight InTime on a
										// middle day sets the flag, so a leave branch still writes
										// that day.
										if (!(DateAndTime.Hour((Convert.ToDateTime(mrow["InTime"])))!=0
											|| DateAndTime.Minute((Convert.ToDateTime(mrow["InTime"]))) != 0
											|| DateAndTime.Second((Convert.ToDateTime(mrow["InTime"]))) != 0)
											|| Convert.ToString(dt.Rows[OuterLoop]["type1"]) == "H"
											&& dtDt == Convert.ToDateTime(dt.Rows[OuterLoop]["FromDate"])
											|| Convert.ToString(dt.Rows[OuterLoop]["type2"]) == "H"
											&& dtDt == Convert.ToDateTime(dt.Rows[OuterLoop]["ToDate"]))
										{
											// Set only when InTime is non-blank; a blank InTime is
											// already handled by the branches testing for an empty
											// InTime directly.
											mPresentInSandWnH = true;
										}
									}
									// True only on a half-day edge: the first day when type1 is
									// 'H', or the last day when type2 is 'H'. It forces half-day
									// marking even when the remaining target is one day or more,
									// and forces the day to be written despite a punch.
									mDontDoDefault = false;
									if ((Convert.ToString(dt.Rows[OuterLoop]["type1"]) == "H" 
										&& dtDt == Convert.ToDateTime(dt.Rows[OuterLoop]["FromDate"])) 
										|| (Convert.ToString(dt.Rows[OuterLoop]["type2"]) == "H" 
										&& dtDt == Convert.ToDateTime(dt.Rows[OuterLoop]["ToDate"])))
										mDontDoDefault = true;

									// The else-if chain acts on at most one leave type per day, in
									// the order PL, SL, CL, OL, CO-, OD, CO+, L1 to L5, then LWP.
									// A type qualifies while its target is non-zero and not yet
									// used up. Example: once a PL-only application has used its PL
									// target, later days skip every typed branch and reach the LWP
									// branch.
									if (Val(mPlCount) != 0 && !mPlDone 
										&& mLeaveDays > 0)
									{ 	
										// The leave is written only when there is no punch, the
										// punch qualifies through mPresentInSandWnH, or the day is
										// a half-day edge. A punched ordinary day is left
										// unmarked, but the else below still advances the counter
										// so the target is consumed in calendar order.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											// A half day is written when less than one day of the
											// target remains or the day is a half-day edge.
											// Example: with a target of 2.5 and 2 already used,
											// the remainder 0.5 gives a half PL, and the counter
											// reaches 2.5.
											if ((Val(mPlCount) - mPlCount1 < 1) || mDontDoDefault)
											{
												// On the first day, Halftype1 decides which half
												// carries the leave, even for a single-day
												// application where i is also mPeriod.
												if (i == 0)
												{
													// Halftype1 'F' places the leave in the first half,
													// DAType1, with the chosen label in uDAType1.
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'PL'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														// If the existing row was a full day with a real
														// first-half type and an empty second half, that
														// type and its label move into the second half.
														// Without this, the first-half type already on the
														// row would be overwritten by the leave and lost.
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														// Any Halftype1 other than 'F' places the leave in
														// the second half only, leaving the row's existing
														// DAType1 untouched. The missing leading space is
														// harmless because the inserted prefix ends with a
														// space.
														sb.Append("set DATYPE2 = 'PL'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													// The last day uses Halftype2 in the same way. For a
													// single-day application this branch is never
													// reached, because the i == 0 branch is taken first.
													if(Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'PL'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(",DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'PL'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													// A middle day reaches the half-day case only when
													// the target has less than one day left, for example
													// after punched days used up earlier parts; the
													// leave then goes to the first half.
													sb.Append(" set DAType1= 'PL'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												// Every half-day case, whichever half was chosen,
												// sets the row's Portion to 0.5 and uses half a day
												// of the target.
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mPlCount1 = mPlCount1 + 0.5;
											}
											else
											{
												// Full day: DAType1 gets the leave with Portion 1,
												// and DAType2 is left as stored on the row.
												sb.Append(" set DAType1= 'PL'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mPlCount1++;
											}
                                        }
										else
										{

											// On a punched ordinary day nothing is written, but
											// the counter advances. If less than one day remains,
											// it adds exactly the remainder, so the equality test
											// below can set the done flag. Example: target 2.5,
											// used 2: adding 0.5 gives 2.5 and completes it, where
											// a full increment would overshoot to 3 and never
											// match.
											if (Val(mPlCount) - mPlCount1 < 1)
											{
												mPlCount1 = mPlCount1 + (Val(mPlCount) - mPlCount1);
											}
											else
											{
												mPlCount1++;
											}

                                        }
										// Exact equality works because targets and counters only
										// move in whole and half steps, which doubles represent
										// exactly. An application whose days run out before the
										// target is used simply ends with the flag still false.
										if (Val(mPlCount) == mPlCount1)
										{
											mPlDone = true;
										}
                                    }
									else if (Val(mSlCount) != 0 && !mSlDone 
										&& mLeaveDays > 0)
									{
										// SL follows the PL structure: it is written when there is
										// no punch, the punch qualifies, or the day is a half-day
										// edge, and otherwise it only consumes the target.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											// Half-day SL placement follows the same first-day,
											// last-day and middle-day rules as PL.
											if ((Val(mSlCount) - mSlCount1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'SL'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'SL'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'SL'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'SL'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append(" set DAType1= 'SL'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mSlCount1 = mSlCount1 + 0.5;
											} 
											else
											{
												// When both the setup's half mode and the
												// application's slmode are 1, a full SL day is
												// written as SL in the first half and LWP in the
												// second, with Portion 0.5. Both labels use
												// UserAppType.
												if(mHalfMode==1 &&Val(Convert.ToString(dt.Rows[OuterLoop]["slmode"]))==1)
                                                {
													sb.Append(" set DAType1= 'SL'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													sb.Append(",DailyAtten.Portion = 0.5");
													sb.Append(" ,DAType2= 'LWP'");
													sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												else
                                                {
													sb.Append(" set DAType1= 'SL'");
													sb.Append(" ,uDAType1 ='"+ Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													sb.Append(",DailyAtten.Portion = 1");
												}
												// One whole SL day is consumed even in the half-mode
												// split, so a 2-day SL target marks two days, each
												// with only half SL.
												mSlCount1++;
											}
                                        }
										else
										{

											// A punched SL day is left unmarked and consumes the
											// target like PL: the exact remainder when under one
											// day, otherwise one day.
											if (Val(mSlCount) - mSlCount1 < 1)
											{
												mSlCount1 = mSlCount1 + (Val(mSlCount) - mSlCount1);
											}
											else
											{
												mSlCount1++;
											}

                                        }
										if (Val(mSlCount) == mSlCount1)
										{
											mSlDone = true;
										}
                                    }
									else if (Val(mClCount) != 0 && !mClDone 
										&& mLeaveDays > 0)
									{
										// CL is handled identically to PL: written on unpunched,
										// qualifying or half-edge days, consumed without writing
										// on other punched days, and flagged done when the counter
										// equals the target.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											if ((Val(mClCount) - mClCount1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'CL'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'CL'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'CL'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'CL'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
												}
												else
												{
													sb.Append(" set DAType1= 'CL'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mClCount1 = mClCount1 + 0.5;
											}
											else
											{
												sb.Append(" set DAType1= 'CL'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mClCount1++;
											}
                                        }
										else
										{

											if (Val(mClCount) - mClCount1 < 1)
											{
												mClCount1 = mClCount1 + (Val(mClCount) - mClCount1);
											}
											else
											{
												mClCount1++;
											}

                                        }
										if (Val(mClCount) == mClCount1)
										{
											mClDone = true;
										}
                                    }
									else if (Val(mOlCount) !=0
										&& !mOlDone && mLeaveDays > 0)
									{
										// OL uses the target from the OTH column or an 'OL'
										// AppType, with the same writing and consuming rules as
										// PL.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											if ((Val(mOlCount) - mOlCount1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'OL'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'OL'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'OL'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'OL'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append(" set DAType1= 'OL'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mOlCount1 = mOlCount1 + 0.5;
											}
											else
											{
												sb.Append(" set DAType1= 'OL'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mOlCount1++;
											}
                                        }
										else
										{

											if (Val(mOlCount) - mOlCount1 < 1)
											{
												mOlCount1 = mOlCount1 + (Val(mOlCount) - mOlCount1);
											}
											else
											{
												mOlCount1++;
											}

                                        }
										if (Val(mOlCount) == mOlCount1)
										{
											mOlDone = true;
										}
                                    }
									else if (Val(mCoMinusCount) != 0 && !mCoMinusDone 
										&& mLeaveDays > 0)
									{

										// CO- uses the target from the CO column or a 'CO'
										// AppType; written and consumed with the same rules as PL.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											if ((Val(mCoMinusCount) - mCoMinusCount1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'CO-'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'CO-'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'CO-'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'CO-'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append(" set DAType1= 'CO-'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mCoMinusCount1 = mCoMinusCount1 + 0.5;
											}
											else
											{
												sb.Append(" set DAType1= 'CO-'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mCoMinusCount1++;
											}
                                        }
										else
										{

											if (Val(mCoMinusCount) - mCoMinusCount1 < 1)
											{
												mCoMinusCount1 = mCoMinusCount1 + (Val(mCoMinusCount) - mCoMinusCount1);
											}
											else
											{
												mCoMinusCount1++;
											}

                                        }
										if (Val(mCoMinusCount) == mCoMinusCount1)
										{
											mCoMinusDone = true;
										}
                                    }
									else if (Convert.ToString(dt.Rows[OuterLoop]["LeaveType"]) == "O" 
											&& Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) != 0 
										&& Val(mCoPlusCount) == 0 && !mOdDone && mLeaveDays > 0)
									{
										// OD has no target variable: it applies the application's
										// AppDay directly. It needs LeaveType 'O', a non-zero
										// AppDay and no CO+ target. Since 'O' rows are loaded only
										// in the first pass, this branch and the CO+ branch can
										// only run in that pass.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											// The half-day test compares AppDay with the OD
											// counter. Example: AppDay 1.5 after one full OD day
											// leaves 0.5, which is written as a half day.
											if ((Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mOdCount1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'OD'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'OD'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'OD'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'OD'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												// A half OD day sets Portion 0.5 and adds half a day
												// to the OD counter.
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mOdCount1 = mOdCount1 + 0.5;
											}
											else
											{
												sb.Append(" set DAType1= 'OD'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mOdCount1++;
											}
                                        }
										else
										{

											// A punched OD day is left unmarked but consumes
											// AppDay the same way, so OD marks fall on the
											// earliest unpunched days.
											if (Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mOdCount1 < 1)
											{
												mOdCount1 = mOdCount1 + (Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mOdCount1);
											}
											else
											{
												mOdCount1++;
											}

                                        }
										// OD completion compares the counter with AppDay itself,
										// because OD has no separate target.
										if (Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) == mOdCount1)
										{
											mOdDone = true;
										}
                                    }
									else if (Convert.ToString(dt.Rows[OuterLoop]["LeaveType"]) == "O" 
										&& Val(mCoPlusCount) > 0 
										&& !mCoPlusDone && mLeaveDays > 0)
									{
										// CO+ runs only for LeaveType 'O' with a positive CO+
										// target. Unlike the other branches it does not check
										// InTime, so the day is marked whether or not a punch
										// exists. Its half-day test uses AppDay, not the CO+
										// target.
										if ((Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mCoPlusCount1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													sb.Append(" set DAType1= 'CO+'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
													{
														sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append("set DATYPE2 = 'CO+'");
													sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													sb.Append(" set DAType1= 'CO+'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
													{
														sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append("set DATYPE2 = 'CO+'");
													sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
                                            }
											// A half CO+ day sets Portion 0.5 and adds 0.5 to the
											// CO+ counter.
											sb.Append(",DailyAtten.Portion = 0.5 ");
											mCoPlusCount1 = mCoPlusCount1 + 0.5;
										}
										else
										{
											sb.Append(" set DAType1= 'CO+'");
											sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
											sb.Append(",DailyAtten.Portion = 1");
											mCoPlusCount1++;
										}
										// CO+ completion also compares with AppDay, not with
										// mCoPlusCount.
										if (Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) == mCoPlusCount1)
										{
											mCoPlusDone = true;
										}
                                    }
									else if (Val(mL1Count) != 0 && 
									!mL1Done 
										&& mLeaveDays > 0)
									{
										// L1 uses the target from the L1 column or an 'L1'
										// AppType, with the same writing and consuming rules as
										// PL.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											if ((Val(mL1Count) - mL1Count1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'L1'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L1'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'L1'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L1'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append(" set DAType1= 'L1'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mL1Count1 = mL1Count1 + 0.5;
											}
											else
											{
												sb.Append(" set DAType1= 'L1'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mL1Count1++;
											}
                                        }
										else
										{

											if (Val(mL1Count) - mL1Count1 < 1)
											{
												mL1Count1 = mL1Count1 + (Val(mL1Count) - mL1Count1);
											}
											else
											{
												mL1Count1++;
											}

                                        }
										if (Val(mL1Count) == mL1Count1)
										{
											mL1Done = true;
										}
                                    }
									else if (Val(mL2Count) != 0 && !mL2Done && mLeaveDays > 0)
									{
										// L2 follows the PL rules with its own target, counter and
										// done flag.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											if ((Val(mL2Count) - mL2Count1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'L2'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L2'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'L2'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L2'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append(" set DAType1= 'L2'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mL2Count1 = mL2Count1 + 0.5;
											}
											else
											{
												sb.Append(" set DAType1= 'L2'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mL2Count1++;
											}
                                        }
										else
										{

											if (Val(mL2Count) - mL2Count1 < 1)
											{
												mL2Count1 = mL2Count1 + (Val(mL2Count) - mL2Count1);
											}
											else
											{
												mL2Count1++;
											}

                                        }
										if (Val(mL2Count) == mL2Count1)
										{
											mL2Done = true;
										}
                                    }
									else if (Val(mL3Count) != 0 && !mL3Done 
										&& mLeaveDays > 0)
									{
										// L3 follows the PL rules with its own target, counter and
										// done flag.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											if ((Val(mL3Count) - mL3Count1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'L3'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L3'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'L3'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L3'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append(" set DAType1= 'L3'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mL3Count1 = mL3Count1 + 0.5;
											}
											else
											{
												sb.Append(" set DAType1= 'L3'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mL3Count1++;
											}
                                        }
										else
										{

											if (Val(mL3Count) - mL3Count1 < 1)
											{
												mL3Count1 = mL3Count1 + (Val(mL3Count) - mL3Count1);
											}
											else
											{
												mL3Count1++;
											}

                                        }
										if (Val(mL3Count) == mL3Count1)
										{
											mL3Done = true;
										}
                                    }
									else if (Val(mL4Count) != 0 && !mL4Done && mLeaveDays > 0)
									{
										// L4 follows the PL rules with its own target, counter and
										// done flag.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											if ((Val(mL4Count) - mL4Count1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'L4'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L4'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'L4'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L4'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append(" set DAType1= 'L4'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mL4Count1 = mL4Count1 + 0.5;
											}
											else
											{
												sb.Append(" set DAType1= 'L4'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mL4Count1++;
											}
                                        }
										else
										{

											if (Val(mL4Count) - mL4Count1 < 1)
											{
												mL4Count1 = mL4Count1 + (Val(mL4Count) - mL4Count1);
											}
											else
											{
												mL4Count1++;
											}

                                        }
										if (Val(mL4Count) == mL4Count1)
										{
											mL4Done = true;
										}
                                    }
									else if (Val(mL5Count) != 0 && !mL5Done && mLeaveDays > 0)
									{
										// L5 follows the PL rules with its own target, counter and
										// done flag; it is the last typed branch before LWP.
										if ((Convert.ToString(mrow["InTime"]) == "" 
										|| mPresentInSandWnH) || mDontDoDefault)
										{
											if ((Val(mL5Count) - mL5Count1 < 1) || mDontDoDefault)
											{
												if (i == 0)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
													{
														sb.Append(" set DAType1= 'L5'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L5'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else if (i == mPeriod)
												{
													if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
													{
														sb.Append(" set DAType1= 'L5'");
														sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
														if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
														{
															sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
															sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
														}
                                                    }
													else
													{
														sb.Append("set DATYPE2 = 'L5'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append(" set DAType1= 'L5'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												sb.Append(",DailyAtten.Portion = 0.5 ");
												mL5Count1 = mL5Count1 + 0.5;
											}
											else
											{
												sb.Append(" set DAType1= 'L5'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
												mL5Count1++;
											}
                                        }
										else
										{

											if (Val(mL5Count) - mL5Count1 < 1)
											{
												mL5Count1 = mL5Count1 + (Val(mL5Count) - mL5Count1);
											}
											else
											{
												mL5Count1++;
											}

                                        }
										if (Val(mL5Count) == mL5Count1)
										{
											mL5Done = true;
										}
                                    }
									else //above all not true
									{
										// Reached when no typed target remains, for example an LWP
										// application or a target already used up. A punched day
										// that is not a half-day edge gets no SET clause, so no
										// UPDATE is sent and the row stays as it is.
										if (Convert.ToString(mrow["InTime"]) == "" || mDontDoDefault)
										{
											// On a half-day edge only half the day becomes LWP.
											if (mDontDoDefault)
											{
												// If either Halftype is 'F', LWP goes to the first
												// half, with the same preservation of an existing
												// full-day type as in the leave branches; otherwise
												// it goes to the second half. The test does not
												// check which edge the current day is.
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F" || Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													sb.Append(" set DAType1= 'LWP'");
													sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
													if (Convert.ToString(mrow["Datype2"]) == "---" && Convert.ToString(mrow["Datype1"]) != "---" && Convert.ToInt32(mrow["Portion"]) == 1)
													{
														sb.Append(" ,DATYPE2 = '" + Convert.ToString(mrow["Datype1"]).Replace("'", "''") + "'");
														sb.Append(" ,uDAType2= '" + Convert.ToString(mrow["uDatype1"]).Replace("'", "''") + "'");
													}
                                                }
												else
												{
													sb.Append(" set DAType2= 'LWP'");
													sb.Append(" ,uDAType2= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												}
												// The half-day LWP sets Portion 0.5 whichever half
												// received it.
												sb.Append(",DailyAtten.Portion = 0.5");
											}
											else
											{
												// An unpunched ordinary day with no remaining target
												// becomes a full LWP day with Portion 1.
												sb.Append(" set DAType1= 'LWP'");
												sb.Append(" ,uDAType1= '" + Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]).Replace("'", "''") + "'");
												sb.Append(",DailyAtten.Portion = 1");
											}
                                        }
                                    }
									// An empty sb means no branch chose to write this day, so the
									// update is skipped.
									if (sb.ToString() != "")
									{
										// Everything needed from the reader has already been
										// copied into sb and locals, so it can be closed before
										// the UPDATE is sent.
										if (mrow.IsClosed == false) mrow.Close();
										// Inserting the prefix only now lets every branch above
										// build just the SET clause, whether or not it has a
										// leading space.
										sb.Insert(0, "Update DailyAtten ");
										// A day written as leave or LWP has its late mark reset
										// whenever one was recorded.
										if (mLateMark > 0) sb.Append(", LateMark=0");
										// Rows with daylock set to a non-zero value are not
										// changed; a null daylock counts as unlocked.
										sb.Append(" where dt = ?  and ( daylock=0 or daylock is null ) and emp_code= ? ");
										mCmd1.CommandText = sb.ToString();
										mCmd1.Parameters.Clear();
										// Positional binding again: the date first, then the
										// employee code, matching the two placeholders in order.
										mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = dtDt;
										mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_Code;
										this.objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                }
								else
								{
									// No attendance row exists for this day, so every day is
									// marked from the application alone; punches and
									// mPresentInSandWnH play no part.
									mDontDoDefault = false;
									if ((Convert.ToString(dt.Rows[OuterLoop]["type1"]) == "H" 
										&& dtDt == Convert.ToDateTime(dt.Rows[OuterLoop]["FromDate"])) 
										|| (Convert.ToString(dt.Rows[OuterLoop]["type2"]) == "H" 
										&& dtDt == Convert.ToDateTime(dt.Rows[OuterLoop]["ToDate"])))
									{
										mDontDoDefault = true;
									}
									// SaveDailyAtten reads these instance members rather than
									// taking arguments, so they must be set before the call; srno
									// is always 0 here.
									srno = 0;
									emp_code = mEmp_Code;
									Dt = dtDt;
									// The same branch priority as the UPDATE path, but every
									// qualifying day is written, because without a row there is no
									// punch that could leave a day unmarked.
									if (Val(mPlCount) != 0 && !mPlDone 
										&& mLeaveDays > 0)
									{ 	
										// The same half-day rule: less than one day left or a
										// half-day edge.
										if ((Val(mPlCount) - mPlCount1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "PL";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													// The half that carries no leave receives
													// ReturnUserAttentype's label for '---' from the
													// attendance-type table, instead of the
													// application's label.
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "PL";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "PL";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten,"---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "PL";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "PL";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											// Portion is a decimal member, hence the M suffix; the
											// counter stays a double and grows by 0.5.
											Portion = 0.5M;
											mPlCount1 = mPlCount1 + 0.5;
                                        }
										else
										{

											// A full PL day fills the first half, sets the second
											// half to '---' and gives each half its user label.
											DAType1 = "PL";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mPlCount1++;

                                        }
										// As in the UPDATE path, the done flag is set when the
										// counter exactly reaches the target.
										if (Val(mPlCount) == mPlCount1)
										{
											mPlDone = true;
										}
                                    }
									else if (Val(mSlCount) != 0 && !mSlDone 
										&& mLeaveDays > 0)
									{
										// SL on a new row follows the PL rules, apart from the
										// half-mode split below.
										if ((Val(mSlCount) - mSlCount1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "SL";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "SL";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "SL";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "SL";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "SL";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											Portion = 0.5M;
											mSlCount1 = mSlCount1 + 0.5;
										}
										else
										{
											// With half mode and slmode both 1, a full SL day
											// becomes SL plus LWP at Portion 0.5, with UserAppType
											// as the label on both halves, while a whole day of
											// the target is consumed.
											if(mHalfMode==1 && Val(Convert.ToString(dt.Rows[OuterLoop]["slmode"]))==1)
                                            {
												DAType1 = "SL";
												Portion = 0.5M;
												DAType2 = "LWP";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
                                            }
											else
                                            {
												DAType1 = "SL";
												Portion = 1;
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                            }
											// One full SL day is consumed in both variants,
											// matching the UPDATE path.
											mSlCount1++;
										}
										if (Val(mSlCount) == mSlCount1)
										{
											mSlDone = true;
										}
                                    }
									else if (Val(mClCount) !=0
										&& !mClDone 
										&& mLeaveDays > 0)
									{
										// CL on a new row uses the same placement and counting as
										// PL.
										if ((Val(mClCount) - mClCount1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "CL";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "CL";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "CL";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "CL";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "CL";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											Portion = 0.5M;
											mClCount1 = mClCount1 + 0.5;
                                        }
										else
										{
											DAType1 = "CL";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mClCount1++;
                                        }
										if (Val(mClCount) == mClCount1)
										{
											mClDone = true;
										}
                                    }
									else if (Val(mOlCount) != 0 
										&& !mOlDone && mLeaveDays > 0)
									{
										// OL on a new row uses the same placement and counting as
										// PL.
										if ((Val(mOlCount) - mOlCount1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "OL";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "OL";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "OL";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "OL";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "OL";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											Portion = 0.5M;
											mOlCount1 = mOlCount1 + 0.5;
                                        }
										else
										{
											DAType1 = "OL";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mOlCount1++;
                                        }
										if (Val(mOlCount) == mOlCount1)
										{
											mOlDone = true;
										}
                                    }
									else if (Val(mCoMinusCount) != 0 && !mCoMinusDone && mLeaveDays > 0)
									{
										// CO- on a new row uses the same placement and counting as
										// PL.
										if ((Val(mCoMinusCount) - mCoMinusCount1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "CO-";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "CO-";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "CO-";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "CO-";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "CO-";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											Portion = 0.5M;
											mCoMinusCount1 = mCoMinusCount1 + 0.5;
                                        }
										else
										{
											DAType1 = "CO-";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mCoMinusCount1++;
                                        }
										if (Val(mCoMinusCount) == mCoMinusCount1)
										{
											mCoMinusDone = true;
										}
                                    }
									else if (Convert.ToString(dt.Rows[OuterLoop]["LeaveType"]) == "O" 
											&& Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) != 0 
										&& Val(mCoPlusCount) == 0 && !mOdDone && mLeaveDays > 0)
									{
										// OD on a new row compares AppDay with its counter, with
										// the same eligibility as the UPDATE path.
										if ((Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mOdCount1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "OD";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "OD";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "OD";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "OD";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											// A half OD day on a new row gets Portion 0.5 and adds
											// 0.5 to the OD counter.
											Portion = 0.5M;
											mOdCount1 = mOdCount1 + 0.5;
                                        }
										else
										{
											DAType1 = "OD";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mOdCount1++;
                                        }
										if (Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) == mOdCount1)
										{
											mOdDone = true;
										}
                                    }
									else if (Convert.ToString(dt.Rows[OuterLoop]["LeaveType"]) == "O" 
										&& Val(mCoPlusCount) > 0 
										&& !mCoPlusDone && mLeaveDays > 0)
									{
										// CO+ on a new row also measures progress against AppDay.
										if ((Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mCoPlusCount1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "CO+";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "CO+";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "CO+";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "CO+";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											Portion = 0.5M;
											mCoPlusCount1 = mCoPlusCount1 + 0.5;
                                        }
										else
										{
											DAType1 = "CO+";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mCoPlusCount1++;
                                        }
										// CO+ is complete when its counter equals AppDay.
										if (Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) == mCoPlusCount1)
										{
											mCoPlusDone = true;
										}
                                    }
									else if (Val(mL1Count) != 0 &&
									!mL1Done 
										&& mLeaveDays > 0)
									{
										// L1 on a new row uses the same placement and counting as
										// PL.
										if ((Val(mL1Count) - mL1Count1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "L1";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L1";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "L1";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L1";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "L1";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											Portion = 0.5M;
											mL1Count1 = mL1Count1 + 0.5;
                                        }
										else
										{
											DAType1 = "L1";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mL1Count1++;
                                        }
										if (Val(mL1Count) == mL1Count1)
										{
											mL1Done = true;
										}
                                    }
									else if (Val(mL2Count) != 0 && !mL2Done && mLeaveDays > 0)
									{
										// L2 on a new row uses the same placement and counting as
										// PL.
										if ((Val(mL2Count) - mL2Count1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "L2";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L2";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "L2";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L2";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "L2";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											Portion = 0.5M;
											mL2Count1 = mL2Count1 + 0.5;
                                        }
										else
										{
											DAType1 = "L2";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mL2Count1++;
                                        }
										if (Val(mL2Count) == mL2Count1)
										{
											mL2Done = true;
										}
                                    }
									else if (Val(mL3Count) != 0 && !mL3Done 
										&& mLeaveDays > 0)
									{
										// L3 on a new row uses the same placement and counting as
										// PL.
										if ((Val(mL3Count) - mL3Count1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "L3";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L3";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "L3";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L3";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "L3";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											Portion = 0.5M;
											mL3Count1 = mL3Count1 + 0.5;
                                        }
										else
										{
											DAType1 = "L3";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mL3Count1++;
                                        }
										if (Val(mL3Count) == mL3Count1)
										{
											mL3Done = true;
										}
                                    }
									else if (Val(mL4Count) != 0 && !mL4Done && mLeaveDays > 0)
									{
										// L4 on a new row uses the same placement and counting as
										// PL.
										if ((Val(mL4Count) - mL4Count1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "L4";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L4";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "L4";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L4";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "L4";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											Portion = 0.5M;
											mL4Count1 = mL4Count1 + 0.5;
                                        }
										else
										{
											DAType1 = "L4";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mL4Count1++;
                                        }
										if (Val(mL4Count) == mL4Count1)
										{
											mL4Done = true;
										}
                                    }
									else if (Val(mL5Count) != 0 && !mL5Done && mLeaveDays > 0)
									{
										// L5 on a new row uses the same placement and counting as
										// PL.
										if ((Val(mL5Count) - mL5Count1 < 1) || mDontDoDefault)
										{
											if (i == 0)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F")
												{
													DAType1 = "L5";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L5";
													UDAType1 = ReturnUserAttentype(dtUserAtten,"---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else if (i == mPeriod)
											{
												if (Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
												{
													DAType1 = "L5";
													DAType2 = "---";
													UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
													UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                                }
												else
												{
													DAType1 = "---";
													DAType2 = "L5";
													UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
													UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												}
                                            }
											else
											{
												DAType1 = "L5";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											}
											Portion = 0.5M;
											mL5Count1 = mL5Count1 + 0.5;
                                        }
										else
										{
											DAType1 = "L5";
											Portion = 1;
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											mL5Count1++;
                                        }
										if (Val(mL5Count) == mL5Count1)
										{
											mL5Done = true;
										}
                                    }
									else //above all not true
									{
										// On a new row, LWP is always written: half on a half-day
										// edge, in the first half if either Halftype is 'F' and
										// otherwise in the second half.
										if (mDontDoDefault)
										{
											if (Convert.ToString(dt.Rows[OuterLoop]["Halftype1"]) == "F" || Convert.ToString(dt.Rows[OuterLoop]["Halftype2"]) == "F")
											{
												DAType1 = "LWP";
												DAType2 = "---";
												UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
												UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
                                            }
											else
											{
												DAType1 = "---";
												DAType2 = "LWP";
												UDAType1 = ReturnUserAttentype(dtUserAtten, "---");
												UDAType2 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											}
											Portion = 0.5M;
                                        }
										else
										{
											// An ordinary day with no remaining target is stored
											// as a full LWP day, so every day of the application
											// ends up with a DailyAtten row.
											DAType1 = "LWP";
											DAType2 = "---";
											UDAType1 = Convert.ToString(dt.Rows[OuterLoop]["UserAppType"]);
											UDAType2 = ReturnUserAttentype(dtUserAtten, "---");
											Portion = 1;
                                        }
                                    }
									// Stores the day from the members set above, using the shared
									// command and true as its second argument. The members persist
									// on the instance between calls.
									SaveDailyAtten(ref mCmd1, true);
                                }
								// Closes the reader when the UPDATE path did not, either because
								// sb stayed empty or because the day took the SaveDailyAtten path.
								if (!mrow.IsClosed)
								{
									mrow.Close();
								}
							}
							//For Deduction fo Cancelled Leave 
							if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "PL")
							{
								mPlCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							else if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "SL")
							{
								mSlCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							else if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "CL")
							{
								mClCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							else if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "OL")
							{
								mOlCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							else if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "CO")
							{
								mCoMinusCount = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							else if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L1")
							{
								mL1Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							else if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L2")
							{
								mL2Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							else if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L3")
							{
								mL3Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							else if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L4")
							{
								mL4Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							else if (Convert.ToString(dt.Rows[OuterLoop]["AppType"]) == "L5")
							{
								mL5Count = Val(Convert.ToString(dt.Rows[OuterLoop]["AppDay"])) - mExtraDays;
							}
							// A cancelled application (status C) has just been written day by day
							// like an approved one. Its transaction number, the attendance-type
							// table and the shared command are then passed to
							// UpdateCancelledLeaves.
							if (Convert.ToString(dt.Rows[OuterLoop]["AppStatus"]) == "C")
								UpdateCancelledLeaves(Convert.ToInt32(Val(Convert.ToString(dt.Rows[OuterLoop]["TransNo"]))),dtUserAtten,ref mCmd1);

							// Targets are cleared so the next application starts from zero; the
							// type selection above only sets the one matching target and never
							// clears the others.
							mPlCount = 0;
							mSlCount = 0;
							mClCount = 0;
							mOlCount = 0;
							mCoMinusCount = 0;
							mL1Count = 0;
							mL2Count = 0;
							mL3Count = 0;
							mL4Count = 0;
							mL5Count = 0;
							mCoPlusCount = 0;
						}
					}
					// After the second pass the loop ends here; after the first, mOD switches the
					// next query to the non-'O' applications.
					if (mOD) break;
					// Setting the flag here, after pass one's applications are done, makes the
					// next iteration's query load the non-'O' applications.
					mOD = true;
				}
			}
			catch(Exception Ex)
			{
				// The exception is stored in ex and not rethrown, so updates already executed for
				// earlier days and applications remain in place.
				this.ex=Ex;
			}
			finally
			{
				// Closes the day reader if an exception left it open, since every other path
				// closes it inside the loop.
				if(mrow!=null)
				{
					if(!mrow.IsClosed)mrow.Close();
				}
			}
		}
		#endregion
	}
}
