/*
 * Keeps a sliding window of readings from one ProcInfo counter and exposes their average scaled by
 * a weight. Each AddReading call takes a new value from the counter and trims the window to the
 * configured length. It then recomputes WeightedAverage. IsValid turns true once the window has
 * been full.
 */
using System.Collections;
using Seldenex.Configuration;
using System;

namespace Seldenex.AppServer.Clustering
{
	public class LinuxPerformanceInfo
	{						
		private string _procName;
		private float _weightedaverage;
		private float _weight;
		private int _quelength;

		private Queue _que = new Queue();
		private ProcInfo _perfCounter  = new ProcInfo();
		private bool _isValid = false;


		public LinuxPerformanceInfo()
		{
			_quelength = 10;
		}

		public LinuxPerformanceInfo(int queueLength)
		{						
			_quelength = queueLength;
		}

		public LinuxPerformanceInfo(string procName,int queueLength)
		{						
			_quelength = queueLength;
			_procName = procName;
		}
		
		public LinuxPerformanceInfo(string categoryName, string instanceName , string counterName, float Weight, int queueLength)
		{			
			// When the instance equals the category or is null, the counter's instance name stays
			// empty.
			if(categoryName.Equals(instanceName) || instanceName == null)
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
			_quelength = queueLength;
			// Gives names such as Processor\_Total\% Processor Time.
			_procName = categoryName+"\\"+instanceName+"\\"+counterName;		
			_weight = Weight;
		}

		public void AddReading()
		{
			AddReading(PerformanceCounter.NextValue());
		}

		private void AddReading(float readingValue)
		{						
			if(Que.Count < _quelength)
			{
				Que.Enqueue(readingValue);
			}
			else
			{
				// Enqueuing before dequeuing keeps the window at the configured length. With a
				// length of 50, IsValid first becomes true on the 51st reading.
				Que.Enqueue(readingValue);
				Que.Dequeue();
				_isValid = true;
			}

			CalculateProcessLoad();
		}

		private void CalculateProcessLoad()
		{
			float totalValue = 0;
			float avgValue = 0;

			System.Collections.IEnumerator myEnumerator = this._que.GetEnumerator();
			while ( myEnumerator.MoveNext() )
				{
					float i = (float)myEnumerator.Current;
					totalValue +=i;
				}
			// Example: readings 20 and 40 with weight 0.4 average to 30, which gives 30 * 0.4 =
			// 12.
			avgValue = totalValue / this._que.Count;
			this._weightedaverage = avgValue * this._weight;		
		}
	
		public bool IsValid
		{
			get{ return _isValid;}
			set{ _isValid = value;}
		}

		public string Name
		{
			get{ return _procName;}
			set{ _procName = value;}
		}

		public Queue Que
		{
			get{ return _que;}
			set{ _que = value;}
		}	

		
		public float WeightedAverage
		{
			get{ return _weightedaverage;}
			set{ _weightedaverage = value;}
		}

		public float Weight
		{
			get{ return _weight;}
			set{ _weight = value;}
		}


		public ProcInfo PerformanceCounter
		{
			get{return _perfCounter;}
		}
	}
}
