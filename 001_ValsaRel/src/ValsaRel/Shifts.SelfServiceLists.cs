/*
 * Builds the SELECT text and positional parameters for three lists (employees, shifts and
 * late-mark bands) and hands each one to a caller-supplied SqlDataSource. Every method takes the
 * same path: rebuild the shared sb, write SQL with "?" placeholders, and add parameters in
 * placeholder order. It then sets SelectCommand, ProviderName from objDB and ConnectionString from
 * mProvider, and passes the source to objDB.GetSqlDataSource. FillShift and FillLateMark store any
 * exception in ex instead of throwing.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Data.OleDb;

using PelriZa;
using TorriTix;
using WebConnection;

namespace ValsaRel
{
    public partial class Shifts
    {
        #region 'Class Function'

        /// <summary>
        /// Lists employees ordered by emp_t_code. filterCond is appended as raw SQL after the WHERE
        /// clause, so it must begin with a connector such as " and ". The "WHERE 1=1" base lets
        /// every optional condition start with " and " whether or not the HOD block is added.
        /// </summary>
        public void EmpList(ref SqlDataSource mSqlDataSource, string filterCond, string IsHOD, string mApproverEmpCode, string pFromDt = "", string pToDt = "", string strEmpStatus = "")
        {
            sb = new StringBuilder(); 
            // Clearing first matters because "?" placeholders bind by position: a parameter left
            // over from an earlier use of the same data source would shift every later value onto
            // the wrong placeholder.
            mSqlDataSource.SelectParameters.Clear();

            sb.Append(" SELECT empinfo.emp_t_code,empinfo.emp_name, ");
            sb.Append(" empinfo.emp_code FROM empinfo ");
            sb.Append(" WHERE 1=1 ");

            // For "Y", only employees for whom mApproverEmpCode is an approver above level 1 in
            // WorkFlow_EmpInfo, under the rule with WorkModule_ID 4, are kept. Any other IsHOD
            // value skips this restriction and its parameter.
            if (IsHOD == "Y")
            {
                sb.Append(" and empinfo.emp_code in (");
                sb.Append(" SELECT WorkFlow_EmpInfo.emp_code ");
                sb.Append(" FROM WorkFlow_EmpInfo ,WorkFlow_Rule ");
                sb.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = 4 ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = " );
                sb.Append("?");
                // Added at the moment its placeholder is written, so it stays ahead of any
                // parameters that later conditions in the query need.
                mSqlDataSource.SelectParameters.Add("@AprEmpCode", System.TypeCode.String, mApproverEmpCode);
                sb.Append(" and WorkFlow_EmpInfo.Apr_Level_Id > 1 )");
            }

            sb.Append(filterCond);
            // Receives both the data source and the builder by reference. It runs after filterCond
            // and before ORDER BY, so any condition text it appends still falls inside the WHERE
            // clause.
            GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo");
            sb.Append(" Order by emp_t_code asc ");

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Lists every shift ordered by intime. With AddEmptyValue, a blank row with shiftid 0 is
        /// prepended through UNION ALL. For a GDatabaseType other than 2, 3 or 4, no blank row is
        /// added and only the main SELECT runs.
        /// </summary>
        public void FillShift(ref SqlDataSource mSqlDataSource, bool includeTotalHrs = false, bool AddEmptyValue = false)
        {
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                if (AddEmptyValue == true)
                {
                    switch(BraneBex.GDatabaseType)
                    {
                        case 2:    //SqlProvider
                        case 4:    // Access  
                            // The blank row's columns must match the main SELECT one for one,
                            // which is why TotalHrs is added here under the same includeTotalHrs
                            // flag; a column-count mismatch would make the UNION ALL fail.
                            sb.Append(" SELECT 0 shiftid, '' shiftcode, NULL intime, NULL outtime, NULL nshiftcutoff, '' Remark " + (includeTotalHrs ? ", NULL TotalHrs " : ""));
                            sb.Append(" UNION ALL ");
                            break;
                        case 3:     //MySQL  
                            // Same blank row as above, with FROM DUAL appended for this database
                            // type.
                            sb.Append(" SELECT 0 shiftid, '' shiftcode, NULL intime, NULL outtime, NULL nshiftcutoff, '' Remark " + (includeTotalHrs ? ", NULL TotalHrs " : "") + "FROM DUAL ");
                            sb.Append(" UNION ALL ");
                            break;
                  }
                }
                sb.Append("Select shiftid, shiftcode, intime, outtime, nshiftcutoff ");

                sb.Append(" , Remark ");
                if (includeTotalHrs == true)
                {
                    sb.Append(" , TotalHrs ");
                }

                sb.Append(" From Shifts ");
                sb.Append(" ORDER BY intime ");

                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);

            }
            catch (Exception Ex)
            {
                ex = Ex;
            }
        }


        /// <summary>
        /// Reads the late-mark bands (TimeFrom to TimeTo with their LateMark value) for one shift
        /// and time type, ordered by TimeFrom so the bands come back ascending.
        /// </summary>
        public void FillLateMark(int mShiftId, string mTimeType, ref SqlDataSource mSqlDataSource)
        {
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append("Select SrNo,TimeFrom,TimeTo,LateMark ");
                sb.Append("From LateMark Where ShiftId=? And TimeType=? ");
                sb.Append("Order By TimeFrom ");

                mSqlDataSource.SelectParameters.Clear();
                // Added in the order ShiftId, then TimeType, to match the two placeholders in the
                // WHERE clause.
                mSqlDataSource.SelectParameters.Add("@ShiftId", System.TypeCode.Int32, mShiftId.ToString());
                mSqlDataSource.SelectParameters.Add("@TimeType", System.TypeCode.String, mTimeType.ToString());

                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);

            }
            catch (Exception Ex)
            {
                ex = Ex;
            }
        }
        #endregion

        }
}
