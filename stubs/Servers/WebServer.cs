// Stand-in for the two web services the game fetches (the freegeoip.net geo-location service and the game's Google Play store page): a small HTTP server on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
	// GET /json/ answers the asking address's country, GET /json/ADDRESS that address's (the
	// geo-location service's JSON: ip, country_code, country_name); GET /store/apps/details?...
	// answers a store page whose softwareVersion is the setting STORE_SOFTWARE_VERSION (default
	// "1.25"). Anything else is 404.
	public class WebServer
	{
		// The geo-location table: address prefix, country code, country name (first match wins).
		static readonly string[,] Countries =
		{
			{ "127.", "FI", "Finland" },
			{ "::1", "FI", "Finland" },
			{ "10.", "FI", "Finland" },
			{ "192.168.", "FI", "Finland" },
			{ "8.8.", "US", "United States" },
			{ "81.", "GB", "United Kingdom" },
			{ "85.", "DE", "Germany" },
		};

		TcpListener listener;
		Thread thread;

		public int Port { get; private set; }

		// The addresses to give the game (settings GEO_LOCATION_URL and STORE_PAGE_URL).
		public string GeoLocationUrl
		{
			get { return "http://127.0.0.1:" + Port + "/json/"; }
		}

		public string StorePageUrl
		{
			get { return "http://127.0.0.1:" + Port + "/store/apps/details?id=com.pribevik.driveahead&hl=en"; }
		}

		// Listens on 127.0.0.1 at the port (0 = any free port); returns the port.
		public int Start(int port)
		{
			if (listener != null)
			{
				throw new InvalidOperationException("The web server is already running.");
			}
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			TcpListener listening = listener;
			thread = new Thread(() => Serve(listening));
			thread.IsBackground = true;
			thread.Name = "WebServer";
			thread.Start();
			return Port;
		}

		public void Stop()
		{
			if (listener == null)
			{
				return;
			}
			listener.Stop();
			thread.Join(2000);
			listener = null;
			thread = null;
		}

		static void Serve(TcpListener listening)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listening.AcceptTcpClient();
				}
				catch (SocketException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				catch (InvalidOperationException)
				{
					return;
				}
				try
				{
					Answer(client);
				}
				catch (IOException)
				{
				}
				catch (SocketException)
				{
				}
				finally
				{
					client.Close();
				}
			}
		}

		static void Answer(TcpClient client)
		{
			NetworkStream stream = client.GetStream();
			stream.ReadTimeout = 5000;
			string head = ReadHead(stream);
			string[] request = head.Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
			string method = request[0];
			string target = request.Length > 1 ? request[1] : "/";
			// The query string is cut off and never read, so every id and hl value gets the same
			// Drive Ahead page, whereas the real store answers each app and language with its own
			// page.
			string path = target;
			int mark = target.IndexOf('?');
			if (mark >= 0)
			{
				path = target.Substring(0, mark);
			}
			string asking = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();

			int status = 200;
			string type = "application/json; charset=utf-8";
			string body;
			if (method != "GET" && method != "HEAD")
			{
				status = 405;
				type = "text/plain; charset=utf-8";
				body = "Method not allowed\n";
			}
			else if (path == "/json" || path.StartsWith("/json/"))
			{
				string address = path.Length > 6 ? Uri.UnescapeDataString(path.Substring(6)).TrimEnd('/') : "";
				body = GeoLocation(address.Length > 0 ? address : asking);
			}
			else if (path == "/store/apps/details")
			{
				type = "text/html; charset=utf-8";
				body = StorePage();
			}
			else
			{
				status = 404;
				type = "text/plain; charset=utf-8";
				body = "Not found\n";
			}

			byte[] content = Encoding.UTF8.GetBytes(body);
			string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Method Not Allowed";
			StringBuilder response = new StringBuilder();
			response.Append("HTTP/1.1 ").Append(status).Append(' ').Append(reason).Append("\r\n");
			response.Append("Content-Type: ").Append(type).Append("\r\n");
			response.Append("Content-Length: ").Append(content.Length).Append("\r\n");
			response.Append("Connection: close\r\n\r\n");
			byte[] header = Encoding.ASCII.GetBytes(response.ToString());
			stream.Write(header, 0, header.Length);
			if (method != "HEAD")
			{
				stream.Write(content, 0, content.Length);
			}
			stream.Flush();
		}

		// The request line and headers, up to the blank line (at most 16 KB).
		static string ReadHead(NetworkStream stream)
		{
			StringBuilder head = new StringBuilder();
			while (head.Length < 16384)
			{
				int b = stream.ReadByte();
				if (b < 0)
				{
					break;
				}
				head.Append((char)b);
				if (head.Length >= 4 && head[head.Length - 1] == '\n' && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
				{
					break;
				}
			}
			return head.ToString();
		}

		static string GeoLocation(string address)
		{
			string code = "US";
			string name = "United States";
			for (int i = 0; i < Countries.GetLength(0); i++)
			{
				if (address.StartsWith(Countries[i, 0]))
				{
					code = Countries[i, 1];
					name = Countries[i, 2];
					break;
				}
			}
			Newtonsoft.Json.Linq.JObject answer = new Newtonsoft.Json.Linq.JObject();
			answer["ip"] = address;
			answer["country_code"] = code;
			answer["country_name"] = name;
			return answer.ToString(Newtonsoft.Json.Formatting.None);
		}

		/// <summary>
		/// The real store page carries the whole listing; this one holds only a title, a heading
		/// and the Current Version block.
		/// </summary>
		static string StorePage()
		{
			string version = Environment.GetEnvironmentVariable("STORE_SOFTWARE_VERSION");
			if (string.IsNullOrEmpty(version))
			{
				version = "1.25";
			}
			return "<!DOCTYPE html>\n<html><head><title>Drive Ahead! - Apps on Google Play</title></head>\n<body>\n"
				+ "<h1>Drive Ahead!</h1>\n<div class=\"meta-info\"><div class=\"title\">Current Version</div>"
				+ "<div class=\"content\" itemprop=\"softwareVersion\"> " + version + "  </div></div>\n</body></html>\n";
		}
	}
}
