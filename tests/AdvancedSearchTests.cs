/*
 * Tests that drive the search host through HostSession. Each test first registers a WhenShown
 * callback for a modal dialog, then triggers the action that opens that dialog. Inside the
 * callback the test sets conditions and calls the dialog's private handlers by name through
 * HostSession.Call. The outcome is read from the search manager's private type list, after
 * HostSession.Pump reports that the list has filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Search.Main;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.Utils.Common;
using Xunit;

namespace Search.Tests
{
    /// <summary>The advanced search dialog, its condition editor, and saved searches, from the host.</summary>
    [Collection("host")]
    public class AdvancedSearchTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own
        /// session, and Dispose ends it.
        /// </summary>
        private readonly HostSession _session = new HostSession();
        /// <summary>
        /// The search manager's result-type list: its items' text, such as "Contacts (10)", is what
        /// the tests compare.
        /// </summary>
        private readonly ImageListBoxControl _types;

        public AdvancedSearchTests()
        {
            _types = HostSession.Field<ImageListBoxControl>(_session.SearchManager, "lboxObjectType");
            PELDEBEXMessageBox.AutoAnswer = DialogResult.OK;
            // Emptied here so that the message count asserted in
            // Search_RefusesIncompleteConditions counts only that test's messages.
            PELDEBEXMessageBox.Shown.Clear();
        }

        public void Dispose()
        {
            // Reset before the session ends so the OK answer does not carry into the other tests
            // of the "host" collection.
            PELDEBEXMessageBox.AutoAnswer = null;
            _session.Dispose();
        }

        /// <summary>
        /// One And group of the given type holding the leaves, wrapped in a one-element list, which
        /// is the shape assigned to the dialog's Conditions.
        /// </summary>
        private static List<Condition> Set(ResultType type, params Condition[] leaves)
        {
            return new List<Condition>
            {
                new Condition { Type = type, IsGroupCondition = true, GroupOperator = BinaryOperator.And, GroupConditions = leaves.ToList() }
            };
        }

        /// <summary>
        /// A plain leaf: ValueType stays None and ValueId stays empty, as the Condition constructor
        /// leaves them.
        /// </summary>
        private static Condition Leaf(ResultType type, string field, RelationalOperator op, object value)
        {
            return new Condition { Type = type, Field = field, Operator = op, Value = value };
        }

        private string[] TypeList()
        {
            return _types.Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        [Fact]
        public void AdvancedSearch_TheDialogsSearchShowsTheResults_TheNextDialogRestoresTheConditions_CancelChangesNothing()
        {
            // The callback must be registered before AdvancedSearch opens the dialog, since it
            // only runs while the dialog is shown.
            HostSession.WhenShown<FrmSearchAdvanced>(dialog =>
            {
                dialog.Conditions = Set(ResultType.Contact, Leaf(ResultType.Contact, "name", RelationalOperator.Like, "walker 0*"));
                HostSession.Call(dialog, "_OnSearch_Click", dialog, EventArgs.Empty);
            });
            _session.Form.AdvancedSearch();
            Assert.True(HostSession.Pump(() => _types.Items.Count > 0));
            Assert.Equal(new[] { "Contacts (10)" }, TypeList());

            // The second opening of the dialog is expected to come back with the first search's
            // conditions, and Cancel must leave the result list as it was.
            IList<Condition> restored = null;
            HostSession.WhenShown<FrmSearchAdvanced>(dialog =>
            {
                restored = dialog.Conditions;
                HostSession.Call(dialog, "_OnCancel_Click", dialog, EventArgs.Empty);
            });
            _session.Form.AdvancedSearch();

            Assert.Equal("walker 0*", restored.Single().GroupConditions.Single().Value);
            Assert.Equal(new[] { "Contacts (10)" }, TypeList());
        }

        [Fact]
        public void RemoveConditionSet_IsOffUntilASetIsAdded()
        {
            // The module is created from its registered key and added to the form, so that its
            // buttons exist and can be clicked.
            CtrlSearchAdvanced advanced = (CtrlSearchAdvanced)PELDEBEX.Client.Framework.ModuleInfoCollection.InstanceOf()["Search.Modules.AdvancedSearch"].CreateModule();
            _session.Form.Controls.Add(advanced);
            advanced.BringToFront();
            SimpleButton remove = HostSession.Field<SimpleButton>(advanced, "btnRemoveCondition");

            // Clicking remove while no extra set exists must leave it disabled; it becomes enabled
            // only after a set is added.
            remove.PerformClick();
            Assert.False(remove.Enabled);
            HostSession.Field<SimpleButton>(advanced, "btnAddCondition").PerformClick();
            Assert.True(remove.Enabled);
            advanced.Dispose();
        }

        [Fact]
        public void ABlankExtraConditionSet_AddsNothingToTheSearch()
        {
            HostSession.WhenShown<FrmSearchAdvanced>(dialog =>
            {
                dialog.Conditions = Set(ResultType.Contact, Leaf(ResultType.Contact, "name", RelationalOperator.Like, "walker 0*"));
                // The added set is left blank; getting the same ten contacts shows that it neither
                // narrows the search nor causes it to be refused.
                HostSession.Field<SimpleButton>(HostSession.Field<CtrlSearchAdvanced>(dialog, "m_ctrlAdvancedSearch"), "btnAddCondition").PerformClick();
                HostSession.Call(dialog, "_OnSearch_Click", dialog, EventArgs.Empty);
            });
            _session.Form.AdvancedSearch();

            Assert.True(HostSession.Pump(() => _types.Items.Count > 0));
            Assert.Equal(new[] { "Contacts (10)" }, TypeList());
        }

        [Fact]
        public void Search_RefusesIncompleteConditions_AndKeepsTheDialogOpen()
        {
            bool stayedOpen = false;
            HostSession.WhenShown<FrmSearchAdvanced>(dialog =>
            {
                // Runs the dialog's private _ValidateCondition on a one-set list holding c. The
                // checks below cover a leaf whose type is None, a relation with an empty ValueId,
                // and a whitespace value, which are all refused, and a relation with a ValueId,
                // which passes.
                Func<Condition, bool> valid = c => (bool)HostSession.Call(dialog, "_ValidateCondition", Set(ResultType.Contact, c));
                Assert.False(valid(Leaf(ResultType.None, "name", RelationalOperator.Like, "x")));
                Assert.False(valid(new Condition { Type = ResultType.Email, Operator = RelationalOperator.Is, Field = StringEnum.ParentRosterId, ValueType = ResultType.Contact }));
                Assert.False(valid(Leaf(ResultType.Contact, "name", RelationalOperator.Like, "  ")));
                Assert.True(valid(new Condition { Type = ResultType.Email, Operator = RelationalOperator.Is, Field = StringEnum.ParentRosterId, ValueType = ResultType.Contact, ValueId = Guid.NewGuid() }));
                // One leaf has no value and the other has no field, so the search below is
                // refused.
                dialog.Conditions = Set(ResultType.Contact, Leaf(ResultType.Contact, "name", RelationalOperator.Like, null), Leaf(ResultType.Contact, null, RelationalOperator.Like, "x"));
                HostSession.Call(dialog, "_OnSearch_Click", dialog, EventArgs.Empty);
                // Visible is read before Cancel, so it shows the state right after the refused
                // search.
                stayedOpen = dialog.Visible;
                HostSession.Call(dialog, "_OnCancel_Click", dialog, EventArgs.Empty);
            });
            _session.Form.AdvancedSearch();

            Assert.True(stayedOpen);
            // The count of 4 fits one message for each refused check above (three) plus one for
            // the refused search.
            Assert.Equal(4, PELDEBEXMessageBox.Shown.Count);
            Assert.All(PELDEBEXMessageBox.Shown, m => Assert.Equal("Search Advanced: The search condition is not complete.", m));
            // No search ran, so the type list stays empty.
            Assert.Empty(_types.Items);
        }

        [Fact]
        public void RelationRow_OffersTheItemsOfTheChosenValueType_ShowsTheChosenOneAgain_AndFindsItsRecords()
        {
            Guid ivy = ServerProvider.Server.All(ResultType.Contact).Single(r => r.Text("name") == "Ivy Stone").Id;
            // Built with FullText, which has the same value as Is, so the editor and the validator
            // see the same operator.
            Condition relation = new Condition { Type = ResultType.Email, Operator = RelationalOperator.FullText, Field = StringEnum.ParentRosterId, ValueType = ResultType.Contact, ValueId = ivy };
            List<Condition> conditions = Set(ResultType.Email, relation);
            CtrlQuery query = new CtrlQuery { Condition = conditions[0], Dock = DockStyle.Fill };
            _session.Form.Controls.Add(query);
            query.BringToFront();
            // Waits for the control's private ready flag before its rows are read.
            Assert.True(HostSession.Pump(() => HostSession.Field<bool>(query, "ready")));

            // The row map is keyed by the condition object itself, so the lookup needs the same
            // relation instance that was put into the group.
            ControlArray row = HostSession.Field<Dictionary<Condition, ControlArray>>(query, "controls")[relation];
            Assert.Equal("contacts", row.ValueType.SelectedItem);
            Assert.Equal(36, row.ValueId.Properties.Items.Count);
            Assert.Equal("Ivy Stone", row.ValueId.SelectedItem.ToString());

            // Picking another item writes its id straight into relation.ValueId.
            row.ValueId.SelectedItem = row.ValueId.Properties.Items.Cast<object>().First(i => i.ToString() == "Walker 00");
            Assert.NotEqual(ivy, relation.ValueId);
            // Switching the value type to accounts clears ValueId to Guid.Empty.
            row.ValueType.SelectedItem = "accounts";
            Assert.Equal(Guid.Empty, relation.ValueId);
            row.ValueType.SelectedItem = "contacts";
            // The id is restored directly on the condition, because the row's changes above
            // overwrote it.
            relation.ValueId = ivy;

            HostSession.WhenShown<FrmSearchAdvanced>(dialog =>
            {
                dialog.Conditions = conditions;
                HostSession.Call(dialog, "_OnSearch_Click", dialog, EventArgs.Empty);
            });
            _session.Form.AdvancedSearch();
            Assert.True(HostSession.Pump(() => _types.Items.Count > 0));
            Assert.Equal(new[] { "Emails (1)" }, TypeList());
        }

        [Fact]
        public void Save_AsksForANameUntilOneIsGiven_ThenRunningTheSavedSearchShowsItsResultsWithItsWidths()
        {
            // Set before saving so the saved layout carries a width of 222. It is removed after
            // the dialog returns, so other tests do not see it.
            SearchConfig.FieldWidths[ResultType.Contact] = new SerializableDictionary<string, int> { { "name", 222 } };
            bool errorShown = false;
            HostSession.WhenShown<FrmSearchAdvanced>(dialog =>
            {
                dialog.Conditions = Set(ResultType.Contact, Leaf(ResultType.Contact, "name", RelationalOperator.Like, "walker 1*"));
                // Nested inside the first callback so that it is registered before _OnSave_Click
                // opens the name dialog.
                HostSession.WhenShown<FrmSavedSearchName>(nameDialog =>
                {
                    HostSession.Call(nameDialog, "_OnOkButtonClick", nameDialog, EventArgs.Empty);
                    // The first OK has an empty name, so the error label must show while the name
                    // dialog stays open.
                    errorShown = HostSession.Field<LabelControl>(nameDialog, "m_lblError").Visible && nameDialog.Visible;
                    HostSession.Field<TextBox>(nameDialog, "m_txtSavedName").Text = "Walkers ten to nineteen";
                    HostSession.Call(nameDialog, "_OnOkButtonClick", nameDialog, EventArgs.Empty);
                });
                HostSession.Call(dialog, "_OnSave_Click", dialog, EventArgs.Empty);
            });
            _session.Form.AdvancedSearch();
            SearchConfig.FieldWidths.Remove(ResultType.Contact);

            Assert.True(errorShown);
            SavedSearch saved = ServerProvider.Server.SavedSearchDB.List(Global.LoginUserId).Single();
            Assert.Equal(222, saved.Layout.FieldWidths[ResultType.Contact]["name"]);
            Assert.Equal(30, saved.Options.PageSize);
            Assert.Equal("Walkers ten to nineteen", _session.Form.SavedSearches.SelectedItem.ToString());

            _session.Form.RunSavedSearch();
            Assert.True(HostSession.Pump(() => _types.Items.Count > 0));
            Assert.Equal(new[] { "Contacts (10)" }, TypeList());
            // Selecting the type fills gridViewRelated, whose name column must take the saved
            // width of 222, not a default one.
            _types.SelectedIndex = 0;
            GridView grid = HostSession.Field<GridView>(_session.SearchManager, "gridViewRelated");
            Assert.Equal(222, grid.Columns["name"].Width);
        }

        [Fact]
        public void ASavedSearchsResults_PageLikeAnyOthers()
        {
            // Saved straight into the database without the dialog, so LoadSavedSearches is needed
            // before the form's list holds it for RunSavedSearch.
            ServerProvider.Server.SavedSearchDB.Save(new SavedSearch
            {
                Name = "Walkers",
                Conditions = Set(ResultType.Contact, Leaf(ResultType.Contact, "name", RelationalOperator.Like, "walker*")),
                Options = SearchConfig.SearchOptions.ToSearchOption(),
                Layout = SearchConfig.FieldWidths.ToSearchLayout(),
                CreatedBy = Global.LoginUserId
            });
            _session.Form.LoadSavedSearches();
            _session.Form.RunSavedSearch();
            Assert.True(HostSession.Pump(() => _types.Items.Count > 0));
            _types.SelectedIndex = 0;
            GridView grid = HostSession.Field<GridView>(_session.SearchManager, "gridViewRelated");
            CtrlPageNavigator navigator = HostSession.Field<CtrlPageNavigator>(_session.SearchManager, "ctrlPageNavigator");
            Assert.Equal("1 / 2", navigator.TextCaption);

            HostSession.Field<SimpleButton>(navigator, "m_nextButton").PerformClick();
            // With 30 rows a page, a second and last page of 5 rows means 35 matches. Its first
            // row is the 31st match, which is Walker 30.
            Assert.True(HostSession.Pump(() => grid.RowCount == 5));
            Assert.Equal("2 / 2", navigator.TextCaption);
            Assert.Equal("Walker 30", grid.GetDataRow(0)["name"]);
        }
    }
}
