/*
 * Title screen: a click fades to black and loads the next scene in build order two seconds later.
 */
using UnityEngine;

public class StartScene : MonoBehaviour {



	void Start () {
		Screen.fullScreen=true;
	}


	void Update () {
		if(Input.GetMouseButtonDown(0)){
			StartCoroutine(ScreenFader.myScreenFader.ShowBlackScreen());
			Invoke("StartGame",2);
		}
	}

	void StartGame(){
		Application.LoadLevel(Application.loadedLevel+1);
	}
}
