// Jobs of the game's code that rest on the outside-library stand-ins (NGUI, localization; the store is in StoreAdsTests).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests game scripts that use the NGUI-style list and tween types and localization: a scroll
/// list's stepping, a bot hammer arm's tween, and the post-match reward label. Each test builds its
/// objects inside Player.Build, then advances time with Player.Frame or Player.Run before asserting
/// on positions, poses or text.
/// </summary>
public class OutsideLibsTests : GameTest
{
	// A list of items in a grid (cells 100 wide, 50 high) inside a scroll view that shows one cell.
	static ScrollListController List(bool horizontal, int items)
	{
		ScrollListController list = null;
		// The objects are created inside Player.Build, and one frame is run before the list is
		// returned, so callers start from a list that has already had a frame.
		Player.Build(() =>
		{
			UIScrollView panel = new GameObject("Panel").AddComponent<UIScrollView>();
			panel.viewSize = new Vector2(100f, 50f);
			UIGrid grid = Make.Add<UIGrid>("Grid", panel.transform);
			grid.arrangement = horizontal ? UIGrid.Arrangement.Horizontal : UIGrid.Arrangement.Vertical;
			grid.cellWidth = 100f;
			grid.cellHeight = 50f;
			for (int i = 0; i < items; i++) Make.Go("Item" + i, grid.transform);
			list = new GameObject("List").AddComponent<ScrollListController>();
			list.grid = grid;
			list.draggablePanel = panel;
			list.horizontalList = horizontal;
		});
		Player.Frame();
		return list;
	}

	[Fact]
	public void GoToPositionMovesPanelByCellOffsetAndWrapsAtTheEnds()
	{
		ScrollListController list = List(true, 4);
		Transform panel = list.draggablePanel.transform;
		List<int> changed = new List<int>();
		list.OnItemChanged += i => changed.Add(i);

		// Worked numbers with 100-wide horizontal cells: item 2 puts the panel at -2 × 100 = -200,
		// next goes to item 3 at -300, next from the last item wraps to item 0 at 0, and previous
		// from 0 wraps back to 3 at -300; OnItemChanged records 2, 3, 0, 3 in that order.
		list.GoToPosition(2);
		Assert.Equal(-200f, panel.localPosition.x, 3);
		list.OnNextItem();
		Assert.Equal(-300f, panel.localPosition.x, 3);
		list.OnNextItem();
		Assert.Equal(0f, panel.localPosition.x, 3);
		list.OnPreviousItem();
		Assert.Equal(-300f, panel.localPosition.x, 3);
		Assert.Equal(new[] { 2, 3, 0, 3 }, changed);
	}

	[Fact]
	public void VerticalListWithoutCicleMovesUpClampsAndStaysAtItsEnds()
	{
		ScrollListController list = List(false, 3);
		list.cicle = false;
		Transform panel = list.draggablePanel.transform;

		// With cicle off, index 9 is clamped to the last of three items, 2, and the vertical panel
		// moves up by 2 × 50 = 100; next at the end stays put, and three previous steps stop at 0
		// instead of wrapping.
		list.GoToPosition(9);
		Assert.Equal(2, list.index);
		Assert.Equal(100f, panel.localPosition.y, 3);
		list.OnNextItem();
		Assert.Equal(2, list.index);
		Assert.Equal(100f, panel.localPosition.y, 3);

		list.OnPreviousItem();
		list.OnPreviousItem();
		list.OnPreviousItem();
		Assert.Equal(0, list.index);
		Assert.Equal(0f, panel.localPosition.y, 3);
	}

	[Fact]
	public void HammerArmTweensForwardThenBackThroughCallWhenFinished()
	{
		Player.Build(() => new GameObject("GameSettings").AddComponent<GameSettings>());
		BotCore core = BattlebotUtils.InstantiateBattlebot(GameKeys.LoadSelectedBattlebot());
		Player.Frame();
		BotTween botTween = core.pieces[0].GetComponentInChildren<BotTween>();
		TweenRotation tween = (TweenRotation)botTween.tween;
		Transform arm = tween.transform;
		// The poses are turned into quaternions so the check below can compare them by dot
		// product; its absolute value treats q and -q as the same rotation.
		Quaternion from = Quaternion.Euler(tween.from), to = Quaternion.Euler(tween.to);
		// Within about a degree and a half of the pose.
		System.Func<Quaternion, bool> at = q => Mathf.Abs(Quaternion.Dot(q, arm.localRotation)) > 0.9999f;

		// Activating and at once deactivating the piece still plays the arm forward over one
		// duration; half a duration later it is between poses, and after another duration it is
		// back at the start pose and stays there.
		core.ActivateBattlebot();
		core.ActivatePiece(0);
		core.DeactivatePiece(0);
		Player.Run(tween.duration);
		Assert.True(at(to), "forward: " + arm.localEulerAngles);
		Player.Run(tween.duration / 2f);
		Assert.True(!at(to) && !at(from), "halfway: " + arm.localEulerAngles);
		Player.Run(tween.duration);
		Assert.True(at(from), "back: " + arm.localEulerAngles);
		Player.Run(1f);
		Assert.True(at(from), "stays: " + arm.localEulerAngles);

		// Set to go back when the piece lets go instead: the pose is held, then played back.
		botTween.tweenBack = false;
		botTween.tweenBackOnDeactivate = true;
		core.ActivatePiece(0);
		core.DeactivatePiece(0);
		// With tweenBackOnDeactivate set, the arm is still at the forward pose 0.9 s in, and
		// within a further 0.2 s plus one duration it has played back to the start.
		Player.Run(0.9f);
		Assert.True(at(to), "held: " + arm.localEulerAngles);
		Player.Run(0.2f + tween.duration);
		Assert.True(at(from), "played back: " + arm.localEulerAngles);
	}

	[Fact]
	public void ShowRewardCreditsShowsTheLocalizedRewardText()
	{
		PostMatchManager post = null;
		Player.Build(() =>
		{
			post = new GameObject("PostMatch").AddComponent<PostMatchManager>();
			post.rewardCreditsGroup = Make.Go("RewardCredits", post.transform);
			post.rewardCreditsGroup.SetActive(false);
			post.labelCreditsReward = Make.Label("CreditsReward", post.rewardCreditsGroup.transform);
		});
		Player.Frame();
		// English is selected before the call, so the reward text comes from the English strings
		// with 250 formatted into it; the hidden group must also be switched on.
		Localization.language = "English";
		post.ShowRewardCredits(250);
		Assert.True(post.rewardCreditsGroup.activeSelf);
		Assert.Equal("Reward: 250 KPS", post.labelCreditsReward.text);
	}
}
