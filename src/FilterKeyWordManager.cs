/// <summary>
/// 敏感词过滤算法
/// </summary>
using UnityEngine;

public class FilterKeyWordManager : Singleton<FilterKeyWordManager>
{

    protected override void Awake()
    {
        TextAsset textAsset = Utils.Load<TextAsset>("SensitiveWord");
        // The asset holds words separated by '|', so "ab|cd" reaches FilterKeyWords.Init as the
        // two words "ab" and "cd".
        FilterKeyWords.Init(textAsset.text.Split('|'));
    }

    public string Filter(string word)
    {
        return FilterKeyWords.Replace(word);
    }
}
