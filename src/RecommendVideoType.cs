///今日推荐 视频类型
public enum RecommendVideoType
{
    /// <summary>
    /// Leading underscores let names starting with digits be valid identifiers.
    /// </summary>
    _vr,
    _3d,
    _3dvr,
    _interaction,
    _2d
}
