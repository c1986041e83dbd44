using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class LobbyTests
{
	private const string ToLevelMap = "run 3\ntap TapToStartButton\nrun 5";

	[Fact]
	public void HostCreatesLobbyNamedAndAnnounced()
	{
		Game game = new Game(data => Prefs(data, null));
		string look = game.Do(ToLevelMap + "\nlook");

		string name = PlayerPrefs.GetString("USER_LOBBY_NAME");
		Assert.NotEmpty(name);
		Assert.Contains("RedPlayerName (220, 460) text=\"" + name + "\"", look);
		using (UdpClient listener = Listener())
		{
			game.Do("run 2");
			IPEndPoint from = null;
			string announcement;
			do
			{
				announcement = Encoding.UTF8.GetString(listener.Receive(ref from));
			}
			while (!announcement.Contains("name=" + name + "\n"));
			Assert.Contains("stage=*Campfire*$0\n", announcement);
			Assert.Contains("limit=4\n", announcement);
		}
	}

	[Fact]
	public void GuestFindsLobbyJoinsAndBothListTwoPlayers()
	{
		using (Peers peers = Joined())
		{
			Assert.Contains("YellowPlayerName (60, 460) text=\"Guest Cave\"", peers.Until(peers.Host, look => look.Contains("Guest Cave")));
			Assert.Contains("YellowPlayerName (60, 460) text=\"Host Cave\"", peers.Until(peers.Guest, look => look.Contains("Host Cave")));
		}
	}

	[Fact]
	public void HostKicksGuestAfterConfirming()
	{
		using (Peers peers = Joined())
		{
			peers.Until(peers.Host, look => look.Contains("Guest Cave"));
			string kick = peers.Host.Do("tap LobbyButton\nrun 1\ntap PlayerAvatar1\ntap KickButton\nlook\ntap YesButton");
			Assert.Contains("text=\"Kick Guest Cave from the lobby?\"", kick);

			Assert.DoesNotContain("Guest Cave", peers.Until(peers.Host, look => !look.Contains("Guest Cave")));
			Assert.DoesNotContain("Host Cave", peers.Until(peers.Guest, look => !look.Contains("Host Cave")));
		}
	}

	[Fact]
	public void WifiOffLeavesOrClosesLobbyAndOnCreatesItAgain()
	{
		using (Peers peers = Joined())
		{
			peers.Until(peers.Host, look => look.Contains("Guest Cave"));
			peers.Guest.Do("tap SettingsButton\nrun 1\ntap WifiButton");
			Assert.DoesNotContain("Guest Cave", peers.Until(peers.Host, look => !look.Contains("Guest Cave")));

			Assert.DoesNotContain("PlayerName", peers.Host.Do("tap SettingsButton\nrun 1\ntap WifiButton\nrun 1\nlook"));
			Assert.Contains("RedPlayerName (220, 460) text=\"Host Cave\"", peers.Host.Do("tap WifiButton\nrun 1\nlook"));
		}
	}

	[Fact]
	public void HostStartsStageGuestFollowsAndTheLevelStaysInStep()
	{
		using (Peers peers = Joined())
		{
			peers.Until(peers.Host, look => look.Contains("Guest Cave"));
			// Stage 3 is a tutorial stage, which a host with players may not start; stage 4 is the first other.
			Assert.Contains("This stage can only be played alone.", peers.Host.Do("touch 470 180\nrun 1\nlook\ntap Ok\nrun 1"));
			// The host's loading screen stays while the guest has not loaded the level.
			peers.Host.Do("touch 640 260\nrun 1\ntap Battle\nrun 8");
			Assert.Equal("GameScene", peers.Host.Do("scene").Trim());
			Assert.Contains("LoadingText", peers.Host.Do("look"));

			Assert.Equal("GameScene", peers.Until(peers.Guest, scene => scene.Trim() == "GameScene", "run 0.5\nscene").Trim());
			Assert.DoesNotContain("LoadingText", peers.Until(peers.Host, look => !look.Contains("LoadingText")));
			string guest = peers.Until(peers.Guest, look => !look.Contains("LoadingText"));
			Assert.DoesNotContain("LoadingText", guest);
			// The altar the host made while loading is on the guest's map too.
			Assert.Contains("AltarSprite (900, 480)", guest);
			lock (peers.Guest.Errors)
			{
				Assert.DoesNotContain("Exception", peers.Guest.Errors.ToString());
			}

			// The guest closes its god ability intros and walks its hero: its copy on the host walks there too.
			peers.Guest.Do("tap GodIntroOk\nrun 1\ntap GodIntroOk\nrun 1\ntouch 600 400\nrun 3");
			Assert.Contains("HeroMain(Clone) (600, 400)", peers.Until(peers.Host, look => look.Contains("HeroMain(Clone) (600, 400)")));

			// The host's hero walks to a cave slot and builds a cave (70 pebbles): the guest's pebbles and copy of the hero follow.
			peers.Host.Do("run 1\ntap GodIntroOk\nrun 1\ntap GodIntroOk\ntouch 470 200\nrun 3\ntap GruntCaveButton(Clone)\nrun 1");
			guest = peers.Until(peers.Guest, look => look.Contains("text=\"230\"") && look.Contains("HeroMain(Clone) (470, 200)"));
			Assert.Contains("PebbleText (-440, 330) text=\"230\"", guest);
			Assert.Contains("HeroMain(Clone) (470, 200)", guest);

			// Both call the first wave: the host's monsters come to the guest and walk there.
			string squirrel = First(CallFirstWave(peers), "squirrel(Clone)");
			Assert.NotEqual(squirrel, First(peers.Until(peers.Guest, look => First(look, "squirrel(Clone)") != squirrel), "squirrel(Clone)"));

			// A god ability the guest casts falls on the host's map.
			peers.Guest.Do("tap rockSlide\ntouch 300 600");
			Assert.Contains("RockSlideDebris(Clone) (300, 600)", peers.Until(peers.Host, look => look.Contains("RockSlideDebris")));

			// The monsters it kills drop their pebbles on the host, and they land on the guest's map too.
			peers.Until(peers.Guest, look => look.Contains("PebbleLoot(Clone)"));
			string pebble = First(peers.Host.Do("run 1\nlook"), "PebbleLoot(Clone)");
			Assert.Contains(pebble, peers.Until(peers.Guest, look => look.Contains(pebble)));
			// The host picks it up (only the owner's copy collects): it is gone on both, and the guest's count follows.
			string host = peers.Host.Do("tap PebbleLoot(Clone)\nrun 1\nlook");
			Assert.DoesNotContain(pebble, host);
			string pebbles = First(host, "PebbleText");
			guest = peers.Until(peers.Guest, look => !look.Contains(pebble) && look.Contains(pebbles));
			Assert.DoesNotContain(pebble, guest);
			Assert.Contains(pebbles, guest);
		}
	}

	[Fact]
	public void DefeatOnTheHostReachesTheGuest()
	{
		using (Peers peers = Joined())
		{
			peers.Until(peers.Host, look => look.Contains("Guest Cave"));
			peers.Host.Do("touch 640 260\nrun 1\ntap Battle\nrun 8");
			peers.Until(peers.Guest, look => look.Contains("AltarSprite") && !look.Contains("LoadingText"));
			CallFirstWave(peers);

			// Nobody defends the food: the monsters eat it all on the host, whose defeat shows on both.
			Assert.Contains("DefeatText", peers.Until(peers.Host, look => look.Contains("DefeatText"), "run 10\nlook"));
			Assert.Contains("DefeatText", peers.Until(peers.Guest, look => look.Contains("DefeatText")));
		}
	}

	[Fact]
	public void JoiningLobbyThatIsGoneReportsConnectionFailed()
	{
		using (Peers peers = new Peers(false))
		{
			peers.Host.Do(ToLevelMap);
			Game game = new Game(data => Prefs(data, "Guest Cave"));
			game.Do(ToLevelMap + "\ntap LobbyButton");
			Assert.Contains("Host Cave  1/4", Poll(() => peers.Host.Do("run 0.5") + game.Do("run 0.5\nlook"), look => look.Contains("Host Cave")));

			peers.Host.Dispose();
			NetworkConnectionError error = NetworkConnectionError.NoError;
			Singleton<GameHandler>.Instance.LobbyController.OnFailedToConnectToLobby += e => error = e;
			game.Do("tap JoinButton");
			Poll(() => game.Do("run 0.2"), output => error != NetworkConnectionError.NoError);
			Assert.Equal(NetworkConnectionError.ConnectionFailed, error);
			Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
			// Its announcements stopped with it: it drops out of the list.
			Assert.DoesNotContain("Host Cave", Poll(() => game.Do("run 1\nlook"), look => !look.Contains("Host Cave")));
		}
	}

	[Fact]
	public void FullLobbyIsListedButNotJoined()
	{
		Game game = new Game(data => Prefs(data, "Guest Cave"));
		game.Do(ToLevelMap + "\ntap LobbyButton");
		// A full lobby of this game announces itself, as its host would.
		byte[] announcement = Encoding.UTF8.GetBytes("game=" + Singleton<GameHandler>.Instance.LobbyController.gameName
			+ "\nname=Full Cave\nport=1\nstage=*Campfire*$0\nlimit=4\nplayers=4\nid=full");
		using (UdpClient host = new UdpClient())
		{
			host.EnableBroadcast = true;
			host.Send(announcement, announcement.Length, new IPEndPoint(IPAddress.Parse(LocalNetworkController.BroadcastAddress), Port()));
		}

		string look = game.Do("run 2\nlook\ntap JoinButton\nrun 1\nlook");
		Assert.Contains("text=\"Full Cave  4/4\nCampfire\"", look);
		Assert.Equal(NetworkPeerType.Server, Network.peerType);
	}

	[Fact]
	public void LootFliesToAHeroThatCameAfterTheLevelStarted()
	{
		Game game = LootTests.InStage4();
		// Under this seed the squirrel hit first drops a pebble.
		UnityEngine.Random.InitState(11);
		game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 7");
		Vector3 squirrel = Camera.main.WorldToScreenPoint(GameObject.FindGameObjectsWithTag(MonsterTags.monsterGround).First(monster => monster.activeInHierarchy).transform.position);
		game.Do(FormattableString.Invariant($"tap rockSlide\ntouch {squirrel.x} {squirrel.y}\nrun 0.5"));

		// This player's hero is far off; another player's hero comes in where the pebble lies, and the pebble goes to it.
		UnityEngine.Object.FindObjectOfType<GameController>().hero.transform.position = new Vector3(900, 100, 0);
		UnityEngine.Object.Instantiate(Resources.Load("HeroMain"), GameObject.Find("PebbleLoot(Clone)").transform.position, Quaternion.identity);
		Assert.Contains("PebbleText (-440, 330) text=\"301\"", game.Do("run 1\nlook"));
	}

	[Fact]
	public void PacketReadsBackWhatWasWrittenInOrder()
	{
		PacketWriter.BuildPacket(5);
		PacketWriter.AddString("stale");
		PacketWriter.BuildPacket(4);
		PacketWriter.AddString("itemAbilityFreeze");
		PacketWriter.AddInt(3);
		PacketWriter.AddBoolean(true);
		PacketWriter.AddFloat(1.5f);
		PacketWriter.AddVector3(new Vector3(1, 2, 3));
		byte[] packet = PacketWriter.PacketBytes;

		Assert.Equal(4, PacketReader.ReadPacket(packet));
		Assert.Equal("itemAbilityFreeze", PacketReader.ReadString());
		Assert.Equal(3, PacketReader.ReadInt());
		Assert.True(PacketReader.ReadBool());
		Assert.Equal(1.5f, PacketReader.ReadFloat());
		Assert.Equal(new Vector3(1, 2, 3), PacketReader.ReadVector3());
	}

	/// <summary>
	/// A data folder of a player past the tutorial, with a lobby name if given.
	/// </summary>
	private static void Prefs(string data, string lobbyName)
	{
		string prefs = "\"tutorialLevelComplete\": [\"int\", \"1\"], \"DidPatchRank\": [\"int\", \"1\"], \"CaveUpgradeAlertLevelShown\": [\"int\", \"3\"]";
		if (lobbyName != null)
		{
			prefs += ", \"USER_LOBBY_NAME\": [\"string\", \"" + lobbyName + "\"]";
		}
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{" + prefs + "}");
	}

	private static string Stage(int id, string state)
	{
		return "<StageInfo><StageId>" + id + "</StageId><Star>3</Star><State>" + state + "</State></StageInfo>";
	}

	/// <summary>
	/// The port that the in-process game's lobby announcements go to.
	/// </summary>
	private static int Port()
	{
		return UnityEngine.Object.FindObjectOfType<LocalNetworkController>().broadcastPort;
	}

	/// <summary>
	/// Hears the lobby announcements on this machine beside the games, as another game would.
	/// </summary>
	private static UdpClient Listener()
	{
		UdpClient listener = new UdpClient();
		listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		listener.Client.Bind(new IPEndPoint(IPAddress.Any, Port()));
		listener.Client.ReceiveTimeout = 5000;
		return listener;
	}

	/// <summary>
	/// Runs step until its output satisfies done, for up to 20 seconds of real time (the peers talk
	/// in real time).
	/// </summary>
	private static string Poll(Func<string> step, Func<string, bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		string output = step();
		while (!done(output) && watch.Elapsed < TimeSpan.FromSeconds(20))
		{
			Thread.Sleep(100);
			output = step();
		}
		return output;
	}

	/// <summary>
	/// Both players close their god ability introductions and call the first wave, until the host's
	/// squirrels walk on the guest's map; returns the guest's screen.
	/// </summary>
	private static string CallFirstWave(Peers peers)
	{
		string call = "run 1\ntap GodIntroOk\ntap WaveIcon";
		Poll(() => peers.Guest.Do(call) + peers.Host.Do(call + "\nlook"), look => look.Contains("squirrel(Clone)"));
		return peers.Until(peers.Guest, look => look.Contains("squirrel(Clone)"));
	}

	/// <summary>
	/// The first line on the screen of the object named name, with its place.
	/// </summary>
	private static string First(string look, string name)
	{
		return look.Split('\n').FirstOrDefault(line => line.StartsWith(name + " ("));
	}

	/// <summary>
	/// Two start processes on the stage map, hearing each other's lobbies: the guest has joined the
	/// host's lobby from its lobby screen.
	/// </summary>
	private static Peers Joined()
	{
		Peers peers = new Peers();
		peers.Host.Do(ToLevelMap);
		peers.Guest.Do(ToLevelMap + "\ntap LobbyButton");
		Assert.Contains("Host Cave  1/4", peers.Until(peers.Guest, look => look.Contains("Host Cave  1/4")));
		peers.Guest.Do("tap JoinButton");
		return peers;
	}

	/// <summary>
	/// Start processes with data folders under one folder: a host, and a guest unless the test is the guest.
	/// </summary>
	private sealed class Peers : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "lobby-test-" + Guid.NewGuid().ToString("N"));
		public readonly Peer Host;
		public readonly Peer Guest;

		public Peers(bool withGuest = true)
		{
			Directory.CreateDirectory(Folder);
			// The host has cleared stages 1 to 3 and may play 4.
			Host = new Peer("Host Cave", Folder, Stage(1, "Cleared") + Stage(2, "Cleared") + Stage(3, "Cleared"), Stage(4, "Unlocked"));
			Guest = withGuest ? new Peer("Guest Cave", Folder) : null;
		}

		/// <summary>
		/// Plays both on until the watched one's screen satisfies done; returns that screen.
		/// </summary>
		public string Until(Peer watched, Func<string, bool> done, string commands = "run 0.5\nlook")
		{
			Peer other = watched == Host ? Guest : Host;
			return Poll(() =>
			{
				other.Do("run 0.5");
				return watched.Do(commands);
			}, done);
		}

		public void Dispose()
		{
			Host.Dispose();
			if (Guest != null)
			{
				Guest.Dispose();
			}
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// The start in a process of its own (its own data folder under folder; its lobbies announced on this machine),
	/// fed commands on its standard input.
	/// </summary>
	private sealed class Peer : IDisposable
	{
		private const string End = "tap ~end";
		private readonly Process process;
		// What the start logged as errors (its standard error).
		public readonly StringBuilder Errors = new StringBuilder();

		public Peer(string lobbyName, string folder, string cleared = null, string unlocked = null)
		{
			string data = Path.Combine(folder, lobbyName.Replace(' ', '-'));
			Directory.CreateDirectory(data);
			Prefs(data, lobbyName);
			if (cleared != null)
			{
				string saves = Path.Combine(data, LevelMapTests.SaveFolder);
				Directory.CreateDirectory(saves);
				File.WriteAllText(Path.Combine(saves, "User.xml"), "<UserSaveData><ClearedStages>" + cleared
					+ "</ClearedStages><UnlockedStages>" + unlocked + "</UnlockedStages></UserSaveData>");
			}
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Start.dll"));
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			start.UseShellExecute = false;
			start.Environment["GAME_DATA"] = data;
			start.Environment["GAME_BROADCAST"] = "127.255.255.255";
			process = Process.Start(start);
			process.ErrorDataReceived += (sender, e) => { lock (Errors) { Errors.AppendLine(e.Data); } };
			process.BeginErrorReadLine();
		}

		/// <summary>
		/// Carries out the commands and returns what they printed.
		/// </summary>
		public string Do(string commands)
		{
			process.StandardInput.WriteLine(commands + "\n" + End);
			StringBuilder output = new StringBuilder();
			while (true)
			{
				Task<string> line = process.StandardOutput.ReadLineAsync();
				if (!line.Wait(TimeSpan.FromSeconds(30)) || line.Result == null)
				{
					throw new TimeoutException("The start stopped answering after:\n" + output);
				}
				if (line.Result == "nothing active named ~end")
				{
					return output.ToString();
				}
				output.AppendLine(line.Result);
			}
		}

		public void Dispose()
		{
			if (!process.HasExited)
			{
				process.Kill();
				process.WaitForExit();
			}
		}
	}
}
