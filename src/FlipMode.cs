/// <summary>
/// Names two horizontal directions, stored as 0 for right-to-left and 1 for left-to-right.
/// </summary>
public enum FlipMode {
  RightToLeft = 0,
  LeftToRight = 1,
}
