/*
 * Tracks a level from 1 to 4 and a fill ratio shown on a bar. Each Increment adds 0.04, so 25
 * increments fill a level and raise it. After one second without increments, the ratio drains at a
 * rate set per level, and the level drops when the bar empties. Level changes are published on
 * LevelObservable, which drives the level text. SetGeneratorLevelInfo restores saved state, and
 * CurrentLevelInfo returns the current state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class LevelCounter : MonoBehaviour {

	public const int MaxLevel = 4;
	public const int MinLevel = 1;
	public const float NonDownDuration = 1;
	
	private const int CountToLevelUp = 25;
	public const float LevelFrom4To3Duration = 5f;
	public const float LevelFrom3To2Duration = 600f;
	public const float LevelFrom2To1Duration = 10800f;
	private Dictionary<int, float> levelToTimeDictionary = new Dictionary<int, float>
	{
		{ 4, LevelFrom4To3Duration },    //Lv4 → Lv3 5秒
		{ 3, LevelFrom3To2Duration }, //Lv3 → Lv2 10分
		{ 2, LevelFrom2To1Duration } //Lv2 → Lv1 3時間
	};

	[SerializeField]
	private Image foregroundImage;
	
	[SerializeField]
	private Image backgroundImage;
	[SerializeField]
	private AnimationText levelText;
	[SerializeField]
	private Text levelLabel;
	[SerializeField]
	private List<Color> colors;

	[SerializeField]
	private Color textLvMaxColor;
	[SerializeField]
	private Color textLvCommonColor;
	
	/// <summary>
	/// Replays the latest level to each new subscriber, starting with MaxLevel.
	/// </summary>
	private BehaviorSubject<int> levelSubject = new BehaviorSubject<int>(MaxLevel);
	public UniRx.IObservable<int> LevelObservable { get { return levelSubject.AsObservable(); } }
	public GeneratorLevelInfo CurrentLevelInfo
	{
		get
		{
			var info = new GeneratorLevelInfo();
			info.Level = level;
			info.Ratio = ratio;
			return info;
		}
	}

	private DateTime lastClick = DateTime.Now;
	private float ratio = 0;
	private int level = 0;
	
	void Awake()
	{
		lastClick = DateTime.Now;
		LevelObservable
			.Select(level => level.ToString())
			.Subscribe(levelText.SetAndPlayAnimation);
	}
	
	void Update()
	{
		// Level 1 never drains and always shows a full bar.
		if (level == 1)
		{
			SetRatio(1.0f);
			return;
		}

		if ((DateTime.Now - lastClick).TotalSeconds < NonDownDuration)
		{
			return;
		}
		// Example at level 3: 600 seconds drain a full bar, so each second removes about 0.00167.
		ratio -= Time.deltaTime / levelToTimeDictionary[level];
		SetRatio(ratio);
		if (level > 1 && ratio <= 0.0f)
		{
			// The remainder carries over: a ratio of -0.01 becomes 0.99 at the lower level.
			ratio += 1;
			level--;
			levelSubject.OnNext(level);
			SetColor(level);
		}
	}

	public void Increment()
	{
		lastClick = DateTime.Now;
		ratio += 0.04f;

		if (ratio >= 1.0f)
		{
			// At MaxLevel the ratio is capped at 1. Below it, the overflow carries into the next
			// level: 0.98 + 0.04 = 1.02 becomes 0.02 one level up.
			ratio = level != MaxLevel ? ratio - 1.0f : 1.0f;
			SetRatio(ratio);	
			if (level != MaxLevel)
			{						
				level++;
				levelSubject.OnNext(level);
				SetColor(level);
			}
		}
		else
		{
			SetRatio(ratio);
		}
	}

	private void SetColor(int foregroundLevel)
	{
		// colors is indexed from level 4 downward. Level 4 uses index 0 for the bar and index 1
		// behind it. Level 1 uses index 3 with black behind, so the list needs at least four
		// colors.
		foregroundImage.color = this.colors[MaxLevel - foregroundLevel];
		if (foregroundLevel == 1)
		{
			backgroundImage.color = Color.black;
		}
		else
		{
			backgroundImage.color = this.colors[(MaxLevel - foregroundLevel) + 1];
		}
	}

	public void SetGeneratorLevelInfo(GeneratorLevelInfo levelInfo)
	{
		this.level = levelInfo.Level;
		this.ratio = levelInfo.Ratio;

		SetColor(this.level);
		SetRatio(this.ratio);

		this.levelSubject.OnNext(this.level);
	}

	private void SetRatio(float ratio)
	{
		this.foregroundImage.fillAmount = ratio;
	}
}
