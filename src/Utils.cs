/*
 * Static helpers for Unix timestamps, query strings, MD5 hex digests, URL escaping, redirecting
 * URLs through configured roots, and install paths. Every path helper builds on getGamePath, so
 * each game gets a folder named by its id beside the executable, holding <gameName>.exe and
 * <id>_version.txt.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace YscqLauncher
{
	public class Utils
	{
		public static string GetTimestamp()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		}

		public static string BuildQuery(Dictionary<string, string> param)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> pair in param)
			{
				// Keys and values are joined unescaped in enumeration order, so {a:1, b:2} gives
				// "a=1&b=2" and an empty dictionary gives an empty string.
				pairs.Add(pair.Key + "=" + pair.Value);
			}
			return string.Join("&", pairs);
		}

		public static string Md5(string text, bool upper)
		{
			using (MD5 md5 = MD5.Create())
			{
				StringBuilder hex = new StringBuilder();
				foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
				{
					// Each byte becomes two hex digits, so the 16-byte hash gives 32 characters,
					// upper or lower case by the flag.
					hex.Append(b.ToString(upper ? "X2" : "x2"));
				}
				return hex.ToString();
			}
		}

		public static void SetCertificatePolicy()
		{
			ServicePointManager.ServerCertificateValidationCallback = delegate { return true; };
		}

		public static void ShowMessage(string text, string caption, System.Windows.MessageBoxButton button)
		{
			System.Windows.MessageBox.Show(text, caption, button);
		}

		public static void OpenUrl(string url)
		{
			Process.Start(url);
		}

		public static string Encode(string text)
		{
			return Uri.EscapeUriString(text);
		}

		//the server roots in the .config's appSettings point the calls at another server
		public static string GetUrl(string url)
		{
			foreach (string root in ConfigurationManager.AppSettings.AllKeys)
			{
				if (url.StartsWith(root))
				{
					return ConfigurationManager.AppSettings[root] + url.Substring(root.Length);
				}
			}
			return url;
		}

		public static string getGamePath()
		{
			// Trimming and then appending one separator makes the result end in exactly one,
			// whether or not BaseDirectory already had it.
			return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		}

		public static string getGameStartPath(string gameId, string gameName)
		{
			return getGamePath() + gameId + Path.DirectorySeparatorChar + gameName + ".exe";
		}

		public static string getGameVersionPath(string gameId)
		{
			return getGamePath() + gameId + Path.DirectorySeparatorChar + gameId + "_version.txt";
		}
	}
}
