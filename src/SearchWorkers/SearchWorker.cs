/*
 * Runs one search on the AsyncWorker base.
 */
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.ServerCluster.Search;

namespace SearchWorkers {
    internal class SearchWorker : AsyncWorker<SearchRequest, SearchResponse> {
        private readonly ISearchService _searchService;

        public SearchWorker(ISearchService searchService) {
            _searchService = searchService;
        }

        protected override SearchResponse _Run(SearchRequest param) {
            // PreProcess works on the same request object that is then handed to the search
            // service, so it must run first.
            IndexLib.PreProcess(param);
            return _searchService.Search(param);
        }
    }
}
