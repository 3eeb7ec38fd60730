/*
 * Loops the SpriteRenderer through frames, showing each for frameDelay seconds and wrapping to the
 * first after the last, from Awake while play stays true.
 */
using UnityEngine;
using System.Collections;

public class SpriteAnimation : MonoBehaviour {

	[SerializeField]
	private Sprite[] frames;
	[SerializeField]
	private float frameDelay=.1f;//sec

	bool play=true;
   SpriteRenderer myRend;
	// Use this for initialization
	void Awake () {
	 myRend=GetComponent<SpriteRenderer>();
	 StartCoroutine(DoAnim());
	}
	
	IEnumerator DoAnim(){
		int i=0;
		while(play){
          myRend.sprite=frames[i];
		  i++;
		  if(i>frames.Length-1){i=0;}
		  yield return new WaitForSeconds(frameDelay);
			}
		}
	}
