/*
 * Replays one-shot wave animations on child objects in pairs at shuffled spots. Each child becomes
 * a Wave whose SpriteSwapAnimator is set not to loop and stopped, and which remembers its home
 * position. Update enables animators only inside the camera's visible circle, checking each wave
 * on one frame in three, and collects waves whose animation has stopped. Collected waves are
 * restarted in pairs: they swap home positions, get random jitter within radius, and get a random
 * delay up to maxTimeBetweenLoops.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniatureTools;

public class WaterWaves : MonoBehaviour
{
	private class Wave
	{
		private Transform transform;
		public SpriteSwapAnimator animator;
		public bool checkStop;
		public int distanceCheckFrame;
		public bool enabled = true;
		public Vector3 position = Vector3.zero;

		public Wave(Transform t)
		{
			transform = t;
			animator = transform.GetComponent<SpriteSwapAnimator>();
			animator.emptySpriteOnStop = true;
			animator.loop = false;
			animator.Stop();
			position = transform.position;
		}

		public void SetActive(bool active)
		{
			// Changes the animator only when the state actually changes.
			if (active && !enabled)
			{
				animator.enabled = true;
				enabled = true;
			}
			else if (!active && enabled)
			{
				animator.enabled = false;
				enabled = false;
			}
		}

		public void RepositionAndRestart(float positionRadius, float startDelay)
		{
			// Jitter is taken from the stored home position each time, so it does not build up
			// over restarts.
			transform.position = position + (Vector3)(Random.insideUnitCircle * positionRadius);
			animator.PlayWithDelay(startDelay);
			checkStop = true;
		}
	}

	/// <summary>
	/// Static and shared by all WaterWaves instances, so the staggering continues from one instance
	/// to the next.
	/// </summary>
	private static int distanceCheckFrameCounter = 0;
	private static readonly int distanceCheckFrameCount = 3;
	public float radius = 0.5f;
	public float maxTimeBetweenLoops = 3f;
	private Wave[] waves;
	private List<Wave> stoppedWaves = new List<Wave>();

	private void Start()
	{
		//Initialization
		waves = new Wave[transform.childCount];
		for (int i = 0; i < transform.childCount; i++)
		{
			waves[i] = new Wave(transform.GetChild(i));
			// Counter values 0,1,2,3 map to check frames 0,1,2,0.
			waves[i].distanceCheckFrame = distanceCheckFrameCounter % distanceCheckFrameCount;
			distanceCheckFrameCounter++;
		}

		//Prepare for repositioning, give the fade in animation some time to start
		stoppedWaves.AddRange(waves);
		RepositionStoppedWaves();
	}

	private void Update()
	{
		for (int i = 0; i < waves.Length; i++)
		{
			//Don't recheck every frame to improve performance
            if (Time.frameCount % distanceCheckFrameCount == waves[i].distanceCheckFrame)
            {
				// Compares squared distances to avoid a square root and uses the home position,
				// not the jittered one.
				waves[i].SetActive(Vector2.SqrMagnitude(CameraControls.cameraPosition - waves[i].position) < CameraControls.visibleCircleSqrd);
			}
			if (waves[i].checkStop)
			{
				// checkStop is set on restart and cleared here, so a wave is queued only once per
				// run.
				if (!waves[i].animator.playing)
				{
					stoppedWaves.Add(waves[i]);
					waves[i].checkStop = false;
				}
			}
		}
		// Waves restart in pairs, so a single stopped wave waits for a partner.
		if (stoppedWaves.Count > 1)
		{
			RepositionStoppedWaves();
		}
	}

	private void RepositionStoppedWaves()
	{
		// Each pass removes two entries, so i steps by 2. With 3 entries, one pair restarts and
		// one wave stays queued.
		for (int i = stoppedWaves.Count - 1; i > 0; i-=2)
		{
			// The upper bound is exclusive, so someWave is below i (Range(0,0) returns 0); that
			// keeps its index valid after removing i.
			int someWave = Random.Range(0, i - 1);
			//swap for a bit more variety
			Vector3 tempPos = stoppedWaves[i].position;
			stoppedWaves[i].position = stoppedWaves[someWave].position;
			stoppedWaves[someWave].position = tempPos;

			//set the positions!
			stoppedWaves[i].RepositionAndRestart(radius, Random.value * maxTimeBetweenLoops);
			stoppedWaves[someWave].RepositionAndRestart(radius, Random.value * maxTimeBetweenLoops);
			// The higher index is removed first so that someWave still points at the right entry.
			stoppedWaves.RemoveAt(i);
			stoppedWaves.RemoveAt(someWave);
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		for (int i = 0; i < transform.childCount; i++)
		{
			// In edit mode waves is not built, so the children's own positions are drawn.
			if (!Application.isPlaying)
				Gizmos.DrawWireSphere(transform.GetChild(i).position, radius);
			else
				Gizmos.DrawWireSphere(waves[i].position, radius);
		}
	}
}
