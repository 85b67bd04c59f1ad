using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// A level as a designer sets one up for sound: the level camera, the SoundManager with its clips and the InteractionManager.
static class SoundTestsBuilder
{
	public static Camera camera;
	public static SoundManager sound;

	public static void Level()
	{
		camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.gameObject.AddComponent<CameraControls>();
		sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.clips = new[] { "Tap1", "Tap2", "TapLong", "Wind", "Toot" }.Select(n => AudioClip.Placeholder(n, 0.5f)).ToArray();
		GameObject smoke = new GameObject("TapSmoke");
		smoke.AddComponent<SpriteRenderer>();
		smoke.AddComponent<SpriteSwapAnimator>().frames = new[] { Sprite.Placeholder("Smoke", Vector2.one) };
		Host.MakePrefab(smoke);
		new GameObject("InteractionManager").AddComponent<InteractionManager>().tapSmoke = smoke;
	}

	public static void Load(System.Action more = null)
	{
		Host.RegisterScene("Jungle", () => { Level(); if (more != null) more(); });
		Host.LoadScene("Jungle");
		Host.Step(2);
	}

	public static void Tap(Vector3 world)
	{
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(world));
		Host.SetMouseButton(0, true);
		Host.Step();
		Host.SetMouseButton(0, false);
		Host.Step();
	}

	public static AudioSource[] Playing()
	{
		return sound.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).ToArray();
	}
}

// J15: sounds of taps and objects, the volume setting, the fade's volume and ambient sources.
public class SoundTests : GameTest
{
	[Fact]
	public void MissedTapPlaysTapAtItsPositionAtTheRememberedVolume()
	{
		SoundTestsBuilder.Load();
		SoundManager.SetVolume(0.5f);
		SoundTestsBuilder.Tap(new Vector3(3f, 2f, 0f));

		AudioSource played = Assert.Single(SoundTestsBuilder.Playing());
		Assert.Contains(played.clip.name, new[] { "Tap1", "Tap2" });
		Assert.True(Vector3.Distance(new Vector3(3f, 2f, -10f), played.transform.position) < 0.001f);
		Assert.Equal(0.5f, played.volume, 3);

		SecondStart();
		SoundTestsBuilder.Load();
		SoundTestsBuilder.Tap(new Vector3(3f, 2f, 0f));
		Assert.Equal(0.5f, Assert.Single(SoundTestsBuilder.Playing()).volume, 3);
		Assert.Empty(Host.errors);
	}

	static PlaySound Bird(Vector3 position)
	{
		PlaySound bird = new GameObject("Bird").AddComponent<PlaySound>();
		bird.transform.position = position;
		bird.sound = new Sound("Toot", true);
		bird.volume = 0.4f;
		return bird;
	}

	[Fact]
	public void SoundsNobodyCausedPlayOnlyNearTheCamera()
	{
		PlaySound near = null, far = null;
		SoundTestsBuilder.Load(() =>
		{
			near = Bird(Vector3.zero);
			far = Bird(new Vector3(200f, 0f, 0f));
		});
		far.Play();
		Assert.Empty(SoundTestsBuilder.Playing());
		near.Play();
		Assert.Equal(0.4f, Assert.Single(SoundTestsBuilder.Playing()).volume, 3);
		Assert.Equal(new[] { "Tap1", "Tap2" }, SoundManager.GetAllClips(new Sound("Tap", true)).Select(c => c.name));
		Assert.Empty(SoundManager.GetAllClips(new Sound("Tap", false)));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ScreenFadeScalesTheVolumeWithItsOpacity()
	{
		SoundTestsBuilder.Load(() =>
		{
			ScreenFade fade = new GameObject("ScreenFade").AddComponent<ScreenFade>();
			fade.image = fade.gameObject.AddComponent<Image>();
			fade.loadingText = new GameObject("Loading");
		});
		Sound toot = new Sound("Toot", true);
		SoundManager.PlaySound(toot, Vector3.zero, true);
		Assert.Equal(0f, SoundTestsBuilder.Playing()[0].volume);
		Host.Step(8);
		float midFade = SoundTestsBuilder.Playing()[0].volume;
		Assert.InRange(midFade, 0.01f, 0.99f);
		Host.RunSeconds(1f);
		SoundManager.PlaySound(toot, Vector3.zero, true);
		Assert.All(SoundTestsBuilder.Playing(), s => Assert.Equal(1f, s.volume, 3));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AmbientSourceFarFromTheCameraIsMutedUntilTheCameraComes()
	{
		AudioSource wind = null;
		SoundTestsBuilder.Load(() =>
		{
			wind = new GameObject("Wind").AddComponent<AudioSource>();
			wind.transform.position = new Vector3(10f, 0f, 0f);
			wind.maxDistance = 5f;
			wind.outputAudioMixerGroup = new AudioMixerGroup();
			AmbientSource ambient = wind.gameObject.AddComponent<AmbientSource>();
			ambient.sound = new Sound("Wind", false);
			ambient.maxTimeBetweenPlays = 0f;
		});
		Assert.False(wind.isPlaying);

		SoundTestsBuilder.camera.transform.position = new Vector3(9f, 0f, -10f);
		Host.Step(3);
		Assert.True(wind.isPlaying);
		Assert.Equal("Wind", wind.clip.name);

		SoundTestsBuilder.camera.transform.position = new Vector3(-5f, 0f, -10f);
		Host.Step(3);
		Assert.False(wind.isPlaying);
		Assert.Empty(Host.errors);
	}
}
