using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Owns every placed box, keyed by the box's Guid, plus the per-size selector and highlighter
/// objects and the temporary build markers.
/// </summary>
public class BoxManagerScript : MonoBehaviour
{
    public ReferenceContainerScript _Ref;   // is assigned from GameController

    /// <summary>
    /// Arrays are indexed by (int)BoxSize, so BoxSelectorNames and BoxHighlighterNames must list
    /// one name per enum value in enum order.
    /// </summary>
    private GameObject[] BoxSelector = new GameObject[Enum.GetNames(typeof(Constants.BoxSize)).Length];     // each BoxSize has its own Selector object
    private GameObject[] BoxHighlighter = new GameObject[Enum.GetNames(typeof(Constants.BoxSize)).Length];  // each BoxSize has its own Highlighter object

    private Dictionary<Guid, GameObject> _BoxList = new Dictionary<Guid, GameObject>();
    private List<GameObject> _PossiblePositionsMarkerList = new List<GameObject>();     // markers are removed when box placement is done or aborted

    private void Start()
    {
        Debug.Log("BoxManagerScript: Start called.");

        InitializeReferences();
        // Runs after InitializeReferences because it dereferences every selector and highlighter;
        // a name that GameObject.Find misses leaves null and throws here.
        SelectNoBox();
        HighlightNoBox();

        // The entrance is added last so the grid and references exist; RemoveBox refuses to delete
        // it later.
        InitializeVaultEntranceBox();
    }

    private void InitializeReferences()
    {
        // fetch all selector GameObjects
        for (int i = 0; i < Enum.GetNames(typeof(Constants.BoxSize)).Length; i++)
        {
            BoxSelector[i] = GameObject.Find(Constants.BoxSelectorNames[i]);
        }
        // fetch all highlighter GameObjects
        for (int i = 0; i < Enum.GetNames(typeof(Constants.BoxSize)).Length; i++)
        {
            BoxHighlighter[i] = GameObject.Find(Constants.BoxHighlighterNames[i]);
        }
    }

    // setting up the initial container - the entrance
    private void InitializeVaultEntranceBox()
    {
        AddBox(Constants.VaultEntranceBoxType, Constants.VaultEntranceBoxSize, Constants.VaultEntrancePositionIndex);
    }

    //
    // SELECTOR Functions
    //

    // deactivates all selectors. Shouldn't be used too often.
    public void SelectNoBox()
    {
        for (int i = 0; i < Enum.GetNames(typeof(Constants.BoxSize)).Length; i++)
        {
            BoxSelector[i].SetActive(false);
        }
    }

    // selects a box. Boxes can't be selected via GameObject alone, to avoid confusion for new developers. Use the Guid instead!
    public void SelectBox(Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return;

        // Only the selector for this box's size moves and activates; selectors of other sizes keep
        // their current state.
        int i = (int)_BoxList[boxGuid].GetComponent<BoxScript>().BoxSize;
        Vector3 boxPos = _BoxList[boxGuid].transform.position;
        BoxSelector[i].transform.position = boxPos;
        BoxSelector[i].SetActive(true);
    }

    //
    // HIGHLIGHTER Functions
    //

    // visually selects a box by smoothly compressing around it
    public void HighlightBox(Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return;

        int i = (int)_BoxList[boxGuid].GetComponent<BoxScript>().BoxSize;
        Vector3 boxPos = _BoxList[boxGuid].transform.position;

        // Exactly one highlighter stays active afterwards, the one matching the box size.
        for (int j = 0; j < Enum.GetNames(typeof(Constants.BoxSize)).Length; j++)
        {
            if (j == i)
            {
                BoxHighlighter[i].transform.position = boxPos;
                BoxHighlighter[i].SetActive(true);
            }
            else
            {
                BoxHighlighter[j].SetActive(false);
            }
        }
    }

    // deactivates all highlighters. Shouldn't be used too often.
    public void HighlightNoBox()
    {
        for (int i = 0; i < Enum.GetNames(typeof(Constants.BoxSize)).Length; i++)
        {
            BoxHighlighter[i].SetActive(false);
        }
    }

    //
    // Functions to interact with the list of boxes
    //

    // adds a new Box to the collection
    public void AddBox(Constants.BoxType type, Constants.BoxSize size, GridIndex index)
    {
        // get position for new Box prefab
        Vector3 newPos = _Ref.GridManagerScript.GetGridTilePosition(index);

        // load new Box prefab
        string boxName = Constants.BoxModelNamesType[(int)type] + Constants.BoxModelNamesSize[(int)size];
        // The prefab name is type name plus size name; a missing resource makes Instantiate fail.
        GameObject boxTemp = Instantiate((GameObject)Resources.Load(boxName));
        boxTemp.transform.position = newPos;
        // PosIndex is set before the box's Start runs, so grid registration next frame uses this
        // index.
        boxTemp.GetComponent<BoxScript>().PosIndex = index;

        // register new Box prefab in collection
        _BoxList[boxTemp.GetComponent<BoxScript>().BoxGuid] = boxTemp;

        // sounds
        _Ref.SoundManagerScript.Play_NewRoomBuiltSound();
    }

    // removes an existing Box from the collection
    public void RemoveBox(Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return;

        // vault entrance must not be removed
        if (IsBoxVaultEntrance(boxGuid))
        {
            _Ref.GuiManagerScript.Initiate_TempInfo("Can't remove Entrance room!");
            return;
        }

        // if box has a linked box it must not be removed
        if (CountLinkedBoxes(boxGuid) > 1)
        {
            _Ref.GuiManagerScript.Initiate_TempInfo("Can't remove linked room!");
            return;
        }

        // must not remove a box when a dweller is assigned to it
        if (!AreAllDwellerSlotsEmpty(boxGuid))
        {
            _Ref.GuiManagerScript.Initiate_TempInfo("Can't remove. Dweller assigned!");
            return;
        }

        // deregister Box from grid
        _BoxList[boxGuid].GetComponent<BoxScript>().DeregisterFromGrid();

        // remove movement directions
        _BoxList[boxGuid].GetComponent<BoxScript>().RemoveMovementDirectionsFromGrid();

        // destroy box
        Destroy(_BoxList[boxGuid]);
        // remove box from collection
        _BoxList.Remove(boxGuid);

        // sounds
        _Ref.SoundManagerScript.Play_DeleteSound();
    }

    // shows the player where a new box of a given size can be built
    public void ShowPossibleBoxPositions(Constants.BoxSize size)
    {
        // Markers from an earlier call are destroyed first so only markers for the requested size
        // remain.
        RemovePossibleBoxPositions();   // cleanup

        GridIndex[] spots = GetPossibleBuildingZones(size);

        for (int i = 0; i < spots.Length; i++)
        {
            string possibleBoxName = Constants.BoxPossibleLocationMarkerNames[(int)size];
            GameObject boxMarker = Instantiate((GameObject)Resources.Load(possibleBoxName));
            Vector3 markerPos = _Ref.GridManagerScript.GetGridTilePosition(spots[i]);
            boxMarker.transform.position = markerPos;

            // Markers store the left-most index, which is what AddBox expects.
            boxMarker.GetComponent<BoxBuildMarkerScript>().PosIndex = spots[i];

            _PossiblePositionsMarkerList.Add(boxMarker);
        }
    }

    // this returns an array where the spot is the LEFT-MOST INDEX, NOT the gameobject position!
    private GridIndex[] GetPossibleBuildingZones(Constants.BoxSize size)
    {
        List<GridIndex> tempList = new List<GridIndex>();
        foreach (var entry in _BoxList)
        {
            // get left and right edge of this box
            BoxScript tempBox = entry.Value.GetComponent<BoxScript>();

            // get free spots on the left and right sides
            // get left spot
            GridIndex leftSpot = tempBox.GetLeftMostPosIndex().GetLeft();
            // The left spot is shifted size+1 cells left so the new box's right edge touches
            // this box; e.g. Size index 2 starting at x=5 gives x=2.
            for (int i = 0; i < (int)size; i++)
            {
                leftSpot = leftSpot.GetLeft();
            }
            if (_Ref.GridManagerScript.CheckForFreeGrid(leftSpot, size)) tempList.Add(leftSpot);


            // get right spot
            GridIndex rightSpot = tempBox.GetRightMostPosIndex().GetRight();
            if (_Ref.GridManagerScript.CheckForFreeGrid(rightSpot, size)) tempList.Add(rightSpot);

            // if new box is single sized and tempBox is, too, then add vertical available spots too
            if (size == Constants.BoxSize.Size1 && tempBox.BoxSize == Constants.BoxSize.Size1)
            {
                // get above spot
                GridIndex aboveSpot = tempBox.PosIndex.GetAbove();
                if (_Ref.GridManagerScript.CheckForFreeGrid(aboveSpot, size)) tempList.Add(aboveSpot);

                // get below spot
                GridIndex belowSpot = tempBox.PosIndex.GetBelow();
                if (_Ref.GridManagerScript.CheckForFreeGrid(belowSpot, size)) tempList.Add(belowSpot);
            }
        }

        // convert List<> to Array
        return tempList.ToArray();
    }

    public void RemovePossibleBoxPositions()
    {
        if (_PossiblePositionsMarkerList.Count == 0) return;

        foreach(var tile in _PossiblePositionsMarkerList)
        {
            Destroy(tile);
        }
        _PossiblePositionsMarkerList.Clear();
    }

    //
    // Functions where you can exchange information about BOXES via their Guids
    //

    private bool IsBoxVaultEntrance(Guid boxGuid)
    {
        // The entrance is recognised by its left-most index being the entrance position (column 0
        // on the last row), not by its type.
        if (_BoxList[boxGuid].GetComponent<BoxScript>().GetLeftMostPosIndex() == Constants.VaultEntrancePositionIndex)
        {
            return true;
        }

        return false;
    }

    public Guid GetBoxVaultEntrance()
    {
        return _Ref.GridManagerScript.GetBoxGuidAtGridPosition(Constants.VaultEntrancePositionIndex);
    }

    /// <summary>
    /// Returns Guid.Empty for an index outside the grid instead of querying it.
    /// </summary>
    private Guid GetBoxOnPosIndex(GridIndex posIndex)
    {
        // if posIndex is invalid then there is no box
        if (!posIndex.IsValid()) return Guid.Empty;

        // get box guid via grid lookup
        return _Ref.GridManagerScript.GetBoxGuidAtGridPosition(posIndex);
    }

    /// <summary>
    /// Throws if boxGuid is unknown; callers check membership first.
    /// </summary>
    public Guid GetLinkedBoxToTheLeft(Guid boxGuid)
    {
        GridIndex leftPosIndex = _BoxList[boxGuid].GetComponent<BoxScript>().GetLeftMostPosIndex().GetLeft();
        return GetBoxOnPosIndex(leftPosIndex);
    }

    public Guid GetLinkedBoxToTheRight(Guid boxGuid)
    {
        GridIndex rightPosIndex = _BoxList[boxGuid].GetComponent<BoxScript>().GetRightMostPosIndex().GetRight();
        return GetBoxOnPosIndex(rightPosIndex);
    }

    /// <summary>
    /// Non-single rooms report no vertical neighbour even if one is there.
    /// </summary>
    public Guid GetLinkedBoxAbove(Guid boxGuid)
    {
        // only single size rooms can link vertically
        if (_BoxList[boxGuid].GetComponent<BoxScript>().BoxSize != Constants.BoxSize.Size1) return Guid.Empty;

        GridIndex abovePosIndex = _BoxList[boxGuid].GetComponent<BoxScript>().GetLeftMostPosIndex().GetAbove();
        return GetBoxOnPosIndex(abovePosIndex);
    }

    public Guid GetLinkedBoxBelow(Guid boxGuid)
    {
        // only single size rooms can link vertically
        if (_BoxList[boxGuid].GetComponent<BoxScript>().BoxSize != Constants.BoxSize.Size1) return Guid.Empty;

        GridIndex belowPosIndex = _BoxList[boxGuid].GetComponent<BoxScript>().GetLeftMostPosIndex().GetBelow();
        return GetBoxOnPosIndex(belowPosIndex);
    }

    /// <summary>
    /// Counts up to four neighbours; a neighbour is any box on the adjacent cell, linked or not.
    /// </summary>
    public int CountLinkedBoxes(Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return 0;

        int sum = 0;

        // check left
        if (GetLinkedBoxToTheLeft(boxGuid) != Guid.Empty) sum++;

        // check right
        if (GetLinkedBoxToTheRight(boxGuid) != Guid.Empty) sum++;

        // check below
        if (GetLinkedBoxBelow(boxGuid) != Guid.Empty) sum++;

        // check above
        if (GetLinkedBoxAbove(boxGuid) != Guid.Empty) sum++;

        return sum;
    }

    public bool IsFreeDwellerSlotAvailable(Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return false;

        return _BoxList[boxGuid].GetComponent<BoxScript>().IsFreeDwellerSlotAvailable();
    }

    public bool AreAllDwellerSlotsEmpty(Guid boxGuid)
    {
        // An unknown box reports false, which RemoveBox never reaches because it returns earlier.
        if (!_BoxList.ContainsKey(boxGuid)) return false;

        return _BoxList[boxGuid].GetComponent<BoxScript>().AreAllDwellerSlotsFree();
    }

    /// <summary>
    /// Returns Guid.Empty both for an unknown box and when the dweller is already inside.
    /// </summary>
    public Guid ExchangeDwellerInBox(Guid newDwellerGuid, Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return Guid.Empty;

        return _BoxList[boxGuid].GetComponent<BoxScript>().ExchangeDweller(newDwellerGuid);
    }

    public bool AssignDwellerToBox(Guid newDwellerGuid, Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return false;

        return _BoxList[boxGuid].GetComponent<BoxScript>().AssignNewDweller(newDwellerGuid);
    }

    public void RemoveDwellerFromBox(Guid dwellerGuid, Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return;

        _BoxList[boxGuid].GetComponent<BoxScript>().RemoveDweller(dwellerGuid);
    }

    /// <summary>
    /// Returns the first box holding this dweller, or Guid.Empty; a dweller in two boxes is found
    /// only in one.
    /// </summary>
    public Guid GetBoxWhereDwellerIsIn(Guid dwellerGuid)
    {
        foreach(var entry in _BoxList)
        {
            if (entry.Value.GetComponent<BoxScript>().IsDwellerInThisBox(dwellerGuid))
            {
                return entry.Key;
            }
        }

        return Guid.Empty;
    }

    /// <summary>
    /// An unknown box or dweller yields the zero vector, not an error.
    /// </summary>
    public Vector3 GetDwellerPositionInBox(Guid dwellerGuid, Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return new Vector3();

        return _BoxList[boxGuid].GetComponent<BoxScript>().GetDwellerStandardPosition(dwellerGuid);
    }

    public GridIndex GetDwellerIndexPositionInBox(Guid dwellerGuid, Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return new GridIndex();

        return _BoxList[boxGuid].GetComponent<BoxScript>().GetDwellerStandardIndexPosition(dwellerGuid);
    }

    public string GetBoxInfoText(Guid boxGuid)
    {
        if (!_BoxList.ContainsKey(boxGuid)) return String.Empty;

        // vault entrance has a special info text
        if (IsBoxVaultEntrance(boxGuid)) return Constants.BoxTypeEntranceInfoText;

        // The info text is picked by BoxType.
        return Constants.BoxTypeInfoTexts[(int)_BoxList[boxGuid].GetComponent<BoxScript>().BoxType];
    }
}
