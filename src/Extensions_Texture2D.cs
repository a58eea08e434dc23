using UnityEngine;
public static class Extensions_Texture2D {

    public static void DrawLine(this Texture2D tex, Vector2 p1, Vector2 p2, Color col) {
        Vector2 t = p1;
        // frac is 1/length, so each step moves about one pixel along the line.
        float frac = 1 / Mathf.Sqrt(Mathf.Pow(p2.x - p1.x, 2) + Mathf.Pow(p2.y - p1.y, 2));
        float ctr = 0;

        // If p1 and p2 truncate to the same pixel, the loop never runs and nothing is drawn. Lerp
        // clamps at 1, so t reaches p2 and the loop ends.
        while ((int)t.x != (int)p2.x || (int)t.y != (int)p2.y) {
            t = Vector2.Lerp(p1, p2, ctr);
            ctr += frac;
            // Only SetPixel is called here. The caller must call tex.Apply() before the pixels
            // show.
            tex.SetPixel((int)t.x, (int)t.y, col);
        }
    }

    #region Blend_Colors

    /// <summary>
    /// Blend two textures according to their aplha value into a new texture
    /// </summary>
    public static Texture2D Blend(this Texture2D tex, Texture2D upperTexture, BlendMode blendMode) {
        return Blend(tex, upperTexture, blendMode, tex == null ? Vector2Int.one : new Vector2Int(tex.width, tex.height));
    }
    /// <summary>
    /// Blend two textures according to their aplha value into a new texture
    /// </summary>
    public static Texture2D Blend(this Texture2D tex, Texture2D upperTexture, BlendMode blendMode, Vector2Int size) {
        // A null base gives a fresh 1x1 texture. A null upper returns the same base instance, not
        // a copy.
        if (tex == null) return new Texture2D(1, 1);
        if (upperTexture == null) return tex;

        Texture2D blendedTex = new Texture2D(size.x, size.y);

        for (int x = 0; x < blendedTex.width; x++) {
            for (int y = 0; y < blendedTex.height; y++) {
                // Nearest-neighbour scaling: with an output width of 200 and a source width of
                // 100, x=150 samples 75.
                int baseTexX = (int)(((float)x / (float)blendedTex.width) * (float)tex.width); //Normalised base X
                int baseTexY = (int)(((float)y / (float)blendedTex.height) * (float)tex.height); //Normalised base Y

                int upperTexX = (int)(((float)x / (float)blendedTex.width) * (float)upperTexture.width); //Normalised upper X
                int upperTexY = (int)(((float)y / (float)blendedTex.height) * (float)upperTexture.height); //Normalised upper Y

                blendedTex.SetPixel(x, y, tex.GetPixel(baseTexX, baseTexY).Blend(upperTexture.GetPixel(upperTexX, upperTexY), blendMode));
            }
        }

        // Apply uploads the pixels so the new texture renders.
        blendedTex.Apply();
        return blendedTex;
    }



    /// <summary>
    /// Blend a texture with a color into a new texture
    /// </summary>
    public static Texture2D Blend(this Texture2D tex, Color color, BlendMode blendMode) {
        return Blend(tex, color, blendMode, tex == null ? Vector2Int.one : new Vector2Int(tex.width, tex.height));
    }
    /// <summary>
    /// Blend a texture with a color into a new texture
    /// </summary>
    public static Texture2D Blend(this Texture2D tex, Color color, BlendMode blendMode, Vector2Int size) {
        // A null base gives a fresh 1x1 texture.
        if (tex == null) return new Texture2D(1, 1);

        Texture2D blendedTex = new Texture2D(size.x, size.y);

        for (int x = 0; x < blendedTex.width; x++) {
            for (int y = 0; y < blendedTex.height; y++) {
                int baseTexX = (int)(((float)x / (float)blendedTex.width) * (float)tex.width); //Normalised base X
                int baseTexY = (int)(((float)y / (float)blendedTex.height) * (float)tex.height); //Normalised base Y
                blendedTex.SetPixel(x, y, tex.GetPixel(baseTexX, baseTexY).Blend(color, blendMode));
            }
        }

        blendedTex.Apply();
        return blendedTex;
    }
   
    #endregion

}
