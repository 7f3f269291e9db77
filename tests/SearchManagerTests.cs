/*
 * Drives the search manager the host creates through its actions, private fields and buttons,
 * against the session's copied test data. Each test gets a fresh HostSession from the field
 * initializer, and the constructor then reaches into the manager for its result-type list and
 * results grid. Search raises the search-text action and pumps until result types appear. Show
 * then picks a type by its caption and pumps until the grid fills, so most tests call them in that
 * order. Host actions are checked through the lines HostLog records, which each new session
 * clears.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Main.BusinessPanel.DragItems;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Search.Main;
using PELDEBEX.Host;
using PELDEBEX.Library.FormLibrary;
using Xunit;

namespace Search.Tests
{
    /// <summary>The search manager (CtrlMain) as the host creates it: search, paging and the result actions.</summary>
    [Collection("host")]
    public class SearchManagerTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the host is up and its manager
        /// exists when the fields below are read.
        /// </summary>
        private readonly HostSession _session = new HostSession();
        private readonly ImageListBoxControl _types;
        private readonly GridView _grid;

        public SearchManagerTests()
        {
            _types = HostSession.Field<ImageListBoxControl>(_session.SearchManager, "lboxObjectType");
            _grid = HostSession.Field<GridView>(_session.SearchManager, "gridViewRelated");
            // AutoAnswer is set to OK for this test's lifetime. The record of shown messages
            // starts empty, so the nothing-found test can expect exactly one message.
            PELDEBEXMessageBox.AutoAnswer = DialogResult.OK;
            PELDEBEXMessageBox.Shown.Clear();
        }

        public void Dispose()
        {
            // Reset before the session closes, so the automatic answer does not carry into the
            // next test of the collection.
            PELDEBEXMessageBox.AutoAnswer = null;
            _session.Dispose();
        }

        private void Search(string text)
        {
            // Raised on the host's search manager with the main form as sender. When nothing
            // matches, the type list stays empty and the pump simply runs out its five seconds.
            Actions.PerformAction(MainForm.SearchManager, ActionId.SearchTextUpdated, _session.Form, new SearchRequestArgs(text));
            HostSession.Pump(() => _types.Items.Count > 0);
        }

        private void Show(string pluralName)
        {
            // Items read like "Contacts (1)", so matching the plural name plus a space finds the
            // type whatever its total. The pump then waits for the grid to have rows.
            _types.SelectedIndex = _types.Items.Cast<object>().ToList().FindIndex(i => i.ToString().StartsWith(pluralName + " "));
            HostSession.Pump(() => _grid.RowCount > 0);
        }

        private SimpleButton Button(string name)
        {
            return HostSession.Field<SimpleButton>(_session.SearchManager, name);
        }

        private string[] Names()
        {
            // Reads the "name" column of rows 0 to RowCount - 1.
            return Enumerable.Range(0, _grid.RowCount).Select(i => (string)_grid.GetDataRow(i)["name"]).ToArray();
        }

        /// <summary>
        /// "oak" finds one record of each of four types, listed in this order with their totals.
        /// The contacts grid starts with a blank-captioned column before the chosen fields. A
        /// search with no match shows one message and leaves the type list empty.
        /// </summary>
        [Fact]
        public void SimpleSearch_ListsEachResultTypeWithItsTotal_AndNothingFoundSaysSo()
        {
            Search("oak");

            Assert.Equal(new[] { "Contacts (1)", "Companies (1)", "Notes (1)", "Emails (1)" }, _types.Items.Cast<object>().Select(i => i.ToString()));
            Show("Contacts");
            Assert.Equal(new[] { "Ivy Stone" }, Names());
            Assert.Equal(new[] { " ", "Name", "Email", "Phone", "City" }, _grid.Columns.OrderBy(c => c.VisibleIndex).Select(c => c.Caption));

            Search("nowhere-to-be-found");
            Assert.True(HostSession.Pump(() => PELDEBEXMessageBox.Shown.Count > 0));
            Assert.Equal("Nothing Found: No matched results!", PELDEBEXMessageBox.Shown.Single());
            Assert.Empty(_types.Items);
        }

        [Fact]
        public void OlderSearchManager_ANewSearchTurnsBulkEmailAndPagingOff()
        {
            // The older control is built by hand, docked over the form and brought to front, then
            // driven through its string action key.
            ctrlMain older = new ctrlMain { Dock = DockStyle.Fill };
            _session.Form.Controls.Add(older);
            older.BringToFront();
            ImageListBoxControl types = HostSession.Field<ImageListBoxControl>(older, "m_lvwResultTypes");
            SimpleButton bulkEmail = HostSession.Field<SimpleButton>(older, "m_cmdBulkEmail");
            CtrlPageNavigator navigator = HostSession.Field<CtrlPageNavigator>(older, "m_ctrlPageNavigator");

            older.PerformAction("Search.Supportedkeys.Search", _session.Form, new SearchRequestArgs("oak"));
            HostSession.Pump(() => types.Items.Count > 0);
            types.SelectedIndex = 0;
            // Selecting a type after the first search enables bulk email and paging, and the
            // second search must turn both off again.
            Assert.True(bulkEmail.Enabled && navigator.Enabled);

            older.PerformAction("Search.Supportedkeys.Search", _session.Form, new SearchRequestArgs("pinewood"));
            HostSession.Pump(() => types.Items.Count > 0);
            Assert.False(bulkEmail.Enabled || navigator.Enabled);
            // With the button disabled, the click must reach nothing, so the host log stays empty.
            bulkEmail.PerformClick();
            Assert.Empty(HostLog.Entries);
            older.Dispose();
        }

        [Fact]
        public void Paging_MovesThroughThePagesOfOneType_AndKeepsTheOtherTypesCounts()
        {
            Search("pinewood");
            Show("Contacts");
            CtrlPageNavigator navigator = HostSession.Field<CtrlPageNavigator>(_session.SearchManager, "ctrlPageNavigator");
            // "pinewood" finds 35 contacts. The first page shows 30 rows, the caption reads "1 /
            // 2", and every backward control is off.
            Assert.Equal(30, _grid.RowCount);
            Assert.Equal("1 / 2", navigator.TextCaption);
            Assert.False(navigator.PrevEnabled || navigator.FirstEnabled || navigator.PrevPageEnabled);

            HostSession.Field<SimpleButton>(navigator, "m_nextButton").PerformClick();
            // Next loads rows 30 to 34, named Walker 30 to Walker 34. Backward controls then turn
            // on and forward ones off, and the other types' totals must survive the page change.
            Assert.True(HostSession.Pump(() => _grid.RowCount == 5));

            Assert.Equal("2 / 2", navigator.TextCaption);
            Assert.Equal(Enumerable.Range(30, 5).Select(i => "Walker " + i), Names());
            Assert.True(navigator.PrevEnabled && navigator.FirstEnabled && navigator.PrevPageEnabled);
            Assert.False(navigator.NextEnabled || navigator.LastEnabled || navigator.NextPageEnabled);
            Assert.Contains("Companies (1)", _types.Items.Cast<object>().Select(i => i.ToString()));

            // Going back a page refills the grid to 30 rows on page 1.
            HostSession.Field<SimpleButton>(navigator, "m_prevPageButton").PerformClick();
            Assert.True(HostSession.Pump(() => _grid.RowCount == 30));
            Assert.Equal("1 / 2", navigator.TextCaption);

            // A new search's results are not paged with the old type's page.
            Search("oak");
            // Clicking next after the new search must not move the oak contacts off their only
            // page, so Ivy Stone is still the one row.
            HostSession.Field<SimpleButton>(navigator, "m_nextButton").PerformClick();
            Show("Contacts");
            Assert.Equal(new[] { "Ivy Stone" }, Names());
        }

        [Fact]
        public void OpenAndLocate_SendTheActionForTheRecordsTypeToTheHost()
        {
            Search("ivy");
            Show("Contacts");
            // Open and locate act on the focused row, and its ID is read from the grid's ID
            // column.
            Guid ivy = (Guid)_grid.GetFocusedDataRow()[PELDEBEX.ServerCluster.Module.CV.ID];

            Button("btnReviewItem").PerformClick();
            Button("btnSelectRecord").PerformClick();

            // Opening logs one update of the contact's form. Locating logs two actions: first it
            // shows the contact nav bar item, then it selects the record in the business panel
            // with no item type.
            Assert.Equal(new[]
            {
                "Entity <- Action.Update LoadFormArgs(Entity=Contact:" + ivy + ")",
                "ShowNavBarItem <- Action.Show ShowNavBarItemArgs(Item=Contact)",
                "BusinessPanel <- Action.SelectItems SelectItemsArgs(EntityType=Contact, ItemType=Undefined, Items=[Contact:" + ivy + "], Item=null)"
            }, HostLog.Entries);
        }
    
        [Fact]
        public void Copy_ByMenuOrButton_PutsTheSelectedContactsOrCompaniesOnTheClipboard()
        {
            Search("oak");
            Show("Contacts");
            DevExpress.XtraBars.PopupMenu menu = HostSession.Field<DevExpress.XtraBars.PopupMenu>(_session.SearchManager, "popupMenu1");
            // The popup is shown before its wrapped ContextMenuStrip is read, and the strip's
            // first item must be the contact copy entry.
            menu.ShowPopup(_session.Form.Location);
            ToolStripItem copy = HostSession.Field<ContextMenuStrip>(menu, "m_menu").Items[0];
            Assert.Equal("Copy contact", copy.Text);
            copy.PerformClick();
            // Both copy paths leave an EntityDragItem on the clipboard that holds the entity type
            // and the copied items' names.
            EntityDragItem copied = (EntityDragItem)Clipboard.GetDataObject().GetData(typeof(EntityDragItem));
            Assert.Equal(PELDEBEX.Client.Framework.Business.EntityType.Contact, copied.EntityType);
            Assert.Equal(new[] { "Ivy Stone" }, copied.Items.Select(i => i.Name));

            Show("Companies");
            // For companies the button does the copying, and the same clipboard read must now give
            // the company type.
            Button("btnCopyClient").PerformClick();
            copied = (EntityDragItem)Clipboard.GetDataObject().GetData(typeof(EntityDragItem));
            Assert.Equal(PELDEBEX.Client.Framework.Business.EntityType.Company, copied.EntityType);
            Assert.Equal(new[] { "Oak Mills" }, copied.Items.Select(i => i.Name));
        }

        [Fact]
        public void BulkEmail_SendsTheSelectedItemsAloneToTheTasker_AndTheLicensedButtonsStayHidden()
        {
            Search("pinewood");
            Show("Contacts");
            _grid.ClearSelection();
            // After the selection is cleared, only row 3 is selected, and the tasker must receive
            // that one contact alone.
            _grid.SelectRow(3);
            Guid walker = (Guid)_grid.GetDataRow(3)[PELDEBEX.ServerCluster.Module.CV.ID];

            Assert.True(Button("btnTasker").Visible && Button("btnCopyClient").Visible);
            // The tasker and copy buttons show, while the add-roster, execute, SMS and map buttons
            // stay hidden.
            Assert.False(Button("btnAddRoster").Visible || Button("btnExcute").Visible || Button("btnSmsBulk").Visible || Button("btnMapAddress").Visible);
            Button("btnTasker").PerformClick();

            Assert.Equal("SetTasker <- Action.Tasker MultiEntityArgs(Items=[Contact:" + walker + "])", HostLog.Entries.Single());
        }

        [Fact]
        public void Locate_FindsARelatedItemUnderItsOwner_AndAUserUnderItsContact()
        {
            // Ivy's ID comes straight from the server's contact records, since the grid rows are
            // the note and the user, not their owning contact.
            Guid ivy = PELDEBEX.Client.Access.Proxy.ServerProvider.Server.All(PELDEBEX.ServerCluster.Search.ResultType.Contact).Single(r => r.Text("name") == "Ivy Stone").Id;
            Search("oak");
            Show("Notes");
            Guid note = (Guid)_grid.GetFocusedDataRow()[PELDEBEX.ServerCluster.Module.CV.ID];
            Button("btnSelectRecord").PerformClick();
            // Locating a note selects its owning contact in the business panel, with ItemType Note
            // and the note as Item.
            Assert.Equal("BusinessPanel <- Action.SelectItems SelectItemsArgs(EntityType=Contact, ItemType=Note, Items=[Contact:" + ivy + "], Item=Note:" + note + ")", HostLog.Entries.Last());

            Search("tess");
            Show("Users");
            Guid user = (Guid)_grid.GetFocusedDataRow()[PELDEBEX.ServerCluster.Module.CV.ID];
            // Users have no review action, so that button is hidden.
            Assert.False(Button("btnReviewItem").Visible);
            Button("btnSelectRecord").PerformClick();
            // A user is located through the employee panel, with the contact's ID first and the
            // user's second.
            Assert.Equal("EmployeePanel <- Action.SelectUser ItemGuidDoubleArgs(First=" + ivy + ", Second=" + user + ")", HostLog.Entries.Last());
        }

        [Fact]
        public void EmailResults_LoadTheFocusedEmailIntoThePreviewWithTheSearchTerms()
        {
            Search("order");
            Show("Emails");
            PELDEBEX.Client.Framework.Email.Preview.EmailPreview preview = HostSession.Field<PELDEBEX.Client.Framework.Email.Preview.EmailPreview>(_session.SearchManager, "m_ctrlEmailPreview");
            // The test pumps until the preview has a subject. The preview must also carry the
            // search term "order".
            Assert.True(HostSession.Pump(() => preview.Subject != null));
            Assert.Equal(new[] { "Oak order", "ivy@oak.example", "order" }, new[] { preview.Subject, preview.From, preview.Terms });
            Assert.Contains("oak boards", preview.Body);

            _grid.ClearSelection();
            // Selecting only row 1 switches the preview to the second email.
            _grid.SelectRow(1);
            Assert.True(HostSession.Pump(() => preview.Subject == "Pine order"));
        }
    }
}
