/*
 * While this component is enabled, input is blocked by turning off every enabled collider under
 * the object. On disable it turns back on only the colliders it switched off. DisableUI and
 * EnableUI add or destroy the component to drive that. The camera overloads turn all four input
 * kinds on or off together.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDisable : MonoBehaviour
{
	private List<Collider> mColliders = new List<Collider>();

	private void OnEnable(){
		Collider[] colliders = this.GetComponentsInChildren<Collider>();
		foreach(var collider in colliders){
			// Colliders that were already off are not recorded, so they stay off when input comes
			// back.
			if(collider.enabled){
				collider.enabled = false;
				mColliders.Add(collider);
			}
		}
	}

	private void OnDisable(){
		foreach(var collider in mColliders){
			// Skips colliders destroyed while input was off.
			if(collider != null){
				collider.enabled = true;
			}
		}
		mColliders.Clear();
	}

	public static bool IsDisable(GameObject gameObject){
		return gameObject.GetComponent<UIDisable>() != null;
	} 

	public static void EnableUI(GameObject gameObject){
		if(IsDisable(gameObject)){
			// DestroyImmediate fires OnDisable right away, so the colliders come back before this
			// returns.
			GameObject.DestroyImmediate(gameObject.GetComponent<UIDisable>());
		}
	}

	public static void DisableUI(GameObject gameObject){
		if(IsDisable(gameObject) == false){
			gameObject.AddComponent<UIDisable>();
		}
	}
	
	public static void DisableUI(UICamera uiCamera){
		uiCamera.useMouse = false;
		uiCamera.useTouch = false;
		uiCamera.useKeyboard = false;
		uiCamera.useController = false;
	}

	public static void EnableUI(UICamera uiCamera){
		uiCamera.useMouse = true;
		uiCamera.useTouch = true;
		uiCamera.useKeyboard = true;
		uiCamera.useController = true;
	}
}
