/*
 * Builds a player session from a server user record: ID, faction and profession are cast to bytes,
 * and the user's x and z become the fixed-point 2D spawn position.
 */
using DALRITRO.Sync.Data;
using chameleon;
using com.chameleon.moba.entitys;
using DALRITRO.AbilitySystem.Configurations;

namespace Assets.Target.Common.Controllers
{
    public class GSGamePlayerSession : PlayerSession
    {
        public GSGamePlayerSession(MMO_User user)
        {
            this.ID = (byte)user.getId();
            this.DisplayName = user.DisplayName;
            this.Faction = (byte)user.getFaction();
            this.Profession = (byte)user.getDisplay();
            this.SpawnPosition = DALRITRO.Basic.FixNum.FixHelper.ToFix(new UnityEngine.Vector2((float)user.getX(), (float)user.getZ()));
        }
    }
}
