/*
 * Bundles the sign-in and network values that Connect receives for one intercom. Unlike
 * IpAdapterConfig, its port numbers are ints, not strings.
 */
namespace PCApp.Logic
{
    /// <summary>
    /// アカウント情報です。
    /// </summary>
    public struct AccountInfo
    {
        public string userName;
        public string passWord;
        public string serverIpAddress;
        public int serverPortNumber;
        public string sipTargetServiceDomain;
        /// <summary>
        /// Selects None, UPnP or FixedPort. The fixed* fields below split into internal and
        /// external IP and ports.
        /// </summary>
        public NatTravarsalType natTravarsalType;

        public string networkAdapterName;
        public string fixedInternalIP;
        public int fixedInternalSipPort;
        public int fixedInternalAudioPort;
        public int fixedInternalVideoPort;
        public string fixedExternalIP;
        public int fixedExternalSipPort;
        public int fixedExternalAudioPort;
        public int fixedExternalVideoPort;
    }
}
