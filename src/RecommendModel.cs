/// <summary>
/// Wraps a recommended video set: Id is the first video's id, SetId is the set's own id, and the
/// image is the first poster. Empty videos or post_url throw.
/// </summary>
public class RecommendModel : BaseModel
{
    public string Id { get; private set; }

    public string SetId { get; private set; }

    public string ImgUrl { get; private set; }

    public string Title { get; private set; }

    public string SubTitle { get; private set; }

    public string VideoType { get; private set; }

    public RecommendModel(InfoModel data)
    {
        Id = data.videos[0].id;
        SetId = data.id;
        ImgUrl = data.post_url[0].ToString();
        Title = data.name.ToString();
        SubTitle = data.desc.ToString();
        VideoType = data.type.ToString();
    }
}
