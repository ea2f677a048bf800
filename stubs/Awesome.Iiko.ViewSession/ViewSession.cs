// Stand-in for the view-session library, which no registry serves: the session is a UI thread of
// its own that runs from Initialize until Shutdown.
using System.Threading;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        private static Thread thread;
        private static ManualResetEventSlim stopping;

        public static void Initialize()
        {
            stopping = new ManualResetEventSlim();
            thread = new Thread(stopping.Wait) { IsBackground = true, Name = "ViewSession" };
            thread.Start();
        }

        /// <summary>
        /// Does nothing when the session was never initialized.
        /// </summary>
        public static void Shutdown()
        {
            if (thread == null)
            {
                return;
            }
            stopping.Set();
            thread.Join();
            thread = null;
        }
    }
}
