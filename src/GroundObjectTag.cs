/*
 * Empty marker component; Monster adds it to a brick once the brick's grow-in animation ends.
 */
using UnityEngine;

public class GroundObjectTag : MonoBehaviour {
	
}
