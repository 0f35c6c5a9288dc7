/*
 * Drives the static NotificationCenter through registration, removal and delivery. The two
 * handlers record both their name and the notification they received, so the tests can check call
 * order and object identity. Console.Error is not redirected here, so these tests check behavior
 * and never read a log. Because xUnit creates a new instance per test, _calls and _received start
 * empty each time.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Gartetix.GartetixX.Notify
{
    /// <summary>
    /// Registering, unregistering and delivering, with no log entry expected. Each test uses its own
    /// name; the collection keeps the tests off the shared registry at the same time.
    /// </summary>
    [Collection("NotificationCenter")]
    public class ObserverTests
    {
        private readonly List<string> _calls = new List<string>();
        private readonly List<Notification> _received = new List<Notification>();

        private void First(Notification p_notification)
        {
            _calls.Add("First");
            _received.Add(p_notification);
        }

        private void Second(Notification p_notification)
        {
            _calls.Add("Second");
            _received.Add(p_notification);
        }

        [Fact]
        public void AddObserver_CallsHandlersInOrderAndKeepsOneOfARepeatedHandler()
        {
            NotificationCenter.AddObserver(First, "Observer.Order");
            NotificationCenter.AddObserver(Second, "Observer.Order");
            // Adding First a second time keeps a single copy and moves it to the end, so the
            // expected order is Second then First, not First then Second.
            NotificationCenter.AddObserver(First, "Observer.Order");

            NotificationCenter.SendNotification("Observer.Order");

            Assert.Equal(new[] { "Second", "First" }, _calls);
        }

        [Fact]
        public void RemoveObserver_ANewDelegateForTheSameMethodUnregistersAndAnUnknownNameIsIgnored()
        {
            NotificationCenter.AddObserver(First, "Observer.Remove");
            NotificationCenter.AddObserver(Second, "Observer.Remove");

            // A new delegate built over the same method still unregisters First, so removal
            // matches delegates by equality (same method and same target) and not by reference.
            NotificationCenter.RemoveObserver(new NotificationCenter.NotificationDelegate(First), "Observer.Remove");
            // Removing a handler from a name that was never registered is expected to do nothing
            // and not throw.
            NotificationCenter.RemoveObserver(Second, "Observer.NeverAdded");
            NotificationCenter.SendNotification("Observer.Remove");

            Assert.Equal(new[] { "Second" }, _calls);
        }

        [Fact]
        public void SendNotification_DeliversTheSameNotificationToEachHandler()
        {
            var notification = new Notification("sender", "message", true);
            NotificationCenter.AddObserver(First, "Observer.Send");
            NotificationCenter.AddObserver(Second, "Observer.Send");

            NotificationCenter.SendNotification("Observer.Send", notification);

            Assert.Equal(new[] { "First", "Second" }, _calls);
            // Assert.Same checks that every handler receives the exact instance that was passed
            // in, not a copy.
            Assert.All(_received, n => Assert.Same(notification, n));
        }

        [Fact]
        public void BareSend_GivesEachHandlerItsOwnEmpty()
        {
            NotificationCenter.AddObserver(First, "Observer.Bare");
            NotificationCenter.AddObserver(Second, "Observer.Bare");

            NotificationCenter.SendNotification("Observer.Bare");

            Assert.Equal(2, _received.Count);
            // The send without a payload gives each handler its own separate Notification, and
            // both have a null Sender and Message.
            Assert.NotSame(_received[0], _received[1]);
            Assert.All(_received, n => Assert.Null(n.Sender));
            Assert.All(_received, n => Assert.Null(n.Message));
        }

        [Fact]
        public void NullOrEmptyArguments_ThrowArgumentNullException()
        {
            // An empty name is rejected in the same way as a null name, with ArgumentNullException
            // and not ArgumentException.
            Assert.Throws<ArgumentNullException>(() => NotificationCenter.AddObserver(First, ""));
            Assert.Throws<ArgumentNullException>(() => NotificationCenter.AddObserver(null, "Observer.Null"));
            Assert.Throws<ArgumentNullException>(() => NotificationCenter.RemoveObserver(First, ""));
            Assert.Throws<ArgumentNullException>(() => NotificationCenter.RemoveObserver(null, "Observer.Null"));
            // The one-argument send throws on a null name, whereas a null notification sent with a
            // valid name is only logged, as LoggingTests shows.
            Assert.Throws<ArgumentNullException>(() => NotificationCenter.SendNotification(null));
        }
    }
}
