// Stand-in for UnityEngine.UI: the widgets' state and events as Unity's UI keeps them (Toggle groups,
// Slider and Dropdown values firing only on change, InputField end of edit). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public int depth { get { return transform.GetSiblingIndex(); } }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }

        public Image image
        {
            get { return gameObject.GetComponent<Image>(); }
        }

        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            // Unity reads every CanvasGroup on an object and stops climbing at one with
            // ignoreParentGroups; here only the first group per object counts, all the way up to
            // the root.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.gameObject.GetComponents<CanvasGroup>().FirstOrDefault();
                if (g != null && !g.interactable) return false;
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Unity's pointer down selects the object and shows its pressed look; here both pointer
        /// handlers do nothing.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            OnPointerClick(null);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup explicitGroup;
        bool on;

        /// <summary>Set in the prefab; a toggle made from a placeholder belongs to its parent's ToggleGroup, if that has one.</summary>
        public ToggleGroup group
        {
            get
            {
                if (explicitGroup != null || !gameObject.isPlaceholder || transform.parent == null) return explicitGroup;
                return transform.parent.gameObject.GetComponents<ToggleGroup>().FirstOrDefault();
            }
            set { explicitGroup = value; }
        }

        public bool isOn
        {
            get { return on; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        /// <summary>Unity's rule: in a group that may not be switched off, the last toggle on stays on.</summary>
        void Set(bool value, bool sendCallback)
        {
            if (on == value) return;
            on = value;
            ToggleGroup g = group;
            if (g != null && g.isActiveAndEnabled && IsActive())
            {
                if (on || (!g.AnyTogglesOn() && !g.allowSwitchOff))
                {
                    on = true;
                    g.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(on);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        IEnumerable<Toggle> Toggles()
        {
            return EngineLoop.AllObjects().SelectMany(o => o.GetComponents<Toggle>()).Where(t => t.group == this);
        }

        public bool AnyTogglesOn()
        {
            return Toggles().Any(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return Toggles().Where(t => t.isOn);
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            NotifyToggleOn(toggle, true);
        }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            // Unity throws ArgumentException for a toggle that is not in the group; this stub does
            // not check.
            foreach (Toggle t in Toggles().ToArray())
            {
                if (t == toggle || !t.isOn) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        public void SetAllTogglesOff()
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in Toggles().ToArray()) t.isOn = false;
            allowSwitchOff = old;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Unity re-clamps value when minValue, maxValue or wholeNumbers change; here they are
        /// plain properties, and value keeps its old number.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.RoundToInt(v);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get { return maxValue == minValue ? 0 : (current - minValue) / (maxValue - minValue); }
            set { this.value = minValue + value * (maxValue - minValue); }
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class DropdownEvent : UnityEvent<int> { }

        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
            public Sprite image { get; set; }
        }

        List<OptionData> optionList = new List<OptionData>();
        int current;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options
        {
            get { return optionList; }
            set { optionList = value; RefreshShownValue(); }
        }

        public Text captionText
        {
            get { return transform.Find("Label") != null ? transform.Find("Label").GetComponent<Text>() : null; }
        }

        public int value
        {
            get { return current; }
            set
            {
                // Unity compares the requested index before clamping and ignores sets while there
                // are no options; here 9 with three options, on index 2, fires nothing, and with
                // no options the index may drop to 0 and fire.
                int v = optionList.Count == 0 ? 0 : Mathf.Clamp(value, 0, optionList.Count - 1);
                if (v == current) return;
                current = v;
                RefreshShownValue();
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions()
        {
            optionList.Clear();
            current = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            optionList.AddRange(texts.Select(t => new OptionData(t)));
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> items)
        {
            optionList.AddRange(items);
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            Text caption = captionText;
            if (caption != null) caption.text = current < optionList.Count ? optionList[current].text : string.Empty;
        }

        /// <summary>
        /// Unity opens the option list on a click; this stub does nothing.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }

    public class InputField : Selectable, ISubmitHandler
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        string content = string.Empty;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public bool isFocused { get; private set; }

        public string text
        {
            get { return content; }
            set
            {
                string v = value ?? string.Empty;
                if (v == content) return;
                content = v;
                Text shown = textComponent;
                if (shown != null) shown.text = v;
                onValueChanged.Invoke(v);
            }
        }

        public Text textComponent
        {
            get { return transform.Find("Text") != null ? transform.Find("Text").GetComponent<Text>() : null; }
        }

        public void ActivateInputField()
        {
            // Unity focuses only on the next update, and only when the field is active,
            // interactable and has a text component; here isFocused is set at once with no checks.
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(content);
        }

        public void MoveTextEnd(bool shift)
        {
        }

        public void ProcessEvent(Event e)
        {
            // Unity also handles arrows, delete, paste, enter and more; here only Backspace and
            // any non-null character change the text.
            if (e.keyCode == KeyCode.Backspace)
            {
                if (content.Length > 0) text = content.Substring(0, content.Length - 1);
            }
            else if (e.character != '\0')
            {
                text = content + e.character;
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            // Unity's submit only starts focusing an unfocused field; here it also ends editing at
            // once, so onEndEdit fires with the current text.
            ActivateInputField();
            DeactivateInputField();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public ScaleMode uiScaleMode { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    public class GraphicRaycaster : BaseRaycaster { }
}
