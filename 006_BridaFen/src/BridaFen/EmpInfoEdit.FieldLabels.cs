/*
 * Builds the lists of selectable employee fields with readable labels, as DataTables of
 * FieldLabel, FieldName and TableName. MasterFieldList and OtherFieldList run a query chosen by
 * database type or module name, mostly with a where 1 = 2 filter so that only column metadata
 * comes back, and turn each result column into one row. The EmpPay module instead turns col_mast
 * rows into entries. MasterFieldLebel maps lower-case column names to display labels,
 * GetMasterFieldDisplayLebel gives long labels for the tax-flag columns, and
 * GetMasterFieldSaveLebel maps those labels back. Both list methods share the class's sb and mCmd1
 * fields, and each prepares mCmd1 through BraneBex.GetCommand before its query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Web;
using System.Text;
using TorriTix;
using WebConnection;

using PelriZa;
using PelriZa.Interface;

namespace BridaFen
{
    #region Mastersetting
    public partial class EmpInfoEdit
    {
        #region Get Master Field List of employee master

        /// <summary>
        /// Returns the field list for the employee master screen. On any exception it returns the
        /// table built so far, which may be empty but always has its three columns. When
        /// IsUAEOrInternationlKey is true, the Aadhar, PAN and UAN columns are left out.
        /// </summary>
        public DataTable MasterFieldList(bool IsUAEOrInternationlKey = false)
        {
            sb = new StringBuilder();
            DataRow rw;
            DataSet Ds;
            // The result table is created before the try, so even the catch block returns a table
            // with the three string columns.
            DataTable Dt = new DataTable("EmpMasterField");
            DataColumn workCol1 = new DataColumn("FieldLabel", Type.GetType("System.String"));
            DataColumn workCol2 = new DataColumn("FieldName", Type.GetType("System.String"));
            DataColumn workCol3 = new DataColumn("TableName", Type.GetType("System.String"));
            Dt.Columns.Add(workCol1);
            Dt.Columns.Add(workCol2);
            Dt.Columns.Add(workCol3);

            try
            {
                // mCmd1 is the class's shared command. It is prepared here, and then only its
                // CommandText and Parameters are handed to objDB.
                BraneBex.GetCommand(ref mCmd1);

                // The column list is the same in every case and only the join syntax differs, so a
                // column added to one case has to be added to each case to appear for all
                // databases. A database type not listed leaves sb empty.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT empinfo.loc_add1,empinfo.loc_add2,empinfo.loc_add3,empinfo.loc_add4,empinfo.tel_no, ");
                        sb.Append(" EmpUserLogin.per_add1,EmpUserLogin.per_add2,EmpUserLogin.per_add3,EmpUserLogin.per_add4,");
                        sb.Append(" empinfo.off_tel,empinfo.ext_no,empinfo.mob_tel, ");
                        sb.Append(" empinfo.father_name, empinfo.Husband_name, empinfo.marital_status,");
                        sb.Append(" EmpUserLogin.pan_no_new, ");
                        sb.Append(" empinfo.email,");
                        sb.Append(" empinfo.child,empinfo.AltEmailID,EmpUserLogin.AadharNo_new, ");
                        sb.Append(" empinfo.bank_acno, EmpUserLogin.uanno, ");
                        sb.Append(" EmpUserLogin.CityName, EmpUserLogin.DistrictName, EmpUserLogin.StateName, EmpUserLogin.PinCode ");
                        sb.Append(" ,empinfo.p_Pin, empinfo.p_City, empinfo.p_dist, empinfo.p_state ");
                        sb.Append(" ,empinfo.per_tel ");
                        sb.Append(" FROM (((((((empinfo LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId)  ");
                        sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId) ");
                        sb.Append(" LEFT JOIN BankMaster ON empinfo.BankId = BankMaster.Bankid)");
                        sb.Append(" LEFT JOIN EmpGroup ON empinfo.GroupId = EmpGroup.GroupId) ");
                        sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryId = EmpCategory.CategoryId) ");
                        sb.Append(" LEFT JOIN EmpUnit ON empinfo.unitId = EmpUnit.unitId )");
                        sb.Append(" inner join EmpUserLogin ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE) ");
                        sb.Append(" INNER JOIN (StateMast INNER JOIN empbranch ON StateMast.State_ID = empbranch.State_ID) ON empinfo.br_code = empbranch.branch ");

                        // where 1=2 matches no rows, so the result carries only column names and
                        // types, which is all the loop below reads.
                        sb.Append("  where 1=2");

                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT empinfo.loc_add1,empinfo.loc_add2,empinfo.loc_add3,empinfo.loc_add4,empinfo.tel_no, ");
                        sb.Append(" EmpUserLogin.per_add1,EmpUserLogin.per_add2,EmpUserLogin.per_add3,EmpUserLogin.per_add4,");
                        sb.Append(" empinfo.off_tel,empinfo.ext_no,empinfo.mob_tel, ");
                        sb.Append(" empinfo.father_name, empinfo.Husband_name, empinfo.marital_status,");
                        sb.Append(" EmpUserLogin.pan_no_new, ");
                        sb.Append(" empinfo.email,");
                        sb.Append(" empinfo.child,empinfo.AltEmailID,EmpUserLogin.AadharNo_new, ");
                        sb.Append(" empinfo.bank_acno, EmpUserLogin.uanno, ");
                        sb.Append(" EmpUserLogin.CityName, EmpUserLogin.DistrictName, EmpUserLogin.StateName, EmpUserLogin.PinCode ");
                        sb.Append(" ,empinfo.p_Pin, empinfo.p_City, empinfo.p_dist, empinfo.p_state ");
                        sb.Append(" ,empinfo.per_tel ");
                        sb.Append(" FROM (((((((empinfo LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId)  ");
                        sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId) ");
                        sb.Append(" LEFT JOIN BankMaster ON empinfo.BankId = BankMaster.Bankid)");
                        sb.Append(" LEFT JOIN EmpGroup ON empinfo.GroupId = EmpGroup.GroupId) ");
                        sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryId = EmpCategory.CategoryId) ");
                        sb.Append(" LEFT JOIN EmpUnit ON empinfo.unitId = EmpUnit.unitId )");
                        sb.Append(" inner join EmpUserLogin WITH (NOLOCK) ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE) ");
                        sb.Append(" INNER JOIN (StateMast INNER JOIN empbranch ON StateMast.State_ID = empbranch.State_ID) ON empinfo.br_code = empbranch.branch ");
                        sb.Append("  where 1=2");

                        break;
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT empinfo.loc_add1,empinfo.loc_add2,empinfo.loc_add3,empinfo.loc_add4,empinfo.tel_no, ");
                        sb.Append(" EmpUserLogin.per_add1,EmpUserLogin.per_add2,EmpUserLogin.per_add3,EmpUserLogin.per_add4,");
                        sb.Append(" empinfo.off_tel,empinfo.ext_no,empinfo.mob_tel, ");
                        sb.Append(" empinfo.father_name, empinfo.Husband_name, empinfo.marital_status,");
                        sb.Append(" EmpUserLogin.pan_no_new, ");
                        sb.Append(" empinfo.email,");
                        sb.Append(" empinfo.child,empinfo.AltEmailID,EmpUserLogin.AadharNo_new, ");
                        sb.Append(" empinfo.bank_acno, EmpUserLogin.uanno, ");
                        sb.Append(" EmpUserLogin.CityName, EmpUserLogin.DistrictName, EmpUserLogin.StateName, EmpUserLogin.PinCode ");
                        sb.Append(" ,empinfo.p_Pin, empinfo.p_City, empinfo.p_dist, empinfo.p_state ");
                        sb.Append(" ,empinfo.per_tel ");
                        sb.Append(" FROM (((((((empinfo LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId)  ");
                        sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId) ");
                        sb.Append(" LEFT JOIN BankMaster ON empinfo.BankId = BankMaster.Bankid)");
                        sb.Append(" LEFT JOIN EmpGroup ON empinfo.GroupId = EmpGroup.GroupId) ");
                        sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryId = EmpCategory.CategoryId) ");
                        sb.Append(" LEFT JOIN EmpUnit ON empinfo.unitId = EmpUnit.unitId )");
                        sb.Append(" inner join EmpUserLogin WITH (NOLOCK) ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE) ");
                        sb.Append(" INNER JOIN (StateMast INNER JOIN empbranch ON StateMast.State_ID = empbranch.State_ID) ON empinfo.br_code = empbranch.branch ");
                        sb.Append("  where 1=2");

                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT empinfo.loc_add1,empinfo.loc_add2,empinfo.loc_add3,empinfo.loc_add4,empinfo.tel_no, ");
                        sb.Append(" EmpUserLogin.per_add1,EmpUserLogin.per_add2,EmpUserLogin.per_add3,EmpUserLogin.per_add4,");
                        sb.Append(" empinfo.off_tel,empinfo.ext_no,empinfo.mob_tel, ");
                        sb.Append(" empinfo.father_name, empinfo.Husband_name, empinfo.marital_status,");
                        sb.Append(" EmpUserLogin.pan_no_new, ");
                        sb.Append(" empinfo.email,");
                        sb.Append(" empinfo.child,empinfo.AltEmailID,EmpUserLogin.AadharNo_new, ");
                        sb.Append(" empinfo.bank_acno, EmpUserLogin.uanno, ");
                        sb.Append(" EmpUserLogin.CityName, EmpUserLogin.DistrictName, EmpUserLogin.StateName, EmpUserLogin.PinCode ");
                        sb.Append(" ,empinfo.p_Pin, empinfo.p_City, empinfo.p_dist, empinfo.p_state ");
                        sb.Append(" ,empinfo.per_tel ");
                        // This case joins with (+) outer-join markers on the right-hand tables
                        // instead of LEFT JOIN, and selects the same columns as the other cases.
                        sb.Append(" FROM empinfo,DesigMaster,DivisionMaster,BankMaster,EmpGroup,");
                        sb.Append(" EmpCategory,EmpUnit,StateMast,empbranch, EmpUserLogin ");
                        sb.Append(" Where empinfo.DesigId = DesigMaster.DesigId(+)  ");
                        sb.Append(" And empinfo.DivisionId = DivisionMaster.DivisionId(+) ");
                        sb.Append(" And empinfo.BankId = BankMaster.Bankid(+)");
                        sb.Append(" And empinfo.GroupId = EmpGroup.GroupId(+) ");
                        sb.Append(" And empinfo.CategoryId = EmpCategory.CategoryId(+) ");
                        sb.Append(" And empinfo.unitId = EmpUnit.unitId(+)");
                        sb.Append(" And StateMast.State_ID = empbranch.State_ID");
                        sb.Append(" And empinfo.br_code = empbranch.branch ");
                        sb.Append(" And empinfo.EMP_CODE = EmpUserLogin.EMP_CODE ");
                        break;
                }

                mCmd1.CommandText = sb.ToString();

                // Only the column collection of Ds.Tables[0] is used; this method never reads its
                // row data.
                Ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // Columns become entries in result order, so the order of the SELECT list sets the
                // order of the list.
                for (int i = 0; i <= (Ds.Tables[0].Columns.Count - 1); i++)
                {
                    // Column names are compared in lower case, so the check holds whatever case
                    // the provider reports them in.
                    if (IsUAEOrInternationlKey == true && ((Ds.Tables[0].Columns[i].ColumnName.ToLower() == "aadharno_new" || Ds.Tables[0].Columns[i].ColumnName.ToLower() == "pan_no_new") || Ds.Tables[0].Columns[i].ColumnName.ToLower() == "uanno"))
                    {
                        //UAE or International key is true then do not display Aadhar, pan and uan field in the save direcory tree view
                    }
                    else
                    {

                        rw = Dt.NewRow();

                        // The label lookup gets the lower-cased name, which matches the lower-case
                        // keys of MasterFieldLebel. A name it doesn't know comes back unchanged as
                        // its own label.
                        rw["FieldLabel"] = MasterFieldLebel(Ds.Tables[0].Columns[i].ColumnName.ToLower());

                        // FieldName packs the column name and its .NET type joined by #, so
                        // loc_add1 of type string gives loc_add1#System.String. The n_ prefixed PF
                        // and ESIC names are stored without the prefix: n_pf_empcode of type Int32
                        // gives pf_empcode#System.Int32, while its label stays PF Number (With
                        // Company Prefix).
                        if ((Ds.Tables[0].Columns[i].ColumnName.ToLower() == "n_pf_empcode"))
                        {
                            rw["FieldName"] = "pf_empcode#" + Ds.Tables[0].Columns[i].DataType;
                        }
                        else if ((Ds.Tables[0].Columns[i].ColumnName.ToLower() == "n_esic_empcode_t"))
                        {
                            rw["FieldName"] = "esic_empcode_t#" + Ds.Tables[0].Columns[i].DataType;
                        }
                        else
                        {
                            rw["FieldName"] = Ds.Tables[0].Columns[i].ColumnName + "#" + Ds.Tables[0].Columns[i].DataType;
                        }


                        // The value compared is the whole name#type string in lower case, and
                        // anything not listed gets empinfo as its table.
                        switch (Convert.ToString(rw["FieldName"]).ToLower())
                        {
                            case "divisionname":
                                rw["TableName"] = "DivisionMaster";
                                break;
                            case "designame":
                                rw["TableName"] = "DesigMaster";
                                break;
                            case "bankname":
                                rw["TableName"] = "BankMaster";
                                break;
                            case "groupname":
                                rw["TableName"] = "EmpGroup";
                                break;
                            case "unitname":
                                rw["TableName"] = "EmpUnit";
                                break;
                            case "categoryname":
                                rw["TableName"] = "EmpCategory";
                                break;
                            case "state_name":
                                rw["TableName"] = "StateMast";
                                break;
                            default:
                                rw["TableName"] = "empinfo";
                                break;
                        }
                        Dt.Rows.Add(rw);
                    }
                }
                // The same table object is returned on success and on failure; callers can only
                // tell the two apart by the rows it holds.
                return (Dt);
            }
            catch (System.Exception )
            {
                return (Dt);
            }
            finally
            {
            }
        }
        #endregion


        #region Get Other Field List

        /// <summary>
        /// Returns the field list for one detail module named by mModuleName, tagging each entry
        /// with mTabName as its table except where noted. An unknown module name leaves sb empty,
        /// so the command text is empty. An exception from then on ends in a table with its columns
        /// but with few or no rows.
        /// </summary>
        public DataTable OtherFieldList(string mModuleName, string mTabName)
        {
            sb = new StringBuilder();
            DataRow rw;
            DataSet Ds;
            DataTable Dt = new DataTable("EmpOtherField");
            DataColumn workCol1 = new DataColumn("FieldLabel", Type.GetType("System.String"));
            DataColumn workCol2 = new DataColumn("FieldName", Type.GetType("System.String"));
            DataColumn workCol3 = new DataColumn("TableName", Type.GetType("System.String"));
            Dt.Columns.Add(workCol1);
            Dt.Columns.Add(workCol2);
            Dt.Columns.Add(workCol3);

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                // The case strings must match exactly, including spaces and capital letters, as in
                // "Social Responsibility" or "Relative in Organisation".
                switch (mModuleName)
                {
                    case "Personal":
                        sb.Remove(0, sb.Length);
                        // Each module selects only the columns it wants offered. Adding a column
                        // to a SELECT here adds it to that module's list, and it needs a key in
                        // MasterFieldLebel to show a label other than its raw name.
                        sb.Append(" Select PersonalDetail.KneeName,PersonalDetail.PlaceOfBirth,");
                        sb.Append(" PersonalDetail.Nationality,PersonalDetail.Religion,PersonalDetail.Caste,");
                        sb.Append(" PersonalDetail.SubCaste,PersonalDetail.Languages, ");
                        sb.Append(" PersonalDetail.AnvDt,PersonalDetail.Height,");
                        sb.Append(" PersonalDetail.Weight,PersonalDetail.BloodGroup,PersonalDetail.IdentificationMark,");
                        sb.Append(" PersonalDetail.Handicappe,PersonalDetail.HcNature,");
                        sb.Append(" PersonalDetail.HcPercentage, PersonalDetail.EmpName_Bank, ");
                        sb.Append(" PersonalDetail.EmpName_Pan, PersonalDetail.EmpName_Aadhaar,PersonalDetail.disabilitytype from PersonalDetail ");
                        sb.Append(" where 1 = 2 ");
                        break;

                    case "Passport":
                        sb.Remove(0, sb.Length);
                        sb.Append(" select PersonalDetail.PassportNo,PersonalDetail.IssuedDate,PersonalDetail.ExpiryDate,");
                        sb.Append(" PersonalDetail.IssuePlace,PersonalDetail.Emigration ");
                        sb.Append(" ,PersonalDetail.Passport_Nationality,PersonalDetail.ForMem,PersonalDetail.Mem_Id  ");
                        sb.Append(" ,PersonalDetail.PassportDoc ");
                        sb.Append(" from PersonalDetail where 1 = 2");
                        break;
                    case "DrivingLicense":
                        sb.Remove(0, sb.Length);
                        sb.Append(" Select PersonalDetail.DrvLicenseNo, PersonalDetail.LicIssueDate, PersonalDetail.LicExpDate, ");
                        sb.Append(" PersonalDetail.TwoWheeler, PersonalDetail.ThreeWheeler, PersonalDetail.FourWheeler, PersonalDetail.VehicleDet ");
                        sb.Append(" from PersonalDetail where 1 = 2");
                        break;
                    case "Family":
                        sb.Remove(0, sb.Length);
                        sb.Append(" select FamilyMem.MemName,FamilyMem.DOB,FamilyMem.Relation,FamilyMem.Business ");
                        sb.Append(" from FamilyMem where 1 = 2");
                        break;
                    case "Bank":
                        sb.Remove(0, sb.Length);
                        // Bank is the one module that draws from two tables. BankName comes from
                        // BankMaster and the rest from BankDetail, which the TableName logic below
                        // reflects.
                        sb.Append(" select BankMaster.BankName,BankDetail.Type,BankDetail.CardNo ");
                        sb.Append(" from BankDetail,BankMaster ");
                        sb.Append(" where BankMaster.BankId=BankDetail.BankId ");
                        sb.Append(" and 1 = 2");
                        break;
                    case "Policies":
                        sb.Remove(0, sb.Length);
                        sb.Append(" select Policies.CoName,Policies.PolicyNo,Policies.PolicyName,");
                        sb.Append(" Policies.PlanName,Policies.PlanNo,Policies.Amount,Policies.PremiumAmt,");
                        sb.Append(" Policies.StDate,Policies.LastDate,Policies.PolicyType,");
                        sb.Append(" Policies.PrMnth1,Policies.PrMnth2,Policies.PrMnth3,");
                        sb.Append(" Policies.PrMnth4,Policies.PrMnth5,Policies.PrMnth6, ");
                        sb.Append(" Policies.PrMnth7,Policies.PrMnth8,Policies.PrMnth9,");
                        sb.Append(" Policies.PrMnth10,Policies.PrMnth11,Policies.PrMnth12 ");
                        sb.Append(" from Policies where 1 = 2");
                        break;
                    case "Sureties":
                        sb.Remove(0, sb.Length);
                        sb.Append(" select Sureties.BorrowerName,Sureties.BankName,");
                        sb.Append(" Sureties.Amount,Sureties.StandsOn,Sureties.DischargePeriod ");
                        sb.Append(" from Sureties where 1 = 2");
                        break;
                    case "Liabilities":
                        sb.Remove(0, sb.Length);
                        sb.Append(" select Liabilities.InstName,Liabilities.Amount,Liabilities.Purpose,");
                        sb.Append(" Liabilities.ExpDate ");
                        sb.Append(" from Liabilities where 1 = 2");
                        break;
                    case "Social Responsibility":
                        sb.Remove(0, sb.Length);
                        sb.Append(" select SocialResp.InstName,SocialResp.Post,SocialResp.Duration ");
                        sb.Append(" from SocialResp where 1 = 2");
                        break;
                    case "Relative in Organisation":
                        sb.Remove(0, sb.Length);
                        sb.Append(" select RelInOrg.RelName,RelInOrg.Relation ");
                        sb.Append(" from RelInOrg where 1 = 2");
                        break;
                    case "Qualification":
                        sb.Remove(0, sb.Length);
                        sb.Append(" select Qualification.Degree,Qualification.University,Qualification.Institute, ");
                        sb.Append(" Qualification.Year,Qualification.Specification,Qualification.Grade ");
                        sb.Append(" from Qualification where 1 = 2");
                        break;
                    case "PreviousJob":
                        sb.Remove(0, sb.Length);
                        sb.Append("  select pre_exp.co_name,pre_exp.co_add1,pre_exp.co_add2, ");
                        sb.Append("  pre_exp.co_add3,pre_exp.join_dt,pre_exp.left_dt,pre_exp.sal_annual ");
                        sb.Append("  from pre_exp where 1 = 2");
                        break;
                    case "PreviousSalary":
                        sb.Remove(0, sb.Length);
                        sb.Append(" Select Prevsal.fromfy,Prevsal.tofy,Prevsal.totalbasic, ");
                        sb.Append(" Prevsal.totalallow,Prevsal.totalhra,Prevsal.totalda,Prevsal.proftax, ");
                        sb.Append(" Prevsal.tds,Prevsal.noofmths,Prevsal.totalpf ");
                        sb.Append(" from Prevsal where 1 = 2");
                        break;
                    case "EmpPay":
                        sb.Remove(0, sb.Length);
                        // EmpPay reads real rows without a 1 = 2 filter: each distinct col_mast
                        // code becomes one entry, rather than each column.
                        sb.Append(" select distinct col_code,col_name from col_mast order by col_code");
                        break;
                    case "EmployeeFlagSett":
                        sb.Clear();
                        // This query also has no 1 = 2 filter, so it returns data rows, but only
                        // its column metadata is used below.
                        sb.Append(" SELECT distinct empinfo.add80d1, empinfo.add80d, empinfo.add80dd, empinfo.pf_noncont, ");
                        sb.Append(" EmpUserLogin.add80dssr FROM empinfo, EmpUserLogin ");
                        sb.Append(" WHERE empinfo.emp_code = EmpUserLogin.emp_code ");
                        break;
                }

                mCmd1.CommandText = sb.ToString();

                Ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // For EmpPay, FieldName is the bare col_code with no #type suffix, FieldLabel is
                // col_name, and TableName is always emppay, unlike every other module.
                if (mModuleName == "EmpPay")
                {
                    for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow drEmpPay = Ds.Tables[0].Rows[i];
                        rw = Dt.NewRow();

                        /// used to show column name on the treeview
                        rw["FieldLabel"] = drEmpPay["col_name"];
                        rw["FieldName"] = drEmpPay["col_code"];
                        rw["TableName"] = "emppay";
                        Dt.Rows.Add(rw);
                    }
                }
                else
                {
                    // For every other module, each result column becomes one entry in SELECT
                    // order.
                    for (int i = 0; i <= (Ds.Tables[0].Columns.Count - 1); i++)
                    {
                        rw = Dt.NewRow();
                        // Every column first gets its MasterFieldLebel label, and the
                        // EmployeeFlagSett module then overwrites it.
                        rw["FieldLabel"] = MasterFieldLebel(Ds.Tables[0].Columns[i].ColumnName.ToLower());

                        if (mModuleName == "EmployeeFlagSett")
                        {
                            // GetMasterFieldDisplayLebel has long labels for all five columns of
                            // the EmployeeFlagSett query. A column added there without an entry in
                            // that method would get an empty label.
                            rw["FieldLabel"] = GetMasterFieldDisplayLebel(Ds.Tables[0].Columns[i].ColumnName.ToLower());
                        }
                        // This uses the same name#type form as MasterFieldList, so a DateTime
                        // column DOB gives DOB#System.DateTime. ColumnName keeps the case the
                        // provider returns, so FieldName is not lower-cased.
                        rw["FieldName"] = Ds.Tables[0].Columns[i].ColumnName + "#" + Ds.Tables[0].Columns[i].DataType;

                        // Within the Bank module only the bankname column is tagged BankMaster;
                        // Type and CardNo take mTabName.
                        if (mModuleName == "Bank")
                        {
                            if (Ds.Tables[0].Columns[i].ColumnName.ToLower() == "bankname")
                            {
                                rw["TableName"] = "BankMaster";
                            }
                            else
                            {
                                rw["TableName"] = mTabName;
                            }
                        }
                        else
                        {
                            rw["TableName"] = mTabName;
                        }
                        Dt.Rows.Add(rw);
                    }
                }

                return (Dt);
            }
            catch (System.Exception )
            {
                return (Dt);
            }
            finally
            {
            }
        }
        #endregion


        #region Get the ColumnName from colmast

        /// <summary>
        /// Looks up col_name for one col_code in col_mast and returns it. It returns an empty
        /// string when no row matches or when any exception occurs, and reads only the first
        /// matching row.
        /// </summary>
        private string GetColumnName(string colCode)
        {
            DbDataReader dReader = null;

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                string strReturn = "";

                // The code is bound as a parameter, not joined into the SQL text.
                mCmd1.CommandText = "select col_name from col_mast where col_code=?";

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@col_code", OleDbType.VarChar);
                mCmd1.Parameters["@col_code"].Value = colCode;

                dReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dReader.HasRows)
                {
                    dReader.Read();

                    strReturn = Convert.ToString(dReader[0]);
                }
                // The reader is closed here on the normal path. The finally block closes it only
                // if an exception left it open.
                dReader.Close();
                return strReturn;
            }
            catch (System.Exception )
            {
                return "";
            }
            finally
            {
                if (dReader != null)
                {
                    if (!dReader.IsClosed)
                    {
                        dReader.Close();
                    }
                }
            }

        }

        #endregion


        #region Get Column Label

        /// <summary>
        /// Maps a lower-case column name to its display label through a fixed switch. All keys are
        /// lower case, so callers lower-case the name first. An unlisted name is returned
        /// unchanged, so kneename gives A K A Name while an unknown xyz gives xyz.
        /// </summary>
        private string MasterFieldLebel(string fieldName)
        {
            switch (fieldName)
            {
                case "emp_t_code":
                    return "Employee Code";
                case "emp_name":
                    return "Employee Name";
                case "nametitle":
                    return "Title";
                case "loc_add1":
                    return "Local Address 1";
                case "loc_add2":
                    return "Local Address 2";
                case "loc_add3":
                    return "Local Address 3";
                case "loc_add4":
                    return "Local Address 4";
                case "per_add1":
                    return "Permanent Address 1";
                case "per_add2":
                    return "Permanent Address 2";
                case "per_add3":
                    return "Permanent Address 3";
                case "per_add4":
                    return "Permanent Address 4";
                // Several keys share a label: do_birth and dob both give Date of Birth, and
                // licexpdate and expdate both give Expiry Date.
                case "do_birth":
                    return "Date of Birth";
                case "do_join":
                    return "Date Joined";
                case "do_left":
                    return "Date Left";
                case "sex":
                    return "Gender";
                case "marital_status":
                    return "Marital Status";
                case "age":
                    return "Age";
                case "pt_no":
                    return "PT Number";
                case "pf_no":
                    return "PF Number (Old Version)";
                case "n_pf_empcode":
                    return "PF Number (With Company Prefix)";
                case "pf_empcode":
                    return "PF Number";
                case "pan_no_new":
                    return "PAN Number";
                case "esic_no":
                    return "ESIC Number (Old Version)";
                case "esic_empcode_t":
                    return "ESIC Number";
                case "n_esic_empcode_t":
                    return "ESIC Number (With Company Prefix)";
                case "ticket_no":
                    return "Ticket Number";
                case "pf_flag":
                    return "PF Flag";
                case "esic_flag":
                    return "ESIC Flag";
                case "lab_flag":
                    return "PT Flag";
                case "father_name":
                    return "Father's Name";
                case "husband_name":
                    return "Spouse Name";
                case "bank_acno":
                    return "Bank A/c Number";
                case "designame":
                    return "Designation";
                case "tel_no":
                    return "Residence Tel No.";
                case "per_tel":
                    return "Personal Phone No.";
                case "off_tel":
                    return "Office Tel No.";
                case "ext_no":
                    return "Extension Tel No.";
                case "mob_tel":
                    return "Mobile Tel No.";
                case "no_years":
                    return "Number of Months";
                case "date_cm":
                    return "Date of Confirmation";
                case "fpf_no":
                    return "FPF Number";
                case "dt_promot":
                    return "Date of Promotion";
                // mode and mode_pay both give Mode; bankname and b_name likewise both give Bank
                // Name below.
                case "mode":
                case "mode_pay":
                    return "Mode";
                case "br_code":
                    return "Branch";
                case "dept":
                    return "Department";
                case "gr_code":
                    return "Grade";
                case "accountcode":
                    return "Account Code";
                case "email":
                    return "E-Mail";
                case "remarks":
                    return "Remarks";
                    case "pfremarks":
                        return "PF Remarks";
                    case "esicremarks":
                        return "ESIC Remarks";
                case "divisionname":
                    return "Division";
                case "bankname":
                case "b_name":
                    return "Bank Name";
                case "groupname":
                    return "Group";
                case "unitname":
                    return "Unit";
                case "categoryname":
                    return "Category";
                case "i_n":
                    return "Type of House (In)";
                case "comp_adn":
                    return "Company Accomodation";
                case "stayingin":
                    return "Staying In (Metro - Non Metro)";
                case "child":
                    return "Children (For CED)";
                case "tdsrate":
                    return "TDS Rate";
                case "p_pin":
                    return "Permanent PinCode";
                case "p_city":
                    return "Permanent CityName";
                case "p_dist":
                    return "Permanent District";
                case "p_state":
                    return "Permanent State";
                case "freeze":
                    return "Freeze Account";
                case "freezedate":
                    return "Freeze Date";
                case "freezereason":
                    return "Freeze Reason";
                case "emp_type":
                    return "Employee Type (For PF)";
                case "esicimpno":
                    return "ESIC IMP No.";
                case "esicimpname":
                    return "ESIC IMP Name";
                case "aadharno_new":
                    return "Aadhar No.";
                    case "cityname":
                        return "City Name";
                    case "statename":
                        return "State Name";
                    case "districtname":
                        return "District Name";
                case "kneename":
                    return "A K A Name";
                case "placeofbirth":
                    return "Birth Place";
                case "nationality":
                    return "Nationality";
                case "religion":
                    return "Religion";
                case "caste":
                    return "Caste";
                case "subcaste":
                    return "SubCaste";
                case "languages":
                    return "Languages Known";
                case "nominee":
                    return "Nominee";
                case "anvdt":
                    return "Anniversary Date";
                case "height":
                    return "Height";
                case "weight":
                    return "Weight";
                case "bloodgroup":
                    return "Blood Group";
                case "identificationmark":
                    return "Identification Mark";
                case "handicappe":
                    return "Handicappe";
                case "hcnature":
                    return "Handicappe Nature";
                case "hcpercentage":
                    return "Handicappe Percentage";
                    case "disabilitytype":
                        return "Type of Challenge";
                case "passportno":
                    return "Passport Number";
                case "issueddate":
                    return "Passport Issue Date";
                case "expirydate":
                    return "Passport Expiry Date";
                case "issueplace":
                    return "Place of Issue";
                case "emigration":
                    return "Emigration Status";
                case "formem":
                    return "Passport For";
                // mem_id is one of the Passport module's columns and is shown under this label.
                case "mem_id":
                    return "Family Members";
                case "passport_nationality":
                    return "Nationality";
                case "passportdoc":
                    return "Passport Document";
                case "drvlicenseno":
                    return "License No.";
                case "licissuedate":
                    return "Issue Date";
                case "licexpdate":
                    return "Expiry Date";
                case "twowheeler":
                    return "Two Wheeler";
                case "threewheeler":
                    return "Three Wheeler";
                case "fourwheeler":
                    return "Four Wheeler";
                case "vehicledet":
                    return "Vehicle Details";
                case "memname":
                    return "Member Name";
                case "dob":
                    return "Date of Birth";
                case "relation":
                    return "Relation";
                case "business":
                    return "Business";
                case "type":
                    return "Account Type";
                case "cardno":
                    return "Account No.";
                case "coname":
                    return "Company Name";
                case "policyno":
                    return "Policy No.";
                case "policyname":
                    return "Policy Name";
                case "planname":
                    return "Plan Name";
                case "planno":
                    return "Plan No.";
                case "amount":
                    return "Policy Amount";
                case "premiumamt":
                    return "Premium Amount";
                case "stdate":
                    return "Start Date";
                case "lastdate":
                    return "Last Date";
                case "policytype":
                    return "Policy Type";
                // prmnth1 to prmnth12 map in order to January through December, so the number
                // suffix is the calendar month.
                case "prmnth1":
                    return "January Premium";
                case "prmnth2":
                    return "February Premium";
                case "prmnth3":
                    return "March Premium";
                case "prmnth4":
                    return "April Premium";
                case "prmnth5":
                    return "May Premium";
                case "prmnth6":
                    return "June Premium";
                case "prmnth7":
                    return "July Premium";
                case "prmnth8":
                    return "August Premium";
                case "prmnth9":
                    return "September Premium";
                case "prmnth10":
                    return "October Premium";
                case "prmnth11":
                    return "November Premium";
                case "prmnth12":
                    return "December Premium";
                case "borrowername":
                    return "Borrower Name";
                case "standson":
                    return "Stands On";
                case "dischargeperiod":
                    return "Discharge Period";
                case "instname":
                    return "Inst. Name";
                case "purpose":
                    return "Purpose";
                case "expdate":
                    return "Expiry Date";
                case "post":
                    return "Post";
                case "duration":
                    return "Duration";
                case "relname":
                    return "Relative Name";
                case "degree":
                    return "Degree";
                case "university":
                    return "University";
                case "institute":
                    return "Institute";
                case "year":
                    return "Year";
                case "specification":
                    return "Specification";
                case "grade":
                    return "Grade";
                case "co_name":
                    return "Company Name";
                case "co_add1":
                    return "Address 1";
                case "co_add2":
                    return "Address 2";
                case "co_add3":
                    return "Address 3";
                case "join_dt":
                    return "Joining Date";
                case "left_dt":
                    return "Left Date";
                case "sal_annual":
                    return "Annual Salary";
                case "fromfy":
                    return "From Year";
                case "tofy":
                    return "To Year";
                case "totalbasic":
                    return "Total Basic";
                case "totalallow":
                    return "Total Allowance";
                case "totalhra":
                    return "Total H.R.A.";
                case "totalda":
                    return "Total D.A.";
                case "proftax":
                    return "Total P. Tax";
                case "tds":
                    return "Total T.D.S.";
                case "noofmths":
                    return "No. of Months";
                case "totalpf":
                    return "Total P.F.";
                case "basic":
                    return "Basic";
                case "do_resign":
                    return "Resignation Date";
                case "reasonofleave":
                    return "Reason for Leaving";
                case "altbankaccno":
                    return "Bank A/C No.1";
                case "altbankaccno1":
                    return "Bank A/C No.2";
                case "altbankaccno2":
                    return "Bank A/C No.3";
                case "altemailid":
                    return "Alt.Email";
                case "empstatus":
                    return "Emp Status";
                case "probdate":
                    return "Probation Date";
                case "surchargeapp":
                        return "Surcharge Flag";
                case "state_name":
                        return "State";
                case "col_code":
                        return "Column code";
                case "col_name":
                        return "Column Name";
                    // The tax-flag keys return their own names. For the EmployeeFlagSett module,
                    // OtherFieldList replaces these with the long labels from
                    // GetMasterFieldDisplayLebel.
                    case "add80d1":
                        return "add80d1";
                    case "add80d":
                        return "add80d";
                    case "add80dd":
                        return "add80dd";
                    case "pf_noncont":
                        return "pf_noncont";
                    case "add80dssr":
                        return "add80dssr";
                    case "uanno":
                        return "UAN No";
                    case "empname_pan":
                        return "Name As Per Pan";
                    case "empname_bank":
                        return "Name As Per Bank";
                    case "empname_aadhaar":
                        return "Name As Per Aadhar";
                // Unlisted names fall through unchanged, so a new column still shows up in the
                // list under its raw lower-case name.
                default:
                    return fieldName;
            }
        }
        #endregion

        #region Get Field Display Label

        /// <summary>
        /// Gives the long on-screen text for the tax-flag columns and a few option phrases,
        /// matching without regard to case through ToLower. Anything unlisted returns an empty
        /// string, and a null fieldName throws at ToLower.
        /// </summary>
        public string GetMasterFieldDisplayLebel(string fieldName)
        {
            switch (fieldName.ToLower())
            {
                case "add80d1":
                    return "Claiming Extra Deduction For 80D for Parents (Parents are not Senior Citizen)";
                case "add80d":
                    return "Claiming Extra Deduction For 80D & 80DDB as Parents are Senior Citizen";
                case "add80dd":
                    return "Claiming Additional DED Under 80DD  Where Self/Dependent had Serious Disability";
                case "pf_noncont":
                    return "Physically Disable / Blind / Handicapped";
                case "add80dssr":
                    return "Claiming Extra Deduction For 80D & 80DDB as Parents are Super Senior Citizen";
                // These keys are already display phrases rather than column names, and the result
                // only changes their capitals, so no. of child (for ced) gives No. of child (for
                // CED).
                case "no. of child (for ced)":
                    return "No. of child (for CED)";
                case "no. of child in hostel":
                    return "No. of child in Hostel";
                // GetMasterFieldSaveLebel has no case for these two phrases, so their text maps
                // back to an empty string there.
                case "deduct my tds as per new tax regime":
                    return "Deduct my TDS as per new Tax Regime";
                case "spouse senior citizen":
                    return "Claiming Extra Deduction For 80D As Spouse Senior Citizen";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Reverses GetMasterFieldDisplayLebel: it lower-cases a long label and returns the column
        /// name to save under, so Physically Disable / Blind / Handicapped gives pf_noncont.
        /// Unlisted labels give an empty string.
        /// </summary>
        public string GetMasterFieldSaveLebel(string fieldName)
        {
            switch (fieldName.ToLower())
            {
                case "claiming extra deduction for 80d for parents (parents are not senior citizen)":
                    return "add80d1";
                case "claiming extra deduction for 80d & 80ddb as parents are senior citizen":
                    return "add80d";
                // The key keeps the double space found in the add80dd display text, which lets the
                // round trip from GetMasterFieldDisplayLebel match; editing either string alone
                // breaks the match.
                case "claiming additional ded under 80dd  where self/dependent had serious disability":
                    return "add80dd";
                case "physically disable / blind / handicapped":
                    return "pf_noncont";
                case "claiming extra deduction for 80d & 80ddb as parents are super senior citizen":
                    return "add80dssr";
                // The child-count entries return their display phrase, not a column name.
                case "no. of child (for ced)":
                    return "No. of child (for CED)";
                case "no. of child in hostel":
                    return "No. of child in Hostel";
                default:
                    return "";
            }
        }

        #endregion
    }
    #endregion
}
