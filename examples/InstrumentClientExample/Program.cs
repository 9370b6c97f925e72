using System;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace InstrumentClientExample
{
    /// <summary>
    /// The instrument software's side of the IPC: hands one measurement data folder to a running
    /// CVPostProcessor and lists its jobs.
    /// Usage: InstrumentClientExample.exe dataFolder [postProcessParameter.ppp]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: InstrumentClientExample.exe dataFolder [postProcessParameter.ppp]");
                return 2;
            }

            var accessor = CVPPRefObjectAccessor.Instance;
            // Connects to the post-processor's IPC server; when that fails and the install registry
            // values name the exe, it is started and awaited for up to 30 s.
            var connect = accessor.UpdateRefObject();
            if (!connect.Result && !accessor.RunPostProcessor(30))
            {
                Console.WriteLine("CVPostProcessor is not running: " + connect.Exception.Message);
                return 1;
            }

            // Hold the worker while the instrument measures, register the data, then let it go on.
            Print("SuspendPostProcess", accessor.SuspendPostProcess());
            var added = args.Length > 1 ? accessor.AddPostProcess(args[0], args[1]) : accessor.AddPostProcess(args[0]);
            Print("AddPostProcess", added);

            var jobs = accessor.GetJobInformation();
            Print("GetJobInformation", jobs);
            if (jobs.Data is JobInformation[] list)
            {
                foreach (var job in list)
                {
                    Console.WriteLine($"  {job.RegisteredDateTime:yyyy-MM-dd HH:mm:ss} {(job.IsActive ? "active " : "waiting")} {job.SourceFolderPath}");
                }
            }

            Print("ResumePostProcess", accessor.ResumePostProcess());
            return added.Result ? 0 : 1;
        }

        static void Print(string call, ResultObj result)
        {
            Console.WriteLine(call + ": " + (result.Result ? "OK" : "NG") + " " + (result.Message ?? result.Exception?.Message));
        }
    }
}
