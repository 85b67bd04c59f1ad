/*
 * Builds characters by hand and checks the behaviours placed on them: a walker on a LinePath,
 * randomizers swapping part sprites and animations, a popper showing hidden characters on keypad
 * keys, and a swimmer and a skier following their paths. Every test builds its scene inside Load
 * with the Make and Path helpers. It then moves time on with Host.RunSeconds or Host.Step and
 * reads animator states and parameters back through Host.
 */
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;
using static TriggerTestsLevel;
using static CharacterTestsParts;

// A character as the level's character prefab holds it: Character (with its Animator and SortingGroup),
// six part renderers, and an animator controller with the states the tests play.
static class CharacterTestsParts
{
	static readonly string[] states = { "TransformReset", "Idle", "LookLeft", "LookRight", "Sit", "Wave", "SwimUp", "SwimDown", "Skiing" };

	public static Character Make(string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0f);
		Character c = go.AddComponent<Character>();
		c.animator = go.GetComponent<Animator>();
		// Each name in states becomes a one-second clip on this character's animator, so the
		// components under test can play those states.
		Host.SetAnimatorClips(c.animator, states.Select(s => (s, 1f)).ToArray());
		SpriteRenderer Part(string part)
		{
			GameObject p = new GameObject(part);
			p.transform.SetParent(go.transform, false);
			SpriteRenderer r = p.AddComponent<SpriteRenderer>();
			// Each part's placeholder sprite is named after the part, which is how the randomizer
			// test tells a part left alone ("Body") from a swapped one.
			r.sprite = Sprite.Placeholder(part, new Vector2(0.2f, 0.2f));
			return r;
		}
		c.head = Part("Head"); c.body = Part("Body"); c.armL = Part("ArmL"); c.armR = Part("ArmR"); c.legL = Part("LegL"); c.legR = Part("LegR");
		return c;
	}

	/// <summary>
	/// The first pair becomes lowerPoint and the second higherPoint, as given, with no check on
	/// which end is actually lower.
	/// </summary>
	public static LinePath Path(float x0, float y0, float x1, float y1)
	{
		LinePath path = new GameObject("Path").AddComponent<LinePath>();
		path.lowerPoint = new Vector2(x0, y0);
		path.higherPoint = new Vector2(x1, y1);
		return path;
	}

	/// <summary>
	/// Both helpers read the Animator on the component's own GameObject, so they work for any
	/// component added beside Character.
	/// </summary>
	public static string State(Component c) { return Host.GetAnimatorState(c.GetComponent<Animator>()).state; }
	public static float Float(Component c, string name) { return Host.GetAnimatorFloat(c.GetComponent<Animator>(), name); }

	/// <summary>
	/// A one-sprite array, so any swap drawing from that list must pick this sprite, and its name
	/// can be asserted.
	/// </summary>
	public static Sprite[] Sprites(string name) { return new[] { Sprite.Placeholder(name, Vector2.one) }; }
}

// Characters walk, swim, ski, get dressed at random and pop in.
public class CharacterTests : GameTest
{
	[Fact]
	public void WalkerWalksItsPathWithItsAnimationAndTurnsAtTheEnd()
	{
		CharacterWalker walker = null;
		int ends = 0;
		Load(() =>
		{
			walker = Make("Walker", 0f, 0f).gameObject.AddComponent<CharacterWalker>();
			walker.path = Path(-2f, 0f, 2f, 0f);
			walker.speed = 1f;
			// With random pauses off, the walker's position after a given time can be predicted.
			walker.pauseAtRandom = false;
		});
		walker.onWalkerAtEnd.AddListener(() => ends++);

		// At speed 1 from x=0, the walker is at x=1 after one second; the animator reads
		// speedLeftRight 1 and walkSpeed 4 while the state stays Idle.
		Host.RunSeconds(1f);
		Assert.Equal(1f, walker.transform.position.x, 2);
		Assert.Equal("Idle", State(walker));
		Assert.Equal((1f, 4f), (Float(walker, "speedLeftRight"), Float(walker, "walkSpeed")));

		// From x=1 the right end at x=2 is one unit away, so by 2.5 s the walker has arrived,
		// fired onWalkerAtEnd once and stopped with speedLeftRight 0.
		Host.RunSeconds(1.5f);
		Assert.Equal(1, ends);
		Assert.Equal(0f, Float(walker, "speedLeftRight"));
		// At 7 s it walks back left with speedLeftRight -1; the range from 0.5 to 1.5 leaves room
		// for however long it waited at the end.
		Host.RunSeconds(4.5f);
		Assert.Equal(-1f, Float(walker, "speedLeftRight"));
		Assert.InRange(walker.transform.position.x, 0.5f, 1.5f);
		Assert.Empty(Host.errors);
	}

	// Plain characters get new parts and arms matching their animation; fixed looks keep their parts and
	// get an animation for their arms. A select randomizer dresses only its own characters.
	[Fact]
	public void RandomizersDressCharactersWithArmsMatchingTheirAnimation()
	{
		Character[] plain = new Character[6];
		Character fixedLook = null, chosen = null;
		CharacterRandomizer main = null;
		Load(() =>
		{
			for (int i = 0; i < plain.Length; i++) plain[i] = Make("Plain" + i, i, 0f);
			fixedLook = Make("Mascot", 0f, 2f);
			fixedLook.hasCustomVisuals = true;
			// With its arm curve set to Up, it is expected to end in Wave, the swap state whose
			// arms curve up, while keeping its own Body sprite.
			fixedLook.customVisualsArmCurve = Character.ArmCurve.Up;
			chosen = Make("Chosen", 3f, 2f);

			main = new GameObject("CharacterRandomizer").AddComponent<CharacterRandomizer>();
			main.animationSwaps = new[] { new CharacterRandomizer.AnimationSwap { animationStateName = "Wave" }, new CharacterRandomizer.AnimationSwap { animationStateName = "Sit" } };
			// noAnimationChance 0 puts each plain character into Wave or Sit, and the arm check
			// below relies on that: Wave means the curved-up arms, Sit the curved-down ones.
			main.noAnimationChance = 0f;
			main.heads = Sprites("H");
			main.bodies = Sprites("B");
			main.armsCurvedUp = Sprites("Up");
			main.armsCurvedDown = Sprites("Down");
			main.legs = Sprites("L");
			// Every swap chance is 1 and each sprite list has one entry, so each plain character's
			// head, body and legs must become H, B and L.
			main.headSwapChance = main.bodySwapChance = main.armSwapChance = main.legSwapChance = 1f;
			main.differentArmsChance = main.differentLegsChance = 0f;

			CharacterRandomizerSelect select = new GameObject("Select").AddComponent<CharacterRandomizerSelect>();
			// Chosen is expected to end with the select randomizer's Sit and Suit body, not with
			// the main randomizer's B body.
			select.selectedCharacters = new[] { chosen };
			select.animationSwaps = new[] { new CharacterRandomizer.AnimationSwap { animationStateName = "Sit" } };
			select.noAnimationChance = 0f;
			select.bodies = Sprites("Suit");
			select.bodySwapChance = 1f;
		});
		// One frame lets both randomizers run before anything is read.
		Host.Step();

		foreach (Character c in plain)
		{
			Assert.Equal("H|B|L", c.head.sprite.name + "|" + c.body.sprite.name + "|" + c.legL.sprite.name);
			Assert.Equal(State(c) == "Wave" ? "Up" : "Down", c.armL.sprite.name);
		}
		Assert.Equal(("Wave", "Body"), (State(fixedLook), fixedLook.body.sprite.name));
		Assert.Equal(("Sit", "Suit"), (State(chosen), chosen.body.sprite.name));
		// The static instance is the main randomizer, even though the select randomizer was
		// created after it.
		Assert.Same(main, CharacterRandomizer.instance);
	}

	[Fact]
	public void PopperHidesItsCharactersThenPopsOneAndTheRestInTurn()
	{
		Character[] crowd = new Character[3];
		Load(() =>
		{
			for (int i = 0; i < 3; i++) crowd[i] = Make("Fan" + i, i, 0f);
			new GameObject("Popper").AddComponent<CharacterPopper>().appearSound = new Sound("Tap");
		});
		Host.Step();
		int Shown() { return crowd.Count(c => c.gameObject.activeSelf); }
		// Key holds a key down for exactly one frame and then releases it.
		void Key(KeyCode key) { Host.SetKey(key, true); Host.Step(); Host.SetKey(key, false); }
		Assert.Equal(0, Shown());

		Key(KeyCode.Keypad1);
		Assert.Equal(1, Shown());
		// Keypad2 shows one more character in its own frame and the last one a frame later, so the
		// count goes to 2 and then to 3.
		Key(KeyCode.Keypad2);
		Assert.Equal(2, Shown());
		Host.Step();
		Assert.Equal(3, Shown());
		Key(KeyCode.Keypad0);
		Assert.Equal(0, Shown());
		Assert.Empty(Host.errors);
	}

	// A swimmer swims its path with the matching stroke and rests at the end; a skier turns its skis
	// and head along each leg of its track.
	[Fact]
	public void SwimmerAndSkierMoveWithTheirAnimation()
	{
		CharacterSwimmer swimmer = null;
		CharacterSkier skier = null;
		MultiLinePath slope = null;
		Load(() =>
		{
			swimmer = Make("Swimmer", 5f, 0f).gameObject.AddComponent<CharacterSwimmer>();
			swimmer.path = Path(5f, -4f, 5f, 4f);
			swimmer.speed = 1f;

			Character c = Make("Skier", -2f, 2f);
			c.hasCustomAnimation = true;
			c.customAnimationName = "Skiing";
			skier = c.gameObject.AddComponent<CharacterSkier>();
			skier.character = c;
			skier.turnSound = c.GetComponent<PlaySound>();
			skier.turnSound.sound = new Sound("Tap");
			skier.skis = new[] { new GameObject("SkiL").transform, new GameObject("SkiR").transform };
			MultiLinePath track = new GameObject("Track").AddComponent<MultiLinePath>();
			// The skier starts at (-2,2), the first point of the second path, and is expected at
			// (-2,-2), the second point of the first, so it crosses from one path onto the other
			// at (0,0).
			track.linePaths = new System.Collections.Generic.List<LinePath> { Path(0f, 0f, -2f, -2f), Path(-2f, 2f, 0f, 0f) };
			c.GetComponent<VehicleMultiLinePath>().multiLinePath = track;
			slope = new GameObject("Slope").AddComponent<MultiLinePath>();
			slope.linePaths = new System.Collections.Generic.List<LinePath> { Path(4f, 0f, 4f, -2f) };
		});
		float startY = swimmer.transform.position.y;
		Assert.False(swimmer.GetComponent<Character>().body.enabled);

		// Half a second at speed 1 moves the swimmer 0.5 along its vertical path; the direction
		// depends on which way it sets off, so the stroke is checked against the sign of dy.
		Host.RunSeconds(0.5f);
		float dy = swimmer.transform.position.y - startY;
		Assert.Equal(0.5f, Mathf.Abs(dy), 2);
		Assert.Equal(dy > 0f ? "SwimUp" : "SwimDown", State(swimmer));
		Assert.Equal(45f, skier.skis[1].eulerAngles.z, 1);
		Assert.True(skier.character.head.flipX);

		// From y=0 either end of the path is 4 units away, so at speed 1 the swimmer arrives at 4
		// s and rests Idle at 4.1 s; by 7.6 s it is swimming back with the opposite stroke.
		Host.RunSeconds(3.6f);
		Assert.Equal("Idle", State(swimmer));
		Host.RunSeconds(3.5f);
		Assert.Equal(dy > 0f ? "SwimDown" : "SwimUp", State(swimmer));
		Assert.Equal(315f, skier.skis[0].eulerAngles.z, 1);
		Assert.False(skier.character.head.flipX);
		Assert.True(Vector3.Distance(new Vector3(-2f, -2f, 0f), skier.transform.position) < 0.02f);

		// sent to a one-leg slope, it skis down that, whatever leg of the track it was on
		VehicleMultiLinePath ride = skier.GetComponent<VehicleMultiLinePath>();
		// The slope runs from (4,0) to (4,-2), so after one second of driving the skier is
		// expected one unit down, at (4,-1).
		ride.SetPathAndTeleport(slope);
		ride.SetDrive(true);
		Host.RunSeconds(1f);
		Assert.True(Vector3.Distance(new Vector3(4f, -1f, 0f), skier.transform.position) < 0.05f);
		Assert.Empty(Host.errors);
	}
}
