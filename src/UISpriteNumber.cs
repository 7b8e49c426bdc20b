/*
 * Shows number with a fixed row of sprites, using ten atlas sprite names, with a prefix added
 * while disabled. It can also tween the number toward a target. Update redraws whenever number
 * differs from the last value drawn, so assigning the public field is enough. Names are gathered
 * in Start, and SetNumber does nothing before that.
 */
using System;
using QuailLib;
using UnityEngine;

public class UISpriteNumber : MonoBehaviour
{
	public UISprite[] sprites;
	[SerializeField, HideInInspector]
	private UIAtlas mAtlas;
	[SerializeField, HideInInspector]
	private string mSpriteName0;
	[SerializeField, HideInInspector]
	private string mSpriteName1;
	[SerializeField, HideInInspector]
	private string mSpriteName2;
	[SerializeField, HideInInspector]
	private string mSpriteName3;
	[SerializeField, HideInInspector]
	private string mSpriteName4;
	[SerializeField, HideInInspector]
	private string mSpriteName5;
	[SerializeField, HideInInspector]
	private string mSpriteName6;
	[SerializeField, HideInInspector]
	private string mSpriteName7;
	[SerializeField, HideInInspector]
	private string mSpriteName8;
	[SerializeField, HideInInspector]
	private string mSpriteName9;
	public int number = 0;
	private int mPrevNumber;
	private string[] mSpriteNames;
	public string disablePrefix;
	public bool pixelSnap = true;
	private int mToValue;
	private float mToDeltaValue;
	private float mToTime;
	private Action mOnFinishedToValue;
	private bool mSkipTween;
	private bool mIsDisable;
	
	public bool IsDisable{
		get{
			return mIsDisable;
		}set{
			// Changing the disabled state redraws at once so the prefix is applied or removed.
			if(value != mIsDisable){
				mIsDisable = value;
				SetNumber();
			}
		}
	}

	private void Start(){
		foreach(var sprite in sprites){
			sprite.atlas = mAtlas;
		}
		mSpriteNames = new string[]{
			mSpriteName0,
			mSpriteName1,
			mSpriteName2,
			mSpriteName3,
			mSpriteName4,
			mSpriteName5,
			mSpriteName6,
			mSpriteName7,
			mSpriteName8,
			mSpriteName9,
		};
		SetNumber();
	}

	private void Update(){
		if(mToTime > 0) {
			// SkipTween lands on the target in the next Update, and the finish callback still
			// runs.
			if(mSkipTween){
				number = mToValue;
				mToTime = 0;
				mSkipTween = false;
			}else{
				float delta = Time.deltaTime;
				// Linear tween: target minus rate times remaining time. Going from 0 to 100 over 2
				// s gives a rate of 50, and after 0.5 s, 1.5 s remain, so 25 is shown.
				number = Mathf.FloorToInt(mToValue - mToDeltaValue * (mToTime - delta));
				mToTime -= delta;
			}

			if(mToTime <= 0) {
				number = mToValue;
				SetNumber();
				if(mOnFinishedToValue != null){
					mOnFinishedToValue();
					mOnFinishedToValue = null;
				}
				return;
			}
		}
		
		if(number != mPrevNumber) {
			SetNumber();
		}
	}

	private void SetNumber(){
		int value = number;
		// Negative values show as 0. Digits beyond the number of sprites are dropped: 1234 with 3
		// sprites shows 234.
		if(value < 0){
			value = 0;
		}
		for(int i = 0; i < sprites.Length; ++i){
			// Returns before Start has filled the names, leaving mPrevNumber unchanged so Update
			// tries again.
			if(mSpriteNames == null || mSpriteNames.Length <= value % 10){
				return;
			}
			sprites[sprites.Length- i -1].spriteName = mSpriteNames[value % 10];
			if(mIsDisable){
				sprites[sprites.Length- i -1].spriteName  = disablePrefix+sprites[sprites.Length- i -1].spriteName;
			}
			if(pixelSnap){
				sprites[sprites.Length- i -1].MakePixelPerfect();
			}
			value /= 10;
		}
		mPrevNumber = number;
	}

	public void TweenNumberTo(int toValue, float time, Action callback = null){
		mToValue = toValue;
		mToTime = time;
		mOnFinishedToValue = callback;
		// The difference is integer and the division is float. A time of 0 is not guarded against
		// here.
		mToDeltaValue = (mToValue - number) / mToTime;
	}
	
	public void SkipTween(){
		mSkipTween = true;
	}
}
