/*
 * Opens doors once enough children have spawned. Each door adds itself to a static list on Awake,
 * and GM calls UpdateDoors after every spawn. A door whose threshold is met shows the talk bubble
 * and opens 3 seconds later, switching its attraction points on.
 */
using UnityEngine;
using System.Collections.Generic;

public class Door : MonoBehaviour {
	public static List<Door> doors = new List<Door>();
	
	[SerializeField]
	private Sprite openSprite;
	private bool isOpen;
	[SerializeField]
	private AttractionPoint[] activatePointsOnOpen;
	[SerializeField]
	private int openAtChildCount=2;
	

	public static void UpdateDoors(){
		for(int a=0;a<doors.Count;a++){
			doors[a].UpdateDoor();
		}
	}

	void Awake () {
		doors.Add(this);
	}


	public void UpdateDoor(){
		if(GM.myGM.childCount>=openAtChildCount && !isOpen){

			Invoke("OpenDoor",3f);
			GM.myGM.ShowTalkBubble(3);
		}
	}

	void OpenDoor(){
		if(!isOpen){GetComponent<AudioSource>().Play();}
		ActivateAllAtractionPointsInRoom();
		GetComponent<Collider2D>().enabled=false;
		GetComponent<SpriteRenderer>().sprite=openSprite;
		isOpen=true;
	}

	void ActivateAllAtractionPointsInRoom(){
			for(int a=0;a<activatePointsOnOpen.Length;a++){
				activatePointsOnOpen[a].Activate();
			}
	}
}
