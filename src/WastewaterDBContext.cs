using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WastewaterCalc
{
    /// <summary>
    /// 데이터베이스 연결 및 초기화 (SQLite 파일)
    /// </summary>
    public class WastewaterDBContext
    {
        private readonly string _connectionString;

        /// <summary>
        /// T_Wastewater_Criteria는 CriteriaRepository가 열 위치(0~11)로 읽으므로 열 순서를 바꾸지 않습니다.
        /// </summary>
        private const string SchemaSql = @"
CREATE TABLE IF NOT EXISTS T_Wastewater_Criteria (
    USE_ID TEXT NOT NULL PRIMARY KEY,
    MAJOR_USE TEXT NOT NULL,
    MIDDLE_USE TEXT NOT NULL,
    DETAIL_USE TEXT NOT NULL,
    QTY_UNIT TEXT NOT NULL,
    WASTEWATER_QTY REAL NOT NULL,
    BOD_CONC INTEGER NOT NULL,
    N_FORMULA TEXT NOT NULL,
    IS_AREA_BASED_Q INTEGER NOT NULL,
    IS_CAPACITY_BASED_N INTEGER NOT NULL,
    SPECIAL_RULE_CODE TEXT,
    SPECIAL_RULE_DESC TEXT);
CREATE TABLE IF NOT EXISTS T_Kitchen_Criteria (
    CRITERIA_CODE TEXT NOT NULL PRIMARY KEY,
    WASTEWATER_PER_MEAL REAL NOT NULL,
    BOD_BASE INTEGER NOT NULL,
    RULE_DESC TEXT);
CREATE TABLE IF NOT EXISTS T_Project (
    PROJECT_ID INTEGER PRIMARY KEY AUTOINCREMENT,
    PROJECT_NAME TEXT NOT NULL,
    LOCATION_ADDRESS TEXT,
    LAND_AREA REAL,
    TOTAL_FLOOR_AREA REAL,
    RUNOFF_FACTOR_F REAL,
    RAINFALL_R REAL,
    CALC_RUNOFF_QTY REAL,
    CALC_DATE TEXT,
    IS_COMPLEX_USE INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS T_User_Input (
    INPUT_ID INTEGER PRIMARY KEY AUTOINCREMENT,
    PROJECT_ID INTEGER NOT NULL,
    USE_ID TEXT,
    FLOOR_TYPE TEXT,
    LEVEL_TYPE TEXT,
    FLOOR_AREA_A REAL,
    ROOM_COUNT_R INTEGER,
    CAPACITY_P INTEGER,
    KITCHEN_PERSON INTEGER,
    KITCHEN_MEALS INTEGER,
    SPECIAL_AREA REAL,
    NOTE TEXT);
CREATE TABLE IF NOT EXISTS T_Calculation_Result (
    PROJECT_ID INTEGER PRIMARY KEY,
    TOTAL_N REAL NOT NULL,
    TOTAL_Q REAL NOT NULL,
    AVERAGE_BOD INTEGER NOT NULL,
    FINAL_CAPACITY REAL NOT NULL,
    APPLIED_PERSON REAL NOT NULL,
    APPLIED_SEWAGE_PIPE_D INTEGER,
    APPLIED_STORM_PIPE_D INTEGER,
    SEWER_FORMULA TEXT,
    SEWER_VELOCITY_CHECK TEXT,
    SEWER_REVIEW_COMMENT TEXT,
    STORM_FORMULA TEXT,
    STORM_VELOCITY_CHECK TEXT,
    STORM_REVIEW_COMMENT TEXT);";

        public WastewaterDBContext(string dbPath)
        {
            // Building the string through the builder keeps a path containing ';' or '=' from
            // being read as another connection setting.
            _connectionString = new SQLiteConnectionStringBuilder { DataSource = dbPath }.ToString();
        }

        /// <summary>새 연결 (열지 않은 상태). 호출하는 쪽이 열고 해제합니다.</summary>
        public SQLiteConnection GetConnection()
        {
            return new SQLiteConnection(_connectionString);
        }

        /// <summary>
        /// 테이블이 없으면 만들고, 기준 테이블이 비어 있으면 내장 기준 데이터(Data/*.tsv)로 채웁니다.
        /// </summary>
        public void InitializeDatabase()
        {
            using (var conn = GetConnection())
            {
                conn.Open();
                // IF NOT EXISTS lets this run on every start. Existing tables and data are kept,
                // and a changed column list is not applied to a table that already exists.
                using (var cmd = new SQLiteCommand(SchemaSql, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                // Each table is checked on its own. A table holding even one row is not seeded
                // again.
                SeedIfEmpty(conn, "T_Wastewater_Criteria", "WastewaterCalc.Data.WastewaterCriteria.tsv");
                SeedIfEmpty(conn, "T_Kitchen_Criteria", "WastewaterCalc.Data.KitchenCriteria.tsv");
            }
        }

        /// <summary>
        /// 탭 구분 파일의 첫 줄은 열 이름, 이후 줄은 한 행씩입니다. 값은 매개변수로 넣습니다.
        /// </summary>
        private static void SeedIfEmpty(SQLiteConnection conn, string table, string resourceName)
        {
            using (var count = new SQLiteCommand($"SELECT COUNT(*) FROM {table}", conn))
            {
                if (Convert.ToInt64(count.ExecuteScalar()) > 0) return;
            }

            // The resource name must match the embedded name exactly. A missing resource gives a
            // null stream, and the StreamReader constructor then throws ArgumentNullException.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
            using (var tx = conn.BeginTransaction())
            {
                // The header names go straight into the SQL text, so they must match the table's
                // column names.
                string[] columns = reader.ReadLine().Split('\t');
                string sql = $"INSERT INTO {table} ({string.Join(", ", columns)}) VALUES ({string.Join(", ", Enumerable.Range(0, columns.Length).Select(i => "@p" + i))})";

                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    string[] values = line.Split('\t');
                    using (var cmd = new SQLiteCommand(sql, conn, tx))
                    {
                        for (int i = 0; i < columns.Length; i++)
                        {
                            // A short line is padded with empty strings, which are stored as ""
                            // rather than NULL. Values beyond the header are ignored.
                            cmd.Parameters.AddWithValue("@p" + i, i < values.Length ? values[i] : string.Empty);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                // A row that fails throws before this point, so the table stays empty and seeding
                // is tried again on the next start.
                tx.Commit();
            }
        }
    }
}
