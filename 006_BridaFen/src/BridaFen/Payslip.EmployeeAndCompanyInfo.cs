/*
 * Loads the employee, language, company and period data that a payslip prints into fields of the
 * shared Payslip state, from one month's attendance record and the related master tables.
 * CallFill_EmpInfo must run first, for the month held in mMnthYear, because it sets mBranch,
 * mCompId and mGrade. GetCompanyInfo reads mBranch and mCompId, and the deduction builder reads
 * mGrade. Every method builds its SQL in the shared sb and runs it through mCmd1 and objDB with
 * positional ? parameters. On error a method records the exception in GlobalFunctions instead of
 * throwing, and returns 0 or null or leaves fields partly filled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using TorriTix;
using System.Data.OleDb;
using PelriZa.Interface;
using WebConnection;
using Microsoft.VisualBasic;
using System.Text;
using System.Web.UI;
using System.Net.Mail;


namespace BridaFen
{
   public partial class Payslip : BridaFen.EmpInfo
    {
        #region IDatabase Memebers
        /// <summary>
        /// Returns the highest mnth_year in Atten for the employee within the inclusive range. MAX
        /// always yields one row, holding null when nothing matches; Convert.ToInt32 throws on that
        /// DBNull and the catch turns it into 0. So both no data and a failure give 0.
        /// </summary>
        public int LastProcessMonth(int mEmpCode, int mFromPeriod, int mToPeriod)
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            System.Data.Common.DbDataReader dr = null;
            try
            {
                sb.Append(" SELECT Max(mnth_year) as MaxMonthYear from Atten ");
                sb.Append(" WHERE emp_code = ? and Mnth_year >= ? and Mnth_year <= ? ");
                mCmd1.CommandText = sb.ToString();
                // The parameters bind by position: employee code, from period, then to period.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@mFromYr", OleDbType.Integer);
                mCmd1.Parameters.Add("@mToYr", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@mFromYr"].Value = mFromPeriod;
                mCmd1.Parameters["@mToYr"].Value = mToPeriod;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows == true)
                {
                    dr.Read();
                    // When an attendance row exists, only the first row is read, and the aggregate
                    // returns exactly one.
                    return Convert.ToInt32(dr["MaxMonthYear"]);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                return 0;
            }
            finally
            {
                // The reader is closed in finally because both returns and the catch leave the try
                // block with it still open.
                if (dr != null && !dr.IsClosed)
                    dr.Close();
            }
        }

        /// <summary>
        /// Fills the employee fields for tempCode from the atten row of month mMnthYear, joined to
        /// empinfo and the master tables. Then, unless the session marks a web payroll database, it
        /// takes the matching suplimen amount off mBasic.
        /// </summary>
        public override void CallFill_EmpInfo(int tempCode)
        {
            System.Data.Common.DbDataReader dr = null;
            try
            {
                // mtopbasic names the atten column shown as TopDisp and is pasted into the SQL
                // text rather than bound. It must therefore be a real column in both atten and
                // suplimen; when it is empty, new_basic is used.
                if (mtopbasic == "")
                {
                    mtopbasic = "new_basic";
                }
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                // GDatabaseType chooses the join syntax. Types 1, 2 and 4 use nested LEFT JOINs.
                // Type 3 uses the (+) outer-join notation and reads the pay mode from mode_pay
                // instead of mode. Any other value leaves the command text empty.
                switch (BraneBex.GDatabaseType)
                {

                    case 1:
                    case 2:
                    case 4:
                        {
                            sb.Append(" SELECT atten.gr_code as agr_code,empinfo.gr_code as egr_code,");
                            sb.Append(" atten.emp_code,atten." + mtopbasic + " as TopDisp,atten.new_basic,");
                            sb.Append(" empinfo.emp_name,empinfo.NameTitle,empinfo.emp_t_code,empinfo.ticket_no,");
                            sb.Append(" empinfo.br_code as ebr_code,empinfo.do_left,empinfo.do_resign,empinfo.date_cm,");
                            sb.Append(" empinfo.freeze as efreeze,atten.Freeze as afreeze,DesigMaster.DesigName,");
                            sb.Append(" empinfo.dept as edept,DivisionMaster.DivisionName ,EmpGroup.GroupName,");
                            sb.Append(" EmpCategory.CategoryName,empinfo.pf_no,empinfo.pf_empcode,EmpUserLogin.pan_no_new,");
                            sb.Append(" empinfo.esic_no,empinfo.pt_no,empinfo.esic_empcode_t,empinfo.bank_acno,empinfo.mode as paymode,");
                            sb.Append(" empinfo.loc_add1,empinfo.loc_add2,empinfo.loc_add3,empinfo.loc_add4,");
                            sb.Append(" empinfo.tel_no,empinfo.mob_tel,empinfo.do_join,atten.dd_no,atten.DDDate,");
                            sb.Append(" BankMaster.BankName,empinfo.bank_acno, atten.br_code as abr_code,atten.dept as adept,EmpUnit.UnitName,");
                            sb.Append(" atten.DesigId,atten.DivisionId,atten.CategoryId,");
                            sb.Append(" atten.GroupId, atten.UnitId,empinfo.BankID, ");
                            sb.Append(" EmpInfo.tel_no,EmpInfo.per_tel,EmpInfo.mob_tel,EmpInfo.fpf_no ");
                            sb.Append(" ,atten.Ot_hours, atten.not_hours, atten.shift_1, atten.shift_2,EmpInfo.Compid, ");
                            sb.Append(" empinfo.do_birth, empinfo.EmpStatus, EmpUserLogin.UANNO, EmpUserLogin.AadharNo_new FROM (((((((empinfo INNER JOIN atten");
                            sb.Append(" ON empinfo.emp_code = atten.emp_code) LEFT JOIN DesigMaster");
                            sb.Append(" ON atten.desigid = DesigMaster.DesigId) LEFT JOIN DivisionMaster");
                            sb.Append(" ON atten.divisionId = DivisionMaster.DivisionId) LEFT JOIN EmpCategory");
                            sb.Append(" ON atten.CategoryID = EmpCategory.CategoryID) LEFT JOIN EmpGroup");
                            sb.Append(" ON atten.GroupID = EmpGroup.GroupID) LEFT JOIN EmpUnit");
                            sb.Append(" ON atten.UnitID = EmpUnit.UnitID) LEFT JOIN BankMaster");
                            sb.Append(" ON empinfo.BankId = BankMaster.Bankid) LEFT JOIN EmpUserLogin ");
                            sb.Append(" ON empinfo.emp_code = EmpUserLogin.emp_code ");
                            // The master tables are left-joined, so an employee with no
                            // designation, division, unit, bank or login row still returns a row,
                            // with nulls for those names. Only empinfo and atten must match.
                            sb.Append(" Where empinfo.Emp_code =? and Atten.mnth_year=?");
                            break;
                        }

                    case 3:
                        {
                            sb.Append(" SELECT atten.gr_code as agr_code,empinfo.gr_code as egr_code,");
                            sb.Append(" atten.emp_code,atten." + mtopbasic + " as TopDisp,atten.new_basic,");
                            sb.Append(" empinfo.emp_name,empinfo.NameTitle,empinfo.emp_t_code,empinfo.ticket_no,");
                            sb.Append(" empinfo.br_code as ebr_code,empinfo.do_left,empinfo.do_resign,empinfo.date_cm,");
                            sb.Append(" empinfo.freeze as efreeze,atten.Freeze as afreeze,DesigMaster.DesigName,");
                            sb.Append(" empinfo.dept as edept,DivisionMaster.DivisionName ,EmpGroup.GroupName,");
                            sb.Append(" EmpCategory.CategoryName,empinfo.pf_no,empinfo.pf_empcode,EmpUserLogin.pan_no_new,");
                            sb.Append(" empinfo.esic_no,empinfo.pt_no,empinfo.esic_empcode_t,empinfo.bank_acno,empinfo.mode_pay as paymode,");
                            sb.Append(" empinfo.loc_add1,empinfo.loc_add2,empinfo.loc_add3,empinfo.loc_add4,");
                            sb.Append(" empinfo.tel_no,empinfo.mob_tel,empinfo.do_join,atten.dd_no,atten.DDDate,");
                            sb.Append(" BankMaster.BankName,empinfo.bank_acno, atten.br_code as abr_code,atten.dept as adept,");
                            sb.Append(" atten.DesigId,atten.DivisionId,atten.CategoryId,");
                            sb.Append(" atten.GroupId, atten.UnitId,empinfo.BankID,");
                            sb.Append(" EmpInfo.tel_no,EmpInfo.per_tel,EmpInfo.mob_tel,");
                            sb.Append(" EmpUnit.UnitName,EmpInfo.fpf_no, atten.Ot_hours, ");
                            sb.Append(" atten.not_hours, atten.shift_1, atten.shift_2, EmpInfo.Compid , ");
                            sb.Append(" empinfo.do_birth, empinfo.EmpStatus, EmpUserLogin.UANNO, EmpUserLogin.AadharNo_new ");
                            sb.Append(" FROM empinfo,atten,DesigMaster,DivisionMaster,");
                            sb.Append(" EmpUnit,EmpGroup,EmpCategory,BankMaster,EmpUserLogin");
                            sb.Append(" WHERE empinfo.emp_code = atten.emp_code");
                            sb.Append(" AND Atten.DesigId = DesigMaster.DesigId(+)");
                            sb.Append(" AND Atten.DivisionId = DivisionMaster.DivisionId(+)");
                            sb.Append(" AND Atten.UnitID=EmpUnit.UnitID(+)");
                            sb.Append(" AND Atten.GroupID=EmpGroup.GroupID(+)");
                            sb.Append(" AND Atten.CategoryID=EmpCategory.CategoryID(+)");
                            sb.Append(" AND empinfo.BankId = BankMaster.BankId(+)");
                            sb.Append(" AND empinfo.emp_code = EmpUserLogin.emp_code(+)");
                            sb.Append(" AND empinfo.Emp_code =? and Atten.mnth_year=?");
                            break;
                        }
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                // The month comes from the mMnthYear field rather than from a parameter of this
                // method, so that field has to be set before the call.
                mCmd1.Parameters.Add("@Mnth_Year", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = tempCode;
                mCmd1.Parameters["@Mnth_Year"].Value = mMnthYear;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // With no atten row for that month, none of these fields are touched and they keep
                // any earlier values, including the mBasic used by the top-up step.
                if (dr.HasRows == true)
                {
                    dr.Read();
                    mNameTitle = dr["NameTitle"].ToString();
                    mEmpName = dr["Emp_name"].ToString();
                    mEmpTCode = dr["Emp_t_code"].ToString();
                    // mEmpCode is reassigned from the row, so after this call it holds the code
                    // read for tempCode.
                    mEmpCode = Convert.ToInt32(dr["Emp_code"]);
                    mlocadd1 = Convert.ToString(dr["loc_add1"] + "");
                    mlocadd2 = Convert.ToString(dr["loc_add2"] + "");
                    mlocadd3 = Convert.ToString(dr["loc_add3"] + "");
                    mlocadd4 = Convert.ToString(dr["loc_add4"] + "");

                    // Dates
                    if (dr["do_resign"] == DBNull.Value)
                        mdoResign = null;
                    else
                        mdoResign = Convert.ToDateTime(dr["do_resign"]);
                    if (dr["do_join"] == DBNull.Value)
                        mdojoin = null;
                    else
                        mdojoin = Convert.ToDateTime(dr["do_join"]);
                    if (dr["do_left"] == DBNull.Value)
                        mdoleft = null;
                    else
                        mdoleft = Convert.ToDateTime(dr["do_left"]);

                    if (dr["date_cm"] == DBNull.Value)
                        mdate_cm = null;
                    else
                        mdate_cm = Convert.ToDateTime(dr["date_cm"]);

                    if (dr["DDDate"] == DBNull.Value)
                        mDDDate = null;
                    else
                        mDDDate = Convert.ToDateTime(dr["DDDate"]);


                    // Int
                    if (dr["DesigId"] == DBNull.Value)
                        mDesigId = null;
                    else
                        mDesigId = Convert.ToInt32(dr["DesigId"]);
                    if (dr["DivisionId"] == DBNull.Value)
                        mDivisionId = null;
                    else
                        mDivisionId = Convert.ToInt32(dr["DivisionId"]);
                    if (dr["CategoryId"] == DBNull.Value)
                        mCategoryId = null;
                    else
                        mCategoryId = Convert.ToInt32(dr["CategoryId"]);
                    if (dr["GroupId"] == DBNull.Value)
                        mGroupId = null;
                    else
                        mGroupId = Convert.ToInt32(dr["GroupId"]);
                    if (dr["UnitId"] == DBNull.Value)
                        mUnitId = null;
                    else
                        mUnitId = Convert.ToInt32(dr["UnitId"]);
                    if (dr["BankID"] == DBNull.Value)
                        mBankID = null;
                    else
                        mBankID = Convert.ToInt32(dr["BankID"]);
                    if (dr["do_birth"] == DBNull.Value)
                        mdobirth = null;
                    else
                        mdobirth = Convert.ToDateTime(dr["do_birth"]);
                    // Appending an empty string turns a DBNull into an empty string, so these text
                    // fields never hold null.
                    mEmpStatus = Convert.ToString(dr["EmpStatus"] + "");

                    mDDNo = Convert.ToString(dr["dd_no"]);
                    // Conversion.Val returns 0 for empty or non-numeric text, so a null TopDisp
                    // gives an mBasic of 0 rather than an error.
                    mBasic = Convert.ToSingle(Conversion.Val(dr["TopDisp"] + ""));
                    // mGrade, mBranch and mDept come from the month's atten row rather than from
                    // empinfo, so they reflect what was recorded for that month. mBranch feeds
                    // GetCompanyInfo and mGrade feeds the language column lookup.
                    mGrade = Convert.ToString(dr["agr_code"] + "");
                    mBranch = Convert.ToString(dr["abr_code"] + "");
                    mDept = Convert.ToString(dr["adept"] + "");

                    mDesigName = Convert.ToString(dr["DesigName"]);
                    mDivisionName = Convert.ToString(dr["DivisionName"]);
                    mCategoryName = Convert.ToString(dr["CategoryName"]);
                    mGroupName = Convert.ToString(dr["GroupName"]);
                    mUnitName = Convert.ToString(dr["UnitName"]);
                    mBankName = Convert.ToString(dr["BankName"]);

                    mptno = Convert.ToString(dr["pt_no"]);
                    mpfno = Convert.ToString(dr["pf_empcode"]);
                    mpanno = Convert.ToString(dr["pan_no_new"]);
                    // A non-blank pan_no_new value is passed through GlobalFunctions.dCodePwd with
                    // 27 before it is stored; a blank value is stored as read.
                    if (mpanno.Trim() != string.Empty)
                    { mpanno = GlobalFunctions.dCodePwd(mpanno, 27); }
                    mesicno = Convert.ToString(dr["esic_empcode_t"]);
                    mFPFno = Convert.ToString(dr["fpf_no"]);

                    // Conversion.Val makes an empty or non-numeric ticket_no become 0 instead of
                    // failing.
                    mticketno = Convert.ToInt32(Conversion.Val(dr["ticket_no"] + ""));
                    mBankAccNo = Convert.ToString(dr["bank_acno"] + "");
                    mtelno = Convert.ToString(dr["tel_no"]);
                    mpertel = Convert.ToString(dr["per_tel"]);
                    mmob_tel = Convert.ToString(dr["mob_tel"]);

                    pOTHours = Convert.ToSingle(dr["Ot_hours"] + "");
                    pLOTHours = Convert.ToSingle(dr["not_hours"] + "");
                    pShift1 = Convert.ToSingle(dr["shift_1"] + "");
                    pShift2 = Convert.ToSingle(dr["shift_2"] + "");
                    mCompId = Convert.ToInt32(dr["compid"]);
                    mUanNo = Convert.ToString(dr["UANNO"] + "");
                    mAdharNo = Convert.ToString(dr["AadharNo_new"] + "");
                    // AadharNo_new gets the same dCodePwd treatment with 27 when it is not blank.
                    if (mAdharNo.Trim() != string.Empty)
                    { mAdharNo = GlobalFunctions.dCodePwd(mAdharNo, 27); }
                }
                // The reader is closed here because the top-up query below reuses dr and mCmd1.
                dr.Close();

                #region Deduct Top up
                // Convert.ToBoolean gives false for a missing session entry, so the top-up step
                // runs unless IsWebPayrollDB is set to true.
                if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) == false)
                {
                    // Only a positive basic is adjusted, and only the first suplimen row read is
                    // used. For example, a TopDisp of 20000 and a suplimen TopDisp of 1500 whose
                    // adjustin equals this month leave mBasic at 18500.
                    if (mBasic > 0)
                    {
                        sb.Clear();
                        sb.Append(" SELECT " + mtopbasic + " as TopDisp FROM suplimen WHERE emp_code = ? AND adjustin = ? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@adjustin", OleDbType.Integer);
                        mCmd1.Parameters["@EmpCode"].Value = tempCode;
                        mCmd1.Parameters["@adjustin"].Value = mMnthYear;
                        dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (dr.HasRows == true && dr != null)
                        {
                            dr.Read();
                            mBasic = mBasic - Convert.ToSingle(Conversion.Val(dr["TopDisp"] + ""));
                        }
                        dr.Close();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are recorded and not rethrown, and any fields assigned before the failure
                // keep their new values.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                        dr.Close();
                }
            }
        }

        /// <summary>
        /// Fills the translated name fields for tempCode in language mLangId, which here is the
        /// parameter, not the field of the same name, for the month in mMnthYear.
        /// </summary>
        public void CallFill_EmpInfo(int tempCode, int mLangId)
        {
            System.Data.Common.DbDataReader dr = null;
            try
            {
                if (mtopbasic == "")
                {
                    mtopbasic = "new_basic";
                }
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                // Type 1 uses parenthesised nested RIGHT JOINs; types 2, 3 and 4 use one unnested
                // RIGHT OUTER JOIN chain. Any other value leaves the command text empty.
                switch (BraneBex.GDatabaseType)
                {

                    case 1:
                        {
                            sb.Append(" SELECT empinfo_Lang.lemp_name, empgrade_Lang.lgrade, empbranch_Lang.lbranch,  ");
                            sb.Append(" empdept_Lang.ldept, EmpUnit_Lang.lUnitName, EmpGroup_Lang.lGroupName,  ");
                            sb.Append(" EmpCategory_Lang.lCategoryName, DivisionMaster_Lang.lDivisionName,  ");
                            sb.Append(" DesigMaster_Lang.lDesigName ");
                            sb.Append(" FROM  ");
                            sb.Append(" (DesigMaster_Lang RIGHT JOIN  ");
                            sb.Append(" (EmpCategory_Lang RIGHT JOIN  ");
                            sb.Append(" (EmpGroup_Lang RIGHT JOIN  ");
                            sb.Append(" (EmpUnit_Lang RIGHT JOIN  ");
                            sb.Append(" (DivisionMaster_Lang RIGHT JOIN  ");
                            sb.Append(" (empdept_Lang RIGHT JOIN  ");
                            sb.Append(" (empbranch_Lang RIGHT JOIN  ");
                            sb.Append(" (empgrade_Lang RIGHT JOIN  ");
                            // atten is the preserved side of every right join, so any translation
                            // table may lack a row and then yields null for its name.
                            sb.Append(" (empinfo_Lang RIGHT JOIN atten ON empinfo_Lang.emp_code = atten.emp_code)  ");
                            sb.Append(" ON empgrade_Lang.grade = atten.gr_code)  ");
                            sb.Append(" ON empbranch_Lang.branch = atten.br_code)  ");
                            sb.Append(" ON empdept_Lang.dept = atten.dept)  ");
                            sb.Append(" ON DivisionMaster_Lang.DivisionId = atten.divisionId)  ");
                            sb.Append(" ON EmpUnit_Lang.UnitId = atten.UnitID)  ");
                            sb.Append(" ON EmpGroup_Lang.GroupId = atten.GroupID) ");
                            sb.Append(" ON EmpCategory_Lang.CategoryID = atten.CategoryID)  ");
                            sb.Append(" ON DesigMaster_Lang.DesigId = atten.desigid) LEFT JOIN Lang_Mast  ");
                            sb.Append(" ON empinfo_Lang.Lang_Id = Lang_Mast.Lang_Id ");
                            sb.Append(" WHERE 1 = 1 ");
                            sb.Append(" AND atten.Emp_code = ? and Atten.mnth_year = ? ");
                            // Filtering on Lang_Mast.Lang_ID in the WHERE clause drops any row
                            // where empinfo_Lang has no match in Lang_Mast for that language. An
                            // employee without a translated name therefore returns no row at all.
                            sb.Append(" AND Lang_Mast.Lang_ID = ? ");
                            break;
                        }

                    case 2:
                    case 3:
                    case 4:
                        {
                            sb.Append(" SELECT empinfo_Lang.lemp_name, empgrade_Lang.lgrade, empbranch_Lang.lbranch,  ");
                            sb.Append(" empdept_Lang.ldept, EmpUnit_Lang.lUnitName, EmpGroup_Lang.lGroupName,  ");
                            sb.Append(" EmpCategory_Lang.lCategoryName, DivisionMaster_Lang.lDivisionName,  ");
                            sb.Append(" DesigMaster_Lang.lDesigName ");
                            sb.Append(" FROM empbranch_Lang RIGHT OUTER JOIN empdept_Lang RIGHT OUTER JOIN ");
                            sb.Append(" DivisionMaster_Lang RIGHT OUTER JOIN DesigMaster_Lang RIGHT OUTER JOIN ");
                            sb.Append(" EmpGroup_Lang RIGHT OUTER JOIN EmpCategory_Lang RIGHT OUTER JOIN ");
                            sb.Append(" EmpUnit_Lang RIGHT OUTER JOIN atten  ");
                            sb.Append(" ON EmpUnit_Lang.UnitId = atten.UnitID  ");
                            sb.Append(" ON EmpCategory_Lang.CategoryID = atten.CategoryID  ");
                            sb.Append(" ON EmpGroup_Lang.GroupId = atten.GroupID  ");
                            sb.Append(" ON DesigMaster_Lang.DesigId = atten.desigid  ");
                            sb.Append(" ON DivisionMaster_Lang.DivisionId = atten.divisionId  ");
                            sb.Append(" ON empdept_Lang.dept = atten.dept  ");
                            sb.Append(" ON empbranch_Lang.branch = atten.br_code LEFT OUTER JOIN ");
                            sb.Append(" empinfo_Lang INNER JOIN Lang_Mast  ");
                            sb.Append(" ON empinfo_Lang.Lang_id = Lang_Mast.Lang_id  ");
                            sb.Append(" ON atten.emp_code = empinfo_Lang.emp_code LEFT OUTER JOIN empgrade_Lang  ");
                            sb.Append(" ON atten.gr_code = empgrade_Lang.grade ");
                            sb.Append(" WHERE 1 = 1 ");
                            sb.Append(" AND atten.Emp_code = ? and Atten.mnth_year = ? ");
                            sb.Append(" AND Lang_Mast.Lang_ID = ? ");
                            break;
                        }
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@Mnth_Year", OleDbType.Integer);
                mCmd1.Parameters.Add("@Lang_ID", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = tempCode;
                mCmd1.Parameters["@Mnth_Year"].Value = mMnthYear;
                // The three parameters bind by position: employee code, month, then language id.
                mCmd1.Parameters["@Lang_ID"].Value = mLangId;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows == true)
                {
                    // The translated fields are blanked only when a row exists; with no row they
                    // keep any values from an earlier call.
                    mLName = "";
                    mLGrade = "";
                    mLBranch = "";
                    mLDept = "";

                    mLGroup = "";
                    mLDivision = "";
                    mLUnit = "";
                    mLCategory = "";
                    mLDesig = "";

                    dr.Read();
                    mLName = dr["lemp_name"].ToString();
                    mLGrade = Convert.ToString(dr["lgrade"] + "");
                    mLBranch = Convert.ToString(dr["LBranch"] + "");
                    mLDept = Convert.ToString(dr["LDept"] + "");

                    mLGroup = Convert.ToString(dr["LGroupName"]);
                    mLDivision = Convert.ToString(dr["LDivisionName"]);
                    mLUnit = Convert.ToString(dr["LUnitName"]);
                    mLCategory = Convert.ToString(dr["LCategoryName"]);
                    mLDesig = Convert.ToString(dr["LDesigName"]);
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the header address lines from either the branch in mBranch or the company in
        /// mCompId. It then loads the company name, company PAN value, logos and PF prefix from
        /// user_info, and the branch PF number from empbranch. mBranch and mCompId must already be
        /// set by CallFill_EmpInfo.
        /// </summary>
        public void GetCompanyInfo(bool mPrintBranchAdd)
        {
            System.Data.Common.DbDataReader dr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                // The branch select has no Authorised column, so the company name and the
                // authorised person are read only on the company path.
                if (mPrintBranchAdd)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" select empbranch.add1,empbranch.add2,empbranch.add3,");
                    sb.Append(" empbranch.branch as CoName from empbranch where branch=?");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@branch", OleDbType.VarChar);
                    mCmd1.Parameters["@branch"].Value = mBranch;
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    // The company path binds mCompId as an integer, while the branch path binds
                    // mBranch as text.
                    sb.Append(" select add1,add2,add3,Authorised,com_name as CoName from user_info where compid=?");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@compid", OleDbType.Integer);
                    mCmd1.Parameters["@compid"].Value = mCompId;
                }
                mCmd1.CommandText = sb.ToString();
                // CommandText is assigned after the branch choice so that whichever SQL was built
                // is the one run.
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows == true)
                {
                    dr.Read();
                    mCompanyAdd1 = Convert.ToString(dr["add1"] + "");
                    mCompanyAdd2 = Convert.ToString(dr["add2"] + "");
                    mCompanyAdd3 = Convert.ToString(dr["add3"] + "");
                    if (!mPrintBranchAdd)
                    {
                        mCompanyName = Convert.ToString(dr["CoName"] + "");
                        mAuthoPerson = Convert.ToString(dr["Authorised"] + "");
                    }
                }
                dr.Close();

                sb.Remove(0, sb.Length);
                // This second read always runs. When the company row exists it overwrites
                // mCompanyName with com_name, whichever address source was used.
                sb.Append("SELECT pf_prefix, pf_compcode, com_name as CoName, ");
                sb.Append(" pan_no as CoPan, Logo1, Logo2 FROM user_info");
                sb.Append(" WHERE compid = ? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@compid", OleDbType.Integer);
                mCmd1.Parameters["@compid"].Value = mCompId;
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows == true)
                {
                    dr.Read();
                    sb.Remove(0, sb.Length);

                    // The PF prefix joins pf_prefix and pf_compcode with a slash only when both
                    // are present. For example, AB and 123 give AB/123, and 123 alone gives 123.
                    // The shared sb serves as the buffer and is cleared afterwards.
                    if (Convert.ToString(dr["pf_prefix"] + "") != "")
                    {
                        sb.Append(Convert.ToString(dr["pf_prefix"]));
                    }
                    if (Convert.ToString(dr["pf_compcode"] + "") != "")
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append("/");
                        }
                        sb.Append(Convert.ToString(dr["pf_compcode"]));
                    }
                    mCompanyName = Convert.ToString(dr["CoName"]);
                    mCompanyPan = Convert.ToString(dr["CoPan"]);
                    mLogo1 = Convert.ToString(dr["Logo1"]);
                    mLogo2 = Convert.ToString(dr["Logo2"]);
                    mPFPrefix = sb.ToString();
                    sb.Remove(0, sb.Length);
                }
                dr.Close();
                // The session value CompanyName is read through a new Page; when it equals Demo
                // Company, that string replaces the displayed company name.
                System.Web.UI.Page page = new System.Web.UI.Page();
                if (Convert.ToString(page.Session["CompanyName"]) == "Demo Company")
                {
                    mCompanyName = "Demo Company";
                }

                sb.Clear();
                // The branch PF number follows the same prefix and slash rule, read from empbranch
                // for mBranch. With no branch row, BranchPFNo keeps its previous value.
                sb.Append(" SELECT pf_prefix, pf_compcode ");
                sb.Append(" FROM empbranch where branch=?");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@branch", OleDbType.VarChar);
                mCmd1.Parameters["@branch"].Value = mBranch;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows == true)
                {
                    dr.Read();
                    sb.Clear();
                    if (Convert.ToString(dr["pf_prefix"] + "") != "")
                    {
                        sb.Append(Convert.ToString(dr["pf_prefix"]));
                    }
                    if (Convert.ToString(dr["pf_compcode"] + "") != "")
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append("/");
                        }
                        sb.Append(Convert.ToString(dr["pf_compcode"]));
                    }
                    BranchPFNo = sb.ToString();
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                // Failures are recorded in GlobalFunctions. Fields already assigned by the earlier
                // reads stay as they are.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Lists the distinct months with webflag 1 for the employee, newest first, starting at
        /// ESSDataFilter.PayslipMnthYear. On failure it returns null.
        /// </summary>
        public DataSet FillPeriod(int mEmpCode)
        {
            DataSet dsTemp = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            sb.Remove(0, sb.Length);
            try
            {
                sb.Remove(0, sb.Length);
                sb.Append(" SELECT distinct Atten.mnth_year,Atten.emp_code");
                // The lower bound ESSDataFilter.PayslipMnthYear is concatenated into the SQL text,
                // while the employee code is bound as the single ? parameter.
                sb.Append(" FROM Atten where Atten.emp_code=? and webflag=1 and mnth_year>=" + ESSDataFilter.PayslipMnthYear + " order by  Atten.mnth_year desc");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
                mCmd1.Parameters["@Empcode"].Value = mEmpCode;
                dsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dsTemp;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                dsTemp = null;
                return null;
            }
        }

        /// <summary>
        /// Returns the distinct year values from the month table with no filter. On failure it
        /// returns null and records the exception.
        /// </summary>
        public DataSet FillYear()
        {
            DataSet dsTemp = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            sb.Remove(0, sb.Length);

            try
            {
                sb.Remove(0, sb.Length);
                sb.Append(" select distinct year from month ");
                mCmd1.CommandText = sb.ToString();

                // No parameters are added here; the query text has no ? markers.
                dsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return dsTemp;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                dsTemp = null;
                return null;
            }
        }
        #endregion
    }
}
