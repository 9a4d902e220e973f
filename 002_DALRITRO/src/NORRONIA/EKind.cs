namespace NORRONIA
{
    /// <summary>
    /// 节点类型: a tree root has only an output pin, a branch both pins, a leaf only an input pin,
    /// and a stalk (decorator) has no box of its own.
    /// </summary>
    public enum EKind
    {
        None,
        Node,
        Tree,
        Branch,
        Leaf,
        Stalk,
    }
}
