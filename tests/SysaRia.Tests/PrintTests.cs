/*
 * Prints the plate layout through the preview dialog that Program.printPlatesLayout opens, and
 * checks the printed text. The preview's print button is pressed by reflection. The test then
 * polls the system PDF folder for a file newer than its start and reads it with pdfText.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static SysaRia.Tests.TestHelpers;

namespace SysaRia.Tests
{
    public class PrintTests
    {
        [Fact]
        public void printedLayoutHoldsTheNamesAndOptions()
        {
            start(0);
            Program.setSourceForCells("АЗРС-173", new List<string> { "A01", "H12" });
            Program.setOptionForCells("1:100", new List<string> { "A01", "H12" });
            Program.setSourceForCells("S5", new List<string> { "D06" });
            Program.setOptionForCells("1:10", new List<string> { "D06" });
            // The system's PDF printer (cups-pdf) writes each job under the user's PDF folder
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(folder);
            // One second back allows for a file time a little behind DateTime.Now.
            DateTime before = DateTime.Now.AddSeconds(-1);

            // The preview's print button: the first button of its toolbar
            withDialogs(dialog =>
            {
                ToolBar toolBar = dialog.Controls.OfType<ToolBar>().Single();
                // OnButtonClick is protected, so it is invoked by reflection with event args for
                // the first button.
                typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(toolBar.Buttons[0]) });
                dialog.Close();
            }, Program.printPlatesLayout);

            string pdf = null;
            // Polls up to 60 times at 500 ms, 30 s in all, for the printed file to appear.
            for (int i = 0; i < 60 && pdf == null; i++)
            {
                Thread.Sleep(500);
                pdf = Directory.GetFiles(folder, "*.pdf").Where(file => File.GetLastWriteTime(file) >= before).FirstOrDefault();
            }
            Assert.NotNull(pdf);
            // A further wait lets the writing of the found file finish before it is read.
            Thread.Sleep(500);
            string text = pdfText(pdf);
            // Splitting on the text and subtracting one counts its occurrences: two, for A01 and
            // H12.
            Assert.Equal(2, text.Split(new[] { "АЗРС-173\n1:100" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("S5\n1:10", text);
        }
    }
}
