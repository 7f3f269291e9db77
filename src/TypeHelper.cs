/*
 * Pairs a display string with a ResultType so one object can serve as a list item.
 */
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.Client.Search.Main {
    public class TypeHelper {
        public string TypeString { get; private set; }

        public ResultType Type { get; private set; }

        public TypeHelper(string typeString, ResultType type) {
            TypeString = typeString;
            Type = type;
        }

        /// <summary>
        /// The TypeHelper a list item carries as its value.
        /// </summary>
        public static TypeHelper Convert(object value) {
            // A null value gives null, and any object that is not a TypeHelper throws
            // InvalidCastException.
            return (TypeHelper)value;
        }

        /// <summary>
        /// Text rendering shows TypeString instead of the type name.
        /// </summary>
        public override string ToString() {
            return TypeString;
        }
    }
}
