using UnityEngine;

public class blopShadowController : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Follows the parent's position and faces straight down, turned to match the parent's
		// forward.
		transform.position = transform.parent.position;
		transform.rotation = Quaternion.LookRotation (-Vector3.up, transform.parent.forward);
	}
}
