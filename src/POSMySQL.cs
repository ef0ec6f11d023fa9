/*
 * Opens MySQL connections and runs raw SQL text on a connection the caller passes in, so one open
 * connection can serve several queries.
 */
using System.Data;
using System.Web.Configuration;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    // The database helper behind the pages' objDB; the connection string is "pos" in Web.config.
    public class DBUtil
    {
        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(WebConfigurationManager.ConnectionStrings["pos"].ConnectionString);
            // The connection is returned open, and closing it is left to the caller.
            conn.Open();
            return conn;
        }

        public DataTable List(string sql, MySqlConnection conn)
        {
            DataTable tbl = new DataTable();
            new MySqlDataAdapter(sql, conn).Fill(tbl);
            return tbl;
        }

        public int sqlExecute(string sql, MySqlConnection conn)
        {
            // Returns the number of rows affected by the statement.
            return new MySqlCommand(sql, conn).ExecuteNonQuery();
        }
    }
}
