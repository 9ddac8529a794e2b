/*
 * Wraps a record using only its id, name as Title and channel_logo as ImgUrl. Every other property
 * stays null because this constructor never sets it.
 */
using System.Collections.Generic;

public class ThreeDModel : BaseModel
{
    public string Id { get; private set; }

    public string Title { get; private set; }

    public string Desc { get; private set; }

    public string ImgUrl { get; private set; }

    public string Director { get; private set; }

    public string Actors { get; private set; }

    public string VideoId { get; private set; }

    public string VideoName { get; private set; }

    public List<string> Tags { get; private set; }

    public ThreeDModel(InfoModel data)
    {
        Id = data.id.ToString();
        Title = data.name.ToString();
        ImgUrl = data.channel_logo.ToString();

    }
}
