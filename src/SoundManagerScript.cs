/*
 * Plays single sound effects on request: each method finds a scene object by its name and starts
 * the AudioSource attached to it, so other managers trigger a sound by calling the matching
 * method.
 */
using UnityEngine;

/// <summary>Sound manager script.
/// Handles all sounds
/// </summary>
public class SoundManagerScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public void Play_ManDragStartSound()
    {
        // The lookup runs on every call; if no object has this name, or the object has no
        // AudioSource, the next line throws instead of playing.
        GameObject go = GameObject.Find("DM-CGS-21 (1)");
        go.GetComponent<AudioSource>().Play();
    }

    public void Play_InfoTextShownSound()
    {
        GameObject go = GameObject.Find("DM-CGS-18 (1)");
        go.GetComponent<AudioSource>().Play();
    }

    public void Play_InfoWindowShownSound()
    {
        GameObject go = GameObject.Find("DM-CGS-20 (1)");
        go.GetComponent<AudioSource>().Play();
    }

    public void Play_NewRoomBuiltSound()
    {
        GameObject go = GameObject.Find("DM-CGS-10 (1)");
        go.GetComponent<AudioSource>().Play();
    }

    public void Play_DeleteSound()
    {
        GameObject go = GameObject.Find("DM-CGS-28 (1)");
        go.GetComponent<AudioSource>().Play();
    }
}
