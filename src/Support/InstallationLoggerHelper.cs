/*
 * Builds a log4net rolling file appender that writes Install-[process id].log in the given
 * directory and rolls once at startup, registers it through BasicConfigurator, and returns the
 * logger of the same name.
 */
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Util;

namespace CalsaVel.Support
{
  public class InstallationLoggerHelper
  {
    public static ILog CreateInstallationLogger(string _loggerName, string _directoryPath)
    {
      var appender = new RollingFileAppender
                       {
                         Name = _loggerName,
                         Layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline"),
                         File = new PatternString(Path.Combine(_directoryPath, "Install-[%processid].log")).Format(),
                         AppendToFile = true,
                         RollingStyle = RollingFileAppender.RollingMode.Once
                       };
      // Must run after the properties are set, because it applies them and opens the file.
      appender.ActivateOptions();

      BasicConfigurator.Configure(appender);

      return LogManager.GetLogger(_loggerName);
    }
  }
}
