using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as a player starts it: a fresh process's state, the Title scene, the server stand-in on a free
// loopback port that the SERVER_URL setting points at, and the player's typed commands.
public sealed class Game : IDisposable
{
	public readonly AtoServer.GameServer Server;
	readonly Player.Commands commands = new Player.Commands();
	readonly string prefs = Path.GetTempFileName();

	public Game(string playerPrefs = "")
	{
		// Port 0 lets the system pick a free loopback port. The probe is stopped so the server can
		// bind that number.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server = AtoServer.GameServer.Start(port);

		// SERVER_URL is written first and the caller's prefs follow it. PLAYERPREFS points the
		// game at this file.
		File.WriteAllText(prefs, "SERVER_URL=http://127.0.0.1:" + port + "/\n" + playerPrefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		// Statics return to their first values before the host resets and Title starts, so nothing
		// from an earlier test carries over.
		ForgetStatics();
		Host.Quiet = true;
		Host.Reset();
		Host.Start("Title");
		// One frame lets the Title scene start.
		Host.Frame();
	}

	// What a new process holds: the game's static fields as they are before any test runs.
	static readonly System.Collections.Generic.Dictionary<FieldInfo, object> firstStatics = new System.Collections.Generic.Dictionary<FieldInfo, object>();
	/// <summary>
	/// This runs once when the module loads, before any test, so the values kept are those of a
	/// fresh process.
	/// </summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void KeepFirstStatics()
	{
		// Open generic types are skipped because their static fields cannot be read. Const and
		// readonly fields are left out because they cannot change between tests.
		foreach (Type t in typeof(Global).Assembly.GetTypes())
			if (!t.ContainsGenericParameters)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) firstStatics[f] = f.GetValue(null);
	}
	static void ForgetStatics()
	{
		// The kept value is the same object reference, so a static collection a test changed in
		// place stays changed.
		foreach (System.Collections.Generic.KeyValuePair<FieldInfo, object> kv in firstStatics) kv.Key.SetValue(null, kv.Value);
	}

	public Global gl { get { return SceneLoader.gl; } }

	// Runs typed commands; returns what they print. A command the player could not give fails the test.
	public string Run(params string[] lines)
	{
		string output = "";
		foreach (string line in lines) {
			string o = commands.Run(line);
			// Output starting with "error:" marks a command the player could not give; the failure
			// names the command.
			Assert.False(o.StartsWith("error:"), line + " -> " + o);
			output += o + "\n";
		}
		return output;
	}

	public string Screen { get { return commands.Show(); } }

	public GameObject Active(string nameOrPath) { return Player.Commands.FindActive(nameOrPath); }

	public string Text(string nameOrPath)
	{
		GameObject go = Active(nameOrPath);
		Assert.True(go != null, nameOrPath + " is not on screen; errors:\n" + string.Join("\n", Host.Errors));
		return go.GetComponent<UnityEngine.UI.Text>().text;
	}

	// The message box on screen shows message N of the language file.
	public void AssertMessage(int msgIdx)
	{
		Assert.True(Active("MessageBoxVC(Clone)") != null, "no message box:\n" + Screen);
		Assert.Equal(msgIdx, gl.MessageIndex);
	}

	// Registers a player from the title, as the nickname screen does, and enters GameMain.
	public void Register(string nickname)
	{
		Run("tap TitleVC OnTouchLogin 0", "wait 1", "tap TitleVC RegisterNickname " + nickname, "wait 3");
	}

	// Ann comes back to a company the server holds (as the test sets it up) and logs in from the title.
	public static Game Returning(Action<AtoServer.Game, AtoServer.User> setup)
	{
		// The saved id must be the one the server hands out for this registration, and that is
		// checked at once.
		Game game = new Game("CHECK_USER_ID=AT00000003\nCHECK_USER_PW=abcdefghij\nSAVE_CH=1\n");
		AtoServer.User ann = game.Server.Game.Register("abcdefghij", "Ann");
		Assert.Equal("AT00000003", ann.UserId);
		// Because the tutorial is marked done, the login does not start it; Play skips it instead.
		ann.TutorialDone = 1;
		// The setup runs before the login, so the client loads the company as it was set up.
		setup(game.Server.Game, ann);
		game.Run("wait 1", "tap TitleVC OnTouchLogin 0", "wait 3", "tap TurnOverVC(Clone) OnTouchDestroy");
		return game;
	}

	// Registers, skips the tutorial and closes the turn-over splash: the globe of GameMain, ready for a job.
	public void Play(string nickname)
	{
		Register(nickname);
		Run("tap TutorialVC(Clone) Skip", "tap MessageBoxVC(Clone)/Box/buttonOk", "wait 2", "tap TurnOverVC(Clone) OnTouchDestroy");
	}

	public void Dispose()
	{
		// The server stops first, then the host, then the prefs file the game was reading is
		// removed.
		Server.Stop();
		Host.Reset();
		Environment.SetEnvironmentVariable("PLAYERPREFS", null);
		File.Delete(prefs);
	}
}
