using System;

namespace Gartetix.GartetixX.Notify
{
    /// <summary>
    /// Registers handlers, sends to them with and without a payload, and removes one.
    /// </summary>
    public static class Program
    {
        static void Greet(Notification p_notification)
        {
            Console.WriteLine("Greet got sender " + (p_notification.Sender ?? "(none)") + ", message " + (p_notification.Message ?? "(none)"));
        }

        static void Count(Notification p_notification)
        {
            Console.WriteLine("Count got message " + (p_notification.Message ?? "(none)"));
        }

        static void Fail(Notification p_notification)
        {
            throw new InvalidOperationException("Fail always throws");
        }

        public static void Main()
        {
            NotificationCenter.AddObserver(Greet, "Hello");
            NotificationCenter.AddObserver(Count, "Hello");
            NotificationCenter.SendNotification("Hello", new Notification("Main", "Hi there"));
            NotificationCenter.SendNotification("Hello");

            // Adding Count again moves it behind Fail; Fail's error goes to standard error and Count still runs.
            NotificationCenter.AddObserver(Fail, "Hello");
            NotificationCenter.AddObserver(Count, "Hello");
            NotificationCenter.SendNotification("Hello", new Notification("Main", "With a failing handler"));

            NotificationCenter.RemoveObserver(Fail, "Hello");
            NotificationCenter.SendNotification("Hello", new Notification("Main", "After RemoveObserver"));
        }
    }
}
