/*
 * Announces this server instance to a cluster by sending a membership message over UDP multicast
 * from a background thread started in the constructor. The thread optionally loads a
 * load-calculator plugin and keeps a 20-slot ring buffer of load samples. Each cycle it publishes
 * their average as the machine load, then takes ten more samples at 100 ms intervals before the
 * next send. Dispose aborts and joins the thread, whose finally block closes the socket and
 * disposes the calculator.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Net;

using log4net;

using Seldenex.AppServer.Clustering;

namespace Seldenex.AppServer.Clustering
{
	public class MembershipPublisher : IDisposable
	{	
		Thread                 PublishThread;
		ILog                   Log;

		Seldenex.AppServer.Configuration.ServerInstanceConfig config;

		public MembershipPublisher( ILog Log, Seldenex.AppServer.Configuration.ServerInstanceConfig InstanceConfig )
		{
			config = InstanceConfig;
			this.Log = Log;

			// Background thread, so it does not keep the process alive. It starts at once, so
			// config must already be complete when this constructor runs.
			PublishThread = new Thread( new ThreadStart( PublishMembership ) );
			PublishThread.IsBackground = true;
			PublishThread.Start();
		}

		/// <summary>
		/// Ring buffer: SampleIndex is the next slot to write and SampleCount the number of filled
		/// slots, capped at the array length. With 20 slots, writing slot 19 wraps the index to 0
		/// with count 20, so the 21st sample overwrites slot 0.
		/// </summary>
		protected void CollectSample( float[] LoadSamples, ref int SampleIndex, ref int SampleCount, ILoadCalculator LoadCalculator )
		{
			LoadSamples[SampleIndex] = LoadCalculator.GetCurrentLoad();

			// Wraparound if the index will exceed the max value.
			if( SampleIndex == LoadSamples.Length - 1 )
				SampleIndex = 0;
			else
				SampleIndex ++;
				
			if( SampleCount < LoadSamples.Length )
				SampleCount ++;
		}

		Socket GetMulticastSocket( IPAddress mcastGroup, int mcastPort )
		{
			 IPEndPoint ep = new IPEndPoint(mcastGroup, mcastPort);
			 // Connecting a UDP socket only fixes its default destination, which lets Send omit
			 // the endpoint.
			 Socket ret = new Socket( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );
			// Connect to the multicast group
			ret.Connect( ep );

             return ret;
		}

		void PublishMembership()
		{
			Socket mc = null;
			ILoadCalculator LoadCalculator = null;

			try
			{
				float[] LoadSamples;
				int SampleIndex;
				int SampleCount;
				float Average;

				// Create the load calculator if it's present.
				if( config.LoadCalculatorClass != null )
				{
					LoadCalculator = (ILoadCalculator)Configuration.ServerConfiguration.LoadPlugin(config.LoadCalculatorClass, "Load Calculator" );
					LoadCalculator.Configure( config.LoadCalculatorConfig );
				}

				// Configure the multicast "connected" socket
				mc = GetMulticastSocket( config.mcastGroup, config.mcastPort );

				LoadSamples = new float[20];
				SampleIndex = 0;
				SampleCount = 0;

				// The initial load of 1 is what gets published whenever no calculator is
				// configured.
				MembershipMessage msg = new MembershipMessage( Environment.MachineName, config.InstanceName, 1f, config.AdminPort );

				while( true )
				{
					// Get the cluster load to publish
					if( LoadCalculator != null )
					{
						Average = 0;
						CollectSample( LoadSamples, ref SampleIndex, ref SampleCount, LoadCalculator );
					
						for( int i = 0; i < SampleCount; i++ )
						{	
							Average += LoadSamples[i];
						}

						// SampleCount is at least 1 here because CollectSample just ran. Slots
						// fill from 0 before wrapping, so the first SampleCount slots are exactly
						// the filled ones.
						Average = Average / SampleCount;
						msg.MachineLoad = Average;
					}

					try
					{
						byte[] msgBytes = msg.ToBytes();
						mc.Send( msgBytes, msgBytes.Length, SocketFlags.None );
					}
					catch( Exception e )
					{
						// Log errors in sending messages and carry on.
						Log.Error( "Cluster membership publishing error", e );
					}

					// Wait a little but not too long...
					for(int i=0; i<10; i++)
					{
						if( LoadCalculator != null )
							CollectSample( LoadSamples, ref SampleIndex, ref SampleCount, LoadCalculator );

						Thread.Sleep(100);
					}
				}

			}
			catch( ThreadAbortException e )
			{
				Log.Error("Collector Aborting", e );

			}
			finally
			{
				if(mc != null && mc.Connected)
					mc.Close();
				if( LoadCalculator is IDisposable )
					(LoadCalculator as IDisposable).Dispose();
			}

		}

		public void Dispose()
		{
			if( PublishThread != null )
			{
				PublishThread.Abort();
				// Join waits for the finally block so the socket and calculator are released
				// before Dispose returns.
				PublishThread.Join();
			}
		}
	}
}
