/*
 * Drives the plate analysis end to end and checks what the main form shows. Wells come either from
 * an instrument CSV made by writeCsv and loaded with Program.setPlatePath, or straight from plate.
 * Program.processPlates then runs, and the results table and validity label are read back. Each
 * test first calls start, which resets the settings, the layout and the main form and picks the
 * analysis type. Type 0 judges DNA concentration by dilution. Type 1 (NRAS) builds a К, a G and a
 * Q block for each sample, plus a checkbox column.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysaRia.Properties;
using Xunit;
using static SysaRia.Tests.TestHelpers;

namespace SysaRia.Tests
{
    public class AnalysisTests
    {
        /// <summary>
        /// An NRAS plate: controls on К, G and Q; P1 carries a G12/13X mutation, P2 none
        /// </summary>
        public static string nrasCsv()
        {
            // writeCsv writes zero FAM values as NaN, so P1's Q wells and P2's G and Q wells have
            // no Ct. P1's G replicates sit 2.0 above its К ones, well under the TO of 5 that start
            // sets.
            return writeCsv(
                new object[] { "A1", "ПКО,К", 18.0, 20.0 }, new object[] { "A2", "ПКО,К", 18.0, 20.0 },
                new object[] { "A3", "ПКО,G", 20.0, 20.0 }, new object[] { "A4", "ПКО,G", 20.0, 20.0 },
                new object[] { "A5", "ПКО,Q", 20.0, 20.0 }, new object[] { "A6", "ПКО,Q", 20.0, 20.0 },
                new object[] { "B1", "ОКО,К", 0.0, 22.0 }, new object[] { "B2", "ОКО,К", 0.0, 22.0 },
                new object[] { "B3", "ОКО,G", 0.0, 22.0 }, new object[] { "B4", "ОКО,G", 0.0, 22.0 },
                new object[] { "B5", "ОКО,Q", 0.0, 22.0 }, new object[] { "B6", "ОКО,Q", 0.0, 22.0 },
                new object[] { "C1", "P1,К", 19.0, 21.0 }, new object[] { "C2", "P1,К", 19.2, 21.0 },
                new object[] { "C3", "P1,G", 21.0, 21.0 }, new object[] { "C4", "P1,G", 21.2, 21.0 },
                new object[] { "C5", "P1,Q", 0.0, 21.0 }, new object[] { "C6", "P1,Q", 0.0, 21.0 },
                new object[] { "D1", "P2,К", 19.0, 21.0 }, new object[] { "D2", "P2,К", 19.0, 21.0 },
                new object[] { "D3", "P2,G", 0.0, 21.0 }, new object[] { "D4", "P2,G", 0.0, 21.0 },
                new object[] { "D5", "P2,Q", 0.0, 21.0 }, new object[] { "D6", "P2,Q", 0.0, 21.0 });
        }

        [Fact]
        public void csvWellsAreKeyedLikeTheLayout()
        {
            // The file writes "A1" without padding, but the reader keys cells with two-digit
            // columns, so the keys match the layout's "A01" form.
            Dictionary<string, Well> wells = new CSVReader().readFile(writeCsv(
                new object[] { "A1", "АЗРС-173,G", 21.5, 0.0 }, new object[] { "H12", "ПКО", 18.25, 20.0 }));

            Assert.Equal(new[] { "A01", "H12" }, wells.Keys.ToArray());
            Assert.Equal("АЗРС-173,G", wells["A01"].content);
            Assert.Equal(21.5f, wells["A01"].fam);
            // This rox of 0.0 reaches the file as NaN and is read back as 0.
            Assert.Equal(0f, wells["A01"].rox);
            Assert.Equal(18.25f, wells["H12"].fam);
            Assert.Equal(20f, wells["H12"].rox);
        }

        [Fact]
        public void loadedPlateIsShownAndConcentrationAnalysed()
        {
            // start(0) selects the concentration analysis. setPlatePath fills the plate grid at
            // once, before any processing.
            Form1 form = start(0);
            Program.setPlatePath(writeCsv(
                new object[] { "A1", "ПКО", 18.0, 20.0 }, new object[] { "A2", "ПКО", 18.4, 20.0 },
                new object[] { "B1", "ОКО", 0.0, 22.0 }, new object[] { "B2", "ОКО", 0.0, 22.0 },
                new object[] { "C1", "S1,1:10", 20.0, 21.0 }, new object[] { "C2", "S1,1:10", 20.4, 21.0 },
                new object[] { "C3", "S1,1:100", 21.0, 21.0 }, new object[] { "C4", "S1,1:100", 21.2, 21.0 },
                new object[] { "D1", "S2,1:10", 13.0, 21.0 }, new object[] { "D2", "S2,1:10", 13.4, 21.0 },
                new object[] { "D3", "S2,1:100", 23.0, 21.0 }, new object[] { "D4", "S2,1:100", 23.4, 21.0 }));

            // Row 2 is letter C and column 0 is number 1. The content "S1,1:10" shows as name and
            // option on two lines, and \r is dropped so either line ending passes.
            Assert.Equal("S1\n1:10", ((string)find<DataGridView>(form, "plateDataGridView").Rows[2].Cells[0].Value).Replace("\r", ""));
            Program.processPlates();

            Assert.Equal("Данные пригодны. Контроли пройдены.", form.returnResultsValidityLabelText());
            // The ПКО row puts "-" for option and ΔCt. Its mean is (18.0 + 18.4) / 2 = 18.2,
            // column 5 holds the verdict and column 6 an empty note.
            Assert.Equal(new[] { "ПКО", "-", "18.0 | 18.4", "18.2", "-", "Прошел", "" }, resultRow(form, "ПКО"));
            List<string[]> rows = resultRows(form);
            // ΔCt is the sample mean minus the ПКО mean: S1 1:10 gives 20.2 − 18.2 = 2.0. The rows
            // below give 2.9 (S1 1:100), −5.0 (S2 1:10) and 5.0 (S2 1:100), each mapped to its own
            // verdict.
            Assert.Equal(new[] { "S1", "1:10", "20.0 | 20.4", "20.2", "2.0", "Концентрация ДНК оптимальна", "" }, rows.Single(r => r[0] == "S1" && r[1] == "1:10"));
            Assert.Equal("Концентрация ДНК достаточна", rows.Single(r => r[0] == "S1" && r[1] == "1:100")[5]);
            Assert.Equal("Необходимо развести образец", rows.Single(r => r[0] == "S2" && r[1] == "1:10")[5]);
            Assert.Equal("Концентрация ДНК не достаточна", rows.Single(r => r[0] == "S2" && r[1] == "1:100")[5]);
        }

        [Fact]
        public void plateWithoutPositiveControlIsNotValid()
        {
            Form1 form = start(0);
            // There is no ПКО well at all; plate replaces plateWells, so nothing from an earlier
            // plate is left.
            plate(new object[] { "B01", "ОКО", "", 0.0, 22.0 }, new object[] { "C01", "S1", "1:10", 20.0, 21.0 });

            Program.processPlates();

            // A missing ПКО fails the plate and appends its reason straight after the label text.
            Assert.Equal("Данные не пригодны!ПКО не найден!", form.returnResultsValidityLabelText());
            // With no ПКО Ct there is no ΔCt, so the sample gets this note in place of a
            // concentration verdict.
            Assert.Equal("Качество образца не оценено (Сt ПКО не определено)", resultRow(form, "S1")[5]);
        }

        [Fact]
        public void nrasPlateIsAnalysedIntoSixteenColumns()
        {
            Form1 form = start(1);
            Program.setPlatePath(nrasCsv());

            Program.processPlates();

            Assert.Equal("Данные пригодны. Контроли пройдены.", form.returnResultsValidityLabelText());
            // The table has 16 result columns (name, then blocks of five for К, G and Q), all
            // visible after start. The checkbox column comes after them at index 16.
            Assert.Equal(17, form.resultsDataGridView.ColumnCount);
            Assert.IsType<DataGridViewCheckBoxColumn>(form.resultsDataGridView.Columns[16]);
            // К block: 19.1 − ПКО К 18.0 = 1.1. G block: ΔCt per replicate 21.0 − 19.0 and 21.2 −
            // 19.2, both 2.0, under TO 5, so positive. Q block: no Ct, so ΔCt is "-" and the call
            // negative with its note. The checkbox starts unticked.
            Assert.Equal(new[] { "P1", "19.0 | 19.2", "19.1", "1.1", "Концентрация ДНК достаточна", "",
                "21.0 | 21.2", "2.0 | 2.0", "5", "Положительный", "",
                "0.0 | 0.0", "-", "5", "Отрицательный", "не содержит мутацию или концентрация мутантного аллеля менее предела обнаружения", "False" },
                resultRow(form, "P1"));
            // P2 has no G Ct, so its G call is negative. Column 14 holds the ПКО's Q verdict.
            Assert.Equal("Отрицательный", resultRow(form, "P2")[9]);
            Assert.Equal("Прошел", resultRow(form, "ПКО")[14]);
        }

        [Fact]
        public void hiddenColumnStaysHiddenInTheTable()
        {
            Form1 form = start(1);
            Program.setPlatePath(nrasCsv());

            // The settings dialog: untick the G12/13X result and press its button. It is not shown,
            // as no test waits on a modal dialog.
            resultsTableSettingsForm settingsForm = new resultsTableSettingsForm();
            // res_g_CB maps to flag 9, the G call column.
            find<CheckBox>(settingsForm, "res_g_CB").Checked = false;
            // The private click handler is invoked with a null sender. It stores the checkboxes as
            // strings in Settings.Default.resultsTableSettingsNRAS.
            typeof(resultsTableSettingsForm).GetMethod("button1_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(settingsForm, new object[] { null, System.EventArgs.Empty });
            // The table built here reflects the flags the handler has just stored.
            Program.processPlates();

            Assert.Equal("False", Settings.Default.resultsTableSettingsNRAS[9]);
            Assert.False(form.resultsDataGridView.Columns[9].Visible);
            Assert.True(form.resultsDataGridView.Columns[14].Visible);
            // Flags 5, 10 and 15 (the notes) are always stored as hidden
            Assert.False(form.resultsDataGridView.Columns[5].Visible);
        }

        [Fact]
        public void controlChecksFollowTheirThresholds()
        {
            // Type 0: an ОКО FAM exactly at ПКО+6 passes
            Form1 form = start(0);
            // plate rebuilds plateWells on each call, and both calls here use the same two cells.
            // So the second run sees none of the first's values.
            plate(new object[] { "A01", "ПКО", "", 18.0, 20.0 }, new object[] { "B01", "ОКО", "", 24.0, 22.0 });
            Program.processPlates();
            Assert.Equal("Данные пригодны. Контроли пройдены.", form.returnResultsValidityLabelText());

            // ... a ПКО above QCfamK fails
            plate(new object[] { "A01", "ПКО", "", 21.0, 20.0 }, new object[] { "B01", "ОКО", "", 0.0, 22.0 });
            Program.processPlates();
            // A failed control gives the bare label, unlike the missing-ПКО case that appends a
            // reason.
            Assert.Equal("Данные не пригодны!", form.returnResultsValidityLabelText());
            Assert.Equal("Не прошел", resultRow(form, "ПКО")[5]);

            // NRAS: an ОКО FAM at ПКО+6 fails, and so does an AC control above its threshold
            form = start(1);
            // start(1) sets QCfamAC for G to QCfamK, so the G ПКО at 21.0 fails just as the type-0
            // one did. The К ОКО at 24.0 is ПКО К 18.0 + 6, which NRAS does not accept.
            plate(new object[] { "A01", "ПКО", "К", 18.0, 20.0 }, new object[] { "A02", "ПКО", "G", 21.0, 20.0 }, new object[] { "A03", "ПКО", "Q", 20.0, 20.0 },
                new object[] { "B01", "ОКО", "К", 24.0, 22.0 }, new object[] { "B02", "ОКО", "G", 0.0, 22.0 }, new object[] { "B03", "ОКО", "Q", 0.0, 22.0 });
            Program.processPlates();
            Assert.Equal("Данные не пригодны!", form.returnResultsValidityLabelText());
            // Column 4 is the К block's verdict; for the ОКО it names the passed ROX check and
            // then the failed FAM one.
            Assert.StartsWith("Прошел по ROX, не прошел по FAM", resultRow(form, "ОКО")[4]);
            Assert.Equal("Не прошел", resultRow(form, "ПКО")[9]);
            Assert.Equal("Прошел", resultRow(form, "ПКО")[14]);

            // ... a failed G12/13X control is not lost when the Q61X one passes
            form = start(1);
            // With a clean ОКО, the G ПКО at 21.0 is the only failure, so the label alone shows
            // whether it is kept.
            plate(new object[] { "A01", "ПКО", "К", 18.0, 20.0 }, new object[] { "A02", "ПКО", "G", 21.0, 20.0 }, new object[] { "A03", "ПКО", "Q", 20.0, 20.0 },
                new object[] { "B01", "ОКО", "К", 0.0, 22.0 }, new object[] { "B02", "ОКО", "G", 0.0, 22.0 }, new object[] { "B03", "ОКО", "Q", 0.0, 22.0 });
            Program.processPlates();
            Assert.Equal("Данные не пригодны!", form.returnResultsValidityLabelText());

            // ... a Q61X control without a ΔCt fails, whatever the G12/13X one gave
            form = start(1);
            // Replicates pair in well order, as P1's 2.0 | 2.0 shows. G pairs 20.0 with 18.0,
            // giving 2.0, and 20.0 with 0. Both Q pairs hold a zero on one side (0 with 18.0, 20.0
            // with 0), so Q has no ΔCt at all.
            plate(new object[] { "A01", "ПКО", "К", 18.0, 20.0 }, new object[] { "A02", "ПКО", "К", 0.0, 20.0 },
                new object[] { "A03", "ПКО", "G", 20.0, 20.0 }, new object[] { "A04", "ПКО", "G", 20.0, 20.0 },
                new object[] { "A05", "ПКО", "Q", 0.0, 20.0 }, new object[] { "A06", "ПКО", "Q", 20.0, 20.0 });
            Program.processPlates();
            Assert.Equal("Прошел", resultRow(form, "ПКО")[9]);
            Assert.Equal("Не прошел", resultRow(form, "ПКО")[14]);
        }

        [Fact]
        public void mutationCallsArePositiveDoubtfulOrNegative()
        {
            Form1 form = start(1);
            // P3's К mean of 19.0 is 1.0 above ПКО К 18.0, low enough for G and Q calls to be
            // made.
            plate(new object[] { "A01", "ПКО", "К", 18.0, 20.0 }, new object[] { "A02", "ПКО", "G", 20.0, 20.0 }, new object[] { "A03", "ПКО", "Q", 20.0, 20.0 },
                // ΔCt 3 and 6 against a TO of 5: doubtful; 7 and 7: negative
                new object[] { "C01", "P3", "К", 19.0, 21.0 }, new object[] { "C02", "P3", "К", 19.0, 21.0 },
                new object[] { "C03", "P3", "G", 22.0, 21.0 }, new object[] { "C04", "P3", "G", 25.0, 21.0 },
                new object[] { "C05", "P3", "Q", 26.0, 21.0 }, new object[] { "C06", "P3", "Q", 26.0, 21.0 },
                // one replicate only: ΔCt 4 is positive
                new object[] { "D01", "P4", "К", 19.0, 21.0 }, new object[] { "D02", "P4", "G", 23.0, 21.0 },
                // too little DNA: no call
                new object[] { "E01", "P5", "К", 23.0, 21.0 }, new object[] { "E02", "P5", "G", 23.0, 21.0 });

            Program.processPlates();

            // Column 9 is the G call and column 14 the Q call.
            Assert.Equal("Сомнительный", resultRow(form, "P3")[9]);
            Assert.Equal("Отрицательный", resultRow(form, "P3")[14]);
            Assert.Equal("Положительный", resultRow(form, "P4")[9]);
            // P4 has no Q wells, so its Q call reads "Не найден" rather than a result.
            Assert.Equal("Не найден", resultRow(form, "P4")[14]);
            // P5's К Ct of 23.0 is 5.0 above ПКО К, the same ΔCt that type 0 judged too low for S2
            // 1:100.
            Assert.Equal("Концентрация ДНК не достаточна", resultRow(form, "P5")[4]);
            // Columns 9 and 10 are the G call and its note. Too little DNA in the К reaction
            // blocks the call.
            Assert.Equal(new[] { "Нет результата", "В контрольной ПЦР непригодная концентрация ДНК" }, resultRow(form, "P5").Skip(9).Take(2));
        }
    }
}
