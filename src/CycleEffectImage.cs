/*
 * Pulses this object each time the cycle counter's count changes: it shrinks to 0.77 of its scale
 * over duration, then scales back. Skip(1) drops the value the reactive property emits on
 * subscribe, and the subscription ends with the GameObject.
 */
using System.Collections;
using UnityEngine;
using UniRx;

public class CycleEffectImage : MonoBehaviour {

	[SerializeField]
	private CycleCounter cycleCounter;

	[SerializeField]
	private float duration;

	private Vector3 originalScale;

	void Awake()
	{
		originalScale = this.transform.localScale;
		cycleCounter.CountProperty.AsUnitObservable().Skip(1).Subscribe(OnCycled).AddTo(gameObject);
	}

	private void OnCycled(Unit a) {
		StartCoroutine(ChangeScaleCoroutine());
	}

	private IEnumerator ChangeScaleCoroutine()
	{
		iTween.ScaleTo(gameObject, 0.77f * originalScale, duration);
		yield return new WaitForSeconds (duration + 0.01f);
		iTween.ScaleTo(gameObject, originalScale, duration);
	}
}
