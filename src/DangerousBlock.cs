/*
 * Holds a captured child in a block that counts down. When the count runs out, a dangerous block
 * costs the player a life and a safe block hands the child back. InsertChild hides the child,
 * restarts and shows the TimerUI countdown and closes the lid. Update runs the timer, and at zero
 * it calls KillChild. Clicks toggle the lid or release the child to CatchKid.kidCatcher, and
 * UpdateSprit and the particle rates follow isOpen and filledWithChiled.
 */
using UnityEngine;
using System.Collections;

public class DangerousBlock : MonoBehaviour {

	public bool canStoreChild=true;
	public bool isDangerous=true;
	public bool filledWithChiled;
	public GameObject myChiled;

	[SerializeField]
	private bool alwaysOpen;
	[SerializeField]
	private float killingDelay=3f;
	[SerializeField]
	private AudioClip openSFX;
	[SerializeField]
	private AudioClip closeSFX;
	private float killingTimer;
	private TimerUI myTimeUi;
	public bool isOpen;
	[SerializeField]
	private Sprite closeSprite;
	[SerializeField]
	private Sprite openSprite;
	[SerializeField]
	private Sprite openWithChiledSprite;
	[SerializeField]
	private AudioClip useSound;
	[SerializeField]
	private ParticleSystem activateWhenOpen;
	[SerializeField]
	private ParticleSystem activateWhenChildIsIn;
	[SerializeField]
	private int activateWhenChildIsInRate=2;

	/// <summary>
	/// Seconds left at which the Danger mark appears; with the default killingDelay of 3 the
	/// countdown already starts below this, so the mark shows throughout.
	/// </summary>
	private  float DangerMarkShowSecBeforeKill=4f;
	/// <summary>
	/// Shared by both particle systems, so it is re-read from the intended system before every rate
	/// change; writing rateOverTime through this struct changes that system.
	/// </summary>
	private ParticleSystem.EmissionModule emission;

	// Use this for initialization
	void Start () {
		if(canStoreChild){
		killingTimer=killingDelay;
		// Needs a child object named Timer with a TimerUI whenever canStoreChild is set.
		myTimeUi=transform.Find("Timer").GetComponent<TimerUI>();
		}

		if(alwaysOpen){
			isOpen=true;
		}

		gameObject.AddComponent<AudioSource>();
		gameObject.GetComponent<AudioSource>().minDistance=500;

		if(activateWhenOpen!=null){
		    emission=activateWhenOpen.emission;
			emission.rateOverTime=0;
		}

		if(activateWhenChildIsIn!=null){
			emission=activateWhenChildIsIn.emission;
			emission.rateOverTime=0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(canStoreChild){
		killingTimer-=Time.deltaTime;
		// Fills the TimerUI from 0 to 1: with a delay of 3 and 1.5 s left, progress is 0.5.
		myTimeUi.progress=1f-killingTimer/killingDelay;
				if(isDangerous){
					if(killingTimer<DangerMarkShowSecBeforeKill){
						myTimeUi.transform.Find("Danger").gameObject.active=true;
					}else{
						myTimeUi.transform.Find("Danger").gameObject.active=false;
					}
				}
		// Expiry with no child only restarts the timer and hides the countdown.
		if(killingTimer<0){
			if(myChiled!=null){
				KillChild();
			}
			ResetTimer();
		}
		}
	}

	void KillChild(){
		if(isDangerous){
		filledWithChiled=false;
		myChiled=null;
		UpdateSprit();
			if(activateWhenChildIsIn!=null){
				emission=activateWhenChildIsIn.emission;
				emission.rateOverTime=0;
			}
		GM.myGM.LoseHP();
		}else{
			ReleaseChiled();
		}
	}

	void ResetTimer(){
		killingTimer=killingDelay;
		myTimeUi.gameObject.active=false;
	}

	public void InsertChild(GameObject child){
		if(canStoreChild){
		StartCoroutine(Wobble(0.2f));
		ResetTimer();
		myTimeUi.gameObject.active=true;
		// The child is hidden rather than destroyed; ReleaseChiled turns its SpriteRenderer back
		// on.
		child.GetComponent<Renderer>().enabled=false;
		filledWithChiled=true;
		if(!alwaysOpen)
		isOpen=false;
		if(activateWhenOpen!=null && !isOpen){
			emission=activateWhenOpen.emission;
			emission.rateOverTime=0;
		}
		UpdateSprit();
		myChiled=child;
			if(!isDangerous){
				GetComponent<AudioSource>().clip=useSound;
				GetComponent<AudioSource>().Play();
			}

			if(activateWhenChildIsIn!=null){
				emission=activateWhenChildIsIn.emission;
				emission.rateOverTime=activateWhenChildIsInRate;
			}
			GetComponent<AudioSource>().clip=useSound;
			GetComponent<AudioSource>().Play();
		}
	}

	IEnumerator Wobble(float amt){
		// Steps i = 0, 8, ..., 96, thirteen frames, so the scale rises along half a sine to about
		// 1+amt and falls back; amt 0.2 peaks near 1.2.
		for(int i=0;i<100;i+=8){
			transform.localScale=Vector3.one*amt*Mathf.Sin(i/(100/Mathf.PI))+Vector3.one;
			yield return null;
		}
		transform.localScale=Vector3.one;
	}


	void OnMouseDown(){
		// Only an open, full, dangerous block releases on click; otherwise a block that is not
		// alwaysOpen toggles its lid.
		if(filledWithChiled && isOpen && isDangerous){
			ReleaseChiled();
		}
		else if(!alwaysOpen){
			ToggelwOpenClose();
			StartCoroutine(Wobble(0.1f));
		}
		UpdateSprit();
	}

	void ToggelwOpenClose(){
		if(openSFX!=null && closeSFX!=null){
			if(isOpen){
				GetComponent<AudioSource>().clip=closeSFX;
				GetComponent<AudioSource>().Play();
				isOpen=!isOpen;
			}else{
				GetComponent<AudioSource>().clip=openSFX;
				GetComponent<AudioSource>().Play();
				isOpen=!isOpen;
			}
		}else{
			isOpen=!isOpen;
		}

		if(activateWhenOpen!=null){
			emission=activateWhenOpen.emission;
			if(isOpen){
				emission.rateOverTime=10;
			}else{
				emission.rateOverTime=0;
			}
	  }
	}

	void ReleaseChiled(){
		ResetTimer();
		myChiled.GetComponent<SpriteRenderer>().enabled=true;
		myChiled.active=true;
		// Attaches the child's Rigidbody2D to the catcher's spring joint and starts its DragObject
		// coroutine.
		CatchKid.kidCatcher.springJoint.connectedBody=myChiled.GetComponent<Rigidbody2D>();
		CatchKid.kidCatcher.StartCoroutine(CatchKid.kidCatcher.DragObject());

		if(activateWhenChildIsIn!=null){
			emission=activateWhenChildIsIn.emission;
			emission.rateOverTime=0;
		}


		StartCoroutine(Wobble(0.15f));
		myChiled=null;
		filledWithChiled=false;
		UpdateSprit();
	}


	public void UpdateSprit(){
		if(!isOpen){
			GetComponent<SpriteRenderer>().sprite=closeSprite;
		}else if(filledWithChiled){
			GetComponent<SpriteRenderer>().sprite=openWithChiledSprite;
		}else {
			GetComponent<SpriteRenderer>().sprite=openSprite;
		}

	}


}
