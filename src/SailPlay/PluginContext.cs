using Resto.Front.Api;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Holds the host services that the SailPlay code reads.
    /// </summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
