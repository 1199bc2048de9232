/*
 * Wraps a native UPnP client: the constructor reserves a 392-byte block and constructs the client
 * in it. The port-mapping and search-timeout methods pass the stored pointer to native functions
 * and return their int results unchanged. Dispose(true) destructs and deletes the client, then
 * clears the pointer.
 */
namespace libupnp_clr {
    using System;
    using System.Runtime.InteropServices;
    
    
    public class UPnPc : IDisposable {
        unsafe private UPnPClient* m_upnp;

        unsafe public UPnPc() {
            m_upnp = null;
            UPnPClient* allocated = (UPnPClient*)Module1.@new(392u);
            UPnPClient* client;
            try {
                // If construction throws, the block is deleted here because m_upnp is only set
                // after it succeeds.
                client = allocated != null ? Module1.ConstructUPnPClient(allocated) : null;
            }
            catch {
                Module1.delete(allocated);
                throw;
            }
            m_upnp = client;
        }

        unsafe private void ReleaseClient() {
            UPnPClient* client = m_upnp;
            if (client != null) {
                Module1.DestructUPnPClient(client);
                Module1.delete(client);
            }
        }

        unsafe private void FinalizeClient() {
            UPnPClient* client = m_upnp;
            if (client != null) {
                Module1.DestructUPnPClient(client);
                Module1.delete(client);
            }
        }

        unsafe public int DeletePortMapping(int externalPort) {
            return Module1.DeleteClientPortMapping(m_upnp, externalPort);
        }

        unsafe public int AddPortMapping(string mcastIP, string internalIP, int internalPort, ref string externalIP, int externalPort, int externalIPLength) {
            IntPtr pMcastIP = Marshal.StringToHGlobalAnsi(mcastIP);
            IntPtr pInternalIP = Marshal.StringToHGlobalAnsi(internalIP);
            // The first byte is zeroed so that externalIP reads as empty if the native call writes
            // nothing.
            sbyte* pExternalIP = stackalloc sbyte[externalIPLength];
            pExternalIP[0] = 0;
            try {
                int result = Module1.AddClientPortMapping(m_upnp, (sbyte*)pMcastIP, (sbyte*)pInternalIP, internalPort, pExternalIP, externalPort, externalIPLength);
                externalIP = new string(pExternalIP);
                return result;
            }
            finally {
                // The finally block frees both ANSI copies whether the native call returns or
                // throws.
                Marshal.FreeHGlobal(pMcastIP);
                Marshal.FreeHGlobal(pInternalIP);
            }
        }

        unsafe public int SetMSearchTimeout(int msec) {
            return Module1.SetClientMSearchTimeout(m_upnp, msec);
        }

        unsafe protected virtual void Dispose(bool disposeManagedResources) {
            if (disposeManagedResources) {
                UPnPClient* client = m_upnp;
                if (client != null) {
                    Module1.DestructUPnPClient(client);
                    Module1.delete(client);
                    // Clearing the pointer makes a second Dispose call find null and do nothing.
                    m_upnp = null;
                }
            }
            else {
                // This path destructs and deletes the client the same way, but it leaves m_upnp
                // set.
                FinalizeClient();
            }
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
