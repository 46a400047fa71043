using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace WastewaterCalc
{
    /// <summary>
    /// 저장소 계층: 프로젝트, 상세 입력, 계산 결과의 데이터베이스 작업.
    /// 오류는 잡지 않고 호출하는 MainForm으로 넘깁니다.
    /// </summary>
    public class ProjectRepository
    {
        /// <summary>
        /// The context only creates new connections. Each method opens and disposes its own, so no
        /// connection is shared between calls.
        /// </summary>
        private readonly WastewaterDBContext _context;

        /// <summary>
        /// The ordinals in ReadProject (0–9) follow this list. Reorder both together or reads land
        /// in the wrong properties.
        /// </summary>
        private const string ProjectColumns = "PROJECT_ID, PROJECT_NAME, LOCATION_ADDRESS, LAND_AREA, TOTAL_FLOOR_AREA, RUNOFF_FACTOR_F, RAINFALL_R, CALC_RUNOFF_QTY, CALC_DATE, IS_COMPLEX_USE";

        public ProjectRepository(WastewaterDBContext context)
        {
            _context = context;
        }

        /// <summary>프로젝트 전체 목록</summary>
        public List<ProjectInfo> GetAllProjects()
        {
            var result = new List<ProjectInfo>();
            using (var conn = _context.GetConnection())
            {
                conn.Open();
                // AUTOINCREMENT ids only grow, so this order is the order in which projects were
                // created.
                using (var cmd = new SQLiteCommand($"SELECT {ProjectColumns} FROM T_Project ORDER BY PROJECT_ID", conn))
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read()) result.Add(ReadProject(reader));
                }
            }
            return result;
        }

        /// <summary>프로젝트 한 건 (없으면 null)</summary>
        public ProjectInfo GetProjectInfo(int projectId)
        {
            using (var conn = _context.GetConnection())
            {
                conn.Open();
                using (var cmd = new SQLiteCommand($"SELECT {ProjectColumns} FROM T_Project WHERE PROJECT_ID = @Id", conn))
                {
                    cmd.Parameters.AddWithValue("@Id", projectId);
                    using (var reader = cmd.ExecuteReader())
                    {
                        // PROJECT_ID is the primary key, so at most one row can match. An unknown
                        // id gives null rather than an exception.
                        return reader.Read() ? ReadProject(reader) : null;
                    }
                }
            }
        }

        /// <summary>
        /// ProjectId가 0 이하이면 새로 넣고 새 ID를 project에 설정합니다. 그 밖에는 해당 프로젝트를 갱신합니다.
        /// </summary>
        public int SaveProjectInfo(ProjectInfo project)
        {
            // Any id of 0 or below takes the insert path, including 0 from a freshly constructed
            // ProjectInfo and the -1 used in the tests.
            bool isNew = project.ProjectId <= 0;
            // The insert is followed by SELECT last_insert_rowid() in the same command on the same
            // connection, so ExecuteScalar below returns the new row's id.
            string sql = isNew
                ? "INSERT INTO T_Project (PROJECT_NAME, LOCATION_ADDRESS, LAND_AREA, TOTAL_FLOOR_AREA, RUNOFF_FACTOR_F, RAINFALL_R, CALC_RUNOFF_QTY, CALC_DATE, IS_COMPLEX_USE) " +
                  "VALUES (@Name, @Address, @LandArea, @TotalFloorArea, @RunoffF, @RainfallR, @RunoffQty, @CalcDate, @IsComplex); SELECT last_insert_rowid();"
                : "UPDATE T_Project SET PROJECT_NAME = @Name, LOCATION_ADDRESS = @Address, LAND_AREA = @LandArea, TOTAL_FLOOR_AREA = @TotalFloorArea, " +
                  "RUNOFF_FACTOR_F = @RunoffF, RAINFALL_R = @RainfallR, CALC_RUNOFF_QTY = @RunoffQty, CALC_DATE = @CalcDate, IS_COMPLEX_USE = @IsComplex WHERE PROJECT_ID = @Id";

            using (var conn = _context.GetConnection())
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(sql, conn))
                {
                    // This is bound on both paths, but only the UPDATE text refers to @Id.
                    cmd.Parameters.AddWithValue("@Id", project.ProjectId);
                    // PROJECT_NAME is NOT NULL in the schema, so it is bound without DbValue and a
                    // name is required.
                    cmd.Parameters.AddWithValue("@Name", project.ProjectName);
                    cmd.Parameters.AddWithValue("@Address", DbValue(project.LocationAddress));
                    cmd.Parameters.AddWithValue("@LandArea", DbValue(project.LandArea));
                    cmd.Parameters.AddWithValue("@TotalFloorArea", DbValue(project.TotalFloorArea));
                    cmd.Parameters.AddWithValue("@RunoffF", DbValue(project.RunoffFactorF));
                    cmd.Parameters.AddWithValue("@RainfallR", DbValue(project.RainfallR));
                    cmd.Parameters.AddWithValue("@RunoffQty", DbValue(project.CalcRunoffQty));
                    cmd.Parameters.AddWithValue("@CalcDate", DbValue(project.CalcDate));
                    // This is stored as 1 or 0; ReadProject reads only 1 as true.
                    cmd.Parameters.AddWithValue("@IsComplex", project.IsComplexUse ? 1 : 0);

                    // The affected-row count is not checked, so an id with no matching row still
                    // returns that id.
                    if (!isNew)
                    {
                        cmd.ExecuteNonQuery();
                        return project.ProjectId;
                    }
                    // last_insert_rowid is a 64-bit value. Convert.ToInt32 throws
                    // OverflowException for ids above int.MaxValue.
                    project.ProjectId = Convert.ToInt32(cmd.ExecuteScalar());
                    return project.ProjectId;
                }
            }
        }

        /// <summary>상세 입력 한 행 추가</summary>
        public void SaveUserInput(UserInput input)
        {
            // This always adds a row and never replaces one. To rewrite a project's rows, call
            // DeleteAllUserInput first.
            const string sql = "INSERT INTO T_User_Input (PROJECT_ID, USE_ID, FLOOR_TYPE, LEVEL_TYPE, FLOOR_AREA_A, ROOM_COUNT_R, CAPACITY_P, KITCHEN_PERSON, KITCHEN_MEALS, SPECIAL_AREA, NOTE) " +
                               "VALUES (@ProjectId, @UseId, @FloorType, @LevelType, @FloorAreaA, @RoomCountR, @CapacityP, @KitchenPerson, @KitchenMeals, @SpecialArea, @Note)";
            using (var conn = _context.GetConnection())
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(sql, conn))
                {
                    cmd.Parameters.AddWithValue("@ProjectId", input.ProjectId);
                    cmd.Parameters.AddWithValue("@UseId", DbValue(input.UseId));
                    cmd.Parameters.AddWithValue("@FloorType", DbValue(input.FloorType));
                    cmd.Parameters.AddWithValue("@LevelType", DbValue(input.LevelType));
                    cmd.Parameters.AddWithValue("@FloorAreaA", DbValue(input.FloorAreaA));
                    cmd.Parameters.AddWithValue("@RoomCountR", DbValue(input.RoomCountR));
                    cmd.Parameters.AddWithValue("@CapacityP", DbValue(input.CapacityP));
                    cmd.Parameters.AddWithValue("@KitchenPerson", DbValue(input.KitchenPerson));
                    cmd.Parameters.AddWithValue("@KitchenMeals", DbValue(input.KitchenMeals));
                    cmd.Parameters.AddWithValue("@SpecialArea", DbValue(input.SpecialArea));
                    cmd.Parameters.AddWithValue("@Note", DbValue(input.Note));
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>프로젝트의 상세 입력 전체 삭제</summary>
        public void DeleteAllUserInput(int projectId)
        {
            using (var conn = _context.GetConnection())
            {
                conn.Open();
                using (var cmd = new SQLiteCommand("DELETE FROM T_User_Input WHERE PROJECT_ID = @Id", conn))
                {
                    cmd.Parameters.AddWithValue("@Id", projectId);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>프로젝트의 상세 입력 (저장된 순서)</summary>
        public List<UserInput> GetUserInputList(int projectId)
        {
            // Ordering by INPUT_ID returns rows in the order they were saved, which is what the
            // caller gets back after a reload.
            const string sql = "SELECT INPUT_ID, PROJECT_ID, USE_ID, FLOOR_TYPE, LEVEL_TYPE, FLOOR_AREA_A, ROOM_COUNT_R, CAPACITY_P, KITCHEN_PERSON, KITCHEN_MEALS, SPECIAL_AREA, NOTE " +
                               "FROM T_User_Input WHERE PROJECT_ID = @Id ORDER BY INPUT_ID";
            var result = new List<UserInput>();
            using (var conn = _context.GetConnection())
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(sql, conn))
                {
                    cmd.Parameters.AddWithValue("@Id", projectId);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The ordinals follow the SELECT list above. Nullable columns are
                            // checked with IsDBNull so missing values come back as null.
                            result.Add(new UserInput
                            {
                                InputId = reader.GetInt32(0),
                                ProjectId = reader.GetInt32(1),
                                UseId = reader.IsDBNull(2) ? null : reader.GetString(2),
                                FloorType = reader.IsDBNull(3) ? null : reader.GetString(3),
                                LevelType = reader.IsDBNull(4) ? null : reader.GetString(4),
                                FloorAreaA = reader.IsDBNull(5) ? (double?)null : reader.GetDouble(5),
                                RoomCountR = reader.IsDBNull(6) ? (int?)null : reader.GetInt32(6),
                                CapacityP = reader.IsDBNull(7) ? (int?)null : reader.GetInt32(7),
                                KitchenPerson = reader.IsDBNull(8) ? (int?)null : reader.GetInt32(8),
                                KitchenMeals = reader.IsDBNull(9) ? (int?)null : reader.GetInt32(9),
                                SpecialArea = reader.IsDBNull(10) ? (double?)null : reader.GetDouble(10),
                                Note = reader.IsDBNull(11) ? null : reader.GetString(11)
                            });
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>계산 결과 저장 (프로젝트당 1건, 기존 결과는 교체)</summary>
        public void SaveCalculationResult(CalculationResult result)
        {
            // PROJECT_ID is the primary key, so a second save replaces the whole row. A column
            // left null in the new result becomes NULL and does not keep the earlier value.
            const string sql = "INSERT OR REPLACE INTO T_Calculation_Result (PROJECT_ID, TOTAL_N, TOTAL_Q, AVERAGE_BOD, FINAL_CAPACITY, APPLIED_PERSON, APPLIED_SEWAGE_PIPE_D, APPLIED_STORM_PIPE_D, " +
                               "SEWER_FORMULA, SEWER_VELOCITY_CHECK, SEWER_REVIEW_COMMENT, STORM_FORMULA, STORM_VELOCITY_CHECK, STORM_REVIEW_COMMENT) " +
                               "VALUES (@ProjectId, @TotalN, @TotalQ, @AverageBod, @FinalCapacity, @AppliedPerson, @SewageD, @StormD, @SewerFormula, @SewerCheck, @SewerComment, @StormFormula, @StormCheck, @StormComment)";
            using (var conn = _context.GetConnection())
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(sql, conn))
                {
                    cmd.Parameters.AddWithValue("@ProjectId", result.ProjectId);
                    // These five columns are NOT NULL, so they are bound directly without DbValue.
                    cmd.Parameters.AddWithValue("@TotalN", result.TotalN);
                    cmd.Parameters.AddWithValue("@TotalQ", result.TotalQ);
                    cmd.Parameters.AddWithValue("@AverageBod", result.AverageBod);
                    cmd.Parameters.AddWithValue("@FinalCapacity", result.FinalCapacity);
                    cmd.Parameters.AddWithValue("@AppliedPerson", result.AppliedPerson);
                    cmd.Parameters.AddWithValue("@SewageD", DbValue(result.AppliedSewagePipeD));
                    cmd.Parameters.AddWithValue("@StormD", DbValue(result.AppliedStormPipeD));
                    cmd.Parameters.AddWithValue("@SewerFormula", DbValue(result.SewerFormula));
                    cmd.Parameters.AddWithValue("@SewerCheck", DbValue(result.SewerVelocityCheck));
                    cmd.Parameters.AddWithValue("@SewerComment", DbValue(result.SewerReviewComment));
                    cmd.Parameters.AddWithValue("@StormFormula", DbValue(result.StormFormula));
                    cmd.Parameters.AddWithValue("@StormCheck", DbValue(result.StormVelocityCheck));
                    cmd.Parameters.AddWithValue("@StormComment", DbValue(result.StormReviewComment));
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>프로젝트의 계산 결과 (없으면 null)</summary>
        public CalculationResult GetCalculationResult(int projectId)
        {
            const string sql = "SELECT PROJECT_ID, TOTAL_N, TOTAL_Q, AVERAGE_BOD, FINAL_CAPACITY, APPLIED_PERSON, APPLIED_SEWAGE_PIPE_D, APPLIED_STORM_PIPE_D, " +
                               "SEWER_FORMULA, SEWER_VELOCITY_CHECK, SEWER_REVIEW_COMMENT, STORM_FORMULA, STORM_VELOCITY_CHECK, STORM_REVIEW_COMMENT " +
                               "FROM T_Calculation_Result WHERE PROJECT_ID = @Id";
            using (var conn = _context.GetConnection())
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(sql, conn))
                {
                    cmd.Parameters.AddWithValue("@Id", projectId);
                    using (var reader = cmd.ExecuteReader())
                    {
                        // No result row for the project gives null.
                        if (!reader.Read()) return null;
                        return new CalculationResult
                        {
                            ProjectId = reader.GetInt32(0),
                            TotalN = reader.GetDouble(1),
                            TotalQ = reader.GetDouble(2),
                            AverageBod = reader.GetInt32(3),
                            FinalCapacity = reader.GetDouble(4),
                            AppliedPerson = reader.GetDouble(5),
                            AppliedSewagePipeD = reader.IsDBNull(6) ? (int?)null : reader.GetInt32(6),
                            AppliedStormPipeD = reader.IsDBNull(7) ? (int?)null : reader.GetInt32(7),
                            SewerFormula = reader.IsDBNull(8) ? null : reader.GetString(8),
                            SewerVelocityCheck = reader.IsDBNull(9) ? null : reader.GetString(9),
                            SewerReviewComment = reader.IsDBNull(10) ? null : reader.GetString(10),
                            StormFormula = reader.IsDBNull(11) ? null : reader.GetString(11),
                            StormVelocityCheck = reader.IsDBNull(12) ? null : reader.GetString(12),
                            StormReviewComment = reader.IsDBNull(13) ? null : reader.GetString(13)
                        };
                    }
                }
            }
        }

        /// <summary>프로젝트와 그 상세 입력, 계산 결과를 한 트랜잭션으로 삭제</summary>
        public void DeleteProject(int projectId)
        {
            using (var conn = _context.GetConnection())
            {
                conn.Open();
                // All three deletes share one transaction. If any of them throws, the transaction
                // is disposed without Commit and nothing is removed.
                using (var tx = conn.BeginTransaction())
                {
                    // Only these fixed names are interpolated into the SQL; the id is always a
                    // parameter.
                    foreach (var table in new[] { "T_User_Input", "T_Calculation_Result", "T_Project" })
                    {
                        using (var cmd = new SQLiteCommand($"DELETE FROM {table} WHERE PROJECT_ID = @Id", conn, tx))
                        {
                            cmd.Parameters.AddWithValue("@Id", projectId);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                }
            }
        }

        /// <summary>
        /// The column ordinals must match ProjectColumns.
        /// </summary>
        private static ProjectInfo ReadProject(SQLiteDataReader reader)
        {
            return new ProjectInfo
            {
                ProjectId = reader.GetInt32(0),
                ProjectName = reader.GetString(1),
                LocationAddress = reader.IsDBNull(2) ? null : reader.GetString(2),
                LandArea = reader.IsDBNull(3) ? (double?)null : reader.GetDouble(3),
                TotalFloorArea = reader.IsDBNull(4) ? (double?)null : reader.GetDouble(4),
                RunoffFactorF = reader.IsDBNull(5) ? (double?)null : reader.GetDouble(5),
                RainfallR = reader.IsDBNull(6) ? (double?)null : reader.GetDouble(6),
                CalcRunoffQty = reader.IsDBNull(7) ? (double?)null : reader.GetDouble(7),
                CalcDate = reader.IsDBNull(8) ? null : reader.GetString(8),
                IsComplexUse = reader.GetInt32(9) == 1
            };
        }

        /// <summary>null을 DBNull로 바꿉니다.</summary>
        private static object DbValue(object value)
        {
            // A boxed null Nullable, such as LandArea with no value, becomes DBNull.Value so the
            // column is written as NULL.
            return value ?? DBNull.Value;
        }
    }
}
