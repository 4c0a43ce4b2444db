/// <summary>
/// Lists whether an ad rotates freely or follows the video's orientation.
/// </summary>
public enum VungleAdOrientation
{
	AutoRotate,
	MatchVideo
}
