// Stand-in for the account servers' HTTP APIs (the platform's account calls, the install report and
// the XinXin SDK). It is not the real services: accounts live in memory, and it only lets the
// launcher's account calls run against this machine. It checks the signing with its own code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Stubs
{
	public class PlatformStub
	{
		private const string SecretKey = "YOUR_SECRET_KEY";

		private class Account
		{
			public string uid;
			public string name;
			public string password;
			public string realname;
			public string realcard;
		}

		private HttpListener listener = new HttpListener();
		private Random random = new Random();
		private Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		private Dictionary<string, Account> tokens = new Dictionary<string, Account>();
		private Dictionary<string, string[]> phoneCodes = new Dictionary<string, string[]>();
		private HashSet<string> xinxinUsers = new HashSet<string>();

		public List<Dictionary<string, string>> Reports = new List<Dictionary<string, string>>();

		public PlatformStub(string prefix)
		{
			listener.Prefixes.Add(prefix);
		}

		public static void Main(string[] args)
		{
			string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:18080/";
			new PlatformStub(prefix).Start();
			Console.WriteLine("account servers' stand-in listening on {0}", prefix);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string answer;
				try
				{
					answer = Handle(context.Request);
				}
				catch (Exception e)
				{
					answer = "{\"errno\":500,\"ret\":0,\"msg\":" + Quote(e.Message) + "}";
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "application/json;charset=utf-8";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		private string Handle(HttpListenerRequest request)
		{
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			string path = request.Url.AbsolutePath;
			Console.WriteLine("{0} {1} {2}", request.HttpMethod, path, body);
			if (path == "/api/pcGame/ApiCommon.php")
			{
				return XinXin(Uri.UnescapeDataString(body), request.Headers["AUTHORIZATION"]);
			}
			return Platform(path, body);
		}

		private string Platform(string path, string body)
		{
			int signAt = body.LastIndexOf("&sign=");
			Dictionary<string, string> form = Form(body);
			if (signAt < 0 || Get(form, "sign") != Md5(body.Substring(0, signAt) + SecretKey).ToUpperInvariant())
			{
				return Error("errno", 1, "sign error");
			}

			Account account;
			switch (path)
			{
				case "/xyapi/account/register":
					if (accounts.ContainsKey(Get(form, "account")))
					{
						return Error("errno", 2, "account already exists");
					}
					account = NewAccount(Get(form, "account"));
					account.password = Get(form, "password");
					account.realname = Get(form, "realname");
					account.realcard = Get(form, "realcard");
					return Session(account, NewToken(account));
				case "/xyapi/account/login":
					if (!accounts.TryGetValue(Get(form, "account"), out account) || account.password != Get(form, "password"))
					{
						return Error("errno", 3, "wrong account or password");
					}
					return Session(account, NewToken(account));
				case "/xyapi/account/userIsBind":
					foreach (Account known in accounts.Values)
					{
						if (known.uid == Get(form, "uid") && known.realname.Length > 0)
						{
							return "{\"errno\":0}";
						}
					}
					return Error("errno", 4, "no real name");
				case "/xyapi/account/autoLogin":
					if (!tokens.TryGetValue(Get(form, "token"), out account))
					{
						account = NewAccount("place" + (accounts.Count + 1));
						tokens[Get(form, "token")] = account;
					}
					return Session(account, NewToken(account));
				case "/web/installLog.php":
					Reports.Add(form);
					Console.WriteLine("report type={0} gid={1} aid={2}", Get(form, "type"), Get(form, "gid"), Get(form, "aid"));
					return "{\"errno\":0}";
			}
			return Error("errno", 404, "unknown path");
		}

		private string XinXin(string query, string authorization)
		{
			Dictionary<string, string> form = Form(query);
			string doTag = Get(form, "do");
			if (authorization != Md5(Md5("Basic_" + doTag + SecretKey) + query))
			{
				return Error("ret", 0, "authorization error");
			}

			if (doTag == "phone_msg")
			{
				string code = random.Next(100000, 1000000).ToString();
				string accessToken = Guid.NewGuid().ToString("N");
				phoneCodes[accessToken] = new string[] { Get(form, "phone"), code };
				Console.WriteLine("phone code for {0}: {1}", Get(form, "phone"), code);
				return "{\"ret\":1,\"msg\":\"code sent\",\"data\":{\"accessToken\":" + Quote(accessToken) + "}}";
			}
			if (doTag == "reg")
			{
				if (xinxinUsers.Contains(Get(form, "user_name")))
				{
					return Error("ret", 0, "user name already taken");
				}
				if (form.ContainsKey("phone") || form.ContainsKey("code") || form.ContainsKey("accessToken"))
				{
					string[] issued;
					if (!phoneCodes.TryGetValue(Get(form, "accessToken"), out issued) || issued[0] != Get(form, "phone") || issued[1] != Get(form, "code"))
					{
						return Error("ret", 0, "wrong phone code");
					}
				}
				xinxinUsers.Add(Get(form, "user_name"));
				return "{\"ret\":1,\"msg\":\"registered\",\"data\":{\"uid\":" + Quote(xinxinUsers.Count.ToString()) + "}}";
			}
			return Error("ret", 0, "unknown do");
		}

		private Account NewAccount(string name)
		{
			Account account = new Account { uid = (accounts.Count + 1).ToString(), name = name, password = "", realname = "", realcard = "" };
			accounts[name] = account;
			return account;
		}

		private string NewToken(Account account)
		{
			string token = Guid.NewGuid().ToString("N");
			tokens[token] = account;
			return token;
		}

		//age from the birth year of an 18-digit identity card, 0 without one
		private static string Session(Account account, string token)
		{
			int age = 0;
			int year;
			if (account.realcard.Length == 18 && int.TryParse(account.realcard.Substring(6, 4), out year))
			{
				age = DateTime.Now.Year - year;
			}
			return "{\"errno\":0,\"result\":{\"token\":" + Quote(token) + ",\"uid\":" + Quote(account.uid) + ",\"account\":" + Quote(account.name) + ",\"age\":" + age + "}}";
		}

		private static string Error(string codeName, int code, string msg)
		{
			return "{\"" + codeName + "\":" + code + ",\"msg\":" + Quote(msg) + "}";
		}

		private static string Quote(string text)
		{
			return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		private static Dictionary<string, string> Form(string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
			{
				int equals = pair.IndexOf('=');
				if (equals > 0)
				{
					form[pair.Substring(0, equals)] = pair.Substring(equals + 1);
				}
			}
			return form;
		}

		private static string Get(Dictionary<string, string> form, string key)
		{
			string value;
			return form.TryGetValue(key, out value) ? value : "";
		}

		private static string Md5(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
			}
		}
	}
}
