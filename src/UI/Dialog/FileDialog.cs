using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Dialog
{
    public partial class FileDialog : MonoBehaviour
    {
        public Text title;

        [Header("Directory Controls")]
        public Button btnDirectoryUp;
        public Button btnDirectoryNew;

        [Header("Okay Controls")]
        public Button btnOk;
        public Button btnCancel;

        [Header("File Controls")]
        public InputField fieldCurrentDirectory;
        public InputField fieldFileName;
        public UIComboBox fileExtension;

        [Header("View Containers")]
        public GridLayoutGroup directoryView;

        private string currentDirectory;

        private UnityAction<string, string> okAction;
        private UnityAction cancelAction;

        private string lastClickedDirectory;
        private float directoryClickTime;
        private float doubleClickInterval = 0.25F;
        
        //==========================================================================
        // Unity Methods
        //==========================================================================

        private void Start()
        {
            GridLayoutGroup layout = this.directoryView.GetComponent<GridLayoutGroup>(); 
            // Cells are 290x20 with a 10 px horizontal gap.
            layout.cellSize = new Vector2(290, 20);
            layout.spacing = new Vector2(10, 0);
        }

        private void OnDestroy()
        {
            this.okAction = null;
            this.cancelAction = null;
        }

        //==========================================================================
        // Public Methods
        //==========================================================================

        public void Initialize(string title, string ok_text, string directory, UnityAction<string, string> ok_action, UnityAction cancel_action)
        {
            this.title.text = title;

            this.okAction = ok_action;
            this.cancelAction = cancel_action;

            // Clears the double-click state so a click made before this Initialize cannot complete
            // a double click.
            this.directoryClickTime = 0.0F;
            this.lastClickedDirectory = null;

            // Register Directory Events
            this.btnDirectoryUp.onClick.AddListener(this.OnDirectoryUp);
            this.btnDirectoryNew.onClick.AddListener(this.OnDirectoryNew);

            // Register Okay Events
            this.btnOk.onClick.AddListener(this.OnOk);
            SetButtonText(this.btnOk, ok_text);

            this.btnCancel.onClick.AddListener(this.OnCancel);

            // When a directory is already shown from an earlier Initialize, it is kept and the
            // directory argument is ignored.
            if (this.currentDirectory != null)
            {
                return;
            }

            // A null or missing directory falls back to the process working directory.
            if ((directory != null) && Directory.Exists(directory))
            {
                SetDirectory(directory);
            }
            else
            {
                SetDirectory(Directory.GetCurrentDirectory());
            }
        }

        /// <summary>
        /// Rebuilds the listing: subdirectories first, then files. Each child is detached before
        /// Destroy because Destroy is deferred to the end of the frame; a child left in place would
        /// keep childCount above zero and the loop would never end.
        /// </summary>
        private void SetDirectory(string directory)
        {
            // Remove all previous child related to the current directory
            while (this.directoryView.transform.childCount > 0)
            {
                Transform child = this.directoryView.transform.GetChild(0);

                child.SetParent(null, false);
                Destroy(child.gameObject);
            }

            this.currentDirectory = directory;
            this.fieldCurrentDirectory.text = directory;

            AddEntries(Directory.GetDirectories(directory), true);
            AddEntries(Directory.GetFiles(directory), false);
        }

        /// <summary>
        /// Receives full paths, but each button shows only the last path segment. Directory labels
        /// are shifted 25 px to the right and a 20x20 icon sits at the left edge, which leaves a 5
        /// px gap between them.
        /// </summary>
        private void AddEntries(string[] paths, bool is_directory)
        {
            UIComponentFactory component_factory = UIComponentFactory.Instance;

            for (int i = 0; i < paths.Length; i++)
            {
                string path = paths[i];

                string file_name = Path.GetFileName(path);
                Button button = component_factory.InstantiateItem(file_name, this.directoryView.transform);

                if (is_directory)
                {
                    Text text = button.GetComponentInChildren<Text>();

                    // Add padding for the icon
                    RectTransform text_transform = (RectTransform)text.transform;
                    text_transform.pivot = UIHelper.GetPivot(TextAnchor.MiddleLeft);
                    text_transform.anchoredPosition = new Vector2(25.0F, 0.0F);
                    text_transform.sizeDelta = new Vector2(-25.0F, 0.0F);

                    Image icon = component_factory.InstantiateImage(component_factory.GetBuiltinSprite("Background"), button.transform);
                    RectTransform icon_transform = (RectTransform)icon.transform;
                    component_factory.SetAnchor(icon_transform, TextAnchor.MiddleLeft, true);
                    icon_transform.anchoredPosition = Vector2.zero;
                    icon_transform.sizeDelta = new Vector2(20.0F, 20.0F);

                    // path is declared inside the loop, so each lambda captures its own entry
                    // rather than the last one.
                    button.onClick.AddListener(() => OnDirectoryClick(path));
                }
                else
                {
                    // File buttons pass the bare name, not the full path.
                    button.onClick.AddListener(() => SetFileName(file_name));
                }
            }
        }

        //==========================================================================
        // Private Methods
        //==========================================================================

        private void OnDirectoryClick(string directory)
        {
            // The first click on a directory records it and puts its full path in the name field.
            // A second click on the same directory within 0.25 s opens it: clicks at 1.00 and 1.20
            // open it, clicks at 1.00 and 1.30 do not.
            if (directory == this.lastClickedDirectory)
            {
                if ((Time.time - this.directoryClickTime) < this.doubleClickInterval)
                {
                    SetDirectory(directory);
                    this.lastClickedDirectory = null;
                }
            }
            else
            {
                this.lastClickedDirectory = directory;
                this.fieldFileName.text = directory;
            }

            // The timestamp is updated on every click, so with slow repeated clicks each pair is
            // measured from the previous click.
            this.directoryClickTime = Time.time;
        }

        private void SetFileName(string file_name)
        {
            this.fieldFileName.text = file_name;
            // Clearing the pending directory makes OK treat the choice as a file.
            this.lastClickedDirectory = null;
        }

        private void OnDirectoryUp()
        {
            // GetParent returns null at a root, and the view stays where it is.
            DirectoryInfo directory = Directory.GetParent(this.currentDirectory);

            if (directory == null)
            {
                return;
            }

            SetDirectory(directory.FullName);
        }

        private void OnDirectorySelected(string path)
        {
            SetDirectory(path);
        }

        private void OnFileSelected(string path)
        {
            if (!Path.HasExtension(path))
            {
                return;
            }

            SetDirectory(path);
        }

        //==========================================================================
        // Okay Controls
        //==========================================================================

        private void OnOk()
        {
            // With no directory pending, OK needs a non-empty name, reports (currentDirectory,
            // name) and destroys the dialog. With a directory pending, it reports (directory,
            // null) and the dialog stays open.
            if (this.okAction == null)
            {
                return;
            }

            if (this.lastClickedDirectory == null)
            {
                string file_name = this.fieldFileName.text;
                if ((file_name == null) || file_name.Equals(string.Empty))
                {
                    return;
                }

                this.okAction(this.currentDirectory, file_name);

                Destroy(this.gameObject);
            }
            else
            {
                this.okAction(this.lastClickedDirectory, null);
            }
        }

        /// <summary>
        /// The cancel callback is optional, but the dialog is destroyed either way.
        /// </summary>
        private void OnCancel()
        {
            if (this.cancelAction != null)
            {
                this.cancelAction();
            }

            Destroy(this.gameObject);
        }

        //==========================================================================
        // Helper Methods
        //==========================================================================

        private void SetButtonText(Button button, string txt)
        {
            var text = button.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = txt;
            }
        }
    }
}
