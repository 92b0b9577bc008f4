/*
 * Option enums for the Chartboost SDK: status bar handling, the kind of level being reported
 * (numbered from 1), and causes of failed ad clicks.
 */
namespace ChartboostSDK
{
	public enum CBStatusBarBehavior
    {
		Ignore,
		RespectButtons,
		Respect
    }

	public enum CBLevelType 
	{
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA,
		CHARACTER_LEVEL,
		OTHER_SEQUENTIAL,
		OTHER_NONSEQUENTIAL
	}

    public enum CBClickError
    {
        UriInvalid,
        UriUnrecognized,
        AgeGateFailure,
        Internal
    }

}
