// Stand-in for the DevExpress WinForms suite: appearance, format type, tooltip controller and menu item
// (DevExpress.Utils, DevExpress.Utils.Menu), built on System.Windows.Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum FormatType { None, Numeric, DateTime, Custom }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
    }

    /// <summary>Colours of a control part; stored only.</summary>
    public class AppearanceObject
    {
        private readonly AppearanceOptions m_options = new AppearanceOptions();
        /// <summary>
        /// Setting BackColor or ForeColor leaves Options.UseBackColor and UseForeColor unchanged in
        /// this stub, unlike DevExpress, which turns them on.
        /// </summary>
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public AppearanceOptions Options { get { return m_options; } }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text)
        {
            Object = obj;
            Text = text;
        }
        public object Object { get; set; }
        public string Text { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point controlMousePosition)
        {
            SelectedControl = control;
            ControlMousePosition = controlMousePosition;
        }
        public Control SelectedControl { get; private set; }
        public Point ControlMousePosition { get; private set; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>Asks its handlers what is under the mouse and shows their text in a tooltip.</summary>
    public class ToolTipController : Component
    {
        private ToolTip m_toolTip;
        private Control m_shownOn;
        private object m_shownObject;

        public ToolTipController() { }
        public ToolTipController(IContainer container) { container.Add(this); }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        /// <summary>
        /// The super tip is ignored in this stub, unlike DevExpress, which keeps it to show over
        /// the control.
        /// </summary>
        public void SetSuperTip(Control control, object superTip) { }

        internal void ShowFor(Control control, Point controlMousePosition)
        {
            ToolTipControllerGetActiveObjectInfoEventArgs e = new ToolTipControllerGetActiveObjectInfoEventArgs(control, controlMousePosition);
            if (GetActiveObjectInfo != null)
                GetActiveObjectInfo(this, e);
            if (e.Info == null)
            {
                Hide();
                return;
            }
            if (m_shownOn == control && Equals(m_shownObject, e.Info.Object))
                return;
            Hide();
            if (m_toolTip == null)
                m_toolTip = new ToolTip();
            m_shownOn = control;
            m_shownObject = e.Info.Object;
            control.MouseLeave -= OnMouseLeave;
            control.MouseLeave += OnMouseLeave;
            m_toolTip.Show(e.Info.Text, control, controlMousePosition.X + 12, controlMousePosition.Y + 18);
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            ((Control)sender).MouseLeave -= OnMouseLeave;
            Hide();
        }

        private void Hide()
        {
            if (m_shownOn != null && m_toolTip != null)
                m_toolTip.Hide(m_shownOn);
            m_shownOn = null;
            m_shownObject = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_toolTip != null)
                m_toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        private readonly EventHandler m_click;

        public DXMenuItem(string caption, EventHandler click)
        {
            Caption = caption;
            m_click = click;
            Visible = true;
        }
        public string Caption { get; set; }
        public object Tag { get; set; }
        public bool BeginGroup { get; set; }
        public bool Visible { get; set; }

        internal void OnClick()
        {
            if (m_click != null)
                m_click(this, EventArgs.Empty);
        }
    }
}
