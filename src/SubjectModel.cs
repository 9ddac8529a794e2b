/*
 * Wraps a record for display, copying id, title, subtitle and image; a null in any of these fields
 * throws from ToString.
 */
using UnityEngine;

public class SubjectModel : BaseModel
{
    public string Id { get; private set; }

    public string Title { get; private set; }

    public string SubTitle { get; private set; }

    public string ImgUrl { get; private set; }


    public SubjectModel(InfoModel data)
    {
        Id = data.id.ToString();
        Title = data.title.ToString();
        SubTitle = data.sub_title.ToString();
        ImgUrl = data.image.ToString();
    }
}
