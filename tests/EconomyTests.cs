/*
 * Economy tests check the HUD's counters in simulated time. They cover energy coming back one
 * point per 120 s, both while running and for the time the game was closed. They also cover
 * purchases and actions refused when energy, coins or stars fall short, and the reward window,
 * shared-chapter bonus and daily reward. The closed-game case rewrites the HUD's own save bytes,
 * using Written to produce exactly what QnBinaryWriter stores for a value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class EconomyTests : GameTest
{
	static string Anim(QnElement e) => e.GetComponent<Animator>().currentStateName;
	/// <summary>
	/// The order must match the numeric values of QnDailyReward.RewardType, because the reward test
	/// uses the parsed type as an index into this array.
	/// </summary>
	static int[] Counters() => new[] { Hud.Energy, Hud.Hint, Hud.Magnet, Hud.Coins };

	[Fact]
	public void EnergyRegeneratesOnePointEvery120Seconds()
	{
		Boot();
		int max = Hud.MaxEnergy;
		Assert.True(max > 0, "a new game has an energy cap");
		Assert.Equal(max, Hud.Energy);
		Assert.False(Hud._timerHolder.activeSelf);

		// Spending two points starts the countdown. The clock shows whole seconds with fractions
		// dropped: 120 - 0.5 reads 1:59, and 44 s later 120 - 44.5 reads 1:15.
		Assert.True(Hud.SpendEnergy(2));
		EngineHost.RunFor(0.5f);
		Assert.True(Hud._timerHolder.activeSelf);
		Assert.Equal("1:59", Hud._time.text);
		EngineHost.RunFor(44f, 0.5f);
		Assert.Equal("1:15", Hud._time.text);
		// About 120 s after spending, one point is back and the timer keeps running for the
		// second. 121 s later both points are back, the text reads max/max and the timer hides.
		EngineHost.RunFor(75f, 0.5f);
		Assert.Equal(max - 1, Hud.Energy);
		Assert.True(Hud._timerHolder.activeSelf);
		EngineHost.RunFor(121f, 0.5f);
		Assert.Equal(max + "/" + max, Hud._energy.text);
		Assert.False(Hud._timerHolder.activeSelf);
	}

	// What QnBinaryWriter writes, one char a byte.
	static string Written(Action<QnBinaryWriter> write)
	{
		MemoryStream ms = new MemoryStream();
		QnBinaryWriter w = new QnBinaryWriter(ms, "save");
		write(w);
		w.Close();
		// Latin1 maps every byte to one char and back. A string Replace on the result therefore
		// edits the raw save bytes, and Encoding.Latin1.GetBytes restores them unchanged.
		return Encoding.Latin1.GetString(ms.ToArray());
	}

	// Saved with 20 of 30 energy and 50 s left on the countdown.
	[Theory]
	[InlineData(300, 23, true, "1:49")]
	[InlineData(86400, 30, false, null)]
	public void EnergyRegeneratesForTheTimeTheGameWasClosed(int secondsAgo, int energy, bool counting, string countdown)
	{
		Boot();
		Hud.MaxEnergy = Hud.Energy = 30;
		Hud.SpendEnergy(10);
		// Spending 10 of 30 leaves 20. 70 s into the 120 s countdown, 50 s remain.
		EngineHost.RunFor(70f, 0.5f);
		// The HUD's own save, its save time moved back as if the game had been closed since; the
		// device's language changes in between.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The save is written under German formatting and read under US formatting, so the test
		// passes only if the stored time does not depend on the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		string now, save;
		// Serialize is repeated until the clock text is the same before and after, so now matches
		// the second written into the save.
		do
		{
			now = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
			save = Written(w => Hud.Serialize(QnSaveState.SAVEGAME_VERSION, w));
		}
		while (now != DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
		// For example, with 300 the time moves five minutes back.
		string earlier = DateTime.Parse(now, CultureInfo.InvariantCulture).AddSeconds(-secondsAgo).ToString(CultureInfo.InvariantCulture);
		// Replace finds the time only if the HUD wrote DateTime.UtcNow in the invariant format
		// through WriteString. The earlier time, written the same way, takes its place; if nothing
		// matched, energy would stay at 20.
		string closed = save.Replace(Written(w => w.WriteString(now)), Written(w => w.WriteString(earlier)));

		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Hud.Deserialize(QnSaveState.SAVEGAME_VERSION, new QnBinaryReader(new MemoryStream(Encoding.Latin1.GetBytes(closed)), null));
		CultureInfo.CurrentCulture = culture;
		EngineHost.Frame();

		// 300 s case: 50 s end the running point (21) and 240 s give two more (23). Slightly more
		// than 10 s of the next countdown is gone, leaving under 110 s, shown as 1:49. A day
		// refills past the cap, so energy stops at 30 and no timer runs.
		Assert.Equal(energy, Hud.Energy);
		Assert.Equal(counting, Hud.EnergyTimerActive);
		if (counting)
		{
			Assert.Equal(countdown, Hud._time.text);
		}
	}

	[Fact]
	public void SpendingMoreThanHeldIsRefusedWithTheOutOfDialog()
	{
		Boot();
		Globals.CurrentChapter = Globals.LastChapter = 1;
		QnElement dialog = Hud._outOfStuff;

		// 3 is below the panel's cost of 10, so the play button is refused. Energy stays the same,
		// the dialog takes its energy state anim_05, and input is blocked for about a second.
		Hud.Energy = 3;
		QnLocationInfo panel = Hud._hoSearch._qnLocationInfo;
		panel.SetInfo("loc", "10", 0, 0, 0);
		EngineHost.Click(panel.playButton.gameObject);
		Assert.Equal(3, Hud.Energy);
		Assert.Equal("anim_05", Anim(dialog));
		Assert.True(Game.disabledInput);
		EngineHost.RunFor(1.1f);
		Assert.False(Game.disabledInput);

		QnShopItem item = Hud._outOfHelpShopItem._qnShopItem;
		// The price is one coin above what is held, so buying fails without changing coins or
		// hints and shows the dialog's anim_04 state.
		item.SetShopItem(new QnShopItemInfo { price = Hud.Coins + 1, amount = 5, rewardType = QnDailyReward.RewardType.HINT });
		int coins = Hud.Coins, hints = Hud.Hint;
		item.Buy();
		Assert.Equal(coins, Hud.Coins);
		Assert.Equal(hints, Hud.Hint);
		Assert.Equal("anim_04", Anim(dialog));

		// One star against an objective asking for two: the click leaves the star count and the
		// ACTIVE state alone and shows anim_03.
		Hud.UpdateStars(1);
		QnObjective slot = Hud._objectives.objectives[0]._qnObjective;
		Objective objective = new Objective { name = "o", starCount = 2, chapter = 1, currentState = Objective.ObjectiveState.ACTIVE };
		slot.SetObjective(objective, null);
		// Waits as long as the energy refusal kept input disabled before clicking the slot.
		EngineHost.RunFor(1.1f);
		EngineHost.Click(slot.gameObject);
		Assert.Equal(1, Hud.Stars);
		Assert.Equal(Objective.ObjectiveState.ACTIVE, objective.currentState);
		Assert.Equal("anim_03", Anim(dialog));
	}

	[Fact]
	public void RewardWindowAwardsARandomRewardAndQnRewardShowsItsText()
	{
		Boot();
		QnReward view = TGlobalSingleton<QnReward>.Instance;
		int[] before = Counters();
		bool closed = false;

		Hud.ShowRewardWindow(() => closed = true);
		// The title reads as "<RewardType> +<amount>", so splitting on " +" gives the type name
		// and the amount.
		string[] title = Hud._rewardWindowTitle._textMeshProUgui.text.Split(" +");
		int type = (int)Enum.Parse<QnDailyReward.RewardType>(title[0]);
		int[] after = Counters();
		for (int i = 0; i < 4; i++)
		{
			// Only the counter whose index equals the reward type rises, by the amount in the
			// title; the others stay unchanged.
			Assert.Equal(before[i] + (i == type ? int.Parse(title[1]) : 0), after[i]);
		}
		Assert.InRange(int.Parse(title[1]), 1, 5);
		Assert.Equal("anim_01", Anim(Hud._rewardWindow));
		Hud.HideRewardWindow();
		Assert.True(closed);

		// Sharing a chapter adds 30 energy and reports it through the QnReward singleton's text.
		Hud.OnSharedChapter();
		Assert.Equal(after[0] + 30, Hud.Energy);
		Assert.Equal("+30 Energy", view._rewardText._textMeshProUgui.text);

		// The daily reward dialog shows the one counter that went up, on the same view.
		string[] names = { "Energy", "Hint", "Magnet", "Coins" };
		before = Counters();
		Hud.ShowDailyReward();
		after = Counters();
		// Exactly one counter may change. Its gain and name form the expected text, for example
		// "+3 Hint" when hints went from 2 to 5.
		int raised = Assert.Single(new[] { 0, 1, 2, 3 }, i => after[i] != before[i]);
		Assert.Equal("+" + (after[raised] - before[raised]) + " " + names[raised], view._rewardText._textMeshProUgui.text);
		// The true argument includes inactive children, so the same view is found in the dialog
		// even while it is hidden.
		Assert.Same(view, Hud._dailyReward.GetComponentInChildren<QnReward>(true));
	}
}
