/*
 * Fades a full-screen sprite from opaque to transparent in the given color over the given seconds,
 * then has UIManager destroy the effect once the tween ends.
 */
using UnityEngine;

public class SceneChangeEffectController : MonoBehaviour {
	public UISprite backgroundSprite;

	private void Awake() {
	}

	private void Start() {
	}

	private void Update() {
	}

	private void OnEffectFinished() {
		UIManager.Instance.DestroySceneChangeEffect();
	}

	public void StartEffect(Color color, float time) {
		backgroundSprite.alpha = 1.0f;
		backgroundSprite.color = color;

		TweenAlpha tween = TweenAlpha.Begin(backgroundSprite.gameObject, time, 0.0f);
		tween.callWhenFinished = "OnEffectFinished";
		tween.eventReceiver = this.gameObject;
	}
}
