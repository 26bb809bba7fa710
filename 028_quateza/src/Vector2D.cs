/*
 * Holds the 2D displacement between two points and derives from it a length, an Atan2 angle and an
 * angular sector index.
 */
using System;

internal sealed class Vector2D {
    private readonly float dx;
    private readonly float dy;
    public Vector2D() {
        dx = 0f;
        dy = 0f;
    }
    public Vector2D(float x1, float y1, float x2, float y2) {
        dx = x2 - x1;
        dy = y2 - y1;
    }
    public float GetLength() {
        return (float)Math.Sqrt((double)(dx * dx + dy * dy));
    }
    public float GetAngle() {
        return (float)Math.Atan2((double)dy, (double)dx);
    }
    public int GetSectorIndex(float angleOffset, int sectorCount) {
        float angle = GetAngle() + angleOffset;
        if (angle < 0f) {
            angle += 6.283f;
        }
        // Example: angle 1.0 with 8 sectors gives a sector width of 6.283/8 = 0.785375, and
        // floor(1.273) gives sector 1. A negative angle is first raised by 6.283.
        return (int)Math.Floor((double)(angle / (6.283f / sectorCount)));
    }
}
