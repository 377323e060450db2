// Stand-in of the game's server on 127.0.0.1: redeem codes (use_sncode/) and the version check
// (version/). Not the real server: a small HTTP listener with its own code table.
//   dotnet run --project stubs/Server -- [--port 8931] [--version 1.0.0] [--codes sncodes.txt]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

public class GameServer
{
	class Code
	{
		public string state;
		public int uses;
		public Dictionary<string, int> items = new Dictionary<string, int>();
	}

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Code> codes = new Dictionary<string, Code>();
	public readonly string Version;

	public GameServer(int port, string version, string codesFile)
	{
		Version = version;
		foreach (string line in File.ReadAllLines(codesFile))
		{
			string[] f = line.Split('\t');
			if (line.StartsWith("#") || f.Length < 3)
				continue;
			Code c = new Code { state = f[1], uses = int.Parse(f[2]) };
			if (f.Length > 3)
				foreach (string item in f[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					c.items[item.Split(':')[0]] = int.Parse(item.Split(':')[1]);
			codes[f[0]] = c;
		}
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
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

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try
			{
				ctx = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
			string answer;
			try
			{
				answer = Answer(ctx.Request.Url.AbsolutePath, body);
			}
			catch (Exception)
			{
				answer = "{\"result\":-2}";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	string Answer(string path, string body)
	{
		if (path == "/version/")
			return "{\"version\":\"" + Version + "\"}";
		if (path == "/use_sncode/")
			return Redeem(body);
		return "{\"result\":-1}";
	}

	// The body is kwargs=<json>, the json not url-encoded.
	string Redeem(string body)
	{
		if (!body.StartsWith("kwargs="))
			return "{\"result\":-1}";
		JsonData args = JsonMapper.ToObject(body.Substring(7));
		if (!args.Keys.Contains("sncode"))
			return "{\"result\":-1}";
		lock (codes)
		{
			Code c;
			if (!codes.TryGetValue(args["sncode"].ToString(), out c))
				return "{\"result\":-6}";
			if (c.state == "inactive")
				return "{\"result\":-3}";
			if (c.state == "expired")
				return "{\"result\":-4}";
			if (c.uses <= 0)
				return "{\"result\":-5}";
			int bags;
			if (args.Keys.Contains("empty_bags") && int.TryParse(args["empty_bags"].ToString(), out bags) && bags < c.items.Count)
				return "{\"result\":-7}";
			c.uses--;
			List<string> items = new List<string>();
			foreach (KeyValuePair<string, int> kv in c.items)
				items.Add("\"" + kv.Key + "\":" + kv.Value);
			return "{\"result\":0,\"jiang_lis\":{" + string.Join(",", items) + "}}";
		}
	}

	public static void Main(string[] args)
	{
		int port = 8931;
		string version = "1.0.0";
		string file = Path.Combine(AppContext.BaseDirectory, "sncodes.txt");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port")
				port = int.Parse(args[i + 1]);
			else if (args[i] == "--version")
				version = args[i + 1];
			else if (args[i] == "--codes")
				file = args[i + 1];
		}
		GameServer server = new GameServer(port, version, file);
		server.Start();
		Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/ (version " + version + ")");
		Thread.Sleep(Timeout.Infinite);
	}
}
