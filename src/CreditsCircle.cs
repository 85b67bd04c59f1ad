using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen circle that follows a tapped person in the credits, shows their name and role, then
/// destroys itself so the person can be tapped again.
/// </summary>
public class CreditsCircle : MonoBehaviour
{
	public RectTransform panelToPosition;
	public RectTransform namePlate;
	public Text personName;
	public Text personRole;
	public RectTransform circleTransform;

	private TriggerCredits connectedTrigger;

	void LateUpdate ()
	{
		if (connectedTrigger)
			UpdatePositionAndSize ();
	}

	public void PlayCreditsAnimation (TriggerCredits trigger)
	{
		connectedTrigger = trigger;
		// While set, TriggerCredits ignores further taps; it reads as null again once this is
		// destroyed.
		connectedTrigger.circle = this;

		personName.text = connectedTrigger.GetName ();
		personRole.text = connectedTrigger.GetRole ();

		UpdatePositionAndSize ();

		StartCoroutine (PlayCreditsAnimationRoutine ());
	}

	/// <summary>
	/// Panels start rotated 90° about X (edge-on, invisible), turn flat toward the camera, stay
	/// for showTime and turn away again.
	/// </summary>
	IEnumerator PlayCreditsAnimationRoutine ()
	{
		float showTime = 3f;
		Quaternion flat = Quaternion.Euler (90, 0, 0);
		namePlate.rotation = flat;
		circleTransform.rotation = flat;

		yield return null;

		StartCoroutine (AnimateRectRotation (circleTransform, flat, Quaternion.identity, 0.5f));

		yield return new WaitForSeconds (0.3f);

		StartCoroutine (AnimateRectRotation (namePlate, flat, Quaternion.identity, 0.3f));

		yield return new WaitForSeconds (showTime);
		StartCoroutine (AnimateRectRotation (namePlate, Quaternion.identity, flat, 0.3f));

		yield return new WaitForSeconds (0.1f);
		StartCoroutine (AnimateRectRotation (circleTransform, Quaternion.identity, flat, 0.4f));

		yield return new WaitForSeconds (0.4f);
		Destroy (gameObject);
	}

	IEnumerator AnimateRectRotation (Transform rect, Quaternion from, Quaternion to, float length)
	{
		float t = 0;

		while (t < 1)
		{
			rect.rotation = Quaternion.Slerp (from, to, Mathf.SmoothStep (0, 1, t));

			t += Time.deltaTime / length;

			yield return new WaitForEndOfFrame ();
		}

		rect.rotation = to;
	}

	void UpdatePositionAndSize ()
	{
		Vector3 personPosition = connectedTrigger.transform.TransformPoint (connectedTrigger.localCenter);
		Vector3 screenPoint = Camera.main.WorldToViewportPoint (personPosition);

		// Viewport 0..1 is shifted to -0.5..0.5 and scaled by canvas size, giving an anchored
		// position from the canvas centre.
		panelToPosition.anchoredPosition = new Vector2 (CanvasHelper.CanvasSize().x * (screenPoint.x - 0.5f), CanvasHelper.CanvasSize().y * (screenPoint.y - 0.5f));

		// Same sizing as FoundCircle: the circle keeps its size relative to the scene when zooming.
		float targetScreenPercent = 4f;
		float radius = CanvasHelper.GetReferenceResolution().x / 2 / targetScreenPercent;
		float aspectDamper = Camera.main.aspect > 1 ? Camera.main.aspect : 1;
		float sizeScaler = targetScreenPercent / Camera.main.orthographicSize / aspectDamper;

		circleTransform.sizeDelta = Vector2.one * sizeScaler * radius;
		namePlate.anchoredPosition = new Vector2 (0, -111f * sizeScaler * radius / 256);
	}
}
