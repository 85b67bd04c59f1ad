/*
 * Routes each attached object to the attachable of the selected direction and shows that
 * direction's arrow sprite.
 */
using UnityEngine;

public class AttachableRedirector : Attachable 
{
	[System.Serializable] public class Direction 
    {
		public Sprite arrow;
		public Attachable attachingObject;
	}
	
	public SpriteRenderer arrowRenderer;
	public int currentDirection;
	
	public Direction[] directions;

	void Awake()
	{
		// Applies the starting direction so the arrow matches it from the start.
		SetDirection(currentDirection);
	}

	public override void Attach(Transform obj) 
    {
		directions[currentDirection].attachingObject.Attach(obj);
	}

	public void ToggleDirection() 
    {
		// Cycles through directions, wrapping to 0 after the last one.
		currentDirection++;

		if (currentDirection >= directions.Length) 
        {
			currentDirection = 0;
		}

		SetDirection(currentDirection);
	}

	public void SetDirection(int directionIndex) 
    {
		currentDirection = directionIndex;
		
		if(arrowRenderer != null)
		{
			arrowRenderer.sprite = directions[currentDirection].arrow;
		}
	}
}
