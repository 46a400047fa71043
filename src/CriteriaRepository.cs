/*
 * Reads wastewater usage criteria and kitchen (meal-based) criteria from a SQLite database and
 * maps each row to a WastewaterCriteria or KitchenCriteria object. Every public method follows the
 * same path: get a fresh connection from the shared context, open it, run one query, map rows by
 * column position, and dispose everything before returning. Lookups by key return null when no row
 * matches. Database errors are written to the debug output and then rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;

namespace WastewaterCalc
{
    /// <summary>
    /// 저장소 계층: 산출기준(Criteria) 관련 데이터베이스 조회를 담당합니다.
    /// </summary>
    public class CriteriaRepository
    {
        /// <summary>
        /// Only source of connections; each query asks it for a new one, so no open connection is
        /// kept between calls.
        /// </summary>
        private readonly WastewaterDBContext _context;

        public CriteriaRepository(WastewaterDBContext context)
        {
            _context = context;
        }

        /// <summary>
        /// 모든 용도 기준 조회
        /// </summary>
        public List<WastewaterCriteria> GetAllCriteria()
        {
            var result = new List<WastewaterCriteria>();
            // With SELECT * the ordinals 0 to 11 below follow the table's physical column order,
            // so adding or reordering table columns shifts every mapped field.
            string sql = "SELECT * FROM T_Wastewater_Criteria";

            try
            {
                using (var conn = _context.GetConnection())
                {
                    // The connection must be opened before the command runs; leaving the using
                    // block closes and disposes it after the read.
                    conn.Open();
                    using (var cmd = new SQLiteCommand(sql, conn))
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Flag columns become true only for the value 1, so 0, 2 or -1 all map
                            // to false; only columns 10 and 11 are checked with IsDBNull before
                            // reading.
                            result.Add(new WastewaterCriteria
                            {
                                UseId = reader.GetString(0),
                                MajorUse = reader.GetString(1),
                                MiddleUse = reader.GetString(2),
                                DetailUse = reader.GetString(3),
                                QtyUnit = reader.GetString(4),
                                WastewaterQty = reader.GetDouble(5),
                                BodConc = reader.GetInt32(6),
                                NFormula = reader.GetString(7),
                                IsAreaBasedQ = reader.GetInt32(8) == 1,
                                IsCapacityBasedN = reader.GetInt32(9) == 1,
                                SpecialRuleCode = reader.IsDBNull(10) ? null : reader.GetString(10),
                                SpecialRuleDesc = reader.IsDBNull(11) ? null : reader.GetString(11)
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                 // The error is passed on, so a failed or partial read never reaches the caller as
                 // a complete list.
                 Debug.WriteLine($"[Repo Error] GetAllCriteria: {ex.Message}");
                 throw;
            }
            // Empty only when the table has no rows.
            return result;
        }

        /// <summary>
        /// 용도 ID로 단일 기준 조회
        /// </summary>
        public WastewaterCriteria GetCriteriaById(string useId)
        {
            // 매개변수화된 쿼리 사용
            string sql = "SELECT * FROM T_Wastewater_Criteria WHERE USE_ID = @UseId LIMIT 1";

            try
            {
                using (var conn = _context.GetConnection())
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(sql, conn))
                    {
                        // The id is bound as a parameter rather than spliced into the SQL text, so
                        // quotes in it stay part of the value.
                        cmd.Parameters.AddWithValue("@UseId", useId);
                        using (var reader = cmd.ExecuteReader())
                        {
                            // LIMIT 1 without ORDER BY means that if several rows share one
                            // USE_ID, the query does not fix which of them is returned.
                            if (reader.Read())
                            {
                                // Returning from inside the using blocks still disposes the
                                // reader, command and connection in reverse order.
                                return new WastewaterCriteria
                                {
                                    UseId = reader.GetString(0),
                                    MajorUse = reader.GetString(1),
                                    MiddleUse = reader.GetString(2),
                                    DetailUse = reader.GetString(3),
                                    QtyUnit = reader.GetString(4),
                                    WastewaterQty = reader.GetDouble(5),
                                    BodConc = reader.GetInt32(6),
                                    NFormula = reader.GetString(7),
                                    IsAreaBasedQ = reader.GetInt32(8) == 1,
                                    IsCapacityBasedN = reader.GetInt32(9) == 1,
                                    SpecialRuleCode = reader.IsDBNull(10) ? null : reader.GetString(10),
                                    SpecialRuleDesc = reader.IsDBNull(11) ? null : reader.GetString(11)
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                 Debug.WriteLine($"[Repo Error] GetCriteriaById: {ex.Message}");
                 // Rethrowing keeps the original stack trace, so callers can tell a failed lookup
                 // from a missing row, which returns null.
                 throw;
            }
            // Null means no matching row; a database error is passed on to the caller.
            return null;
        }

        /// <summary>
        /// 급식시설(주방) 기준 조회
        /// </summary>
        public KitchenCriteria GetKitchenCriteria(string code)
        {
            // An explicit column list makes ordinals 0 to 3 follow this SELECT rather than the
            // table layout, unlike the criteria queries above.
            string sql = "SELECT CRITERIA_CODE, WASTEWATER_PER_MEAL, BOD_BASE, RULE_DESC FROM T_Kitchen_Criteria WHERE CRITERIA_CODE = @Code LIMIT 1";

             try
            {
                using (var conn = _context.GetConnection())
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@Code", code);
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Only RULE_DESC is checked with IsDBNull; the code, per-meal
                                // quantity and BOD base are read directly as string, double and
                                // int.
                                return new KitchenCriteria
                                {
                                    CriteriaCode = reader.GetString(0),
                                    WastewaterPerMeal = reader.GetDouble(1),
                                    BodBase = reader.GetInt32(2),
                                    RuleDesc = reader.IsDBNull(3) ? null : reader.GetString(3)
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                 Debug.WriteLine($"[Repo Error] GetKitchenCriteria: {ex.Message}");
                 throw;
            }
            // Reached only when no row has this CRITERIA_CODE; failures leave through the rethrow
            // above instead.
            return null;
        }
    }
}
