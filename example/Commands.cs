using System;
using System.Collections.Generic;
using System.Linq;
using TapTapShoot;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start's part of the engine: registers the scenes and turns typed commands into the clicks
/// and keys a player would give, each only where its button shows and can be clicked.
/// </summary>
public static partial class Game
{
    static readonly Dictionary<string, (GameObject button, Action press)> buttons = new Dictionary<string, (GameObject, Action)>();
    static readonly Dictionary<string, PlayerState> choices = new Dictionary<string, PlayerState>
    {
        ["reload"] = PlayerState.Relode, ["evade"] = PlayerState.Evade, ["shoot"] = PlayerState.Shoot, ["failed"] = PlayerState.Failed,
    };
    static GameObject secondMachine;

    /// <summary>Registers the scenes in build order and loads the first at the end of the next frame.</summary>
    public static void Start()
    {
        Engine.Reset();
        SoundManager.instance = null;
        GameOptions.singleton = null;
        ShowdownManager.singleton = null;
        Engine.AddScene("Main Menu", () => Scene(MainMenu));
        Engine.AddScene("Story", () => Scene(Story));
        Engine.AddScene("Showdown", () => Scene(Showdown));
        // The second machine's menu, kept out of scene loads since both machines share this process.
        Engine.Build(() => secondMachine = FindRoomPanel("P2", null));
        UnityEngine.Object.DontDestroyOnLoad(secondMachine);
        SceneManager.LoadScene(0);
    }

    public static void Apply(string command)
    {
        if (command == "esc")
            Engine.Press(KeyCode.Escape);
        else if (command.StartsWith("p2 "))
            SecondMachine(command.Substring(3));
        else if (buttons.TryGetValue(command, out var button) && Clickable(button.button))
            button.press();
        else
            NotOnScreen(command);
    }

    static void SecondMachine(string command)
    {
        TapTapShoot.Player Joined() => ShowdownManager.singleton?.players.FirstOrDefault(p => !p.isLocalPlayer && p.gameObject.activeInHierarchy);
        var room = secondMachine.GetComponent<MultiplayMainMenuFindRoom>().ScrollContent.transform.Cast<Transform>()
            .Select(t => t.GetComponent<MultiplayMainMenuServerItem>())
            .FirstOrDefault(item => command == "join " + item.RoomName && Clickable(item.gameObject));
        if (command == "find")
            secondMachine.SetActive(true);
        else if (room != null)
        {
            room.JoinGame();
            // A joined machine leaves its menu for the game.
            if (Joined() != null) secondMachine.SetActive(false);
        }
        else if (choices.TryGetValue(command, out var choice) && Joined()?.state == PlayerState.Choose)
            Joined().CmdSendAction(choice);
        else
            NotOnScreen("p2 " + command);
    }

    static void Scene(Action build)
    {
        buttons.Clear();
        build();
    }

    static bool Clickable(GameObject button)
    {
        for (var t = button.transform; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>()?.interactable == false) return false;
        return button.activeInHierarchy && button.GetComponent<Button>().interactable;
    }

    static void NotOnScreen(string command) => Engine.Screen.WriteLine(command + ": not on screen");
}
