using DALRITRO.Basic.FixNum;
using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Targets
{
    /// <summary>
    /// What an ability or action aims at: a unit, a location, or nothing.
    /// </summary>
    public class RuntimeTarget
    {
        public RuntimeTargetType Type { get; set; }

        public FixVec2? Location { get; set; }

        public LogicRole Unit { get; set; }

        public bool HasUnitTarget
        {
            get { return Type == RuntimeTargetType.Unit && Unit != null; }
        }
    }
}
