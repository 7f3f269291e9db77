// Stand-in for the maker's server library (PELDEBEX.ServerCluster.Search): the search request,
// condition and result types that the client sends to and gets back from the search service.
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Search
{
    /// <summary>
    /// Result types as distinct bits, so a set of types can be masked (not marked [Flags], so that
    /// each single type prints by its own name). The types the schema knows come first; names only
    /// older screens use follow. A condition starts with None as its type and value type.
    /// </summary>
    public enum ResultType : long
    {
        Contact = 1L << 0,
        Company = 1L << 1,
        Project = 1L << 2,
        Supplier = 1L << 3,
        Appointment = 1L << 4,
        Note = 1L << 5,
        Email = 1L << 6,
        Document = 1L << 7,
        Task = 1L << 8,
        Phone = 1L << 9,
        Scan = 1L << 10,
        Employee = 1L << 11,
        Opportunity = 1L << 12,
        Roster = 1L << 13,
        Quote = 1L << 14,
        Invoice = 1L << 15,
        Waybill = 1L << 16,
        Ticket = 1L << 17,
        SMS = 1L << 18,
        User = 1L << 19,
        Account = 1L << 20,
        Client = 1L << 21,
        Conversation = 1L << 22,
        SentConversation = 1L << 23,
        SentConversationDetail = 1L << 24,
        Chat = 1L << 25,
        ChatBox = 1L << 26,
        PICKUPNUMBER = 1L << 27,
        CompanyContact = 1L << 28,
        Calendar = 1L << 29,
        Fax = 1L << 30,
        PhoneLine = 1L << 31,
        Recording = 1L << 32,
        Assignment = 1L << 33,
        BODR = 1L << 34,
        RecentActivity = 1L << 35,
        Contacts = 1L << 36,
        Companies = 1L << 37,
        Projects = 1L << 38,
        Categories = 1L << 39,
        Tasks = 1L << 40,
        /// <summary>Entities: a condition set of this type searches contacts, companies, projects and suppliers.</summary>
        Entity = 1L << 41,
        ENTITY = Entity,
        Item = 1L << 42,
        /// <summary>No type: a bit of its own (not 0), so that lists of all types begin with a real one.</summary>
        None = 1L << 62,
        Null = None,
        Invalid = None,
    }

    public enum BinaryOperator
    {
        And,
        Or
    }

    /// <summary>
    /// Operators of a leaf condition. A relation leaf (the record's parent field is ValueId) is
    /// created as FullText by the condition editor and checked as Is by the dialog: one operator.
    /// </summary>
    public enum RelationalOperator
    {
        Like,
        Contains,
        Equals,
        EqualTo,
        StartsWith,
        GreaterThan,
        LessThan,
        IsAtPosition,
        Relation,
        FullText,
        Is = FullText
    }

    public enum DateRange
    {
        All,
        TODAY,
        THIS_WEEK,
        THIS_MONTH,
        THIS_YEAR,
        LAST_SEVEN_DAYS,
        NEXT_SEVEN_DAYS,
        YESTERDAY,
        PAST_TO_TODAY,
        TODAY_TO_FUTURE,
        LAST_NUMBER_OF_DAYS,
        Today = TODAY,
        Yesterday = YESTERDAY,
        ThisWeek = THIS_WEEK,
        ThisMonth = THIS_MONTH,
        ThisYear = THIS_YEAR,
        LastWeek = 100,
        LastMonth,
        Lastyear,
        Second
    }

    /// <summary>
    /// One search condition: a group (IsGroupCondition, GroupOperator over GroupConditions) or a
    /// leaf on one field of Type (Field, Operator, Value; relation leaves use ValueType and ValueId).
    /// </summary>
    public class Condition
    {
        public ResultType Type { get; set; }
        public bool IsGroupCondition { get; set; }
        public BinaryOperator GroupOperator { get; set; }
        public IList<Condition> GroupConditions { get; set; }
        public string Field { get; set; }
        public RelationalOperator Operator { get; set; }
        public object Value { get; set; }
        public ResultType ValueType { get; set; }
        public Guid ValueId { get; set; }

        public Condition()
        {
            Type = ResultType.None;
            ValueType = ResultType.None;
            GroupConditions = new List<Condition>();
        }

        /// <summary>Deep copy: nested conditions are cloned too.</summary>
        public Condition Clone()
        {
            Condition clone = (Condition)MemberwiseClone();
            clone.GroupConditions = GroupConditions?.Select(c => c.Clone()).ToList();
            return clone;
        }
    }

    public class SimpleSearch
    {
        public string SearchString { get; set; }
        public BinaryOperator Operator { get; set; }
        /// <summary>Filled from SearchString by IndexLib.PreProcess.</summary>
        public List<string> KeyWords { get; set; } = new List<string>();
    }

    public class AdvancedSearch
    {
        public IList<Condition> Conditions { get; set; }
    }

    public class SearchOptions
    {
        public Guid UserId { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public ResultType Type { get; set; }
        public DateRange DateRange { get; set; }
        public int LastNumberOfDays { get; set; }
        public SerializableDictionary<ResultType, List<string>> FieldNames { get; set; } = new SerializableDictionary<ResultType, List<string>>();
    }

    /// <summary>The stored form of the search options, kept with a saved search.</summary>
    public class SearchOption
    {
        public Guid UserId { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public ResultType Type { get; set; }
        public DateRange DateRange { get; set; }
        public int LastNumberOfDays { get; set; }
        public IDictionary<ResultType, IList<string>> FieldNames { get; set; } = new Dictionary<ResultType, IList<string>>();
    }

    /// <summary>Column widths per result type and field, kept with a saved search.</summary>
    public class SearchLayout
    {
        public Dictionary<ResultType, Dictionary<string, int>> FieldWidths { get; set; } = new Dictionary<ResultType, Dictionary<string, int>>();
    }

    public class SavedSearch
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public IList<Condition> Conditions { get; set; }
        public SearchOption Options { get; set; }
        public SearchLayout Layout { get; set; }
        public Guid CreatedBy { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class SearchRequest
    {
        public SimpleSearch SimpleSearch { get; set; }
        public AdvancedSearch AdvancedSearch { get; set; }
        public SearchOptions SearchOptions { get; set; }

        public bool IsAdvancedSearch
        {
            get { return AdvancedSearch != null; }
        }
    }

    public class ResultField
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class Result
    {
        public Guid Id { get; set; }
        public IList<ResultField> Fields { get; set; } = new List<ResultField>();
    }

    public class SearchResult
    {
        public ResultType Type { get; set; }
        public int Total { get; set; }
        public int PageNumber { get; set; }
        public IList<Result> Results { get; set; } = new List<Result>();
    }

    public class SearchResponse
    {
        public IDictionary<ResultType, SearchResult> SearchResults { get; set; } = new Dictionary<ResultType, SearchResult>();
    }
}
