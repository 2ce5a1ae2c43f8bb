/// <summary>
/// Four scene info properties, SCENE_NAME as 0 through DEFAULT_SCENE_USE as 3.
/// </summary>
public enum eLobbySceneInfoProperty
{
    SCENE_NAME = 0,
    SECNE_BUTTON_NAME,
    SORT_ORDER,
    DEFAULT_SCENE_USE,
}
