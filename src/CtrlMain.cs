/*
 * Runs searches and shows their results for one result type at a time. A request built from a
 * search string, the advanced search dialog or a saved search goes to a SearchWorker, and each
 * result type in the response is listed on the left with its total. Choosing a type fills a
 * DataTable bound to the grid, with one column per requested field, and sets which action buttons
 * show. Paging runs the stored request again for one type and page, then replaces only that type's
 * result in the stored response. Grid rows can be opened, located, copied, mapped or sent to bulk
 * actions, and email rows are downloaded into an embedded preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Default.EventArgs;
using PELDEBEX.Client.Framework.DragDrop;
using PELDEBEX.Client.Framework.Email.Action.EventArgs;
using PELDEBEX.Client.Framework.Email.Preview.EventArgs;
using PELDEBEX.Client.Framework.Main.BusinessPanel.DragItems;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Framework.Main.Shell.EventArgs;
using PELDEBEX.Client.Framework.Map.EventArgs;
using PELDEBEX.Client.Framework.Roster.EventArgs;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Framework.SMS;
using PELDEBEX.Client.Framework.Entity.EntityDetail.EventArgs;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Calendar.Editor.EventArgs;
using PELDEBEX.Client.Framework.Email.Editor.EventArgs;
using PELDEBEX.Client.Framework.Main.Shell.Types;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Icon;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Search.Main.Properties;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Library.ControlLibrary;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.Utils.Common;
using Result = PELDEBEX.ServerCluster.Search.Result;
using ShellUtils = PELDEBEX.Client.Framework.Main.Shell.Types.Utils;
using PELDEBEX.ServerCluster.License;

namespace PELDEBEX.Client.Search.Main
{
    using Entity = PELDEBEX.ServerCluster.Object.Entity;

    /// <summary>
    /// Most handlers cast lboxObjectType.SelectedItem straight to a TypeHelper, so they assume a
    /// result type is chosen. lboxObjectType_SelectedIndexChanged and
    /// gridViewRelated_FocusedRowChanged check for a chosen type before they read it.
    /// </summary>
    [Module("Search.Modules.SearchManager")]
    public sealed class CtrlMain : BaseUserControl
    {  
        #region Variables
        /// <summary>
        /// The logger category is the declaring type found through reflection, which here is
        /// CtrlMain.
        /// </summary>
        private static readonly ILogger _log = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        //delegates

        private delegate void SearchResponseHandler(SearchResponse ret);
        /// <summary>
        /// Signature used to move a finished email download to the UI thread; see OpenFileReturn.
        /// </summary>
        private delegate void EmailCompletedHandler(bool ifSuccessful, NewEmailEventArgs ret);
        /// <summary>
        /// Signature used to show a download error on the UI thread; see OnWorkerException.
        /// </summary>
        private delegate void ErrorMessageHandler(string message);   


        //object
        private DataTable m_dt;
        /// <summary>
        /// Runs every search and page request. Its WorkerCompleted event is wired to SearchDone
        /// once, in the constructor.
        /// </summary>
        private readonly SearchWorker m_Search;
        /// <summary>
        /// The last request sent. Paging reuses it with a changed type and page, and GetQueryTerms
        /// reads its keywords or conditions to pick the words highlighted in the email preview.
        /// </summary>
        private SearchRequest m_SearchRequest;
        /// <summary>
        /// The response of the last new search. A page request replaces only the entry for the
        /// current type, and EnableDisableControls sets it to null.
        /// </summary>
        private SearchResponse m_SearchResponse;
        /// <summary>
        /// Column widths by result type and field name, applied in BuildResultColumns. They come
        /// from SearchConfig, or from the caller when a saved search runs.
        /// </summary>
        private SerializableDictionary<ResultType, SerializableDictionary<string, int>> m_FieldWidths;

        //value
        private bool m_LicenseOfComission;
        /// <summary>
        /// Read once in InitGUI, like m_LicenseOfComission. lboxObjectType_SelectedIndexChanged
        /// uses both flags to show the roster and task-template buttons.
        /// </summary>
        private bool m_LicenseOfAdvanceCommission;
        /// <summary>
        /// Created when the first search completes and reused for every later one.
        /// </summary>
        private SearchResponseHandler m_RelatedReturnDelegate;
        /// <summary>
        /// The result of the type chosen in the list. The page navigator changes its PageNumber
        /// before the page request runs, and the returned result replaces it.
        /// </summary>
        private SearchResult m_SearchResult;

        /// <summary>
        /// Opportunity stages keyed by id. They are loaded from the server for the first
        /// opportunity result and kept for the life of the control.
        /// </summary>
        private IDictionary<Guid, OpportunityStage> m_OpportunityStages;

        /// <summary>
        /// Number of pages in m_SearchResult, set by ComputePaginationIndex and used by the Last
        /// and NextPage buttons.
        /// </summary>
        private int m_TotalPages;

        /// <summary>
        /// True between a page request and its response, so SearchReturn merges the result into the
        /// stored response instead of replacing it. Every new search sets it back to false.
        /// </summary>
        private bool m_IsPageNavigation;

        //other
        private IModule m_ctrlEmailPreview;
        /// <summary>
        /// Created on first use and reused, as m_RelatedReturnDelegate is.
        /// </summary>
        private EmailCompletedHandler m_RelatedReturnOpenFileDelegate;
        /// <summary>
        /// Created on the first worker error raised off the UI thread and reused after that.
        /// </summary>
        private ErrorMessageHandler m_ShowErrorCallback;
        /// <summary>
        /// The focused email row whose file is being downloaded for the preview.
        /// </summary>
        private DataRow m_SelectRow;
        /// <summary>
        /// Created on the first email focus. OpenFileReturn sets it to null when a download
        /// completes, so the next focus creates a new worker.
        /// </summary>
        private DownloadWorker m_DownloadWorker;

        /// <summary>
        /// Holds the components created with a container, popupMenu1 and barManager1; Dispose
        /// releases it.
        /// </summary>
        private IContainer components;
        private Bar bar1;
        private Bar bar2;
        private Bar bar3;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarManager barManager1;
        private SimpleButton btnAddRoster;
        private SimpleButton btnTasker;
        private SimpleButton btnCopyClient;
        private SimpleButton btnSelectRecord;
        private SimpleButton btnMapAddress;
        private SimpleButton btnExcute;
        private SimpleButton btnReviewItem;
        private CtrlPageNavigator ctrlPageNavigator;
        private FlowLayoutPanel flowLayoutPanel1;
        private GridControl gridControlRelated;
        private GridView gridViewRelated;
        private ImageListBoxControl lboxObjectType;
        private BarButtonItem btnCopy;
        private SplitContainerControl splitContainer1;
        private PanelControl panelBottom;
        private PanelControl panelGrid;
        private PanelControl panelResult;
        private PopupMenu popupMenu1;
        private SplitterControl splitter1;
        private SimpleButton btnSmsBulk;
        #endregion Variables

        #region constructors and init

        /// <summary>
        /// Constructor
        /// </summary>
        public CtrlMain()
        {
            m_dt = new DataTable();
            // The designer controls must exist before InitGUI and AddHandlers use them.
            InitializeComponent();
            m_Search = new SearchWorker();
            // Subscribed before any search can start, so each completion reaches SearchDone.
            m_Search.WorkerCompleted += SearchDone;
            InitGUI();
            AddHandlers();
            // Registers the search actions other modules can send to this control.
            RegisterHandlers();
        }

       #region GUI Initialization

       /// <summary>
       /// Puts the screen in its idle state before any search. Icons come from the shared image
       /// list, every action button is hidden, paging is off and an empty table is bound to the
       /// grid. The commission and advanced commission licenses are read here, once.
       /// </summary>
       private void  InitGUI()
        {
            SuspendLayout();
            // Keeps data settings out of any saved grid layout, so a restored layout carries only
            // the view settings.
            gridViewRelated.OptionsLayout.StoreDataSettings = false;
            lboxObjectType.ImageList = ControlIconList.ImageList;
            barManager1.Images = ControlIconList.ImageList;
            btnCopy.ImageIndex = ControlIconList.Copy;
            btnCopyClient.ImageIndex = ControlIconList.Copy;
            btnMapAddress.ImageIndex = ControlIconList.Map;
            btnMapAddress.Visible = false;
            btnCopyClient.Visible = false;
            btnSelectRecord.Visible = false;
            btnReviewItem.Visible = false;
            btnTasker.Visible = false;
            btnSmsBulk.Visible = false;
            m_LicenseOfComission = Global.Global.IsEnabled(ClientFeatureType.Commission);
            btnAddRoster.Visible = false;              
            m_LicenseOfAdvanceCommission = Global.Global.IsEnabled(ClientFeatureType.AdvanceCommission);
            btnExcute.Visible = false;                
            m_dt = new DataTable();
            // The grid stays bound to this one table. Later code only clears and refills its rows
            // and columns and never binds a new source.
            gridControlRelated.DataSource = m_dt;
            ctrlPageNavigator.Enabled = false;
            // m_SearchResult is still null here, so this hides the preview panel and its splitter.
            ShowEmailPreviewPanel();
            ResumeLayout();
        }

       #region GUI Events

       /// <summary>
       /// Wires the control events once, from the constructor. The LanguageChanged handler added on
       /// the LanguageService type is removed again in Dispose.
       /// </summary>
       private void AddHandlers()
       {
           btnMapAddress.Click += btnMapAddress_Click;
           btnCopyClient.Click += BtnCopyClient_Click;
           btnReviewItem.Click += btnReviewItem_Click;
           btnSelectRecord.Click += btnSelectRecord_Click;
           btnTasker.Click += btnTasker_Click;
           btnSmsBulk.Click += BtnSmsBulk_Click;
           btnAddRoster.Click += btnAddRoster_Click;
           btnExcute.Click += BtnExcute_Click;
           lboxObjectType.SelectedIndexChanged += lboxObjectType_SelectedIndexChanged;
           gridViewRelated.FocusedRowChanged += gridViewRelated_FocusedRowChanged;
           gridViewRelated.SelectionChanged += gridViewRelated_SelectionChanged;
           gridViewRelated.DoubleClick += gridViewRelated_DoubleClick;
           ctrlPageNavigator.ButtonClick += CtrlPageNavigator_ButtonClick;
           popupMenu1.BeforePopup += popupMenu1_BeforePopup;
           btnCopy.ItemClick += BtnCopy_ItemClick;
           gridViewRelated.MouseUp += gridViewRelated_MouseUp;
           gridViewRelated.CustomDrawCell += gridViewRelated_CustomDrawCell;
           LanguageService.LanguageChanged += LanguageService_LanguageChanged;
       }

       private void gridViewRelated_MouseUp(object sender, MouseEventArgs e)
       {
           // A right-click anywhere except the column header panel opens the copy menu at the
           // mouse pointer. popupMenu1_BeforePopup can still cancel it.
           if (e.Button == MouseButtons.Right && !gridViewRelated.CalcHitInfo(e.Location).InColumnPanel)
           {
               popupMenu1.ShowPopup(Cursor.Position);
           }
       }

       /// <summary>
       /// To change some UI properities after the selected rows in the grid is changed.
       /// </summary>
       /// <param name="sender">System sender</param>
       /// <param name="e">System event</param>
       private void gridViewRelated_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
       {
           // Actions on several rows need at least one selected row, and opening or locating a
           // record needs exactly one. With three rows selected, for example, bulk SMS is enabled
           // and the review button is not.
           bool sel = gridViewRelated.SelectedRowsCount > 0;
           btnTasker.Enabled = btnSmsBulk.Enabled = btnAddRoster.Enabled = btnExcute.Enabled
                                                     = sel;

           bool enable = gridViewRelated.SelectedRowsCount == 1;
           btnReviewItem.Enabled = btnSelectRecord.Enabled = enable;

           // The map button is checked only while it is visible, because ExistItemAddress loads
           // the selected entities from CommonDB to find an address.
           if(btnMapAddress.Visible)
               btnMapAddress.Enabled = gridViewRelated.SelectedRowsCount > 0 && ExistItemAddress();
       }

       private void btnAddRoster_Click(object sender, EventArgs e)
       {
           // Loads the entity of each selected row and passes the list to the roster Add action.
           // Rows with an empty id, or whose entity does not load, are skipped.
           if (m_dt?.Rows == null)
           {
               return;
           }

           IList<IEntityItem> items = new List<IEntityItem>();
           // A Company result type maps to EntityType.Company, and every other type maps to
           // EntityType.Contact. The same rule is used by each action that loads entity items from
           // the grid.
           EntityType entityType = ((TypeHelper)((ListBoxItem)lboxObjectType.SelectedItem).Value).Type == ResultType.Company
                                   ? EntityType.Company
                                   : EntityType.Contact;

           foreach (int i in gridViewRelated.GetSelectedRows())
           {
               // The id is read from the DataRowView the grid returns for each selected row
               // handle.
               Guid itemId = (Guid)((DataRowView) gridViewRelated.GetRow(i)).Row[CV.ID];
               
               if (itemId != Guid.Empty)
               {
                   IEntityItem entityItem = CommonDB.GetEntityItem(new Entity(entityType, itemId));
                   if (entityItem != null)
                   {
                       items.Add(entityItem);
                   }
               }
           }
           List<Entity> entities = new List<Entity>();
           foreach (IEntityItem item in items)
           {
               // A system item is referenced by its SystemId under its own EntityType. Any other
               // item contributes a clone of its Entity.
               entities.Add(item.IfSystem ? new Entity(item.EntityType, item.SystemId) : item.Entity.Clone());
           }
           // The entity list goes to the Roster Add action on the main form.
           Actions.PerformAction(ActionType.Roster, ActionId.Add, Global.Global.FrmMain,
               new AddRosterMemberArgs(entities));
       }
       
       private void BtnExcute_Click(object sender, EventArgs e)
       {
           // Collects the selected rows' entities in the same way as btnAddRoster_Click and passes
           // the list to ItemAction.TaskTemplate.
           if (m_dt?.Rows == null)
           {
               return;
           }

           IList<IEntityItem> items = new List<IEntityItem>();
           EntityType entityType = ((TypeHelper)((ListBoxItem)lboxObjectType.SelectedItem).Value).Type == ResultType.Company
                                   ? EntityType.Company
                                   : EntityType.Contact;

           foreach (int i in gridViewRelated.GetSelectedRows())
           {
               Guid itemId = (Guid)((DataRowView) gridViewRelated.GetRow(i)).Row[CV.ID];
               
               if (itemId != Guid.Empty)
               {
                   IEntityItem entityItem = CommonDB.GetEntityItem(new Entity(entityType, itemId));
                   if (entityItem != null)
                   {
                       items.Add(entityItem);
                   }
               }
           }
           
           ItemAction.TaskTemplate(items);           
       }

       private void btnTasker_Click(object sender, EventArgs e)
       {
           // Sends the selected entities to the SetTasker action. gridViewRelated_SelectionChanged
           // keeps the button disabled while nothing is selected.
           if (m_dt?.Rows == null)
           {
               return;
           }
           IEntityItem[] items = GetSelectedResults();

           Actions.PerformAction(ActionType.SetTasker, ActionId.Tasker, Global.Global.FrmMain,
               new MultiEntityArgs(items));
       }   
       
       private void BtnSmsBulk_Click(object sender, EventArgs e)
       {
           // Sends the selected entities to the bulk SMS action, which opens a message box for
           // them.
           if (m_dt?.Rows == null)
           {
               return;
           }
           IEntityItem[] items = GetSelectedResults();
           Actions.PerformAction(ActionType.SMSBulk, ActionId.AddMessageBox, Global.Global.FrmMain, new NewBulkSMSEventArgs(items));
       }     
       #endregion GUI Events

       #endregion GUI Initialization

       #region Register Operation

       /// <summary>
       /// Implement interface method
       /// </summary>
       public override void RegisterHandlers()
       {
           // Action ids other modules send here: a simple text search, the advanced search dialog,
           // and a search whose conditions and options are supplied by the caller.
           AddSupportedAction(ActionId.SearchTextUpdated, Search, false);
           AddSupportedAction(ActionId.AdvancedSearch, AdvancedSearch, false);
           AddSupportedAction(ActionId.Search, ActionSearch, false);
       } 

        #endregion Register Operation

       # region Object

       private void popupMenu1_BeforePopup(object sender, CancelEventArgs e)
       {
           // The menu needs at least one selected row and a Contact or Company type; otherwise the
           // popup is cancelled.
           if (gridViewRelated.SelectedRowsCount == 0)
           {
               e.Cancel = true;
               return;
           }
           ResultType resultType = ((TypeHelper)((ListBoxItem)lboxObjectType.SelectedItem).Value).Type;
           if (resultType != ResultType.Contact && resultType != ResultType.Company)
           {
               e.Cancel = true;
           }
           EntityType entityType = resultType == ResultType.Company ? EntityType.Company : EntityType.Contact;
           int[] selRows = gridViewRelated.GetSelectedRows();
           // The copy caption names the entity type, in a form chosen by whether one row or fewer
           // is selected.
           btnCopy.Caption = LanguageService.GetString(LanguageIndex.MSG_062_03442,
                                      Library.ClientLibrary.Entity.GetEntityName(entityType, selRows.Length <= 1, true));
       }

       private void BtnCopy_ItemClick(object sender, ItemClickEventArgs e)
       {
           // Runs Copy only when btnCopy is the item clicked.
           if (e.Item == btnCopy)
           {
               Copy();
           }
       }

       /// <summary>
       /// Copy selected rows
       /// </summary>
       /// <param name="sender">System sender</param>
       /// <param name="e">System event</param>
       private void BtnCopyClient_Click(object sender, EventArgs e)
       {
           Copy();
       }

       private void Copy()
       {
           // Puts the selected rows' entities on the clipboard as an EntityDragItem, the same
           // object a drag would carry, marked as a Move with no relation type. Each loaded entity
           // is cloned before it is stored.
           ResultType resultType = ((TypeHelper)((ListBoxItem)lboxObjectType.SelectedItem).Value).Type;
           EntityType entityType = resultType == ResultType.Company ? EntityType.Company : EntityType.Contact;
           List<IEntityItem> objectList = new List<IEntityItem>();

           foreach (int i in gridViewRelated.GetSelectedRows())
           {
               Guid itemId = (Guid)((DataRowView) gridViewRelated.GetRow(i)).Row[CV.ID];
               
               if (itemId != Guid.Empty)
               {
                   IEntityItem entityItem = CommonDB.GetEntityItem(new Entity(entityType, itemId));
                   if (entityItem != null)
                   {
                       objectList.Add(entityItem.Clone());
                   }
               }
           }
           DataObject dataObject = new DataObject();
           EntityDragItem dragItem = new EntityDragItem(entityType, objectList.ToArray(), null, EntityRelationType.Undefine, DragDropAction.Move);
           dataObject.SetData(dragItem);
           // Passing true tells Windows Forms to keep the data on the clipboard after the
           // application exits.
           Clipboard.SetDataObject(dataObject, true);
       }

       /// <summary>
       /// To load the mapping control when user click the map button
       /// </summary>
       /// <param name="sender">System sender</param>
       /// <param name="e">System event</param>
       private void btnMapAddress_Click(object sender, EventArgs e)
       {
           // The map panel is shown first, even when no selected row has an address and the method
           // returns below.
           Actions.PerformAction(ActionType.ShowNavBarItem, ActionId.Show, Global.Global.FrmMain,
               new ShowNavBarItemArgs(NavBarItemType.Map));

           List<PostAddress> addressList = new List<PostAddress>();
           List<IEntityItem> entityItemList = new List<IEntityItem>();
           EntityType entityType = ((TypeHelper)((ListBoxItem)lboxObjectType.SelectedItem).Value).Type == ResultType.Company
                                   ? EntityType.Company
                                   : EntityType.Contact;
           foreach (int i in gridViewRelated.GetSelectedRows())
           {
               // int.MinValue is the handle the grid gives when there is no row, so it is skipped.
               if (i != int.MinValue)
               {
                   Guid itemId = (Guid)((DataRowView)gridViewRelated.GetRow(i)).Row[CV.ID];
                   
                   if (itemId != Guid.Empty)
                   {
                       IEntityItem entityItem = CommonDB.GetEntityItem(new Entity(entityType, itemId));
                       // Only entities that load and have a non-empty formatted address are mapped.
                       // Each address is cloned with its own entity, so the two lists stay
                       // index-aligned.
                       if (!string.IsNullOrEmpty(entityItem?.PostAddress?.ToString()))
                       {
                           addressList.Add(entityItem.PostAddress.Clone());
                           entityItemList.Add(entityItem.Clone());
                       }
                   }
               }
           }
           
           if (addressList.Count == 0)
           {
               return;
           }
           // The logged-in user's address is passed as the starting point, or null when it formats
           // to blank. The map gets matching arrays of entities and their addresses.
           ContactItem userItem = ContactDB.ContactFromContactId(Global.Global.LoginContactId);
           PostAddress currentAddress = userItem.PostAddress;
           if (string.IsNullOrWhiteSpace(userItem.PostAddress.ToString()))
           {
               currentAddress = null;
           }
           FindLocationEventArgs findAddressArgs = new FindLocationEventArgs(entityType, entityItemList.ToArray(), currentAddress, addressList.ToArray());
           Actions.PerformAction(ActionType.Navigate, ActionId.Location, Global.Global.FrmMain, findAddressArgs);
       }
       #endregion object

       #region Search

           /// <summary>
           /// Handles ActionId.SearchTextUpdated. It clears the screen, builds a simple search that
           /// joins the terms with And under the configured options, and starts the worker. The
           /// response arrives later through SearchDone, and this method always returns null.
           /// </summary>
           private EventArgs Search(string key, object sender, EventArgs e)
           {
               SearchRequestArgs searchArgs = (SearchRequestArgs) e;

               try
               {
                   // Marks the coming response as a full response for SearchReturn.
                   m_IsPageNavigation = false;

                   EnableDisableControls();

                   m_SearchRequest = new SearchRequest
                                       {
                                           SimpleSearch =
                                               new SimpleSearch
                                                   {
                                                       SearchString = searchArgs.SearchString,
                                                       Operator = BinaryOperator.And
                                                   },
                                           SearchOptions = SearchConfig.SearchOptions
                                       };

                   // Column widths for a simple search come from the shared configuration.
                   m_FieldWidths = SearchConfig.FieldWidths;

                   m_Search.Run(m_SearchRequest, true, true, Global.Global.FrmMain);
               }
               catch (Exception exp)
               {
                   // If the search fails to start, the error is logged and shown, and the screen
                   // stays cleared.
                   _log.LogError(exp, "initiate Search");
                   string sMessage = LanguageService.GetString(LanguageIndex.MSG_062_03443) + " " + exp.Message; 
                   string sCaption = LanguageService.GetString(LanguageIndex.MSG_063_03437);

                   PELDEBEXMessageBox.Show(sMessage, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }

               return null;
           }

           private EventArgs AdvancedSearch(string key, object sender, EventArgs e)
           {
               // The dialog opens centred on the main form. Cancel returns before the screen is
               // cleared, so the current results stay.
               using (FrmSearchAdvanced dlg = new FrmSearchAdvanced())
               {
                   Library.FormLibrary.Common.CenterFormStartPosition(dlg, Global.Global.FrmMain);
                   if (dlg.ShowDialog(Global.Global.FrmMain) != DialogResult.OK)
                   {
                       return null;
                   }

                   try
                   {
                       // Brings the search panel into view, as ActionSearch also does.
                       Actions.PerformAction(ActionType.ShowNavBarItem, ActionId.Show, this,
                           new ShowNavBarItemArgs(NavBarItemType.Search));

                       m_IsPageNavigation = false;

                       EnableDisableControls();

                       m_FieldWidths = SearchConfig.FieldWidths;
                       m_SearchRequest = new SearchRequest
                                           {
                                               AdvancedSearch =
                                                   new AdvancedSearch
                                                       {
                                                           Conditions =
                                                               dlg.Conditions
                                                       },
                                               SearchOptions = SearchConfig.SearchOptions
                                           };
                       m_Search.Run(m_SearchRequest, true, true, Global.Global.FrmMain);

                   }
                   catch (Exception exp)
                   {
                       _log.LogError(exp, "initiate Search");
                       string sMessage = LanguageService.GetString(LanguageIndex.MSG_062_03443) + " " + exp.Message; 
                       string sCaption = LanguageService.GetString(LanguageIndex.MSG_063_03437);

                       PELDEBEXMessageBox.Show(sMessage, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                   }
               }

               return null;

           }

           private EventArgs ActionSearch(string key, object sender, EventArgs e)
           {
               // Handles ActionId.Search. The caller supplies the conditions, options and column
               // widths, so a saved search keeps its own layout instead of SearchConfig's.
               SearchEventArgs searchArgs = (SearchEventArgs)e;

               try
               {
                   Actions.PerformAction(ActionType.ShowNavBarItem, ActionId.Show, this,
                       new ShowNavBarItemArgs(NavBarItemType.Search));

                   m_IsPageNavigation = false;

                   EnableDisableControls();

                   m_SearchRequest = new SearchRequest
                                       {
                                           AdvancedSearch =
                                               new AdvancedSearch
                                                   {
                                                       Conditions = searchArgs.Conditions
                                                   },
                                           SearchOptions = searchArgs.Options
                                       };
                   m_FieldWidths = searchArgs.FieldWidths;
                   m_Search.Run(m_SearchRequest, true, true, Global.Global.FrmMain);
               }
               catch (Exception exp)
               {
                   _log.LogError(exp, "initiate Search");
                   string sMessage = LanguageService.GetString(LanguageIndex.MSG_062_03443) + " " + exp.Message;
                   string sCaption = LanguageService.GetString(LanguageIndex.MSG_063_03437);

                   PELDEBEXMessageBox.Show(sMessage, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

               }

               return null;
           }

           /// <summary>
           /// Runs when the search worker finishes, which may be off the UI thread, so the response
           /// is marshalled with BeginInvoke before any control is touched. The delegate is created
           /// once and reused for later searches. A failed or cancelled search binds nothing.
           /// </summary>
           private void SearchDone(object sender, bool ifSuccessful, SearchResponse ret)
           {
               if (!ifSuccessful)
               {
                   return;
               }
               if (m_RelatedReturnDelegate == null)
               {
                   m_RelatedReturnDelegate = SearchReturn;
               }
               BeginInvoke(m_RelatedReturnDelegate, ret);
           }

           private void EnableDisableControls()
           {
               // Also hides the email preview. ShowEmailPreviewPanel shows it again only for email
               // results.
               panelResult.Visible = false;
               // Puts the screen back to empty before a new search: no types in the list, a table
               // with no rows or columns, every action button hidden and no stored response.
               // m_SearchResult stays set until a type from the new response is chosen.
               lboxObjectType.Items.Clear();
               m_dt.Rows.Clear();
               m_dt.Columns.Clear();
               btnMapAddress.Visible = false;
               btnCopyClient.Visible = false;
               btnSelectRecord.Visible = false;
               btnReviewItem.Visible = false;
               btnTasker.Visible = false;
               btnSmsBulk.Visible = false;
               btnAddRoster.Visible = false;
               btnExcute.Visible = false;
               // Paging waits for a type of the new response to be chosen.
               ctrlPageNavigator.Enabled = false;
               m_SearchResponse = null;
           }

           /// <summary>
           /// <para>To load relative UI and property after "ret" is back.</para>
           /// </summary>
           /// <param name="ret">The object to be loaded on the UI.</param>
           private void SearchReturn(SearchResponse ret)
           {
               // A page response carries only the type that was paged. For example, paging
               // Contacts to their third page replaces only SearchResults[Contact]. The Company
               // entry of the first response stays as it was, and switching back to Contacts later
               // shows that third page.
               if (m_IsPageNavigation)
               {
                   m_IsPageNavigation = false;

                   ResultType key = m_SearchResult.Type;
                   SearchResult value = ret.SearchResults[key];
                   m_SearchResponse.SearchResults[key] = value;
                   m_SearchResult = value;

                   // Calls the list handler directly to rebuild the table, buttons and paging for
                   // the same type. The handler does not read its null event argument.
                   lboxObjectType_SelectedIndexChanged(lboxObjectType, null);
               }
               else
               {
                   // A full response replaces the stored one. The grid stays empty until a type is
                   // selected in the list.
                   m_SearchResponse = ret;

                   if (m_SearchResponse.SearchResults.Count == 0)
                   {
                       PELDEBEXMessageBox.Show(this, LanguageIndex.MSG_062_03444,
                           LanguageIndex.MSG_062_03445, MessageBoxButtons.OK,
                           MessageBoxIcon.Information);
                       return;
                   }

                   foreach (ResultType type in ret.SearchResults.Keys)
                   {
                       // Each list item holds a TypeHelper whose Value returns the ResultType to
                       // the handlers. Its caption is the plural type name followed by that type's
                       // total, formatted with MSG_061_03446.
                       ImageListBoxItem item = new ImageListBoxItem(
                           new TypeHelper(Library.ClientLibrary.Entity.GetResultTypePluralName(type) + " " +
                                          string.Format(LanguageIndex.MSG_061_03446, ret.SearchResults[type].Total), type),
                           IndexLib.GetTypeIconIndex(type));
                       lboxObjectType.Items.Add(item);
                   }
                   
               }
           }

           private void lboxObjectType_SelectedIndexChanged(object sender, EventArgs e)
           {  
               // Rebuilds the grid for the chosen type. The table is cleared first, so when no
               // type is chosen the grid is left empty.
               m_dt.Rows.Clear();
               m_dt.Columns.Clear();
               ctrlPageNavigator.Enabled = lboxObjectType.SelectedItems.Count != 0;

               if (((ListBoxItem) lboxObjectType.SelectedItem)?.Value == null)
               {
                   return;
               }

               #region permission check
               ResultType type = ((TypeHelper) ((ListBoxItem) lboxObjectType.SelectedItem).Value).Type;
               // Buttons shown by type: Tasker for Contact or Company; bulk SMS for Contact with
               // the SMS feature; roster for Contact or Company with the commission license; task
               // template for Contact, Company or Project with the advanced license. A Project
               // result with the advanced license, for example, shows only the task-template
               // button of these four.
               btnTasker.Visible = lboxObjectType.SelectedItems.Count != 0 &&
                   (type == ResultType.Contact ||
                    type == ResultType.Company);

               btnSmsBulk.Visible = Global.Global.IsEnabled(ClientFeatureType.SMSMarketingProcess) && lboxObjectType.SelectedItems.Count != 0 &&
                                    type == ResultType.Contact;
               btnAddRoster.Visible = m_LicenseOfComission
                                 && lboxObjectType.SelectedItems.Count != 0
                                 &&
                                 (type == ResultType.Contact || type == ResultType.Company);
               btnExcute.Visible = m_LicenseOfAdvanceCommission
                                      && lboxObjectType.SelectedItems.Count != 0
                                      &&
                                      (type == ResultType.Contact || type == ResultType.Company ||
                                       type == ResultType.Project);

               // All four start disabled. gridViewRelated_SelectionChanged enables them again once
               // rows are selected.
               btnTasker.Enabled =
                   btnSmsBulk.Enabled = btnAddRoster.Enabled = btnExcute.Enabled = false;
              
               btnReviewItem.Visible = type != ResultType.User;
               #endregion
               if (lboxObjectType.SelectedItems.Count != 0)
               {
                   DisplaySearchResult(((TypeHelper)((ListBoxItem) lboxObjectType.SelectedItem).Value).Type);
               }
           }

           private void DisplaySearchResult(ResultType type)
           {
               // Shows the stored result of one type. A zero total returns before any column is
               // built, so the grid stays empty.
               m_SearchResult = m_SearchResponse.SearchResults[type];
               if (m_SearchResult.Total == 0)
               {
                   return;
               }

               // Paging is worked out first, so the navigator matches the page being shown.
               ComputePaginationIndex();

               // The table gets its columns and rows before the grid columns are built on the same
               // field names.
               BuildResultTable();
               BuildResultColumns();

               // Shows the email preview only for Email results and hides it for any other type.
               ShowEmailPreviewPanel();
               // Selecting the first row gives the action buttons and the email preview a row to
               // start from.
               gridViewRelated.SelectRow(0);
           }       

           private void BuildResultTable()
           {
               // The columns are the id, an icon, the contact id for User results (read later by
               // LocateRecord), then one typed column for each requested field. Each result then
               // becomes a row with its id, an icon for its type and every field whose name
               // matches a column.
               m_dt.Columns.Add(CV.ID, typeof(Guid));
               m_dt.Columns.Add("CustomTypeIcon", typeof(Image));

               if (m_SearchResult.Type == ResultType.User)
               {
                   m_dt.Columns.Add(CV.CONTACT_ID, typeof(Guid));
               }
               else if (m_SearchResult.Type == ResultType.Opportunity)
               {
                   if (m_OpportunityStages == null)
                   {
                       // Loaded once and kept; later opportunity results reuse this dictionary.
                       m_OpportunityStages = ServerProvider.Server.OpportunityStageDB.LoadAll().ToDictionary(x => x.Id);
                   }
               }

               IList<string> fieldNameList = m_SearchRequest.SearchOptions.FieldNames[m_SearchResult.Type];
               foreach (string fieldName in fieldNameList)
               {
                   FieldType fieldType = IndexLib.GetFieldType(m_SearchResult.Type, fieldName);
                   DataColumn c = new DataColumn(fieldName, IndexLib.GetTypeFromFieldType(fieldType));
                   if (m_SearchResult.Type == ResultType.Appointment)
                   {
                       if (fieldName == CV.RecordDate || fieldName == CV.Timestamp)
                       {
                           // Appointment record dates and timestamps are marked as local times in
                           // the DataTable.
                           c.DateTimeMode = DataSetDateTime.Local;
                       }
                   }

                   m_dt.Columns.Add(c);                   
               }
       
               foreach (Result result in m_SearchResult.Results)
               {
                   DataRow dr = m_dt.NewRow();
                   dr[CV.ID] = result.Id;
                   dr["CustomTypeIcon"] = IndexLib.GetTypeIcon(m_SearchResult.Type);

                   if (m_SearchResult.Type == ResultType.Opportunity)
                   {
                       // SingleOrDefault throws if a result has more than one field with this
                       // name.
                       ResultField field = result.Fields.SingleOrDefault(f => f.Name == CV.StageId);

                       if (field != null)
                       {
                           Guid temp = (Guid) field.Value;

                           OpportunityStage st = m_OpportunityStages.Values.FirstOrDefault(t => t.Id == temp);
                           if (st != null)
                           {
                               // A stage marked as won shows the sales icon instead of the type
                               // icon. Every other stage keeps the type icon.
                               if (st.IsCompletedWon)
                               {
                                   dr["CustomTypeIcon"] = ControlIconList.ImageList.Images[ControlIconList.Sales];
                               }
                           }
                       }
                   }
                   else if (m_SearchResult.Type == ResultType.Invoice)
                   {
                       ResultField field = result.Fields.SingleOrDefault(f => f.Name == CV.Type);

                       if (field != null)
                       {
                           // Invoices and estimates each get their own icon. Any other invoice
                           // type keeps the type icon.
                           InvoiceType invoiceType = (InvoiceType) field.Value;

                           if (invoiceType == InvoiceType.Invoice)
                           {
                               dr["CustomTypeIcon"] = ControlIconList.ImageList.Images[ControlIconList.Invoice];
                           }
                           else if (invoiceType == InvoiceType.Estimate)
                           {
                               dr["CustomTypeIcon"] = ControlIconList.ImageList.Images[ControlIconList.Estimate];
                           }
                       }
                   }
                   foreach (ResultField field in result.Fields)
                   {
                       // A field is stored only when the table has a column with its name; other
                       // fields are not kept in the row.
                       if (dr.Table.Columns.Contains(field.Name))
                       {
                          dr[field.Name] = field.Value;
                       }
                       if (m_SearchResult.Type == ResultType.User && field.Name == CV.CONTACT_ID)
                       {
                           dr[field.Name] = field.Value;
                       }
                   }
                   m_dt.Rows.Add(dr);
               }
           }

           private void BuildResultColumns()
           {
               // Replaces the grid columns with the icon column and one column for each requested
               // field that has an attribute name, picks a display format from the field's
               // FieldType, then applies saved widths.
               gridViewRelated.Columns.Clear();

               gridViewRelated.Columns.Add(GetImageGridColumn());

               foreach (string fieldName in m_SearchRequest.SearchOptions.FieldNames[m_SearchResult.Type])
               {
                   string caption = Library.ClientLibrary.Entity.GetAttributeName(m_SearchResult.Type, fieldName);
                   // A field with no caption keeps its table column but gets no grid column. The
                   // width loop below skips it because the column lookup returns null.
                   if (caption == null)
                   {
                       continue;
                   }
                   FieldType fieldType = IndexLib.GetFieldType(m_SearchResult.Type, fieldName);

                   GridColumn col = gridViewRelated.Columns.AddField(fieldName);

                   col.Caption = caption;

                   if (fieldType == FieldType.Date)
                   {
                       col.DisplayFormat.FormatType = FormatType.DateTime;
                       // "d" is the culture's short date pattern, so only the date part is shown.
                       col.DisplayFormat.FormatString = "d";

                       RepositoryItemDateEdit repositoryItemDateEdit = new RepositoryItemDateEdit();
                       col.ColumnEdit = repositoryItemDateEdit;
                       // The date editor shows DateTime.MinValue as empty text, so unset dates
                       // appear blank.
                       repositoryItemDateEdit.NullDate = DateTime.MinValue;
                       repositoryItemDateEdit.NullText = string.Empty;
                   }
                   else if (fieldType == FieldType.Time)
                   {
                       col.DisplayFormat.FormatType = FormatType.DateTime;
                       col.DisplayFormat.FormatString = @"hh\:mm\:ss";
                   }
                   else if (fieldType == FieldType.Integer)
                   {
                       col.DisplayFormat.FormatType = FormatType.Numeric;
                       // The custom format "#" shows no digits for 0, so a zero count appears
                       // blank while 42 stays 42.
                       col.DisplayFormat.FormatString = "#";
                   }
                   else if (fieldType == FieldType.DateTime)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       // DateTime fields are formatted by UtcDateTimeFormat and treat
                       // DateTime.MinValue as blank, as date fields do.
                       col.DisplayFormat.Format = UtcDateTimeFormat.Instance;

                       RepositoryItemDateEdit repositoryItemDateEdit = new RepositoryItemDateEdit();
                       col.ColumnEdit = repositoryItemDateEdit;
                       repositoryItemDateEdit.NullDate = DateTime.MinValue;
                       repositoryItemDateEdit.NullText = string.Empty;
                   }
                   else if (fieldType == FieldType.Money || fieldType == FieldType.Decimal)
                   {
                       col.DisplayFormat.FormatType = FormatType.Numeric;
                       // "c" formats the value as currency in the current culture, right-aligned
                       // like the other amounts.
                       col.DisplayFormat.FormatString = "c";
                       col.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                   }
                   else if (fieldType == FieldType.Percent)
                   {
                       col.DisplayFormat.FormatType = FormatType.Numeric;
                       // "p" multiplies by 100, so a stored 0.25 is shown as 25 percent in the
                       // culture's style.
                       col.DisplayFormat.FormatString = "p";
                       col.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                   }
                   else if (fieldType == FieldType.DataSize)
                   {                      
                        col.DisplayFormat.FormatType = FormatType.Custom;
                        // From here on, each custom field type is turned into text by its own
                        // formatter instance.
                        col.DisplayFormat.Format = SizeFormat.Instance;
                   }
                   else if (fieldType == FieldType.Duration)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = DurationFormat.Instance;
                   }
                   else if (fieldType == FieldType.ProjectPriority)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = ProjectPriorityFormat.Instance;
                   }
                   else if (fieldType == FieldType.ProjectStatus)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = ProjectStatusFormat.Instance;
                   }
                   else if (fieldType == FieldType.ProjectType)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = ProjectTypeFormat.Instance;
                   }
                   else if (fieldType == FieldType.OpportunityStage)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = OpportunityStageFormat.Instance;
                   }
                   else if (fieldType == FieldType.OpportunityType)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = OpportunityTypeFormat.Instance;
                   }
                   else if (fieldType == FieldType.OpportunityCurrency)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = OpportunityCurrencyFormat.Instance;
                   }
                   else if (fieldType == FieldType.User)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = UserFormat.Instance;
                   }
                   else if (fieldType == FieldType.PhoneStage)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = PhoneStageFormat.Instance;
                   }
                   else if (fieldType == FieldType.TaskPriority)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = TaskPriorityFormat.Instance;
                   }
                   else if (fieldType == FieldType.TaskStatus)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = TaskStatusFormat.Instance;
                   }
                   else if (fieldType == FieldType.TaskType)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = TaskTypeFormat.Instance;
                   }
                   else if (fieldType == FieldType.TaskUser)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = UserFormat.Instance;
                   }
                   else if (fieldType == FieldType.AppointmentUser)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = UserFormat.Instance;
                   }
                   else if (fieldType == FieldType.NoteType)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = NoteTypeFormat.Instance;
                   }
                   else if (fieldType == FieldType.InvoiceStatus)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = InvoiceStatusFormat.Instance;
                   }
                   else if (fieldType == FieldType.WaybillStatus)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = WaybillStatusFormat.Instance;
                   }
                   else if (fieldType == FieldType.WaybillServiceType)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = WaybillServiceTypeFormat.Instance;
                   }
                   else if (fieldType == FieldType.WaybillPackageType)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = WaybillPackageTypeFormat.Instance;
                   }
                   else if (fieldType == FieldType.InvoiceCurrency)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = InvoiceCurrencyFormat.Instance;
                       col.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                   }
                   else if (fieldType == FieldType.AppointmentCategory)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       col.DisplayFormat.Format = CalendarCategoryFormat.Instance;
                   }
                   else if (fieldType == FieldType.AppointmentClass || fieldType == FieldType.AppointmentType || 
                       fieldType == FieldType.AppointmentLocation || fieldType == FieldType.AppointmentStatus ||
                       fieldType == FieldType.AppointmentPriority ||
                       fieldType == FieldType.Country || fieldType == FieldType.State || fieldType == FieldType.ItemImportSource)
                   {
                       col.DisplayFormat.FormatType = FormatType.Custom;
                       // All the enum-like field types listed here share EnumFormat.
                       col.DisplayFormat.Format = EnumFormat.Instance;
                   }
                   // Each new column is placed after the visible ones, so the columns follow the
                   // order of FieldNames, after the icon column.
                   col.VisibleIndex = gridViewRelated.VisibleColumns.Count;
               }

               // A saved width is used only for a field that has both a grid column and a stored
               // width. For example, widths {Name: 150} for Contacts set the Name column to 150
               // and leave the others at their defaults.
               if (m_FieldWidths != null && m_FieldWidths.TryGetValue(m_SearchResult.Type,
                   out SerializableDictionary<string, int> widths))
               {
                   foreach (string input in m_SearchRequest.SearchOptions.FieldNames[m_SearchResult.Type])
                   {
                       GridColumn col = gridViewRelated.Columns[input];
                       if (col == null || !widths.TryGetValue(input, out int width))
                       {
                           continue;
                       }

                       col.Width = width;
                   }
               }
           }

           private GridColumn GetImageGridColumn()
           {
               // Builds the fixed first column that shows the CustomTypeIcon image. It is 20
               // pixels wide, clipped, has a blank caption, is hidden from the customization form,
               // and cannot be edited, focused, moved, resized or sorted.
               var col = new GridColumn
               {
                   FieldName = "CustomTypeIcon",
                   VisibleIndex = 0
               };

               RepositoryItemPictureEdit ri = new RepositoryItemPictureEdit
               {
                   BorderStyle = BorderStyles.NoBorder,
                   SizeMode = PictureSizeMode.Clip,
                   Name = "pictureEdit"
               };

               col.ColumnEdit = ri;
               col.Caption = " ";
               col.Width = 20;

               col.OptionsColumn.AllowEdit = false;
               col.OptionsColumn.AllowFocus = false;
               col.OptionsColumn.AllowMove = false;
               col.OptionsColumn.AllowSize = false;
               col.OptionsColumn.AllowSort = DefaultBoolean.False;
               col.OptionsColumn.FixedWidth = true;
               col.OptionsColumn.ReadOnly = true;
               col.OptionsColumn.ShowInCustomizationForm = false;
               return col;
           }

           private void gridViewRelated_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
           {
               // For Project results, task complete and due dates on or before the SQL Server
               // minimum date, 1 January 1753, are drawn as empty text. A DateTime.MinValue stored
               // for an unset date therefore also shows blank.
               if (m_SearchResult.Type == ResultType.Project && (StringUtils.EqualsInvariant(e.Column.Name, CV.TaskComplete) ||
                                                              StringUtils.EqualsInvariant(e.Column.Name, CV.TaskDue)))
               {
                   DateTime value = Convert.ToDateTime(e.CellValue);
                   if (value <= SqlDateTime.MinValue.Value)
                   {
                       e.DisplayText = string.Empty;
                   }
               }
           }

           private void gridViewRelated_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
           {
               // Updates the single-row buttons when the focused row changes and loads the focused
               // email into the preview. If no type is chosen, there is nothing to update.
               if (!(lboxObjectType.SelectedItem is ListBoxItem node))
               {
                   return;
               }
               ResultType type = ((TypeHelper)node.Value).Type;

               // Review is hidden for User results, matching SelectRecord, which does nothing for
               // them.
               btnReviewItem.Visible = gridViewRelated.FocusedRowHandle != int.MinValue && type != ResultType.User;
               btnSelectRecord.Visible = gridViewRelated.FocusedRowHandle != int.MinValue;
               btnCopyClient.Visible = gridViewRelated.FocusedRowHandle != int.MinValue && ( type == ResultType.Contact || type == ResultType.Company );

               // The map button needs the TaskTemplate feature and a Contact or Company type. It
               // is enabled only when some selected row has an address.
               btnMapAddress.Visible = Global.Global.IsEnabled(ClientFeatureType.TaskTemplate) && ( type == ResultType.Contact || type == ResultType.Company );

               if (btnMapAddress.Visible)
               {
                   btnMapAddress.Enabled = ExistItemAddress();
               }
               // LoadFocusedEmail returns at once for any type other than Email.
               LoadFocusedEmail();
           }

           private bool ExistItemAddress()
           {
               // Returns true as soon as one selected row gives a non-blank address. Until then it
               // loads the entities one at a time, so a selection with no addresses loads every
               // row.
               foreach (int i in gridViewRelated.GetSelectedRows())
               {
                    if (!string.IsNullOrWhiteSpace(GetFormattedItemAddress(i)))
                    {
                        //if there are address to be displayed in selected row.
                        return true;
                    }               
               }

               return false;
           }

           private string GetFormattedItemAddress(int i)
           {
               // Returns the formatted postal address of row i. It gives null for the no-row
               // handle, an empty id, or a missing entity or address. Company results are read as
               // companies and every other type as contacts.
               if (i != int.MinValue)
               {
                   Guid itemId = (Guid)((DataRowView) gridViewRelated.GetRow(i)).Row[CV.ID];
                   if (itemId != Guid.Empty)
                   {
                       EntityType entityType = ((TypeHelper)((ListBoxItem) lboxObjectType.SelectedItem).Value).Type ==
                                               ResultType.Company
                                               ? EntityType.Company
                                               : EntityType.Contact;
                       return CommonDB.GetEntityItem(new Entity(entityType, itemId))?.PostAddress?.ToString();
                   }
               }

               return null;
           }

           private void ComputePaginationIndex()
           {
               // The page count is the total divided by the page size, rounded up. For example,
               // Total 45 with PageSize 20 gives 3 pages. On PageNumber 0 the caption is "1 / 3",
               // first and previous are off and next and last are on; on PageNumber 2 it is the
               // other way round.
               m_TotalPages = (int)Math.Ceiling(m_SearchResult.Total /(double) m_SearchRequest.SearchOptions.PageSize);

               ctrlPageNavigator.TextCaption = $"{m_SearchResult.PageNumber + 1} / {m_TotalPages}";

               ctrlPageNavigator.PrevPageEnabled =
                   ctrlPageNavigator.PrevEnabled = ctrlPageNavigator.FirstEnabled =m_SearchResult.PageNumber != 0;

               ctrlPageNavigator.NextPageEnabled =
                   ctrlPageNavigator.NextEnabled = ctrlPageNavigator.LastEnabled= m_SearchResult.PageNumber != m_TotalPages - 1; 
           }
           
           private void CtrlPageNavigator_ButtonClick(object sender, ButtonClickEventArgs e)
           {
               // Moves m_SearchResult.PageNumber and requests that page for the current type.
               // First and Last jump to the ends, Prev and Next move one page, and PrevPage and
               // NextPage move five pages, stopping at the ends. With 10 pages, NextPage from
               // index 7 gives 9 because 12 is not below 10, and PrevPage from index 3 gives 0.
               if (e.Button == ButtonType.First)
               {
                   m_SearchResult.PageNumber = 0;
               }
               else if (e.Button == ButtonType.Last)
               {
                   m_SearchResult.PageNumber = m_TotalPages - 1;
               }
               else if (e.Button == ButtonType.Prev)
               {
                   m_SearchResult.PageNumber--;
               }
               else if (e.Button == ButtonType.Next)
               {
                   m_SearchResult.PageNumber++;
               }
               else if (e.Button == ButtonType.PrevPage)
               {
                   m_SearchResult.PageNumber = m_SearchResult.PageNumber - 5 >= 0
                                               ? m_SearchResult.PageNumber - 5
                                               : 0;
               }
               else if (e.Button == ButtonType.NextPage)
               {
                   m_SearchResult.PageNumber = m_SearchResult.PageNumber + 5 < m_TotalPages
                                               ? m_SearchResult.PageNumber + 5
                                               : m_TotalPages - 1;
               }
               // The request's own options are switched to this type and page only for this
               // request. They are reset after Run so a later new search starts from page 0 with
               // the previous type. In the simple and advanced paths they are
               // SearchConfig.SearchOptions; a saved search carries its own.
               ResultType oldType = m_SearchRequest.SearchOptions.Type;
               try
               {
                   // Set before Run so the response takes the merge branch in SearchReturn.
                   m_IsPageNavigation = true;
                   m_SearchRequest.SearchOptions.Type = m_SearchResult.Type;
                   m_SearchRequest.SearchOptions.PageNumber = m_SearchResult.PageNumber;
                   m_Search.Run(m_SearchRequest, true, true, Global.Global.FrmMain);
               }
               catch (Exception exp)
               {
                   _log.LogError(exp, "initiate Search");
                   string sMessage = LanguageService.GetString(LanguageIndex.MSG_062_03443) + " " + exp.Message; 
                   string sCaption = LanguageService.GetString(LanguageIndex.MSG_063_03437);

                   PELDEBEXMessageBox.Show(sMessage, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

               }
               m_SearchRequest.SearchOptions.PageNumber = 0;
               m_SearchRequest.SearchOptions.Type = oldType;
           }
           #endregion Search

           #region Left
           /// <summary>
           /// Opens the record focused in gridViewRelated
           /// </summary>
           /// <param name="sender">System sender</param>
           /// <param name="e">System event</param>
           private void btnReviewItem_Click(object sender, EventArgs e)
           {
               DataRow row = gridViewRelated.GetFocusedDataRow();
               if (row != null)
               {
                   SelectRecord(row);
               }
           }

           /// <summary>
           /// To deal with the event when the select item in gridViewRelated is double Clicked
           /// </summary>
           /// <param name="sender">System sender</param>
           /// <param name="e">System event</param>
           private void gridViewRelated_DoubleClick(object sender, EventArgs e)
           {
               if (!(sender is GridView view)) return;

               Point pt = view.GridControl.PointToClient(Control.MousePosition);
               // The mouse position is converted to grid coordinates. A double-click on a header
               // or on empty space opens nothing.
               GridHitInfo hitInfo = view.CalcHitInfo(pt);
               if (!hitInfo.InRow) return;

               DataRow row = view.GetDataRow(hitInfo.RowHandle);
               if (row != null)
               {
                   SelectRecord(row);
               }
           }

           private void SelectRecord(DataRow drRow)
           {
               // Opens the row's record according to the chosen type. Contact, Company, Project
               // and Supplier ids open as entities, their ResultType name parsed as the EntityType
               // of the same name. Employee rows open through OpenUser. Document, User and Waybill
               // rows open nothing, and any type not listed throws ArgumentOutOfRangeException.
               ResultType collectionType =
                   ((TypeHelper) ((ListBoxItem) lboxObjectType.SelectedItem).Value).Type;
               // BuildResultTable sets the id column for every row.
               Guid id = (Guid) drRow[CV.ID];

               switch (collectionType)
               {
                   case ResultType.Contact:
                   case ResultType.Company:
                   case ResultType.Project:
                   case ResultType.Supplier:
                       OpenEntityItem((EntityType) Enum.Parse(typeof(EntityType), collectionType.ToString()), id);
                       break;
                   case ResultType.Appointment:
                       OpenCalendarItem(id);
                       break;
                   case ResultType.Note:
                       OpenNote(id);
                       break;
                   case ResultType.Email:
                       OpenEmail(id);
                       break;
                   case ResultType.Task:
                       OpenTask(id);
                       break;
                   case ResultType.Phone:
                       OpenPhoneLine(id);
                       break;
                   case ResultType.Scan:
                       OpenScan(id);
                       break;
                   case ResultType.Employee:
                       OpenUser(id);
                       break;
                   case ResultType.Opportunity:
                       OpenOpportunity(id);
                       break;
                   case ResultType.Roster:
                       OpenRoster(id);
                       break;
                   case ResultType.Quote:
                       OpenQuote(id);
                       break;
                   case ResultType.Invoice:
                       OpenInvoice(id);
                       break;
                   case ResultType.Ticket:
                       OpenTicket(id);
                       break;
                   case ResultType.SMS:
                       OpenSms(id);
                       break;
                   case ResultType.Document:
                   case ResultType.User:
                   case ResultType.Waybill:
                       break;
                   default:
                       throw new ArgumentOutOfRangeException();
               }
           }

           private void OpenTicket(Guid id)
           {
               // If the Open action fails, the error is logged with the id and a warning naming
               // the item in lower case is shown.
               try
               {
                   IdEventArgs args = new IdEventArgs(id);
                   Actions.PerformAction(ActionType.Ticket, ActionId.Open, this, args);
               }
               catch (Exception ex)
               {
                   _log.LogError(ex, "OpenTicket", id);
                   PELDEBEXMessageBox.Show(
                       LanguageService.GetString(LanguageIndex.MSG_081_04014, ItemName.Ticket.ToLower()),
                       LanguageService.GetString(LanguageIndex.MSG_081_04015, ItemName.Ticket.ToLower()),
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
           }

           private void OpenInvoice(Guid id)
           {
               // Handled as OpenTicket is, except the item name keeps its case.
               try
               {
                   IdEventArgs args = new IdEventArgs(id);
                   Actions.PerformAction(ActionType.Invoice, ActionId.Open, this, args);
               }
               catch (Exception ex)
               {
                   _log.LogError(ex, "OpenInvoice", id);
                   PELDEBEXMessageBox.Show(
                       LanguageService.GetString(LanguageIndex.MSG_081_04014, ItemName.Invoice),
                       LanguageService.GetString(LanguageIndex.MSG_081_04015, ItemName.Invoice),
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
           }

           private void OpenQuote(Guid id)
           {
               // A failing Quote action is not caught here, unlike in OpenTicket, so it reaches
               // the caller.
               Actions.PerformAction(ActionType.Quote, ActionId.Open, this, new IdEventArgs(id));
           }

           private void OpenRoster(Guid id)
           {
               IdEventArgs args = new IdEventArgs(id);
               Actions.PerformAction(ActionType.Roster, ActionId.Open, this, args);
           }

           private void OpenEntityItem(EntityType entityType, Guid id)
           {         
               // Opens the entity through the Entity Update action with a LoadFormArgs for the
               // given type and id.
               Entity entity = new Entity(entityType, id);
               LoadFormArgs args = new LoadFormArgs(entity);
               Actions.PerformAction(ActionType.Entity, ActionId.Update, this, args);              
           }

           /// <summary>
           /// Displays the email with the given id.
           /// </summary>
           /// <param name="id">the id of email which you want to display in UI</param>
           private void OpenEmail(Guid id)
           {
               ViewEmailEventArgs args = new ViewEmailEventArgs(id, null);
               Actions.PerformAction(ActionType.Email, ActionId.View, this, args);
           }

           private void OpenNote(Guid id)
           {
               // Asks the NoteManager entry for a module and passes the note id to its ViewNote
               // action.
               ModuleInfoCollection.InstanceOf()[ModuleId.NoteManager].CreateModule(true)
               .PerformAction(ActionId.ViewNote, this, new IdEventArgs(id));
           }

           /// <summary>
           /// Open selected calendar item
           /// </summary>
           /// <param name="itemId">calendar item id</param>
           public void OpenCalendarItem(Guid itemId)
           {
               // Opens the appointment through the Calendar ViewAppointment action; failures are
               // not caught here.
               Actions.PerformAction(ActionType.Calendar, ActionId.ViewAppointment,
                   this, new ViewAppointmentArgs(itemId));
           }

           /// <summary>
           /// Open selected phone item
           /// </summary>
           /// <param name="itemId">phone line id</param>
           public void OpenPhoneLine(Guid itemId)
           {
               try
               {
                   IdEventArgs args = new IdEventArgs(itemId);
                   Actions.PerformAction(ActionType.Phone, ActionId.Open, this, args);
               }
               catch (Exception ex)
               {
                   _log.LogError(ex, "OpenPhoneLine", itemId);
                   PELDEBEXMessageBox.Show(
                       LanguageService.GetString(LanguageIndex.MSG_081_04014, ItemName.Phone.ToLower()),
                       LanguageService.GetString(LanguageIndex.MSG_081_04015, ItemName.Phone.ToLower()),
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
           }

           private void OpenTask(Guid id)
           {                
               // Uses the TaskManager's primary module instead of creating one. The task is opened
               // first, then the module's UI is shown.
               IModule taskManager = ModuleInfoCollection.InstanceOf()[ModuleId.TaskManager].PrimaryModule;
               taskManager.PerformAction(ActionId.Open, this, new IdEventArgs(id));
               taskManager.ShowUI(false, null, true);
           }

           /// <summary>
           /// To open and view the scan item.
           /// </summary>
           /// <param name="id">scan id</param>
           private void OpenScan(Guid id)
           {
               // Opens the stored scan file with its default program through the shell. If the
               // path does not exist, nothing opens and no message is shown. Disposing the Process
               // object after Start releases only the local handle; the started program keeps
               // running.
               string sPath = ServerProvider.Server.ScanDB.ReadPath(id);
               if (File.Exists(sPath))
               {
                   using (Process proc = new Process())
                   {
                       ProcessStartInfo start = new ProcessStartInfo { FileName = sPath };
                       proc.StartInfo = start;
                       proc.StartInfo.UseShellExecute = true;
                       proc.Start();
                   }
               }
           }

           private void OpenUser(Guid userId)
           {
               try
               {
                   // Opens the user through the User Open action. Failures are logged with the id
                   // and shown as a warning.
                   IdEventArgs args = new IdEventArgs(userId);
                   Actions.PerformAction(ActionType.User, ActionId.Open, this, args);
               }
               catch (Exception ex)
               {
                   _log.LogError(ex, "OpenUser", userId);
                   PELDEBEXMessageBox.Show(
                       LanguageService.GetString(LanguageIndex.MSG_081_04014, ItemName.Task.ToLower()),
                       LanguageService.GetString(LanguageIndex.MSG_081_04015, ItemName.Task.ToLower()),
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
           }


           private void OpenOpportunity(Guid itemId)
           {
               try
               {
               // Failures of the Opportunity Open action are logged with the id and shown, as in
               // OpenTicket.
               Actions.PerformAction(ActionType.Opportunity, ActionId.Open, this, new IdEventArgs(itemId));
               }
               catch (Exception ex)
               {
                   _log.LogError(ex, "OpenOpportunity", itemId);
                   PELDEBEXMessageBox.Show(
                       LanguageService.GetString(LanguageIndex.MSG_081_04014, ItemName.Opportunity.ToLower()),
                       LanguageService.GetString(LanguageIndex.MSG_081_04015, ItemName.Opportunity.ToLower()),
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
               } 
           }  


           private void OpenSms(Guid id)
           {
               try {
                   IdEventArgs args = new IdEventArgs(id);
                   Actions.PerformAction(ActionType.SMSBulk, ActionId.OpenBulkSMS, this, args);
               }
               catch (Exception ex)
               {
                   _log.LogError(ex, "OpenSMS", id);
                   PELDEBEXMessageBox.Show(
                       LanguageService.GetString(LanguageIndex.MSG_081_04014, ItemName.SMS.ToLower()),
                       LanguageService.GetString(LanguageIndex.MSG_081_04015, ItemName.SMS.ToLower()),
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
           }

           /// <summary>
           /// Locates the record focused in gridViewRelated in its own panel
           /// </summary>
           /// <param name="sender">System sender</param>
           /// <param name="e">System event</param>
           private void btnSelectRecord_Click(object sender, EventArgs e)
           {
               DataRow drRow = gridViewRelated.GetFocusedDataRow();
               if (drRow != null)
               {
                   LocateRecord(drRow);
               }
           }

           private void LocateRecord(DataRow drRow)
           {
               // Shows where the row's record lives instead of opening it. Here ResultType is
               // combined as flags, so each group is a set of types and a bitwise and tests
               // membership. Entity types select the entity, related types select the entity they
               // belong to, other item types select the item in its panel, and User rows select
               // the user by contact id.
               const ResultType entityTypes = ResultType.Contact | ResultType.Company | ResultType.Project | ResultType.Supplier;
               const ResultType relatedItemTypes = ResultType.Appointment | ResultType.Note | ResultType.Email | ResultType.Document;
               const ResultType itemTypes = ResultType.Task | ResultType.Phone | ResultType.Employee | ResultType.Opportunity |
                                            ResultType.Roster | ResultType.Quote | ResultType.Invoice | ResultType.Waybill |
                                            ResultType.Ticket | ResultType.SMS;

               ResultType collectionType =
                   ((TypeHelper)((ListBoxItem)lboxObjectType.SelectedItem).Value).Type;
               Guid id = (Guid)drRow[CV.ID];

               if ((collectionType & entityTypes) != 0)
               {
                   // Enum.Parse needs the ResultType name to exist in EntityType as well; a name
                   // missing there throws ArgumentException.
                   Entity entity = new Entity((EntityType)Enum.Parse(typeof(EntityType), collectionType.ToString()), id);
                   LocateEntity(entity, null);
                   return;
               }

               if ((collectionType & relatedItemTypes) != 0)
               {
                   ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), collectionType.ToString());
                   // The user's own relations are read first, then the shared ones. The left side
                   // of the first relation is taken as the owning entity. A record with no
                   // relation at all locates nothing.
                   IList<ItemRelation> relations = ServerProvider.Server.ItemRelationDB.ListAll(Global.Global.LoginUserId, itemType, id);
                   if (relations.Count == 0)
                   {
                       relations = ServerProvider.Server.ItemRelationDB.ListAllShared(Global.Global.LoginUserId, itemType, id);
                   }
                   if (relations.Count > 0)
                   {
                       EntityType leftType = relations[0].LeftType;
                       Guid leftId = relations[0].LeftId;
                       Item item = new Item(itemType, id);
                       Entity entity = new Entity(leftType, leftId);
                       LocateEntity(entity, item);
                   }
               }
               else
               {
                   if ((collectionType & itemTypes) != 0)
                   {
                       Item item = new Item((ItemType)Enum.Parse(typeof(ItemType), collectionType.ToString()), id);
                       LocateItem(item);
                       return;
                   }
                   if (collectionType == ResultType.User)
                   {
                       // The CONTACT_ID column exists only for User results; BuildResultTable adds
                       // it.
                       Guid contactId = (Guid)drRow[CV.CONTACT_ID];
                       LocateUser(contactId, id);
                   }
               }
           }

           private void LocateUser(Guid contactId, Guid userId)
           {
               // Shows the User panel, then selects the user by both contact id and user id.
               Actions.PerformAction(ActionType.ShowNavBarItem, ActionId.Show, this,
                   new ShowNavBarItemArgs(NavBarItemType.User));
               ItemGuidDoubleArgs args = new ItemGuidDoubleArgs(contactId, userId);
               Actions.PerformAction(ActionType.EmployeePanel, ActionId.SelectUser, this, args);
           }

           private void LocateItem(Item item)
           {
               // Shows the panel for the item type, then sends Select with the item id to that
               // panel's action type. An item type not matched below only gets its panel shown.
               Actions.PerformAction(ActionType.ShowNavBarItem, ActionId.Show, this,
                   new ShowNavBarItemArgs(ShellUtils.ConvertEntityType(item.ItemType)));
               IdEventArgs args = new IdEventArgs(item.ItemId);
               if (item.ItemType == ItemType.Task)
               {
                   Actions.PerformAction(ActionType.TaskPanel, ActionId.Select, this, args);
                   return;
               }
               if (item.ItemType == ItemType.Phone)
               {
                   Actions.PerformAction(ActionType.PhonePanel, ActionId.Select, this, args);
                   return;
               }
               if (item.ItemType == ItemType.Opportunity)
               {
                   Actions.PerformAction(ActionType.OpportunityPanel, ActionId.Select, this, args);
                   return;
               }
               if (item.ItemType == ItemType.Employee)
               {
                   Actions.PerformAction(ActionType.EmployeePanel, ActionId.Select, this, args);
                   return;
               }
               if (item.ItemType == ItemType.Roster)
               {
                   Actions.PerformAction(ActionType.RosterPanel, ActionId.Select, this, args);
                   return;
               }
               if (item.ItemType == ItemType.Quote)
               {
                   Actions.PerformAction(ActionType.QuotePanel, ActionId.Select, this, args);
                   return;
               }
               if (item.ItemType == ItemType.Invoice)
               {
                   Actions.PerformAction(ActionType.InvoicePanel, ActionId.Select, this, args);
                   return;
               }
               if (item.ItemType == ItemType.Waybill)
               {
                   Actions.PerformAction(ActionType.WaybillPanel, ActionId.Select, this, args);
                   return;
               }
               if (item.ItemType == ItemType.Ticket)
               {
                   Actions.PerformAction(ActionType.TicketPanel, ActionId.Select, this, args);
                   return;
               }
               if (item.ItemType == ItemType.SMS)
               {
                   Actions.PerformAction(ActionType.SMSPanel, ActionId.Select, this, args);
               }
           }

           private void LocateEntity(Entity entity, Item item = null)
           {
               // Loads the entity; if it is missing, a warning is shown and no navigation happens.
               // When an item is given, the selection also carries the item type and the item.
               IEntityItem entityItem = CommonDB.GetEntityItem(entity);
               if (entityItem == null)
               {
                   PELDEBEXMessageBox.Show(LanguageService.GetString(LanguageIndex.MSG_062_03447),
                       LanguageService.GetString(LanguageIndex.MSG_062_03448),
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
                   return;
               }
               SelectItemsArgs args;
               if (item == null)
               {
                   args = new SelectItemsArgs(entity.EntityType, new IEntityItem[] { entityItem });
               }
               else
               {
                   List<IEntityItem> arrEntityItem = new List<IEntityItem> { entityItem };
                   args = new SelectItemsArgs(entity.EntityType, item.ItemType, arrEntityItem, item);
               }
               // The panel for the entity type is shown before the business panel is told what to
               // select.
               Actions.PerformAction(ActionType.ShowNavBarItem, ActionId.Show, this,
                   new ShowNavBarItemArgs(ShellUtils.ConvertEntityType(entity.EntityType)));

               Actions.PerformAction(ActionType.BusinessPanel, ActionId.SelectItems, this, args);
           }
           #endregion Left

           #region Related results grid
           private void ShowEmailPreviewPanel()
           {
               // The preview module is created once, for the first Email result, and docked to
               // fill panelResult; later calls only switch visibility.
               if (m_SearchResult != null && m_SearchResult.Type == ResultType.Email)
               {
                   if (m_ctrlEmailPreview == null)
                   {
                       m_ctrlEmailPreview = ModuleInfoCollection.InstanceOf()[ModuleId.EmailPreview]
                           .CreateModule(this, true);
                       m_ctrlEmailPreview.InstanceId = CoreModule.DEFAULT_INSTANCE;
                       UserControl pview = (UserControl) m_ctrlEmailPreview;
                       pview.Dock = DockStyle.Fill;
                       panelResult.Controls.Add(pview);
                   }
                   splitter1.Visible = true;
                   panelResult.Visible = true;
                   // Bringing the grid panel to the front makes Windows Forms dock it last, so its
                   // Fill covers only the space left by the bottom-docked splitter and result
                   // panel.
                   panelGrid.BringToFront();
               }
               else
               {
                   splitter1.Visible = false;
                   panelResult.Visible = false;
               }
           }

           private void LoadFocusedEmail()
           {
               // Starts downloading the focused email for the preview. When no row is focused, a
               // running download is cancelled and the preview is cleared.
               if (m_SearchResult.Type != ResultType.Email)
               {
                   return;
               }
               m_SelectRow = gridViewRelated.GetFocusedDataRow();
               if (m_SelectRow == null)
               {
                   if (m_DownloadWorker != null && m_DownloadWorker.InProgress)
                   {
                       m_DownloadWorker.Cancel();
                   }
                   PreviewFile(null);
                   return;
               }
               if (m_DownloadWorker == null)
               {
                   // Handlers are attached once per worker. OpenFileReturn drops the worker after
                   // each completion, so the next focus builds and wires a new one.
                   m_DownloadWorker = new DownloadWorker();
                   m_DownloadWorker.WorkerCompleted += OpenFileReturn;
                   m_DownloadWorker.WorkerException += OnWorkerException;
                   m_DownloadWorker.WorkerProgress += OnDownloadProgress;
               }

               try
               {
                   // BeginRun returns before the download ends. Completion, progress and errors
                   // come back through the handlers attached above.
                   m_DownloadWorker.BeginRun((Guid)m_SelectRow[CV.ID], false, false, null);
               }
               catch (Exception exp)
               {
                   _log.LogError(exp, "LoadFocusedEmail");
                   PELDEBEXMessageBox.Show(LanguageService.GetString(LanguageIndex.MSG_063_03449,
                       LanguageService.GetString(LanguageIndex.MSG_062_03450).ToLower()),
                       LanguageService.GetString(LanguageIndex.MSG_063_03366), MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
           }

           private void OnDownloadProgress(object sender, long downloadedLength, long totalLength, string downloadSpeed)
           {
               // Progress goes to the preview only for files of at least 51200 bytes, which is 50
               // KiB. A 30000-byte email loads with no progress display.
               if (totalLength < 51200)
               {
                   return;
               }
               Actions.PerformAction(ModuleId.EmailPreview, CoreModule.DEFAULT_INSTANCE, ActionId.Loading, this, new LoadingEmailEventArgs(null, null, null, DateTime.MinValue, totalLength, downloadedLength));
           }

           private void OnWorkerException(object sender, Exception ex)
           {
               // Worker errors are shown on the UI thread. Invoke makes the worker wait until the
               // message box closes, unlike the BeginInvoke used for completion.
               if (InvokeRequired)
               {
                   if (m_ShowErrorCallback == null)
                   {
                       m_ShowErrorCallback = ShowError;
                   }
                   Invoke(m_ShowErrorCallback, new object[] { ex.Message });
                   return;
               }

               ShowError(ex.Message);
           }

           private void ShowError(string message)
           {
               string sCaption = LanguageService.GetString(LanguageIndex.MSG_062_03451);
               PELDEBEXMessageBox.Show(this, message, sCaption,
                   MessageBoxButtons.OK, MessageBoxIcon.Warning);
           }

           /// <summary>
           /// for the display email item
           /// </summary>
           private void OpenFileReturn(object sender, bool ifSuccessful, NewEmailEventArgs ret)
           {
               // Cleared before the call is marshalled, on whichever thread reports the
               // completion.
               m_DownloadWorker = null;
               if (InvokeRequired)
               {
                   if (m_RelatedReturnOpenFileDelegate == null)
                   {
                       m_RelatedReturnOpenFileDelegate = RelatedReturnOpenFile;
                   }
                     // BeginInvoke queues the call and returns at once; RelatedReturnOpenFile then
                     // runs on the UI thread.
                     BeginInvoke(m_RelatedReturnOpenFileDelegate, ifSuccessful, ret);
                   return;
               }
               RelatedReturnOpenFile(ifSuccessful, ret);
           }


           /// <summary>
           /// for the display email item
           /// </summary>
           private void RelatedReturnOpenFile(bool ifSuccessful, NewEmailEventArgs ret)
           {

               // A failed or cancelled download leaves the preview as it was.
               if (!ifSuccessful)
               {
                   return;
               }
               PreviewFile(ret);
           }

           private void PreviewFile(NewEmailEventArgs ret)
           {
               // With a downloaded email, sends it to the preview together with the search terms
               // to highlight. With null, clears the preview.
               if(ret!=null)
               {
                   LoadEmailEventArgs args = new LoadEmailEventArgs(ret);
                   args.Terms.AddRange(GetQueryTerms());
                   _log.LogDebug("Loading email from file '{0}'",ret.BinaryFilePath);
                   Actions.PerformAction(ModuleId.EmailPreview, CoreModule.DEFAULT_INSTANCE, ActionId.Load, this, args);
               }
               else
               {
                   _log.LogDebug("Loading empty email");
                   Actions.PerformAction(ModuleId.EmailPreview, CoreModule.DEFAULT_INSTANCE, ActionId.Clear, this, null);
               }                     
           }

           private void LanguageService_LanguageChanged(object sender, string language)
           {
               // LanguageChanged can arrive on another thread, so the call is queued to the UI
               // thread, where the parameterless overload reloads the captions.
               if (InvokeRequired)
               {
                   BeginInvoke(new Action(LanguageService_LanguageChanged));
                   return;
               }
               LanguageService_LanguageChanged();
           }

           private void LanguageService_LanguageChanged()
           {
               // Sets the button captions in the current language. The roster and task-template
               // captions are built around inner strings.
               btnMapAddress.Text = LanguageService.GetString(LanguageIndex.MSG_061_03364);
               btnAddRoster.Text = LanguageService.GetString(LanguageIndex.MSG_062_03363, LanguageService.GetString(LanguageIndex.MSG_062_03378)); 
               btnExcute.Text = LanguageService.GetString(LanguageIndex.MSG_061_03361, ItemName.Task);
               btnTasker.Text = LanguageService.GetString(LanguageIndex.MSG_081_04016);
               btnCopyClient.Text = LanguageService.GetString(LanguageIndex.MSG_062_03452); 
               btnSelectRecord.Text = LanguageService.GetString(LanguageIndex.MSG_061_03365);
               btnReviewItem.Text = LanguageService.GetString(LanguageIndex.MSG_062_03453); 
               btnSmsBulk.Text = LanguageService.GetString(LanguageIndex.MSG_062_03454); 
           }

           protected override void DisposeModule() { }

           /// <summary>
           /// Collects the terms of the current search to highlight in the email preview.
           /// </summary>
           private IEnumerable<string> GetQueryTerms()
           {
               List<string> arr = new List<string>();
               // A simple search contributes its keywords. An advanced search contributes the
               // values of Email conditions on text fields compared with Like or Equals, including
               // conditions nested in groups. A top-level Like condition with the value "offer"
               // and a nested Equals condition with the same value give one term, "offer", after
               // Distinct.
               if (!m_SearchRequest.IsAdvancedSearch)
               {
                   arr.AddRange(m_SearchRequest.SimpleSearch.KeyWords);
               }
               else
               {

                   // Only top-level conditions of type Email are taken. Their nested groups are
                   // added whatever their own type, and each field is then looked up as an Email
                   // field.
                   IEnumerable<Condition> customEntityConditions = m_SearchRequest.AdvancedSearch.Conditions.Where(c => c.Type == ResultType.Email);

                   List<Condition> conditionList = new List<Condition>();
                   AddToConditionList(customEntityConditions, conditionList);

                   IEnumerable<string> list = conditionList.Where(
                       c =>
                           c.Value != null && IndexLib.GetFieldType(ResultType.Email, c.Field) == FieldType.Text &&
                           (c.Operator == RelationalOperator.Like || c.Operator == RelationalOperator.Equals)).Select(c => c.Value.ToString());

                   arr.AddRange(list);
               }
               return arr.Distinct();
           }

           private void AddToConditionList(IEnumerable<Condition> conditions, List<Condition> conditionsList)
           {
               // Adds each condition and then, depth first, its group conditions; a null group
               // ends that branch.
               if(conditions == null)
               {
                   return;
               }
               foreach (Condition condition in conditions)
               {
                   conditionsList.Add(condition);
                   AddToConditionList(condition.GroupConditions, conditionsList);
               }
           }

        /// <summary>
        /// To get the rows in the results grid.
        /// </summary>
        /// <returns></returns>
        private IEntityItem[] GetSelectedResults()
           {
               // Takes the selected rows, using the same type mapping as the other actions.
               EntityType entityType = ((TypeHelper)((ListBoxItem)lboxObjectType.SelectedItem).Value).Type == ResultType.Company
                                       ? EntityType.Company
                                       : EntityType.Contact;
               // Rows with an empty id, or whose entity does not load, are left out, so the array
               // can be shorter than the selection.
               IList<IEntityItem> items = new List<IEntityItem>();
               foreach (int i in gridViewRelated.GetSelectedRows())
               {
                   Guid itemId = (Guid)((DataRowView)gridViewRelated.GetRow(i)).Row[CV.ID];
                   if (itemId != Guid.Empty)
                   {
                       IEntityItem entityItem = CommonDB.GetEntityItem(new Entity(entityType, itemId));
                       if (entityItem != null)
                       {
                           items.Add(entityItem);
                       }
                   }
               }
               return items.ToArray();
           }
           #endregion Related results grid      

           #region Disposable Pattern
           protected override void Dispose(bool disposing)
           {
               // Removes the LanguageChanged handler so the language service stops calling into
               // this control after disposal, then disposes the designer components before the
               // base class disposes the rest.
               if (disposing)
               {
                   LanguageService.LanguageChanged -= LanguageService_LanguageChanged;
                   if (components != null)
                   {
                           components.Dispose();
                   }
               }
               base.Dispose(disposing);
           }

           #endregion Disposable Pattern

           #region Component Designer generated code

           /// <summary>
           /// Designer layout. The type list sits on the left of splitContainer1. On the right, the
           /// grid panel is above a bottom splitter and the email preview panel. In the bottom
           /// strip, a right-to-left flow panel puts the page navigator rightmost, followed by the
           /// buttons in the order they are added. The bar manager hosts the copy popup menu, and
           /// its three bars are hidden.
           /// </summary>
           private void InitializeComponent()
           {
               components = new Container();
               gridControlRelated = new GridControl();
               gridViewRelated = new GridView();
               btnReviewItem = new SimpleButton();
               btnSelectRecord = new SimpleButton();
               lboxObjectType = new ImageListBoxControl();
               ctrlPageNavigator = new CtrlPageNavigator();
               splitContainer1 = new SplitContainerControl();
               panelGrid = new PanelControl();
               splitter1 = new SplitterControl();
               panelResult = new PanelControl();
               panelBottom = new PanelControl();
               flowLayoutPanel1 = new FlowLayoutPanel();
               btnCopyClient = new SimpleButton();
               btnSmsBulk = new SimpleButton();
               btnTasker = new SimpleButton();
               btnAddRoster = new SimpleButton();
               btnExcute = new SimpleButton();
               btnMapAddress = new SimpleButton();
               popupMenu1 = new PopupMenu(components);
               btnCopy = new BarButtonItem();
               barManager1 = new BarManager(components);
               bar1 = new Bar();
               bar2 = new Bar();
               bar3 = new Bar();
               barDockControlTop = new BarDockControl();
               barDockControlBottom = new BarDockControl();
               barDockControlLeft = new BarDockControl();
               barDockControlRight = new BarDockControl();
               ((ISupportInitialize)gridControlRelated).BeginInit();
               ((ISupportInitialize)gridViewRelated).BeginInit();
               ((ISupportInitialize)lboxObjectType).BeginInit();
               ((ISupportInitialize)splitContainer1).BeginInit();
               ((ISupportInitialize)splitContainer1.Panel1).BeginInit();
               splitContainer1.Panel1.SuspendLayout();
               ((ISupportInitialize)splitContainer1.Panel2).BeginInit();
               splitContainer1.Panel2.SuspendLayout();
               splitContainer1.SuspendLayout();
               ((ISupportInitialize)panelGrid).BeginInit();
               panelGrid.SuspendLayout();
               ((ISupportInitialize)panelResult).BeginInit();
               ((ISupportInitialize)panelBottom).BeginInit();
               panelBottom.SuspendLayout();
               flowLayoutPanel1.SuspendLayout();
               ((ISupportInitialize)popupMenu1).BeginInit();
               ((ISupportInitialize)barManager1).BeginInit();
               SuspendLayout();
               // 
               // gridControlRelated
               // 
               gridControlRelated.Dock = DockStyle.Fill;
               gridControlRelated.Location = new Point(0, 0);
               gridControlRelated.MainView = gridViewRelated;
               gridControlRelated.Name = "gridControlRelated";
               gridControlRelated.Size = new Size(789, 157);
               gridControlRelated.TabIndex = 1;
               gridControlRelated.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridViewRelated });
               // 
               // gridViewRelated
               // 
               gridViewRelated.FocusRectStyle = DrawFocusRectStyle.RowFocus;
               gridViewRelated.GridControl = gridControlRelated;
               gridViewRelated.Name = "gridViewRelated";
               gridViewRelated.OptionsBehavior.AllowAddRows = DefaultBoolean.False;
               gridViewRelated.OptionsBehavior.AllowDeleteRows = DefaultBoolean.False;
               gridViewRelated.OptionsBehavior.Editable = false;
               gridViewRelated.OptionsBehavior.ReadOnly = true;
               gridViewRelated.OptionsSelection.EnableAppearanceFocusedCell = false;
               gridViewRelated.OptionsSelection.MultiSelect = true;
               gridViewRelated.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowForFocusedCell;
               gridViewRelated.OptionsView.ShowGroupPanel = false;
               gridViewRelated.OptionsView.ShowIndicator = false;
               gridViewRelated.OptionsView.ShowVerticalLines = DefaultBoolean.False;
               // 
               // btnReviewItem
               // 
               btnReviewItem.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
               btnReviewItem.ImageOptions.Image = Resources.view_document;
               btnReviewItem.Location = new Point(603, 4);
               btnReviewItem.Name = "btnReviewItem";
               btnReviewItem.Size = new Size(63, 28);
               btnReviewItem.TabIndex = 2;
               // 
               // btnSelectRecord
               // 
               btnSelectRecord.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
               btnSelectRecord.ImageOptions.Image = Resources.find_entity;
               btnSelectRecord.Location = new Point(672, 4);
               btnSelectRecord.Name = "btnSelectRecord";
               btnSelectRecord.Size = new Size(63, 28);
               btnSelectRecord.TabIndex = 3;
               // 
               // lboxObjectType
               // 
               lboxObjectType.Cursor = Cursors.Default;
               lboxObjectType.Dock = DockStyle.Fill;
               lboxObjectType.Location = new Point(0, 0);
               lboxObjectType.Name = "lboxObjectType";
               lboxObjectType.Size = new Size(234, 479);
               lboxObjectType.TabIndex = 4;
               // 
               // ctrlPageNavigator
               // 
               ctrlPageNavigator.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
               ctrlPageNavigator.FirstEnabled = true;
               ctrlPageNavigator.LastEnabled = true;
               ctrlPageNavigator.Location = new Point(741, 3);
               ctrlPageNavigator.Name = "ctrlPageNavigator";
               ctrlPageNavigator.NextEnabled = true;
               ctrlPageNavigator.NextPageEnabled = true;
               ctrlPageNavigator.PrevEnabled = true;
               ctrlPageNavigator.PrevPageEnabled = true;
               ctrlPageNavigator.Size = new Size(281, 29);
               ctrlPageNavigator.TabIndex = 6;
               ctrlPageNavigator.TextCaption = "";
               // 
               // splitContainer1
               // 
               splitContainer1.Dock = DockStyle.Fill;
               splitContainer1.Location = new Point(0, 41);
               splitContainer1.Name = "splitContainer1";
               splitContainer1.Panel1.Controls.Add(lboxObjectType);
               splitContainer1.Panel2.Controls.Add(panelGrid);
               splitContainer1.Panel2.Controls.Add(splitter1);
               splitContainer1.Panel2.Controls.Add(panelResult);
               splitContainer1.Size = new Size(1033, 479);
               splitContainer1.SplitterPosition = 234;
               splitContainer1.TabIndex = 7;
               // 
               // panelGrid
               // 
               panelGrid.BorderStyle = BorderStyles.NoBorder;
               panelGrid.Controls.Add(gridControlRelated);
               panelGrid.Dock = DockStyle.Fill;
               panelGrid.Location = new Point(0, 0);
               panelGrid.Name = "panelGrid";
               panelGrid.Size = new Size(789, 157);
               panelGrid.TabIndex = 2;
               // 
               // splitter1
               // 
               splitter1.Dock = DockStyle.Bottom;
               splitter1.Location = new Point(0, 157);
               splitter1.Name = "splitter1";
               splitter1.Size = new Size(789, 10);
               splitter1.TabIndex = 4;
               splitter1.TabStop = false;
               // 
               // panelResult
               // 
               panelResult.BorderStyle = BorderStyles.NoBorder;
               panelResult.Dock = DockStyle.Bottom;
               panelResult.Location = new Point(0, 167);
               panelResult.Name = "panelResult";
               panelResult.Size = new Size(789, 312);
               panelResult.TabIndex = 3;
               // 
               // panelBottom
               // 
               panelBottom.Controls.Add(flowLayoutPanel1);
               panelBottom.Dock = DockStyle.Bottom;
               panelBottom.Location = new Point(0, 520);
               panelBottom.Name = "panelBottom";
               panelBottom.Size = new Size(1033, 60);
               panelBottom.TabIndex = 8;
               // 
               // flowLayoutPanel1
               // 
               flowLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
               flowLayoutPanel1.Controls.Add(ctrlPageNavigator);
               flowLayoutPanel1.Controls.Add(btnSelectRecord);
               flowLayoutPanel1.Controls.Add(btnReviewItem);
               flowLayoutPanel1.Controls.Add(btnCopyClient);
               flowLayoutPanel1.Controls.Add(btnSmsBulk);
               flowLayoutPanel1.Controls.Add(btnTasker);
               flowLayoutPanel1.Controls.Add(btnAddRoster);
               flowLayoutPanel1.Controls.Add(btnExcute);
               flowLayoutPanel1.Controls.Add(btnMapAddress);
               flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
               flowLayoutPanel1.Location = new Point(5, 13);
               flowLayoutPanel1.Name = "flowLayoutPanel1";
               flowLayoutPanel1.Size = new Size(1025, 38);
               flowLayoutPanel1.TabIndex = 10;
               // 
               // btnCopyClient
               // 
               btnCopyClient.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
               btnCopyClient.ImageOptions.Image = Resources.copy;
               btnCopyClient.Location = new Point(528, 4);
               btnCopyClient.Name = "btnCopyClient";
               btnCopyClient.Size = new Size(69, 28);
               btnCopyClient.TabIndex = 9;
               // 
               // btnSmsBulk
               // 
               btnSmsBulk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
               btnSmsBulk.ImageOptions.Image = Resources.bulk_sms;
               btnSmsBulk.Location = new Point(429, 4);
               btnSmsBulk.Name = "btnSmsBulk";
               btnSmsBulk.Size = new Size(93, 28);
               btnSmsBulk.TabIndex = 7;
               // 
               // btnTasker
               // 
               btnTasker.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
               btnTasker.ImageOptions.Image = Resources.bulk_email;
               btnTasker.Location = new Point(330, 4);
               btnTasker.Name = "btnTasker";
               btnTasker.Size = new Size(93, 28);
               btnTasker.TabIndex = 7;
               // 
               // btnAddRoster
               // 
               btnAddRoster.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
               btnAddRoster.ImageOptions.Image = Resources.roter;
               btnAddRoster.Location = new Point(231, 4);
               btnAddRoster.Name = "btnAddRoster";
               btnAddRoster.Size = new Size(93, 28);
               btnAddRoster.TabIndex = 8;
               // 
               // btnExcute
               // 
               btnExcute.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
               btnExcute.ImageOptions.Image = Resources.task;
               btnExcute.Location = new Point(97, 4);
               btnExcute.Name = "btnExcute";
               btnExcute.Size = new Size(128, 28);
               btnExcute.TabIndex = 8;
               // 
               // btnMapAddress
               // 
               btnMapAddress.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
               btnMapAddress.ImageOptions.Image = Resources.map;
               btnMapAddress.Location = new Point(929, 38);
               btnMapAddress.Name = "btnMapAddress";
               btnMapAddress.Size = new Size(93, 28);
               btnMapAddress.TabIndex = 9;
               // 
               // popupMenu1
               // 
               popupMenu1.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(btnCopy) });
               popupMenu1.Manager = barManager1;
               popupMenu1.Name = "popupMenu1";
               // 
               // btnCopy
               // 
               btnCopy.Id = 0;
               btnCopy.Name = "btnCopy";
               btnCopy.ItemClick += BtnCopy_ItemClick;
               // 
               // barManager1
               // 
               barManager1.Bars.AddRange(new Bar[] { bar1, bar2, bar3 });
               barManager1.DockControls.Add(barDockControlTop);
               barManager1.DockControls.Add(barDockControlBottom);
               barManager1.DockControls.Add(barDockControlLeft);
               barManager1.DockControls.Add(barDockControlRight);
               barManager1.Form = this;
               barManager1.Items.AddRange(new BarItem[] { btnCopy });
               barManager1.MainMenu = bar2;
               barManager1.MaxItemId = 1;
               barManager1.StatusBar = bar3;
               // 
               // bar1
               // 
               bar1.BarName = "bar1";
               bar1.DockCol = 0;
               bar1.DockRow = 1;
               bar1.DockStyle = BarDockStyle.Top;
               bar1.Text = "bar1";
               bar1.Visible = false;
               // 
               // bar2
               // 
               bar2.BarName = "bar2";
               bar2.DockCol = 0;
               bar2.DockRow = 0;
               bar2.DockStyle = BarDockStyle.Top;
               bar2.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(btnCopy) });
               bar2.OptionsBar.MultiLine = true;
               bar2.OptionsBar.UseWholeRow = true;
               bar2.Text = "bar2";
               bar2.Visible = false;
               // 
               // bar3
               // 
               bar3.BarName = "bar3";
               bar3.CanDockStyle = BarCanDockStyle.Bottom;
               bar3.DockCol = 0;
               bar3.DockRow = 0;
               bar3.DockStyle = BarDockStyle.Bottom;
               bar3.OptionsBar.AllowQuickCustomization = false;
               bar3.OptionsBar.DrawDragBorder = false;
               bar3.OptionsBar.UseWholeRow = true;
               bar3.Text = "bar3";
               bar3.Visible = false;
               // 
               // barDockControlTop
               // 
               barDockControlTop.CausesValidation = false;
               barDockControlTop.Dock = DockStyle.Top;
               barDockControlTop.Location = new Point(0, 0);
               barDockControlTop.Manager = barManager1;
               barDockControlTop.Size = new Size(1033, 41);
               // 
               // barDockControlBottom
               // 
               barDockControlBottom.CausesValidation = false;
               barDockControlBottom.Dock = DockStyle.Bottom;
               barDockControlBottom.Location = new Point(0, 580);
               barDockControlBottom.Manager = barManager1;
               barDockControlBottom.Size = new Size(1033, 20);
               // 
               // barDockControlLeft
               // 
               barDockControlLeft.CausesValidation = false;
               barDockControlLeft.Dock = DockStyle.Left;
               barDockControlLeft.Location = new Point(0, 41);
               barDockControlLeft.Manager = barManager1;
               barDockControlLeft.Size = new Size(0, 539);
               // 
               // barDockControlRight
               // 
               barDockControlRight.CausesValidation = false;
               barDockControlRight.Dock = DockStyle.Right;
               barDockControlRight.Location = new Point(1033, 41);
               barDockControlRight.Manager = barManager1;
               barDockControlRight.Size = new Size(0, 539);
               // 
               // CtrlMain
               // 
               AutoScaleDimensions = new SizeF(6f, 13f);
               AutoScaleMode = AutoScaleMode.Font;
               Controls.Add(splitContainer1);
               Controls.Add(panelBottom);
               Controls.Add(barDockControlLeft);
               Controls.Add(barDockControlRight);
               Controls.Add(barDockControlBottom);
               Controls.Add(barDockControlTop);
               Name = "CtrlMain";
               Size = new Size(1033, 600);
               ((ISupportInitialize)gridControlRelated).EndInit();
               ((ISupportInitialize)gridViewRelated).EndInit();
               ((ISupportInitialize)lboxObjectType).EndInit();
               ((ISupportInitialize)splitContainer1.Panel1).EndInit();
               splitContainer1.Panel1.ResumeLayout(false);
               ((ISupportInitialize)splitContainer1.Panel2).EndInit();
               splitContainer1.Panel2.ResumeLayout(false);
               ((ISupportInitialize)splitContainer1).EndInit();
               splitContainer1.ResumeLayout(false);
               ((ISupportInitialize)panelGrid).EndInit();
               panelGrid.ResumeLayout(false);
               ((ISupportInitialize)panelResult).EndInit();
               ((ISupportInitialize)panelBottom).EndInit();
               panelBottom.ResumeLayout(false);
               flowLayoutPanel1.ResumeLayout(false);
               ((ISupportInitialize)popupMenu1).EndInit();
               ((ISupportInitialize)barManager1).EndInit();
               ResumeLayout(false);
               PerformLayout();
           }

           #endregion
        #endregion
    }
}
