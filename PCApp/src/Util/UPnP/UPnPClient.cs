/*
 * Wraps libupnp_clr's UPnPc to map one port and remember which port it was. Library results are
 * returned unchanged, and the constants name some of the error codes.
 */
using libupnp_clr;

namespace PCApp.Util.UPnP
{
    public class UPnPClient
    {
        public const int UPNP_ERR_INVALID_ARGS = 402;
        public const int UPNP_ERR_ACTION_FAILED = 501;

        public const int UPNP_ERR_NOSUCH_ENTRYARRAY = 714;
        public const int UPNP_ERR_CONFLICT_IN_MAPPING_ENTRY = 718;
        public const int UPNP_ERR_SAMEPORTVALUES_REQUIRED = 724;

        private UPnPc m_upnp;
        /// <summary>
        /// Stays -1 until AddPortMapping is called. The port is stored before the mapping is
        /// attempted, so it is kept even if the mapping fails.
        /// </summary>
        private int m_openPort = -1;

        public UPnPClient()
        {
            m_upnp = new UPnPc();
        }

        public int AddPortMapping(string myIP, string mcastIP, int openPort, ref string externalIP)
        {
            m_openPort = openPort;
            // The library takes mcastIP first and then myIP, and openPort is passed as both ports.
            return m_upnp.AddPortMapping(mcastIP, myIP, openPort, ref externalIP, openPort, 64);
        }

        public int DeletePortMapping(int closePort)
        {
            return m_upnp.DeletePortMapping(closePort);
        }

        public int SetMSearchTimeout(int msec)
        {
            return m_upnp.SetMSearchTimeout(msec);
        }

        public int getOpenPort()
        {
            return m_openPort;
        }
    }
}
