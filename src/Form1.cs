/*
 * Hosts the 8 × 12 plate grid, the controls that edit the plate layout, the analysis thresholds
 * and the results table. Cells are named A01…H12. Each edit button sends the selected IDs to a
 * Program method, gets the changed cells back as ID → [name, option] and redraws them through
 * updateCellsData. Analysis copies the thresholds into Program's dictionaries before calling
 * processPlates. Program.pcrType picks the results table: 0 gives the DNA concentration columns,
 * and 1 gives the NRAS columns plus a checkbox column whose visibility follows the settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;

using SysaRia.Properties;

namespace SysaRia
{
    /// <summary>
    /// The main window: the plate layout, the instrument data, the analysis and its results.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Column names of the NRAS results table, as the table settings dialog names them
        /// </summary>
        private static readonly string[] nrasHeaders = { "Образец",
            "Контрольная Ct", "Контрольная Средний Ct", "Контрольная Дельта", "Контрольная Результат", "Контрольная Примечание",
            "G12/13X Ct", "G12/13X Дельта", "G12/13X TO", "G12/13X Результат", "G12/13X Примечание",
            "Q61X Ct", "Q61X Дельта", "Q61X TO", "Q61X Результат", "Q61X Примечание" };
        /// <summary>
        /// Column names of the DNA concentration results table; the last one is filled by the controls only
        /// </summary>
        private static readonly string[] concentrationHeaders = { "Образец", "Разведение", "Ct", "Средний Ct", "Дельта Ct", "Результат", "" };

        private DataGridView plateDataGridView;
        private ComboBox pcrTypeCB;
        private ComboBox sourceNameCB;
        private ComboBox optionCB;
        private Button setSourceButton;
        private Button setOptionButton;
        private Button renameButton;
        private Button clearButton;
        private Button loadLayoutButton;
        private Button saveLayoutButton;
        private Button loadDataButton;
        private Button analyseButton;
        private Button tableSettingsButton;
        private Button conclusionButton;
        private Button printButton;
        private NumericUpDown toGNUD;
        private NumericUpDown toQNUD;
        private NumericUpDown acGNUD;
        private NumericUpDown acQNUD;
        private Label pcrTypeLabel;
        private Label sourceNameLabel;
        private Label optionLabel;
        private Label toGLabel;
        private Label toQLabel;
        private Label acGLabel;
        private Label acQLabel;
        private Label resultsValidityLabel;
        public DataGridView resultsDataGridView;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Columns go in before rows, because a DataGridView with no columns refuses new rows.
        /// </summary>
        public Form1()
        {
            InitializeComponent();

            // 12 columns 1–12 and 8 rows A–H; a cell shows the sample name and the option
            for (int i = 1; i < 13; i++)
                plateDataGridView.Columns.Add("col" + i, i.ToString());
            foreach (string letter in new string[] { "A", "B", "C", "D", "E", "F", "G", "H" })
                plateDataGridView.Rows[plateDataGridView.Rows.Add()].HeaderCell.Value = letter;

            // Both AC boxes start from Program.QCfamK. A NumericUpDown throws
            // ArgumentOutOfRangeException for a value outside its Minimum and Maximum, left here
            // at the defaults 0 and 100.
            acGNUD.Value = (decimal)Program.QCfamK;
            acQNUD.Value = (decimal)Program.QCfamK;
            // The combo starts at index -1, so assigning an index from 0 up raises
            // SelectedIndexChanged, which sets up the option list and label at start.
            pcrTypeCB.SelectedIndex = Program.pcrType;
        }

        /// <summary>
        /// Shows the given cells in the plate grid.
        /// </summary>
        /// <param name="cells">The IDs of the cells (A01…H12) with their name and option</param>
        public void updateCellsData(Dictionary<string, List<string>> cells)
        {
            // The letter gives the row and the digits the column, both counted from zero: C07
            // gives row 2, column 6. Each list needs at least two items; name and option go on two
            // lines, which the grid's wrap mode shows.
            foreach (string key in cells.Keys)
            {
                plateDataGridView.Rows[key[0] - 'A'].Cells[int.Parse(key.Substring(1)) - 1].Value = cells[key][0] + Environment.NewLine + cells[key][1];
            }
        }

        /// <summary>
        /// Shows the results of the analysis.
        /// </summary>
        /// <param name="validityResult">The text about the validity of the controls</param>
        /// <param name="results">The rows of the results, the fields separated with ';'</param>
        public void fillResultsTable(string validityResult, List<string> results)
        {
            // Columns are rebuilt on each call, which drops the old rows. Each result is split on
            // ';' into the columns in order, and the NRAS checkboxes start unchecked.
            resultsValidityLabel.Text = validityResult;
            setResultsColumns(Program.pcrType == 0 ? concentrationHeaders : nrasHeaders);
            foreach (string result in results)
                addResultsRow(result.Split(new char[] { ';' }), false);
        }

        /// <summary>
        /// Returns the text about the validity of the controls.
        /// </summary>
        public string returnResultsValidityLabelText()
        {
            return resultsValidityLabel.Text;
        }

        /// <summary>
        /// Loads the NRAS results saved with a conclusion: the validity text, then one row per
        /// line with the checkbox last, up to "End of results".
        /// </summary>
        /// <param name="filePath">The path to the conclusion file</param>
        public void loadResults(string filePath)
        {
            using (StreamReader sr = new StreamReader(filePath))
            {
                resultsValidityLabel.Text = sr.ReadLine();
                setResultsColumns(nrasHeaders);
                string line;
                // Reading stops at the end of the file or at the marker line, so text after the
                // marker is not read. The last field must be text such as True or False, or
                // Convert.ToBoolean throws.
                while ((line = sr.ReadLine()) != null && line != "End of results")
                {
                    string[] info = line.Split(new char[] { ';' });
                    addResultsRow(info, Convert.ToBoolean(info[info.Length - 1]));
                }
            }
        }

        /// <summary>
        /// Makes the columns of the results table. The NRAS table takes its visible columns from the
        /// settings and gets a last checkbox column for the conclusion.
        /// </summary>
        private void setResultsColumns(string[] headers)
        {
            resultsDataGridView.Rows.Clear();
            resultsDataGridView.Columns.Clear();
            foreach (string header in headers)
                resultsDataGridView.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = header, ReadOnly = true });
            // This compares array references, not contents: only the static nrasHeaders array gets
            // the checkbox column and the settings.
            if (headers == nrasHeaders)
            {
                resultsDataGridView.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Включить в заключение" });
                applyColumnsSettings();
            }
        }

        /// <summary>
        /// Shows or hides the NRAS columns by the flags of resultsTableSettingsNRAS.
        /// </summary>
        private void applyColumnsSettings()
        {
            // The flags are read by column position, so the settings need at least 16 entries in
            // nrasHeaders order. The checkbox column at index 16 is not touched and stays visible.
            StringCollection flags = Settings.Default.resultsTableSettingsNRAS;
            for (int i = 0; i < nrasHeaders.Length; i++)
                resultsDataGridView.Columns[i].Visible = Convert.ToBoolean(flags[i]);
        }

        /// <summary>
        /// Adds a row to the results table; fields beyond the text columns are left out.
        /// </summary>
        private void addResultsRow(string[] fields, bool include)
        {
            // A 10-field line in the 17-column NRAS table fills columns 0–9, leaves 10–15 blank
            // and sets the checkbox from include.
            DataGridViewRow row = resultsDataGridView.Rows[resultsDataGridView.Rows.Add()];
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i] is DataGridViewCheckBoxCell)
                    row.Cells[i].Value = include;
                else
                    row.Cells[i].Value = i < fields.Length ? fields[i] : "";
            }
        }

        /// <summary>
        /// The ID (A01…H12) of a cell of the plate grid.
        /// </summary>
        private static string cellId(DataGridViewCell cell)
        {
            // This is the reverse of updateCellsData's mapping: row 2, column 6 gives 'C' then
            // "07", that is C07.
            return (char)('A' + cell.RowIndex) + (cell.ColumnIndex + 1).ToString("00");
        }

        /// <summary>
        /// The IDs (A01…H12) of the selected cells of the plate.
        /// </summary>
        private List<string> selectedCellIds()
        {
            List<string> cellIds = new List<string>();
            // IDs follow the order of SelectedCells, not plate order.
            foreach (DataGridViewCell cell in plateDataGridView.SelectedCells)
                cellIds.Add(cellId(cell));
            return cellIds;
        }

        private void pcrTypeCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // fillResultsTable picks its columns by pcrType. The option box is emptied, then gets
            // the three NRAS PCR types, or is left free for a typed dilution.
            Program.pcrType = pcrTypeCB.SelectedIndex;
            // NRAS takes one of its three PCR types, the dilution is typed
            optionCB.Items.Clear();
            optionCB.Text = "";
            if (Program.pcrType == 1)
                optionCB.Items.AddRange(new object[] { "Контрольная", "G12/13X", "Q61X" });
            optionLabel.Text = Program.pcrType == 1 ? "Тип ПЦР" : "Разведение";
        }

        private void setSourceButton_Click(object sender, EventArgs e)
        {
            updateCellsData(Program.setSourceForCells(sourceNameCB.Text, selectedCellIds()));
        }

        private void setOptionButton_Click(object sender, EventArgs e)
        {
            updateCellsData(Program.setOptionForCells(optionCB.Text, selectedCellIds()));
        }

        /// <summary>
        /// Gives the sample of the current cell the typed name in the whole plate; a blank cell
        /// names no sample.
        /// </summary>
        private void renameButton_Click(object sender, EventArgs e)
        {
            if (plateDataGridView.CurrentCell == null)
                return;
            // Slot 0 of the current cell's layout entry holds its name; an empty name ends the
            // click with no change.
            string oldName = Program.plateLayout[cellId(plateDataGridView.CurrentCell)][0];
            if (oldName != "")
                updateCellsData(Program.renameSource(oldName, sourceNameCB.Text));
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            updateCellsData(Program.setBlankCells(selectedCellIds()));
        }

        private void loadLayoutButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Шаблон раскладки (*.txt)|*.txt|Все файлы (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Program.loadPlatesLayout(dialog.FileName);
                // The grid is cleared first, so it shows just what the template held
                foreach (DataGridViewRow row in plateDataGridView.Rows)
                    foreach (DataGridViewCell cell in row.Cells)
                        cell.Value = "";
                updateCellsData(Program.plateLayout);
            }
        }

        private void saveLayoutButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Шаблон раскладки (*.txt)|*.txt";
            if (dialog.ShowDialog() == DialogResult.OK)
                Program.savePlateLayoutToPath(dialog.FileName);
        }

        private void loadDataButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Данные прибора (*.csv)|*.csv|Все файлы (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
                Program.setPlatePath(dialog.FileName);
        }

        /// <summary>
        /// Writes the TO and AC thresholds of both mutations and runs the analysis.
        /// </summary>
        private void analyseButton_Click(object sender, EventArgs e)
        {
            // The 'G' keys take the G12/13X values and the 'Q' keys the Q61X ones. All four are
            // written before processPlates, so the run uses the values shown.
            Program.TO['G'] = (float)toGNUD.Value;
            Program.TO['Q'] = (float)toQNUD.Value;
            Program.QCfamAC['G'] = (float)acGNUD.Value;
            Program.QCfamAC['Q'] = (float)acQNUD.Value;
            Program.processPlates();
        }

        private void tableSettingsButton_Click(object sender, EventArgs e)
        {
            resultsTableSettingsForm settingsForm = new resultsTableSettingsForm();
            // Mono's libgdiplus cannot match the dialog's private fonts and sizes its texts wrongly
            // (too tall for X to paint), so under Mono its controls take this window's font.
            if (Type.GetType("Mono.Runtime") != null)
                foreach (Control control in settingsForm.Controls)
                    control.Font = Font;
            // Settings are applied again only after OK, and only while the 17-column NRAS table is
            // shown; the 7-column concentration table is left alone.
            if (settingsForm.ShowDialog() == DialogResult.OK && resultsDataGridView.ColumnCount == nrasHeaders.Length + 1)
                applyColumnsSettings();
        }

        private void conclusionButton_Click(object sender, EventArgs e)
        {
            Program.openConclusionForm();
        }

        private void printButton_Click(object sender, EventArgs e)
        {
            Program.printPlatesLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The plate grid is read-only with cell selection, so the layout changes only through the
        /// buttons. decimal(1, 0, 0, 65536) has scale 1 in its flags word, giving 0.1 steps to
        /// match DecimalPlaces 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.plateDataGridView = new System.Windows.Forms.DataGridView();
            this.pcrTypeCB = new System.Windows.Forms.ComboBox();
            this.sourceNameCB = new System.Windows.Forms.ComboBox();
            this.optionCB = new System.Windows.Forms.ComboBox();
            this.setSourceButton = new System.Windows.Forms.Button();
            this.setOptionButton = new System.Windows.Forms.Button();
            this.renameButton = new System.Windows.Forms.Button();
            this.clearButton = new System.Windows.Forms.Button();
            this.loadLayoutButton = new System.Windows.Forms.Button();
            this.saveLayoutButton = new System.Windows.Forms.Button();
            this.loadDataButton = new System.Windows.Forms.Button();
            this.analyseButton = new System.Windows.Forms.Button();
            this.tableSettingsButton = new System.Windows.Forms.Button();
            this.conclusionButton = new System.Windows.Forms.Button();
            this.printButton = new System.Windows.Forms.Button();
            this.toGNUD = new System.Windows.Forms.NumericUpDown();
            this.toQNUD = new System.Windows.Forms.NumericUpDown();
            this.acGNUD = new System.Windows.Forms.NumericUpDown();
            this.acQNUD = new System.Windows.Forms.NumericUpDown();
            this.pcrTypeLabel = new System.Windows.Forms.Label();
            this.sourceNameLabel = new System.Windows.Forms.Label();
            this.optionLabel = new System.Windows.Forms.Label();
            this.toGLabel = new System.Windows.Forms.Label();
            this.toQLabel = new System.Windows.Forms.Label();
            this.acGLabel = new System.Windows.Forms.Label();
            this.acQLabel = new System.Windows.Forms.Label();
            this.resultsValidityLabel = new System.Windows.Forms.Label();
            this.resultsDataGridView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.plateDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toGNUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toQNUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.acGNUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.acQNUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // pcrTypeLabel
            // 
            this.pcrTypeLabel.AutoSize = true;
            this.pcrTypeLabel.Location = new System.Drawing.Point(12, 15);
            this.pcrTypeLabel.Name = "pcrTypeLabel";
            this.pcrTypeLabel.Text = "Тип анализа";
            // 
            // pcrTypeCB
            // 
            this.pcrTypeCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pcrTypeCB.Items.AddRange(new object[] { "Концентрация ДНК (разведения)", "NRAS G12/13X, Q61X" });
            this.pcrTypeCB.Location = new System.Drawing.Point(100, 12);
            this.pcrTypeCB.Name = "pcrTypeCB";
            this.pcrTypeCB.Size = new System.Drawing.Size(220, 21);
            this.pcrTypeCB.TabIndex = 0;
            this.pcrTypeCB.SelectedIndexChanged += new System.EventHandler(this.pcrTypeCB_SelectedIndexChanged);
            // 
            // sourceNameLabel
            // 
            this.sourceNameLabel.AutoSize = true;
            this.sourceNameLabel.Location = new System.Drawing.Point(340, 15);
            this.sourceNameLabel.Name = "sourceNameLabel";
            this.sourceNameLabel.Text = "Образец";
            // 
            // sourceNameCB
            // 
            this.sourceNameCB.Items.AddRange(new object[] { "ПКО", "ОКО" });
            this.sourceNameCB.Location = new System.Drawing.Point(410, 12);
            this.sourceNameCB.Name = "sourceNameCB";
            this.sourceNameCB.Size = new System.Drawing.Size(150, 21);
            this.sourceNameCB.TabIndex = 1;
            // 
            // setSourceButton
            // 
            this.setSourceButton.Location = new System.Drawing.Point(570, 10);
            this.setSourceButton.Name = "setSourceButton";
            this.setSourceButton.Size = new System.Drawing.Size(110, 25);
            this.setSourceButton.TabIndex = 2;
            this.setSourceButton.Text = "Задать образец";
            this.setSourceButton.Click += new System.EventHandler(this.setSourceButton_Click);
            // 
            // renameButton
            // 
            this.renameButton.Location = new System.Drawing.Point(690, 10);
            this.renameButton.Name = "renameButton";
            this.renameButton.Size = new System.Drawing.Size(110, 25);
            this.renameButton.TabIndex = 3;
            this.renameButton.Text = "Переименовать";
            this.renameButton.Click += new System.EventHandler(this.renameButton_Click);
            // 
            // optionLabel
            // 
            this.optionLabel.AutoSize = true;
            this.optionLabel.Location = new System.Drawing.Point(340, 47);
            this.optionLabel.Name = "optionLabel";
            this.optionLabel.Text = "Разведение";
            // 
            // optionCB
            // 
            this.optionCB.Location = new System.Drawing.Point(410, 44);
            this.optionCB.Name = "optionCB";
            this.optionCB.Size = new System.Drawing.Size(150, 21);
            this.optionCB.TabIndex = 4;
            // 
            // setOptionButton
            // 
            this.setOptionButton.Location = new System.Drawing.Point(570, 42);
            this.setOptionButton.Name = "setOptionButton";
            this.setOptionButton.Size = new System.Drawing.Size(110, 25);
            this.setOptionButton.TabIndex = 5;
            this.setOptionButton.Text = "Задать тип";
            this.setOptionButton.Click += new System.EventHandler(this.setOptionButton_Click);
            // 
            // clearButton
            // 
            this.clearButton.Location = new System.Drawing.Point(690, 42);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(110, 25);
            this.clearButton.TabIndex = 6;
            this.clearButton.Text = "Очистить";
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // loadLayoutButton
            // 
            this.loadLayoutButton.Location = new System.Drawing.Point(12, 42);
            this.loadLayoutButton.Name = "loadLayoutButton";
            this.loadLayoutButton.Size = new System.Drawing.Size(150, 25);
            this.loadLayoutButton.TabIndex = 7;
            this.loadLayoutButton.Text = "Открыть шаблон";
            this.loadLayoutButton.Click += new System.EventHandler(this.loadLayoutButton_Click);
            // 
            // saveLayoutButton
            // 
            this.saveLayoutButton.Location = new System.Drawing.Point(170, 42);
            this.saveLayoutButton.Name = "saveLayoutButton";
            this.saveLayoutButton.Size = new System.Drawing.Size(150, 25);
            this.saveLayoutButton.TabIndex = 8;
            this.saveLayoutButton.Text = "Сохранить шаблон";
            this.saveLayoutButton.Click += new System.EventHandler(this.saveLayoutButton_Click);
            // 
            // plateDataGridView
            // 
            this.plateDataGridView.AllowUserToAddRows = false;
            this.plateDataGridView.AllowUserToDeleteRows = false;
            this.plateDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.plateDataGridView.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.plateDataGridView.Location = new System.Drawing.Point(12, 75);
            this.plateDataGridView.Name = "plateDataGridView";
            this.plateDataGridView.ReadOnly = true;
            this.plateDataGridView.RowHeadersWidth = 40;
            this.plateDataGridView.RowTemplate.Height = 36;
            this.plateDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.plateDataGridView.Size = new System.Drawing.Size(960, 315);
            this.plateDataGridView.TabIndex = 9;
            // 
            // loadDataButton
            // 
            this.loadDataButton.Location = new System.Drawing.Point(12, 400);
            this.loadDataButton.Name = "loadDataButton";
            this.loadDataButton.Size = new System.Drawing.Size(150, 25);
            this.loadDataButton.TabIndex = 10;
            this.loadDataButton.Text = "Загрузить данные";
            this.loadDataButton.Click += new System.EventHandler(this.loadDataButton_Click);
            // 
            // toGLabel
            // 
            this.toGLabel.AutoSize = true;
            this.toGLabel.Location = new System.Drawing.Point(175, 405);
            this.toGLabel.Name = "toGLabel";
            this.toGLabel.Text = "ТО G12/13X";
            // 
            // toGNUD
            // 
            this.toGNUD.DecimalPlaces = 1;
            this.toGNUD.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.toGNUD.Location = new System.Drawing.Point(255, 402);
            this.toGNUD.Name = "toGNUD";
            this.toGNUD.Size = new System.Drawing.Size(55, 20);
            this.toGNUD.TabIndex = 11;
            this.toGNUD.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // toQLabel
            // 
            this.toQLabel.AutoSize = true;
            this.toQLabel.Location = new System.Drawing.Point(320, 405);
            this.toQLabel.Name = "toQLabel";
            this.toQLabel.Text = "ТО Q61X";
            // 
            // toQNUD
            // 
            this.toQNUD.DecimalPlaces = 1;
            this.toQNUD.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.toQNUD.Location = new System.Drawing.Point(385, 402);
            this.toQNUD.Name = "toQNUD";
            this.toQNUD.Size = new System.Drawing.Size(55, 20);
            this.toQNUD.TabIndex = 12;
            this.toQNUD.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // acGLabel
            // 
            this.acGLabel.AutoSize = true;
            this.acGLabel.Location = new System.Drawing.Point(450, 405);
            this.acGLabel.Name = "acGLabel";
            this.acGLabel.Text = "АК FAM G12/13X";
            // 
            // acGNUD
            // 
            this.acGNUD.DecimalPlaces = 1;
            this.acGNUD.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.acGNUD.Location = new System.Drawing.Point(555, 402);
            this.acGNUD.Name = "acGNUD";
            this.acGNUD.Size = new System.Drawing.Size(55, 20);
            this.acGNUD.TabIndex = 13;
            // 
            // acQLabel
            // 
            this.acQLabel.AutoSize = true;
            this.acQLabel.Location = new System.Drawing.Point(620, 405);
            this.acQLabel.Name = "acQLabel";
            this.acQLabel.Text = "АК FAM Q61X";
            // 
            // acQNUD
            // 
            this.acQNUD.DecimalPlaces = 1;
            this.acQNUD.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.acQNUD.Location = new System.Drawing.Point(710, 402);
            this.acQNUD.Name = "acQNUD";
            this.acQNUD.Size = new System.Drawing.Size(55, 20);
            this.acQNUD.TabIndex = 14;
            // 
            // analyseButton
            // 
            this.analyseButton.Location = new System.Drawing.Point(780, 400);
            this.analyseButton.Name = "analyseButton";
            this.analyseButton.Size = new System.Drawing.Size(90, 25);
            this.analyseButton.TabIndex = 15;
            this.analyseButton.Text = "Анализ";
            this.analyseButton.Click += new System.EventHandler(this.analyseButton_Click);
            // 
            // printButton
            // 
            this.printButton.Location = new System.Drawing.Point(880, 400);
            this.printButton.Name = "printButton";
            this.printButton.Size = new System.Drawing.Size(92, 25);
            this.printButton.TabIndex = 16;
            this.printButton.Text = "Печать";
            this.printButton.Click += new System.EventHandler(this.printButton_Click);
            // 
            // resultsValidityLabel
            // 
            this.resultsValidityLabel.AutoSize = true;
            this.resultsValidityLabel.Location = new System.Drawing.Point(12, 440);
            this.resultsValidityLabel.Name = "resultsValidityLabel";
            this.resultsValidityLabel.Text = "";
            // 
            // tableSettingsButton
            // 
            this.tableSettingsButton.Location = new System.Drawing.Point(700, 435);
            this.tableSettingsButton.Name = "tableSettingsButton";
            this.tableSettingsButton.Size = new System.Drawing.Size(150, 25);
            this.tableSettingsButton.TabIndex = 17;
            this.tableSettingsButton.Text = "Настройка таблицы";
            this.tableSettingsButton.Click += new System.EventHandler(this.tableSettingsButton_Click);
            // 
            // conclusionButton
            // 
            this.conclusionButton.Location = new System.Drawing.Point(860, 435);
            this.conclusionButton.Name = "conclusionButton";
            this.conclusionButton.Size = new System.Drawing.Size(112, 25);
            this.conclusionButton.TabIndex = 18;
            this.conclusionButton.Text = "Заключение";
            this.conclusionButton.Click += new System.EventHandler(this.conclusionButton_Click);
            // 
            // resultsDataGridView
            // 
            this.resultsDataGridView.AllowUserToAddRows = false;
            this.resultsDataGridView.AllowUserToDeleteRows = false;
            this.resultsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.resultsDataGridView.Location = new System.Drawing.Point(12, 470);
            this.resultsDataGridView.Name = "resultsDataGridView";
            this.resultsDataGridView.RowHeadersVisible = false;
            this.resultsDataGridView.Size = new System.Drawing.Size(960, 230);
            this.resultsDataGridView.TabIndex = 19;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 712);
            this.Controls.Add(this.pcrTypeLabel);
            this.Controls.Add(this.pcrTypeCB);
            this.Controls.Add(this.sourceNameLabel);
            this.Controls.Add(this.sourceNameCB);
            this.Controls.Add(this.setSourceButton);
            this.Controls.Add(this.renameButton);
            this.Controls.Add(this.optionLabel);
            this.Controls.Add(this.optionCB);
            this.Controls.Add(this.setOptionButton);
            this.Controls.Add(this.clearButton);
            this.Controls.Add(this.loadLayoutButton);
            this.Controls.Add(this.saveLayoutButton);
            this.Controls.Add(this.plateDataGridView);
            this.Controls.Add(this.loadDataButton);
            this.Controls.Add(this.toGLabel);
            this.Controls.Add(this.toGNUD);
            this.Controls.Add(this.toQLabel);
            this.Controls.Add(this.toQNUD);
            this.Controls.Add(this.acGLabel);
            this.Controls.Add(this.acGNUD);
            this.Controls.Add(this.acQLabel);
            this.Controls.Add(this.acQNUD);
            this.Controls.Add(this.analyseButton);
            this.Controls.Add(this.printButton);
            this.Controls.Add(this.resultsValidityLabel);
            this.Controls.Add(this.tableSettingsButton);
            this.Controls.Add(this.conclusionButton);
            this.Controls.Add(this.resultsDataGridView);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SysaRia";
            ((System.ComponentModel.ISupportInitialize)(this.plateDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toGNUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toQNUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.acGNUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.acQNUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
