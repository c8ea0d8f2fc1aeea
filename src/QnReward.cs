/*
 * Shows a reward. The item sprite is either passed in or taken from _rewards by the RewardType's
 * integer value, then sized through QnUtil with 1000, and the text reads "+<count> <localized
 * name>".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Ixlerix;

public class QnReward : TGlobalSingleton<QnReward>
{
    [Header("Main")]
    public Sprite[] _rewards;
    public QnElement _rewardItemHolder;
    public QnElement _rewardText;

    public void SetRewardItem(Sprite rewardImage, QnDailyReward.RewardType type, int count)
    {
        _rewardItemHolder._image.sprite = rewardImage;
        QnUtil.SetImageSpriteSize(ref _rewardItemHolder._image, 1000);
        SetText(type, count.ToString());
    }

    public void SetRewardItem(QnDailyReward.RewardType type, int count)
    {
        // _rewards must follow the order of the RewardType values; e.g. a type whose value is 2
        // uses _rewards[2].
        _rewardItemHolder._image.sprite = _rewards[(int)type];
        QnUtil.SetImageSpriteSize(ref _rewardItemHolder._image, 1000);
        SetText(type, count.ToString());
    }

    public void SetText(QnDailyReward.RewardType type, string text)
    {
        _rewardText.Show();
        // Example: ENERGY with text "5" shows "+5" followed by a space and the local text for
        // "energy". Any type not listed leaves the text empty.
        switch (type)
        {
            case QnDailyReward.RewardType.ENERGY:
                _rewardText._textMeshProUgui.text = "+" + text + " " + QnGame.Instance.GetLocalText("energy");
                break;
            case QnDailyReward.RewardType.HINT:
                _rewardText._textMeshProUgui.text = "+" + text + " " + QnGame.Instance.GetLocalText("hint");
                break;
            case QnDailyReward.RewardType.MAGNET:
                _rewardText._textMeshProUgui.text = "+" + text + " " + QnGame.Instance.GetLocalText("magnet");
                break;
            case QnDailyReward.RewardType.MONEY:
                _rewardText._textMeshProUgui.text = "+" + text + " " + QnGame.Instance.GetLocalText("cash");
                break;
            default:
                _rewardText._textMeshProUgui.text = string.Empty;
                break;
        }
    }
}
