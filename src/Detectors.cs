// The settings that LedgeClimbController shows in the inspector. Percentages run from 0 to 100 (60 means
// a stick pushed 0.6 of the way), and every offset of 0 leaves its detector where the code puts it.

[System.Serializable]
public class MovingDetectors {
	public bool moveInBursts = false;
	public float moveSpeed = 2;
	public float burstLength = 1;
}

[System.Serializable]
public class LedgeSwitchingDetectors {
	public bool allowLedgeSwitching = true;
	public float inputPercentageNeededToSwitch = 60;
	public float switchJumpHeight = 1;
	public float switchJumpSpeed = 2;
}

[System.Serializable]
public class WalkingOffLedgeDetectors {
	public bool allowJumpingOffLedges = true;
	public float inputPercentageNeededToJump = 80;
	public float spaceBelowNeededToGrabBackOnForward = 0;
	public float spaceBelowNeededToJump = 0;
	public float spaceInFrontNeededToGrabBackOn = 0;
}

[System.Serializable]
public class ClimbingDetectors {
	public bool automaticallyClimbOverGroundLedgeIfColliding = false;
	public bool allowClimbingOverLedgesIfOnGround = true;
	public bool allowClimbingOverLedgesIfInAir = true;
	public bool climbOverLedgesWithoutLettingGoOfJoystickFirst = false;
	public float onLedgeHeight = 0;
	public float topOfLedgeSurfaceDetectorHeight = 0;
	public float height = 0;
	public float length = 0;
	public float minDistFromGroundHeight = 0;
	public float minDistFromGroundWidth = 0;
	public float frontTopOfLedgeSurfaceDetectorsForward = 0;
	public float spaceAboveHeadNeededToClimbUp = 0;
	public float ledgeDetectorHeight = 0;
	public float ledgeDetectorForward = 0;
	public float rodHoldingLedgeDetectorHeight = 0;
	public float rodHoldingLedgeDetectorForward = 0;
	public float maxSurfaceLevelHeight = 0;
}

[System.Serializable]
public class CurrentStatesOfVariables {
	// Ground is right under the feet
	public bool grounded;
}
