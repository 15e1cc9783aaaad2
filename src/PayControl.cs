/*
 * Shows timed coin and gem gift pop-ups chosen by the billing-point ID in AllManage.CLID, starts
 * purchases through the Android activity, and credits rewards to PlayerPrefs when result messages
 * come back. On Start it first clears gift purchase flags whose stored date has passed, then
 * decides which pop-up to show from a random pick and the shared Initialize timers, which Update
 * keeps advancing. pay records the chosen item in propID, money and propName, and the success
 * callbacks later read propID to know what to grant, so pay must run on this same instance before
 * them. The Reissue methods grant by an ID string instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each of Tactics2, Tactics3 and Tactics4 holds index 0 the coin gift, 1 the gem gift and 2 the
/// lucky gift; every set needs all three entries because the gift callbacks touch the same index in
/// all three.
/// </summary>
public class PayControl : MonoBehaviour
{

    /// <summary>
    /// 弹出信息文本
    /// </summary>
    public Text _text;

    /// <summary>
    /// 道具ID
    /// </summary>
    private int propID;

    /// <summary>
    /// 道具金额
    /// </summary>
    private float money;

    /// <summary>
    /// 道具名字
    /// </summary>
    private string propName;

    /// <summary>
    /// 计费点2判断金币礼包还是宝石礼包
    /// </summary>
    public GameObject[] Tactics2;

    /// <summary>
    /// 计费点3判断金币礼包还是宝石礼包
    /// </summary>
    public GameObject[] Tactics3;

    /// <summary>
    /// 计费点4判断金币礼包还是宝石礼包
    /// </summary>
    public GameObject[] Tactics4;

    /// <summary>
    /// 计费点2退出按钮
    /// </summary>
    public Button[] ExitTactics2;

    /// <summary>
    /// 计费点3退出按钮
    /// </summary>
    public Button[] ExitTactics3;

    /// <summary>
    /// 计费点4退出按钮
    /// </summary>
    public Button[] ExitTactics4;


    /// <summary>
    /// 计费点2判断是否弹计费的随机值
    /// </summary>
    int ran;


    void Start()
    {
        // Random.Range with int arguments excludes the upper bound, so this yields 0 or 1 and % 2
        // leaves it unchanged; under CLID 2, TacticsGift offers the gem gift on 1 and the coin
        // gift on 0.
        ran = Random.Range(0, 2) % 2;
        // Flags are cleared before TacticsGift reads them, so a gift bought on an earlier day can
        // be offered again in this same start.
        TacticPay();
        TacticsGift();
    }

	void Update ()
    {
        // The timers are static on Initialize, so they keep counting across scene loads while a
        // PayControl is running; they start at 30, so the first gift check can pass at once.
        Initialize.CoinTime += Time.deltaTime;
        Initialize.GemsTime += Time.deltaTime;
    }

    #region 在游戏开始就判断是否需要重置购买
    /// <summary>
    /// 在游戏开始就判断是否需要重置购买
    /// </summary>
    private void TacticPay()
    {
        // GetInt returns 0 for a missing key, so a never-bought gift counts as not bought. The
        // checks form one else-if chain, so only the first flag found set (coin, then gem, then
        // lucky) is examined per start.
        if (PlayerPrefs.GetInt("CoinGiftPay") == 1)
        {
            // Comparing only the Date part clears the flag on any later calendar day: bought on
            // the 5th, it stays set all of the 5th and clears when the game starts on the 6th or
            // after.
            if (System.DateTime.Now.Date > new System.DateTime(PlayerPrefs.GetInt("CoinPayYear"), PlayerPrefs.GetInt("CoinPayMonth"), PlayerPrefs.GetInt("CoinPayDay")))
            {
                PlayerPrefs.SetInt("CoinGiftPay", 0);
            }
        }
        else if (PlayerPrefs.GetInt("GemsGiftPay") == 1)
        {
            if (System.DateTime.Now.Date > new System.DateTime(PlayerPrefs.GetInt("GemsPayYear"), PlayerPrefs.GetInt("GemsPayMonth"), PlayerPrefs.GetInt("GemsPayDay")))
            {
                PlayerPrefs.SetInt("GemsGiftPay", 0);
            }
        }
        else if (PlayerPrefs.GetInt("LuckGiftPay") == 1)
        {
            if (System.DateTime.Now.Date > new System.DateTime(PlayerPrefs.GetInt("LuckPayYear"), PlayerPrefs.GetInt("LuckPayMonth"), PlayerPrefs.GetInt("LuckPayDay")))
            {
                PlayerPrefs.SetInt("LuckGiftPay", 0);
            }
        }
    }
    #endregion

    #region 逻辑控制礼包触发
    /// <summary>
    /// 逻辑控制礼包触发
    /// </summary>
    private void TacticsGift()
    {
        // Each CLID case shows at most one of the coin and gem pop-ups by activating one and
        // deactivating the other, and zeroes that gift's timer so it is not offered again until
        // the timer climbs back to 30. Any CLID other than 2, 3 or 4 shows nothing.
        if (AllManage.CLID == 2)
        {
            if (ran == 1)
            {
                // A gift is offered only when its bought flag is 0, its timer has reached 30, and
                // Initialize.isGame is false.
                if (PlayerPrefs.GetInt("GemsGiftPay") == 0 && Initialize.GemsTime >= 30 && !Initialize.isGame)
                {
                    if (SceneManager.GetActiveScene().name == "MainScene")
                    {
                        Tactics2[1].SetActive(true);
                        Tactics2[0].SetActive(false);
                        Initialize.GemsTime = 0;
                    }
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("CoinGiftPay") == 0 && Initialize.CoinTime >= 30 && !Initialize.isGame)
                {
                    if (SceneManager.GetActiveScene().name == "MainScene")
                    {
                        Tactics2[0].SetActive(true);
                        Tactics2[1].SetActive(false);
                        Initialize.CoinTime = 0;
                    }
                }
            }
        }
        else if (AllManage.CLID == 3)
        {
            // For CLID 3 both checks run, but the gem gift needs MainScene and the coin gift needs
            // Store, so one call shows at most one of them.
            if (PlayerPrefs.GetInt("GemsGiftPay") == 0 && Initialize.GemsTime >= 30 && !Initialize.isGame)
            {
                if (SceneManager.GetActiveScene().name == "MainScene")
                {
                    Tactics3[1].SetActive(true);
                    Tactics3[0].SetActive(false);
                    Initialize.GemsTime = 0;
                }
            }
            if (PlayerPrefs.GetInt("CoinGiftPay") == 0 && Initialize.CoinTime >= 30 && !Initialize.isGame)
            {
                if (SceneManager.GetActiveScene().name == "Store")
                {
                    Tactics3[0].SetActive(true);
                    Tactics3[1].SetActive(false);
                    Initialize.CoinTime = 0;
                }
            }
        }
        else if (AllManage.CLID == 4)
        {
            if (PlayerPrefs.GetInt("GemsGiftPay") == 0 && Initialize.GemsTime >= 30 && !Initialize.isGame)
            {
                if (SceneManager.GetActiveScene().name == "MainScene")
                {
                    Tactics4[1].SetActive(true);
                    Tactics4[0].SetActive(false);
                    Initialize.GemsTime = 0;
                    // Returning here ends the method once the gem gift is shown, so the coin check
                    // below never runs in the same call.
                    return;
                }
            }
            if (PlayerPrefs.GetInt("CoinGiftPay") == 0 && Initialize.CoinTime >= 30 && !Initialize.isGame)
            {
                if (SceneManager.GetActiveScene().name == "Store")
                {
                    Tactics4[0].SetActive(true);
                    Tactics4[1].SetActive(false);
                    Initialize.CoinTime = 0;
                }
            }
        }
    }
    #endregion

    #region 当前游戏开始判断该触发显示哪个礼包
    /// <summary>
    /// 当前游戏开始判断该触发显示哪个礼包
    /// </summary>
    private void dayGift()
    {
        // Same gating as TacticsGift, except that ran == 1 here selects the coin gift rather than
        // the gem gift, every CLID uses ran, and CLID 3 and 4 skip the scene-name test.
        if (AllManage.CLID == 2)
        {
            if (ran == 1)
            {
                if (PlayerPrefs.GetInt("CoinGiftPay") == 0 && Initialize.CoinTime >= 30 && !Initialize.isGame)
                {
                    if (SceneManager.GetActiveScene().name == "MainScene")
                    {
                        Tactics2[0].SetActive(true);
                        Tactics2[1].SetActive(false);
                        Initialize.CoinTime = 0;
                    }
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("GemsGiftPay") == 0 && Initialize.GemsTime >= 30 && !Initialize.isGame)
                {
                    if (SceneManager.GetActiveScene().name == "MainScene")
                    {
                        Tactics2[1].SetActive(true);
                        Tactics2[0].SetActive(false);
                        Initialize.GemsTime = 0;
                    }
                }
            }
        }
        else if (AllManage.CLID == 3)
        {
            if (ran == 1)
            {
                if (PlayerPrefs.GetInt("CoinGiftPay") == 0 && Initialize.CoinTime >= 30 && !Initialize.isGame)
                {
                    Tactics3[0].SetActive(true);
                    Tactics3[1].SetActive(false);
                    Initialize.CoinTime = 0;
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("GemsGiftPay") == 0 && Initialize.GemsTime >= 30 && !Initialize.isGame)
                {
                    Tactics3[1].SetActive(true);
                    Tactics3[0].SetActive(false);
                    Initialize.GemsTime = 0;
                }
            }
        }
        else if (AllManage.CLID == 4)
        {
            if (ran == 1)
            {
                if (PlayerPrefs.GetInt("CoinGiftPay") == 0 && Initialize.CoinTime >= 30 && !Initialize.isGame)
                {
                    Tactics4[0].SetActive(true);
                    Tactics4[1].SetActive(false);
                    Initialize.CoinTime = 0;
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("GemsGiftPay") == 0 && Initialize.GemsTime >= 30 && !Initialize.isGame)
                {
                    Tactics4[1].SetActive(true);
                    Tactics4[0].SetActive(false);
                    Initialize.GemsTime = 0;
                }
            }
        }
        else
        {
            return;
        }
    }
    #endregion

    #region 逻辑关闭礼包
    /// <summary>
    /// 逻辑关闭计费点2礼包
    /// </summary>
    public void OnClickExitTactics2(int number)
    {
        // number picks the pop-up to close: 1 coin, 2 gem, 3 lucky; other values do nothing.
        // Closing the coin or gem gift zeroes its timer so it is not offered again for 30 seconds;
        // closing the lucky gift touches no timer.
        if (number == 1)
        {
            Tactics2[0].SetActive(false);
            Initialize.CoinTime = 0;
        }
        else if (number == 2)
        {
            Tactics2[1].SetActive(false);
            Initialize.GemsTime = 0;
        }
        else if (number == 3)
        {
            Tactics2[2].SetActive(false);
        }
    }

    /// <summary>
    /// 逻辑关闭计费点3礼包
    /// </summary>
    public void OnClickExitTactics3(int number)
    {
        // Same mapping as OnClickExitTactics2, applied to Tactics3.
        if (number == 1)
        {
            Tactics3[0].SetActive(false);
            Initialize.CoinTime = 0;
        }
        else if (number == 2)
        {
            Tactics3[1].SetActive(false);
            Initialize.GemsTime = 0;
        }
        else if (number == 3)
        {
            Tactics3[2].SetActive(false);
        }
    }

    /// <summary>
    /// 逻辑关闭计费点4礼包
    /// </summary>
    public void OnClickExitTactics4(int number)
    {


        // Same mapping as OnClickExitTactics2, applied to Tactics4.
        if (number == 1)
        {
            Tactics4[0].SetActive(false);
            Initialize.CoinTime = 0;
        }
        else if (number == 2)
        {
            Tactics4[1].SetActive(false);
            Initialize.GemsTime = 0;
        }
        else if (number == 3)
        {
            Tactics4[2].SetActive(false);
        }
    }
    #endregion

    #region 支付接口对接
    /// <summary>
    /// 支付接口对接
    /// </summary>
    /// <param name="number">商品编号</param>
    public void pay(int number)
    {
        // number 1 to 4 are currency top-ups with propID 3 to 6, credited later by DwonZuanShi; 5,
        // 6 and 7 are the coin, gem and lucky gifts with propID 1, 0 and 2, credited by
        // onPaySuccessful.
        if (number == 1)
        {
            this.propName = "充值100宝石";
            this.money = 10;
            this.propID = 3;
        }
        else if (number == 2)
        {
            this.propName = "充值300宝石";
            this.money = 20;
            this.propID = 4;
        }
        else if (number == 3)
        {
            this.propName = "充值10000金币";
            this.money = 10;
            this.propID = 5;
        }
        else if (number == 4)
        {
            this.propName = "充值30000金币";
            this.money = 20;
            this.propID = 6;
        }
        else if (number == 5)
        {
            this.propName = "金币大礼包";
            this.money = 20;
            this.propID = 1;
        }
        else if (number == 6)
        {
            this.propName = "宝石大礼包";
            this.money = 20;
            this.propID = 0;
        }
        else if (number == 7)
        {
            this.propName = "幸运大礼包";
            this.money = 20;
            this.propID = 2;
        }

        // The fields stay set after this call because the callbacks read propID. The call then
        // reaches the current Android activity through UnityPlayer.currentActivity and invokes its
        // Pay method with ID, price and name as strings, so a price of 10f is sent as "10".
        print("发起道具:" + this.propName + "-购买,价格为:" + this.money + ",道具ID为:" + this.propID);

        //调用SDK
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // 参数：道具ID、金额、道具名称。
            activity.Call("Pay", this.propID.ToString(), this.money.ToString(), this.propName.ToString());
        }
    }
    #endregion

    #region 钻石充值功能

    /// <summary>
    /// 钻石充值接口
    /// </summary>
    /// <param name="str">str</param>
    public void DwonZuanShi(string str)
    {
        // Only the exact success text grants anything; the amount comes from propID set by the
        // last pay call, so gift IDs 0 to 2 fall through here and are handled by onPaySuccessful.
        if (str == "支付成功")
        {
            if (propID == 3)
            {
                print("1111"); PlayerPrefs.SetFloat("Gems", PlayerPrefs.GetFloat("Gems") + 100);
            }
            else if (propID == 4)
            {
                PlayerPrefs.SetFloat("Gems", PlayerPrefs.GetFloat("Gems") + 300);
            }
            else if (propID == 5)
            {
                PlayerPrefs.SetFloat("CoinCollected", PlayerPrefs.GetFloat("CoinCollected") + 10000);
            }
            else if (propID == 6)
            {
                PlayerPrefs.SetFloat("CoinCollected", PlayerPrefs.GetFloat("CoinCollected") + 30000);
            }
        }
    }
    #endregion

    #region 支付后回调
    /// <summary>
    /// 支付成功后回调
    /// </summary>
    public void onPaySuccessful(string str)
    {
        // The grant is chosen by propID. Each gift adds its reward, sets its bought flag to 1 and
        // saves today's year, month and day, which TacticPay compares to clear the flag on a later
        // day; it then hides that gift's pop-up in all three Tactics sets.
        if (propID == 1)
        {
            PlayerPrefs.SetFloat("CoinCollected", PlayerPrefs.GetFloat("CoinCollected") + 32000);
            PlayerPrefs.SetInt("CoinGiftPay", 1);
            PlayerPrefs.SetInt("CoinPayYear", System.DateTime.Now.Year);
            PlayerPrefs.SetInt("CoinPayMonth", System.DateTime.Now.Month);
            PlayerPrefs.SetInt("CoinPayDay", System.DateTime.Now.Day);
            Tactics2[0].SetActive(false);
            Tactics3[0].SetActive(false);
            Tactics4[0].SetActive(false);
        }
        else if (propID == 0)
        {
            PlayerPrefs.SetFloat("Gems", PlayerPrefs.GetFloat("Gems") + 320);
            PlayerPrefs.SetInt("GemsGiftPay", 1);
            PlayerPrefs.SetInt("GemsPayYear", System.DateTime.Now.Year);
            PlayerPrefs.SetInt("GemsPayMonth", System.DateTime.Now.Month);
            PlayerPrefs.SetInt("GemsPayDay", System.DateTime.Now.Day);
            Tactics2[1].SetActive(false);
            Tactics3[1].SetActive(false);
            Tactics4[1].SetActive(false);
        }
        else if (propID == 2)
        {
            // The lucky gift gives half of each single gift: 16000 coins and 160 gems against
            // 32000 and 320.
            PlayerPrefs.SetFloat("CoinCollected", PlayerPrefs.GetFloat("CoinCollected") + 16000);
            PlayerPrefs.SetFloat("Gems", PlayerPrefs.GetFloat("Gems") + 160);
            PlayerPrefs.SetInt("LuckGiftPay", 1);
            PlayerPrefs.SetInt("LuckPayYear", System.DateTime.Now.Year);
            PlayerPrefs.SetInt("LuckPayMonth", System.DateTime.Now.Month);
            PlayerPrefs.SetInt("LuckPayDay", System.DateTime.Now.Day);
            Tactics2[2].SetActive(false);
            Tactics3[2].SetActive(false);
            Tactics4[2].SetActive(false);
        }
    }
    #endregion

    #region 补发道具自动回调的函数1
    /// <summary>
    /// 重新发放道具钻石,补发道具自动回调的函数1
    /// </summary>
    /// <param name="BFID">补发ID</param>
    public void Reissue_DwonZuanShi(string BFID)
    {
        // int.Parse throws FormatException on non-numeric text, so nothing is granted then. Unlike
        // DwonZuanShi, the item comes from this argument rather than propID, so no prior pay call
        // is needed.
        int ID = int.Parse(BFID);
        if (ID == 3)
        {
            PlayerPrefs.SetFloat("Gems", PlayerPrefs.GetFloat("Gems") + 100);
        }
        else if (ID == 4)
        {
            PlayerPrefs.SetFloat("Gems", PlayerPrefs.GetFloat("Gems") + 300);
        }
        else if (ID == 5)
        {
            PlayerPrefs.SetFloat("CoinCollected", PlayerPrefs.GetFloat("CoinCollected") + 10000);
        }
        else if (ID == 6)
        {
            PlayerPrefs.SetFloat("CoinCollected", PlayerPrefs.GetFloat("CoinCollected") + 30000);
        }
        // This prints for any parsed ID, including ones that granted nothing.
        print("补发道具成功 ID为:" + ID);
    }
    #endregion

    #region 补发道具自动回调的函数2
    /// <summary>
    /// 补发礼包接口
    /// </summary>
    /// <param name="BFID">补发ID</param>
    public void Reissue_onPaySuccessful(string BFID)
    {
        // Grants the same gift rewards, flags and dates as onPaySuccessful, keyed by the parsed
        // argument instead of propID.
        int ID = int.Parse(BFID);
        if (ID == 1)
        {
            PlayerPrefs.SetFloat("CoinCollected", PlayerPrefs.GetFloat("CoinCollected") + 32000);
            PlayerPrefs.SetInt("CoinGiftPay", 1);
            PlayerPrefs.SetInt("CoinPayYear", System.DateTime.Now.Year);
            PlayerPrefs.SetInt("CoinPayMonth", System.DateTime.Now.Month);
            PlayerPrefs.SetInt("CoinPayDay", System.DateTime.Now.Day);
            Tactics2[0].SetActive(false);
            Tactics3[0].SetActive(false);
            Tactics4[0].SetActive(false);
        }
        else if (ID == 0)
        {
            PlayerPrefs.SetFloat("Gems", PlayerPrefs.GetFloat("Gems") + 320);
            PlayerPrefs.SetInt("GemsGiftPay", 1);
            PlayerPrefs.SetInt("GemsPayYear", System.DateTime.Now.Year);
            PlayerPrefs.SetInt("GemsPayMonth", System.DateTime.Now.Month);
            PlayerPrefs.SetInt("GemsPayDay", System.DateTime.Now.Day);
            Tactics2[1].SetActive(false);
            Tactics3[1].SetActive(false);
            Tactics4[1].SetActive(false);
        }
        else if (ID == 2)
        {
            PlayerPrefs.SetFloat("CoinCollected", PlayerPrefs.GetFloat("CoinCollected") + 16000);
            PlayerPrefs.SetFloat("Gems", PlayerPrefs.GetFloat("Gems") + 160);
            PlayerPrefs.SetInt("LuckGiftPay", 1);
            PlayerPrefs.SetInt("LuckPayYear", System.DateTime.Now.Year);
            PlayerPrefs.SetInt("LuckPayMonth", System.DateTime.Now.Month);
            PlayerPrefs.SetInt("LuckPayDay", System.DateTime.Now.Day);
            Tactics2[2].SetActive(false);
            Tactics3[2].SetActive(false);
            Tactics4[2].SetActive(false);
        }
    }
    #endregion

    #region 计费点返回信息
    /// <summary>
    /// 计费点返回支付失败接口
    /// </summary>
    public void onErrorResponse(string str)
    {
        // Only this exact text shows the one-second notice; any other message is ignored.
        if (str == "支付失败")
        {
            StartCoroutine(TextTiShi(str));
        }
    }

    /// <summary>
    /// 取消支付接口
    /// </summary>
    public void onPayFailResponse(string str)
    {
        // Same as onErrorResponse, but for the cancel text.
        if (str == "支付取消")
        {
            StartCoroutine(TextTiShi(str));
        }
    }
    #endregion
     
    #region 手机上显示文本
    /// <summary>
    /// 弹出信息文本显示
    /// </summary>
    private IEnumerator TextTiShi(string data)
    {
        // Shows the message, waits one second of scaled game time, then clears the label.
        _text.text = data;
        yield return new WaitForSeconds(1f);
        _text.text = string.Empty;
    }

    #endregion

}
