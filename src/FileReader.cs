/*
 * Clicking shows the whole of Assets/ plus fileNameWithFormat on the canvas with navigation
 * hidden; if the file can't be read, the error goes to the console and the canvas stays as it was.
 */
using System;
using System.IO;
using UnityEngine;

public class FileReader : MonoBehaviour {
	public string  fileNameWithFormat = "metals.txt";
	private void OnMouseDown() {
		GameController gameController = GameController.Instance;
		try {
			using (StreamReader sr = new StreamReader("Assets/" + fileNameWithFormat)) {
				string fileText = sr.ReadToEnd();
				gameController.setCanvas(false, fileText, false, "");
				gameController.setNext(false, null, "Następny");
				gameController.setBack(false, null, "Poprzedni");
			}
		} catch (Exception e) {
			Console.WriteLine("The file could not be read:");
			Console.WriteLine(e.Message);
		}
	}
}
