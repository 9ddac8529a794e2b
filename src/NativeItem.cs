/*
 * Drives one reusable tile for a video stored on the device. The constructor finds the title, play
 * button and thumbnail image. InitItem binds a LocalModel, shows its name and loads the thumbnail
 * from a file through a coroutine run on UIRoot, and Clear returns the tile to its empty look. The
 * play button first clears the shared AppConst ids and asks the user for a play mode. It then
 * builds a local VideoData from the stored path and loads the scene for that video type.
 */
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NativeItem
{
    public GameObject ItemObj { get; private set; }
	 

    private RawImage image;
    private Text txtName;
    private Button btnPlay;

    private VideoType videoType;
    public LocalModel ItemData { get; private set; }
    public Texture2D CacheImage { get; protected set; }
    protected Texture DefaultImage { get; set; }
    private Transform tra;
    private GameObject logo;
    private string type = "vr";

    public NativeItem(GameObject obj)
    {
        ItemObj = obj;
		logo = obj.transform.FindChild("BtnGroup/Logo").gameObject;
        tra = obj.transform;
		
        Transform simpleTitle = obj.transform.FindChild("TxtTitle");
        if (null != simpleTitle)
        {
            txtName = simpleTitle.GetComponent<Text>();
        }
        LogUtil.Log("++++++++++++++++++++++++++txtName");
        Transform playButton = obj.transform.FindChild("BtnPlay");
        if (null != playButton)
        {
            btnPlay = playButton.GetComponent<Button>();
            // InitItem removes this listener and adds it again, so only one stays bound however
            // often the tile is filled.
            btnPlay.onClick.AddListener(OnClickPlay);
        }
        LogUtil.Log("++++++++++++++++++++++++++btnPlay");
        // The thumbnail is the RawImage on BtnGroup; its prefab texture is kept as the default.
        image = obj.transform.FindChild("BtnGroup").GetComponent<RawImage>();
        DefaultImage = image.texture;
      

    }

    public void Clear()
    {
        ItemData = null;
        logo.SetActive(true);
        // While the tile is empty its EventTrigger is off and the play button hidden; InitItem
        // turns the trigger back on but leaves the button hidden.
        ItemObj.GetComponent<EventTrigger>().enabled = false;
        btnPlay.gameObject.SetActive(false);
        txtName.text = null;
        if (image.texture != DefaultImage) UnityEngine.Object.DestroyImmediate(image.texture, true);//清理对象资源
        image.texture = DefaultImage;
    }


    public void InitItem(LocalModel data)
    {
        ItemData = data;  //record data
        ItemObj.GetComponent<EventTrigger>().enabled = true;
        btnPlay.gameObject.SetActive(false);
        btnPlay.onClick.RemoveAllListeners();
        btnPlay.onClick.AddListener(OnClickPlay);
        // Paths of ten characters or fewer count as no thumbnail: no load starts, and the default
        // image and logo stay.
        if (data.imagePath.Length > 10)
        {
            Singleton<UIRoot>.Instance.StartCoroutine(LoadLocalImage("file://" + data.imagePath, tex =>
            {
                // A thumbnail arriving after Clear, or after the item was filled with another
                // video, is dropped.
                if (ItemData != data) { UnityEngine.Object.DestroyImmediate(tex, true); return; }
                if (image.texture != DefaultImage) UnityEngine.Object.DestroyImmediate(image.texture, true);//清理对象资源
                // The loaded texture is both kept as CacheImage and shown.
                CacheImage = tex;

                image.texture = CacheImage;
                logo.SetActive(false);
            }));
        }
        SetInterface();
    }


    private IEnumerator LoadLocalImage(string url, Action<Texture2D> onRespond)
    {
        // using disposes the WWW once the callback has returned, whether or not the load failed.
        using (WWW www = new WWW(url))
        {
            yield return www;
            // A missing or unreadable file leaves the default image and the logo.
            if (onRespond != null && www.error == null) onRespond(www.texture);
        }
    }

    protected void OnClickItem()
    {
        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0);
    }
    /// <summary>
    /// Only the toggle being switched on writes the mode; switching off keeps the previous value.
    /// </summary>
    private void OnClickToggle360(bool toggle)
    {
        if (!toggle) return;
        type = "vr";
    }
    private void OnClickToggle3D(bool toggle)
    {
        if (!toggle) return;
        type = "3d_left_right";
    }

    private void OnClickPlay()
    {
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst=false;
        // Nothing more happens until the dialog returns a mode; ItemData is read then, so the
        // record the tile holds at that moment is the one played.
        CommonTipManager.ShowSelectTypeDialogTip((string playMode) =>
        {
            
            
            AppConst.statisticsData=null;
            // Only hd_url carries the local path, so definition is set to HD to match, and sd and
            // uhd stay empty.
            VideoData video = new VideoData()
            {
                name=ItemData.videoName,
                sd_url=string.Empty,
                hd_url=ItemData.videoPath,
                uhd_url=string.Empty,
            };
            LogUtil.Log("++++++++++++++++selectedUrl" + video.selectedUrl);
            video.targetSceneID = 1;
            video.type = playMode;
            LogUtil.Log(playMode + "类型下标");
            video.definition = Definition.HD;
            video.isLocal=true;
            // The selection is left in AppConst before the level for the video's derived type is
            // loaded.
            AppConst.selectedVideoData = video;
            AppManager.LoadLevel(video.GetVideoType());
			
			});
			
				
    }


    private void SetInterface()
    {
        LogUtil.Log("+++++++++++++++++++++SetInterface");
        // Tiles without a title text skip the name.
        if (null == txtName) return;
        txtName.text = ItemData.videoName;
        LogUtil.Log("++++++++++++++++txtName.text" + txtName.text);
    }
}
