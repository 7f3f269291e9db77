/*
 * Search screen: a new simple or advanced search clears the old result and runs m_searchRequest on
 * a SearchWorker, and the completion callback posts BindResult to the UI thread, which lists one
 * entry per result type with its total. Picking an entry rebuilds the shared m_resultData table
 * and the grid columns for that type's current page. The page navigator changes that bucket's
 * PageNumber and reruns the same request with m_isPageNavigation set, so BindResult replaces only
 * that bucket. The View and Find buttons, and double-clicks, open or locate the focused row by its
 * type. Email results also feed a preview pane through a DownloadWorker.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;
using log4net;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.IO;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Framework.Email.Preview.EventArgs;
using PELDEBEX.Client.Framework.Email.Editor.EventArgs;
using PELDEBEX.Client.Framework.Email.Action.EventArgs;
using PELDEBEX.Client.Framework.Calendar.Editor.EventArgs;
using PELDEBEX.Client.Framework.Recording.Viewer.EventArgs;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Fax;
using PELDEBEX.ServerCluster.Recording;
using PELDEBEX.ServerCluster.Opportunity;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Library.CommonLibrary;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Entity.EntityDetail.EventArgs;
using PELDEBEX.Client.Framework.Generic;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Framework.Main.Shell.EventArgs;
using PELDEBEX.Client.Framework.Main.Shell.Types;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Client.Framework.Phone.Action.EventArgs;
using PELDEBEX.Client.Icon;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Access.Proxy;

namespace PELDEBEX.Client.Search.Main
{
    [Module("Search.Modules.SearchManager")]
    public sealed partial class ctrlMain : BaseUserControl
    {
        /// <summary>
        /// Number of pages the PrevPage and NextPage buttons jump, clamped to the first and last
        /// page. With 10 pages, NextPage from page index 2 goes to 7, and from 7 it goes to 9
        /// because 12 is not below 10.
        /// </summary>
        private const int PageIncrement = 5;
        /// <summary>
        /// One logger shared by all instances, named after the declaring type.
        /// </summary>
        private static readonly ILog m_logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // Delegate used to marshal the search result back to the UI thread.
        private delegate void BindResultDelegate(ServerCluster.Search.SearchResponse ret);

        #region Private members

        // Private members
        private SearchWorker m_searchWorker;
        /// <summary>
        /// The last request issued by a new search. Paging reruns it, GetDataTable and
        /// GetGridColumns read its FieldNames, and GetEmailSearchTerms reads its keywords or
        /// conditions.
        /// </summary>
        private SearchRequest m_searchRequest;
        /// <summary>
        /// The full response of the last new search. Paging does not replace it; BindResult swaps
        /// in only the current type's entry.
        /// </summary>
        private SearchResponse m_searchResponse;
        /// <summary>
        /// Set true just before a paging run and cleared by BindResult, which uses it to choose
        /// between patching one bucket and replacing the whole response. New searches set it false
        /// before running.
        /// </summary>
        private bool m_isPageNavigation = false;
        /// <summary>
        /// Created on the first completed search and reused for every later BeginInvoke.
        /// </summary>
        private BindResultDelegate m_bindResult;
        /// <summary>
        /// The bucket bound to the grid. The page navigator writes its PageNumber directly before
        /// rerunning the search.
        /// </summary>
        private SearchResult m_searchResult;
        /// <summary>
        /// Page count computed in UpdatePageNavigator. The Last and NextPage buttons use it as the
        /// upper bound.
        /// </summary>
        private int m_numPages;
        /// <summary>
        /// Preview module created on first use by ShowViewer when an email bucket is shown. While
        /// it is null, m_lvwList_LostFocus does nothing.
        /// </summary>
        private IModule m_modEmailPreview = null;
        private delegate void CompleteDelegate(bool ifSuccessful, NewEmailEventArgs ret);
        private delegate void ExceptionDelegate(string message);
        /// <summary>
        /// Cached delegates used to marshal preview-worker completion and errors onto the UI
        /// thread. Each is created on first need.
        /// </summary>
        private CompleteDelegate m_completeDlg;
        private ExceptionDelegate m_exceptionDlg;
        /// <summary>
        /// The grid row most recently handed to the preview download.
        /// </summary>
        private DataRow m_focusedRow = null;

        /// <summary>
        /// Created on demand by Preview and set back to null when a download completes, so the next
        /// preview after a completion starts with a new worker.
        /// </summary>
        private DownloadWorker m_previewWorker = null;

        #endregion

        /// <summary>
        /// The search worker's callbacks are wired before any control setup. InitControls runs
        /// before InitEvents, so the initial enabling and binding happen before any handler is
        /// attached.
        /// </summary>
        public ctrlMain()
        {
            InitializeComponent();

            // Create the search worker
            m_searchWorker = new SearchWorker();
            // WorkerCompleted posts the binding to the UI thread. WorkerException shows its dialog
            // from whatever thread raises it.
            m_searchWorker.WorkerCompleted += m_searchWorker_WorkerCompleted;
            m_searchWorker.WorkerException += m_searchWorker_WorkerException;

            // Initialize all the controls, events and handlers
            InitControls();
            InitEvents();
            RegisterHandlers();
        }

        #region Initialization

        /// <summary>
        ///    Initialize all the controls
        /// </summary>
        private void InitControls()
        {
            // Layout is suspended for the whole setup and resumed at the end, so the control
            // changes below are laid out once.
            SuspendLayout();

            // Set the image list
            m_lvwResultTypes.ImageList = ControlIconList.ImageList;

            // Disable controls
            m_cmdFind.Enabled = false;
            // View, Find and Bulk Email start disabled. They are enabled later by the focused-row
            // and selection handlers.
            m_cmdView.Enabled = false;
            m_cmdBulkEmail.Enabled = false;
            m_cmdBulkEmail.ImageList = ControlIconList.ImageList;
            m_cmdBulkEmail.ImageIndex = ControlIconList.BulkEmail;
            // This table stays the grid's data source for the control's lifetime. Searches and
            // selections clear and refill its rows and columns in place instead of assigning a new
            // table.
            m_resultData = new DataTable();
            m_gridResults.DataSource = m_resultData;

            // The navigator stays disabled until a result type is selected.
            m_ctrlPageNavigator.Enabled = false;

            // m_searchResult is still null here, so ShowViewer takes its else branch and hides the
            // viewer panel and splitter.
            ShowViewer();

            ResumeLayout();
        }

        // Initialize all the event client
        private void InitEvents()
        {
            m_cmdView.Click += m_cmdView_Click;
            m_cmdFind.Click += m_cmdFind_Click;
            m_cmdBulkEmail.Click += new System.EventHandler(m_cmdBulkEmail_Click);

            // Every selection change in the type list rebuilds the table and grid for that type.
            m_lvwResultTypes.SelectedIndexChanged += m_lvwResultTypes_SelectedIndexChanged;
            // A focus change toggles View and Find and, for email results, starts a preview
            // download.
            m_gridView.FocusedRowChanged += m_gridView_FocusedRowChanged;
            m_gridView.DoubleClick += m_gridView_DoubleClick;
            m_ctrlPageNavigator.ButtonClick += m_ctrlPageNavigator_ButtonClick;

            // The Designer Dispose unsubscribes this handler when the control is disposed.
            LanguageService.OnLanguageChanged += LanguageService_OnLanguageChanged;
        }

        /// <summary>
        /// Sends every row currently in m_resultData (the page being shown) to the email action
        /// module as one bulk message. A Contact bucket maps to the Contact entity type; any other
        /// type maps to CompanyContact. The button is enabled only for those two types.
        /// </summary>
        private void m_cmdBulkEmail_Click(object sender, System.EventArgs e)
        {
            if (m_resultData == null || m_resultData.Rows == null) return;
            // The cast assumes an item is selected. The button is enabled only while one is.
            ResultType type = TypeHelper.Convert(((ImageListBoxItem)m_lvwResultTypes.SelectedItem).Value).Type;
            EntityType entityType = (type == ResultType.Contact) ? EntityType.Contact : EntityType.CompanyContact;
            IList<IEntityItem> list = new List<IEntityItem>();
            foreach (DataRow row in m_resultData.Rows)
            {
                // The Id column is filled with each result's Guid in GetDataTable.
                Guid id = (Guid)row["Id"];
                IEntityItem item =
                    Access.Cache.Shared.CommonDB.GetEntityItem(new EntityBase(entityType, id));
                // Rows the shared cache cannot resolve are skipped, so the list can be shorter
                // than the row count. An empty array is still passed on.
                if (item != null)
                    list.Add(item);
            }
            IEntityItem[] items = list.ToArray();
            Actions.PerformAction("Email.Action.Modules.EmailAction", "Email.Action.SupportedKeys.SendBulkEmail",
                Client.Global.Global.FrmMain, new MultiEntityArgs(items));
        }

        /// <summary>
        /// Registers three action keys that the framework routes to the handlers below. The
        /// entity-name event is added on the default module here and removed in DisposeModule and
        /// in Dispose.
        /// </summary>
        public override void RegisterHandlers()
        {
            AddSupportedAction("Search.Supportedkeys.Search", OnSearch);
            AddSupportedAction("Search.Supportedkeys.SearchOptions", OnSearchOptions);
            AddSupportedAction("Search.Supportedkeys.SearchAdvanced", OnSearchAdvanced);

            PELDEBEX.Client.Framework.ModuleInfoCollection.DefaultModule.AddSupportedEvent("Default.EventKeys.EntityNameChanged", new PELDEBEX.Client.Framework.EventModuleHandler(OnEntityNameChanged));
        }

        #endregion

        #region Event Handlers

        // Search button clicked
        private EventArgs OnSearch(string key, object sender, EventArgs e)
        {
            // The cast is outside the try, so only failures from the reset, request building and
            // Run reach the dialog below.
            var eArgs = (SearchRequestArgs) e;

            try
            {
                // Cleared so BindResult treats the coming response as a new full result, not a
                // page of the old one.
                m_isPageNavigation = false;

                // Clears the old buckets, table and buttons before running, so a failed search
                // leaves an empty screen rather than stale results. The request joins the keywords
                // with And and takes its options from the shared SearchConfig.SearchOptions. Its
                // result arrives through m_searchWorker_WorkerCompleted or
                // m_searchWorker_WorkerException.
                ResetResult();

                // Create the search message
                m_searchRequest = new SearchRequest
                                      {
                                          SimpleSearch = new SimpleSearch
                                                             {
                                                                 SearchString = eArgs.SearchString,
                                                                 Operator = BinaryOperator.And
                                                             },
                                          SearchOptions = SearchConfig.SearchOptions
                                      };

                // Call the performSearch method (validate also happens in performSearch)
                m_searchWorker.Run(m_searchRequest, true, true, Client.Global.Global.FrmMain);
            }
            catch (Exception ex)
            {
                // Handle exception
                m_logger.Error("Exception calling search!", ex);
                // The text is the localized "Dialog.Search.2" prefix followed by the exception
                // text. All four search error paths in this class build it the same way.
                string str = String.Format("{0} {1}",
                    Language.LanguageService.GetString("Dialog.Search.2"),
                    ex.Message);
                string strCaption = Language.LanguageService.GetString("Dialog.Search.1");
                PELDEBEXMessageBox.Show(str, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            // Framework action handlers return EventArgs. This one has no reply, so it returns
            // null.
            return null;
        }

        // Search options button clicked
        private EventArgs OnSearchOptions(string key, object sender, EventArgs e)
        {
            IModule module = ModuleInfoCollection.InstanceOf()["Search.Modules.SearchOptions"].CreateModule();
            // The options dialog is modal over the main window and is disposed as soon as it
            // closes.
            using (frmSearchOptions frmSearchOptions = new frmSearchOptions())
            {
                frmSearchOptions.ShowDialog(Client.Global.Global.FrmMain);
            }
            return null;
        }

        /// <summary>
        /// Runs an advanced search only when the dialog closes with OK. Cancel leaves the previous
        /// results untouched. The request carries the dialog's Conditions instead of a
        /// SimpleSearch, which is what GetEmailSearchTerms checks through IsAdvancedSearch.
        /// </summary>
        private EventArgs OnSearchAdvanced(string key, object sender, EventArgs e)
        {
            // Call new search form
            using (FrmSearchAdvanced frmSearch = new FrmSearchAdvanced())
            {
                if (frmSearch.ShowDialog(Client.Global.Global.FrmMain) == DialogResult.OK)
                {
                    try
                    {
                        // As in OnSearch, the paging flag is cleared and the old result reset
                        // before the new request is built and run.
                        m_isPageNavigation = false;

                        ResetResult();

                        m_searchRequest = new SearchRequest
                        {
                            AdvancedSearch = new AdvancedSearch
                            {
                                Conditions = frmSearch.Conditions
                            },
                            SearchOptions = SearchConfig.SearchOptions
                        };


                        m_searchWorker.Run(m_searchRequest, true, true, Client.Global.Global.FrmMain);
                    }
                    catch (Exception ex)
                    {
                        // Handle exception
                        m_logger.Error("Exception calling search!", ex);
                        string str = String.Format("{0} {1}",
                                                    Language.LanguageService.GetString("Dialog.Search.2"),
                                                    ex.Message);
                        string strCaption = Language.LanguageService.GetString("Dialog.Search.1");
                        PELDEBEXMessageBox.Show(str, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                }
            }
            return null;
        }

        #region Search result callback

        /// <summary>
        /// Reports a failure raised by the search worker. It logs the failure and shows the same
        /// localized dialog as the synchronous error paths.
        /// </summary>
        private void m_searchWorker_WorkerException(object sender, Exception ex)
        {
            // Handle exception
            m_logger.Error("Exception calling search!", ex);
            string str = String.Format("{0} {1}",
                                        Language.LanguageService.GetString("Dialog.Search.2"),
                                        ex.Message);
            string strCaption = Language.LanguageService.GetString("Dialog.Search.1");
            PELDEBEXMessageBox.Show(str, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// BeginInvoke queues BindResult on the UI thread and returns without waiting, so binding
        /// always happens on the thread that owns the controls.
        /// </summary>
        private void m_searchWorker_WorkerCompleted(object sender, bool ifSuccessful, SearchResponse ret)
        {
            // A failed or cancelled search has no response to bind; WorkerException has told the user.
            if (!ifSuccessful) return;
            // The delegate is created once and reused for later completions.
            if (m_bindResult == null)
                m_bindResult = BindResult;

            BeginInvoke(m_bindResult, new object[] { ret });
        }

        /// <summary>
        /// Returns the screen to its empty state: no type entries, an empty table with no columns,
        /// all buttons and the navigator disabled, and no stored response. m_searchResult is left
        /// as it was.
        /// </summary>
        private void ResetResult()
        {
            // Clear the previous search result
            m_lvwResultTypes.Items.Clear();
            // The rows and columns of the same table are emptied, so the grid stays bound to one
            // DataTable instance.
            m_resultData.Rows.Clear();
            m_resultData.Columns.Clear();

            // Disable the control buttons
            m_cmdFind.Enabled = false;
            m_cmdView.Enabled = false;
            m_cmdBulkEmail.Enabled = false;
            m_ctrlPageNavigator.Enabled = false;

            m_searchResponse = null;
        }

        // Bind the result to the controls
        private void BindResult(SearchResponse ret)
        {
            // Paging branch. The response of a paging run is used only for the bucket being
            // viewed. That bucket is written into m_searchResponse and m_searchResult, then the
            // selection handler is called directly to rebuild the table, so BindSelected reads the
            // new page back from m_searchResponse.
            if (m_isPageNavigation)
            {
                m_isPageNavigation = false;

                // Get the result type (the current selected type)
                ResultType type = m_searchResult.Type;
                // Assumes the paging response contains an entry for the current type.
                SearchResult resNewPage = ret.SearchResults[type];

                // Replace the original search result
                m_searchResponse.SearchResults[type] = resNewPage;
                m_searchResult = resNewPage;

                // Fill the table
                m_lvwResultTypes_SelectedIndexChanged(m_lvwResultTypes, null);
            }
            else
            {
                // New search: the whole response replaces the stored one, and one list entry is
                // added per result type in the order the dictionary enumerates them.
                m_searchResponse = ret;

                // With no buckets at all, a fixed English message is shown and the type list stays
                // empty.
                if (m_searchResponse.SearchResults.Count == 0)
                {
                    PELDEBEXMessageBox.Show(this, "No matched results!", "Nothing Found", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // Add the buckets
                    foreach (ResultType type in ret.SearchResults.Keys)
                    {
                        // The entry text is the type name followed by the total in parentheses; a
                        // bucket with Total 42 shows as its name plus " (42)". TypeHelper also
                        // keeps the ResultType, which TypeHelper.Convert recovers from the item's
                        // Value elsewhere.
                        TypeHelper value =
                            new TypeHelper(string.Format("{0} ({1})", Entity.GetTypeName(type),
                                                            ret.SearchResults[type].Total), type);
                        ImageListBoxItem item = new ImageListBoxItem(value, IndexLib.GetTypeIconIndex(type));
                        m_lvwResultTypes.Items.Add(item);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Clears the table on every selection change, including deselection, so an empty selection
        /// leaves an empty grid. The navigator is enabled exactly when something is selected. Bulk
        /// Email is enabled only for Contact and CompanyContact buckets.
        /// </summary>
        private void m_lvwResultTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reset the data table
            m_resultData.Rows.Clear();
            m_resultData.Columns.Clear();

            // Set the control availability
            m_ctrlPageNavigator.Enabled = (m_lvwResultTypes.SelectedItems.Count != 0);

            // Returns before reading the type when nothing is selected or the item carries no
            // value.
            if (m_lvwResultTypes.SelectedItem == null || ((ImageListBoxItem)m_lvwResultTypes.SelectedItem).Value == null) return;

            var type = TypeHelper.Convert(((ImageListBoxItem)m_lvwResultTypes.SelectedItem).Value).Type;
            m_cmdBulkEmail.Enabled = (m_lvwResultTypes.SelectedItems.Count != 0 &&
                (type == ResultType.Contact || type == ResultType.CompanyContact));

            // BindSelected reads the bucket for this type from m_searchResponse, which the paging
            // branch of BindResult may just have updated.
            if (m_lvwResultTypes.SelectedItems.Count != 0)
                // Get the result type (the current selected type) and bind data
                BindSelected(TypeHelper.Convert(((ImageListBoxItem)m_lvwResultTypes.SelectedItem).Value).Type);
        }

        // Bind the selected result type
        private void BindSelected(ResultType type)
        {
            // Get the search result
            m_searchResult = m_searchResponse.SearchResults[type];

            // Quit if no result
            if (m_searchResult.Total == 0) return;

            // Order matters: the navigator and both builders read m_searchResult, and GetDataTable
            // creates the table columns before GetGridColumns adds grid columns bound to them by
            // field name. A bucket with Total 0 returns before this point, leaving the table
            // empty.
            UpdatePageNavigator();
            GetDataTable();
            GetGridColumns();

            // Shows the preview pane for an Email bucket and hides it for any other type.
            ShowViewer();
        }

        /// <summary>
        /// Builds the table columns: Id as Guid, Icon as Image, then one column per configured
        /// field name for this type, typed by IndexLib. It then adds one row per result. Each
        /// result field is written by name, so every field a result returns must be among the
        /// configured FieldNames, or the DataRow indexer throws ArgumentException.
        /// </summary>
        private void GetDataTable()
        {
            // Add fields
            m_resultData.Columns.Add("Id", typeof (Guid));
            m_resultData.Columns.Add("Icon", typeof (Image));

            foreach (string strFieldName in m_searchRequest.SearchOptions.FieldNames[m_searchResult.Type])
            {
                // Get the field type
                FieldType type = IndexLib.GetFieldType(m_searchResult.Type, strFieldName);

                m_resultData.Columns.Add(strFieldName, IndexLib.GetTypeFromFieldType(type));
            }

            // Get opp properties
            IDictionary<Guid, OpportunityProperty> dictOppProperties = new Dictionary<Guid, OpportunityProperty>();
            IDictionary<Guid, Currency> dictCurrency = new Dictionary<Guid, Currency>();
            // These lookups go to the server only for Opportunity and Project buckets. Other types
            // keep the empty dictionaries created above.
            if (m_searchResult.Type.Equals(ResultType.Opportunity))
            {
                dictOppProperties = ServerProvider.Server.OpportunityPropertyDB.LoadAll();
                dictCurrency = ServerProvider.Server.CurrencyDB.LoadAll();
            }

            // Get prj properties
            IDictionary<Guid, ServerCluster.Entity.ProjectProperty> dictPrjProperties = new Dictionary<Guid, ServerCluster.Entity.ProjectProperty>();
            if (m_searchResult.Type == ResultType.Project)
                dictPrjProperties = ServerProvider.Server.ProjectPropertyDB.LoadAll();

            // Add result rows
            foreach (Result result in m_searchResult.Results)
            {
                // Create a new row
                DataRow row = m_resultData.NewRow();

                // Set the id & icon field
                row["Id"] = result.Id;
                // Every row in a bucket gets the same type icon.
                row["Icon"] = IndexLib.GetTypeIcon(m_searchResult.Type);

                foreach (ResultField field in result.Fields)
                {
                    // Get the field type
                    FieldType type = IndexLib.GetFieldType(m_searchResult.Type, field.Name);

                    row[field.Name] = field.Value;
                }

                // The row is added only after all its fields are set.
                m_resultData.Rows.Add(row);
            }
        }

        /// <summary>
        /// Rebuilds the grid columns: the fixed icon column first, then one column per configured
        /// field that has a caption, each given a display format chosen by its field type, and
        /// finally widths from SearchConfig.
        /// </summary>
        private void GetGridColumns()
        {
            m_gridView.Columns.Clear();

            // Add the icon column
            m_gridView.Columns.Add(GetIconColumn());

            // Add other columns
            foreach (string strFieldName in m_searchRequest.SearchOptions.FieldNames[m_searchResult.Type])
            {
                string strCaption = IndexLib.GetFieldCaption(m_searchResult.Type, strFieldName);
                // A field without a caption still has a table column from GetDataTable, but no
                // grid column is created for it.
                if (strCaption == null) continue;

                // Get the field type
                FieldType type = IndexLib.GetFieldType(m_searchResult.Type, strFieldName);

                // Add the column
                GridColumn column = m_gridView.Columns.AddField(strFieldName);
                // AddField binds the grid column to the table column with the same name.
                column.Caption = strCaption;

                // Set the DisplayFormat
                if (type == FieldType.DateTimeType)
                {
                    // Date and time fields use the standard .NET short-date "d", short-time "t"
                    // and short date with short time "g" patterns, rendered in the current
                    // culture.
                    column.DisplayFormat.FormatType = FormatType.DateTime;
                    column.DisplayFormat.FormatString = "d";
                }

                else if (type == FieldType.TimeType)
                {
                    column.DisplayFormat.FormatType = FormatType.DateTime;
                    column.DisplayFormat.FormatString = "t";
                }
                else if (type == FieldType.DateTimeWithSecondType)
                {
                    column.DisplayFormat.FormatType = FormatType.DateTime;
                    column.DisplayFormat.FormatString = "g";
                }
                else if (type == FieldType.DateTimeWithoutTimeZoneType)
                {
                    // For custom formatting the grid passes the value to the formatter object set
                    // in Format, here a shared singleton instance.
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = UtcDateTimeFormat.Instance;
                }
                else if (type == FieldType.EstimateType ||
                         type == FieldType.ActualType ||
                         type == FieldType.IntegerType
                    )
                {
                    // "n0" gives group separators and no decimals, so 12345.6 shows as "12,346"
                    // under an English culture.
                    column.DisplayFormat.FormatType = FormatType.Numeric;
                    column.DisplayFormat.FormatString = "n0";
                }
                else if (type == FieldType.SizeType)
                {
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = SizeFormat.Instance;
                }
                else if (type == FieldType.DurationType)
                {
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = DurationFormat.Instance;
                }
                    // Others
                else if (type == FieldType.ProjectPriorityType)
                {
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = ProjectPriorityFormat.Instance;
                }
                else if (type == FieldType.ProjectStatusType)
                {
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = ProjectStatusFormat.Instance;
                }
                else if (type == FieldType.PrjCategoryIdType)
                {
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = ProjectCategoryFormat.Instance;
                }
                else if (type == FieldType.OpportunityStageType)
                {
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = OpportunityStageFormat.Instance;
                }
                else if (type == FieldType.OpportunityTypeType)
                {
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = OpportunityTypeFormat.Instance;
                }
                else if (type == FieldType.OppCurrencyType)
                {
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = OpportunityCurrencyFormat.Instance;
                }
                else if (type == FieldType.SalutationType ||
                         type == FieldType.DurationItemType ||
                         type == FieldType.SearchEntityTypeType ||
                         type == FieldType.SearchItemTypeType ||
                         type == FieldType.ItemDirectionType ||
                         type == FieldType.CallTypeType ||
                         type == FieldType.TaskPriorityType ||
                         type == FieldType.TaskStatusType ||
                         type == FieldType.BooleanType)
                {
                    // Enumeration-like and Boolean field types all share the EnumFormat singleton.
                    column.DisplayFormat.FormatType = FormatType.Custom;
                    column.DisplayFormat.Format = EnumFormat.Instance;

                }

                // Setting VisibleIndex to the current visible count appends each column at the
                // end. The icon column is at 0, so the first field lands at 1.
                column.VisibleIndex = m_gridView.VisibleColumns.Count;
            }

            // Apply the width
            if (SearchConfig.FieldWidths != null &&
                SearchConfig.FieldWidths.ContainsKey(m_searchResult.Type))
            {
                // Widths are applied only when the config holds an entry for this type. Fields
                // skipped for a missing caption have no grid column, so the lookup returns null
                // and they are passed over.
                var dictWidth = SearchConfig.FieldWidths[m_searchResult.Type];
                foreach (string strFieldName in m_searchRequest.SearchOptions.FieldNames[m_searchResult.Type])
                {
                    GridColumn column = m_gridView.Columns[strFieldName];
                    if (column != null)
                        column.Width = dictWidth[strFieldName];
                }
            }
        }

        /// <summary>
        /// Creates the leading icon column: a picture editor with no border and clipped images, a
        /// fixed 20-pixel width, a single-space caption, and no editing, focusing, moving,
        /// resizing, sorting or listing in the customization form.
        /// </summary>
        private GridColumn GetIconColumn()
        {
            // Create grid column
            GridColumn iconColumn = new GridColumn { FieldName = "Icon", VisibleIndex = 0 };

            // Create repository item
            RepositoryItemPictureEdit pictureEdit = new RepositoryItemPictureEdit
            {
                BorderStyle = BorderStyles.NoBorder,
                SizeMode = PictureSizeMode.Clip,
                Name = "icon"
            };

            // Add to column
            iconColumn.ColumnEdit = pictureEdit;
            iconColumn.Caption = " ";
            iconColumn.Width = 20;
            iconColumn.OptionsColumn.AllowEdit = false;
            iconColumn.OptionsColumn.AllowFocus = false;
            iconColumn.OptionsColumn.AllowMove = false;
            iconColumn.OptionsColumn.AllowSize = false;
            iconColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
            iconColumn.OptionsColumn.FixedWidth = true;
            iconColumn.OptionsColumn.ReadOnly = true;
            iconColumn.OptionsColumn.ShowInCustomizationForm = false;

            return iconColumn;
        }

        // Create custom columns
        IList<GridColumn> GetCustomColumns(ItemType type)
        {
            // Both overloads return a new empty list whatever type is passed.
            IList<GridColumn> list = new List<GridColumn>();

            return list;
        }

        // Create custom columns
        IList<GridColumn> GetCustomColumns(EntityType type)
        {
            IList<GridColumn> list = new List<GridColumn>();

            return list;
        }

        #region Grid events

        private void m_gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // int.MinValue is the DevExpress grid's invalid row handle, meaning no row is focused.
            // View and Find are enabled together whenever a real row has focus.
            m_cmdView.Enabled = m_gridView.FocusedRowHandle != int.MinValue;
            if (m_gridView.FocusedRowHandle == int.MinValue)
                m_cmdFind.Enabled = false;
            else
                m_cmdFind.Enabled = true;

            // Runs on every focus change. Preview returns at once unless the bound bucket is
            // Email.
            Preview();
        }

        // Update the page navigator
        private void UpdatePageNavigator()
        {
            // Get the total number of pages
            m_numPages = (int) Math.Ceiling((double) m_searchResult.Total/m_searchRequest.SearchOptions.PageSize);
            // The page count is the total divided by the page size, rounded up; PageNumber is
            // zero-based. With Total 95 and PageSize 20, 95/20 = 4.75 rounds up to 5 pages, and
            // page 0 shows "Page 1 of 5" with First and Prev disabled. The last page, index 4,
            // disables Next and Last.
            m_ctrlPageNavigator.TextCaption = String.Format("Page {0} of {1}", m_searchResult.PageNumber + 1, m_numPages);
            m_ctrlPageNavigator.FirstEnabled = m_ctrlPageNavigator.PrevPageEnabled = m_ctrlPageNavigator.PrevEnabled =
                                               m_searchResult.PageNumber != 0;
            m_ctrlPageNavigator.LastEnabled = m_ctrlPageNavigator.NextPageEnabled = m_ctrlPageNavigator.NextEnabled =
                                              m_searchResult.PageNumber != (m_numPages - 1);
        }

        // Page navigation
        private void m_ctrlPageNavigator_ButtonClick(object sender, ButtonClickEventArgs e)
        {
            // The new page is written into m_searchResult before the rerun. First, Last, PrevPage
            // and NextPage are clamped to 0 and m_numPages - 1. Prev and Next are not clamped and
            // rely on UpdatePageNavigator disabling them at the ends. On page 3, PrevPage gives 3
            // - 5 = -2, which is below 0, so it goes to 0.
            if (e.Button == ButtonType.First)
                m_searchResult.PageNumber = 0;
            else if (e.Button == ButtonType.Last)
                m_searchResult.PageNumber = m_numPages - 1;
            else if (e.Button == ButtonType.Prev)
                m_searchResult.PageNumber -= 1;
            else if (e.Button == ButtonType.Next)
                m_searchResult.PageNumber += 1;
            else if (e.Button == ButtonType.PrevPage)
                m_searchResult.PageNumber =
                    m_searchResult.PageNumber - PageIncrement >= 0 ? m_searchResult.PageNumber - PageIncrement : 0;
            else if (e.Button == ButtonType.NextPage)
                m_searchResult.PageNumber =
                    m_searchResult.PageNumber + PageIncrement < m_numPages
                        ? m_searchResult.PageNumber + PageIncrement
                        : m_numPages - 1;

            // Must change the SearchConfig page number and the type (to avoid overwrite!)
            ResultType type = SearchConfig.SearchOptions.Type;
            // The configured type is saved before the try so the finally block can restore it.
            try
            {
                // Set before the run so the completion patches the current bucket instead of
                // replacing the whole result list.
                m_isPageNavigation = true;
                // The rerun takes its type and page from the shared SearchConfig.SearchOptions, so
                // both are pointed at the bucket being viewed for this run only.
                SearchConfig.SearchOptions.Type = m_searchResult.Type;
                SearchConfig.SearchOptions.PageNumber = m_searchResult.PageNumber;

                // Perform search
                m_searchWorker.Run(m_searchRequest, true, true, Client.Global.Global.FrmMain);
            }
            catch (Exception ex)
            {
                // Handle exception
                m_logger.Error("Exception calling search!", ex);
                string str = String.Format("{0} {1}",
                                            Language.LanguageService.GetString("Dialog.Search.2"),
                                            ex.Message);
                string strCaption = Language.LanguageService.GetString("Dialog.Search.1");
                PELDEBEXMessageBox.Show(str, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                // Change back the SearchConfig page number and the type
                SearchConfig.SearchOptions.PageNumber = 0;
                // Afterwards the shared options go back to page 0 and the saved type, so the next
                // new search starts from the first page with the configured type.
                SearchConfig.SearchOptions.Type = type;
            }
        }

        // View button clicked
        private void m_cmdView_Click(object sender, EventArgs e)
        {
            DataRow row = m_gridView.GetFocusedDataRow();
            // Nothing happens when no row has focus.
            if (row != null)
                OpenDataRow(row);
        }

        private void m_gridView_DoubleClick(object sender, EventArgs e)
        {
            GridView view = (GridView) sender;
            // The mouse position is converted to grid coordinates and hit-tested, so double-clicks
            // on headers or empty space open nothing.
            Point pt = view.GridControl.PointToClient(Control.MousePosition);
            GridHitInfo info = view.CalcHitInfo(pt);
            if (!info.InRow) return;
            {
                DataRow row = view.GetDataRow(info.RowHandle);
                if (row != null) OpenDataRow(row);
            }
        }

        /// <summary>
        /// Opens the row according to the selected bucket's type. Entity types go to the entity
        /// detail form. Each item type has its own viewer. Assignment rows do nothing. Any type not
        /// listed throws ArgumentOutOfRangeException.
        /// </summary>
        private void OpenDataRow(DataRow row)
        {
            // Get the type and id
            ResultType type = TypeHelper.Convert(((ImageListBoxItem)(m_lvwResultTypes.SelectedItem)).Value).Type;
            Guid id = (Guid)row["Id"];

            EntityType entityType;
            switch (type)
            {
                case ResultType.Contact:
                case ResultType.Company:
                case ResultType.CompanyContact:
                case ResultType.Project:
                    {
                        // The ResultType member name is parsed as an EntityType, so both enums
                        // must have members with the same names for these four cases.
                        entityType = (EntityType)Enum.Parse(typeof(EntityType), type.ToString());
                        OpenEntity(entityType, id);
                        break;
                    }
                case ResultType.Calendar:
                    OpenCalendarItem(id);
                    break;
                case ResultType.Document:
                    {
                        OpenDocument(id);
                        break;
                    }
                case ResultType.Email:
                    {
                        OpenEmail(id);
                        break;
                    }
                case ResultType.Fax:
                    OpenFax(id);
                    break;
                case ResultType.PhoneLine:
                    {
                        OpenPhoneLine(id);
                        break;
                    }
                case ResultType.Recording:
                    {
                        OpenRecording(id);
                        break;
                    }
                case ResultType.Note:
                    {
                        OpenNote(id);
                        break;
                    }
                case ResultType.Scan:
                    {
                        OpenScan(id);
                        break;
                    }
                case ResultType.Task:
                    {
                        OpenTask(id);
                        break;
                    }
                case ResultType.Assignment:
                    {
                        break;
                    }
                case ResultType.Opportunity:
                    {
                        OpenOpportunity(id);
                        break;
                    }


                default:
                    {
                        throw new ArgumentOutOfRangeException();
                    }
            }
        }

        /// <summary>
        /// Asks the entity detail form manager to open its edit form for the given type and id.
        /// </summary>
        private void OpenEntity(EntityType type, Guid id)
        {
            EntityBase entity = new EntityBase(type, id);
            LoadFormArgs eArgs = new LoadFormArgs(entity);
            Actions.PerformAction("Entity.EntityDetail.Modules.FormManager", "Entity.EntityDetail.SupportedKeys.EditForm", this, eArgs);
        }

        private void OpenEmail(Guid id)
        {
            IEmailDB emailDB = ServerProvider.Server.EmailDB;
            EmailLong emailLong = emailDB.Read(id,true,false);
            // The editor receives the email's id, message id and the path of the downloaded binary
            // file.
            ViewEmailEventArgs eArgs = new ViewEmailEventArgs(emailLong.Email.Id, emailLong.Email.MessageId,
                                                              emailLong.BinaryFilePath);
            Actions.PerformAction("Email.Editor.Modules.EmailEditor", "Email.Editor.SupportedKeys.ViewEmail", this, eArgs);
        }

        private void OpenDocument(Guid id)
        {
            IDocumentDB documentDB = ServerProvider.Server.DocumentDB;
            DocumentLong documentLong = documentDB.Read(Global.Global.LoginUserId,id);

            // The lowercase comparison makes ".EML" match too. A name without an extension gives
            // an empty string and takes the else branch.
            if (Path.GetExtension(documentLong.Document.Name).ToLower() == ".eml")
            {
                // .eml documents open in the email viewer straight from the temporary file.
                Actions.PerformAction("Email.Editor.Modules.EmailEditor", "Email.Editor.SupportedKeys.ViewEmail", this,
                                      new ViewEmailEventArgs(Guid.Empty, null,
                                                             documentLong.TempLoc));
                #region clear stored email document
                try
                {
                    // The temporary file is deleted as soon as PerformAction returns. The
                    // read-only flag is cleared first because File.Delete fails on read-only
                    // files.
                    File.SetAttributes(documentLong.TempLoc, FileAttributes.Normal);
                    File.Delete(documentLong.TempLoc);
                }
                catch (Exception ex)
                {
                    m_logger.Error(ex);
                    PELDEBEXMessageBox.Show(ex.Message,
                                       LanguageService.GetString("Message.Depot.10"),
                                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                #endregion
            }
            else
            {
                try
                {
                    // Other documents are marked read-only and opened in the application
                    // registered for them. Any failure is logged and shown with the localized
                    // "Message.Depot.10" caption.
                    File.SetAttributes(documentLong.TempLoc, FileAttributes.ReadOnly);
                    ThreadProcess.launchShell(documentLong.TempLoc);
                }
                catch (Exception ex)
                {
                    m_logger.Error(ex);
                    PELDEBEXMessageBox.Show(ex.Message,
                                       LanguageService.GetString("Message.Depot.10"),
                                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }


        // Opens the calendar item in the calendar editor
        public void OpenCalendarItem(Guid itemId)
        {
            // Reads the calendar entry and passes it, with its temporary file location, to the
            // calendar editor's appointment view.
            ICalendarDB calendarDB = ServerProvider.Server.CalendarDB;
            CalendarLong calendarLong = calendarDB.Read(itemId, true);
            Actions.PerformAction("Calendar.Editor.Modules.CalendarEditor", "Calendar.Editor.SupportedKeys.ViewAppointment", this,
                new ViewAppointmentArgs(calendarLong.Calendar, calendarLong.TempLoc));
        }

        // Opens the Phone in Default Viewer
        // Called from OpenSelectedItemCommands when the selected item's type is Phone.
        public void OpenPhoneLine(Guid itemId)
        {
            IPhoneDB phoneDB = ServerProvider.Server.PhoneDB;
            ServerCluster.Phone.Phone phone = phoneDB.Read(itemId);
            // The viewer is told whether a recording exists by checking RecordingId against
            // Guid.Empty. The call's start time is passed too.
            NewPhoneEventArgs eArgs =
                new NewPhoneEventArgs(phone, ItemDirection.To, true, true, phone.RecordingId != Guid.Empty,
                                      phone.StartTime);

            // A new viewer module is created for each call, loaded, centered over the main form
            // and shown. The cast assumes the module is a Form.
            IModule module = ModuleInfoCollection.InstanceOf()["Phone.Viewer.Modules.frmPhoneLineViewer"].CreateModule(this);
            module.PerformAction("Phone.Viewer.SupportedKeys.Load", this, eArgs);

            PELDEBEX.Library.FormLibrary.Common.centerFormStartPosition((Form)module, Global.Global.FrmMain);
            module.ShowUI(false, null);
        }

        // Opens the recording in the Recording Manager
        // Called from OpenSelectedItemCommands when the selected item's type is Recording.
        public void OpenRecording(Guid itemId)
        {
            IRecordingDB recordingDB = ServerProvider.Server.RecordingDB;
            RecordingLong recordingLong = recordingDB.Read(itemId);
            // A new recording viewer is created for each call and loaded from the recording's
            // temporary file.
            IModule module = ModuleInfoCollection.InstanceOf()["Recording.Viewer.Modules.frmRecordingViewer"].CreateModule(this);
            module.PerformAction("Recording.Viewer.SupportedKeys.Load", this, new LoadRecordingEventArgs(recordingLong.TempLoc));

            module.ShowUI(false, null);
        }


        // Opens the note in RichTextBox
        // Called from OpenSelectedItemCommands when the selected item's type is note.
        private void OpenNote(Guid itemId)
        {
            INoteDB noteDB = ServerProvider.Server.NoteDB;
            ServerCluster.Note.NoteLong noteLong = noteDB.Read(itemId, true);
            IModule module = ModuleInfoCollection.InstanceOf()["Note.Viewer.Modules.frmNoteViewer"].CreateModule(this);
            // The note viewer gets the note, the logged-in user and the note's temporary file
            // path.
            NewNoteEventArgs eArgs = new NewNoteEventArgs(noteLong.Note, Global.Global.LoginUserId, false)
                                         {BinaryFilePath = noteLong.TempLoc};
            module.PerformAction("Note.Viewer.SupportedKeys.Load", this, eArgs);
            module.ShowUI(false, null);
        }


        private void OpenFax(Guid itemId)
        {

            IFaxDB faxDB = ServerProvider.Server.FaxDB;
            // Nothing opens when the fax's temporary file is missing.
            FaxLong faxLong = faxDB.Read(itemId, true);
            // Call the viewer
            if (File.Exists(faxLong.TempLoc))
            {
                using (var process = new Process
                                  {
                                      StartInfo = new ProcessStartInfo {FileName = faxLong.TempLoc}
                                  })
                {
                    // Shell execution opens the file in its registered application. Disposing the
                    // Process object afterwards releases only this handle, not the started
                    // program.
                    process.StartInfo.UseShellExecute = true;
                    process.Start();
                }
            }
        }

        private void OpenScan(Guid itemId)
        {
            IScanDB scanDB = ServerProvider.Server.ScanDB;
            // Scans are opened straight from the path the server returns, and only when that file
            // exists.
            string filePath = scanDB.ReadPath(itemId);
            // Call the viewer
            if (File.Exists(filePath))
            {
                using (Process process = new Process
                                      {
                                          StartInfo = new ProcessStartInfo {FileName = filePath}
                                      })
                {
                    process.StartInfo.UseShellExecute = true;
                    process.Start();
                }
            }
        }


        /// <summary>
        /// Opens a Task
        /// </summary>
        /// <param name="itemId"></param>
        private void OpenTask(Guid itemId)
        {
            try
            {
                var task = ServerProvider.Server.TaskDB.Read(itemId);

                // An existing primary viewer module is reused; one is created only when none
                // exists. Any failure reading the task or opening the viewer is logged and
                // reported with a localized message.
                IModule module = ModuleInfoCollection.InstanceOf()["Task.Module.Viewer"].PrimaryModule;
                if (module == null)
                    module = ModuleInfoCollection.InstanceOf()["Task.Module.Viewer"].CreateModule(true);

                NewEventArgs<ServerCluster.Task.Task> arg = new NewEventArgs<ServerCluster.Task.Task>(task, Global.Global.LoginUserId, true);
                module.PerformAction<ServerCluster.Task.Task, StandardKeys>(StandardKeys.ViewItem, this, arg);
            }
            catch (Exception ex)
            {
                m_logger.Error(ex);

                PELDEBEXMessageBox.Show(
                    Language.LanguageService.GetString("Form.Search.ctrlMain.Task.UnableToOpen.Message"),
                    Language.LanguageService.GetString("Form.Search.ctrlMain.Task.UnableToOpen.Caption"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                m_logger.Error("Could not open task with ID: " + itemId, ex);
            }
        }

        /// <summary>
        /// Opens an opportunity
        /// </summary>
        /// <param name="itemId"></param>
        private void OpenOpportunity(Guid itemId)
        {
            try
            {
                var opp = ServerProvider.Server.OpportunityDB.Read(itemId);

                // Same reuse rule as OpenTask, written with the null-coalescing operator.
                var module = ModuleInfoCollection.InstanceOf()["Opportunity.Editor.Modules.OpportunityEditor"]
                    .PrimaryModule ?? ModuleInfoCollection.InstanceOf()["Opportunity.Editor.Modules.OpportunityEditor"]
                    .CreateModule(true);

                var arg = new NewEventArgs<ServerCluster.Opportunity.Opportunity>(opp, Global.Global.LoginUserId, true);
                module.PerformAction<ServerCluster.Opportunity.Opportunity, StandardKeys>(StandardKeys.ViewItem, this, arg);
            }
            catch (Exception ex)
            {
                m_logger.Error("Could not open opportunity with ID: " + itemId, ex);
                PELDEBEXMessageBox.Show(LanguageService.GetString("Form.Search.ctrlMain.Opportunity.UnableToOpen.Message"),
                                    LanguageService.GetString("Form.Search.ctrlMain.Opportunity.UnableToOpen.Caption"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);               
            }
        }

        // Find button clicked
        private void m_cmdFind_Click(object sender, EventArgs e)
        {
            DataRow row = m_gridView.GetFocusedDataRow();
            // Nothing happens when no row has focus.
            if (row != null)
                FindDataRow(row);
        }

        private void FindDataRow(DataRow row)
        {
            // Get the type and id
            ResultType type = TypeHelper.Convert(((ImageListBoxItem)(m_lvwResultTypes.SelectedItem)).Value).Type;
            Guid id = (Guid)row["Id"];

            // ResultType is tested as bit flags. Entity results are located directly. Item results
            // are located through the entity they are related to. A type in neither group does
            // nothing.
            if ((type & ResultType.Entity) != 0)
            {
                EntityType entityType = (EntityType)Enum.Parse(typeof(EntityType), type.ToString());
                FindEntity(entityType, id);
            }
            else if ((type & ResultType.Item) != 0)
            {
                ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), type.ToString());
                IList<ItemRelation> list = ServerProvider.Server.ItemRelationDB.ListAll(Global.Global.LoginUserId, itemType, id);
                // When the user owns no relation to the item, relations shared with the user are
                // tried next.
                if (list.Count == 0)
                    // Shared to me
                    list = ServerProvider.Server.ItemRelationDB.ListAllShared(Global.Global.LoginUserId, itemType, id);
                if (list.Count > 0)
                {
                    // Only the first relation is used; its left side is the entity to locate. With
                    // no relation at all, nothing is located.
                    EntityType entityType = list[0].LeftType;
                    Guid entityId = list[0].LeftId;
                    FindEntity(entityType, entityId);
                }
            }
        }

        /// <summary>
        /// The navigation bar is switched to the entity's type first, then the business panel is
        /// asked to select the cached item.
        /// </summary>
        private void FindEntity(EntityType type, Guid id)
        {
            EntityBase entity = new EntityBase(type, id);

            // Get the item
            IEntityItem item = Access.Cache.Shared.CommonDB.GetEntityItem(entity);

            // Call business panel to select
            SelectItemsArgs selArgs = new SelectItemsArgs(type, new IEntityItem[] {item});

            // Show that navbar
            Actions.PerformAction("Main.Shell.Modules.frmMain", "Main.Shell.SupportedKeys.ShowNavBarItem", this,
                                  new ShowNavBarItemArgs(Framework.Main.Shell.Types.Utils.ConvertEntityType(type)));
            // Select that item
            Actions.PerformAction("Main.BusinessPanel.Modules.ctrlBusinessPanel", "Main.BusinessPanel.SupportedKeys.SelectItems", this, selArgs);
        }

        #endregion

        #endregion

        #region Viewer

        private void ShowViewer()
        {
            // The preview pane is shown only while an Email bucket is bound. Every other case,
            // including no bucket yet, hides the splitter and the viewer panel.
            if (m_searchResult != null && m_searchResult.Type == ResultType.Email)
            {
                if (m_modEmailPreview == null)
                {
                    m_modEmailPreview =
                        ModuleInfoCollection.InstanceOf()["Email.Preview.Modules.ctrlEmailPreview"].CreateModule(this, true);
                    // "SearchPreview" is the instance key that every later preview action in this
                    // class targets.
                    m_modEmailPreview.InstanceId = "SearchPreview";
                    UserControl ctrl = (UserControl)m_modEmailPreview;
                    ctrl.Dock = DockStyle.Fill;
                    m_pnlViewer.Controls.Add(ctrl);
                }
                m_splitterControl.Visible = true;
                m_pnlViewer.Visible = true;
                // WinForms docks controls in reverse z-order. Bringing the fill-docked table panel
                // to the front makes it take the space left over after the bottom-docked splitter
                // and viewer.
                m_pnlTable.BringToFront();
            }
            else
            {
                m_splitterControl.Visible = false;
                m_pnlViewer.Visible = false;
            }
        }

        /// <summary>
        /// Email buckets only. With no focused row, a running download is cancelled and the preview
        /// reset. Otherwise the focused row's Id is downloaded, creating and wiring a worker first
        /// if there is none.
        /// </summary>
        void Preview()
        {
            if (m_searchResult.Type != ResultType.Email)
                return;

            m_focusedRow = m_gridView.GetFocusedDataRow();

            if (m_focusedRow == null)
            {
                if (m_previewWorker != null && m_previewWorker.InProgress)
                    m_previewWorker.Cancel();
                _Preview(null);

            }
            else
            {
                if (m_previewWorker == null)
                {
                    m_previewWorker = new DownloadWorker();
                    m_previewWorker.WorkerCompleted += m_previewWorker_WorkerCompleted;
                    m_previewWorker.WorkerException += m_previewWorker_WorkerException;
                    m_previewWorker.WorkerProgress += m_previewWorker_WorkerProgress;
                }

                try
                {
                    // BeginRun returns while the download continues. Its outcome comes back
                    // through the three handlers wired above.
                    m_previewWorker.BeginRun((Guid)m_focusedRow["Id"], false, false, null);
                }
                catch (Exception exc)
                {
                    m_logger.Error(exc);

                    string strCaption = LanguageService.GetString("Common.Dialog.6");
                    PELDEBEXMessageBox.Show(exc.Message, strCaption);
                }
            }
        }

        void m_previewWorker_WorkerProgress(object sender, long current, long total, string message)
        {
            // Downloads whose total is under 51200 raise no loading notice, so small emails go
            // straight to the loaded preview.
            if (total < 51200) //50K
                return;
            // Only the total and current values carry data for the loading display; the other
            // arguments are null or DateTime.MinValue.
            Actions.PerformAction("Email.Preview.Modules.ctrlEmailPreview", "SearchPreview", "Email.Preview.SupportedKeys.Loading",
                this, new LoadingEmailEventArgs(null, null, null, DateTime.MinValue, total, current));
        }

        void m_previewWorker_WorkerException(object sender, Exception ex)
        {
            // Invoke waits for the dialog on the UI thread, unlike completion below, which is
            // posted with BeginInvoke.
            if (base.InvokeRequired)
            {
                if (m_exceptionDlg == null)
                    m_exceptionDlg = OnException;
                Invoke(m_exceptionDlg, ex.Message);
            }
            else
            {
                OnException(ex.Message);
            }
        }

        void OnException(string message)
        {
            string strCaption = LanguageService.GetString("Common.Message.PreviewFailed.Caption");
            PELDEBEXMessageBox.Show(this, message, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        void m_previewWorker_WorkerCompleted(object sender, bool ifSuccessful, NewEmailEventArgs ret)
        {
            // Cleared before marshaling, so a focus change after this point makes Preview create a
            // new worker.
            m_previewWorker = null;
            if (base.InvokeRequired)
            {
                if (m_completeDlg == null)
                    m_completeDlg = OnComplete;
                BeginInvoke(m_completeDlg, ifSuccessful, ret);
            }
            else
                OnComplete(ifSuccessful, ret);
        }

        void OnComplete(bool ifSuccessful, NewEmailEventArgs ret)
        {
            if (!ifSuccessful)
                return; //do nothing - m_previewWorker_WorkerException has told user.

            _Preview(ret);
        }

        /// <summary>
        /// Null arguments reset the preview. Otherwise the downloaded email is loaded together with
        /// the terms from GetEmailSearchTerms.
        /// </summary>
        void _Preview(NewEmailEventArgs args)
        {
            if (args != null)
            {
                LoadEmailEventArgs eArgs = new LoadEmailEventArgs(args);
                eArgs.Terms.AddRange(GetEmailSearchTerms());
                m_logger.DebugFormat("onComplete: loading preview '{0}'...", args.BinaryFilePath);
                Actions.PerformAction("Email.Preview.Modules.ctrlEmailPreview", "SearchPreview",
                    "Email.Preview.SupportedKeys.Load", this, eArgs);
            }
            else
            {
                m_logger.Debug("onComplete: reset preview...");
                Actions.PerformAction("Email.Preview.Modules.ctrlEmailPreview", "SearchPreview", "Email.Preview.SupportedKeys.Reset",
                    this, null);
            }
        }

        /// <summary>
        /// Looks at when the preview last reported activity. If that was less than 500 ms ago,
        /// focus is moved back to the table panel, grid control and grid view in that order.
        /// </summary>
        void m_lvwList_LostFocus(object sender, EventArgs e)
        {
            if (m_modEmailPreview == null)
                return;
            GetLastTimestampEventArgs eArgs =
                (GetLastTimestampEventArgs)
                Actions.PerformAction("Email.Preview.Modules.ctrlEmailPreview", "SearchPreview", "Email.Preview.SupportedKeys.GetLastTimestamp", this, null);
            if (eArgs == null)
                return;

            // Both times are UTC, so the difference does not depend on the local time zone.
            if (DateTime.UtcNow - eArgs.LastTimestamp < TimeSpan.FromMilliseconds(500))
            {
                m_pnlTable.Focus();
                m_gridResults.Focus();
                m_gridView.Focus();
            }
        }

        #endregion

        #region Language Manager

        delegate void ChangeUILanguageDlg();

        void LanguageService_OnLanguageChanged(object sender, string newLanguage)
        {
            // The language event may arrive on another thread, so the update is posted to the UI
            // thread with BeginInvoke.
            if (InvokeRequired)
                BeginInvoke(new ChangeUILanguageDlg(ChangeUILanguage));
            else
                ChangeUILanguage();
        }

        void ChangeUILanguage()
        {
            // Nothing happens while the language service is disabled.
            if (!LanguageService.Enabled)
                return;

           
        }

        #endregion
        /// <summary>
        /// Returns null and has no other effect.
        /// </summary>
        EventArgs OnEntityNameChanged(string key, object sender, EventArgs e)
        {
            return null;
        }
        protected override void DisposeModule()
        {
            // Removes the event registration that RegisterHandlers added.
            PELDEBEX.Client.Framework.ModuleInfoCollection.DefaultModule.RemoveSupportedEvent("Default.EventKeys.EntityNameChanged", new PELDEBEX.Client.Framework.EventModuleHandler(OnEntityNameChanged));
            
        }

        #region Preview Email Implement

        /// <summary>
        /// Builds the distinct terms passed to the email preview. A simple search gives its
        /// keywords. An advanced search gives the values of string-field Email conditions, nested
        /// groups included, that use EqualTo or Contains. Two such conditions with the value
        /// "invoice" yield one "invoice", because Distinct uses the default case-sensitive string
        /// comparison.
        /// </summary>
        IEnumerable<string> GetEmailSearchTerms()
        {
            List<string> lstTerms = new List<string>();

            if (!m_searchRequest.IsAdvancedSearch)
            {
                lstTerms.AddRange(m_searchRequest.SimpleSearch.KeyWords);
            }
            else
            {
                // Only top-level conditions are filtered by the Email type. Their nested groups
                // are included by GetGroupConditions without that check.
                var conditions = m_searchRequest.AdvancedSearch.Conditions.Where(c => c.Type == ResultType.Email);
                List<Condition> groupConditions = new List<Condition>();
                GetGroupConditions(conditions, groupConditions);
                // Conditions with a null value, a non-string field or any other operator are
                // dropped.
                var result = groupConditions.Where(g => g.Value != null && IndexLib.GetFieldType(ResultType.Email, g.Field) == FieldType.StringType && 
                                                     (g.Operator == RelationalOperator.EqualTo || g.Operator == RelationalOperator.Contains))
                                            .Select(g => g.Value.ToString());
                lstTerms.AddRange(result);                                      
            }
            return lstTerms.Distinct();
        }

        /// <summary>
        /// Flattens conditions depth first, adding each parent before its nested group conditions.
        /// A null source ends that branch of the recursion.
        /// </summary>
        private void GetGroupConditions(IEnumerable<Condition> source, List<Condition> groupConditions)
        {
            if (source == null) return;
            foreach (Condition condition in source)
            {
                groupConditions.Add(condition);
                GetGroupConditions(condition.GroupConditions, groupConditions);
            }
        }

        #endregion
    }
}
