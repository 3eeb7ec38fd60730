/*
 * Pulses the object's uniform scale between 1 - amp and 1 + amp along sin(timer * freq), advancing
 * timer each frame.
 */
using UnityEngine;

public class WobaWoba : MonoBehaviour {

	[SerializeField]
	private float i;
	[SerializeField]
	private float timer;
	[SerializeField]
	private float freq=3f;
	[SerializeField]
	private float amp=.3f;
	
	void Update () {
		if(gameObject.active){
		timer+=Time.deltaTime;
		transform.localScale=Vector3.one*Mathf.Sin(timer*freq)*amp+Vector3.one;}
	}
}
