/*
 * Hidden panel that, once given text, shows itself and writes that text to the file named in its
 * input field when its button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Events;


public class SaveFileUI : MonoBehaviour
{
    private InputField pathField;
    private Button saveButton;

    private string fileContent;

    private void Awake()
    {
        pathField = GetComponentInChildren<InputField>();
        saveButton = GetComponentInChildren<Button>();
        gameObject.SetActive(false);
    }

    private void SaveFile()
    {
        // The typed path is relative to Application.dataPath, e.g. "rooms/a.json"; WriteAllText
        // overwrites an existing file.
        string file_path = Application.dataPath + "/" + pathField.text;
        Debug.Log("Saving file: " + file_path);
        File.WriteAllText(file_path, fileContent);

        saveButton.onClick = null;
        gameObject.SetActive(false);
    }

    public void SaveFile(string content)
    {
        gameObject.SetActive(true);

        fileContent = content;

        // Replacing onClick keeps repeated calls from stacking save handlers.
        Button.ButtonClickedEvent on_click = new Button.ButtonClickedEvent();
        on_click.AddListener(SaveFile);
        saveButton.onClick = on_click;
    }
}
