/// <summary>
/// Wraps a record's id, title and image; Count is never set here and stays zero.
/// </summary>
public class SpecialModel : BaseModel
{
    public string Id { get; private set; }

    public string Title { get; private set; }

    public string ImgUrl { get; private set; }

    public int Count { get; private set; }

    public SpecialModel(InfoModel data)
    {
        this.Id = data.id.ToString();
        this.Title = data.title.ToString();
        this.ImgUrl = data.image.ToString();
    }
}
