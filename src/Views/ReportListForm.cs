/*
 * Lists saved density-test reports in a paged grid, with date, customer and part filters, and lets
 * the user delete, print or export them. Each filter or paging action updates `_page` or
 * `_pageSize` and then calls LoadDataAsync. That method asks ReportController.AdvancedFilter for
 * one page on a worker thread and binds the returned DataTable to the grid. It then rebuilds the
 * Print and Delete button columns and relabels the columns. The page table is kept in
 * `_currentPage` so that CSV export writes exactly the rows on screen. Printing draws a single
 * grid row as a one-page report, using the company details and the column titles loaded in the
 * constructor.
 */
using System.Data;
using System.Drawing.Printing;
using System.Text;
using QuanoTro.Controllers;
using QuanoTro.Models;

namespace QuanoTro.Views
{
    public class ReportListForm : Form
    {
        // ---------------- CONTROLS ----------------
        private DataGridView grid;

        private DateTimePicker dtFrom;
        private DateTimePicker dtTo;
        private TextBox txtCustomer;
        private TextBox txtPart;

        private Button btnSearch;
        private Button btnReset;

        private Button btnPrev;
        private Button btnNext;
        private Button btnExport;
        private Button btnPrint;
        private Label lblPage;
        private ComboBox cmbPageSize;

        private StatusStrip status;
        private ToolStripStatusLabel lblCount;

        // ---------------- STATE ----------------
        private int _page = 1;
        /// <summary>
        /// Rows per page; starts at 25 to match the page-size combo's initial selection of index 1.
        /// </summary>
        private int _pageSize = 25;
        /// <summary>
        /// Total matching rows across all pages, written through the out parameter of
        /// AdvancedFilter on each load; it drives the page label and the Next button limit.
        /// </summary>
        private int _totalRows;

        private readonly ReportController _controller = new();
        private readonly ReportSettingController _reportSettingController = new();
        private readonly CompanyController _companyController = new();

        /// <summary>
        /// Custom labels for columns C1 to C7; each null title falls back to a fixed default in
        /// both the grid headers and the printout.
        /// </summary>
        private ReportSettingModel? _reportTitles;
        /// <summary>
        /// The page last bound to the grid; ExportCSV reads it, so an export holds only the current
        /// page and not the whole filtered set.
        /// </summary>
        private DataTable? _currentPage;
        /// <summary>
        /// Index of the row handed to PrintSingleRow by the toolbar Print button; PrintPreview
        /// resets it to 0 each time.
        /// </summary>
        private int _printRowIndex = 0;
        public ReportListForm()
        {
            // BuildUI must run before the date pickers are set and before the first load, because
            // it creates every control those steps touch.
            InitForm();
            BuildUI();
            // Loads company details once here; PrintSingleRow reads `_companyController.Company`
            // for the header and footer.
            _companyController.Load();
            dtTo.Value = DateTime.Today;
            dtFrom.Value = DateTime.Today.AddDays(-30);
            // Titles are read before the first load so SetCustomColumnTitles can use them when the
            // first page arrives.
            _reportTitles = _reportSettingController.LoadReport();
            // The initial load is started without awaiting, so the constructor returns while the
            // query runs; the grid fills when the task completes on the UI context.
            _ = LoadDataAsync();
        }

        private void InitForm()
        {
            Text = "Saved Reports";
            Dock = DockStyle.Fill;
            BackColor = Color.White;
            Font = new Font("Segoe UI", 9.5f);
        }

        private void BuildUI()
        {
            // ---------------- FILTER ----------------
            var filter = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 52,
                Padding = new Padding(10),
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                BackColor = Color.FromArgb(245, 247, 250)
            };

            dtFrom = CreateDate();
            dtTo = CreateDate();
            txtCustomer = CreateBox("Customer");
            txtPart = CreateBox("Part");

            btnSearch = CreateButton("🔍 Search", Color.FromArgb(52, 152, 219));
            btnReset = CreateButton("⟲ Reset", Color.FromArgb(149, 165, 166));

            // A new search always returns to page 1, because the old page number may be past the
            // end of the new result set.
            btnSearch.Click += async (s, e) => { _page = 1; await LoadDataAsync(); };
            // Reset restores the default 30-day window ending today and clears the text filters
            // before reloading page 1.
            btnReset.Click += async (s, e) =>
            {
                dtFrom.Value = DateTime.Today.AddDays(-30);
                dtTo.Value = DateTime.Today;
                txtCustomer.Clear();
                txtPart.Clear();
                _page = 1;
                await LoadDataAsync();
            };



            filter.Controls.AddRange(new Control[]
            {
                new Label { Text = "From", Padding = new Padding(0, 6, 0, 0), Width = 50 }, dtFrom,
                new Label { Text = "To", Padding = new Padding(20, 6, 0, 0), Width = 50 }, dtTo,
                new Label { Text = "Customer", Padding = new Padding(20, 6, 0, 0), Width = 85 }, txtCustomer,
                new Label { Text = "Part", Padding = new Padding(20, 6, 0, 0), Width = 50 }, txtPart,
                btnSearch, btnReset
            });

            // ---------------- GRID ----------------
            grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };




            // Styling is applied before any data is bound, so the wrap mode and header height
            // already hold when the first columns are generated.
            StyleGrid(grid);
            grid.CellDoubleClick += (s, e) =>
            {
                // Header clicks arrive with RowIndex -1 and are ignored; a data row opens
                // ReportDetailForm modally, and the form is disposed when it closes.
                if (e.RowIndex >= 0)
                    using (var details = new ReportDetailForm(grid.Rows[e.RowIndex])) details.ShowDialog(this);
            };


            // ---------------- PAGE BAR ----------------
            var pager = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 44,
                Padding = new Padding(10),
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false
            };

            btnPrev = CreateButton("◀ Prev", Color.FromArgb(52, 73, 94));
            btnNext = CreateButton("Next ▶", Color.FromArgb(52, 73, 94));
            btnExport = CreateButton("⬇ Export", Color.FromArgb(155, 89, 182));
            btnPrint = CreateButton("🖨 Print", Color.FromArgb(39, 174, 96));
            lblPage = new Label { AutoSize = true, Padding = new Padding(10, 8, 0, 0) };
            cmbPageSize = new ComboBox { Width = 70, DropDownStyle = ComboBoxStyle.DropDownList };
            cmbPageSize.Items.AddRange(new object[] { 10, 25, 50, 100 });
            // Selected before the SelectedIndexChanged handler is attached, so building the form
            // does not start an extra load; index 1 is the value 25.
            cmbPageSize.SelectedIndex = 1;
            cmbPageSize.SelectedIndexChanged += async (s, e) =>
            {
                // The items are boxed ints, so Convert.ToInt32 unboxes the selected value;
                // changing the size resets to page 1 because the old page number no longer maps to
                // the same rows.
                _pageSize = Convert.ToInt32(cmbPageSize.SelectedItem);
                _page = 1;
                await LoadDataAsync();
            };

            // Prev stops at page 1 and does nothing there.
            btnPrev.Click += async (s, e) => { if (_page > 1) { _page--; await LoadDataAsync(); } };
            // Next is allowed only while rows lie beyond the current page: with 51 rows and a size
            // of 25, page 2 gives 50 < 51 and moves to page 3, while page 3 gives 75 < 51 and
            // stops.
            btnNext.Click += async (s, e) => { if (_page * _pageSize < _totalRows) { _page++; await LoadDataAsync(); } };
            btnExport.Click += ExportCSV;
            btnPrint.Click += PrintPreview;

            pager.Controls.AddRange(new Control[]
            {
                btnPrev, btnNext, lblPage,
                new Label { Text="Page Size", Margin=new Padding(15,8,0,0) },
                cmbPageSize,
                 btnExport, btnPrint
            });

            // ---------------- STATUS ----------------
            status = new StatusStrip();
            lblCount = new ToolStripStatusLabel("Records: 0");
            status.Items.Add(lblCount);

            // Docked controls are laid out in reverse order of adding, so the status strip, filter
            // bar and pager take their edges first and the Fill grid takes the space left over.
            Controls.Add(grid);
            Controls.Add(pager);
            Controls.Add(filter);
            Controls.Add(status);
        }


        private async Task LoadDataAsync()
        {
            // The grid is unbound while the query runs, so stale rows are not shown under the
            // "Loading..." text.
            lblCount.Text = "Loading...";
            grid.DataSource = null;
            // Filter text is trimmed and copied into locals before the work moves off the UI
            // thread.
            string customer = txtCustomer.Text.Trim(), part = txtPart.Text.Trim();

            // The upper date bound passed is the start of the day after the To date, e.g. To = 10
            // March gives 11 March 00:00; the two null arguments are passed as they stand.
            _currentPage = await Task.Run(() =>
                _controller.AdvancedFilter(
                    customer, part, null, null, dtFrom.Value.Date, dtTo.Value.Date.AddDays(1),
                    _page, _pageSize, out _totalRows));

            grid.DataSource = _currentPage;
            // Binding a new DataSource regenerates the data columns, so the action columns and
            // header titles are reapplied after every load.
            AddActionColumns();
            SetCustomColumnTitles();

            // Page count is the ceiling of rows over size, with a floor of 1: 51 rows at 25 per
            // page gives ceil(2.04) = 3, and 0 rows gives "Page 1 / 1".
            var pages = Math.Max(1, (int)Math.Ceiling(_totalRows / (double)_pageSize));
            lblPage.Text = $"Page {_page} / {pages}";
            lblCount.Text = $"Records: {_totalRows}";
        }

        /// <summary>
        /// Removes any existing Print and Delete columns before inserting fresh ones, so repeated
        /// loads never stack duplicate button columns.
        /// </summary>
        private void AddActionColumns()
        {
            // ---------------- PRINT BUTTON ----------------
            if (grid.Columns["Print"] != null)
                grid.Columns.Remove("Print");

            // UseColumnTextForButtonValue shows the same icon on every row instead of a cell
            // value.
            var printBtn = new DataGridViewButtonColumn
            {
                Name = "Print",
                Text = "🖨",
                Width = 40,
                UseColumnTextForButtonValue = true,
                FlatStyle = FlatStyle.Flat
            };

            // ---------------- DELETE BUTTON ----------------
            if (grid.Columns["Delete"] != null)
                grid.Columns.Remove("Delete");

            var deleteBtn = new DataGridViewButtonColumn
            {
                Name = "Delete",
                Text = "🗑",
                Width = 40,
                UseColumnTextForButtonValue = true,
                FlatStyle = FlatStyle.Flat
            };

            // Insert LEFT → other columns RIGHT
            grid.Columns.Insert(0, printBtn);
            // Print is inserted at index 0 and Delete at index 1, so these two columns come before
            // all data columns.
            grid.Columns.Insert(1, deleteBtn);

            // Detach first then attach (avoid duplicate handler)
            grid.CellClick -= Grid_CellClick;
            grid.CellClick += Grid_CellClick;
        }

        /// <summary>
        /// Maps data column names to display headers; the "\n" in a header wraps it onto two lines
        /// under the header style set in StyleGrid.
        /// </summary>
        private void SetCustomColumnTitles()
        {
            var titles = new Dictionary<string, string>
            {
                { "C1", _reportTitles?.ReportTitle1 ?? "Customer" },
                { "C2", _reportTitles?.ReportTitle2 ?? "Part No" },
                { "C3", _reportTitles?.ReportTitle3 ?? "Part Name" },
                { "C4", _reportTitles?.ReportTitle4 ?? "Heat No" },
                { "C5", _reportTitles?.ReportTitle5 ?? "Shift" },
                { "C6", _reportTitles?.ReportTitle6 ?? "Operator" },
                { "C7", _reportTitles?.ReportTitle7 ?? "Batch Size" },
                { "AtmAir", "Atmospheric\nAir Weight" },
                { "AtmWater", "Atmospheric\nWater Weight" },
                { "AtmDensity", "Atmospheric\nDensity" },
                { "VacAir", "Vaccum\nAir Weight" },
                { "VacWater", "Vaccum\nWater Weight" },
                { "VacDensity", "Vaccum\nDensity" },
                { "DensityIndex", "Density\nIndex" },
                { "CreatedOn", "Created\nDate" },
                { "Id", "Report\nID" }
            };


            foreach (var kv in titles)
            {
                // Only columns present in the bound table are relabelled; any key the query did
                // not return is skipped.
                if (grid.Columns.Contains(kv.Key))
                {
                    grid.Columns[kv.Key].HeaderText = kv.Value;
                    grid.Columns[kv.Key].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter; // Center the header text
                }
            }

        }





        /// <summary>
        /// Handles clicks on the Print and Delete button columns; a click on any other column does
        /// nothing after the row's Id is read.
        /// </summary>
        private void Grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            var column = grid.Columns[e.ColumnIndex].Name;
            var row = grid.Rows[e.RowIndex];
            // The Id cell is read for every data-row click, before the column is checked, and it
            // supplies the key for Delete.
            int id = Convert.ToInt32(row.Cells["Id"].Value);

            // DELETE
            if (column == "Delete")
            {
                var result = MessageBox.Show(
                    "Delete this record?",
                    "Confirm",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);

                if (result == DialogResult.Yes)
                {
                    // After deleting, the same page number is reloaded without awaiting, so the
                    // remaining rows shift up and the counts refresh.
                    _controller.Delete(id);
                    _ = LoadDataAsync();
                }
            }

            // PRINT (SINGLE ROW ONLY)
            if (column == "Print")
            {
                PrintSingleRow(row);
            }
        }

        /// <summary>
        /// Builds a one-page PrintDocument for one grid row and shows it in a preview dialog. The
        /// PrintPage handler moves a vertical cursor `y` down the page section by section.
        /// </summary>
        private void PrintSingleRow(DataGridViewRow row)
        {
            PrintDocument doc = new PrintDocument();
            // Captured by the PrintPage lambda; if it is null or fails IsValid, both the company
            // header and the footer are left out.
            var company = _companyController.Company;

            doc.PrintPage += (s, e) =>
            {
                // Layout uses a fixed left edge of 50, while the width and right edge come from
                // MarginBounds; each section adds its height to `y` before the next one is drawn.
                float y = 50;
                float printWidth = e.MarginBounds.Width;
                float startX = 50;

                // ---------------- FONTS ----------------
                using Font titleFont = new Font("Segoe UI", 16, FontStyle.Bold);
                using Font sectionFont = new Font("Segoe UI", 12, FontStyle.Bold);
                using Font normalFont = new Font("Segoe UI", 10);
                using Font labelFont = new Font("Segoe UI", 10, FontStyle.Bold);
                using Font tableFont = new Font("Segoe UI", 10);

                // ---------------- COMPANY ----------------
                if (company != null && company.IsValid())
                {
                    // The logo is drawn only when its file exists; it is disposed straight after
                    // drawing and scaled to 80 by 80.
                    if (File.Exists(company.LogoPath))
                    {
                        using (Image logo = Image.FromFile(company.LogoPath))
                            e.Graphics.DrawImage(logo, startX, y, 80, 80);
                    }

                    // Company text starts 100 units right of the left edge, leaving room for the
                    // 80-unit logo.
                    float textX = startX + 100;

                    e.Graphics.DrawString(company.Name.ToUpper(), titleFont, Brushes.Black, textX, y);
                    y += 30;
                    e.Graphics.DrawString($"Phone: {company.Phone} ", normalFont, Brushes.Black, textX, y);
                    y += 20;


                    y += 40;

                    e.Graphics.DrawLine(Pens.Black, startX, y, e.MarginBounds.Right, y);
                    y += 20;
                }

                // ---------------- TITLE ----------------
                string header = "DENSITY INDEX TEST REPORT";
                SizeF headerSize = e.Graphics.MeasureString(header, titleFont);
                // Centred within the margin width: with printWidth 600 and a header 300 wide, x =
                // 50 + (600 - 300) / 2 = 200.
                e.Graphics.DrawString(header, titleFont, Brushes.Black, startX + (printWidth - headerSize.Width) / 2, y);
                y += 40;

                // ---------------- REPORT INFO ----------------
                e.Graphics.DrawString($"Report No: {row.Cells["Id"].Value}", labelFont, Brushes.Black, startX, y);
                // CreatedOn is converted and shown as day-month-year; the right-hand field of each
                // info line sits 300 units from the left edge.
                e.Graphics.DrawString($"Date: {Convert.ToDateTime(row.Cells["CreatedOn"].Value):dd-MM-yyyy}",
                    labelFont, Brushes.Black, startX + 300, y);
                y += 25;

                e.Graphics.DrawString($"{_reportTitles?.ReportTitle1 ?? "Customer"}: {row.Cells["C1"].Value}",
               normalFont, Brushes.Black, startX, y);
                e.Graphics.DrawString($"{_reportTitles?.ReportTitle2 ?? "Part No"}: {row.Cells["C2"].Value}",
                    normalFont, Brushes.Black, startX + 300, y);
                y += 25;

                e.Graphics.DrawString($"{_reportTitles?.ReportTitle3 ?? "Part Name"}: {row.Cells["C3"].Value}",
               normalFont, Brushes.Black, startX, y);
                e.Graphics.DrawString($"{_reportTitles?.ReportTitle4 ?? "Heat No"}: {row.Cells["C4"].Value}",
                    normalFont, Brushes.Black, startX + 300, y);
                y += 25;

                e.Graphics.DrawString($"{_reportTitles?.ReportTitle5 ?? "Shift"}: {row.Cells["C5"].Value}",
               normalFont, Brushes.Black, startX, y);
                e.Graphics.DrawString($"{_reportTitles?.ReportTitle6 ?? "Operator"}: {row.Cells["C6"].Value}",
                    normalFont, Brushes.Black, startX + 300, y);
                y += 25;

                e.Graphics.DrawString($"{_reportTitles?.ReportTitle7 ?? "Batch Size"}: {row.Cells["C7"].Value}",
                   normalFont, Brushes.Black, startX, y);
                y += 35;

                // ---------------- SECTION TITLE ----------------
                e.Graphics.DrawString("ATMOSPHERIC / VACUUM WEIGHTS AND CALCULATED DENSITY",
                    sectionFont, Brushes.Black, startX, y);
                y += 25;

                // ---------------- TABLE HEADER ----------------
                string[] headers = { "Parameter", "Value", "Units" };
                // The column widths give Parameter, Value and Units left edges at startX, +300 and
                // +450.
                int[] colWidths = { 300, 150, 100 };
                float tx = startX;

                for (int i = 0; i < headers.Length; i++)
                {
                    e.Graphics.DrawString(headers[i], labelFont, Brushes.Black, tx, y);
                    tx += colWidths[i];
                }
                y += 25;

                // ---------------- TABLE ROWS ----------------
                void PrintRow(string param, object val, string unit)
                {
                    // This local function changes the captured `tx` and `y`, so each call draws
                    // one line and moves the cursor down 20 units for the next row.
                    tx = startX;

                    e.Graphics.DrawString(param, tableFont, Brushes.Black, tx, y);
                    tx += colWidths[0];

                    // A null cell value is passed to DrawString as a null string.
                    e.Graphics.DrawString(val?.ToString(), tableFont, Brushes.Black, tx, y);
                    tx += colWidths[1];

                    e.Graphics.DrawString(unit, tableFont, Brushes.Black, tx, y);

                    y += 20;
                }

                PrintRow("Atmospheric Air Weight", row.Cells["AtmAir"].Value, "g");
                PrintRow("Atmospheric Water Weight", row.Cells["AtmWater"].Value, "g");
                PrintRow("Atmospheric Density (Calculated)", row.Cells["AtmDensity"].Value, "g/cm³");
                PrintRow("Vaccum Air Weight", row.Cells["VacAir"].Value, "g");
                PrintRow("Vaccum Water Weight", row.Cells["VacWater"].Value, "g");
                PrintRow("Vaccum Density (Calculated)", row.Cells["VacDensity"].Value, "g/cm³");
                // The unit strings are fixed labels here; the values themselves come unchanged
                // from the row's cells.
                PrintRow("Density Index", row.Cells["DensityIndex"].Value, "%");

                y += 25;

                // ---------------- REMARKS ----------------
                e.Graphics.DrawString("Remarks:", labelFont, Brushes.Black, startX, y);
                // The first remarks line starts 70 units in, after the "Remarks:" label; the
                // second line spans the full width.
                e.Graphics.DrawLine(Pens.Black, startX + 70, y + 15, e.MarginBounds.Right, y + 15);
                y += 20;
                e.Graphics.DrawLine(Pens.Black, startX, y + 15, e.MarginBounds.Right, y + 15);
                y += 35;

                // ---------------- RESULT ----------------
                e.Graphics.DrawString("RESULT", sectionFont, Brushes.Black, startX, y);
                y += 25;
                e.Graphics.DrawString("Pass / Fail : ", labelFont, Brushes.Black, startX, y);
                e.Graphics.DrawLine(Pens.Black, startX + 80, y + 15, startX + 250, y + 15);
                y += 20;
                e.Graphics.DrawString("Criteria: Density index within specified limits", normalFont, Brushes.Black, startX, y);
                y += 40;

                // ---------------- SIGNATURE ----------------
                e.Graphics.DrawLine(Pens.Black, e.MarginBounds.Right - 250, y + 25, e.MarginBounds.Right, y + 25);
                y += 35;
                e.Graphics.DrawString("Authorized (Name & Signature)", normalFont, Brushes.Black,
                    e.MarginBounds.Right - 220, y);
                y += 40;
                e.Graphics.DrawLine(Pens.Black, startX, y, e.MarginBounds.Right, y);
                y += 15;

                // ---------------- FOOTER ----------------
                if (company != null && company.IsValid())
                {
                    using Font boldName = new Font("Segoe UI", 12, FontStyle.Bold);
                    using Font normalInfo = new Font("Segoe UI", 10);
                    using Font addrFont = new Font("Segoe UI", 10);

                    using StringFormat center = new StringFormat
                    {
                        Alignment = StringAlignment.Center
                    };

                    string namePart = company.Name;
                    string phonePart = $", {company.Phone}";

                    // Name and phone are measured in their own fonts so the two runs can be
                    // centred together: widths 200 and 100 with printWidth 600 give a start of 50
                    // + (600 - 300) / 2 = 200.
                    SizeF nameSize = e.Graphics.MeasureString(namePart, boldName);
                    SizeF phoneSize = e.Graphics.MeasureString(phonePart, normalInfo);

                    float totalWidth = nameSize.Width + phoneSize.Width;
                    float startXFooter = startX + (printWidth - totalWidth) / 2;

                    e.Graphics.DrawString(namePart, boldName, Brushes.Gray, startXFooter, y);

                    // The phone run starts where the bold name ends and sits 2 units lower to line
                    // up with the smaller font.
                    e.Graphics.DrawString(phonePart, normalInfo, Brushes.Gray,
                                          startXFooter + nameSize.Width, y + 2);

                    y += 25;

                    // The address is centred in a box 60 units high across the margin width, so a
                    // long address wraps inside it.
                    RectangleF addressRect = new RectangleF(startX, y, printWidth, 60);

                    e.Graphics.DrawString(company.Address, addrFont, Brushes.Gray,
                                          addressRect, center);
                }

                // The report always fits on one page, so no further PrintPage calls are requested.
                e.HasMorePages = false;
            };

            // The dialog is disposed when this method returns; the preview renders the document by
            // raising PrintPage.
            using var preview = new PrintPreviewDialog
            {
                Document = doc,
                Width = 1000,
                Height = 700
            };

            preview.ShowDialog(this);
        }


        /// <summary>
        /// The toolbar Print button previews only the first grid row; with no rows it does nothing.
        /// </summary>
        private void PrintPreview(object sender, EventArgs e)
        {
            if (grid.Rows.Count == 0)
                return;

            _printRowIndex = 0;
            PrintSingleRow(grid.Rows[_printRowIndex]);
        }





        private void ExportCSV(object? sender, EventArgs e)
        {
            // There is nothing to export until a page has loaded with at least one row.
            if (_currentPage == null || _currentPage.Rows.Count == 0)
                return;

            // The suggested file name embeds today's date in the form yyyyMMdd.
            using var sfd = new SaveFileDialog
            {
                Filter = "CSV (*.csv)|*.csv",
                FileName = $"Reports_{DateTime.Now:yyyyMMdd}.csv"
            };

            if (sfd.ShowDialog() != DialogResult.OK)
                return;

            var sb = new System.Text.StringBuilder();

            // Header
            foreach (DataColumn col in _currentPage.Columns)
                sb.Append(col.ColumnName + ",");
            // Removes the trailing comma left after the last header name.
            sb.Length--;
            sb.AppendLine();

            // Rows
            foreach (DataRow row in _currentPage.Rows)
            {
                foreach (var item in row.ItemArray)
                {
                    // A value holding a comma, quote or line break is quoted, its quotes doubled
                    string text = item?.ToString() ?? "";
                    // For example, the value a,"b" is written as "a,""b""", while a plain value
                    // such as 12.5 is written unquoted.
                    sb.Append((text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text) + ",");
                }
                // Drops the comma after the row's last value before ending the line.
                sb.Length--;
                sb.AppendLine();
            }

            // Overwrites any existing file at the chosen path, writing the text as UTF-8.
            File.WriteAllText(sfd.FileName, sb.ToString(), System.Text.Encoding.UTF8);
            MessageBox.Show("Export completed");
        }


        /// <summary>
        /// The label text is set only as the box's accessible name; no placeholder text is shown.
        /// </summary>
        private TextBox CreateBox(string ph) => new TextBox { Width = 110, AccessibleName = ph };
        private DateTimePicker CreateDate() => new DateTimePicker { Width = 120, Format = DateTimePickerFormat.Short };
        private Button CreateButton(string t, Color c)
        {
            return new Button
            {
                Text = t,
                Width = 90,
                Height = 32,
                FlatStyle = FlatStyle.Flat,
                BackColor = c,
                ForeColor = Color.White
            };
        }

        private void StyleGrid(DataGridView grid)
        {
            // The header font is derived from the form's font set in InitForm, so headers are bold
            // Segoe UI 9.5.
            grid.ColumnHeadersDefaultCellStyle.Font = new Font(this.Font, FontStyle.Bold);
            grid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(52, 152, 219);
            grid.DefaultCellStyle.SelectionForeColor = Color.White;

            // Extra padding for better readability
            grid.RowTemplate.Height = 40;

            // ---------------- MULTI-LINE HEADERS ----------------
            grid.DefaultCellStyle.WrapMode = DataGridViewTriState.True; // enables text wrapping
            grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;        // wrap header text
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;                  // rows auto adjust to text
            grid.ColumnHeadersHeight = 60;                                                  // increase header height for 2-line
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing; // user can resize header
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter; // center align
        }

    }


}
