/*
 * Spawns a copy of a prefab on quick tap, plays an optional sound, and destroys the copy after its
 * lifetime. The copy appears either at the touch or controller cursor, or at a random point around
 * an offset from the object. currentValue reads 1 during that lifetime and returns to 0 afterward.
 */
using UnityEngine;
using System.Collections;

public class TriggerSpawnParticle : TriggerBehaviour {
	public GameObject objectToSpawn;

	public float lifetime = 3f;

	public bool spawnAtInput = true;
	[HideWhenTrue("spawnAtInput")]
	public Vector2 spawnPosition;
	[HideWhenTrue("spawnAtInput")]
	public float spawnRadius = 0.4f;

	public Sound soundOnSpawn;

	public float cooldown;
	float lastTapTime;

	public override bool ShouldBeOnlyObjectTriggered() {
		return true;
	}

	public override bool TriggerQuickTap() {
		// A cooldown of 0 or less disables the limit. With cooldown 2, a tap at 10.5 after one at
		// 9 is refused.
		if (cooldown > 0 && Time.time < lastTapTime + cooldown) return false;

		SpawnParticle();
		lastTapTime = Time.time;

		return true;
	}

	public void SpawnParticle() {
		Vector3 pos = transform.position + (Vector3)spawnPosition + (Vector3)Random.insideUnitCircle * spawnRadius;
		if (spawnAtInput) {
			if (ApplicationManager.currentInputType == InputType.Controller) {
				pos = Inp.ut.To2DWorld(ControllerCursor.position);
			} else {
				pos = Inp.ut.To2DWorld(Inp.ut.firstPosition);
			}
		}

		GameObject spawnedObject = Instantiate(objectToSpawn, pos, Quaternion.identity);
		spawnedObject.SetActive(true);

		if (soundOnSpawn != null && !string.IsNullOrEmpty(soundOnSpawn.name)) {
			SoundManager.PlaySound(soundOnSpawn, pos, true);
		}

		base.currentValue = 1;
		// Cancels any pending reset, so rapid spawns keep currentValue at 1 until one lifetime
		// after the latest spawn.
		StopAllCoroutines();
		StartCoroutine(ResetCurrentValue());

		Destroy(spawnedObject, lifetime);
	}

	IEnumerator ResetCurrentValue() {
		yield return new WaitForSeconds(lifetime);
		base.currentValue = 0;
	}
}
