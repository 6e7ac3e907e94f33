/*
 * Reads payroll and lookup data for payslip and report screens. Each method resets the shared sb
 * builder and a command object obtained through BraneBex.GetCommand, runs its SQL through objDB,
 * and turns the result into a DataSet, DataTable, dictionary, string or number.
 * PayslipAllow_DedGross and Fill_Variables pair each amount read from an employee's pay row with
 * its caption from col_mast. Several queries change their SQL dialect according to
 * BraneBex.GDatabaseType. Failures are swallowed: methods return null, an empty string or 0, and
 * some also record the exception in GlobalFunctions.gException and GErrorMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.OleDb;
using WebConnection;
using TorriTix;
using PelriZa;
using System.Web;
using PelriZa.Interface;
using System.Linq;
using PelriZa.Factory;
using System.Data.Common;

namespace BridaFen
{
    public partial class Payslip : EmpInfo
    {
        #region Payslip - Paymnt Detail
        /// <summary>
        /// Returns a DataSet with one table holding a caption (col_name) and an amount (allowval)
        /// for each column in mColCodes, read from mTable for one employee. Returns null when the
        /// arguments fail validation or any step throws.
        /// </summary>
        public DataSet PayslipAllow_DedGross(int mEmpCode, int mMnthYear, string mTable, string mColCodes)
        {
            DataSet dsPrnt = new DataSet();
            string mCol = "";
            DataRow dr = null;
            try
            {
                // mTable and mColCodes are spliced into the SQL text rather than bound as
                // parameters, so they must contain only word characters, plus commas and
                // whitespace for the list. Anything else returns null before any query runs.
                if (!Regex.IsMatch(mTable ?? "", @"^\w+$") || !Regex.IsMatch(mColCodes ?? "", @"^[\w\s,]+$"))
                {
                    return null;
                }

                DataTable dtFill = new DataTable();
                DataTable dtColM = new DataTable();
                DataTable dtPrnt = new DataTable();
                dtPrnt.Columns.Add(new DataColumn("col_name", typeof(string)));
                dtPrnt.Columns.Add(new DataColumn("allowval", typeof(Double)));

                // dsLangCol is loaded for the current mGrade and mLangId members, and its first
                // table supplies the lcol_name second-language caption that is appended below.
                if (mIsMultiLang)
                {
                    dsLangCol = LanguageColumnList(mGrade, mLangId);                    
                }

                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append("SELECT ");
                sb.Append(mColCodes);
                sb.Append(" FROM ");
                sb.Append(mTable);
                sb.Append(" WHERE emp_code = ? ");

                // Only emppayhis is filtered by month; for any other table the row is chosen by
                // employee alone and mMnthYear is ignored. The parameter block below adds
                // parameters under the same test because OleDb binds ? markers by position.
                if (mTable.ToLower() == "emppayhis")
                {
                    sb.Append(" AND mnth_year = ? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                if (mTable.ToLower() == "emppayhis")
                {
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                    mCmd1.Parameters["@mnth_year"].Value = mMnthYear;
                }

                dtFill = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                sb.Remove(0, sb.Length);
                // Second query fetches captions and f_slab flags from col_mast for the employee's
                // grade, limited to the requested codes. Each comma becomes a quoted separator, so
                // basic,v1 gives IN ('basic','v1').
                sb.Append("SELECT col_code, col_name, f_slab FROM col_mast INNER JOIN empinfo ");
                sb.Append(" ON col_mast.gr_code = empinfo.gr_code AND empinfo.emp_code = ? ");
                sb.Append(" AND col_mast.col_code IN ('");
                sb.Append(mColCodes.Replace(",", "','"));
                sb.Append("')");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;

                dtColM = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // Only the first fetched row is used. With no row, the method still returns a
                // DataSet, but its table is empty.
                if (dtFill != null && dtColM != null && dtFill.Rows.Count > 0)
                {
                    
                    // Walks the result's columns in select order, so every requested code yields
                    // exactly one output row, even if col_mast has no entry for it.
                    for (int fillcols = 0; fillcols < dtFill.Columns.Count; fillcols++)
                    {
                        mCol = Convert.ToString(dtFill.Columns[fillcols].ColumnName);

                        // DefaultView filters narrow dtColM and the language table to the current
                        // code without altering them, and DefaultView[0] below reads the first
                        // match.
                        dtColM.DefaultView.RowFilter = "col_code='" + mCol + "'";

                        if (mIsMultiLang)
                        {
                            // new_basic shares the language caption stored under the basic code.
                            if (mCol.ToLower() == "basic" || mCol.ToLower() == "new_basic")
                            {
                                dsLangCol.Tables[0].DefaultView.RowFilter = "col_code='basic'";   
                            }
                            else
                            {
                                dsLangCol.Tables[0].DefaultView.RowFilter = "col_code='" + mCol + "'";   
                            }
                            // CurrentRows keeps deleted rows out of the view count tested below.
                            dsLangCol.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                        }
                        dr = dtPrnt.NewRow();

                        if (dtColM.DefaultView.Count > 0)
                        {
                            if (mIsMultiLang)
                            {
                                if (dsLangCol.Tables[0].DefaultView.Count > 0)
                                {
                                    // In multi-language mode the caption shows both names, such as
                                    // the col_mast name, a hyphen, then lcol_name; without a
                                    // language match only the col_mast name is used.
                                    dr["col_name"] = Convert.ToString(dtColM.DefaultView[0]["col_name"]) + " - " + Convert.ToString(dsLangCol.Tables[0].DefaultView[0]["lcol_name"]);   
                                }
                                else
                                {
                                    dr["col_name"] = Convert.ToString(dtColM.DefaultView[0]["col_name"]);   
                                }
                            }
                            else
                            {
                                dr["col_name"] = Convert.ToString(dtColM.DefaultView[0]["col_name"]);
                            }

                            // Columns whose col_mast f_slab is P always print 0, whatever amount
                            // is stored.
                            if (Convert.ToString(dtColM.DefaultView[0]["f_slab"]) == "P")
                            {
                                dr["allowval"] = 0;
                            }
                            else
                            {
                                // A NULL amount becomes "0". The string is converted to the Double
                                // column type when it is stored in the row.
                                dr["allowval"] = Convert.IsDBNull(dtFill.Rows[0][mCol]) ? "0" : Convert.ToString(dtFill.Rows[0][mCol]);
                            }
                        }
                        else
                        {
                            // A code with no col_mast entry for this grade still gets a row. basic
                            // and new_basic are captioned Basic, and any other code shows its raw
                            // column name.
                            if (mCol.ToLower() == "new_basic" || mCol.ToLower() == "basic")
                            {
                                if (mIsMultiLang)
                                {
                                    if (dsLangCol.Tables[0].DefaultView.Count > 0)
                                    {
                                        dr["col_name"] = "Basic" + " - " + Convert.ToString(dsLangCol.Tables[0].DefaultView[0]["lcol_name"]);   
                                    }
                                    else
                                    {
                                        dr["col_name"] = "Basic";   
                                    }
                                }
                                else
                                {
                                    dr["col_name"] = "Basic";
                                }

                                dr["allowval"] = Convert.IsDBNull(dtFill.Rows[0][mCol]) ? "0" : Convert.ToString(dtFill.Rows[0][mCol]);
                            }
                            else
                            {
                                dr["col_name"] = mCol;
                                dr["allowval"] = Convert.IsDBNull(dtFill.Rows[0][mCol]) ? "0" : Convert.ToString(dtFill.Rows[0][mCol]);
                            }
                        }
                        dtPrnt.Rows.Add(dr);
                    }
                }
                dsPrnt.Tables.Add(dtPrnt);
                
                return dsPrnt;
            }
            catch (Exception ex)
            {
                // Any database or conversion failure discards the partly built table and returns
                // null.
                dsPrnt = null;
                return null;
            }
        }
        #endregion

        #region GetEmpNoteMastCtc
        /// <summary>
        /// Returns the trimmed CTCNote for the employee from the first matching EmpNoteMast row.
        /// Returns an empty string when no row exists or the query fails.
        /// </summary>
        public string GetEmpNoteMastCtc(int pEmpCode)
        {
            DbDataReader dr = null;
            try
            {
                string Var = "";

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                sb.Append(" SELECT emp_code, CTCNote FROM EmpNoteMast ");
                sb.Append(" WHERE emp_code = ? ");
                
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        Var = Convert.ToString(dr["CTCNote"]).Trim();
                    }
                    dr.Close();
                }

                return Var;
            }
            catch (Exception ex)
            {

                return string.Empty;
            }
            finally
            {
                // Closes the reader when an exception left it open, so it is released on the error
                // path too.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        } 
        #endregion

        #region GetDatabaseName

        /// <summary>
        /// Derives a short database label from a connection string and adds a trailing hyphen.
        /// Returns an empty string when no label is found, the input is blank, or parsing throws.
        /// </summary>
        public string GetDatabaseName(string pConnStr)
        {
            try
            {
                string mStr = string.Empty;

                pConnStr = Convert.ToString(pConnStr).Trim();
                if (pConnStr != string.Empty)
                {
                    // For database types 3 and 4 the string is split by hand into key/value pairs
                    // with upper-cased keys. Other types let OleDbConnection parse it.
                    if (BraneBex.GDatabaseType == 3 || BraneBex.GDatabaseType == 4)
                    {
                        Dictionary<string, string> dicConnStr = new Dictionary<string, string>();
                        string[] objSplitConnStr = pConnStr.Split(';');
                        string[] objSplItem = null;

                        if (objSplitConnStr != null)
                        {
                            if (objSplitConnStr.Length > 0)
                            {
                                foreach (string item in objSplitConnStr)
                                {
                                    objSplItem = null;
                                    objSplItem = item.Split('=');

                                    if (objSplItem != null)
                                    {
                                        // Only pairs with exactly one '=' are kept, so a value
                                        // that itself contains '=' is dropped. A repeated key
                                        // makes Add throw, and the catch turns that into an empty
                                        // result.
                                        if (objSplItem.Length == 2)
                                        {
                                            dicConnStr.Add(objSplItem[0].ToUpper(), objSplItem[1]);
                                        }
                                    }
                                }
                            }
                        }

                        if (dicConnStr != null)
                        {
                            if (BraneBex.GDatabaseType == 3)
                            {
                                if (dicConnStr.ContainsKey("USER ID"))
                                {
                                    // Type 3 takes the user id, lower-cases it and removes every
                                    // occurrence of pay. For example, User ID=PAYHR gives hr.
                                    mStr = dicConnStr["USER ID"].ToLower().Replace("pay", string.Empty);
                                }
                            }

                            if (BraneBex.GDatabaseType == 4)
                            {
                                if (dicConnStr.ContainsKey("DATABASE"))
                                {
                                    // Type 4 takes the Database value, lower-cased.
                                    mStr = dicConnStr["DATABASE"].ToLower();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Creating the connection only parses the string to expose Database. The
                        // using block disposes it without ever opening it.
                        using (OleDbConnection myADOConn = new OleDbConnection(pConnStr))
                        {
                            mStr = Convert.ToString(myADOConn.Database).Trim();
                        }
                    }
                }

                // A non-empty label gets a trailing hyphen, so hr becomes hr-. An empty label
                // stays empty, so prepending it adds nothing.
                mStr = mStr.Trim() != string.Empty ? mStr.Trim() + "-" : "";

                return mStr;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        #endregion

        #region Fill All Period
        /// <summary>
        /// Returns the distinct years present in Atten, newest first. On error it records the
        /// exception in GlobalFunctions and returns null.
        /// </summary>
        public DataTable FillAllPeriod()
        {
            DataTable dt = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" SELECT DISTINCT year FROM Atten ORDER BY year DESC ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                dt = null;
                return null;
            }
        } 
        #endregion

        #region GetAllEmpNameCode

        /// <summary>
        /// Maps each emp_t_code to emp_name, adding entries in name order, for employees that have
        /// an EmpUserLogin row. A duplicate emp_t_code makes Add throw, and the catch then returns
        /// null rather than a partial map.
        /// </summary>
        public Dictionary<string, string> GetAllEmpNameCode()
        {
            DbDataReader dr = null;
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                Dictionary<string, string> dicEmpNameCode = new Dictionary<string, string>();

                sb = new StringBuilder();
                sb.Append(" SELECT emp_t_code, emp_name, EmpUserLogin.pan_no_new FROM empinfo ");
                sb.Append("Inner Join EmpUserLogin on EmpUserLogin.Emp_code = empinfo.Emp_code ");
                sb.Append(" ORDER BY emp_name ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            dicEmpNameCode.Add(Convert.ToString(dr["emp_t_code"]), Convert.ToString(dr["emp_name"]));
                        }
                    }
                    dr.Close();
                }

                return dicEmpNameCode;
            }
            catch (Exception ex1)
            {
                return null;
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
        #endregion

        #region GetAllEmployeePanNo
        /// <summary>
        /// Maps each decoded PAN value to its emp_t_code for employees that have a login row. Each
        /// stored pan_no_new is passed through GlobalFunctions.dCodePwd with the byte argument 27
        /// before it is used as the key.
        /// </summary>
        public Dictionary<string, string> GetAllEmployeePanNo()
        {
            DbDataReader dr = null;
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                Dictionary<string, string> dicEmpPanNo = new Dictionary<string, string>();

                sb = new StringBuilder();
                sb.Append(" SELECT EmpUserLogin.pan_no_new, emp_t_code FROM empinfo ");
                sb.Append("Inner Join EmpUserLogin on EmpUserLogin.Emp_code = empinfo.Emp_code ");
                sb.Append(" ORDER BY emp_name ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // When two employees share a decoded value, the first in emp_name
                            // order keeps the key and later ones are skipped, so this loop never
                            // raises a duplicate-key error.
                            if (!dicEmpPanNo.ContainsKey(GlobalFunctions.dCodePwd(Convert.ToString(dr["pan_no_new"]), (byte)27)))
                            {
                                dicEmpPanNo.Add(GlobalFunctions.dCodePwd(Convert.ToString(dr["pan_no_new"]), (byte)27), Convert.ToString(dr["emp_t_code"]));
                            }
                        }
                    }
                    dr.Close();
                }

                return dicEmpPanNo;
            }
            catch (Exception ex1)
            {
                return null;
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
        #endregion

        #region LastPublishProcessMonth
        /// <summary>
        /// Returns the latest mnth_year in the inclusive range mFromPeriod to mToPeriod among the
        /// employee's Atten rows with webflag=1. Returns 0 on error.
        /// </summary>
        public int LastPublishProcessMonth(int mEmpCode, int mFromPeriod, int mToPeriod)
        {
            DbDataReader dr = null;
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" SELECT Max(mnth_year) as MaxMonthYear FROM Atten ");
                sb.Append(" WHERE webflag=1 AND emp_code = ? AND Mnth_year >= ? AND Mnth_year <= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@mFromYr", OleDbType.Integer);
                mCmd1.Parameters.Add("@mToYr", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@mFromYr"].Value = mFromPeriod;
                mCmd1.Parameters["@mToYr"].Value = mToPeriod;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // MAX always returns one row. When nothing matches, its value is NULL,
                // Convert.ToInt32 throws on DBNull, and the catch returns 0, so 0 also means no
                // matching month.
                if (dr.HasRows)
                {
                    dr.Read();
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
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }
        #endregion

        #region Fill Variables
        /// <summary>
        /// Builds a ColName/ColVal table for the comma-separated codes in SetupVariable. Captions
        /// come from col_mast for gr_code, and amounts come from the employee's emppayhis row for
        /// mnthyear. Empty entries are dropped by the split, and only codes starting with v (any
        /// case) or exactly basic produce rows.
        /// </summary>
        public DataTable Fill_Variables(string SetupVariable, string gr_code,int mnthyear,int EmpCode)
        {
            DbDataReader dr = null;
            BraneBex.GetCommand(ref mCmd1);
            string pVar = "";
            sb = new StringBuilder();
            string[] _mspliLst = SetupVariable.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int roundto = 0;

            double dAmt = 0;
            string formatAmt = "";
            string basicAmt = "";
            
            DataTable dt_summary = new DataTable();
            dt_summary.Columns.Add("ColName");
            dt_summary.Columns.Add("ColVal");

            try
            {
                if (_mspliLst.Count() >= 0)
                {
                    for (int i = 0; i < _mspliLst.Count(); i++)
                    {
                        DataRow dr_Summary = dt_summary.NewRow();

                        // The word-character check matters because the code is concatenated into
                        // the column list of the amount query below.
                        if (_mspliLst[i].ToLower().StartsWith("v") && Regex.IsMatch(_mspliLst[i], @"^\w+$"))
                        {
                            sb = new StringBuilder();
                            sb.Append(" SELECT col_name,round_to FROM col_mast WHERE ");
                            sb.Append(" col_code = ? AND gr_code = ? ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@colcode", OleDbType.VarChar).Value = _mspliLst[i];
                            mCmd1.Parameters.Add("@grcode", OleDbType.VarChar).Value = gr_code;
                            dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                            if (dr != null)
                            {
                                if (dr.HasRows)
                                {
                                    dr.Read();
                                    pVar = Convert.ToString(dr["col_name"]);
                                    // Any non-zero round_to switches the amount below to
                                    // whole-number rounding.
                                    roundto = Convert.ToInt32(dr["round_to"]);
                                    dr_Summary["ColName"] = pVar;
                                }
                                dr.Close();
                            }

                            sb = new StringBuilder();
                            sb.Append(" SELECT emppayhis." + _mspliLst[i] + " as TotalAmt ");
                            sb.Append(" FROM emppayhis ");
                            sb.Append(" WHERE emppayhis.gr_code = ? ");
                            sb.Append(" AND emppayhis.mnth_year = ? AND emppayhis.emp_code = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@grcode", OleDbType.VarChar).Value = gr_code;
                            mCmd1.Parameters.Add("@mnthYear", OleDbType.Integer).Value = mnthyear;
                            mCmd1.Parameters.Add("@empCode", OleDbType.Integer).Value = EmpCode;

                            dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                            if (dr != null)
                            {
                                if (dr.HasRows)
                                {
                                    dr.Read();
                                    dAmt = Convert.ToDouble(dr["TotalAmt"]);
                                    if (roundto != 0)
                                    {
                                        // Rounds half away from zero to a whole number before
                                        // two-decimal formatting. For example, 1234.5 prints as
                                        // 1235.00 when round_to is non-zero and as 1234.50 when it
                                        // is zero. Formatting uses the current culture's decimal
                                        // separator.
                                        formatAmt = Convert.ToString(String.Format("{0:0.00}", Math.Round(dAmt, MidpointRounding.AwayFromZero)));
                                    }
                                    else
                                    {
                                        formatAmt = Convert.ToString(String.Format("{0:0.00}", dAmt));
                                    }
                                    dr_Summary["ColVal"] = formatAmt;
                                }
                                dr.Close();
                            }
                            // The row is added even when a lookup found nothing, leaving that cell
                            // empty.
                            dt_summary.Rows.Add(dr_Summary);
                        }
                        else if (_mspliLst[i] == "basic")
                        {
                            pVar = "Basic";
                            dr_Summary["ColName"] = pVar;
                            sb = new StringBuilder();
                            sb.Append(" SELECT emppayhis.basic as basicAmt ");
                            sb.Append(" FROM emppayhis ");
                            sb.Append(" WHERE emppayhis.gr_code = ? ");
                            sb.Append(" AND emppayhis.mnth_year = ? AND emppayhis.emp_code = ? ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@grcode", OleDbType.VarChar).Value = gr_code;
                            mCmd1.Parameters.Add("@mnthYear", OleDbType.Integer).Value = mnthyear;
                            mCmd1.Parameters.Add("@empCode", OleDbType.Integer).Value = EmpCode;

                            dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                            if (dr != null)
                            {
                                if (dr.HasRows)
                                {
                                    dr.Read();
                                    dAmt = Convert.ToDouble(dr["basicAmt"]);
                                    basicAmt = Convert.ToString(String.Format("{0:0.00}", Math.Round(dAmt, MidpointRounding.AwayFromZero)));
                                    dr_Summary["ColVal"] = basicAmt;
                                }
                                dr.Close();
                            }
                            dt_summary.Rows.Add(dr_Summary);
                        }
                    }
                }
                return dt_summary;
            }
            catch (Exception ex)
            {
                dt_summary = null;
                return null;
            }
            finally
            {
                // Closes a reader left open when an exception interrupted the loop.
                if (dr != null)
                    if (!dr.IsClosed)
                        dr.Close();
            }
        }
        #endregion

        #region DistinctYearForLeaveAdj
        /// <summary>
        /// Lists the distinct years of LeaveAdjTrans.RequestDt in ascending order. Types 2 and 4
        /// use YEAR(), type 3 uses EXTRACT(YEAR FROM ...), and any other type leaves the SQL text
        /// empty.
        /// </summary>
        public DataSet DistinctYearForLeaveAdj()
        {
            DataSet ds = new DataSet();
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref cmd1);
                switch (BraneBex.GDatabaseType)
                {
                    case 4: //MySQL
                    case 2: sb.Append(" SELECT DISTINCT YEAR(RequestDt) AS DistinctYear FROM LeaveAdjTrans  ");
                        sb.Append(" ORDER BY DistinctYear ASC  ");
                        break;
                    case 3: sb.Append(" SELECT DISTINCT EXTRACT(YEAR FROM RequestDt) AS DistinctYear FROM LeaveAdjTrans ");
                        sb.Append(" ORDER BY DistinctYear ASC ");
                        break;
                }

                cmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                ds = null;
                return null;
            }
        }
        #endregion

        #region DistinctYearForAssetsEntry
        /// <summary>
        /// Lists the distinct years of Articles.AssetPurchaseDt in ascending order, choosing
        /// between YEAR() and EXTRACT by database type in the same way.
        /// </summary>
        public DataSet DistinctYearForAssetsEntry()
        {
            DataSet ds = new DataSet();
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref cmd1);
                switch (BraneBex.GDatabaseType)
                {
                    case 4: //MySQL
                    case 2: sb.Append(" SELECT DISTINCT YEAR(AssetPurchaseDt) AS DistinctYear FROM Articles  ");
                        sb.Append(" ORDER BY DistinctYear ASC  ");
                        break;
                    case 3: sb.Append(" SELECT DISTINCT EXTRACT(YEAR FROM AssetPurchaseDt) AS DistinctYear FROM Articles ");
                        sb.Append(" ORDER BY DistinctYear ASC ");
                        break;
                }

                cmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                ds = null;
                return null;
            }
        }
        #endregion

        #region DistinctYearForVisitor
        /// <summary>
        /// Lists the distinct years of visiterlog.ExpectedDt in ascending order, with the same
        /// per-type choice of year function.
        /// </summary>
        public DataSet DistinctYearForVisitor()
        {
            DataSet ds = new DataSet();
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref cmd1);
                switch (BraneBex.GDatabaseType)
                {
                    case 4: //MySQL
                    case 2: sb.Append(" SELECT DISTINCT YEAR(ExpectedDt) AS DistinctYear FROM visiterlog  ");
                        sb.Append(" ORDER BY DistinctYear ASC  ");
                        break;
                    case 3: sb.Append(" SELECT DISTINCT EXTRACT(YEAR FROM ExpectedDt) AS DistinctYear FROM visiterlog ");
                        sb.Append(" ORDER BY DistinctYear ASC ");
                        break;
                }

                cmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                ds = null;
                return null;
            }
        }
        #endregion


        #region GetDefaultPayslipTemplate

        /// <summary>
        /// Returns the DataTemplateName of the first TemplateMaster row for the MnthPayslip module
        /// and also stores it in the DataTemplateName member. When no row matches, that member is
        /// returned unchanged and may still hold an earlier value. On error the method returns an
        /// empty string.
        /// </summary>
        public string GetDefaultPayslipTemplate()
        {
            DbDataReader dr = null;
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                mCmd1.CommandText = " Select DataTemplateName From TemplateMaster WHere ModuleName = 'MnthPayslip'";
                mCmd1.Parameters.Clear();

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr.HasRows)
                {
                    dr.Read();
                    DataTemplateName = Convert.ToString(dr["DataTemplateName"]);
                }
                dr.Close();

                return DataTemplateName;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                return "";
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

        #endregion
    }
}
