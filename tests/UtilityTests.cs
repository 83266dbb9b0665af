/*
 * Checks helper code against the engine driven by Engine: tweens and colour cycling, a weighted
 * random picker, polygon geometry, form posts and logging over HTTP, scene components and the
 * Timer profiler. Most tests call Host, which loads a level built by Levels.Common and returns the
 * camera controller as a behaviour to run tweens on. Web tests start a LocalServer whose
 * background thread records each request as one line, and Wait steps the engine until the awaited
 * answer arrives. The Timer test reads and clears private static fields by reflection, so it
 * depends on their names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// J39-J43: tweens and colours, geometry, web calls, scene components, the profiler.
public class UtilityTests : GameTest
{
	/// <summary>
	/// Each call loads a fresh Utility level; one step lets its components start before the
	/// controller is used.
	/// </summary>
	static MonoBehaviour Host()
	{
		Engine.RegisterLevel("Utility", () => Levels.Common());
		Engine.LoadLevel("Utility");
		Engine.Step(1);
		return CameraController.get;
	}

	/// <summary>
	/// A one-second tween mapped onto 0 to 10, one value per update; at thirty frames a second,
	/// index 10 falls a third of the way through.
	/// </summary>
	static List<float> RunTween(MonoBehaviour mb, Tweening.Type type, TweenConfig config, float seconds)
	{
		List<float> values = new List<float>();
		mb.Tween(1f, type, s => values.Add(s.FromTo(0f, 10f)), config);
		Engine.Run(seconds);
		return values;
	}

	// J39

	[Fact]
	public void EachEasingRunsFromItsStartToItsEndAndCompletes()
	{
		MonoBehaviour mb = Host();
		foreach (Tweening.Type type in Enum.GetValues(typeof(Tweening.Type)))
		{
			bool done = false;
			// 1.2 seconds leaves room past the one-second tween for its last value and onComplete.
			List<float> values = RunTween(mb, type, new TweenConfig { onComplete = () => done = true }, 1.2f);
			Assert.Equal(0f, values[0]);
			Assert.Equal(10f, values[values.Count - 1]);
			Assert.True(done, type + " completes");
		}
	}

	[Fact]
	public void EasingCurvesKeepTheirShapeElasticInStartsSlowOutStartsFast()
	{
		MonoBehaviour mb = Host();
		// a third of the way through (frame 10 of 30)
		Assert.Equal(3.33f, RunTween(mb, Tweening.Type.Linear, null, 1.2f)[10], 1);
		// ElasticEaseIn is still near 0 a third of the way in, ElasticEaseOut already near 10, and
		// BackEaseOut overshoots to between 10.5 and 11.5.
		Assert.InRange(RunTween(mb, Tweening.Type.ElasticEaseIn, null, 1.2f)[10], -0.5f, 0.5f);
		Assert.InRange(RunTween(mb, Tweening.Type.ElasticEaseOut, null, 1.2f)[10], 9f, 11.5f);
		Assert.InRange(RunTween(mb, Tweening.Type.BackEaseOut, null, 1.2f).Max(), 10.5f, 11.5f);
	}

	[Fact]
	public void SineInOutStartsSlowAndEndsSlow()
	{
		List<float> values = RunTween(Host(), Tweening.Type.SineEaseInOut, null, 1.2f);
		// a third of the way through it is behind the straight line, two thirds ahead of it
		Assert.InRange(values[10], 2.3f, 2.7f);
		Assert.InRange(values[20], 7.3f, 7.7f);
	}

	[Fact]
	public void TweenConfigDelaysRepeatsYoyosReversesAndAborts()
	{
		MonoBehaviour mb = Host();
		// The 0.5-second delay outlasts the 0.4-second run, so every value is still the start.
		List<float> delayed = RunTween(mb, Tweening.Type.Linear, new TweenConfig { delay = 0.5f }, 0.4f);
		Assert.True(delayed.All(v => v == 0f));
		int completes = 0;
		// One yoyo repeat runs up for a second and back for a second: frame 30 is the top at 10,
		// the last value is 0, and onComplete fires once, after both passes.
		List<float> yoyo = RunTween(mb, Tweening.Type.Linear, new TweenConfig { repeat = 1, yoyo = true, onComplete = () => completes++ }, 2.5f);
		Assert.Equal(10f, yoyo[30], 1);
		Assert.Equal(0f, yoyo[yoyo.Count - 1]);
		Assert.Equal(1, completes);
		List<float> reversed = RunTween(mb, Tweening.Type.Linear, new TweenConfig { reversed = true }, 1.2f);
		Assert.Equal(10f, reversed[0]);
		Assert.Equal(0f, reversed[reversed.Count - 1]);
		List<float> values = new List<float>();
		// After Abort on the returned state no more values are recorded.
		TweenState state = mb.Tween(1f, Tweening.Type.Linear, s => values.Add(s.FromTo(0f, 10f)));
		Engine.Run(0.3f);
		state.Abort();
		int count = values.Count;
		Engine.Run(0.5f);
		Assert.Equal(count, values.Count);
	}

	[Fact]
	public void KillAllTweensStopsTheTweensOfItsBehaviourOnly()
	{
		MonoBehaviour mb = Host();
		MonoBehaviour other = GameObject.Find("MainController").GetComponent<MainController>();
		List<float> killed = new List<float>(), kept = new List<float>();
		bool completed = false;
		// After 1.3 seconds both host tweens, the endless one included, are killed without calling
		// onComplete, while the other behaviour's two-second tween reaches 10 by 2.8 seconds.
		mb.Tween(2f, Tweening.Type.Linear, s => killed.Add(s.FromTo(0f, 10f)), new TweenConfig { onComplete = () => completed = true });
		mb.Tween(1f, Tweening.Type.Linear, s => killed.Add(s.FromTo(0f, 10f)), new TweenConfig { repeatForever = true });
		other.Tween(2f, Tweening.Type.Linear, s => kept.Add(s.FromTo(0f, 10f)));
		Engine.Run(1.3f);
		mb.KillAllTweens();
		int count = killed.Count;
		Engine.Run(1.5f);
		Assert.Equal(count, killed.Count);
		Assert.False(completed);
		Assert.Equal(10f, kept[kept.Count - 1]);
	}

	[Fact]
	public void ADelayedTweenStateStaysAtItsStartUntilItsDelayHasPassed()
	{
		Host();
		// A one-second linear state with a 0.8-second delay, updated by hand: at 0.5 seconds it is
		// at its start; at 1.3 it is half a second in, near 5.
		TweenState state = TweenState.Factory(Tweening.Linear, 1f, 0.8f);
		Engine.Run(0.5f);
		state.Update();
		Assert.Equal(0f, state.FromTo(0f, 10f));
		Engine.Run(0.8f);
		state.Update();
		Assert.InRange(state.FromTo(0f, 10f), 4f, 6f);
	}

	/// <summary>
	/// The animator cycles the material, and with light set the Light, through black, red, green
	/// and blue; the material is returned so its colour can be read later.
	/// </summary>
	static Material Lamp(string name, out ColorAnimator animator, ColorAnimator.SelectionMode mode, bool light)
	{
		GameObject go = new GameObject(name);
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.material = new Material(Shader.Find("Diffuse"));
		if (light)
			go.AddComponent<Light>();
		animator = go.AddComponent<ColorAnimator>();
		animator.target = go.transform;
		animator.colors = new[] { Color.black, Color.red, Color.green, Color.blue };
		animator.mode = mode;
		animator.isUnityLight = light;
		animator.timeBetweenSequences = animator.timeBetweenEffects = animator.lerpTime = 0.5f;
		animator.numberOfEffects = 2;
		animator.holdTime = 0.2f;
		return renderer.material;
	}

	[Fact]
	public void ColorAnimatorCyclesItsTargetsColourInEachMode()
	{
		ColorAnimator sequence, fromFirst, lamp;
		Material seq = null, first = null;
		// The callback fills these variables, so they are only set once LoadLevel has run.
		Engine.RegisterLevel("Colours", () =>
		{
			seq = Lamp("Sequence", out sequence, ColorAnimator.SelectionMode.SEQUENCE, false);
			first = Lamp("FromFirst", out fromFirst, ColorAnimator.SelectionMode.FROM_FIRST, false);
			Lamp("Lamp", out lamp, ColorAnimator.SelectionMode.RANDOM, true);
		});
		Engine.LoadLevel("Colours");
		Engine.Run(1.1f);
		// SEQUENCE reaches red by 1.1 seconds and green by 2.3; FROM_FIRST and the RANDOM lamp
		// only have to have left black.
		Assert.Equal(Color.red, seq.color);
		Assert.NotEqual(Color.black, first.color);
		Assert.NotEqual(Color.black, GameObject.Find("Lamp").GetComponent<Light>().color);
		Engine.Run(1.2f);
		Assert.Equal(Color.green, seq.color);
		// FROM_FIRST goes back to the first colour after each effect
		Assert.Equal(Color.black, first.color);
		Assert.Empty(Errors());
	}

	class Item : IRandomPickerItem
	{
		public float probability;
		public float GetProbability() { return probability; }
	}

	[Fact]
	public void RandomPickerPicksInProportionAndNothingFromNothing()
	{
		// The chances add up to 1, so 10000 picks give about 5000, 1000, 0 and 4000; no items, or
		// a lone item with chance 0, gives -1.
		Item[] items = { new Item { probability = 0.5f }, new Item { probability = 0.1f }, new Item { probability = 0f }, new Item { probability = 0.4f } };
		RandomPicker picker = new RandomPicker(items);
		int[] counts = new int[4];
		for (int i = 0; i < 10000; i++)
			counts[picker.Pick()]++;
		Assert.InRange(counts[0], 4700, 5300);
		Assert.InRange(counts[1], 800, 1200);
		Assert.Equal(0, counts[2]);
		Assert.Equal(-1, new RandomPicker(new Item[0]).Pick());
		Assert.Equal(-1, new RandomPicker(new[] { new Item() }).Pick());
	}

	// J40

	static readonly Vector2[] points = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(0, 4), new Vector2(2, 2), new Vector2(1, 3), new Vector2(2, 0), new Vector2(5, 2) };

	[Fact]
	public void TheHullOfAPointSetIsItsOuterPointsClockwise()
	{
		// (2,2), (1,3) and (2,0), which lies on the bottom edge, drop out; (5,2) bulges the right
		// side, and the hull runs clockwise from (0,4).
		Polygon hull = ConvexHull2D.GetHull(points);
		Assert.Equal(new[] { new Vector2(0, 4), new Vector2(4, 4), new Vector2(5, 2), new Vector2(4, 0), new Vector2(0, 0) }, hull.ToArray());
		// three points or fewer are their own hull; none gives none
		Assert.Equal(2, ConvexHull2D.GetHull(new[] { Vector2.zero, Vector2.one }).Count);
		Assert.Null(ConvexHull2D.GetHull(null));
		// Against the origin point: (1,0) at 0, then (1,1) before (2,2) at 45, then (0,1) at 90.
		List<GSPoint2D> sorted = new List<GSPoint2D> { new GSPoint2D(2, 2, 45), new GSPoint2D(0, 1, 90), new GSPoint2D(1, 1, 45), new GSPoint2D(1, 0, 0) };
		sorted.Sort(new GSPoint2DCompare(new GSPoint2D()));
		// by angle, then nearest first
		Assert.Equal("1,0 1,1 2,2 0,1", string.Join(" ", sorted.Select(p => p.x + "," + p.y)));
	}

	[Fact]
	public void APolygonTellsInsideCrossingsIntersectionsAndDistances()
	{
		Polygon square = ConvexHull2D.GetHull(new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(0, 4), new Vector2(1, 1) });
		Assert.True(square.IsPointInside(new Vector2(2, 2)));
		Assert.False(square.IsPointInside(new Vector2(5, 2)));
		// Two points enclose no area.
		Assert.False(new Polygon(new[] { Vector2.zero, Vector2.one }).IsPointInside(new Vector2(0.5f, 0.5f)));
		Vector2[] hits;
		// The line y = 2 passes through the left and right edges, at x 0 and 4.
		Assert.True(square.LineIntersects(new Vector2(-1, 2), new Vector2(5, 2), out hits));
		Assert.Equal(new[] { 0f, 4f }, hits.Select(h => h.x).OrderBy(x => x).ToArray());
		Assert.False(square.LineIntersects(new Vector2(-1, 5), new Vector2(5, 5)));
		Vector2 edge;
		Assert.True(square.LineIntersectionEdge(new Vector2(2, -1), new Vector2(2, 1), out edge));
		Assert.Equal(0f, edge.y);
		Assert.True(square.LineCrosses(new Vector2(-1, 2), new Vector2(5, 2)));
		// A line along an edge does not cross, nor does a segment lying wholly inside.
		Assert.False(square.LineCrosses(new Vector2(-1, 0), new Vector2(5, 0)));
		Assert.False(square.LineCrosses(new Vector2(1, 1), new Vector2(3, 3)));
		// (7,8) is nearest the corner (4,4), three across and four up, so 5; (6,2) is 2 from the
		// right edge, squared 4.
		Assert.Equal(5f, square.Distance(new Vector2(7, 8)), 4);
		Assert.Equal(4f, square.SqrDistance(new Vector2(6, 2)), 4);
	}

	[Fact]
	public void APointInAConcavePolygonIsInsideOnlyWithinIt()
	{
		// a U open at the top: its arms at x 0-2 and 4-6 above y 2, the notch between them
		Polygon u = new Polygon(new[] { new Vector2(4, 4), new Vector2(4, 2), new Vector2(2, 2), new Vector2(2, 4), new Vector2(0, 4), new Vector2(0, 0), new Vector2(6, 0), new Vector2(6, 4) });
		Assert.True(u.IsPointInside(new Vector2(1, 3)));
		Assert.True(u.IsPointInside(new Vector2(5, 3)));
		Assert.True(u.IsPointInside(new Vector2(3, 1)));
		Assert.False(u.IsPointInside(new Vector2(3, 3)));
	}

	[Fact]
	public void EnlargingMovesEachCornerOutAlongItsNormalInTheObjectsFrame()
	{
		Transform box = new GameObject("Box").transform;
		box.position = new Vector3(10, 0, 10);
		Polygon hull = ConvexHull2D.GetHull(new[] { new Vector2(9, 9), new Vector2(11, 9), new Vector2(11, 11), new Vector2(9, 11), new Vector2(10, 10) });
		// Corner normals are not unit length: (11,11) gets (1,1).
		Assert.Equal(new Vector2(1, 1), hull.GetVertexNormal(hull.IndexOf(new Vector2(11, 11))));
		// Enlarging by 1 moves each corner by its normal, (11,11) to (12,12) and (9,9) to (8,8).
		Polygon large = Polygon.Enlarge(hull, box, 1);
		Assert.Contains(new Vector2(12, 12), large);
		Assert.Contains(new Vector2(8, 8), large);
		AvoidancePath path = new AvoidancePath(3);
		path.Add(new Vector2(0, 0));
		path.Add(new Vector2(3, 4));
		path.Add(new Vector2(3, 10));
		Assert.Equal(3, path.GetPoints().Length);
		// ToString writes each point followed by a space.
		Assert.Equal("(0, 0) (3, 4) (3, 10) ", path.ToString());
	}

	// J41

	sealed class LocalServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		/// <summary>
		/// Method, path with query, Cookie header and body joined by spaces, so a cookieless
		/// request shows two spaces; locked because the serving thread writes while a test may
		/// read.
		/// </summary>
		public readonly List<string> requests = new List<string>();
		public readonly string address;
		/// <summary>
		/// Read at each request, so a test may set it after the server starts.
		/// </summary>
		public string answer = string.Empty;

		public LocalServer()
		{
			// A random port from 20000 to 39999 lowers the chance of a clash; Start throws if the
			// port is taken.
			int port = 20000 + new System.Random().Next(20000);
			address = "127.0.0.1:" + port;
			listener.Prefixes.Add("http://" + address + "/");
			listener.Start();
			// A background thread does not keep the process alive after the tests.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			// Close makes the waiting GetContext throw; the catch swallows it and the loop ends
			// once the listener stops listening.
			while (listener.IsListening)
			{
				try
				{
					HttpListenerContext context = listener.GetContext();
					string body = new StreamReader(context.Request.InputStream).ReadToEnd();
					lock (requests)
						requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + context.Request.Headers["Cookie"] + " " + body);
					byte[] bytes = System.Text.Encoding.UTF8.GetBytes(answer);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	/// <summary>
	/// Both overloads use Score as the answer's data type and store the answer in response, which
	/// tests poll.
	/// </summary>
	public class ScoreClient : ExternalController
	{
		public class Score
		{
			public string name;
			public int points;
		}

		public Response<Score> response;
		public void Send(WWWForm form) { StartCoroutine(SendForm<Score>(form, r => response = r)); }
		/// <summary>
		/// The key name and id reach the server as the Cookie header, key=abc below.
		/// </summary>
		public void Send(string id, WWWForm form) { StartCoroutine(SendForm<Score>("key", id, form, r => response = r)); }
	}

	/// <summary>
	/// At most 300 tries, each stepping a frame and sleeping 10 ms so the server thread can work;
	/// it returns quietly if the condition never holds, leaving the next assert to fail.
	/// </summary>
	static void Wait(Func<bool> until)
	{
		for (int i = 0; i < 300 && !until(); i++)
		{
			Engine.Step(1);
			Thread.Sleep(10);
		}
	}

	[Fact]
	public void SendFormPostsToItsUrlAndHandsTheJsonAnswerToItsCallback()
	{
		using (LocalServer server = new LocalServer())
		{
			server.answer = "{\"status\":true,\"message\":\"ok\",\"data\":[{\"name\":\"Ragnar\",\"points\":12},{\"name\":\"Sigrid\",\"points\":9}]}";
			Host();
			ScoreClient client = new GameObject("ScoreClient").AddComponent<ScoreClient>();
			client.url = "http://" + server.address + "/api";
			WWWForm form = new WWWForm();
			form.AddField("level", "Lindisfarne");
			client.Send(form);
			Wait(() => client.response != null);
			Assert.True(client.response.status);
			Assert.Equal("Sigrid", client.response.data[1].name);
			Assert.Equal(12, client.response.data[0].points);
			client.response = null;
			client.Send("abc", form);
			Wait(() => client.response != null);
			// The form goes url-encoded as the body; only the second request carries a cookie.
			Assert.Equal(new[] { "POST /api  level=Lindisfarne", "POST /api key=abc level=Lindisfarne" }, server.requests.ToArray());
		}
	}

	[Fact]
	public void SendFormReportsAnEmptyAnswerAndAFailedConnection()
	{
		using (LocalServer server = new LocalServer())
		{
			Host();
			ScoreClient client = new GameObject("ScoreClient").AddComponent<ScoreClient>();
			client.url = "http://" + server.address + "/api";
			// An empty answer gives status false and an error in the log.
			client.Send(new WWWForm());
			Wait(() => client.response != null);
			Assert.False(client.response.status);
			Assert.Contains("Error: WWW text was empty", Engine.Log);
			client.response = null;
			// Nothing listens on port 1, so the connection fails and the answer carries a message.
			client.url = "http://127.0.0.1:1/api";
			client.Send(new WWWForm());
			Wait(() => client.response != null);
			Assert.False(client.response.status);
			Assert.NotEmpty(client.response.message);
		}
	}

	[Fact]
	public void WebLoggerPostsItsFieldsOnTheWebPlayerAndLogsInTheEditor()
	{
		using (LocalServer server = new LocalServer())
		{
			Host();
			// Logged on the platform the tests start on, this leaves no log line.
			WebLogger.Log("Quiet", 1f, "s1");
			Engine.platform = RuntimePlatform.WindowsWebPlayer;
			WebLogger.get.url = "http://" + server.address + "/utils/store.php";
			WebLogger.Log("LevelStart", 3.5f, "s42", true);
			WebLogger.Log("Choice", "sword", "s42");
			Wait(() => server.requests.Count == 2);
			// The float is sent with type float, the string with type string, and append=true only
			// when asked for.
			Assert.Contains("POST /utils/store.php  sessionid=s42&name=LevelStart&type=float&data=3.5&append=true", server.requests);
			Assert.Contains("POST /utils/store.php  sessionid=s42&name=Choice&type=string&data=sword", server.requests);
			Engine.platform = RuntimePlatform.WindowsEditor;
			WebLogger.Log("Editor", true, "s42");
			// In the editor the call writes exactly one log line.
			Assert.Single(Engine.Log, l => l.StartsWith("Name: [Editor]\tSessionID: [s42]"));
			Assert.DoesNotContain(Engine.Log, l => l.Contains("Quiet"));
		}
	}

	[Fact]
	public void SubmitBugSendsTheReportToTheHostItsSettingNames()
	{
		using (LocalServer server = new LocalServer())
		{
			// Restored in finally so later tests see the old host even if a submit throws.
			string before = AutoReport.host;
			AutoReport.host = server.address;
			try
			{
				AutoReport.SubmitBug("Camera fell through the floor", "Hall");
				AutoReport.SubmitBug("No extra");
			}
			finally
			{
				AutoReport.host = before;
			}
			// The description is URL-encoded, spaces as %20, followed by the extra text and fixed
			// user and project names.
			Assert.StartsWith("GET /fogbugz/scoutSubmit.asp?Description=Camera%20fell%20through%20the%20floor&Extra=Hall&ScoutUserName=Scout&ScoutProject=AutoReports", server.requests[0]);
			Assert.DoesNotContain("Extra", server.requests[1]);
		}
	}

	// J42

	static Mesh Quad()
	{
		// A one-unit square in the XZ plane facing up: four vertices, two triangles.
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 1), new Vector3(0, 0, 1) };
		mesh.normals = Enumerable.Repeat(Vector3.up, 4).ToArray();
		mesh.uv = new Vector2[4];
		mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
		return mesh;
	}

	static GameObject Part(string name, Transform parent, Vector3 position, Material material = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		go.AddComponent<MeshFilter>().sharedMesh = Quad();
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		if (material != null)
			renderer.sharedMaterial = material;
		return go;
	}

	static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void SceneComponentsDoTheirWorkOverFrames()
	{
		// Two materials, so combining gives one mesh per material: both wooden huts in 8 vertices,
		// the stone wall in 4.
		Material wood = new Material(Shader.Find("Diffuse")), stone = new Material(Shader.Find("Diffuse"));
		Engine.RegisterLevel("Props", () =>
		{
			Levels.Common();
			GameObject mill = new GameObject("Mill");
			GameObject blades = new GameObject("Blades");
			blades.transform.parent = mill.transform;
			Animation animation = blades.AddComponent<Animation>();
			animation.clip = new AnimationClip { name = "Spin", length = 2 };
			animation.AddClip(animation.clip, "Spin");
			mill.AddComponent<LoopAnimation>();
			Part("Sea", null, Vector3.zero).AddComponent<ScrollingTexture>().scrollSpeed = new Vector2(0.1f, 0.05f);
			ChangeMainColor flag = Part("Flag", null, new Vector3(0, 0, 5), new Material(Shader.Find("Diffuse")) { color = Color.white }).AddComponent<ChangeMainColor>();
			flag.targetColor = Color.red; flag.time = 1; flag.changeBack = true; flag.pauseBeforeChangeBack = 0.5f;
			GameObject village = new GameObject("Village");
			village.transform.position = new Vector3(10, 0, 0);
			Part("Hut1", village.transform, Vector3.zero, wood);
			Part("Hut2", village.transform, new Vector3(3, 0, 0), wood);
			Part("Wall", village.transform, new Vector3(0, 0, 3), stone);
			village.AddComponent<CombineChildren>();
			Part("Arrow", null, Vector3.zero).AddComponent<DestroyWhenInvisible>();
			GameObject boat = new GameObject("Boat");
			GameObject oar = new GameObject("Oar");
			oar.transform.parent = boat.transform;
			oar.transform.localPosition = new Vector3(1, 0, 0);
			oar.AddComponent<FreezeLocal>();
			new GameObject("Marker").AddComponent<LookAtCamera>().transform.position = new Vector3(0, 0, 10);
			new GameObject("Longship").AddComponent<ShipPhysics>();
			new GameObject("PreventFullscreen").AddComponent<PreventFullscreen>();
		});
		Engine.LoadLevel("Props");
		// The marker turns toward this camera and the arrow is later put behind it.
		CameraController.get.CutTo(new Vector3(0, 5, -10), Quaternion.LookRotation(new Vector3(0, -5, 10)), 47);
		Engine.Step(1);
		Animation spin = Find<Animation>("Blades");
		Assert.True(spin.isPlaying);
		Assert.Equal(WrapMode.Loop, spin.wrapMode);
		Assert.InRange(spin["Spin"].speed, 0.35f, 0.65f);
		MeshFilter[] combined = GameObject.Find("Village").GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined mesh").ToArray();
		Assert.Equal(new[] { 8, 4 }, combined.Select(f => f.sharedMesh.vertices.Length).OrderByDescending(n => n).ToArray());
		Assert.False(Find<MeshRenderer>("Hut1").enabled);
		// Combined vertices stay in the village's frame: Hut2's origin is 3 along x from the
		// village, not world (13,0,0).
		Assert.Contains(new Vector3(3, 0, 0), combined.SelectMany(f => f.sharedMesh.vertices));
		GameObject.Find("Boat").transform.position = new Vector3(5, 0, 0);
		GameObject.Find("Oar").transform.localPosition = new Vector3(3, 3, 3);
		Engine.Step(1);
		// FreezeLocal restores local (1,0,0), so with the boat at (5,0,0) the oar is at (6,0,0).
		Assert.Equal(new Vector3(6, 0, 0), GameObject.Find("Oar").transform.position);
		Vector3 toMarker = (new Vector3(0, 0, 10) - new Vector3(0, 5, -10)).normalized;
		Assert.True(Vector3.Dot(toMarker, GameObject.Find("Marker").transform.forward) > 0.999f);
		UnityEngine.Screen.fullScreen = true;
		// On the web player, PreventFullscreen turns full screen off within a frame.
		Engine.platform = RuntimePlatform.WindowsWebPlayer;
		Engine.Step(1);
		Assert.False(UnityEngine.Screen.fullScreen);
		Quaternion rocking = GameObject.Find("Longship").transform.localRotation;
		Engine.Run(0.5f);
		Assert.NotEqual(rocking, GameObject.Find("Longship").transform.localRotation);
		// At 0.1 a second, the offset passes 0.05 after more than half a second.
		Assert.True(Find<MeshRenderer>("Sea").material.GetTextureOffset("_MainTex").x > 0.05f);
		Engine.Run(0.5f);
		// Red after the one-second change; after the 0.5-second pause and the change back it is
		// white and the component has disabled itself.
		Assert.Equal(Color.red, Find<MeshRenderer>("Flag").material.color);
		Engine.Run(2f);
		Assert.Equal(Color.white, Find<MeshRenderer>("Flag").material.color);
		Assert.False(Find<ChangeMainColor>("Flag").enabled);
		// At z -50, behind the camera, the arrow goes unseen and destroys itself within two steps.
		GameObject.Find("Arrow").transform.position = new Vector3(0, 0, -50);
		Engine.Step(2);
		Assert.Null(GameObject.Find("Arrow"));
		Assert.Empty(Errors());
	}

	[Fact]
	public void PropsWaterCoinsAndPicturesFollowWhatTheyAreJoinedTo()
	{
		Engine.RegisterLevel("Props", () =>
		{
			Levels.Common();
			GameObject viking = new GameObject("Viking");
			GameObject rig = new GameObject("Rig");
			rig.transform.parent = viking.transform;
			rig.AddComponent<AnimationController>();
			GameObject hand = new GameObject("R_Hand_Loc");
			hand.transform.parent = rig.transform;
			hand.transform.localPosition = new Vector3(0.5f, 1, 0);
			Part("Axe", null, Vector3.zero).AddComponent<AgentProp>();
			// The rig has no locator with this name.
			Part("Shield", null, Vector3.zero).AddComponent<AgentProp>().locator = "L_Hand_Loc";
			OceanShaderController ocean = Part("Ocean", null, new Vector3(0, -2, 0)).AddComponent<OceanShaderController>();
			ocean.objectSpaceVertexDistance = 1; ocean.amplitudeB = 0.5f; ocean.frequencyB = 0.3f;
			WaterShaderController lake = Part("Lake", null, new Vector3(0, -1, 0)).AddComponent<WaterShaderController>();
			lake.globalWaveHeight = 0.3f; lake.globalWaveFrequency = 0.5f;
			lake.buoyancyObjects = new List<GameObject> { new GameObject("Buoy") };
			GameObject coin = new GameObject("Coin");
			coin.transform.position = new Vector3(0, 0, 5);
			GameObject coinParent = new GameObject("CoinParent");
			coinParent.transform.parent = coin.transform;
			Part("Coin_model", coinParent.transform, Vector3.zero);
			GameObject glows = new GameObject("GlowsParent");
			glows.transform.parent = coin.transform;
			Part("GlowA", glows.transform, Vector3.zero);
			Part("GlowB", glows.transform, Vector3.zero);
			CoinPickupEffect effect = coin.AddComponent<CoinPickupEffect>();
			effect.coinRotationSpeed = 1; effect.glowStrengthMinMax = new Vector2(0.5f, 1);
			effect.glowAScaleSpan = new Vector2(1.5f, 1); effect.glowBScaleSpan = new Vector2(2, 1);
			new GameObject("CoinOverlay").AddComponent<CoinPickupOverlay>().hookUp = coin;
			Texture2D waves = new Texture2D(4, 4);
			waves.SetPixel(2, 2, Color.red);
			GameObject window = Part("Window", null, Vector3.zero);
			MeshWindowToTexture sampler = window.AddComponent<MeshWindowToTexture>();
			sampler.texture = waves; sampler.textureArea = new Rect(0, 0, 4, 4);
			sampler.windowMeshVertexSpacing = 2; sampler.anchor = coin;
		});
		Engine.LoadLevel("Props");
		CameraController.get.CutTo(new Vector3(0, 0, -10), Quaternion.identity, 47);
		Engine.Step(1);
		GameObject viking = GameObject.Find("Viking");
		Find<AgentProp>("Axe").Init(viking.transform);
		Find<AgentProp>("Shield").Init(viking.transform);
		viking.transform.position = new Vector3(3, 0, 0);
		Engine.Step(1);
		// Viking (3,0,0) plus hand (0.5,1,0) puts the axe at (3.5,1,0); the missing locator
		// disables the shield and logs one error.
		Assert.Equal(new Vector3(3.5f, 1, 0), GameObject.Find("Axe").transform.position);
		Assert.False(Find<MeshRenderer>("Axe").enabled);
		Assert.False(Find<AgentProp>("Shield").enabled);
		Assert.Single(Errors(), e => e.Contains("Unable to find locator \"L_Hand_Loc\""));
		// the ship's pose on the ocean: its anchor lifted by the wave, where the ocean lies
		TransformationState ship = new TransformationState { anchorPosition = new Vector3(2.3f, 0, 4.6f) };
		// With amplitude 0.5 the height stays within half a unit of the ocean at -2, and x is
		// kept.
		Find<OceanShaderController>("Ocean").SyncToSurface(ref ship);
		Assert.InRange(ship.position.y, -2.5f, -1.5f);
		Assert.Equal(2.3f, ship.position.x, 3);
		Engine.Run(1f);
		// With wave height 0.3 the buoy stays within 0.3 of the lake at -1.
		Assert.InRange(GameObject.Find("Buoy").transform.position.y, -1.3f, -0.7f);
		Assert.True(Find<MeshRenderer>("Lake").material.GetFloat("_CTime") > 0.9f);
		Transform coin = GameObject.Find("Coin").transform;
		Assert.NotEqual(Quaternion.identity, coin.Find("CoinParent/Coin_model").localRotation);
		Assert.InRange(coin.Find("GlowsParent/GlowA").localScale.x, 1f, 1.5f);
		// One unit from the coin at (0,0,5) toward the camera at (0,0,-10).
		Assert.Equal(new Vector3(0, 0, 4), GameObject.Find("CoinOverlay").transform.position);
		// the window follows the coin on its 2-unit grid and takes its normals from the texture there
		coin.position = new Vector3(0.5f, 0, 0.5f);
		Engine.Step(1);
		// The coin at (0.5,0,0.5) falls in the grid cell at the origin.
		Assert.Equal(Vector3.zero, GameObject.Find("Window").transform.position);
		Assert.Contains(new Vector3(1, 0, 0), Find<MeshFilter>("Window").sharedMesh.normals);
		GameObject chest = new GameObject("Chest");
		Part("Lid", chest.transform, new Vector3(0, 1, 0));
		Part("Base", chest.transform, Vector3.zero);
		Texture2D picture = ScreenshotUtility.TakePicture(chest, 128);
		Assert.Equal(128, picture.width);
		Assert.All(chest.GetComponentsInChildren<Transform>(), t => Assert.Equal(24, t.gameObject.layer));
		// The chest is left on layer 24 and placed so the lid, one unit above its root, is at
		// (20,21,20).
		Assert.Equal(new Vector3(20, 21, 20), chest.transform.Find("Lid").position);
	}

	[Fact]
	public void TheCoinPickupStaysOneUnitTowardTheCamera()
	{
		Engine.RegisterLevel("Props", () =>
		{
			Levels.Common();
			new GameObject("CoinPickup").AddComponent<CoinPickupController>().transform.position = new Vector3(0, 0, 5);
		});
		Engine.LoadLevel("Props");
		CameraController.get.CutTo(new Vector3(0, 0, -10), Quaternion.identity, 47);
		Engine.Run(1f);
		// One unit from (0,0,5) toward the camera at z -10.
		Assert.Equal(new Vector3(0, 0, 4), GameObject.Find("CoinPickup").transform.position);
	}

	// J43

	static void Outer()
	{
		// Each Inner sleeps 2 ms in its own timer, so one Outer lasts at least 4 ms and two at
		// least 8 ms, the bound checked below.
		Timer.Start();
		Inner();
		Inner();
		Timer.Stop("outer");
	}

	static void Inner()
	{
		Timer.Start();
		Thread.Sleep(2);
		Timer.Stop();
	}

	static void Unmatched()
	{
		// A Stop with no Start before it, which logs an error.
		Timer.Stop();
	}

	// Started after some work in one frame, stopped three frames later.
	static void OverFrames()
	{
		Thread.Sleep(50);
		Timer.Start();
		Engine.Step(3);
		Timer.Stop();
	}

	[Fact]
	public void TimersNestByMethodAndTheirResultListsTimesByName()
	{
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		// Both private fields are cleared so the table holds only what this test times.
		typeof(Timer).GetField("timerTable", flags).SetValue(null, null);
		typeof(Timer).GetField("timer", flags).SetValue(null, null);
		Host();
		Engine.Step(5);
		Outer();
		Outer();
		Hashtable table = (Hashtable)typeof(Timer).GetField("timerTable", flags).GetValue(null);
		// Both Outer calls land under one root entry.
		object root = table.Values.Cast<object>().Single();
		// Times are real time, measured within a frame: the outer timer is all of the total.
		float total = (float)root.GetType().GetMethod("GetTotalTime").Invoke(root, null);
		Assert.True(total >= 0.008f);
		// The outer entry is 100% of the total and shows both method and label; Inner follows
		// indented two spaces.
		string result = (string)root.GetType().GetMethod("GetResult").Invoke(root, new object[] { total, total, new[] { 12, 30, 10, 8 }, 1 });
		string[] lines = result.TrimEnd('\n').Split('\n');
		Assert.Equal(2, lines.Length);
		Assert.StartsWith("100.00 (", lines[0]);
		Assert.Contains("UtilityTests.Outer", lines[0]);
		Assert.Contains("outer", lines[0]);
		Assert.Contains("  UtilityTests.Inner", lines[1]);
		Unmatched();
		Assert.Contains(Engine.Log, l => l.StartsWith("Error: Unmatched Timer.Stop()"));
		// Real time never goes back: a timer over frames measures at least their steps.
		typeof(Timer).GetField("timerTable", flags).SetValue(null, null);
		OverFrames();
		root = ((Hashtable)typeof(Timer).GetField("timerTable", flags).GetValue(null)).Values.Cast<object>().Single();
		Assert.True((float)root.GetType().GetMethod("GetTotalTime").Invoke(root, null) >= 3 * Engine.frameTime);
	}
}
