/*
 * Wraps a native SIP connection object that lives in unmanaged memory: the constructor allocates
 * and constructs it, and Dispose or the finalizer destructs and frees it. Instance methods forward
 * to that object and turn a nonzero native result into a SipConnectionException. Static handlers
 * copy native callback text into managed strings and raise static events shared by all instances,
 * so subscribers tell connections apart by connectionId. Two static helpers write account and
 * session settings into native structs at fixed byte offsets, as null-padded fixed-width UTF-16
 * fields plus int fields.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using UINT = System.UInt32;
using IntPtr = System.IntPtr;

namespace PCApp.Connections
{
    public class _SipConnection : IDisposable
    {
        /// <summary>
        /// Owned by this instance: it is set from Construct in the constructor and released only
        /// through Dispose, which calls Destruct before freeing the block.
        /// </summary>
        private unsafe SipConnection* m_pSipConnection;
        private SipAccountInfo m_sipAccountInfo;
 
        /// <summary>
        /// These are static fields, so any delegate assigned here stays reachable for the whole
        /// process rather than for the life of one instance.
        /// </summary>
        private static ConnectionStatusCallBackHandler s_pConnectionStatusCallBackHandler = null;
        private static ConnectionEventsCallBackHandler s_pConnectionEventsCallBackHandler = null;
        private static SipCallBackHandler s_pSipInfoCallBackHandler = null;
        private static SipCallBackHandler s_pSipMessageCallBackHandler = null;

        public delegate void ConnectionStatusCallBackHandler(int connectionId, UINT status, UINT w, int l);
        public delegate void ConnectionEventsCallBackHandler(int connectionId, UINT status, UINT w, int l);

        public unsafe delegate void SipCallBackHandler(int connectionId, sbyte* content, int contentLen); //为避免关键字冲突，写为sbyte

        //Delegate defining the Event/handler method pair
        public delegate void ConnectionStatusEventHandler(int connectionId, UINT status, UINT wParam, int lParam);
        public delegate void ConnectionEventsEventHandler(int connectionId, UINT status, UINT wParam, int lParam);
        public delegate void SipEventHandler(int connectionId, string content);

        /// <summary>
        /// The events are static, so one subscription receives notifications for every connection,
        /// and connectionId identifies the source.
        /// </summary>
        public static event ConnectionStatusEventHandler ConnectionStatusChanged;
        public static event ConnectionEventsEventHandler ConnectionEventsChanged;
        public unsafe static event SipEventHandler SipInfoReceived;
        public unsafe static event SipEventHandler SipMessageReceived;

        public unsafe _SipConnection()
        {
            this.m_pSipConnection = null;

            // A fixed 5992-byte block is reserved for the native object, and Construct initialises
            // it in place and returns the pointer kept in the field.
            SipConnection* memory = (SipConnection*)Marshal.AllocHGlobal(5992).ToPointer();
            try
            {
                m_pSipConnection = (null != memory) ? memory->Construct() : null;
            }
            catch
            {
                // If Construct throws, the block is freed here because no field owns it yet, and
                // the exception is rethrown unchanged.
                Marshal.FreeHGlobal((IntPtr)memory);
                throw;
            }
        }

        ~_SipConnection()
        {
            // Passing false leaves the field as it is, but the native object is still destructed
            // and freed unless Dispose() already ran and suppressed finalization.
            Dispose(false);
        }

        public unsafe void Initialize(SipAccountInfo accountInfo, int connectionId)
        {
            m_sipAccountInfo = accountInfo;
            if (null == s_pConnectionStatusCallBackHandler)
            {
                s_pConnectionStatusCallBackHandler = new ConnectionStatusCallBackHandler(ReceiveConnectionStatusCallbackHandler);
                s_pConnectionEventsCallBackHandler = new ConnectionEventsCallBackHandler(ReceiveConnectionEventsCallbackHandler);
                s_pSipInfoCallBackHandler = new SipCallBackHandler(ReceiveSipInfoCallbackHandler);
                s_pSipMessageCallBackHandler = new SipCallBackHandler(ReceiveSipMesgCallbackHandler);
            }
            sip_account_info_t unmanaged;
            ManagedToUnmanaged(accountInfo, &unmanaged);
            int result = m_pSipConnection->Initialize(&unmanaged, connectionId,
                Marshal.GetFunctionPointerForDelegate(s_pConnectionStatusCallBackHandler),
                Marshal.GetFunctionPointerForDelegate(s_pConnectionEventsCallBackHandler),
                Marshal.GetFunctionPointerForDelegate(s_pSipInfoCallBackHandler),
                Marshal.GetFunctionPointerForDelegate(s_pSipMessageCallBackHandler));
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
        }

        public unsafe void Call(int expire, string domain, bool flag, SipSessionInfo sessionInfo)
        {
            session_info_t_w unmanaged;
            ManagedToUnmanaged(sessionInfo, &unmanaged);
            int result;
            fixed (char* pDomain = domain)
            {
                result = m_pSipConnection->Call(expire, pDomain, flag ? 1 : 0, &unmanaged);
            }
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
        }

        public unsafe void Pickup(SipSessionInfo sessionInfo)
        {
            session_info_t_w unmanaged;
            ManagedToUnmanaged(sessionInfo, &unmanaged);
            int result = m_pSipConnection->Pickup(&unmanaged);
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
        }

        public unsafe void Reply18x(bool earlyMedia, bool withSdp, SipSessionInfo sessionInfo)
        {
            session_info_t_w unmanaged;
            ManagedToUnmanaged(sessionInfo, &unmanaged);
            int result = m_pSipConnection->Reply18x(earlyMedia ? 1 : 0, withSdp ? 1 : 0, &unmanaged);
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
        }

        public unsafe void Reply200ForReInvite(SipSessionInfo sessionInfo)
        {
            session_info_t_w unmanaged;
            ManagedToUnmanaged(sessionInfo, &unmanaged);
            int result = m_pSipConnection->Reply200ForReInvite(&unmanaged);
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
        }

        public unsafe SipSessionInfo GetPeerSessionInfo()
        {
            session_info_t_w unmanaged;
            int result = m_pSipConnection->GetPeerSessionInfo(&unmanaged);
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
            return UnmanagedToManaged(&unmanaged);
        }

        public unsafe SipSessionInfo GetSelfSessionInfo()
        {
            session_info_t_w unmanaged;
            int result = m_pSipConnection->GetSelfSessionInfo(&unmanaged);
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
            return UnmanagedToManaged(&unmanaged);
        }

        /// <summary>
        /// MESSAGE/INFO の本文は UTF-8 で送る(受信側の MESSAGE コールバックと同じ符号化)。
        /// </summary>
        public void SendMesg(int peerNumber, string domain, string contentType, string contentEncoding, string content, int contentLength, int onDialogFlag)
        {
            byte[] contentByte = Encoding.UTF8.GetBytes(content);
            SendMesg(peerNumber, domain, contentType, contentEncoding, contentByte, contentByte.Length, onDialogFlag);
        }

        public unsafe void SendMesg(int peerNumber, string domain, string contentType, string contentEncoding, byte[] content, int contentLength, int onDialogFlag)
        {
            int result;
            fixed (char* pDomain = domain, pType = contentType, pEncoding = contentEncoding)
            fixed (byte* pContent = content)
            {
                result = m_pSipConnection->SendMesg(peerNumber, pDomain, pType, pEncoding, pContent, contentLength, onDialogFlag);
            }
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
        }

        public void SendInfo(int peerNumber, string domain, string contentType, string contentEncoding, string content, int contentLength, int onDialogFlag)
        {
            byte[] contentByte = Encoding.UTF8.GetBytes(content);
            SendInfo(peerNumber, domain, contentType, contentEncoding, contentByte, contentByte.Length, onDialogFlag);
        }

        public unsafe void SendInfo(int peerNumber, string domain, string contentType, string contentEncoding, byte[] content, int contentLength, int onDialogFlag)
        {
            int result;
            fixed (char* pDomain = domain, pType = contentType, pEncoding = contentEncoding)
            fixed (byte* pContent = content)
            {
                result = m_pSipConnection->SendInfo(peerNumber, pDomain, pType, pEncoding, pContent, contentLength, onDialogFlag);
            }
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
        }

        public unsafe void Uninitialize()
        {
            int result = m_pSipConnection->Uninitialize();
            if(0 != result)
            {
                 // Zero is the only success value, and any other native code becomes an exception
                 // carrying that code.
                 throw new SipConnectionException(result);
            } 
        }


        public unsafe void Register(SipRegisterParam onoff)
        {
            // Uses the same convention as Uninitialize: a nonzero result throws.
            int result = m_pSipConnection->Register((int)onoff, 0);
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
        }

        public unsafe void Hangup()
        {
            int result = m_pSipConnection->HangUp(0);
            if(0 != result)
            {
                throw new SipConnectionException(result);
            }
        }


        public unsafe SipConnectionStatus GetConnectionStatus()
        {
            // The native int is cast directly, so a value with no matching SipConnectionStatus
            // member still comes back as that number.
            return (SipConnectionStatus)m_pSipConnection->GetConnectionStatus();
        }

        public unsafe int GetConnectionStatusWPARAM()
        {
            return m_pSipConnection->GetConnectionStatusWPARAM();
        }

        public unsafe int GetConnectionStatusLPARAM()
        {
            return m_pSipConnection->GetConnectionStatusLPARAM();
        }        

        public unsafe SipSessionDirection GetSessionDirection()
        {
            return (SipSessionDirection)m_pSipConnection->GetSessionDirection();
        }

        public unsafe int GetConnectionId()
        {
            return m_pSipConnection->GetConnectionId();
        }

        public unsafe int GetPeerNumber()
        {
            return m_pSipConnection->GetPeerNumber();
        }

        public SipAccountInfo GetAccountInfo()
        {
            // Returns the managed copy stored in the field, without querying the native object.
            return m_sipAccountInfo;
        }

        ///////////////////////////////////////////////////////////////////////////////////以下定义实际的回调函数（静态的）////////////////////
        private static void ReceiveConnectionStatusCallbackHandler(int connectionId, UINT status, UINT wParam, int lParam)
        {
            // The null check stops a NullReferenceException when no handler is subscribed, and the
            // notification is then dropped.
            if(null != ConnectionStatusChanged)
            {
                ConnectionStatusChanged(connectionId, status, wParam, lParam);
            }            
        }

        private static void ReceiveConnectionEventsCallbackHandler(int connectionId, UINT status, UINT wParam, int lParam)
        {
            if(null != ConnectionEventsChanged)
            {
                ConnectionEventsChanged(connectionId, status, wParam, lParam);
            }
        }

        /// <summary>
        /// The String(sbyte*, int, int) constructor decodes contentLen bytes with the system's
        /// default ANSI code page, so INFO bodies are decoded differently from MESSAGE bodies,
        /// which are read as UTF-8.
        /// </summary>
        private static unsafe void ReceiveSipInfoCallbackHandler(int connectionId, sbyte* content, int contentLen)
        {
            //此回调函数不能存储content的地址，在回调结束后，content对应的内存会被释放         

            string contentstr = new string(content, 0, contentLen);
            if(null != SipInfoReceived)
            {
                SipInfoReceived(connectionId, contentstr);
            }
        }

        private static unsafe void ReceiveSipMesgCallbackHandler(int connectionId, sbyte* content, int contentLen)
        {
            UTF8Encoding utf8 = new UTF8Encoding();            
            byte[] MsgData = new byte[contentLen];
            // The bytes are copied into a managed array before decoding, so the resulting string
            // does not depend on the native buffer after the callback returns, and a contentLen of
            // 0 yields an empty string.
            Marshal.Copy((IntPtr)content, MsgData, 0, contentLen);                
            string contentstr = utf8.GetString(MsgData);
            if(null != SipMessageReceived)
            {
                SipMessageReceived(connectionId, contentstr);
            }
        }

        /// <summary>
        /// Copies at most count UTF-16 units and stops at the first null, then fills the rest of
        /// the count with nulls. For count 5 and source "ab", the destination gets a, b and three
        /// nulls, and nothing past count is written. A null source (a null string) gives an empty slot.
        /// </summary>
        private static unsafe void CopyWideString(char* destination, char* source, int count)
        {
            int i = 0;
            for (; i < count && null != source && '\0' != source[i]; ++i)
            {
                destination[i] = source[i];
            }
            for (; i < count; ++i)
            {
                destination[i] = '\0';
            }
        }
        
        /// <summary>
        /// Each string is first copied to a temporary null-terminated UTF-16 buffer, then into its
        /// slot of at most 255 characters, and then the buffer is freed. The ints are written
        /// afterwards into the gaps between string slots, for example the server port at 2048,
        /// right after the server string that starts at 1536.
        /// </summary>
        private static unsafe void ManagedToUnmanaged(SipAccountInfo managed, sip_account_info_t * unmanaged)
        {
            IntPtr p_sipUri = Marshal.StringToHGlobalUni(managed.sipUri);
            IntPtr p_sipUser = Marshal.StringToHGlobalUni(managed.sipUser);
            IntPtr p_sipPass = Marshal.StringToHGlobalUni(managed.sipPass);
            IntPtr p_sipServer = Marshal.StringToHGlobalUni(managed.sipServer);
            IntPtr p_sipUaIp = Marshal.StringToHGlobalUni(managed.sipUaIp);
            IntPtr p_sipExternalNatIp = Marshal.StringToHGlobalUni(managed.sipExternalNatIp);

            CopyWideString((char*)unmanaged, (char*)p_sipUri.ToPointer(), 255);
            CopyWideString((char*)((byte*)unmanaged + 512), (char*)p_sipUser.ToPointer(), 255);
            CopyWideString((char*)((byte*)unmanaged + 1024), (char*)p_sipPass.ToPointer(), 255);
            CopyWideString((char*)((byte*)unmanaged + 1536), (char*)p_sipServer.ToPointer(), 255);
            // The UA IP starts at 2052, four bytes after the server port. The NAT IP at 2572
            // follows the UA port and expiry ints at 2564 and 2568.
            CopyWideString((char*)((byte*)unmanaged + 2052), (char*)p_sipUaIp.ToPointer(), 255);            
            CopyWideString((char*)((byte*)unmanaged + 2572), (char*)p_sipExternalNatIp.ToPointer(), 255);
					
            Marshal.FreeHGlobal(p_sipUri);
            Marshal.FreeHGlobal(p_sipUser);
            Marshal.FreeHGlobal(p_sipPass);
            Marshal.FreeHGlobal(p_sipServer);
            Marshal.FreeHGlobal(p_sipUaIp);
            Marshal.FreeHGlobal(p_sipExternalNatIp);            


            *(int*)((byte*)unmanaged + 2048) = managed.sipServerPort;
            *(int*)((byte*)unmanaged + 2564) = managed.sipUaPort;
            *(int*)((byte*)unmanaged + 2568) = managed.sipExpires;
            *(int*)((byte*)unmanaged + 3084) = managed.sipExternalNatPort;
        }

        /// <summary>
        /// Unlike the account version, null strings are skipped and leave the destination bytes as
        /// they were, and the IP fields are limited to 127 characters.
        /// </summary>
        private static unsafe void ManagedToUnmanaged(SipSessionInfo managed, session_info_t_w* unmanaged)
        {
            if (null != managed.sip_uri)
            {
                IntPtr p_sip_uri = Marshal.StringToHGlobalUni(managed.sip_uri);                
                CopyWideString((char*)unmanaged, (char*)p_sip_uri.ToPointer(), 255);                
                Marshal.FreeHGlobal(p_sip_uri);
            }
            if(null != managed.a_ip)
            {
                IntPtr p_audio_ip_addr = Marshal.StringToHGlobalUni(managed.a_ip);
                CopyWideString((char*)((byte*)unmanaged + 512), (char*)p_audio_ip_addr.ToPointer(), 127);
                Marshal.FreeHGlobal(p_audio_ip_addr);
            }             

            if (null != managed.v_ip)
            {
                IntPtr p_video_ip_addr = Marshal.StringToHGlobalUni(managed.v_ip);
                CopyWideString((char*)((byte*)unmanaged + 856), (char*)p_video_ip_addr.ToPointer(), 127);
                Marshal.FreeHGlobal(p_video_ip_addr);
            }
            
            *(int*)((byte*)unmanaged + 768) = managed.a_port;
            *(int*)((byte*)unmanaged + 1112) = managed.v_port;
            *(int*)((byte*)unmanaged + 852) = managed.a_status;
            *(int*)((byte*)unmanaged + 1196) = managed.v_status;
            
            // The audio media-type list is 20 ints starting at 772 and ending exactly at the audio
            // status at 852. Every slot is set to -1 first, so unused entries read as -1.
            int* unmanagedAmediatype = (int*)((byte*)unmanaged + 772);
            for(int* amediatypeTemp = unmanagedAmediatype; amediatypeTemp < unmanagedAmediatype + 20; ++amediatypeTemp)
            {
                *amediatypeTemp = -1;
            }
            if (null != managed.a_media_type)
            {
                int[] a_media_type = managed.a_media_type;
                // Copies at most 20 entries: for {0, 8} the slots become 0, 8 and eighteen -1
                // values, and entries past the twentieth are dropped.
                for(int i = 0; i < a_media_type.Length && i < 20; ++i)
                {
                    *(unmanagedAmediatype + i) = a_media_type[i];
                }
            }

            // The video list mirrors the audio one, with 20 ints from 1116 up to the video status
            // at 1196.
            int* unmanagedVmediatype = (int*)((byte*)unmanaged + 1116);
            for(int* vmediatypeTemp = unmanagedVmediatype; vmediatypeTemp < unmanagedVmediatype + 20; ++vmediatypeTemp)
            {
                *vmediatypeTemp = -1;
            }
            if (null != managed.v_media_type)
            {
                int[] v_media_type = managed.v_media_type;
                for (int i = 0; i < v_media_type.Length && i < 20; ++i)
                {
                    *(unmanagedVmediatype + i) = v_media_type[i];
                }
            }            
        }
        
        /// <summary>
        /// The reverse of the session ManagedToUnmanaged: strings end at the first null, and the
        /// media-type lists take the first 16 of their 20 slots, the size SipSessionInfo marshals.
        /// </summary>
        private static unsafe SipSessionInfo UnmanagedToManaged(session_info_t_w* unmanaged)
        {
            SipSessionInfo managed = new SipSessionInfo();
            managed.sip_uri = new string((char*)unmanaged);
            managed.a_ip = new string((char*)((byte*)unmanaged + 512));
            managed.v_ip = new string((char*)((byte*)unmanaged + 856));
            managed.a_port = *(int*)((byte*)unmanaged + 768);
            managed.v_port = *(int*)((byte*)unmanaged + 1112);
            managed.a_status = *(int*)((byte*)unmanaged + 852);
            managed.v_status = *(int*)((byte*)unmanaged + 1196);
            managed.a_media_type = new int[16];
            managed.v_media_type = new int[16];
            for (int i = 0; i < 16; ++i)
            {
                managed.a_media_type[i] = *((int*)((byte*)unmanaged + 772) + i);
                managed.v_media_type[i] = *((int*)((byte*)unmanaged + 1116) + i);
            }
            return managed;
        }

        /// <summary>
        /// Both branches destruct and free the native object, but only the disposing branch resets
        /// the field, so a second Dispose call finds null and does nothing.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) 
            {
                if(null != m_pSipConnection)
                {
                    m_pSipConnection->Destruct();
                    Marshal.FreeHGlobal((IntPtr)m_pSipConnection);
                    m_pSipConnection = null;
                }   
            }
            else
            {
                //Don't directly call any managed instance inside the destructor/finalizer
                if(null != m_pSipConnection)
                {
                    m_pSipConnection->Destruct();
                    Marshal.FreeHGlobal((IntPtr)m_pSipConnection);
                }   
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization means no finalizer run follows an explicit Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
