/// <summary>
/// Distinguishes the two kinds of video ad: rewarding videos and plain videos.
/// </summary>
public enum AdVideoType
{
	RewardingVideo,
	Video
}
