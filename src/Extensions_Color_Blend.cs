using UnityEngine;
public enum BlendMode {
    Normal,
    Multiply,
    Additive
}

public static class Extensions_Color_Blend {
    /// <summary>
    /// Lays the upper colour over this one by the upper alpha, mixing their channels by the blend mode.
    /// </summary>
    public static Color Blend(this Color color, Color upper, BlendMode blendMode) {
        Color mixed = upper;
        if (blendMode == BlendMode.Multiply) mixed = color * upper;
        else if (blendMode == BlendMode.Additive) mixed = color + upper;

        Color result = Color.Lerp(color, mixed, upper.a);
        result.a = upper.a + color.a * (1 - upper.a);
        return result;
    }
}
