public class ChannelModel : BaseModel
{
    public string Id { get; private set; }

    public string Title { get; private set; }

    public string ImgUrl { get; private set; }

    public string Sort { get; private set; }

    /// <summary>
    /// `isChannel` chooses the field set: a channel's name and unity_logo, or title, logo2 and count.
    /// Sort is set only in the second case.
    /// </summary>
    public ChannelModel(InfoModel data, bool isChannel)
    {
        Id = data.id.ToString();

        if (isChannel)
        {
            Title = data.name.ToString();
            ImgUrl = data.unity_logo.ToString();
        }
        else
        {
            Title = data.title.ToString();
            ImgUrl = data.logo2.ToString();
            Sort = data.count.ToString();
        }
    }

    /// <summary>
    /// Never assigned in this class, so it stays 0.
    /// </summary>
    public int Count { get; private set; }
}
