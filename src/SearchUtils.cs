/*
 * Extension helpers for client search. They prune empty entries from a condition tree, and they
 * convert options and layout between the SearchOption/SearchLayout shapes and the serializable
 * SearchOptions and nested SerializableDictionary shapes. The conversions come in pairs:
 * ToSearchOption goes with ToSearchOptions, and ToSearchLayout goes with ToFieldWidths. Each
 * copies the scalar fields and rebuilds its collections as new containers. FilterEmptyCondition
 * uses IsEmptyCondition both while pruning nested groups and for its final top-level filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Search.Main {
    public static class SearchUtils {
        public static IList<Condition> FilterEmptyCondition(this IList<Condition> conditions) {
            if (conditions == null) {
                throw new ArgumentNullException("conditions");
            }

            // Only the clones are pruned; the caller's list is left as passed. A top-level entry
            // that is empty once its children are pruned is left out.
            var filteredConditions = conditions.Select(e => e.Clone()).ToList();

            // Two passes are needed because each child is judged before its own subgroups are
            // pruned. Example: A holds group B, and B holds only a leaf whose Field and Value are
            // null. Pass one keeps B, since it has a leaf, and then strips that leaf from B. Pass
            // two sees no leaf anywhere under B and drops B from A.
            for (var i = 0; i < 2; i++) {
                foreach (var condition in filteredConditions) {
                    // This is a depth-first walk of one top-level condition, replacing each
                    // group's child list with only its non-empty children.
                    var stack = new Stack<Condition>();
                    stack.Push(condition);

                    while (stack.Count > 0) {
                        var group = stack.Pop();
                        if (group.GroupConditions != null) {
                            var groupConditions = new List<Condition>();
                            foreach (var subCondition in group.GroupConditions) {
                                if (IsEmptyCondition(subCondition)) {
                                    continue;
                                }
                                groupConditions.Add(subCondition);
                                // Only kept groups are pushed, so removed subtrees are never
                                // walked.
                                if (subCondition.IsGroupCondition) {
                                    stack.Push(subCondition);
                                }
                            }
                            group.GroupConditions = groupConditions;
                        }
                    }
                }
            }
            return filteredConditions.Where(e => !IsEmptyCondition(e)).ToList();
        }

        public static bool IsEmptyCondition(Condition condition) {
            if (condition == null) {
                return true;
            }

            // A group counts as empty when it has no children, or when no non-group condition
            // exists at any depth below it.
            if (condition.IsGroupCondition) {
                if (condition.GroupConditions == null || condition.GroupConditions.Count == 0) {
                    return true;
                }
                // The first non-group child found at any depth returns false, even a leaf that
                // would count as empty on its own.
                var stack = new Stack<Condition>();
                stack.Push(condition);

                while (stack.Count > 0) {
                    var group = stack.Pop();
                    if (group.GroupConditions != null) {
                        foreach (var subCondition in group.GroupConditions) {
                            if (subCondition.IsGroupCondition == false) {
                                return false;
                            }
                            stack.Push(subCondition);
                        }
                    }
                }
                return true;
            }

            // This case counts as empty whatever its Field and Value hold.
            if (condition.Operator == RelationalOperator.IsAtPosition &&
                condition.ValueType == ResultType.Entity &&
                condition.ValueId == Guid.Empty) {
                return true;
            }

            // A leaf that has either Field or Value set is kept.
            if (condition.Field == null && condition.Value == null) {
                return true;
            }

            return false;
        }

        public static SearchOption ToSearchOption(this SearchOptions searchOptions) {
            var searchOption = new SearchOption {
                UserId = searchOptions.UserId,
                PageNumber = searchOptions.PageNumber,
                PageSize = searchOptions.PageSize,
                Type = searchOptions.Type,
                DateRange = searchOptions.DateRange,
                LastNumberOfDays = searchOptions.LastNumberOfDays,
            };

            // A new list is made for each result type, so changing the returned FieldNames leaves
            // the source lists untouched.
            var dic = new Dictionary<ResultType, IList<string>>();
            foreach (var entry in searchOptions.FieldNames) {
                dic.Add(entry.Key, entry.Value.ToList());
            }

            searchOption.FieldNames = dic;

            return searchOption;
        }

        /// <summary>
        /// Each inner width map is copied into a new Dictionary and added under its result type in
        /// the layout's FieldWidths.
        /// </summary>
        public static SearchLayout ToSearchLayout(this SerializableDictionary<ResultType, SerializableDictionary<string, int>> fieldWidths) {
            var ret = new SearchLayout();
            foreach (var fieldTypeEntry in fieldWidths) {
                var innerDic = new Dictionary<string, int>();
                foreach (var fieldWidthEntry in fieldTypeEntry.Value) {
                    innerDic.Add(fieldWidthEntry.Key, fieldWidthEntry.Value);
                }
                ret.FieldWidths.Add(fieldTypeEntry.Key, innerDic);
            }

            return ret;
        }

        public static SearchOptions ToSearchOptions(this SearchOption searchOption) {
            var searchOptions = new SearchOptions {
                UserId = searchOption.UserId,
                PageNumber = searchOption.PageNumber,
                PageSize = searchOption.PageSize,
                Type = searchOption.Type,
                DateRange = searchOption.DateRange,
                LastNumberOfDays = searchOption.LastNumberOfDays,
            };

            // This is the reverse of ToSearchOption and builds the serializable dictionary with
            // fresh List copies.
            var dic = new SerializableDictionary<ResultType, List<string>>();
            foreach (var entry in searchOption.FieldNames) {
                dic.Add(entry.Key, entry.Value.ToList());
            }

            searchOptions.FieldNames = dic;

            return searchOptions;
        }

        /// <summary>
        /// This is the reverse of ToSearchLayout; both levels become new SerializableDictionary
        /// instances.
        /// </summary>
        public static SerializableDictionary<ResultType, SerializableDictionary<string, int>> ToFieldWidths(this SearchLayout searchLayout) {
            var ret = new SerializableDictionary<ResultType, SerializableDictionary<string, int>>();
            foreach (var fieldTypeEntry in searchLayout.FieldWidths) {
                var innerDic = new SerializableDictionary<string, int>();
                foreach (var fieldWidthEntry in fieldTypeEntry.Value) {
                    innerDic.Add(fieldWidthEntry.Key, fieldWidthEntry.Value);
                }
                ret.Add(fieldTypeEntry.Key, innerDic);
            }

            return ret;
        }
    }

}
