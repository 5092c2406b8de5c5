/*
 * Moves a grabbed character from one ledge to another along an arc, lets go of a ledge while the
 * character is parented to a moving platform, and finds the collider reference points that the
 * release checks use. SwitchingLedges lerps the transform toward currentLedgeSwitchPoint, raises
 * that target's y until the character passes midSwitchPoint, then lowers it, and clears switching
 * on arrival. DetachingFromMovingPlatform calls GetColliderBounds first, copies emptyObject and
 * oldParent from a sibling controller, and may unparent, release the grab, or both.
 * platformParentLastUpdate stays true between a parented call and the next unparented one, which
 * clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class LedgeClimbController : MonoBehaviour {

	/// <summary>
	/// Each call moves a fixed fraction of the remaining distance on every axis: t =
	/// switchJumpSpeed / switchPointDist * 3 * deltaTime, so speed 2, distance 4 and deltaTime 0.02
	/// give t = 0.03.
	/// </summary>
	void SwitchingLedges(){
		if(switching && ledgeSwitchingDetectors.allowLedgeSwitching && grabbedOn){
			movementSpeed = 0;
			// Holds the vertical position just under the destination, by a tenth of upHeight.y.
			playerPosY = ledgeSwitchPoint.y - upHeight.y * 0.1f;

			// Horizontal distances to the midpoint decide when the arc turns, and they scale how
			// much the target's height changes each call.
			var middistX = Mathf.Abs(transform.position.x - midSwitchPoint.x);
			var middistZ = Mathf.Abs(transform.position.z - midSwitchPoint.z);

			transform.position = new Vector3 (Mathf.Lerp (transform.position.x, currentLedgeSwitchPoint.x, ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 * Time.deltaTime), Mathf.Lerp (transform.position.y, currentLedgeSwitchPoint.y, ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 * Time.deltaTime), Mathf.Lerp (transform.position.z, currentLedgeSwitchPoint.z, ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 * Time.deltaTime));

			// Being within 0.3 on both x and z counts as reaching the middle; after that the arc
			// descends.
			if(middistX < 0.3f && middistZ < 0.3f){
				atMidPoint = true;
			}

			if(!switchJumping && !atMidPoint){
				// The repeated product (switchJumpHeight / 5) * (switchJumpSpeed / switchPointDist
				// * 3 / 6) is the arc step; height 1, speed 2 and distance 4 give 0.2 * 0.25 =
				// 0.05. Its sign picks the direction: a non-negative step starts the jump when the
				// target is level with or above the destination, and a negative step when it is
				// level with or below.
				if((((ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6)) >= 0 && currentLedgeSwitchPoint.y >= ledgeSwitchPoint.y) || (((ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6)) < 0 && currentLedgeSwitchPoint.y <= ledgeSwitchPoint.y)){
					switchJumping = true;
				}
			}

			if(switchJumping){
				// Ends the jump once the target and the character have come back past the
				// destination height, snapping y onto it so the arc cannot overshoot.
				if((((ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6)) >= 0 && currentLedgeSwitchPoint.y <= ledgeSwitchPoint.y && transform.position.y <= ledgeSwitchPoint.y) || (((ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6)) < 0 && currentLedgeSwitchPoint.y >= ledgeSwitchPoint.y && transform.position.y >= ledgeSwitchPoint.y)){
					currentLedgeSwitchPoint.y = ledgeSwitchPoint.y;
					transform.position = new Vector3 (transform.position.x, ledgeSwitchPoint.y, transform.position.z);
					switchJumping = false;
				}

				if(!atMidPoint){
					// Before the midpoint the target climbs by step times the mean x/z distance;
					// with step 0.05 and distances 1 and 1 it rises 0.05 this call, and less as
					// the midpoint nears.
					currentLedgeSwitchPoint.y += ((ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6) * (middistX + middistZ)/2);
				}else{
					currentLedgeSwitchPoint.y -= ((ledgeSwitchingDetectors.switchJumpHeight / 5) * (ledgeSwitchingDetectors.switchJumpSpeed / switchPointDist * 3 / 6) * (middistX + middistZ)/2);
				}
			}else{
				// Without a jump the target stays exactly at ledge height.
				currentLedgeSwitchPoint.y = ledgeSwitchPoint.y;
			}

			// Arrival within 0.3 units ends the switch and zeroes the ledgeSpeed animator
			// parameter.
			if(Vector3.Distance(transform.position, ledgeSwitchPoint) < 0.3f){
				atMidPoint = false;

				if(animator != null){
					animator.SetFloat("ledgeSpeed", 0);
				}

				switching = false;
			}
		}else{
			// Any call without an active, permitted switch while grabbed clears all three flags,
			// so an interrupted switch restarts from scratch.
			atMidPoint = false;
			switchJumping = false;
			switching = false;
		}
	}

	void DetachingFromMovingPlatform(){
		GetColliderBounds();
		// A PlayerController is preferred over MovingPlatformController_Standalone; with neither
		// present the previous emptyObject and oldParent are kept.
		if(GetComponent<PlayerController>()){
			if(GetComponent<PlayerController>().emptyObject != null){
				emptyObject = GetComponent<PlayerController>().emptyObject;
			}else{
				emptyObject = null;
			}
			if(GetComponent<PlayerController>().oldParent != null){
				oldParent = GetComponent<PlayerController>().oldParent;
			}else{
				oldParent = null;
			}
		}else if(GetComponent<MovingPlatformController_Standalone>()){
			if(GetComponent<MovingPlatformController_Standalone>().emptyObject != null){
				emptyObject = GetComponent<MovingPlatformController_Standalone>().emptyObject;
			}else{
				emptyObject = null;
			}
			if(GetComponent<MovingPlatformController_Standalone>().oldParent != null){
				oldParent = GetComponent<MovingPlatformController_Standalone>().oldParent;
			}else{
				oldParent = null;
			}
		}

		if(GetComponent<PlayerController>() || GetComponent<MovingPlatformController_Standalone>()){
			// Only acts while the character is a child of the emptyObject.
			if((emptyObject != null && transform.parent == emptyObject.transform)){
				//don't detach from the moving platform if we're climbing onto it
				if((grabbedOn || turnBack || back2 || pullingUp) && ((Physics.Linecast(transform.position + posChange2 + upHeight / 2 + forwardLength/1.52f + upHeight * 0.9f + (ledgeDetectorHeight2 * (0.65f - topOfLedgeSurfaceDetectorHeight2*0.59f) + ledgeDetectorForward2 * (0.65f - topOfLedgeSurfaceDetectorHeight2 * 0.59f) + rodHoldingLedgeDetectorHeight2 + rodHoldingLedgeDetectorForward2 + transform.forward * (topOfLedgeSurfaceDetectorHeight2 * length2)*0.14f + transform.up * ((topOfLedgeSurfaceDetectorHeight2 * height2))), transform.position + posChange2 + upHeight * 0.8f + forwardLength/1.75f + (ledgeDetectorHeight2 + ledgeDetectorForward2 + rodHoldingLedgeDetectorHeight2 + rodHoldingLedgeDetectorForward2), out hit, collisionLayers)&& hit.transform.tag != GetComponent<MovingPlatformController_Standalone>().movingPlatforms.movingPlatformTag) || Physics.Linecast(transform.position + posChange2 + (upHeight) * 2.2f  + forwardLength/1.75f + maxSurfaceLevelHeight2, transform.position + posChange2 + upHeight * 0.8f + forwardLength/1.75f, out hit, collisionLayers) && hit.transform.tag != GetComponent<MovingPlatformController_Standalone>().movingPlatforms.movingPlatformTag) || switching){
					// Unparents during a switch, or while hanging, turning or pulling up when
					// either linecast above the ledge hits a collider not tagged as a moving
					// platform.
					transform.parent = null;

					// Right after clearing the parent this test passes, so the emptyObject is
					// destroyed and the previous parent, if any, is restored.
					if(transform.parent != emptyObject.transform){
						transform.parent = null;
						Destroy(emptyObject);
						
						if(oldParent != null){
							transform.parent = oldParent.transform;
						}else{
							transform.parent = null;
						}
					}
				}

				// Records that this call found the character on a platform; the early return below
				// keeps it true for the next call.
				platformParentLastUpdate = true;

				if (platformParentLastUpdate && !switching && grabbedOn)
				{
					// Releases when no climbable or climbPossible flag is set, or when any of nine
					// linecasts hits; they run from collider center height levels, bottom to top
					// in quarter steps, to a point a third of a unit behind the collider's back.
					if ((!climbable && !climbableL && !climbableR && !climbPossible && !climbPossibleL && !climbPossibleR) || (
						Physics.Linecast(new Vector3(colliderCenter.x, colliderBottom.y, colliderCenter.z), new Vector3(colliderBack.x, colliderBottom.y, colliderBack.z) - transform.forward / 3, out hit, collisionLayers)
						|| Physics.Linecast(new Vector3(colliderCenter.x, (colliderBottom.y * 3 + colliderCenter.y) / 4, colliderCenter.z), new Vector3(colliderBack.x, (colliderBottom.y * 3 + colliderBack.y) / 4, colliderBack.z) - transform.forward / 3, out hit, collisionLayers)
						|| Physics.Linecast(new Vector3(colliderCenter.x, (colliderBottom.y + colliderCenter.y) / 2, colliderCenter.z), new Vector3(colliderBack.x, (colliderBottom.y + colliderBack.y) / 2, colliderBack.z) - transform.forward / 3, out hit, collisionLayers)
						|| Physics.Linecast(new Vector3(colliderCenter.x, (colliderBottom.y + colliderCenter.y * 3) / 4, colliderCenter.z), new Vector3(colliderBack.x, (colliderBottom.y + colliderBack.y * 3) / 4, colliderBack.z) - transform.forward / 3, out hit, collisionLayers)
						|| Physics.Linecast(new Vector3(colliderCenter.x, colliderCenter.y, colliderCenter.z), new Vector3(colliderBack.x, colliderBack.y, colliderBack.z) - transform.forward / 3, out hit, collisionLayers)
						|| Physics.Linecast(new Vector3(colliderCenter.x, (colliderTop.y + colliderCenter.y * 3) / 4, colliderCenter.z), new Vector3(colliderBack.x, (colliderTop.y + colliderBack.y * 3) / 4, colliderBack.z) - transform.forward / 3, out hit, collisionLayers)
						|| Physics.Linecast(new Vector3(colliderCenter.x, (colliderTop.y + colliderCenter.y) / 2, colliderCenter.z), new Vector3(colliderBack.x, (colliderTop.y + colliderBack.y) / 2, colliderBack.z) - transform.forward / 3, out hit, collisionLayers)
						|| Physics.Linecast(new Vector3(colliderCenter.x, (colliderTop.y * 3 + colliderCenter.y) / 4, colliderCenter.z), new Vector3(colliderBack.x, (colliderTop.y * 3 + colliderBack.y) / 4, colliderBack.z) - transform.forward / 3, out hit, collisionLayers)
						|| Physics.Linecast(new Vector3(colliderCenter.x, colliderTop.y, colliderCenter.z), new Vector3(colliderBack.x, colliderTop.y, colliderBack.z) - transform.forward / 3, out hit, collisionLayers)))
					{
						// Release sequence: the lists are applied in reverse, enabling
						// scriptsToDisableOnGrab and disabling scriptsToEnableOnGrab. A name with
						// no matching component sets scriptWarning only when no toggling is in
						// progress or the character is turning back.
						movementSpeed = 0;

						if(scriptsToDisableOnGrab != null){
							foreach(string scriptToDisableOnGrab in scriptsToDisableOnGrab){
								scriptToDisable = GetComponent(scriptToDisableOnGrab) as MonoBehaviour;
								if(scriptToDisable != null){
									scriptToDisable.enabled = true;
								}else{
									if(!currentlyEnablingAndDisablingScripts || turnBack){
										scriptWarning = true;
									}
								}
							}
						}

						if(scriptsToEnableOnGrab != null){
							foreach(string scriptToEnableOnGrab in scriptsToEnableOnGrab){
								scriptToEnable = GetComponent(scriptToEnableOnGrab) as MonoBehaviour;
								if(scriptToEnable != null){
									scriptToEnable.enabled = false;
								}else{
									if(!currentlyEnablingAndDisablingScripts || turnBack){
										scriptWarning = true;
									}
								}
							}
						}

						// Marks the toggle as done so the same missing names do not raise
						// scriptWarning again.
						currentlyEnablingAndDisablingScripts = true;

						jumpedOffTimer = 0;
						// Restarts the let-go timer and pushes the character away from the ledge,
						// opposite its facing, by the configured distance.
						jumpedOffDirection = -transform.forward * distanceToPushOffOfLedgeAfterLettingGo;

						if (GetComponent<Animator>())
						{
							// Restores normal animation playback speed.
							GetComponent<Animator>().speed = 1;
						}
						getOn = false;
						getOnTop = false;
						pullingUp = false;
						grabbedOn = false;
						turnBack = false;

						// Same unparent, destroy and restore order as above, run after the grab
						// flags are cleared.
						transform.parent = null;
						
						if(transform.parent != emptyObject.transform){
							transform.parent = null;
							Destroy(emptyObject);
							
							if(oldParent != null){
								transform.parent = oldParent.transform;
							}else{
								transform.parent = null;
							}
						}
					}
				}
				// Returning here skips the clearing of platformParentLastUpdate at the end.
				return;
			}
		}

		// Runs on the first unparented call after a parented one: if the character is still
		// grabbed with no climbable flags, it lets go without any reparenting.
		if (platformParentLastUpdate && !switching && grabbedOn && !climbable && !climbableL && !climbableR && !climbPossible && !climbPossibleL && !climbPossibleR)
		{
				movementSpeed = 0;
				
				if(scriptsToDisableOnGrab != null){
					foreach(string scriptToDisableOnGrab in scriptsToDisableOnGrab){
						scriptToDisable = GetComponent(scriptToDisableOnGrab) as MonoBehaviour;
						if(scriptToDisable != null){
							scriptToDisable.enabled = true;
						}else{
							if(!currentlyEnablingAndDisablingScripts || turnBack){
								scriptWarning = true;
							}
						}
					}
				}
				
				if(scriptsToEnableOnGrab != null){
					foreach(string scriptToEnableOnGrab in scriptsToEnableOnGrab){
						scriptToEnable = GetComponent(scriptToEnableOnGrab) as MonoBehaviour;
						if(scriptToEnable != null){
							scriptToEnable.enabled = false;
						}else{
							if(!currentlyEnablingAndDisablingScripts || turnBack){
								scriptWarning = true;
							}
						}
					}
				}
				
				currentlyEnablingAndDisablingScripts = true;
				
				jumpedOffTimer = 0;
				jumpedOffDirection = -transform.forward * distanceToPushOffOfLedgeAfterLettingGo;
				
				if(GetComponent<Animator>())
				{
					GetComponent<Animator>().speed = 1;
				}
				getOn = false;
				getOnTop = false;
				pullingUp = false;
				grabbedOn = false;
				turnBack = false;
		}
		// Cleared so the fallback release above fires only once after leaving a platform.
		platformParentLastUpdate = false;
	}

	/// <summary>
	/// Fills colliderCenter, colliderBack, colliderBottom and colliderTop in world space along the
	/// transform's axes. For a height-2 controller centered at y 1 and standing upright, bottom is
	/// y 0 and top y 2. Radius, height and size are read unscaled from the component. With neither
	/// an enabled controller nor a rigidbody nothing is updated; a rigidbody with no capsule,
	/// sphere or box keeps the old back, bottom and top values.
	/// </summary>
	void GetColliderBounds()
    {
		if(characterController && characterController.enabled){
			colliderCenter = characterController.bounds.center;
			colliderBack = characterController.bounds.center - characterController.radius * transform.forward;
        	colliderBottom = characterController.bounds.center - characterController.height * 0.5f * transform.up;
        	colliderTop = characterController.bounds.center + characterController.height * 0.5f * transform.up;
		}else if(rigidBody){
            colliderCenter = GetComponent<Collider>().bounds.center;
            if (GetComponent<CapsuleCollider>())
            {
                colliderBack = GetComponent<Collider>().bounds.center - GetComponent<CapsuleCollider>().radius * transform.forward;
                colliderBottom = GetComponent<Collider>().bounds.center - GetComponent<CapsuleCollider>().height * 0.5f * transform.up;
                colliderTop = GetComponent<Collider>().bounds.center + GetComponent<CapsuleCollider>().height * 0.5f * transform.up;
            }
            else if (GetComponent<SphereCollider>())
            {
                colliderBack = GetComponent<Collider>().bounds.center - GetComponent<SphereCollider>().radius * transform.forward;
                colliderBottom = GetComponent<Collider>().bounds.center - GetComponent<SphereCollider>().radius * transform.up;
                colliderTop = GetComponent<Collider>().bounds.center + GetComponent<SphereCollider>().radius * transform.up;
            }
            else if (GetComponent<BoxCollider>())
            {
                // A box's back is half its z size behind the center, and its bottom and top are
                // half its y size away.
                colliderBack = GetComponent<Collider>().bounds.center - GetComponent<BoxCollider>().size.z * 0.5f * transform.forward;
                colliderBottom = GetComponent<Collider>().bounds.center - GetComponent<BoxCollider>().size.y * 0.5f * transform.up;
                colliderTop = GetComponent<Collider>().bounds.center + GetComponent<BoxCollider>().size.y * 0.5f * transform.up;
            }
        }
	}
}
