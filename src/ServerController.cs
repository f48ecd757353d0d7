/*
 * Two account clients send signed form POSTs to platform endpoints, and ServerController holds the
 * launcher's shared state and builds download, notice and update URLs from it. XYSDK builds a
 * parameter dictionary, turns it into a query with Utils.BuildQuery, appends an MD5 sign of that
 * query plus the secret key, and posts it. On success it copies the returned token and uid into
 * SDKController. XinXinSDK puts its hash in an AUTHORIZATION header instead, and when real names
 * are needed its registration depends on GetPhoneCode having run first. Both clients read agent id
 * and the real-name flag from ServerController.Instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using System.IO;
using System.Management;

namespace YscqLauncher
{
    /// <summary>
    /// Client for the first account backend. A successful register or login leaves the session in
    /// SDKController, and CheckRealName and GoToRealName later read uid and token from there.
    /// </summary>
    public class XYSDK
	{
        /// <summary>
        /// Returns the one object built by the static field initializer, so every caller shares the
        /// same controller references.
        /// </summary>
        public static XYSDK Instance
        {
            get
            {
                return instance;
            }
        }

		/// <summary>
		/// Both references are captured once in the constructor and never reassigned.
		/// </summary>
		private SDKController _SDKController;
		private ServerController _serverInstance;

		/// <summary>
		/// game_id is sent as gid in every request. secret_key is appended to the query only for
		/// hashing and is never sent itself.
		/// </summary>
		public string game_id = "YOUR_GAME_ID";
		private string secret_key = "YOUR_SECRET_KEY";

		private string registerUrl = "https://platform.example/xyapi/account/register";
		private string loginUrl = "https://platform.example/xyapi/account/login";
		private string forgetUrl = "https://platform.example/account/forgotpass";
		private string reportUrl = "http://report.example/web/installLog.php";
		private string checkRealNameUrl = "https://platform.example/xyapi/account/userIsBind";
		private string goRealNameUrl = "https://platform.example/profile/approve?";
		private string place_accountUrl = "https://platform.example/xyapi/account/autoLogin";
		public string agreementUrl = "https://platform.example/other/pact";

		/// <summary>
		/// Read only by RequestPlaceAccount; while it is empty that method returns false without
		/// making a request.
		/// </summary>
		public string nameToken = "";
		private string _token { get; set; }
		private string _userName { get; set; }
		private string _phoneSessionid { get; set; }

		private static XYSDK instance = new XYSDK();


		/// <summary>
		/// Runs during static initialization of instance, which in turn forces the ServerController
		/// and SDKController singletons to exist first.
		/// </summary>
		public XYSDK()
		{
			_serverInstance = ServerController.Instance;
			_SDKController = SDKController.Instance;
		}

		public string GetForgetUrl()
		{
			return forgetUrl;
		}

		/// <summary>
		/// Returns true only when the response errno is "0". A server error or a WebException shows
		/// a message box and returns false. JSON or missing-key errors are not caught here and
		/// reach the caller.
		/// </summary>
		public bool RequestRegist(JObject data)
        {
			string account = (string)data.GetValue("account");
			string password = (string)data.GetValue("password");

			string timestamp = Utils.GetTimestamp();
			// The aid sent is "0" whenever ServerController.agent_id is null or empty.
			string aId = "0";
			if (_serverInstance.agent_id != null && _serverInstance.agent_id.Length > 0)
			{
				aId = _serverInstance.agent_id;
			}

			Dictionary<string, string> param = new Dictionary<string, string>
			{
				{ "account", account },
				{ "password", password },
				{ "time" , timestamp },
				{ "aid" , aId },
				{ "gid", game_id }
			};

			string name = (string)data.GetValue("name");
			string idCard = (string)data.GetValue("idCard");

			// The real-name pair is added only when name is non-empty, and idCard goes in with it
			// whatever its own value is.
			if (name != null && name.Length > 0)
			{
				param.Add("realname", name);
				param.Add("realcard", idCard);
			}

			// The sign covers the query before "&sign=" is added, so the dictionary's insertion
			// order fixes the hashed text. Reordering entries changes the sign the server must
			// reproduce.
			string info = Utils.BuildQuery(param);

			string sign = Utils.Md5(info + secret_key, true);
			info = info + "&sign=" + sign;

			byte[] data_ = Encoding.UTF8.GetBytes(info);

			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Utils.GetUrl(registerUrl));
			webRequest.Method = "POST";
			webRequest.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
			try
			{
				using (Stream stream = webRequest.GetRequestStream())
				{
					stream.Write(data_, 0, data_.Length);
				}


                Utils.SetCertificatePolicy();
				HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();

				if (response == null)
				{
					return false;
				}

				using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8")))
                    {

                        string json = reader.ReadToEnd();
						// The body is parsed once just to test its shape. An array is kept as is,
						// and a single object is wrapped, so {"errno":0} becomes [{"errno":0}] and
						// obj[0] works for both shapes.
						var j = JsonConvert.DeserializeObject(json);
						JArray obj;
						if (j is JArray)
						{
							obj = JsonConvert.DeserializeObject<JArray>(json);
						}
						else
						{
							obj = JsonConvert.DeserializeObject<JArray>("[" + json + "]");
						}

						// errno is compared as text, so a numeric 0 and a string "0" both count as
						// success.
						string error = obj[0]["errno"].ToString();

						if (error == "0")
						{
							//成功

							JObject objResult = JObject.Parse(obj[0]["result"].ToString());

							// The typed credentials and the server's token, uid and account name
							// become the session state that later calls read from SDKController.
							_SDKController._account = account;
							_SDKController._password = password;
							_SDKController._token = objResult["token"].ToString();
							_SDKController._uid = objResult["uid"].ToString();
							_SDKController._uname = objResult["account"].ToString();

							return true;
						}
						else
						{
							//显示错误
							string msg = obj[0]["msg"].ToString();
							Utils.ShowMessage(string.Format("错误 {0}", msg), "提示", System.Windows.MessageBoxButton.OK);
							return false;
						}
                    }
                }

			}
			catch (WebException e)
			{
				Utils.ShowMessage(e.Message, "提示", System.Windows.MessageBoxButton.OK);
				return false;
			}

		}

		/// <summary>
		/// Same request and response flow as RequestRegist, with an added sid. Success overwrites
		/// the same SDKController session fields.
		/// </summary>
		public bool RequestLogin(JObject data)
        {
			string account = (string)data.GetValue("account");
			string password = (string)data.GetValue("password");

			// The server id defaults to "1" when the caller's serverId is missing or empty.
			string sid = "1";
			string dSid = (string)data.GetValue("serverId");
			if (dSid != null && dSid.Length > 0)
            {
				sid = dSid;
            }

			string timestamp = Utils.GetTimestamp();
			string aId = "0";
			if (_serverInstance.agent_id != null && _serverInstance.agent_id.Length > 0)
			{
				aId = _serverInstance.agent_id;
			}

			Dictionary<string, string> param = new Dictionary<string, string>
			{
				{ "account", account },
				{ "password", password },
				{ "time" , timestamp },
				{ "aid" , aId },
				{ "gid", game_id },
				{ "sid", sid}
			};

			string info = Utils.BuildQuery(param);

			string sign = Utils.Md5(info + secret_key, true);
			info = info + "&sign=" + sign;

			byte[] data_ = Encoding.UTF8.GetBytes(info);

			// The request is created before the try, so an error building it is not turned into a
			// message box.
			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Utils.GetUrl(loginUrl));
			webRequest.Method = "POST";
			webRequest.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
			try
			{
				using (Stream stream = webRequest.GetRequestStream())
				{
					stream.Write(data_, 0, data_.Length);
				}

                Utils.SetCertificatePolicy();
				HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();

				if (response == null)
				{
					return false;
				}

				using (Stream stream = response.GetResponseStream())
				{
					using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8")))
					{

						string json = reader.ReadToEnd();
						var j = JsonConvert.DeserializeObject(json);
						JArray obj;
						if (j is JArray)
						{
							obj = JsonConvert.DeserializeObject<JArray>(json);
						}
						else
						{
							obj = JsonConvert.DeserializeObject<JArray>("[" + json + "]");
						}

						string error = obj[0]["errno"].ToString();

						if (error == "0")
						{
							//成功
							JObject objResult = JObject.Parse(obj[0]["result"].ToString());

							_SDKController._account = account;
							_SDKController._password = password;
							_SDKController._token = objResult["token"].ToString();
							_SDKController._uid = objResult["uid"].ToString();
							_SDKController._uname = objResult["account"].ToString();
							return true;
						}
						else
						{
							//显示错误
							string msg = obj[0]["msg"].ToString();
							Utils.ShowMessage(string.Format("错误 {0}", msg), "提示", System.Windows.MessageBoxButton.OK);
							return false;
						}
					}
				}

			}
			catch (WebException e)
			{
				Utils.ShowMessage(e.Message, "提示", System.Windows.MessageBoxButton.OK);
				return false;
			}
		}

		/// <summary>
		/// Reports an event of the given type and ignores the outcome. A WebException is swallowed
		/// silently, and nothing is returned or shown.
		/// </summary>
		public void ReportData(string type)
        {
			string aId = "0";
			if (_serverInstance.agent_id != null && _serverInstance.agent_id.Length > 0)
			{
				aId = _serverInstance.agent_id;
			}

			Dictionary<string, string> param = new Dictionary<string, string>
			{
				{ "type", type },
				{ "aid" , aId },
				{ "gid", game_id },
				{ "time" , Utils.GetTimestamp() }
			};
			string info = Utils.BuildQuery(param);
			info = info + "&sign=" + Utils.Md5(info + secret_key, true);
			byte[] data_ = Encoding.UTF8.GetBytes(info);

			try
			{
				// Unlike the other requests, creation sits inside the try, so WebException errors
				// from it are also swallowed.
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Utils.GetUrl(reportUrl));
				webRequest.Method = "POST";
				webRequest.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
				using (Stream stream = webRequest.GetRequestStream())
				{
					stream.Write(data_, 0, data_.Length);
				}
				using (WebResponse response = webRequest.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				{
					// The body is read to the end and discarded, and the usings close the
					// response.
					reader.ReadToEnd();
				}
			}
			catch (WebException)
			{
			}
		}

		/// <summary>
		/// Asks whether the logged-in uid has a bound real name. It needs a prior successful login
		/// or register, because uid comes from SDKController.
		/// </summary>
		public bool CheckRealName()
        {
			string timestamp = Utils.GetTimestamp();
			string aId = "0";
			if (_serverInstance.agent_id != null && _serverInstance.agent_id.Length > 0)
			{
				aId = _serverInstance.agent_id;
			}
			Dictionary<string, string> param = new Dictionary<string, string>
			{
				{ "time", timestamp },
				{ "uid", _SDKController._uid },
				{ "gid", game_id }
			};
			string info = Utils.BuildQuery(param);
			string sign = Utils.Md5(info + secret_key, true);
			info = info + "&sign=" + sign;
			byte[] data_ = Encoding.UTF8.GetBytes(info);

			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Utils.GetUrl(checkRealNameUrl));
			webRequest.Method = "POST";
			webRequest.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
			try
			{
				using (Stream stream = webRequest.GetRequestStream())
				{
					stream.Write(data_, 0, data_.Length);
				}

                Utils.SetCertificatePolicy();
				HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();

				if (response == null)
				{
					return false;
				}

				using (Stream stream = response.GetResponseStream())
				{
					using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8")))
					{

						string json = reader.ReadToEnd();
						var j = JsonConvert.DeserializeObject(json);
						JArray obj;
						if (j is JArray)
						{
							obj = JsonConvert.DeserializeObject<JArray>(json);
						}
						else
						{
							obj = JsonConvert.DeserializeObject<JArray>("[" + json + "]");
						}

						string error = obj[0]["errno"].ToString();

						// Success sets SDKController._realname to true. Failure only shows the
						// server message and leaves the flag as it was.
						if (error == "0")
						{
							//成功
							_SDKController._realname = true;
							return true;
						}
						else
						{
							//显示错误
							string msg = obj[0]["msg"].ToString();
							Utils.ShowMessage(string.Format("错误 {0}", msg), "提示", System.Windows.MessageBoxButton.OK);
							return false;
						}

					}
				}

			}
			catch (WebException e)
			{
				Utils.ShowMessage(e.Message, "提示", System.Windows.MessageBoxButton.OK);
				return false;
			}
		}

		/// <summary>
		/// goRealNameUrl already ends in "?", so the format only adds the pairs. For example, gid
		/// G, uid U and token T give "…approve?gid=G&amp;uid=U&amp;token=T", opened through
		/// Utils.OpenUrl.
		/// </summary>
		public void GoToRealName()
		{
			Utils.OpenUrl(string.Format("{0}gid={1}&uid={2}&token={3}", goRealNameUrl, game_id, _SDKController._uid, _SDKController._token));
		}

		/// <summary>
		/// Auto-login with nameToken. Without both nameToken and agent_id it returns false before
		/// building anything. A server error returns false with no message, unlike the other calls.
		/// </summary>
		public bool RequestPlaceAccount()
        {
			if (nameToken == null || nameToken.Length < 1 || _serverInstance.agent_id == null || _serverInstance.agent_id.Length < 1)
			{
				return false;
			}
			Dictionary<string, string> param = new Dictionary<string, string>();


			string timestamp = Utils.GetTimestamp();

			param.Add("token", nameToken);
			param.Add("aid", _serverInstance.agent_id);
			param.Add("gid", game_id);
			// _selectServerId is "" until something selects a server, and that empty value is sent
			// as sid.
			param.Add("sid", _serverInstance._selectServerId);
			param.Add("time", timestamp);


			string info = Utils.BuildQuery(param);
			string sign = Utils.Md5(info + secret_key, true);
			info = info + "&sign=" + sign;
			byte[] data_ = Encoding.UTF8.GetBytes(info);

			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Utils.GetUrl(place_accountUrl));
			webRequest.Method = "POST";
			webRequest.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
			try
			{
				using (Stream stream = webRequest.GetRequestStream())
				{
					stream.Write(data_, 0, data_.Length);
				}

                Utils.SetCertificatePolicy();
				HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();

				if (response == null)
				{
					return false;
				}

				using (Stream stream = response.GetResponseStream())
				{
					using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8")))
					{

						string json = reader.ReadToEnd();
						var j = JsonConvert.DeserializeObject(json);
						JArray obj;
						if (j is JArray)
						{
							obj = JsonConvert.DeserializeObject<JArray>(json);
						}
						else
						{
							obj = JsonConvert.DeserializeObject<JArray>("[" + json + "]");
						}

						string error = obj[0]["errno"].ToString();

						if (error == "0")
						{
							JObject objResult = JObject.Parse(obj[0]["result"].ToString());

							// The account and uname both come from the same result field. The
							// stored password is left unchanged.
							_SDKController._account = objResult["account"].ToString();
							_SDKController._uname = objResult["account"].ToString();
							_SDKController._token = objResult["token"].ToString();
							_SDKController._uid = objResult["uid"].ToString();
							String age = objResult["age"].ToString();
							return true;
						}
						else
						{
							return false;
						}

					}
				}

			}
			catch (WebException)
			{

			}

			// Reached only when a WebException was caught above.
			return false;

		}

	}


	/// <summary>
	/// Client for a second backend. Its site and agent ids are fixed fields, not
	/// ServerController.agent_id, and its results go to ServerController rather than SDKController.
	/// </summary>
	public class XinXinSDK
	{
		public static XinXinSDK Instance
		{
			get
			{
				return instance;
			}
		}

		private ServerController _serverInstance;

		/// <summary>
		/// All XinXinSDK requests go to this one endpoint. The "do" parameter selects the action.
		/// </summary>
		string reg_url = "https://sdk.example/api/pcGame/ApiCommon.php";
		string secret_key = "YOUR_SECRET_KEY";
		string appid = "YOUR_APP_ID";
		string site_id = "507121";
		string agent_id = "442781";

		private string _token { get; set; }
		private string _userName { get; set; }
		/// <summary>
		/// _phoneSessionid holds the accessToken stored by GetPhoneCode. RequestRegist refuses to
		/// run without it while real names are required.
		/// </summary>
		private string _phoneSessionid { get; set; }

		private static XinXinSDK instance = new XinXinSDK();


		public XinXinSDK()
		{
			_serverInstance = ServerController.Instance;
		}

		/// <summary>
		/// Double MD5: first hash "Basic_" + doTag + secretKey, then hash that hex text followed by
		/// the query. For doTag "reg", the inner input is "Basic_reg" plus the key.
		/// </summary>
		public string GetHeaderParam(string doTag, string param, string secretKey)
		{
			return Utils.Md5(Utils.Md5("Basic_" + doTag + secretKey, false) + param, false);
		}

		/// <summary>
		/// Returns true only when ret is "1". It stores the account and password on
		/// ServerController, so IsRegistered becomes true.
		/// </summary>
		public bool RequestRegist(JObject data)
        {

			// With real names required, registering without a prior successful GetPhoneCode shows
			// a prompt and sends nothing.
			if (_serverInstance._needRealName)
			{
				if (_phoneSessionid == null || _phoneSessionid.Length < 1)
				{
					System.Windows.MessageBox.Show("请输入手机号发送验证码", "提示");
					return false;
				}
			}

			string account = (string)data.GetValue("account");
			string password = (string)data.GetValue("password");
			string phone = (string)data.GetValue("phone");
			string name = (string)data.GetValue("name");
			string idCard = (string)data.GetValue("idCard");
			string phoneCode = (string)data.GetValue("phoneCode");

			string timestamp = Utils.GetTimestamp();

			
			// The same password is sent as both pwd and real_pwd.
			Dictionary<string, string> param = new Dictionary<string, string>
			{
				{ "do", "reg" },
				{ "appid" , appid },
				{ "site_id", site_id },
				{ "agent_id", agent_id },
				{ "time" , timestamp },
				{ "user_name", account },
				{ "pwd", password },
				{ "real_pwd", password }
			};


			// The identity, phone, code and access token go in only when real names are required.
			// The header hash below then covers them too.
			if (_serverInstance._needRealName)
			{
				param.Add("idCard", idCard);
				param.Add("real_name", name);
				param.Add("phone", phone);
				param.Add("code", phoneCode);
				param.Add("accessToken", _phoneSessionid);
			}

			string info = Utils.BuildQuery(param);

			// The header is computed over the plain query, but the body is the Utils.Encode form
			// of it. The hash must therefore be taken before encoding and from info, not data_reg.
			string authorization = GetHeaderParam("reg", info, secret_key);

			string data_reg = Utils.Encode(info);

			byte[] data_ = Encoding.UTF8.GetBytes(data_reg);

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Utils.GetUrl(reg_url));
			webRequest.Method = "POST";
			webRequest.Headers["AUTHORIZATION"] = authorization;
			webRequest.ContentType = "application/x-www-form-urlencoded";
			try
			{
				using (Stream stream = webRequest.GetRequestStream())
				{
					stream.Write(data_, 0, data_.Length);
				}


				// There is no SetCertificatePolicy call or null check here, unlike the XYSDK
				// requests.
				HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();

				using (Stream stream = response.GetResponseStream())
				{
					using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8")))
					{
						string json = reader.ReadToEnd();
						
						var j = JsonConvert.DeserializeObject(json);
						JArray obj;
						if (j is JArray)
						{
							obj = JsonConvert.DeserializeObject<JArray>(json);
						}
						else
						{
							obj = JsonConvert.DeserializeObject<JArray>("[" + json + "]");
						}

						// This backend reports success as ret "1" rather than errno "0". A failure
						// message shows the code alongside msg.
						string error = obj[0]["ret"].ToString();

						//注册成功
						if (error == "1")
						{
							JObject objResult = JObject.Parse(obj[0]["data"].ToString());

							System.Windows.MessageBox.Show("注册成功", "提示");
							// Only the locally typed credentials are stored. Nothing from the
							// response data is kept.
							_serverInstance._account = account;
							_serverInstance._password = password;
							return true;
						}
						else
						{
							string errorDesc = obj[0]["msg"].ToString();
							System.Windows.MessageBox.Show(string.Format("错误[{0}] {1}", error, errorDesc), "提示");
							return false;
						}
					}
				}

			}
			catch (WebException e)
			{
				System.Windows.MessageBox.Show(e.Message, "提示");
				return false;
			}
		}

		//getPhoneCode
		public void GetPhoneCode(string phone)
		{
			// Requests an SMS code for phone. Unlike registration, there is no time field, and the
			// body is the plain query, not run through Utils.Encode.
			Dictionary<string, string> param = new Dictionary<string, string>
			{
				{ "do", "phone_msg" },
				{ "phone" , phone },
				{ "appid" , appid },
				{ "site_id", site_id },
				{ "agent_id", agent_id }
			};

			string info = Utils.BuildQuery(param);

			// The header uses doTag "phone_msg" to match the "do" value, since the server checks
			// them together in the double hash.
			string authorization = GetHeaderParam("phone_msg", info, secret_key);

			byte[] data = System.Text.Encoding.UTF8.GetBytes(info);

			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Utils.GetUrl(reg_url));
			webRequest.Method = "POST";
			webRequest.Headers["AUTHORIZATION"] = authorization;
			webRequest.ContentType = "application/x-www-form-urlencoded";
			try
			{
				using (Stream stream = webRequest.GetRequestStream())
				{
					stream.Write(data, 0, data.Length);
				}


				HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();

				using (Stream stream = response.GetResponseStream())
				{
					using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8")))
					{
						string json = reader.ReadToEnd();
						var j = JsonConvert.DeserializeObject(json);
						JArray obj;
						if (j is JArray)
						{
							obj = JsonConvert.DeserializeObject<JArray>(json);
						}
						else
						{
							obj = JsonConvert.DeserializeObject<JArray>("[" + json + "]");
						}


						string error = obj[0]["ret"].ToString();


						if (error == "1")
						{
							JObject objResult = JObject.Parse(obj[0]["data"].ToString());

							// On success the accessToken is kept for the later RequestRegist call.
							// On failure any earlier token stays in place.
							_phoneSessionid = string.Format(objResult["accessToken"].ToString());

							System.Windows.MessageBox.Show(string.Format(obj[0]["msg"].ToString()), "提示");
						}
						else
						{
							string errorDesc = obj[0]["msg"].ToString();
							System.Windows.MessageBox.Show(string.Format("错误[{0}] {1}", error, errorDesc), "提示");
						}
					}
				}

			}
			catch (WebException e)
			{
				System.Windows.MessageBox.Show(e.Message, "提示");
			}
		}


	}

	/// <summary>
	/// One game entry from the model list. srvlist and other URLs may contain "%s", which
	/// ServerController replaces with the channel id.
	/// </summary>
	public class ModelData
	{
		public string id { get; set; }
		public string name { get; set; }
		public string gameName { get; set; }
		public string srvlist { get; set; }
		public string operid { get; set; }
		public string winURL { get; set; }
		public string imageURL { get; set; }
		/// <summary>
		/// Read by GetNoticeURL under this exact name, so renaming it changes what JSON key is
		/// bound.
		/// </summary>
		public string noticeRUL { get; set; }
		public string noticeMoreURL { get; set; }
		public string homeURL { get; set; }
		public string rechargeURL { get; set; }
		public string strategyURL { get; set; }
		public string helpURL { get; set; }
		/// <summary>
		/// Read by RefreshRealName: only a non-null value other than "1" turns the real-name
		/// requirement off.
		/// </summary>
		public string realName { get; set; }
		//礼包链接
		public string giftUrl { get; set; }
	}

	/// <summary>
	/// The top-level model list. GetModelDataByGame searches modData by id.
	/// </summary>
	public class ModelList
	{
		public string resVer { get; set; }
		public string refer { get; set; }
		public string urlsuffix { get; set; }
		public string currVersion { get; set; }
		public string reviewVersion { get; set; }
		public IList<ModelData> modData { get; set; }
	}

	public class SrvInfo
	{
		public string srvip { get; set; }
		public string srvid { get; set; }
		public string srvname { get; set; }
		public string port { get; set; }
		public string beta { get; set; }
		public string state { get; set; }
		public string urlsuffix { get; set; }
		public string tag { get; set; }
	}

	public class SrvGroup
	{
		public string name { get; set; }
		public string tag { get; set; }
	}

	public class Costom
	{
		public string clientIPUrl { get; set; }
		public string announceUrl { get; set; }
		public string roleinfoUrl { get; set; }
	}

	/// <summary>
	/// The server list for one game. custom stays an untyped JObject that GetCustom and
	/// GetRoleInfoUrl read by key.
	/// </summary>
	public class SrvList
	{
		public string refer { get; set; }
		public IList<SrvInfo> serverData { get; set; }
		public IList<SrvGroup> serverGroup { get; set; }

		public List<string> whitelist { get; set; }
		public List<string> referArr { get; set; }

		public JObject custom { get; set; }
	}

	/// <summary>
	/// Holds the servers that share a group's name and tag.
	/// </summary>
	public class GroupData
	{
		public List<SrvInfo> serverList { get; set; }
		public string name { get; set; }
		public string tag { get; set; }
	}

	public class ImageData
	{
		public string img { get; set; }
		public string url { get; set; }
	}

	public class ImageList
	{
		public IList<ImageData> flash { get; set; }
	}

	public class NoticeData
	{
		public string title { get; set; }
		public string url { get; set; }
	}

	public class NoticeList
	{
		public IList<NoticeData> news { get; set; }
	}

	public class GameVersion
	{
		public string version { get; set; }
	}


	/// <summary>
	/// Shared launcher state, reached through Instance. The model list must be loaded into
	/// _modelList before any per-game lookup runs.
	/// </summary>
	public class ServerController
    {
		public static ServerController Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// This is a template whose "%s" is filled with _channelId by GetModelURL.
		/// </summary>
		public string _url_modInfo { get; set; }
		public string _channelId { get; set; }
		public ModelList _modelList { get; set; }
		public SrvList _srvList { get; set; }
		public GameVersion _gameVersion { get; set; }
		public GameVersion _localGameVersion { get; set; }
		public string _selectGame { get; set; }
		public string _selectServerId { get; set; }
		public int _selectServerIndex { get; set; }

		public int _resolutionIndex { get; set; }

		public string _whiteListUrl { get; set; }

		public string _selfIp { get; set; }

		/// <summary>
		/// Appended verbatim after every download, version and patch file name built below.
		/// </summary>
		public string _modResVer { get; set; }

		/// <summary>
		/// Server ids where the account has a role. They are checked by IsHaveRole and
		/// ServerHaveRole.
		/// </summary>
		public List<string> _roleServerList = new List<string>();

		public string _account { get; set; }
		public string _password { get; set; }

		/// <summary>
		/// Set by RefreshRealName and read by XinXinSDK.RequestRegist to decide whether phone and
		/// identity fields are needed.
		/// </summary>
		public bool _needRealName { get; set; }

		public string _macUrl { get; set; }

		/// <summary>
		/// Read by XYSDK as the aid it sends. When null or empty, XYSDK sends "0", and
		/// RequestPlaceAccount refuses to run.
		/// </summary>
		public string agent_id { get; set; }
		public string place_id { get; set; }

		public string _defaultVersion { get; set; }

		private static ServerController instance = new ServerController();

		/// <summary>
		/// Sets the fixed defaults. The selection starts at index 0 with an empty server id.
		/// </summary>
		public ServerController()
		{
			_url_modInfo = "http://list.platform.example/modlist/modlist_%s.txt";
			_channelId = "19000";
			_defaultVersion = "1.3.2";
			_whiteListUrl = "http://backend.example/kingapi?action=checkBlack";
			_macUrl = "http://backend.example/extapi?action=mac";

			_selectServerIndex = 0;
			_selectServerId = "";
		}

		/// <summary>
		/// Fills the channel into the template, so "modlist_%s.txt" becomes "modlist_19000.txt"
		/// with the default channel.
		/// </summary>
		public string GetModelURL()
		{
			return _url_modInfo.Replace("%s", _channelId);
		}


		/// <summary>
		/// Returns "" rather than null for an unknown game. The "%s" replacement works the same way
		/// as in GetModelURL.
		/// </summary>
		public string GetServerListURL(string gameId)
		{
			ModelData data = GetModelDataByGame(gameId);
			if (data != null)
			{
				return data.srvlist.Replace("%s", _channelId);
			}
			return "";
		}

		/// <summary>
		/// Linear search that returns the first entry whose id matches, or null. It dereferences
		/// _modelList, so the list must be loaded first.
		/// </summary>
		public ModelData GetModelDataByGame(string gameId)
		{
			int count = _modelList.modData.Count;
			for (int i = 0; i < count; i++)
			{
				ModelData d = _modelList.modData[i];
				if (d.id == gameId)
				{
					return d;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds "?v=" plus a timestamp, so each call gives a different URL. Returns "" for an
		/// unknown game or an empty imageURL.
		/// </summary>
		public string GetImageURL(string gameId)
		{
			ModelData data = GetModelDataByGame(gameId);
			if (data != null && data.imageURL.Length > 0)
			{
				return data.imageURL + "?v=" + Utils.GetTimestamp();
			}
			return "";
		}

		/// <summary>
		/// Same pattern as GetImageURL, using the notice URL field.
		/// </summary>
		public string GetNoticeURL(string gameId)
		{
			ModelData data = GetModelDataByGame(gameId);
			if (data != null && data.noticeRUL.Length > 0)
			{
				return data.noticeRUL + "?v=" + Utils.GetTimestamp();
			}
			return "";
		}

		public string GetGameName(string gameId)
		{
			ModelData data = GetModelDataByGame(gameId);
			if (data != null)
			{
				return data.gameName;
			}

			return "";


		}

		/// <summary>
		/// Returns null when the game is unknown or has no winURL. For example, winURL "W/" and
		/// gameId "g1" give "W/g1_version.txt", followed by _modResVer.
		/// </summary>
		public string GetGameVersionUrl(string gameId)
		{
			ModelData data = GetModelDataByGame(gameId);
			if (data == null || data.winURL.Length < 1)
			{
				return null;
			}

			return data.winURL + gameId + "_version.txt" + _modResVer;

		}

		/// <summary>
		/// Builds the full package URL the same way, ending in ".zip" plus _modResVer.
		/// </summary>
		public string GetGameUrl(string gameId)
		{
			ModelData data = GetModelDataByGame(gameId);

			if (data == null || data.winURL.Length < 1)
			{
				return null;
			}

			return data.winURL + gameId + ".zip" + _modResVer;
		}

		/// <summary>
		/// Returns true when a download is needed, which is when the game's start file is missing.
		/// </summary>
		public bool CheckGameDownload(string gameId)
		{
			string gameName = GetGameName(gameId);
			if (gameName == null)
			{
				return true;
			}

			if (File.Exists(Utils.getGameStartPath(gameId, gameName))) 
			{ 
				return false; 
			}

			return true;
		}

		/// <summary>
		/// Returns false only when the game is installed, the local version file exists, and both
		/// loaded versions are non-null and equal. Anything else, including versions not yet
		/// loaded, counts as needing an update.
		/// </summary>
		public bool CheckGameUpdate(string gameId)
		{
			if (CheckGameDownload(gameId)) { return true; }

			bool isExists = File.Exists(Utils.getGameVersionPath(gameId));
			if (!isExists)
			{
				return true;
			}

			if (_gameVersion != null && _localGameVersion != null && _gameVersion.version == _localGameVersion.version)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike GetGameUrl, this does not check for an empty winURL; it returns null only for an
		/// unknown game.
		/// </summary>
		public string GetUpdateUrl(string gameId)
		{
			ModelData data = GetModelDataByGame(gameId);
			if (data == null)
			{
				return null;
			}
			return data.winURL + gameId + "_patch.zip" + _modResVer;
		}

		/// <summary>
		/// Temporary download target for the patch, placed in the game path with a ".tmp" suffix.
		/// </summary>
		public string GetUpdatePath(string gameId)
		{
			return Utils.getGamePath() + gameId + "_patch.zip.tmp";
		}

		/// <summary>
		/// Returns null until a server list has been assigned.
		/// </summary>
		public JObject GetCustom()
		{
			if (_srvList == null)
			{
				return null;
			}
			return _srvList.custom;
		}

		/// <summary>
		/// Null when no server list is loaded. Otherwise it returns the custom "roleinfoUrl" value
		/// as text.
		/// </summary>
		public string GetRoleInfoUrl()
		{
			JObject obj = GetCustom();
			if (obj == null)
			{
				return null;
			}
			return obj["roleinfoUrl"].ToString();
		}

		public bool IsHaveRole()
		{
			if (_roleServerList != null && _roleServerList.Count > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Exact string match of srvId against the role server list. An empty or null list gives
		/// false.
		/// </summary>
		public bool ServerHaveRole(string srvId)
		{
			if (_roleServerList != null && _roleServerList.Count > 0)
			{
				foreach (string i in _roleServerList)
				{
					if (i == srvId)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The requirement defaults to on. An unknown game or a null realName gives true. For
		/// example, realName "0" gives false and "1" gives true.
		/// </summary>
		public void RefreshRealName(string gameId)
		{
			ModelData data = GetModelDataByGame(gameId);
			if (data != null && data.realName != null && data.realName != "1")
			{
				_needRealName = false;
			}
			else
			{
				_needRealName = true;
			}
		}

		/// <summary>
		/// True only when both account and password are non-empty, as after XinXinSDK.RequestRegist
		/// succeeds.
		/// </summary>
		public bool IsRegistered()
		{
			if (_account != null && _account.Length > 0 && _password != null && _password.Length > 0)
			{
				return true;
			}

			return false;
		}

	}



}
