/*
 * Runs the web application's in-place database upgrade. StartApplicationUpgrade reads the stored
 * web version and upgrade number from user_info, decides whether an upgrade may run and where it
 * starts, and passes that number to UpgradeApplication. UpgradeApplication calls one UpgradeWebNNN
 * method per version in ascending order; each returns the version it reached or -1. UpgradeWeb608
 * applies the 6.0.8 schema changes and records the new version. On failure the stored version is
 * written back, and the outcome is logged. The methods share the fields sb, mCmd1, objDB, dt and
 * ds, so every statement rebuilds the command text and clears parameters first.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Web;
using Microsoft.VisualBasic;
using PelriZa;
using WebConnection;
using SpineEssData;

namespace SpineWorkFlow
{
    //<summary>
    //Class for Internal Web Upgrade
    //</summary>

    public partial class WebUpgrade
    {
        //<summary>
        //function for Internal Web Upgrade for WebVersion 6.0.8
        //</summary>
        public int UpgradeWeb608(ref string errMsg, string Previous_MajorVer)
        {
            // Returns 608 when every step completes and the version row is written, or -1
            // otherwise. errMsg is filled only when the version write fails or an exception
            // escapes, so a -1 from the Azure AD step leaves it empty. Each DDL or update
            // statement has its own empty catch. An existing column, table or constraint therefore
            // does not stop the run, which lets the whole method run again after a partial
            // failure.
            try
            {
                string WebVersion = "6.0.8";
                // "6.0.8" becomes "608" once the dots are removed, giving 608, the number
                // UpgradeApplication compares with latestMajor_webversion.
                int MajorWebVer = Convert.ToInt32((WebVersion).Replace(".", ""));
                bool UpgradeSuccessApi = true;
                // Stored in user_info.upgradeno by UpdateUser_Info. StartApplicationUpgrade
                // compares the stored value with latestMinor_webversion to decide whether the
                // current major's step must run again.
                int MinorWebVer = 6804; //latest minor version 6.8.0.4

                //Update AP Key
                SpineEssData.SpineEssData objEssData = new SpineEssData.SpineEssData();
                // Reads ModuleKey from the current session, so the method needs a live HTTP
                // request. Outside one, HttpContext.Current is null, and the resulting exception
                // reaches the outer catch and returns -1.
                objEssData.ValidateEssKey(Convert.ToString(HttpContext.Current.Session["ModuleKey"]));

                errMsg = string.Empty;
                // Only SQL Server and Oracle have branches. For any other database type no schema
                // change runs, and the method goes straight to the Azure AD step and the version
                // write.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        // sb and mCmd1 are cleared and reused here, not created, so they must be
                        // non-null on entry. A null field throws into the outer catch.
                        // UpdateUser_Info is one shown method that creates sb and refills mCmd1.
                        sb.Clear();
                        // The new column goes into both tables first because the rename check, the
                        // copy from the 2425 column and the default of 1 below all depend on it.
                        sb.Append(" alter table dbo.EmpFlagSett_req add TaxRegime_2526 tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }
                        sb.Clear();
                        sb.Append(" alter table dbo.EmpUserLogin add TaxRegime_2526 tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        // Looks for the new control name first, so the rename below happens only
                        // once. On a rerun the row already exists and nothing is renamed.
                        sb.Append(" select * from dbo.controlmast where controlname='TaxRegime_2526' and Moduleid=17 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();                            
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            // A null table and an empty one both mean no row has the new name yet.
                            // Module 17's row with the 2425 name is then renamed in place, not
                            // copied. If the select itself throws, the rename is skipped and the
                            // method carries on.
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" update dbo.ControlMast set ControlName='TaxRegime_2526' where Moduleid=17 and ControlName='Taxregime_2425' ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception)
                                {
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }
                        sb.Clear();
                        // Copies the 2425 regime value into the new column only for rows with
                        // ApproveFlag 'P' that have no 2526 value yet. Running it again never
                        // overwrites a value set after the first run.
                        sb.Append(" Update EmpflagSett_req Set TaxRegime_2526 = Taxregime_2425 Where ApproveFlag = 'P' And TaxRegime_2526 Is Null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }
                        sb.Clear();
                        // Logins with no 2526 value default to 1; rows that already hold a value
                        // keep it.
                        sb.Append(" Update dbo.EmpUserLogin Set TaxRegime_2526 = 1 Where TaxRegime_2526 Is Null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table dbo.CompPolicyDocs add   IsEmpAccRequire tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }
                        sb.Clear();
                        // Backfills existing documents with 0 once the column exists; rows already
                        // set keep their value.
                        sb.Append(" update dbo.CompPolicyDocs set IsEmpAccRequire=0 where IsEmpAccRequire is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }
                        sb.Clear();
                        // The table is created without a key, and the next statement adds the
                        // primary key on srno. On a rerun both statements fail on the existing
                        // objects, and both errors are ignored.
                        sb.Append(" Create Table dbo.PolicyDocAcceptance ( ");
                        sb.Append(" srno Int Not Null,  ");
                        sb.Append(" emp_code Int Not Null,  ");
                        sb.Append(" docId Int Not Null,  ");
                        sb.Append(" ipaddress	nvarchar(25) Null, ");
                        sb.Append(" AccDatetime	datetime Not Null, ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" Alter Table dbo.PolicyDocAcceptance Add Constraint pk_PolicyDocAcceptance Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" Alter table dbo.ConfRequestTrans add   AprConfDocname nvarchar(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        // The same document-name column is added to the web and the mobile expense
                        // tables, so both stay in step.
                        sb.Append(" alter table dbo.TravelExpenseTrans add VouchPayBillDoc nvarchar(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table dbo.MobTravelExpenseTrans add VouchPayBillDoc nvarchar(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        // Widens IsPromot to a 50-character Unicode string. SQL Server uses ALTER
                        // COLUMN here, where the Oracle branch uses MODIFY.
                        sb.Append(" Alter table dbo.PastAppraisalInfo Alter Column IsPromot Nvarchar(50) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        break;
                    // Same sequence as the SQL Server branch in Oracle types: Number(3) for the
                    // tinyint flags, Number(10) for int, varchar2 for nvarchar and date for
                    // datetime, with no dbo schema prefix.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Clear();
                        sb.Append(" alter table EmpFlagSett_req add TaxRegime_2526 Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }
                        sb.Clear();
                        sb.Append(" alter table EmpUserLogin add TaxRegime_2526 Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        // Same check-then-rename as the SQL Server branch, so module 17's control
                        // is renamed only when no row has the new name.
                        sb.Append(" select * from controlmast where controlname='TaxRegime_2526' and Moduleid=17 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" update ControlMast set ControlName='TaxRegime_2526' where Moduleid=17 and ControlName='TaxRegime_2425' ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception)
                                {
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }
                        sb.Clear();
                        sb.Append(" Update EmpflagSett_req Set TaxRegime_2526 = Taxregime_2425 Where ApproveFlag = 'P' And TaxRegime_2526 Is Null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }
                        sb.Clear();
                        sb.Append(" Update EmpUserLogin Set TaxRegime_2526 = 1 Where TaxRegime_2526 Is Null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table EmpFlagSett_req add TaxRegime_2526 Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table CompPolicyDocs add   IsEmpAccRequire Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" update CompPolicyDocs set IsEmpAccRequire=0 where IsEmpAccRequire is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" Create Table PolicyDocAcceptance ( ");
                        sb.Append(" srno Number(10) Not Null,  ");
                        sb.Append(" emp_code Number(10) Not Null,  ");
                        sb.Append(" docId Number(10) Not Null,  ");
                        sb.Append(" ipaddress	varchar2(25) Null, ");
                        sb.Append(" AccDatetime	date  Not Null ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" Alter Table PolicyDocAcceptance Add Constraint pk_PolicyDocAcceptance Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" Alter table ConfRequestTrans add   AprConfDocname varchar2(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table TravelExpenseTrans add VouchPayBillDoc varchar2(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table MobTravelExpenseTrans add VouchPayBillDoc varchar2(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        sb.Clear();
                        // MODIFY is Oracle's form for changing an existing column's type.
                        sb.Append(" Alter table PastAppraisalInfo Modify IsPromot varchar2(50) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                        }

                        break;
                }


                //Actual web version modify table
                if (!UpgradeDbadminForGoogleAzureAD())
                {
                    // When this step fails, the method returns -1 before the version is recorded.
                    // UpgradeApplication then resets the stored version to its previous value.
                    UpgradeSuccessApi = false;
                }

                if (UpgradeSuccessApi == false)
                {
                    return -1;
                }


                // The version row is written last, after the schema changes and the Azure AD step.
                // A failure before this point leaves the stored version untouched by this step.
                if (UpdateUser_Info(WebVersion, MinorWebVer))
                {
                    // Its result is ignored; it returns true even when its update fails.
                    UpdateUser_InfoForAPI(); //Update API version
                    // 608 tells UpgradeApplication this step finished. It then compares 608 with
                    // latestMajor_webversion to decide whether to stop or move on.
                    return MajorWebVer;
                }
                else
                {
                    errMsg = "Failed to update upgrade version.";
                    return -1;
                }
            }
            catch (Exception ex)
            {
                // Any exception that gets past the inner catches, such as one from a missing
                // session, ends the step with -1 and its message in errMsg.
                errMsg = ex.Message;
                return -1;
            }
        }

        #region "Update Web Version "

        //<summary>
        //function for update version in user info
        //</summary>
        public bool UpdateUser_Info(string WebVersion, int upgradeno)
        {

            // Writes the version string, upgrade number and today's date into user_info with no
            // WHERE clause, so every row in the table is updated. Returns false on any exception;
            // UpgradeWeb608 turns that into -1, and Reset_WebVer ignores it.
            try
            {
                // Refills the shared mCmd1 through BraneBex.GetCommand and replaces sb, so text or
                // parameters left by the caller are not carried into this update.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Update user_info set  WebVersion =?, upgradeno = ?, WebLastUpdate =? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OleDb binds ? placeholders by position, not by name. These parameters must be
                // added in the same order as WebVersion, upgradeno and WebLastUpdate appear in the
                // SQL.
                mCmd1.Parameters.Add("@WebVersion", OleDbType.VarChar);
                mCmd1.Parameters.Add("@upgradeno", OleDbType.Integer);
                mCmd1.Parameters.Add("@WebLastUpdate", OleDbType.DBDate);
                mCmd1.Parameters["@WebVersion"].Value = WebVersion;
                mCmd1.Parameters["@upgradeno"].Value = upgradeno;
                // DateTime.Now.Date drops the time, so only the calendar day of the upgrade is
                // stored.
                mCmd1.Parameters["@WebLastUpdate"].Value = DateTime.Now.Date;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        //<summary>
        ///function for update version in user info for API use
        //</summary>
        public bool UpdateUser_InfoForAPI()
        {
            // Writes latestMinor_daversion, latestMinor_darversion and latestMinor_edsversion into
            // every user_info row, using positional parameters in the SQL's order. Both the
            // success path and the catch return true, so a caller cannot tell from the result
            // whether the write happened.
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Update user_info set  da_upgradeno = ?, dar_upgradeno = ?, eds_upgradeno = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@da_upgradeno", OleDbType.Integer);
                mCmd1.Parameters.Add("@dar_upgradeno", OleDbType.Integer);
                mCmd1.Parameters.Add("@eds_upgradeno", OleDbType.Integer);
                mCmd1.Parameters["@da_upgradeno"].Value = latestMinor_daversion;
                mCmd1.Parameters["@dar_upgradeno"].Value = latestMinor_darversion;
                mCmd1.Parameters["@eds_upgradeno"].Value = latestMinor_edsversion;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return true;
            }
        }

        #endregion

        //<summary>
        //Start application internal upgrade
        //</summary>
        public bool StartApplicationUpgrade(int Emp_Code, string UserHostAddress, ref string errMsg, ref string successMsg)
        {
            // Returns true only when an upgrade ran and finished. Every other outcome returns
            // false with the reason in errMsg, except a null or empty user_info result, which
            // returns false with errMsg left empty.
            try
            {
                bool UpgradeSuccess = false;
                int StartWebVersion = 0;
                errMsg = string.Empty;
                ds = null;
                ds = Getuser_infoList();
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        int dbMajWebversion = 0, dbMinWebversion = 0;
                        string dbMajWebversionStr = string.Empty;
                        int Previous_MinorVer = 0;

                        // Only the first row is read. The stored version has its dots removed and
                        // goes through Conversion.Val, so "6.0.6" becomes 606, and text that is
                        // not numeric becomes 0 instead of throwing.
                        dbMajWebversion = Convert.ToInt32(Conversion.Val(Convert.ToString(ds.Tables[0].Rows[0]["WebVersion"]).Replace(".", "")));
                        dbMinWebversion = Convert.ToInt32(Conversion.Val(Convert.ToString((ds.Tables[0].Rows[0]["upgradeno"]))));
                        dbMajWebversionStr = Convert.ToString(ds.Tables[0].Rows[0]["WebVersion"]);
                        // Kept as the upgrade number to restore on failure. Convert.ToInt16 throws
                        // for values above 32767, which ends in the outer catch; 6804 fits.
                        Previous_MinorVer = Convert.ToInt16(Conversion.Val(Convert.ToString((ds.Tables[0].Rows[0]["upgradeno"]))));

                        // A stored major or upgrade number below the payroll minimums gives -1,
                        // which blocks the web upgrade until the desktop application has upgraded
                        // the database. This check comes first, so it wins even when the web
                        // version is also behind.
                        if (dbMajWebversion < payroll_MajorWebversion || (dbMinWebversion < payroll_MinorWebversion))//If false then give error to upgrade desktop version
                        {
                            StartWebVersion = -1;
                        }
                        else if (dbMajWebversion < latestMajor_webversion) //If it is not upgraded to latest major version
                        {
                            // Starting at the stored major reruns that version's step first. For
                            // example, with a stored "6.0.6" and a latestMajor_webversion of 608,
                            // the loop runs 606, then 607, then 608.
                            StartWebVersion = dbMajWebversion;
                        }
                        else if (dbMinWebversion < latestMinor_webversion) //If it is not upgraded to latest minor version
                        {
                            // When the major is already current but the upgrade number is behind,
                            // the current major's step runs again. For a stored "6.0.8", this
                            // reruns UpgradeWeb608, which rewrites upgradeno to 6804.
                            StartWebVersion = dbMajWebversion;
                        }

                        // StartWebVersion stays 0 when both stored numbers are at or above the
                        // latest ones. The "higher version" message below therefore also appears
                        // when the database is exactly current.
                        if (StartWebVersion < 0)
                        {
                            errMsg = "Please upgrade your Application from Desktop Payroll.";
                        }
                        else if (StartWebVersion > 0) //Upgrade Version
                        {
                            // dbMajWebversionStr is the raw stored string, so a failed upgrade
                            // restores the version text exactly as it was read.
                            if (UpgradeApplication(StartWebVersion, dbMajWebversionStr, Previous_MinorVer, ref errMsg))
                            {
                                UpgradeSuccess = true;
                                // This text is appended to the "Application upgraded by" message
                                // built in CreateLogs, so it needs the leading space.
                                CreateLogs(" successfully.", Emp_Code, UserHostAddress);
                                successMsg = "Software upgraded successfully";
                            }
                            else
                            {
                                CreateLogs("  Unsuccessful.", Emp_Code, UserHostAddress);
                            }
                        }
                        else if (StartWebVersion == 0)//Under upgrade
                        {
                            errMsg = "Your Application database is upgraded with higher version.";
                        }
                    }
                }
                return UpgradeSuccess;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        //<summary>
        //Page Upgrade Based on versions
        //</summary>

        private bool UpgradeApplication(int pWebVersion, string Previous_MajorVer, int Previous_MinorVer, ref string errMsg)
        {
            // Runs version steps upward from pWebVersion until one fails or the reached number is
            // at least latestMajor_webversion; each step returns the version it completed or -1.
            // Success needs the loop to stop exactly on latestMajor_webversion and the menu update
            // to succeed. Otherwise the stored version and upgrade number go back to the values
            // read before the upgrade, while schema changes already made stay in place.
            try
            {
                bool UpgradeSuccess = false;
                int UpgradeDoneNo = pWebVersion;
                errMsg = string.Empty;
                while (true)
                {
                    // StartApplicationUpgrade only passes positive numbers. A zero or negative
                    // start exits at once with an error instead of looping.
                    if (UpgradeDoneNo <= 0)
                    {
                        errMsg = "Invalid Web version found.";
                        break;
                    }

                    // A number with no case leaves UpgradeDoneNo unchanged, so the loop just moves
                    // on by one to the next number and checks again.
                    switch (UpgradeDoneNo)
                    {
                        case 412:
                            UpgradeDoneNo = UpgradeWeb412(ref errMsg);
                            break;
                        case 500:
                            UpgradeDoneNo = UpgradeWeb50(ref errMsg);
                            break;
                        case 501:
                            UpgradeDoneNo = UpgradeWeb501(ref errMsg);
                            break;
                        case 600:
                            UpgradeDoneNo = UpgradeWeb600(ref errMsg);
                            break;
                        case 601:
                            UpgradeDoneNo = UpgradeWeb601(ref errMsg);
                            break;
                        case 602:
                            UpgradeDoneNo = UpgradeWeb602(ref errMsg, Previous_MajorVer);
                            break;
                        case 603:
                            UpgradeDoneNo = UpgradeWeb603(ref errMsg, Previous_MajorVer);
                            break;
                        case 604:
                            UpgradeDoneNo = UpgradeWeb604(ref errMsg, Previous_MajorVer);
                            break;
                        case 605:
                            UpgradeDoneNo = UpgradeWeb605(ref errMsg, Previous_MajorVer);
                            break;
                        case 606:
                            UpgradeDoneNo = UpgradeWeb606(ref errMsg, Previous_MajorVer);
                            break;
                        case 607:
                            UpgradeDoneNo = UpgradeWeb607(ref errMsg, Previous_MajorVer);
                            break;
                        case 608:
                            UpgradeDoneNo = UpgradeWeb608(ref errMsg, Previous_MajorVer);
                            break;
                    }

                    // A -1 from a step ends the loop with that step's message prefixed. errMsg
                    // holds only the failing step's text because it is cleared after each
                    // successful step.
                    if (UpgradeDoneNo < 0)
                    {
                        errMsg = "Some error occured while upgrading application, " + errMsg;
                        break;
                    }

                    // Uses >= so the loop also stops if a step returns a number past the latest
                    // one; success below still needs an exact match.
                    if (UpgradeDoneNo >= latestMajor_webversion)
                    {
                        break;
                    }
                    // For example, after UpgradeWeb412 returns 412 the next number is 413, which
                    // JumpUpgradeNo moves to 500. A step that returns its own number, as
                    // UpgradeWeb608 returns 608, is followed by the next version.
                    UpgradeDoneNo = UpgradeDoneNo + 1;

                    JumpUpgradeNo(ref UpgradeDoneNo);
                    // Cleared so a successful step's message does not carry into the next step's
                    // failure text.
                    errMsg = string.Empty;
                }

                if (UpgradeDoneNo == latestMajor_webversion)
                {
                    UpgradeSuccess = true;
                }
                //If UpgradeSuccess true then check error at upgrading menu 
                if (UpgradeSuccess)
                {
                    // Updatemenu_info runs only after all version steps succeed. If it fails, the
                    // upgrade counts as failed and the version is reset.
                    if (!Updatemenu_info())
                    {
                        errMsg = "Some error occured while upgrading application, failed to upgrade menu. ";
                        UpgradeSuccess = false;
                    }
                }

                if (UpgradeSuccess == false)
                {
                    // Restores the previous version string and upgrade number; tables and columns
                    // already added stay in place. UpgradeWeb608 can run again over them because
                    // each of its statements ignores its own error.
                    Reset_WebVer(Previous_MajorVer, Previous_MinorVer);
                }
                return UpgradeSuccess;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                // The same reset runs on an unexpected exception, so the stored version goes back
                // to what it was before the run.
                Reset_WebVer(Previous_MajorVer, Previous_MinorVer);
                return false;
            }
        }

        private void Reset_WebVer(string Previous_MajorVer, int Previous_MinorVer)
        {
            // Reuses UpdateUser_Info, so the restore also sets WebLastUpdate to today. Its false
            // result and any exception are ignored, so a failed restore gives no signal.
            try
            {
                UpdateUser_Info(Previous_MajorVer, Previous_MinorVer);
            }
            catch (Exception ex)
            {
            }
        }

        private void JumpUpgradeNo(ref int UpgradeDoneNo)
        {
            // The switch in UpgradeApplication has no case for 413 or 502. Those numbers are moved
            // to the first step of the next series, 500 and 600. Every other number passes through
            // unchanged.
            switch (UpgradeDoneNo)
            {
                case 413:
                    UpgradeDoneNo = 500;
                    break;
                case 502:
                    UpgradeDoneNo = 600;
                    break;
            }
        }

        //<summary>
        //Create Logs of Web Upgrade
        //</summary>
        private void CreateLogs(string AppUpgradedMsg, int Emp_Code, string UserHostAddress)
        {
            // Builds a settings-log table through TorriTix.GlobalFunctions and adds one entry with
            // the user's EmpName and EmpTCode from the session plus the outcome text. Each row
            // whose newValue is set is then saved as a UserWebLog record. Any exception is
            // swallowed, so logging does not affect the upgrade result.
            try
            {
                System.Data.DataTable dt = TorriTix.GlobalFunctions.CreateSettingsLogTable("Admin", "Admin --> Application Upgradation ");
                TorriTix.GlobalFunctions.InsertUpdateDt(dt, "Application upgraded by " + Convert.ToString(HttpContext.Current.Session["EmpName"]) + " - " +
                            Convert.ToString(HttpContext.Current.Session["EmpTCode"]) + AppUpgradedMsg, "Upgrade Web Version", "Upgraded", "C", "2");

                if (dt != null)
                {
                    // DataTable.Select returns an empty array, not null, when no row matches, so
                    // the loop then does nothing.
                    System.Data.DataRow[] rows_set = dt.Select("newValue IS NOT NULL");
                    if (rows_set != null)
                    {
                        // One UserWebLog object is reused for every row. Each field is overwritten
                        // before saveUserWebLog is called.
                        WebConnection.UserWebLog UserWebLogData = new WebConnection.UserWebLog();

                        for (int i = 0; i < rows_set.Length; i++)
                        {
                            UserWebLogData.LogDesc = Convert.ToString(rows_set[i]["LogDesc"]);
                            UserWebLogData.TopMenuName = Convert.ToString(rows_set[i]["TopMenuName"]);
                            UserWebLogData.ModuleName = Convert.ToString(rows_set[i]["ModuleName"]);
                            UserWebLogData.Emp_code = Emp_Code;
                            UserWebLogData.UserType = 2;
                            UserWebLogData.LogDate = TorriTix.GlobalFunctions.getDateTimeNow();
                            // ActionId goes through Conversion.Val, so a missing or non-numeric
                            // value becomes 0 instead of throwing.
                            UserWebLogData.ActionId = Convert.ToInt32(Conversion.Val(Convert.ToString(rows_set[i]["ActionId"])));
                            UserWebLogData.UserIP = UserHostAddress;
                            UserWebLogData.saveUserWebLog(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
