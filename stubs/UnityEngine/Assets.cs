// Stand-in for the Unity engine's assets and attributes (Sprite, Texture, Texture2D, HeaderAttribute):
// nothing is drawn here, so a sprite is a blank placeholder and a texture keeps the bytes of its image file.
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
        public byte[] data;

        public Texture2D(int width, int height)
        {
        }

        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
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
