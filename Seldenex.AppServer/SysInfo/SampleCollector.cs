/*
 * Contract for gathering static and dynamic system samples, and the kind that tells them apart.
 */
using System.Security;
using Seldenex.Configuration;

namespace Seldenex.AppServer.SysInfo
{
	public interface ISampleCollector
	{
		Sample CollectStaticSample ();
		Sample CollectDynamicSample();
	}

	public enum SampleKind
	{
		Dynamic = 0,
		Static = 1
	}
}
