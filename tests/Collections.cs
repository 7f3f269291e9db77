using Xunit;

namespace Search.Tests
{
    /// <summary>The host's registry, server and settings are process-wide: its tests run one at a time.</summary>
    [CollectionDefinition("host", DisableParallelization = true)]
    public class HostCollection
    {
    }
}
