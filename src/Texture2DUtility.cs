/*
 * Texture helpers: a lazily created, cached 1x1 black texture, a solid-color fill, and a resized
 * copy that samples the nearest source pixel.
 */
using UnityEngine;

public static class Texture2DUtility
{
    private static Texture2D m_BlackTexture;

    public static Texture2D blackTexture
    {
        get
        {
            if (m_BlackTexture == null)
            {
                m_BlackTexture = CreateFillTexture(1, 1, Color.black);
                // CreateFillTexture does not call Apply, so callers upload the pixels themselves,
                // as done here.
                m_BlackTexture.Apply();
            }
            return m_BlackTexture;
        }
    }

    public static Texture2D CreateFillTexture(int width, int height, Color fillColor)
    {
        var texture = new Texture2D(width, height);

        // One color per pixel, so SetPixels fills the whole texture.
        Color[] fillColorArray = new Color[width * height];
        for (int i = 0; i < fillColorArray.Length; ++i)
        {
            fillColorArray[i] = fillColor;
        }

        texture.SetPixels(fillColorArray);
        return texture;
    }

    public static Texture2D CopyTexture(Texture2D texture, Vector2 size)
    {
        // Fractional sizes are truncated toward zero.
        int width_int = (int)size.x;
        int height_int = (int)size.y;
        Texture2D output = new Texture2D(width_int, height_int);

        for (int w = 0; w < width_int; w++)
        {
            for (int h = 0; h < height_int; h++)
            {
                // Nearest sampling: copying a 4-wide texture to 2 wide reads source columns 0 and
                // 2.
                int x = (int)(((float)w / width_int) * texture.width);
                int y = (int)(((float)h / height_int) * texture.height);
                output.SetPixel(w, h, texture.GetPixel(x, y));
            }
        }

        output.Apply();
        return output;
    }
}
