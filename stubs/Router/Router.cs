// Stand-in for an internet gateway device (a home router with UPnP IGD).
//   mono Router.exe --address 127.0.0.1 --ssdp-port 1900 --http-port 5431 --external-ip 127.0.0.2
// Answers SSDP M-SEARCH on address:ssdp-port with a unicast reply to the sender (LOCATION
// http://address:http-port/desc.xml), serves the device description, and answers the
// WANIPConnection:1 SOAP actions AddPortMapping (718 when the external port is mapped to another
// client), GetExternalIPAddress and DeletePortMapping (714 when there is no such mapping),
// printing each mapping change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

static class Router
{
    const string ServiceType = "urn:schemas-upnp-org:service:WANIPConnection:1";
    const string Uuid = "uuid:5a7e1f00-0000-4000-8000-0000000016d0";

    static string address = "127.0.0.1", externalIp = "127.0.0.2";
    static int ssdpPort = 1900, httpPort = 5431;

    // "UDP 5060" (protocol and external port) -> { internal client, internal port, description }
    static readonly Dictionary<string, string[]> mappings = new Dictionary<string, string[]>();

    static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--address": address = args[i + 1]; break;
                case "--ssdp-port": ssdpPort = int.Parse(args[i + 1]); break;
                case "--http-port": httpPort = int.Parse(args[i + 1]); break;
                case "--external-ip": externalIp = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        if (args.Length % 2 != 0) { Console.Error.WriteLine("usage: Router.exe [--address A] [--ssdp-port P] [--http-port P] [--external-ip A]"); return 2; }

        var udp = new UdpClient(new IPEndPoint(IPAddress.Parse(address), ssdpPort));
        var http = new HttpListener();
        http.Prefixes.Add("http://" + address + ":" + httpPort + "/");
        http.Start();
        new Thread(() => Ssdp(udp)) { IsBackground = true }.Start();
        Console.WriteLine("Router: SSDP on " + address + ":" + ssdpPort + ", HTTP on " + address + ":" + httpPort + ", external IP " + externalIp);
        while (true)
        {
            HttpListenerContext context = http.GetContext();
            try { Serve(context); }
            catch (Exception e) { Console.WriteLine("Router: " + e.Message); }
            finally { context.Response.Close(); }
        }
    }

    static void Ssdp(UdpClient udp)
    {
        while (true)
        {
            IPEndPoint from = null;
            byte[] data;
            try { data = udp.Receive(ref from); }
            catch (SocketException) { continue; }
            string[] lines = Encoding.ASCII.GetString(data).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            if (!lines[0].StartsWith("M-SEARCH", StringComparison.OrdinalIgnoreCase)) continue;
            string st = null;
            foreach (string line in lines)
                if (line.StartsWith("ST:", StringComparison.OrdinalIgnoreCase)) st = line.Substring(3).Trim();
            if (st != "ssdp:all" && st != "upnp:rootdevice" && st != ServiceType && st != Uuid
                && st != "urn:schemas-upnp-org:device:InternetGatewayDevice:1") continue;
            string reply = "HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\n" +
                "LOCATION: http://" + address + ":" + httpPort + "/desc.xml\r\n" +
                "SERVER: Linux/5 UPnP/1.0 Router/1.0\r\nST: " + st + "\r\nUSN: " + Uuid + "::" + st + "\r\n\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(reply);
            // The reply is sent at once. The MX and MAN headers are never read, so there is no
            // random delay up to MX seconds and no check for ssdp:discover.
            udp.Send(bytes, bytes.Length, from);
            Console.WriteLine("Router: M-SEARCH from " + from + " ST " + st);
        }
    }

    static void Serve(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath;
        if (request.HttpMethod == "GET" && path == "/desc.xml")
            Reply(context.Response, 200, Description());
        else if (request.HttpMethod == "POST" && path == "/ctl/IPConn")
            Control(context);
        else
            Reply(context.Response, 404, "");
    }

    static string Description()
    {
        return "<?xml version=\"1.0\"?>\r\n<root xmlns=\"urn:schemas-upnp-org:device-1-0\">" +
            "<specVersion><major>1</major><minor>0</minor></specVersion><device>" +
            "<deviceType>urn:schemas-upnp-org:device:InternetGatewayDevice:1</deviceType>" +
            "<friendlyName>Router</friendlyName><UDN>" + Uuid + "</UDN><deviceList><device>" +
            "<deviceType>urn:schemas-upnp-org:device:WANDevice:1</deviceType><deviceList><device>" +
            "<deviceType>urn:schemas-upnp-org:device:WANConnectionDevice:1</deviceType><serviceList><service>" +
            "<serviceType>" + ServiceType + "</serviceType><serviceId>urn:upnp-org:serviceId:WANIPConn1</serviceId>" +
            "<controlURL>/ctl/IPConn</controlURL><eventSubURL>/evt/IPConn</eventSubURL><SCPDURL>/WANIPCn.xml</SCPDURL>" +
            "</service></serviceList></device></deviceList></device></deviceList></device></root>\r\n";
    }

    static void Control(HttpListenerContext context)
    {
        string soapAction = (context.Request.Headers["SOAPAction"] ?? "").Trim('"', ' ');
        int hash = soapAction.IndexOf('#');
        string action = hash < 0 ? "" : soapAction.Substring(hash + 1);
        var doc = new XmlDocument();
        using (var reader = new StreamReader(context.Request.InputStream))
            doc.LoadXml(reader.ReadToEnd());

        string result;
        int error = 0;
        string key = Arg(doc, "NewProtocol") + " " + Arg(doc, "NewExternalPort");
        lock (mappings)
        {
            switch (action)
            {
                case "GetExternalIPAddress":
                    result = "<NewExternalIPAddress>" + externalIp + "</NewExternalIPAddress>";
                    break;
                case "AddPortMapping":
                {
                    string client = Arg(doc, "NewInternalClient"), internalPort = Arg(doc, "NewInternalPort");
                    int port;
                    if (client == null || internalPort == null || !int.TryParse(Arg(doc, "NewExternalPort"), out port)
                        || (Arg(doc, "NewProtocol") != "UDP" && Arg(doc, "NewProtocol") != "TCP")) { error = 402; result = null; break; }
                    string[] old;
                    if (mappings.TryGetValue(key, out old) && old[0] != client) { error = 718; result = null; break; }
                    // Mappings here never expire and are keyed only by protocol and external port.
                    // NewLeaseDuration, NewRemoteHost and NewEnabled are never read, whereas an
                    // internet gateway device removes a mapping when its lease runs out.
                    mappings[key] = new[] { client, internalPort, Arg(doc, "NewPortMappingDescription") ?? "" };
                    Console.WriteLine("Router: mapping added " + key + " -> " + client + ":" + internalPort + " (" + mappings[key][2] + ")");
                    result = "";
                    break;
                }
                case "DeletePortMapping":
                    if (!mappings.Remove(key)) { error = 714; result = null; break; }
                    Console.WriteLine("Router: mapping deleted " + key);
                    result = "";
                    break;
                default:
                    error = 401; result = null; break;
            }
        }

        const string open = "<?xml version=\"1.0\"?>\r\n<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
            "s:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><s:Body>";
        if (error != 0)
        {
            string name = error == 718 ? "ConflictInMappingEntry" : error == 714 ? "NoSuchEntryInArray" : error == 402 ? "Invalid Args" : "Invalid Action";
            Console.WriteLine("Router: " + action + " " + key + " -> error " + error + " " + name);
            Reply(context.Response, 500, open + "<s:Fault><faultcode>s:Client</faultcode><faultstring>UPnPError</faultstring><detail>" +
                "<UPnPError xmlns=\"urn:schemas-upnp-org:control-1-0\"><errorCode>" + error + "</errorCode><errorDescription>" + name +
                "</errorDescription></UPnPError></detail></s:Fault></s:Body></s:Envelope>\r\n");
            return;
        }
        Reply(context.Response, 200, open + "<u:" + action + "Response xmlns:u=\"" + ServiceType + "\">" + result +
            "</u:" + action + "Response></s:Body></s:Envelope>\r\n");
    }

    static string Arg(XmlDocument doc, string name)
    {
        XmlNode n = doc.SelectSingleNode("//*[local-name()='" + name + "']");
        return n == null ? null : n.InnerText.Trim();
    }

    static void Reply(HttpListenerResponse response, int status, string body)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        response.StatusCode = status;
        response.ContentType = "text/xml; charset=\"utf-8\"";
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
    }
}
