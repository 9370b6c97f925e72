//###################################################################################
//
//  Stand-in for the external image correction tool (CVImageCorrectionTool.exe).
//
//  It is not part of the product and corrects no images. It does what 009's ICTAccessor
//  expects of the real tool: started with /IPCServerMode it serves 009's ICTRefObject over
//  IPC under 009's assembly GUID, prints "Success Initialized", and for ExecCorrection
//  writes the input folder's files into the output folder, printing the Progress and
//  EndJob lines that ICTAccessor parses.
//
//###################################################################################
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Welbetor.LS.ICT.AccessModel;

namespace CVImageCorrectionTool
{
    class Program
    {
        static int Main(string[] args)
        {
            if (!args.Contains("/IPCServerMode"))
            {
                Console.WriteLine(CosoleMessage_IPCMode.Failed_Initialized);
                return 1;
            }

            var server = new CorrectionServer();
            try
            {
                server.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(MessageType.Message + "," + MessageLevelEnum.Error + "," + CorrectionServer.Quote(e.Message));
                Console.WriteLine(CosoleMessage_IPCMode.Failed_Initialized);
                return 1;
            }
            Console.WriteLine(CosoleMessage_IPCMode.Success_Initialized);

            server.ExitEvent.WaitOne();
            // ExitApplication's answer has to reach the caller before the process ends
            Thread.Sleep(200);
            return 0;
        }
    }

    //-------------------------------------------------
    // ICTRefObject のサーバー側
    //-------------------------------------------------
    class CorrectionServer
    {
        // Stands for the time the correction of one file takes, so progress, pause and stop can be seen
        const int FileInterval = 100;

        // 受け付けるパラメータと値（004 の CorrectionParameter の列挙名）
        static readonly Dictionary<string, string[]> ValueSwitches = new Dictionary<string, string[]>
        {
            { "/Correct", new[] { "None", "Dark", "DarkAndShading" } },
            { "/CorrectGeometry", new[] { "None", "NearestNeighbor", "Bilinear" } },
            { "/CHReg", new[] { "None", "CompareBased", "OpticalGroup" } },
        };

        ICTRefObject refObject;
        IpcServerChannel channel;

        bool parameterSet;
        bool removeSource;
        Thread worker;
        volatile bool stop;
        ManualResetEvent running = new ManualResetEvent(true);

        public ManualResetEvent ExitEvent = new ManualResetEvent(false);

        public void Start()
        {
            refObject = new ICTRefObject
            {
                ProcessID = Process.GetCurrentProcess().Id,
                Priority = PriorityEnum.Normal,
                exitApplicationAction = ExitApplication,
                setCorrectParameterAction = SetCorrectParameter,
                execCorrectionAction = ExecCorrection,
                stopCorrectionAction = StopCorrection,
                pauseAction = Pause,
                restartAction = Restart,
                changePriorityAction = ChangePriority,
            };

            // ポート名は 009 のアセンブリ GUID（ICTRefObjectAccessor と同じ名前）
            string name = GUIDGetter.GetGUIDFromThisAssembly();
            var properties = new Hashtable { { "name", name }, { "portName", name } };
            var provider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
            channel = new IpcServerChannel(properties, provider);
            ChannelServices.RegisterChannel(channel, false);
            RemotingServices.Marshal(refObject, typeof(ICTRefObject).Name, typeof(ICTRefObject));
        }

        bool IsWorking
        {
            get { return worker != null && worker.IsAlive; }
        }

        static ResultObj Refuse(string message)
        {
            return new ResultObj { Result = false, Message = message };
        }

        ResultObj ExitApplication()
        {
            stop = true;
            running.Set();
            ExitEvent.Set();
            return ResultObj.TrueDefault;
        }

        ResultObj SetCorrectParameter(string[] args)
        {
            if (IsWorking) return Refuse("A correction is running.");

            bool remove = false;
            for (int i = 0; i < args.Length; i++)
            {
                string[] values;
                if (ValueSwitches.TryGetValue(args[i], out values))
                {
                    if (i + 1 >= args.Length || !values.Contains(args[i + 1]))
                    {
                        return Refuse("Invalid value for " + args[i] + ".");
                    }
                    i++;
                }
                else if (args[i] == "/RemoveSource")
                {
                    remove = true;
                }
                else if (args[i] != "/CorrectCrosstalk")
                {
                    return Refuse("Unknown parameter " + args[i] + ".");
                }
            }

            removeSource = remove;
            parameterSet = true;
            return ResultObj.TrueDefault;
        }

        ResultObj ExecCorrection(string inputPath, string outputPath)
        {
            if (IsWorking) return Refuse("A correction is running.");
            if (!parameterSet) return Refuse("The correction parameter is not set.");
            if (!Directory.Exists(inputPath)) return Refuse("The input folder does not exist.");

            stop = false;
            running.Set();
            refObject.WorkingJobProgressValue = 0;
            worker = new Thread(() => Correct(inputPath, outputPath)) { IsBackground = true };
            worker.Start();
            return ResultObj.TrueDefault;
        }

        void Correct(string inputPath, string outputPath)
        {
            EndJobStatusEnum status = EndJobStatusEnum.Completed;
            string message = "Correction completed.";
            try
            {
                string input = Path.GetFullPath(inputPath).TrimEnd(Path.DirectorySeparatorChar);
                string[] files = Directory.GetFiles(input, "*", SearchOption.AllDirectories);
                for (int i = 0; i < files.Length; i++)
                {
                    // Pause で止まり、Restart / StopCorrection で進む
                    running.WaitOne();
                    if (stop)
                    {
                        status = EndJobStatusEnum.Aborted;
                        message = "Correction stopped.";
                        break;
                    }

                    Thread.Sleep(FileInterval);
                    string relative = files[i].Substring(input.Length + 1);
                    string dest = Path.Combine(outputPath, relative);
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    File.Copy(files[i], dest, true);
                    if (removeSource)
                    {
                        File.Delete(files[i]);
                    }

                    decimal progress = (i + 1) * 100m / files.Length;
                    refObject.WorkingJobProgressValue = progress;
                    Console.WriteLine(MessageType.Progress + "," + progress.ToString("0") + "," + MessageLevelEnum.Information + "," + Quote(relative));
                }

                Directory.CreateDirectory(outputPath);
                if (removeSource && status == EndJobStatusEnum.Completed)
                {
                    Directory.Delete(input, true);
                }
            }
            catch (Exception e)
            {
                status = EndJobStatusEnum.Error;
                message = e.Message;
            }
            Console.WriteLine(MessageType.EndJob + "," + status + "," + Quote(message));
        }

        ResultObj StopCorrection()
        {
            if (!IsWorking) return Refuse("No correction is running.");
            stop = true;
            running.Set();
            return ResultObj.TrueDefault;
        }

        ResultObj Pause()
        {
            if (!IsWorking) return Refuse("No correction is running.");
            running.Reset();
            return ResultObj.TrueDefault;
        }

        ResultObj Restart()
        {
            running.Set();
            return ResultObj.TrueDefault;
        }

        ResultObj ChangePriority(PriorityEnum priority)
        {
            if (priority == PriorityEnum.Unknown) return Refuse("Unknown priority.");

            Process.GetCurrentProcess().PriorityClass = priority == PriorityEnum.Background ? ProcessPriorityClass.BelowNormal : ProcessPriorityClass.Normal;
            refObject.Priority = priority;
            return ResultObj.TrueDefault;
        }

        // ConsoleMessageUtil は CSV として読むので、カンマを含むメッセージは引用符で囲む
        public static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\"", "\"\"") + "\"";
        }
    }
}
