/*
 * Runs the calls that CVPPRefObjectAccessor.Instance makes over IPC, first with no server and then
 * against a CVPPRefObject served by IPCServerManager. The delegates on that object record and
 * answer each call, and a second test checks that a disposed server can be created again.
 */
using System.Collections.Generic;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CVPostProcessor.Tests
{
	public class IpcContractTests
	{
		[Fact]
		public void AccessorReachesServedRefObjectAndFailsWithoutServer()
		{
			var accessor = CVPPRefObjectAccessor.Instance;
			// With no server running, calls do not throw: they return a false result that carries
			// a RefObjErrorException, and SuspendCounter reads -1.
			Assert.False(accessor.UpdateRefObject().Result);
			var offline = accessor.AddPostProcess("data");
			Assert.False(offline.Result);
			Assert.IsType<RefObjErrorException>(offline.Exception);
			Assert.Equal(-1, accessor.SuspendCounter);

			string added = null;
			var refObject = new CVPPRefObject
			{
				addPostProcessDefaultAction = path => { added = path; return ResultObj.TrueDefault; },
				suspendPostProcessAction = () => new ResultObj { Result = true, Message = "suspended" },
				getJobInformationFunc = () => new ResultObj { Result = true, Data = new List<JobInformation> { new JobInformation { SourceFolderPath = "job1", IsActive = true } } },
				checkAnalysisDevicesFunc = () => true,
				SuspendCounter = 2,
			};
			// CreateServer takes a ClassRefObject by ref, so the served object needs a variable of
			// that base type.
			ClassRefObject served = refObject;
			using (var server = new IPCServerManager())
			{
				Assert.True(server.CreateServer(ref served));
				// The accessor reaches the served object only after UpdateRefObject succeeds
				// against the running server.
				Assert.True(accessor.UpdateRefObject().Result);

				Assert.True(accessor.AddPostProcess(@"C:\data\001").Result);
				Assert.Equal(@"C:\data\001", added);
				Assert.Equal("suspended", accessor.SuspendPostProcess().Message);
				var jobs = (List<JobInformation>)accessor.GetJobInformation().Data;
				Assert.True(Assert.Single(jobs).IsActive);
				Assert.True(accessor.ExistsAnalysisDevices());
				Assert.Equal(2, accessor.SuspendCounter);
				// No resume delegate was set on the served object, so ResumePostProcess comes back
				// false even though the server is reachable.
				Assert.False(accessor.ResumePostProcess().Result);
			}
		}

		[Fact]
		public void ServerStartsAgainAfterDispose()
		{
			// A new served object is built before each CreateServer call. The second call
			// succeeding shows that Dispose frees whatever the first call took.
			ClassRefObject served = new CVPPRefObject { checkAnalysisDevicesFunc = () => true };
			var server = new IPCServerManager();
			Assert.True(server.CreateServer(ref served));
			server.Dispose();
			served = new CVPPRefObject { checkAnalysisDevicesFunc = () => true };
			Assert.True(server.CreateServer(ref served));
			server.Dispose();
		}
	}
}
