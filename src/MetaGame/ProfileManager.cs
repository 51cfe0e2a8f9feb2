/*
 * Keeps one loaded player profile and answers gameplay and store questions from it, combining
 * stored values with tuning numbers. Level, target distance and bonus percentages are computed on
 * each read from the current level and tuning increments rather than stored. Strip, ball, name and
 * challenge calls are forwarded to the profile's customisation and challenge objects. Currency,
 * upgrade, level and best-distance changes write the profile straight away, while customisation
 * changes made here do not call save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MetaGame
{
	public class ProfileManager
	{
		Tuning tuning;
		Profile profile;

		/// <summary>
		/// The tuning field must be assigned before loading, because the profile's load step reads
		/// it.
		/// </summary>
		public ProfileManager (Tuning tuningData)
		{
			tuning = tuningData;
			profile = LoadProfile();
		}

		#region Level 
		public int CurrentLevel {
			get { return profile.currentLevel; }
		}
		#endregion

		#region Best Distance 
		public int BestDistance {
			get { return profile.bestDistance; }
			set { 
				profile.bestDistance = value;
				SaveProfile();
			}
		}
		#endregion

		#region FTUE completed 
		public bool FTUECompleted {
			get { return profile.ftueCompleted; }
			set { 
				profile.ftueCompleted = value;
				SaveProfile();
			}
		}
		#endregion
		
		#region Target Distance 
		/// <summary>
		/// Level 3 with an increment of 500 gives a target of 1500.
		/// </summary>
		public float TargetDistance {
			get { return profile.currentLevel * tuning[Key.NextLevelDistanceIncrement]; }
		}
		#endregion
		
		#region Strength Bonus 
		/// <summary>
		/// This is zero at level 1 and grows by one increment per level. For example, level 3 with
		/// an increment of 5 gives 10. The int cast drops any fraction.
		/// </summary>
		public int LevelStrengthBonus {
			get {
				return (int)((profile.currentLevel - 1) * tuning[Key.LevelUpStrengthPercentIncrement]); 
			}
		}
		#endregion
		
		#region Currency Bonus 
		public int LevelCurrencyBonus {
			get {
				return (int)((profile.currentLevel - 1) * tuning[Key.LevelUpCurrencyPercentIncrement]); 
			}
		}
		#endregion
		
		#region Strength Bonus 
		/// <summary>
		/// This uses the current level rather than level minus one, so it equals the bonus the
		/// player will have after the next level-up.
		/// </summary>
		public int NextLevelStrengthBonus {
			get {
				return (int)(profile.currentLevel * tuning[Key.LevelUpStrengthPercentIncrement]); 
			}
		}
		#endregion
		
		#region Currency Bonus 
		public int NextLevelCurrencyBonus {
			get {
				return (int)(profile.currentLevel * tuning[Key.LevelUpCurrencyPercentIncrement]); 
			}
		}
		#endregion

		#region Player Name 
		public string PlayerName {
			get { return profile.Customisation.PlayerName; }
			set { profile.Customisation.SetPlayerName(value); }
		}
		#endregion
		
		#region Player Number 
		public string PlayerNumber {
			get { return profile.Customisation.PlayerNumber; }
			set { profile.Customisation.SetPlayerNumber(value); }
		}
		#endregion

		
		#region load challenges
		public void LoadChallenges () 
		{
			profile.LoadChallenges(tuning);
		}
		#endregion
		
		#region Check Level 
		/// <summary>
		/// The level rises by at most one per call. At level 2 with a 500 increment, the target is
		/// 1000, and a distance of 2600 still only reaches level 3.
		/// </summary>
		public bool CheckLevelUp (int currentDistance)
		{
			if(currentDistance >= TargetDistance) {
				profile.currentLevel++;
				
				SaveProfile();
				return true;
			}
			
			return false;
		}
		#endregion

		#region Upgrade 
		/// <summary>
		/// The price is looked up from the upgrade's current level, before any increment.
		/// </summary>
		public long GetUpgradeCost (UpgradeId upgradeId)
		{
			return TuningFunctions.GetUpgradeCost(upgradeId, profile.upgradesState[(int)upgradeId].Level);
		}
		#endregion
		
		#region Strip
		public void SelectStrip (string stripId, bool disableRandom)
		{
			profile.Customisation.SetStrip(stripId, disableRandom);
		}
		
		/// <summary>
		/// When random mode is on and not ignored, a random owned id replaces the chosen one, so
		/// repeated calls can return different entries. If no entry's id matches, the entry at
		/// index 1 is returned, so the array needs at least two items.
		/// </summary>
		public StoreItemData GetActiveStripData (StoreItemData[] strips, bool ignoreRandom = false)
		{
			string activeStripId = profile.Customisation.ActiveStripId;
			
			if (profile.Customisation.RandomStripActive && !ignoreRandom)
				activeStripId = profile.Customisation.GetRandomOwnedStripId();
			
			foreach (StoreItemData stripData in strips) {
				if (stripData.itemId == activeStripId)
					return stripData;
			}
			
			return strips[1];
		}
		
		public void ActivateRandomStrip ()
		{
			profile.Customisation.SetRandomStrip(true);
		}
		#endregion
		#region Ball
		public void SelectBall (string ballId, bool disableRandom)
		{
			profile.Customisation.SetBall(ballId, disableRandom);
		}

		public StoreItemData GetActiveBallData (StoreItemData[] balls, bool ignoreRandom = false)
		{
			string activeBallId = profile.Customisation.ActiveBallId;
			
			if (profile.Customisation.RandomBallActive && !ignoreRandom)
				activeBallId = profile.Customisation.GetRandomOwnedBallId();

			foreach (StoreItemData ballData in balls) {
				if (ballData.itemId == activeBallId)
					return ballData;
			}

			return balls[1];
		}
		
		public void ActivateRandomBall ()
		{
			profile.Customisation.SetRandomBall(true);
		}
		#endregion
		
		#region Strip
		public bool GetIsStripUnlocked (string stripId)
		{
			return profile.Customisation.GetIsStripUnlocked(stripId);
		}
		#endregion

		#region Random Strip
		public bool GetCanUnlockStrips (StoreItemData[] strips)
		{
			return profile.Customisation.GetCanUnlockStrips(strips);
		}

		/// <summary>
		/// While random mode is on, only the "random" entry counts as selected, whatever strip id
		/// is stored.
		/// </summary>
		public bool GetIsStripSelected (string strip)
		{
			if (profile.Customisation.RandomStripActive)
				return strip == "random";

			return profile.Customisation.ActiveStripId == strip;
		}
		#endregion
		
		#region Ball
		public bool GetIsBallUnlocked (string ballId)
		{
			return profile.Customisation.GetIsBallUnlocked(ballId);
		}
		#endregion

		#region Random
		/// <summary>
		/// This follows the same rule as strips: in random mode, only "random" matches.
		/// </summary>
		public bool GetIsBallSelected(string ball)
		{
			if (profile.Customisation.RandomBallActive)
				return ball == "random";

			return profile.Customisation.ActiveBallId == ball; 
		}

		
		public int UnlockRandomStrip(StoreItemData[] allStrips, List<StoreItemData> availableStrips)
		{
			return profile.Customisation.UnlockRandomStrip(allStrips, availableStrips);
		}
		#endregion
		
		#region Player Challenges
		public PlayerChallenges GetPlayerChallenges ()
		{
			return profile.PlayerChallenges;
		}
		
		/// <summary>
		/// The profile's challenge object can be null, so each forwarding call below is skipped in
		/// that case.
		/// </summary>
		public void ReportEndGame (EndGameReport endGameReport)
		{
			if (profile.PlayerChallenges != null)
				profile.PlayerChallenges.EndGameReport(endGameReport);
		}

		public void ReportChallengeProgress (string challengeName, int progress)
		{
			if (profile.PlayerChallenges != null)
				profile.PlayerChallenges.UpdateProgress(challengeName, progress);
		}
		
		public void SetChallengeFTUE ()
		{
			if (profile.PlayerChallenges != null)
				profile.PlayerChallenges.ftueCompleted = true;
		}

		/// <summary>
		/// This returns 0 when there are no challenges.
		/// </summary>
		public int CheckChallengeStatus ()
		{
			if (profile.PlayerChallenges != null)
				return profile.PlayerChallenges.CheckCoolDownProgress();

			return 0;
		}

		#endregion
		
		#region Purchase Upgrade 
		/// <summary>
		/// Because of short-circuit evaluation, a free upgrade never calls DeductCurrency, so no
		/// coins are taken. When coins are short, nothing changes and false is returned.
		/// </summary>
		public bool PurchaseUpgrade (UpgradeId upgradeId, bool freeUpgrade)
		{
			if (freeUpgrade || DeductCurrency(CurrencyId.Coins, GetUpgradeCost(upgradeId))) {
				IncrementUpgradeLevel(upgradeId);
				return true;
			} 

			return false;
		}
		#endregion
		
		#region Currency 
		public long GetCurrency (CurrencyId currencyId)
		{
			return profile.currencies[(int)currencyId].Amount;
		}
		
		/// <summary>
		/// The added amount is also reported as progress on the challenge named "Money", narrowed
		/// to int.
		/// </summary>
		public void AddCurrency (CurrencyId currencyId, long amount)
		{
			profile.currencies[(int)currencyId].Amount += amount;
			if (profile.PlayerChallenges != null)
				profile.PlayerChallenges.UpdateProgress("Money", (int)amount);
			SaveProfile();
		}
		
		/// <summary>
		/// A balance exactly equal to the amount is enough and leaves zero. On failure, nothing is
		/// changed or saved.
		/// </summary>
		public bool DeductCurrency (CurrencyId currencyId, long amount)
		{
			if (profile.currencies[(int)currencyId].Amount >= amount) {
				
				profile.currencies[(int)currencyId].Amount -= amount;
				
				SaveProfile();
				
				return true;
			} 
			
			return false;
		}
		#endregion
		
		#region Upgrade 
		public void IncrementUpgradeLevel (UpgradeId upgradeId)
		{
			// The challenge name is built from the enum member's name followed by " Upgrade", and
			// each purchase counts as one unit of progress.
			profile.upgradesState[(int)upgradeId].Level = profile.upgradesState[(int)upgradeId].Level + 1;
			if (profile.PlayerChallenges != null)
				profile.PlayerChallenges.UpdateProgress(upgradeId.ToString() + " Upgrade", 1);
			SaveProfile();
		}
		
		public int GetUpgradeLevel (UpgradeId upgradeId)
		{
			return profile.upgradesState[(int)upgradeId].Level;
		}
		#endregion
		
		#region Profile Load and Save 
		/// <summary>
		/// This assigns the field itself as well as returning the new profile, so the constructor's
		/// assignment stores the same object.
		/// </summary>
		Profile LoadProfile ()
		{
			profile = new Profile();
			profile.Load(tuning);
			return profile;
		}
		
		void SaveProfile ()
		{
			profile.Save();
		}

		/// <summary>
		/// Saving here keeps changes that were not saved when they were made, such as name or
		/// selection changes.
		/// </summary>
		public void OnApplicationQuit() 
        { 
			SaveProfile();
        }
		#endregion

		public void UnlockEverything(StoreItemData[] allStrips, StoreItemData[] allBalls)
		{
			profile.Customisation.UnlockEverything(allStrips, allBalls);
		}
	}
}
