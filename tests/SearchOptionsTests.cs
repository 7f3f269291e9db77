/*
 * Exercises search options through the host's options dialog and through the options module's
 * actions, plus an older hand-built options control and a language switch. Dialog work is queued
 * with WhenShown before the call that opens the modal dialog, since that call returns only once
 * the dialog closes. Options live in the process-wide SearchConfig, so the save test reloads them
 * to show they were written out. Each test gets its own HostSession and disposes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Search.Main;
using PELDEBEX.Host;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.ServerCluster.Search;
using Xunit;

namespace Search.Tests
{
    /// <summary>The search options dialog and module, and relabelling on a language change.</summary>
    [Collection("host")]
    public class SearchOptionsTests : IDisposable
    {
        /// <summary>
        /// Started per test, so each test has a fresh settings folder and data copy.
        /// </summary>
        private readonly HostSession _session = new HostSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        [Fact]
        public void SaveAndClose_StoresTheChosenFieldsAndPageSize_AndTheNextSearchUsesThem()
        {
            // Queued before SearchOptions opens the dialog, because the timer fires inside the
            // dialog's modal loop.
            HostSession.WhenShown<frmSearchOptions>(dialog =>
            {
                // The module instance created last is taken as the one inside the dialog.
                CtrlSearchOptions options = (CtrlSearchOptions)ModuleInfoCollection.InstanceOf()["Search.Modules.SearchOptions"].Instances.Last();
                ComboBoxEdit types = HostSession.Field<ComboBoxEdit>(options, "comboResultType");
                types.SelectedItem = types.Properties.Items.Cast<object>().First(i => i.ToString() == "contacts");
                HostSession.Field<SimpleButton>(options, "_btnMoveUp").PerformClick();
                ListBoxControl available = HostSession.Field<ListBoxControl>(options, "lbAvailable");
                // company moves from the available list to the shown list and then up one place.
                // With name, email, phone and city shown, that gives name, email, phone, company,
                // city, as checked at the end.
                available.SelectedItem = available.Items.Cast<FieldNameCaption>().Single(f => f.Field == "company");
                HostSession.Field<SimpleButton>(options, "_btnAdd").PerformClick();
                ListBoxControl shown = HostSession.Field<ListBoxControl>(options, "lbFields");
                shown.SelectedItem = shown.Items.Cast<FieldNameCaption>().Single(f => f.Field == "company");
                HostSession.Field<SimpleButton>(options, "_btnMoveUp").PerformClick();
                ComboBoxEdit pageSize = HostSession.Field<ComboBoxEdit>(options, "comboPageSize");
                // A page size of 100 lets all 35 pinewood contacts fit on one page.
                pageSize.SelectedItem = 100;
                // OK closes the dialog, which lets SearchOptions return.
                HostSession.Field<SimpleButton>(dialog, "m_cmdOK").PerformClick();
            });
            _session.Form.SearchOptions();

            // The next search must already use the new page size and field order.
            Actions.PerformAction(MainForm.SearchManager, ActionId.SearchTextUpdated, _session.Form, new SearchRequestArgs("pinewood"));
            ImageListBoxControl resultTypes = HostSession.Field<ImageListBoxControl>(_session.SearchManager, "lboxObjectType");
            Assert.True(HostSession.Pump(() => resultTypes.Items.Count > 0));
            resultTypes.SelectedIndex = 0;
            GridView grid = HostSession.Field<GridView>(_session.SearchManager, "gridViewRelated");
            Assert.Equal(35, grid.RowCount);
            Assert.Equal(new[] { " ", "Name", "Email", "Phone", "Company", "City" }, grid.Columns.OrderBy(c => c.VisibleIndex).Select(c => c.Caption));

            // Clearing the in-memory options and loading the config again shows both values were
            // stored, not just held in memory.
            SearchConfig.SearchOptions = null;
            SearchConfig.instanceOf().LoadConfig();
            Assert.Equal(100, SearchConfig.SearchOptions.PageSize);
            Assert.Equal(new[] { "name", "email", "phone", "company", "city" }, SearchConfig.SearchOptions.FieldNames[ResultType.Contact]);
        }

        [Fact]
        public void ModuleActions_SetGetAndRefreshTheOptions_ForOtherCallers()
        {
            // A fresh module instance, separate from any dialog.
            CtrlSearchOptions options = (CtrlSearchOptions)ModuleInfoCollection.InstanceOf()["Search.Modules.SearchOptions"].CreateModule();
            SearchOptions set = new SearchOptions { PageSize = 300, Type = ResultType.Contact | ResultType.Email };
            set.FieldNames[ResultType.Contact] = new System.Collections.Generic.List<string> { "name" };
            var widths = new PELDEBEX.Utils.Common.SerializableDictionary<ResultType, PELDEBEX.Utils.Common.SerializableDictionary<string, int>>();

            // GET returns the very object SET was given, with IsReporting true. REFRESH then
            // limits the type combo to the two types passed.
            options.PerformAction(ActionID.ACTION_SEARCH_OPTIONS_SET, this, new SearchOptionsArgs(set, widths, true));
            SearchOptionsArgs got = (SearchOptionsArgs)options.PerformAction(ActionID.ACTION_SEARCH_OPTIONS_GET, this, null);
            options.PerformAction(ActionID.ACTION_SEARCH_OPTIONS_REFRESH, this, new ResultTypesArgs(ResultType.Contact | ResultType.Email));
            var (searchOption, layout) = options.GetSetOptions();
            // Feeding GetSetOptions back into SetOptions keeps the page size and fields, yet
            // IsReporting then reads false.
            options.SetOptions(searchOption, layout);

            Assert.Same(set, got.Options);
            Assert.True(got.IsReporting);
            Assert.Equal(new[] { "contacts", "emails" }, HostSession.Field<ComboBoxEdit>(options, "comboResultType").Properties.Items.Cast<object>().Select(i => i.ToString()));
            Assert.Equal(300, options.SearchOptions.PageSize);
            Assert.Equal(new[] { "name" }, options.SearchOptions.FieldNames[ResultType.Contact]);
            Assert.False(options.IsReporting);
            options.Dispose();
        }

        [Fact]
        public void OlderSearchOptions_TheDayCountIsOnForTheDayCountRangeAndOffForAllDates()
        {
            ctrlSearchOptions older = new ctrlSearchOptions();
            // The older control starts from the current config options through its string action
            // key.
            older.PerformAction("Search.Supportedkeys.SetSearchOptions", this, new SearchOptionsArgs(SearchConfig.SearchOptions, SearchConfig.FieldWidths, false));
            _session.Form.Controls.Add(older);
            older.BringToFront();
            ComboBoxEdit ranges = HostSession.Field<ComboBoxEdit>(older, "m_cboDateRange");
            SpinEdit days = HostSession.Field<SpinEdit>(older, "m_spinEditLastNumberOfDays");

            // All dates turns the day count off, and the Second range turns it on.
            ranges.SelectedItem = IndexLib.GetDateRange(DateRange.All);
            Assert.False(days.Enabled);
            ranges.SelectedItem = IndexLib.GetDateRange(DateRange.Second);
            Assert.True(days.Enabled);
            older.Dispose();
        }

        [Fact]
        public void LanguageChange_RelabelsTheScreens()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lang");
            // A language file "xx" with two keys is written into the lang folder beside the test
            // binaries.
            File.WriteAllText(Path.Combine(folder, "xx.lang"), "Copy=Kopieren\nOpen=Anzeigen\n");
            try
            {
                LanguageService.SetLanguage("xx");
                Assert.Equal("Kopieren", HostSession.Field<SimpleButton>(_session.SearchManager, "btnCopyClient").Text);
                Assert.Equal("Anzeigen", HostSession.Field<SimpleButton>(_session.SearchManager, "btnReviewItem").Text);
            }
            finally
            {
                // English is restored and the file deleted even if an assert fails, so later tests
                // in the collection see English captions, as the last assert checks.
                LanguageService.SetLanguage("en");
                File.Delete(Path.Combine(folder, "xx.lang"));
            }
            Assert.Equal("Copy", HostSession.Field<SimpleButton>(_session.SearchManager, "btnCopyClient").Text);
        }
    }
}
