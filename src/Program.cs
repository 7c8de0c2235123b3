/*
 * Drives a PCR plate analysis in a Windows Forms program: Main prepares default settings and an
 * empty 96-well layout, then runs the main form, which calls these static methods to edit cells,
 * load and save layouts and attach plate data. setPlatePath has to run before processPlates,
 * because processPlates groups the wells in plateWells under the source and option names held in
 * plateLayout, judges the control samples, and hands a validity text and ';'-separated result rows
 * to the main form. pcrType selects one of two analysis branches and also changes how
 * setOptionForCells and setSourceForCells store a cell's option. The conclusion methods turn
 * ticked result rows into the patients dictionary and let the conclusion form edit it. They then
 * persist it, together with conclusionSave, to conclusion files, application settings and a PDF.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SysaRia
{
    /// <summary>
    /// In this class the main logic is located
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main window of the program
        /// </summary>
        private static Form1 mainForm;

        /// <summary>
        /// The form for creating a conclusion
        /// </summary>
        public static ConclusionForm conclForm;

        /// <summary>
        /// For reading the .csv data
        /// </summary>
        private static CSVReader myCSVReader = new CSVReader();

        /// <summary>
        /// Holds the data about the patients: object 
        /// (doctor who sent a sample, examining facility, adress, city, birthday, sex, sample tipe, extra info)
        /// </summary>
        private static SortedDictionary<string, List<string>> patients = new SortedDictionary<string, List<string>>();

        /// <summary>
        /// Plate with the name and type of each sample
        /// </summary>
        public static Dictionary<string, List<string>> plateLayout = new Dictionary<string, List<string>>();
        /// <summary>
        /// The path of the plate data
        /// </summary>
        public static string platePath = "";

        #region Functional variables

        /// <summary>
        /// Results of the analysis
        /// </summary>
        private static List<string> results = new List<string>();
        /// <summary>
        /// Data shown in conclusion form
        /// </summary>
        private static List<string> conclusionSave = new List<string>();
        /// <summary>
        /// Current type of PCR test
        /// </summary>
        public static int pcrType = 0;
        /// <summary>
        /// dictionary of plate cells and corresponding wells
        /// </summary>
        public static Dictionary<string, Well> plateWells = new Dictionary<string, Well>();
        /// <summary>
        /// positive/negative control threshold for rox
        /// </summary>
        public static float QCroxK = 24;
        /// <summary>
        /// positive/negative control threshold for fam
        /// </summary>
        public static float QCfamK = 20;
        /// <summary>
        /// AC control threshold for fam
        /// </summary>
        public static Dictionary<char, float> QCfamAC = new Dictionary<char, float>();
        /// <summary>
        /// TO values for each mutation
        /// </summary>
        public static Dictionary<char, float> TO = new Dictionary<char, float>();
        #endregion



        /// <summary>
        /// The main entry point for the application. Defines the main form (Form1) and loads all the needed data.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles and the text rendering default have to be set before the first window
            // is created, which happens further down with new Form1().
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Each settings collection that is still null gets an empty StringCollection and is
            // saved at once, so later code that reads or adds to these collections, such as
            // savePatients calling Contains and Add, never meets a null.
            if (Properties.Settings.Default.SavedSolutions == null)
            {
                Properties.Settings.Default.SavedSolutions = new StringCollection();
                Properties.Settings.Default.Save();
            }
            //DataGridView patients data
            if (Properties.Settings.Default.PatientsData == null)
            {
                Properties.Settings.Default.PatientsData = new StringCollection();
                Properties.Settings.Default.Save();
            }
            //IDs of patients
            if (Properties.Settings.Default.PatientsIDs == null)
            {
                Properties.Settings.Default.PatientsIDs = new StringCollection();
                Properties.Settings.Default.Save();
            }

            //the settings of visible columns in the results table
            if (Properties.Settings.Default.resultsTableSettingsNRAS == null)
            {
                // Sixteen visibility flags are stored as strings, in column order, only when no
                // saved set exists yet, so a set already in the settings is never overwritten
                // here.
                StringCollection resultsTableSettingsN = new StringCollection();
                resultsTableSettingsN.Add("true");
                resultsTableSettingsN.Add("false");
                resultsTableSettingsN.Add("false");
                resultsTableSettingsN.Add("true");
                resultsTableSettingsN.Add("true");
                resultsTableSettingsN.Add("false");
                resultsTableSettingsN.Add("false");
                resultsTableSettingsN.Add("true");
                resultsTableSettingsN.Add("false");
                resultsTableSettingsN.Add("true");
                resultsTableSettingsN.Add("false");
                resultsTableSettingsN.Add("false");
                resultsTableSettingsN.Add("true");
                resultsTableSettingsN.Add("false");
                resultsTableSettingsN.Add("true");
                resultsTableSettingsN.Add("false");

                Properties.Settings.Default.resultsTableSettingsNRAS = resultsTableSettingsN;
                Properties.Settings.Default.Save();
            }

            //creating the main window of the program 
            mainForm = new Form1();

            //filling the empty platelayout every time the program launches
            string[] letters = { "A", "B", "C", "D", "E", "F", "G", "H" };
            // The layout is rebuilt with all 96 wells, rows A to H by columns 1 to 12, each
            // holding an empty source and an empty option. Columns below 10 get a leading zero, so
            // keys run A01 to A09 and then A10 to A12, always three characters. setPlatePath looks
            // these same keys up in plateWells, so the plate reader must use this format for a
            // well to match.
            foreach (string letter in letters)
            {
                for (int i = 1; i < 13; i++)
                {
                    if (i < 10)
                        plateLayout[letter + "0" + i.ToString()] = new List<string> { "", "" };
                    else
                        plateLayout[letter + i.ToString()] = new List<string> { "", "" };
                }
            }
            
            // Run blocks until the main form is closed and keeps the message loop going for every
            // form opened from it.
            Application.Run(mainForm);
        }

        #region File reading/writing functions

        /// <summary>
        /// Loads the plate layout from the specified path and records it in the plateLayout.
        /// </summary>
        /// <param name="filePath">The path to the file</param>
        public static void loadPlatesLayout(string filePath)
        {
            // The layout is cleared before reading; a failure mid-file brings the previous one back.
            Dictionary<string, List<string>> previousLayout = new Dictionary<string, List<string>>(plateLayout);
            plateLayout.Clear();
            try
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    while (!sr.EndOfStream)
                    {
                        // Each line must read cell,source,option, and fields after the third are
                        // ignored. A line with fewer than three fields throws
                        // IndexOutOfRangeException, and a repeated cell makes Add throw
                        // ArgumentException. Both end in the catch below. After a successful read
                        // the layout holds only the cells listed in the file.
                        string[] info = sr.ReadLine().Split(new char[] { ',' });
                        plateLayout.Add(info[0], new List<string> { info[1], info[2] });
                    }
                }
            }
            catch(Exception ex)
            {
                // The saved dictionary is a shallow copy taken before Clear, so assigning it back
                // restores every earlier key with its own list, and this method never changed
                // those lists.
                plateLayout = previousLayout;
                MessageBox.Show("Не удалось загрузить шаблон " + Path.GetFileNameWithoutExtension(filePath) + ". " + ex.Message);
            }
        }

        /// <summary>
        /// Saves the current plate layout to the file in the specified path.
        /// </summary>
        /// <param name="filePath">The path to the file</param>
        public static void savePlateLayoutToPath(string filePath)
        {
            // Writes one cell,source,option line per layout entry in the dictionary's enumeration
            // order, the format loadPlatesLayout reads back. An existing file at the path is
            // overwritten.
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                foreach (string key in plateLayout.Keys)
                {
                    sw.WriteLine(key + "," + plateLayout[key][0] + "," + plateLayout[key][1]);
                }
            }
        }

        /// <summary>
        /// Sets the option for the selected cells both in the plateLayout and in the layout form.
        /// </summary>
        /// <param name="optionName">The name of the option to write</param>
        /// <param name="cellIds">The list with the IDs of the cells</param>
        /// <returns>A dictionary with the IDs and values of the cells that changed</returns>
        public static Dictionary<string, List<string>> setOptionForCells(string optionName, List<string> cellIds)
        {
            // Every listed cell is changed in place and reported. The returned dictionary holds
            // the layout's own list objects, not copies. A cell listed twice in cellIds makes Add
            // throw ArgumentException, and an ID that is not a layout key throws
            // KeyNotFoundException.
            Dictionary<string, List<string>> changedCells = new Dictionary<string, List<string>>();

            foreach (string cell in cellIds)
            {
                // With pcrType 0 the option text is stored as given. processPlates later appends
                // it to the source name, so each distinct option of one source becomes a separate
                // sample key.
                if (pcrType == 0)
                {
                    plateLayout[cell][1] = optionName;
                    changedCells.Add(cell, plateLayout[cell]);
                }
                else
                {
                    // Other PCR types recognise only three option names and store them as the
                    // one-letter codes "К", "G" and "Q" that the second branch of processPlates
                    // builds its keys from, so source X with "G12/13X" becomes key "X;G". Any
                    // other name leaves the option as it was, yet the cell is still reported as
                    // changed.
                    if (optionName == "Контрольная")
                        plateLayout[cell][1] = "К";
                    if (optionName == "G12/13X")
                        plateLayout[cell][1] = "G";
                    if (optionName == "Q61X")
                        plateLayout[cell][1] = "Q";
                    changedCells.Add(cell, plateLayout[cell]);
                }
            }
            return changedCells;
        }

        /// <summary>
        /// Sets the name for the selected samples both in the plateLayout and in the layout form.
        /// </summary>
        /// <param name="sourceName">The name of the sample to write</param>
        /// <param name="cellIds">The list with the IDs of the cells</param>
        /// <returns>A dictionary with the IDs and values of the cells that changed</returns>
        public static Dictionary<string, List<string>> setSourceForCells(string sourceName, List<string> cellIds)
        {
            Dictionary<string, List<string>> changedCells = new Dictionary<string, List<string>>();

            foreach (string cell in cellIds)
            {
                // The source name is set whatever pcrType is.
                plateLayout[cell][0] = sourceName;
                // In pcrType 0 processPlates looks the controls up by the bare names "ПКО" and
                // "ОКО", so naming a cell as a control wipes its option. A leftover option would
                // turn the key into, say, "ПКО;1", and the control would not be found.
                if (pcrType == 0 && (sourceName == "ПКО" || sourceName == "ОКО"))
                    plateLayout[cell][1] = "";
                changedCells.Add(cell, plateLayout[cell]);
            }
            return changedCells;
        }

        /// <summary>
        /// Changes the name of the selected source in the whole plateLayout.
        /// </summary>
        /// <param name="oldName">The old name</param>
        /// <param name="newName">The new name</param>
        /// <returns>A dictionary with the IDs and values of the cells that changed</returns>
        public static Dictionary<string, List<string>> renameSource(string oldName, string newName)
        {
            // The scan covers the whole layout.
            Dictionary<string, List<string>> changedCells = new Dictionary<string, List<string>>();

            foreach (string key in plateLayout.Keys)
            {
                // Only an exact match of the whole source name is renamed. All cells with that
                // name change together, so wells that shared a sample key in processPlates still
                // share one afterwards.
                if (plateLayout[key][0] == oldName)
                {
                    plateLayout[key][0] = newName;
                    changedCells.Add(key, plateLayout[key]);
                }
            }
            return changedCells;
        }

        /// <summary>
        /// Clears the name and the option of the selected cells in the plateLayout.
        /// </summary>
        /// <param name="cellIds">The list with the IDs of the cells</param>
        /// <returns>A dictionary with the IDs and values of the cells that changed</returns>
        public static Dictionary<string, List<string>> setBlankCells(List<string> cellIds)
        {
            // Both source and option are emptied. processPlates skips any cell whose source is
            // empty, so blanked cells drop out of the analysis.
            Dictionary<string, List<string>> changedCells = new Dictionary<string, List<string>>();

            foreach (string cell in cellIds)
            {
                plateLayout[cell][0] = "";
                plateLayout[cell][1] = "";
                changedCells.Add(cell, plateLayout[cell]);
            }
            return changedCells;
        }

        /// <summary>
        /// Loads the details about the current plate and tests.
        /// </summary>
        /// <param name="filePath">The path to the data for the plate</param>
        public static void setPlatePath(string filePath)
        {
            // The plate data is read fresh and plateWells is replaced as a whole. Sources and
            // options set earlier in the layout are then overwritten from it.
            platePath = filePath;
            plateWells = myCSVReader.readFile(platePath);

            foreach (string key in plateLayout.Keys)
            {
                if (plateWells.ContainsKey(key))
                {
                    Well well = plateWells[key];
                    // A well's content is split on commas: the first part becomes the source and a
                    // second part, if present, the option. With no comma the option keeps its
                    // previous value, and any parts after the second are ignored.
                    string[] info = well.content.Split(new char[] { ',' });
                    plateLayout[key][0] = info[0];
                    if (info.Length > 1)
                        plateLayout[key][1] = info[1];
                }
                else
                {
                    // Layout cells with no matching well are cleared. That way each named cell has
                    // a well in plateWells, which processPlates indexes directly.
                    plateLayout[key][0] = "";
                    plateLayout[key][1] = "";
                }
            }
            // The main form is refreshed with the whole layout, not just the cells that changed.
            mainForm.updateCellsData(plateLayout);
        }

        /// <summary>
        /// Uses the current plateLayout and PCR plate data to calculate the results of the analysis.
        /// </summary>
        public static void processPlates()
        {
            // results and patients are emptied first, so the rows and the later conclusion data
            // come only from this run. The flow is: group wells into samples, judge the controls,
            // then build one row string per sample whose ';'-separated parts become the columns of
            // the results table.
            results.Clear();
            patients.Clear();
            string validityResult = "";

            // Each sample key maps to six slots. Slots 0 and 1 hold the ROX and FAM Ct of the
            // first well, slots 2 and 3 those of a second well, and slots 4 and 5 the combined ROX
            // and FAM. A sample with only one well keeps slots 2 to 5 null until the control or
            // row code copies slots 0 and 1 into 4 and 5.
            Dictionary<string, List<float?>> samples = new Dictionary<string, List<float?>>();
            List<string> ROresults = new List<string>();
            string RIDmutation = "";

            // Holds the combined FAM Ct of the positive control. The later checks treat zero as
            // "not determined", and that covers both an absent control and a zero reading.
            float spreadControlFam = 0;

            //Controls validity
            bool spreadValid = false;
            bool negativeValid = false;

            // pcrType 0 groups wells by source plus an optional free label. Any other value runs
            // the branch below that works with the К, G and Q codes.
            if (pcrType == 0)
            {
                foreach (string key in plateLayout.Keys)
                {
                    string sourceName = plateLayout[key][0];
                    string mutation = plateLayout[key][1];

                    // Cells with an empty source are not part of any sample.
                    if (sourceName != "")
                    {
                        // plateWells must contain every named cell, otherwise this lookup throws
                        // KeyNotFoundException.
                        Well well = plateWells[key];

                        // The label is added after ';', so source "X" labelled "1" becomes key
                        // "X;1". The row code later uses the presence of ';' to tell labelled
                        // samples from bare ones.
                        if (mutation != "")
                            sourceName += ";" + mutation;

                        if (!samples.ContainsKey(sourceName))
                        {
                            // The first well of a key fills slots 0 and 1, and the other four
                            // slots start as null.
                            samples.Add(sourceName, new List<float?> { well.rox, well.fam, null, null, null, null });
                        }
                        else
                        {
                            // A second well with the same key fills slots 2 and 3 and sets the
                            // combined values. If exactly one of the two Ct values is zero, the
                            // sum equals the nonzero one. Otherwise the two are averaged. ROX 0
                            // and 25 gives 25, 24 and 26 gives 25, and 0 and 0 gives 0. A third
                            // well overwrites slots 2 and 3 and is combined again with slots 0 and
                            // 1.
                            samples[sourceName][2] = well.rox;
                            if (samples[sourceName][0] == 0 ^ samples[sourceName][2] == 0)
                                samples[sourceName][4] = samples[sourceName][0] + samples[sourceName][2];
                            else
                                samples[sourceName][4] = (samples[sourceName][0] + samples[sourceName][2]) / 2;

                            samples[sourceName][3] = well.fam;
                            if (samples[sourceName][1] == 0 ^ samples[sourceName][3] == 0)
                                samples[sourceName][5] = samples[sourceName][1] + samples[sourceName][3];
                            else
                                samples[sourceName][5] = (samples[sourceName][1] + samples[sourceName][3]) / 2;
                        }
                    }
                }
                #region Spread control (Н. Контроль)
                if (samples.ContainsKey("ПКО"))
                {
                    // The control row reads name;-;FAM text;combined;-;verdict. A single well
                    // shows its FAM followed by dashes, and its slots 0 and 1 are copied into 4
                    // and 5 so the checks below always work on a combined value. With two wells of
                    // which exactly one FAM is zero, the combined value is shown as a dash because
                    // it equals the nonzero reading.
                    RIDmutation = "ПКО;-;" + string.Format("{0:0.0}", samples["ПКО"][1]);
                    if (samples["ПКО"][3] == null)
                    {
                        RIDmutation += ";-;-;";
                        samples["ПКО"][5] = samples["ПКО"][1];
                        samples["ПКО"][4] = samples["ПКО"][0];
                    }
                    else
                    {
                        if (samples["ПКО"][1] == 0 ^ samples["ПКО"][3] == 0)
                            RIDmutation += " | " + string.Format("{0:0.0}", samples["ПКО"][3]) + ";-;-;";
                        else
                            RIDmutation += " | " + string.Format("{0:0.0}", samples["ПКО"][3]) + ";" + string.Format("{0:0.0}", samples["ПКО"][5]) + ";-;";
                    }

                    // The cast needs slot 5 to be non-null, which both branches above guarantee.
                    spreadControlFam = (float)samples["ПКО"][5];

                    // The control passes only when its combined FAM Ct is nonzero and at most
                    // QCfamK. With QCfamK at its initial 20, FAM 18 and 19 combine to 18.5 and
                    // pass, while 0 and 21 combine to 21 and fail.
                    if (samples["ПКО"][5] == 0 || samples["ПКО"][5] > QCfamK)
                    {
                        RIDmutation += "Не прошел;";
                    }
                    else
                    {
                        RIDmutation += "Прошел;";
                        spreadValid = true;
                    }
                    // Controls are removed from samples so that the row loop further down sees
                    // only the remaining samples.
                    samples.Remove("ПКО");
                }
                else
                {
                    // An absent positive control only adds a note. spreadValid stays false, so the
                    // run is marked unsuitable.
                    validityResult += "ПКО не найден!";
                }
                if (RIDmutation != "")
                    results.Add(RIDmutation);
                // The string is reset so the negative control's row does not repeat the positive
                // control's text.
                RIDmutation = "";
                #endregion

                #region Negative control (Н. Контроль)
                if (samples.ContainsKey("ОКО"))
                {
                    // Built like the positive control row, except that the combined FAM is
                    // replaced by a dash whenever either well's FAM is zero, not only when exactly
                    // one is.
                    RIDmutation = "ОКО;-;" + string.Format("{0:0.0}", samples["ОКО"][1]);
                    if (samples["ОКО"][3] == null)
                    {
                        RIDmutation += ";-;-;";
                        samples["ОКО"][5] = samples["ОКО"][1];
                        samples["ОКО"][4] = samples["ОКО"][0];
                    }
                    else
                    {
                        if (samples["ОКО"][1] == 0 || samples["ОКО"][3] == 0)
                            RIDmutation += " | " + string.Format("{0:0.0}", samples["ОКО"][3]) + ";-;-;";
                        else
                            RIDmutation += " | " + string.Format("{0:0.0}", samples["ОКО"][3]) + ";" + string.Format("{0:0.0}", samples["ОКО"][5]) + ";-;";
                    }

                    //20.08.2020 добавил новое условие: мутация не детектируется в контроле на глубину амплификации (ОКОrox - хороший wt сигнал, ОКО fam - отсутствует)
                    if (samples["ОКО"][4] > QCroxK)
                        RIDmutation += "Не прошел по ROX (CtROX=" + string.Format("{0:0.0}", samples["ОКО"][4]) + ") и ";
                    else
                    {
                        // The ROX check passes when the combined ROX Ct is at most QCroxK, which
                        // starts at 24: 22 passes and 26 fails. This branch is the only place
                        // negativeValid becomes true.
                        negativeValid = true;
                        RIDmutation += "Прошел по ROX и ";
                    }

                    // A zero combined FAM passes outright. A nonzero one fails when it is below
                    // the positive control's FAM plus 6: with the control at 18.5, 23 fails and 25
                    // passes. Without a positive-control FAM the comparison cannot be made, and
                    // the control is counted as failed.
                    if (samples["ОКО"][5] == 0)
                    {
                        RIDmutation += "прошел по FAM;";
                    }
                    else
                    {
                        //если есть сигнал в канале детекции мутации - зафиксировать его по принципу ПКО есть ctFAM<=ctPKO+6
                        if (spreadControlFam != 0)
                        {
                            if (samples["ОКО"][5] < spreadControlFam + 6)
                            {
                                negativeValid = false;
                                RIDmutation += "не прошел по FAM;";
                            }
                            else
                            {
                                RIDmutation += "прошел по FAM;";
                            }
                        }
                        else
                        {
                            negativeValid = false;
                            RIDmutation += "не проверен по FAM (Ct ПКО не определено);";
                        }
                    }
                    // Removed for the same reason as the positive control above.
                    samples.Remove("ОКО");
                }
                else
                    validityResult += "ОКО не найден!";
                if (RIDmutation != "")
                    results.Add(RIDmutation);
                // The run is valid only when both controls passed. Otherwise the unsuitable text
                // is put in front of any absent-control notes collected above, or stands alone.
                if (spreadValid && negativeValid)
                    validityResult += "Данные пригодны. Контроли пройдены.";
                else
                {
                    if (validityResult != "")
                        validityResult = validityResult.Insert(0, "Данные не пригодны!");
                    else
                        validityResult = "Данные не пригодны!";
                }
                #endregion


                #region Creating results strings
                // Keeps, for each source name (the text before ';'), a copy of the row with the
                // smallest FAM offset from the control among that source's rows with sufficient
                // DNA.
                Dictionary<string, List<string>> optimalConcentration = new Dictionary<string, List<string>>();
                string sampleFlag = "";
                bool validSampleRun = negativeValid && spreadValid;

                foreach (string sample in samples.Keys)
                {
                    // ROresults is reused for each sample. It starts with the key and gets one
                    // entry per group of columns, and some entries carry a ';' inside so that
                    // every joined row has the same number of fields.
                    ROresults.Clear();
                    ROresults.Add(sample);
                    // Only labelled keys get Ct and concentration fields. A bare name gets one
                    // fixed text followed by dashes.
                    if (sample.Contains(";"))
                    {
                        if (samples[sample][3] == null)
                        {
                            // With one well, its FAM is shown, the combined field is a dash, and
                            // slots 0 and 1 are copied into 4 and 5 for the checks below.
                            ROresults.Add(string.Format("{0:0.0}", samples[sample][1]));
                            ROresults.Add("-");
                            samples[sample][5] = samples[sample][1];
                            samples[sample][4] = samples[sample][0];
                        }
                        else
                        {
                            //если noRefCt==false - значит есть сигнал в ROX - инфо пишем как есть
                            if (samples[sample][1] == 0 ^ samples[sample][3] == 0)
                                ROresults.Add(string.Format("{0:0.0}", samples[sample][1]) + " | " + string.Format("{0:0.0}", samples[sample][3]) + ";-");
                            //если noRefCt==true - значит нет сигнала в ROX - пишем ссылочный Ct=Ct(мутация)
                            else
                            {
                                // Here both FAM values are nonzero or both are zero, so the
                                // average gets its own field. When exactly one is zero, the entry
                                // above folds ";-" into its text, which keeps the field count the
                                // same.
                                ROresults.Add(string.Format("{0:0.0}", samples[sample][1]) + " | " + string.Format("{0:0.0}", samples[sample][3]));
                                ROresults.Add(string.Format("{0:0.0}", samples[sample][5]));
                            }
                        }

                        //записываем ctFAM и ctРОX
                        if (samples[sample][5] != 0)
                        {
                            //25.08.2020 пишем ctFAM - ctPKO
                            if (spreadControlFam != 0)
                            {
                                // The offset is the sample's combined FAM minus the control's.
                                // With the control at 18: a sample at 13 lies below 14 and needs
                                // dilution, one at 23 lies above 22 and has too little DNA, and
                                // anything from 14 to 22 counts as sufficient.
                                ROresults.Add(string.Format("{0:0.0}", samples[sample][5] - spreadControlFam));

                                //26.08.2020, конц образца - это ctFAM 
                                if (samples[sample][5] < spreadControlFam - 4)
                                {
                                    ROresults.Add("Необходимо развести образец");
                                }
                                else
                                {
                                    if (samples[sample][5] > spreadControlFam + 4)
                                        ROresults.Add("Концентрация ДНК не достаточна");
                                    else
                                    {
                                        ROresults.Add("Концентрация ДНК достаточна");
                                        // Among the sufficient rows of one source, the
                                        // second-to-last field, which is the offset, decides. A
                                        // new row replaces the stored one only if its offset is
                                        // smaller, so offsets 2.0 and -1.5 keep the -1.5 row. A
                                        // copy is stored because ROresults is cleared for the next
                                        // sample.
                                        sampleFlag = sample.Substring(0, sample.IndexOf(";"));
                                        if (!optimalConcentration.ContainsKey(sampleFlag))
                                        {
                                            optimalConcentration.Add(sampleFlag, new List<string>(ROresults));
                                        }
                                        else
                                        {
                                            if (float.Parse(optimalConcentration[sampleFlag][optimalConcentration[sampleFlag].Count - 2]) > float.Parse(ROresults[ROresults.Count - 2]))
                                                optimalConcentration[sampleFlag] = new List<string>(ROresults);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without a control FAM neither the offset nor the concentration
                                // can be judged, so a dash and a text fill those two fields.
                                ROresults.Add("-");
                                ROresults.Add("Качество образца не оценено (Сt ПКО не определено)");
                            }
                        }


                        else
                        {
                            // A zero combined FAM gets a dash for the offset. The text then
                            // depends on whether the combined ROX is nonzero.
                            ROresults.Add("-");
                            //29.08.2020 новое условие: если не детектируются и fam и rox
                            if (samples[sample][4] != 0)
                                ROresults.Add("Нет ДНК человека пригодной для анализа");
                            else
                                ROresults.Add("Много ингибиторов ПЦР");
                        }
                    }
                    else
                    {
                        ROresults.Add("Не указано разведение;-;-;-;-");
                    }
                    // The fields are joined with ';', so the row for "X;1" reads
                    // X;1;FAM;combined;offset;text.
                    results.Add(String.Join(";", ROresults));
                }

                // Each chosen row is found again by its exact joined text in results. Its word
                // "достаточна" is replaced with "оптимальна", which marks one row per source.
                foreach (List<string> samp in optimalConcentration.Values)
                {
                    int index = results.IndexOf(String.Join(";", samp));
                    results[index] = results[index].Replace("достаточна", "оптимальна");
                }
                #endregion

                // The validity text and every row are also written to the console.
                Console.WriteLine(validityResult);

                foreach (string res in results)
                {
                    Console.WriteLine(res);
                }
            }

            // тип анализа NRAS_ID
            else
            {

                // In this branch each source may have cells coded К, G and Q. Validity starts from
                // the К controls. Those results are copied into the Q flags, which the G and Q
                // control checks can only clear, and the Q flags alone decide validity at the end.
                bool spreadValidG = false;
                bool spreadValidQ = false;
                bool negativeValidG = false;
                bool negativeValidQ = false;

                samples.Clear();

                // chars[0] and chars[1] are the codes the loops below run over. TO and QCfamAC are
                // read with these characters as keys, so each must hold entries for 'G' and 'Q',
                // or the lookup throws KeyNotFoundException.
                char[] chars = { 'G', 'Q' };

                string G_RIDmutation;
                float spreadControlFamG, spreadControlFamQ;
                string sourceName, mutation;
                float? deltaCtG, deltaCtQ, allDeltaCtGQ;

                #region Заполнение Словаря (samples)
                foreach (string cellKey in plateLayout.Keys)
                {
                    sourceName = plateLayout[cellKey][0];
                    mutation = plateLayout[cellKey][1];

                    // Only cells with a source take part, as in the other branch.
                    if (sourceName != "")
                    {
                        Well well = plateWells[cellKey];

                        // Every named cell must have a code in this mode.
                        if (mutation != "")
                            sourceName += ";" + mutation;
                        else
                        {
                            // A cell without a code stops processing with a message. results was
                            // already cleared at the start, and the table is not refreshed because
                            // fillResultsTable is never reached.
                            MessageBox.Show("Найдены ячейки, в которых не указан тип ПЦР. Заполните недостающую информацию.");
                            return;
                        }

                        // Wells are grouped exactly as in the other branch, under keys such as
                        // "X;К" or "ПКО;G", with the same slot layout and the same rule for
                        // combining two wells.
                        if (!samples.ContainsKey(sourceName))
                        {
                            samples.Add(sourceName, new List<float?> { well.rox, well.fam, null, null, null, null });
                        }
                        else
                        {
                            samples[sourceName][2] = well.rox;
                            if (samples[sourceName][0] == 0 ^ samples[sourceName][2] == 0)
                                samples[sourceName][4] = samples[sourceName][0] + samples[sourceName][2];
                            else
                                samples[sourceName][4] = (samples[sourceName][0] + samples[sourceName][2]) / 2;

                            samples[sourceName][3] = well.fam;
                            if (samples[sourceName][1] == 0 ^ samples[sourceName][3] == 0)
                                samples[sourceName][5] = samples[sourceName][1] + samples[sourceName][3];
                            else
                                samples[sourceName][5] = (samples[sourceName][1] + samples[sourceName][3]) / 2;
                        }
                    }
                }
                #endregion


                #region Контроль ПКО
                // RIDmutation builds a single row for all positive controls. It starts with the К
                // control and is extended with the G and Q columns in the loop below.
                RIDmutation = "ПКО;";
                spreadControlFam = 0;
                spreadControlFamG = 0;
                spreadControlFamQ = 0;
                if (samples.ContainsKey("ПКО;К"))
                {
                    // spreadControlFamG takes the first К well's FAM, and spreadControlFamQ the
                    // second well's FAM when there is one. Each G or Q control well is later
                    // compared with the К well in the same position, so К wells 18 and 19 give
                    // references 18 and 19.
                    spreadControlFamG = (float)samples["ПКО;К"][1];
                    RIDmutation += string.Format("{0:0.0}", samples["ПКО;К"][1]);
                    if (samples["ПКО;К"][3] == null)
                    {
                        RIDmutation += ";-;-;";
                        samples["ПКО;К"][5] = samples["ПКО;К"][1];
                        samples["ПКО;К"][4] = samples["ПКО;К"][0];
                    }
                    else
                    {
                        if (samples["ПКО;К"][1] == 0 ^ samples["ПКО;К"][3] == 0)
                        {
                            RIDmutation += " | " + string.Format("{0:0.0}", samples["ПКО;К"][3]) + ";-;-;";
                            spreadControlFamQ = (float)samples["ПКО;К"][3];
                        }
                        else
                        {
                            RIDmutation += " | " + string.Format("{0:0.0}", samples["ПКО;К"][3]) + ";" + string.Format("{0:0.0}", samples["ПКО;К"][5]) + ";-;";
                            spreadControlFamQ = (float)samples["ПКО;К"][3];
                        }
                    }
                    
                    // The combined К FAM drives the negative-control and concentration checks. It
                    // passes when nonzero and at most QCfamK, and only then is spreadValidG set.
                    spreadControlFam = (float)samples["ПКО;К"][5];

                    if (spreadControlFam == 0)
                    {

                        RIDmutation += "Не прошел;Ct ПКО не определено";
                    }
                    else
                    {
                        if (spreadControlFam > QCfamK)
                        {
                            RIDmutation += "Не прошел;возможны ошибки постановки ПЦР, наличие ингибиторов, деградация ПЦР смеси и/или деградация ПКО";
                        }
                        else
                        {
                            spreadValidG = true;
                            RIDmutation += "Прошел;";
                        }
                    }

                    samples.Remove("ПКО;К");
                }
                else
                    RIDmutation += "-;-;-;Не найден;";
                #endregion

                #region Контроль ОКО
                // G_RIDmutation builds a single row for all negative controls. note gathers
                // explanation texts for the last field, and each new text goes after a comma once
                // note holds one.
                G_RIDmutation = "ОКО;";
                string note = ";";
                if (samples.ContainsKey("ОКО;К"))
                {
                    G_RIDmutation += string.Format("{0:0.0}", samples["ОКО;К"][1]);

                    if (samples["ОКО;К"][3] == null)
                    {
                        G_RIDmutation += ";-;-;";
                        samples["ОКО;К"][5] = samples["ОКО;К"][1];
                        samples["ОКО;К"][4] = samples["ОКО;К"][0];
                    }
                    else
                    {
                        if (samples["ОКО;К"][1] == 0 ^ samples["ОКО;К"][3] == 0)
                            G_RIDmutation += " | " + string.Format("{0:0.0}", samples["ОКО;К"][3]) + ";-;-;";
                        else
                            G_RIDmutation += " | " + string.Format("{0:0.0}", samples["ОКО;К"][3]) + ";" + string.Format("{0:0.0}", samples["ОКО;К"][5]) + ";-;";
                    }

                    //20.08.2020 добавил новое условие: мутация не детектируется в контроле на глубину амплификации (ОКОrox - хороший wt сигнал, ОКО fam - отсутствует)
                    if (samples["ОКО;К"][4] > QCroxK)
                    {
                        // As in the other branch, a combined ROX above QCroxK fails the control
                        // and adds a note.
                        G_RIDmutation += "Не прошел по ROX (CtROX=" + string.Format("{0:0.0}", samples["ОКО;К"][4]) + "), ";
                        note += "возможно наличие ингибиторов или ошибки постановки ПЦР";
                    }
                    else
                    {
                        negativeValidG = true;
                        G_RIDmutation += "Прошел по ROX, ";
                    }

                    // A zero combined FAM passes. Otherwise, with a known control FAM, values up
                    // to and including the control plus 6 fail: with the control at 18, 24 fails
                    // and 24.5 passes. Without a control FAM the check is recorded as not made,
                    // and the control fails.
                    if (samples["ОКО;К"][5] == 0)
                    {
                        samples.Remove("ОКО;К");
                        G_RIDmutation += "прошел по FAM" + note;
                    }
                    else
                    {
                        //если есть сигнал в канале детекции мутации - зафиксировать его по принципу ПКО есть ctFAM<=ctPKO+6
                        if (spreadControlFam != 0)
                        {
                            if (samples["ОКО;К"][5] <= spreadControlFam + 6)
                            {
                                if (note == ";")
                                    note += "возможна контаминация";
                                else
                                    note += ", возможна контаминация";
                                G_RIDmutation += "не прошел по FAM" + note;
                                negativeValidG = false;
                            }
                            else
                            {
                                G_RIDmutation += "прошел контроль по FAM" + note;
                            }
                        }
                        else
                        {
                            negativeValidG = false;
                            if (note == ";")
                                note += "Ct ПКО не определено";
                            else
                                note += ", Ct ПКО не определено";
                            G_RIDmutation += "не проверен по FAM" + note;
                        }
                    }
                    samples.Remove("ОКО;К");
                }
                else
                {
                    // An absent К negative control leaves both negative flags false.
                    G_RIDmutation += "-;-;-;Не найден;";
                    negativeValidG = false;
                }
                #endregion


                // From here on, spreadValidQ and negativeValidQ hold the overall verdict. They
                // start as the К results, and the G and Q checks below can only set them to false.
                spreadValidQ = spreadValidG;
                negativeValidQ = negativeValidG;

                //циклом: указываем тип мутации G или Q - обрабатываем в цикле один раз и во второй раз
                for (byte opt = 0; opt <= 1; opt++)
                {
                    // The deltas are reset on each pass, so values from the G control never reach
                    // the Q control.
                    deltaCtG = null;
                    deltaCtQ = null;
                    allDeltaCtGQ = null;

                    #region Контрольный амплификат (Н. Контроль)
                    // The G or Q positive control's fields are appended to the same row after the
                    // К fields.
                    if (samples.ContainsKey("ПКО;" + chars[opt]))
                    {
                        string deltaMark = "";
                        RIDmutation += ";" + string.Format("{0:0.0}", samples["ПКО;" + chars[opt]][1]);
                        if (samples["ПКО;" + chars[opt]][3] == null)
                        {
                            samples["ПКО;" + chars[opt]][5] = samples["ПКО;" + chars[opt]][1];
                            samples["ПКО;" + chars[opt]][4] = samples["ПКО;" + chars[opt]][0];

                            RIDmutation += ";";
                            // For a single-well control the delta is its FAM minus the first К
                            // well's FAM, and it is computed only when both are nonzero. Otherwise
                            // the field is a dash.
                            if (samples["ПКО;" + chars[opt]][1] != 0 && spreadControlFamG != 0)
                            {
                                allDeltaCtGQ = samples["ПКО;" + chars[opt]][1] - spreadControlFamG;
                                RIDmutation += string.Format("{0:0.0}", allDeltaCtGQ);
                            }
                            else
                            {
                                //если нет значений проставляем "-"
                                RIDmutation += "-";
                            }
                        }
                        else
                        {
                            // With two wells, deltaCtG compares the first well with the first К
                            // reference and deltaCtQ the second well with the second. When both
                            // exist they are shown as "G | Q" and averaged: wells 21 and 23
                            // against references 18 and 19 give 3 and 4, combined 3.5. When only
                            // one exists, it is shown alone and used as the combined delta.
                            RIDmutation += " | " + string.Format("{0:0.0}", samples["ПКО;" + chars[opt]][3]) + ";";

                            if (spreadControlFamG != 0 && samples["ПКО;" + chars[opt]][1] != 0)
                            {
                                deltaCtG = samples["ПКО;" + chars[opt]][1] - spreadControlFamG;
                                RIDmutation += string.Format("{0:0.0}", deltaCtG);
                            }
                            else
                            {
                                //если нет значений проставляем "-"
                                deltaMark = "-";
                            }

                            if (spreadControlFamQ != 0 && samples["ПКО;" + chars[opt]][3] != 0)
                            {
                                deltaCtQ = samples["ПКО;" + chars[opt]][3] - spreadControlFamQ;
                                if (deltaMark == "")
                                {
                                    RIDmutation += " | " + string.Format("{0:0.0}", deltaCtQ);
                                    allDeltaCtGQ = (deltaCtG + deltaCtQ) / 2;
                                }
                                else
                                {
                                    RIDmutation += string.Format("{0:0.0}", deltaCtQ);
                                    allDeltaCtGQ = deltaCtQ;
                                }
                            }
                            else
                            {
                                RIDmutation += deltaMark;
                                if (deltaCtG != null)
                                    allDeltaCtGQ = deltaCtG;
                            }
                        }

                        // The TO value for this code gets its own field, followed by the verdict.
                        // The control fails when its combined FAM is zero, when that FAM is above
                        // QCfamAC for this code, or when the combined delta is above TO or could
                        // not be computed. Each failure clears spreadValidQ.
                        RIDmutation += ";" + TO[chars[opt]] + ";";
                        if (samples["ПКО;" + chars[opt]][5] == 0)
                        {
                            RIDmutation += "Не прошел;Ct ПКО не определено";
                            spreadValidQ = false;
                        }
                        else
                        {
                            if (samples["ПКО;" + chars[opt]][5] != 0 && samples["ПКО;" + chars[opt]][5] > QCfamAC[chars[opt]])
                            {                                                       
                                RIDmutation += "Не прошел;возможны ошибки постановки ПЦР, наличие ингибиторов, деградация ПЦР смеси и/или деградация ПКО";
                                spreadValidQ = false;
                            }
                            else if (allDeltaCtGQ > TO[chars[opt]] || allDeltaCtGQ == null)
                            {
                                RIDmutation += "Не прошел;Дельта Ct больше ТО или не определено";
                                spreadValidQ = false;
                            }
                            else
                            {
                                RIDmutation += "Прошел;";
                            }
                        }

                        
                        
                        samples.Remove("ПКО;" + chars[opt]);
                    }
                    else
                    {
                        // An absent G or Q positive control gets dash fields and clears
                        // spreadValidQ.
                        RIDmutation += ";-;-;-;Не найден;";
                        spreadValidQ = false;
                    }
                    #endregion

                    // note is reset so texts from the К control or the previous pass are not
                    // carried over.
                    note = ";";
                    #region Контроль на отсутствие контаминации (ОКО)
                    // The G or Q negative control is formatted like the К one and appended to the
                    // same row.
                    if (samples.ContainsKey("ОКО;" + chars[opt]))
                    {
                        G_RIDmutation += ";" + string.Format("{0:0.0}", samples["ОКО;" + chars[opt]][1]);
                        if (samples["ОКО;" + chars[opt]][3] == null)
                        {
                            G_RIDmutation += ";-;-;";
                            samples["ОКО;" + chars[opt]][5] = samples["ОКО;" + chars[opt]][1];
                            samples["ОКО;" + chars[opt]][4] = samples["ОКО;" + chars[opt]][0];
                        }
                        else
                        {
                            if (samples["ОКО;" + chars[opt]][1] == 0 ^ samples["ОКО;" + chars[opt]][3] == 0)
                                G_RIDmutation += " | " + string.Format("{0:0.0}",
                                    samples["ОКО;" + chars[opt]][3]) + ";-;-;";
                            else
                                G_RIDmutation += " | " + string.Format("{0:0.0}", samples["ОКО;" + chars[opt]][3]) + ";" + string.Format("{0:0.0}", samples["ОКО;" + chars[opt]][5]) + ";-;";
                        }

                        // A zero combined FAM passes. Otherwise, with a known control FAM, a value
                        // at most the control plus 6 fails and clears negativeValidQ. Without a
                        // control FAM the text only says the check was not made.
                        if (samples["ОКО;" + chars[opt]][5] == 0)
                        {
                            G_RIDmutation += "Прошел" + note;                            
                        }
                        else
                        {
                            //если есть сигнал в канале детекции мутации - зафиксировать его по принципу ПКО есть ctFAM<=ctПКО+6
                            if (spreadControlFam != 0)
                            {
                                if (samples["ОКО;" + chars[opt]][5] <= spreadControlFam + 6)
                                {
                                    G_RIDmutation += "Не прошел";
                                    if (note == ";")
                                    {
                                        G_RIDmutation += note + "возможна контаминация";
                                    }
                                    else
                                        G_RIDmutation += note + ", возможна контаминация";
                                    negativeValidQ = false;
                                }
                                else
                                {
                                    G_RIDmutation += "Прошел" + note;
                                }
                            }
                            else
                                G_RIDmutation += "Не проверен" + note + "Ct ПКО не определено)";
                                                        
                        }
                        samples.Remove("ОКО;" + chars[opt]);
                    }
                    else
                    {
                        // An absent G or Q negative control gets dash fields and clears
                        // negativeValidQ.
                        G_RIDmutation += ";-;-;-;Не найден;";
                        negativeValidQ = false;
                    }
                    #endregion

                }

                #region Создание и запись строк результатов
                // Both control strings always start with a name, so both rows are added, ahead of
                // every sample row.
                if (RIDmutation != "")
                    results.Add(RIDmutation);
                if (G_RIDmutation != "")
                    results.Add(G_RIDmutation);
                // Only the Q flags are consulted, because they already include every К, G and Q
                // control result.
                if (spreadValidQ && negativeValidQ)
                    validityResult += "Данные пригодны. Контроли пройдены.";
                else
                {
                    if (validityResult != "")
                        validityResult = validityResult.Insert(0, "Данные не пригодны!");
                    else
                        validityResult = "Данные не пригодны!";
                }
                Console.WriteLine(validityResult);


                //словарь который будет хранить строки c данными о концентрации и сигналом ингибиторов
                Dictionary<string, string> improvedDictionary = new Dictionary<string, string>();

                // Sample rows are built in two passes. First, each К entry gives its source name a
                // concentration text in improvedDictionary and a flag in optimalConcentrationNS.
                // Then each such source is joined with its G and Q results.
                ROresults.Clear();

                string key;

                //словарь содержит массив информации об отдельных пробах
                Dictionary<string, bool> optimalConcentrationNS = new Dictionary<string, bool>();

                foreach (string dataSet in samples.Keys)
                {
                    ROresults.Clear();
                    
                    // Only К entries are handled in this pass. The key is the source name before
                    // ';', so "X;К" gives "X", and each source has just one К key.
                    if (dataSet.Contains(";К"))
                    {
                        key = dataSet.Substring(0, dataSet.IndexOf(";"));
                        optimalConcentrationNS.Add(key, false);

                        //смотрим есть сигнал в канале детекции мутаций или нет

                        if (samples[dataSet][3] == null)
                        {
                            // With one well, its FAM is shown, the combined field is a dash, and
                            // slots 0 and 1 are copied into 4 and 5.
                            ROresults.Add(string.Format("{0:0.0}", samples[dataSet][1]));
                            samples[dataSet][5] = samples[dataSet][1];
                            samples[dataSet][4] = samples[dataSet][0];
                            ROresults.Add("-");
                        }
                        else
                        {
                            if (samples[dataSet][1] == 0 ^ samples[dataSet][3] == 0)
                            {
                                ROresults.Add(string.Format("{0:0.0}", samples[dataSet][1]) + " | " + string.Format("{0:0.0}", samples[dataSet][3]) + ";-");
                                //refCt записываем - значит не видим wt сигнал - записываем ctмутации
                            }
                            else
                            {
                                ROresults.Add(string.Format("{0:0.0}", samples[dataSet][1]) + " | " + string.Format("{0:0.0}", samples[dataSet][3]));
                                ROresults.Add(string.Format("{0:0.0}", samples[dataSet][5]));
                            }
                        }
                        //записываем концентрацию и присутсвие ингибиотров
                        if (samples[dataSet][5] != 0)
                        {
                            //26.08.2020 пишем ctC - ctPKO
                            if (spreadControlFam != 0)
                            {
                                // The same window of 4 on either side of the control FAM is used
                                // as in the other branch. Only the middle band sets the flag that
                                // allows G and Q to be interpreted: with the control at 18, a К
                                // sample at 20 has offset 2.0 and is sufficient.
                                ROresults.Add(string.Format("{0:0.0}", samples[dataSet][5] - spreadControlFam));
                                if (samples[dataSet][5] < spreadControlFam - 4)
                                {
                                    ROresults.Add("Необходимо развести образец;");
                                }
                                else
                                {
                                    if (samples[dataSet][5] > spreadControlFam + 4)
                                    {
                                        ROresults.Add("Концентрация ДНК не достаточна;необходимо провести повторный анализ, начиная с этапа выделения ДНК из срезов FFPE опухолевой ткани");
                                    }
                                    else
                                    {
                                        ROresults.Add("Концентрация ДНК достаточна;");
                                        optimalConcentrationNS[key] = true;
                                    }
                                }
                            }
                            else
                            {
                                // Without a control FAM the flag stays false.
                                ROresults.Add("-");
                                ROresults.Add("Нет результата;Ctс или Ct ПКО не определено");
                            }
                        }
                        else
                        {
                            // A zero combined FAM in the К sample also leaves the flag false, with
                            // the same text.
                            ROresults.Add("-");
                            ROresults.Add("Нет результата;Ctс или Ct ПКО не определено");
                        }
                        // A trailing ';' is added so that the G and Q fields can be appended
                        // directly.
                        improvedDictionary.Add(key, String.Join(";", ROresults) + ";");
                    }
                }

                // Each source with a К entry produces exactly one row, and the G pass and then the
                // Q pass fill ROresults.
                foreach (string improvedKey in improvedDictionary.Keys)
                {
                    ROresults.Clear();
                    
                    //добавляем результаты из "словарь улучшенный" по определенным ключам (МУТАЦИЯ, ПКО, КОНЦЕНТРАЦИЯ И ИНГИБИТОРЫ)
                    //цикл для G и для Q. например dataSet = АЗРС-173;G или АЗРС-173;Q
                    for (byte opt = 0; opt <= 1; opt++)
                    {
                        deltaCtG = null;
                        deltaCtQ = null;

                        // The key for each code is the source plus the code, such as "X;G". If
                        // that entry is absent, a not-found field set is used instead.
                        if (samples.ContainsKey(improvedKey + ";" + chars[opt]))
                        {
                            // A mutation verdict is given only when the source's К concentration
                            // was in range.
                            if (optimalConcentrationNS[improvedKey])
                            {
                                // For a single well, deltaCt is this well's FAM minus the first
                                // FAM of the К entry. A positive verdict needs a nonzero FAM and
                                // deltaCt at most TO: with К at 20 and G at 23, deltaCt 3 is
                                // positive for any TO of 3 or more. A zero FAM gives a negative
                                // verdict with a dash for the delta.
                                if (samples[improvedKey + ";" + chars[opt]][3] == null)
                                {
                                    ROresults.Add(string.Format("{0:0.0}", samples[improvedKey + ";" + chars[opt]][1]));
                                    deltaCtG = samples[improvedKey + ";" + chars[opt]][1] - samples[improvedKey + ";К"][1];

                                    if (samples[improvedKey + ";" + chars[opt]][1] != 0 && deltaCtG <= TO[chars[opt]])
                                    {
                                        ROresults.Add(string.Format("{0:0.0}", deltaCtG));
                                        ROresults.Add(TO[chars[opt]].ToString());
                                        ROresults.Add("Положительный;");
                                    }
                                    else
                                    {
                                        if (samples[improvedKey + ";" + chars[opt]][1] == 0)
                                        {
                                            ROresults.Add("-;" + TO[chars[opt]]);
                                            ROresults.Add("Отрицательный;не содержит мутацию или концентрация мутантного аллеля менее предела обнаружения");
                                        }
                                        else
                                        {
                                            ROresults.Add(string.Format("{0:0.0}", deltaCtG));
                                            ROresults.Add(TO[chars[opt]].ToString());
                                            ROresults.Add("Отрицательный;не содержит мутацию или концентрация мутантного аллеля менее предела обнаружения");
                                        }
                                    }

                                }
                                else
                                {
                                    // With two wells, both FAM values are shown. The verdict then
                                    // depends on which wells gave a signal.
                                    ROresults.Add(string.Format("{0:0.0}", samples[improvedKey + ";" + chars[opt]][1]) + " | " + string.Format("{0:0.0}", samples[improvedKey + ";" + chars[opt]][3]));

                                    // ctC > 0 и ctM > 0
                                    if (samples[improvedKey + ";" + chars[opt]][1] != 0 && samples[improvedKey + ";" + chars[opt]][3] != 0)
                                    {
                                        //в параллельном канале есть сигнал
                                        if (samples[improvedKey + ";К"][3] != null)
                                        {
                                            // When the К entry also has a second well, each well
                                            // is compared with the К well in the same position,
                                            // and a К value of zero is skipped. If both deltas are
                                            // within TO the verdict is positive, if exactly one is
                                            // it is "Сомнительный", and if neither is it is
                                            // negative. With a single delta, that delta alone
                                            // decides. With none, there is no result.
                                            if (samples[improvedKey + ";К"][1] != 0)
                                            {
                                                deltaCtG = samples[improvedKey + ";" + chars[opt]][1] - samples[improvedKey + ";К"][1];
                                            }
                                            if (samples[improvedKey + ";К"][3] != 0)
                                            {
                                                deltaCtQ = samples[improvedKey + ";" + chars[opt]][3] - samples[improvedKey + ";К"][3];
                                            }

                                            if (deltaCtG != null && deltaCtQ != null)
                                            {
                                                ROresults.Add(string.Format("{0:0.0}", deltaCtG) + " | " + string.Format("{0:0.0}", deltaCtQ));
                                                ROresults.Add(TO[chars[opt]].ToString());

                                                if (deltaCtG <= TO[chars[opt]] && deltaCtQ <= TO[chars[opt]])
                                                    ROresults.Add("Положительный;");
                                                else
                                                {
                                                    //Требование: если значения для одного из двух каналов больше ТО, то результат -сомнительный
                                                    if (deltaCtG <= TO[chars[opt]] ^ deltaCtQ <= TO[chars[opt]])
                                                        ROresults.Add("Сомнительный;");
                                                    else
                                                        ROresults.Add("Отрицательный;не содержит мутацию или концентрация мутантного аллеля менее предела обнаружения");
                                                }
                                            }
                                            else if (deltaCtG != null && deltaCtQ == null)
                                            {
                                                ROresults.Add(string.Format("{0:0.0}", deltaCtG));
                                                ROresults.Add(TO[chars[opt]].ToString());
                                                if (deltaCtG <= TO[chars[opt]])
                                                    ROresults.Add("Положительный;");
                                                else
                                                    ROresults.Add("Отрицательный;не содержит мутацию или концентрация мутантного аллеля менее предела обнаружения");
                                            }
                                            else if (deltaCtG == null && deltaCtQ != null)
                                            {
                                                ROresults.Add(string.Format("{0:0.0}", deltaCtQ));
                                                ROresults.Add(TO[chars[opt]].ToString());
                                                if (deltaCtQ <= TO[chars[opt]])
                                                    ROresults.Add("Положительный;");
                                                else
                                                    ROresults.Add("Отрицательный;не содержит мутацию или концентрация мутантного аллеля менее предела обнаружения");
                                            }
                                            else
                                            {
                                                ROresults.Add("-");
                                                ROresults.Add(TO[chars[opt]].ToString());
                                                ROresults.Add("Нет результата; Ctc не определено");
                                            }
                                        }
                                        else
                                        {
                                            // A single-well К entry is compared only with the
                                            // first well.
                                            if (samples[improvedKey + ";К"][1] != 0)
                                            {
                                                deltaCtG = samples[improvedKey + ";" + chars[opt]][1] - samples[improvedKey + ";К"][1];
                                                ROresults.Add(string.Format("{0:0.0}", deltaCtG));
                                                ROresults.Add(TO[chars[opt]].ToString());
                                                if (deltaCtG <= TO[chars[opt]])
                                                    ROresults.Add("Положительный;");
                                                else
                                                    ROresults.Add("Отрицательный;не содержит мутацию или концентрация мутантного аллеля менее предела обнаружения");
                                            }
                                            else
                                            {
                                                ROresults.Add("-");
                                                ROresults.Add(TO[chars[opt]].ToString());
                                                ROresults.Add("Нет результата;Ctс не определено");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // сигнала для расчета deltaC нет или только в темплейте контроле или только в проводимого образца 
                                        if (samples[improvedKey + ";" + chars[opt]][1] == 0 ^ samples[improvedKey + ";" + chars[opt]][3] == 0)
                                        {
                                            // Exactly one of the two wells has a signal. Its Ct is
                                            // compared with the К well in the same position, or
                                            // with the other К well when that one is zero or
                                            // absent. A one-well signal within TO is reported only
                                            // as "Сомнительный", never as positive.
                                            if (samples[improvedKey + ";" + chars[opt]][1] != 0)
                                            {
                                                if (samples[improvedKey + ";К"][1] != 0)
                                                {
                                                    deltaCtG = samples[improvedKey + ";" + chars[opt]][1] - samples[improvedKey + ";К"][1];
                                                }
                                                else
                                                {
                                                    if (samples[improvedKey + ";К"][3] != 0 && samples[improvedKey + ";К"][3] != null)
                                                    {
                                                        deltaCtG = samples[improvedKey + ";" + chars[opt]][1] - samples[improvedKey + ";К"][3];
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!(samples[improvedKey + ";К"][3] == 0) && samples[improvedKey + ";К"][3] != null)
                                                {
                                                    deltaCtG = samples[improvedKey + ";" + chars[opt]][3] - samples[improvedKey + ";К"][3];
                                                }
                                                else
                                                {
                                                    if (!(samples[improvedKey + ";К"][1] == 0))
                                                    {
                                                        deltaCtG = samples[improvedKey + ";" + chars[opt]][3] - samples[improvedKey + ";К"][1];
                                                    }
                                                }
                                            }

                                            // If no К value was usable, deltaCtG stays null. It
                                            // then formats as an empty field and the comparison
                                            // with TO is false, so the verdict is negative.
                                            ROresults.Add(string.Format("{0:0.0}", deltaCtG));
                                            ROresults.Add(TO[chars[opt]].ToString());
                                            if (deltaCtG <= TO[chars[opt]])
                                                ROresults.Add("Сомнительный;");
                                            else
                                                ROresults.Add("Отрицательный;не содержит мутацию или концентрация мутантного аллеля менее предела обнаружения");
                                        }
                                        else
                                        {
                                            // Both wells at zero give a negative verdict with a
                                            // dash for the delta.
                                            ROresults.Add("-;" + TO[chars[opt]]);
                                            ROresults.Add("Отрицательный;не содержит мутацию или концентрация мутантного аллеля менее предела обнаружения");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When the К concentration was out of range, the FAM values are
                                // still shown, but the verdict says there is no result.
                                if (samples[improvedKey + ";" + chars[opt]][3] != null)
                                    ROresults.Add(string.Format("{0:0.0}", samples[improvedKey + ";" + chars[opt]][1]) + " | " + string.Format("{0:0.0}", samples[improvedKey + ";" + chars[opt]][3]));
                                else
                                    ROresults.Add(string.Format("{0:0.0}", samples[improvedKey + ";" + chars[opt]][1]));
                                ROresults.Add("-;" + TO[chars[opt]]);
                                ROresults.Add("Нет результата;В контрольной ПЦР непригодная концентрация ДНК");
                            }
                            // Each entry used is removed, so anything left in samples after this
                            // loop has no К partner.
                            samples.Remove(improvedKey + ";" + chars[opt]);
                        }
                        else
                        {
                            // An absent G or Q entry gets dash fields and a not-found text.
                            ROresults.Add("-;-;" + TO[chars[opt]]);
                            ROresults.Add("Не найден;" + "Проверьте верно ли указан тип ПЦР для этого образца");
                        }

                    }
                    // The row reads source;concentration fields;G fields;Q fields.
                    results.Add(improvedKey + ";" + improvedDictionary[improvedKey] + String.Join(";", ROresults));
                    // Removing the К entry leaves in samples only G and Q entries whose source had
                    // no К entry.
                    samples.Remove(improvedKey + ";К");
                }


                //цикл для записи результатов по параметрам отсутсвущим в словаре улучшенном: облан - , пропущен -
                //получаем массив ключей, присутсвующих во временном словаре
                G_RIDmutation = "";
                // gKeys collects each remaining source name once, in the order the entries are
                // met.
                List<string> gKeys = new List<string>();

                foreach (string sampleKey in samples.Keys)
                {
                    // Every remaining key contains ';' because a cell without a code stopped
                    // processing earlier, so the index given to Substring is valid.
                    key = sampleKey.Substring(0, sampleKey.IndexOf(";"));
                    if (!gKeys.Contains(key))
                        gKeys.Add(key);
                }


                foreach (string sample in gKeys)
                {
                    // These rows start with dash fields and a not-found text in place of the К
                    // data. Each code then shows its FAM values if present, or its own not-found
                    // text.
                    G_RIDmutation = sample + ";-;-;-;Не найден;Проверьте верно ли указан тип ПЦР (К) для этого образца";
                    for (byte opt = 0; opt <= 1; opt++)
                    {

                        if (samples.ContainsKey(sample + ";" + chars[opt]))
                        {
                            if (samples[sample + ";" + chars[opt]][3] == null)
                                G_RIDmutation += ";" + string.Format("{0:0.0}", samples[sample + ";" + chars[opt]][1]);
                            else
                                G_RIDmutation += ";" + string.Format("{0:0.0}", samples[sample + ";" + chars[opt]][1]) + " | " + string.Format("{0:0.0}", samples[sample + ";" + chars[opt]][3]);

                            G_RIDmutation += ";-;" + TO[chars[opt]] + ";Нет результата;Образец не найден в контрольной ПЦР";
                        }
                        else
                        {
                            G_RIDmutation += ";-;-;" + TO[chars[opt]] + ";Не найден;Проверьте верно ли указан тип ПЦР для этого образца";
                        }
                        // Remove on an absent key does nothing, so both codes can be removed
                        // unconditionally.
                        samples.Remove(sample + ";" + chars[opt]);
                    }
                    results.Add(G_RIDmutation);

                }
                #endregion

            }
            // Both branches end here and hand the validity text and rows to the main form. The
            // early return for a cell without a code never gets this far.
            mainForm.fillResultsTable(validityResult, results);

        }
        #endregion

        #region Conclusion form functions

        /// <summary>
        /// Opens the form to create a conclusion.
        /// </summary>
        public static void openConclusionForm()
        {
            // Conclusions are built only when pcrType is not 0. Control rows are skipped, and only
            // rows ticked in column 16, the checkbox after the 16 result fields, become patients.
            if (pcrType != 0)
            {
                // Each ticked source gets nine slots. Slots 4 and 6 are preset texts, slot 8 is
                // copied from column 9, and the rest are empty. A source ticked in more than one
                // row keeps the entry from its first row.
                Dictionary<string, List<string>> newData = new Dictionary<string, List<string>>();
                foreach (DataGridViewRow row in mainForm.resultsDataGridView.Rows)
                {
                    if (row.Cells[0].Value.ToString() != "ПКО" && row.Cells[0].Value.ToString() != "ОКО")
                    {
                        DataGridViewCheckBoxCell chb = (DataGridViewCheckBoxCell)row.Cells[16];
                        if (chb.Value != null)
                        {
                            if (Convert.ToBoolean(chb.Value))
                            {
                                if (!newData.Keys.Contains(row.Cells[0].Value.ToString()))
                                {
                                    newData.Add(row.Cells[0].Value.ToString(), new List<string>
                                {
                                    "",
                                    "",
                                    "",
                                    "",
                                    "фиксированная формалином и залитая парафином ткань опухоли",
                                    "",
                                    "Блок ткани в парафине",
                                    "",
                                    row.Cells[9].Value.ToString()
                                });
                                }
                            }
                        }
                    }

                }

                // Sources that already had patient data keep it, so details entered earlier stay,
                // while the set of sources comes from the ticks in the table.
                List<string> keys = new List<string>(newData.Keys);
                foreach (string key in keys)
                {
                    if (patients.Keys.Contains(key))
                        newData[key] = new List<string>(patients[key]);
                }
                // patients is replaced before any dialog, so even a cancelled choice leaves it
                // holding every ticked source.
                patients = new SortedDictionary<string, List<string>>(newData);
                if (patients.Count > 1)
                {
                    // With two or more sources a choice dialog is shown. Each unticked checkbox's
                    // text is removed as a key, so it has to match a source name to take effect.
                    // Cancel skips the conclusion form.
                    ChoosePatientsForm checkForm = new ChoosePatientsForm(patients);
                    if (checkForm.ShowDialog() == DialogResult.OK)
                    {
                        foreach (CheckBox box in checkForm.checkBoxList)
                        {
                            if (!box.Checked)
                                patients.Remove(box.Text);
                        }
                        conclForm = new ConclusionForm(patients, conclusionSave);
                        conclForm.ShowDialog();
                    }
                    // The choice dialog is disposed whichever way it closed.
                    checkForm.Dispose();
                }
                else
                {
                    // With zero or one source the conclusion form opens at once.
                    conclForm = new ConclusionForm(patients, conclusionSave);
                    conclForm.ShowDialog();
                }
            }
        }


        /// <summary>
        /// Generates the PDF file with the selected conclusions.
        /// </summary>
        /// <param name="filePath">The path to the PDF</param>
        public static void printPDF(string filePath)
        {
            // This refreshes the header and patients from the form, so it must run before
            // saveConclusion, savePatients and makePDF.
            saveConclusionForm();
            // The conclusion file is written only when the form's checkbox is ticked. Patients are
            // always stored in settings, and the form's list refreshed, before the PDF is built
            // from patients.
            if (conclForm.saveCclCB.Checked)
            {
                saveConclusion();
            }
            savePatients();
            conclForm.updateSavedPatients();
            PDFMaker pm = new PDFMaker();
            pm.makePDF(patients, filePath);
        }
        /// <summary>
        /// Saves the current conclusion also with results.
        /// </summary>
        public static void saveConclusion()
        {
            // The file has three sections. First come the validity text and one line per results
            // row, ending with "End of results". Then come the conclusionSave lines, ending with
            // "End of form". Last is one "key^slot|slot|..." line per patient. loadConclusion
            // reads back the same layout.
            using (StreamWriter sw = new StreamWriter(conclForm.cclPath))
            {
                sw.WriteLine(mainForm.returnResultsValidityLabelText());
                foreach (DataGridViewRow row in mainForm.resultsDataGridView.Rows)
                {
                    string info = "";
                    // All cells but the last are joined. The checkbox, column 16, is then written
                    // separately as true or false, with a null value counting as false.
                    for (int i = 0; i < row.Cells.Count - 1; i++)
                        info += row.Cells[i].Value.ToString() + ";";

                    // Column 16 must hold a checkbox cell, or the cast throws
                    // InvalidCastException.
                    DataGridViewCheckBoxCell chb = (DataGridViewCheckBoxCell)row.Cells[16];
                    if (chb.Value != null)
                    {
                        if (Convert.ToBoolean(chb.Value))
                            info += "true";
                        else
                            info += "false";
                    }
                    else
                        info += "false";

                    sw.WriteLine(info);
                }
                // The marker lines let loadConclusion tell the three sections apart, so they must
                // stay exactly as written.
                sw.WriteLine("End of results");

                foreach (string save in conclusionSave)
                    sw.WriteLine(save);
                sw.WriteLine("End of form");

                foreach (string key in patients.Keys)
                {
                    // A patient's slots are joined with '|' after the key and '^', and
                    // loadConclusion splits on the same characters.
                    sw.WriteLine(key + "^" + string.Join("|", patients[key]));
                }
            }
        }

        /// <summary>
        /// Saves the report main details.
        /// </summary>
        public static void saveConclusionForm()
        {
            // conclusionSave is rebuilt in a fixed order so each position always means the same
            // field: six company fields, the logo file name, the date, four lab fields, nine
            // doctor fields and the disclaimer, 21 entries in all.
            conclusionSave.Clear();

            conclusionSave.AddRange(new string[] { conclForm.companyNameTB.Text, conclForm.companyAdressTB.Text, conclForm.companyTelTB.Text, conclForm.companyMailTB.Text, conclForm.companySiteTB.Text, conclForm.companyLicenceTB.Text });
            // The logo is kept as a bare file name. The file is copied into the Resources folder
            // under the program directory unless a file with that name is already there.
            if (File.Exists(conclForm.compLogoPath))
            {
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\" + Path.GetFileName(conclForm.compLogoPath)))
                {
                    conclusionSave.Add(Path.GetFileName(conclForm.compLogoPath));
                }
                else
                {
                    try
                    {
                        File.Copy(conclForm.compLogoPath, AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\" + Path.GetFileName(conclForm.compLogoPath));
                        conclusionSave.Add(Path.GetFileName(conclForm.compLogoPath));
                    }
                    catch(IOException)
                    {
                        // If copying fails with IOException, only a message is shown and the logo
                        // name is left out.
                        MessageBox.Show("Не удалось скопировать файл логотипа в директорию программы для сохранения шаблона");
                    }
                }
            }
            // Padding to seven entries keeps the date at index 7 when there is no logo or copying
            // failed.
            if (conclusionSave.Count < 7)
                conclusionSave.Add("");
            // The date is written as day without a leading zero, two-digit month and four-digit
            // year.
            conclusionSave.AddRange(new string[] { conclForm.todayDTP.Value.ToString("d.MM.yyyy"),conclForm.LPUTB.Text, conclForm.equipmentTB.Text, conclForm.testSystemTB.Text});
            conclusionSave.AddRange(new string[] { conclForm.doc1NameTB.Text, conclForm.doc1PosTB1.Text, conclForm.doc1PosTB2.Text, conclForm.doc2NameTB.Text, conclForm.doc2PosTB1.Text, conclForm.doc2PosTB2.Text, conclForm.doc3NameTB.Text, conclForm.doc3PosTB1.Text, conclForm.doc3PosTB2.Text });

            conclusionSave.Add(conclForm.disclaimerTB.Text);

            // patients is replaced by the form's current data, which the saving steps that follow
            // use.
            patients = conclForm.returnSamplesDict();
        }

        /// <summary>
        /// Loads the conclusion from the specified file
        /// </summary>
        /// <param name="filePath">The path to the conclusion file</param>
        public static void loadConclusion(string filePath)
        {
            // conclForm must already exist, since its data is filled in at the end. The main form
            // reads the results section itself.
            patients.Clear();
            mainForm.loadResults(filePath);
            using (StreamReader sr = new StreamReader(filePath))
            {
                bool result = true;
                bool form = false;
                conclusionSave.Clear();
                // Lines up to "End of results" are skipped here. Lines between that marker and
                // "End of form" go to conclusionSave, and every line after becomes a patient.
                while (!sr.EndOfStream)
                {
                    string info = sr.ReadLine();
                    if (!result)
                    {
                        if (form)
                        {
                            if (info != "End of form")
                                conclusionSave.Add(info);
                        }
                        else
                        {
                            // A patient line is split at its first '^' into key and slot list. A
                            // line without '^' makes Substring throw, and a repeated key makes Add
                            // throw.
                            string key = info.Substring(0, info.IndexOf("^"));
                            string[] patientValues = info.Substring(info.IndexOf("^") + 1).Split(new char[] { '|' });
                            patients.Add(key, new List<string>(patientValues));
                        }
                    }
                    // The markers are checked after the line is handled, so the "End of results"
                    // line is never stored, and the "End of form" line is filtered out above.
                    if (info == "End of results")
                    {
                        result = false;
                        form = true;
                    }
                    if (info == "End of form")
                        form = false;
                }
                // Form details are loaded only when the file had some, but samples are always
                // loaded, even when there are none.
                if (conclusionSave.Count > 0)
                    conclForm.loadData(conclusionSave);
                conclForm.loadSamples(patients);
            }
        }
        #endregion

        #region Patient's DGV functions



        /// <summary>
        /// Saves the patients new values from the current conclusion into the settings.
        /// </summary>
        public static void savePatients()
        {
            // Only new people are added, each with an ID string and the matching data line at the
            // same position in the two collections.
            StringCollection ids = Properties.Settings.Default.PatientsIDs;
            StringCollection data = Properties.Settings.Default.PatientsData;
            foreach (string key in patients.Keys)
            {
                if (patients[key][0] != "")
                {
                    // The ID is the first space-separated word of slot 0 plus the last four
                    // characters of slot 1, so "Name Other" with a slot 1 ending in "wxyz" gives
                    // "Name wxyz".
                    string name = patients[key][0].Split(new char[] { ' ' })[0];
                    // The ID is the first word of slot 0 plus the last four characters of slot 1.
                    // A slot 1 shorter than four characters is taken whole.
                    string bday = patients[key][1].Substring(Math.Max(0, patients[key][1].Length - 4));
                    string ID = name + " " + bday;
                    // An ID already stored is skipped, so the first data saved for that ID stays.
                    // A slot 0 starting with a space gives an empty name and is skipped too.
                    if (!ids.Contains(ID) && name != "")
                    {
                        ids.Add(ID);
                        data.Add(string.Join("|", patients[key]));
                    }

                }
            }
            // The same collection objects are assigned back before Save writes the settings.
            Properties.Settings.Default.PatientsIDs = ids;
            Properties.Settings.Default.PatientsData = data;
            Properties.Settings.Default.Save();
        }
        #endregion

        /// <summary>
        /// Creates the document to print
        /// </summary>
        public static void printPlatesLayout()
        {
            // The printer receives the live layout dictionary, not a copy.
            LayoutPrinter printer = new LayoutPrinter();
            printer.printLayout(plateLayout);
        }

    }
}
