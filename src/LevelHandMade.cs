using System;
using System.IO;
using Utility.JSON;

public class LevelHandMade : LevelTechnique {
	
	public LevelHandMade(string path) {
		// Only single files are accepted. A directory throws NotSupportedException, and the seed
		// is not used when loading.
		if((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory) throw new NotSupportedException();
		this.Path = path;

    }
	
	protected override Level InternalInstantiateLevel(int seed) {
		JSONReader reader = new JSONReader();
		return reader.Deserialize<Level>(FileHelper.ReadJSON(Path));
	}
}
