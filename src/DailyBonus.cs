/*
 * One day tile of the daily reward panel. At Start, a tile whose ID is at most
 * Func.instance.CountDaily shows the unlocked day sprite. If its ID is also not yet in DailyID, it
 * gets the unlocked sprite, an enabled collider and white child sprites. Click records the claim,
 * shows the locked day sprite, grants CoinGet through MainMenu and closes the bonus panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyBonus : MonoBehaviour
{
    public int ID;
    [SerializeField]
    private Sprite _spriteUnLock;
    [SerializeField]
    private Sprite _SpriteLock;
    [SerializeField]
    private Sprite _DayLock;
    [SerializeField]
    private Sprite _DayUnLock;
    [SerializeField]
    private UI2DSprite _thisSprite;
    [SerializeField]
    private UI2DSprite _DaySprite;
    [SerializeField]
    private int CoinGet;
    [SerializeField]
    private UILabel _TxtCoinGet;

    private void Start()
    {
        // Day n becomes available once CountDaily reaches n; for example, a count of 3 makes tiles
        // 1 to 3 available.
        if (ID <= Func.instance.CountDaily)
        {
            if (!Func.instance.DailyID.Contains(ID))
            {
                _thisSprite.sprite2D = _spriteUnLock;
                GetComponent<Collider>().enabled = true;
                // Tints every child of the first child white, so each of those children must have
                // a UISprite.
                for (int i = 0; i < transform.GetChild(0).childCount; i++)
                {
                    transform.GetChild(0).GetChild(i).GetComponent<UISprite>().color = Color.white;
                }
            }
            _DaySprite.sprite2D = _DayUnLock;
        }
        _TxtCoinGet.text = CoinGet + " Coins";

    }
    public void Click()
    {
        List<int> dailyIds = Func.instance.DailyID;
        // The list is read, extended and assigned back so that the DailyID setter receives the
        // claim.
        dailyIds.Add(ID);
        Func.instance.DailyID = dailyIds;
        _DaySprite.sprite2D = _DayLock;
        MainMenu._instance.SetCoin(CoinGet);
        MainMenu._instance._UnActiveDailyBonus();
    }
}
