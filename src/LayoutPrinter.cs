using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace SysaRia
{
    /// <summary>
    /// Prints the plate layout: rows A–H and columns 1–12 on a landscape page.
    /// </summary>
    public class LayoutPrinter
    {
        private Dictionary<string, List<string>> layout;

        /// <summary>
        /// Shows the print preview of the plate layout; its print button sends it to the printer.
        /// </summary>
        /// <param name="plateLayout">The plate layout: the cell IDs with the name and option</param>
        public void printLayout(Dictionary<string, List<string>> plateLayout)
        {
            layout = plateLayout;
            PrintDocument document = new PrintDocument();
            document.DocumentName = "Раскладка планшета";
            document.DefaultPageSettings.Landscape = true;
            document.PrintPage += drawPlate;

            PrintPreviewDialog preview = new PrintPreviewDialog();
            preview.Document = document;
            preview.ClientSize = new Size(900, 700);
            // Mono's preview has a toolbar whose print button (the first) prints nothing by itself,
            // and the document keeps the preview's controller: it prints through the standard one
            foreach (ToolBar toolBar in preview.Controls.OfType<ToolBar>())
                toolBar.ButtonClick += (s, e) =>
                {
                    if (toolBar.Buttons.IndexOf(e.Button) == 0)
                    {
                        document.PrintController = new StandardPrintController();
                        document.Print();
                    }
                };
            preview.ShowDialog();
        }

        /// <summary>
        /// Draws the plate grid with each cell's sample name and option.
        /// </summary>
        private void drawPlate(object sender, PrintPageEventArgs e)
        {
            // Mono places printed text in points whatever the page unit, so the printed page (not
            // the preview) is drawn in points
            float scale = 1;
            if (!((PrintDocument)sender).PrintController.IsPreview)
            {
                e.Graphics.PageUnit = GraphicsUnit.Point;
                scale = 0.72f;
            }
            RectangleF bounds = new RectangleF(e.MarginBounds.X * scale, e.MarginBounds.Y * scale, e.MarginBounds.Width * scale, e.MarginBounds.Height * scale);
            float header = 20;
            float cellWidth = (bounds.Width - header) / 12f;
            float cellHeight = (bounds.Height - header) / 8f;
            string letters = "ABCDEFGH";
            Font font = new Font(FontFamily.GenericSansSerif, 8);
            Font headerFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            for (int col = 0; col < 12; col++)
                e.Graphics.DrawString((col + 1).ToString(), headerFont, Brushes.Black, new RectangleF(bounds.Left + header + col * cellWidth, bounds.Top, cellWidth, header), center);
            for (int row = 0; row < 8; row++)
            {
                float top = bounds.Top + header + row * cellHeight;
                e.Graphics.DrawString(letters[row].ToString(), headerFont, Brushes.Black, new RectangleF(bounds.Left, top, header, cellHeight), center);
                for (int col = 0; col < 12; col++)
                {
                    RectangleF cell = new RectangleF(bounds.Left + header + col * cellWidth, top, cellWidth, cellHeight);
                    e.Graphics.DrawRectangle(Pens.Black, cell.X, cell.Y, cell.Width, cell.Height);
                    string key = letters[row] + (col + 1).ToString("00");
                    if (layout.ContainsKey(key))
                        e.Graphics.DrawString(layout[key][0] + "\n" + layout[key][1], font, Brushes.Black, cell, center);
                }
            }
            e.HasMorePages = false;
        }
    }
}
