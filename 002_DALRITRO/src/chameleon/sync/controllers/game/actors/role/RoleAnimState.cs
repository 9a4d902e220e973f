namespace chameleon.sync.controllers.game.actors.role
{
    /// <summary>
    /// What a role's model shows. RoleDisplay plays the Animator state named after the member in
    /// lower case ("idle", "run", ...).
    /// </summary>
    public enum RoleAnimState
    {
        Idle,
        Run,
        Born,
        Death,
        Fire,
        Trick,
        Sneak,
        Win,
    }
}
