/*
 * Carries one notification's payload: a sender, a message and a read-only flag, all fixed at
 * construction and exposed only through getters.
 */
namespace Gartetix.GartetixX.Notify
{
    public class Notification
    {
        readonly object _sender;
        readonly object _message;
        readonly bool _readOnly;

        public Notification(object p_sender, object p_message, bool p_readonly = false)
        {
            _sender = p_sender;
            _message = p_message;
            _readOnly = p_readonly;

        }

        public object Sender { get { return _sender; } }
        public object Message { get { return _message; } }
        public bool ReadOnly { get { return _readOnly; } }

        /// <summary>
        /// Each read builds a new instance with null sender and message and ReadOnly false.
        /// </summary>
        public static Notification Empty
        {
            get { return new Notification(null, null); }
        }

    }
}
