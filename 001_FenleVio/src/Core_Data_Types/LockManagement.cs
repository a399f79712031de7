/*
 * Wraps Monitor.TryEnter in a disposable struct so a lock can be taken with a timeout inside a
 * using block, throwing LockTimeoutException when the lock cannot be acquired in time.
 */
using System;
using System.Threading;

namespace FenleVio.Core_Data_Types
{
    public struct TimedLock : IDisposable
    {
        public static TimedLock Lock(object o)
        {
            // With no timeout given, the wait is limited to one millisecond.
            return Lock(o, TimeSpan.FromMilliseconds(1));
        }

        public static TimedLock Lock(object o, TimeSpan timeout)
        {
            TimedLock tl = new TimedLock(o);
            if (!Monitor.TryEnter(o, timeout))
            {
                // On timeout the exception is thrown before the TimedLock is returned, so no
                // Dispose is reached and Monitor.Exit is never called for a lock that was not
                // taken.
                throw new LockTimeoutException();
            }
            return tl;
        }
        private object target;

        private TimedLock(object o)
        {
            target = o;
        }

        public void Dispose()
        {
            // Releases the monitor taken in Lock; it must run on the same thread that acquired it.
            Monitor.Exit(target);
        }
    }

    public class LockTimeoutException : ApplicationException
    {
        public LockTimeoutException() : base("Timeout waiting for lock") { }
    }
}
