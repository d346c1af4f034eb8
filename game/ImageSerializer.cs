/*
 * Turns an image, given as a texture or a file path, into a Base64 string of its encoded bytes,
 * and turns such a string back into a texture. Decoding saves the image to outputPath with
 * System.Drawing and reloads that file as a Texture2D. outputPath must therefore be writable, and
 * each decode overwrites it. The two context-menu tests each run one round trip into outputImage.
 */
using UnityEngine;
using System.Drawing;
using System.IO;

public class ImageSerializer : MonoBehaviour {

	// Editor

	public Texture2D inputImage;
	public Texture2D outputImage;

	public string inputPath = "C:\\Users\\devuser\\Desktop\\test.png";
	public string outputPath = "C:\\Users\\devuser\\Desktop\\output.png";

	string tempPath { get { return Path.GetTempPath() + RandomString(10) + ".wgt"; } }

	[ContextMenu("Serialize Path")]
	void Test1() {
		string data = Serialize(inputPath);
		outputImage = Deserialize(data);
	}

	[ContextMenu("Serialize Image")]
	void Test2() {
		string data = Serialize(inputImage);
		outputImage = Deserialize(data);
	}

	// Primitives

	public string Serialize(Texture2D texture) {
		return System.Convert.ToBase64String(texture.EncodeToPNG());
	}

	public string Serialize(string imgPath) {
		using (Image img = Image.FromFile(imgPath))
			return SerializeImage(img);
	}

	public Texture2D Deserialize(string serializedImage) {
		MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(serializedImage));
		Image img = Image.FromStream(ms);

		// write the output file
		img.Save(outputPath);

		// read it back into the texture
		return LoadImage(outputPath);
	}

	// Utils

	string SerializeImage(Image image) {
		MemoryStream ms = new MemoryStream();
		// Saving in RawFormat keeps the file's own encoding, so a JPEG stays a JPEG rather than
		// becoming a PNG.
		image.Save(ms, image.RawFormat);

		return System.Convert.ToBase64String(ms.ToArray()); 
	}

	string RandomString(int length) {
		string str = string.Empty;

		for (int i = 0; i < length; ++i) {
			// Random.value lies in [0,1], so codes start at 65; for example, 0.5 gives floor(78) =
			// 78, 'N', which is lowercased to 'n' below.
			int code = System.Convert.ToInt32(System.Math.Floor(26 * Random.value + 65));
			char letter = System.Convert.ToChar(code);
			str += letter;
		}
		str = str.ToLower();

		return str;
	}

	Texture2D LoadImage(string imgPath, bool deleteFile = false) {
		var www = new WWW("file://" + imgPath);
		while (!www.isDone) { }

		Texture2D texture = new Texture2D(512, 512, TextureFormat.RGB24, false);
		www.LoadImageIntoTexture(texture);

		if (deleteFile && File.Exists(imgPath)) {
			File.Delete(imgPath);
		}

		return texture;
	}
}
