/// <summary>
/// Two orientations with default numbering: Portrait is 0 and LandScape is 1.
/// </summary>
public enum UniWebViewOrientation {
  Portrait,
  LandScape,
}
