using log4net;
using log4net.Config;

namespace OfflineClientLauncher
{
    public static class LogUtils
    {
        /// <summary>
        /// Takes the appenders from the log4net section of the exe's .config. A repository that is
        /// already configured is left as it is, so a second call adds no appenders twice.
        /// </summary>
        public static void Configure ( ILog logger )
        {
            if (!logger.Logger.Repository.Configured)
            {
                XmlConfigurator.Configure(logger.Logger.Repository);
            }
        }
    }
}
