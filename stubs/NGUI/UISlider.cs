// Stands in for NGUI (UISlider): a progress bar that the player drags.
public class UISlider : UIProgressBar
{
}
