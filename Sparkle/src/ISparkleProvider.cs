/*
 * Contract for starting a user-requested update with a dispatcher and for quiet update checks.
 */
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Sparkle
{
    public interface ISparkleProvider
    {
        void UpdateToLatestVersion(Dispatcher dispatcher, bool resetSkipThisVersion = false);
        Task<bool> CheckForUpdates();
    }
}
