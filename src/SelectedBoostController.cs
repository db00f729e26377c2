/*
 * Slides the attached anchor downward along a curve set in the editor after a delay, then asks
 * UIManager to destroy the boost items. HideBoostItem starts this only when an anchor was found.
 */
using UnityEngine;
using System.Collections;

public class SelectedBoostController : MonoBehaviour
{
	public AnimationCurve   animCurve;
	public float            playTime;

	private UIAnchor        uiAnchor;


	void Awake()
	{
		uiAnchor = GetComponent<UIAnchor>();
	}
	
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}

	IEnumerator StartBoostItemAnim(float delay)
	{
		float curTime = 0.0f;
		yield return new WaitForSeconds(delay);
		while(curTime < 1.0f)
		{
			yield return null;
			// curTime is normalised progress that reaches 1 after playTime seconds. The curve maps
			// it onto an offset running from 0.08 to -0.2.
			curTime += Time.deltaTime * (1.0f / playTime);
			if(uiAnchor != null)
				uiAnchor.relativeOffset.y = Mathf.Lerp(0.08f, -0.2f, animCurve.Evaluate(curTime));
		}

		CyvaNor.Pattern.MonoSingleton<UIManager>.Instance.DestroyBoostItems();
	}

	public void HideBoostItem(float delayTime)
	{
		if(uiAnchor != null)
			StartCoroutine("StartBoostItemAnim", delayTime);
	}

	public void SetBoostItem()
	{

	}
}
