/*
 * Loads the JSON mod list named by the first argument into the shared ServerController and prints
 * each game's lookups. It then sets the agent id and place token from the other two arguments,
 * requests a place account through XYSDK, prints what SDKController holds and reports a login
 * event.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using YscqLauncher;

namespace Example
{
	class Program
	{
		//Example.exe <modlist.json> <agentId> <placeToken>: what the launcher does at start for an agent's player
		static void Main(string[] args)
		{
			ServerController server = ServerController.Instance;
			server._modelList = JsonConvert.DeserializeObject<ModelList>(File.ReadAllText(args[0]));
			Console.WriteLine("mod list: {0}", server.GetModelURL());
			foreach (ModelData game in server._modelList.modData)
			{
				// _needRealName is shared state rather than a per-game value, so it is refreshed
				// for this game before the line below prints it.
				server.RefreshRealName(game.id);
				Console.WriteLine("{0}: servers {1}, download {2}, needs download {3}, needs update {4}, needs real name {5}",
					server.GetGameName(game.id), server.GetServerListURL(game.id), server.GetGameUrl(game.id),
					server.CheckGameDownload(game.id), server.CheckGameUpdate(game.id), server._needRealName);
			}

			server.agent_id = args[1];
			XYSDK.Instance.nameToken = args[2];
			if (XYSDK.Instance.RequestPlaceAccount())
			{
				Console.WriteLine("place account {0}, uid {1}", SDKController.Instance._account, SDKController.Instance._uid);
			}
			else
			{
				Console.WriteLine("place account login failed");
			}
			XYSDK.Instance.ReportData("login");
		}
	}
}
