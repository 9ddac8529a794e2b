/*
 * Turns one download-list InfoModel into display values: an image address, title, progress numbers
 * and URLs. It also derives a playback layout and an interaction flag from markers in the title.
 * All values are read once in the constructor and fixed by private setters. Each source field is
 * read through ToString, so a null field among those read throws a NullReferenceException.
 */
using UnityEngine;

public class CacheModel : BaseModel
{

    public string ImgUrl { get; private set; }
    public string CurState { get; private set; }
    public string Title { get; private set; }
    public string Speed { get; private set; }
    public string Pecent { get; private set; }
    public string Current { get; private set; }
    public string Total { get; private set; }
    public string Localurl { get; private set; }
    public string Url { get; private set; }
    public string type { get; private set; }
    public bool is_interaction { get; private set; } //是 是否交互, 有值表示是
    public string scripts { get; private set; } //交互脚本

    public CacheModel(InfoModel data)
    {
        ImgUrl = "file://" + data.image.ToString();
        if (ImgUrl.Contains("http:") || ImgUrl.Contains("https:"))
        {
            ImgUrl = data.image.ToString();
        }
        LogUtil.Log("视频图片地址" + ImgUrl);
        CurState = data.curState.ToString();
        Title = data.title.ToString();
        // Markers are tested in this order and the first match wins. A title holding both
        // "-3d_left_right" and "-2d_common" becomes 3d_left_right. A title with no marker becomes
        // "vr".
        if (this.Title.Contains("-vr_letf_right"))
        {
            this.type = "vr_letf_right";
        }
        else if (this.Title.Contains("-vr_top_bottom"))
        {
            this.type = "vr_top_bottom";
        }
        else if (this.Title.Contains("-3d_left_right"))
        {
            this.type = "3d_left_right";
        }
        else if (this.Title.Contains("-3d_top_bottom"))
        {
            this.type = "3d_top_bottom";
        }
        else if (this.Title.Contains("-180_top_bottom"))
        {
            this.type = "180_top_bottom";
        }
        else if (this.Title.Contains("-180_left_right"))
        {
            this.type = "180_left_right";
        }
        else if (this.Title.Contains("-2d_common"))
        {
            this.type = "2d_common";
        }
        else if (this.Title.Contains("-2d_cinema"))
        {
            this.type = "2d_cinema";
        }
        else
        {
            this.type = "vr";
        }
        // scripts stays empty; nothing in this constructor fills it.
        this.scripts = string.Empty;
        // The "_ISINTER" marker is checked independently of the layout marker, so a title can
        // carry both.
        if (this.Title.Contains("_ISINTER"))
        {
            this.is_interaction = true;
        }
        else
        {
            this.is_interaction = false;
        }

        LogUtil.Log("+++++++++++++++++++++++this.Title" + Title);
        // CurState must parse as an int, or this throws. In state 3, Speed and Pecent are not
        // read and stay null.
        if (int.Parse(CurState) != 3)
        {
            Speed = data.speed.ToString();
            LogUtil.Log("+++++++++++++++++++++++this.Speed" + Speed);
            Pecent = data.pecent.ToString();
            LogUtil.Log("+++++++++++++++++++++++this.Pecent" + Pecent);
        }
        // These four values are read in every state, including 3.
        Current = data.current.ToString();
        LogUtil.Log("+++++++++++++++++++++++this.Current" + Current);
        Total = data.total.ToString();
        LogUtil.Log("+++++++++++++++++++++++this.Total" + Total);
        Localurl = data.localurl.ToString();
        LogUtil.Log("+++++++++++++++++++++++this.Localurl" + Localurl);
        Url = data.url.ToString();
        LogUtil.Log("+++++++++++++++++++++++this.Url" + Url);

    }
}
