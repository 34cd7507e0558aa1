// Stand-in for Unity's Sprite, Texture, Texture2D and Material assets: hold their sizes, pixels
// and shader values; nothing is uploaded to a GPU or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat format;
        private readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = Math.Max(0, width);
            this.height = Math.Max(0, height);
            format = textureFormat;
            pixels = new Color[this.width * this.height];
        }

        // Copies a block of the screen into the texture at (destX, destY). Nothing is drawn, so
        // the screen shows only the main camera's background colour (black without a camera).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Camera camera = Camera.main;
            Color screen_colour = camera != null ? camera.backgroundColor : Color.black;
            int block_width = (int)source.width;
            int block_height = (int)source.height;
            for (int y = 0; y < block_height; y++)
            {
                for (int x = 0; x < block_width; x++)
                {
                    setPixel(destX + x, destY + y, screen_colour);
                }
            }
        }

        // Pixels are kept on the CPU only, so there is nothing to upload.
        public void Apply()
        {
        }

        // Coordinates outside the texture are clamped to its edge.
        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0)
            {
                return Color.clear;
            }
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        private void setPixel(int x, int y, Color colour)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return;
            }
            // A format without alpha stores every pixel as opaque.
            if (format == TextureFormat.RGB24)
            {
                colour.a = 1f;
            }
            pixels[y * width + x] = colour;
        }
    }

    public class Sprite : Object
    {
        private Rect rect;
        private Vector2 pivot;
        private float pixels_per_unit = 100f;

        // pivot is given as a fraction of the rect (0..1), as in Unity.
        // The sprite's box in its own local space, in world units, around its pivot.
        public Bounds bounds
        {
            get
            {
                float width_units = rect.width / pixels_per_unit;
                float height_units = rect.height / pixels_per_unit;
                Vector3 center = new Vector3((0.5f - pivot.x) * width_units, (0.5f - pivot.y) * height_units, 0f);
                return new Bounds(center, new Vector3(width_units, height_units, 0f));
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material()
        {
        }

        // Copies the source material's name and values.
        public Material(Material source)
        {
            if (source == null)
            {
                return;
            }
            name = source.name;
            foreach (KeyValuePair<string, float> entry in source.floats)
            {
                floats[entry.Key] = entry.Value;
            }
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }
}
