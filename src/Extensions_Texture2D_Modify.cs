using UnityEngine;



public static class Extensions_Texture2D_Modify {

    /// <summary>
    /// Rotate the texture by any degrees, where 90 degress is upright
    /// </summary>
    /// <param name="_searchOutside">True to render anything outside the bounds (repeating the image), false to ignore it</param>
    public static Texture2D Rotate(this Texture2D tex, float _angle, bool _searchOutside = false)
    {
        // Maps the caller's angle onto the rotation helpers' convention: 0 becomes -90, and 90
        // becomes -180.
        _angle = -_angle - 90;
        // The output keeps the source size, so rotated corners get clipped.
        Texture2D rotImage = new Texture2D(tex.width, tex.height);

        // (x1, y1) is the source point for the middle of output pixel (0,0). The offset from the
        // centre is rotated, then the centre is added back.
        float x1 = RotateX(_angle, 0.5f - tex.width / 2f, 0.5f - tex.height / 2f) + tex.width / 2f;

        float y1 = RotateY(_angle, 0.5f - tex.width / 2f, 0.5f - tex.height / 2f) + tex.height / 2f;

        // Rotated unit steps: stepXAlongX/stepYAlongX are added per step of output x, and
        // stepXAlongY/stepYAlongY per step of output y.
        float stepXAlongX = RotateX(_angle, 1, 0);

        float stepYAlongX = RotateY(_angle, 1, 0);

        float stepXAlongY = RotateX(_angle, 0, 1);

        float stepYAlongY = RotateY(_angle, 0, 1);

        float x1a;

        float y1a;
        int i, ii;

        x1a = x1;

        y1a = y1;

        for (i = 0; i < tex.width; i++)
        {
            float sourceX = x1a;
            float sourceY = y1a;

            for (ii = 0; ii < tex.height; ii++)
            {
                rotImage.SetPixel(
                    Mathf.FloorToInt(i),
                    Mathf.FloorToInt(ii),
                    GetPixel(tex, sourceX, sourceY, _searchOutside));
                sourceX = sourceX + stepXAlongY;
                sourceY = sourceY + stepYAlongY;
            }
            x1a = x1a + stepXAlongX;
            y1a = y1a + stepYAlongX;
        }

        rotImage.Apply();

        return rotImage;
    }

    private static Color GetPixel(Texture2D tex, float x, float y, bool _searchOutside)
    {
        int _x = Mathf.FloorToInt(x);
        int _y = Mathf.FloorToInt(y);
        // Outside the bounds this gives clear unless _searchOutside is set. Then tex.GetPixel
        // clamps or repeats according to the texture's wrap mode.
        if (!_searchOutside) if (_x >= tex.width || _x < 0 || _y >= tex.height || _y < 0) return Color.clear;

        return tex.GetPixel(_x, _y);
    }

    private static float RotateX(float angle, float x, float y)
    {
        // Degrees to radians, then a standard 2D rotation: at 90, (1,0) maps to x=0.
        float cos = Mathf.Cos(angle / 180.0f * Mathf.PI);
        float sin = Mathf.Sin(angle / 180.0f * Mathf.PI);
        return (x * cos + y * (-sin));
    }

    private static float RotateY(float angle, float x, float y)
    {
        float cos = Mathf.Cos(angle / 180 * Mathf.PI);
        float sin = Mathf.Sin(angle / 180 * Mathf.PI);
        // The y part of the same rotation: at 90, (1,0) maps to y=1.
        return (x * sin + y * cos);
    }
}
