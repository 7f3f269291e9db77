using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.ServerCluster.Search;


namespace App.Search {
    // Runs a search request asynchronously against the remote search service.
    internal class SearchWorker : AsyncWorker<SearchRequest, SearchResponse>
    {
        readonly ISearchService searchService; // Remote search service proxy

        public SearchWorker(ISearchService service) 
        {
            searchService = service;
        }

        protected override SearchResponse _Run(SearchRequest request) 
        {
            // The request is preprocessed in place before sending, so the service only ever
            // receives the prepared form; reordering these two calls would send it unprepared.
            IndexLib.PreProcess(request); 
            return searchService.Search(request);
        }
    }
}
