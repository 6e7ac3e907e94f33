/*
 * A settable implementation of IDataParameter built either from a name and value, leaving DbType
 * at its zero value AnsiString, or from a name and SpineDbType, which picks DbType and leaves
 * Value null.
 */
using System.Data;

namespace PelriZa
{
    public partial class SpineParameter : IDataParameter
    {
        public string ParameterName { get; set; }

        public DbType DbType { get; set; }

        public string Size { get; set; }

        public ParameterDirection Direction { get; set; }

        public bool IsNullable { get; set; }

        public string SourceColumn { get; set; }

        public DataRowVersion SourceVersion { get; set; }

        public object Value { get; set; }


        public SpineParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        /// <summary>
        /// The enum's integer value indexes a five-entry table, so 0 gives AnsiString and 4 gives
        /// DateTime; any other value throws IndexOutOfRangeException.
        /// </summary>
        public SpineParameter(string parameterName, SpineParameter.SpineDbType SpineDbType)
        {
            ParameterName = parameterName;
            // In the order of SpineDbType's members.
            DbType = new[] { DbType.AnsiString, DbType.Int32, DbType.Double, DbType.Date, DbType.DateTime }[(int)SpineDbType];
        }


    }
}
