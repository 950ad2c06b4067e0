/*
 * Builds each scene's objects, components and wired fields in code when the engine loads it.
 * MainMenu, Story and Showdown each make one root canvas and fill the game scripts' public fields
 * with children made by UI. Button also records each clickable object under a command word in the
 * shared buttons dictionary that Apply reads. Templates go through Engine.Prefab so they are only
 * cloned and never woken, and objects made inactive stay hidden and unclickable until game code
 * turns them on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TapTapShoot;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code when loaded: the objects, components and fields a scene file would
/// hold, with blank named placeholders for the art and the clips.
/// </summary>
public static partial class Game
{
    public static void MainMenu()
    {
        new GameObject("Options").AddComponent<GameOptions>();
        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.efxSource = UI("Effects", sound.gameObject).AddComponent<AudioSource>();
        sound.musicSource = UI("Music", sound.gameObject).AddComponent<AudioSource>();
        sound.musicSource.clip = new AudioClip("theme");
        // Both flags are set together because this AudioSource plays its clip on the Start message
        // when playOnAwake is set, so the theme starts on the first frame after the load and is
        // marked as looping.
        sound.musicSource.loop = sound.musicSource.playOnAwake = true;

        var canvas = UI("Menu", null);
        var menu = canvas.AddComponent<MainMenu>();
        menu.buttonOn = new Sprite("on");
        menu.buttonOff = new Sprite("off");
        // Button returns the object it registered, so the Image the menu keeps and the "music"
        // command point at the same object.
        menu.musicBtn = Button("MusicButton", canvas, "music", menu.setMusicMute).AddComponent<Image>();
        menu.fxBtn = Button("FxButton", canvas, "fx", menu.setFXMute).AddComponent<Image>();
        Button("StoryButton", canvas, "story", menu.LoadStory);
        menu.exitGameCG = ExitDialog(canvas, menu.Quit);

        var network = new GameObject("NetworkManager");
        var manager = network.AddComponent<NetworkManager>();
        manager.onlineScene = "Showdown";
        manager.playerPrefab = new GameObject("NetPlayer");
        var player = manager.playerPrefab.AddComponent<TapTapShoot.Player>();
        // No hearts location is given here; RpcShowHearts sets it on each machine from the
        // Showdown scene's player or enemy spot.
        player.heartsDisplay = Hearts(player.gameObject, null);
        // Prefab is called after the components are added. It marks the object as an asset and
        // drops it from the engine's object list, so its own Player and HeartsDisplay get no Awake
        // or updates.
        Engine.Prefab(manager.playerPrefab);
        network.AddComponent<MainMenuHost>();
        // The surviving NetworkManager object's host, as the menu is loaded again after a game.
        Button("HostButton", canvas, "host", () => NetworkManager.singleton.GetComponent<MainMenuHost>().CreateRoom());
        // The empty prefix keeps the plain names. This panel hangs under the menu canvas and goes
        // with the scene, unlike the "P2" panel that Start builds without a parent.
        var findRoom = FindRoomPanel("", canvas);
        Button("FindButton", canvas, "find", () => findRoom.SetActive(true));
    }

    public static void Story()
    {
        var canvas = UI("Story", null);
        var master = canvas.AddComponent<MasterStory>();
        master.players = new List<global::Player> { Duelist("Hero", canvas), Duelist("Gunslinger", canvas) };
        var sequencer = canvas.AddComponent<Sequencer>();
        sequencer.my_player = master.players[0];
        sequencer.player_master = master;
        sequencer.tap_handler = Taps(canvas);
        sequencer.action_handler = Actions(canvas);
        sequencer.action_go = sequencer.action_handler.gameObject;
        master.sequencer = sequencer;
        master.readyMSG = UI("ReadyMSG", canvas, false);
        master.startMSG = UI("StartMSG", canvas, false);
        master.victoryImage = UI("VictoryImage", canvas, false);
        master.defeatImage = UI("DefeatImage", canvas, false);
        master.exitGameCG = ExitDialog(canvas, master.QuitGame);
    }

    public static void Showdown()
    {
        var canvas = UI("Showdown", null);
        var manager = canvas.AddComponent<ShowdownManager>();
        // The waiting panel starts inactive and the "cancel" button below is its child, so
        // Clickable rejects "cancel" until the panel is shown.
        manager.waitingMSG = UI("WaitingMSG", canvas, false).AddComponent<WaitingMsgController>();
        manager.waitingMSG.matchNameText = UI("RoomName", manager.waitingMSG.gameObject).AddComponent<Text>();
        // The lookup runs at press time, so it reaches whatever NetworkManager.singleton is then;
        // this scene builds no NetworkManager of its own.
        Button("CancelButton", manager.waitingMSG.gameObject, "cancel", () => NetworkManager.singleton.GetComponent<MainMenuHost>().CancleRoomCreate());
        manager.readyMSG = UI("ReadyMSG", canvas, false);
        manager.startMSG = UI("StartMSG", canvas, false);
        manager.winMSG = UI("WinMSG", canvas, false);
        manager.lostMSG = UI("LostMSG", canvas, false);
        // Both sides get the same figure build. Player.GuiHandler picks one by isLocalPlayer, so
        // each machine draws its own player on the PlayerImage side.
        manager.playerGuiHandler = Gunslinger("PlayerImage", canvas);
        manager.enemyGuiHandler = Gunslinger("EnemyImage", canvas);
        manager.playerImageGO = manager.playerGuiHandler.gameObject;
        manager.enemyImageGO = manager.enemyGuiHandler.gameObject;
        manager.playerHeartsLocation = UI("PlayerHearts", canvas);
        manager.enemyHeartsLocation = UI("EnemyHearts", canvas);
        manager.tapHandler = Taps(canvas);
        manager.actionHandler = Actions(canvas);
        manager.tapSpeed = 5;
        manager.menuSceneName = "Main Menu";
        manager.exitGameCG = ExitDialog(canvas, manager.QuitGame);
    }

    /// <summary>The find-room panel, hidden until opened; prefix tells the second machine's apart.</summary>
    public static GameObject FindRoomPanel(string prefix, GameObject parent)
    {
        var panel = UI(prefix + "FindRoom", parent, false);
        var findRoom = panel.AddComponent<MultiplayMainMenuFindRoom>();
        findRoom.ScrollContent = UI(prefix + "Rooms", panel);
        findRoom.TimeToRefresh = 2;
        // The room item template is made without a parent and turned into a prefab, so it is
        // neither under Rooms nor ever woken. SecondMachine looks for MultiplayMainMenuServerItem
        // components among Rooms' children when joining.
        var item = UI(prefix + "RoomItem", null).AddComponent<MultiplayMainMenuServerItem>();
        item.gameObject.AddComponent<Button>();
        item.RoomNameText = UI(prefix + "RoomNameText", item.gameObject).AddComponent<Text>();
        Engine.Prefab(item.gameObject);
        findRoom.MultiplayMainMenuServerItem = item;
        return panel;
    }

    static global::Player Duelist(string name, GameObject parent)
    {
        var player = UI(name, parent).AddComponent<global::Player>();
        player.playerAnimation = Gunslinger(name + "Image", player.gameObject);
        player.heartsDisplay = Hearts(player.gameObject, UI(name + "Hearts", parent));
        return player;
    }

    static HeartsDisplay Hearts(GameObject owner, GameObject location)
    {
        var hearts = owner.AddComponent<HeartsDisplay>();
        hearts.heartsLocation = location;
        var heart = UI("Heart", null);
        heart.AddComponent<Animator>().clipEvents["Break"] = _ => new[] { "FinishBreakAnimation" };
        heart.AddComponent<HeartController>();
        hearts.heartPrefab = Engine.Prefab(heart);
        return hearts;
    }

    /// <summary>A player's figure: its animator, with the events of the game's clips, and its sounds.</summary>
    static PlayerGUIHandler Gunslinger(string name, GameObject parent)
    {
        var figure = UI(name, parent);
        var anim = figure.AddComponent<Animator>();
        // Reload and Fail share one event list. With isOtherShot true they give HitSound then
        // SetIdle; otherwise they give only SetIdle.
        anim.clipEvents["Reload"] = anim.clipEvents["Fail"] = a => a.GetBool("isOtherShot") ? new[] { "HitSound", "SetIdle" } : new[] { "SetIdle" };
        anim.clipEvents["Dodge"] = _ => new[] { "DodgeSound", "MissedShoot", "SetIdle" };
        // Shoot has three outcomes: Ammo 2 gives ShotSound; Ammo 0 with isOtherShot true gives
        // EmptyShotSound then HitSound; Ammo 0 alone gives only EmptyShotSound. An Ammo that was
        // never set reads as 0.
        anim.clipEvents["Shoot"] = a => a.GetInteger("Ammo") > 0 ? new[] { "ShotSound", "SetIdle" }
            : a.GetBool("isOtherShot") ? new[] { "EmptyShotSound", "HitSound", "SetIdle" } : new[] { "EmptyShotSound", "SetIdle" };
        // Clip events reach only the MonoBehaviours on the animator's own object, so the GUI
        // handler and the sound player go on the figure itself, not on children.
        var gui = figure.AddComponent<PlayerGUIHandler>();
        gui.anim = anim;
        gui.isIdle = true;
        var fx = figure.AddComponent<SoundFXPlayer>();
        fx.audioSource = figure.AddComponent<AudioSource>();
        fx.dodge = new AudioClip("dodge");
        fx.hit = new AudioClip("hit");
        fx.shot = new AudioClip("shot");
        fx.empty_shot = new AudioClip("empty_shot");
        fx.missed_shot = new AudioClip("missed_shot");
        return gui;
    }

    static TapHandler Taps(GameObject parent)
    {
        var taps = UI("Taps", parent).AddComponent<TapHandler>();
        var panel = taps.gameObject;
        taps.timer_go = UI("Timer", panel, false);
        taps.tap_Image = UI("TapImage", panel, false);
        taps.XImage = UI("X", panel, false);
        taps.VImage = UI("V", panel, false);
        taps.hand = UI("Hand", panel, false);
        taps.timerfail = UI("TimerFail", panel, false);
        // The tap button starts inactive, so "tap" is refused until the tap handler shows it.
        taps.tap_button_go = Button("TapButton", panel, "tap", taps.ClickTapButton, false);
        var tumbleweed = UI("Tumbleweed", null);
        tumbleweed.AddComponent<Tumbleweed_Roll>();
        taps.tumbleWeedPrefab = Engine.Prefab(tumbleweed);
        taps.failed_sound = new AudioClip("tap_fail");
        taps.succeeded_sound = new AudioClip("tap_success");
        return taps;
    }

    static ActionHandler Actions(GameObject parent)
    {
        var actions = UI("Actions", parent, false).AddComponent<ActionHandler>();
        var names = new[] { "Reload", "Evade", "Shoot" };
        // The index makes Reload call SetState(1), Evade SetState(2) and Shoot SetState(3). Each
        // lambda gets its own i, so the buttons don't share one value.
        actions.actionsButtons = names.Select((name, i) =>
        {
            var button = Button(name, actions.gameObject, name.ToLower(), () => actions.SetState(i + 1), false);
            button.AddComponent<Image>();
            button.AddComponent<TimerDrop>();
            return button;
        }).ToArray();
        actions.DarkAction = names.Select(name => UI(name + "Dark", actions.gameObject, false)).ToArray();
        actions.failed_to_choose_sound = new AudioClip("choose_fail");
        return actions;
    }

    static CanvasGroup ExitDialog(GameObject parent, Action confirm)
    {
        var dialog = UI("ExitDialog", parent).AddComponent<CanvasGroup>();
        dialog.alpha = 0;
        // The dialog is hidden and not interactable at start, so Clickable, which walks up the
        // parents looking for such a CanvasGroup, refuses the "quit" button until the owning
        // script opens the dialog.
        dialog.interactable = dialog.blocksRaycasts = false;
        Button("ConfirmButton", dialog.gameObject, "quit", confirm);
        return dialog;
    }

    static GameObject Button(string name, GameObject parent, string command, Action press, bool active = true)
    {
        var button = UI(name, parent, active);
        button.AddComponent<Button>();
        buttons[command] = (button, press);
        return button;
    }

    /// <summary>
    /// Every UI object gets a RectTransform. With a null parent it becomes a root object, which the
    /// engine destroys on the next scene load unless it is marked to be kept.
    /// </summary>
    static GameObject UI(string name, GameObject parent, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.parent = parent?.transform;
        g.SetActive(active);
        return g;
    }
}
