/*
 * Four constant language keys, all under the $Main.CtrlSearchAdvanced prefix, give the text for
 * the prompt and for setting, adding and removing a condition set.
 */
namespace PELDEBEX.Client.Search.Main
{
    /// <summary>Language keys of the advanced search control.</summary>
    public static class SearchStrings
    {
        public const string SEARCH_SET_CONDITION = "$Main.CtrlSearchAdvanced.ConditionSet";
        public const string SEARCH_ADVANCED_PROMPT = "$Main.CtrlSearchAdvanced.Prompt";
        public const string SEARCH_ADD_CONDITION = "$Main.CtrlSearchAdvanced.AddConditionSet";
        public const string SEARCH_REMOVE_CONDITION = "$Main.CtrlSearchAdvanced.RemoveConditionSet";
    }
}
