/*
 * Opens MainForm inside a fresh temporary working folder, after optionally seeding
 * WastewaterCalcDB.sqlite there with one project, and drives it through its named controls:
 * startup loading, the use search, row selection under a search and creating a new project.
 * Controls are found by name and one test reads a private field by reflection, so renaming either
 * breaks these tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WastewaterCalc.Tests
{
    /// <summary>프로그램처럼 작업 폴더의 WastewaterCalcDB.sqlite로 MainForm을 엽니다.</summary>
    public class MainFormTests : IDisposable
    {
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();
        private readonly string _workDirectory = Path.Combine(Path.GetTempPath(), $"wastewater-form-{Guid.NewGuid():N}");

        public MainFormTests()
        {
            Directory.CreateDirectory(_workDirectory);
            // MainForm and SaveProject both open the database by the relative name
            // WastewaterCalcDB.sqlite, so the current directory decides which file they share;
            // Dispose puts the old directory back.
            Directory.SetCurrentDirectory(_workDirectory);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_previousDirectory);
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls recursively and demands exactly one match for the name.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void SaveProject(string name)
        {
            var context = new WastewaterDBContext("WastewaterCalcDB.sqlite");
            context.InitializeDatabase();
            var repo = new ProjectRepository(context);
            // One saved project with a 500 ㎡ church row (U013) and a stored storm pipe of Ø250 is
            // what the startup tests expect to see.
            int id = repo.SaveProjectInfo(new ProjectInfo { ProjectName = name, LandArea = 1000, CalcRunoffQty = 0.026 });
            repo.SaveUserInput(new UserInput { ProjectId = id, UseId = "U013", FloorAreaA = 500 });
            repo.SaveCalculationResult(new CalculationResult { ProjectId = id, TotalQ = 6, AppliedStormPipeD = 250, StormFormula = "Q ≤ Qf(Ø250)" });
        }

        [Fact]
        public void Start_FillsTheUseCombosAndLoadsTheFirstProject()
        {
            SaveProject("세종 청사");

            using (var form = new MainForm())
            {
                form.Show();

                Assert.NotEmpty(Find<ComboBox>(form, "cbMajorCategory").Items);
                Assert.Equal("세종 청사", Find<TextBox>(form, "txtProjectName_Input").Text);
                Assert.Equal(1, Find<DataGridView>(form, "dgvWastewaterInput").Rows.Count);
                Assert.Equal("250", Find<ComboBox>(form, "cbStormPipeD").Text);
                // The saved result has no sewage diameter, yet the combo shows 100 after loading.
                Assert.Equal("100", Find<ComboBox>(form, "cbSewagePipeD").Text);

                // 그리드의 계산은 합계만 바꾸고, 다음 저장을 위해 관경 검토 결과를 남깁니다.
                Find<Button>(form, "btnCalculate").PerformClick();
                // _currentCalcResult is private, so it is read by reflection; after Calculate it
                // must still hold the stored storm diameter and formula, while TotalQ is the 6 m³
                // of the 500 ㎡ church row.
                var result = (CalculationResult)typeof(MainForm).GetField("_currentCalcResult", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                Assert.Equal((6.0, 250, "Q ≤ Qf(Ø250)"), (result.TotalQ, result.AppliedStormPipeD.Value, result.StormFormula));
                form.Close();
            }
        }

        [Fact]
        public void UseCombo_FollowsTheCategoryAtStartAndAfterASearch()
        {
            using (var form = new MainForm())
            {
                form.Show();
                Assert.NotEmpty(Find<ComboBox>(form, "cbMinorUse").Items);

                // Typing into the search box alone filters the use combo and selects the matching
                // use.
                Find<TextBox>(form, "txtMinorUseFilter_Input").Text = "교회";

                Assert.Equal("교회", ((WastewaterCriteria)Find<ComboBox>(form, "cbMinorUse").SelectedItem).DetailUse);
                form.Close();
            }
        }

        [Fact]
        public void SelectingARow_ShowsItsOwnUseUnderASearchOrNoneWhenTheSearchHidesIt()
        {
            SaveProject("세종 청사");

            using (var form = new MainForm())
            {
                form.Show();
                var grid = Find<DataGridView>(form, "dgvWastewaterInput");
                var search = Find<TextBox>(form, "txtMinorUseFilter_Input");
                var useCombo = Find<ComboBox>(form, "cbMinorUse");

                // 검색어 '성당'은 행의 용도(교회)를 가리므로, 입력이 성당을 적용하지 않도록 용도가 비어 있어야 합니다.
                search.Text = "성당";
                // Clearing first makes the next Selected = true a real selection change, so the
                // form's row handler runs again for the same row.
                grid.ClearSelection();
                grid.Rows[0].Selected = true;
                Assert.Null(useCombo.SelectedItem);

                search.Text = "교회";
                grid.ClearSelection();
                grid.Rows[0].Selected = true;
                Assert.Equal("종교시설 / 종교집회장", Find<ComboBox>(form, "cbMajorCategory").Text);
                // SelectedValue is the use id, so U013 is the church row saved by SaveProject.
                Assert.Equal("U013", useCombo.SelectedValue);
                form.Close();
            }
        }

        [Fact]
        public void NewProject_AddsItsListItemAndDropsThePreviousResults()
        {
            SaveProject("세종 청사");

            using (var form = new MainForm())
            {
                form.Show();

                Find<Button>(form, "btnNew").PerformClick();

                Assert.Equal("새 프로젝트", Find<ListBox>(form, "lbProjectList").Text);
                // The saved project plus the new one.
                Assert.Equal(2, Find<ListBox>(form, "lbProjectList").Items.Count);

                // 새 프로젝트에 한 행을 입력하면 이전 프로젝트의 우수량이 아니라 0이 표시됩니다.
                Find<Button>(form, "btnAddNewRow").PerformClick();
                Find<TextBox>(form, "txtMinorUseFilter_Input").Text = "교회";
                Assert.Equal("교회", ((WastewaterCriteria)Find<ComboBox>(form, "cbMinorUse").SelectedItem).DetailUse);
                Find<TextBox>(form, "txtFloorAreaA_Input").Text = "500";
                Find<Button>(form, "btnApplyToRow").PerformClick();

                // 12 L/㎡ × 500 ㎡ = 6 m³ per day for the applied church row.
                Assert.Equal(6.0, (double)Find<DataGridView>(form, "dgvWastewaterInput").Rows[0].Cells["CalculatedQ"].Value, 6);
                Assert.Contains("0.000000 m³/s", Find<Label>(form, "lblRunoffResult").Text);
                form.Close();
            }
        }
    }
}
