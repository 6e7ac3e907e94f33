/*
 * Builds the HTML status view for one workflow application. It reads every WorkFlow_Log row for
 * the application and module, joined to empinfo for the approver's code and name, and renders a
 * stage flow strip, then a per-stage table, then a final status line. Both methods load WebSetUp
 * first and return an empty string unless the caller kind has its show flag set to "Y". Module 7
 * gets a second pass as module 22, whose block is appended after the first. Any exception yields
 * an empty string, and the reader is closed in finally.
 */
using HRUserSetup;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;
using WebConnection;

namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        /// <summary>
        /// Returns the status markup for application pApp_ID in module pWorkModule_ID, or an empty
        /// string when the caller may not see it, no log rows exist, or anything throws. pCallFor
        /// selects the audience: "emp" and "hod" can pass the visibility gate, and any value other
        /// than "emp" also turns on the Feedback Link column for module 19.
        /// </summary>
        public string GetApplicationStatus(int pApp_ID, int pWorkModule_ID, string pCallFor)
        {
            // Declared outside the try so the finally block can close whichever reader is open
            // when a step fails.
            DbDataReader drw = null;
            try
            {
                WebSetUp Wb = new WebSetUp(mProvider);
                Wb.ReturnWebSetup();

                // && binds tighter than ||, so this reads (emp and ShowAppStatusEmp is "Y") or
                // (hod and ShowAppStatusHOD_HR is "Y"). Any other pCallFor value, including null,
                // falls through to the empty result.
                if (pCallFor == "emp" && Wb.ShowAppStatusEmp == "Y" || pCallFor == "hod" && Wb.ShowAppStatusHOD_HR == "Y")
                {
                    // Collects the output of every pass. For module 7 it ends up holding the
                    // module-7 block followed by the module-22 block.
                    StringBuilder mTable = new StringBuilder();
                    // Runs at most twice. The end of the body either switches module 7 to 22 and
                    // loops, or breaks, and because 22 is not 7 the second pass always breaks.
                    while (true)
                    {
                        // Everything below is declared inside the loop. Each pass therefore starts
                        // with a fresh row counter, last action code, label lists and builders,
                        // and nothing from the module-7 pass leaks into the module-22 pass.
                        int i = 0;
                        string mAction_ID = "";

                        // Holds one "Stage : n" label per row read, in stage order. Its count
                        // sizes the flow strip and its entries become the strip cells.
                        List<string> xo = new List<string>();
                        // Holds the numeric action code of each row, parallel to the stage labels.
                        // It is only searched for 0, to learn whether any stage is still open.
                        List<Int32> xo1 = new List<Int32>();

                        // mSql holds the flow-strip HTML, and mstr holds the table. The strip is
                        // emitted first when the pass is appended to the result.
                        StringBuilder mSql = new StringBuilder();
                        StringBuilder mstr = new StringBuilder();

                        BraneBex.GetCommand(ref mCmd1);
                        StringBuilder sbldr = new StringBuilder();
                        sbldr.Clear();
                        sbldr.Append(" SELECT WorkFlow_Log.App_ID, WorkFlow_Log.WorkModule_ID, WorkFlow_Log.w_Stage, ");
                        sbldr.Append(" WorkFlow_Log.emp_code, ");
                        sbldr.Append(" WorkFlow_Log.Apr_Emp_Code_actual AS ApproverCode, ");
                        sbldr.Append(" empinfo.emp_t_code AS Apr_T_Code, ");
                        sbldr.Append(" empinfo.emp_name AS Apr_name, WorkFlow_Log.App_Date, WorkFlow_Log.Action_ID, ");
                        sbldr.Append(" WorkFlow_Log.Exp_Date, WorkFlow_Log.Enabled_Flag, WorkFlow_Log.Approved_Flag, ");
                        sbldr.Append(" WorkFlow_Log.Viewed_Flag, WorkFlow_Log.WorkLogDate, WorkFlow_Log.WorkLogTime, ");
                        sbldr.Append(" WorkFlow_Log.Feedback_Apr,WorkFlow_Log.QSheet_id ");
                        sbldr.Append(" FROM WorkFlow_Log INNER JOIN empinfo ");
                        sbldr.Append(" ON WorkFlow_Log.Apr_Emp_Code_actual = empinfo.emp_code ");
                        // The two ? markers are positional in OleDb, so the parameters below must
                        // be added in this same order: module first, application second. Swapping
                        // the Add calls would bind each value to the other column. The inner join
                        // drops any log row whose Apr_Emp_Code_actual has no empinfo row.
                        sbldr.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? AND WorkFlow_Log.App_ID = ? ");
                        // Ordering by w_Stage makes the last row read the highest stage, which the
                        // final status logic after the read loop depends on.
                        sbldr.Append(" ORDER BY WorkFlow_Log.w_Stage ");

                        mCmd1.CommandText = sbldr.ToString();
                        // Clearing first means only the two parameters added here are bound,
                        // whatever the command held before.
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters["@WorkModule_ID"].Value = pWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = pApp_ID;

                        // Only the command text and parameter collection are passed on. The
                        // returned reader is closed by this method at the end of the pass or in
                        // finally.
                        drw = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        // With no rows both builders stay empty, so this pass adds nothing to the
                        // result.
                        if (drw.HasRows)
                        {
                            // This is the header row. Its columns must match the cells written for
                            // each data row below, including the optional Feedback Link column.
                            mstr.Append("<table style='padding-top:10px;' border='0' cellpadding='0' cellspacing='0' width = '100%'>");

                            mstr.Append("<tr style='font-weight: bold; height:30px; background-color:#cccccc'>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 10px'>Stage</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 100px'>Employee Code</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 150px'>Employee Name</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 80px'>Request Date</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 50px'>Action</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 200px'>Remark</th>");

                            // Uses the same condition as the per-row feedback cell further down,
                            // so header and body stay the same width. Only non-"emp" callers
                            // viewing module 19 get the extra column.
                            if (pCallFor != "emp" && pWorkModule_ID == 19)
                            {
                                mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 100px;'>Feedback Link</th>");
                            }
                            mstr.Append("</tr>");

                            while (drw.Read())
                            {
                                // Row number within this pass, starting at 1. It is used only to
                                // give each feedback button its own inputQAS id; for example, the
                                // third row's button is inputQAS3.
                                i = i + 1;
                                mAction_ID = "";
                                DateTime dt;
                                mstr.Append("<tr style='height:30px'>");

                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                // The stage goes into the table cell and, prefixed with "Stage :
                                // ", into the label list the flow strip is built from.
                                mstr.Append(Convert.ToString(drw["w_Stage"]));
                                xo.Add(Convert.ToString("Stage : " + drw["w_Stage"]));

                                mstr.Append("</td>");

                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                // Approver code and name come from empinfo through the join and
                                // are HTML-encoded before being written.
                                mstr.Append(System.Net.WebUtility.HtmlEncode(Convert.ToString(drw["Apr_T_Code"])));
                                mstr.Append("</td>");
                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                mstr.Append(System.Net.WebUtility.HtmlEncode(Convert.ToString(drw["Apr_name"])));
                                mstr.Append("</td>");

                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                // The request date is written only when it parses as a DateTime;
                                // otherwise the cell stays empty. FormatDate receives the original
                                // string, not the parsed value.
                                if (DateTime.TryParse(Convert.ToString(drw["App_Date"]), out dt))
                                {
                                    mstr.Append(TorriTix.GlobalFunctions.FormatDate(Convert.ToString(drw["App_Date"]), 6));
                                }
                                mstr.Append("</td>");

                                // The style attribute is left open after "color:", and each branch
                                // below completes it with a colour, the closing quote and the
                                // label for codes 0, 2, 3 and 4. Module 22 shows Pending and Done
                                // where other modules show In process and Approved.
                                mstr.Append("<td style='border: 1px solid #dfdfdf; color:");
                                if (Convert.ToString(drw["Action_ID"]) == "0")
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mstr.Append("#B740DD'>Pending");
                                    }
                                    else
                                    {
                                        mstr.Append("#666633'>In process");
                                    }
                                }
                                else if (Convert.ToString(drw["Action_ID"]) == "2")
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mstr.Append("Green'>Done");
                                    }
                                    else
                                    {
                                        mstr.Append("Green'>Approved");
                                    }
                                }
                                else if (Convert.ToString(drw["Action_ID"]) == "3")
                                {
                                    mstr.Append("Red'>Rejected");
                                }
                                else if (Convert.ToString(drw["Action_ID"]) == "4")
                                {
                                    mstr.Append("Gray'>Lapsed");
                                }
                                mstr.Append("</td>");


                                // Overwritten on every row, so after the loop it holds the
                                // Action_ID text of the highest-stage row.
                                mAction_ID = Convert.ToString(drw["Action_ID"]);
                                // Convert.ToString turns a database null into an empty string, and
                                // Val turns empty or non-numeric text into 0. A row with no action
                                // code is therefore recorded here as 0 and counts as still open.
                                xo1.Add(Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))));

                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                // Only the angle brackets in the approver remark are replaced
                                // before output.
                                mstr.Append((Convert.ToString(drw["Feedback_Apr"]).Replace("<", "&lt;")).Replace(">", "&gt;"));

                                // Viewed rows get a timestamp line after the remark. The break is
                                // added only when the remark is not blank, so a row without a
                                // remark starts directly with the label.
                                if (Convert.ToString(drw["Viewed_Flag"]) == "Y")
                                {
                                    if (Convert.ToString(drw["Feedback_Apr"]).Trim() != "")
                                    {
                                        mstr.Append("</br>");
                                    }
                                    // The label follows the row's action code. For any other code
                                    // the date and time are written without a label.
                                    if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))) == 0)
                                    {
                                        mstr.Append("<b>Viewed on</b> : ");
                                    }
                                    else if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))) == 2)
                                    {
                                        mstr.Append("<b>Approved on</b> : ");
                                    }
                                    else if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))) == 3)
                                    {
                                        mstr.Append("<b>Rejected on</b> : ");
                                    }
                                    else if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))) == 4)
                                    {
                                        mstr.Append("<b>Lapsed on</b> : ");
                                    }
                                    // WorkLogDate and WorkLogTime are formatted separately, with
                                    // FormatDate arguments 6 and 106, and joined by a space.
                                    mstr.Append(TorriTix.GlobalFunctions.FormatDate(Convert.ToString(drw["WorkLogDate"]), 6));
                                    mstr.Append(" ");
                                    mstr.Append(TorriTix.GlobalFunctions.FormatDate(Convert.ToString(drw["WorkLogTime"]), 106));
                                }
                                mstr.Append("</td>");

                                // Same condition as the header column above. Changing one without
                                // the other would shift every cell after the Remark column.
                                if (pCallFor != "emp" && pWorkModule_ID == 19)
                                {
                                    mstr.Append("<td style='border: 1px solid #dfdfdf;'>");

                                    // A QSheet_id that is 0, empty or null gives "N.A". Otherwise
                                    // a button is written whose click calls showQAS with the
                                    // QSheet_id, the approver code and the application id.
                                    if (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["QSheet_id"])) != 0)
                                    {
                                        mstr.Append("<input type = 'button' value='Feedback' ");
                                        mstr.Append(" style='margin:0px;height:25px;background-color:transparent; text-decoration:underline; color:#006699' id='inputQAS");
                                        mstr.Append(i);
                                        // Val makes each argument a bare number in the inline
                                        // script, for example showQAS(12,1045,880), so no quoting
                                        // is needed.
                                        mstr.Append("' onclick='showQAS(" + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["QSheet_id"]))) + "," + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["ApproverCode"]))) + "," + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["App_ID"]))) + ")'></input>");
                                    }
                                    else
                                    {
                                        mstr.Append("N.A");
                                    }
                                    mstr.Append("</td>");
                                }

                                mstr.Append("</tr>");
                            }

                            // The closing row uses colspan 7, which covers the six fixed columns
                            // plus the optional Feedback Link column.
                            mstr.Append("<tr>");
                            mstr.Append("<td colspan='7' style='padding-top:10px; padding-bottom:10px; '>");
                            mstr.Append("<b>Final Status :</b> ");
                            // The final status comes from the highest-stage row, except that any
                            // stage still at 0 keeps the result open. Example: stage actions 2, 0,
                            // 2 end with "2", but the list contains 0, so this branch shows In
                            // process (Pending for module 22) instead of Approved.
                            if ((mAction_ID != "0") && (xo1.Contains(0)))
                            {
                                if (pWorkModule_ID == 22)
                                {
                                    mstr.Append("Pending");
                                }
                                else
                                {
                                    mstr.Append("In process");
                                }
                            }
                            else if (mAction_ID == "0")
                            {
                                if (pWorkModule_ID == 22)
                                {
                                    mstr.Append("Pending");
                                }
                                else
                                {
                                    mstr.Append("In process");
                                }
                            }
                            else if (mAction_ID == "2")
                            {
                                if (pWorkModule_ID == 22)
                                {
                                    mstr.Append("Done");
                                }
                                else
                                {
                                    mstr.Append("Approved");
                                }
                            }
                            else if (mAction_ID == "3")
                            {
                                // In module 22 a rejection at the last stage is reported as
                                // Pending; other modules show Rejected.
                                if (pWorkModule_ID == 22)
                                {
                                    mstr.Append("Pending");
                                }
                                else
                                {
                                    mstr.Append("Rejected");
                                }
                            }
                            else if (mAction_ID == "4")
                            {
                                // Lapsed reads the same for every module. An action code other
                                // than 0, 2, 3 or 4 leaves the final status text empty.
                                mstr.Append("Lapsed");
                            }
                            mstr.Append("</td>");
                            mstr.Append("</tr>");

                            mstr.Append("</table>");
                            // This closing div matches the divAppStatus div opened at the start of
                            // the flow strip. That pairing depends on the strip being appended to
                            // the result before this table.
                            mstr.Append("</div>");

                            // The strip, and the div it opens, is built only when at least one row
                            // was read.
                            if (xo.Count > 0)
                            {
                                mSql.Append("<div id='divAppStatus' runat='server' style='margin-top:20px;background-color:#f4f4f4; padding-left:5px'>");

                                mSql.Append("<table border='0' cellpadding='0' cellspacing='0' width='100%'>");

                                mSql.Append("<tr>");
                                // The strip has one cell per stage plus two trailing cells, so
                                // full-width rows span stage count + 2; for example, three stages
                                // give colspan 5. The bar colour chosen next follows the same
                                // cases, in the same order, as the final status text.
                                mSql.Append("<td colspan='" + (xo.Count + 2) + "' style='height:5px; background-color:");
                                if ((mAction_ID != "0") && (xo1.Contains(0)))
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mSql.Append("#FDE278");
                                    }
                                    else
                                    {
                                        mSql.Append("#cccc99");
                                    }
                                }
                                else if (mAction_ID == "0")
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mSql.Append("#FDE278");
                                    }
                                    else
                                    {
                                        mSql.Append("#cccc99");
                                    }
                                }
                                else if (mAction_ID == "2")
                                {
                                    // A last-stage action 2 is green for every module. A
                                    // last-stage rejection is red, except in module 22, where it
                                    // shares the pending colour.
                                    mSql.Append("#b1d88a");
                                }
                                else if (mAction_ID == "3")
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mSql.Append("#FDE278");
                                    }
                                    else
                                    {
                                        mSql.Append("#FC9090");
                                    }
                                }
                                else if (mAction_ID == "4")
                                {
                                    mSql.Append("Gray");
                                }
                                mSql.Append("'></td>");
                                mSql.Append("</tr>");

                                mSql.Append("<tr>");
                                mSql.Append("<td style='height:25px' colspan='" + (xo.Count + 2) + "'>");

                                // The heading text is the only difference between module 22 and
                                // other modules in this row.
                                if (pWorkModule_ID == 22)
                                {
                                    mSql.Append("<b>Clearance Application flow</b>");
                                }
                                else
                                {
                                    mSql.Append("<b>Application flow</b>");
                                }
                                mSql.Append("</td>");
                                mSql.Append("</tr>");
                                mSql.Append("<tr style='height:30px'>");
                                // Writes one cell per stage label, in the same stage order as the
                                // table rows.
                                for (int i1 = 0; i1 < xo.Count; i1++)
                                {
                                    mSql.Append("<td style='width:50px; white-space:nowrap; ");
                                    // Only the last stage cell can be shaded, and only when the
                                    // last stage itself is still at action 0. Arrows go between
                                    // stages, never after the last one.
                                    if ((i1 == (xo.Count - 1)) && (mAction_ID == "0"))
                                    {
                                        mSql.Append(" background-color:#ebebeb'>");
                                    }
                                    else
                                    {
                                        mSql.Append(" background-color:#FFFFFF'>");
                                    }
                                    mSql.Append(xo[i1]);
                                    if (i1 != (xo.Count - 1))
                                    {
                                        mSql.Append(" --> ");
                                    }
                                    mSql.Append("</td>");
                                }

                                mSql.Append("<td style='width:50px; white-space:nowrap; ");
                                // The trailing cells repeat the final-status decision. A non-zero
                                // last action with some stage still at 0 gives a shaded "--> Final
                                // Status". A fully closed flow shows it on white. A last stage at
                                // 0 shows no Final Status label at all.
                                if ((mAction_ID != "0") && (xo1.Contains(0)))
                                {
                                    mSql.Append("background-color:#ebebeb'> --> Final Status</td>");
                                    mSql.Append("<td style='background-color:#ebebeb'></td>");
                                }
                                else if (mAction_ID != "0")
                                {
                                    mSql.Append(" background-color:#FFFFFF'> --> Final Status</td>");
                                    mSql.Append("<td style='background-color:#FFFFFF'></td>");
                                }
                                else
                                {
                                    mSql.Append("background-color:#ebebeb'></td>");
                                    mSql.Append("<td style='background-color:#ebebeb'></td>");
                                }

                                mSql.Append("</tr>");
                                mSql.Append("</table>");
                            }
                        }
                        else
                        {
                            mstr.Append("");
                            mSql.Append("");
                        }

                        // Closed here because the next pass assigns a new reader to drw, and the
                        // finally block only sees the last one.
                        drw.Close();
                        // Strip before table: this order is what lets the table's trailing </div>
                        // close the strip's div.
                        mTable.Append(mSql.ToString());
                        mTable.Append(mstr.ToString());

                        // Module 7 gets a second pass as module 22 with the same application id.
                        // Only this local parameter changes.
                        if (pWorkModule_ID == 7)
                        {
                            pWorkModule_ID = 22;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Returns the concatenation of all passes. It can be empty when every pass
                    // found no rows.
                    return mTable.ToString();
                }
                return "";
            }
            catch (Exception)
            {
                // Any failure, whether in the settings load, the query or a conversion, discards
                // the partly built markup. The caller gets the same empty string as for a hidden
                // or empty status.
                return "";
            }
            finally
            {
                // Covers exceptions thrown while a reader is open. A reader already closed at the
                // end of a pass is skipped.
                if (drw != null)
                {
                    if (!drw.IsClosed)
                        drw.Close();
                }

            }
        }

        /// <summary>
        /// Uses the same query, table and flow strip as GetApplicationStatus, but the Feedback Link
        /// column is always present. Each row's button depends on PayslipUserSetUp settings, the
        /// caller kind, the module, and AprEmpCode, the approver code the hiding rules compare
        /// against. isExitClearance matters only for hod views of module 7, and module 22 rows say
        /// "Done on" instead of "Approved on".
        /// </summary>
        public string GetApplicationStatusExit(int pApp_ID, int pWorkModule_ID, string pCallFor, Int32 AprEmpCode, bool isExitClearance)
        {
            DbDataReader drw = null;
            try
            {
                var Wb = new WebSetUp(mProvider);
                Wb.ReturnWebSetup();

                // Loaded once before the loop. Its HideAprFBtoEmp, ShowSelfFBtoECApr and
                // HideHigherAprFB values are compared with "Y" in the feedback-cell rules below.
                var mMISHRSett = new PayslipUserSetUp(mProvider);
                mMISHRSett.GetMISHRSett();

                // Same gate as GetApplicationStatus: "emp" needs ShowAppStatusEmp, "hod" needs
                // ShowAppStatusHOD_HR, and anything else gets an empty string.
                if (pCallFor == "emp" && Wb.ShowAppStatusEmp == "Y" || pCallFor == "hod" && Wb.ShowAppStatusHOD_HR == "Y")
                {
                    StringBuilder mTable = new StringBuilder();
                    // At most two passes, module 7 then module 22, each rendered with fresh
                    // locals, exactly as in GetApplicationStatus.
                    while (true)
                    {
                        int i = 0;
                        string mAction_ID = "";

                        List<string> xo = new List<string>();
                        List<Int32> xo1 = new List<Int32>();

                        StringBuilder mstr = new StringBuilder();
                        StringBuilder mSql = new StringBuilder();

                        BraneBex.GetCommand(ref mCmd1);

                        StringBuilder sbldr = new StringBuilder();
                        sbldr.Clear();
                        sbldr.Append(" SELECT WorkFlow_Log.App_ID, WorkFlow_Log.WorkModule_ID, WorkFlow_Log.w_Stage, ");
                        sbldr.Append(" WorkFlow_Log.emp_code, ");
                        sbldr.Append(" WorkFlow_Log.Apr_Emp_Code_actual AS ApproverCode, ");
                        sbldr.Append(" empinfo.emp_t_code AS Apr_T_Code, ");
                        sbldr.Append(" empinfo.emp_name AS Apr_name, WorkFlow_Log.App_Date, WorkFlow_Log.Action_ID, ");
                        sbldr.Append(" WorkFlow_Log.Exp_Date, WorkFlow_Log.Enabled_Flag, WorkFlow_Log.Approved_Flag, ");
                        sbldr.Append(" WorkFlow_Log.Viewed_Flag, WorkFlow_Log.WorkLogDate, WorkFlow_Log.WorkLogTime, ");
                        sbldr.Append(" WorkFlow_Log.Feedback_Apr,WorkFlow_Log.QSheet_id ");
                        sbldr.Append(" FROM WorkFlow_Log INNER JOIN empinfo ");
                        sbldr.Append(" ON WorkFlow_Log.Apr_Emp_Code_actual = empinfo.emp_code ");
                        sbldr.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? AND WorkFlow_Log.App_ID = ? ");
                        sbldr.Append(" ORDER BY WorkFlow_Log.w_Stage ");

                        mCmd1.CommandText = sbldr.ToString();
                        mCmd1.Parameters.Clear();
                        // The add order must match the ? order in the WHERE clause, module before
                        // application, because OleDb binds by position.
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters["@WorkModule_ID"].Value = pWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = pApp_ID;

                        drw = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (drw.HasRows)
                        {
                            mstr.Append("<table style='padding-top:10px;' border='0' cellpadding='0' cellspacing='0' width = '100%'>");

                            mstr.Append("<tr style='font-weight: bold; height:30px; background-color:#cccccc'>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 10px'>Stage</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 100px'>Employee Code</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 150px'>Employee Name</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 80px'>Request Date</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 50px'>Action</th>");
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 200px'>Remark</th>");

                            // This column is written for every caller and module, so every row
                            // below writes a matching cell.
                            mstr.Append("<th style='border: 1px solid #dfdfdf; color:#5d5d5d; width: 100px'>Feedback Link</th>");
                            mstr.Append("</tr>");

                            // Declared once per pass, so it starts false again for the module-22
                            // pass. Once it is set, later module-7 rows in the hod hiding case get
                            // N.A. instead of a button.
                            bool oldApproverFeedbackFound = false;
                            while (drw.Read())
                            {
                                i = i + 1;
                                mAction_ID = "";
                                DateTime dt;
                                mstr.Append("<tr style='height:30px'>");

                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                mstr.Append(Convert.ToString(drw["w_Stage"]));
                                xo.Add(Convert.ToString("Stage : " + drw["w_Stage"]));

                                mstr.Append("</td>");

                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                mstr.Append(System.Net.WebUtility.HtmlEncode(Convert.ToString(drw["Apr_T_Code"])));
                                mstr.Append("</td>");
                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                mstr.Append(System.Net.WebUtility.HtmlEncode(Convert.ToString(drw["Apr_name"])));
                                mstr.Append("</td>");

                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                if (DateTime.TryParse(Convert.ToString(drw["App_Date"]), out dt))
                                {
                                    mstr.Append(TorriTix.GlobalFunctions.FormatDate(Convert.ToString(drw["App_Date"]), 6));
                                }
                                mstr.Append("</td>");

                                mstr.Append("<td style='border: 1px solid #dfdfdf; color:");
                                if (Convert.ToString(drw["Action_ID"]) == "0")
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mstr.Append("#B740DD'>Pending");
                                    }
                                    else
                                    {
                                        mstr.Append("#666633'>In process");
                                    }
                                }
                                else if (Convert.ToString(drw["Action_ID"]) == "2")
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mstr.Append("Green'>Done");
                                    }
                                    else
                                    {
                                        mstr.Append("Green'>Approved");
                                    }
                                }
                                else if (Convert.ToString(drw["Action_ID"]) == "3")
                                {
                                    mstr.Append("Red'>Rejected");
                                }
                                else if (Convert.ToString(drw["Action_ID"]) == "4")
                                {
                                    mstr.Append("Gray'>Lapsed");
                                }
                                mstr.Append("</td>");

                                // The last value wins, so after the loop this is the highest
                                // stage's code, which feeds the final status and the strip.
                                mAction_ID = Convert.ToString(drw["Action_ID"]);
                                xo1.Add(Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))));

                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                mstr.Append((Convert.ToString(drw["Feedback_Apr"]).Replace("<", "&lt;")).Replace(">", "&gt;"));

                                if (Convert.ToString(drw["Viewed_Flag"]) == "Y")
                                {
                                    if (Convert.ToString(drw["Feedback_Apr"]).Trim() != "")
                                    {
                                        mstr.Append("</br>");
                                    }
                                    if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))) == 0)
                                    {
                                        mstr.Append("<b>Viewed on</b> : ");
                                    }
                                    else if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))) == 2)
                                    {
                                        // Module 22 labels a viewed action-2 row "Done on"; other
                                        // modules say "Approved on".
                                        if (pWorkModule_ID == 22)
                                        {
                                            mstr.Append("<b>Done on</b> : ");
                                        }
                                        else
                                        {
                                            mstr.Append("<b>Approved on</b> : ");
                                        }
                                    }
                                    else if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))) == 3)
                                    {
                                        mstr.Append("<b>Rejected on</b> : ");
                                    }
                                    else if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["Action_ID"]))) == 4)
                                    {
                                        mstr.Append("<b>Lapsed on</b> : ");
                                    }
                                    mstr.Append(TorriTix.GlobalFunctions.FormatDate(Convert.ToString(drw["WorkLogDate"]), 6));
                                    mstr.Append(" ");
                                    mstr.Append(TorriTix.GlobalFunctions.FormatDate(Convert.ToString(drw["WorkLogTime"]), 106));
                                }
                                mstr.Append("</td>");

                                mstr.Append("<td style='border: 1px solid #dfdfdf'>");
                                // Rows without a QSheet_id get "N.A" with no final dot. Rows that
                                // have one go through the rules below in order, and the first
                                // match decides; a hidden button shows "N.A." with a dot.
                                if (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["QSheet_id"])) != 0)
                                {
                                    // Rule 1: when HideAprFBtoEmp is "Y", employees never get a
                                    // feedback button, whatever the module.
                                    if (pCallFor == "emp" && Convert.ToString(mMISHRSett.HideAprFBtoEmp) == "Y")
                                    {
                                        mstr.Append("N.A.");
                                    }
                                    else if (isExitClearance && pCallFor == "hod" && Convert.ToString(mMISHRSett.ShowSelfFBtoECApr) == "Y" && pWorkModule_ID == 7 )
                                    {
                                        // Rule 2: for an exit clearance with ShowSelfFBtoECApr set
                                        // to "Y", hod viewers of module 7 get no buttons. Because
                                        // this is tested first, rule 3 never applies in that case.
                                        mstr.Append("N.A.");
                                    }
                                    else if (pCallFor == "hod" && Convert.ToString(mMISHRSett.HideHigherAprFB) == "Y" && pWorkModule_ID == 7)
                                    {
                                        // Rule 3 (hod, HideHigherAprFB is "Y", module 7): rows get
                                        // buttons in stage order up to and including the row
                                        // approved by AprEmpCode, and every later row gets N.A.
                                        // Example: AprEmpCode 105 with approvers 101, 105, 110
                                        // gives button, button, N.A. If AprEmpCode never appears,
                                        // every row keeps its button.
                                        if (!oldApproverFeedbackFound)
                                        {
                                            mstr.Append("<input type = 'button' value='Feedback' ");
                                            mstr.Append(" style='margin:0px;height:25px;background-color:transparent; text-decoration:underline; color:#006699' id='inputQAS");
                                            mstr.Append(i);
                                            mstr.Append("' onclick='showQAS(" + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["QSheet_id"]))) + "," + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["ApproverCode"]))) + "," + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["App_ID"]))) + ")'></input>");
                                            // Convert.ToInt32 throws on a non-numeric approver
                                            // code, and the catch then turns the whole result into
                                            // an empty string.
                                            if (AprEmpCode == Convert.ToInt32(Convert.ToString(drw["ApproverCode"])))
                                            {
                                                oldApproverFeedbackFound = true;
                                            }
                                        }
                                        else
                                        {
                                            mstr.Append("N.A.");
                                        }
                                    }
                                    else if (pCallFor == "hod" && Convert.ToString(mMISHRSett.ShowSelfFBtoECApr) == "Y" && pWorkModule_ID == 22)
                                    {

                                        // Rule 4 (hod, ShowSelfFBtoECApr is "Y", module 22): only
                                        // the row whose approver is AprEmpCode gets a button. For
                                        // example, approvers 101, 105, 110 with AprEmpCode 105
                                        // give N.A., button, N.A.
                                        if (AprEmpCode == Convert.ToInt32(Convert.ToString(drw["ApproverCode"])))
                                        {
                                            mstr.Append("<input type = 'button' value='Feedback' ");
                                            mstr.Append(" style='margin:0px;height:25px;background-color:transparent; text-decoration:underline; color:#006699' id='inputQAS");
                                            mstr.Append(i);
                                            mstr.Append("' onclick='showQAS(" + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["QSheet_id"]))) + "," + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["ApproverCode"]))) + "," + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["App_ID"]))) + ")'></input>");
                                        }
                                        else
                                        {
                                            mstr.Append("N.A.");
                                        }
                                    }
                                    else
                                    {
                                        // Default when no rule matched, for example an employee
                                        // when HideAprFBtoEmp is not "Y". It writes the same
                                        // button as GetApplicationStatus, numbered with the row
                                        // counter.
                                        mstr.Append("<input type = 'button' value='Feedback' ");
                                        mstr.Append(" style='margin:0px;height:25px;background-color:transparent; text-decoration:underline; color:#006699' id='inputQAS");
                                        mstr.Append(i);
                                        mstr.Append("' onclick='showQAS(" + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["QSheet_id"]))) + "," + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["ApproverCode"]))) + "," + (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drw["App_ID"]))) + ")'></input>");
                                    }
                                }
                                else
                                {
                                    mstr.Append("N.A");
                                }
                                mstr.Append("</td>");

                                mstr.Append("</tr>");
                            }

                            mstr.Append("<tr>");
                            mstr.Append("<td colspan='7' style='padding-top:10px; padding-bottom:10px; '>");
                            mstr.Append("<b>Final Status :</b> ");
                            // Same final-status rules as GetApplicationStatus, based on the
                            // highest stage's action and on whether any stage is still at 0.
                            if ((mAction_ID != "0") && (xo1.Contains(0)))
                            {
                                if (pWorkModule_ID == 22)
                                {
                                    mstr.Append("Pending");
                                }
                                else
                                {
                                    mstr.Append("In process");
                                }
                            }
                            else if (mAction_ID == "0")
                            {
                                if (pWorkModule_ID == 22)
                                {
                                    mstr.Append("Pending");
                                }
                                else
                                {
                                    mstr.Append("In process");
                                }
                            }
                            else if (mAction_ID == "2")
                            {
                                if (pWorkModule_ID == 22)
                                {
                                    mstr.Append("Done");
                                }
                                else
                                {
                                    mstr.Append("Approved");
                                }
                            }
                            else if (mAction_ID == "3")
                            {
                                if (pWorkModule_ID == 22)
                                {
                                    mstr.Append("Pending");
                                }
                                else
                                {
                                    mstr.Append("Rejected");
                                }
                            }
                            else if (mAction_ID == "4")
                            {
                                mstr.Append("Lapsed");
                            }
                            mstr.Append("</td>");
                            mstr.Append("</tr>");

                            mstr.Append("</table>");
                            mstr.Append("</div>");

                            // The flow strip is built exactly as in GetApplicationStatus and opens
                            // the div that the table text closes.
                            if (xo.Count > 0)
                            {
                                mSql.Append("<div id='divAppStatus' runat='server' style='margin-top:20px;background-color:#f4f4f4; padding-left:5px'>");

                                mSql.Append("<table border='0' cellpadding='0' cellspacing='0' width='100%'>");

                                mSql.Append("<tr>");
                                mSql.Append("<td colspan='" + (xo.Count + 2) + "' style='height:5px; background-color:");
                                if ((mAction_ID != "0") && (xo1.Contains(0)))
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mSql.Append("#FDE278");
                                    }
                                    else
                                    {
                                        mSql.Append("#cccc99");
                                    }
                                }
                                else if (mAction_ID == "0")
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mSql.Append("#FDE278");
                                    }
                                    else
                                    {
                                        mSql.Append("#cccc99");
                                    }
                                }
                                else if (mAction_ID == "2")
                                {
                                    mSql.Append("#b1d88a");
                                }
                                else if (mAction_ID == "3")
                                {
                                    if (pWorkModule_ID == 22)
                                    {
                                        mSql.Append("#FDE278");
                                    }
                                    else
                                    {
                                        mSql.Append("#FC9090");
                                    }
                                }
                                else if (mAction_ID == "4")
                                {
                                    mSql.Append("Gray");
                                }
                                mSql.Append("'></td>");
                                mSql.Append("</tr>");

                                mSql.Append("<tr>");
                                mSql.Append("<td style='height:25px' colspan='" + (xo.Count + 2) + "'>");

                                if (pWorkModule_ID == 22)
                                {
                                    mSql.Append("<b>Clearance Application flow</b>");
                                }
                                else
                                {
                                    mSql.Append("<b>Application flow</b>");
                                }
                                mSql.Append("</td>");
                                mSql.Append("</tr>");
                                mSql.Append("<tr style='height:30px'>");
                                for (int i1 = 0; i1 < xo.Count; i1++)
                                {
                                    mSql.Append("<td style='width:50px; white-space:nowrap; ");
                                    if ((i1 == (xo.Count - 1)) && (mAction_ID == "0"))
                                    {
                                        mSql.Append(" background-color:#ebebeb'>");
                                    }
                                    else
                                    {
                                        mSql.Append(" background-color:#FFFFFF'>");
                                    }
                                    mSql.Append(xo[i1]);
                                    if (i1 != (xo.Count - 1))
                                    {
                                        mSql.Append(" --> ");
                                    }
                                    mSql.Append("</td>");
                                }

                                mSql.Append("<td style='width:50px; white-space:nowrap; ");
                                if ((mAction_ID != "0") && (xo1.Contains(0)))
                                {
                                    mSql.Append("background-color:#ebebeb'> --> Final Status</td>");
                                    mSql.Append("<td style='background-color:#ebebeb'></td>");
                                }
                                else if (mAction_ID != "0")
                                {
                                    mSql.Append(" background-color:#FFFFFF'> --> Final Status</td>");
                                    mSql.Append("<td style='background-color:#FFFFFF'></td>");
                                }
                                else
                                {
                                    mSql.Append("background-color:#ebebeb'></td>");
                                    mSql.Append("<td style='background-color:#ebebeb'></td>");
                                }

                                mSql.Append("</tr>");
                                mSql.Append("</table>");
                            }
                        }
                        else
                        {
                            mstr.Append("");
                            mSql.Append("");
                        }

                        // Closed before the next pass assigns a new reader. The strip is then
                        // appended before the table to keep the div nesting intact.
                        drw.Close();
                        mTable.Append(mSql.ToString());
                        mTable.Append(mstr.ToString());

                        // Same hand-off as in GetApplicationStatus: module 7 loops once more as
                        // 22, and any other module ends the loop.
                        if (pWorkModule_ID == 7)
                        {
                            pWorkModule_ID = 22;
                        }
                        else
                        {
                            break;
                        }
                    }
                    return mTable.ToString();
                }
                return "";
            }
            catch (Exception)
            {
                // Every failure, including a non-numeric approver code in the hiding rules,
                // collapses to an empty string.
                return "";
            }
            finally
            {
                // Closes a reader left open when an exception interrupted a pass.
                if (drw != null)
                {
                    if (!drw.IsClosed)
                        drw.Close();
                }

            }
        }

    }
}
