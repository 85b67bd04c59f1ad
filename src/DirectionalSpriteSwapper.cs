/*
 * Picks the entry in sprites whose direction is closest in angle to the current move direction and
 * applies its sprite and flipX. The direction comes from a VehicleMultiLinePath on the same
 * object, or else from a VehicleBezier. This runs once in Start and again whenever UpdateDirection
 * is called.
 */
using UnityEngine;

public class DirectionalSpriteSwapper : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public DirectionalSprite[] sprites;

	VehicleMultiLinePath vehicleMultiLine;
	VehicleBezier vehicleBezier;

	void Awake()
	{
		vehicleMultiLine = GetComponent<VehicleMultiLinePath>();
		vehicleBezier = GetComponent<VehicleBezier>();
	}

	void Start()
	{
		UpdateDirection();
	}

	public void UpdateDirection()
	{
		if (sprites.Length==0) 
		{ 
			Debug.Log("No sprite directions!", gameObject);
			return;
		}

		// With neither vehicle component present, the direction stays zero.
		Vector2 dir = Vector2.zero;
		if(vehicleMultiLine!=null) dir = vehicleMultiLine.GetMoveDirection();
		else if(vehicleBezier!=null) dir = vehicleBezier.GetMoveDirection();

		// get closest direction

		float currentDelta = 360;
		int currentIndex = -1;

		// The move angle is shifted by 180 before comparing. Mathf.DeltaAngle wraps each
		// difference to within 180, so 350 against 10 counts as 20 apart. The smallest absolute
		// difference wins, and a tie keeps the earlier entry.
		float angle = MiniatureTools.MathVector.ToAngle(dir) - 180;

		for(int i = 0; i < sprites.Length; i++)
		{
			float delta = Mathf.Abs(Mathf.DeltaAngle(angle, MiniatureTools.MathVector.ToAngle( sprites[i].direction)));
			if(delta < currentDelta)
			{
				currentDelta = delta;
				currentIndex = i;
			}
		}

		//has index

		spriteRenderer.sprite = sprites[currentIndex].sprite;
		spriteRenderer.flipX = sprites[currentIndex].flipX;
	}

	[System.Serializable]
	public class DirectionalSprite
	{
		public Sprite sprite;
		public Vector2 direction = Vector2.zero;
		public bool flipX;
	}
}
