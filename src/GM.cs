/*
 * Central game state, reached through the static myGM that is set in Start. It spawns a child
 * every spawnDelay seconds, counts the children and stores the high score in PlayerPrefs. Losing
 * HP marks a health sprite, briefly slows time and shakes the camera. Once HP drops below zero, it
 * fades out and reloads the scene.
 */
using UnityEngine;

public class GM : MonoBehaviour {

	public static GM myGM;

	[SerializeField]
	private float spawnDelay=10;
	[SerializeField]
	private Sprite deadSprite;
	[SerializeField]
	private SpriteRenderer[] healthSprites;
	[SerializeField]
	private Transform spawnPoint;
	[SerializeField]
	private int Hp=2;
	[SerializeField]
	private TextMesh childCountText;
	public GameObject ChildObject;
	public int childCount;
	public int highScore;
	[SerializeField]
	private TextMesh highScoreText;
	[SerializeField]
	private ParticleSystem LovingPaticals;
	public Sprite[] ChildrenSprites;
	[SerializeField]
	private GameObject talkBubble;

	// Use this for initialization
	void Start () {
		myGM=this;
		// The first spawn comes after 4 seconds; the loving particles are switched on at each
		// interval and off again by each spawn.
		InvokeRepeating("SpawnChild",4,spawnDelay);
		InvokeRepeating("StartLovingParticals",0,spawnDelay);
		StartCoroutine(ScreenFader.myScreenFader.HideBlackScreen());
		highScore=PlayerPrefs.GetInt ("HighScore");
		UpdateHighScoreText();
	}

	void UpdateHighScoreText(){
		highScoreText.text=highScore.ToString();
	}

	public void LoseHP(){
		// healthSprites needs Hp+1 entries: with Hp 2, indices 2,1,0 are marked before Hp goes
		// below zero; a loss after that, while the game over waits, changes nothing.
		if(Hp<0){return;}
		healthSprites[Hp].sprite=deadSprite;
		Hp--;
		SlowTime(0.5f,0.2f);
		Shaker.MyShaker.Shake(0.1f,0.1f);
		GetComponent<AudioSource>().Play();
		if(Hp<0){
		   GameOver();}
	}

	public void ShowTalkBubble(float time){
		talkBubble.active=true;
		Invoke("HideTalkBubble",time);
	}

	public void HideTalkBubble(){
		talkBubble.active=false;
	}

	void StartLovingParticals(){
		ParticleSystem.EmissionModule e= LovingPaticals.emission;
		e.rateOverTime=1;

	}

	void StopLovingParticals(){
		ParticleSystem.EmissionModule e= LovingPaticals.emission;
		e.rateOverTime=0;
	}

	public void GameOver(){
		StartCoroutine(ScreenFader.myScreenFader.ShowBlackScreen());
		transform.Find("LoseSound").GetComponent<AudioSource>().Play();
		Invoke("ReloadLevel",3f);
	}

	void ReloadLevel(){
		// Door.doors is static and outlives the scene, so it is emptied before the reload.
		Door.doors=new System.Collections.Generic.List<Door>();
		Application.LoadLevel(Application.loadedLevel);
	}


	public void SpawnChild(){
		childCount++;
		childCountText.text=childCount.ToString();
		Instantiate(ChildObject,spawnPoint.position,Quaternion.identity);
		Door.UpdateDoors();
		StopLovingParticals();
		if(childCount>highScore){
			highScore=childCount;
			PlayerPrefs.SetInt("HighScore",childCount);
			UpdateHighScoreText();
		}

	
	}

	public void SlowTime(float time,float factor){
		Time.timeScale=factor;
		// Keeps physics steps matched to scaled time: a factor of 0.2 gives a fixed step of 0.004.
		Time.fixedDeltaTime = Time.timeScale * 0.02F;
		// Invoke runs on scaled time, so SlowTime(0.5f, 0.2f) lasts about 2.5 real seconds.
		Invoke ("ResetTime",time);
	}

	public void ResetTime(){
		Time.timeScale=1;
		Time.fixedDeltaTime = Time.timeScale * 0.02F;
	}

}
