/*
 * Writes the clicked object's label, or its name if it has no Text child, into textSelected, and
 * pushes synthetic key presses into input fields: "b" on a click to each focused field, and "l" on
 * the A key to the selected one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonListener : MonoBehaviour {

	public Text textSelected;

	public void MyClick (GameObject obj) {
		Text label = obj.GetComponentInChildren<Text>();  
		textSelected.text = "You selected " + (label != null ? label.text : obj.name);
		InputField[] fields = FindObjectsOfType<InputField>();
		foreach (InputField field in fields)
		{
			if (field.isFocused)
			{
				field.ActivateInputField();
				field.Select();
				field.MoveTextEnd(false);
				field.ProcessEvent(Event.KeyboardEvent("b"));
			}
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.A))
		{
			GameObject selected = EventSystem.current.currentSelectedGameObject;

			if (selected != null)
			{
				InputField inputField = selected.GetComponent<InputField>();
				if (inputField != null)
				{
					inputField.ProcessEvent(Event.KeyboardEvent("l"));
				}
			}
		}
	}
}
