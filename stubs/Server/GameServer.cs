// Stand-in of the game server: the HTTP front (POST /AT_Online2/<path>.php and /Moregames/<name>), dispatch and reply helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace AtoServer
{
	public partial class GameServer : IDisposable
	{
		public const string SEP = "` ";
		public const string Version = "1.3.0";

		readonly HttpListener listener = new HttpListener();
		readonly Thread thread;
		readonly Dictionary<string, Func<string[], string>> handlers = new Dictionary<string, Func<string[], string>>();
		public readonly Game Game = new Game();
		public bool Verbose;
		public int Port { get; private set; }

		// Starts serving http://127.0.0.1:port/ on a background thread; Dispose (or Stop) ends it.
		public static GameServer Start(int port, bool verbose = false)
		{
			return new GameServer(port, verbose);
		}

		GameServer(int port, bool verbose)
		{
			Port = port;
			Game.Ahead = TimeSpan.Zero;
			Verbose = verbose;
			AddLogin(); AddAirport(); AddPlane(); AddRoute(); AddCompany(); AddAlliance(); AddMessage(); AddShop();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (!listener.IsListening) return;
			listener.Stop();
			listener.Close();
		}

		public void Dispose() { Stop(); }

		public static void Main(string[] args)
		{
			int port = 8284;
			bool verbose = false;
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "-v") verbose = true;
				else if (args[i].StartsWith("--")) i++;	// a turn setting and its value (Game.SetTurns)
				else port = int.Parse(args[i]);
			}
			using (GameServer server = Start(port, verbose)) {
				server.Game.SetTurns(args);
				Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/");
				Thread.Sleep(Timeout.Infinite);
			}
		}

		void Loop()
		{
			while (listener.IsListening) {
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch { return; }
				try { Serve(ctx); } catch (Exception e) { if (Verbose) Console.WriteLine(e); }
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			string body;
			using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			int status = 200;
			string reply;
			byte[] image = null;
			if (path.StartsWith("/Moregames/")) {
				reply = path == "/Moregames/get_ad_info.php" ? AdInfo() : null;
				if (reply == null && (image = AdImage(path.Substring(11))) != null) reply = "image";
			} else if (path.StartsWith("/AT_Online2/") && path.EndsWith(".php")) {
				string name = path.Substring(12, path.Length - 16);
				reply = Handle(name, Param(body));
			} else {
				reply = null;
			}
			if (reply == null) { status = 404; reply = "not_found"; }
			if (Verbose) Console.WriteLine(path + " <- " + Param(body) + "\n   -> " + (reply.Length > 300 ? reply.Substring(0, 300) + "..." : reply));
			byte[] bytes = image ?? Encoding.UTF8.GetBytes(reply);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}

		// The decoded param of a body "ato=" + TGEncode.Encode(param) (URL-decoded first if a client escaped it).
		static string Param(string body)
		{
			int at = body.IndexOf("ato=");
			if (at < 0) return "";
			string code = body.Substring(at + 4);
			if (code.Contains("%")) code = WebUtility.UrlDecode(code);
			try { return TGlib.TGEncode.Decode(code); } catch { return ""; }
		}

		// Runs one handler on the split param; null when the path is unknown.
		public string Handle(string name, string param)
		{
			Func<string[], string> h;
			if (!handlers.TryGetValue(name, out h)) return null;
			string[] a = param.Split(SEP);
			lock (Game) {
				Game.Settle(Game.Clock);
				try { return h(a); } catch (Exception e) {
					if (Verbose) Console.WriteLine(e);
					return "bad_request";
				}
			}
		}

		// Handler of a call that ends in [U, P]: null user gives userinfo_mismatch.
		void On(string name, Func<string[], User, string> h)
		{
			handlers[name] = a => {
				User u = a.Length >= 2 ? Game.Auth(a[a.Length - 2], a[a.Length - 1]) : null;
				return u == null ? "userinfo_mismatch" : h(a, u);
			};
		}

		void Open(string name, Func<string[], string> h) { handlers[name] = h; }

		// Joins reply fields with SEP (lists are flattened); floats in invariant culture.
		public static string J(params object[] f)
		{
			List<string> list = new List<string>();
			Add(list, f);
			return string.Join(SEP, list);
		}

		static void Add(List<string> list, object o)
		{
			if (o is System.Collections.IEnumerable && !(o is string)) {
				foreach (object x in (System.Collections.IEnumerable)o) Add(list, x);
				return;
			}
			list.Add(Convert.ToString(o, CultureInfo.InvariantCulture));
		}

		public static int I(string s) { return int.Parse(s.Trim(), CultureInfo.InvariantCulture); }
		public static long L(string s) { return long.Parse(s.Trim(), CultureInfo.InvariantCulture); }
	}
}
