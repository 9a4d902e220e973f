/*
 * Checks that exporting the asset records to a MySQL table writes each row once, and that a second
 * export after a record changes updates the existing row rather than adding one. The adapter is
 * opened only to drop the table and is closed again. The config is loaded through
 * ConfigTests.LoadConfig and exported twice with Data.ToTable. The adapter is then reopened so
 * ReadAssets can read the rows back and a TAsset row can be filled back into a fresh DAsset.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using UT_Config;
using UT_Data;
using UT_Database;
using UT_Table;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>
    /// Export of the asset table to MySQL/MariaDB. The server is GAME_TEST_MYSQL (host:port,
    /// database game_test, user and password game); with the variable unset the test tries
    /// localhost:3306 and passes without checking when no server answers.
    /// </summary>
    public class ConfigMySqlTests
    {
        private readonly ITestOutputHelper m_output;

        public ConfigMySqlTests(ITestOutputHelper output)
        {
            m_output = output;
        }

        /// <summary>
        /// Turns each asset row, in id order, into an "id path scale" string, with scale read as
        /// its stored text such as "1,1,1". The adapter must already be open because the command
        /// runs on its connection.
        /// </summary>
        private static List<string> ReadAssets(MySqlAdapter adapter)
        {
            List<string> rows = new List<string>();
            MySqlCommand cmd = new MySqlCommand("SELECT id, path, scale FROM asset ORDER BY id", adapter.m_sqlConnection);
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    rows.Add(string.Format("{0} {1} {2}", reader.GetInt32(0), reader.GetString(1), reader.GetString(2)));
            }
            return rows;
        }

        [Fact]
        public void ExportWritesTheRowsOnceAndUpdatesThem()
        {
            string server = Environment.GetEnvironmentVariable("GAME_TEST_MYSQL");
            // With the variable unset this yields host "localhost" and port "3306"; a set value
            // must carry both parts.
            string[] address = (string.IsNullOrEmpty(server) ? "localhost:3306" : server).Split(':');
            MySqlAdapter adapter = new MySqlAdapter(address[0], uint.Parse(address[1]), "game_test", "game", "game");
            try
            {
                adapter.Open();
            }
            catch (MySqlException ex)
            {
                // A failed connection skips the test only when no server was configured; with the
                // variable set, the failure is rethrown.
                if (!string.IsNullOrEmpty(server))
                    throw;
                m_output.WriteLine("skipped: no MySQL server ({0})", ex.Message);
                return;
            }
            // Starting from no table means a third row would show if the second export appended
            // instead of updating.
            adapter.Define("DROP TABLE IF EXISTS asset");
            adapter.Close();

            ConfigTests.LoadConfig();
            Data.ToTable<DAsset>(adapter);
            DAsset asset = Data.Find<DAsset>(10001);
            string path = asset.path;
            asset.path = "changed/path";
            try
            {
                Data.ToTable<DAsset>(adapter);
            }
            finally
            {
                // Restoring in finally leaves the record found through Data with its loaded path,
                // even if the export throws.
                asset.path = path;
            }

            adapter.Open();
            List<string> rows = ReadAssets(adapter);
            // Exactly two rows, with row 10001 holding the changed path, show that the second
            // export overwrote the row in place.
            Assert.Equal(new[] { "10001 changed/path 1,1,1", "10002 " + Data.Find<DAsset>(10002).path + " 1,1,1" }, rows);

            // A table row reads back into a record by its key.
            TAsset table = (TAsset)Table.CreateTable(adapter, typeof(TAsset));
            table.id = 10002;
            DAsset copy = new DAsset();
            copy.FromTable(table);
            adapter.Close();
            // The copy matches the loaded record for 10002, and its scale y of 1 agrees with the
            // stored "1,1,1".
            Assert.Equal(Data.Find<DAsset>(10002).path, copy.path);
            Assert.Equal(1f, copy.scale.y);
        }
    }
}
