using System.IO;

namespace UI.Dialog
{
    public partial class FileDialog
    {
        /// <summary>
        /// Creates "New Folder" in the current directory, or "New Folder 2", 3... when the name is
        /// taken, and lists the directory again.
        /// </summary>
        private void OnDirectoryNew()
        {
            string path = Path.Combine(this.currentDirectory, "New Folder");

            for (int i = 2; Directory.Exists(path); i++)
            {
                path = Path.Combine(this.currentDirectory, "New Folder " + i);
            }

            Directory.CreateDirectory(path);
            SetDirectory(this.currentDirectory);
        }
    }
}
