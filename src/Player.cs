using UnityEngine;

public class Player : MonoBehaviour
{
	[SerializeField]
	private float speed = 4f;
	[HideInInspector]
	public int id;
	[HideInInspector]
	public bool isMine;
	private UserWeapon mWeapon;
	private bool mIsRightHand;
	private float mTimeCount;
	private PlayerState mSentState;

	public float FeverTime { get; set; }

	public int ID()
	{
		return id;
	}

	private void Start()
	{
		mWeapon = new UserWeapon(this);
		mWeapon.Weapon = GetComponentInChildren<Weapon>();
	}

	// This client's player moves with the pad and fires; a remote player's avatar only follows ModifyPlayerState.
	private void Update()
	{
		FeverTime = Mathf.Max(0f, FeverTime - Time.deltaTime);
		if (!isMine) {
			return;
		}
		var frames = BattleUI.Instance.padKeyPressingFrames();
		float direction = (frames[PadKey.Right] > 0 ? 1f : 0f) - (frames[PadKey.Left] > 0 ? 1f : 0f);
		rigidbody.velocity = new Vector3(direction * speed, 0f, 0f);
		// Fires each frame it can, alternating hands with each attack.
		mTimeCount += Time.deltaTime;
		mWeapon.Update(Time.deltaTime);
		int remain = mWeapon.RemainAttackCount;
		mWeapon.TryAttack(1f, transform.position, mTimeCount, mIsRightHand, rigidbody.velocity.x);
		if (mWeapon.RemainAttackCount != remain) {
			mIsRightHand = !mIsRightHand;
		}
		// Tells the others where it is when its state has changed.
		PlayerState state = new PlayerState();
		state.Refresh(this);
		if (!state.Equals(mSentState)) {
			mSentState = state;
			PhotonManager.Instance.serveRPC(SyncCommand.MoveUnit, id, transform.position, rigidbody.velocity);
		}
	}
}
