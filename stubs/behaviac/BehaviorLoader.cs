// Stands in for behaviac's loader base: the exported BehaviorLoaderImplement registers the agent
// types, their members and enums when the workspace starts, and removes them when it ends.
namespace behaviac
{
    public abstract class BehaviorLoader
    {
        public abstract bool Load();

        public abstract bool UnLoad();
    }
}
