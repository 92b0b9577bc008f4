/*
 * Forwards show, close and destroy requests to static methods of an Android Java class, passing
 * Unity's current activity with each call. Every Instance access runs init, which looks up the
 * class and the activity only while they are null. destroyPromotion nulls both, so the next
 * Instance access fetches them again.
 */
using UnityEngine;

public class Adunion4Unity
{
	private AndroidJavaClass mAdUnionCls;

	private AndroidJavaObject mActivity;

	private static Adunion4Unity mInstance = new Adunion4Unity();

	/// <summary>
	/// Position codes for showPromotion count row by row over a three-by-three grid as row * 3 +
	/// column, so bottom-center is 2 * 3 + 1 = 7.
	/// </summary>
	public const int PROM_POS_TOP_LEFT = 0;

	public const int PROM_POS_TOP_CENTER = 1;

	public const int PROM_POS_TOP_RIGHT = 2;

	public const int PROM_POS_CENTER_LEFT = 3;

	public const int PROM_POS_CENTER_CENTER = 4;

	public const int PROM_POS_CENTER_RIGHT = 5;

	public const int PROM_POS_BOTTOM_LEFT = 6;

	public const int PROM_POS_BOTTOM_CENTER = 7;

	public const int PROM_POS_BOTTOM_RIGHT = 8;

	public static Adunion4Unity Instance
	{
		get
		{
			mInstance.init();
			return mInstance;
		}
	}

	private void init()
	{
		if (mAdUnionCls == null)
		{
			mAdUnionCls = new AndroidJavaClass("com.ltad.core.Adunion4Unity");
		}
		if (mActivity == null)
		{
			using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				mActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
			}
		}
	}

	public void showPromotion(int position)
	{
		mAdUnionCls.CallStatic("showPromotion", mActivity, position);
	}

	public void closePromotion()
	{
		mAdUnionCls.CallStatic("closePromotion", mActivity);
	}

	public void destroyPromotion()
	{
		mAdUnionCls.CallStatic("destroyPromotion", mActivity);
		mAdUnionCls = null;
		mActivity = null;
	}
}
