using UnityEngine;

[System.Serializable]
public class MovingPlatforms {
	public string movingPlatformTag = "MovingPlatform";
}

/// <summary>
/// Carries the character along with moving platforms. While it stands on, or hangs from, a collider tagged
/// movingPlatforms.movingPlatformTag, the character is a child of a holder object (emptyObject) under that
/// platform, and oldParent is the parent it had before. Once it stands on something else, the old parent
/// comes back and the holder is destroyed; in the air nothing changes. PlayerController rides the same way.
/// </summary>
public class MovingPlatformController_Standalone : MonoBehaviour {
	public MovingPlatforms movingPlatforms = new MovingPlatforms();
	public GameObject emptyObject;
	public GameObject oldParent;

	protected virtual void FixedUpdate () {
		RaycastHit hit;
		Bounds bounds = GetComponent<Collider>().bounds;
		bool hanging = GetComponent<LedgeClimbController>() && GetComponent<LedgeClimbController>().grabbedOn;

		// While hanging, the wall right in front is what holds the character; otherwise what is under its feet
		if((hanging && WallInFront(out hit)) || (!hanging && Physics.Raycast(bounds.center, -transform.up, out hit, bounds.extents.y + 0.1f, ~(1 << gameObject.layer)))) {
			if(hit.transform.tag == movingPlatforms.movingPlatformTag) {
				if(!emptyObject || emptyObject.transform.parent != hit.transform) {
					LeavePlatform();
					emptyObject = new GameObject("Moving platform holder");
					emptyObject.transform.parent = hit.transform;
					oldParent = transform.parent ? transform.parent.gameObject : null;
					transform.parent = emptyObject.transform;
				}
			} else if(!hanging) {
				LeavePlatform();
			}
		}
	}

	// A wall right in front of the character
	protected bool WallInFront (out RaycastHit hit) {
		Bounds bounds = GetComponent<Collider>().bounds;
		return Physics.Raycast(bounds.center, transform.forward, out hit, bounds.extents.z + 0.25f, ~(1 << gameObject.layer));
	}

	void LeavePlatform () {
		if(emptyObject) {
			transform.parent = oldParent ? oldParent.transform : null;
			Destroy(emptyObject);
		}
	}
}
