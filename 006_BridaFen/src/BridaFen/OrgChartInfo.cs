/*
 * Reads and writes the OrgChart table, where each row ties an employee code to a head employee
 * code and a level number, and builds chart queries that join those rows with empinfo and
 * DesigMaster for employee and head names and designations. One instance holds a database wrapper
 * built from the provider string, and every method takes a command through BraneBex.GetCommand,
 * fills its parameters in placeholder order and runs it through that wrapper. The command, the
 * StringBuilder and the last exception are instance fields shared by all methods, so a method that
 * calls another one has its text and parameters overwritten and must rebuild them afterwards.
 * Several queries branch on BraneBex.GDatabaseType: Oracle gets old-style (+) outer joins, and
 * MySQL gets the Recursive keyword added to its WITH clauses. Most read methods swallow errors and
 * return a default, while write methods put the caught exception in the public ex field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;
using System.Web.UI.WebControls;
using WebConnection;
using PelriZa;
using PelriZa.Interface;
using PelriZa.Factory;
using TorriTix;

    

namespace BridaFen
{
    /// <summary>
    /// A caller sets EmpCode, HeadEmpCode and EmpLevelId before SaveChartData, and reads
    /// HeadEmpTCode and HeadEmpName after GetHeadEmployeeDetails; the other methods take their
    /// values as arguments.
    /// </summary>
    public class OrgChartInfo
    {
        /// <summary>
        /// Provider or connection string from the constructor; it builds objDB and is also copied
        /// into SqlDataSource.ConnectionString by the SqlDataSource overload of
        /// GetOrganizationChart.
        /// </summary>
        private string mProvider = "";
        /// <summary>
        /// Database wrapper that runs every statement in this class and owns the transactions used
        /// by SaveOrgChartFromDT and UpdateEmpData.
        /// </summary>
        private IDatabase  objDB = null;

        /// <summary>
        /// Backing fields for EmpCode, HeadEmpCode and EmpLevelId; SaveChartData writes them into
        /// its parameters, and SaveOrgChartFromDT overwrites them for each imported row.
        /// </summary>
        private int mempCode = 0;

        private int mheadempCode = 0;

        private int mlevelid = 0;

        /// <summary>
        /// Backing fields filled by GetHeadEmployeeDetails. They keep their earlier values when
        /// that lookup finds no row.
        /// </summary>
        private string mHeadEmpTCode = "";

        private string mHeadEmpName = "";

        /// <summary>
        /// Last exception caught by SaveChartData, DeleteChartData, GetHeadEmployeeDetails,
        /// EmpTransfer, UpgradeChart, getEmp_Code and UpdateEmpData. It is never reset, so a caller
        /// must clear it before a call to tell whether that call failed.
        /// </summary>
        public Exception ex = null;

        /// <summary>
        /// Command shared by every method except UpgradeChart. Each method fetches it again and
        /// clears its parameters, because the parameters are positional and left-over ones would
        /// bind to the wrong placeholders.
        /// </summary>
        private OleDbCommand mCmd1;
        private OleDbDataAdapter da;

        /// <summary>
        /// SQL text builder reused across calls; it is replaced or cleared at the start of each
        /// method, so nested calls lose the outer method's text.
        /// </summary>
        private StringBuilder sb;

        #region Constructor
        /// <summary>
        /// Keeps the provider string and builds objDB from it through GalroNor.CreateFactory, so
        /// every later query uses that one wrapper.
        /// </summary>
        public OrgChartInfo(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
        }
        #endregion 

        #region Property Declarations

        /// <summary>
        /// Level number written by SaveChartData; level 1 is what GetOrgChartData and the default
        /// chart direction treat as the top of the chart.
        /// </summary>
        public int EmpLevelId
        {
            get
            {
                return mlevelid;
            }
            set
            {
                mlevelid = value;
            }
        }
        /// <summary>
        /// Head employee code written by SaveChartData as the row's HeadEmpCode.
        /// </summary>
        public int HeadEmpCode
        {
            get
            {
                return mheadempCode;
            }
            set
            {
                mheadempCode = value;
            }
        }

        /// <summary>
        /// Employee code that SaveChartData looks up to choose between insert and update, and uses
        /// as the key of the row.
        /// </summary>
        public int EmpCode
        {
            get
            {
                return mempCode;
            }
            set
            {
                mempCode = value;
            }
        }

        /// <summary>
        /// Head's emp_t_code as read by GetHeadEmployeeDetails from the HeadEmployeeCode column.
        /// </summary>
        public string HeadEmpTCode
        {
            get
            {
                return mHeadEmpTCode;
            }
            set
            {
                mHeadEmpTCode = value;
            }
        }

        /// <summary>
        /// Head's name as read by GetHeadEmployeeDetails from the ApproverEmpName column.
        /// </summary>
        public string HeadEmpName
        {
            get
            {
                return mHeadEmpName;
            }
            set
            {
                mHeadEmpName = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Counts the direct subordinates of empCode. Returns 0 when there are none or when the
        /// query throws, so a failure looks the same as a leaf employee.
        /// </summary>
        public int GetChildCount(int empCode) 
        {
            DbDataReader mDr = null;
            BraneBex.GetCommand(ref mCmd1);
            int cnt = 0;
            sb = new StringBuilder();

            try
            {
                // The HeadEmpCode<>Emp_Code test leaves out a row that names itself as its own
                // head, so a top employee stored that way is not counted as its own child.
                sb.Append(" Select Count(Emp_Code) as EmpCount from OrgChart Where HeadEmpCode=? and  HeadEmpCode<>Emp_Code ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@HeadEmpCode", OleDbType.Integer);
                mCmd1.Parameters["@HeadEmpCode"].Value = empCode;

                mCmd1.CommandText = sb.ToString();
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // A COUNT query always returns one row, so this branch normally runs and reads the
                // count from column 0.
                if (mDr.HasRows)
                {
                    mDr.Read();
                    cnt = Convert.ToInt32(mDr[0]);
                }
                mDr.Close();
                return cnt;
            }
            catch
            {
                // The finally block still runs after this return and closes a reader left open by
                // the exception.
                return cnt;
            }
            finally
            {
                if (mDr!= null) 
                {
                    if(!mDr.IsClosed)
                    {
                        mDr.Close();
                    }                       
                }
            }
        }

        /// <summary>
        /// Gives the level a new subordinate of empCode would take, which is the stored level plus
        /// one. Example: an employee at LevelId 2 gives 3.
        /// </summary>
        public int GetEmpLevelId(int empCode) 
        {
            DbDataReader mDr = null;
            BraneBex.GetCommand(ref mCmd1);
            int mLevelId = 0;

            try
            {
                
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = empCode;

                mCmd1.CommandText = " Select LevelId from OrgChart Where Emp_Code=? ";
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDr.HasRows)
                {
                    mDr.Read();
                    mLevelId = Convert.ToInt32(mDr[0]);
                }
                mDr.Close();
                // When empCode has no OrgChart row, mLevelId stays 0 and this returns 1, so an
                // employee not in the chart is treated as sitting above level 1.
                return mLevelId + 1;
            }
            catch
            {
                // On an exception this returns the value read so far without adding one, usually
                // 0, which differs from the not-found result of 1.
                return mLevelId;
            }
            finally
            {
                if (mDr != null)
                {
                    if (!mDr.IsClosed)
                    {
                        mDr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether empCode already has an OrgChart row, and SaveChartData uses the answer
        /// to choose between insert and update. It replaces the shared mCmd1, so the caller has to
        /// set its parameters again afterwards.
        /// </summary>
        private bool IsEmployeeSaved(int empCode)
        {
            DbDataReader mDr = null;
            BraneBex.GetCommand(ref mCmd1);
            bool empFound = false;

            try
            {

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = empCode;

                mCmd1.CommandText = " Select LevelId from OrgChart Where Emp_Code=? ";
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the existence of a row matters here; the selected LevelId is never read.
                if (mDr.HasRows)
                {
                    empFound = true;
                }
                else
                {
                    empFound = false;
                }
                mDr.Close();
                return empFound;
            }
            catch
            {
                return empFound;
            }
            finally
            {
                if (mDr != null)
                {
                    if (!mDr.IsClosed)
                    {
                        mDr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns every chart row, or only the rows at one level when LevelId is not 0. Each row
        /// carries the employee and head names and designations and the resignation and leaving
        /// dates. On error, or when no DataSet comes back, the result is an empty DataView with no
        /// table.
        /// </summary>
        public DataView GetOrganizationChart(int LevelId)
        {
            DataSet ds = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            DataView dv = new DataView();
            sb = new StringBuilder();

            try
            {
                // Access, SQL Server and MySQL share the nested ANSI join form; Oracle gets a
                // comma join with (+) markers, so an employee or head without a matching
                // designation is still returned with a null DesigName.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" SELECT empinfo.emp_name, DesigMaster.DesigName, ");
                        sb.Append(" EmpinfoApprover.emp_name as ApproverEmpName, DesigMasterApprover.DesigName as ApproverDesigName, ");
                        sb.Append(" OrgChart.Emp_Code, OrgChart.HeadEmpCode, OrgChart.LevelId, empinfo.do_resignoffer, empinfo.do_resign, ");
                        sb.Append(" empinfo.do_left ");
                        sb.Append(" FROM ((DesigMaster left JOIN (OrgChart INNER JOIN empinfo ");
                        sb.Append(" ON OrgChart.Emp_Code = empinfo.emp_code) ");
                        sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId) INNER JOIN empinfo AS EmpinfoApprover ");
                        sb.Append(" ON OrgChart.HeadEmpCode = EmpinfoApprover.emp_code) left JOIN DesigMaster AS DesigMasterApprover ");
                        sb.Append(" ON EmpinfoApprover.DesigId = DesigMasterApprover.DesigId ");
                        // Where 1=1 lets the optional level filter below always start with And,
                        // whichever branch built the query.
                        sb.Append(" Where 1=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT empinfo.emp_name, DesigMaster.DesigName, ");
                        sb.Append(" EmpinfoApprover.emp_name as ApproverEmpName, DesigMasterApprover.DesigName as ApproverDesigName, ");
                        sb.Append(" OrgChart.Emp_Code, OrgChart.HeadEmpCode, OrgChart.LevelId , empinfo.do_resignoffer, empinfo.do_resign, ");
                        sb.Append(" empinfo.do_left ");
                        sb.Append(" FROM DesigMaster, OrgChart, empinfo,empinfo");
                        sb.Append(" EmpinfoApprover,DesigMaster DesigMasterApprover ");
                        sb.Append(" Where OrgChart.Emp_Code = empinfo.emp_code ");
                        // The (+) on the DesigMaster side makes that table optional, which matches
                        // the left joins used for the other databases.
                        sb.Append(" And empinfo.DesigId = DesigMaster.DesigId(+) ");
                        sb.Append(" And OrgChart.HeadEmpCode = EmpinfoApprover.emp_code ");
                        sb.Append(" And EmpinfoApprover.DesigId = DesigMasterApprover.DesigId(+) ");
                        break;
                    default:
                        break;
                }


                mCmd1.Parameters.Clear();
                // A LevelId of 0 means all levels, so no placeholder and no parameter are added;
                // the parameter count always matches the number of ? marks.
                if (LevelId != 0)
                {
                    sb.Append(" And OrgChart.LevelId=? ");
                    mCmd1.Parameters.Add("@LevelId", OleDbType.Integer);
                    mCmd1.Parameters["@LevelId"].Value = LevelId;
                }


                // Rows come back sorted by level, so the top of the chart comes first.
                sb.Append(" order by OrgChart.LevelId asc ");

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // Only the first table of the returned DataSet is shown through the view.
                if (ds != null)
                {
                    dv.Table = ds.Tables[0];
                }
                return dv;
            }
            catch
            {
                return dv;
            }
        }

        /// <summary>
        /// Builds a recursive query over OrgChartView that lists only employees whose do_resign is
        /// today or later. "U" walks upward from the given employee codes through their heads, "D"
        /// walks downward through their subordinates, and any other value walks downward from every
        /// level 1 row. pEmpCode is a comma-separated list of codes and may be empty.
        /// </summary>
        public DataView GetOrganizationChartWithView(string pEmpCode, string pDirection)
        {
            //   Added 01-Aug-2016 purpose: show only Active employees on Org Chart 
            DataSet ds = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            DataView dv = new DataView();
            sb = new StringBuilder();
            try
            {
                mCmd1.Parameters.Clear();
                // Upward walk: the recursive part joins a view row whose Emp_Code equals the
                // HeadEmpCode of a row already found, so each step adds the head of the previous
                // one.
                if (pDirection == "U")
                {
                    sb.Append(" WITH OrgCharCTE ( emp_name, DesigName, ApproverEmpName, ApproverDesigName, ");
                    sb.Append(" Emp_Code, HeadEmpCode, LevelId, do_resignoffer, do_resign, do_left) AS ");
                    sb.Append(" ( ");
                    sb.Append(" select emp_name, DesigName, ApproverEmpName, ApproverDesigName, Emp_Code, ");
                    sb.Append(" HeadEmpCode, LevelId, do_resignoffer, do_resign, do_left from OrgChartView ");
                    // An empty pEmpCode keeps all OrgChartView rows with a current do_resign as
                    // anchors. Otherwise only the listed codes are anchors.
                    if (pEmpCode != string.Empty)
                    {
                        sb.Append(" Where emp_code in ( ");
                        sb.Append(ToSafeCodeList(pEmpCode));
                        sb.Append(" ) ");
                    }
                    // The date test must start with Where when no code list came before it and
                    // with And when one did; either way it is the first ? in the text and binds to
                    // @Do_resign.
                    sb.Append(pEmpCode != string.Empty ? " And do_resign >= ? " : " Where do_resign >= ? ");
                    sb.Append(" Union All ");
                    sb.Append(" select OrgChartView.emp_name, OrgChartView.DesigName, OrgChartView.ApproverEmpName, ");
                    sb.Append(" OrgChartView.ApproverDesigName, OrgChartView.Emp_Code, OrgChartView.HeadEmpCode, ");
                    sb.Append(" OrgChartView.LevelId, OrgChartView.do_resignoffer, OrgChartView.do_resign, OrgChartView.do_left ");
                    // The Emp_Code <> HeadEmpCode test on the next line stops the upward walk at a
                    // row that names itself as its own head, and so ends the recursion.
                    sb.Append(" from OrgChartView inner join OrgCharCTE on OrgCharCTE.HeadEmpCode=OrgChartView.Emp_Code ");
                    sb.Append(" where OrgCharCTE.Emp_Code <> OrgChartView.HeadEmpCode ");
                    sb.Append(" And OrgChartView.do_resign >=? and OrgChartView.HeadEmpCode in (select emp_code from empinfo where  empinfo.EmpStatus ='A' and empinfo.Do_resign >= ?) ");
                    sb.Append(" ) ");
                    sb.Append(" select * from OrgCharCTE ");
                    sb.Append(" order by LevelId ");
                }
                else if (pDirection == "D")
                {
                    // Downward walk: it starts from the same anchors as the upward branch, but the
                    // join below adds view rows whose HeadEmpCode is an Emp_Code already found,
                    // which means the subordinates.
                    sb.Append(" With OrgCharCTE  (emp_name, DesigName, ApproverEmpName, ApproverDesigName, Emp_Code, HeadEmpCode, ");
                    sb.Append(" LevelId, do_resignoffer, do_resign, do_left ) As ");
                    sb.Append(" ( ");
                    sb.Append(" Select emp_name, DesigName, ApproverEmpName, ApproverDesigName, Emp_Code, HeadEmpCode, ");
                    sb.Append(" LevelId, do_resignoffer, do_resign, do_left From OrgChartView ");
                    if (pEmpCode != string.Empty)
                    {
                        sb.Append(" Where emp_code in ( ");
                        sb.Append(ToSafeCodeList(pEmpCode));
                        sb.Append(" ) ");
                    }
                    sb.Append(pEmpCode != string.Empty ? " And do_resign >= ? " : " Where do_resign >= ? ");
                    sb.Append(" Union All ");
                    sb.Append(" Select OrgChartView.emp_name, OrgChartView.DesigName, OrgChartView.ApproverEmpName, OrgChartView.ApproverDesigName, OrgChartView.Emp_Code, ");
                    sb.Append(" OrgChartView.HeadEmpCode, OrgChartView.LevelId, OrgChartView.do_resignoffer, OrgChartView.do_resign, OrgChartView.do_left ");
                    // Each step only follows heads that are active in empinfo (EmpStatus 'A') with
                    // a current resignation date, so an inactive head cuts off the branch below
                    // it.
                    sb.Append(" From OrgChartView Inner Join OrgCharCTE  On OrgCharCTE .Emp_Code = OrgChartView.HeadEmpCode ");
                    sb.Append(" Where OrgChartView.Emp_Code <> OrgChartView.HeadEmpCode ");
                    sb.Append(" And OrgChartView.do_resign >=? and OrgChartView.HeadEmpCode in (select emp_code from empinfo where  empinfo.EmpStatus ='A' and empinfo.Do_resign >= ?) ");
                    sb.Append(" ) ");
                    sb.Append(" Select OrgCharCTE.emp_name, OrgCharCTE.DesigName, OrgCharCTE.ApproverEmpName, OrgCharCTE.ApproverDesigName, OrgCharCTE.Emp_Code, ");
                    sb.Append(" OrgCharCTE.HeadEmpCode,");
                    // DENSE_RANK renumbers the stored levels from 1 with no gaps. Example: a walk
                    // that starts at stored level 3 and reaches levels 3, 4 and 6 shows them as 1,
                    // 2 and 3.
                    sb.Append(" DENSE_RANK() OVER (ORDER BY OrgCharCTE.LevelId) As LevelId , ");
                    sb.Append(" OrgCharCTE.do_resignoffer, OrgCharCTE.do_resign, OrgCharCTE.do_left ");
                    sb.Append(" From OrgCharCTE ");
                    sb.Append(" Order By LevelId ");
                }
                else
                {
                    // With no known direction, the walk starts from every level 1 employee, so the
                    // whole active chart is returned.
                    sb.Append(" With OrgCharCTE  (emp_name, DesigName, ApproverEmpName, ApproverDesigName, Emp_Code, HeadEmpCode, ");
                    sb.Append(" LevelId, do_resignoffer, do_resign, do_left ) As ");
                    sb.Append(" ( ");
                    sb.Append(" Select emp_name, DesigName, ApproverEmpName, ApproverDesigName, Emp_Code, HeadEmpCode, ");
                    sb.Append(" LevelId, do_resignoffer, do_resign, do_left From OrgChartView ");
                    // A fixed level 1 anchor needs no code list, so the date test always starts
                    // with And here.
                    sb.Append(" Where LevelId = 1 ");
                    sb.Append(" And do_resign >= ? ");
                    sb.Append(" Union All ");
                    sb.Append(" Select OrgChartView.emp_name, OrgChartView.DesigName, OrgChartView.ApproverEmpName, OrgChartView.ApproverDesigName, OrgChartView.Emp_Code, ");
                    sb.Append(" OrgChartView.HeadEmpCode, OrgChartView.LevelId, OrgChartView.do_resignoffer, OrgChartView.do_resign, OrgChartView.do_left ");
                    sb.Append(" From OrgChartView Inner Join OrgCharCTE  On OrgCharCTE .Emp_Code = OrgChartView.HeadEmpCode ");
                    sb.Append(" Where OrgChartView.Emp_Code <> OrgChartView.HeadEmpCode ");
                    sb.Append(" And OrgChartView.do_resign >=? and OrgChartView.HeadEmpCode in (select emp_code from empinfo where  empinfo.EmpStatus ='A' and empinfo.Do_resign >= ?) ");
                    sb.Append(" ) ");
                    sb.Append(" Select OrgCharCTE.emp_name, OrgCharCTE.DesigName, OrgCharCTE.ApproverEmpName, OrgCharCTE.ApproverDesigName, OrgCharCTE.Emp_Code, ");
                    sb.Append(" OrgCharCTE.HeadEmpCode,");
                    sb.Append(" DENSE_RANK() OVER (ORDER BY OrgCharCTE.LevelId) As LevelId , ");
                    sb.Append(" OrgCharCTE.do_resignoffer, OrgCharCTE.do_resign, OrgCharCTE.do_left ");
                    sb.Append(" From OrgCharCTE ");
                    sb.Append(" Order By LevelId ");
                }

                // OleDb binds ? markers by position, not by name. All three branches contain
                // exactly three date markers, in the order anchor date, recursive date, then
                // subquery date, and each gets today's date.
                mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate);
                mCmd1.Parameters.Add("@Do_resign1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@Do_resign2", OleDbType.DBDate);
                mCmd1.Parameters["@Do_resign"].Value = DateTime.Today.Date;
                mCmd1.Parameters["@Do_resign1"].Value = DateTime.Today.Date;
                mCmd1.Parameters["@Do_resign2"].Value = DateTime.Today.Date;


                // " With".Length is 5 and every branch starts with " WITH" or " With", so the
                // insert gives " WITH Recursive OrgCharCTE", which MySQL requires for a
                // self-referencing CTE.
                if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.MySQL) { sb.Insert(" With".Length, " Recursive"); }
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (ds != null)
                {
                    dv.Table = ds.Tables[0];
                }
                return dv;
            }
            catch
            {
                return dv;
            }
        }

        /// <summary>
        /// Rebuilds a comma-separated code list from the parts that parse as integers, after
        /// trimming spaces and single quotes. Example: " '12', 7 ,x" becomes "12,7". A list with no
        /// valid parts gives an empty string.
        /// </summary>
        private static string ToSafeCodeList(string pCodes)
        {
            List<string> codes = new List<string>();
            // A null list returns an empty string before Split is reached, so there is no
            // exception.
            if (pCodes == null) { return string.Empty; }
            foreach (string part in pCodes.Split(','))
            {
                int code;
                // Trimming spaces, then quotes, then spaces again accepts forms such as ' 5 ' and
                // '5'. Parts that don't parse, such as an empty part between two commas, are
                // dropped.
                if (int.TryParse(part.Trim().Trim('\'').Trim(), out code))
                {
                    codes.Add(code.ToString());
                }
            }
            // Only the integer text produced by ToString is joined into the result, so the output
            // holds only digits, minus signs and commas.
            return string.Join(",", codes);
        }
        
        /// <summary>
        /// Sets up the given SqlDataSource to run the chart query itself rather than returning
        /// data. It adds the emp_t_code columns and an extra filter from
        /// GlobalFunctions.SetEmpCheckerFilter. All errors are swallowed, which leaves the data
        /// source partly set.
        /// </summary>
        public void GetOrganizationChart(ref SqlDataSource mSqlDatasource1, int LevelId)
        {
            sb = new StringBuilder();
            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" SELECT empinfo.emp_t_code as EmpCode, empinfo.emp_name, DesigMaster.DesigName, ");
                        sb.Append(" EmpinfoApprover.emp_t_code as HeadEmployeeCode, EmpinfoApprover.emp_name as ApproverEmpName, DesigMasterApprover.DesigName as ApproverDesigName, ");
                        sb.Append(" OrgChart.Emp_Code, OrgChart.HeadEmpCode, OrgChart.LevelId , empinfo.do_resignoffer, empinfo.do_resign, ");
                        sb.Append(" empinfo.do_left ");
                        sb.Append(" FROM ((DesigMaster left JOIN (OrgChart INNER JOIN empinfo ");
                        sb.Append(" ON OrgChart.Emp_Code = empinfo.emp_code) ");
                        sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId) INNER JOIN empinfo AS EmpinfoApprover ");
                        sb.Append(" ON OrgChart.HeadEmpCode = EmpinfoApprover.emp_code) left JOIN DesigMaster AS DesigMasterApprover ");
                        sb.Append(" ON EmpinfoApprover.DesigId = DesigMasterApprover.DesigId ");
                        // Where 1=1 lets the level filter and the text from SetEmpCheckerFilter be
                        // appended after it.
                        sb.Append(" Where 1=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT empinfo.emp_t_code as EmpCode,empinfo.emp_name, DesigMaster.DesigName, ");
                        sb.Append(" EmpinfoApprover.emp_t_code as HeadEmployeeCode,EmpinfoApprover.emp_name as ApproverEmpName, DesigMasterApprover.DesigName as ApproverDesigName, ");
                        sb.Append(" OrgChart.Emp_Code, OrgChart.HeadEmpCode, OrgChart.LevelId , empinfo.do_resignoffer, empinfo.do_resign, ");
                        sb.Append(" empinfo.do_left ");
                        sb.Append(" FROM DesigMaster, OrgChart, empinfo,empinfo");
                        sb.Append(" EmpinfoApprover,DesigMaster DesigMasterApprover ");
                        sb.Append(" Where OrgChart.Emp_Code = empinfo.emp_code ");
                        sb.Append(" And empinfo.DesigId = DesigMaster.DesigId(+)  ");
                        sb.Append(" And OrgChart.HeadEmpCode = EmpinfoApprover.emp_code ");
                        sb.Append(" And EmpinfoApprover.DesigId = DesigMasterApprover.DesigId(+) ");
                        break;
                    default:
                        break;
                }
                // Clearing first keeps repeated calls on the same data source from building up
                // stale LevelId parameters.
                mSqlDatasource1.SelectParameters.Clear();
                if (LevelId != 0)
                {
                    sb.Append(" and OrgChart.LevelId=? ");
                    mSqlDatasource1.SelectParameters.Add("@LevelId", TypeCode.Int32, LevelId.ToString());
                }
                // The text from SetEmpCheckerFilter is added after the level filter and before
                // ORDER BY, so it must be a condition that can follow a WHERE clause.
                sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));

                sb.Append(" order by OrgChart.LevelId asc ");
                mSqlDatasource1.SelectCommand = sb.ToString();
                // The provider name comes from objDB and the connection string is the raw
                // constructor argument, so the data source connects the same way this class does.
                mSqlDatasource1.ProviderName = objDB.ProviderName;
                mSqlDatasource1.ConnectionString = mProvider;
                // objDB.GetSqlDataSource gets the fully set data source by reference, after the
                // command, parameters and connection are all in place.
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inserts or updates the OrgChart row for the EmpCode property, using the HeadEmpCode and
        /// EmpLevelId properties, so those must be set first. Errors are stored in ex and are not
        /// thrown.
        /// </summary>
        public void SaveChartData()
        {
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                //if not saved Insert
                if (!IsEmployeeSaved(mempCode))
                {
                    // The existence check above has already run and reset the shared command, so
                    // the SQL text and parameters are built only after it.
                    sb.Remove(0, sb.Length);
                    sb.Append(" Insert into OrgChart (HeadEmpCode, LevelId, Emp_Code) ");
                    sb.Append(" Values (?, ?, ?) ");
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    // Emp_Code is the last placeholder in both statements, so the single parameter
                    // order below (head, level, employee) fits the insert and the update alike.
                    sb.Append(" Update OrgChart Set HeadEmpCode=?, LevelId=?  Where Emp_Code=? ");
                }

                // Parameters are added in placeholder order because OleDb ignores their names when
                // binding ? markers.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@HeadEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@LevelId", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@HeadEmpCode"].Value = mheadempCode;
                mCmd1.Parameters["@LevelId"].Value = mlevelid;
                mCmd1.Parameters["@Emp_Code"].Value = mempCode;
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                // A failed save leaves the exception in ex and nothing in the return value, so
                // callers must check ex.
                this.ex = ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Deletes the row only when employee, head and level all match, so a row whose head or
        /// level has changed since it was read stays in place. Returns true even when no row
        /// matched, and false only on an exception.
        /// </summary>
        public bool DeleteChartData(int empCode, int headEmpCode, int levelid)
        {
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                sb.Remove(0, sb.Length);
                // The three placeholders are in the same order as the parameters added below:
                // employee, head, level.
                sb.Append(" Delete from OrgChart Where Emp_Code=? And HeadEmpCode=? And LevelId=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@HeadEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@LevelId", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = empCode;
                mCmd1.Parameters["@HeadEmpCode"].Value = headEmpCode;
                mCmd1.Parameters["@LevelId"].Value = levelid;
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // The affected-row count from ExecNonQuery is not checked, so true means the
                // statement ran, not that a row was removed.
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Looks up the head of mEmpCode and copies the head's emp_t_code and name into
        /// HeadEmpTCode and HeadEmpName. Nothing is returned, and errors go to ex.
        /// </summary>
        public void GetHeadEmployeeDetails(int mEmpCode)
        {
            DbDataReader mDr = null;
            sb = new StringBuilder();

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" SELECT empinfo.emp_t_code as EmpCode, empinfo.emp_name, DesigMaster.DesigName, ");
                        sb.Append(" EmpinfoApprover.emp_t_code as HeadEmployeeCode, EmpinfoApprover.emp_name as ApproverEmpName, DesigMasterApprover.DesigName as ApproverDesigName, ");
                        sb.Append(" OrgChart.Emp_Code, OrgChart.HeadEmpCode, OrgChart.LevelId , empinfo.do_resignoffer, empinfo.do_resign ");
                        // Unlike the chart queries, every join here is inner, so the lookup finds
                        // no row unless both the employee and the head have a designation.
                        sb.Append(" FROM ((DesigMaster INNER JOIN (OrgChart INNER JOIN empinfo ");
                        sb.Append(" ON OrgChart.Emp_Code = empinfo.emp_code) ");
                        sb.Append(" ON DesigMaster.DesigId = empinfo.DesigId) INNER JOIN empinfo AS EmpinfoApprover ");
                        sb.Append(" ON OrgChart.HeadEmpCode = EmpinfoApprover.emp_code) INNER JOIN DesigMaster AS DesigMasterApprover ");
                        sb.Append(" ON EmpinfoApprover.DesigId = DesigMasterApprover.DesigId ");
                        sb.Append(" Where empinfo.emp_code=? ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT empinfo.emp_t_code as EmpCode,empinfo.emp_name, DesigMaster.DesigName, ");
                        sb.Append(" EmpinfoApprover.emp_t_code as HeadEmployeeCode,EmpinfoApprover.emp_name as ApproverEmpName, DesigMasterApprover.DesigName as ApproverDesigName, ");
                        sb.Append(" OrgChart.Emp_Code, OrgChart.HeadEmpCode, OrgChart.LevelId , empinfo.do_resignoffer, empinfo.do_resign ");
                        sb.Append(" FROM DesigMaster, OrgChart, empinfo,empinfo");
                        sb.Append(" EmpinfoApprover,DesigMaster DesigMasterApprover ");
                        sb.Append(" Where OrgChart.Emp_Code = empinfo.emp_code ");
                        sb.Append(" And DesigMaster.DesigId = empinfo.DesigId  ");
                        sb.Append(" And OrgChart.HeadEmpCode = EmpinfoApprover.emp_code ");
                        sb.Append(" And EmpinfoApprover.DesigId = DesigMasterApprover.DesigId ");
                        sb.Append(" And empinfo.emp_code=? ");
                        break;
                    default:
                        break;
                }

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;

                mCmd1.CommandText = sb.ToString();
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the first row is read; when there is none the two head fields keep whatever
                // they held before.
                if (mDr.HasRows)
                {
                    mDr.Read();
                    mHeadEmpTCode = Convert.ToString(mDr["HeadEmployeeCode"]);
                    mHeadEmpName = Convert.ToString(mDr["ApproverEmpName"]);
                }
                // The finally block closes the reader only if an exception skipped this line.
                mDr.Close();
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                if (mDr != null)
                    if (!mDr.IsClosed) mDr.Close();
            }

        }

        /// <summary>
        /// Moves the old employee's place in the chart to NewEmpCode. It reads the old level,
        /// renames the old code to the new one both as employee and as head, and then re-levels
        /// everyone below the new code through UpgradeChart. The statements run one by one with no
        /// transaction, so a failure part way leaves the earlier changes in place and records the
        /// exception in ex.
        /// </summary>
        public void EmpTransfer(int OldEmpCode, int NewEmpCode)
        {
            DbDataReader dr = null;
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            int levId = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // ORDER BY LevelId with a single Read keeps the lowest level when the old code has
                // more than one row. If it has none, levId stays 0.
                sb.Append(" Select emp_code, HeadEmpcode, LevelId from OrgChart ");
                sb.Append(" Where emp_code = ? order by LevelId ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = OldEmpCode;

                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    dr.Read();
                    levId = Convert.ToInt32(dr["LevelId"]);
                }
                dr.Close();

                sb.Remove(0, sb.Length);
                // Any rows already keyed by the new code are removed before the old code is
                // renamed to it.
                sb.Append(" Delete from OrgChart Where emp_code = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = NewEmpCode;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                sb.Remove(0, sb.Length);
                sb.Append(" Update OrgChart Set LevelId =? where Emp_Code=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@LevelId", OleDbType.Integer);
                mCmd1.Parameters.Add("@NewEmpCode", OleDbType.Integer);
                mCmd1.Parameters["@LevelId"].Value = levId;
                mCmd1.Parameters["@NewEmpCode"].Value = NewEmpCode;

                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);


                sb.Remove(0, sb.Length);
                // Renames the old employee's own rows to the new code.
                sb.Append(" Update OrgChart Set Emp_Code = ? Where Emp_Code = ? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@NewEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@OldEmpCode", OleDbType.Integer);
                mCmd1.Parameters["@NewEmpCode"].Value = NewEmpCode;
                mCmd1.Parameters["@OldEmpCode"].Value = OldEmpCode;
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                sb.Remove(0, sb.Length);
                // The parameters are not cleared, so this statement reuses NewEmpCode and
                // OldEmpCode from the previous step in the same order, and every subordinate that
                // named the old code as head now names the new one.
                sb.Append(" Update OrgChart Set HeadEmpcode = ? Where HeadEmpcode = ? ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                // This runs after the head codes are renamed, so UpgradeChart finds the
                // subordinates under NewEmpCode.
                UpgradeChart(levId, NewEmpCode);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Sets every direct subordinate of NewEmpCode to levelId + 1 and then recurses into each
        /// of them. Example: levelId 2 with subordinates 11 and 12 sets both to 3, then sets their
        /// subordinates to 4, and so on. The recursion ends at employees with no subordinates.
        /// </summary>
        private void UpgradeChart(int levelId, int NewEmpCode)
        {
            OleDbCommand cmd = null;
            OleDbConnection cn = null;
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            int LevId = 0;
            int Result = 0;
            try
            {
                // A local command is used instead of mCmd1, so the updates inside the loop don't
                // disturb the query of the caller, EmpTransfer. The shared sb is still rebuilt by
                // each recursive call.
                BraneBex.GetCommand(ref cmd);

                sb.Remove(0, sb.Length);
                sb.Append(" Select emp_code, HeadEmpcode, LevelId from OrgChart ");
                // Self-headed rows are excluded, so an employee that names itself as head does not
                // recurse into itself.
                sb.Append(" Where HeadEmpcode = ? and  emp_code <> HeadEmpcode order by LevelId  ");

                cmd.Parameters.Clear();
                cmd.Parameters.Add("@emp_code", OleDbType.Integer);
                cmd.Parameters["@emp_code"].Value = NewEmpCode;

                cmd.Connection = cn;

                cmd.CommandText = sb.ToString();

                da = new OleDbDataAdapter(cmd);
                ds = objDB.ExecDataSet(cmd.CommandText, cmd.Parameters);

                // The subordinate rows are held in the local ds, so the recursive calls below,
                // which reset sb and the parameters, do not change the rows this loop walks.
                for (int dsCnt = 0; dsCnt < ds.Tables[0].Rows.Count; dsCnt++)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Update OrgChart Set LevelId = ? where Emp_Code =? ");

                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@LevelId", OleDbType.Integer);
                    cmd.Parameters.Add("@NewEmpCode", OleDbType.Integer);

                    // All direct subordinates get the same new level, one below the head's level.
                    LevId = levelId + 1;
                    cmd.Parameters["@LevelId"].Value = LevId;
                    cmd.Parameters["@NewEmpCode"].Value = Convert.ToInt32(ds.Tables[0].Rows[dsCnt]["emp_code"]);

                    cmd.CommandText = sb.ToString();
                    Result = objDB.ExecNonQuery(cmd.CommandText, cmd.Parameters);

                    // Recursion is depth first: each subordinate's whole subtree is re-levelled
                    // before the loop moves to the next subordinate.
                    UpgradeChart(LevId, Convert.ToInt32(ds.Tables[0].Rows[dsCnt]["emp_code"]));
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Turns an employee's emp_t_code into emp_Code, but only for employees that have Checker
        /// 'Y', EmpStatus 'A', a designation and a do_left date of today or later. Returns 0 for a
        /// blank code, for no match and on error.
        /// </summary>
        public int getEmp_Code(string emp_t_Code)
        {
            DbDataReader dr = null;
            try
            {
                int empCode = 0;
                //Return 0 if emp_t_Code is blank
                if (emp_t_Code == "") { return 0; }

                sb = new StringBuilder();
                sb.Append(" select emp_Code ");
                sb.Append(" from empinfo ");
                sb.Append(" where emp_t_code =? ");
                // Each of these conditions narrows the lookup, so a code that exists in empinfo
                // can still give 0 when the employee fails any of them.
                sb.Append(" and empinfo.checker='Y' ");
                sb.Append(" and empinfo.EmpStatus='A' ");
                sb.Append(" and empinfo.DesigID is NOT NULL ");
                //   Added 01-Aug-2016 purpose: only Active employees are shown  
                sb.Append(" and empinfo.do_left >= ? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_t_code", OleDbType.VarChar).Value = emp_t_Code;
                //   Added 01-Aug-2016 purpose: only Active employees are shown 
                mCmd1.Parameters.Add("@do_left", OleDbType.DBDate).Value = System.DateTime.Today.Date;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    // If several rows match, the loop keeps the last one read.
                    while (dr.Read())
                    {
                        empCode = Convert.ToInt32(dr["emp_Code"]);
                    }
                    dr.Close();
                }
                // empCode stays 0 when no row matched, which is the same result as a blank or
                // failed lookup.
                return empCode;
            }
            catch (Exception ex)
            {
                this.ex = ex;
         
                return 0;
            }
            finally
            {
                if (dr != null) { if (!dr.IsClosed) dr.Close(); }
            }
        }


        /// <summary>
        /// Replaces the whole OrgChart table with the rows of tempOrgChartDT inside one
        /// transaction: a delete of every row, then one insert per DataTable row. Returns false for
        /// a null table or on any error, after a rollback that keeps the old chart.
        /// </summary>
        public bool SaveOrgChartFromDT(DataTable tempOrgChartDT)
        {
            try
            {
                // A null table returns before any transaction starts, so no rollback is needed.
                if (tempOrgChartDT == null) { return false; }
                sb = new StringBuilder();
                sb.Append("delete from OrgChart");
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();

                // The delete runs inside the transaction, so the table is never left empty if a
                // later insert fails and the work is rolled back.
                objDB.BeginTrans();
                //delete all previous record
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //clear
                sb.Clear();
                sb.Append("insert into OrgChart ");
                sb.Append("(Emp_Code,HeadEmpCode,LevelId) ");
                sb.Append("Values(?,?,?)");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@HeadEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@LevelId", OleDbType.Integer);

                // An empty DataTable commits with no inserts, which leaves OrgChart empty.
                for (int row = 0; row < tempOrgChartDT.Rows.Count; row++)
                {
                    // Values go through ToString and then Convert.ToInt32, so a null or
                    // non-numeric cell throws and the whole import is rolled back. The properties
                    // end up holding the last row's values.
                    EmpCode = Convert.ToInt32(tempOrgChartDT.Rows[row]["Emp_Code"].ToString());
                    HeadEmpCode = Convert.ToInt32(tempOrgChartDT.Rows[row]["HeadEmpCode"].ToString());
                    EmpLevelId = Convert.ToInt32(tempOrgChartDT.Rows[row]["LevelID"].ToString());

                    mCmd1.Parameters["@Emp_Code"].Value = EmpCode;
                    mCmd1.Parameters["@HeadEmpCode"].Value = HeadEmpCode;
                    mCmd1.Parameters["@LevelId"].Value = EmpLevelId;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                // The commit happens only after every insert has succeeded.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception)
            {
                // Any exception from the delete, an insert or the commit rolls back all of it, and
                // the exception is dropped without being stored in ex.
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Gets data for the organization chart
        /// </summary>
        public DataTable GetOrgChartData(string pForLevel, int pId)
        {
            // Returns chart rows with employee details and photo: the level 1 rows for "parent",
            // or the direct subordinates of pId for "child". Any other input gives an empty table,
            // and an error gives null.
            try
            {
                DataTable dt = null;
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                // select the employee which has emp_code is same as head of other employees for getting the chart data for a specific level
                sb.Append(" SELECT OrgChart.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" DesigMaster.DesigName, empinfo.dept, empinfo.br_code, ");
                sb.Append(" OrgChart.HeadEmpCode, OrgChart.LevelId, empinfo.do_resignOffer, empinfo.do_resign, empinfo.photo ");
                sb.Append(" FROM OrgChart INNER JOIN empinfo ");
                sb.Append(" ON OrgChart.Emp_Code = empinfo.emp_code LEFT JOIN DesigMaster ");
                sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                sb.Append(" WHERE 1=1 ");
                // "parent" means the top of the chart, so only LevelId 1 rows are taken and no
                // parameter is needed.
                if (pForLevel == "parent") // first select the parent
                {
                    sb.Append(" AND OrgChart.LevelId = 1 ");
                }
                else if (pForLevel == "child" && pId != 0) // for getting subordinates of the employee
                {
                    // Excluding pId as its own subordinate keeps a self-headed top employee from
                    // showing as its own child. The two parameters below follow the order of these
                    // two placeholders.
                    sb.Append(" AND OrgChart.HeadEmpCode = ? ");
                    sb.Append(" AND OrgChart.Emp_Code <> ? ");
                    mCmd1.Parameters.Add("@HeadEmpCode", OleDbType.Integer).Value = pId;
                    mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = pId;
                }
                else
                {
                    // 1=2 matches nothing, so the call still returns a table with the right
                    // columns but no rows.
                    sb.Append(" AND 1=2 ");
                }
                sb.Append(" ORDER BY OrgChart.LevelId ");
                mCmd1.CommandText = sb.ToString();
                // GlobalFunctions.getDataTable takes the DataSet from the query; the table it
                // returns is passed back as is.
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets employee codes of employees who have more than 0 subordinates
        /// Required to change the employee nodes class based on the number of subordinates
        /// </summary>
        public Dictionary<int, int> GetHeadEmployeesForOrgChart(string pForLevel, int pId)
        {
            // Maps each head code to its number of direct subordinates, but only for heads whose
            // own row passes the level filter: level 1 heads for "parent", or heads that report to
            // pId for "child". Any other input applies no filter and returns every head. Returns
            // null on error.
            DbDataReader dr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                Dictionary<int, int> dc = new Dictionary<int, int>();
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                //select only those employees who has more than 0 subordinates and have superior
                sb.Append(" SELECT Orgchart.HeadEmpCode, Count(Orgchart.HeadEmpCode) AS EmpCount ");
                // The self-join on OrgchartParent gives each subordinate row its head's own
                // OrgChart row, so the filters below test the head and not the subordinate.
                sb.Append(" FROM Orgchart INNER JOIN Orgchart OrgchartParent ");
                sb.Append(" ON Orgchart.HeadEmpCode = OrgchartParent.Emp_Code ");
                sb.Append(" WHERE Orgchart.HeadEmpCode <> Orgchart.Emp_Code "); 
                if (pForLevel == "parent")
                {
                    sb.Append(" AND OrgchartParent.LevelId = 1 ");
                }
                else if (pForLevel == "child" && pId != 0)
                {
                    // With "child", the keys are pId's subordinates that have subordinates of
                    // their own. Example: if 5 reports to pId and 8 and 9 report to 5, the result
                    // holds 5 → 2.
                    sb.Append(" AND OrgchartParent.HeadEmpCode = ? ");
                    mCmd1.Parameters.Add("@HeadEmpCode", OleDbType.Integer).Value = pId;
                }
                sb.Append(" GROUP BY Orgchart.HeadEmpCode ");
                // Every group formed by the inner join has at least one row, so HAVING COUNT > 0
                // keeps every group.
                sb.Append(" HAVING COUNT(Orgchart.HeadEmpCode) > 0 ");
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText,mCmd1.Parameters);
                if (dr != null)
                {
                    while (dr.Read())
                    {
                        // GROUP BY makes each HeadEmpCode unique, so Add does not meet a duplicate
                        // key. Conversion.Val reads the leading number from the text, so a null
                        // cell becomes 0 and does not throw.
                        dc.Add(Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["HeadEmpCode"]))),
                            Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["EmpCount"]))));
                    }
                    dr.Close();
                }
                return dc;
            }
            catch(Exception)
            {
                // On error the reader is closed in finally and null is returned, so callers must
                // handle null as well as an empty dictionary.
                return null;
            }
            finally { if (dr != null) { if (!dr.IsClosed) dr.Close(); } }
        }



        /// <summary>
        /// Renames OldEmpCode to NewEmpCode both as an employee and as a head, in one transaction.
        /// Unlike EmpTransfer, it leaves levels and any existing rows for the new code untouched.
        /// Returns false after a rollback on error.
        /// </summary>
        public bool UpdateEmpData(int OldEmpCode, int NewEmpCode)
        {
            try
            {
                sb = new StringBuilder();
                // The parameters below are added as new code, then old code, which matches Set
                // Emp_Code=? followed by Where Emp_Code=?.
                sb.Append(" Update OrgChart Set Emp_Code=? Where Emp_Code=? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@NewEmp_Code",OleDbType.Integer).Value = NewEmpCode;
                mCmd1.Parameters.Add("@OldEmp_Code", OleDbType.Integer).Value = OldEmpCode;
                mCmd1.CommandText = sb.ToString();

                // The transaction starts only after the command is ready, so an error while
                // building it reaches RollbackTrans with no transaction open.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                // The parameters are kept from the first statement, so the same new and old values
                // bind to this head-code rename.
                sb.Append(" Update OrgChart Set HeadEmpCode=? Where HeadEmpCode=? ");

                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                // A failure in either update rolls back both, so an employee never ends up renamed
                // without its head links, or the other way round.
                objDB.RollbackTrans(true);
                this.ex = ex;
                return false;
            }
        }
        #endregion
    }
}
