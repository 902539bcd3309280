/*
 * Keeps density test reports in reports.db, an SQLite file under the per-user roaming
 * application-data folder. The constructor creates the folder, the table and its indexes. After
 * that, every method opens and closes its own connection from the stored connection string.
 * CreatedOn is text in yyyy-MM-dd HH:mm:ss form, which sorts in time order and which SQLite's
 * datetime() can parse for the range filters.
 */
using System;
using System.Data;
using Microsoft.Data.Sqlite;

namespace QuanoTro.Services
{
    public class ReportRepository
    {
        private readonly string _conn;

        public ReportRepository()
        {
            string appData = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "QuanoTro");

            System.IO.Directory.CreateDirectory(appData);

            _conn = $"Data Source={System.IO.Path.Combine(appData, "reports.db")}";

            EnsureTable();
        }

        /// <summary>
        /// Several statements run through one command, and IF NOT EXISTS makes later runs do
        /// nothing, so an existing table keeps its columns.
        /// </summary>
        private void EnsureTable()
        {
            using var con = new SqliteConnection(_conn);
            con.Open();

            new SqliteCommand(@"
CREATE TABLE IF NOT EXISTS Reports (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CreatedOn TEXT,

    AtmAir REAL,
    AtmWater REAL,
    AtmDensity REAL,

    VacAir REAL,
    VacWater REAL,
    VacDensity REAL,

    DensityIndex REAL,

    C1 TEXT,
    C2 TEXT,
    C3 TEXT,
    C4 TEXT,
    C5 TEXT,
    C6 TEXT,
    C7 TEXT
);

CREATE INDEX IF NOT EXISTS idx_reports_createdon ON Reports(CreatedOn);
CREATE INDEX IF NOT EXISTS idx_reports_c1 ON Reports(C1);
", con).ExecuteNonQuery();
        }

        public void Insert(
            double atmAir, double atmWater, double atmDensity,
            double vacAir, double vacWater, double vacDensity,
            double densityIndex,
            string c1, string c2, string c3, string c4, string c5, string c6, string c7)
        {
            using var con = new SqliteConnection(_conn);
            con.Open();

            var cmd = con.CreateCommand();
            cmd.CommandText = @"
INSERT INTO Reports
(
    CreatedOn,
    AtmAir, AtmWater, AtmDensity,
    VacAir, VacWater, VacDensity,
    DensityIndex,
    C1, C2, C3, C4, C5, C6, C7
)
VALUES
(
    @CreatedOn,
    @AtmAir, @AtmWater, @AtmDensity,
    @VacAir, @VacWater, @VacDensity,
    @DensityIndex,
    @C1, @C2, @C3, @C4, @C5, @C6, @C7
);";

            // The timestamp comes from the local clock at insert time, not from the caller, and
            // uses the same format that the filters compare against.
            cmd.Parameters.AddWithValue("@CreatedOn", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            cmd.Parameters.AddWithValue("@AtmAir", atmAir);
            cmd.Parameters.AddWithValue("@AtmWater", atmWater);
            cmd.Parameters.AddWithValue("@AtmDensity", atmDensity);

            cmd.Parameters.AddWithValue("@VacAir", vacAir);
            cmd.Parameters.AddWithValue("@VacWater", vacWater);
            cmd.Parameters.AddWithValue("@VacDensity", vacDensity);

            cmd.Parameters.AddWithValue("@DensityIndex", densityIndex);

            // C1 is the column the customer filters search, and C2 and C3 are the columns the part
            // filter searches.
            cmd.Parameters.AddWithValue("@C1", c1);
            cmd.Parameters.AddWithValue("@C2", c2);
            cmd.Parameters.AddWithValue("@C3", c3);
            cmd.Parameters.AddWithValue("@C4", c4);
            cmd.Parameters.AddWithValue("@C5", c5);
            cmd.Parameters.AddWithValue("@C6", c6);
            cmd.Parameters.AddWithValue("@C7", c7);

            cmd.ExecuteNonQuery();
        }

        public DataTable GetAll()
        {
            using var con = new SqliteConnection(_conn);
            con.Open();

            var dt = new DataTable();

            // Newest first, because the fixed-width timestamp text sorts the same way as the times
            // it encodes.
            var cmd = new SqliteCommand("SELECT * FROM Reports ORDER BY CreatedOn DESC", con);

            using var rdr = cmd.ExecuteReader();
            dt.Load(rdr);

            return dt;
        }

        public DataTable Filter(DateTime from, DateTime to, string customer)
        {
            using var con = new SqliteConnection(_conn);
            con.Open();

            var dt = new DataTable();
            var cmd = con.CreateCommand();

            // BETWEEN includes both ends and compares full timestamps, so a To set at midnight
            // leaves out rows from later that same day. An empty customer turns off the C1 test.
            // Otherwise the test matches any C1 that contains the text, and LIKE ignores case for
            // ASCII letters.
            cmd.CommandText = @"
SELECT *
FROM Reports
WHERE datetime(CreatedOn) BETWEEN datetime(@From) AND datetime(@To)
AND (@Customer = '' OR C1 LIKE '%' || @Customer || '%')
ORDER BY CreatedOn DESC";

            cmd.Parameters.AddWithValue("@From", from.ToString("yyyy-MM-dd HH:mm:ss"));
            cmd.Parameters.AddWithValue("@To", to.ToString("yyyy-MM-dd HH:mm:ss"));
            // Null is sent as an empty string so that the empty-string branch turns the filter off
            // instead of comparing against NULL.
            cmd.Parameters.AddWithValue("@Customer", customer ?? "");

            using var rdr = cmd.ExecuteReader();
            dt.Load(rdr);

            return dt;
        }

        /// <summary>
        /// Runs the same filter twice on one connection, first a COUNT(*) into totalRows and then
        /// one page of rows. Page is 1-based: with page 3 and pageSize 25 the offset is 50, which
        /// gives rows 51 to 75 of the newest-first list, while totalRows still counts every match.
        /// </summary>
        public DataTable AdvancedFilter(
            string customer,
            string part,
            double? minDensity,
            double? maxDensity,
            DateTime from,
            DateTime to,
            int page,
            int pageSize,
            out int totalRows)
        {
            using var con = new SqliteConnection(_conn);
            con.Open();

            // TOTAL COUNT
            var countCmd = con.CreateCommand();
            countCmd.CommandText = BuildWhereClause(true);
            AddFilterParams(countCmd, customer, part, minDensity, maxDensity, from, to);
            totalRows = Convert.ToInt32(countCmd.ExecuteScalar());

            // DATA
            var cmd = con.CreateCommand();
            cmd.CommandText = BuildWhereClause(false) +
                              " ORDER BY CreatedOn DESC LIMIT @Limit OFFSET @Offset";

            // Each command needs its own parameters, so the filter values are bound again for the
            // data query.
            AddFilterParams(cmd, customer, part, minDensity, maxDensity, from, to);

            cmd.Parameters.AddWithValue("@Limit", pageSize);
            cmd.Parameters.AddWithValue("@Offset", (page - 1) * pageSize);

            using var rdr = cmd.ExecuteReader();
            var dt = new DataTable();
            dt.Load(rdr);

            return dt;
        }

        /// <summary>
        /// Returns a full SELECT rather than only a WHERE clause: COUNT(*) when counting, otherwise
        /// every column, with the shared filter conditions.
        /// </summary>
        private string BuildWhereClause(bool countOnly)
        {
            return $@"
SELECT {(countOnly ? "COUNT(*)" : "*")}
FROM Reports
WHERE datetime(CreatedOn) BETWEEN datetime(@From) AND datetime(@To)
AND (@Customer = '' OR C1 LIKE '%' || @Customer || '%')
AND (@Part = '' OR C2 LIKE '%' || @Part || '%' OR C3 LIKE '%' || @Part || '%')
AND (@MinDensity IS NULL OR DensityIndex >= @MinDensity)
AND (@MaxDensity IS NULL OR DensityIndex <= @MaxDensity)";
        }

        /// <summary>
        /// Part matches text in either C2 or C3. A null density bound is sent as DBNull, so its IS
        /// NULL test passes and that side of the range stays open.
        /// </summary>
        private void AddFilterParams(
            SqliteCommand cmd,
            string customer,
            string part,
            double? minDensity,
            double? maxDensity,
            DateTime from,
            DateTime to)
        {
            cmd.Parameters.AddWithValue("@From", from.ToString("yyyy-MM-dd HH:mm:ss"));
            cmd.Parameters.AddWithValue("@To", to.ToString("yyyy-MM-dd HH:mm:ss"));
            cmd.Parameters.AddWithValue("@Customer", customer ?? "");
            cmd.Parameters.AddWithValue("@Part", part ?? "");
            cmd.Parameters.AddWithValue("@MinDensity", (object?)minDensity ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@MaxDensity", (object?)maxDensity ?? DBNull.Value);
        }

        public DataTable GetReports()
        {
            return GetAll();
        }

        /// <summary>
        /// Removes at most one row; an Id that does not exist changes nothing and raises no error.
        /// </summary>
        public void Delete(int id)
        {
            using var con = new SqliteConnection(_conn);
            con.Open();

            using var cmd = con.CreateCommand();
            cmd.CommandText = "DELETE FROM Reports WHERE Id = @Id";
            cmd.Parameters.AddWithValue("@Id", id);

            cmd.ExecuteNonQuery();
        }
    }
}
