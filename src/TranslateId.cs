/*
 * Twelve constant keys name the captions of the search options control: the section titles, the
 * field and column lists, the date and paging labels, and the two move buttons.
 */
namespace PELDEBEX.Client.Search.Main
{
    /// <summary>
    /// Language keys of the search options control. Each key is its English text.
    /// </summary>
    public static class TranslateId
    {
        public const string SEARCH_OPTIONS = "Search options";
        /// <summary>
        /// The keys that end in a colon are labels, and that colon is part of the key string
        /// itself.
        /// </summary>
        public const string RESULT_TYPES = "Result types:";
        public const string INCLUDED_FIELDS = "Available fields";
        public const string DISPLAY_COLUMNS = "Display columns";
        public const string PREVIEW = "Column preview:";
        public const string OTHER_OPTIONS = "Other options";
        public const string DATE_RANGE = "Date range:";
        public const string NUMBER_OF_DAYS = "Number of days:";
        public const string RECORD_PER_PAGE = "Records per page:";
        public const string ALL_RECORDS = "Records in all:";
        public const string MOVE_UP = "Move up";
        public const string MOVE_DOWN = "Move down";
    }
}
