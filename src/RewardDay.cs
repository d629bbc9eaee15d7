/*
 * Shows one day of a daily reward calendar. The day number and coin amount are mirrored into
 * Texts, and a status decides the label and whether the collect button works. Collecting adds the
 * coins through M_Coin, moves a not-delivered status to its delivered counterpart and records the
 * day in PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardDay : MonoBehaviour
{
    public Text DayText;
    public Text DayRewardCoinText;

    public Text DayStatusTestText;

    public Button Button_CollectPrizeCoins;

    private int _DayNumber;
    private int _DayRewardCoin;
    public DateTime thisDate;


    public int DayNumber
    {
        get { return _DayNumber; }
        set
        {
            _DayNumber = value;
            DayText.text = _DayNumber.ToString();
        }
    }

    public int DayRewardCoin
    {
        get { return _DayRewardCoin; }
        set
        {
            _DayRewardCoin = value;
            DayRewardCoinText.text = _DayRewardCoin.ToString();
        }
    }

    public RewardDayStatus status;
    public void SetStatus(RewardDayStatus s)
    {
        status = s;
        // Only the two not-delivered states make the button clickable. A value with no case here
        // leaves the label and button as they were.
        switch (s)
        {
            case RewardDayStatus.Future:
                DayStatusTestText.text = "Future";
                Button_CollectPrizeCoins.interactable = false;
                break;
            case RewardDayStatus.Today_RewardWasNotDelivered:
                DayStatusTestText.text = "Today Reward Was Not Delivered";
                Button_CollectPrizeCoins.interactable = true;
                break;
            case RewardDayStatus.Today_RewardWasDelivered:
                DayStatusTestText.text = "Today Reward Was Delivered";
                Button_CollectPrizeCoins.interactable = false;
                break;
            case RewardDayStatus.Past_SessionTrue_RewardWasNotDelivered:
                DayStatusTestText.text = "Past Session True Reward Was Not Delivered";
                Button_CollectPrizeCoins.interactable = true;
                break;
            case RewardDayStatus.Past_SessionTrue_RewardWasDelivered:
                DayStatusTestText.text = "Past SessionTrue Reward Was Delivered";
                Button_CollectPrizeCoins.interactable = false;
                break;
            case RewardDayStatus.Past_SessionFalse:
                DayStatusTestText.text = "Past Session False";
                Button_CollectPrizeCoins.interactable = false;
                break;
        }
    }

    public void CollectPrizeCoins()
    {
        // The coins are added whatever the status. Only the button's interactable state limits
        // this to not-delivered days.
        M_Coin.I.AddCoin(DayRewardCoin, 1.0f);

        if (status == RewardDayStatus.Today_RewardWasNotDelivered)
        {
            SetStatus(RewardDayStatus.Today_RewardWasDelivered);
        }
        else
        if (status == RewardDayStatus.Past_SessionTrue_RewardWasNotDelivered)
        {
            SetStatus(RewardDayStatus.Past_SessionTrue_RewardWasDelivered);
        }


        // The value 1 marks the day as collected. The key is built from the short date in the
        // current culture, so any reader must format the date the same way to find it.
        PlayerPrefs.SetInt("Date:isCoinCollected:" + thisDate.ToShortDateString(), 1);

    }
}
