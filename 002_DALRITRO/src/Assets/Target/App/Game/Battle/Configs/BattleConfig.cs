/*
 * Battle configuration base that keeps a local register of named level-based values and runs
 * definition hooks for subclasses to override. Preload runs the named-value hook. Register runs
 * the property-modifier, state-modifier and ability hooks in that order, at most once per
 * instance. Name lookups check the local register first, then the shared AbilityConfigStorage
 * values, and fall back to NamedValueCfg.Empty, so callers always receive an object. Creating
 * modifier and ability configs is handed to AbilityConfigStorage.
 */
using UnityEngine;
using DALRITRO.AbilitySystem.Base;
using DALRITRO.AbilitySystem.Configs;

namespace Assets.Target.App.Game.Battle.Configs
{
    public class BattleConfig : NamedCfg
    {
        /// <summary>
        /// A large duration constant of 9999, paired below with a fixed-point value built from the
        /// same number cast to int.
        /// </summary>
        public static readonly float DURATION_INIFANITE = 9999;
        public static readonly DALRITRO.Basic.FixNum.Fix FIX_DURATION_INIFANITE = DALRITRO.Basic.FixNum.Fix.Ratio((int)DURATION_INIFANITE);

        /// <summary>
        /// Holds only values added through CreateNamedValue; lookups search it before the shared
        /// store.
        /// </summary>
        NameBasedRegister<NamedValueCfg> mLocalNamedValues = new NameBasedRegister<NamedValueCfg>();

        public BattleConfig(string name) :base(name)
        {

        }

        public NameBasedRegister<NamedValueCfg> LocalNamedValues
        {
            get
            {
                return mLocalNamedValues;
            }
        }

        /// <summary>
        /// Set once all three definition hooks in Register have returned; it is never reset here.
        /// </summary>
        public bool Registered { get; private set; }

        /// <summary>
        /// Resolves through GetNamedValueCfg, so an unknown name reads from NamedValueCfg.Empty's
        /// content instead of throwing; level defaults to 1.
        /// </summary>
        public DALRITRO.Basic.FixNum.Fix GetNamedValueByLevel(string name , int level = 1)
        {
            NamedValueCfg namedValue = GetNamedValueCfg(name);
            return namedValue.Content.GetByLevel(level) ;
        }

        public NamedValueCfg GetNamedValueCfg(string name)
        {
            NamedValueCfg namedValue;
            namedValue = LocalNamedValues.FindByName(name);
            // A local miss falls through to the shared store, and the warning is logged on every
            // local miss, even when the shared store then finds the name.
            if(namedValue == null)
            {
                namedValue = AbilityConfigStorage.Instance.NamedValues.FindByName(name);
                UT_Utility.TDebug.LogWarning("BattleHeroConfig:cannot find local named value[{0}]", name);
            }
            if (namedValue == null)
            {
                UT_Utility.TDebug.LogError("BattleHeroConfig:cannot find named value[{0}]", name);
                return NamedValueCfg.Empty ;
            }
            return namedValue;
        }
        public LevelBasedFix GetNamedValues(string name)
        {
            NamedValueCfg namedValue = GetNamedValueCfg(name);
            return namedValue.Content;
        }
        /// <summary>
        /// Reuses an existing local entry with the same name, so a repeat call replaces that
        /// entry's values rather than registering a duplicate.
        /// </summary>
        public NamedValueCfg CreateNamedValue(string name , params float[] values)
        {
            NamedValueCfg cfg ;
            cfg = LocalNamedValues.FindByName(name);
            if(cfg == null)
            {
                cfg = new NamedValueCfg(name);
                LocalNamedValues.Register(cfg);
            }
            cfg.Content.Set(values);
            return cfg;
        }

        public AbilityCfg CreateAbilityConfigByName( string name )
        {
            var result = AbilityConfigStorage.Instance.CreateAbilityConfigByName( name );
            return result;
        }

        public PropertyModifierCfg CreatePropertyModifierConfigByName( string name )
        {
          
            var result = AbilityConfigStorage.Instance.CreatePropertyModifierConfigByName( name );
            return result;
        }

        public StateModifierCfg CreateStateModifierConfigByName( string name )
        {
            var result = AbilityConfigStorage.Instance.CreateStateModifierConfigByName( name );
            return result;
        }

        /// <summary>
        /// Has no guard, so each call reruns onDefineNamedValues; with CreateNamedValue's reuse
        /// this re-sets values rather than adding entries.
        /// </summary>
        public void Preload()
        {
            onDefineNamedValues();
        }

        public void Register()
        {
            // Makes repeat calls no-ops; if a hook throws, the flag stays false and the next call
            // reruns all three hooks.
            if(Registered)
            {
                return;
            }
            onDefinePropertyModifierConfigs();
            onDefineStateModifierConfigs();
            onDefineAbilityConfigs();

            Registered = true;
        }

      
        protected virtual void   onDefineNamedValues()
        {
           
        }

        protected virtual void onDefinePropertyModifierConfigs()
        {

        }

        protected virtual void onDefineStateModifierConfigs()
        {

        }

        protected virtual void onDefineAbilityConfigs()
        {

        }
    }

    
}
