using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityHost;
using Xunit;
using static TriggerTestsLevel;
using Object = UnityEngine.Object;

// A level scene as a designer lays one out for its scene objects: the camera with its controls, the
// interaction manager with its tap smoke, the sound manager; then the objects under test. Pointer
// input goes through the mouse at world points.
static class TriggerTestsLevel
{
	public static void Load(Action objects)
	{
		Host.RegisterScene("Level", () =>
		{
			Scenes.Camera(true);
			Scenes.Interaction();
			new GameObject("SoundManager").AddComponent<SoundManager>().clips = new[] { AudioClip.Placeholder("Tap", 0.2f) };
			objects();
		});
		Host.LoadScene("Level");
	}

	// An object with a placeholder sprite of the given size and a trigger (its collider comes with it).
	public static T Add<T>(string name, float x, float y, float size = 1f) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0f);
		go.AddComponent<SpriteRenderer>().sprite = Sprite.Placeholder(name, new Vector2(size, size));
		T t = go.AddComponent<T>();
		if (go.GetComponent<BoxCollider2D>()) go.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
		return t;
	}

	public static void Point(float x, float y) { Host.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f))); }
	public static void Press(float x, float y) { Point(x, y); Host.SetMouseButton(0, true); Host.Step(); }
	public static void Release() { Host.SetMouseButton(0, false); Host.Step(); }
	public static void Tap(float x, float y) { Play.Tap(new Vector3(x, y, 0f)); }
}

// Tap, hold and drag triggers on scene objects.
public class TriggerTests : GameTest
{
	static float Angle(Component c) { return c.transform.eulerAngles.z; }

	[Fact]
	public void TapWigglesObjectThroughRotatorAndRestoresItsRotation()
	{
		TriggerWiggle sign = null;
		Load(() =>
		{
			sign = Add<TriggerWiggle>("Sign", 2f, 1f);
			sign.transform.rotation = Quaternion.AngleAxis(30f, Vector3.forward);
		});
		Host.Step();

		Tap(2f, 1f);
		Host.Step(5);
		Assert.NotNull(sign.GetComponent<Rotator>());
		Assert.NotEqual(30f, Angle(sign), 1);

		Host.RunSeconds(0.5f);
		Assert.Null(sign.GetComponent<Rotator>());
		Assert.Equal(30f, Angle(sign), 3);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LongPressIsNoTapAndATapOnNothingPuffsSmokeWithItsSound()
	{
		TriggerWiggle sign = null;
		Load(() => sign = Add<TriggerWiggle>("Sign", 0f, 0f));
		Host.Step();

		Press(0f, 0f);
		Host.RunSeconds(0.5f);
		Release();
		Assert.Null(sign.GetComponent<Rotator>());

		Tap(3f, 2f);
		SpriteSwapAnimator puff = Object.FindObjectsOfType<SpriteSwapAnimator>().Single(a => a.playing);
		Assert.True(Vector3.Distance(new Vector3(3f, 2f, 0f), puff.transform.position) < 1e-3f);
		Assert.Contains(Play.Playing(), s => s.clip.name == "Tap");
	}

	// Slip: InteractionManager.CheckTriggerUp left its loop at the first destroyed trigger.
	[Fact]
	public void ReleaseReachesHeldSliderThoughAnOverlappingTriggerWasDestroyed()
	{
		TriggerSlider lever = null;
		Load(() =>
		{
			// a balloon that pops a second after its tap, behind a lever that slides up
			TriggerDestroy balloon = Add<TriggerDestroy>("Balloon", 0f, 0f, 3f);
			balloon.transform.position = new Vector3(0f, 0f, 1f);
			balloon.objectToDestroy = balloon.gameObject;
			balloon.delayed = true;
			lever = Add<TriggerSlider>("Lever", 1f, 0f);
			lever.maxPosition = new Vector2(0f, 2f);
		});
		Host.Step();

		Tap(-1f, 0f);
		Press(1f, 0f);
		Point(1f, 1f);
		Host.RunSeconds(1.2f);
		Assert.Empty(Object.FindObjectsOfType<TriggerDestroy>());
		Assert.Equal(0.5f, lever.currentValue, 2);

		Release();
		Point(1f, 2f);
		Host.Step(3);
		Assert.Equal(0.5f, lever.currentValue, 2);
		Assert.Equal(1f, lever.transform.position.y, 2);
	}

	// Every requirement left must be met; a removed one no longer counts, whatever its place.
	[Fact]
	public void DoorOpensOnlyWhenEveryRemainingRequirementIsMet()
	{
		TriggerSpriteSwap door = null;
		Load(() =>
		{
			TriggerSwitch lever = Add<TriggerSwitch>("Lever", -2f, 0f);
			ValueBehaviour padlock = new GameObject("Padlock").AddComponent<ValueBehaviour>();
			door = Add<TriggerSpriteSwap>("Door", 0f, 0f);
			door.sprites = new[] { Sprite.Placeholder("Closed", Vector2.one), Sprite.Placeholder("Open", Vector2.one) };
			door.loop = false;
			door.gameObject.AddComponent<InteractionRequirement>().valueBehaviour = lever;
			InteractionRequirement locked = door.gameObject.AddComponent<InteractionRequirement>();
			locked.valueBehaviour = padlock;
			TriggerScriptEventsQuickTap key = Add<TriggerScriptEventsQuickTap>("Key", 2f, 0f);
			key.onTriggerQuickTap.AddPersistentCall(locked, "Remove");
		});
		Host.Step();

		Tap(2f, 0f);
		Tap(0f, 0f);
		Assert.Equal(0f, door.currentValue);
		Assert.Single(door.requirements);

		Tap(-2f, 0f);
		Tap(0f, 0f);
		Assert.Equal(1f, door.currentValue);
	}

	// Slip: with tapsBeforeStart 2 the first event came on the second tap.
	[Fact]
	public void SequenceStaysSilentForItsTapsBeforeStartAndALoopIgnoresThem()
	{
		TriggerSequence bell = null, chimes = null;
		GameObject light = null;
		Load(() =>
		{
			light = new GameObject("Light");
			light.SetActive(false);
			bell = Add<TriggerSequence>("Bell", 0f, 0f);
			bell.tapsBeforeStart = 2;
			bell.eventSequence = new[] { new UnityEvent(), new UnityEvent() };
			bell.eventSequence[0].AddPersistentCall(light, "SetActive", true);
			bell.eventSequence[1].AddPersistentCall(light, "SetActive", false);
			chimes = Add<TriggerSequence>("Chimes", 2f, 0f);
			chimes.loop = true;
			chimes.tapsBeforeStart = 2;
			chimes.eventSequence = new[] { new UnityEvent(), new UnityEvent() };
		});
		Host.Step();

		Tap(0f, 0f);
		Tap(0f, 0f);
		Assert.False(light.activeSelf);
		Tap(0f, 0f);
		Assert.True(light.activeSelf);
		Tap(0f, 0f);
		Tap(0f, 0f);
		Assert.False(light.activeSelf);
		Assert.Equal(1f, bell.currentValue);

		float[] values = new float[3];
		for (int i = 0; i < 3; i++)
		{
			Tap(2f, 0f);
			values[i] = chimes.currentValue;
		}
		Assert.Equal(new[] { 0.5f, 1f, 0.5f }, values);
	}

	// Slip: RandomTrigger counted its first wait from the game's start, not from its own.
	[Fact]
	public void RandomTriggerInALevelLoadedLaterWaitsItsTimeFirst()
	{
		Host.RunSeconds(20f);
		TriggerSpriteSwap bird = null;
		Load(() =>
		{
			bird = Add<TriggerSpriteSwap>("Bird", 0f, 0f);
			bird.sprites = new[] { Sprite.Placeholder("Sit", Vector2.one), Sprite.Placeholder("Fly", Vector2.one) };
			RandomTrigger birds = new GameObject("Birds").AddComponent<RandomTrigger>();
			birds.randomlyTriggered = new TriggerBehaviour[] { bird };
			birds.minMaxWaitTime = new Vector2(5f, 5f);
		});

		Host.RunSeconds(4.9f);
		Assert.Equal(0f, bird.currentValue);
		Host.RunSeconds(0.2f);
		Assert.Equal(1f, bird.currentValue);
	}

	// A trigger that wants to be the only one (splashes on water) gets the tap only when nothing
	// else on another object reacted.
	[Fact]
	public void SingledOutTriggerFiresOnlyWhenNothingElseReacted()
	{
		GameObject splash = null;
		Load(() =>
		{
			splash = new GameObject("Splash");
			splash.SetActive(false);
			TriggerSpawnParticle water = Add<TriggerSpawnParticle>("Water", 0f, 0f, 6f);
			water.transform.position = new Vector3(0f, 0f, 1f);
			water.objectToSpawn = splash;
			Add<TriggerWiggle>("Boat", 2f, 0f);
		});
		Host.Step();

		Tap(2f, 0f);
		Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Splash"));
		Tap(-1f, 1f);
		Transform copy = Object.FindObjectsOfType<Transform>().Single(t => t.name.StartsWith("Splash") && t.gameObject.activeSelf);
		Assert.True(Vector3.Distance(new Vector3(-1f, 1f, 0f), copy.position) < 1e-3f);
	}

	// A drag turns a knob within its limits; a tap wiggles it and puts it back; a stick turn starts
	// from where the stick already is.
	[Fact]
	public void DragTurnsKnobUpToItsLimitAndATapWigglesItBack()
	{
		TriggerRotate knob = null;
		float sent = -1f;
		Load(() =>
		{
			knob = Add<TriggerRotate>("Knob", 0f, 0f, 3f);
			knob.maxAngles = 90f;
		});
		knob.OnRotationChange.AddListener(v => sent = v);
		Host.Step();
		Assert.Equal(0.5f, knob.currentValue, 3);

		Press(1f, 0f);
		Point(1f, 0.364f);
		Host.Step();
		Assert.Equal(20f, Angle(knob), 1);
		Assert.Equal(20f / 90f + 0.5f, sent, 3);
		Point(-1f, 1f);
		Host.Step();
		Release();
		Assert.Equal(45f, Angle(knob), 1);
		Assert.Equal(1f, knob.currentValue, 3);

		Tap(1f, 1f);
		Host.Step(3);
		Assert.NotEqual(45f, Angle(knob), 1);
		Host.RunSeconds(0.4f);
		Assert.Equal(45f, Angle(knob), 1);
		Assert.Null(knob.GetComponent<Rotator>());

		// a controller turn started with the stick still up from the last one takes that as its start
		ApplicationManager.currentInputType = InputType.Controller;
		Host.SetActionAxis("Move Vertical", 1f);
		knob.TriggerDown();
		Host.Step();
		knob.TriggerUp();
		knob.TriggerDown();
		Host.Step();
		Assert.Equal(45f, Angle(knob), 1);
	}

	// A curve in change mode sends its whole change, and only once.
	[Fact]
	public void AnimationCurveInChangeModeSendsItsChangeOnce()
	{
		TriggerAnimationCurve crane = null;
		float sum = 0f;
		Load(() =>
		{
			crane = Add<TriggerAnimationCurve>("Crane", 0f, 0f);
			crane.curveForward = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
			crane.sendValueChange = true;
			crane.animationLength = 0.125f;
		});
		crane.sendValue.AddListener(v => sum += v);
		Host.Step();

		Tap(0f, 0f);
		Host.RunSeconds(1.5f);
		Assert.Equal(1f, sum, 3);
	}

	// A looping sprite swap wraps after its end event; a once-only toggle shows its hidden object once;
	// script events fire on press and on release, the press once only, until a reset; a sprite swap
	// drawn by its generated child goes back to its first frame.
	[Fact]
	public void TapsSwapSpritesToggleObjectsAndFireEventsAsSetUp()
	{
		TriggerSpriteSwap flag = null, bird = null;
		TriggerScriptEvents lamp = null;
		GameObject cat = null, light = null;
		ImageSwapAnimator waves = null;
		int ends = 0;
		Load(() =>
		{
			flag = Add<TriggerSpriteSwap>("Flag", -2f, 0f);
			flag.sprites = new[] { Sprite.Placeholder("A", Vector2.one), Sprite.Placeholder("B", Vector2.one), Sprite.Placeholder("C", Vector2.one) };
			cat = new GameObject("Cat");
			TriggerToggleActive box = Add<TriggerToggleActive>("Box", 0f, 0f);
			box.objectsToToggle = new[] { cat };
			box.once = true;
			light = new GameObject("Light");
			light.SetActive(false);
			lamp = Add<TriggerScriptEvents>("Lamp", 2f, 0f);
			lamp.onTriggerDown.AddPersistentCall(light, "SetActive", true);
			lamp.onTriggerUp.AddPersistentCall(light, "SetActive", false);
			lamp.onTriggerQuickTap.AddPersistentCall(cat, "SetActive", true);
			lamp.invokeUpOnce = false;
			// a sprite swap drawn by its generated child
			bird = new GameObject("Bird").AddComponent<TriggerSpriteSwap>();
			GameObject art = new GameObject("Generated-SpriteRenderer");
			art.AddComponent<SpriteRenderer>();
			art.transform.SetParent(bird.transform, false);
			bird.sprites = flag.sprites;
			// and a picture that animates once by itself at 10 frames a second
			GameObject picture = new GameObject("Picture");
			picture.AddComponent<UnityEngine.UI.Image>();
			waves = picture.AddComponent<ImageSwapAnimator>();
			waves.framesPerSecond = 10;
			waves.randomTimeOffset = false;
			waves.loop = false;
			waves.frames = new[] { Sprite.Placeholder("Wave1", Vector2.one), Sprite.Placeholder("Wave2", Vector2.one) };
		});
		flag.onEnd.AddListener(() => ends++);
		Host.Step();
		Assert.False(cat.activeSelf);

		string[] shown = new string[3];
		for (int i = 0; i < 3; i++)
		{
			Tap(-2f, 0f);
			shown[i] = flag.GetComponent<SpriteRenderer>().sprite.name;
		}
		Assert.Equal(new[] { "B", "C", "A" }, shown);
		Assert.Equal(1, ends);

		Tap(0f, 0f);
		Tap(0f, 0f);
		Assert.True(cat.activeSelf);

		Press(2f, 0f);
		Assert.True(light.activeSelf);
		Release();
		Press(2f, 0f);
		Assert.False(light.activeSelf);
		Assert.Equal(1f, lamp.currentValue);
		lamp.ResetTriggered();
		Assert.Equal(0f, lamp.currentValue);
		Assert.Equal(waves.frames[1], waves.GetComponent<UnityEngine.UI.Image>().sprite);

		bird.Trigger();
		bird.ResetToFirstFrame();
		Assert.Equal("A", bird.spriteRenderer.sprite.name);
		Assert.Empty(Host.errors);
	}
}
