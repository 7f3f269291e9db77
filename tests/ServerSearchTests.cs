/*
 * Checks the server's search rules end to end. Each test builds its own DataFile, starts a
 * HostSession on it, runs a search through the screens and reads the result-type captions with
 * their totals. Make creates one record per call with a fresh ID. Types waits for the type list
 * before reading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Search.Main;
using PELDEBEX.Host;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Search;
using Xunit;
using Record = PELDEBEX.Client.Access.Proxy.Record;

namespace Search.Tests
{
    /// <summary>The server's search rules, reached the way the screens reach them.</summary>
    [Collection("host")]
    public class ServerSearchTests
    {
        /// <summary>
        /// Emails keep their text under "subject" and other types under "name". Without a parent
        /// argument, ParentRosterId is Guid.Empty.
        /// </summary>
        private static Record Make(ResultType type, string name, DateTime date, Guid parent = default(Guid))
        {
            return new Record
            {
                Type = type, Id = Guid.NewGuid(), Date = date, ParentRosterId = parent,
                Fields = new Dictionary<string, JToken> { { type == ResultType.Email ? "subject" : "name", name } }
            };
        }

        private static string[] Types(HostSession session)
        {
            ImageListBoxControl types = HostSession.Field<ImageListBoxControl>(session.SearchManager, "lboxObjectType");
            // Waits at most five seconds; if no types appear, the empty array fails the caller's
            // assert.
            HostSession.Pump(() => types.Items.Count > 0);
            return types.Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        [Fact]
        public void AdvancedSearch_CombinesNestedGroupsAndRelationsAsWritten()
        {
            Record ann = Make(ResultType.Contact, "Ann Reed", DateTime.UtcNow);
            Record ben = Make(ResultType.Contact, "Ben Reed", DateTime.UtcNow);
            DataFile data = new DataFile
            {
                Records =
                {
                    ann, ben,
                    Make(ResultType.Email, "Reed offer", DateTime.UtcNow, ann.Id),
                    Make(ResultType.Email, "Reed invoice", DateTime.UtcNow, ann.Id),
                    Make(ResultType.Email, "Other news", DateTime.UtcNow, ann.Id),
                    Make(ResultType.Email, "Reed offer", DateTime.UtcNow, ben.Id)
                }
            };
            // The second, entity group keeps names starting with "ben" whatever the case. Only Ben
            // Reed qualifies, giving Contacts (1).
            List<Condition> conditions = new List<Condition>
            {
                new Condition
                {
                    // This group ANDs parent Ann with an OR of subject contains "OFFER" or like
                    // "*invoice". Ann's "Reed offer" and "Reed invoice" pass, "Other news" fails
                    // both, and Ben's offer has the wrong parent, giving Emails (2).
                    Type = ResultType.Email, IsGroupCondition = true, GroupOperator = BinaryOperator.And,
                    GroupConditions = new List<Condition>
                    {
                        new Condition { Type = ResultType.Email, Operator = RelationalOperator.Is, Field = StringEnum.ParentRosterId, ValueType = ResultType.Contact, ValueId = ann.Id },
                        new Condition
                        {
                            IsGroupCondition = true, GroupOperator = BinaryOperator.Or,
                            GroupConditions = new List<Condition>
                            {
                                new Condition { Type = ResultType.Email, Field = "subject", Operator = RelationalOperator.Contains, Value = "OFFER" },
                                new Condition { Type = ResultType.Email, Field = "subject", Operator = RelationalOperator.Like, Value = "*invoice" }
                            }
                        }
                    }
                },
                new Condition
                {
                    Type = ResultType.Entity, IsGroupCondition = true,
                    GroupConditions = new List<Condition> { new Condition { Type = ResultType.Entity, Field = "name", Operator = RelationalOperator.StartsWith, Value = "ben" } }
                }
            };
            using (HostSession session = new HostSession(data))
            {
                // Queued before AdvancedSearch opens the modal dialog. It sets the conditions and
                // invokes the private search handler by reflection.
                HostSession.WhenShown<FrmSearchAdvanced>(dialog =>
                {
                    dialog.Conditions = conditions;
                    HostSession.Call(dialog, "_OnSearch_Click", dialog, EventArgs.Empty);
                });
                session.Form.AdvancedSearch();

                Assert.Equal(new[] { "Contacts (1)", "Emails (2)" }, Types(session));
            }
        }

        [Fact]
        public void SimpleSearch_KeepsToTheChosenTypesAndDateRange_AndNeedsEveryKeyword()
        {
            // Only one contact and one email should match. Reed Hill is 40 days old and lacks
            // "harbour", the company is not a chosen type, and the email holds both keywords in
            // another order and case.
            DataFile data = new DataFile
            {
                Records =
                {
                    Make(ResultType.Contact, "Reed Harbour", DateTime.UtcNow.AddDays(-2)),
                    Make(ResultType.Contact, "Reed Hill", DateTime.UtcNow.AddDays(-40)),
                    Make(ResultType.Company, "Reed Harbour Ltd", DateTime.UtcNow),
                    Make(ResultType.Email, "Harbour reed news", DateTime.UtcNow)
                }
            };
            using (HostSession session = new HostSession(data))
            {
                // Set after the session starts, directly on the process-wide options, which the
                // search below must apply.
                SearchConfig.SearchOptions.Type = ResultType.Contact | ResultType.Email;
                SearchConfig.SearchOptions.DateRange = DateRange.LAST_NUMBER_OF_DAYS;
                SearchConfig.SearchOptions.LastNumberOfDays = 30;
                Actions.PerformAction(MainForm.SearchManager, ActionId.SearchTextUpdated, session.Form, new SearchRequestArgs("reed HARBOUR"));

                Assert.Equal(new[] { "Contacts (1)", "Emails (1)" }, Types(session));
            }
        }
    }
}
