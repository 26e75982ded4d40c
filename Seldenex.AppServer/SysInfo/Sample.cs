/*
 * Holds one timestamped, kind-tagged set of category/name/value entries, with each value stored as
 * a string. Items returns an array copy and, when set, replaces the list.
 */
using System;
using System.Collections;

namespace Seldenex.AppServer.SysInfo {
	[Serializable]
	public class Sample
	{
		ArrayList    EntryList;
		DateTime     _DateCollected;
		SampleKind   _Kind;

		/// <summary>
		/// Leaves the entry list null, so Items must be set before calling AddEntry or reading
		/// Items.
		/// </summary>
		public Sample() 
		{
		}

		public Sample( SampleKind kind )
		{
			this.DateCollected = DateTime.Now;
			this.Kind = kind;
			this.EntryList = new ArrayList();				
		}

		public SampleEntry[] Items
		{
			get { return (SampleEntry[])EntryList.ToArray( typeof( SampleEntry ) ); }
			set { EntryList = new ArrayList( value ); }
		}

		public void AddEntry( string Category, string Name, object Value )
		{
			// Calls Value.ToString(), so a null Value throws.
			EntryList.Add( new SampleEntry( Category, Name, Value.ToString() ) );
		}

		public DateTime DateCollected
		{
			get {return _DateCollected; }
			set { _DateCollected = value; }
		}

		public SampleKind Kind
		{
			get { return _Kind; }
			set { _Kind = value; }
		}

	}
}
