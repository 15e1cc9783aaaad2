using UnityEngine;

/// <summary>
/// 初始化文件
/// </summary>
public class Initialize : MonoBehaviour
{
    /// <summary>
    /// 金币礼包计时器
    /// </summary>
    public static float CoinTime = 30;

    /// <summary>
    /// 宝石礼包计时器
    /// </summary>
    public static float GemsTime = 30;

    /// <summary>是否进入过游戏开关</summary>
    public static bool isGame = false;


    void Awake()
    {
        
        // Keeps the static timers' owner and this message target alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    // 此方法要提供一个字符串类型的参数
    public void SetBillingNum(string strNum)
    { 
        // Throws on non-numeric input, and CLID then keeps its previous value.
        AllManage.CLID = int.Parse(strNum);
    }

}
