// Stand-in for the server's search service: simple (keywords) and advanced (condition trees)
// search over the in-memory records, filtered by type and date, counted and paged per type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.Client.Access.Proxy
{
    public class LocalSearchService : ISearchService
    {
        /// <summary>Fields a result carries beyond the requested ones, because the screen reads them.</summary>
        private static readonly Dictionary<ResultType, string> s_extraFields = new Dictionary<ResultType, string>
        {
            { ResultType.User, "contact_id" },
            { ResultType.Opportunity, "stage_id" },
            { ResultType.Invoice, "type" },
        };

        private readonly IServer _server;

        public LocalSearchService(IServer server)
        {
            _server = server;
        }

        public SearchResponse Search(SearchRequest request)
        {
            SearchOptions options = request.SearchOptions;
            SearchResponse response = new SearchResponse();
            foreach (ResultType type in SearchSchema.Types.Where(t => (options.Type & t) == t))
            {
                List<Record> hits = _server.All(type)
                    .Where(r => InDateRange(r.Date, options))
                    .Where(r => request.IsAdvancedSearch ? MatchesAny(r, request.AdvancedSearch.Conditions) : MatchesKeywords(r, request.SimpleSearch))
                    .OrderBy(r => r.Text(SearchSchema.Fields(type).First().Name), StringComparer.CurrentCultureIgnoreCase)
                    .ToList();
                if (hits.Count == 0)
                {
                    continue;
                }
                List<string> fields = options.FieldNames.TryGetValue(type, out List<string> names) ? names.ToList() : new List<string>();
                if (s_extraFields.TryGetValue(type, out string extra) && !fields.Contains(extra))
                {
                    fields.Add(extra);
                }
                response.SearchResults[type] = new SearchResult
                {
                    Type = type,
                    Total = hits.Count,
                    PageNumber = options.PageNumber,
                    Results = hits.Skip(options.PageNumber * options.PageSize).Take(options.PageSize)
                        .Select(r => ToResult(r, fields)).ToList()
                };
            }
            return response;
        }

        private static Result ToResult(Record record, IEnumerable<string> fields)
        {
            Result result = new Result { Id = record.Id };
            foreach (string field in fields)
            {
                object value = Value(record, field);
                if (value != null)
                {
                    result.Fields.Add(new ResultField { Name = field, Value = value });
                }
            }
            return result;
        }

        /// <summary>A field's value in the CLR type of its field type; the record date is a field too.</summary>
        internal static object Value(Record record, string field)
        {
            Type type = IndexLib.GetTypeFromFieldType(IndexLib.GetFieldType(record.Type, field));
            if (field == "record_date" && !record.Fields.ContainsKey(field))
            {
                return record.Date;
            }
            if (!record.Fields.TryGetValue(field, out JToken token) || token.Type == JTokenType.Null)
            {
                return null;
            }
            if (type == typeof(Guid))
            {
                return Guid.Parse(token.ToString());
            }
            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(token.ToString(), CultureInfo.InvariantCulture);
            }
            return token.ToObject(type);
        }

        private static bool InDateRange(DateTime date, SearchOptions options)
        {
            DateTime today = DateTime.Today;
            DateTime local = date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date;
            int weekStart = (7 + (int)today.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek) % 7;
            switch (options.DateRange)
            {
                case DateRange.TODAY: return local.Date == today;
                case DateRange.YESTERDAY: return local.Date == today.AddDays(-1);
                case DateRange.THIS_WEEK: return local.Date >= today.AddDays(-weekStart) && local.Date < today.AddDays(7 - weekStart);
                case DateRange.THIS_MONTH: return local.Year == today.Year && local.Month == today.Month;
                case DateRange.THIS_YEAR: return local.Year == today.Year;
                case DateRange.LAST_SEVEN_DAYS: return local.Date > today.AddDays(-7) && local.Date <= today;
                case DateRange.NEXT_SEVEN_DAYS: return local.Date >= today && local.Date < today.AddDays(7);
                case DateRange.PAST_TO_TODAY: return local.Date <= today;
                case DateRange.TODAY_TO_FUTURE: return local.Date >= today;
                case DateRange.LAST_NUMBER_OF_DAYS: return local.Date > today.AddDays(-options.LastNumberOfDays) && local.Date <= today;
                default: return true;
            }
        }

        /// <summary>And: each keyword is in some text field; Or: any is. Case is ignored.</summary>
        private static bool MatchesKeywords(Record record, SimpleSearch search)
        {
            List<string> texts = SearchSchema.Fields(record.Type)
                .Where(f => f.Type == FieldType.Text || f.Type == FieldType.String)
                .Select(f => record.Text(f.Name))
                .Where(t => t != null)
                .ToList();
            Func<string, bool> found = keyword => texts.Any(t => t.IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) >= 0);
            if (search.KeyWords.Count == 0)
            {
                return false;
            }
            return search.Operator == BinaryOperator.Or ? search.KeyWords.Any(found) : search.KeyWords.All(found);
        }

        /// <summary>A record matches when a condition set of its type matches it.</summary>
        private static bool MatchesAny(Record record, IList<Condition> conditionSets)
        {
            return conditionSets.Any(set => (SearchSchema.Expand(set.Type) & record.Type) == record.Type && Matches(record, set));
        }

        private static bool Matches(Record record, Condition condition)
        {
            if (condition.IsGroupCondition)
            {
                IList<Condition> children = condition.GroupConditions ?? new List<Condition>();
                if (children.Count == 0)
                {
                    return true;
                }
                return condition.GroupOperator == BinaryOperator.Or
                    ? children.Any(c => Matches(record, c))
                    : children.All(c => Matches(record, c));
            }
            if (condition.Operator == RelationalOperator.Is || condition.Operator == RelationalOperator.Relation)
            {
                Guid parent = condition.Field == "parent_roster_id" ? record.ParentRosterId : record.ParentId;
                return parent != Guid.Empty && parent == condition.ValueId;
            }
            if (condition.Operator == RelationalOperator.IsAtPosition)
            {
                return condition.ValueId == Guid.Empty || record.ParentId == condition.ValueId;
            }
            return Compare(Value(record, condition.Field), condition.Operator, condition.Value);
        }

        private static bool Compare(object value, RelationalOperator op, object wanted)
        {
            if (value == null || wanted == null)
            {
                return false;
            }
            if (value is string text)
            {
                string term = Convert.ToString(wanted, CultureInfo.CurrentCulture);
                switch (op)
                {
                    case RelationalOperator.Like:
                        return System.Text.RegularExpressions.Regex.IsMatch(text,
                            System.Text.RegularExpressions.Regex.Escape(term).Replace("\\*", ".*").Replace("\\?", ".").Replace("%", ".*"),
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    case RelationalOperator.Contains:
                        return text.IndexOf(term, StringComparison.CurrentCultureIgnoreCase) >= 0;
                    case RelationalOperator.StartsWith:
                        return text.StartsWith(term, StringComparison.CurrentCultureIgnoreCase);
                    default:
                        return string.Equals(text, term, StringComparison.CurrentCultureIgnoreCase);
                }
            }
            int order;
            if (value is DateTime date)
            {
                order = date.Date.CompareTo(Convert.ToDateTime(wanted, CultureInfo.InvariantCulture).ToLocalTime().Date);
            }
            else if (value is Guid || value is bool)
            {
                order = string.Equals(value.ToString(), wanted.ToString(), StringComparison.OrdinalIgnoreCase) ? 0 : 1;
            }
            else
            {
                order = Convert.ToDecimal(value, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(wanted, CultureInfo.InvariantCulture));
            }
            switch (op)
            {
                case RelationalOperator.GreaterThan: return order > 0;
                case RelationalOperator.LessThan: return order < 0;
                default: return order == 0;
            }
        }
    }
}
