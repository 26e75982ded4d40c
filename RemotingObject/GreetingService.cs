using System;
using System.Threading;

namespace RemotingObject
{
    [Serializable]
    public class GreetingService : MarshalByRefObject
    {
        /// <summary>
        /// Counts HelloWorld calls made on this one instance.
        /// </summary>
        public int HitCount = 0;
        public GreetingService() { }
        public string HelloWorld()
        {
            // Interlocked.Increment keeps the count exact when calls arrive concurrently; the
            // first call returns "Hello World (1)".
            return @"Hello World (" + Interlocked.Increment(ref HitCount).ToString() + ")";
        }

        public override object InitializeLifetimeService()
        {
            // returning null designates an infinite non-expiring lifetime
            return null;
        }
    }

}
