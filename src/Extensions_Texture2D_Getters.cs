using UnityEngine;

public static class Extensions_Texture2D_Getters {
    /// <summary>
    /// Get the size of a texture2D
    /// </summary>
    public static Vector2 GetSize(this Texture2D tex) {
        // Null gives (1,1), the same size Blend returns for a null base.
        return tex != null ? new Vector2(tex.width, tex.height) : new Vector2(1, 1);
    }
}
