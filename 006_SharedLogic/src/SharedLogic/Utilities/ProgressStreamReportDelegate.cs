/*
 * Handler signature for progress reports: sender plus ProgressStreamReportEventArgs, returning
 * nothing.
 */
namespace SharedLogic.Utilities
{
    public delegate void ProgressStreamReportDelegate(object sender, ProgressStreamReportEventArgs args);
}
