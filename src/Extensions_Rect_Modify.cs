/*
 * Returns adjusted copies of a Rect. Rect is a struct passed by value, so each method edits its
 * own copy and the caller's rect changes only if reassigned.
 */
using UnityEngine;
public static class Extensions_Rect_Modify {

    public static Rect Reduce(this Rect _rect, float _size) {
        _rect.x += _size;
        // Both opposite edges move inward, so an inset of 5 on (0,0,100,50) gives (5,5,90,40).
        _rect.width -= _size * 2;
        _rect.height -= _size * 2;
        _rect.y += _size;
        return _rect;
    }

    public static Rect WithPos(this Rect _rect, Vector2 _position) {
        // Forwards the vector's components to the float overload.
        return WithPos(_rect, _position.x, _position.y);
    }
    public static Rect WithPos(this Rect _rect, float _xPosition, float _yPosition) {
        _rect.x = _xPosition; _rect.y = _yPosition; return _rect;
    }
    public static Rect WithHeight(this Rect _rect, float _height) {
        _rect.height = _height; return _rect;
    }

    public static Rect IncrPos(this Rect _rect, Vector2 _position) {
        return IncrPos(_rect, _position.x, _position.y);
    }
    public static Rect IncrPos(this Rect _rect, float _xPosition, float _yPosition) {
        _rect.x += _xPosition; _rect.y += _yPosition; return _rect;
    }
}
