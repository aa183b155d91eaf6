using UnityEngine;

/// <summary>
/// Click manager script.
/// Turns clicks on scene objects into game actions.
/// </summary>
public class ClickManagerScript : MonoBehaviour
{
    public ReferenceContainerScript _Ref;

    // a build marker was clicked: build a room there and leave the building state
    public void BoxBuildPositionClicked(Constants.BoxSize size, GridIndex index)
    {
        _Ref.BoxManagerScript.AddBox(Constants.BoxType.Room, size, index);

        // Normal also removes the build markers
        _Ref.StateManagerScript.SetGameState(Constants.GameStates.Normal);
    }
}
