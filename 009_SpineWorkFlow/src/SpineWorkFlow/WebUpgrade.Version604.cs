/*
 * Upgrades the application database schema to 6.0.4 and then records that version. It picks one of
 * two hand-written DDL scripts based on the configured database type, SQL Server or Oracle. Each
 * script rebuilds the empinfo_datalist view and adds or widens columns on CanEmpInfo,
 * QuestionSheet and LocationStatusList. Each statement is built in sb, placed on mCmd1 and run
 * through objDB.ExecNonQuery, and each has its own empty catch, so one failing statement never
 * stops the rest. After the DDL, the Dbadmin step must succeed before the version is written, and
 * the method returns the numeric version or -1 with errMsg set.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PelriZa;
using WebConnection;
using System.Data.OleDb;

namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        /// <summary>
        /// Returns the new version as an integer on success and -1 on any failure, with errMsg
        /// holding the reason when one is known.
        /// </summary>
        public int UpgradeWeb604(ref string errMsg, string Previous_MajorVer)
        {
            try
            {
                //Current Version
                string MajorVer = "6.0.4";
                // Removing the dots gives the integer returned on success: "6.0.4" becomes "604"
                // and then 604.
                Int32 MajorVer_Int = Convert.ToInt32(MajorVer.Replace(".", ""));
                bool Flg1 = true;


                // Passed together with MajorVer to UpdateUser_Info when the version is recorded;
                // it is not derived from MajorVer.
                Int32 NuVer = 6402;
                // Passes the session's ModuleKey as a string to ValidateEssKey and ignores any
                // return value. An exception from this line, including one from a missing HTTP
                // context, reaches the outer catch and yields -1 before any DDL runs.
                SpineEssData.SpineEssData objEssData = new SpineEssData.SpineEssData(); objEssData.ValidateEssKey(Convert.ToString(System.Web.HttpContext.Current.Session["ModuleKey"]));
                // Cleared only after the key check, so a failure above still reports its own
                // message through the outer catch.
                errMsg = string.Empty;
                // Only the SQL Server and Oracle values run DDL. Any other database type passes
                // through the switch with no schema change, but still goes on to the Dbadmin step
                // and the version update.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        #region "SQLServer"

                        #region "Update empinfo_datalist view"

                        // CREATE VIEW fails if the view already exists, so the view is dropped
                        // first. On a database that never had the view the drop throws, and the
                        // empty catch lets the create still run.
                        sb.Clear();
                        sb.Append(" DROP VIEW dbo.empinfo_datalist ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }

                        // The view inner-joins empinfo to EmpUserLogin, so employees without a
                        // login row never appear. It left-joins the lookup and detail tables, so a
                        // missing lookup gives NULL columns rather than a dropped row.
                        sb.Clear();
                        sb.Append(" CREATE VIEW dbo.empinfo_datalist AS( ");
                        sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, empinfo.Email, empinfo.AltEmailID, empinfo.off_tel ");
                        sb.Append(" ,empinfo.ext_no, empinfo.mob_tel,  EmpUserLogin.per_add1, EmpUserLogin.per_add2, EmpUserLogin.per_add3 ");
                        sb.Append(" ,EmpUserLogin.per_add4,    empinfo.P_CITY, empinfo.P_PIN, empinfo.P_STATE, empinfo.do_birth, empinfo.do_join ");
                        sb.Append(" ,empinfo.NameTitle, empinfo.sex,  PersonalDetail.AnvDt,  EmpUnit.UnitName, EmpGroup.GroupName, empinfo.EmpStatus ");
                        sb.Append(" ,empinfo.gr_code, EmpCategory.CategoryName,    DesigMaster.DesigName, empinfo.dept , DivisionMaster.DivisionName ");
                        sb.Append(" ,empinfo.do_resign, empinfo.do_resignOffer,   empinfo.ReasonOfLeave, empinfo.marital_status, PersonalDetail.BloodGroup ");
                        sb.Append(" ,PersonalDetail.Religion, empinfo.NickName,  PersonalDetail.Handicappe, PersonalDetail.PassportNo, PersonalDetail.ExpiryDate ");
                        sb.Append(" ,PersonalDetail.IssuedDate,PersonalDetail.IssuePlace, PersonalDetail.DrvLicenseNo,  PersonalDetail.LicIssueDate ");
                        sb.Append(" ,PersonalDetail.LicExpDate,PersonalDetail.VehicleDet, empinfo.date_cm, empinfo.no_years, empinfo.mode as PayMode ");
                        sb.Append(" ,empinfo.bank_acno,  empinfo.pf_empcode, empinfo.fpf_no, empinfo.esic_empcode_t,EmpUserLogin.UANNO, empinfo.br_code ");
                        sb.Append(" ,BankMaster.BankName, BankMaster.MICRCode, BankMaster.IFSCCode,  BankMaster.Branch BankBranch, empinfo.ticket_no ");
                        sb.Append(" ,empinfo.pt_no,EmpUserLogin.ServiceData, EmpUserLogin.AadharNo_new, EmpUserLogin.Pan_No_new,empuserlogin.CreatedOn ");
                        // TotalWorkExp adds the summed prior-experience value from PExp to
                        // no_years. Isnull turns the NULL for employees with no pre_exp rows into
                        // 0.
                        sb.Append(" ,user_info.compcode, (empinfo.no_years + Isnull(PExp.PreExp,0)) As TotalWorkExp, empinfo.pf_flag,empinfo.esic_flag ");
                        sb.Append(" ,EmpUserLogin.EmpFirstName,EmpUserLogin.EmpMiddleName,EmpUserLogin.EmpLastName ");
                        sb.Append(" ,PersonalDetail.PF_OriginCountry ");
                        sb.Append(" , user_info.com_name ");
                        sb.Append(" FROM empinfo INNER JOIN EmpUserLogin  ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE ");
                        sb.Append(" LEFT JOIN PersonalDetail  ON empinfo.emp_code = PersonalDetail.emp_code ");
                        sb.Append(" LEFT JOIN DivisionMaster  ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                        sb.Append(" LEFT JOIN EmpGroup  ON empinfo.GroupId = EmpGroup.GroupID ");
                        sb.Append(" LEFT JOIN EmpUnit  ON empinfo.UnitID = EmpUnit.UnitID ");
                        sb.Append(" LEFT JOIN DesigMaster  ON empinfo.DesigId = DesigMaster.DesigId ");
                        sb.Append(" LEFT JOIN BankMaster  ON empinfo.BankId = BankMaster.BankId ");
                        sb.Append(" LEFT JOIN user_info  ON user_info.compId = empinfo.compid  ");
                        // The \t escape only puts a tab before emp_code, which SQL treats as
                        // whitespace. DateDiff(mm, ...) counts month boundaries crossed, so a join
                        // on 15 Jan 2015 and a leave on 10 Mar 2016 give 14. The results are
                        // summed per emp_code.
                        sb.Append(" Left Join ( Select\temp_code, Sum(DateDiff(mm,join_dt,left_dt)) As PreExp ");
                        sb.Append(" From pre_exp Group By emp_code ");
                        sb.Append(" ) As PExp On PExp.emp_code = empinfo.emp_code ");
                        // Because of the left join, an employee without a PersonalDetail row has
                        // NULL in PersonalDetail.ServiceFlag, so only EmpUserLogin.ServiceFlag = 0
                        // can admit that row.
                        sb.Append(" Where (EmpUserLogin.ServiceFlag = 0 Or PersonalDetail.ServiceFlag = 0) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        // Every statement here is literal SQL. Clearing the shared parameter
                        // collection keeps values from an earlier command from being sent with
                        // this one.
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }

                        #endregion

                        #region "CanEmpInfo table "
                        sb.Clear();
                        // Adding a column that already exists throws, and the empty catch ignores
                        // that, so running this upgrade again leaves the table as it is instead of
                        // stopping.
                        sb.Append(" alter table CanEmpInfo add OfferLeter nvarchar(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }

                        sb.Clear();
                        // tinyint holds 0 to 255 on SQL Server; the Oracle branch uses Number(3)
                        // for the same column.
                        sb.Append(" alter table CanEmpInfo add IsOfferAccepted tinyint   ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }
                        #endregion

                        #region "QuestionSheet Table"
                        sb.Clear();
                        // Added as nullable, so existing QuestionSheet rows need no default value.
                        sb.Append(" alter table QuestionSheet add Remark nvarchar(255) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }
                        #endregion

                        #region "LocationStatusList Table"
                        sb.Clear();
                        // Changes locationInfo to nvarchar(300); any error raised by the change is
                        // swallowed like the others. The Oracle branch makes the same change with
                        // MODIFY and varchar2(300 BYTE).
                        sb.Append(" Alter Table LocationStatusList Alter Column locationInfo nvarchar(300) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }
                        #endregion

				        #endregion
                        break;
                    // Mirrors the SQL Server script statement for statement in Oracle syntax and
                    // types, so a change to one branch usually needs the matching change in the
                    // other.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        #region "Oracle Scripts"

                        #region "Update the  view"


                        sb.Clear();
                        sb.Append(" DROP VIEW empinfo_datalist ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }

                        sb.Clear();
                        // The view body matches the SQL Server one except for Nvl instead of
                        // Isnull, MONTHS_BETWEEN instead of DateDiff, no AS before the subquery
                        // alias, and empinfo.mode_pay instead of empinfo.mode as the source of
                        // PayMode.
                        sb.Append(" CREATE VIEW empinfo_datalist AS( ");
                        sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, empinfo.Email, empinfo.AltEmailID, empinfo.off_tel ");
                        sb.Append(" ,empinfo.ext_no, empinfo.mob_tel,  EmpUserLogin.per_add1, EmpUserLogin.per_add2, EmpUserLogin.per_add3 ");
                        sb.Append(" ,EmpUserLogin.per_add4,    empinfo.P_CITY, empinfo.P_PIN, empinfo.P_STATE, empinfo.do_birth, empinfo.do_join ");
                        sb.Append(" ,empinfo.NameTitle, empinfo.sex,  PersonalDetail.AnvDt,  EmpUnit.UnitName, EmpGroup.GroupName, empinfo.EmpStatus ");
                        sb.Append(" ,empinfo.gr_code, EmpCategory.CategoryName,    DesigMaster.DesigName, empinfo.dept , DivisionMaster.DivisionName ");
                        sb.Append(" ,empinfo.do_resign, empinfo.do_resignOffer,   empinfo.ReasonOfLeave, empinfo.marital_status, PersonalDetail.BloodGroup ");
                        sb.Append(" ,PersonalDetail.Religion, empinfo.NickName,  PersonalDetail.Handicappe, PersonalDetail.PassportNo, PersonalDetail.ExpiryDate ");
                        sb.Append(" ,PersonalDetail.IssuedDate,PersonalDetail.IssuePlace, PersonalDetail.DrvLicenseNo,  PersonalDetail.LicIssueDate ");
                        // PayMode is read from mode_pay here but from mode in the SQL Server view,
                        // so readers of the view see the same column name on both databases.
                        sb.Append(" ,PersonalDetail.LicExpDate,PersonalDetail.VehicleDet, empinfo.date_cm, empinfo.no_years, empinfo.mode_pay as PayMode ");
                        sb.Append(" ,empinfo.bank_acno,  empinfo.pf_empcode, empinfo.fpf_no, empinfo.esic_empcode_t,EmpUserLogin.UANNO, empinfo.br_code ");
                        sb.Append(" ,BankMaster.BankName, BankMaster.MICRCode, BankMaster.IFSCCode,  BankMaster.Branch BankBranch, empinfo.ticket_no ");
                        sb.Append(" ,empinfo.pt_no,EmpUserLogin.ServiceData, EmpUserLogin.AadharNo_new, EmpUserLogin.Pan_No_new,empuserlogin.CreatedOn ");
                        sb.Append(" ,user_info.compcode, (empinfo.no_years + Nvl(PExp.PreExp,0)) As TotalWorkExp, empinfo.pf_flag,empinfo.esic_flag ");
                        sb.Append(" ,EmpUserLogin.EmpFirstName,EmpUserLogin.EmpMiddleName,EmpUserLogin.EmpLastName ");
                        sb.Append(" ,PersonalDetail.PF_OriginCountry ");
                        sb.Append(" , user_info.com_name ");
                        sb.Append(" FROM empinfo INNER JOIN EmpUserLogin  ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE ");
                        sb.Append(" LEFT JOIN PersonalDetail  ON empinfo.emp_code = PersonalDetail.emp_code ");
                        sb.Append(" LEFT JOIN DivisionMaster  ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                        sb.Append(" LEFT JOIN EmpGroup  ON empinfo.GroupId = EmpGroup.GroupID ");
                        sb.Append(" LEFT JOIN EmpUnit  ON empinfo.UnitID = EmpUnit.UnitID ");
                        sb.Append(" LEFT JOIN DesigMaster  ON empinfo.DesigId = DesigMaster.DesigId ");
                        sb.Append(" LEFT JOIN BankMaster  ON empinfo.BankId = BankMaster.BankId ");
                        sb.Append(" LEFT JOIN user_info  ON user_info.compId = empinfo.compid  ");
                        // MONTHS_BETWEEN(left_dt, join_dt) returns fractional months, so 15 Jan
                        // 2015 to 10 Mar 2016 gives about 13.84, while the SQL Server DateDiff
                        // gives 14. TotalWorkExp can therefore differ slightly between the two
                        // databases.
                        sb.Append(" Left Join ( Select\temp_code, Sum(MONTHS_BETWEEN(left_dt,join_dt)) As PreExp ");
                        sb.Append(" From pre_exp Group By emp_code ");
                        // Oracle rejects AS before a table alias, so PExp follows the subquery
                        // directly.
                        sb.Append(" ) PExp On PExp.emp_code = empinfo.emp_code ");
                        sb.Append(" Where (EmpUserLogin.ServiceFlag = 0 Or PersonalDetail.ServiceFlag = 0) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }

                        #endregion

                        #region "CanEmpInfo table "


                        sb.Clear();
                        // Varchar2(100) takes the place of the nvarchar(100) in the SQL Server
                        // branch; as there, a failure such as an already existing column is
                        // ignored.
                        sb.Append(" alter table CanEmpInfo add OfferLeter Varchar2(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }

                        sb.Clear();
                        sb.Append(" alter table CanEmpInfo add IsOfferAccepted Number(3)   ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }
                        #endregion

                        #region "QuestionSheet Table"



                        sb.Clear();
                        sb.Append(" alter table QuestionSheet add Remark Varchar2(255) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }

                        #endregion

                        #region "LocationStatusList Table"

                        sb.Clear();
                        // MODIFY is Oracle's form of the column change. 300 BYTE sets the limit in
                        // bytes rather than characters, so multi-byte text fits fewer than 300
                        // characters.
                        sb.Append(" Alter Table LocationStatusList MODIFY locationInfo varchar2(300 BYTE) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        { }
                        #endregion

				        #endregion
                        break;
                }
                
                // Runs after the DDL on every database type. A false result clears Flg1 and ends
                // the method before the version is recorded, so the stored version keeps its old
                // value.
                if (!UpgradeDbadminForGoogleAzureAD())
                {
                    Flg1 = false;
                }
                if (Flg1 == false)    //- There is problem with transaction - Return Without updating Version
                {
                    return -1;
                }
                //- Update the version number.
                if (UpdateUser_Info(MajorVer, NuVer) == true)
                {
                    // Reached only after UpdateUser_Info reports success. Any return value of
                    // UpdateUser_InfoForAPI is ignored; only an exception from it would turn the
                    // result into -1.
                    UpdateUser_InfoForAPI();
                    return MajorVer_Int;
                }
                else
                {
                    // The DDL statements above have already been attempted by this point, so -1
                    // here means the schema may be changed while the version was not recorded.
                    errMsg = "Failed to update upgrade version.";
                    return -1;
                }
            }

            catch (Exception ex)
            {
                // Catches what escapes the per-statement catches, such as failures in the key
                // check, the Dbadmin step or the version update, and passes the message back to
                // the caller through errMsg.
                errMsg = ex.Message;
                return -1;
            }
    }
}
}
