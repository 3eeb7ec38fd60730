using UnityEngine;
using System.Collections;

/// <summary>
/// The player's hand: a press on a child hangs it on the spring joint, and it follows the mouse
/// until it is let go, into the open box it is let go over.
/// </summary>
public class CatchKid : MonoBehaviour {

	public static CatchKid kidCatcher;
	public SpringJoint2D springJoint;

	void Awake(){
		kidCatcher=this;
		springJoint=GetComponent<SpringJoint2D>();
	}

	void Update(){
		if(Input.GetMouseButtonDown(0) && springJoint.connectedBody==null){
			foreach(Collider2D hit in Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition))){
				if(hit.gameObject.tag=="Child"){
					springJoint.connectedBody=hit.GetComponent<Rigidbody2D>();
					StartCoroutine(DragObject());
					return;
				}
			}
		}
	}

	public IEnumerator DragObject(){
		GameObject child=springJoint.connectedBody.gameObject;
		while(Input.GetMouseButton(0)){
			transform.position=Camera.main.ScreenToWorldPoint(Input.mousePosition);
			yield return null;
		}
		springJoint.connectedBody=null;
		foreach(Collider2D hit in Physics2D.OverlapPointAll(child.transform.position)){
			DangerousBlock box=hit.GetComponent<DangerousBlock>();
			if(box!=null && box.canStoreChild && box.isOpen && !box.filledWithChiled){
				box.InsertChild(child);
				child.active=false;
				yield break;
			}
		}
	}
}
