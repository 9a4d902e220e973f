namespace DALRITRO.AbilitySystem.Base
{
    /// <summary>
    /// A config entry known by its name; registers find it by that name.
    /// </summary>
    public class NamedCfg : INamedEntry
    {
        public NamedCfg(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
