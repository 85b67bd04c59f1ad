/*
 * Sends every objCountToBranch-th object to the next branch in turn and all others forward.
 */
using UnityEngine;

public class AttachableDistributer : Attachable 
{
	public Attachable forwardAttachable;
	public Attachable[] branches;
	int objCount;
	public int objCountToBranch = 4;
	int lastBranch = -1;

	public override void Attach(Transform obj) 
    {
		objCount++;

		// Example with 4: objects 1 to 3 go forward, 4 goes to branches[0], 8 goes to branches[1].
		if (objCount >= objCountToBranch) 
        {
			objCount = 0;

			lastBranch = (lastBranch + 1) % branches.Length;
			
			branches[lastBranch].Attach(obj);
		} 
        else 
        {
			forwardAttachable.Attach(obj);
		}
	}
}
