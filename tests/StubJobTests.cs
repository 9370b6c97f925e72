/*
 * Drives MainController through ControllerFixture against two helper executables built from the
 * stubs folder. One is AnalysisSoftware, which listens on a loopback UDP port and prints every
 * message it receives. The other is CVImageCorrectionTool, which is found through a registry key
 * that the tests write. The tests check device discovery and protocol lists, the order of analysis
 * messages and triggers, request and reply matching, and correction jobs that run to completion or
 * are aborted.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using Welbetor.LS.CVPP.CVPPController;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using Welbetor.LS.ICT.AccessModel;
using Xunit;
using static CVPostProcessor.Tests.ControllerFixture;

namespace CVPostProcessor.Tests
{
	/// <summary>
	/// The correction and analysis jobs, run through the stand-ins in stubs/ (built with this project).
	/// </summary>
	public class StubJobTests
	{
		/// <summary>
		/// ICTAccessor looks under this HKLM key for the correction tool. The correction test
		/// writes the key and always deletes it again.
		/// </summary>
		private const string ToolKey = @"SOFTWARE\Welbetor\CVImageCorrectionTool";

		/// <summary>
		/// tests/bin/&lt;Configuration&gt;/net48 -> stubs/&lt;name&gt;/bin/&lt;Configuration&gt;/net48
		/// </summary>
		private static string StubFolder(string name)
		{
			// From tests/bin/Debug/net48, four ".." steps reach the repository root. The
			// configuration and framework folder names are then copied from the test's own output
			// folder, so the helper build matches it.
			var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			return Path.GetFullPath(Path.Combine(output.FullName, "..", "..", "..", "..", "stubs", name, "bin", output.Parent.Name, output.Name));
		}

		private static int FreePort()
		{
			// Binding to port 0 lets the OS choose a free loopback port. The client is disposed at
			// once, so only the port number is handed on.
			using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
			}
		}

		/// <summary>
		/// Device1 (logon user1) on loopback, its analysis software at remotePort.
		/// </summary>
		private static void AddDevice(ApplicationSetting setting, int remotePort)
		{
			// LocalPort gets a second free port, separate from the remote one the device sends to.
			var device = new AnalysisDevice() { Name = "Device1", LocalHost = "127.0.0.1", LocalPort = FreePort(), RemoteHost = "127.0.0.1", RemotePort = remotePort };
			device.LogonUserList.Add(new LogonUser() { Name = "user1" });
			setting.ConditionParameter.AnalysisDevices.DeviceList.Add(device);
		}

		/// <summary>
		/// The analysis stand-in on a free loopback port, and the lines it prints.
		/// </summary>
		private sealed class AnalysisSoftware : IDisposable
		{
			/// <summary>
			/// Chosen when the object is built and passed as the first command-line argument, ahead
			/// of the protocol names.
			/// </summary>
			public readonly int Port = FreePort();
			public readonly ConcurrentQueue<string> Output = new ConcurrentQueue<string>();
			private readonly Process process;

			public AnalysisSoftware(params string[] protocols)
			{
				var exe = Path.Combine(StubFolder("AnalysisSoftware"), "AnalysisSoftware.exe");
				process = new Process() { StartInfo = new ProcessStartInfo(exe, Port + " " + string.Join(" ", protocols)) { UseShellExecute = false, RedirectStandardOutput = true } };
				// Output arrives on a background thread, so lines go into a concurrent queue. A
				// null Data marks the end of the stream and is skipped.
				process.OutputDataReceived += (sender, e) => { if (e.Data != null) Output.Enqueue(e.Data); };
				process.Start();
				process.BeginOutputReadLine();
				// Blocks until the process prints a line starting with "Listening", so no test
				// sends before the socket is open.
				WaitFor(() => Output.Any(x => x.StartsWith("Listening")), 10000);
			}

			/// <summary>
			/// "number user [protocol]" of each message received.
			/// </summary>
			public string[] Received()
			{
				// "Received: " is 10 characters long, so Substring(10) leaves the comma-separated
				// message. Fields 0 and 4 are always kept, and field 9 when present. For example,
				// 4001,…,user1,…,ProtA gives "4001 user1 ProtA", while a message of nine fields or
				// fewer gives "2001 user1".
				return Output.Where(x => x.StartsWith("Received: ")).Select(x => x.Substring(10).Split(','))
					.Select(x => x[0] + " " + x[4] + (x.Length > 9 ? " " + x[9] : "")).ToArray();
			}

			public void Dispose()
			{
				// The helper never exits by itself, so it is killed and waited for before its
				// handle is released.
				process.Kill();
				process.WaitForExit();
				process.Dispose();
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void DeviceCheckAndProtocolsComeFromAnalysisSoftwareOrTimeOut(bool reachable)
		{
			// When unreachable, the device points at a fresh free port where nothing listens, so
			// no reply ever comes.
			using (var analysis = new AnalysisSoftware("ProtA", "ProtB"))
			using (var f = new ControllerFixture((s, root) => AddDevice(s, reachable ? analysis.Port : FreePort())))
			{
				Assert.True(f.Controller.StartAnalysisMessageControl());

				Assert.Equal(reachable, f.RefObject.ExistsAnalysisDevices());
				var protocols = (AnalysisProtocolInfo[])f.RefObject.GetAnalysisProtocols().Data;
				// Each protocol is reported once for each logon user of the device, as a
				// name-and-user pair. An unreachable device reports none.
				Assert.Equal(reachable ? new[] { "ProtA user1", "ProtB user1" } : new string[0], protocols.Select(x => x.Name + " " + x.User));
			}
		}

		[Theory]
		[InlineData("ProtB", StatusEnum.Completed)]
		[InlineData("Gone", StatusEnum.Error)]
		public void AnalysisJobSetsRemoteModeRegistersEachProtocolAndRunsAnalysisTriggers(string secondProtocol, StatusEnum expected)
		{
			// The trigger script appends its arguments to trigger.log, so each start or end
			// trigger adds one line that ends with the job's output path.
			string log = null;
			using (var analysis = new AnalysisSoftware("ProtA", "ProtB"))
			using (var f = new ControllerFixture((s, root) =>
			{
				AddDevice(s, analysis.Port);
				var script = Path.Combine(root, "trigger.sh");
				log = Path.Combine(root, "trigger.log");
				File.WriteAllText(script, "echo \"$@\" >> \"" + log + "\"\n");
				s.EventTrigger.StartAnalysisTrigger = new JobTrigger() { IsValid = true, ExecutableFilePath = "/bin/sh", Argument = script + " start <MeasurementDataPath>" };
				s.EventTrigger.EndAnalysisTrigger = new JobTrigger() { IsValid = true, ExecutableFilePath = "/bin/sh", Argument = script + " end <MeasurementDataPath>" };
			}))
			{
				// As App starts: receiver, then the protocols of every device.
				Assert.True(f.Controller.StartAnalysisMessageControl());
				// Fills ProtocolDict with the protocols the helper reports. "Gone" is then added
				// by hand under the key for Device1 and user1.
				f.Controller.GetAnalysisProtocols();
				// "Gone" was listed once but the analysis software no longer knows it.
				f.Model.AnalysisControlModel.ProtocolDict[new AnalysisSoftInfo("Device1", "user1")].Add(new AnalysisProtocolInfo("Gone", "user1", DateTime.Now));
				// Messages already received during setup are counted here, so the check below
				// looks only at the messages sent for this job.
				int collected = analysis.Received().Length;

				var parameter = PostProcessParameter.GetDefaultValue();
				parameter.MoveSetting.DestFolder = Path.Combine(f.Root, "out");
				parameter.ToAnalysisSoft = true;
				parameter.AnalysisSoftActionSetting.ProtocolList.Add(new AnalysisProtocol() { Name = "ProtA" });
				parameter.AnalysisSoftActionSetting.ProtocolList.Add(new AnalysisProtocol() { Name = secondProtocol });
				var ppp = Path.Combine(f.Root, "Analysis.ppp");
				parameter.Save(ppp);
				var input = f.CreateMeasurement(@"User1/Sched1/Plate1");
				Assert.True(f.RefObject.AddPostProcess(input, ppp).Result);
				f.Controller.StartCheckPostProcess();
				f.WaitIdle();

				var job = Job(input);
				Assert.Equal(expected, job.Status);
				// The job sends 2001 and 2003, then one 4001 for each protocol in the parameter,
				// and that includes Gone, which ends the job in Error.
				Assert.Equal(new[] { "2001 user1", "2003 user1", "4001 user1 ProtA", "4001 user1 " + secondProtocol }, analysis.Received().Skip(collected));
				// Each analysed protocol runs a start and an end trigger: two protocols give four
				// log lines, and Gone alone gives two. The lines are sorted because the triggers
				// may finish in any order, and "end" sorts before "start".
				var analysed = expected == StatusEnum.Completed ? 2 : 1;
				WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Length == 2 * analysed);
				var expectedLog = Enumerable.Repeat("end " + job.OutputPath, analysed).Concat(Enumerable.Repeat("start " + job.OutputPath, analysed));
				Assert.Equal(expectedLog, File.ReadAllLines(log).OrderBy(x => x));

				// With the receiver stopped no request can be sent, and the job fails.
				f.Controller.StopAnalysisMessageControl();
				var unsent = f.CreateMeasurement(@"User1/Sched1/Plate2");
				// StartCheckPostProcess is not called again here, because the checker started
				// above picks up this second job.
				Assert.True(f.RefObject.AddPostProcess(unsent, ppp).Result);
				f.WaitIdle();
				Assert.Equal(StatusEnum.Error, Job(unsent).Status);
			}
		}

		[Fact]
		public void QueueInformationRequestIsCompletedByItsReply()
		{
			// The test plays the device itself with a bare UDP socket. Its 10000 ms ReceiveTimeout
			// makes Receive throw if no request arrives.
			using (var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)) { Client = { ReceiveTimeout = 10000 } })
			using (var f = new ControllerFixture((s, root) => AddDevice(s, ((IPEndPoint)device.Client.LocalEndPoint).Port)))
			{
				Assert.True(f.Controller.StartAnalysisMessageControl());
				// The receiving AnalysisMessageController is held in a private field of
				// MainController, so reflection is used to reach it and call Send directly.
				var controller = (AnalysisMessageController)typeof(MainController).GetField("analysisController", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f.Controller);
				var result = controller.Send("Device1", 3005, "user1", 0);

				IPEndPoint from = null;
				// The request is parsed only to read its Serial. The reply below carries the same
				// Serial, with A as sender and MP as receiver, and message number 3006.
				var request = new AMessageResult(Encoding.UTF8.GetString(device.Receive(ref from)), null);
				var reply = Encoding.UTF8.GetBytes(new AnalysisMessageBase() { MessageNumber = 3006, Serial = request.Serial, Sender = MessageCommunicator.A, Receiver = MessageCommunicator.MP, LogonUser = "user1", Data = (int)AnalysisMessageData.NormalEnd, IncidentValues = new[] { "2" } }.ToString());
				device.Send(reply, reply.Length, from);
				// The reply completes the request before the caller waits for it.
				WaitFor(() => result.Result != null);
				result.Wait();

				Assert.True(result.Result.Result);
				// The reply's IncidentValues come back to the caller as AttachedData[0][0].
				Assert.Equal("2", result.Result.AttachedData[0][0]);
			}
		}

		[Fact]
		public void ToolThatCannotStartIsReportedAsNotStarted()
		{
			// A random .exe name in the temp folder never exists, so the tool cannot start and
			// InitializeProcessManager returns false.
			Assert.False(new ProcessManager().InitializeProcessManager(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe"), "/IPCServerMode"));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void CorrectionJobRunsThroughToolAndAbortStopsIt(bool abort)
		{
			// Marks the tool as installed and points Path at the helper's build folder. The key is
			// closed before ICTAccessor reads it.
			using (var key = Registry.LocalMachine.CreateSubKey(ToolKey))
			{
				key.SetValue("IsInstalled", 1, RegistryValueKind.DWord);
				key.SetValue("Path", StubFolder("CVImageCorrectionTool"));
			}
			try
			{
				// ICTAccessor reads the registry once, at its first use, which may have come from an
				// earlier test in this process.
				typeof(ICTAccessor).GetMethod("CheckInstall", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ICTAccessor.Instance, null);
				using (var f = new ControllerFixture())
				{
					// With the key in place, the condition parameters report image correction as
					// available.
					Assert.True(EnvironmentModel.ConditionParameter.ValidCorrectImage);
					var parameter = PostProcessParameter.GetDefaultValue();
					parameter.DoCorrectImage = true;
					parameter.MoveSetting.DestFolder = Path.Combine(f.Root, "out");
					parameter.CorrectSetting.CorrectImageMode = CorrectImageModeEnum.DarkAndShading;
					parameter.CorrectSetting.GeometricCorrectionMode = GeometricCorrectionModeEnum.Bilinear;
					parameter.CorrectSetting.ChannelRegistrationMode = ChannelRegistrationModeEnum.OpticalGroup;
					parameter.CorrectSetting.CorrectCrosstalk = true;
					var ppp = Path.Combine(f.Root, "Correct.ppp");
					parameter.Save(ppp);
					// The tool takes about 0.1 s per file.
					var input = f.CreateMeasurement(@"User1/Sched1/Plate1", abort ? 50 : 3);
					// The output folder is DestFolder plus the input's path relative to the
					// fixture root, User1/Sched1/Plate1, and job.OutputPath must equal it.
					var output = Path.Combine(f.Root, "out", "User1", "Sched1", "Plate1");
					Assert.True(f.RefObject.AddPostProcess(input, ppp).Result);

					f.Controller.StartCheckPostProcess();
					if (abort)
					{
						// AbortWorkItems is called only after at least one corrected file has
						// appeared, so the abort lands partway through the 50 files.
						WaitFor(() => Directory.Exists(output) && Directory.GetFiles(output, "*", SearchOption.AllDirectories).Length > 0);
						f.Controller.AbortWorkItems();
					}
					f.WaitIdle();

					var job = Job(input);
					var status = abort ? StatusEnum.Aborted : StatusEnum.Completed;
					// The job and its move action end with the same status: Aborted after the
					// abort, Completed otherwise.
					Assert.Equal(new[] { status, status }, new[] { job.Status, job.PostProcessActionList.MoveAction.Status });
					Assert.Equal(output, job.OutputPath);
					if (abort)
					{
						// With 50 input files, an abort must leave between 1 and 40 output files.
						Assert.InRange(Files(output).Length, 1, Files(input).Length - 10);
					}
					else
					{
						// A full run reproduces the input file list, and image2.tif is expected to
						// read "image 2".
						Assert.Equal(Files(input), Files(output));
						Assert.Equal("image 2", File.ReadAllText(Path.Combine(output, "image2.tif")));
					}
					// The worker exits the tool after each correction.
					Assert.False(ICTAccessor.Instance.RefObjectAccessor.IsAvailable);
				}
			}
			finally
			{
				// Passing false stops DeleteSubKeyTree from throwing when the key is already gone.
				Registry.LocalMachine.DeleteSubKeyTree(ToolKey, false);
			}
		}
	}
}
