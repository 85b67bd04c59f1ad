using UnityEngine;
using UnityEngine.Events;
using UnityHost;
using Xunit;
using static TriggerTestsLevel;

// A lever (TriggerSlider) drives a gate through a chain of value behaviours.
public class ValueTests : GameTest
{
	TriggerSlider lever;
	MoveAtoB gate;
	ValueCollector collector;
	GameObject light, bell, flag, found;
	int rings;

	// The lever slides up 2 units; a smoothed value lifts the gate, rings a bell near the top, turns a
	// light on and off with its switch, counts lever and gate together, and when the gate is up a key
	// behind it can be tapped.
	void Build(bool backToZero = false)
	{
		Load(() =>
		{
			GameObject[] shows = new GameObject[4];
			string[] names = { "Light", "Bell", "Flag", "Found" };
			for (int i = 0; i < 4; i++)
			{
				shows[i] = new GameObject(names[i]);
				shows[i].SetActive(false);
			}
			light = shows[0]; bell = shows[1]; flag = shows[2]; found = shows[3];

			lever = Add<TriggerSlider>("Lever", -3f, -1f);
			lever.maxPosition = new Vector2(0f, 2f);
			lever.animateBackToZero = backToZero;
			lever.backToZeroDelay = 1f;
			lever.sendValueWhileReleased = backToZero;
			ValuePassSmooth motor = new GameObject("Motor").AddComponent<ValuePassSmooth>();
			motor.smoothTime = 0.1f;
			lever.OnSliderChange.AddPersistentCall(motor, "SmoothToValue", UnityEventBase.Dynamic);

			gate = Add<MoveAtoB>("Gate", 2f, 0f, 2f);
			gate.b = new Vector2(0f, 2f);
			CurrentValueTrigger bellRope = new GameObject("BellRope").AddComponent<CurrentValueTrigger>();
			bellRope.onTrigger.AddPersistentCall(bell, "SetActive", true);
			bellRope.onTrigger.AddListener(() => rings++);
			CurrentValueSwitch lamp = new GameObject("Lamp").AddComponent<CurrentValueSwitch>();
			lamp.onOn.AddPersistentCall(light, "SetActive", true);
			lamp.onOff.AddPersistentCall(light, "SetActive", false);
			collector = new GameObject("Counter").AddComponent<ValueCollector>();
			collector.valueBehaviours = new ValueBehaviour[] { lever, gate };
			motor.onPass.AddPersistentCall(gate, "SetNormalizedPosition", UnityEventBase.Dynamic);
			motor.onPass.AddPersistentCall(bellRope, "SetCurrentValue", UnityEventBase.Dynamic);
			motor.onPass.AddPersistentCall(lamp, "SetCurrentValue", UnityEventBase.Dynamic);
			motor.onPass.AddPersistentCall(collector, "UpdateCurrentValue");

			PositionMatchEvent match = new GameObject("GateUp").AddComponent<PositionMatchEvent>();
			match.transforms.Add(new PositionMatchEvent.Positions { transform = gate.transform, matchPosition = new Vector2(2f, 2f) });
			match.onAllPositionsMatch.AddPersistentCall(flag, "SetActive", true);

			TriggerScriptEventsQuickTap key = Add<TriggerScriptEventsQuickTap>("Key", 2f, 0f, 0.5f);
			key.onTriggerQuickTap.AddPersistentCall(found, "SetActive", true);
			VisibilityCheck seen = key.gameObject.AddComponent<VisibilityCheck>();
			seen.renderersToCheck = new[] { gate.GetComponent<SpriteRenderer>() };
			key.gameObject.AddComponent<InteractionRequirement>().valueBehaviour = seen;
		});
		Host.Step();
	}

	void Drag(float toY, float seconds)
	{
		Point(-3f, toY);
		Host.RunSeconds(seconds);
	}

	[Fact]
	public void LeverDragLiftsGateThroughChainAndUncoversKey()
	{
		Build();
		Tap(2f, 0f);
		Assert.False(found.activeSelf);

		Press(-3f, -1f);
		Drag(1f, 1f);
		Release();
		Assert.Equal(1f, lever.currentValue, 3);
		Assert.Equal(new Vector2(2f, 2f), (Vector2)gate.transform.position);
		Assert.True(bell.activeSelf && light.activeSelf && flag.activeSelf);
		Assert.Equal(1f, collector.currentValue, 3);

		Tap(2f, 0f);
		Assert.True(found.activeSelf);
		Assert.Empty(Host.errors);
	}

	// The switch keeps its state between its ranges and the bell rings once; a released lever that
	// animates back to zero waits its delay, then the chain follows it down.
	[Fact]
	public void ReleasedLeverSlidesBackAfterDelayAndSwitchTurnsOffOnlyInItsRange()
	{
		Build(backToZero: true);
		Press(-3f, -1f);
		Drag(1f, 0.5f);
		Drag(0f, 0.5f);
		Assert.True(light.activeSelf);
		Assert.Equal(1f, gate.transform.position.y, 2);
		Release();

		Host.RunSeconds(0.9f);
		Assert.Equal(0.5f, lever.currentValue, 2);
		Host.RunSeconds(1.5f);
		Assert.Equal(0f, lever.currentValue, 3);
		Assert.Equal(0f, gate.transform.position.y, 2);
		Assert.False(light.activeSelf);

		Press(-3f, -1f);
		Drag(1f, 1f);
		Assert.True(light.activeSelf);
		Assert.Equal(1, rings);
	}
}
