/*
 * Builds SELECT statements as text for employee edit requests and runs them through the PelriZa
 * database object that the constructor makes from its provider string. GetFieldList reads the
 * columns configured for a module from ControlMast and turns them into a query. The FROM clause of
 * that query depends on the module and on the Check flags set beforehand. EmpinfoEditList
 * configures a SqlDataSource to list a module's requests, and EmpinfoEditListRpt returns a similar
 * list as a DataTable with report filters. All three share the mCmd1 and sb1 fields, and every
 * query binds positional ? parameters, so parameters must be added in placeholder order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using TorriTix;
using WebConnection;
using System.Data.Common;

namespace BridaFen
{
    public partial class EmpInfoEdit
    {
        /// <summary>
        /// Shared command object that BraneBex.GetCommand fills at the start of each method. Only
        /// its CommandText and Parameters are used, and both are handed to objDB for execution, so
        /// this object is never executed directly here.
        /// </summary>
        OleDbCommand mCmd1;
        /// <summary>
        /// Scratch builder for the SQL text being assembled. Each method assigns a new builder
        /// before appending, so no text carries over from an earlier call.
        /// </summary>
        StringBuilder sb1;
        public StringBuilder sb;

        private const int mnuPersonalDetails = 175;

        public int Srno;
        public string Degree;
        public string University;
        public string Institute;
        public string Year;
        public string Specification;
        public string Grade;
        public string Location;
        public string Duration;
        public int UniType;
        public int CourseType;
        public int trans_no;
        public string co_name;
        public string co_add1;
        public string co_add2;
        public string co_add3;
        public DateTime join_dt;
        public DateTime left_dt;
        public decimal sal_annual;
        public string desig;
        public string AttachDoc;
        private DbDataReader mDr;

        string BodyMsg = "";
        string ECompany_Name = "";
        private int mRequestId;
        public string ReqType { get; set; }

        public int RequestId
        {
            get
            {
                return this.mRequestId;
            }
            set
            {
                this.mRequestId = value;
            }
        }
        public bool IsCOC { get; set; }

        /// <summary>
        /// Provider string from the constructor. It is passed to the factory and is also written as
        /// the SqlDataSource ConnectionString, so the same value must serve both purposes.
        /// </summary>
        string mProvider = "";

        /// <summary>
        /// Database access object created once per instance from mProvider. Every query here goes
        /// through its ExecDataSet or GetSqlDataSource, and its ProviderName is copied onto each
        /// data source that is configured.
        /// </summary>
        PelriZa.Interface.IDatabase objDB = null;

        /// <summary>
        /// Flags read by GetFieldList only when moduleID is Employee_Address; each one chooses the
        /// table and join for the FROM clause. The caller sets the wanted flag before the call.
        /// CheckAttenGroup is tested on its own, and the remaining flags form an else-if chain in
        /// which the first true flag, in the order written, wins.
        /// </summary>
        public bool CheckAttenGroup = false;
        public bool CheckMultiCardPunch = false;
        public bool CheckExpenseGroup = false;
        public bool CheckPMSCategory = false;
        public bool CheckTravelRequestGroup = false;
        public bool CheckRequestDeskGroupId = false;
        public bool CheckDiscussionGroup = false;
        public bool CheckTeam = false;
        public bool CheckShift = false;
        public bool isRecordExist = false;
        /// <summary>
        /// Read by GetFieldList for the employee master and flag-setting modules; when true, it
        /// adds the StatusFlag 'S' condition on EmpUserLogin to the query.
        /// </summary>
        public bool UpdateEmpUserLogin = false;
        public bool CheckTrnGrpId = false;
        public bool CheckFundGroupID = false;


        /// <summary>
        /// The same provider string both selects the database implementation through the factory
        /// and later serves as the connection string, so objDB is ready as soon as the object
        /// exists.
        /// </summary>
        public EmpInfoEdit(string mProvider)
        {
            this.mProvider = mProvider;
            this.objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        // Employee Master - 1
        // Personal Details - 2
        // Emp Flag Setting Request - 17
        // Passport documents : 18,
        // Driving License Document : 19

        public void GetFieldList(int empcode, int moduleID, SqlDataSource SqlDataSource1)
        {
            // Builds a SELECT over the ControlMast columns for moduleID and binds it to
            // SqlDataSource1 with empcode, plus FamMemId or Docno when needed, before handing the
            // data source to objDB. An exception stops the method without being rethrown, which
            // leaves SqlDataSource1 with whatever was set before the failure.
            int i = 0;
            DataSet ds;

            ds = new DataSet();

            try
            {
                // Gives mCmd1 a command that holds the text and parameters passed to objDB. The
                // ControlMast query runs through ExecDataSet, not through this command object.
                BraneBex.GetCommand(ref this.mCmd1);

                // Only controls with Webflag=1 are used, and they are ordered by OrderNo, so
                // OrderNo fixes the column order of the generated SELECT.
                this.mCmd1.CommandText = "Select ControlName from ControlMast " +
                    "where ModuleID=? and Webflag=1 order by OrderNo";
                // Clearing first matters because mCmd1 is shared: the single ? must line up with
                // exactly one @ModuleID parameter.
                this.mCmd1.Parameters.Clear();
                this.mCmd1.Parameters.Add("@ModuleID", OleDbType.Integer);
                this.mCmd1.Parameters["@ModuleID"].Value = moduleID;
                // ExecDataSet receives the text and the parameter collection separately. Column 0
                // of each row in the result's first table holds one ControlName.
                ds = this.objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // sb1 is recreated only after the ControlMast lookup, so it starts empty for the
                // SELECT being built.
                this.sb1 = new StringBuilder();


                // The data source gets its provider name and connection string before its command
                // text is set; GetSqlDataSource at the end works on this configured object.
                SqlDataSource1.ProviderName = this.objDB.ProviderName;
                SqlDataSource1.ConnectionString = this.mProvider;

                // Each ControlMast row becomes one select-list item followed by a comma, and the
                // final comma is removed after the loop.
                this.sb1.Append(" Select ");
                for (i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // The employee master and flag-setting modules join empinfo with EmpUserLogin,
                    // so every column must be qualified with its table.
                    if (moduleID == Convert.ToInt32(EmpMasterType.EmployeeMaster) || moduleID == Convert.ToInt32(EmpMasterType.EmployeeFlagSett))
                    {
                        // The names tested here are taken from EmpUserLogin and all others from
                        // empinfo. The comparison is lower-cased, so ControlMast casing does not
                        // matter. One entry is GlobalFunctions.TaxRegime_Yr rather than a literal,
                        // and it is lower-cased the same way. Example: rows per_add1 and emp_name
                        // give " Select  EmpUserLogin.per_add1, empinfo.emp_name".
                        if (Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "per_add1" || Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "per_add2" ||
                           Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "per_add3" || Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "per_add4" ||
                           Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "add80dssr" || Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "childinhostel" || Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "uanno" ||
                           Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "cityname" || Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "districtname" ||
                           Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "statename" || Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "pincode" ||
                           Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "pan_no_new" || Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "aadharno_new" ||
                           Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower() ||
                            Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "spousesrcitizen")
                            this.sb1.Append(" EmpUserLogin.");
                        else
                            this.sb1.Append(" empinfo.");
                    }
                    else
                    {
                        // For family passport or driving-licence queries, the ForMem column is
                        // replaced by the literal 1 followed by the column name as its alias, as
                        // in " 1 ForMem". The result therefore reports 1 in that column instead of
                        // reading it from the table.
                        if ((moduleID == Convert.ToInt32(EmpMasterType.PassportDetails) ||
                            moduleID == Convert.ToInt32(EmpMasterType.DrivingLicenseDetails)) && this.FamMemId != 0 &&
                            Convert.ToString(ds.Tables[0].Rows[i][0]).ToLower() == "formem")
                            this.sb1.Append(" 1 ");
                        else
                        {
                         // Outside the two joined master modules, names are left unqualified, so
                         // they must be unambiguous in whichever FROM clause is chosen below.
                         this.sb1.Append(" ");
                        }
                    }

                    // The column name is appended exactly as read from ControlMast, so the stored
                    // value becomes part of the SQL text.
                    this.sb1.Append(ds.Tables[0].Rows[i][0]);
                    this.sb1.Append(",");
                }

                // Drops the trailing comma. If ControlMast returned no rows, this removes the
                // space after Select instead, and the statement ends up with no select list.
                this.sb1.Remove(sb1.Length - 1, 1);

                // For Employee_Address the FROM clause also depends on the Check flags. This
                // attendance-group test stands apart from the chain that follows, so the chain is
                // still evaluated when it matches.
                if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckAttenGroup == true))
                {
                    // Attendance-group columns come from attendancegroup joined to the employee's
                    // empattencontrol row by AttenGroup_code, with emp_code qualified by
                    // empattencontrol.
                    this.sb1.Append(" FROM attendancegroup INNER JOIN empattencontrol ");
                    this.sb1.Append(" ON attendancegroup.AttenGroup_code = empattencontrol.AttenGroup_code ");
                    this.sb1.Append(" WHERE empattencontrol.emp_code=? ");
                }
                // From here the first matching branch wins; among the Employee_Address branches,
                // only the earliest true flag in this order applies.
                if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckMultiCardPunch == true))
                {
                    this.sb1.Append(" FROM empmulticardpunchcontrol WHERE emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckExpenseGroup == true))
                {
                    // This and the later joined branches write WHERE emp_code=? unqualified, so
                    // emp_code must exist in only one of the two joined tables for the database to
                    // accept the query.
                    this.sb1.Append(" FROM expensegroup INNER JOIN empexpcontrol ");
                    this.sb1.Append(" ON expensegroup.ExpGroup_code = empexpcontrol.expgroup_code ");
                    this.sb1.Append(" WHERE emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckPMSCategory == true))
                {
                    this.sb1.Append(" FROM pmscategory INNER JOIN emppmscategorycontrol ");
                    this.sb1.Append(" ON pmscategory.catcode = emppmscategorycontrol.catcode ");
                    this.sb1.Append(" WHERE emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckTravelRequestGroup == true))
                {
                    this.sb1.Append(" FROM travelrequestgroup INNER JOIN emptrcontrol ");
                    this.sb1.Append(" ON travelrequestgroup.trgroupcode = emptrcontrol.TrGroup_code ");
                    this.sb1.Append(" WHERE emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckRequestDeskGroupId == true))
                {
                    this.sb1.Append(" FROM requestdeskgroup INNER JOIN emprequestcontrol ");
                    this.sb1.Append(" ON requestdeskgroup.RDGroupId = emprequestcontrol.RDGroupId ");
                    this.sb1.Append(" WHERE emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckDiscussionGroup == true))
                {
                    this.sb1.Append(" FROM discussiongroup INNER JOIN empdiscontrol ");
                    this.sb1.Append(" ON discussiongroup.DisGroupId = empdiscontrol.DisGroupId ");
                    this.sb1.Append(" WHERE emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckTeam == true))
                {
                    this.sb1.Append(" FROM Teams INNER JOIN EmpTeams ");
                    this.sb1.Append(" ON Teams.TMId = EmpTeams.TMId WHERE emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckShift == true))
                {
                    // Shifts are matched to the employee by Shift_Name rather than by a numeric
                    // key.
                    this.sb1.Append(" FROM Shift INNER JOIN EmpShift ");
                    this.sb1.Append(" ON Shift.Shift_Name = EmpShift.Shift_Name WHERE emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckTrnGrpId == true))
                {
                    // CheckTrnGrpId reads AuthGroup joined to EmpAuthority on GroupID.
                    this.sb1.Append(" FROM AuthGroup INNER JOIN EmpAuthority ");
                    this.sb1.Append(" ON AuthGroup.GroupID = EmpAuthority.GroupID WHERE emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckFundGroupID == true))
                {
                    // FundGroup is read directly, with no join, and filtered by emp_code.
                    this.sb1.Append(" FROM FundGroup WHERE emp_code=? ");
                }
                else if (moduleID == Convert.ToInt32(EmpMasterType.EmployeeMaster) || moduleID == Convert.ToInt32(EmpMasterType.EmployeeFlagSett))
                {
                    // The LEFT JOIN keeps the empinfo row even when the employee has no
                    // EmpUserLogin row; in that case the EmpUserLogin columns come back null.
                    this.sb1.Append(" FROM empinfo LEFT JOIN EmpUserLogin ");
                    this.sb1.Append(" ON empinfo.emp_code = EmpUserLogin.emp_code ");
                    this.sb1.Append(" WHERE empinfo.emp_code=? ");
                    // Because this condition filters the left-joined table in the WHERE clause, an
                    // employee without an EmpUserLogin row whose StatusFlag is 'S' returns no row
                    // at all.
                    if (this.UpdateEmpUserLogin)
                        this.sb1.Append(" AND EmpUserLogin.StatusFlag = 'S' ");
                }
                else if (moduleID == Convert.ToInt32(EmpMasterType.PersonalDetails) ||
                    moduleID == Convert.ToInt32(EmpMasterType.PassportDetails) ||
                    moduleID == Convert.ToInt32(EmpMasterType.DrivingLicenseDetails))
                {
                    // Family passport and licence rows are keyed by employee and member, hence the
                    // second ? bound to FamMemId below. With FamMemId 0 the employee's own
                    // PersonalDetail row is read instead.
                    if (moduleID == Convert.ToInt32(EmpMasterType.PassportDetails) && this.FamMemId != 0)
                        this.sb1.Append(" from PassportDetail_Family Where emp_code=? AND Mem_Id = ?");
                    else if (moduleID == Convert.ToInt32(EmpMasterType.DrivingLicenseDetails) && this.FamMemId != 0)
                        this.sb1.Append(" from DrivingLicDetail_Family Where emp_code=? AND Mem_Id = ?");
                    else
                        this.sb1.Append(" from PersonalDetail Where emp_code=? ");
                }
                else if (moduleID == Convert.ToInt32(EmpMasterType.EmployeeFlagSett))
                {
                    this.sb1.Append(" FROM empinfo Where emp_code=? ");
                }
                else if ((moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckBioMatricTemplate == true))
                {
                    // Biometric template rows need both emp_code and docno; Docno is bound as the
                    // second parameter below.
                    this.sb1.Append(" FROM employeebiomatrictemplate  ");
                    this.sb1.Append(" WHERE emp_code=? and docno = ? ");
                }

                // The query text is handed to the data source only at this point, and its
                // parameters are then rebuilt from scratch.
                SqlDataSource1.SelectCommand = this.sb1.ToString();
                SqlDataSource1.SelectParameters.Clear();
                // With ? placeholders, values bind by position and the names are only labels.
                // emp_code therefore always comes first, followed by Mem_Id or docno. The value is
                // passed as a string and typed Int32.
                Parameter para = new Parameter("@empcode", TypeCode.Int32,
                    System.Convert.ToString(empcode));
                SqlDataSource1.SelectParameters.Add(para);
                // Added only under the same condition that appended "AND Mem_Id = ?", which keeps
                // the placeholder and parameter counts equal.
                if ((moduleID == Convert.ToInt32(EmpMasterType.PassportDetails) || moduleID == Convert.ToInt32(EmpMasterType.DrivingLicenseDetails)) && this.FamMemId != 0)
                {
                    Parameter paraMemid = new Parameter("@memId", TypeCode.Int32,
                        System.Convert.ToString(this.FamMemId));
                    SqlDataSource1.SelectParameters.Add(paraMemid);
                }

                // Mirrors the biometric FROM branch: the docno placeholder there needs this second
                // parameter.
                if (moduleID == Convert.ToInt32(EmpMasterType.Employee_Address) && this.CheckBioMatricTemplate == true)
                {
                    Parameter paraDocno = new Parameter("@docno", TypeCode.Int32,
                        System.Convert.ToString(this.Docno));
                    SqlDataSource1.SelectParameters.Add(paraDocno);
                }

                // Hands the data source to objDB by ref as the final step, after its text,
                // parameters, provider and connection string are all set.
                this.objDB.GetSqlDataSource(ref SqlDataSource1);
            }
            catch (Exception ex)
            {
                
            }
        }

        // 1 Employee Master Request
        // 2 Personal Details Request
        // 17 EmpFlagSetting Request
        // 18 Passport Documents
        // 19 Driving License Documents


        /// <summary>
        /// Get the Information from Employee Requested Tables
        /// </summary>
        public void EmpinfoEditList(ref SqlDataSource SqlDataSource1,
            int moduleID, int empCode)
        {
            // Builds the list query for requests of moduleID 1, 2, 17, 18 or 19, optionally
            // limited to one employee, and configures SqlDataSource1 with it. Any other moduleID
            // leaves sb1 empty, so the data source gets an empty SelectCommand. An exception ends
            // the method without being rethrown.
            int i = 0;
            DataSet ds;

            ds = new DataSet();
            sb1 = new StringBuilder();

            // Modules 1 and 17 append these three NULL columns so their results carry the same
            // ForMem, Mem_Id and PassportDoc columns that the personal-detail query reads from
            // PersonalDetailReq.
            string addCommaForPassportModuleId = ",NULL ForMem,NULL Mem_Id,NULL PassportDoc";

            // pan_no and AadharNoNew are wrapped in ifnull so that nulls come back as empty
            // strings. For database type 4 the plain columns are used instead.
            string modified_pan = "ifnull(empinfo.pan_no,'')";
            string modified_aadhar = "ifnull(empinfo.AadharNoNew,'')";

            // BraneBex.GDatabaseType is checked again in the switches below to choose the SQL form
            // for each database type.
            if (WebConnection.BraneBex.GDatabaseType == 4)
            {
                modified_pan = "empinfo.pan_no";
                modified_aadhar = "empinfo.AadharNoNew";
            }

            try
            {
                // mCmd1 is only prepared here; this method builds everything on SqlDataSource1 and
                // never adds parameters to mCmd1.
                BraneBex.GetCommand(ref this.mCmd1);

                // The outer switch picks the request table per module: EmpInfoReq for 1,
                // PersonalDetailReq for 2, 18 and 19, and EmpflagSett_req for 17.
                switch (moduleID)
                {
                    case 1:
                        // Types 1, 2 and 4 use ANSI joins and concat. Type 3 uses comma joins with
                        // the (+) outer-join marker and leaves out emp_FullName, pan_no,
                        // AadharNoNew and the gender columns. Any other type appends no SELECT.
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:



                                // empinfo is joined a second time as ApproverInfo to get the
                                // approver's name; the LEFT JOIN keeps requests with no matching
                                // approver.
                                this.sb1.Append(" SELECT EmpInfoReq.ReqId,EmpInfoReq.emp_code,EmpInfoReq.ApproverCode,empinfo.emp_name,");
                                this.sb1.Append(" concat(empinfo.emp_fname,' ',empinfo.Emp_lname) AS emp_FullName,");
                                this.sb1.Append(" empinfo.emp_t_code, EmpInfoReq.ReqDate, EmpInfoReq.ReqTime,");
                                this.sb1.Append(" EmpInfoReq.ApproveFlag, EmpInfoReq.ApproveDate, EmpInfoReq.ApproveTime,");
                                this.sb1.Append(" ApproverInfo.emp_name as Approver,ApproverRemark ");
                                this.sb1.Append(" ,vmEmpEligiblePermanent VMChild, vmEmpPermEmpCodeFather VMFather, vmEmpPermEmpCodeMother VMMother, vmEmpPermEmpCodeSpouse VMSpouse");
                                this.sb1.Append(" ,LEmpEligiblePermanent LChild, LPermEmpCodeFather LFather, LPermEmpCodeMother LMother, LPermEmpCodeSpouse LSpouse");
                                this.sb1.Append(addCommaForPassportModuleId);
                                // The pan and Aadhaar expressions are aliased back to pan_no and
                                // AadharNoNew, so the column names stay the same whichever
                                // expression was chosen.
                                this.sb1.Append(" ," + modified_pan + " pan_no ");
                                this.sb1.Append(" ," + modified_aadhar + " AadharNoNew ");
                                this.sb1.Append(" ,GEND.valuedata ");
                                this.sb1.Append(" ,GEND.value ");
                                this.sb1.Append(" FROM (empinfo INNER JOIN EmpInfoReq");
                                this.sb1.Append(" ON empinfo.emp_code = EmpInfoReq.emp_code) LEFT JOIN empinfo AS ApproverInfo");
                                this.sb1.Append(" ON EmpInfoReq.ApproverCode = ApproverInfo.emp_code ");
                                // The gender code is translated through SpineVariableMaster rows
                                // whose variablename is 'Gender'. That condition sits in the ON
                                // clause, so employees without a match are kept with null
                                // valuedata.
                                this.sb1.Append(" LEFT JOIN SpineVariableMaster GEND ON empinfo.gender = GEND.value ");
                                this.sb1.Append(" And GEND.variablename = 'Gender' ");
                                // Where 1=1 lets every later filter begin with And, whichever
                                // filters are appended.
                                this.sb1.Append(" Where 1=1 ");
                                break;

                            case 3:
                                this.sb1.Append(" SELECT EmpInfoReq.ReqId,EmpInfoReq.emp_code,EmpInfoReq.ApproverCode,empinfo.emp_name,");
                                this.sb1.Append(" empinfo.emp_t_code, EmpInfoReq.ReqDate, EmpInfoReq.ReqTime,");
                                this.sb1.Append(" EmpInfoReq.ApproveFlag, EmpInfoReq.ApproveDate, EmpInfoReq.ApproveTime,");
                                this.sb1.Append(" ApproverInfo.emp_name as Approver,ApproverRemark ");
                                this.sb1.Append(" ,vmEmpEligiblePermanent VMChild, vmEmpPermEmpCodeFather VMFather, vmEmpPermEmpCodeMother VMMother, vmEmpPermEmpCodeSpouse VMSpouse");
                                this.sb1.Append(" ,LEmpEligiblePermanent LChild, LPermEmpCodeFather LFather, LPermEmpCodeMother LMother, LPermEmpCodeSpouse LSpouse");
                                this.sb1.Append(addCommaForPassportModuleId);
                                this.sb1.Append(" FROM empinfo, EmpInfoReq, empinfo ApproverInfo");
                                this.sb1.Append(" Where empinfo.emp_code = EmpInfoReq.emp_code ");
                                // (+) marks ApproverInfo as the optional side, the comma-join form
                                // of the LEFT JOIN used in the other branch.
                                this.sb1.Append(" And EmpInfoReq.ApproverCode = ApproverInfo.emp_code(+)");
                                break;
                        }

                        // A nonzero empCode limits the list to that employee through one
                        // positional parameter, and SelectParameters is cleared first so only that
                        // value is bound. With empCode 0, the session values RestrictALL and
                        // AllowALL are appended as conditions, but only when both exist.
                        if (empCode != 0)
                        {
                            this.sb1.Append(" And EmpInfoReq.emp_code = ? ");
                            Parameter para = new Parameter("@empcode", TypeCode.Int32,
                                System.Convert.ToString(empCode));
                            SqlDataSource1.SelectParameters.Clear();
                            SqlDataSource1.SelectParameters.Add(para);
                        }
                        else if (HttpContext.Current.Session["RestrictALL"] != null && HttpContext.Current.Session["AllowALL"] != null)
                        {
                            // Each session value is preceded by And, so each must be a complete
                            // condition on its own.
                            this.sb1.Append(" And ");
                            this.sb1.Append(System.Convert.ToString(HttpContext.Current.Session["RestrictALL"]));
                            this.sb1.Append(" And ");
                            this.sb1.Append(System.Convert.ToString(HttpContext.Current.Session["AllowALL"]));
                        }

                        // Oldest requests come first, ordered by date and then by time.
                        this.sb1.Append(" Order by EmpInfoReq.ReqDate, EmpInfoReq.ReqTime ");
                        break;

                    case 2:
                    case 18:
                    case 19:
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                // Unlike modules 1 and 17, this query reads ForMem, Mem_Id and
                                // PassportDoc from the request row itself.
                                this.sb1.Append(" SELECT PersonalDetailReq.ReqId,PersonalDetailReq.emp_code,PersonalDetailReq.ApproverCode,empinfo.emp_name,");
                                this.sb1.Append(" concat(empinfo.emp_fname,' ',empinfo.Emp_lname) AS emp_FullName,");
                                this.sb1.Append(" empinfo.emp_t_code, PersonalDetailReq.ReqDate, PersonalDetailReq.ReqTime,");
                                this.sb1.Append(" PersonalDetailReq.ApproveFlag, PersonalDetailReq.ApproveDate, PersonalDetailReq.ApproveTime,");
                                this.sb1.Append(" ApproverInfo.emp_name as Approver,ApproverRemark, ");
                                this.sb1.Append(" PersonalDetailReq.ForMem,PersonalDetailReq.Mem_Id ");
                                this.sb1.Append(" ,PersonalDetailReq.PassportDoc ");
                                this.sb1.Append(" FROM (empinfo INNER JOIN PersonalDetailReq");
                                this.sb1.Append(" ON empinfo.emp_code = PersonalDetailReq.emp_code) LEFT JOIN empinfo AS ApproverInfo");
                                this.sb1.Append(" ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code where 1=1 ");
                                break;

                            case 3:
                                this.sb1.Append(" SELECT PersonalDetailReq.ReqId,PersonalDetailReq.emp_code,PersonalDetailReq.ApproverCode,empinfo.emp_name,");
                                this.sb1.Append(" empinfo.emp_t_code, PersonalDetailReq.ReqDate, PersonalDetailReq.ReqTime,");
                                this.sb1.Append(" PersonalDetailReq.ApproveFlag, PersonalDetailReq.ApproveDate, PersonalDetailReq.ApproveTime,");
                                this.sb1.Append(" ApproverInfo.emp_name as Approver,ApproverRemark, ");
                                this.sb1.Append(" PersonalDetailReq.ForMem,PersonalDetailReq.Mem_Id ");
                                this.sb1.Append(" ,PersonalDetailReq.PassportDoc ");
                                // Same column list as the branch above, minus emp_FullName,
                                // written in the comma-join form with (+).
                                this.sb1.Append(" FROM empinfo, PersonalDetailReq, empinfo ApproverInfo");
                                this.sb1.Append(" Where empinfo.emp_code = PersonalDetailReq.emp_code ");
                                this.sb1.Append(" And PersonalDetailReq.ApproverCode = ApproverInfo.emp_code(+) ");
                                break;
                        }

                        if (empCode != 0)
                        {
                            // The same single-parameter filter as module 1, applied to
                            // PersonalDetailReq.emp_code.
                            this.sb1.Append(" And PersonalDetailReq.emp_code = ? ");
                            Parameter para = new Parameter("@empcode", TypeCode.Int32,
                                System.Convert.ToString(empCode));
                            SqlDataSource1.SelectParameters.Clear();
                            SqlDataSource1.SelectParameters.Add(para);
                        }
                        else if (HttpContext.Current.Session["RestrictALL"] != null && HttpContext.Current.Session["AllowALL"] != null)
                        {
                            this.sb1.Append(" And ");
                            this.sb1.Append(System.Convert.ToString(HttpContext.Current.Session["RestrictALL"]));
                            this.sb1.Append(" And ");
                            this.sb1.Append(System.Convert.ToString(HttpContext.Current.Session["AllowALL"]));
                        }

                        // Modules 2, 18 and 19 share PersonalDetailReq and are told apart by
                        // ReqType: 'R' for PersonalDetails, 'P' for PassportDetails and 'D' for
                        // DrivingLicenseDetails. These conditions take no parameters, so they can
                        // follow the session conditions.
                        if (moduleID == Convert.ToInt32(EmpMasterType.PersonalDetails))
                            this.sb1.Append(" and PersonalDetailReq.ReqType='R' ");

                        if (moduleID == Convert.ToInt32(EmpMasterType.PassportDetails))
                            this.sb1.Append(" and PersonalDetailReq.ReqType='P' ");

                        if (moduleID == Convert.ToInt32(EmpMasterType.DrivingLicenseDetails))
                            this.sb1.Append(" and PersonalDetailReq.ReqType='D' ");

                        // Oldest requests come first, as in module 1.
                        this.sb1.Append(" Order by PersonalDetailReq.ReqDate, PersonalDetailReq.ReqTime ");
                        break;

                    // Flag-setting requests use one query for every database type, always with
                    // ANSI joins and concat.
                    case 17:    // Employee Flag Setting
                        this.sb1.Append(" SELECT EmpflagSett_req.ReqId, EmpflagSett_req.emp_code, EmpflagSett_req.ApproverCode, ");
                        this.sb1.Append(" empinfo.emp_name,");
                        this.sb1.Append(" concat(empinfo.emp_fname,' ',empinfo.Emp_lname) AS emp_FullName,");

                        // Empty strings are returned as ReqTime and ApproveTime so the result has
                        // the same columns as the other modules.
                        this.sb1.Append(" empinfo.emp_t_code, EmpflagSett_req.ReqDate, '' AS ReqTime, ");
                        this.sb1.Append(" EmpflagSett_req.ApproveFlag, EmpflagSett_req.ApproveDate, '' AS ApproveTime, ");
                        this.sb1.Append(" ApproverInfo.emp_name as Approver,ApproverRemark ");
                        this.sb1.Append(" ,vmEmpEligiblePermanent VMChild, vmEmpPermEmpCodeFather VMFather, vmEmpPermEmpCodeMother VMMother, vmEmpPermEmpCodeSpouse VMSpouse");
                        this.sb1.Append(" ,LEmpEligiblePermanent LChild, LPermEmpCodeFather LFather, LPermEmpCodeMother LMother, LPermEmpCodeSpouse LSpouse");
                        this.sb1.Append(addCommaForPassportModuleId);
                        this.sb1.Append(" ," + modified_pan + " pan_no ");
                        this.sb1.Append(" ," + modified_aadhar + " AadharNoNew ");
                        this.sb1.Append(" ,GEND.valuedata ");
                        this.sb1.Append(" ,GEND.value ");
                        this.sb1.Append(" FROM (empinfo INNER JOIN EmpflagSett_req");
                        this.sb1.Append(" ON empinfo.emp_code = EmpflagSett_req.emp_code) LEFT JOIN empinfo ApproverInfo");
                        this.sb1.Append(" ON EmpflagSett_req.ApproverCode = ApproverInfo.emp_code ");
                        this.sb1.Append(" LEFT JOIN SpineVariableMaster GEND ON empinfo.gender = GEND.value ");
                        this.sb1.Append(" And GEND.variablename = 'Gender' ");
                        this.sb1.Append(" where 1=1");
                        // The same empCode and session filtering as the other modules, applied to
                        // EmpflagSett_req.
                        if (empCode != 0)
                        {
                            this.sb1.Append(" And EmpflagSett_req.emp_code = ? ");
                            Parameter para = new Parameter("@empcode", TypeCode.Int32,
                                System.Convert.ToString(empCode));
                            SqlDataSource1.SelectParameters.Clear();
                            SqlDataSource1.SelectParameters.Add(para);
                        }
                        else if (HttpContext.Current.Session["RestrictALL"] != null && HttpContext.Current.Session["AllowALL"] != null)
                        {
                            this.sb1.Append(" And ");
                            this.sb1.Append(System.Convert.ToString(HttpContext.Current.Session["RestrictALL"]));
                            this.sb1.Append(" And ");
                            this.sb1.Append(System.Convert.ToString(HttpContext.Current.Session["AllowALL"]));
                        }
                        // Ordered by date only, since this table supplies no time column here.
                        this.sb1.Append(" Order by EmpflagSett_req.ReqDate ");
                        break;

                }
                // Text, provider and connection string are set together after the switch,
                // whichever module was chosen.
                SqlDataSource1.SelectCommand = this.sb1.ToString();
                SqlDataSource1.ProviderName = this.objDB.ProviderName;
                SqlDataSource1.ConnectionString = this.mProvider;
                this.objDB.GetSqlDataSource(ref SqlDataSource1);
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Report variant for modules 1, 2, 18 and 19. It adds branch, division, unit, category,
        /// department and group names and filters by employee, approval status, request and
        /// approval date ranges, extra filter text and employee status. It returns the rows as a
        /// DataTable. Module 17, or any other moduleID, leaves the command text empty. Any
        /// exception, including a null string argument or an unparsable date, makes it return null.
        /// </summary>
        public DataTable EmpinfoEditListRpt(int moduleID, int empCode,
            string mAppStatus, string mFromDt, string mToDt,
            string mApprFromDt, string mApprToDt, string mFilter, string strEmpStatus)
        {
            DataTable dt = new DataTable();
            try
            {
                // Here mCmd1 collects the parameters passed to ExecDataSet. They are cleared so
                // that none from an earlier call remain, and then added in the same order as the ?
                // placeholders are appended.
                BraneBex.GetCommand(ref this.mCmd1);
                this.mCmd1.Parameters.Clear();
                this.sb1 = new StringBuilder();
                switch (moduleID)
                {
                    case 1:
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                this.sb1.Append(" SELECT EmpInfoReq.ReqId,EmpInfoReq.emp_code, empinfo.emp_name,");
                                this.sb1.Append(" empinfo.emp_t_code, EmpInfoReq.ReqDate, EmpInfoReq.ReqTime,");
                                this.sb1.Append(" EmpInfoReq.ApproveFlag AS AppStatus, EmpInfoReq.ApproveDate, EmpInfoReq.ApproveTime,");
                                this.sb1.Append(" EmpInfoReq.ApproverCode AS Appr_Code, ApproverInfo.emp_name as Appr_name, ");
                                // Each lookup table is LEFT JOINed, so a request still appears
                                // when the employee has no branch, division, unit, category,
                                // department or group set.
                                this.sb1.Append(" ApproverInfo.emp_t_code AS Appr_t_code, empbranch.branch, divisionmaster.DivisionName, UnitName,");
                                this.sb1.Append(" CategoryName, empdept.dept, empgroup.GroupName FROM (empinfo INNER JOIN EmpInfoReq ");
                                this.sb1.Append(" ON empinfo.emp_code = EmpInfoReq.emp_code) LEFT JOIN empinfo AS ApproverInfo");
                                this.sb1.Append(" ON EmpInfoReq.ApproverCode = ApproverInfo.emp_code LEFT JOIN empcategory ");
                                this.sb1.Append(" ON empinfo.CategoryID=empcategory.CategoryID LEFT JOIN empdept ");
                                this.sb1.Append(" ON empinfo.dept=empdept.dept LEFT JOIN empgroup ");
                                this.sb1.Append(" ON empinfo.GroupID=empgroup.GroupID LEFT JOIN empbranch ");
                                this.sb1.Append(" ON empinfo.br_code=empbranch.Branch LEFT JOIN divisionmaster ");
                                this.sb1.Append(" ON empinfo.DivisionId=divisionmaster.DivisionId LEFT JOIN empunit ");
                                this.sb1.Append(" ON empinfo.UnitID=empunit.UnitID ");
                                this.sb1.Append(" Where 1=1 ");
                                break;

                            // The type 3 report query uses the same ANSI joins as the other types;
                            // only spacing differs, and ApproverInfo is aliased without AS.
                            case 3:
                                this.sb1.Append(" SELECT EmpInfoReq.ReqId,EmpInfoReq.emp_code, empinfo.emp_name, ");
                                this.sb1.Append(" empinfo.emp_t_code, EmpInfoReq.ReqDate, EmpInfoReq.ReqTime, ");
                                this.sb1.Append(" EmpInfoReq.ApproveFlag AS AppStatus, EmpInfoReq.ApproveDate, EmpInfoReq.ApproveTime, EmpInfoReq.ApproverCode AS Appr_Code, ");
                                this.sb1.Append(" ApproverInfo.emp_name as Appr_name,  ApproverInfo.emp_t_code AS Appr_t_code , ");
                                this.sb1.Append(" empbranch.branch,divisionmaster.DivisionName,UnitName,CategoryName,empdept.dept,empgroup.GroupName ");
                                this.sb1.Append(" FROM (empinfo INNER JOIN EmpInfoReq  ");
                                this.sb1.Append(" ON empinfo.emp_code = EmpInfoReq.emp_code) LEFT JOIN empinfo ApproverInfo  ");
                                this.sb1.Append(" ON EmpInfoReq.ApproverCode = ApproverInfo.emp_code LEFT JOIN empcategory ");
                                this.sb1.Append(" ON empinfo.CategoryID=empcategory.CategoryID LEFT JOIN empdept ");
                                this.sb1.Append(" ON empinfo.dept=empdept.dept LEFT JOIN empgroup ");
                                this.sb1.Append(" ON empinfo.GroupID=empgroup.GroupID LEFT JOIN empbranch ");
                                this.sb1.Append(" ON empinfo.br_code=empbranch.Branch LEFT JOIN divisionmaster ");
                                this.sb1.Append(" ON empinfo.DivisionId=divisionmaster.DivisionId LEFT JOIN empunit ");
                                this.sb1.Append(" ON empinfo.UnitID=empunit.UnitID ");
                                this.sb1.Append(" Where 1=1 ");
                                break;
                        }

                        // Each optional filter appends its condition and its parameter together,
                        // which keeps placeholders and parameters in step. For example, empCode 5
                        // and a status string give "And EmpInfoReq.emp_code = ?  AND
                        // EmpInfoReq.ApproveFlag=?", bound to 5 and then the status.
                        if (empCode != 0)
                        {
                            this.sb1.Append(" And EmpInfoReq.emp_code = ? ");
                            this.mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = empCode;
                        }

                        if (mAppStatus.Trim() != string.Empty)
                        {
                            // The emptiness test trims mAppStatus, but the value bound here is the
                            // string as passed.
                            this.sb1.Append(" AND EmpInfoReq.ApproveFlag=? ");
                            this.mCmd1.Parameters.Add("@ApproveFlag", OleDbType.VarChar).Value = mAppStatus;
                        }

                        // A date range applies only when both ends are given; a lone from or to
                        // date is ignored.
                        if (mFromDt.Trim() != string.Empty && mToDt.Trim() != string.Empty)
                        {
                            this.sb1.Append(" AND (EmpInfoReq.ReqDate>=? AND EmpInfoReq.ReqDate<=?) ");
                            // The from date is extended with 00:00:00 and the to date with
                            // 23:59:59, so both end days are included whole. For example, from D1
                            // to D2 also covers a request made late on D2. Convert.ToDateTime
                            // parses the strings in the current culture.
                            this.mCmd1.Parameters.Add("@ReqDate1", OleDbType.Date).Value = Convert.ToDateTime(mFromDt + " 00:00:00");
                            this.mCmd1.Parameters.Add("@ReqDate2", OleDbType.Date).Value = Convert.ToDateTime(mToDt + " 23:59:59");
                        }

                        if (mApprFromDt.Trim() != string.Empty && mApprToDt.Trim() != string.Empty)
                        {
                            // The same whole-day range applied to ApproveDate; requests with no
                            // ApproveDate drop out whenever this filter is used.
                            this.sb1.Append(" AND (EmpInfoReq.ApproveDate>=? AND EmpInfoReq.ApproveDate<=?) ");
                            this.mCmd1.Parameters.Add("@ApproveDate1", OleDbType.Date).Value = Convert.ToDateTime(mApprFromDt + " 00:00:00");
                            this.mCmd1.Parameters.Add("@ApproveDate2", OleDbType.Date).Value = Convert.ToDateTime(mApprToDt + " 23:59:59");
                        }

                        // mFilter is appended as SQL text exactly as received. It must therefore
                        // begin with its own AND and contain no ? placeholders, since no
                        // parameters are added for it.
                        this.sb1.Append(mFilter);
                        // SetEmployeeStatus receives the command and builder by ref after every
                        // other filter. Anything it contributes therefore lands after them in both
                        // text and parameter order, ahead of the ORDER BY.
                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb1, strEmpStatus, "empinfo");
                        // Report rows come newest first, unlike the oldest-first order of
                        // EmpinfoEditList.
                        this.sb1.Append(" Order by EmpInfoReq.ReqDate desc, EmpInfoReq.ReqTime desc");
                        break;
                    case 2:
                    case 18:
                    case 19:
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                this.sb1.Append(" SELECT PersonalDetailReq.ReqId,PersonalDetailReq.emp_code, empinfo.emp_name,");
                                this.sb1.Append(" empinfo.emp_t_code, PersonalDetailReq.ReqDate, PersonalDetailReq.ReqTime,");
                                this.sb1.Append(" PersonalDetailReq.ApproveFlag AS AppStatus, PersonalDetailReq.ApproveDate, PersonalDetailReq.ApproveTime,");
                                this.sb1.Append(" PersonalDetailReq.ApproverCode AS Appr_Code, ApproverInfo.emp_name as Appr_name, ");
                                this.sb1.Append(" ApproverInfo.emp_t_code AS Appr_t_code,empbranch.branch,divisionmaster.DivisionName,UnitName,CategoryName,");
                                this.sb1.Append(" empdept.dept,empgroup.GroupName FROM (empinfo INNER JOIN PersonalDetailReq ");
                                this.sb1.Append(" ON empinfo.emp_code = PersonalDetailReq.emp_code) LEFT JOIN empinfo AS ApproverInfo");
                                this.sb1.Append(" ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code LEFT JOIN empcategory");
                                this.sb1.Append(" ON empinfo.CategoryID=empcategory.CategoryID left join empdept ");
                                this.sb1.Append(" ON empinfo.dept=empdept.dept LEFT JOIN empgroup ");
                                this.sb1.Append(" ON empinfo.GroupID=empgroup.GroupID LEFT JOIN empbranch ");
                                this.sb1.Append(" ON empinfo.br_code=empbranch.Branch LEFT JOIN divisionmaster ");
                                this.sb1.Append(" ON empinfo.DivisionId=divisionmaster.DivisionId LEFT JOIN empunit ");
                                this.sb1.Append(" ON empinfo.UnitID=empunit.UnitID ");
                                this.sb1.Append(" where 1=1 ");
                                break;
                            case 3:
                                this.sb1.Append(" SELECT PersonalDetailReq.ReqId,PersonalDetailReq.emp_code, empinfo.emp_name, ");
                                this.sb1.Append(" empinfo.emp_t_code, PersonalDetailReq.ReqDate, PersonalDetailReq.ReqTime, ");
                                this.sb1.Append(" PersonalDetailReq.ApproveFlag AS AppStatus, PersonalDetailReq.ApproveDate, PersonalDetailReq.ApproveTime, ");
                                this.sb1.Append(" PersonalDetailReq.ApproverCode AS Appr_Code, ApproverInfo.emp_name as Appr_name,  ");
                                this.sb1.Append(" ApproverInfo.emp_t_code AS Appr_t_code, ");
                                this.sb1.Append(" empbranch.branch,divisionmaster.DivisionName,UnitName,CategoryName, ");
                                this.sb1.Append(" empdept.dept,empgroup.GroupName FROM (empinfo INNER JOIN PersonalDetailReq ");
                                this.sb1.Append(" ON empinfo.emp_code = PersonalDetailReq.emp_code) LEFT JOIN empinfo ApproverInfo ");
                                this.sb1.Append(" ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code LEFT JOIN empcategory ");
                                this.sb1.Append(" ON empinfo.CategoryID=empcategory.CategoryID LEFT JOIN empdept ");
                                this.sb1.Append(" ON empinfo.dept=empdept.dept LEFT JOIN empgroup ");
                                this.sb1.Append(" ON empinfo.GroupID=empgroup.GroupID LEFT JOIN empbranch ");
                                this.sb1.Append(" ON empinfo.br_code=empbranch.Branch LEFT JOIN divisionmaster ");
                                this.sb1.Append(" ON empinfo.DivisionId=divisionmaster.DivisionId LEFT JOIN empunit ");
                                this.sb1.Append(" ON empinfo.UnitID=empunit.UnitID ");
                                this.sb1.Append(" Where 1=1   ");
                                break;
                        }

                        // The same filter sequence as module 1, applied to PersonalDetailReq
                        // columns.
                        if (empCode != 0)
                        {
                            this.sb1.Append(" And PersonalDetailReq.emp_code = ? ");
                            this.mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = empCode;
                        }

                        if (mAppStatus.Trim() != string.Empty)
                        {
                            this.sb1.Append(" AND PersonalDetailReq.ApproveFlag = ? ");
                            this.mCmd1.Parameters.Add("@ApproveFlag", OleDbType.VarChar).Value = mAppStatus;
                        }

                        if (mFromDt.Trim() != string.Empty && mToDt.Trim() != string.Empty)
                        {
                            this.sb1.Append(" AND (PersonalDetailReq.ReqDate>=? AND PersonalDetailReq.ReqDate<=?) ");
                            this.mCmd1.Parameters.Add("@frmDt", OleDbType.Date).Value = Convert.ToDateTime(mFromDt + " 00:00:00");
                            this.mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = Convert.ToDateTime(mToDt + " 23:59:59");
                        }

                        if (mApprFromDt.Trim() != string.Empty && mApprToDt.Trim() != string.Empty)
                        {
                            this.sb1.Append(" AND (PersonalDetailReq.ApproveDate>=? AND PersonalDetailReq.ApproveDate<=?) ");
                            this.mCmd1.Parameters.Add("@ApproveDate1", OleDbType.Date).Value = Convert.ToDateTime(mApprFromDt + " 00:00:00");
                            this.mCmd1.Parameters.Add("@ApproveDate2", OleDbType.Date).Value = Convert.ToDateTime(mApprToDt + " 23:59:59");
                        }

                        // The same ReqType split as in EmpinfoEditList. These conditions take no
                        // parameters, so they do not disturb the parameter order.
                        if (moduleID == Convert.ToInt32(EmpMasterType.PersonalDetails))
                            this.sb1.Append(" and PersonalDetailReq.ReqType='R' ");
                        if (moduleID == Convert.ToInt32(EmpMasterType.PassportDetails))
                            this.sb1.Append(" and PersonalDetailReq.ReqType='P' ");
                        if (moduleID == Convert.ToInt32(EmpMasterType.DrivingLicenseDetails))
                            this.sb1.Append(" and PersonalDetailReq.ReqType='D' ");

                        this.sb1.Append(mFilter);
                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb1, strEmpStatus, "empinfo");
                        // Newest requests come first, ordered by date and then by time.
                        this.sb1.Append(" Order by PersonalDetailReq.ReqDate desc, PersonalDetailReq.ReqTime desc");
                        break;
                }

                // The text and parameters are passed to ExecDataSet, and
                // GlobalFunctions.getDataTable converts the DataSet result into the returned
                // DataTable.
                this.mCmd1.CommandText = this.sb1.ToString();
                dt = GlobalFunctions.getDataTable(this.objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                // On any exception the caller gets null rather than an empty table, so callers
                // must check for null.
                dt = null;
                return null;
            }
            finally
            {
            }

        }


    }
}
