/*
 * Shows the current room's notice text on a 3D overlay page. On each Refresh, SetNotice becomes
 * the proxy's response handler and a request keyed by the user's id, hall id and in-room id goes
 * out. Hide detaches the handler again.
 */
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Service;
using UnityEngine;
using UnityEngine.UI;

public class NoticePage : Galrinex.VrPlayer.Internal.UIPage
{
    #region 常量
    /// <summary>
    /// 通告文本
    /// </summary>
    private Text txtContent;
    #endregion
    public NoticePage() : base(Galrinex.VrPlayer.Internal.UIType.Root3D, Galrinex.VrPlayer.Internal.UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/NoticePage";        
    }
    public override void Awake(GameObject go)
    {
        txtContent = go.transform.Find("Background/TxtContent").GetComponent<Text>();
    }

    public override void Refresh()
    {
        RoomNoticeProxy.Instance.OnRespond = null;
        // Replacing the delegate drops any earlier handler, so only this page gets the response.
        RoomNoticeProxy.Instance.OnRespond = SetNotice;

        //请求参数
        var paramStr = string.Format("{0}:{1}:{2}", UserDataProxy.Instance.Model.id, UserDataProxy.Instance.Model.hallId, UserDataProxy.Instance.Model.inRoomId);
        RoomNoticeProxy.Instance.Request(paramStr);

    }

    public override void Hide()
    {
        RoomNoticeProxy.Instance.OnRespond -= SetNotice;
        base.Hide();
    }

    private void SetNotice(string notice)
    {
        // Logs an error and skips the update if the text component was not found in Awake.
        if (null == txtContent)
        {
            LogUtil.LogError("txtContent is null!");
            return;
        }

        txtContent.text = notice;
    }
}
