/*
 * Tests that build a minimal level, play sounds through taps, PlaySound and AmbientSource
 * components, and inspect the sources reported by Play.Playing(). The volume setting is checked
 * for persistence across SecondStart and for how it combines with ScreenFade opacity, random
 * volume and fades.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// A level as a designer sets one up for sound: the level camera, the SoundManager with its clips, the
// InteractionManager; then the objects under test.
static class SoundTestsBuilder
{
	/// <summary>
	/// The callback runs inside the scene's build, so test objects exist when the scene loads. The
	/// test gets them back through the variables the lambda captures.
	/// </summary>
	public static void Load(System.Action objects = null)
	{
		Host.RegisterScene("Jungle", () =>
		{
			Scenes.Camera(true);
			new GameObject("SoundManager").AddComponent<SoundManager>().clips =
				new[] { "Tap1", "Tap2", "TapLong", "Wind", "Toot" }.Select(n => AudioClip.Placeholder(n, 0.5f)).ToArray();
			Scenes.Interaction();
			if (objects != null) objects();
		});
		Host.LoadScene("Jungle");
		Host.Step(2);
	}
}

// Sounds of taps and objects, the volume setting, the fade's volume and ambient sources.
public class SoundTests : GameTest
{
	[Fact]
	public void MissedTapPlaysTapAtItsPositionAtTheRememberedVolume()
	{
		SoundTestsBuilder.Load();
		SoundManager.SetVolume(0.5f);
		Play.Tap(new Vector3(3f, 2f, 0f));

		AudioSource played = Assert.Single(Play.Playing());
		Assert.Contains(played.clip.name, new[] { "Tap1", "Tap2" });
		// The source is placed at the tap's x and y but at the camera's depth of -10.
		Assert.True(Vector3.Distance(new Vector3(3f, 2f, -10f), played.transform.position) < 0.001f);
		Assert.Equal(0.5f, played.volume, 3);

		// No volume is set after the restart, so 0.5 must come from the stored value.
		SecondStart();
		SoundTestsBuilder.Load();
		Play.Tap(new Vector3(3f, 2f, 0f));
		Assert.Equal(0.5f, Assert.Single(Play.Playing()).volume, 3);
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
			// At x = 200 this bird is far outside the camera's view, while the other one sits at
			// the origin.
			far = Bird(new Vector3(200f, 0f, 0f));
		});
		far.Play();
		Assert.Empty(Play.Playing());
		near.Play();
		Assert.Equal(0.4f, Assert.Single(Play.Playing()).volume, 3);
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
		// The fade starts opaque, so a sound played now is silent; after eight frames it is partly
		// audible.
		Assert.Equal(0f, Play.Playing()[0].volume);
		Host.Step(8);
		float midFade = Play.Playing()[0].volume;
		Assert.InRange(midFade, 0.01f, 0.99f);
		Host.RunSeconds(1f);
		// Once the fade is over, the earlier sound and a new one both play at full volume.
		SoundManager.PlaySound(toot, Vector3.zero, true);
		Assert.All(Play.Playing(), s => Assert.Equal(1f, s.volume, 3));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AmbientSourceFarFromTheCameraIsMutedUntilTheCameraComesAndFollowsTheVolume()
	{
		AudioSource wind = null;
		AmbientSource ambient = null;
		SoundTestsBuilder.Load(() =>
		{
			wind = new GameObject("Wind").AddComponent<AudioSource>();
			wind.transform.position = new Vector3(10f, 0f, 0f);
			wind.maxDistance = 5f;
			wind.outputAudioMixerGroup = new AudioMixerGroup();
			ambient = wind.gameObject.AddComponent<AmbientSource>();
			ambient.sound = new Sound("Wind", false);
			ambient.maxTimeBetweenPlays = 0f;
			ambient.randomizeVolume = true;
		});
		Assert.False(wind.isPlaying);
		SoundManager.SetVolume(0.3f);

		// At x = 9 the camera is 1 unit from the wind source, inside its maxDistance of 5. At x =
		// -5 it is 15 units away, so the source stops.
		Camera.main.transform.position = new Vector3(9f, 0f, -10f);
		Host.Step(3);
		Assert.True(wind.isPlaying);
		Assert.Equal("Wind", wind.clip.name);
		// its random volume (1 +- 0.2) and a fade in keep the volume setting
		Assert.InRange(wind.volume, 0.8f * 0.3f, 1.2f * 0.3f);
		// a pitch fade started meanwhile lets the volume fade finish, and the next volume fade lets it finish
		ambient.FadeOutToZeroInTime(0.1f);
		Host.Step();
		ambient.FadePitchInHalfASecond(1.5f);
		Host.RunSeconds(0.2f);
		Assert.Equal(0f, wind.volume);
		ambient.FadeIn(0.1f);
		Host.RunSeconds(0.2f);
		// The fade in ends at the volume setting of 0.3, not at the randomized volume.
		Assert.Equal(0.3f, wind.volume, 3);
		Host.RunSeconds(0.3f);
		// The pitch fade started before the two volume fades still reaches its target.
		Assert.Equal(1.5f, wind.pitch);

		Camera.main.transform.position = new Vector3(-5f, 0f, -10f);
		Host.Step(3);
		Assert.False(wind.isPlaying);
		Assert.Empty(Host.errors);
	}
}
