// Characters, conversations, localization, audio and voice (J15-J18): Sigrid and Erik in a test
// level, Sigrid in the Village with her conversation script, the string tables, sounds and a voice
// server on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives character, conversation, localization, sound and voice code through the Engine test
/// harness: tests build or load a level, advance frames with Step or Run, then check puppets,
/// animation states, log lines, screen text, game variables and audio sources. LoadLevelWithSigrid
/// builds a level in code, Parse builds a conversation from inline card markup, and Played samples
/// which animation states are active on one layer. VoiceServer answers HTTP requests on a free
/// loopback port from a background thread and records their paths. WaitFor alternates real sleeps
/// with frame steps so the server's replies can arrive. Tests read game singletons such as
/// InfoController and AudioController, so state written in one step is checked in later ones.
/// </summary>
public class CharacterTests : GameTest
{
	// The level as a scene would hold it: the common rig, a mouse controller with its cursors,
	// the player (Erik) and Sigrid, who has a conversation.
	static Agent LoadLevelWithSigrid()
	{
		// The builder only runs when LoadLevel is called, and it re-registers the same level name
		// on each call; the GameObject.Find at the end depends on the builder having named the
		// agent "Sigrid".
		Engine.RegisterLevel("ConversationTest", () =>
		{
			Levels.Common();
			AddMouseController();
			Player player = new GameObject("Player").AddComponent<Player>();
			player._templateID = TemplateID.ErikAdult;
			player.name = "ErikAdult";
			Agent sigrid = new GameObject("Sigrid").AddComponent<Agent>();
			sigrid._templateID = TemplateID.Sigrid;
			sigrid.scene = Scene.ConversationTest;
			sigrid.name = "Sigrid";
			// The script is always loaded from the English resource folder, whatever the current
			// language is.
			sigrid.conversationScript = Resources.Load<TextAsset>("Localization/English/Sigrid_Conversation");
			sigrid.startConversationState = "SigridTalk";
			sigrid.stopConversationState = "SigridDone";
		});
		Engine.LoadLevel("ConversationTest");
		// Half a second of frames lets the agent spawn its puppet, so callers can read
		// sigrid.puppet straight away.
		Engine.Run(0.5f);
		return GameObject.Find("Sigrid").GetComponent<Agent>();
	}

	static void AddMouseController()
	{
		MouseController mouse = new GameObject("MouseController").AddComponent<MouseController>();
		BRASANOMouseCursor cursor = new GameObject("Cursor").AddComponent<BRASANOMouseCursor>();
		cursor.cursor = new Texture2D(32, 32) { name = "cursor" };
		// One cursor object fills all five cursor slots, so every cursor switch resolves to the
		// same object and texture.
		mouse.normalCursor = mouse.talkCursor = mouse.walkCursor = mouse.unavailableCursor = mouse.loadingCursor = cursor;
	}

	/// <summary>
	/// Collects the names of states that are enabled on the given layer at any 0.1 s sample; for 2
	/// seconds that is about 20 samples. A state that is active only between two samples is missed,
	/// and neither order nor duration is recorded.
	/// </summary>
	static HashSet<string> Played(Animation animation, float seconds, int layer)
	{
		HashSet<string> played = new HashSet<string>();
		for (float t = 0f; t < seconds; t += 0.1f)
		{
			Engine.Run(0.1f);
			foreach (AnimationState state in animation)
				if (state.enabled && state.layer == layer)
					played.Add(state.name);
		}
		return played;
	}

	// A voice server on this machine: serves the ids it is given, 404 for the rest; the slow id comes late.
	sealed class VoiceServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		/// <summary>
		/// The server thread appends to this list and tests read it, so writes happen under a lock
		/// on the list itself.
		/// </summary>
		public readonly List<string> requests = new List<string>();
		public readonly string url;
		/// <summary>
		/// A request whose path ends in this id waits 300 ms before it is answered, so a later
		/// request can be answered first.
		/// </summary>
		public string slow;

		public VoiceServer(params string[] ids)
		{
			// Binding to port 0 makes the OS pick a free loopback port, which is read and released
			// so the HttpListener can take it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			url = "http://127.0.0.1:" + port;
			// HttpListener prefixes must end with a slash, and this one matches every path under
			// the server's root.
			listener.Prefixes.Add(url + "/");
			listener.Start();
			// A background thread does not keep the process alive if Dispose is never reached.
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					try
					{
						// GetContext blocks until a request arrives; once Dispose closes the
						// listener it throws, the catch swallows it, and the loop ends because
						// IsListening is now false.
						HttpListenerContext c = listener.GetContext();
						string path = c.Request.Url.AbsolutePath;
						lock (requests)
							requests.Add(path);
						if (path.EndsWith("/" + slow + ".ogg"))
							Thread.Sleep(300);
						// A path gets 200 when it ends in "/<id>.ogg" for any id given:
						// "/english/One.ogg" matches id "One". Every other path gets 404.
						c.Response.StatusCode = ids.Any(id => path.EndsWith("/" + id + ".ogg")) ? 200 : 404;
						// The same four bytes are written for both 200 and 404 replies.
						c.Response.OutputStream.Write(new byte[] { 79, 103, 103, 83 });
						c.Response.Close();
					}
					catch (Exception)
					{
					}
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			// Closing the listener lets the server thread leave its loop.
			listener.Close();
		}
	}

	// Steps frames (letting real time pass for the download) until the condition holds.
	static bool WaitFor(Func<bool> condition)
	{
		// Up to 400 rounds, each a 5 ms sleep plus one frame, give the download at least two
		// seconds of real time. The condition is checked once more afterwards, and that result is
		// what the caller asserts on.
		for (int i = 0; i < 400 && !condition(); i++)
		{
			Thread.Sleep(5);
			Engine.Step(1);
		}
		return condition();
	}

	[Fact]
	public void AnAgentSpawnsItsPuppetFromItsTemplateAndItBlinksLooksAroundAndSpeaks()
	{
		Agent sigrid = LoadLevelWithSigrid();
		Transform puppet = sigrid.puppet;
		Assert.Equal("[Sigrid] (Viking)", puppet.name);
		Assert.Same(sigrid, puppet.GetComponent<Puppet>().agent);
		Assert.Equal(9, puppet.gameObject.layer);
		Transform root = puppet.Find("Root");
		Assert.NotNull(root.GetComponent<AnimationController>());
		Assert.NotNull(root.GetComponent<CopyFacialGroups>());
		// Either material is accepted, because the template can produce either one.
		Assert.Contains(puppet.Find("Hips").GetComponent<Renderer>().materials[0].name, new[] { "Viking_Red", "Viking_Blue" });
		Transform hand = root.Find("R_Hand_Loc");
		// Exactly one prop under the hand locator is active.
		Assert.Single(hand.Cast<Transform>(), p => p.gameObject.activeSelf);
		Assert.NotNull(root.Find("Head_Loc/CharacterMarker").GetComponent<LookAtCamera>());
		Animation animation = root.GetComponent<Animation>();
		Assert.True(animation["Idle"].enabled);
		AnimationController controller = root.GetComponent<AnimationController>();
		// The idle sound is keyed by the controller's instance id followed by "L0".
		Assert.True(AudioController.get.IsPlaying(controller.GetInstanceID() + "L0"));

		HashSet<string> eyes = Played(animation, 8f, (int)Layer.EYES);
		Assert.NotEmpty(eyes);
		Assert.Contains("Blink", Played(animation, 6f, (int)Layer.EYELIDS));

		Transform marker = root.Find("Head_Loc/CharacterMarker");
		// A dot product above 0.99 means the marker's forward axis lies within about 8 degrees of
		// the direction from the camera to the marker, so it faces away from the camera.
		Vector3 away = (marker.position - Camera.main.transform.position).normalized;
		Assert.True(Vector3.Dot(marker.forward, away) > 0.99f);

		// The talk container blends in one of its clips; listening plays the rig's sound.
		sigrid.PlayTalkAnimation();
		Engine.Step(2);
		// Both clips are checked because the container picks one of them.
		Assert.True(animation["C_Talk1"] != null && animation["C_Talk1"].enabled || animation["C_Talk2"] != null && animation["C_Talk2"].enabled);
		// An Idle weight below 1 shows that the talk clip is blending in over Idle.
		Assert.True(animation["Idle"].weight < 1f);
		sigrid.PlayListenAnimation();
		Engine.Step(1);
		// The listen sound is the newest AudioSource on the audio controller.
		Assert.Equal("Human@C_Listen", AudioController.get.GetComponents<AudioSource>().Last().clip.name);
		// An animation the rig lacks is reported; the action still ends.
		sigrid.AddAction(new AnimationAction("Cartwheel", true, true, true, 0.2f));
		Engine.Step(2);
		// The missing clip is logged as an error, no exception is logged, and the action queue is
		// left empty.
		Assert.Contains("Error: AnimationController does not contain an animation named Cartwheel", Engine.Log);
		Assert.False(sigrid.HasAction());
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));

		sigrid.Speak("Welcome to the village, stranger.", string.Empty);
		// Within two seconds after Speak, the mouth layer shows both the speaking state and the
		// closed state.
		HashSet<string> mouth = Played(animation, 2f, (int)Layer.MOUTH);
		Assert.Contains("Mouth", mouth);
		Assert.Contains("Closed", mouth);
	}

	[Fact]
	public void ContainersPickByProbabilityAndTemplatesFallBackToTheDefault()
	{
		RigInformation rig = TemplateController.get.GetRigInformation(RigID.Human);
		List<string> picks = Enumerable.Range(0, 400).Select(i => rig.GetRandomAnimationNameFromContainer("C_Talk")).ToList();
		// The bounds around 300 of 400 allow for random spread in the C_Talk1 share; the next
		// check requires every pick to be one of the two clips.
		Assert.InRange(picks.Count(p => p == "C_Talk1"), 240, 360);
		Assert.Equal(400, picks.Count(p => p == "C_Talk1" || p == "C_Talk2"));
		// A container name that is not known yields Idle.
		Assert.Equal("Idle", rig.GetRandomAnimationNameFromContainer("NoContainer"));

		AgentTemplate fallback = TemplateController.get.GetTemplate(TemplateID.Harald);
		// Harald has no template, so the None template is returned and a message is logged;
		// RigID.None likewise resolves to the Human rig.
		Assert.Same(TemplateController.get.GetTemplate(TemplateID.None), fallback);
		Assert.Contains(Engine.Log, l => l.Contains("This templateID (Harald) isn't associated with an AgentTemplate"));
		Assert.Same(rig, TemplateController.get.GetRigInformation(RigID.None));
	}

	[Fact]
	public void HidingAnAgentRemovesItsPuppetAndShowingItSpawnsItAgain()
	{
		Agent sigrid = LoadLevelWithSigrid();
		sigrid.visible = false;
		// Hiding takes a frame to remove the puppet. Showing respawns it at once, with no step in
		// between.
		Engine.Step(1);
		Assert.True(sigrid.puppet == null);
		sigrid.visible = true;
		Assert.Equal("[Sigrid] (Viking)", sigrid.puppet.name);
		sigrid.SetPropVisibility("Axe", true);
		Assert.Contains(Engine.Log, l => l.Contains("Sigrid didn't have a prop named Axe"));
	}

	[Fact]
	public void APropSlotLeftEmptyIsSkippedWhenThePropsArePickedAndLookedUp()
	{
		AgentTemplate.PropSet hand = TemplateController.get.GetTemplate(TemplateID.Sigrid).propSets[0];
		// Before the level loads, an entry with probability 100 and no prop is appended to the
		// first prop set of Sigrid's template, so spawning picks that empty slot.
		hand.props = hand.props.Concat(new[] { new AgentTemplate.PropInformation { probability = 100 } }).ToArray();
		Agent sigrid = LoadLevelWithSigrid();
		Assert.Contains(Engine.Log, l => l.Contains("Missing prop in locator R_Hand_Loc (Sigrid)"));
		// The empty slot is logged and leaves every prop under the hand locator inactive. Looking
		// up a prop by name then finds nothing and logs it, without any error.
		Assert.DoesNotContain(sigrid.puppet.Find("Root/R_Hand_Loc").Cast<Transform>(), p => p.gameObject.activeSelf);
		sigrid.SetPropVisibility("Axe", true);
		Assert.Contains(Engine.Log, l => l.Contains("Sigrid didn't have a prop named Axe"));
		Assert.Empty(Errors());
	}

	// A controller set up by hand, without a template: it plays, blends at a position, and leaves
	// out the mixing transforms its collection names but its model lacks.
	[Fact]
	public void AnAnimationControllerWithoutATemplatePlaysAndBlendsAtAPosition()
	{
		RigInformation rig = TemplateController.get.GetRigInformation(RigID.Human);
		GameObject face = new GameObject("Face");
		Animation animation = face.AddComponent<Animation>();
		new GameObject("Face_MouthGroup").transform.parent = face.transform;
		AnimationController controller = face.AddComponent<AnimationController>();
		controller.AddAnimations(rig.bodyAnimations);
		controller.AddAnimations(new AnimationCollection(WrapMode.ClampForever, 1f, 0f, Layer.HEAD, AnimationBlendMode.Blend) { animations = rig.facialAnimations.headAnimations.animations });
		controller.AddAnimations(new AnimationCollection(WrapMode.ClampForever, 1f, 0f, Layer.MOUTH, AnimationBlendMode.Additive, "Face_MouthGroup", " ", "Nose") { animations = rig.facialAnimations.mouthAnimations.animations });
		// Init runs after every collection has been added, and BaseFace is enabled once it
		// returns.
		controller.Init();
		Assert.True(animation["BaseFace"].enabled);
		controller.Play("Idle", true);
		Engine.Run(0.5f);
		// Blending into the looping Idle it plays moves that Idle to the position.
		controller.BlendAt("Idle", 0.2f, true, 0.75f);
		// The tolerance is two decimal places.
		Assert.Equal(0.75f, animation["Idle"].normalizedTime, 2);
		controller.Play("Mouth");
		Assert.True(animation["Mouth"].enabled);
		Assert.Contains(Engine.Log, l => l.Contains("Could not find transform named: Nose"));
		Assert.Empty(Errors());
	}

	[Fact]
	public void TalkingToSigridShowsHerCardsAndTheRepliesRunTheirActionsAndVoices()
	{
		// The server knows only Sigrid_Market, so any other voice request gets a 404.
		using (VoiceServer server = new VoiceServer("Sigrid_Market"))
		{
			Engine.LoadLevel("Village");
			Engine.Run(0.5f);
			// The URL is set after the level has loaded, so voice requests from this conversation
			// go to the local server.
			VoiceController.get.webURL = server.url;
			InfoController.get.SetVariable("Coins", 3f);
			List<string> signals = new List<string>();
			MainController.get.signalEvent += signals.Add;

			Player.get.TalkTo("Sigrid", false);
			Engine.Run(8f);
			// The screen shows the question, the reply with its two leading tabs, and the name
			// tag.
			Assert.Equal(new[] { "Welcome to the village, stranger.\n", "\t\tI have come to trade.", "Sigrid" }, Engine.ScreenText);
			Assert.Contains("s_SigridTalk", signals);

			// PressGUI picks the button by its exact label, tabs included.
			Engine.PressGUI("\t\tI have come to trade.");
			Engine.Run(0.2f);
			Assert.Equal("The market opens at dawn.\n", Engine.ScreenText[0]);
			// The reply's actions set Met_Sigrid and Visits to 1 and start the voice line, which
			// is fetched from the language's lowercase folder.
			Assert.Equal(1f, InfoController.get.GetVariable("Met_Sigrid"));
			Assert.Equal(1f, InfoController.get.GetVariable("Visits"));
			Assert.True(WaitFor(() => AudioController.get.IsPlaying("VoiceController")));
			Assert.Contains("/english/Sigrid_Market.ogg", server.requests);

			Engine.PressGUI("\t\tTell me again.");
			Engine.Run(0.2f);
			Assert.Contains("\t\t Farewell.", Engine.ScreenText);
			Engine.PressGUI("\t\tI have come to trade.");
			Engine.Run(0.2f);
			Engine.PressGUI("\t\tTell me again.");
			Engine.Run(0.2f);
			// After the reply chain has been taken a second time, Gossip is still 1.
			Assert.Equal(1f, InfoController.get.GetVariable("Gossip"));

			Engine.PressGUI("\t\t Farewell.");
			Engine.Run(0.5f);
			// Farewell ends the talk: nobody is talking, the mouse can move again, the stop signal
			// has fired and the name tag has gone.
			Assert.False(Agent.isAnyTalking);
			Assert.True(MouseController.get.canMove);
			Assert.Contains("s_SigridDone", signals);
			Assert.DoesNotContain("Sigrid", Engine.ScreenText);
			Assert.Empty(Errors());
		}
	}

	/// <summary>
	/// Wraps the cards in a conversation root and gives the conversation a new owner agent, so
	/// every call adds a GameObject.
	/// </summary>
	static Dialogue.Conversation Parse(string cards)
	{
		Agent owner = new GameObject("Owner").AddComponent<Agent>();
		owner.name = "Owner";
		return new Dialogue.Conversation("<conversation>" + cards + "</conversation>", owner);
	}

	[Fact]
	public void AParseErrorIsReportedAndTheRestOfTheScriptKept()
	{
		Engine.LoadLevel("Lindisfarne_Church");
		// The first reply's actions hold "??". The tokenizer logs it, yet both replies are kept,
		// and selecting the first still runs its GOTO to B.
		Dialogue.Conversation c = Parse("<name>A</name><question>Q</question><response>Bad</response><actions>SET X, ?? GOTO #B</actions>"
			+ "<response>Worse</response><actions>SET Y IF ?? GOTO #B</actions><name>B</name><question>Q2</question><response>Back</response><actions>GOTO #A</actions>");
		Assert.Equal("A", c.currentCard.name);
		Assert.Equal(2, c.currentCard.replies.Length);
		Assert.Contains(Engine.Log, l => l.StartsWith("Error: Tokenizer error: Unrecognised character sequence: \"??\""));
		Assert.DoesNotContain(Engine.Log, l => l.Contains("Unable to parse conversation file"));
		c.currentCard.SelectReply(0);
		Assert.Equal("B", c.currentCard.name);
	}

	[Fact]
	public void TheCommandsSetVariablesJumpSignalAndRunOnceOrIf()
	{
		Engine.LoadLevel("Lindisfarne_Church");
		List<string> signals = new List<string>();
		MainController.get.signalEvent += signals.Add;
		// Reply 0 works out as 6, then ×2 = 12, then ÷4 = 3, then −1 = 2. M goes from unset to 0+2
		// = 2. GT N,1 holds, so Done is set; LT N,1 fails, so Never stays unset.
		Dialogue.Conversation c = Parse("<name>A</name><question>Q</question>"
			+ "<response>Math</response><actions>SET N, 6 MUL N, 2 DIV N, 4 SUB N, 1 ADD M, N SET Done IF GT N, 1 SET Never IF LT N, 1 GOTO #B</actions>"
			+ "<response>Once</response><actions>ADD Count, 1 ONCE SIGNAL #s_Once ONCE GOTO #A</actions>"
			+ "<response>Var</response><actions>SET Where, #B SIGNAL Unset GOTO Where</actions>"
			+ "<response>Nowhere</response><actions>GOTO Unset</actions>"
			+ "<name>B</name><question>@IF SEEN #A: Again.</question><question>First.</question>"
			+ "<response>@IF NOT Done: Hidden</response><response>Silent</response><response>End</response><actions>CLEAR N END</actions>");
		c.currentCard.SelectReply(0);
		Assert.Equal(2f, InfoController.get.GetVariable("N"));
		Assert.Equal(2f, InfoController.get.GetVariable("M"));
		Assert.True(InfoController.get.IsVariableSet("Done"));
		Assert.False(InfoController.get.IsVariableSet("Never"));
		Assert.Equal("B", c.next);
		// Card B shows "First." until A has been seen. After SetSeen the conditional question
		// wins, with the space after the colon kept.
		Assert.Equal("First.", c.currentCard.question.nakedText);
		c.SetSeen("A");
		Assert.Equal(" Again.", c.currentCard.question.nakedText);
		// The condition fails: the reply is not offered. A reply without actions does nothing.
		Assert.Equal(new[] { "Silent", "End" }, c.currentCard.validReplies.Select(r => r.nakedText));
		// SelectReply indexes the valid replies: 0 is "Silent" and leaves next at "B", and 1 is
		// "End", whose CLEAR reads back as 0 and whose END empties next.
		c.currentCard.SelectReply(0);
		Assert.Equal("B", c.next);
		c.currentCard.SelectReply(1);
		Assert.Equal(0f, InfoController.get.GetVariable("N"));
		Assert.Equal(string.Empty, c.next);

		c.Rewind();
		// Selecting "Once" twice, with its GOTO back to A, adds to Count and signals only once.
		c.currentCard.SelectReply(1);
		c.currentCard.SelectReply(1);
		Assert.Equal(1f, InfoController.get.GetVariable("Count"));
		Assert.Single(signals, "s_Once");
		// Where holds "B", so GOTO Where jumps to B. SIGNAL Unset finds no name and logs it.
		c.currentCard.SelectReply(2);
		Assert.Equal("B", c.next);
		Assert.Contains(Engine.Log, l => l.Contains("No event name stored in variable 'Unset'"));
		c.Rewind();
		// GOTO to an unset variable leaves no current card.
		c.currentCard.SelectReply(3);
		Assert.Null(c.currentCard);
		Assert.Empty(Errors());
	}

	[Fact]
	public void AComparisonOfANameWithAnUnsetVariableOrANumberHoldsOnlyWhenTheyMatch()
	{
		Engine.LoadLevel("Lindisfarne_Church");
		Dialogue.Conversation c = Parse("<name>A</name><question>Q</question>"
			+ "<response>@IF EQ Hero, #Ulf: Ulf</response><response>@IF NE Hero, #Ulf: Stranger</response>"
			+ "<response>@IF EQ Age, 5: Five</response><response>@IF NE Age, 5: Other</response>");
		// Age holds the text "old", which does not equal 5, and Hero is unset, so only the NE
		// replies hold. Setting Hero to "Ulf" and Age to "5" flips both pairs.
		InfoController.get.SetVariable("Age", "old");
		Assert.Equal(new[] { "Stranger", "Other" }, c.currentCard.validReplies.Select(r => r.nakedText.Trim()));
		InfoController.get.SetVariable("Hero", "Ulf");
		InfoController.get.SetVariable("Age", "5");
		Assert.Equal(new[] { "Ulf", "Five" }, c.currentCard.validReplies.Select(r => r.nakedText.Trim()));
	}

	[Fact]
	public void ChangingLanguageSwitchesTablesAndVoiceAndFallsBackToEnglish()
	{
		Engine.LoadLevel("Lindisfarne_Church");
		LocalizationController.get.ChangeLanguage("Danish");
		// The Danish table maps "Close" to "Luk", and missing keys come back as "_MISSING
		// (<key>)_".
		Assert.Equal("Luk", Local.STR["Close"]);
		Assert.Equal("Danish", VoiceController.get.currentLanguage);
		Assert.Equal("Danish", PlayerPrefs.GetString("CurrentVoiceLanguage"));
		Assert.Equal("_MISSING (NoSuchKey)_", Local.STR["NoSuchKey"]);
		// The Danish table lacks the conversation, so a script is still returned and the gap is
		// logged.
		Assert.StartsWith("<conversation>", LocalizationController.get.GetTextAssetByName("Sigrid_Conversation").text);
		Assert.Contains(Engine.Log, l => l.Contains("Sigrid_Conversation not found in text table for the language (Danish)"));
		// Asking for the English flag gives a different texture from the current language's flag.
		Assert.NotSame(LocalizationController.get.GetTexture2DByName("flagNormal", "English"), LocalizationController.get.GetTexture2DByName("flagNormal"));
		// An unknown language leaves Danish in place.
		LocalizationController.get.ChangeLanguage("Klingon");
		Assert.Equal("Danish", LocalizationController.currentLanguage);
		LocalizationController.get.ChangeLanguage("English");
		Assert.Equal("Close", Local.STR["Close"]);
	}

	[Fact]
	public void SoundsPlayStopPauseWithTheGameAndResume()
	{
		Engine.LoadLevel("Lindisfarne_Church");
		AudioController audio = AudioController.get;
		// The ambience both loops and can be paused, and the clip name for "missing" does not
		// exist, so that sound never plays.
		audio.PlaySound("ambience", "Sigrid@Idle", AudioController.Loop(true), AudioController.Pauseable(true));
		audio.PlaySound("effect", "Human@C_Listen");
		audio.PlaySound("missing", "NoSuchSound");
		Engine.Step(1);
		Assert.True(audio.IsPlaying("ambience"));
		Assert.True(audio.IsPlaying("effect"));
		Assert.False(audio.IsPlaying("missing"));
		audio.SetSoundTime("ambience", 2.5f);
		AudioSource ambience = audio.GetComponents<AudioSource>().Single(s => s.loop);
		Assert.Equal(0.5f, ambience.time, 3);

		MainController.get.PauseGame();
		// Pausing stops only the pauseable ambience; the effect keeps playing.
		Assert.False(ambience.isPlaying);
		Assert.True(audio.GetComponents<AudioSource>().Single(s => !s.loop).isPlaying);
		MainController.get.UnpauseGame();
		Assert.True(ambience.isPlaying);

		Engine.Run(1.5f);
		Assert.False(audio.IsPlaying("effect"));
		audio.StopSound("ambience");
		Engine.Step(1);
		Assert.False(audio.IsPlaying("ambience"));
		// Once the effect has ended and the ambience has been stopped, a frame later no
		// AudioSource is left on the controller.
		Assert.Empty(audio.GetComponents<AudioSource>());

		audio.masterVolume = 3f;
		// A master volume of 3 shows up on the AudioListener as 1.
		Assert.Equal(1f, AudioListener.volume);
		audio.Play("Human@C_Listen");
		// Play puts its source on a child object, which is why GetComponentsInChildren is used.
		Assert.True(audio.GetComponentsInChildren<AudioSource>().Single().isPlaying);
		Assert.True(AssetController.get.HasAudioClip("Sigrid@Idle"));
		Assert.Null(AssetController.get.GetAudioClipByName("NoSuchSound"));
	}

	[Fact]
	public void VoiceLinesDownloadOnceAndPlayInSequence()
	{
		using (VoiceServer server = new VoiceServer("One", "Two"))
		{
			// The voice server's address is the setting VOICE_URL.
			Environment.SetEnvironmentVariable("VOICE_URL", server.url);
			// The controller takes VOICE_URL when the level loads; the variable is cleared right
			// afterwards, and the requests still reach the server.
			Engine.LoadLevel("Lindisfarne_Church");
			VoiceController voice = VoiceController.get;
			Environment.SetEnvironmentVariable("VOICE_URL", null);
			voice.PlaySequence(true, "One", "Two");
			Func<string> playing = () => AudioController.get.GetComponent<AudioSource>() != null ? AudioController.get.GetComponent<AudioSource>().clip.name : null;
			Assert.True(WaitFor(() => playing() == "One"));
			Assert.True(WaitFor(() => playing() == "Two"));
			voice.Play("One", true);
			Assert.True(WaitFor(() => AudioController.get.IsPlaying("VoiceController")));
			// Playing One again sends no new request, so each id was requested exactly once.
			Assert.Equal(new[] { "/english/One.ogg", "/english/Two.ogg" }, server.requests.OrderBy(r => r));

			voice.Play("Missing", true);
			// A 404 is logged with the id and the language, and afterwards nothing is playing.
			Assert.True(WaitFor(() => Engine.Log.Any(l => l.Contains("couldn't load Missing (language: English)"))));
			Engine.Run(0.5f);
			Assert.False(AudioController.get.IsPlaying("VoiceController"));
		}
	}

	[Fact]
	public void AVoiceLinePlayedWhileAnEarlierOneIsStillComingReplacesIt()
	{
		using (VoiceServer server = new VoiceServer("Slow", "One") { slow = "Slow" })
		{
			Engine.LoadLevel("Lindisfarne_Church");
			VoiceController voice = VoiceController.get;
			voice.webURL = server.url;
			voice.Play("Slow", true);
			Engine.Step(2);
			// Slow is requested first and One two frames later; Slow's reply is held back 300 ms,
			// so One's reply arrives first.
			voice.Play("One", true);
			List<string> heard = new List<string>();
			Func<string> playing = () => AudioController.get.GetComponent<AudioSource>() != null ? AudioController.get.GetComponent<AudioSource>().clip.name : null;
			// Records each distinct clip that is seen playing, and holds once One has played and
			// no source is left.
			Func<bool> oneEnded = () =>
			{
				if (playing() != null && !heard.Contains(playing()))
					heard.Add(playing());
				return heard.Contains("One") && playing() == null;
			};
			Assert.True(WaitFor(oneEnded));
			// Another 1.5 s gives Slow's late reply time to arrive; heard must still contain only
			// One, so the late reply is never played.
			Engine.Run(1.5f);
			oneEnded();
			Assert.Equal(new[] { "One" }, heard);
		}
	}

	[Fact]
	public void ASlideConversationAgentSlidesBothSpeakersIntoView()
	{
		// This level uses a TradingGamePlayer and a SlideConversationAgent, and sets no start or
		// stop conversation states.
		Engine.RegisterLevel("Magnus", () =>
		{
			Levels.Common();
			TradingGamePlayer player = new GameObject("TradingGamePlayer").AddComponent<TradingGamePlayer>();
			player._templateID = TemplateID.ErikAdult;
			SlideConversationAgent sigrid = new GameObject("Sigrid").AddComponent<SlideConversationAgent>();
			sigrid._templateID = TemplateID.Sigrid;
			sigrid.scene = Scene.Magnus;
			sigrid.name = "Sigrid";
			sigrid.conversationScript = Resources.Load<TextAsset>("Localization/English/Sigrid_Conversation");
			AddMouseController();
		});
		Engine.LoadLevel("Magnus");
		Engine.Run(0.5f);
		// The conversation styles of the game's skin (the GUIController prefab's).
		GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
		// Each of the three named styles gets an 800 × 300 background texture.
		skin.customStyles = new[] { "ConversationAreaHD", "ConversationTextHD", "ConversationNameTagHD" }
			.Select(n => new GUIStyle { name = n, normal = new GUIStyleState { background = new Texture2D(800, 300) } }).ToArray();
		GUIController.get.defaultSkin = skin;
		SlideConversationAgent agent = GameObject.Find("Sigrid").GetComponent<SlideConversationAgent>();
		Transform camera = CameraController.get.cachedTransform;

		agent.StartConversation();
		Engine.Run(0.2f);
		Vector3 halfway = agent.puppet.position;
		Engine.Run(0.5f);
		// Targets are in camera space, mapped to world space with TransformPoint. After 0.2 s the
		// puppet is still more than 0.3 away from its target, and after another 0.5 s both
		// speakers are within 0.1 of theirs.
		Assert.True(Vector3.Distance(halfway, camera.TransformPoint(agent.conversationPosition)) > 0.3f);
		Assert.True(Vector3.Distance(agent.puppet.position, camera.TransformPoint(agent.conversationPosition)) < 0.1f);
		Assert.True(Vector3.Distance(Player.get.puppet.position, camera.TransformPoint(agent.playerConversationPosition)) < 0.1f);
		Assert.Contains("Welcome to the village, stranger.\n", Engine.ScreenText);
		Engine.Run(0.5f);
		// Replies keep working once the slide has finished.
		Engine.PressGUI("\t\tI have come to trade.");
		Engine.Run(0.2f);
		Assert.Contains("The market opens at dawn.\n", Engine.ScreenText);
		Assert.Empty(Errors());
	}
}
