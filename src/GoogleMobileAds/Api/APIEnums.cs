namespace GoogleMobileAds.Api
{
	using GoogleMobileAds.Common;
	
	// The ad position for banner ads.
	public enum AdPosition
	{
		Top,
		Bottom,
	}

	// The user's gender.
	public enum Gender
	{
		/// <summary>
		/// Unknown comes first, so a default Gender value is Unknown.
		/// </summary>
		Unknown,
		Male,
		Female,
	}
}
