/// <summary>
/// Called when the top menu's back button is pressed while a screen has set its own back action.
/// </summary>
public delegate void CB_Back();
