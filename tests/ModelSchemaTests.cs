/*
 * Saves and reloads the three persisted models: the application setting, a single job file and the
 * work list. Each test gets a fresh temporary folder and asserts field by field what survives the
 * round trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Xunit;

namespace CVPostProcessor.Tests
{
	public class ModelSchemaTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets its own random folder, and
		/// Dispose deletes it with everything in it.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public ModelSchemaTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		[Fact]
		public void SettingsRoundTripAndNonSettingsFileThrows()
		{
			var setting = ApplicationSetting.GetDefaultValueApplicationSetting();
			setting.ConditionParameter.DiskMarginMB = 321;
			setting.ConditionParameter.AnalysisDevices.DeviceList.Add(new AnalysisDevice()
			{
				Name = "Device1", LocalHost = "127.0.0.1", LocalPort = 50001, RemoteHost = "127.0.0.1", RemotePort = 50002,
				LogonUserList = new List<LogonUser>() { new LogonUser() { Name = "user1" }, new LogonUser() { Name = "user2" } },
			});
			// The argument keeps the <MeasurementDataPath> placeholder as literal text, and it is
			// asserted unchanged after loading.
			setting.EventTrigger.EndJobTrigger = new JobTrigger() { IsValid = true, ExecutableFilePath = "notify.exe", Argument = "<MeasurementDataPath>" };
			setting.JobControllerParameter.SuspendMode = SuspendModeEnum.BackgroundPriority;
			setting.VerifyFiles = true;
			var path = Path.Combine(folder, ApplicationSetting.File_Name);
			setting.Save(path);

			var loaded = ApplicationSetting.Load(path);
			Assert.Equal(321, loaded.ConditionParameter.DiskMarginMB);
			var device = Assert.Single(loaded.ConditionParameter.AnalysisDevices.DeviceList);
			Assert.Equal(new object[] { "Device1", "127.0.0.1", 50001, "127.0.0.1", 50002 }, new object[] { device.Name, device.LocalHost, device.LocalPort, device.RemoteHost, device.RemotePort });
			Assert.Equal(new[] { "user1", "user2" }, device.LogonUserList.Select(x => x.Name));
			Assert.True(loaded.EventTrigger.EndJobTrigger.IsValid);
			Assert.Equal("notify.exe", loaded.EventTrigger.EndJobTrigger.ExecutableFilePath);
			Assert.Equal("<MeasurementDataPath>", loaded.EventTrigger.EndJobTrigger.Argument);
			// StartJobTrigger is never set, and it still loads as a trigger object whose IsValid
			// is false.
			Assert.False(loaded.EventTrigger.StartJobTrigger.IsValid);
			Assert.Equal(SuspendModeEnum.BackgroundPriority, loaded.JobControllerParameter.SuspendMode);
			Assert.True(loaded.VerifyFiles);
			Assert.Equal(setting.SoftwareLogParameter.LogFolder, loaded.SoftwareLogParameter.LogFolder);
			// The folder entries come from the defaults and are not edited. The post-process entry
			// is only checked to be non-null after loading.
			Assert.Equal(setting.FolderInfoList.FolderInfoDic[FolderInfo.CorrectedMeasurementDataFolderKey].ProvisionalFolder,
				loaded.FolderInfoList.FolderInfoDic[FolderInfo.CorrectedMeasurementDataFolderKey].ProvisionalFolder);
			Assert.NotNull(loaded.FolderInfoList.FolderInfoDic[FolderInfo.PostProcessFolderKey].ProvisionalFolder);

			// A valid file of another model, the work list, is written here so that
			// ApplicationSetting.Load can be shown to reject it with InvalidOperationException.
			var other = Path.Combine(folder, PostProcessWorkList.File_Name);
			new PostProcessWorkList().Save(other);
			Assert.Throws<InvalidOperationException>(() => ApplicationSetting.Load(other));
		}

		/// <summary>
		/// Both MoveAction and CorrectMoveAction are saved through the IMoveAction property, and
		/// each must come back as its own concrete type.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void JobFileKeepsActionTypesStatusesAndLog(bool correct)
		{
			var job = PostProcess.GetDefaultValue();
			job.Key = 7;
			job.InputPath = folder;
			job.OutputPath = Path.Combine(folder, "out");
			job.ParameterPath = "param.ppp";
			job.Status = StatusEnum.Error;
			// BeginTime is compared for exact equality after loading, while EndTime is left unset
			// and must load as null.
			job.BeginTime = DateTime.Now;
			job.PostProcessActionList.MoveAction = correct
				? new CorrectMoveAction() { SourcePath = folder, Status = StatusEnum.Completed, CorrectSetting = new CorrectionParameter() { CorrectImageMode = CorrectImageModeEnum.DarkAndShading, CorrectCrosstalk = true } }
				: (IMoveAction)new MoveAction() { SourcePath = folder, Status = StatusEnum.Completed, RemoveSource = true, FileFilter = "*.tif" };
			job.PostProcessActionList.SendAnalysisActionList = new List<SendAnalysisAction>()
			{
				new SendAnalysisAction() { ProtocolName = "P1", AnalysisDeviceName = "Device1", ActionType = AnalysisActionTypeEnum.Analysis, Status = StatusEnum.Aborted },
				new SendAnalysisAction() { ProtocolName = "P2", AnalysisDeviceName = "Device1", ActionType = AnalysisActionTypeEnum.Notify, Status = StatusEnum.Waiting },
			};
			job.PostProcessActionList.DataRegistrationAction = new DataRegistrationAction() { ServerHostName = "server", LogonUserName = "user1" };
			job.AddLog(LogLevelEnum.Information, "Start", "begin");
			job.AddLog(LogLevelEnum.Error, "Copy", "disk full");
			// The later Warning entry, added with false, still loads as the third log entry, and
			// LastErrorMessage stays "disk full" from the Error entry.
			job.AddLog(LogLevelEnum.Warning, "Exit", "done", false);
			var path = Path.Combine(folder, PostProcess.File_Name);
			job.Save(path);

			var loaded = PostProcess.Load(path);
			Assert.Equal(7, loaded.Key);
			Assert.Equal(StatusEnum.Error, loaded.Status);
			Assert.Equal(job.BeginTime, loaded.BeginTime);
			Assert.Null(loaded.EndTime);
			Assert.Equal("disk full", loaded.LastErrorMessage);
			var move = loaded.PostProcessActionList.MoveAction;
			Assert.Equal(StatusEnum.Completed, move.Status);
			if (correct)
			{
				var correctMove = Assert.IsType<CorrectMoveAction>(move);
				Assert.Equal(CorrectImageModeEnum.DarkAndShading, correctMove.CorrectSetting.CorrectImageMode);
				Assert.True(correctMove.CorrectSetting.CorrectCrosstalk);
			}
			else
			{
				Assert.Equal("*.tif", Assert.IsType<MoveAction>(move).FileFilter);
				// A plain MoveAction reports "Move" as its ActionText.
				Assert.Equal("Move", move.ActionText);
			}
			Assert.Equal(new[] { StatusEnum.Aborted, StatusEnum.Waiting }, loaded.PostProcessActionList.SendAnalysisActionList.Select(x => x.Status).ToArray());
			Assert.Equal(new[] { AnalysisActionTypeEnum.Analysis, AnalysisActionTypeEnum.Notify }, loaded.PostProcessActionList.SendAnalysisActionList.Select(x => x.ActionType).ToArray());
			Assert.Equal("server", loaded.PostProcessActionList.DataRegistrationAction.ServerHostName);
			Assert.Equal(new[] { LogLevelEnum.Information, LogLevelEnum.Error, LogLevelEnum.Warning }, loaded.PostProcessLogList.Select(x => x.Level).ToArray());
			// Passing false as Load's second argument returns the job with an empty
			// PostProcessLogList, even though the file holds three entries.
			Assert.Empty(PostProcess.Load(path, false).PostProcessLogList);
		}

		[Fact]
		public void WorkListKeepsKeysAndStatuses()
		{
			var model = new PostProcessJobWorkModel();
			int updates = 0;
			// Counts the calls to UpdateRefObject. Three adds, the status change on key 2 and the
			// removal of key 1 come to five, and the test expects 5.
			model.UpdateRefObject = m => updates++;
			for (int key = 1; key <= 3; key++)
			{
				model.AddWorkItem(new TargetFolder() { Key = key, Path = Path.Combine(folder, "data" + key), DateTime = DateTime.Now, Status = StatusEnum.Waiting });
				// LastUsingKey is set by the test after each add. It is saved and must load back
				// as 3 even after key 1 has been removed.
				model.WorkList.LastUsingKey = key;
			}
			Assert.Equal(StatusEnum.Error, model.UpdateWorkItemStatus(new TargetFolder() { Key = 2 }, StatusEnum.Error).Status);
			// A key that is not in the list gives null rather than an exception.
			Assert.Null(model.UpdateWorkItemStatus(new TargetFolder() { Key = 9 }, StatusEnum.Error));
			model.RemoveWorkItem(new TargetFolder() { Key = 1 });
			// WorkJobCount is 1 although two items remain: key 2 in Error and key 3 Waiting.
			Assert.Equal(1, model.WorkJobCount);
			Assert.Equal(5, updates);

			var path = Path.Combine(folder, "sub", PostProcessWorkList.File_Name);
			// Loading from a folder that does not exist gives an empty list, and the following
			// Save still writes into that folder.
			Assert.Empty(PostProcessWorkList.Load(path).TargetFolderList);
			model.WorkList.Save(path);
			var loaded = PostProcessWorkList.Load(path);
			Assert.Equal(3, loaded.LastUsingKey);
			Assert.Equal(new[] { 2, 3 }, loaded.TargetFolderList.Select(x => x.Key));
			Assert.Equal(new[] { StatusEnum.Error, StatusEnum.Waiting }, loaded.TargetFolderList.Select(x => x.Status).ToArray());
			// Items load in their saved order, so index 1 is key 3 with its path data3.
			Assert.Equal(Path.Combine(folder, "data3"), loaded.TargetFolderList[1].Path);
		}
	}
}
