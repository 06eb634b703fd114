// Plain stand-in of the Unity engine: textures (pixels in memory), PNG/JPG through StbImageSharp and
// StbImageWriteSharp, Sprite and Font.
using System;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;
using ReadComponents = StbImageSharp.ColorComponents;
using WriteComponents = StbImageWriteSharp.ColorComponents;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }

        public int height { get; internal set; }
    }

    /// <summary>
    /// The pixels are kept as RGBA bytes, rows from the top of the image.
    /// </summary>
    public class Texture2D : Texture
    {
        internal TextureFormat format;
        internal byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new byte[width * height * 4];
        }

        public void Apply()
        {
        }

        /// <summary>
        /// The pixel bytes as kept (the layout of an RGBA32 texture).
        /// </summary>
        public byte[] GetRawTextureData()
        {
            return pixels;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Decodes a PNG or JPG image into the texture, which takes the image's size; false if it can't be read.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, ReadComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            tex.width = image.Width;
            tex.height = image.Height;
            tex.pixels = image.Data;
            return true;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            return Encode(tex, -1);
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
        {
            return Encode(tex, quality);
        }

        /// <summary>
        /// PNG for a negative quality, else JPG; an RGB24 texture is written without its alpha.
        /// </summary>
        private static byte[] Encode(Texture2D tex, int quality)
        {
            bool alpha = tex.format == TextureFormat.RGBA32;
            byte[] data = alpha ? tex.pixels : tex.pixels.Where((b, i) => i % 4 != 3).ToArray();
            WriteComponents components = alpha ? WriteComponents.RedGreenBlueAlpha : WriteComponents.RedGreenBlue;
            using MemoryStream stream = new MemoryStream();
            if (quality < 0) new ImageWriter().WritePng(data, tex.width, tex.height, components, stream);
            else new ImageWriter().WriteJpg(data, tex.width, tex.height, components, stream, quality);
            return stream.ToArray();
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public class Font : Object
    {
    }
}
