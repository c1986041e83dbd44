// Stand-in for the config ("flights") server: a small HTTP server on 127.0.0.1 that answers the flight request from a tables file and serves asset-bundle files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

public class ConfigServer : IDisposable
{
	// Where the build copies the tables file and the bundles/ folder.
	static readonly string DefaultFolder = Path.Combine(AppContext.BaseDirectory, "ConfigServer", "Data");

	readonly TcpListener listener;

	// The tables file: "flight N", then each table as "[Name]", a tab-separated header line and
	// one line a row; "#" lines are comments.
	public string TablesPath;
	readonly string bundlesFolder;

	// "ok" answers the tables; a number answers that HTTP status; any other word answers that status line.
	public string Status = "ok";

	// When set, the closing flight line says this number instead of the opening one's.
	public int? ClosingFlight;

	// Each request's path and query, in order.
	public readonly List<string> Requests = new List<string>();

	public ConfigServer()
	{
		TablesPath = Path.Combine(DefaultFolder, "tables.txt");
		bundlesFolder = Path.Combine(DefaultFolder, "bundles");
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
		Task.Run(Serve);
	}

	public string BaseUrl { get; private set; }

	public void Dispose()
	{
		listener.Stop();
	}

	// md5(md5(udid) + appName + flight + udid + version), lower-case hex, as the game's kaServerUtils.GetHash makes it.
	static string Hash(string appName, string flight, string udid, string version)
	{
		return Md5(Md5(udid) + appName + flight + udid + version);
	}

	static string Md5(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	async Task Serve()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Handle(client);
			}
			catch (Exception)
			{
				// A connection that broke off: the next one is served.
			}
		}
	}

	void Handle(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string target = (reader.ReadLine() ?? "").Split(' ').ElementAtOrDefault(1) ?? "/";
			while (!string.IsNullOrEmpty(reader.ReadLine()))
			{
			}
			lock (Requests)
			{
				Requests.Add(target);
			}
			int code = 200;
			byte[] body;
			try
			{
				body = Answer(target, ref code);
			}
			catch (Exception e)
			{
				code = 500;
				body = Encoding.UTF8.GetBytes(e.Message);
			}
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + code + " " + Reason(code) + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}

	static string Reason(int code)
	{
		return code == 200 ? "OK" : code == 404 ? "Not Found" : code == 500 ? "Internal Server Error" : "Error";
	}

	byte[] Answer(string target, ref int code)
	{
		string path = target.Split('?')[0];
		if (path.Contains("/bundles/"))
		{
			string file = Path.Combine(bundlesFolder, Path.GetFileName(path));
			if (!File.Exists(file))
			{
				code = 404;
				return new byte[0];
			}
			return File.ReadAllBytes(file);
		}
		int status;
		if (int.TryParse(Status, out status))
		{
			code = status;
			return new byte[0];
		}
		return Encoding.UTF8.GetBytes(FlightAnswer(Query(target)));
	}

	static Dictionary<string, string> Query(string target)
	{
		Dictionary<string, string> query = new Dictionary<string, string>();
		int start = target.IndexOf('?');
		if (start >= 0)
		{
			foreach (string pair in target.Substring(start + 1).Split('&'))
			{
				string[] parts = pair.Split(new[] { '=' }, 2);
				query[parts[0]] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
			}
		}
		return query;
	}

	string FlightAnswer(Dictionary<string, string> query)
	{
		string[] names = { "appName", "flight", "udid", "version", "hash" };
		if (names.Any(name => !query.ContainsKey(name)))
		{
			return "status=error;;;\nError::0000002;;;\n";
		}
		if (query["hash"] != Hash(query["appName"], query["flight"], query["udid"], query["version"]))
		{
			return "status=error;;;\nError::0000003;;;\n";
		}
		if (Status != "ok")
		{
			return "status=" + Status + ";;;\n";
		}

		StringBuilder answer = new StringBuilder("status=ok;;;\n");
		int flight = 0;
		string table = null;
		string[] columns = null;
		int row = 0;
		foreach (string line in File.ReadAllLines(TablesPath))
		{
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] cells = line.Split('\t');
			if (table == null && cells[0] == "flight")
			{
				flight = int.Parse(cells[1]);
				answer.Append("flight=" + flight + ";;;\n");
			}
			else if (line.StartsWith("["))
			{
				table = line.Trim('[', ']');
				columns = null;
			}
			else if (columns == null)
			{
				columns = cells;
			}
			else
			{
				IEnumerable<string> values = columns.Select((column, i) => column + "=" + (i < cells.Length ? cells[i] : ""));
				answer.Append("dataType=" + table + ";;;dataValue=" + string.Join(";", values) + ";;;row=" + ++row + "\n");
			}
		}
		answer.Append("flight=" + (ClosingFlight ?? flight) + ";;;\n");
		return answer.ToString();
	}
}
