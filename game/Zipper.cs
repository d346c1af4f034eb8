/*
 * Packs every directory in inputPaths into one zip archive at outputPath. It also unpacks that
 * archive onto the current user's desktop. Both actions run from context-menu entries.
 */
using UnityEngine;
using Ionic.Zip;

public class Zipper : MonoBehaviour {

	public string[] inputPaths = new string[] {
		@"C:\Users\devuser\Desktop\Plugins",
		@"C:\Users\devuser\Desktop\Resources",
	};

	public string outputPath = @"C:\Users\devuser\Desktop\package.melvinex";

	[ContextMenu("Zip")]
	void Zip() {
		using (ZipFile zip = new ZipFile()) {
			foreach (string path in inputPaths) {
				// AddDirectory without an archive path places each directory's contents at the
				// archive root, so the inputs are merged there.
				zip.AddDirectory(path);
			}
			zip.Save(outputPath);
		}
		Debug.Log("zipping completed.\n");
	}

	[ContextMenu("Unzip")]
	void Unzip() {
		using (ZipFile zip = ZipFile.Read(outputPath)) {
			string output = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
			zip.ExtractAll(output);
		}
		Debug.Log("unzipping completed.\n");
	}
}
