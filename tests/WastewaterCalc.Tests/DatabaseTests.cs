/*
 * Exercises the two repositories on fresh SQLite files. The criteria test reads seeded reference
 * rows and a kitchen rule, then corrupts one row to show that a bad row fails the whole read; the
 * project test takes one project through save, reload, update, input deletion and project
 * deletion, checking nullable columns and that each result save replaces the stored one.
 */
using System.Linq;
using Xunit;

namespace WastewaterCalc.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void SeededCriteria_AreReadBackByColumnPosition_AndSeededOnlyOnce()
        {
            var context = TestDatabase.Create();
            // TestDatabase.Create has already seeded this file, so this second call must leave the
            // row count at 82.
            context.InitializeDatabase();
            var repo = new CriteriaRepository(context);

            var all = repo.GetAllCriteria();
            Assert.Equal(82, all.Count);

            var church = all.Single(c => c.DetailUse == "교회");
            Assert.Equal(("종교시설", "종교집회장", "L/㎡"), (church.MajorUse, church.MiddleUse, church.QtyUnit));
            // Church: 12 L per ㎡, BOD 150, n = 0.06 × A; CalculationTests turns these into N = 30
            // and Q = 6 for 500 ㎡.
            Assert.Equal((12.0, 150, "0.06*A"), (church.WastewaterQty.Value, church.BodConc.Value, church.NFormula));
            Assert.True(church.IsAreaBasedQ);
            Assert.False(church.IsCapacityBasedN);
            Assert.Equal("교회", repo.GetCriteriaById(church.UseId).DetailUse);

            Assert.True(all.Single(c => c.DetailUse == "군대숙소(정원)").IsCapacityBasedN);
            // An excluded use stores an empty formula string, not null.
            Assert.Equal("", all.Single(c => c.DetailUse == "기계실").NFormula);

            var canteen = all.Single(c => c.DetailUse == "부대급식시설");
            // Kitchen rules sit in a separate lookup reached through the criteria row's
            // SpecialRuleCode.
            var kitchen = repo.GetKitchenCriteria(canteen.SpecialRuleCode);
            Assert.Equal((15.0, 330), (kitchen.WastewaterPerMeal, kitchen.BodBase));
            Assert.Equal(canteen.SpecialRuleDesc, kitchen.RuleDesc);

            // 읽을 수 없는 행이 있으면 일부만 담은 목록 대신 오류가 납니다.
            using (var conn = context.GetConnection())
            {
                conn.Open();
                // Writes text into a numeric column directly over SQL, bypassing the repository,
                // so that row U041 can no longer be read.
                new System.Data.SQLite.SQLiteCommand("UPDATE T_Wastewater_Criteria SET WASTEWATER_QTY = 'x' WHERE USE_ID = 'U041'", conn).ExecuteNonQuery();
            }
            Assert.ThrowsAny<System.Exception>(() => repo.GetAllCriteria());
        }

        [Fact]
        public void Project_IsSavedReloadedUpdatedAndDeletedWithItsRowsAndResult()
        {
            var repo = new ProjectRepository(TestDatabase.Create());

            var project = new ProjectInfo { ProjectId = -1, ProjectName = "청사", LocationAddress = "세종시", LandArea = 1000, RunoffFactorF = 0.7, CalcDate = "2026-12-14" };
            // ProjectId -1 marks a new project; the insert returns a positive id and writes it
            // back into the object.
            int id = repo.SaveProjectInfo(project);
            Assert.True(id > 0);
            Assert.Equal(id, project.ProjectId);

            repo.SaveUserInput(new UserInput { ProjectId = id, UseId = "U013", FloorType = "지상", LevelType = "1", FloorAreaA = 500, Note = "본관" });
            repo.SaveUserInput(new UserInput { ProjectId = id, UseId = "U007", RoomCountR = 4, KitchenMeals = 3 });
            repo.SaveCalculationResult(new CalculationResult { ProjectId = id, TotalN = 33.7, TotalQ = 6.74, AverageBod = 155, AppliedSewagePipeD = 100 });
            repo.SaveCalculationResult(new CalculationResult { ProjectId = id, TotalN = 30, TotalQ = 6, AverageBod = 150, StormFormula = "Q ≤ Qf" });

            var loaded = repo.GetProjectInfo(id);
            Assert.Equal(("청사", "세종시", 1000.0, 0.7), (loaded.ProjectName, loaded.LocationAddress, loaded.LandArea.Value, loaded.RunoffFactorF.Value));
            Assert.Null(loaded.TotalFloorArea);

            var rows = repo.GetUserInputList(id);
            Assert.Equal(new[] { "U013", "U007" }, rows.Select(r => r.UseId));
            Assert.Equal(("지상", "1", 500.0, "본관"), (rows[0].FloorType, rows[0].LevelType, rows[0].FloorAreaA.Value, rows[0].Note));
            Assert.Equal((4, 3), (rows[1].RoomCountR.Value, rows[1].KitchenMeals.Value));
            Assert.Null(rows[1].CapacityP);

            var result = repo.GetCalculationResult(id);
            // The second SaveCalculationResult replaced the first: its values come back, and the
            // sewage diameter, set only in the first, is null.
            Assert.Equal((30.0, 6.0, 150, "Q ≤ Qf"), (result.TotalN, result.TotalQ, result.AverageBod, result.StormFormula));
            Assert.Null(result.AppliedSewagePipeD);

            loaded.ProjectName = "청사 별관";
            // Saving an object that already has its id updates that row and returns the same id,
            // leaving a single project.
            Assert.Equal(id, repo.SaveProjectInfo(loaded));
            Assert.Equal("청사 별관", repo.GetAllProjects().Single().ProjectName);

            repo.DeleteAllUserInput(id);
            Assert.Empty(repo.GetUserInputList(id));

            repo.SaveUserInput(new UserInput { ProjectId = id, UseId = "U013" });
            // Deleting the project also removes its input rows and its calculation result.
            repo.DeleteProject(id);
            Assert.Null(repo.GetProjectInfo(id));
            Assert.Empty(repo.GetUserInputList(id));
            Assert.Null(repo.GetCalculationResult(id));
            Assert.Empty(repo.GetAllProjects());
        }
    }
}
