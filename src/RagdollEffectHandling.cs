using UnityEngine;

public class RagdollEffectHandling : MonoBehaviour {

	// true hands the mechanic's body to physics: the animation stops and the bones' rigidbodies stop
	// being kinematic. false undoes both.
	public void RagdollEffect(bool ragdoll){
		GetComponent<Animation>().enabled=!ragdoll;
		foreach(Rigidbody body in GetComponentsInChildren<Rigidbody>()){
			body.isKinematic=!ragdoll;
		}
	}
}
