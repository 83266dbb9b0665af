// The stand-in's interface for the host and the tests: NOT part of Unity's API. Unity's player
// loop, the build settings' level list and the player's hands are here: register and load levels,
// step frames, reset, set input, click an IMGUI button by its text or an NGUI widget, read the
// text on screen and the log. Everything else in stubs/UnityEngine stands in for Unity's own API.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		public enum Phase { FixedUpdate, Update, EndOfFrame }

		internal sealed class Invocation
		{
			internal readonly string methodName;
			internal float time;
			internal readonly float repeatRate;

			internal Invocation(string methodName, float time, float repeatRate)
			{
				this.methodName = methodName;
				this.time = time;
				this.repeatRate = repeatRate;
			}
		}

		// Stand-in components that advance their own state each frame (animation, audio, agents).
		internal interface ITick
		{
			void Tick(float deltaTime);
		}

		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static readonly List<GameObject> pendingActivation = new List<GameObject>();
		static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
		static readonly List<string> log = new List<string>();
		static int deferDepth;
		static int? levelToLoad;

		// Seconds of game time a frame lasts at a time scale of 1.
		public static float frameTime = 1f / 30f;
		// Whether Debug.Log lines are written to standard output as they come.
		public static bool echoLog = true;
		// Set by Application.Quit.
		public static bool quitRequested { get; internal set; }

		// Every line logged since the last Reset, errors and exceptions included.
		public static IReadOnlyList<string> Log
		{
			get { return log; }
		}

		internal static void AddLog(string line)
		{
			log.Add(line);
			if (echoLog)
				Console.WriteLine(line);
		}

		// Forgets the scene, the levels, the time, the input and the stand-ins' static state.
		// The platform the game believes it runs on (Application.platform); a reset makes it the Linux player again.
		public static RuntimePlatform platform
		{
			get { return Application.platformValue; }
			set { Application.platformValue = value; }
		}

		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray())
			{
				foreach (Component c in go.components)
					c.destroyed = true;
				go.destroyed = true;
			}
			scene.Clear();
			destroyQueue.Clear();
			startQueue.Clear();
			started.Clear();
			pendingActivation.Clear();
			levels.Clear();
			log.Clear();
			deferDepth = 0;
			levelToLoad = null;
			quitRequested = false;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Screen.Reset();
			Application.Reset();
			RenderSettings.Reset();
			QualitySettings.Reset();
			Camera.Reset();
			Random.InitState(0);
			Steamworks.SteamUserStats.Reset();
			foreach (Action a in resetHooks)
				a();
		}

		static readonly List<Action> resetHooks = new List<Action>();

		// Other stand-ins (NGUI, Steam) register what Reset must clear of theirs.
		public static void OnReset(Action action)
		{
			if (!resetHooks.Contains(action))
				resetHooks.Add(action);
		}

		// Levels, in build order

		public static void RegisterLevel(string name, Action build)
		{
			levels.Add((name, build));
		}

		public static int levelCount
		{
			get { return levels.Count; }
		}

		internal static int LevelIndex(string name)
		{
			return levels.FindIndex(l => l.name == name);
		}

		internal static void RequestLoad(int index)
		{
			if (index < 0 || index >= levels.Count)
			{
				Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			levelToLoad = index;
		}

		internal static void RequestLoad(string name)
		{
			int index = LevelIndex(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			levelToLoad = index;
		}

		// Loads a level now: the objects destroyed so far are gone first (as at a frame's end), then
		// the objects not kept by DontDestroyOnLoad go, the level's builder makes its objects
		// (awoken once all are made, as a scene's are), then OnLevelWasLoaded.
		public static void LoadLevel(int index)
		{
			levelToLoad = null;
			RunDestroyQueue();
			foreach (GameObject go in scene.ToArray())
				if (go.transform.parent == null && !go.keptOnLoad && !go.destroyed)
					DestroyNow(go);
			Application.loadedLevelIndex = index;
			Application.loadedLevelNameValue = levels[index].name;
			Time.LevelLoaded();
			Build(levels[index].build);
			foreach (GameObject go in scene.ToArray())
				if (go.activeInHierarchy)
					Messages.Send(go, "OnLevelWasLoaded", index, false);
		}

		public static void LoadLevel(string name)
		{
			int index = LevelIndex(name);
			if (index < 0)
				throw new ArgumentException("no level named " + name);
			LoadLevel(index);
		}

		// Runs code that makes scene objects as a scene or prefab would: their Awake and OnEnable
		// come after all of them are made and their inspector values set.
		public static void Build(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				deferDepth--;
			}
			if (deferDepth == 0)
			{
				GameObject[] pending = pendingActivation.ToArray();
				pendingActivation.Clear();
				foreach (GameObject go in pending)
					if (!go.destroyed && go.activeInHierarchy)
						AwakeObject(go);
			}
		}

		// Frames

		public static void Step()
		{
			if (levelToLoad.HasValue)
				LoadLevel(levelToLoad.Value);
			Time.NextFrame(frameTime);
			RunStarts();
			ForEachBehaviour("FixedUpdate");
			RunCoroutines(Phase.FixedUpdate);
			foreach (ITick t in ActiveComponents().OfType<ITick>().ToArray())
				t.Tick(Time.deltaTime);
			Physics.Simulate();
			RunStarts();
			ForEachBehaviour("Update");
			RunInvokes();
			RunCoroutines(Phase.Update);
			ForEachBehaviour("LateUpdate");
			Render();
			GUI.RunFrame(ActiveBehaviours().Where(mb => mb.enabled && Messages.Has(mb, "OnGUI")).ToArray());
			RunCoroutines(Phase.EndOfFrame);
			RunDestroyQueue();
			Input.EndFrame();
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames && !quitRequested; i++)
				Step();
		}

		// Runs frames for that many seconds of unscaled time.
		public static void Run(float seconds)
		{
			Step(Mathf.Max(1, Mathf.CeilToInt(seconds / frameTime - 0.001f)));
		}

		static void Render()
		{
			foreach (Camera cam in ActiveComponents().OfType<Camera>().Where(c => c.enabled).ToArray())
				Messages.Send(cam.gameObject, "OnPostRender", null, true);
			foreach (MonoBehaviour mb in ActiveBehaviours().Where(m => m.enabled).ToArray())
				if (Messages.Has(mb, "OnRenderObject"))
					Messages.Invoke(mb, "OnRenderObject", null, false);
			Renderer.UpdateVisibility();
		}

		// The scene

		internal static GameObject[] SceneObjects()
		{
			return scene.Where(g => !g.destroyed).ToArray();
		}

		internal static IEnumerable<Component> ActiveComponents()
		{
			foreach (GameObject go in scene.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed)
							yield return c;
		}

		internal static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			return ActiveComponents().OfType<MonoBehaviour>();
		}

		internal static void AddToScene(GameObject go)
		{
			scene.Add(go);
			if (deferDepth > 0)
				pendingActivation.Add(go);
		}

		internal static void MoveIntoScene(GameObject go)
		{
			foreach (GameObject g in go.SelfAndDescendants(true))
			{
				if (g.inScene)
					continue;
				g.inScene = true;
				scene.Add(g);
			}
		}

		internal static Type FindType(string className)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(className, false);
				if (t != null && typeof(Component).IsAssignableFrom(t))
					return t;
			}
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (System.Reflection.ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				Type t = types.FirstOrDefault(x => x.Name == className && typeof(Component).IsAssignableFrom(x));
				if (t != null)
					return t;
			}
			throw new ArgumentException("no component class named " + className);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform))
				return go.transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && go.GetComponent(t) == null)
						AddComponent(go, t);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (deferDepth > 0)
			{
				if (go.inScene && !pendingActivation.Contains(go))
					pendingActivation.Add(go);
			}
			else if (go.activeInHierarchy)
				AwakeComponent(c);
			return c;
		}

		static void AwakeComponent(Component c)
		{
			if (c.awoken || c.destroyed)
				return;
			c.awoken = true;
			c.OnAwake();
			if (c is MonoBehaviour mb)
			{
				Messages.Invoke(mb, "Awake", null, false);
				if (mb.enabled && !mb.destroyed && mb.owner.activeInHierarchy)
				{
					Messages.Invoke(mb, "OnEnable", null, false);
					QueueStart(mb);
				}
			}
		}

		static void AwakeObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (go.activeInHierarchy)
					AwakeComponent(c);
		}

		static void QueueStart(MonoBehaviour mb)
		{
			if (!started.Contains(mb) && !startQueue.Contains(mb))
				startQueue.Add(mb);
		}

		// A GameObject became active in the hierarchy: Awake what was never awoken, OnEnable the rest.
		internal static void Activate(GameObject go)
		{
			if (deferDepth > 0 && pendingActivation.Contains(go))
				return;
			foreach (GameObject g in Walk(go))
			{
				foreach (Component c in g.components.ToArray())
				{
					if (!g.activeInHierarchy)
						break;
					if (!c.awoken)
						AwakeComponent(c);
					else if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed)
					{
						Messages.Invoke(mb, "OnEnable", null, false);
						QueueStart(mb);
					}
				}
			}
		}

		// A GameObject stopped being active in the hierarchy: OnDisable, and its coroutines end.
		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject g in Walk(go))
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
					{
						if (mb.enabled)
							Messages.Invoke(mb, "OnDisable", null, false);
						mb.StopAllCoroutines();
					}
		}

		// The object and its descendants that follow its active state.
		static IEnumerable<GameObject> Walk(GameObject go)
		{
			yield return go;
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf)
					foreach (GameObject g in Walk(t.gameObject))
						yield return g;
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.awoken || mb.owner == null || !mb.owner.activeInHierarchy)
				return;
			if (mb.enabled)
			{
				Messages.Invoke(mb, "OnEnable", null, false);
				QueueStart(mb);
			}
			else
				Messages.Invoke(mb, "OnDisable", null, false);
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.destroyed || started.Contains(mb))
						continue;
					if (!mb.enabled || !mb.owner.activeInHierarchy)
						continue;
					started.Add(mb);
					Messages.Invoke(mb, "Start", null, false);
				}
			}
		}

		static void ForEachBehaviour(string message)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray())
				if (mb.enabled && !mb.destroyed && started.Contains(mb) && mb.owner.activeInHierarchy && Messages.Has(mb, message))
					Messages.Invoke(mb, message, null, false);
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in ActiveBehaviours().Where(m => m.invocations.Count > 0).ToArray())
			{
				foreach (Invocation inv in mb.invocations.ToArray())
				{
					if (mb.destroyed || Time.time < inv.time || !mb.invocations.Contains(inv))
						continue;
					if (inv.repeatRate < 0f)
						mb.invocations.Remove(inv);
					else
						inv.time += Mathf.Max(inv.repeatRate, 0.0001f);
					Messages.Invoke(mb, inv.methodName, null, false);
				}
			}
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours().Where(m => m.coroutines.Count > 0).ToArray())
			{
				foreach (Coroutine c in mb.coroutines.ToArray())
				{
					if (c.finished || mb.destroyed || !mb.owner.activeInHierarchy || !c.Ready(phase))
						continue;
					if (!c.Step())
						mb.coroutines.Remove(c);
				}
			}
		}

		// Destroying

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add((obj, Time.time + delay));
		}

		static void RunDestroyQueue()
		{
			foreach (var entry in destroyQueue.ToArray())
			{
				if (entry.time > Time.time)
					continue;
				destroyQueue.Remove(entry);
				if (!entry.obj.destroyed)
					DestroyNow(entry.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				GameObject[] all = go.SelfAndDescendants(true).ToArray();
				if (go.activeInHierarchy)
					Deactivate(go);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken)
							Messages.Invoke(mb, "OnDestroy", null, false);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components)
						c.destroyed = true;
					g.destroyed = true;
					scene.Remove(g);
				}
				Transform parent = go.transform.parent;
				if (parent != null)
					parent.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				if (c is MonoBehaviour mb && mb.awoken && mb.owner.activeInHierarchy)
				{
					if (mb.enabled)
						Messages.Invoke(mb, "OnDisable", null, false);
					mb.StopAllCoroutines();
				}
				if (c is MonoBehaviour m && m.awoken)
					Messages.Invoke(m, "OnDestroy", null, false);
				c.destroyed = true;
				c.owner?.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		// Application.Quit

		internal static void Quit()
		{
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray())
				if (Messages.Has(mb, "OnApplicationQuit"))
					Messages.Invoke(mb, "OnApplicationQuit", null, false);
			quitRequested = true;
		}

		// The player's hands

		public static void KeyDown(KeyCode key) { Input.SetKey(key, true); }
		public static void KeyUp(KeyCode key) { Input.SetKey(key, false); }

		// A key pressed and let go: down this frame, up the next.
		public static void TapKey(KeyCode key)
		{
			KeyDown(key);
			Step();
			KeyUp(key);
			Step();
		}

		public static void MouseMove(float x, float y) { Input.mousePosition = new Vector3(x, y, 0f); }
		public static void MouseButton(int button, bool down) { Input.SetMouseButton(button, down); }

		// A left click at a screen point: press this frame, release the next.
		public static void Click(float x, float y)
		{
			MouseMove(x, y);
			MouseButton(0, true);
			Step();
			MouseButton(0, false);
			Step();
		}

		public static void SetAxis(string axis, float value) { Input.SetAxis(axis, value); }
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }

		// Text typed on the keyboard: it reaches Input.inputString and the IMGUI text field.
		public static void Type(string text) { Input.Type(text); }

		// Clicks the IMGUI button, toggle or grid cell showing that text in the next GUI pass.
		public static void PressGUI(string text) { GUI.QueueClick(text); }

		// The achievements the game stored with Steam.
		public static IReadOnlyCollection<string> SteamAchievements
		{
			get { return Steamworks.SteamUserStats.stored; }
		}

		// The text the last GUI pass showed: labels, buttons, boxes, window titles, text fields.
		public static IReadOnlyList<string> ScreenText
		{
			get { return GUI.shownText; }
		}

		// The text of the NGUI labels that are shown: active, enabled, not faded out.
		public static IReadOnlyList<string> WidgetText
		{
			get
			{
				return ActiveComponents().OfType<UILabel>()
					.Where(l => l.enabled && l.alpha > 0f && !string.IsNullOrEmpty(l.text) && Shown(l.transform))
					.Select(l => l.text).ToList();
			}
		}

		static bool Shown(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				UIPanel panel = t.GetComponent<UIPanel>();
				if (panel != null && (!panel.enabled || panel.alpha <= 0f))
					return false;
			}
			return true;
		}

		// Presses an NGUI widget as a click would: the GameObject of that name, or the button whose
		// label shows that text, gets OnPress(true), OnPress(false) and OnClick. False when none is shown.
		public static bool PressWidget(string nameOrText)
		{
			GameObject target = ActiveComponents().OfType<Collider>().Where(c => c.enabled).Select(c => c.gameObject).FirstOrDefault(g => g.name == nameOrText);
			if (target == null)
			{
				UILabel label = ActiveComponents().OfType<UILabel>().FirstOrDefault(l => l.text == nameOrText && l.enabled && Shown(l.transform));
				for (Transform t = label != null ? label.transform : null; t != null && target == null; t = t.parent)
					if (t.GetComponent<Collider>() != null || t.GetComponent<UIButton>() != null || t.GetComponent<UIImageButton>() != null)
						target = t.gameObject;
			}
			if (target == null)
				return false;
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			Step();
			if (target.activeInHierarchy)
				target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (target.activeInHierarchy)
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Step();
			return true;
		}
	}
}
