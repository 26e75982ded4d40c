/*
 * Contract for a pluggable load measurement, configured from an entry, then queried.
 */
using Seldenex.Configuration;

namespace Seldenex.AppServer.Clustering
{
	public interface ILoadCalculator
	{
		void Configure(ConfigEntry config);
		float GetCurrentLoad();
	}
}
