/*
 * Plays the vault game without a screen. Each test instance loads the scene in the field
 * initializer, and the constructor runs one frame so the entrance exists. The test then calls the
 * manager scripts directly and moves game time forward with Frame or VaultScene.Wait. Results are
 * read back from grid lookups, from scene objects found by name, from GUI objects and from console
 * text captured by Output. Parallel runs are disabled because every test works on the shared
 * static Engine scene and redirects the process-wide Console, so two tests running at once would
 * mix scenes and output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene and plays the game through its scripts.
/// </summary>
public class VaultTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this initializer loads the scene once per
    /// test, before the constructor body runs.
    /// </summary>
    private readonly ReferenceContainerScript _Ref = VaultScene.Load();
    private readonly Guid _Entrance;

    public VaultTests()
    {
        Frame();    // the entrance, made in the first frame, starts in this one
        _Entrance = _Ref.BoxManagerScript.GetBoxVaultEntrance();
    }

    private static void Frame()
    {
        Engine.RunFrame(VaultScene.FrameTime);
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter while action runs and returns what was written. The
    /// finally puts the old writer back even if action throws, so later tests do not write into
    /// this buffer.
    /// </summary>
    private static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Adds a room, runs one frame so the new box has had its first frame, then reads its Guid back
    /// from the grid cell; Guid.Empty means nothing landed there.
    /// </summary>
    private Guid Build(Constants.BoxSize size, int x, int y)
    {
        _Ref.BoxManagerScript.AddBox(Constants.BoxType.Room, size, new GridIndex(x, y));
        Frame();
        return Box(x, y);
    }

    /// <summary>
    /// An empty cell gives Guid.Empty, as the removal test asserts.
    /// </summary>
    private Guid Box(int x, int y)
    {
        return _Ref.GridManagerScript.GetBoxGuidAtGridPosition(new GridIndex(x, y));
    }

    private static GameObject[] Named(string prefix)
    {
        return Engine.Scene.Where(go => go.name.StartsWith(prefix)).ToArray();
    }

    /// <summary>
    /// Dweller objects are named "Dweller " followed by their Guid, so the Guid is parsed from the
    /// rest of the name; Guid.Parse throws if any object with that prefix has a suffix that is not
    /// a Guid.
    /// </summary>
    private static Guid[] Dwellers()
    {
        return Named("Dweller ").Select(go => Guid.Parse(go.name.Substring("Dweller ".Length))).ToArray();
    }

    private static Vector3 Position(Guid dweller)
    {
        return GameObject.Find("Dweller " + dweller).transform.position;
    }

    /// <summary>
    /// Each build marker becomes "size x,y", for example "Size1 2,5", sorted so that asserts do not
    /// depend on scene order.
    /// </summary>
    private static string[] Markers()
    {
        return Named("BoxBuildMarker").Select(go => go.GetComponent<BoxBuildMarkerScript>())
            .Select(marker => marker.BoxSize + " " + marker.PosIndex.X + "," + marker.PosIndex.Y).OrderBy(s => s).ToArray();
    }

    /// <summary>
    /// Returns null while the temporary info panel is hidden, so asserts can tell a hidden panel
    /// apart from one showing text.
    /// </summary>
    private string TempInfo()
    {
        return _Ref.GuiManagerScript.TempInfo.activeSelf ? _Ref.GuiManagerScript.TempInfoText.text : null;
    }

    /// <summary>
    /// Turns a path into (x, y) tuples for comparison; a path with no route gives an empty array.
    /// </summary>
    private static (int, int)[] Cells(System.Collections.Generic.List<GridIndex> path)
    {
        return path.Select(index => (index.X, index.Y)).ToArray();
    }

    /// <summary>
    /// Waits 6 s, which the entrance walk test shows is enough to reach (0, 15, -1). The newest
    /// dweller is taken as the last one found, which assumes the scene lists it last.
    /// </summary>
    private Guid NewDweller()
    {
        _Ref.MovementManagerScript.AssignNewDwellerToEntranceBox();
        VaultScene.Wait(6f);
        return Dwellers().Last();
    }

    [Fact]
    public void StartBuildsTheEntranceAndTheNormalGui()
    {
        // The asserts below show that the Size2 entrance is stored at cell (1, GridSizeY - 1) with
        // its object at world (0, 15, 0), and that no selector or highlighter object exists before
        // anything is selected.
        Assert.NotEqual(Guid.Empty, _Entrance);
        Assert.Equal(_Entrance, Box(1, Constants.GridSizeY - 1));
        Assert.Equal(new Vector3(0f, 15f, 0f), Named("EntranceSize2")[0].transform.position);
        Assert.All(Constants.BoxSelectorNames.Concat(Constants.BoxHighlighterNames).Append(Constants.DwellerSelectorName),
            name => Assert.Null(GameObject.Find(name)));
        Assert.Equal(Constants.GameStates.Normal, _Ref.StateManagerScript.GetGameState());
        Assert.True(_Ref.GuiManagerScript.MainGui.activeSelf);
        Assert.False(_Ref.GuiManagerScript.RoomBuildSelDlg.activeSelf);
        Assert.False(_Ref.GuiManagerScript.DwellerInfoDlg.activeSelf);
        Assert.False(_Ref.GuiManagerScript.RoomInfoDlg.activeSelf);
    }

    [Fact]
    public void BuildSpotsReplaceTheEarlierMarkers()
    {
        _Ref.BoxManagerScript.ShowPossibleBoxPositions(Constants.BoxSize.Size1);
        _Ref.BoxManagerScript.ShowPossibleBoxPositions(Constants.BoxSize.Size2);

        // The second call replaces the Size1 markers instead of adding to them, which leaves only
        // the Size2 spot beside the entrance.
        Assert.Equal(new[] { "Size2 2,5" }, Markers());
    }

    [Fact]
    public void BuildSpotsShiftLeftBySizeAndGoVerticalOnlyBetweenSingleRooms()
    {
        // Worked case with one extra room at (5, 3). A Size3 spot must end next to it, so it
        // starts at 5 - 3 = 2, and none goes above or below it. Size1 spots sit on all four sides,
        // at (4, 3), (6, 3), (5, 2) and (5, 4), plus (2, 5) beside the entrance.
        Build(Constants.BoxSize.Size1, 5, 3);

        _Ref.BoxManagerScript.ShowPossibleBoxPositions(Constants.BoxSize.Size3);
        Assert.Equal(new[] { "Size3 2,3", "Size3 2,5" }, Markers());

        _Ref.BoxManagerScript.ShowPossibleBoxPositions(Constants.BoxSize.Size1);
        Assert.Equal(new[] { "Size1 2,5", "Size1 4,3", "Size1 5,2", "Size1 5,4", "Size1 6,3" }, Markers());
    }

    [Fact]
    public void ClickingAMarkerBuildsALinkedRoom()
    {
        _Ref.BoxManagerScript.ShowPossibleBoxPositions(Constants.BoxSize.Size1);
        _Ref.StateManagerScript.SetGameState(Constants.GameStates.Building);
        Frame();

        // The first marker found is the only Size1 spot, (2, 5). The asserts then expect a path
        // through both entrance cells to it, no markers left and the state back at Normal.
        string output = Output(() => Named("BoxBuildMarker")[0].SendMessage("OnMouseUp"));
        Frame();

        Assert.Contains("DM-CGS-10 (1) plays", output);
        Assert.NotEqual(Guid.Empty, Box(2, 5));
        Assert.Equal(new[] { (0, 5), (1, 5), (2, 5) }, Cells(_Ref.GridManagerScript.FindPath(new GridIndex(0, 5), new GridIndex(2, 5))));
        Assert.Empty(Markers());
        Assert.Equal(Constants.GameStates.Normal, _Ref.StateManagerScript.GetGameState());
    }

    [Fact]
    public void SelectingAndHighlightingARoom()
    {
        // Selector names are indexed by size as these asserts use them: [1] for the Size2 entrance
        // and [0] for a single room. Cell (2, 5) maps to world (6, 15).
        _Ref.StateManagerScript.SetGameState(Constants.GameStates.SelRoom, _Entrance);
        Assert.Equal(new Vector3(0f, 15f, 0f), GameObject.Find(Constants.BoxSelectorNames[1]).transform.position);
        Assert.True(_Ref.GuiManagerScript.RoomInfoDlg.activeSelf);
        Assert.Equal(Constants.BoxTypeEntranceInfoText, _Ref.GuiManagerScript.RoomInfoDlgText.text);

        Guid room = Build(Constants.BoxSize.Size1, 2, 5);
        _Ref.StateManagerScript.SetGameState(Constants.GameStates.SelRoom, room);
        Assert.Null(GameObject.Find(Constants.BoxSelectorNames[1]));
        Assert.Equal(new Vector3(6f, 15f, 0f), GameObject.Find(Constants.BoxSelectorNames[0]).transform.position);
        Assert.Equal(Constants.BoxTypeInfoTexts[(int)Constants.BoxType.Room], _Ref.GuiManagerScript.RoomInfoDlgText.text);

        _Ref.BoxManagerScript.HighlightBox(room);
        Assert.Equal(new Vector3(6f, 15f, 0f), GameObject.Find(Constants.BoxHighlighterNames[0]).transform.position);
    }

    [Fact]
    public void RemovingARoomUnlinksAndDestroysIt()
    {
        // The room at (2, 5) links only to the entrance, so it can be removed; afterwards the cell
        // is empty, no path reaches it and no RoomSize1 object is left.
        Guid room = Build(Constants.BoxSize.Size1, 2, 5);

        string output = Output(() => _Ref.BoxManagerScript.RemoveBox(room));

        Assert.Contains("DM-CGS-28 (1) plays", output);
        Assert.Equal(Guid.Empty, Box(2, 5));
        Assert.Empty(_Ref.GridManagerScript.FindPath(new GridIndex(1, 5), new GridIndex(2, 5)));
        Assert.Empty(Named("RoomSize1"));
    }

    [Fact]
    public void RemovingIsRefusedForTheEntranceALinkedRoomAndAnOccupiedRoom()
    {
        Guid room = Build(Constants.BoxSize.Size1, 2, 5);
        Guid below = Build(Constants.BoxSize.Size1, 2, 4);
        Guid dweller = NewDweller();
        _Ref.MovementManagerScript.AssignDwellerToNewBox(dweller, below);

        _Ref.BoxManagerScript.RemoveBox(_Entrance);
        Assert.Equal("Can't remove Entrance room!", TempInfo());
        _Ref.BoxManagerScript.RemoveBox(room);
        Assert.Equal("Can't remove linked room!", TempInfo());
        _Ref.BoxManagerScript.RemoveBox(below);
        Assert.Equal("Can't remove. Dweller assigned!", TempInfo());

        Assert.Equal(new[] { _Entrance, room, below }, new[] { Box(0, 5), Box(2, 5), Box(2, 4) });
    }

    [Fact]
    public void NewDwellersWalkIntoTheEntranceUntilItIsFull()
    {
        // Checked straight away, before any frame: the dweller already exists, belongs to the
        // entrance and stands at the start of ManInitialPath. After 1 s it is at x = -9 to one
        // decimal place.
        _Ref.MovementManagerScript.AssignNewDwellerToEntranceBox();
        Guid first = Dwellers().Single();
        Assert.Equal("New Dweller incoming: " + _Ref.DwellerManagerScript.GetDwellerName(first), TempInfo());
        Assert.Equal(_Entrance, _Ref.BoxManagerScript.GetBoxWhereDwellerIsIn(first));
        Assert.Equal(Constants.ManInitialPath[0], Position(first));
        VaultScene.Wait(1f);
        Assert.Equal(-9f, Position(first).x, 1);
        VaultScene.Wait(5f);
        Assert.Equal(new Vector3(0f, 15f, -1f), Position(first));

        // The entrance takes the second dweller and refuses the third, so two dwellers exist.
        _Ref.MovementManagerScript.AssignNewDwellerToEntranceBox();
        _Ref.MovementManagerScript.AssignNewDwellerToEntranceBox();
        Assert.Equal("No space in Entrance room!", TempInfo());
        Assert.Equal(2, Dwellers().Length);
    }

    [Fact]
    public void SelectingADwellerShowsItsSelectorAndInfo()
    {
        Guid dweller = NewDweller();

        // PressMan places the dweller selector on the dweller. SelMan, called without a Guid, then
        // shows that same dweller's name in the info dialog.
        _Ref.StateManagerScript.SetGameState(Constants.GameStates.PressMan, dweller);
        Assert.Equal(Position(dweller), GameObject.Find(Constants.DwellerSelectorName).transform.position);

        _Ref.StateManagerScript.SetGameState(Constants.GameStates.SelMan);
        Assert.True(_Ref.GuiManagerScript.DwellerInfoDlg.activeSelf);
        Assert.Equal(_Ref.DwellerManagerScript.GetDwellerName(dweller), _Ref.GuiManagerScript.DwellerInfoDlgText.text);
    }

    [Fact]
    public void AMovedDwellerWalksTheRouteBehindTheRoomsBetweenRows()
    {
        Build(Constants.BoxSize.Size1, 2, 5);
        Guid room = Build(Constants.BoxSize.Size1, 2, 4);
        Guid dweller = NewDweller();

        _Ref.MovementManagerScript.AssignDwellerToNewBox(dweller, room);
        // Frames are sampled one at a time so that points passed on the way can be checked. The
        // route steps back to z = 1 at both (6, 15) and (6, 12), then ends at z = -1 in the lower
        // room.
        Vector3[] walked = Enumerable.Range(0, 300).Select(i => { Frame(); return Position(dweller); }).ToArray();

        Assert.Equal(room, _Ref.BoxManagerScript.GetBoxWhereDwellerIsIn(dweller));
        Assert.Equal(new Vector3(6f, 12f, -1f), walked.Last());
        Assert.Contains(new Vector3(6f, 15f, 1f), walked);
        Assert.Contains(new Vector3(6f, 12f, 1f), walked);
    }

    [Fact]
    public void MovingIntoAFullRoomTradesWithItsFirstDweller()
    {
        Guid room = Build(Constants.BoxSize.Size1, 2, 5);
        Guid first = NewDweller();
        Guid second = NewDweller();
        // Each move gets 3 s. Moving the second dweller into the occupied room sends the first
        // dweller back to the entrance, so they trade places.
        _Ref.MovementManagerScript.AssignDwellerToNewBox(first, room);
        VaultScene.Wait(3f);

        _Ref.MovementManagerScript.AssignDwellerToNewBox(second, room);
        VaultScene.Wait(3f);

        Assert.Equal(room, _Ref.BoxManagerScript.GetBoxWhereDwellerIsIn(second));
        Assert.Equal(_Entrance, _Ref.BoxManagerScript.GetBoxWhereDwellerIsIn(first));
        Assert.Equal(new Vector3(6f, 15f, -1f), Position(second));
        Assert.Equal(new Vector3(0f, 15f, -1f), Position(first));
    }

    [Fact]
    public void KickingADwellerTakesItOutOfTheVault()
    {
        Guid kept = NewDweller();
        Guid kicked = NewDweller();
        string name = _Ref.DwellerManagerScript.GetDwellerName(kicked);
        // The kept dweller is selected first, to show that kicking the other one still returns the
        // game to Normal and frees an entrance slot.
        _Ref.StateManagerScript.SetGameState(Constants.GameStates.PressMan, kept);

        _Ref.MovementManagerScript.DeleteDwellerFromVault(kicked);

        Assert.Equal("Dweller kicked: " + name, TempInfo());
        Assert.Equal(new[] { kept }, Dwellers());
        Assert.Equal(Guid.Empty, _Ref.BoxManagerScript.GetBoxWhereDwellerIsIn(kicked));
        Assert.True(_Ref.BoxManagerScript.IsFreeDwellerSlotAvailable(_Entrance));
        Assert.Equal(Constants.GameStates.Normal, _Ref.StateManagerScript.GetGameState());
    }

    [Fact]
    public void GameStatesSetTextCursorAndDialogsAndTheTempInfoHides()
    {
        string output = Output(() => _Ref.StateManagerScript.SetGameState(Constants.GameStates.DragMan));
        Assert.Contains("DM-CGS-21 (1) plays", output);
        Assert.Equal("DragMan", _Ref.GuiManagerScript.GameStateText.text);
        Assert.Same(_Ref.GuiManagerScript.DragCursor, UnityEngine.Cursor.Current);
        Assert.False(_Ref.GuiManagerScript.MainGui.activeSelf);

        _Ref.StateManagerScript.SetGameState(Constants.GameStates.SelRoom, _Entrance);
        _Ref.StateManagerScript.SetGameState(Constants.GameStates.Normal);
        Assert.Null(UnityEngine.Cursor.Current);
        Assert.Null(GameObject.Find(Constants.BoxSelectorNames[1]));
        Assert.False(_Ref.GuiManagerScript.RoomInfoDlg.activeSelf);
        Assert.True(_Ref.GuiManagerScript.MainGui.activeSelf);

        // The temporary info is still visible at 2.5 s and hidden by 3.5 s, so it disappears
        // somewhere in between.
        output = Output(() => _Ref.GuiManagerScript.Initiate_TempInfo("Hello"));
        Assert.Contains("DM-CGS-18 (1) plays", output);
        VaultScene.Wait(2.5f);
        Assert.Equal("Hello", TempInfo());
        VaultScene.Wait(1f);
        Assert.Null(TempInfo());
    }

    [Fact]
    public void PathsAreShortestAndFollowOnlyLinks()
    {
        // Layout for the path asserts: a 2 by 2 square of single rooms in columns 2 and 3 on rows
        // 4 and 5, a triple room from (4, 4), a single room at (4, 5) and a room at (7, 0) with no
        // neighbours.
        Build(Constants.BoxSize.Size1, 2, 5);
        Build(Constants.BoxSize.Size1, 2, 4);
        Build(Constants.BoxSize.Size1, 3, 4);
        Build(Constants.BoxSize.Size1, 3, 5);
        Build(Constants.BoxSize.Size3, 4, 4);
        Build(Constants.BoxSize.Size1, 4, 5);
        Build(Constants.BoxSize.Size1, 7, 0);

        // a square of single rooms: the direct way, not around
        Assert.Equal(new[] { (2, 5), (3, 5) }, Cells(_Ref.GridManagerScript.FindPath(new GridIndex(2, 5), new GridIndex(3, 5))));
        // no vertical link onto a triple room
        Assert.Equal(new[] { (4, 5), (3, 5), (3, 4), (4, 4) }, Cells(_Ref.GridManagerScript.FindPath(new GridIndex(4, 5), new GridIndex(4, 4))));
        // Nothing links the room at (7, 0), so there is no path and the result is empty.
        Assert.Empty(_Ref.GridManagerScript.FindPath(new GridIndex(0, 5), new GridIndex(7, 0)));
    }

    [Fact]
    public void TheStartedGameTakesThePlayersActions()
    {
        // Scripted input for Main, one command per line. "click 6 15" hits the Size1 marker at
        // world (6, 15), and "bogus" is a command the game does not know.
        Console.SetIn(new StringReader("BoxManagerScript.ShowPossibleBoxPositions Size1\nclick 6 15\n"
            + "MovementManagerScript.AssignNewDwellerToEntranceBox\nwait 6\nBoxManagerScript.GetBoxVaultEntrance\nscreen\nbogus\n"));

        string output = Output(Program.Main);

        // The \1 back-reference requires the Guid printed by GetBoxVaultEntrance to match the
        // BoxGuid shown for the entrance in the screen dump.
        Assert.Matches("\n([-0-9a-f]{36})\n[\\s\\S]*BoxType=Entrance BoxSize=Size2 BoxGuid=\\1", output);
        Assert.Contains("RoomSize1(Clone) (6.0, 15.0, 0.0)\n    BoxScript: BoxType=Room BoxSize=Size1", output);
        Assert.Matches("Dweller [-0-9a-f]+ \\(0.0, 15.0, -1.0\\)", output);
        Assert.Contains("Can't do 'bogus'", output);
    }
}
