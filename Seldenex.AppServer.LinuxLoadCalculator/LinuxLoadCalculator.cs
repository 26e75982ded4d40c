/*
 * Turns Linux CPU counters into one load figure for the cluster. Configure builds a list of
 * weighted counters, either from configuration entries or two default ones, and starts a timer
 * that adds a reading to every counter each refresh period. GetCurrentLoad then averages the
 * counters' weighted averages, so Configure must run before it.
 */
using System;
using System.Collections;
using System.Globalization;
using Seldenex.AppServer.Clustering;
using Seldenex.Configuration;

namespace Seldenex.AppServer.Clustering
{	
	public class LinuxLoadCalculator : ILoadCalculator, IDisposable
	{
		ArrayList  PerfList;
		System.Threading.Timer timer;

		public LinuxLoadCalculator()
		{			
		}

		public void Configure(ConfigEntry config)
		{
			// Queue length defaults to 50 readings and the refresh period to 100 milliseconds.
			int Qlength = Convert.ToInt32(config.ReadSetting("@queueLength","50"));
			int refreshTime = Convert.ToInt32(config.ReadSetting("@refreshTime","100"));
			PerfList = new ArrayList();			
			
			ConfigEntry[] cEntryList = config.SelectEntries("counter");
			if(cEntryList == null)
			{
				PerfList.Add(new LinuxPerformanceInfo("Processor","_Total","% Processor Time",0.4F,Qlength));
				PerfList.Add(new LinuxPerformanceInfo("Processor","_Total","% User Time",0.3F,Qlength));
			}
			else
			{				
				foreach(ConfigEntry cEntry in cEntryList)
				{
					string category = cEntry.ReadSetting("@category",null,true);
					string instanceName = cEntry.ReadSetting("@instanceName",null,true);
					string counterName = cEntry.ReadSetting("@counterName",null,true);
					// Invariant culture makes "0.5" parse the same way on every locale.
					float weight = float.Parse(cEntry.ReadSetting("@weight","1.0"),CultureInfo.InvariantCulture);					

					PerfList.Add(new LinuxPerformanceInfo(category,instanceName,counterName,weight,Qlength));
				}
			}
			// A due time of 0 takes the first reading at once.
			timer = new System.Threading.Timer(new System.Threading.TimerCallback(UpdateLoad),PerfList,0,refreshTime);			
		}
	
		public float GetCurrentLoad()
		{
			float loadValue = 0;			

			foreach (LinuxPerformanceInfo pInfo in PerfList)
			{
				loadValue += pInfo.WeightedAverage;				
			}

			// Example with the defaults: busy 50% and user 30% give 50*0.4 + 30*0.3 = 29, and
			// dividing by 2 counters gives 14.5.
			loadValue /= PerfList.Count;			
			return loadValue;
		}

		private void UpdateLoad(Object o)
		{
			foreach (LinuxPerformanceInfo pInfo in PerfList)
			{
				pInfo.AddReading();
			}
		}

		public void  Dispose()
		{			
			if(timer != null)
			{
				timer.Dispose();
				// Cleared so that a second Dispose does nothing.
				timer = null;
            }
		}
	}


}
