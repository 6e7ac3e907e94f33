/*
 * Resets the onboarding data of a filtered set of employees inside one database transaction, then
 * notifies each of them once it commits. The caller picks the data groups to clear through a
 * comma-delimited module list. Each selected group runs one or more DELETE or UPDATE statements on
 * its tables, joined to empinfo and narrowed by the employee-status condition plus the caller's
 * filter. The login agreement and approval columns are always reset, and so is empinfo.webflag.
 * The onboard status is reset only when two setup flags are both "Y". After the commit, the
 * affected employees get an email, an SMS and, for some clients, a WhatsApp message.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebConnection;
using PelriZa;
using PelriZa.Factory;
using PelriZa.Interface;
using TorriTix;

namespace BridaFen
{
    public partial class EmpInfoEdit
    {    
        #region Re-Initiate Onboard process
        /// <summary>
        /// Clears the selected onboarding data for every employee that matches the status and
        /// filter, and returns whether the database work was committed. mfilter is appended word
        /// for word after a WHERE clause that already holds a condition, so it must be empty or a
        /// fragment that begins with a connective such as AND. pModules must be wrapped in commas.
        /// pCount receives the number of employees found for notification, as a string.
        /// </summary>
        public static bool Re_InitiateOnBoardActivitiesforAllEmp(string mProvider, string mfilter, string pModules, ref string pCount, string strEmpStatus)
        {
            IDatabase objTrans;
            // The provider string selects the IDatabase implementation that owns the transaction.
            // Every statement below goes through this one object, so all of them commit or roll
            // back together.
            objTrans = GalroNor.CreateFactory(mProvider);
            bool committed = false;
            try
            {


                HRUserSetup.PayslipUserSetUp objPmail;
                // The setup object is loaded before the transaction starts. It supplies the two
                // onboarding flags used below, and the mail, SMS and sender settings used after
                // the commit.
                objPmail = new HRUserSetup.PayslipUserSetUp(mProvider);
                objPmail.WebUserSetup();
                // Both setup calls must run before CodeOfConduct, IsOnboardRole, MailUrl,
                // AdminEmailAdd and the SMS fields are read. Later code reads those fields without
                // checking them.
                objPmail.GetOtherWebUserSetup();

                System.Boolean bOnboard;
                // Convert.ToString turns a null flag into an empty string, so a missing flag
                // counts as "N". The EmpInfo_Onboard reset near the end runs only when both flags
                // equal exactly "Y".
                bOnboard = System.Convert.ToString(objPmail.CodeOfConduct) == "Y" && System.Convert.ToString(objPmail.IsOnboardRole) == "Y";

                OleDbCommand objCommand = default(OleDbCommand);
                // The command object is never executed itself. It only carries CommandText and the
                // Parameters collection, which are handed to objTrans.ExecTrans or TransDataSet
                // for each statement.
                WebConnection.BraneBex.GetCommand(ref objCommand);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                objCommand.Parameters.Clear();
                // The transaction begins only after the setup has loaded. From here on, any
                // exception before the commit leads to the rollback in the catch block.
                objTrans.BeginTrans();

                // The test matches whole codes only because both sides carry commas. For example,
                // ",F,N,S," contains ",F,", but a list written as "F,N" does not. Codes that share
                // letters, such as P and PJE or QD and DL, stay separate because ",P," is not a
                // substring of ",PJE,".
                if (pModules.Contains(",F,") == true)
                {
                    #region Family Information
                    // GDatabaseType picks the SQL dialect. SQL Server and MySQL share the "DELETE
                    // table FROM table INNER JOIN" form. Oracle instead deletes through an inline
                    // join view, where the rows are removed from the table whose key the join
                    // preserves.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                // On SQL Server and MySQL this statement filters on the literal
                                // status 'A' and never calls SetEmployeeStatus. So strEmpStatus
                                // does not affect which VisaMaster_FamilyReq rows these two
                                // engines delete, while the Oracle branch does use it.
                                sb.Append(" DELETE VisaMaster_FamilyReq FROM VisaMaster_FamilyReq INNER JOIN empinfo ");
                                sb.Append(" ON VisaMaster_FamilyReq.emp_code=empinfo.emp_code WHERE empstatus='A' ");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                // Oracle has no multi-table DELETE syntax. The SELECT of
                                // VisaMaster_FamilyReq.* joined to empinfo is wrapped in
                                // parentheses and deleted from, with the closing parenthesis added
                                // after the filter.
                                sb.Append(" DELETE ( SELECT VisaMaster_FamilyReq.* FROM VisaMaster_FamilyReq INNER JOIN empinfo ");
                                sb.Append(" on VisaMaster_FamilyReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                // SetEmployeeStatus receives both the builder and the command by
                                // reference. It can append the status condition to the SQL text
                                // and add matching parameters to objCommand. That is why the
                                // parameters are cleared before each new statement is built.
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    // Each statement executes as soon as it is built. The builder and parameters
                    // are then cleared, so the next statement does not inherit this text or these
                    // parameter values.
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    sb.Clear();
                    objCommand.Parameters.Clear();

                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE VisaMaster_Family FROM VisaMaster_Family INNER JOIN empinfo ");
                                // This statement deletes the stored family visa rows of the
                                // matched employees, after their pending request rows have been
                                // deleted. Unlike the statement just before it, both dialects here
                                // take their status condition from strEmpStatus.
                                sb.Append(" ON VisaMaster_Family.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT VisaMaster_Family.* FROM VisaMaster_Family INNER JOIN empinfo ");
                                sb.Append(" on VisaMaster_Family.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    sb.Clear();
                    objCommand.Parameters.Clear();

                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete PersonalDetailReq from PersonalDetailReq INNER JOIN empinfo ");
                                sb.Append(" ON PersonalDetailReq.emp_code=empinfo.emp_code ");
                                // Only PersonalDetailReq rows flagged ForMem = 1 with a non-zero
                                // Mem_Id are removed here. The personal, identity and
                                // driving-licence request rows, which are keyed by ReqType, are
                                // handled only by their own module blocks further down.
                                sb.Append(" WHERE PersonalDetailReq.ForMem = 1 and PersonalDetailReq.Mem_Id <> 0 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT PersonalDetailReq.* FROM PersonalDetailReq INNER JOIN empinfo ");
                                sb.Append(" on PersonalDetailReq.emp_code=empinfo.emp_code ");
                                sb.Append(" WHERE PersonalDetailReq.ForMem = 1 and PersonalDetailReq.Mem_Id <> 0 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    sb.Clear();
                    objCommand.Parameters.Clear();

                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE PassportDetail_Family FROM PassportDetail_Family INNER JOIN empinfo ");
                                sb.Append(" ON PassportDetail_Family.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT PassportDetail_Family.* FROM PassportDetail_Family INNER JOIN empinfo ");
                                sb.Append(" on PassportDetail_Family.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    sb.Clear();
                    objCommand.Parameters.Clear();

                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                // This removes the TempUpdateReq entries under menuid 779 whose
                                // RequestId appears in VisaMaster_FamilyReq. Any RequestId that
                                // also exists in VisaMasterReq is kept.
                                sb.Append(" delete TempUpdateReq from TempUpdateReq ");
                                sb.Append(" INNER JOIN VisaMaster_FamilyReq on TempUpdateReq.RequestId = VisaMaster_FamilyReq.RequestId ");
                                sb.Append(" INNER JOIN empinfo ON TempUpdateReq.emp_code=empinfo.emp_code ");
                                sb.Append(" where menuid=779 ");
                                sb.Append(" AND TempUpdateReq.RequestId NOT IN (Select VisaMasterReq.RequestId FROM VisaMasterReq)  ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                // With two joins, the Oracle text does not delete through a join
                                // view. It deletes from TempUpdateReq by RequestId, using a
                                // subquery that applies the same joins and filters as the other
                                // dialects.
                                sb.Append(" DELETE  FROM TempUpdateReq WHERE RequestId IN  ( SELECT TempUpdateReq.RequestId FROM TempUpdateReq ");
                                sb.Append(" INNER JOIN VisaMaster_FamilyReq on TempUpdateReq.RequestId = VisaMaster_FamilyReq.RequestId ");
                                sb.Append(" INNER JOIN empinfo on TempUpdateReq.emp_code=empinfo.emp_code ");
                                sb.Append(" WHERE menuid=779 ");
                                sb.Append(" AND TempUpdateReq.RequestId NOT IN (Select VisaMasterReq.RequestId FROM VisaMasterReq)  ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    sb.Clear();
                    objCommand.Parameters.Clear();

                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                // Like the first family statement, the SQL Server and MySQL text
                                // here uses the literal status 'A' instead of the
                                // SetEmployeeStatus condition. Only the Oracle branch honours
                                // strEmpStatus for FamilyMemReq.
                                sb.Append(" DELETE FamilyMemReq FROM FamilyMemReq INNER JOIN empinfo ");
                                sb.Append(" ON FamilyMemReq.emp_code=empinfo.emp_code WHERE empstatus='A' ");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT FamilyMemReq.* FROM FamilyMemReq INNER JOIN empinfo ");
                                sb.Append(" on FamilyMemReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    sb.Clear();
                    objCommand.Parameters.Clear();

                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE FamilyMem FROM FamilyMem INNER JOIN empinfo ");
                                // The FamilyMem rows are removed only after FamilyMemReq, keeping
                                // the same pattern as the other groups: pending requests first,
                                // then stored records, then the TempUpdateReq entries for that
                                // menu.
                                sb.Append(" ON FamilyMem.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT FamilyMem.* FROM FamilyMem INNER JOIN empinfo ");
                                sb.Append(" on FamilyMem.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    sb.Clear();
                    objCommand.Parameters.Clear();

                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                // This closes the family group by deleting the TempUpdateReq rows
                                // under menuid 123. The builder is not cleared after this
                                // statement runs, so the next block must clear it first.
                                sb.Append(" delete TempUpdateReq from TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" ON TempUpdateReq.emp_code=empinfo.emp_code where menuid=123 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT TempUpdateReq.* FROM TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" on TempUpdateReq.emp_code=empinfo.emp_code WHERE menuid=123 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    #endregion
                }
                // The nominee group deletes PFNomineeReq, then PFNominee, then the TempUpdateReq
                // rows under menuid 246, for the same employees.
                if (pModules.Contains(",N,") == true)
                {
                    #region Nominee Information
                    // Clearing here is required, not tidying. If the family block ran, the builder
                    // still holds its last statement, and appending to it would produce invalid
                    // SQL.
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2://sql Server
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE PFNomineeReq FROM PFNomineeReq INNER JOIN empinfo ");
                                sb.Append(" ON PFNomineeReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3://Oracle
                            {
                                sb.Append(" DELETE ( SELECT PFNomineeReq.* FROM PFNomineeReq INNER JOIN empinfo ");
                                sb.Append(" on PFNomineeReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2://sql Server
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE PFNominee FROM PFNominee INNER JOIN empinfo ");
                                sb.Append(" ON PFNominee.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3://Oracle
                            {
                                sb.Append(" DELETE ( SELECT PFNominee.* FROM PFNominee INNER JOIN empinfo ");
                                sb.Append(" on PFNominee.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2://sql Server
                        case 4: //MySQL
                            {
                                sb.Append(" delete TempUpdateReq from TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" ON TempUpdateReq.emp_code=empinfo.emp_code where menuid=246 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3://Oracle
                            {
                                sb.Append(" DELETE ( SELECT TempUpdateReq.* FROM TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" on TempUpdateReq.emp_code=empinfo.emp_code WHERE menuid=246 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    #endregion
                }
                // The skills group removes EmpSkillReq, then EmpSkill, then the TempUpdateReq rows
                // under menuid 247.
                if (pModules.Contains(",S,") == true)
                {
                    #region Skills Qualification and Certification
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE EmpSkillReq FROM EmpSkillReq INNER JOIN empinfo ");
                                sb.Append(" ON EmpSkillReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT EmpSkillReq.* FROM EmpSkillReq INNER JOIN empinfo ");
                                sb.Append(" on EmpSkillReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE EmpSkill FROM EmpSkill INNER JOIN empinfo ");
                                sb.Append(" ON EmpSkill.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT EmpSkill.* FROM EmpSkill INNER JOIN empinfo ");
                                sb.Append(" on EmpSkill.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete TempUpdateReq from TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" ON TempUpdateReq.emp_code=empinfo.emp_code where menuid=247 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT TempUpdateReq.* FROM TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" on TempUpdateReq.emp_code=empinfo.emp_code WHERE menuid=247 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    #endregion

                }

                // The language group removes EmpLangReq, then EmpLang, then the TempUpdateReq rows
                // under menuid 185.
                if (pModules.Contains(",L,") == true)
                {
                    #region Language
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE EmpLangReq FROM EmpLangReq INNER JOIN empinfo ");
                                sb.Append(" ON EmpLangReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT EmpLangReq.* FROM EmpLangReq INNER JOIN empinfo ");
                                sb.Append(" on EmpLangReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE EmpLang FROM EmpLang INNER JOIN empinfo ");
                                sb.Append(" ON EmpLang.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT EmpLang.* FROM EmpLang INNER JOIN empinfo ");
                                sb.Append(" on EmpLang.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete TempUpdateReq from TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" ON TempUpdateReq.emp_code=empinfo.emp_code where menuid=185 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT TempUpdateReq.* FROM TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" on TempUpdateReq.emp_code=empinfo.emp_code WHERE menuid=185 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    #endregion
                }
                // The previous-experience group removes Pre_ExpReq, then Pre_Exp, then the
                // TempUpdateReq rows under menuid 550. Its code is matched as ",PJE,", so a list
                // holding only PJE does not also trigger the personal-detail block.
                if (pModules.Contains(",PJE,") == true)
                {
                    #region Previous Job Experience
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE Pre_ExpReq FROM Pre_ExpReq INNER JOIN empinfo ");
                                sb.Append(" ON Pre_ExpReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT Pre_ExpReq.* FROM Pre_ExpReq INNER JOIN empinfo ");
                                sb.Append(" on Pre_ExpReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE Pre_Exp FROM Pre_Exp INNER JOIN empinfo ");
                                sb.Append(" ON Pre_Exp.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT Pre_Exp.* FROM Pre_Exp INNER JOIN empinfo ");
                                sb.Append(" on Pre_Exp.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete TempUpdateReq from TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" ON TempUpdateReq.emp_code=empinfo.emp_code where menuid=550 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT TempUpdateReq.* FROM TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" on TempUpdateReq.emp_code=empinfo.emp_code WHERE menuid=550 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    #endregion

                }
                // The qualification group removes QualificationReq, then Qualification, then the
                // TempUpdateReq rows under menuid 549.
                if (pModules.Contains(",QD,") == true)
                {
                    #region Qualification Details
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE QualificationReq FROM QualificationReq INNER JOIN empinfo ");
                                sb.Append(" ON QualificationReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT QualificationReq.* FROM QualificationReq INNER JOIN empinfo ");
                                sb.Append(" on QualificationReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" DELETE Qualification FROM Qualification INNER JOIN empinfo ");
                                sb.Append(" ON Qualification.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT Qualification.* FROM Qualification INNER JOIN empinfo ");
                                sb.Append(" on Qualification.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete TempUpdateReq from TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" ON TempUpdateReq.emp_code=empinfo.emp_code where menuid=549 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT TempUpdateReq.* FROM TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" on TempUpdateReq.emp_code=empinfo.emp_code WHERE menuid=549 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    #endregion
                }
                // The personal-detail group deletes only the PersonalDetailReq rows with ReqType
                // 'R'. It touches no stored table and no TempUpdateReq menu.
                if (pModules.Contains(",P,") == true)
                {
                    #region Personal Detail 
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete PersonalDetailReq from PersonalDetailReq INNER JOIN empinfo ");
                                sb.Append(" ON PersonalDetailReq.emp_code=empinfo.emp_code ");
                                sb.Append(" WHERE ReqType='R' ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT PersonalDetailReq.* FROM PersonalDetailReq INNER JOIN empinfo ");
                                sb.Append(" on PersonalDetailReq.emp_code=empinfo.emp_code ");
                                sb.Append(" WHERE ReqType='R' ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    #endregion

                }
                if (pModules.Contains(",I,") == true)
                {
                    #region Identity Related Information
                    // The identity group shares PersonalDetailReq with the personal and licence
                    // groups, and separates its rows by ReqType 'P'. It also removes the
                    // TempUpdateReq rows under menuid 184.
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete PersonalDetailReq from PersonalDetailReq INNER JOIN empinfo ");
                                sb.Append(" ON PersonalDetailReq.emp_code=empinfo.emp_code ");
                                sb.Append(" WHERE ReqType='P' ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT PersonalDetailReq.* FROM PersonalDetailReq INNER JOIN empinfo ");
                                sb.Append(" on PersonalDetailReq.emp_code=empinfo.emp_code ");
                                sb.Append(" WHERE ReqType='P' ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete TempUpdateReq from TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" ON TempUpdateReq.emp_code=empinfo.emp_code where menuid=184 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT TempUpdateReq.* FROM TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" on TempUpdateReq.emp_code=empinfo.emp_code WHERE menuid=184 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    #endregion
                }
                if (pModules.Contains(",DL,") == true)
                {
                    #region Driving License 
                    // The driving-licence group removes the PersonalDetailReq rows with ReqType
                    // 'D' and the TempUpdateReq rows under menuid 244.
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete PersonalDetailReq from PersonalDetailReq INNER JOIN empinfo ");
                                sb.Append(" ON PersonalDetailReq.emp_code=empinfo.emp_code ");
                                sb.Append(" WHERE ReqType='D' ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT PersonalDetailReq.* FROM PersonalDetailReq INNER JOIN empinfo ");
                                sb.Append(" on PersonalDetailReq.emp_code=empinfo.emp_code ");
                                sb.Append(" WHERE ReqType='D' ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete TempUpdateReq from TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" ON TempUpdateReq.emp_code=empinfo.emp_code where menuid=244 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT TempUpdateReq.* FROM TempUpdateReq INNER JOIN empinfo ");
                                sb.Append(" on TempUpdateReq.emp_code=empinfo.emp_code WHERE menuid=244 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    #endregion
                }
                // The contact group deletes only the pending EmpInfoReq rows. The empinfo row
                // itself stays, because it is only the join target used for filtering.
                if (pModules.Contains(",C,") == true)
                {
                    #region Contact Related Information
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                        case 4: //MySQL
                            {
                                sb.Append(" delete EmpInfoReq from EmpInfoReq INNER JOIN empinfo ");
                                sb.Append(" ON EmpInfoReq.emp_code=empinfo.emp_code where 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                sb.Append(" DELETE ( SELECT EmpInfoReq.* FROM EmpInfoReq INNER JOIN empinfo ");
                                sb.Append(" on EmpInfoReq.emp_code=empinfo.emp_code WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) ");
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                    #endregion
                }
                // The joining-progress group does not delete anything. It blanks the submission
                // fields of EmpMileStone rows with ME_flag = 1 whose MileStoneMast entry has
                // MM_DOCFLAG 'Y', so milestones without documents keep their state.
                if (pModules.Contains(",MD,") == true)
                {
                    #region Joining Progress
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        // SQL Server and MySQL use separate cases here because their
                        // UPDATE-with-join syntax differs. SQL Server puts SET before a FROM
                        // clause, while MySQL lists the joined tables before SET.
                        case 2: //Sql Server 
                            {
                                sb.Append(" UPDATE EmpMileStone SET ME_DOCNAME = NULL, ME_COMPLETED = 'N', ");
                                sb.Append(" SubDt = NULL, ApproverRemark= NULL ");
                                sb.Append(" From empmilestone inner join milestonemast ");
                                sb.Append(" on empmilestone.MM_ID = milestonemast.MM_ID inner join empinfo ");
                                sb.Append(" on empmilestone.emp_code=empinfo.emp_code ");
                                sb.Append(" where ME_flag=1 AND MileStoneMast.MM_DOCFLAG='Y' ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                // Oracle updates through an inline join view aliased t. The view
                                // selects the four milestone columns, and the SET clause after the
                                // closing parenthesis writes to them.
                                sb.Append(" UPDATE ( ");
                                sb.Append(" SELECT empmilestone.ME_DOCNAME, empmilestone.ME_COMPLETED, ");
                                sb.Append(" empmilestone.SubDt, empmilestone.ApproverRemark ");
                                sb.Append(" From empmilestone INNER JOIN milestonemast ");
                                sb.Append(" ON empmilestone.MM_ID = milestonemast.MM_ID inner join empinfo ");
                                sb.Append(" ON empmilestone.emp_code=empinfo.emp_code ");
                                sb.Append(" WHERE ME_flag=1 AND MileStoneMast.MM_DOCFLAG='Y' ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) t ");
                                sb.Append(" SET t.ME_DOCNAME=null ,t.ME_COMPLETED=null ,t.SubDt=null , ");
                                sb.Append(" t.ApproverRemark =null ");
                                break;
                            }
                        case 4: //MySQL
                            {
                                // MySQL names the joined tables directly after UPDATE and
                                // qualifies every assigned column with empmilestone, with the
                                // WHERE clause placed after SET.
                                sb.Append(" UPDATE empmilestone inner join milestonemast ");
                                sb.Append(" on empmilestone.MM_ID = milestonemast.MM_ID inner join empinfo ");
                                sb.Append(" on empmilestone.emp_code=empinfo.emp_code ");
                                sb.Append(" SET empmilestone.ME_DOCNAME = NULL, empmilestone.ME_COMPLETED = 'N', ");
                                sb.Append(" empmilestone.SubDt = NULL, empmilestone.ApproverRemark= NULL ");
                                sb.Append(" where ME_flag=1 AND MileStoneMast.MM_DOCFLAG='Y' ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                    }
                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);

                    #endregion
                }


                // Whatever modules were chosen, this statement always runs. It nulls the
                // agreement, submission and approval columns of Empuserlogin for every matched
                // employee.
                sb.Clear();
                objCommand.Parameters.Clear();

                switch (BraneBex.GDatabaseType)
                {
                    case 2: //Sql Server 
                        {
                            // The SQL Server form uses UPDATE ... FROM with the join, so only
                            // Empuserlogin rows whose emp_code matches a filtered empinfo row are
                            // reset.
                            sb.Append(" Update Empuserlogin set CheckAgree=null,AgreeDate=null, ");
                            sb.Append(" SubmitDetails=null,SubmitDate=null, ");
                            sb.Append(" emp_code_Apr=null,ApproveDate=null, ");
                            sb.Append(" ApproveStatus=null,Appr_Remark=null ");
                            sb.Append(" FROM Empuserlogin inner join empinfo ");
                            sb.Append(" on Empuserlogin.emp_code=empinfo.emp_code ");
                            sb.Append(" where 1=1 ");
                            GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                            sb.Append(mfilter);
                            break;
                        }
                    case 3: //Oracle
                        {
                            // Oracle again updates through a parenthesised join view aliased t.
                            // All eight columns must appear in the view's SELECT list, or the SET
                            // clause cannot reach them.
                            sb.Append(" UPDATE ");
                            sb.Append(" ( ");
                            sb.Append(" SELECT Empuserlogin.CheckAgree ,Empuserlogin.AgreeDate ,Empuserlogin.SubmitDetails ,Empuserlogin.SubmitDate , ");
                            sb.Append(" Empuserlogin.emp_code_Apr ,Empuserlogin.ApproveDate ,Empuserlogin.ApproveStatus ,Empuserlogin.Appr_Remark ");
                            sb.Append(" FROM Empuserlogin INNER JOIN empinfo ");
                            sb.Append(" on Empuserlogin.emp_code=empinfo.emp_code ");
                            sb.Append(" WHERE 1=1 ");
                            GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                            sb.Append(mfilter);
                            sb.Append(" ) t ");
                            sb.Append(" SET t.CheckAgree=null ,t.AgreeDate=null ,t.SubmitDetails=null , ");
                            sb.Append(" t.SubmitDate =null,t.emp_code_Apr =null ");
                            sb.Append(" ,t.ApproveDate=null ,t.ApproveStatus =null,t.Appr_Remark=null ");
                            break;
                        }
                    case 4: //MySQL
                        {
                            sb.Append(" Update Empuserlogin inner join empinfo ");
                            sb.Append(" on Empuserlogin.emp_code=empinfo.emp_code ");
                            sb.Append(" set Empuserlogin.CheckAgree=null,Empuserlogin.AgreeDate=null, ");
                            sb.Append(" Empuserlogin.SubmitDetails=null,Empuserlogin.SubmitDate=null, ");
                            sb.Append(" Empuserlogin.emp_code_Apr=null,Empuserlogin.ApproveDate=null, ");
                            sb.Append(" Empuserlogin.ApproveStatus=null,Empuserlogin.Appr_Remark=null ");
                            sb.Append(" where 1=1 ");
                            GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                            sb.Append(mfilter);
                            break;
                        }
                }
                objCommand.CommandText = sb.ToString();
                objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);


                //Email and SMS 
                #region Email and SMS
                sb.Clear();
                objCommand.Parameters.Clear();
                // Recipients are read inside the transaction, after the deletes and before the
                // commit. Only employees with a matching empuserlogin row are returned, ordered by
                // emp_name.
                sb.Append(" SELECT emp_t_code, EMAIL, MOB_TEL, empinfo.emp_name FROM Empinfo ");
                sb.Append(" INNER JOIN empuserlogin on Empinfo.emp_code= empuserlogin.emp_code ");
                sb.Append(" WHERE 1=1 ");
                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                sb.Append(mfilter);
                sb.Append(" ORDER BY emp_name ");
                objCommand.CommandText = sb.ToString();
                // TransDataSet runs the query on the same transaction, so it uses the same
                // connection as the uncommitted changes. The first table of the result drives all
                // notifications after the commit.
                DataSet objMailDs = objTrans.TransDataSet(objCommand.CommandText, objCommand.Parameters);
                sb.Clear();
                objCommand.Parameters.Clear();
                // This UPDATE has no join, so any column that mfilter or the status condition
                // refers to must resolve against empinfo alone. A filter that names another table
                // works in the joined statements but fails here.
                sb.Append(" update empinfo set webflag=0 where 1=1 ");
                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                sb.Append(mfilter);
                objCommand.CommandText = sb.ToString();
                objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
              
                //Update Onboard_Status of EmpInfo_Onboard
                if (bOnboard == true)
                {
                    // This block runs only when both setup flags are "Y". It sets Onboard_Status
                    // to 1 on the EmpInfo_Onboard rows whose Onboard_EmpCode matches a filtered
                    // employee.
                    sb.Clear();
                    objCommand.Parameters.Clear();
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //Sql Server 
                            {
                                sb.Append(" Update EmpInfo_Onboard set Onboard_Status = 1 ");
                                sb.Append(" FROM EmpInfo_Onboard inner join empinfo ");
                                sb.Append(" on EmpInfo_Onboard.Onboard_EmpCode = empinfo.emp_code ");
                                sb.Append(" where 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                        case 3: //Oracle
                            {
                                // As in the other Oracle updates, the status column is exposed
                                // through a join view aliased t and assigned after the closing
                                // parenthesis.
                                sb.Append(" UPDATE ");
                                sb.Append(" ( ");
                                sb.Append(" SELECT EmpInfo_Onboard.Onboard_Status ");
                                sb.Append(" FROM EmpInfo_Onboard INNER JOIN empinfo ");
                                sb.Append(" on EmpInfo_Onboard.Onboard_EmpCode = empinfo.emp_code ");
                                sb.Append(" WHERE 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                sb.Append(" ) t ");
                                sb.Append(" SET t.Onboard_Status=1 ");
                                break;
                            }
                        case 4: //MySQL
                            {
                                sb.Append(" Update EmpInfo_Onboard inner join empinfo ");
                                sb.Append(" on EmpInfo_Onboard.Onboard_EmpCode = empinfo.emp_code ");
                                sb.Append(" set EmpInfo_Onboard.Onboard_Status = 1 ");
                                sb.Append(" where 1=1 ");
                                GlobalFunctions.SetEmployeeStatus(ref objCommand, ref sb, strEmpStatus, "empinfo");
                                sb.Append(mfilter);
                                break;
                            }
                    }

                    objCommand.CommandText = sb.ToString();
                    objTrans.ExecTrans(objCommand.CommandText, objCommand.Parameters);
                }
                // All statements become permanent together at this point. Nothing below it writes
                // to the database.
                objTrans.CommitTrans(true);
                // From here on, an exception no longer triggers a rollback. The catch block uses
                // this flag to return true for work that has already been committed.
                committed = true;
                string strEMail = "";
                string strMessage = "";
                if (objMailDs != null)
                {
                    // pCount is assigned only when at least one recipient was found. With an empty
                    // result or a null data set, it keeps the value the caller passed in.
                    if (objMailDs.Tables[0].Rows.Count > 0)
                    {
                        pCount = Convert.ToString(objMailDs.Tables[0].Rows.Count);
                        // Each employee is notified in turn. A failure while sending an email or
                        // SMS leaves this loop through the outer catch, so later employees get no
                        // message, yet the method still returns true because the data was
                        // committed.
                        for (int iCount = 0; iCount < objMailDs.Tables[0].Rows.Count; iCount++)
                        {


                            string sMessage = String.Empty;
                            // A new Page and a new SpineEssData are created for every recipient.
                            // The ModuleKey session value is validated on each pass before the
                            // isSaasClient and EnableWhatsAPP flags are read.
                            Page page = new Page();
                            string destinationNumber = "";
                            // "%0a" is the percent-encoded line feed. It separates the two
                            // sentences only in the WhatsApp text, and the email and SMS bodies do
                            // not use it.
                            string LineBreak = "%0a";
                            SpineEssData.SpineEssData sed = new SpineEssData.SpineEssData();
                            sed.ValidateEssKey(System.Convert.ToString(page.Session["ModuleKey"]));
                            //Email and SMS-Start
                            strMessage = " Your Onboard process has been Re-initiated by HR.";
                            strMessage += "To login in HRMS portal you will required to complete Onboard formalities.";
                            // The email body is built from the fixed message and the setup's
                            // MailUrl, then sent from AdminEmailAdd to the EMAIL column of the
                            // current row.
                            strEMail = TorriTix.GlobalFunctions.GetEmailTemplate("Re-initiate Onboard process", "", strMessage, objPmail.MailUrl, "", "", "", "");
                            TorriTix.GlobalFunctions.SendEMail(objPmail.AdminEmailAdd, System.Convert.ToString(objMailDs.Tables[0].Rows[iCount]["EMAIL"]), "Re-initiate Onboard process ", strEMail, true);
                            // strMessage is overwritten with the SMS-wrapped text. This does not
                            // carry over to the next recipient, because the message is assigned
                            // again at the start of each pass. A null MailUrl becomes an empty
                            // string before it is trimmed.
                            strMessage = TorriTix.GlobalFunctions.GetSMSTemplate(System.Convert.ToString(objPmail.MailUrl ?? "").Trim(), strMessage);
                            TorriTix.GlobalFunctions.SendSMS(objPmail.SMSUrl, objPmail.SMSSender, objPmail.SMSUserId, objPmail.SMSPassword, System.Convert.ToString(objMailDs.Tables[0].Rows[iCount]["MOB_TEL"]), strMessage);
                            // Only the WhatsApp send is wrapped in its own try. Any exception from
                            // it is discarded and the loop moves on to the next recipient, unlike
                            // email and SMS failures.
                            try
                            {
                                if (sed.isSaasClient)
                                {
                                    if (sed.EnableWhatsAPP)
                                    {
                                        sMessage = " Your Onboard process has been Re-initiated by HR." + LineBreak + "To login in HRMS portal you will required to complete Onboard formalities.";
                                        destinationNumber = System.Convert.ToString(objMailDs.Tables[0].Rows[iCount]["MOB_TEL"]);
                                        sed.SendWhatsAPP(sMessage, destinationNumber, "YOUR_WHATSAPP_SENDER_ID");
                                    }
                                }
                            }
                            catch (Exception) { }

                        }
                    }
                }
                #endregion
                // Returns true once the commit and the notification loop have both finished.
                return true;
            }
            catch (Exception)
            {
                // A failure before the commit rolls back every statement issued since BeginTrans,
                // so none of the selected modules are partly cleared.
                if (!committed)
                    objTrans.RollbackTrans(true);
                // Returns false when the work was rolled back. Returns true when the failure came
                // only from the notifications after the commit.
                return committed;

            }
        }
        #endregion
    }
}
