/*
 * Builds the scene from an empty engine. It adds the named objects that scripts look up, a
 * GameController carrying the manager scripts, the reference container wired to them, the GUI
 * fields and the prefabs, which leave the scene once stored. Only then does one frame run, so each
 * Start sees its references set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene file holds, as blank placeholders, fills the inspector fields and
/// runs the first frame: the engine's part of the start.
/// </summary>
public static class VaultScene
{
    /// <summary>
    /// Each frame advances Time.deltaTime by this much, which makes fifty frames per simulated
    /// second.
    /// </summary>
    public const float FrameTime = 0.02f;

    public static ReferenceContainerScript Load()
    {
        // Clearing first keeps a second Load from leaving the old objects and prefabs in place.
        Engine.Clear();

        ReferenceContainerScript refs = new GameObject("ReferenceContainer").AddComponent<ReferenceContainerScript>();
        ClickManagerScript clickManager = new GameObject("ClickManager").AddComponent<ClickManagerScript>();
        foreach (string name in Constants.BoxSelectorNames) new GameObject(name);
        foreach (string name in Constants.BoxHighlighterNames) new GameObject(name);
        // DwellerManagerScript finds its selector by this name with GameObject.Find in its Start,
        // so the name must match.
        new GameObject(Constants.DwellerSelectorName);
        foreach (string name in new[] { "DM-CGS-10 (1)", "DM-CGS-18 (1)", "DM-CGS-20 (1)", "DM-CGS-21 (1)", "DM-CGS-28 (1)" })
        {
            new GameObject(name).AddComponent<AudioSource>();
        }

        // The managers start in the order they are added here, because a frame walks each object's
        // components in list order.
        GameObject gameController = new GameObject("GameController");
        refs.StateManagerScript = gameController.AddComponent<StateManagerScript>();
        refs.GridManagerScript = gameController.AddComponent<GridManagerScript>();
        refs.BoxManagerScript = gameController.AddComponent<BoxManagerScript>();
        refs.DwellerManagerScript = gameController.AddComponent<DwellerManagerScript>();
        refs.GuiManagerScript = gameController.AddComponent<GuiManagerScript>();
        refs.MovementManagerScript = gameController.AddComponent<MovementManagerScript>();
        refs.SoundManagerScript = gameController.AddComponent<SoundManagerScript>();
        refs.ClickManagerScript = clickManager;
        refs.MainCameraScript = new GameObject("Main Camera").AddComponent<MainCameraScript>();
        refs.MyEventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        // These are assigned before the first frame so the scripts' Start and Update can reach
        // each other through the container.
        refs.StateManagerScript._Ref = refs;
        refs.BoxManagerScript._Ref = refs;
        refs.DwellerManagerScript._Ref = refs;
        refs.GuiManagerScript._Ref = refs;
        refs.MovementManagerScript._Ref = refs;
        clickManager._Ref = refs;

        GuiManagerScript gui = refs.GuiManagerScript;
        gui.MainGui = new GameObject("MainGui");
        gui.RoomBuildSelDlg = new GameObject("RoomBuildSelDlg");
        gui.DwellerInfoDlgText = new GameObject("DwellerInfoDlg").AddComponent<Text>();
        // The Text sits on the dialog object itself, so hiding the dialog also hides its text from
        // the screen listing.
        gui.DwellerInfoDlg = gui.DwellerInfoDlgText.gameObject;
        gui.RoomInfoDlgText = new GameObject("RoomInfoDlg").AddComponent<Text>();
        gui.RoomInfoDlg = gui.RoomInfoDlgText.gameObject;
        gui.GameStateText = new GameObject("GameStateText").AddComponent<Text>();
        gui.TempInfoText = new GameObject("TempInfo").AddComponent<Text>();
        gui.TempInfo = gui.TempInfoText.gameObject;
        gui.DragCursor = new Texture2D(32, 32) { name = "DragCursor" };

        // prefabs: a box per type and size, a build marker per size and a dweller
        foreach (Constants.BoxType type in Enum.GetValues(typeof(Constants.BoxType)))
        {
            foreach (Constants.BoxSize size in Enum.GetValues(typeof(Constants.BoxSize)))
            {
                // A name is the type name plus the size name, indexed by enum value: Room with
                // Size2 gives "RoomSize2". The name arrays must therefore stay in enum order.
                GameObject box = new GameObject(Constants.BoxModelNamesType[(int)type] + Constants.BoxModelNamesSize[(int)size]);
                BoxScript boxScript = box.AddComponent<BoxScript>();
                boxScript.BoxType = type;
                boxScript.BoxSize = size;
                // A stored prefab leaves the scene, so it never starts, updates or takes clicks.
                // Instantiate copies its enum fields, so clones keep their type and size.
                Resources.Store(box);
            }
        }
        foreach (Constants.BoxSize size in Enum.GetValues(typeof(Constants.BoxSize)))
        {
            GameObject marker = new GameObject(Constants.BoxPossibleLocationMarkerNames[(int)size]);
            marker.AddComponent<BoxBuildMarkerScript>().BoxSize = size;
            Resources.Store(marker);
        }
        Resources.Store(new GameObject(Constants.DwellerModelName));

        Engine.RunFrame(FrameTime);
        return refs;
    }

    // runs frames for that long
    public static void Wait(float seconds)
    {
        // Only whole frames run: wait 0.05 runs frames at t = 0, 0.02 and 0.04, 0.06 seconds in
        // all. Zero or less runs none.
        for (float t = 0f; t < seconds; t += FrameTime) Engine.RunFrame(FrameTime);
    }
}
