using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using MiniatureTools;
using Rewired;

public class TriggerSlider : TriggerBehaviour {
	public Vector2 maxPosition = Vector2.up;
	public Vector2 minPosition = Vector2.zero;

	public bool centerIsZero;
	[HideWhenFalse("centerIsZero")]
	public bool snapToZeroIfClose = true;

	[FormerlySerializedAs("sendSliderWhileReleased")]
	public bool sendValueWhileReleased;
	public bool invertedControls;
	public SendValueEvent OnSliderChange;

	public bool animateBackToZero;
	[HideWhenFalse("animateBackToZero")]
	public float backToZeroDelay = 5;
	Vector3 animateBackStart = Vector3.zero;
	float animateBackT;

	Vector2 touchStart = Vector2.zero;
	Vector2 touchDelta = Vector2.zero;
	Vector3 offsetToTouch = Vector3.zero;

	Vector3 max;
	Vector3 min;

	Vector3 offsetToLine = Vector3.zero;		// distance from object's origin to where it makes contact with the dragging line

	float minMaxMagnitude;

	bool isDragging;
	bool isWiggling;
	bool isDraggable = true;

	float lastDraggingTime;

	Player input;

	void Start() {
		max = transform.TransformPoint(maxPosition);
		min = transform.TransformPoint(minPosition);

		minMaxMagnitude = (max - min).magnitude;

		offsetToLine = transform.InverseTransformPoint(MathVector.ClosestPointOnLineSegment(min, max, transform.position));
		SetCurrentValueBasedOnPosition();
		OnSliderChange.Invoke(currentValue);
		input = ReInput.players.GetPlayer(0);
	}

	public override bool TriggerUp() {
		if (isDragging) {
			isDragging = false;

			if (ApplicationManager.currentInputType == InputType.Controller) {
				CustomCursor.SetCursorVisible(true);

				if (centerIsZero && snapToZeroIfClose && Mathf.Abs(currentValue) < 0.1f) {
					transform.position = min + (max - min) * 0.5f - offsetToLine;
				}
			}

			if (animateBackToZero) {
				lastDraggingTime = Time.time;
				animateBackT = 0;
				animateBackStart = transform.position + offsetToLine;
			}

			return true;
		} else {
			return false;
		}
	}

	public override bool TriggerDown() {
		isDragging = true;
		Vector3 offsetTouch = Vector3.zero;

		if (ApplicationManager.currentInputType == InputType.Controller) {
			touchStart = transform.position;
			offsetTouch = transform.position;
		} else {
			touchStart = Inp.ut.firstPosition;
			offsetTouch = Inp.ut.To2DWorld(touchStart);
		}
		offsetToTouch = offsetTouch - transform.position;

		touchDelta = Vector2.zero;

		if (ApplicationManager.currentInputType == InputType.Controller) {
			CustomCursor.SetCursorVisible(false);
		}
		CameraControls.instance.WaitForInteraction();

		return true;
	}

	public override bool TriggerQuickTap() {
		if (!isWiggling) {
			StartCoroutine("AddDecayingWiggle");
			return true;
		}
		return false;
	}

	void Update() {
		if (!isDragging && animateBackToZero && lastDraggingTime != 0 && animateBackT < 1 && Time.time > lastDraggingTime + backToZeroDelay) {
			animateBackT = Mathf.Clamp01(animateBackT + Time.deltaTime * 1.5f);
			if (centerIsZero) {
				transform.position = Vector3.Lerp(animateBackStart, Vector3.Lerp(min, max, 0.5f), Mathf.SmoothStep(0, 1, animateBackT)) - offsetToLine;
			} else if (invertedControls) {
				transform.position = Vector3.Lerp(animateBackStart, max, Mathf.SmoothStep(0, 1, animateBackT)) - offsetToLine;
			} else {
				transform.position = Vector3.Lerp(animateBackStart, min, Mathf.SmoothStep(0, 1, animateBackT)) - offsetToLine;
			}
			SetCurrentValueBasedOnPosition();
		}

		if (isDragging && isDraggable) {
			if (ApplicationManager.currentInputType == InputType.Controller) {
				touchDelta = new Vector2(input.GetAxis("Move Horizontal"), input.GetAxis("Move Vertical")) * 0.03f;
				transform.position = (Vector3)MathVector.ClosestPointOnLineSegment(min, max, (Vector2)transform.position + touchDelta) - offsetToLine;
				SetCurrentValueBasedOnPosition();
			} else {
				touchDelta += Inp.ut.firstDeltaPosition;
				Vector3 offsetWorld = Inp.ut.To2DWorld(touchStart + touchDelta);
				transform.position = (Vector3)MathVector.ClosestPointOnLineSegment(min, max, offsetWorld - offsetToTouch) - offsetToLine;
				SetCurrentValueBasedOnPosition();

				if (centerIsZero && snapToZeroIfClose && Mathf.Abs(currentValue) < 0.1f) {
					transform.position = min + (max - min) * 0.5f - offsetToLine;
				}
			}

		}

		if (isDragging || (sendValueWhileReleased && ((currentValue - lastCurrentValue != 0) || currentValue != 0))) {
			OnSliderChange.Invoke(currentValue);
		}
	}

	void SetCurrentValueBasedOnPosition() {
		currentValue = ((transform.position + offsetToLine) - min).magnitude / minMaxMagnitude;
		if (invertedControls) currentValue = 1f - currentValue;

		if (centerIsZero) currentValue = currentValue * 2 - 1;

		if (centerIsZero && snapToZeroIfClose && Mathf.Abs(currentValue) < 0.1f) {
			currentValue = 0;
		}
	}

	public void EnableDraggable(bool enable) {
		isDraggable = enable;
	}

#if UNITY_EDITOR
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.TransformPoint(maxPosition), transform.TransformPoint(minPosition));
	}
#endif

	IEnumerator AddDecayingWiggle() {
		isWiggling = true;
		Vector3 orgPos = this.transform.position;

		MoveOnSinus sinus = gameObject.AddComponent<MoveOnSinus>();
		sinus.angle = 90 - ((min-max).ToAngle());
		sinus.loopTime = 0.25f;
		sinus.height = 0.04f;
		sinus.addRandomOffset = false;

		float wiggleLength = 0.25f;

		while (wiggleLength > 0 && !isDragging) {
			wiggleLength -= Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}

		this.transform.position = orgPos;
		Destroy(sinus);
		isWiggling = false;
	}
}
