/*
 * Builds the daily challenge screen each time it opens. OnOpen refreshes the food manager's
 * current food, then shows one of two panels. The waiting panel, with a live countdown, appears
 * when GameState already holds today's key or there is no current food; otherwise the active panel
 * shows localized instructions and one icon per ingredient slot. Reward items are rebuilt on every
 * open, whichever panel shows. The manager reference is cached in Start, so OnOpen depends on
 * Start having run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyChallengeMenu : Menu
{
    public DailyMenuRewardItem rewardItemPrefab;
    /// <summary>
    /// The last reward is shown with this existing object rather than a clone, so it is
    /// reconfigured on each open and never destroyed.
    /// </summary>
    public DailyMenuRewardItem jackpotRewardItem;
    public GameObject activeChallenge;
    public GameObject waitingForChallenge;
    public UILabel countdown;
    public UILabel instructions;
    public Transform ingredientNode;
    public Transform rewardNode;
    /// <summary>
    /// Distances in local units between the centres of neighbouring reward items and ingredient
    /// icons.
    /// </summary>
    public float rewardSpacing = 175f;
    public float ingredientSpacing = 100f;

    private DailyFoodManager m_dailyFoodManager;
    private UISprite m_foodIcon;
    private List<IngredientIcon> m_ingredientIcons = new List<IngredientIcon>();
    private List<DailyMenuRewardItem> m_rewardItems = new List<DailyMenuRewardItem>();

    protected override void Start()
    {
        base.Start();
        m_dailyFoodManager = DailyFoodManager.Instance;
    }

    public override void OnOpen()
    {
        base.OnOpen();

		m_dailyFoodManager.RefreshCurrentFood();
		
		DailyFoodManager.Instance.RefreshCurrentFood();
		
        if (GameState.HasKey(m_dailyFoodManager.TodayKey) || m_dailyFoodManager.CurrentFood == null)
        {
            waitingForChallenge.SetActive(true);
            activeChallenge.SetActive(false);
        }
        else
        {
            waitingForChallenge.SetActive(false);
            activeChallenge.SetActive(true);

            Food food = m_dailyFoodManager.CurrentFood;
            // The localized template receives the food's localized display name as its single
            // format argument.
            instructions.text =
                string.Format(
                    LocaleManager.Instance.locale.GetLocalisedString("GUI_DAILY_CHALLENGE_INSTRUCTIONS"),
                    LocaleManager.Instance.locale.GetLocalisedString(food.displayName));

            CreateIngredientIcons(food);
        }

        CreateRewardItems();
    }

    /// <summary>
    /// The countdown text is only refreshed while the waiting panel is visible.
    /// </summary>
    private void Update()
    {
        if (waitingForChallenge.activeSelf)
        {
            countdown.text = m_dailyFoodManager.TimeUntilNextChallengeString;
        }
    }

    /// <summary>
    /// Destroys the icons from the previous open before rebuilding, so repeated opens do not stack
    /// duplicates; a null food just clears them.
    /// </summary>
    private void CreateIngredientIcons(Food food)
    {
        foreach (IngredientIcon item in m_ingredientIcons)
        {
            Destroy(item.gameObject);
        }

        m_ingredientIcons.Clear();

        if (food != null)
        {
            for (int i = 0; i < food.Slots.Length; i++)
            {
                Food.IngredientSlot slot = food.Slots[i];
                IngredientIcon ingredientIcon = Instantiate(slot.ingredient.icon) as IngredientIcon;
                ingredientIcon.transform.parent = ingredientNode;
                ingredientIcon.transform.localScale = Vector3.one;
                // Centres the row on the node: with 3 slots and spacing 100, the offset is
                // (3-1)/2*100 = 100, giving positions -100, 0 and 100.
                ingredientIcon.transform.localPosition =
                    Vector3.right*
                    (i*ingredientSpacing -
                     (((float) food.Slots.Length - 1)/2)*
                     ingredientSpacing);
                ingredientIcon.Found = slot.collected;

                m_ingredientIcons.Add(ingredientIcon);
            }
        }
    }

    private void CreateRewardItems()
    {
        foreach (DailyMenuRewardItem item in m_rewardItems)
        {
            Destroy(item.gameObject);
        }

        m_rewardItems.Clear();

        // Every item except the last gets a cloned prefab; the last uses jackpotRewardItem.
        for (int i = 0; i < m_dailyFoodManager.items.Length; i++)
        {
            DailyMenuRewardItem rewardItem;
            if (i < m_dailyFoodManager.items.Length - 1)
            {
                rewardItem = Instantiate(rewardItemPrefab) as DailyMenuRewardItem;
                rewardItem.transform.parent = rewardNode;
                rewardItem.transform.localScale = Vector3.one;
                // Centres only the cloned items, which number Length-1: with 5 items and spacing
                // 175, the offset is (5-2)/2*175 = 262.5, giving -262.5, -87.5, 87.5 and 262.5.
                rewardItem.transform.localPosition =
                    Vector3.right*
                    (i*rewardSpacing -
                     (((float) m_dailyFoodManager.items.Length - 2)/2)*
                     rewardSpacing);

                m_rewardItems.Add(rewardItem);
            }
            else
            {
                // The jackpot item is not added to m_rewardItems, which keeps it out of the
                // destroy loop above.
                rewardItem = jackpotRewardItem;
            }

            Item item = m_dailyFoodManager.items[i];
            int dayCounter = m_dailyFoodManager.DayCounter;
            // Before today's key is stored, the item equal to TodayItem is highlighted; once it is
            // stored, the item equal to TomorrowItem is. A negative DayCounter clears both flags.
            bool isSelected = dayCounter >= 0 &&
                              ((!GameState.HasKey(m_dailyFoodManager.TodayKey) &&
                                m_dailyFoodManager.TodayItem == item) ||
                               (GameState.HasKey(m_dailyFoodManager.TodayKey) &&
                                m_dailyFoodManager.TomorrowItem == item));
            // With DayCounter 2, indices 0 and 1 are achieved, and index 2 becomes achieved only
            // once today's key exists.
            bool isAchieved = dayCounter >= 0 &&
                              (dayCounter > i ||
                               (dayCounter == i &&
                                GameState.HasKey(m_dailyFoodManager.TodayKey)));
            // The displayed day number is 1-based.
            rewardItem.SetItem(item, i + 1, isSelected, isAchieved);
        }
    }
}
