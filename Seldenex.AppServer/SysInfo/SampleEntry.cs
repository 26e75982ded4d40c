/*
 * Serializable holder for one sampled value as category, name and value strings, either set
 * through the properties after the parameterless constructor or set together by the three-argument
 * one.
 */
using System;
using System.Security;

namespace Seldenex.AppServer.SysInfo
{
	/// <summary>
	/// Holds information about a sample collection.
	/// </summary>
	[Serializable]
	public class SampleEntry
	{
        string _Category;
        string _Name;
        string _Value;

		public SampleEntry()
		{
		}

        public string Category { get { return _Category; } set { _Category = value; } }
        public string Name { get { return _Name; } set { _Name = value; } }
        public string Value { get { return _Value; } set { _Value = value; } }

		public SampleEntry(string Category, string Name, string Value)
		{
			this.Category = Category;
			this.Name = Name;
			this.Value = Value;
		}
	}
}
