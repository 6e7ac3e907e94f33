/*
 * Clears and recomputes leave reconciliation data. DeleteReconciliation removes LeaveAdjTrans rows
 * for the employees that match a caller-supplied empinfo condition. It removes either every such
 * row or, for a date period, only rows carrying one of three fixed approval remarks.
 * UpdateLeaveEnchAdjReconcilition totals one employee's approved leave encashments and adjustments
 * that have no mnth_year yet for a process month, then writes each total into a matching
 * MonthlyAtten column. Both methods run their SQL through objDB. They report failure only by
 * setting the errorMsg field, and they clear the command's parameter list before each statement.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb; 
namespace ValsaRel
{
    public partial class MonthlyAttenInfo
    {
        /// <summary>
        /// Delete Reconciliation process
        /// </summary>
        /// <param name="ReconType">ALL/Period</param>
        /// <param name="FromDate">empty for ALL</param>
        /// <param name="Todate">empty for ALL</param>
        /// <param name="GRBRRights">GrBrgrcode</param>
        public void DeleteReconciliation(string ReconType, string FromDate, string Todate, string GRBRRights)
        {
            try
            {
                #region
                //Defind OleDbCommand object & StringBuilder object objects
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                #endregion
                #region
                //Delete All Reconcilation Process
                if (ReconType == "All")
                {
                    #region
                    strBuilder.Clear();
                    // Unlike the period branch, this delete ignores appr_remark and Appr_Date. It
                    // removes every LeaveAdjTrans row whose employee satisfies GRBRRights.
                    strBuilder.Append(" Delete from LeaveAdjTrans ");
                    strBuilder.Append(" where  TransNo in (select  TransNo from LeaveAdjTrans Inner join empinfo on LeaveAdjTrans.emp_code = empinfo.emp_code where ");
                    // GRBRRights is appended verbatim as the whole WHERE condition of the
                    // subquery, so it must be a complete boolean expression over LeaveAdjTrans and
                    // empinfo columns. An empty string leaves a bare WHERE, the statement fails,
                    // and the catch sets errorMsg.
                    strBuilder.Append(GRBRRights +" )");

                    mCmd1.CommandText = strBuilder.ToString();
                    // The All statement has no placeholders, but mCmd1 may still hold parameters
                    // from an earlier use, so they are cleared before running it.
                    mCmd1.Parameters.Clear();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    #endregion
                }
                else if (ReconType == "Period")//Delete specific period Reconcilation for reconsilation
                {
                    #region
                    // Both strings are parsed with the current culture. An empty or unparsable
                    // date throws before any delete runs, so nothing is removed and errorMsg is
                    // set.
                    DateTime _fromDate = Convert.ToDateTime(FromDate);
                    DateTime _toDate = Convert.ToDateTime( Todate );
                    // The end bound becomes the last second of the Todate day. With the strict <
                    // below, a Todate of day D covers rows up to, but not including, D 23:59:59.
                    _toDate = new DateTime(_toDate.Year, _toDate.Month, _toDate.Day, 23, 59, 59);

                    strBuilder.Clear();
                    // This is the first of three deletes that differ only in the appr_remark
                    // literal. Rows in the period with any other remark are kept, and each delete
                    // runs on its own, so one that fails after an earlier one succeeded leaves the
                    // earlier deletion in place.
                    strBuilder.Append(" Delete from LeaveAdjTrans where appr_remark='Monthly Incr Added' ");
                    // The ? placeholders bind by position, so the parameters must be added in the
                    // order from, then to. The "@" names given below do not affect the binding.
                    strBuilder.Append(" and Appr_Date >= ? ");
                    strBuilder.Append(" and Appr_Date < ? ");
                    strBuilder.Append(" and TransNo in (select  TransNo from LeaveAdjTrans Inner join empinfo on LeaveAdjTrans.emp_code = empinfo.emp_code where ");
                    strBuilder.Append(GRBRRights + " )");

                    mCmd1.CommandText = strBuilder.ToString();
                    mCmd1.Parameters.Clear();
                    // Clear wipes the previous statement's parameters, so both dates are added
                    // again for each of the three statements.
                    mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = _fromDate;
                    mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = _toDate;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    strBuilder.Clear();
                    strBuilder.Append(" Delete from LeaveAdjTrans where appr_remark='Monthly Adjustments posted' ");
                    strBuilder.Append(" and Appr_Date > = ? ");
                    strBuilder.Append(" and Appr_Date < ? ");
                    strBuilder.Append(" and TransNo in (select  TransNo from LeaveAdjTrans Inner join empinfo on LeaveAdjTrans.emp_code = empinfo.emp_code where ");
                    strBuilder.Append(GRBRRights + " )");

                    mCmd1.CommandText = strBuilder.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = _fromDate;
                    mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = _toDate;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    strBuilder.Clear();
                    strBuilder.Append(" Delete from LeaveAdjTrans where appr_remark='Leave Adjusted while process' ");
                    strBuilder.Append(" and Appr_Date >= ? ");
                    strBuilder.Append(" and Appr_Date < ? ");
                    strBuilder.Append(" and TransNo in (select  TransNo from LeaveAdjTrans Inner join empinfo on LeaveAdjTrans.emp_code = empinfo.emp_code where ");
                    strBuilder.Append(GRBRRights + " )");

                    mCmd1.CommandText = strBuilder.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = _fromDate;
                    mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = _toDate;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    #endregion
                }
                #endregion
            }
            catch (Exception Err)
            {
                #region
                // The caught exception is discarded. Callers learn of the failure only by reading
                // errorMsg, because the method returns nothing.
                errorMsg = "SomeThing Went Wrong!!!";
                #endregion
            }
        }

        /// <summary>
        /// pMnthYear must be a six-digit yyyyMM number. mCmd1 here is the caller's command passed
        /// by reference, not the field, so its text and parameters are overwritten.
        /// </summary>
        public void UpdateLeaveEnchAdjReconcilition(int pMnthYear, int pEmpcode, ref OleDbCommand mCmd1)
        {
            try
            {
                #region
                System.Data.DataSet objDSStatus = new System.Data.DataSet();
                System.Data.DataView mViewStatus = new System.Data.DataView();
                DateTime FromDate = default(DateTime);
                DateTime ToDate = default(DateTime);
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                DailyAttenInfo mclsAttInfo = new DailyAttenInfo(mProvider);
                // The month and year are taken from the decimal text of pMnthYear. For example,
                // 202403 gives Substring(4,2) = "03", so month 3, and Substring(0,4) = "2024".
                // GetProcessMonthDate then fills FromDate and ToDate for that process month. A
                // value with fewer than six digits makes Substring throw, and the catch handles
                // it.
                mclsAttInfo.GetProcessMonthDate(Convert.ToInt32(Convert.ToString(pMnthYear).Substring(4, 2)),
                    Convert.ToInt32(Convert.ToString(pMnthYear).Substring(0, 4)),
                    ref FromDate, ref ToDate, false);
                #endregion
                #region
                // Grouping by AdjType and AppType yields one summed enchDays row per leave type
                // and adjustment kind for this employee. emp_code is fixed by the filter, so it is
                // constant across rows.
                strBuilder.Append(" select sum(enchDays) as totaldays,AdjType,emp_code,AppType from LeaveAdjTrans ");
                // Only approved rows (appstatus 'A') with no mnth_year are counted. These are
                // adjustments not yet tied to a processed month.
                strBuilder.Append(" where 1=1 and appstatus='A' ");
                strBuilder.Append(" and Appr_Date>=? ");
                strBuilder.Append(" and Appr_Date<=? ");
                strBuilder.Append(" and emp_code= ? ");
                strBuilder.Append(" and mnth_year is null ");
                strBuilder.Append(" group by AdjType,emp_code,AppType");
                mCmd1.CommandText = strBuilder.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ApproveDateFrom", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@ApproveDateTo", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@ApproveDateFrom"].Value = FromDate.Date;
                // The upper bound is moved to 23:59:59 and compared with <=. The whole last day of
                // the process period is therefore included.
                mCmd1.Parameters["@ApproveDateTo"].Value = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59);
                mCmd1.Parameters["@emp_code"].Value = pEmpcode;
                #endregion
                #region
                // Tables[0] is read without checking the table count. The update loop runs only
                // when the grouped query returned at least one row.
                objDSStatus = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (objDSStatus != null)
                {
                    mViewStatus.Table = objDSStatus.Tables[0];
                    if (mViewStatus.Count > 0)
                    {
                        #region
                        // Each grouped row issues its own UPDATE that sets one column, so PL rows
                        // with AdjType 1 and 2 give two statements, one for Ench_PL and one for
                        // Adj_PL. The value is assigned, not added, and the builder is cleared so
                        // earlier SET text does not carry over.
                        for (int i = 0; i < mViewStatus.Count; i++)
                        {
                            strBuilder.Clear();
                            strBuilder.Append(" Update MonthlyAtten set ");
                            // AdjType 1 selects the Ench_ column and AdjType 2 the Adj_ column for
                            // each leave type. Convert.ToInt32 on a null AdjType (empty string)
                            // throws, which skips every remaining row.
                            if (mViewStatus[i]["AppType"].ToString() == "PL")
                            {
                                if (Convert.ToInt32( mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_PL= ");
                                    // Val reads the leading number in the text. A null sum renders
                                    // as an empty string and gives 0, so the column is set to 0,
                                    // while a sum of 2.5 writes 2.5 into the SQL text.
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_PL= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            if (mViewStatus[i]["AppType"].ToString() == "SL")
                            {
                                if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_SL= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_SL= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            if (mViewStatus[i]["AppType"].ToString() == "CL")
                            {
                                if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_CL= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_CL= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            if (mViewStatus[i]["AppType"].ToString() == "OL")
                            {
                                if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_OL= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_OL= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            // CO, CO+ and CO- group separately but all write the same Ench_COM or
                            // Adj_COM column. When more than one is present, the column keeps the
                            // value from whichever group the loop handles last.
                            if (mViewStatus[i]["AppType"].ToString() == "CO" || 
                                mViewStatus[i]["AppType"].ToString() == "CO+" 
                                || mViewStatus[i]["AppType"].ToString() == "CO-")
                            {
                                if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_COM= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_COM= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            if (mViewStatus[i]["AppType"].ToString() == "L1")
                            {
                                if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_L1= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_L1= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            if (mViewStatus[i]["AppType"].ToString() == "L2")
                            {
                                if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_L2= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_L2= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            if (mViewStatus[i]["AppType"].ToString() == "L3")
                            {
                                if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_L3= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_L3= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            if (mViewStatus[i]["AppType"].ToString() == "L4")
                            {
                                if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_L4= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_L4= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            if (mViewStatus[i]["AppType"].ToString() == "L5")
                            {
                                if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 1)
                                {
                                    strBuilder.Append(" Ench_L5= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                                else if (Convert.ToInt32(mViewStatus[i]["AdjType"].ToString()) == 2)
                                {
                                    strBuilder.Append(" Adj_L5= ");
                                    strBuilder.Append(Microsoft.VisualBasic.Conversion.Val(mViewStatus[i]["totaldays"].ToString()));
                                }
                            }
                            // The target row is matched on employee and on pMnthYear itself, not
                            // the derived dates. If no MonthlyAtten row exists for that pair, the
                            // update changes nothing and raises no error.
                            strBuilder.Append(" where emp_code=? and mnth_year=? ");
                            mCmd1.CommandText = strBuilder.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                            mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                            mCmd1.Parameters["@emp_code"].Value = pEmpcode;
                            mCmd1.Parameters["@mnth_year"].Value = pMnthYear;
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        #endregion
                    }
                }
                #endregion
            }
            catch (Exception err)
            {
                #region
                // Any failure in date lookup, querying or updating ends the loop at that row.
                // Updates already run stay applied, and only errorMsg records the failure.
                errorMsg = "Failed to invoke Reconciliation Process.";
                #endregion
            }
        }
    }
}
