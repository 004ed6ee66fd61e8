// Stand-in for the DevExpress WinForms suite: forms, user control, buttons, labels, panels, combo box and
// message box (DevExpress.XtraEditors, .Controls, .Repository, DevExpress.LookAndFeel), built on System.Windows.Forms.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        /// <summary>Mono's auto-sizing shrinks a form below its designed client size and moves its
        /// anchored buttons under other controls, so the designed size is kept.</summary>
        public override bool AutoSize { get { return false; } set { } }
    }

    public class XtraUserControl : UserControl
    {
        /// <summary>
        /// Only stored: nothing here applies its colours or font to the control, as DevExpress
        /// does.
        /// </summary>
        private readonly AppearanceObject m_appearance = new AppearanceObject();
        public AppearanceObject Appearance { get { return m_appearance; } }
    }

    public class SimpleButton : Button { }

    public class PanelControl : Panel { }

    public class LabelControl : Label { }

    /// <summary>A drop-down list whose items are those of its Properties.</summary>
    public class ComboBoxEdit : ComboBox
    {
        private readonly RepositoryItemComboBox m_properties = new RepositoryItemComboBox();

        public ComboBoxEdit()
        {
            // Typing is always off here, whatever Properties.TextEditStyle says. In DevExpress the
            // editor accepts text unless TextEditStyle is DisableTextEditor.
            DropDownStyle = ComboBoxStyle.DropDownList;
            m_properties.Items.Changed += OnItemsChanged;
        }

        public RepositoryItemComboBox Properties { get { return m_properties; } }

        private void OnItemsChanged(object sender, EventArgs e)
        {
            object selected = SelectedItem;
            BeginUpdate();
            Items.Clear();
            foreach (object item in m_properties.Items)
                Items.Add(item);
            EndUpdate();
            if (selected != null && Items.Contains(selected))
                SelectedItem = selected;
        }
    }

    public static class XtraMessageBox
    {
        /// <summary>Set by tests only, to see and answer the box instead of showing it.</summary>
        public static Func<string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> ShowHook;

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (ShowHook != null)
                return ShowHook(text, caption, buttons, icon);
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder }

    public enum ButtonPredefines { Combo }

    public enum TextEditStyles { Standard, DisableTextEditor }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; private set; }
    }

    public class EditorButtonCollection : CollectionBase
    {
        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
                List.Add(button);
        }
    }

    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly ArrayList m_items = new ArrayList();

        public event EventHandler Changed;

        public int Count { get { return m_items.Count; } }
        public object this[int index] { get { return m_items[index]; } }

        public int Add(object item)
        {
            int index = m_items.Add(item);
            OnChanged();
            return index;
        }

        public void Remove(object item)
        {
            m_items.Remove(item);
            OnChanged();
        }

        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemComboBox : ISupportInitialize
    {
        private readonly ComboBoxItemCollection m_items = new ComboBoxItemCollection();
        private readonly AppearanceObject m_appearanceDropDown = new AppearanceObject();
        private readonly EditorButtonCollection m_buttons = new EditorButtonCollection();

        public ComboBoxItemCollection Items { get { return m_items; } }
        public AppearanceObject AppearanceDropDown { get { return m_appearanceDropDown; } }
        public EditorButtonCollection Buttons { get { return m_buttons; } }
        public TextEditStyles TextEditStyle { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>The process-wide look and feel; the style is stored only.</summary>
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel s_default = new UserLookAndFeel();
        private bool m_style3D;

        public static UserLookAndFeel Default { get { return s_default; } }

        public bool UseWindowsXPTheme { get; set; }

        public void SetStyle3D() { m_style3D = true; }
    }
}
