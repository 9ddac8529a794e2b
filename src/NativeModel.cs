using UnityEngine;

public class NativeModel : BaseModel
{

    public string ImgUrl { get; private set; }

    public string Title { get; private set; }

    public string Localurl { get; private set; }


    public NativeModel(InfoModel data)
    {
        ImgUrl = "file://" + data.imagePath.ToString();
        LogUtil.Log("+++++++++++++++++++++++this.ImgUrl" + ImgUrl);
        Title = data.videoName.ToString();
        Localurl = data.videoPath.ToString();
        LogUtil.Log("+++++++++++++++++++++++this.Title" + Title);
    }
}
