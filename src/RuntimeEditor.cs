/*
 * Hosts the runtime level editor: it owns a set of EditorView panels, shows one at a time, and
 * wires a menu bar for file I/O, view switching, game type and tileset. Start keeps the UI alive
 * across scene loads and loads the "Editor" scene, and OnSceneLoaded then hands that scene's Grid
 * to the active view. F5 passes the active view's level and room to play and loads "Game". Escape
 * either returns to the editor or steps back through a stack of earlier views. The chosen view
 * index is persisted in an EditorState file.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.IO;
using InControl;
using Utility.JSON;
using Utility.Audio;
using Utility.Persistence;
using UI.Dialog;

[RequireComponent(typeof(UIMenuBar))]
public class RuntimeEditor : MonoBehaviour
{
    public RectTransform viewPort;
    public RectTransform SceneView;
    public EditorView[] viewTable;
    public Tileset[] tilesetTable;
    public FileDialog fileDialog;
    /// <summary>
    /// Set by the F5 handler from the active view just before the "Game" scene loads.
    /// </summary>
    public Level Level { get; private set; }
    public Room Room { get; private set; }

    /// <summary>
    /// Read by LoadState and written by SaveState from OnDestroy; it holds the view index chosen at
    /// startup or from the View menu.
    /// </summary>
    private EditorState state;
    private EditorView activeView;
    private Grid grid;
    /// <summary>
    /// History of the views left through ChangeView; Escape pops it to go back.
    /// </summary>
    private Stack<EditorViewState> viewStateTable;
    
    void Start()
    {
        Canvas canvas = FindObjectOfType<Canvas>();
        EventSystem eventSystem = FindObjectOfType<EventSystem>();
        // The canvas and event system survive the scene loads below, so the editor UI persists
        // between the "Editor" and "Game" scenes.
        DontDestroyOnLoad(canvas);
        DontDestroyOnLoad(eventSystem.gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;

        LevelManager.Instance.Editor = this;
        InitializeMenu();
        AudioManager.Instance.Initialize();
        PersistenceManager.Initialize();

        // Each view restores its own saved state and starts hidden; LoadState then shows one of
        // them.
        for (int i = 0; i < viewTable.Length; i++)
        {
            viewTable[i].LoadState();
            viewTable[i].gameObject.SetActive(false);
        }
        // The view activated here gets no grid yet, since grid is still null; it receives one in
        // OnSceneLoaded once the "Editor" scene has loaded.
        LoadState();
        SceneManager.LoadScene("Editor");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            // Set game manager to play with the given level
            LevelManager.Instance.IsRuntime = true;
            LevelManager.Instance.Tileset = RuntimeEditorManager.Instance.Tileset;
            LevelManager.Instance.Reset();
            Level = activeView.GetLevelInstance();
            Room = activeView.GetRoomInstance();

            // A view may supply no room, in which case no room is initialized with the tileset.
            if (Room != null)
            {
                Room.Initialize(RuntimeEditorManager.Instance.Tileset);
            }

            // Load game scene
            viewPort.gameObject.SetActive(false);
            SceneManager.LoadScene("Game");
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (viewPort.gameObject.activeSelf)
            {
                // Popping an empty stack would throw, so Escape with no history does nothing.
                if (viewStateTable != null && viewStateTable.Count > 0)
                {
                    PopViewState();
                }
            }
            else
            {
                LevelManager.Instance.IsRuntime = false;
                // Reset event system to an editor friendly state
                Destroy(EventSystem.current.GetComponent<InControlUIInputModule>());
                Destroy(EventSystem.current.GetComponent<InControlInputModule>());
                EventSystem.current.gameObject.AddComponent<StandaloneInputModule>();
                // Load editor scene
                SceneManager.LoadScene("Editor");
            }
        }
    }
    
    void OnDestroy()
    {
        // Editor settings and every view's state are written as the editor is destroyed.
        // Unsubscribing stops the static sceneLoaded event from calling into a destroyed object.
        SaveState();
        foreach (EditorView view in viewTable)
        {
            view.SaveState();
        }
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode load_scene_mode)
    {
        if (scene.name == "Editor")
        {
            // A game left paused is unpaused on return to the editor.
            if (PauseManager.IsPaused)
            {
                PauseManager.TogglePause();
            }
            grid = FindObjectOfType<Grid>();
            viewPort.gameObject.SetActive(true);
            // Both a view and a grid are needed; ActivateView covers the reverse order, when the
            // grid already exists.
            if (activeView != null && grid != null)
            {
                activeView.Activate(grid);
            }
        }
    }

    private void LoadState()
    {
        string path = Application.persistentDataPath + "/editor.settings";
        Debug.Log(path);

        if (File.Exists(path))
        {
            JSONReader reader = new JSONReader();
            state = reader.Deserialize<EditorState>(File.ReadAllText(path));
            // When the key is missing, GetValue returns 0, so the first view is chosen.
            ActivateView(state.GetValue<int>("active_view"));
        }
        else
        {
            state = new EditorState();
            ActivateView(0);
        }
    }
    private void SaveState()
    {
        JSONWriter writer = new JSONWriter(true);
        string path = Application.persistentDataPath + "/editor.settings";
        writer.Serialize(state);

        File.WriteAllText(path, writer.Text);
    }
    
    private void InitializeMenu()
    {
        UIMenuBar menu_bar = GetComponentInChildren<UIMenuBar>();
        menu_bar.AddMenuItem("File", "Open", OpenFile);
        menu_bar.AddMenuItem("File", "Save", SaveFile);
        menu_bar.AddMenuItem("File", "Save As...", SaveFileAs);

        for (int i = 0; i < viewTable.Length; i++)
        {
            EditorView view = viewTable[i];
            // Copying the counter lets each lambda capture its own index; capturing i directly
            // would give every item the value viewTable.Length after the loop ends.
            int index = i;
            menu_bar.AddMenuItem("View", view.name, () => ActivateView(index));
        }

        menu_bar.AddMenuItem("GameType", "Adventure", SetGameTypeAdventure);
        menu_bar.AddMenuItem("GameType", "Battle", SetGameTypeBattle);

        for (int i = 0; i < tilesetTable.Length; i++)
        {
            // Declared inside the loop, so each Tileset menu item keeps its own tileset.
            Tileset tileset = tilesetTable[i];
            menu_bar.AddMenuItem("Tileset", tileset.name, () => RuntimeEditorManager.Instance.SetTileset(tileset));
        }

        // Adventure is set up as the default game type when the menu is built.
        SetGameTypeAdventure();
    }

    // Active view management
    private void ActivateView(EditorView view_to_be_activated, string path)
    {
        if (activeView != null)
        {
            // Removing the old view's listeners keeps its change requests from reaching the editor
            // after it is hidden; it is deactivated before its object is disabled.
            activeView.onChangeView.RemoveAllListeners();
            activeView.Deactivate();
            activeView.gameObject.SetActive(false);
        }

        activeView = view_to_be_activated;
        activeView.gameObject.SetActive(true);
        activeView.onChangeView.AddListener(ChangeView);

        // Before the first "Editor" scene load, grid is null and activation waits for
        // OnSceneLoaded.
        if (grid != null)
        {
            activeView.Activate(grid);
        }
        // A path reopens that view's file through OpenFileAtPath, which also records it as the
        // view's open and save location.
        if (path != null)
        {
            OpenFileAtPath(Path.GetDirectoryName(path), Path.GetFileName(path));
        }
    }
    private void ActivateView(int view_index)
    {
        ActivateView(viewTable[view_index], null);
        // Only this overload records the index, so views reached through ChangeView or Escape are
        // not stored as the active one.
        state.SetValue("active_view", view_index);
    }
    private void ChangeView(Type type, string path)
    {
        for (int i = 0; i < viewTable.Length; i++)
        {
            // The match is on the exact runtime type, so a subclass of type does not match; with
            // no match, nothing is pushed or changed.
            if (viewTable[i].GetType() == type)
            {
                PushViewState();
                ActivateView(viewTable[i], path);
                return;
            }
        }
    }

    private void PushViewState()
    {
        if (activeView != null)
        {
            if (viewStateTable == null) { viewStateTable = new Stack<EditorViewState>(); }
            // Snapshot of the current view, including the file path that PopViewState reopens.
            viewStateTable.Push(new EditorViewState(activeView));
        }
    }
    private void PopViewState()
    {
        if (viewStateTable != null)
        {
            EditorViewState state = viewStateTable.Pop();
            // GetView looks the stored view up among viewTable; a null result drops the entry
            // without switching.
            EditorView view = state.GetView(viewTable);
            if (view != null) { ActivateView(view, state.FilePath); }
        }
    }

    // File I/O
    private void OpenFile()
    {
        FileDialog dialog = Instantiate(fileDialog);
        // The dialog calls OpenFileAtPath on confirm and DialogCancel on cancel; both re-enable
        // the view, which stays disabled while the dialog is open.
        dialog.Initialize("Open File", "Open", activeView.GetOpenDirectory(), OpenFileAtPath, DialogCancel);
        dialog.transform.SetParent(transform.parent);
        dialog.transform.localPosition = Vector2.zero;
        activeView.enabled = false;
    }
    private void OpenFileAtPath(string directory, string file_name)
    {
        string path = directory + Path.DirectorySeparatorChar + file_name;
        activeView.SetOpenDirectory(directory);
        // The file's location also becomes the save path, so a later Save writes back to the same
        // file.
        activeView.SetSavePath(directory, file_name);
        activeView.Deserialize(File.ReadAllText(Path.GetFullPath(path)));
        activeView.enabled = true;
        Debug.Log("Opened file at: " + path);
    }

    private void SaveFile()
    {
        string path = activeView.GetSaveDirectory() + Path.DirectorySeparatorChar + activeView.SaveFileName;
        File.WriteAllText(path, activeView.Serialize());
        Debug.Log("File saved at: " + path);
    }
    private void SaveFileAs()
    {
        FileDialog dialog = Instantiate(fileDialog);
        dialog.Initialize("Save File", "Save", activeView.GetSaveDirectory(), SaveFileAtPath, DialogCancel);
        dialog.transform.SetParent(transform.parent);
        dialog.transform.localPosition = Vector2.zero;
        activeView.enabled = false;
    }
    private void SaveFileAtPath(string directory, string file_name)
    {
        // The chosen location is stored first so that SaveFile writes there.
        activeView.SetSavePath(directory, file_name);
        activeView.enabled = true;
        SaveFile();
    }

    private void DialogCancel()
    {
        activeView.enabled = true;
    }

    // Game type
    private void SetGameTypeAdventure()
    {
        GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
        SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
    }
    private void SetGameTypeBattle()
    {
        throw new NotSupportedException();
    }
}
