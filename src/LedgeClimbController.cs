/*
 * Moves a character onto, along, over and off ledges. Each physics step it reads input and casts
 * lines and rays against collisionLayers. FixedUpdate runs stages in a fixed order that share
 * their results through fields. The measuring and detecting stages set flags and requests (getOn,
 * getOnTop, canJumpOffLedge, inMidAir), and the later stages move the body to act on them. Update
 * chooses each frame whether a CharacterController or a Rigidbody is the body to move. Grabbing
 * switches listed scripts off and on by type name, and letting go or finishing a climb switches
 * them back; a missing name can set scriptWarning, which ScriptWarning logs.
 */
using UnityEngine;
using ControlFreak2;
using UnityEngine.UI;

public partial class LedgeClimbController : MonoBehaviour
{

	/// <summary>
	/// An enabled CharacterController always wins over a Rigidbody. If the object has neither, both
	/// fields keep whatever they held before.
	/// </summary>
	void Update()
	{
		if (GetComponent<CharacterController>() && GetComponent<CharacterController>().enabled)
		{
			characterController = GetComponent<CharacterController>();
			rigidBody = null;
		}
		else if (GetComponent<Rigidbody>())
		{
			rigidBody = GetComponent<Rigidbody>();
			characterController = null;
		}

		DetachingFromMovingPlatform();
	}

	void Start()
	{
		lastPosition = transform.position;
		animator = GetComponent<Animator>();
		// Clears the bit of the character's own layer from the mask, so the casts skip colliders
		// on that layer. For layer 8 the mask loses 1 << 8 = 256.
		collisionLayers &= ~(1 << gameObject.layer);
	}

	void FixedUpdate()
	{
		// The body is picked in Update, so a fixed step before the first frame has nothing to move.
		if (!characterController && !rigidBody)
		{
			return;
		}

		// The order matters. Every later stage reads the sizes, movement and detector vectors
		// measured first. LedgeGrabbingAxisDetection needs the reach flags from LedgeDetection.
		// GrabbingOn and ClimbingOverLedge act in the same step on the requests it sets.
		GetCharacterInfo();
		LedgeDetection();
		LedgeGrabbingAxisDetection();
		GrabbingOn();
		ClimbingOverLedge();
		JumpingOffLedge();
		GetLedgeSwitchInfo();
		DropOffLedge();
		PushOffLedge();
		LeftMovement();
		RightMovement();
		SwitchingLedges();
		ScriptWarning();
	}

	void GetCharacterInfo()
	{
		// The pivot is at the feet, so position + upHeight is the height of the hands while hanging.
		GetColliderBounds();
		// These are world-space vectors, not lengths. forwardLength is twice the centre-to-back
		// offset, so a back 0.3 behind the centre gives a 0.6 depth pointing forward. rightWidth
		// reuses that depth as the width along transform.right.
		upHeight = colliderTop - colliderBottom;
		forwardLength = (colliderCenter - colliderBack) * 2;
		rightWidth = transform.right * forwardLength.magnitude;
		midSidePosChange = colliderCenter - transform.position;

		directionVector = new Vector3(CF2Input.GetAxis("Horizontal"), 0, CF2Input.GetAxis("Vertical"));
		// The movement since the last step, whole and along the ground.
		posChange2 = transform.position - lastPosition;
		posChange1 = new Vector3(posChange2.x, 0, posChange2.z);
		// A Rigidbody that rose since the last step is not allowed to grab.
		rbPosYIncreasing = posChange2.y > 0;
		lastPosition = transform.position;
		// Grounded means the line from the collider centre to 5% of the height below the feet hits
		// something. With a height of 2, that point is 0.1 below the pivot.
		currentStatesOfVariables.grounded = Physics.Linecast(colliderCenter, transform.position - upHeight * 0.05f, out hit, collisionLayers);

		// These settings are read again every step, so a change to them applies on the next step.
		// Most are turned into vectors along the character's current axes.
		onLedgeHeight2 = climbingDetectors.onLedgeHeight;
		topOfLedgeSurfaceDetectorHeight2 = climbingDetectors.topOfLedgeSurfaceDetectorHeight;
		height2 = climbingDetectors.height;
		length2 = climbingDetectors.length;
		minDistFromGroundHeight2 = transform.up * climbingDetectors.minDistFromGroundHeight;
		minDistFromGroundWidth2 = transform.right * climbingDetectors.minDistFromGroundWidth;
		frontTopOfLedgeSurfaceDetectorsForward2 = transform.forward * climbingDetectors.frontTopOfLedgeSurfaceDetectorsForward;
		spaceAboveHeadNeededToClimbUp2 = transform.up * climbingDetectors.spaceAboveHeadNeededToClimbUp;
		ledgeDetectorHeight2 = transform.up * climbingDetectors.ledgeDetectorHeight;
		ledgeDetectorForward2 = transform.forward * climbingDetectors.ledgeDetectorForward;
		rodHoldingLedgeDetectorHeight2 = transform.up * climbingDetectors.rodHoldingLedgeDetectorHeight;
		rodHoldingLedgeDetectorForward2 = transform.forward * climbingDetectors.rodHoldingLedgeDetectorForward;
		maxSurfaceLevelHeight2 = transform.up * climbingDetectors.maxSurfaceLevelHeight;
		spaceBelowNeededToGrabBackOnForward2 = transform.forward * walkingOffLedgeDetectors.spaceBelowNeededToGrabBackOnForward;
		spaceBelowNeededToJump2 = transform.up * walkingOffLedgeDetectors.spaceBelowNeededToJump;
		spaceInFrontNeededToGrabBackOn2 = transform.forward * walkingOffLedgeDetectors.spaceInFrontNeededToGrabBackOn;
	}

	// Casts down in front of the hands, moved sideways by side, for a ledge top from half the body's height
	// above the hands to half of it below them; atHands tells whether it is within a quarter of it.
	bool LedgeTopInReach(Vector3 side, out bool atHands)
	{
		bool found = Physics.Linecast(transform.position + side + upHeight * 1.5f + forwardLength / 1.75f + ledgeDetectorHeight2 + ledgeDetectorForward2,
		                              transform.position + side + upHeight * 0.5f + forwardLength / 1.75f + ledgeDetectorForward2, out hit, collisionLayers);
		// With a height of 2 and the pivot at y = 0, the hands are at 2. The cast runs from 3
		// (plus the detector height) down to 1, and atHands needs the hit between 1.5 and 2.5.
		atHands = found && Mathf.Abs(hit.point.y - (transform.position + upHeight).y) <= upHeight.y / 4;
		return found;
	}

	void LedgeDetection()
	{
		// A ledge top in reach at each hand and at the centre can be grabbed (climbPossible), and climbed over
		// once it is at the hands (climbable).
		climbPossibleL = LedgeTopInReach(-rightWidth / 2, out climbableL);
		climbPossibleR = LedgeTopInReach(rightWidth / 2, out climbableR);
		climbPossible = LedgeTopInReach(Vector3.zero, out climbable);
		if (climbPossible)
		{
			// This is the pivot height at which the hands are level with the ledge top. It has to
			// be read here, because the later casts overwrite hit.
			playerPosY = hit.point.y - upHeight.y;
		}

		// Sideways, the ledge goes on past a hand (left, right) toward a point beside the character (lSide,
		// rSide); a wall at the body's side stops the shimmy, and one beside the head the search for a ledge
		// to hop to.
		left = LedgeTopInReach(-rightWidth * 0.6f, out _);
		// Vector3.zero stands for "no side point", and LeftMovement checks for it.
		lSide = left ? transform.position - rightWidth / 2 : Vector3.zero;
		right = LedgeTopInReach(rightWidth * 0.6f, out _);
		rSide = right ? transform.position + rightWidth / 2 : Vector3.zero;
		stuckToLeft = Physics.Linecast(colliderCenter, colliderCenter - rightWidth * 0.6f, out hit, collisionLayers);
		stuckToRight = Physics.Linecast(colliderCenter, colliderCenter + rightWidth * 0.6f, out hit, collisionLayers);
		leftBlocked = Physics.Linecast(transform.position + upHeight * 1.1f, transform.position + upHeight * 1.1f - rightWidth, out hit, collisionLayers);
		rightBlocked = Physics.Linecast(transform.position + upHeight * 1.1f, transform.position + upHeight * 1.1f + rightWidth, out hit, collisionLayers);

		// A jump off a ledge is only considered while not hanging, pulling up or already in the
		// air from one.
		ledgeJumpPossible = !grabbedOn && !pullingUp && !inAirFromJumpingOffLedge;
	}

	void GrabbingOn()
	{
		// The grab that LedgeGrabbingAxisDetection found: the character takes the grab point at the ledge's
		// hanging height and hangs there.
		if (getOn && !grabbedOn && !pullingUp)
		{
			// The hang height sits onLedgeHeight / 10 above playerPosY; with onLedgeHeight = 1
			// that is 0.1. playerPosXZ already includes one step of movement.
			transform.position = new Vector3(playerPosXZ.x, playerPosY + onLedgeHeight2 / 10, playerPosXZ.z);
			grabbedOn = true;
			// Because grabbedOn is now true, this branch and the script switch run once per grab.
			EnableAndDisableScripts();
		}

		// While hanging or pulling up, only this component moves a Rigidbody.
		if (rigidBody)
		{
			// Zeroing the velocity every step keeps any velocity from building up while the
			// position is set directly.
			rigidBody.useGravity = !grabbedOn && !pullingUp;
			if (grabbedOn || pullingUp)
			{
				rigidBody.velocity = Vector3.zero;
			}
		}

		if (grabbedOn && !switching)
		{
			// Holds the hang height every step, except while switching ledges.
			transform.position = new Vector3(transform.position.x, playerPosY + onLedgeHeight2 / 10, transform.position.z);
		}
	}

	void ClimbingOverLedge()
	{
		// Climbing over, once asked, switches the scripts as a grab does (unless hanging already did), carries
		// the character up until its feet are at the ledge's top, then forward until its back stands on it.
		if (getOnTop && !pullingUp)
		{
			if (!grabbedOn)
			{
				EnableAndDisableScripts();
			}
			// Clearing grabbedOn keeps GrabbingOn from pinning the height while the body is
			// carried up.
			grabbedOn = false;
			pullingUp = true;
		}

		if (pullingUp)
		{
			if (transform.position.y < playerPosY + upHeight.y)
			{
				// Rises a twentieth of the height per step and is then clamped to the target. With
				// a height of 2, that is 0.1 per step, reaching playerPosY + 2 in 20 steps.
				transform.position += upHeight / 20;
				if (transform.position.y > playerPosY + upHeight.y)
				{
					transform.position = new Vector3(transform.position.x, playerPosY + upHeight.y, transform.position.z);
				}
			}
			else if (!Physics.Linecast(colliderBack, colliderBack - midSidePosChange - upHeight * 0.05f, out hit, collisionLayers))
			{
				// Subtracting midSidePosChange drops the back point from the collider's centre
				// height to the feet. The character moves a tenth of its depth forward per step
				// until a line from there reaches 5% of the height below the feet and hits the
				// ledge top.
				transform.position += forwardLength / 10;
			}
			else
			{
				// On the ledge's top the hang is over, and the scripts switched for it are switched back.
				if (scriptsToDisableOnGrab != null)
				{
					// This undoes the grab's switch. Scripts disabled on grab are enabled again,
					// and those enabled on grab are disabled; names that are not found are skipped
					// without a warning here.
					foreach (string scriptToDisableOnGrab in scriptsToDisableOnGrab)
					{
						scriptToDisable = GetComponent(scriptToDisableOnGrab) as MonoBehaviour;
						if (scriptToDisable)
						{
							scriptToDisable.enabled = true;
						}
					}
				}
				if (scriptsToEnableOnGrab != null)
				{
					foreach (string scriptToEnableOnGrab in scriptsToEnableOnGrab)
					{
						scriptToEnable = GetComponent(scriptToEnableOnGrab) as MonoBehaviour;
						if (scriptToEnable)
						{
							scriptToEnable.enabled = false;
						}
					}
				}
				// Clearing every flag ends the climb, so the next request starts from rest.
				getOn = false;
				getOnTop = false;
				pullingUp = false;
				grabbedOn = false;
			}
		}
	}

	void JumpingOffLedge()
	{
		// The jump off that LedgeGrabbingAxisDetection allowed: a hop forward and up off the edge, then a fall
		// under gravity until the character lands or grabs a ledge.
		if (canJumpOffLedge && currentStatesOfVariables.grounded && !inAirFromJumpingOffLedge)
		{
			// The take-off velocity is two depths forward plus one height up; with a depth of 0.6
			// and a height of 2 that is 1.2 forward and 2 up. A Rigidbody receives it once as its
			// velocity, while a CharacterController is moved by it below.
			jumpDir = forwardLength * 2 + upHeight;
			canJumpOffLedge = false;
			inAirFromJumpingOffLedge = true;
			if (rigidBody)
			{
				rigidBody.velocity = jumpDir;
			}
		}
		else if (inAirFromJumpingOffLedge)
		{
			// Landing only counts while falling (jumpDir.y < 0), so the ground under the take-off
			// does not end the jump at once.
			if (grabbedOn || (currentStatesOfVariables.grounded && jumpDir.y < 0))
			{
				inAirFromJumpingOffLedge = false;
				jumpDir = Vector3.zero;
			}
			else
			{
				// Gravity is added every step. The CharacterController moves by the result, and
				// for a Rigidbody jumpDir only tracks when the fall begins.
				jumpDir += Physics.gravity * Time.deltaTime;
				if (characterController && characterController.enabled)
				{
					characterController.Move(jumpDir * Time.deltaTime);
				}
			}
		}
	}

	void LedgeGrabbingAxisDetection()
	{
		// Any raw stick input starts the grab and jump-off checks. No input at all releases
		// axisInUse.
		if (CF2Input.GetAxisRaw("Horizontal") != 0 || CF2Input.GetAxisRaw("Vertical") != 0)
		{
			if (!currentStatesOfVariables.grounded && !turnBack && !back2)
			{
				// With no PlayerController on the object, this check passes.
				if (!GetComponent<PlayerController>() || !GetComponent<PlayerController>().climbableWallInFront)
				{
					// Three lines run down from the hands' next position to a third of the height
					// below the hang spot: one in the centre and one a quarter-width to each side,
					// widened by minDistFromGroundWidth. The mask also includes layer 4. All three
					// must be clear, so a grab needs room below to hang.
					if (!Physics.Linecast(transform.position + posChange1 + upHeight,
					    new Vector3(transform.position.x, playerPosY + onLedgeHeight2 / 10, transform.position.z) + posChange1 - upHeight / 3 + minDistFromGroundHeight2, out hit, collisionLayers | (1 << 4)))

					{
						if (!Physics.Linecast(transform.position + posChange1 + upHeight - rightWidth / 4 - minDistFromGroundWidth2,
						    new Vector3(transform.position.x, playerPosY + onLedgeHeight2 / 10, transform.position.z) + posChange1 - upHeight / 3 + minDistFromGroundHeight2 - rightWidth / 4 - minDistFromGroundWidth2, out hit, collisionLayers | (1 << 4)))

						{
							if (!Physics.Linecast(transform.position + posChange1 + upHeight + rightWidth / 4 + minDistFromGroundWidth2,
							    new Vector3(transform.position.x, playerPosY + onLedgeHeight2 / 10, transform.position.z) + posChange1 - upHeight / 3 + minDistFromGroundHeight2 + rightWidth / 4 + minDistFromGroundWidth2, out hit, collisionLayers | (1 << 4)))
							{
								// A grab is allowed only while not moving upward.
								if (((characterController && characterController.enabled && characterController.velocity.y <= 0)
								      || (rigidBody && !rbPosYIncreasing)))

								{
									if (climbable || climbPossible)
									{
										if (!getOn)
										{
											// The grab point is latched once per grab, as the
											// position plus one step of movement.
											playerPosXZ = transform.position + posChange2;
											getOn = true;
										}
									}
									else if (rigidBody)
									{
										// With no ledge top in reach, a Rigidbody that is already
										// hanging and not switching casts down over the front top
										// surface beside either hand. A hit at either one asks for
										// the grab again.
										if (grabbedOn)
										{
											if (!switching || !ledgeSwitchingDetectors.allowLedgeSwitching)
											{
												if ((Physics.Linecast(transform.position + midSidePosChange + posChange2 + upHeight * 1.2f + forwardLength / 1.25f + upHeight * 1.5f + rightWidth / 2 + frontTopOfLedgeSurfaceDetectorsForward2,
												     transform.position + midSidePosChange + posChange2 + upHeight + forwardLength / 1.75f - upHeight / 2 + rightWidth / 2 + frontTopOfLedgeSurfaceDetectorsForward2, out hit, collisionLayers)
												     || Physics.Linecast(transform.position + midSidePosChange + posChange2 + upHeight * 1.2f + forwardLength / 1.25f + upHeight * 1.5f - rightWidth / 2 + frontTopOfLedgeSurfaceDetectorsForward2,
												                         transform.position + midSidePosChange + posChange2 + upHeight + forwardLength / 1.75f - upHeight / 2 - rightWidth / 2 + frontTopOfLedgeSurfaceDetectorsForward2, out hit, collisionLayers)))
												{
													if (!getOn)
													{
														playerPosXZ = transform.position + posChange2;
														getOn = true;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// Every path that does not end in both clear casts leaves canJumpOffLedge false for
			// this step.
			if (currentStatesOfVariables.grounded && walkingOffLedgeDetectors.allowJumpingOffLedges)
			{
				// The threshold is a percentage. A value of 50 needs a smoothed input magnitude of
				// at least 0.5.
				if (directionVector.magnitude >= walkingOffLedgeDetectors.inputPercentageNeededToJump / 100)
				{
					if (ledgeJumpPossible)
					{
						// A point just ahead and a point further ahead must each show no surface
						// from half the height above the feet down to half below, plus
						// spaceBelowNeededToJump. Both clear means a drop lies ahead.
						if (!Physics.Linecast(transform.position + posChange1 + forwardLength / 3.8f + upHeight * 0.5f + spaceBelowNeededToGrabBackOnForward2,
						    transform.position + posChange1 + forwardLength / 3.8f - upHeight * 0.5f - spaceBelowNeededToJump2 + spaceBelowNeededToGrabBackOnForward2, out hit, collisionLayers))
						{
							if (!Physics.Linecast(transform.position + posChange1 + forwardLength / 1.48f + upHeight * 0.5f + spaceInFrontNeededToGrabBackOn2,
							                      transform.position + posChange1 + forwardLength / 1.48f - upHeight * 0.5f + spaceInFrontNeededToGrabBackOn2 - spaceBelowNeededToJump2, out hit, collisionLayers))
							{
								canJumpOffLedge = true;
							}
							else
							{
								canJumpOffLedge = false;
							}
						}
						else
						{
							canJumpOffLedge = false;
						}
					}
					else
					{
						canJumpOffLedge = false;
					}
				}
				else
				{
					canJumpOffLedge = false;
				}
			}
			else
			{
				canJumpOffLedge = false;
			}

			// axisInUse allows one climb request per push. The automatic ground setting instead
			// lets a grounded, non-hanging character ask on every step.
			if (!axisInUse || (climbingDetectors.automaticallyClimbOverGroundLedgeIfColliding && !grabbedOn && currentStatesOfVariables.grounded && climbingDetectors.allowClimbingOverLedgesIfOnGround))
			{
				// The ledge top must be at the hands at the centre and at both hands.
				if (climbable && climbableL && climbableR)
				{
					if (!turnBack && !back2)
					{
						// Head room runs from the top of the body up to 2.5 heights, plus
						// spaceAboveHeadNeededToClimbUp; layer 4 is included.
						if (!Physics.Linecast(transform.position + posChange2 + upHeight, transform.position + posChange2 + upHeight * 2.5f + spaceAboveHeadNeededToClimbUp2, out hit, collisionLayers | (1 << 4)))
						{
							// From the ground this needs the ground setting. While hanging it
							// needs up input of at least 0.5 and the in-air setting.
							if ((!grabbedOn && climbingDetectors.allowClimbingOverLedgesIfOnGround) || (grabbedOn && CF2Input.GetAxisRaw("Vertical") >= 0.5f && climbingDetectors.allowClimbingOverLedgesIfInAir))
							{
								getOnTop = true;
							}
						}
					}
				}
				axisInUse = true;
			}
		}
		else
		{
			axisInUse = false;
		}

		// This final value is what the next step sees. axisInUse is released only with horizontal
		// input under 0.25 and either the setting on or vertical input under 0.5. Holding up at
		// 0.8 with the setting off keeps it set, so a second climb needs the stick let go.
		if (Mathf.Abs(CF2Input.GetAxis("Horizontal")) < 0.25f)
		{
			if ((climbingDetectors.climbOverLedgesWithoutLettingGoOfJoystickFirst || CF2Input.GetAxis("Vertical") < 0.5))
			{
				axisInUse = false;
			}
			else
			{
				axisInUse = true;
			}
		}
		else
		{
			axisInUse = true;
		}
	}

	void DropOffLedge()
	{
		// inMidAir is only worked out while hanging with rotationState 0. It is true when every
		// short ray from the body, forward and diagonally, finds nothing, meaning there is no wall
		// in front to hang against.
		if (grabbedOn && rotationState == 0)
		{
			if (!Physics.Raycast(transform.position + posChange2 + midSidePosChange * 0.5f, forwardLength / 4, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + posChange2 + (upHeight + midSidePosChange) * 0.5f, forwardLength / 4, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + posChange2 + (upHeight + midSidePosChange) * 1.1f, forwardLength, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + midSidePosChange + posChange2 + upHeight * 1.1f, forwardLength + rightWidth / 2, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + midSidePosChange + posChange2 + upHeight * 1.1f, forwardLength - rightWidth / 2, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + posChange2 + (upHeight + midSidePosChange) * 0.5f, forwardLength / 4 + rightWidth / 2, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + posChange2 + (upHeight + midSidePosChange) * 0.5f, forwardLength / 4 - rightWidth / 2, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + midSidePosChange + posChange2 + upHeight * 1.1f, forwardLength + rightWidth / 2, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + midSidePosChange + posChange2 + upHeight * 1.1f, forwardLength - rightWidth / 2, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + posChange2 + (upHeight + midSidePosChange) * 1.1f, forwardLength, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + posChange2 + (upHeight + midSidePosChange) * 1.1f, forwardLength + rightWidth / 2, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + posChange2 + (upHeight + midSidePosChange) * 1.1f, forwardLength - rightWidth / 2, out hit, 1, collisionLayers)
			    && !Physics.Raycast(transform.position + posChange2 + (upHeight + midSidePosChange) * 0.5f, forwardLength / 4 + rightWidth / 2 + (upHeight + midSidePosChange) * 0.5f, out hit, 0.7f, collisionLayers)
			    && !Physics.Raycast(transform.position + posChange2 + (upHeight + midSidePosChange) * 0.5f, forwardLength / 4 - rightWidth / 2 + (upHeight + midSidePosChange) * 0.5f, out hit, 0.7f, collisionLayers))
			{
				inMidAir = true;
			}
			else
			{
				inMidAir = false;
			}
		}
		else
		{
			inMidAir = false;
		}

		// The character lets go in any of these cases. The first is no ledge in reach anywhere
		// while hanging, not switching, and turned at most 0.1 degrees since lastRot. The second
		// is Jump pressed while hanging or pulling up. The third is inMidAir, or ground close
		// below the hang spot, while not switching.
		if ((!climbPossible && !climbable && !left && !right) &&
		    (grabbedOn && ((!switching && !switchJumping || !ledgeSwitchingDetectors.allowLedgeSwitching) && Quaternion.Angle(lastRot, transform.rotation) <= 0.1f)) ||
		    (CF2Input.GetButtonDown("Jump") && grabbedOn) || (CF2Input.GetButtonDown("Jump") && pullingUp) || ((inMidAir ||
		    (grabbedOn && !turnBack && !back2 && Physics.Linecast(transform.position + posChange1 + upHeight, new Vector3(transform.position.x, playerPosY + onLedgeHeight2 / 10, transform.position.z) + posChange1 - upHeight / 4.01f + minDistFromGroundHeight2, out hit, collisionLayers))) &&
		     (!switching || !ledgeSwitchingDetectors.allowLedgeSwitching)))
		{
			if (scriptsToDisableOnGrab != null)
			{
				foreach (string scriptToDisableOnGrab in scriptsToDisableOnGrab)
				{
					scriptToDisable = GetComponent(scriptToDisableOnGrab) as MonoBehaviour;

					if ((scriptToDisable))
					{
						scriptToDisable.enabled = true;
					}
					else
					{
						// A missing name is flagged unless a switch is already in progress and the
						// character is neither hanging nor pulling up.
						if (!currentlyEnablingAndDisablingScripts || grabbedOn || pullingUp)
						{
							scriptWarning = true;
						}
					}
				}
			}

			if (scriptsToEnableOnGrab != null)
			{
				foreach (string scriptToEnableOnGrab in scriptsToEnableOnGrab)
				{
					scriptToEnable = GetComponent(scriptToEnableOnGrab) as MonoBehaviour;

					if ((scriptToEnable))
					{
						scriptToEnable.enabled = false;
					}
					else
					{
						if (!currentlyEnablingAndDisablingScripts || grabbedOn || pullingUp)
						{
							scriptWarning = true;
						}
					}
				}
			}

			// While this stays set, missing names are not flagged again. ScriptWarning clears it
			// once the character is idle.
			currentlyEnablingAndDisablingScripts = true;

			// The push-back only follows a let-go made against a wall. Resetting the timer opens
			// PushOffLedge's window.
			if (!inMidAir)
			{
				jumpedOffTimer = 0;
				// Stores the push-back as distanceToPushOffOfLedgeAfterLettingGo times the
				// backward direction; PushOffLedge then eases it to zero.
				jumpedOffDirection = -transform.forward * distanceToPushOffOfLedgeAfterLettingGo;
			}

			if (GetComponent<Animator>())
			{
				GetComponent<Animator>().speed = 1;
			}

			// Clearing the flags ends the hang or the climb.
			getOn = false;
			getOnTop = false;
			pullingUp = false;
			grabbedOn = false;
			turnBack = false;
		}
	}

	void PushOffLedge()
	{
		// The timer grows by 0.02 per call whatever the step length, so the window lasts 15 steps.
		// During it the push eases toward zero at 8 times the frame time.
		jumpedOffTimer += 0.02f;

		if (jumpedOffTimer < 0.3f)
		{
			jumpedOffDirection = Vector3.Slerp(jumpedOffDirection, Vector3.zero, 8 * Time.deltaTime);

			if (characterController && characterController.enabled)
			{
				characterController.Move(jumpedOffDirection * Time.deltaTime);
			}
			else if (rigidBody)
			{
				rigidBody.MovePosition(transform.position + jumpedOffDirection * Time.deltaTime);
			}
		}
	}

	void GetLedgeSwitchInfo()
	{
		// rotTimer grows by 0.01 for each step in which the rotation is unchanged. lastRot keeps
		// this step's rotation for the next comparison.
		if (lastRot == transform.rotation)
		{
			rotTimer += 0.01f;
		}
		else
		{
			rotTimer = 0;
		}

		lastRot = transform.rotation;

		// The clear detectors run before the hit-point detectors, each set left then right.
		ActivateLedgeSwitchClearDetectors();
		ActivateLedgeSwitchHitPointDetectors();
	}

	void ActivateLedgeSwitchClearDetectors()
	{
		LedgeSwitchingClearSecondFrontLeft();
		LedgeSwitchingClearFirstFrontLeft();
		LedgeSwitchingClearMiddleLeft();
		LedgeSwitchingClearFirstBackLeft();
		LedgeSwitchingClearSecondBackLeft();

		LedgeSwitchingClearSecondFrontRight();
		LedgeSwitchingClearFirstFrontRight();
		LedgeSwitchingClearMiddleRight();
		LedgeSwitchingClearFirstBackRight();
		LedgeSwitchingClearSecondBackRight();
	}

	void ActivateLedgeSwitchHitPointDetectors()
	{
		LedgeSwitchHitPointsSecondFrontLeft();
		LedgeSwitchHitPointsFirstFrontLeft();
		LedgeSwitchHitPointsMiddleLeft();
		LedgeSwitchHitPointsFirstBackLeft();
		LedgeSwitchHitPointsSecondBackLeft();
		LedgeSwitchHitPointsThirdBackLeft();

		LedgeSwitchHitPointsSecondFrontRight();
		LedgeSwitchHitPointsFirstFrontRight();
		LedgeSwitchHitPointsMiddleRight();
		LedgeSwitchHitPointsFirstBackRight();
		LedgeSwitchHitPointsSecondBackRight();
		LedgeSwitchHitPointsThirdBackRight();
	}

	/// <summary>
	/// This is the grab-time switch: listed scripts to disable are turned off and listed scripts to
	/// enable are turned on, each found by type name. A missing name is flagged only when no switch
	/// is already in progress.
	/// </summary>
	void EnableAndDisableScripts()
	{
		if (scriptsToDisableOnGrab != null)
		{
			foreach (string scriptToDisableOnGrab in scriptsToDisableOnGrab)
			{
				scriptToDisable = GetComponent(scriptToDisableOnGrab) as MonoBehaviour;

				if (scriptToDisable != null)
				{
					scriptToDisable.enabled = false;
				}
				else
				{
					if (!currentlyEnablingAndDisablingScripts)
					{
						scriptWarning = true;
					}
				}
			}
		}

		if (scriptsToEnableOnGrab != null)
		{
			foreach (string scriptToEnableOnGrab in scriptsToEnableOnGrab)
			{
				scriptToEnable = GetComponent(scriptToEnableOnGrab) as MonoBehaviour;

				if (scriptToEnable != null)
				{
					scriptToEnable.enabled = true;
				}
				else
				{
					if (!currentlyEnablingAndDisablingScripts)
					{
						scriptWarning = true;
					}
				}
			}
		}

		currentlyEnablingAndDisablingScripts = true;
	}

	void ScriptWarning()
	{
		// The in-progress flag is cleared only when the character is fully idle: not pulling up,
		// turning back, hanging or jumping off, with no jump velocity left.
		if (!pullingUp && !turnBack && !back2 && !grabbedOn && !inAirFromJumpingOffLedge && jumpDir == Vector3.zero)
		{
			currentlyEnablingAndDisablingScripts = false;
		}

		// Each name is looked up again and every missing one is logged. Clearing the flag
		// afterwards gives one batch of messages per flagging.
		if (scriptWarning)
		{
			if (scriptsToDisableOnGrab != null)
			{
				foreach (string scriptToDisableOnGrab in scriptsToDisableOnGrab)
				{
					scriptToDisable = GetComponent(scriptToDisableOnGrab) as MonoBehaviour;

					if (scriptToDisable == null)
					{
						Debug.Log("<color=red>The script to disable on grab named: </color>\"" + scriptToDisableOnGrab + "\"<color=red> was not found on the player</color>");
					}
				}
			}

			if (scriptsToEnableOnGrab != null)
			{
				foreach (string scriptToEnableOnGrab in scriptsToEnableOnGrab)
				{
					scriptToEnable = GetComponent(scriptToEnableOnGrab) as MonoBehaviour;

					if (scriptToEnable == null)
					{
						Debug.Log("<color=red>The script to enable on grab named: </color>\"" + scriptToEnableOnGrab + "\"<color=red> was not found on the player</color>");
					}
				}
			}

			scriptWarning = false;
		}
	}

	void LeftMovement()
	{
		if (left)
		{
			// A shimmy needs left input, a side point, and no wall at the body's left.
			if (CF2Input.GetAxis("Horizontal") < 0 && lSide != Vector3.zero && !stuckToLeft)
			{
				if (!leftBlocked)
				{
					// A ledge to hop to is only looked for when nothing is beside the head on the
					// left.
					LeftSwitchPointDetecting();
				}

				if (!switching || !ledgeSwitchingDetectors.allowLedgeSwitching)
				{
					// In burst mode the speed eases up to moveSpeed, then down toward 0, then up
					// again, flipping within 0.1 of either end. The easing rate grows with speed.
					// With moveSpeed 2, burstLength 1, speed 0 and a step of 0.02, the rate is 4 ×
					// 1 × 0.02 = 0.08, so the speed becomes 0.16.
					if (movingDetectors.moveInBursts)
					{
						if (startingLeft)
						{
							movementSpeed = Mathf.Lerp(movementSpeed, movingDetectors.moveSpeed, (2 + movingDetectors.moveSpeed) * (movementSpeed / 2 + 1) / movingDetectors.burstLength * Time.deltaTime);

						}
						else
						{
							movementSpeed = Mathf.Lerp(movementSpeed, 0, (2 + movingDetectors.moveSpeed) * (movementSpeed / 2 + 1) / movingDetectors.burstLength * Time.deltaTime);
						}

						if (movingDetectors.moveSpeed - movementSpeed < 0.1f)
						{
							startingLeft = false;
						}
						else if (movementSpeed < 0.1f)
						{
							startingLeft = true;
						}
					}
					else
					{
						movementSpeed = movingDetectors.moveSpeed;
					}

					// Heads from the next position toward the side point at hang height. The speed
					// is scaled by how far the stick is pushed.
					movementVector = (new Vector3(lSide.x, playerPosY + onLedgeHeight2 / 10, lSide.z) - (transform.position + posChange2)).normalized * (movementSpeed * directionVector.magnitude);

					if (characterController && characterController.enabled)
					{
						characterController.Move(movementVector * Time.deltaTime);
					}
					else if (rigidBody)
					{
						rigidBody.MovePosition(transform.position + movementVector * Time.deltaTime);
					}
					// The height is pinned again after the move, so the body stays at the hang
					// height.
					transform.position = new Vector3(transform.position.x, playerPosY + onLedgeHeight2 / 10, transform.position.z);
				}
			}
			else if (rigidBody)
			{
				// A Rigidbody is stopped when there is no horizontal input or a wall is at its
				// left.
				if (CF2Input.GetAxis("Horizontal") == 0 || stuckToLeft)
				{
					rigidBody.velocity = Vector3.zero;
					movementVector = Vector3.zero;
				}
			}

			// Any input that is not leftward resets startingLeft, so the next left shimmy begins
			// with the speed-up phase.
			if (CF2Input.GetAxis("Horizontal") >= 0)
			{
				startingLeft = true;
			}
		}
	}
}
