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

        private float usrTime = 0;
        private float niceTime = 0;
        private float sysTime = 0;
        private float idleTime = 0;
        private float ttlProcTime = 0;
        private float ttlUsedProcTime = 0;
        private float ttlProcTimePercent = 0;
        private float ttlUsrTimePercent = 0;

        /// <summary>
        /// Reads the aggregate cpu line of /proc/stat and returns a busy or user percentage of all
        /// time since boot, not of the last interval.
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

            // Splitting on single spaces leaves an empty field after "cpu", which has two spaces,
            // so user, nice, system and idle are at indexes 2 to 5.
            string[] stats = line.Split(' ');

            usrTime = float.Parse(stats[2]);
            niceTime = float.Parse(stats[3]);
            sysTime = float.Parse(stats[4]);
            idleTime = float.Parse(stats[5]);

            // Only user, nice, system and idle are summed; any further fields on the line are
            // ignored.
            ttlUsedProcTime = usrTime + niceTime + sysTime;
            ttlProcTime = ttlUsedProcTime + idleTime;
            ttlUsrTimePercent = (usrTime / ttlProcTime) * 100;
            ttlProcTimePercent = (ttlUsedProcTime / ttlProcTime) * 100;

            // Any counter name other than "% Processor Time" yields the user-time percentage.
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
