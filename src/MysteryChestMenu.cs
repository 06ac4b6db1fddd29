/*
 * Menu wrapper around MysteryChestPanel. Opening enters daily-box state when the daily box can be
 * used and the game is not finished, then opens the panel and refreshes the buy button's price;
 * closing closes the panel.
 */
using UnityEngine;

public class MysteryChestMenu : Menu 
{
    [SerializeField] 
    private MysteryChestPanel m_mysteryChestPanel;

    public override void OnOpen() {

        base.OnOpen();

        RefreshUseDailyBox();

        m_mysteryChestPanel.Open();
        RefreshBuyPrice();
    }
    
    public override void OnClose() {
        base.OnClose();

        m_mysteryChestPanel.Close();
    }
    
    public override bool OnBack() {
        // Back first closes the prize list, and during a finished game starts the panel's exit;
        // both keep the menu open and return true. Otherwise the daily-box state and input
        // blocking are reset before popping.
        if (m_mysteryChestPanel.prizeList.IsShowing)
        {
            m_mysteryChestPanel.HidePrizeList();
        }
        else if (SkiGameManager.Instance.Finished)
        {
            m_mysteryChestPanel.StartExit();
        }
        else
        {
            m_mysteryChestPanel.HideCommentator();
            m_mysteryChestPanel.isInDailyBoxState = false;
            
            m_mysteryChestPanel.BlockInput(false);
            return base.OnBack();
        }        
        
        return true;
    }

    public void RefreshUseDailyBox() {



        // Only sets the flag; OnBack is where it is cleared.
        if (DailyMysteryBoxManager.Instance.IsCanuse && !SkiGameManager.Instance.Finished)
        {
            m_mysteryChestPanel.isInDailyBoxState = true;
        }
    }

    public void RefreshContainers()
    {
        m_mysteryChestPanel.RefreshContainers();
    }

    public void RefreshBuyPrice() {

        // Scans the scene for a MysteryChestBuyButton; with none, no price is refreshed.
        MysteryChestBuyButton mysteryButton = FindObjectOfType<MysteryChestBuyButton>();
        if (mysteryButton)
        {
            mysteryButton.InitPriceLabel();
        }


    }
}
