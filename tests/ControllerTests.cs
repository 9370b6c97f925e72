/*
 * Integration tests for the post-processing controller. Each test opens its own ControllerFixture
 * in a using block, creates measurement folders under the fixture's root and queues them through
 * RefObject.AddPostProcess. It then starts the checker with Controller.StartCheckPostProcess and
 * waits with WaitIdle before asserting. Results are read back through the static helpers Job,
 * Files and WaitFor, which the using static directive brings in. Some tests first pass the fixture
 * a lambda that edits the settings object s and may write files under root. The FileMode alias
 * picks the measurement IPC enum over System.IO's enum of the same name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using Xunit;
using static CVPostProcessor.Tests.ControllerFixture;
using FileMode = Welbetor.LS.CVPP.MeasurementIPCModel.FileMode;

namespace CVPostProcessor.Tests
{
	/// <summary>
	/// Some tests read or change static members such as EnvironmentModel.LogFolderPath,
	/// EnvironmentModel.ConditionParameter and CommandBase.Instance, so their results depend on the
	/// fixture of the running test.
	/// </summary>
	public class ControllerTests
	{
		/// <summary>
		/// Default path end to end. A folder added without a parameter gets a post-process file and
		/// Default.ppp written into it and is queued once. After the run it is copied into out
		/// under the same User/Sched/Plate tail, the source stays in place, the queue is empty and
		/// one log file ends in _Plate1.xml.
		/// </summary>
		[Fact]
		public void DefaultCopyJobIsQueuedCopiedCompletedAndLogged()
		{
			using (var f = new ControllerFixture())
			{
				var input = f.CreateMeasurement(@"User1/Sched1/Plate1");
				var added = f.RefObject.AddPostProcess(input);

				Assert.True(added.Result, added.Message);
				// The add alone, before any processing, already writes these two files into the
				// measurement folder.
				Assert.True(File.Exists(Path.Combine(input, PostProcess.File_Name)));
				Assert.True(File.Exists(Path.Combine(input, "Default.ppp")));
				Assert.Equal(input, Assert.Single(f.Controller.GetWorkList()).Path);
				Assert.Equal(1, f.RefObject.WorkJobCount);

				// The job only runs after StartCheckPostProcess; WaitIdle keeps the asserts below
				// from racing the worker.
				f.Controller.StartCheckPostProcess();
				f.WaitIdle();

				var job = Job(input);
				Assert.Equal(StatusEnum.Completed, job.Status);
				// Worked example: input root/User1/Sched1/Plate1 keeps its last three levels under
				// the default destination, giving root/out/User1/Sched1/Plate1.
				Assert.Equal(Path.Combine(f.Root, "out", "User1", "Sched1", "Plate1"), job.OutputPath);
				// The whole tree has to match, including the sub folder whose w1.tif content is
				// checked next.
				Assert.Equal(Files(input), Files(job.OutputPath));
				Assert.Equal("sub image", File.ReadAllText(Path.Combine(job.OutputPath, "sub", "w1.tif")));
				Assert.Empty(f.Controller.GetWorkList());
				Assert.Equal(0, f.RefObject.WorkJobCount);
				// Exactly one file anywhere under the log folder, named after the plate folder.
				Assert.EndsWith("_Plate1.xml", Assert.Single(Directory.GetFiles(EnvironmentModel.LogFolderPath, "*", SearchOption.AllDirectories)));
				// The status is polled because it may still change after WaitIdle returns.
				WaitFor(() => f.Model.StatusManager.Status == AppStatus.Waiting);
			}
		}

		/// <summary>
		/// Three more ways to queue work: a saved .ppp with the move flag, the obsolete
		/// action/mode/destination overload, and a CVPPParameter with only a source and a
		/// destination. The moved source disappears, and the copies land under the given
		/// destination with the same three-level tail.
		/// </summary>
		[Fact]
		public void MoveParameterFileObsoleteAndCvppCopyFormsRunThroughWorker()
		{
			using (var f = new ControllerFixture())
			{
				var moved = f.CreateMeasurement(@"User1/Sched1/Moved");
				var copied = f.CreateMeasurement(@"User1/Sched2/Copied");
				var viaParameter = f.CreateMeasurement(@"User1/Sched3/ViaParameter");
				var otherOut = Path.Combine(f.Root, "other");

				Assert.True(f.RefObject.AddPostProcess(moved, f.SaveParameter("Move.ppp", true)).Result);
				Assert.True(f.RefObject.AddPostProcess(copied, PostProcessAction.MoveFile, FileMode.Copy, otherOut, new List<string>()).Result);
				Assert.True(f.RefObject.AddPostProcess(new CVPPParameter() { SourcePath = viaParameter, DestinationPath = otherOut }).Result);
				// The listing is taken before the run because the move deletes the source folder.
				var expected = Files(moved);
				f.Controller.StartCheckPostProcess();
				f.WaitIdle();

				Assert.False(Directory.Exists(moved));
				var movedOut = Path.Combine(f.Root, "out", "User1", "Sched1", "Moved");
				Assert.Equal(expected, Files(movedOut));
				Assert.Equal(StatusEnum.Completed, Job(movedOut).Status);
				Assert.Equal("Move", Job(movedOut).PostProcessActionList.MoveAction.ActionText);

				var job = Job(copied);
				Assert.Equal(StatusEnum.Completed, job.Status);
				Assert.Equal(Path.Combine(otherOut, "User1", "Sched2", "Copied"), job.OutputPath);
				Assert.Equal(Files(copied), Files(job.OutputPath));
				// A job queued through the obsolete overload records the CVPP parameter file name
				// as its parameter path, not a .ppp file.
				Assert.Equal(EnvironmentModel.CVPPParameterFileName, job.ParameterPath);
				Assert.Equal(StatusEnum.Completed, Job(viaParameter).Status);
				// A CVPPParameter with no FileOperation set copies: the source is still listed
				// after the run, under otherOut/User1/Sched3.
				Assert.Equal(Files(viaParameter), Files(Path.Combine(otherOut, "User1", "Sched3", "ViaParameter")));
				Assert.Empty(f.Controller.GetWorkList());
			}
		}

		/// <summary>
		/// Checks how one CVPPParameter becomes the job's actions. Move becomes a CorrectMoveAction
		/// with RemoveSource, and each ImageCorrection field maps to its Correct* enum.
		/// DataRegistration fills server and user, and each protocol becomes an analysis action
		/// carrying its device, its user and the job's output path.
		/// </summary>
		[Fact]
		public void CvppParameterMapsOntoCorrectionRegistrationAndAnalysisActions()
		{
			using (var f = new ControllerFixture())
			{
				// Protocol1 is made known under Device1 and user1, which the analysis action below
				// is expected to carry.
				f.Model.AnalysisControlModel.ProtocolDict[new AnalysisSoftInfo("Device1", "user1")] =
					new List<AnalysisProtocolInfo>() { new AnalysisProtocolInfo("Protocol1", "user1", DateTime.Now) };
				var input = f.CreateMeasurement(@"User1/Sched1/Plate1");
				var parameter = new CVPPParameter()
				{
					SourcePath = input,
					DestinationPath = Path.Combine(f.Root, "dest"),
					FileOperation = FileMode.Move,
					AnalysisProtocolList = new List<string>() { "Protocol1" },
					DataRegistration = new DataRegistrationParameter("server1", "clUser"),
				};
				parameter.ImageCorrection.DarkShading = DarkShadingCorrectionMode.DarkAndShading;
				parameter.ImageCorrection.GeometricCorrection = GeometricCorrectionMode.Bilinear;
				parameter.ImageCorrection.ChannelRegistration = ChannelRegistrationMode.OpticalGroup;
				parameter.ImageCorrection.CrosstalkCorrection.IsEnabled = true;

				// No StartCheckPostProcess in this test: the mapping is already visible in the job
				// right after the add.
				Assert.True(f.RefObject.AddPostProcess(parameter).Result);

				var job = Job(input);
				// Adding from a CVPPParameter writes it into the measurement folder under
				// CVPPParameterFileName.
				Assert.True(File.Exists(Path.Combine(input, EnvironmentModel.CVPPParameterFileName)));
				Assert.Equal(Path.Combine(f.Root, "dest", "User1", "Sched1", "Plate1"), job.OutputPath);
				var move = Assert.IsType<CorrectMoveAction>(job.PostProcessActionList.MoveAction);
				Assert.True(move.RemoveSource);
				Assert.Equal(CorrectImageModeEnum.DarkAndShading, move.CorrectSetting.CorrectImageMode);
				Assert.Equal(GeometricCorrectionModeEnum.Bilinear, move.CorrectSetting.GeometricCorrectionMode);
				Assert.Equal(ChannelRegistrationModeEnum.OpticalGroup, move.CorrectSetting.ChannelRegistrationMode);
				Assert.True(move.CorrectSetting.CorrectCrosstalk);
				Assert.Equal("server1", job.PostProcessActionList.DataRegistrationAction.ServerHostName);
				Assert.Equal("clUser", job.PostProcessActionList.DataRegistrationAction.LogonUserName);
				var analysis = Assert.Single(job.PostProcessActionList.SendAnalysisActionList);
				Assert.Equal(new[] { "Protocol1", "Device1", "user1", job.OutputPath }, new[] { analysis.ProtocolName, analysis.AnalysisDeviceName, analysis.LogonUserName, analysis.MeasurementPath });
				Assert.Equal(AnalysisActionTypeEnum.Analysis, analysis.ActionType);
			}
		}

		/// <summary>
		/// Each refusal has its own message: a missing folder, a folder without
		/// MeasurementDetail.mrf, a folder already queued, and a missing .ppp file. Last comes any
		/// add made after an empty path was read as the default parameter. Only the first add stays
		/// queued.
		/// </summary>
		[Fact]
		public void AddRefusesMissingUnmeasuredOrQueuedFolderAndMissingParameters()
		{
			using (var f = new ControllerFixture())
			{
				var input = f.CreateMeasurement(@"User1/Sched1/Plate1");
				var noDetail = f.CreateMeasurement(@"User1/Sched1/Plate2");
				// Without MeasurementDetail.mrf the folder is refused as invalid measurement data.
				File.Delete(Path.Combine(noDetail, "MeasurementDetail.mrf"));
				Assert.True(f.RefObject.AddPostProcess(input).Result);

				Assert.Contains(MessageResource.Folder_Does_Not_Exist, f.RefObject.AddPostProcess(Path.Combine(f.Root, "none")).Message);
				Assert.Contains(MessageResource.Invalid_MeasurementData_Path, f.RefObject.AddPostProcess(noDetail).Message);
				Assert.Contains(MessageResource.Select_Measurement_Data_Already_Registered, f.RefObject.AddPostProcess(input).Message);
				Assert.Contains(MessageResource.Not_Exist_Post_Process_Parameter, f.RefObject.AddPostProcess(input, Path.Combine(f.Root, "none.ppp")).Message);
				// A missing parameter file is rejected, but an empty path is accepted. It leaves
				// no default parameter, which the next plain add reports.
				Assert.False(f.Controller.ReadDefaultPostParameter(Path.Combine(f.Root, "none.ppp")));
				Assert.True(f.Controller.ReadDefaultPostParameter(""));
				var refused = f.RefObject.AddPostProcess(f.CreateMeasurement(@"User1/Sched1/Plate3"));
				Assert.False(refused.Result);
				Assert.Equal(MessageResource.Non_Registration_Default_Post_Process, refused.Message);
				Assert.Single(f.Controller.GetWorkList());
			}
		}

		/// <summary>
		/// Each case breaks one rule and expects that rule's message, while all other fields stay
		/// valid so only the broken rule can be reported; "valid" expects success with a null
		/// message.
		/// </summary>
		[Theory]
		[InlineData("destination")]
		[InlineData("fileOperation")]
		[InlineData("obsoleteFileOperation")]
		[InlineData("toolNotInstalled")]
		[InlineData("crosstalk")]
		[InlineData("protocol")]
		[InlineData("server")]
		[InlineData("user")]
		[InlineData("valid")]
		public void ValidateParameterReportsFirstFailingRule(string rule)
		{
			using (var f = new ControllerFixture())
			{
				f.Model.AnalysisControlModel.ProtocolDict[new AnalysisSoftInfo("Device1", "user1")] =
					new List<AnalysisProtocolInfo>() { new AnalysisProtocolInfo("Protocol1", "user1", DateTime.Now) };
				// This is an existing file, so file.txt/sub can never be a folder, which breaks
				// the destination rule.
				File.WriteAllText(Path.Combine(f.Root, "file.txt"), "");
				// This is a static setting; only the toolNotInstalled case marks image correction
				// as unavailable.
				EnvironmentModel.ConditionParameter.ValidCorrectImage = rule != "toolNotInstalled";
				var p = new CVPPParameter()
				{
					DestinationPath = Path.Combine(f.Root, rule == "destination" ? "file.txt/sub" : "dest"),
					FileOperation = rule == "fileOperation" ? (FileMode)9 : FileMode.Copy,
					AnalysisProtocolList = new List<string>() { rule == "protocol" ? "Unknown" : "Protocol1" },
					DataRegistration = new DataRegistrationParameter(rule == "server" ? "" : "server1", rule == "user" ? "" : "clUser"),
				};
				// Crosstalk correction is on in every case. Only Dark makes that combination fail,
				// while DarkAndShading passes.
				p.ImageCorrection.DarkShading = rule == "crosstalk" ? DarkShadingCorrectionMode.Dark : DarkShadingCorrectionMode.DarkAndShading;
				p.ImageCorrection.GeometricCorrection = GeometricCorrectionMode.NearestNeighbor;
				p.ImageCorrection.CrosstalkCorrection.IsEnabled = true;

				// The obsolete overload is given only the action and the destination, and the test
				// expects File_Operation_Is_Not_Set from it.
				var result = rule == "obsoleteFileOperation"
					? f.RefObject.ValidateParameter(PostProcessAction.CorrectImage, p.DestinationPath, null)
					: f.RefObject.ValidateParameter(p);

				var expected = new Dictionary<string, string>()
				{
					{ "destination", MessageResource.Dest_Folder_Error },
					{ "fileOperation", MessageResource.File_Operation_Is_Not_Set },
					{ "obsoleteFileOperation", MessageResource.File_Operation_Is_Not_Set },
					{ "toolNotInstalled", MessageResource.Correction_Tool_Is_Not_Installed },
					{ "crosstalk", MessageResource.CorrectCrosstalk_Combination_Error },
					{ "protocol", MessageResource.Protocol_Error },
					{ "server", MessageResource.CLInvalidServerName_Error },
					{ "user", MessageResource.CLInvalidLoginUserName_Error },
					{ "valid", null },
				}[rule];
				// Result must be true exactly when no message is expected.
				Assert.Equal(expected == null, result.Result);
				Assert.Equal(expected, result.Message);
			}
		}

		/// <summary>
		/// Stop-mode suspend pauses the running job. The second job is removed from the queue
		/// during the pause, and suspends nest in a counter. After the last resume only the first
		/// job completes.
		/// </summary>
		[Fact]
		public void StopModeSuspendPausesRunningJobAndResumeFinishesQueue()
		{
			using (var f = new ControllerFixture())
			{
				var first = f.CreateMeasurement(@"User1/Sched1/PlateA", 1000);
				var second = f.CreateMeasurement(@"User1/Sched2/PlateB");
				Assert.True(f.RefObject.AddPostProcess(first).Result);
				Assert.True(f.RefObject.AddPostProcess(second).Result);

				f.Controller.StartCheckPostProcess();
				// The suspend is sent only once the worker has taken the job, so it is a running
				// job that pauses.
				WaitFor(() => f.Controller.GetWorkingPostProcessInfo().DoWork);
				Assert.True(f.RefObject.SuspendPostProcess().Result);
				WaitFor(() => f.Model.StatusManager.Status == AppStatus.Pause);

				Assert.True(f.RefObject.IsSuspend);
				Assert.Equal(1, f.Controller.GetAppStatus().SuspendCounter);
				Assert.Equal(first, f.Controller.GetWorkingPostProcessInfo().PostProcess.InputPath);
				var jobs = (JobInformation[])f.RefObject.GetJobInformation().Data;
				// Jobs are listed by the parent of their measurement folder, in queue order, and
				// only the running one is active.
				Assert.Equal(new[] { Path.GetDirectoryName(first), Path.GetDirectoryName(second) }, jobs.Select(x => x.SourceFolderPath));
				Assert.Equal(new[] { true, false }, jobs.Select(x => x.IsActive));
				// Exit is refused while a job is paused mid-run.
				Assert.False(f.Controller.TryExitPostProcess());
				// Removing the whole list drops only the waiting second job; the running one
				// stays.
				f.Controller.RemoveWorkList(f.Controller.GetWorkList());
				Assert.Equal(first, Assert.Single(f.Controller.GetWorkList()).Path);

				// A second suspend raises the counter to 2. One resume brings it to 1 and the
				// status stays Pause; only the resume that reaches 0 lets work go on.
				Assert.True(f.RefObject.SuspendPostProcess().Result);
				Assert.True(f.RefObject.ResumePostProcess().Result);
				Assert.Equal(1, f.RefObject.SuspendCounter);
				Assert.Equal(AppStatus.Pause, f.Model.StatusManager.Status);
				Assert.True(f.RefObject.ResumePostProcess().Result);
				Assert.Equal(0, f.RefObject.SuspendCounter);
				Assert.False(f.RefObject.IsSuspend);
				f.WaitIdle();

				Assert.Equal(StatusEnum.Completed, Job(first).Status);
				// The removed job never ran, so its record is still Waiting.
				Assert.Equal(StatusEnum.Waiting, Job(second).Status);
				Assert.Empty(f.Controller.GetWorkList());
			}
		}

		/// <summary>
		/// In BackgroundPriority mode a suspend does not stop work: the job completes while the
		/// status passes through Processing_Background and never Pause. Switching to Stop
		/// afterwards pauses the application, and a forced resume clears the counter.
		/// </summary>
		[Fact]
		public void BackgroundSuspendKeepsWorkingAndModeChangesActOnWorker()
		{
			var statuses = new ConcurrentQueue<AppStatus>();
			using (var f = new ControllerFixture((s, root) => s.JobControllerParameter.SuspendMode = SuspendModeEnum.BackgroundPriority))
			{
				// Statuses are gathered from the event into a thread-safe queue because
				// intermediate ones are passed before WaitIdle returns.
				f.Model.StatusManager.ChangeStatus += (before, after) => statuses.Enqueue(after.Status);
				Assert.True(f.RefObject.SuspendPostProcess().Result);
				Assert.Equal(SuspendMode.BackgroundPriority, f.RefObject.SuspendMode);
				var input = f.CreateMeasurement(@"User1/Sched1/Plate1", 20);
				Assert.True(f.RefObject.AddPostProcess(input).Result);

				f.Controller.StartCheckPostProcess();
				f.WaitIdle();

				Assert.Equal(StatusEnum.Completed, Job(input).Status);
				Assert.Contains(AppStatus.Processing_Background, statuses);
				Assert.DoesNotContain(AppStatus.Pause, statuses);

				Assert.True(f.Jobs.ChangeSuspendMode(SuspendMode.Stop));
				WaitFor(() => f.Model.StatusManager.Status == AppStatus.Pause);
				Assert.Equal(SuspendMode.Stop, f.RefObject.SuspendMode);
				// Where UsingBackgroundPriority is false, switching back to BackgroundPriority
				// throws NotSupportedException with Not_Available_BackgroundMode.
				if (!JobControllerParameter.UsingBackgroundPriority())
				{
					var refused = Assert.Throws<NotSupportedException>(() => f.Jobs.ChangeSuspendMode(SuspendMode.BackgroundPriority));
					Assert.Equal(MessageResource.Not_Available_BackgroundMode, refused.Message);
				}
				Assert.True(CommandBase.Instance.ResumePostProcessForcibly().Result);
				Assert.Equal(0, f.RefObject.SuspendCounter);
				WaitFor(() => f.Model.StatusManager.Status == AppStatus.Waiting);
			}
		}

		/// <summary>
		/// DiskMarginMB of int.MaxValue asks for more free space than a disk has, so the job ends
		/// in Error with Disk_Space_Is_Short and no output folder. Resetting the failed job puts it
		/// back to Waiting and counts it again; removing it also empties the saved work list file.
		/// </summary>
		[Fact]
		public void DiskShortageEndsJobInErrorThenResetAndRemove()
		{
			using (var f = new ControllerFixture((s, root) => s.ConditionParameter.DiskMarginMB = int.MaxValue))
			{
				var input = f.CreateMeasurement(@"User1/Sched1/Plate1");
				Assert.True(f.RefObject.AddPostProcess(input).Result);
				f.Controller.StartCheckPostProcess();
				f.WaitIdle();

				var job = Job(input);
				Assert.Equal(StatusEnum.Error, job.Status);
				Assert.StartsWith(MessageResource.Disk_Space_Is_Short, job.LastErrorMessage);
				Assert.False(Directory.Exists(job.OutputPath));
				var failed = Assert.Single(f.Controller.GetErrorOrAbortJob());
				Assert.Equal(0, f.RefObject.WorkJobCount);

				// Checking is stopped first so that the reset job is not picked up again before
				// the asserts.
				f.Controller.ExitCheckPostProcess();
				Assert.Equal(AppStatus.Stop, f.Model.StatusManager.Status);
				f.Controller.ResetStatusWorkList(new List<TargetFolder>() { failed });
				Assert.Equal(StatusEnum.Waiting, Assert.Single(f.Controller.GetWorkList()).Status);
				Assert.Equal(StatusEnum.Waiting, Job(input).Status);
				Assert.Equal(1, f.RefObject.WorkJobCount);
				f.Controller.RemoveWorkList(f.Controller.GetWorkList());
				Assert.Empty(f.Controller.GetWorkList());
				// Reloading the work list file shows that the removal was saved, not only done in
				// memory.
				Assert.Empty(PostProcessWorkList.Load(EnvironmentModel.WorkListFilePath).TargetFolderList);
			}
		}

		/// <summary>
		/// Both triggers run /bin/sh with a script that appends its arguments to trigger.log.
		/// &lt;MeasurementDataPath&gt; becomes the input folder for the start trigger and the
		/// output path for the end trigger.
		/// </summary>
		[Fact]
		public void StartAndEndJobTriggersRunWithMeasurementDataPath()
		{
			string log = null;
			using (var f = new ControllerFixture((s, root) =>
			{
				var script = Path.Combine(root, "trigger.sh");
				log = Path.Combine(root, "trigger.log");
				File.WriteAllText(script, "echo \"$@\" >> \"" + log + "\"\n");
				s.EventTrigger.StartJobTrigger = new JobTrigger() { IsValid = true, ExecutableFilePath = "/bin/sh", Argument = script + " start <MeasurementDataPath>" };
				s.EventTrigger.EndJobTrigger = new JobTrigger() { IsValid = true, ExecutableFilePath = "/bin/sh", Argument = script + " end <MeasurementDataPath>" };
			}))
			{
				var input = f.CreateMeasurement(@"User1/Sched1/Plate1");
				Assert.True(f.RefObject.AddPostProcess(input).Result);
				f.Controller.StartCheckPostProcess();
				f.WaitIdle();

				// The log is polled because the triggers may still be running after the job is
				// done.
				WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Length == 2);
				// The lines are sorted because the two triggers can finish in either order; "end"
				// sorts before "start".
				Assert.Equal(new[] { "end " + Job(input).OutputPath, "start " + input }, File.ReadAllLines(log).OrderBy(x => x));
			}
		}

		/// <summary>
		/// A job queued by a fixture that keeps its root (deleteRoot: false) is loaded again by a
		/// second fixture on the same root, and it still runs there.
		/// </summary>
		[Fact]
		public void JobLeftInWorkListRunsAfterSetModelLoadsIt()
		{
			string input;
			string root;
			using (var earlier = new ControllerFixture(deleteRoot: false))
			{
				input = earlier.CreateMeasurement(@"User1/Sched1/Plate1");
				Assert.True(earlier.RefObject.AddPostProcess(input).Result);
				root = earlier.Root;
			}
			using (var f = new ControllerFixture(root: root))
			{
				Assert.Equal(input, Assert.Single(f.Controller.GetWorkList()).Path);
				Assert.Equal(1, f.RefObject.WorkJobCount);
				f.Controller.StartCheckPostProcess();
				f.WaitIdle();

				Assert.Equal(StatusEnum.Completed, Job(input).Status);
				Assert.Equal(Files(input), Files(Job(input).OutputPath));
			}
		}

		[Fact]
		public void PostProcessLogFolderKeepsNewestFolders()
		{
			using (var f = new ControllerFixture())
			{
				foreach (var day in new[] { "20240103", "20240101", "20240102" })
				{
					Directory.CreateDirectory(Path.Combine(EnvironmentModel.LogFolderPath, day));
				}
				// Given 2, only the two last folders in name order are kept and the first one is
				// deleted.
				f.Controller.CheckPostProcessLogFolder(2);
				Assert.Equal(new[] { "20240102", "20240103" }, Directory.GetDirectories(EnvironmentModel.LogFolderPath).Select(Path.GetFileName).OrderBy(x => x));
			}
		}
	}
}
