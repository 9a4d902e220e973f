using Assets.Target.App.Game.Modules;
using com.chameleon.moba.entitys;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;
using UT_Core;

namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
    /// <summary>
    /// Paints the ground in the owner's faction at the target location (or under the owner) with
    /// a brush of the given level, or a circle of the given radius. Every tile won adds one to the
    /// owner's Score and the tile factor to its Power: a factor of 2 and 10 new tiles give 20.
    /// Nothing happens without the paint module.
    /// </summary>
    public class PaintGroundAction : InstantAbilityAction
    {
        public enum PaintBehavior
        {
            Normal,
            Circle,
        }

        private int mLevel;
        private Fix mTileFactor;
        private PaintBehavior mBehavior;
        private Fix mSize;

        public PaintGroundAction(int level, Fix tileFactor, PaintBehavior behavior = PaintBehavior.Normal, Fix size = default(Fix))
        {
            mLevel = level;
            mTileFactor = tileFactor;
            mBehavior = behavior;
            mSize = size;
        }

        protected override void onPerform()
        {
            base.onPerform();

            PaintManagerModule paintModule = Module.FindModule<PaintManagerModule>();
            if (paintModule == null || Owner == null)
            {
                return;
            }

            FixVec2 location = Target.Type == RuntimeTargetType.Location && Target.Location != null ? Target.Location.Value : Owner.Position;
            Faction faction = (Faction)Owner.Session.Faction;
            Fix tiles;
            if (mBehavior == PaintBehavior.Circle)
            {
                tiles = paintModule.PaintCircle(Owner.context.LogicTime, location, mSize, (byte)mLevel, faction);
            }
            else
            {
                tiles = paintModule.Paint(Owner.context.LogicTime, location, faction, (byte)mLevel);
            }

            if (tiles > Fix.Zero)
            {
                PropertyManager properties = Owner.AbilitySystem.Properties;
                properties.ApplyModification(PropertyKey.Score, Property.ModifiyOperation.ConstantAdd, tiles);
                properties.ApplyModificationWithRangeProtectors(PropertyKey.Power, Property.ModifiyOperation.ConstantAdd, tiles * mTileFactor, PropertyKey.MinPower, PropertyKey.MaxPower);
            }
        }
    }
}
