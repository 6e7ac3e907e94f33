// Stand-in for System.Data.OleDb. Mono's System.Data.OleDb throws "OleDb is not implemented"
// on every member, yet the code uses OleDbCommand/OleDbParameter/OleDbType to carry every
// query's parameters. Only the members the code calls; the connection, command, reader,
// adapter, command builder and transaction hand on to MySql.Data, so the SQL reaches MariaDB.
// Compiled into the library itself, so the compiler prefers it to System.Data's (CS0436).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using MySql.Data.MySqlClient;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        Empty = 0, SmallInt = 2, Integer = 3, Single = 4, Double = 5, Currency = 6, Date = 7, BSTR = 8,
        IDispatch = 9, Error = 10, Boolean = 11, Variant = 12, IUnknown = 13, Decimal = 14, TinyInt = 16,
        UnsignedTinyInt = 17, UnsignedSmallInt = 18, UnsignedInt = 19, BigInt = 20, UnsignedBigInt = 21,
        Filetime = 64, Guid = 72, Binary = 128, Char = 129, WChar = 130, Numeric = 131, DBDate = 133,
        DBTime = 134, DBTimeStamp = 135, PropVariant = 138, VarNumeric = 139, VarChar = 200,
        LongVarChar = 201, VarWChar = 202, LongVarWChar = 203, VarBinary = 204, LongVarBinary = 205
    }

    public sealed class OleDbParameter : DbParameter
    {
        public OleDbParameter() { }
        /// <summary>
        /// Unlike System.Data.OleDb, which infers OleDbType from the value, this constructor leaves
        /// OleDbType at VarWChar, so DbType reads String whatever the value is.
        /// </summary>
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }
        public OleDbParameter(string name, OleDbType dataType) { ParameterName = name; OleDbType = dataType; }
        public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType) { Size = size; }
        public OleDbParameter(string name, OleDbType dataType, int size, string srcColumn) : this(name, dataType, size) { SourceColumn = srcColumn; }
        public OleDbParameter(string parameterName, OleDbType dbType, int size, ParameterDirection direction, bool isNullable,
            byte precision, byte scale, string srcColumn, DataRowVersion srcVersion, object value) : this(parameterName, dbType, size, srcColumn)
        {
            Direction = direction; IsNullable = isNullable; Precision = precision; Scale = scale; SourceVersion = srcVersion; Value = value;
        }

        public OleDbType OleDbType { get; set; } = OleDbType.VarWChar;
        public override DbType DbType
        {
            get
            {
                // Types the switch leaves out, such as Boolean, Guid or Binary, read as String
                // here, and Currency reads as Decimal, where System.Data.OleDb gives the matching
                // DbType; ToMySql never reads this property.
                switch (OleDbType)
                {
                    case OleDbType.Integer: return DbType.Int32;
                    case OleDbType.SmallInt: return DbType.Int16;
                    case OleDbType.TinyInt: return DbType.SByte;
                    case OleDbType.BigInt: return DbType.Int64;
                    case OleDbType.Double: return DbType.Double;
                    case OleDbType.Single: return DbType.Single;
                    case OleDbType.Decimal: case OleDbType.Numeric: case OleDbType.Currency: return DbType.Decimal;
                    case OleDbType.DBDate: return DbType.Date;
                    case OleDbType.Date: case OleDbType.DBTime: case OleDbType.DBTimeStamp: case OleDbType.Filetime: return DbType.DateTime;
                    default: return DbType.String;
                }
            }
            // Setting DbType does nothing here, whereas System.Data.OleDb sets OleDbType to match.
            set { }
        }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { OleDbType = OleDbType.VarWChar; }

        // The value MariaDB is sent: the date-only type (DBDate) drops the time, as the OLE DB
        // provider does; Date is OLE DB's date with its time of day.
        internal MySqlParameter ToMySql()
        {
            // Size, precision, scale, nullability and OleDbType (other than DBDate) are not passed
            // on, so MySqlParameter types the value by its runtime type; a null Value is sent as
            // DBNull.
            object v = Value ?? DBNull.Value;
            if (OleDbType == OleDbType.DBDate && v is DateTime d) v = d.Date;
            return new MySqlParameter(ParameterName, v) { Direction = Direction, SourceColumn = SourceColumn, SourceVersion = SourceVersion };
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> items = new List<OleDbParameter>();

        public new OleDbParameter this[int index] { get { return items[index]; } set { items[index] = value; } }
        /// <summary>
        /// A name not in the list gives index -1, so this throws ArgumentOutOfRangeException, where
        /// System.Data.OleDb throws IndexOutOfRangeException.
        /// </summary>
        public new OleDbParameter this[string name] { get { return items[IndexOf(name)]; } set { items[IndexOf(name)] = value; } }
        public OleDbParameter Add(OleDbParameter value) { items.Add(value); return value; }
        public OleDbParameter Add(string name, OleDbType type) { return Add(new OleDbParameter(name, type)); }
        public OleDbParameter Add(string name, OleDbType type, int size) { return Add(new OleDbParameter(name, type, size)); }
        public OleDbParameter Add(string name, OleDbType type, int size, string sourceColumn) { return Add(new OleDbParameter(name, type, size, sourceColumn)); }
        public OleDbParameter Add(string name, object value) { return Add(new OleDbParameter(name, value)); }
        public OleDbParameter AddWithValue(string name, object value) { return Add(new OleDbParameter(name, value)); }

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }
        public override int Add(object value) { items.Add((OleDbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains(value as OleDbParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf(value as OleDbParameter); }
        public override int IndexOf(string parameterName) { return items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { items.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { items.Remove(value as OleDbParameter); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = (OleDbParameter)value; }
    }

    public sealed class OleDbConnection : DbConnection
    {
        internal readonly MySqlConnection Inner = new MySqlConnection();
        private string connectionString = "";

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

        // An OLE DB string names its provider; MariaDB's client takes the rest as it is.
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? "";
                var b = new DbConnectionStringBuilder { ConnectionString = connectionString };
                // A string without Provider is taken here, where System.Data.OleDb's connection
                // refuses it; every other key goes to MySqlConnection, so it must be one
                // MySql.Data accepts.
                b.Remove("Provider");
                Inner.ConnectionString = b.ConnectionString;
            }
        }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Close() { Inner.Close(); }
        /// <summary>
        /// Only Open turns a MySqlException into OleDbException; Close, ChangeDatabase and
        /// BeginTransaction let it through as it is.
        /// </summary>
        public override void Open() { OleDbException.Run(() => { Inner.Open(); return 0; }); }
        public new OleDbTransaction BeginTransaction() { return new OleDbTransaction(this, Inner.BeginTransaction()); }
        public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel) { return new OleDbTransaction(this, Inner.BeginTransaction(isolationLevel)); }
        public new OleDbCommand CreateCommand() { return new OleDbCommand("", this); }
        public override DataTable GetSchema(string collectionName) { return Inner.GetSchema(collectionName); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return CreateCommand(); }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        internal readonly MySqlTransaction Inner;
        private readonly OleDbConnection connection;
        internal OleDbTransaction(OleDbConnection connection, MySqlTransaction inner) { this.connection = connection; Inner = inner; }
        public new OleDbConnection Connection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        protected override DbConnection DbConnection { get { return connection; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }
    }

    public sealed class OleDbCommand : DbCommand
    {
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand() { }
        public OleDbCommand(string cmdText) { CommandText = cmdText; }
        public OleDbCommand(string cmdText, OleDbConnection connection) : this(cmdText) { Connection = connection; }
        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction) : this(cmdText, connection) { Transaction = transaction; }

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;
        public new OleDbConnection Connection { get; set; }
        public new OleDbTransaction Transaction { get; set; }
        public new OleDbParameterCollection Parameters { get { return parameters; } }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (OleDbTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }

        private MySqlCommand ToMySql()
        {
            var cmd = new MySqlCommand(CommandText, Connection == null ? null : Connection.Inner, Transaction == null ? null : Transaction.Inner);
            cmd.CommandType = CommandType;
            cmd.CommandTimeout = CommandTimeout;
            foreach (OleDbParameter p in parameters)
            {
                // OLE DB takes a name twice (the ? markers bind by position); MySql.Data does not.
                var m = p.ToMySql();
                // Two parameters both named @id become @id and @id_1, the suffix being the count
                // already added; CommandText is not rewritten to match.
                if (cmd.Parameters.Contains(m.ParameterName)) m.ParameterName += "_" + cmd.Parameters.Count;
                cmd.Parameters.Add(m);
            }
            return cmd;
        }

        public override int ExecuteNonQuery() { return OleDbException.Run(() => ToMySql().ExecuteNonQuery()); }
        public override object ExecuteScalar() { return OleDbException.Run(() => ToMySql().ExecuteScalar()); }
        public new OleDbDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
        /// <summary>
        /// Only the execute call runs inside Run; an error raised later by Read or NextResult
        /// reaches the caller as MySqlException.
        /// </summary>
        public new OleDbDataReader ExecuteReader(CommandBehavior behavior) { return new OleDbDataReader(OleDbException.Run(() => ToMySql().ExecuteReader(behavior))); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }
        /// <summary>
        /// Cancel and Prepare do nothing here, where System.Data.OleDb cancels or prepares the
        /// command on the provider.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
    }

    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly DbDataReader inner;
        internal OleDbDataReader(DbDataReader inner) { this.inner = inner; }

        public override object this[int ordinal] { get { return inner[ordinal]; } }
        public override object this[string name] { get { return inner[name]; } }
        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override void Close() { inner.Close(); }
        public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override string GetString(int ordinal) { return inner.GetString(ordinal); }
        public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return inner.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter() { }
        public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection) : this(new OleDbCommand(selectCommandText, selectConnection)) { }
        public OleDbDataAdapter(string selectCommandText, string selectConnectionString) : this(selectCommandText, new OleDbConnection(selectConnectionString)) { }

        public new OleDbCommand SelectCommand { get { return (OleDbCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public new OleDbCommand InsertCommand { get { return (OleDbCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
        public new OleDbCommand UpdateCommand { get { return (OleDbCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
        public new OleDbCommand DeleteCommand { get { return (OleDbCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }

        public event OleDbRowUpdatingEventHandler RowUpdating;
        public event OleDbRowUpdatedEventHandler RowUpdated;
        protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new OleDbRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
        }
        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            RowUpdating?.Invoke(this, (OleDbRowUpdatingEventArgs)value);
        }
        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new OleDbRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
        }
        protected override void OnRowUpdated(RowUpdatedEventArgs value)
        {
            RowUpdated?.Invoke(this, (OleDbRowUpdatedEventArgs)value);
            base.OnRowUpdated(value);
        }
    }

    public sealed class OleDbRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        public OleDbRowUpdatedEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(dataRow, command, statementType, tableMapping) { }
        public new OleDbCommand Command { get { return (OleDbCommand)base.Command; } }
    }

    public delegate void OleDbRowUpdatedEventHandler(object sender, OleDbRowUpdatedEventArgs e);

    public sealed class OleDbRowUpdatingEventArgs : RowUpdatingEventArgs
    {
        public OleDbRowUpdatingEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(dataRow, command, statementType, tableMapping) { }
    }

    public delegate void OleDbRowUpdatingEventHandler(object sender, OleDbRowUpdatingEventArgs e);

    // Builds the INSERT, UPDATE and DELETE of an adapter from its SELECT, with `?` markers.
    public sealed class OleDbCommandBuilder : DbCommandBuilder
    {
        /// <summary>
        /// Backtick quotes are set here, where System.Data.OleDb's builder starts with empty
        /// QuotePrefix and QuoteSuffix.
        /// </summary>
        public OleDbCommandBuilder() { QuotePrefix = "`"; QuoteSuffix = "`"; }
        public OleDbCommandBuilder(OleDbDataAdapter adapter) : this() { DataAdapter = adapter; }
        public new OleDbCommand GetInsertCommand() { return (OleDbCommand)base.GetInsertCommand(); }
        public new OleDbCommand GetUpdateCommand() { return (OleDbCommand)base.GetUpdateCommand(); }
        public new OleDbCommand GetDeleteCommand() { return (OleDbCommand)base.GetDeleteCommand(); }
        /// <summary>
        /// Built parameters keep OleDbType VarWChar, where System.Data.OleDb's builder sets the
        /// provider type from the column's schema.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }
        protected override string GetParameterName(int parameterOrdinal) { return "p" + parameterOrdinal; }
        protected override string GetParameterName(string parameterName) { return parameterName; }
        protected override string GetParameterPlaceholder(int parameterOrdinal) { return "?"; }
        // The adapter asks the builder for the command of each row it updates.
        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            if (adapter == DataAdapter) ((OleDbDataAdapter)adapter).RowUpdating -= Updating;
            else ((OleDbDataAdapter)adapter).RowUpdating += Updating;
        }
        private void Updating(object sender, OleDbRowUpdatingEventArgs e) { RowUpdatingHandler(e); }
    }

    // What the code catches: a database error, with the OLE DB code for an integrity violation.
    public sealed class OleDbException : DbException
    {
        private const int IntegrityViolation = -2147217873;
        /// <summary>
        /// A public constructor, which System.Data.OleDb's OleDbException lacks; there is no Errors
        /// collection.
        /// </summary>
        public OleDbException(string message, int errorCode) : base(message, errorCode) { }

        internal static T Run<T>(Func<T> action)
        {
            try { return action(); }
            catch (MySqlException ex)
            {
                // Duplicate key, row still referenced and no referenced row give
                // IntegrityViolation as ErrorCode; any other error keeps the MySqlException's
                // message and HResult, and its MySQL error number is dropped.
                bool integrity = ex.Number == (int)MySqlErrorCode.DuplicateKeyEntry || ex.Number == (int)MySqlErrorCode.RowIsReferenced2 || ex.Number == (int)MySqlErrorCode.NoReferencedRow2;
                throw new OleDbException(ex.Message, integrity ? IntegrityViolation : ex.HResult);
            }
        }
    }
}
