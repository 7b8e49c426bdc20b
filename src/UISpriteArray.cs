/*
 * Marks each sprite as active or inactive by giving it one of two atlas sprite names, following
 * the actives flags.
 */
using System.Collections.Generic;
using QuailLib;
using UnityEngine;

public class UISpriteArray : MonoBehaviour
{
	public UISprite[] sprites;
	[SerializeField, HideInInspector]
	private UIAtlas mAtlas;
	[SerializeField, HideInInspector]
	private string mActiveSpriteName;
	[HideInInspector, SerializeField]
	private string mInactiveSpriteName;
	[SerializeField]
	private List<bool> actives;

	private void Start(){
		foreach(var sprite in sprites){
			sprite.atlas = mAtlas;
		}
		UpdateData();
	}

	private void OnValidate(){
		UpdateData();
	}
	private void UpdateData(){
		if(actives == null){
			return;
		}
		// actives indexes sprites, so sprites needs at least actives.Count entries.
		for(int i = 0; i < actives.Count; ++i){
			if(actives[i]){
				sprites[i].spriteName = mActiveSpriteName;
			}else{
				sprites[i].spriteName = mInactiveSpriteName;
			}
		}
	}

	public void SetActive(int idx, bool isActive){
		actives[idx] = isActive;
		UpdateData();
	}

	/// <summary>
	/// Bit i sets flag i: the value 5 with three flags gives true, false, true.
	/// </summary>
	public void SetActive(int bitNumber){
		for(int i = 0; i < actives.Count; ++i){
			int bit = 1 << i;
			actives[i] = (bitNumber & bit) == bit;
		}
		UpdateData();
	}
}
