/*
 * Less-than decorator, listed in the node menu by its AMenu path.
 */
namespace NORRONIA
{
    [AMenu("装饰/判断/小于")]
    public class NLesserThan : NDecorator
    {
        protected override void OnStart()
        {
        }
    }
}
