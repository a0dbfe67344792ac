using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests : World
{
    GUIManager gui;
    ControllerMapManager maps;
    KeyboardMap keys;

    static T New<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent)
        {
            go.transform.SetParent(parent, false);
        }
        return go.AddComponent<T>();
    }

    static KeybindImage Hint(string action, Transform parent = null)
    {
        var hint = New<KeybindImage>("Hint", parent);
        hint.gameObject.AddComponent<Image>();
        New<Text>("Key", hint.transform);
        hint.Keybind = action;
        return hint;
    }

    static void Actions(Component popup)
    {
        var actions = popup.gameObject.AddComponent<PopupAction>();
        actions.ActionContainer = popup.transform;
        actions.ActionLinePrefab = New<Text>("Line");
        Hint("", actions.ActionLinePrefab.transform);
        Host.MakeAsset(actions.ActionLinePrefab.gameObject);
    }

    void Managers()
    {
        gui = New<GUIManager>("GUI");
        gui.GUIRoot = gui.transform;
        gui.PopupPrefab = New<GenericPopup>("Popup");
        gui.PopupPrefab.Title = New<Text>("Title", gui.PopupPrefab.transform);
        gui.PopupPrefab.Description = New<Text>("Description", gui.PopupPrefab.transform);
        Actions(gui.PopupPrefab);
        gui.PuppetPopupPrefab = New<PuppetPopup>("Puppet popup");
        gui.PuppetPopupPrefab.Name = New<Text>("Name", gui.PuppetPopupPrefab.transform);
        gui.PuppetPopupPrefab.PuppetEffects = New<PuppetEffectsGUIElement>("Effects", gui.PuppetPopupPrefab.transform);
        gui.PuppetPopupPrefab.Health = New<Slider>("Health", gui.PuppetPopupPrefab.transform).gameObject.AddComponent<HealthSlider>();
        Actions(gui.PuppetPopupPrefab);
        Host.MakeAsset(gui.PopupPrefab.gameObject);
        Host.MakeAsset(gui.PuppetPopupPrefab.gameObject);
        keys = Asset<KeyboardMap>();
        keys.KeyImage = new Sprite { name = "key" };
        maps = New<ControllerMapManager>("Maps");
        maps.Data = Asset<ControllerMapData>();
        maps.Data.KeyboardMap = keys;
    }

    static string[] Lines(Component popup)
    {
        return popup.GetComponentsInChildren<KeybindImage>().Select(k => k.transform.parent.GetComponent<Text>().text + ":" + (k.Text.enabled ? k.Text.text : "-")).ToArray();
    }

    [Fact]
    public void HoveringAPuppetShowsItsPopupWithActionsAndLeavingClosesIt()
    {
        Host.BeginScene();
        Managers();
        var player = Asset<Faction>();
        var enemy = Asset<Faction>();
        enemy.PlayerColor = Color.red;
        player.Enemies.Add(enemy);
        New<EventManager>("Events").PlayerFaction = player;
        var cam = New<Camera>("Camera");
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var pointer = New<PlayerUserInterfaceCursor>("Pointer", New<RectTransform>("Screen"));
        pointer.UseMouse = pointer.HoverOverGameArea = true;
        var cursor = New<PlayerCursor>("Cursor");
        cursor.HoverableMask = 1;
        cursor.HoverEffect = New<ParticleSystem>("Glow");
        var puppet = New<BoxCollider>("Skeleton").gameObject.AddComponent<Puppet>();
        puppet.gameObject.AddComponent<SkillTarget>();
        puppet.Name = "Bonehead";
        puppet.OwningPlayer = enemy;
        puppet.Marionette = New<Pickupable>("Marionette", puppet.transform).transform;
        puppet.Marionette.GetComponent<Pickupable>().CanPickUp = true;
        var health = puppet.GetComponent<HealthComponent>();
        health.Alive = true;
        health.MaxHealth = 10;
        health.CurrentHealth = 7;
        Host.EndScene();
        var input = ReInput.players.GetPlayer(0);
        input.Bind(input.controllers.Mouse, "Telekinesis Spell", "Right Mouse Button");
        Input.mousePosition = new Vector3(960, 540, 0);
        Run(0.1f);
        var popup = Object.FindObjectOfType<PuppetPopup>();
        Assert.Equal("Bonehead", popup.Name.text);
        Assert.Equal(Color.red, popup.Name.color);
        Assert.Equal(7f, popup.Health.GetComponent<Slider>().value);
        Assert.Equal(new[] { "Talk to:-", "Telekinesis:Right Mouse Button", "Command minions:-" }, Lines(popup));
        Input.mousePosition = Vector3.zero;
        Run(0.1f);
        Assert.False(popup);
        Input.mousePosition = new Vector3(960, 540, 0);
        Run(0.1f);
        Assert.True(Object.FindObjectOfType<PuppetPopup>());
        Object.Destroy(puppet.gameObject);
        Run(0.1f);
        Assert.Null(Object.FindObjectOfType<PuppetPopup>());
    }

    [Fact]
    public void OnlyThePopupsOwnerOrOwnerZeroClosesIt()
    {
        Host.BeginScene();
        Managers();
        Host.EndScene();
        Input.mousePosition = new Vector3(100, 200, 0);
        var first = gui.SpawnPopup(1);
        var second = gui.SpawnPopup(2);
        Assert.Equal(new Vector3(100, 200, 0), second.transform.position);
        gui.DestroyPopup(1);
        Host.Step(0.02f);
        Assert.False(first);
        Assert.True(second);
        gui.DestroyPopup(2);
        var third = gui.SpawnPopup(3);
        gui.DestroyPopup(0);
        Host.Step(0.02f);
        Assert.False(second);
        Assert.False(third);
    }

    [Fact]
    public void TheActiveControllerIsTheLastUsedDeviceOrTheFirstJoystick()
    {
        maps = Activate(Make("Maps")).AddComponent<ControllerMapManager>();
        int changes = 0;
        maps.OnActiveControllerChanged += () => changes++;
        var input = ReInput.players.GetPlayer(0);
        Host.Step(0.02f);
        Assert.Equal(new Controller[] { input.controllers.Mouse, input.controllers.Keyboard }, maps.ActiveControllers);
        var pad = input.AddJoystick();
        Host.Step(0.02f);
        Assert.Same(pad, maps.ActiveController);
        input.SetLastActiveController(input.controllers.Keyboard);
        Host.Step(0.02f);
        Assert.Same(input.controllers.Mouse, maps.ActiveController);
        var second = input.AddJoystick();
        input.SetLastActiveController(second);
        Run(0.1f);
        Assert.Equal(new Controller[] { second }, maps.ActiveControllers);
        Assert.Equal(4, changes);
    }

    [Fact]
    public void AHintShowsTheKeyNameItsSpecialSpriteOrNothing()
    {
        Host.BeginScene();
        Managers();
        var special = new Sprite { name = "mouse" };
        keys.SpecialImages["Left Mouse Button"] = special;
        var grab = Hint("Telekinesis Spell");
        var cast = Hint("Cast Spell Slot 1");
        var menu = Hint("Show menu");
        Host.EndScene();
        var input = ReInput.players.GetPlayer(0);
        input.Bind(input.controllers.Keyboard, "Telekinesis Spell", "Space");
        input.Bind(input.controllers.Mouse, "Cast Spell Slot 1", "Left Mouse Button");
        var pad = input.AddJoystick();
        input.Bind(pad, "Cast Spell Slot 1", "Button A");
        input.SetLastActiveController(input.controllers.Keyboard);
        Host.Step(0.02f);
        Assert.Equal(("Space", keys.KeyImage, true), (grab.Text.text, grab.Image.sprite, grab.Image.enabled));
        Assert.Equal(("", special, true), (cast.Text.text, cast.Image.sprite, cast.Image.enabled));
        Assert.False(menu.Image.enabled || menu.Text.enabled);
        input.SetLastActiveController(pad);
        Host.Step(0.02f);
        Assert.Equal(("Button A", keys.KeyImage), (cast.Text.text, cast.Image.sprite));
        Assert.False(grab.Image.enabled);
    }
}
