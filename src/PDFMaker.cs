using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace SysaRia
{
    /// <summary>
    /// Writes the conclusions to PDF, one page per patient, with the header from Program.conclForm.
    /// </summary>
    public class PDFMaker
    {
        /// <summary>
        /// Serves the Source Sans Pro files from Resources beside the executable to PDFsharp.
        /// </summary>
        private class SourceSansFontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo(isBold ? "SourceSansPro-SemiBold" : "SourceSansPro-Regular");
            }

            public byte[] GetFont(string faceName)
            {
                return File.ReadAllBytes(AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\" + faceName + ".ttf");
            }
        }

        private XFont normalFont;
        private XFont boldFont;
        private XFont titleFont;
        private XGraphics gfx;
        private double y;

        /// <summary>
        /// Makes the PDF with the conclusions of the patients.
        /// </summary>
        /// <param name="patients">The sample names with the 9 values of each patient</param>
        /// <param name="filePath">The path to the PDF</param>
        public void makePDF(SortedDictionary<string, List<string>> patients, string filePath)
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new SourceSansFontResolver();
            normalFont = new XFont("Source Sans Pro", 10, XFontStyleEx.Regular);
            boldFont = new XFont("Source Sans Pro", 10, XFontStyleEx.Bold);
            titleFont = new XFont("Source Sans Pro", 14, XFontStyleEx.Bold);
            ConclusionForm form = Program.conclForm;

            PdfDocument document = new PdfDocument();
            foreach (string key in patients.Keys)
            {
                PdfPage page = document.AddPage();
                page.Size = PdfSharp.PageSize.A4;
                gfx = XGraphics.FromPdfPage(page);
                y = 40;

                // The company and its logo
                if (File.Exists(form.compLogoPath))
                {
                    XImage logo = XImage.FromFile(form.compLogoPath);
                    gfx.DrawImage(logo, 40, y, 80, 80 * logo.PixelHeight / logo.PixelWidth);
                }
                writeLine(form.companyNameTB.Text, boldFont, 140);
                foreach (string line in new string[] { form.companyAdressTB.Text, form.companyTelTB.Text, form.companyMailTB.Text, form.companySiteTB.Text, form.companyLicenceTB.Text })
                    writeLine(line, normalFont, 140);
                y = Math.Max(y, 130) + 10;

                writeLine("Заключение", titleFont, 40);
                writeLine("Дата: " + form.todayDTP.Value.ToString("d.MM.yyyy"), normalFont, 40);
                writeLine("ЛПУ: " + form.LPUTB.Text, normalFont, 40);
                writeLine("Оборудование: " + form.equipmentTB.Text, normalFont, 40);
                writeLine("Тест-система: " + form.testSystemTB.Text, normalFont, 40);
                y += 10;

                // The patient's values under their column names, the result last
                writeLine("Образец: " + key, boldFont, 40);
                for (int i = 0; i < ConclusionForm.patientColumns.Length && i < patients[key].Count; i++)
                    writeText(ConclusionForm.patientColumns[i] + ": " + patients[key][i], i == ConclusionForm.patientColumns.Length - 1 ? boldFont : normalFont);
                y += 20;

                // Each doctor: the name, position line 1, position line 2
                string[][] doctors = {
                    new string[] { form.doc1NameTB.Text, form.doc1PosTB1.Text, form.doc1PosTB2.Text },
                    new string[] { form.doc2NameTB.Text, form.doc2PosTB1.Text, form.doc2PosTB2.Text },
                    new string[] { form.doc3NameTB.Text, form.doc3PosTB1.Text, form.doc3PosTB2.Text } };
                foreach (string[] doctor in doctors)
                {
                    if (doctor[0] == "")
                        continue;
                    writeLine(doctor[1], normalFont, 40);
                    writeLine(doctor[2], normalFont, 40);
                    writeLine(doctor[0] + "  ____________________", boldFont, 40);
                    y += 10;
                }
                writeText(form.disclaimerTB.Text, normalFont);
            }
            document.Save(filePath);
        }

        /// <summary>
        /// Writes one line of text at x, unless it is empty.
        /// </summary>
        private void writeLine(string text, XFont font, double x)
        {
            if (text == "")
                return;
            gfx.DrawString(text, font, XBrushes.Black, new XPoint(x, y), XStringFormats.TopLeft);
            y += font.Height + 2;
        }

        /// <summary>
        /// Writes text wrapped to the width of the page.
        /// </summary>
        private void writeText(string text, XFont font)
        {
            if (text == "")
                return;
            double width = gfx.PageSize.Width - 80;
            double height = 0;
            foreach (string line in text.Split('\n'))
                height += Math.Max(1, Math.Ceiling(gfx.MeasureString(line, font).Width / width)) * (font.Height + 2);
            new XTextFormatter(gfx).DrawString(text, font, XBrushes.Black, new XRect(40, y, width, height), XStringFormats.TopLeft);
            y += height;
        }
    }
}
