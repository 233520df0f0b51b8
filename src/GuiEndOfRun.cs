/*
 * When enabled, fills the end-of-run screen from the character, stats and social singletons: the
 * badge sprite, the best-combo line, share preparation, and whether character select is clickable.
 */
using UnityEngine;


public class GuiEndOfRun : Singleton<GuiEndOfRun>
{
	public GuiScreen guiScreen;
	public GuiAnimateObject newHighScoreAnim;
	public UISprite characterBadge;
	public Collider characterSelectButton;
	public UILabel bestComboLabel;
	
	[Localize]
	public string bestComboFlag;

	public UIWidget coinButtonBox;

	public string bestComboString = "- {0}: {1}";

	void OnEnable()
	{
		characterBadge.spriteName = Singleton<CharacterManager>.Instance.currentCharacterStats.badgeSpriteName;
		bestComboLabel.text = string.Format(bestComboString, Localization.Get(bestComboFlag), Singleton<StatsManager>.Instance.currentRun.bestChainScore.ToString("n0", LocalisationManager.currentCulture));

		Singleton<SocialManager>.Instance.StartCoroutine( Singleton<SocialManager>.Instance.PrepareEndOfRunShare() );

		if(characterSelectButton != null)
		{
			// Enabled only when the character at index 1 unlocks at or below the level after the
			// current one. For example, current level 4 allows unlock level 5 or lower.
			characterSelectButton.enabled = Singleton<CharacterManager>.Instance.characters[1].characterStats.unlockLevel <= Singleton<GoalManager>.Instance.currentLevel + 1;
		}
		
		coinButtonBox.Invoke("UpdateAnchors", 0.1f);
		coinButtonBox.Invoke("UpdateAnchors", 0.2f);
		
	}

	public void ShowHighScoreBadge(bool show)
	{
		newHighScoreAnim.gameObject.SetActive(show);

		if(show)
		{
			newHighScoreAnim.PlayAnimation("New High Score");
		}
	}
}
