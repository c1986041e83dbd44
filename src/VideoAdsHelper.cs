// Holds the video ads the config lists for this platform.
public class VideoAdsHelper
{
	public Ad[] Ads;
}
