// Part of the behaviac stand-in: what one agent remembers about one node between ticks.
namespace behaviac
{
    internal class NodeState
    {
        public bool Running;
        // Composites: the child being run, -1 before one is chosen.
        public int Child = -1;
        // Loops: passes done; waits: frames to wait.
        public int Count;
        // Waits: the frame the wait began.
        public int Start;
    }
}
