/*
 * Picks the IDatabase implementation, DbCommand or DbParameter to build from an integer database
 * type. The type comes either from the public static dbType, which defaults to 2, or from the
 * argument of the two-argument CreateFactory. dbType is static and writable, so changing it
 * affects every later call of the other factories in the process. An instance only stores a
 * provider string and passes it to the one-argument CreateFactory.
 */
using PelriZa.Interface;
using System.Data.Common;

namespace PelriZa.Factory
{
    public class GalroNor
    {
        /// <summary>
        /// Read on every call by CreateFactory(string), CreateCommandFactory and CreateParaFactory,
        /// so a change takes effect on the next call.
        /// </summary>
        public static int dbType = 2;

        // The factory for one provider, as some callers make it.
        private string mProvider;

        public GalroNor(string Provider)
        {
            mProvider = Provider;
        }

        public IDatabase CreateDatabaseObject()
        {
            return CreateFactory(mProvider);
        }

        public static IDatabase CreateFactory(string Provider)
        {

            if (dbType == 2)
            {
                // With the static setting, type 2 yields SpineOLEDB; only the two-argument
                // overload maps 2 to SpineMsSQL.
                return new SpineOLEDB(Provider);
            }
            else if (dbType == 3)//OracleClient
            {
                return new SpineOLEDB(Provider);
            }
            else if (dbType == 4)
            {
                return new SpineMySql(Provider);
            }
            else
            {
                return new SpineOLEDB(Provider);
            }
        }


        /// <summary>
        /// The dbType parameter hides the static field, so the shared setting is never read here.
        /// </summary>
        public static IDatabase CreateFactory(string Provider, int dbType)
        {
            if (dbType == 2)
            {
                return new SpineMsSQL(Provider);
            }
            else if (dbType == 3)//OracleClient
            {
                return new SpineOLEDB(Provider);
            }
            else if (dbType == 4)
            {
                return new SpineMySql(Provider);
            }
            else
            {
                return new SpineOLEDB(Provider);
            }
        }


        public static DbCommand CreateCommandFactory()
        {
            //确定数据库类型
            if (dbType == 2)
            {
                return new System.Data.OleDb.OleDbCommand();
            }
            else if (dbType == 3)//OracleClient
            {
                return new System.Data.OleDb.OleDbCommand();
            }
            else if (dbType == 4)
            {
                return new MySql.Data.MySqlClient.MySqlCommand();
            }
            else
            {
                return new System.Data.OleDb.OleDbCommand();
            }
        }

        /// <summary>
        /// Every branch builds an OleDbParameter, and type 4 falls to the else branch. SpineMsSQL
        /// casts its parameter collections to OleDbParameterCollection, so parameters made here
        /// suit it.
        /// </summary>
        public static DbParameter CreateParaFactory(string ParaName, System.Data.DbType mType, object paraVal)
        {
            //确定数据库类型
            if (dbType == 2)
            {
                System.Data.OleDb.OleDbParameter v = new System.Data.OleDb.OleDbParameter(ParaName, mType);
                v.Value = paraVal;
                return v;
            }
            else if (dbType == 3)//OracleClient
            {
                System.Data.OleDb.OleDbParameter v = new System.Data.OleDb.OleDbParameter(ParaName, mType);
                v.Value = paraVal;
                return v;
            }
            else
            {
                System.Data.OleDb.OleDbParameter v = new System.Data.OleDb.OleDbParameter(ParaName, mType);
                v.Value = paraVal;
                return v;
            }
        }


    }
}
