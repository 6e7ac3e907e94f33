extern alias spine;
using System.Data;
using System.Linq;
using PelriZa.Factory;
using PelriZa.Interface;
using Xunit;
using OleDbCommand = spine::System.Data.OleDb.OleDbCommand;
using OleDbType = spine::System.Data.OleDb.OleDbType;

namespace Spine.Tests
{
    // D1: database access through the factory, with OleDbCommand carrying the parameters.
    [Collection("db")]
    public class DataAccessTests
    {
        private readonly SpineDb db;
        public DataAccessTests(SpineDb db) { this.db = db; }

        [Fact]
        public void MySqlRunsQueriesWithPositionalParametersAndGivesMaxIds()
        {
            IDatabase dal = GalroNor.CreateFactory(db.Provider);
            Assert.IsType<PelriZa.SpineMySql>(dal);
            var cmd = new OleDbCommand();
            cmd.Parameters.Add("@TransNo", OleDbType.Integer).Value = 41;
            cmd.Parameters.Add("@TabName", OleDbType.VarChar).Value = "d1_table";
            cmd.Parameters.Add("@FieldName", OleDbType.VarChar).Value = "d1_id";
            Assert.Equal(1, dal.ExecNonQuery("insert into DataNo_WebNew (TransNo, TabName, FieldName) values (?, ?, ?)", cmd.Parameters));

            Assert.Equal(42, PelriZa.DBCommon.GetMaxID("D1_Table", "D1_ID", db.Provider));
            Assert.Equal(43, PelriZa.DBCommon.GetMaxID("d1_table", "d1_id", db.Provider));

            cmd.Parameters.Clear();
            cmd.Parameters.Add("@TabName", OleDbType.VarChar).Value = "d1_table";
            DataSet ds = dal.ExecDataSet("select TransNo from DataNo_WebNew where TabName = ? order by TransNo", cmd.Parameters);
            Assert.Equal(new[] { 41, 42, 43 }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => System.Convert.ToInt32(r[0])));
        }
    }
}
