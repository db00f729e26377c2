/*
 * Fills the rival's name and level labels on Awake and, when a UIAnchor is present, slides the
 * panel in by animating the anchor's horizontal offset.
 */
using UnityEngine;
using System.Collections;
using CyvaNor.Pattern;

public class EnemyInfoController : MonoBehaviour 
{
	public UITexture     rivalPicture;
	public UILabel       nickName;
	public UILabel       level;	

	public float         delay;
	public AnimationCurve animCurve;
	
	public float         playTime;

	private Common       rivalInfo;
	private UIAnchor     uiAnchor;

	private void Awake ()
    {
		var rivalObject =  SceneManager.instance.RivalObject;
		if(null != rivalObject)
		{
			rivalInfo  = rivalObject.GetComponent<Common>();

			if(null != rivalInfo)
			{
				nickName.text   = rivalInfo.NickName;			
				level.text      = rivalInfo.Level.ToString();
			}
		}

		uiAnchor = GetComponent<UIAnchor>();
	}

	private void Start()
	{
		if (uiAnchor != null)
			StartCoroutine("StartEnemyInfoAnim");
	}

	private void Update () 
	{
		
	}

	/// <summary>
	/// After waiting delay seconds, progress rises by deltaTime / playTime each frame, so with
	/// playTime 0.5 it reaches 1 in about half a second. The curve maps that progress to an offset
	/// between 0.5 and -0.04.
	/// </summary>
	private IEnumerator StartEnemyInfoAnim()
	{
		float curTime = 0.0f;
		yield return new WaitForSeconds(delay);
		while (curTime < 1.0f)
		{
			yield return null;
			curTime += Time.deltaTime * (1.0f / playTime);
			if (uiAnchor != null)
				uiAnchor.relativeOffset.x = Mathf.Lerp(0.5f, -0.04f, animCurve.Evaluate(curTime));
		}
	}
}
