// Stand-in for Unity's AudioSource, Texture2D and Cursor: no sound or pictures, the stand-in
// prints what plays and keeps which cursor is set.
using System;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public void Play()
        {
            Console.WriteLine("AudioSource: " + gameObject.name + " plays");
        }
    }

    /// <summary>
    /// A blank placeholder picture.
    /// </summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        /// <summary>
        /// Stand-in only: the texture last set, null for the default cursor.
        /// </summary>
        public static Texture2D Current { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Current = texture;
        }
    }
}
