/*
 * Deletes stored data in bulk, one area per method: appraisal goals, targets and periods;
 * help-desk queries; exit requests; survey answers; flexi baskets; and team or leave-planner
 * tables. Every method follows the same pattern. It obtains mCmd1 through
 * WebConnection.BraneBex.GetCommand, builds each SQL statement in the shared sb builder, and runs
 * it with objDB.ExecTrans inside one transaction opened by objDB.BeginTrans. It then calls
 * CommitTrans and returns true. An exception reaching a method's outer catch is stored in the ex
 * field, the transaction is rolled back and false is returned, so callers check the bool and read
 * ex. Within each method, rows are deleted before the rows that later subqueries read, so
 * statement order matters.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Text;

#endregion

namespace BridaFen
{
    public partial class HomePageComp
    {
        /// <summary>
        /// Deletes appraisal data chosen by pType: K for goal types 0 and 1, D for goal types 2, 3
        /// and 4 with their targets, tasks and workflow rows, L for the goal library, AE for
        /// achievement lists, AD for values and submissions, and CL for a whole period plus the
        /// period row. isCalSelected and mPeriodID pick between the all-periods block and the
        /// period block. A pType matched by no branch runs no delete but still commits and returns
        /// true.
        /// </summary>
        public bool DeleteforPMS(string pType, bool isCalSelected = false, int mPeriodID = 0)
        {
            try
            {
                // A fresh builder per call; every statement below clears it and rebuilds the text
                // before copying it into mCmd1.CommandText.
                sb = new StringBuilder();
                // mCmd1 is passed by reference to GetCommand and reused for every statement below;
                // only its text and parameter list change between statements.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // Cleared once here, so every statement in the first block runs with an empty
                // parameter list; the period statements later clear it and add their own value for
                // the ? placeholder.
                mCmd1.Parameters.Clear();
                // Every delete in this call shares this transaction, so an exception not caught by
                // an inner try rolls back all earlier deletes of the call in the outer catch.
                objDB.BeginTrans();

                #region Without Years Selection For Delete

                // Handles only K, D, L, AE and AD; CL has no branch here and is handled by the
                // period block below, even when isCalSelected is false.
                if (isCalSelected == false)
                {
                    #region Goal Process

                    // Goal types 0 and 1 are removed from the dependent rows upward: submissions,
                    // then values, then appraisal rows, and finally the goals.
                    if (pType == "K")
                    {
                        // Runs first because the subquery reads AppraisalMast joined to GoalMast;
                        // once those rows are deleted further down, it would find no PeriodId to
                        // match.
                        sb.Clear();
                        sb.Append(" delete from AppraisalSubmit Where PeriodId IN ( ");
                        sb.Append(" Select PeriodId from AppraisalMast Inner Join GoalMast ");
                        sb.Append(" ON AppraisalMast.Goalid = GoalMast.GoalId Where GoalMast.GoalType in (0,1) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        // Values are found through AppId while the matching AppraisalMast rows
                        // still exist to resolve it.
                        sb.Clear();
                        sb.Append(" delete from AppraisalValues Where AppId IN ( ");
                        sb.Append(" Select AppId from AppraisalMast Inner Join GoalMast  ");
                        sb.Append(" ON AppraisalMast.Goalid = GoalMast.GoalId Where GoalMast.GoalType in (0,1) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        // Appraisal rows go before the goals because this subquery selects goal
                        // ids from GoalMast; deleting the goals first would leave these rows
                        // unmatched.
                        sb.Clear();
                        sb.Append(" delete from AppraisalMast Where GoalId In ( ");
                        sb.Append(" Select GoalId from GoalMast Where GoalMast.GoalType in (0,1) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        sb.Append(" delete from GoalMast Where GoalMast.GoalType in (0, 1) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }

                    #endregion

                    #region Down Process

                    else if (pType == "D")
                    {
                        // Workflow_log rows with Workmodule_id 15 are matched through
                        // AppraisalTargetMast.TargetTransNo, so this must run before
                        // AppraisalTargetMast is emptied further down.
                        sb.Clear();
                        sb.Append(" delete from Workflow_log where Workmodule_id = 15 And App_Id In( ");
                        sb.Append(" Select TargetTransNo from AppraisalTargetMast ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        // Achievement-list rows are tied by AppraisalAppId to appraisal rows whose
                        // goal has type 2, 3 or 4, so this runs while both tables still hold those
                        // rows.
                        sb.Append(" delete from GoalAchieveList Where AppraisalAppId IN ( ");
                        sb.Append(" Select AppId from AppraisalMast Inner Join GoalMast ");
                        sb.Append(" ON AppraisalMast.Goalid = GoalMast.GoalId Where GoalMast.GoalType in (2,3,4) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        sb.Append(" delete from AppraisalSubmit Where PeriodId IN ( ");
                        sb.Append(" Select PeriodId from AppraisalMast Inner Join GoalMast  ");
                        sb.Append(" ON AppraisalMast.Goalid = GoalMast.GoalId Where GoalMast.GoalType in (2,3,4) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        // Target rows are removed with no filter, only after the workflow delete
                        // above has used their TargetTransNo.
                        sb.Append(" delete from AppraisalTargetMast ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        sb.Append(" delete from AppraisalValues Where AppId IN ( ");
                        sb.Append(" Select AppId from AppraisalMast Inner Join GoalMast ");
                        sb.Append(" ON AppraisalMast.Goalid = GoalMast.GoalId Where GoalMast.GoalType in (2,3,4) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        // Task achievements are removed for every task in GoalTaskMast while those
                        // tasks still exist for the subquery to read.
                        sb.Append(" delete from GoalTaskAchiveMast where GoalTaskId in ( ");
                        sb.Append(" select GoalTaskId from GoalTaskMast ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        // Tasks are located through AppraisalMast joined to GoalMast, so this runs
                        // before either of those tables is reduced.
                        sb.Append(" delete from GoalTaskMast Where AppId In (  ");
                        sb.Append(" Select AppId from AppraisalMast inner join GoalMast  ");
                        sb.Append(" on AppraisalMast.GoalID=GoalMast.GoalID Where GoalMast.GoalType in (2,3,4)  ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        // Appraisal rows for goal types 2, 3 and 4 go after everything above that
                        // looked them up by AppId.
                        sb.Append(" delete from AppraisalMast Where GoalId In ( ");
                        sb.Append(" Select GoalId from GoalMast Where GoalMast.GoalType in (2,3,4) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        // GoalMast is emptied of these types last, since every earlier subquery in
                        // this branch joins on it.
                        sb.Append(" delete from GoalMast Where GoalMast.GoalType in (2,3,4) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }

                    #endregion

                    #region Goal Library

                    else if (pType == "L")
                    {
                        sb.Clear();
                        // Empties the whole library table; no other table is touched.
                        sb.Append(" DELETE FROM GoalMastLib ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }

                    #endregion

                    #region Data for Achieve List

                    else if (pType == "AE")
                    {
                        sb.Clear();
                        // Removes every achievement-list row regardless of goal type or period.
                        sb.Append(" DELETE FROM GoalAchieveList");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }

                    #endregion

                    #region Data for Achieve Description

                    else if (pType == "AD")
                    {
                        sb.Clear();
                        // Removes all appraisal values and submissions but leaves AppraisalMast
                        // and GoalMast rows in place.
                        sb.Append(" DELETE FROM AppraisalValues");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        sb.Append(" DELETE FROM AppraisalSubmit");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }

                    #endregion
                }

                #endregion
                #region With Years Selection For Delete

                // Entered when isCalSelected is true, or for CL whatever isCalSelected is. K, D,
                // L, AE or AD with isCalSelected false run only the first block. Example: pType
                // CL, isCalSelected false and mPeriodID 5 skip the first block and run every group
                // below for period 5.
                if (isCalSelected == true || pType == "CL")
                {
                    // A positive mPeriodID limits most deletes to that period. Zero or a negative
                    // value takes the else branch, which deletes across all periods.
                    if (mPeriodID > 0)
                    {
                        #region Down Process

                        // The groups below are separate if statements, not else-if, so CL passes
                        // through all of them in the order D, K, AE, AD, and then deletes the
                        // period row.
                        if (pType == "D" || pType == "CL")
                        {
                            sb.Clear();
                            sb.Append(" delete from Workflow_log where Workmodule_id = 15 And App_Id In( ");
                            sb.Append(" Select TargetTransNo from AppraisalTargetMast Where PeriodId = ? ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            // OleDb binds parameters by position, so the name @PeriodID is only a
                            // label; the single Add fills the single ? in this text.
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            sb.Append(" delete from GoalAchieveList Where AppraisalAppId IN ( ");
                            // emp_code != 0 splits the period's appraisal rows: this group handles
                            // rows with non-zero emp_code, and the K group below handles rows with
                            // emp_code 0.
                            sb.Append(" Select AppId from AppraisalMast Where PeriodId = ? And emp_code != 0 ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            sb.Append(" delete from AppraisalSubmit Where PeriodId = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // The period's targets are removed only after the workflow delete
                            // above has used their TargetTransNo.
                            sb.Append(" delete from AppraisalTargetMast Where PeriodId = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            sb.Append(" delete from AppraisalValues Where AppId IN ( ");
                            // Values are removed while the period's appraisal rows still exist,
                            // because the AppraisalMast delete further down would leave this
                            // subquery empty.
                            sb.Append(" Select AppId from AppraisalMast Where PeriodId = ? And emp_code != 0 ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            sb.Append(" delete from GoalTaskAchiveMast where GoalTaskId in ( ");
                            sb.Append(" select GoalTaskId from GoalTaskMast ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            sb.Append(" delete from GoalTaskMast Where AppId In (  ");
                            sb.Append(" Select AppId from AppraisalMast inner join GoalMast  ");
                            sb.Append(" on AppraisalMast.GoalID=GoalMast.GoalID Where GoalMast.GoalType in (2,3,4)  ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // Only the period's appraisal rows with non-zero emp_code are removed
                            // here; rows with emp_code 0 stay for the K group.
                            sb.Append(" delete from AppraisalMast Where PeriodId = ? And emp_code != 0 ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // Goal ids are read from the period's AppraisalMast rows that still
                            // exist at this point, and only goals of type 2, 3 or 4 are deleted.
                            sb.Append(" delete from GoalMast Where GoalId IN  ");
                            sb.Append(" (Select GoalId from AppraisalMast Where PeriodId = ? ) ");
                            sb.Append(" And GoalMast.GoalType in (2,3,4) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }

                        #endregion

                        #region Goal Process

                        // For K this is the only group that runs. For CL it follows the D group,
                        // so the period's submissions are already gone and the AppraisalSubmit
                        // delete below removes nothing more.
                        if (pType == "K" || pType == "CL")
                        {
                            sb.Clear();
                            sb.Append(" delete from AppraisalValues Where AppId IN ( ");
                            // Limited to the period's appraisal rows with emp_code 0, the rows the
                            // D group above left in place.
                            sb.Append(" Select AppId from AppraisalMast Where PeriodId = ? And emp_code = 0 ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            sb.Append(" delete from AppraisalSubmit Where PeriodId = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // Removed after their values so the AppId subquery above could still
                            // find them.
                            sb.Append(" delete from AppraisalMast Where PeriodId = ? And emp_code = 0 ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);


                            sb.Clear();
                            // Goals of types 0 and 1 are matched through the period's
                            // AppraisalMast rows that remain after the delete above.
                            sb.Append(" delete from GoalMast Where GoalId IN  ");
                            sb.Append(" (Select GoalId from AppraisalMast Where PeriodId = ?) ");
                            sb.Append(" And GoalMast.GoalType in (0,1) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }

                        #endregion

                        #region Data for Achieve List

                        // Removes achievement-list rows for every appraisal row of the period,
                        // with no emp_code filter.
                        if (pType == "AE" || pType == "CL")
                        {
                            sb.Clear();
                            sb.Append(" delete from GoalAchieveList Where AppraisalAppId IN ( ");
                            sb.Append(" Select AppId from AppraisalMast Where PeriodId = ? ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }

                        #endregion

                        #region Data for Achieve Description

                        // For AD, the period's values and submissions are removed while its
                        // AppraisalMast rows stay.
                        if (pType == "AD" || pType == "CL")
                        {
                            sb.Clear();
                            sb.Append(" delete from AppraisalValues Where AppId IN ( ");
                            sb.Append(" Select AppId from AppraisalMast Where PeriodId = ? ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            sb.Append(" delete from AppraisalSubmit Where PeriodId = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }

                        #endregion
                        
                        // Only CL removes the period record itself, after every row above that
                        // references the period id has been deleted.
                        if (pType == "CL")
                        {
                            sb.Clear();
                            sb.Append(" delete from AppraisalPeriod Where PeriodId = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@PeriodID", OleDbType.VarChar).Value = mPeriodID;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    else
                    {

                        #region Down Process

                            // Without a positive mPeriodID, the same sequence runs with no period
                            // filter and ignores pType: the D, K, AE and AD groups all run.
                            // Example: isCalSelected true, pType K and mPeriodID 0 also remove
                            // targets, tasks and achievement lists. Each statement has its own try
                            // and catch, so a failing delete is skipped, the next one runs, and
                            // the method still commits.
                            sb.Clear();
                            sb.Append(" delete from Workflow_log where Workmodule_id = 15 And App_Id In( ");
                            sb.Append(" Select TargetTransNo from AppraisalTargetMast ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            sb.Append(" delete from GoalAchieveList Where AppraisalAppId IN ( ");
                            // emp_code != 0 separates these rows from the emp_code 0 rows handled
                            // in the second half of this branch.
                            sb.Append(" Select AppId from AppraisalMast Where emp_code != 0 ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            sb.Append(" delete from AppraisalSubmit ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            // Emptied after the Workflow_log delete above, whose subquery reads
                            // TargetTransNo from this table.
                            sb.Append(" delete from AppraisalTargetMast ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }
                            
                            sb.Clear();
                            sb.Append(" delete from AppraisalValues Where AppId IN ( ");
                            sb.Append(" Select AppId from AppraisalMast Where emp_code != 0 ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            sb.Append(" delete from GoalTaskAchiveMast where GoalTaskId in ( ");
                            sb.Append(" select GoalTaskId from GoalTaskMast ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            sb.Append(" delete from GoalTaskMast Where AppId In (  ");
                            sb.Append(" Select AppId from AppraisalMast inner join GoalMast  ");
                            sb.Append(" on AppraisalMast.GoalID=GoalMast.GoalID Where GoalMast.GoalType in (2,3,4)  ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            // Appraisal rows with non-zero emp_code are removed after their
                            // values, tasks and achievement lists above.
                            sb.Append(" delete from AppraisalMast Where emp_code != 0 ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            // Goals of types 2, 3 and 4 are matched only through ids still present
                            // in AppraisalMast when this runs.
                            sb.Append(" delete from GoalMast Where GoalId IN  ");
                            sb.Append(" (Select GoalId from AppraisalMast ) ");
                            sb.Append(" And GoalMast.GoalType in (2,3,4) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            // Second half of the sequence: values, submissions and appraisal rows
                            // with emp_code 0, then goals of types 0 and 1.
                            sb.Clear();
                            sb.Append(" delete from AppraisalValues Where AppId IN ( ");
                            sb.Append(" Select AppId from AppraisalMast Where emp_code = 0 ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            sb.Append(" delete from AppraisalSubmit ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            sb.Append(" delete from AppraisalMast Where emp_code = 0 ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            // Goals of types 0 and 1 are matched only through ids still present in
                            // AppraisalMast when this runs.
                            sb.Append(" delete from GoalMast Where GoalId IN  ");
                            sb.Append(" (Select GoalId from AppraisalMast ) ");
                            sb.Append(" And GoalMast.GoalType in (0,1) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                        #endregion

                        #region Data for Achieve List

                            // The achievement-list and description groups run unconditionally in
                            // this branch, after all the deletes above.
                            sb.Clear();
                            sb.Append(" delete from GoalAchieveList Where AppraisalAppId IN ( ");
                            sb.Append(" Select AppId from AppraisalMast ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                        #endregion

                        #region Data for Achieve Description

                            sb.Clear();
                            sb.Append(" delete from AppraisalValues Where AppId IN ( ");
                            sb.Append(" Select AppId from AppraisalMast ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                            sb.Clear();
                            sb.Append(" delete from AppraisalSubmit ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception) { }

                        #endregion

                            // Only CL empties the period table; like the other statements in this
                            // branch, an error from it is swallowed.
                            if (pType == "CL")
                            {
                                sb.Clear();
                                sb.Append(" delete from appraisalperiod ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }
                            }
                    }
                }

                #endregion

                // Reached only when no statement outside an inner try threw, so all deletes of
                // this call become permanent together.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception Ex)
            {
                // The cause is kept in the shared ex field, since the method itself reports only
                // false.
                ex = Ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Removes workflow log rows with module ids 5001 through 5015, then every HelpDeskQuery
        /// row, committing both together or neither.
        /// </summary>
        public bool DeleteforHelpDeskQuery() 
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // The list covers every id from 5001 to 5015 inclusive, written out one by one.
                sb.Append(" DELETE FROM workflow_log WHERE WorkModule_ID in(5001,5002,5003,5004,5005,5006,5007,5008,5009,5010,5011,5012,5013,5014,5015) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.BeginTrans();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" DELETE FROM HelpDeskQuery ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);


                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception Ex)
            {
                ex = Ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Removes workflow log rows with module ids 7 and 22, then every EmpExitReq row,
        /// committing all three deletes together or none.
        /// </summary>
        public bool DeleteforExitRouteClearance() 
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" DELETE FROM workflow_log WHERE WorkModule_ID=7 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.BeginTrans();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append("  DELETE FROM workflow_log WHERE WorkModule_ID=22 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" DELETE FROM EmpExitReq ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);


                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception Ex)
            {
                ex = Ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Removes survey answers linked to question sheets with workmodule_ID 3000, then those
        /// question sheets, choosing the delete syntax by database type.
        /// </summary>
        public bool DeleteforSurvey() 
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // SQL Server and MySQL accept the joined "DELETE table FROM table JOIN" form;
                // Oracle instead deletes through an inline view of the same join.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:

                        sb.Append(" Delete EmpAnswer from EmpAnswer  ");
                        sb.Append(" INNER JOIN QuestionSheet ON QuestionSheet.Qsheet_id =EmpAnswer.Qsheet_id  ");
                        sb.Append(" WHERE workmodule_ID = 3000  ");
                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:

                        sb.Append(" Delete ( select * from EmpAnswer  ");
                        sb.Append(" INNER JOIN QuestionSheet ON QuestionSheet.Qsheet_id =EmpAnswer.Qsheet_id  ");
                        sb.Append(" WHERE workmodule_ID = 3000 ) ");
                        break;
                }
                
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                // QuestionSheet rows go second because the answer delete above joins on them to
                // find its rows.
                sb.Append(" Delete from QuestionSheet where workmodule_ID = 3000 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception Ex)
            {
                ex = Ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Removes workflow log rows with module id 18, then every FlexiBasketTrans row, then every
        /// FlexiBasketMast row, in one transaction.
        /// </summary>
        public bool DeleteforFlexiBasketMast() 
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" DELETE FROM workflow_log WHERE WorkModule_ID=18 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.BeginTrans();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" Delete from FlexiBasketTrans ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" Delete from FlexiBasketMast ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception Ex)
            {
                ex = Ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Empties one table chosen by pType: T for TeamTrans, M for TeamMast, P for
        /// LeavePlannerMast. The checks are separate ifs, but a string equals at most one of them,
        /// so sb never holds two statements. Any other value runs no delete yet still commits and
        /// returns true.
        /// </summary>
        public bool DeleteforTeamMastMembers(String pType) {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();
                
                // The transaction wraps a single delete at most, so a failure rolls it back and
                // the exception is kept in ex.
                objDB.BeginTrans();

                if (pType == "T") 
                {
                    sb.Append(" DELETE FROM TeamTrans ");
                    mCmd1.CommandText = sb.ToString();

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                if (pType == "M") 
                {
                    sb.Append(" DELETE FROM TeamMast ");
                    mCmd1.CommandText = sb.ToString();

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                if (pType == "P")
                {
                    sb.Append(" DELETE FROM LeavePlannerMast ");
                    mCmd1.CommandText = sb.ToString();

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception Ex)
            {
                ex = Ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }
    }
}
