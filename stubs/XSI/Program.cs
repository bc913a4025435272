// Stand-in for XSI, the 3D host program, which can't run here. It does XSI's part of the UDP
// exchange on 127.0.0.1:11001: sends its status once, then prints the first command it receives.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

class Program
{
    static void Main()
    {
        // Give ZBtoXSI time to bind its listener before the status goes out.
        Thread.Sleep(1000);
        IPEndPoint ep = new IPEndPoint(IPAddress.Loopback, 11001);
        using (UdpClient sender = new UdpClient())
        {
            sender.Send(Encoding.ASCII.GetBytes("XSI started"), ep);
        }
        UdpClient listener = null;
        while (listener == null)
        {
            try
            {
                listener = new UdpClient(ep);
            }
            catch (SocketException)
            {
                // ZBtoXSI still holds the port while it reads the status.
                Thread.Sleep(100);
            }
        }
        Console.WriteLine("XSI listening");
        byte[] data = listener.Receive(ref ep);
        Console.WriteLine("XSI received: " + Encoding.ASCII.GetString(data));
        listener.Close();
    }
}
