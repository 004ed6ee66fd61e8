/*
 * A fixed-border form with one label and no control box, so the user has no button to close it and
 * whoever shows it must close it.
 */
using System;
using System.Windows.Forms;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>
    /// Small modeless dialog shown over the pane while a long operation (a save, a long sort or
    /// filter) runs. The model shows and closes it.
    /// </summary>
    public class PleaseWaitDialog : DevExpress.XtraEditors.XtraForm
    {
        public PleaseWaitDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.m_LabelWait = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // m_LabelWait
            // 
            this.m_LabelWait.Location = new System.Drawing.Point(20, 24);
            this.m_LabelWait.Name = "m_LabelWait";
            this.m_LabelWait.Size = new System.Drawing.Size(220, 13);
            this.m_LabelWait.TabIndex = 0;
            this.m_LabelWait.Text = "Please wait while the operation completes...";
            // 
            // PleaseWaitDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(260, 60);
            this.ControlBox = false;
            this.Controls.Add(this.m_LabelWait);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "PleaseWaitDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Please Wait";
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.LabelControl m_LabelWait;
    }
}
