/*
 * Builds small Unity scenes in code and drives them through the shared World host to check popups,
 * keybinding hints and controller selection. Most tests call Managers between Host.BeginScene and
 * Host.EndScene, so the GUI manager, its three popup prefabs, the keyboard map and the controller
 * map manager exist before the scene starts. After that, input is set through Rewired player 0 or
 * Input.mousePosition, time is advanced with Run or Host.Step, and the spawned popups are found
 * with FindObjectOfType. Lines turns a popup's action rows into "label:key" strings, so one array
 * comparison checks every row.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests : World
{
    /// <summary>
    /// Set by Managers and read by the tests that spawn popups or edit the keyboard map's sprites.
    /// </summary>
    GUIManager gui;
    ControllerMapManager maps;
    KeyboardMap keys;

    /// <summary>
    /// Creates a GameObject with one component of type T. When a parent is given it is attached
    /// with worldPositionStays false, so it keeps its local transform.
    /// </summary>
    static T New<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent)
        {
            go.transform.SetParent(parent, false);
        }
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Builds a KeybindImage for one action with an Image and a child Text named Key. Lines reads
    /// this hint's Text, and the hint test reads both its Image and its Text.
    /// </summary>
    static KeybindImage Hint(string action, Transform parent = null)
    {
        var hint = New<KeybindImage>("Hint", parent);
        hint.gameObject.AddComponent<Image>();
        New<Text>("Key", hint.transform);
        hint.Keybind = action;
        return hint;
    }

    /// <summary>
    /// Gives a popup prefab a PopupAction whose rows are copies of a Text prefab holding an unbound
    /// hint. Lines later reads each row's Text as the action label.
    /// </summary>
    static void Actions(Component popup)
    {
        var actions = popup.gameObject.AddComponent<PopupAction>();
        actions.ActionContainer = popup.transform;
        actions.ActionLinePrefab = New<Text>("Line");
        Hint("", actions.ActionLinePrefab.transform);
        Host.MakeAsset(actions.ActionLinePrefab.gameObject);
    }

    /// <summary>
    /// Must run inside BeginScene/EndScene, because the prefabs and managers are created as scene
    /// objects and then registered through Host.MakeAsset or Asset.
    /// </summary>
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
        // The Slider and the HealthSlider share one GameObject, so the test can read the slider
        // value through popup.Health.
        gui.PuppetPopupPrefab.Health = New<Slider>("Health", gui.PuppetPopupPrefab.transform).gameObject.AddComponent<HealthSlider>();
        Actions(gui.PuppetPopupPrefab);
        var icon = gui.IconPopupPrefab = New<IconPopup>("Icon popup");
        icon.Title = New<Text>("Title", icon.transform);
        icon.Description = New<Text>("Description", icon.transform);
        icon.Image = icon.gameObject.AddComponent<Image>();
        Host.MakeAsset(icon.gameObject);
        Host.MakeAsset(gui.PopupPrefab.gameObject);
        Host.MakeAsset(gui.PuppetPopupPrefab.gameObject);
        keys = Asset<KeyboardMap>();
        keys.KeyImage = new Sprite { name = "key" };
        maps = New<ControllerMapManager>("Maps");
        maps.Data = Asset<ControllerMapData>();
        maps.Data.KeyboardMap = keys;
    }

    /// <summary>
    /// Example: a Text row reading "Telekinesis" whose hint text is enabled and shows "Right Mouse
    /// Button" gives "Telekinesis:Right Mouse Button". When the hint's Text is disabled, "-" is
    /// used in place of the key name.
    /// </summary>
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
        // A mask of 1 is 1 << 0, the Default layer, which is the layer of the skeleton's collider.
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
        // The cursor is placed at (960, 540) and the camera sits at z -10 facing the collider at
        // the origin.
        Input.mousePosition = new Vector3(960, 540, 0);
        Run(0.1f);
        var popup = Object.FindObjectOfType<PuppetPopup>();
        Assert.Equal("Bonehead", popup.Name.text);
        Assert.Equal(Color.red, popup.Name.color);
        Assert.Equal(7f, popup.Health.GetComponent<Slider>().value);
        // Only Telekinesis has a binding, so it is the only row that shows a key name.
        Assert.Equal(new[] { "Talk to:-", "Telekinesis:Right Mouse Button", "Command minions:-" }, Lines(popup));
        Input.mousePosition = Vector3.zero;
        Run(0.1f);
        // Assert.False on a component uses Unity's bool conversion, which is false once the object
        // has been destroyed.
        Assert.False(popup);
        Input.mousePosition = new Vector3(960, 540, 0);
        Run(0.1f);
        Assert.True(Object.FindObjectOfType<PuppetPopup>());
        // Destroying the hovered puppet must also close its popup, even though the cursor never
        // leaves.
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
        // Each popup is spawned under an owner id. The second one starts at the mouse position set
        // just above.
        var first = gui.SpawnPopup(1);
        var second = gui.SpawnPopup(2);
        Assert.Equal(new Vector3(100, 200, 0), second.transform.position);
        // Closing owner 1 must leave owner 2's popup alone. The step lets the frame end before the
        // destroyed check.
        gui.DestroyPopup(1);
        Host.Step(0.02f);
        Assert.False(first);
        Assert.True(second);
        gui.DestroyPopup(2);
        var third = gui.SpawnPopup(3);
        // Owner 0 closes every open popup: second was already closed by its owner, and third is
        // closed by this call.
        gui.DestroyPopup(0);
        Host.Step(0.02f);
        Assert.False(second);
        Assert.False(third);
    }

    [Fact]
    public void TheActiveControllerIsTheLastUsedDeviceOrTheFirstJoystick()
    {
        // This test uses only a ControllerMapManager, with no GUI or popup setup.
        maps = Activate(Make("Maps")).AddComponent<ControllerMapManager>();
        int changes = 0;
        maps.OnActiveControllerChanged += () => changes++;
        var input = ReInput.players.GetPlayer(0);
        Host.Step(0.02f);
        // With no joystick and no last-used device, the mouse and keyboard are active together.
        Assert.Equal(new Controller[] { input.controllers.Mouse, input.controllers.Keyboard }, maps.ActiveControllers);
        var pad = input.AddJoystick();
        Host.Step(0.02f);
        Assert.Same(pad, maps.ActiveController);
        input.SetLastActiveController(input.controllers.Keyboard);
        Host.Step(0.02f);
        // Setting the keyboard as last used makes the mouse the single ActiveController, because
        // it comes first in the shared mouse-and-keyboard set.
        Assert.Same(input.controllers.Mouse, maps.ActiveController);
        var second = input.AddJoystick();
        input.SetLastActiveController(second);
        Run(0.1f);
        Assert.Equal(new Controller[] { second }, maps.ActiveControllers);
        // The count of 4 matches the four controller sets asserted above.
        Assert.Equal(4, changes);
    }

    [Fact]
    public void AHintShowsTheKeyNameItsSpecialSpriteOrNothing()
    {
        Host.BeginScene();
        Managers();
        var special = new Sprite { name = "mouse" };
        // Only the keyboard map's special sprite for "Left Mouse Button" is set, so every other
        // key falls back to keys.KeyImage.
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
        // A keyboard binding shows its key name over the plain KeyImage sprite.
        Assert.Equal(("Space", keys.KeyImage, true), (grab.Text.text, grab.Image.sprite, grab.Image.enabled));
        // A key with a special sprite shows the sprite and empty text.
        Assert.Equal(("", special, true), (cast.Text.text, cast.Image.sprite, cast.Image.enabled));
        // "Show menu" has no binding, so its hint hides both its image and its text.
        Assert.False(menu.Image.enabled || menu.Text.enabled);
        input.SetLastActiveController(pad);
        Host.Step(0.02f);
        // Once the pad is the active controller, the same hint switches to the pad binding.
        // Telekinesis has no pad binding, so its image is hidden.
        Assert.Equal(("Button A", keys.KeyImage), (cast.Text.text, cast.Image.sprite));
        Assert.False(grab.Image.enabled);
    }

    [Fact]
    public void HoverTextOffersTelekinesisOnlyWhenItCanBePickedUp()
    {
        Host.BeginScene();
        Managers();
        var rock = New<TextOnHover>("Rock");
        rock.PickupName = "Rock";
        rock.PickupDescription = "Heavy";
        rock.gameObject.AddComponent<Pickupable>().CanPickUp = true;
        var sign = New<Pickupable>("Sign").gameObject.AddComponent<TextOnHover>();
        Host.EndScene();
        Host.Step(0.02f);
        rock.OnCursorEnter();
        Host.Step(0.02f);
        var popup = Object.FindObjectOfType<GenericPopup>();
        // The Telekinesis row appears because the rock's Pickupable has CanPickUp set. Its key
        // shows "-" because no binding was made in this test.
        Assert.Equal(new[] { "Rock", "Heavy", "Telekinesis:-" }, new[] { popup.Title.text, popup.Description.text }.Concat(Lines(popup)));
        rock.OnCursorExit();
        Host.Step(0.02f);
        Assert.False(popup);
        // The sign's Pickupable keeps its default CanPickUp, so its popup has no action rows. The
        // popup is found without a step, which shows it is spawned during OnCursorEnter.
        sign.OnCursorEnter();
        popup = Object.FindObjectOfType<GenericPopup>();
        Assert.Empty(Lines(popup));
        Object.Destroy(sign.gameObject);
        Host.Step(0.02f);
        Assert.False(popup);
    }

    [Fact]
    public void AnItemIconShowsItsPopupAndAClickInTheDialogDropsTheItem()
    {
        Host.BeginScene();
        Managers();
        New<EventManager>("Events");
        // The common-rarity chest prefab is the object the dropped item is placed into.
        New<PuppetManager>("Puppets").ItemChests[ItemRarity.Common] = Host.MakeAsset(New<ItemChest>("Chest").gameObject).GetComponent<ItemChest>();
        var puppet = New<Puppet>("Bones");
        puppet.Origin = puppet.transform;
        var dialog = New<PuppetDialog>("Dialog");
        dialog.PuppetName = New<Text>("Name", dialog.transform);
        dialog.HealthSlider = New<Slider>("Health", dialog.transform).gameObject.AddComponent<HealthSlider>();
        dialog.ItemContainer = dialog.transform;
        dialog.ItemPrefab = New<Image>("Item").gameObject.AddComponent<ItemGUI>();
        Host.MakeAsset(dialog.ItemPrefab.gameObject);
        Host.EndScene();
        var helm = Asset<EquipmentItem>();
        helm.Name = "Helm";
        helm.ItemColor = Color.yellow;
        puppet.AddItem(helm);
        Host.Step(0.02f);
        // Selecting the puppet fills the dialog with one ItemGUI per item, created from
        // ItemPrefab.
        EventManager.Instance.BroadcastPuppetSelected(puppet);
        var icon = dialog.GetComponentInChildren<ItemGUI>();
        icon.MouseOver();
        var popup = Object.FindObjectOfType<IconPopup>();
        // The popup title takes both the item's name and its ItemColor.
        Assert.Equal(("Helm", Color.yellow), (popup.Title.text, popup.Title.color));
        icon.MouseExit();
        Host.Step(0.02f);
        Assert.False(popup);
        icon.MouseOver();
        // Clicking while hovering closes the popup, removes the helm from the puppet and leaves it
        // in an ItemChest.
        icon.MouseClick();
        Host.Step(0.02f);
        Assert.Null(Object.FindObjectOfType<IconPopup>());
        Assert.Empty(puppet.State.EquippedItems);
        Assert.Same(helm, Object.FindObjectOfType<ItemChest>().ContainingItem);
    }

    [Fact]
    public void ThePopupFollowsTheMouseAndFlipsItsPivotAtTheEdges()
    {
        var screen = Activate(Make("Screen")).AddComponent<RectTransform>();
        // The screen is 800x600 and the popup is 200x100.
        screen.sizeDelta = new Vector2(800, 600);
        var rect = Make("Popup", screen).AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(200, 100);
        Input.mousePosition = new Vector3(700, 50, 0);
        rect.gameObject.AddComponent<ChangePivotWhenOutsideScreen>();
        Run(0.1f);
        // At mouse (700, 50), 700 + 200 = 900 exceeds the 800 width, so the x pivot is 1 and the
        // popup's right edge sits at the mouse.
        Assert.Equal((new Vector2(1, 0), new Vector3(700, 50, 0)), (rect.pivot, rect.position));
        Input.mousePosition = new Vector3(590, 300, 0);
        Run(0.06f);
        Assert.Equal(new Vector2(1, 1), rect.pivot);
        Input.mousePosition = new Vector3(570, 300, 0);
        Run(0.1f);
        // The asserted position stays at (590, 300) even though the mouse is now at x 570, while
        // the x pivot goes back to 0.
        Assert.Equal((new Vector2(0, 1), new Vector3(590, 300, 0)), (rect.pivot, rect.position));
    }
}
