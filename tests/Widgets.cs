/*
 * Tests UI widgets against the fake engine. Each test starts from a reset engine with a UI-layer
 * camera whose orthographic size is half the screen height, so one world unit is one screen pixel.
 * Widget places a 100 by 100 collider at the origin. Mouse sets the pointer and button and steps
 * one frame, and Drag presses at each x offset from (568, 320) and releases at the last. Parallel
 * runs are turned off for the assembly because every test shares the static engine, Input and
 * Screen state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleScene;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Widgets {
	UICamera uiCamera;

	public Widgets() {
		Engine.Reset();
		// Layer 5 is the layer the test widgets use too.
		var camera = new GameObject { layer = 5 };
		camera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
		uiCamera = camera.AddComponent<UICamera>();
	}

	// A 100 px widget with a collider on the UI layer, in the middle of the screen.
	static GameObject Widget() {
		var widget = new GameObject { layer = 5 };
		widget.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		return widget;
	}

	static void Mouse(float x, float y, bool down) {
		Input.mousePosition = new Vector3(x, y);
		Input.SetMouseButton(down);
		Engine.Step();
	}

	static void Drag(params float[] xs) {
		// Presses at every offset in turn, then releases at the final one.
		foreach (var x in xs) Mouse(568 + x, 320, true);
		Mouse(568 + xs.Last(), 320, false);
	}

	static GameObject Inactive() { var go = new GameObject(); go.SetActive(false); return go; }
	static string Names(IEnumerable<UISprite> sprites) => string.Join(" ", sprites.Select(s => s.spriteName));
	static UISprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new GameObject().AddComponent<UISprite>()).ToArray();

	[Fact]
	public void ArrowButtonFollowsPressAndDrag() {
		var arrow = Widget().AddComponent<ArrowButton>();
		Mouse(568, 320, true);
		// A press over the widget sets pressed.
		var seen = arrow.pressed + " ";
		// Moving to x 800 while held leaves the 100 px box and clears pressed.
		Mouse(800, 320, true);
		seen += arrow.pressed;
		Drag(0, 10);
		// The drag ends with a release, so pressed is false again.
		Assert.Equal("True False False", seen + " " + arrow.pressed);
	}

	[Fact]
	public void ButtonAnimationPlaysUnlessDisabledForAll() {
		var widget = Widget();
		var animator = widget.AddComponent<Animator>();
		var button = widget.AddComponent<UIButtonAnimation>();
		Set(button, "pressAnimation", "Press");
		Set(button, "clickAnimation", "Click");
		int clicks = 0;
		button.onClick.Add(new EventDelegate(() => clicks++));
		// The animator stays disabled until the first press enables it and plays Press.
		var seen = animator.enabled + "";
		string State() => " " + animator.GetCurrentAnimatorStateInfo(0).IsName("Click") + clicks;
		Mouse(568, 320, true);
		seen += animator.enabled + " " + animator.GetCurrentAnimatorStateInfo(0).IsName("Press");
		animator.Play("Idle");
		// Releasing 200 px away still plays Click but counts no click.
		Drag(200);
		seen += State();
		// DisableAll stops both the Click animation and the click itself ("False0"). EnableAll
		// brings back both ("True1").
		UIButtonAnimation.DisableAll();
		animator.Play("Idle");
		Drag(0);
		seen += State();
		UIButtonAnimation.EnableAll();
		Drag(0);
		Assert.Equal("FalseTrue True True0 False0 True1", seen + State());
	}

	[Fact]
	public void DisableUIStopsCollidersAndCamera() {
		var arrow = Widget().AddComponent<ArrowButton>();
		var root = new GameObject();
		arrow.transform.parent = root.transform;
		var other = root.AddComponent<BoxCollider>();
		var pressed = new List<bool>();
		Action press = () => { Mouse(568, 320, true); pressed.Add(arrow.pressed); Mouse(568, 320, false); };
		UIDisable.DisableUI(root);
		press();
		root.SetActive(false);
		// The extra collider is turned off while the root is inactive. EnableUI later must not
		// turn it back on, as the last assertion checks.
		other.enabled = false;
		root.SetActive(true);
		UIDisable.EnableUI(root);
		press();
		UIDisable.DisableUI(uiCamera);
		press();
		UIDisable.EnableUI(uiCamera);
		press();
		// Presses fail while the root or the camera is disabled through UIDisable and work again
		// after each EnableUI.
		Assert.Equal(new[] { false, true, false, true }, pressed);
		Assert.False(other.enabled);
	}

	[Fact]
	public void SpriteArraySetsActiveAndInactiveNames() {
		var array = new GameObject().AddComponent<UISpriteArray>();
		array.sprites = Sprites(3);
		Set(array, "mActiveSpriteName", "on");
		Set(array, "mInactiveSpriteName", "off");
		Set(array, "actives", new List<bool> { false, false, false });
		Engine.Step();
		array.SetActive(1, true);
		Assert.Equal("off on off", Names(array.sprites));
		// 5 is 101 in binary, so slots 0 and 2 turn on.
		array.SetActive(5);
		Assert.Equal("on off on", Names(array.sprites));
	}

	[Fact]
	public void SpriteNumberShowsDigitsAndTweens() {
		var number = new GameObject().AddComponent<UISpriteNumber>();
		number.sprites = Sprites(3);
		for (int i = 0; i < 10; i++) Set(number, "mSpriteName" + i, "n" + i);
		number.disablePrefix = "d_";
		number.number = 1204;
		Engine.Step();
		number.IsDisable = true;
		// With three sprites, 1204 shows only its last three digits, each with the disable prefix.
		Assert.Equal("d_n2 d_n0 d_n4", Names(number.sprites));
		int finished = 0;
		number.TweenNumberTo(1304, 1f, () => finished++);
		Engine.Step(25);
		// Halfway through the one-second tween the number is between 1240 and 1270. It then ends
		// at 1304 and calls back once.
		Assert.InRange(number.number, 1240, 1270);
		Engine.Step(30);
		Assert.Equal((1304, 1), (number.number, finished));
		number.TweenNumberTo(0, 5f, () => finished++);
		// Skipping jumps straight to 0 and still runs the callback.
		number.SkipTween();
		Engine.Step(2);
		Assert.Equal((0, 2), (number.number, finished));
	}

	static UI2DSpriteNumber SpriteNumber(string flag, int value) {
		// Fields are set while inactive so the number is built only after activation, with 25 by
		// 50 sprites, six digits, a size of 50 and a default value of 7.
		var go = Inactive();
		go.AddComponent<UI2DSprite>();
		var number = go.AddComponent<UI2DSpriteNumber>();
		foreach (var (field, v) in new (string, object)[] { ("numberSprites", Enumerable.Range(0, 10).Select(i => new Sprite(i + "", 25, 50)).ToArray()),
			("commaSprite", new Sprite(",", 25, 50)), ("length", 6), ("size", 50), ("defaultValue", 7), (flag, true) }) Set(number, field, v);
		go.SetActive(true);
		number.SetNumber(value);
		return number;
	}

	// Each digit's sprite, "-" where hidden, and its x.
	static string Digits(UI2DSpriteNumber number) => string.Join(" ", number.GetComponentsInChildren<UI2DSprite>().Skip(1).Select(s => (s.enabled ? s.sprite2D.name : "-") + s.transform.localPosition.x));

	[Fact]
	public void SpriteNumberBuildsDigitsOnceAndHidesLeadingZeros() {
		var number = SpriteNumber("hideSprite", 1234);
		var first = number.GetComponentsInChildren<UI2DSprite>()[1];
		// Six digits plus a comma make seven children. Leading zeros of 1234 are hidden.
		Assert.Equal("-0 -25 150 ,100 2100 3125 4150", Digits(number));
		number.SetNumber(-5);
		// A negative value is shown as 0.
		Assert.Equal("-0 -25 -50 ,100 -100 -125 0150", Digits(number));
		number.SetNumber(12345678);
		number.alpha = 0.5f;
		Engine.Step(2);
		// 12345678 clamps to the six-digit maximum 999999.
		Assert.Equal((999999, 0.5f, 1f, false), (number.Value, first.alpha, number.GetComponentsInChildren<UI2DSprite>()[4].alpha, number.GetComponent<UI2DSprite>().enabled));
		number.Reset();
		// Reset returns to the default value and rebuilds the seven children, destroying the first
		// set.
		Assert.True(number.Value == 7 && first == null && number.transform.childCount == 7);
		Assert.Equal("00 025 050 ,100 0100 5125 0150", Digits(SpriteNumber("padding0", 50)));
		var centered = SpriteNumber("centering", 500);
		float x = centered.transform.localPosition.x;
		centered.SetNumber(50000);
		// Centering moves the root from x -37.5 for 500 to -12.5 for 50000.
		Assert.Equal((-37.5f, -12.5f), (x, centered.transform.localPosition.x));
	}

	[Fact]
	public void SpritesShowByLanguage() {
		var go = Inactive();
		var widget = go.AddComponent<UI2DSprite>();
		var sprites = go.AddComponent<UI2DSprites>();
		Set(sprites, "sprites", new List<Sprite> { new Sprite("plain", 40, 20), null });
		Set(sprites, "langSprites", new[] { "English", "Chinese", "Taiwan" }.Select(name =>
			new UI2DSprites.LanguageSprites { language = name, sprites = new List<Sprite> { new Sprite(name, 1, 1) } }).ToList());
		go.SetActive(true);
		var shown = new List<string> { widget.sprite2D.name };
		var culture = CultureInfo.CurrentCulture;
		foreach (var (language, name) in new[] { (SystemLanguage.Chinese, "zh-CN"), (SystemLanguage.Chinese, "zh-TW"), (SystemLanguage.Unknown, "ja-JP") }) {
			(Application.systemLanguage, CultureInfo.CurrentCulture) = (language, new CultureInfo(name));
			// Chinese with zh-CN picks the Chinese sprite and zh-TW the Taiwan one. An unknown
			// language falls back to the plain 40 px sprite.
			shown.Add(sprites.Show(0) + widget.sprite2D.name + widget.width);
		}
		// Slot 1 holds a null sprite, so Show returns false.
		shown.Add(sprites.Show(1) + "");
		(Application.systemLanguage, CultureInfo.CurrentCulture) = (SystemLanguage.English, culture);
		Assert.Equal("English TrueChinese1 TrueTaiwan1 Trueplain40 False", string.Join(" ", shown));
	}

	[Fact]
	public void TabletSizesCameraAndPanel() {
		// The default screen is not a tablet. 1024 by 768 is.
		Assert.False(UITablet.IsTablet());
		(Screen.width, Screen.height) = (1024, 768);
		var go = new GameObject();
		go.AddComponent<UIPanel>();
		UITablet.ChangePanelSize(go);
		var camera = go.AddComponent<Camera>();
		go.AddComponent<UITablet>();
		(Screen.width, Screen.height) = (1136, 640);
		var region = go.GetComponent<UIPanel>().baseClipRegion;
		// At the tablet size the panel clips to 1536 by 1152 and the camera gets orthographic size
		// 1.5.
		Assert.Equal((1536f, 1152f, 1.5f), (region.z, region.w, camera.orthographicSize));
	}

	class ClickCounter : MonoBehaviour {
		public int clicks;
		void OnClick() { clicks++; }
	}

	[Fact]
	public void WholeButtonClicksOnlyOutsideCollidersWhileVisible() {
		new GameObject { tag = "MainCamera" }.AddComponent<Camera>();
		var button = new GameObject();
		var renderer = button.AddComponent<Renderer>();
		var counter = button.AddComponent<ClickCounter>();
		// A click adds 1 through OnClick and 10 through the delegate, so 11 means exactly one
		// click.
		button.AddComponent<UIWholeButton>().onClick.Add(new EventDelegate(() => counter.clicks += 10));
		new GameObject().AddComponent<Collider2D>().transform.position = new Vector3(3, 0, 0);
		Engine.Step();
		Drag(0);
		Drag(192);
		renderer.enabled = false;
		Engine.Step();
		Drag(0);
		// Only one of the three drags clicks: the one away from the 2D collider while the renderer
		// is still enabled.
		Assert.Equal(11, counter.clicks);
	}
}
