/*
 * Animates this object's children as falling rain. Awake detaches each child, remembers its
 * horizontal offset from the cloud and mirrors it randomly on x and y. Update moves every drop by
 * fallSpeed in world space. Once a drop falls below the destroy height, it is put back at the
 * spawn height with a new random mirror, so the same drops are reused. Both heights are fixed in
 * Start, relative to the cloud's position at that moment.
 */
using UnityEngine;

public class RainCloud : MonoBehaviour
{
	RainDrop[] rain;
	public float spawnHeight;
	float localSpawnHeight;
	public float fallSpeed = -0.2f;
	public float destroyHeight = -1f;
	float localDestroyHeight = -1f;

	void Awake()
	{
		//init rain

		rain = new RainDrop[transform.childCount];

		for(int i = transform.childCount - 1; i >= 0; i--)
		{
			rain[i] = new RainDrop();
			rain[i].transform = transform.GetChild(i);
			// Setting parent to null keeps the drop's world position, so from now on the drop
			// moves independently of the cloud.
			rain[i].transform.parent = null;
			rain[i].xOffset = rain[i].transform.position.x - transform.position.x;
			rain[i].transform.localScale = new Vector3((Random.value > 0.5f) ? 1 : -1, (Random.value > 0.5f) ? 1 : -1 , 1);
		}
	}

	void Start()
	{
		localSpawnHeight = transform.position.y + spawnHeight;
		localDestroyHeight = transform.position.y + destroyHeight;
	}

	void Update()
	{
		// Skips every drop while the cloud's squared 2D distance from
		// CameraControls.cameraPosition exceeds CameraControls.visibleCircleSqrd; comparing
		// squared values avoids a square root.
		if (Vector2.SqrMagnitude((Vector2)(CameraControls.cameraPosition - transform.position)) > CameraControls.visibleCircleSqrd) return;

		for(int i = 0; i < rain.Length; i++)
		{
			// fallSpeed is negative by default, so each drop moves down by 0.2 units per second.
			rain[i].transform.Translate(Vector3.up * fallSpeed * Time.deltaTime, Space.World);

			if(rain[i].transform.position.y < localDestroyHeight)
			{
				// A respawned drop uses the cloud's current x but the y fixed in Start.
				rain[i].transform.position = new Vector3(transform.position.x + rain[i].xOffset, localSpawnHeight, 0);
				rain[i].transform.localScale = new Vector3((Random.value > 0.5f) ? 1 : -1, (Random.value > 0.5f) ? 1 : -1, 1);
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position + Vector3.up * spawnHeight + Vector3.left * 0.5f, transform.position + Vector3.up * spawnHeight + Vector3.right * 0.5f);

		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position + Vector3.up * destroyHeight + Vector3.left * 0.5f, transform.position + Vector3.up * destroyHeight + Vector3.right * 0.5f);
	}

	class RainDrop
	{
		public Transform transform;
		public float xOffset = 0;
	}
}
