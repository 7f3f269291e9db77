namespace PELDEBEX.Client.Search.Main
{
    /// <summary>Action keys of the search options module, as frmSearchOptions and the older screens send them.</summary>
    public static class ActionID
    {
        public const string ACTION_SEARCH_OPTIONS_SET = "Search.Supportedkeys.SetSearchOptions";
        public const string ACTION_SEARCH_OPTIONS_GET = "Search.Supportedkeys.GetSearchOptions";
        public const string ACTION_SEARCH_OPTIONS_REFRESH = "Search.Supportedkeys.ShowResultTypes";
    }
}
