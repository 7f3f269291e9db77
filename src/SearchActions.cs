namespace PELDEBEX.Client.Search.Main
{
    /// <summary>Action keys of the advanced search module, as FrmSearchAdvanced sends them.</summary>
    public static class SearchActions
    {
        public const string GetAdvancedSearchCondition = "GetConditions";
        public const string SetAdvancedSearchCondition = "SetConditions";
    }
}
