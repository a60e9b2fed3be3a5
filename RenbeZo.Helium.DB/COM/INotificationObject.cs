using System;

namespace IMDBComLibrary
{
    /// <summary>
    /// What the database manager notifies of its work (a code and a text).
    /// </summary>
    public interface INotificationObject
    {
        /// <summary>
        /// Manager passes NotifyProgress as the code, and calls this only while a listener is set.
        /// </summary>
        void NotifyClient(Int32 notifyCode, String stringValue);
    }
}
