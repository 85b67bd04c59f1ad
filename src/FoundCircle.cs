/*
 * Shows the found marker over a findable: a circle, name plate, checkmark and interface copy of
 * the findable that track its screen position. They flip in and out on a timed sequence with
 * sounds, then the object is destroyed. PlayFoundAnimation must be called first, because it sets
 * connectedFindable, which LateUpdate and the end-of-frame coroutine check before moving anything.
 * The layout is recomputed twice per frame. While the findable is inactive, its last known world
 * position is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniatureTools;
using I2.Loc;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FoundCircle : MonoBehaviour
{
	public RectTransform panelToPosition;
	public RectTransform namePlate;
	public Localize targetName;
	public RectTransform circleTransform;
	public RectTransform checkmark;
	public RectTransform findableLocator;

	private Findable connectedFindable;
	private GameObject findableInInterface;
	private bool revertToLastKnownPosition;
	private Vector3 lastKnownPosition = Vector3.zero;

	void LateUpdate ()
	{
		if(connectedFindable)
			UpdatePositionAndSize ();
	}

	/// <summary>
	/// Refreshes the layout again after the frame has rendered; the loop ends only when the object
	/// is destroyed.
	/// </summary>
	IEnumerator UpdatePositionAndSizeAfterInterface()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame ();
			if(connectedFindable)
				UpdatePositionAndSize ();
		}
	}

	public void PlayFoundAnimation (Findable findable)
	{
		connectedFindable = findable;

		// Seeded here so UpdatePosition has a point even if the findable is already inactive.
		lastKnownPosition = connectedFindable.transform.TransformPoint(connectedFindable.localCenter);

		// Custom targets have no localisation term, so their name is written straight into the UI
		// Text behind targetName, which requires that target type.
		if (!connectedFindable.isCustom)
			targetName.SetTerm (connectedFindable.GetLocalisationKey ("name"));
		else
			((LocalizeTarget_UnityUI_Text)targetName.mLocalizeTarget).mTarget.text = CustomTargetInterface.instance.GetFindableProperty (connectedFindable, "name");

		findableInInterface = InterfaceTools.CreateInterfaceFindable(findableLocator, connectedFindable, false);

		UpdatePositionAndSize ();

		StartCoroutine (PlayFoundAnimationRoutine ());

		StartCoroutine (UpdatePositionAndSizeAfterInterface ());
	}

	IEnumerator PlayFoundAnimationRoutine ()
	{
		// A 90 degree tilt on X leaves a rect edge-on; slerping to identity flips it into view.
		Quaternion flat = Quaternion.Euler (90, 0, 0);
		namePlate.rotation = flat;
		circleTransform.rotation = flat;

		checkmark.rotation = Quaternion.identity;
		checkmark.gameObject.SetActive (false);

		SoundManager.PlayInterfaceSound(new Sound("PrePling"));

		yield return null;

		StartCoroutine (AnimateRectRotation (circleTransform, flat, Quaternion.identity, 0.5f));

		yield return new WaitForSeconds (0.3f);

		StartCoroutine (AnimateRectRotation (namePlate, flat, Quaternion.identity, 0.3f));

		yield return new WaitForSeconds (0.3f);

		// The checkmark waits for the longer of the clip and 0.5 s, plus 0.2 s. A 1.2 s clip gives
		// 1.4 s; no clip gives 0.7 s.
		AudioClip clip = SoundManager.PlayInterfaceSound (connectedFindable.foundSound);
		float minSoundTime = 0.5f;
		if (clip)
		{
			if (clip.length > minSoundTime)
				minSoundTime = clip.length;
		}
		else
		{
			Debug.Log ("This findable doesn't have a valid found sound.", connectedFindable.gameObject);
		}

		minSoundTime += 0.2f;

		yield return new WaitForSeconds (minSoundTime);

		connectedFindable.interfacePreview.SetFound (true);

		checkmark.gameObject.SetActive (true);

		SoundManager.PlayInterfaceSound(new Sound("Pling"));

		yield return new WaitForSeconds (2.5f);
		StartCoroutine (AnimateRectRotation (namePlate, Quaternion.identity, flat, 0.3f));

		yield return new WaitForSeconds (0.1f);
		StartCoroutine (AnimateRectRotation (circleTransform, Quaternion.identity, flat, 0.4f));
		StartCoroutine (AnimateRectRotation (findableInInterface.transform, findableInInterface.transform.rotation, flat, 0.3f));

		// For characters, the copy's Animator and any OverrideAnimatedTransforms are turned off
		// while it folds away.
		if(connectedFindable.character != null) {

			findableInInterface.GetComponent<Animator>().enabled = false;

			OverrideAnimatedTransforms oat = findableInInterface.GetComponent<OverrideAnimatedTransforms>();
			if(oat != null)
				oat.enabled = false;
		}

		StartCoroutine (AnimateRectRotation (checkmark, Quaternion.identity, flat, 0.2f));

		yield return new WaitForSeconds (0.4f);
		Destroy (gameObject);
    }

	/// <summary>
	/// t runs from 0 to 1 at Time.deltaTime / length and is eased by SmoothStep twice, so a 0.5 s
	/// length at 60 fps takes about 30 frames. The loop exits once t reaches 1 without applying
	/// that step, so the last line sets the exact end rotation.
	/// </summary>
	IEnumerator AnimateRectRotation (Transform rect, Quaternion from, Quaternion to, float length)
	{
		float t = 0;

		while (t < 1)
		{
			rect.rotation = Quaternion.Slerp (from, to, Mathf.SmoothStep (0, 1, Mathf.SmoothStep (0, 1, t)));

			t += Time.deltaTime / length;

            yield return new WaitForEndOfFrame();
       }

		rect.rotation = to;
    }

	void UpdatePositionAndSize ()
	{
		UpdatePosition();
		UpdateSizes();
	}

	void UpdatePosition ()
	{
		if (!connectedFindable.gameObject.activeInHierarchy)
			revertToLastKnownPosition = true;
		else
			revertToLastKnownPosition = false;

		Vector3 findablePosition = connectedFindable.transform.TransformPoint (connectedFindable.localCenter);
		
		if (revertToLastKnownPosition)
			findablePosition = lastKnownPosition;
		else
			lastKnownPosition = findablePosition;

		// Viewport coordinates run from 0 to 1. Subtracting 0.5 and scaling by the canvas size
		// gives an offset from the canvas centre, so x 0.75 on a 1920 wide canvas gives 480.
		Vector3 screenPoint = Camera.main.WorldToViewportPoint (findablePosition);

		Vector3 anchoredPosition = new Vector3 (CanvasHelper.CanvasSize().x * (screenPoint.x - 0.5f), CanvasHelper.CanvasSize().y * (screenPoint.y - 0.5f), 0);
		
		panelToPosition.anchoredPosition = anchoredPosition;

		// Shifting by localCenter puts the findable's centre, not its pivot, on the locator.
		findableInInterface.transform.position = findableLocator.position - connectedFindable.localCenter;
	}

	void UpdateSizes ()
	{
		var targetScreenPercent = 4f; // this is how much percent of the screen the circle will occupy
		var correctedScreenSize = CanvasHelper.GetReferenceResolution().x;

		var radius = correctedScreenSize / 2 / targetScreenPercent;
		var radiusInPixels = radius / 256;

		var aspectDamper = Camera.main.aspect > 1 ? Camera.main.aspect : 1;
		// Example: with a 1920 reference width, radius is 240 and radiusInPixels is 0.9375. With
		// orthographicSize 5 and aspect 16:9, sizeScaler is 4 / 5 / 1.78 ≈ 0.45, so the circle is
		// about 108 units wide.
		var sizeScaler = targetScreenPercent / Camera.main.orthographicSize / aspectDamper;

		circleTransform.sizeDelta = Vector2.one * sizeScaler * radius;
		namePlate.anchoredPosition = new Vector2 (0, -111f * sizeScaler * radiusInPixels);
		checkmark.sizeDelta = new Vector2 (42 * sizeScaler * radiusInPixels, 32 * sizeScaler * radiusInPixels);
		checkmark.anchoredPosition = new Vector2 (2.8f, -75f * sizeScaler * radiusInPixels);

		// Keeps the findable's horizontal mirroring so the copy faces the same way.
		Vector3 scale = new Vector3 (Mathf.Sign(connectedFindable.transform.localScale.x), 1, 1);
		findableInInterface.transform.localScale = scale * sizeScaler * radius;
		findableInInterface.transform.position = findableLocator.position - connectedFindable.localCenter;
	}
}
