/*
 * Makes a star twinkle by firing the shine trigger 2.5 to 6 seconds after enabling, then every 5
 * to 10 seconds.
 */
using UnityEngine;
using System.Collections;

public class SpaceStar : MonoBehaviour {

	private Animator _animator;

	void Start(){
		_animator = GetComponent<Animator> ();
	}
	void OnEnable () {
		StartCoroutine (ShineStar (UnityEngine.Random.Range (2.5f, 6f)));
	}

	IEnumerator ShineStar(float seconds){
		yield return new WaitForSeconds (seconds);
		_animator.SetTrigger ("shine");
		StartCoroutine (ShineStar (UnityEngine.Random.Range (5f, 10f)));
	}
}
