using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GUI manager script.
/// Shows and hides the GUI objects, fills their texts and sets the cursor.
/// Attached to Script Container.
/// </summary>
public class GuiManagerScript : MonoBehaviour
{
    public ReferenceContainerScript _Ref;

    /// <summary>
    /// These fields are only filled in the inspector.
    /// </summary>
    public GameObject MainGui;
    public GameObject RoomBuildSelDlg;
    public GameObject DwellerInfoDlg;
    public Text DwellerInfoDlgText;
    public GameObject RoomInfoDlg;
    public Text RoomInfoDlgText;
    public Text GameStateText;
    public GameObject TempInfo;
    public Text TempInfoText;
    public Texture2D DragCursor;

    private float _TempInfoTimeLeft;

    // hides the temp info once its time is up
    private void Update()
    {
        if (!TempInfo.activeSelf) return;

        _TempInfoTimeLeft -= Time.deltaTime;
        if (_TempInfoTimeLeft <= 0f) TempInfo.SetActive(false);
    }

    public void MainGui_SetActive(bool bActive)
    {
        MainGui.SetActive(bActive);
    }

    public void RoomBuildSelDlg_SetActive(bool bActive)
    {
        RoomBuildSelDlg.SetActive(bActive);
    }

    // shows the selected dweller's name
    public void DwellerInfoDlg_SetActive(bool bActive)
    {
        DwellerInfoDlgText.text = _Ref.DwellerManagerScript.GetDwellerName(_Ref.StateManagerScript.GetSelectedDweller());
        DwellerInfoDlg.SetActive(bActive);
    }

    // shows the info text of the selected box
    public void RoomInfoDlg_SetActive(bool bActive)
    {
        RoomInfoDlgText.text = _Ref.BoxManagerScript.GetBoxInfoText(_Ref.StateManagerScript.GetSelectedBox());
        RoomInfoDlg.SetActive(bActive);
    }

    public void SetGameStateText(string text)
    {
        GameStateText.text = text;
    }

    // the drag cursor while a dweller or the camera is dragged, the default one otherwise
    public void UpdateGuiCursor()
    {
        Constants.GameStates state = _Ref.StateManagerScript.GetGameState();
        bool bDragging = state == Constants.GameStates.DragMan || state == Constants.GameStates.DragCam;
        Cursor.SetCursor(bDragging ? DragCursor : null, Vector2.zero, CursorMode.Auto);
    }

    // shows a short message for a few seconds
    public void Initiate_TempInfo(string text)
    {
        TempInfoText.text = text;
        TempInfo.SetActive(true);
        _TempInfoTimeLeft = Constants.TempInfoDuration;

        _Ref.SoundManagerScript.Play_InfoTextShownSound();
    }
}
