/*
 * Runs a one-window calculator that holds one project at a time: a header of site values, a grid
 * of building-use rows bound to _inputData, and totals kept in _currentCalcResult. At startup
 * InitializeAppLayers opens the SQLite-backed repositories, loads every criterion once, and binds
 * the category combo, grid, pipe combos and project list. Picking a project calls LoadProjectData,
 * which fills all of these and recalculates. Grid selection pushes a row into the edit controls
 * through DisplayRowDataToControls, and btnApplyToRow_Click writes them back and asks
 * CalculationEngine for the row's N, Q and BOD. Code that changes combos or lists detaches their
 * handlers first, so those changes neither reload projects nor overwrite edits.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq; // 💡 LINQ 사용을 위해 필요합니다.
using System.Windows.Forms;
using System.Globalization; // NumberStyles.Any 및 InvariantCulture 사용
using System.Diagnostics;
using System.Data;

namespace WastewaterCalc
{
    /// <summary>
    /// 오수량 산정 계산기 메인 폼 (MainForm)
    /// </summary>
    public class MainForm : Form
    {
        // 💡 프로젝트 목록 표시를 위한 내부 클래스
        private class ProjectListItem
        {
            public int ProjectId { get; set; }
            public string Name { get; set; }
        }
        /// <summary>
        /// Opened once at startup on the database file name given in InitializeAppLayers. Both
        /// repositories and the engine receive this same context, so all reads and writes go
        /// through one object.
        /// </summary>
        private WastewaterDBContext _dbContext;
        /// <summary>
        /// Used once at startup to load every criterion. Later, GetMajorUseName and GetMinorUseName
        /// use it to query one criterion by id for each report detail row.
        /// </summary>
        private CriteriaRepository _criteriaRepo;
        /// <summary>
        /// Reads and writes the three stored parts of a project: the header (ProjectInfo), the
        /// detail rows (UserInput), and the totals with the pipe review (CalculationResult).
        /// </summary>
        private ProjectRepository _projectRepo;
        /// <summary>
        /// Computes a row's N, Q and BOD, the storm runoff of a project, the pipe diameter review,
        /// and the formula strings that the grid shows.
        /// </summary>
        private CalculationEngine _calcEngine;

        /// <summary>
        /// Assigned only at startup. Most UseId lookups search it with a case-insensitive
        /// comparison. btnCalculate_Click compares with == instead, so there an id that differs
        /// only in case finds no criterion.
        /// </summary>
        private List<WastewaterCriteria> _allCriteria;
        // 💡 바인딩 대상이 될 리스트입니다.
        private BindingList<WastewaterInputViewModel> _inputData;


        /// <summary>
        /// Null or 0 means the screen holds no stored project. In that case SaveProjectData inserts
        /// a new record and GenerateAndShowReport refuses to run. InitializeForNewProject sets -1,
        /// which the project list handler treats as having no project to return to.
        /// </summary>
        private int? _currentProjectId = null;
        /// <summary>
        /// Set by InitializeForNewProject, by the runoff calculation and by the pipe review.
        /// Cleared by loading, saving and resetting. CheckAndPromptForSave and
        /// lbProjectList_SelectedIndexChanged read it to decide whether to ask before discarding
        /// the screen.
        /// </summary>
        private bool _isDataModified = false; // 데이터 변경 여부 추적 플래그
        private List<WastewaterCriteria> _criteriaList;
        /// <summary>
        /// Sorted distinct Major/Middle pairs as anonymous objects with Display, MajorUseKey and
        /// MiddleUseKey. It always holds the full set, even while the search box narrows the
        /// combo's own list, so DisplayRowDataToControls can find any row's pair here.
        /// </summary>
        private List<object> _majorMiddleCategories;
        /// <summary>
        /// Criteria grouped by MajorUse. The dictionary uses its default, case-sensitive key
        /// comparison. UpdateMinorCategoryList takes one group and narrows it by MiddleUse.
        /// </summary>
        private Dictionary<string, List<WastewaterCriteria>> _criteriaByMajor;
        /// <summary>
        /// Holds the header last loaded or saved. Its CalcRunoffQty feeds saving, the runoff label
        /// and the storm pipe review, and RecalculateTotals copies its ProjectId into the result.
        /// </summary>
        private ProjectInfo currentProject; // btnCalculateRunoff_Click에서 사용
        /// <summary>
        /// This is replaced wholesale by LoadProjectData, and filled in place by RecalculateTotals,
        /// btnCalculate_Click and btnReviewPipeD_Click. SaveProjectData and the pipe review
        /// write whichever object is current at that moment.
        /// </summary>
        private CalculationResult _currentCalcResult;// DisplayFinalResults에서 결과 참조

        /// <summary>
        /// Disposed in Dispose, and only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        private static readonly List<string> FloorTypeOptions = new List<string> { "지상", "지하" };


        /// <summary>
        /// InitializeComponent must run first, because InitializeAppLayers binds and reads the
        /// controls it creates.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            // Replaces the window title that InitializeComponent set.
            this.Text = "오수발생량 및 인원 산정 계산기";

            // 1. 앱 레이어 및 DB 초기화
            InitializeAppLayers();

            // 2. 이벤트 연결
            dgvWastewaterInput.SelectionChanged += DgvWastewaterInput_SelectionChanged;
            // The grid selection handler is attached only after InitializeAppLayers. As a result,
            // selecting the first row of the startup project does not run
            // DisplayRowDataToControls.
            txtMinorUseFilter_Input.TextChanged += txtMinorUseFilter_Input_TextChanged;
        }

        /// <summary>
        /// Builds everything the form needs in a fixed order: database, repositories, criteria
        /// lists, combos, grid, pipe combos, and finally the project list. The project list's first
        /// selection loads a project, which needs the grid's _inputData to exist already.
        /// </summary>
        private void InitializeAppLayers()
        {
            try
            {
                _dbContext = new WastewaterDBContext("WastewaterCalcDB.sqlite");
                // Runs before GetAllCriteria below, which reads through this same context.
                _dbContext.InitializeDatabase();

                _criteriaRepo = new CriteriaRepository(_dbContext);
                _projectRepo = new ProjectRepository(_dbContext);
                _calcEngine = new CalculationEngine(_dbContext);

                _allCriteria = _criteriaRepo.GetAllCriteria();
                _criteriaList = _allCriteria.ToList(); // List<WastewaterCriteria>

                // Anonymous objects with equal member values compare equal, so Distinct keeps one
                // entry per pair. For example, several criteria with MajorUse X and MiddleUse Y
                // yield a single item displayed as 'X / Y'.
                _majorMiddleCategories = _allCriteria.Select(c => new { c.MajorUse, c.MiddleUse })
                                                   .Distinct()
                                                   .OrderBy(x => x.MajorUse)
                                                   .ThenBy(x => x.MiddleUse)
                                                   .Select(x => new { Display = x.MajorUse + " / " + x.MiddleUse, MajorUseKey = x.MajorUse, MiddleUseKey = x.MiddleUse })
                                                   .ToList<object>();

                // ToDictionary throws on a null key. A criterion with a null MajorUse would
                // therefore reach the catch below and end the program.
                _criteriaByMajor = _allCriteria.GroupBy(c => c.MajorUse)
                                            .ToDictionary(g => g.Key, g => g.ToList());

                if (cbMajorCategory != null)
                {
                    cbMajorCategory.SelectedIndexChanged += cbMajorCategory_SelectedIndexChanged;
                    cbMajorCategory.DataSource = _majorMiddleCategories;
                    cbMajorCategory.DisplayMember = "Display";
                    cbMajorCategory.ValueMember = "MajorUseKey";

                    // The handler is attached before binding, because binding the list already
                    // selects index 0 and raises SelectedIndexChanged, which fills cbMinorUse.
                    if (_majorMiddleCategories.Any())
                    {
                        // When binding has already selected index 0, this assignment changes
                        // nothing and raises no second event.
                        cbMajorCategory.SelectedIndex = 0;
                    }
                    else
                    {
                        // With no criteria, the handler is called directly so that cbMinorUse is
                        // emptied and the measurement inputs are disabled.
                        cbMajorCategory_SelectedIndexChanged(cbMajorCategory, EventArgs.Empty);
                    }
                }

                if (cbMinorUse != null)
                {
                    // UpdateMinorCategoryList sets both members again on every rebuild, and it
                    // uses DetailUse as the shown text.
                    cbMinorUse.DisplayMember = "MinorUse";
                    cbMinorUse.ValueMember = "UseId";
                }

                // Creates _inputData. ResetProjectView and LoadProjectData, both reached from
                // PopulateProjectList below, use it.
                SetupDataGridView();
                // Passing null disables and empties all five measurement boxes and blanks lblNote,
                // whatever the category binding selected above.
                UpdateInputControlsVisibility(null);

                // 관경 콤보박스는 프로젝트를 불러오기 전에 채워, 불러온 관경을 덮어쓰지 않게 합니다.
                BindPipeDiameters();
                // Binding the list selects the first project and loads it while the grid selection
                // handler is still detached.
                PopulateProjectList(); // ⬅️ 프로젝트 목록 및 초기화 통합

            } // 💡 InitializeAppLayers의 try 블록 끝

            catch (Exception ex)
            {
                // The form cannot work without the database and the criteria, so a startup error
                // is shown and the program ends.
                System.Diagnostics.Debug.WriteLine("Initialization Error: " + ex.Message);
                MessageBox.Show("프로그램 초기화 중 오류가 발생하여 종료합니다: " + ex.Message, "초기화 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Exits the process with code 1, so control never returns to the constructor.
                Environment.Exit(1);
            }

        }


        // 관경 콤보박스 바인딩
        private void BindPipeDiameters()
        {
            // 오수관 콤보박스 바인딩
            var sewageDiameters = PipeLookups.SewagePipeCriteria.Keys
                                     .OrderBy(d => d).ToList();
            // Both combos list the dictionary keys in ascending order. LoadProjectData and the
            // pipe review later set the combo Text directly, and that text need not be one of
            // these items.
            cbSewagePipeD.DataSource = sewageDiameters;

            // 우수관 콤보박스 바인딩 
            var stormDiameters = PipeLookups.StormPipeCriteria.Keys
                                    .OrderBy(d => d).ToList();
            cbStormPipeD.DataSource = stormDiameters;

            // 기본 선택값 설정 (Ø100)
            if (cbSewagePipeD.Items.Count > 0)
            {
                // Contains compares boxed values with Equals, so 100 is found only when the keys
                // are int. Otherwise the smallest diameter is selected.
                if (cbSewagePipeD.Items.Contains(100))
                {
                    cbSewagePipeD.SelectedItem = 100;
                }
                else if (cbSewagePipeD.Items.Count > 0)
                {
                    cbSewagePipeD.SelectedIndex = 0;
                }
            }
            if (cbStormPipeD.Items.Count > 0)
            {
                if (cbStormPipeD.Items.Contains(100))
                {
                    cbStormPipeD.SelectedItem = 100;
                }
                else if (cbStormPipeD.Items.Count > 0)
                {
                    cbStormPipeD.SelectedIndex = 0;
                }
            }
        }

        // 목록을 채우고, 초기 선택 상태를 반영하는 역할을 합니다.
        private void PopulateProjectList()
        {
            // Reads every stored project and rebinds lbProjectList sorted by name. On a database
            // error it shows a message and leaves the current list and screen unchanged.
            List<ProjectInfo> projectSummaries;
            try
            {
                projectSummaries = _projectRepo.GetAllProjects();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"데이터베이스에서 프로젝트 목록을 불러오는 중 오류가 발생했습니다: {ex.Message}", "DB 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // 목록 바인딩
            var projectList = projectSummaries.Select(p => new ProjectSummary { Id = p.ProjectId, Name = p.ProjectName })
                                            .OrderBy(p => p.Name)
                                            .ToList();

            // 데이터 바인딩
            if (lbProjectList != null)
            {
                // 💡 DataSource를 null로 지워 내부 핸들러를 분리한 후 다시 바인딩합니다.
                lbProjectList.SelectedIndexChanged -= lbProjectList_SelectedIndexChanged; // 핸들러 임시 제거
                // The handler is detached first, so clearing the DataSource does not load or
                // prompt for a project. It is attached again before the new list is bound,
                // because binding already selects index 0, and that selection loads the first
                // project.
                lbProjectList.DataSource = null;

                lbProjectList.DisplayMember = "Name";
                lbProjectList.ValueMember = "Id";
                // DisplayMember and ValueMember are set before DataSource. SelectedValue is
                // therefore the project id int from the first binding onward.
                // 💡 핸들러 다시 연결
                lbProjectList.SelectedIndexChanged += lbProjectList_SelectedIndexChanged;
                // AddNewProjectToProjectList adds its '새 프로젝트' item through this BindingSource.
                lbProjectList.DataSource = new BindingSource { DataSource = projectList }; // 새 DataSource 바인딩

                // 초기 상태 설정
                if (projectList.Any())
                {
                    // The list is sorted by name, so this is the alphabetically first project, not
                    // the most recent one.
                    lbProjectList.SelectedIndex = 0;
                }
                else
                {
                    // DB가 비었을 때 새 프로젝트 상태로 명시적 초기화
                    ResetProjectView();
                }
            }
        }

        // 프로젝트 화면 초기화
        private void ResetProjectView()
        {
            // Called by PopulateProjectList when no project is stored. It clears the header and
            // the grid but leaves currentProject and _currentCalcResult unchanged.
            _currentProjectId = null;
            _isDataModified = false;

            txtProjectName_Input.Text = string.Empty;
            txtLandArea_Input.Text = string.Empty;
            txtTotalFloorArea_Input.Text = string.Empty;
            txtRainfallR_Input.Text = string.Empty;
            // Clearing the index alone can leave typed text in the editable combo, so Text is
            // emptied on the next line as well.
            cbRunoffF_Input.SelectedIndex = -1;
            cbRunoffF_Input.Text = string.Empty;
            txtLocationAddress_Input.Text = string.Empty;

            lblRunoffResult.Text = "초당: 0.000000 m³/s\r\n일당: 0.00 m³/day";
            // Clear raises a reset on the BindingList, which empties the bound grid too.
            _inputData.Clear();
            dgvWastewaterInput.Refresh();
        }

        // 프로젝트 정보, 상세 입력, 계산 결과 저장
        private bool SaveProjectData()
        {
            // 1. 유효성 검사
            if (string.IsNullOrWhiteSpace(txtProjectName_Input.Text))
            {
                MessageBox.Show("프로젝트 이름을 입력해 주세요.", "입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Writes the screen as one project in three steps: the header first to obtain the id,
            // then every grid row after deleting the stored ones, then _currentCalcResult. A
            // result object is created here when none exists, so it can carry the id and be
            // stored.
            if (_currentCalcResult == null) _currentCalcResult = new CalculationResult();

            try
            {
                // The runoff is taken from currentProject as last calculated, not recomputed. It
                // is null when no runoff was calculated or no project is held. ParseDouble below
                // reads only the leading number, so the combo text '0.70 (주거지역/아파트)' stores 0.70.
                var runoffResult = currentProject?.CalcRunoffQty;

                // ProjectInfo 저장 또는 업데이트
                var project = new ProjectInfo
                {
                    ProjectId = _currentProjectId ?? 0,
                    ProjectName = txtProjectName_Input.Text.Trim(),
                    LocationAddress = txtLocationAddress_Input.Text.Trim(),
                    LandArea = ParseDouble(txtLandArea_Input.Text),
                    TotalFloorArea = ParseDouble(txtTotalFloorArea_Input.Text),
                    RunoffFactorF = ParseDouble(cbRunoffF_Input.Text),
                    RainfallR = ParseDouble(txtRainfallR_Input.Text),
                    CalcRunoffQty = runoffResult,
                    CalcDate = DateTime.Now.ToString("yyyy-MM-dd"),
                    IsComplexUse = false
                };
                // currentProject now refers to this new object, so a later runoff calculation
                // updates and saves these header values.
                currentProject = project;

                int projectId;

                // Null or 0 inserts a new record, and the returned id becomes the current project.
                if (_currentProjectId == null || _currentProjectId == 0)
                {
                    projectId = _projectRepo.SaveProjectInfo(project);
                    _currentProjectId = projectId;
                }
                else
                {
                    project.ProjectId = _currentProjectId.Value;
                    // In both branches, the id returned by SaveProjectInfo is used for the rows
                    // and the result below.
                    projectId = _projectRepo.SaveProjectInfo(project);
                }
                // Ties the result to this project before the SaveCalculationResult call below.
                _currentCalcResult.ProjectId = projectId;

                // 2. UserInput 저장 (_inputData의 각 행을 순회)
                _projectRepo.DeleteAllUserInput(projectId);

                // Stored rows are replaced wholesale. Each view model becomes a new UserInput with
                // InputId 0, so the DetailId read when loading is not reused.
                foreach (var rowData in _inputData)
                {
                    var userInput = new UserInput
                    {
                        InputId = 0,
                        ProjectId = projectId,
                        UseId = rowData.UseId.ToString(),
                        FloorAreaA = rowData.FloorAreaA,
                        RoomCountR = rowData.RoomCountR,
                        CapacityP = rowData.CapacityP,
                        KitchenPerson = rowData.KitchenPerson,
                        KitchenMeals = rowData.KitchenMeals,
                        SpecialArea = null, // SpecialArea 필드는 사용하지 않음
                        Note = rowData.Note,
                        FloorType = rowData.FloorType,
                        LevelType = rowData.LevelType
                    };
                    // One call per row. If one fails, the catch below ends the save, and the
                    // header and rows written so far stay stored.
                    _projectRepo.SaveUserInput(userInput);
                }

                // 3. CalculationResult 저장
                _projectRepo.SaveCalculationResult(_currentCalcResult);

                // Cleared before the list is rebuilt. The selection changes that the rebuild
                // causes therefore load projects without the unsaved-changes prompt.
                _isDataModified = false;

                // 4. 프로젝트 목록 갱신 및 선택 상태 유지
                PopulateProjectList();
                if (lbProjectList != null)
                {
                    // Rebinding selects the first project by name and may load it. Selecting the
                    // saved id then reloads this project from the database through
                    // lbProjectList_SelectedIndexChanged.
                    lbProjectList.SelectedValue = projectId;
                }

                MessageBox.Show("프로젝트가 성공적으로 저장되었습니다.", "저장 완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("DB Save Error: " + ex.Message);
                MessageBox.Show("프로젝트 저장 중 오류 발생: " + ex.Message, "저장 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Writes completed before the exception are not undone here.
                return false;
            }
        }

        // 프로젝트 데이터 로드
        private void LoadProjectData(int projectId)
        {
            // Replaces the whole screen with a stored project: header fields, runoff label, grid
            // rows rebuilt from UserInput, and the stored pipe review. RecalculateTotals then
            // recomputes the totals. Nothing changes when the header is not found.
            try
            {
                // 1. 데이터 로드
                ProjectInfo projectInfo = _projectRepo.GetProjectInfo(projectId);
                List<UserInput> userInputList = _projectRepo.GetUserInputList(projectId);
                // All three reads happen before the null check. A missing result is replaced by an
                // empty one below.
                CalculationResult calcResult = _projectRepo.GetCalculationResult(projectId);

                if (projectInfo == null)
                {
                    MessageBox.Show("프로젝트 정보를 찾을 수 없습니다.", "로드 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                this.currentProject = projectInfo;
                // This object replaces _currentCalcResult wholesale, so the stored pipe review
                // fields travel with it into the next save.
                this._currentCalcResult = calcResult ?? new CalculationResult { ProjectId = projectId };
                _currentProjectId = projectId;

                // 2. 헤더 정보 표시
                txtProjectName_Input.Text = projectInfo.ProjectName;
                txtLocationAddress_Input.Text = projectInfo.LocationAddress ?? string.Empty;
                // N2 adds group separators; in a culture using ',' for groups and '.' for
                // decimals, 1234.5 becomes '1,234.50'. ParseDouble reads that back as 1234.5
                // because NumberStyles.Any allows thousands separators.
                txtLandArea_Input.Text = projectInfo.LandArea?.ToString("N2") ?? string.Empty;
                txtTotalFloorArea_Input.Text = projectInfo.TotalFloorArea?.ToString("N2") ?? string.Empty;
                // F2 adds no group separators, so 85.5 shows as '85.50'.
                txtRainfallR_Input.Text = projectInfo.RainfallR?.ToString("F2") ?? string.Empty;

                // 유출계수(F) 값을 바인딩
                if (projectInfo.RunoffFactorF.HasValue)
                {
                    // Matches by text prefix against the combo's 'value (description)' items. For
                    // example, 0.7 becomes '0.70', and the first item starting with it is chosen
                    // even when a later item carries the same value.
                    string valueToFind = projectInfo.RunoffFactorF.Value.ToString("F2");
                    int foundIndex = -1;

                    for (int i = 0; i < cbRunoffF_Input.Items.Count; i++)
                    {
                        string itemText = cbRunoffF_Input.GetItemText(cbRunoffF_Input.Items[i]);
                        if (itemText.StartsWith(valueToFind))
                        {
                            foundIndex = i;
                            break;
                        }
                    }

                    if (foundIndex != -1)
                    {
                        cbRunoffF_Input.SelectedIndex = foundIndex;
                    }
                    else
                    {
                        // A value not in the list is shown as free text, which ParseDouble later
                        // reads back.
                        cbRunoffF_Input.Text = projectInfo.RunoffFactorF.Value.ToString("F2");
                    }
                }
                else
                {
                    cbRunoffF_Input.Text = string.Empty;
                }


                if (projectInfo.CalcRunoffQty.HasValue)
                {
                    // CalcRunoffQty is in m³/s, and 86400 seconds give the daily volume. For
                    // example, 0.05 m³/s gives 4,320.00 m³/day.
                    double idf = projectInfo.CalcRunoffQty.Value;
                    double daily_m3 = idf * 86400;
                    string displayText = $"💧초당: {idf:N6} m³/s\r\n\r\n💧일당: {daily_m3:N2} m³/day";
                    lblRunoffResult.Text = displayText;
                }
                else
                {
                    // A project without a runoff shows zero values in the same layout.
                    lblRunoffResult.Text = "💧초당: 0.000000 m³/s\r\n\r\n💧일당: 0.00 m³/day";
                }

                // 3. BindingList 데이터 채우기
                _inputData.RaiseListChangedEvents = false;
                // List change notifications were switched off just before this, so the grid is not
                // notified for this Clear or for each Add below.
                _inputData.Clear();

                foreach (var detail in userInputList)
                {
                    // Display strings on load come from the engine's GetNFormulaDisplay and
                    // GetWastewaterQtyDisplay. btnApplyToRow_Click takes them from the criterion's
                    // NFormula and DisplayWastewaterQty instead.
                    string useIdString = detail.UseId;
                    // Rows stored without a UseId are dropped on load.
                    if (string.IsNullOrWhiteSpace(useIdString))
                    {
                        continue;
                    }

                    // 💡 UseId로 WastewaterCriteria 객체를 찾습니다.
                    WastewaterCriteria criteria = _allCriteria.FirstOrDefault(c => string.Equals(c.UseId, useIdString, StringComparison.OrdinalIgnoreCase));

                    // ViewModel 생성 (이름 할당)
                    var viewModel = new WastewaterInputViewModel
                    {
                        DetailId = detail.InputId,
                        UseId = useIdString, // 상세 데이터의 UseId 사용
                        MajorUse = criteria?.MajorUse ?? "미선택",
                        MinorUse = criteria?.MinorUse ?? "미선택 (기준 없음)",
                        FloorType = detail.FloorType ?? "N/A",
                        LevelType = detail.LevelType ?? "N/A",
                        FloorAreaA = detail.FloorAreaA ?? 0,
                        RoomCountR = detail.RoomCountR ?? 0,
                        CapacityP = detail.CapacityP ?? 0,
                        KitchenPerson = detail.KitchenPerson ?? 0,
                        KitchenMeals = detail.KitchenMeals ?? 0,
                        Note = detail.Note ?? string.Empty,
                        // 계산 결과는 로드 시점에는 0으로 초기화
                        CalculatedN = 0,
                        CalculatedQ = 0,
                        CalculatedC = 0,
                        // 표시용 문자열은 기준 정보를 활용하여 채웁니다.
                        NFormulaDisplay = criteria != null ? FormulaHelper.FormatForDisplay(_calcEngine.GetNFormulaDisplay(criteria)) : string.Empty,
                        WastewaterQtyDisplay = criteria != null ? _calcEngine.GetWastewaterQtyDisplay(criteria) : string.Empty
                    };

                    // A UseId with no matching criterion still loads, with MinorUse '미선택 (기준 없음)'.
                    // RecalculateTotals warns only on a MinorUse equal to '미선택', so such rows pass
                    // its check.
                    _inputData.Add(viewModel);
                }

               

                // 4. 배관 관경 (ComboBox) 바인딩
                // (1) 오수관경 처리
                if (calcResult != null)
                {
                    // A zero or missing diameter leaves the combo text as it was: either the
                    // previous project's value or the default from BindPipeDiameters.
                    int savedSewageD = calcResult.AppliedSewagePipeD ?? 0;
                    if (savedSewageD > 0)
                    {
                        // DB에서 저장된 직경(예: 100 등)을 콤보박스에 바인딩
                        cbSewagePipeD.Text = savedSewageD.ToString();
                    }

                    // 💡 오수 검토 수식 및 판정 결과 UI 라벨 바인딩
                    lblSewageFormula.Text = calcResult.SewerFormula ?? string.Empty;
                    lblSewageJudgment.Text = calcResult.SewerVelocityCheck ?? string.Empty;

                    // (2) 우수관경 처리
                    int savedStormD = calcResult.AppliedStormPipeD ?? 0;
                    if (savedStormD > 0)
                    {
                        // DB에서 저장된 직경(예: 100 등)을 콤보박스에 바인딩
                        cbStormPipeD.Text = savedStormD.ToString();
                    }

                    // 💡 우수 검토 수식 및 판정 결과를 읽기 전용 라벨에 바인딩
                    lblStormFormula.Text = calcResult.StormFormula ?? string.Empty;
                    // When calcResult is null, this whole block is skipped. The pipe combos and
                    // the four review labels then keep what they showed before.
                    lblStormJudgment.Text = calcResult.StormVelocityCheck ?? string.Empty;
                }

                // Notifications are back on. The grid picks up the rebuilt rows once a binding
                // reset follows.
                _inputData.RaiseListChangedEvents = true;


                // Cleared before RecalculateTotals, which does not touch the flag.
                _isDataModified = false;
                // _inputData의 값을 모두 바인딩한 후 총계를 재계산합니다.
                RecalculateTotals();

                // 로드 완료 후 첫 번째 행 선택 (편의를 위해)
                if (_inputData.Any())
                {
                    // For loads the user triggers, this selection reaches DisplayRowDataToControls
                    // through the grid's SelectionChanged handler and fills the edit controls.
                    if (dgvWastewaterInput.Rows.Count > 0)
                    {
                        // DataBindingComplete 이벤트에 의존하기보다 명시적으로 선택합니다.
                        dgvWastewaterInput.Rows[0].Selected = true;
                        dgvWastewaterInput.CurrentCell = dgvWastewaterInput.Rows[0].Cells[0];
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("DB Load Error: " + ex.Message);
                // A failure part-way leaves whatever fields were already replaced. The previous
                // values are not restored.
                MessageBox.Show("프로젝트 로드 중 오류 발생: " + ex.Message, "로드 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 소분류 용도 목록 갱신
        private void UpdateMinorCategoryList(string selectedMajor, string selectedMiddle, string filterText)
        {
            // Rebuilds cbMinorUse from one Major/Middle pair. It takes the MajorUse group from
            // _criteriaByMajor and narrows it to the MiddleUse, ignoring case. When search text is
            // given, it keeps only criteria whose DetailUse contains that text, also ignoring
            // case, so '병원' keeps only entries with '병원' in their DetailUse.
            if (cbMinorUse == null) return;

            // 이벤트 핸들러를 잠시 끊고 DataSource를 업데이트합니다.
            cbMinorUse.SelectedIndexChanged -= cbMinorUse_SelectedIndexChanged;
            cbMinorUse.DataSource = null;
            // Mono는 목록을 비워도 입력란의 글자를 남기므로, 이전 용도가 보이지 않게 지웁니다.
            cbMinorUse.Text = string.Empty;

            // A null major or middle leaves the combo empty. The handler call at the end then
            // disables the measurement boxes.
            if (selectedMajor != null && selectedMiddle != null)
            {
                // The group key must match MajorUse exactly, including case.
                if (_criteriaByMajor != null && _criteriaByMajor.ContainsKey(selectedMajor))
                {
                    var minorUses = _criteriaByMajor[selectedMajor];
                    var filteredMinorUses = minorUses.Where(c => string.Equals(c.MiddleUse, selectedMiddle, StringComparison.OrdinalIgnoreCase));

                    if (!string.IsNullOrWhiteSpace(filterText))
                    {
                        // A criterion with a null DetailUse never passes a non-empty filter.
                        filteredMinorUses = filteredMinorUses.Where(c => c.DetailUse != null && c.DetailUse.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0);
                    }

                    List<WastewaterCriteria> finalMinorUses = filteredMinorUses.ToList();

                    cbMinorUse.DisplayMember = "DetailUse";
                    cbMinorUse.ValueMember = "UseId";
                    // DisplayMember and ValueMember are set before DataSource, so the first bound
                    // display already uses DetailUse.
                    cbMinorUse.DataSource = finalMinorUses;

                    // 필터링된 결과가 있다면 첫 번째 항목을 자동 선택합니다.
                    if (cbMinorUse.Items.Count > 0)
                    {
                        // The handler is detached, so this selection raises nothing. The direct
                        // call after reattaching applies the first criterion to the input
                        // controls.
                        cbMinorUse.SelectedIndex = 0;
                    }
                    else
                    {
                        // With no match nothing is selected. The handler call after reattaching
                        // then passes null, which clears and disables the measurement boxes.
                        cbMinorUse.SelectedIndex = -1;
                    }
                }
            }

            // 이벤트 핸들러를 다시 연결하고, 즉시 컨트롤 UI를 업데이트합니다.
            cbMinorUse.SelectedIndexChanged += cbMinorUse_SelectedIndexChanged;
            // 💡 컨트롤 활성화/비활성화를 강제로 실행합니다.
            cbMinorUse_SelectedIndexChanged(cbMinorUse, EventArgs.Empty);
        }

        // 검색어 입력 시 분류 목록 필터링
        private void txtMinorUseFilter_Input_TextChanged(object sender, EventArgs e)
        {
            // 1. 텍스트 박스의 현재 값을 가져옴
            var filterText = txtMinorUseFilter_Input.Text.Trim();

            // 2. 필터 조건을 적용하여 새로운 복합 분류 목록을 생성함
            var filteredMajorMiddleCategories = _allCriteria
                .Where(c => string.IsNullOrWhiteSpace(filterText) ||
                            (c.DetailUse != null && c.DetailUse.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0))
                .ToList();

            // 3. 필터링된 리스트에서 고유한 대분류/중분류 조합만 추출
            var filteredMajorMiddle = filteredMajorMiddleCategories
                .Select(c => new { Display = c.MajorUse + " / " + c.MiddleUse, MajorUseKey = c.MajorUse, MiddleUseKey = c.MiddleUse })
                .Distinct()
                .ToList();

            // 4. 분류(cbMajorCategory) 콤보박스의 바인딩을 끊고 새로운 리스트 항목으로 업데이트함
            cbMajorCategory.SelectedIndexChanged -= cbMajorCategory_SelectedIndexChanged;

            // 💡 기존 데이터 바인딩 해제
            cbMajorCategory.DataSource = null;

            // 5. 새로운 필터링된 리스트로 콤보박스를 다시 바인딩
            cbMajorCategory.DisplayMember = "Display";
            // These items have the same members as _majorMiddleCategories, so they are of the same
            // anonymous type and equal to its items, and DisplayRowDataToControls can select a
            // row's pair here too. An empty filter lists every pair.
            // 6. 핸들러 다시 연결
            cbMajorCategory.SelectedIndexChanged += cbMajorCategory_SelectedIndexChanged;
            // Unlike the startup list, these pairs are not sorted. Each appears in the order of
            // its first criterion in _allCriteria.
            cbMajorCategory.DataSource = filteredMajorMiddle;

            // 7. 필터링된 결과가 있다면 첫 번째 항목을 자동 선택하여
            //    cbMinorUse 콤보박스를 즉시 업데이트하도록 수동으로 이벤트 호출
            if (cbMajorCategory.Items.Count > 0)
            {
                // The handler is attached before binding, so binding the list already selected
                // index 0 and rebuilt cbMinorUse with the same filter text applied.
                cbMajorCategory.SelectedIndex = 0;
            }
            else
            {
                // 결과가 없으면 소분류 목록도 비우기 위해 이벤트 수동 호출
                cbMajorCategory_SelectedIndexChanged(cbMajorCategory, EventArgs.Empty);
            }
        }

        // DGV 스타일/컬럼 설정
        private void SetupDataGridView()
        {
            // Builds the fifteen bound columns by hand and creates _inputData. It must run before
            // anything reads or clears _inputData.
            if (dgvWastewaterInput == null) return;

            // Without this, the grid would add a column for every view-model property alongside
            // these.
            dgvWastewaterInput.AutoGenerateColumns = false;
            // There is no placeholder row for user entry. Rows come only from loading or from
            // btnAddNewRow_Click.
            dgvWastewaterInput.AllowUserToAddRows = false;
            dgvWastewaterInput.AllowUserToDeleteRows = false;

            // 열 헤더 스타일을 수정하여 선택해도 항상 동일한 색상을 유지하도록 설정
            dgvWastewaterInput.EnableHeadersVisualStyles = false;
            // With visual styles off, the header keeps its back color when its column is selected.
            dgvWastewaterInput.ColumnHeadersDefaultCellStyle.SelectionBackColor = dgvWastewaterInput.ColumnHeadersDefaultCellStyle.BackColor;

            dgvWastewaterInput.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Columns are cleared first, so any columns already on the grid are replaced.
            dgvWastewaterInput.Columns.Clear();

            // 1. 삭제 체크박스
            var colCheck = new DataGridViewCheckBoxColumn
            {
                HeaderText = "",
                Name = "DeleteMarkCol",
                DataPropertyName = "IsSelectedForDeletion",
                Width = 30,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter }
            };
            // The only editable column besides Note. Its IsSelectedForDeletion value marks rows
            // for btnDeleteCheckedRows_Click. Code elsewhere uses Cells[0], which is this column,
            // as the current cell.
            dgvWastewaterInput.Columns.Add(colCheck);

            // 2. 층구분 (FloorType)
            var colFloorType = new DataGridViewTextBoxColumn
            {
                HeaderText = "구분",
                Name = "FloorTypeCol",
                DataPropertyName = "FloorType",
                Width = 50,
                ReadOnly = true,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Floor type and level are read-only in the grid and change only through
            // btnApplyToRow_Click.
            dgvWastewaterInput.Columns.Add(colFloorType);

            // 3. 층수 (LevelType)
            var colLevelType = new DataGridViewTextBoxColumn
            {
                HeaderText = "층",
                Name = "LevelTypeCol",
                DataPropertyName = "LevelType",
                Width = 50,
                ReadOnly = true,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvWastewaterInput.Columns.Add(colLevelType);

            // 4. 소분류 용도
            var colMinorUse = new DataGridViewTextBoxColumn
            {
                HeaderText = "건축물 용도",
                Name = "MinorUseCol",
                DataPropertyName = "MinorUse",
                ReadOnly = true,
                Width = 200,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter }, // <--- 중앙 정렬
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvWastewaterInput.Columns.Add(colMinorUse);

            // 5. 바닥 면적 (A)
            var colArea = new DataGridViewTextBoxColumn
            {
                HeaderText = "면적 A(㎡)",
                Name = "FloorAreaA",
                DataPropertyName = "FloorAreaA",
                Width = 70,
                ReadOnly = true, // ⬅️ 읽기 전용으로 설정
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // The measurement columns are read-only. Their values are entered in the text boxes
            // above the grid and copied in by btnApplyToRow_Click.
            dgvWastewaterInput.Columns.Add(colArea);

            // 6. 거실 개수 (R)
            var colRoom = new DataGridViewTextBoxColumn
            {
                HeaderText = "거실 R(개)",
                Name = "RoomCountR",
                DataPropertyName = "RoomCountR",
                Width = 70,
                ReadOnly = true, // ⬅️ 읽기 전용으로 설정
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvWastewaterInput.Columns.Add(colRoom);

            // 7. 정원 (P)
            var colCapacity = new DataGridViewTextBoxColumn
            {
                HeaderText = "정원 P(인)",
                Name = "CapacityP",
                DataPropertyName = "CapacityP",
                Width = 70,
                ReadOnly = true, // ⬅️ 읽기 전용으로 설정
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvWastewaterInput.Columns.Add(colCapacity);

            // 8. 급식 인원
            var colKitchenPerson = new DataGridViewTextBoxColumn
            {
                HeaderText = "급식 인원",
                Name = "KitchenPerson",
                DataPropertyName = "KitchenPerson",
                Width = 70,
                ReadOnly = true, // ⬅️ 읽기 전용으로 설정
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvWastewaterInput.Columns.Add(colKitchenPerson);

            // 9. 급식 횟수
            var colKitchenMeals = new DataGridViewTextBoxColumn
            {
                HeaderText = "급식 횟수",
                Name = "KitchenMeals",
                DataPropertyName = "KitchenMeals",
                Width = 70,
                ReadOnly = true, // ⬅️ 읽기 전용으로 설정
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvWastewaterInput.Columns.Add(colKitchenMeals);

            // 10. 계산 결과: N
            var colN = new DataGridViewTextBoxColumn
            {
                HeaderText = "N (인)",
                Name = "CalculatedN",
                DataPropertyName = "CalculatedN",
                ReadOnly = true,
                Width = 70,
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter, Format = "F2" },
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // F2 shows two decimals, so 7.5 persons display as 7.50.
            dgvWastewaterInput.Columns.Add(colN);

            // 11. 계산 결과: Q (일 처리 이용 단위 용량)
            var colQ = new DataGridViewTextBoxColumn
            {
                HeaderText = "Q (m³/일)",
                Name = "CalculatedQ",
                DataPropertyName = "CalculatedQ",
                ReadOnly = true,
                Width = 70,
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter, Format = "F3" },
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Daily volume in m³ with three decimals. RecalculateTotals multiplies it by 1000 to
            // get litres for the BOD average.
            dgvWastewaterInput.Columns.Add(colQ);


            // 12. 계산 결과: BOD (C)
            var colBOD = new DataGridViewTextBoxColumn
            {
                HeaderText = "BOD(mg/L)",
                Name = "CalculatedC",
                DataPropertyName = "CalculatedC",
                ReadOnly = true,
                Width = 72,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Shows the integer BOD concentration without a format string.
            dgvWastewaterInput.Columns.Add(colBOD);

            // 13. 정화조 인원 산정식
            var colNFormula = new DataGridViewTextBoxColumn
            {
                HeaderText = "정화조 인원산정식",
                Name = "NFormulaCol",
                DataPropertyName = "NFormulaDisplay",
                ReadOnly = true,
                Width = 150,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Display text only, filled when a row is loaded or applied.
            dgvWastewaterInput.Columns.Add(colNFormula);

            // 14. 1일 오수량 산정식
            var colQQty = new DataGridViewTextBoxColumn
            {
                HeaderText = "Q 기준 (L/단위·일)",
                Name = "WastewaterQtyCol",
                DataPropertyName = "WastewaterQtyDisplay",
                ReadOnly = true,
                Width = 130,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvWastewaterInput.Columns.Add(colQQty);

            // 15. 비고
            var colNote = new DataGridViewTextBoxColumn
            {
                HeaderText = "비고",
                Name = "NoteCol",
                DataPropertyName = "Note",
                ReadOnly = false,
                Width = 150,
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleLeft }, // 비고는 왼쪽 정렬 유지
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Edits here go straight into the view model's Note. They bypass btnApplyToRow_Click
            // and the rule text it adds.
            dgvWastewaterInput.Columns.Add(colNote);


            // 데이터 바인딩 설정
            _inputData = new BindingList<WastewaterInputViewModel>();
            // The grid binds to this one BindingList for the life of the form. Later code clears
            // and refills it rather than replacing it.
            dgvWastewaterInput.DataSource = _inputData;

            // Handles conversion failures in the editable cells.
            dgvWastewaterInput.DataError += DgvWastewaterInput_DataError;
            // Fires after each binding reset, including every ResetBindings on _inputData.
            dgvWastewaterInput.DataBindingComplete += DgvWastewaterInput_DataBindingComplete;
        }

        // 바인딩 완료 후 첫 번째 행 선택
        private void DgvWastewaterInput_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Every binding reset, such as ResetBindings on _inputData, moves the selection back
            // to row 0 here. This is why btnAddNewRow_Click and btnApplyToRow_Click select their
            // own row again afterwards.
            if (dgvWastewaterInput.Rows.Count > 0)
            {
                // 데이터 로드/초기화 후 첫 번째 행을 명시적으로 선택하여 OnSelectionChanged 발생 유도
                try
                {
                    dgvWastewaterInput.Rows[0].Selected = true;
                    dgvWastewaterInput.CurrentCell = dgvWastewaterInput.Rows[0].Cells[0];
                }
                catch { /* 초기화 중 오류 방지 */ }
            }
        }


        // 설명 텍스트가 붙은 숫자 문자열을 double로 변환
        private double? ParseDouble(string text)
        {
            // Reads the leading number of texts such as the runoff combo items. '0.95 (상업지역/도심지역)'
            // splits at the space and gives 0.95. '12(a)' splits at the parenthesis and gives 12.
            // '1,234.5' has neither and parses to 1234.5. 'abc' gives null, and so do empty and
            // whitespace text.
            if (string.IsNullOrWhiteSpace(text))
            {
                // 비어 있으면 null 반환
                return null;
            }

            // 1. 공백 또는 괄호 시작 인덱스 찾기 (설명 텍스트 시작점)
            int spaceIndex = text.IndexOf(' ');
            // A separator at position 0 is ignored, so ' 0.5 (x)' splits at the parenthesis and
            // trims to 0.5.
            int parenIndex = text.IndexOf('(');

            int splitIndex = -1;

            // 공백과 괄호 중 먼저 나오는 인덱스를 찾습니다 (숫자 값만 추출하기 위해).
            if (spaceIndex > 0 && (parenIndex == -1 || spaceIndex < parenIndex))
            {
                splitIndex = spaceIndex;
            }
            else if (parenIndex > 0)
            {
                splitIndex = parenIndex;
            }

            // 2. 설명 텍스트 제거 후 숫자 부분만 분리
            string cleanText;
            // When the text begins with '(', no split happens, and NumberStyles.Any reads
            // parentheses as a sign. '(5)' therefore returns -5, which ValidateRequiredInputs then
            // rejects as not positive.
            if (splitIndex > 0)
            {
                // 공백 또는 괄호 전까지의 숫자 부분만 사용
                cleanText = text.Substring(0, splitIndex).Trim();
            }
            else
            {
                // 구분 문자가 없으면 전체 텍스트 사용
                cleanText = text.Trim();
            }

            // 3. 숫자로 변환 시도
            if (double.TryParse(cleanText, NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
            {
                // Parsing uses the invariant culture, so '.' is the decimal point whatever the
                // user's regional settings.
                return result; // 성공적으로 파싱되면 double 값 반환
            }

            // 4. 모든 시도 실패 시 null 반환
            return null;
        }

        // 분류 선택 변경 시 소분류 목록 갱신
        private void cbMajorCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reads the selected pair and the current search text, then rebuilds the use list from
            // them. With nothing selected, both keys stay null and the use list is emptied.
            if (cbMinorUse == null) return;

            // 1. 선택된 분류와 중분류 문자열 추출
            string selectedMajor = null;
            string selectedMiddle = null;

            // Trimmed as in txtMinorUseFilter_Input_TextChanged, so both lists filter with the
            // same text.
            string filterText = txtMinorUseFilter_Input.Text.Trim(); // 소분류 필터 텍스트 추가

            if (cbMajorCategory.SelectedItem != null)
            {
                // 💡 익명 타입 항목이므로 동적 타입으로 멤버에 접근합니다.
                dynamic selectedGroup = cbMajorCategory.SelectedItem;

                // dynamic can read the anonymous type's members because the combo items were
                // created in this same assembly.
                selectedMajor = selectedGroup.MajorUseKey;
                selectedMiddle = selectedGroup.MiddleUseKey;
            }

            // 2. UI 업데이트 함수 호출
            UpdateMinorCategoryList(selectedMajor, selectedMiddle, filterText);
        }

        // 소분류 선택 변경 시 입력 컨트롤 상태 갱신
        private void cbMinorUse_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While cbMinorUse is bound to criteria, SelectedItem is a WastewaterCriteria. It is
            // null when the list is empty, unbound or has nothing selected, and null clears the
            // inputs.
            var selectedCriteria = cbMinorUse.SelectedItem as WastewaterCriteria;

            if (selectedCriteria != null)
            {
                UpdateInputControlsVisibility(selectedCriteria);
            }
            else
            {
                UpdateInputControlsVisibility(null);
            }
        }

        // 입력 컨트롤 활성화 및 비고(산정 기준) 표시 업데이트
        private void UpdateInputControlsVisibility(WastewaterCriteria criteria)
        {
            // Decides which of the area, room, capacity and kitchen inputs apply to the chosen
            // criterion, mostly by exact MinorUse name. It also builds the guidance shown in
            // lblNote, with the N notes first and the Q rules after them.
            bool isAreaEnabled = false;
            bool isRoomEnabled = false;
            bool isCapacityEnabled = false;
            bool isKitchenEnabled = false;

            // 오수량(Q) 산정 기준 설명
            List<string> rules = new List<string>();

            // 정화조 인원(N) 산정 기준 설명
            List<string> processedNote = new List<string>();

            // 신규 초기화
            if (criteria == null)
            {
                // Only this null path goes through SetInputControlsEnabled, which clears the text
                // of disabled boxes. The path below only disables boxes and keeps their text,
                // which btnApplyToRow_Click still parses.
                SetInputControlsEnabled(isAreaEnabled, isRoomEnabled, isCapacityEnabled, isKitchenEnabled);

                lblNote.Text = " ";
                return;
            }

            // 💡 MinorUse(건축물 용도)를 기준으로 입력 가능 항목 결정
            // MinorUse 문자열을 기준으로 UI를 정확히 제어하기 위해 Switch 문을 사용합니다.
            if (criteria != null)
            {
                string minorUse = criteria.MinorUse ?? string.Empty;

                // An area-based criterion with no NFormula skips the switch. Every measurement
                // flag stays false, only floor type and level stay enabled, and lblNote ends up
                // blank.
                if (!criteria.IsAreaBasedQ || criteria.NFormula != null)
                {
                    // Names are matched exactly, including case and spaces. A name not listed
                    // falls to default, which reads the NFormula text instead.
                    switch (minorUse)
                    {
                        // Detached and multi-household dwellings take both floor area and room
                        // count, and get the rural 170 L/person Q rule.
                        case "단독주택":
                        case "단독주택(읍면)":
                        case "다가구주택":
                        case "다가구주택(읍면)":
                        case "공관":
                        case "공관(읍면)":

                            isAreaEnabled = true;
                            isRoomEnabled = true;
                            rules.Add("읍·면지역의 1일 오수 발생량은 170 L/인을 적용한다.");
                            break;

                        case "농업인 주택":
                            isAreaEnabled = true;
                            isRoomEnabled = true;
                            break;

                        // Same inputs as the dwellings above, but with a different Q rule.
                        case "다중주택(개별취사시설 없음)":
                            isAreaEnabled = true;
                            isRoomEnabled = true;
                            rules.Add("개별취사시설이 있을 경우 단독주택 용도를 적용한다.");
                            break;

                        case "아파트":
                        case "아파트(읍면)":
                        case "연립주택":
                        case "연립주택(읍면)":
                        case "다세대주택":
                        case "다세대주택(읍면)":

                            isAreaEnabled = true;
                            isRoomEnabled = true;
                            rules.Add("읍·면지역의 1일 오수 발생량은 170 L/인을 적용한다.");
                            // Apartment-type uses add a rule to both the Q section and the N
                            // section.
                            processedNote.Add("1호가 1거실로 구성되어 있을때는 2인으로 한다.");

                            break;

                        // The '(면적)' variants take area only. The matching '(정원)' variants below
                        // also enable capacity.
                        case "기숙사(면적)":
                        case "고시원(면적)":

                            isAreaEnabled = true;
                            rules.Add("개별취사시설이 있을 경우 단독주택 용도를 적용한다.");
                            break;

                        // Capacity-based variants enable capacity alongside area and always add
                        // the same N note.
                        case "기숙사(정원)":
                        case "고시원(정원)":

                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        // Cases that only enable area add no text. With neither list filled,
                        // lblNote ends up blank.
                        case "공연장":
                        case "극장":
                        case "영화관":
                        case "연예장":
                        case "음악당":
                        case "서커스장":
                        case "비디오물감상실":
                        case "비디오물소극장":

                            isAreaEnabled = true;
                            break;

                        case "예식장":
                        case "공회당":
                        case "회의장":
                        case "장례식장":

                            isAreaEnabled = true;
                            break;

                        case "마권장외발매소":
                        case "마권전화투표소":

                            isAreaEnabled = true;
                            break;

                        case "교회":
                        case "성당":
                        case "사찰":
                        case "제실(祭室)":
                        case "사당":

                            isAreaEnabled = true;
                            break;

                        case "기도원(면적)":
                        case "수도원(면적)":
                        case "수녀원(면적)":

                            isAreaEnabled = true;
                            break;

                        case "기도원(정원)":
                        case "수도원(정원)":
                        case "수녀원(정원)":

                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "경마장":
                        case "경륜장":
                        case "경정장":
                        case "자동차 경기장":
                        case "체육관":
                        case "운동장":

                            isAreaEnabled = true;
                            break;

                        case "박물관":
                        case "미술관":
                        case "과학관":
                        case "문화관":
                        case "체험관":
                        case "기념관":
                        case "산업전시장":
                        case "박람회장":
                        case "모델하우스":

                            isAreaEnabled = true;
                            break;

                        case "동물원":
                        case "식물원":
                        case "수족관":

                            isAreaEnabled = true;
                            break;

                        // All retail uses share one Q rule about meat and fish shops.
                        case "도매시장":
                        case "마을공동구판장":
                        case "소매시장":
                        case "표구점":
                        case "소매점":
                        case "사진관":
                        case "의약품판매소":
                        case "도료류판매소":
                        case "서점":
                        case "장의사":
                        case "총포판매소":
                        case "애완동물점":
                        case "가축시장":
                        case "자동차영업소":
                        case "의료기기판매소":

                            isAreaEnabled = true;
                            rules.Add("육류, 어류점의 바닥면적 합계가 연면적의 20% 이상을 차지할 경우에 오수발생량은 5L/㎡·일, BOD농도는 50 ㎎/L을 가산한다.");
                            break;

                        case "노래연습장":

                            isAreaEnabled = true;
                            break;

                        case "기원":

                            isAreaEnabled = true;
                            break;
                        case "이용원":
                        case "미용원":
                        case "동물미용원":

                            isAreaEnabled = true;
                            break;

                        case "세탁소":

                            isAreaEnabled = true;
                            rules.Add("영업용 세탁 오수를 오수처리시설에 연계 처리할 경우에는 시설별 설치용량을 1일 오수 발생량에 추가한다.");
                            break;

                        case "목욕장":

                            isAreaEnabled = true;
                            break;

                        case "안마시술소":
                        case "안마원":

                            isAreaEnabled = true;
                            break;

                        case "찜질방":

                            isAreaEnabled = true;
                            rules.Add("목욕장이 있는 경우 목욕장에 대한 오수는 별도 산정한다.");
                            break;

                        case "청소년게임제공업소":
                        case "복합유통게임제공업소":
                        case "인터넷컴퓨터게임시설제공업소":

                            isAreaEnabled = true;
                            break;

                        case "대형마트":
                        case "백화점":
                        case "쇼핑센터":
                        case "복합쇼핑몰":

                            isAreaEnabled = true;
                            rules.Add("매장면적 합계가 3천㎡ 이상인 경우에 한한다.");
                            break;

                        case "여객자동차터미널":
                        case "철도시설":
                        case "공항시설":
                        case "항만시설":

                            isAreaEnabled = true;
                            break;

                        case "즉석판매제조·가공식품점":
                        case "배달전문점":

                            isAreaEnabled = true;
                            rules.Add("배달전문점(배달판매,포장판매) 내, 고객식사공간이 있을 경우 휴게음식점 또는 일반음식점 용도를 적용한다.");
                            break;

                        // The Q rule text contains a '\n', so it spans two lines in lblNote even
                        // though it is a single list entry.
                        case "휴게음식점":
                            isAreaEnabled = true;
                            rules.Add("일반음식점의 메뉴를 판매하는 경우 일반음식점 용도를 적용한다.\n옥외영업장이 있는 경우 옥외영업장의 신고면적을 추가하여 적용한다.");
                            processedNote.Add("옥외영업장이 있는 경우 옥외영업장의 신고면적을 추가하여 적용한다.");
                            break;

                        case "일반음식점(중식)":
                        case "일반음식점(한식)":
                        case "일반음식점(분식점)":
                        case "일반음식점(일식)":
                        case "일반음식점(호프)":
                        case "일반음식점(주점)":
                        case "일반음식점(뷔폐)":
                        case "일반음식점(서양식)":
                            isAreaEnabled = true;
                            rules.Add("옥외영업장이 있는 경우 옥외영업장의 신고면적을 추가하여 적용한다.");
                            processedNote.Add("옥외영업장이 있는 경우 옥외영업장의 신고면적을 추가하여 적용한다.");
                            break;

                        // The only listed case that enables the kitchen inputs, together with area
                        // and capacity. The default branch never enables them.
                        case "부대급식시설":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            isKitchenEnabled = true;
                            rules.Add("1일에 제공되는 끼니수가 1식이 추가될 경우 15L/인을 추가로 가산한다.");
                            break;

                        // Every hospital variant shares one Q rule about laundry.
                        case "종합병원":
                        case "병원(급식시설 있음)":
                        case "병원(급식시설 없음)":
                        case "치과병원(급식시설 있음)":
                        case "치과병원(급식시설 없음)":
                        case "한방병원(급식시설 있음)":
                        case "한방병원(급식시설 없음)":
                        case "정신병원(급식시설 있음)":
                        case "정신병원(급식시설 없음)":
                        case "요양병원(급식시설 있음)":
                        case "요양병원(급식시설 없음)":
                        case "격리병원(급식시설 있음)":
                        case "격리병원(급식시설 없음)":
                        case "전염병원(급식시설 있음)":
                        case "전염병원(급식시설 없음)":
                        case "마약진료소(급식시설 있음)":
                        case "마약진료소(급식시설 없음)":

                            isAreaEnabled = true;
                            rules.Add("세탁 시설이 있는 경우 오수량은 별도 가산한다.");
                            break;

                        case "의원(입원시설 있음)":
                        case "치과의원(입원시설 있음)":
                        case "한의원(입원시설 있음)":
                        case "침술원(입원시설 있음)":
                        case "접골원(입원시설 있음)":
                        case "조산원(입원시설 있음)":

                            isAreaEnabled = true;
                            rules.Add("입원시설 있는 경우에 적용한다.");
                            processedNote.Add("입원시설 있는 경우에 적용한다.");
                            break;

                        case "의원(입원시설 없음)":
                        case "치과의원(입원시설 없음)":
                        case "한의원(입원시설 없음)":
                        case "침술원(입원시설 없음)":
                        case "접골원(입원시설 없음)":
                        case "조산원(입원시설 없음)":

                            isAreaEnabled = true;
                            rules.Add("입원시설 없는 경우에 적용한다.");
                            processedNote.Add("입원시설 없는 경우에 적용한다.");
                            break;

                        case "산후조리원":

                            isAreaEnabled = true;
                            rules.Add("세탁시설이 있는 경우 오수량은 별도 가산한다.");
                            break;

                        case "동물병원":
                        case "인공수정센터":

                            isAreaEnabled = true;
                            break;

                        case "초등학교(면적)":
                        case "유치원(면적)":
                        case "보육시설(면적)":
                        case "아동복지시설(면적)":
                        case "어린이집(면적)":

                            isAreaEnabled = true;
                            break;

                        case "초등학교(정원)":
                        case "유치원(정원)":
                        case "보육시설(정원)":
                        case "아동복지시설(정원)":
                        case "어린이집(정원)":

                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "중학교(주간,면적)":
                        case "중학교(주·야간,면적)":
                        case "고등학교(주간,면적)":
                        case "고등학교(주·야간,면적)":
                        case "대학(주간,면적)":
                        case "대학(주·야간,면적)":
                        case "대학교(주간,면적)":
                        case "대학교(주·야간,면적)":
                        case "교육원(주간,면적)":
                        case "교육원(주·야간,면적)":
                        case "전문대학(주간,면적)":
                        case "전문대학(주·야간,면적)":
                        case "직업훈련소(주간,면적)":
                        case "직업훈련소(주·야간,면적)":
                        case "연구소(면적)":
                        case "시험소(면적)":
                        case "동물검역소(면적)":
                        case "계측계량소(면적)":
                            isAreaEnabled = true;
                            break;

                        case "중학교(주간,정원)":
                        case "중학교(주·야간,정원)":
                        case "고등학교(주간,정원)":
                        case "고등학교(주·야간,정원)":
                        case "대학(주간,정원)":
                        case "대학(주·야간,정원)":
                        case "대학교(주간,정원)":
                        case "대학교(주·야간,정원)":
                        case "교육원(주간,정원)":
                        case "교육원(주·야간,정원)":
                        case "전문대학(주간,정원)":
                        case "전문대학(주·야간,정원)":
                        case "직업훈련소(주간,정원)":
                        case "직업훈련소(주·야간,정원)":
                        case "연구소(정원)":
                        case "시험소(정원)":
                        case "동물검역소(정원)":
                        case "계측계량소(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "공공도서관":
                        case "독서실":
                        case "도서관":
                        case "학원":
                        case "교습소":
                            isAreaEnabled = true;
                            break;

                        case "고아원(면적)":
                        case "일시보호시설(면적)":
                        case "보호치료시설(면적)":
                        case "자립지원시설(면적)":
                        case "노인복지시설(면적)":
                        case "연수원(면적)":
                        case "청소년 수련원(면적)":
                        case "사회복지시설(면적)":
                        case "근로복지시설(면적)":
                            isAreaEnabled = true;
                            break;
                        case "고아원(정원)":
                        case "일시보호시설(정원)":
                        case "보호치료시설(정원)":
                        case "자립지원시설(정원)":
                        case "노인복지시설(정원)":
                        case "연수원(정원)":
                        case "청소년 수련원(정원)":
                        case "사회복지시설(정원)":
                        case "근로복지시설(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "유스호스텔(면적)":
                            isAreaEnabled = true;
                            break;

                        case "유스호스텔(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "탁구장":
                        case "당구장":
                        case "체육도장":
                        case "헬스장":
                        case "체력단련장":
                        case "에어로빅장":
                        case "볼링장":
                        case "사격장":
                        case "라켓볼장":
                        case "스쿼시장":
                        case "롤러스케이트장":
                        case "썰매장":
                        case "수영장":
                        case "놀이형시설":
                        case "골프연습장":
                        case "스크린골프연습장":
                        case "실내테니스장":
                        case "골프장":
                        case "물놀이형시설":
                            isAreaEnabled = true;
                            rules.Add("샤워시설이 있는 경우 별도(목욕장 용도)로 산정한다.");
                            break;

                        case "실내·외낚시터":
                            isAreaEnabled = true;
                            rules.Add("실외낚시터의 경우 낚시터 부속용도외 부대시설(펜션,카페 등)에 대해 각 용도별로 적용하여 산정한다.");
                            break;

                        case "실외테니스장(야간조명 있음)":
                        case "실외테니스장(야간조명 없음)":
                        case "게이트볼장(야간조명 있음)":
                        case "게이트볼장(야간조명 없음)":
                            isAreaEnabled = true;
                            rules.Add("실외테니스장과 게이트볼장은 실외 운동시설의 면적을 포함하여 산정한다.");
                            break;

                        case "사무소":
                        case "결혼상담소":
                        case "소개업소":
                        case "출판사":
                        case "신문사":
                        case "금융업소":
                            isAreaEnabled = true;
                            break;

                        case "오피스텔":
                            isAreaEnabled = true;
                            rules.Add("주거시설과 업무시설의 구분이 분명한 경우 각각 공동주택(아파트)과 사무소 용도를 적용한다.");
                            processedNote.Add("주거시설과 업무시설의 구분이 분명한 경우 각각 공동주택(아파트)과 사무소 용도를 적용한다.");
                            break;

                        case "외국공관":
                        case "공공청사":
                        case "지역자치센터":
                        case "파출소":
                        case "지구대":
                        case "소방서":
                        case "우체국":
                        case "방송국":
                        case "전신전화국":
                        case "건강보험공단사무소":
                            isAreaEnabled = true;
                            break;

                        case "보건소(입원시설 있음)":
                            isAreaEnabled = true;
                            rules.Add("입원시설이 있는 경우에 적용한다.");
                            processedNote.Add("입원시설이 있는 경우에 적용한다.");
                            break;

                        case "보건소(입원시설 없음)":
                            isAreaEnabled = true;
                            rules.Add("입원시설이 없는 경우에 적용한다.");
                            processedNote.Add("입원시설이 없는 경우에 적용한다.");
                            break;

                        case "일반숙박시설(면적,취사시설 없음)":
                        case "관광숙박시설(면적,취사시설 없음)":
                        case "생활숙박시설(면적,취사시설 없음)":
                        case "다중생활시설(면적,취사시설 없음)":
                            isAreaEnabled = true;
                            rules.Add("취사시설이 없는 경우에 적용한다.");
                            processedNote.Add("취사시설이 없는 경우에 적용한다.");
                            break;

                        case "일반숙박시설(면적,취사시설 있음)":
                        case "관광숙박시설(면적,취사시설 있음)":
                        case "생활숙박시설(면적,취사시설 있음)":
                        case "다중생활시설(면적,취사시설 있음)":
                            isAreaEnabled = true;
                            rules.Add("취사시설이 있는 경우에 적용한다.");
                            processedNote.Add("취사시설이 있는 경우에 적용한다.");
                            break;

                        case "일반숙박시설(정원,취사시설 있음)":
                        case "관광숙박시설(정원,취사시설 있음)":
                        case "생활숙박시설(정원,취사시설 있음)":
                        case "다중생활시설(정원,취사시설 있음)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            rules.Add("취사시설이 있는 경우에 적용한다.");
                            // One N entry carries two notes separated by '\n', so it shows as two
                            // lines under the N heading.
                            processedNote.Add("정원이 명확한 경우\n취사시설이 있는 경우에 적용한다.");
                            break;
                        case "관광펜션":
                            isAreaEnabled = true;
                            break;

                        case "농어촌민박시설":
                            isAreaEnabled = true;
                            rules.Add("주거전용 면적이 100m²이하인 주택이면서 객실이 2실 이하인 경우 일반숙박시설 용도(취사시설이 있는 경우)를 적용할 수 있다.");
                            processedNote.Add("주거전용 면적이 100m²이하인 주택이면서 객실이 2실 이하인 경우 일반숙박시설 용도(취사시설이 있는 경우)를 적용할 수 있다.");
                            break;

                        case "일반야영장(면적)":
                        case "자동차야영장(면적)":
                        case "글램핑장(면적)":
                        case "고정숙영시설(면적)":
                            isAreaEnabled = true;
                            rules.Add("전체면적 중 야영사이트, 숙박시설, 관리동, 화장실, 샤워실, 대피소, 취사시설 등 오수가 발생하는 시설의 면적만 합산한다.");
                            processedNote.Add("전체면적 중 야영사이트, 숙박시설, 관리동, 화장실, 샤워실, 대피소, 취사시설 등 오수가 발생하는 시설의 면적만 합산한다.");
                            break;

                        case "일반야영장(정원)":
                        case "자동차야영장(정원)":
                        case "글램핑장(정원)":
                        case "고정숙영시설(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            rules.Add("전체면적 중 야영사이트, 숙박시설, 관리동, 화장실, 샤워실, 대피소, 취사시설 등 오수가 발생하는 시설의 면적만 합산한다.");
                            processedNote.Add("정원이 명확한 경우\n전체면적 중 야영사이트, 숙박시설, 관리동, 화장실, 샤워실, 대피소, 취사시설 등 오수가 발생하는 시설의 면적만 합산한다.");
                            break;

                        case "단란주점":
                        case "유흥주점":
                        case "유원시설업의 시설":
                        case "투전기업소":
                        case "카지노영업소":
                        case "무도장":
                        case "무도학원":
                            isAreaEnabled = true;
                            break;

                        case "공장(면적)":
                        case "정비공장(면적)":
                        case "카센터(면적)":
                        case "양식장":
                        case "양어장":
                            isAreaEnabled = true;
                            break;

                        case "공장(정원)":
                        case "정비공장(정원)":
                        case "카센터(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "식품제조·가공업(면적)":
                            isAreaEnabled = true;
                            break;

                        case "식품제조·가공업(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "제조업소(면적)":
                        case "수리점(면적)":
                            isAreaEnabled = true;
                            break;

                        case "제조업소(정원)":
                        case "수리점(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "하수 등 처리시설(면적)":
                        case "고물상(면적)":
                        case "폐기물 재활용시설(면적)":
                        case "폐기물 처분시설(면적)":
                        case "폐기물 감량화 시설(면적)":
                            isAreaEnabled = true;
                            break;

                        case "하수 등 처리시설(정원)":
                        case "고물상(정원)":
                        case "폐기물 재활용시설(정원)":
                        case "폐기물 처분시설(정원)":
                        case "폐기물 감량화 시설(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "주유소":
                        case "액화석유가스 충전소":
                            isAreaEnabled = true;
                            break;

                        case "주차전용건축물":
                        case "주기장":
                            isAreaEnabled = true;
                            rules.Add("전체 면적 중 오수를 발생 시키는 관리사무실, 화장실 등의 면적만 합산한다.\n세차시설에서 발생하는 폐수를 오수처리시설로 유입하여 처리하는 경우 1일 폐수발생량을 별도로 산정한다.");
                            processedNote.Add("전체 면적 중 오수를 발생 시키는 관리사무실, 화장실 등의 면적만 합산한다.");
                            break;

                        case "(자동차)매매장":
                            isAreaEnabled = true;
                            rules.Add("전시 면적 중 오수를 발생 하지 않는 면적은 제외한다.");
                            processedNote.Add("전시 면적 중 오수를 발생 하지 않는 면적은 제외한다.");
                            break;

                        case "보호감호소(면적)":
                        case "구치소(면적)":
                        case "교도소(면적)":
                        case "갱생보호시설(면적)":
                        case "소년원 및 소년분류심사원(면적)":
                        case "국방·군사시설(면적)":
                            isAreaEnabled = true;
                            break;

                        case "보호감호소(정원)":
                        case "구치소(정원)":
                        case "교도소(정원)":
                        case "갱생보호시설(정원)":
                        case "소년원 및 소년분류심사원(정원)":
                        case "국방·군사시설(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "촬영소":
                            isAreaEnabled = true;
                            break;

                        case "군대숙소(면적)":
                            isAreaEnabled = true;
                            break;

                        case "군대숙소(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "공중화장실":
                        case "마을회관":
                        case "마을공동작업소(면적)":
                        case "대피소(면적)":
                        case "지역아동센터(면적)":
                            isAreaEnabled = true;
                            break;

                        case "마을공동작업소(정원)":
                        case "대피소(정원)":
                        case "지역아동센터(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        case "발전소(면적)":
                        case "변전소(면적)":
                        case "가스공급시설(면적)":
                        case "통신용시설(면적)":
                        case "정수장(면적)":
                        case "양수장(면적)":
                            isAreaEnabled = true;
                            break;

                        case "발전소(정원)":
                        case "변전소(정원)":
                        case "가스공급시설(정원)":
                        case "통신용시설(정원)":
                        case "정수장(정원)":
                        case "양수장(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;


                        case "화장시설":
                        case "봉안당":
                        case "야외음악당":
                        case "야외극장":
                        case "관망탑":
                        case "휴게소":
                        case "어린이회관(면적)":
                            isAreaEnabled = true;
                            break;

                        case "어린이회관(정원)":
                            isAreaEnabled = true;
                            isCapacityEnabled = true;
                            processedNote.Add("정원이 명확한 경우");
                            break;

                        // Here the room-count box takes the number of sites, as the N note tells
                        // the user.
                        case "농막":
                            isAreaEnabled = true;
                            isRoomEnabled = true;
                            processedNote.Add("농막의 경우 1개소당 2인으로 산정한다.(농막 개소 R에 입력)");
                            break;

                        // The checks are case-sensitive substring tests on the formula text, and
                        // any uppercase A, R or P anywhere in it counts. For example, an NFormula
                        // 'P*0.5' enables capacity only.
                        default:
                            // 복합 입력 또는 특정 NFormula를 사용하는 건축물에 대한 예외 처리
                            if (criteria.NFormula != null && criteria.NFormula.Contains("A")) isAreaEnabled = true;
                            if (criteria.NFormula != null && criteria.NFormula.Contains("R")) isRoomEnabled = true;
                            if (criteria.NFormula != null && criteria.NFormula.Contains("P")) isCapacityEnabled = true;
                            break;
                        // Case order has no effect in a C# switch. These labels after default are
                        // still matched by name, and default handles only names in no case label.
                        case "부설주차장":
                        case "기계실":
                        case "공조실":
                        case "캐노피":
                        case "기타제외용도":
                            // 기타 항목은 기본적으로 면적 입력
                            isAreaEnabled = true;
                            break;
                    }
                }

                // 컨트롤 활성화/비활성화
                if (cbFloorType != null) cbFloorType.Enabled = true;
                // Floor type and level are enabled for every non-null criterion. The null path
                // leaves them as they were.
                if (txtLevelType_Input != null) txtLevelType_Input.Enabled = true;

                // Each box is checked for null here, unlike in SetInputControlsEnabled.
                if (txtFloorAreaA_Input != null)
                {
                    txtFloorAreaA_Input.Enabled = isAreaEnabled;
                }
                if (txtRoomCountR_Input != null)
                {
                    txtRoomCountR_Input.Enabled = isRoomEnabled;
                }
                if (txtCapacityP_Input != null)
                {
                    txtCapacityP_Input.Enabled = isCapacityEnabled;
                }
                if (txtKitchenPerson_Input != null) txtKitchenPerson_Input.Enabled = isKitchenEnabled;
                if (txtKitchenMeals_Input != null) txtKitchenMeals_Input.Enabled = isKitchenEnabled;

                // 산정 기준 안내 텍스트 처리

                var criteriaRules = new List<string>();

                // 'processedNote' 리스트 (정화조 인원 기준 관련 설명)
                if (processedNote.Any())
                {
                    // N notes come first in lblNote, then the Q rules, each under its own heading.
                    criteriaRules.Add("--- 👤 정화조 인원(N) 산정 기준 ---");
                    criteriaRules.AddRange(processedNote);
                }

                // 'rules' 리스트 (오수량 기준 관련 설명)
                if (rules.Any())
                {
                    criteriaRules.Add("--- 💧 오수량(Q) 산정 기준 ---");
                    criteriaRules.AddRange(rules);
                }

                // 룰과 노트가 없을 경우를 대비하여 최소한의 내용을 추가
                if (!criteriaRules.Any())
                {
                    // An empty entry makes lblNote blank rather than keeping the previous text.
                    criteriaRules.Add("");
                }

                // 리스트를 줄 바꿈 문자(Environment.NewLine)로 합쳐서 lblNote.Text에 할당
                lblNote.Text = string.Join(Environment.NewLine, criteriaRules);
            }
        }

        // 설명: 테이블 셀 클릭을 하면 자동으로 입력폼의 표시가 변경 됨.
        private void DgvWastewaterInput_SelectionChanged(object sender, EventArgs e)
        {

            // 1. DGV에 행이 없으면 함수를 종료합니다.
            if (dgvWastewaterInput.Rows.Count == 0)
            {
                // Fires on every selection change of the grid, including those caused by binding
                // resets. It fills the edit controls from the newly current row.
                return;
            }

            // 2. CurrentRow가 없거나 새 행(New Row)이면 종료합니다.
            if (dgvWastewaterInput.CurrentRow == null || dgvWastewaterInput.CurrentRow.IsNewRow)
            {
                // With AllowUserToAddRows off there is no new row, so only a missing current row
                // stops here.
                return;
            }

            // 3. 현재 선택된 행이 오직 1개일 경우만 처리합니다.
            if (dgvWastewaterInput.SelectedRows.Count == 1)
            {
                // 대상 행 가져오기
                DataGridViewRow currentRow = dgvWastewaterInput.CurrentRow;

                // 4. DataBoundItem을 WastewaterInputViewModel로 캐스팅합니다.
                WastewaterInputViewModel rowData = currentRow.DataBoundItem as WastewaterInputViewModel;

                // With MultiSelect off, at most one row is selected. A cleared selection, as in
                // btnAddNewRow_Click, makes the count 0 and skips this update.
                if (rowData != null)
                {
                    // 5. 컨트롤에 데이터를 표시 
                    DisplayRowDataToControls(rowData);

                }
            }
        }

        /// <summary>
        /// Called only for a null criterion. Besides setting Enabled, it empties every disabled box
        /// so that no stale value is applied to a row.
        /// </summary>
        private void SetInputControlsEnabled(bool area, bool room, bool capacity, bool kitchen)
        {
            txtFloorAreaA_Input.Enabled = area;
            txtRoomCountR_Input.Enabled = room;
            txtCapacityP_Input.Enabled = capacity;
            txtKitchenPerson_Input.Enabled = kitchen;
            txtKitchenMeals_Input.Enabled = kitchen;

            // 꺼지는 컨트롤의 값 초기화 (입력값이 남지 않도록)
            if (!area) txtFloorAreaA_Input.Text = string.Empty;
            if (!room) txtRoomCountR_Input.Text = string.Empty;
            if (!capacity) txtCapacityP_Input.Text = string.Empty;
            if (!kitchen)
            {
                txtKitchenPerson_Input.Text = string.Empty;
                txtKitchenMeals_Input.Text = string.Empty;
            }
        }

        //+-추가버튼 기능: 처리대상 용도 추가
        private void btnAddNewRow_Click(object sender, EventArgs e)
        {
            // Appends an empty view model and makes it the current row, so the next apply writes
            // into it.
            var newViewModel = new WastewaterInputViewModel();
            // The count before adding is the new row's index. For example, three existing rows put
            // the new one at index 3.
            int newRowIndex = _inputData.Count; // 새 행의 예상 인덱스 (현재 목록에서 마지막 인덱스)

            // 추가 중 변경 알림을 일시 중지합니다.
            _inputData.RaiseListChangedEvents = false;
            // The Add and the flag restore are paired by try/finally, so notifications come back
            // on even if Add throws.
            try
            {
                _inputData.Add(newViewModel);
            }
            finally
            {
                _inputData.RaiseListChangedEvents = true;
                // One reset redraws the grid. It also sends the selection to row 0 through
                // DgvWastewaterInput_DataBindingComplete, which the selection below then
                // overrides.
                _inputData.ResetBindings();
            }

            // 항목 추가가 확인된 후 새 행을 명시적으로 선택합니다.
            if (_inputData.Count > 0 && dgvWastewaterInput.Rows.Count > newRowIndex)
            {
                // Clearing first leaves only the new row selected.
                dgvWastewaterInput.ClearSelection();
                dgvWastewaterInput.Rows[newRowIndex].Selected = true;
                // Selecting the new row runs DgvWastewaterInput_SelectionChanged, which shows the
                // empty row in the edit controls.
                dgvWastewaterInput.CurrentCell = dgvWastewaterInput.Rows[newRowIndex].Cells[0];
            }
        }

        // 데이터 바인딩 함수 (UI를 채우는 역할)
        private void DisplayRowDataToControls(WastewaterInputViewModel rowData)
        {
            // 1. 필요한 데이터를 미리 찾아둡니다.
            WastewaterCriteria criteriaItem = _allCriteria.FirstOrDefault(c => string.Equals(c.UseId, rowData.UseId, StringComparison.OrdinalIgnoreCase));

            // 2. 이벤트를 일시 중지하고 복합 분류(Major/Middle) 콤보박스 동기화
            cbMajorCategory.SelectedIndexChanged -= cbMajorCategory_SelectedIndexChanged;

            // Pushes one row into the edit controls. It selects the row's Major/Middle pair with
            // the category handler detached, fills the text boxes and sets input states. It then
            // rebuilds cbMinorUse and selects the row's use. Later state changes go through the
            // non-null path of UpdateInputControlsVisibility, which keeps the text already filled.
            try
            {
                // 2-1. 건축물분류(cbMajorCategory) 콤보박스에 표시할 항목(Item)을 명시적으로 찾음
                if (criteriaItem != null)
                {
                    // _majorMiddleCategories 리스트에서 criteriaItem의 MajorUse 및 MiddleUse와 일치하는 항목 찾기
                    var targetItem = _majorMiddleCategories.Cast<dynamic>().FirstOrDefault(x =>
                        string.Equals(x.MajorUseKey, criteriaItem.MajorUse, StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(x.MiddleUseKey, criteriaItem.MiddleUse, StringComparison.OrdinalIgnoreCase));

                    // SelectedItem takes effect only if an equal pair is in the combo's current
                    // list, which the search may have narrowed.
                    if (targetItem != null)
                    {
                        // 찾은 항목을 선택하여 cbMinorUse 목록을 갱신시킵니다.
                        cbMajorCategory.SelectedItem = targetItem;
                    }
                    else
                    {
                        // Setting -1 with the handler detached leaves cbMinorUse as it was.
                        cbMajorCategory.SelectedIndex = -1;
                    }
                }
                else
                {
                    cbMajorCategory.SelectedIndex = -1;
                }

                // 3. 공통 컨트롤 값 할당
                cbFloorType.Text = rowData.FloorType;                                       //층구분
                txtLevelType_Input.Text = rowData.LevelType; // TextBox.Text는 null을 허용합니다.
                // Two decimals are shown, so 10.456 displays as '10.46', and applying the row
                // again stores 10.46.
                txtFloorAreaA_Input.Text = rowData.FloorAreaA.HasValue ? rowData.FloorAreaA.Value.ToString("F2") : string.Empty;
                txtRoomCountR_Input.Text = rowData.RoomCountR.HasValue ? rowData.RoomCountR.Value.ToString() : string.Empty;
                txtCapacityP_Input.Text = rowData.CapacityP.HasValue ? rowData.CapacityP.Value.ToString() : string.Empty;
                txtKitchenPerson_Input.Text = rowData.KitchenPerson.HasValue ? rowData.KitchenPerson.Value.ToString() : string.Empty;
                txtKitchenMeals_Input.Text = rowData.KitchenMeals.HasValue ? rowData.KitchenMeals.Value.ToString() : string.Empty;

                // The stored note, including any bracketed rule text, goes back into the note box.
                txtNote_Input.Text = rowData.Note ?? string.Empty;

                // 4. 가시성 업데이트 (찾은 criteriaItem 사용)
                UpdateInputControlsVisibility(criteriaItem);
            }
            finally
            {
                // 5. 이벤트 핸들러 재개
                cbMajorCategory.SelectedIndexChanged += cbMajorCategory_SelectedIndexChanged;

                // 6. 소분류(cbMinorUse) 콤보박스 바인딩 및 초기 선택 처리
                // When the search text hides the row's pair, no pair is selected, and the handler
                // empties cbMinorUse, so no other use can be applied to the row.
                if (criteriaItem != null)
                {
                    // The direct call rebuilds cbMinorUse with its first criterion selected and
                    // applies that criterion's input states. The SelectedValue below then switches
                    // to the row's own criterion, which raises SelectedIndexChanged again only
                    // when it differs from the first.
                    cbMajorCategory_SelectedIndexChanged(cbMajorCategory, EventArgs.Empty);

                    if (!string.IsNullOrEmpty(rowData.UseId))
                    {
                        // ValueMember is UseId, so this selects the criterion carrying the row's
                        // id.
                        cbMinorUse.SelectedValue = rowData.UseId;
                    }
                }
            }
        }




        /// <summary>
        /// Copies the edit controls into the current grid row, computes that row, then recomputes
        /// all totals. The grid's SelectionChanged handler is detached throughout, so the resets
        /// and reselections here do not reload the controls. Every exit path attaches it again, and
        /// the finally block reloads the controls once from the stored row.
        /// </summary>
        private void btnApplyToRow_Click(object sender, EventArgs e)
        {
            // === 0. 충돌 방지 핸들러 일시 해제 ===
            // 수정 시 선택 핸들러(DgvWastewaterInput_SelectionChanged)가 실행되어 
            // DisplayRowDataToControls를 트리거하는 것을 방지합니다.
            dgvWastewaterInput.SelectionChanged -= DgvWastewaterInput_SelectionChanged;
            // =====================================

            // 1. DGV의 현재 행 (수정 대상) 포인터 가져오기
            if (dgvWastewaterInput.CurrentRow == null || dgvWastewaterInput.CurrentRow.Index >= _inputData.Count)
            {
                // Also covers a current row whose index lies beyond the list.
                MessageBox.Show("데이터를 적용할 행을 선택해 주세요.", "경고", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                dgvWastewaterInput.SelectionChanged += DgvWastewaterInput_SelectionChanged; // 핸들러 복원
                return;
            }

            // 현재 선택된 행의 인덱스 (리스트에서의 위치)
            int selectedRowIndex = dgvWastewaterInput.CurrentRow.Index;

            // 포커스를 위한 셀 정보 저장 (열의 인덱스를 동적으로 찾지 않고 0으로 설정)
            int columnIndexToSelect = 0;
            // 2. 데이터 검증
            WastewaterCriteria selectedCriteria = cbMinorUse.SelectedItem as WastewaterCriteria;

            // The use comes from cbMinorUse, not from the row, so the row takes whatever use is
            // selected now.
            if (selectedCriteria == null)
            {
                MessageBox.Show("유효한 소분류 용도를 선택해 주세요.", "오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dgvWastewaterInput.SelectionChanged += DgvWastewaterInput_SelectionChanged; // 핸들러 복원
                return;
            }

            // 3. 리스트에서 수정할 행 데이터 객체(rowData)를 직접 가져옴
            WastewaterInputViewModel rowData = _inputData[selectedRowIndex];

            try
            {
                // 4. 건축물 분류 정보 업데이트
                rowData.MinorUse = selectedCriteria.MinorUse;
                rowData.UseId = selectedCriteria.UseId;
                // MiddleUse is not copied to the row. It is looked up again from the criterion by
                // UseId when needed.
                rowData.MajorUse = selectedCriteria.MajorUse;

                // =================================
                //  비고 처리
                // =================================
                string userInputNote = txtNote_Input.Text.Trim();

                // 1. 특별 규칙 설명 추가
                if (selectedCriteria.MiddleUse == "제외용도")
                {
                    // For an excluded use, the note becomes a fixed text and the typed note is
                    // dropped.
                    rowData.Note = "면적에서 제외";
                }
                else
                {
                    string ruleNote = selectedCriteria.SpecialRuleDesc;

                    if (!string.IsNullOrEmpty(ruleNote))
                    {
                        // The rule is appended in brackets: note 'A동' and rule 'R' give 'A동 [R]',
                        // and an empty note gives '[R]'.
                        rowData.Note = string.IsNullOrEmpty(userInputNote) ? $"[{ruleNote}]" : $"{userInputNote} [{ruleNote}]";
                    }
                    else
                    {
                        rowData.Note = userInputNote;
                    }
                }

                // =================================
                //  표시컨트롤 처리
                // =================================

                // Null 체크 및 null을 처리하는 방식으로 데이터 할당 강화
                if (cbFloorType == null) throw new NullReferenceException("cbFloorType 컴포넌트가 초기화되지 않았습니다.");
                // A list item takes priority. Otherwise the typed text is used, which may be any
                // string.
                rowData.FloorType = cbFloorType.SelectedItem?.ToString() ?? cbFloorType.Text;

                if (txtLevelType_Input == null) throw new NullReferenceException("txtLevelType_Input 컴포넌트가 초기화되지 않았습니다.");
                rowData.LevelType = txtLevelType_Input.Text;

                // Parsing uses the current culture, and empty or unreadable text becomes null.
                // Disabled boxes are parsed too, so text left in them is applied.
                rowData.FloorAreaA = double.TryParse(txtFloorAreaA_Input.Text, out var areaA) ? areaA : (double?)null;
                rowData.RoomCountR = int.TryParse(txtRoomCountR_Input.Text, out var roomR) ? roomR : (int?)null;
                rowData.CapacityP = int.TryParse(txtCapacityP_Input.Text, out var capP) ? capP : (int?)null;
                rowData.KitchenPerson = int.TryParse(txtKitchenPerson_Input.Text, out var kitchenP) ? kitchenP : (int?)null;
                rowData.KitchenMeals = int.TryParse(txtKitchenMeals_Input.Text, out var mealsC) ? mealsC : (int?)null;

                // 5. 계산 결과 표시를 위한 문자열 할당
                rowData.NFormulaDisplay = FormulaHelper.FormatForDisplay(selectedCriteria.NFormula) ?? $"N 수식 정보 없음";
                // These texts come straight from the criterion, while LoadProjectData builds them
                // through the engine.
                rowData.WastewaterQtyDisplay = selectedCriteria.DisplayWastewaterQty ?? $"Q 기준 정보 없음";

                // =========================================================================
                // 6. 단일 항목 계산 및 결과 바인딩 (CalculationEngine 사용)
                // =========================================================================

                var currentUserInput = new UserInput
                {
                    UseId = rowData.UseId,
                    FloorAreaA = rowData.FloorAreaA,
                    RoomCountR = rowData.RoomCountR,
                    CapacityP = rowData.CapacityP,
                    KitchenPerson = rowData.KitchenPerson,
                    KitchenMeals = rowData.KitchenMeals,
                    Note = rowData.Note,
                    FloorType = rowData.FloorType,
                    LevelType = rowData.LevelType
                };

                // CalculationEngine의 단일 건물 계산 함수 호출
                var result = _calcEngine.CalculateSingleUse(selectedCriteria, currentUserInput);

                // The row's values are set before RecalculateTotals, which computes this row again
                // together with all others.
                rowData.CalculatedN = result.N;
                rowData.CalculatedQ = result.Q;
                rowData.CalculatedC = result.C;

                // 7. 데이터 그리드 갱신 및 포커스 재설정 (DGV만 갱신)
                dgvWastewaterInput.Refresh();

                // 총계 재계산 및 결과 표시
                RecalculateTotals(); // <-- Refresh() 후에 호출

                // 포커스 지정하여 깜빡임을 방지함.
                if (selectedRowIndex >= 0 && selectedRowIndex < dgvWastewaterInput.Rows.Count)
                {
                    // When RecalculateTotals reset the bindings, the selection moved to row 0.
                    // This puts it back on the edited row.
                    dgvWastewaterInput.CurrentCell = dgvWastewaterInput.Rows[selectedRowIndex].Cells[columnIndexToSelect];
                    dgvWastewaterInput.Rows[selectedRowIndex].Selected = true;
                }

            }
            catch (NullReferenceException ex)
            {
                // Raised by the control checks above. The row keeps the fields already assigned to
                // it.
                MessageBox.Show($"컴포넌트 오류: {ex.Message} (Designer.cs 또는 MainForm.cs 필드 선언을 확인하세요)", "심각한 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // Any other failure, for example from the engine, zeroes the row's results. The
                // use and measurements already copied stay in the row.
                MessageBox.Show($"데이터 적용 및 계산 중 오류 발생: {ex.Message}", "오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // 계산 오류 발생 시 0으로 초기화하여 크래시 방지
                rowData.CalculatedN = 0;
                rowData.CalculatedQ = 0;
                rowData.CalculatedC = 0;

                // 데이터 그리드 갱신 및 포커스 재설정 (DGV만 갱신)
                dgvWastewaterInput.Refresh();

                // 총계 재계산 및 결과 표시
                RecalculateTotals(); // <-- Refresh() 후에 호출

                // 포커스 지정하여 깜빡임을 방지함.
                if (selectedRowIndex >= 0 && selectedRowIndex < dgvWastewaterInput.Rows.Count)
                {
                    dgvWastewaterInput.CurrentCell = dgvWastewaterInput.Rows[selectedRowIndex].Cells[columnIndexToSelect];
                    dgvWastewaterInput.Rows[selectedRowIndex].Selected = true;
                }
            }
            finally
            {
                // === 1. 충돌 방지 핸들러 복원 ===
                // ApplyToRow 작업이 끝났으니, SelectionChanged 핸들러를 다시 연결합니다.
                dgvWastewaterInput.SelectionChanged += DgvWastewaterInput_SelectionChanged;
                // ==============================

                // UI 컨트롤을 명시적으로 재초기화하여 강제 갱신 (적용 후 값 확인을 위해)
                if (selectedRowIndex >= 0 && selectedRowIndex < _inputData.Count)
                {
                    // 최종적으로 _inputData의 값을 기반으로 UI를 다시 바인딩

                    DisplayRowDataToControls(_inputData[selectedRowIndex]);
                }
            }
        }


        // 모든 행을 계산 기준으로 재계산하고 총계 업데이트
        private void RecalculateTotals()
        {
            // "미선택" 항목 확인 및 경고 로직
            var unselectedRows = _inputData
                .Where(r => string.Equals(r.MinorUse, "미선택", StringComparison.OrdinalIgnoreCase))
                .ToList();

            // Recomputes every row that has a UseId from its criterion and sums N, Q and a
            // flow-weighted BOD into _currentCalcResult. If any row's MinorUse is '미선택', ignoring
            // case, it only shows a warning listing those UseIds and returns. Rows, totals and
            // labels then stay unchanged.
            if (unselectedRows.Any())
            {
                string itemNames = string.Join(", ", unselectedRows.Select(r => r.UseId));

                string warningMessage = $"건축물용도 항목이 '미선택'으로 설정되어 있습니다.\n\n{itemNames}\n\n항목을 삭제하거나 내용을 입력해주세요.";
                MessageBox.Show(warningMessage, "⚠️ 필수 입력값 누락", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 정상적인 경우에만 계산 진행
            double totalN = 0;
            double totalQ = 0;
            double totalBODSum = 0;

            // ⬅️ 1. 잠시 이벤트 핸들링을 중지합니다.
            _inputData.RaiseListChangedEvents = false;

            // CalculationResult 개체 초기화
            if (_currentCalcResult == null)
            {
                // Creates a result object when none exists, for example after ClearProjectData or
                // InitializeForNewProject.
                _currentCalcResult = new CalculationResult();
            }

            // ⭐️ 1. N 및 Q 총계 계산 루프 ⭐️
            try
            {
                // Rows without a UseId are left out of the totals. Rows whose UseId has no
                // criterion are summed with the values they already hold.
                foreach (var rowData in _inputData.Where(r => !string.IsNullOrEmpty(r.UseId)))
                {
                    // This lookup ignores case, unlike the one in btnCalculate_Click.
                    var criteria = _allCriteria.FirstOrDefault(c => string.Equals(c.UseId, rowData.UseId, StringComparison.OrdinalIgnoreCase));

                    if (criteria != null)
                    {
                        // Only the measurements are passed. Note, floor type and level do not
                        // enter this calculation.
                        var userInput = new UserInput
                        {
                            UseId = rowData.UseId,
                            FloorAreaA = rowData.FloorAreaA,
                            RoomCountR = rowData.RoomCountR,
                            CapacityP = rowData.CapacityP,
                            KitchenPerson = rowData.KitchenPerson,
                            KitchenMeals = rowData.KitchenMeals
                        };

                        var result = _calcEngine.CalculateSingleUse(criteria, userInput);

                        rowData.CalculatedN = result.N;
                        rowData.CalculatedQ = result.Q;
                        rowData.CalculatedC = result.C;
                    }

                    totalN += rowData.CalculatedN;
                    totalQ += rowData.CalculatedQ;
                    // Converts m³ to litres. Litres times mg/L gives the BOD mass in mg.
                    double rowQuantity_L = rowData.CalculatedQ * 1000;

                    // BOD 가중 평균을 위한 총 BOD량 (단위: mg)
                    totalBODSum += rowQuantity_L * rowData.CalculatedC;
                }
            }
            finally
            {
                // 이벤트 핸들링을 재개하고 UI를 새로고침합니다.
                _inputData.RaiseListChangedEvents = true;
                // Runs even when a row throws, so notifications are never left off. The reset also
                // moves the grid selection to row 0.
                _inputData.ResetBindings();
            }

            // ⭐️ 2. BOD 평균 계산 (리터 단위 오수량으로 통일) ⭐️
            double totalQ_L = 0;
            double averageBod = 0;

            if (totalQ > 0)
            {
                // Q_m3 * 1000으로 계산하여 분모도 단위를 통일합니다.
                totalQ_L = totalQ * 1000;
                // Flow-weighted mean: 2 m³ at 200 mg/L and 3 m³ at 100 mg/L give (2000×200 +
                // 3000×100) / 5000 = 140 mg/L. A zero total Q leaves it at 0.
                averageBod = totalBODSum / totalQ_L;
            }

            // 3. 결과 표시
            // UI에 결과를 표시하고 _currentCalcResult에도 값 할당
            _currentCalcResult.ProjectId = currentProject?.ProjectId ?? 0;
            // ProjectId was taken from currentProject just before this, and is 0 when no project
            // is held.
            _currentCalcResult.TotalN = totalN;
            _currentCalcResult.TotalQ = totalQ;
            // Math.Round rounds halves to even by default, so 140.5 becomes 140 and 141.5 becomes
            // 142.
            _currentCalcResult.AverageBod = (int)Math.Round(averageBod);

            // 결과 표시 메서드 호출 (lblTotalResult)
            DisplayFinalResults(_currentCalcResult);

            // The runoff label is rewritten from currentProject after every recalculation.
            if (currentProject != null && currentProject.CalcRunoffQty.HasValue)
            {
                double idf = currentProject.CalcRunoffQty.Value;
                double daily_m3 = idf * 86400;
                string displayText = $"💧초당: {idf:N6} m³/s\r\n\r\n💧일당: {daily_m3:N2} m³/day";
                lblRunoffResult.Text = displayText;
            }
            else
            {
                lblRunoffResult.Text = "💧초당: 0.000000 m³/s\r\n\r\n💧일당: 0.00 m³/day";
            }
        }

        // 설명: 전체 데이터 체크 된 항목 삭제 함수
        private void btnDeleteCheckedRows_Click(object sender, EventArgs e)
        {
            // Removes the rows whose delete checkbox is ticked, after a confirmation. Totals and
            // _isDataModified are not updated here.
            var rowsToDelete = _inputData.Where(r => r.IsSelectedForDeletion).ToList();
            if (!rowsToDelete.Any())
            {
                MessageBox.Show("삭제할 행의 체크박스(삭제)를 선택해 주세요.", "경고", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (MessageBox.Show($"선택된 {rowsToDelete.Count}개의 행을 정말 삭제하시겠습니까?", "삭제 확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                foreach (var row in rowsToDelete)
                {
                    // Each Remove notifies the grid, so the rows disappear one at a time.
                    _inputData.Remove(row);
                }

                MessageBox.Show("선택된 행이 삭제되었습니다.", "완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        // 설명: [계산] 버튼 클릭 시 모든 행 계산 함수
        private void btnCalculate_Click(object sender, EventArgs e)
        {
            // Computes every row with a UseId, warns when the grid's area sum differs from the
            // total floor area, and shows the new N and Q totals. Unlike RecalculateTotals, it
            // does not stop on '미선택' rows, does not touch AverageBod, and matches UseId with ==.
            dgvWastewaterInput.EndEdit(); // 현재 편집 중인 셀 강제 확정

            double totalN = 0;
            double totalQ = 0;

            // 💡 대상 선정: UseId가 있는 항목만 계산
            var validRows = _inputData.Where(r => !string.IsNullOrEmpty(r.UseId));

            // =========================================================
            // 1차 검증: 계산 대상 존재 확인
            // =========================================================
            if (!validRows.Any())
            {
                // validRows is a deferred query. Any enumerates _inputData here, and Sum and the
                // loop below enumerate it again.
                MessageBox.Show("계산할 건축물 용도를 선택한 행이 없습니다. 각 행에서 용도를 선택해 주세요.", "경고", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // =========================================================
            // 2차 검증: 면적 합계 불일치 경고 (양방향 검증)
            // =========================================================
            // 💡 전체 연면적 텍스트 상자의 값 가져오기 (숫자가 아니면 null)
            double? totalAreaProjectInput = double.TryParse(txtTotalFloorArea_Input.Text, out double totalAreaParsed) ? totalAreaParsed : (double?)null;

            // 💡 그리드 뷰에 입력된 면적 총합 계산 (null 허용하지 않도록 0으로 처리)
            double totalAreaGrid = validRows.Sum(r => r.FloorAreaA ?? 0);

            // 오차 허용 범위 (0.001 m²) 내에서 불일치 확인
            if (totalAreaProjectInput.HasValue && Math.Abs(totalAreaGrid - totalAreaProjectInput.Value) > 0.001)
            {
                // Reached only when the total floor area parses in the current culture and differs
                // by more than 0.001 m² from the grid sum, for example 1000 against 999.5. An
                // empty or unreadable total skips the check.
                string message = "경고: 전체 연면적 입력값과 그리드에 입력된 면적의 합이 일치하지 않습니다.\n\n" +
                                 $"전체 연면적 입력값: {totalAreaProjectInput.Value:N2} m²\n" +
                                 $"그리드 면적 합계: {totalAreaGrid:N2} m²\n\n" +
                                 "계산을 계속하시겠습니까? (권장: 아니요를 선택하여 데이터를 수정하세요)";

                var result = MessageBox.Show(message, "면적 불일치 경고", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (result == DialogResult.No)
                {
                    return; // 사용자가 '아니오'를 선택하면 계산 중지
                }
            }
            // -----------------------------------------------

            // 3. 계산 루프: 각 행의 계산 결과를 ViewModel에 할당하고 총계 누적
            foreach (var rowData in validRows)
            {
                // Plain == is case-sensitive, unlike the other lookups. A row whose id differs
                // only in case is skipped and not totalled.
                var criteria = _allCriteria.FirstOrDefault(c => c.UseId == rowData.UseId);

                if (criteria == null)
                {
                    continue;
                }

                try
                {
                    // UI ViewModel 데이터를 CalculationEngine이 요구하는 UserInput 형식으로 변환
                    var userInput = new UserInput
                    {
                        UseId = criteria.UseId,
                        FloorAreaA = rowData.FloorAreaA,
                        RoomCountR = rowData.RoomCountR,
                        CapacityP = rowData.CapacityP,
                        KitchenPerson = rowData.KitchenPerson,
                        KitchenMeals = rowData.KitchenMeals
                    };

                    // 엔진 호출: N, Q(m³/day), C(mg/L) 계산 (리턴값이 튜플이므로 변수에 분리 저장)
                    var result = _calcEngine.CalculateSingleUse(criteria, userInput);
                    double calculatedN = result.N;
                    double calculatedQ = result.Q;
                    // C is an integer concentration in mg/L.
                    int calculatedC = result.C;

                    // 결과값을 ViewModel (BindingList 항목)에 다시 할당
                    rowData.CalculatedN = calculatedN;
                    rowData.CalculatedQ = calculatedQ;
                    rowData.CalculatedC = calculatedC;

                    // 총계 누적
                    totalN += calculatedN;
                    totalQ += calculatedQ;
                }
                catch (Exception ex)
                {
                    // 오류 발생 시 해당 행 초기화 및 사용자에게 알림
                    Debug.WriteLine($"[Calculation Error] Row with Use: {criteria.MinorUse} failed. Error: {ex.Message}");

                    // A failing row is zeroed and left out of the totals, and the loop continues
                    // with the next row.
                    rowData.CalculatedN = 0;
                    rowData.CalculatedQ = 0;
                    rowData.CalculatedC = 0;

                    // 개별 행 계산 오류를 사용자에게 알림
                    MessageBox.Show($"'{criteria.MinorUse}' 용도 계산 중 오류가 발생했습니다: {ex.Message}. 해당 행은 계산에서 제외됩니다.", "개별 계산 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            // 4. UI 갱신 (DataGridView를 강제로 갱신)
            dgvWastewaterInput.Invalidate();
            // Repaints the grid so the changed view-model values appear.
            dgvWastewaterInput.Refresh();

            // 5. 최종 결과 요약
            // The totals are written into the current result, so ProjectId, AverageBod and the
            // pipe review fields stay for the next save.
            CalculationResult calcResult = _currentCalcResult ?? new CalculationResult();
            calcResult.TotalN = totalN;
            calcResult.TotalQ = totalQ;
            calcResult.FinalCapacity = 0; // 최종 결정용량은 계산 로직에 따라 달라짐
            calcResult.AppliedPerson = 0; // 최종 적용인원은 계산 로직에 따라 달라짐
            // If no result existed, this new object becomes _currentCalcResult through
            // DisplayFinalResults.
            DisplayFinalResults(calcResult);
        }

        // 설명: 최종 합계 표시 함수
        private void DisplayFinalResults(CalculationResult result)
        {
            // 현재 계산 결과 업데이트
            _currentCalcResult = result;

            // The given object has already become the current result, even when the label is
            // missing. Q is shown with three decimals and N with two.
            if (lblTotalResult == null) return; // 디자이너에 정의된 라벨을 사용

            // lblTotalResult의 텍스트 갱신
            string displayText =
                 $"--- 📝 최종 계산 결과 ---\n\n" +
                 $"💧 총 1일 오수발생량 (Q): {result.TotalQ:F3} m³/일\n" +
                 $"👤 총 산정 인원 (N): {result.TotalN:F2} 인\n";

            lblTotalResult.Text = displayText;
        }

        // 설명: DGV 데이터 오류 처리 (예: 숫자가 아닌 값 입력 시 간단하게 취소)
        private void DgvWastewaterInput_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // 오류 메시지 표시 후 오류 처리 완료 (입력값이 숫자가 아닐 때)
            MessageBox.Show($"'{dgvWastewaterInput.Columns[e.ColumnIndex].HeaderText}' 필드에는 유효한 숫자만 입력해야 합니다.", "입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);

            // 해당 셀의 편집을 취소합니다. (오류 셀은 이전 값으로 원상 복구됨)
            e.Cancel = true;
        }


        // 💡 새 프로젝트 Add 버튼 핸들러 (새 레코드 생성 및 상세 데이터 저장)
        private void btnNewProject_Click(object sender, EventArgs e)
        {
            // 1. 프로젝트명 입력 강제 확인
            if (string.IsNullOrWhiteSpace(txtProjectName_Input.Text))
            {
                // Saves the screen as a new project even when a stored one is loaded, because
                // _currentProjectId is forced to 0 below. The loaded project stays stored as it
                // was.
                MessageBox.Show("프로젝트 이름을 입력해주세요.", "입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtProjectName_Input.Focus();
                return;
            }

            // 2. 필수 입력값 유효성 검사 (헬퍼 메서드 사용)
            string validationMessage = ValidateRequiredInputs();
            if (!string.IsNullOrEmpty(validationMessage))
            {
                MessageBox.Show(validationMessage, "필수 입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 3. 새 프로젝트 저장을 위해 프로젝트 ID를 0 (새 레코드)로 설정
            _currentProjectId = 0;

            try
            {
                // SaveProjectData() 메서드는 _currentProjectId가 0이면 새 레코드를 삽입(INSERT)합니다.
                if (!SaveProjectData())
                {
                    // 오류 메시지는 SaveProjectData 내부에서 표시됨
                    return;
                }

                // 4. 저장된 ID 가져오기 (SaveProjectData에서 _currentProjectId를 실제 ID로 업데이트함)
                if (_currentProjectId.HasValue && _currentProjectId.Value > 0)
                {
                    // The id is kept in a local because rebuilding the list can load the first
                    // project and change _currentProjectId.
                    int savedId = _currentProjectId.Value; // 저장된 ID를 변수에 보관

                    // 5. 목록 갱신 및 저장된 프로젝트 선택
                    PopulateProjectList();
                    // Selecting the saved id loads it again if the rebuild had loaded another
                    // project.
                    lbProjectList.SelectedValue = savedId;

                    _isDataModified = false; // 저장 완료했으므로 변경 플래그 해제
                }
                else
                {
                    MessageBox.Show("프로젝트 저장에는 성공했으나, 저장된 ID를 가져오는 데 실패했습니다.", "시스템 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Project Add Error: " + ex.Message);
                // The exception message goes only to the debug output, not to the dialog.
                MessageBox.Show("새 프로젝트 저장 중 심각한 오류가 발생했습니다.", "저장 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 💡 저장 전 필수 입력값 검사
        private string ValidateRequiredInputs()
        {
            // 1. 대지 위치
            if (string.IsNullOrWhiteSpace(txtLocationAddress_Input.Text))
            {
                // Checks the header in screen order and returns the first failure message with its
                // control focused. An empty string means every check passed. Numbers go through
                // ParseDouble and must be above 0, so 'abc' and '(5)' both fail.
                txtLocationAddress_Input.Focus();
                return "대지 위치를 입력해주세요.";
            }

            // 2. 대지 면적 (숫자로 변환되지 않거나 0 이하이면 오류)
            if (string.IsNullOrWhiteSpace(txtLandArea_Input.Text) || ParseDouble(txtLandArea_Input.Text).GetValueOrDefault() <= 0)
            {
                txtLandArea_Input.Focus();
                return "대지 면적을 입력해주세요.";
            }

            // 3. 연면적
            if (string.IsNullOrWhiteSpace(txtTotalFloorArea_Input.Text) || ParseDouble(txtTotalFloorArea_Input.Text).GetValueOrDefault() <= 0)
            {
                txtTotalFloorArea_Input.Focus();
                return "연면적을 입력해주세요.";
            }

            // 4. 유출계수 (ParseDouble 헬퍼 메서드 사용)
            if (string.IsNullOrWhiteSpace(cbRunoffF_Input.Text) || ParseDouble(cbRunoffF_Input.Text).GetValueOrDefault() <= 0)
            {
                cbRunoffF_Input.Focus();
                return "유출계수를 선택/입력해주세요.";
            }

            // 5. 강우강도 (ParseDouble 헬퍼 메서드 사용)
            if (string.IsNullOrWhiteSpace(txtRainfallR_Input.Text) || ParseDouble(txtRainfallR_Input.Text).GetValueOrDefault() <= 0)
            {
                txtRainfallR_Input.Focus();
                return "강우강도를 입력해주세요.";
            }

            // 유효성 검사 통과
            return string.Empty;
        }

        // =========================================================================
        // 프로젝트 관리 버튼 핸들러 (btnSaveProject_Click, btnDeleteProject_Click)
        // =========================================================================

        private void btnSaveProject_Click(object sender, EventArgs e)
        {
            // 1. 프로젝트명 입력 확인 (필수 요구 사항)
            if (string.IsNullOrWhiteSpace(txtProjectName_Input.Text))
            {
                // Validates the header, confirms a header-only save when the grid is empty,
                // recalculates the totals, then saves.
                MessageBox.Show("프로젝트명을 입력해야 합니다.", "저장 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // 2. 필수 입력값 유효성 검사
            string validationMessage = ValidateRequiredInputs();
            if (!string.IsNullOrEmpty(validationMessage))
            {
                MessageBox.Show(validationMessage, "필수 입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // ⭐ 3. 상세 오수 데이터 확인 및 경고 ⭐
            if (!_inputData.Any())
            {
                // Answering Yes saves the header, an empty row set and the current result.
                DialogResult result = MessageBox.Show(
                    "상세 입력 데이터가 없습니다. 프로젝트 헤더 정보만 저장하시겠습니까?",
                    "데이터 누락 확인",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (result == DialogResult.No)
                {
                    // 사용자가 '아니오'를 선택하면 저장을 중단합니다.
                    return;
                }
                // '예'를 선택하면 헤더만 저장하려는 의도이므로 계속 진행합니다.
            }

            try
            {
                // 4. 저장 직전에 최종 계산 (경고 실행 포함)
                RecalculateTotals(); // ⭐ 이 메서드가 경고 로직을 실행함

                // RecalculateTotals returns on a '미선택' warning without stopping the save. In that
                // case the previously computed totals are saved.
                if (SaveProjectData())
                {
                    // 5. 저장 성공 후 변경 플래그 해제
                    _isDataModified = false;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("DB Save Error: " + ex.Message);
                MessageBox.Show("프로젝트 저장 중 오류 발생: " + ex.Message, "저장 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnDeleteProject_Click(object sender, EventArgs e)
        {
            // Deletes the selected project with all its rows and results after confirmation.
            if (lbProjectList.SelectedValue == null)
            {
                MessageBox.Show("삭제할 프로젝트를 목록에서 선택해 주세요.", "경고", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // ValueMember is Id, an int, so the unboxing cast matches.
            int projectToDeleteId = (int)lbProjectList.SelectedValue;
            // Text is the shown project name, which both dialogs use.
            string projectName = lbProjectList.Text;

            DialogResult result = MessageBox.Show(
                $"프로젝트 '{projectName}'와 관련된 모든 데이터(상세 입력, 계산 결과)를 정말로 영구 삭제하시겠습니까?\n\n이 작업은 되돌릴 수 없습니다.",
                "프로젝트 영구 삭제 확인",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning);

            if (result == DialogResult.Yes)
            {
                try
                {
                    // Rebuilding the list next selects, and may load, the first remaining project,
                    // which changes _currentProjectId. The clear below then runs only if the
                    // deleted project is still the current one.
                    _projectRepo.DeleteProject(projectToDeleteId);

                    // 1. 목록을 새로 고치면, 이전 선택 항목이 목록에 없을 수 있습니다.
                    PopulateProjectList();

                    // 2. 모든 데이터 상태를 완전히 초기화합니다.
                    if (_currentProjectId.HasValue && _currentProjectId.Value == projectToDeleteId)
                    {
                        ClearProjectData();
                        _currentProjectId = null; // ✅ ID를 명시적으로 null로 해제
                    }

                    MessageBox.Show($"프로젝트 '{projectName}'가 삭제되었습니다.", "삭제 완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("Project Deletion Error: " + ex.Message);
                    MessageBox.Show($"프로젝트 삭제 중 오류가 발생했습니다. 오류: {ex.Message}", "삭제 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        // 프로젝트 데이터 및 화면 초기화
        private void ClearProjectData()
        {
            // 1. 상태 플래그 초기화
            _currentProjectId = null; // ✅ ID를 명시적으로 null로 초기화
            // Clears every part of the shown project, including the pipe review texts, leaving the
            // screen with no project loaded.
            _isDataModified = false;
            currentProject = null;
            // With the result set to null, the next RecalculateTotals creates a fresh one.
            _currentCalcResult = null;

            // 2. 입력 데이터 초기화
            txtProjectName_Input.Clear();
            txtLocationAddress_Input.Clear();
            txtTotalFloorArea_Input.Clear();
            txtLandArea_Input.Clear();
            txtRainfallR_Input.Clear();
            _inputData.Clear(); // BindingList 초기화 (DataGridView 자동 갱신)

            // 3. UI 컨트롤 초기화
            txtLocationAddress_Input.Text = "";
            txtProjectName_Input.Text = "";
            txtLandArea_Input.Text = "";
            txtTotalFloorArea_Input.Text = "";
            // Raises SelectedIndexChanged, whose handler empties cbMinorUse and clears and
            // disables the measurement boxes.
            cbMajorCategory.SelectedIndex = -1;
            cbMinorUse.DataSource = null;
            cbRunoffF_Input.SelectedIndex = -1;
            txtRainfallR_Input.Text = "";
            cbFloorType.SelectedIndex = -1;
            txtLevelType_Input.Text = "";
            _inputData.Clear();
            lblRunoffResult.Text = "";
            lblTotalResult.Text = "";

            // 우수/오수관 검토 라벨 및 콤보박스 초기화
            lblSewageFormula.Text = "";
            lblSewageJudgment.Text = "";
            lblStormFormula.Text = "";
            lblStormJudgment.Text = "";
            cbStormPipeD.Text = "";
            cbSewagePipeD.Text = "";

            // 프로젝트 헤더 입력 초기화
            txtProjectName_Input.Text = "";
            txtLocationAddress_Input.Text = "";
            txtTotalFloorArea_Input.Text = "";
            txtLandArea_Input.Text = "";
        }

        // =========================================================================

        private void lbProjectList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 1. DataSource가 null일 경우를 대비하여 안전 검사
            // lbProjectList.SelectedValue는 DataSource에 바인딩된 ValueMember(Id)의 값을 반환합니다.
            if (lbProjectList.SelectedValue == null) return;

            // Loads the clicked project unless it is already loaded. It asks first when the screen
            // has unsaved changes.
            int selectedId;

            // 2. 선택된 값을 정수(int)로 변환 시도
            if (!int.TryParse(lbProjectList.SelectedValue.ToString(), out selectedId) || selectedId <= 0)
            {
                // Ids of 0 or below, such as the -1 '새 프로젝트' entry, load nothing.
                return;
            }

            // 3. 현재 로드된 프로젝트와 다른지 확인
            if (selectedId == _currentProjectId)
            {
                // Comparing with a null _currentProjectId is false, so any positive id loads when
                // no project is held.
                return;
            }

            // 4. 변경 사항 저장 확인
            if (_isDataModified)
            {
                // Answering No restores the previous selection. Answering Yes discards the screen
                // and loads the clicked project.
                DialogResult result = MessageBox.Show(
                    "현재 작업 중인 프로젝트에 저장되지 않은 변경 사항이 있습니다. 새 프로젝트를 로드하시겠습니까? (현재 내용은 덮어쓰여집니다)",
                    "프로젝트 로드 확인",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);

                if (result == DialogResult.No)
                {
                    // 사용자가 '아니오'를 선택하면 목록 선택을 원래대로 되돌리고
                    // SelectedIndexChanged 이벤트의 재귀 호출을 방지하기 위해 일시적으로 핸들러를 제거합니다.

                    lbProjectList.SelectedIndexChanged -= lbProjectList_SelectedIndexChanged;

                    // 원래 프로젝트로 되돌리거나, 선택된 항목이 없으면 초기화
                    if (_currentProjectId > 0)
                    {
                        // The boxed int matches the list's int ValueMember.
                        lbProjectList.SelectedValue = _currentProjectId;
                    }
                    else
                    {
                        // 신규 프로젝트 상태(_currentProjectId = -1이거나 null)에 있었다면 목록 선택 해제
                        lbProjectList.ClearSelected();
                    }

                    lbProjectList.SelectedIndexChanged += lbProjectList_SelectedIndexChanged;
                    return;
                }
            }

            // 5. 프로젝트 로드 로직 실행
            LoadProjectData(selectedId);
        }

        // 설명: 유출계수, 우수량 계산 및 표시
        private void btnCalculateRunoff_Click(object sender, EventArgs e)
        {
            // Computes the storm runoff from the runoff factor, rainfall intensity and land area,
            // stores it on currentProject, and saves that header at once.
            double? F = ParseDouble(cbRunoffF_Input.Text);
            double? R = ParseDouble(txtRainfallR_Input.Text);
            double? A_site = ParseDouble(txtLandArea_Input.Text);

            // Each of the three values must parse and be above 0, so a rainfall of '0' stops here.
            if (!F.HasValue || F.Value <= 0 || !R.HasValue || R.Value <= 0 || !A_site.HasValue || A_site.Value <= 0)
            {
                MessageBox.Show("유출계수, 강우강도, 대지면적을 올바르게 입력해야 합니다.", "입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                lblRunoffResult.Text = "초당: 0.000000 m³/sec\r\n일당: 0.00 m³/day";
                return;
            }

            // After InitializeForNewProject, currentProject is null, so a new project must be
            // saved before its runoff can be computed.
            if (currentProject == null)
            {
                MessageBox.Show("프로젝트가 로드되지 않았습니다. 새 프로젝트를 만들거나 기존 프로젝트를 로드해주세요.", "데이터 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // 1. currentProject에 현재 UI 값을 할당
                currentProject.RunoffFactorF = F;
                currentProject.RainfallR = R;
                currentProject.LandArea = A_site;

                // 2. 우수량 계산 및 currentProject의 CalcRunoffQty 필드에 값 저장
                double idfQty_m3s = _calcEngine.CalculateStormRunoff(currentProject);

                // 3. DB 저장 (ProjectRepository에 SaveProjectInfo 사용)
                _projectRepo.SaveProjectInfo(currentProject);

                // 4. 결과 표시
                double dailyQty_m3 = idfQty_m3s * 86400;

                // Shows six decimals per second and two per day, for example 0.012345 m³/s and
                // 1,066.61 m³/day.
                string displayText = $"💧 초당: {idfQty_m3s:N6} m³/s\r\n\r\n" +
                     $"💧 일당: {dailyQty_m3:N2} m³/day";

                lblRunoffResult.Text = displayText;
                // Set even though the header was just saved, so leaving the project still prompts.
                _isDataModified = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("우수량 계산 및 저장 중 오류 발생: " + ex.Message, "계산/저장 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                lblRunoffResult.Text = "계산 오류";
            }
        }

        // 설명: 관경 검토
        private void btnReviewPipeD_Click(object sender, EventArgs e)
        {
            // Reviews the chosen sewage and storm diameters with the engine, stores the outcome in
            // _currentCalcResult, and saves it at once.
            if (currentProject == null || _currentCalcResult == null)
            {
                MessageBox.Show("프로젝트가 로드되지 않았거나 계산 결과가 없습니다.", "검토 오류");
                return;
            }

            // 1. 계산 결과 유량 변환
            double sewageFlow_m3s = _currentCalcResult.TotalQ / 86400.0;
            // Storm flow is already in m³/s. Without a runoff calculation it is 0.
            double stormFlow_m3s = currentProject.CalcRunoffQty ?? 0.0;

            // Both combos must hold whole numbers. A '0' left by an earlier unsatisfied review
            // parses and is reviewed as diameter 0.
            if (!int.TryParse(cbSewagePipeD.Text, out int appliedSewageD) ||
                !int.TryParse(cbStormPipeD.Text, out int appliedStormD))
            {
                MessageBox.Show("오수관 및 우수관의 설계 관경을 선택해주세요.", "선택 오류");
                return;
            }

            try
            {
                // 2. 오수관 검토 (SEWAGE)
                _calcEngine.ReviewSpecificDiameter(
                    "SEWAGE",
                    sewageFlow_m3s,
                    appliedSewageD,
                    out bool sewageSatisfied,
                    out string sewageFormula,
                    out string sewageJudgment);

                // 3. 우수관 검토 (STORM)
                _calcEngine.ReviewSpecificDiameter(
                    "STORM",
                    stormFlow_m3s,
                    appliedStormD,
                    out bool stormSatisfied,
                    out string stormFormula,
                    out string stormJudgment);

                // 4. 결과 바인딩 및 업데이트

                // 💡 오수관 검토 결과 (불만족 시 0으로 설정)
                _currentCalcResult.AppliedSewagePipeD = sewageSatisfied ? appliedSewageD : 0;
                // An unsatisfied review stores diameter 0, so LoadProjectData later leaves that
                // combo unchanged.
                _currentCalcResult.SewerVelocityCheck = sewageJudgment;
                _currentCalcResult.SewerFormula = sewageFormula;
                _currentCalcResult.SewerReviewComment = $"[오수관 판정] {sewageJudgment} / [수식] {sewageFormula}";

                // UI 바인딩 (콤보박스와 라벨)
                if (sewageSatisfied)
                {
                    cbSewagePipeD.Text = appliedSewageD.ToString();
                }
                else
                {
                    // The 0 is written as text, not selected from the list.
                    cbSewagePipeD.Text = "0"; // 불만족: 콤보박스에 0 표시
                }
                lblSewageFormula.Text = sewageFormula;
                lblSewageJudgment.Text = sewageJudgment;


                // 💡 우수관 검토 결과 (불만족 시 0으로 설정)
                _currentCalcResult.AppliedStormPipeD = stormSatisfied ? appliedStormD : 0;
                _currentCalcResult.StormVelocityCheck = stormJudgment;
                _currentCalcResult.StormFormula = stormFormula;
                _currentCalcResult.StormReviewComment = $"[우수관 판정] {stormJudgment} / [수식] {stormFormula}";

                // UI 바인딩 (콤보박스와 라벨)
                if (stormSatisfied)
                {
                    cbStormPipeD.Text = appliedStormD.ToString();
                }
                else
                {
                    cbStormPipeD.Text = "0"; // 불만족: 콤보박스에 0 표시
                }
                lblStormFormula.Text = stormFormula;
                lblStormJudgment.Text = stormJudgment;


                // 5. 결과 저장 (DB 업데이트)
                _projectRepo.SaveCalculationResult(_currentCalcResult);

                // '불만족'도 검토 결과의 일부로 표시
                string summaryMessage = (sewageSatisfied ? "오수관: 만족" : "오수관: 불만족");
                // Satisfied and unsatisfied outcomes are both stored, and the summary names each
                // one.
                summaryMessage += (stormSatisfied ? ", 우수관: 만족" : ", 우수관: 불만족");

                MessageBox.Show($"관경 검토 완료: {summaryMessage}",
                                "관경 검토 완료",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);

                // The result is already saved, yet the flag is set, so leaving still prompts for a
                // full save.
                _isDataModified = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"관경 검토 중 오류 발생: {ex.Message}", "계산 오류");
            }
        }

        private void btnPrint_Comprehensive_Click(object sender, EventArgs e)
        {
            // Each print button passes one of the three type names that GenerateAndShowReport maps
            // to a report definition.
            GenerateAndShowReport("Comprehensive");
        }

        private void btnPrint_Purification_Click(object sender, EventArgs e)
        {
            GenerateAndShowReport("Purification");
        }

        private void btnPrint_WastewaterQty_Click(object sender, EventArgs e)
        {
            GenerateAndShowReport("WastewaterQty");
        }


        /// <summary>
        /// 지정된 타입에 해당하는 보고서를 생성하고 뷰어로 표시합니다.
        /// </summary>
        /// <param name="reportType">보고서 타입 ("Comprehensive", "Purification", "WastewaterQty")</param>
        private void GenerateAndShowReport(string reportType)
        {
            // Needs a stored project. Header and totals are read from the database, while detail
            // rows come from the grid as it is now, so unsaved row edits appear next to the last
            // saved totals.
            if (_currentProjectId == null || _currentProjectId == 0)
            {
                MessageBox.Show("저장된 프로젝트를 먼저 선택하거나 저장하세요.", "오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                // 1. 데이터 가져오기 
                var projectInfo = _projectRepo.GetProjectInfo(_currentProjectId.Value);
                // A project without a stored result reports empty totals and no pipe review.
                var calcResult = _projectRepo.GetCalculationResult(_currentProjectId.Value) ?? new CalculationResult();

                // 현재 화면의 ViewModel 리스트를 보고서에 전달합니다.
                var viewModelList = _inputData.ToList(); // ViewModel 리스트

                // 2. 보고서 데이터 구조 생성 시 ViewModel 리스트를 전달합니다.
                WastewaterReportData reportData = CreateReportData(projectInfo, calcResult, viewModelList);
                reportData.ReportTitle = GetReportTitle(reportType);
                reportData.IssueDate = DateTime.Now.ToString("yyyy. MM. dd");

                // 3. 보고서 템플릿 경로 결정
                string rdlcPath = string.Empty;
                // Each type maps to one report definition name passed to ReportViewerForm. The
                // default branch only throws into the catch below.
                switch (reportType)
                {
                    case "Comprehensive":
                        rdlcPath = "WastewaterCalc.Reports.ComprehensiveReport.rdlc";
                        break;
                    case "Purification":
                        rdlcPath = "WastewaterCalc.Reports.PurificationReport.rdlc";
                        break;
                    case "WastewaterQty":
                        rdlcPath = "WastewaterCalc.Reports.WastewaterQtyReport.rdlc";
                        break;
                    default:
                        throw new ArgumentException("유효하지 않은 보고서 유형입니다.", nameof(reportType));
                }

                // 4. 보고서 뷰어 폼 실행
                using (var reportForm = new ReportViewerForm(rdlcPath, reportData))
                {
                    // ShowDialog blocks until the viewer closes, and the using block then disposes
                    // it.
                    reportForm.Text = GetReportTitle(reportType);
                    reportForm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Report Error: " + ex.Message);
                MessageBox.Show($"보고서 생성 중 오류 발생: {ex.Message}", "오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 보고서에 필요한 데이터 구조를 생성하고 데이터를 바인딩합니다. (DataTable 대신 객체 리스트 사용)
        /// </summary>

        private WastewaterReportData CreateReportData(ProjectInfo projectInfo, CalculationResult calcResult, List<WastewaterInputViewModel> viewModelList)
        {
            // LINQ를 사용하여 ViewModel 리스트를 WastewaterReportDetail 리스트로 변환
            var reportDetails = viewModelList.Select(vm => new WastewaterReportDetail
            {
                // Major/Minor Use Name Conversion (uses _criteriaRepo/GetMajorUseName)
                MajorUse = GetMajorUseName(vm.UseId),
                MinorUse = GetMinorUseName(vm.UseId),
                FloorType = vm.FloorType,
                LevelType = vm.LevelType,

                // 면적/인원 데이터 (ViewModel -> Report)
                FloorAreaA = vm.FloorAreaA,
                RoomCountR = vm.RoomCountR,
                CapacityP = vm.CapacityP,
                Note = vm.Note,

                // 오수관 검토 상세 (ViewModel에서 할당된 값 사용)
                WastewaterPipeReviewDetail = new WastewaterPipeReview
                {
                    PeakFlowRate = vm.PeakFlowRate,
                    RequiredDiameter = vm.RequiredDiameter,
                    InstalledDiameter = vm.InstalledDiameter,
                    VelocityCheck = vm.VelocityCheck,
                    ReviewComment = vm.ReviewComment,
                    CalculationFormula = "Hunter's Formula (가정)"
                },

                // 정화조 인원 산정 상세 
                KitchenPerson = vm.KitchenPerson,
                KitchenMeals = vm.KitchenMeals,
                NFormulaDisplay = vm.NFormulaDisplay,
                CalculatedN = vm.CalculatedN,

                // 1일 오수량 산정 상세 
                WastewaterQtyDisplay = vm.WastewaterQtyDisplay,
                CalculatedQ = vm.CalculatedQ,
            }).ToList();

            // SiteRainwaterPipeReview (Stormwater Review) 생성
            double landArea = projectInfo.LandArea.GetValueOrDefault();
            // Maps each grid row to a report detail, querying the repository twice per row for use
            // names, and builds the site-wide storm and sewage reviews. Land area in m² becomes
            // hectares here, so 2500 m² gives 0.25.
            double landAreaHectares = landArea / 10000.0;

            // Missing header values become 0, so a project without a saved runoff prints zeros.
            double runoffC = projectInfo.RunoffFactorF.GetValueOrDefault();
            double rainfallI = projectInfo.RainfallR.GetValueOrDefault();
            double peakQ_m3s = projectInfo.CalcRunoffQty.GetValueOrDefault();
            // Rounded to two decimals before printing, so 0.05 m³/s gives 4320.00.
            double dailyQ_m3d = Math.Round(peakQ_m3s * 86400.0, 2);

            // The right side of this text is the stored CalcRunoffQty, not recomputed from the
            // factors printed on the left.
            string peakFormula = $"(1/360) × ({runoffC} × {rainfallI} × {landAreaHectares:N4}) = {peakQ_m3s:N6}";
            string dailyFormula = $"{peakQ_m3s:N6} × 86,400(시간환산계수) = {dailyQ_m3d:N2}";

            // Comparing a null AppliedStormPipeD or AppliedSewagePipeD with 0 gives false, so
            // pipes never reviewed print '-'.
            WastewaterReportData data = new WastewaterReportData
            {
                // ProjectInfo 필드 매핑
                ProjectName = projectInfo.ProjectName,
                LocationAddress = projectInfo.LocationAddress,
                LandArea = projectInfo.LandArea,
                TotalFloorArea = projectInfo.TotalFloorArea,

                // 우수량 산정 정보
                RunoffCoefficientC = runoffC,
                RainfallIntensityI = rainfallI,
                PeakRainwaterFlowQ = peakQ_m3s,
                DailyRainwaterVolume = dailyQ_m3d,
                PeakRainwaterFlowFormula = peakFormula,
                DailyRainwaterVolumeFormula = dailyFormula,

                SiteRainwaterPipeReview = new RainwaterPipeReview
                {
                    PeakFlowRate = peakQ_m3s,
                    CalculationFormula = calcResult.StormFormula,
                    RequiredDiameter = calcResult.AppliedStormPipeD > 0 ? $"Ø{calcResult.AppliedStormPipeD} 일떄" : "-",
                    InstalledDiameter = calcResult.AppliedStormPipeD > 0 ? $"Ø{calcResult.AppliedStormPipeD} 일때" : "-",
                    VelocityCheck = calcResult.StormVelocityCheck ?? "미검토",
                    ReviewComment = calcResult.StormReviewComment,
                },

                SiteWastewaterPipeReview = new WastewaterPipeReview
                {
                    PeakFlowRate = calcResult.TotalQ,
                    CalculationFormula = calcResult.SewerFormula,
                    RequiredDiameter = calcResult.AppliedSewagePipeD > 0 ? $"Ø{calcResult.AppliedSewagePipeD} 일때" : "-",
                    InstalledDiameter = calcResult.AppliedSewagePipeD > 0 ? $"Ø{calcResult.AppliedSewagePipeD} 일때" : "-",
                    VelocityCheck = calcResult.SewerVelocityCheck ?? "미검토",
                    ReviewComment = calcResult.SewerReviewComment,
                },

                // CalculationResult 필드 매핑
                TotalCalculatedN = calcResult.TotalN, // 💡 리포트에서 사용할 TotalCalculatedN에 TotalN 매핑
                TotalCalculatedQ = calcResult.TotalQ,


                // 상세 리스트 할당
                Details = reportDetails
            };

            return data;
        }

        /// <summary>
        /// Unknown types get the generic title '보고서'.
        /// </summary>
        private string GetReportTitle(string reportType)
        {
            switch (reportType)
            {
                case "Comprehensive":
                    return "하 수 량 산 출 서";
                case "Purification":
                    return "정화조 처리인원 산출서";
                case "WastewaterQty":
                    return "오수량 산출서";
                default:
                    return "보고서";
            }
        }

        // Major/Minor 이름을 DB에서 조회하는 함수
        private string GetMajorUseName(string useId)
        {
            // Returns '미선택' for an empty id and '미선택 (기준 없음)' when the repository has no criterion
            // for it.
            if (string.IsNullOrWhiteSpace(useId)) return "미선택";

            var criteria = _criteriaRepo.GetCriteriaById(useId);
            // Major 사용 이름이 없는 경우 fallback 처리
            return criteria?.MajorUse ?? "미선택 (기준 없음)";
        }
        /// <summary>
        /// Returns the criterion's DetailUse rather than its MinorUse, and '상세 기준 없음' when no
        /// criterion is found.
        /// </summary>
        private string GetMinorUseName(string useId)
        {
            if (string.IsNullOrWhiteSpace(useId)) return "미선택";

            var criteria = _criteriaRepo.GetCriteriaById(useId);
            // DetailUse를 사용해야 상세 건축물 명칭이 표시됩니다.
            return criteria?.DetailUse ?? "상세 기준 없음";
        }




        // ==========================================================
        // 새 프로젝트 생성 시 UI 상태 초기화
        // ==========================================================

        private void InitializeForNewProject()
        {
            // Puts the screen in an unsaved new-project state: id -1, the modified flag set so
            // that leaving prompts, and all inputs, grid rows and result texts cleared.
            _currentProjectId = -1; // 신규 프로젝트 플래그
            _isDataModified = true;
            // 이전 프로젝트의 우수량과 관경 검토 결과가 새 프로젝트에 저장되지 않도록 비웁니다.
            currentProject = null;
            _currentCalcResult = null;

            // 2. 프로젝트 헤더 컨트롤 초기화 및 UI 반영
            txtProjectName_Input.Text = "새 프로젝트";
            txtLocationAddress_Input.Text = string.Empty;           // 대지 위치 (초기화)
            txtLandArea_Input.Text = "";        // 대지 면적 (초기화)
            txtTotalFloorArea_Input.Text = "";   // 연면적 (초기화)

            // 3. 건축물 분류 > 용도 컨트롤 초기화
            cbMajorCategory.SelectedIndex = -1;
            // Setting the category index to -1 just before this already ran the handler that
            // empties this list.
            cbMinorUse.DataSource = null;

            // 4. 유출계수/강우강도 (Input) 컨트롤 초기화
            cbRunoffF_Input.SelectedIndex = -1;
            txtRainfallR_Input.Text = "";

            // 5. 건축물 분류 상세 항목 컨트롤 초기화
            cbFloorType.SelectedIndex = -1;
            txtLevelType_Input.Text = "";


            // 7. 일별 오수량 입력 그리드 초기화
            _inputData.Clear();

            // 8. 산정(Display) 컨트롤 초기화
            lblRunoffResult.Text = "";

            // 9. 총 산정 인원 컨트롤 초기화
            lblTotalResult.Text = "";

            // 우수/오수관 검토 계산식/판정 컨트롤 초기화
            lblSewageFormula.Text = "";
            lblSewageJudgment.Text = "";
            lblStormFormula.Text = "";
            lblStormJudgment.Text = "";

            // 관경 설정 컨트롤 초기화
            cbStormPipeD.Text = "";
            cbSewagePipeD.Text = "";
        }





        /// <summary>
        /// Puts a single '새 프로젝트' entry with id -1 at the top of the bound list and selects it with
        /// the list handler detached. It acts only when the list is bound through the BindingSource
        /// that PopulateProjectList creates.
        /// </summary>
        private void AddNewProjectToProjectList()
        {
            // 1. DataSource를 BindingSource로 간주
            if (lbProjectList.DataSource is BindingSource bindingSource)
            {
                // 2. BindingSource 내부의 리스트(IList)에 접근하여 직접 조작
                if (bindingSource.List is IList<ProjectSummary> projectList)
                {
                    ProjectSummary newProject = new ProjectSummary
                    {
                        Id = -1, // 신규 항목의 임시 ID (예: -1) 
                        Name = "새 프로젝트"
                    };

                    // 중복 추가 방지
                    var existing = projectList.FirstOrDefault(p => p.Id == -1);
                    // If a -1 entry is already present, it is reused rather than added again.
                    if (existing == null)
                    {
                        // 기존 리스트에 직접 추가
                        projectList.Insert(0, newProject);
                    }

                    // 3. 리스트 UI 갱신 및 새 항목 선택
                    // 다시 그리는 동안 이전 프로젝트가 선택되어 로드되지 않도록 핸들러를 잠시 분리합니다.
                    lbProjectList.SelectedIndexChanged -= lbProjectList_SelectedIndexChanged;
                    // Tells the list box that the underlying list changed, so the inserted entry
                    // appears.
                    bindingSource.ResetBindings(false);
                    // The handler is detached here, and it would ignore the -1 id anyway.
                    lbProjectList.SelectedIndex = 0;
                    lbProjectList.SelectedIndexChanged += lbProjectList_SelectedIndexChanged;

                    // ListBox에서 선택된 신규 프로젝트의 이름을 TextBox에 명시적으로 표시
                    txtProjectName_Input.Text = "새 프로젝트";
                }
            }
        }
        // ==========================================================

        /// <summary>
        /// '신규' 버튼 클릭 시: 저장 확인 후 새 프로젝트 상태로 초기화
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            // 1. 저장되지 않은 변경 사항 확인
            if (CheckAndPromptForSave())
            {
                // 2. 새 프로젝트 상태로 초기화 (데이터 클리어 및 플래그 설정)
                InitializeForNewProject();

                // 3. 프로젝트 목록에 '새 프로젝트' 항목을 추가하고 선택
                AddNewProjectToProjectList();
            }

        }

        /// <summary>
        /// '닫기' 버튼 클릭 시: 저장 확인 후 폼 종료
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {            // 1. 저장되지 않은 변경 사항 확인
            // Closes only when there is nothing to save, the user declines saving, or the save
            // succeeds.
            if (CheckAndPromptForSave())
            {
                Close();
            }
        }

        /// <summary>
        /// 저장되지 않은 변경 사항이 있는지 확인하고 사용자에게 저장 여부를 묻는 공통 메서드
        /// </summary>
        /// <returns>작업을 계속 진행해도 되면 true, 중단하고 싶으면 false</returns>
        private bool CheckAndPromptForSave()
        {
            // _isDataModified 플래그를 참조하여 저장 필요 여부를 판단
            if (_isDataModified) // 저장되지 않은 변경 사항이 존재하는 경우
            {
                // 사용자에게 저장 여부 확인 (Yes/No/Cancel)
                DialogResult result = MessageBox.Show(
                    "현재 작업 중인 내용이 저장되지 않았습니다. 저장하시겠습니까?",
                    "저장 확인",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Warning);

                // Yes saves and continues only if the save succeeds. No continues without saving.
                // Cancel or a failed save stops the caller.
                if (result == DialogResult.Yes)
                {
                    // 저장 로직 실행 (실패 시 중단)
                    bool saveSuccessful = SaveProjectData();

                    if (saveSuccessful)
                    {
                        // 저장 성공 시 플래그 해제
                        _isDataModified = false;
                        return true; // 다음 단계(작업 종료/새 프로젝트 생성) 진행
                    }
                    else
                    {
                        // 저장 실패 시, 오류는 SaveProjectData에서 이미 표시됨
                        return false; // 현재 작업 중단 (폼 종료/신규 생성 취소)
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    // 사용자가 취소 선택 시 작업 중단
                    return false;
                }
                // Result == DialogResult.No 인 경우, 저장 없이 진행
                return true;
            }
            else
            {
                // 저장할 변경 사항이 없으면 바로 다음 단계 진행
                return true;
            }
        }

        /// <summary>
        /// Releases the components container if present, then the form's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates and places every control and attaches the button Click handlers. The grid
        /// selection, search box, category, use and project list handlers are attached in code
        /// instead. The runoff combo items follow a 'value (description)' pattern that ParseDouble
        /// and the prefix search in LoadProjectData rely on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.dgvWastewaterInput = new System.Windows.Forms.DataGridView();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.lblTotalResult = new System.Windows.Forms.Label();

            this.cbMajorCategory = new System.Windows.Forms.ComboBox();
            this.cbMinorUse = new System.Windows.Forms.ComboBox();
            this.btnAddNewRow = new System.Windows.Forms.Button();
            this.btnDeleteCheckedRows = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtFloorAreaA_Input = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtRoomCountR_Input = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtCapacityP_Input = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtKitchenPerson_Input = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtKitchenMeals_Input = new System.Windows.Forms.TextBox();
            this.btnApplyToRow = new System.Windows.Forms.Button();
            this.cbFloorType = new System.Windows.Forms.ComboBox();
            this.lblFloorType = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.txtLevelType_Input = new System.Windows.Forms.TextBox();
            this.lblNote = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();

            // 왼쪽 패널 관련 컨트롤 초기화
            this.lbProjectList = new System.Windows.Forms.ListBox();
            this.lblProjectList = new System.Windows.Forms.Label();
            this.btnNewProject = new System.Windows.Forms.Button();
            this.btnDeleteProject = new System.Windows.Forms.Button();
            this.lblProjectName = new System.Windows.Forms.Label();
            this.txtProjectName_Input = new System.Windows.Forms.TextBox();
            this.txtLandArea_Input = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.lblRunoffF = new System.Windows.Forms.Label();
            this.cbRunoffF_Input = new System.Windows.Forms.ComboBox();
            this.txtRainfallR_Input = new System.Windows.Forms.TextBox();
            this.lblRainfallR = new System.Windows.Forms.Label();
            this.btnSaveProject = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnNew = new System.Windows.Forms.Button();
            this.label20 = new System.Windows.Forms.Label();
            this.txtLocationAddress_Input = new System.Windows.Forms.TextBox();
            this.txtTotalFloorArea_Input = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.btnCalculateRunoff = new System.Windows.Forms.Button();
            this.lblRunoffResult = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label21 = new System.Windows.Forms.Label();
            this.txtMinorUseFilter_Input = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.txtNote_Input = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblSewageFormula = new System.Windows.Forms.Label();
            this.lblSewageJudgment = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.lblStormJudgment = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.lblStormFormula = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.btnReviewPipeD = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.cbSewagePipeD = new System.Windows.Forms.ComboBox();
            this.cbStormPipeD = new System.Windows.Forms.ComboBox();
            this.btnPrint_WastewaterQty = new System.Windows.Forms.Button();
            this.btnPrint_Comprehensive = new System.Windows.Forms.Button();
            this.btnPrint_Purification = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWastewaterInput)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvWastewaterInput
            // 
            this.dgvWastewaterInput.AllowUserToResizeColumns = false;
            this.dgvWastewaterInput.AllowUserToResizeRows = false;
            this.dgvWastewaterInput.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvWastewaterInput.ColumnHeadersHeight = 35;
            this.dgvWastewaterInput.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvWastewaterInput.Location = new System.Drawing.Point(25, 261);
            this.dgvWastewaterInput.MultiSelect = false;
            this.dgvWastewaterInput.Name = "dgvWastewaterInput";
            this.dgvWastewaterInput.RowHeadersVisible = false;
            this.dgvWastewaterInput.RowTemplate.Height = 23;
            this.dgvWastewaterInput.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvWastewaterInput.Size = new System.Drawing.Size(653, 156);
            this.dgvWastewaterInput.TabIndex = 14;
            // 
            // btnCalculate
            // 
            this.btnCalculate.Location = new System.Drawing.Point(608, 456);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(75, 25);
            this.btnCalculate.TabIndex = 15;
            this.btnCalculate.Text = "계산";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            // 
            // lblTotalResult
            // 
            this.lblTotalResult.AutoSize = true;
            this.lblTotalResult.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.lblTotalResult.Location = new System.Drawing.Point(22, 429);
            this.lblTotalResult.Name = "lblTotalResult";
            this.lblTotalResult.Size = new System.Drawing.Size(14, 13);
            this.lblTotalResult.TabIndex = 4;
            this.lblTotalResult.Text = ">";
            // 
            // cbMajorCategory
            // 
            this.cbMajorCategory.FormattingEnabled = true;
            this.cbMajorCategory.Location = new System.Drawing.Point(315, 45);
            this.cbMajorCategory.Name = "cbMajorCategory";
            this.cbMajorCategory.Size = new System.Drawing.Size(200, 20);
            this.cbMajorCategory.TabIndex = 3;
            // 
            // cbMinorUse
            // 
            this.cbMinorUse.FormattingEnabled = true;
            this.cbMinorUse.Location = new System.Drawing.Point(528, 45);
            this.cbMinorUse.Name = "cbMinorUse";
            this.cbMinorUse.Size = new System.Drawing.Size(150, 20);
            this.cbMinorUse.TabIndex = 4;
            // 
            // btnAddNewRow
            // 
            this.btnAddNewRow.Location = new System.Drawing.Point(24, 231);
            this.btnAddNewRow.Name = "btnAddNewRow";
            this.btnAddNewRow.Size = new System.Drawing.Size(75, 25);
            this.btnAddNewRow.TabIndex = 11;
            this.btnAddNewRow.Text = "추가";
            this.btnAddNewRow.UseVisualStyleBackColor = true;
            this.btnAddNewRow.Click += new System.EventHandler(this.btnAddNewRow_Click);
            // 
            // btnDeleteCheckedRows
            // 
            this.btnDeleteCheckedRows.Location = new System.Drawing.Point(106, 231);
            this.btnDeleteCheckedRows.Name = "btnDeleteCheckedRows";
            this.btnDeleteCheckedRows.Size = new System.Drawing.Size(75, 25);
            this.btnDeleteCheckedRows.TabIndex = 12;
            this.btnDeleteCheckedRows.Text = "삭제";
            this.btnDeleteCheckedRows.UseVisualStyleBackColor = true;
            this.btnDeleteCheckedRows.Click += new System.EventHandler(this.btnDeleteCheckedRows_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(313, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 10;
            this.label1.Text = "분류";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(525, 30);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 11;
            this.label2.Text = "용도";
            // 
            // txtFloorAreaA_Input
            // 
            this.txtFloorAreaA_Input.Location = new System.Drawing.Point(23, 90);
            this.txtFloorAreaA_Input.Name = "txtFloorAreaA_Input";
            this.txtFloorAreaA_Input.Size = new System.Drawing.Size(100, 21);
            this.txtFloorAreaA_Input.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(23, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 12);
            this.label3.TabIndex = 13;
            this.label3.Text = "면적 (A)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(134, 75);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(79, 12);
            this.label4.TabIndex = 15;
            this.label4.Text = "거실 개수 (R)";
            // 
            // txtRoomCountR_Input
            // 
            this.txtRoomCountR_Input.Location = new System.Drawing.Point(134, 90);
            this.txtRoomCountR_Input.Name = "txtRoomCountR_Input";
            this.txtRoomCountR_Input.Size = new System.Drawing.Size(100, 21);
            this.txtRoomCountR_Input.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(245, 75);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(51, 12);
            this.label5.TabIndex = 17;
            this.label5.Text = "정원 (P)";
            // 
            // txtCapacityP_Input
            // 
            this.txtCapacityP_Input.Location = new System.Drawing.Point(245, 90);
            this.txtCapacityP_Input.Name = "txtCapacityP_Input";
            this.txtCapacityP_Input.Size = new System.Drawing.Size(100, 21);
            this.txtCapacityP_Input.TabIndex = 7;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(356, 75);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 19;
            this.label6.Text = "급식인원";
            // 
            // txtKitchenPerson_Input
            // 
            this.txtKitchenPerson_Input.Location = new System.Drawing.Point(356, 90);
            this.txtKitchenPerson_Input.Name = "txtKitchenPerson_Input";
            this.txtKitchenPerson_Input.Size = new System.Drawing.Size(100, 21);
            this.txtKitchenPerson_Input.TabIndex = 8;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(467, 75);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(79, 12);
            this.label7.TabIndex = 21;
            this.label7.Text = "1일 급식 횟수";
            // 
            // txtKitchenMeals_Input
            // 
            this.txtKitchenMeals_Input.Location = new System.Drawing.Point(467, 90);
            this.txtKitchenMeals_Input.Name = "txtKitchenMeals_Input";
            this.txtKitchenMeals_Input.Size = new System.Drawing.Size(100, 21);
            this.txtKitchenMeals_Input.TabIndex = 9;
            // 
            // btnApplyToRow
            // 
            this.btnApplyToRow.Location = new System.Drawing.Point(603, 231);
            this.btnApplyToRow.Name = "btnApplyToRow";
            this.btnApplyToRow.Size = new System.Drawing.Size(75, 25);
            this.btnApplyToRow.TabIndex = 13;
            this.btnApplyToRow.Text = "입력";
            this.btnApplyToRow.UseVisualStyleBackColor = true;
            this.btnApplyToRow.Click += new System.EventHandler(this.btnApplyToRow_Click);
            // 
            // cbFloorType
            // 
            this.cbFloorType.FormattingEnabled = true;
            this.cbFloorType.Items.AddRange(new object[] {
            "지상",
            "지하"});
            this.cbFloorType.Location = new System.Drawing.Point(23, 45);
            this.cbFloorType.Name = "cbFloorType";
            this.cbFloorType.Size = new System.Drawing.Size(80, 20);
            this.cbFloorType.TabIndex = 0;
            // 
            // lblFloorType
            // 
            this.lblFloorType.AutoSize = true;
            this.lblFloorType.Location = new System.Drawing.Point(23, 30);
            this.lblFloorType.Name = "lblFloorType";
            this.lblFloorType.Size = new System.Drawing.Size(41, 12);
            this.lblFloorType.TabIndex = 25;
            this.lblFloorType.Text = "층구분";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(114, 30);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(17, 12);
            this.label8.TabIndex = 27;
            this.label8.Text = "층";
            // 
            // txtLevelType_Input
            // 
            this.txtLevelType_Input.Location = new System.Drawing.Point(116, 45);
            this.txtLevelType_Input.Name = "txtLevelType_Input";
            this.txtLevelType_Input.Size = new System.Drawing.Size(67, 21);
            this.txtLevelType_Input.TabIndex = 1;
            // 
            // lblNote
            // 
            this.lblNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblNote.Location = new System.Drawing.Point(25, 140);
            this.lblNote.Name = "lblNote";
            this.lblNote.Padding = new System.Windows.Forms.Padding(10);
            this.lblNote.Size = new System.Drawing.Size(653, 83);
            this.lblNote.TabIndex = 28;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(23, 122);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(37, 12);
            this.label9.TabIndex = 29;
            this.label9.Text = "비고 :";
            // 
            // lbProjectList
            // 
            this.lbProjectList.FormattingEnabled = true;
            this.lbProjectList.ItemHeight = 12;
            this.lbProjectList.Location = new System.Drawing.Point(20, 45);
            this.lbProjectList.Name = "lbProjectList";
            this.lbProjectList.Size = new System.Drawing.Size(299, 172);
            this.lbProjectList.TabIndex = 6;
            // 
            // lblProjectList
            // 
            this.lblProjectList.AutoSize = true;
            this.lblProjectList.Location = new System.Drawing.Point(20, 27);
            this.lblProjectList.Name = "lblProjectList";
            this.lblProjectList.Size = new System.Drawing.Size(81, 12);
            this.lblProjectList.TabIndex = 31;
            this.lblProjectList.Text = "프로젝트 목록";
            // 
            // btnNewProject
            // 
            this.btnNewProject.Location = new System.Drawing.Point(96, 226);
            this.btnNewProject.Name = "btnNewProject";
            this.btnNewProject.Size = new System.Drawing.Size(70, 25);
            this.btnNewProject.TabIndex = 7;
            this.btnNewProject.Text = "추가";
            this.btnNewProject.UseVisualStyleBackColor = true;
            this.btnNewProject.Click += new System.EventHandler(this.btnNewProject_Click);
            // 
            // btnDeleteProject
            // 
            this.btnDeleteProject.Location = new System.Drawing.Point(172, 226);
            this.btnDeleteProject.Name = "btnDeleteProject";
            this.btnDeleteProject.Size = new System.Drawing.Size(70, 25);
            this.btnDeleteProject.TabIndex = 8;
            this.btnDeleteProject.Text = "삭제";
            this.btnDeleteProject.UseVisualStyleBackColor = true;
            this.btnDeleteProject.Click += new System.EventHandler(this.btnDeleteProject_Click);
            // 
            // lblProjectName
            // 
            this.lblProjectName.AutoSize = true;
            this.lblProjectName.Location = new System.Drawing.Point(20, 265);
            this.lblProjectName.Name = "lblProjectName";
            this.lblProjectName.Size = new System.Drawing.Size(65, 12);
            this.lblProjectName.TabIndex = 35;
            this.lblProjectName.Text = "프로젝트명";
            // 
            // txtProjectName_Input
            // 
            this.txtProjectName_Input.Location = new System.Drawing.Point(20, 279);
            this.txtProjectName_Input.Name = "txtProjectName_Input";
            this.txtProjectName_Input.Size = new System.Drawing.Size(299, 21);
            this.txtProjectName_Input.TabIndex = 0;
            // 
            // txtLandArea_Input
            // 
            this.txtLandArea_Input.Location = new System.Drawing.Point(20, 359);
            this.txtLandArea_Input.Name = "txtLandArea_Input";
            this.txtLandArea_Input.Size = new System.Drawing.Size(299, 21);
            this.txtLandArea_Input.TabIndex = 2;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(20, 345);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(75, 12);
            this.label10.TabIndex = 37;
            this.label10.Text = "대지면적(㎡)";
            // 
            // lblRunoffF
            // 
            this.lblRunoffF.AutoSize = true;
            this.lblRunoffF.Location = new System.Drawing.Point(20, 425);
            this.lblRunoffF.Name = "lblRunoffF";
            this.lblRunoffF.Size = new System.Drawing.Size(70, 12);
            this.lblRunoffF.TabIndex = 39;
            this.lblRunoffF.Text = "유출계수(F)";
            // 
            // cbRunoffF_Input
            // 
            this.cbRunoffF_Input.FormattingEnabled = true;
            this.cbRunoffF_Input.Items.AddRange(new object[] {
            "0.95 (상업지역/도심지역)",
            "0.70 (상업지역/근린지역)",
            "0.50 (주거지역/단독주택단지)",
            "0.60 (주거지역/독립주택단지)",
            "0.75 (주거지역/연립주택단지)",
            "0.40 (주거지역/교외지역)",
            "0.70 (주거지역/아파트)",
            "0.80 (산업지역/산재지역)",
            "0.90 (산업지역/밀집지역)"});
            this.cbRunoffF_Input.Location = new System.Drawing.Point(20, 439);
            this.cbRunoffF_Input.Name = "cbRunoffF_Input";
            this.cbRunoffF_Input.Size = new System.Drawing.Size(297, 20);
            this.cbRunoffF_Input.TabIndex = 4;
            // 
            // txtRainfallR_Input
            // 
            this.txtRainfallR_Input.Location = new System.Drawing.Point(20, 478);
            this.txtRainfallR_Input.Name = "txtRainfallR_Input";
            this.txtRainfallR_Input.Size = new System.Drawing.Size(299, 21);
            this.txtRainfallR_Input.TabIndex = 5;
            // 
            // lblRainfallR
            // 
            this.lblRainfallR.AutoSize = true;
            this.lblRainfallR.Location = new System.Drawing.Point(20, 465);
            this.lblRainfallR.Name = "lblRainfallR";
            this.lblRainfallR.Size = new System.Drawing.Size(114, 12);
            this.lblRainfallR.TabIndex = 41;
            this.lblRainfallR.Text = "강우강도(R,mm/hr)";
            // 
            // btnSaveProject
            // 
            this.btnSaveProject.Location = new System.Drawing.Point(248, 226);
            this.btnSaveProject.Name = "btnSaveProject";
            this.btnSaveProject.Size = new System.Drawing.Size(70, 25);
            this.btnSaveProject.TabIndex = 9;
            this.btnSaveProject.Text = "저장";
            this.btnSaveProject.UseVisualStyleBackColor = true;
            this.btnSaveProject.Click += new System.EventHandler(this.btnSaveProject_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnNew);
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Controls.Add(this.txtLocationAddress_Input);
            this.groupBox1.Controls.Add(this.txtTotalFloorArea_Input);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.btnCalculateRunoff);
            this.groupBox1.Controls.Add(this.lblRunoffResult);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.lblProjectList);
            this.groupBox1.Controls.Add(this.btnSaveProject);
            this.groupBox1.Controls.Add(this.lbProjectList);
            this.groupBox1.Controls.Add(this.txtRainfallR_Input);
            this.groupBox1.Controls.Add(this.btnNewProject);
            this.groupBox1.Controls.Add(this.lblRainfallR);
            this.groupBox1.Controls.Add(this.cbRunoffF_Input);
            this.groupBox1.Controls.Add(this.btnDeleteProject);
            this.groupBox1.Controls.Add(this.lblRunoffF);
            this.groupBox1.Controls.Add(this.lblProjectName);
            this.groupBox1.Controls.Add(this.txtLandArea_Input);
            this.groupBox1.Controls.Add(this.txtProjectName_Input);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Location = new System.Drawing.Point(10, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(337, 662);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "프로젝트 관리/정보";
            // 
            // btnNew
            // 
            this.btnNew.Location = new System.Drawing.Point(20, 226);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(70, 25);
            this.btnNew.TabIndex = 50;
            this.btnNew.Text = "신규";
            this.btnNew.UseVisualStyleBackColor = true;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(19, 305);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(53, 12);
            this.label20.TabIndex = 49;
            this.label20.Text = "대지위치";
            // 
            // txtLocationAddress_Input
            // 
            this.txtLocationAddress_Input.Location = new System.Drawing.Point(19, 319);
            this.txtLocationAddress_Input.Name = "txtLocationAddress_Input";
            this.txtLocationAddress_Input.Size = new System.Drawing.Size(299, 21);
            this.txtLocationAddress_Input.TabIndex = 1;
            // 
            // txtTotalFloorArea_Input
            // 
            this.txtTotalFloorArea_Input.Location = new System.Drawing.Point(19, 399);
            this.txtTotalFloorArea_Input.Name = "txtTotalFloorArea_Input";
            this.txtTotalFloorArea_Input.Size = new System.Drawing.Size(299, 21);
            this.txtTotalFloorArea_Input.TabIndex = 3;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(19, 385);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(63, 12);
            this.label12.TabIndex = 47;
            this.label12.Text = "연면적(㎡)";
            // 
            // btnCalculateRunoff
            // 
            this.btnCalculateRunoff.Location = new System.Drawing.Point(247, 629);
            this.btnCalculateRunoff.Name = "btnCalculateRunoff";
            this.btnCalculateRunoff.Size = new System.Drawing.Size(70, 25);
            this.btnCalculateRunoff.TabIndex = 46;
            this.btnCalculateRunoff.Text = "계산";
            this.btnCalculateRunoff.UseVisualStyleBackColor = true;
            this.btnCalculateRunoff.Click += new System.EventHandler(this.btnCalculateRunoff_Click);
            // 
            // lblRunoffResult
            // 
            this.lblRunoffResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblRunoffResult.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.lblRunoffResult.Location = new System.Drawing.Point(22, 529);
            this.lblRunoffResult.Name = "lblRunoffResult";
            this.lblRunoffResult.Padding = new System.Windows.Forms.Padding(10);
            this.lblRunoffResult.Size = new System.Drawing.Size(295, 93);
            this.lblRunoffResult.TabIndex = 45;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(20, 514);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(65, 12);
            this.label11.TabIndex = 44;
            this.label11.Text = "우수량산정";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label21);
            this.groupBox2.Controls.Add(this.txtMinorUseFilter_Input);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.txtNote_Input);
            this.groupBox2.Controls.Add(this.cbMajorCategory);
            this.groupBox2.Controls.Add(this.btnCalculate);
            this.groupBox2.Controls.Add(this.btnApplyToRow);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.btnDeleteCheckedRows);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.btnAddNewRow);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.lblTotalResult);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.dgvWastewaterInput);
            this.groupBox2.Controls.Add(this.txtKitchenMeals_Input);
            this.groupBox2.Controls.Add(this.lblNote);
            this.groupBox2.Controls.Add(this.txtLevelType_Input);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.cbMinorUse);
            this.groupBox2.Controls.Add(this.txtKitchenPerson_Input);
            this.groupBox2.Controls.Add(this.lblFloorType);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.txtFloorAreaA_Input);
            this.groupBox2.Controls.Add(this.txtCapacityP_Input);
            this.groupBox2.Controls.Add(this.cbFloorType);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.txtRoomCountR_Input);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(366, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(700, 490);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "오수량 및 정화조 처리대상인원 산출";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(197, 29);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(29, 12);
            this.label21.TabIndex = 33;
            this.label21.Text = "검색";
            // 
            // txtMinorUseFilter_Input
            // 
            this.txtMinorUseFilter_Input.Location = new System.Drawing.Point(199, 44);
            this.txtMinorUseFilter_Input.Name = "txtMinorUseFilter_Input";
            this.txtMinorUseFilter_Input.Size = new System.Drawing.Size(100, 21);
            this.txtMinorUseFilter_Input.TabIndex = 2;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(578, 75);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(29, 12);
            this.label17.TabIndex = 31;
            this.label17.Text = "비고";
            // 
            // txtNote_Input
            // 
            this.txtNote_Input.Location = new System.Drawing.Point(578, 90);
            this.txtNote_Input.Name = "txtNote_Input";
            this.txtNote_Input.Size = new System.Drawing.Size(100, 21);
            this.txtNote_Input.TabIndex = 10;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblSewageFormula);
            this.groupBox3.Controls.Add(this.lblSewageJudgment);
            this.groupBox3.Controls.Add(this.label19);
            this.groupBox3.Controls.Add(this.lblStormJudgment);
            this.groupBox3.Controls.Add(this.label18);
            this.groupBox3.Controls.Add(this.lblStormFormula);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this.label15);
            this.groupBox3.Controls.Add(this.btnReviewPipeD);
            this.groupBox3.Controls.Add(this.label14);
            this.groupBox3.Controls.Add(this.label13);
            this.groupBox3.Controls.Add(this.cbSewagePipeD);
            this.groupBox3.Controls.Add(this.cbStormPipeD);
            this.groupBox3.Location = new System.Drawing.Point(366, 513);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(699, 123);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "관경 검토";
            // 
            // lblSewageFormula
            // 
            this.lblSewageFormula.AutoSize = true;
            this.lblSewageFormula.Location = new System.Drawing.Point(206, 77);
            this.lblSewageFormula.Name = "lblSewageFormula";
            this.lblSewageFormula.Size = new System.Drawing.Size(13, 12);
            this.lblSewageFormula.TabIndex = 55;
            this.lblSewageFormula.Text = ">";
            // 
            // lblSewageJudgment
            // 
            this.lblSewageJudgment.AutoSize = true;
            this.lblSewageJudgment.Location = new System.Drawing.Point(206, 97);
            this.lblSewageJudgment.Name = "lblSewageJudgment";
            this.lblSewageJudgment.Size = new System.Drawing.Size(13, 12);
            this.lblSewageJudgment.TabIndex = 54;
            this.lblSewageJudgment.Text = ">";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(140, 97);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(53, 12);
            this.label19.TabIndex = 53;
            this.label19.Text = "판     정:";
            // 
            // lblStormJudgment
            // 
            this.lblStormJudgment.AutoSize = true;
            this.lblStormJudgment.Location = new System.Drawing.Point(206, 46);
            this.lblStormJudgment.Name = "lblStormJudgment";
            this.lblStormJudgment.Size = new System.Drawing.Size(13, 12);
            this.lblStormJudgment.TabIndex = 52;
            this.lblStormJudgment.Text = ">";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(140, 46);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(53, 12);
            this.label18.TabIndex = 51;
            this.label18.Text = "판     정:";
            // 
            // lblStormFormula
            // 
            this.lblStormFormula.AutoSize = true;
            this.lblStormFormula.Location = new System.Drawing.Point(206, 26);
            this.lblStormFormula.Name = "lblStormFormula";
            this.lblStormFormula.Size = new System.Drawing.Size(13, 12);
            this.lblStormFormula.TabIndex = 50;
            this.lblStormFormula.Text = ">";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(140, 77);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(53, 12);
            this.label16.TabIndex = 49;
            this.label16.Text = "검 토 식:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(140, 26);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(53, 12);
            this.label15.TabIndex = 48;
            this.label15.Text = "검 토 식:";
            // 
            // btnReviewPipeD
            // 
            this.btnReviewPipeD.Location = new System.Drawing.Point(608, 89);
            this.btnReviewPipeD.Name = "btnReviewPipeD";
            this.btnReviewPipeD.Size = new System.Drawing.Size(70, 25);
            this.btnReviewPipeD.TabIndex = 2;
            this.btnReviewPipeD.Text = "검토";
            this.btnReviewPipeD.UseVisualStyleBackColor = true;
            this.btnReviewPipeD.Click += new System.EventHandler(this.btnReviewPipeD_Click);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(24, 75);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(53, 12);
            this.label14.TabIndex = 17;
            this.label14.Text = "오수관경";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(24, 25);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(53, 12);
            this.label13.TabIndex = 16;
            this.label13.Text = "우수관경";
            // 
            // cbSewagePipeD
            // 
            this.cbSewagePipeD.FormattingEnabled = true;
            this.cbSewagePipeD.Location = new System.Drawing.Point(26, 91);
            this.cbSewagePipeD.Name = "cbSewagePipeD";
            this.cbSewagePipeD.Size = new System.Drawing.Size(80, 20);
            this.cbSewagePipeD.TabIndex = 1;
            // 
            // cbStormPipeD
            // 
            this.cbStormPipeD.FormattingEnabled = true;
            this.cbStormPipeD.Location = new System.Drawing.Point(26, 41);
            this.cbStormPipeD.Name = "cbStormPipeD";
            this.cbStormPipeD.Size = new System.Drawing.Size(80, 20);
            this.cbStormPipeD.TabIndex = 0;
            // 
            // btnPrint_WastewaterQty
            // 
            this.btnPrint_WastewaterQty.Location = new System.Drawing.Point(635, 644);
            this.btnPrint_WastewaterQty.Name = "btnPrint_WastewaterQty";
            this.btnPrint_WastewaterQty.Size = new System.Drawing.Size(120, 30);
            this.btnPrint_WastewaterQty.TabIndex = 3;
            this.btnPrint_WastewaterQty.Text = "오수량 산출서";
            this.btnPrint_WastewaterQty.UseVisualStyleBackColor = true;
            this.btnPrint_WastewaterQty.Click += new System.EventHandler(this.btnPrint_WastewaterQty_Click);
            // 
            // btnPrint_Comprehensive
            // 
            this.btnPrint_Comprehensive.Location = new System.Drawing.Point(367, 644);
            this.btnPrint_Comprehensive.Name = "btnPrint_Comprehensive";
            this.btnPrint_Comprehensive.Size = new System.Drawing.Size(120, 30);
            this.btnPrint_Comprehensive.TabIndex = 4;
            this.btnPrint_Comprehensive.Text = "하수량산출서";
            this.btnPrint_Comprehensive.UseVisualStyleBackColor = true;
            this.btnPrint_Comprehensive.Click += new System.EventHandler(this.btnPrint_Comprehensive_Click);
            // 
            // btnPrint_Purification
            // 
            this.btnPrint_Purification.Location = new System.Drawing.Point(501, 644);
            this.btnPrint_Purification.Name = "btnPrint_Purification";
            this.btnPrint_Purification.Size = new System.Drawing.Size(120, 30);
            this.btnPrint_Purification.TabIndex = 5;
            this.btnPrint_Purification.Text = "정화조 처리인원";
            this.btnPrint_Purification.UseVisualStyleBackColor = true;
            this.btnPrint_Purification.Click += new System.EventHandler(this.btnPrint_Purification_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(943, 644);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(120, 30);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "작업종료";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1074, 686);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnPrint_Purification);
            this.Controls.Add(this.btnPrint_Comprehensive);
            this.Controls.Add(this.btnPrint_WastewaterQty);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "prinotor (BraleRia)";
            ((System.ComponentModel.ISupportInitialize)(this.dgvWastewaterInput)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Bound to _inputData, one row per building use.
        /// </summary>
        private DataGridView dgvWastewaterInput;
        private Button btnCalculate;
        /// <summary>
        /// Shows the N and Q totals written by DisplayFinalResults.
        /// </summary>
        private Label lblTotalResult;
        /// <summary>
        /// Items are the anonymous Major/Middle pair objects, from either the full list or the
        /// filtered one.
        /// </summary>
        private ComboBox cbMajorCategory;
        /// <summary>
        /// Items are WastewaterCriteria objects, with UseId as the value.
        /// </summary>
        private ComboBox cbMinorUse;
        private Button btnAddNewRow;
        private Button btnDeleteCheckedRows;
        private Label label1;
        private Label label2;
        private TextBox txtFloorAreaA_Input;
        private Label label3;
        private Label label4;
        private TextBox txtRoomCountR_Input;
        private Label label5;
        private TextBox txtCapacityP_Input;
        private Label label6;
        private TextBox txtKitchenPerson_Input;
        private Label label7;
        private TextBox txtKitchenMeals_Input;
        private Button btnApplyToRow;
        private ComboBox cbFloorType;
        private Label lblFloorType;
        private Label label8;
        private TextBox txtLevelType_Input;
        /// <summary>
        /// Shows the N and Q guidance built by UpdateInputControlsVisibility.
        /// </summary>
        private Label lblNote;
        private Label label9;

        /// <summary>
        /// Bound through a BindingSource over ProjectSummary items, with Id as the value.
        /// </summary>
        private ListBox lbProjectList;
        private Label lblProjectList;
        private Button btnNewProject;
        private Button btnDeleteProject;
        private Label lblProjectName;
        private TextBox txtProjectName_Input;
        private TextBox txtLandArea_Input;
        private Label label10;
        private Label lblRunoffF;
        /// <summary>
        /// Free text is allowed, and ParseDouble reads its leading number.
        /// </summary>
        private ComboBox cbRunoffF_Input;

        private TextBox txtRainfallR_Input;
        private Label lblRainfallR;
        private Button btnSaveProject;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label label11;
        /// <summary>
        /// Shows the runoff per second and per day.
        /// </summary>
        private Label lblRunoffResult;
        private Button btnCalculateRunoff;
        private TextBox txtTotalFloorArea_Input;
        private Label label12;
        private GroupBox groupBox3;
        /// <summary>
        /// The pipe review parses its Text as an int, as it does for the storm combo below.
        /// </summary>
        private ComboBox cbSewagePipeD;
        private ComboBox cbStormPipeD;
        private Button btnReviewPipeD;
        private Label label14;
        private Label label13;
        private Label lblStormJudgment;
        private Label label18;
        private Label lblStormFormula;
        private Label label16;
        private Label label15;
        private Label lblSewageFormula;
        private Label lblSewageJudgment;
        private Label label19;
        private Label label17;
        private TextBox txtNote_Input;
        private Label label20;
        private TextBox txtLocationAddress_Input;

        // 인쇄 버튼 선언
        private Button btnPrint_WastewaterQty;
        private Button btnPrint_Comprehensive;
        private Button btnPrint_Purification;

        // Label 21
        private Label label21;
        /// <summary>
        /// Its text narrows both the category list and the use list.
        /// </summary>
        private TextBox txtMinorUseFilter_Input;

        // 신규/닫기 버튼 선언
        private Button btnNew;
        private Button btnClose;
    }
}
