/*
 * Persistent singleton whose first instance, in Awake, loads the current language's strings XML
 * from Resources. Each child node's name and value attributes become one entry in a lookup
 * dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TextLocalizer : MonoBehaviour {

	private static TextLocalizer instance = null;
	public static TextLocalizer Instance {
		get { return instance; }
	}

	private Dictionary<string, string> dictionary;

	void Awake() {
		if ((instance != null) && (instance != this)) {
			Destroy(this.gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(this.gameObject);
		this.init();
	}

	public string getTranslation(string key) {
		if (this.dictionary.ContainsKey(key)) {
			// A stored backslash followed by n becomes a real line break. An unknown key is
			// returned unchanged.
			return this.dictionary[key].Replace("\\n","\n");
		}

		return key;
	}

	private void init() {
		this.dictionary = new Dictionary<string,string>();

		string filePath = "Text/" + GameUtils.getLangFolder() + "/strings";
		TextAsset file = Resources.Load<TextAsset> (filePath);

		TObject.Shared.NanoXMLDocument d = new TObject.Shared.NanoXMLDocument(file.text);
		TObject.Shared.NanoXMLNode stringsNode = d.RootNode;
		if (stringsNode != null) {
			foreach (TObject.Shared.NanoXMLNode string_node in stringsNode.SubNodes) {
				string name = string_node.GetAttribute("name").Value;
				string value = string_node.GetAttribute("value").Value;
				// A duplicate name throws here.
				this.dictionary.Add(name,value);
			}
		}
	}
}
