// Stand-in for the native UPnP client library that UPnPc (libupnpclr) wraps: Module1's
// functions over a 392-byte UPnPClient block. AddClientPortMapping sends an SSDP M-SEARCH for
// WANIPConnection:1 by UDP to the address the caller passes (port 1900, or $PCAPP_SSDP_PORT),
// reads the device description at the LOCATION of the first answer, and calls the service's
// AddPortMapping and GetExternalIPAddress over SOAP. Multicast addresses are not sent to (no
// answer: -1), so that nothing leaves the machine. Results: 0, the UPnP error code of a SOAP
// fault (e.g. 718), or -1 when no device answers or the exchange fails.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace libupnp_clr
{
    /// <summary>The client's state, kept in the block the caller allocates.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 392)]
    public unsafe struct UPnPClient
    {
        public int MSearchTimeout;              // milliseconds
        public fixed sbyte ControlUrl[320];     // of the last device mapped to, "" before
        public fixed sbyte ServiceType[64];
    }

    public static unsafe class Module1
    {
        const int DefaultTimeout = 2000;

        public static void* @new(uint size)
        {
            return (void*)Marshal.AllocHGlobal((int)size);
        }

        public static void delete(void* p)
        {
            if (p != null) Marshal.FreeHGlobal((IntPtr)p);
        }

        public static UPnPClient* ConstructUPnPClient(UPnPClient* client)
        {
            *client = default(UPnPClient);
            client->MSearchTimeout = DefaultTimeout;
            return client;
        }

        public static void DestructUPnPClient(UPnPClient* client)
        {
            *client = default(UPnPClient);
        }

        public static int SetClientMSearchTimeout(UPnPClient* client, int msec)
        {
            if (client == null || msec <= 0) return -1;
            client->MSearchTimeout = msec;
            return 0;
        }

        public static int AddClientPortMapping(UPnPClient* client, sbyte* mcastIP, sbyte* internalIP, int internalPort,
            sbyte* externalIPBuffer, int externalPort, int externalIPBufferLength)
        {
            if (client == null || mcastIP == null || internalIP == null) return -1;
            try
            {
                string[] service = Discover(Marshal.PtrToStringAnsi((IntPtr)mcastIP), client->MSearchTimeout);
                if (service == null) return -1;
                Put(service[0], client->ControlUrl, 320);
                Put(service[1], client->ServiceType, 64);

                string internalClient = Marshal.PtrToStringAnsi((IntPtr)internalIP);
                string fault;
                Soap(service[0], service[1], "AddPortMapping",
                    "<NewRemoteHost></NewRemoteHost><NewExternalPort>" + externalPort + "</NewExternalPort>" +
                    "<NewProtocol>UDP</NewProtocol><NewInternalPort>" + internalPort + "</NewInternalPort>" +
                    "<NewInternalClient>" + System.Security.SecurityElement.Escape(internalClient) + "</NewInternalClient><NewEnabled>1</NewEnabled>" +
                    "<NewPortMappingDescription>PCApp UDP " + externalPort + "</NewPortMappingDescription>" +
                    "<NewLeaseDuration>0</NewLeaseDuration>", out fault);
                if (fault != null) return FaultCode(fault);

                XmlDocument reply = Soap(service[0], service[1], "GetExternalIPAddress", "", out fault);
                if (fault != null) return FaultCode(fault);
                string ip = Child(reply, "NewExternalIPAddress") ?? "";
                if (externalIPBuffer != null && externalIPBufferLength > 0)
                {
                    byte[] b = Encoding.ASCII.GetBytes(ip);
                    int n = Math.Min(b.Length, externalIPBufferLength - 1);
                    for (int i = 0; i < n; i++) externalIPBuffer[i] = (sbyte)b[i];
                    externalIPBuffer[n] = 0;
                }
                return 0;
            }
            catch (Exception e) when (e is SocketException || e is WebException || e is IOException || e is XmlException || e is UriFormatException || e is FormatException)
            {
                return -1;
            }
        }

        /// <summary>Deletes the UDP mapping of externalPort at the device of the last AddClientPortMapping.</summary>
        public static int DeleteClientPortMapping(UPnPClient* client, int externalPort)
        {
            if (client == null || client->ControlUrl[0] == 0) return -1;
            try
            {
                string fault;
                Soap(new string(client->ControlUrl), new string(client->ServiceType), "DeletePortMapping",
                    "<NewRemoteHost></NewRemoteHost><NewExternalPort>" + externalPort + "</NewExternalPort><NewProtocol>UDP</NewProtocol>",
                    out fault);
                return fault != null ? FaultCode(fault) : 0;
            }
            catch (Exception e) when (e is WebException || e is IOException || e is XmlException || e is UriFormatException)
            {
                return -1;
            }
        }

        const string SearchTarget = "urn:schemas-upnp-org:service:WANIPConnection:1";

        /// <summary>SSDP search; returns { controlURL, serviceType } of the first answering device, or null.</summary>
        static string[] Discover(string address, int timeout)
        {
            IPAddress to = IPAddress.Parse(address);
            byte first = to.GetAddressBytes()[0];
            // Ordinary SSDP discovery sends its search to the multicast group 239.255.255.250.
            // This stub instead returns null for any address whose first byte is 224 to 239, and
            // for any non-IPv4 address, before a socket is opened. AddClientPortMapping then
            // returns -1 at once rather than after the timeout.
            if (to.AddressFamily != AddressFamily.InterNetwork || (first >= 224 && first <= 239)) return null;
            int port = 1900;
            string env = Environment.GetEnvironmentVariable("PCAPP_SSDP_PORT");
            if (!string.IsNullOrEmpty(env)) port = int.Parse(env);

            string search = "M-SEARCH * HTTP/1.1\r\nHOST: " + address + ":" + port + "\r\nMAN: \"ssdp:discover\"\r\n" +
                "MX: " + Math.Max(1, timeout / 1000) + "\r\nST: " + SearchTarget + "\r\n\r\n";
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                byte[] msg = Encoding.ASCII.GetBytes(search);
                udp.Send(msg, msg.Length, new IPEndPoint(to, port));
                while (true)
                {
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0) return null;
                    udp.Client.ReceiveTimeout = left;
                    IPEndPoint from = null;
                    byte[] data;
                    try { data = udp.Receive(ref from); }
                    catch (SocketException e) when (e.SocketErrorCode == SocketError.TimedOut || e.SocketErrorCode == SocketError.ConnectionReset) { continue; }
                    string location = Header(Encoding.ASCII.GetString(data), "LOCATION");
                    if (location == null) continue;
                    string[] service = FindService(location);
                    if (service != null) return service;
                }
            }
        }

        static string Header(string message, string name)
        {
            string[] lines = message.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            if (lines.Length == 0 || !lines[0].StartsWith("HTTP/1.1 200", StringComparison.OrdinalIgnoreCase)) return null;
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon).Trim().Equals(name, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(colon + 1).Trim();
            }
            return null;
        }

        /// <summary>Reads the device description and finds the WANIPConnection service.</summary>
        static string[] FindService(string location)
        {
            var request = (HttpWebRequest)WebRequest.Create(location);
            request.Proxy = null;
            request.Timeout = 5000;
            var doc = new XmlDocument();
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
                doc.Load(stream);

            Uri baseUri = new Uri(location);
            string urlBase = Child(doc, "URLBase");
            if (!string.IsNullOrEmpty(urlBase)) baseUri = new Uri(urlBase);
            foreach (XmlElement service in doc.GetElementsByTagName("*"))
            {
                if (service.LocalName != "service") continue;
                string type = Child(service, "serviceType");
                string control = Child(service, "controlURL");
                if (type != null && control != null && type.StartsWith("urn:schemas-upnp-org:service:WANIPConnection:"))
                    return new[] { new Uri(baseUri, control).ToString(), type };
            }
            return null;
        }

        /// <summary>
        /// Calls a SOAP action; returns the response document, or null with the fault document's
        /// text in fault when the device answers with a SOAP fault.
        /// </summary>
        static XmlDocument Soap(string controlUrl, string serviceType, string action, string arguments, out string fault)
        {
            fault = null;
            string body = "<?xml version=\"1.0\"?>\r\n<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                "s:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><s:Body><u:" + action + " xmlns:u=\"" + serviceType + "\">" +
                arguments + "</u:" + action + "></s:Body></s:Envelope>\r\n";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            var request = (HttpWebRequest)WebRequest.Create(controlUrl);
            request.Proxy = null;
            request.Timeout = 5000;
            request.Method = "POST";
            request.ContentType = "text/xml; charset=\"utf-8\"";
            request.Headers.Add("SOAPAction", "\"" + serviceType + "#" + action + "\"");
            request.ContentLength = bytes.Length;
            using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    var doc = new XmlDocument();
                    doc.LoadXml(reader.ReadToEnd());
                    return doc;
                }
            }
            catch (WebException e) when (e.Response != null && ((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.InternalServerError)
            {
                using (var reader = new StreamReader(e.Response.GetResponseStream()))
                    fault = reader.ReadToEnd();
                return null;
            }
        }

        static int FaultCode(string fault)
        {
            var doc = new XmlDocument();
            doc.LoadXml(fault);
            int code;
            return int.TryParse(Child(doc, "errorCode"), out code) ? code : -1;
        }

        /// <summary>Text of the first descendant element with this local name, or null.</summary>
        static string Child(XmlNode node, string localName)
        {
            foreach (XmlNode n in ((node as XmlDocument)?.DocumentElement ?? node).SelectNodes(".//*[local-name()='" + localName + "']"))
                return n.InnerText.Trim();
            return null;
        }

        static void Put(string value, sbyte* buffer, int length)
        {
            byte[] b = Encoding.ASCII.GetBytes(value);
            if (b.Length >= length) throw new FormatException("too long: " + value);
            for (int i = 0; i < b.Length; i++) buffer[i] = (sbyte)b[i];
            buffer[b.Length] = 0;
        }
    }
}
