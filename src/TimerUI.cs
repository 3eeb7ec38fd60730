using UnityEngine;

public class TimerUI : MonoBehaviour {

	[Range(0,1)]
	public float progress;
	[SerializeField]
	private Sprite[] progressSprites; 
	SpriteRenderer rend;


	// Use this for initialization
	void Awake () {
		rend=GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// Subtracting 0.001 keeps progress 1 from indexing past the end; progress 0 gives -0.001,
		// which truncates to index 0.
		rend.sprite=progressSprites[(int) ((progress-0.001)*progressSprites.Length)];
	}
}
