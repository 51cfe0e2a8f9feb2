// Stand-in for Unity's Texture, Texture2D and Sprite (engine not available here; pixels are kept in memory).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    /// <summary>Pixel coordinates outside the texture wrap around (repeat wrap mode).</summary>
    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[Index(x, y)] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Index(x, y)];
        }

        /// <summary>Nothing to upload here: GetPixel already sees every SetPixel.</summary>
        public void Apply()
        {
        }

        private int Index(int x, int y)
        {
            return ((y % height + height) % height) * width + (x % width + width) % width;
        }
    }

    public class Sprite : Object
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
}
