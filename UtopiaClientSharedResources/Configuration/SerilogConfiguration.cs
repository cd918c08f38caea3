/*
 * Initialize builds one LoggerConfiguration and assigns it to Log.Logger, replacing any logger set
 * before. Events logged before the call go to whatever logger was in place then. Events below
 * Information are dropped by every sink. Each sink is optional: a null config skips Application
 * Insights, and the two flags skip the file and the console.
 */
using System.IO;
using Serilog;
using Serilog.Sinks.ApplicationInsights.Sinks.ApplicationInsights.TelemetryConverters;
using UtopiaClientSharedResources.Classes;

namespace UtopiaClientSharedResources.Configuration
{
    /// <summary>
    /// Sets up the static Serilog logger: Application Insights when a configuration is given, a
    /// daily log file under AppDataFolderPath\Logs, and the console.
    /// </summary>
    public static class SerilogConfiguration
    {
        private const string LOG_FOLDER_NAME = "Logs";
        /// <summary>
        /// With RollingInterval.Day, Serilog inserts the date before the extension, as
        /// log-yyyyMMdd.txt, and starts a new file each day.
        /// </summary>
        private const string LOG_FILE_NAME = "log-.txt";

        public static void Initialize(AppInsightsSerilogConfig appInsightsSerilogConfig, bool writeToFile = true, bool writeToConsole = true)
        {
            var loggerConfiguration = new LoggerConfiguration().MinimumLevel.Information();

            if (appInsightsSerilogConfig != null)
            {
                // Events reach Application Insights as trace telemetry.
                loggerConfiguration.WriteTo.ApplicationInsights(appInsightsSerilogConfig.InstrumentationKey, new TraceTelemetryConverter());
            }

            if (writeToFile)
            {
                loggerConfiguration.WriteTo.File(Path.Combine(SystemConfiguration.AppDataFolderPath, LOG_FOLDER_NAME, LOG_FILE_NAME), rollingInterval: RollingInterval.Day);
            }

            if (writeToConsole)
            {
                loggerConfiguration.WriteTo.Console();
            }

            Log.Logger = loggerConfiguration.CreateLogger();
        }
    }
}
