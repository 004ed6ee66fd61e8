/*
 * A check box is the dialog's only result. Callers set and read it through AutoRetrieveEnabled,
 * and OK and Cancel close the form through their DialogResult values, as do Enter and Esc. Neither
 * button needs a handler of its own.
 */
using System;
using System.Windows.Forms;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>
    /// Turns automatic data retrieval after each test on or off. The result is read from
    /// AutoRetrieveEnabled after OK.
    /// </summary>
    public class DataRetrievalPropertiesDialog : DevExpress.XtraEditors.XtraForm
    {
        System.ComponentModel.IContainer components;

        #region Constructor, destructor, initialization.

        public DataRetrievalPropertiesDialog(string helpDirectory)
        {
            // Stored before InitializeComponent and used only when Help is clicked, so a wrong
            // directory goes unnoticed until then.
            m_HelpDirectory = helpDirectory;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the components container is freed here; the base Form disposes the child
            // controls.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.m_CheckBoxAutoRetrieve = new System.Windows.Forms.CheckBox();
            this.m_ButtonOK = new DevExpress.XtraEditors.SimpleButton();
            this.m_ButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_HelpButton = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // m_CheckBoxAutoRetrieve
            // 
            this.m_CheckBoxAutoRetrieve.Location = new System.Drawing.Point(15, 17);
            this.m_CheckBoxAutoRetrieve.Name = "m_CheckBoxAutoRetrieve";
            this.m_CheckBoxAutoRetrieve.Size = new System.Drawing.Size(332, 20);
            this.m_CheckBoxAutoRetrieve.TabIndex = 9;
            this.m_CheckBoxAutoRetrieve.Text = "Automatically retrieve data at the end of each test";
            // 
            // m_ButtonOK
            // 
            this.m_ButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ButtonOK.Location = new System.Drawing.Point(191, 53);
            this.m_ButtonOK.Name = "m_ButtonOK";
            this.m_ButtonOK.Size = new System.Drawing.Size(75, 23);
            this.m_ButtonOK.TabIndex = 14;
            this.m_ButtonOK.Text = "OK";
            // 
            // m_ButtonCancel
            // 
            this.m_ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_ButtonCancel.Location = new System.Drawing.Point(272, 53);
            this.m_ButtonCancel.Name = "m_ButtonCancel";
            this.m_ButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.m_ButtonCancel.TabIndex = 15;
            this.m_ButtonCancel.Text = "Cancel";
            // 
            // m_HelpButton
            // 
            this.m_HelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HelpButton.Location = new System.Drawing.Point(353, 53);
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.Size = new System.Drawing.Size(75, 23);
            this.m_HelpButton.TabIndex = 16;
            this.m_HelpButton.Text = "Help";
            this.m_HelpButton.Click += new System.EventHandler(this.m_HelpButton_Click);
            // 
            // DataRetrievalPropertiesDialog
            // 
            this.AcceptButton = this.m_ButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_ButtonCancel;
            this.ClientSize = new System.Drawing.Size(440, 88);
            this.Controls.Add(this.m_HelpButton);
            this.Controls.Add(this.m_ButtonCancel);
            this.Controls.Add(this.m_ButtonOK);
            this.Controls.Add(this.m_CheckBoxAutoRetrieve);
            this.Name = "DataRetrievalPropertiesDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Retrieve Data Properties";
            this.ResumeLayout(false);
        }

        #endregion

        #region Interfaces

        /// <summary>
        /// Goes straight to the check box, so a caller can set it before ShowDialog to show the
        /// current setting and still read it after the form has closed.
        /// </summary>
        public bool AutoRetrieveEnabled
        {
            get { return m_CheckBoxAutoRetrieve.Checked; }
            set { m_CheckBoxAutoRetrieve.Checked = value; }
        }

        #endregion

        #region Event handlers

        private void m_HelpButton_Click(object sender, EventArgs e)
        {
            // A backslash is always appended, so a directory that already ends in one gives a
            // doubled separator.
            string file = m_HelpDirectory + "\\RT900Master.chm";
            Help.ShowHelp(this, file, "22102.htm");
        }

        #endregion

        #region Private data

        private System.Windows.Forms.CheckBox m_CheckBoxAutoRetrieve;
        private DevExpress.XtraEditors.SimpleButton m_ButtonOK;
        private DevExpress.XtraEditors.SimpleButton m_ButtonCancel;
        private DevExpress.XtraEditors.SimpleButton m_HelpButton;
        private string m_HelpDirectory;

        #endregion
    }
}
