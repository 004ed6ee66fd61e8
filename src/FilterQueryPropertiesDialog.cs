/*
 * Dialog for choosing the data set and measurement type that a fast-find view is based on. The
 * caller can preset MeasurementSetHandle and MeasurementType before showing it, because the Load
 * handler fills both combo boxes and selects those values. When the dialog closes with OK,
 * FormClosing copies the chosen items back into the same properties. The Open button loads a .set
 * file through the model and adds it to the data set list as a proxy, so that list can hold
 * MeasurementSet objects and proxies side by side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.N2X.MeasurementAnalysis.API;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System.IO;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    public class FilterQueryPropertiesDialog : DevExpress.XtraEditors.XtraForm
    {
        System.ComponentModel.IContainer components;

        #region Constructor, destructor, initialization.

        /// <summary>
        /// The defaults select the session's measurement set and the ALL measurement type; the add
        /// flag changes only the window title.
        /// </summary>
        public FilterQueryPropertiesDialog(MeasurementAnalysisModel model, bool add)
        {
            m_Model = model;
            m_MeasurementSetHandle = m_Model.MeasurementSets.SessionMeasurementSet.Handle;
            m_MeasurementType = AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_ALL;
            InitializeComponent();
            this.m_ComboBoxMeasurementSet.BackColor = Color.White;
            this.m_ComboBoxMeasurementSet.Properties.AppearanceDropDown.BackColor = Color.White;
            this.m_ComboBoxMeasurementType.BackColor = Color.White;
            this.m_ComboBoxMeasurementType.Properties.AppearanceDropDown.BackColor = Color.White;
            if (add)
                this.Text = "New N2X Fast Find View";
        }

        protected override void Dispose(bool disposing)
        {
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
            this.m_LabelMeasurementType = new DevExpress.XtraEditors.LabelControl();
            this.m_ComboBoxMeasurementType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_LabelMeasurementSet = new DevExpress.XtraEditors.LabelControl();
            this.m_ComboBoxMeasurementSet = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_ButtonOpen = new DevExpress.XtraEditors.SimpleButton();
            this.m_ButtonOK = new DevExpress.XtraEditors.SimpleButton();
            this.m_ButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_HelpButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_ComboBoxMeasurementType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ComboBoxMeasurementSet.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_LabelMeasurementType
            // 
            this.m_LabelMeasurementType.Location = new System.Drawing.Point(15, 46);
            this.m_LabelMeasurementType.Name = "m_LabelMeasurementType";
            this.m_LabelMeasurementType.Size = new System.Drawing.Size(96, 13);
            this.m_LabelMeasurementType.TabIndex = 12;
            this.m_LabelMeasurementType.Text = "Measurement Type:";
            // 
            // m_ComboBoxMeasurementType
            // 
            this.m_ComboBoxMeasurementType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ComboBoxMeasurementType.Location = new System.Drawing.Point(118, 43);
            this.m_ComboBoxMeasurementType.Name = "m_ComboBoxMeasurementType";
            this.m_ComboBoxMeasurementType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_ComboBoxMeasurementType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_ComboBoxMeasurementType.Size = new System.Drawing.Size(229, 20);
            this.m_ComboBoxMeasurementType.TabIndex = 11;
            // 
            // m_LabelMeasurementSet
            // 
            this.m_LabelMeasurementSet.Location = new System.Drawing.Point(15, 20);
            this.m_LabelMeasurementSet.Name = "m_LabelMeasurementSet";
            this.m_LabelMeasurementSet.Size = new System.Drawing.Size(46, 13);
            this.m_LabelMeasurementSet.TabIndex = 10;
            this.m_LabelMeasurementSet.Text = "Data Set:";
            // 
            // m_ComboBoxMeasurementSet
            // 
            this.m_ComboBoxMeasurementSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ComboBoxMeasurementSet.Location = new System.Drawing.Point(118, 17);
            this.m_ComboBoxMeasurementSet.Name = "m_ComboBoxMeasurementSet";
            this.m_ComboBoxMeasurementSet.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_ComboBoxMeasurementSet.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_ComboBoxMeasurementSet.Size = new System.Drawing.Size(229, 20);
            this.m_ComboBoxMeasurementSet.TabIndex = 9;
            // 
            // m_ButtonOpen
            // 
            this.m_ButtonOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonOpen.Location = new System.Drawing.Point(355, 14);
            this.m_ButtonOpen.Name = "m_ButtonOpen";
            this.m_ButtonOpen.Size = new System.Drawing.Size(73, 23);
            this.m_ButtonOpen.TabIndex = 13;
            this.m_ButtonOpen.Text = "Open...";
            this.m_ButtonOpen.Click += new System.EventHandler(this.m_ButtonOpen_Click);
            // 
            // m_ButtonOK
            // 
            this.m_ButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ButtonOK.Location = new System.Drawing.Point(191, 79);
            this.m_ButtonOK.Name = "m_ButtonOK";
            this.m_ButtonOK.Size = new System.Drawing.Size(75, 23);
            this.m_ButtonOK.TabIndex = 14;
            this.m_ButtonOK.Text = "OK";
            // 
            // m_ButtonCancel
            // 
            this.m_ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_ButtonCancel.Location = new System.Drawing.Point(272, 79);
            this.m_ButtonCancel.Name = "m_ButtonCancel";
            this.m_ButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.m_ButtonCancel.TabIndex = 15;
            this.m_ButtonCancel.Text = "Cancel";
            // 
            // m_HelpButton
            // 
            this.m_HelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HelpButton.Location = new System.Drawing.Point(353, 79);
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.Size = new System.Drawing.Size(75, 23);
            this.m_HelpButton.TabIndex = 16;
            this.m_HelpButton.Text = "Help";
            this.m_HelpButton.Click += new System.EventHandler(this.m_HelpButton_Click);
            // 
            // FilterQueryPropertiesDialog
            // 
            this.AcceptButton = this.m_ButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_ButtonCancel;
            this.ClientSize = new System.Drawing.Size(440, 114);
            this.Controls.Add(this.m_HelpButton);
            this.Controls.Add(this.m_ButtonCancel);
            this.Controls.Add(this.m_ButtonOK);
            this.Controls.Add(this.m_ButtonOpen);
            this.Controls.Add(this.m_LabelMeasurementType);
            this.Controls.Add(this.m_ComboBoxMeasurementType);
            this.Controls.Add(this.m_LabelMeasurementSet);
            this.Controls.Add(this.m_ComboBoxMeasurementSet);
            this.Name = "FilterQueryPropertiesDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "N2X Fast Find View Properties";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FilterQueryPropertiesDialog_FormClosing);
            this.Load += new System.EventHandler(this.FilterQueryPropertiesDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_ComboBoxMeasurementType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ComboBoxMeasurementSet.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Interfaces

        public int MeasurementSetHandle
        {
            get { return m_MeasurementSetHandle; }
            set { m_MeasurementSetHandle = value; }
        }

        public AGT_MEASUREMENT_TYPE MeasurementType
        {
            get { return m_MeasurementType; }
            set { m_MeasurementType = value; }
        }

        #endregion

        #region Event handlers

        private void FilterQueryPropertiesDialog_Load(object sender, EventArgs e)
        {
            FillMeasurementSetComboBox();
            FillMeasurementTypeComboBox();
        }

        private void FilterQueryPropertiesDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // OK is both the AcceptButton and a button whose DialogResult is OK, so this path runs
            // for Enter or for a click on OK. Cancel and the close box leave both properties
            // unchanged.
            if (DialogResult == DialogResult.OK)
            {
                object item = m_ComboBoxMeasurementSet.SelectedItem;
                // A proxy comes from the Open button and a MeasurementSet from the initial list;
                // with nothing selected, the handle keeps its previous value.
                if (item is MeasurementSetProxy)
                    m_MeasurementSetHandle = ((MeasurementSetProxy)item).Handle;
                else if (item is MeasurementSet)
                    m_MeasurementSetHandle = ((MeasurementSet)item).Handle;

                m_MeasurementType = (AGT_MEASUREMENT_TYPE)(m_ComboBoxMeasurementType.SelectedItem);
            }
        }

        private void m_ButtonOpen_Click(object sender, EventArgs e)
        {
            string initialDirectory = m_Model.InitialDirectory;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.SupportMultiDottedExtensions = true;
            dlg.InitialDirectory = initialDirectory;
            dlg.Filter = "AgtFastFindDataSet files (*.set)|*.set";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string filename = dlg.FileName;
                // The extension is checked again, ignoring case. A handle of -1 from Open is
                // treated as failure and adds nothing. For example, choosing run1.set adds an
                // entry named run1 and selects it.
                if (filename.EndsWith(".set", StringComparison.OrdinalIgnoreCase))
                {
                    int handle = m_Model.Open(filename);
                    if (handle != -1)
                    {
                        string measurementSetName = Path.GetFileNameWithoutExtension(filename);
                        MeasurementSetProxy measurementSetProxy = new MeasurementSetProxy(measurementSetName, handle);
                        m_ComboBoxMeasurementSet.Properties.Items.Add(measurementSetProxy);
                        m_ComboBoxMeasurementSet.SelectedItem = measurementSetProxy;
                    }
                }
            }
            dlg.Dispose();
        }

        private void m_HelpButton_Click(object sender, EventArgs e)
        {
            // The help file path is HelpDirectory followed by a backslash and the file name;
            // ShowHelp then opens the named topic inside that file.
            string file = m_Model.HelpDirectory + "\\RT900Master.chm";
            Help.ShowHelp(this, file, "22101.htm");
        }


        #endregion

        #region Private methods

        private void FillMeasurementSetComboBox()
        {
            object selectedItem = null;

            // If no set matches the stored handle, the selection stays null; if several match, the
            // last one wins.
            foreach (MeasurementSet set in m_Model.MeasurementSets)
            {
                if (set.Handle == m_MeasurementSetHandle)
                    selectedItem = set;

                m_ComboBoxMeasurementSet.Properties.Items.Add(set);
            }

            m_ComboBoxMeasurementSet.SelectedItem = selectedItem;
        }

        private void FillMeasurementTypeComboBox()
        {
            RepositoryItemComboBox item = m_ComboBoxMeasurementType.Properties;

            // Add all measurement types to combo box.
            Array measurementTypes = Enum.GetValues(typeof(AGT_MEASUREMENT_TYPE));
            // Every value of the enum is listed in the order Enum.GetValues returns them, which is
            // sorted by underlying value.
            foreach (AGT_MEASUREMENT_TYPE measurementType in measurementTypes)
                item.Items.Add(measurementType);

            // Select current measurement type in combo box.
            m_ComboBoxMeasurementType.SelectedItem = m_MeasurementType;
        }

        #endregion

        #region Private data

        private DevExpress.XtraEditors.LabelControl m_LabelMeasurementType;
        private DevExpress.XtraEditors.ComboBoxEdit m_ComboBoxMeasurementType;
        private DevExpress.XtraEditors.LabelControl m_LabelMeasurementSet;
        private DevExpress.XtraEditors.ComboBoxEdit m_ComboBoxMeasurementSet;
        private DevExpress.XtraEditors.SimpleButton m_ButtonOpen;
        private DevExpress.XtraEditors.SimpleButton m_ButtonOK;
        private DevExpress.XtraEditors.SimpleButton m_ButtonCancel;
        private DevExpress.XtraEditors.SimpleButton m_HelpButton;
        private MeasurementAnalysisModel m_Model;
        private int m_MeasurementSetHandle;
        private AGT_MEASUREMENT_TYPE m_MeasurementType;

        #endregion
    }
}
