/*
 * Drives a loading screen made of a progress bar, a status label, a background texture and a
 * rotating tooltip. Awake resets the bar to 0 and clears the label.
 */
using UnityEngine;

using CyvaNor.Pattern;

public class LoadingTweeningController : MonoBehaviour {

	public UILabel			loadingLabel;
	public UILabel			tooltipLabel;
	public UIProgressBar	progressBar;
	public UITexture		backgroundTexture;

	private int				tooltipIndex;

	public int			tooltipCount = 9;

	void Awake()
	{
		SetProgressValue(0.0f);
		SetLabel( string.Empty );
	}

	public void SetProgressValue( float value ) 
	{
		progressBar.value = value;
	}

	public void SetLabel( string str )
	{
		loadingLabel.text = str;
	}

	public void SetBackground( Texture tex )
	{
		backgroundTexture.mainTexture = tex;
		backgroundTexture.depth = 200;
	}

	public void SetTooltip( bool enable )
	{
		if( tooltipLabel == null )
			return;

		tooltipLabel.gameObject.SetActive( enable );

		// Each enabling call reads UI string 5000 + tooltipIndex, so with tooltipCount 9 the ids
		// cycle 5000 to 5008.
		if( enable ){
			string str = Singleton<StringTable>.instance.GetString(CyvaNor.Declarations.Enumeration.StringType.UI, 5000 + tooltipIndex);
			// The index advances even when the string is empty; an empty string keeps the previous
			// tooltip text.
			tooltipIndex = ( tooltipIndex + 1 ) % tooltipCount;

			if( false == string.IsNullOrEmpty(str) ) {
				tooltipLabel.text = str;
			}
		}
	}
}
