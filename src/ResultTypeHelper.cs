using System;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.Client.Search.Main
{
    public class ResultTypeHelper
    {
        public ResultType Type { get; private set; }
        public string Text { get; private set; }
        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="type">Type</param>
        public ResultTypeHelper(ResultType type)
        {
            Type = type;
            // Computed once here, since both properties have private setters and never change
            // after construction.
            Text = Entity.GetTypeNameLower(type); // Grab lower case version
        }
        /// <summary>
        /// To String
        /// </summary>
        /// <returns>ToString</returns>
        public override string ToString()
        {
            // Returning the cached display name lets list boxes and combo boxes, which show
            // ToString(), display the readable lowercase name instead of the type name.
            return Text;
        }
    }
}
