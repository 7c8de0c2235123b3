/*
 * Checks how Program edits the plate layout, a map from cell keys such as "A01" to a name and an
 * option. It also checks how Form1.updateCellsData shows changed cells in the plate grid. Each
 * setter returns the cells it changed, which is what updateCellsData takes. Template saving and
 * loading, the message for a malformed template and the NRAS option letters are covered too.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static SysaRia.Tests.TestHelpers;

namespace SysaRia.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// Row is the letter index from A, column the number minus one.
        /// </summary>
        private static string shown(Form1 form, int row, int col)
        {
            return (string)find<DataGridView>(form, "plateDataGridView").Rows[row].Cells[col].Value;
        }

        [Fact]
        public void namingSettingOptionsRenamingAndClearingShowInTheGrid()
        {
            Form1 form = start(0);
            List<string> cells = new List<string> { "A01", "A02", "B12" };

            form.updateCellsData(Program.setSourceForCells("АЗРС-1", cells));
            form.updateCellsData(Program.setOptionForCells("1:10", cells));
            // Renaming reaches every cell with that name and keeps the option set before.
            form.updateCellsData(Program.renameSource("АЗРС-1", "АЗРС-2"));
            // Blanking A02 resets it to two empty strings, which the grid shows as an empty name
            // line and an empty option line.
            form.updateCellsData(Program.setBlankCells(new List<string> { "A02" }));

            Assert.Equal("АЗРС-2\n1:10", shown(form, 0, 0).Replace("\r", ""));
            // Row 1, column 11 is B12.
            Assert.Equal("АЗРС-2\n1:10", shown(form, 1, 11).Replace("\r", ""));
            Assert.Equal(new List<string> { "", "" }, Program.plateLayout["A02"]);
            Assert.Equal("\n", shown(form, 0, 1).Replace("\r", ""));
        }

        [Fact]
        public void savedTemplateOpensWithTheSameCells()
        {
            start(1);
            Program.setSourceForCells("ПКО", new List<string> { "C03" });
            Program.setOptionForCells("G12/13X", new List<string> { "C03" });
            string path = Path.GetTempFileName();
            Program.savePlateLayoutToPath(path);

            start(1);
            Program.loadPlatesLayout(path);

            Assert.Equal(96, Program.plateLayout.Count);
            // "G12/13X" is stored as "G", and the loaded template restores all 96 cells.
            Assert.Equal(new List<string> { "ПКО", "G" }, Program.plateLayout["C03"]);
        }

        [Fact]
        public void templateWithAShortLineShowsTheMessage()
        {
            start(0);
            string path = Path.GetTempFileName();
            // The second line lacks its option field, so the template cannot be read.
            File.WriteAllText(path, "A01,S1,1:10\nA02,S2\n");
            string message = null;

            // The message box keeps its text in a field of its own
            withDialogs(dialog =>
            {
                // The first private string field starting with the message's opening words is
                // taken.
                message = dialog.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                    .Select(field => field.GetValue(dialog) as string).FirstOrDefault(text => text != null && text.StartsWith("Не удалось"));
                dialog.Close();
            }, () => Program.loadPlatesLayout(path));

            Assert.StartsWith("Не удалось загрузить шаблон " + Path.GetFileNameWithoutExtension(path) + ".", message);
            // The previous layout stays
            Assert.Equal(96, Program.plateLayout.Count);
        }

        [Fact]
        public void concentrationControlsLoseTheirOption()
        {
            start(0);
            Program.plateLayout["A01"] = new List<string> { "", "1:10" };
            Program.plateLayout["A02"] = new List<string> { "", "1:10" };

            // Naming a cell ПКО drops its dilution option, while a sample name keeps it.
            Program.setSourceForCells("ПКО", new List<string> { "A01" });
            Program.setSourceForCells("S1", new List<string> { "A02" });

            Assert.Equal("", Program.plateLayout["A01"][1]);
            Assert.Equal("1:10", Program.plateLayout["A02"][1]);
        }

        [Fact]
        public void nrasOptionsAreStoredAsLetters()
        {
            start(1);
            List<string> cell = new List<string> { "A01" };

            // Each call returns the changed cells, so the stored letter is read straight from the
            // result.
            Assert.Equal("К", Program.setOptionForCells("Контрольная", cell)["A01"][1]);
            Assert.Equal("G", Program.setOptionForCells("G12/13X", cell)["A01"][1]);
            Assert.Equal("Q", Program.setOptionForCells("Q61X", cell)["A01"][1]);
            // Any other option leaves the cell as it was
            Assert.Equal("Q", Program.setOptionForCells("1:10", cell)["A01"][1]);
        }
    }
}
