using UnityEngine;
using UnityEngine.UI;

namespace TDWInput
{
    public class AddUiImage : AddUiCommand
    {
        /// <summary>The image encoded into a Base64 string.</summary>
        public string image;
        /// <summary>The width and height of the image in pixels.
        /// Each value must be greater than 0 or a texture cannot be created.</summary>
        public Vector2Int size;
        /// <summary>If true, the image contains an alpha channel.</summary>
        public bool rgba = true;
        /// <summary>The scale factor of the image.</summary>
        public Vector2 scale_factor = Vector2.one;

        protected override void DoRectTransform(RectTransform rect)
        {
            Texture2D tex = new Texture2D(size.x, size.y, rgba ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
            // LoadImage decodes the bytes and resizes the texture to the decoded image's
            // dimensions.
            tex.LoadImage(System.Convert.FromBase64String(image));
            tex.Apply();
            Image component = rect.gameObject.AddComponent<Image>();
            // The sprite covers 0,0 to size, with its pivot at the bottom-left corner.
            component.sprite = Sprite.Create(tex, new Rect(0, 0, size.x, size.y), Vector2.zero);
            component.type = Image.Type.Simple;
            component.color = color;
            component.raycastTarget = raycast_target;
            // Displayed size is pixel size times scale, so 100x50 with (2, 0.5) gives 200x25.
            rect.sizeDelta = new Vector2(size.x * scale_factor.x, size.y * scale_factor.y);
        }

        protected override string GetName()
        {
            return "image";
        }
    }
}
