/*
 * Pushes battle values into serialized UI widgets: numbers for score, drops, defense line,
 * progress and player count, a stage sprite, a progress bar and two side warning arrows. Other
 * code reaches it through the static Instance, which the first instance to wake claims and only
 * that instance clears on destroy. Update refreshes the defense line from DefenseLine.Life every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

// バトルUIの管理
public class BattleUI : MonoBehaviour {
    // 横方向の警告矢印を表示するタイミング
    const float CautionArrowDistance = 7.5f;

	// Fields
	[SerializeField]
	UI2DSpriteNumber score;

	[SerializeField]
	UI2DSprites stage;

	[SerializeField]
	UI2DSpriteNumber dropCount;

	[SerializeField]
	Pad pad;

	[SerializeField]
	UI2DSpriteNumber defenseLine;

	[SerializeField]
	UI2DSprite progressBar;

	[SerializeField]
	UI2DSpriteNumber progressNumber;

	[SerializeField]
	UI2DSpriteNumber playerCount;

	[SerializeField]
	GameObject cautionArrowRight;

	[SerializeField]
	GameObject cautionArrowLeft;

	int mProgressWidth;

	// Properties
	public static BattleUI Instance { get; private set; }

	// MonoBehaviour Methods
	void Awake() {
		if (Instance == null) {
			Instance = this;
		}
		// The full bar width is cached once, so SetProgress scales from the full width rather than
		// from the last shrunken width.
		mProgressWidth = progressBar.width;
	}

	void Update()
	{
		// 仮処理
		SetDefenseLine (DefenseLine.Life);
	}

	void OnDestroy() {
		if (Instance == this) {
			Instance = null;
		}
	}

	// Public Methods
	public void SetScore(int s) {
		score.SetNumber(s);
	}

	public Dictionary<PadKey, int> padKeyPressingFrames() {
		return pad.GetPressingFrames();
	}

	public void SetStage(Stage s) {
		stage.Show(s.Id);
	}

	public void SetDropCount(int v) {
		dropCount.SetNumber(v);
	}

	public void SetDefenseLine(int v) {
		defenseLine.SetNumber(v);
	}

	public void SetProgress(int v) {
		// Integer percentage scaling after clamping to 0..100: width 200 and v = 45 give
		// 200*45/100 = 90. The bar is hidden only when v is exactly 0.
		progressBar.width = mProgressWidth * Mathf.Clamp(v, 0, 100) / 100;
		progressBar.enabled = (v != 0);
		progressNumber.SetNumber(v);
	}
	
	public void SetPlayerCount(int v) {
		playerCount.SetNumber(v);
	}
	
	// Event Handler
	public void OnTapCancelBtn()
	{
        Battle.Instance.RequestQuit();
	}

	public void RefreshCautionArrow(float leftestEnemyPosition, float rightestEnemyPosition){
		// Each arrow shows only while the outermost enemy on its side is more than 7.5 units from
		// the centre.
		cautionArrowLeft.SetActive (leftestEnemyPosition < -CautionArrowDistance);
		cautionArrowRight.SetActive (rightestEnemyPosition > CautionArrowDistance);
	}
}
