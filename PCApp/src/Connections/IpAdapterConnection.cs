/*
 * Runs one SIP line over a chosen network adapter. Connect finds the local IPv4 address and picks
 * SIP, audio and video addresses and ports for the NAT traversal mode: a UPnP mapping, fixed
 * values, or a free local port. It then registers and starts the message sender and the
 * state-check timer, which Disconnect and Dispose tear down again. Call, Monitor, BeginTalk and
 * the status handler build session offers and answers with the same port scheme, while the other
 * commands queue short "c=..." bodies as SIP MESSAGE or INFO through the shared MesgInfoSender.
 * Unlock and Option each run a worker thread that resends an encrypted "on" body, and the event
 * handlers update the status, alarm, name and send flags that later commands read.
 */
using System;
using System.Text;
using log4net;
using PCApp.Util;
using PCApp.Util.UPnP;
using PCApp.Media;
using PCApp.Logic;

namespace PCApp.Connections
{
    /// <summary>
    /// Owns one _SipConnection with its sender and state-check timer. The connection id given at
    /// construction offsets every port search and is passed to Initialize and Crypt.Encrypt.
    /// </summary>
    public class IpAdapterConnection : IDisposable
    {
        /// <summary>
        /// Read once, when the type is first used. Setting PCAPP_UPNP_SEARCH_ADDRESS overrides the
        /// SSDP multicast group passed to every AddPortMapping call in this class.
        /// </summary>
        private static readonly string UPNP_MULTICAST_ADDRESS = Environment.GetEnvironmentVariable("PCAPP_UPNP_SEARCH_ADDRESS") ?? "239.255.255.250";
        private const int GETIP_RETRY_MAX = 5;
        private const int GETIP_WAIT_SLEEP = 500;

        /// <summary>
        /// Keeps connections apart in the port ranges: each search base adds ten times this id, so
        /// ids 0 and 1 start their searches ten ports apart.
        /// </summary>
        private int m_connectionId;
        private AudioManager m_audioManager;

        /// <summary>
        /// Filled by Connect. Call, Monitor, BeginTalk and the status handler parse it again each
        /// time to derive the per-host port offset.
        /// </summary>
        public string m_selfIpAddress;
        public string m_selfSubnetMask;

        /// <summary>
        /// Copied from the account in Connect and used to pick the branch in every port choice.
        /// UPnP maps a locally chosen port, FixedPort uses the configured values, and any other
        /// mode advertises the local address with a free local port.
        /// </summary>
        public NatTravarsalType m_natTravarsalType;
        /// <summary>
        /// In FixedPort mode Connect gives the internal address and SIP port to the user agent. The
        /// external address and ports go into the SIP NAT fields and into every media offer.
        /// </summary>
        public string m_fixedInternalIP;
        public int m_fixedInternalSipPort;
        public int m_fixedInternalAudioPort;
        public int m_fixedInternalVideoPort;
        public string m_fixedExternalIP;
        public int m_fixedExternalSipPort;
        public int m_fixedExternalAudioPort;
        public int m_fixedExternalVideoPort;

        /// <summary>
        /// Each media has its own client so each tracks its own open port. Disconnect removes only
        /// the SIP mapping, and the Disconnected status handler removes the audio and video ones.
        /// </summary>
        private UPnPClient m_sipUPnPClient;
        private UPnPClient m_audioUPnPClient;
        private UPnPClient m_videoUPnPClient;

        private _SipConnection m_sipConnection;
        private MesgInfoSender m_sender;
        private SipStateCheckTimer m_sipStateCheckTimer;
        /// <summary>
        /// Cached snapshot read by Call, BeginTalk, EndTalk and the Unlock and Option gates.
        /// m_sipConnectionInfo_pre keeps the values from before the last UpdateConnectionInfo, so
        /// the status handler can detect transitions.
        /// </summary>
        public SipConnectionInfo m_sipConnectionInfo;
        public SipConnectionInfo m_sipConnectionInfo_pre;

        /// <summary>
        /// Set only by SipMessageReceivedEventHandler from alarm parameters. StopAlarm sends
        /// nothing while it is false.
        /// </summary>
        private bool m_alarming;

        /// <summary>
        /// True while the periodic unlock resend is active. The worker thread checks it every
        /// millisecond, so clearing it ends the thread at its next check.
        /// </summary>
        private bool m_sendingUnlock;
        private System.Threading.Thread m_sendUnlockThread;
        
        /// <summary>
        /// Works like m_sendingUnlock, but for the option resend thread.
        /// </summary>
        private bool m_sendingOption;
        private System.Threading.Thread m_sendOptionThread;
        
        /// <summary>
        /// Replaced by the name the peer reports in an "info" message, so it can differ from a
        /// value set through the property.
        /// </summary>
        private string m_adapterName;
        /// <summary>
        /// Set from the account before the address lookup, and kept even when the lookup falls back
        /// to the first adapter.
        /// </summary>
        private string m_nicName;

        public string AdapterName
        {
            get { return m_adapterName; }
            set { m_adapterName = value; }
        }

        public string NicName
        {
            get { return m_nicName; }
            set { m_nicName = value; }
        }

        public SipConnectionInfo ConnectionInfo
        {
            get { return m_sipConnectionInfo; }
        }

        /// <summary>
        /// Saves the four previous values into m_sipConnectionInfo_pre first, then refreshes peer
        /// type and direction from the live connection and the status from the argument.
        /// sipInfoTalkStatusReceived is not refreshed here; only the event handlers change it.
        /// </summary>
        public void UpdateConnectionInfo(uint status)
        {
            m_sipConnectionInfo_pre.peerType = m_sipConnectionInfo.peerType;
            m_sipConnectionInfo_pre.sipConnectionStatus = m_sipConnectionInfo.sipConnectionStatus;
            m_sipConnectionInfo_pre.sipSessionDirection = m_sipConnectionInfo.sipSessionDirection;
            m_sipConnectionInfo_pre.sipInfoTalkStatusReceived = m_sipConnectionInfo.sipInfoTalkStatusReceived;

            // The peer number is cast directly to PeerType, so the enum values must match the
            // numbers _SipConnection reports.
            m_sipConnectionInfo.peerType = (PeerType)m_sipConnection.GetPeerNumber();
            m_sipConnectionInfo.sipConnectionStatus = (SipConnectionStatus)status;
            m_sipConnectionInfo.sipSessionDirection = m_sipConnection.GetSessionDirection();
        }

        /// <summary>
        /// Reads the live connection on every access rather than a cached copy.
        /// </summary>
        public SipSessionInfo PeerSessionInfo
        {
            get { return m_sipConnection.GetPeerSessionInfo(); }
        }

        public SipSessionInfo SelfSessionInfo
        {
            get { return m_sipConnection.GetSelfSessionInfo(); }
        }

        /// <summary>
        /// This class only ever clears it, when the status handler sees Disconnected.
        /// </summary>
        private bool m_videoRtpPacketReceived;
        public bool VideoRtpPacketReceived
        {
            get { return m_videoRtpPacketReceived; }
            set { m_videoRtpPacketReceived = value; }
        }

        /// <summary>
        /// Builds all helpers up front, and nothing touches the network until Connect. The
        /// state-check timer receives this instance along with the connection and the audio
        /// manager.
        /// </summary>
        public IpAdapterConnection(int connectionId, AudioManager audioManager)
        {
            m_connectionId = connectionId;
            m_audioManager = audioManager;

            m_sipUPnPClient = new UPnPClient();
            m_audioUPnPClient = new UPnPClient();
            m_videoUPnPClient = new UPnPClient();

            m_sipConnection = new _SipConnection();

            m_sender = new MesgInfoSender();

            m_sipStateCheckTimer = new SipStateCheckTimer(m_sipConnection, m_audioManager, this);
        }

        /// <summary>
        /// The order matters: address lookup, NAT settings, account fields, SIP port choice,
        /// external mapping, a preliminary Uninitialize, then Initialize, Register and the two
        /// worker threads. If no usable address is found it returns without initializing anything
        /// and reports no error.
        /// </summary>
        public void Connect(AccountInfo accountInfo)
        {
            m_nicName = accountInfo.networkAdapterName;

            bool ipGettable = false;
            for (int i = 0; i < GETIP_RETRY_MAX; i++)
            {
                // The first adapter in NetworkUtil's list is used when no adapter is configured,
                // or when the named adapter yields an empty address or mask.
                if (accountInfo.networkAdapterName == null)
                {
                    m_selfIpAddress = NetworkUtil.GetIPAddress(NetworkUtil.GetNetworkAdapterNameList()[0]);
                    m_selfSubnetMask = NetworkUtil.GetIPSubnet(NetworkUtil.GetNetworkAdapterNameList()[0]);
                }
                else
                {
                    m_selfIpAddress = NetworkUtil.GetIPAddress(accountInfo.networkAdapterName);
                    m_selfSubnetMask = NetworkUtil.GetIPSubnet(accountInfo.networkAdapterName);
                    if (m_selfIpAddress == "" || m_selfSubnetMask == "")
                    {
                        m_selfIpAddress = NetworkUtil.GetIPAddress(NetworkUtil.GetNetworkAdapterNameList()[0]);
                        m_selfSubnetMask = NetworkUtil.GetIPSubnet(NetworkUtil.GetNetworkAdapterNameList()[0]);
                    }
                }

                if (m_selfIpAddress != "0.0.0.0")
                {
                    ipGettable = true;
                    break;
                }

                System.Threading.Thread.Sleep(GETIP_WAIT_SLEEP);
            }

            // Fields, connection and threads stay as they were; the caller gets no signal that
            // Connect failed.
            if (!ipGettable)
            {
                return;
            }

            m_natTravarsalType = accountInfo.natTravarsalType;
            m_fixedInternalIP = accountInfo.fixedInternalIP;
            m_fixedInternalSipPort = accountInfo.fixedInternalSipPort;
            m_fixedInternalAudioPort = accountInfo.fixedInternalAudioPort;
            m_fixedInternalVideoPort = accountInfo.fixedInternalVideoPort;
            m_fixedExternalIP = accountInfo.fixedExternalIP;
            m_fixedExternalSipPort = accountInfo.fixedExternalSipPort;
            m_fixedExternalAudioPort = accountInfo.fixedExternalAudioPort;
            m_fixedExternalVideoPort = accountInfo.fixedExternalVideoPort;

            SipAccountInfo info = new SipAccountInfo();
            info.sipUser = accountInfo.userName;
            info.sipPass = accountInfo.passWord;
            info.sipServer = accountInfo.serverIpAddress;
            info.sipServerPort = accountInfo.serverPortNumber;
            // For user name u1 on server host h this yields "sip:u1@h".
            info.sipUri = "sip:" + accountInfo.userName + "@" + accountInfo.serverIpAddress;
            info.sipTargetServiceDomain = accountInfo.sipTargetServiceDomain;

            // Reads the long from IPAddress.Address. On a little-endian host, shifting it right by
            // 24 gives the last dotted octet, and that octet times 100 is the per-host port
            // offset. Example: last octet 5 gives 500, and with connection id 2 the SIP port
            // search starts at 10000 + 500 + 20 = 10520.
            long ipLong = System.Net.IPAddress.Parse(m_selfIpAddress).Address;
            int ipCode = ((int)(ipLong >> 24)) * 100;

            // FixedPort advertises the configured internal address and SIP port. Other modes use
            // the local address and a port found from the 10000 base; media ports use the 20000
            // and 30000 bases in the same way.
            if (m_natTravarsalType == NatTravarsalType.FixedPort)
            {
                info.sipUaIp = m_fixedInternalIP;
                info.sipUaPort = m_fixedInternalSipPort;
            }
            else
            {
                info.sipUaIp = m_selfIpAddress;
                info.sipUaPort = NetworkUtil.GetFreePort(m_selfIpAddress, 10000 + ipCode + (m_connectionId * 10), 65535);
            }

            // A UPnP mapping is tried only when NetworkUtil judges that reaching the server from
            // this address and mask needs traversal. The external port is set equal to the local
            // one.
            if (m_natTravarsalType == NatTravarsalType.UPnP && NetworkUtil.IsNatTraversalRequired(m_selfIpAddress, m_selfSubnetMask, info.sipServer))
            {
                info.sipExternalNatPort = info.sipUaPort;
                int result = m_sipUPnPClient.AddPortMapping(info.sipUaIp, UPNP_MULTICAST_ADDRESS, info.sipUaPort, ref info.sipExternalNatIp);
                // If the mapping fails or returns no address, the fields fall back to -1 and an
                // empty address, the same values used when no traversal applies.
                if (result != 0 || info.sipExternalNatIp == null)
                {
                    info.sipExternalNatPort = -1;
                    info.sipExternalNatIp = "";
                }
            }
            else if (m_natTravarsalType == NatTravarsalType.FixedPort)
            {
                info.sipExternalNatPort = m_fixedExternalSipPort;
                info.sipExternalNatIp = m_fixedExternalIP;
            }
            else
            {
                info.sipExternalNatPort = -1;
                info.sipExternalNatIp = "";
            }

            // Clears any earlier session so Connect can run again on the same instance. A
            // SipConnectionException carrying the Status error code is ignored here; any other
            // code is rethrown and aborts Connect.
            try
            {
                m_sipConnection.Uninitialize();
            }
            catch (SipConnectionException x)
            {
                if ((int)SipErrorCode.Status != x.ErrorCode)
                {
                    throw x;
                }
            }

            // Initialize must come after the uninitialize step and before Register. The sender and
            // timer threads start only after registration has been requested.
            m_sipConnection.Initialize(info, m_connectionId);

            m_sipConnection.Register(SipRegisterParam.On);

            m_sender.StartMsgInfoThread();

            m_sipStateCheckTimer.StartTimerThread();
        }

        /// <summary>
        /// Reverses Connect. A failed unregister is swallowed so the threads still stop and the
        /// connection is still uninitialized; only the SIP port mapping is removed here.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                m_sipConnection.Register(SipRegisterParam.Off);
            }
            catch (SipConnectionException)
            {
            }

            m_sender.StopMsgInfoThread();
            m_sipStateCheckTimer.StopTimerThread();

            m_sipConnection.Uninitialize();

            // A value of -1 means no mapping is open, so the delete is skipped.
            if (m_sipUPnPClient.getOpenPort() != -1)
            {
                m_sipUPnPClient.DeletePortMapping(m_sipUPnPClient.getOpenPort());
            }
        }

        /// <summary>
        /// Has two roles. While a call to the parent is still trying or ringing, it asks the parent
        /// to re-call instead of placing a new call; otherwise it places an audio-only call, and
        /// only from Online.
        /// </summary>
        public void Call()
        {
            SipAccountInfo accountInfo = m_sipConnection.GetAccountInfo();
            SipConnectionInfo connectionInfo = this.ConnectionInfo;

            // Reads the cached snapshot, not the live status that Monitor reads.
            if (connectionInfo.sipConnectionStatus == SipConnectionStatus.Idle
                    || SipConnectionStatus.Offline == connectionInfo.sipConnectionStatus
                    || SipConnectionStatus.Disconnected == connectionInfo.sipConnectionStatus)
            {
                return;
            }

            // For a parent peer in Trying or Ringing, it resets the ringing timer, queues a
            // plain-text "c=re-call" MESSAGE and returns without building a session.
            if (PeerType.Parent == connectionInfo.peerType)
            {
                if (SipConnectionStatus.Trying == connectionInfo.sipConnectionStatus
                    || SipConnectionStatus.Ringing == connectionInfo.sipConnectionStatus)
                {
                    string contentType = "text/plain";
                    string content = "c=re-call\r\n";

                    m_sipStateCheckTimer.ResetRingingTimer();

                    m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_MESG, PeerType.Parent, accountInfo.sipTargetServiceDomain,
                            contentType, null, content, content.Length, 2);
                    return;
                }
            }

            // Every state other than Online ends here, for example Connected, Getcall, or Trying
            // with a child peer.
            if (connectionInfo.sipConnectionStatus != SipConnectionStatus.Online)
            {
                return;
            }


            // The audio port is chosen as in Connect but from base 20000: last octet 5 and id 2
            // start the search at 20520. If the UPnP mapping fails, the offer falls back to the
            // local address but keeps the locally chosen port.
            string a_ip_addr = "";
            int a_ip_port;

            long ipLong = System.Net.IPAddress.Parse(m_selfIpAddress).Address;
            int ipCode = ((int)(ipLong >> 24)) * 100;
            if (m_natTravarsalType == NatTravarsalType.UPnP && NetworkUtil.IsNatTraversalRequired(m_selfIpAddress, m_selfSubnetMask, accountInfo.sipServer))
            {
                a_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 20000 + ipCode + (m_connectionId * 10), 65535);
                int result = m_audioUPnPClient.AddPortMapping(m_selfIpAddress, UPNP_MULTICAST_ADDRESS, a_ip_port, ref a_ip_addr);
                if (result != 0 || a_ip_addr == null)
                {
                    a_ip_addr = m_selfIpAddress;
                }
            }
            else if (m_natTravarsalType == NatTravarsalType.FixedPort)
            {
                a_ip_addr = m_fixedExternalIP;
                a_ip_port = m_fixedExternalAudioPort;
            }
            else
            {
                a_ip_addr = m_selfIpAddress;
                a_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 20000 + ipCode + (m_connectionId * 10), 65535);
            }

            // Audio-only offer: audio uses type 0 in the first slot, sends and receives, and holds
            // -1 in the second slot. Video has -1 types, an empty address, port -1 and status -1.
            SipSessionInfo sessionInfo = new SipSessionInfo();
            sessionInfo.a_media_type = new int[2];
            sessionInfo.a_media_type[0] = 0;
            sessionInfo.a_media_type[1] = -1;

            sessionInfo.v_media_type = new int[2];
            sessionInfo.v_media_type[0] = -1;
            sessionInfo.v_media_type[1] = -1;

            sessionInfo.a_ip = a_ip_addr;
            sessionInfo.v_ip = "";
            sessionInfo.a_port = a_ip_port;
            sessionInfo.v_port = -1;
            sessionInfo.a_status = (int)MediaStatus.SendRecv;
            sessionInfo.v_status = -1;

            // Passed as the first Call argument; Monitor passes 301 instead.
            const int EXPIRE_TIME = 300;
            m_sipConnection.Call(EXPIRE_TIME, accountInfo.sipTargetServiceDomain, false, sessionInfo);
        }

        /// <summary>
        /// Unlike Call, reads peer, status and direction live from the connection. On an
        /// established outgoing call to a child it resends "c=re-monitor" as INFO; otherwise, and
        /// only from Online, it places a call with two-way audio and send-only video.
        /// </summary>
        public void Monitor()
        {
            SipAccountInfo accountInfo = m_sipConnection.GetAccountInfo();
            PeerType peerType = (PeerType)m_sipConnection.GetPeerNumber();
            SipConnectionStatus sipConnectionStatus = m_sipConnection.GetConnectionStatus();
            SipSessionDirection sipSessionDirection = m_sipConnection.GetSessionDirection();

            if (   (PeerType.Child1 == peerType || PeerType.Child2 == peerType)
                && SipConnectionStatus.Connected == sipConnectionStatus
                && sipSessionDirection == SipSessionDirection.Outgoing)
            {
                string contentType = "text/plain";
                string content = "c=re-monitor\r\n";

                // The monitor timer is reset only until the peer's talk INFO has arrived. After
                // that the re-monitor INFO is sent without a reset.
                if (!m_sipConnectionInfo.sipInfoTalkStatusReceived)
                {
                    m_sipStateCheckTimer.ResetMonitorTimer();
                }

                m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_INFO, peerType, accountInfo.sipTargetServiceDomain,
                        contentType, null, content, content.Length, 1);
                return;
            }


            if (sipConnectionStatus != SipConnectionStatus.Online)
            {
                return;
            }

            // Uses the same scheme as Call, plus video from base 30000: last octet 5 and id 2
            // start the searches at 20520 and 30520. Each UPnP mapping falls back on its own to
            // the local address when it fails.
            string a_ip_addr = "";
            string v_ip_addr = "";
            int a_ip_port;
            int v_ip_port;

            long ipLong = System.Net.IPAddress.Parse(m_selfIpAddress).Address;
            int ipCode = ((int)(ipLong >> 24)) * 100;
            if (m_natTravarsalType == NatTravarsalType.UPnP && NetworkUtil.IsNatTraversalRequired(m_selfIpAddress, m_selfSubnetMask, accountInfo.sipServer))
            {
                a_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 20000 + ipCode + (m_connectionId * 10), 65535);
                v_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 30000 + ipCode + (m_connectionId * 10), 65535);

                int result = m_audioUPnPClient.AddPortMapping(m_selfIpAddress, UPNP_MULTICAST_ADDRESS, a_ip_port, ref a_ip_addr);
                if (result != 0 || a_ip_addr == null)
                {
                    a_ip_addr = m_selfIpAddress;
                }
                result = m_videoUPnPClient.AddPortMapping(m_selfIpAddress, UPNP_MULTICAST_ADDRESS, v_ip_port, ref v_ip_addr);
                if (result != 0 || v_ip_addr == null)
                {
                    v_ip_addr = m_selfIpAddress;
                }
            }
            else if (m_natTravarsalType == NatTravarsalType.FixedPort)
            {
                a_ip_addr = m_fixedExternalIP;
                v_ip_addr = m_fixedExternalIP;
                a_ip_port = m_fixedExternalAudioPort;
                v_ip_port = m_fixedExternalVideoPort;
            }
            else
            {
                //  Setting
                a_ip_addr = m_selfIpAddress;
                v_ip_addr = m_selfIpAddress;
                a_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 20000 + ipCode + (m_connectionId * 10), 65535);
                v_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 30000 + ipCode + (m_connectionId * 10), 65535);
            }


            // Video carries type 98 with SendOnly status next to two-way audio. Both arrays have
            // the same shape as the audio-only offer, with -1 in the second slot.
            SipSessionInfo sessionInfo = new SipSessionInfo();
            sessionInfo.a_media_type = new int[2];
            sessionInfo.a_media_type[0] = 0;
            sessionInfo.a_media_type[1] = -1;

            sessionInfo.v_media_type = new int[2];
            sessionInfo.v_media_type[0] = 98;
            sessionInfo.v_media_type[1] = -1;

            sessionInfo.a_ip = a_ip_addr;
            sessionInfo.v_ip = v_ip_addr;
            sessionInfo.a_port = a_ip_port;
            sessionInfo.v_port = v_ip_port;
            sessionInfo.a_status = (int)MediaStatus.SendRecv;
            sessionInfo.v_status = (int)MediaStatus.SendOnly;

            const int EXPIRE_TIME = 301;
            m_sipConnection.Call(EXPIRE_TIME, accountInfo.sipTargetServiceDomain, false, sessionInfo);
        }

        /// <summary>
        /// Acts on the cached snapshot. In Getcall it answers the incoming call; in Connected it
        /// only sends "c=talk", for an outgoing child call whose talk INFO has not arrived. Any
        /// other state, or a peer type not listed, does nothing.
        /// </summary>
        public void BeginTalk()
        {
            SipConnectionInfo connectionInfo = this.ConnectionInfo;
            SipSessionInfo sessionInfo;

            switch (connectionInfo.sipConnectionStatus)
            {
                case SipConnectionStatus.Getcall:
                    {
                        switch (connectionInfo.peerType)
                        {
                            case PeerType.Child1:
                            case PeerType.Child2:
                                // For a child peer the answer reuses this side's current session
                                // info from the connection and only switches audio to
                                // send-and-receive.
                                sessionInfo = m_sipConnection.GetSelfSessionInfo();
                                sessionInfo.a_status = (int)MediaStatus.SendRecv;
                                m_sipConnection.Pickup(sessionInfo);
                                break;

                            case PeerType.Parent:
                                {
                                    SipSessionInfo info = m_sipConnection.GetPeerSessionInfo();

                                    string a_ip_addr = "";
                                    int a_ip_port;

                                    long ipLong = System.Net.IPAddress.Parse(m_selfIpAddress).Address;
                                    int ipCode = ((int)(ipLong >> 24)) * 100;
                                    // Here traversal is judged against the audio address the peer
                                    // offered, not the SIP server address used by Call and
                                    // Monitor.
                                    if (m_natTravarsalType == NatTravarsalType.UPnP && NetworkUtil.IsNatTraversalRequired(m_selfIpAddress, m_selfSubnetMask, info.a_ip))
                                    {
                                        a_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 20000 + ipCode + (m_connectionId * 10), 65535);
                                        int result = m_audioUPnPClient.AddPortMapping(m_selfIpAddress, UPNP_MULTICAST_ADDRESS, a_ip_port, ref a_ip_addr);
                                        if (result != 0 || a_ip_addr == null)
                                        {
                                            a_ip_addr = m_selfIpAddress;
                                        }
                                    }
                                    else if (m_natTravarsalType == NatTravarsalType.FixedPort)
                                    {
                                        a_ip_addr = m_fixedExternalIP;
                                        a_ip_port = m_fixedExternalAudioPort;
                                    }
                                    else
                                    {
                                        //  Setting
                                        a_ip_addr = m_selfIpAddress;
                                        a_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 20000 + ipCode + (m_connectionId * 10), 65535);
                                    }

                                    // Audio-only answer, built the same way as the offer in Call.
                                    SipSessionInfo sessionInfo2 = new SipSessionInfo();
                                    sessionInfo2.a_media_type = new int[2];
                                    sessionInfo2.a_media_type[0] = 0;
                                    sessionInfo2.a_media_type[1] = -1;

                                    sessionInfo2.v_media_type = new int[2];
                                    sessionInfo2.v_media_type[0] = -1;
                                    sessionInfo2.v_media_type[1] = -1;

                                    sessionInfo2.a_ip = a_ip_addr;
                                    sessionInfo2.v_ip = "";
                                    sessionInfo2.a_port = a_ip_port;
                                    sessionInfo2.v_port = -1;
                                    sessionInfo2.a_status = (int)MediaStatus.SendRecv;
                                    sessionInfo2.v_status = -1;

                                    m_sipConnection.Pickup(sessionInfo2);
                                }
                                break;
                        }
                    }
                    break;

                case SipConnectionStatus.Connected:
                    switch (connectionInfo.peerType)
                    {
                        case PeerType.Child1:
                        case PeerType.Child2:
                            // An incoming call from a child ends here with nothing sent.
                            SipSessionDirection sipSessionDirection = connectionInfo.sipSessionDirection;
                            if (sipSessionDirection != SipSessionDirection.Outgoing)
                            {
                                return;
                            }

                            if (!connectionInfo.sipInfoTalkStatusReceived)
                            {
                                string contentType = "text/plain";
                                string content = "c=talk\r\n";

                                m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_INFO, connectionInfo.peerType, m_sipConnection.GetAccountInfo().sipTargetServiceDomain,
                                        contentType, null, content, content.Length, 1);
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Answers a re-INVITE with this side's session info, as the connection holds it at that
        /// moment.
        /// </summary>
        public void Reply200ForReInv()
        {
            m_sipConnection.Reply200ForReInvite(m_sipConnection.GetSelfSessionInfo());
        }

        /// <summary>
        /// If the cached status is Getcall, nothing is sent. Any other status, idle ones included,
        /// is passed to Hangup.
        /// </summary>
        public void EndTalk()
        {
            SipConnectionStatus sipConnectionStatus = this.ConnectionInfo.sipConnectionStatus;

            if (SipConnectionStatus.Getcall != sipConnectionStatus)
            {
                m_sipConnection.Hangup();
            }
        }

        /// <summary>
        /// Turning on sends a first encrypted "on" at once, and starts the 60-second resend thread
        /// only if that send passed its peer and state gate. Turning off stops and joins the
        /// thread, then sends one "off". A repeated call with the current value returns early.
        /// </summary>
        public void Unlock(bool unlockStatus)
        {
            if (unlockStatus)
            {
                if (m_sendingUnlock)
                {
                    return;
                }

                bool ret = this.SendUnlock(true, true);
                if (!ret)
                {
                    return;
                }

                // The flag is raised only after the first send succeeds, so a rejected request
                // leaves no thread running and a later call can try again.
                m_sendingUnlock = true;

                // A new thread starts only when no thread object is held. The off path and a
                // received "ele-lock off" both null the field after joining.
                if (m_sendUnlockThread == null)
                {
                    m_sendUnlockThread = new System.Threading.Thread(this.SendUnlockThreadHandler);
                    m_sendUnlockThread.Start();
                }
            }
            else
            {
                if (!m_sendingUnlock)
                {
                    return;
                }

                // The flag must be cleared before Join so the worker's polling loop returns.
                // Joining with the flag still set would wait forever.
                m_sendingUnlock = false;

                if (m_sendUnlockThread != null)
                {
                    try
                    {
                        // Join is skipped for a thread that was never started, and a
                        // ThreadStateException is ignored. The field is nulled either way, so the
                        // next "on" can start a fresh thread.
                        if (System.Threading.ThreadState.Unstarted != m_sendUnlockThread.ThreadState)
                        {
                            m_sendUnlockThread.Join();
                        }
                    }
                    catch (System.Threading.ThreadStateException)
                    {
                    }
                    finally
                    {
                        m_sendUnlockThread = null;
                    }
                }

                // The "off" message bypasses the gate in SendUnlock, so it is sent whatever the
                // current status.
                this.SendUnlock(false, false);
            }
        }

        /// <summary>
        /// Each round waits 60 seconds in 1 ms sleeps, checking the flag each time so turning off
        /// is noticed quickly, then sends a periodic "on". A send rejected by its gate neither
        /// stops the loop nor is retried early.
        /// </summary>
        private void SendUnlockThreadHandler()
        {
            while (m_sendingUnlock)
            {
                DateTime startTime = DateTime.Now;

                while (true)
                {
                    if (DateTime.Now.Subtract(startTime).TotalSeconds >= 60)
                    {
                        break;
                    }

                    if (!m_sendingUnlock)
                    {
                        return;
                    }

                    System.Threading.Thread.Sleep(1);
                }

                this.SendUnlock(true, false);
            }
        }

        /// <summary>
        /// Runs under lock(this), the same monitor SendOption uses, so unlock and option bodies are
        /// built and queued one at a time. Returns false only for an "on" request when the cached
        /// peer is not a child or the status is neither Getcall nor Connected; "off" always returns
        /// true.
        /// </summary>
        private bool SendUnlock(bool unlockStatus, bool first)
        {
            lock (this)
            {
                SipAccountInfo accountInfo = m_sipConnection.GetAccountInfo();
                SipConnectionInfo connectionInfo = this.ConnectionInfo;

                if (unlockStatus)
                {
                    if ((PeerType.Child1 != connectionInfo.peerType && PeerType.Child2 != connectionInfo.peerType)
                            || (SipConnectionStatus.Getcall != connectionInfo.sipConnectionStatus && SipConnectionStatus.Connected != connectionInfo.sipConnectionStatus))
                    {
                        return false;
                    }
                }

                string content;
                if (unlockStatus)
                {
                    // Example bodies: "c=ele-lock p0=on p1=first\r\n" for the first send,
                    // "c=ele-lock p0=on p1=periodic\r\n" from the thread, and "c=ele-lock
                    // p0=off\r\n" to stop.
                    content = "c=ele-lock p0=on ";
                    if (first)
                    {
                        content += "p1=first\r\n";
                    }
                    else
                    {
                        content += "p1=periodic\r\n";
                    }
                }
                else
                {
                    content = "c=ele-lock p0=off\r\n";
                }

                // The ASCII body is passed to Crypt.Encrypt with the connection id and sent
                // labelled as PKCS#7 enveloped data with 8bit transfer encoding. The plain-text
                // commands elsewhere pass null for the encoding.
                byte[] encrptedContent = Crypt.Encrypt(m_connectionId, ASCIIEncoding.ASCII.GetBytes(content));
                string contentType = "application/pkcs7-mime; smime-type=enveloped-data";
                string contentTransferEncoding = "8bit";

                // Always addressed to the parent peer and the account's target service domain. The
                // last argument is 2 for every MESSAGE send in this class and 1 for every INFO
                // send.
                m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_MESG, PeerType.Parent, accountInfo.sipTargetServiceDomain,
                        contentType, contentTransferEncoding, encrptedContent, encrptedContent.Length, 2);
            }

            return true;
        }



        /// <summary>
        /// Same life cycle as Unlock, with its own flag and thread. The first "on" passes for any
        /// peer type, as long as the cached status is not Idle, Offline or Disconnected.
        /// </summary>
        public void Option(bool optionStatus)
        {
            if (optionStatus)
            {
                if (m_sendingOption)
                {
                    return;
                }

                bool ret = SendOption(true, true);
                if (!ret)
                {
                    return;
                }

                m_sendingOption = true;

                if (m_sendOptionThread == null)
                {
                    m_sendOptionThread = new System.Threading.Thread(this.SendOptionThreadHandler);
                    m_sendOptionThread.Start();
                }
            }
            else
            {
                if (!m_sendingOption)
                {
                    return;
                }

                // As in Unlock, the flag must be cleared before Join, or the worker never returns.
                m_sendingOption = false;

                if (m_sendOptionThread != null)
                {
                    try
                    {
                        if (System.Threading.ThreadState.Unstarted != m_sendOptionThread.ThreadState)
                        {
                            m_sendOptionThread.Join();
                        }
                    }
                    catch (System.Threading.ThreadStateException)
                    {
                    }
                    finally
                    {
                        m_sendOptionThread = null;
                    }
                }

                // Sent regardless of the current status, because the gate in SendOption applies
                // only to "on".
                this.SendOption(false, false);
            }
        }

        /// <summary>
        /// Mirrors SendUnlockThreadHandler: 60 seconds of 1 ms checks, then a periodic "on", until
        /// m_sendingOption is cleared.
        /// </summary>
        private void SendOptionThreadHandler()
        {
            while (m_sendingOption)
            {
                DateTime startTime = DateTime.Now;
                while (true)
                {
                    if (DateTime.Now.Subtract(startTime).TotalSeconds >= 60)
                    {
                        break;
                    }

                    if (!m_sendingOption)
                    {
                        return;
                    }

                    System.Threading.Thread.Sleep(1);
                }

                this.SendOption(true, false);
            }
        }

        /// <summary>
        /// Shares the lock(this) monitor with SendUnlock. Example bodies: "c=option p0=on
        /// p1=first\r\n", "c=option p0=on p1=periodic\r\n" and "c=option p0=off\r\n", each
        /// encrypted the same way as the unlock bodies.
        /// </summary>
        private bool SendOption(bool optionStatus, bool first)
        {
            lock (this)
            {
                SipAccountInfo accountInfo = m_sipConnection.GetAccountInfo();
                SipConnectionInfo connectionInfo = this.ConnectionInfo;

                if (optionStatus)
                {
                    if (connectionInfo.sipConnectionStatus == SipConnectionStatus.Idle || SipConnectionStatus.Offline == connectionInfo.sipConnectionStatus
                        || SipConnectionStatus.Disconnected == connectionInfo.sipConnectionStatus)
                    {
                        return false;
                    }
                }

                string content;
                if (optionStatus)
                {
                    content = "c=option p0=on ";
                    if (first)
                    {
                        content += "p1=first\r\n";
                    }
                    else
                    {
                        content += "p1=periodic\r\n";
                    }
                }
                else
                {
                    content = "c=option p0=off\r\n";
                }

                byte[] encrptedContent = Crypt.Encrypt(m_connectionId, ASCIIEncoding.ASCII.GetBytes(content));
                string contentType = "application/pkcs7-mime; smime-type=enveloped-data";
                string contentTransferEncoding = "8bit";

                m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_MESG, PeerType.Parent, accountInfo.sipTargetServiceDomain,
                        contentType, contentTransferEncoding, encrptedContent, encrptedContent.Length, 2);
            }

            return true;
        }



        /// <summary>
        /// Sends "c=zoom-wide p0=on" only while the live peer is a child and the live status is
        /// Getcall or Connected; other states are ignored without error. The message goes to
        /// PeerType.Parent, like every MESSAGE here.
        /// </summary>
        public void ZoomWide()
        {
            PeerType peerType = (PeerType)m_sipConnection.GetPeerNumber();
            SipConnectionStatus sipConnectionStatus = m_sipConnection.GetConnectionStatus();

            if (peerType == PeerType.Child1 || peerType == PeerType.Child2)
            {
                if (sipConnectionStatus == SipConnectionStatus.Getcall ||
                    sipConnectionStatus == SipConnectionStatus.Connected)
                {
                    SipAccountInfo accountInfo = m_sipConnection.GetAccountInfo();

                    string content = "c=zoom-wide p0=on\r\n";
                    string contentType = "text/plain";

                    m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_MESG, PeerType.Parent, accountInfo.sipTargetServiceDomain,
                            contentType, null, content, content.Length, 2);
                }
            }
        }

        /// <summary>
        /// Same gate and addressing as ZoomWide, with the body "c=revice p0=on".
        /// </summary>
        public void Adjust()
        {
            PeerType peerType = (PeerType)m_sipConnection.GetPeerNumber();
            SipConnectionStatus sipConnectionStatus = m_sipConnection.GetConnectionStatus();

            if (peerType == PeerType.Child1 || peerType == PeerType.Child2)
            {
                if (sipConnectionStatus == SipConnectionStatus.Connected ||
                    sipConnectionStatus == SipConnectionStatus.Getcall)
                {
                    SipAccountInfo accountInfo = m_sipConnection.GetAccountInfo();

                    string content = "c=revice p0=on\r\n";
                    string contentType = "text/plain";

                    m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_MESG, PeerType.Parent, accountInfo.sipTargetServiceDomain,
                            contentType, null, content, content.Length, 2);
                }
            }
        }

        /// <summary>
        /// Maps the direction enum to lowercase words; LeftUp, for example, gives "c=pan-tilt-on
        /// p0=left-up\r\n". A value outside the eight cases leaves the word empty and sends
        /// "c=pan-tilt-on p0=\r\n".
        /// </summary>
        public void PanTilt(PanTiltDirectionType panTiltDirectionType)
        {
            PeerType peerType = (PeerType)m_sipConnection.GetPeerNumber();
            SipConnectionStatus sipConnectionStatus = m_sipConnection.GetConnectionStatus();

            if (peerType == PeerType.Child1 || peerType == PeerType.Child2)
            {                 
                if (sipConnectionStatus == SipConnectionStatus.Connected ||
                    sipConnectionStatus == SipConnectionStatus.Getcall)
                {
                    SipAccountInfo accountInfo = m_sipConnection.GetAccountInfo();

                    string direction = "";
                    switch (panTiltDirectionType)
                    {
                        case PanTiltDirectionType.Up:
                            direction = "up";
                            break;
                        case PanTiltDirectionType.Down:
                            direction = "down";
                            break;
                        case PanTiltDirectionType.Left:
                            direction = "left";
                            break;
                        case PanTiltDirectionType.Right:
                            direction = "right";
                            break;
                        case PanTiltDirectionType.LeftUp:
                            direction = "left-up";
                            break;
                        case PanTiltDirectionType.LeftDown:
                            direction = "left-down";
                            break;
                        case PanTiltDirectionType.RightUp:
                            direction = "right-up";
                            break;
                        case PanTiltDirectionType.RightDown:
                            direction = "right-down";
                            break;
                    }

                    string content = "c=pan-tilt-on p0=" + direction + "\r\n";
                    string contentType = "text/plain";


                    m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_MESG, PeerType.Parent, accountInfo.sipTargetServiceDomain,
                            contentType, null, content, content.Length, 2);
                }
            }
        }


        /// <summary>
        /// Works for any peer type and direction, but only while the live status is Connected.
        /// Pressing sends "p0=on" and releasing sends "p0=off".
        /// </summary>
        public void PressTalk(bool press)
        {
            SipAccountInfo accountInfo = m_sipConnection.GetAccountInfo();
            SipConnectionStatus sipConnectionStatus = m_sipConnection.GetConnectionStatus();
            SipSessionDirection sipSessionDirection = m_sipConnection.GetSessionDirection();

            if (sipConnectionStatus == SipConnectionStatus.Connected)
            {
                string contentType = "text/plain";
                string content;
                if (press)
                {
                    content = "c=press-talk p0=on\r\n";
                }
                else
                {
                    content = "c=press-talk p0=off\r\n";
                }

                m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_MESG, PeerType.Parent, accountInfo.sipTargetServiceDomain,
                        contentType, null, content, content.Length, 2);
            }
        }

        /// <summary>
        /// Sends "c=stop-alarm" only while m_alarming is true, as last set from an "info" message.
        /// It does not clear the flag itself.
        /// </summary>
        public void StopAlarm()
        {
            SipAccountInfo accountInfo = m_sipConnection.GetAccountInfo();

            if (m_alarming)
            {
                string contentType = "text/plain";
                string content = "c=stop-alarm\r\n";

                m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_MESG, PeerType.Parent, accountInfo.sipTargetServiceDomain,
                        contentType, null, content, content.Length, 2);
            }
        }

        /// <summary>
        /// Any Uninitialize exception is ignored, and the finally block still stops the sender and
        /// timer and disposes the connection. Unlike Disconnect, it neither unregisters nor removes
        /// the SIP port mapping.
        /// </summary>
        public void Dispose()
        {
            if (m_sipConnection != null)
            {
                // 解錠・オプションの定期送信スレッドを止めてから切断する
                m_sendingUnlock = false;
                m_sendingOption = false;
                if (m_sendUnlockThread != null)
                {
                    // Join returns once the worker sees the cleared flag at its next 1 ms check,
                    // or after a periodic send already in progress completes.
                    m_sendUnlockThread.Join();
                }
                if (m_sendOptionThread != null)
                {
                    m_sendOptionThread.Join();
                }
                try
                {
                    m_sipConnection.Uninitialize();
                }
                catch (Exception)
                {
                }
                finally
                {
                    m_sender.StopMsgInfoThread();
                    m_sipStateCheckTimer.StopTimerThread();

                    m_sipConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Called with the new state. Online right after Offline, judged by the status saved in
        /// m_sipConnectionInfo_pre by the last UpdateConnectionInfo, sends a status request to the
        /// parent. Getcall sends a provisional reply, and Disconnected resets the talk and video
        /// flags and frees the media port mappings.
        /// </summary>
        public void SipConnectionStatusChangedEventHandler(PeerType peerType, SipConnectionStatus sipConnectionStatus, SipSessionDirection sipSessionDirection, bool sipInfoTalkStatusReceived)
        {
            SipAccountInfo accountInfo;
            string contentType, content;
            SipSessionInfo sessionInfo;
            int a_ip_port, v_ip_port;

            switch (sipConnectionStatus)
            {
                case SipConnectionStatus.Online:
                    if (m_sipConnectionInfo_pre.sipConnectionStatus == SipConnectionStatus.Offline)
                    {
                        accountInfo = m_sipConnection.GetAccountInfo();

                        contentType = "text/plain";
                        // A single MESSAGE lists several requested items.
                        // SipMessageReceivedEventHandler reads the alarm, name, ele-lock and
                        // option parameters of incoming "info" messages.
                        content = "c=req p0=alarm p1=name p2=door2-set p3=door2-video p4=mac p5=alarm-autostop\r\n";

                        m_sender.SendByThread(m_sipConnection, MesgInfoSender.METHOD_MESG, PeerType.Parent, accountInfo.sipTargetServiceDomain,
                            contentType, null, content, content.Length, 2);
                    }
                    break;

                case SipConnectionStatus.Getcall:
                    switch (peerType)
                    {
                        case PeerType.Child1:
                        case PeerType.Child2:
                            // For an incoming child call, the provisional reply offers send-only
                            // video and leaves audio status at -1; BeginTalk later switches audio
                            // to send-and-receive. Ports follow Monitor's scheme, but traversal is
                            // judged against the peer's offered audio address.
                            sessionInfo = m_sipConnection.GetPeerSessionInfo();

                            string a_ip_addr = "";
                            string v_ip_addr = "";

                            long ipLong = System.Net.IPAddress.Parse(m_selfIpAddress).Address;
                            int ipCode = ((int)(ipLong >> 24)) * 100;
                            if (m_natTravarsalType == NatTravarsalType.UPnP && NetworkUtil.IsNatTraversalRequired(m_selfIpAddress, m_selfSubnetMask, sessionInfo.a_ip))
                            {
                                a_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 20000 + ipCode + (m_connectionId * 10), 65535);
                                v_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 30000 + ipCode + (m_connectionId * 10), 65535);

                                int result = m_audioUPnPClient.AddPortMapping(m_selfIpAddress, UPNP_MULTICAST_ADDRESS, a_ip_port, ref a_ip_addr);
                                if (result != 0 || a_ip_addr == null)
                                {
                                    a_ip_addr = m_selfIpAddress;
                                }

                                result = m_videoUPnPClient.AddPortMapping(m_selfIpAddress, UPNP_MULTICAST_ADDRESS, v_ip_port, ref v_ip_addr);
                                if (result != 0 || v_ip_addr == null)
                                {
                                    v_ip_addr = m_selfIpAddress;
                                }
                            }
                            else if (m_natTravarsalType == NatTravarsalType.FixedPort)
                            {
                                a_ip_addr = m_fixedExternalIP;
                                v_ip_addr = m_fixedExternalIP;
                                a_ip_port = m_fixedExternalAudioPort;
                                v_ip_port = m_fixedExternalVideoPort;
                            }
                            else
                            {
                                //  Setting
                                a_ip_addr = m_selfIpAddress;
                                v_ip_addr = m_selfIpAddress;
                                a_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 20000 + ipCode + (m_connectionId * 10), 65535);
                                v_ip_port = NetworkUtil.GetFreePort(m_selfIpAddress, 30000 + ipCode + (m_connectionId * 10), 65535);
                            }

                            SipSessionInfo sessionInfo2 = new SipSessionInfo();
                            sessionInfo2.a_media_type = new int[2];
                            sessionInfo2.a_media_type[0] = 0;
                            sessionInfo2.a_media_type[1] = -1;

                            sessionInfo2.v_media_type = new int[2];
                            sessionInfo2.v_media_type[0] = 98;
                            sessionInfo2.v_media_type[1] = -1;

                            sessionInfo2.a_ip = a_ip_addr;
                            sessionInfo2.v_ip = v_ip_addr;
                            sessionInfo2.a_port = a_ip_port;
                            sessionInfo2.v_port = v_ip_port;
                            sessionInfo2.a_status = -1;
                            sessionInfo2.v_status = (int)MediaStatus.SendOnly;

                            // Reply18x gets different flags per peer: a child gets (true, true)
                            // with the media offer built above, and the parent gets (false, true)
                            // with an empty session info.
                            m_sipConnection.Reply18x(true, true, sessionInfo2);

                            break;

                        case PeerType.Parent:
                            m_sipConnection.Reply18x(false, true, new SipSessionInfo());
                            break;
                    }
                    break;

                case SipConnectionStatus.Trying:
                case SipConnectionStatus.Ringing:
                    switch (peerType)
                    {
                        case PeerType.Parent:
                            break;
                        default:
                            return;
                    }
                    break;

                case SipConnectionStatus.Connected:
                    switch (peerType)
                    {
                        case PeerType.Parent:
                            break;

                        case PeerType.Child1:
                        case PeerType.Child2:
                            switch (sipSessionDirection)
                            {
                                case SipSessionDirection.Incoming:
                                    break;
                                case SipSessionDirection.Outgoing:
                                    if (sipInfoTalkStatusReceived)
                                    {
                                        break;
                                    }
                                    return;
                                default:
                                    return;
                            }
                            break;
                        default:
                            return;
                    }
                    break;

                case SipConnectionStatus.Disconnected:
                    {
                        // Clears per-call state so the next call waits for a fresh talk INFO and
                        // video. The audio and video mappings made during the call are removed,
                        // while the SIP mapping from Connect stays until Disconnect.
                        m_sipConnectionInfo.sipInfoTalkStatusReceived = false;
                        VideoRtpPacketReceived = false;

                        if (m_audioUPnPClient.getOpenPort() != -1)
                        {
                            m_audioUPnPClient.DeletePortMapping(m_audioUPnPClient.getOpenPort());
                        }
                        if (m_videoUPnPClient.getOpenPort() != -1)
                        {
                            m_videoUPnPClient.DeletePortMapping(m_videoUPnPClient.getOpenPort());
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only a "talk" command changes state. The flag it sets stops Monitor from resetting its
        /// timer and BeginTalk from sending "c=talk", and it stays set until Disconnected.
        /// </summary>
        public void SipInfoReceivedEventHandler(string content)
        {
            CLine cLine = CLine.Parse(content);

            if ("talk" == cLine.c)
            {
                m_sipConnectionInfo.sipInfoTalkStatusReceived = true;
            }
        }

        /// <summary>
        /// Parses the body into a command and its parameters. For "c=info", each parameter with a
        /// non-empty value list is matched on its first value; "c=re-call" resets the get-call
        /// timer; any other command is ignored.
        /// </summary>
        public void SipMessageReceivedEventHandler(string content)
        {
            CLine cLine = CLine.Parse(content);

            if ("info" == cLine.c)
            {
                for (int i = 0; i < cLine.p.Length; i++)
                {
                    if (cLine.p[i].v == null || cLine.p[i].v.Length == 0)
                    {
                        continue;
                    }

                    int vCount = cLine.p[i].v.Length;

                    // The alarm is on if any value at index 2, 4, 6, 8 or 10 reads "on" once
                    // quotes are stripped, and missing indexes are skipped. Example: values alarm,
                    // a, "on" give a count of 3, so index 2 is checked and the alarm is on. A
                    // later alarm parameter in the same message overwrites the result.
                    if ("alarm" == cLine.p[i].v[0])
                    {
                        bool alarmStatus = false;
                        if (vCount > 2 && "on" == cLine.p[i].v[2].Replace("\"", ""))
                        {
                            alarmStatus = true;
                        }
                        if (vCount > 4 && "on" == cLine.p[i].v[4].Replace("\"", ""))
                        {
                            alarmStatus = true;
                        }
                        if (vCount > 6 && "on" == cLine.p[i].v[6].Replace("\"", ""))
                        {
                            alarmStatus = true;
                        }
                        if (vCount > 8 && "on" == cLine.p[i].v[8].Replace("\"", ""))
                        {
                            alarmStatus = true;
                        }
                        if (vCount > 10 && "on" == cLine.p[i].v[10].Replace("\"", ""))
                        {
                            alarmStatus = true;
                        }
                        m_alarming = alarmStatus;
                    }
                    else if ("name" == cLine.p[i].v[0])
                    {
                        // The name at index 1, with quotes removed, replaces AdapterName.
                        if (vCount > 1)
                        {
                            m_adapterName = cLine.p[i].v[1].Replace("\"", "");
                        }
                    }
                    else if ("ele-lock" == cLine.p[i].v[0])
                    {
                        // An "off" from the peer stops the local resend thread the same way
                        // Unlock(false) does, but sends no "off" back.
                        if (vCount > 1 && "off" == cLine.p[i].v[1].Replace("\"", ""))
                        {
                            m_sendingUnlock = false;

                            if (m_sendUnlockThread != null)
                            {
                                try
                                {
                                    if (System.Threading.ThreadState.Unstarted != m_sendUnlockThread.ThreadState)
                                    {
                                        m_sendUnlockThread.Join();
                                    }
                                }
                                catch (System.Threading.ThreadStateException)
                                {
                                }
                                finally
                                {
                                    m_sendUnlockThread = null;
                                }
                            }
                        }
                    }
                    else if ("option" == cLine.p[i].v[0])
                    {
                        // Same handling, for the option resend thread.
                        if (vCount > 1 && "off" == cLine.p[i].v[1].Replace("\"", ""))
                        {
                            m_sendingOption = false;

                            if (m_sendOptionThread != null)
                            {
                                try
                                {
                                    if (System.Threading.ThreadState.Unstarted != m_sendOptionThread.ThreadState)
                                    {
                                        m_sendOptionThread.Join();
                                    }
                                }
                                catch (System.Threading.ThreadStateException)
                                {
                                }
                                finally
                                {
                                    m_sendOptionThread = null;
                                }
                            }
                        }
                    }
                }
            }
            else if ("re-call" == cLine.c)
            {
                m_sipStateCheckTimer.ResetGetCallTimer();
            }
        }
    }
}
