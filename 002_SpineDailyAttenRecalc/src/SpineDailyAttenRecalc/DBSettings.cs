/*
 * Reads scheduler rows, company server rows and an upgrade marker through a database object built
 * once per instance from a provider string and a database type. The constructor and TestDbConn
 * both set the static GalroNor.dbType before calling CreateFactory, so the type has to be set
 * first, and it is shared by every later caller. Each query is written as SQL text into a command
 * from BraneBex.GetCommand and then run through objDB, which receives only the command's text and
 * parameters. Errors come back as null, false or an ErrMsg text instead of being thrown.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DailyAttenRecalc
{
    public class DBSettings
    {
        /// <summary>
        /// Refilled by BraneBex.GetCommand before every query and used only to hold the SQL text
        /// and parameters that are handed to objDB.
        /// </summary>
        private System.Data.OleDb.OleDbCommand mCmd1 = null;
        /// <summary>
        /// Reader shared by the reading methods in this field; each method closes it once its rows
        /// are read on the normal path.
        /// </summary>
        private System.Data.Common.DbDataReader dr = null;
        private StringBuilder sb = null;
        private DataTable dt = null;
        /// <summary>
        /// Created in the constructor from the provider string, and every instance query runs
        /// through it.
        /// </summary>
        private PelriZa.Interface.IDatabase objDB = null;
        private string mProvider = string.Empty;
        public Exception ex = null;

        public DBSettings(string provider, int dbType)
        {
            mProvider = provider;
            // Must be assigned before CreateFactory. Because it is static, it also applies to any
            // factory created after this one.
            PelriZa.Factory.GalroNor.dbType = dbType;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
        }

        /// <summary>
        /// Test the database connection.
        /// </summary>
        /// <param name="ConnStr"></param>
        /// <param name="dbType"></param>
        /// <param name="ErrMsg"></param>
        /// <returns></returns>
        public static bool TestDbConn(string ConnStr, int dbType, ref string ErrMsg)
        {
            try
            {
                DataTable dtTest = null;
                // Builds a separate database object just for the test, so it needs no instance.
                // Any exception gives false, with the exception message copied into ErrMsg.
                PelriZa.Factory.GalroNor.dbType = dbType;
                PelriZa.Interface.IDatabase objDBTest = PelriZa.Factory.GalroNor.CreateFactory(ConnStr);
                // The factory receives ConnStr unchanged, while TestDbConnection receives it after
                // ServerDecodeData, so callers pass the encoded form.
                return objDBTest.TestDbConnection(TorriTix.GlobalFunctions.ServerDecodeData(ConnStr), ref ErrMsg, ref dtTest, false);
            }
            catch (Exception e)
            {
                ErrMsg = "Message : " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrieve the admin settings from  ServerInfo table.
        /// </summary>
        /// <returns></returns>
        public DataTable GetDBAdminList(ref string ErrMsg)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                dt = new DataTable();
                sb = new StringBuilder();
                // Returns every ServerInfo row in ServerId order. The caller reads ProviderName,
                // DataBaseId and CompanyCode from each row.
                sb.Append(" SELECT ServerId, DataBaseId, DataNAME, DataSERVER, DataUID, DataPASS, ");
                sb.Append(" CompanyName, clientLogo, CompanyCode, ProviderName ");
                sb.Append(" FROM ServerInfo ");
                sb.Append(" ORDER BY ServerId ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                // On failure the caller gets null and this text, never a partial table.
                ErrMsg = "Error can not read DBAdmin data." + Environment.NewLine;
                ErrMsg += "Message : " + ex.Message;
                dt = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Function to retrieves the recalculate scheduler settings
        /// </summary>
        /// <returns></returns>
        public List<ValsaRel.SchedulerSettings> GetSchedulerSettings()
        {
            try
            {
                // lst stays null unless the reader has rows. Null therefore means no rows, no
                // reader or an error, while an empty list means every row failed validation.
                List<ValsaRel.SchedulerSettings> lst = null;
                ValsaRel.SchedulerSettings objset = null;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                StringBuilder sb = new StringBuilder();

                sb.Append(" SELECT SchId, SchService, SchTime, SchServicePara ");
                sb.Append(" FROM SpineSch ");
                sb.Append(" ORDER BY SchTime ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        lst = new List<ValsaRel.SchedulerSettings>();

                        while (dr.Read())
                        {
                            objset = new ValsaRel.SchedulerSettings();
                            objset.ServiceType = Convert.ToString(dr["SchService"]).Trim();

                            // A SchTime that does not parse leaves ExecutionTime as the new object
                            // holds it, instead of failing the whole load.
                            if (DateTime.TryParse(Convert.ToString(dr["SchTime"]).Trim(), out DateTime dtTime))
                            {
                                objset.ExecutionTime = Convert.ToDateTime(dr["SchTime"]);
                            }

                            // Conversion.Val reads the leading number, so "7 days" gives 7, and
                            // blank or non-numeric text gives 0.
                            objset.DaysCount = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["SchServicePara"])));
                            // A null AccessedDate lets the timer treat this schedule as not yet
                            // run today.
                            objset.AccessedDate = null;

                            if (ValidateSchedularSetting(objset))
                            {
                                lst.Add(objset);
                            }
                        }
                    }

                    dr.Close();
                }

                return lst;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Function to validate the Scheduler settings
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool ValidateSchedularSetting(ValsaRel.SchedulerSettings obj)
        {
            try
            {
                // Accepts only the trimmed service types R1 to R5, and R4 and R5 also need a
                // non-zero DaysCount. For example, R4 with 0 is rejected while R1 with 0 is kept.
                // Null input or any exception gives false.
                bool isvalid = true;

                if (obj == null)
                {
                    isvalid = false;
                }
                else if (Convert.ToString(obj.ServiceType ?? "").Trim() != "R1" &&
                         Convert.ToString(obj.ServiceType ?? "").Trim() != "R2" &&
                         Convert.ToString(obj.ServiceType ?? "").Trim() != "R3" &&
                         Convert.ToString(obj.ServiceType ?? "").Trim() != "R4" &&
                         Convert.ToString(obj.ServiceType ?? "").Trim() != "R5")
                {
                    isvalid = false;
                }
                else if (Convert.ToString(obj.ServiceType ?? "").Trim() == "R4" && Conversion.Val(Convert.ToString(obj.DaysCount)) == 0)
                {
                    isvalid = false;
                }
                else if (Convert.ToString(obj.ServiceType ?? "").Trim() == "R5" && Conversion.Val(Convert.ToString(obj.DaysCount)) == 0)
                {
                    isvalid = false;
                }

                return isvalid;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Function to validate the selected database with current program version
        /// </summary>
        /// <param name="currentNo"></param>
        /// <returns></returns>
        public bool checkUpgradeNo(int currentNo)
        {
            try
            {
                bool rslt = false;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                StringBuilder sb = new StringBuilder();

                // OLE DB placeholders are positional, so the one parameter added below fills the
                // '?' whatever its name.
                sb.Append(" SELECT dar_upgradeno FROM User_Info WHERE dar_upgradeno = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dar_upgradeno", System.Data.OleDb.OleDbType.Integer).Value = currentNo;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        // True only when some User_Info row holds exactly currentNo. A stored 44
                        // against a current 45 gives false, and so does any error.
                        rslt = true;
                    }
                    dr.Close();
                }

                return rslt;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
