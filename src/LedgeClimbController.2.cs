using UnityEngine;
using ControlFreak2;

public partial class LedgeClimbController : MonoBehaviour {
	//Variables in the inspector
	public MovingDetectors movingDetectors;

	/// <summary>
	/// Scans the left-side detectors for a ledge to jump to. Once a switch point is set, switching
	/// becomes true and this is skipped until it is cleared. When allowLedgeSwitching is off the
	/// guard never blocks, so detection still runs.
	/// </summary>
	void LeftSwitchPointDetecting () {		
		if(!switching || !ledgeSwitchingDetectors.allowLedgeSwitching) {
			if(grabbedOn && !turnBack && !back2) {
				// Both the stick's horizontal axis and the overall input magnitude must pass the
				// same threshold. For example, inputPercentageNeededToSwitch = 60 needs an axis of
				// -0.6 or lower and a directionVector magnitude of at least 0.6.
				if(CF2Input.GetAxis("Horizontal") <= -(ledgeSwitchingDetectors.inputPercentageNeededToSwitch / 100) && directionVector.magnitude >= ledgeSwitchingDetectors.inputPercentageNeededToSwitch / 100) {
					//If every layer's hit and clear variables hold up, then the ledge hit points for the second forward (or next layer up for the 2nd and 3rd layers of detectors), or the first detector from the far while going back, will be calculated if there are no surface detector hits
					if(l1SecondForwardHit == true && l1SecondForwardClear == true && l1FirstForwardHit == false && l1MiddleHit == false && l1FirstBackHit == false && l1SecondBackHit == false && l1ThirdBackHit == false && l1FirstForwardSurfaceDetectorsHit == false && l1MiddleSurfaceDetectorsHit == false && l1FirstBackSurfaceDetectorsHit == false && l1SecondBackSurfaceDetectorsHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						// The target is lifted by a tenth of onLedgeHeight2, matching the height
						// the player holds while shimmying (see line 176). For example,
						// onLedgeHeight2 = 5 puts it 0.5 above the hit point.
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1SecondForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						//Calculate and set the midSwitchPoint so it stays halfway between the player and the ledge hit point, plus adds height or removes it depending on the distance and switchJumpHeight/switchJumpSpeed variables
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						// Setting this stops further detection and makes RightMovement's shimmy
						// step stand aside while the switch is in progress.
						switching = true;
					}
					
					else if(l1FirstForwardHit == true && l1FirstForwardSurfaceDetectorsHit == true && l1FirstForwardClear == true && l1MiddleHit == false && l1FirstBackHit == false && l1SecondBackHit == false && l1ThirdBackHit == false && l1MiddleSurfaceDetectorsHit == false && l1FirstBackSurfaceDetectorsHit == false && l1SecondBackSurfaceDetectorsHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1FirstForwardHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}
					
					else if(l1MiddleHit == true && l1MiddleSurfaceDetectorsHit == true && l1MiddleClear == true && l1FirstBackHit == false && l1SecondBackHit == false && l1ThirdBackHit == false && l1FirstBackSurfaceDetectorsHit == false && l1SecondBackSurfaceDetectorsHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1MiddleHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(l1FirstBackHit == true && l1FirstBackSurfaceDetectorsHit == true && l1FirstBackClear == true && l1SecondBackHit == false && l1ThirdBackHit == false && l1SecondBackSurfaceDetectorsHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1FirstBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(l1SecondBackHit == true && l1SecondBackSurfaceDetectorsHit == true && l1SecondBackClear == true && l1ThirdBackHit == false && l1ThirdBackSurfaceDetectorsHit == false) {
						ledgeSwitchPoint = new Vector3(0, onLedgeHeight2 / 10, 0) + l1SecondBackHitPoint;
						currentLedgeSwitchPoint = ledgeSwitchPoint;
						switchPointDist = Vector3.Distance(transform.position, ledgeSwitchPoint);
						midSwitchPoint = (transform.position + ledgeSwitchPoint) / 2 + upHeight * (ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6);
						switching = true;
					}

					else if(l2SecondForwardHit == true && l2SecondForwardClear == true && l2FirstForwardHit == false && l2MiddleHit == false && l2FirstBackHit == false && l2SecondBackHit == false && l2ThirdBackHit == false && l2FirstForwardSurfaceDetectorsHit == false && l2MiddleSurfaceDetectorsHit == false && l2FirstBackSurfaceDetectorsHit == false && l2SecondBackSurfaceDetectorsHit == false && l2ThirdBackSurfaceDetectorsHit == false) {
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
	/// Shimmies the player toward rSide while right-side input is held, unless a ledge switch takes
	/// over.
	/// </summary>
	void RightMovement () {
		if(right) {
			//If the player is pushing right, has a right side to move to and isn't stuck, then movement is allowed (otherwise the rigidbody's velocity is reset)
			if((CF2Input.GetAxis("Horizontal") > 0 && rSide != Vector3.zero) && !stuckToRight) {
				if(!rightBlocked) {
					// This runs before the switching check below, so a switch point found this
					// frame already cancels this frame's shimmy step.
					RightSwitchPointDetecting ();
				}
				
				// With ledge switching disabled, the shimmy runs even while switching is true.
				if(!switching || !ledgeSwitchingDetectors.allowLedgeSwitching) {
					//The player will either instantly move, or the movementSpeed will be lerped between 0 and the moveSpeed to simulate the player starting movement and then stopping - Starting with slow, then speeding up in the middle, then slowing down again at the end. 
					if(movingDetectors.moveInBursts) {
						if(startingRight) {
							// The lerp rate grows with the current speed and shrinks with
							// burstLength, so a burst starts slowly and then quickens. For
							// example, moveSpeed = 2, movementSpeed = 0 and burstLength = 4 give a
							// rate of (2 + 2) * (0 / 2 + 1) / 4 = 1 per second.
							movementSpeed = Mathf.Lerp(movementSpeed, movingDetectors.moveSpeed, (2 + movingDetectors.moveSpeed) * (movementSpeed / 2 + 1) / movingDetectors.burstLength * Time.deltaTime);
						} else {
							// The wind-down uses the same rate formula, so it eases out as the
							// speed falls.
							movementSpeed = Mathf.Lerp(movementSpeed, 0, (2 + movingDetectors.moveSpeed) * (movementSpeed / 2 + 1) / movingDetectors.burstLength * Time.deltaTime);
						}
						//Flips startingRight once the movementSpeed gets close to the moveSpeed or close to 0
						if(movingDetectors.moveSpeed - movementSpeed < 0.1f) {
							startingRight = false;
						} else if(movementSpeed < 0.1f) {
							startingRight = true;
						}
					} else {
						movementSpeed = movingDetectors.moveSpeed;
					}
					//Calculates the player's movement vector and multiplies it by the movement speed and directionVector magnitude. Also adds some height to simulate climbing up until the y position reaches the onLedgeHeight - remember that posChange2 is the last movement vector.
					movementVector = (new Vector3(rSide.x, playerPosY + onLedgeHeight2 / 10, rSide.z) - transform.position + posChange2).normalized * (movementSpeed * directionVector.magnitude);
					//Moves and stuff
					if(characterController && characterController.enabled) {
						// The CharacterController is preferred when present and enabled; the
						// rigidbody is only used otherwise.
						characterController.Move(movementVector * Time.deltaTime);
					} else if(rigidBody) {
						rigidBody.MovePosition(transform.position + movementVector * Time.deltaTime);
					}
					// The y position is forced back to the ledge height after every move, so any
					// vertical part of movementVector never lasts past this frame.
					transform.position = new Vector3(transform.position.x, playerPosY + onLedgeHeight2 / 10, transform.position.z);
				}
			} else if(rigidBody) {
				// Velocity is only cleared when the input is released or the player is stuck.
				// Holding right with no rSide leaves the rigidbody's velocity as it was.
				if(CF2Input.GetAxis("Horizontal") == 0 || stuckToRight) {
					rigidBody.velocity = Vector3.zero;
					movementVector = Vector3.zero;
				}
			}

			//Sets startingRight to true if the player isn't pushing ledge movement buttons - this bool is used for the movingDetectors.moveInBursts
			if(CF2Input.GetAxis("Horizontal") <= 0) {
				// Releasing or reversing the input resets the burst cycle, so the next press
				// starts with the speed-up phase.
				startingRight = true;
			}
		}
	}
}
