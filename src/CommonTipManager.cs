using System;
using Galrinex.VrPlayer.Internal;

public enum TipType
{
    dailog,
    jumpTip
}

/// <summary>
/// What CommonTipPage shows: a dialog with one or two buttons, or a notice that floats away.
/// </summary>
public class TipInfo
{
    public TipType tipType;
    public string content;
    public bool isTwoBtn;
    public bool is2Dmode;
}

/// <summary>
/// Opens the common dialog (CommonTipPage) and the play-mode picker (SelectTypePage) and keeps the
/// callback that their OK button runs.
/// </summary>
public static class CommonTipManager
{
    private static Action okCallback;
    private static Action<string> selectCallback;

    public static void ShowDialogTip(string content)
    {
        ShowDialogTip(content, false, false, null);
    }

    public static void ShowDialogTip(string content, bool isTwoBtn, bool is2Dmode)
    {
        ShowDialogTip(content, isTwoBtn, is2Dmode, null);
    }

    public static void ShowDialogTip(string content, bool isTwoBtn, bool is2Dmode, Action onOk)
    {
        okCallback = onOk;
        TipInfo info = new TipInfo();
        info.tipType = TipType.dailog;
        info.content = content;
        info.isTwoBtn = isTwoBtn;
        info.is2Dmode = is2Dmode;
        UIManager.ShowPage<CommonTipPage>(info);
    }

    /// <summary>
    /// Runs the OK callback once; the dialog closes itself afterwards.
    /// </summary>
    public static void CallBack()
    {
        Action callback = okCallback;
        okCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    public static void ShowSelectTypeDialogTip(Action<string> onSelect)
    {
        selectCallback = onSelect;
        UIManager.ShowPage<SelectTypePage>();
    }

    /// <summary>
    /// Hands the chosen video type to the waiting caller.
    /// </summary>
    public static void SelectCallBack(string videoType)
    {
        Action<string> callback = selectCallback;
        selectCallback = null;
        if (callback != null)
        {
            callback(videoType);
        }
    }
}
