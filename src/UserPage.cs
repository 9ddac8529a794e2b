/*
 * Shows a viewer's profile on a 3D panel in front of the player's head: name, sex marker, age,
 * description, avatar and up to six photos. Refresh takes the UserData given to the page and
 * releases the earlier photo textures through Clear, then fills the fields. Each image arrives
 * later through a NetworkManager callback, which drops its texture if the shown user has changed
 * in the meantime. The photos appear twice, in a grid of toggles and in a thumbnail strip beside
 * an enlarged view, and the two slots with the same index share one downloaded texture. Choosing a
 * grid photo opens the enlarged view by way of the thumbnail toggles, and the static voice switch
 * can be set from outside for the shown user.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer.Protocol;
using Galrinex.VrPlayer.UI;
using Galrinex.VrPlayer.Internal;
public class UserPage : UIPage
{
    private RawImage userHead;
    private Text userName;
    private GameObject WImg;
    private GameObject Mimg;
    private GameObject photoBigGroup;
    private GameObject userBg;
    private Text ageTxt;
    private Text siteTxt;
    private Text distanceTxt;
    /// <summary>
    /// 是否静音开关
    /// </summary>
    private static GameObject voiceOn, voiceOff;
    /// <summary>
    /// 介绍文本
    /// </summary>
    private Text signatureTxt;
    /// <summary>
    /// 放大的照片
    /// </summary>
    private RawImage bigPhotoImgBig;
    /// <summary>
    /// 缩小照片toggle组
    /// </summary>
    private ToggleGroup photoSmallGroup, photoBigToGroup;
    /// <summary>
    /// 默认头像
    /// </summary>
    private Texture DefaultImage;
    private Transform headObj;
    /// <summary>
    /// 用户自己图片
    /// </summary>
    private Photo[] userPhotoData;
    /// <summary>
    /// 对应用户的信息
    /// </summary>
    private static UserData ud;
    Transform userPageObj;
    public UserPage() : base(UIType.Root3D,UIMode.DoNothing) { uiPath = "UIPrefabs/UserPage"; }
    /// <summary>
    /// 缩小的图片列表
    /// </summary>
    private List<RawImage> photoSmallList = new List<RawImage>();
    /// <summary>
    /// 放大的图片列表
    /// </summary>
    private List<RawImage> photoBigList = new List<RawImage>();
    /// <summary>
    /// 大的按钮列表
    /// </summary>
    private List<Toggle> photoBigBtnList = new List<Toggle>();
    /// <summary>
    /// 小的按钮列表
    /// </summary>
    private List<Toggle> photoToggleList = new List<Toggle>();
    public override void Awake(GameObject go)
    {
        userPageObj = go.transform;
        userBg = transform.Find("UserBg").gameObject;
        userHead = transform.Find("UserBg/UserGroup/UserMask/UserPhoto").GetComponent<RawImage>();
        bigPhotoImgBig = transform.Find("PhotoBigGroup/BigPhotoImgBig").GetComponent<RawImage>();
        // The prefab's avatar texture becomes the shared placeholder, so it must be read here,
        // before any download replaces it.
        DefaultImage = userHead.texture;
        userName = transform.Find("UserBg/UserGroup/UserNameTxt").GetComponent<Text>();
        WImg = transform.Find("UserBg/UserGroup/SiteBg/WImg").gameObject;
        Mimg = transform.Find("UserBg/UserGroup/SiteBg/MImg").gameObject;
        ageTxt = transform.Find("UserBg/UserGroup/SiteBg/AgeTxt").GetComponent<Text>();
        siteTxt = transform.Find("UserBg/UserGroup/SiteBg/SiteTxt").GetComponent<Text>();
        distanceTxt = transform.Find("UserBg/UserGroup/DistanceBg/DistanceTxt").GetComponent<Text>();
        voiceOn = transform.Find("UserBg/UserGroup/VoiceOn").gameObject;
        voiceOff = transform.Find("UserBg/UserGroup/VoiceOff").gameObject;
        photoBigGroup = transform.Find("PhotoBigGroup").gameObject;
        signatureTxt = transform.Find("UserBg/UserGroup/SignatureTxt").GetComponent<Text>();
        // Builds four parallel lists in which index i is slot Photo{i} in both the thumbnail strip
        // and the grid; the listeners are added only here, so repeated Refresh calls do not add
        // them again.
        for (int i = 0; i < 6; i++)
        {
            photoSmallList.Add(transform.Find("PhotoBigGroup/PhotoSmallGroup/Photo" + i).GetComponent<RawImage>());
            photoToggleList.Add(transform.Find("PhotoBigGroup/PhotoSmallGroup/Photo" + i).GetComponent<Toggle>());
            photoBigList.Add(transform.Find("UserBg/PhotoGroup/ToggleGroup/Photo" + i).GetComponent<RawImage>());
            photoBigBtnList.Add(transform.Find("UserBg/PhotoGroup/ToggleGroup/Photo" + i).GetComponent<Toggle>());
            photoBigBtnList[i].onValueChanged.AddListener(OnClickBigToggle);
            photoToggleList[i].onValueChanged.AddListener(OnClickSmallToggle);
        }
        photoSmallGroup = transform.Find("PhotoBigGroup/PhotoSmallGroup").GetComponent<ToggleGroup>();
        photoBigToGroup = transform.Find("UserBg/PhotoGroup/ToggleGroup").GetComponent<ToggleGroup>();
        transform.Find("UserBg/BackBtn").GetComponent<Button>().onClick.AddListener(OnClickBack);
    }
    public override void Refresh()
    {
        // Clear runs first so the previous user's photos are released before new downloads start;
        // setting ud next makes any callback still pending for the old user discard its texture.
        Clear();
        ud = (UserData)this.data;
        headObj = BaseVRModule.SetupVRModule().HeadObj;
        // Places the panel 1.2 units ahead along the head's gaze and turns it toward the head; for
        // a head at the origin looking along +z, the panel lands at (0, 0, 1.2).
        userPageObj.position = headObj.transform.position + 1.2f * headObj.transform.forward;
        userPageObj.LookAt(headObj);
        OnRespond(ud);
    }
    public override void Hide(){
      base.Hide();
    }
    /// <summary>
    /// 请求推荐用户
    /// </summary>
    /// <param name="id"></param>
    private void RequestUserRecommend(int id)
    {
        SingleRoomModel ps = CinemaRoomProxy.Instance.Model.room;
    }
    void OnRespond(UserData userData)
    {
        // The avatar uses the single-target overload and is not reset by Clear, so its previous
        // texture is destroyed only when the new one arrives.
        DownTexture(userHead, userData.avatar);
        userName.text = userData.username;
        // Sex 2 shows WImg and sex 1 shows Mimg; any other value hides both.
        WImg.SetActive(userData.sex == 2);
        Mimg.SetActive(userData.sex == 1);
        ageTxt.text = userData.age.ToString();
        signatureTxt.text = userData.desc;
        userPhotoData = userData.photo;
        // With three photos, for example, slots 0 to 2 become clickable and start downloading,
        // while slots 3 to 5 stop taking raycasts, have their toggles disabled and keep the
        // placeholder that Clear put there.
        for (int i = 0; i < 6; i++)
        {
            if (i < userPhotoData.Length)
            {
                photoSmallList[i].raycastTarget = true;
                photoToggleList[i].enabled = true;
                photoBigList[i].raycastTarget = true;
                photoBigBtnList[i].enabled = true;
                // Only the big URL is fetched; the one texture fills both the grid slot and the
                // thumbnail.
                DownTexture(photoBigList[i], photoSmallList[i], userPhotoData[i].big);
            }
            else
            {
                photoSmallList[i].raycastTarget = false;
                photoToggleList[i].enabled = false;
                photoBigList[i].raycastTarget = false;
                photoBigBtnList[i].enabled = false;
            }
        }
    }
    /// <summary>
    /// 下载图片 
    /// </summary>
    /// <param name="bigImg"></param>
    /// <param name="smallImg"></param>
    /// <param name="imgUrl"></param>
    private void DownTexture(RawImage bigImg, RawImage smallImg, string imgUrl)
    {
        // Captures the user at request time; the callback compares it with ud by reference.
        UserData owner = ud;
        Singleton<NetworkManager>.Instance.Request(imgUrl, delegate (Texture2D tex)
        {
            // A photo of a viewer no longer shown is dropped, so it lands in no slot after Clear.
            if (owner != ud)
            {
                Object.DestroyImmediate(tex, true);
                return;
            }
            // The old texture is destroyed before the new one is set, except the shared default,
            // which must survive for every slot; the two slots share one texture, destroyed once.
            if (bigImg.texture != DefaultImage)
            {
                Object.DestroyImmediate(bigImg.texture, true);
            }
            bigImg.texture = tex;
            if (smallImg.texture != DefaultImage && smallImg.texture != null)
            {
                Object.DestroyImmediate(smallImg.texture, true);
            }
            smallImg.texture = tex;
        }
        );
    }
    private void DownTexture(RawImage bigImg, string imgUrl)
    {
        UserData owner = ud;
        Singleton<NetworkManager>.Instance.Request(imgUrl, delegate (Texture2D tex)
        {
            if (owner != ud)
            {
                Object.DestroyImmediate(tex, true);
                return;
            }
            if (bigImg.texture != DefaultImage)
            {
                Object.DestroyImmediate(bigImg.texture, true);
            }
            bigImg.texture = tex;
        }
         );
    }
    /// <summary>
    /// 语音开关
    /// </summary>
    public static void VoiceSwhich(bool isOn, string id)
    {
        // Acts only after Awake has found the switches and only when id matches the shown user;
        // when isOn is true, VoiceOn is shown and VoiceOff is hidden.
        if (voiceOff != null && voiceOn != null && id.Equals(ud.id))
        {
            voiceOff.SetActive(!isOn);
            voiceOn.SetActive(isOn);
        }
    }
    /// <summary>
    /// 大图片开关相应事件
    /// </summary>
    /// <param name="toggle"></param>
    private void OnClickBigToggle(bool toggle)
    {
        // Skips the off event that the toggle group sends to the previously selected toggle, so
        // each selection is handled once.
        if (!toggle) return;
        // Relies on the group's child order matching the Photo0 to Photo5 order of the lists.
        // Choosing grid Photo2, for example, turns thumbnail 2 on, which fires OnClickSmallToggle
        // and copies that texture into the enlarged view.
        for (int i = 0; i < photoBigToGroup.transform.childCount; i++)
        {
            if (photoBigToGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                photoBigGroup.SetActive(true);
                userBg.SetActive(false);
                photoToggleList[i].isOn = !photoToggleList[i].isOn;
            }
        }
    }
    /// <summary>
    /// 小图片开关相应事件
    /// </summary>
    /// <param name="toggle"></param>
    private void OnClickSmallToggle(bool toggle)
    {
        if (!toggle) return;
        // Finds the selected thumbnail and shows its texture in the enlarged view; the view refers
        // to the same texture object rather than owning its own.
        for (int i = 0; i < photoSmallGroup.transform.childCount; i++)
        {
            if (photoSmallGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                bigPhotoImgBig.texture = photoSmallList[i].texture;
            }
        }
    }
    /// <summary>
    /// 数据回收
    /// </summary>
    private void Clear()
    {
        // Every slot goes back to the placeholder, whether or not the last user had a photo there.
        for (int i = 0; i < photoSmallList.Count; i++)
        {
            if (photoSmallList[i].texture != DefaultImage)
            {
                Object.DestroyImmediate(photoSmallList[i].texture, true);
                photoSmallList[i].texture = DefaultImage;
            }
            // The grid photo shares the thumbnail's texture, so one destroyed above is not
            // destroyed again.
            if (photoBigList[i].texture != DefaultImage)
            {
                if (photoBigList[i].texture != null)
                {
                    Object.DestroyImmediate(photoBigList[i].texture, true);
                }
                photoBigList[i].texture = DefaultImage;
            }
        }
        // The enlarged view showed one of those textures.
        bigPhotoImgBig.texture = DefaultImage;
    }
    /// <summary>
    /// 返回相应事件
    /// </summary>
    private void OnClickBack()
    {
        // Releases the photo textures before the page closes, so a later Refresh starts from
        // placeholders.
        Clear();
        UIManager.ClosePage<UserPage>();
    }
}
