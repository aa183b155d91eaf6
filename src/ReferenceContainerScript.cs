using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Contains all references to MonoBehaviours of the scene.
/// </summary>
public class ReferenceContainerScript : MonoBehaviour
{
    public EventSystem MyEventSystem;

    /// <summary>
    /// These fields are only filled in the inspector. Nothing here looks them up, so an unassigned
    /// one is null when first used.
    /// </summary>
    public MainCameraScript MainCameraScript;
    public StateManagerScript StateManagerScript;
    public GridManagerScript GridManagerScript;
    public BoxManagerScript BoxManagerScript;
    public DwellerManagerScript DwellerManagerScript;
    public GuiManagerScript GuiManagerScript;
    public ClickManagerScript ClickManagerScript;
    public MovementManagerScript MovementManagerScript;
    public SoundManagerScript SoundManagerScript;

    // Use this for initialization
    void Start()
    {
    }
}
