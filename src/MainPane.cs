/*
 * Hosts a toolbar, a status bar and one tab per FilterQuery of a shared MeasurementAnalysisModel.
 * Model events drive the pane: FilterQueryListChangedEvent adds or removes tabs, and the
 * data-retrieval events rewrite the load-status caption. Most toolbar buttons act on the
 * TabViewControl inside the selected tab, while others call the model directly. m_Pages links each
 * query to its page so that a removal event finds the right tab. The constructor needs
 * InitializeComponent to run before captions are cleared and handlers are attached. Saving runs on
 * a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;
using DevExpress.XtraTab;
using Agilent.N2X.MeasurementAnalysis.API;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
	public class MainPane : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary>
		/// Shared model that raises the events handled here and performs every load, save and view
		/// operation.
		/// </summary>
		private MeasurementAnalysisModel m_Model;

		/// <summary>
		/// Path chosen in the most recent save dialog; the background save receives it as an
		/// argument rather than reading this field.
		/// </summary>
		private string m_Filename;

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraBars.BarManager m_MainPaneBarManager;
		private DevExpress.XtraBars.Bar m_MainPaneToolbar;
		private DevExpress.XtraBars.Bar m_MainPaneStatusBar;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneBarButtonNewView;
		private XtraTabControl m_MainPaneTabControl;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneBarButtonLoadData;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneBarButtonProperties;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneBarButtonSave;
		private DevExpress.XtraBars.BarStaticItem m_MainPaneStatusBarStaticLoadStatus;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneBarButtonCancel;
		private DevExpress.XtraBars.BarStaticItem m_MainPaneStatusBarStaticRecordCount;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneFilterQueryBarButtonExport;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneFilterQueryBarButtonClearFilter;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneFilterQueryBarButtonClose;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneFilterQueryBarButtonViewProperties;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneFilterQueryBarButtonFilter;
		private DevExpress.XtraBars.BarButtonItem m_MainPaneFilterQueryBarButtonClearSort;
		/// <summary>
		/// One entry per hosted query, added when its tab is created; Dictionary.Add throws on a
		/// duplicate query, and the indexer throws KeyNotFoundException for an unknown one.
		/// </summary>
		private Dictionary<FilterQuery, XtraTabPage> m_Pages = new Dictionary<FilterQuery, XtraTabPage>();

		public MainPane(MeasurementAnalysisModel model)
		{
			m_Model = model;

			// These calls change the application-wide default look and feel, not only this pane,
			// and run before the pane's controls are created.
			UserLookAndFeel.Default.SetStyle3D();

			UserLookAndFeel.Default.UseWindowsXPTheme = false;

			InitializeComponent();

			// Clears the designer placeholders "[record count]" and "[load status]"; these items
			// exist only after InitializeComponent.
			m_MainPaneStatusBarStaticRecordCount.Caption = "";
			m_MainPaneStatusBarStaticLoadStatus.Caption = "";
			
			// Even with empty text this can show the "Auto-retrieve enabled. " prefix, because the
			// caption depends on the model's setting.
			SetLoadDataStatusText("");
			
			m_Model.FilterQueryListChangedEvent += onFilterQueryListChangedEvent;

			m_Model.DataRetrievalStarted += onDataRetrievalStarted;
			m_Model.DataRetrievalProgress += onDataRetrievalProgress;
			m_Model.DataRetrievalComplete += onDataRetrievalComplete;

			m_Model.DataRetrievalParameters.AutoRetrieveChangedEvent += DataRetrievalParameters_AutoRetrieveChangedEvent;

			m_MainPaneTabControl.SelectedPageChanged += m_MainPaneTabControl_SelectedPageChanged;
		}

		public void SelectFirstTab()
		{
			if (m_MainPaneTabControl.TabPages.Count > 0)
			{
				m_MainPaneTabControl.SelectedTabPageIndex = 0;
			}

		}

		private void DataRetrievalParameters_AutoRetrieveChangedEvent(object sender, EventArgs e)
		{
			// Rewriting the caption lets the prefix follow the new setting, and it also drops any
			// earlier retrieval message.
			SetLoadDataStatusText("");
		}

		private void m_MainPaneTabControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
		{
			// SetRecordCountText writes only when its page equals the selected page, so passing
			// null clears the caption only while no page is selected.
			if (null == e.Page)
			{
				SetRecordCountText(null, "");
			}
			else
			{
				if (e.Page.Controls.Count > 0)
				{
					// The first control is taken to be the TabViewControl placed there when the
					// query was added; a page with no controls leaves the caption unchanged.
					TabViewControl tabViewControl = (TabViewControl)e.Page.Controls[0];
					tabViewControl.UpdateRowCountOnStatusBar();
				}
			}
		}

		private void onFilterQueryListChangedEvent(EventType eventType, FilterQuery filterQuery)
		{
			// Event types other than added and removed are ignored.
			if (eventType == EventType.FilterQueryAdded)
			{
				XtraTabPage page = m_MainPaneTabControl.TabPages.Add();
				m_Pages.Add(filterQuery, page);

				Control control = new TabViewControl(m_Model, this, page, filterQuery);
				control.Dock = DockStyle.Fill;

				page.Controls.Add(control);
				// Selecting the new page fires SelectedPageChanged, so the record count follows
				// the new tab.
				m_MainPaneTabControl.SelectedTabPage = page;
			}
			else if (eventType == EventType.FilterQueryRemoved)
			{
				// The page is taken out of the tab control and the map before disposal; disposing
				// it also disposes the TabViewControl it hosts.
				XtraTabPage page = m_Pages[filterQuery];
				m_MainPaneTabControl.TabPages.Remove(page);
				m_Pages.Remove(filterQuery);
				page.Dispose();
			}
		}

		private void onDataRetrievalStarted(object sender, DataRetrievalEventArgs args)
		{
			SetLoadDataStatusText("Data retrieval starting...");
		}

		private void onDataRetrievalProgress(object sender, DataRetrievalEventArgs args)
		{
			// With Description "Port" and PercentComplete 40, the caption reads "Data retrieval in
			// progress (Port stats): 40%".
			SetLoadDataStatusText("Data retrieval in progress (" + args.Description + " stats): " + args.PercentComplete + "%");
		}

		private void onDataRetrievalComplete(object sender, DataRetrievalEventArgs args)
		{
			AGT_DATA_RETRIEVAL status = args.Status;
			string description = args.Description;

			string text = "";

			// A status not listed leaves text empty. Error and cancel messages append the
			// description only when it is non-empty.
			switch (status)
			{
				case AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_DONE:
					text = "Data retrieval complete";
					break;
				case AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_ERROR:
					text = "Data retrieval error";
					if (description.Length > 0)
					{
						text += ": " + description;
					}
					break;
				case AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_TERMINATED:
					text = "Data retrieval cancelled";
					if (description.Length > 0)
					{
						text += ": " + description;
					}
					break;
			}

			SetLoadDataStatusText(text);
		}

		private void NewView_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The true argument opens the dialog for a new view; the tab itself is created only in
			// onFilterQueryListChangedEvent.
			FilterQueryPropertiesDialog filterQueryPropertiesDialog = new FilterQueryPropertiesDialog(m_Model, true);
			filterQueryPropertiesDialog.StartPosition = FormStartPosition.CenterParent;
			if (DialogResult.OK == filterQueryPropertiesDialog.ShowDialog())
			{
				// Repaints the area behind the closed dialog before the wait cursor and the
				// possibly slow model calls.
				this.Refresh();

				Cursor.Current = Cursors.WaitCursor;

				int filterQueryIndex = m_Model.AddFilterQuery();
				// An index of -1 means no query was added, so no data source is set.
				if (filterQueryIndex != -1)
				{
					m_Model.SetFilterQueryDataSource(filterQueryIndex, filterQueryPropertiesDialog.MeasurementSetHandle, filterQueryPropertiesDialog.MeasurementType);
				}

				Cursor.Current = Cursors.Default;
			}
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
			filterQueryPropertiesDialog.Dispose();
		}

		private void onMainPaneBarButtonSave_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			string initialDirectory = m_Model.InitialDirectory;

			SaveFileDialog saveDialog = new SaveFileDialog();
			saveDialog.Title = "Save";
			saveDialog.OverwritePrompt = true;
			saveDialog.SupportMultiDottedExtensions = true;
			saveDialog.InitialDirectory = initialDirectory;
			saveDialog.Filter = "TallalorFastFindDataSet file (*.set)|*.set";
			saveDialog.ShowHelp = true;
			saveDialog.HelpRequest += saveDialog_HelpRequest;

			if (DialogResult.OK == saveDialog.ShowDialog())
			{
				m_Filename = saveDialog.FileName;

				// save the data in background thread so GUI still responsive
				Action<string> saveData = new Action<string>(DoSaveAsync);
				// BeginInvoke on the delegate queues DoSaveAsync to the thread pool with this save's
				// name and returns at once; no callback is passed, so failures are reported only
				// through ShowErrorMessage inside DoSaveAsync.
				saveData.BeginInvoke(m_Filename, null, null);
			}
		}

		private void saveDialog_HelpRequest(object sender, EventArgs e)
		{
			// The help file is looked up in the model's help directory, and the topic name is
			// passed with it.
			string helpFile = m_Model.HelpDirectory + "\\RT900Master.chm";

			Help.ShowHelp(this, helpFile, "22104.htm");
		}

		private void DoSaveAsync(string filename)
		{
			// DoSaveAsync runs on a thread-pool thread and gets its name with the call, so a
			// second save cannot change it; a null name means no save is pending and nothing
			// happens.
			if (null == filename)
			{
				return;
			}

			try
			{
				// The wait dialog is hidden in finally, so it closes after success and after a
				// reported exception alike.
				m_Model.ShowPleaseWaitDialog(true);

				m_Model.Save(filename);
			}
			catch (Exception ex)
			{
				m_Model.ShowErrorMessage(ex);
			}
			finally
			{
				m_Model.ShowPleaseWaitDialog(false);
			}

		}

		private void m_MainPaneBarButtonCancel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Only forwards the request; the pane learns the outcome through
			// DataRetrievalComplete.
			m_Model.CancelEndOfTestData();
		}

		public void RetrieveData()
		{
			m_Model.LoadEndOfTestData();
		}

		private void onMainPaneBarButtonLoadData_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			RetrieveData();
		}

		public void ShowRetrieveDataProperties()
		{
			// The dialog starts with the current auto-retrieve setting, and the setting is written
			// back only on OK.
			DataRetrievalPropertiesDialog dataRetrievalPropertiesDialog = new DataRetrievalPropertiesDialog(m_Model.HelpDirectory);
			dataRetrievalPropertiesDialog.AutoRetrieveEnabled = m_Model.DataRetrievalParameters.AutoRetrieveEnabled;
			dataRetrievalPropertiesDialog.StartPosition = FormStartPosition.CenterParent;
			if (DialogResult.OK == dataRetrievalPropertiesDialog.ShowDialog())
			{
				m_Model.DataRetrievalParameters.AutoRetrieveEnabled = dataRetrievalPropertiesDialog.AutoRetrieveEnabled;
			}
			dataRetrievalPropertiesDialog.Dispose();
		}

		private void m_MainPaneBarButtonProperties_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ShowRetrieveDataProperties();
		}

		private void m_MainPaneFilterQueryBarButtonExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Each view button works on the selected tab and does nothing when no tab exists. The
			// cast assumes the page's first control is its TabViewControl.
			XtraTabPage page = m_MainPaneTabControl.SelectedTabPage;
			if (null == page)
			{
				return;
			}

			TabViewControl tabViewControl = (TabViewControl) page.Controls[0];
			tabViewControl.ShowExportDialog();

		}

		private void m_MainPaneFilterQueryBarButtonViewProperties_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			XtraTabPage page = m_MainPaneTabControl.SelectedTabPage;
			if (null == page)
			{
				return;
			}

			TabViewControl tabViewControl = (TabViewControl)page.Controls[0];
			FilterQuery filterQuery = tabViewControl.FilterQuery;

			// The false argument opens the dialog for an existing view, seeded with the query's
			// measurement set and type. On OK, the new source is applied to the FilterQuery itself
			// rather than through a model index.
			FilterQueryPropertiesDialog filterQueryPropertiesDialog = new FilterQueryPropertiesDialog(m_Model, false);
			filterQueryPropertiesDialog.MeasurementSetHandle = filterQuery.MeasurementSet.Handle;
			filterQueryPropertiesDialog.MeasurementType = filterQuery.MeasurementType;
			filterQueryPropertiesDialog.StartPosition = FormStartPosition.CenterParent;
			if (DialogResult.OK == filterQueryPropertiesDialog.ShowDialog())
			{
				this.Refresh();

				Cursor.Current = Cursors.WaitCursor;

				filterQuery.SetDataSource(filterQueryPropertiesDialog.MeasurementSetHandle, filterQueryPropertiesDialog.MeasurementType);

				Cursor.Current = Cursors.Default;
			}
			filterQueryPropertiesDialog.Dispose();
		}

		private void m_MainPaneFilterQueryBarButtonClose_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			XtraTabPage page = m_MainPaneTabControl.SelectedTabPage;
			if (null == page)
			{
				return;
			}

			TabViewControl tabViewControl = (TabViewControl)page.Controls[0];

			// The tab is not removed here; only onFilterQueryListChangedEvent removes and disposes
			// pages.
			m_Model.RemoveFilterQuery(tabViewControl.FilterQuery);
		}

		public void SetRecordCountText(XtraTabPage page, string text)
		{
			XtraTabPage selectedPage = m_MainPaneTabControl.SelectedTabPage;
			// Counts reported for a background tab are ignored. For example, tab B reporting 500
			// rows while tab A is selected leaves A's count shown.
			if (page == selectedPage)
			{
				m_MainPaneStatusBarStaticRecordCount.Caption = text;
			}
		}

		public void SetLoadDataStatusText(string status)
		{
			string caption = status;
			if (m_Model.DataRetrievalParameters.AutoRetrieveEnabled)
			{
				// With auto-retrieve on and status "Data retrieval complete", the caption becomes
				// "Auto-retrieve enabled. Data retrieval complete".
				caption = "Auto-retrieve enabled. " + status;
			}

			m_MainPaneStatusBarStaticLoadStatus.Caption = caption;
		}

		private void mainPaneFilterQueryBarButtonFilter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			XtraTabPage page = m_MainPaneTabControl.SelectedTabPage;
			if (null == page)
			{
				return;
			}

			TabViewControl tabViewControl = (TabViewControl)page.Controls[0];

			tabViewControl.ShowFilterDialog();
		}

		private void mainPaneFilterQueryBarButtonClear_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			XtraTabPage page = m_MainPaneTabControl.SelectedTabPage;
			if (null == page)
			{
				return;
			}

			TabViewControl tabViewControl = (TabViewControl)page.Controls[0];

			// Clearing is done through the model with the tab's query, and the same pattern is
			// used for clearing the sort below.
			m_Model.FilterQueryClearFilter(tabViewControl.FilterQuery);
		}

		private void mainPaneFilterQueryBarButtonClearSort_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			XtraTabPage page = m_MainPaneTabControl.SelectedTabPage;
			if (null == page)
			{
				return;
			}

			TabViewControl tabViewControl = (TabViewControl)page.Controls[0];

			m_Model.FilterQueryClearSort(tabViewControl.FilterQuery);
		}

		protected override void Dispose(bool disposing)
		{
			// components owns the bar manager created with it in InitializeComponent, so disposing
			// the container disposes the bars too.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainPane));
			this.m_MainPaneBarManager = new DevExpress.XtraBars.BarManager(this.components);
			this.m_MainPaneToolbar = new DevExpress.XtraBars.Bar();
			this.m_MainPaneBarButtonNewView = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneBarButtonLoadData = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneBarButtonCancel = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneBarButtonProperties = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneBarButtonSave = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneFilterQueryBarButtonFilter = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneFilterQueryBarButtonClearFilter = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneFilterQueryBarButtonClearSort = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneFilterQueryBarButtonExport = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneFilterQueryBarButtonViewProperties = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneFilterQueryBarButtonClose = new DevExpress.XtraBars.BarButtonItem();
			this.m_MainPaneStatusBar = new DevExpress.XtraBars.Bar();
			this.m_MainPaneStatusBarStaticLoadStatus = new DevExpress.XtraBars.BarStaticItem();
			this.m_MainPaneStatusBarStaticRecordCount = new DevExpress.XtraBars.BarStaticItem();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.m_MainPaneTabControl = new DevExpress.XtraTab.XtraTabControl();
			((System.ComponentModel.ISupportInitialize)(this.m_MainPaneBarManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_MainPaneTabControl)).BeginInit();
			this.SuspendLayout();
			// 
			// m_MainPaneBarManager
			// 
			this.m_MainPaneBarManager.AllowCustomization = false;
			this.m_MainPaneBarManager.AllowQuickCustomization = false;
			this.m_MainPaneBarManager.AllowShowToolbarsPopup = false;
			this.m_MainPaneBarManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.m_MainPaneToolbar,
            this.m_MainPaneStatusBar});
			this.m_MainPaneBarManager.DockControls.Add(this.barDockControlTop);
			this.m_MainPaneBarManager.DockControls.Add(this.barDockControlBottom);
			this.m_MainPaneBarManager.DockControls.Add(this.barDockControlLeft);
			this.m_MainPaneBarManager.DockControls.Add(this.barDockControlRight);
			this.m_MainPaneBarManager.Form = this;
			this.m_MainPaneBarManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.m_MainPaneBarButtonNewView,
            this.m_MainPaneBarButtonLoadData,
            this.m_MainPaneBarButtonProperties,
            this.m_MainPaneBarButtonSave,
            this.m_MainPaneStatusBarStaticLoadStatus,
            this.m_MainPaneBarButtonCancel,
            this.m_MainPaneStatusBarStaticRecordCount,
            this.m_MainPaneFilterQueryBarButtonExport,
            this.m_MainPaneFilterQueryBarButtonClearFilter,
            this.m_MainPaneFilterQueryBarButtonClose,
            this.m_MainPaneFilterQueryBarButtonViewProperties,
            this.m_MainPaneFilterQueryBarButtonFilter,
            this.m_MainPaneFilterQueryBarButtonClearSort});
			this.m_MainPaneBarManager.MaxItemId = 15;
			this.m_MainPaneBarManager.StatusBar = this.m_MainPaneStatusBar;
			// 
			// m_MainPaneToolbar
			// 
			this.m_MainPaneToolbar.BarName = "Custom 2";
			this.m_MainPaneToolbar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.m_MainPaneToolbar.DockCol = 0;
			this.m_MainPaneToolbar.DockRow = 0;
			this.m_MainPaneToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.m_MainPaneToolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneBarButtonNewView, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneBarButtonLoadData, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneBarButtonCancel, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneBarButtonProperties, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneBarButtonSave, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneFilterQueryBarButtonFilter, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneFilterQueryBarButtonClearFilter, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneFilterQueryBarButtonClearSort, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneFilterQueryBarButtonExport, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneFilterQueryBarButtonViewProperties, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_MainPaneFilterQueryBarButtonClose, DevExpress.XtraBars.BarItemPaintStyle.Standard)});
			this.m_MainPaneToolbar.OptionsBar.AllowQuickCustomization = false;
			this.m_MainPaneToolbar.OptionsBar.DrawDragBorder = false;
			this.m_MainPaneToolbar.OptionsBar.UseWholeRow = true;
			this.m_MainPaneToolbar.Text = "Custom 2";
			// 
			// m_MainPaneBarButtonNewView
			// 
			this.m_MainPaneBarButtonNewView.Caption = "New View";
			this.m_MainPaneBarButtonNewView.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneBarButtonNewView.Glyph")));
			this.m_MainPaneBarButtonNewView.Hint = "Create a new Fast Find view";
			this.m_MainPaneBarButtonNewView.Id = 0;
			this.m_MainPaneBarButtonNewView.Name = "m_MainPaneBarButtonNewView";
			this.m_MainPaneBarButtonNewView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.NewView_ItemClick);
			// 
			// m_MainPaneBarButtonLoadData
			// 
			this.m_MainPaneBarButtonLoadData.Caption = "Retrieve Data";
			this.m_MainPaneBarButtonLoadData.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneBarButtonLoadData.Glyph")));
			this.m_MainPaneBarButtonLoadData.Hint = "Retrieve data into the Fast Find Session Data Set";
			this.m_MainPaneBarButtonLoadData.Id = 1;
			this.m_MainPaneBarButtonLoadData.Name = "m_MainPaneBarButtonLoadData";
			this.m_MainPaneBarButtonLoadData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.onMainPaneBarButtonLoadData_ItemClick);
			// 
			// m_MainPaneBarButtonCancel
			// 
			this.m_MainPaneBarButtonCancel.Caption = "Cancel Retrieve Data";
			this.m_MainPaneBarButtonCancel.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneBarButtonCancel.Glyph")));
			this.m_MainPaneBarButtonCancel.Hint = "Cancel data retrieval into the Fast Find Session Data Set";
			this.m_MainPaneBarButtonCancel.Id = 6;
			this.m_MainPaneBarButtonCancel.Name = "m_MainPaneBarButtonCancel";
			this.m_MainPaneBarButtonCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_MainPaneBarButtonCancel_ItemClick);
			// 
			// m_MainPaneBarButtonProperties
			// 
			this.m_MainPaneBarButtonProperties.Caption = "Retrieve Data Properties";
			this.m_MainPaneBarButtonProperties.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneBarButtonProperties.Glyph")));
			this.m_MainPaneBarButtonProperties.Hint = "Open the Fast Find Retrieve Data properties dialog";
			this.m_MainPaneBarButtonProperties.Id = 2;
			this.m_MainPaneBarButtonProperties.Name = "m_MainPaneBarButtonProperties";
			this.m_MainPaneBarButtonProperties.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_MainPaneBarButtonProperties_ItemClick);
			// 
			// m_MainPaneBarButtonSave
			// 
			this.m_MainPaneBarButtonSave.Caption = "Save Session Data Set";
			this.m_MainPaneBarButtonSave.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneBarButtonSave.Glyph")));
			this.m_MainPaneBarButtonSave.Hint = "Save data in the Fast Find Session Data Set into a file";
			this.m_MainPaneBarButtonSave.Id = 3;
			this.m_MainPaneBarButtonSave.Name = "m_MainPaneBarButtonSave";
			this.m_MainPaneBarButtonSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.onMainPaneBarButtonSave_ItemClick);
			// 
			// m_MainPaneFilterQueryBarButtonFilter
			// 
			this.m_MainPaneFilterQueryBarButtonFilter.Caption = "Filter";
			this.m_MainPaneFilterQueryBarButtonFilter.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneFilterQueryBarButtonFilter.Glyph")));
			this.m_MainPaneFilterQueryBarButtonFilter.Hint = "Open the Edit Filter dialog";
			this.m_MainPaneFilterQueryBarButtonFilter.Id = 13;
			this.m_MainPaneFilterQueryBarButtonFilter.Name = "m_MainPaneFilterQueryBarButtonFilter";
			this.m_MainPaneFilterQueryBarButtonFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mainPaneFilterQueryBarButtonFilter_ItemClick);
			// 
			// m_MainPaneFilterQueryBarButtonClearFilter
			// 
			this.m_MainPaneFilterQueryBarButtonClearFilter.Caption = "Clear Filter";
			this.m_MainPaneFilterQueryBarButtonClearFilter.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneFilterQueryBarButtonClearFilter.Glyph")));
			this.m_MainPaneFilterQueryBarButtonClearFilter.Hint = "Remove filtering from the Fast Find View";
			this.m_MainPaneFilterQueryBarButtonClearFilter.Id = 10;
			this.m_MainPaneFilterQueryBarButtonClearFilter.Name = "m_MainPaneFilterQueryBarButtonClearFilter";
			this.m_MainPaneFilterQueryBarButtonClearFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mainPaneFilterQueryBarButtonClear_ItemClick);
			// 
			// m_MainPaneFilterQueryBarButtonClearSort
			// 
			this.m_MainPaneFilterQueryBarButtonClearSort.Caption = "Clear Sort";
			this.m_MainPaneFilterQueryBarButtonClearSort.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneFilterQueryBarButtonClearSort.Glyph")));
			this.m_MainPaneFilterQueryBarButtonClearSort.Hint = "Remove sorting from the Fast Find View";
			this.m_MainPaneFilterQueryBarButtonClearSort.Id = 14;
			this.m_MainPaneFilterQueryBarButtonClearSort.Name = "m_MainPaneFilterQueryBarButtonClearSort";
			this.m_MainPaneFilterQueryBarButtonClearSort.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mainPaneFilterQueryBarButtonClearSort_ItemClick);
			// 
			// m_MainPaneFilterQueryBarButtonExport
			// 
			this.m_MainPaneFilterQueryBarButtonExport.Caption = "Create Report";
			this.m_MainPaneFilterQueryBarButtonExport.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneFilterQueryBarButtonExport.Glyph")));
			this.m_MainPaneFilterQueryBarButtonExport.Hint = "Launch the Report Viewer";
			this.m_MainPaneFilterQueryBarButtonExport.Id = 9;
			this.m_MainPaneFilterQueryBarButtonExport.Name = "m_MainPaneFilterQueryBarButtonExport";
			this.m_MainPaneFilterQueryBarButtonExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_MainPaneFilterQueryBarButtonExport_ItemClick);
			// 
			// m_MainPaneFilterQueryBarButtonViewProperties
			// 
			this.m_MainPaneFilterQueryBarButtonViewProperties.Caption = "View Properties";
			this.m_MainPaneFilterQueryBarButtonViewProperties.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneFilterQueryBarButtonViewProperties.Glyph")));
			this.m_MainPaneFilterQueryBarButtonViewProperties.Hint = "Open the Fast Find View properties dialog";
			this.m_MainPaneFilterQueryBarButtonViewProperties.Id = 12;
			this.m_MainPaneFilterQueryBarButtonViewProperties.Name = "m_MainPaneFilterQueryBarButtonViewProperties";
			this.m_MainPaneFilterQueryBarButtonViewProperties.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_MainPaneFilterQueryBarButtonViewProperties_ItemClick);
			// 
			// m_MainPaneFilterQueryBarButtonClose
			// 
			this.m_MainPaneFilterQueryBarButtonClose.Caption = "Remove View";
			this.m_MainPaneFilterQueryBarButtonClose.Glyph = ((System.Drawing.Image)(resources.GetObject("m_MainPaneFilterQueryBarButtonClose.Glyph")));
			this.m_MainPaneFilterQueryBarButtonClose.Hint = "Remove the Fast Find View";
			this.m_MainPaneFilterQueryBarButtonClose.Id = 11;
			this.m_MainPaneFilterQueryBarButtonClose.Name = "m_MainPaneFilterQueryBarButtonClose";
			this.m_MainPaneFilterQueryBarButtonClose.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_MainPaneFilterQueryBarButtonClose_ItemClick);
			// 
			// m_MainPaneStatusBar
			// 
			this.m_MainPaneStatusBar.BarName = "Custom 4";
			this.m_MainPaneStatusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.m_MainPaneStatusBar.DockCol = 0;
			this.m_MainPaneStatusBar.DockRow = 0;
			this.m_MainPaneStatusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.m_MainPaneStatusBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_MainPaneStatusBarStaticLoadStatus),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_MainPaneStatusBarStaticRecordCount)});
			this.m_MainPaneStatusBar.OptionsBar.AllowQuickCustomization = false;
			this.m_MainPaneStatusBar.OptionsBar.DrawDragBorder = false;
			this.m_MainPaneStatusBar.OptionsBar.UseWholeRow = true;
			this.m_MainPaneStatusBar.Text = "Custom 4";
			// 
			// m_MainPaneStatusBarStaticLoadStatus
			// 
			this.m_MainPaneStatusBarStaticLoadStatus.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_MainPaneStatusBarStaticLoadStatus.Caption = "[load status]";
			this.m_MainPaneStatusBarStaticLoadStatus.Id = 5;
			this.m_MainPaneStatusBarStaticLoadStatus.Name = "m_MainPaneStatusBarStaticLoadStatus";
			this.m_MainPaneStatusBarStaticLoadStatus.TextAlignment = System.Drawing.StringAlignment.Near;
			// 
			// m_MainPaneStatusBarStaticRecordCount
			// 
			this.m_MainPaneStatusBarStaticRecordCount.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
			this.m_MainPaneStatusBarStaticRecordCount.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_MainPaneStatusBarStaticRecordCount.Caption = "[record count]";
			this.m_MainPaneStatusBarStaticRecordCount.Id = 7;
			this.m_MainPaneStatusBarStaticRecordCount.Name = "m_MainPaneStatusBarStaticRecordCount";
			this.m_MainPaneStatusBarStaticRecordCount.TextAlignment = System.Drawing.StringAlignment.Near;
			// 
			// m_MainPaneTabControl
			// 
			this.m_MainPaneTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_MainPaneTabControl.Location = new System.Drawing.Point(0, 26);
			this.m_MainPaneTabControl.Name = "m_MainPaneTabControl";
			this.m_MainPaneTabControl.Size = new System.Drawing.Size(796, 429);
			this.m_MainPaneTabControl.TabIndex = 4;
			this.m_MainPaneTabControl.Text = "xtraTabControl1";
			// 
			// MainPane
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_MainPaneTabControl);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "MainPane";
			this.Size = new System.Drawing.Size(796, 477);
			((System.ComponentModel.ISupportInitialize)(this.m_MainPaneBarManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_MainPaneTabControl)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
