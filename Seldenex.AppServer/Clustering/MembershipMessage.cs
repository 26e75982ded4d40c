/*
 * Encodes and decodes cluster membership announcements as ASCII text of the form
 * "machine:instance:load:port". The byte constructor parses a received datagram; the field
 * constructor also builds the segment list that ToBytes joins for sending, and MachineLoad can be
 * changed later without rebuilding it.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Specialized;

namespace Seldenex.AppServer.Clustering
{
	/// <summary>
	/// Utility class to hold multicast membership messages.
	/// </summary>
       
	public class MembershipMessage
	{
        /// <summary>
        /// The receiver uses this as its buffer size, so it reads at most this many bytes of a
        /// message.
        /// </summary>
        public const int MaxMessageSize = 100;
        const string Delimeter = ":";

        StringCollection MessageBuilder;
        int MachineLoadOffset;

        string _MachineName;
        string _InstanceName;
        float _MachineLoad;
        int _AdminPort;

        public MembershipMessage(byte[] b, int length)
        {
            // Example: "web01:main:0.75:8080" gives load 0.75 and port 8080. Fields past the
            // fourth are ignored, and a name containing ':' shifts the rest; unparsable numbers
            // throw FormatException or OverflowException, which the receiver catches. The load
            // uses the invariant culture, the port the current one.
            string MsgStr = Encoding.ASCII.GetString(b,0,length).Trim();

            string[] Parts = MsgStr.Split( MembershipMessage.Delimeter.ToCharArray() );
            if( Parts.Length < 4 )
                throw new FormatException( "Membership message does not contain all required fields." );
            _MachineName = Parts[0];
            _InstanceName = Parts[1];
            _MachineLoad = float.Parse(Parts[2], CultureInfo.InvariantCulture);
            _AdminPort = int.Parse(Parts[3]);
        }

        public MembershipMessage(string MachineName, string InstanceName, float Load, int AdminPort)
        {
            _MachineLoad = Load;
            _MachineName = MachineName;
            _AdminPort = AdminPort;
            _InstanceName = InstanceName;

            InitMessageBuilder();
        }

        /// <summary>
        /// The load string's index is remembered so the MachineLoad setter can replace just that
        /// segment. Only the field-based constructor builds this list, and ToBytes enumerates it,
        /// so sending needs that constructor.
        /// </summary>
        void InitMessageBuilder()
        {
            if( MessageBuilder == null )
            {
                MessageBuilder = new StringCollection();
                MessageBuilder.Add( _MachineName );
                MessageBuilder.Add( ":" );
                MessageBuilder.Add( _InstanceName );
                MessageBuilder.Add( ":" );
                MachineLoadOffset = MessageBuilder.Add( _MachineLoad.ToString(CultureInfo.InvariantCulture) );
                MessageBuilder.Add( ":" );
                MessageBuilder.Add( _AdminPort.ToString() );
            }
        }

        public string MachineName
        { get { return this._MachineName; } }

        public string InstanceName
        { get { return this._InstanceName; } }

        public float MachineLoad
        { get { return this._MachineLoad; } set { this._MachineLoad = value; if(MessageBuilder!=null) MessageBuilder[MachineLoadOffset] = MachineLoad.ToString(CultureInfo.InvariantCulture); } }

        public int AdminPort
        { get { return this._AdminPort; } }

        public byte[] ToBytes()
        {
            StringBuilder sbuilder = new StringBuilder();

            foreach( string s in MessageBuilder )
                sbuilder.Append( s );

            string MsgString = sbuilder.ToString();

            byte[] msg = Encoding.ASCII.GetBytes(MsgString);

            return msg;
        }
	}
}
