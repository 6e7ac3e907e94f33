/*
 * Deletes workflow-tracked records one module at a time, and separately looks up the image file of
 * the thought stored for a given day and month. Each Delete method opens one transaction through
 * objDB and first removes the workflow_log rows of its module, picked out by WorkModule_ID and
 * joined on App_ID to the module's transaction table. It then deletes the records those rows point
 * to and commits. On any exception it stores the error in ex, rolls back and returns false. SQL is
 * assembled in the sb and mCmd1 fields shared by all these methods, so two calls running at once
 * on one instance would overwrite each other's command text. Where SQL Server/MySQL and Oracle
 * syntax differ, BraneBex.GDatabaseType picks the text.
 */
using System;
using System.Data.OleDb;
using System.Text;
using WebConnection;
namespace BridaFen
{
    public partial class HomePageComp
    {
        /// <summary>
        /// Returns the ImgFile of the first ThoughtMast row whose tipDate has the given day and
        /// month, in any year. For example, mDay = 5 and mMonth = 3 matches any 5 March. It returns
        /// "" when no row matches and also when anything throws, so callers cannot tell a failure
        /// from a missing row.
        /// </summary>
        public string ThoughtTodayImage(int mDay, int mMonth)
        {
            System.Data.Common.DbDataReader reader = null;
            string strImgFile = "";
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // MsAccess, SQL Server and MySQL all accept day() and month(), so they share one
                // text. Oracle needs to_char. Any other type leaves the text empty.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" Select ImgFile from ThoughtMast ");
                        sb.Append(" where day(tipDate)=? and month(tipDate)=? ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" Select ImgFile from ThoughtMast ");
                        // to_char yields the day and month as two-digit text, such as '05', and
                        // that text is compared with the integer parameters.
                        sb.Append(" where to_char(tipDate,'dd')=? and to_char(tipDate,'mm')=? ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                // mCmd1 is shared with the Delete methods below, so parameters left from an
                // earlier call are removed before this query's two are added.
                mCmd1.Parameters.Clear();
                // OleDb binds '?' placeholders by position, not by name, so day must be added
                // before month to match the order in the WHERE clause. The names only label the
                // parameters.
                mCmd1.Parameters.Add("@mday", OleDbType.Integer);
                mCmd1.Parameters.Add("@mmonth", OleDbType.Integer);
                mCmd1.Parameters["@mday"].Value = mDay;
                mCmd1.Parameters["@mmonth"].Value = mMonth;
                // If ExecReader returns null, the HasRows check throws, and the catch turns that
                // into an empty result.
                reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (reader.HasRows)
                {
                    // Only the first matching row is read, so when several years have a thought on
                    // the same day, the engine's row order decides which image is returned.
                    reader.Read();
                    strImgFile = Convert.ToString(reader[0]);
                }
                else
                {
                    strImgFile = "";
                }
                // The reader is closed before returning on the normal path. The finally block
                // covers paths that throw after the reader was opened, and the IsClosed check
                // stops it from closing twice.
                reader.Close();
              
                return strImgFile;

            }
            catch (Exception poAppError)
            {
                return "";

            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed) reader.Close();
                }
            }
        }
        /// <summary>
        /// Removes every leavetrans row whose leavetype is '---', together with its leave workflow
        /// history, in one transaction. It returns true after commit and false after rollback.
        /// </summary>
        public bool DeleteforLeave()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                // Both DELETEs run inside this transaction, so either the log rows and the leave
                // rows all go, or neither does.
                objDB.BeginTrans();
                sb = new StringBuilder();
                // Only SQL Server, MySQL and Oracle have a branch here, so another database type
                // would send an empty first statement.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        // The log rows are deleted first because the join finds them through
                        // leavetrans. Once the leavetrans rows are gone, their log rows could no
                        // longer be matched. WorkModule_ID=1 keeps only leave-module log rows, so
                        // an App_ID that equals a transaction number in another module is left
                        // alone.
                        sb.Append(" DELETE workflow_log from workflow_log INNER JOIN leavetrans ");
                        sb.Append(" ON leavetrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE leavetrans.leavetype = '---'  AND workflow_log.WorkModule_ID=1 ");
                        break;
                    // Oracle does not accept the DELETE target FROM ... JOIN form, so the same
                    // join and filter are written as a delete from an inline join view.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" DELETE ( select * from workflow_log INNER JOIN leavetrans ");
                        sb.Append(" ON leavetrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE leavetrans.leavetype = '---'  AND workflow_log.WorkModule_ID=1 ) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                // The command text and the now-empty parameter collection both go to ExecTrans.
                // The statements here use literals, not placeholders.
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM leavetrans WHERE leavetype = '---' ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                // The commit is reached only if every statement above succeeded. Any exception
                // jumps to the catch, which rolls the transaction back.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                // The caught exception is kept in ex and the caller gets only false.
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Deletes leavetype 'O' records and their leave-module log rows in one transaction. The
        /// log rows are chosen by UserAppType 'OD', and the leave rows by COPlus = 0.
        /// </summary>
        public bool DeleteforOD()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                objDB.BeginTrans();
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" DELETE workflow_log FROM workflow_log INNER JOIN leavetrans ");
                        sb.Append(" ON leavetrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE leavetrans.leavetype = 'O' AND leavetrans.UserAppType ='OD' AND workflow_log.WorkModule_ID=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" DELETE (select * FROM workflow_log INNER JOIN leavetrans ");
                        sb.Append(" ON leavetrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE leavetrans.leavetype = 'O' AND leavetrans.UserAppType ='OD' AND workflow_log.WorkModule_ID=1) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                // Among leavetype 'O' rows, this takes COPlus = 0, and DeleteforCOPlus takes
                // COPlus > 0. Running both removes every 'O' row whose COPlus is not null. A row
                // with a null COPlus matches neither comparison.
                sb.Append(" DELETE FROM leavetrans WHERE leavetype = 'O' AND COPlus =0 ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// The same shape as DeleteforOD, but the log rows are chosen by UserAppType 'CO+' and the
        /// leave rows by COPlus greater than zero.
        /// </summary>
        public bool DeleteforCOPlus()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                objDB.BeginTrans();

                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" DELETE workflow_log FROM workflow_log INNER JOIN leavetrans ");
                        sb.Append(" ON leavetrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE leavetrans.leavetype = 'O' AND leavetrans.UserAppType ='CO+' AND workflow_log.WorkModule_ID=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" DELETE ( select * FROM workflow_log INNER JOIN leavetrans ");
                        sb.Append(" ON leavetrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE leavetrans.leavetype = 'O' AND leavetrans.UserAppType ='CO+' AND workflow_log.WorkModule_ID=1 ) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM leavetrans WHERE leavetype = 'O' AND COPlus >0 ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Removes LeaveAdjTrans rows with AdjType 1 and their workflow_log rows of module 21.
        /// DeleteforAdjustment does the same for AdjType 2, so the two methods split the table by
        /// that value.
        /// </summary>
        public bool DeleteforEncashment()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" DELETE workflow_log FROM workflow_log INNER JOIN LeaveAdjTrans ");
                        sb.Append(" ON LeaveAdjTrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE LeaveAdjTrans.AdjType=1 AND workflow_log.WorkModule_ID=21 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" DELETE ( select * FROM workflow_log INNER JOIN LeaveAdjTrans ");
                        sb.Append(" ON LeaveAdjTrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE LeaveAdjTrans.AdjType=1 AND workflow_log.WorkModule_ID=21 ) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Unlike the leave methods, here the SQL is built before the transaction begins.
                // Only the two ExecTrans calls run inside it.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                // The adjustment rows are deleted only after their log rows, because the first
                // statement needs them in order to join.
                sb.Append(" DELETE FROM LeaveAdjTrans where AdjType=1 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Does the same as DeleteforEncashment for AdjType 2. Both statements filter on AdjType=2,
        /// so the log rows and transaction rows removed come from the same set.
        /// </summary>
        public bool DeleteforAdjustment()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" DELETE workflow_log FROM workflow_log INNER JOIN LeaveAdjTrans ");
                        sb.Append(" ON LeaveAdjTrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE LeaveAdjTrans.AdjType=2 AND workflow_log.WorkModule_ID=21 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" DELETE (select * FROM workflow_log INNER JOIN LeaveAdjTrans ");
                        sb.Append(" ON LeaveAdjTrans.Transno=workflow_log.App_ID ");
                        sb.Append(" WHERE LeaveAdjTrans.AdjType=2 AND workflow_log.WorkModule_ID=21 ) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM LeaveAdjTrans WHERE AdjType=2 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Removes attendance swipe requests with ReqType 0, 1 or 3 whose InOutMode is not 'X',
        /// along with their module-10 log rows. The log delete and the AttenSwipeTrans delete use
        /// the same two conditions, so they cover the same requests.
        /// </summary>
        public bool DeleteforSwipe()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" DELETE workflow_log FROM workflow_log INNER JOIN AttenSwipeTrans ");
                        sb.Append(" ON workflow_log.App_ID=AttenSwipeTrans.TransNo ");
                        sb.Append(" WHERE workflow_log.WorkModule_ID=10 AND AttenSwipeTrans.ReqType in(0,1,3) ");
                        // Rows whose InOutMode is 'X', or null, fail the <> test, so they and
                        // their log rows stay.
                        sb.Append(" AND AttenSwipeTrans.InOutMode<>'X' ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" DELETE ( select * FROM workflow_log INNER JOIN AttenSwipeTrans ");
                        sb.Append(" ON workflow_log.App_ID=AttenSwipeTrans.TransNo ");
                        sb.Append(" WHERE workflow_log.WorkModule_ID=10 AND AttenSwipeTrans.ReqType in(0,1,3) ");
                        sb.Append(" AND AttenSwipeTrans.InOutMode<>'X' ) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM AttenSwipeTrans WHERE AttenSwipeTrans.ReqType in(0,1,3) AND AttenSwipeTrans.InOutMode<>'X' ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Clears all timesheet data of module 12. With pType "A" it also clears the timesheet
        /// definitions, project lists and EmpSubGroup. Any other value, including null, does only
        /// the first part.
        /// </summary>
        public bool DeleteforTimeSheet(string pType)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                objDB.BeginTrans();
                sb = new StringBuilder();
                // No join is needed here. Every module-12 log row is removed, because all the
                // timesheet tables below are emptied without a filter.
                sb.Append(" DELETE FROM workflow_log WHERE workModule_Id=12 ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                // The three tables are emptied one after another in the same transaction. A
                // failure in any of them rolls back the log delete as well.
                sb.Append(" DELETE FROM daywisepropsum ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM timesheetmastlist ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM timesheetmast ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                // The comparison is exact and case-sensitive, so "a" does not trigger the extra
                // deletes.
                if (pType == "A")
                {
                    sb.Clear();
                    sb.Append(" DELETE FROM timesheetdef ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    sb.Append(" DELETE FROM timesheetprojlist ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    sb.Append(" DELETE FROM EmpSubGroup ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Clears training requests and their module-2 log rows. With pType "A" it also empties the
        /// training masters, groups, topics and resets, and detaches every user from a training
        /// group.
        /// </summary>
        public bool DeleteforTraining(string pType)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                objDB.BeginTrans();
                sb = new StringBuilder();
                sb.Append(" DELETE FROM workflow_log WHERE workModule_Id=2 ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                // The TRAININGTRANS rows are matched through a subquery on TrainingRequest, so
                // they must be deleted while the requests still exist. Deleting TrainingRequest
                // first would leave the subquery empty and these rows in place.
                sb.Append(" DELETE FROM TRAININGTRANS where TT_TR_ID in ( select TR_ID from TrainingRequest) ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM TrainingRequest ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                // On this path, TRAININGTRANS rows tied to TrainingMast are removed before
                // TrainingMast itself, for the same reason as the request rows above.
                if (pType == "A")
                {
                    sb.Clear();
                    sb.Append(" DELETE FROM TRAININGTRANS where TT_TR_ID in ( select TR_ID from TrainingMast) ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM TrainingReset ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM TrainingMast ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM TrainingGroupMast ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    // There is no WHERE clause, so every EmpuserLogin row gets a null TrGroupId,
                    // not only the rows whose group was just deleted.
                    sb.Append(" UPDATE EmpuserLogin SET TrGroupId = NULL ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM TrainingSubTopic ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM Trainingtopics ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Clears one part of recruitment data chosen by pType. "V" removes vacancies and their
        /// module-11 log rows. "C" removes candidates that have no CanEmpInfo row, together with
        /// their details and all interview and CanEmpPay data. "J" removes job descriptions, roles
        /// and skills that no vacancy refers to. Any other value commits an empty transaction and
        /// returns true.
        /// </summary>
        public bool DeleteforRecuritment(string pType)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();
                objDB.BeginTrans();
                if (pType == "V")
                {
                    sb.Append(" DELETE FROM workflow_log WHERE workModule_Id=11 ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM VacancyMaster ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                if (pType == "C")
                {
                    sb.Clear();
                    // The subquery keeps every candidate listed in CanEmpInfo. If CanEmpInfo holds
                    // a null CandidateID, NOT IN matches nothing, and no candidate rows are
                    // removed by this or the similar statements.
                    sb.Append(" DELETE FROM CandidateExpMaster  where CandidateID  in");
                    sb.Append(" (select  CandidateID from CandidateMaster where CandidateID not in (select CandidateID from CanEmpInfo)) ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM CandidateQualiMaster  where CandidateID  in");
                    sb.Append(" (select  CandidateID from CandidateMaster where CandidateID not in (select CandidateID from CanEmpInfo)) ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    // InterviewRoundTrans, InterviewMaster and CanEmpPay are emptied entirely,
                    // without the CanEmpInfo filter the other candidate tables use.
                    sb.Append(" DELETE FROM InterviewRoundTrans ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM InterviewMaster ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM CanEmpPay ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM CandidateLang  where CandidateID  in");
                    sb.Append(" (select  CandidateID from CandidateMaster where CandidateID not in (select CandidateID from CanEmpInfo)) ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    sb.Append(" DELETE FROM candidateskills  where CandidateID  in");
                    sb.Append(" (select  CandidateID from CandidateMaster where CandidateID not in (select CandidateID from CanEmpInfo)) ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();

                    // CandidateMaster is deleted last because the statements above find their rows
                    // through it.
                    sb.Append(" delete from CandidateMaster where CandidateID not in (select CandidateID from CanEmpInfo) ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                if (pType == "J")
                {
                    sb.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            // The left join plus the null check keeps only JDMaster rows that no
                            // vacancymaster row refers to. For example, with vacancies on JD 3
                            // only, JD 3 stays and JD 7 goes.
                            sb.Append(" delete JDMaster from JDMaster left join vacancymaster ");
                            sb.Append(" on vacancymaster.JD_Id=JDMaster.JDId ");
                            sb.Append(" where vacancymaster.JD_Id is null ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" delete (select * from JDMaster left join vacancymaster ");
                            sb.Append(" on vacancymaster.JD_Id=JDMaster.JDId ");
                            sb.Append(" where vacancymaster.JD_Id is null ) ");
                            break;
                    }
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            // JDRoles rows are filtered against vacancymaster directly, not
                            // against JDMaster, so this statement does not depend on the one above
                            // having run.
                            sb.Append(" delete JDRoles from JDRoles left join vacancymaster ");
                            sb.Append(" on vacancymaster.JD_Id=JDRoles.JDId ");
                            sb.Append(" where vacancymaster.JD_Id is null ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" delete (select * from JDRoles left join vacancymaster ");
                            sb.Append(" on vacancymaster.JD_Id=JDRoles.JDId ");
                            sb.Append(" where vacancymaster.JD_Id is null ) ");
                            break;
                    }
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            // This runs after the JDRoles delete. A skill whose role has lost
                            // every JDRoles row now joins to nulls all along the chain, reaches no
                            // vacancy, and is deleted.
                            sb.Append(" delete JobSkills from JobSkills left join JDRoles ");
                            sb.Append(" on JobSkills.JobRoleId=JDRoles.JobRoleId left join vacancymaster ");
                            sb.Append(" on JDRoles.JDId=vacancymaster.JD_Id ");
                            sb.Append(" where vacancymaster.JD_Id is null ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" delete (select * from JobSkills left join JDRoles ");
                            sb.Append(" on JobSkills.JobRoleId=JDRoles.JobRoleId left join vacancymaster ");
                            sb.Append(" on JDRoles.JDId=vacancymaster.JD_Id ");
                            sb.Append(" where vacancymaster.JD_Id is null ) ");
                            break;
                    }
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            // The chain runs from the role through JobSkills and JDRoles to
                            // vacancymaster. A role whose chain ends without a vacancy is deleted,
                            // so the earlier steps decide how much is left to match.
                            sb.Append(" delete JobRoleMaster from JobRoleMaster left join JobSkills ");
                            sb.Append(" on JobSkills.JobRoleId=JobRoleMaster.JobRoleId left join JDRoles ");
                            sb.Append(" on JDRoles.JobRoleId=JobSkills.JobRoleId left join vacancymaster ");
                            sb.Append(" on vacancymaster.JD_Id=JDRoles.JDId ");
                            sb.Append(" where vacancymaster.JD_Id is null ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" delete (select * from JobRoleMaster left join JobSkills ");
                            sb.Append(" on JobSkills.JobRoleId=JobRoleMaster.JobRoleId left join JDRoles ");
                            sb.Append(" on JDRoles.JobRoleId=JobSkills.JobRoleId left join vacancymaster ");
                            sb.Append(" on vacancymaster.JD_Id=JDRoles.JDId ");
                            sb.Append(" where vacancymaster.JD_Id is null ) ");
                            break;
                    }
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    
                }
                // Only one of the three branches can run for a given pType, and its statements
                // commit together.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Clears travel expense transactions and their module-3 log rows. With pType "A" it also
        /// clears expense setup tables. Deletes that fail on the last four setup tables are
        /// recorded in RefMsg instead of rolling back the whole transaction.
        /// </summary>
        public bool DeleteforExpense(string pType, ref string RefMsg)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                objDB.BeginTrans();
                sb = new StringBuilder();
                sb.Append(" DELETE FROM workflow_log WHERE workModule_Id=3 ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM TravelExpenseTrans ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();
                
                sb.Append(" DELETE FROM TravelExpenseMast ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // OthExpenseAssign, ExpenseDetail, OtherExpense and ExpenseGroupMast are not
                // guarded. An error in any of them reaches the outer catch and rolls everything
                // back.
                if (pType == "A")
                {
                    sb.Clear();
                    sb.Append(" DELETE FROM OthExpenseAssign ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    sb.Append(" DELETE FROM ExpenseDetail ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    sb.Append(" DELETE FROM OtherExpense ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    sb.Append(" DELETE FROM ExpenseGroupMast ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                   
                    sb.Clear();
                    sb.Append(" DELETE FROM TravelTypeMaster ");
                    mCmd1.CommandText = sb.ToString();
                    // Each of the next four deletes has its own catch. A failure adds a label to
                    // RefMsg and execution moves on, so the method can still commit and return
                    // true with some tables not emptied.
                    try
                    {
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception error)
                    {
                        // The first label replaces whatever RefMsg held, and the later ones append
                        // with ", ". If only TravelTypeMaster and ExpenseCityType fail, RefMsg
                        // ends as "Travel Type, Expense City Type". If TravelTypeMaster succeeds
                        // and a later one fails, the text begins with whatever the caller passed
                        // in.
                        RefMsg = "Travel Type";
                    }
                    
                    sb.Clear();
                    sb.Append(" DELETE FROM ExpenseCityMaster ");
                    mCmd1.CommandText = sb.ToString();
                    try
                    {
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception error)
                    {
                        RefMsg = RefMsg + ", Expense City";
                    }
                    

                    sb.Clear();
                    sb.Append(" DELETE FROM ExpenseCityType ");
                    mCmd1.CommandText = sb.ToString();
                    try
                    {
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception error)
                    {
                        RefMsg = RefMsg + ", Expense City Type";
                    }                    

                    sb.Clear();
                    // Only the reasons of module 3 are removed, so reasons that belong to other
                    // modules stay.
                    sb.Append(" DELETE FROM LeaveReasons WHERE WorkModule_ID =3");
                    mCmd1.CommandText = sb.ToString();
                    try
                    {
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception error)
                    {
                        RefMsg = RefMsg + ", Expense Category";
                    }                   

                }
                // The commit covers all the statements that succeeded, including the deletes
                // before any guarded failure.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Empties the reimbursement tables reim_trans and WebReimMast and removes every module-5
        /// log row, all in one transaction. It returns false after a rollback if any of the three
        /// statements fails.
        /// </summary>
        public bool DeleteforReimbursement()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                objDB.BeginTrans();
                sb = new StringBuilder();
                // The log rows are removed by module alone, since both reimbursement tables are
                // emptied without a filter.
                sb.Append(" DELETE FROM workflow_log WHERE WorkModule_ID=5 ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM reim_trans ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                sb.Append(" DELETE FROM WebReimMast ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception poAppError)
            {
                ex = poAppError;
                objDB.RollbackTrans(true);
                return false;
            }
        }
    }
}
