/*
 * Serves as the shared model behind the managed UI and mirrors the platform's measurement sets and
 * filter queries into local collections keyed by integer handle. Initialize must run first: it
 * loads the type libraries and builds the event sink and retrieval parameters.
 * CreateControl("MainControl") then builds the main pane. Only once that pane's handle exists does
 * the model subscribe the sink and load the default directory, parameters and both handle lists.
 * Every platform call is wrapped so that a failure goes to ShowErrorMessage and the caller gets a
 * fallback value such as -1, 0 or an error status instead of an exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.InteropServices.Expando;
using System.Windows.Forms;
using Agilent.N2X.Common;
using Agilent.N2X.ManagedInterop;
using Agilent.N2X.Utility;
using Agilent.N2X.MeasurementAnalysis.Hsw;
using DevExpress.XtraGrid.Columns;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>
    /// This class serves as localized domain model for all the managed UI controls. All
    /// the managed UI controls defined in this instrument application share the same 
    /// Model data object. The model interfaces with the platform through AgtHsw object.
    /// It is important to define this Model as IManagedSubsystem, which allows the 
    /// instrument application to be notified about measurement start event through
    /// ITestController interface.
    /// </summary>
    public class MeasurementAnalysisModel : ModelBase, IManagedSubsystem
    {
        /// <summary>
        /// Local mirror of the platform's measurement-set handles, rebuilt by diffing in
        /// MeasurementSetListChanged rather than being replaced.
        /// </summary>
        MeasurementSetCollection m_MeasurementSets = new MeasurementSetCollection();
        /// <summary>
        /// Local mirror of the platform's filter-query handles, kept in step by
        /// FilterQueryListChanged, which also raises per-item add and remove notifications.
        /// </summary>
        FilterQueryCollection m_FilterQueries = new FilterQueryCollection();
        bool m_UseSimulatedData = false;
        /// <summary>
        /// Stays empty until loadModel reads it from the platform after the main pane's handle is
        /// created.
        /// </summary>
        string m_DefaultDirectory = "";
        string m_HelpDirectory = "";

        /// <summary>
        /// Null until Initialize runs, so InitialDirectory-style reads of DataRetrievalParameters
        /// before that return null.
        /// </summary>
        DataRetrievalParameters m_DataRetrievalParameters;

        /// <summary>
        /// Created in Initialize but only subscribed to the platform once the main pane's handle
        /// exists, and unsubscribed when that handle is destroyed.
        /// </summary>
        HostEventSink m_EventSink;
        /// <summary>
        /// Null until CreateControl is asked for "MainControl"; ShowPleaseWaitDialog and the
        /// first-tab selection both dereference it.
        /// </summary>
        MainPane m_MainPane;

        System.Runtime.InteropServices.ComTypes.ITypeLib hswTypeLib;
        System.Runtime.InteropServices.ComTypes.ITypeLib commonTypeLib;
        /// <summary>
        /// Non-null exactly while the please-wait dialog is open, which is what makes repeated show
        /// or hide requests harmless.
        /// </summary>
        PleaseWaitDialog m_PleaseWaitDialog;

        /// <summary>
        /// Each of these interface properties calls the base class's AgtSystem on every access;
        /// nothing is cached in this class.
        /// </summary>
        public Agilent.N2X.Interop.Platform.SessionPlatform.IAgtTestSession AgtTestSession
        {
            get { return AgtSystem<Agilent.N2X.Interop.Platform.SessionPlatform.IAgtTestSession>(); }
        }

        public Agilent.N2X.Interop.AgtSession.IAgtTestController AgtTestController
        {
            get { return AgtSystem<Agilent.N2X.Interop.AgtSession.IAgtTestController>(); }
        }

        public Agilent.N2X.Interop.Platform.SessionPlatform.IAgtPortSelector AgtPortSelector
        {
            get { return AgtSystem<Agilent.N2X.Interop.Platform.SessionPlatform.IAgtPortSelector>(); }
        }

        public Agilent.N2X.MeasurementAnalysis.API.IIntMeasurementAnalysisSystem AgtIntMeasurementAnalysisSystem
        {
            get { return AgtSystem<Agilent.N2X.MeasurementAnalysis.API.IIntMeasurementAnalysisSystem>(); }
        }

        public Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindViewList AgtFilterQueryList
        {
            get { return AgtSystem<Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindViewList>(); }
        }

        public Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindView AgtFilterQuery
        {
            get { return AgtSystem<Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindView>(); }
        }

        public Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindDataSetList AgtMeasurementSetList
        {
            get { return AgtSystem<Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindDataSetList>(); }
        }

        public Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindDataSet AgtMeasurementSet
        {
            get { return AgtSystem<Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindDataSet>(); }
        }

        public Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindEndOfTestControl AgtMeasurementAnalysisEndOfTestControl
        {
            get { return AgtSystem<Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindEndOfTestControl>(); }
        }
        public Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindControl AgtMeasurementAnalysisControl
        {
            get { return AgtSystem<Agilent.N2X.MeasurementAnalysis.API.IAgtFastFindControl>(); }
        }

        public MeasurementSetCollection MeasurementSets
        {
            get { return m_MeasurementSets; }
        }

        public FilterQueryCollection FilterQueries
        {
            get { return m_FilterQueries; }
        }
        
        /// <summary>
        /// When true, LoadEndOfTestData and CancelEndOfTestData skip the platform entirely and
        /// GetDataRetrievalStatus reports completion at 100 percent.
        /// </summary>
        public bool UseSimulatedData
        {
            get { return m_UseSimulatedData; } 
            set { m_UseSimulatedData = value; }
        }

        /// <summary>
        /// Backslash-separated path read in loadModel; empty if the pane was never created or the
        /// platform call failed.
        /// </summary>
        public string InitialDirectory
        {
            get { return m_DefaultDirectory; }
        }

        /// <summary>
        /// Empty when GetHelpDirectory threw during Initialize.
        /// </summary>
        public string HelpDirectory
        {
            get { return m_HelpDirectory; }
        }

        public DataRetrievalParameters DataRetrievalParameters
        {
            get { return m_DataRetrievalParameters; }
        }

        /// <summary>
        /// The base class is initialized first so that the AgtSystem lookups used below and in the
        /// sink have a session to work from.
        /// </summary>
        public override void Initialize(Agilent.N2X.ManagedInterop.ITestSession testSession)
        {
            base.Initialize(testSession);
            // Use this DLL to get type lib reference: AgtCommon.dll
            String strAssemblyName = typeof(ModelBase).Assembly.GetName().Name;
            // The assembly that defines ModelBase is used to locate the common type library.
            commonTypeLib = InteropUtililty.LoadTypeLibForAssembly(strAssemblyName);

            // Next get the Hsw type lib from HswModule.dll
            String strHswAssemblyName = typeof(Agilent.N2X.MeasurementAnalysis.API.AgtFilterQuery).Assembly.GetName().Name;
            hswTypeLib = InteropUtililty.LoadTypeLibForAssembly(strHswAssemblyName);
            
        // Both objects receive this model, so they must be built after base initialization and
        // before any platform events can arrive.
        m_EventSink = new HostEventSink(this);
        m_DataRetrievalParameters = new DataRetrievalParameters(this);

        // Get the help file.
        try
        {
            // A failure here is shown to the user but does not abort initialization; the help
            // directory simply stays empty.
            m_HelpDirectory = this.AgtIntMeasurementAnalysisSystem.GetHelpDirectory();
        }
        catch (System.Exception ex)
        {
            this.ShowErrorMessage(ex);
        }
        }
        
        public void Close()
        {
        }

        /// <summary>
        /// Only the exact, case-sensitive name "MainControl" is recognized; any other name yields
        /// null. Each matching call builds a new pane and replaces m_MainPane.
        /// </summary>
        public override Control CreateControl(string controlName)
        {
            if (controlName == "MainControl")
            {
                m_MainPane = new MainPane(this);
                m_MainPane.HandleCreated +=new System.EventHandler(mainPane_HandleCreated);
                m_MainPane.HandleDestroyed +=new System.EventHandler(mainPane_HandleDestroyed);
                return m_MainPane;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The sink is given the pane before Subscribe, and loadModel runs only after subscription,
        /// as loadModel's own note requires. If the handle is recreated, this runs again and the
        /// whole model is reloaded.
        /// </summary>
        void mainPane_HandleCreated(object sender, System.EventArgs e)
        {
            m_EventSink.setMainControl(m_MainPane);
            AgtIntMeasurementAnalysisSystem.Subscribe(m_EventSink);
            loadModel();
        }

        /// <summary>
        /// Pairs with the Subscribe in mainPane_HandleCreated so the sink stops receiving platform
        /// events once the pane is gone.
        /// </summary>
        void mainPane_HandleDestroyed(object sender, System.EventArgs e)
        {
            AgtIntMeasurementAnalysisSystem.Unsubscribe(m_EventSink);
        }

        /// <summary>
        /// All steps share one try block, so if reading the default directory throws, the
        /// parameters and both lists are left unrefreshed.
        /// </summary>
        void loadModel()
        {
            try
            {
                // Note the following call must occur after the m_EventSink is set.
                m_DefaultDirectory = AgtMeasurementSet.GetDefaultDirectory();
                // For example "C:/data/sets" becomes "C:\data\sets"; a path already using
                // backslashes is unchanged.
                m_DefaultDirectory = m_DefaultDirectory.Replace("/" ,@"\"); // In case the directory comes with the forward slashes.
                // Force an update get the latest from the nlyzr.
                m_DataRetrievalParameters.RefreshDataRetrievalParameters();        
                // Force the tree view to update.
                MeasurementSetListChanged();
                FilterQueryListChanged();
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Used by every wrapped platform call in this class as the single place where failures
        /// surface to the user.
        /// </summary>
        public void ShowErrorMessage(System.Exception ex)
        {
            // If the error is a CommontError.InvalidHandle, then just return without displaying the
            // error to the user. This error will not be displayed, because it will always appear
            // on instrument reset when all open objects are closed.
            if (ex.GetType() == typeof(InvalidHandleException))
                return;

            // The type check above is exact, so only InvalidHandleException itself is suppressed,
            // not types derived from it; a COM error carrying the invalid-handle HRESULT is
            // suppressed here as well.
            COMException ce = ex as COMException;

            if (ce != null && ce.ErrorCode == CustomHResultList.InvalidHandleError)
                return;
 
            // Any other error is shown in a modal message box with an OK button, blocking the
            // calling thread until dismissed.
            DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, "N2X Fast Find Error", MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public delegate void ShowPleaseWaitDialogInvoker(bool show);

        public void ShowPleaseWaitDialog(bool show)
        {
            // Invoke runs the real work on the pane's UI thread and blocks until it finishes, so
            // this can be called from a worker thread but needs the pane to have been created.
            m_MainPane.Invoke(new ShowPleaseWaitDialogInvoker(ShowPleaseWaitDialogInternal), new Object[]{show});
        }

        /// <summary>
        /// Showing while the dialog is already open, or hiding when none is open, does nothing.
        /// Hiding re-enables the pane before closing the dialog.
        /// </summary>
        private void ShowPleaseWaitDialogInternal(bool show)
        {
            if (show == true)
            {
                if (m_PleaseWaitDialog == null)
                {
                    m_PleaseWaitDialog = new PleaseWaitDialog();
                    m_PleaseWaitDialog.Show(m_MainPane);
                    // Disable the entire application.
                    m_MainPane.Cursor = Cursors.WaitCursor;
                    m_MainPane.Enabled = false;    
                }
            }
            else
            {
                if (m_PleaseWaitDialog != null)
                {
                    // Enable the entire application.
                    m_MainPane.Enabled = true;
                    m_MainPane.Cursor = Cursors.Default;
                    m_PleaseWaitDialog.Close();
                    m_PleaseWaitDialog = null;
                }
            }
        }

        internal void Save(string filename)
        {
            try
            {
                // Only the session measurement set is saved, identified by its platform handle.
                AgtMeasurementSet.Save(MeasurementSets.SessionMeasurementSet.Handle, filename);
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Returns whatever OpenFastFindDataSetFile returns, or -1 after the error has been shown.
        /// The local collection is not updated here and relies on a later
        /// MeasurementSetListChanged.
        /// </summary>
        internal int Open(string filename)
        {
            try
            {
                return AgtMeasurementSetList.OpenFastFindDataSetFile(filename);
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
                return -1;
            }
        }

        public void LoadEndOfTestData()
        {
            try
            {
                if (UseSimulatedData == false)
                {
                AgtMeasurementAnalysisEndOfTestControl.RetrieveData();
                }
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        internal void CancelEndOfTestData()
        {
            try
            {
                if (UseSimulatedData == false)
                {
                AgtMeasurementAnalysisEndOfTestControl.CancelDataRetrieval();
                }
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Every path assigns all three out values: simulated data reports DONE with an empty
        /// message and 100 percent, and a failure reports ERROR with 0 percent.
        /// </summary>
        public void GetDataRetrievalStatus(out Agilent.N2X.MeasurementAnalysis.API.AGT_DATA_RETRIEVAL status,
                                                        out string message,
                                                        out int percentComplete)
        {
            try
            {
                if (UseSimulatedData == true)
                {
                    // Set to the completed status.
                    status = Agilent.N2X.MeasurementAnalysis.API.AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_DONE;
                    message = "";
                    percentComplete = 100;
                }
                else
                {
                    AgtMeasurementAnalysisEndOfTestControl.GetDataRetrievalStatus(out status, out message, out percentComplete);
                }
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
                status = Agilent.N2X.MeasurementAnalysis.API.AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_ERROR;
                message = "";
                percentComplete = 0;
            }
        }

        /// <summary>
        /// Returns the platform's result or -1 on failure; the new query only appears in
        /// FilterQueries when FilterQueryListChanged next runs.
        /// </summary>
        public int AddFilterQuery()
        {
            try
            {
                return AgtFilterQueryList.Add();
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
                return -1;
            }
        }

        public void RemoveFilterQuery(FilterQuery filterQuery)
        {
            try
            {
                AgtFilterQueryList.Remove(filterQuery.Handle);
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        public void ExportFilterQuery(FilterQuery filterQuery, Agilent.N2X.MeasurementAnalysis.API.AGT_EXPORT_FORMAT format, string filename)
        {
            try
            {
                AgtFilterQuery.Export(filterQuery.Handle, format, filename);
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// The data set is set before the measurement type; if the first call throws, the type is
        /// never set.
        /// </summary>
        public void SetFilterQueryDataSource(int filterQueryHandle, int measurementSetHandle, Agilent.N2X.MeasurementAnalysis.API.AGT_MEASUREMENT_TYPE type)
        {
            try
            {
                AgtFilterQuery.SetFastFindDataSet(filterQueryHandle, measurementSetHandle);
                AgtFilterQuery.SetMeasurementType(filterQueryHandle, type);
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        public void FilterQueryClearFilter(FilterQuery filterQuery)
        {
            try
            {
                AgtFilterQuery.ClearFilter(filterQuery.Handle);
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        public void FilterQueryClearSort(FilterQuery filterQuery)
        {
            try
            {
                AgtFilterQuery.ClearSort(filterQuery.Handle);
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// A failure returns 0, which callers cannot tell apart from a query with no rows.
        /// </summary>
        public int FilterQueryNumberOfUnfilteredRows(FilterQuery filterQuery)
        {
            try
            {
                return AgtFilterQuery.GetUnfilteredNumberOfRows(filterQuery.Handle);
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
                return 0;
            }
        }

        /// <summary>
        /// Diffs the platform's handle list against the local collection. With local {1, 2} and
        /// platform {2, 3}, set 3 is added, set 1 is removed and set 2 keeps its existing object.
        /// The change event fires once afterwards even when nothing differed.
        /// </summary>
        internal void MeasurementSetListChanged()
        {
            try
            {
                int[] handles = AgtMeasurementSetList.ListHandles();

                List<int> handlesToAdd = new List<int>();
                foreach (int handle in handles)
                {
                    // If the handle is not in the MeasurementSet collection, it
                    // needs to be added.
                    if (!MeasurementSets.ContainsHandle(handle))
                    {
                        handlesToAdd.Add(handle);
                    }
                }

                // All handles that are not in the new handle list must be removed. It is not
                // possible to change the collection while enumerating, so compute a list of MeasurementSets
                // handles to remove first.
                List<MeasurementSet> measurementSetsToRemove = new List<MeasurementSet>();
                foreach (MeasurementSet measurementSet in MeasurementSets)
                {
                    // Check this handle is still in the list, if it is not in the list, then it
                    // must be removed.
                    if (Array.Exists(handles, delegate(int handle) { return handle == measurementSet.Handle; }) == false)
                    {
                        measurementSetsToRemove.Add(measurementSet);
                    }
                }

                // Removals are applied before additions, and only after enumeration has ended.
                foreach (MeasurementSet measurementSet in measurementSetsToRemove)
                {
                    MeasurementSets.Remove(measurementSet);
                }

                // Add the new measurement sets.
                foreach (int handle in handlesToAdd)
                {
                    MeasurementSets.Add(new MeasurementSet(this, handle));
                }
                

                // Notify the interested parties, the list of measurement sets has changed.
                if (MeasurementSetListChangedEvent != null)
                    MeasurementSetListChangedEvent(this, new System.EventArgs());
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Uses the same diff as MeasurementSetListChanged, but raises one
        /// FilterQueryListChangedEvent per removed or added query instead of a single list event.
        /// </summary>
        internal void FilterQueryListChanged()
        {
            try
            {
                // With an empty local collection and platform handles {5, 6}, both handles are
                // added, so the count check below passes and the first tab is selected.
                int[] handles = AgtFilterQueryList.ListHandles();

                List<int> handlesToAdd = new List<int>();
                foreach (int handle in handles)
                {
                    // If the handle is not in the filter query collection, it
                    // needs to be added.
                    if (!FilterQueries.ContainsHandle(handle))
                    {
                        handlesToAdd.Add(handle);
                    }
                }

                // All handles that are not in the new handle list must be removed. It is not
                // possible to change the collection while enumerating, so compute a list of filter queries
                // handles to remove first.
                List<FilterQuery> filterQueriesToRemove = new List<FilterQuery>();
                foreach (FilterQuery filterQuery in FilterQueries)
                {
                    if (Array.Exists(handles, delegate(int handle) { return handle == filterQuery.Handle; }) == false)
                    {
                        filterQueriesToRemove.Add(filterQuery);
                    }
                }

                foreach (FilterQuery filterQuery in filterQueriesToRemove)
                {
                    FilterQueries.Remove(filterQuery);
                    // Subscribers get each removed query after it has already left FilterQueries.
                    notifyFilterQueryListChanged(Agilent.N2X.MeasurementAnalysis.API.EventType.FilterQueryRemoved, filterQuery);
                }

                // Add the new filter queries.
                foreach (int handle in handlesToAdd)
                {
                    FilterQuery filterQuery = new FilterQuery(this, handle);
                    FilterQueries.Add(filterQuery);
                    // The notification follows the Add, so subscribers can already find the new
                    // query in FilterQueries.
                    notifyFilterQueryListChanged(Agilent.N2X.MeasurementAnalysis.API.EventType.FilterQueryAdded, filterQuery);
                }
                
                // Runs only when every filter query the platform reports was added by this pass,
                // as on the initial load. The first tab is selected only then, so a later add or
                // remove does not move the user off the tab they are on.
                if (handles.Length == handlesToAdd.Count && handlesToAdd.Count > 0)
                {
                    m_MainPane.SelectFirstTab();
                }
            }
            catch (System.Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Carries the kind of change and the affected query rather than a sender and EventArgs.
        /// </summary>
        public delegate void FilterQueryListChangedEventHandler(Agilent.N2X.MeasurementAnalysis.API.EventType eventType,
                                                                                                FilterQuery filterQuery);


        // Events raised by the model.
        public event DataRetrievalEventHandler DataRetrievalStarted;
        /// <summary>
        /// Raised by OnDataRetrievalProgress with the description and percentage it is given.
        /// </summary>
        public event DataRetrievalEventHandler DataRetrievalProgress;
        /// <summary>
        /// Raised by OnDataRetrievalComplete with whatever final status is passed in.
        /// </summary>
        public event DataRetrievalEventHandler DataRetrievalComplete;
        /// <summary>
        /// Always reports IN_PROGRESS at 0 percent. Handlers run synchronously on the calling
        /// thread.
        /// </summary>
        internal void OnDataRetrievalStarted(string description)
        {
            if (DataRetrievalStarted != null)
                DataRetrievalStarted(this, new  Agilent.N2X.MeasurementAnalysis.API.DataRetrievalEventArgs(Agilent.N2X.MeasurementAnalysis.API.AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_IN_PROGRESS, description, 0));
        }

        /// <summary>
        /// Always reports IN_PROGRESS; the percentage is passed through unchanged.
        /// </summary>
        internal void OnDataRetrievalProgress(string description, int percent)
        {
            if (DataRetrievalProgress != null)
                DataRetrievalProgress(this, new  Agilent.N2X.MeasurementAnalysis.API.DataRetrievalEventArgs(Agilent.N2X.MeasurementAnalysis.API.AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_IN_PROGRESS, description, percent));
        }

        /// <summary>
        /// Unlike the other two raisers, the status is supplied by the caller, so it may be DONE,
        /// ERROR or another value.
        /// </summary>
        internal void OnDataRetrievalComplete(Agilent.N2X.MeasurementAnalysis.API.AGT_DATA_RETRIEVAL status, string description, int percent)
        {
            if (DataRetrievalComplete != null)
                DataRetrievalComplete(this, new Agilent.N2X.MeasurementAnalysis.API.DataRetrievalEventArgs(status, description, percent));
        }

        /// <summary>
        /// Rereads the parameters from the platform; this needs Initialize to have created
        /// m_DataRetrievalParameters.
        /// </summary>
        public void DataRetrievalParametersChanged()
        {
            m_DataRetrievalParameters.RefreshDataRetrievalParameters();
        }

        internal void NamedFiltersChanged()
        {

        }
        /// <summary>
        /// These per-query handlers look the query up by handle and forward the change to it; an
        /// unknown handle is silently ignored, including one removed locally before its event
        /// arrives.
        /// </summary>
        internal void FilterQueryParametersChanged(int filterQueryHandle)
        {
            FilterQuery filterQuery = FilterQueries.GetObject(filterQueryHandle);
            if (filterQuery != null)
            {
                filterQuery.ParametersChanged();
            }
        }

        internal void FilterQueryFilterChanged(int filterQueryHandle)
        {
            FilterQuery filterQuery = FilterQueries.GetObject(filterQueryHandle);
            if (filterQuery != null)
            {
                filterQuery.FilterChanged();
            }
        }

        internal void FilterQuerySortChanged(int filterQueryHandle)
        {
            FilterQuery filterQuery = FilterQueries.GetObject(filterQueryHandle);
            if (filterQuery != null)
            {
                filterQuery.SortChanged();
            }
        }

        internal void FilterQuerySchemaChanged(int filterQueryHandle)
        {
            FilterQuery filterQuery = FilterQueries.GetObject(filterQueryHandle);
            if (filterQuery != null)
            {
                filterQuery.SchemaChanged();
            }
        }

        /// <summary>
        /// Forwards only when the handle is still in FilterQueries; a null lookup means no call is
        /// made.
        /// </summary>
        internal void FilterQueryDataChanged(int filterQueryHandle)
        {
            FilterQuery filterQuery = FilterQueries.GetObject(filterQueryHandle);
            if (filterQuery != null)
            {
                filterQuery.DataChanged();
            }
        }

        // Notification to interested parities that a filter query has changed.
        public event FilterQueryListChangedEventHandler FilterQueryListChangedEvent;
        /// <summary>
        /// Skips the call when there are no subscribers.
        /// </summary>
        void notifyFilterQueryListChanged(Agilent.N2X.MeasurementAnalysis.API.EventType eventType, FilterQuery filterQuery)
        {
            if (FilterQueryListChangedEvent != null)
                FilterQueryListChangedEvent(eventType, filterQuery);
        }

        // Notification to interested parities that a measurement set has changed.
        public event System.EventHandler MeasurementSetListChangedEvent;
    }

    /// <summary>
    /// Signature shared by the three data-retrieval events raised by the model.
    /// </summary>
    public delegate void DataRetrievalEventHandler(object sender, Agilent.N2X.MeasurementAnalysis.API.DataRetrievalEventArgs args);
}
