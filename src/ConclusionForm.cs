/*
 * Gathers the report header (company, logo, date, study, three doctors, note) and a table of
 * patients with 9 values each, then hands PDF output and loading of saved conclusions to Program.
 * The constructor builds the columns, restores a saved header when one is given, fills one row per
 * patient and lists the saved patient IDs from Settings. returnSamplesDict reads the grid back in
 * the same shape that loadSamples fills. Picking a saved patient copies its stored details into
 * the current row.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using SysaRia.Properties;

namespace SysaRia
{
    /// <summary>
    /// The form of the conclusion: the header of the report, the doctors and one row per patient.
    /// </summary>
    public class ConclusionForm : Form
    {
        /// <summary>
        /// Names of the 9 values of a patient, in slot order
        /// </summary>
        public static readonly string[] patientColumns = { "ФИО", "Дата рождения", "Пол", "Направивший врач", "Материал", "Направившее учреждение", "Тип образца", "Дополнительная информация", "Результат" };

        /// <summary>
        /// The path of the conclusion file saved beside the PDF
        /// </summary>
        public string cclPath = "";
        /// <summary>
        /// The path of the company logo
        /// </summary>
        public string compLogoPath = "";

        public CheckBox saveCclCB;
        public TextBox companyNameTB;
        public TextBox companyAdressTB;
        public TextBox companyTelTB;
        public TextBox companyMailTB;
        public TextBox companySiteTB;
        public TextBox companyLicenceTB;
        public DateTimePicker todayDTP;
        public TextBox LPUTB;
        public TextBox equipmentTB;
        public TextBox testSystemTB;
        public TextBox doc1NameTB;
        public TextBox doc1PosTB1;
        public TextBox doc1PosTB2;
        public TextBox doc2NameTB;
        public TextBox doc2PosTB1;
        public TextBox doc2PosTB2;
        public TextBox doc3NameTB;
        public TextBox doc3PosTB1;
        public TextBox doc3PosTB2;
        public TextBox disclaimerTB;
        private Button logoButton;
        private Label logoLabel;
        private DataGridView patientsDataGridView;
        private ComboBox savedPatientsCB;
        private Button makePDFButton;
        private Button loadButton;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Column 0 holds the read-only sample name and columns 1–9 follow patientColumns, so slot
        /// i of a patient sits in cell i + 1; every method here indexes cells by that rule. An
        /// empty conclusionSave leaves the header blank.
        /// </summary>
        public ConclusionForm(SortedDictionary<string, List<string>> patients, List<string> conclusionSave)
        {
            InitializeComponent();

            patientsDataGridView.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Образец", ReadOnly = true });
            foreach (string column in patientColumns)
                patientsDataGridView.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = column });

            // The header saved with the last PDF is offered again
            if (conclusionSave.Count > 0)
                loadData(conclusionSave);
            loadSamples(patients);
            updateSavedPatients();
        }

        /// <summary>
        /// Returns the patients as they are in the table: the sample name with its 9 values.
        /// </summary>
        public SortedDictionary<string, List<string>> returnSamplesDict()
        {
            // Null cells become "", so every list has exactly 9 entries. Cell 0 is the key, so a
            // later row with the same sample name replaces an earlier one. User-added rows are
            // off, so no blank new-row reaches cell 0's ToString.
            SortedDictionary<string, List<string>> samples = new SortedDictionary<string, List<string>>();
            foreach (DataGridViewRow row in patientsDataGridView.Rows)
            {
                List<string> values = new List<string>();
                for (int i = 1; i <= patientColumns.Length; i++)
                    values.Add(row.Cells[i].Value == null ? "" : row.Cells[i].Value.ToString());
                samples[row.Cells[0].Value.ToString()] = values;
            }
            return samples;
        }

        /// <summary>
        /// Lists the IDs of the patients saved in the settings.
        /// </summary>
        public void updateSavedPatients()
        {
            savedPatientsCB.Items.Clear();
            // IDs keep their settings order, so the combo's SelectedIndex is also the index into
            // Settings.Default.PatientsData, which savedPatientsCB_SelectionChangeCommitted relies
            // on.
            foreach (string id in Settings.Default.PatientsIDs)
                savedPatientsCB.Items.Add(id);
        }

        /// <summary>
        /// Fills the header fields from the saved list (the layout of Program.saveConclusionForm).
        /// </summary>
        /// <param name="data">The saved header fields</param>
        public void loadData(List<string> data)
        {
            // data needs at least 21 entries in this order, or the indexer throws.
            companyNameTB.Text = data[0];
            companyAdressTB.Text = data[1];
            companyTelTB.Text = data[2];
            companyMailTB.Text = data[3];
            companySiteTB.Text = data[4];
            companyLicenceTB.Text = data[5];
            // Only the file name of the logo is saved; the file is kept under Resources
            compLogoPath = data[6] == "" ? "" : AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\" + data[6];
            logoLabel.Text = data[6];
            // The date text must match d.MM.yyyy exactly (day with or without a leading zero,
            // two-digit month, four-digit year), or ParseExact throws FormatException.
            todayDTP.Value = DateTime.ParseExact(data[7], "d.MM.yyyy", CultureInfo.InvariantCulture);
            LPUTB.Text = data[8];
            equipmentTB.Text = data[9];
            testSystemTB.Text = data[10];
            doc1NameTB.Text = data[11];
            doc1PosTB1.Text = data[12];
            doc1PosTB2.Text = data[13];
            doc2NameTB.Text = data[14];
            doc2PosTB1.Text = data[15];
            doc2PosTB2.Text = data[16];
            doc3NameTB.Text = data[17];
            doc3PosTB1.Text = data[18];
            doc3PosTB2.Text = data[19];
            disclaimerTB.Text = data[20];
        }

        /// <summary>
        /// Shows the patients in the table, one row per patient.
        /// </summary>
        /// <param name="samples">The sample names with their 9 values</param>
        public void loadSamples(SortedDictionary<string, List<string>> samples)
        {
            // Rows are cleared first, so the grid holds just this dictionary in its sorted order.
            // A short list is padded with "" and extra values are ignored: a list of 3 fills cells
            // 1–3 and leaves 4–9 blank.
            patientsDataGridView.Rows.Clear();
            foreach (string key in samples.Keys)
            {
                DataGridViewRow row = patientsDataGridView.Rows[patientsDataGridView.Rows.Add()];
                row.Cells[0].Value = key;
                for (int i = 0; i < patientColumns.Length; i++)
                    row.Cells[i + 1].Value = i < samples[key].Count ? samples[key][i] : "";
            }
        }

        /// <summary>
        /// Fills the details of the selected patient row from the chosen saved patient; the row
        /// keeps its own result.
        /// </summary>
        private void savedPatientsCB_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (patientsDataGridView.CurrentRow == null || savedPatientsCB.SelectedIndex < 0)
                return;
            // A saved patient is one '|'-separated string. The loop stops one short of
            // patientColumns.Length, so the last slot, the result, is kept; it also stops early on
            // a shorter string. With 9 slots at most values 0–7 go into cells 1–8.
            string[] values = Settings.Default.PatientsData[savedPatientsCB.SelectedIndex].Split(new char[] { '|' });
            for (int i = 0; i < patientColumns.Length - 1 && i < values.Length; i++)
                patientsDataGridView.CurrentRow.Cells[i + 1].Value = values[i];
        }

        private void logoButton_Click(object sender, EventArgs e)
        {
            // The full chosen path is kept, while the label shows the file name only; loadData
            // instead rebuilds the path from a bare file name under Resources.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Изображения (*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                compLogoPath = dialog.FileName;
                logoLabel.Text = Path.GetFileName(compLogoPath);
            }
        }

        private void makePDFButton_Click(object sender, EventArgs e)
        {
            // EndEdit commits a cell still being edited, so its typed value is in the grid when
            // the table is read. The .ccl path swaps the PDF's extension (report.pdf gives
            // report.ccl) and is set before printPDF runs.
            patientsDataGridView.EndEdit();
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "PDF (*.pdf)|*.pdf";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                cclPath = Path.ChangeExtension(dialog.FileName, ".ccl");
                Program.printPDF(dialog.FileName);
            }
        }

        private void loadButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Заключение (*.ccl)|*.ccl";
            if (dialog.ShowDialog() == DialogResult.OK)
                Program.loadConclusion(dialog.FileName);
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
        /// Places a text field with its caption above it.
        /// </summary>
        private TextBox addField(string name, string caption, int x, int y, int width)
        {
            // The caption sits at (x, y) and the box 16 pixels below, both added straight to the
            // form: y = 10 puts the box at 26, the same spacing the date picker gets by hand.
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new System.Drawing.Point(x, y);
            label.Text = caption;
            TextBox textBox = new TextBox();
            textBox.Location = new System.Drawing.Point(x, y + 16);
            textBox.Name = name;
            textBox.Size = new System.Drawing.Size(width, 20);
            this.Controls.Add(label);
            this.Controls.Add(textBox);
            return textBox;
        }

        private void InitializeComponent()
        {
            this.saveCclCB = new System.Windows.Forms.CheckBox();
            this.todayDTP = new System.Windows.Forms.DateTimePicker();
            this.logoButton = new System.Windows.Forms.Button();
            this.logoLabel = new System.Windows.Forms.Label();
            this.patientsDataGridView = new System.Windows.Forms.DataGridView();
            this.savedPatientsCB = new System.Windows.Forms.ComboBox();
            this.makePDFButton = new System.Windows.Forms.Button();
            this.loadButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.patientsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // company, left column
            // 
            this.companyNameTB = addField("companyNameTB", "Название организации", 12, 10, 280);
            this.companyAdressTB = addField("companyAdressTB", "Адрес", 12, 50, 280);
            this.companyTelTB = addField("companyTelTB", "Телефон", 12, 90, 280);
            this.companyMailTB = addField("companyMailTB", "E-mail", 12, 130, 280);
            this.companySiteTB = addField("companySiteTB", "Сайт", 12, 170, 280);
            this.companyLicenceTB = addField("companyLicenceTB", "Лицензия", 12, 210, 280);
            // 
            // logoButton
            // 
            this.logoButton.Location = new System.Drawing.Point(12, 252);
            this.logoButton.Name = "logoButton";
            this.logoButton.Size = new System.Drawing.Size(90, 25);
            this.logoButton.Text = "Логотип";
            this.logoButton.Click += new System.EventHandler(this.logoButton_Click);
            // 
            // logoLabel
            // 
            this.logoLabel.AutoSize = true;
            this.logoLabel.Location = new System.Drawing.Point(110, 258);
            this.logoLabel.Name = "logoLabel";
            this.logoLabel.Text = "";
            // 
            // todayDTP
            // 
            this.todayDTP.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.todayDTP.Location = new System.Drawing.Point(310, 26);
            this.todayDTP.Name = "todayDTP";
            this.todayDTP.Size = new System.Drawing.Size(120, 20);
            this.Controls.Add(new Label { AutoSize = true, Location = new System.Drawing.Point(310, 10), Text = "Дата" });
            // 
            // study, middle column
            // 
            this.LPUTB = addField("LPUTB", "ЛПУ", 310, 50, 280);
            this.equipmentTB = addField("equipmentTB", "Оборудование", 310, 90, 280);
            this.testSystemTB = addField("testSystemTB", "Тест-система", 310, 130, 280);
            this.disclaimerTB = addField("disclaimerTB", "Примечание", 310, 170, 280);
            this.disclaimerTB.Multiline = true;
            this.disclaimerTB.Size = new System.Drawing.Size(280, 90);
            // 
            // doctors, right column
            // 
            this.doc1NameTB = addField("doc1NameTB", "Врач 1: ФИО", 610, 10, 280);
            this.doc1PosTB1 = addField("doc1PosTB1", "Должность", 610, 50, 280);
            this.doc1PosTB2 = addField("doc1PosTB2", "Должность (строка 2)", 610, 90, 280);
            this.doc2NameTB = addField("doc2NameTB", "Врач 2: ФИО", 610, 130, 280);
            this.doc2PosTB1 = addField("doc2PosTB1", "Должность", 610, 170, 280);
            this.doc2PosTB2 = addField("doc2PosTB2", "Должность (строка 2)", 610, 210, 280);
            this.doc3NameTB = addField("doc3NameTB", "Врач 3: ФИО", 610, 250, 280);
            this.doc3PosTB1 = addField("doc3PosTB1", "Должность", 610, 290, 280);
            this.doc3PosTB2 = addField("doc3PosTB2", "Должность (строка 2)", 610, 330, 280);
            this.Controls.Add(new Label { AutoSize = true, Location = new System.Drawing.Point(12, 336), Text = "Сохранённые пациенты (заполнить выбранную строку)" });
            // 
            // savedPatientsCB
            // 
            this.savedPatientsCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.savedPatientsCB.Location = new System.Drawing.Point(12, 352);
            this.savedPatientsCB.Name = "savedPatientsCB";
            this.savedPatientsCB.Size = new System.Drawing.Size(280, 21);
            this.savedPatientsCB.SelectionChangeCommitted += new System.EventHandler(this.savedPatientsCB_SelectionChangeCommitted);
            // 
            // patientsDataGridView
            // 
            this.patientsDataGridView.AllowUserToAddRows = false;
            this.patientsDataGridView.AllowUserToDeleteRows = false;
            this.patientsDataGridView.Location = new System.Drawing.Point(12, 380);
            this.patientsDataGridView.Name = "patientsDataGridView";
            this.patientsDataGridView.Size = new System.Drawing.Size(878, 200);
            // 
            // saveCclCB
            // 
            this.saveCclCB.AutoSize = true;
            this.saveCclCB.Location = new System.Drawing.Point(12, 594);
            this.saveCclCB.Name = "saveCclCB";
            this.saveCclCB.Text = "Сохранить заключение";
            // 
            // loadButton
            // 
            this.loadButton.Location = new System.Drawing.Point(660, 590);
            this.loadButton.Name = "loadButton";
            this.loadButton.Size = new System.Drawing.Size(110, 25);
            this.loadButton.Text = "Загрузить";
            this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
            // 
            // makePDFButton
            // 
            this.makePDFButton.Location = new System.Drawing.Point(780, 590);
            this.makePDFButton.Name = "makePDFButton";
            this.makePDFButton.Size = new System.Drawing.Size(110, 25);
            this.makePDFButton.Text = "Создать PDF";
            this.makePDFButton.Click += new System.EventHandler(this.makePDFButton_Click);
            // 
            // ConclusionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(904, 627);
            this.Controls.Add(this.logoButton);
            this.Controls.Add(this.logoLabel);
            this.Controls.Add(this.todayDTP);
            this.Controls.Add(this.savedPatientsCB);
            this.Controls.Add(this.patientsDataGridView);
            this.Controls.Add(this.saveCclCB);
            this.Controls.Add(this.loadButton);
            this.Controls.Add(this.makePDFButton);
            this.Name = "ConclusionForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Заключение";
            ((System.ComponentModel.ISupportInitialize)(this.patientsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
