// Stand-in for the DevExpress WinForms suite: tab control and tab pages (DevExpress.XtraTab),
// built on System.Windows.Forms.TabControl.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage { }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage page) { Page = page; }
        public XtraTabPage Page { get; private set; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    /// <summary>The pages of an XtraTabControl; adding or removing one re-checks the selection.</summary>
    public class XtraTabPageCollection
    {
        private readonly XtraTabControl m_owner;

        internal XtraTabPageCollection(XtraTabControl owner) { m_owner = owner; }

        public int Count { get { return ((TabControl)m_owner).TabPages.Count; } }

        public XtraTabPage Add()
        {
            XtraTabPage page = new XtraTabPage();
            ((TabControl)m_owner).TabPages.Add(page);
            m_owner.CheckSelection();
            return page;
        }

        public void Remove(XtraTabPage page)
        {
            TabControl tabs = m_owner;
            int index = tabs.TabPages.IndexOf(page);
            // Mono can keep the index of a removed selected page and then fails to paint the tabs:
            // a remaining neighbour is selected first.
            if (index == tabs.SelectedIndex && tabs.TabPages.Count > 1)
                tabs.SelectedIndex = index > 0 ? index - 1 : 1;
            tabs.TabPages.Remove(page);
            // Mono selects the next page on removal without showing it.
            if (m_owner.SelectedTab != null)
                ((Control)m_owner.SelectedTab).Visible = true;
            m_owner.CheckSelection();
        }
    }

    /// <summary>A TabControl that raises SelectedPageChanged whenever the selected page changes,
    /// also when pages are added or removed (null once no page is left).</summary>
    public class XtraTabControl : TabControl, System.ComponentModel.ISupportInitialize
    {
        private readonly XtraTabPageCollection m_pages;
        private XtraTabPage m_lastPage;

        public XtraTabControl() { m_pages = new XtraTabPageCollection(this); }

        public event TabPageChangedEventHandler SelectedPageChanged;

        public new XtraTabPageCollection TabPages { get { return m_pages; } }

        public XtraTabPage SelectedTabPage
        {
            get { return (XtraTabPage)SelectedTab; }
            set
            {
                SelectedTab = value;
                CheckSelection();
            }
        }

        public int SelectedTabPageIndex
        {
            get { return SelectedIndex; }
            set
            {
                SelectedIndex = value;
                CheckSelection();
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            CheckSelection();
        }

        internal void CheckSelection()
        {
            XtraTabPage page = SelectedTabPage;
            if (page == m_lastPage)
                return;
            m_lastPage = page;
            if (SelectedPageChanged != null)
                SelectedPageChanged(this, new TabPageChangedEventArgs(page));
        }
    }
}
