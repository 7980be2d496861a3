/*
 * Supplies a lazily created shared instance that holds one IMediaEngine, built as a new
 * MediaEngine in the constructor. The constructor is public, so callers can also create separate
 * providers, each with its own engine.
 */
using BusinessLogic.Interfaces;
using System.Reflection;

namespace BusinessLogic.Engine.MediaEngine
{
    public class MediaEngineProvider
    {
        private static readonly log4net.ILog m_Logger =
            log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static MediaEngineProvider m_EngineProvider = null;
        public static MediaEngineProvider Instance
        {
            get
            {
                if (m_EngineProvider == null)
                {
                    m_EngineProvider = new MediaEngineProvider();
                }

                return m_EngineProvider;
            }
        }

        public IMediaEngine IMediaEngine { get; private set; }

        public MediaEngineProvider()
        {
            IMediaEngine = new MediaEngine();
        }
    }
}
