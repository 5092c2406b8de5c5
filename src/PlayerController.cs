using UnityEngine;

/// <summary>
/// The character's movement component, as far as LedgeClimbController reads it. It rides moving platforms
/// as MovingPlatformController_Standalone does, and climbableWallInFront is true while a wall tagged
/// climbableWallTag stands right in front of the character; such a wall is climbed, not grabbed as a ledge.
/// </summary>
public class PlayerController : MovingPlatformController_Standalone {
	public string climbableWallTag = "ClimbableWall";
	public bool climbableWallInFront;

	protected override void FixedUpdate () {
		base.FixedUpdate();

		RaycastHit hit;
		climbableWallInFront = WallInFront(out hit) && hit.transform.tag == climbableWallTag;
	}
}
