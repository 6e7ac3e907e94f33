/*
 * Clears the data of one workflow module for a reset. Each method empties that module's request
 * and log tables, and optionally its master tables, inside a single database transaction. Every
 * method fills the shared command mCmd1 through BraneBex.GetCommand, rebuilds each statement in
 * the shared StringBuilder sb, and runs it through objDB.ExecTrans after objDB.BeginTrans. On
 * success the transaction is committed and true is returned; any exception that reaches the outer
 * catch is stored in the ex field, the work is rolled back, and false is returned. Statements run
 * in a fixed order so that rows needed by later subqueries or joins still exist when those
 * statements run.
 */
using System;
using System.Linq;
using System.Web;
using WebConnection;
using System.Data.OleDb;
using System.Text;
using PelriZa;
using PelriZa.Interface;
using SpineEssData;


namespace BridaFen
{
    public partial class HomePageComp
    {
        /// <summary>
        /// Delete hr processes
        /// </summary>
        public bool DeleteforTravelDesk(string pType,ref string RefMsg)
        {
            // pType "A" also clears the travel master tables; any other value removes only the
            // request data and the workflow log entries for module 13. RefMsg is written only when
            // one of the guarded master deletes fails, so a caller can tell a full success from a
            // partial one even though both return true.
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                // The transaction opens before the first delete so that a failure in any unguarded
                // statement rolls back every earlier delete of this call.
                objDB.BeginTrans();

                //Travel Request Delete

                sb = new StringBuilder();
                // Log rows for module 13 are removed first, then the request transaction rows, and
                // last the request headers.
                sb.Append(" DELETE FROM workflow_log WHERE workModule_Id=13 ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" DELETE FROM TravelReqTrans ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" DELETE FROM TravelReq ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //if master value
                if (pType == "A")
                {

                    sb.Clear();
                    sb.Append(" DELETE FROM TravelAccoMast ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    sb.Append(" DELETE FROM TravelRequestGroupMast ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    sb.Append(" DELETE FROM TravelModeMast ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    
                    sb.Clear();
                    sb.Append(" DELETE FROM TravelTypeMaster ");
                    mCmd1.CommandText = sb.ToString();
                    // From here on each delete has its own try, so a failure on one of these four
                    // tables never reaches the outer catch and does not roll back the rest. Each
                    // catch replaces RefMsg instead of appending to it: if Travel Type and Expense
                    // City both fail, RefMsg ends as ", Expense City".
                    try
                    {
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception s) { RefMsg = ", Travel Type"; }

                    sb.Clear();
                    sb.Append(" DELETE FROM TravelCategory ");
                    mCmd1.CommandText = sb.ToString();
                    try
                    {
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception s) { RefMsg = ", Travel Category"; }

                    sb.Clear();
                    sb.Append(" DELETE FROM ExpenseCityMaster ");
                    mCmd1.CommandText = sb.ToString();
                    try
                    {
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception s) { RefMsg = ", Expense City"; }

                    sb.Clear();
                    sb.Append(" DELETE FROM ExpenseCityType ");
                    mCmd1.CommandText = sb.ToString();
                    try
                    {
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception s) { RefMsg = ", Expense City Type"; }
                }

                // This point is also reached when some guarded master deletes failed, and the
                // commit keeps every delete that did succeed.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                // The exception is kept on the instance rather than rethrown, so the bool result
                // is the only failure signal and ex holds the cause until the next failing call
                // replaces it.
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Removes the module 17 log entries and every otapprovalextn row. There is no filter, so
        /// all approval extension rows are cleared.
        /// </summary>
        public bool DeleteforOTApproval()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                
                mCmd1.Parameters.Clear();          

                //OT Approval Delete

                sb.Append(" DELETE FROM workflow_log WHERE workmodule_id=17 ");
                mCmd1.CommandText = sb.ToString();


                // The transaction opens after the command text is set but before the first
                // execution, which is all that matters for rollback.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                
                
                sb.Clear();

                sb.Append(" DELETE FROM otapprovalextn");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                
                // The commit runs only after both deletes succeed; if either fails, control goes
                // to the catch and both are rolled back.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }

        }

        /// <summary>
        /// The statements are scoped by the strModule_ID field, not by a parameter, so the caller
        /// must set that field first. When str is "Master", the multi-flow query categories of that
        /// module and their child rows are also removed.
        /// </summary>
        public bool DeleteforRequestDesk(string str)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();
                // OleDb binds ? placeholders by position, so the parameter's name is only a label
                // and its value fills the single placeholder.
                sb.Append(" DELETE FROM workflow_log WHERE workmodule_id =? ");
                mCmd1.CommandText = sb.ToString();

                objDB.BeginTrans();
                // The parameter collection is cleared and refilled before every statement because
                // each ExecTrans call sends whatever parameters mCmd1 holds at that moment.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@workmodule_id", OleDbType.VarChar);
                mCmd1.Parameters["@workmodule_id"].Value = strModule_ID;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                

                
                sb.Clear();
                sb.Append(" DELETE FROM HelpDeskQuery where WorkModule_id =?");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@workmodule_id", OleDbType.VarChar);
                mCmd1.Parameters["@workmodule_id"].Value = strModule_ID;
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //  For Multiflow Only 
                if (str == "Master")
                {
                    sb.Clear();
                    // For module "14" the categories are matched by a null WorkModule_id, so this
                    // statement uses IS NULL instead of the placeholder; the parameter is still
                    // attached to the command.
                    if (strModule_ID =="14") // tICKET REQUEST
                    {
                        // HRQueryMast and QueryHRSubCategory are deleted before QueryHRCategory
                        // because both find their target rows through a subquery on
                        // QueryHRCategory. Deleting the categories first would leave those
                        // subqueries empty and the child rows in place.
                        sb.Append("  DELETE from HRQueryMast where QueHRCategoryId in (select QueHRCategoryId from QueryHRCategory where WorkModule_id is null and IsMultiFlow=1)");
                    }
                    else
                    {
                        // Here the single ? binds to strModule_ID, so only the multi-flow
                        // categories of that module are matched.
                        sb.Append("  DELETE from HRQueryMast where QueHRCategoryId in (select QueHRCategoryId from QueryHRCategory where WorkModule_id = ? and IsMultiFlow = 1) ");
                    }
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@workmodule_id", OleDbType.VarChar);
                    mCmd1.Parameters["@workmodule_id"].Value = strModule_ID;
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    

                    sb.Clear();
                    if (strModule_ID == "14") // Ticket Request
                    {
                        sb.Append("  Delete from QueryHRSubCategory where QueryHRCategoryId in (select QueHRCategoryId from QueryHRCategory where WorkModule_id is null and IsMultiFlow=1)");
                    }
                    else
                    {
                        sb.Append(" Delete from QueryHRSubCategory where QueryHRCategoryId in (select QueHRCategoryId from QueryHRCategory where WorkModule_id = ? and IsMultiFlow = 1)");
                    }
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@workmodule_id", OleDbType.VarChar);
                    mCmd1.Parameters["@workmodule_id"].Value =strModule_ID;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    
                    sb.Clear();
                    if (strModule_ID == "14") // Ticket Request
                    {
                        // The category rows go last, after both child deletes have read them
                        // through their subqueries.
                        sb.Append("DELETE from QueryHRCategory where WorkModule_id is null and IsMultiFlow=1");
                    }
                    else
                    {
                        sb.Append(" Delete FROM QueryHRCategory where IsMultiFlow = 1 and WorkModule_id =?");
                    }
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@workmodule_id", OleDbType.VarChar);
                    mCmd1.Parameters["@workmodule_id"].Value = strModule_ID;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Clears all visitor registrations and visitor logs; when str is "Master", VisitorReqMast
        /// is emptied as well. No workflow_log rows are touched here.
        /// </summary>
        public bool DeleteforVisitorReq(string str)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();
                sb.Append(" DELETE FROM VisitorReg");                
                mCmd1.CommandText = sb.ToString();

                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                
                sb.Clear();
                sb.Append(" DELETE FROM VisiterLog ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
               
                if (str == "Master")
                {
                    sb.Clear();
                    sb.Append(" DELETE FROM VisitorReqMast");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }

        }


       


        /// <summary>
        /// pType picks one data set. "S" clears shift allocations together with the attendance and
        /// swipe data that depend on them, "M" clears DailyAtten, and "A" clears Attendence. Any
        /// other value executes nothing, yet the method still commits and returns true.
        /// </summary>
        public bool DeleteforShiftAllocationTransferRoaster(string pType)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();

                objDB.BeginTrans();

                // shift allocation table delete  Delete from ShiftTrans
                if (pType == "S")
                {                  
                    // dailyattendence delete
                    sb.Append(" delete from dailyatten where shiftID in (select distinct shiftID from ShiftTrans ) ");
                    // This delete runs before Shifttrans is emptied because its subquery finds the
                    // affected daily attendance rows through the shift IDs still present in
                    // ShiftTrans.
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    //workflow log delete
                    sb.Clear();
                    // Each database type needs its own join-delete syntax. SQL Server and MySQL
                    // accept DELETE target FROM ... JOIN, while Access deletes through a joined
                    // subselect. Both forms remove the module 10 log entries tied to swipe rows
                    // with ReqType 2 and InOutMode 'X'.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //SQL
                        case 4: //MySQL
                            sb.Append(" DELETE workflow_log FROM workflow_log INNER JOIN AttenSwipeTrans ");
                            sb.Append(" ON workflow_log.App_ID=AttenSwipeTrans.TransNO ");
                            sb.Append(" WHERE WorkModule_ID=10 AND ReqType=2 AND InOutMode='X' ");
                            break;
                        case 3: //Access
                            sb.Append(" DELETE (select * FROM workflow_log INNER JOIN AttenSwipeTrans ");
                            sb.Append(" ON workflow_log.App_ID=AttenSwipeTrans.TransNO ");
                            sb.Append(" WHERE WorkModule_ID=10 AND ReqType=2 AND InOutMode='X' ) ");
                            break;                                               
                    }                  
                    // This must run before the AttenSwipeTrans delete below, because the join
                    // needs those swipe rows to pick out which log entries to remove.
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    
                    
                    //attsswipetrans
                    sb.Clear();
                    // The same ReqType 2 and InOutMode 'X' filter as the join above, so the swipe
                    // rows removed are exactly those whose log entries were just deleted.
                    sb.Append(" DELETE FROM AttenSwipeTrans where ReqType=2 and InOutMode='X' ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    
                    //shifttrans
                    sb.Clear();
                    // Shifttrans is emptied last, after the dailyatten subquery has used its shift
                    // IDs.
                    sb.Append(" DELETE FROM Shifttrans ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                //deleye from dailyattedence
                else if (pType == "M")
                {
                    sb.Clear();
                    sb.Append(" DELETE FROM DailyAtten ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                //delete from attendence
                else if (pType == "A")
                {
                    sb.Clear();
                    sb.Append(" DELETE FROM Attendence ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }


                
                // The commit also runs when no branch matched, which ends an empty transaction.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }

        }


        /// <summary>
        /// Removes the module 19 log entries and every ConfRequestTrans row in one transaction, so
        /// a failure in the second delete also undoes the first.
        /// </summary>
        public bool DeleteforConfirmation()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                //confirmation log delete

                sb.Append(" DELETE FROM workflow_log WHERE workModule_Id=19 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
               
                sb.Clear();
                sb.Append(" DELETE FROM ConfRequestTrans ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }

        }
    }
}
