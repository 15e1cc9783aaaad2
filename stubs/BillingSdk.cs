// Stand-in for the payment SDK behind Unity's currentActivity: it takes no money and never answers paid by itself.
// Every order is answered unpaid (支付失败); only a test's own call (Paid) switches it to paid.
using System;
using UnityEngine;

namespace com.unity3d.player
{
    /// <summary>
    /// 计费SDK替身，即 UnityPlayer.currentActivity
    /// </summary>
    public class UnityPlayer
    {
        public static readonly UnityPlayer currentActivity = new UnityPlayer();

        /// <summary>
        /// 最近收到的订单：道具ID、金额、道具名称
        /// </summary>
        internal static string[] order;

        /// <summary>
        /// 最近一笔已支付订单的道具ID
        /// </summary>
        static string paidID;

        /// <summary>
        /// 是否已支付，只有测试自己的调用能设置
        /// </summary>
        internal static bool Paid;

        /// <summary>
        /// 下单，并像SDK一样向 PayControl 发送回调
        /// </summary>
        public void Pay(string propID, string money, string name)
        {
            order = new[] { propID, money, name };
            paidID = Paid ? propID : null;
            if (Paid)
            {
                Answer(IsItem(propID) ? "DwonZuanShi" : "onPaySuccessful", "支付成功");
            }
            else
            {
                Answer("onErrorResponse", "支付失败");
            }
        }

        /// <summary>
        /// 补发已支付的最近订单，只有测试自己的调用能触发
        /// </summary>
        internal static void Reissue()
        {
            if (paidID != null)
            {
                Answer(IsItem(paidID) ? "Reissue_DwonZuanShi" : "Reissue_onPaySuccessful", paidID);
            }
        }

        /// <summary>
        /// 道具ID 3 到 6 是道具，0 到 2 是礼包
        /// </summary>
        static bool IsItem(string propID)
        {
            return int.Parse(propID) >= 3;
        }

        static void Answer(string method, string value)
        {
            Console.WriteLine("billing: order " + string.Join(", ", order) + " -> " + method + "(" + value + ")");
            GameObject.Find("PayControl").SendMessage(method, value);
        }
    }
}
