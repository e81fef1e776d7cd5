// Stand-in for the Unity engine's assets and attributes (Sprite, Texture, Texture2D, HeaderAttribute):
// nothing is drawn here, so a sprite and a texture are blank placeholders; a texture only checks its image file.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }

        public bool LoadImage(byte[] bytes)
        {
            return bytes != null && bytes.Length > 0;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
