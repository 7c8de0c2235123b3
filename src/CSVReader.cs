using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.VisualBasic.FileIO;

namespace SysaRia
{
    /// <summary>
    /// Reads the Cq export of the PCR instrument
    /// </summary>
    public class CSVReader
    {
        /// <summary>
        /// Reads the wells from the .csv file. The header row names the columns Well, Fluor,
        /// Content and Cq; there is one row per well and dye.
        /// </summary>
        /// <param name="path">The path to the file</param>
        /// <returns>The wells keyed like the plate layout (A01…H12)</returns>
        public Dictionary<string, Well> readFile(string path)
        {
            Dictionary<string, Well> wells = new Dictionary<string, Well>();
            using (TextFieldParser parser = new TextFieldParser(path))
            {
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;
                List<string> header = new List<string>(parser.ReadFields());
                int wellCol = header.IndexOf("Well");
                int fluorCol = header.IndexOf("Fluor");
                int contentCol = header.IndexOf("Content");
                int cqCol = header.IndexOf("Cq");
                if (wellCol < 0 || fluorCol < 0 || contentCol < 0 || cqCol < 0)
                    throw new FormatException("В файле нет столбцов Well, Fluor, Content и Cq");

                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    // Only the FAM and ROX channels are used
                    if (fields[fluorCol] != "FAM" && fields[fluorCol] != "ROX")
                        continue;
                    string wellName = fields[wellCol].Trim();
                    // "A1" and "A01" both become "A01"
                    string key = wellName.Substring(0, 1) + int.Parse(wellName.Substring(1)).ToString("00");
                    // An empty or not numeric Cq (NaN) means no signal
                    float cq;
                    if (!float.TryParse(fields[cqCol], NumberStyles.Float, CultureInfo.InvariantCulture, out cq) || float.IsNaN(cq))
                        cq = 0;

                    if (!wells.ContainsKey(key))
                        wells.Add(key, new Well());
                    wells[key].content = fields[contentCol];
                    if (fields[fluorCol] == "FAM")
                        wells[key].fam = cq;
                    else
                        wells[key].rox = cq;
                }
            }
            return wells;
        }
    }
}
