/*
 * Runs XYSDK account and report calls against a local PlatformStub on port 18081. xUnit builds a
 * new instance per test, so each test starts its own stub and Dispose closes it, which frees the
 * port for the next test. Agent id 1001 is set on the shared ServerController first, and the
 * report test expects it back as aid.
 */
using System;
using Stubs;
using Xunit;
using YscqLauncher;

namespace YscqLauncher.Tests
{
	public class AccountTests : IDisposable
	{
		private PlatformStub stub = new PlatformStub("http://127.0.0.1:18081/");

		public AccountTests()
		{
			stub.Start();
			ServerController.Instance.agent_id = "1001";
		}

		public void Dispose()
		{
			stub.Stop();
		}

		[Fact]
		public void PlaceAccountLogsInTheSameAccountForTheSameToken()
		{
			XYSDK.Instance.nameToken = "agent-token-1";
			Assert.True(XYSDK.Instance.RequestPlaceAccount());
			string uid = SDKController.Instance._uid;
			Assert.StartsWith("place", SDKController.Instance._account);
			Assert.Equal(SDKController.Instance._account, SDKController.Instance._uname);
			Assert.NotEmpty(SDKController.Instance._token);

			// Clearing the uid makes the second login set it again, so an equal uid shows that the
			// same token maps to the same account.
			SDKController.Instance._uid = "";
			Assert.True(XYSDK.Instance.RequestPlaceAccount());
			Assert.Equal(uid, SDKController.Instance._uid);

			XYSDK.Instance.nameToken = "";
			Assert.False(XYSDK.Instance.RequestPlaceAccount());

			// With the listener closed, the request is expected to return false rather than throw.
			stub.Stop();
			XYSDK.Instance.nameToken = "agent-token-1";
			Assert.False(XYSDK.Instance.RequestPlaceAccount());
		}

		[Fact]
		public void ReportArrivesSigned()
		{
			XYSDK.Instance.ReportData("install");
			Assert.Single(stub.Reports);
			Assert.Equal("install", stub.Reports[0]["type"]);
			Assert.Equal(XYSDK.Instance.game_id, stub.Reports[0]["gid"]);
			Assert.Equal("1001", stub.Reports[0]["aid"]);
		}

		[Fact]
		public void ReportWithoutServerDoesNotThrow()
		{
			stub.Stop();
			XYSDK.Instance.ReportData("install");
		}

		[Fact]
		public void XinXinHeaderSign()
		{
			Assert.Equal("3604e875c6eb113bb34cf2ce4240d61e", XinXinSDK.Instance.GetHeaderParam("reg", "do=reg&user_name=alice", "YOUR_SECRET_KEY"));
		}
	}
}
