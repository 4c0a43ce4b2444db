/// <summary>
/// Gender values, with None set to -1 so that Male is 0 and Female is 1.
/// </summary>
public enum VungleGender
{
    None = -1,
    Male = 0,
    Female = 1
}
