/*
 * Holds one process-wide set of account fields in a singleton created at type initialization, read
 * back after XYSDK account requests.
 */
namespace YscqLauncher
{
	public class SDKController
	{
		public static SDKController Instance
		{
			get
			{
				return instance;
			}
		}

		public string _account { get; set; }
		public string _password { get; set; }
		public string _token { get; set; }
		public string _uid { get; set; }
		public string _uname { get; set; }
		public bool _realname { get; set; }

		private static SDKController instance = new SDKController();
	}
}
