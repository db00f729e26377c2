// Stand-in for NGUI 3's UISlider: a progress bar whose value holds, draws nothing.
public class UISlider : UIProgressBar
{
}
