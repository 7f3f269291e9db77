// Stand-in for the maker's search index library (PELDEBEX.Library.SearchIndex): the field schema of
// each result type, field captions and operators, value editors by field type, and the request
// pre-processing that the search service expects.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using PELDEBEX.Client.Icon;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.ControlLibrary;
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.Library.SearchIndex
{
    public enum FieldType
    {
        String, Text, Int, Integer, Long, Decimal, Money, Percent, Guid, Id, Date, Time, DateTime, Duration, DataSize, Rf, File,
        Error, Exception, ContentManagerId, Contantzerflo, DepartmentId, FileId, InventarioId, ModelId, ModuleId, NavigationId,
        RelationId, RoleId, ScopeId, ThreadId, TimeZoneGuid, UserId, WarrantyCode, Direccion, ContactType, Agent, Estado,
        PhoneStatus, Importance, CalendarType, ItemDirection, MeetingStatus, ScanType, InvoiceType, EntityType, User,
        ProjectPriority, ProjectStatus, ProjectType, ProjectCategory, OpportunityStage, OpportunityType, OpportunityCurrency,
        PhoneStage, TaskPriority, TaskStatus, TaskType, TaskUser, AppointmentUser, AppointmentCategory, AppointmentClass,
        AppointmentType, AppointmentLocation, AppointmentStatus, AppointmentPriority, NoteType, InvoiceStatus, InvoiceCurrency,
        WaybillStatus, WaybillServiceType, WaybillPackageType, Country, State, ItemImportSource, Source, Classification,
        CallState, RecordingType, BooleanType, StringType, IntegerType, DateTimeType, TimeType, DateTimeWithSecondType,
        DateTimeWithoutTimeZoneType, EstimateType, ActualType, SizeType, DurationType, DurationItemType, ProjectPriorityType,
        ProjectStatusType, PrjCategoryIdType, OpportunityStageType, OpportunityTypeType, OppCurrencyType, SalutationType,
        SearchEntityTypeType, SearchItemTypeType, ItemDirectionType, CallTypeType, TaskPriorityType, TaskStatusType
    }

    /// <summary>One field of a result type: its name, type, caption and whether it is a default column.</summary>
    public class SchemaField
    {
        public string Name { get; }
        public FieldType Type { get; }
        public string Caption { get; }
        public bool IsDefault { get; }

        public SchemaField(string name, FieldType type, string caption, bool isDefault)
        {
            Name = name;
            Type = type;
            Caption = caption;
            IsDefault = isDefault;
        }
    }

    /// <summary>The field schema of every result type the search service knows.</summary>
    public static class SearchSchema
    {
        private static readonly Dictionary<ResultType, SchemaField[]> s_types = new Dictionary<ResultType, SchemaField[]>
        {
            { ResultType.Contact, new[] { F("name", FieldType.Text, "Name", true), F("email", FieldType.Text, "Email", true), F("phone", FieldType.Text, "Phone", true), F("city", FieldType.Text, "City", true), F("company", FieldType.Text, "Company", false), F("record_date", FieldType.Date, "Created", false) } },
            { ResultType.Company, new[] { F("name", FieldType.Text, "Name", true), F("email", FieldType.Text, "Email", true), F("phone", FieldType.Text, "Phone", true), F("city", FieldType.Text, "City", true), F("website", FieldType.Text, "Website", false), F("record_date", FieldType.Date, "Created", false) } },
            { ResultType.Project, new[] { F("name", FieldType.Text, "Name", true), F("status", FieldType.ProjectStatus, "Status", true), F("priority", FieldType.ProjectPriority, "Priority", false), F("task_complete", FieldType.Date, "Task completed", true), F("task_due", FieldType.Date, "Task due", true), F("record_date", FieldType.Date, "Created", false) } },
            { ResultType.Supplier, new[] { F("name", FieldType.Text, "Name", true), F("email", FieldType.Text, "Email", true), F("phone", FieldType.Text, "Phone", true) } },
            { ResultType.Appointment, new[] { F("subject", FieldType.Text, "Subject", true), F("location", FieldType.Text, "Location", true), F("record_date", FieldType.DateTime, "Start", true), F("timestamp", FieldType.DateTime, "Modified", false) } },
            { ResultType.Note, new[] { F("subject", FieldType.Text, "Subject", true), F("body", FieldType.Text, "Text", false), F("note_type", FieldType.NoteType, "Type", true), F("record_date", FieldType.Date, "Date", true) } },
            { ResultType.Email, new[] { F("subject", FieldType.Text, "Subject", true), F("from", FieldType.Text, "From", true), F("to", FieldType.Text, "To", false), F("body", FieldType.Text, "Body", false), F("size", FieldType.DataSize, "Size", true), F("record_date", FieldType.DateTime, "Received", true) } },
            { ResultType.Document, new[] { F("name", FieldType.Text, "Name", true), F("size", FieldType.DataSize, "Size", true), F("record_date", FieldType.Date, "Date", true) } },
            { ResultType.Task, new[] { F("subject", FieldType.Text, "Subject", true), F("status", FieldType.TaskStatus, "Status", true), F("priority", FieldType.TaskPriority, "Priority", true), F("assigned_to", FieldType.TaskUser, "Assigned to", false), F("record_date", FieldType.Date, "Due", true) } },
            { ResultType.Phone, new[] { F("number", FieldType.Text, "Number", true), F("duration", FieldType.Duration, "Duration", true), F("stage", FieldType.PhoneStage, "Stage", false), F("record_date", FieldType.DateTime, "Time", true) } },
            { ResultType.Scan, new[] { F("name", FieldType.Text, "Name", true), F("record_date", FieldType.Date, "Scanned", true) } },
            { ResultType.Employee, new[] { F("name", FieldType.Text, "Name", true), F("title", FieldType.Text, "Title", true), F("email", FieldType.Text, "Email", false) } },
            { ResultType.Opportunity, new[] { F("name", FieldType.Text, "Name", true), F("stage_id", FieldType.OpportunityStage, "Stage", true), F("amount", FieldType.Money, "Amount", true), F("probability", FieldType.Percent, "Probability", false), F("record_date", FieldType.Date, "Created", false) } },
            { ResultType.Roster, new[] { F("name", FieldType.Text, "Name", true), F("members", FieldType.Integer, "Members", true) } },
            { ResultType.Quote, new[] { F("number", FieldType.Text, "Number", true), F("amount", FieldType.Money, "Amount", true), F("record_date", FieldType.Date, "Date", true) } },
            { ResultType.Invoice, new[] { F("number", FieldType.Text, "Number", true), F("type", FieldType.InvoiceType, null, false), F("status", FieldType.InvoiceStatus, "Status", true), F("amount", FieldType.Money, "Amount", true), F("record_date", FieldType.Date, "Date", true) } },
            { ResultType.Waybill, new[] { F("number", FieldType.Text, "Number", true), F("status", FieldType.WaybillStatus, "Status", true) } },
            { ResultType.Ticket, new[] { F("subject", FieldType.Text, "Subject", true), F("record_date", FieldType.Date, "Opened", true) } },
            { ResultType.SMS, new[] { F("message", FieldType.Text, "Message", true), F("to", FieldType.Text, "To", true), F("record_date", FieldType.DateTime, "Sent", true) } },
            { ResultType.User, new[] { F("name", FieldType.Text, "Name", true), F("email", FieldType.Text, "Email", true), F("contact_id", FieldType.Guid, null, false) } },
        };

        private static SchemaField F(string name, FieldType type, string caption, bool isDefault)
        {
            return new SchemaField(name, type, caption, isDefault);
        }

        /// <summary>The result types that have records: every one the schema knows.</summary>
        public static IEnumerable<ResultType> Types
        {
            get { return s_types.Keys; }
        }

        /// <summary>All known types as one flag mask.</summary>
        public static ResultType AllTypes
        {
            get { return s_types.Keys.Aggregate((ResultType)0, (mask, type) => mask | type); }
        }

        /// <summary>The types a condition set of this type searches: Entity stands for the entity types.</summary>
        public static ResultType Expand(ResultType type)
        {
            return type == ResultType.Entity ? ResultType.Contact | ResultType.Company | ResultType.Project | ResultType.Supplier : type;
        }

        /// <summary>The fields of a type; of Entity or a mask, those its types share.</summary>
        public static IList<SchemaField> Fields(ResultType type)
        {
            if (s_types.TryGetValue(type, out SchemaField[] fields))
            {
                return fields;
            }
            type = Expand(type);
            List<SchemaField[]> members = s_types.Where(t => t.Key != ResultType.None && (type & t.Key) == t.Key).Select(t => t.Value).ToList();
            if (members.Count == 0)
            {
                return new SchemaField[0];
            }
            return members[0].Where(f => members.All(m => m.Any(o => o.Name == f.Name && o.Type == f.Type))).ToList();
        }

        public static SchemaField Field(ResultType type, string name)
        {
            return Fields(type).FirstOrDefault(f => f.Name == name);
        }
    }

    /// <summary>A field with the caption it is shown under; the caption is null for a field that is not shown.</summary>
    public class FieldNameCaption
    {
        public ResultType Type { get; }
        public string Field { get; }
        public string Caption { get; }

        public FieldNameCaption(ResultType type, string field) : this(type, field, IndexLib.GetFieldCaption(type, field))
        {
        }

        /// <summary>Takes the given caption for a field the schema shows, else null.</summary>
        public FieldNameCaption(ResultType type, string field, string caption)
        {
            Type = type;
            Field = field;
            Caption = IndexLib.GetFieldCaption(type, field) == null ? null : caption;
        }

        public override string ToString()
        {
            return Caption;
        }
    }

    public static class IndexLib
    {
        private static readonly Dictionary<DateRange, string> s_dateRanges = new Dictionary<DateRange, string>
        {
            { DateRange.All, "All dates" },
            { DateRange.TODAY, "Today" },
            { DateRange.THIS_WEEK, "This week" },
            { DateRange.THIS_MONTH, "This month" },
            { DateRange.THIS_YEAR, "This year" },
            { DateRange.LAST_SEVEN_DAYS, "Last seven days" },
            { DateRange.NEXT_SEVEN_DAYS, "Next seven days" },
            { DateRange.YESTERDAY, "Yesterday" },
            { DateRange.PAST_TO_TODAY, "Past to today" },
            { DateRange.TODAY_TO_FUTURE, "Today to future" },
            { DateRange.LAST_NUMBER_OF_DAYS, "Last number of days" },
            { DateRange.LastWeek, "Last week" },
            { DateRange.LastMonth, "Last month" },
            { DateRange.Lastyear, "Last year" },
            { DateRange.Second, "Second" },
        };

        private static readonly Dictionary<RelationalOperator, string> s_relationalOperators = new Dictionary<RelationalOperator, string>
        {
            { RelationalOperator.Like, "like" },
            { RelationalOperator.Contains, "contains" },
            { RelationalOperator.Equals, "equals" },
            { RelationalOperator.EqualTo, "is equal to" },
            { RelationalOperator.StartsWith, "starts with" },
            { RelationalOperator.GreaterThan, "greater than" },
            { RelationalOperator.LessThan, "less than" },
            { RelationalOperator.IsAtPosition, "is at position" },
            { RelationalOperator.Relation, "related to" },
            { RelationalOperator.Is, "is" },
        };

        /// <summary>
        /// Prepares a request in place: the simple search string is split into its keywords
        /// (quoted phrases stay whole).
        /// </summary>
        public static void PreProcess(SearchRequest request)
        {
            if (request.SimpleSearch == null)
            {
                return;
            }
            request.SimpleSearch.KeyWords = Regex.Matches(request.SimpleSearch.SearchString ?? "", "\"([^\"]+)\"|(\\S+)")
                .Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)
                .Where(w => w.Trim().Length > 0)
                .ToList();
        }

        public static FieldType GetFieldType(ResultType type, string field)
        {
            return SearchSchema.Field(type, field)?.Type ?? FieldType.String;
        }

        public static Type GetTypeFromFieldType(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Date:
                case FieldType.DateTime:
                case FieldType.DateTimeType:
                case FieldType.DateTimeWithSecondType:
                case FieldType.DateTimeWithoutTimeZoneType:
                    return typeof(DateTime);
                case FieldType.Time:
                case FieldType.TimeType:
                    return typeof(TimeSpan);
                case FieldType.Int:
                case FieldType.Integer:
                case FieldType.IntegerType:
                case FieldType.Duration:
                case FieldType.DurationType:
                    return typeof(int);
                case FieldType.Long:
                case FieldType.DataSize:
                case FieldType.SizeType:
                    return typeof(long);
                case FieldType.Decimal:
                case FieldType.Money:
                case FieldType.Percent:
                    return typeof(decimal);
                case FieldType.Guid:
                case FieldType.Id:
                case FieldType.UserId:
                case FieldType.User:
                case FieldType.TaskUser:
                case FieldType.AppointmentUser:
                case FieldType.OpportunityStage:
                    return typeof(Guid);
                case FieldType.BooleanType:
                    return typeof(bool);
                case FieldType.String:
                case FieldType.Text:
                case FieldType.StringType:
                    return typeof(string);
                default:
                    return typeof(int);
            }
        }

        public static Image GetTypeIcon(ResultType type)
        {
            return ControlIconList.ImageList.Images[GetTypeIconIndex(type)];
        }

        public static int GetTypeIconIndex(ResultType type)
        {
            return ControlIconList.TypeIndex(type);
        }

        /// <summary>The fields that can be shown as columns.</summary>
        public static string[] GetResultFields(ResultType type)
        {
            return SearchSchema.Fields(type).Where(f => f.Caption != null).Select(f => f.Name).ToArray();
        }

        /// <summary>The fields a condition can test.</summary>
        public static IList<string> GetSearchFields(ResultType type)
        {
            return SearchSchema.Fields(type).Where(f => f.Caption != null).Select(f => f.Name).ToList();
        }

        /// <summary>The English caption of a shown field (catalog key fld_Type_field), else null.</summary>
        public static string GetFieldCaption(ResultType type, string field)
        {
            SchemaField schemaField = SearchSchema.Field(type, field);
            if (schemaField?.Caption == null)
            {
                return null;
            }
            string key = "fld_" + type + "_" + field;
            string caption = LanguageService.GetString(key);
            return caption == key ? schemaField.Caption : caption;
        }

        public static string GetDateRange(DateRange range)
        {
            return s_dateRanges[range];
        }

        public static DateRange GetDateRange(string name)
        {
            return s_dateRanges.First(r => r.Value == name).Key;
        }

        public static string GetBinaryOperatorName(BinaryOperator op)
        {
            return op == BinaryOperator.And ? "and" : "or";
        }

        public static BinaryOperator GetBinaryOperatorEnum(string name)
        {
            return name == "or" ? BinaryOperator.Or : BinaryOperator.And;
        }

        public static string GetRelationalOperatorName(RelationalOperator op)
        {
            return s_relationalOperators[op];
        }

        public static RelationalOperator GetRelationalOperatorEnum(string name)
        {
            return s_relationalOperators.First(o => o.Value == name).Key;
        }

        /// <summary>The names of the operators that suit the field's type.</summary>
        public static IEnumerable<string> GetFieldOperators(ResultType type, string field, IValueEditor editor)
        {
            FieldType fieldType = GetFieldType(type, field);
            return Operators(GetTypeFromFieldType(fieldType), IsEnumField(fieldType));
        }

        /// <summary>The names of the operators that suit values of this CLR type.</summary>
        public static IEnumerable<string> GetFieldOperators(Type valueType)
        {
            return Operators(valueType, false);
        }

        /// <summary>Text: like, contains, equals, starts with; dates and numbers: equals, greater, less; else equals.</summary>
        private static IEnumerable<string> Operators(Type valueType, bool coded)
        {
            RelationalOperator[] operators;
            if (valueType == typeof(string))
            {
                operators = new[] { RelationalOperator.Like, RelationalOperator.Contains, RelationalOperator.Equals, RelationalOperator.StartsWith };
            }
            else if (!coded && (valueType == typeof(DateTime) || valueType == typeof(decimal) || valueType == typeof(long) || valueType == typeof(int)))
            {
                operators = new[] { RelationalOperator.Equals, RelationalOperator.GreaterThan, RelationalOperator.LessThan };
            }
            else
            {
                operators = new[] { RelationalOperator.Equals };
            }
            return operators.Select(GetRelationalOperatorName);
        }

        /// <summary>An editor for the field's values: text, number, date, check, or a list of names.</summary>
        public static IValueEditor GetFieldValueEditor(ResultType type, string field)
        {
            FieldType fieldType = GetFieldType(type, field);
            Type valueType = GetTypeFromFieldType(fieldType);
            if (IsEnumField(fieldType))
            {
                ComboValueEditor combo = new ComboValueEditor();
                string[] names = EnumNames.Of(fieldType);
                for (int i = 0; i < names.Length; i++)
                {
                    combo.Properties.Items.Add(new EnumItem(names[i], i));
                }
                return combo;
            }
            if (valueType == typeof(DateTime))
            {
                return new DateValueEditor();
            }
            if (valueType == typeof(bool))
            {
                return new CheckValueEditor();
            }
            if (valueType == typeof(int) || valueType == typeof(long) || valueType == typeof(decimal))
            {
                return new NumberValueEditor();
            }
            return new TextEditCustom();
        }

        internal static bool IsEnumField(FieldType fieldType)
        {
            return EnumNames.Of(fieldType) != null;
        }
    }

    /// <summary>Display names of the coded field types, by code.</summary>
    public static class EnumNames
    {
        private static readonly Dictionary<FieldType, string[]> s_names = new Dictionary<FieldType, string[]>
        {
            { FieldType.ProjectStatus, new[] { "Not started", "In progress", "Completed", "On hold" } },
            { FieldType.ProjectPriority, new[] { "Low", "Normal", "High" } },
            { FieldType.ProjectType, new[] { "Internal", "Customer" } },
            { FieldType.TaskStatus, new[] { "Open", "In progress", "Done" } },
            { FieldType.TaskPriority, new[] { "Low", "Normal", "High" } },
            { FieldType.TaskType, new[] { "To do", "Call", "Meeting" } },
            { FieldType.NoteType, new[] { "Note", "Call note", "Meeting note" } },
            { FieldType.PhoneStage, new[] { "Ringing", "Answered", "Missed" } },
            { FieldType.InvoiceStatus, new[] { "Draft", "Sent", "Paid", "Overdue" } },
            { FieldType.InvoiceType, new[] { "Invoice", "Estimate" } },
            { FieldType.WaybillStatus, new[] { "Created", "Shipped", "Delivered" } },
            { FieldType.WaybillServiceType, new[] { "Standard", "Express" } },
            { FieldType.WaybillPackageType, new[] { "Envelope", "Box", "Pallet" } },
            { FieldType.OpportunityType, new[] { "New business", "Existing business" } },
            { FieldType.OpportunityCurrency, new[] { "USD", "EUR", "GBP" } },
            { FieldType.InvoiceCurrency, new[] { "USD", "EUR", "GBP" } },
        };

        /// <summary>The names of a coded field type, or null when it is not coded.</summary>
        public static string[] Of(FieldType fieldType)
        {
            return s_names.TryGetValue(fieldType, out string[] names) ? names : null;
        }

        public static string Name(FieldType fieldType, object code)
        {
            string[] names = Of(fieldType);
            int index = Convert.ToInt32(code);
            return names != null && index >= 0 && index < names.Length ? names[index] : Convert.ToString(code);
        }
    }
}
