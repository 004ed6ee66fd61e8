/*
 * A help panel whose two links only forward to the MainPane it was given, so retrieval and the
 * properties dialog both run there.
 */
using System;
using System.Windows.Forms;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>
    /// Shown inside the grid of an empty session view. Its two links run Retrieve Data and Retrieve
    /// Data Properties on the main pane.
    /// </summary>
    public class EmptyPaneHelpControl : DevExpress.XtraEditors.XtraUserControl
    {
        private MainPane m_MainPane;

        /// <summary>
        /// The pane is not checked; a null one fails only when a link is clicked.
        /// </summary>
        public EmptyPaneHelpControl(MainPane pane)
        {
            m_MainPane = pane;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.m_LabelHelp = new DevExpress.XtraEditors.LabelControl();
            this.m_LinkRetrieveData = new System.Windows.Forms.LinkLabel();
            this.m_LinkRetrieveDataProperties = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // m_LabelHelp
            // 
            this.m_LabelHelp.Location = new System.Drawing.Point(0, 0);
            this.m_LabelHelp.Name = "m_LabelHelp";
            this.m_LabelHelp.Size = new System.Drawing.Size(400, 30);
            this.m_LabelHelp.TabIndex = 0;
            this.m_LabelHelp.Text = "This view has no data yet. Retrieve the data of the last test into the Session Data Set, or have it retrieved after each test.";
            // 
            // m_LinkRetrieveData
            // 
            this.m_LinkRetrieveData.Location = new System.Drawing.Point(0, 36);
            this.m_LinkRetrieveData.Name = "m_LinkRetrieveData";
            this.m_LinkRetrieveData.Size = new System.Drawing.Size(400, 18);
            this.m_LinkRetrieveData.TabIndex = 1;
            this.m_LinkRetrieveData.TabStop = true;
            this.m_LinkRetrieveData.Text = "Retrieve Data";
            this.m_LinkRetrieveData.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkRetrieveData_LinkClicked);
            // 
            // m_LinkRetrieveDataProperties
            // 
            this.m_LinkRetrieveDataProperties.Location = new System.Drawing.Point(0, 58);
            this.m_LinkRetrieveDataProperties.Name = "m_LinkRetrieveDataProperties";
            this.m_LinkRetrieveDataProperties.Size = new System.Drawing.Size(400, 18);
            this.m_LinkRetrieveDataProperties.TabIndex = 2;
            this.m_LinkRetrieveDataProperties.TabStop = true;
            this.m_LinkRetrieveDataProperties.Text = "Retrieve Data Properties";
            this.m_LinkRetrieveDataProperties.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkRetrieveDataProperties_LinkClicked);
            // 
            // EmptyPaneHelpControl
            // 
            this.Controls.Add(this.m_LinkRetrieveDataProperties);
            this.Controls.Add(this.m_LinkRetrieveData);
            this.Controls.Add(this.m_LabelHelp);
            this.Name = "EmptyPaneHelpControl";
            this.Size = new System.Drawing.Size(400, 80);
            this.ResumeLayout(false);
        }

        private void m_LinkRetrieveData_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            m_MainPane.RetrieveData();
        }

        private void m_LinkRetrieveDataProperties_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            m_MainPane.ShowRetrieveDataProperties();
        }

        private DevExpress.XtraEditors.LabelControl m_LabelHelp;
        private System.Windows.Forms.LinkLabel m_LinkRetrieveData;
        private System.Windows.Forms.LinkLabel m_LinkRetrieveDataProperties;
    }
}
