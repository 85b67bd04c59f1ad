using UnityEngine;
using UnityHost;
using Xunit;
using static TriggerTestsLevel;

// Loads made by a Creator travel along conveyors and are handed from one Attachable to the next.
public class ConveyorTests : GameTest
{
	static T Station<T>(string name, float x, float y) where T : Attachable
	{
		T t = Add<T>(name, x, y, 2f);
		if (t is AttachableConveyor belt) { belt.redPoint = new Vector2(-1f, 0f); belt.greenPoint = new Vector2(1f, 0f); belt.speed = 1f; }
		return t;
	}

	// A button makes a box on the first belt, which hands it to the second, which drops it in a tunnel
	// that hides it; tapping the tunnel lets it out onto a teleporter that puts it back on the first belt.
	[Fact]
	public void BoxTravelsBeltToBeltIntoTunnelAndBackToStart()
	{
		AttachableConveyor first = null, second = null;
		AttachableDisabler tunnel = null;
		GameObject template = null;
		Load(() =>
		{
			first = Station<AttachableConveyor>("Belt1", -1f, 0f);
			second = Station<AttachableConveyor>("Belt2", 1f, 0f);
			first.attachableAfterGreen = second;
			second.GetComponent<SpriteRenderer>().sortingOrder = 5;
			tunnel = Station<AttachableDisabler>("Tunnel", 3f, 2f);
			second.attachableAfterGreen = tunnel;
			TriggerScriptEventsQuickTap door = tunnel.gameObject.AddComponent<TriggerScriptEventsQuickTap>();
			door.onTriggerQuickTap.AddPersistentCall(tunnel, "EnableFirst");
			AttachableTeleporter lift = Station<AttachableTeleporter>("Lift", 3f, -2f);
			lift.positionToTeleportTo = new Vector2(-5f, 2f);
			lift.teleportAfterRandomDelay = false;
			lift.nextObjectToAttachTo = first;
			tunnel.nextAttachable = lift;

			template = new GameObject("Box");
			template.AddComponent<SpriteRenderer>().sprite = Sprite.Placeholder("Box", new Vector2(0.3f, 0.3f));
			Creator maker = new GameObject("Maker").AddComponent<Creator>();
			maker.transform.position = new Vector3(-2f, 0f, 0f);
			maker.objectToCreate = template;
			maker.objectToAttachTo = first;
			Add<TriggerScriptEventsQuickTap>("Button", -4f, -2f).onTriggerQuickTap.AddPersistentCall(maker, "CreateObject");
		});
		Host.RunSeconds(1f);
		Assert.False(template.activeSelf);

		Tap(-4f, -2f);
		Transform box = Assert.Single(first.load);
		Host.RunSeconds(1f);
		Assert.Equal(-1f, box.position.x, 1);
		Host.RunSeconds(1.5f);
		Assert.Equal(new[] { box }, second.load);
		Assert.Empty(first.load);
		Assert.Equal(6, box.GetComponent<SpriteRenderer>().sortingOrder);

		Host.RunSeconds(2f);
		Assert.Empty(second.load);
		Assert.False(box.gameObject.activeSelf);
		Assert.Equal(1f, tunnel.currentValue);

		Tap(3f, 2f);
		Assert.True(box.gameObject.activeSelf);
		Assert.Equal(0f, tunnel.currentValue);
		Assert.Equal(new[] { box }, first.load);
		Host.Step();
		Assert.Equal(-2f, box.position.x, 1);
		Assert.Empty(Host.errors);
	}

	// The maker keeps its cooldown and its maximum; every second load goes to a branch, the branches
	// in turn.
	[Fact]
	public void MakerKeepsItsCooldownAndMaximumAndDistributerBranchesInTurn()
	{
		AttachableConveyor ahead = null, left = null, right = null;
		Load(() =>
		{
			AttachableDistributer fork = new GameObject("Fork").AddComponent<AttachableDistributer>();
			fork.objCountToBranch = 2;
			ahead = Station<AttachableConveyor>("Ahead", 4f, 0f);
			left = Station<AttachableConveyor>("Left", 4f, 3f);
			right = Station<AttachableConveyor>("Right", 4f, -3f);
			ahead.automatic = left.automatic = right.automatic = false;
			fork.forwardAttachable = ahead;
			fork.branches = new Attachable[] { left, right };

			GameObject box = new GameObject("Box");
			box.AddComponent<SpriteRenderer>();
			Creator maker = new GameObject("Maker").AddComponent<Creator>();
			maker.objectToCreate = box;
			maker.objectToAttachTo = fork;
			maker.maxObjectCount = 4;
			Add<TriggerScriptEventsQuickTap>("Button", -4f, -2f).onTriggerQuickTap.AddPersistentCall(maker, "CreateObject");
		});
		Host.RunSeconds(1f);
		void Round() { Tap(-4f, -2f); Tap(-4f, -2f); Host.RunSeconds(1.1f); }

		for (int i = 0; i < 3; i++) Round();
		Assert.Equal((2, 1, 0), (ahead.load.Count, left.load.Count, right.load.Count));
		Round();
		Round();
		Assert.Equal((2, 1, 1), (ahead.load.Count, left.load.Count, right.load.Count));
	}
}
