/*
 * Pins ServerController's lookups against a three-game mod list loaded in the constructor: 101
 * fully filled, 102 with empty fields and realName "0", and 103 with no realName.
 * ServerController.Instance is one object that each test here and in AccountTests mutates, so the
 * assembly attribute turns off parallel runs across the whole test assembly to keep those tests
 * from interleaving.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Xunit;
using YscqLauncher;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YscqLauncher.Tests
{
	public class ServerControllerTests
	{
		private ServerController server = ServerController.Instance;

		public ServerControllerTests()
		{
			server._modelList = JsonConvert.DeserializeObject<ModelList>(@"{""resVer"":""1"",""modData"":[
				{""id"":""101"",""gameName"":""GameA"",""srvlist"":""http://list.example/srv_%s.txt"",""winURL"":""http://dl.example/"",
				 ""imageURL"":""http://img.example/a.png"",""noticeRUL"":""http://notice.example/a"",""realName"":""1""},
				{""id"":""102"",""gameName"":""GameB"",""srvlist"":"""",""winURL"":"""",""imageURL"":"""",""noticeRUL"":"""",""realName"":""0""},
				{""id"":""103"",""gameName"":""GameC"",""srvlist"":"""",""winURL"":"""",""imageURL"":"""",""noticeRUL"":""""}]}");
			// Download addresses are expected to end with this suffix verbatim, as in winURL +
			// "101.zip" + "?r=5".
			server._modResVer = "?r=5";
		}

		[Fact]
		public void ModListAndGameLookups()
		{
			Assert.Equal("http://list.platform.example/modlist/modlist_19000.txt", server.GetModelURL());
			// The %s in srvlist is expected to become the same 19000 that ends the mod list
			// address, and unknown ids give empty strings.
			Assert.Equal("http://list.example/srv_19000.txt", server.GetServerListURL("101"));
			Assert.Equal("GameA", server.GetGameName("101"));
			// Image and notice addresses get a "?v=" suffix whose value is not pinned, and an
			// empty field (102) stays empty.
			Assert.StartsWith("http://img.example/a.png?v=", server.GetImageURL("101"));
			Assert.StartsWith("http://notice.example/a?v=", server.GetNoticeURL("101"));
			Assert.Equal("", server.GetImageURL("102"));
			Assert.Equal("", server.GetServerListURL("999"));
			Assert.Equal("", server.GetGameName("999"));
			Assert.Equal("", server.GetNoticeURL("999"));
		}

		[Fact]
		public void DownloadAddresses()
		{
			Assert.Equal("http://dl.example/101_version.txt?r=5", server.GetGameVersionUrl("101"));
			Assert.Equal("http://dl.example/101.zip?r=5", server.GetGameUrl("101"));
			Assert.Equal("http://dl.example/101_patch.zip?r=5", server.GetUpdateUrl("101"));
			Assert.Equal(Utils.getGamePath() + "101_patch.zip.tmp", server.GetUpdatePath("101"));
			// String lookups give "" for an empty or unknown game, but download addresses give
			// null.
			Assert.Null(server.GetGameVersionUrl("102"));
			Assert.Null(server.GetGameUrl("102"));
			Assert.Null(server.GetUpdateUrl("999"));
		}

		[Fact]
		public void InstallState()
		{
			string gameDir = Utils.getGamePath() + "101";
			// The folder is removed first so that files left by an earlier run cannot decide the
			// first asserts, and the finally block removes it again.
			if (Directory.Exists(gameDir))
			{
				Directory.Delete(gameDir, true);
			}
			server._gameVersion = new GameVersion { version = "2" };
			server._localGameVersion = new GameVersion { version = "2" };
			try
			{
				Assert.True(server.CheckGameDownload("101"));
				Assert.True(server.CheckGameUpdate("101"));

				Directory.CreateDirectory(gameDir);
				File.WriteAllText(Path.Combine(gameDir, "GameA.exe"), "");
				// The exe alone settles the download check, but without a version file an update
				// is still expected.
				Assert.False(server.CheckGameDownload("101"));
				Assert.True(server.CheckGameUpdate("101"));

				File.WriteAllText(Path.Combine(gameDir, "101_version.txt"), "2");
				Assert.False(server.CheckGameUpdate("101"));
				// Lowering _localGameVersion below _gameVersion flips the result although the file
				// still says 2, so the check is expected to compare these fields and not only find
				// the file.
				server._localGameVersion = new GameVersion { version = "1" };
				Assert.True(server.CheckGameUpdate("101"));
			}
			finally
			{
				Directory.Delete(gameDir, true);
			}
		}

		[Fact]
		public void ServerListExtrasAndRoles()
		{
			server._srvList = null;
			Assert.Null(server.GetRoleInfoUrl());
			server._srvList = JsonConvert.DeserializeObject<SrvList>(@"{""custom"":{""roleinfoUrl"":""http://role.example/info""}}");
			Assert.Equal("http://role.example/info", server.GetRoleInfoUrl());

			server._roleServerList = new List<string>();
			Assert.False(server.IsHaveRole());
			Assert.False(server.ServerHaveRole("7"));
			server._roleServerList.Add("7");
			Assert.True(server.IsHaveRole());
			Assert.True(server.ServerHaveRole("7"));
			Assert.False(server.ServerHaveRole("8"));
		}

		[Fact]
		public void RealNameFlagAndRegistration()
		{
			// A missing realName (103) counts as needed, like "1"; only "0" clears the flag.
			server.RefreshRealName("101");
			Assert.True(server._needRealName);
			server.RefreshRealName("102");
			Assert.False(server._needRealName);
			server.RefreshRealName("103");
			Assert.True(server._needRealName);

			server._account = "alice";
			server._password = "";
			Assert.False(server.IsRegistered());
			server._password = "secret";
			Assert.True(server.IsRegistered());
		}
	}
}
