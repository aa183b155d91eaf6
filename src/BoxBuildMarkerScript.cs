/*
 * Clickable build-spot marker: when the mouse is released over it, it passes its box size and grid
 * index to the ClickManager object's ClickManagerScript.
 */
using UnityEngine;

public class BoxBuildMarkerScript : MonoBehaviour
{
    public Constants.BoxSize BoxSize;
    private ClickManagerScript _ClickManagerScript;
    /// <summary>
    /// This is the left-most grid index of the proposed box, not the marker's world position.
    /// </summary>
    public GridIndex PosIndex = new GridIndex();    // get set in BoxManagerScript when this is instantiated

    private void Start()
    {
        InitializeReferences();
    }

    private void OnMouseUp()
    {
        Debug.Log("VaultBoxScript: Clicked BoxBuildPos");
        _ClickManagerScript.BoxBuildPositionClicked(BoxSize, PosIndex);
    }

    private void InitializeReferences()
    {
        _ClickManagerScript = GameObject.Find("ClickManager").GetComponent<ClickManagerScript>();
    }
}
