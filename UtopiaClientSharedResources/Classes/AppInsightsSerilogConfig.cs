namespace UtopiaClientSharedResources.Classes
{
    /// <summary>
    /// Where SerilogConfiguration sends events to Application Insights.
    /// </summary>
    public class AppInsightsSerilogConfig
    {
        public string InstrumentationKey { get; }

        public AppInsightsSerilogConfig(string instrumentationKey)
        {
            InstrumentationKey = instrumentationKey;
        }
    }
}
