/*
 * Keeps a count, normally between 0 and MaxCount. Once StartCounting has run, the count rises by
 * one every 36 seconds. Each Decrement lowers it by one. Observers can read the count, the minutes
 * until full, the seconds until full (updated each frame), a signal when a decrement is tried at
 * zero, and a signal when the count falls into the 0–5 range.
 */
using System.Linq;
using UnityEngine;
using UniRx;

public class CycleCounter : MonoBehaviour
{
	public const int MaxCount = 100;
	public const int TimeFullRecoveryMinute = 60;
	private const int EmergencyCount = 5;
	/// <summary>
	/// 3600 / 100 = 36 seconds per point, so refilling from zero takes an hour.
	/// </summary>
	private const double DurationToRetriveSeconds = 3600d / MaxCount;

	private bool isCounting;
	private double deltaTimeFromPrevRecovery = 0.0d;

	private IntReactiveProperty countProperty = new IntReactiveProperty();

	private Subject<Unit> onCycledWhenCountIsZeroSubject = new Subject<Unit>();

	public IReadOnlyReactiveProperty<int> CountProperty { get { return countProperty; } }

	public IObservable<Unit> OnCycledWhenCountIsZero { get { return onCycledWhenCountIsZeroSubject; } }

	public IObservable<int> TimeToFullRecovery { get {
			// Example: count 40 gives ceil(60 * (100 - 40) / 100) = 36 minutes.
			return countProperty.Select(count => Mathf.CeilToInt((float)TimeFullRecoveryMinute * (MaxCount - count) / MaxCount));
		} }

	public IObservable<Unit> OnCycledEmergency { get { 
			// Buffer(2, 1) pairs each value with the one before it. The signal fires only on a
			// decrease that lands between 0 and 5: 6→5 fires, 3→4 does not. A lower value set
			// through StartCounting also counts as a decrease.
			return countProperty
			.Buffer(2, 1)
			.Where(counts =>{return counts[0] > counts[1] && counts[1] <= EmergencyCount && counts[1] >= 0;})
			.Select(_ => Unit.Default);
		} }

	private FloatReactiveProperty remainingSecondsToFullRecoveryProperty = new FloatReactiveProperty();
	public IReadOnlyReactiveProperty<float> RemainingSecondsToFullRecoveryProperty { get { return remainingSecondsToFullRecoveryProperty; } }

	public void StartCounting(int count)
	{
		this.isCounting = true;
		this.countProperty.Value = count;
	}

	void Update()
	{
		if (!isCounting)
		{
			return;
		}
		this.deltaTimeFromPrevRecovery += Time.deltaTime;
		if (this.deltaTimeFromPrevRecovery > DurationToRetriveSeconds && this.countProperty.Value < CycleCounter.MaxCount)
		{
			// Subtracting the interval instead of resetting to zero carries any excess time into
			// the next point. At most one point is added per frame.
			this.deltaTimeFromPrevRecovery -= DurationToRetriveSeconds;
			this.countProperty.Value += 1;
		}
		// Example: count 98 with 10 s elapsed gives 36 * 2 - 10 = 62 seconds.
		remainingSecondsToFullRecoveryProperty.Value = (float)(DurationToRetriveSeconds * (MaxCount - countProperty.Value) - deltaTimeFromPrevRecovery);
	}
	
	public void Decrement()
	{
		// At zero the count stays where it is and the zero signal fires instead, so this method
		// never takes the count below zero.
		if (countProperty.Value <= 0)
		{
			onCycledWhenCountIsZeroSubject.OnNext(Unit.Default);
		}
		else
		{
			countProperty.Value -= 1;
		}
	}

	public void Retrive(int retriveCount)
	{
		// Adds without clamping to MaxCount; Update simply stops adding while the count is at or
		// above it.
		countProperty.Value += retriveCount;
	}
	
	public void FullRecovery()
	{
		this.countProperty.Value = CycleCounter.MaxCount;
	}
}
