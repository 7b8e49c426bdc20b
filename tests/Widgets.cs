using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Widgets
{
	UICamera uiCamera;

	public Widgets()
	{
		Engine.Reset();
		var camera = new GameObject("UI Camera") { layer = 5 };
		camera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
		uiCamera = camera.AddComponent<UICamera>();
	}

	// A 100 px widget with a collider on the UI layer, in the middle of the screen.
	static GameObject Widget()
	{
		var widget = new GameObject("Widget") { layer = 5 };
		widget.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		return widget;
	}

	public static void Mouse(float x, float y, bool down)
	{
		Input.mousePosition = new Vector3(Screen.width / 2 + x, Screen.height / 2 + y);
		Input.SetMouseButton(down);
		Engine.Step();
	}

	static void Click(float x = 0) { Mouse(x, 0, true); Mouse(x, 0, false); }

	static GameObject Inactive(string name) { var go = new GameObject(name); go.SetActive(false); return go; }

	[Fact]
	public void ArrowButtonFollowsPressAndDrag()
	{
		var arrow = Widget().AddComponent<ArrowButton>();
		Mouse(0, 0, true);
		Assert.True(arrow.pressed);
		Mouse(200, 0, true);
		Assert.False(arrow.pressed);
		Mouse(200, 0, false);
		Mouse(10, 0, true);
		Mouse(10, 0, false);
		Assert.False(arrow.pressed);
	}

	[Fact]
	public void ButtonAnimationPlaysUnlessDisabledForAll()
	{
		var widget = Widget();
		var animator = widget.AddComponent<Animator>();
		var button = widget.AddComponent<UIButtonAnimation>();
		Scene.Set(button, "pressAnimation", "Press");
		Scene.Set(button, "clickAnimation", "Click");
		int clicks = 0;
		button.onClick.Add(new EventDelegate(() => clicks++));
		Assert.False(animator.enabled);
		Mouse(0, 0, true);
		Assert.True(animator.enabled && animator.GetCurrentAnimatorStateInfo(0).IsName("Press"));
		animator.Play("Idle");
		Mouse(200, 0, true);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Click"));
		Mouse(200, 0, false);
		UIButtonAnimation.DisableAll();
		animator.Play("Idle");
		Click();
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") && clicks == 0);
		UIButtonAnimation.EnableAll();
		Click();
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Click") && clicks == 1);
	}

	[Fact]
	public void DisableUIStopsCollidersAndCamera()
	{
		var root = new GameObject("Root");
		var arrow = Widget().AddComponent<ArrowButton>();
		arrow.transform.parent = root.transform;
		var pressed = new List<bool>();
		Action press = () => { Mouse(0, 0, true); pressed.Add(arrow.pressed); Mouse(0, 0, false); };
		UIDisable.DisableUI(root);
		press();
		UIDisable.EnableUI(root);
		Engine.Step();
		press();
		UIDisable.DisableUI(uiCamera);
		press();
		UIDisable.EnableUI(uiCamera);
		press();
		Assert.Equal(new[] { false, true, false, true }, pressed);
	}

	static UISprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new GameObject().AddComponent<UISprite>()).ToArray();
	static string Names(UISprite[] sprites) => string.Join(" ", sprites.Select(s => s.spriteName));

	[Fact]
	public void SpriteArraySetsActiveAndInactiveNames()
	{
		var array = new GameObject().AddComponent<UISpriteArray>();
		array.sprites = Sprites(3);
		Scene.Set(array, "mActiveSpriteName", "on");
		Scene.Set(array, "mInactiveSpriteName", "off");
		Scene.Set(array, "actives", new List<bool> { false, false, false });
		Engine.Step();
		array.SetActive(1, true);
		Assert.Equal("off on off", Names(array.sprites));
		array.SetActive(5);
		Assert.Equal("on off on", Names(array.sprites));
	}

	[Fact]
	public void SpriteNumberShowsDigitsAndTweens()
	{
		var number = new GameObject().AddComponent<UISpriteNumber>();
		number.sprites = Sprites(3);
		for (int i = 0; i < 10; i++) Scene.Set(number, "mSpriteName" + i, "n" + i);
		number.disablePrefix = "d_";
		number.number = 1204;
		Engine.Step();
		Assert.Equal("n2 n0 n4", Names(number.sprites));
		number.IsDisable = true;
		Assert.Equal("d_n2 d_n0 d_n4", Names(number.sprites));
		int finished = 0;
		number.TweenNumberTo(1304, 1f, () => finished++);
		Engine.Step(25);
		Assert.InRange(number.number, 1240, 1270);
		Engine.Step(30);
		Assert.Equal((1304, 1), (number.number, finished));
		number.TweenNumberTo(0, 5f, () => finished++);
		number.SkipTween();
		Engine.Step(2);
		Assert.Equal((0, 2), (number.number, finished));
	}

	static UI2DSpriteNumber SpriteNumber(int length, bool padding0 = false, bool centering = false)
	{
		var go = Inactive("Number");
		go.AddComponent<UI2DSprite>();
		var number = go.AddComponent<UI2DSpriteNumber>();
		Scene.Set(number, "numberSprites", Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString(), 25, 50)).ToArray());
		Scene.Set(number, "commaSprite", new Sprite(",", 25, 50));
		Scene.Set(number, "length", length);
		Scene.Set(number, "size", 50);
		Scene.Set(number, "padding0", padding0);
		Scene.Set(number, "centering", centering);
		Scene.Set(number, "defaultValue", 7);
		go.SetActive(true);
		return number;
	}

	static UI2DSprite[] Digits(UI2DSpriteNumber number) =>
		number.GetComponentsInChildren<UI2DSprite>().Where(s => s.gameObject != number.gameObject && s.sprite2D.name != ",").ToArray();

	[Fact]
	public void SpriteNumberBuildsDigitsOnceAndHidesLeadingZeros()
	{
		var number = SpriteNumber(6);
		Assert.False(number.GetComponent<UI2DSprite>().enabled);
		number.SetNumber(1234);
		var digits = Digits(number);
		Assert.Equal(7, number.transform.childCount);
		Assert.Equal("001234", string.Concat(digits.Select(d => d.sprite2D.name)));
		Assert.Equal("FFTTTT", string.Concat(digits.Select(d => d.enabled ? "T" : "F")));
		Assert.Equal(digits[2].transform.localPosition.x + 50, digits[3].transform.localPosition.x);
		number.SetNumber(-5);
		Assert.True(number.Value == 0 && digits[5] == Digits(number)[5] && digits[5].enabled && !digits[4].enabled);
		number.SetNumber(12345678);
		Assert.Equal(999999, number.Value);
		number.alpha = 0.5f;
		Engine.Step();
		Assert.Equal((0.5f, 1f), (digits[0].alpha, digits[1].alpha));
		Engine.Step(5);
		Assert.Equal(0.5f, digits[5].alpha);
		number.Reset();
		Assert.True(number.Value == 7 && digits[5] == null && number.transform.childCount == 7);

		var padded = SpriteNumber(3, padding0: true);
		padded.SetNumber(5);
		Assert.All(Digits(padded), d => Assert.True(d.enabled));
		var centered = SpriteNumber(3, centering: true);
		centered.SetNumber(5);
		Assert.Equal(-25f, centered.transform.localPosition.x);
		centered.SetNumber(50);
		Assert.Equal(-12.5f, centered.transform.localPosition.x);
	}

	[Fact]
	public void SpritesShowByLanguage()
	{
		var (language, culture) = (Application.systemLanguage, CultureInfo.CurrentCulture);
		try
		{
			var plain = new GameObject().AddComponent<UI2DSprite>();
			Scene.Set(plain.gameObject.AddComponent<UI2DSprites>(), "sprites", new List<Sprite> { new Sprite("plain", 40, 20), null });
			Assert.True(plain.GetComponent<UI2DSprites>().Show(0) && plain.width == 40);
			Assert.False(plain.GetComponent<UI2DSprites>().Show(1));

			Application.systemLanguage = SystemLanguage.English;
			var go = Inactive("Stage");
			var widget = go.AddComponent<UI2DSprite>();
			var sprites = go.AddComponent<UI2DSprites>();
			Scene.Set(sprites, "langSprites", new[] { "English", "Chinese", "Taiwan", "Japanese" }.Select(name =>
				new UI2DSprites.LanguageSprites { language = name, sprites = new List<Sprite> { new Sprite(name, 1, 1) } }).ToList());
			go.SetActive(true);
			var shown = new List<string> { widget.sprite2D.name };
			Application.systemLanguage = SystemLanguage.Chinese;
			foreach (var name in new[] { "zh-CN", "zh-TW" })
			{
				CultureInfo.CurrentCulture = new CultureInfo(name);
				sprites.Show(0);
				shown.Add(widget.sprite2D.name);
			}
			Application.systemLanguage = SystemLanguage.Unknown;
			sprites.Show(0);
			shown.Add(widget.sprite2D.name);
			Assert.Equal(new[] { "English", "Chinese", "Taiwan", "Japanese" }, shown);
		}
		finally
		{
			(Application.systemLanguage, CultureInfo.CurrentCulture) = (language, culture);
		}
	}

	[Fact]
	public void TabletSizesCameraAndPanel()
	{
		Assert.False(UITablet.IsTablet());
		Screen.width = 1024;
		Screen.height = 768;
		try
		{
			var go = new GameObject();
			go.AddComponent<UIPanel>();
			UITablet.ChangePanelSize(go);
			var camera = go.AddComponent<Camera>();
			go.AddComponent<UITablet>();
			var region = go.GetComponent<UIPanel>().baseClipRegion;
			Assert.Equal((1536f, 1152f, 1.5f), (region.z, region.w, camera.orthographicSize));
		}
		finally
		{
			(Screen.width, Screen.height) = (1136, 640);
		}
	}

	class ClickCounter : MonoBehaviour
	{
		public int clicks;
		void OnClick() { clicks++; }
	}

	[Fact]
	public void WholeButtonClicksOnlyOutsideCollidersWhileVisible()
	{
		new GameObject { tag = "MainCamera" }.AddComponent<Camera>();
		var button = new GameObject();
		var renderer = button.AddComponent<Renderer>();
		var whole = button.AddComponent<UIWholeButton>();
		var counter = button.AddComponent<ClickCounter>();
		whole.onClick.Add(new EventDelegate(() => counter.clicks += 10));
		new GameObject().AddComponent<Collider2D>().transform.position = new Vector3(3, 0, 0);
		Engine.Step();
		Click();
		Click(192);
		renderer.enabled = false;
		Engine.Step();
		Click();
		Assert.Equal(11, counter.clicks);
	}
}
