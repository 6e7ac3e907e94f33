/*
 * Loads one employee's record into this partial EmpInfo's fields and answers age questions from
 * the loaded birth date. CallFill_EmpInfo first clears every field through emptyFill, then builds
 * an outer-join query in the dialect of the configured database type, runs it for the given
 * employee code and copies the first row's columns into the fields. Blanks and database nulls
 * become empty strings, zeros or null. IsSeniorCitizen and IsSuperSeniorCitizen read the birth
 * date field af, so they are meaningful only after a fill has loaded it. Errors during the fill
 * are recorded on GlobalFunctions rather than thrown to the caller.
 */
using System;
using System.Data.OleDb;
using System.Data.Common;
using WebConnection;
using TorriTix;

namespace BridaFen
{
    public partial class EmpInfo
    {
        #region Fill Employee Information
        // Purpose : Fill Employee Detail 
        // Method  : CallFill_EmpInfo
        public virtual void CallFill_EmpInfo(int tempCode)
        {
            // Declared outside the try so the finally block can still close the reader when an
            // exception happens partway through reading.
            DbDataReader aReader = null;

            // Clearing first means that an unknown employee code or a failed query leaves blank,
            // zero and null values rather than the previous employee's data.
            emptyFill();
            try
            {
                // mCmd1 only carries the command text and parameter collection that are later
                // handed to objDB.ExecReader.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // sb is a field that is replaced on every call, so a query from an earlier fill is
                // never appended to.
                sb = new System.Text.StringBuilder();
                // The three branches select the same columns and differ only in join syntax and
                // table hints; the row is read by column name below, so the order of the select
                // list does not matter.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    // Each LEFT JOIN is wrapped in parentheses so the joins nest in order, and
                    // every lookup table is optional: an employee row is returned even when its
                    // division, category, group, unit, designation, bank, login or company row is
                    // missing.
                    case (byte)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" SELECT empinfo.*, DesigMaster.DesigName, DivisionMaster.DivisionName,");
                        sb.Append(" EmpCategory.CategoryName, EmpGroup.GroupName, EmpUnit.UnitName");
                        sb.Append(" ,EmpUserLogin.per_add1, EmpUserLogin.per_add2, EmpUserLogin.per_add3, ");
                        sb.Append(" EmpUserLogin.per_add4, EmpUserLogin.ChildInHostel, EmpUserLogin.AssignAutoShift, ");
                        sb.Append(" EmpUserLogin.Add80DSSR ");
                        sb.Append(" ,EmpUserLogin.pan_no_new, EmpUserLogin.AadharNo_new ");
                        sb.Append(" ,EmpUserLogin.TaxRegime_2021,EmpUserLogin.TaxRegime_2122, EmpUserLogin.TaxRegime_2223 ");//IR-61833
                        sb.Append(" ,com_name ");
                        sb.Append(" ,EmpUserLogin.fb_link, EmpUserLogin.li_link, EmpUserLogin.tw_link, EmpUserLogin.ko_link "); //---Visit Can ---------ko_link
                        sb.Append(" ,EmpUserLogin.Old_Emp_Code "); 
                        sb.Append(" ,EmpUserLogin.SpouseSrCitizen,EmpUserLogin.Taxregime_2324 "); // TT-17023
                        sb.Append(" ,user_info.add1,user_info.add2,user_info.add3,user_info.pin_code ");
                        sb.Append(" ,EmpUserLogin.Taxregime_2425 "); // TT-38126
                        sb.Append(" ,EmpUserLogin.Taxregime_2526 "); // TT-50879
                        sb.Append(" FROM (((((((empinfo LEFT JOIN DivisionMaster");
                        sb.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId) LEFT JOIN EmpCategory");
                        sb.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID) LEFT JOIN EmpGroup");
                        sb.Append(" ON empinfo.GroupId = EmpGroup.GroupID) LEFT JOIN EmpUnit");
                        sb.Append(" ON empinfo.UnitID = EmpUnit.UnitID) LEFT JOIN DesigMaster");
                        sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId) LEFT JOIN BankMaster");
                        // The NOLOCK table hint makes SQL Server read EmpUserLogin without taking
                        // shared locks, so the query is not blocked by writers on that table but
                        // may see uncommitted values there.
                        sb.Append(" ON empinfo.BankId = BankMaster.BankId) LEFT JOIN EmpUserLogin WITH (NOLOCK) ");
                        sb.Append(" ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE ");
                        sb.Append(" ) LEFT JOIN user_info ON empinfo.Compid = user_info.Compid ");
                        sb.Append(" Where empinfo.Emp_code =?");
                        break;
                    // Same query as the SQL Server branch without the NOLOCK hint; the
                    // Taxregime_2425 and Taxregime_2526 columns come before the user_info columns
                    // here, which is harmless because fields are read by name.
                    case (byte)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" SELECT empinfo.*, DesigMaster.DesigName, DivisionMaster.DivisionName,");
                        sb.Append(" EmpCategory.CategoryName, EmpGroup.GroupName, EmpUnit.UnitName");
                        sb.Append(" ,EmpUserLogin.per_add1, EmpUserLogin.per_add2, EmpUserLogin.per_add3, ");
                        sb.Append(" EmpUserLogin.per_add4, EmpUserLogin.ChildInHostel, EmpUserLogin.AssignAutoShift, ");
                        sb.Append(" EmpUserLogin.Add80DSSR ");
                        sb.Append(" ,EmpUserLogin.pan_no_new, EmpUserLogin.AadharNo_new ");
                        sb.Append(" ,EmpUserLogin.TaxRegime_2021,EmpUserLogin.TaxRegime_2122, EmpUserLogin.TaxRegime_2223 ");//IR-61833
                        sb.Append(" ,com_name ");
                        sb.Append(" ,EmpUserLogin.fb_link, EmpUserLogin.li_link, EmpUserLogin.tw_link, EmpUserLogin.ko_link "); //---Visit Can ---------ko_link
                        sb.Append(" ,EmpUserLogin.Old_Emp_Code "); 
                        sb.Append(" ,EmpUserLogin.SpouseSrCitizen,EmpUserLogin.Taxregime_2324 "); // TT-17023
                        sb.Append(" ,EmpUserLogin.Taxregime_2425 "); // TT-38126
                        sb.Append(" ,EmpUserLogin.Taxregime_2526 "); // TT-50879
                        sb.Append(" ,user_info.add1,user_info.add2,user_info.add3,user_info.pin_code ");
                        sb.Append(" FROM (((((((empinfo LEFT JOIN DivisionMaster");
                        sb.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId) LEFT JOIN EmpCategory");
                        sb.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID) LEFT JOIN EmpGroup");
                        sb.Append(" ON empinfo.GroupId = EmpGroup.GroupID) LEFT JOIN EmpUnit");
                        sb.Append(" ON empinfo.UnitID = EmpUnit.UnitID) LEFT JOIN DesigMaster");
                        sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId) LEFT JOIN BankMaster");
                        sb.Append(" ON empinfo.BankId = BankMaster.BankId) LEFT JOIN EmpUserLogin ");
                        sb.Append(" ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE ");
                        sb.Append(" ) LEFT JOIN user_info ON empinfo.Compid = user_info.Compid ");
                        sb.Append(" Where empinfo.Emp_code =?");
                        break;
                    // Oracle uses the (+) marker on the lookup side of each condition to get the
                    // same outer-join behaviour, with all tables listed in a comma-separated FROM
                    // clause.
                    case (byte)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT empinfo.*, DesigMaster.DesigName, DivisionMaster.DivisionName,");
                        sb.Append(" EmpCategory.CategoryName, EmpGroup.GroupName, EmpUnit.UnitName");
                        sb.Append(" ,EmpUserLogin.per_add1, EmpUserLogin.per_add2, EmpUserLogin.per_add3, ");
                        sb.Append(" EmpUserLogin.per_add4, EmpUserLogin.ChildInHostel, EmpUserLogin.AssignAutoShift, ");
                        sb.Append(" EmpUserLogin.Add80DSSR ");
                        sb.Append(" ,EmpUserLogin.pan_no_new, EmpUserLogin.AadharNo_new ");
                        sb.Append(" ,EmpUserLogin.TaxRegime_2021,EmpUserLogin.TaxRegime_2122, EmpUserLogin.TaxRegime_2223 ");//IR-61833
                        sb.Append(" ,com_name ");
                        sb.Append(" ,EmpUserLogin.fb_link, EmpUserLogin.li_link, EmpUserLogin.tw_link, EmpUserLogin.ko_link "); //---Visit Can ---------ko_link
                        sb.Append(" ,EmpUserLogin.Old_Emp_Code "); 
                        sb.Append(" ,EmpUserLogin.SpouseSrCitizen,EmpUserLogin.Taxregime_2324 "); // TT-17023
                        sb.Append(" ,user_info.add1,user_info.add2,user_info.add3,user_info.pin_code");
                        sb.Append(" ,EmpUserLogin.Taxregime_2425 "); // TT-38126
                        sb.Append(" ,EmpUserLogin.Taxregime_2526 "); // TT-50879
                        sb.Append(" FROM Empinfo,DivisionMaster,EmpCategory,EmpGroup,EmpUnit,DesigMaster,");
                        sb.Append(" BankMaster, EmpUserLogin, user_info Where empinfo.DivisionId = DivisionMaster.DivisionId(+)");
                        sb.Append(" And empinfo.CategoryID = EmpCategory.CategoryID(+)");
                        sb.Append(" And empinfo.GroupId = EmpGroup.GroupID(+)");
                        sb.Append(" And empinfo.UnitID = EmpUnit.UnitID(+)");
                        sb.Append(" And empinfo.DesigId = DesigMaster.DesigId(+)");
                        sb.Append(" And empinfo.BankId = BankMaster.BankId(+)");
                        sb.Append(" And empinfo.EMP_CODE = EmpUserLogin.EMP_CODE(+) ");
                        sb.Append(" And empinfo.Compid = user_info.Compid(+) ");
                        sb.Append(" And empinfo.Emp_code =?");
                        break;
                }
                // The single ? placeholder is filled by the one parameter added below; OLE DB
                // binds parameters by position, so the parameter name does not have to match
                // anything in the SQL.
                mCmd1.CommandText = sb.ToString();
                // Clearing avoids carrying over parameters left on the shared command from an
                // earlier use, which would shift the positional binding.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = tempCode;
                aReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // At most the first row is used. When no row matches, the fields keep the values
                // set by emptyFill and no error is recorded.
                if (aReader.HasRows)
                {
                    aReader.Read();
                    // Appending "" turns DBNull into an empty string, because DBNull converts to
                    // an empty string, so nullable text columns never yield null here.
                    mNameTitle = System.Convert.ToString(aReader["NameTitle"] + "");
                    mEmpName = System.Convert.ToString(aReader["Emp_name"] + "");
                    mEmpTCode = System.Convert.ToString(aReader["Emp_t_code"] + "");
                    // Val parses the leading numeric part and gives 0 for an empty string, so a
                    // null Emp_code becomes 0 instead of throwing.
                    mEmpCode = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["Emp_code"] + ""));

                    mlocadd1 = System.Convert.ToString(aReader["loc_add1"] + "");
                    mlocadd2 = System.Convert.ToString(aReader["loc_add2"] + "");
                    mlocadd3 = System.Convert.ToString(aReader["loc_add3"] + "");
                    mlocadd4 = System.Convert.ToString(aReader["loc_add4"] + "");
                    mperadd1 = System.Convert.ToString(aReader["per_add1"] + "");
                    mperadd2 = System.Convert.ToString(aReader["per_add2"] + "");
                    mperadd3 = System.Convert.ToString(aReader["per_add3"] + "");
                    mperadd4 = System.Convert.ToString(aReader["per_add4"] + "");

                    // Each date column maps to a nullable field: DBNull gives null, and any other
                    // value is converted with Convert.ToDateTime.
                    if (aReader["do_birth"] == System.DBNull.Value)
                        af = null;
                    else
                        af = Convert.ToDateTime(aReader["do_birth"]);

                    if (aReader["do_join"] == System.DBNull.Value)
                        mdojoin = null;
                    else
                        mdojoin = Convert.ToDateTime(aReader["do_join"]);

                    if (aReader["do_left"] == System.DBNull.Value)
                        mdoleft = null;
                    else
                        mdoleft = Convert.ToDateTime(aReader["do_left"]);

                    if (aReader["do_resign"] == System.DBNull.Value)
                        mdoResign = null;
                    else
                        mdoResign = Convert.ToDateTime(aReader["do_resign"]);

                    if (aReader["do_resignoffer"] == System.DBNull.Value)
                        mdoResignOffer = null;
                    else
                        mdoResignOffer = Convert.ToDateTime(aReader["do_resignoffer"]);

                    if (aReader["date_cm"] == System.DBNull.Value)
                        mdate_cm = null;
                    else
                        mdate_cm = Convert.ToDateTime(aReader["date_cm"]);

                    if (aReader["ProbDate"] == System.DBNull.Value)
                        mProbDate = null;
                    else
                        mProbDate = Convert.ToDateTime(aReader["ProbDate"]);

                    if (aReader["PfSettledate"] == System.DBNull.Value)
                        mPfSettledate = null;
                    else
                        mPfSettledate = Convert.ToDateTime(aReader["PfSettledate"]);

                    // Only an exact upper-case "F" sets mWoman; "f", blank or any other value
                    // gives false.
                    msex = System.Convert.ToString(aReader["sex"] + "");
                    if (msex == "F")
                        mWoman = true;
                    else
                        mWoman = false;

                    mmaritalstatus = System.Convert.ToString(aReader["marital_status"] + "");

                    // The lookup ids stay null when unset, which keeps "no link" separate from id
                    // 0; the matching name fields below are empty strings when the join found no
                    // row.
                    if (aReader["DesigId"] == System.DBNull.Value)
                        mDesigId = null;
                    else
                        mDesigId = Convert.ToInt32(aReader["DesigId"]);

                    if (aReader["DivisionId"] == System.DBNull.Value)
                        mDivisionId = null;
                    else
                        mDivisionId = Convert.ToInt32(aReader["DivisionId"]);

                    if (aReader["CategoryId"] == System.DBNull.Value)
                        mCategoryId = null;
                    else
                        mCategoryId = Convert.ToInt32(aReader["CategoryId"]);

                    if (aReader["GroupId"] == System.DBNull.Value)
                        mGroupId = null;
                    else
                        mGroupId = Convert.ToInt32(aReader["GroupId"]);

                    if (aReader["UnitId"] == System.DBNull.Value)
                        mUnitId = null;
                    else
                        mUnitId = Convert.ToInt32(aReader["UnitId"]);

                    mGrade = System.Convert.ToString(aReader["gr_code"] + "");
                    mBranch = System.Convert.ToString(aReader["br_code"] + "");
                    mDept = System.Convert.ToString(aReader["dept"] + "");

                    mDesigName = System.Convert.ToString(aReader["DesigName"] + "");
                    mDivisionName = System.Convert.ToString(aReader["DivisionName"] + "");
                    mCategoryName = System.Convert.ToString(aReader["CategoryName"] + "");
                    mGroupName = System.Convert.ToString(aReader["GroupName"] + "");
                    mUnitName = System.Convert.ToString(aReader["UnitName"] + "");

                    mptno = System.Convert.ToString(aReader["pt_no"] + "");
                    mpfno = System.Convert.ToString(aReader["pf_no"] + "");

                    // The PAN value comes from the login table and is passed through
                    // GlobalFunctions.dCodePwd with 27 only when it is not blank, so an empty
                    // value stays empty.
                    mpanno = System.Convert.ToString(aReader["pan_no_new"] + "");
                    if (mpanno.Trim() != string.Empty)
                        mpanno = GlobalFunctions.dCodePwd(mpanno, (byte)27);

                    mesicno = System.Convert.ToString(aReader["esic_no"] + "");
                    // A null or non-numeric ticket_no becomes 0 through Val; a numeric prefix such
                    // as "12abc" gives 12.
                    mticketno =
                        System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["ticket_no"] + ""));

                    mfathername = System.Convert.ToString(aReader["father_name"] + "");
                    mtelno = System.Convert.ToString(aReader["tel_no"] + "");

                    mpertel = System.Convert.ToString(aReader["per_tel"] + "");
                    mpassword = System.Convert.ToString(aReader["password"] + "");
                    moff_tel = System.Convert.ToString(aReader["off_tel"] + "");
                    mext_no = System.Convert.ToString(aReader["ext_no"] + "");
                    mmob_tel = System.Convert.ToString(aReader["mob_tel"] + "");
                    mEmail = System.Convert.ToString(aReader["Email"] + "");
                    mAltEmailID = System.Convert.ToString(aReader["AltEmailID"] + "");

                    // The child count is capped at 2: a stored 3 gives 2, and a null or blank
                    // gives 0. The value is parsed twice, once for the comparison and once for the
                    // result.
                    mNoOfChild = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["Child"] + "")) > 2 ? 2 : Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["Child"] + ""));

                    // Same cap of 2 for ChildInHostel, which comes from the login table and so is
                    // 0 when no login row was joined.
                    NoOfChildInHostel = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["ChildInHostel"] + "")) > 2 ? 2 : Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["ChildInHostel"] + ""));
                    mpfflag = System.Convert.ToString(aReader["pf_flag"] + "");
                    mptflag = System.Convert.ToString(aReader["lab_flag"] + "");
                    mesicflag = System.Convert.ToString(aReader["esic_flag"] + "");

                    madd80d = System.Convert.ToString(aReader["add80d"] + "");
                    mAdd80DSSR = System.Convert.ToString(aReader["Add80DSSR"] + "");
                    madd80d1 = System.Convert.ToString(aReader["add80d1"] + "");
                    madd80dd = System.Convert.ToString(aReader["add80dd"] + "");
                    // A blank or null NRIFlag is stored as "N", whereas emptyFill sets it to an
                    // empty string, so "" means no row was loaded.
                    mNRIFlag = System.Convert.ToString(aReader["NRIFlag"] + "") != "" ? System.Convert.ToString(aReader["NRIFlag"] + "") : "N";
                    // mHandicap is true only when pf_noncont parses to exactly 1; 0, blank or any
                    // other number gives false.
                    mHandicap = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["pf_noncont"] + "")) == (int)1 ? true : false;
                    // The ESIC and PF employee codes are held as nullable 64-bit values: DBNull
                    // gives null, and otherwise Val parses the value, so a non-numeric text gives
                    // 0 rather than null.
                    if (aReader["esic_empcode_t"] == System.DBNull.Value)
                        mESICNew = null;
                    else
                        mESICNew = Convert.ToInt64(Microsoft.VisualBasic.Conversion.Val(aReader["esic_empcode_t"] + ""));
                    if (aReader["pf_empcode"] == System.DBNull.Value)
                        mPFNew = null;
                    else
                        mPFNew = Convert.ToInt64(Microsoft.VisualBasic.Conversion.Val(aReader["pf_empcode"] + ""));
                    mFPFno = System.Convert.ToString(aReader["fpf_no"] + "");
                    mphoto = System.Convert.ToString(aReader["photo"] + "");
                    // CardPunch is converted directly without Val, so a value that does not fit in
                    // a 16-bit integer throws and ends the fill in the catch block.
                    if (aReader["CardPunch"] == System.DBNull.Value)
                        mCardPunch = null;
                    else
                        mCardPunch = Convert.ToInt16(aReader["CardPunch"]);
                    mwklyoff = System.Convert.ToString(aReader["wklyoff"] + "");
                    mStayingIn = System.Convert.ToString(aReader["stayingin"] + "");
                    mEmp_Type = System.Convert.ToString(aReader["Emp_Type"] + "");
                    mEmpStatus = System.Convert.ToString(aReader["EmpStatus"] + "");
                    if (aReader["LstPassDt"] == System.DBNull.Value)
                        mLstPassDt = null;
                    else
                        mLstPassDt = Convert.ToDateTime(aReader["LstPassDt"]);
                    mCompId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["CompId"] + ""));
                    PfRemarks = System.Convert.ToString(aReader["PfRemarks"] + "");
                    EsicRemarks = System.Convert.ToString(aReader["EsicRemarks"] + "");
                    // Convert.ToByte throws OverflowException when the parsed value is outside 0
                    // to 255; that exception is caught below and leaves the remaining fields at
                    // their cleared values.
                    EmpAssignAutoShift = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(aReader["AssignAutoShift"] + ""));
                    mAdharNo = System.Convert.ToString(aReader["AadharNo_new"] + "");
                    // The Aadhaar value goes through the same dCodePwd step with 27 as the PAN,
                    // and again only when it is not blank.
                    if (mAdharNo.Trim() != string.Empty)
                        mAdharNo = GlobalFunctions.dCodePwd(mAdharNo, (byte)27);
                    mGradeId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["GradeId"] + ""));
                    mBranchId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["BranchId"] + ""));
                    mDeptId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["DeptId"] + ""));
                    isprofessional = System.Convert.ToString(aReader["isprofessional"] + "");
                    SysUserName = System.Convert.ToString(aReader["SysUserName"] + "");
                    // Each tax regime column and SpouseSrCitizen is parsed with Val and stored as
                    // a byte, so a null or missing login row gives 0.
                    TaxRegime_2021 = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(aReader["TaxRegime_2021"] + "")); // ITTAX-T3297
                    TaxRegime_2122 = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(aReader["TaxRegime_2122"] + ""));
                    TaxRegime_2223 = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(aReader["TaxRegime_2223"] + "")); //IR-61833

                    TaxRegime_2324 = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(aReader["Taxregime_2324"] + "")); // TT-17023
                    SpouseSrCitizen = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(aReader["SpouseSrCitizen"] + ""));

                    TaxRegime_2425 = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(aReader["Taxregime_2425"] + "")); // TT-38126
                    TaxRegime_2526 = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(aReader["Taxregime_2526"] + "")); // TT-50879

                    WebUserGroupIds = System.Convert.ToString(aReader["WebUserGroupIds"] + "");
                    mCompName = System.Convert.ToString(aReader["com_name"] + "");
                    fb_link = System.Convert.ToString(aReader["fb_link"] + "");
                    li_link = System.Convert.ToString(aReader["li_link"] + "");
                    tw_link = System.Convert.ToString(aReader["tw_link"] + "");
                    ko_link = System.Convert.ToString(aReader["ko_link"] + ""); //---Visit Can ---------ko_link
                    Old_Emp_Code = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(aReader["Old_Emp_Code"] + ""));

                    // These address fields come from the user_info row joined on Compid, not from
                    // the employee, and are empty when no company row matched.
                    Company_Add1 = System.Convert.ToString(aReader["add1"] + "");
                    Company_add2 = System.Convert.ToString(aReader["add2"] + "");
                    Company_add3 = System.Convert.ToString(aReader["add3"] + "");
                    Company_PinCode = System.Convert.ToString(aReader["pin_code"] + "");

                }
                // Closed explicitly on the success path; the finally block covers the paths where
                // an exception skips this line.
                aReader.Close();
            }
            catch (Exception exc)
            {
                // The exception is stored rather than rethrown, so callers must check
                // GlobalFunctions.gException or GErrorMsg to tell a failed fill from an employee
                // with blank data.
                GlobalFunctions.gException = exc;
                GlobalFunctions.GErrorMsg = exc.Message;
            }
            finally
            {
                // The reader is null when the failure happened before ExecReader returned, and may
                // already be closed after a normal run, so both cases are checked.
                if (aReader != null)
                {
                    if (!aReader.IsClosed) aReader.Close();
                }
            }
        }

        // Purpose : Empty Employee Detail
        // Method  : emptyFill
        // Where   : CallFill_EmpInfo
        private void emptyFill()
        {
            // Sets every field filled by CallFill_EmpInfo to its empty value: strings to "",
            // nullable dates and ids to null, and numeric and byte fields to 0.
            try
            {
                mNameTitle = "";
                mEmpName = "";
                mEmpTCode = "";

                mlocadd1 = "";
                mlocadd2 = "";
                mlocadd3 = "";
                mlocadd4 = "";

                mperadd1 = "";
                mperadd2 = "";
                mperadd3 = "";
                mperadd4 = "";
                af = null;
                mdojoin = null;
                mdoleft = null;
                mdoResign = null;
                mdoResignOffer = null;
                mdate_cm = null;
                mProbDate = null;
                mPfSettledate = null;
                // Because msex has just been set to "", this check always leaves mWoman false.
                msex = "";
                if (msex == "F")
                    mWoman = true;
                else
                    mWoman = false;

                mmaritalstatus = "";

                mDesigId = null;
                mDivisionId = null;
                mCategoryId = null;
                mGroupId = null;
                mUnitId = null;

                mGrade = "";
                mBranch = "";
                mDept = "";

                mDesigName = "";
                mDivisionName = "";
                mCategoryName = "";
                mGroupName = "";
                mUnitName = "";

                mptno = "";
                mpfno = "";

                // PAN and Aadhaar are cleared to plain empty strings, which CallFill_EmpInfo
                // leaves unchanged because it only decodes non-blank values.
                mpanno = "";
                mesicno = "";
                mticketno = 0;

                mfathername = "";
                mtelno = "";
                mpertel = "";
                mpassword = "";
                moff_tel = "";
                mext_no = "";
                mmob_tel = "";
                mEmail = "";
                mAltEmailID = "";

                mNoOfChild = 0;
                mpfflag = "";
                mptflag = "";
                mesicflag = "";

                madd80d = "";
                madd80d1 = "";
                madd80dd = "";
                // Cleared to "" rather than "N", so a blank flag shows that no employee row was
                // loaded.
                mNRIFlag = "";
                mHandicap = false;
                mESICNew = null;
                mPFNew = null;
                mFPFno = "";
                mphoto = "";
                mCardPunch = null;
                mwklyoff = "";
                mStayingIn = "";
                mEmp_Type = "";
                mEmpStatus = "";
                mLstPassDt = null;
                EmpAssignAutoShift = 0;
                SysUserName = "";
                TaxRegime_2021 = 0; // ITTAX-T3297
                TaxRegime_2122 = 0;
                TaxRegime_2223 = 0;//IR-61833
                // mEmpCode is reset to 0, which lets a caller tell after a fill whether a row was
                // found, since a matched row supplies its own code.
                mEmpCode = 0;
                NoOfChildInHostel = 0;
                mAdd80DSSR = "";
                mCompId = 0;
                PfRemarks = "";
                EsicRemarks = "";
                mAdharNo = "";
                mGradeId = 0;
                mBranchId = 0;
                mDeptId = 0;
                isprofessional = "";
                TaxRegime_2324 = 0;
                SpouseSrCitizen = 0;
                TaxRegime_2425 = 0;
                TaxRegime_2526 = 0;
                WebUserGroupIds = "";
                mCompName = "";
                fb_link = "";
                li_link = "";
                tw_link = "";
                ko_link = "";
                Old_Emp_Code = 0;
                Company_Add1 = "";
                Company_add2 = "";
                Company_add3 = "";
                Company_PinCode = "";
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Other Function

        #region Is Senior Citizen
        // Purpose : Employee age more than 60 Years (65 Years for periods before 2011)
        // Method  : IsSeniorCitizen
        public bool IsSeniorCitizen(int mFromPeriod)
        {
            // The age threshold depends on the year of the period: 60 years from 2011 onward and
            // 65 years before that.
            int temp = 0;
            // TT-33360
            if (Convert.ToInt32(mFromPeriod.ToString().Substring(0, 4)) >= 2011)
            {
                temp = 60;
            }
            else
            {
                temp = 65;
            }

            // mFromPeriod must have at least six digits in the form yyyymm: 201104 gives 1 April
            // 2011. A shorter number makes Substring throw, and a month outside 1 to 12 makes the
            // DateTime constructor throw. With a birth date of 15 Mar 1950, adding 60 years gives
            // 15 Mar 2010, which is before 1 Apr 2011, so the result is true. The comparison is
            // strict, so a birth date of 1 Apr 1951 gives exactly 1 Apr 2011 and returns false.
            if (Convert.ToDateTime(af).AddYears(temp) < new DateTime(Convert.ToInt32(mFromPeriod.ToString().Substring(0, 4)), Convert.ToInt32(mFromPeriod.ToString().Substring(4, 2)), 1))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Uses the same yyyymm period parsing and strict comparison as IsSeniorCitizen, with a
        /// fixed 80-year threshold that does not depend on the year: for period 202504 the check
        /// date is 1 Apr 2025, so a birth date of 31 Mar 1945 returns true and 1 Apr 1945 returns
        /// false.
        /// </summary>
        public bool IsSuperSeniorCitizen(int mFromPeriod)
        {
            if (Convert.ToDateTime(af).AddYears(80) < new DateTime(Convert.ToInt32(mFromPeriod.ToString().Substring(0, 4)), Convert.ToInt32(mFromPeriod.ToString().Substring(4, 2)), 1))
            {
                return true;
            }
            else
                return false;
        }
        #endregion
        #endregion

    }
}
