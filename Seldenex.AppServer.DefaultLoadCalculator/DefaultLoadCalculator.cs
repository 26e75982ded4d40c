using System;
using System.Collections;
using Seldenex.Configuration;
using System.Diagnostics;
using System.Globalization;

namespace Seldenex.AppServer.Clustering
{
	/// <summary>
	/// Default implementation of the ILoadCalculator interface.
	/// </summary>
	/// <remarks>
	/// 	<para>
	/// Provides a thread safe implementation of the ILoadCalculator interface using the
	/// <see cref="System.Diagnostics.PerformanceCounter">Performance counter</see> class
	/// to compute the load on the host system. The type of the performance counter and the
	/// weight that should be assigned to it may be specified in the config file.
	/// </para>
	/// 	<para>
	/// Note that configuring this component without specifying any counters, will cause
	/// the component to use caculate the default server load using two performance counters
	/// from the Processor(_Total) category as described below</para>
	/// <list type="bullet">
	/// <item>User Time: Weight = 0.3</item>
	/// <item>Processor Time: Weight = 0.4</item>
	/// </list>
	/// <para><b>Configuration Options
	/// (<see cref="Seldenex.Configuration">Configured using Seldenex.Configuration API</see>)</b></para>
	/// <list type="definition">
	/// <listheader><term>Config File Element</term><description>Functions</description>
	///		</listheader>
	/// <item>
	///     <term>DefaultLoadCalculator</term>
	///	    <description>Container element for default load calculator specific configuration.
	///	    </description>
	/// </item>
	/// <item>
	///     <term>counter</term>
	///	    <description>Container element for a single instance perfmon counter informations
    ///         used by the <see cref="Seldenex.AppServer.Clustering.DefaultLoadCalculator">
    ///         default load calculator</see>.
	///	    </description>
	/// </item>
	/// <item>
	///     <term>counter/@category</term>
	///	    <description>Name of the performance category under which the counter should 
    ///         be monitored.
	///	    </description>
	/// </item>
	/// <item>
	///     <term>counter/@instanceName</term>
	///	    <description>Name of the instance under the specified perfmon category that should
	///         be monitored.
    ///     </description>
	/// </item>
	/// <item>
	///     <term>counter/@counterName</term>
	///	    <description>Name of the counter that should be monitored within a category instance.
	///     </description>
	/// </item>
	/// <item>
	///     <term>counter/@weight</term>
	///	    <description>Weight assigned to the counter. Specify a relative contribution of this
    ///         counter to the overall load on the application server. E.g Processor Time
    ///         may be assigned a weight of 0.4 while Average Disk Queue length may be assigned
    ///         a weight of 0.2 etc.
	///     </description>
	/// </item>
	/// </list>
	/// </remarks>
	/// <example>
	/// 	<para>Example Config File</para>
	/// 	<code>
	/// &lt;DefaultLoadCalculator&gt;
    ///   &lt;counter category="Processor" 
    ///            instanceName="_Total" 
    ///            counterName="% Processor Time" weight="0.4" /&gt;
    ///   &lt;counter category="Processor" 
    ///            instanceName="_Total" 
    ///            counterName="% User Time" weight="0.3" /&gt;
	/// &lt;/DefaultLoadCalculator&gt;
	/// </code>
	/// </example>
	public class DefaultLoadCalculator : ILoadCalculator
	{
		private ArrayList PerfList;

		public DefaultLoadCalculator()
		{
            
        }

		public void Configure(ConfigEntry config)
		{
			// Each call replaces the whole counter list, so counters from an earlier configuration
			// no longer contribute.
			PerfList = new ArrayList();
			
			// Each "counter" child of the DefaultLoadCalculator element becomes one weighted
			// counter.
			ConfigEntry[] calcInfo = config.SelectEntries("counter");
            
			// The two built-in Processor(_Total) counters are used only when SelectEntries returns
			// null.
			if (null == calcInfo)
			{
				PerfList.Add(new PerformanceInfo(
					"Processor",
					"_Total",
					@"% Processor Time", 
					0.4f));
				PerfList.Add(new PerformanceInfo(
					"Processor",
					"_Total",
					@"% User Time", 
					0.3f));
			}
			else
			{
				foreach(ConfigEntry entry in calcInfo)
				{
                    // Category, instance and counter name are read with no default value, unlike
                    // the weight.
                    String category = entry.ReadSetting("@category", null, true);
                    String instanceName = entry.ReadSetting("@instanceName", null, true);
                    String counterName = entry.ReadSetting("@counterName", null, true);
                    // A missing weight counts as 1.0.
                    float weight = float.Parse(entry.ReadSetting("@weight", "1.0"), CultureInfo.InvariantCulture);
					
					PerfList.Add(new PerformanceInfo(
						category, instanceName, counterName, weight));
				}
			}
		}

		public float GetCurrentLoad()
		{
			float currentLoad = 0.0f;

			// Every call takes a fresh sample from each counter in configuration order, so the
			// load reflects the interval since the previous call.
			foreach(PerformanceInfo cntr in PerfList)
			{
				currentLoad += cntr.GetReading();
			}
			// The weighted sum is divided by the number of counters, not by the sum of the
			// weights. For example, processor 50 × 0.4 = 20 and user 20 × 0.3 = 6 give (20 + 6) /
			// 2 = 13.
			currentLoad /= PerfList.Count;
			return currentLoad;
		}
	}

    /// <summary>
    /// Wrapper class that encapsulates a system performance monitoring counter 
    /// and its associated weight contribution used by the Seldenex clustering 
    /// component.
    /// </summary>
    /// <remarks>
    /// This class provides no security as it enables anyone to read any performance
    /// counter on the system. It is recommended that the modification of, access to and instantiation
    /// of this class be restricted by use of appropriate code access security techniques.
    /// </remarks>
	public class PerformanceInfo
	{
		private String _procName;
		private float _weight;
		/// <summary>
		/// The counter starts unbound and is pointed at a category, instance and counter by the
		/// constructor. Its default read-only mode is kept because it is only ever read.
		/// </summary>
		private PerformanceCounter _perfCounter = 
			new PerformanceCounter();

		/// <summary>
		/// Initializes a new instance of the PerformanceInfo Class with 
		/// the specified category, counter name and weight.
		/// </summary>
		/// <param name="categoryName">The name of the performance counter category.</param>
		/// <param name="instanceName">The name of the performance counter category instance, or an empty 
		/// string (""), if the category contains a single instance. Specify null for the 
		/// instance name to indicate that the category contains a single instance.</param>
		/// <param name="counterName">The name of the performance counter.</param>
		/// <param name="Weight">The weight with which the counter contributes to the
		/// overall current load on the server</param>
		public PerformanceInfo(String categoryName, String instanceName,
			String counterName, float Weight)
		{
			// A null instance name, or one equal to the category name, is treated as a
			// single-instance category, so InstanceName is left at its default.
			if((categoryName.Equals(instanceName)) || (null == instanceName))
			{
				_perfCounter.CategoryName = categoryName;
				_perfCounter.CounterName = counterName;
			}
			else
			{
				_perfCounter.CategoryName = categoryName;
				_perfCounter.InstanceName = instanceName;
				_perfCounter.CounterName = counterName;
			}
			// The name is only a label, in the form "Processor\_Total\% Processor Time". A null
			// instance concatenates as an empty segment, giving "Category\\Counter".
			_procName = categoryName+@"\"+instanceName+@"\"+counterName;
			// The weight scales every reading taken by GetReading and can be changed later through
			// Weight.
			_weight = Weight;
		}
		
		/// <summary>
		/// Returns the current weighted reading from the underlying system
		/// performance counter on the local computer.
		/// </summary>
		public float GetReading()
		{
			// NextValue samples the counter now. For rate counters such as "% Processor Time", the
			// reading depends on the previous sample, so the first call after construction returns
			// 0. A 50% processor reading with weight 0.4 contributes 20.
			return PerformanceCounter.NextValue()*_weight;
		}
		
		/// <summary>
		/// Gets or sets the performance counter name.
		/// </summary>
		public String Name 
		{
			get
			{
				return _procName;
			}
			set
			{
				_procName = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the weight of the performance counter in calculating
		/// the overall current server load.
		/// </summary>
		public float Weight 
		{
			get
			{
				return _weight;
			}
			set
			{
				_weight = value;
			}
		}

		/// <summary>
		/// Gets the important <see cref="PerformanceCounter">PerformanceCounter</see> object
		/// used to track the load on the server.
		/// </summary>
		public PerformanceCounter PerformanceCounter
		{
			// Callers get the live counter object, so any changes they make to it affect later
			// readings.
			get
			{
				return _perfCounter;
			}
		}
	}
}
