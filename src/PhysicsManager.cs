/*
 * Wraps Unity physics queries in a singleton: plain rays, rays and sphere casts limited to the
 * "ground" layer, and screen-point rays from the main camera. Each method reports whether
 * something was hit and passes the hit details out through hit.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Declarations;

class PhysicsManager : CyvaNor.Pattern.Singleton<PhysicsManager> {
	RaycastHit hitInfo;

	//------------------------------------------------------------
    public PhysicsManager() {
    }

	//------------------------------------------------------------
	public void Initialize() {
	}

	//------------------------------------------------------------
	public void Terminate() {
	}

	//------------------------------------------------------------
	public bool Raycast(Ray ray, out RaycastHit hit) {
		 // No distance or mask is given, so the ray is unlimited in length and tests Unity's
		 // default raycast layers.
		 if (Physics.Raycast (ray, out hit)) {
			return true;
		}
		else 
			return false;
	}
	//------------------------------------------------------------
	public bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) {
		Ray ray = new Ray(origin, direction);

		if (Raycast(ray, out hit)) {
			return true;
		}

		return false;
	}

	//------------------------------------------------------------
	public bool RaycastOntoGround(Vector3 origin, Vector3 direction, out RaycastHit hit) {
		// NameToLayer gives the layer index, and shifting 1 by it makes a one-bit mask; if
		// "ground" were layer 8, the mask would be 256.
		int layerMask = 1 << LayerMask.NameToLayer("ground") ;
		Ray ray = new Ray(origin, direction);

		if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {
			return true;
		}

		return false;
	}

	//------------------------------------------------------------
	public bool SphereCastOntoGround(Vector3 origin, Vector3 direction, float radius,  float distance, out RaycastHit hit) {
		int layerMask = 1 << LayerMask.NameToLayer("ground");

		Ray ray = new Ray(origin, direction);

		// Unlike the ray methods, this sweep stops at the given distance instead of running to
		// infinity.
		if (Physics.SphereCast (ray, radius, out hit, distance, layerMask)) {
			return true;
		}

		return false;
	}

	//------------------------------------------------------------
	public bool ScreenRaycastOntoGround(Vector3 pos, out RaycastHit hit) {
		// This mask selects rather than excludes: the ray hits only "ground" and
		// "creature_monster" layers. Adding works like OR because the two bits differ.
		int layerMask = (1 << LayerMask.NameToLayer("ground")) + (1 << LayerMask.NameToLayer("creature_monster")) ;

		// pos is in screen pixels, and Camera.main requires a camera tagged MainCamera.
		Ray ray = Camera.main.ScreenPointToRay(pos);

		if (Physics.Raycast (ray, out hit, Mathf.Infinity,  layerMask)) {
			return true;
		}
	
		return false;
	}
};
