/*
 * Declares the data-access contract that callers program against: commands run with a
 * DbParameterCollection and return a DataSet, an affected-row count or a DbDataReader, with a
 * separate Trans-prefixed set of calls alongside BeginTrans, commit and rollback.
 */
using System.Data.Common;
using System.Web.UI.WebControls;
using System.Data;



namespace PelriZa.Interface
{
    /// <summary>
    /// 统一对象存取设计模式，DAO là một mô hình phần mềm, mục đích để de-coupling(giảm sự xen kết) tầng persistence(tầng forwarding dữ liệu-giảm thiểu tương tác giữa hệ thống và db) và business(tầng này bao gồm Business logic) trong mô hình về layer. architect(Kiến trúc sư), persistence(tầng forwading dữ liệu) chịu trách nhiệm mapping(ánh xạ) tầng POJOs vào DB.
    /// </summary>
    public interface IDatabase
    {
        DataSet ExecDataSet(string cmdText, DbParameterCollection paraList);

        int ExecNonQuery(string cmdText, DbParameterCollection paraList);

        DbDataReader ExecReader(string cmdText, DbParameterCollection paraList);

        void BeginTrans();

        /// <summary>
        /// The flag lets the caller decide whether ending the transaction also closes the
        /// connection.
        /// </summary>
        void CommitTrans(bool closeConnection);

        void RollbackTrans(bool closeConnection);

        void CloseConnection();

        int ExecTrans(string cmdText, DbParameterCollection paraList);

        DbDataReader TransReader(string cmdText, DbParameterCollection paraList);

        DataSet TransDataSet(string cmdText, DbParameterCollection paraList);

        string ProviderName { get; }

        int queryTimeOut { get; set; }

        CommandType commandType { get; set; }

        string db_Name { get; set; }

        DataTable FillSchema(string cmdText, DbParameterCollection paraList);

        DbDataAdapter GetDataAdapter(DbCommand cmd);

        /// <summary>
        /// ErrMsg and dtTables are passed by ref so results come back to the caller; getDataTables
        /// defaults to true.
        /// </summary>
        bool TestDbConnection(string ConnStr, ref string ErrMsg, ref DataTable dtTables,bool getDataTables=true);

        /// <summary>
        /// Passed by ref so an implementation can set up or replace the caller's control.
        /// </summary>
        void GetSqlDataSource(ref SqlDataSource mSqlDataSource);

        /// <summary>
        /// Overload that adds a CommandBehavior for the reader.
        /// </summary>
        DbDataReader ExecReader(string cmdText, DbParameterCollection paraList, CommandBehavior behavior);
    }
}
