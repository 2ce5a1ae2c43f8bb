/// <summary>
/// Four spawner looping kinds: NONE = 0, DESTROY = 1, TIME = 2 and DESTROY_TIME = 3.
/// </summary>
public enum eSpawnerLoopingType
{
    E_SPAWNER_LOOP_TYPE_NONE,
    E_SPAWNER_LOOP_TYPE_DESTROY,
    E_SPAWNER_LOOP_TYPE_TIME,
    E_SPAWNER_LOOP_TYPE_DESTROY_TIME
}
