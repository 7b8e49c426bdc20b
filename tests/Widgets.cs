using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Widgets
{
    public Widgets()
    {
        Engine.Reset();
        var camera = new GameObject("UI Camera") { layer = LayerMask.NameToLayer("UI") };
        camera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
        uiCamera = camera.AddComponent<UICamera>();
    }

    UICamera uiCamera;

    // A widget with a 100 px collider on the UI layer, centred on the screen.
    static GameObject Widget()
    {
        var widget = new GameObject("Widget") { layer = LayerMask.NameToLayer("UI") };
        widget.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        return widget;
    }

    static void Mouse(float x, float y, bool down)
    {
        Input.mousePosition = new Vector3(Screen.width / 2 + x, Screen.height / 2 + y);
        Input.SetMouseButton(down);
        Engine.Step();
    }

    static void Click(float x = 0, float y = 0)
    {
        Mouse(x, y, true);
        Mouse(x, y, false);
    }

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
        Assert.True(arrow.pressed);
        Mouse(10, 0, false);
        Assert.False(arrow.pressed);
    }

    [Fact]
    public void ButtonAnimationPlaysAndDisableAllBlocksEveryInstance()
    {
        var widget = Widget();
        var animator = widget.AddComponent<Animator>();
        var button = widget.AddComponent<UIButtonAnimation>();
        Scene.Set(button, "pressAnimation", "Press");
        Scene.Set(button, "clickAnimation", "Click");
        int clicks = 0;
        button.onClick.Add(new EventDelegate(() => clicks++));
        Assert.False(animator.enabled);
        Engine.Step();
        Assert.True(animator.enabled);

        Mouse(0, 0, true);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Press"));
        Mouse(0, 0, false);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Click"));
        Assert.Equal(1, clicks);

        UIButtonAnimation.DisableAll();
        animator.Play("Idle");
        Click();
        Mouse(0, 0, true);
        Mouse(200, 0, true);
        Mouse(200, 0, false);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.Equal(1, clicks);

        UIButtonAnimation.EnableAll();
        Mouse(0, 0, true);
        animator.Play("Idle");
        Mouse(200, 0, true);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Click"));
        Mouse(200, 0, false);
        Click();
        Assert.Equal(2, clicks);
    }

    [Fact]
    public void DisableUISwitchesOffCollidersAndCameraEvents()
    {
        var root = new GameObject("Root");
        var arrow = Widget().AddComponent<ArrowButton>();
        arrow.transform.parent = root.transform;
        UIDisable.DisableUI(root);
        Mouse(0, 0, true);
        Assert.False(arrow.pressed);
        Mouse(0, 0, false);
        UIDisable.EnableUI(root);
        Engine.Step();
        Mouse(0, 0, true);
        Assert.True(arrow.pressed);
        Mouse(0, 0, false);

        UIDisable.DisableUI(uiCamera);
        Mouse(0, 0, true);
        Assert.False(arrow.pressed);
        Mouse(0, 0, false);
        UIDisable.EnableUI(uiCamera);
        Mouse(0, 0, true);
        Assert.True(arrow.pressed);
    }

    static UISprite[] Sprites(int count)
    {
        var sprites = new UISprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new GameObject("Sprite").AddComponent<UISprite>();
        return sprites;
    }

    [Fact]
    public void SpriteArraySetsActiveAndInactiveNames()
    {
        var array = new GameObject("Array").AddComponent<UISpriteArray>();
        array.sprites = Sprites(3);
        Scene.Set(array, "mActiveSpriteName", "on");
        Scene.Set(array, "mInactiveSpriteName", "off");
        Scene.Set(array, "actives", new List<bool> { false, false, false });
        Engine.Step();
        array.SetActive(1, true);
        Assert.Equal(new[] { "off", "on", "off" }, System.Array.ConvertAll(array.sprites, s => s.spriteName));
        array.SetActive(5);
        Assert.Equal(new[] { "on", "off", "on" }, System.Array.ConvertAll(array.sprites, s => s.spriteName));
    }

    [Fact]
    public void SpriteNumberShowsDigitsAndTweens()
    {
        var number = new GameObject("Number").AddComponent<UISpriteNumber>();
        number.sprites = Sprites(3);
        for (int i = 0; i < 10; i++) Scene.Set(number, "mSpriteName" + i, "n" + i);
        number.disablePrefix = "d_";
        number.number = 1204;
        Engine.Step();
        Assert.Equal(new[] { "n2", "n0", "n4" }, System.Array.ConvertAll(number.sprites, s => s.spriteName));
        number.IsDisable = true;
        Assert.Equal("d_n4", number.sprites[2].spriteName);
        number.IsDisable = false;

        int finished = 0;
        number.number = 0;
        number.TweenNumberTo(100, 1f, () => finished++);
        Engine.Step(25);
        Assert.InRange(number.number, 40, 60);
        Assert.Equal(0, finished);
        Engine.Step(30);
        Assert.Equal(100, number.number);
        Assert.Equal("n0", number.sprites[2].spriteName);
        Assert.Equal(1, finished);

        number.TweenNumberTo(300, 5f, () => finished++);
        Engine.Step();
        number.SkipTween();
        Engine.Step();
        Assert.Equal(300, number.number);
        Assert.Equal(2, finished);
    }

    static UI2DSpriteNumber SpriteNumber(int length, bool padding0 = false, bool centering = false)
    {
        var go = new GameObject("Number");
        go.SetActive(false);
        go.AddComponent<UI2DSprite>();
        var number = go.AddComponent<UI2DSpriteNumber>();
        var digits = new Sprite[10];
        for (int i = 0; i < 10; i++) digits[i] = new Sprite(i.ToString(), 25, 50);
        Scene.Set(number, "numberSprites", digits);
        Scene.Set(number, "commaSprite", new Sprite(",", 25, 50));
        Scene.Set(number, "length", length);
        Scene.Set(number, "size", 50);
        Scene.Set(number, "padding0", padding0);
        Scene.Set(number, "centering", centering);
        Scene.Set(number, "defaultValue", 7);
        go.SetActive(true);
        return number;
    }

    static UI2DSprite[] Digits(UI2DSpriteNumber number)
    {
        return System.Array.FindAll(number.GetComponentsInChildren<UI2DSprite>(), s => s.gameObject != number.gameObject && s.sprite2D.name != ",");
    }

    [Fact]
    public void SpriteNumberBuildsDigitsOnceAndHidesLeadingZeros()
    {
        var number = SpriteNumber(6);
        Assert.False(number.GetComponent<UI2DSprite>().enabled);
        number.SetNumber(1234);
        var digits = Digits(number);
        Assert.Equal(7, number.transform.childCount);
        Assert.Equal("001234", string.Concat(System.Array.ConvertAll(digits, d => d.sprite2D.name)));
        Assert.Equal(new[] { false, false, true, true, true, true }, System.Array.ConvertAll(digits, d => d.enabled));
        Assert.Equal(digits[2].transform.localPosition.x + 25 + 25, digits[3].transform.localPosition.x);

        number.SetNumber(-5);
        Assert.Equal(0, number.Value);
        Assert.Same(digits[5], Digits(number)[5]);
        Assert.True(digits[5].enabled && !digits[4].enabled);
        number.SetNumber(12345678);
        Assert.Equal(999999, number.Value);

        number.alpha = 0.5f;
        Engine.Step();
        Assert.Equal(new[] { 0.5f, 1f }, new[] { digits[0].alpha, digits[1].alpha });
        Engine.Step(5);
        Assert.Equal(0.5f, digits[5].alpha);

        number.Reset();
        Assert.Equal(7, number.Value);
        Assert.NotSame(digits[5], Digits(number)[5]);
        Assert.Equal(7, number.transform.childCount);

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
        var language = Application.systemLanguage;
        var culture = CultureInfo.CurrentCulture;
        try
        {
            var go = new GameObject("Stage");
            go.SetActive(false);
            var widget = go.AddComponent<UI2DSprite>();
            var sprites = go.AddComponent<UI2DSprites>();
            Sprite plain = new Sprite("plain", 40, 20), english = new Sprite("en", 50, 20), chinese = new Sprite("zh", 60, 20), taiwan = new Sprite("tw", 70, 20), japanese = new Sprite("ja", 80, 20);
            Scene.Set(sprites, "sprites", new List<Sprite> { plain, null });
            Application.systemLanguage = SystemLanguage.English;
            go.SetActive(true);
            Assert.True(sprites.Show(0));
            Assert.Equal(40, widget.width);
            Assert.False(sprites.Show(1));

            var lists = new List<UI2DSprites.LanguageSprites>();
            foreach (var pair in new[] { ("English", english), ("Chinese", chinese), ("Taiwan", taiwan), ("Japanese", japanese) })
                lists.Add(new UI2DSprites.LanguageSprites { language = pair.Item1, sprites = new List<Sprite> { pair.Item2 } });
            var other = new GameObject("Other");
            other.SetActive(false);
            var otherWidget = other.AddComponent<UI2DSprite>();
            Scene.Set(other.AddComponent<UI2DSprites>(), "langSprites", lists);
            other.SetActive(true);
            Assert.Same(english, otherWidget.sprite2D);

            var shown = new List<Sprite>();
            Application.systemLanguage = SystemLanguage.Chinese;
            foreach (var name in new[] { "zh-CN", "zh-TW" })
            {
                CultureInfo.CurrentCulture = new CultureInfo(name);
                other.GetComponent<UI2DSprites>().Show(0);
                shown.Add(otherWidget.sprite2D);
            }
            Application.systemLanguage = SystemLanguage.Unknown;
            other.GetComponent<UI2DSprites>().Show(0);
            shown.Add(otherWidget.sprite2D);
            Assert.Equal(new[] { chinese, taiwan, japanese }, shown);
        }
        finally
        {
            Application.systemLanguage = language;
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TabletSizesCameraAndPanel()
    {
        int width = Screen.width, height = Screen.height;
        try
        {
            Assert.False(UITablet.IsTablet());
            Screen.width = 1024;
            Screen.height = 768;
            Assert.True(UITablet.IsTablet());
            var go = new GameObject("Panel");
            go.AddComponent<UIPanel>();
            UITablet.ChangePanelSize(go);
            var region = go.GetComponent<UIPanel>().baseClipRegion;
            Assert.Equal(new[] { 1536f, 1152f }, new[] { region.z, region.w });
            var camera = go.AddComponent<Camera>();
            go.AddComponent<UITablet>();
            Assert.Equal(1.5f, camera.orthographicSize);
        }
        finally
        {
            Screen.width = width;
            Screen.height = height;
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
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        var button = new GameObject("Whole");
        var renderer = button.AddComponent<Renderer>();
        var whole = button.AddComponent<UIWholeButton>();
        var counter = button.AddComponent<ClickCounter>();
        int clicks = 0;
        whole.onClick.Add(new EventDelegate(() => clicks++));
        new GameObject("Blocker").AddComponent<Collider2D>().transform.position = new Vector3(3, 0, 0);
        Engine.Step();

        Click();
        Assert.Equal((1, 1), (clicks, counter.clicks));
        Click(3 * Screen.height / 10f, 0);
        Assert.Equal(1, clicks);
        renderer.enabled = false;
        Engine.Step();
        Click();
        Assert.Equal((1, 1), (clicks, counter.clicks));
    }
}
