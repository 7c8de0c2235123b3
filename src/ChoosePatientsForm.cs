/*
 * Shows every patient as a checkbox, all checked at start, in a scrolling top-down panel. OK and
 * Cancel carry the matching DialogResult and answer Enter and Escape. Other code reads each box's
 * Checked and Text through checkBoxList after the dialog closes.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SysaRia
{
    /// <summary>
    /// Dialog that chooses the patients who get a conclusion: one checkbox per patient, all checked.
    /// </summary>
    public class ChoosePatientsForm : Form
    {
        /// <summary>
        /// One checkbox per patient; its text is the patient's name
        /// </summary>
        public List<CheckBox> checkBoxList = new List<CheckBox>();

        private FlowLayoutPanel patientsPanel;
        private Button okButton;
        private Button cancelButton;
        private System.ComponentModel.IContainer components = null;

        public ChoosePatientsForm(SortedDictionary<string, List<string>> patients)
        {
            InitializeComponent();

            // The boxes follow the dictionary's sorted key order, and a box's text is its only
            // link back to its patient.
            foreach (string key in patients.Keys)
            {
                CheckBox box = new CheckBox();
                box.AutoSize = true;
                box.Checked = true;
                box.Text = key;
                checkBoxList.Add(box);
                patientsPanel.Controls.Add(box);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.patientsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // patientsPanel
            // 
            this.patientsPanel.AutoScroll = true;
            this.patientsPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.patientsPanel.Location = new System.Drawing.Point(12, 12);
            this.patientsPanel.Name = "patientsPanel";
            this.patientsPanel.Size = new System.Drawing.Size(260, 200);
            this.patientsPanel.TabIndex = 0;
            this.patientsPanel.WrapContents = false;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(116, 222);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 25);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(197, 222);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 25);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Отмена";
            // 
            // ChoosePatientsForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 259);
            this.Controls.Add(this.patientsPanel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Name = "ChoosePatientsForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Выбор пациентов";
            this.ResumeLayout(false);

        }
    }
}
