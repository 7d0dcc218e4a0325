// Replaces NGUI: UIScrollBar, a slider that shows a scroll position.
public class UIScrollBar : UISlider
{
}
