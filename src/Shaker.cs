/*
 * Shakes the main camera: Shake starts a jitter repeating every 0.01 s and schedules StopShake,
 * which snaps the camera back to (0,0,-10).
 */
using UnityEngine;

public class Shaker : MonoBehaviour {


	float shakeMul=1f;
	float shakeDccFac=0.9f;
	float ShakeAmt=0;
	public static Shaker MyShaker;

	void Awake(){
		MyShaker=GetComponent<Shaker>();
	}

	public void Shake(float amt,float time){
		ShakeAmt=amt;
		shakeMul=1;
		InvokeRepeating("BeginShake",0, .01f);
		Invoke("StopShake",time);
	}

	void BeginShake(){
		if(ShakeAmt>0){
			Vector3 camPos=Camera.main.transform.position;
			// Offset lies in [-ShakeAmt, ShakeAmt) and is scaled by shakeMul, which falls by 0.9
			// each tick, to about 0.35 after ten ticks.
			float offsetX=Random.value*ShakeAmt*2-ShakeAmt;
			float offsetY=Random.value*ShakeAmt*2-ShakeAmt;
			camPos.x+=offsetX*shakeMul;
			camPos.y+=offsetY*shakeMul;
			Camera.main.transform.position=camPos;
			shakeMul*=shakeDccFac;
		}
	}

	void StopShake(){
		CancelInvoke("BeginShake");
		Camera.main.transform.localPosition=new Vector3(0,0,-10f);
	}
}
