/*
 * While the object's renderer is visible, a left mouse press that hits no 2D collider runs the
 * onClick delegates and sends OnClick to this object.
 */
using UnityEngine;
using System.Collections.Generic;
using QuailLib;

public class UIWholeButton : MonoBehaviour {

	public List<EventDelegate> onClick = new List<EventDelegate>();
	private bool isActive = false;

	private void OnBecameVisible(){
		print("OnBecameVisible");
		isActive = true;
	}
	private void OnBecameInvisible(){
		print("OnBecameInvisible");
		isActive = false;
	}
	private void Update(){
		if(isActive){
			if(Input.GetMouseButtonDown(0)){
				var worldPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Any 2D collider under the pointer counts as a hit, so this acts only on presses
				// over empty space.
				var collider = Physics2D.OverlapPoint(worldPos);
				if(collider == null){
					EventDelegate.Execute(onClick);
					SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
