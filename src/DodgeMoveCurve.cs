/*
 * Exposes an array of animation curves set in the inspector; it has no logic of its own.
 */
using UnityEngine;

public class DodgeMoveCurve : MonoBehaviour {

    public AnimationCurve[] curves;
}
