using System;
using System.IO;
using Utility.JSON;

public class LevelHandMade : LevelTechnique {
	
	public LevelHandMade(string path) {
		// Only single files are accepted: on disk, a directory throws NotSupportedException. The
		// seed is not used when loading.
		if(!FileHelper.ItReadsFromResources && (File.GetAttributes(FileHelper.GetFullPath(path)) & FileAttributes.Directory) == FileAttributes.Directory) throw new NotSupportedException();
		this.Path = path;

    }
	
	protected override Level InternalInstantiateLevel(int seed) {
		JSONReader reader = new JSONReader();
		return reader.Deserialize<Level>(FileHelper.ReadJSON(Path));
	}
}
