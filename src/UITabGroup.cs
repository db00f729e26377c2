/*
 * Links a fixed array of tab buttons so that one button at most shows highlighted. Awake gives
 * each button this group and applies the highlight sprite to any button already marked
 * isHighLight.
 */
using UnityEngine;

public class UITabGroup : MonoBehaviour {

	public UITabButton[]		buttonList;

	void Awake() {
		for(int i = 0; i < buttonList.Length ; i++)
		{		
			buttonList[i].tabGroup = this;

			if(buttonList[i].isHighLight)
				buttonList[i].OnHighlight( true );
   	 	}
	}

	public void OnHighLightFromIndex( int index )
	{
		// An index at or past Length is ignored; a negative index matches no button, so all are
		// unhighlighted.
		if( buttonList == null || buttonList.Length <= index )
			return;


		bool highlight = false;
		for( int i = 0 ; i < buttonList.Length ; i++ ) {
			highlight = false;

			if( i == index ) {
				highlight = true;
			}

			buttonList[i].OnHighlight( highlight );
		}
	}

	public void OnHighLightFromID( int instanceID )
	{
		bool highlight = false;
		for( int i = 0 ; i < buttonList.Length ; i++ ) {
			highlight = false;

			// An ID matching no button unhighlights all buttons.
			if( instanceID == buttonList[i].gameObject.GetInstanceID() ) {
				highlight = true;
			}

			buttonList[i].OnHighlight( highlight );
		}
	}
}
