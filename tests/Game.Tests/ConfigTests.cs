/*
 * Loads the config tables and the language the way the start does, then checks them against the
 * tab-separated files they come from. LoadConfig is shared with the MySQL export test. It walks up
 * from the test binary to find the data folder, points streamingAssetsPath there and resets
 * Resource's cached folders. It then runs ConfigLoader and fails on any non-Log message from the
 * calling thread, returning the folder that ReadRows reads. The tests compare row counts, single
 * fields, lookups, clamping and decimal parsing under another culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UT_Config;
using UT_Core;
using UT_Data;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The config tables and the language as the start loads them from the game's data folder.
    /// </summary>
    public class ConfigTests : WorldTest
    {
        /// <summary>
        /// Points the engine at the repository's data folder and runs the start's loading.
        /// </summary>
        internal static string LoadConfig()
        {
            // Climbs parent folders from the test binary until one holds 002_DALRITRO, so the
            // tests run from any build output depth.
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "002_DALRITRO")))
                dir = Path.GetDirectoryName(dir);
            // Forward slashes keep one separator style whichever OS runs the tests.
            Application.streamingAssetsPath = Path.Combine(dir, "002_DALRITRO", "StreamingAssets").Replace('\\', '/');
            // Changing the mode makes Resource work its cached folders out again.
            Resource.isPersistent = true;
            // Setting the flag twice ends in the normal, non-persistent mode.
            Resource.isPersistent = false;
            // Every table and the language load without an error or warning of this thread.
            int thread = Environment.CurrentManagedThreadId;
            List<string> problems = new List<string>();
            Application.LogCallback onLog = (message, stack, type) =>
            {
                // Warnings, errors and exceptions all count as problems; messages logged on other
                // threads, such as by tests running at the same time, are left out.
                if (type != LogType.Log && Environment.CurrentManagedThreadId == thread)
                    problems.Add(message);
            };
            Application.logMessageReceivedThreaded += onLog;
            try
            {
                Assert.True(ConfigLoader.Load("en"));
            }
            finally
            {
                // Unsubscribing in finally stops the handler from collecting later messages even
                // when Load throws.
                Application.logMessageReceivedThreaded -= onLog;
            }
            Assert.Empty(problems);
            // ReadRows appends the table name directly to this folder, so it must end with a
            // separator.
            return Resource.configFolder;
        }

        /// <summary>
        /// Splits each non-empty line of a table file on tabs and drops the first one, the header
        /// row, so the count equals the number of records.
        /// </summary>
        private static List<string[]> ReadRows(string folder, string table)
        {
            List<string[]> rows = new List<string[]>();
            foreach (string line in File.ReadAllLines(folder + table + ".txt"))
            {
                if (line.Length > 0)
                    rows.Add(line.Split('\t'));
            }
            rows.RemoveAt(0);
            return rows;
        }

        [Fact]
        public void LanguageAnswersTextsAndMarksUnknownKeys()
        {
            LoadConfig();
            // Known keys answer their English text, and an unknown key answers its number between
            // dollar signs. Key 111 formats its argument into the text, so 3 gives "Health level
            // 3".
            Assert.Equal("Health", Language.GetString(21));
            Assert.Equal("$9999$", Language.GetString(9999));
            Assert.Equal("Health level 3", Language.GetString(111, 3));
            // The text keeps a literal backslash and n rather than a line break.
            Assert.Contains("\\n", Language.GetString(33));
            // An unsupported code falls back to English.
            Assert.True(Language.Switch("xx"));
            // After the fallback, English texts still answer.
            Assert.Equal("Attack", Language.GetString(50));
        }

        [Fact]
        public void TablesHoldTheRowsOfTheirFiles()
        {
            string folder = LoadConfig();
            // Pairs each table file's name with the number of records loaded for it; every file's
            // data rows must equal that count.
            var tables = new Dictionary<string, int>
            {
                { "asset", Data.GetCount<DAsset>() }, { "scene", Data.GetCount<DScene>() },
                { "motion", Data.GetCount<DMotion>() }, { "title", Data.GetCount<DTitle>() },
                { "item", Data.GetCount<DItem>() }, { "room", Data.GetCount<DRoom>() },
                { "mapinfo", Data.GetCount<DMapInfo>() }, { "rolegrow", Data.GetCount<DRoleGrow>() },
                { "roletxt", Data.GetCount<DRoleTxt>() }, { "profession", Data.GetCount<DProfession>() },
                { "uianimation", Data.GetCount<DUIAnimation>() },
            };
            foreach (var table in tables)
                Assert.True(ReadRows(folder, table.Key).Count == table.Value, table.Key);

            foreach (string[] row in ReadRows(folder, "asset"))
            {
                // Asset columns checked: 0 id, 1 path, 2 cache capacity, 4 scale as "x,y,z".
                DAsset asset = Data.Find<DAsset>(int.Parse(row[0]));
                Assert.Equal(row[1], asset.path);
                Assert.Equal(int.Parse(row[2]), asset.cacheCapcity);
                Assert.Equal(row[4], string.Format("{0},{1},{2}", asset.scale.x, asset.scale.y, asset.scale.z));
            }
            Assert.NotNull(Data.Find<DAsset>(10001));
            Assert.NotNull(Data.Find<DAsset>(10002));
            // No asset has key 1, so Find answers null rather than throwing.
            Assert.Null(Data.Find<DAsset>(1));

            List<DTitle> titles = Data.GetAll<DTitle>();
            // GetAll keeps file order, so the third data row's fourth column is the third record's
            // nameid.
            Assert.Equal(ReadRows(folder, "title")[2][3], titles[2].nameid);
            Assert.Equal("BilliardsTable_1", DRoom.GetRoom(0).sceneName);
            Assert.NotNull(DMapInfo.GetMapInfo(0));
            Assert.Equal(DItem.ItemType.role, DItem.GetItem(1).Type);
            Assert.Equal(DItem.ItemType.rainbow, DItem.String2ItemType("rainbow"));
            Assert.Equal(3, DRoleTxt.GetRoleTxt(2).RoleUpgradeWindow_tip_2_array.Length);
            Assert.Equal(1.5f, DUIAnimation.GetDuration("boxController", "open"));
            // An animation name with no entry answers a duration of 0.
            Assert.Equal(0f, DUIAnimation.GetDuration("boxController", "none"));
        }

        // A culture with a decimal comma, as a German system has, reads the tables' decimal points.
        [Fact]
        public void TablesReadDecimalPointsInADecimalCommaCulture()
        {
            // The culture is restored in finally so de-DE does not leak into other tests on this
            // thread. Under de-DE a culture-bound parse of "1.5" would give 15, so getting 1.5
            // shows the loader reads decimals invariantly.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                LoadConfig();
                Assert.Equal(1.5f, DUIAnimation.GetDuration("boxController", "open"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RoleGrowIsReadByLevelAndClampedAtTheEnds()
        {
            string folder = LoadConfig();
            // The first data row belongs to role 1; column 1 lists life growth per level separated
            // by commas, and column 2 lists costs.
            string[] row = ReadRows(folder, "rolegrow")[0];
            string[] life = row[1].Split(',');
            DRoleGrow grow = DRoleGrow.GetRoleGrow(1);
            Assert.Equal(life.Length, grow.LifeGrowMaxLevel);
            // Levels count from 1, so level 2 reads life[1]. A level past LifeGrowMaxLevel clamps
            // to the last value; for example, with 5 values, level 6 answers life[4].
            Assert.Equal(float.Parse(life[1]), grow.GetLifeGrow(2));
            Assert.Equal(float.Parse(life[life.Length - 1]), grow.GetLifeGrow(grow.LifeGrowMaxLevel + 1));
            Assert.Equal(float.Parse(row[2].Split(',')[0]), grow.GetLifeGrowCost(0));
            Assert.NotNull(DRoleGrow.GetRoleGrow(2));
        }
    }
}
