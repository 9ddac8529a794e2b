/*
 * Builds and drives a UI hierarchy on the singleton's own GameObject. It has a screen-space
 * overlay canvas with three sorted sub-canvases, a world-space canvas, and two 3D sub-canvases
 * parented directly under Root. Awake builds the hierarchy, and Start then fetches the VR module
 * and head transform that every LateUpdate needs. Each LateUpdate turns Fixed3DRoot and
 * Follow3DRoot to the head's yaw and pitch. When LockYaw is set, it also casts a gaze ray that
 * clicks the unlock button after two seconds of dwell. SetRoot places pages into this hierarchy,
 * and ActiveEventSystem creates the EventSystem on first demand.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CurvedUI;

namespace Galrinex.VrPlayer.Internal
{
    /// <summary>
    /// 管理界面根节点，创建并获取界面跟节点
    /// </summary>
    public class UIRoot : Singleton<UIRoot>
    {

        #region member

        /// <summary>
        /// Called from TriggerButton, so only while LockYaw is on: true on every frame the gaze
        /// pointer is shown, and false once per 15 seconds it stays hidden.
        /// </summary>
        public Action<bool> OnShowGaze;

        #endregion

        #region interface

        /// <summary>
        /// Created on first access to Instance, on a GameObject named "UIRoot"; it belongs to the
        /// scene, so after a scene load the next access builds a new hierarchy.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            InitRoot();
        }

        public Transform Root { get; private set; }
        public Transform Root2D { get; private set; }
        public Transform Root3D { get; private set; }
        public Transform FixedRoot { get; private set; }
        public Transform NormalRoot { get; private set; }
        public Transform PopupRoot { get; private set; }
        public Transform Fixed3DRoot { get; private set; }
        public Transform Follow3DRoot { get; private set; }

        /// <summary>
        /// Read only while the hierarchy is built in Awake, so it must be set before the first
        /// instance exists to get the curved world canvas.
        /// </summary>
        public static bool IsCurvedUI { get; set; }
        /// <summary>
        /// Bounds how far, in degrees either way, Follow3DRoot may stay behind the head's yaw; at
        /// its default of 0 it turns with the head.
        /// </summary>
        public static float MaxYaw { get; set; }
        /// <summary>
        /// Switches head tracking from headObj to the VR module's head pose, keeps Follow3DRoot at
        /// zero yaw, and runs the gaze trigger each LateUpdate.
        /// </summary>
        public static bool LockYaw { get; set; }
        
        void Start()
        {
            // Runs after Awake has built the roots; LateUpdate relies on vrModule and headObj
            // being set here.
            vrModule = BaseVRModule.SetupVRModule();
            headObj = vrModule.HeadObj;
        }
        void LateUpdate()
        {
            UpdateRoot();
            // Without LockYaw the gaze pointer is forced on every frame; with it, TriggerButton
            // decides its visibility.
            if (LockYaw)
            {
                TriggerButton();
            }
            else
            {
                vrModule.GazeObj.ActiveObj(true);
            }
        }
        void OnDestroy()
        {
            UIManager.Clear();
        }
        void UpdateRoot()
        {
            if (LockYaw)
            {
                direction = vrModule.GetHeadPose().orientation * Vector3.forward;
            }
            else
            {
                direction = headObj.forward;
            }
            // Yaw is the heading around the vertical in [0, 360): forward (1, 0, 0) gives atan2(1,
            // 0) = 90, and (-1, 0, 0) gives -90 + 360 = 270.
            float yaw = (360f + Mathf.Rad2Deg * Mathf.Atan2(direction.x, direction.z)) % 360f;
            // Treats direction as a unit vector; y = 0.5 gives 30 degrees.
            float pitch = Mathf.Rad2Deg * Mathf.Asin(direction.y);

            // DeltaAngle returns previousYaw minus yaw wrapped to [-180, 180], so turning from 10
            // to 350 gives +20, not -340; on the first frame previousYaw is still 0.
            float deltaYaw = Mathf.DeltaAngle(yaw, this.previousYaw);

            this.previousYaw = yaw;

            Quaternion cylindricalRotation = Quaternion.AngleAxis(yaw, Vector3.up);
            // Adding the opposite of each head turn holds Follow3DRoot at its old heading until
            // currentYaw reaches ±MaxYaw, after which it turns with the head.
            currentYaw = Mathf.Clamp(currentYaw + deltaYaw, -MaxYaw, MaxYaw);

            if (LockYaw)
            {
                // Under LockYaw Follow3DRoot tracks the head pose position and tilts with pitch
                // only.
                Follow3DRoot.position = vrModule.GetHeadPose().position;
                Follow3DRoot.localRotation = Quaternion.AngleAxis(-pitch, Vector3.right);
            }
            else
            {
                Follow3DRoot.position = headObj.position;
                Follow3DRoot.localRotation = cylindricalRotation * Quaternion.AngleAxis(this.currentYaw, Vector3.up);
            }
            // Fixed3DRoot always sits at headObj's position with the full yaw and pitch, whatever
            // LockYaw is.
            Fixed3DRoot.position = headObj.position;
            Fixed3DRoot.localRotation = cylindricalRotation * Quaternion.AngleAxis(-pitch, Vector3.right);
        }

        #region trigger

        void TriggerButton()
        {
            // The ray runs from the head pose through the gaze object's position; Physics.Raycast
            // hits only colliders.
            Vector3 rayDirection = vrModule.GazeObj.position - vrModule.GetHeadPose().position;
            Ray centerOfVision = new Ray(vrModule.GetHeadPose().position, rayDirection);
            RaycastHit hit;
            if (Physics.Raycast(centerOfVision, out hit))
            {
                // A hit on an object whose name ends in "Screen" hides the gaze pointer; other
                // hits show it.
                isShowGaze = !hit.transform.name.EndsWith("Screen");

                if (hit.transform.name.Equals("BtnUnlockView"))
                {
                    if (null == btnUnlockView)
                    {
                        // Cached on first hit, then used to swap between the pressed and
                        // highlighted sprites.
                        btnUnlockView = hit.transform.GetComponent<Button>();
                    }
                    PointerEventData eventData = new PointerEventData(EventSystem.current);
                    btnUnlockView.image.sprite = btnUnlockView.spriteState.pressedSprite;
                    // Dwell builds only while consecutive frames keep hitting BtnUnlockView; any
                    // other hit or a miss resets it.
                    clickTime += Time.deltaTime;
                    if (clickTime >= 2f)
                    {
                        // After two seconds the click is sent, the dwell restarts, and the pointer
                        // is hidden for this frame.
                        hit.transform.GetComponent<Button>().OnPointerClick(eventData);
                        clickTime = 0f;
                        isShowGaze = false;
                    }
                }
                else
                {
                    clickTime = 0f;
                    if (null != btnUnlockView)
                    {
                        btnUnlockView.image.sprite = btnUnlockView.spriteState.highlightedSprite;
                    }
                }
            }
            else
            {
                clickTime = 0f;
                isShowGaze = true;
                if (null != btnUnlockView)
                {
                    btnUnlockView.image.sprite = btnUnlockView.spriteState.highlightedSprite;
                }
            }

            if (null != OnShowGaze)
            {
                if (!isShowGaze)
                {
                    // Hidden time counts only while a listener exists and restarts after each
                    // firing.
                    this.gazeTime += Time.deltaTime;
                    if (this.gazeTime > 15.0f)
                    {
                        OnShowGaze(false);
                        this.gazeTime = 0.0f;
                    }
                }
                else
                {
                    this.gazeTime = 0.0f;
                    OnShowGaze(true);
                }
            }

            vrModule.GazeObj.ActiveObj(isShowGaze);
            // Dwell progress as a 0..1 fraction: one second on the button gives 0.5.
            GazeInputModule1.gazeFraction = Mathf.Clamp01(clickTime / 2f);
        }

        #endregion

        #endregion

        /// <summary>
        /// Parents a page under the root of its type: 2D pages under NormalRoot, world pages under
        /// WorldRoot, pages that follow the head's yaw under Follow3DRoot and pages that trace the
        /// head under Fixed3DRoot. The page keeps its local layout.
        /// </summary>
        public void SetRoot(Transform page, UIType type)
        {
            Transform parent;
            switch (type)
            {
                case UIType.Root2D:
                    parent = NormalRoot;
                    break;
                case UIType.Follow3D:
                    parent = Follow3DRoot;
                    break;
                case UIType.Trace3D:
                case UIType.Fixed3D:
                    parent = Fixed3DRoot;
                    break;
                default:
                    // Any other UIType value goes to the world-space canvas, which UpdateRoot
                    // never moves.
                    parent = Root3D;
                    break;
            }
            page.SetParent(parent, false);
        }

        #region implement

        static void InitRoot()
        {
            CreateRoot();
        }

        static void CreateRoot()
        {
            GameObject rootObj = instance.gameObject;
            rootObj.layer = LayerMask.NameToLayer("UI");
            // Every root property is assigned onto this component.
            rootObj.transform.localScale = Vector3.one;
            // Must be set before the child builders run, since both parent their canvases under
            // instance.Root.
            instance.Root = rootObj.transform;
            CreateRoot2D();
            CreateRoot3D();
        }

        static void CreateRoot2D() {
            GameObject obj = new GameObject("Root2D");
            obj.transform.SetParent(instance.Root);
            obj.AddComponent<RectTransform>();
            instance.Root2D = obj.transform;

            Canvas canvas = obj.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.pixelPerfect = true;
            CanvasScaler canvasScaler = obj.AddComponent<CanvasScaler>();
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScaler.referenceResolution = AppConst.defaultResolution;
            // Expand grows the canvas past the reference resolution on one axis, so the whole
            // reference area always fits the screen.
            canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

            // Runs after Root2D is assigned, because CreateSubCanvasForRoot parents under
            // instance.Root2D.
            CreateSubRoots();
        }

        static void CreateRoot3D()
        {
            GameObject obj = new GameObject("WorldRoot");
            obj.transform.SetParent(instance.Root);
            // Scale and size give 2.5 × 0.0018 = 0.0045 world units per reference pixel, so a
            // 1000-pixel reference width spans 4.5 units.
            obj.transform.localScale = new Vector3(0.0018f, 0.0018f, 0.0018f);
            RectTransform rt = obj.AddComponent<RectTransform>();
            rt.sizeDelta = AppConst.defaultResolution * 2.5f;
            instance.Root3D = obj.transform;
            Canvas canvas = obj.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            CanvasScaler canvasScaler = obj.AddComponent<CanvasScaler>();
            GraphicRaycaster graphicRaycaster = obj.AddComponent<GraphicRaycaster>();

            if (UIRoot.IsCurvedUI)
            {
                CurvedUISettings curvedUI = obj.AddComponent<CurvedUISettings>();
                curvedUI.Shape = CurvedUISettings.CurvedUIShape.CYLINDER;
                curvedUI.Angle = 90;
            }

            // These sub-roots are parented to Root, not WorldRoot, so they do not get its 0.0018
            // scale.
            CreateSub3DRoots();
        }

        static void CreateSubRoots()
        {
            // Sort orders stack the 2D layers: NormalRoot (0) below FixedRoot (250) below
            // PopupRoot (500).
            GameObject obj = CreateSubCanvasForRoot("FixedRoot", 250);
            instance.FixedRoot = obj.transform;

            obj = CreateSubCanvasForRoot("NormalRoot", 0);
            instance.NormalRoot = obj.transform;

            obj = CreateSubCanvasForRoot("PopupRoot", 500);
            instance.PopupRoot = obj.transform;
        }

        static void CreateSub3DRoots()
        {
            GameObject obj = CreateSubCanvasFor3DRoot("Fixed3DRoot", 500);
            instance.Fixed3DRoot = obj.transform;

            obj = CreateSubCanvasFor3DRoot("Follow3DRoot", 250);
            instance.Follow3DRoot = obj.transform;
        }

        static GameObject CreateSubCanvasForRoot(string rootName, int sort)
        {
            Transform rootTrans = instance.Root2D;
            GameObject obj = new GameObject(rootName);
            obj.transform.SetParent(rootTrans);
            obj.layer = LayerMask.NameToLayer("UI");
            Canvas canvas = obj.AddComponent<Canvas>();
            RectTransform rt = obj.GetComponent<RectTransform>();
            // Zero inset and size on the left and top edges, then anchors spread to 0..1, leave
            // zero offsets so the rect fills its parent.
            rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
            rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            canvas.overrideSorting = true;
            canvas.sortingOrder = sort;

            obj.AddComponent<GraphicRaycaster>();

            return obj;
        }

        static GameObject CreateSubCanvasFor3DRoot(string rootName, int sort)
        {
            Transform rootTrans = instance.Root;
            GameObject obj = new GameObject(rootName);
            obj.transform.SetParent(rootTrans);
            obj.layer = LayerMask.NameToLayer("UI");
            Canvas canvas = obj.AddComponent<Canvas>();
            RectTransform rt = obj.GetComponent<RectTransform>();
            rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
            rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            canvas.overrideSorting = true;
            canvas.sortingOrder = sort;

            obj.AddComponent<GraphicRaycaster>();

            return obj;
        }

        /// <summary>
        /// Static, so one EventSystem object is shared by every UIRoot until that object is
        /// destroyed.
        /// </summary>
        static GameObject eventSystemObj;
        BaseVRModule vrModule;
        Transform headObj;
        Vector3 direction;
        /// <summary>
        /// Extra yaw in degrees, kept within ±MaxYaw, that Follow3DRoot adds to the head's yaw.
        /// </summary>
        float currentYaw;
        /// <summary>
        /// Head yaw from the previous LateUpdate, used to get this frame's turn.
        /// </summary>
        float previousYaw;
        RaycastHit tempHit;

        /// <summary>
        /// Seconds of continuous gaze on BtnUnlockView; two seconds triggers its click.
        /// </summary>
        float clickTime;
        bool isShowGaze;
        /// <summary>
        /// Seconds the gaze pointer has stayed hidden, counted only while OnShowGaze has a
        /// listener.
        /// </summary>
        float gazeTime;
        Button btnUnlockView;

        static void SetupEventSystem()
        {
            eventSystemObj = new GameObject("EventSystem");
            eventSystemObj.layer = LayerMask.NameToLayer("UI");
            eventSystemObj.transform.SetParent(instance.Root);
            eventSystemObj.AddComponent<EventSystem>();

            // Desktop builds and the editor get StandaloneInputModule; mobile devices get
            // TouchInputModule.
            if (!Application.isMobilePlatform || Application.isEditor)
            {
                eventSystemObj.AddComponent<StandaloneInputModule>();
            }
            else
            {
                eventSystemObj.AddComponent<TouchInputModule>();
            }
        }

        #region event

        public static void ActiveEventSystem(bool active)
        {
            // Created only on the first call asking for it active; later calls toggle that same
            // object.
            if (null == eventSystemObj && active)
            {
                SetupEventSystem();
            }
            eventSystemObj.ActiveObj(active);
        }
        #endregion


        #endregion
    }



}
