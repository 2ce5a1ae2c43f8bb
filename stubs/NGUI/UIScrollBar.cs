// Stands in for NGUI (UIScrollBar): a progress bar that tells where a scroll view is.
public class UIScrollBar : UIProgressBar
{
}
