/*
 * A button that plays animator states on press, click and drag-out. A static switch turns off
 * these reactions, and the base handlers too, for every instance at once. Awake sets the hover,
 * pressed and disabled tints to white so colour gives no feedback, and keeps the animator off
 * until Start.
 */
using UnityEngine;

public class UIButtonAnimation : UIButton
{
	[SerializeField]
	private string pressAnimation;
	[SerializeField]
	private string clickAnimation;
	private static bool mIsEnableAll = true;

	public static void EnableAll(){
		mIsEnableAll = true;
	}

	public static void DisableAll(){
		mIsEnableAll = false;	
	}
	
	public Animator animator {
		get { return this.GetComponent<Animator>(); }
	}
	
	protected override void OnPress (bool isPressed)
	{
		if(!mIsEnableAll){
			return;
		}
		// Only null skips the animation. An empty name is still passed to Play.
		if (isPressed && this.enabled && pressAnimation != null) {
			animator.Play(pressAnimation);
		}
		base.OnPress(isPressed);
	}
	
	protected override void OnClick ()
	{
		if(!mIsEnableAll){
			return;
		}
		if (this.enabled && clickAnimation != null) {
			animator.Play(clickAnimation);
		}
		base.OnClick();
	}
	
	protected override void OnDragOut ()
	{
		if(!mIsEnableAll){
			return;
		}
		// Dragging out plays the click animation as well.
		if (this.enabled && clickAnimation != null) {
			animator.Play(clickAnimation);
		}
		base.OnDragOut();
	}

	protected void Awake ()
	{
		animator.enabled = false;

		// no control color
		hover = Color.white;
		pressed = Color.white;
		disabledColor = Color.white;
	}

	protected void Start() {
		animator.enabled = true;
	}
}
