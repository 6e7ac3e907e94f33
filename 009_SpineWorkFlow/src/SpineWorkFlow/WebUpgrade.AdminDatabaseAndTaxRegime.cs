/*
 * Brings the admin and application databases up to the schema and seed data that later code reads.
 * Each step sends a probe query and then decides whether to insert a row, create a table, add and
 * copy a column, or rename a control. SQL Server and Oracle take separate branches with their own
 * column types and `dbo.` prefixes. All methods share the class fields `sb`, `mCmd1`, `dt`,
 * `objDB` and `objDBAdmin`, so every statement first rebuilds `sb`, copies it into
 * `mCmd1.CommandText` and clears the parameters. Almost every failure is caught and ignored, so
 * one step failing does not stop the steps after it.
 */
#region "USING"

using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Text;
using Microsoft.VisualBasic;
using PelriZa;
using WebConnection;

#endregion

namespace SpineWorkFlow
{
    #region "CLASS UPGRADE"

    public partial class WebUpgrade
    {
        #region "METHOD UPGRADEDBADMIN"

        /// <summary>
        /// Makes sure `websetup` holds three SpineUtility image-path settings, inserting each with
        /// its default file name only when no row for that `SetupType` exists yet. Running it again
        /// inserts nothing. The three blocks are independent: a failure in one is caught and the
        /// next block still runs. It returns nothing, so callers cannot tell whether any insert
        /// happened.
        /// </summary>
        public void UpgradeDbadmin()
        {
            // A local `DataSet` that hides the shared `dt` field, so this method never changes the
            // table that other methods leave in `dt`.
            DataSet dt = null;
            // Every query in this method goes to the admin database through the provider named by
            // `GAdminProvider`, not through `objDB`.
            objDBAdmin = PelriZa.Factory.GalroNor.CreateFactory(BraneBex.GAdminProvider);
            sb.Clear();
            // This probe only decides whether the row exists; the value it returns is never read.
            sb.Append(" select SetupValue from websetup where SetupType='SUtilBirthImgPath' ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            try
            {
                dt = new DataSet();
                // The `new DataSet()` on the line before is replaced at once by this result, so
                // only the returned set matters.
                dt = objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (!(dt == null))
                {
                    // No rows means the setting is missing. If the result has no tables at all,
                    // `Tables[0]` throws, the outer catch handles it, and nothing is inserted.
                    if (dt.Tables[0].Rows.Count == 0)
                    {
                        sb.Clear();
                        // The `DisplayValue` of 'SpineUtility' groups these three settings; the
                        // literal values are fixed and take no parameters.
                        sb.Append(" Insert into websetup (SetupType,SetupValue,DisplayValue) values ('SUtilBirthImgPath','BDayImg.jpg','SpineUtility') ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        // This inner try keeps a failed insert from reaching the outer catch,
                        // which would swallow it anyway; in both cases the method moves on to the
                        // next setting.
                        try
                        {
                            objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Same check-then-insert pattern for the second image path. It reuses `sb` and
            // `mCmd1`, so the clear and reassignment must come before the new text is set.
            sb.Clear();
            sb.Append(" select SetupValue from websetup where SetupType='SUtilAnnirImgPath' ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            try
            {
                dt = new DataSet();
                dt = objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (!(dt == null))
                {
                    if (dt.Tables[0].Rows.Count == 0)
                    {
                        sb.Clear();
                        sb.Append(" Insert into websetup (SetupType,SetupValue,DisplayValue) values ('SUtilAnnirImgPath','MarriageImg.jpg','SpineUtility') ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Third and last image-path setting, handled exactly like the first two.
            sb.Clear();
            sb.Append(" select SetupValue from websetup where SetupType='SUtilW_AnnirImgPath' ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            try
            {
                dt = new DataSet();
                dt = objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (!(dt == null))
                {
                    if (dt.Tables[0].Rows.Count == 0)
                    {
                        sb.Clear();
                        sb.Append(" Insert into websetup (SetupType,SetupValue,DisplayValue) values ('SUtilW_AnnirImgPath','WorkAnniImg.jpg','SpineUtility') ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Creates the four configuration tables `AuthenticationConfig`, `SMTPConfig`, `SMSConfig`
        /// and `MobileStdSetting` in the admin database when they are missing. It then calls the
        /// two save methods to fill them. It returns true when the whole sequence finishes without
        /// an exception escaping. It returns false only when something outside the per-table
        /// catches throws, such as the two save calls. An unknown database type skips table
        /// creation but still runs the saves.
        /// </summary>
        public bool UpgradeDbadminForGoogleAzureAD()
        {
            Boolean mResult = false;
            // Same admin-provider factory as `UpgradeDbadmin`; it is created before the try, so a
            // failure here is thrown to the caller instead of returning false.
            objDBAdmin = PelriZa.Factory.GalroNor.CreateFactory(WebConnection.BraneBex.GAdminProvider);
            try
            {
                // `GDatabaseType` is compared with the integer values of `GetDatabaseType`; each
                // branch issues the same four checks with dialect-specific DDL.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    // SQL Server branch: table names carry the `dbo.` schema and the types are
                    // `nvarchar`, `int`, `tinyint` and `datetime`.
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        //Google OAuth service credential
                        sb.Clear();
                        // Selecting one known column doubles as an existence test: any exception
                        // from this select, whether the table or the column is missing, is read as
                        // "table absent".
                        sb.Append(" select GoogleClientId from dbo.AuthenticationConfig ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        }
                        catch (Exception ex)
                        {
                            // Reaching this point means the probe failed, so the whole table is
                            // built here. Only the Google and Azure AD credential columns and a
                            // timestamp exist; there are no keys or constraints.
                            sb.Clear();
                            sb.Append(" create table dbo.AuthenticationConfig ");
                            sb.Append(" ( ");
                            sb.Append(" GoogleClientId nvarchar(255), ");
                            sb.Append(" GoogleClientSecret nvarchar(255), ");
                            sb.Append(" GoogleRedirectUrl nvarchar(255), ");
                            sb.Append(" GoogleRedirectUrlForMobile nvarchar(255), ");
                            sb.Append(" AzureADTenantId nvarchar(255), ");
                            sb.Append(" AzureADClientId nvarchar(255), ");
                            sb.Append(" AzureADClientSecret nvarchar(255), ");
                            sb.Append(" AzureADRedirectUrl nvarchar(255), ");
                            sb.Append(" AzureADRedirectLogoutUrl nvarchar(255), ");
                            sb.Append(" AzureADRedirectUrlForMobile nvarchar(255), ");
                            sb.Append(" AzureADRedirectLogoutUrlForMobile nvarchar(255), ");
                            sb.Append(" LastModifiedDate datetime ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            // If the create fails, for example because the table does exist but
                            // the probe failed for another reason, the error is ignored and the
                            // next table is checked.
                            try
                            {
                                objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception ex1) { }
                        }

                        //SMTP Configuration
                        sb.Clear();
                        // SMTP probe uses `Host`; the same rule applies, so a table that exists
                        // without a `Host` column triggers a create that then fails and is
                        // ignored.
                        sb.Append(" select Host from dbo.SMTPConfig ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        }
                        catch (Exception ex)
                        {
                            // `EnableSSL` is stored as `tinyint`, while `EnableTLS12` is a
                            // 10-character string, so code reading these two columns has to handle
                            // different types.
                            sb.Clear();
                            sb.Append(" create table dbo.SMTPConfig ");
                            sb.Append(" ( ");
                            sb.Append(" Host nvarchar(100), ");
                            sb.Append(" Port int, ");
                            sb.Append(" UserName nvarchar(100), ");
                            sb.Append(" Password nvarchar(150), ");
                            sb.Append(" EnableSSL tinyint, ");
                            sb.Append(" LastModifiedDate datetime, ");
                            sb.Append(" EnableTLS12 nvarchar(10) ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception ex1) { }
                        }

                        //SMS Configuration
                        sb.Clear();
                        // SMS settings table probe; `SMSUrl` is the column checked.
                        sb.Append(" select SMSUrl from dbo.SMSConfig ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        }
                        catch (Exception ex)
                        {
                            // Each gateway field is stored as a `...Par`/`...Val` pair, a
                            // parameter name and its value. `MobPar`, `MsgPar` and `MobNoPrePar`
                            // have only the name part.
                            sb.Clear();
                            sb.Append(" create table dbo.SMSConfig ");
                            sb.Append(" ( ");
                            sb.Append(" SMSUrl nvarchar(200),  ");
                            sb.Append(" SenderIdPar nvarchar(100), ");
                            sb.Append(" SenderIdVal nvarchar(100), ");
                            sb.Append(" UserIdPar nvarchar(100), ");
                            sb.Append(" UserIdVal nvarchar(100), ");
                            sb.Append(" PassPar nvarchar(100), ");
                            sb.Append(" PassVal nvarchar(100), ");
                            sb.Append(" MobPar nvarchar(100), ");
                            sb.Append(" MsgPar nvarchar(100), ");
                            sb.Append(" MobNoPrePar nvarchar(100), ");
                            sb.Append(" LastModifiedDate datetime ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {

                                objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception ex1) { }
                        }
                        //To check table has been Created or NOT
                        //if not have been Created, then Create MobileStdSetting
                        sb.Clear();
                        // Fourth and last table in this branch, probed through
                        // `LocationKeyVendor`.
                        sb.Append(" select LocationKeyVendor from dbo.MobileStdSetting ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        }
                        catch (Exception ex)
                        {
                            // Only two settings columns plus the timestamp; `LocationKeyVendor` is
                            // wider than `GeoAPI`.
                            sb.Clear();
                            sb.Append(" create table dbo.MobileStdSetting ");
                            sb.Append(" ( ");
                            sb.Append(" LocationKeyVendor nvarchar(200),  ");
                            sb.Append(" GeoAPI nvarchar(255), ");
                            sb.Append(" LastModifiedDate datetime ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception ex1) { }
                        }


                        break;
                    // Oracle branch: no schema prefix, `Varchar2` for strings, `Number(n)` for
                    // numbers and `date` for timestamps. Otherwise it mirrors the SQL Server
                    // branch step for step.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        //Google OAuth service credential
                        sb.Clear();
                        // Same existence probe as the SQL Server branch, without `dbo.`.
                        sb.Append(" select GoogleClientId from AuthenticationConfig ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        }
                        catch (Exception ex)
                        {
                            // Column names and lengths match the SQL Server table, so the save
                            // methods can use the same column names on both databases.
                            sb.Clear();
                            sb.Append(" create table AuthenticationConfig ");
                            sb.Append(" ( ");
                            sb.Append(" GoogleClientId Varchar2(255), ");
                            sb.Append(" GoogleClientSecret Varchar2(255), ");
                            sb.Append(" GoogleRedirectUrl Varchar2(255), ");
                            sb.Append(" GoogleRedirectUrlForMobile Varchar2(255), ");
                            sb.Append(" AzureADTenantId Varchar2(255), ");
                            sb.Append(" AzureADClientId Varchar2(255), ");
                            sb.Append(" AzureADClientSecret Varchar2(255), ");
                            sb.Append(" AzureADRedirectUrl Varchar2(255), ");
                            sb.Append(" AzureADRedirectLogoutUrl Varchar2(255), ");
                            sb.Append(" AzureADRedirectUrlForMobile Varchar2(255), ");
                            sb.Append(" AzureADRedirectLogoutUrlForMobile Varchar2(255), ");
                            sb.Append(" LastModifiedDate date ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception ex1) { }
                        }

                        //SMTP Configuration
                        sb.Clear();
                        // SMTP probe for Oracle.
                        sb.Append(" select Host from SMTPConfig ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        }
                        catch (Exception ex)
                        {
                            // `Port` is `Number(10)` and `EnableSSL` is `Number(3)`; they stand in
                            // for SQL Server `int` and `tinyint`.
                            sb.Clear();
                            sb.Append(" create table SMTPConfig ");
                            sb.Append(" ( ");
                            sb.Append(" Host Varchar2(100), ");
                            sb.Append(" Port Number(10), ");
                            sb.Append(" UserName Varchar2(100), ");
                            sb.Append(" Password Varchar2(150), ");
                            sb.Append(" EnableSSL Number(3), ");
                            sb.Append(" LastModifiedDate date, ");
                            sb.Append(" EnableTLS12 Varchar2(10) ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception ex1) { }
                        }

                        //SMS Configuration
                        sb.Clear();
                        // SMS probe for Oracle.
                        sb.Append(" select SMSUrl from SMSConfig ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        }
                        catch (Exception ex)
                        {
                            // Same column list as the SQL Server `SMSConfig`, with `Varchar2`
                            // lengths kept equal.
                            sb.Clear();
                            sb.Append(" create table SMSConfig ");
                            sb.Append(" ( ");
                            sb.Append(" SMSUrl Varchar2(200),  ");
                            sb.Append(" SenderIdPar Varchar2(100), ");
                            sb.Append(" SenderIdVal Varchar2(100), ");
                            sb.Append(" UserIdPar Varchar2(100), ");
                            sb.Append(" UserIdVal Varchar2(100), ");
                            sb.Append(" PassPar Varchar2(100), ");
                            sb.Append(" PassVal Varchar2(100), ");
                            sb.Append(" MobPar Varchar2(100), ");
                            sb.Append(" MsgPar Varchar2(100), ");
                            sb.Append(" MobNoPrePar Varchar2(100), ");
                            sb.Append(" LastModifiedDate date ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception ex1) { }
                        }

                        //To check table has been Created or NOT
                        //if not have been Created, then Create MobileStdSetting
                        sb.Clear();
                        // MobileStdSetting probe for Oracle.
                        sb.Append(" select LocationKeyVendor from MobileStdSetting ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDBAdmin.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        }
                        catch (Exception ex)
                        {
                            // Oracle version of `MobileStdSetting`, with the same three columns.
                            sb.Clear();
                            sb.Append(" create table MobileStdSetting ");
                            sb.Append(" ( ");
                            sb.Append(" LocationKeyVendor Varchar2(200),  ");
                            sb.Append(" GeoAPI Varchar2(255), ");
                            sb.Append(" LastModifiedDate date ");
                            sb.Append(" ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            try
                            {
                                objDBAdmin.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception ex1) { }
                        }
                        break;
                }

                // The save calls run after the switch, so on supported databases the tables have
                // at least been attempted. An exception from either save is caught below and turns
                // the result into false.
                SaveAzureConfigurationInTable();
                SaveSMTPAndSMSConfigurationInTable();
                // True means only that no exception escaped; a table whose create failed silently
                // still gives true.
                mResult = true;
                return mResult;
            }
            catch (Exception ex)
            {
                // Any uncaught failure in the switch or the save calls ends up here.
                return false;
            }
        }


        /// <summary>
        /// SQL Server migration that moves the tax-regime flag into a new `Taxregime_2122` column
        /// in `EmpUserLogin` and `EmpFlagSett_req`. If `Taxregime_2022` can be selected and
        /// `EmpUserLogin` has rows, its values are copied and the old column is dropped, but only
        /// after a copy succeeded. If the select throws, for example because that column is
        /// missing, the new column is filled from `Taxregime_2021`. No column is dropped on that
        /// path. It uses `objDB`, the application database.
        /// </summary>
        public void ChangeTaxRegime2022_2122_SQL()
        {

            // `mCmd1` is passed by reference, so the call may replace the shared command object
            // before any statement runs.
            WebConnection.BraneBex.GetCommand(ref mCmd1);

            sb = new StringBuilder();
            // Selecting the old column both tests that it exists and counts rows; the values
            // themselves are not used.
            sb.Append(" select Taxregime_2022 from EmpUserLogin ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            try
            {
                dt = new DataTable();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // With zero rows nothing is changed at all: no column is added and none is
                // dropped.
                if (dt.Rows.Count > 0)
                {
                    // MAKE CHANGE IN EmpUserLogin TABLE
                    bool mCopied = false;
                    // `mCopied` records whether the copy into the new column completed. It is the
                    // only guard against dropping the old column before its data is copied.
                    sb.Clear();
                    // Adding the column fails if it already exists. In that case the copy is
                    // skipped and `mCopied` stays false.
                    sb.Append(" alter table dbo.EmpUserLogin add Taxregime_2122 tinyint ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        // Copies every row's value in one statement; there is no WHERE clause, so
                        // all rows are overwritten.
                        sb.Append(" update EmpUserLogin set Taxregime_2122 = Taxregime_2022 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            // Set only after the update returns without throwing.
                            mCopied = true;
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    sb.Clear();
                    // Drop is built regardless but only executed when the copy succeeded. Example:
                    // if the add failed because `Taxregime_2122` already existed, `mCopied` is
                    // false and `Taxregime_2022` is kept.
                    sb.Append(" alter table dbo.EmpUserLogin drop column Taxregime_2022 ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        if (mCopied)
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception ex)
                    {

                    }


                    // MAKE CHANGE IN EmpFlagSett_req TABLE
                    mCopied = false;
                    // The flag is reset so the first table's outcome cannot permit the drop on the
                    // second.
                    sb.Clear();
                    sb.Append(" alter table dbo.EmpFlagSett_req add Taxregime_2122 tinyint ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        sb.Append(" update EmpFlagSett_req set Taxregime_2122=Taxregime_2022 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            mCopied = true;
                        }
                        catch (Exception ex)
                        {

                        }

                        // Here the drop sits inside the add's try, so a failed add skips even
                        // building the drop. The copy flag still decides whether it runs.
                        sb.Clear();
                        sb.Append(" alter table dbo.EmpFlagSett_req drop column Taxregime_2022 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            // Same guard: `Taxregime_2022` in `EmpFlagSett_req` is dropped only
                            // after its values were copied.
                            if (mCopied)
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    catch (Exception ex)
                    {

                    }


                }
            }
            catch (Exception ex)
            {
                // Fallback path: the `Taxregime_2022` probe threw, so the new column is seeded
                // from `Taxregime_2021` instead. Any exception from the earlier block also lands
                // here, including one from the row count.
                sb.Clear();
                sb.Append(" alter table dbo.EmpUserLogin add Taxregime_2122 tinyint ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                try
                {
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    // If `Taxregime_2021` does not exist either, this update fails, is ignored,
                    // and the new column is left empty.
                    sb.Append(" update EmpUserLogin set Taxregime_2122 = Taxregime_2021  ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception ex1)
                    {

                    }
                }
                catch (Exception ex1)
                {

                }

                sb.Clear();
                // Second table on the fallback path, done independently of whether the first one
                // worked.
                sb.Append(" alter table dbo.EmpFlagSett_req add Taxregime_2122 tinyint ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                try
                {
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();
                    // The copy runs only when the add succeeded, since it sits inside the add's
                    // try.
                    sb.Append(" update EmpFlagSett_req set Taxregime_2122=Taxregime_2021 ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception ex1)
                    {

                    }
                }
                catch (Exception ex2)
                {

                }
            }
        }

        /// <summary>
        /// Oracle counterpart of the SQL Server migration, with the same control flow and guards.
        /// It differs only in using `Number(3)` instead of `tinyint` and leaving out the `dbo.`
        /// prefix. Despite the method name, the probe and the main path read `Taxregime_2022`;
        /// `Taxregime_2021` is used only on the fallback path.
        /// </summary>
        void ChangeTaxRegime2021_2122_Oracle()
        {
            // Refreshes `mCmd1` by reference, as in the SQL Server version, before any statement
            // is set.
            WebConnection.BraneBex.GetCommand(ref mCmd1);

            sb = new StringBuilder();
            // Existence and row-count probe on `EmpUserLogin.Taxregime_2022`.
            sb.Append(" select Taxregime_2022 from EmpUserLogin ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            try
            {
                dt = new DataTable();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // No rows means no schema change in either table.
                if (dt.Rows.Count > 0)
                {
                    // MAKE CHANGE IN EmpUserLogin TABLE
                    bool mCopied = false;
                    sb.Clear();
                    // Oracle numeric type for the new flag column; a failure, for example because
                    // the column exists, leaves `mCopied` false.
                    sb.Append(" alter table EmpUserLogin add Taxregime_2122 Number(3) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        sb.Append(" update EmpUserLogin set Taxregime_2122 = Taxregime_2022 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            mCopied = true;
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    sb.Clear();
                    // Run only when the copy succeeded, so data is never dropped before it is
                    // copied.
                    sb.Append(" alter table EmpUserLogin drop column Taxregime_2022 ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        if (mCopied)
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception ex)
                    {

                    }


                    // MAKE CHANGE IN EmpFlagSett_req TABLE
                    mCopied = false;
                    sb.Clear();
                    // `EmpFlagSett_req` handled the same way, with `mCopied` reset just before.
                    sb.Append(" alter table EmpFlagSett_req add Taxregime_2122 Number(3) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        sb.Append(" update EmpFlagSett_req set Taxregime_2122=Taxregime_2022 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            mCopied = true;
                        }
                        catch (Exception ex)
                        {

                        }

                        sb.Clear();
                        sb.Append(" alter table EmpFlagSett_req drop column Taxregime_2022 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            if (mCopied)
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    catch (Exception ex)
                    {

                    }


                }
            }
            catch (Exception ex)
            {
                // Fallback when the `Taxregime_2022` probe throws: add the column and seed it from
                // `Taxregime_2021`, without dropping anything.
                sb.Clear();
                sb.Append(" alter table EmpUserLogin add Taxregime_2122 Number(3) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                try
                {
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    // Ignored if `Taxregime_2021` is also missing, which leaves `Taxregime_2122`
                    // null.
                    sb.Append(" update EmpUserLogin set Taxregime_2122 = Taxregime_2021 ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception ex1)
                    {

                    }
                }
                catch (Exception ex1)
                {

                }

                sb.Clear();
                // Second fallback table; its outcome does not depend on the first.
                sb.Append(" alter table EmpFlagSett_req add Taxregime_2122 Number(3) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                try
                {
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();
                    sb.Append(" update EmpFlagSett_req set Taxregime_2122=Taxregime_2021 ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    try
                    {
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (Exception ex1)
                    {

                    }
                }
                catch (Exception ex2)
                {

                }
            }
        }




        /// <summary>
        /// Renames the tax-regime control in `controlmast` to 'TaxRegime_2122', taking whichever of
        /// the 2021 or 2022 names it finds first. The row count and the year read from the name are
        /// written to the class log before and after the update. Unlike the other methods, the
        /// select has no try, so a failure there is thrown to the caller.
        /// </summary>
        void UpdateControlName()
        {
            string TaxYear = string.Empty;
            int TaxYear1 = 0;
            //get last Tax regime control detail to update Tax Regime Flag
            sb.Clear();
            // Either old name may be present; the query has no ORDER BY, so if both exist the
            // database decides which comes first.
            sb.Append(" SELECT controlname FROM controlmast WHERE controlname in ('TaxRegime_2021','TaxRegime_2022') ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            dt = new DataTable();
            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            // When nothing matches, `TaxYear` stays empty and `TaxYear1` stays 0, which skips the
            // update below.
            if (dt != null && dt.Rows.Count > 0)
            {
                TaxYear = Convert.ToString(dt.Rows[0]["controlname"]);
                // The year is read from a fixed position in the name: 'TaxRegime_' is 10
                // characters long, so for 'TaxRegime_2022', `Substring(10, 4)` gives "2022" and
                // `Conversion.Val` turns it into 2022.
                TaxYear1 = Convert.ToInt32(Conversion.Val(TaxYear.Substring(10, 4)));
            }
            // Logs the match count even when it is zero, for example "Total 0 Record(s) TaxRegime
            // data for 0.".
            TorriTix.GlobalFunctions.ClassExceptionLog("Total " + dt.Rows.Count + " Record(s) TaxRegime data for " + TaxYear1 + ".", null);

            // An empty name means no old control was found, so nothing is renamed.
            if (TaxYear != string.Empty)
            {
                sb.Clear();
                // The `?` placeholder is positional, as OLE DB expects; the parameter name added
                // below is only a label.
                sb.Append(" Update controlmast set controlname='TaxRegime_2122' where controlname= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The old name is bound as a `VarChar` value instead of being pasted into the SQL
                // text.
                mCmd1.Parameters.Add("@taxyear", OleDbType.VarChar);
                mCmd1.Parameters["@taxyear"].Value = TaxYear;
                try
                {
                    int RowEffected = 0;
                    // `ExecNonQuery` returns the affected-row count used in the log message;
                    // renaming a single match gives 1.
                    RowEffected = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    TorriTix.GlobalFunctions.ClassExceptionLog("Total " + RowEffected + " Record(s) updated TaxRegime data for " + TaxYear1 + ".", null);
                }
                catch (Exception ex)
                {
                    // A failed update is logged with the exception instead of being thrown.
                    TorriTix.GlobalFunctions.ClassExceptionLog("Update Failed For Tax Regime for " + TaxYear1 + ".", ex);
                }
            }
        }


        /// <summary>
        /// Turns on the express attendance recalculation setting in `UserSetup` when the module key
        /// held in the current session allows it. It reads `ModuleKey` from
        /// `HttpContext.Current.Session`, so it needs a live request with session state. The stored
        /// value becomes 'Y' when it is 'N' or missing; any other value is left as it is.
        /// </summary>
        void UpdateScriptBasedOnKey()
        {
            SpineEssData.SpineEssData objEss = new SpineEssData.SpineEssData();
            // `ValidateEssKey` is called on the session key before `ExpressAttenCalc` is read, so
            // that flag reflects this key.
            objEss.ValidateEssKey(Convert.ToString(HttpContext.Current.Session["ModuleKey"]));
            switch (WebConnection.BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.SqlServer:

                    // If the key does not enable express calculation, the database is not touched
                    // at all; an existing 'Y' is not switched back to 'N'.
                    if (objEss.ExpressAttenCalc == true)
                    {
                        sb.Clear();
                        // The lookup matches on both `SetupType` and `DisplayValue`, and the later
                        // update and insert use the same pair, so all three statements refer to
                        // the same row.
                        sb.Append(" select SetupValue from dbo.UserSetup WHERE SetupType ='RecalAttExpressMethod' and DisplayValue = 'RecalAttenSetting' ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if ((dt != null))
                            {
                                // Only the first returned row is checked; if duplicates exist, the
                                // update below still changes every row that matches the pair.
                                if (dt.Rows.Count > 0)
                                {
                                    // Only an exact 'N' is changed. A value such as 'n', 'Y' or an
                                    // empty string leaves the table as it is.
                                    if (Convert.ToString(dt.Rows[0]["SetupValue"]) == "N")
                                    {
                                        sb.Clear();
                                        sb.Append(" UPDATE dbo.UserSetup SET SetupValue = 'Y' WHERE SetupType = 'RecalAttExpressMethod' ");
                                        sb.Append(" and DisplayValue = 'RecalAttenSetting' ");

                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }

                                }
                                else
                                {
                                    // No row yet, so one is inserted already enabled with 'Y'.
                                    sb.Clear();
                                    sb.Append(" INSERT INTO dbo.UserSetup (SetupType,SetupValue,DisplayValue) ");
                                    sb.Append(" VALUES ('RecalAttExpressMethod', 'Y', 'RecalAttenSetting') ");

                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    try
                                    {
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }

                    break;
                case (int)BraneBex.GetDatabaseType.Oracle:

                    // Oracle branch, with the same decision logic and table names without `dbo.`.
                    if (objEss.ExpressAttenCalc == true)
                    {
                        sb.Clear();
                        sb.Append(" select SetupValue from UserSetup WHERE SetupType ='RecalAttExpressMethod' and DisplayValue = 'RecalAttenSetting' ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if ((dt != null))
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    // Same exact-match rule as the SQL Server branch: only 'N' is
                                    // turned into 'Y'.
                                    if (Convert.ToString(dt.Rows[0]["SetupValue"]) == "N")
                                    {
                                        sb.Clear();
                                        sb.Append(" UPDATE UserSetup SET SetupValue = 'Y' WHERE SetupType = 'RecalAttExpressMethod' ");
                                        sb.Append(" and DisplayValue = 'RecalAttenSetting' ");

                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }

                                }
                                else
                                {
                                    // Missing row on Oracle: insert it enabled.
                                    sb.Clear();
                                    sb.Append(" INSERT INTO UserSetup (SetupType,SetupValue,DisplayValue) ");
                                    sb.Append(" VALUES ('RecalAttExpressMethod', 'Y', 'RecalAttenSetting') ");

                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    try
                                    {
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }

                    // Any other database type matches neither case, so nothing changes.
                    break;

            }


        }

        #endregion
    }
    #endregion
}
