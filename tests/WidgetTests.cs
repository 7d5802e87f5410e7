/*
 * Drives the UI widgets in a hosted scene and checks what each one writes or animates: context
 * menus, a delayed fade-in, icon and value text, an expanding scroll view, bars, status effects,
 * inventory slots, a filled bar, a hide toggler and a popup that follows the cursor. Private
 * serialized fields are filled through Host.Set by name. Host.Frames and Host.Seconds advance the
 * frame loop so that setup and timed animations run before the asserts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelmeLio.UINew;
using Xunit;
using Menu = VelmeLio.ContextMenu.ContextMenu;

public class WidgetTests
{
    static Sprite Art(string name)
    {
        // A 1×1 sprite with no texture, named so that tests can tell which sprite a widget shows
        // by its name.
        Sprite s = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        s.name = name;
        return s;
    }

    static TextMeshProUGUI Text(GameObject parent, string name = "Text")
    {
        // The label sits on its own child object with a RectTransform, so GetComponentInChildren
        // on the parent finds it.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform);
        return go.AddComponent<TextMeshProUGUI>();
    }

    [Fact]
    public void ContextMenuShowsItemsReportsTheClickedOneAndDismisses()
    {
        Host.Start();
        new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        int clicked = -1;
        Menu menu = Menu.Create("Barrel", new[] { "Open", "Kick" }, new Vector3(5, 5, 0));
        menu.OnButtonClicked += i => clicked = i;
        // Two frames pass before the asserts. The object that FindByName("Barrel") returns is
        // named Title, so the given name is what the title shows.
        Host.Frames(2);
        Assert.True(Menu.IsActive);
        Assert.Equal("Title", EventSystem.FindByName("Barrel").name);
        Assert.NotNull(EventSystem.FindByName("Open"));

        EventSystem.Click(EventSystem.FindByName("Kick"));
        // The reported index counts from zero: Kick, the second item, gives 1, and the click also
        // closes the menu.
        Assert.Equal(1, clicked);
        Assert.False(Menu.IsActive);

        menu = Menu.Create("Chest", new[] { "Loot" }, Vector3.zero);
        Host.Frames(2);
        // The new menu holds a single button, so the items of the earlier menu aren't kept.
        Assert.Single(menu.ButtonContainer.GetComponentsInChildren<Button>());
        Assert.Equal("Loot", menu.ButtonContainer.GetComponentInChildren<TextMeshProUGUI>().text);
        // A click far from the menu, at screen point (900, 900), dismisses it within one frame.
        Input.SetMousePosition(new Vector3(900, 900, 0));
        Input.ClickMouse(0);
        Host.Frames(1);
        Assert.False(Menu.IsActive);

        // With AutoFade a menu closes after its time, and the next one counts its time anew.
        (Menu.AutoFade, Menu.AutoFadeDuration) = (true, 1);
        Menu.Create("Chest", new[] { "Loot" }, Vector3.zero);
        Host.Seconds(1.2f);
        Assert.False(Menu.IsActive);
        Menu.Create("Chest", new[] { "Loot" }, Vector3.zero);
        Host.Seconds(0.5f);
        Assert.True(Menu.IsActive);
        // AutoFade is static, so it is set back here to keep later tests from inheriting it.
        Menu.AutoFade = false;
    }

    [Fact]
    public void ShowWithDelayFadesInAfterItsDelay()
    {
        Host.Start();
        var go = new GameObject("Hint");
        go.AddComponent<showWithDelay>();
        Host.Frames(1);
        // The test never adds a CanvasGroup. The one read here comes with showWithDelay once a
        // frame has run.
        var group = go.GetComponent<CanvasGroup>();
        Host.Seconds(1.9f);
        Assert.Equal(0f, group.alpha);
        Host.Seconds(1.1f);
        // Alpha is still 0 at 1.9 s, part way (0.3 to 0.7) at 3.0 s, and full at 4.1 s.
        Assert.InRange(group.alpha, 0.3f, 0.7f);
        Host.Seconds(1.1f);
        Assert.Equal(1f, group.alpha);
    }

    [Fact]
    public void IconRepeaterAndValueUIElementWriteTheirText()
    {
        Host.Start();
        var go = new GameObject("Hearts");
        var hearts = go.AddComponent<IconRepeater>();
        hearts.text = Text(go);
        hearts.iconId = 2;
        hearts.Value = 3;
        // Each unit of Value adds one sprite tag carrying iconId, so 3 gives three copies and 0
        // gives an empty string.
        Assert.Equal(string.Concat(System.Linq.Enumerable.Repeat("<sprite=2 tint=\"1\">", 3)), hearts.text.text);
        hearts.Value = 0;
        Assert.Equal("", hearts.text.text);

        var value = go.AddComponent<ValueUIElement>();
        value.textObject = hearts.text;
        (value.prefix, value.suffix) = ("HP ", "/10");
        value.Value = "7";
        // The value element writes prefix + value + suffix into the label the repeater used,
        // replacing its text.
        Assert.Equal("HP 7/10", value.textObject.text);
    }

    [Fact]
    public void ScrollViewExpandTogglesItsSizeOnItsButton()
    {
        Host.Start();
        var view = new GameObject("Log", typeof(RectTransform));
        ((RectTransform)view.transform).sizeDelta = new Vector2(100, 50);
        var expand = view.AddComponent<ScrollViewExpand>();
        // When expanded, verticalExpand is added to the starting height: 50 + 200 = 250, and the
        // width stays 100.
        expand.verticalExpand = 200;
        var button = new GameObject("ExpandButton", typeof(RectTransform)).AddComponent<Button>();
        button.transform.SetParent(view.transform);
        Host.Frames(1);

        EventSystem.Click(button.gameObject);
        Host.Seconds(0.3f);
        Assert.Equal(new Vector2(100, 250), ((RectTransform)view.transform).sizeDelta);
        EventSystem.Click(button.gameObject);
        Host.Seconds(0.3f);
        Assert.Equal(new Vector2(100, 50), ((RectTransform)view.transform).sizeDelta);
    }

    [Fact]
    public void UINewWidgetsShowValueIconFillAndColours()
    {
        Host.Start();
        var go = new GameObject("Widgets", typeof(RectTransform));
        var bar = go.AddComponent<ValueIconBarElement>();
        Host.Set(bar, "textObject", Text(go));
        bar.fillbarImage = go.AddComponent<Image>();
        bar.Icon = "coin";
        bar.Value = "5";
        bar.fillValue = 1.5f;
        // The label stays empty until a frame runs, so the setters alone don't write it.
        Assert.Equal("", go.GetComponentInChildren<TextMeshProUGUI>().text);
        Host.Frames(1);
        Assert.Equal("5 <sprite name=\"coin\" tint=\"1\">", go.GetComponentInChildren<TextMeshProUGUI>().text);
        // After the frame the label is the value followed by a named sprite tag, and a fillValue
        // of 1.5 is held to 1.
        Assert.Equal(1f, bar.fillValue);

        var effect = new GameObject("Effect").AddComponent<StatusEffectUIElement>();
        TextMeshProUGUI icon = Text(effect.gameObject, "Icon"), magnitude = Text(effect.gameObject), duration = Text(effect.gameObject);
        var background = new GameObject("Background").AddComponent<Image>();
        var themes = new[] { ScriptableObject.CreateInstance<UIColorTheme>(), ScriptableObject.CreateInstance<UIColorTheme>() };
        (themes[0].primaryColor, themes[1].primaryColor) = (Color.green, Color.red);
        var setters = new[] { background.gameObject.AddComponent<ColorSetter>(), icon.gameObject.AddComponent<ColorSetter>() };
        // Each pair names a private field of the status element and the object it should hold.
        foreach (var (field, value) in new (string, object)[] { ("iconText", icon), ("magnitudeText", magnitude), ("durationText", duration),
            ("colorSetters", setters), ("positiveColorTheme", themes[0]), ("negativeColorTheme", themes[1]) })
        {
            Host.Set(effect, field, value);
        }
        (effect.Icon, effect.ValueText, effect.DurationText) = ("poison", "-2", "3");
        effect.IsNegativeEffect = true;
        // The icon name is wrapped in a sprite tag, while magnitude and duration are written as
        // given.
        Assert.Equal(("<sprite name=\"poison\">", "-2", "3"), (icon.text, magnitude.text, duration.text));
        // A negative effect takes the negative theme's primary colour on every colour setter.
        // Switching to positive gives the green of the other theme.
        Assert.Equal((Color.red, Color.red), (background.color, icon.color));
        effect.IsNegativeEffect = false;
        Assert.Equal(Color.green, background.color);

        var slot = go.AddComponent<InventoryUIElement>();
        Host.Set(slot, "m_icon", background);
        Host.Set(slot, "m_amountText", magnitude);
        (slot.Icon, slot.ValueText) = (Art("potion"), "x2");
        Assert.Equal(("potion", "x2"), (background.sprite.name, magnitude.text));
        // Clear sets the icon's sprite to null and the amount text to an empty string.
        slot.Clear();
        Assert.Equal((null, ""), (background.sprite, magnitude.text));
    }

    [Fact]
    public void TestFillBarScriptFillsItsBarWithInitialisedItems()
    {
        Host.Start();
        var item = new GameObject("Attribute", typeof(RectTransform));
        var attribute = item.AddComponent<AttributeTest>();
        Host.Set(attribute, "attributeIcon", item.AddComponent<Image>());
        Host.Set(attribute, "attributeAmountText", Text(item));
        (attribute.testIcon, attribute.testValue) = (Art("str"), 7);
        // The item object serves as the prefab. Three copies are made under the bar, and the
        // original stays outside it, so the bar has exactly 3 children.
        var fill = new GameObject("Bar", typeof(RectTransform)).AddComponent<TestFillBarScript>();
        (fill.barLayout, fill.barElementPrefab, fill.barElementCount) = ((RectTransform)fill.transform, item, 3);
        Host.Frames(1);

        Assert.Equal(3, fill.transform.childCount);
        foreach (Transform child in fill.transform)
        {
            // Each copy shows the test value and icon that the prefab was given.
            Assert.Equal("7", child.GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal("str", child.GetComponent<Image>().sprite.name);
        }
    }

    [Fact]
    public void CanvasHideTogglerSlidesAndFades()
    {
        Host.Start();
        var panel = new GameObject("Panel", typeof(RectTransform));
        var rect = (RectTransform)panel.transform;
        rect.anchoredPosition = new Vector2(10, 20);
        var toggler = panel.AddComponent<CanvasHideToggler>();
        var group = panel.AddComponent<CanvasGroup>();
        Host.Set(toggler, "canvasGroup", group);
        Host.Set(toggler, "hiddenPosition", new Vector3(10, -300, 0));
        Host.Frames(1);
        // After its first frame the toggler starts hidden: it is moved to the x and y of
        // hiddenPosition and made fully transparent.
        Assert.Equal((new Vector2(10, -300), 0f), (rect.anchoredPosition, group.alpha));

        toggler.ToggleHide();
        Host.Seconds(0.5f);
        // Showing takes about a second. Alpha is part way at 0.5 s, and by 1.1 s the panel is back
        // at its starting (10, 20) with alpha 1.
        Assert.InRange(group.alpha, 0.3f, 0.7f);
        Host.Seconds(0.6f);
        Assert.Equal((new Vector2(10, 20), 1f), (rect.anchoredPosition, group.alpha));
        toggler.ToggleHide();
        Host.Seconds(1.1f);
        Assert.Equal((new Vector2(10, -300), 0f), (rect.anchoredPosition, group.alpha));
    }

    [Fact]
    public void UIPopupTogglerKeepsItsPopupBesideTheCursor()
    {
        Host.Start();
        var popup = new GameObject("Tooltip", typeof(RectTransform));
        var rect = (RectTransform)popup.transform;
        rect.sizeDelta = new Vector2(200, 100);
        var toggler = popup.AddComponent<UIPopupToggler>();
        Host.Set(toggler, "myCanvas", new GameObject("Canvas", typeof(RectTransform)).transform);
        Host.Set(toggler, "xOriginOffset", 10f);
        Host.Set(toggler, "yOriginOffset", 5f);
        toggler.EnablePopup(true, true);
        Input.SetMousePosition(new Vector3(100, 100, 0));
        Host.Frames(1);
        // Low on the screen the pivot is the bottom-left corner, and the popup sits at the cursor
        // plus the offsets: (100 + 10, 100 + 5).
        Assert.Equal((new Vector2(0, 0), new Vector3(110, 105, 0)), (rect.pivot, rect.position));

        Input.SetMousePosition(new Vector3(1900, 1050, 0));
        Host.Frames(1);
        // Near the top right the pivot flips to (1, 1) and the offsets are subtracted, (1900 − 10,
        // 1050 − 5), so the popup opens toward the inside of the screen.
        Assert.Equal((new Vector2(1, 1), new Vector3(1890, 1045, 0)), (rect.pivot, rect.position));
    }
}
