/*
 * Tree node holding a mark flag, child nodes and four coordinate doubles.
 */
using System.Collections.Generic;

sealed class LayoutNode
{
    public bool IsMarked;
    public List<LayoutNode> Children;
    public double Left, Top, Right, Bottom;

    public LayoutNode()
    {
        this.IsMarked = false;
        // Starts empty, not null, so children can be added at once.
        this.Children = new List<LayoutNode>();
    }
}
