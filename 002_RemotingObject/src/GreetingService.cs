using System;

namespace RemotingObject
{
    [Serializable]
    public class GreetingService : MarshalByRefObject
    {
        /// <summary>
        /// Lives only in this process; remote callers reach it through a proxy, so counts survive
        /// across calls.
        /// </summary>
        public int HitCount = 0;
        public GreetingService() { }
        public string HelloWorld()
        {
            // Unsynchronized increment: concurrent remote calls on the shared instance can lose
            // counts or repeat a number.
            HitCount += 1;
            return @"Hello World (" + HitCount.ToString() + ")";
        }

        public override object InitializeLifetimeService()
        {
            // returning null designates an infinite non-expiring lifetime
            return null;
        }
    }

}
