/*
 * Routes named notifications to subscribed callbacks through one process-wide table that maps each
 * name to a list of delegates. AddObserver creates a name's list on first use, and RemoveObserver
 * takes a delegate back out of it. SendNotification walks the name's list in registration order
 * and calls each delegate, logging handler errors instead of rethrowing them. The overload that
 * takes a notification also logs its own argument errors and stops early when a handler changes
 * the list. The name-only overload sends an empty notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Notify
{
    public static class NotificationCenter
    {
        /// <summary>
        /// Keys are notification names and values are List&lt;NotificationDelegate&gt;;
        /// RemoveObserver empties a list but leaves its key in place.
        /// </summary>
        private static readonly Hashtable _hashtable = new Hashtable();

        public delegate void NotificationDelegate(Notification notification);

        #region Metodos

        /// <summary>
        /// Add a class that want to obs. notifications
        /// </summary>
        /// <param name="notificationDelegate">'this' - The class implementing the delegate</param>
        /// <param name="notificationName">The notification name to obs</param>
        public static void AddObserver(NotificationDelegate notificationDelegate, string notificationName)
        {
            // An empty name is rejected the same way as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(notificationName))
            {
                throw new ArgumentNullException("notificationName");
            }
            if (notificationDelegate == null)
            {
                throw new ArgumentNullException("notificationDelegate");
            }

            // A missing name makes the Hashtable indexer return null, so the first observer for a
            // name creates its list. Duplicates are then matched by Target and Method rather than
            // by reference, so registering one instance method twice, even through two separately
            // created delegates, leaves a single entry moved to the end.
            var delegates = (List<NotificationDelegate>)_hashtable[notificationName];
            if (delegates == null)
            {
                // initialize the delegates collection linked to the event
                delegates = new List<NotificationDelegate>();
                _hashtable.Add(notificationName, delegates);
            }

            // remove existing if present
            delegates.RemoveAll(d => d.Target == notificationDelegate.Target && d.Method == notificationDelegate.Method);

            // add the delegate to the collection
            delegates.Add(notificationDelegate);

        }

        /// <summary>
        /// Unregister an existing notification name
        /// </summary>
        /// <param name="notificationDelegate">'this' - The class implementing the delegate</param>
        /// <param name="notificationName">The notification to remove</param>
        public static void RemoveObserver(NotificationDelegate notificationDelegate, string notificationName)
        {
            if (string.IsNullOrEmpty(notificationName))
            {
                throw new ArgumentNullException("notificationName");
            }
            if (notificationDelegate == null)
            {
                throw new ArgumentNullException("notificationDelegate");
            }
            
            var delegates = (List<NotificationDelegate>)_hashtable[notificationName];
            // List.Remove relies on delegate equality, which compares target and method, so a
            // freshly created delegate for the same handler still matches; an unknown name or
            // handler is silently ignored.
            if (delegates != null) delegates.Remove(notificationDelegate);
        }


        /// <summary>
        /// Execute the notification on all registered class
        /// </summary>
        /// <param name="notificationName">The notification name</param>
        /// <param name="notification">The notification to deliver</param>
        public static void SendNotification(string notificationName, Notification notification)
        {
            //Control for validate the loop execution
            string currentDelegateName = string.Empty;
            // The argument checks sit inside this try, so a null or empty name or a null
            // notification is logged by the outer catch instead of reaching the caller.
            try
            {
                if (string.IsNullOrEmpty(notificationName))
                {
                    throw new ArgumentNullException("notificationName");
                }
                if (notification == null)
                {
                    throw new ArgumentNullException("notification");
                }

                var notificationList = (List<NotificationDelegate>)_hashtable[notificationName];
                // Any() skips the empty lists that RemoveObserver leaves behind.
                if (notificationList != null && notificationList.Any())
                {
                    //Control for validar the list hasn't changed
                    int countBackUp = notificationList.Count;

                    // List enumeration throws InvalidOperationException on the step after the list
                    // changes. The count check below stops the loop first when a handler adds or
                    // removes observers, and the outer catch logs any other enumeration failure
                    // with the last delegate's method name.
                    foreach (NotificationDelegate delegateInstance in notificationList)
                    {
                        //Validate subscriber exist
                        if (delegateInstance != null)
                        {
                            //Current subscriber name
                            currentDelegateName = delegateInstance.Method.Name;
                            // A throwing handler is logged and the loop moves on. A handler that
                            // throws after changing the list skips the count check, so the
                            // enumerator's failure lands in the outer catch.
                            try
                            {
                                delegateInstance(notification);

                                //If list has changed log a warning and break the loop
                                if (countBackUp != notificationList.Count)
                                {
                                    // Example: three observers, and the first removes itself; the
                                    // count drops from 3 to 2, a warning is logged, and the other
                                    // two are not called for this send.
                                    ErrorLogger.StaticLogger.Log(ErrorLogLevel.Warn,
                                                "NotificationCenter.SendNotification()",
                                                "DelegatesCollection count mismatch (Last count: " + countBackUp + ", Collection count: " + notificationList.Count + "). Current delegate: " + delegateInstance.Method.Name,
                                                null);
                                    break;
                                }

                            }
                            catch (Exception innerExc)
                            {
                                //Log delegate error
                                ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error,
                                            "NotificationCenter.SendNotification()",
                                            "Inner loop at delegate " + delegateInstance.Method.Name,
                                            innerExc);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                //Log general error
                ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error,
                            "NotificationCenter.SendNotification()",
                            "Outer loop (Last known NotificationDelegate name is " + currentDelegateName + ")",
                            e);
            }
        }

        /// <summary>
        /// Unlike the other overload, argument errors here reach the caller and there is no count
        /// check. Only the call itself is guarded, so a handler that changes the list makes the
        /// enumerator throw out of this method.
        /// </summary>
        public static void SendNotification(string notificationName)
        {
            if (string.IsNullOrEmpty(notificationName))
            {
                throw new ArgumentNullException("notificationName");
            }

            var delegates = (List<NotificationDelegate>)_hashtable[notificationName];
            if (delegates != null)
            {
                foreach (NotificationDelegate delegateInstance in delegates)
                {
                    try
                    {
                        // Each handler receives its own new notification with null sender and
                        // message.
                        delegateInstance(Notification.Empty);
                    }
                    catch (Exception e)
                    {
                        // The error is logged and the remaining handlers still run.
                        ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "NotificationCenter.SendNotification()", "Error SendNotification()", e);
                    }
                }
            }
        }

        #endregion

    }
}
