using System.Collections;
using UnityEngine;
using Xunit;

// J38: the camera rig of Levels.Common() with a player and two camera areas, as a scene holds them;
// its effects in a story level.
public class CameraTests : GameTest
{
	public CameraTests()
	{
		// a new run of the game: no area entered yet
		CameraArea.enteredAreas.Clear();
		typeof(CameraArea).GetField("lastFrameEntered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1f);
	}

	static CameraArea Area(string name, Vector3 center, Vector3 size, Vector3 handle1, Vector3 handle2, float fov1, float fov2)
	{
		GameObject go = new GameObject(name);
		go.transform.position = center;
		go.transform.localScale = size;
		go.AddComponent<BoxCollider>();
		CameraArea area = go.AddComponent<CameraArea>();
		area.camera1 = Handle(name + " Camera 1", handle1, fov1, area);
		area.camera2 = Handle(name + " Camera 2", handle2, fov2, area);
		return area;
	}

	static CameraAreaHandle Handle(string name, Vector3 position, float fov, CameraArea area)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.rotation = Quaternion.Euler(30, 0, 0);
		CameraAreaHandle handle = go.AddComponent<CameraAreaHandle>();
		handle.fov = fov;
		handle.area = area;
		return handle;
	}

	// Hall (x -5..5) and Yard (x 5..15), neighbours with a one-second blend; the player on layer 10 at the origin.
	// The player's agent is not updated here: its animation needs a character template (the characters' area).
	static CameraController Scene()
	{
		Engine.RegisterLevel("CameraScene", () =>
		{
			Levels.Common();
			GameObject p = new GameObject("Player");
			p.layer = 10;
			p.AddComponent<CapsuleCollider>();
			p.AddComponent<Rigidbody>();
			NavMeshAgent nav = p.AddComponent<NavMeshAgent>();
			nav.speed = 2;
			Player player = p.AddComponent<Player>();
			player.navAgent = nav;
			player.enabled = false;
			CameraArea hall = Area("Hall", new Vector3(0, 1, 0), new Vector3(10, 4, 10), new Vector3(-5, 5, -8), new Vector3(5, 5, -8), 40, 60);
			CameraArea yard = Area("Yard", new Vector3(10, 1, 0), new Vector3(10, 4, 10), new Vector3(5, 6, -10), new Vector3(15, 6, -10), 50, 70);
			hall.neighbors = new[] { new CameraArea.Neighbor { area = yard, lerpTime = 1 } };
			yard.neighbors = new[] { new CameraArea.Neighbor { area = hall, lerpTime = 1 } };
		});
		Engine.LoadLevel("CameraScene");
		Engine.Step(2);
		return CameraController.get;
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void WalkingFromTheHallIntoTheYardMovesTheCameraAlongEachAreasHandles()
	{
		CameraController camera = Scene();
		Near(new Vector3(0, 5, -8), camera.position);
		Assert.Equal(50f, camera.fieldOfView, 2);
		Player.get.navAgent.SetDestination(new Vector3(12, 0, 0));
		Engine.Run(6f);
		Assert.Equal("Yard", CameraArea.lastAreaEntered.name);
		Assert.Equal(new[] { "Yard" }, CameraArea.enteredAreas.ConvertAll(a => a.name).ToArray());
		Near(new Vector3(12, 6, -10), camera.position);
		Assert.Equal(64f, camera.fieldOfView, 1);
		Assert.Empty(Errors());
	}

	[Fact]
	public void EnteringANeighbourEasesFromTheOldViewOverItsBlendTime()
	{
		CameraController camera = Scene();
		Player.get.position = new Vector3(4.9f, 0, 0);
		Engine.Step(1);
		Vector3 from = camera.position;
		Player.get.position = new Vector3(5.5f, 0, 0);
		Engine.Step(1);
		Assert.Equal(2, camera.behaviourCount);
		Engine.Run(0.5f);
		// Yard's own view at x 5.5 is (5.5, 6, -10); half way through the blend the smooth step is at one half.
		Near(Vector3.Lerp(from, new Vector3(5.5f, 6, -10), 0.5f), camera.position, 0.3f);
		Engine.Run(0.6f);
		Near(new Vector3(5.5f, 6, -10), camera.position);
	}

	[Fact]
	public void EnteringTwoAreasInOneFrameSwitchesToTheSmallest()
	{
		Engine.RegisterLevel("Nested", () =>
		{
			Levels.Common();
			GameObject p = new GameObject("Player");
			p.layer = 10;
			p.transform.position = new Vector3(50, 0, 0);
			p.AddComponent<CapsuleCollider>();
			p.AddComponent<Rigidbody>();
			p.AddComponent<Player>().enabled = false;
			Area("Big", new Vector3(0, 1, 0), new Vector3(20, 4, 20), new Vector3(-10, 9, -9), new Vector3(10, 9, -9), 40, 40);
			Area("Small", new Vector3(0, 1, 0), new Vector3(4, 4, 4), new Vector3(-2, 3, -3), new Vector3(2, 3, -3), 30, 30);
		});
		Engine.LoadLevel("Nested");
		Engine.Step(1);
		GameObject.Find("Player").transform.position = Vector3.zero;
		Engine.Step(3);
		Assert.Equal("Small", CameraArea.lastAreaEntered.name);
		Assert.Equal(30f, CameraController.get.fieldOfView, 2);
	}

	[Fact]
	public void FadesRunTheirColourToFullAndBackOverTheirTime()
	{
		CameraController camera = Scene();
		camera.FadeOut(1f, Color.red);
		Engine.Run(0.4f);
		Assert.Equal(0.4f, camera.fadeColor.a, 1);
		Assert.Equal(1f, camera.fadeColor.r);
		Assert.True(camera.drawFade);
		Engine.Run(0.7f);
		Assert.Equal(1f, camera.fadeColor.a);
		camera.FadeIn(0.5f);
		Engine.Run(0.3f);
		Assert.Equal(0.4f, camera.fadeColor.a, 1);
		Engine.Run(0.3f);
		Assert.Equal(0f, camera.fadeColor.a);
		Assert.False(camera.drawFade);
	}

	[Fact]
	public void BothSphericalFormsPlaceTheCameraAlikeAndTheStoredOnesAreClamped()
	{
		CameraController camera = Scene();
		camera.Clear();
		camera.CutToSpherical(Vector3.one, 10, Mathf.PI / 4, 0);
		Near(Vector3.one + new Vector3(0, 7.071f, 7.071f), camera.position);
		Near(Vector3.one, camera.position + camera.forward * 10);
		camera.distance = 10;
		camera.zenith = Mathf.PI / 4;
		camera.CutToSpherical(Vector3.one);
		Near(Vector3.one + new Vector3(0, 7.071f, 7.071f), camera.position);
		camera.distance = 50;
		camera.azimuth = 4;
		camera.CutToSpherical(Vector3.zero);
		Assert.Equal(30f, camera.distance);
		Assert.Equal(Mathf.PI, camera.azimuth, 4);
	}

	[Fact]
	public void BehavioursStackAndRunFromTheTopUntilPopped()
	{
		CameraController camera = Scene();
		camera.SetBehaviour(new ShowAngle(new Vector3(0, 10, 0), Quaternion.Euler(90, 0, 0), 30));
		Engine.Step(1);
		Near(new Vector3(0, 10, 0), camera.position);
		camera.SetBehaviour(new MorphToShowAngle(new Vector3(10, 10, 0), Quaternion.Euler(45, 0, 0), 60, 1f));
		Engine.Run(0.4f);
		// the ease-in-out response curve is at 0.352 after 40% of the time
		Near(new Vector3(3.52f, 10, 0), camera.position);
		Engine.Run(0.7f);
		Near(new Vector3(10, 10, 0), camera.position);
		camera.SetBehaviour(new ThirdPersonCaughtSpin(Player.get.transform));
		Engine.Run(2f);
		// 45 degrees a second round the player, 4 behind and 2 up
		Near(new Vector3(-4, 2, 0), camera.position, 0.15f);
		camera.ClearBehaviour();
		camera.ClearBehaviour();
		Engine.Step(1);
		Near(new Vector3(0, 10, 0), camera.position);
		while (camera.behaviourCount > 0)
			camera.ClearBehaviour();
		camera.ClearBehaviour();
		Assert.Null(camera.PeekBehaviour());
		Assert.Empty(Errors());
	}

	[Fact]
	public void EffectsAreAddedWithTheirSettingsAndRemovedWhenTheyExpire()
	{
		// A story level, where the rig itself looks down on the ground and no behaviour moves it.
		Engine.LoadLevel("Lindisfarne");
		Engine.Run(0.5f);
		CameraController camera = CameraController.get;
		Assert.Equal(new Vector3(0f, 12f, -12f), camera.position);
		Camera view = camera.perspectiveCameras[0];
		Vector3 still = camera.position;
		Quaternion level = camera.rotation;
		RenderedPose rendered = new GameObject("RenderedPose").AddComponent<RenderedPose>();
		new CameraEffectAction(CameraEffectType.GLOW, new float[] { 2, 4, 0.9f, 1, 1, 1, 1 }, new string[0], 0.5f, false).Init(null);
		camera.AddEffect(new BlurCamera(2, 0.4f), 0.5f);
		camera.AddEffect(new ShakeCamera(new Vector3(0.5f, 0.5f, 0), 3), 1f);
		camera.AddEffect(new TwistCamera(new Vector3(0, 0, 5), 3), 1f);
		Engine.Run(0.3f);
		GlowEffect glow = view.GetComponent<GlowEffect>();
		Assert.Equal(4, glow.blurIterations);
		Assert.Equal(0.9f, glow.blurSpread);
		Assert.Equal(0.4f, view.GetComponent<BlurEffect>().blurSpread);
		Assert.NotEqual(still, rendered.position);
		Engine.Run(0.3f);
		Assert.Null(view.GetComponent<GlowEffect>());
		Assert.Null(view.GetComponent<BlurEffect>());
		// Each frame's render gives the rig back its pose from before the effects.
		Engine.Run(0.5f);
		Assert.Equal(still, camera.position);
		Assert.Equal(level, camera.rotation);
	}

	[Fact]
	public void TheStoredStackAndAreasComeBackInOrder()
	{
		CameraController camera = Scene();
		camera.SetBehaviour(new ShowAngle(new Vector3(0, 10, 0), Quaternion.Euler(90, 0, 0), 30));
		camera.SetBehaviour(new FreeTracking(40));
		Engine.Step(1);
		Hashtable saved = camera.storageData;
		camera.Clear();
		CameraArea.enteredAreas.Clear();
		camera.storageData = saved;
		Assert.Equal(3, camera.behaviourCount);
		Assert.IsType<FreeTracking>(camera.PeekBehaviour());
		Assert.Equal("Hall", CameraArea.lastAreaEntered.name);
		camera.ClearBehaviour();
		Engine.Step(1);
		Near(new Vector3(0, 10, 0), camera.position);
	}

	[Fact]
	public void AStoredBehaviourThatCannotBeMadeAgainIsLeftOutOfTheRestoredStack()
	{
		CameraController camera = Scene();
		camera.SetBehaviour(new ShowAngle(new Vector3(0, 10, 0), Quaternion.Euler(90, 0, 0), 30));
		camera.SetBehaviour(new MorphToShowAngle(new Vector3(10, 10, 0), Quaternion.Euler(45, 0, 0), 60, 1f));
		Engine.Step(1);
		Hashtable saved = camera.storageData;
		camera.Clear();
		camera.storageData = saved;
		Assert.Contains(Engine.Log, l => l.Contains("Could not instantiate camera behaviour MorphToShowAngle"));
		Assert.Equal(2, camera.behaviourCount);
		Assert.IsType<ShowAngle>(camera.PeekBehaviour());
		Engine.Step(1);
		Near(new Vector3(0, 10, 0), camera.position);
		camera.Clear();
		Assert.Equal(0, camera.behaviourCount);
		Assert.Empty(Errors());
	}

	[Fact]
	public void AGlowOnARigOfOnlyOrthographicCamerasAddsNothingAndExpires()
	{
		CameraController camera = Scene();
		Camera view = camera.perspectiveCameras[0];
		view.orthographic = true;
		camera._orthographicCameras = new[] { view };
		camera._perspectiveCameras = new Camera[0];
		camera.AddEffect(new GlowCamera(), 0.5f);
		Engine.Run(0.3f);
		Assert.Null(view.GetComponent<GlowEffect>());
		Engine.Run(0.3f);
		Assert.Empty(Errors());
	}

	[Fact]
	public void AspectModesLetterboxTheCamerasForTheResolution()
	{
		CameraController camera = Scene();
		camera.aspectMode = AspectMode.NORMAL;
		camera.SetResolution(new Resolution { width = 1920, height = 1080, refreshRate = 60 }, false);
		Assert.Equal(1920, UnityEngine.Screen.width);
		Assert.Equal(0.75f, camera.rect.width, 3);
		Assert.Equal(0.125f, camera.rect.x, 3);
		camera.aspectMode = AspectMode.WIDE;
		camera.SetResolution(new Resolution { width = 1024, height = 768, refreshRate = 60 }, false);
		Assert.Equal(0.75f, camera.rect.height, 3);
		Assert.Equal(16 / 9f, camera.aspect, 3);
	}
}
