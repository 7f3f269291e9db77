using System.Linq;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Host;
using Xunit;

namespace Search.Tests
{
    [Collection("host")]
    public class SearchManagerTests
    {
        [Fact]
        public void SimpleSearch_FromTheHost_ListsEachResultTypeWithItsTotal()
        {
            using (HostSession session = new HostSession())
            {
                DevExpress.XtraEditors.ImageListBoxControl types = HostSession.Field<DevExpress.XtraEditors.ImageListBoxControl>(session.SearchManager, "lboxObjectType");

                Actions.PerformAction(MainForm.SearchManager, ActionId.SearchTextUpdated, session.Form, new SearchRequestArgs("oak"));

                Assert.True(HostSession.Pump(() => types.Items.Count > 0));
                Assert.Equal(new[] { "Contacts (1)", "Companies (1)", "Notes (1)", "Emails (1)" },
                    types.Items.Cast<object>().Select(i => i.ToString()));
            }
        }
    }
}
