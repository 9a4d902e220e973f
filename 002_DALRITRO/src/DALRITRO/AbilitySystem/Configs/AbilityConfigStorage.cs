/*
 * Holds one name-keyed register per kind of config, reached through a lazily built shared
 * Instance. The create methods look a name up first and build and register a config only on a
 * miss, so repeated calls with one name return the same object and its settings add up. Lookups
 * elsewhere, such as the modifier manager's, find only configs already in these registers.
 */
using DALRITRO.AbilitySystem.Base;

namespace DALRITRO.AbilitySystem.Configs
{
    /// <summary>
    /// Every ability, modifier and shared named value config, by name. The heroes share some
    /// names (sneak, the autohold modifiers): creating a name that exists hands back the existing
    /// config, so each hero fills in the same one.
    /// </summary>
    public class AbilityConfigStorage
    {
        private static AbilityConfigStorage sInstance;

        public static AbilityConfigStorage Instance
        {
            get
            {
                // Built on first read; the constructor is public too, and a storage made with it
                // has its own empty registers, apart from Instance.
                if (sInstance == null)
                {
                    sInstance = new AbilityConfigStorage();
                }
                return sInstance;
            }
        }

        public AbilityConfigStorage()
        {
            AbilityConfigs = new NameBasedRegister<AbilityCfg>();
            NamedValues = new NameBasedRegister<NamedValueCfg>();
            PropertyModifierConfigs = new NameBasedRegister<PropertyModifierCfg>();
            StateModifierConfigs = new NameBasedRegister<StateModifierCfg>();
        }

        public NameBasedRegister<AbilityCfg> AbilityConfigs { get; private set; }
        public NameBasedRegister<NamedValueCfg> NamedValues { get; private set; }
        public NameBasedRegister<PropertyModifierCfg> PropertyModifierConfigs { get; private set; }
        public NameBasedRegister<StateModifierCfg> StateModifierConfigs { get; private set; }

        public AbilityCfg CreateAbilityConfigByName(string name)
        {
            // A null name finds nothing here, and Register then throws on the null dictionary key,
            // so callers need a non-null name.
            AbilityCfg cfg = AbilityConfigs.FindByName(name);
            if (cfg == null)
            {
                cfg = new AbilityCfg(name);
                // Registering only on a miss keeps the existing entry and its place in the
                // register's order, instead of replacing it.
                AbilityConfigs.Register(cfg);
            }
            return cfg;
        }

        public PropertyModifierCfg CreatePropertyModifierConfigByName(string name)
        {
            PropertyModifierCfg cfg = PropertyModifierConfigs.FindByName(name);
            if (cfg == null)
            {
                cfg = new PropertyModifierCfg(name);
                PropertyModifierConfigs.Register(cfg);
            }
            return cfg;
        }

        public StateModifierCfg CreateStateModifierConfigByName(string name)
        {
            StateModifierCfg cfg = StateModifierConfigs.FindByName(name);
            if (cfg == null)
            {
                cfg = new StateModifierCfg(name);
                StateModifierConfigs.Register(cfg);
            }
            return cfg;
        }
    }
}
