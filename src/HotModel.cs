/*
 * Builds a display record from an InfoModel in one of two shapes. With is3d, only id, image and
 * title are read. Otherwise it also reads media_id, the nested media record's text fields and the
 * first video's id. A null media, null videos or empty videos throws.
 */
using System.Collections.Generic;

public class HotModel : BaseModel
{
    public string Id { get; private set; }

    public string MediaId { get; private set; }

    public string ImgUrl { get; private set; }

    public string Title { get; private set; }

    public string Desc { get; private set; }

    public string VideoId { get; private set; }
    
    public string Director { get; private set; }
    
    public string Actors { get; private set; }

    public List<string> Tags { get; private set; }

    public HotModel(InfoModel data,bool is3d)
    {
        if (is3d)
        {
            Id = data.id.ToString();
            ImgUrl = data.image.ToString();
            Title = data.title.ToString();
        }
        else
        {
            Id = data.id.ToString();
            MediaId = data.media_id.ToString();
            ImgUrl = data.image.ToString();
            Title = data.title.ToString();

            Desc = data.media.desc.ToString();
            Director = data.media.description.ToString();
            Actors = data.media.actors.ToString();
            VideoId = data.media.videos[0].id.ToString();
            // Tags starts empty and nothing adds to it; with is3d it stays null.
            Tags = new List<string>();
        }
    }
      
}
