/*
 * Lets a hanging character shimmy sideways along a ledge and look for another ledge to jump across
 * to. The LedgeSwitchHitPoints and LedgeSwitchingClear helpers cast short lines from points beside
 * the character, at six depths and three height bands per side, and store hit, surface and clear
 * flags plus target points in the l and r fields. LeftSwitchPointDetecting and
 * RightSwitchPointDetecting only read those fields, so they act on whatever the helpers last
 * stored. When the stick is pushed far enough, they take the first detector that fits a fixed
 * priority and set a target, an arc midpoint and switching = true. RightMovement runs the
 * right-side search and otherwise moves the character toward rSide, steadily or in speed bursts,
 * while holding its height fixed.
 */
using UnityEngine;
using ControlFreak2;

public partial class LedgeClimbController : MonoBehaviour {
	//Variables in the inspector
	public MovingDetectors movingDetectors = new MovingDetectors();
	/// <summary>
	/// Supplies the input threshold, the jump height and speed that shape the arc, and
	/// allowLedgeSwitching. While allowLedgeSwitching is off, switching no longer blocks detection
	/// or shimmying in the code below.
	/// </summary>
	public LedgeSwitchingDetectors ledgeSwitchingDetectors = new LedgeSwitchingDetectors();
	public WalkingOffLedgeDetectors walkingOffLedgeDetectors = new WalkingOffLedgeDetectors();
	public ClimbingDetectors climbingDetectors = new ClimbingDetectors();
	public CurrentStatesOfVariables currentStatesOfVariables = new CurrentStatesOfVariables();
	// What the detectors see; the character's own layer is left out of it
	public LayerMask collisionLayers = ~0;
	// Type names of the character's own scripts, switched off (or on) while it hangs or climbs
	public string[] scriptsToDisableOnGrab;
	public string[] scriptsToEnableOnGrab;
	public float distanceToPushOffOfLedgeAfterLettingGo = 5;

	//The body, and what is measured each fixed step
	CharacterController characterController;
	/// <summary>
	/// Moving uses characterController when it exists and is enabled, and falls back to rigidBody
	/// otherwise.
	/// </summary>
	Rigidbody rigidBody;
	Animator animator;
	/// <summary>
	/// Every Linecast in LedgeSwitchHit and LedgeSwitchClear writes into this one struct, so its
	/// contents only mean something straight after the cast that filled it.
	/// </summary>
	RaycastHit hit;
	/// <summary>
	/// directionVector's magnitude must reach the same input threshold as the horizontal axis
	/// before a switch, and it also scales the shimmy speed. posChange2 is added to the position
	/// when the shimmy direction is aimed.
	/// </summary>
	Vector3 directionVector, posChange1, posChange2, lastPosition;
	bool rbPosYIncreasing;
	Vector3 colliderCenter, colliderBack, colliderBottom, colliderTop;
	Quaternion lastRot;
	float rotTimer;
	int rotationState;
	/// <summary>
	/// Every detector position and target offset below is built as a multiple of these three
	/// vectors, so their values decide where every line is cast.
	/// </summary>
	Vector3 upHeight, forwardLength, rightWidth, midSidePosChange;

	//The detectors' offsets, from the settings
	float onLedgeHeight2, topOfLedgeSurfaceDetectorHeight2, height2, length2;
	Vector3 minDistFromGroundHeight2, minDistFromGroundWidth2, frontTopOfLedgeSurfaceDetectorsForward2, spaceBelowNeededToGrabBackOnForward2, spaceBelowNeededToJump2, spaceInFrontNeededToGrabBackOn2;
	Vector3 spaceAboveHeadNeededToClimbUp2, ledgeDetectorHeight2, ledgeDetectorForward2, rodHoldingLedgeDetectorHeight2, rodHoldingLedgeDetectorForward2, maxSurfaceLevelHeight2;

	//The ledge ahead, hanging and climbing
	bool climbable, climbableL, climbableR, climbPossible, climbPossibleL, climbPossibleR;
	/// <summary>
	/// The base height the shimmy pins the character to: RightMovement writes playerPosY plus a
	/// tenth of onLedgeHeight2 into the y of transform.position each time it moves.
	/// </summary>
	float playerPosY;
	Vector3 playerPosXZ;
	/// <summary>
	/// Switch detection does nothing unless this is true.
	/// </summary>
	internal bool grabbedOn;
	/// <summary>
	/// While turnBack or back2 is set, no switch target is searched for.
	/// </summary>
	bool getOn, getOnTop, pullingUp, turnBack, back2, inMidAir, axisInUse;
	float jumpedOffTimer;
	Vector3 jumpedOffDirection;
	MonoBehaviour scriptToDisable, scriptToEnable;
	bool scriptWarning, currentlyEnablingAndDisablingScripts;

	//Moving along the ledge and switching to another one
	bool left, right, stuckToLeft, stuckToRight, leftBlocked, rightBlocked, startingLeft, startingRight;
	/// <summary>
	/// rSide is the point the right shimmy heads for; a zero vector means there is nowhere to move,
	/// and the shimmy is skipped.
	/// </summary>
	Vector3 lSide, rSide, movementVector;
	/// <summary>
	/// Carries over between steps, so burst mode can ease it toward moveSpeed or toward zero from
	/// where it left off.
	/// </summary>
	float movementSpeed;
	/// <summary>
	/// Set by the detection methods once a target is chosen. While both this and
	/// allowLedgeSwitching are true, neither new detection nor shimmying runs here.
	/// </summary>
	bool switching, switchJumping, atMidPoint;
	/// <summary>
	/// ledgeSwitchPoint and currentLedgeSwitchPoint receive the same value when a target is chosen;
	/// midSwitchPoint is the raised halfway point of the jump.
	/// </summary>
	Vector3 ledgeSwitchPoint, currentLedgeSwitchPoint, midSwitchPoint;
	/// <summary>
	/// The distance from the character to the target at the moment it was chosen. The arc lift in
	/// midSwitchPoint is inversely proportional to it.
	/// </summary>
	float switchPointDist;
	//The ledge switch detectors for each layer (1 is the ledge's own height, 2 and 3 the next layers up) and depth
	bool l1SecondForwardHit, l1FirstForwardHit, l1MiddleHit, l1FirstBackHit, l1SecondBackHit, l1ThirdBackHit;
	/// <summary>
	/// Whether the line an eighth of the reach further toward the wall found a surface.
	/// SecondForward has no such flag because its helper discards that result.
	/// </summary>
	bool l1FirstForwardSurfaceDetectorsHit, l1MiddleSurfaceDetectorsHit, l1FirstBackSurfaceDetectorsHit, l1SecondBackSurfaceDetectorsHit, l1ThirdBackSurfaceDetectorsHit;
	/// <summary>
	/// Clear flags exist for five depths; ThirdBack has none, since it is never a target.
	/// </summary>
	bool l1SecondForwardClear, l1FirstForwardClear, l1MiddleClear, l1FirstBackClear, l1SecondBackClear;
	/// <summary>
	/// These targets are already shifted from the raw hit to where the character would hang; the
	/// tenth of onLedgeHeight2 is added later, when one is chosen.
	/// </summary>
	Vector3 l1SecondForwardHitPoint, l1FirstForwardHitPoint, l1MiddleHitPoint, l1FirstBackHitPoint, l1SecondBackHitPoint;
	/// <summary>
	/// Layer 2 on the left plays the same roles as layer 1, with its band half an upHeight higher.
	/// </summary>
	bool l2SecondForwardHit, l2FirstForwardHit, l2MiddleHit, l2FirstBackHit, l2SecondBackHit, l2ThirdBackHit;
	bool l2FirstForwardSurfaceDetectorsHit, l2MiddleSurfaceDetectorsHit, l2FirstBackSurfaceDetectorsHit, l2SecondBackSurfaceDetectorsHit, l2ThirdBackSurfaceDetectorsHit;
	bool l2SecondForwardClear, l2FirstForwardClear, l2MiddleClear, l2FirstBackClear, l2SecondBackClear;
	Vector3 l2SecondForwardHitPoint, l2FirstForwardHitPoint, l2MiddleHitPoint, l2FirstBackHitPoint, l2SecondBackHitPoint;
	/// <summary>
	/// Layer 3 on the left is one band higher again, the top of the three bands the search reaches.
	/// </summary>
	bool l3SecondForwardHit, l3FirstForwardHit, l3MiddleHit, l3FirstBackHit, l3SecondBackHit, l3ThirdBackHit;
	bool l3FirstForwardSurfaceDetectorsHit, l3MiddleSurfaceDetectorsHit, l3FirstBackSurfaceDetectorsHit, l3SecondBackSurfaceDetectorsHit, l3ThirdBackSurfaceDetectorsHit;
	bool l3SecondForwardClear, l3FirstForwardClear, l3MiddleClear, l3FirstBackClear, l3SecondBackClear;
	Vector3 l3SecondForwardHitPoint, l3FirstForwardHitPoint, l3MiddleHitPoint, l3FirstBackHitPoint, l3SecondBackHitPoint;
	/// <summary>
	/// Right-side copies of the layer 1 fields, filled by the Right helpers and read only by
	/// RightSwitchPointDetecting.
	/// </summary>
	bool r1SecondForwardHit, r1FirstForwardHit, r1MiddleHit, r1FirstBackHit, r1SecondBackHit, r1ThirdBackHit;
	bool r1FirstForwardSurfaceDetectorsHit, r1MiddleSurfaceDetectorsHit, r1FirstBackSurfaceDetectorsHit, r1SecondBackSurfaceDetectorsHit, r1ThirdBackSurfaceDetectorsHit;
	bool r1SecondForwardClear, r1FirstForwardClear, r1MiddleClear, r1FirstBackClear, r1SecondBackClear;
	Vector3 r1SecondForwardHitPoint, r1FirstForwardHitPoint, r1MiddleHitPoint, r1FirstBackHitPoint, r1SecondBackHitPoint;
	/// <summary>
	/// Layer 2 on the right, half an upHeight above layer 1.
	/// </summary>
	bool r2SecondForwardHit, r2FirstForwardHit, r2MiddleHit, r2FirstBackHit, r2SecondBackHit, r2ThirdBackHit;
	bool r2FirstForwardSurfaceDetectorsHit, r2MiddleSurfaceDetectorsHit, r2FirstBackSurfaceDetectorsHit, r2SecondBackSurfaceDetectorsHit, r2ThirdBackSurfaceDetectorsHit;
	bool r2SecondForwardClear, r2FirstForwardClear, r2MiddleClear, r2FirstBackClear, r2SecondBackClear;
	Vector3 r2SecondForwardHitPoint, r2FirstForwardHitPoint, r2MiddleHitPoint, r2FirstBackHitPoint, r2SecondBackHitPoint;
	/// <summary>
	/// Layer 3 on the right, the highest band searched on that side.
	/// </summary>
	bool r3SecondForwardHit, r3FirstForwardHit, r3MiddleHit, r3FirstBackHit, r3SecondBackHit, r3ThirdBackHit;
	bool r3FirstForwardSurfaceDetectorsHit, r3MiddleSurfaceDetectorsHit, r3FirstBackSurfaceDetectorsHit, r3SecondBackSurfaceDetectorsHit, r3ThirdBackSurfaceDetectorsHit;
	bool r3SecondForwardClear, r3FirstForwardClear, r3MiddleClear, r3FirstBackClear, r3SecondBackClear;
	Vector3 r3SecondForwardHitPoint, r3FirstForwardHitPoint, r3MiddleHitPoint, r3FirstBackHitPoint, r3SecondBackHitPoint;

	//Jumping off a ledge from the ground, and moving platforms
	bool ledgeJumpPossible, canJumpOffLedge, inAirFromJumpingOffLedge;
	Vector3 jumpDir;
	GameObject emptyObject, oldParent;
	bool platformParentLastUpdate;

	/// <summary>
	/// Left-hand twin of RightSwitchPointDetecting, reading only the l fields and requiring the
	/// horizontal axis at or beyond the negative of the threshold. Branches are tried layer by
	/// layer from the character's own band upward, and within a layer from SecondForward back to
	/// SecondBack, so the first fit wins. Every depth below SecondForward also needs its own
	/// surface flag, and each depth further back, ThirdBack included, must show neither a hit nor a
	/// surface.
	/// </summary>
	void LeftSwitchPointDetecting () {		
		// Once a target is set, this stops any further search until switching is cleared; with
		// allowLedgeSwitching off, the guard always passes.
		if(!switching || !ledgeSwitchingDetectors.allowLedgeSwitching) {
			if(grabbedOn && !turnBack && !back2) {
				// The axis test mirrors the right side's with the sign flipped, while the input
				// magnitude must still reach the positive threshold.
				if(CF2Input.GetAxis("Horizontal") <= -(ledgeSwitchingDetectors.inputPercentageNeededToSwitch / 100) && directionVector.magnitude >= ledgeSwitchingDetectors.inputPercentageNeededToSwitch / 100) {
					//If every layer's hit and clear variables hold up, then the ledge hit points for the second forward (or next layer up for the 2nd and 3rd layers of detectors), or the first detector from the far while going back, will be calculated if there are no surface detector hits
					if(l1SecondForwardHit == true && l1SecondForwardClear == true && l1FirstForwardHit == false && l1MiddleHit == false && l1FirstBackHit == false && l1SecondBackHit == false && l1ThirdBackHit == false && l1FirstForwardSurfaceDetectorsHit == false && l1MiddleSurfaceDetectorsHit == false && l1FirstBackSurfaceDetectorsHit == false && l1SecondBackSurfaceDetectorsHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						// The target is lifted by a tenth of onLedgeHeight2, matching the height
						// the player holds while shimmying (see LeftMovement). For example,
						// onLedgeHeight2 = 5 puts it 0.5 above the hit point.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1SecondForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						// Example of the arc below: with switchJumpHeight 5 and switchJumpSpeed 4,
						// a distance of 2 lifts midSwitchPoint by 1 * (4 / 2 * 3 / 6) = 1 upHeight
						// above the halfway point, and a distance of 4 lifts it by 0.5.
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						//Calculate and set the midSwitchPoint so it stays halfway between the player and the ledge hit point, plus adds height or removes it depending on the distance and switchJumpHeight/switchJumpSpeed variables
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						// From here on, the guard above skips detection on later calls while
						// allowLedgeSwitching is on.
						switching = true;
					}
					
					else if(l1FirstForwardHit == true && l1FirstForwardSurfaceDetectorsHit == true && l1FirstForwardClear == true && l1MiddleHit == false && l1FirstBackHit == false && l1SecondBackHit == false && l1ThirdBackHit == false && l1MiddleSurfaceDetectorsHit == false && l1FirstBackSurfaceDetectorsHit == false && l1SecondBackSurfaceDetectorsHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						// FirstForward target: its surface line and its ledge line must both hit,
						// and nothing may register at Middle or any depth behind it.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1FirstForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
					
					else if(l1MiddleHit == true && l1MiddleSurfaceDetectorsHit == true && l1MiddleClear == true && l1FirstBackHit == false && l1SecondBackHit == false && l1ThirdBackHit == false && l1FirstBackSurfaceDetectorsHit == false && l1SecondBackSurfaceDetectorsHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						// Middle target, at the depth of the ledge held. The FirstForward and
						// SecondForward flags are not consulted here, only the three depths behind
						// it.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1MiddleHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(l1FirstBackHit == true && l1FirstBackSurfaceDetectorsHit == true && l1FirstBackClear == true && l1SecondBackHit == false && l1ThirdBackHit == false && l1SecondBackSurfaceDetectorsHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						// FirstBack target, reached only when no depth further toward the wall
						// qualified. SecondBack and ThirdBack must both be empty.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1FirstBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(l1SecondBackHit == true && l1SecondBackSurfaceDetectorsHit == true && l1SecondBackClear == true && l1ThirdBackHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						// SecondBack target: only ThirdBack has to be empty behind it, which is
						// the one use of the ThirdBack casts.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1SecondBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(l2SecondForwardHit == true && l2SecondForwardClear == true && l2FirstForwardHit == false && l2MiddleHit == false && l2FirstBackHit == false && l2SecondBackHit == false && l2ThirdBackHit == false && l2FirstForwardSurfaceDetectorsHit == false && l2MiddleSurfaceDetectorsHit == false && l2FirstBackSurfaceDetectorsHit == false && l2SecondBackSurfaceDetectorsHit == false && l2ThirdBackSurfaceDetectorsHit == false) {
						// Layer 2 is tried only after every layer 1 branch has failed, so a ledge
						// in the character's own band always wins over one half an upHeight
						// higher, even if the higher one is nearer.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l2SecondForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
	
					else if(l2FirstForwardHit == true && l2FirstForwardSurfaceDetectorsHit == true && l2FirstForwardClear == true && l2MiddleHit == false && l2FirstBackHit == false && l2SecondBackHit == false && l2ThirdBackHit == false && l2MiddleSurfaceDetectorsHit == false && l2FirstBackSurfaceDetectorsHit == false && l2SecondBackSurfaceDetectorsHit == false && l2ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l2FirstForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(l2MiddleHit == true && l2MiddleSurfaceDetectorsHit == true && l2MiddleClear == true && l2FirstBackHit == false && l2SecondBackHit == false && l2ThirdBackHit == false && l2FirstBackSurfaceDetectorsHit == false && l2SecondBackSurfaceDetectorsHit == false && l2ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l2MiddleHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
	
					else if(l2FirstBackHit == true && l2FirstBackSurfaceDetectorsHit == true && l2FirstBackClear == true && l2SecondBackHit == false && l2ThirdBackHit == false && l2SecondBackSurfaceDetectorsHit == false && l2ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l2FirstBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
	
					else if(l2SecondBackHit == true && l2SecondBackSurfaceDetectorsHit == true && l2SecondBackClear == true && l2ThirdBackHit == false && l2ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l2SecondBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(l3SecondForwardHit == true && l3SecondForwardClear == true && l3FirstForwardHit == false && l3MiddleHit == false && l3FirstBackHit == false && l3SecondBackHit == false && l3ThirdBackHit == false && l3FirstForwardSurfaceDetectorsHit == false && l3MiddleSurfaceDetectorsHit == false && l3FirstBackSurfaceDetectorsHit == false && l3SecondBackSurfaceDetectorsHit == false && l3ThirdBackSurfaceDetectorsHit == false) {
						// Layer 3, the highest band: before the tenth of onLedgeHeight2 is added,
						// its targets sit between three quarters and one and a quarter upHeight
						// above the current height.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l3SecondForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
					
					else if(l3FirstForwardHit == true && l3FirstForwardSurfaceDetectorsHit == true && l3FirstForwardClear == true && l3MiddleHit == false && l3FirstBackHit == false && l3SecondBackHit == false && l3ThirdBackHit == false && l3MiddleSurfaceDetectorsHit == false && l3FirstBackSurfaceDetectorsHit == false && l3SecondBackSurfaceDetectorsHit == false && l3ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l3FirstForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
					
					else if(l3MiddleHit == true && l3MiddleSurfaceDetectorsHit == true && l3MiddleClear == true && l3FirstBackHit == false && l3SecondBackHit == false && l3ThirdBackHit == false && l3FirstBackSurfaceDetectorsHit == false && l3SecondBackSurfaceDetectorsHit == false && l3ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l3MiddleHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
					
					else if(l3FirstBackHit == true && l3FirstBackSurfaceDetectorsHit == true && l3FirstBackClear == true && l3SecondBackHit == false && l3ThirdBackHit == false && l3SecondBackSurfaceDetectorsHit == false && l3ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l3FirstBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
	
					else if(l3SecondBackHit == true && l3SecondBackSurfaceDetectorsHit == true && l3SecondBackClear == true && l3ThirdBackHit == false && l3ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l3SecondBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

				}
			}
		}
	}

	/// <summary>
	/// Scans the right-side detectors for a ledge to jump to. Once a switch point is set, switching
	/// becomes true and this is skipped until it is cleared. When allowLedgeSwitching is off the
	/// guard never blocks, so detection still runs.
	/// </summary>
	void RightSwitchPointDetecting () {		
		if(!switching || !ledgeSwitchingDetectors.allowLedgeSwitching) {
			// Not holding on, or being mid-turn with turnBack or back2, suppresses the search
			// entirely.
			if(grabbedOn && !turnBack && !back2) {
				// Both the stick's horizontal axis and the overall input magnitude must pass the
				// same threshold. For example, inputPercentageNeededToSwitch = 60 needs an axis of
				// 0.6 or higher and a directionVector magnitude of at least 0.6.
				if(CF2Input.GetAxis("Horizontal") >= ledgeSwitchingDetectors.inputPercentageNeededToSwitch / 100 && directionVector.magnitude >= ledgeSwitchingDetectors.inputPercentageNeededToSwitch / 100) {
					//If every layer's hit and clear variables hold up, then the ledge hit points for the second forward (or next layer up for the 2nd and 3rd layers of detectors), or the first detector from the far while going back, will be calculated if there are no surface detector hits
					if(r1SecondForwardHit == true && r1SecondForwardClear == true && r1FirstForwardHit == false && r1MiddleHit == false && r1FirstBackHit == false && r1SecondBackHit == false && r1ThirdBackHit == false && r1FirstForwardSurfaceDetectorsHit == false && r1MiddleSurfaceDetectorsHit == false && r1FirstBackSurfaceDetectorsHit == false && r1SecondBackSurfaceDetectorsHit == false && r1ThirdBackSurfaceDetectorsHit == false) {
						// The target is lifted by a tenth of onLedgeHeight2, matching the height
						// the player holds while shimmying (see RightMovement). For example,
						// onLedgeHeight2 = 5 puts it 0.5 above the hit point.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r1SecondForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						// The arc term on the next lines divides by this distance, so a nearer
						// target gets a taller arc.
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						//Calculate and set the midSwitchPoint so it stays halfway between the player and the ledge hit point, plus adds height or removes it depending on the distance and switchJumpHeight/switchJumpSpeed variables
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						// Setting this stops further detection and makes LeftMovement's shimmy
						// step stand aside while the switch is in progress.
						switching = true;
					}
					
					else if(r1FirstForwardHit == true && r1FirstForwardSurfaceDetectorsHit == true && r1FirstForwardClear == true && r1MiddleHit == false && r1FirstBackHit == false && r1SecondBackHit == false && r1ThirdBackHit == false && r1MiddleSurfaceDetectorsHit == false && r1FirstBackSurfaceDetectorsHit == false && r1SecondBackSurfaceDetectorsHit == false && r1ThirdBackSurfaceDetectorsHit == false) {
						// FirstForward on the right has the same requirements as on the left: its
						// surface and ledge lines hit, its clear test passes, and nothing
						// registers from Middle back to ThirdBack.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r1FirstForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
					
					else if(r1MiddleHit == true && r1MiddleSurfaceDetectorsHit == true && r1MiddleClear == true && r1FirstBackHit == false && r1SecondBackHit == false && r1ThirdBackHit == false && r1FirstBackSurfaceDetectorsHit == false && r1SecondBackSurfaceDetectorsHit == false && r1ThirdBackSurfaceDetectorsHit == false) {
						// Middle on the right ignores the two forward depths and needs the three
						// depths behind it empty.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r1MiddleHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(r1FirstBackHit == true && r1FirstBackSurfaceDetectorsHit == true && r1FirstBackClear == true && r1SecondBackHit == false && r1ThirdBackHit == false && r1SecondBackSurfaceDetectorsHit == false && r1ThirdBackSurfaceDetectorsHit == false) {
						// FirstBack on the right needs SecondBack and ThirdBack empty in both hit
						// and surface flags.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r1FirstBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(r1SecondBackHit == true && r1SecondBackSurfaceDetectorsHit == true && r1SecondBackClear == true && r1ThirdBackHit == false && r1ThirdBackSurfaceDetectorsHit == false) {
						// SecondBack on the right needs only ThirdBack empty behind it.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r1SecondBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(r2SecondForwardHit == true && r2SecondForwardClear == true && r2FirstForwardHit == false && r2MiddleHit == false && r2FirstBackHit == false && r2SecondBackHit == false && r2ThirdBackHit == false && r2FirstForwardSurfaceDetectorsHit == false && r2MiddleSurfaceDetectorsHit == false && r2FirstBackSurfaceDetectorsHit == false && r2SecondBackSurfaceDetectorsHit == false && r2ThirdBackSurfaceDetectorsHit == false) {
						// Layer 2 on the right is reached only once every layer 1 branch has
						// failed.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r2SecondForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
	
					else if(r2FirstForwardHit == true && r2FirstForwardSurfaceDetectorsHit == true && r2FirstForwardClear == true && r2MiddleHit == false && r2FirstBackHit == false && r2SecondBackHit == false && r2ThirdBackHit == false && r2MiddleSurfaceDetectorsHit == false && r2FirstBackSurfaceDetectorsHit == false && r2SecondBackSurfaceDetectorsHit == false && r2ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r2FirstForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(r2MiddleHit == true && r2MiddleSurfaceDetectorsHit == true && r2MiddleClear == true && r2FirstBackHit == false && r2SecondBackHit == false && r2ThirdBackHit == false && r2FirstBackSurfaceDetectorsHit == false && r2SecondBackSurfaceDetectorsHit == false && r2ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r2MiddleHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
	
					else if(r2FirstBackHit == true && r2FirstBackSurfaceDetectorsHit == true && r2FirstBackClear == true && r2SecondBackHit == false && r2ThirdBackHit == false && r2SecondBackSurfaceDetectorsHit == false && r2ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r2FirstBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
	
					else if(r2SecondBackHit == true && r2SecondBackSurfaceDetectorsHit == true && r2SecondBackClear == true && r2ThirdBackHit == false && r2ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r2SecondBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(r3SecondForwardHit == true && r3SecondForwardClear == true && r3FirstForwardHit == false && r3MiddleHit == false && r3FirstBackHit == false && r3SecondBackHit == false && r3ThirdBackHit == false && r3FirstForwardSurfaceDetectorsHit == false && r3MiddleSurfaceDetectorsHit == false && r3FirstBackSurfaceDetectorsHit == false && r3SecondBackSurfaceDetectorsHit == false && r3ThirdBackSurfaceDetectorsHit == false) {
						// Layer 3 on the right is the last resort; when nothing fits here, no
						// target is set and switching stays false.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r3SecondForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
					
					else if(r3FirstForwardHit == true && r3FirstForwardSurfaceDetectorsHit == true && r3FirstForwardClear == true && r3MiddleHit == false && r3FirstBackHit == false && r3SecondBackHit == false && r3ThirdBackHit == false && r3MiddleSurfaceDetectorsHit == false && r3FirstBackSurfaceDetectorsHit == false && r3SecondBackSurfaceDetectorsHit == false && r3ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r3FirstForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
					
					else if(r3MiddleHit == true && r3MiddleSurfaceDetectorsHit == true && r3MiddleClear == true && r3FirstBackHit == false && r3SecondBackHit == false && r3ThirdBackHit == false && r3FirstBackSurfaceDetectorsHit == false && r3SecondBackSurfaceDetectorsHit == false && r3ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r3MiddleHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
					
					else if(r3FirstBackHit == true && r3FirstBackSurfaceDetectorsHit == true && r3FirstBackClear == true && r3SecondBackHit == false && r3ThirdBackHit == false && r3SecondBackSurfaceDetectorsHit == false && r3ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r3FirstBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
	
					else if(r3SecondBackHit == true && r3SecondBackSurfaceDetectorsHit == true && r3SecondBackClear == true && r3ThirdBackHit == false && r3ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + r3SecondBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

				}
			}
		}
	}

	/// <summary>
	/// The ledge switch detectors. Each one looks at one depth on one side (-1 left, 1 right) for the three
	/// layers, from the ledge's own height (l1, r1) up. Depths count quarters of the reach toward the wall from
	/// where the ledge held is detected (Middle, 0).
	/// </summary>
	Vector3 LedgeSwitchDetectorTop (float side, float depth, int layer) {
		// Twice the body's width to the side; each layer's band is half the body's height, the first one
		// reaching from a quarter of it below the hands to a quarter above
		return transform.position + rightWidth * 2 * side + forwardLength / 1.75f + forwardLength * depth / 4 + upHeight * (1.25f + layer * 0.5f);
	}

	/// <summary>
	/// Casts two vertical lines, each half an upHeight long, down from detector tops: first the
	/// surface line an eighth of the reach further toward the wall, then the ledge line at the
	/// given depth. It returns whether the ledge line hit, reports the surface result through its
	/// out flag, and turns the ledge hit into a hanging position.
	/// </summary>
	bool LedgeSwitchHit (float side, float depth, int layer, out Vector3 hitPoint, out bool surfaceDetectorsHit) {
		// The top goes on toward the wall an eighth of the reach further in
		surfaceDetectorsHit = Physics.Linecast(LedgeSwitchDetectorTop(side, depth + 0.5f, layer), LedgeSwitchDetectorTop(side, depth + 0.5f, layer) - upHeight / 2, out hit, collisionLayers);
		// This cast runs after the surface cast because it overwrites the shared hit, and hitPoint
		// below must come from the ledge line, not from the surface line.
		bool ledgeHit = Physics.Linecast(LedgeSwitchDetectorTop(side, depth, layer), LedgeSwitchDetectorTop(side, depth, layer) - upHeight / 2, out hit, collisionLayers);
		// Hanging from it, the character keeps its distance to the wall and stands half its width in from the near end
		hitPoint = hit.point - upHeight - forwardLength / 1.75f + rightWidth * side / 2;
		// Traced through: the hit lies on the ledge line, so hitPoint ends at transform.position
		// plus 2.5 rightWidth toward the side and depth quarters of forwardLength, with the
		// forwardLength / 1.75 cancelled out. Its height relative to the character is -0.25 to
		// 0.25 upHeight for layer 0, 0.25 to 0.75 for layer 1 and 0.75 to 1.25 for layer 2. The
		// detection only uses a hitPoint whose hit flag is true.
		return ledgeHit;
	}

	/// <summary>
	/// True only when two lines are both unobstructed. The first runs sideways in the detector's
	/// band, from straight ahead of the character out to the detector. The second is vertical, half
	/// an upHeight long, halfway out to that side at the Middle depth and the lowest band. The
	/// second line does not depend on depth or layer, so it gives the same answer for every call on
	/// one side.
	/// </summary>
	bool LedgeSwitchClear (float side, float depth, int layer) {
		// Nothing stands between the hands and the detector at the top of its band, and the ledge held does not
		// run on halfway there
		return !Physics.Linecast(LedgeSwitchDetectorTop(0, depth, layer), LedgeSwitchDetectorTop(side, depth, layer), out hit, collisionLayers)
			&& !Physics.Linecast(LedgeSwitchDetectorTop(side / 2, 0, 0), LedgeSwitchDetectorTop(side / 2, 0, 0) - upHeight / 2, out hit, collisionLayers);
	}

	/// <summary>
	/// Each Clear and HitPoints helper fills one depth on one side for all three layers, with the
	/// layer arguments 0, 1 and 2 standing for the l1, l2 and l3 fields. None of them reads the
	/// flags, so their order among themselves does not change the results.
	/// </summary>
	void LedgeSwitchingClearSecondFrontLeft () {
		l1SecondForwardClear = LedgeSwitchClear(-1, 2, 0);
		l2SecondForwardClear = LedgeSwitchClear(-1, 2, 1);
		l3SecondForwardClear = LedgeSwitchClear(-1, 2, 2);
	}

	/// <summary>
	/// The first forward depth, a quarter of the reach toward the wall from the ledge held.
	/// </summary>
	void LedgeSwitchingClearFirstFrontLeft () {
		l1FirstForwardClear = LedgeSwitchClear(-1, 1, 0);
		l2FirstForwardClear = LedgeSwitchClear(-1, 1, 1);
		l3FirstForwardClear = LedgeSwitchClear(-1, 1, 2);
	}

	/// <summary>
	/// Depth 0 is level with the ledge the character is holding.
	/// </summary>
	void LedgeSwitchingClearMiddleLeft () {
		l1MiddleClear = LedgeSwitchClear(-1, 0, 0);
		l2MiddleClear = LedgeSwitchClear(-1, 0, 1);
		l3MiddleClear = LedgeSwitchClear(-1, 0, 2);
	}

	/// <summary>
	/// The back depths step away from the wall by a quarter of the reach each.
	/// </summary>
	void LedgeSwitchingClearFirstBackLeft () {
		l1FirstBackClear = LedgeSwitchClear(-1, -1, 0);
		l2FirstBackClear = LedgeSwitchClear(-1, -1, 1);
		l3FirstBackClear = LedgeSwitchClear(-1, -1, 2);
	}

	void LedgeSwitchingClearSecondBackLeft () {
		l1SecondBackClear = LedgeSwitchClear(-1, -2, 0);
		l2SecondBackClear = LedgeSwitchClear(-1, -2, 1);
		l3SecondBackClear = LedgeSwitchClear(-1, -2, 2);
	}

	/// <summary>
	/// No surface flag is kept for SecondForward; its detection branch instead requires every other
	/// depth's surface flag to be false.
	/// </summary>
	void LedgeSwitchHitPointsSecondFrontLeft () {
		l1SecondForwardHit = LedgeSwitchHit(-1, 2, 0, out l1SecondForwardHitPoint, out _);
		l2SecondForwardHit = LedgeSwitchHit(-1, 2, 1, out l2SecondForwardHitPoint, out _);
		l3SecondForwardHit = LedgeSwitchHit(-1, 2, 2, out l3SecondForwardHitPoint, out _);
	}

	/// <summary>
	/// FirstForward keeps all three results, since its branch needs its own surface hit as well as
	/// the ledge hit.
	/// </summary>
	void LedgeSwitchHitPointsFirstFrontLeft () {
		l1FirstForwardHit = LedgeSwitchHit(-1, 1, 0, out l1FirstForwardHitPoint, out l1FirstForwardSurfaceDetectorsHit);
		l2FirstForwardHit = LedgeSwitchHit(-1, 1, 1, out l2FirstForwardHitPoint, out l2FirstForwardSurfaceDetectorsHit);
		l3FirstForwardHit = LedgeSwitchHit(-1, 1, 2, out l3FirstForwardHitPoint, out l3FirstForwardSurfaceDetectorsHit);
	}

	void LedgeSwitchHitPointsMiddleLeft () {
		l1MiddleHit = LedgeSwitchHit(-1, 0, 0, out l1MiddleHitPoint, out l1MiddleSurfaceDetectorsHit);
		l2MiddleHit = LedgeSwitchHit(-1, 0, 1, out l2MiddleHitPoint, out l2MiddleSurfaceDetectorsHit);
		l3MiddleHit = LedgeSwitchHit(-1, 0, 2, out l3MiddleHitPoint, out l3MiddleSurfaceDetectorsHit);
	}

	void LedgeSwitchHitPointsFirstBackLeft () {
		l1FirstBackHit = LedgeSwitchHit(-1, -1, 0, out l1FirstBackHitPoint, out l1FirstBackSurfaceDetectorsHit);
		l2FirstBackHit = LedgeSwitchHit(-1, -1, 1, out l2FirstBackHitPoint, out l2FirstBackSurfaceDetectorsHit);
		l3FirstBackHit = LedgeSwitchHit(-1, -1, 2, out l3FirstBackHitPoint, out l3FirstBackSurfaceDetectorsHit);
	}

	void LedgeSwitchHitPointsSecondBackLeft () {
		l1SecondBackHit = LedgeSwitchHit(-1, -2, 0, out l1SecondBackHitPoint, out l1SecondBackSurfaceDetectorsHit);
		l2SecondBackHit = LedgeSwitchHit(-1, -2, 1, out l2SecondBackHitPoint, out l2SecondBackSurfaceDetectorsHit);
		l3SecondBackHit = LedgeSwitchHit(-1, -2, 2, out l3SecondBackHitPoint, out l3SecondBackSurfaceDetectorsHit);
	}

	/// <summary>
	/// ThirdBack keeps its flags but no hit point, since it is only checked for being empty behind
	/// a SecondBack target.
	/// </summary>
	void LedgeSwitchHitPointsThirdBackLeft () {
		l1ThirdBackHit = LedgeSwitchHit(-1, -3, 0, out _, out l1ThirdBackSurfaceDetectorsHit);
		l2ThirdBackHit = LedgeSwitchHit(-1, -3, 1, out _, out l2ThirdBackSurfaceDetectorsHit);
		l3ThirdBackHit = LedgeSwitchHit(-1, -3, 2, out _, out l3ThirdBackSurfaceDetectorsHit);
	}

	/// <summary>
	/// The right-side Clear helpers mirror the left ones with side 1 and write the r fields.
	/// </summary>
	void LedgeSwitchingClearSecondFrontRight () {
		r1SecondForwardClear = LedgeSwitchClear(1, 2, 0);
		r2SecondForwardClear = LedgeSwitchClear(1, 2, 1);
		r3SecondForwardClear = LedgeSwitchClear(1, 2, 2);
	}

	void LedgeSwitchingClearFirstFrontRight () {
		r1FirstForwardClear = LedgeSwitchClear(1, 1, 0);
		r2FirstForwardClear = LedgeSwitchClear(1, 1, 1);
		r3FirstForwardClear = LedgeSwitchClear(1, 1, 2);
	}

	void LedgeSwitchingClearMiddleRight () {
		r1MiddleClear = LedgeSwitchClear(1, 0, 0);
		r2MiddleClear = LedgeSwitchClear(1, 0, 1);
		r3MiddleClear = LedgeSwitchClear(1, 0, 2);
	}

	void LedgeSwitchingClearFirstBackRight () {
		r1FirstBackClear = LedgeSwitchClear(1, -1, 0);
		r2FirstBackClear = LedgeSwitchClear(1, -1, 1);
		r3FirstBackClear = LedgeSwitchClear(1, -1, 2);
	}

	void LedgeSwitchingClearSecondBackRight () {
		r1SecondBackClear = LedgeSwitchClear(1, -2, 0);
		r2SecondBackClear = LedgeSwitchClear(1, -2, 1);
		r3SecondBackClear = LedgeSwitchClear(1, -2, 2);
	}

	/// <summary>
	/// As on the left, SecondForward on the right discards its surface result.
	/// </summary>
	void LedgeSwitchHitPointsSecondFrontRight () {
		r1SecondForwardHit = LedgeSwitchHit(1, 2, 0, out r1SecondForwardHitPoint, out _);
		r2SecondForwardHit = LedgeSwitchHit(1, 2, 1, out r2SecondForwardHitPoint, out _);
		r3SecondForwardHit = LedgeSwitchHit(1, 2, 2, out r3SecondForwardHitPoint, out _);
	}

	void LedgeSwitchHitPointsFirstFrontRight () {
		r1FirstForwardHit = LedgeSwitchHit(1, 1, 0, out r1FirstForwardHitPoint, out r1FirstForwardSurfaceDetectorsHit);
		r2FirstForwardHit = LedgeSwitchHit(1, 1, 1, out r2FirstForwardHitPoint, out r2FirstForwardSurfaceDetectorsHit);
		r3FirstForwardHit = LedgeSwitchHit(1, 1, 2, out r3FirstForwardHitPoint, out r3FirstForwardSurfaceDetectorsHit);
	}

	void LedgeSwitchHitPointsMiddleRight () {
		r1MiddleHit = LedgeSwitchHit(1, 0, 0, out r1MiddleHitPoint, out r1MiddleSurfaceDetectorsHit);
		r2MiddleHit = LedgeSwitchHit(1, 0, 1, out r2MiddleHitPoint, out r2MiddleSurfaceDetectorsHit);
		r3MiddleHit = LedgeSwitchHit(1, 0, 2, out r3MiddleHitPoint, out r3MiddleSurfaceDetectorsHit);
	}

	void LedgeSwitchHitPointsFirstBackRight () {
		r1FirstBackHit = LedgeSwitchHit(1, -1, 0, out r1FirstBackHitPoint, out r1FirstBackSurfaceDetectorsHit);
		r2FirstBackHit = LedgeSwitchHit(1, -1, 1, out r2FirstBackHitPoint, out r2FirstBackSurfaceDetectorsHit);
		r3FirstBackHit = LedgeSwitchHit(1, -1, 2, out r3FirstBackHitPoint, out r3FirstBackSurfaceDetectorsHit);
	}

	void LedgeSwitchHitPointsSecondBackRight () {
		r1SecondBackHit = LedgeSwitchHit(1, -2, 0, out r1SecondBackHitPoint, out r1SecondBackSurfaceDetectorsHit);
		r2SecondBackHit = LedgeSwitchHit(1, -2, 1, out r2SecondBackHitPoint, out r2SecondBackSurfaceDetectorsHit);
		r3SecondBackHit = LedgeSwitchHit(1, -2, 2, out r3SecondBackHitPoint, out r3SecondBackSurfaceDetectorsHit);
	}

	/// <summary>
	/// ThirdBack on the right, three quarters of the reach away from the wall, only rules out the
	/// depths in front of it.
	/// </summary>
	void LedgeSwitchHitPointsThirdBackRight () {
		r1ThirdBackHit = LedgeSwitchHit(1, -3, 0, out _, out r1ThirdBackSurfaceDetectorsHit);
		r2ThirdBackHit = LedgeSwitchHit(1, -3, 1, out _, out r2ThirdBackSurfaceDetectorsHit);
		r3ThirdBackHit = LedgeSwitchHit(1, -3, 2, out _, out r3ThirdBackSurfaceDetectorsHit);
	}

	/// <summary>
	/// Moves the character right along the ledge while right is set. With the stick pushed right, a
	/// target rSide and no stuckToRight, it first searches for a switch target unless rightBlocked
	/// is set, then shimmies only while no switch is under way or switching is disabled. Otherwise
	/// a rigidbody is halted when the stick is released or the character is stuck. Pushing right
	/// with rSide at zero, or pushing left, leaves its velocity as it is.
	/// </summary>
	void RightMovement () {
		if(right) {
			//If the player is pushing right, has a right side to move to and isn't stuck, then movement is allowed (otherwise the rigidbody's velocity is reset)
			if((CF2Input.GetAxis("Horizontal") > 0 && rSide != Vector3.zero) && !stuckToRight) {
				// rightBlocked only skips the search; the shimmy below can still run.
				if(!rightBlocked) {
					RightSwitchPointDetecting ();
				}
				
				// Checked after the search, so a target found just now stops this step's shimmy at
				// once.
				if(!switching || !ledgeSwitchingDetectors.allowLedgeSwitching) {
					//The player will either instantly move, or the movementSpeed will be lerped between 0 and the moveSpeed to simulate the player starting movement and then stopping - Starting with slow, then speeding up in the middle, then slowing down again at the end. 
					if(movingDetectors.moveInBursts) {
						if(startingRight) {
							// From rest, with moveSpeed 2, burstLength 1 and a step of 0.02, t =
							// (2 + 2) * (0 / 2 + 1) / 1 * 0.02 = 0.08, so movementSpeed becomes
							// 0.16. The rate grows with the speed itself, and Mathf.Lerp clamps t
							// at 1.
							movementSpeed = Mathf.Lerp(movementSpeed, movingDetectors.moveSpeed, (2 + movingDetectors.moveSpeed) * (movementSpeed / 2 + 1) / movingDetectors.burstLength * Time.deltaTime);
						} else {
							// The same rate, now easing toward zero.
							movementSpeed = Mathf.Lerp(movementSpeed, 0, (2 + movingDetectors.moveSpeed) * (movementSpeed / 2 + 1) / movingDetectors.burstLength * Time.deltaTime);
						}
						//Flips startingRight once the movementSpeed gets close to the moveSpeed or close to 0
						if(movingDetectors.moveSpeed - movementSpeed < 0.1f) {
							// Within 0.1 of moveSpeed, the burst turns to slowing down.
							startingRight = false;
						} else if(movementSpeed < 0.1f) {
							// Below 0.1, it turns back to speeding up, so holding the stick gives
							// repeated pulses.
							startingRight = true;
						}
					} else {
						// Without bursts, the speed is set straight to moveSpeed on each step.
						movementSpeed = movingDetectors.moveSpeed;
					}
					//Calculates the player's movement vector and multiplies it by the movement speed and directionVector magnitude. Also adds some height to simulate climbing up until the y position reaches the onLedgeHeight - remember that posChange2 is the last movement vector.
					movementVector = (new Vector3(rSide.x, playerPosY + onLedgeHeight2 / 10, rSide.z) - (transform.position + posChange2)).normalized * (movementSpeed * directionVector.magnitude);
					//Moves and stuff
					if(characterController && characterController.enabled) {
						// movementVector is in units per second, so Time.deltaTime turns it into
						// this step's displacement. Its length is movementSpeed times the input
						// magnitude, or zero when the aim point and the offset position coincide,
						// since Unity's normalized gives zero for a near-zero vector.
						characterController.Move(movementVector * Time.deltaTime);
					} else if(rigidBody) {
						// Used only when there is no enabled CharacterController.
						rigidBody.MovePosition(transform.position + movementVector * Time.deltaTime);
					}
					// Pins the height after either move, whatever vertical motion the move
					// produced, so the shimmy never drifts up or down and stays level with switch
					// targets built with the same tenth of onLedgeHeight2.
					transform.position = new Vector3(transform.position.x, playerPosY + onLedgeHeight2 / 10, transform.position.z);
				}
			} else if(rigidBody) {
				// Only a released stick or being stuck halts the body here.
				if(CF2Input.GetAxis("Horizontal") == 0 || stuckToRight) {
					// Zeroing both the velocity and movementVector leaves neither a drift nor a
					// stale movement direction behind.
					rigidBody.velocity = Vector3.zero;
					movementVector = Vector3.zero;
				}
			}

			//Sets startingRight to true if the player isn't pushing ledge movement buttons - this bool is used for the movingDetectors.moveInBursts
			if(CF2Input.GetAxis("Horizontal") <= 0) {
				// Releasing or reversing the stick rearms the burst, so the next push to the right
				// starts by speeding up from whatever movementSpeed holds.
				startingRight = true;
			}
		}
	}
}
