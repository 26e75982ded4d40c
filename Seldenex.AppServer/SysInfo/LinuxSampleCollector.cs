using System;
using System.Collections;
using System.IO;

namespace Seldenex.AppServer.SysInfo
{
	/// <summary>
	/// Samples this machine through /proc: a static sample of its facts, and dynamic samples of
	/// each processor's load since the previous sample ("CPU&lt;n&gt;"/"LoadPercentage") and the
	/// free memory in KB ("Memory"/"FreePhysicalMemory").
	/// </summary>
	public class LinuxSampleCollector : ISampleCollector
	{
		// Busy and total jiffies of each processor at the previous sample
		private long[] _Busy;
		private long[] _Total;

		public LinuxSampleCollector()
		{
			ReadProcessorTimes(out _Busy, out _Total);
		}

		public Sample CollectStaticSample()
		{
			Sample sample = new Sample(SampleKind.Static);
			sample.AddEntry("Machine", "MachineName", Environment.MachineName);
			sample.AddEntry("Machine", "Processors", _Busy.Length);
			sample.AddEntry("Machine", "ProcessorModel", ReadSetting("/proc/cpuinfo", "model name", "unknown"));
			sample.AddEntry("Machine", "TotalPhysicalMemory", ReadSetting("/proc/meminfo", "MemTotal", "0").Split(' ')[0]);
			sample.AddEntry("Operating System", "Platform", Environment.OSVersion.Platform);
			sample.AddEntry("Operating System", "Version", Environment.OSVersion.Version);
			sample.AddEntry("Runtime", "CLRVersion", Environment.Version);
			return sample;
		}

		public Sample CollectDynamicSample()
		{
			Sample sample = new Sample(SampleKind.Dynamic);
			long[] busy, total;
			ReadProcessorTimes(out busy, out total);
			for (int cpu = 0; cpu < busy.Length; cpu++)
			{
				long elapsed = total[cpu] - _Total[cpu];
				long load = elapsed > 0 ? 100 * (busy[cpu] - _Busy[cpu]) / elapsed : 0;
				sample.AddEntry("CPU" + cpu, "LoadPercentage", load);
			}
			_Busy = busy;
			_Total = total;
			sample.AddEntry("Memory", "FreePhysicalMemory", ReadSetting("/proc/meminfo", "MemFree", "0").Split(' ')[0]);
			return sample;
		}

		/// <summary>
		/// The cpuN lines of /proc/stat: busy is all but idle and iowait.
		/// </summary>
		static void ReadProcessorTimes(out long[] busy, out long[] total)
		{
			ArrayList busyList = new ArrayList(), totalList = new ArrayList();
			foreach (string line in File.ReadAllLines("/proc/stat"))
			{
				if (!line.StartsWith("cpu") || line.StartsWith("cpu "))
					continue;
				string[] fields = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				long sum = 0;
				for (int i = 1; i < fields.Length && i <= 8; i++)
					sum += long.Parse(fields[i]);
				totalList.Add(sum);
				busyList.Add(sum - long.Parse(fields[4]) - long.Parse(fields[5]));
			}
			busy = (long[])busyList.ToArray(typeof(long));
			total = (long[])totalList.ToArray(typeof(long));
		}

		/// <summary>
		/// The value of the first "name: value" line of a /proc file.
		/// </summary>
		static string ReadSetting(string file, string name, string defaultValue)
		{
			foreach (string line in File.ReadAllLines(file))
			{
				int colon = line.IndexOf(':');
				if (colon > 0 && line.Substring(0, colon).Trim() == name)
					return line.Substring(colon + 1).Trim();
			}
			return defaultValue;
		}
	}
}
