using UnityEngine;

/// <summary>
/// A link in a chain of conveyors, holders and such: Attach hands an object to it, and each kind
/// decides what happens next (carry it, hold it, pass it on, destroy it, ...).
/// </summary>
public abstract class Attachable : ValueBehaviour
{
	public abstract void Attach(Transform obj);
}
