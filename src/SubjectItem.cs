/*
 * Drives one reusable cell of the subject list, bound to a SubjectModel. InitItem rewires the
 * entry button, shows the background and title texts and downloads the cover image. Clear blanks
 * the texts, hides the background and button, destroys any downloaded texture and restores the
 * placeholder. The downloadImg flag and ItemData are shared with the download callback, so a cover
 * arriving for a cleared or refilled cell is discarded. Clicking opens SubjectListPage for the
 * bound subject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
/// <summary>
/// Subject view's item
/// </summary>
public class SubjectItem{

    private RawImage image;
    private GameObject imgBg;
    private Text txtName;
    private Text txtSubTitle;
    private Button btnEntry;
    private Transform tra;
    private string title;
    private GameObject logo;
    private bool downloadImg = true;
    public SubjectItem(GameObject obj)
    {
        ItemObj = obj;
        this.tra = obj.transform;
        image = obj.transform.FindChild("Img").GetComponent<RawImage>();
        logo = obj.transform.FindChild("Img/Logo").gameObject;
        imgBg = obj.transform.FindChild("BgImg").gameObject;
        // The scene's texture is remembered as the placeholder that Clear restores and never
        // destroys.
        DefaultImage = image.texture;
        UnityEngine.Transform titleTransform = obj.transform.FindChild("TitleTxt");
        // The title label is optional; SetVideoName skips all text when it is missing.
        if (null != titleTransform)
        {
            txtName = titleTransform.GetComponent<Text>();
        }
        txtSubTitle = obj.transform.FindChild("SubTitleTxt").GetComponent<Text>();
        btnEntry = obj.transform.FindChild("BtnEntry").GetComponent<Button>();

       

    }
    /// <summary>
    /// 当前Item的ItemObj
    /// </summary>
    public GameObject ItemObj
    {
        get;
        private set;
    }
    public SubjectModel ItemData
    {//SubjectModel:class
        get;
        private set;
    }
    //封面图
    public Texture2D CacheImage
    {//原图
        get;
        protected set;
    }
    /// <summary>
    /// 将图片的缓存值与当前值做比对
    /// </summary>
    protected Texture DefaultImage
    {
        get;
        set;
    }
    /// <summary>
    /// 初始化列表Item的数据
    /// </summary>
    /// <param name="data">Data.</param>
    public void InitItem(SubjectModel data)
    {
        ItemData = data;
        downloadImg = true;
        btnEntry.enabled = true;//引导页的部分按钮可能被禁用，需要还原
        btnEntry.onClick.RemoveAllListeners();

        //绑定按钮事件
        btnEntry.onClick.AddListener(OnClickItem);

        // The button component is enabled but its object is hidden here; InitItem alone never
        // makes it visible.
        btnEntry.gameObject.SetActive(false);


        this.ItemObj.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = true;
        imgBg.gameObject.SetActive(true);
        title = ItemData.title;
        // The previous non-default texture is destroyed before replacement, and a callback
        // arriving after Clear (downloadImg false) or after the item was filled again for another
        // page (ItemData another entry, downloadImg set again) drops its texture.
        Singleton<NetworkManager>.Instance.Request(ItemData.image, (tex) =>
        {
            if (!this.downloadImg || ItemData != data) { UnityEngine.Object.DestroyImmediate(tex, true); return; }
            // Replacing a downloaded texture destroys it first so recycled cells do not keep old
            // covers alive.
            if (this.image.texture != DefaultImage)//如果不是默认图片，则删除循环使用的图片
            {
                UnityEngine.Object.DestroyImmediate(this.image.texture, true);

            }
            if (this.downloadImg)
            {
                image.texture = tex;
                logo.SetActive(false);
            }
        });
        SetVideoName();

	}//InitItem()
    /// <summary>
    /// 释放item
    /// </summary>
    public void Clear()
    {
        ItemData = null;
        logo.SetActive(true);
        downloadImg = false;
        btnEntry.gameObject.SetActive(false);
        if (null != txtName)
        {
            txtName.text = null;
        }
        txtSubTitle.text = null;
        imgBg.gameObject.SetActive(false);
        // Disabling the EventTrigger while downloadImg is false stops the cleared cell from
        // responding and lets late downloads be discarded.
        this.ItemObj.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
        if (this.image.texture != DefaultImage)//如果不是默认图片，则删除循环使用的图片
        {
            UnityEngine.Object.DestroyImmediate(this.image.texture, true);

        }
        image.texture = DefaultImage;
    }//Clear()
    /// <summary>
    /// 点击Item触发
    /// </summary>
    protected void OnClickItem()
    {
        LogUtil.Log("OnClickItem");
        // The panorama IDs and first-entry flag are reset, and the title is passed through a
        // static field, before the list page is shown.
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst = false;
        SubjectListPage.titleName = title;
        UIManager.ShowPage<SubjectListPage>(ItemData);
        // The cell's z offset is set back to 0 and its button hidden after navigating.
        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0);
        btnEntry.gameObject.SetActive(false);
    }//OnClickItem()
    /// <summary>
    /// 刷新视图中的视频列表
    /// </summary>
    private void SetVideoName()
    {
        if (null == this.txtName)
        {
            return;
        }
        this.txtName.text = ItemData.title;
        string subTitle=ItemData.sub_title;
        // Subtitles longer than 10 characters keep their first 9 and gain an ellipsis: a
        // 12-character subtitle shows 9 characters plus "...", while one of exactly 10 is shown
        // whole.
        if (subTitle.Length > 10)
        {
            subTitle =subTitle.Substring(0, 9) + "...";
        }
        txtSubTitle.text = subTitle;
    }//SetVideoName()
}//class SubjectItem
