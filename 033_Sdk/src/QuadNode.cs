/// <summary>
/// Holds a rectangle's bounds, a split flag starting false, and a child-node list that starts
/// empty.
/// </summary>
internal sealed class QuadNode
{
    public bool IsSplit;
    public System.Collections.Generic.List<QuadNode> Children;
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;

    public QuadNode()
    {
        IsSplit = false;
        Children = new System.Collections.Generic.List<QuadNode>();
    }
}
