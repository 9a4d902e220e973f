namespace UT_UI
{
    /// <summary>
    /// Ids of the tool windows; one window is open per id.
    /// </summary>
    public enum WND_ID
    {
        WND_ENGINE,
        WND_CAMERA,
        WND_STATE,
        WND_ROBOT,
        WND_LOG,
        WND_ROOM,
        WND_PAINT,
        WND_DEBUG,
        WND_CACHE,
        WND_BATTLE_REPLAY,
        WND_PLOT,
        WND_GRAPH,
        WND_MESSAGE,
    }
}
