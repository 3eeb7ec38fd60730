using UnityEngine;
using System.Collections;

/// <summary>
/// Black sprite over the whole screen, faded out when a level starts and in before it is left.
/// </summary>
public class ScreenFader : MonoBehaviour {

	public static ScreenFader myScreenFader;

	[SerializeField]
	private float fadeTime=1f;

	void Awake(){
		myScreenFader=this;
	}

	public IEnumerator HideBlackScreen(){
		return Fade(1,0);
	}

	public IEnumerator ShowBlackScreen(){
		return Fade(0,1);
	}

	IEnumerator Fade(float from,float to){
		SpriteRenderer rend=GetComponent<SpriteRenderer>();
		for(float t=0;t<fadeTime;t+=Time.deltaTime){
			rend.color=new Color(0,0,0,from+(to-from)*t/fadeTime);
			yield return null;
		}
		rend.color=new Color(0,0,0,to);
	}
}
