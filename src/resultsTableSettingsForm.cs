/*
 * A settings dialog chooses which results-table columns are active, in three groups of four
 * checkboxes, each group with a header checkbox. The constructor reads the saved string collection
 * resultsTableSettingsNRAS, ticks the child boxes and derives each header from its children, then
 * loads the fonts. Header clicks copy their state to all four children, and child clicks recompute
 * the header. button1 writes every box back in the same index layout and saves it.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using SysaRia.Properties;

namespace SysaRia
{
    /// <summary>
    /// Group layout by field name: Control_CB leads the *_k_CB boxes, G_CB leads the *_g_CB boxes
    /// and Q_CB leads the *_q_CB boxes.
    /// </summary>
    public class resultsTableSettingsForm : Form
    {
        /// <summary>
        /// These are static, so every instance of the dialog shares them; the first constructor call
        /// adds the font files to them.
        /// </summary>
        private static PrivateFontCollection normalFont = new PrivateFontCollection();
        private static PrivateFontCollection semiboldFont = new PrivateFontCollection();

        private CheckBox ct_k_CB;
        private CheckBox mean_k_CB;
        private CheckBox delta_k_CB;
        private CheckBox res_k_CB;
        private Label label1;
        private Button button1;
        private CheckBox res_g_CB;
        private CheckBox to_g_CB;
        private CheckBox delta_g_CB;
        private CheckBox ct_g_CB;
        private CheckBox res_q_CB;
        private CheckBox to_q_CB;
        private CheckBox delta_q_CB;
        private CheckBox ct_q_CB;
        private CheckBox Q_CB;
        private CheckBox G_CB;
        private CheckBox Control_CB;
        private System.ComponentModel.IContainer components = null;

        public resultsTableSettingsForm()
        {
            // This must run first, because every control field is null until InitializeComponent
            // creates it.
            InitializeComponent();

            // Index 14 is the highest read, so the stored collection needs at least 15 entries or
            // the indexer throws. Convert.ToBoolean parses "True" or "False" in any case and
            // throws on any other text. Indices 0, 5 and 10 are never read here.
            StringCollection resultsTableSettings = Settings.Default.resultsTableSettingsNRAS;

            ct_k_CB.Checked = Convert.ToBoolean(resultsTableSettings[1]);
            mean_k_CB.Checked = Convert.ToBoolean(resultsTableSettings[2]);
            delta_k_CB.Checked = Convert.ToBoolean(resultsTableSettings[3]);
            res_k_CB.Checked = Convert.ToBoolean(resultsTableSettings[4]);

            //G12/13
            ct_g_CB.Checked = Convert.ToBoolean(resultsTableSettings[6]);
            delta_g_CB.Checked = Convert.ToBoolean(resultsTableSettings[7]);
            to_g_CB.Checked = Convert.ToBoolean(resultsTableSettings[8]);
            res_g_CB.Checked = Convert.ToBoolean(resultsTableSettings[9]);

            //Q61
            ct_q_CB.Checked = Convert.ToBoolean(resultsTableSettings[11]);
            delta_q_CB.Checked = Convert.ToBoolean(resultsTableSettings[12]);
            to_q_CB.Checked = Convert.ToBoolean(resultsTableSettings[13]);
            res_q_CB.Checked = Convert.ToBoolean(resultsTableSettings[14]);

            // A header is checked when any of its children is checked. For example, only res_k
            // true gives Control_CB true. This is the same rule as Some_control_CB_Click, so the
            // dialog opens consistent. Setting Checked from code raises CheckedChanged, not Click,
            // so no handler runs here.
            if (!ct_k_CB.Checked &&
                 !mean_k_CB.Checked &&
                 !delta_k_CB.Checked &&
                 !res_k_CB.Checked)
            { Control_CB.Checked = false; }
            else { Control_CB.Checked = true; }

            if (!ct_g_CB.Checked &&
    !delta_g_CB.Checked &&
    !to_g_CB.Checked &&
    !res_g_CB.Checked)
            { G_CB.Checked = false; }
            else { G_CB.Checked = true; }

            if (!ct_q_CB.Checked &&
    !delta_q_CB.Checked &&
    !to_q_CB.Checked &&
    !res_q_CB.Checked)
            { Q_CB.Checked = false; }
            else { Q_CB.Checked = true; }



            // When the form is shown modally, clicking button1 closes it with OK, and
            // button1_Click saves the settings on that same click.
            button1.DialogResult = DialogResult.OK;

            // The collections are static, so the font files load only on the first construction in
            // the process. AddFontFile throws if a file is missing under Resources next to the
            // executable.
            if (normalFont.Families.Length == 0)
            {
                normalFont.AddFontFile(AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\SourceSansPro-Regular.ttf");
                semiboldFont.AddFontFile(AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\SourceSansPro-SemiBold.ttf");
            }

            // Headers and the title use the semibold family and all twelve children use the
            // regular one. Each dialog builds its own Font objects.
            label1.Font = new Font(semiboldFont.Families[0], 10);
            Control_CB.Font = new Font(semiboldFont.Families[0], 9);
            G_CB.Font = new Font(semiboldFont.Families[0], 9);
            Q_CB.Font = new Font(semiboldFont.Families[0], 9);

            ct_k_CB.Font = new Font(normalFont.Families[0], 9);
            mean_k_CB.Font = new Font(normalFont.Families[0], 9);
            delta_k_CB.Font = new Font(normalFont.Families[0], 9);
            res_k_CB.Font = new Font(normalFont.Families[0], 9);

            ct_g_CB.Font = new Font(normalFont.Families[0], 9);
            delta_g_CB.Font = new Font(normalFont.Families[0], 9);
            to_g_CB.Font = new Font(normalFont.Families[0], 9);
            res_g_CB.Font = new Font(normalFont.Families[0], 9);

            ct_q_CB.Font = new Font(normalFont.Families[0], 9);
            delta_q_CB.Font = new Font(normalFont.Families[0], 9);
            to_q_CB.Font = new Font(normalFont.Families[0], 9);
            res_q_CB.Font = new Font(normalFont.Families[0], 9);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Layout written, 16 entries: 0 "true", 1–4 Control children, 5 "false", 6–9 G
            // children, 10 "false", 11–14 Q children, 15 "false". Convert.ToString(bool) yields
            // "True"/"False", which the constructor reads back at the same indices.
            StringCollection resultsTableSettings = new StringCollection();
            resultsTableSettings.Add("true");
            resultsTableSettings.Add(Convert.ToString(ct_k_CB.Checked));
            resultsTableSettings.Add(Convert.ToString(mean_k_CB.Checked));
            resultsTableSettings.Add(Convert.ToString(delta_k_CB.Checked));
            resultsTableSettings.Add(Convert.ToString(res_k_CB.Checked));
            resultsTableSettings.Add("false");

            //G12/13
            resultsTableSettings.Add(Convert.ToString(ct_g_CB.Checked));
            resultsTableSettings.Add(Convert.ToString(delta_g_CB.Checked));
            resultsTableSettings.Add(Convert.ToString(to_g_CB.Checked));
            resultsTableSettings.Add(Convert.ToString(res_g_CB.Checked));
            resultsTableSettings.Add("false");

            //Q61
            resultsTableSettings.Add(Convert.ToString(ct_q_CB.Checked));
            resultsTableSettings.Add(Convert.ToString(delta_q_CB.Checked));
            resultsTableSettings.Add(Convert.ToString(to_q_CB.Checked));
            resultsTableSettings.Add(Convert.ToString(res_q_CB.Checked));
            resultsTableSettings.Add("false");

            // The whole collection is replaced and then persisted, so the next dialog opens with
            // these values.
            Settings.Default.resultsTableSettingsNRAS = resultsTableSettings;
            Settings.Default.Save();
        }

        /// <summary>
        /// A CheckBox toggles its own state before raising Click, so G_CB.Checked already holds the
        /// new value that is copied to the four G children.
        /// </summary>
        private void G_CB_Click(object sender, EventArgs e)
        {
            ct_g_CB.Checked = G_CB.Checked;
            delta_g_CB.Checked = G_CB.Checked;
            to_g_CB.Checked = G_CB.Checked;
            res_g_CB.Checked = G_CB.Checked;
        }

        private void Q_CB_Click(object sender, EventArgs e)
        {
            ct_q_CB.Checked = Q_CB.Checked;
            delta_q_CB.Checked = Q_CB.Checked;
            to_q_CB.Checked = Q_CB.Checked;
            res_q_CB.Checked = Q_CB.Checked;
        }

        /// <summary>
        /// Wired to all four G children. Unchecking the last checked child clears G_CB, and
        /// checking any one child sets it.
        /// </summary>
        private void Some_g_CB_Click(object sender, EventArgs e)
        {
            if (!ct_g_CB.Checked &&
        !delta_g_CB.Checked &&
        !to_g_CB.Checked &&
        !res_g_CB.Checked)
            { G_CB.Checked = false; }
            else { G_CB.Checked = true; }
        }

        private void Some_q_CB_CLick(object sender, EventArgs e)
        {
            if (!ct_q_CB.Checked &&
        !delta_q_CB.Checked &&
        !to_q_CB.Checked &&
        !res_q_CB.Checked)
            { Q_CB.Checked = false; }
            else { Q_CB.Checked = true; }
        }

        /// <summary>
        /// This works like G_CB_Click for the Control group, and it also writes "Click" to the
        /// console.
        /// </summary>
        private void Control_CB_Click(object sender, EventArgs e)
        {
            Console.WriteLine("Click");
            ct_k_CB.Checked = Control_CB.Checked;
            mean_k_CB.Checked = Control_CB.Checked;
            delta_k_CB.Checked = Control_CB.Checked;
            res_k_CB.Checked = Control_CB.Checked;
        }

        /// <summary>
        /// Wired to all four Control children. This is the same any-checked rule as the constructor
        /// uses for Control_CB.
        /// </summary>
        private void Some_control_CB_Click(object sender, EventArgs e)
        {
            if (!ct_k_CB.Checked &&
                !mean_k_CB.Checked &&
                !delta_k_CB.Checked &&
                !res_k_CB.Checked)
            { Control_CB.Checked = false; }
            else { Control_CB.Checked = true; }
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
        /// Each child's Click goes to its group's recompute handler, and each header's Click goes
        /// to its group's propagate handler. Children sit in columns at x 23, 145 and 260, with
        /// headers at y 44.
        /// </summary>
        private void InitializeComponent()
        {
            this.ct_k_CB = new System.Windows.Forms.CheckBox();
            this.mean_k_CB = new System.Windows.Forms.CheckBox();
            this.delta_k_CB = new System.Windows.Forms.CheckBox();
            this.res_k_CB = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.res_g_CB = new System.Windows.Forms.CheckBox();
            this.to_g_CB = new System.Windows.Forms.CheckBox();
            this.delta_g_CB = new System.Windows.Forms.CheckBox();
            this.ct_g_CB = new System.Windows.Forms.CheckBox();
            this.res_q_CB = new System.Windows.Forms.CheckBox();
            this.to_q_CB = new System.Windows.Forms.CheckBox();
            this.delta_q_CB = new System.Windows.Forms.CheckBox();
            this.ct_q_CB = new System.Windows.Forms.CheckBox();
            this.Q_CB = new System.Windows.Forms.CheckBox();
            this.G_CB = new System.Windows.Forms.CheckBox();
            this.Control_CB = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // ct_k_CB
            // 
            this.ct_k_CB.AutoSize = true;
            this.ct_k_CB.Location = new System.Drawing.Point(23, 74);
            this.ct_k_CB.Name = "ct_k_CB";
            this.ct_k_CB.Size = new System.Drawing.Size(36, 17);
            this.ct_k_CB.TabIndex = 0;
            this.ct_k_CB.Text = "Ct";
            this.ct_k_CB.UseVisualStyleBackColor = true;
            this.ct_k_CB.Click += new System.EventHandler(this.Some_control_CB_Click);
            // 
            // mean_k_CB
            // 
            this.mean_k_CB.AutoSize = true;
            this.mean_k_CB.Location = new System.Drawing.Point(23, 98);
            this.mean_k_CB.Name = "mean_k_CB";
            this.mean_k_CB.Size = new System.Drawing.Size(82, 17);
            this.mean_k_CB.TabIndex = 1;
            this.mean_k_CB.Text = "Средний Ct";
            this.mean_k_CB.UseVisualStyleBackColor = true;
            this.mean_k_CB.Click += new System.EventHandler(this.Some_control_CB_Click);
            // 
            // delta_k_CB
            // 
            this.delta_k_CB.AutoSize = true;
            this.delta_k_CB.Location = new System.Drawing.Point(23, 122);
            this.delta_k_CB.Name = "delta_k_CB";
            this.delta_k_CB.Size = new System.Drawing.Size(64, 17);
            this.delta_k_CB.TabIndex = 2;
            this.delta_k_CB.Text = "Дельта";
            this.delta_k_CB.UseVisualStyleBackColor = true;
            this.delta_k_CB.Click += new System.EventHandler(this.Some_control_CB_Click);
            // 
            // res_k_CB
            // 
            this.res_k_CB.AutoSize = true;
            this.res_k_CB.Location = new System.Drawing.Point(23, 146);
            this.res_k_CB.Name = "res_k_CB";
            this.res_k_CB.Size = new System.Drawing.Size(78, 17);
            this.res_k_CB.TabIndex = 3;
            this.res_k_CB.Text = "Результат";
            this.res_k_CB.UseVisualStyleBackColor = true;
            this.res_k_CB.Click += new System.EventHandler(this.Some_control_CB_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Активные столбцы";
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Transparent;
            this.button1.BackgroundImage = global::SysaRia.Properties.Resources.button_done;
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(17, 178);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(107, 28);
            this.button1.TabIndex = 10;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // res_g_CB
            // 
            this.res_g_CB.AutoSize = true;
            this.res_g_CB.Location = new System.Drawing.Point(145, 146);
            this.res_g_CB.Name = "res_g_CB";
            this.res_g_CB.Size = new System.Drawing.Size(78, 17);
            this.res_g_CB.TabIndex = 14;
            this.res_g_CB.Text = "Результат";
            this.res_g_CB.UseVisualStyleBackColor = true;
            this.res_g_CB.Click += new System.EventHandler(this.Some_g_CB_Click);
            // 
            // to_g_CB
            // 
            this.to_g_CB.AutoSize = true;
            this.to_g_CB.Location = new System.Drawing.Point(145, 122);
            this.to_g_CB.Name = "to_g_CB";
            this.to_g_CB.Size = new System.Drawing.Size(41, 17);
            this.to_g_CB.TabIndex = 13;
            this.to_g_CB.Text = "TO";
            this.to_g_CB.UseVisualStyleBackColor = true;
            this.to_g_CB.Click += new System.EventHandler(this.Some_g_CB_Click);
            // 
            // delta_g_CB
            // 
            this.delta_g_CB.AutoSize = true;
            this.delta_g_CB.Location = new System.Drawing.Point(145, 98);
            this.delta_g_CB.Name = "delta_g_CB";
            this.delta_g_CB.Size = new System.Drawing.Size(64, 17);
            this.delta_g_CB.TabIndex = 12;
            this.delta_g_CB.Text = "Дельта";
            this.delta_g_CB.UseVisualStyleBackColor = true;
            this.delta_g_CB.Click += new System.EventHandler(this.Some_g_CB_Click);
            // 
            // ct_g_CB
            // 
            this.ct_g_CB.AutoSize = true;
            this.ct_g_CB.Location = new System.Drawing.Point(145, 74);
            this.ct_g_CB.Name = "ct_g_CB";
            this.ct_g_CB.Size = new System.Drawing.Size(36, 17);
            this.ct_g_CB.TabIndex = 11;
            this.ct_g_CB.Text = "Ct";
            this.ct_g_CB.UseVisualStyleBackColor = true;
            this.ct_g_CB.Click += new System.EventHandler(this.Some_g_CB_Click);
            // 
            // res_q_CB
            // 
            this.res_q_CB.AutoSize = true;
            this.res_q_CB.Location = new System.Drawing.Point(260, 146);
            this.res_q_CB.Name = "res_q_CB";
            this.res_q_CB.Size = new System.Drawing.Size(78, 17);
            this.res_q_CB.TabIndex = 18;
            this.res_q_CB.Text = "Результат";
            this.res_q_CB.UseVisualStyleBackColor = true;
            this.res_q_CB.Click += new System.EventHandler(this.Some_q_CB_CLick);
            // 
            // to_q_CB
            // 
            this.to_q_CB.AutoSize = true;
            this.to_q_CB.Location = new System.Drawing.Point(260, 122);
            this.to_q_CB.Name = "to_q_CB";
            this.to_q_CB.Size = new System.Drawing.Size(41, 17);
            this.to_q_CB.TabIndex = 17;
            this.to_q_CB.Text = "TO";
            this.to_q_CB.UseVisualStyleBackColor = true;
            this.to_q_CB.Click += new System.EventHandler(this.Some_q_CB_CLick);
            // 
            // delta_q_CB
            // 
            this.delta_q_CB.AutoSize = true;
            this.delta_q_CB.Location = new System.Drawing.Point(260, 98);
            this.delta_q_CB.Name = "delta_q_CB";
            this.delta_q_CB.Size = new System.Drawing.Size(64, 17);
            this.delta_q_CB.TabIndex = 16;
            this.delta_q_CB.Text = "Дельта";
            this.delta_q_CB.UseVisualStyleBackColor = true;
            this.delta_q_CB.Click += new System.EventHandler(this.Some_q_CB_CLick);
            // 
            // ct_q_CB
            // 
            this.ct_q_CB.AutoSize = true;
            this.ct_q_CB.Location = new System.Drawing.Point(260, 74);
            this.ct_q_CB.Name = "ct_q_CB";
            this.ct_q_CB.Size = new System.Drawing.Size(36, 17);
            this.ct_q_CB.TabIndex = 15;
            this.ct_q_CB.Text = "Ct";
            this.ct_q_CB.UseVisualStyleBackColor = true;
            this.ct_q_CB.Click += new System.EventHandler(this.Some_q_CB_CLick);
            // 
            // Q_CB
            // 
            this.Q_CB.AutoSize = true;
            this.Q_CB.Location = new System.Drawing.Point(260, 44);
            this.Q_CB.Name = "Q_CB";
            this.Q_CB.Size = new System.Drawing.Size(53, 17);
            this.Q_CB.TabIndex = 21;
            this.Q_CB.Text = "Q61X";
            this.Q_CB.UseVisualStyleBackColor = true;
            this.Q_CB.Click += new System.EventHandler(this.Q_CB_Click);
            // 
            // G_CB
            // 
            this.G_CB.AutoSize = true;
            this.G_CB.Location = new System.Drawing.Point(145, 44);
            this.G_CB.Name = "G_CB";
            this.G_CB.Size = new System.Drawing.Size(70, 17);
            this.G_CB.TabIndex = 20;
            this.G_CB.Text = "G12/13X";
            this.G_CB.UseVisualStyleBackColor = true;
            this.G_CB.Click += new System.EventHandler(this.G_CB_Click);
            // 
            // Control_CB
            // 
            this.Control_CB.AutoSize = true;
            this.Control_CB.Location = new System.Drawing.Point(23, 44);
            this.Control_CB.Name = "Control_CB";
            this.Control_CB.Size = new System.Drawing.Size(92, 17);
            this.Control_CB.TabIndex = 19;
            this.Control_CB.Text = "Контрольная";
            this.Control_CB.UseVisualStyleBackColor = true;
            this.Control_CB.Click += new System.EventHandler(this.Control_CB_Click);
            // 
            // resultsTableSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(363, 224);
            this.Controls.Add(this.Q_CB);
            this.Controls.Add(this.G_CB);
            this.Controls.Add(this.Control_CB);
            this.Controls.Add(this.res_q_CB);
            this.Controls.Add(this.to_q_CB);
            this.Controls.Add(this.delta_q_CB);
            this.Controls.Add(this.ct_q_CB);
            this.Controls.Add(this.res_g_CB);
            this.Controls.Add(this.to_g_CB);
            this.Controls.Add(this.delta_g_CB);
            this.Controls.Add(this.ct_g_CB);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.res_k_CB);
            this.Controls.Add(this.delta_k_CB);
            this.Controls.Add(this.mean_k_CB);
            this.Controls.Add(this.ct_k_CB);
            this.Name = "resultsTableSettingsForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Настройка таблицы";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
