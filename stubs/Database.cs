// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data: only the members the site calls, each
// running the named stored function on PostgreSQL through Npgsql with the values in order.
using System.Data;
using Npgsql;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// Creates a database from a connection string.
    /// </summary>
    public static class DatabaseFactory
    {
        /// <summary>
        /// The database behind the connection string (the flag says it is a connection string, not a name).
        /// </summary>
        public static Database CreateDatabase(string strConnectionString, bool bIsConnectionString)
        {
            return new Database(strConnectionString);
        }
    }

    /// <summary>
    /// A database whose stored functions are called by name.
    /// </summary>
    public class Database
    {
        private readonly string strConnectionString;

        public Database(string strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>
        /// The first column of the first row the function returns.
        /// </summary>
        public object ExecuteScalar(string strProcedureName, params object[] objParameterValues)
        {
            using (NpgsqlConnection objConnection = new NpgsqlConnection(strConnectionString))
            using (NpgsqlCommand objCommand = CreateCommand(objConnection, strProcedureName, objParameterValues))
            {
                objConnection.Open();
                return objCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs the function for what it writes.
        /// </summary>
        public int ExecuteNonQuery(string strProcedureName, params object[] objParameterValues)
        {
            using (NpgsqlConnection objConnection = new NpgsqlConnection(strConnectionString))
            using (NpgsqlCommand objCommand = CreateCommand(objConnection, strProcedureName, objParameterValues))
            {
                objConnection.Open();
                return objCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The rows the function returns, as the first table of a DataSet.
        /// </summary>
        public DataSet ExecuteDataSet(string strProcedureName, params object[] objParameterValues)
        {
            DataSet dsResult = new DataSet();
            using (NpgsqlConnection objConnection = new NpgsqlConnection(strConnectionString))
            using (NpgsqlCommand objCommand = CreateCommand(objConnection, strProcedureName, objParameterValues))
            {
                new NpgsqlDataAdapter(objCommand).Fill(dsResult);
            }
            return dsResult;
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection objConnection, string strProcedureName, object[] objParameterValues)
        {
            NpgsqlCommand objCommand = new NpgsqlCommand(strProcedureName, objConnection);
            objCommand.CommandType = CommandType.StoredProcedure;
            foreach (object objValue in objParameterValues)
            {
                // Values bind here by position with no count check. Enterprise Library instead
                // discovers the procedure's parameters and throws when the number of values
                // differs.
                objCommand.Parameters.Add(new NpgsqlParameter { Value = objValue });
            }
            return objCommand;
        }
    }
}
