/*
 * Derives points and sub-rectangles from a Rect: its corners, a zero-height strip at its far edge,
 * and a region given as fractions of its size.
 */
using UnityEngine;
//(VERY HELPFUL)
public static class Extensions_Rect_GetValues {
    
    public static Vector2[] GetCorners(this Rect r) {
        // Corners run from position to +width, to +width+height, then to +height.
        Vector2[] points = new Vector2[4];
        points[0] = r.position;
        points[1] = new Vector2(r.position.x + r.width, r.position.y);
        points[2] = (new Vector2(r.position.x + r.width, r.position.y + r.height));
        points[3] = (new Vector2(r.position.x, r.position.y + r.height));
        return points;
    }

    /// <summary>
    /// Returns a new rect that starts at the bottom of this rect
    /// </summary>
    public static Rect BottomRect(this Rect _rect) {
        _rect.y += _rect.height;
        _rect.height = 0;
        return _rect;
    }
    
    public static Rect Percentage(this Rect _rect, float _x, float _y, float _width, float _height) {
        // Fractions scale from the rect's own origin, so (0,0,100,50) with 0.5, 0, 0.5, 1 gives
        // (50,0,50,50).
        return new Rect(_rect.x + (_rect.width * _x), _rect.y + (_rect.height * _y), _rect.width * _width, _rect.height * _height);
    }
}
