namespace GameSoundManager
{
    /// <summary>
    /// The effects that SoundManager can play. The values index SoundManager's cue name list, so
    /// they run from 0 to count-1.
    /// </summary>
    public enum SoundType
    {
        BUTTON_MOUSE_ENTER = 0,
        BUTTON_MOUSE_CLICK,
        UNITS_MOVE,
        UNITS_TRANSPORT,
        SELECT_BARRACK,
        SELECT_CANNON,
        SELECT_DRILL,
        SELECT_UNITS,
        CANNON_BUY_AMMO,
        CANNON_SHOT,
        CREATE_BARRACK,
        CREATE_CANNON,
        CREATE_DRILL,
        CREATE_UNITS,
        BUILDING_DEMOLISH,
        NEW_TURN
    }
}
