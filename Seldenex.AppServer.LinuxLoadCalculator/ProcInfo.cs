/*
 * Computes CPU usage percentages from the aggregate line of /proc/stat. Each instance remembers
 * the counters from its previous NextValue call, so every call yields the share of ticks between
 * calls. CounterName picks which share is returned: "% Processor Time" gives user, nice and system
 * time as a percentage, and any other name gives user time alone. Category and instance names are
 * stored but do not affect the reading.
 */
using System;
using System.IO;

namespace Seldenex.AppServer.Clustering
{    
    public class ProcInfo
    {
        private string _CategoryName = "";
        private string _CounterName = "";
        private string _InstanceName = "";

        public ProcInfo()
        {
        }

        public ProcInfo(string catagoryName, string instanceName, string counterName)
        {
            _CategoryName = catagoryName;
            _CounterName = counterName;
            _InstanceName = instanceName;
        }

        /// <summary>
        /// Cumulative tick counts from the latest read of /proc/stat.
        /// </summary>
        private double usrTime = 0;
        private double niceTime = 0;
        private double sysTime = 0;
        private double idleTime = 0;
        private double ttlProcTime = 0;
        private double ttlUsedProcTime = 0;
        private float ttlProcTimePercent = 0;
        private float ttlUsrTimePercent = 0;
        // Counters of the previous call; zero before the first, which so measures since boot.
        private double lastUsrTime = 0;
        private double lastUsedProcTime = 0;
        private double lastProcTime = 0;

        /// <summary>
        /// Reads the aggregate cpu line of /proc/stat and returns a busy or user percentage of the
        /// time since the previous call.
        /// </summary>
        public float NextValue()
        {
            string line = "";
            try
            {
                FileStream fstream = new FileStream("/proc/stat", FileMode.Open,
                    FileAccess.Read, FileShare.Read);

                StreamReader reader = new StreamReader(fstream);

                line = reader.ReadLine();
                fstream.Close();
                reader.Close();
            }
            catch (IOException ex)
            {
                throw ex;
            }

            // The line begins with cpu followed by two spaces, so index 1 is empty and user, nice,
            // system and idle sit at indexes 2 to 5.
            string[] stats = line.Split(' ');

            usrTime = double.Parse(stats[2]);
            niceTime = double.Parse(stats[3]);
            sysTime = double.Parse(stats[4]);
            idleTime = double.Parse(stats[5]);

            ttlUsedProcTime = usrTime + niceTime + sysTime;
            // Only these four fields make up the total.
            ttlProcTime = ttlUsedProcTime + idleTime;
            // A call within the same clock tick keeps the previous percentages.
            if (ttlProcTime > lastProcTime)
            {
                ttlUsrTimePercent = (float)((usrTime - lastUsrTime) / (ttlProcTime - lastProcTime) * 100);
                // Example: if used ticks go from 400 to 500 and total ticks from 1000 to 1200,
                // busy time is 100 / 200 * 100 = 50%.
                ttlProcTimePercent = (float)((ttlUsedProcTime - lastUsedProcTime) / (ttlProcTime - lastProcTime) * 100);
            }
            // These are stored after the check, so the next call measures from this read.
            lastUsrTime = usrTime;
            lastUsedProcTime = ttlUsedProcTime;
            lastProcTime = ttlProcTime;

            if (this.CounterName.Equals("% Processor Time"))
                return ttlProcTimePercent;
            else
                return ttlUsrTimePercent;
        }

        public string CategoryName
        {
            get { return this._CategoryName; }
            set { this._CategoryName = value; }
        }
        public string CounterName
        {
            get { return this._CounterName; }
            set { this._CounterName = value; }
        }
        public string InstanceName
        {
            get { return this._InstanceName; }
            set { this._InstanceName = value; }
        }
    }
}
