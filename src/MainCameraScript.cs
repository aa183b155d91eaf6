using UnityEngine;

/// <summary>
/// Main camera script.
/// Attached to the Main Camera; nothing calls it yet.
/// </summary>
public class MainCameraScript : MonoBehaviour
{
}
