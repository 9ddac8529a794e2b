using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chat bullets over the screen: each message is a Text child that crosses the displayer in
/// ScrollTime seconds and is destroyed once it has left it. Bullets take the rows in turn so that
/// messages arriving together do not cover each other.
/// </summary>
public class BulletScreenDisplayer : MonoBehaviour
{
    private const float ScrollTime = 8f;
    private const int RowCount = 5;

    /// <summary>
    /// While false, messages are not shown.
    /// </summary>
    public bool enable;

    private Rect area;
    private int nextRow;

    public void Init()
    {
        area = ((RectTransform)transform).rect;
    }

    public void AddBulletToScreen(string msg, ScrollDirection direction)
    {
        if (!enable)
        {
            return;
        }
        Text bullet = new GameObject("Bullet").AddComponent<Text>();
        bullet.transform.SetParent(transform, false);
        bullet.text = msg;
        // About one font size a character; the bullet starts just outside one side of the area and
        // ends just outside the other.
        float width = msg.Length * bullet.fontSize;
        bullet.rectTransform.sizeDelta = new Vector2(width, bullet.fontSize);
        float edge = (area.width + width) / 2f;
        float from = direction == ScrollDirection.RightToLeft ? edge : -edge;
        float y = area.y + area.height - (nextRow + 0.5f) * area.height / RowCount;
        nextRow = (nextRow + 1) % RowCount;
        bullet.transform.localPosition = new Vector3(from, y, 0f);
        bullet.transform.DOLocalMoveX(-from, ScrollTime).SetEase(Ease.Linear).OnComplete(() => Destroy(bullet.gameObject));
    }
}
