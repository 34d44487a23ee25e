/// <summary>
/// Star ratings whose integer values 0 to 3 equal the number of stars.
/// </summary>
public enum Rating
{
    notCompleted   = 0,
    oneStar        = 1,
    twoStars       = 2,
    threeStars     = 3
}
