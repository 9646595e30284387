/*
 * Loads a TMX map XML asset from Resources under Level/. It reads the map's orientation, size and
 * tile size, its optional name/value properties, and the cell data of one layer. The constructor
 * does all parsing. When the asset is missing, validFile returns false and the fields keep their
 * defaults. Layer data is base64, optionally gzip or zlib compressed, and is read into data as one
 * 32-bit value per cell.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using TObject.Shared;
using Ionic.Zlib;

public class TMXMapInfo
{
	public enum Orientation : byte
	{
		Orthogonal,
		Isometric,
		Staggered
	}
	// Properties
	public Orientation orientation { get; private set; }
	public int width { get; private set; }
	public int height { get; private set; }
	public int tileWidth { get; private set; }
	public int tileHeight { get; private set; }
	public Dictionary<string, string> properties { get; private set; }

	/// <summary>
	/// Holds layerWidth * layerHeight values. It stays null when the file, the layer or the data
	/// element is missing.
	/// </summary>
	public uint[] data;

	private TextAsset file;

	private NanoXMLDocument document;
	private NanoXMLNode mapNode;

	public NanoXMLNode layerElement;
	public NanoXMLNode dataElement;

	public int layerWidth;
	public int layerHeight;

	public TMXMapInfo(string fileName) {
		log (fileName);
		this.file = Resources.Load<TextAsset> ("Level/"+fileName);
		if (this.validFile()) {
			this.document = new NanoXMLDocument(this.file.text);
			initialize(document);
		} else {
			log (fileName + " cannot be loaded");
		}

	}

	public bool validFile() {
		return this.file != null;
	}

	/// <summary>
	/// Returns 0 when the map has no properties element. Once properties exist, an unknown name
	/// throws, and the value must parse as an integer.
	/// </summary>
	public int getIntProperty(string name) {
		if (this.properties != null) {
			return int.Parse(this.properties[name],CultureInfo.InvariantCulture);
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Orientation is matched ignoring case, and an unknown value throws. A non-numeric size
	/// attribute also throws, which aborts the constructor.
	/// </summary>
	void initialize(NanoXMLDocument d)
	{		
		// Get the map node
		this.mapNode = d.RootNode;

		// Extract properties from nodes
		this.orientation = (Orientation)Enum.Parse(typeof(Orientation), this.mapNode.GetAttribute("orientation").Value, true);
		this.width = Int32.Parse(this.mapNode.GetAttribute("width").Value, CultureInfo.InvariantCulture);
		this.height = Int32.Parse(this.mapNode.GetAttribute("height").Value, CultureInfo.InvariantCulture);
		this.tileWidth = Int32.Parse(this.mapNode.GetAttribute("tilewidth").Value, CultureInfo.InvariantCulture);
		this.tileHeight = Int32.Parse(this.mapNode.GetAttribute("tileheight").Value, CultureInfo.InvariantCulture);
		
		this.log("orientation: " + this.orientation + " width: " + this.width + " height: " + this.height + " tileWidth: " + this.tileWidth + " tileHeight: " + this.tileHeight);

		NanoXMLNode propertiesElement = this.mapNode["properties"];
		if (propertiesElement != null)
		{
			// Add throws if two properties share a name.
			this.properties = new Dictionary<string, string>();
			foreach (NanoXMLNode element in propertiesElement.SubNodes)
			{
				string name = element.GetAttribute("name").Value;
				string value = element.GetAttribute("value").Value;
				this.properties.Add(name, value);
				this.log(name + " " + this.properties[name]);
			}
		}

		NanoXMLNode tilesetElement = this.mapNode["tileset"];
		// A missing tileset is only logged and does not stop parsing.
		if (tilesetElement == null) {
			this.log("tileset element not found");
		}

		this.layerElement = this.mapNode["layer"];

		if (this.layerElement != null) {
			this.dataElement = this.layerElement["data"];
			
			if (this.dataElement != null) {
				this.layerWidth = Int32.Parse(this.layerElement.GetAttribute("width").Value, CultureInfo.InvariantCulture);
				this.layerHeight = Int32.Parse(this.layerElement.GetAttribute("height").Value, CultureInfo.InvariantCulture);

				// One slot per cell: a 10 by 8 layer gives 80 values, read from 320 bytes.
				this.data = new uint[this.layerWidth*this.layerHeight];

				this.readAsBase64(this.dataElement);
			} else {
				this.log("data element not found");
			}



		} else {
			this.log("layer element not found");
		}
	}

	private void readAsBase64(NanoXMLNode dataNode) {
		// The text is always base64-decoded. A compression attribute then wraps the bytes in the
		// matching decompressor, and any other compression value throws.
		Stream stream = new MemoryStream(Convert.FromBase64String(dataNode.Value), false);
		if (dataNode.GetAttribute("compression") != null) {
			string compression = dataNode.GetAttribute("compression").Value;
			if (compression == "gzip") {
				stream = new GZipStream(stream, CompressionMode.Decompress, false);
			}
			else if (compression == "zlib")
			{
				stream = new ZlibStream(stream, CompressionMode.Decompress, false);
			}
			else
			{
				throw new InvalidOperationException( "Unknown compression: " + compression);
			}
		}

		using(stream) {
			using (BinaryReader br = new BinaryReader(stream)) {
				// BinaryReader reads little-endian 32-bit values. A stream shorter than the array
				// throws EndOfStreamException.
				for (int i = 0; i < data.Length; i++) {
					data[i] = br.ReadUInt32();
				}
			}
		}
	}

	/// <summary>
	/// The body is empty, so every log message is discarded.
	/// </summary>
	void log(string msg)
	{
	}
}
