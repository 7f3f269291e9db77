// Stand-in for the maker's client library (PELDEBEX.Library.ClientLibrary): names of result and
// entity types, field captions, and the cell formats the result grid uses.
using System;
using System.Globalization;
using System.Linq;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.Library.ClientLibrary
{
    /// <summary>Names of result and entity types.</summary>
    public static class Entity
    {
        public static string GetTypeName(ResultType type)
        {
            string name = type.ToString();
            return name.Length > 1 && name.ToUpperInvariant() == name && name != "SMS"
                ? name.Substring(0, 1) + name.Substring(1).ToLowerInvariant()
                : name;
        }

        public static string GetTypeNameLower(ResultType type)
        {
            return GetTypeName(type).ToLowerInvariant();
        }

        public static ResultType GetTypeEnumLower(string name)
        {
            return Enum.GetValues(typeof(ResultType)).Cast<ResultType>().FirstOrDefault(t => GetTypeNameLower(t) == name);
        }

        public static string GetResultTypePluralName(ResultType type)
        {
            return Plural(GetTypeName(type));
        }

        public static string GetResultTypePluralNameLower(ResultType type)
        {
            return GetResultTypePluralName(type).ToLowerInvariant();
        }

        /// <summary>The result type whose lower-case plural name this is; None when none is.</summary>
        public static ResultType GetResultType(string pluralNameLower)
        {
            return Enum.GetValues(typeof(ResultType)).Cast<ResultType>().FirstOrDefault(t => GetResultTypePluralNameLower(t) == pluralNameLower);
        }

        public static string GetAttributeName(ResultType type, string field)
        {
            return IndexLib.GetFieldCaption(type, field);
        }

        public static string GetEntityName(EntityType type, bool singular, bool lower)
        {
            string name = singular ? type.ToString() : Plural(type.ToString());
            return lower ? name.ToLowerInvariant() : name;
        }

        private static string Plural(string name)
        {
            if (name.EndsWith("s", StringComparison.OrdinalIgnoreCase) || name == "SMS")
            {
                return name;
            }
            if (name.EndsWith("y", StringComparison.Ordinal) && !name.EndsWith("ay", StringComparison.Ordinal))
            {
                return name.Substring(0, name.Length - 1) + "ies";
            }
            return name + "s";
        }
    }

    /// <summary>A grid cell format: formats a cell value through Format(value).</summary>
    public abstract class FieldFormat : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            return arg == null || arg is DBNull ? string.Empty : Format(arg);
        }

        protected abstract string Format(object value);
    }

    /// <summary>A coded field shown by its name.</summary>
    public class CodeFormat : FieldFormat
    {
        private readonly FieldType _fieldType;

        public CodeFormat(FieldType fieldType)
        {
            _fieldType = fieldType;
        }

        protected override string Format(object value)
        {
            return EnumNames.Name(_fieldType, value);
        }
    }

    /// <summary>A UTC time shown in local time.</summary>
    public class UtcDateTimeFormat : FieldFormat
    {
        public static readonly UtcDateTimeFormat Instance = new UtcDateTimeFormat();

        protected override string Format(object value)
        {
            DateTime time = Convert.ToDateTime(value);
            if (time == DateTime.MinValue)
            {
                return string.Empty;
            }
            // A value already marked local (such as a Local-mode column's) is shown as it is.
            DateTime local = time.Kind == DateTimeKind.Local ? time : DateTime.SpecifyKind(time, DateTimeKind.Utc).ToLocalTime();
            return local.ToString("g", CultureInfo.CurrentCulture);
        }
    }

    /// <summary>A byte count shown in bytes, KB or MB.</summary>
    public class SizeFormat : FieldFormat
    {
        public static readonly SizeFormat Instance = new SizeFormat();

        protected override string Format(object value)
        {
            long size = Convert.ToInt64(value);
            if (size < 1024)
            {
                return size + " B";
            }
            if (size < 1024 * 1024)
            {
                return (size / 1024.0).ToString("0.#", CultureInfo.CurrentCulture) + " KB";
            }
            return (size / (1024.0 * 1024)).ToString("0.#", CultureInfo.CurrentCulture) + " MB";
        }
    }

    /// <summary>A duration in seconds shown as hours, minutes and seconds.</summary>
    public class DurationFormat : FieldFormat
    {
        public static readonly DurationFormat Instance = new DurationFormat();

        protected override string Format(object value)
        {
            return TimeSpan.FromSeconds(Convert.ToDouble(value)).ToString(@"hh\:mm\:ss");
        }
    }

    /// <summary>A user id shown as the user's name.</summary>
    public class UserFormat : FieldFormat
    {
        public static readonly UserFormat Instance = new UserFormat();

        protected override string Format(object value)
        {
            return ServerProvider.Server.UserName((Guid)value) ?? string.Empty;
        }
    }

    /// <summary>An opportunity stage id shown as the stage's name.</summary>
    public class OpportunityStageFormat : FieldFormat
    {
        public static readonly OpportunityStageFormat Instance = new OpportunityStageFormat();

        protected override string Format(object value)
        {
            Guid id = (Guid)value;
            return ServerProvider.Server.OpportunityStageDB.LoadAll().FirstOrDefault(s => s.Id == id)?.Name ?? string.Empty;
        }
    }

    /// <summary>A category id shown as the category's name.</summary>
    public class CalendarCategoryFormat : FieldFormat
    {
        public static readonly CalendarCategoryFormat Instance = new CalendarCategoryFormat();

        protected override string Format(object value)
        {
            return Convert.ToString(value);
        }
    }

    /// <summary>An enum value shown by its name, with spaces between words.</summary>
    public class EnumFormat : FieldFormat
    {
        public static readonly EnumFormat Instance = new EnumFormat();

        protected override string Format(object value)
        {
            return System.Text.RegularExpressions.Regex.Replace(Convert.ToString(value), "(?<=[a-z])(?=[A-Z])", " ");
        }
    }

    public class ProjectPriorityFormat : CodeFormat
    {
        public static readonly ProjectPriorityFormat Instance = new ProjectPriorityFormat();
        private ProjectPriorityFormat() : base(FieldType.ProjectPriority) { }
    }

    public class ProjectStatusFormat : CodeFormat
    {
        public static readonly ProjectStatusFormat Instance = new ProjectStatusFormat();
        private ProjectStatusFormat() : base(FieldType.ProjectStatus) { }
    }

    public class ProjectTypeFormat : CodeFormat
    {
        public static readonly ProjectTypeFormat Instance = new ProjectTypeFormat();
        private ProjectTypeFormat() : base(FieldType.ProjectType) { }
    }

    public class ProjectCategoryFormat : CodeFormat
    {
        public static readonly ProjectCategoryFormat Instance = new ProjectCategoryFormat();
        private ProjectCategoryFormat() : base(FieldType.ProjectCategory) { }
    }

    public class OpportunityTypeFormat : CodeFormat
    {
        public static readonly OpportunityTypeFormat Instance = new OpportunityTypeFormat();
        private OpportunityTypeFormat() : base(FieldType.OpportunityType) { }
    }

    public class OpportunityCurrencyFormat : CodeFormat
    {
        public static readonly OpportunityCurrencyFormat Instance = new OpportunityCurrencyFormat();
        private OpportunityCurrencyFormat() : base(FieldType.OpportunityCurrency) { }
    }

    public class PhoneStageFormat : CodeFormat
    {
        public static readonly PhoneStageFormat Instance = new PhoneStageFormat();
        private PhoneStageFormat() : base(FieldType.PhoneStage) { }
    }

    public class TaskPriorityFormat : CodeFormat
    {
        public static readonly TaskPriorityFormat Instance = new TaskPriorityFormat();
        private TaskPriorityFormat() : base(FieldType.TaskPriority) { }
    }

    public class TaskStatusFormat : CodeFormat
    {
        public static readonly TaskStatusFormat Instance = new TaskStatusFormat();
        private TaskStatusFormat() : base(FieldType.TaskStatus) { }
    }

    public class TaskTypeFormat : CodeFormat
    {
        public static readonly TaskTypeFormat Instance = new TaskTypeFormat();
        private TaskTypeFormat() : base(FieldType.TaskType) { }
    }

    public class NoteTypeFormat : CodeFormat
    {
        public static readonly NoteTypeFormat Instance = new NoteTypeFormat();
        private NoteTypeFormat() : base(FieldType.NoteType) { }
    }

    public class InvoiceStatusFormat : CodeFormat
    {
        public static readonly InvoiceStatusFormat Instance = new InvoiceStatusFormat();
        private InvoiceStatusFormat() : base(FieldType.InvoiceStatus) { }
    }

    public class InvoiceCurrencyFormat : CodeFormat
    {
        public static readonly InvoiceCurrencyFormat Instance = new InvoiceCurrencyFormat();
        private InvoiceCurrencyFormat() : base(FieldType.InvoiceCurrency) { }
    }

    public class WaybillStatusFormat : CodeFormat
    {
        public static readonly WaybillStatusFormat Instance = new WaybillStatusFormat();
        private WaybillStatusFormat() : base(FieldType.WaybillStatus) { }
    }

    public class WaybillServiceTypeFormat : CodeFormat
    {
        public static readonly WaybillServiceTypeFormat Instance = new WaybillServiceTypeFormat();
        private WaybillServiceTypeFormat() : base(FieldType.WaybillServiceType) { }
    }

    public class WaybillPackageTypeFormat : CodeFormat
    {
        public static readonly WaybillPackageTypeFormat Instance = new WaybillPackageTypeFormat();
        private WaybillPackageTypeFormat() : base(FieldType.WaybillPackageType) { }
    }
}
