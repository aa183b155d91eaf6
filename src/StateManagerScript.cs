/*
 * Keeps the current game state together with the selected dweller and selected box, and turns each
 * state change into the matching selection, dialog and sound updates. SetGameState is the path for
 * every change: it stores the state, refreshes the state text and cursor, then runs the case for
 * that state. Selection changes only through the private setters, which forward to the dweller and
 * box managers so their highlighting follows the stored guid. Start enters Normal, so the game
 * begins with nothing selected and only the main GUI shown.
 */
using UnityEngine;
using System;

/// <summary>
/// State manager script.
/// Attached to Script Container.
/// </summary>
public class StateManagerScript : MonoBehaviour
{
    public ReferenceContainerScript _Ref;

    private Constants.GameStates _GameState;

    /// <summary>
    /// Guid.Empty means nothing is selected; the IsDwellerSelected and IsBoxSelected checks compare
    /// against it.
    /// </summary>
    private Guid _SelectedBox = Guid.Empty;
    private Guid _SelectedDweller = Guid.Empty;


    void Start()
    {
        Debug.Log("StateManagerScript: Start called.");

        InitializeReferences();

        SetGameState(Constants.GameStates.Normal);
    }

    void InitializeReferences()
    {
    }

    #region Methods - Manage Dweller Selection

    void SetSelectedDweller(Guid dwellerGuid)
    {
        // Clearing first lets the dweller manager deselect the previous dweller before the new one
        // is selected.
        ClearSelectedDweller();

        _SelectedDweller = dwellerGuid;

        _Ref.DwellerManagerScript.SelectDweller(dwellerGuid);
    }

    void ClearSelectedDweller()
    {
        // With nothing selected this returns early, so SelectNoDweller is not called a second
        // time.
        if (!IsDwellerSelected()) return;

        _SelectedDweller = Guid.Empty;

        _Ref.DwellerManagerScript.SelectNoDweller();
    }

    public bool IsDwellerSelected()
    {
        if (_SelectedDweller == Guid.Empty) return false;
        return true;
    }

    public Guid GetSelectedDweller()
    {
        return _SelectedDweller;
    }

    #endregion


    #region Methods - Manage Box Selection

    void SetSelectedBox(Guid boxGuid)
    {
        ClearSelectedBox();

        _SelectedBox = boxGuid;

        _Ref.BoxManagerScript.SelectBox(boxGuid);
    }

    void ClearSelectedBox()
    {
        if (!IsBoxSelected()) return;

        _SelectedBox = Guid.Empty;

        _Ref.BoxManagerScript.SelectNoBox();
    }

    public void RemoveBuildPositions()
    {
        _Ref.BoxManagerScript.RemovePossibleBoxPositions();
    }

    public bool IsBoxSelected()
    {
        if (_SelectedBox == Guid.Empty) return false;
        return true;
    }

    public Guid GetSelectedBox()
    {
        return _SelectedBox;
    }

    #endregion

    #region Methods - GUI Dialogs

    public void GuiSetDwellerInfoActive(bool bActive)
    {
        _Ref.GuiManagerScript.DwellerInfoDlg_SetActive(bActive);
    }

    void GuiSetRoomInfoActive(bool bActive)
    {
        _Ref.GuiManagerScript.RoomInfoDlg_SetActive(bActive);
    }

    public void GuiSetRoomSelDialogActive(bool bActive)
    {
        _Ref.GuiManagerScript.RoomBuildSelDlg_SetActive(bActive);
    }

    #endregion

    #region Methods - Set GUI Active/Inactive

    public void GuiSetMainGuiActive(bool bActive)
    {
        _Ref.GuiManagerScript.MainGui_SetActive(bActive);
    }

    #endregion


    public void SetGameState(Constants.GameStates state)
    {
        SetGameState(state, Guid.Empty);
    }

    public void SetGameState(Constants.GameStates state, Guid selObject)
    { // use guid to helpful to pass a selected man or room
        // The state is stored before the GUI calls, so anything they read through GetGameState
        // already sees the new state. selObject is used only by the PressMan and SelRoom cases.
        _GameState = state;

        // inform GUI
        _Ref.GuiManagerScript.SetGameStateText(state.ToString());
        _Ref.GuiManagerScript.UpdateGuiCursor();

        switch (state)
        {
            case Constants.GameStates.Normal:

                // Normal is the full reset: build positions, both selections and all three dialogs
                // are cleared, and only the main GUI stays visible.
                RemoveBuildPositions();

                ClearSelectedBox();
                ClearSelectedDweller();

                GuiSetMainGuiActive(true);
                GuiSetDwellerInfoActive(false);
                GuiSetRoomInfoActive(false);
                GuiSetRoomSelDialogActive(false);
                break;

            case Constants.GameStates.Building:

                // The dweller selection is kept here; only the box selection is cleared.
                ClearSelectedBox();

                GuiSetRoomSelDialogActive(false);
                GuiSetMainGuiActive(false);

                break;

            case Constants.GameStates.PressMan:

                SetSelectedDweller(selObject);
                GuiSetMainGuiActive(false);
                break;

            case Constants.GameStates.SelMan:

                // SelMan leaves the selection untouched, so whatever dweller was selected before
                // stays selected while its info dialog opens.
                GuiSetDwellerInfoActive(true);

                GuiSetMainGuiActive(false);

                _Ref.SoundManagerScript.Play_InfoWindowShownSound();
                break;

            case Constants.GameStates.DragMan:

                GuiSetMainGuiActive(false);

                _Ref.SoundManagerScript.Play_ManDragStartSound();
                break;

            case Constants.GameStates.SelRoom:

                SetSelectedBox(selObject);

                GuiSetRoomInfoActive(true);
                
                GuiSetMainGuiActive(false);

                _Ref.SoundManagerScript.Play_InfoWindowShownSound();
                break;

            // Every state except Normal hides the main GUI; a state with no case here only gets
            // the text and cursor update.
            case Constants.GameStates.DragCam:
                GuiSetMainGuiActive(false);
                break;

            case Constants.GameStates.GuiActive:
                GuiSetMainGuiActive(false);
                break;
        }
    }

    public Constants.GameStates GetGameState()
    {
        return _GameState;
    }
}
