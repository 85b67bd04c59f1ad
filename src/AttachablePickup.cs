/*
 * Carries objects between two points set as offsets from this object. Attach only queues a
 * transform. Each frame, Update checks distances: while nothing is carried and this object is
 * within 0.2 units of the pickup point, it takes the first queued transform and makes it a child.
 * Within 0.2 units of the drop point, it unparents the load and passes it to the next Attachable.
 * Sorting can place the carried sprite's draw order just above or below this sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttachablePickup : Attachable
{
    public Vector2 redPickupLocation;
    public Vector2 greenDropLocation;
    public Attachable attachableAfterGreen;
    public Transform carryingObject;
    private SpriteRenderer carryingSpriteRenderer;

    public List<Transform> waitingLoad = new List<Transform>();
    public bool sortOnPickup;
    [HideWhenFalse("sortOnPickup")] public bool pullOnSort = true;
    public Sound loadSound;


    private Vector2 objectPickupWorld;
    private Vector2 objectDropWorld;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        if (!attachableAfterGreen)
        {
            Debug.LogWarning("Missing attachable after green!", gameObject);
        }

        // Offsets become world positions once, here, so they stay fixed while this object moves;
        // offset (1,0) at position (3,2) gives (4,2).
        objectPickupWorld = redPickupLocation + (Vector2)transform.position;
        objectDropWorld = greenDropLocation + (Vector2)transform.position;

        if (carryingObject != null)
        {
            carryingObject.parent = transform;
            if (sortOnPickup)
            {
                SortLoad();
            }
        }
    }

    private void Update()
    {
        //Pickup from waiting load
        if (waitingLoad.Count > 0 && carryingObject == null)
        {
            if (Vector2.Distance((Vector2)transform.position, objectPickupWorld) < 0.2f)
            {
                carryingObject = waitingLoad[0];
                carryingObject.SetParent(transform);
                loadSound.PlayInWorld(transform.position);
                if (sortOnPickup)
                {
                    SortLoad();
                }

                // Index 0 is the item just taken, and Attach keeps the queue free of duplicates.
                waitingLoad.Remove(waitingLoad[0]);
            }
        }

        //Detach at dropoff
        if (carryingObject != null)
        {
            //Detach at the right distance
            if (Vector2.Distance((Vector2)transform.position, objectDropWorld) < 0.2f)
            {
                loadSound.PlayInWorld(transform.position);
                Detach();
            }
        }
    }

    public override void Attach(Transform obj)
    {
        // A transform that is already queued is not added again.
        if (!waitingLoad.Contains(obj))
        {
            waitingLoad.Add(obj);
        }
    }

    public void Detach()
    {
        if (carryingObject != null)
        {
            carryingObject.parent = null;
            if (attachableAfterGreen != null)
            {
                attachableAfterGreen.Attach(carryingObject);
            }
        }

        // The cached renderer is cleared so that SortLoad looks it up again for the next load.
        carryingObject = null;
        carryingSpriteRenderer = null;
    }

    public void SortLoad()
    {
        if (carryingObject == null)
        {
            return;
        }

        if (carryingSpriteRenderer == null)
        {
            carryingSpriteRenderer = carryingObject.GetComponent<SpriteRenderer>();
        }

        if (carryingSpriteRenderer != null)
        {
            if (pullOnSort)
            {
                // With this sprite at order 5, pulling sets the load to 6 so it draws in front;
                // otherwise it gets 4 and draws behind.
                carryingSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;
            }
            else
            {
                carryingSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder - 1;
            }
        }
    }
}
