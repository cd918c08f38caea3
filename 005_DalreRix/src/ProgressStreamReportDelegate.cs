/*
 * Declares a delegate taking a sender and a ProgressStreamReportEventArgs argument.
 */
using SharedLogic.Utilities;

namespace DalreRix
{
    public delegate void ProgressStreamReportDelegate(object sender, ProgressStreamReportEventArgs args);
}
