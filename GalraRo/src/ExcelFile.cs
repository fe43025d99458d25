using System;
using System.IO;
using System.Data;
using System.Data.Odbc;
using System.IO.Ports;
using System.Windows.Forms;
using System.Text;

namespace GalraRo {
    class ExcelFile {
        private PCD3Config m_pcd3Config = null;
        private OdbcConnection m_db = null;

        /// <summary>
        /// Create the XLS ODBC ready for writing
        /// </summary>
        /// <param name="config">needed for file name</param>
        internal ExcelFile(PCD3Config config) {
            m_pcd3Config = config;
            OdbcConnectionStringBuilder strDb =
                new OdbcConnectionStringBuilder();
            // Create an ODBC connection string at runtime (so avoid storing
            // this in CONFIG) using the 32-bit ODBC driver for Excel
            strDb.Add("Driver", "{Microsoft Excel Driver (*.xls)}");
            strDb.Add("DriverId", "790");
            // The spreadsheet sits beside the project file with the extension swapped, e.g. a
            // project file "plant.prj" gives "plant.xls".
            strDb.Add("Dbq", Path.ChangeExtension(m_pcd3Config.sPrjFile, ".xls"));
            strDb.Add("ReadOnly", "false");
            // The first row holds the column names F1 to F7 used by the statements below.
            strDb.Add("FirstRowHasNames", "1");
            strDb.Add("FileType", "Excel");
            m_db = new OdbcConnection(strDb.ConnectionString);
            try {
                m_db.Open();
            } catch (OdbcException) {
                // A null connection makes Export skip all writing and return without an error.
                m_db = null;
            }
        }
        /// <summary>
        /// Generate all of the Excel data
        /// </summary>
        /// <param name="owner">Owner form needed for ProgressDialog</param>
        /// <returns>Always FALSE</returns>
        internal bool Export(IWin32Window owner) {
            //drop odbc table
            string strDrop = "DROP TABLE Test";
            //create table
            StringBuilder strCreate = new StringBuilder("CREATE TABLE Test (");
            strCreate.Append("F1 TEXT,");
            strCreate.Append("F2 TEXT,");
			strCreate.Append("F3 NUMBER,");         //integer
			strCreate.Append("F4 DATETIME,");
			strCreate.Append("F5 NUMBER,");         //float
            strCreate.Append("F6 CURRENCY,");       //was double
			strCreate.Append("F7 LOGICAL)");        //bool
            // Create the text for the SQL INSERT INTO statement
            StringBuilder strSQL = new StringBuilder("INSERT INTO Test (");
            strSQL.Append("F1, F2, F3, F4, F5, F6, F7) ");
			strSQL.Append("VALUES(?, ?, ?, ?, ?, ?, ?)");
            if (m_db != null && m_db.State == ConnectionState.Open) {
                try {
                    // If the Excel file already exists, the table will
                    // exist so drop it
                    OdbcCommand cmd = new OdbcCommand(strDrop, m_db);
					try {
						// Dropping fails when the table does not exist yet, as on the first
						// export, so that error is ignored.
						cmd.ExecuteNonQuery();
					} catch (OdbcException) {
					}
                    // Create the table in Excel
                    cmd = new OdbcCommand(strCreate.ToString(), m_db);
                    // Unlike the drop, a failure here skips the insert and leaves the connection
                    // open.
                    cmd.ExecuteNonQuery();
                    // Insert rows in Excel
					cmd = new OdbcCommand(strSQL.ToString(), m_db);
					// Parameters are positional and must follow the order of the seven
					// placeholders, F1 to F7.
					cmd.Parameters.AddWithValue("", "(1,0,1)");//string
					cmd.Parameters.AddWithValue("", "1.1");//string
					cmd.Parameters.AddWithValue("", 123);//integer
					// The date goes in as text in year/month/day form and is converted by the
					// driver.
					cmd.Parameters.AddWithValue("", "2011/04/21");//DateTime
					cmd.Parameters.AddWithValue("", 3.14);//float - number
					cmd.Parameters.AddWithValue("", -123.66);//double - currency 2 digits
					cmd.Parameters.AddWithValue("", true);//bool
					cmd.ExecuteNonQuery();
                    // Closed after one export, so a second call on this instance writes nothing.
                    m_db.Close();
                } catch (OdbcException) {
                }
            }
            // The caller cannot tell success from failure by this result.
            return false;
        }
    };
}
