/*
 * Covers the conclusion workflow on an analysed NRAS plate. It chooses patients in
 * ChoosePatientsForm, fills ConclusionForm, makes the PDF with Program.printPDF, writes and
 * reloads a .ccl file, and keeps the saved-patients list in Settings. Modal dialogs are driven
 * through withDialogs, and PDFs are read with pdfText. Program.conclForm is shared state:
 * openConclusion clears it, Program.openConclusionForm sets it, and the tests then fill and read
 * that form after its dialog has closed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysaRia.Properties;
using Xunit;
using static SysaRia.Tests.TestHelpers;

namespace SysaRia.Tests
{
    public class ConclusionTests
    {
        /// <summary>
        /// An analysed NRAS plate with both samples ticked for the conclusion
        /// </summary>
        private static Form1 analysedPlate()
        {
            Form1 form = start(1);
            Program.setPlatePath(AnalysisTests.nrasCsv());
            Program.processPlates();
            foreach (DataGridViewRow row in form.resultsDataGridView.Rows)
                row.Cells[16].Value = row.Cells[0].Value.ToString().StartsWith("P");
            return form;
        }

        /// <summary>
        /// Opens the conclusion form as the window's button does, lets choose act on the
        /// patients' chooser and returns the patients the conclusion form got (null if none opened).
        /// </summary>
        private static SortedDictionary<string, List<string>> openConclusion(System.Action<ChoosePatientsForm> choose)
        {
            // This stays null unless a ConclusionForm appears, which is how a cancelled chooser
            // shows.
            SortedDictionary<string, List<string>> shown = null;
            // Cleared first, so after the call it can hold only a form opened by this run.
            Program.conclForm = null;
            withDialogs(dialog =>
            {
                // The chooser comes first. Any other modal dialog is taken to be the conclusion
                // form: its samples are recorded, then it is closed so openConclusionForm can
                // return.
                if (dialog is ChoosePatientsForm)
                    choose((ChoosePatientsForm)dialog);
                else
                {
                    shown = ((ConclusionForm)dialog).returnSamplesDict();
                    dialog.Close();
                }
            }, Program.openConclusionForm);
            return shown;
        }

        /// <summary>
        /// Makes the PDF of P1's conclusion, as the conclusion form's button does, with a filled
        /// header and patient; save ticks 'save the conclusion'. Returns the PDF's path.
        /// </summary>
        private static string printedConclusion(bool save)
        {
            analysedPlate();
            // Unticking the second box leaves only P1. Setting DialogResult closes the modal
            // chooser.
            openConclusion(chooser => { chooser.checkBoxList[1].Checked = false; chooser.DialogResult = DialogResult.OK; });
            // GetTempFileName creates the file. The PDF path appends ".pdf" to it, and
            // ChangeExtension gives the matching .ccl path.
            string pdf = Path.GetTempFileName() + ".pdf";
            ConclusionForm form = Program.conclForm;
            form.companyNameTB.Text = "Лаборатория молекулярной диагностики";
            form.LPUTB.Text = "Онкодиспансер №1";
            form.doc1NameTB.Text = "Петров П. П.";
            form.doc2NameTB.Text = "Сидорова А. А.";
            form.disclaimerTB.Text = "Результат не является диагнозом.";
            DataGridView patientsGrid = find<DataGridView>(form, "patientsDataGridView");
            // Cell 1 is the name and cell 2 the birthday of the only patient row.
            patientsGrid.Rows[0].Cells[1].Value = "Иванов Иван Иванович";
            patientsGrid.Rows[0].Cells[2].Value = "01.02.1970";
            form.saveCclCB.Checked = save;
            form.cclPath = Path.ChangeExtension(pdf, ".ccl");
            // printPDF works from what is set on Program.conclForm. It also stores the patient in
            // Settings.Default, as savedPatientFillsTheSelectedRow relies on.
            Program.printPDF(pdf);
            return pdf;
        }

        [Fact]
        public void chooserLeavesTheTickedPatients()
        {
            analysedPlate();

            SortedDictionary<string, List<string>> patients = openConclusion(chooser =>
            {
                // The chooser lists only the ticked samples, in table order.
                Assert.Equal(new[] { "P1", "P2" }, chooser.checkBoxList.Select(box => box.Text));
                chooser.checkBoxList[1].Checked = false;
                find<Button>(chooser, "okButton").PerformClick();
            });

            Assert.Equal(new[] { "P1" }, patients.Keys);
            // Index 8 of a patient's list is the G call, and index 6 a text that no test sets.
            Assert.Equal("Положительный", patients["P1"][8]);
            Assert.Equal("Блок ткани в парафине", patients["P1"][6]);

            // Cancel closes the chooser and no conclusion form opens, so null comes back.
            Assert.Null(openConclusion(chooser => find<Button>(chooser, "cancelButton").PerformClick()));
        }

        [Fact]
        public void pdfHoldsTheHeaderThePatientAndTheResult()
        {
            string pdf = printedConclusion(false);

            string text = pdfText(pdf);
            foreach (string value in new[] { "Лаборатория молекулярной диагностики", "Онкодиспансер №1", "Петров П. П.", "Сидорова А. А.", "Иванов Иван Иванович", "01.02.1970", "Положительный", "Результат не является диагнозом." })
                Assert.Contains(value, text);
            // With saveCclCB unticked, no .ccl file appears next to the PDF.
            Assert.False(File.Exists(Path.ChangeExtension(pdf, ".ccl")));
        }

        [Fact]
        public void savedConclusionLoadsBackWithItsPatients()
        {
            string pdf = printedConclusion(true);

            // A new run: an empty table and an empty conclusion form load the saved file
            Form1 form = start(1);
            Program.conclForm = new ConclusionForm(new SortedDictionary<string, List<string>>(), new List<string>());
            Program.loadConclusion(Path.ChangeExtension(pdf, ".ccl"));

            // Validity, row order, the ticked checkbox and the calls all come back from the file
            // alone.
            Assert.Equal("Данные пригодны. Контроли пройдены.", form.returnResultsValidityLabelText());
            Assert.Equal(new[] { "ПКО", "ОКО", "P1", "P2" }, resultRows(form).Select(row => row[0]));
            Assert.Equal("True", resultRow(form, "P1")[16]);
            Assert.Equal("Положительный", resultRow(form, "P1")[9]);
            Assert.Equal("Лаборатория молекулярной диагностики", Program.conclForm.companyNameTB.Text);
            Assert.Equal("Сидорова А. А.", Program.conclForm.doc2NameTB.Text);
            Assert.Equal("Иванов Иван Иванович", Program.conclForm.returnSamplesDict()["P1"][0]);
            // The header holds its 21 fields, without the "End of form" line
            Assert.Equal(21, ((List<string>)typeof(Program).GetField("conclusionSave", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Count);
        }

        [Fact]
        public void savedPatientFillsTheSelectedRow()
        {
            printedConclusion(false);
            // The stored ID is the surname and the last four characters of the birthday:
            // "01.02.1970" gives "1970".
            Assert.Equal(new[] { "Иванов 1970" }, Settings.Default.PatientsIDs.Cast<string>());

            // The same patient's second sample
            openConclusion(chooser => { chooser.checkBoxList[0].Checked = false; chooser.DialogResult = DialogResult.OK; });
            ConclusionForm conclusion = Program.conclForm;
            ComboBox savedPatients = find<ComboBox>(conclusion, "savedPatientsCB");
            Assert.Equal(new[] { "Иванов 1970" }, savedPatients.Items.Cast<string>());
            savedPatients.SelectedIndex = 0;
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
            // private handler is invoked directly.
            typeof(ConclusionForm).GetMethod("savedPatientsCB_SelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(conclusion, new object[] { savedPatients, System.EventArgs.Empty });

            // The handler fills the selected row, here P2's, with the saved name and birthday, and
            // leaves its result in place.
            List<string> p2 = conclusion.returnSamplesDict()["P2"];
            Assert.Equal("Иванов Иван Иванович", p2[0]);
            Assert.Equal("01.02.1970", p2[1]);
            Assert.Equal("Отрицательный", p2[8]);
        }

        [Fact]
        public void savedPatientsKeepTheFirstRecordOfAnIdAndSkipUnnamedOnes()
        {
            analysedPlate();
            // Accepting the chooser as it is sends both P1 and P2 to the form.
            openConclusion(chooser => chooser.DialogResult = DialogResult.OK);
            DataGridView patientsGrid = find<DataGridView>(Program.conclForm, "patientsDataGridView");
            patientsGrid.Rows[0].Cells[1].Value = "Иванов Иван";
            patientsGrid.Rows[0].Cells[2].Value = "01.02.1970";
            Program.conclForm.cclPath = Path.GetTempFileName();
            // The first print stores "Иванов 1970". Row 1 has no name yet, so nothing is stored
            // for it.
            Program.printPDF(Path.GetTempFileName() + ".pdf");

            // Same surname and year give the same ID, so this second record does not replace the
            // first.
            patientsGrid.Rows[0].Cells[1].Value = "Иванов Пётр";
            // A birthday shorter than four characters is taken whole
            patientsGrid.Rows[1].Cells[1].Value = "Петров Пётр";
            Program.printPDF(Path.GetTempFileName() + ".pdf");

            Assert.Equal(new[] { "Иванов 1970", "Петров " }, Settings.Default.PatientsIDs.Cast<string>());
            // PatientsData keeps one "|"-separated record per ID, beginning with the name and
            // birthday.
            Assert.StartsWith("Иванов Иван|01.02.1970|", Settings.Default.PatientsData[0]);
        }
    }
}
