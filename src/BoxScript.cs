using System;
using UnityEngine;

/// <summary>
/// One placed room covering BoxSize+1 grid cells in a row starting at PosIndex, with one dweller
/// slot per cell.
/// </summary>
public class BoxScript : MonoBehaviour
{
    public Constants.BoxType BoxType;
    public Constants.BoxSize BoxSize;

    private Guid[] DwellerList;
    private GridIndex[] CoveredIndices;

    public Guid BoxGuid = Guid.NewGuid();   // each box registers to its BoxManager with this identifier
    public GridIndex PosIndex = new GridIndex();    // gets set in BoxManagerScript when this Box is instantiated

    private ReferenceContainerScript _Ref;

    private void Start()
    {
        // connect to references
        InitializeReferences();

        // Order matters: covered cells must exist before grid registration, and registration must
        // happen before links are added.
        AssignCoveredIndices();
        RegisterAtGrid();
        AddMovementDirectionsToGrid();
        
        // Slot count equals cell count, e.g. Size index 2 gives three slots; slot i maps to
        // CoveredIndices[i].
        DwellerList = new Guid[((int)BoxSize + 1)];
        for (int z = 0; z < ((int)BoxSize + 1); z++)
        {
            DwellerList[z] = Guid.Empty;
        }
    }

    private void InitializeReferences()
    {
        _Ref = GameObject.Find("ReferenceContainer").GetComponent<ReferenceContainerScript>();
    }

    private void AssignCoveredIndices()
    {
        GridIndex posIndex = new GridIndex(PosIndex);
        int tempSize = (int)BoxSize + 1;

        CoveredIndices = new GridIndex[tempSize];

        for (int i = 0; i < tempSize; i++)
        {
            CoveredIndices[i] = new GridIndex(posIndex);
            // Cells extend rightward, so PosIndex is always the left-most cell.
            posIndex = posIndex.GetRight();
        }
    }

    private void RegisterAtGrid()
    {
        for (int x = 0; x < CoveredIndices.Length; x++)
        {
            _Ref.GridManagerScript.SetGridElementOccupied(CoveredIndices[x], BoxGuid, BoxSize);
        }
    }

    public void DeregisterFromGrid()
    {
        for (int x = 0; x < CoveredIndices.Length; x++)
        {
            _Ref.GridManagerScript.SetGridElementFree(CoveredIndices[x]);
        }
    }

    #region Dweller Movement

    private void AddMovementDirectionsToGrid()
    {
        // add left/right movement options between each indexed space this box covers
        for (int x = 0; x < (CoveredIndices.Length -1); x++)
        {
            _Ref.GridManagerScript.AddMovementDirection(CoveredIndices[x], GridManagerScript.MOVDIR.RIGHT);
            _Ref.GridManagerScript.AddMovementDirection(CoveredIndices[x+1], GridManagerScript.MOVDIR.LEFT);
        }

        // if it's a bigger box then we need to add moves towards the left and right edge of the box
        GridIndex leftEdge = CoveredIndices[0].GetLeft();
        // A neighbour counts only if its cell is occupied; links are added on both sides to keep
        // them symmetric.
        if (leftEdge.IsValid() && !_Ref.GridManagerScript.CheckForFreeGrid(leftEdge, Constants.BoxSize.Size1))
        {
            _Ref.GridManagerScript.AddMovementDirection(CoveredIndices[0], GridManagerScript.MOVDIR.LEFT);
            _Ref.GridManagerScript.AddMovementDirection(leftEdge, GridManagerScript.MOVDIR.RIGHT);
        }
        GridIndex rightEdge = CoveredIndices[(int)BoxSize].GetRight();
        if (rightEdge.IsValid() && !_Ref.GridManagerScript.CheckForFreeGrid(rightEdge, Constants.BoxSize.Size1))
        { 
            _Ref.GridManagerScript.AddMovementDirection(CoveredIndices[(int)BoxSize], GridManagerScript.MOVDIR.RIGHT);
            _Ref.GridManagerScript.AddMovementDirection(rightEdge, GridManagerScript.MOVDIR.LEFT);
        }

        // up/down moves are added for single size rooms only
        if (BoxSize != Constants.BoxSize.Size1) return;
        // is there a box above the left grid tile? if so then add a move
        GridIndex topEdge = CoveredIndices[0].GetAbove();
        // The cell above may be occupied by something that is not a single-size box, which gets no
        // vertical link.
        if (topEdge.IsValid() && !_Ref.GridManagerScript.CheckForFreeGrid(topEdge, Constants.BoxSize.Size1))
        {
            // is there a Box at this spot? (or is it surface?)
            if (_Ref.GridManagerScript.GetBoxSizeAtGridPosition(topEdge) == Constants.BoxSize.Size1)
            {
                _Ref.GridManagerScript.AddMovementDirection(CoveredIndices[0], GridManagerScript.MOVDIR.TOP);
                _Ref.GridManagerScript.AddMovementDirection(topEdge, GridManagerScript.MOVDIR.BOTTOM);
            }
        }
        // is there a box below the left grid tile? if so then add a move
        GridIndex botEdge = CoveredIndices[0].GetBelow();
        if (botEdge.IsValid() && !_Ref.GridManagerScript.CheckForFreeGrid(botEdge, Constants.BoxSize.Size1))
        {
            // is there a Box at this spot? (or is it surface?)
            if (_Ref.GridManagerScript.GetBoxSizeAtGridPosition(botEdge) == Constants.BoxSize.Size1)
            {
                _Ref.GridManagerScript.AddMovementDirection(CoveredIndices[0], GridManagerScript.MOVDIR.BOTTOM);
                _Ref.GridManagerScript.AddMovementDirection(botEdge, GridManagerScript.MOVDIR.TOP);
            }
        }
    }

    /// <summary>
    /// Removes only the neighbours' links toward this box; this box's own cell links vanish with
    /// the box.
    /// </summary>
    public void RemoveMovementDirectionsFromGrid()
    {
        for (int x = 0; x < (CoveredIndices.Length - 1); x++)
        {
            _Ref.GridManagerScript.RemoveMovementDirection(CoveredIndices[x], GridManagerScript.MOVDIR.RIGHT);
            _Ref.GridManagerScript.RemoveMovementDirection(CoveredIndices[x + 1], GridManagerScript.MOVDIR.LEFT);
        }

        // remove the moves of the neighbours towards the left and right edge of the box
        GridIndex leftEdge = CoveredIndices[0].GetLeft();
        if (leftEdge.IsValid() && !_Ref.GridManagerScript.CheckForFreeGrid(leftEdge, Constants.BoxSize.Size1))
        {
            _Ref.GridManagerScript.RemoveMovementDirection(leftEdge, GridManagerScript.MOVDIR.RIGHT);
        }
        GridIndex rightEdge = CoveredIndices[(int)BoxSize].GetRight();
        if (rightEdge.IsValid() && !_Ref.GridManagerScript.CheckForFreeGrid(rightEdge, Constants.BoxSize.Size1))
        {
            _Ref.GridManagerScript.RemoveMovementDirection(rightEdge, GridManagerScript.MOVDIR.LEFT);
        }

        // up/down moves exist for single size rooms only
        if (BoxSize != Constants.BoxSize.Size1) return;
        // is there a box above the left grid tile? if so then remove its move
        GridIndex topEdge = CoveredIndices[0].GetAbove();
        if (topEdge.IsValid() && !_Ref.GridManagerScript.CheckForFreeGrid(topEdge, Constants.BoxSize.Size1))
        {
            // is there a Box at this spot? (or is it surface?)
            if (_Ref.GridManagerScript.GetBoxSizeAtGridPosition(topEdge) == Constants.BoxSize.Size1)
            {
                _Ref.GridManagerScript.RemoveMovementDirection(topEdge, GridManagerScript.MOVDIR.BOTTOM);
            }
        }
        // is there a box below the left grid tile? if so then remove its move
        GridIndex botEdge = CoveredIndices[0].GetBelow();
        if (botEdge.IsValid() && !_Ref.GridManagerScript.CheckForFreeGrid(botEdge, Constants.BoxSize.Size1))
        {
            // is there a Box at this spot? (or is it surface?)
            if (_Ref.GridManagerScript.GetBoxSizeAtGridPosition(botEdge) == Constants.BoxSize.Size1)
            {
                _Ref.GridManagerScript.RemoveMovementDirection(botEdge, GridManagerScript.MOVDIR.TOP);
            }
        }
    }

    public GridIndex GetLeftMostPosIndex()
    {
        return CoveredIndices[0];
    }

    public GridIndex GetRightMostPosIndex()
    {
        return CoveredIndices[(int)BoxSize];
    }

    public GridIndex[] GetCoveredPosIndices()
    {
        return CoveredIndices;
    }

    /// <summary>
    /// Compares against each covered cell; matches only an index the box actually occupies.
    /// </summary>
    public bool IsMyPosIndex(GridIndex posIndex)
    {
        for (int x = 0; x < ((int)BoxSize + 1); x++)
        {
            if (CoveredIndices[x] == posIndex) return true;
        }

        return false;
    }

    #endregion

    #region Dweller handling

    public bool IsFreeDwellerSlotAvailable()
    {
        for (int i = 0; i < ((int)BoxSize + 1); i++)
        {
            if (DwellerList[i] == Guid.Empty)
            {
                return true;
            }
        }

        return false;
    }

    // this is about returning the whole Box to being rentable again, e.g. on deletion by player
    public bool AreAllDwellerSlotsFree()
    {
        for (int i = 0; i < ((int)BoxSize + 1); i++)
        {
            if (DwellerList[i] != Guid.Empty)
            {
                return false;
            }
        }

        return true;
    }

    private bool IsDwellerAlreadyPresent(Guid dwellerGuid)
    {
        for (int i = 0; i < ((int)BoxSize + 1); i++)
        {
            if (DwellerList[i] == dwellerGuid)
            {
                return true;
            }
        }

        return false;
    }

    public Guid ExchangeDweller(Guid newDwellerGuid)
    {
        // happens when dweller is already present
        if (IsDwellerAlreadyPresent(newDwellerGuid)) return Guid.Empty;

        // the dweller in the first slot makes room for the new one
        Guid oldDwellerGuid = DwellerList[0];

        RemoveDweller(oldDwellerGuid);
        AssignNewDweller(newDwellerGuid);

        return oldDwellerGuid;
    }

    /// <summary>
    /// Fills the lowest empty slot; returns false on a duplicate or when every slot is taken.
    /// </summary>
    public bool AssignNewDweller(Guid newDwellerGuid)
    {
        // happens when dweller is already present
        if (IsDwellerAlreadyPresent(newDwellerGuid)) return false;


        for (int i = 0; i < ((int)BoxSize + 1); i++)
        {
            if (DwellerList[i] == Guid.Empty)
            {
                DwellerList[i] = newDwellerGuid;
                Debug.Log("BoxScript: Assigned dweller " + newDwellerGuid.ToString() + " to Box " + BoxGuid.ToString());
                return true;
            }
        }

        return false;
    }   

    public void RemoveDweller(Guid dwellerGuid)
    {
        // Clears every slot holding this Guid; passing Guid.Empty clears nothing visible since
        // empty slots stay empty.
        for (int i = 0; i < ((int)BoxSize + 1); i++)
        {
            if (DwellerList[i] == dwellerGuid)
            {
                DwellerList[i] = Guid.Empty;
                Debug.Log("BoxScript: Removed dweller " + dwellerGuid.ToString() + " from Box " + BoxGuid.ToString());
            }
        }
    }

    public Vector3 GetDwellerStandardPosition(Guid dwellerGuid)
    {
        for (int i = 0; i < ((int)BoxSize + 1); i++)
        {
            if (DwellerList[i] == dwellerGuid)
            {
                // The dweller stands on the cell whose index matches its slot.
                return _Ref.GridManagerScript.GetGridTilePosition(CoveredIndices[i]);
            }
        }

        return new Vector3();
    }

    public GridIndex GetDwellerStandardIndexPosition(Guid dwellerGuid)
    {
        for (int i = 0; i < ((int)BoxSize + 1); i++)
        {
            if (DwellerList[i] == dwellerGuid)
            {
                return CoveredIndices[i];
            }
        }

        return new GridIndex();
    }

    public bool IsDwellerInThisBox(Guid dwellerGuid)
    {
        for (int i = 0; i < ((int)BoxSize + 1); i++)
        {
            if (DwellerList[i] == dwellerGuid)
            {
                return true;
            }
        }

        return false;
    }

    #endregion
}
