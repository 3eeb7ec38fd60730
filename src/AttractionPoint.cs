using UnityEngine;

/// <summary>
/// A point in the room behind a door; once the door opens, it draws the free children to itself.
/// </summary>
public class AttractionPoint : MonoBehaviour {

	[SerializeField]
	private float speed=1f;
	private bool isActive;

	public void Activate(){
		isActive=true;
	}

	void Update(){
		if(isActive){
			foreach(GameObject child in GameObject.FindGameObjectsWithTag("Child")){
				child.transform.position+=(transform.position-child.transform.position)*speed*Time.deltaTime;
			}
		}
	}
}
