using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SysaRia.Properties;
using Xunit;

// Program keeps its state in static fields, so the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SysaRia.Tests
{
    static class TestHelpers
    {
        /// <summary>
        /// Starts the program as Program.Main does, without its message loop: the settings
        /// collections (all 16 result columns visible), the main form and 96 blank cells.
        /// </summary>
        public static Form1 start(int pcrType)
        {
            Settings.Default.PatientsIDs = new StringCollection();
            Settings.Default.PatientsData = new StringCollection();
            StringCollection columns = new StringCollection();
            for (int i = 0; i < 16; i++)
                columns.Add("true");
            Settings.Default.resultsTableSettingsNRAS = columns;

            Program.pcrType = pcrType;
            Form1 form = new Form1();
            typeof(Program).GetField("mainForm", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, form);
            Program.plateLayout = new Dictionary<string, List<string>>();
            foreach (char letter in "ABCDEFGH")
                for (int i = 1; i < 13; i++)
                    Program.plateLayout[letter + i.ToString("00")] = new List<string> { "", "" };
            Program.TO['G'] = 5;
            Program.TO['Q'] = 5;
            Program.QCfamAC['G'] = Program.QCfamK;
            Program.QCfamAC['Q'] = Program.QCfamK;
            return form;
        }

        /// <summary>
        /// Writes an instrument CSV: one FAM and one ROX row per well ("cell", "content", fam, rox).
        /// </summary>
        public static string writeCsv(params object[][] wells)
        {
            StringBuilder csv = new StringBuilder(",Well,Fluor,Target,Content,Sample,Cq\n");
            foreach (object[] well in wells)
            {
                csv.AppendFormat(",{0},FAM,,\"{1}\",,{2}\n", well[0], well[1], cq((double)well[2]));
                csv.AppendFormat(",{0},ROX,,\"{1}\",,{2}\n", well[0], well[1], cq((double)well[3]));
                csv.AppendFormat(",{0},HEX,,\"{1}\",,12.5\n", well[0], well[1]);
            }
            string path = Path.GetTempFileName();
            File.WriteAllText(path, csv.ToString());
            return path;
        }

        private static string cq(double value)
        {
            return value == 0 ? "NaN" : value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Fills the plate straight away: each well is { "cell", "name", "option", fam, rox }.
        /// </summary>
        public static void plate(params object[][] wells)
        {
            Program.plateWells = new Dictionary<string, Well>();
            foreach (object[] well in wells)
            {
                Program.plateLayout[(string)well[0]] = new List<string> { (string)well[1], (string)well[2] };
                Program.plateWells[(string)well[0]] = new Well { fam = (float)(double)well[3], rox = (float)(double)well[4] };
            }
        }

        /// <summary>
        /// The results table as rows of cell texts (the checkbox as "True"/"False").
        /// </summary>
        public static List<string[]> resultRows(Form1 form)
        {
            return form.resultsDataGridView.Rows.Cast<DataGridViewRow>()
                .Select(row => row.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray()).ToList();
        }

        public static string[] resultRow(Form1 form, string name)
        {
            return resultRows(form).Single(row => row[0] == name);
        }

        /// <summary>
        /// Runs act while a timer hands every modal dialog that opens to handle, which must close
        /// it. A dialog still open after five seconds is closed, so no test waits on one.
        /// </summary>
        public static void withDialogs(Action<Form> handle, Action act)
        {
            Timer timer = new Timer();
            timer.Interval = 200;
            Dictionary<Form, int> seen = new Dictionary<Form, int>();
            bool done = false;
            timer.Tick += (s, e) =>
            {
                if (done)
                    return;
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    seen[dialog] = seen.ContainsKey(dialog) ? seen[dialog] + 1 : 0;
                    if (seen[dialog] == 1)
                        handle(dialog);
                    else if (seen[dialog] > 25)
                        dialog.Close();
                }
            };
            timer.Start();
            try { act(); }
            finally
            {
                done = true;
                timer.Stop();
                timer.Dispose();
            }
        }

        public static T find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The text of a PDF, by pdftotext.
        /// </summary>
        public static string pdfText(string path)
        {
            Process process = Process.Start(new ProcessStartInfo("pdftotext", "\"" + path + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
            string text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return text;
        }
    }
}
