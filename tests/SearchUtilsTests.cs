/*
 * Checks SearchUtils helpers in isolation. It covers the pruning and emptiness rules for condition
 * trees and the round trip between SearchOptions and its stored form, field widths included. No
 * host is started and the class carries no collection attribute. Leaf and Group build the
 * condition trees by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Client.Search.Main;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.Utils.Common;
using Xunit;

namespace Search.Tests
{
    public class SearchUtilsTests
    {
        /// <summary>
        /// A leaf with neither field nor value counts as empty.
        /// </summary>
        private static Condition Leaf(string field = null, object value = null)
        {
            return new Condition { IsGroupCondition = false, Field = field, Value = value };
        }

        private static Condition Group(params Condition[] children)
        {
            return new Condition { IsGroupCondition = true, GroupConditions = children.ToList() };
        }

        [Fact]
        public void FilterEmptyCondition_DropsEmptyLeavesAndTheGroupsThatPruningEmpties_AndLeavesTheInputAsItWas()
        {
            // Of root's three children only kept should survive. inner holds just an empty leaf,
            // and the third child is a group whose only child is an empty group.
            Condition kept = Leaf("name", "oak");
            Condition inner = Group(Leaf());
            Condition root = Group(kept, inner, Group(Group()));
            IList<Condition> input = new List<Condition> { root };

            IList<Condition> filtered = input.FilterEmptyCondition();

            Assert.Single(filtered);
            Assert.Equal(new[] { "name" }, filtered[0].GroupConditions.Select(c => c.Field));
            // The input tree keeps all its children, so pruning must work on copies.
            Assert.Equal(3, root.GroupConditions.Count);
            Assert.Single(inner.GroupConditions);
            // Called statically with null, it throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => SearchUtils.FilterEmptyCondition(null));
        }

        [Fact]
        public void IsEmptyCondition_FollowsEachRule()
        {
            // A group is empty when it holds no leaves at any depth. One with a leaf, even an
            // empty leaf, is not.
            Assert.True(SearchUtils.IsEmptyCondition(null));
            Assert.True(SearchUtils.IsEmptyCondition(Group()));
            Assert.True(SearchUtils.IsEmptyCondition(Group(Group(), Group(Group()))));
            Assert.False(SearchUtils.IsEmptyCondition(Group(Group(Leaf()))));
            // An IsAtPosition condition on an entity parent_id counts as empty until it has a
            // ValueId, even though its field is set.
            Assert.True(SearchUtils.IsEmptyCondition(new Condition { Operator = RelationalOperator.IsAtPosition, ValueType = ResultType.Entity, Field = "parent_id" }));
            Assert.False(SearchUtils.IsEmptyCondition(new Condition { Operator = RelationalOperator.IsAtPosition, ValueType = ResultType.Entity, Field = "parent_id", ValueId = Guid.NewGuid() }));
            // A plain leaf needs only a field or a value to count as not empty.
            Assert.True(SearchUtils.IsEmptyCondition(Leaf()));
            Assert.False(SearchUtils.IsEmptyCondition(Leaf("name")));
            Assert.False(SearchUtils.IsEmptyCondition(Leaf(value: "oak")));
        }

        [Fact]
        public void OptionsAndLayout_SurviveTheRoundTripAsIndependentCopies()
        {
            SearchOptions options = new SearchOptions
            {
                UserId = Guid.NewGuid(), PageNumber = 2, PageSize = 100, Type = ResultType.Contact | ResultType.Email,
                DateRange = DateRange.LAST_NUMBER_OF_DAYS, LastNumberOfDays = 9
            };
            options.FieldNames.Add(ResultType.Contact, new List<string> { "name", "city" });
            SerializableDictionary<ResultType, SerializableDictionary<string, int>> widths = new SerializableDictionary<ResultType, SerializableDictionary<string, int>>
            {
                { ResultType.Contact, new SerializableDictionary<string, int> { { "name", 120 } } }
            };

            // Both conversions happen before the originals change.
            SearchOption stored = options.ToSearchOption();
            SearchOptions back = stored.ToSearchOptions();
            var widthsBack = widths.ToSearchLayout().ToFieldWidths();
            // Changes to the originals made afterwards must not show in the converted copies. The
            // field list stays name, city and the width stays 120.
            options.FieldNames[ResultType.Contact].Add("email");
            widths[ResultType.Contact]["name"] = 10;

            Assert.Equal(new object[] { options.UserId, 2, 100, ResultType.Contact | ResultType.Email, DateRange.LAST_NUMBER_OF_DAYS, 9 },
                new object[] { back.UserId, back.PageNumber, back.PageSize, back.Type, back.DateRange, back.LastNumberOfDays });
            Assert.Equal(new[] { "name", "city" }, stored.FieldNames[ResultType.Contact]);
            Assert.Equal(new[] { "name", "city" }, back.FieldNames[ResultType.Contact]);
            Assert.Equal(120, widthsBack[ResultType.Contact]["name"]);
            // Null FieldNames makes ToSearchOption throw NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new SearchOptions { FieldNames = null }.ToSearchOption());
        }
    }
}
