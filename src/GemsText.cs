/*
 * Each frame copies the saved coin and gem totals from PlayerPrefs into two assigned Text labels,
 * so purchases show at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemsText : MonoBehaviour
{
    /// <summary>
    /// 金币文本
    /// </summary>
    public Text _CoinText;

    /// <summary>
    /// 钻石文本
    /// </summary>
    public Text _GemsText;

    void Update()
    {
        _CoinText.text = PlayerPrefs.GetFloat("CoinCollected").ToString();
        _GemsText.text = PlayerPrefs.GetFloat("Gems").ToString();
    }
}
