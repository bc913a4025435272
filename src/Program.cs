/*
 * Sends the ASCII text "XGoZImport" as one UDP datagram to loopback port 11001, first starting XSI
 * when no process named XSI is found. The work runs on a thread started from Main. When XSI must
 * be launched, a listener is bound to port 11001 and the batch file from XsiPath.dat is run. The
 * code then waits for one datagram from XSI, pauses, and sends the command. If XsiPath.dat is
 * absent, it reports the path and waits for a key.
 */
using System;
using System.Text;
using System.Threading;

using System.IO;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;

namespace ZBtoXSI
{
    class Program
    {
        static void Main()
        { 
            // A new thread is a foreground thread by default, so the process keeps running after
            // Main returns until ZBtoXSI finishes.
            Thread t = new Thread(ZBtoXSI);
            t.Start();
        }
        static void SentCommand(string myCommand)
        {
            //xsi
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                IPAddress loopback = IPAddress.Parse("127.0.0.1");
                // Encoding.ASCII turns any non-ASCII character into '?'.
                byte[] sendbuf = Encoding.ASCII.GetBytes(myCommand);
                IPEndPoint ep = new IPEndPoint(loopback, 11001);
                // UDP gives no delivery confirmation, and no reply is awaited here.
                socket.SendTo(sendbuf, ep);
                Console.WriteLine("XGoZImport Command sent to XSI!");
            }
        }
        public static void WaitXSIStart(UdpClient listener)
        {
             //xsi
            // Receive overwrites this endpoint with the sender's address, so the value set here
            // does not filter senders.
            IPEndPoint groupEP = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 11001);
            try
            {
                Console.WriteLine("Waiting for XSI to Start...");
                Byte[] receiveBytes = listener.Receive(ref groupEP);

                string returnData = Encoding.ASCII.GetString(receiveBytes, 0, receiveBytes.Length);
                Console.WriteLine("XSI Status: " + returnData);
             }
             catch (Exception e)
             {
                 Console.WriteLine(e.ToString());
             }
             finally
             {
                // Closing in finally releases port 11001 on both the success and the error path,
                // so the caller must not reuse the listener.
                listener.Close();
             }
       
        }
        static void ZBtoXSI()
        {
             string executableLocation = Path.GetDirectoryName(
                   Assembly.GetEntryAssembly().Location);
            // Matching is by process name without extension, so any process named XSI counts as
            // running.
            Process[] pname = Process.GetProcessesByName("XSI");

            if (pname.Length > 0)
            {

                SentCommand("XGoZImport");
            
            }
            else
            {


                Console.WriteLine("XSI is not running!");
                if (File.Exists(executableLocation + "\\XsiPath.dat"))
                {
                    // Bound before XSI starts, so its first datagram to port 11001 can't be lost.
                    UdpClient listener = new UdpClient(11001);
                    using (StreamReader sr = new StreamReader(executableLocation + "\\XsiPath.dat"))
                    {
                        // Only the first line is used, as the folder holding XSI.bat; for example,
                        // D:\Tools becomes D:\Tools\XSI.bat.
                        string fullpath = sr.ReadLine();
                        string exexpath   =  fullpath +"\\XSI.bat";
                        System.Diagnostics.Process.Start(exexpath);
                    }
                    // Blocks until XSI sends its first datagram to port 11001.
                    WaitXSIStart(listener);                      
                    Thread.Sleep(1500);
                    SentCommand("XGoZImport");
                }
                else
                {
                    Console.WriteLine(executableLocation + "\\XsiPath.dat Does not Exists!!!");
                    Console.WriteLine("Press Any Key To Exit.");
                    System.Console.Beep();
                    Console.ReadKey();
                }
            }
        }



    }
}
