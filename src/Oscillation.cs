/*
 * Bobs the object up and down around its starting local position. Every stepDelay seconds it moves
 * to basePos + up * sin(i*freq) * amp, and startLoc offsets the phase; a freq of 0 leaves it
 * still.
 */
using UnityEngine;
using System.Collections;

public class Oscillation : MonoBehaviour {

	[SerializeField]
	private float amp=1;
	[SerializeField]
	private float freq;
	[SerializeField]
	private float stepDelay=0.05f;
	[SerializeField]
	int startLoc; 

  Vector3 basePos;
  bool keepOscillating=true;


	// Use this for initialization
	void Start () {
	  basePos=transform.localPosition;
	  StartCoroutine(Oscillate());
	}

	IEnumerator Oscillate(){
		int i=startLoc;
		while(keepOscillating){
		i++;
		transform.localPosition=basePos+Vector3.up*Mathf.Sin(i*freq)*amp;
		yield return new WaitForSeconds(stepDelay);
		}
	}

}
