using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Welbetor.LS.CVPP.CVPPController;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using Welbetor.LS.CVPP.CVPostProcessor;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using Xunit;

namespace CVPostProcessor.Tests
{
	/// <summary>
	/// MainController wired as App.Application_Startup, StartupApplication, CommandBinder and
	/// StartupIPCServer wire it, without the windows. Every path (settings, data, log, config home)
	/// lies under Root in the temp folder. The default post-process is Root/Default.ppp (copy to Root/out).
	/// </summary>
	internal sealed class ControllerFixture : IDisposable
	{
		public readonly string Root;
		public readonly ApplicationSetting Setting;
		// App's start model: the controller, model and IPC server that App builds and CommandBinder binds.
		private readonly StartupModel startup = new StartupModel();
		public ApplicationModel Model { get { return startup.ApplicationModel; } }
		public MainController Controller { get { return startup.MainController; } }
		public IPCServerManager IpcServer { get { return startup.IPCServer; } }
		public readonly CVPPRefObject RefObject;
		private readonly string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
		private readonly bool deleteRoot;

		public ControllerFixture(Action<ApplicationSetting, string> configure = null, string root = null, bool deleteRoot = true)
		{
			Root = root ?? Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			this.deleteRoot = deleteRoot;
			// Mono's ApplicationData folder (EnvironmentModel.UsersApplicationFolder).
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
			SaveParameter("Default.ppp", false);

			Setting = ApplicationSetting.GetDefaultValueApplicationSetting();
			Setting.SoftwareLogParameter.LogFolder = Path.Combine(Root, "AppLog");
			Setting.ConditionParameter.DiskMarginMB = 0;
			Setting.JobControllerParameter.DefaultPostProcessPath = Path.Combine(Root, "Default.ppp");
			configure?.Invoke(Setting, Root);

			Model.ApplicationSetting = Setting;
			foreach (AnalysisDevice device in Setting.ConditionParameter.AnalysisDevices.DeviceList)
			{
				Model.AnalysisControlModel.AnalysisDevices.Add(device);
			}
			EnvironmentModel.DataFolder = Path.Combine(Root, "Data");
			EnvironmentModel.CorrectedMeasurementDataFolder = Path.Combine(Root, "Corrected");
			var condition = Setting.ConditionParameter;
			Controller.UpdateConditionParameter(ref condition);
			EnvironmentModel.ConditionParameter = condition;
			Model.LogAccessWrapper.InitializeLogAccessWrapper(Setting.SoftwareLogParameter);
			CommandBase.Instance.LogAccessWrapper = Model.LogAccessWrapper;
			ProcessExecution.Instance.LogAccessWrapper = Model.LogAccessWrapper;

			Controller.SetModel(Model, IpcServer);
			Controller.ReadDefaultPostParameter(Setting.JobControllerParameter.DefaultPostProcessPath);

			CommandBinder.SetCommand(startup);

			// Only the WPF-bound ChangeDefaultPostProcess and ChangeSuspendMode stay unbound.
			ClassRefObject refObject = RefObject = new CVPPRefObject()
			{
				addPostProcessDefaultAction = Controller.AddPostProcess,
				addPostProcessAction = Controller.AddPostProcess,
				addPostProcessEditFileAction = Controller.AddPostProcess,
				addPostProcessExAction = Controller.AddPostProcess,
				suspendPostProcessAction = Controller.SuspendPostProcess,
				resumePostProcessPostProcessAction = Controller.ResumePostProcess,
				validateParameterAction = Controller.ValidateParameter,
				validateParameterActionEx = Controller.ValidateParameter,
				checkAnalysisDevicesFunc = Controller.ExistsAnalysisDevices,
				getAnalysisProtocolsFunc = Controller.GetAnalysisProtocols,
				getJobInformationFunc = Controller.GetJobInformation,
			};
			// CreateServer would publish it over remoting under one URI per process; the tests
			// call it in process, so it is only handed to the server manager.
			IpcServer.RefObject = refObject;
			Controller.UpdateRefObject();
		}

		internal JobController Jobs
		{
			get { return (JobController)typeof(MainController).GetField("jobController", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Controller); }
		}

		/// <summary>
		/// Writes a copy (or move) parameter file with Root/out as destination.
		/// </summary>
		public string SaveParameter(string name, bool move)
		{
			var parameter = PostProcessParameter.GetDefaultValue();
			parameter.MoveSetting.RemoveSource = move;
			parameter.MoveSetting.DestFolder = Path.Combine(Root, "out");
			var path = Path.Combine(Root, name);
			parameter.Save(path);
			return path;
		}

		/// <summary>
		/// Creates Root/in/relativePath with files, a subfolder and the measurement detail file.
		/// </summary>
		public string CreateMeasurement(string relativePath, int fileCount = 3)
		{
			var path = Path.Combine(Root, "in", relativePath);
			Directory.CreateDirectory(Path.Combine(path, "sub"));
			File.WriteAllText(Path.Combine(path, "MeasurementDetail.mrf"), "<MeasurementDetail />");
			File.WriteAllText(Path.Combine(path, "sub", "w1.tif"), "sub image");
			for (int i = 0; i < fileCount; i++)
			{
				File.WriteAllText(Path.Combine(path, "image" + i + ".tif"), "image " + i);
			}
			return path;
		}

		public static PostProcess Job(string measurementPath)
		{
			return PostProcess.Load(Path.Combine(measurementPath, PostProcess.File_Name));
		}

		public static string[] Files(string folder)
		{
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(x => x.Substring(folder.Length)).OrderBy(x => x).ToArray();
		}

		public static void WaitFor(Func<bool> condition, int timeoutMs = 30000)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out");
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Waits until no job runs and none is waiting.
		/// </summary>
		public void WaitIdle()
		{
			WaitFor(() => !Controller.GetWorkingPostProcessInfo().DoWork
				&& Controller.GetWorkList().All(x => x.Status != StatusEnum.Waiting && x.Status != StatusEnum.Working));
		}

		public void Dispose()
		{
			Controller.ExitCheckPostProcess();
			Jobs.Dispose();
			Controller.StopAnalysisMessageControl();
			IpcServer.Dispose();
			Logger.Instance.OutputFolder = null;
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
			if (deleteRoot)
			{
				Directory.Delete(Root, true);
			}
		}
	}
}
