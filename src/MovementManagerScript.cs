using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Movement Manager Script.
/// Attached to Script Container.
/// </summary>
public class MovementManagerScript : MonoBehaviour
{
    public ReferenceContainerScript _Ref;

    void Start()
    {
        Debug.Log("MovementManagerScript: Start called.");

        InitializeReferences();
    }

    void InitializeReferences()
    {
    }


    /// <summary>
    /// Creates a dweller and sends it into the entrance room; if that room has no free slot, the
    /// new dweller is removed again.
    /// </summary>
    public void AssignNewDwellerToEntranceBox()
    {
        var entranceGuid = _Ref.BoxManagerScript.GetBoxVaultEntrance();

        var manGuid = _Ref.DwellerManagerScript.CreateNewDweller();

        var bAssigned = _Ref.BoxManagerScript.AssignDwellerToBox(manGuid, entranceGuid);
        if (!bAssigned)
        {
            // Undo the creation so no dweller is left without a box.
            _Ref.DwellerManagerScript.RemoveDweller(manGuid);
            _Ref.GuiManagerScript.Initiate_TempInfo("No space in Entrance room!");
            return;
        }

        // The slot position is only known after the assignment has succeeded.
        var manPos = _Ref.BoxManagerScript.GetDwellerPositionInBox(manGuid, entranceGuid);
        manPos = _Ref.DwellerManagerScript.GetWithDwellerPositionOffset(manPos);
        var pathToVaultDoor = new Vector3[] {manPos};

        // Start the dweller at the first point of the initial path, so it walks that path and then
        // one step to its slot.
        _Ref.DwellerManagerScript.SetDwellerPosition(manGuid, Constants.ManInitialPath[0]);
        _Ref.DwellerManagerScript.AddDwellerMovementPath(manGuid, Constants.ManInitialPath);
        _Ref.DwellerManagerScript.AddDwellerMovementPath(manGuid, pathToVaultDoor);

        _Ref.GuiManagerScript.Initiate_TempInfo("New Dweller incoming: " +
                                                _Ref.DwellerManagerScript.GetDwellerName(manGuid));
    }

    public void DeleteDwellerFromVault(Guid dwellerGuid)
    {
        // Its name and box are read before it is removed.
        _Ref.GuiManagerScript.Initiate_TempInfo("Dweller kicked: " +
                                        _Ref.DwellerManagerScript.GetDwellerName(dwellerGuid));
        
        _Ref.BoxManagerScript.RemoveDwellerFromBox(dwellerGuid,
            _Ref.BoxManagerScript.GetBoxWhereDwellerIsIn(dwellerGuid));

        _Ref.DwellerManagerScript.RemoveDweller(dwellerGuid);

        // Normal clears the selection and hides the dweller info dialog.
        _Ref.StateManagerScript.SetGameState(Constants.GameStates.Normal);
    }

    /// <summary>
    /// Assigns Dweller to a new box.
    /// This also handles space check, path calculations etc.
    /// </summary>
    public void AssignDwellerToNewBox(Guid dwellerGuid, Guid boxGuidEnd)
    {
        var boxGuidStart = _Ref.BoxManagerScript.GetBoxWhereDwellerIsIn(dwellerGuid);
        // Read the start slot before any box change, because it is lost once the dweller leaves
        // the start box.
        var gridIndexStart = _Ref.BoxManagerScript.GetDwellerIndexPositionInBox(dwellerGuid, boxGuidStart);

        if (boxGuidStart == boxGuidEnd) return; // same box, nothing to do
        
        if (_Ref.BoxManagerScript.IsFreeDwellerSlotAvailable(boxGuidEnd))
        {
            // Assign to the target first; if that fails, the dweller stays in its start box.
            var bAssigned = _Ref.BoxManagerScript.AssignDwellerToBox(dwellerGuid, boxGuidEnd);

            if (!bAssigned) return; // no space
            
            _Ref.BoxManagerScript.RemoveDwellerFromBox(dwellerGuid, boxGuidStart);

            var gridIndexEnd = _Ref.BoxManagerScript.GetDwellerIndexPositionInBox(dwellerGuid, boxGuidEnd);

            var gridList = _Ref.GridManagerScript.FindPath(gridIndexStart, gridIndexEnd);

            var rectList = CreateMovementPathFromGridIndicesList(gridList);

            _Ref.DwellerManagerScript.AddDwellerMovementPath(dwellerGuid, rectList);

            return;
        }


        //dweller trading

        var swappedDwellerGuid = _Ref.BoxManagerScript.ExchangeDwellerInBox(dwellerGuid, boxGuidEnd);

        // This frees the start slot for the displaced dweller. The exchange gives Guid.Empty when
        // nobody was displaced.
        _Ref.BoxManagerScript.RemoveDwellerFromBox(dwellerGuid, boxGuidStart);

        // path calculated
        var gridEndDweller = _Ref.BoxManagerScript.GetDwellerIndexPositionInBox(dwellerGuid, boxGuidEnd);

        var gridListDweller = _Ref.GridManagerScript.FindPath(gridIndexStart, gridEndDweller);

        var rectListDweller = CreateMovementPathFromGridIndicesList(gridListDweller);

        _Ref.DwellerManagerScript.AddDwellerMovementPath(dwellerGuid, rectListDweller);

        // move swapped dweller to old place
        if (swappedDwellerGuid == Guid.Empty)
        {
            return; // no swappedDweller
        }

        // The displaced dweller takes the start box and walks from its old cell to the slot it gets
        // there.
        var bAssignedSwappedDweller = _Ref.BoxManagerScript.AssignDwellerToBox(swappedDwellerGuid, boxGuidStart);

        if (!bAssignedSwappedDweller) return; // no space
        // path calculated
        var gridListSwappedDweller =
            _Ref.GridManagerScript.FindPath(gridEndDweller,
                _Ref.BoxManagerScript.GetDwellerIndexPositionInBox(swappedDwellerGuid, boxGuidStart));

        var rectListSwappedDweller = CreateMovementPathFromGridIndicesList(gridListSwappedDweller);

        _Ref.DwellerManagerScript.AddDwellerMovementPath(swappedDwellerGuid, rectListSwappedDweller);
    }

    /// <summary>
    /// Describes the list of grid indices in a vector array, for the rendering.
    /// Handles switching to backGround area (grid has no backGround)
    /// </summary>
    /// <param name="gridIndices">Grid indices.</param>
    Vector3[] CreateMovementPathFromGridIndicesList(List<GridIndex> gridIndices)
    {
        // An empty input gives an empty array. For tiles A, B, C on rows 0, 1, 1 the result is A,
        // background A, background B, B, C.
        List<Vector3> vectors = new List<Vector3>();

        for (int k = 0; k < gridIndices.Count; k++)
        {
            // handle switching to backGround area (grid has no backGround)
            if (k > 0 && gridIndices[k].Y != gridIndices[k - 1].Y)
            {
                vectors.Add(GetBGPositionFromIndex(gridIndices[k - 1]));
                vectors.Add(GetBGPositionFromIndex(gridIndices[k]));
                // Return to the front only when the next tile is on the same row or the path ends,
                // so row changes in a row stay in the background.
                if (k == gridIndices.Count - 1 || gridIndices[k].Y == gridIndices[k + 1].Y) { vectors.Add(GetPositionFromIndex(gridIndices[k])); }
            }

            else
            {
                vectors.Add(GetPositionFromIndex(gridIndices[k]));
            }
        }

        return vectors.ToArray();
    }

    Vector3 GetBGPositionFromIndex(GridIndex index)
    {
        var pos = _Ref.GridManagerScript.GetGridTilePosition(index);
        pos = _Ref.DwellerManagerScript.GetWithDwellerBGPositionOffset(pos);
        return pos;
    }

    Vector3 GetPositionFromIndex(GridIndex index)
    {
        var pos = _Ref.GridManagerScript.GetGridTilePosition(index);
        pos = _Ref.DwellerManagerScript.GetWithDwellerPositionOffset(pos);
        return pos;
    }
}
