/*
 * Redirects Console.Error into a StringWriter for each test and restores the original writer in
 * Dispose, so a test can read exactly what NotificationCenter logged during its send. The handlers
 * append their names to _calls, and each test checks that order together with the logged text,
 * showing that a failure is written to the log and not thrown out of SendNotification. xUnit
 * builds a new instance for every test, so _log and _calls start empty each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Gartetix.GartetixX.Notify
{
    /// <summary>
    /// What the sends log to Console.Error instead of throwing. Console.Error is global, so these
    /// tests stay in one class and run one at a time.
    /// </summary>
    [Collection("NotificationCenter")]
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the writer that was
        /// in place before SetError swaps in _log.
        /// </summary>
        private readonly TextWriter _originalError = Console.Error;
        private readonly StringWriter _log = new StringWriter();
        private readonly List<string> _calls = new List<string>();

        public LoggingTests()
        {
            Console.SetError(_log);
        }

        public void Dispose()
        {
            Console.SetError(_originalError);
        }

        private void Throwing(Notification p_notification)
        {
            _calls.Add("Throwing");
            // Records the call before throwing, so the test can show this handler ran before its
            // exception was logged and that the next handler still got its turn.
            throw new InvalidOperationException("handler failed");
        }

        private void Second(Notification p_notification)
        {
            _calls.Add("Second");
        }

        [Fact]
        public void SendNotification_LogsANullNotificationAsAnError()
        {
            NotificationCenter.AddObserver(Second, "Logging.Null");

            // Expected result: no handler runs, and the failure appears in the Outer loop entry as
            // an ArgumentNullException.
            NotificationCenter.SendNotification("Logging.Null", null);

            Assert.Empty(_calls);
            Assert.Contains("Error NotificationCenter.SendNotification(): Outer loop", _log.ToString());
            Assert.Contains("ArgumentNullException", _log.ToString());
        }

        [Fact]
        public void SendNotification_LogsAThrowingHandlerAndRunsTheNext()
        {
            NotificationCenter.AddObserver(Throwing, "Logging.Throw");
            NotificationCenter.AddObserver(Second, "Logging.Throw");

            NotificationCenter.SendNotification("Logging.Throw", Notification.Empty);

            Assert.Equal(new[] { "Throwing", "Second" }, _calls);
            Assert.Contains("Error NotificationCenter.SendNotification(): Inner loop at delegate Throwing", _log.ToString());
            Assert.Contains("handler failed", _log.ToString());
        }

        [Fact]
        public void SendNotification_LogsAWarnAndStopsWhenAHandlerChangesTheList()
        {
            // The first handler removes Second during the send, shrinking the list from 2 to 1.
            // The expected Warn entry quotes both counts, Second never runs, and no Outer loop
            // error appears.
            NotificationCenter.AddObserver(n => NotificationCenter.RemoveObserver(Second, "Logging.Change"), "Logging.Change");
            NotificationCenter.AddObserver(Second, "Logging.Change");

            NotificationCenter.SendNotification("Logging.Change", Notification.Empty);

            Assert.Empty(_calls);
            Assert.Contains("Warn NotificationCenter.SendNotification(): DelegatesCollection count mismatch (Last count: 2, Collection count: 1)", _log.ToString());
            Assert.DoesNotContain("Outer loop", _log.ToString());
        }

        [Fact]
        public void BareSend_LogsAThrowingHandlerAndRunsTheNext()
        {
            NotificationCenter.AddObserver(Throwing, "Logging.BareThrow");
            NotificationCenter.AddObserver(Second, "Logging.BareThrow");

            NotificationCenter.SendNotification("Logging.BareThrow");

            Assert.Equal(new[] { "Throwing", "Second" }, _calls);
            // The one-argument send logs under its own message text, which differs from the Inner
            // loop entry written by the send that takes a payload.
            Assert.Contains("Error NotificationCenter.SendNotification(): Error SendNotification()", _log.ToString());
            Assert.Contains("handler failed", _log.ToString());
        }
    }
}
