using UnityEngine;

namespace Galrinex.VrPlayer.Internal
{
    /// <summary>
    /// Where a page is placed: Root2D on the screen, Root3D in the world (WorldRoot), Follow3D
    /// following the head's yaw, Trace3D tracing the head, Fixed3D as Trace3D.
    /// </summary>
    public enum UIType
    {
        Root2D,
        Root3D,
        Follow3D,
        Trace3D,
        Fixed3D
    }

    /// <summary>
    /// DoNothing pages sit beside the others; HideOther pages hide the pages below them in the
    /// page stack until they close; NeedBack pages go on the stack over the others without hiding
    /// them.
    /// </summary>
    public enum UIMode
    {
        DoNothing,
        HideOther,
        NeedBack
    }

    public enum UICollider
    {
        None,
        Normal,
        WithBg
    }

    /// <summary>
    /// A page is a prefab under UIRoot plus this controller. UIManager creates one per type, calls
    /// Awake once with the new object, then Refresh each time the page is shown and Hide when it
    /// closes.
    /// </summary>
    public abstract class UIPage
    {
        public string uiPath = string.Empty;
        public UIType type;
        public UIMode mode;
        public UICollider collider;
        public GameObject gameObject;
        public Transform transform;
        protected object data;

        /// <summary>
        /// Loads a page's prefab by its uiPath when set (TTUIBind sets Resources.Load); otherwise
        /// Show loads it itself.
        /// </summary>
        public static System.Func<string, Object> delegateSyncLoadUI;

        public UIPage(UIType type, UIMode mode) : this(type, mode, UICollider.None)
        {
        }

        public UIPage(UIType type, UIMode mode, UICollider col)
        {
            this.type = type;
            this.mode = mode;
            this.collider = col;
        }

        public virtual void Awake(GameObject go)
        {
        }

        public virtual void Refresh()
        {
        }

        public virtual void Hide()
        {
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
        }

        public bool isActive()
        {
            return gameObject != null && gameObject.activeSelf;
        }

        /// <summary>
        /// Builds the page's object on first show (or after a scene load destroyed it), keeps new
        /// data, then activates it and refreshes it. A page already shown is refreshed again only
        /// when new data comes with it.
        /// </summary>
        internal void Show(object pageData)
        {
            if (isActive() && pageData == null)
            {
                return;
            }
            if (gameObject == null)
            {
                GameObject prefab = delegateSyncLoadUI != null ? delegateSyncLoadUI(uiPath) as GameObject : Resources.Load<GameObject>(uiPath);
                GameObject go = Object.Instantiate(prefab);
                UIRoot.Instance.SetRoot(go.transform, type);
                gameObject = go;
                transform = go.transform;
                Awake(go);
            }
            if (pageData != null)
            {
                data = pageData;
            }
            gameObject.SetActive(true);
            Refresh();
        }
    }
}
