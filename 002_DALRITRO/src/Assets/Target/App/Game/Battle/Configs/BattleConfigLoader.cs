/*
 * Lazily built singleton that holds hero battle configs by name and drives their two loading
 * phases. The first Instance access constructs the loader and registers a common default config
 * and two hero configs. Preload runs each config's named-value phase, and Load registers each
 * config's modifiers and abilities. Display values map to hero names for lookup.
 */
using UnityEngine;
using DALRITRO.AbilitySystem.Base;
using Assets.Target.App.Game.Battle.Configs.Defines.Heros;
using Assets.Target.App.Game.Battle.Configs.Defines;
using com.chameleon.moba.entitys;

namespace Assets.Target.App.Game.Battle.Configs
{
    class BattleConfigLoader
    {
        private static BattleConfigLoader sInstance;

        public static BattleConfigLoader Instance
        {
            get
            {
                // The first access creates and fills the register; later accesses return the same
                // instance.
                if(sInstance == null)
                {
                    sInstance = new BattleConfigLoader();
                    sInstance.init();
                }
                return sInstance;
            }
        }

        NameBasedRegister<BattleHeroConfig> mHeroConfigs = new NameBasedRegister<BattleHeroConfig>();

        public BattleConfigLoader()
        {

        }
        private void init()
        {

            //init heros
            mHeroConfigs.Register(new BattleHeroConfigDefault("_common"));

            mHeroConfigs.Register(new BattleHeroConfig_Harley());
            mHeroConfigs.Register(new BattleHeroConfig_Jack());
        }

        public BattleHeroConfig GetHeroConfigByName(string heroName)
        {
            return mHeroConfigs.FindByName(heroName);
        }
        /// <summary>
        /// Man looks up "jack" and Woman looks up "harley"; any other display returns null, as does
        /// a name not in the register.
        /// </summary>
        public BattleHeroConfig GetHeroConfigByDisplay(PlayerDisplay display)
        {
            switch(display)
            {
                case PlayerDisplay.Man:
                    return GetHeroConfigByName("jack");
                case PlayerDisplay.Woman:
                    return GetHeroConfigByName("harley");
            }
            return null;
        }
        /// <summary>
        /// Intended to run before Load, so named values exist before each config defines its
        /// abilities.
        /// </summary>
        public void Preload()
        {
            foreach( var heroConfig in mHeroConfigs.Values)
            {
                heroConfig.Preload();
            }
        }

        /// <summary>
        /// Each config's Register skips itself once Registered is set, so a repeat Load does no
        /// further work.
        /// </summary>
        public void Load()
        {
            foreach (var heroConfig in mHeroConfigs.Values)
            {
                heroConfig.Register();
            }
        }
	
    }
}
