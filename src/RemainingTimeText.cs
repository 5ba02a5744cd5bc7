/*
 * Shows the whole minutes left until the cycle counter is full, rounded up and never below zero.
 * DistinctUntilChanged means the text is rewritten only when the minute value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class RemainingTimeText : MonoBehaviour {

	private const int MaxCount = 100;
	private const float DurationToRecovery = 36f;

	[SerializeField]
	private CycleCounter cycleCounter;

	[SerializeField]
	private Text text;

	void Awake()
	{
		cycleCounter.RemainingSecondsToFullRecoveryProperty.Select(ToRecoveryMinutes).DistinctUntilChanged().SubscribeToText(text).AddTo(gameObject);
	}
	
	private int ToRecoveryMinutes(float remaingSecondsToFullRecovery)
	{
		return Mathf.Clamp(Mathf.CeilToInt(remaingSecondsToFullRecovery / 60), 0, int.MaxValue);
	}
}
