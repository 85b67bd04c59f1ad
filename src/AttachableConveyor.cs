/*
 * Carries attached transforms along the straight segment from redPoint to greenPoint, both offsets
 * from this object, and hands each one to the attachable past the end it reaches. Update calls
 * Move every frame when automatic. Move steps each object, and CheckObjectAtEnd calls Detach when
 * a step would pass an end, which passes the object to the next Attachable's Attach. Attach
 * registers objects in load and sortableLoad. Sort lifts a load's sorting order above the
 * overlapping base sprites. Start must run before Move, since it caches the direction, the
 * world-space ends and the sort buffer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using MiniatureTools;
using UnityEngine.Rendering;

public class AttachableConveyor : Attachable 
{
	/// <summary>
	/// Shared by every conveyor: each Start takes the current value as its sort frame and advances
	/// it through 0, 1, 2, so successive conveyors sort on different frames.
	/// </summary>
	static int nextSortFrame = 0;
	public Vector2 greenPoint;
	public Vector2 redPoint;
	public Attachable attachableAfterGreen;
	public Attachable attachableAfterRed;
	public bool automatic = true;
	public float speed = 0.3f;
	private float multiplier = 1; // Use SetMultiplier();
	public List<Transform> load = new List<Transform>();
	/// <summary>
	/// One entry per object in load, created by Attach; Move and Sort index it directly, so an
	/// object must pass through Attach before it moves.
	/// </summary>
	private Dictionary<Transform, SortableLoad> sortableLoad = new Dictionary<Transform, SortableLoad>();

	class SortableLoad
	{
		public SpriteRenderer spriteRenderer;
		public SortingGroup sortingGroup;

		public SortableLoad(Transform obj, bool requireSortGroup)
		{
			this.spriteRenderer = obj.GetComponentInChildren<SpriteRenderer>();
			this.sortingGroup = obj.GetComponent<SortingGroup>();

			// A SortingGroup is added only when requested, none exists and the object has
			// children, so the children's renderers sort together.
			if(
				requireSortGroup &&  // has the setting
				this.sortingGroup == null && // doesnt have a sorting group
				obj.childCount > 0 // has children
			)
			{
				this.sortingGroup = obj.gameObject.AddComponent<SortingGroup>();
			}
		}
	}

	public bool autoSort = true;

	[HideWhenFalse("autoSort")]
	public bool autoSortGroups = false;
	[FormerlySerializedAs("autoSortForBelts")]
	public SpriteRenderer[] autoSortBaseRenderers;

	private Vector3 dir;

	private Vector2 greenPointWorldSpace;
	private Vector2 redPointWorldSpace;

	private SpriteRenderer[] sortBaseRenderers;
	int sortFrame;
	const int sortEveryFrame = 3;
	
	void Start()
	{
		if(!attachableAfterGreen && !attachableAfterRed)
		{
			Debug.LogWarning("Missing attachable after green and red!", gameObject);
		}

		// Positive Move directions travel toward green. The world-space ends are cached here, so
		// moving the conveyor after Start does not move its track.
		dir = (greenPoint - redPoint).normalized;
		greenPointWorldSpace = greenPoint + (Vector2)transform.position;
		redPointWorldSpace = redPoint + (Vector2)transform.position;

		// With no base renderers set, the belt's own sprite and those of both neighbouring
		// attachables become the base to draw above.
		if(autoSort && this.autoSortBaseRenderers.Length == 0)
		{
			List<SpriteRenderer> renderers = new List<SpriteRenderer>();
			SpriteRenderer r = GetComponent<SpriteRenderer>();
			if(r != null){renderers.Add(r);}

			if(this.attachableAfterGreen != null)
			{
				r = this.attachableAfterGreen.GetComponent<SpriteRenderer>();
				if(r != null){renderers.Add(r);}
			}

			if(this.attachableAfterRed != null)
			{
				r = this.attachableAfterRed.GetComponent<SpriteRenderer>();
				if(r != null){renderers.Add(r);}
			}

			autoSortBaseRenderers = renderers.ToArray();
		}

		sortBaseRenderers = new SpriteRenderer[autoSortBaseRenderers.Length];

		// Backward so RemoveAt leaves unvisited indexes unchanged; null entries are dropped and
		// the rest registered through Attach.
		for (int i = load.Count - 1; i >= 0; i--) 
		{
			if (load[i] == null)
			{
				load.RemoveAt(i);
			}
			else
			{
				Attach(load[i]);
			}
		}

		sortFrame = nextSortFrame;
		nextSortFrame = (nextSortFrame + 1) % sortEveryFrame;
	}

    void Update() 
    {
		if (automatic) 
        {
			Move(1);
		}
	}

	public void Move(float direction) 
    {
		if(load.Count == 0) { return; }

		// Backward because CheckObjectAtEnd may remove the current entry through Detach. Inactive
		// objects, such as those parked by AttachableDisabler, stay in load but do not move.
		for (int i = load.Count - 1; i >= 0; i--) 
        {
			if(!load[i].gameObject.activeSelf)
			{
				continue;
			}

			// Example: speed 0.3, multiplier 1 and a 0.02 s frame advance an object 0.006 units
			// along dir.
			Vector3 nextPosition = load[i].position + dir * direction * speed * multiplier * Time.deltaTime;

			if (
				(direction > 0 && !CheckObjectAtEnd(load[i], nextPosition, greenPointWorldSpace, attachableAfterGreen))
				||
				(direction < 0 && !CheckObjectAtEnd(load[i], nextPosition, redPointWorldSpace, attachableAfterRed))
			) 
            {
				load[i].position = nextPosition;

				// Sorting runs on only one frame in three, chosen by sortFrame, and only for
				// visible loads.
				if(autoSort && Time.frameCount % sortEveryFrame == sortFrame)
				{
					if(sortableLoad[load[i]].spriteRenderer.isVisible)
					{
						Sort(load[i]);
					}
				}
			}
		}
	}

	private bool CheckObjectAtEnd(Transform obj, Vector3 nextPosition, Vector3 end, Attachable nextAttachable) 
    {
		// Once the step would pass an end, the projection clamps to that end and Unity's
		// approximate Vector2 equality matches, so the object is handed on from its current
		// position without taking the step.
		if (MathVector.ClosestPointOnLineSegment(redPointWorldSpace, greenPointWorldSpace, nextPosition) == (Vector2)end) 
        {
			Detach(obj, nextAttachable);
			return true;
		}

		return false;
	}

	public override void Attach(Transform obj) 
    {
		if(!load.Contains(obj))
		{
			load.Add(obj);
		}
		
		// A repeated Attach adds no second load entry and does not sort again.
		if(!sortableLoad.ContainsKey(obj))
		{
			sortableLoad.Add(obj, new SortableLoad(obj, autoSortGroups));

			if(autoSort)
			{
				Sort(obj);
			}
		}
	}

	void Sort(Transform obj)
	{
		// Example: overlapping base orders 2 and 5 give the load order 6; with no overlap the load
		// keeps its order.
		int highestSortingOrder = int.MinValue + 1;
		int count = 0;
		
		ResetBaseRenderers();

		// The buffer is refilled from the base set first; only the first count entries are read.
		count = LevelTools.GetOverlappingSpritesNonAlloc(sortableLoad[obj].spriteRenderer, ref sortBaseRenderers);

		if(count == 0)
		{
			return;
		}

		for (int j = 0; j < count; j++)
		{
			if(sortBaseRenderers[j].sortingOrder > highestSortingOrder)
			{
				highestSortingOrder = sortBaseRenderers[j].sortingOrder;
			}
		}

		if(autoSortGroups && sortableLoad[obj].sortingGroup != null)
		{
			sortableLoad[obj].sortingGroup.sortingOrder = highestSortingOrder + 1;
		}
		else
		{
			sortableLoad[obj].spriteRenderer.sortingOrder = highestSortingOrder + 1;
		}
	}

	public void Detach(Transform obj, Attachable nextAttachable) 
    {
		// Sorted before the sortableLoad entry is removed, because Sort reads it. With no next
		// attachable the object stays where it stopped.
		if(autoSort)
		{
			Sort(obj);
		}

		load.Remove(obj);
		sortableLoad.Remove(obj);

		if(nextAttachable != null)
		{
			nextAttachable.Attach(obj);
		}
	}

	public void ToggleSpeed() 
    {
		speed = -speed;
	}

	public void SetMultiplier(float mult) 
    {
		multiplier = mult;
	}

	private void ResetBaseRenderers()
	{
		for (int i = 0; i < autoSortBaseRenderers.Length; i++)
		{
			sortBaseRenderers[i] = autoSortBaseRenderers[i];
		}
	}

    void OnDrawGizmosSelected() 
    {
		Gizmos.color = Color.cyan;
		foreach (Transform t in load) 
        {
			if(t == null){continue;}
			// Uses the current position rather than the cached ends, so the gizmos follow the
			// conveyor in the editor.
			Vector2 closestPoint = MathVector.ClosestPointOnLineSegment(greenPoint + (Vector2)transform.position, redPoint + (Vector2)transform.position, (Vector2)t.transform.position);
			Gizmos.DrawWireSphere(closestPoint, 0.03f);
		}
	}
}
