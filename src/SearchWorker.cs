/*
 * Runs a search as a background job: it preprocesses the request with the index library, then
 * sends it to a search service that is either injected or taken from the shared server provider.
 */
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.Client.Search.Main
{
    class SearchWorker : AsyncWorker<SearchRequest, SearchResponse>
    {
        readonly PELDEBEX.Client.Access.Proxy.ISearchService m_searchService;

        /// <summary>
        /// The service is read from ServerProvider when the worker is constructed, not when each
        /// search runs.
        /// </summary>
        public SearchWorker()
            : this(ServerProvider.Server.SearchService)
        {
        }

        public SearchWorker(PELDEBEX.Client.Access.Proxy.ISearchService searchService)
        {
            m_searchService = searchService;
        }

        protected override SearchResponse _Run(SearchRequest param)
        {
            // Preprocessing gets the same request object, before the service call.
            PELDEBEX.Library.SearchIndex.IndexLib.PreProcess(param);
            return m_searchService.Search(param);
        }
    }
}
