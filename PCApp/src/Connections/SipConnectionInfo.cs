/*
 * Groups four fields that describe one SIP connection, and hashes them by joining the text form of
 * each field with commas.
 */
using PCApp.Logic;

namespace PCApp.Connections
{
    public struct SipConnectionInfo
    {
        public PeerType peerType;
        public SipConnectionStatus sipConnectionStatus;
        public SipSessionDirection sipSessionDirection;
        public bool sipInfoTalkStatusReceived;
        public override int GetHashCode()
        {
            // Equal field values always produce the same joined string, and so the same hash.
            return (peerType.ToString() + "," + sipConnectionStatus.ToString() + "," + sipSessionDirection.ToString() + "," + sipInfoTalkStatusReceived.ToString()).GetHashCode();
        }
    }
}
