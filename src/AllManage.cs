using UnityEngine;

public class AllManage 
{
    /// <summary>
    /// 计费点ID
    /// </summary>
    public static int CLID = 1;
}
