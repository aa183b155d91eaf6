using UnityEngine;

/// <summary>
/// Game wide enums, grid dimensions, object names and texts.
/// </summary>
public static class Constants
{
    // size n covers n+1 grid cells
    public enum BoxSize { Size1, Size2, Size3 }
    public enum BoxType { Entrance, Room }
    public enum GameStates { Normal, Building, PressMan, SelMan, DragMan, SelRoom, DragCam, GuiActive }

    public const int GridSizeX = 8;
    public const int GridSizeY = 6;

    // world size of one grid tile
    public const float GridTileWidth = 3f;
    public const float GridTileHeight = 3f;

    /// <summary>
    /// One name per BoxSize, in enum order.
    /// </summary>
    public static readonly string[] BoxSelectorNames = { "BoxSelectorSize1", "BoxSelectorSize2", "BoxSelectorSize3" };
    public static readonly string[] BoxHighlighterNames = { "BoxHighlighterSize1", "BoxHighlighterSize2", "BoxHighlighterSize3" };
    public static readonly string[] BoxPossibleLocationMarkerNames = { "BoxBuildMarkerSize1", "BoxBuildMarkerSize2", "BoxBuildMarkerSize3" };
    public const string DwellerSelectorName = "DwellerSelector";

    // box prefab names are type name plus size name, e.g. "RoomSize2"
    public static readonly string[] BoxModelNamesType = { "Entrance", "Room" };
    public static readonly string[] BoxModelNamesSize = { "Size1", "Size2", "Size3" };
    public const string DwellerModelName = "Dweller";

    public const BoxType VaultEntranceBoxType = BoxType.Entrance;
    public const BoxSize VaultEntranceBoxSize = BoxSize.Size2;
    public static readonly GridIndex VaultEntrancePositionIndex = new GridIndex(0, GridSizeY - 1);

    public const string BoxTypeEntranceInfoText = "Vault entrance: new dwellers arrive here.";
    // one text per BoxType, in enum order
    public static readonly string[] BoxTypeInfoTexts =
    {
        BoxTypeEntranceInfoText,
        "Room: one dweller per cell."
    };

    // dwellers stand in front of a room and pass behind it when changing rows
    public static readonly Vector3 DwellerPositionOffset = new Vector3(0f, 0f, -1f);
    public static readonly Vector3 DwellerBGPositionOffset = new Vector3(0f, 0f, 1f);
    public const float DwellerSpeed = 3f;
    public static readonly string[] DwellerNames = { "Alice", "Bob", "Carol", "Dave", "Eve", "Frank" };

    /// <summary>
    /// Points outside the vault that lead a new dweller to the entrance door.
    /// </summary>
    public static readonly Vector3[] ManInitialPath =
    {
        new Vector3(-4f * GridTileWidth, (GridSizeY - 1) * GridTileHeight, -1f),
        new Vector3(-1f * GridTileWidth, (GridSizeY - 1) * GridTileHeight, -1f)
    };

    public const float TempInfoDuration = 3f;
}
