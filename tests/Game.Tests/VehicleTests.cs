/*
 * Drives vehicles and a walker through level scenes built by TriggerTestsLevel, with walker parts
 * from CharacterTestsParts. A bezier car is checked for position, heading and pass and end events
 * along a two-curve path. A walker is checked for turning at a crossing picked early by a tapped
 * sign, and two queued cars for leaving only in turn. Time advances through Host steps and
 * seconds, so each assertion depends on how far the earlier runs carried the scene.
 */
using UnityEngine;
using UnityHost;
using Xunit;
using static TriggerTestsLevel;
using static CharacterTestsParts;

// Vehicles on bezier paths, walkers redirected at crossings, a traffic jam (VehicleMultiLinePath:
// the skier in CharacterTests).
public class VehicleTests : GameTest
{
	/// <summary>
	/// Compares only x and y: the Vector3 converts to Vector2, so depth is ignored. The default
	/// tolerance is 0.02 units.
	/// </summary>
	static bool Near(Vector3 a, float x, float y, float tolerance = 0.02f) { return Vector2.Distance(a, new Vector2(x, y)) < tolerance; }

	[Fact]
	public void BezierVehicleDrivesItsPathFacingAlongItAndStopsAtTheEnd()
	{
		VehicleBezier car = null;
		BezierPath road = null;
		int passes = 0, ends = 0;
		Load(() =>
		{
			// as the scene file holds it: two curves meeting at (2, 2), the path placed at (1, 1)
			road = new GameObject("Road").AddComponent<BezierPath>();
			road.transform.position = new Vector3(1f, 1f, 0f);
			// Seven points form two cubic curves that share point 3. Point 3 is local (2, 2),
			// which with the path at (1, 1) lies at world (3, 3). The end, local (4, 0), lies at
			// world (5, 1).
			typeof(BezierPath).GetField("points", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(road, new Vector3[] {
				new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 2f), new Vector2(2f, 2f), new Vector2(3f, 2f), new Vector2(4f, 1f), new Vector2(4f, 0f) });
			// Holds one mode per joint, for points 0, 3 and 6.
			typeof(BezierPath).GetField("modes", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(road, new BezierControlPointMode[3]);
			car = Add<VehicleBezier>("Car", 0f, 0f);
			car.path = road;
			car.isDriving = true;
			car.followRotation = true;
		});
		car.onPointPass.AddListener(() => passes++);
		car.onEnd.AddListener(() => ends++);

		Host.Step(30);
		// Halfway along the first curve no pass is reported yet; the joint's pass comes within two
		// more steps.
		Assert.Equal(0, passes);
		Host.Step(30);
		Assert.True(Near(car.transform.position, 3f, 3f));
		// Heading east at the joint reads 270 and heading south at the end reads 180, so a z angle
		// of 0 faces up.
		Assert.Equal(270f, car.transform.eulerAngles.z, 0);
		Host.Step(2);
		Assert.Equal(1, passes);

		Host.RunSeconds(1.5f);
		Assert.True(Near(car.transform.position, 5f, 1f));
		// The end point counts as a second pass and also fires the end event once.
		Assert.Equal((2, 1), (passes, ends));
		Assert.Equal(180f, car.transform.eulerAngles.z, 0);

		// a mirrored first joint, edited, leaves the handle at the far end alone
		road.SetControlPointMode(0, BezierControlPointMode.Mirrored);
		// Moving handle 1 of mirrored joint 0 must leave point 5 at (4, 1).
		road.SetControlPoint(1, new Vector3(0f, 2f, 0f));
		Assert.Equal((new Vector3(0f, 2f, 0f), new Vector3(4f, 1f, 0f)), (road.GetControlPoint(1), road.GetControlPoint(5)));
		Assert.Empty(Host.errors);
	}

	// A sign tapped before the walker reaches the crossing is kept; the walker then turns onto the
	// chosen path at once.
	[Fact]
	public void WalkerTakesThePathChosenAtTheCrossingEvenIfChosenEarly()
	{
		CharacterWalkerRedirectable walker = null;
		LinePathSelector alleyEnd = null;
		int waits = 0;
		Load(() =>
		{
			// The street runs 3 units east to (0, 0), where the alley starts north. At speed 1 the
			// crossing is reached after 3 seconds, and 1 more second brings the walker near (0,
			// 1).
			LinePath street = Path(-3f, 0f, 0f, 0f), alley = Path(0f, 0f, 0f, 3f);
			LinePathSelector crossing = new GameObject("Crossing").AddComponent<LinePathSelector>();
			crossing.linePathsInOrder = new[] { street };
			crossing.onWait.AddListener(() => waits++);
			alleyEnd = new GameObject("AlleyEnd").AddComponent<LinePathSelector>();
			alleyEnd.linePathsInOrder = new[] { alley };
			walker = Make("Walker", -3f, 0f).gameObject.AddComponent<CharacterWalkerRedirectable>();
			walker.path = street;
			walker.currentSelector = crossing;
			walker.speed = 1f;
			walker.pauseAtRandom = false;
			walker.walkBackAndForth = false;
			TriggerLinePathSelection sign = Add<TriggerLinePathSelection>("Sign", 4f, 2f);
			sign.currentSelector = crossing;
			sign.nextSelector = alleyEnd;
			sign.nextPath = alley;
		});
		Host.Step();

		// The sign is tapped long before the walker arrives, so the choice must be kept until the
		// crossing, where onWait fires once.
		Tap(4f, 2f);
		Host.RunSeconds(4f);
		Assert.Equal(1, waits);
		Assert.True(Near(walker.transform.position, 0f, 1f, 0.1f));
		Assert.Equal(1f, Float(walker, "speedUpDown"));
		Assert.Same(alleyEnd, walker.currentSelector);
	}

	// Only the car whose turn it is may leave; a car past green comes back behind red and drives on.
	[Fact]
	public void TrafficJamLetsCarsGoInTurnAndBringsThemBackBehindTheQueue()
	{
		Transform first = null, second = null;
		Load(() =>
		{
			TrafficJam jam = new GameObject("Jam").AddComponent<TrafficJam>();
			jam.redPointInWorldSpace = new Vector2(-3f, 0f);
			jam.greenPointInWorldSpace = new Vector2(3f, 0f);
			jam.speed = 2f;
			for (int i = 0; i < 2; i++)
			{
				// Car0 starts at x 2.6, nearest the green point at x 3, so it has the first turn;
				// Car1 waits behind at x -0.4.
				TriggerScriptEventsQuickTap car = Add<TriggerScriptEventsQuickTap>("Car" + i, 2.6f - 3f * i, -2f);
				car.transform.SetParent(jam.transform, true);
				// Each tap asks the jam to drive that car's own transform.
				car.onTriggerQuickTap.AddPersistentCall(jam, "DriveVehicle", car.transform);
				if (i == 0) first = car.transform; else second = car.transform;
			}
		});
		Host.Step();

		// Car1 is not at the front, so its tap leaves it in place.
		Tap(-0.4f, -2f);
		Host.RunSeconds(1.2f);
		Assert.Equal(-0.4f, second.position.x, 3);

		Tap(2.6f, -2f);
		Host.RunSeconds(2.2f);
		Assert.InRange(first.position.x, -1.45f, -1.25f);

		// With Car0 gone round behind the queue, Car1 now has the turn and moves.
		Tap(-0.4f, -2f);
		Host.RunSeconds(1.2f);
		Assert.InRange(second.position.x, 0.55f, 0.75f);
		Assert.Empty(Host.errors);
	}
}
