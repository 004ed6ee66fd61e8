// Stand-in for the DevExpress WinForms suite: bar manager, toolbars, status bar and their items
// (DevExpress.XtraBars), built on System.Windows.Forms tool strips.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom }

    public enum BarCanDockStyle { Top, Bottom }

    public enum BarLinkUserDefines { None, Width }

    public enum BarItemPaintStyle { Standard, CaptionGlyph }

    public enum BarItemLinkAlignment { Default, Left, Right }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>A command or text shown on a bar; each link of it on a bar is a tool strip item.</summary>
    public abstract class BarItem : Component
    {
        private readonly List<ToolStripItem> m_stripItems = new List<ToolStripItem>();
        private string m_caption = "";

        public event ItemClickEventHandler ItemClick;

        public int Id { get; set; }
        public string Name { get; set; }
        public Image Glyph { get; set; }

        public string Caption
        {
            get { return m_caption; }
            set
            {
                m_caption = value ?? "";
                foreach (ToolStripItem stripItem in m_stripItems)
                {
                    stripItem.Text = m_caption;
                    // The whole strip is repainted: a shorter text or a moved right-aligned item leaves old pixels otherwise.
                    if (stripItem.Owner != null)
                        stripItem.Owner.Invalidate();
                }
            }
        }

        public string Hint { get; set; }

        protected abstract ToolStripItem CreateStripItemCore();

        internal ToolStripItem CreateStripItem()
        {
            ToolStripItem stripItem = CreateStripItemCore();
            stripItem.Text = m_caption;
            stripItem.ToolTipText = Hint;
            stripItem.Click += delegate { OnItemClick(); };
            m_stripItems.Add(stripItem);
            return stripItem;
        }

        private void OnItemClick()
        {
            if (ItemClick != null)
                ItemClick(this, new ItemClickEventArgs(this));
        }
    }

    public class BarButtonItem : BarItem
    {
        protected override ToolStripItem CreateStripItemCore()
        {
            // Only the caption is shown: Glyph is never drawn and the paint style is unused, while
            // DevExpress can show the glyph beside the caption.
            return new ToolStripButton { DisplayStyle = ToolStripItemDisplayStyle.Text };
        }
    }

    public class BarStaticItem : BarItem
    {
        public BarItemLinkAlignment Alignment { get; set; }
        /// <summary>
        /// Border and TextAlignment are only stored here; the status label ignores them, unlike
        /// DevExpress.
        /// </summary>
        public BorderStyles Border { get; set; }
        public StringAlignment TextAlignment { get; set; }

        protected override ToolStripItem CreateStripItemCore()
        {
            return new ToolStripStatusLabel { TextAlign = ContentAlignment.MiddleLeft };
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        /// <summary>
        /// The user-defines flags and paint style are dropped in this stub; DevExpress keeps them
        /// on the link.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, BarItemPaintStyle paintStyle)
        {
            Item = item;
        }

        /// <summary>
        /// Only the item and BeginGroup are kept. Caption, visibility, width and the rest are
        /// ignored here, while DevExpress applies them to the link.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string caption, bool beginGroup, bool visible,
            bool mostRecentlyUsed, int width, string keyTip, BarItemPaintStyle paintStyle)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        internal BarItem Item { get; private set; }
        internal bool BeginGroup { get; private set; }
    }

    public class LinksInfo : List<LinkPersistInfo> { }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class Bar
    {
        private readonly LinksInfo m_links = new LinksInfo();
        private readonly BarOptions m_options = new BarOptions();

        public string BarName { get; set; }
        public string Text { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public LinksInfo LinksPersistInfo { get { return m_links; } }
        public BarOptions OptionsBar { get { return m_options; } }
    }

    /// <summary>The strip along one side of the form that holds the bars docked there; empty, it takes no space.</summary>
    public class BarDockControl : Control
    {
        public BarDockControl() { Visible = false; }

        internal void AddStrip(ToolStrip strip)
        {
            strip.Dock = DockStyle.Top;
            Controls.Add(strip);
            Height = strip.Height;
            Visible = true;
            strip.SizeChanged += delegate { Height = strip.Height; };
        }
    }

    public class BarDockControls : List<BarDockControl>
    {
        private static readonly DockStyle[] s_sides = { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right };

        /// <summary>The designer adds the dock controls for the top, bottom, left and right sides in this order.</summary>
        public new void Add(BarDockControl dockControl)
        {
            dockControl.Dock = s_sides[Count];
            base.Add(dockControl);
        }
    }

    /// <summary>Turns its bars into tool strips (a status strip for the bottom) when initialization ends.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        private readonly List<Bar> m_bars = new List<Bar>();
        private readonly List<BarItem> m_items = new List<BarItem>();
        private readonly BarDockControls m_dockControls = new BarDockControls();

        public BarManager(IContainer container) { container.Add(this); }

        public List<Bar> Bars { get { return m_bars; } }
        public List<BarItem> Items { get { return m_items; } }
        public BarDockControls DockControls { get { return m_dockControls; } }
        public Control Form { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public bool AllowShowToolbarsPopup { get; set; }

        public void BeginInit() { }

        public void EndInit()
        {
            foreach (Bar bar in m_bars)
            {
                bool bottom = bar.DockStyle == BarDockStyle.Bottom;
                ToolStrip strip;
                if (bottom)
                    // A stack layout honours right-aligned items (Mono's table layout ignores Spring).
                    strip = new StatusStrip { SizingGrip = false, LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow };
                else
                    // Flow wraps the captioned buttons onto more rows instead of hiding them in an overflow menu.
                    strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.Flow };
                strip.ShowItemToolTips = true;
                foreach (LinkPersistInfo link in bar.LinksPersistInfo)
                {
                    if (link.BeginGroup && strip.Items.Count > 0)
                        strip.Items.Add(new ToolStripSeparator());
                    ToolStripItem stripItem = link.Item.CreateStripItem();
                    BarStaticItem staticItem = link.Item as BarStaticItem;
                    if (staticItem != null && staticItem.Alignment == BarItemLinkAlignment.Right)
                        stripItem.Alignment = ToolStripItemAlignment.Right;
                    strip.Items.Add(stripItem);
                }
                // Every bar not docked at the bottom goes to the top dock control, and bars stack
                // in list order. DevExpress also docks bars at the left and right and places them
                // by DockRow and DockCol.
                DockStyle side = bottom ? DockStyle.Bottom : DockStyle.Top;
                m_dockControls.Find(c => c.Dock == side).AddStrip(strip);
            }
        }
    }
}
