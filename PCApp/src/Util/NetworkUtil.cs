/*
 * Finds free UDP ports by trying to bind candidates, lists IP-enabled network adapters through
 * WMI, and compares two IPv4 addresses under a subnet mask. The adapter Description strings
 * returned by the list method are the keys that the address and subnet lookups match exactly. The
 * usual flow is to list adapters, pick a name, fetch its address and mask, then pass them to the
 * subnet comparison.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Management;

namespace PCApp.Util
{
    /// ---------------------------------------------------------------------------------------
    /// <summary>
    /// Class   : NetworkUtil 
    /// </summary>
    /// ---------------------------------------------------------------------------------------
    public static class NetworkUtil
    {
        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// 「GetFreePort」
        /// 
        /// UDP空きポートを取得を取得する
        /// </summary>
        /// <param name="bindIp">バインドIPアドレス</param>
        /// <param name="beginPortNumber">検索開始ポート番号</param>
        /// <param name="endPortNumber">検索終了ポート番号</param>
        /// <returns>空きポート</returns>
        /// ---------------------------------------------------------------------------------------
        public static int GetFreePort(string bindIp, int beginPortNumber, int endPortNumber) {
            // Scans from beginPortNumber up to but excluding endPortNumber and tries only even
            // numbers: with 5001 and 5004 only 5002 is probed, and when begin equals end nothing
            // is probed.
            for (int port = beginPortNumber; port < endPortNumber; port++) {
                if (port % 2 == 0 && IsPortFree(bindIp, port)) {
                    return port;
                }
            }
            // Reached when no even port in the range could be bound, including the empty-range
            // case.
            throw new Exception("Free Port is Nothing");
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// 「IsPortFree」
        /// 
        /// port 割当否チェック
        /// </summary>
        /// <param name="bindIp">バインドIPアドレス</param>
        /// <param name="portNumber">チェック対象port</param>
        /// <returns>free -> true, not free ->false</returns>
        /// ---------------------------------------------------------------------------------------
        public static bool IsPortFree(string bindIp, int portNumber) {
            // A port counts as free if an IPv4 UDP socket can actually be bound to it; the socket
            // is closed before returning, so the answer holds only for the moment of the check.
            bool isFree = false;

            Socket udp = null;
            try {
                udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                udp.Bind(new IPEndPoint(IPAddress.Parse(bindIp), portNumber));
                udp.Close();
                isFree = true;
            } catch (SocketException) {
                // Only socket errors such as an address already in use end up here; a malformed
                // bindIp makes IPAddress.Parse throw a FormatException that reaches the caller.
                isFree = false;
            } finally {
                if (udp != null) {
                    udp.Close();
                }
            }

            return isFree;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// 「GetNetworkAdapterNameList」
        ///
        /// ネットワークアダプタ名リストを取得する
        /// </summary>
        /// <returns>ネットワークアダプタ名リスト</returns>
        /// ---------------------------------------------------------------------------------------
        public static List<string> GetNetworkAdapterNameList() {
            List<string> adapterNameList = new List<string>();
            // Adapters without IP enabled are left out; each entry is the Description property, in
            // WMI enumeration order.
            string whereQuery = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled=TRUE";

            ManagementObjectSearcher ms = new ManagementObjectSearcher(whereQuery);
            ManagementObjectCollection col = ms.Get();

            foreach (ManagementObject mo in col) {
                adapterNameList.Add(mo.Properties["Description"].Value.ToString());                
            }

            return adapterNameList;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// 「GetIPAddress」
        /// 
        /// IPアドレス取得
        /// </summary>
        /// <returns>取得IPアドレス</returns>
        /// ---------------------------------------------------------------------------------------
        public static string GetIPAddress(string adapter) {
            string whereQuery = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled=TRUE";

            ManagementObjectSearcher ms = new ManagementObjectSearcher(whereQuery);
            ManagementObjectCollection col = ms.Get();

            foreach (ManagementObject mo in col) {
                // Matches the exact, case-sensitive Description, the same text
                // GetNetworkAdapterNameList returns; only the first entry of the IPAddress array
                // is used.
                if (mo.Properties["Description"].Value.ToString() == adapter) {
                    return ((string[])mo.Properties["IPAddress"].Value)[0];
                }                
            }

            // An empty string means no IP-enabled adapter has this Description.
            return "";
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// 「GetIPSubnet」
        /// 
        /// サブネットマスク取得 
        /// </summary>
        /// <returns>取得サブネットマスク</returns>
        /// ---------------------------------------------------------------------------------------
        public static string GetIPSubnet(string adapter) {
            string whereQuery = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled=TRUE";

            ManagementObjectSearcher ms = new ManagementObjectSearcher(whereQuery);
            ManagementObjectCollection col = ms.Get();

            foreach (ManagementObject mo in col) {
                if (mo.Properties["Description"].Value.ToString() == adapter) {
                    // Same lookup as GetIPAddress, but it returns the first entry of the IPSubnet
                    // array.
                    return ((string[])mo.Properties["IPSubnet"].Value)[0];
                }
            }

            return "";
        }


        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// 「IsNatTraversalRequired」
        /// 
        /// NAT超えが必要かどうかを返す
        /// </summary>
        /// <param name="selfAddr">自身のIPV4形式のアドレス</param>
        /// <param name="selfSubNetMask">自身のサブネットマスク</param>
        /// <param name="peerAddr">対向先のIPV4形式のアドレス</param>
        /// <returns>NAT超えが必要とする場合はtrue。不要の場合はfalse</returns>
        /// ---------------------------------------------------------------------------------------
        public static bool IsNatTraversalRequired(string selfAddr, string selfSubNetMask, string peerAddr) {
            // IPAddress.Address packs each IPv4 address into a long in the same byte order, so
            // masking and comparing stay consistent; the property throws for IPv6 addresses.
            long localNetwork = IPAddress.Parse(selfAddr).Address;
            long peerNetwork = IPAddress.Parse(peerAddr).Address;
            long mask = IPAddress.Parse(selfSubNetMask).Address;

            if ((localNetwork & mask) == (peerNetwork & mask)) {
                // 同一ネットワーク使用
                return false;
            } else {
                // 別ネットワーク
                return true;
            }
        }

    }
}
