/// <summary>
/// Tuning constants for a generator: a count cap of 100, recovery and level-step durations, and
/// growth rates for each level. The fever-mode rate is derived from the cap, so with MaxCount at
/// 100 it is 100f / 100 = 1.
/// </summary>
public static class GeneratorConstant {
  public const int MaxCount = 100;
  public const int TimeFullRecoveryMinute = 60;
  public const int CountToLevelUp = 25;

  public const float LevelFrom4To3Duration = 5.0f;
  public const float LevelFrom3To2Duration = 600.0f;
  public const float LevelFrom2To1Duration = 10800.0f;

  public const float GrowingVelocityLevel4 = 0.1f;
  public const float GrowingVelocityLevel3 = 0.00083333335f;
  public const float GrowingVelocityLevel2 = 6.1728395e-05f;
  public const float GrowingVelocityLevel1 = 2.3148148e-05f;
  public const float GrowingVelocityFeverMode = 100f / MaxCount;
}
