//###################################################################################
//
//  Stand-in for the analysis software's UDP side (the program that receives analysis
//  jobs from the post processor).
//
//  It is not part of the product and analyses nothing. It answers the messages that 003's
//  AnalysisMessageController sends, in 004's AMessageResult layout and with 004's
//  AnalysisMessageData codes:
//    2001 -> 2002 (current mode), 2003 -> 2004 + 2006 (mode is now remote "1"),
//    3001 -> 3002 + one 3004 per protocol "name,yyyy-MM-dd HH:mm:ss",
//    4001 "path,protocol" -> 4002 + 4004 StartedAnalysis + 4004 FinishedAnalysis,
//    or 4002 ERROR for a protocol it does not know.
//
//  Usage: AnalysisSoftware.exe <port> [<protocol name> | <file with one name per line>]...
//  It listens on 127.0.0.1:<port> and prints every message it receives and sends.
//
//###################################################################################
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Welbetor.LS.CVPP.CVPPModel;

namespace AnalysisSoftware
{
    class Program
    {
        // 解析ソフトの割り当てモード（"1" = リモート）
        static string mode = "0";

        static List<string> protocols = new List<string>();

        static string protocolDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        static UdpClient udp;

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: AnalysisSoftware.exe <port> [<protocol name> | <protocol file>]...");
                return 1;
            }

            foreach (var arg in args.Skip(1))
            {
                if (File.Exists(arg))
                    protocols.AddRange(File.ReadAllLines(arg).Select(x => x.Trim()).Where(x => x != ""));
                else
                    protocols.Add(arg);
            }

            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(args[0])));
            Console.WriteLine($"Listening on {udp.Client.LocalEndPoint} with protocols: {string.Join(", ", protocols)}");

            while (true)
            {
                IPEndPoint sender = null;
                string text = Encoding.UTF8.GetString(udp.Receive(ref sender));
                Console.WriteLine("Received: " + text);
                try
                {
                    Answer(new AMessageResult(text, null), sender);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Ignored: " + e.Message);
                }
            }
        }

        static void Answer(AMessageResult request, IPEndPoint sender)
        {
            switch (request.MessageNumber)
            {
                case 2001:
                    Send(sender, request, 2002, AnalysisMessageData.NormalEnd, 0, 0, mode);
                    break;
                case 2003:
                    mode = "1";
                    Send(sender, request, 2004, AnalysisMessageData.NormalEnd, 0, 0);
                    Send(sender, request, 2006, AnalysisMessageData.NormalEnd, 1, 1, mode);
                    break;
                case 3001:
                    Send(sender, request, 3002, AnalysisMessageData.NormalEnd, 0, 0);
                    // プロトコルが無い場合は連番 0 の通知を1件だけ返す
                    if (protocols.Count == 0)
                        Send(sender, request, 3004, AnalysisMessageData.NormalEnd, 0, 0);
                    for (int i = 0; i < protocols.Count; i++)
                        Send(sender, request, 3004, AnalysisMessageData.NormalEnd, i + 1, protocols.Count, protocols[i], protocolDate);
                    break;
                case 4001:
                    string path = request.IncidentValues.Length > 0 ? request.IncidentValues[0] : "";
                    string protocol = request.IncidentValues.Length > 1 ? request.IncidentValues[1] : "";
                    if (!protocols.Contains(protocol))
                    {
                        Send(sender, request, 4002, AnalysisMessageData.ERROR, 0, 0);
                        break;
                    }
                    Send(sender, request, 4002, AnalysisMessageData.NormalEnd, 0, 0);
                    Send(sender, request, 4004, AnalysisMessageData.StartedAnalysis, 1, 1, path, protocol);
                    Send(sender, request, 4004, AnalysisMessageData.FinishedAnalysis, 1, 1, path, protocol);
                    break;
                default:
                    Console.WriteLine("Not answered: " + request.MessageNumber);
                    break;
            }
        }

        static void Send(IPEndPoint to, AMessageResult request, int messageNumber, AnalysisMessageData data, int seqNo, int seqCount, params string[] values)
        {
            string text = new AnalysisMessageBase
            {
                MessageNumber = messageNumber,
                Serial = request.Serial,
                Sender = MessageCommunicator.A,
                Receiver = MessageCommunicator.MP,
                LogonUser = request.LogonUser,
                SequenceNumber = seqNo,
                SequenceCount = seqCount,
                Data = (int)data,
                IncidentValues = values,
            }.ToString();
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            udp.Send(bytes, bytes.Length, to);
            Console.WriteLine("Sent: " + text);
        }
    }
}
