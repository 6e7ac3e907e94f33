/*
 * Builds ad hoc employee reports over an OleDb database: it lists the columns a user can pick,
 * runs the chosen columns as one joined query, and reloads saved report layouts. Field lists come
 * from schema-only queries whose column names MasterFieldLebel turns into display labels, each
 * tagged with its source table; for the pay module they come from col_mast rows instead.
 * ViewReport takes a comma-separated column list and an optional filter, wraps them in a fixed
 * chain of joins around empinfo, and renames the result columns to labels. RetriveReportSett
 * rebuilds that column list and the module and table names from a saved setting, and
 * DesignReportList lists the saved settings. All methods share one command field and one
 * StringBuilder field, so calls on the same instance must not overlap.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Data.Common;

using PelriZa.Factory;
using PelriZa.Interface;

/// <summary>
/// Every public method catches all exceptions and returns what it has built so far, or null in
/// DesignReportList's case, so callers see failures only as empty or partial results.
/// </summary>
public class EmployeeReportWriter
{
	/// <summary>
	/// Command handed to WebConnection.BraneBex.GetCommand by reference at the start of every
	/// query; only its CommandText and Parameters are passed on to objDB, and GetColumnName reuses
	/// it while ViewReport is still looping over results.
	/// </summary>
	private OleDbCommand mCmd1;
    /// <summary>
    /// Query text buffer; each public method replaces it with a new instance, and it is cleared
    /// with Remove before a query is built in it. GetColumnName does not touch it.
    /// </summary>
    StringBuilder sb;
    /// <summary>
    /// Helper produced by the factory for the provider given to the constructor; every query in the
    /// class runs through its ExecDataSet or ExecReader.
    /// </summary>
    private IDatabase objDB=null;
    /// <summary>
    /// Provider name kept as given; it is read only in the constructor.
    /// </summary>
    private string mProvider;
    /// <summary>
    /// Creates objDB once from the provider, so the provider cannot change for the life of the
    /// instance.
    /// </summary>
    public EmployeeReportWriter(string mProvider)
    {
        this.mProvider = mProvider;
        objDB = GalroNor.CreateFactory(this.mProvider);
    }
	/// <summary>
	/// Returns one row per column of the main employee query, with FieldLabel, FieldName and
	/// TableName, so a caller can offer them as report fields; the query runs only for its column
	/// layout.
	/// </summary>
	public DataTable MasterFieldList()
	{
        sb = new StringBuilder();
		DataRow dRow;
		DataSet ds;
		DataTable dt = new DataTable("EmpMasterField");
		// All three columns hold strings; OtherFieldList builds the same three-column layout.
		DataColumn dCol1 =new DataColumn("FieldLabel",Type.GetType("System.String"));
		DataColumn dCol2 =new DataColumn("FieldName",Type.GetType("System.String"));
		DataColumn dCol3 =new DataColumn("TableName",Type.GetType("System.String"));

		dt.Columns.Add(dCol1);
		dt.Columns.Add(dCol2);
		dt.Columns.Add(dCol3);
		try
		{
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            int mRowCount = 1;

            sb.Remove(0, sb.Length);
            // This SELECT list defines the available master fields. A column added here appears in
            // the list with its label from MasterFieldLebel, or with its raw name if that method
            // has no case for it.
            sb.Append(" SELECT empinfo.emp_name,empinfo.nametitle,empinfo.emp_t_code,empinfo.ticket_no,");
            sb.Append(" empinfo.gr_code,empinfo.br_code,empinfo.dept,DivisionMaster.DivisionName,");
            sb.Append(" EmpGroup.GroupName,EmpCategory.CategoryName,EmpUnit.UnitName,DesigMaster.DesigName,StateMast.State_Name,");
            sb.Append(" empinfo.do_birth,empinfo.do_join,empinfo.date_cm,empinfo.dt_promot,empinfo.do_left,");
            sb.Append(" empinfo.loc_add1,empinfo.loc_add2,empinfo.loc_add3,empinfo.loc_add4,empinfo.tel_no, ");
            sb.Append(" EmpUserLogin.per_add1,EmpUserLogin.per_add2,EmpUserLogin.per_add3,EmpUserLogin.per_add4,empinfo.per_tel, ");
            sb.Append(" empinfo.off_tel,empinfo.ext_no,empinfo.mob_tel, ");
            sb.Append(" empinfo.father_name,empinfo.sex,empinfo.age,empinfo.no_years,empinfo.marital_status,");
            // pf_empcode is selected twice, the second time under the alias n_pf_empcode, so the
            // list offers it as two entries with different labels; esic_empcode_t is handled the
            // same way on the next line.
            sb.Append(" empinfo.pt_no, empinfo.pf_no,empinfo.pf_empcode,empinfo.pf_empcode as n_pf_empcode,EmpUserLogin.pan_no_new, ");
            sb.Append(" empinfo.esic_no,empinfo.esic_empcode_t,empinfo.esic_empcode_t as n_esic_empcode_t,empinfo.fpf_no,");
            sb.Append(" empinfo.pf_flag, empinfo.esic_flag, empinfo.lab_flag,");
            sb.Append(" empinfo.bank_acno,BankMaster.BankName,empinfo.mode,empinfo.accountcode,empinfo.email,");
            sb.Append(" empinfo.Remarks,empinfo.PFRemarks,empinfo.ESICRemarks, ");
            sb.Append(" empinfo.esicimpno,empinfo.esicimpname,empinfo.emp_type, ");
            sb.Append(" empinfo.freeze,empinfo.freezedate,empinfo.freezereason, ");
            sb.Append(" empinfo.i_n,empinfo.comp_adn,empinfo.stayingin,empinfo.child,empinfo.tdsrate,empinfo.do_resign,empinfo.ReasonOfLeave,empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2,empinfo.AltEmailID,empinfo.EmpStatus,empinfo.ProbDate,empinfo.surchargeapp ");
            // The seven opening parentheses are closed one per join by the lines below, keeping
            // each join nested inside the next; adding a join means adding one more opening
            // parenthesis here.
            sb.Append(" FROM (((((((empinfo LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId)  ");
            sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId) ");
            sb.Append(" LEFT JOIN BankMaster ON empinfo.BankId = BankMaster.Bankid)");
            sb.Append(" LEFT JOIN EmpGroup ON empinfo.GroupId = EmpGroup.GroupId) ");
            sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryId = EmpCategory.CategoryId) ");
            sb.Append(" LEFT JOIN EmpUnit ON empinfo.unitId = EmpUnit.unitId )");
            // EmpUserLogin and the state lookup use inner joins, which would drop employees
            // without a matching row. Here that has no effect, because no rows are fetched and
            // only the column layout is read.
            sb.Append(" inner join EmpUserLogin ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE) ");
            sb.Append(" INNER JOIN (StateMast INNER JOIN empbranch ON StateMast.State_ID = empbranch.State_ID) ON empinfo.br_code = empbranch.branch ");
            // 1=2 is never true, so the query returns no rows but still carries the full column
            // schema, which is all the loop below reads.
            sb.Append(" where 1=2");
            mCmd1.CommandText = sb.ToString();

            ds = new DataSet();
            // Only the command text and the parameter collection are handed on; this query sets no
            // parameters.
            ds=objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
            // The loop walks columns, not rows. For example, the first column emp_name gives label
            // Employee Name, field name emp_name and table empinfo.
            for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
            {
                dRow = dt.NewRow();
                // Labels are looked up by the lower-cased column name, so the lookup does not
                // depend on how the provider cases the returned names.
                dRow["FieldLabel"] = (MasterFieldLebel(ds.Tables[0].Columns[i].ColumnName.ToLower()));
                // Alias columns keep their own label but point FieldName back to the real column,
                // so a report built from this row selects empinfo's pf_empcode. For example,
                // n_pf_empcode gets label PF Number (With Company Prefix), field pf_empcode and
                // table empinfo.
                if (ds.Tables[0].Columns[i].ColumnName.ToLower() == "n_pf_empcode")
                {
                    dRow["FieldName"] = ("pf_empcode");
                }
                else if(ds.Tables[0].Columns[i].ColumnName.ToLower() == "n_esic_empcode_t")
                {
                    dRow["FieldName"] = ("esic_empcode_t"); 
                }
                else
                {
                    dRow["FieldName"] = (ds.Tables[0].Columns[i].ColumnName);
                }
                // TableName is chosen from the field name. Lookup-table names go to their master
                // table, the four permanent address lines and pan_no_new go to EmpUserLogin, and
                // everything else goes to empinfo, including the two alias rows.
                switch (Convert.ToString(dRow["FieldName"]).ToLower())
                {
                    case "divisionname":
                        dRow["TableName"] = ("DivisionMaster");
                        break;
                    case "designame":
                        dRow["TableName"] = ("DesigMaster");
                        break;
                    case "bankname":
                        dRow["TableName"] = ("BankMaster");
                        break;
                    case "groupname":
                        dRow["TableName"] = ("EmpGroup");
                        break;
                    case "unitname":
                        dRow["TableName"] = ("EmpUnit");
                         break;
                    case "categoryname":
                        dRow["TableName"] = ("EmpCategory");
                        break;
                    case "state_name":
                        dRow["TableName"] = ("StateMast");
                        break;
                    case "per_add1":
                    case "per_add2":
                    case "per_add3":
                    case "per_add4":
                    case "pan_no_new":
                        dRow["TableName"] = ("EmpUserLogin");
                        break;
                    default:
                        dRow["TableName"] = ("empinfo");
                        break;
                }
                
                dt.Rows.Add(dRow);
            }
            return dt;
		}

        catch (Exception ExceptionObj)
        {
            return dt;
		}
		finally
		{
		}
	}

	/// <summary>
	/// Looks up the display name for a pay column code in col_mast. It returns the first col_name
	/// found, or an empty string when no row matches or the lookup throws.
	/// </summary>
	private string GetColumnName(string colCode)
	{
        DbDataReader mRd1 = null;
		try
		{
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            // The ? placeholder is positional and is filled by the one parameter added below; the
            // parameter's name serves only as a key for setting its value.
            mCmd1.CommandText = ("select col_name from col_mast where col_code=?");

            // Clearing first ensures the shared command carries exactly this one parameter.
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@col_code", OleDbType.VarChar);
            mCmd1.Parameters["@col_code"].Value = colCode;

            mRd1 =objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

            // Only the first matching row is read; any further rows with the same col_code are
            // ignored.
            if (mRd1.HasRows)
            {
                mRd1.Read();
                return mRd1[0].ToString();
            }
            return "";
        }
        catch (Exception ExceptionObj)
        {
            return "";
        }
        finally
        {
            // The reader is closed on every path, including the early returns above, unless it was
            // never opened or is already closed.
            if (mRd1 !=null)
            {
                if (mRd1.IsClosed == false)
                {
                    mRd1.Close();
                }
            }
		}
	}

	/// <summary>
	/// Maps a lower-cased column name to its report label; callers always pass ToLower() names, so
	/// every case key is lower case. Several keys share a label: mode and mode_pay both give Mode,
	/// and bankname and b_name both give Bank Name.
	/// </summary>
	private string MasterFieldLebel(string fieldName)
	{
		switch (fieldName)
		{
			case "emp_t_code":
				return ("Employee Code");
			case "emp_name":
				return ("Employee Name");
			case "nametitle":
				return ("Title");
			case "loc_add1":
				return ("Local Address 1");
			case "loc_add2":
				return ("Local Address 2");
			case "loc_add3":
				return ("Local Address 3");
			case "loc_add4":
				return ("Local Address 4");
			case "per_add1":
				return ("Permanent Address 1");
			case "per_add2":
				return ("Permanent Address 2");
			case "per_add3":
				return ("Permanent Address 3");
			case "per_add4":
				return ("Permanent Address 4");
			case "do_birth":
				return ("Date of Birth");
			case "do_join":
				return ("Date Joined");
			case "do_left":
				return ("Date Left");
			case "sex":
				return ("Gender");
			case "marital_status":
				return ("Marital Status");
			case "age":
				return ("Age");
			case "pt_no":
				return ("PT Number");
			case "pf_no":
				return ("PF Number (Old Version)");
            case "n_pf_empcode":
                return ("PF Number (With Company Prefix)");
			case "pf_empcode":
				return ("PF Number");
			case "pan_no_new":
				return ("PAN Number");
			case "esic_no":
				return ("ESIC Number (Old Version)");
			case "esic_empcode_t":
                return ("ESIC Number");
            case "n_esic_empcode_t":
                return ("ESIC Number (With Company Prefix)");
            case "ticket_no":
                return ("Ticket Number");
			case "pf_flag":
				return ("PF Flag");
			case "esic_flag":
				return ("ESIC Flag");
			case "lab_flag":
				return ("PT Flag");
			case "father_name":
				return ("Father's Name");
			case "bank_acno":
				return ("Bank A/c Number");
			case "designame":
				return ("Designation");
			case "tel_no":
				return ("Residence Tel No.");
			case "per_tel":
				return ("Permanent Tel No.");
			case "off_tel":
				return ("Office Tel No.");
			case "ext_no":
				return ("Extension Tel No.");
			case "mob_tel":
				return ("Mobile Tel No.");
			case "no_years":
				return ("Number of Months");
			case "date_cm":
				return ("Date of Confirmation");
			case "fpf_no":
				return ("FPF Number");
			case "dt_promot":
				return ("Date of Promotion");
			case "mode":
				return ("Mode");
			case "mode_pay":
				return ("Mode");
			case "br_code":
				return ("Location");
			case "dept":
				return ("Department");
			case "gr_code":
				return ("Grade");
			case "accountcode":
				return ("Account Code");
			case "email":
				return ("E-Mail");
			case "remarks":
				return ("Remarks");
			case "pfremarks":
				return ("PF Remarks");
			case "esicremarks":
				return ("ESIC Remarks");
			case "divisionname":
				return ("Current Location");
			case "bankname":
			case "b_name":
				return ("Bank Name");
			case "groupname":
				return ("Group");
            case "unitname":
                return ("Cost Center");
            case "categoryname":
				return ("Category");
			case "i_n":
				return ("Type of House (In)");
			case "comp_adn":
				return ("Company Accomodation");
			case "stayingin":
				return ("Staying In (Metro - Non Metro)");
			case "child":
				return ("Children (For CED)");
			case "tdsrate":
				return ("TDS Rate");
			case "freeze":
				return ("Freeze Account");
			case "freezedate":
				return ("Freeze Date");
			case "freezereason":
				return ("Freeze Reason");
			case "emp_type":
				return ("Employee Type (For PF)");
			case "esicimpno":
				return ("ESIC IMP No.");
			case "esicimpname":
				return ("ESIC IMP Name");
			case "kneename":
				return ("A K A Name");
			case "placeofbirth":
				return ("Birth Place");
			case "nationality":
				return ("Nationality");
			case "religion":
				return ("Religion");
			case "caste":
				return ("Caste");
			case "subcaste":
				return ("SubCaste");
			case "languages":
				return ("Languages Known");
			case "nominee":
				return ("Nominee");
			case "anvdt":
				return ("Anniversary Date");
			case "height":
				return ("Height");
			case "weight":
				return ("Weight");
			case "bloodgroup":
				return ("Blood Group");
			case "identificationmark":
				return ("Identification Mark");
			case "handicappe":
				return ("Handicappe");
			case "hcnature":
				return ("Handicappe Nature");
			case "hcpercentage":
				return ("Handicappe Percentage");
			case "passportno":
				return ("Passport Number");
			case "issueddate":
				return ("Passport Issue Date");
			case "expirydate":
				return ("Passport Expiry Date");
			case "issueplace":
				return ("Place of Issue");
			case "emigration":
				return ("Emigration Status");
			case "memname":
				return ("Member Name");
			case "dob":
				return ("Date of Birth");
			case "relation":
				return ("Relation");
			case "business":
				return ("Business");
			case "type":
				return ("Account Type");
			case "cardno":
				return ("Account No.");
			case "coname":
				return ("Company Name");
			case "policyno":
				return ("Policy No.");
			case "policyname":
				return ("Policy Name");
			case "planname":
				return ("Plan Name");
			case "planno":
				return ("Plan No.");
			case "amount":
				return ("Policy Amount");
			case "premiumamt":
				return ("Premium Amount");
			case "stdate":
				return ("Start Date");
			case "lastdate":
				return ("Last Date");
			case "policytype":
				return ("Policy Type");
			case "prmnth1":
				return ("January Premium");
			case "prmnth2":
				return ("February Premium");
			case "prmnth3":
				return ("March Premium");
			case "prmnth4":
				return ("April Premium");
			case "prmnth5":
				return ("May Premium");
			case "prmnth6":
				return ("June Premium");
			case "prmnth7":
				return ("July Premium");
			case "prmnth8":
				return ("August Premium");
			case "prmnth9":
				return ("September Premium");
			case "prmnth10":
				return ("October Premium");
			case "prmnth11":
				return ("November Premium");
			case "prmnth12":
				return ("December Premium");
			case "borrowername":
				return ("Borrower Name");
			case "standson":
				return ("Stands On");
			case "dischargeperiod":
				return ("Discharge Period");
			case "instname":
				return ("Inst. Name");
			case "purpose":
				return ("Purpose");
			case "expdate":
				return ("Expiry Date");
			case "post":
				return ("Post");
			case "duration":
				return ("Duration");
			case "relname":
				return ("Relative Name");
			case "degree":
				return ("Degree");
			case "university":
				return ("University");
			case "institute":
				return ("Institute");
			case "year":
				return ("Year");
			case "specification":
				return ("Specification");
            case "grade":
                return ("Grade");
			case "co_name":
				return ("Company Name");
			case "co_add1":
				return ("Address 1");
			case "co_add2":
				return ("Address 2");
			case "co_add3":
				return ("Address 3");
			case "join_dt":
				return ("Joining Date");
			case "left_dt":
				return ("Left Date");
			case "sal_annual":
				return ("Annual Salary");
			case "fromfy":
				return ("From Year");
			case "tofy":
				return ("To Year");
			case "totalbasic":
				return ("Total Basic");
			case "totalallow":
				return ("Total Allowance");
			case "totalhra":
				return ("Total H.R.A.");
			case "totalda":
				return ("Total D.A.");
			case "proftax":
				return ("Total P. Tax");
			case "tds":
				return ("Total T.D.S.");
			case "noofmths":
				return ("No. of Months");
			case "totalpf":
				return ("Total P.F.");
			case "basic":
				return ("Basic");

            case "do_resign":
                return ("Resignation Date");
            case "reasonofleave":
                return ("Reason for Leaving");
            case "altbankaccno":
                return ("Bank A/C No.1");
            case "altbankaccno1":
                return ("Bank A/C No.2");
            case "altbankaccno2":
                return ("Bank A/C No.3");
            case "altemailid":
                return ("Alt.Email");
            case "empstatus":
                return ("Emp Status");
            case "probdate":
                return ("Probation Date");
            case "surchargeapp":
                return ("Surcharge Flag");
            // state_name comes from StateMast through the branch join in both employee queries.
            case "state_name":
                return ("State");
            case "col_code":
                return ("Column code");
            case "col_name":
                return ("Column Name");
            // Unmatched names come back unchanged, e.g. xyz returns xyz, so a new column still
            // gets a raw label.
            default:
				return (fieldName);
		}
	}

    /// <summary>
    /// Runs the report. mSelectedFields is a comma-separated column list spliced into the SELECT,
    /// and mFilterCond is appended after where 1=1. mModule picks the join for the detail table and
    /// how columns are renamed, and tabName names the detail table joined on emp_code.
    /// </summary>
    public DataSet ViewReport(string mModule,string tabName,string mSelectedFields,string mFilterCond)
	{
		DataRow dRow;
        DataSet ds = null;
        sb = new StringBuilder();

		string mColumnName="";
        ds = new DataSet();
        // Trimmed because tabName is written straight into the join text twice.
        tabName = tabName.Trim();

        try
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            // The length check keeps Substring from being called with a start of -1 on an empty
            // list. One trailing comma is dropped, e.g. emp_name,do_join, becomes
            // emp_name,do_join.
            if(mSelectedFields.Length != 0 )
            {
                if (mSelectedFields.Substring(mSelectedFields.Length - 1, 1)=="," )
                {
                    mSelectedFields = mSelectedFields.Substring(0, mSelectedFields.Length - 1);
                }
            }
            int mRowCount=1;

            sb.Remove(0, sb.Length);
            sb.Append(" SELECT  ");
            sb.Append(mSelectedFields);
            // This parenthesis, plus the ones opened in each branch, must match the closing
            // parenthesis each join adds. The BankDetail and MilestoneMast branches open 1+8 and
            // close 2+7; the general branch opens 1+7 and closes 1+7.
            sb.Append(" FROM (");
            // Module names are compared case-sensitively here, unlike the rename switch below,
            // which lower-cases mModule.
            if (mModule== "BankDetail")
            {
                sb.Append(" (((((((( EmpInfo LEFT JOIN BankDetail ON EmpInfo.emp_code = BankDetail.emp_code) ");
                // The detail bank is aliased EmpBank because BankMaster is joined again below on
                // empinfo.BankId. Fields for the detail account's bank must therefore be selected
                // through EmpBank.
                sb.Append(" LEFT JOIN BankMaster AS EmpBank ON BankDetail.BankId = EmpBank.Bankid)");
            }
            else if(mModule=="MilestoneMast")
            {
                // Milestones take two joins: EmpMilestone for the employee's rows, then
                // Milestonemast on mm_id.
                sb.Append(" (((((((( EmpInfo ");
                sb.Append(" LEFT JOIN EmpMilestone ON empinfo.emp_code = EmpMilestone.emp_code) ");
                sb.Append(" LEFT JOIN Milestonemast ON EmpMilestone.mm_id = Milestonemast.mm_id) ");
                
            }            
            else 
            {
                // Any other module joins tabName directly on emp_code, so that table needs an
                // emp_code column. For example, tabName Policies gives LEFT JOIN Policies ON
                // EmpInfo.emp_code =Policies.emp_code.
                sb.Append(" ((((((( EmpInfo LEFT JOIN ");
                sb.Append(tabName);
                sb.Append(" ON EmpInfo.emp_code =");
                sb.Append(tabName);
                sb.Append(".emp_code) ");
            }
            sb.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId)  ");
			sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId) ");
            sb.Append(" LEFT JOIN BankMaster ON empinfo.BankId = BankMaster.Bankid)");
            sb.Append(" LEFT JOIN EmpGroup ON empinfo.GroupId = EmpGroup.GroupId) ");
            sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryId = EmpCategory.CategoryId) ");
            sb.Append(" LEFT JOIN EmpUnit ON empinfo.unitId = EmpUnit.unitId )");
            // EmpUserLogin is a left join here, unlike the inner join in MasterFieldList, so
            // employees without a login row still appear, with empty permanent address and PAN
            // fields.
            sb.Append(" LEFT JOIN EmpUserLogin ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE) ");
            // The state lookup stays an inner join, so an employee is reported only when br_code
            // matches a branch whose State_ID exists in StateMast.
            sb.Append(" INNER JOIN (StateMast INNER JOIN empbranch ON StateMast.State_ID = empbranch.State_ID) ON empinfo.br_code = empbranch.branch ");
            // 1=1 lets mFilterCond be appended as is, so the filter has to begin with its own
            // connector, such as a leading and.
            sb.Append(" where 1=1");

			// An empty filter adds nothing, and a null one also adds nothing because StringBuilder
			// appends nothing for a null string.
			if (mFilterCond != "")
			{
                sb.Append(mFilterCond);
            }
            mCmd1.CommandText = sb.ToString();
            
            ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
            
            // Renaming runs only if a data set came back, and each column is renamed exactly once.
            if (ds!=null)
            {
                for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                {
                    mColumnName = "";

                    switch (mModule.ToLower())
                    {
                        // For the pay module, each column code is first looked up in col_mast via
                        // GetColumnName; only codes without a col_name there fall back to
                        // MasterFieldLebel. That lookup reuses mCmd1, which no longer matters here
                        // because the report query has already run.
                        case "emppay":
                            mColumnName = GetColumnName(ds.Tables[0].Columns[i].ColumnName.ToLower());
                            if (mColumnName != "")
                            {
                                ds.Tables[0].Columns[i].ColumnName = mColumnName;
                                
                            }
                            else
                            {
                                // Renaming to a label another column already carries raises an
                                // exception. For example, selecting both mode and mode_pay gives
                                // two columns named Mode, and the catch then returns the set with
                                // only the earlier columns renamed.
                                ds.Tables[0].Columns[i].ColumnName = MasterFieldLebel(ds.Tables[0].Columns[i].ColumnName.ToLower());
                            }
                            break;
                        default:
                            ds.Tables[0].Columns[i].ColumnName = MasterFieldLebel(ds.Tables[0].Columns[i].ColumnName.ToLower());
                            break;
                    }
                   
                }
            }
            return ds;
        }
               
        catch (Exception ExceptionObj)
        {
            // ds was set to an empty DataSet before the try, so this path returns either that
            // empty set or the one already fetched.
            return ds;
		}
        finally
        {
        }
	}

	/// <summary>
	/// Builds the pickable field list for one detail module, in the same layout as MasterFieldList.
	/// mModuleName selects a schema-only query, mTabName is written into TableName for its fields,
	/// and the module names match those RetriveReportSett returns.
	/// </summary>
	public DataTable OtherFieldList(string mModuleName,string mTabName)
	{
        sb = new StringBuilder();
        DataRow dRow;
		DataSet ds;
		DataTable dt=new DataTable("EmpOtherField");

		DataColumn dCol1 =new DataColumn("FieldLabel",Type.GetType("System.String"));
		DataColumn dCol2 =new DataColumn("FieldName",Type.GetType("System.String"));
		DataColumn dCol3 =new DataColumn("TableName",Type.GetType("System.String"));

		dt.Columns.Add(dCol1);
		dt.Columns.Add(dCol2);
		dt.Columns.Add(dCol3);

		try
		{
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            // Module names are matched case-sensitively; a name not listed leaves sb empty, so the
            // command text sent is empty.
            switch (mModuleName)
            {
                case "Personal":
                    sb.Remove(0, sb.Length);
                    sb.Append(" Select PersonalDetail.KneeName,PersonalDetail.PlaceOfBirth,");
                    sb.Append(" PersonalDetail.Nationality,PersonalDetail.Religion,PersonalDetail.Caste,");
                    sb.Append(" PersonalDetail.SubCaste,PersonalDetail.Languages, ");
                    sb.Append(" PersonalDetail.Nominee,PersonalDetail.AnvDt,PersonalDetail.Height,");
                    sb.Append(" PersonalDetail.Weight,PersonalDetail.BloodGroup,PersonalDetail.IdentificationMark,");
                    sb.Append(" PersonalDetail.Handicappe,PersonalDetail.HcNature,");
                    sb.Append(" PersonalDetail.HcPercentage,PersonalDetail.Remarks from PersonalDetail ");
                    sb.Append(" where 1 = 2 ");
                    break;
                case "Passport":
                    sb.Remove(0, sb.Length);
                    sb.Append(" select PersonalDetail.PassportNo,PersonalDetail.IssuedDate,PersonalDetail.ExpiryDate,");
                    sb.Append(" PersonalDetail.IssuePlace,PersonalDetail.Emigration ");
                    sb.Append(" from PersonalDetail where 1 = 2");
                    break;
                case "Family":
                    sb.Remove(0, sb.Length);
                    sb.Append(" select FamilyMem.MemName,FamilyMem.DOB,FamilyMem.Relation,FamilyMem.Business ");
                    sb.Append(" from FamilyMem where 1 = 2");
                    break;
                case "Bank":
                    sb.Remove(0, sb.Length);
                    // The Bank query joins BankMaster for the bank name; 1 = 2 still yields no
                    // rows, only the three columns.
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
                // EmpPay is the one module whose fields are data rather than schema: each col_mast
                // row is a pay column, ordered by col_code.
                case "EmpPay":
                    sb.Remove(0,sb.Length);
                    sb.Append(" select distinct col_code,col_name from col_mast order by col_code");
                    break;
            }

            mCmd1.CommandText = sb.ToString();

			ds = new DataSet();
            ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
            // For EmpPay each row becomes a field: col_name is the label, col_code the field name,
            // and emppay the table, whatever mTabName holds.
            if (mModuleName=="EmpPay")
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    dRow = dt.NewRow();
                    dRow["FieldLabel"] = ds.Tables[0].Rows[i][1];
                    dRow["FieldName"] = ds.Tables[0].Rows[i][0];
                    dRow["TableName"] = "emppay";
                    dt.Rows.Add(dRow);
                }
            }
            else
            {
                // Other modules turn each schema column into a field labelled by MasterFieldLebel.
                // For example, Passport's PassportNo gives label Passport Number and field
                // PassportNo.
                for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                {
                    dRow = dt.NewRow();
                    dRow["FieldLabel"] = (MasterFieldLebel(ds.Tables[0].Columns[i].ColumnName.ToLower()));
                    dRow["FieldName"] = (ds.Tables[0].Columns[i].ColumnName);
                    // Only in the Bank module does a column come from another table: BankName is
                    // tagged BankMaster and the rest get mTabName.
                    if (mModuleName == "Bank")
                    {
                        if (dRow["FieldName"].ToString().ToLower() == "bankname")
                        {
                            dRow["TableName"] = ("BankMaster");
                        }
                        else
                        {
                            dRow["TableName"] = (mTabName);
                        }
                    }
                    else
                    {
                        dRow["TableName"] = mTabName;
                    }
                    dt.Rows.Add(dRow);
                }

            }
          
            return dt;
		}

        catch (Exception ExceptionObj)
        {
            return dt;
		}
		finally
		{
		}
	}

    /// <summary>
    /// Lists saved report settings of entry type E, one row per setting ordered by SettingName. The
    /// three titles and Srno are renamed to Report_Title1 to Report_Title3 and Serial_Number, which
    /// is the number RetriveReportSett takes. Returns null on any error.
    /// </summary>
    public DataSet DesignReportList()
    {
        sb = new StringBuilder();
        DataSet mDs;
        try
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb.Append(" SELECT SettingName, Title1 AS Report_Title1, Title2 AS Report_Title2, ");
            sb.Append(" Title3 AS Report_Title3, Srno AS Serial_Number FROM set_mas ");
            sb.Append(" Where EntryType='E' ORDER BY  SettingName");

            mCmd1.CommandText = sb.ToString();

            mDs = new DataSet();
            mDs=objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
        	
            return mDs;
        }
        catch (Exception ExceptionObj)
        {
            mDs = null;
            return null;
        }
    }


    /// <summary>
    /// Loads saved setting mSrNo and writes back through the ref arguments: the comma-separated
    /// column list for ViewReport, and the module and table names that OtherFieldList switches on.
    /// All three are reset to empty first, so a failed or unmatched lookup leaves them empty rather
    /// than holding the caller's old values.
    /// </summary>
    public void RetriveReportSett(int mSrNo, ref string mSelectedFields, ref string mTabName, ref string mModule)
    {
        sb = new StringBuilder();
        mSelectedFields = ""; mModule = ""; mTabName = "";

        try
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb.Append(" SELECT FieldName, ColumnName, OrderID, SortID, HideCol, BreakCol");
            sb.Append(" FROM set_det,set_mas Where set_mas.Srno=set_det.Srno ");
            sb.Append(" And set_det.Srno=? ");
                        
            // Srno is bound through the positional ? placeholder.
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@Srno", OleDbType.Integer);
            mCmd1.Parameters["@Srno"].Value = mSrNo;

            mCmd1.CommandText = sb.ToString();
            DataSet ds = new DataSet();
            ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

            if (ds!=null)
            {
                sb.Remove(0, sb.Length);
                // Columns are joined in the order the rows come back, then the trailing comma is
                // removed. For example, rows emp_name and do_join give emp_name,do_join.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    sb.Append(ds.Tables[0].Rows[i]["ColumnName"]);
                    sb.Append(",");
                }

                if ((sb.Length != 0))
                {
                    sb.Remove(sb.Length - 1, 1);
                    mSelectedFields = sb.ToString();
                }
                // The first row's BreakCol decides module and table for the whole setting: 0 to 12
                // map to the modules below, e.g. 3 gives module Bank with table BankDetail. Any
                // other value leaves both empty. With no rows, Rows[0] throws and the catch leaves
                // all three outputs empty.
                switch (Convert.ToInt32(ds.Tables[0].Rows[0]["BreakCol"]))
                {
                    case 0:
                        mModule = ("Personal");
                        mTabName = ("PersonalDetail");
                        break;
                    case 1:
                        mModule = ("Passport");
                        mTabName = ("PersonalDetail");
                        break;
                    case 2:
                        mModule = ("Family");
                        mTabName = ("FamilyMem");
                        break;
                    case 3:
                        mModule = ("Bank");
                        mTabName = ("BankDetail");
                        break;
                    case 4:
                        mModule = ("Policies");
                        mTabName = ("Policies");
                        break;
                    case 5:
                        mModule = ("Sureties");
                        mTabName = ("Sureties");
                        break;
                    case 6:
                        mModule = ("Liabilities");
                        mTabName = ("Liabilities");
                        break;
                    case 7:
                        mModule = ("Social Responsibility");
                        mTabName = ("SocialResp");
                        break;
                    case 8:
                        mModule = ("Relative in Organisation");
                        mTabName = ("RelInOrg");
                        break;
                    case 9:
                        mModule = ("Qualification");
                        mTabName = ("Qualification");
                        break;
                    case 10:
                        mModule = ("PreviousJob");
                        mTabName = ("pre_exp");
                        break;
                    case 11:
                        mModule = ("PreviousSalary");
                        mTabName = ("Prevsal");
                        break;
                    case 12:
                        mModule = ("EmpPay");
                        mTabName = ("emppay");
                        break;
                }
            }
        }
        catch (Exception ExceptionObj)
        {
        }
        finally
        {
        }



    }
}
