/*
 * Opens connections to a per-user SQLite file under the roaming application-data folder and
 * creates its Reports table on first use.
 */
using Microsoft.Data.Sqlite;

namespace QuanoTro.Services
{
    public static class DatabaseService
    {
        private static string DbPath =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "QuanoTro",
                "QuanoTro.db");

        /// <summary>
        /// The folder is created first because SQLite can create the file but not missing
        /// directories; the connection is returned already open, and the caller must dispose it.
        /// </summary>
        public static SqliteConnection GetConnection()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DbPath));

            var connection = new SqliteConnection($"Data Source={DbPath}");
            connection.Open();

            return connection;
        }

        /// <summary>
        /// CREATE TABLE IF NOT EXISTS leaves an existing Reports table as it is, so this can run at
        /// every start but never adds or changes columns.
        /// </summary>
        public static void Initialize()
        {
            using var connection = GetConnection();

            using var cmd = connection.CreateCommand();

            cmd.CommandText = @"
            CREATE TABLE IF NOT EXISTS Reports (
                Id INTEGER PRIMARY KEY AUTOINCREMENT,

                CreatedDate TEXT,
                CreatedTime TEXT,

                AtmAirWeight REAL,
                AtmWaterWeight REAL,
                AtmDensity REAL,

                VacAirWeight REAL,
                VacWaterWeight REAL,
                VacDensity REAL,

                DensityIndex REAL,

                CustomValue1 TEXT,
                CustomValue2 TEXT,
                CustomValue3 TEXT,
                CustomValue4 TEXT,
                CustomValue5 TEXT,
                CustomValue6 TEXT,
                CustomValue7 TEXT
            );";

            cmd.ExecuteNonQuery();
        }
    }
}
