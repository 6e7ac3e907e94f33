/*
 * Runs caller-supplied SQL against a source database. getDataList reads rows with a query taken as
 * given, and the two updateData overloads run an update that binds either a serial number or an
 * employee code and month, then report whether any row changed. The constructor builds objDB for
 * the requested database type and keeps that type in _dbType, which the updates use to adjust the
 * SQL. The methods share the command, table and reader fields, and failures come back as null or
 * false with ErrMsg set.
 */
using System;
using System.Data.OleDb;
using System.Data.Common;
using System.Text;
using PelriZa;
using System.Data;
using PelriZa.Factory;
using PelriZa.Interface;
using TorriTix;

namespace SpineDailyAttenAPI
{
    public class ReadAttenInfoData
    {
        OleDbCommand mCmd1 = null;
        DbDataReader dr = null;
        StringBuilder sb = null;
        DataTable dt = null;

        IDatabase objDB = null;
        int _dbType = 0;
        string mProvider = string.Empty;
        public Exception ex = null;

        /// <summary>
        /// Builds objDB while the static GalroNor.dbType holds the requested type, then sets the
        /// static back to WebConnection.BraneBex.GDatabaseType so other code sees that value again.
        /// For dbType 2 with GDatabaseType 1, objDB is built with 2, the static returns to 1, and
        /// _dbType stays 2 for updateData.
        /// </summary>
        public ReadAttenInfoData(string Provider, int dbType)
        {
            mProvider = Provider;
            _dbType = dbType;
            GalroNor.dbType = dbType;
            objDB = GalroNor.CreateFactory(mProvider);
            if (GalroNor.dbType != WebConnection.BraneBex.GDatabaseType)
            {
                GalroNor.dbType = WebConnection.BraneBex.GDatabaseType;
            }
        }

        public DataTable getDataList(string queryStr, ref string ErrMsg)
        {
            try
            {
                // A blank query returns null without setting ErrMsg, so null alone does not tell
                // an empty query from a failed one.
                if (queryStr.Trim() != string.Empty)
                {
                    WebConnection.BraneBex.GetCommand(ref mCmd1);
                    dt = new DataTable();

                    mCmd1.CommandText = queryStr.Trim();
                    mCmd1.Parameters.Clear();
                    dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                    return dt;
                }
                else
                {
                    dt = null;
                    return dt;
                }
            }
            catch (Exception ex)
            {
                ErrMsg = "Error can not read from source." + Environment.NewLine;
                ErrMsg += "Message : " + ex.Message;
                dt = null;
                return dt;
            }
            finally
            {
            }
        }

        /// <summary>
        /// queryStr must hold a single ? placeholder for the serial number; the result is true only
        /// if at least one row was affected.
        /// </summary>
        public bool updateData(string queryStr, int pSrNo, ref string ErrMsg)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                switch (_dbType)
                {
                    case 1: //Access
                        break;
                    case 2: //SQL Server
                        // SET NOCOUNT OFF makes SQL Server report the affected row count, which
                        // the < 1 check below depends on. With the count suppressed the call would
                        // return -1 and every update would look failed.
                        queryStr = "SET NOCOUNT OFF " + queryStr;
                        break;
                    case 3: //Oracle
                        break;
                    default:
                        break;
                }
                mCmd1.CommandText = queryStr;
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = pSrNo;

                // For WHERE SrNo = ? with pSrNo 42 and no row 42, the count is 0 and the method
                // returns false.
                if (objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters) < 1)
                {
                    ErrMsg = "Error can not update source data.";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = "Error can not update source data." + Environment.NewLine;
                ErrMsg += "Message : " + ex.Message;
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Works like the overload above, but queryStr needs two ? placeholders, employee code
        /// first and month-year second, because OleDb binds parameters by position.
        /// </summary>
        public bool updateData(string queryStr, string pEmp_code, int pMnth_year, ref string ErrMsg)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                switch (_dbType)
                {
                    case 1: //Access
                        break;
                    case 2: //SQL Server
                        queryStr = "SET NOCOUNT OFF " + queryStr;
                        break;
                    case 3: //Oracle
                        break;
                    default:
                        break;
                }
                mCmd1.CommandText = queryStr;
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_code", OleDbType.VarChar).Value = pEmp_code;
                mCmd1.Parameters.Add("@Mnth_year", OleDbType.Integer).Value = pMnth_year;

                if (objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters) < 1)
                {
                    ErrMsg = "Error can not update source data.";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = "Error can not update source data." + Environment.NewLine;
                ErrMsg += "Message : " + ex.Message;
                return false;
            }
            finally
            {
            }
        }
    }
}
