/*
 * Starts the app with no stored connection and drives it over its text protocol: the first alert
 * offers a product choice and manual connection, choosing manual asks for an address, and after
 * cancelling, the Quit menu item closes the window and the process exits with code 0.
 */
using Xunit;

namespace BellaTo.Tests
{
    [Collection("BellaTo")]
    public class StartUpTests
    {
        [Fact]
        public void FirstRunAsksForAConnectionAndTheQuitMenuItemQuits()
        {
            using (var app = new App(null))
            {
                var firstDialog = app.ReadUntil("ASK: ALERT");
                Assert.Contains("ALERT: Select a product", firstDialog);
                Assert.Contains("BUTTON: 6 Connect Manually", firstDialog);

                Assert.Contains("ALERT: Please Enter the Zenvivo Connection Address", app.Answer("Connect Manually", "ASK: FIELD"));
                app.Answer("", "ASK: ALERT");
                app.Send("Cancel");
                app.Send("MENU Quit");

                Assert.Contains("CLOSED: Zenvivo", app.ReadUntil("TERMINATE"));
                Assert.True(app.ExitsWithZero());
            }
        }
    }
}
