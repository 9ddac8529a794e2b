/*
 * Shows the tip described by the TipInfo passed in as page data, either a dialog with one or two
 * buttons or a short notice that drifts upward and then closes the page. Awake caches the buttons
 * and indexes child Text components by name, which SetText uses to fill "Content" or "JumpText".
 * Refresh sets the dialog's depth from the active scene's name, then RefreshPageState shows the
 * panel matching tipType and moves the page under the 2D or 3D UI root. OK runs CommonTipManager's
 * callback before closing; cancel only closes.
 */
using System.Collections.Generic;
using DG.Tweening;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CommonTipPage : UIPage
{
    /// <summary>
    /// NeedBack mode, unlike the HideOther pages, so the tip's mode differs from the favourites
    /// page.
    /// </summary>
    public CommonTipPage() : base(UIType.Root3D, UIMode.NeedBack)
    {
        uiPath = "UIPrefabs/CommonTipPage";
    }
    
    Button cancelBtn;
    Button okBtn;
    Button singleOkBtn;

    private GameObject dailog;
    private GameObject jumpTip;
    private Image jumpImage;
    /// <summary>
    /// Recorded once in Awake so each notice restarts its drift from the same place.
    /// </summary>
    private Vector3 jumpStartPos;
    private Tweener jumpTweener;
    /// <summary>
    /// The page data cast in RefreshPageState; read for type, text, button count and 2D mode.
    /// </summary>
    private TipInfo info;
    
    public override void Awake(GameObject go)
    {
        dailog = go.transform.FindChild("Dailog").gameObject;
        jumpTip = go.transform.FindChild("JumpTip").gameObject;
        jumpImage = go.transform.FindChild("JumpTip/Bg").GetComponent<Image>();
        jumpStartPos = jumpImage.rectTransform.localPosition;
        cancelBtn = go.transform.FindChild("Dailog/CancelBtn").GetComponent<Button>();
        cancelBtn.onClick.AddListener(OnCancelClick);
        okBtn = go.transform.FindChild("Dailog/OkBtn").GetComponent<Button>();
        okBtn.onClick.AddListener(OnOkClick);
        
        singleOkBtn = go.transform.FindChild("Dailog/SingleOkBtn").GetComponent<Button>();
        singleOkBtn.onClick.AddListener(OnOkClick);

        // Only the first Text with a given name is kept; without includeInactive, Texts on
        // inactive objects are not indexed at all.
        Text[] texts = go.GetComponentsInChildren<Text>();
        for (var i = 0; i < texts.Length; i++)
        {
            if (!textDic.ContainsKey(texts[i].name))
            {
                textDic.Add(texts[i].name, texts[i]);
            }
        }
        
    }

    public override void Refresh()
    {
        Scene scene = SceneManager.GetActiveScene();
        Vector3 dialogPosition = dailog.transform.localPosition;
        if (scene.name.Equals("VRPlayer"))
        {
            // In the VRPlayer scene the dialog sits at z 1000; in any other scene at -50.
            dialogPosition.z = 1000;
        }
        else
        {
            dialogPosition.z = -50;
        }
        dailog.transform.localPosition = dialogPosition;
        RefreshPageState();
    }
    
    public override void Hide()
    {
        base.Hide();
    }

    private void RefreshPageState()
    {
        // Data that is not a TipInfo makes this cast throw.
        info = (TipInfo) data;
        // A notice still drifting would close the page under the tip shown now.
        if (jumpTweener != null)
        {
            jumpTweener.Kill();
        }
        // Both panels are hidden first so only the one matching tipType shows; any other tipType
        // leaves both hidden.
        dailog.gameObject.SetActive(false);
        jumpTip.gameObject.SetActive(false);
        switch (info.tipType)
        {
            case TipType.dailog:
                SetText("Content",info.content);
                // Two buttons give cancel and OK; otherwise a single OK, which runs the same
                // OnOkClick.
                if (info.isTwoBtn)
                {
                    cancelBtn.gameObject.SetActive(true);
                    okBtn.gameObject.SetActive(true);
                    singleOkBtn.gameObject.SetActive(false);
                }
                else
                {
                    cancelBtn.gameObject.SetActive(false);
                    okBtn.gameObject.SetActive(false);
                    singleOkBtn.gameObject.SetActive(true);
                }
                dailog.gameObject.SetActive(true);
                break;
            case TipType.jumpTip:
                SetText("JumpText",info.content);
                jumpTip.gameObject.SetActive(true);
                // The notice drifts from its start to y = 100 over 2 seconds and the page closes when
                // the tween completes. SetUpdate(true) keeps it moving while timeScale is 0.
                jumpImage.rectTransform.localPosition = jumpStartPos;
                jumpTweener = jumpImage.rectTransform.DOLocalMove(new Vector3(0, 100, 0), 2f).SetUpdate(true);
                jumpTweener.OnComplete(() =>
                {
                    UIManager.ClosePage<CommonTipPage>(); 
                });
                break;
        }

        // 2D tips are centred and moved under the 2D root; others go under the 3D root as the last
        // sibling, drawn after the other children there.
        if (info.is2Dmode)
        {
            jumpTip.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            dailog.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            UIRoot.Instance.SetRoot(transform, UIType.Root2D);
        }
        else
        {
            jumpTip.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 360);
            dailog.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 360);
            UIRoot.Instance.SetRoot(transform, UIType.Root3D);
            transform.SetAsLastSibling();
        }
    }

    private void OnCancelClick()
    {
        UIManager.ClosePage<CommonTipPage>(); 
    }
    

    private void OnOkClick()
    {
        // The callback runs before the page closes.
        CommonTipManager.CallBack();
        UIManager.ClosePage<CommonTipPage>(); 
    }
    
    /// <summary>
    /// Name-to-Text index filled in Awake and used by SetText and GetText.
    /// </summary>
    private Dictionary<string, Text> textDic = new Dictionary<string, Text>(); 
    
        public void SetText(string textComponentName, string text)
        {
            // Names not in the index are ignored.
            if (textDic.ContainsKey(textComponentName))
            {
                textDic[textComponentName].text = text;
            }
        }
        
        public string GetText(string textName)
        {
            // Unlike SetText, an unknown name throws KeyNotFoundException.
            return textDic[textName].text;
        }
}
