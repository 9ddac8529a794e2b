/*
 * Builds one display record from either an InfoModel or a LatestInfoModel. In each constructor,
 * isMedia picks the shape. True reads a catalog record: name, desc, type, posters, the first video
 * and tags. False reads a locally stored record, using videoName, description and imagePath, with
 * the id reused as VideoId. Only the InfoModel constructor copies ad, and only the LatestInfoModel
 * one can set Img3dUrl.
 */
using System;
using System.Collections.Generic;
using Galrinex.VrPlayer.Model;

public class LatestModel : BaseModel
{
    public Advertisement ad;

    public LatestModel(InfoModel data, bool isMedia)
    {
        if (isMedia)
        {
            Id = data.id.ToString();
            Title = data.name.ToString();
            Desc = data.desc.ToString();
            Type = data.type.ToString();
            Time = data.video_time.ToString();
            Number = data.numbers.ToString();

            string[] post_url = data.post_url;
            // Takes the second poster when there are two or more, else the first. Example: three
            // posters give post_url[1]. An empty array throws IndexOutOfRangeException.
            ImgUrl = post_url.Length < 2 ? post_url[0].ToString() : post_url[1].ToString();

            Director = data.description.ToString();

            Video[] videos = data.videos;
            // Only the first video is used; a null or empty videos array throws.
            VideoId = videos[0].id.ToString();
            VideoName = videos[0].name.ToString();

            Tag[] tags = data.tags;
            // With no tags, Tags stays null; otherwise each tag's title is copied in order.
            if (tags!=null)
            {
                Tags = new List<string>();
                for (int i = 0; i < tags.Length; i++)
                {
                    Tags.Add(tags[i].title.ToString());
                }
            }
            ad = data.ad;
        }
        else
        {
            Id = data.id.ToString();
            Title = data.videoName.ToString();
            Desc = data.description.ToString();
            ImgUrl = data.imagePath.ToString();

            VideoId = data.id.ToString();
            // Director repeats the description, the same value as Desc.
            Director = data.description.ToString();

            VideoName = data.videoName.ToString();
            ad = data.ad;
        }
    }
    public LatestModel(LatestInfoModel data, bool isMedia)
    {
        if (isMedia)
        {
            Id = data.id.ToString();
            Title = data.name.ToString();
            Desc = data.desc.ToString();
            Type = data.type.ToString();

            // For type "3d" (exact, case-sensitive), the vertical poster becomes ImgUrl and the
            // post_url pick goes to Img3dUrl. Other types leave Img3dUrl null.
            if (Type.Equals("3d"))
            {
                ImgUrl = data.vertical_post.ToString();
                string[] post_url = data.post_url;
                Img3dUrl = post_url.Length < 2 ? post_url[0].ToString() : post_url[1].ToString();
            }
            else
            {
                string[] post_url = data.post_url;
                ImgUrl = post_url.Length < 2 ? post_url[0].ToString() : post_url[1].ToString();
            }

            Director = data.description.ToString();

            Video[] videos = data.videos;
            VideoId = videos[0].id.ToString();
            VideoName = videos[0].name.ToString();

            Tag[] tags = data.tags;
            if (tags != null)
            {
                Tags = new List<string>();
                for (int i = 0; i < tags.Length; i++)
                {
                    Tags.Add(tags[i].title.ToString());
                }
            }
        }
        else
        {
            Id = data.id.ToString();
            Title = data.videoName.ToString();
            Desc = data.description.ToString();
            ImgUrl = data.imagePath.ToString();

            VideoId = data.id.ToString();
            Director = data.description.ToString();

            VideoName = data.videoName.ToString();
        }
    }


    public string Id { get; private set; }

    public string Title { get; private set; }

    public string Desc { get; private set; }

    public string ImgUrl { get; private set; }

    public string Director { get; private set; }

    /// <summary>
    /// Never assigned in this class. Time and Number are set only by the first constructor's `isMedia`
    /// branch.
    /// </summary>
    public string Actors { get; private set; }

    public string Time { get; private set; }

    public string Number { get; private set; }

    public string VideoId { get; private set; }

    public string VideoName { get; private set; }

    public string Type { get; private set; }

    public string Img3dUrl { get; private set; }

    public List<string> Tags { get; private set; }
}
